/*
 * Wraps a single boolean into a ResultSet that holds one function result whose value is the text
 * "true" or "false".
 */
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PAT.PAT805
{
    class Auto_RLN
    {
        public ResultSet ResultSet = new ResultSet();
        private Result result;

        public Auto_RLN(bool RLN)
        {

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.function;
            if (RLN) result.Value = "true";
            else result.Value = "false";
            ResultSet.Results.Add(result);

        }

    }
}
