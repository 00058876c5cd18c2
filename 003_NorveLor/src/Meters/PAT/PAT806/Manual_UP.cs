/*
 * Converts a single LIMIT setting between a raw word at offset 2 and a one-Result ResultSet;
 * encoding writes it back into byte 2 of a six-byte dataUP.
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
   internal class Manual_UP
    {
        public NorveLor.Structures.Base.ResultSet ResultSet = new NorveLor.Structures.Base.ResultSet();
        private Result result;

        public Manual_UP(byte[] data)
        {
            result = new Result();
            result.Identificator = ResultIdentificator.LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 2));
            ResultSet.Results.Add(result);
        }
        public Manual_UP(NorveLor.Structures.Base.ResultSet resultup)
        {
            dataUP = new List<byte>(6);
            for (int i = 0; i < dataUP.Capacity; i++)
            {
                dataUP.Add(0);
            }
            // No scaling here: the value is a whole number, and the cast to byte drops any
            // fraction, so "120.7" is stored as 120.
            double limit = System.Convert.ToDouble(resultup.Results[0].Value);
            dataUP[2] = (byte)limit;
        }
        public List<byte> dataUP;

        private string GetLimit(uint limit)
        {  
            // Accepts 5..240 unchanged; anything outside that range becomes "68".
            if ((limit >= 5) && (limit <= 240))
            {
                return limit.ToString();
            }
            return "68";
        }
    }
}
