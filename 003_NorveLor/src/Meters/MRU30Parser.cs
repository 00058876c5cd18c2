/*
 * Decodes meter replies for the MRU-30 family. It checks that a version frame starts with the
 * MRU-30 identification, and it turns measurement frames into ResultSet lists of display strings.
 * ParseDate passes the raw bytes to MeasurmentParser and dispatches on measType to one builder per
 * measurement family. It then fills each result's Name through the header XML handler. Builders
 * scale numbers through Format, which picks a range from a table to choose the divisor, decimals
 * and unit, while NaN readings become "---". Every method catches all exceptions and returns null,
 * so a failure inside a builder reaches the caller as a null from ParseDate.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using System;
using System.Globalization;
using System.Text;

namespace NorveLor.Meters
{
    using MRU.MRU30;
    class MRU30Parser
    {
        /// <summary>
        /// Returns null unless the frame holds at least 14 bytes whose ASCII text starts with
        /// "MRU-30". A null array throws inside the try and also ends as null.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            try
            {
                // The 14-byte minimum covers both substrings read below, the furthest of which
                // ends at index 11.
                if (data.Length < 14)
                {
                    return null;
                }
                MeterBasicInformation mbi = new MeterBasicInformation();
                // ASCII decoding turns each byte above 0x7F into '?', so such bytes in the name
                // area make the check below fail.
                string verBuf = Encoding.ASCII.GetString(data);
                // Every decoded reply is written to the error log before the name check, whether
                // it matches or not.
                Program_Log.LogError("Search: " + verBuf.ToString() + ": MRU-30");
                if (verBuf.Substring(0, 6) != "MRU-30")
                {
                    return null;
                }
                mbi.MeterName = verBuf.Substring(0, 6);
                // The version is the four characters at offsets 8 to 11, and offsets 6 and 7 are
                // skipped. For example, the text "MRU-30xx1.23" gives "1.23".
                mbi.SoftwareVersion = verBuf.Substring(8, 4);
                return mbi;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Turns one measurement frame into a named ResultSet. The model only decides whether the
        /// leakage row appears and which distance rows resistivity gets. Returns null when
        /// MeasurmentParser throws, when a builder returns null (the naming loop then throws on
        /// ret.Results), or when a header lookup throws.
        /// </summary>
        public ResultSet ParseDate(byte[] date, Meter.MeterModel model)
        {
            try
            {
                // MeasurmentParser does all byte decoding, and the builders below read only its
                // fields.
                MeasurmentParser data = new MeasurmentParser(date);
                ResultSet ret;
                switch (data.measType)
                {
                    case MeasurmentParser.MeasType.RE2P:
                        ret = RE2PResultSet(data, model);
                        break;

                    case MeasurmentParser.MeasType.RE3P:
                    // The three-pole, four-pole and clamp variants share one builder, which reads
                    // measType again to set the mode text and to decide the leakage row.
                    case MeasurmentParser.MeasType.RE4P:
                    case MeasurmentParser.MeasType.RE3P_CLAMPS:
                        ret = RE3P4PCLampsResultSet(data, model);
                        break;

                    case MeasurmentParser.MeasType.RE2P_2xCLAMPS:
                        ret = RE2xClampsResultSet(data, model);
                        break;

                    case MeasurmentParser.MeasType.RCONT:
                        ret = RcontResultSet(data);
                        break;

                    case MeasurmentParser.MeasType.RESISTIVITY:
                        ret = RestinsivyResultSet(data, model);
                        break;

                    // Unknown measurement types give a new ResultSet with nothing added, so the
                    // naming loop has no entries to name.
                    default:
                        ret = new ResultSet();
                        break;
                }

                // Names are assigned only after the builder returns, so the builders leave Name
                // unset; the text form of each result's Identificator is the lookup key.
                var xmlHandler = new MetersXmlHandler("header");
                for (int i = 0; i < ret.Results.Count; i++)
                {
                    ret.Results[i].Name = xmlHandler.GetHeaderName(ret.Results[i].Identificator.ToString());
                }
                return ret;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Builds the two-pole earth-resistance set. Only RE, test voltage, frequency, interference
        /// voltage and the noise flag carry data, while RH, RS, error, leakage and limit are fixed
        /// at "---".
        /// </summary>
        private ResultSet RE2PResultSet(MeasurmentParser data, Meter.MeterModel model)
        {
            try
            {
                ResultSet set = new ResultSet();
                // Entries are appended in a fixed order with the header first. The variable is
                // reused: each new Result replaces the previous one only after that one has been
                // added.
                Result result = new Result();
                result.Identificator = ResultIdentificator.RE;
                result.Value = ResultIdentificator.function.ToString();
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_RE;
                NumericResultFormat nr;
                if (!float.IsNaN(data.RE))
                {
                    // Format returns null if it throws internally. Reading nr.Value then throws,
                    // and the outer catch turns the whole set into null.
                    nr = Format(Ranges.Re, data.RE);
                    result.Value = nr.Value + " " + nr.Unit;
                }
                else
                {
                    result.Value = "---";
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_RH;
                result.Value = "---";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_RS;
                result.Value = "---";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_DELTA;
                result.Value = "---";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_UP;
                // Un is appended in its default string form, with no range scaling.
                result.Value = data.Un + " V";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_FP;
                // Only two frequencies are ever shown: the flag selects 60 Hz, and otherwise the
                // text is 50 Hz.
                if (data.is60HZ)
                {
                    result.Value = "60 Hz";
                }
                else
                {
                    result.Value = "50 Hz";
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_UN;
                if (!float.IsNaN(data.UNnoise))
                {
                    nr = Format(Ranges.UN, data.UNnoise);
                    // A leading "~" marks the interference voltage as AC. Without the flag the
                    // same number is shown with no prefix.
                    if (data.RESULT_VOLT_AC)
                    {
                        result.Value = "~" + nr.Value + " " + nr.Unit;
                    }
                    else
                    {
                        result.Value = nr.Value + " " + nr.Unit;
                    }
                }
                else
                {
                    result.Value = "---";
                }
                set.Results.Add(result);

                // For MRU12 the leakage row is left out, so its set has one entry fewer than other
                // models.
                if (model != Meter.MeterModel.MRU12)
                {
                    result = new Result();
                    result.Identificator = ResultIdentificator.RE_IL;
                    result.Value = "---";    //ILeak
                    set.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.RE_NOISE;
                result.Value = data.RESULT_NOISE ? "YES" : "NO";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_LIMIT;
                result.Value = "---";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_MODE;
                result.Value = "Re2P";
                set.Results.Add(result);
                return set;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Builds sets for RE3P, RE4P and RE3P_CLAMPS. Unlike the two-pole builder, it formats RH
        /// and RS (both with Ranges.RHRS), the error percentage and the limit flag.
        /// </summary>
        private ResultSet RE3P4PCLampsResultSet(MeasurmentParser data, Meter.MeterModel model)
        {
            try
            {
                ResultSet set = new ResultSet();
                Result result = new Result();
                result.Identificator = ResultIdentificator.RE;
                result.Value = ResultIdentificator.function.ToString();
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_RE;
                NumericResultFormat nr;
                if (!float.IsNaN(data.RE))
                {
                    nr = Format(Ranges.Re, data.RE);
                    result.Value = nr.Value + " " + nr.Unit;
                }
                else
                {
                    result.Value = "---";
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_RH;
                if (!float.IsNaN(data.RH))
                {
                    nr = Format(Ranges.RHRS, data.RH);
                    result.Value = nr.Value + " " + nr.Unit;
                }
                else
                {
                    result.Value = "---";
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_RS;
                if (!float.IsNaN(data.RS))
                {
                    nr = Format(Ranges.RHRS, data.RS);
                    result.Value = nr.Value + " " + nr.Unit;
                }
                else
                {
                    result.Value = "---";
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_DELTA;
                // Convert.ToInt32 rounds Error to the nearest integer, with ties going to even.
                // For example, 99.6 gives "100 %", while 100.6 becomes 101 and so shows ">100 %".
                // Negative infinity, or a value beyond the int range, makes Convert throw, and the
                // whole set becomes null.
                if (!float.IsNaN(data.Error))
                {
                    // Positive infinity is tested first because Convert.ToInt32 would throw on it.
                    if (float.IsPositiveInfinity(data.Error) || Convert.ToInt32(data.Error) > 100)
                    {
                        result.Value = ">100 %";
                    }
                    else
                    {
                        result.Value = Convert.ToInt32(data.Error) + " %";
                    }
                }
                else
                {
                    result.Value = "---";
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_UP;
                result.Value = data.Un + " V";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_FP;
                if (data.is60HZ)
                {
                    result.Value = "60 Hz";
                }
                else
                {
                    result.Value = "50 Hz";
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_UN;
                if (!float.IsNaN(data.UNnoise))
                {
                    nr = Format(Ranges.UN, data.UNnoise);
                    if (data.RESULT_VOLT_AC)
                    {
                        result.Value = "~" + nr.Value + " " + nr.Unit;
                    }
                    else
                    {
                        result.Value = nr.Value + " " + nr.Unit;
                    }
                }
                else
                {
                    result.Value = "---";
                }
                set.Results.Add(result);

                if (model != Meter.MeterModel.MRU12)
                {
                    result = new Result();
                    result.Identificator = ResultIdentificator.RE_IL;
                    if (!float.IsNaN(data.ILeak))
                    {
                        // A leakage value is shown only for the clamp variant. RE3P and RE4P show
                        // "---" even when ILeak holds a number.
                        if (data.measType == MeasurmentParser.MeasType.RE3P_CLAMPS)
                        {
                            nr = Format(Ranges.IL, data.ILeak);
                            result.Value = nr.Value + " " + nr.Unit;
                        }
                        else
                        {
                            result.Value = "---";
                        }
                    }
                    else
                    {
                        result.Value = "---";
                    }
                    set.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.RE_NOISE;
                result.Value = data.RESULT_NOISE ? "YES" : "NO";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_LIMIT;
                result.Value = data.RESULT_LIMIT ? "YES" : "NO";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_MODE;
                // measType is read again to label the mode. The default branch runs only if this
                // builder is reached with some other type.
                switch (data.measType)
                {
                    case MeasurmentParser.MeasType.RE3P:
                        result.Value = "Re3P";
                        break;
                    case MeasurmentParser.MeasType.RE4P:
                        result.Value = "Re4P";
                        break;
                    case MeasurmentParser.MeasType.RE3P_CLAMPS:
                        result.Value = "Re3PClamps";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
                set.Results.Add(result);
                return set;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Builds the two-clamp set. RE is scaled with Ranges.Re2xClamps rather than Ranges.Re, and
        /// test voltage, interference voltage, RH, RS, error and limit are all "---". Leakage is
        /// formatted whenever it is a number and the model is not MRU12.
        /// </summary>
        private ResultSet RE2xClampsResultSet(MeasurmentParser data, Meter.MeterModel model)
        {
            try
            {
                ResultSet set = new ResultSet();
                Result result = new Result();
                result.Identificator = ResultIdentificator.RE;
                result.Value = ResultIdentificator.function.ToString();
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_RE;
                NumericResultFormat nr;
                if (!float.IsNaN(data.RE))
                {
                    nr = Format(Ranges.Re2xClamps, data.RE);
                    result.Value = nr.Value + " " + nr.Unit;
                }
                else
                {
                    result.Value = "---";
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_RH;
                result.Value = "---";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_RS;
                result.Value = "---";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_DELTA;
                result.Value = "---";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_UP;
                result.Value = "---";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_FP;
                if (data.is60HZ)
                {
                    result.Value = "60 Hz";
                }
                else
                {
                    result.Value = "50 Hz";
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_UN;
                result.Value = "---";
                set.Results.Add(result);

                if (model != Meter.MeterModel.MRU12)
                {
                    result = new Result();
                    result.Identificator = ResultIdentificator.RE_IL;
                    if (!float.IsNaN(data.ILeak))
                    {
                        nr = Format(Ranges.IL, data.ILeak);
                        result.Value = nr.Value + " " + nr.Unit;
                    }
                    else
                    {
                        result.Value = "---";
                    }
                    set.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.RE_NOISE;
                result.Value = data.RESULT_NOISE ? "YES" : "NO";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_LIMIT;
                result.Value = "---";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_MODE;
                result.Value = "Re2xClamps";
                set.Results.Add(result);
                return set;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Builds the continuity set, which has its own identifiers and no model-dependent rows. It
        /// holds resistance, the auto-zero flag, the noise flag, and an interference voltage that
        /// uses the same "~" rule for AC as the earth sets.
        /// </summary>
        private ResultSet RcontResultSet(MeasurmentParser data)
        {
            try
            {
                ResultSet set = new ResultSet();
                Result result = new Result();
                result.Identificator = ResultIdentificator.RCONT;
                result.Value = ResultIdentificator.function.ToString();
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RCONT_R;
                NumericResultFormat nr;
                if (!float.IsNaN(data.Rcont))
                {
                    nr = Format(Ranges.RCONT, data.Rcont);
                    result.Value = nr.Value + " " + nr.Unit;
                }
                else
                {
                    result.Value = "---";
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RCONT_AUTO_ZERO;
                result.Value = data.autoZero ? "YES" : "NO";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RCONT_NOISE;
                result.Value = data.RESULT_NOISE ? "YES" : "NO";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RCONT_UN;
                if (!float.IsNaN(data.UNnoise))
                {
                    nr = Format(Ranges.UN, data.UNnoise);
                    if (data.RESULT_VOLT_AC)
                    {
                        result.Value = "~" + nr.Value + " " + nr.Unit;
                    }
                    else
                    {
                        result.Value = nr.Value + " " + nr.Unit;
                    }
                }
                else
                {
                    result.Value = "---";
                }
                set.Results.Add(result);

                return set;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Builds the resistivity set. It holds the resistivity scaled by a distance-dependent
        /// range table and distance rows that depend on the model. After those come the RH, RS,
        /// error, voltage, frequency, interference, noise and limit rows, formatted as in the
        /// three-pole builder.
        /// </summary>
        private ResultSet RestinsivyResultSet(MeasurmentParser data, Meter.MeterModel model)
        {
            try
            {
                ResultSet set = new ResultSet();
                Result result = new Result();
                result.Identificator = ResultIdentificator.RESISTIVITY;
                result.Value = ResultIdentificator.function.ToString();
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RESISTIVITY_RO;
                NumericResultFormat nr;
                // This inner try stops a failure while picking or applying ranges from discarding
                // the whole set. Only the RO row then reads "---", including when Format returns
                // null.
                try
                {
                    if (!float.IsNaN(data.Resistivity))
                    {
                        NumericResultRangeFormat[] ranges;
                        if (data.isLenghtUnitM == true)
                        {
                            // The top of the shown scale grows with the distance: maxValue is the
                            // constant times Lenght. For example, Lenght 1 gives about 62825.57,
                            // which is below the threshold, so the short table is used; Lenght 10
                            // gives about 628255.7 and selects the full table.
                            Single maxValue = Convert.ToSingle(62825.5698864886805448 * data.Lenght);
                            if (maxValue < 99999.9995)
                            {
                                ranges = Ranges.LenghtMshort;
                            }
                            else
                            {
                                ranges = Ranges.LenghtM;
                            }
                            // The last range's upper bound is overwritten with maxValue. Format
                            // therefore shows values at or above it, and infinity, as ">" followed
                            // by this bound divided by that range's multiplicity.
                            ranges[ranges.Length - 1].MaxValue = maxValue;
                            // In metres the bound is capped at 999000. For example, Lenght 20
                            // gives about 1256511, which is lowered to 999000.
                            if (ranges[ranges.Length - 1].MaxValue > 999000.0)
                            {
                                ranges[ranges.Length - 1].MaxValue = 999000;
                            }
                            nr = Format(ranges, data.Resistivity);
                        }
                        else
                        {
                            // Feet use the same scaling and threshold, with their own tables and a
                            // higher cap of 2999000.
                            Single maxValue = Convert.ToSingle(62825.5698864886805448 * data.Lenght);
                            if (maxValue < 99999.9995)
                            {
                                ranges = Ranges.LenghtFTshort;
                            }
                            else
                            {
                                ranges = Ranges.LenghtFT;
                            }
                            ranges[ranges.Length - 1].MaxValue = maxValue;
                            if (ranges[ranges.Length - 1].MaxValue > 2999000)
                            {
                                ranges[ranges.Length - 1].MaxValue = 2999000;
                            }
                            nr = Format(ranges, data.Resistivity);
                        }
                        result.Value = nr.Value + " " + nr.Unit;
                    }
                    else
                    {
                        result.Value = "---";
                    }
                }
                catch (Exception)
                {
                    result.Value = "---";
                }
                set.Results.Add(result);

                // Non-MRU12 models get a single distance row. MRU12 gets two: LA from Lenght, and
                // LD from ResistivityLenghtAdditional, which is filled only when isSchlumberger is
                // set and otherwise reads "---".
                if (Meter.MeterModel.MRU12 != model)
                {
                    result = new Result();
                    result.Identificator = ResultIdentificator.RESISTIVITY_DISTANCE;
                    if (data.isLenghtUnitM == true)
                    {
                        result.Value = data.Lenght + " m";
                    }
                    else
                    {
                        result.Value = data.Lenght + " ft";
                    }
                    set.Results.Add(result);
                }
                else
                {
                    result = new Result();
                    result.Identificator = ResultIdentificator.RESISTIVITY_DISTANCE_LA;
                    if (data.isLenghtUnitM)
                    {
                        result.Value = data.Lenght + " m";
                    }
                    else
                    {
                        result.Value = data.Lenght + " ft";
                    }
                    set.Results.Add(result);

                    result = new Result();
                    result.Identificator = ResultIdentificator.RESISTIVITY_DISTANCE_LD;
                    if (data.isSchlumberger)
                    {
                        if (data.isLenghtUnitM)
                        {
                            result.Value = data.ResistivityLenghtAdditional + " m";
                        }
                        else
                        {
                            result.Value = data.ResistivityLenghtAdditional + " ft";
                        }
                    }
                    else
                    {
                        result.Value = "---";
                    }
                    set.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.RE_RH;
                // RH and RS use Ranges.RHRS with the same NaN handling as in the three-pole
                // builder.
                if (!float.IsNaN(data.RH))
                {
                    nr = Format(Ranges.RHRS, data.RH);
                    result.Value = nr.Value + " " + nr.Unit;
                }
                else
                {
                    result.Value = "---";
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_RS;
                if (!float.IsNaN(data.RS))
                {
                    nr = Format(Ranges.RHRS, data.RS);
                    result.Value = nr.Value + " " + nr.Unit;
                }
                else
                {
                    result.Value = "---";
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_DELTA;
                if (!float.IsNaN(data.Error))
                {
                    if (float.IsPositiveInfinity(data.Error) || Convert.ToInt32(data.Error) > 100)
                    {
                        result.Value = ">100 %";
                    }
                    else
                    {
                        result.Value = Convert.ToInt32(data.Error) + " %";
                    }
                }
                else
                {
                    result.Value = "---";
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_UP;
                result.Value = data.Un + " V";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_FP;
                if (data.is60HZ)
                {
                    result.Value = "60 Hz";
                }
                else
                {
                    result.Value = "50 Hz";
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_UN;
                // This interference row never gets the "~" AC prefix that the other builders add.
                if (!float.IsNaN(data.UNnoise))
                {
                    nr = Format(Ranges.UN, data.UNnoise);
                    result.Value = nr.Value + " " + nr.Unit;
                }
                else
                {
                    result.Value = "---";
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_NOISE;
                result.Value = data.RESULT_NOISE ? "YES" : "NO";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RE_LIMIT;
                result.Value = data.RESULT_LIMIT ? "YES" : "NO";
                set.Results.Add(result);

                return set;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Picks the first range whose MinValue is at most the value and whose MaxValue is above
        /// it. It divides the value by that range's Multiplicity and prints it with Resolution
        /// decimals and the range's Unit. For example, with an assumed range of min 1000, max
        /// 10000, multiplicity 1000, resolution 2 and unit U, the value 1234.5 becomes 1.2345 and
        /// prints as "1.23" U.
        /// </summary>
        private static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            try
            {
                // A new en-US culture each call, with "." as the decimal point and no group
                // separator, makes output such as "1234.50" the same under any machine locale; the
                // "N" format would otherwise insert grouping.
                var ci = new CultureInfo("en-US");
                ci.NumberFormat.NumberDecimalSeparator = ".";
                ci.NumberFormat.NumberGroupSeparator = "";

                // Both infinities, including negative, are shown as above the top range: ">" plus
                // the last MaxValue divided by its Multiplicity.
                if (float.IsInfinity(value))
                {
                    NumericResultRangeFormat m = ranges[ranges.Length - 1];
                    return new NumericResultFormat(">" + (m.MaxValue / m.Multiplicity).ToString("N" + m.Resolution, ci), m.Unit, 1.0f);
                }
                if (float.IsNaN(value))
                {
                    // NaN gives "error" with unit "unknown" and multiplicity 0. Every builder
                    // tests for NaN before calling, so this branch is not reached from them.
                    return new NumericResultFormat("error", "unknown", 0.0f);
                }
                // Underflow is judged only against the first range's MinValue. A value that misses
                // every range without being below that minimum, including one in a gap between
                // ranges, is reported with ">".
                float minVal = ranges[0].MinValue;
                int i;
                for (i = 0; i < ranges.Length; i++)
                {
                    if (ranges[i].MinValue <= value && value < ranges[i].MaxValue)
                    {
                        break;
                    }
                }
                if (i == ranges.Length)
                {
                    if (value < minVal)
                    {
                        return new NumericResultFormat("UFL", "", 1.0f);
                    }
                    NumericResultRangeFormat m = ranges[ranges.Length - 1];
                    return new NumericResultFormat(">" + (m.MaxValue / m.Multiplicity).ToString("N" + m.Resolution, ci), m.Unit, 1.0f);
                }
                // The returned multiplicity is the same divisor that scaled the value into this
                // range's unit.
                value = value / ranges[i].Multiplicity;
                return new NumericResultFormat(value.ToString("N" + ranges[i].Resolution, ci), ranges[i].Unit, ranges[i].Multiplicity);
            }
            catch (Exception)
            {
            }
            // Any exception, such as an empty ranges array, gives null, and callers then fail when
            // they read nr.Value.
            return null;
        }
    }
}
