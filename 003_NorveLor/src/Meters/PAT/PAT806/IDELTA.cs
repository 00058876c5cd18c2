/*
 * Decodes fixed-layout byte blocks from a meter into typed values and converts some settings
 * between bytes and ResultSet entries in both directions. The small reading classes take a float
 * and a 16-bit limit code from the start of a buffer. ContentClassX and DefinedClass read and
 * build single-bit flags over bytes. Each Auto_ and Manual_ class has one constructor that turns
 * bytes into string Results in a fixed order, and another that reads a ResultSet in that same
 * order back into a byte list. The indices used by the second constructor therefore depend on the
 * order in which the first one adds results.
 */
using System;
using static NorveLor.Structures.Base.MemoryStructure;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Collections.Specialized;
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PAT.PAT806
{
    /// <summary>
    /// Bytes 0 to 5 are the year offset from 1980, then month, day, hour, minute and second.
    /// Out-of-range values make the DateTime constructor throw.
    /// </summary>
    class Date
    {
        public DateTime resultDate;

        public Date(byte[] data)
        {
            resultDate = new DateTime(1980 + data[0], data[1], data[2], data[3], data[4], data[5]);
        }
    }

    /// <summary>
    /// The float comes from bytes 0-3 and the limit code from bytes 4-5, both in the machine byte
    /// order that BitConverter uses.
    /// </summary>
    class IDELTA
    {
        public float idelta;
        public float limit;

        public IDELTA(byte[] data)
        {
            idelta = BitConverter.ToSingle(data, 0);
            limit = GetLimit(BitConverter.ToUInt16(data, 4));
        }

        /// <summary>
        /// Codes 1-990 are multiplied by 0.00001, so 500 gives 0.005; any other code, including 0,
        /// gives NaN.
        /// </summary>
        private float GetLimit(UInt16 Limit)
        {
            if ((Limit < 1) || (Limit > 990))
                return float.NaN;

            return 0.00001f * Limit;
        }
    }

    class IL
    {
        public float il;
        public float limit;

        public IL(byte[] data)
        {
            il = BitConverter.ToSingle(data, 0);
            limit = GetLimit(BitConverter.ToUInt16(data, 4));
        }

        /// <summary>
        /// Codes 1-149 are multiplied by 0.0001, so 149 gives 0.0149; any other code gives NaN.
        /// </summary>
        private float GetLimit(UInt16 Limit)
        {
            if ((Limit < 1) || (Limit > 149))
                return float.NaN;

            return 0.0001f * Limit;
        }
    }

    /// <summary>
    /// Uses the same byte layout and limit rule as IDELTA: the float is at offset 0, the code is at
    /// offset 4, and codes 1-990 are multiplied by 0.00001.
    /// </summary>
    class IPE
    {
        public float ipe;
        public float limit;

        public IPE(byte[] data)
        {
            ipe = BitConverter.ToSingle(data, 0);
            limit = GetLimit(BitConverter.ToUInt16(data, 4));
        }

        private float GetLimit(UInt16 Limit)
        {
            if ((Limit < 1) || (Limit > 990))
                return float.NaN;

            return 0.00001f * Limit;
        }
    }

    /// <summary>
    /// Uses the same byte layout and limit rule as IL: codes 1-149 are multiplied by 0.0001, and
    /// any other code gives NaN.
    /// </summary>
    class IP
    {
        public float ip;
        public float limit;

        public IP(byte[] data)
        {
            ip = BitConverter.ToSingle(data, 0);
            limit = GetLimit(BitConverter.ToUInt16(data, 4));
        }

        private float GetLimit(UInt16 Limit)
        {
            if ((Limit < 1) || (Limit > 149))
                return float.NaN;

            return 0.0001f * Limit;
        }
    }

    /// <summary>
    /// Uses the same layout and 1-990 limit rule as IDELTA.
    /// </summary>
    class ISUB
    {
        public float isub;
        public float limit;

        public ISUB(byte[] data)
        {
            isub = BitConverter.ToSingle(data, 0);
            limit = GetLimit(BitConverter.ToUInt16(data, 4));
        }

        private float GetLimit(UInt16 Limit)
        {
            if ((Limit < 1) || (Limit > 990))
                return float.NaN;

            return 0.00001f * Limit;
        }
    }

    /// <summary>
    /// Uses the same layout and 1-990 limit rule as IDELTA.
    /// </summary>
    class IT
    {
        public float it;
        public float limit;

        public IT(byte[] data)
        {
            it = BitConverter.ToSingle(data, 0);
            limit = GetLimit(BitConverter.ToUInt16(data, 4));
        }

        private float GetLimit(UInt16 Limit)
        {
            if ((Limit < 1) || (Limit > 990))
                return float.NaN;

            return 0.00001f * Limit;
        }
    }

    /// <summary>
    /// Two status bytes hold one bit for each RES_ property, and a class byte holds one bit for
    /// each class number 1-3. Each FlagaN section is one bit placed after the previous one, so
    /// Flaga1 is bit 0 and Flaga8 is bit 7.
    /// </summary>
    class ContentClassX
    {
        //0
        static BitVector32.Section Flaga1 = BitVector32.CreateSection(1);
        //1
        static BitVector32.Section Flaga2 = BitVector32.CreateSection(1, Flaga1);
        //2
        static BitVector32.Section Flaga3 = BitVector32.CreateSection(1, Flaga2);
        //3
        static BitVector32.Section Flaga4 = BitVector32.CreateSection(1, Flaga3);
        //4-zawsze 0
        static BitVector32.Section Flaga5 = BitVector32.CreateSection(1, Flaga4);
        //5
        static BitVector32.Section Flaga6 = BitVector32.CreateSection(1, Flaga5);
        //6
        static BitVector32.Section Flaga7 = BitVector32.CreateSection(1, Flaga6);
        //7
        static BitVector32.Section Flaga8 = BitVector32.CreateSection(1, Flaga7);

        /// <summary>
        /// These hold the byte values after the first constructor's changes; the second constructor
        /// leaves all three at 0.
        /// </summary>
        public int ClassDef;
        public int status_1;
        public int status_2;

        private BitVector32 defClass;
        private BitVector32 status1;
        private BitVector32 status2;


        /// <summary>
        /// Starts from the given bytes and only sets bits, never clears them, so any flags already
        /// set in data1, data2 or defClass1 survive.
        /// </summary>
        public ContentClassX(int nrClass, byte defClass1, byte data1, byte data2, List<bool> zawartosc)
        {

            defClass = new BitVector32(defClass1);
            status1 = new BitVector32(data1);
            status2 = new BitVector32(data2);

            // List indices map to bits as follows: 0-3 go to status1 bits 0-3, 4-6 go to status1
            // bits 5-7, and 7-12 go to status2 bits 0-5. Indices past 12 are ignored. This matches
            // the order of the RES_ properties below.
            for (int i = 0; i < zawartosc.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        if (zawartosc[i])
                            status1[Flaga1] = 1;
                        break;
                    case 1:
                        if (zawartosc[i])
                            status1[Flaga2] = 1;
                        break;
                    case 2:
                        if (zawartosc[i])
                            status1[Flaga3] = 1;
                        break;
                    case 3:
                        if (zawartosc[i])
                            status1[Flaga4] = 1;
                        break;
                    // Index 4 sets Flaga6, not Flaga5, so the list never sets bit 4 of status1.
                    case 4:
                        if (zawartosc[i])
                            status1[Flaga6] = 1;
                        break;
                    case 5:
                        if (zawartosc[i])
                            status1[Flaga7] = 1;
                        break;
                    case 6:
                        if (zawartosc[i])
                            status1[Flaga8] = 1;
                        break;
                    case 7:
                        if (zawartosc[i])
                            status2[Flaga1] = 1;
                        break;
                    case 8:
                        if (zawartosc[i])
                            status2[Flaga2] = 1;
                        break;
                    case 9:
                        if (zawartosc[i])
                            status2[Flaga3] = 1;
                        break;
                    case 10:
                        if (zawartosc[i])
                            status2[Flaga4] = 1;
                        break;
                    case 11:
                        if (zawartosc[i])
                            status2[Flaga5] = 1;
                        break;
                    case 12:
                        if (zawartosc[i])
                            status2[Flaga6] = 1;
                        break;
                    default:
                        break;
                }
            }

            status_1 = status1.Data;
            status_2 = status2.Data;

            // The class bit is set when either status byte has any bit set, including bits that
            // arrived already set in data1 or data2. Example: data1 0, data2 0, list [false, true]
            // and nrClass 2 give status_1 = 2, status_2 = 0, and ClassDef equal to defClass1 with
            // bit 1 added.
            if (status_1 > 0 || status_2 > 0)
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
                    // Class numbers other than 1-3 leave defClass unchanged.
                    default:
                        break;
                }
            }

            ClassDef = defClass.Data;

        }


        /// <summary>
        /// In this reading form defClass stays empty, and ClassDef, status_1 and status_2 stay 0,
        /// so only the RES_ properties carry data.
        /// </summary>
        public ContentClassX(byte data1, byte data2)
        {
            status1 = new BitVector32(data1);
            status2 = new BitVector32(data2);
        }


        public bool RES_RLN
        {
            get { return (status1[Flaga1] == 1); }
        }

        public bool RES_RPE
        {
            get { return (status1[Flaga2] == 1); }
        }

        public bool RES_RISO
        {
            get { return (status1[Flaga3] == 1); }
        }

        public bool RES_RISO3x
        {
            get { return (status1[Flaga4] == 1); }
        }

        /// <summary>
        /// Reads bit 5, which is where list index 4 is written.
        /// </summary>
        public bool RES_ISUB
        {
            get { return (status1[Flaga6] == 1); }
        }

        public bool RES_IPE
        {
            get { return (status1[Flaga7] == 1); }
        }

        public bool RES_IDELTA
        {
            get { return (status1[Flaga8] == 1); }
        }

        public bool RES_IT
        {
            get { return (status2[Flaga1] == 1); }
        }

        public bool RES_IL
        {
            get { return (status2[Flaga2] == 1); }
        }

        public bool RES_IP
        {
            get { return (status2[Flaga3] == 1); }
        }

        public bool RES_UR
        {
            get { return (status2[Flaga4] == 1); }
        }

        public bool RES_UP
        {
            get { return (status2[Flaga5] == 1); }
        }

        public bool RES_SUI
        {
            get { return (status2[Flaga6] == 1); }
        }
    }

    /// <summary>
    /// Bits 0-2 of the byte are classes I-III, the same bits ContentClassX sets for nrClass 1-3;
    /// higher bits are ignored.
    /// </summary>
    class DefinedClass
    {
        //0
        static BitVector32.Section Flaga1 = BitVector32.CreateSection(1);
        //1
        static BitVector32.Section Flaga2 = BitVector32.CreateSection(1, Flaga1);
        //2
        static BitVector32.Section Flaga3 = BitVector32.CreateSection(1, Flaga2);

        private BitVector32 status;

        public DefinedClass(byte data)
        {
            status = new BitVector32(data);
        }
        public bool CLASSI
        {
            get { return (status[Flaga1] == 1); }
        }

        public bool CLASSII
        {
            get { return (status[Flaga2] == 1); }
        }

        public bool CLASSIII
        {
            get { return (status[Flaga3] == 1); }
        }

    }

    /// <summary>
    /// When reading bytes, the limit code is in bytes 0-1 and the time is in byte 2. When writing,
    /// the time becomes two bytes, 2-3.
    /// </summary>
    class Auto_IDELTA
    {
        Result result;
        public bool aktywny;
        public List<byte> dataIDELTA;
        public ResultSet ResultSet = new ResultSet();

        /// <summary>
        /// Adds Results in the order function, LIMIT, TIME; the ResultSet constructor reads them
        /// back by these indices.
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
            // Codes 1-990 become code×0.01, e.g. 30 gives 0.3; others fall back to 0.1. ToString
            // follows the current culture.
            result.Value = GetLimit(BitConverter.ToUInt16(data, 0));
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.TIME;
            // Only byte 2 is read for the time; byte 3 is not used here.
            result.Value = GetTime(data[2]);
            ResultSet.Results.Add(result);


        }

        /// <summary>
        /// Expects Results[0] to be the function flag, [1] the limit text and [2] the time text, as
        /// the byte constructor produces them. A set with fewer entries makes the indexing fail.
        /// </summary>
        public Auto_IDELTA(ResultSet resultidelta)
        {
            dataIDELTA = new List<byte>(4);

            // Only the exact text "true" sets aktywny; any other value leaves it false.
            if (resultidelta.Results[0].Value == "true")
                aktywny = true;


            double pom = Convert.ToDouble(resultidelta.Results[1].Value);
            // The limit is kept to two decimals, or to one decimal above 4, and then scaled by 100
            // into the code. For example, 0.3 gives 30, and 4.56 becomes 4.6 and gives 460.
            // Convert.ToUInt16 rounds to the nearest integer, so a product such as 459.999 still
            // becomes 460. Negative values and values above 655.35 throw OverflowException.
            pom = Math.Round(pom, 2);
            if (pom > 4)
            {
                pom = Math.Round(pom, 1);
            }
            pom = pom * 100;
            dataIDELTA.AddRange(BitConverter.GetBytes(Convert.ToUInt16(pom)));

            // The time is written as two bytes, so the four bytes are the limit followed by the
            // time.
            dataIDELTA.AddRange(BitConverter.GetBytes(Convert.ToUInt16(resultidelta.Results[2].Value)));


        }

        private string GetLimit(UInt32 limit)
        {
            if ((limit >= 1) && (limit <= 990))
                return (limit * 0.01).ToString();
            else
                return (0.1).ToString();
        }

        /// <summary>
        /// Times from 4 to 60 pass through unchanged; any other byte, including 0, falls back to
        /// "5".
        /// </summary>
        private string GetTime(byte time)
        {
            if ((time >= 4) && (time <= 60))
                return time.ToString();
            else
                return "5";
        }

    }

    /// <summary>
    /// Bytes 0-1 are skipped when reading and written as zero, bytes 2-3 hold the limit code, and
    /// byte 4 holds the time (written as two bytes, 4-5). A time code of 3 is carried as the
    /// TIME_UNL flag.
    /// </summary>
    class Manual_IDELTA
    {
        Result result;
        /// <summary>
        /// Only GetTime sets this, so it is meaningful only after GetTime has run.
        /// </summary>
        bool TimeUNL = false;
        public List<byte> dataIDELTA;
        public ResultSet ResultSet = new ResultSet();

        public Manual_IDELTA(byte[] data)
        {
            result = new Result();


            result.Identificator = ResultIdentificator.LIMIT;
            // The limit follows the same rule as Auto_IDELTA: codes 1-990 are multiplied by 0.01,
            // and anything else falls back to 0.1.
            result.Value = GetLimit(BitConverter.ToUInt16(data, 2));
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.TIME;
            // GetTime must run before the TIME_UNL result below is built, because it sets TimeUNL
            // when the byte is 3.
            result.Value = GetTime(data[4]);
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.TIME_UNL;
            // Example: time byte 3 gives TIME "5" and TIME_UNL "true"; byte 10 gives "10" and
            // "false".
            if (TimeUNL == true)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);

        }

        /// <summary>
        /// Expects Results in the order LIMIT, TIME, TIME_UNL, as the byte constructor produces
        /// them, and fills six bytes.
        /// </summary>
        public Manual_IDELTA(ResultSet resultidelta)
        {
            dataIDELTA = new List<byte>(6);

            // The two leading zero bytes keep the limit at offset 2, where the byte constructor
            // reads it.
            for (int i = 0; i < 2; i++)
            {
                dataIDELTA.Add(0x00);
            }

            double pom = Convert.ToDouble(resultidelta.Results[0].Value);
            pom = Math.Round(pom, 2);
            if (pom > 4)
            {
                pom = Math.Round(pom, 1);
            }
            pom = pom * 100;

            dataIDELTA.AddRange(BitConverter.GetBytes(Convert.ToUInt16(pom)));

            // When TIME_UNL is "true", code 3 is written and the TIME text is ignored; this
            // restores the byte that set the flag.
            if (resultidelta.Results[2].Value == "true")
                dataIDELTA.AddRange(BitConverter.GetBytes(Convert.ToUInt16(3)));
            else
                dataIDELTA.AddRange(BitConverter.GetBytes(Convert.ToUInt16(resultidelta.Results[1].Value)));
        }

        private string GetLimit(UInt32 limit)
        {
            if ((limit >= 1) && (limit <= 990))
                return (limit * 0.01).ToString();
            else
                return (0.1).ToString();
        }

        /// <summary>
        /// Code 3 is the only out-of-range value that sets TimeUNL; the shown time is still "5".
        /// </summary>
        private string GetTime(byte time)
        {
            if ((time >= 4) && (time <= 60))
                return time.ToString();
            else if (time == 3)
            {
                TimeUNL = true;
                return "5";
            }
            else
                return "5";
        }

    }

    /// <summary>
    /// Uses the same layout and result order as Auto_IDELTA, but the limit code counts tenths and
    /// ranges from 1 to 149.
    /// </summary>
    class Auto_IL
    {
        Result result;
        public bool aktywny;
        public List<byte> dataIL;
        public ResultSet ResultSet = new ResultSet();

        public Auto_IL(byte[] data, bool il)
        {
            result = new Result();

            result.Identificator = ResultIdentificator.function;
            if (il)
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

        public Auto_IL(ResultSet resultil)
        {
            dataIL = new List<byte>(4);

            if (resultil.Results[0].Value == "true")
                aktywny = true;

            // Rounded to one decimal and scaled by 10, so 1.5 gives 15, and 1.46 becomes 1.5 and
            // also gives 15.
            double pom = Convert.ToDouble(resultil.Results[1].Value);
            pom = Math.Round(pom, 1);
            pom = pom * 10;

            dataIL.AddRange(BitConverter.GetBytes(Convert.ToUInt16(pom)));

            // The time is written as two bytes after the two limit bytes.
            dataIL.AddRange(BitConverter.GetBytes(Convert.ToUInt16(resultil.Results[2].Value)));


        }

        /// <summary>
        /// Codes 1-149 give 0.1-14.9; others fall back to 0.1.
        /// </summary>
        private string GetLimit(UInt32 limit)
        {
            if ((limit >= 1) && (limit <= 149))
                return (limit * 0.1).ToString();
            else
                return (0.1).ToString();
        }

        /// <summary>
        /// Uses the same 4-60 range and "5" fallback as Auto_IDELTA.
        /// </summary>
        private string GetTime(byte time)
        {
            if ((time >= 4) && (time <= 60))
                return time.ToString();
            else
                return "5";
        }

    }
}
