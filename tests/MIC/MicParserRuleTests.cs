/*
 * Checks how the MIC family parsers handle unusual input, using byte records built by MicFrames.
 * Most tests call MIC10k1Parser, MIC5010Parser or MIC15k1Parser directly through small helpers.
 * The CRC test instead runs a whole read through FakeLink and MeterRun, reusing MicReadTests'
 * MIC-5010 responder with cell replies corrupted. Every test reads results by identificator with
 * MicFrames.Value, which gives null when a result is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorveLor.CommunicationHandlers.SDS;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Tests.Support;
using Xunit;
using static Tests.MIC.MicFrames;
using Id = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator;

namespace Tests.MIC
{
    /// <summary>
    /// The rules the family's reads rest on: a reply with a bad CRC, an erased cell or section,
    /// and the absorption and wire settings of a record.
    /// </summary>
    public class MicParserRuleTests
    {
        private static ResultSet Mic10k1(List<byte[]> pages)
        {
            // The four pages go in with "A:/" as the path, an empty list of lists, an SDSver2Raw
            // and true as the final argument.
            return new MIC10k1Parser().ParseData(pages, "A:/", new List<List<uint>>(), new SDSver2Raw(), true);
        }

        private static ResultSet Mic5010(byte[] cell)
        {
            return new MIC5010Parser().ParseData(cell, new BanksAndCellsConfig(Meter.MeterModel.MIC5010));
        }

        [Fact]
        public void CellReplyWithABadCrcEndsTheReadWithConnectionLost()
        {
            // Wraps the normal MIC-5010 responder so every cell reply (command 0x44) has its last
            // byte inverted and no longer matches its CRC.
            FakeLink link = new FakeLink(request =>
            {
                byte[] reply = MicReadTests.Mic5010(request);
                // The responder gives null for requests it does not answer, so only real cell
                // replies are changed.
                if (reply != null && Is(request, 0x44))
                {
                    reply[reply.Length - 1] ^= 0xFF;
                }
                return reply;
            });
            MIC5010 meter = new MIC5010();
            Assert.True(MeterRun.Search(meter, link));
            StructureConfig config = MicReadTests.Config(meter, MemoryStructure.MemoryType.BANKSANDCELLS);

            // The read does not end normally: MicReadTests.Read throws, and the message names
            // ConnectionLost.
            InvalidOperationException error = Assert.Throws<InvalidOperationException>(() => MicReadTests.Read(meter, config));
            Assert.Contains("ConnectionLost", error.Message);
            // The first cell was asked for once and resent three times; no reply reached the parser.
            Assert.Equal(4, link.Sent.Count(f => f[0] == 0x44));
            // After the failure the meter no longer reports an operation in progress.
            Assert.False(meter.IsOperationInProgress);
        }

        [Fact]
        public void ErasedCellsAndSectionsGiveNoResults()
        {
            // A 124-byte cell of nothing but 0xFF counts as erased and gives no results at all.
            Assert.Empty(Mic5010(Enumerable.Repeat((byte)0xFF, 124).ToArray()).Results);

            // Every section apart from the description is left as 0xFF, so only the DESCRIPTION
            // result comes back.
            ResultSet onlyDescription = Mic10k1(Mic10k1Record("Empty"));
            Assert.Equal(Id.DESCRIPTION, Assert.Single(onlyDescription.Results).Identificator);

            List<byte[]> misplaced = Mic10k1Record("Pages out of order", new KeyValuePair<int, byte[]>(Mic10k1Riso, Mic10k1Insulation(6, 0)));
            // Reversing the list puts the page tagged 0xA003 first; given pages out of order, the
            // parser returns nothing, not even the description.
            misplaced.Reverse();
            Assert.Empty(Mic10k1(misplaced).Results);
        }

        [Fact]
        public void AbsorptionSettingChoosesTheCoefficientsShown()
        {
            // With points 1e8, 1.5e8 and 3e8 the two coefficients are 1.5e8/1e8 = 1.5 and
            // 3e8/1.5e8 = 2.0. The coefficient flag only decides which names they appear under:
            // AB1 and AB2 when clear, DAR and PI when set, with the other pair shown as "---".
            ResultSet ab = Mic5010(Mic5010RisoCell(false, 1e8f, 1.5e8f, 3e8f));
            Assert.Equal("1.500 ", Value(ab, Id.RISO_AB1));
            Assert.Equal("2.000 ", Value(ab, Id.RISO_AB2));
            Assert.Equal("---", Value(ab, Id.RISO_PI));
            Assert.Equal("---", Value(ab, Id.RISO_DAR));
            ResultSet piDar = Mic5010(Mic5010RisoCell(true, 1e8f, 1.5e8f, 3e8f));
            Assert.Equal("---", Value(piDar, Id.RISO_AB1));
            Assert.Equal("1.500 ", Value(piDar, Id.RISO_DAR));
            Assert.Equal("2.000 ", Value(piDar, Id.RISO_PI));

            // In MIC-10k1 byte 12, type 6 with absorption 0 gives the AB pair, and absorption 1
            // gives DAR and PI; only the leading digits are checked.
            ResultSet abDisc = Mic10k1(Mic10k1Record("AB", new KeyValuePair<int, byte[]>(Mic10k1Riso, Mic10k1Insulation(6, 0))));
            Assert.StartsWith("1.5", Value(abDisc, Id.RISO_AB1));
            Assert.StartsWith("2.0", Value(abDisc, Id.RISO_AB2));
            Assert.Equal("---", Value(abDisc, Id.RISO_DAR));
            Assert.Equal("---", Value(abDisc, Id.RISO_PI));
            ResultSet darPiDisc = Mic10k1(Mic10k1Record("DAR", new KeyValuePair<int, byte[]>(Mic10k1Riso, Mic10k1Insulation(6, 1))));
            Assert.Equal("---", Value(darPiDisc, Id.RISO_AB1));
            Assert.StartsWith("1.5", Value(darPiDisc, Id.RISO_DAR));
            Assert.StartsWith("2.0", Value(darPiDisc, Id.RISO_PI));
        }

        [Fact]
        public void ThreeTerminalPiAndDarAreTheSameRatiosInTheVAndSParts()
        {
            // The V cell and the S cell carry the same points (1, 1.5 and 3 GΩ), so each part
            // shows DAR 1.5 and PI 3/1.5 = 2.0.
            ResultSet complex = new MIC15k1Parser().parseMeasurement(new List<NorveLor.Meters.MIC.MIC15k1.CellStructure> { Mic15k1ComplexCell(true), Mic15k1ComplexCell(false) });
            Assert.Equal("2.000 ", Value(complex, Id.RISO_PI_S));
            Assert.Equal("1.500 ", Value(complex, Id.RISO_DAR_S));
            Assert.Equal("2.000 ", Value(complex, Id.RISO_PI_V));
            Assert.Equal("1.500 ", Value(complex, Id.RISO_DAR_V));
        }

        [Fact]
        public void WireSettingChoosesTheInsulationGroup()
        {
            ResultSet twoWire = Mic10k1(Mic10k1Record("2 wire", new KeyValuePair<int, byte[]>(Mic10k1Riso, Mic10k1Insulation(6, 0))));
            // Index 0 holds the description, so index 1 is the first group the section produced:
            // RISO for type 6.
            Assert.Equal(Id.RISO, twoWire.Results[1].Identificator);
            Assert.Equal("1000 V", Value(twoWire, Id.RISO_UN));

            ResultSet threeWire = Mic10k1(Mic10k1Record("3 wire", new KeyValuePair<int, byte[]>(Mic10k1Riso, Mic10k1Insulation(0, 0))));
            // Type 0 reads the same section as an AUTOISO group; it has an RNPE Riso value and no
            // plain RISO result.
            Assert.Equal(Id.AUTOISO, threeWire.Results[1].Identificator);
            Assert.NotNull(Value(threeWire, Id.AUTOISO_RNPE_RISO));
            Assert.Null(Value(threeWire, Id.RISO));

            // A step-voltage section is read as an insulation record under its own group.
            ResultSet step = Mic10k1(Mic10k1Record("SV", new KeyValuePair<int, byte[]>(Mic10k1Sv1, Mic10k1Insulation(6, 0))));
            // The same section placed at Mic10k1Sv1 comes back under SVRISO, while its test
            // voltage is still reported as RISO_UN.
            Assert.Equal(Id.SVRISO, step.Results[1].Identificator);
            Assert.Null(Value(step, Id.RISO));
            Assert.Equal("1000 V", Value(step, Id.RISO_UN));
        }
    }
}
