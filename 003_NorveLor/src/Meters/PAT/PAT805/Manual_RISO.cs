/*
 * Converts a manual setting between raw meter bytes and a ResultSet both ways, using offsets 2, 4
 * and 6 of an 8-byte block. Decoding yields LIMIT, TIME, UNOM and TIME_UNL in that order, and
 * encoding reads the results back by those positions. A raw time of 3 is a separate marker:
 * decoding reports it through TIME_UNL with a time of "60", and encoding writes 3 back when
 * TIME_UNL is "true".
 */
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PAT.PAT805
{
    class Manual_RISO
    {

        public ResultSet ResultSet = new ResultSet();
        private Result result;

        public Manual_RISO(byte[] data)
        {
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
            result.Value = GetLimit(System.BitConverter.ToUInt16(data, 2));
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
            result.Value = GetTime(data[4]);
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.UNOM;
            result.Value = GetUnom(data[6]);
            ResultSet.Results.Add(result);

            // Must come after GetTime, which is the only place that sets TimeUNL.
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME_UNL;
            if (TimeUNL)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
        }

        public System.Collections.Generic.List<byte> dataRISO;
        public Manual_RISO(ResultSet resultRISO)
        {
            // Pre-filled with zeros so the indexer can assign bytes 2, 4 and 6; bytes 0, 1, 3, 5
            // and 7 stay zero.
            dataRISO = new System.Collections.Generic.List<byte>(8);
            for (int i = 0; i < dataRISO.Capacity; i++)
                dataRISO.Add(0);
            double tempinit = System.Convert.ToDouble(resultRISO.Results[0].Value);
            tempinit = System.Math.Round(tempinit, 1);
            tempinit = tempinit * 10;
            dataRISO[2] = (byte)tempinit;
            // TIME_UNL overrides the stored time: "true" writes raw 3 whatever Results[1] holds,
            // and GetTime turns that 3 back into the flag.
            if (resultRISO.Results[3].Value == "true")
                dataRISO[4] = 3;
            else
            dataRISO[4] = (byte)System.Convert.ToInt32(resultRISO.Results[1].Value);
            switch (resultRISO.Results[2].Value)
            {
                case "100":
                    dataRISO[6] = 1;
                    break;
                case "250":
                    dataRISO[6] = 2;
                    break;
                case "500":
                    dataRISO[6] = 3;
                    break;
                default:
                    dataRISO[6] = 3;
                    break;
            }
        }


        private string GetLimit(uint limit)
        {
            if (limit >= 1 && limit <= 99)
                return (limit * 0.1).ToString();
            else
                return "1";
        }

        /// <summary>
        /// Starts false on each instance and is set only by GetTime.
        /// </summary>
        private bool TimeUNL = false;
        /// <summary>
        /// Raw 4 to 180 passes through as text. A raw 3 sets TimeUNL and, like every other value,
        /// yields "60".
        /// </summary>
        private string GetTime(byte time)
        {
            if (time >= 4 && time <= 180)
                return time.ToString();
            else if(time == 3)
            {
                TimeUNL = true;
                return "60";
            }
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
