/*
 * Converts a manual-mode setting with hundredth-resolution limits between a six-byte block and
 * LIMIT, TIME and TIME_UNL results. Reading takes the UInt16 limit from offset 2 and the time byte
 * from offset 4. The TIME_UNL result depends on GetTime having seen a raw time of 3. Writing lays
 * out two zero bytes, then the limit in hundredths, then the time, each as two bytes in platform
 * byte order. That puts the limit back at offsets 2–3 and the time at 4–5.
 */
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.PAT.PAT806
{
    class Manual_IPE
    {
        Result result;
        public ResultSet ResultSet = new ResultSet();
        bool TimeUNL = false; //oznacznik wartości czasu nieograniczonego
        public Manual_IPE(byte[] data)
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
            if(TimeUNL)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
        }
        public Manual_IPE(ResultSet resultIPE)
        {
            dataIPE = new List<byte>(6);
            // The two zero bytes shift the appended limit to offset 2, which matches where the
            // reading constructor looks for it.
            for (int i = 0; i < 2; i++)
            {
                dataIPE.Add(0);
            }
            double IPE = Convert.ToDouble(resultIPE.Results[0].Value);  
            IPE = Math.Round(IPE, 2);
            // For example, 5.67 is cut to 5.7 and stored as 570, while 3.45 stays 3.45 and is
            // stored as 345.
            if (IPE > 4) IPE = Math.Round(IPE, 1);
            IPE *= 100;//sprowadzenie do uint16
            dataIPE.AddRange(BitConverter.GetBytes(Convert.ToUInt16(IPE)));
            // When unlimited time is set, the TIME result is ignored and 3 is stored, as two
            // bytes, in its place.
            if (resultIPE.Results[2].Value == "true") //jesli ustawiony czas nieograniczony
                dataIPE.AddRange(BitConverter.GetBytes(Convert.ToUInt16(3)));
            else
                dataIPE.AddRange(BitConverter.GetBytes(Convert.ToUInt16(resultIPE.Results[1].Value)));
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
        public List<byte> dataIPE;
    }
}
