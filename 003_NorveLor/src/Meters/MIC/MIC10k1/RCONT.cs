/*
 * Decodes one 25-byte record into a timestamp, a flag byte and five floats. Offset 0 holds an
 * unsigned 32-bit count, byte 4 packs five flags, and offsets 5 to 24 hold five single-precision
 * values in the machine's byte order. A shorter array makes BitConverter throw, and the
 * constructor overwrites every NaN default.
 */
using System;

namespace NorveLor.Meters.MIC.MIC10k1
{
    class RCONT
    {
        public UInt32 TimeStamp;
        public float RA = float.NaN;
        public float R = float.NaN;
        public float RF = float.NaN;
        public float RR = float.NaN;
        public float TEMP = float.NaN;

        public bool Noise;
        public bool Temp_Flag;
        public bool Limit;
        public Verdict verdict;
        public bool TEMP_IN_FAHRENHEIR;

        public RCONT(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);
            Noise = (data[4] & 0x01) == 0x01;
            Temp_Flag = ((data[4] >> 1) & 0x01) == 0x01;
            Limit = ((data[4] >> 2) & 0x01) == 0x01;
            // Bits 3 and 4 give a value from 0 to 3; a flag byte of 0x1A yields 3 here, sets
            // Temp_Flag and clears Noise, Limit and the bit-5 flag.
            verdict = (Verdict)((data[4] >> 3) & 0x03);
            TEMP_IN_FAHRENHEIR = ((data[4] >> 5) & 0x01) == 0x01;

            RA = BitConverter.ToSingle(data, 5);
            R = BitConverter.ToSingle(data, 9);
            RF = BitConverter.ToSingle(data, 13);
            RR = BitConverter.ToSingle(data, 17);
            TEMP = BitConverter.ToSingle(data, 21);
        }
    }
}
