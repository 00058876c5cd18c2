/*
 * Turns data read from an MIC-15k1 meter into flat lists of display rows. ParseVersionFrame checks
 * an ASCII identification frame and pulls out the model name and software version. Both
 * parseMeasurement overloads take result structures and logger data that are already decoded and
 * build a ResultSet of Result rows. Each row holds an identifier and text, and a header lookup by
 * identifier name then sets its Name. One cell is routed by its mode flags to a single builder.
 * Two cells are merged, with the V measurement first and its S or T counterpart appended. Every
 * number goes through Format, whose "UFL" and ">" markers the builders test for to print special
 * text.
 */
using NorveLor.Meters.MIC.MIC15k1;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace NorveLor.Meters
{
    /// <summary>
    /// Has no fields. Every method works only on its arguments and on the shared static range
    /// tables, so calls do not depend on each other's order.
    /// </summary>
    internal class MIC15k1Parser
    {
        /// <summary>
        /// Returns null if the frame is shorter than 14 bytes or its first eight characters are not
        /// "MIC-15k1". Otherwise the name is those eight characters and the version is the four
        /// characters from index 10, so indices 8 and 9 are skipped. A frame whose text is
        /// "MIC-15k1xxABCD" yields name "MIC-15k1" and version "ABCD". Bytes after index 13 are
        /// ignored.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            MeterBasicInformation meter = new MeterBasicInformation();
            // ASCII decoding gives one character per byte, so 14 bytes guarantee that
            // Substring(10, 4) stays inside the string.
            if (data.Length < 14)
            {
                return null;
            }
            string comparer = Encoding.ASCII.GetString(data);
            // The whole decoded frame is logged on every call, before the name check, so rejected
            // frames appear in the log as well.
            Program_Log.LogError("Search: " + comparer.ToString() + ": MIC-15k1");
            if (comparer.Substring(0, 8) != "MIC-15k1")
            {
                return null;
            }
            // The name is copied from the frame text rather than the literal, although after the
            // check the two are equal.
            meter.MeterName = comparer.Substring(0, 8);
            meter.SoftwareVersion = comparer.Substring(10, 4);
            return meter;
        }

        /// <summary>
        /// Chooses a path by list size. One cell goes through the mode-flag dispatcher. Two cells
        /// are treated as a V measurement paired with an S or T measurement. The V rows come first,
        /// then the S/T rows, the S/T logger header, the V logger rows and the S/T samples. Any
        /// other count, including an empty list, returns an empty ResultSet.
        /// </summary>
        public ResultSet parseMeasurement(List<CellStructure> results)
        {
            if (results.Count == 1)
            {
                // The single-cell path passes the cell's own logger, so the logger rows follow the
                // measurement rows.
                return parseMeasurement(results[0].Result, results[0].Logger);
            }
            if (results.Count == 2)
            {
                ResultSet resultSet2 = new ResultSet();
                // Only results[0].isResistanceVol decides which cell is the V one. If the first
                // cell is not flagged, the second is used as V without checking its own flag.
                // parseRisoV builds a fresh set, which replaces the one created on the previous
                // line.
                resultSet2 = parseRisoV((results[0].isResistanceVol ? results[0].Result : results[1].Result), MemoryStructure.ResultIdentificator.RISOCOMPLEX);
                // parseSorT appends to the set from parseRisoV instead of making a new one. If the
                // other cell's resistance type is neither S nor T, nothing is added.
                resultSet2 = parseSorT((results[0].isResistanceVol ? results[1].Result : results[0].Result), resultSet2);
                // cellStructure is the V cell and structure is the S/T cell, picked with the same
                // test as above so the loggers match the results already parsed.
                CellStructure cellStructure = (results[0].isResistanceVol ? results[0] : results[1]);
                CellStructure structure = (results[0].isResistanceVol ? results[1] : results[0]);
                // The S/T logger header goes in before the V logger rows. It also adds the only
                // LOGGER_DATETIME row on this path.
                parseLoggerTorS(structure, resultSet2);
                // The V logger is included only when the V cell reports isOkResistanveVol.
                // Otherwise the set has the S/T logger data only.
                if (cellStructure.Result.MainStructure.isOkResistanveVol)
                {
                    // The date is turned off here because parseLoggerTorS has already added
                    // LOGGER_DATETIME, so the set would otherwise hold two rows with that
                    // identifier.
                    parseLogger(cellStructure.Logger, resultSet2, isDateTime: false);
                }
                // The S/T samples are added last, after every V logger row. A chart reader must
                // use the LOGGER_T_S_* identifiers to tell them apart from the V samples.
                addSampleLogger(structure, resultSet2);
                return resultSet2;
            }
            return new ResultSet();
        }

        /// <summary>
        /// Appends the S/T logger's samples as LOGGER_T_S_CURRENT / LOGGER_T_S_VOLTAGE pairs and
        /// names the new rows. If the logger header is not OK, the set is returned unchanged.
        /// </summary>
        private ResultSet addSampleLogger(CellStructure structure, ResultSet resultset)
        {
            // The index starts one entry before the rows this method appends, so the last existing
            // row is looked up and named again along with the new ones.
            int count = resultset.Results.Count - 1;
            LoggerParser logger = structure.Logger;
            if (!logger.Header.isOk)
            {
                return resultset;
            }
            Result result2 = new Result();
            foreach (LoggerSample sample in logger.Samples)
            {
                // The loop stops at the first sample with a NaN or infinite current or voltage.
                // Valid samples after it are dropped, so the chart ends at the first bad reading.
                if (float.IsNaN(sample.Current) || float.IsNaN(sample.Voltage) || float.IsInfinity(sample.Current))
                {
                    break;
                }
                if (float.IsInfinity(sample.Voltage))
                {
                    break;
                }
                result2 = new Result();
                result2.Identificator = MemoryStructure.ResultIdentificator.LOGGER_T_S_CURRENT;
                // Each sample gives two rows, current then voltage. Value holds default-culture
                // text and ValueReal holds the raw float for plotting.
                result2.Value = sample.Current.ToString();
                result2.ValueReal = sample.Current;
                resultset.Results.Add(result2);
                result2 = new Result();
                result2.Identificator = MemoryStructure.ResultIdentificator.LOGGER_T_S_VOLTAGE;
                result2.Value = sample.Voltage.ToString();
                result2.ValueReal = sample.Voltage;
                resultset.Results.Add(result2);
            }
            // Names come from the "header" lookup keyed by the identifier's enum name, so a
            // renamed enum member changes which header text is found.
            MetersXmlHandler metersXmlHandler = new MetersXmlHandler("header");
            for (int i = count; i < resultset.Results.Count; i++)
            {
                resultset.Results[i].Name = metersXmlHandler.GetHeaderName(resultset.Results[i].Identificator.ToString());
            }
            return resultset;
        }

        /// <summary>
        /// Adds the S/T logger header: chart label, two date rows, sampling time, and the before-
        /// and after-discharge current, voltage and time. The samples themselves are added later by
        /// addSampleLogger. If the header is not OK, the set is returned unchanged.
        /// </summary>
        private ResultSet parseLoggerTorS(CellStructure structure, ResultSet resultset)
        {
            // Starts naming at the last existing row, in the same way as addSampleLogger.
            int count = resultset.Results.Count - 1;
            LoggerParser logger = structure.Logger;
            if (!logger.Header.isOk)
            {
                return resultset;
            }
            Result result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.MIC15k1_LOGGER_T_S;
            // The label carries the enum name of the resistance type, for example "CHART: (S)" for
            // type S.
            result.Value = "CHART: (" + structure.Result.MainStructure.ResistanceType.ToString() + ")";
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_T_S_DATETIME;
            result.Value = logger.Header.DateTime.ToString();
            resultset.Results.Add(result);
            //тут главное, что бы дата была
            result = new Result();
            // The generic LOGGER_DATETIME row is added here because parseMeasurement calls
            // parseLogger with isDateTime false for the V logger on the two-cell path.
            result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_DATETIME;
            result.Value = logger.Header.DateTime.ToString();
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_T_S_TIME_SAMPLING;
            result.Value = logger.Header.TimeSampling.ToString();
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_T_S_CURRENT_BEFORE_DIS;
            // Before- and after-discharge values come from the SamplesBeforeDis / SamplesAfterDis
            // summaries, while the times come from the header.
            result.Value = logger.SamplesBeforeDis.Current.ToString();
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_T_S_VOLTAGE_BEFORE_DIS;
            result.Value = logger.SamplesBeforeDis.Voltage.ToString();
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_T_S_TIME_BEFORE_DIS;
            result.Value = logger.Header.TimeSamplingBeforeDis.ToString();
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_T_S_TIME_AFTER_DIS;
            result.Value = logger.Header.TimeSamplingAfterDis.ToString();
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_T_S_CURRENT_AFTER_DIS;
            result.Value = logger.SamplesAfterDis.Current.ToString();
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_T_S_VOLTAGE_AFTER_DIS;
            result.Value = logger.SamplesAfterDis.Voltage.ToString();
            resultset.Results.Add(result);
            MetersXmlHandler metersXmlHandler = new MetersXmlHandler("header");
            for (int i = count; i < resultset.Results.Count; i++)
            {
                resultset.Results[i].Name = metersXmlHandler.GetHeaderName(resultset.Results[i].Identificator.ToString());
            }
            return resultset;
        }
        /// <summary>
        /// Builds a new set for the V part of a two-cell measurement. The rows are the same as in
        /// parseRiso, but they use the _V identifiers and the point identifiers are mapped to their
        /// _V variants. The function parameter sets only the first row's identifier.
        /// </summary>
        private ResultSet parseRisoV(ResultStructure structure, MemoryStructure.ResultIdentificator function)
        {
            ResultSet result = new ResultSet();
            Result value = new Result();
            // The resistance range table is chosen by nominal voltage, and the same table is used
            // for the main resistance, every point and the absorption ratios' overflow test.
            NumericResultRangeFormat[] ranges = RisoRanges(structure.NominalVoltage);

            value.Identificator = function;
            // The text is the name of the enum member called function, not the parameter, so it is
            // the same for every caller.
            value.Value = MemoryStructure.ResultIdentificator.function.ToString();
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO_V;
            NumericResultFormat nr1 = Format(ranges, structure.MainStructure.Resistance);
            // Format runs even when isMesurementsOk is false, but its result is then replaced by
            // "---".
            value.Value = structure.MainStructure.isMesurementsOk ? nr1.Value + " " + nr1.Unit : "---";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_UN_V;
            value.Value = structure.NominalVoltage.ToString() + " V";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO_V;
            nr1 = Format(Ranges.MIC15k1UisoVoltageRanges, structure.MainStructure.Voltage);
            value.Value = nr1.Value + " " + nr1.Unit;
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_IL_V;
            nr1 = Format(Ranges.MIC15k1CurrentRanges, structure.MainStructure.Current);
            value.Value = nr1.Value + " " + nr1.Unit;
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_AB1_V;
            // Points[0], [1] and [2] are indexed directly, so Points must have at least three
            // entries. isPI_DAR false fills AB1 (points 0→1) and AB2 (1→2) and leaves PI/DAR as
            // "---". True fills PI (1→2) and DAR (0→1) and leaves AB1/AB2 as "---".
            value.Value = structure.MainStructure.isPI_DAR ? "---" : generateAbsorptionCoefPoint(structure.Points[0], structure.Points[1], ranges);
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_AB2_V;
            value.Value = structure.MainStructure.isPI_DAR ? "---" : generateAbsorptionCoefPoint(structure.Points[1], structure.Points[2], ranges);
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_PI_V;
            value.Value = structure.MainStructure.isPI_DAR ? generateAbsorptionCoefPoint(structure.Points[1], structure.Points[2], ranges) : "---";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_DAR_V;
            value.Value = structure.MainStructure.isPI_DAR ? generateAbsorptionCoefPoint(structure.Points[0], structure.Points[1], ranges) : "---";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_CAP_V;
            // Capacitance is formatted only when the flag is set. "UFL" from Format, meaning below
            // the first capacitance range, is shown as "< 1nF".
            if (structure.MainFlags.isCapacitance)
            {
                nr1 = Format(Ranges.MIC15k1CapRanges, structure.Capacitance);
                if (nr1.Value == "UFL")
                {
                    nr1.Value = "< 1nF";
                }
                value.Value = nr1.Value + " " + nr1.Unit;
            }
            else
            {
                value.Value = "---";
            }
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI_V;
            value.Value = structure.MainStructure.isLimit ? "YES" : "NO";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_NOISE_V;
            value.Value = structure.MainStructure.isNoise ? "YES" : "NO";
            result.Results.Add(value);

            nr1 = Format(Ranges.MIC15k1RisoTimeRanges, structure.MainStructure.Time);


            // A time of 6000 or more is shown as "----" with the unit cleared. The Format result
            // is computed first and then overwritten.
            if (structure.MainStructure.Time >= 6000)
            {
                nr1.Value = "----";
                nr1.Unit = string.Empty;
            }

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_MEAS;
            value.Value = nr1.Value + " " + nr1.Unit;
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_REBUILD_TIME;
            // The rebuild time is printed as the raw number plus " s", not through a range table.
            // Both rebuild rows are "---" unless isVoltageRebuild is set.
            value.Value = structure.MainFlags.isVoltageRebuild ? structure.RebuildTime.ToString() + " s" : "---";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_REBUILD_VOLTAGE;
            if (structure.MainFlags.isVoltageRebuild)
            {
                nr1 = Format(Ranges.MIC15k1UisoVoltageRanges, structure.RebuildVoltage);
                value.Value = nr1.Value + " " + nr1.Unit;
            }
            else
            {
                value.Value = "---";
            }
            result.Results.Add(value);

            // Points are read in order up to the first empty one, and later points are ignored
            // even if they hold data. Each point adds five rows: resistance, voltage, current,
            // limit and time.
            foreach (ResultPointStructure point in structure.Points)
            {
                if (point.isEmpty)
                {
                    break;
                }

                value = new Result();
                nr1 = Format(ranges, point.Resistance);
                // Each point identifier is swapped for its _V variant when the enum has one, which
                // keeps these rows distinct from the S/T rows added later to the same set.
                value.Identificator = parseIdnToComplexMeasurement(point.RisoIdentification, MainResultStructure.TypeResistance.V);
                value.Value = nr1.Value + " " + nr1.Unit;
                result.Results.Add(value);

                value = new Result();
                nr1 = Format(Ranges.MIC15k1UisoVoltageRanges, point.Voltage);
                value.Identificator = parseIdnToComplexMeasurement(point.UisoIdentificator, MainResultStructure.TypeResistance.V);
                value.Value = nr1.Value + " " + nr1.Unit;
                result.Results.Add(value);

                value = new Result();
                nr1 = Format(Ranges.MIC15k1CurrentRanges, point.Current);
                value.Identificator = parseIdnToComplexMeasurement(point.CurrentIdentification, MainResultStructure.TypeResistance.V);
                value.Value = nr1.Value + " " + nr1.Unit;
                result.Results.Add(value);

                value = new Result();
                value.Identificator = parseIdnToComplexMeasurement(point.LimitIdentification, MainResultStructure.TypeResistance.V);
                value.Value = point.isLimit ? "YES" : "NO";
                result.Results.Add(value);

                // Point times use the same 6000 cutoff as the main time.
                nr1 = Format(Ranges.MIC15k1RisoTimeRanges, point.Time);
                if (point.Time >= 6000)
                {
                    nr1.Value = "----";
                    nr1.Unit = string.Empty;
                }

                value = new Result();
                value.Identificator = parseIdnToComplexMeasurement(point.TimeIdentification, MainResultStructure.TypeResistance.V);
                value.Value = nr1.Value + " " + nr1.Unit;
                result.Results.Add(value);
            }

            // Naming starts at 0 because the set was created in this method and holds only its own
            // rows.
            MetersXmlHandler metersXmlHandler = new MetersXmlHandler("header");
            for (int i = 0; i < result.Results.Count; i++)
            {
                result.Results[i].Name = metersXmlHandler.GetHeaderName(result.Results[i].Identificator.ToString());
            }

            return result;
        }

        /// <summary>
        /// Appends the S or T part of a two-cell measurement to an existing set. It adds
        /// resistance, voltage, current, absorption and PI/DAR, limit and noise rows, then five
        /// rows per point. Any other resistance type returns the set untouched. There are no
        /// nominal voltage, capacitance, time or rebuild rows here.
        /// </summary>
        private ResultSet parseSorT(ResultStructure structure, ResultSet resultset)
        {
            MemoryStructure.ResultIdentificator function;

            if (structure.MainStructure.ResistanceType == MainResultStructure.TypeResistance.S)
            {
                function = MemoryStructure.ResultIdentificator.RISO_RISO_S;
            }
            else if (structure.MainStructure.ResistanceType == MainResultStructure.TypeResistance.T)
            {
                function = MemoryStructure.ResultIdentificator.RISO_RISO_T;
            }
            else
            {
                return resultset;
            }
            // Naming starts at the last row already in the set, which is the last V row, and
            // covers everything appended below.
            int oldResultSetSize = resultset.Results.Count - 1;

            Result value = new Result();
            NumericResultRangeFormat[] ranges = RisoRanges(structure.NominalVoltage);

            value = new Result();
            value.Identificator = function;
            NumericResultFormat nr1 = Format(ranges, structure.MainStructure.Resistance);
            value.Value = structure.MainStructure.isMesurementsOk ? nr1.Value + " " + nr1.Unit : "---";
            resultset.Results.Add(value);

            value = new Result();
            // The identifiers from function + 1 to function + 8 depend on the enum declaring,
            // right after RISO_RISO_S and after RISO_RISO_T, the voltage, current, AB1, AB2, PI,
            // DAR, limit and noise members in this order. Inserting or reordering enum members
            // shifts every row's identifier.
            value.Identificator = function + 1;
            nr1 = Format(Ranges.MIC15k1UisoVoltageRanges, structure.MainStructure.Voltage);
            value.Value = nr1.Value + " " + nr1.Unit;
            resultset.Results.Add(value);

            value = new Result();
            value.Identificator = function + 2;
            nr1 = Format(Ranges.MIC15k1CurrentRanges, structure.MainStructure.Current);
            value.Value = nr1.Value + " " + nr1.Unit;
            resultset.Results.Add(value);

            value = new Result();
            value.Identificator = function + 3;
            // The absorption and PI/DAR rows follow the same point-pair and isPI_DAR rules as in
            // parseRisoV, and need at least three points.
            value.Value = structure.MainStructure.isPI_DAR ? "---" : generateAbsorptionCoefPoint(structure.Points[0], structure.Points[1], ranges);
            resultset.Results.Add(value);

            value = new Result();
            value.Identificator = function + 4;
            value.Value = structure.MainStructure.isPI_DAR ? "---" : generateAbsorptionCoefPoint(structure.Points[1], structure.Points[2], ranges);
            resultset.Results.Add(value);

            value = new Result();
            value.Identificator = function + 5;
            value.Value = structure.MainStructure.isPI_DAR ? generateAbsorptionCoefPoint(structure.Points[1], structure.Points[2], ranges) : "---";
            resultset.Results.Add(value);

            value = new Result();
            value.Identificator = function + 6;
            value.Value = structure.MainStructure.isPI_DAR ? generateAbsorptionCoefPoint(structure.Points[0], structure.Points[1], ranges) : "---";
            resultset.Results.Add(value);

            value = new Result();
            value.Identificator = function + 7;
            value.Value = structure.MainStructure.isLimit ? "YES" : "NO";
            resultset.Results.Add(value);

            value = new Result();
            value.Identificator = function + 8;
            value.Value = structure.MainStructure.isNoise ? "YES" : "NO";
            resultset.Results.Add(value);

            // Point rows are mapped to the _S or _T variants matching the measurement's type, so
            // points of the two parts of the pair do not share identifiers.
            foreach (ResultPointStructure point in structure.Points)
            {
                if (point.isEmpty)
                {
                    break;
                }

                value = new Result();
                nr1 = Format(ranges, point.Resistance);
                value.Identificator = parseIdnToComplexMeasurement(point.RisoIdentification,structure.MainStructure.ResistanceType);
                value.Value = nr1.Value + " " + nr1.Unit;
                resultset.Results.Add(value);

                value = new Result();
                nr1 = Format(Ranges.MIC15k1UisoVoltageRanges, point.Voltage);
                value.Identificator = parseIdnToComplexMeasurement(point.UisoIdentificator, structure.MainStructure.ResistanceType);
                value.Value = nr1.Value + " " + nr1.Unit;
                resultset.Results.Add(value);

                value = new Result();
                nr1 = Format(Ranges.MIC15k1CurrentRanges, point.Current);
                value.Identificator = parseIdnToComplexMeasurement(point.CurrentIdentification, structure.MainStructure.ResistanceType);
                value.Value = nr1.Value + " " + nr1.Unit;
                resultset.Results.Add(value);

                value = new Result();
                value.Identificator = parseIdnToComplexMeasurement(point.LimitIdentification, structure.MainStructure.ResistanceType);
                value.Value = point.isLimit ? "YES" : "NO";
                resultset.Results.Add(value);
                nr1 = Format(Ranges.MIC15k1RisoTimeRanges, point.Time);
                if (point.Time >= 6000)
                {
                    nr1.Value = "----";
                    nr1.Unit = string.Empty;
                }

                value = new Result();
                value.Identificator = parseIdnToComplexMeasurement(point.TimeIdentification, structure.MainStructure.ResistanceType);
                value.Value = nr1.Value + " " + nr1.Unit;
                resultset.Results.Add(value);
            }
            MetersXmlHandler metersXmlHandler = new MetersXmlHandler("header");
            for (int i = oldResultSetSize; i < resultset.Results.Count; i++)
            {
                resultset.Results[i].Name = metersXmlHandler.GetHeaderName(resultset.Results[i].Identificator.ToString());
            }
            return resultset;
        }


        /// <summary>
        /// Builds the name of idn plus "_S", "_T" or "_V" and returns the enum member with that
        /// name if it exists. Otherwise idn is returned unchanged. For a point identifier named X
        /// and type T, the result is X_T if the enum declares it, else X. Any other type leaves the
        /// suffix empty, so the lookup finds idn itself. The match is case-sensitive.
        /// </summary>
        private MemoryStructure.ResultIdentificator parseIdnToComplexMeasurement(MemoryStructure.ResultIdentificator idn, MainResultStructure.TypeResistance type)
        {
            MemoryStructure.ResultIdentificator parsedTag = MemoryStructure.ResultIdentificator.EMPTY;
            string sufics = "";
            switch (type)
            {
                case MainResultStructure.TypeResistance.S:
                    sufics = "_S";
                    break;
                case MainResultStructure.TypeResistance.T:
                    sufics = "_T";
                    break;

                case MainResultStructure.TypeResistance.V:
                    sufics = "_V";
                    break;
            }
            if (Enum.TryParse(idn.ToString()+sufics, out parsedTag))
            {
                return parsedTag;
            } else {
                return idn;
            }



        }
        /// <summary>
        /// Mode flags are checked in the order isRiso, isRisoDD, isRisoSV, isBurn, isRampTest, and
        /// the first true flag chooses the builder. If none is set, an empty set is returned and
        /// the logger is not read.
        /// </summary>
        private ResultSet parseMeasurement(ResultStructure structure, LoggerParser logger)
        {
            ResultSet result = new ResultSet();

            if (structure.MainFlags.isRiso)
            {
                // Standard, SV and burn measurements share parseRiso and differ only in the
                // identifier of the first row.
                result = parseRiso(structure, MemoryStructure.ResultIdentificator.RISO);
            }
            else if (structure.MainFlags.isRisoDD)
            {
                result = parseRisoDD(structure);
            }
            else if (structure.MainFlags.isRisoSV)
            {
                result = parseRiso(structure, MemoryStructure.ResultIdentificator.SVRISO);
            }
            else if (structure.MainFlags.isBurn)
            {
                result = parseRiso(structure, MemoryStructure.ResultIdentificator.BURNRISO);
            }
            else if (structure.MainFlags.isRampTest)
            {
                result = parseRampTest(structure);
            }
            else
            {
                return new ResultSet();
            }

            // The logger rows are appended to the measurement rows. If the logger header is not
            // OK, the measurement set is returned as it is.
            return parseLogger(logger, result);
        }

        /// <summary>
        /// Appends the main logger block: a "CHART" marker, an optional date, the sampling time,
        /// the before- and after-discharge current, voltage and time, and then the samples. If the
        /// header is not OK, nothing is added. isDateTime defaults to true and is false only on the
        /// two-cell path.
        /// </summary>
        private ResultSet parseLogger(LoggerParser logger, ResultSet resultset, bool isDateTime = true)
        {
            if (!logger.Header.isOk)
            {
                return resultset;
            }

            Result value = new Result();

            value.Identificator = MemoryStructure.ResultIdentificator.MIC15k1_LOGGER;
            value.Value = "CHART";
            resultset.Results.Add(value);


            if (isDateTime)
            {
                value = new Result();
                value.Identificator = MemoryStructure.ResultIdentificator.LOGGER_DATETIME;
                value.Value = logger.Header.DateTime.ToString();
                resultset.Results.Add(value);
            }

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.LOGGER_TIME_SAMPLING;
            value.Value = logger.Header.TimeSampling.ToString();
            resultset.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.LOGGER_CURRENT_BEFORE_DIS;
            value.Value = logger.SamplesBeforeDis.Current.ToString();
            resultset.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.LOGGER_VOLTAGE_BEFORE_DIS;
            value.Value = logger.SamplesBeforeDis.Voltage.ToString();
            resultset.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.LOGGER_TIME_BEFORE_DIS;
            value.Value = logger.Header.TimeSamplingBeforeDis.ToString();
            resultset.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.LOGGER_TIME_AFTER_DIS;
            value.Value = logger.Header.TimeSamplingAfterDis.ToString();
            resultset.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.LOGGER_CURRENT_AFTER_DIS;
            value.Value = logger.SamplesAfterDis.Current.ToString();
            resultset.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.LOGGER_VOLTAGE_AFTER_DIS;
            value.Value = logger.SamplesAfterDis.Voltage.ToString();
            resultset.Results.Add(value);

            // Stops at the first sample whose current or voltage is NaN or infinite, in the same
            // way as addSampleLogger, so every later sample is lost.
            foreach (LoggerSample sample in logger.Samples)
            {
                if (float.IsNaN(sample.Current) || float.IsNaN(sample.Voltage) || float.IsInfinity(sample.Current))
                {
                    break;
                }
                if (float.IsInfinity(sample.Voltage))
                {
                    break;
                }

                value = new Result();
                value.Identificator = MemoryStructure.ResultIdentificator.LOGGER_CURRENT;
                value.Value = sample.Current.ToString();
                value.ValueReal = sample.Current;
                resultset.Results.Add(value);

                value = new Result();
                value.Identificator = MemoryStructure.ResultIdentificator.LOGGER_VOLTAGE;
                value.Value = sample.Voltage.ToString();
                value.ValueReal = sample.Voltage;
                resultset.Results.Add(value);
            }

            // Naming runs from index 0, so the measurement rows built earlier are looked up again
            // along with the logger rows.
            MetersXmlHandler metersXmlHandler = new MetersXmlHandler("header");
            for (int i = 0; i < resultset.Results.Count; i++)
            {
                resultset.Results[i].Name = metersXmlHandler.GetHeaderName(resultset.Results[i].Identificator.ToString());
            }

            return resultset;

        }

        /// <summary>
        /// Builds the rows for a ramp test. It matches parseRiso except for three things. There is
        /// an extra RAMPTEST_LIMIT_IRAMP row. Each point adds two more rows (seven in all). The
        /// time cutoff is 60000 instead of 6000.
        /// </summary>
        private ResultSet parseRampTest(ResultStructure structure)
        {
           ResultSet result = new ResultSet();
            Result value = new Result();
            NumericResultRangeFormat[] ranges = RisoRanges(structure.NominalVoltage);

            value.Identificator = MemoryStructure.ResultIdentificator.RAMPTEST;
            value.Value = MemoryStructure.ResultIdentificator.function.ToString();
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO;
            NumericResultFormat nr1 = Format(ranges, structure.MainStructure.Resistance);
            value.Value = structure.MainStructure.isMesurementsOk ? nr1.Value + " " + nr1.Unit : "---";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_UN;
            value.Value = structure.NominalVoltage.ToString() + " V";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO;
            nr1 = Format(Ranges.MIC15k1UisoVoltageRanges, structure.MainStructure.Voltage);
            value.Value = nr1.Value + " " + nr1.Unit;
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_IL;
            nr1 = Format(Ranges.MIC15k1CurrentRanges, structure.MainStructure.Current);
            value.Value = nr1.Value + " " + nr1.Unit;
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_AB1;
            value.Value = structure.MainStructure.isPI_DAR ? "---" : generateAbsorptionCoefPoint(structure.Points[0], structure.Points[1], ranges);
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_AB2;
            value.Value = structure.MainStructure.isPI_DAR ? "---" : generateAbsorptionCoefPoint(structure.Points[1], structure.Points[2], ranges);
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_PI;
            value.Value = structure.MainStructure.isPI_DAR ? generateAbsorptionCoefPoint(structure.Points[1], structure.Points[2], ranges) : "---";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_DAR;
            value.Value = structure.MainStructure.isPI_DAR ? generateAbsorptionCoefPoint(structure.Points[0], structure.Points[1], ranges) : "---";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_CAP;
            if (structure.MainFlags.isCapacitance)
            {
                nr1 = Format(Ranges.MIC15k1CapRanges, structure.Capacitance);
                if (nr1.Value == "UFL")
                {
                    nr1.Value = "< 1nF";
                }
                value.Value = nr1.Value + " " + nr1.Unit;
            }
            else
            {
                value.Value = "---";
            }
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI;
            value.Value = structure.MainStructure.isLimit ? "YES" : "NO";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RAMPTEST_LIMIT_IRAMP;
            // Shows "YES" when isBigCapacityRampTest is set, as its own row after the general
            // limit row.
            value.Value = structure.MainStructure.isBigCapacityRampTest ? "YES" : "NO";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_NOISE;
            value.Value = structure.MainStructure.isNoise ? "YES" : "NO";
            result.Results.Add(value);

            nr1 = Format(Ranges.MIC15k1RisoTimeRanges, structure.MainStructure.Time);
            // The cutoff here is 60000. A time of 7000 is formatted normally here but would be
            // shown as "----" by parseRiso, parseRisoV and parseRisoDD.
            if (structure.MainStructure.Time >= 60000)
            {
                nr1.Value = "----";
                nr1.Unit = string.Empty;
            }

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_MEAS;
            value.Value = nr1.Value + " " + nr1.Unit;
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_REBUILD_TIME;
            value.Value = structure.MainFlags.isVoltageRebuild ? structure.RebuildTime.ToString() + " s" : "---";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_REBUILD_VOLTAGE;
            if (structure.MainFlags.isVoltageRebuild)
            {
                nr1 = Format(Ranges.MIC15k1UisoVoltageRanges, structure.RebuildVoltage);
                value.Value = nr1.Value + " " + nr1.Unit;
            }
            else
            {
                value.Value = "---";
            }
            result.Results.Add(value);

            foreach (ResultPointStructure point in structure.Points)
            {
                if (point.isEmpty)
                {
                    break;
                }

                value = new Result();
                nr1 = Format(ranges, point.Resistance);
                // The point identifiers are used as stored, without suffix mapping, because a
                // single-cell set has no second part to clash with.
                value.Identificator = point.RisoIdentification;
                value.Value = nr1.Value + " " + nr1.Unit;
                result.Results.Add(value);

                value = new Result();
                nr1 = Format(Ranges.MIC15k1UisoVoltageRanges, point.Voltage);
                value.Identificator = point.UisoIdentificator;
                value.Value = nr1.Value + " " + nr1.Unit;
                result.Results.Add(value);

                value = new Result();
                nr1 = Format(Ranges.MIC15k1CurrentRanges, point.Current);
                value.Identificator = point.CurrentIdentification;
                value.Value = nr1.Value + " " + nr1.Unit;
                result.Results.Add(value);

                value = new Result();
                value.Identificator = point.LimitIdentification;
                value.Value = point.isLimit ? "YES" : "NO";
                result.Results.Add(value);

                value = new Result();
                // The capacitance-limit and breakdown flags are ramp-test-only point rows, placed
                // between the limit row and the time row.
                value.Identificator = point.LimitCIdentificator;
                value.Value = point.isBigCapacitance ? "YES" : "NO";
                result.Results.Add(value);

                value = new Result();
                value.Identificator = point.BreakDownIdentificator;
                value.Value = point.isBreakDown ? "YES" : "NO";
                result.Results.Add(value);

                nr1 = Format(Ranges.MIC15k1RisoTimeRanges, point.Time);
                if (point.Time >= 60000)
                {
                    nr1.Value = "----";
                    nr1.Unit = string.Empty;
                }

                value = new Result();
                value.Identificator = point.TimeIdentification;
                value.Value = nr1.Value + " " + nr1.Unit;
                result.Results.Add(value);
            }

            MetersXmlHandler metersXmlHandler = new MetersXmlHandler("header");
            for (int i = 0; i < result.Results.Count; i++)
            {
                result.Results[i].Name = metersXmlHandler.GetHeaderName(result.Results[i].Identificator.ToString());
            }

            return result;
        }

        /// <summary>
        /// Builds the rows for a standard, SV or burn measurement. The order is the header row,
        /// resistance, nominal and measured voltage, leakage current, absorption and PI/DAR,
        /// capacitance, limit, noise, time, the rebuild time and voltage, and then five rows per
        /// non-empty point.
        /// </summary>
        private ResultSet parseRiso(ResultStructure structure, MemoryStructure.ResultIdentificator function)
        {
            ResultSet result = new ResultSet();
            Result value = new Result();
            NumericResultRangeFormat[] ranges = RisoRanges(structure.NominalVoltage);

            value.Identificator = function;
            value.Value = MemoryStructure.ResultIdentificator.function.ToString();
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO;
            NumericResultFormat nr1 = Format(ranges, structure.MainStructure.Resistance);
            value.Value = structure.MainStructure.isMesurementsOk ? nr1.Value + " " + nr1.Unit : "---";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_UN;
            // The nominal voltage is printed raw with " V", while the measured voltage below goes
            // through the voltage range table.
            value.Value = structure.NominalVoltage.ToString() + " V";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO;
            nr1 = Format(Ranges.MIC15k1UisoVoltageRanges, structure.MainStructure.Voltage);
            value.Value = nr1.Value + " " + nr1.Unit;
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_IL;
            nr1 = Format(Ranges.MIC15k1CurrentRanges, structure.MainStructure.Current);
            value.Value = nr1.Value + " " + nr1.Unit;
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_AB1;
            // Uses the same point pairs and isPI_DAR choice as parseRisoV, so Points must have at
            // least three entries even when the measurement filled fewer.
            value.Value = structure.MainStructure.isPI_DAR ? "---" : generateAbsorptionCoefPoint(structure.Points[0], structure.Points[1], ranges);
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_AB2;
            value.Value = structure.MainStructure.isPI_DAR ? "---" : generateAbsorptionCoefPoint(structure.Points[1], structure.Points[2], ranges);
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_PI;
            value.Value = structure.MainStructure.isPI_DAR ? generateAbsorptionCoefPoint(structure.Points[1], structure.Points[2], ranges) : "---";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_DAR;
            value.Value = structure.MainStructure.isPI_DAR ? generateAbsorptionCoefPoint(structure.Points[0], structure.Points[1], ranges) : "---";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_CAP;
            if (structure.MainFlags.isCapacitance)
            {
                nr1 = Format(Ranges.MIC15k1CapRanges, structure.Capacitance);
                if (nr1.Value == "UFL")
                {
                    nr1.Value = "< 1nF";
                }
                value.Value = nr1.Value + " " + nr1.Unit;
            }
            else
            {
                value.Value = "---";
            }
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI;
            value.Value = structure.MainStructure.isLimit ? "YES" : "NO";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_NOISE;
            value.Value = structure.MainStructure.isNoise ? "YES" : "NO";
            result.Results.Add(value);

            nr1 = Format(Ranges.MIC15k1RisoTimeRanges, structure.MainStructure.Time);
            // The cutoff is 6000 here, against 60000 in parseRampTest.
            if (structure.MainStructure.Time >= 6000)
            {
                nr1.Value = "----";
                nr1.Unit = string.Empty;
            }

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_MEAS;
            value.Value = nr1.Value + " " + nr1.Unit;
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_REBUILD_TIME;
            value.Value = structure.MainFlags.isVoltageRebuild ? structure.RebuildTime.ToString() + " s" : "---";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_REBUILD_VOLTAGE;
            if (structure.MainFlags.isVoltageRebuild)
            {
                nr1 = Format(Ranges.MIC15k1UisoVoltageRanges, structure.RebuildVoltage);
                value.Value = nr1.Value + " " + nr1.Unit;
            }
            else
            {
                value.Value = "---";
            }
            result.Results.Add(value);

            // Points are read up to the first empty one. Their identifiers come from the point
            // structure itself.
            foreach (ResultPointStructure point in structure.Points)
            {
                if (point.isEmpty)
                {
                    break;
                }

                value = new Result();
                nr1 = Format(ranges, point.Resistance);
                value.Identificator = point.RisoIdentification;
                value.Value = nr1.Value + " " + nr1.Unit;
                result.Results.Add(value);

                value = new Result();
                nr1 = Format(Ranges.MIC15k1UisoVoltageRanges, point.Voltage);
                value.Identificator = point.UisoIdentificator;
                value.Value = nr1.Value + " " + nr1.Unit;
                result.Results.Add(value);

                value = new Result();
                nr1 = Format(Ranges.MIC15k1CurrentRanges, point.Current);
                value.Identificator = point.CurrentIdentification;
                value.Value = nr1.Value + " " + nr1.Unit;
                result.Results.Add(value);

                value = new Result();
                value.Identificator = point.LimitIdentification;
                value.Value = point.isLimit ? "YES" : "NO";
                result.Results.Add(value);

                nr1 = Format(Ranges.MIC15k1RisoTimeRanges, point.Time);
                if (point.Time >= 6000)
                {
                    nr1.Value = "----";
                    nr1.Unit = string.Empty;
                }

                value = new Result();
                value.Identificator = point.TimeIdentification;
                value.Value = nr1.Value + " " + nr1.Unit;
                result.Results.Add(value);
            }

            MetersXmlHandler metersXmlHandler = new MetersXmlHandler("header");
            for (int i = 0; i < result.Results.Count; i++)
            {
                result.Results[i].Name = metersXmlHandler.GetHeaderName(result.Results[i].Identificator.ToString());
            }

            return result;
        }

        /// <summary>
        /// Builds the rows for a dielectric discharge measurement. There are no absorption, PI/DAR
        /// or point rows. Instead, a DD coefficient is computed from the one-minute average
        /// current, the measured voltage and the capacitance, and is placed after the capacitance
        /// row.
        /// </summary>
        private ResultSet parseRisoDD(ResultStructure structure)
        {
            ResultSet result = new ResultSet();
            Result value = new Result();
            NumericResultRangeFormat[] ranges = RisoRanges(structure.NominalVoltage);

            value.Identificator = MemoryStructure.ResultIdentificator.DDRISO;
            value.Value = MemoryStructure.ResultIdentificator.function.ToString();
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO;
            NumericResultFormat nr1 = Format(ranges, structure.MainStructure.Resistance);
            value.Value = structure.MainStructure.isMesurementsOk ? nr1.Value + " " + nr1.Unit : "---";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_UN;
            value.Value = structure.NominalVoltage.ToString() + " V";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO;
            nr1 = Format(Ranges.MIC15k1UisoVoltageRanges, structure.MainStructure.Voltage);
            value.Value = nr1.Value + " " + nr1.Unit;
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_IL;
            nr1 = Format(Ranges.MIC15k1CurrentRanges, structure.MainStructure.Current);
            value.Value = nr1.Value + " " + nr1.Unit;
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_CAP;
            if (structure.MainFlags.isCapacitance)
            {
                nr1 = Format(Ranges.MIC15k1CapRanges, structure.Capacitance);
                if (nr1.Value == "UFL")
                {
                    nr1.Value = "< 1nF";
                }
                value.Value = nr1.Value + " " + nr1.Unit;
            }
            else
            {
                value.Value = "---";
            }
            result.Results.Add(value);

            float coefValue = 0;
            // The coefficient is computed only when |CurrentOneMinAvg| is at least 2.5e-10 and the
            // capacitance is at least 1e-9. Otherwise it stays 0. Example: current 1e-9, voltage
            // 1000 and capacitance 1e-6 give 1e-9 / (1000 × 1e-6) × 1000 = 0.001.
            if ((Math.Abs(structure.CurrentOneMinAvg) >= 0.00000000025) && (structure.Capacitance >= 0.000000001))
            {
                coefValue = ((Math.Abs(structure.CurrentOneMinAvg) / (((float)structure.MainStructure.Voltage) * structure.Capacitance))) * 1000.0f;
            }

            nr1 = Format(Ranges.MIC15k1RisoDDRanges, coefValue);
            // "UFL" means the coefficient is below the first DD range, which includes the 0 left
            // when the thresholds above are not met, provided 0 lies below that range. It is then
            // shown as "< 0.001".
            if (nr1.Value == "UFL")
            {
                nr1.Value = "< 0.001";
            }
            else if (nr1.Value == "OFL")
            {
                nr1.Value = "> 9.999";
            }

            // A broken DD measurement replaces the text with "----" but keeps the unit from
            // Format, unlike the time rows, which clear the unit.
            if (structure.MainStructure.isDDMeasurementBreak)
            {
                nr1.Value = "----";
            }

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_DD_COEFF;
            value.Value = nr1.Value + " " + nr1.Unit;
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI;
            value.Value = structure.MainStructure.isLimit ? "YES" : "NO";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_NOISE;
            value.Value = structure.MainStructure.isNoise ? "YES" : "NO";
            result.Results.Add(value);

            nr1 = Format(Ranges.MIC15k1RisoTimeRanges, structure.MainStructure.Time);
            if (structure.MainStructure.Time >= 6000)
            {
                nr1.Value = "----";
                nr1.Unit = string.Empty;
            }


            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_MEAS;
            value.Value = nr1.Value + " " + nr1.Unit;
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_REBUILD_TIME;
            value.Value = structure.MainFlags.isVoltageRebuild ? structure.RebuildTime.ToString() + " s" : "---";
            result.Results.Add(value);

            value = new Result();
            value.Identificator = MemoryStructure.ResultIdentificator.RISO_REBUILD_VOLTAGE;
            if (structure.MainFlags.isVoltageRebuild)
            {
                nr1 = Format(Ranges.MIC15k1UisoVoltageRanges, structure.RebuildVoltage);
                value.Value = nr1.Value + " " + nr1.Unit;
            }
            else
            {
                value.Value = "---";
            }
            result.Results.Add(value);

            MetersXmlHandler metersXmlHandler = new MetersXmlHandler("header");
            for (int i = 0; i < result.Results.Count; i++)
            {
                result.Results[i].Name = metersXmlHandler.GetHeaderName(result.Results[i].Identificator.ToString());
            }

            return result;
        }

        /// <summary>
        /// Returns the ratio of the later point's resistance to the earlier one's, formatted with
        /// the absorption range table. It returns "---" when either point is empty or has zero
        /// resistance. It returns an empty string when either resistance is over range. Example:
        /// 1e9 at the first point and 2e9 at the second give a ratio of 2 before formatting.
        /// </summary>
        private string generateAbsorptionCoefPoint(ResultPointStructure value1, ResultPointStructure value2, NumericResultRangeFormat[] risoRange)
        {
            if (value1.isEmpty || value2.isEmpty)
            {
                return "---";
            }

            // The zero check also protects the division below from a zero denominator.
            if (value1.Resistance == 0.0 || value2.Resistance == 0.0)
            {
                return "---";
            }

            NumericResultFormat value = Format(risoRange, value1.Resistance);

            // A ">" in the formatted text is Format's over-range marker. The coefficient is then
            // left blank rather than built from a clipped reading.
            if (value.Value.Contains(">"))
            {
                return "";
            }

            value = Format(risoRange, value2.Resistance);

            if (value.Value.Contains(">"))
            {
                return "";
            }

            // value2 is the numerator, so callers pass the earlier point first. A rising
            // resistance gives a ratio above 1.
            value = Format(Ranges.MIC15k1AbsorptionCoefRanges, value2.Resistance / value1.Resistance);

            return (value.Value + " " + value.Unit);
        }

        /// <summary>
        /// Picks the resistance range table from the nominal voltage, using half-open steps at 100,
        /// 250, 500, 1000, 2500, 5000 and 10000. A value of exactly 1000 fails "&lt; 1000" and
        /// passes "&lt; 2500", so it gets the 1000 V table. Anything under 100, including 0 or a
        /// negative value, gets the 50 V table. Anything at or above 10000 gets the 10000 V table.
        /// </summary>
        private NumericResultRangeFormat[] RisoRanges(float Up)
        {
            NumericResultRangeFormat[] ranges = null;

            if (Up < 100)
            {
                ranges = Ranges.MIC15k1Riso50VRanges;
            }
            else if (Up < 250)
            {
                ranges = Ranges.MIC15k1Riso100VRanges;
            }
            else if (Up < 500)
            {
                ranges = Ranges.MIC15k1Riso250VRanges;
            }
            else if (Up < 1000)
            {
                ranges = Ranges.MIC15k1Riso500VRanges;
            }
            else if (Up < 2500)
            {
                ranges = Ranges.MIC15k1Riso1000VRanges;
            }
            else if (Up < 5000)
            {
                ranges = Ranges.MIC15k1Riso2500VRanges;
            }
            else if (Up < 10000)
            {
                ranges = Ranges.MIC15k1Riso5000VRanges;
            }
            else
            {
                ranges = Ranges.MIC15k1Riso10000VRanges;
            }

            return ranges;
        }

        /// <summary>
        /// Scales a value into the first range whose [MinValue, MaxValue) contains it and prints it
        /// with that range's decimal count and unit. NaN or infinity gives "error" with unit
        /// "unknown" and multiplicity 0. A value that matches no range gives "UFL" or a "&gt;"
        /// string. ranges must hold at least one entry.
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0);
            }

            int resultIndex;
            // Only the first range's MinValue is kept, with no scaling. An unmatched value below
            // it counts as underflow, and every other unmatched value counts as overflow. That
            // includes a value exactly at the last MaxValue or one that falls in a gap between
            // ranges.
            float MinValueMultiplied = ranges[0].MinValue;

            for (resultIndex = 0; resultIndex < ranges.Length; resultIndex++)
            {
                // The upper bound is exclusive, so a value equal to one range's MaxValue falls
                // into the next range, or into the overflow branch if there is none.
                if (ranges[resultIndex].MinValue <= value && value < ranges[resultIndex].MaxValue)
                {
                    break;
                }
            }

            // A fixed culture with "." as decimal separator and no group separator keeps the text
            // the same on any machine locale. The "N" format would otherwise insert thousands
            // separators.
            CultureInfo cultureInfo = new CultureInfo("en-US");
            cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
            cultureInfo.NumberFormat.NumberGroupSeparator = "";

            if (resultIndex == ranges.Length)
            {
                if (value < MinValueMultiplied)
                {
                    // "UFL" has an empty unit and multiplicity 1. Callers compare the text against
                    // "UFL" to print their own lower-bound wording.
                    return new NumericResultFormat("UFL", "", 1);
                }
                else
                {
                    NumericResultRangeFormat result2 = ranges[ranges.Length - 1];
                    // The result is the largest displayable value of the last range, one half of
                    // the last digit below its scaled maximum. With MaxValue 10000, Multiplicity
                    // 1000 and Resolution 2, the number is 10 − 0.005 = 9.995 before it is rounded
                    // to two decimals and prefixed with ">".
                    float result3 = 0.5f / (float)Math.Pow(10, result2.Resolution);

                    return new NumericResultFormat(">" + (result2.MaxValue / result2.Multiplicity - result3).ToString("N" + result2.Resolution, cultureInfo), result2.Unit, 1);
                }
            }

            // Example: 1500 in a range with Multiplicity 1000 and Resolution 2 becomes 1.5,
            // printed as "1.50" with that range's unit. The multiplicity is returned alongside so
            // callers can tell which scale was applied.
            value /= ranges[resultIndex].Multiplicity;

            return new NumericResultFormat(value.ToString("N" + ranges[resultIndex].Resolution, cultureInfo), ranges[resultIndex].Unit, ranges[resultIndex].Multiplicity);

        }
    }
}
