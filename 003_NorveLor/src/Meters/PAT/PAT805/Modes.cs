/*
 * Converts a meter's test-function settings between raw bytes and ResultSet lists of string
 * values, in both directions. ContentClassX packs up to eight booleans into a byte-sized status
 * vector and, when any of them is set, marks one class bit in a second vector. Each Auto_ and
 * Manual_ class has two constructors: the byte-array one decodes limit and time fields into Result
 * entries in a fixed order, and the ResultSet one reads entries by index in that same order and
 * encodes them into a byte list with BitConverter. An object therefore fills either ResultSet or
 * its data list, never both. Changing the order in which a decoder adds entries breaks the
 * matching encoder's indexes.
 */
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace NorveLor.Meters.PAT.PAT805
{
    internal class ContentClassX
    {
        /// <summary>
        /// Chained one-bit sections, each with maximum value 1: Flaga1 is bit 0 (value 1), Flaga2
        /// bit 1 (value 2), and so on up to Flaga8 at bit 7 (value 128), so together they cover
        /// exactly one byte.
        /// </summary>
        private static BitVector32.Section Flaga1 = BitVector32.CreateSection(1);
        private static BitVector32.Section Flaga2 = BitVector32.CreateSection(1, Flaga1);
        private static BitVector32.Section Flaga3 = BitVector32.CreateSection(1, Flaga2);
        private static BitVector32.Section Flaga4 = BitVector32.CreateSection(1, Flaga3);
        private static BitVector32.Section Flaga5 = BitVector32.CreateSection(1, Flaga4);
        private static BitVector32.Section Flaga6 = BitVector32.CreateSection(1, Flaga5);
        private static BitVector32.Section Flaga7 = BitVector32.CreateSection(1, Flaga6);
        private static BitVector32.Section Flaga8 = BitVector32.CreateSection(1, Flaga7);
        /// <summary>
        /// Integer copies of the two vectors, set only at the end of the four-argument constructor;
        /// the single-byte constructor leaves both at 0.
        /// </summary>
        public int _CLASSdef;
        public int _Status;
        private BitVector32 defClass;
        private BitVector32 status;
        /// <summary>
        /// Wraps an existing status byte so the RES_ properties can read its bits; defClass keeps
        /// its default empty value here.
        /// </summary>
        public ContentClassX(byte data1)
        {
            status = new BitVector32(data1);
        }
        public ContentClassX(int nrClass, byte defClass1, byte data, List<bool> zawartosc)
        {
            // Both vectors start from the given bytes, and the loop below only ever sets bits, so
            // a false entry does not clear a bit already present in data.
            defClass = new BitVector32(defClass1);
            status = new BitVector32(data);
            // Entry i maps to bit i; entries past index 7 fall to the default case and are
            // ignored, and an empty list leaves status equal to data.
            for (int i = 0; i < zawartosc.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        if (zawartosc[i])
                        {
                            status[Flaga1] = 1;
                        }
                        break;
                    case 1:
                        if (zawartosc[i])
                        {
                            status[Flaga2] = 1;
                        }
                        break;
                    case 2:
                        if (zawartosc[i])
                        {
                            status[Flaga3] = 1;
                        }
                        break;
                    case 3:
                        if (zawartosc[i])
                        {
                            status[Flaga4] = 1;
                        }
                        break;
                    case 4:
                        if (zawartosc[i])
                        {
                            status[Flaga5] = 1;
                        }
                        break;
                    case 5:
                        if (zawartosc[i])
                        {
                            status[Flaga6] = 1;
                        }
                        break;
                    case 6:
                        if (zawartosc[i])
                        {
                            status[Flaga7] = 1;
                        }
                        break;
                    case 7:
                        if (zawartosc[i])
                        {
                            status[Flaga8] = 1;
                        }
                        break;
                    default:
                        break;
                }
            }
            // Example: data 0 and zawartosc [true, false, true] set bits 0 and 2, giving _Status
            // 5. Because the vector starts from a byte, this value is always between 0 and 255.
            _Status = status.Data;
            // The class bit is set only when at least one status bit is set; nrClass 1, 2 or 3
            // sets bit 0, 1 or 2 of defClass, and any other number leaves defClass unchanged.
            if (_Status > 0)
            {
                switch (nrClass)
                {
                    case 1:
                        defClass[Flaga1] = 1;
                        break;
                    case 2:
                        defClass[Flaga2] = 1;
                        break;
                    case 3:
                        defClass[Flaga3] = 1;
                        break;
                    default:
                        break;
                }
            }
            _CLASSdef = defClass.Data;
        }
        /// <summary>
        /// Each RES_ property reports one status bit, in order from RES_RLN at bit 0 to RES_POWER
        /// at bit 7, and is true only when that bit equals 1.
        /// </summary>
        public bool RES_RLN
        {
            get
            {
                if (status[Flaga1] == 1)
                    return true;
                else
                    return false;
            }
        }
        public bool RES_RPE
        {
            get
            {
                if (status[Flaga2] == 1)
                    return true;
                else
                    return false;
            }
        }
        public bool RES_RISO
        {
            get
            {
                if (status[Flaga3] == 1)
                    return true;
                else
                    return false;
            }
        }
        public bool RES_RISUB
        {
            get
            {
                if (status[Flaga4] == 1)
                    return true;
                else
                    return false;
            }
        }
        public bool RES_IPE
        {
            get
            {
                if (status[Flaga5] == 1)
                    return true;
                else
                    return false;
            }
        }
        public bool RES_IDELTA
        {
            get
            {
                if (status[Flaga6] == 1)
                    return true;
                else
                    return false;
            }
        }
        public bool RES_IT
        {
            get
            {
                if (status[Flaga7] == 1)
                    return true;
                else
                    return false;
            }
        }
        public bool RES_POWER
        {
            get
            {
                if (status[Flaga8] == 1)
                    return true;
                else
                    return false;
            }
        }
    }
    internal class Auto_IDELTA
    {
        /// <summary>
        /// Scratch reference reused for each entry; a new Result is created before every Add, so
        /// the list never holds the same instance twice.
        /// </summary>
        private Result result;
        public List<byte> dataIDELTA;
        public bool aktywny;
        public ResultSet ResultSet = new ResultSet();
        /// <summary>
        /// Expects at least three bytes: bytes 0–1 hold the raw limit as a UInt16 in machine byte
        /// order, and byte 2 holds the time. Entries are added as function, LIMIT, TIME, which is
        /// the order the other constructor reads back.
        /// </summary>
        public Auto_IDELTA(byte[] data, bool idelta)
        {
            result = new Result();
            result.Identificator = ResultIdentificator.function;
            if (idelta)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 0));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME;
            result.Value = GetTime(data[2]);
            ResultSet.Results.Add(result);
        }
        /// <summary>
        /// Reverses the decoding: Results[0] is the on/off flag, [1] the limit text and [2] the
        /// time text. The output is four bytes, the limit word followed by the time word.
        /// </summary>
        public Auto_IDELTA(ResultSet resultidelta)
        {
            dataIDELTA = new List<byte>(4);
            // Only the exact string "true" switches aktywny on; any other value, including "True",
            // leaves it false.
            if (resultidelta.Results[0].Value == "true")
                aktywny = true;
            // Parsed with the current culture, which matches the culture-formatted text GetLimit
            // produces.
            double temp = Convert.ToDouble(resultidelta.Results[1].Value);
            // The limit is rounded to two decimals, and values above 4 are rounded again to one
            // decimal; for example 4.56 becomes 4.6 and is stored as 460, while 0.256 becomes 0.26
            // and is stored as 26.
            temp = Math.Round(temp, 2);
            if (temp > 4)
                temp = Math.Round(temp, 1);
            temp *= 100;
            // Convert.ToUInt16 rounds the scaled double to the nearest integer instead of
            // truncating it, so a product such as 0.29 × 100, which is slightly below 29, is still
            // stored as 29. A negative limit or a scaled value above 65535 throws
            // OverflowException.
            dataIDELTA.AddRange(BitConverter.GetBytes(Convert.ToUInt16(temp)));
            // The time text must parse as an integer from 0 to 65535, or Convert throws; it is
            // written as a two-byte word, not a single byte.
            dataIDELTA.AddRange(BitConverter.GetBytes(Convert.ToUInt16(resultidelta.Results[2].Value)));
        }
        /// <summary>
        /// Raw values 1 to 990 map to 0.01 to 9.9 (250 gives 2.5). Anything else falls back to the
        /// default 0.1, formatted in the current culture.
        /// </summary>
        private string GetLimit(uint limit)
        {
            if (limit >= 1 && limit <= 990)
            {
                double temp = limit * 0.01;
                return temp.ToString();
            }
            else
            {
                return (0.1).ToString();
            }
        }
        /// <summary>
        /// Raw times from 4 to 60 are passed through as text; anything else, for example 2 or 61,
        /// is shown as the default "5".
        /// </summary>
        private string GetTime(byte time)
        {
            if (time >= 4 && time <= 60)
            {
                return time.ToString();
            }
            else
            {
                return "5";
            }
        }
    }
    internal class Manual_IDELTA
    {
        private Result result;
        /// <summary>
        /// Set by GetTime as a side effect when the raw time is 3, so the TIME_UNL entry must be
        /// built after the TIME entry.
        /// </summary>
        private bool TimeUNL;
        public List<byte> dataIDELTA;
        public ResultSet ResultSet = new ResultSet();
        /// <summary>
        /// Reads bytes 2–3 as the limit and byte 4 as the time, so data needs at least five bytes;
        /// bytes 0–1 are not read. Entries are added as LIMIT, TIME, TIME_UNL.
        /// </summary>
        public Manual_IDELTA(byte[] data)
        {
            result = new Result();
            result.Identificator = ResultIdentificator.LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 2));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME;
            result.Value = GetTime(data[4]);
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME_UNL;
            if (TimeUNL)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
        }
        /// <summary>
        /// Builds six bytes: two zero bytes at positions 0–1, the limit word at 2–3 and the time
        /// word at 4–5, which matches the offsets the byte-array constructor reads.
        /// </summary>
        public Manual_IDELTA(ResultSet resultidelta)
        {
            dataIDELTA = new List<byte>(6);
            for (int i = 0; i < 2; i++)
            {
                dataIDELTA.Add(0);//ziskowe
            }
            double temp = Convert.ToDouble(resultidelta.Results[0].Value);
            temp = Math.Round(temp, 2);
            // Same rounding as Auto_IDELTA: above 4 the limit keeps one decimal, so 5.25 is stored
            // as 530 after rounding to 5.3, or 520 if the double rounds down.
            if (temp > 4)
                temp = Math.Round(temp, 1);
            temp *= 100;
            dataIDELTA.AddRange(BitConverter.GetBytes(Convert.ToUInt16(temp)));
            // When TIME_UNL is "true" the time word is written as 3, the raw value GetTime reads
            // as unlimited, so a decode–encode round trip keeps that setting; the TIME text is
            // ignored in that case.
            if (resultidelta.Results[2].Value == "true")
            {
                dataIDELTA.AddRange(BitConverter.GetBytes(Convert.ToUInt16(3)));
            }
            else
            {
                dataIDELTA.AddRange(BitConverter.GetBytes(Convert.ToUInt16(resultidelta.Results[1].Value)));
            }

        }
        /// <summary>
        /// Same mapping as Auto_IDELTA.GetLimit: raw 1–990 becomes raw × 0.01, and anything else
        /// becomes 0.1.
        /// </summary>
        private string GetLimit(uint limit)
        {
            if (limit >= 1 && limit <= 990)
            {
                double temp = limit * 0.01;
                return temp.ToString();
            }
            else
            {
                return (0.1).ToString();
            }
        }
        /// <summary>
        /// Raw 3 marks an unlimited time: TimeUNL is set and "5" is returned as the displayed time.
        /// Other values outside 4–60 also give "5", but without the flag.
        /// </summary>
        private string GetTime(byte time)
        {
            if (time >= 4 && time <= 60)
            {
                return time.ToString();
            }
            else if (time == 3)
            {
                TimeUNL = true;
                return "5";
            }
            else
            {
                return "5";
            }
        }
    }
    /// <summary>
    /// Same layout and conversions as Auto_IDELTA, including the 4–60 time range and the
    /// one-decimal rounding above 4.
    /// </summary>
    internal class Auto_IPE
    {
        private Result result;
        public List<byte> dataIPE;
        public bool aktywny;
        public ResultSet ResultSet = new ResultSet();
        /// <summary>
        /// Expects at least three bytes, with the limit in bytes 0–1 and the time in byte 2.
        /// Entries are added as function, LIMIT, TIME.
        /// </summary>
        public Auto_IPE(byte[] data, bool ipe)
        {
            result = new Result();
            result.Identificator = ResultIdentificator.function;
            if (ipe)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 0));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME;
            result.Value = GetTime(data[2]);
            ResultSet.Results.Add(result);
        }
        /// <summary>
        /// Produces four bytes, the limit × 100 word then the time word, reading Results[0], [1]
        /// and [2] in the order the decoder adds them.
        /// </summary>
        public Auto_IPE(ResultSet resultipe)
        {
            dataIPE = new List<byte>(4);
            if (resultipe.Results[0].Value == "true")
                aktywny = true;
            double temp = Convert.ToDouble(resultipe.Results[1].Value);
            temp = Math.Round(temp, 2);
            // Limits above 4 lose their second decimal, so 4.75 is stored as 480, not 475.
            if (temp > 4)
                temp = Math.Round(temp, 1);
            temp *= 100;
            dataIPE.AddRange(BitConverter.GetBytes(Convert.ToUInt16(temp)));
            dataIPE.AddRange(BitConverter.GetBytes(Convert.ToUInt16(resultipe.Results[2].Value)));
        }
        private string GetLimit(uint limit)
        {
            if (limit >= 1 && limit <= 990)
            {
                double temp = limit * 0.01;
                return temp.ToString();
            }
            else
            {
                return (0.1).ToString();
            }
        }
        /// <summary>
        /// Only 4–60 is accepted; the IPE functions share this range with IDELTA, while ISUB, IT
        /// and POWER accept from 1.
        /// </summary>
        private string GetTime(byte time)
        {
            if (time >= 4 && time <= 60)
            {
                return time.ToString();
            }
            else
            {
                return "5";
            }
        }
    }
    /// <summary>
    /// Same six-byte layout as Manual_IDELTA, with 3 as the unlimited time code.
    /// </summary>
    internal class Manual_IPE
    {
        private Result result;
        private bool TimeUNL;
        public List<byte> dataIPE;
        public ResultSet ResultSet = new ResultSet();
        /// <summary>
        /// Reads the limit at bytes 2–3 and the time at byte 4; TIME_UNL reflects whether GetTime
        /// saw 3, so it must be added last.
        /// </summary>
        public Manual_IPE(byte[] data)
        {
            result = new Result();
            result.Identificator = ResultIdentificator.LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 2));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME;
            result.Value = GetTime(data[4]);
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME_UNL;
            if (TimeUNL)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
        }
        /// <summary>
        /// Leading zero bytes fill positions 0–1 so that the limit lands at offset 2 and the time
        /// at offset 4.
        /// </summary>
        public Manual_IPE(ResultSet resultIPE)
        {
            dataIPE = new List<byte>(6);
            for (int i = 0; i < 2; i++)
            {
                dataIPE.Add(0);//ziskowe
            }
            double temp = Convert.ToDouble(resultIPE.Results[0].Value);
            temp = Math.Round(temp, 2);
            if (temp > 4)
                temp = Math.Round(temp, 1);
            temp *= 100;
            dataIPE.AddRange(BitConverter.GetBytes(Convert.ToUInt16(temp)));
            // "true" writes 3, the same code GetTime below turns into TimeUNL.
            if (resultIPE.Results[2].Value == "true")
            {
                dataIPE.AddRange(BitConverter.GetBytes(Convert.ToUInt16(3)));
            }
            else
            {
                dataIPE.AddRange(BitConverter.GetBytes(Convert.ToUInt16(resultIPE.Results[1].Value)));
            }
        }
        private string GetLimit(uint limit)
        {
            if (limit >= 1 && limit <= 990)
            {
                double temp = limit * 0.01;
                return temp.ToString();
            }
            else
            {
                return (0.1).ToString();
            }
        }
        /// <summary>
        /// Raw 3 sets TimeUNL and shows "5"; 4–60 pass through, and anything else shows "5" without
        /// the flag.
        /// </summary>
        private string GetTime(byte time)
        {
            if (time >= 4 && time <= 60)
            {
                return time.ToString();
            }
            else if (time == 3)
            {
                TimeUNL = true;
                return "5";
            }
            else
            {
                return "5";
            }
        }
    }
    /// <summary>
    /// Same layout as Auto_IDELTA, except that GetTime accepts times from 1 instead of 4.
    /// </summary>
    internal class Auto_ISUB
    {
        private Result result;
        public List<byte> dataISUB;
        public bool aktywny;
        public ResultSet ResultSet = new ResultSet();
        /// <summary>
        /// At least three bytes are required: the limit word at 0–1 and the time at byte 2.
        /// </summary>
        public Auto_ISUB(byte[] data, bool isub)
        {
            result = new Result();
            result.Identificator = ResultIdentificator.function;
            if (isub)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 0));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME;
            result.Value = GetTime(data[2]);
            ResultSet.Results.Add(result);
        }
        /// <summary>
        /// Four-byte result: the limit × 100 word then the time word, with the same rounding rule
        /// above 4.
        /// </summary>
        public Auto_ISUB(ResultSet resultisub)
        {
            dataISUB = new List<byte>(4);
            if (resultisub.Results[0].Value == "true")
                aktywny = true;
            double temp = Convert.ToDouble(resultisub.Results[1].Value);
            temp = Math.Round(temp, 2);
            if (temp > 4)
                temp = Math.Round(temp, 1);
            temp *= 100;
            dataISUB.AddRange(BitConverter.GetBytes(Convert.ToUInt16(temp)));
            dataISUB.AddRange(BitConverter.GetBytes(Convert.ToUInt16(resultisub.Results[2].Value)));
        }
        private string GetLimit(uint limit)
        {
            if (limit >= 1 && limit <= 990)
            {
                double temp = limit * 0.01;
                return temp.ToString();
            }
            else
            {
                return (0.1).ToString();
            }
        }
        /// <summary>
        /// Range 1–60 passes through, so a raw 2 is kept as "2" here, whereas the IDELTA and IPE
        /// versions would replace it with "5".
        /// </summary>
        private string GetTime(byte time)
        {
            if (time >= 1 && time <= 60)
            {
                return time.ToString();
            }
            else
            {
                return "5";
            }
        }
    }
    /// <summary>
    /// Manual ISUB uses raw 0, not 3, as the unlimited time code, both when decoding and when
    /// encoding.
    /// </summary>
    internal class Manual_ISUB
    {
        private Result result;
        private bool TimeUNL;
        public List<byte> dataISUB;
        public ResultSet ResultSet = new ResultSet();
        /// <summary>
        /// Limit at bytes 2–3 and time at byte 4, as in the other manual decoders.
        /// </summary>
        public Manual_ISUB(byte[] data)
        {
            result = new Result();
            result.Identificator = ResultIdentificator.LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 2));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME;
            result.Value = GetTime(data[4]);
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME_UNL;
            if (TimeUNL)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
        }
        /// <summary>
        /// Six bytes: two zeros, the limit word and the time word.
        /// </summary>
        public Manual_ISUB(ResultSet resultISUB)
        {
            dataISUB = new List<byte>(6);
            for (int i = 0; i < 2; i++)
            {
                dataISUB.Add(0);//ziskowe
            }
            double temp = Convert.ToDouble(resultISUB.Results[0].Value);
            temp = Math.Round(temp, 2);
            if (temp > 4)
                temp = Math.Round(temp, 1);
            temp *= 100;
            dataISUB.AddRange(BitConverter.GetBytes(Convert.ToUInt16(temp)));
            // An unlimited time is written as 0, matching the time == 0 branch in GetTime.
            if (resultISUB.Results[2].Value == "true")
            {
                dataISUB.AddRange(BitConverter.GetBytes(Convert.ToUInt16(0)));
            }
            else
            {
                dataISUB.AddRange(BitConverter.GetBytes(Convert.ToUInt16(resultISUB.Results[1].Value)));
            }
        }
        private string GetLimit(uint limit)
        {
            if (limit >= 1 && limit <= 990)
            {
                double temp = limit * 0.01;
                return temp.ToString();
            }
            else
            {
                return (0.1).ToString();
            }
        }
        /// <summary>
        /// 1–60 passes through; 0 sets TimeUNL and shows "5"; any value from 61 to 255 shows "5"
        /// without the flag.
        /// </summary>
        private string GetTime(byte time)
        {
            if (time >= 1 && time <= 60)
            {
                return time.ToString();
            }
            else if (time == 0)
            {
                TimeUNL = true;
                return "5";
            }
            else
            {
                return "5";
            }
        }
    }
    /// <summary>
    /// Same layout as Auto_ISUB, but the encoder does not apply the one-decimal rounding above 4.
    /// </summary>
    internal class Auto_IT
    {
        private Result result;
        public List<byte> dataIT;
        public bool aktywny;
        public ResultSet ResultSet = new ResultSet();
        /// <summary>
        /// At least three bytes: the limit word at 0–1 and the time at byte 2.
        /// </summary>
        public Auto_IT(byte[] data, bool it)
        {
            result = new Result();
            result.Identificator = ResultIdentificator.function;
            if (it)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 0));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME;
            result.Value = GetTime(data[2]);
            ResultSet.Results.Add(result);
        }
        /// <summary>
        /// The limit is only rounded to two decimals, so 4.56 is stored as 456 here, where the
        /// IDELTA, IPE and ISUB encoders would store 460.
        /// </summary>
        public Auto_IT(ResultSet resultit)
        {
            dataIT = new List<byte>(4);
            if (resultit.Results[0].Value == "true")
                aktywny = true;
            double temp = Convert.ToDouble(resultit.Results[1].Value);
            temp = Math.Round(temp, 2);
            temp *= 100;
            dataIT.AddRange(BitConverter.GetBytes(Convert.ToUInt16(temp)));
            dataIT.AddRange(BitConverter.GetBytes(Convert.ToUInt16(resultit.Results[2].Value)));
        }
        private string GetLimit(uint limit)
        {
            if (limit >= 1 && limit <= 990)
            {
                double temp = limit * 0.01;
                return temp.ToString();
            }
            else
            {
                return (0.1).ToString();
            }
        }
        /// <summary>
        /// Accepts 1–60; other values become "5".
        /// </summary>
        private string GetTime(byte time)
        {
            if (time >= 1 && time <= 60)
            {
                return time.ToString();
            }
            else
            {
                return "5";
            }
        }
    }
    /// <summary>
    /// Manual IT uses 0 as the unlimited time code and, unlike Auto_IT, rounds limits above 4 to
    /// one decimal.
    /// </summary>
    internal class Manual_IT
    {
        private Result result;
        private bool TimeUNL;
        public List<byte> dataIT;
        public ResultSet ResultSet = new ResultSet();
        /// <summary>
        /// Limit at bytes 2–3 and time at byte 4; TIME_UNL is added after GetTime has had a chance
        /// to set the flag.
        /// </summary>
        public Manual_IT(byte[] data)
        {
            result = new Result();
            result.Identificator = ResultIdentificator.LIMIT;
            result.Value = GetLimit(BitConverter.ToUInt16(data, 2));
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME;
            result.Value = GetTime(data[4]);
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME_UNL;
            if (TimeUNL)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
        }
        /// <summary>
        /// Six bytes: two zeros, the limit × 100 word and the time word.
        /// </summary>
        public Manual_IT(ResultSet resultit)
        {
            dataIT = new List<byte>(6);
            for (int i = 0; i < 2; i++)
            {
                dataIT.Add(0);//ziskowe
            }
            double temp = Convert.ToDouble(resultit.Results[0].Value);
            temp = Math.Round(temp, 2);
            if (temp > 4)
                temp = Math.Round(temp, 1);
            temp *= 100;
            dataIT.AddRange(BitConverter.GetBytes(Convert.ToUInt16(temp)));
            // "true" writes a time of 0, the value GetTime decodes as unlimited.
            if (resultit.Results[2].Value == "true")
            {
                dataIT.AddRange(BitConverter.GetBytes(Convert.ToUInt16(0)));
            }
            else
            {
                dataIT.AddRange(BitConverter.GetBytes(Convert.ToUInt16(resultit.Results[1].Value)));
            }
        }
        private string GetLimit(uint limit)
        {
            if (limit >= 1 && limit <= 990)
            {
                double temp = limit * 0.01;
                return temp.ToString();
            }
            else
            {
                return (0.1).ToString();
            }
        }
        /// <summary>
        /// 0 sets TimeUNL and shows "5"; 1–60 pass through; anything larger shows "5".
        /// </summary>
        private string GetTime(byte time)
        {
            if (time >= 1 && time <= 60)
            {
                return time.ToString();
            }
            else if (time == 0)
            {
                TimeUNL = true;
                return "5";
            }
            else
            {
                return "5";
            }
        }
    }
    /// <summary>
    /// POWER has no limit: the decoder adds only function and TIME entries, and the encoder writes
    /// a single time byte.
    /// </summary>
    internal class Auto_POWER
    {
        private Result result;
        public List<byte> dataPOWER;
        public bool aktywny;
        public ResultSet ResultSet = new ResultSet();
        /// <summary>
        /// Only byte 2 is read, so data needs at least three bytes; bytes 0–1 are ignored. Entries
        /// are added as function, TIME.
        /// </summary>
        public Auto_POWER(byte[] data, bool power)
        {
            result = new Result();
            result.Identificator = ResultIdentificator.function;
            if (power)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME;
            result.Value = GetTime(data[2]);
            ResultSet.Results.Add(result);
        }
        /// <summary>
        /// Capacity is 4 straight after construction, so the loop adds exactly four zero bytes,
        /// which the indexed write below then needs.
        /// </summary>
        public Auto_POWER(ResultSet resultpower)
        {
            dataPOWER = new List<byte>(4);
            for (int i = 0; i < dataPOWER.Capacity; i++)
            {
                dataPOWER.Add(0);//ziskowe
            }
            if (resultpower.Results[0].Value == "true")
                aktywny = true;
            // Results[1] is the time text, parsed as a double and cast to a byte at offset 2, the
            // same offset the decoder reads; any fraction is dropped, so 7.9 is stored as 7.
            double temp = Convert.ToDouble(resultpower.Results[1].Value);
            dataPOWER[2] = (byte)temp;
        }
        /// <summary>
        /// Accepts 1–60; other values become "5".
        /// </summary>
        private string GetTime(byte time)
        {
            if (time >= 1 && time <= 60)
            {
                return time.ToString();
            }
            else
            {
                return "5";
            }
        }
    }
    /// <summary>
    /// Decodes and encodes only a time and its unlimited flag, using 0 as the unlimited code, with
    /// the time held in a single byte at offset 4.
    /// </summary>
    internal class Manual_POWER
    {
        private Result result;
        private bool TimeUNL;
        public List<byte> dataPOWER;
        public ResultSet ResultSet = new ResultSet();
        /// <summary>
        /// Reads only byte 4, so data needs at least five bytes. Entries are added as TIME,
        /// TIME_UNL, and the flag entry depends on GetTime having run first.
        /// </summary>
        public Manual_POWER(byte[] data)
        {
            result = new Result();
            result.Identificator = ResultIdentificator.TIME;
            result.Value = GetTime(data[4]);
            ResultSet.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.TIME_UNL;
            if (TimeUNL)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
        }
        /// <summary>
        /// Builds six zero bytes, using Capacity as in Auto_POWER, then writes one byte at offset
        /// 4; the other five stay zero.
        /// </summary>
        public Manual_POWER(ResultSet resultpower)
        {
            dataPOWER = new List<byte>(6);
            for (int i = 0; i < dataPOWER.Capacity; i++)
            {
                dataPOWER.Add(0);//ziskowe
            }
            // Results[1] is TIME_UNL and Results[0] is TIME, following the decoder's order.
            // Unlimited is written as 0; otherwise the time text is parsed as an integer and
            // stored as a single byte.
            if (resultpower.Results[1].Value == "true")
            {
                dataPOWER[4] = Convert.ToByte(0);
            }
            else
            {
                dataPOWER[4] = (byte)Convert.ToInt32(resultpower.Results[0].Value);
            }
        }
        /// <summary>
        /// 0 sets TimeUNL and shows "5"; 1–60 pass through; anything else shows "5" without the
        /// flag.
        /// </summary>
        private string GetTime(byte time)
        {
            if (time >= 1 && time <= 60)
            {
                return time.ToString();
            }
            else if (time == 0)
            {
                TimeUNL = true;
                return "5";
            }
            else
            {
                return "5";
            }
        }
    }
}
