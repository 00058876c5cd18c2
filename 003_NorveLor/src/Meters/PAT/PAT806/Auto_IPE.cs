/*
 * Converts an automatic-mode setting whose limit has hundredth resolution between a raw block and
 * a ResultSet. Reading takes a UInt16 limit at offset 0 and a time byte at offset 2, each clamped
 * to a range with a default. It yields function, LIMIT and TIME results in that order. Writing
 * expects the same order and appends two UInt16 values to dataIPE, limit then time, in the
 * platform byte order, which gives four bytes.
 */
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.PAT.PAT806
{
    class Auto_IPE
    {
        Result result;
        public ResultSet ResultSet = new ResultSet();
        public Auto_IPE(byte[] data, bool ipe)
        {
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.function;
            if(ipe) result.Value = "true";
            else result.Value = "false";
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
            // Raw 1..990 maps to 0.01..9.9. Any other value falls back to 0.1.
            result.Value = GetLimit(BitConverter.ToUInt16(data, 0));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
            result.Value = GetTime(data[2]);
            ResultSet.Results.Add(result);
        }
        public Auto_IPE(ResultSet resultipe)
        {
            // The list starts empty. Its four bytes come only from the two AddRange calls below.
            dataIPE = new List<byte>(4);
            if (resultipe.Results[0].Value == "true") aktywny = true;
            double hi = Convert.ToDouble(resultipe.Results[1].Value);
            // Limits above 4 keep only one decimal. For example, 4.56 becomes 4.6 and then 460,
            // while 1.23 becomes 123. Convert.ToUInt16 rounds to the nearest integer and throws
            // OverflowException outside the UInt16 range.
            hi = Math.Round(hi, 2);
            if (hi > 4) hi = Math.Round(hi, 1);
            hi *= 100;//sprowadzenie do uint16
            dataIPE.AddRange(BitConverter.GetBytes(Convert.ToUInt16(hi)));
            dataIPE.AddRange(BitConverter.GetBytes(Convert.ToUInt16(resultipe.Results[2].Value)));
        }
        private string GetLimit(UInt32 limit)
        {
            if (limit >= 1 && limit <= 990) return (limit*0.01).ToString();
            return (0.1).ToString();
        }
        private string GetTime(byte time)
        {
            // Times outside 4..60 fall back to 5.
            if (time >= 4 && time <= 60) return time.ToString();
            else return 5.ToString();
        }
        public List<byte> dataIPE;
        public bool aktywny;
    }
}
