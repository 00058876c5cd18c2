/*
 * Converts a manual-mode setting whose limit ranges from 0.01 to 1.99 between a six-byte device
 * block and LIMIT, TIME and TIME_UNL results. Reading decodes the UInt16 at offset 2 as hundredths
 * and the byte at offset 4 as the time. A raw time of 3 is reported as 5, and the unlimited flag
 * is set. Writing keeps byte-sized fields: the limit, in hundredths, goes into byte 2 and the time
 * into byte 4, and the rest stays zero.
 */
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.PAT.PAT806
{
    class Manual_IT
    {
        Result result;
        public ResultSet ResultSet = new ResultSet();
        bool TimeUNL = false; //oznacznik wartości czasu nieograniczonego
        public Manual_IT(byte[] data)
        {
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 2));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
            result.Value = GetTime(data[4]);
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME_UNL;
            // TimeUNL is only true here if the GetTime call just above met a raw time of 3.
            if (TimeUNL)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
        }
        /// <summary>
        /// The expected order is LIMIT, TIME, TIME_UNL. The limit is written as a single byte at
        /// index 2, rounded to the nearest hundredth.
        /// </summary>
        public Manual_IT(ResultSet resultit)
        {
            dataIT = new List<byte>(6);
            for (int i = 0; i < dataIT.Capacity; i++)
            {
                dataIT.Add(0);
            }
            double ip = Convert.ToDouble(resultit.Results[0].Value)*100; //sprowadzenie do uint 16
            // Rounding before the cast matters because products such as 0.29 × 100 come out as
            // 28.999999999999996. Math.Round turns that into 29, where truncation would give 28.
            dataIT[2] = (byte)Math.Round(ip);
            if (resultit.Results[2].Value == "true") //jesli ustawiony czas nieograniczony
                dataIT[4] = 3;
            else
                dataIT[4] = (byte)Convert.ToInt32(resultit.Results[1].Value);
        }
        private string GetLimit(UInt32 limit)
        {
            if (limit >= 1 && limit <= 199) return (limit * 0.01).ToString();
            return (0.1).ToString();
        }
        private string GetTime(byte time)
        {
            if (time >= 4 && time <= 60) return time.ToString();
            else if (time == 3)
            {
                TimeUNL = true;
                return 5.ToString();
            }
            else return 5.ToString();
        }
        public List<byte> dataIT;
    }
}
