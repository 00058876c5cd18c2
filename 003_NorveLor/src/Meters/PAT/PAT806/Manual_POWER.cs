/*
 * Converts a manual-mode setting that carries only a time between a six-byte device block and a
 * ResultSet. Reading takes the time byte at offset 4 and adds TIME then TIME_UNL. A raw time of 3
 * means unlimited: it is reported as time 5, and the flag is set. Writing reads those two results
 * by position and fills only byte 4, either with 3 when unlimited or with the parsed time.
 */
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.PAT.PAT806
{
    class Manual_POWER
    {
        Result result;
        public ResultSet ResultSet = new ResultSet();
        bool TimeUNL = false; //oznacznik wartości czasu nieograniczonego
        public Manual_POWER(byte[] data)
        {
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
            // Calling GetTime here, before TIME_UNL is built, is what lets a raw value of 3 set
            // the flag.
            result.Value = GetTime(data[4]);
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME_UNL;
            if (TimeUNL)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
        }
        public Manual_POWER(ResultSet resultpower)
        {
            dataPOWER = new List<byte>(6);
            for (int i = 0; i < dataPOWER.Capacity; i++)
            {
                dataPOWER.Add(0);
            }

            // There is no limit result here, so the indices are shifted: Results[0] is TIME and
            // Results[1] is TIME_UNL.
            if (resultpower.Results[1].Value == "true") //jesli ustawiony czas nieograniczony
                dataPOWER[4] = 3;
            else
                dataPOWER[4] = (byte)Convert.ToInt32(resultpower.Results[0].Value);
        }
        private string GetTime(byte time)
        {
            // Any raw time other than 3 outside 4..60 also reads as 5, but leaves the unlimited
            // flag false.
            if (time >= 4 && time <= 60) return time.ToString();
            else if (time == 3)
            {
                TimeUNL = true;
                return 5.ToString();
            }
            else return 5.ToString();
        }
        public List<byte> dataPOWER;
    }
}
