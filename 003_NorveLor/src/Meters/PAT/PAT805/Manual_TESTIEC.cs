/*
 * Converts an IEC test setting between raw meter bytes and a ResultSet in both directions, using
 * two limit and time pairs at offsets 2, 4, 6 and 8 of a 10-byte block. The first limit is in
 * hundredths and the second in tenths. Each time has its own valid range and a fallback of 5.
 */
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PAT.PAT805
{
    class Manual_TESTIEC
    {
        public ResultSet ResultSet = new ResultSet();
        private Result result;

        public Manual_TESTIEC(byte[] data)
        {
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
            result.Value = GetLimit1(System.BitConverter.ToUInt16(data, 2));
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
            result.Value = GetTime1(data[4]);
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT2;
            result.Value = GetLimit2(System.BitConverter.ToUInt16(data, 6));
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME2;
            result.Value = GetTime2(data[8]);
            ResultSet.Results.Add(result);
        }

        public System.Collections.Generic.List<byte> dataIEC;
        /// <summary>
        /// Reads Results by position in the order the byte constructor adds them: LIMIT, TIME,
        /// LIMIT2, TIME2.
        /// </summary>
        public Manual_TESTIEC(ResultSet resultiec)
        {
            dataIEC = new System.Collections.Generic.List<byte>(10);
            for (int i = 0; i < dataIEC.Capacity; i++)
                dataIEC.Add(0);
            double tempinit = System.Convert.ToDouble(resultiec.Results[0].Value);
            tempinit = System.Math.Round(tempinit, 2);
            tempinit = tempinit * 100;
            // The extra Math.Round matters because the scaled product can fall just short: 0.29
            // times 100 is 28.999999999999996, which a bare cast would truncate to 28.
            dataIEC[2] = (byte)System.Math.Round(tempinit);
            dataIEC[4] = (byte)System.Convert.ToInt32(resultiec.Results[1].Value);
            tempinit = System.Convert.ToDouble(resultiec.Results[2].Value);
            tempinit = System.Math.Round(tempinit, 1);
            tempinit = tempinit * 10;
            // Tenths for the second limit, so "2.5" becomes 25.
            dataIEC[6] = (byte)tempinit;
            dataIEC[8] = (byte)System.Convert.ToInt32(resultiec.Results[3].Value);
        }

        /// <summary>
        /// Raw 1 to 199 gives 0.01 to 1.99; anything else reads as 0.1, in the current culture.
        /// </summary>
        private string GetLimit1(uint limit)
        {
            if (limit >= 1 && limit <= 199)
                return (limit * 0.01).ToString();
            else
                return (0.1).ToString();
        }

        /// <summary>
        /// Raw 1 to 60 is kept; 0 and values above 60 read as "5".
        /// </summary>
        private string GetTime1(byte time)
        {
            if (time >= 1 && time <= 60)
                return time.ToString();
            else
                return "5";
        }

        private string GetLimit2(uint limit)
        {
            if (limit >= 1 && limit <= 99)
                return (limit * 0.1).ToString();
            else
                return (0.1).ToString();
        }

        /// <summary>
        /// Wider range than GetTime1 (4 to 180), but the same fallback of "5".
        /// </summary>
        private string GetTime2(byte time)
        {
            if (time >= 4 && time <= 180)
                return time.ToString();
            else
                return "5";
        }
    }
}
