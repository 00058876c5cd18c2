/*
 * Converts another hundredth-resolution automatic setting between raw bytes and results. The
 * reading constructor turns a UInt16 limit at offset 0 and a time byte at offset 2 into clamped
 * strings, and adds them after the function flag. The ResultSet must therefore list function,
 * LIMIT and TIME in that order when the writing constructor packs it back. That constructor fills
 * dataISUB with the limit in hundredths and then the time, each as two bytes in platform byte
 * order.
 */
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.PAT.PAT806
{
    class Auto_ISUB
    {
        Result result;
        public ResultSet ResultSet = new ResultSet();
        public Auto_ISUB(byte[] data, bool isub)
        {
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.function;
            if (isub) result.Value = "true";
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
        public Auto_ISUB(ResultSet resultisub)
        {
            dataISUB = new List<byte>(4);
            if (resultisub.Results[0].Value == "true") aktywny = true;
            double hi = Convert.ToDouble(resultisub.Results[1].Value);
            // Rounding happens in two stages. For example, 7.25 rounds to 7.25 and then, being
            // above 4, to 7.3, which is stored as 730, while 0.5 stays 0.5 and is stored as 50.
            hi = Math.Round(hi, 2);
            if (hi > 4) hi = Math.Round(hi, 1);
            hi *= 100;//sprowadzenie do uint16
            dataISUB.AddRange(BitConverter.GetBytes(Convert.ToUInt16(hi)));
            // The time string is parsed as an integer, so a decimal such as "5.5" makes
            // Convert.ToUInt16 throw FormatException.
            dataISUB.AddRange(BitConverter.GetBytes(Convert.ToUInt16(resultisub.Results[2].Value)));
        }
        private string GetLimit(UInt32 limit)
        {
            if (limit >= 1 && limit <= 990) return (limit * 0.01).ToString();
            return (0.1).ToString();
        }
        private string GetTime(byte time)
        {
            if (time >= 4 && time <= 60) return time.ToString();
            else return 5.ToString();
        }
        public List<byte> dataISUB;
        public bool aktywny;
    }
}
