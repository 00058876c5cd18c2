/*
 * Turns raw MPI-506 replies into application objects: a fixed 28-byte version frame becomes a
 * MeterBasicInformation, and a downloaded data block becomes a ResultSet. ParseDate strips a
 * 3-byte prefix. searchMeasurements then splits the rest into typed records using the sizes from
 * getMeasurementStructureSize. Each record is wrapped in its structure type and handed to a parse
 * method that appends rows to one shared ResultSet. RCD records are collected first and handed
 * over together after the loop, so their rows come after all the others. Finally every row gets a
 * display name looked up by its identifier.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using System.IO.Ports;
using NorveLor.Meters.MPI.MPI506;

namespace NorveLor.Meters
{
    /// <summary>
    /// Has no fields, so every method works only on its arguments and one instance can parse any
    /// number of frames.
    /// </summary>
    class MPI506Parser
    {
        /// <summary>
        /// Returns null unless the frame is exactly 28 bytes long and carries the expected model
        /// text; the other fields are read only after both checks pass.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length != 28)
            {
                return null;
            }

            // Bytes 13 to 19 hold the seven-character model name compared below.
            byte[] slice = new byte[7];
            Array.Copy(data, 13, slice, 0, 7);

            string meter = Encoding.ASCII.GetString(slice);

            // This is an exact ordinal comparison, so padding, a case difference or another model
            // name all give null.
            if (meter != "MPI-506")
            {
                return null;
            }

            // The result object is created only after the model check, so a failed check never
            // yields a partially filled object.
            MeterBasicInformation returndata = new MeterBasicInformation
            {
                MeterName = meter
            };

            slice = new byte[6];
            // The serial number is six ASCII bytes at offsets 3 to 8.
            Array.Copy(data, 3, slice, 0, 6);
            returndata.SerialNumber = Encoding.ASCII.GetString(slice);

            slice = new byte[3];
            Array.Copy(data, 9, slice, 0, 3);
            // Three ASCII bytes at offsets 9 to 11 get a dot inserted after the first character,
            // so bytes reading "123" become "1.23".
            returndata.SoftwareVersion = Encoding.ASCII.GetString(slice).Insert(1, ".");

            return returndata;
        }

        /// <summary>
        /// Expects data to hold a 3-byte prefix followed by at least size bytes; Array.Copy throws
        /// ArgumentException when the list is shorter. Records are decoded in the order they
        /// appear, except RCD records, which are buffered and turned into rows only after the loop.
        /// </summary>
        public ResultSet ParseDate(List<byte> data, int size)
        {
            byte[] slice = new byte[size];
            // Skips the first three bytes; size already excludes them, so it is used as given.
            Array.Copy(data.ToArray(), 3, slice, 0, size); //PRVNI 3 SI PAMATUJES, ALE TATO DATA MAJI JEN totalSize-5 bytu, takze zde neni potreba velikost upravovat 

            // Returns each record as its own byte array. Records after an unknown type or a
            // truncated record are dropped.
            List<byte[]> il = searchMeasurements(slice);
            ResultSet returndata = new ResultSet();

            List<RCD> RCDs_MPI506 = new List<RCD>();

            foreach (byte[] singleRecord in il)
            {
                // The first two bytes of every record are its type code, read in the machine's
                // byte order. searchMeasurements returns only records whose type has a known size,
                // so every record matches one of these cases.
                switch ((MeasureType)BitConverter.ToInt16(singleRecord, 0))
                {
                    case MeasureType.riso:
                        returndata = parseRISO(new RISO(singleRecord), returndata);
                        break;
                    case MeasureType.re:
                        returndata = parseRE(new RE(singleRecord), returndata);
                        break;
                    case MeasureType.rcd:
                        // RCDMeasurement is built from the whole list at once, so RCD records are
                        // only gathered here.
                        RCDs_MPI506.Add(new RCD(singleRecord));
                        break;
                    case MeasureType.zLoop:
                        returndata = parseZloop(new ZLoop(singleRecord), returndata);
                        break;
                    case MeasureType.rcont:
                        returndata = parseRcont(new RCONT(singleRecord), returndata);
                        break;
                }
            }
            // This runs even when no RCD record was seen, in which case it adds nothing. It
            // returns the same object it was given, so ignoring the return value loses nothing.
            parseRCD(RCDs_MPI506, returndata);

            // Names come from the "header" section handled by MetersXmlHandler, keyed by the
            // identifier's enum name, so every row gets a display name, including the function
            // marker rows.
            MetersXmlHandler xmlHandler = new MetersXmlHandler("header");
            for (int i = 0; i < returndata.Results.Count; i++)
            {
                returndata.Results[i].Name = xmlHandler.GetHeaderName(returndata.Results[i].Identificator.ToString());
            }

            return returndata;
        }

        /// <summary>
        /// Appends seven rows in a fixed order: a function marker, the verdict, then the Re, Rh,
        /// Rs, Err and Un values.
        /// </summary>
        ResultSet parseRE(RE re, ResultSet resultset)
        {
            Result res = new Result();

            //FUNKCE
            res.Identificator = ResultIdentificator.RE;
            // The marker row switches to RE_3P when the record's flags include RE_3P; the
            // following rows keep their RE_ identifiers either way.
            if (re.Flags.Flags.Contains(ETypeFlags.RE_3P))
            {
                res.Identificator = ResultIdentificator.RE_3P;
            }
            // The value is the enum name "function", which marks the first row of a measurement
            // instead of carrying data.
            res.Value = ResultIdentificator.function.ToString();
            resultset.Results.Add(res);

            //VERDIKT
            res = new Result();
            res.Identificator = ResultIdentificator.RE_VERDICT;
            res.Value = re.Results.Verdict;
            resultset.Results.Add(res);

            //VALUE_RE
            res = new Result();
            res.Identificator = ResultIdentificator.RE_RE;
            res.Value = re.Re;
            resultset.Results.Add(res);

            res = new Result();
            res.Identificator = ResultIdentificator.RE_RH;
            res.Value = re.Rh;
            resultset.Results.Add(res);

            res = new Result();
            res.Identificator = ResultIdentificator.RE_RS;
            res.Value = re.Rs;
            resultset.Results.Add(res);

            //ERROR SIGNAL
            res = new Result();
            res.Identificator = ResultIdentificator.RE_ERR;
            res.Value = re.Err;
            resultset.Results.Add(res);

            //VALUE_UN
            res = new Result();
            res.Identificator = ResultIdentificator.RE_UN;
            res.Value = re.Un;
            resultset.Results.Add(res);
            return resultset;
        }

        /// <summary>
        /// Appends ten rows: the marker, the verdict, three values, the test voltage, two YES/NO
        /// limit flags, the pair name and the time.
        /// </summary>
        ResultSet parseRISO(RISO riso, ResultSet resultset)
        {
            Result res = new Result();
            res.Identificator = ResultIdentificator.RISO;
            res.Value = ResultIdentificator.function.ToString();
            resultset.Results.Add(res);

            res = new Result();
            res.Identificator = ResultIdentificator.RISO_VERDICT;
            res.Value = riso.Results.Verdict;
            resultset.Results.Add(res);

            res = new Result();
            res.Identificator = ResultIdentificator.RISO_RISO;
            res.Value = riso.ValueRISO;
            resultset.Results.Add(res);

            res = new Result();
            res.Identificator = ResultIdentificator.RISO_UN;
            // The value stays empty when no voltage flag is set. The checks run from the lowest
            // voltage to the highest and each one overwrites the last, so if both RISO_250V and
            // RISO_500V were set the row would read "500 V".
            res.Value = "";

            if (riso.Flags.Flags.Contains(ETypeFlags.RISO_100V))
            {
                res.Value = "100 V";
            }
            if (riso.Flags.Flags.Contains(ETypeFlags.RISO_250V))
            {
                res.Value = "250 V";
            }
            if (riso.Flags.Flags.Contains(ETypeFlags.RISO_500V))
            {
                res.Value = "500 V";
            }
            if (riso.Flags.Flags.Contains(ETypeFlags.RISO_1000V))
            {
                res.Value = "1000 V";
            }
            resultset.Results.Add(res);

            res = new Result();
            res.Identificator = ResultIdentificator.RISO_UISO;
            res.Value = riso.ValueUISO;
            resultset.Results.Add(res);

            res = new Result();
            res.Identificator = ResultIdentificator.RISO_IISO;
            res.Value = riso.ValueIISO;
            resultset.Results.Add(res);

            res = new Result();
            res.Identificator = ResultIdentificator.RISO_LIMITI;
            // This YES/NO comes from the record's result flags rather than from a measured value.
            res.Value = riso.Results.ResultsFlags.Contains(EResults.LIMIT_I) ? "YES" : "NO";
            resultset.Results.Add(res);

            res = new Result();
            res.Identificator = ResultIdentificator.RISO_HILE;
            res.Value = riso.Results.ResultsFlags.Contains(EResults.HILE) ? "YES" : "NO";
            resultset.Results.Add(res);

            res = new Result();
            res.Identificator = ResultIdentificator.RISO_PAIR;
            res.Value = riso.PairName; //Pair
            resultset.Results.Add(res);

            res = new Result();
            res.Identificator = ResultIdentificator.TIME;
            // The value is suffixed with " s" after ToString, so 5 becomes "5 s".
            res.Value = riso.TimeCurrent.ToString() + " s"; //Time
            resultset.Results.Add(res);

            return resultset;
        }

        /// <summary>
        /// With no records it returns at once, and not even the RCD marker row is added.
        /// </summary>
        ResultSet parseRCD(List<RCD> rcd, ResultSet resultset)
        {
            if (rcd.Count == 0)
            {
                return resultset;
            }

            // RCDMeasurement combines all gathered records; ContainsIDN and Value below query it
            // one identifier at a time.
            RCDMeasurement rcdMeasurement = new RCDMeasurement(rcd);

            //FUNKCE
            Result res = new Result();
            res.Identificator = ResultIdentificator.RCD;
            res.Value = ResultIdentificator.function.ToString();
            resultset.Results.Add(res);

            // This list fixes the output order: rows follow the list, not the order in which
            // records arrived. An identifier missing from the measurement is skipped rather than
            // written empty, and a new RCD value only appears once its identifier is added here.
            List<ResultIdentificator> RCD_IDN_List = new List<ResultIdentificator>();
            RCD_IDN_List.Add(ResultIdentificator.RCD_AUTORESULT);
            RCD_IDN_List.Add(ResultIdentificator.RCD_TYPE);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta05xSINplus);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta05xSINmin);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta1xSINplus);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta1xSINmin);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta2xSINplus);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta2xSINmin);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta5xSINplus);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta5xSINmin);
            RCD_IDN_List.Add(ResultIdentificator.RCD_IaSINplus);
            RCD_IDN_List.Add(ResultIdentificator.RCD_IaSINminus);
            RCD_IDN_List.Add(ResultIdentificator.RCD_TaiSINplus);
            RCD_IDN_List.Add(ResultIdentificator.RCD_TaiSINmin);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta05xPULSEplus);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta05xPULSEmin);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta1xPULSEplus);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta1xPULSEmin);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta2xPULSEplus);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta2xPULSEmin);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta5xPULSEplus);
            RCD_IDN_List.Add(ResultIdentificator.RCD_ta5xPULSEmin);
            RCD_IDN_List.Add(ResultIdentificator.RCD_IaPULSEplus);
            RCD_IDN_List.Add(ResultIdentificator.RCD_IaPULSEminus);
            RCD_IDN_List.Add(ResultIdentificator.RCD_TaiPULSEplus);
            RCD_IDN_List.Add(ResultIdentificator.RCD_TaiPULSEminus);
            RCD_IDN_List.Add(ResultIdentificator.RCD_IDN);
            RCD_IDN_List.Add(ResultIdentificator.RCD_UB);
            RCD_IDN_List.Add(ResultIdentificator.RCD_RE);

            foreach (ResultIdentificator identificator in RCD_IDN_List)
            {
                if (rcdMeasurement.ContainsIDN(identificator))
                {
                    res = new Result();
                    res.Identificator = identificator;
                    res.Value = rcdMeasurement.Value(identificator);
                    resultset.Results.Add(res);
                }
            }

            return resultset;
        }

        /// <summary>
        /// zLoop.type decides both the marker row's identifier and which group of rows follows. A
        /// type outside the four cases gets only the marker row.
        /// </summary>
        ResultSet parseZloop(ZLoop zLoop, ResultSet resultset)
        {
            //FUNKCE
            Result res = new Result();
            res.Identificator = zLoop.type;
            res.Value = ResultIdentificator.function.ToString();
            resultset.Results.Add(res);

            switch (zLoop.type)
            {
                // ZRCDAEV and ZLPERCD each add ten rows: the eight shared ones, a ZRCDAEV row that
                // reads YES here and NO in the ZLPERCD case, and a noise row under ZLPERCD_NOISE.
                case ResultIdentificator.ZRCDAEV:
                    //VERDIKT
                    res = new Result();
                    res.Identificator = ResultIdentificator.ZRCDAEV_VERDICT;
                    res.Value = zLoop.Results.Verdict;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZRCDAEV_ZRCDAEV;
                    res.Value = zLoop.LoopZ;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZRCDAEV_IK;
                    res.Value = zLoop.LoopZIk;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZRCDAEV_R;
                    res.Value = zLoop.LoopR;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZRCDAEV_XL;
                    res.Value = zLoop.LoopXl;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZRCDAEV_URCDAEV;
                    res.Value = zLoop.U;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZRCDAEV_F;
                    res.Value = zLoop.F;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZRCDAEV_LN_INV;
                    res.Value = zLoop.isLN_INV ? "YES" : "NO";
                    resultset.Results.Add(res);

                    res = new Result();
                    // This case now holds two ZRCDAEV rows, the marker with "function" and this
                    // one with "YES", so they can only be told apart by value.
                    res.Identificator = ResultIdentificator.ZRCDAEV;
                    res.Value = "YES";
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPERCD_NOISE;
                    if (zLoop.Noise)
                    {
                        res.Value = "YES";
                    }
                    else
                    {
                        res.Value = "NO";
                    }
                    resultset.Results.Add(res);

                    break;
                case ResultIdentificator.ZLPERCD:
                    //VERDIKT
                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPERCD_VERDICT;
                    res.Value = zLoop.Results.Verdict;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPERCD_ZLPE;
                    res.Value = zLoop.LoopZ;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPERCD_IK;
                    res.Value = zLoop.LoopZIk;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPERCD_R;
                    res.Value = zLoop.LoopR;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPERCD_XL;
                    res.Value = zLoop.LoopXl;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPERCD_ULPE;
                    res.Value = zLoop.U;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPERCD_F;
                    res.Value = zLoop.F;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPERCD_LN_INV;
                    res.Value = zLoop.isLN_INV ? "YES" : "NO";
                    resultset.Results.Add(res);

                    res = new Result();
                    // ZLPERCD results also carry a ZRCDAEV row, set to NO, so that flag is present
                    // for both kinds.
                    res.Identificator = ResultIdentificator.ZRCDAEV;
                    res.Value = "NO";
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPERCD_NOISE;
                    if (zLoop.Noise)
                    {
                        res.Value = "YES";
                    }
                    else
                    {
                        res.Value = "NO";
                    }
                    resultset.Results.Add(res);

                    break;
                // ZLN and ZLPE add only the eight shared rows, with no ZRCDAEV row and no noise
                // row.
                case ResultIdentificator.ZLN:
                    //VERDIKT
                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLN_VERDICT;
                    res.Value = zLoop.Results.Verdict;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLN_ZLN;
                    res.Value = zLoop.LoopZ;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLN_IK;
                    res.Value = zLoop.LoopZIk;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLN_R;
                    res.Value = zLoop.LoopR;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLN_XL;
                    res.Value = zLoop.LoopXl;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLN_ULN;
                    res.Value = zLoop.U;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLN_F;
                    res.Value = zLoop.F;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLN_LN_INV;
                    res.Value = zLoop.isLN_INV ? "YES" : "NO";
                    resultset.Results.Add(res);
                    break;
                case ResultIdentificator.ZLPE:
                    //VERDIKT
                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPE_VERDICT;
                    res.Value = zLoop.Results.Verdict;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPE_ZLPE;
                    res.Value = zLoop.LoopZ;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPE_IK;
                    res.Value = zLoop.LoopZIk;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPE_R;
                    res.Value = zLoop.LoopR;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPE_XL;
                    res.Value = zLoop.LoopXl;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPE_ULPE;
                    res.Value = zLoop.U;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPE_F;
                    res.Value = zLoop.F;
                    resultset.Results.Add(res);

                    res = new Result();
                    res.Identificator = ResultIdentificator.ZLPE_LN_INV;
                    res.Value = zLoop.isLN_INV ? "YES" : "NO";
                    resultset.Results.Add(res);
                    break;
            }



            return resultset;
        }

        /// <summary>
        /// Appends five rows: the marker, the verdict, the result value, and the plus and minus
        /// readings.
        /// </summary>
        ResultSet parseRcont(RCONT rcont, ResultSet resultset)
        {
            //FUNKCE
            Result res = new Result();
            res.Identificator = ResultIdentificator.RCONT;
            res.Value = ResultIdentificator.function.ToString();
            resultset.Results.Add(res);

            //VERDIKT
            res = new Result();
            res.Identificator = ResultIdentificator.RCONT_VERDICT;
            res.Value = rcont.Results.Verdict;
            resultset.Results.Add(res);

            //R
            res = new Result();
            res.Identificator = ResultIdentificator.RCONT_R;
            res.Value = rcont.RcontValue;
            resultset.Results.Add(res);

            res = new Result();
            res.Identificator = ResultIdentificator.RCONT_RF;
            res.Value = rcont.RcontPlus;
            resultset.Results.Add(res);

            res = new Result();
            res.Identificator = ResultIdentificator.RCONT_RR;
            res.Value = rcont.RcontMinus;
            resultset.Results.Add(res);

            return resultset;
        }

        /// <summary>
        /// Records start at offset 2 and lie back to back, each beginning with its two-byte type
        /// code.
        /// </summary>
        List<byte[]> searchMeasurements(byte[] data)
        {
            List<byte[]> returndata = new List<byte[]>();

            Int16 resultsCount = BitConverter.ToInt16(data, 0);

            int offset = 2;
            // stop is never changed, so the loop ends only through one of the returns inside it.
            bool stop = true;

            do
            {
                // With fewer than two bytes left, no further type code can be read; this is the
                // normal end of the scan.
                if (offset + 2 > data.Length)
                {
                    return returndata;
                }

                int measurementByteSize = getMeasurementStructureSize((MeasureType)BitConverter.ToInt16(data, offset));
                // An unknown type, or a record running past the end, stops the scan and keeps the
                // records found so far. Example: in a 64-byte block holding an RISO record and
                // then an RCD record, offset goes 2 to 38 to 64, and 64 + 2 > 64 returns both
                // records.
                if (measurementByteSize == -1 || offset + measurementByteSize > data.Length)
                {
                    return returndata;
                }

                byte[] slice = new byte[measurementByteSize];
                Array.Copy(data, offset, slice, 0, measurementByteSize);
                offset += measurementByteSize;
                returndata.Add(slice);
            } while (stop);
            return returndata;
        }
        /// <summary>
        /// Gives each record type's byte length, counting its type code, and -1 for any other type,
        /// which ends searchMeasurements. Records are located only by these sizes, so a wrong size
        /// misaligns every later record.
        /// </summary>
        int getMeasurementStructureSize(MeasureType type)
        {
            switch (type)
            {
                case MeasureType.riso:
                    return 36;
                case MeasureType.re:
                    return 44;
                case MeasureType.rcd:
                    return 26;
                case MeasureType.zLoop:
                    return 50;
                case MeasureType.rcont:
                    return 32;
            }

            return -1;
        }
    }
}
