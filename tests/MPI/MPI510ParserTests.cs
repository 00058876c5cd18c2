using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorveLor.CommunicationHandlers;
using NorveLor.Meters;
using NorveLor.Structures.Base;
using Tests.Support;
using Xunit;
using static NorveLor.Structures.Base.MemoryStructure;
using static Tests.MPI.MPI510Tests;

namespace Tests.MPI
{
    /// <summary>
    /// The record rules the MPI-506/508/510/511 reads rest on.
    /// </summary>
    public class MPI510ParserTests
    {
        private static Dictionary<ResultIdentificator, string> Parse(params byte[][] records)
        {
            return new MPI510Parser().ParseData(Records(records)).Results.ToDictionary(r => r.Identificator, r => r.Value);
        }

        [Fact]
        public void RcdBlockPlacesEachWaveformStepUnderItsName()
        {
            // Summary: UL 25 V (bits 0-1 = 1), automatic mode passed (bits 2-3 = 1), selective,
            // IΔn 30 mA, Ub 12.3 V, Re 410 Ω.
            byte[] summary = Record(5, 0x01 | 0x04, (ushort)(0x8000 | 30), 12.3f, 410f, 230f);
            // Sine x0.5: both polarities measured.
            byte[] sine05 = Record(6, 0, 0x0404, 0.0253f, 0.031f, 0f);
            // Pulse-with-DC x1: plus only.
            byte[] pulseDc1 = Record(17, 0, 0x0400, 0.04f, 0.5f, 0f);
            // Sine trip current: plus only, 21 mA.
            byte[] iaSine = Record(10, 0, 0x0400, 0.021f, 0f, 0f);
            var results = Parse(summary, sine05, pulseDc1, iaSine);

            Assert.Equal("GOOD", results[ResultIdentificator.RCD_AUTORESULT]);
            Assert.Equal("25 ms", results[ResultIdentificator.RCD_ta05xSINplus]);
            Assert.Equal("31 ms", results[ResultIdentificator.RCD_ta05xSINmin]);
            Assert.Equal("40 ms", results[ResultIdentificator.RCD_ta1xPULSEDCplus]);
            Assert.False(results.ContainsKey(ResultIdentificator.RCD_ta1xPULSEDCmin));
            Assert.True(results.ContainsKey(ResultIdentificator.RCD_IaSINplus));
            Assert.False(results.ContainsKey(ResultIdentificator.RCD_IaSINminus));
            Assert.Equal("[S]", results[ResultIdentificator.RCD_TYPE]);
            Assert.Equal("30 mA", results[ResultIdentificator.RCD_IDN]);
            Assert.Equal("25 V", results[ResultIdentificator.RCD_UL]);
            Assert.Equal("12.3 V", results[ResultIdentificator.RCD_UB]);
            // 30 mA table shows Re in kΩ.
            Assert.Equal("0.41 kΩ", results[ResultIdentificator.RCD_RE]);
        }

        [Fact]
        public void LoopImpedanceSplitsIntoRAndXAndOmitsIkWithoutANominalVoltage()
        {
            // L-L loop, Z 2 Ω at 30°, no nominal voltage (65535).
            var results = Parse(Record(1, 0x00, 65535, 2f, (float)(Math.PI / 6), 400f));
            Assert.Equal("2.00 Ω", results[ResultIdentificator.ZLL_ZLL]);
            Assert.Equal("1.73 Ω", results[ResultIdentificator.ZLL_R]);
            Assert.Equal("1.00 Ω", results[ResultIdentificator.ZLL_XL]);
            Assert.Equal("---", results[ResultIdentificator.ZLL_IK]);
            Assert.Equal("---", results[ResultIdentificator.ZLL_UN]);
            Assert.False(results.ContainsKey(ResultIdentificator.ZLN_ZLN));

            // Above 200 Ω the meter gives no angle worth splitting: R and X stay empty.
            results = Parse(Record(2, 0x00, 230, 250f, 0.1f, 230f));
            Assert.Equal("---", results[ResultIdentificator.ZLPE_R]);
            Assert.Equal("250 Ω", results[ResultIdentificator.ZLPE_ZLPE]);
            Assert.Equal("0.920 A", results[ResultIdentificator.ZLPE_IK]);
        }

        [Fact]
        public void InsulationWithoutPointsListsEachWireOrASingleMeasurement()
        {
            // A 3-wire cable measurement: L1-N and N-PE (type bits 2-3 = 0), limit passed.
            var cable = Parse(Record(28, 0x80, 1000, 2.5e9f, 1050f, 0f), Record(26, 0x80 | 0x40, 1000, 1.5e6f, 1040f, 0f));
            Assert.True(cable.ContainsKey(ResultIdentificator.AUTOISO));
            Assert.Equal("2.50 GΩ", cable[ResultIdentificator.AUTOISO_RL1N_RISO]);
            Assert.Equal("1500 kΩ", cable[ResultIdentificator.AUTOISO_RNPE_RISO]);
            // The noise flag reads true when its bit is clear.
            Assert.Equal("YES", cable[ResultIdentificator.AUTOISO_RL1N_NOISE]);
            Assert.Equal("NO", cable[ResultIdentificator.AUTOISO_RNPE_NOISE]);
            Assert.Equal("OK", cable[ResultIdentificator.AUTOISO_RL1N_LIMITI]);

            // A single measurement (type bits 2-3 = 3) is a plain RISO block.
            var single = Parse(Record(27, 0x0C, 250, 5e5f, 260f, 0f));
            Assert.False(single.ContainsKey(ResultIdentificator.AUTOISO));
            Assert.Equal("500 kΩ", single[ResultIdentificator.RISO_RISO]);
            Assert.Equal("BAD", single[ResultIdentificator.RISO_LIMITI]);
        }

        [Fact]
        public void Mpi506LoopReportsLNInversionFromItsOwnBitNotFromThe240VMainsBit()
        {
            // One L-N loop record (type bit 8) after the 3-byte reply head and the record count.
            Func<int, string> lnInv = globalFlags =>
            {
                byte[] reply = new byte[3 + 2 + 50];
                BitConverter.GetBytes((short)NorveLor.Meters.MPI.MPI506.MeasureType.zLoop).CopyTo(reply, 5);
                BitConverter.GetBytes(globalFlags).CopyTo(reply, 7);
                reply[12] = 0x01;
                return new MPI506Parser().ParseDate(reply.ToList(), 2 + 50).Results.Single(r => r.Identificator == ResultIdentificator.ZLN_LN_INV).Value;
            };
            Assert.Equal("NO", lnInv(1 << 15));
            Assert.Equal("YES", lnInv(1 << 22));
        }

        [Fact]
        public void AReplyOfAnotherModelOrTooShortIsNotThisMeter()
        {
            Assert.Null(new MPI510Parser().ParseVersionFrame(Encoding.ASCII.GetBytes("MPI510 1")));
            Assert.Null(new MPI510Parser().ParseVersionFrame(Crc.Add(Encoding.ASCII.GetBytes("MPI508 1.07 0000"))));

            // Through the link: the MPI-508 answers the MPI-510's search.
            FakeLink link = new FakeLink(request => Crc.Add(Encoding.ASCII.GetBytes("MPI508 1.07 0000")));
            Assert.False(MeterRun.Search(new MPI510(), link));
        }
    }
}
