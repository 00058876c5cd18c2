/*
 * Maps an automatic setting that has no limit, only a function flag and a time, between raw bytes
 * and a ResultSet. Reading takes the time from byte 2 and accepts 1..60, with 5 as the default.
 * Writing expects function then TIME and builds a four-byte dataPOWER block. That block has a
 * fixed value in byte 0 and the truncated time in byte 2.
 */
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.PAT.PAT806
{
    class Auto_POWER
    {
        Result result;
        public ResultSet ResultSet = new ResultSet();
        public Auto_POWER(byte[] data, bool power)
        {
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.function;
            if (power) result.Value = "true";
            else result.Value = "false";
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
            result.Value = GetTime(data[2]);
            ResultSet.Results.Add(result);
        }
        public Auto_POWER(ResultSet resultpower)
        {
            dataPOWER = new List<byte>(4);
            for (int i = 0; i < dataPOWER.Capacity; i++)
            {
                dataPOWER.Add(0);
            }
            if (resultpower.Results[0].Value == "true") aktywny = true;
            double hi = Convert.ToDouble(resultpower.Results[1].Value);
            // Byte 0 is always written as 10, whatever the results hold.
            dataPOWER[0] = 10;
            // Results[1] is the TIME result in the order the reading constructor produces. The
            // double cast truncates, so "7.9" would give 7.
            dataPOWER[2] = (byte)hi;
        }
        private string GetTime(byte time)
        {
            if (time >= 1 && time <= 60) return time.ToString();
            return 5.ToString();
        }
        public List<byte> dataPOWER;
        public bool aktywny;
    }
}
