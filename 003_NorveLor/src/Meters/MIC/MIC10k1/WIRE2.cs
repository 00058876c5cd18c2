/*
 * Decodes a fixed binary record of at least 88 bytes into a measurement, with the same derived
 * values as RISOpoint. All decoding happens once in the constructor through BitConverter at fixed
 * offsets, so multi-byte values are read in the machine's byte order, and afterwards the object is
 * plain data. Flags are packed bits taken from byte 12 and bytes 32–41, while the measured values
 * are consecutive four-byte floats from offset 44 to offset 84. The formatted Rt fields are not
 * read from the record and stay NaN until set elsewhere, which keeps both ratio properties at 0.
 */
using System;

namespace NorveLor.Meters.MIC.MIC10k1
{
    internal class Wire2
    {
        public uint TimeStamp;
        public ushort Un;
        public ushort Capacity_Length;
        public float RA = float.NaN;
        public GT_FLAG GT_flag;
        public Absorption_FLAG absorption_flag;
        public bool Limit;
        public ushort T0_Riso;
        public float Riso = float.NaN;
        public float Uiso = float.NaN;
        public float RT1_ISO = float.NaN;
        public float RT2_ISO = float.NaN;
        public float RT3_ISO = float.NaN;
        public float IISO = float.NaN;
        public float CISO = float.NaN;
        public float LISO = float.NaN;
        public float TISO = float.NaN;
        public float TPISO = float.NaN;
        public float UNISO = float.NaN;
        public Verdict verdict;
        public bool Noise;
        public bool LimitI;
        public bool Temp_Flag;
        public bool overflow;
        public float Rt1Formatted = float.NaN;
        public float Rt2Formatted = float.NaN;
        public float Rt3Formatted = float.NaN;
        public bool isDc;
        public bool isFahrenheit;
        /// <summary>
        /// Returns Rt2Formatted / Rt1Formatted, or 0 when either value is NaN or the divisor is
        /// zero.
        /// </summary>
        public float coefficientAb1Dar
        {
            get
            {
                if (!float.IsNaN(Rt1Formatted) && !float.IsNaN(Rt2Formatted) && Rt1Formatted != 0
                    )
                {
                    return Rt2Formatted / Rt1Formatted;
                }
                return 0;
            }
        }
        /// <summary>
        /// Returns Rt3Formatted / Rt2Formatted, with the same guards for NaN and a zero divisor.
        /// </summary>
        public float coefficientAb2Pi
        {
            get
            {
                if (!float.IsNaN(Rt2Formatted) && !float.IsNaN(Rt3Formatted) && Rt2Formatted != 0)
                {
                    return Rt3Formatted / Rt2Formatted;
                }
                return 0;
            }
        }
        /// <summary>
        /// Capacity_Length is a capacity when valueIsCapacity is set and a length otherwise; the
        /// other quantity is computed from CISO, and a zero divisor gives infinity or NaN rather
        /// than throwing.
        /// </summary>
        public float Capacity
        {
            get
            {
                if (valueIsCapacity) return Capacity_Length;
                else
                {
                    return CISO / Capacity_Length;
                }
            }
        }

        /// <summary>
        /// For instance, CISO 3e-9 with Capacity_Length 60 and valueIsCapacity set gives 3e-9 ×
        /// 1e12 / 60 = 50.
        /// </summary>
        public float Length
        {
            get
            {
                if (!valueIsCapacity) return Capacity_Length;
                else
                {
                    return CISO * 1000000000000 / Capacity_Length;
                }
            }
        }
        /// <summary>
        /// Returns Riso divided by Length, so a zero Length makes the result infinite or NaN.
        /// </summary>
        public float Rx
        {
            get
            {
                return Riso / Length;
            }
        }
        public bool valueIsCapacity;

        /// <summary>
        /// An array shorter than 88 bytes throws at the first read past its end, so no object is
        /// built from a partial record.
        /// </summary>
        public Wire2(byte[] data)
        {
            uint v;

            TimeStamp = BitConverter.ToUInt32(data, 0);
            Un = BitConverter.ToUInt16(data, 4);
            Capacity_Length = BitConverter.ToUInt16(data, 6);
            RA = BitConverter.ToSingle(data, 8);
            // Bits 3, 4 and 5 of byte 12 each become 0 or 1, and the two enums receive that raw
            // bit through a cast.
            GT_flag = (GT_FLAG)((data[12] >> 3) & 0x1);
            absorption_flag = (Absorption_FLAG)((data[12] >> 4) & 0x1);
            Limit = (((data[12] >> 5) & 0x1) == 0x1);
            v = BitConverter.ToUInt32(data, 12);
            // Takes 16 bits starting at bit 6 of the 32-bit word at offset 12; on a little-endian
            // machine this covers the top two bits of byte 12, all of byte 13 and the low six bits
            // of byte 14, so a word of 0x00004040 gives 0x0101.
            T0_Riso = (ushort)((v >> 6) & 0xFFFF);
            // The top two bits of byte 32 give a verdict value from 0 to 3.
            verdict = (Verdict)((data[32] >> 6) & 0x03);
            Noise = (((data[35] >> 2) & 0x1) == 1);
            LimitI = (((data[36] >> 4) & 0x1) == 1);
            Temp_Flag = (((data[37] >> 6) & 0x1) == 1);
            overflow = ((data[39] & 0x01) == 1);
            isDc = (((data[40] >> 2) & 0x1) == 1);
            isFahrenheit = (((data[41] >> 4) & 0x1) == 1);
            valueIsCapacity = (((data[41] >> 5) & 0x1) == 1);
            // From here on each value is a four-byte float at the next offset, ending with UNISO
            // at bytes 84–87.
            Riso = BitConverter.ToSingle(data, 44);
            Uiso = BitConverter.ToSingle(data, 48);
            RT1_ISO = BitConverter.ToSingle(data, 52);
            RT2_ISO = BitConverter.ToSingle(data, 56);
            RT3_ISO = BitConverter.ToSingle(data, 60);
            IISO = BitConverter.ToSingle(data, 64);
            CISO = BitConverter.ToSingle(data, 68);
            LISO = BitConverter.ToSingle(data, 72);
            TISO = BitConverter.ToSingle(data, 76);
            TPISO = BitConverter.ToSingle(data, 80);
            UNISO = BitConverter.ToSingle(data, 84);
        }
    }
}
