/*
 * Turns a byte block into a list of finite-or-NaN values and a parallel list of flag sets. Records
 * are 16 bytes apart. Bits 0 to 3 of the byte at offset-2 set RCD_Min, RCD_Plus, Done_Min and
 * Done_Plus, and two floats at offset and offset+4 are divided by 1000. Example: 25.0f becomes
 * 0.025, while an infinite value is stored as NaN.
 */
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.MRP.MRP201
{
    internal class Shape
    {
        public List<float> shape = new List<float>();
        public List<RCD_SHAPE_FLAGS> shape_flags = new List<RCD_SHAPE_FLAGS>();
        public Shape(byte[] data)
        {
            // The loop adds two shape values per flag set. For a 96-byte slice it runs at offsets
            // 4, 20, 36, 52, 68 and 84, giving 12 values and 6 flag sets.
            for (int offset = 4; offset < data.Length; offset += 16)
            {
                RCD_SHAPE_FLAGS flags = new RCD_SHAPE_FLAGS();

                flags.RCD_Min = (data[offset - 2] & 1) == 1 ? true : false;
                flags.RCD_Plus = ((data[offset - 2] >> 1) & 1) == 1 ? true : false;
                flags.Done_Min = ((data[offset - 2] >> 2) & 1) == 1 ? true : false;
                flags.Done_Plus = ((data[offset - 2] >> 3) & 1) == 1 ? true : false;

                shape_flags.Add(flags);

                float value = BitConverter.ToSingle(data, offset);
                value = value / 1000;
                if (float.IsNaN(value) || float.IsInfinity(value))
                {
                    shape.Add(float.NaN);
                }
                else
                {
                    shape.Add(value);
                }
                value = BitConverter.ToSingle(data, offset + 4);
                value = value / 1000;
                if (float.IsNaN(value) || float.IsInfinity(value))
                {
                    shape.Add(float.NaN);
                }
                else
                {
                    shape.Add(value);
                }

            }
        }
    }
}
