using System;
using System.Collections.Generic;
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PAT.PAT806
{
    /// <summary>
    /// Manual earth-bond test settings, 8 bytes: the automatic layout shifted by two leading
    /// bytes, so limit word at offset 2, time at byte 4 (3 = unlimited, as for the other manual
    /// tests), current and method code at byte 6 (InomMetod). Results are LIMIT, TIME, RPE_TESTMETOD, TIME_UNL.
    /// </summary>
    class Manual_RPE
    {
        public ResultSet ResultSet = new ResultSet();
        private Result result;

        public Manual_RPE(byte[] data)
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
            result.Identificator = MemoryStructure.ResultIdentificator.RPE_TESTMETOD;
            result.Value = GetMetod(data[6]);
            ResultSet.Results.Add(result);

            // TimeUNL is set by GetTime, so the time must be decoded before this flag is read.
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME_UNL;
            if (TimeUNL)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
        }

        public List<byte> dataRPE;
        public Manual_RPE(ResultSet resultRPE)
        {
            dataRPE = new List<byte>(8);
            for (int i = 0; i < dataRPE.Capacity; i++)
                dataRPE.Add(0);
            double temp = Math.Round(Convert.ToDouble(resultRPE.Results[0].Value), 2) * 100;
            byte[] limit = BitConverter.GetBytes(Convert.ToUInt16(temp));
            dataRPE[2] = limit[0];
            dataRPE[3] = limit[1];
            if (resultRPE.Results[3].Value == "true")
                dataRPE[4] = 3;
            else
                dataRPE[4] = (byte)Convert.ToInt32(resultRPE.Results[1].Value);
            dataRPE[6] = (byte)(InomMetod)System.Enum.Parse(typeof(InomMetod), resultRPE.Results[2].Value);
        }

        private string GetLimit(uint limit)
        {
            if (limit >= 1 && limit <= 199)
                return (limit * 0.01).ToString();
            else
                return "0.3";
        }

        private bool TimeUNL = false;
        /// <summary>
        /// A raw value of 3 means unlimited time and sets TimeUNL; the time then shows 5.
        /// </summary>
        private string GetTime(byte time)
        {
            if (time >= 4 && time <= 60)
                return time.ToString();
            else if (time == 3)
            {
                TimeUNL = true;
                return "5";
            }
            else
                return "5";
        }

        private string GetMetod(byte metoda)
        {
            if (metoda <= (byte)InomMetod.I_25A_4p)
                return ((InomMetod)metoda).ToString();
            else
                return InomMetod.I_200mA.ToString();
        }
    }
}
