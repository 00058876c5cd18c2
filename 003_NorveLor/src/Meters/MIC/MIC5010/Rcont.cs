/*
 * Decodes a 10-byte resistance record: a 16-bit flag word at offset 0, whose low three bits become
 * the three booleans, then two floats at offsets 2 and 6.
 */
using System;

namespace NorveLor.Meters.MIC.MIC5010
{
    internal class Rcont
    {
        public UInt16 Flags;
        public bool WiresReset;
        public bool ResistanceOutOfRange;
        public bool ResistanceLimitSet;

        public float Resistance;
        public float LimitResistance;

        public Rcont(byte[] data, int Time)
        {
            // A null array or any other length leaves every field at zero or false.
            if (data!= null && data != null && data.Length == 10)
            {
                Flags = BitConverter.ToUInt16(data, 0);				
				WiresReset = (Flags & 0b_0001) > 0;
				ResistanceOutOfRange = (Flags & 0b_0010) > 0;
				ResistanceLimitSet = (Flags & 0b_0100) > 0;

				Resistance = BitConverter.ToSingle(data, 2);
				LimitResistance = BitConverter.ToSingle(data, 6);

			}
        }

    }
}
