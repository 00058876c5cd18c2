using System;
using System.Collections.Generic;
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PAT.PAT806
{
    /// <summary>
    /// Automatic earth-bond test settings, 6 bytes: limit word at offset 0 in steps of 0.01 Ω (as
    /// in the RPE record), time at byte 2, current and method code at byte 4 (InomMetod).
    /// Results are function, LIMIT, TIME, RPE_TESTMETOD.
    /// </summary>
    class Auto_RPE
    {
        public ResultSet ResultSet = new ResultSet();
        private Result result;

        public Auto_RPE(byte[] data, bool RPE)
        {
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.function;
            if (RPE)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 0));
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
            result.Value = GetTime(data[2]);
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RPE_TESTMETOD;
            result.Value = GetMetod(data[4]);
            ResultSet.Results.Add(result);
        }

        public List<byte> dataRPE;
        public bool aktywny = false;
        /// <summary>
        /// Expects results in decode order: enabled flag, limit, time, method.
        /// </summary>
        public Auto_RPE(ResultSet resultrpe)
        {
            dataRPE = new List<byte>(6);
            for (int i = 0; i < dataRPE.Capacity; i++)
                dataRPE.Add(0);
            if (resultrpe.Results[0].Value == "true")
                aktywny = true;
            double temp = Math.Round(Convert.ToDouble(resultrpe.Results[1].Value), 2) * 100;
            byte[] limit = BitConverter.GetBytes(Convert.ToUInt16(temp));
            dataRPE[0] = limit[0];
            dataRPE[1] = limit[1];
            dataRPE[2] = (byte)Convert.ToInt32(resultrpe.Results[2].Value);
            dataRPE[4] = (byte)(InomMetod)System.Enum.Parse(typeof(InomMetod), resultrpe.Results[3].Value);
        }

        /// <summary>
        /// Raw 1 to 199 gives 0.01 to 1.99 Ω; anything else reads as 0.3.
        /// </summary>
        private string GetLimit(uint limit)
        {
            if (limit >= 1 && limit <= 199)
                return (limit * 0.01).ToString();
            else
                return "0.3";
        }

        /// <summary>
        /// Times outside 1 to 60 read as the default 5.
        /// </summary>
        private string GetTime(byte time)
        {
            if (time >= 1 && time <= 60)
                return time.ToString();
            else
                return "5";
        }

        /// <summary>
        /// Codes 0 to 6 are the currents and methods of InomMetod; any other code reads as 200 mA.
        /// </summary>
        private string GetMetod(byte metoda)
        {
            if (metoda <= (byte)InomMetod.I_25A_4p)
                return ((InomMetod)metoda).ToString();
            else
                return InomMetod.I_200mA.ToString();
        }
    }
}
