/*
 * Converts a settings block in both directions between raw bytes and a ResultSet. The byte-array
 * constructor decodes a limit word at offset 0, a time byte at 2 and a voltage code at 4, adding
 * Results in the order function, LIMIT, TIME, UNOM. The ResultSet constructor reads Results by
 * those same positions and fills a six-byte dataRISO. Out-of-range raw values decode to defaults.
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
   internal class Auto_RISO
    {
        public NorveLor.Structures.Base.ResultSet ResultSet = new NorveLor.Structures.Base.ResultSet();
        Result result;
        public List<byte> dataRISO;
        /// <summary>
        /// Set only by the ResultSet constructor, and only when the first Result is exactly "true".
        /// </summary>
        public bool aktywny;

        public Auto_RISO(byte[] data, bool RISO)
        {
            result = new Result();
            result.Identificator = ResultIdentificator.function;
            if (RISO == true)
            {
                result.Value = "true";
            }
            else
            {
                result.Value = "false";
            }
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.LIMIT;
            result.Value =  GetLimit(BitConverter.ToUInt16(data, 0));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME;
            result.Value = GetTime(data[2]);
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.UNOM;
            result.Value = GetUnom(data[4]);
            ResultSet.Results.Add(result);
        }
        public Auto_RISO(NorveLor.Structures.Base.ResultSet resultriso )
        {
                // Capacity is exactly 6, so the loop adds six zero bytes; without them the indexed
                // writes below would throw on an empty list.
                dataRISO = new List<byte>(6);
            for (int i = 0; i < dataRISO.Capacity; i++)
            {
                dataRISO.Add(0);
            }
            if (resultriso.Results[0].Value == "true")
            {
                aktywny = true;
            }
            // Stored in tenths: "2.5" becomes 25, which GetLimit decodes back to 2.5. Only byte 0
            // is written.
            double limit = System.Convert.ToDouble(resultriso.Results[1].Value) * 10;
            dataRISO[0] = (byte)Math.Round(limit);
            dataRISO[2] = (byte)Convert.ToInt32(resultriso.Results[2].Value);
            // Inverse of GetUnom; any unrecognised string gets code 3, the same as "500".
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
                default:
                    dataRISO[4] = 3;
                    break;
            }
        }
        /// <summary>
        /// Raw 1..99 are tenths, so 37 returns "3.7"; anything else returns "1".
        /// </summary>
        private string GetLimit(uint limit)
        {
            if ((limit >=1) && (limit <=99))
            { 
                return (limit * 0.1).ToString();
            }
                return "1";          
        }
        /// <summary>
        /// Times 4..180 pass through; anything else becomes "60".
        /// </summary>
        private string GetTime(byte time)
        {
            if ((time >= 4) && (time <= 180))
            {
                return time.ToString();
            }
            else
            {
                return "60";
            }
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
                default:
                    return "500";
            }
        }
    }
}
