/*
 * Translates a manual-mode setting with a limit in hundredths between a six-byte device block and
 * three results: LIMIT, TIME, TIME_UNL. The limit is a UInt16 at offset 2 clamped to 1..990, and
 * the time is the byte at offset 4 clamped to 4..60. A raw time of 3 is reported as 5 plus a
 * TIME_UNL of "true", and writing restores that 3. The writing constructor assumes the same result
 * order, and packs limit and time as UInt16 values after two zero bytes.
 */
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.PAT.PAT806
{
    class Manual_ISUB
    {
        Result result;
        public ResultSet ResultSet = new ResultSet();
        bool TimeUNL = false; //oznacznik wartości czasu nieograniczonego
        public Manual_ISUB(byte[] data)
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
            // This reads the field that GetTime may have set while the TIME result was built.
            if (TimeUNL)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
        }
        public Manual_ISUB(ResultSet resultISUB)
        {
            dataISUB = new List<byte>(6);
            for (int i = 0; i < 2; i++)
            {
                dataISUB.Add(0);
            }
            double ISUB = Convert.ToDouble(resultISUB.Results[0].Value);
            ISUB = Math.Round(ISUB, 2);
            // Limits above 4 lose their second decimal. For example, 6.04 becomes 6.0, stored as
            // 600, while 2.08 is stored as 208.
            if (ISUB > 4) ISUB = Math.Round(ISUB, 1);
            ISUB *= 100;//sprowadzenie do uint16
            dataISUB.AddRange(BitConverter.GetBytes(Convert.ToUInt16(ISUB)));
            if (resultISUB.Results[2].Value == "true") //jesli ustawiony czas nieograniczony
                dataISUB.AddRange(BitConverter.GetBytes(Convert.ToUInt16(3)));
            else
                dataISUB.AddRange(BitConverter.GetBytes(Convert.ToUInt16(resultISUB.Results[1].Value)));
        }
        private string GetLimit(UInt32 limit)
        {
            if (limit >= 1 && limit <= 990) return (limit * 0.01).ToString();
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
        public List<byte> dataISUB;
    }
}
