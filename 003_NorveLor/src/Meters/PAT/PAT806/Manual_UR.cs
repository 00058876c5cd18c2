/*
 * Converts a UR limit between raw bytes and a ResultSet. The byte constructor reads the limit into
 * one LIMIT result. The ResultSet constructor writes the first result's value back into a six-byte
 * list.
 */
using System;
using System.Collections.Generic;

using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters.PAT.PAT806
{
    internal class Manual_UR
    {
        Result result;

        public List<Byte> dataUR;
        public ResultSet ResultSet = new ResultSet();

        public Manual_UR(Byte[] data)
        {
            result = new Result();

            result.Identificator = ResultIdentificator.LIMIT;
            // Bytes 2–3 hold the limit; GetLimit turns it into text.
            result.Value = GetLimit(BitConverter.ToUInt16(data, 2));

            ResultSet.Results.Add(result);
        }

        public Manual_UR(ResultSet resultur)
        {

            dataUR = new List<byte>(6);

            // A List's capacity holds no elements, so all six slots are filled with zero before
            // dataUR[2] is assigned.
            for (int i = 0; i < dataUR.Capacity; i++)
            {
                dataUR.Add(0);
            }

            double value = Convert.ToDouble(resultur.Results[0].Value);
            // The cast drops any fraction, e.g. 48.7 becomes 48. Only byte 2 is written, so bytes
            // 0, 1 and 3–5 stay zero.
            dataUR[2] = (byte)value;
           
            
        }

        

        private string GetLimit(UInt32 limit)
        {
            // Limits 5–170 pass through as text, e.g. 120 gives "120"; anything else becomes "48".
            if (limit >= 5 && limit <= 170)
                return limit.ToString();
            else
                return "48";
        }
    }
}
