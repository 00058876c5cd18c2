/*
 * Maps an automatic-mode setting with a small hundredth-resolution limit between device bytes and
 * a ResultSet. Reading clamps a UInt16 limit at offset 0 to 1..199 and a time byte at offset 2 to
 * 4..60, and adds function, LIMIT and TIME results in that order. Writing relies on that order and
 * produces a four-byte dataIT block. The limit goes into byte 0 and the time into byte 2, and the
 * rest stays zero. The limit fits one byte because its largest valid value, 1.99, becomes 199.
 */
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.PAT.PAT806
{
    class Auto_IT
    {
        Result result;
        public ResultSet ResultSet = new ResultSet();
        public Auto_IT(byte[] data, bool it)
        {
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.function;
            if (it) result.Value = "true";
            else result.Value = "false";
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
            // Raw 1..199 maps to 0.01..1.99. Any other value falls back to 0.1.
            result.Value = GetLimit(BitConverter.ToUInt16(data, 0));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
            result.Value = GetTime(data[2]);
            ResultSet.Results.Add(result);
        }
        public Auto_IT(ResultSet resultit)
        {
            dataIT = new List<byte>(4);
            // The loop uses Capacity, which is 4 here, so that indices 0 to 3 exist before they
            // are assigned.
            for (int i = 0; i < dataIT.Capacity; i++)
            {
                dataIT.Add(0);
            }
            if (resultit.Results[0].Value == "true") aktywny = true;
            // The value is rounded to the nearest whole number before the cast. For example, 1.5
            // becomes 150.
            double hi = Convert.ToDouble(resultit.Results[1].Value)*100; //sprowadzenie do uint 16
            dataIT[0] = (byte)Math.Round(hi);
            // The time is parsed as a whole number and stored as one byte. For example, "10" gives
            // 10.
            dataIT[2] = (byte)Convert.ToInt32(resultit.Results[2].Value);
        }
        private string GetLimit(UInt32 limit)
        {
            if (limit >= 1 && limit <= 199) return (limit * 0.01).ToString();
            return (0.1).ToString();
        }
        private string GetTime(byte time)
        {
            if (time >= 4 && time <= 60) return time.ToString();
            else return 5.ToString();
        }
        public List<byte> dataIT;
        public bool aktywny;
    }
}
