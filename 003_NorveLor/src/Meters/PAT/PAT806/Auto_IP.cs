/*
 * Converts one automatic-mode setting between a raw device block and a ResultSet, in both
 * directions. The byte-array constructor reads a UInt16 limit at offset 0 and a time byte at
 * offset 2, and clamps each to its valid range with a default. It then adds three results in the
 * fixed order function, LIMIT, TIME. The ResultSet constructor expects that same order and
 * rebuilds a four-byte block in dataIP, setting aktywny from the first result.
 */
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.PAT.PAT806
{
    class Auto_IP
    {
        Result result;
        public ResultSet ResultSet = new ResultSet();
        /// <summary>
        /// The flag only decides the function result. data must hold at least three bytes, because
        /// the limit reads bytes 0 and 1 and the time reads byte 2.
        /// </summary>
        public Auto_IP(byte[] data, bool ip)
        {
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.function;
            if (ip) result.Value = "true";
            else result.Value = "false";
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
            // Raw 1..149 maps to 0.1..14.9. Any other value falls back to 0.1.
            result.Value = GetLimit(BitConverter.ToUInt16(data, 0));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
            result.Value = GetTime(data[2]);
            ResultSet.Results.Add(result);
        }
        public Auto_IP(ResultSet resultip)
        {
            dataIP = new List<byte>(4);
            for (int i = 0; i < dataIP.Capacity; i++)
            {
                dataIP.Add(0);
            }
            if (resultip.Results[0].Value == "true") aktywny = true;
            double hi = Convert.ToDouble(resultip.Results[1].Value);
            hi *= 10;//sprowadzenie do uint 16
            // The cast truncates instead of rounding, so "2.5" gives 25. Bytes 1 and 3 keep the
            // zeros filled in above.
            dataIP[0] = (byte)hi;
            dataIP[2] = (byte)Convert.ToInt32(resultip.Results[2].Value);
        }
        private string GetLimit(UInt32 limit)
        {
            if (limit >= 1 && limit <= 149) return (limit * 0.1).ToString();
            return (0.1).ToString();
        }
        private string GetTime(byte time)
        {
            // Raw times from 4 to 60 pass through unchanged, and anything else reads as 5.
            if (time >= 4 && time <= 60) return time.ToString();
            else return 5.ToString();
        }
        public List<byte> dataIP;
        public bool aktywny;
    }
}
