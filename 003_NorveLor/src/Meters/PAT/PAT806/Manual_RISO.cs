/*
 * Converts a manual settings block between raw bytes and a ResultSet of LIMIT, TIME, UNOM and
 * TIME_UNL, in that order. Decoding reads a limit word at offset 2, a time byte at 4 and a voltage
 * code at 6. Encoding reads Results by the same positions into an eight-byte dataRISO. Raw time 3
 * is a sentinel for TIME_UNL, carried in the TimeUNL field from GetTime to the constructor.
 */
using NorveLor.Structures;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using static NorveLor.Structures.Base.MemoryStructure;
using NorveLor.Structures.Base;
using System.Collections.Concurrent;

namespace NorveLor.Meters.PAT.PAT806
{
    internal class Manual_RISO
    {
        public NorveLor.Structures.Base.ResultSet ResultSet = new NorveLor.Structures.Base.ResultSet();
        private Result result;
        /// <summary>
        /// Defaults to false and is set only by GetTime when the raw time is 3.
        /// </summary>
        bool TimeUNL;

        public Manual_RISO(byte[] data)
        {
            result = new Result();
            result.Identificator = ResultIdentificator.LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 2));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME;
            result.Value = GetTime(data[4]);
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.UNOM;
            result.Value = GetUnom(data[6]);
            ResultSet.Results.Add(result);
            // Must come after the GetTime call above, since that call is what sets TimeUNL; raw
            // time 3 therefore yields TIME "60" and TIME_UNL "true".
            result = new Result();
            result.Identificator = ResultIdentificator.TIME_UNL;
            if (TimeUNL == true)
            {
                result.Value = "true";
            }
            else
            {
                result.Value = "false";
            }
            ResultSet.Results.Add(result);
        }
        public Manual_RISO(NorveLor.Structures.Base.ResultSet resultRISO)
        {
            // Capacity is exactly 8, so the loop fills eight zero bytes that the indexed writes
            // below need.
            dataRISO = new List<byte>(8);
            for (int i = 0; i < dataRISO.Capacity; i++)
            {
                dataRISO.Add(0);
            }
            // Tenths again: "4.5" becomes 45 at byte 2.
            double limit = System.Convert.ToDouble(resultRISO.Results[0].Value) * 10;
            dataRISO[2] = (byte)Math.Round(limit);
            // When TIME_UNL is "true", the sentinel 3 is written and the TIME Result is ignored,
            // mirroring how GetTime decodes it.
            if (resultRISO.Results[3].Value == "true")
            {
                dataRISO[4] = 3;
            }
            else
            {
                dataRISO[4] = (byte)Convert.ToInt32(resultRISO.Results[1].Value);
            }
            switch (resultRISO.Results[2].Value)
            {
                case "100":
                    dataRISO[6] = 1;
                    break;
                case "250":
                    dataRISO[6] = 2;
                    break;
                case "500":
                    dataRISO[6] = 3;
                    break;
                default:
                    dataRISO[6] = 3;
                    break;
            }
        }
        public List<byte> dataRISO;

        private string GetLimit(uint limit)
        {  
            if ((limit >= 1) && (limit <= 99))
            {
                return (limit * 0.1).ToString();
            }
            return "1";
        }
        /// <summary>
        /// Values 4..180 pass through; 3 also returns "60" but flags TimeUNL; all others return
        /// "60".
        /// </summary>
        private string GetTime(byte time)
        {
            if ((time >= 4) && (time <= 180))
            {
                return time.ToString();
            }
            if (time == 3)
            {
                TimeUNL = true;
                return "60";
            }
            return "60";
        }
        private string GetUnom(byte unom)
        {
            switch (unom)
            {
                case 1:
                    return "100";
                case 2:
                    return "250";
                case 3:
                    return "500";
                default:
                    return "500";
            }
        }
    }
}
