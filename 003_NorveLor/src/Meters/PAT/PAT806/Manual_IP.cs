/*
 * Converts a manual-mode setting between a six-byte device block and LIMIT, TIME and TIME_UNL
 * results. The UInt16 limit sits at offset 2 and the time byte at offset 4. A raw time of 3 stands
 * for unlimited time: GetTime records it in TimeUNL and reports the time as 5. The TIME_UNL result
 * is built from that field afterwards. Writing reverses this, and stores 3 as the time byte
 * whenever TIME_UNL is "true".
 */
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.PAT.PAT806
{
    class Manual_IP
    {
        Result result;
        public ResultSet ResultSet = new ResultSet();
        bool TimeUNL = false; //oznacznik wartości czasu nieograniczonego
        public Manual_IP(byte[] data)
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
            // The TIME result must be built before this point, because only that GetTime call can
            // set TimeUNL.
            result.Identificator = MemoryStructure.ResultIdentificator.TIME_UNL;
            if (TimeUNL)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
        }
        public Manual_IP(ResultSet resultip)
        {
            dataIP = new List<byte>(6);
            for (int i = 0; i < dataIP.Capacity; i++)
            {
                dataIP.Add(0);
            }
            double ip = Convert.ToDouble(resultip.Results[0].Value)*10; //sprowadzenie do uint 16
            // The truncating cast stores the limit in tenths. For example, "1.5" gives 15.
            dataIP[2] = (byte)ip;
            if (resultip.Results[2].Value == "true") //jesli ustawiony czas nieograniczony
                dataIP[4] = 3;
            else
                dataIP[4] = (byte)Convert.ToInt32(resultip.Results[1].Value);
        }
        private string GetLimit(UInt32 limit)
        {
            if (limit >= 1 && limit <= 149) return (limit * 0.1).ToString();
            return (0.1).ToString();
        }
        private string GetTime(byte time)
        {
            // Time 3 is kept apart from the other out-of-range values only so that the unlimited
            // flag can be raised. Both paths return 5.
            if (time >= 4 && time <= 60) return time.ToString();
            else if(time == 3)
            {
                TimeUNL = true;
                return 5.ToString();
            }
            else return 5.ToString();
        }
        public List<byte> dataIP;
    }
}
