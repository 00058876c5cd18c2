/*
 * Decodes MIC2510 Riso results from raw bytes. ResultsSetData holds one stored record and can tell
 * whether it is blank. RISOmain splits a record into 48-byte RISOWiresPairs blocks, and each block
 * holds three 10-byte MesPoint readings whose resistances give the ratios AB1 and AB2. Every
 * 16-bit status word has the same layout: Time in the low 12 bits and four flags in bits 12 to 15.
 */
using System;

namespace NorveLor.Meters.MIC.MIC2510
{
    class ResultsSetData
    {
        private byte[] m_Data;
        private int m_TimeStamp;

        public ResultsSetData(byte[] data, int timeStamp)
        {
            m_Data = data;
            m_TimeStamp = timeStamp;
        }

        /// <summary>
        /// Returns empty for null data, for a zero-length array (the loop finds no byte) and for an
        /// array made only of 0xFF bytes.
        /// </summary>
        public bool IsEmpty()
        {
            if (m_Data == null)
                return true;

            foreach (byte item in m_Data)
            {
                if (item != 255) return false;
            }
            return true;
        }

        public byte[] Data
        {
            get { return m_Data; }
        }

        public int TimeStamp
        {
            get { return m_TimeStamp; }
        }
    }

    class MesPoint
    {
        public float Resistance;
        public float Current;
        public ushort Time;
        public bool Empty;
        public bool HiLE;
        public bool Limit;
        public bool Noise;

        public MesPoint(byte[] data)
        {
            // The status word is at bytes 8–9; for example, 0x8005 gives Time 5 and Empty true, so
            // Resistance and Current become 0 without the floats being read.
            Time = (ushort)(BitConverter.ToUInt16(data, 8) & 0x0FFF);
            Empty = (BitConverter.ToUInt16(data, 8) & (1 << 15)) > 0 ? true : false;
            HiLE = (BitConverter.ToUInt16(data, 8) & (1 << 14)) > 0 ? true : false;
            Limit = (BitConverter.ToUInt16(data, 8) & (1 << 13)) > 0 ? true : false;
            Noise = (BitConverter.ToUInt16(data, 8) & (1 << 12)) > 0 ? true : false;
            if (!Empty)
            {
                Resistance = BitConverter.ToSingle(data, 0);
                Current = BitConverter.ToSingle(data, 4);
            }
            else
            {
                Resistance = 0f;
                Current = 0f;
            }
        }

        public static int DataSize
        {
            get { return 10; }
        }
    }

    class RISOmain
    {
        internal static readonly int RisoResultSize = 48;
        /// <summary>
        /// Indexed by the wires value to get the number of 48-byte blocks: values 1 to 6 give 3, 6,
        /// 10, 3, 4 and 5, and any value outside 0 to 6 throws.
        /// </summary>
        internal static readonly int[] WiresCount = { 0, 3, 6, 10, 3, 4, 5 };
        public RisoWiresMIC2510 Wires;
        public MesPoint[] characteristic;
        public RISOWiresPairs[] wiresPair;

        public RISOmain(byte[] data, int timeStamp, bool autoIso, RisoWiresMIC2510 wires, int characteristicPointsCount)
        {
            Wires = wires;
            // With no wires value the record is one block at offset 0, and the characteristic
            // points follow it: point i starts at 48 + 10·i, so 3 points need at least 78 bytes.
            if (Wires == 0)
            {
                if (characteristicPointsCount > 0)
                {
                    characteristic = new MesPoint[characteristicPointsCount];
                    // One buffer can be reused for every point because MesPoint reads its values
                    // out in the constructor and keeps no reference to the array.
                    byte[] tmp = new byte[MesPoint.DataSize];

                    for (int i = 0; i < characteristicPointsCount; i++)
                    {
                        Array.Copy(data, RisoResultSize + (i * MesPoint.DataSize), tmp, 0, MesPoint.DataSize);
                        characteristic[i] = new MesPoint(tmp);
                    }
                }

                byte[] m_riso = new byte[RisoResultSize];
                Array.Copy(data, 0, m_riso, 0, m_riso.Length);

                wiresPair = new RISOWiresPairs[1];

                wiresPair[0] = new RISOWiresPairs(m_riso);
            }
            else
            {
                // Otherwise the blocks lie back to back with no points; a wires value of 3 gives
                // 10 blocks and needs 480 bytes.
                int size = WiresCount[(int)Wires];

                wiresPair = new RISOWiresPairs[size];

                byte[][] m_riso = new byte[size][];

                for (int i = 0; i < size; i++)
                {
                    m_riso[i] = new byte[RisoResultSize];
                    Array.Copy(data, (i * RisoResultSize), m_riso[i], 0, m_riso[i].Length);
                    wiresPair[i] = new RISOWiresPairs(m_riso[i]);
                }
            }
        }
    }

    class RISOWiresPairs
    {
        public ushort Time;
        public bool Empty;
        public bool HiLE;
        public bool Limit;
        public bool Noise;

        public float AB1;
        public float AB2;

        public float Uiso;
        public float Riso;
        public float IL;
        public float Capacitance;

        public MesPoint MesPoint_t1;
        public MesPoint MesPoint_t2;
        public MesPoint MesPoint_t3;

        protected const int FirstMeasurementPointDataOffset = 18;

        /// <summary>
        /// Block layout: Uiso, Riso, IL and Capacitance as floats at 0, 4, 8 and 12, the status
        /// word at 16, then the three points at 18, 28 and 38.
        /// </summary>
        public RISOWiresPairs(byte[] data)
        {
            Uiso = BitConverter.ToSingle(data, 0);
            Riso = BitConverter.ToSingle(data, 4);
            IL = BitConverter.ToSingle(data, 8);
            Capacitance = BitConverter.ToSingle(data, 12);
            Time = (ushort)(BitConverter.ToUInt16(data, 16) & 0x0FFF);
            Empty = (BitConverter.ToUInt16(data, 16) & (1 << 15)) > 0 ? true : false;
            HiLE = (BitConverter.ToUInt16(data, 16) & (1 << 14)) > 0 ? true : false;
            Limit = (BitConverter.ToUInt16(data, 16) & (1 << 13)) > 0 ? true : false;
            Noise = (BitConverter.ToUInt16(data, 16) & (1 << 12)) > 0 ? true : false;

            byte[] tmp = new byte[MesPoint.DataSize];
            Array.Copy(data, FirstMeasurementPointDataOffset + (0 * tmp.Length), tmp, 0, tmp.Length);
            MesPoint_t1 = new MesPoint(tmp);

            Array.Copy(data, FirstMeasurementPointDataOffset + (1 * tmp.Length), tmp, 0, tmp.Length);
            MesPoint_t2 = new MesPoint(tmp);

            Array.Copy(data, FirstMeasurementPointDataOffset + (2 * tmp.Length), tmp, 0, tmp.Length);
            MesPoint_t3 = new MesPoint(tmp);

            // AB1 stays 0 unless both points hold data and the first resistance is positive; for
            // example, 100e6 at t1 and 150e6 at t2 give 1.5. AB2 follows the same rule using t2
            // and t3.
            if (!MesPoint_t1.Empty && !MesPoint_t2.Empty)
                if (MesPoint_t1.Resistance > 0f)
                    AB1 = MesPoint_t2.Resistance / MesPoint_t1.Resistance;

            if (!MesPoint_t2.Empty && !MesPoint_t3.Empty)
                if (MesPoint_t2.Resistance > 0)
                    AB2 = MesPoint_t3.Resistance / MesPoint_t2.Resistance;
        }

        public static int DataSize
        {
            get { return FirstMeasurementPointDataOffset + (3 * MesPoint.DataSize); }
        }
    }
}
