/*
 * Converts a four-setting block between raw bytes and a ResultSet ordered LIMIT, TIME, LIMIT2,
 * TIME2. Decoding reads limit words at offsets 2 and 6 and time bytes at 4 and 8. Each value is
 * checked against its own range and has its own default. Encoding reads Results by the same
 * positions into a ten-byte dataIEC. The two limits use different scales: hundredths for LIMIT and
 * tenths for LIMIT2.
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
   internal class Manual_TESTIEC
    {
        public NorveLor.Structures.Base.ResultSet ResultSet = new NorveLor.Structures.Base.ResultSet();
        private Result result;

        public Manual_TESTIEC(byte[] data)
        {
            result = new Result();
            result.Identificator = ResultIdentificator.LIMIT;
            result.Value = GetLimit1(BitConverter.ToUInt16(data, 2));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME;
            result.Value = GetTime1(data[4]);
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.LIMIT2;
            result.Value = GetLimit2(BitConverter.ToUInt16(data, 6));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME2;
            result.Value = GetTime2(data[8]);
            ResultSet.Results.Add(result);
        }
        public Manual_TESTIEC(NorveLor.Structures.Base.ResultSet resultiec)
        {
            // Capacity is exactly 10, so the loop fills ten zero bytes before the indexed writes.
            dataIEC = new List<byte>(10);
            for (int i = 0; i < dataIEC.Capacity; i++)
            {
                dataIEC.Add(0);
            }
            // Hundredths, matching GetLimit1: "0.25" becomes 25, and the largest valid limit,
            // 1.99, becomes 199.
            double limiTimeALARM = System.Convert.ToDouble(resultiec.Results[0].Value) * 100;
            dataIEC[2] = (byte)Math.Round(limiTimeALARM);
            dataIEC[4] = (byte)Convert.ToInt32(resultiec.Results[1].Value);

            // Tenths, matching GetLimit2: "1.5" becomes 15.
            double limiTimeTRIP = System.Convert.ToDouble(resultiec.Results[2].Value) * 10;
            dataIEC[6] = (byte)Math.Round(limiTimeTRIP);
            dataIEC[8] = (byte)Convert.ToInt32(resultiec.Results[3].Value);
        }
        public List<byte> dataIEC;

        /// <summary>
        /// Raw 1..199 means 0.01..1.99; otherwise the default 0.1 is returned, formatted
        /// in the current culture.
        /// </summary>
        private string GetLimit1(uint limit)
        {  
            if ((limit >= 1) && (limit <= 199))
            {
                return (limit * 0.01).ToString();
            }
            return (0.1).ToString();
        }
        /// <summary>
        /// Valid range is 1..60; anything else, including 0, becomes "5".
        /// </summary>
        private string GetTime1(byte time)
        {
            if ((time >= 1) && (time <= 60))
            {
                return time.ToString();
            }
            else
            {
                return "5";
            }
        }
        /// <summary>
        /// Raw 1..99 are tenths, so 12 returns "1.2"; anything else returns 0.1 formatted in the
        /// current culture.
        /// </summary>
        private string GetLimit2(uint limit)
        {
            if ((limit >= 1) && (limit <= 99))
            {
                return (limit * 0.1).ToString();
            }
            return (0.1).ToString();
        }
        /// <summary>
        /// Wider range than GetTime1, 4..180, but the same fallback of "5".
        /// </summary>
        private string GetTime2(byte time)
        {
            if ((time >= 4) && (time <= 180))
            {
                return time.ToString();
            }
            else
            {
                return "5";
            }
        }
    }
}
