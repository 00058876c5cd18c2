using System;
using System.Collections.Generic;
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PAT.PAT806
{
    /// <summary>
    /// Automatic UP test settings, one 4-byte slot: the limit in whole volts at offset 0 (the
    /// Manual_UP field without its two leading bytes). Results are function, LIMIT.
    /// </summary>
    class Auto_Up
    {
        Result result;
        public ResultSet ResultSet = new ResultSet();
        public List<byte> dataUP;
        public bool aktywny;

        public Auto_Up(byte[] data, bool active)
        {
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.function;
            if (active)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 0));
            ResultSet.Results.Add(result);
        }

        public Auto_Up(ResultSet resultUp)
        {
            dataUP = new List<byte>(4);
            for (int i = 0; i < dataUP.Capacity; i++)
                dataUP.Add(0);
            if (resultUp.Results[0].Value == "true")
                aktywny = true;
            dataUP[0] = (byte)Convert.ToDouble(resultUp.Results[1].Value);
        }

        /// <summary>
        /// Accepts 5..240; anything else reads as 68, as in Manual_UP.
        /// </summary>
        private string GetLimit(uint limit)
        {
            if (limit >= 5 && limit <= 240)
                return limit.ToString();
            return "68";
        }
    }
}
