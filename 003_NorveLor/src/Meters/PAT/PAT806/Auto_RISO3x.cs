/*
 * Converts a three-way insulation settings slot in both directions. The byte constructor decodes
 * it into six string results and replaces out-of-range raw values with defaults. The ResultSet
 * constructor encodes the same six results into dataRPE's counterpart, dataRISO, and sets aktywny
 * from the function result. Each limit is written as a single byte, and every other byte stays
 * zero.
 */
using System;
using System.Collections.Generic;
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PAT.PAT806
{
    /// <summary>
    /// Automatic three-way insulation test settings, one 16-byte slot: the limits of L-N/PE, L-N/S
    /// and PE/S as words at offsets 0, 2 and 4 (tenths of MΩ, as Auto_RISO), time at byte 6,
    /// voltage code at byte 8. Results are function, RISO_LNPE_LIMIT, RISO_LNS_LIMIT,
    /// RISO_PES_LIMIT, TIME, UNOM.
    /// </summary>
    class Auto_RISO3x
    {
        public ResultSet ResultSet = new ResultSet();
        Result result;
        public List<byte> dataRISO;
        public bool aktywny;

        /// <summary>
        /// The riso flag comes from the caller, not from the data, and becomes the function result.
        /// </summary>
        public Auto_RISO3x(byte[] data, bool riso)
        {
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.function;
            if (riso)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RISO_LNPE_LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 0));
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RISO_LNS_LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 2));
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RISO_PES_LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 4));
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
            result.Value = GetTime(data[6]);
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.UNOM;
            result.Value = GetUnom(data[8]);
            ResultSet.Results.Add(result);
        }

        /// <summary>
        /// Expects the result order written by the byte constructor.
        /// </summary>
        public Auto_RISO3x(ResultSet resultriso)
        {
            // The list is filled to its capacity, sixteen zero bytes, so the indexed writes below
            // have slots to write into.
            dataRISO = new List<byte>(16);
            for (int i = 0; i < dataRISO.Capacity; i++)
                dataRISO.Add(0);
            if (resultriso.Results[0].Value == "true")
                aktywny = true;
            // Each limit is scaled by ten and stored only in the low byte of its word, so "2.5"
            // becomes 25 at offset 0, 2 or 4. The decoder's range of 1 to 99 fits in that one
            // byte.
            for (int i = 0; i < 3; i++)
                dataRISO[i * 2] = (byte)Math.Round(Convert.ToDouble(resultriso.Results[1 + i].Value) * 10);
            // The time is written as given; the decoder accepts only 4 to 180 and reads anything
            // else as 60.
            dataRISO[6] = (byte)Convert.ToInt32(resultriso.Results[4].Value);
            // Unknown voltage strings encode as 3, which GetUnom reads back as "500".
            dataRISO[8] = UnomCode(resultriso.Results[5].Value);
        }

        /// <summary>
        /// Raw 1..99 means 0.1..9.9; anything else falls back to "1".
        /// </summary>
        private string GetLimit(uint limit)
        {
            // For example, raw 25 gives 2.5, while raw 0 or raw 100 gives "1".
            if ((limit >= 1) && (limit <= 99))
                return (limit * 0.1).ToString();
            return "1";
        }

        private string GetTime(byte time)
        {
            if ((time >= 4) && (time <= 180))
                return time.ToString();
            return "60";
        }

        private string GetUnom(byte unom)
        {
            // Code 0, code 3 and any unlisted code all read as "500".
            switch (unom)
            {
                case 1:
                    return "100";
                case 2:
                    return "250";
                default:
                    return "500";
            }
        }

        /// <summary>
        /// This is the inverse of GetUnom, so "100" encodes as 1 and "250" as 2.
        /// </summary>
        internal static byte UnomCode(string unom)
        {
            switch (unom)
            {
                case "100":
                    return 1;
                case "250":
                    return 2;
                default:
                    return 3;
            }
        }
    }
}
