/*
 * Converts a manual-mode setting between a six-byte device block and a ResultSet with LIMIT and
 * TIME results, in that order. Reading takes the UInt16 limit at offset 2 and the time byte at
 * offset 4. Writing puts the limit, in tenths, into byte 2 and the time into byte 4, and leaves
 * the other bytes zero.
 */
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.PAT.PAT806
{
    class Manual_IL
    {
        Result result;
        public ResultSet ResultSet = new ResultSet();

        public Manual_IL(byte[] data)
        {
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 2));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
            result.Value = GetTime(data[4]);
            ResultSet.Results.Add(result);
        }
        public Manual_IL(ResultSet resultil)
        {
            dataIL = new List<byte>(6);
            for (int i = 0; i < dataIL.Capacity; i++)
            {
                dataIL.Add(0);
            }
            double hi = Convert.ToDouble(resultil.Results[0].Value);
            // Rounding to one decimal first keeps the truncating cast from losing a tenth. For
            // example, "1.26" becomes 1.3, then 13.
            hi = Math.Round(hi, 1);
            hi *= 10; //sprowadzenie do uint 16
            dataIL[2] = (byte)hi;
            dataIL[4] = (byte)Convert.ToInt32(resultil.Results[1].Value);
        }
        private string GetLimit(UInt32 limit)
        {
            if (limit >= 1 && limit <= 149) return (limit * 0.1).ToString();
            // Unlike the sibling classes, an out-of-range limit here falls back to 1, not 0.1.
            return 1.ToString();
        }
        private string GetTime(byte time)
        {
            // The accepted time range starts at 6, and the default is 10.
            if (time >= 6 && time <= 60) return time.ToString();
            else return 10.ToString();
        }
        public List<byte> dataIL;
    }
}
