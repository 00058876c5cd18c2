/*
 * Converts one setting between the meter's raw bytes and a ResultSet in both directions. The byte
 * constructor decodes four results, and the ResultSet constructor encodes them back into a 6-byte
 * list. Both sides assume the same result order (function flag, LIMIT, TIME, UNOM), so reordering
 * on one side breaks the other.
 */
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PAT.PAT805
{
    class Auto_RISO
    {
        public ResultSet ResultSet = new ResultSet();
        private Result result;

        public Auto_RISO(byte[] data, bool RISO)
        {
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.function;
            if (RISO)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
            result.Value = GetLimit(System.BitConverter.ToUInt16(data, 0));
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
            result.Value = GetTime(data[2]);
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.UNOM;
            result.Value = GetUnom(data[4]);
            ResultSet.Results.Add(result);
        }

        public System.Collections.Generic.List<byte> dataRISO;
        public bool aktywny = false;
        /// <summary>
        /// Expects Results in the order the byte constructor produces; the index access throws if
        /// fewer than four are present.
        /// </summary>
        public Auto_RISO(ResultSet resultriso)
        {
            // Pre-filled with zeros because the List indexer only accepts indexes below Count;
            // bytes 1, 3 and 5 stay zero.
            dataRISO = new System.Collections.Generic.List<byte>(6);       
            for (int i = 0; i < dataRISO.Capacity; i++)
                dataRISO.Add(0);
            if (resultriso.Results[0].Value == "true")
                aktywny = true;
            // Turns the limit text back into tenths: "2.5" rounds to 2.5, and times 10 gives 25 in
            // byte 0, which GetLimit decodes as 2.5 again. Both directions use the current
            // culture.
            double tempinit = System.Convert.ToDouble(resultriso.Results[1].Value);
            tempinit = System.Math.Round(tempinit, 1);
            tempinit = tempinit * 10;
            dataRISO[0] = (byte)tempinit;
            dataRISO[2] = (byte)System.Convert.ToInt32(resultriso.Results[2].Value);
            switch (resultriso.Results[3].Value)
            {
                case "100":
                    dataRISO[4] = 1;
                    break;
                case "250":
                    dataRISO[4] = 2;
                    break;
                case "500":
                    dataRISO[4] = 3;
                    break;
                // Any other text encodes as 3, the same as "500", matching GetUnom's fallback.
                default:
                    dataRISO[4] = 3;
                    break;
            }
        }

        /// <summary>
        /// Raw 1 to 99 maps to tenths, e.g. 25 gives 2.5; 0 or anything above 99 reads as "1".
        /// </summary>
        private string GetLimit(uint limit)
        {
            if (limit >= 1 && limit <= 99)
                return (limit * 0.1).ToString();
            else
                return "1";
        }

        private string GetTime(byte time)
        {
            if (time >= 4 && time <= 180)
                return time.ToString();
            else
                return "60";
        }

        private string GetUnom(byte unom)
        {

            switch (unom)
            {
                case 1:
                    return "100";
                case 2:
                    return "250";
                case 3:
                    return "500";
            }

            return "500";
        }
    }
}
