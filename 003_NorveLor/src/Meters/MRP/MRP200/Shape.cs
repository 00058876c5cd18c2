/*
 * Decodes a block of 16-byte records into flag sets and pairs of scaled floats. For each record,
 * the loop reads a flags byte two bytes before the data offset, then two single-precision values.
 * Each value is divided by 1000 and stored as NaN if it is not finite. shape entries 2k and 2k+1
 * belong to shape_flags[k].
 */
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.MRP.MRP200
{
    internal class Shape
	{
        public List<float> shape = new List<float>();
        public List<RCD_SHAPE_FLAGS> shape_flags = new List<RCD_SHAPE_FLAGS>();

        public Shape(byte[] data)
		{

            // A 96-byte block gives six records at offsets 4 to 84. Every offset below the length
            // needs 8 readable bytes, or BitConverter throws.
            for (int offset = 4; offset < data.Length; offset += 16)
            {
                RCD_SHAPE_FLAGS flags = new RCD_SHAPE_FLAGS();

                flags.RCD_Min = (data[offset - 2] & 1) == 1 ? true : false;
                flags.RCD_Plus = ((data[offset - 2] >> 1) & 1) == 1 ? true : false;
                flags.Done_Min = ((data[offset - 2] >> 2) & 1) == 1 ? true : false;
                flags.Done_Plus = ((data[offset - 2] >> 3) & 1) == 1 ? true : false;

                shape_flags.Add(flags);

                float value = BitConverter.ToSingle(data, offset);
                value = value /1000;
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
