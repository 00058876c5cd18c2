using System;
using System.Collections.Generic;
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PAT.PAT806
{
    /// <summary>
    /// Automatic UR test settings, one 4-byte slot: the limit in whole volts at offset 0 (the
    /// Manual_UR field without its two leading bytes). Results are function, LIMIT.
    /// </summary>
    class Auto_Ur
    {
        Result result;
        public ResultSet ResultSet = new ResultSet();
        public List<byte> dataUR;
        public bool aktywny;

        public Auto_Ur(byte[] data, bool active)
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

        public Auto_Ur(ResultSet resultUr)
        {
            dataUR = new List<byte>(4);
            for (int i = 0; i < dataUR.Capacity; i++)
                dataUR.Add(0);
            if (resultUr.Results[0].Value == "true")
                aktywny = true;
            dataUR[0] = (byte)Convert.ToDouble(resultUr.Results[1].Value);
        }

        /// <summary>
        /// Accepts 5..170; anything else reads as 48, as in Manual_UR.
        /// </summary>
        private string GetLimit(uint limit)
        {
            if (limit >= 5 && limit <= 170)
                return limit.ToString();
            return "48";
        }
    }
}
