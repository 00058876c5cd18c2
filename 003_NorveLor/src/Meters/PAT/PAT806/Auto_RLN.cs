/*
 * Wraps one on/off flag in a ResultSet holding a single function Result whose Value is the string
 * "true" or "false".
 */
using NorveLor.Structures;
using System.Xml.Serialization;
using static NorveLor.Structures.Base.MemoryStructure;
using NorveLor.Structures.Base;
using System.Collections.Concurrent;

namespace NorveLor.Meters.PAT.PAT806
{
   internal class Auto_RLN
    {
        public NorveLor.Structures.Base.ResultSet ResultSet = new NorveLor.Structures.Base.ResultSet();
        Result result;

        /// <summary>
        /// No raw bytes are read here; only the flag is recorded.
        /// </summary>
        public Auto_RLN( bool RLN)
        {
            result = new Result();
            result.Identificator = ResultIdentificator.function;
            if (RLN == true)
            {
                result.Value = "true";
            }
            else
            {
                result.Value = "false";
            }
            ResultSet.Results.Add(result);
        }
    }
}
