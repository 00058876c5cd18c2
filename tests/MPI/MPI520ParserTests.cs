/*
 * Builds raw MPI-520 insulation records and passes them straight to the insulation method of the
 * parser, with no link. A 4-wire record must expand into an AUTO-ISO block with one group per wire
 * pair, L-N pairs before L-L pairs, and the limit and noise values taken from flag bits. A 2-wire
 * record must give a plain RISO block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorveLor.Meters;
using NorveLor.Structures.Base;
using Xunit;
using static NorveLor.Structures.Base.MemoryStructure;
using RSIO = NorveLor.Meters.MPI.MPI520.RSIO;

namespace Tests.MPI
{
    /// <summary>
    /// The MPI-520 insulation record: a wire set, its test voltage and one point per pair.
    /// </summary>
    public class MPI520ParserTests
    {
        /// <summary>
        /// Builds 86 bytes: the wire set at 0, the test voltage at 1-2 in host order, a 24-bit flag
        /// word at 3-5 (low byte first), then R/U float pairs from byte 6, with room for ten pairs.
        /// Pairs not given stay zero.
        /// </summary>
        private static byte[] Insulation(RSIO.RisoWires wires, ushort up, uint flags, params float[] rIsoUIso)
        {
            byte[] data = new byte[86];
            data[0] = (byte)wires;
            BitConverter.GetBytes(up).CopyTo(data, 1);
            data[3] = (byte)flags;
            data[4] = (byte)(flags >> 8);
            data[5] = (byte)(flags >> 16);
            for (int i = 0; i < rIsoUIso.Length; i++)
            {
                BitConverter.GetBytes(rIsoUIso[i]).CopyTo(data, 6 + 4 * i);
            }
            return data;
        }

        private static List<Result> Parse(byte[] record)
        {
            // A fixed timestamp fills the date of the record; the parser adds into an empty
            // ResultSet, whose list is returned.
            return new MPI520Parser().Parse_Riso(new RSIO.RISO(record, new DateTime(2021, 3, 4, 5, 6, 0)), new ResultSet()).Results;
        }

        [Fact]
        public void InsulationWithPointsListsEveryPairOfItsWireSetInTheParsersOrder()
        {
            // 4-wire at 500 V: L1-N 25 MΩ (limit exceeded, bit 0), L2-N 1.5 GΩ (noise, bit 3), the rest 800 MΩ.
            byte[] record = Insulation(RSIO.RisoWires.ISO1000_4WIRE, 500, 0x1 | 0x8,
                25e6f, 510f, 1.5e9f, 505f, 800e6f, 502f, 800e6f, 502f, 800e6f, 502f, 800e6f, 502f);
            List<Result> results = Parse(record);
            Assert.Equal(ResultIdentificator.AUTOISO, results[0].Identificator);
            Assert.Equal("4-wire AUTO-ISO®", results.Single(r => r.Identificator == ResultIdentificator.RISO_CABLE).Value);
            Dictionary<ResultIdentificator, string> v = results.ToDictionary(r => r.Identificator, r => r.Value);
            Assert.Equal("25.0 MΩ", v[ResultIdentificator.AUTOISO_RL1N_RISO]);
            Assert.Equal("510 V", v[ResultIdentificator.AUTOISO_RL1N_UISO]);
            Assert.Equal("YES", v[ResultIdentificator.AUTOISO_RL1N_LIMITI]);
            Assert.Equal("NO", v[ResultIdentificator.AUTOISO_RL1N_NOISE]);
            Assert.Equal("1.50 GΩ", v[ResultIdentificator.AUTOISO_RL2N_RISO]);
            Assert.Equal("YES", v[ResultIdentificator.AUTOISO_RL2N_NOISE]);
            Assert.Equal("800 MΩ", v[ResultIdentificator.AUTOISO_RL2L3_RISO]);
            // L-N pairs come before L-L pairs; no PE pair in a 4-wire set.
            Assert.True(results.FindIndex(r => r.Identificator == ResultIdentificator.AUTOISO_RL3N_RISO)
                < results.FindIndex(r => r.Identificator == ResultIdentificator.AUTOISO_RL1L2_RISO));
            Assert.False(v.ContainsKey(ResultIdentificator.AUTOISO_RNPE_RISO));
        }

        [Fact]
        public void TwoWireInsulationIsOnePlainRisoBlock()
        {
            List<Result> results = Parse(Insulation(RSIO.RisoWires.WIRE_2WIRE, 250, 0, 1.2e6f, 262f));
            Dictionary<ResultIdentificator, string> v = results.ToDictionary(r => r.Identificator, r => r.Value);
            Assert.Equal(ResultIdentificator.RISO, results[0].Identificator);
            Assert.False(v.ContainsKey(ResultIdentificator.AUTOISO));
            // 1.2 MΩ is shown as 1200 kΩ.
            Assert.Equal("1200 kΩ", v[ResultIdentificator.RISO_RISO]);
            Assert.Equal("NO", v[ResultIdentificator.RISO_LIMITI]);
        }
    }
}
