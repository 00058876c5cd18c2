/*
 * Turns raw byte frames from a PAT-10 family meter into ResultSet lists of identifier and value
 * rows, and hands outgoing data to GenerateSettingsToSend. ParseData gives the frame to
 * ResultParser and picks a row layout from the test type it reports. It fills the set through the
 * shared ParseRLN, ParseRPE, ParseRiso, ParseIsub, ParseIdelta, ParseIT, ParseIEC and ParseRCD
 * helpers, each of which appends to the set it is given and returns that same set. Every measured
 * number becomes text through the static Format method and the range tables in Ranges.
 * ParseSettings and ParseMeterSettings decode configuration frames into the same row shape.
 */
using System;
using System.Collections.Generic;
using NorveLor.Meters.PAT.PAT10;
using NorveLor.Structures.Base;
using System.Globalization;
using static NorveLor.Meters.PAT.PAT10.ResultParser;

namespace NorveLor.Meters
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of frames in any order; every method
    /// works only on its arguments and on the result set it builds or is handed.
    /// </summary>
    class PAT10Parser
    {
        /// <summary>
        /// Returns null when the frame is shorter than 14 bytes or does not start with "PAT-10".
        /// Otherwise it returns a MeterBasicInformation whose name is those six characters and
        /// whose software version is the four characters at positions 8 to 11. For example, a frame
        /// that begins "PAT-10", then has two separator characters and then "1.23", yields version
        /// "1.23".
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(Byte[] data)
        {
            // The 14-byte floor covers the widest slice taken below, Substring(8, 4), which needs
            // at least 12 characters. ASCII decoding yields one character per byte, so the byte
            // count and the string length match.
            if (data.Length < 14)
            {
                return null;
            }
            MeterBasicInformation BasicInfo = new MeterBasicInformation();
            string FullFrame = System.Text.Encoding.ASCII.GetString(data);
            // The decoded frame goes to the log on every call, before the name check, so frames
            // that fail the check are logged too.
            Program_Log.LogError("Search: " + FullFrame.ToString() + ": PAT-10");
            // The first six characters must match exactly and case-sensitively; any other reply
            // yields null, the same as a short frame.
            if (FullFrame.Substring(0, 6) != "PAT-10") return null;
            BasicInfo.MeterName = FullFrame.Substring(0, 6);
            // Characters 6 and 7 are skipped, and the version is copied as text, not parsed.
            BasicInfo.SoftwareVersion = FullFrame.Substring(8, 4);
            return BasicInfo;
        }

        /// <summary>
        /// Decodes one stored measurement record in three steps. ResultParser splits the bytes into
        /// per-test objects and a test type, the switch appends rows in a layout fixed by that
        /// type, and the final loop fills in each row's display Name. The model only matters in the
        /// CLI, CLII and PRCD layouts, where it decides whether ISUB, IDELTA and IT rows appear. A
        /// test type with no matching case leaves the set empty.
        /// </summary>
        public ResultSet ParseData(Byte[] data, Meter.MeterModel model)
        {
            ResultSet resultsets = new ResultSet();
            // All byte-level decoding of the record happens in ResultParser, including the test
            // type, the per-test objects, Retest and MeasurmentTime; this method only arranges its
            // output into rows.
            ResultParser parser = new ResultParser(data);
            MetersXmlHandler XMLHandler = null;
            // Each case first writes a head of three rows: the test identifier carrying the enum
            // name function, a Meas_Type label, and a PASS/FAIL Verdict taken from the record's
            // overall evaluation. Then come the measurement rows, then Retest and DATETIME.
            // Identifiers repeat across rows (the RLN head and the RLN measurement both use RLN),
            // so readers of the set must go by row order, not by unique identifiers.
            switch (parser.TypeTest)
            {
                // In a manual record, every test that is present and IsOk gets its own complete
                // block, from head to DATETIME. One set can therefore hold up to six blocks
                // (visual, RPE, RISO, ISUB, IDELTA, IT), each repeating the same Verdict, Retest
                // and time.
                case ResultParser.TestType.MANUAL:
                    {
                        // A null or not-OK visual test adds nothing here, whereas the automatic
                        // layouts still write a '---' RLN row for it.
                        if ((parser.Visual != null) && parser.Visual.IsOk)
                        {
                            Result result;

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.RLN;
                            // The head row's value is the text of the enum member function, which
                            // is the same for every head; only the identifier tells which test the
                            // block belongs to.
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultsets.Results.Add(result);
                            

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Meas_Type;
                            // Manual blocks are labelled SINGLE, while the automatic layouts use
                            // AUTO, IEC or an RCD label.
                            result.Value = "SINGLE";
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Verdict;
                            // The verdict is the record-wide evaluation, not the result of this
                            // one test, so every block in a record carries the same PASS or FAIL.
                            if (parser.MeasurmentEvaluate)
                            { result.Value = "PASS"; }
                            else { result.Value = "FAIL"; }
                            resultsets.Results.Add(result);

                            // ParseRLN appends to and returns the same set, so this assignment
                            // leaves the reference unchanged. The RISO, ISUB, IDELTA and IT blocks
                            // below call their helpers without assigning and get the same effect.
                            resultsets = ParseRLN(parser.Visual, resultsets);
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Retest;
                            // Retest and DATETIME come straight from the record as text and close
                            // every block.
                            result.Value = parser.Retest;
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.DATETIME;
                            result.Value = parser.MeasurmentTime;
                            resultsets.Results.Add(result);
                        }
                        // RPE10A is checked first; because of the else branch, a record with both
                        // RPE forms valid yields only the 10 A block.
                        if ((parser.RPE10A != null) && parser.RPE10A.IsOk)
                        {
                            Result result;

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.RPE;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Meas_Type;
                            result.Value = "SINGLE";
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Verdict;
                            if (parser.MeasurmentEvaluate)
                            { result.Value = "PASS"; }
                            else { result.Value = "FAIL"; }
                            resultsets.Results.Add(result);

                            // true selects the 10 A value table and the "10 A" current label
                            // inside ParseRPE.
                            resultsets = ParseRPE(parser.RPE10A, resultsets, true);
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Retest;
                            result.Value = parser.Retest;
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.DATETIME;
                            result.Value = parser.MeasurmentTime;
                            resultsets.Results.Add(result);
                        }
                        else if ((parser.RPE1200MA != null) && parser.RPE1200MA.IsOk)
                        {
                            Result result;
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.RPE;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Meas_Type;
                            result.Value = "SINGLE";
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Verdict;
                            if (parser.MeasurmentEvaluate)
                            { result.Value = "PASS"; }
                            else { result.Value = "FAIL"; }
                            resultsets.Results.Add(result);

                            // false selects the 200 mA value table and the "200 mA" label inside
                            // ParseRPE.
                            resultsets = ParseRPE(parser.RPE1200MA, resultsets, false);
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Retest;
                            result.Value = parser.Retest;
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.DATETIME;
                            result.Value = parser.MeasurmentTime;
                            resultsets.Results.Add(result);
                        }
                        // The same preference applies to insulation: a valid 250 V result
                        // suppresses the 500 V block.
                        if ((parser.RISO250V != null) && parser.RISO250V.IsOk)
                        {
                            Result result;

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.RISO;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Meas_Type;
                            result.Value = "SINGLE";
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Verdict;
                            if (parser.MeasurmentEvaluate)
                            { result.Value = "PASS"; }
                            else { result.Value = "FAIL"; }
                            resultsets.Results.Add(result);

                            // true only makes ParseRiso label the voltage 250 V; the resistance
                            // and limit tables are the same for both voltages.
                            ParseRiso(parser.RISO250V, resultsets, true);
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Retest;
                            result.Value = parser.Retest;
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.DATETIME;
                            result.Value = parser.MeasurmentTime;
                            resultsets.Results.Add(result);
                        }
                        else if ((parser.RISO500V != null) && parser.RISO500V.IsOk)
                        {
                            Result result;

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.RISO;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Meas_Type;
                            result.Value = "SINGLE";
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Verdict;
                            if (parser.MeasurmentEvaluate)
                            { result.Value = "PASS"; }
                            else { result.Value = "FAIL"; }
                            resultsets.Results.Add(result);

                            ParseRiso(parser.RISO500V, resultsets, false);
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Retest;
                            result.Value = parser.Retest;
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.DATETIME;
                            result.Value = parser.MeasurmentTime;
                            resultsets.Results.Add(result);
                        }
                        // ISUB, IDELTA and IT are checked independently of each other and of the
                        // tests above, so any combination of their blocks can follow.
                        if ((parser.ISUB != null) && parser.ISUB.IsOk)
                        {
                            Result result;

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.ISUB;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Meas_Type;
                            result.Value = "SINGLE";
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Verdict;
                            if (parser.MeasurmentEvaluate)
                            { result.Value = "PASS"; }
                            else { result.Value = "FAIL"; }
                            resultsets.Results.Add(result);

                            ParseIsub(parser.ISUB, resultsets);
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Retest;
                            result.Value = parser.Retest;
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.DATETIME;
                            result.Value = parser.MeasurmentTime;
                            resultsets.Results.Add(result);
                        }
                        if ((parser.IDELTA != null) && parser.IDELTA.IsOk)
                        {
                            Result result;

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.IDELTA;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Meas_Type;
                            result.Value = "SINGLE";
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Verdict;
                            if (parser.MeasurmentEvaluate)
                            { result.Value = "PASS"; }
                            else { result.Value = "FAIL"; }
                            resultsets.Results.Add(result);

                            ParseIdelta(parser.IDELTA, resultsets);
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Retest;
                            result.Value = parser.Retest;
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.DATETIME;
                            result.Value = parser.MeasurmentTime;
                            resultsets.Results.Add(result);
                        }
                        if ((parser.IT != null) && parser.IT.IsOk)
                        {
                            Result result;

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.IT;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Meas_Type;
                            result.Value = "SINGLE";
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Verdict;
                            if (parser.MeasurmentEvaluate)
                            { result.Value = "PASS"; }
                            else { result.Value = "FAIL"; }
                            resultsets.Results.Add(result);

                            ParseIT(parser.IT, resultsets);
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.Retest;
                            result.Value = parser.Retest;
                            resultsets.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.DATETIME;
                            result.Value = parser.MeasurmentTime;
                            resultsets.Results.Add(result);
                        }
                        break;
                    }
                // The CLI layout writes one head and then a fixed row sequence, with '---' for any
                // test that is missing or not OK. The row count therefore depends only on the
                // model, not on which tests ran.
                case ResultParser.TestType.CLI:
                    {
                        Result result;

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.CLI;
                        result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                        resultsets.Results.Add(result);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.Meas_Type;
                        // CLI and CLII are both labelled AUTO; only the head identifier tells them
                        // apart.
                        result.Value = "AUTO";
                        resultsets.Results.Add(result);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.Verdict;
                        if (parser.MeasurmentEvaluate)
                        { result.Value = "PASS"; }
                        else { result.Value = "FAIL"; }
                        resultsets.Results.Add(result);

                        // The return value is ignored because ParseRLN adds to resultsets in
                        // place.
                        ParseRLN(parser.Visual, resultsets);
                        // Only null decides this choice, not IsOk, so a present but not-OK 10 A
                        // object still wins and produces '---' rows. When RPE10A is null, the 200
                        // mA object is passed even if it is null as well; ParseRPE then writes
                        // '---' for value, limit and time but still writes the 200 mA label.
                        if (parser.RPE10A != null)
                        {
                            ParseRPE(parser.RPE10A, resultsets, true);
                        }
                        else
                        {
                            ParseRPE(parser.RPE1200MA, resultsets, false);
                        }
                        // The insulation test uses the same null-only selection.
                        if (parser.RISO250V != null)
                        {
                            ParseRiso(parser.RISO250V, resultsets, true);
                        }
                        else
                        {
                            ParseRiso(parser.RISO500V, resultsets, false);
                        }
                        // The two EasiPAT models get no ISUB rows at all in this layout. Every
                        // other model gets three ISUB rows, filled with '---' when ISUB is absent.
                        if ((model == Meter.MeterModel.EasiPAT10) || (model == Meter.MeterModel.EasiPAT2))
                        {
                            //do not set
                        }
                        else
                        {
                            ParseIsub(parser.ISUB, resultsets);
                        }
                        // IDELTA and IT rows are written only for these four models; any other
                        // model value skips both.
                        switch (model)
                        {
                            case Meter.MeterModel.PAT10:
                            case Meter.MeterModel.PAT2E:
                            case Meter.MeterModel.EasiPAT2:
                            case Meter.MeterModel.EasiPAT10:
                                ParseIdelta(parser.IDELTA, resultsets);
                                ParseIT(parser.IT, resultsets);
                                break;
                            default:
                                break;
                        }

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.Retest;
                        result.Value = parser.Retest;
                        resultsets.Results.Add(result);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.DATETIME;
                        result.Value = parser.MeasurmentTime;
                        resultsets.Results.Add(result);

                        break;
                    }
                // CLII repeats the CLI sequence without any RPE rows; the model rules for ISUB,
                // IDELTA and IT are the same as in CLI.
                case ResultParser.TestType.CLII:
                    {
                        Result result;

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.CLII;
                        result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                        resultsets.Results.Add(result);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.Meas_Type;
                        result.Value = "AUTO";
                        resultsets.Results.Add(result);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.Verdict;
                        if (parser.MeasurmentEvaluate)
                        { result.Value = "PASS"; }
                        else { result.Value = "FAIL"; }
                        resultsets.Results.Add(result);

                        // CLII rows start with RLN and go straight on to RISO.
                        ParseRLN(parser.Visual, resultsets);
                        if (parser.RISO250V != null)
                        {
                            ParseRiso(parser.RISO250V, resultsets, true);
                        }
                        else
                        {
                            ParseRiso(parser.RISO500V, resultsets, false);
                        }
                        if ((model == Meter.MeterModel.EasiPAT10) || (model == Meter.MeterModel.EasiPAT2))
                        {
                            //do not set
                        }
                        else
                        {
                            ParseIsub(parser.ISUB, resultsets);
                        }
                        switch (model)
                        {
                            case Meter.MeterModel.PAT10:
                            case Meter.MeterModel.PAT2E:
                            case Meter.MeterModel.EasiPAT2:
                            case Meter.MeterModel.EasiPAT10:
                                ParseIdelta(parser.IDELTA, resultsets);
                                ParseIT(parser.IT, resultsets);
                                break;
                            default:
                                break;
                        }

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.Retest;
                        result.Value = parser.Retest;
                        resultsets.Results.Add(result);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.DATETIME;
                        result.Value = parser.MeasurmentTime;
                        resultsets.Results.Add(result);

                        break;
                    }
                // The IEC layout writes RLN, RPE and RISO rows chosen as in CLI, then the IEC row,
                // and never ISUB, IDELTA or IT, whatever the model.
                case ResultParser.TestType.IEC:
                    {
                        Result result;

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.IEC;
                        result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                        resultsets.Results.Add(result);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.Meas_Type;
                        result.Value = "IEC";
                        resultsets.Results.Add(result);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.Verdict;
                        if (parser.MeasurmentEvaluate)
                        { result.Value = "PASS"; }
                        else { result.Value = "FAIL"; }
                        resultsets.Results.Add(result);

                        ParseRLN(parser.Visual, resultsets);
                        if (parser.RPE10A != null)
                        {
                            ParseRPE(parser.RPE10A, resultsets, true);
                        }
                        else
                        {
                            ParseRPE(parser.RPE1200MA, resultsets, false);
                        }
                        if (parser.RISO250V != null)
                        {
                            ParseRiso(parser.RISO250V, resultsets, true);
                        }
                        else
                        {
                            ParseRiso(parser.RISO500V, resultsets, false);
                        }
                        // ParseIEC writes the text the IEC object renders for itself, or '---'.
                        ParseIEC(parser.IEC, resultsets);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.Retest;
                        result.Value = parser.Retest;
                        resultsets.Results.Add(result);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.DATETIME;
                        result.Value = parser.MeasurmentTime;
                        resultsets.Results.Add(result);
                        break;
                    }
                // The PRCD layouts add IDELTA for the four listed models but never ISUB or IT.
                // Then come the IEC row and three rows for each RCD trip measurement in RCD10.
                case ResultParser.TestType.PRCD_10MA:
                    {
                        Result result;

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.PRCD;
                        result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                        resultsets.Results.Add(result);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.Meas_Type;
                        // Both PRCD heads use the PRCD identifier, so this label text is what
                        // separates the 10 mA and 30 mA layouts.
                        result.Value = "RCD 10 mA";
                        resultsets.Results.Add(result);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.Verdict;
                        if (parser.MeasurmentEvaluate)
                        { result.Value = "PASS"; }
                        else { result.Value = "FAIL"; }
                        resultsets.Results.Add(result);

                        ParseRLN(parser.Visual, resultsets);
                        if (parser.RPE10A != null)
                        {
                            ParseRPE(parser.RPE10A, resultsets, true);
                        }
                        else
                        {
                            ParseRPE(parser.RPE1200MA, resultsets, false);
                        }
                        if (parser.RISO250V != null)
                        {
                            ParseRiso(parser.RISO250V, resultsets, true);
                        }
                        else
                        {
                            ParseRiso(parser.RISO500V, resultsets, false);
                        }
                        // Only IDELTA depends on the model in the PRCD layouts.
                        switch (model)
                        {
                            case Meter.MeterModel.PAT10:
                            case Meter.MeterModel.PAT2E:
                            case Meter.MeterModel.EasiPAT2:
                            case Meter.MeterModel.EasiPAT10:
                                ParseIdelta(parser.IDELTA, resultsets);
                                break;
                            default:
                                break;
                        }
                        // In both PRCD layouts the IEC row comes before the RCD rows.
                        ParseIEC(parser.IEC, resultsets);
                        // RCD10 is read without a null check, so ResultParser must supply a list
                        // for this test type; an empty list adds no RCD rows.
                        for (int i = 0; i < parser.RCD10.Count; i++)
                        {
                            // Each trip measurement takes three consecutive identifier values
                            // starting at 918. For i = 0 the time, phase and multiplier rows use
                            // 918, 919 and 920; for i = 1 they use 921, 922 and 923. An index past
                            // the last defined enum member casts to a value whose ToString is a
                            // plain number, and that number is what the header lookup then
                            // receives.
                            MemoryStructure.ResultIdentificator time = (MemoryStructure.ResultIdentificator)(918 + i * 3);
                            MemoryStructure.ResultIdentificator phase = (MemoryStructure.ResultIdentificator)(919 + i * 3);
                            MemoryStructure.ResultIdentificator rcdx5 = (MemoryStructure.ResultIdentificator)(920 + i * 3);
                            ParseRCD(parser.RCD10[i], resultsets, time, phase, rcdx5);
                        }

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.Retest;
                        result.Value = parser.Retest;
                        resultsets.Results.Add(result);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.DATETIME;
                        result.Value = parser.MeasurmentTime;
                        resultsets.Results.Add(result);
                        break;
                    }
                // Same as the 10 mA layout except for the Meas_Type label and the list it reads,
                // RCD30.
                case ResultParser.TestType.PRCD_30MA:
                    {
                        Result result;

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.PRCD;
                        result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                        resultsets.Results.Add(result);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.Meas_Type;
                        result.Value = "RCD 30 mA";
                        resultsets.Results.Add(result);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.Verdict;
                        if (parser.MeasurmentEvaluate)
                        { result.Value = "PASS"; }
                        else { result.Value = "FAIL"; }
                        resultsets.Results.Add(result);

                        ParseRLN(parser.Visual, resultsets);
                        if (parser.RPE10A != null)
                        {
                            ParseRPE(parser.RPE10A, resultsets, true);
                        }
                        else
                        {
                            ParseRPE(parser.RPE1200MA, resultsets, false);
                        }
                        if (parser.RISO250V != null)
                        {
                            ParseRiso(parser.RISO250V, resultsets, true);
                        }
                        else
                        {
                            ParseRiso(parser.RISO500V, resultsets, false);
                        }
                        switch (model)
                        {
                            case Meter.MeterModel.PAT10:
                            case Meter.MeterModel.PAT2E:
                            case Meter.MeterModel.EasiPAT2:
                            case Meter.MeterModel.EasiPAT10:
                                ParseIdelta(parser.IDELTA, resultsets);
                                break;
                            default:
                                break;
                        }
                        ParseIEC(parser.IEC, resultsets);
                        // The 30 mA list maps to the same 918-based identifiers as the 10 mA list,
                        // so only the Meas_Type row tells the two kinds of RCD rows apart.
                        for (int i = 0; i < parser.RCD30.Count; i++)
                        {
                            MemoryStructure.ResultIdentificator time = (MemoryStructure.ResultIdentificator)(918 + i * 3);
                            MemoryStructure.ResultIdentificator phase = (MemoryStructure.ResultIdentificator)(919 + i * 3);
                            MemoryStructure.ResultIdentificator rcdx5 = (MemoryStructure.ResultIdentificator)(920 + i * 3);
                            ParseRCD(parser.RCD30[i], resultsets, time, phase, rcdx5);
                        }

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.Retest;
                        result.Value = parser.Retest;
                        resultsets.Results.Add(result);

                        result = new Result();
                        result.Identificator = MemoryStructure.ResultIdentificator.DATETIME;
                        result.Value = parser.MeasurmentTime;
                        resultsets.Results.Add(result);
                        break;
                    }
            }
            // Names are filled in only after all rows exist. Each row's enum name is looked up in
            // the "header" table, so renaming an enum member changes the key used here.
            XMLHandler = new MetersXmlHandler("header");
            for (int i = 0; i < resultsets.Results.Count; i++)
            {
                // Repeated identifiers get the same name, so rows such as the RLN head and the RLN
                // result share one display name.
                resultsets.Results[i].Name = XMLHandler.GetHeaderName(resultsets.Results[i].Identificator.ToString());
            }
            return resultsets;
        }

        /// <summary>
        /// All encoding lives in GenerateSettingsToSend; this method only constructs it and returns
        /// its DateToSend bytes.
        /// </summary>
        public byte[] GenerateByteToSend(byte[] date, ResultSet resultset, Meter.MeterModel model)
        {
            GenerateSettingsToSend to_send = new GenerateSettingsToSend(date, resultset, model);
            return to_send.DateToSend;
        }
        /// <summary>
        /// Differs from GenerateByteToSend only by passing true as the fourth constructor argument;
        /// what that flag changes is decided inside GenerateSettingsToSend.
        /// </summary>
        public byte[] MeterSettingsToSend(byte[] date, ResultSet resultset, Meter.MeterModel model)
        {
            GenerateSettingsToSend to_send = new GenerateSettingsToSend(date, resultset, model, true);
            return to_send.DateToSend;
        }

        /// <summary>
        /// Decodes a test-sequence frame made of 20 fixed 8-byte slots. For each filled slot, a
        /// TestParameter is built and the switch emits the test identifier, a TIME row and, for
        /// measurements that have a limit, a LIMIT row. Unlike ParseData, this method sets no
        /// display names.
        /// </summary>
        public ResultSet ParseSettings(byte[] data, Meter.MeterModel model)
        {
            ResultSet resultset = new ResultSet();
            List<Byte[]> datalist = new List<Byte[]>();
            // Slot i starts at byte 4 + 8i, so slot 0 covers bytes 4 to 11 and slot 19 covers
            // bytes 156 to 163. Data shorter than 164 bytes makes Array.Copy throw an
            // ArgumentException before any row is built.
            for (int i = 0; i < 20; i++)
            {
                // Each slot gets its own array, so TestParameter sees only those 8 bytes.
                Byte[] date = new Byte[8];
                Array.Copy(data, (4 + i * 8), date, 0, 8);
                datalist.Add(date);
            }
            foreach (Byte[] date_ in datalist)
            {
                // A zero first byte marks an empty slot, which is skipped, so empty slots may sit
                // anywhere among filled ones without leaving gaps in the output.
                if (date_[0] != 0)
                {
                    // TestParameter exposes the slot's Type, Time and Limit, which the cases below
                    // render.
                    TestParameter to_set = new TestParameter(date_);
                    Result result;
                    // Rows are appended in slot order, so the output follows the frame's sequence;
                    // the same test in two slots gives two row groups.
                    switch (to_set.Type)
                    {
                        case (TestParameter.MeasurmentType.RPE_200MA):
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.RPE_200mA;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
                            // TIME holds the raw Time value as text with no unit, unlike the " s"
                            // suffix the ParseData helpers add.
                            result.Value = to_set.Time.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
                            // A NaN limit becomes '---' in Value while ValueReal still receives
                            // the NaN, so numeric readers of ValueReal must test for it
                            // themselves.
                            if (!(Single.IsNaN(to_set.Limit)))
                            {
                                // RPE limits use the RpeLimit table for both test currents, so 200
                                // mA and 10 A slots share one limit scale.
                                NumericResultFormat f = Format(Ranges.RpeLimit, to_set.Limit);
                                result.Value = f.Value + " " + f.Unit;
                            }
                            else
                            {
                                result.Value = "---";
                            }
                            // ValueReal keeps the limit before Format scales it, so it differs
                            // from the displayed number whenever the chosen range has a
                            // Multiplicity other than 1.
                            result.ValueReal = to_set.Limit;
                            resultset.Results.Add(result);
                            break;
                        case (TestParameter.MeasurmentType.RPE_10A):
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.RPE_10A;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
                            result.Value = to_set.Time.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
                            if (!(Single.IsNaN(to_set.Limit)))
                            {
                                NumericResultFormat f = Format(Ranges.RpeLimit, to_set.Limit);
                                result.Value = f.Value + " " + f.Unit;
                            }
                            else
                            {
                                result.Value = "---";
                            }
                            result.ValueReal = to_set.Limit;
                            resultset.Results.Add(result);
                            break;
                        // Both insulation voltages share the RISOLimit table.
                        case (TestParameter.MeasurmentType.RISO_250V):
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.RISO_250V;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
                            result.Value = to_set.Time.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
                            if (!(Single.IsNaN(to_set.Limit)))
                            {
                                NumericResultFormat f = Format(Ranges.RISOLimit, to_set.Limit);
                                result.Value = f.Value + " " + f.Unit;
                            }
                            else
                            {
                                result.Value = "---";
                            }
                            result.ValueReal = to_set.Limit;
                            resultset.Results.Add(result);

                            break;
                        case (TestParameter.MeasurmentType.RISO_500V):
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.RISO_500V;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
                            result.Value = to_set.Time.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
                            if (!(Single.IsNaN(to_set.Limit)))
                            {
                                NumericResultFormat f = Format(Ranges.RISOLimit, to_set.Limit);
                                result.Value = f.Value + " " + f.Unit;
                            }
                            else
                            {
                                result.Value = "---";
                            }
                            result.ValueReal = to_set.Limit;
                            resultset.Results.Add(result);

                            break;
                        case (TestParameter.MeasurmentType.ISUB):
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.ISUB;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
                            result.Value = to_set.Time.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
                            if (!(Single.IsNaN(to_set.Limit)))
                            {
                                // The ISUB, IT and IDELTA limits use the same tables as their
                                // measured values do in ParseData.
                                NumericResultFormat f = Format(Ranges.ISUB, to_set.Limit);
                                result.Value = f.Value + " " + f.Unit;
                            }
                            else
                            {
                                result.Value = "---";
                            }
                            result.ValueReal = to_set.Limit;
                            resultset.Results.Add(result);
                            break;
                        case (TestParameter.MeasurmentType.IT):
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.IT;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
                            result.Value = to_set.Time.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
                            if (!(Single.IsNaN(to_set.Limit)))
                            {
                                NumericResultFormat f = Format(Ranges.IT, to_set.Limit);
                                result.Value = f.Value + " " + f.Unit;
                            }
                            else
                            {
                                result.Value = "---";
                            }
                            result.ValueReal = to_set.Limit;
                            resultset.Results.Add(result);
                            break;
                        case (TestParameter.MeasurmentType.IDELTA):
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.IDELTA;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
                            result.Value = to_set.Time.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
                            if (!(Single.IsNaN(to_set.Limit)))
                            {
                                NumericResultFormat f = Format(Ranges.IDELTA, to_set.Limit);
                                result.Value = f.Value + " " + f.Unit;
                            }
                            else
                            {
                                result.Value = "---";
                            }
                            result.ValueReal = to_set.Limit;
                            resultset.Results.Add(result);
                            break;
                        // Visual, IEC and PRCD slots carry no limit, so they produce only the
                        // identifier and TIME rows.
                        case (TestParameter.MeasurmentType.VISUAL):
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.VISUAL;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
                            result.Value = to_set.Time.ToString();
                            resultset.Results.Add(result);
                            break;
                        case (TestParameter.MeasurmentType.IEC):
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.IEC;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
                            result.Value = to_set.Time.ToString();
                            resultset.Results.Add(result);

                            break;
                        case (TestParameter.MeasurmentType.PRCD_10MA):
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.PRCD_10mA;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
                            result.Value = to_set.Time.ToString();
                            resultset.Results.Add(result);
                            break;
                        case (TestParameter.MeasurmentType.PRCD_30MA):
                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.PRCD_30mA;
                            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                            resultset.Results.Add(result);

                            result = new Result();
                            result.Identificator = MemoryStructure.ResultIdentificator.TIME;
                            result.Value = to_set.Time.ToString();
                            resultset.Results.Add(result);

                            break;
                        // Unknown types are skipped: continue moves on to the next slot without
                        // adding any row.
                        default: continue;
                    }
                }
            }
            return resultset;
        }


        /// <summary>
        /// Decodes the device configuration frame through MeterSettings and emits one row per
        /// setting, 23 rows in a fixed order. Each value is either rendered with ToString or copied
        /// as a string, and Names are left unset.
        /// </summary>
        public ResultSet ParseMeterSettings(byte[] date)
        {
            ResultSet resultset = new ResultSet();
            Result result;
            // MeterSettings does all the field decoding; the rows below only render its
            // properties.
            MeterSettings settings = new MeterSettings(date);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_AutoOFF;
            result.Value = settings.AutoOffTimeout.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_UN;
            result.Value = settings.Un.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_Lang;
            result.Value = settings.Lang;
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_Retest;
            result.Value = settings.Retest.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_printerSN;
            // The serial number is left-padded with zeros to at least four characters, so a value
            // printing as 42 becomes "0042". Longer numbers are kept whole, never truncated.
            string temp = settings.PrinterSN.ToString();
            while (temp.Length < 4)
            {
                temp = "0" + temp;
            }
            result.Value = temp;
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_PrinterUserName;
            result.Value = settings.PrinterUserName;
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_PirnterLine1;
            result.Value = settings.PrinterLine1;
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_PrinterLine2;
            result.Value = settings.PrinterLine2;
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_PrinterLine3;
            result.Value = settings.PrinterLine3;
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_PrinterExtra;
            result.Value = settings.PrinterExtraInfo;
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_Beep;
            result.Value = settings.BeepON.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_WiFi;
            result.Value = settings.WiFiON.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_AutoPrint;
            result.Value = settings.AutoPrint.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_PrinterOn;
            result.Value = settings.PrinterOn.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_PrinterFull;
            result.Value = settings.PrinterFull.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_Is50Hz;
            result.Value = settings.Is50HZ.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_RLN;
            result.Value = settings.RlnOn.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_AutoTest;
            result.Value = settings.AutoTestON.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_AutoZero;
            result.Value = settings.AutoZero.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_PRCDPositions30mA;
            result.Value = settings.PRCD_Position_30mA.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_IECINV;
            result.Value = settings.IEC_INV_Is_Fail.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_PrintBank;
            result.Value = settings.PrintBank.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Settings_MainsITOn;
            result.Value = settings.Mains_IT_ON.ToString();
            resultset.Results.Add(result);

            return resultset;
        }

        /// <summary>
        /// Always appends exactly three rows under the caller's identifiers: trip time, phase and
        /// multiplier. The time's range table is chosen from two flags: a 5x test uses the 30 mA or
        /// 10 mA table according to is30, and a 1x test uses RCDx1 regardless of current.
        /// </summary>
        public ResultSet ParseRCD(RCD value, ResultSet resultset, MemoryStructure.ResultIdentificator time, MemoryStructure.ResultIdentificator phase, MemoryStructure.ResultIdentificator rcdx5)
        {
            Result result;
            NumericResultFormat Num;
            result = new Result();
            result.Identificator = time;
            // The same null-or-not-OK test guards all three rows, so they are either all filled or
            // all '---'.
            if ((value != null) && value.IsOk)
            {
                NumericResultRangeFormat[] ranges = null;
                if (value.is5x)
                {
                    if (value.is30)
                    {
                        ranges = Ranges.RCD30mAx5;
                    }
                    else
                    {
                        ranges = Ranges.RCD10mAx5;
                    }
                }
                else
                {
                    ranges = Ranges.RCDx1;
                }
                // Format picks the entry of the chosen table that contains Time and scales the
                // value into that entry's unit.
                Num = Format(ranges, value.Time);
                result.Value = Num.Value + " " + Num.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = phase;
            if ((value != null) && value.IsOk)
            {
                // Phase is a two-way label, and the degree sign is written literally.
                if (value.isPhase180)
                {
                    result.Value = "180°";
                }
                else
                {
                    result.Value = "0°";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = rcdx5;
            if ((value != null) && value.IsOk)
            {
                if (value.is5x)
                {
                    result.Value = "5x";
                }
                else
                {
                    result.Value = "1x";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            return resultset;
        }


        /// <summary>
        /// Writes one RLN row: PASS or FAIL from IsPass when the visual test is present and OK,
        /// otherwise '---'. The caller's set is changed in place and also returned.
        /// </summary>
        public ResultSet ParseRLN(Visual value, ResultSet resultset)
        {
            Result result;
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RLN;
            if ((value != null) && value.IsOk)
            {
                if (value.IsPass)
                {
                    result.Value = "PASS";
                }
                else
                {
                    result.Value = "FAIL";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            return resultset;
        }
        /// <summary>
        /// Appends four rows: resistance, test current, limit and time. is10A picks the value table
        /// (Rpe10A or Rpe200mA) and the current label; the label is written even when value is
        /// null, and the limit always uses RpeLimit.
        /// </summary>
        public ResultSet ParseRPE(RPE value, ResultSet resultset, bool is10A)
        {
            NumericResultFormat Num;
            Result result;

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RPE;
            // The 10 A case is tried first; the next branch handles 200 mA with the same validity
            // test.
            if ((value != null) && value.IsOk && is10A)
            {
                Num = Format(Ranges.Rpe10A, value.Value);
                result.Value = Num.Value + " " + Num.Unit;
            }
            else if ((value != null) && value.IsOk)
            {
                // Rpe200mA applies to every valid reading that is not flagged as 10 A.
                Num = Format(Ranges.Rpe200mA, value.Value);
                result.Value = Num.Value + " " + Num.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RPE_IRPE;
            // The label depends only on the flag, so a missing measurement still shows which
            // current was selected.
            if (is10A)
            {
                result.Value = "10 A";
            }
            else
            {
                result.Value = "200 mA";
            }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RPE_LIMIT;
            NumericResultRangeFormat[] ranges = Ranges.RpeLimit;
            // Both branches format LimitA with the same table, so the current has no effect on the
            // limit text.
            if ((value != null) && value.IsOk && is10A)
            {
                Num = Format(ranges, value.LimitA);
                result.Value = Num.Value + " " + Num.Unit;
            }
            else if ((value != null) && value.IsOk)
            {
                Num = Format(ranges, value.LimitA);
                result.Value = Num.Value + " " + Num.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RPE_Time;
            if ((value != null) && value.IsOk)
            {
                // Time is printed with its default ToString and a " s" suffix, not through the
                // range tables.
                result.Value = value.Time.ToString() + " s";
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            return resultset;
        }

        /// <summary>
        /// Appends four rows: resistance, test voltage, limit and time. The value uses the RISO
        /// table and the limit uses RISOLimit, whatever the voltage; is250 only switches the
        /// voltage label between 250 V and 500 V.
        /// </summary>
        public ResultSet ParseRiso(RISO value, ResultSet resultset, bool is250)
        {
            NumericResultFormat Num;
            Result result;

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RISO;
            // Value and limit are formatted with different tables, RISO and RISOLimit, so their
            // units and scaling can differ.
            if ((value != null) && value.IsOk)
            {
                Num = Format(Ranges.RISO, value.Value);
                result.Value = Num.Value + " " + Num.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO;
            if (is250)
            {
                result.Value = "250 V";
            }
            else
            {
                result.Value = "500 V";
            }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMIT;
            NumericResultRangeFormat[] ranges = Ranges.RISOLimit;
            if ((value != null) && value.IsOk)
            {
                Num = Format(ranges, value.Limit);
                result.Value = Num.Value + " " + Num.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RISO_PAT_TIME;
            if ((value != null) && value.IsOk)
            {
                result.Value = value.Time.ToString() + " s";
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            return resultset;
        }

        /// <summary>
        /// Appends three rows: value, limit and time. Both the value and LimitA are formatted with
        /// the ISUB table, so they share units and scaling.
        /// </summary>
        public ResultSet ParseIsub(ISub value, ResultSet resultset)
        {
            NumericResultFormat Num;
            Result result;

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.ISUB;
            if ((value != null) && value.IsOk)
            {
                Num = Format(Ranges.ISUB, value.Value);
                result.Value = Num.Value + " " + Num.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.ISUB_LIMIT;
            NumericResultRangeFormat[] ranges = Ranges.ISUB;
            if ((value != null) && value.IsOk)
            {
                Num = Format(ranges, value.LimitA);
                result.Value = Num.Value + " " + Num.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.ISUB_Time;
            if ((value != null) && value.IsOk)
            {
                result.Value = value.Time.ToString() + " s";
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            return resultset;
        }

        /// <summary>
        /// Follows the same three-row pattern as ParseIsub, using the IDELTA table for both the
        /// value and the limit.
        /// </summary>
        public ResultSet ParseIdelta(IDelta value, ResultSet resultset)
        {
            NumericResultFormat Num;
            Result result;

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.IDELTA;
            if ((value != null) && value.IsOk)
            {
                Num = Format(Ranges.IDELTA, value.Value);
                result.Value = Num.Value + " " + Num.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.IDELTA_LIMIT;
            NumericResultRangeFormat[] ranges = Ranges.IDELTA;
            if ((value != null) && value.IsOk)
            {
                Num = Format(ranges, value.LimitA);
                result.Value = Num.Value + " " + Num.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.IDELTA_Time;
            if ((value != null) && value.IsOk)
            {
                result.Value = value.Time.ToString() + " s";
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            return resultset;
        }

        /// <summary>
        /// Follows the same three-row pattern as ParseIsub, using the IT table for both the value
        /// and the limit.
        /// </summary>
        public ResultSet ParseIT(IT value, ResultSet resultset)
        {
            NumericResultFormat Num;
            Result result;

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.IT;
            if ((value != null) && value.IsOk)
            {
                Num = Format(Ranges.IT, value.Value);
                result.Value = Num.Value + " " + Num.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.IT_LIMIT;
            NumericResultRangeFormat[] ranges = Ranges.IT;
            if ((value != null) && value.IsOk)
            {
                Num = Format(ranges, value.LimitA);
                result.Value = Num.Value + " " + Num.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.IT_Time;
            if ((value != null) && value.IsOk)
            {
                result.Value = value.Time.ToString() + " s";
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            return resultset;
        }

        /// <summary>
        /// Appends one IEC row holding the IEC object's resultToString text, or '---' when the
        /// object is missing or not OK.
        /// </summary>
        public ResultSet ParseIEC(IEC value, ResultSet resultset)
        {
            Result result;

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.IEC;
            if ((value != null) && value.IsOk)
            {
                result.Value = value.resultToString;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            return resultset;
        }

        /// <summary>
        /// Finds the first range whose half-open interval [MinValue, MaxValue) contains the
        /// reading, divides the reading by that range's Multiplicity and prints it with Resolution
        /// decimals. Readings outside every range are clamped to the nearest end of the table, and
        /// NaN or infinity becomes '---'. The third constructor argument records the divisor: the
        /// range's Multiplicity when in range, 1 when clamped and 0 for '---'.
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            // This check comes first because NaN fails every comparison below and would otherwise
            // fall into the above-maximum branch; positive infinity would land there too.
            if (Single.IsInfinity(value) || Single.IsNaN(value))
            {
                // The 0 multiplicity marks that no range was applied.
                return new NumericResultFormat("---", "", 0);
            }
            int index;
            // ranges must hold at least one entry, or this line throws. The first entry's minimum
            // is the only lower bound used for clamping.
            float minimum = ranges[0].MinValue;
            // The scan stops at the first match, so with overlapping ranges the earlier one wins.
            // A value equal to a range's MaxValue is not in that range and can only match a later
            // one.
            for (index = 0; index < ranges.Length; ++index)
            {
                if ((ranges[index].MinValue <= value) && (value < ranges[index].MaxValue))
                {
                    break;
                }
            }
            // A fresh en-US culture is built on each call, with '.' as the decimal separator and
            // no group separator. With one decimal, 1234.5 therefore prints as "1234.5" rather
            // than "1,234.5", whatever the machine's culture.
            CultureInfo inf = new CultureInfo("en-US");
            inf.NumberFormat.NumberDecimalSeparator = ".";
            inf.NumberFormat.NumberGroupSeparator = "";
            // index equals Length only when the loop ended without a match.
            if (index == ranges.Length)
            {
                // Below the first range, the text is the first range's minimum in display units,
                // minus half of its last digit. For example, with Resolution 2, half is 0.5 / 100
                // = 0.005, so a MinValue of 1 with Multiplicity 1 gives 0.995 before formatting.
                if (value < minimum)
                {
                    NumericResultRangeFormat r = ranges[0];
                    // half is half a unit in the last printed digit: Resolution 0 gives 0.5 and
                    // Resolution 3 gives 0.0005.
                    float half = 0.5f / (float)(Math.Pow(10.0, r.Resolution));
                    float converted = r.MinValue / r.Multiplicity - half;
                    return new NumericResultFormat(converted.ToString("N" + r.Resolution.ToString(), inf), r.Unit, 1);
                }
                else
                {
                    // This branch takes any unmatched value that is not below the first minimum.
                    // The text is '>' followed by the last range's maximum in display units, minus
                    // half a last digit. For example, with Resolution 1 and Multiplicity 1000, a
                    // MaxValue of 2000 gives 2 - 0.05 = 1.95 before formatting to one decimal.
                    NumericResultRangeFormat r = ranges[ranges.Length - 1];
                    float half = 0.5f / (float)(Math.Pow(10.0, r.Resolution));
                    String align = ">";
                    float converted = r.MaxValue / r.Multiplicity - half;
                    return new NumericResultFormat(align + converted.ToString("N" + r.Resolution.ToString(), inf), r.Unit, 1);
                }
            }
            else
            {
                // In range, the value is scaled into the range's unit. For example, 1500 with
                // Multiplicity 1000 and Resolution 2 becomes 1.5, printed as "1.50" with that
                // range's Unit.
                value /= ranges[index].Multiplicity;
                return new NumericResultFormat(value.ToString("N" + ranges[index].Resolution.ToString(), inf), ranges[index].Unit, ranges[index].Multiplicity);
            }
        }
    }
}
