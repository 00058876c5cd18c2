using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorveLor.CommunicationHandlers;
using NorveLor.Structures.Base;

namespace Tests.MIC
{
    /// <summary>
    /// Builds the meter-side bytes of the MIC family records as the parsers read them.
    /// </summary>
    internal static class MicFrames
    {
        public static byte[] Ascii(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        public static byte[] Reply(byte[] payload)
        {
            return Crc.Add(payload);
        }

        public static bool Is(byte[] request, params byte[] command)
        {
            return request.Take(command.Length).SequenceEqual(command);
        }

        public static void Put(byte[] data, int offset, ushort value)
        {
            BitConverter.GetBytes(value).CopyTo(data, offset);
        }

        public static void Put(byte[] data, int offset, float value)
        {
            BitConverter.GetBytes(value).CopyTo(data, offset);
        }

        public static string Value(ResultSet set, MemoryStructure.ResultIdentificator id)
        {
            Result result = set.Results.Find(r => r.Identificator == id);
            return result == null ? null : result.Value;
        }

        /// <summary>
        /// A 124-byte MIC-5010 cell holding a plain insulation measurement (uiFlags Riso): Riso
        /// at 1000 V with the points t1..t3, absorption shown as PI/DAR when coefficient is set.
        /// </summary>
        public static byte[] Mic5010RisoCell(bool coefficient, float r1, float r2, float r3)
        {
            byte[] cell = new byte[124];
            Put(cell, 0, (ushort)0x0001);
            int riso = 12;
            Put(cell, riso + 4, (ushort)(coefficient ? 0x0010 : 0x0000));
            Put(cell, riso + 6, (ushort)60);
            Put(cell, riso + 8, 2.5e9f);
            Put(cell, riso + 12, 4e-7f);
            Put(cell, riso + 16, 1000f);
            float[] points = { r1, r2, r3 };
            for (int i = 0; i < 3; i++)
            {
                Put(cell, riso + 20 + 16 * i + 4, points[i]);
            }
            Put(cell, riso + 108, (ushort)1000);
            return cell;
        }

        /// <summary>
        /// A 124-byte MIC-5010 cell holding a continuity measurement with a limit in use.
        /// </summary>
        public static byte[] Mic5010RcontCell(float rcont, float limit)
        {
            byte[] cell = new byte[124];
            Put(cell, 0, (ushort)0x0008);
            Put(cell, 2, (ushort)0x0004);
            Put(cell, 4, rcont);
            Put(cell, 8, limit);
            return cell;
        }

        /// <summary>
        /// One 8-byte value as the IRM-1 stores it: mantissa, scale nibble 0x60 (three decimals),
        /// no prefix, a valid status and the unit code.
        /// </summary>
        public static byte[] DeciSon(int mantissa, byte unit)
        {
            byte[] value = new byte[8];
            BitConverter.GetBytes(mantissa).CopyTo(value, 0);
            value[4] = 0x60;
            value[6] = unit;
            return value;
        }

        /// <summary>
        /// An IRM-1 page reply: 7 header bytes, the measurement (timestamp, five values, record
        /// number at 50 for a logger page) and the CRC; 59 bytes for a cell, 61 for the logger.
        /// </summary>
        public static byte[] IrmPage(bool logger, DateTime time, int irradiance, short recordNumber)
        {
            byte[] page = new byte[logger ? 59 : 57];
            byte[] measurement = new byte[logger ? 52 : 48];
            BitConverter.GetBytes((ulong)(time - new DateTime(1970, 1, 1)).TotalMilliseconds).CopyTo(measurement, 0);
            DeciSon(irradiance, 0).CopyTo(measurement, 8);
            if (logger)
            {
                BitConverter.GetBytes(recordNumber).CopyTo(measurement, 50);
            }
            measurement.CopyTo(page, 7);
            return Reply(page);
        }

        /// <summary>
        /// One MIC-15k1 cell of a three-terminal measurement: the 122-byte result (the V cell or
        /// the S cell, 1000 V, PI/DAR set, R(t1..t3) 1, 1.5 and 3 GΩ) and an unwritten logger.
        /// </summary>
        public static NorveLor.Meters.MIC.MIC15k1.CellStructure Mic15k1ComplexCell(bool vol)
        {
            byte[] result = new byte[122];
            Put(result, 0, (ushort)(vol ? 0x0300 : 0x0100));
            Put(result, 16, (ushort)(vol ? 0x0210 : 0x0A10));
            float[] points = { 1e9f, 1.5e9f, 3e9f };
            for (int i = 0; i < 3; i++)
            {
                Put(result, 32 + 16 * i + 4, points[i]);
            }
            Put(result, 120, (ushort)1000);
            byte[] logger = new byte[5 + 802];
            Put(logger, 1, (ushort)802);
            return new NorveLor.Meters.MIC.MIC15k1.CellStructure(new NorveLor.Meters.MIC.MIC15k1.ResultStructure(result),
                new NorveLor.Meters.MIC.MIC15k1.LoggerParser(new List<byte[]> { logger }));
        }

        /// <summary>
        /// Where MIC10k1Parser finds the sections of the joined 4 x 1052-byte record.
        /// </summary>
        public const int Mic10k1Riso = 70;
        public const int Mic10k1Sv1 = 1103;

        /// <summary>
        /// A MIC-10k1 record as its four disc pages (1056 bytes, tagged 0xA000 + place at 1052):
        /// the description, no waveforms, and every section erased (0xFF) but the ones given.
        /// </summary>
        public static List<byte[]> Mic10k1Record(string description, params KeyValuePair<int, byte[]>[] sections)
        {
            byte[] record = Enumerable.Repeat((byte)0xFF, 4 * 1052).ToArray();
            byte[] text = new byte[38];
            Ascii(description).CopyTo(text, 0);
            text.CopyTo(record, 0);
            foreach (KeyValuePair<int, byte[]> section in sections)
            {
                section.Value.CopyTo(record, section.Key);
            }
            List<byte[]> pages = new List<byte[]>();
            for (int i = 0; i < 4; i++)
            {
                byte[] page = new byte[1056];
                Array.Copy(record, i * 1052, page, 0, 1052);
                Put(page, 1052, (ushort)(0xA000 + i));
                pages.Add(page);
            }
            return pages;
        }

        /// <summary>
        /// A MIC-10k1 insulation section (484 bytes) at 1000 V: its type (TYPE_RISO) and
        /// absorption flag (Absorption_FLAG) in byte 12, Riso 2.5 GΩ and R(t1..t3) 1, 1.5 and
        /// 3 GΩ in the 2-wire layout; the auto-ISO layouts read their pairs from byte 44 on.
        /// </summary>
        public static byte[] Mic10k1Insulation(int type, int absorption)
        {
            byte[] section = new byte[484];
            Put(section, 4, (ushort)1000);
            section[12] = (byte)(type | absorption << 4);
            Put(section, 44, 2.5e9f);
            Put(section, 48, 1000f);
            Put(section, 52, 1e9f);
            Put(section, 56, 1.5e9f);
            Put(section, 60, 3e9f);
            return section;
        }
    }
}
