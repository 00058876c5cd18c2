/*
 * Turns raw byte frames read from an MPI-530 meter into ResultSet lists of labelled text rows.
 * ParseVersionFrame checks an identification reply. ParseData cuts a measurement frame into
 * fixed-size blocks, builds a decoder object for each block and passes it to a Generate* method
 * that appends rows. ParseHeader, ParseLogger and ParseSnapshot wrap a Logger record and then look
 * up a display name for every row. Every numeric value passes through Format, FormatLUX or
 * FormatPlusMinus, which pick a scaling range and return value and unit text; "---" stands in for
 * absent readings. ParseData sets the _model and _isBarcode fields, which the Generate* methods
 * read later in the same call.
 */
using System;
using System.Text;
using System.Collections.Generic;
using NorveLor.Meters.MPI.MPI530;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    /// <summary>
    /// Keeps no parsed data between calls. Its only state is the model and the barcode flag from
    /// the latest ParseData call. Every Parse* method builds fresh ResultSets, but ParseData
    /// appends them to the list the caller hands in rather than starting a new one.
    /// </summary>
    internal class MPI530Parser
    {
        /// <summary>
        /// Layout of one 525-byte half of a stored-measurement frame: block i starts at offset[i]
        /// and is Meas_Lenght[i] bytes long. Each offset is the previous offset plus the previous
        /// length, e.g. 149 + 215 = 364, and the last block ends at 512 + 13 = 525, the size of
        /// halfdata in ParseData. Block 0 is the description text. Blocks 1 to 8 feed the decoders
        /// in the order of the switch in ParseHalf, so both arrays must keep nine entries in that
        /// order.
        /// </summary>
        private int[]
            Meas_Lenght = { 38, 37, 37, 37, 215, 32, 95, 21, 13 },
            offset = { 0, 38, 75, 112, 149, 364, 396, 491, 512 };

        /// <summary>
        /// The same nine-block layout for a barcode frame, which is parsed whole rather than in
        /// halves. Every block after the first is 65 bytes longer than its counterpart in the table
        /// above (102 against 37, 280 against 215). The offsets again chain: 344 + 280 = 624, and
        /// the last block ends at 967 + 78 = 1045. The blocks therefore cover bytes 0 to 1044 and
        /// stay clear of the marker word at 1052 that ParseData tests.
        /// </summary>
        private int[]
            MeasLenghtBarcode = { 38, 102, 102, 102, 280, 97, 160, 86, 78 },
            offsetBarcode = { 0, 38, 140, 242, 344, 624, 721, 881, 967 };
        
        
        /// <summary>
        /// Model passed to the latest ParseData call. GenerateRCD compares it with MPI530IT to
        /// decide whether the mains-kind row appears and whether the UL, UB and RE rows are
        /// blanked. Until ParseData runs it holds the value from the constructor.
        /// </summary>
        Meter.MeterModel _model = new Meter.MeterModel();

        /// <summary>
        /// Set by ParseData before any block is decoded: true for the barcode frame layout. Every
        /// Generate* method for a single measurement reads it to decide whether to add a BARCODE
        /// row just before its time row. It must therefore be assigned before ParseOnePoints or
        /// ParseHalf runs.
        /// </summary>
        bool _isBarcode = false;

        /// <summary>
        /// Accepts an identification reply only if it has at least 14 bytes, starts with "MPI530"
        /// and does not contain "MPI530-IT"; any other reply yields null. ASCII decoding gives one
        /// character per byte, so the length check also keeps both Substring calls in bounds. For a
        /// reply reading "MPI530 1.05 ..." the name becomes "MPI530" and the version "1.05":
        /// characters 7 to 10, skipping index 6.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if(data.Length<14)
            {
                return null;
            }
            MeterBasicInformation result = new MeterBasicInformation();
            string check = Encoding.ASCII.GetString(data);
            // The whole decoded reply, trailing bytes included, is logged before any check, so
            // rejected replies also reach the log.
            Program_Log.LogError("Search: " + check.ToString()+": MPI-530");
            if (check.Substring(0,6) != "MPI530")
                return null;
            // The six-character prefix test alone would also accept the IT variant, so this second
            // test returns null for those replies.
            if (check.Contains("MPI530-IT"))
                return null;
            // Disc is fixed to "AB" for every accepted reply; nothing read from the frame sets it.
            result.Disc = "AB";
            result.MeterName = check.Substring(0, 6);
            result.SoftwareVersion = check.Substring(7, 4);
            return result;
        }
        
        /// <summary>
        /// Decodes one measurement frame and appends zero, one or two ResultSets to resultset,
        /// which is also returned. The 16-bit word at byte offset 1052, read by BitConverter in
        /// machine byte order, selects the layout. The first marker value means two 525-byte
        /// halves, each parsed only if its flag is set; the second means one barcode record. Any
        /// other value adds nothing. The frame must be at least 1054 bytes long or the read throws.
        /// The half flags play no part for barcode frames.
        /// </summary>
        public List<ResultSet> ParseData(byte[] data, List<ResultSet> resultset, bool FirstHalf, bool SecondHalf, Meter.MeterModel model)
        {
            // Logs a marker line and then the raw frame bytes on every call, before the marker
            // word is examined.
            Program_Log.LogError("Parse:");
            Program_Log.LogError(data, "");
            // Stored here for GenerateRCD, which is reached later in this same call through
            // ParseHalf or ParseOnePoints.
            _model = model;
            //szybkie rozróżnienie czy to pomiar skanowany czy wcześniej zapamiętany.
            if (BitConverter.ToUInt16(data, 1052) == 36864)
            {
                // Cleared here because the field keeps its value from the previous call. Without
                // this, a stored frame parsed after a barcode frame would get BARCODE rows.
                _isBarcode = false;
                byte[] halfdata;
                if (FirstHalf)
                {
                    // Bytes 0 to 524 form the first half, matching the 525-byte span covered by
                    // the offset table.
                    halfdata = new byte[525];
                    Array.Copy(data, 0, halfdata, 0, 525);
                    resultset.Add(ParseHalf(halfdata));
                }
                if (SecondHalf)
                {
                    halfdata = new byte[525];
                    // The second half starts at 526, so bytes 526 to 1050 are copied and byte 525
                    // goes into neither half.
                    Array.Copy(data, 526, halfdata, 0, 525);
                    resultset.Add(ParseHalf(halfdata));
                }
            }
            if (BitConverter.ToUInt16(data, 1052) == 45056)
            {
                // Barcode frames use the wider block table. The whole frame is passed on, and
                // ParseOnePoints reads only its first 1045 bytes.
                _isBarcode = true;
                resultset.Add(ParseOnePoints(data));
            }
            // The returned list is the same object that was passed in, now with the new sets at
            // its end: first half before second half.
            return resultset;
        }

        /// <summary>
        /// Parses one barcode-layout frame into a single ResultSet. It first cuts the frame into
        /// nine blocks using offsetBarcode and MeasLenghtBarcode, then walks them in order. Block 0
        /// becomes a DESCRIPTION row. Each of blocks 1 to 8 is decoded by its own type and expanded
        /// into rows by the matching Generate* method. A block whose first four bytes read as a NaN
        /// float counts as empty and adds no rows, so the set holds only the measurements present.
        /// </summary>
        private ResultSet ParseOnePoints(byte[] data)
        {
            StringConventer convent = new StringConventer();
            List<byte[]> _data = new List<byte[]>();

            // Array.Copy throws if the frame is shorter than 1045 bytes, the end of the last
            // block.
            for (int i = 0; i < MeasLenghtBarcode.Length; i++)
            {
                byte[] MeasData = new byte[MeasLenghtBarcode[i]];
                Array.Copy(data, offsetBarcode[i], MeasData, 0, MeasLenghtBarcode[i]);
                _data.Add(MeasData);
            }
            // All nine blocks add their rows to this one set, in block order, so the row order
            // follows the block table.
            ResultSet measurement = new ResultSet();
            for (int i = 0; i < _data.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        // The description row is always added, even when every other block is
                        // empty. Its text comes from StringConventer applied to the 38 raw bytes,
                        // the same size in both layouts.
                        Result _inner_result = new Result();
                        _inner_result.Identificator = MemoryStructure.ResultIdentificator.DESCRIPTION;
                        _inner_result.Value = new string(convent.GetChars(_data[0]));
                        measurement.Results.Add(_inner_result);
                        break;
                    case 1:
                        // An empty block is recognised by its leading 4-byte float being NaN. Here
                        // continue moves to the next block just as break would, because nothing
                        // follows the switch in the loop body.
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            ZLL_LN zll_ln_data = new ZLL_LN(_data[i]);
                            // Each Generate* method appends to the ResultSet it receives and
                            // returns that same object, so this reassignment keeps measurement
                            // pointing at one growing set.
                            measurement = GenerateZLL_LN(zll_ln_data, measurement);
                        }
                        break;
                    case 2:
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            // Block 2 (offset 140, 102 bytes) is decoded through ZLPE; only the
                            // fixed block order ties each index to a decoder type.
                            ZLPE zlpe_data = new ZLPE(_data[i]);
                            measurement = GenerateZLPE(zlpe_data, measurement);
                        }
                        break;
                    case 3:
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            // Block 3 goes through ZLPERCD, which GenerateZLPERCD lays out with
                            // its own impedance range tables.
                            ZLPERCD zlpercd_data = new ZLPERCD(_data[i]);
                            measurement = GenerateZLPERCD(zlpercd_data, measurement);
                        }
                        break;
                    case 4:
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            // Block 4 is the largest (280 bytes). The RCD object built from it
                            // carries the waveform lists that GenerateRCD expands through
                            // Generate_RCD_Shape.
                            RCD rcd_data = new RCD(_data[i]);
                            measurement = GenerateRCD(rcd_data, measurement);
                        }
                        break;
                    case 5:
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            // Block 5 feeds GenerateRe, which branches again on the RE variant
                            // stored inside the block.
                            RE re_data = new RE(_data[i]);
                            measurement = GenerateRe(re_data, measurement);
                        }
                        break;
                    case 6:
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            // Block 6 feeds GenerateRISO; the variant stored in the block decides
                            // how many wire-pair groups follow.
                            RISO riso_data = new RISO(_data[i]);
                            measurement = GenerateRISO(riso_data, measurement);
                        }
                        break;
                    case 7:
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            // Block 7 produces the RCONT rows and block 8 below the LUX rows; both
                            // blocks are the last two in the table.
                            RCONT rcont_data = new RCONT(_data[i]);
                            measurement = GenerateRCONT(rcont_data, measurement);
                        }
                        break;
                    case 8:
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            LUX lux_data = new LUX(_data[i]);
                            measurement = GenerateLUX(lux_data, measurement);
                        }
                        break;
                }
            }
            return measurement;
        }

        /// <summary>
        /// Funkcja ogarnia 1/2 danych do rozbicia, (operuje na wszystkim poza naglowkiem logera)
        /// </summary>
        /// <param name="data">Ramka danych</param>
        /// <returns></returns>
        private ResultSet ParseHalf(byte[] data)
        {
            // Same two passes as ParseOnePoints, but over the narrower stored layout defined by
            // offset and Meas_Lenght.
            StringConventer convent = new StringConventer();
            List<byte[]> _data = new List<byte[]>();
            
            // Array.Copy would throw on input shorter than 525 bytes. ParseData always passes
            // exactly 525, the end of the last block.
            for(int i=0;i<Meas_Lenght.Length;i++)
            {
                byte[] MeasData = new byte[Meas_Lenght[i]];
                Array.Copy(data, offset[i], MeasData, 0, Meas_Lenght[i]);
                _data.Add(MeasData);
            }
            // One ResultSet per half. The caller adds it to the shared list, so a frame with both
            // halves gives two sets, first half first.
            ResultSet measurement = new ResultSet();
            // The switch below matches ParseOnePoints case for case; only the block sizes differ.
            // A change to one block's decoder mapping has to be made in both places.
            for(int i=0;i<_data.Count;i++)
            {
                switch (i)
                {
                    case 0:
                        Result _inner_result = new Result();
                        _inner_result.Identificator = MemoryStructure.ResultIdentificator.DESCRIPTION;
                        _inner_result.Value = new string(convent.GetChars(_data[0]));
                        measurement.Results.Add(_inner_result);
                        break;
                    case 1:
                        // As in ParseOnePoints, a NaN leading float marks an unused slot. A half
                        // that holds only an RCONT result therefore yields just the description
                        // and the RCONT rows.
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            ZLL_LN zll_ln_data = new ZLL_LN(_data[i]);
                            measurement = GenerateZLL_LN(zll_ln_data, measurement);
                        }
                        break;
                    case 2:
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            ZLPE zlpe_data = new ZLPE(_data[i]);
                            measurement = GenerateZLPE(zlpe_data, measurement);
                        }
                        break;
                    case 3:
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            ZLPERCD zlpercd_data = new ZLPERCD(_data[i]);
                            measurement = GenerateZLPERCD(zlpercd_data, measurement);
                        }
                        break;
                    case 4:
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            RCD rcd_data = new RCD(_data[i]);
                            measurement = GenerateRCD(rcd_data, measurement);
                        }
                        break;
                    case 5:
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            RE re_data = new RE(_data[i]);
                            measurement = GenerateRe(re_data, measurement);
                        }
                        break;
                    case 6:
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            RISO riso_data = new RISO(_data[i]);
                            measurement = GenerateRISO(riso_data, measurement);
                        }
                        break;
                    case 7:
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            RCONT rcont_data = new RCONT(_data[i]);
                            measurement = GenerateRCONT(rcont_data, measurement);
                        }
                        break;
                    case 8:
                        if (float.IsNaN(BitConverter.ToSingle(_data[i], 0)))
                        {
                            continue;
                        }
                        else
                        {
                            LUX lux_data = new LUX(_data[i]);
                            measurement = GenerateLUX(lux_data, measurement);
                        }
                        break;
                }
            }
            return measurement;
        }

        /// <summary>
        /// Builds the header summary of a logger record. GenerateFunctionHeader adds the statistic
        /// rows; then each row's Name is looked up from the "header" XML set using the text form of
        /// its Identificator. The lookup runs after all rows exist, so a row added after this loop
        /// would not get a name from it.
        /// </summary>
        public ResultSet ParseHeader(byte[] data)
        {
            // The header path uses only the Logger's statistics, clamp type and two date fields;
            // the harmonic and sample lists are not read.
            Logger _data = new Logger(data);
            ResultSet measurement = new ResultSet();
            measurement = GenerateFunctionHeader(_data, measurement);
            // The lookup key is the enum member's name, so renaming a ResultIdentificator member
            // changes which XML entry it finds.
            MetersXmlHandler p = new MetersXmlHandler("header");
            for (int i = 0; i < measurement.Results.Count; i++)
            {
                measurement.Results[i].Name = p.GetHeaderName(measurement.Results[i].Identificator.ToString());
            }
            return measurement;
        }

        /// <summary>
        /// Parsowanie Archiwum (Logger)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public ResultSet ParseLogger(byte[] data)
        {
            // Logs the received length before the Logger is built from the bytes.
            Program_Log.LogError("Read Logger: Data Lenght = " + data.Length.ToString());
            Logger _data = new Logger(data);
            ResultSet measurement = new ResultSet();
            // The first row pairs ShowAlways with the text "function", the name of that enum
            // member. The first row of every group in this class carries the same text, with its
            // Identificator naming the group.
            Result _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ShowAlways;
            _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            measurement.Results.Add(_inner_result);
            _inner_result = new Result();

            // The logger time row uses ShowAlways_TimeSample, a different member from the
            // snapshot's ShowAlways_TIME_SAMPLE, so the two are named by separate XML entries.
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ShowAlways_TimeSample;

            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);

            // The sample time is the start plus the span DateEnd − DateStart, which comes to
            // DateEnd, counted in seconds after the Unix epoch. The DateTime has unspecified kind,
            // and ToString uses the current culture, so the text varies with machine settings.
            dt = dt.AddSeconds(Convert.ToDouble((_data.DateStart + (_data.DateEnd-_data.DateStart))));

            _inner_result.Value = dt.ToString();
            measurement.Results.Add(_inner_result);
            // The call order fixes the row order: summary values, then voltage harmonics, current
            // harmonics, voltage samples and current samples. GenerateFunctionLogger reads UH[0]
            // and IH[0], so both harmonic lists must hold at least one value.
            measurement = GenerateFunctionLogger(_data, measurement);
            // false selects voltage range tables for the UH list. The call for IH below passes
            // true, so the tables follow the clamp type.
            measurement = GenerateHarmonic(_data.UH, measurement, _data.clampstype, MemoryStructure.ResultIdentificator.LOGGERUHARM_UHARM1, MemoryStructure.ResultIdentificator.LOGGERUHARM, false);
            measurement = GenerateHarmonic(_data.IH, measurement, _data.clampstype, MemoryStructure.ResultIdentificator.LOGGERIHARM_IHARM1, MemoryStructure.ResultIdentificator.LOGGERIHARM, true);
            // LOGGER_U and LOGGER_I serve both as rows in GenerateFunctionLogger and as headers of
            // the sample groups here. Each appears twice in the set, and both copies get the same
            // looked-up name.
            measurement = GenerateOscylo(_data.U0, measurement, MemoryStructure.ResultIdentificator.LOGGER_U0_1, MemoryStructure.ResultIdentificator.LOGGER_U);
            measurement = GenerateOscylo(_data.I0, measurement, MemoryStructure.ResultIdentificator.LOGGER_I0_1, MemoryStructure.ResultIdentificator.LOGGER_I);
            // Names are filled in one pass at the end; rows with equal Identificators receive
            // equal names.
            MetersXmlHandler p = new MetersXmlHandler("header");
            for (int i = 0; i < measurement.Results.Count; i++)
            {
                measurement.Results[i].Name = p.GetHeaderName(measurement.Results[i].Identificator.ToString());
            }
            return measurement;
        }

        /// <summary>
        /// Parsowanie Snapshot
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public ResultSet ParseSnapshot(byte[] data)
        {
            // Produces the same row sequence as ParseLogger except for the time row: a snapshot
            // uses ShowAlways_TIME_SAMPLE and stamps it with DateStart alone.
            Program_Log.LogError("Read Snapshot: Data Lenght = " + data.Length.ToString());
            Logger _data = new Logger(data);
            ResultSet measurement = new ResultSet();
            Result _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ShowAlways;
            _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            measurement.Results.Add(_inner_result);
            _inner_result = new Result();

            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ShowAlways_TIME_SAMPLE;

            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            uint DateMode = _data.DateStart;

            // DateMode is an unsigned 32-bit second count, so the result cannot pass DateTime's
            // upper limit: the largest value lands a little over 136 years after the epoch.
            dt = dt.AddSeconds(Convert.ToDouble(DateMode));

            _inner_result.Value = dt.ToString();
            measurement.Results.Add(_inner_result);
            // From this call on, the rows match ParseLogger exactly, including the duplicate
            // LOGGER_U and LOGGER_I identificators.
            measurement = GenerateFunctionLogger(_data, measurement);                       
            measurement = GenerateHarmonic(_data.UH, measurement, _data.clampstype, MemoryStructure.ResultIdentificator.LOGGERUHARM_UHARM1, MemoryStructure.ResultIdentificator.LOGGERUHARM, false);
            measurement = GenerateHarmonic(_data.IH, measurement, _data.clampstype, MemoryStructure.ResultIdentificator.LOGGERIHARM_IHARM1, MemoryStructure.ResultIdentificator.LOGGERIHARM, true);
            measurement = GenerateOscylo(_data.U0, measurement, MemoryStructure.ResultIdentificator.LOGGER_U0_1, MemoryStructure.ResultIdentificator.LOGGER_U);
            measurement = GenerateOscylo(_data.I0, measurement, MemoryStructure.ResultIdentificator.LOGGER_I0_1, MemoryStructure.ResultIdentificator.LOGGER_I);

            MetersXmlHandler p = new MetersXmlHandler("header");
            for (int i = 0; i < measurement.Results.Count; i++)
            {
                measurement.Results[i].Name = p.GetHeaderName(measurement.Results[i].Identificator.ToString());
            }

            return measurement;
        }

        /// <summary>
        /// Appends a group header row, then one row per sample whose Identificator is start + i.
        /// The enum must define data.Count consecutive values beginning at start; otherwise the
        /// cast yields unnamed numeric values. For example, with start LOGGER_U0_1 the third sample
        /// gets LOGGER_U0_1 + 2. Samples are written as plain float text in the current culture,
        /// with no range scaling, unit or NaN handling.
        /// </summary>
        private ResultSet GenerateOscylo(List<float> data, ResultSet resultset, MemoryStructure.ResultIdentificator start, MemoryStructure.ResultIdentificator function)
        {
            Result _inner_result;
            _inner_result = new Result();
            _inner_result.Identificator = function;
            // The header row's Identificator is the function argument, and its Value is the shared
            // "function" marker text.
            _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(_inner_result);

            for (int i = 0; i < data.Count; i++)
            {
                _inner_result = new Result();
                _inner_result.Identificator = (MemoryStructure.ResultIdentificator)((int)start + i);
                _inner_result.Value = data[i].ToString();
                resultset.Results.Add(_inner_result);
            }
            return resultset;
        }




        /// <summary>
        /// Appends a header row and one row per harmonic, numbered from start like the sample rows.
        /// Voltage harmonics use LoggerVoltageRanges. Current harmonics pick a table by clamp type:
        /// C3, C6, or F1 with the shared F123 table; any other clamp type gives "---" because no
        /// table applies. NaN and under-range (UFL) readings also show "---", while values above
        /// the last range keep Format's "&gt;" text.
        /// </summary>
        private ResultSet GenerateHarmonic(List<float> data, ResultSet resultset, Logger.ClampsType clamps, MemoryStructure.ResultIdentificator start, MemoryStructure.ResultIdentificator function, bool Iharm)
        {
            Result _inner_result;
            _inner_result = new Result();
            _inner_result.Identificator = function;
            _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(_inner_result);
            NumericResultFormat format;
            // A row is added for every entry, NaN included, so the number of harmonic rows always
            // equals data.Count and the numbering stays aligned.
            for (int i = 0; i < data.Count; i++)
            {
                _inner_result = new Result();
                _inner_result.Identificator = (MemoryStructure.ResultIdentificator)((int)start + i);
                // NaN is tested before Format even though Format would return "error" for it,
                // because only "UFL" is filtered afterwards.
                if (!float.IsNaN(data[i]))
                {
                    if (Iharm)
                    {
                        switch (clamps)
                        {
                            case Logger.ClampsType.C3:
                                // Each clamp type has its own current table. Under-range readings
                                // become "---", and over-range ones show Format's ">" bound with
                                // the table's unit.
                                format = Format(Ranges.LoggerI_ClampsC3_Ranges, data[i]);
                                if (format.Value != "UFL")
                                    _inner_result.Value = format.Value + " " + format.Unit;
                                else
                                    _inner_result.Value = "---";
                                break;
                            case Logger.ClampsType.C6:
                                format = Format(Ranges.LoggerI_ClampsC6_Ranges, data[i]);
                                if (format.Value != "UFL")
                                    _inner_result.Value = format.Value + " " + format.Unit;
                                else
                                    _inner_result.Value = "---";
                                break;
                            case Logger.ClampsType.F1:
                                format = Format(Ranges.LoggerI_ClampsF123_Ranges, data[i]);
                                if (format.Value != "UFL")
                                    _inner_result.Value = format.Value + " " + format.Unit;
                                else
                                    _inner_result.Value = "---";
                                break;
                            default:
                                // Clamp types other than C3, C6 and F1 have no current table, so
                                // the value is not shown even when it is a valid number.
                                _inner_result.Value = "---";
                                break;
                        }
                    }
                    else
                    {
                        // Voltage harmonics use one table for every clamp type.
                        format = Format(Ranges.LoggerVoltageRanges, data[i]);
                        if (format.Value != "UFL")
                            _inner_result.Value = format.Value + " " + format.Unit;
                        else
                            _inner_result.Value = "---";
                    }
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
            }
            return resultset;
        }

        /// <summary>
        /// Adds the live rows of a logger record after a LOGGER header: U, I, P, Q1, S, SN,
        /// frequency, cos φ, PF, THDU and THDI. Some rows come straight from stored fields, and
        /// others are derived. The S row is U·I. Q1 and SN use the product of the first voltage and
        /// current harmonics. THD is computed from the harmonic lists. A NaN input gives "---" in
        /// every row.
        /// </summary>
        private ResultSet GenerateFunctionLogger(Logger data, ResultSet resultset)
        {
            NumericResultFormat format;
            Result _inner_result;
            // S is the product of the first entries of UH and IH, numbered as harmonic 1 in the
            // LOGGERUHARM rows, and it feeds Q1 and SN. Indexing [0] throws on an empty list.
            float S = data.UH[0] * data.IH[0];
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LOGGER;
            _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_U;
            // U uses the same voltage table as the voltage harmonics, so the summary and the
            // harmonic rows scale alike.
            if (!float.IsNaN(data.U))
            {
                format = Format(Ranges.LoggerVoltageRanges, data.U);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_I;
            if (!float.IsNaN(data.I))
            {
                // The current table depends on the clamp type recorded with the data. An
                // unrecognised clamp type shows "---" because no table applies.
                switch (data.clampstype)
                {
                    case Logger.ClampsType.C3:
                        format = Format(Ranges.LoggerI_ClampsC3_Ranges, data.I);
                        _inner_result.Value = format.Value + " " + format.Unit;
                        break;
                    case Logger.ClampsType.C6:
                        format = Format(Ranges.LoggerI_ClampsC6_Ranges, data.I);
                        _inner_result.Value = format.Value + " " + format.Unit;
                        break;
                    case Logger.ClampsType.F1:
                        format = Format(Ranges.LoggerI_ClampsF123_Ranges, data.I);
                        _inner_result.Value = format.Value + " " + format.Unit;
                        break;
                    default:
                        _inner_result.Value = "---";
                        break;
                }
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_P;
            if (!float.IsNaN(data.P))
            {
                // P can be negative, so FormatPlusMinus formats its magnitude and then restores
                // the sign.
                format = FormatPlusMinus(Ranges.LoggerPRanges, data.P);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_Q1;
            // Q1 = S·sin(FI), with FI in radians because Math.Sin takes radians. For example, S =
            // 230 × 10 = 2300 and FI = 0.5236 give Q1 ≈ 2300 × 0.5 = 1150. A negative FI gives a
            // negative Q1, hence FormatPlusMinus.
            float Q = (S * (float)Math.Sin(data.FI));
            if (!float.IsNaN(Q))
            {
                format = FormatPlusMinus(Ranges.LoggerQ1Ranges, Q);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_S;
            float s1 = (data.U * data.I);
            if (!float.IsNaN(s1))
            {
                format = Format(Ranges.LoggerSSNRanges, s1);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_SN;

            float p = data.U * data.I;
            float SN = (float)Math.Sqrt((p * p) - (S * S));
            // Format runs before the NaN test. For NaN it returns "error", but that result goes
            // unused because the NaN branch writes "---".
            format = Format(Ranges.LoggerSSNRanges, SN);
            if (!float.IsNaN(SN))
            {
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_FREQUENCY;
            // Frequency has its own table and is always non-negative here, so plain Format is
            // enough.
            if (!float.IsNaN(data.F))
            {

                format = Format(Ranges.LoggerFrequencyRanges, data.F);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_COS_FI;
            // cos φ comes from the stored FI angle. It lies in −1..1 and can be negative, hence
            // FormatPlusMinus.
            float COSfi = (float)Math.Cos(data.FI);
            if (!float.IsNaN(COSfi))
            {
                format = FormatPlusMinus(Ranges.LoggercosfiRanges, COSfi);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_PF;
            float test = (data.P / (data.U * data.I));
            if (!float.IsNaN(test) && !float.IsInfinity(test))
            {
                format = FormatPlusMinus(Ranges.LoggerPFRanges, test);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_THDU;
            // THD of the voltage harmonics via CalculateTHD, with no separate NaN test. A NaN
            // result makes Format return "error", which the condition below turns into "---". An
            // Infinity result (first harmonic 0, later ones not) becomes Format's ">" over-range
            // text.
            float THDU = CalculateTHD(data.UH.ToArray());
            format = Format(Ranges.LoggerTHDRanges, THDU);
            if (format.Value != "UFL" && format.Value != "error")
                _inner_result.Value = format.Value + " " + format.Unit;
            else
                _inner_result.Value = "---";
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LOGGER_THDI;
            // The current THD is computed the same way from the IH list, with the same table and
            // filters as the voltage THD.
            float THDI = CalculateTHD(data.IH.ToArray());
            format = Format(Ranges.LoggerTHDRanges, THDI);
            if (format.Value != "UFL" && format.Value != "error")
                _inner_result.Value = format.Value + " " + format.Unit;
            else
                _inner_result.Value = "---";
            resultset.Results.Add(_inner_result);

            return resultset;
        }
        
        /// <summary>
        /// Adds the statistics recorded over a whole logger run: average, minimum and maximum of U,
        /// I, P, Q1, S, SN, THDU and THDI, followed by the registration start, end and duration.
        /// Every statistic goes through FormatPlusMinus, so a negative figure keeps its sign; NaN
        /// inputs and under-range results give "---". After the header row come 24 statistic rows
        /// and three time rows, always in the same order.
        /// </summary>
        private ResultSet GenerateFunctionHeader(Logger data, ResultSet resultset)
        {
            Result _inner_result;
            NumericResultFormat format;
            NumericResultRangeFormat[] ranges = null;
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_Header;
            _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_U_AVG;
            if (!float.IsNaN(data.Uavg))
            {
                // All three voltage statistics share LoggerVoltageRanges, the table the live U row
                // uses.
                format = FormatPlusMinus(Ranges.LoggerVoltageRanges, data.Uavg);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_U_MIN;
            if (!float.IsNaN(data.Umin))
            {
                format = FormatPlusMinus(Ranges.LoggerVoltageRanges, data.Umin);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_U_MAX;
            if (!float.IsNaN(data.Umax))
            {
                format = FormatPlusMinus(Ranges.LoggerVoltageRanges, data.Umax);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            // The current table depends on the clamps. For an unknown clamp type ranges stays null
            // and the current rows show "---".
            switch (data.clampstype)
            {
                case Logger.ClampsType.C3:
                    ranges = Ranges.LoggerI_ClampsC3_Ranges;
                    break;
                case Logger.ClampsType.C6:
                    ranges = Ranges.LoggerI_ClampsC6_Ranges;
                    break;
                case Logger.ClampsType.F1:
                    ranges = Ranges.LoggerI_ClampsF123_Ranges;
                    break;
                default:
                    ranges = null;
                    break;
            }

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_I_AVG;
            // A NaN current or a missing table both lead to "---", so FormatPlusMinus is never
            // handed a null table.
            if (!float.IsNaN(data.Iavg) && ranges != null)
            {
                format = FormatPlusMinus(ranges, data.Iavg);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_I_MIN;
            if (!float.IsNaN(data.Imin) && ranges != null)
            {
                format = FormatPlusMinus(ranges, data.Imin);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_I_MAX;
            if (!float.IsNaN(data.Imax) && ranges != null)
            {
                format = FormatPlusMinus(ranges, data.Imax);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_P_AVG;
            if (!float.IsNaN(data.Pavg))
            {
                // Power rows use LoggerPRanges and the Q1 rows LoggerQ1Ranges for all three
                // statistics, so the average, minimum and maximum of one quantity always share
                // scaling.
                format = FormatPlusMinus(Ranges.LoggerPRanges, data.Pavg);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_P_MIN;
            if (!float.IsNaN(data.Pmin))
            {
                format = FormatPlusMinus(Ranges.LoggerPRanges, data.Pmin);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_P_MAX;
            if (!float.IsNaN(data.Pmax))
            {
                format = FormatPlusMinus(Ranges.LoggerPRanges, data.Pmax);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_Q1_AVG;
            if (!float.IsNaN(data.Q1avg))
            {
                format = FormatPlusMinus(Ranges.LoggerQ1Ranges, data.Q1avg);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_Q1_MIN;
            if (!float.IsNaN(data.Q1min))
            {
                format = FormatPlusMinus(Ranges.LoggerQ1Ranges, data.Q1min);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_Q1_MAX;
            if (!float.IsNaN(data.Q1max))
            {
                format = FormatPlusMinus(Ranges.LoggerQ1Ranges, data.Q1max);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_S_AVG;
            if (!float.IsNaN(data.Savg))
            {
                // The S and SN statistics share LoggerSSNRanges, the table GenerateFunctionLogger
                // uses for its live S and SN rows.
                format = FormatPlusMinus(Ranges.LoggerSSNRanges, data.Savg);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_S_MIN;
            if (!float.IsNaN(data.Smin))
            {
                format = FormatPlusMinus(Ranges.LoggerSSNRanges, data.Smin);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_S_MAX;
            if (!float.IsNaN(data.Smax))
            {
                format = FormatPlusMinus(Ranges.LoggerSSNRanges, data.Smax);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_SN_AVG;
            if (!float.IsNaN(data.SNavg))
            {
                format = FormatPlusMinus(Ranges.LoggerSSNRanges, data.SNavg);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_SN_MIN;
            if (!float.IsNaN(data.Smin))
            {
                format = FormatPlusMinus(Ranges.LoggerSSNRanges, data.SNmin);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_SN_MAX;
            if (!float.IsNaN(data.SNmax))
            {
                format = FormatPlusMinus(Ranges.LoggerSSNRanges, data.SNmax);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_THDU_AVG;
            if (!float.IsNaN(data.THDavgU))
            {
                // THD statistics are formatted from the stored values as recorded, not recomputed
                // from harmonics as in GenerateFunctionLogger.
                format = FormatPlusMinus(Ranges.LoggerTHDRanges, data.THDavgU);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);


            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_THDU_MIN;
            if (!float.IsNaN(data.THDminU))
            {
                format = FormatPlusMinus(Ranges.LoggerTHDRanges, data.THDminU);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_THDU_MAX;
            if (!float.IsNaN(data.THDmaxU))
            {
                format = FormatPlusMinus(Ranges.LoggerTHDRanges, data.THDmaxU);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }            
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_THDI_AVG;
            if (!float.IsNaN(data.THDavgI))
            {
                format = FormatPlusMinus(Ranges.LoggerTHDRanges, data.THDavgI);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }            
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_THDI_MIN;
            if (!float.IsNaN(data.THDminI))
            {
                format = FormatPlusMinus(Ranges.LoggerTHDRanges, data.THDminI);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_THDI_MAX;
            if (!float.IsNaN(data.THDmaxI))
            {
                format = FormatPlusMinus(Ranges.LoggerTHDRanges, data.THDmaxI);
                if (format.Value != "UFL")
                    _inner_result.Value = format.Value + " " + format.Unit;
                else
                    _inner_result.Value = "---";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);


            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_Reg_Start;
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            // Registration start and end are second counts after the Unix epoch, printed in the
            // current culture.
            dt = dt.AddSeconds(Convert.ToDouble(data.DateStart));
            _inner_result.Value = dt.ToString();
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_Reg_end;
            dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(Convert.ToDouble(data.DateEnd));
            _inner_result.Value = dt.ToString();
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Logger_t;
            // Duration is the plain difference of the two second counts, with no unit; e.g. start
            // 1000 and end 4600 give "3600".
            _inner_result.Value = (data.DateEnd - data.DateStart).ToString();
            resultset.Results.Add(_inner_result);

            return resultset;
        }

        /// <summary>
        /// Lays out one RCD test as rows: header, optional mains kind, automatic verdict, ta and Ia
        /// rows for each waveform list present, then RCD type, kind, rated current IDN, UL, UB, RE,
        /// an optional barcode and the time. Other data drives three choices. The MPI530IT model
        /// adds or blanks rows. The mode decides whether a verdict exists. IDN selects the RE and
        /// Ia range tables.
        /// </summary>
        private ResultSet GenerateRCD(RCD data, ResultSet resultset)
        {
            Result _inner_result;           
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCD;
            _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(_inner_result);

            // The mains-kind row exists only for the MPI530IT model, so sets from other models
            // have one row fewer here.
            if (_model == Meter.MeterModel.MPI530IT)
            {
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCD_MAINS_KIND;
                // Both bool values are listed, so Value is always set: true gives "IT" and false
                // "TN/TT".
                switch(data.IT)
                {
                    case true:
                        _inner_result.Value = "IT";
                        break;
                    case false:
                        _inner_result.Value = "TN/TT";
                        break;
                }
                resultset.Results.Add(_inner_result);
            }
            
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCD_AUTORESULT;
            // In manual mode no automatic assessment exists, so "NOAUTO" is shown instead of a
            // verdict.
            if (data.mode != Mode.Manual)
            {
                // Outside manual mode the verdict maps OK to GOOD and NOT_OK to BAD; any other
                // Verdict value shows "---".
                switch (data.ocena)
                {
                    case Verdict.OK:
                        _inner_result.Value = "GOOD";
                        break;
                    case Verdict.NOT_OK:
                        _inner_result.Value = "BAD";
                        break;
                    default:
                        _inner_result.Value = "---";
                        break;
                }
            }
            else
            {
                _inner_result.Value = "NOAUTO";
            }
            resultset.Results.Add(_inner_result);

            // A null waveform object adds no rows. The others follow in the fixed order sine,
            // pulse, pulse-DC, DC, each numbered from its own base identificator.
            if (data.rcd_sinus != null)
            {
                resultset = Generate_RCD_Shape(resultset, data.rcd_sinus.rcd_SIN, data.rcd_type, data.IDN, MemoryStructure.ResultIdentificator.RCD_ta05xSINplus, RCDSHAPE.SINUS);
            }
            if (data.rcd_pulse != null)
            {
                resultset = Generate_RCD_Shape(resultset, data.rcd_pulse.rcd_PULSE, data.rcd_type, data.IDN, MemoryStructure.ResultIdentificator.RCD_ta05xPULSEplus, RCDSHAPE.PULSE);
            }
            if (data.rcd_pulse_dc != null)
            {
                resultset = Generate_RCD_Shape(resultset, data.rcd_pulse_dc.rcd_PULSE_DC, data.rcd_type, data.IDN, MemoryStructure.ResultIdentificator.RCD_ta05xPULSEDCplus, RCDSHAPE.PULSEDC);
            }
            if (data.rcd_dc != null)
            {
                resultset = Generate_RCD_Shape(resultset, data.rcd_dc.rcd_DC, data.rcd_type, data.IDN, MemoryStructure.ResultIdentificator.RCD_ta05xDCplus, RCDSHAPE.DC);
            }

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCD_TYPE;

            // SHORT_DELAY and every value other than NOT_TEST and SELECTIVE map to "[G]", so an
            // unknown type still gets a label.
            switch (data.rcd_type)
            {
                case RCD_TYPE.NOT_TEST:
                    _inner_result.Value = "[]";
                    break;
                case RCD_TYPE.SELECTIVE:
                    _inner_result.Value = "[S]";
                    break;
                case RCD_TYPE.SHORT_DELAY:
                    _inner_result.Value = "[G]";
                    break;
                default:
                    _inner_result.Value = "[G]";
                    break;
            }

            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCD_KIND;
            // Reads the same mode field as the verdict check above; Manual and any other unlisted
            // mode show "---" here.
            switch (data.mode)
            {
                case Mode.Typ_A:
                    _inner_result.Value = "A";
                    break;
                case Mode.Typ_AC:
                    _inner_result.Value = "AC";
                    break;
                case Mode.Typ_B:
                    _inner_result.Value = "B";
                    break;
                case Mode.Typ_F:
                    _inner_result.Value = "F";
                    break;
                case Mode.Typ_BP:
                    _inner_result.Value = "B+";
                    break;
                default:
                    _inner_result.Value = "---";
                    break;
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCD_IDN;
            // IDN is printed as a whole number in mA. The same value selects the RE table below
            // and the Ia tables in Generate_RCD_Shape.
            _inner_result.Value = data.IDN.ToString() + " mA";
            resultset.Results.Add(_inner_result);

            // For an IT network on the MPI530IT, the three rows are still added but hold "---", so
            // the row set keeps the same shape as on other networks.
            if(_model == Meter.MeterModel.MPI530IT && data.IT)
            {
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCD_UL;
                _inner_result.Value = "---";
                resultset.Results.Add(_inner_result);

                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCD_UB;
                _inner_result.Value = "---";
                resultset.Results.Add(_inner_result);

                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCD_RE;
                _inner_result.Value = "---";
                resultset.Results.Add(_inner_result);
            }
            else
            {
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCD_UL;
                // Unlisted UL settings fall back to "---".
                switch (data.ul)
                {
                    case UL.V_12_5:
                        _inner_result.Value = "12.5 V";
                        break;
                    case UL.V_25:
                        _inner_result.Value = "25 V";
                        break;
                    case UL.V_50:
                        _inner_result.Value = "50 V";
                        break;
                    default:
                        _inner_result.Value = "---";
                        break;
                }
                resultset.Results.Add(_inner_result);

                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCD_UB;
                if (!float.IsNaN(data.UB))
                {
                    // UB uses a single range table whatever IDN is.
                    NumericResultFormat format = Format(Ranges.RCDUbRanges, data.UB);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);

                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCD_RE;
                if (!float.IsNaN(data.RE))
                {
                    NumericResultFormat format = null;
                    // RE is scaled by the table for the rated current: 10, 30, 100, 300, 500 or
                    // 1000 mA. Any other IDN gives "---" because no table fits; an IDN of 40 would
                    // show no RE value even when RE is a number.
                    switch (data.IDN)
                    {
                        case 10:
                            format = Format(Ranges.RCDRe10mARanges, data.RE);
                            _inner_result.Value = format.Value + " " + format.Unit;
                            break;
                        case 30:
                            format = Format(Ranges.RCDRe30mARanges, data.RE);
                            _inner_result.Value = format.Value + " " + format.Unit;
                            break;
                        case 100:
                            format = Format(Ranges.RCDRe100mARanges, data.RE);
                            _inner_result.Value = format.Value + " " + format.Unit;
                            break;
                        case 300:
                            format = Format(Ranges.RCDRe300mARanges, data.RE);
                            _inner_result.Value = format.Value + " " + format.Unit;
                            break;
                        case 500:
                            format = Format(Ranges.RCDRe500mARanges, data.RE);
                            _inner_result.Value = format.Value + " " + format.Unit;
                            break;
                        case 1000:
                            format = Format(Ranges.RCDRe1000mARanges, data.RE);
                            _inner_result.Value = format.Value + " " + format.Unit;
                            break;
                        default:
                            _inner_result.Value = "---";
                            break;
                    }
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
            }
            // The barcode row sits just before the time row here, as in every Generate* method for
            // single measurements.
            if (_isBarcode)
            {
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                _inner_result.Value = data.Barcode;
                resultset.Results.Add(_inner_result);
            }

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCD_TIME;
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            // TimeStamp is read as seconds after the Unix epoch; the same conversion closes every
            // measurement group.
            dt = dt.AddSeconds(Convert.ToDouble(data.TimeStamp));
            _inner_result.Value = dt.ToString();
            resultset.Results.Add(_inner_result);

            return resultset;
        }

       /// <summary>
       /// Lays out a RISO measurement according to the variant stored in the data: two-wire, three
       /// Unischuko arrangements, or AUTO-ISO with 3, 4 or 5 wires. Each variant adds a header, a
       /// LIMIT row and a VERDICT row. Then come six rows per wire pair via Riso_Wires, a cable
       /// label (absent for two-wire), an optional barcode and the time. Riso_Ranges picks the
       /// range table and overflow text from the voltage Up. An unlisted variant adds nothing.
       /// </summary>
       private ResultSet GenerateRISO(RISO data, ResultSet resultset)
        {
            Result _inner_result;
            NumericResultFormat format;
            // ovl and ranges are filled by Riso_Ranges in whichever case runs. dt, declared once,
            // is likewise reused by that case.
            string ovl = null;
            DateTime dt;
            NumericResultRangeFormat[] ranges = null;
            switch (data.Typ_riso)
            {
                case RISO.TYPE_RISO.Wire_2:
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO;
                    _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMIT;
                    _inner_result.Value = data.Wire2.Limit == Detected.YES ? "YES" : "NO";
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_VERDICT;
                    // The verdict depends on the same Limit flag shown above: unless Limit is YES
                    // the verdict is "---", whatever ocena holds.
                    if (data.Wire2.Limit == Detected.YES)
                    {
                        switch (data.Wire2.ocena)
                        {
                            case Verdict.OK:
                                _inner_result.Value = "GOOD";
                                break;
                            case Verdict.NOT_OK:
                                _inner_result.Value = "BAD";
                                break;
                            default:
                                _inner_result.Value = "---";
                                break;
                        }
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);
                    // Riso_Ranges returns null for a voltage outside its list. The pair rows are
                    // then skipped, while the header, limit, verdict and time rows are still
                    // added.
                    ranges = Riso_Ranges(data.Wire2.Up, out ovl);
                    if (ranges != null)
                    {
                        // Two-wire results use the plain RISO_* identificators. The multi-wire
                        // variants below use an AUTOISO_R<pair>_* block per wire pair.
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Wire2.WIRE2WIRE, data.Wire2.RA, data.Wire2.Up,
                            MemoryStructure.ResultIdentificator.RISO_RISO,
                            MemoryStructure.ResultIdentificator.RISO_UISO,
                            MemoryStructure.ResultIdentificator.RISO_UN,
                            MemoryStructure.ResultIdentificator.RISO_RA,
                            MemoryStructure.ResultIdentificator.RISO_NOISE,
                            MemoryStructure.ResultIdentificator.RISO_LIMITI

                            );
                    }
                    if (_isBarcode)
                    {
                        _inner_result = new Result();
                        _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                        _inner_result.Value = data.Barcode;
                        resultset.Results.Add(_inner_result);
                    }
                    _inner_result = new Result();
                    // Each variant keeps its own timestamp inside its own sub-record, so the time
                    // row reads from the sub-record that matches the variant.
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    dt = dt.AddSeconds(Convert.ToDouble(data.Wire2.TimeStamp));
                    _inner_result.Value = dt.ToString();
                    resultset.Results.Add(_inner_result);
                    break;
                case RISO.TYPE_RISO.UniShuko_N_PE_L:

                    _inner_result = new Result();
                    // All three Unischuko arrangements share the RISO_UNISCHOKO header and are
                    // told apart by the RISO_CABLE label near the end.
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_UNISCHOKO;
                    _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMIT;
                    _inner_result.Value = data.UniSchuko_NPEL.Limit == Detected.YES ? "YES" : "NO";
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_VERDICT;
                    if (data.UniSchuko_NPEL.Limit == Detected.YES)
                    {
                        switch (data.UniSchuko_NPEL.ocena)
                        {
                            case Verdict.OK:
                                _inner_result.Value = "GOOD";
                                break;
                            case Verdict.NOT_OK:
                                _inner_result.Value = "BAD";
                                break;
                            default:
                                _inner_result.Value = "---";
                                break;
                        }
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);
                    ranges = Riso_Ranges(data.UniSchuko_NPEL.Up, out ovl);
                    if (ranges != null)
                    {
                        // Unischuko N-PE-L lists three pairs in the order L-N, L-PE, N-PE. RA and
                        // Up come from the measurement and are the same for every pair.
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.UniSchuko_NPEL.LN, data.UniSchuko_NPEL.RA, data.UniSchuko_NPEL.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.UniSchuko_NPEL.LPE, data.UniSchuko_NPEL.RA, data.UniSchuko_NPEL.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLPE_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLPE_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLPE_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLPE_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLPE_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLPE_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.UniSchuko_NPEL.NPE, data.UniSchuko_NPEL.RA, data.UniSchuko_NPEL.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_LIMITI);
                    }

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_CABLE;
                    // The cable label follows the pair rows and precedes the barcode and the time.
                    _inner_result.Value = "Unischuko N-PE-L";
                    resultset.Results.Add(_inner_result);
                    if (_isBarcode)
                    {
                        _inner_result = new Result();
                        _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                        _inner_result.Value = data.Barcode;
                        resultset.Results.Add(_inner_result);
                    }
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    dt = dt.AddSeconds(Convert.ToDouble(data.UniSchuko_NPEL.TimeStamp));
                    _inner_result.Value = dt.ToString();
                    resultset.Results.Add(_inner_result);
                    break;
                case RISO.TYPE_RISO.UniShuko_LN_PE:
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_UNISCHOKO;
                    _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMIT;
                    _inner_result.Value = data.UniSchuko_LnPe.Limit == Detected.YES ? "YES" : "NO";
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_VERDICT;
                    if (data.UniSchuko_LnPe.Limit == Detected.YES)
                    {
                        switch (data.UniSchuko_LnPe.ocena)
                        {
                            case Verdict.OK:
                                _inner_result.Value = "GOOD";
                                break;
                            case Verdict.NOT_OK:
                                _inner_result.Value = "BAD";
                                break;
                            default:
                                _inner_result.Value = "---";
                                break;
                        }
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);
                    ranges = Riso_Ranges(data.UniSchuko_LnPe.Up, out ovl);
                    if (ranges != null)
                    {
                        // This arrangement lists a single pair, read from the LN field and shown
                        // under the AUTOISO_RLN identificators.
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.UniSchuko_LnPe.LN, data.UniSchuko_LnPe.RA, data.UniSchuko_LnPe.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_LIMITI);
                    }
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_CABLE;
                    _inner_result.Value = "Unischuko PE(L+N)";
                    resultset.Results.Add(_inner_result);
                    if (_isBarcode)
                    {
                        _inner_result = new Result();
                        _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                        _inner_result.Value = data.Barcode;
                        resultset.Results.Add(_inner_result);
                    }
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    dt = dt.AddSeconds(Convert.ToDouble(data.UniSchuko_LnPe.TimeStamp));
                    _inner_result.Value = dt.ToString();
                    resultset.Results.Add(_inner_result);
                    break;
                case RISO.TYPE_RISO.UniShuko_L_PE_N:
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_UNISCHOKO;
                    _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMIT;
                    _inner_result.Value = data.UniSchuko_LPEN.Limit == Detected.YES ? "YES" : "NO";
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_VERDICT;
                    if (data.UniSchuko_LPEN.Limit == Detected.YES)
                    {
                        switch (data.UniSchuko_LPEN.ocena)
                        {
                            case Verdict.OK:
                                _inner_result.Value = "GOOD";
                                break;
                            case Verdict.NOT_OK:
                                _inner_result.Value = "BAD";
                                break;
                            default:
                                _inner_result.Value = "---";
                                break;
                        }
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);
                    ranges = Riso_Ranges(data.UniSchuko_LPEN.Up, out ovl);
                    if (ranges != null)
                    {
                        // L-PE-N yields the same three pairs in the same order as N-PE-L; only the
                        // cable label differs.
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.UniSchuko_LPEN.LN, data.UniSchuko_LPEN.RA, data.UniSchuko_LPEN.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.UniSchuko_LPEN.LPE, data.UniSchuko_LPEN.RA, data.UniSchuko_LPEN.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLPE_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLPE_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLPE_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLPE_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLPE_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RLPE_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.UniSchuko_LPEN.NPE, data.UniSchuko_LPEN.RA, data.UniSchuko_LPEN.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_LIMITI);
                    }
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_CABLE;
                    _inner_result.Value = "Unischuko L-PE-N";
                    resultset.Results.Add(_inner_result);
                    if (_isBarcode)
                    {
                        _inner_result = new Result();
                        _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                        _inner_result.Value = data.Barcode;
                        resultset.Results.Add(_inner_result);
                    }
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    dt = dt.AddSeconds(Convert.ToDouble(data.UniSchuko_LPEN.TimeStamp));
                    _inner_result.Value = dt.ToString();
                    resultset.Results.Add(_inner_result);
                    break;
                case RISO.TYPE_RISO.AutoISO_5Wire:
                    _inner_result = new Result();
                    // The 3-, 4- and 5-wire AUTO-ISO variants share the AUTOISO header and differ
                    // in their pair lists and cable labels.
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.AUTOISO;
                    _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMIT;
                    _inner_result.Value = data.Auto5Wire.Limit == Detected.YES ? "YES" : "NO";
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_VERDICT;
                    if (data.Auto5Wire.Limit == Detected.YES)
                    {
                        switch (data.Auto5Wire.ocena)
                        {
                            case Verdict.OK:
                                _inner_result.Value = "GOOD";
                                break;
                            case Verdict.NOT_OK:
                                _inner_result.Value = "BAD";
                                break;
                            default:
                                _inner_result.Value = "---";
                                break;
                        }
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);
                    ranges = Riso_Ranges(data.Auto5Wire.Up, out ovl);
                    if (ranges != null)
                    {
                        // The 5-wire variant lists ten pairs in this row order: L1-N, L1-PE, N-PE,
                        // L2-N, L3-N, L1-L2, L1-L3, L2-L3, L2-PE, L3-PE.
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto5Wire.L1N, data.Auto5Wire.RA, data.Auto5Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto5Wire.L1PE, data.Auto5Wire.RA, data.Auto5Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto5Wire.NPE, data.Auto5Wire.RA, data.Auto5Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto5Wire.L2N, data.Auto5Wire.RA, data.Auto5Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2N_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2N_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2N_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2N_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2N_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2N_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto5Wire.L3N, data.Auto5Wire.RA, data.Auto5Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3N_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3N_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3N_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3N_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3N_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3N_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto5Wire.L1L2, data.Auto5Wire.RA, data.Auto5Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto5Wire.L1L3, data.Auto5Wire.RA, data.Auto5Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto5Wire.L2L3, data.Auto5Wire.RA, data.Auto5Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto5Wire.L2PE, data.Auto5Wire.RA, data.Auto5Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2PE_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2PE_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2PE_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2PE_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2PE_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2PE_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto5Wire.L3PE, data.Auto5Wire.RA, data.Auto5Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3PE_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3PE_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3PE_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3PE_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3PE_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3PE_LIMITI);
                    }

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_CABLE;
                    _inner_result.Value = "5-wire AUTO-ISO®";
                    resultset.Results.Add(_inner_result);
                    if (_isBarcode)
                    {
                        _inner_result = new Result();
                        _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                        _inner_result.Value = data.Barcode;
                        resultset.Results.Add(_inner_result);
                    }
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    dt = dt.AddSeconds(Convert.ToDouble(data.Auto5Wire.TimeStamp));
                    _inner_result.Value = dt.ToString();
                    resultset.Results.Add(_inner_result);

                    break;
                case RISO.TYPE_RISO.AutoISO_4Wire:
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.AUTOISO;
                    _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMIT;
                    _inner_result.Value = data.Auto4Wire.Limit == Detected.YES ? "YES" : "NO";
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_VERDICT;
                    if (data.Auto4Wire.Limit == Detected.YES)
                    {
                        switch (data.Auto4Wire.ocena)
                        {
                            case Verdict.OK:
                                _inner_result.Value = "GOOD";
                                break;
                            case Verdict.NOT_OK:
                                _inner_result.Value = "BAD";
                                break;
                            default:
                                _inner_result.Value = "---";
                                break;
                        }
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);
                    ranges = Riso_Ranges(data.Auto4Wire.Up, out ovl);
                    if (ranges != null)
                    {
                        // The 4-wire variant lists six pairs and none with PE: L1-N, L2-N, L3-N,
                        // L1-L2, L1-L3, L2-L3.
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto4Wire.L1N, data.Auto4Wire.RA, data.Auto4Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto4Wire.L2N, data.Auto4Wire.RA, data.Auto4Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2N_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2N_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2N_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2N_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2N_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2N_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto4Wire.L3N, data.Auto4Wire.RA, data.Auto4Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3N_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3N_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3N_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3N_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3N_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL3N_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto4Wire.L1L2, data.Auto4Wire.RA, data.Auto4Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto4Wire.L1L3, data.Auto4Wire.RA, data.Auto4Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto4Wire.L2L3, data.Auto4Wire.RA, data.Auto4Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_LIMITI);
                    }
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_CABLE;
                    _inner_result.Value = "4-wire AUTO-ISO®";
                    resultset.Results.Add(_inner_result);
                    if (_isBarcode)
                    {
                        _inner_result = new Result();
                        _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                        _inner_result.Value = data.Barcode;
                        resultset.Results.Add(_inner_result);
                    }
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    dt = dt.AddSeconds(Convert.ToDouble(data.Auto4Wire.TimeStamp));
                    _inner_result.Value = dt.ToString();
                    resultset.Results.Add(_inner_result);
                    break;
                case RISO.TYPE_RISO.AutoISO_3Wire:
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.AUTOISO;
                    _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMIT;
                    _inner_result.Value = data.Auto3Wire.Limit == Detected.YES ? "YES" : "NO";
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_VERDICT;
                    if (data.Auto3Wire.Limit == Detected.YES)
                    {
                        switch (data.Auto3Wire.ocena)
                        {
                            case Verdict.OK:
                                _inner_result.Value = "GOOD";
                                break;
                            case Verdict.NOT_OK:
                                _inner_result.Value = "BAD";
                                break;
                            default:
                                _inner_result.Value = "---";
                                break;
                        }
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);
                    ranges = Riso_Ranges(data.Auto3Wire.Up, out ovl);
                    if (ranges != null)
                    {
                        // The 3-wire variant lists L1-N, L1-PE and N-PE, in that order.
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto3Wire.L1N, data.Auto3Wire.RA, data.Auto3Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto3Wire.L1PE, data.Auto3Wire.RA, data.Auto3Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_LIMITI);
                        resultset = Riso_Wires(
                            resultset, ranges, ovl, data.Auto3Wire.NPE, data.Auto3Wire.RA, data.Auto3Wire.Up,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_UISO,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_UN,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RA,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_NOISE,
                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_LIMITI);
                    }
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_CABLE;
                    _inner_result.Value = "3-wire AUTO-ISO®";
                    resultset.Results.Add(_inner_result);
                    if (_isBarcode)
                    {
                        _inner_result = new Result();
                        _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                        _inner_result.Value = data.Barcode;
                        resultset.Results.Add(_inner_result);
                    }
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    dt = dt.AddSeconds(Convert.ToDouble(data.Auto3Wire.TimeStamp));
                    _inner_result.Value = dt.ToString();
                    resultset.Results.Add(_inner_result);
                    break;
            }
            return resultset;
        }

        /// <summary>
        /// Lays out a LUX measurement: header, LIMIT, a verdict gated by Limit, the LX and LA
        /// values on LuxRanges, an optional barcode and the time. LX goes through FormatLUX and LA
        /// through Format. The two methods run the same steps, so both values scale alike.
        /// </summary>
        private ResultSet GenerateLUX(LUX data, ResultSet resultset)
        {
            Result _inner_result;           
            NumericResultFormat format;
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LUX;
            _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LUX_LIMIT;
            _inner_result.Value = data.Limit == Detected.YES ? "YES" : "NO";
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LUX_VERDICT;
            // With Limit other than YES the verdict is "---" regardless of Ocena, the same rule as
            // in the RISO and RCONT layouts.
            if (data.Limit == Detected.YES)
            {
                switch (data.Ocena)
                {
                    case Verdict.OK:
                        _inner_result.Value = "GOOD";
                        break;
                    case Verdict.NOT_OK:
                        _inner_result.Value = "BAD";
                        break;
                    default:
                        _inner_result.Value = "---";
                        break;
                }
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LUX_LX;
            if (!float.IsNaN(data.LX))
            {
                // NaN is tested before formatting, so only real numbers reach the range search; a
                // NaN shows "---" rather than Format's "error".
                format = FormatLUX(Ranges.LuxRanges, data.LX);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LUX_LA;
            if (!float.IsNaN(data.LA))
            {
                format = Format(Ranges.LuxRanges, data.LA);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            if(_isBarcode)
            {
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                _inner_result.Value = data.Barcode;
                resultset.Results.Add(_inner_result);
            }

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.LUX_TIME;
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            // The timestamp conversion matches the other layouts: seconds after the Unix epoch,
            // printed in the current culture.
            dt = dt.AddSeconds(Convert.ToDouble(data.TimeStamp));
            _inner_result.Value = dt.ToString();
            resultset.Results.Add(_inner_result);
            return resultset;
        }

        /// <summary>
        /// Lays out a RCONT measurement: header, LIMIT, a verdict gated by Limit, then R, RA, RF
        /// and RR, all scaled with RcontRanges. A noise flag, an optional barcode and the time
        /// follow. Each value shows "---" when NaN; otherwise Format's text and unit are joined
        /// with a space.
        /// </summary>
        private ResultSet GenerateRCONT(RCONT data, ResultSet resultset)
        {
            Result _inner_result;
            NumericResultFormat format;
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCONT;
            _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCONT_LIMIT;
            _inner_result.Value = data.Limit == Detected.YES ? "YES" : "NO";
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCONT_VERDICT;
            if (data.Limit == Detected.YES)
            {
                switch (data.Ocena)
                {
                    case Verdict.OK:
                        _inner_result.Value = "GOOD";
                        break;
                    case Verdict.NOT_OK:
                        _inner_result.Value = "BAD";
                        break;
                    default:
                        _inner_result.Value = "---";
                        break;
                }
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCONT_R;
            if (!float.IsNaN(data.R))
            {
                // R, RA, RF and RR share one table, so equal readings always print the same way
                // regardless of which row they are in.
                format = Format(Ranges.RcontRanges, data.R);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCONT_RA;
            if (!float.IsNaN(data.RA))
            {
                format = Format(Ranges.RcontRanges, data.RA);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);



            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCONT_RF;
            if (!float.IsNaN(data.RF))
            {
                format = Format(Ranges.RcontRanges, data.RF);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);



            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCONT_RR;
            if (!float.IsNaN(data.RR))
            {
                format = Format(Ranges.RcontRanges, data.RR);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCONT_NOISE;
            // The noise row shows YES only for Detected.YES; any other value shows NO.
            _inner_result.Value = data.Noise == Detected.YES ? "YES" : "NO";
            resultset.Results.Add(_inner_result);

            if (_isBarcode)
            {
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                _inner_result.Value = data.Barcode;
                resultset.Results.Add(_inner_result);
            }

            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.RCONT_TIME;
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(Convert.ToDouble(data.TimeStamp));
            _inner_result.Value = dt.ToString();
            resultset.Results.Add(_inner_result);
            return resultset;
        }

        /// <summary>
        /// Lays out an RE measurement; the Typ_RE field picks one of three layouts. Re3p, Re4p and
        /// Re3pClamps share one layout on Re3p3pClamps4pRanges. ReClampsx2 uses DoubleClampsRanges
        /// and a shorter row list. Resistivity reports RO and the electrode distance in metre or
        /// feet ranges. Every layout includes LIMITI and NOISE rows and ends with the optional
        /// barcode and the time; any other Typ_RE adds no rows.
        /// </summary>
        private ResultSet GenerateRe(RE data, ResultSet resultset)
        {
            Result _inner_result;
            NumericResultFormat format;

            _inner_result = new Result();

            switch (data.Typ_RE)
            {
                case RE.Type_RE.Re3pClamps:
                case RE.Type_RE.Re3p:
                case RE.Type_RE.Re4p:
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE;
                    _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                    resultset.Results.Add(_inner_result);
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_LIMIT;
                    // The LIMIT row and the verdict below both depend on data.Limit; unless Limit
                    // is YES the verdict is "---", even if Ocena is set.
                    if (data.Limit == Detected.YES)
                    {
                        _inner_result.Value = "YES";
                    }
                    else
                    {
                        _inner_result.Value = "NO";
                    }
                    resultset.Results.Add(_inner_result);
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_VERDICT;
                    if (data.Limit == Detected.YES)
                    {
                        if (data.Ocena == Verdict.OK)
                        {
                            _inner_result.Value = "GOOD";
                        }
                        else if (data.Ocena == Verdict.NOT_OK)
                        {
                            _inner_result.Value = "BAD";
                        }
                        else
                        {
                            _inner_result.Value = "---";
                        }
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_RE;
                    if (!float.IsNaN(data.RE_p))
                    {
                        // RE and RA in this layout share Re3p3pClamps4pRanges, so the two values
                        // scale alike.
                        format = Format(Ranges.Re3p3pClamps4pRanges, data.RE_p);
                        _inner_result.Value = format.Value + " " + format.Unit;
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_RA;
                    if (!float.IsNaN(data.RA))
                    {
                        format = Format(Ranges.Re3p3pClamps4pRanges, data.RA);
                        _inner_result.Value = format.Value + " " + format.Unit;
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_RH;
                    // RH and RS are formatted without a NaN test. A NaN reaches Format, which
                    // returns "error" with unit "unknown", and that text is shown.
                    format = Format(Ranges.RHRSRanges, data.RH);
                    _inner_result.Value = format.Value + " " + format.Unit;
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_RS;
                    format = Format(Ranges.RHRSRanges, data.RS);
                    _inner_result.Value = format.Value + " " + format.Unit;
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_DELTA;
                    // delta is cast to float and printed with a bare "%" in the current culture,
                    // with no range scaling; e.g. 2.5 becomes "2.5%" under a culture that uses a
                    // point.
                    _inner_result.Value = ((float)data.delta).ToString() + "%";
                    resultset.Results.Add(_inner_result);



                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_UN;
                    if (!float.IsNaN(data.UN))
                    {
                        // UN and FN use the noise voltage and noise frequency tables, and both
                        // show "---" when NaN.
                        format = Format(Ranges.NoiseVoltageRanges, data.UN);
                        _inner_result.Value = format.Value + " " + format.Unit;
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_UP;
                    // up is compared by its numeric value: 0 shows "25 V" and every other value
                    // "50 V".
                    _inner_result.Value = (int)data.up == 0 ? "25 V" : "50 V";
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_FN;
                    if (!float.IsNaN(data.FN))
                    {
                        format = Format(Ranges.NoiseFrequencyRanges, data.FN);
                        _inner_result.Value = format.Value + " " + format.Unit;
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_FP;
                    // Unlisted frequencies show "---"; the first case prints the value as 16.66
                    // Hz.
                    switch (data.fp)
                    {
                        case RE.Fp.HZ_16_2_3:
                            _inner_result.Value = "16.66 Hz";
                            break;
                        case RE.Fp.Hz_50:
                            _inner_result.Value = "50 Hz";
                            break;
                        case RE.Fp.Hz_60:
                            _inner_result.Value = "60 Hz";
                            break;
                        case RE.Fp.Hz_400:
                            _inner_result.Value = "400 Hz";
                            break;
                        default:
                            _inner_result.Value = "---";
                            break;
                    }
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_IL;


                    if (!float.IsNaN(data.IL))
                    {
                        // IL is shown only for the Typ_RE member whose numeric value is 0. The
                        // other two variants in this branch get "---" even with a valid IL.
                        if ((int)data.Typ_RE == 0)
                        {
                            format = Format(Ranges.IlRanges, data.IL);
                            _inner_result.Value = format.Value + " " + format.Unit;
                        }
                        else
                        {
                            _inner_result.Value = "---";
                        }
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_LIMITI;
                    _inner_result.Value = data.Limit30 == Detected.YES ? "YES" : "NO";
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_NOISE;
                    _inner_result.Value = data.Noise == Detected.YES ? "YES" : "NO";
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_MODE;
                    // Only the three variants that reach this branch are listed, so the switch
                    // always sets Value.
                    switch (data.Typ_RE)
                    {
                        case RE.Type_RE.Re3p:
                            _inner_result.Value = "3p";
                            break;
                        case RE.Type_RE.Re4p:
                            _inner_result.Value = "4p";
                            break;
                        case RE.Type_RE.Re3pClamps:
                            _inner_result.Value = "3p+clamps";
                            break;
                    }
                    resultset.Results.Add(_inner_result);

                    if (_isBarcode)
                    {
                        _inner_result = new Result();
                        _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                        _inner_result.Value = data.Barcode;
                        resultset.Results.Add(_inner_result);
                    }

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_TIME;
                    // dt is declared in this first case section. All sections of a switch share
                    // one scope, so the later sections assign it again rather than declaring it.
                    DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    dt = dt.AddSeconds(Convert.ToDouble(data.TimeStamp));
                    _inner_result.Value = dt.ToString();
                    resultset.Results.Add(_inner_result);
                    break;

                case RE.Type_RE.ReClampsx2:

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_CLAMPSx2;
                    _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                    resultset.Results.Add(_inner_result);
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_LIMIT;
                    if (data.Limit == Detected.YES)
                    {
                        _inner_result.Value = "YES";
                    }
                    else
                    {
                        _inner_result.Value = "NO";
                    }
                    resultset.Results.Add(_inner_result);
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_VERDICT;
                    if (data.Limit == Detected.YES)
                    {
                        if (data.Ocena == Verdict.OK)
                        {
                            _inner_result.Value = "GOOD";
                        }
                        else if (data.Ocena == Verdict.NOT_OK)
                        {
                            _inner_result.Value = "BAD";
                        }
                        else
                        {
                            _inner_result.Value = "---";
                        }
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_RE;
                    if (!float.IsNaN(data.RE_p))
                    {
                        // The double-clamp layout uses its own table for RE and RA and always
                        // shows IL, whatever the variant's numeric value.
                        format = Format(Ranges.DoubleClampsRanges, data.RE_p);
                        _inner_result.Value = format.Value + " " + format.Unit;
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_RA;
                    if (!float.IsNaN(data.RA))
                    {
                        format = Format(Ranges.DoubleClampsRanges, data.RA);
                        _inner_result.Value = format.Value + " " + format.Unit;
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_IL;
                    if (!float.IsNaN(data.IL))
                    {
                        format = Format(Ranges.IlRanges, data.IL);
                        _inner_result.Value = format.Value + " " + format.Unit;
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_LIMITI;
                    _inner_result.Value = data.Limit30 == Detected.YES ? "YES" : "NO";
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_NOISE;
                    _inner_result.Value = data.Noise == Detected.YES ? "YES" : "NO";
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_MODE;
                    // The mode text is fixed for this variant and needs no switch.
                    _inner_result.Value = "N1+C3";
                    resultset.Results.Add(_inner_result);
                    if (_isBarcode)
                    {
                        _inner_result = new Result();
                        _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                        _inner_result.Value = data.Barcode;
                        resultset.Results.Add(_inner_result);
                    }
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_TIME;
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    dt = dt.AddSeconds(Convert.ToDouble(data.TimeStamp));
                    _inner_result.Value = dt.ToString();
                    resultset.Results.Add(_inner_result);
                    break;
                case RE.Type_RE.Resistivity:
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RESISTIVITY;
                    _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                    resultset.Results.Add(_inner_result);
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_LIMIT;
                    if (data.Limit == Detected.YES)
                    {
                        _inner_result.Value = "YES";
                    }
                    else
                    {
                        _inner_result.Value = "NO";
                    }
                    resultset.Results.Add(_inner_result);
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_VERDICT;
                    if (data.Limit == Detected.YES)
                    {
                        if (data.Ocena == Verdict.OK)
                        {
                            _inner_result.Value = "GOOD";
                        }
                        else if (data.Ocena == Verdict.NOT_OK)
                        {
                            _inner_result.Value = "BAD";
                        }
                        else
                        {
                            _inner_result.Value = "---";
                        }
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RESISTIVITY_RO;
                    if (!float.IsNaN(data.RE_p))
                    {
                        // Unit_Ohm_m chooses metre-based or feet-based tables for RO and RA; the
                        // flag itself is not shown as a row.
                        if (data.Unit_Ohm_m)
                        {
                            format = Format(Ranges.RoMetersRanges, data.RE_p);
                            _inner_result.Value = format.Value + " " + format.Unit;
                        }
                        else
                        {
                            format = Format(Ranges.RoFeetRanges, data.RE_p);
                            _inner_result.Value = format.Value + " " + format.Unit;
                        }
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_RA;
                    if (!float.IsNaN(data.RA))
                    {
                        if (data.Unit_Ohm_m)
                        {
                            format = Format(Ranges.RoMetersRanges, data.RA);
                            _inner_result.Value = format.Value + " " + format.Unit;
                        }
                        else
                        {
                            format = Format(Ranges.RoFeetRanges, data.RA);
                            _inner_result.Value = format.Value + " " + format.Unit;
                        }
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_RH;
                    format = Format(Ranges.RHRSRanges, data.RH);
                    _inner_result.Value = format.Value + " " + format.Unit;
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_RS;
                    format = Format(Ranges.RHRSRanges, data.RS);
                    _inner_result.Value = format.Value + " " + format.Unit;
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_DELTA;
                    _inner_result.Value = ((float)data.delta).ToString() + "%";
                    resultset.Results.Add(_inner_result);



                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_UN;
                    if (!float.IsNaN(data.UN))
                    {
                        format = Format(Ranges.NoiseVoltageRanges, data.UN);
                        _inner_result.Value = format.Value + " " + format.Unit;
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_UP;
                    _inner_result.Value = (int)data.up == 0 ? "25 V" : "50 V";
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_FN;
                    if (!float.IsNaN(data.FN))
                    {
                        format = Format(Ranges.NoiseFrequencyRanges, data.FN);
                        _inner_result.Value = format.Value + " " + format.Unit;
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_FP;
                    switch (data.fp)
                    {
                        case RE.Fp.HZ_16_2_3:
                            _inner_result.Value = "16.66 Hz";
                            break;
                        case RE.Fp.Hz_50:
                            _inner_result.Value = "50 Hz";
                            break;
                        case RE.Fp.Hz_60:
                            _inner_result.Value = "60 Hz";
                            break;
                        case RE.Fp.Hz_400:
                            _inner_result.Value = "400 Hz";
                            break;
                        default:
                            _inner_result.Value = "---";
                            break;
                    }
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RESISTIVITY_DISTANCE;
                    // The electrode distance uses its own flag, Unit_m, so its unit is chosen
                    // apart from the RO unit.
                    if (data.Unit_m)
                    {
                        format = Format(Ranges.ElectrodeDistanceMetersRanges, data.lenght);
                        _inner_result.Value = format.Value + " " + format.Unit;
                    }
                    else
                    {
                        format = Format(Ranges.ElectrodeDistanceFeetRanges, data.lenght);
                        _inner_result.Value = format.Value + " " + format.Unit;
                    }
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_LIMITI;
                    _inner_result.Value = data.Limit30 == Detected.YES ? "YES" : "NO";
                    resultset.Results.Add(_inner_result);

                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_NOISE;
                    _inner_result.Value = data.Noise == Detected.YES ? "YES" : "NO";
                    resultset.Results.Add(_inner_result);

                    if (_isBarcode)
                    {
                        _inner_result = new Result();
                        _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                        _inner_result.Value = data.Barcode;
                        resultset.Results.Add(_inner_result);
                    }
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.RE_TIME;
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    dt = dt.AddSeconds(Convert.ToDouble(data.TimeStamp));
                    _inner_result.Value = dt.ToString();
                    resultset.Results.Add(_inner_result);
                    break;
            }
            return resultset;
        }

        /// <summary>
        /// Lays out a ZLPERCD measurement: header, LIMIT, verdict, Z, IK, IA, R, X, U, UN, fuse
        /// type, IN, time, noise flag, an optional barcode and the timestamp. Z, R and X use the
        /// ZLPERCD-specific tables, while the currents share IkRanges. Unlike the RISO, LUX and RE
        /// layouts, the verdict here ignores Limit: it shows GOOD or BAD whenever Verdict holds one
        /// of those values.
        /// </summary>
        private ResultSet GenerateZLPERCD(ZLPERCD data, ResultSet resultset)
        {
            Result _inner_result;
            NumericResultFormat format;
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD;
            _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_LIMIT;
            if (data.Limit == Detected.YES)
            {
                _inner_result.Value = "YES";
            }
            else
            {
                _inner_result.Value = "NO";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_VERDICT;
            if (data.Verdict == Verdict.OK)
            {
                _inner_result.Value = "GOOD";
            }
            else if (data.Verdict == Verdict.NOT_OK)
            {
                _inner_result.Value = "BAD";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_ZLPE;
            if (!float.IsNaN(data.Z))
            {
                // Z uses a table kept apart from the ZsReRanges of the plain ZLPE and ZLL/ZLN
                // layouts.
                format = Format(Ranges.ZsReRangesZLPERCD, data.Z);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_IK;
            if (!float.IsNaN(data.IK))
            {
                // IK and IA share IkRanges, as does IN further down.
                format = Format(Ranges.IkRanges, data.IK);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Z_IA;
            if (!float.IsNaN(data.IA))
            {
                format = Format(Ranges.IkRanges, data.IA);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_R;
            if (!float.IsNaN(data.R))
            {
                // R and X are shown only while Z is below 200; for a larger Z both rows read "---"
                // even when R and X are numbers. Z = 150 shows R, while Z = 250 hides it. A NaN Z
                // fails the comparison too, so R and X are then hidden.
                if (data.Z < 200)
                {
                    format = Format(Ranges.RsXsRangesZLPERCD, data.R);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_XL;
            if (!float.IsNaN(data.X))
            {
                if (data.Z < 200)
                {
                    format = Format(Ranges.RsXsRangesZLPERCD, data.X);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
            }
            else
            {

                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_ULPE;
            if (!float.IsNaN(data.U))
            {
                // U uses the general VoltageRanges, the same table the Z layouts use for their
                // voltage rows.
                format = Format(Ranges.VoltageRanges, data.U);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_UN;
            if (!float.IsNaN(data.UN))
            {
                // The int cast truncates UN to whole volts, so 230.9 shows as "230 V".
                _inner_result.Value = ((int)data.UN).ToString() + " V";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Fuse_Type;
            // Fuse types map one to one onto their letters; unlisted values give "---".
            switch (data.FuseType)
            {
                case FuseType.B:
                    _inner_result.Value = "B";
                    break;
                case FuseType.C:
                    _inner_result.Value = "C";
                    break;
                case FuseType.D:
                    _inner_result.Value = "D";
                    break;
                case FuseType.gG:
                    _inner_result.Value = "gG";
                    break;
                case FuseType.K:
                    _inner_result.Value = "K";
                    break;
                case FuseType.NW:
                    _inner_result.Value = "NW";
                    break;
                default:
                    _inner_result.Value = "---";
                    break;
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Z_IN;
            if (!float.IsNaN(data.IN))
            {
                format = Format(Ranges.IkRanges, data.IN);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Z_TA;
            if (!float.IsNaN(data.Time))
            {
                // Time uses ZSwitchOffTimeRanges, shared by all three Z layouts.
                format = Format(Ranges.ZSwitchOffTimeRanges, data.Time);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_NOISE;
            // Only this Z layout adds a noise row; GenerateZLPE and GenerateZLL_LN have none.
            _inner_result.Value = data.Noise == Detected.YES ? "YES" : "NO";
            resultset.Results.Add(_inner_result);
            if (_isBarcode)
            {
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                _inner_result.Value = data.Barcode;
                resultset.Results.Add(_inner_result);
            }
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_TIME;
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            // The timestamp row closes the group after the optional barcode, as in the other
            // layouts.
            dt = dt.AddSeconds(Convert.ToDouble(data.TimeStamp));
            _inner_result.Value = dt.ToString();
            resultset.Results.Add(_inner_result);
            return resultset;
        }

        /// <summary>
        /// Follows the row sequence of GenerateZLPERCD, except that Z, R and X use the general
        /// ZsReRanges and RsXsRanges tables and no noise row is added. The verdict again ignores
        /// Limit.
        /// </summary>
        private ResultSet GenerateZLPE(ZLPE data, ResultSet resultset)
        {
            Result _inner_result;
            NumericResultFormat format;
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPE;
            _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_LIMIT;
            if (data.Limit == Detected.YES)
            {
                _inner_result.Value = "YES";
            }
            else
            {
                _inner_result.Value = "NO";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_VERDICT;
            if (data.Verdict == Verdict.OK)
            {
                _inner_result.Value = "GOOD";
            }
            else if (data.Verdict == Verdict.NOT_OK)
            {
                _inner_result.Value = "BAD";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_ZLPE;
            if (!float.IsNaN(data.Z))
            {
                format = Format(Ranges.ZsReRanges, data.Z);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_IK;
            if (!float.IsNaN(data.IK))
            {
                format = Format(Ranges.IkRanges, data.IK);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Z_IA;
            if (!float.IsNaN(data.IA))
            {
                format = Format(Ranges.IkRanges, data.IA);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_R;
            if (!float.IsNaN(data.R))
            {
                // The same Z < 200 gate as in GenerateZLPERCD, here applied to the ZLPE value.
                if (data.Z < 200)
                {
                    format = Format(Ranges.RsXsRanges, data.R);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_XL;
            if (!float.IsNaN(data.X))
            {
                if (data.Z < 200)
                {
                    format = Format(Ranges.RsXsRanges, data.X);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
            }
            else
            {

                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_ULPE;
            if (!float.IsNaN(data.U))
            {
                format = Format(Ranges.VoltageRanges, data.U);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_UN;
            if (!float.IsNaN(data.UN))
            {
                // Truncating cast to whole volts, as in the ZLPERCD layout.
                _inner_result.Value = ((int)data.UN).ToString() + " V";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Fuse_Type;
            switch (data.FuseType)
            {
                case FuseType.B:
                    _inner_result.Value = "B";
                    break;
                case FuseType.C:
                    _inner_result.Value = "C";
                    break;
                case FuseType.D:
                    _inner_result.Value = "D";
                    break;
                case FuseType.gG:
                    _inner_result.Value = "gG";
                    break;
                case FuseType.K:
                    _inner_result.Value = "K";
                    break;
                case FuseType.NW:
                    _inner_result.Value = "NW";
                    break;
                default:
                    _inner_result.Value = "---";
                    break;
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Z_IN;
            if (!float.IsNaN(data.IN))
            {
                format = Format(Ranges.IkRanges, data.IN);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.Z_TA;
            if (!float.IsNaN(data.Time))
            {
                format = Format(Ranges.ZSwitchOffTimeRanges, data.Time);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            // The barcode row follows Z_TA directly here because this layout has no noise row.
            if (_isBarcode)
            {
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                _inner_result.Value = data.Barcode;
                resultset.Results.Add(_inner_result);
            }
            _inner_result = new Result();
            _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_TIME;
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(Convert.ToDouble(data.TimeStamp));
            _inner_result.Value = dt.ToString();
            resultset.Results.Add(_inner_result);
            return resultset;
        }

        /// <summary>
        /// Lays out a measurement whose Type field is LL or LN. The two branches match apart from
        /// their identificators (ZLL_* or ZLN_*) and the voltage row name. The shared
        /// identificators Z_IA, Fuse_Type, Z_IN and Z_TA appear in both. A Type other than LL or LN
        /// adds no rows.
        /// </summary>
        private ResultSet GenerateZLL_LN(ZLL_LN data, ResultSet resultset)
        {
            Result _inner_result;
            NumericResultFormat format;
            if (data.Type == Meas_Type.LL)
            {
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLL;
                _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLL_LIMIT;
                if (data.Limit == Detected.YES)
                {
                    _inner_result.Value = "YES";
                }
                else
                {
                    _inner_result.Value = "NO";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLL_VERDICT;
                // The verdict ignores Limit here, as in the other Z layouts.
                if (data.Verdict == Verdict.OK)
                {
                    _inner_result.Value = "GOOD";
                }
                else if (data.Verdict == Verdict.NOT_OK)
                {
                    _inner_result.Value = "BAD";
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLL_ZLL;
                if (!float.IsNaN(data.Z))
                {
                    format = Format(Ranges.ZsReRanges, data.Z);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLL_IK;
                if (!float.IsNaN(data.IK))
                {
                    format = Format(Ranges.IkRanges, data.IK);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.Z_IA;
                if (!float.IsNaN(data.IA))
                {
                    format = Format(Ranges.IkRanges, data.IA);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLL_R;
                if (!float.IsNaN(data.R))
                {
                    // R and X appear only while Z is below 200, as in the other Z layouts.
                    if (data.Z < 200)
                    {
                        format = Format(Ranges.RsXsRanges, data.R);
                        _inner_result.Value = format.Value + " " + format.Unit;
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLL_XL;
                if (!float.IsNaN(data.X))
                {
                    if (data.Z < 200)
                    {
                        format = Format(Ranges.RsXsRanges, data.X);
                        _inner_result.Value = format.Value + " " + format.Unit;
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                }
                else
                {

                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLL_ULL;
                if (!float.IsNaN(data.U))
                {
                    format = Format(Ranges.VoltageRanges, data.U);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLL_UN;
                if (!float.IsNaN(data.UN))
                {
                    // The int cast drops any fraction of UN before " V" is appended.
                    _inner_result.Value = ((int)data.UN).ToString() + " V";
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.Fuse_Type;
                switch (data.FuseType)
                {
                    case FuseType.B:
                        _inner_result.Value = "B";
                        break;
                    case FuseType.C:
                        _inner_result.Value = "C";
                        break;
                    case FuseType.D:
                        _inner_result.Value = "D";
                        break;
                    case FuseType.gG:
                        _inner_result.Value = "gG";
                        break;
                    case FuseType.K:
                        _inner_result.Value = "K";
                        break;
                    case FuseType.NW:
                        _inner_result.Value = "NW";
                        break;
                    default:
                        _inner_result.Value = "---";
                        break;
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.Z_IN;
                if (!float.IsNaN(data.IN))
                {
                    format = Format(Ranges.IkRanges, data.IN);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.Z_TA;
                if (!float.IsNaN(data.Time))
                {
                    format = Format(Ranges.ZSwitchOffTimeRanges, data.Time);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                if (_isBarcode)
                {
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                    _inner_result.Value = data.Barcode;
                    resultset.Results.Add(_inner_result);
                }
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLL_TIME;
                DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
                dt = dt.AddSeconds(Convert.ToDouble(data.TimeStamp));
                _inner_result.Value = dt.ToString();
                resultset.Results.Add(_inner_result);

            }
            else if (data.Type == Meas_Type.LN)
            {
                // The LN branch repeats the LL steps and tables, so a change to one branch has to
                // be copied to the other to keep both layouts alike.
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLN;
                _inner_result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLN_LIMIT;
                if (data.Limit == Detected.YES)
                {
                    _inner_result.Value = "YES";
                }
                else
                {
                    _inner_result.Value = "NO";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLN_VERDICT;
                if (data.Verdict == Verdict.OK)
                {
                    _inner_result.Value = "GOOD";
                }
                else if (data.Verdict == Verdict.NOT_OK)
                {
                    _inner_result.Value = "BAD";
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLN_ZLN;
                if (!float.IsNaN(data.Z))
                {
                    format = Format(Ranges.ZsReRanges, data.Z);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLN_IK;
                if (!float.IsNaN(data.IK))
                {
                    format = Format(Ranges.IkRanges, data.IK);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.Z_IA;
                if (!float.IsNaN(data.IA))
                {
                    format = Format(Ranges.IkRanges, data.IA);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLN_R;
                if (!float.IsNaN(data.R))
                {
                    if (data.Z < 200)
                    {
                        format = Format(Ranges.RsXsRanges, data.R);
                        _inner_result.Value = format.Value + " " + format.Unit;
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLN_XL;
                if (!float.IsNaN(data.X))
                {
                    if (data.Z < 200)
                    {
                        format = Format(Ranges.RsXsRanges, data.X);
                        _inner_result.Value = format.Value + " " + format.Unit;
                    }
                    else
                    {
                        _inner_result.Value = "---";
                    }
                }
                else
                {

                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLN_ULN;
                if (!float.IsNaN(data.U))
                {
                    format = Format(Ranges.VoltageRanges, data.U);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLN_UN;
                if (!float.IsNaN(data.UN))
                {
                    _inner_result.Value = ((int)data.UN).ToString() + " V";
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.Fuse_Type;
                switch (data.FuseType)
                {
                    case FuseType.B:
                        _inner_result.Value = "B";
                        break;
                    case FuseType.C:
                        _inner_result.Value = "C";
                        break;
                    case FuseType.D:
                        _inner_result.Value = "D";
                        break;
                    case FuseType.gG:
                        _inner_result.Value = "gG";
                        break;
                    case FuseType.K:
                        _inner_result.Value = "K";
                        break;
                    case FuseType.NW:
                        _inner_result.Value = "NW";
                        break;
                    default:
                        _inner_result.Value = "---";
                        break;
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.Z_IN;
                if (!float.IsNaN(data.IN))
                {
                    format = Format(Ranges.IkRanges, data.IN);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.Z_TA;
                if (!float.IsNaN(data.Time))
                {
                    format = Format(Ranges.ZSwitchOffTimeRanges, data.Time);
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
                else
                {
                    _inner_result.Value = "---";
                }
                resultset.Results.Add(_inner_result);
                if (_isBarcode)
                {
                    _inner_result = new Result();
                    _inner_result.Identificator = MemoryStructure.ResultIdentificator.BARCODE;
                    _inner_result.Value = data.Barcode;
                    resultset.Results.Add(_inner_result);
                }
                _inner_result = new Result();
                _inner_result.Identificator = MemoryStructure.ResultIdentificator.ZLN_TIME;
                DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
                dt = dt.AddSeconds(Convert.ToDouble(data.TimeStamp));
                _inner_result.Value = dt.ToString();
                resultset.Results.Add(_inner_result);

            }
            return resultset;
        }

        /// <summary>
        /// Turns one waveform's result list into rows, giving entry i the identificator shape + i.
        /// Entries 0–3 use the x05_x1 time tables, 4–5 the x2 tables and 6–7 the x5 tables, each
        /// selective or general by rcdtype. Entries 8–9 use current tables picked by waveform and
        /// IDN. NaN entries add no row, and entries from index 10 on are ignored. With SELECTIVE,
        /// entry 5 becomes RCD_ta05xSINplus + 5 scaled by RCDtaSelective_x2_Ranges.
        /// </summary>
        private ResultSet Generate_RCD_Shape(ResultSet ResultSet, List<float> data, RCD_TYPE rcdtype, uint idn, MemoryStructure.ResultIdentificator shape, RCDSHAPE shape_RCD)
        {
            Result _inner_result;
            NumericResultFormat format;
            for (int i = 0; i < data.Count; i++)
            {
                switch (i)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        if (!float.IsNaN(data[i]))
                        {
                            _inner_result = new Result();
                            // The enum arithmetic relies on the identificators for one waveform
                            // being consecutive: ten of them, starting at the base passed in.
                            _inner_result.Identificator = shape + i;
                            // Any rcdtype other than SELECTIVE, NOT_TEST and SHORT_DELAY included,
                            // takes the general/short tables.
                            if (rcdtype == RCD_TYPE.SELECTIVE)
                            {
                                format = Format(Ranges.RCDtaSelective_x05_x1_Ranges, data[i]);
                                _inner_result.Value = format.Value + " " + format.Unit;
                            }
                            else
                            {
                                format = Format(Ranges.RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                _inner_result.Value = format.Value + " " + format.Unit;
                            }
                            ResultSet.Results.Add(_inner_result);
                        }
                        break;
                    case 4:
                    case 5:
                        if (!float.IsNaN(data[i]))
                        {
                            _inner_result = new Result();
                            _inner_result.Identificator = shape + i;
                            if (rcdtype == RCD_TYPE.SELECTIVE)
                            {
                                format = Format(Ranges.RCDtaSelective_x2_Ranges, data[i]);
                                _inner_result.Value = format.Value + " " + format.Unit;
                            }
                            else
                            {
                                format = Format(Ranges.RCDtaGeneralShort_x2_Ranges, data[i]);
                                _inner_result.Value = format.Value + " " + format.Unit;
                            }
                            ResultSet.Results.Add(_inner_result);
                        }
                        break;
                    case 6:
                    case 7:
                        if (!float.IsNaN(data[i]))
                        {
                            _inner_result = new Result();
                            _inner_result.Identificator = shape + i;
                            if (rcdtype == RCD_TYPE.SELECTIVE)
                            {
                                format = Format(Ranges.RCDtaSelective_x5_Ranges, data[i]);
                                _inner_result.Value = format.Value + " " + format.Unit;
                            }
                            else
                            {
                                format = Format(Ranges.RCDtaGeneralShort_x5_Ranges, data[i]);
                                _inner_result.Value = format.Value + " " + format.Unit;
                            }
                            ResultSet.Results.Add(_inner_result);

                        }
                        break;
                    case 8:
                    case 9:
                        if (!float.IsNaN(data[i]))
                        {
                            _inner_result = new Result();
                            _inner_result.Identificator = shape + i;
                            NumericResultRangeFormat[] ranges = null;
                            // Current tables depend on both waveform and IDN. Sine has tables up
                            // to 1000 mA; pulse and pulse-DC share one set up to 500 mA; DC maps
                            // 300 and 500 mA onto the same 300 mA table. Any other pairing leaves
                            // ranges null, and the row is then added with "---", whereas a NaN
                            // entry adds no row.
                            if (shape_RCD == RCDSHAPE.SINUS)
                            {
                                switch (idn)
                                {
                                    case 10:
                                        ranges = Ranges.RCDIaSin10mARanges;
                                        break;
                                    case 30:
                                        ranges = Ranges.RCDIaSin30mARanges;
                                        break;
                                    case 100:
                                        ranges = Ranges.RCDIaSin100mARanges;
                                        break;
                                    case 300:
                                        ranges = Ranges.RCDIaSin300mARanges;
                                        break;
                                    case 500:
                                        ranges = Ranges.RCDIaSin500mARanges;
                                        break;
                                    case 1000:
                                        ranges = Ranges.RCDIaSin1000mARanges;
                                        break;
                                }
                            }
                            else if (shape_RCD == RCDSHAPE.PULSE || shape_RCD == RCDSHAPE.PULSEDC)
                            {
                                switch (idn)
                                {
                                    case 10:
                                        ranges = Ranges.RCDIaPuls10mARanges;
                                        break;
                                    case 30:
                                        ranges = Ranges.RCDIaPuls30mARanges;
                                        break;
                                    case 100:
                                        ranges = Ranges.RCDIaPuls100mARanges;
                                        break;
                                    case 300:
                                        ranges = Ranges.RCDIaPuls300mARanges;
                                        break;
                                    case 500:
                                        ranges = Ranges.RCDIaPuls500mARanges;
                                        break;
                                }
                            }
                            else if (shape_RCD == RCDSHAPE.DC)
                            {
                                switch (idn)
                                {
                                    case 10:
                                        ranges = Ranges.RCDIaDC10mARanges;
                                        break;
                                    case 30:
                                        ranges = Ranges.RCDIaDC30mARanges;
                                        break;
                                    case 100:
                                        ranges = Ranges.RCDIaDC100mARanges;
                                        break;
                                    case 300:
                                    case 500:
                                        ranges = Ranges.RCDIaDC300mARanges;
                                        break;
                                }
                            }
                            if (ranges != null)
                            {
                                format = Format(ranges, data[i]);
                                _inner_result.Value = format.Value + " " + format.Unit;
                            }
                            else
                            {
                                _inner_result.Value = "---";
                            }
                            ResultSet.Results.Add(_inner_result);
                        }
                        break;
                }
            }
            return ResultSet;
        }

        /// <summary>
        /// Appends six rows for one wire pair in the order Riso, RA, UN, Uiso, Limit, Noise, which
        /// differs from the order of the identificator parameters. Riso and RA share the range
        /// table chosen from the voltage. Uiso always uses RisoUisoRanges. The UN argument receives
        /// the Up value that chose the table and is printed as plain float text with " V", so 500
        /// shows "500 V".
        /// </summary>
        private ResultSet Riso_Wires(ResultSet resultset, NumericResultRangeFormat[] range, string ovl, RISOpoint data,
            float RA, float UN,
            MemoryStructure.ResultIdentificator RISO_WIRE,
            MemoryStructure.ResultIdentificator UISO_WIRE,
            MemoryStructure.ResultIdentificator UN_WIRE,
            MemoryStructure.ResultIdentificator RA_WIRE,
            MemoryStructure.ResultIdentificator Noise_WIRE,
            MemoryStructure.ResultIdentificator Limit_WIRE)
        {
            Result _inner_result = new Result();
            NumericResultFormat format;
            _inner_result.Identificator = RISO_WIRE;
            if (!float.IsNaN(data.Riso))
            {
                // A NaN Riso gives "---". Otherwise Format's value and unit are joined, except
                // when the value text equals "OFL", in which case ovl stands alone with no unit.
                format = Format(range, data.Riso);
                if (format.Value == "OFL")
                {
                    _inner_result.Value = ovl;
                }
                else
                {
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = _inner_result = new Result();
            _inner_result.Identificator = RA_WIRE;
            // RA arrives per call, but every pair of one measurement receives the same RA, so the
            // RA row repeats across pairs.
            if (!float.IsNaN(RA))
            {
                format = Format(range, RA);
                if (format.Value == "OFL")
                {
                    _inner_result.Value = ovl;
                }
                else
                {
                    _inner_result.Value = format.Value + " " + format.Unit;
                }
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = UN_WIRE;
            if (!float.IsNaN(UN))
            {
                // UN is not range-scaled; its float text follows the current culture, so
                // fractional values may show a comma.
                _inner_result.Value = UN.ToString() + " V";
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = UISO_WIRE;
            if (!float.IsNaN(data.Uiso))
            {
                format = Format(Ranges.RisoUisoRanges, data.Uiso);
                _inner_result.Value = format.Value + " " + format.Unit;
            }
            else
            {
                _inner_result.Value = "---";
            }
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = Limit_WIRE;
            // Limit and Noise are plain booleans on the pair, unlike the Detected enums used by
            // the measurement-level rows.
            _inner_result.Value = data.Limit == true ? "YES" : "NO";
            resultset.Results.Add(_inner_result);
            _inner_result = new Result();
            _inner_result.Identificator = Noise_WIRE;
            _inner_result.Value = data.Noise ? "YES" : "NO";
            resultset.Results.Add(_inner_result);
            return resultset;
        }

        /// <summary>
        /// Returns ranges depending on voltage setting of RISO
        /// </summary>
        /// <param name="Un">voltage &lt; 50, 100, 250, 500, 1000 &gt; </param>
        /// <param name="overFlowMessage">Overflow message.</param>
        /// <returns>All possible ranges</returns>
        protected static NumericResultRangeFormat[] Riso_Ranges(float Un, out string overFlowMessage)
        {
            NumericResultRangeFormat[] ranges = null;
            // overFlowMessage is always assigned, as an out parameter must be, even when no
            // voltage matches.
            overFlowMessage = String.Empty;

            // Exact float equality: Up must be exactly 50, 100, 250, 500 or 1000. A value such as
            // 499.9 matches nothing, giving null ranges and an empty overflow text, and callers
            // then skip the pair rows.
            if (Un == 50)
            {
                ranges = Ranges.Riso50VRanges;
                overFlowMessage = "> 250MΩ";
            }
            else if (Un == 100)
            {
                ranges = Ranges.Riso100VRanges;
                overFlowMessage = "> 500MΩ";
            }
            else if (Un == 250)
            {
                ranges = Ranges.Riso250VRanges;
                overFlowMessage = "> 1000MΩ";
            }
            else if (Un == 500)
            {
                ranges = Ranges.Riso500VRanges;
                overFlowMessage = "> 1999MΩ";
            }
            else if (Un == 1000)
            {
                ranges = Ranges.Riso1000VRanges;
                overFlowMessage = "> 10GΩ";
            }
            else
            {
                ranges = null;
            }

            return ranges;
        }

        /// <summary>
        /// Returns total harmonic distortion in percent: the root of the summed squares of entries
        /// 1 onward, divided by entry 0, times 100. Worked: [230, 4.6, 2.3] gives √(21.16 + 5.29) =
        /// √26.45 ≈ 5.143, and 5.143 / 230 × 100 ≈ 2.24 %. An empty array throws at harmonics[0]. A
        /// single non-zero entry gives 0. A zero first entry gives Infinity when a later entry is
        /// non-zero, else NaN.
        /// </summary>
        private float CalculateTHD(float[] harmonics)
        {
            float THD = 0;

            for (int i = 1; i < harmonics.Length; i++)
            {
                THD += harmonics[i] * harmonics[i];
            }
            THD = (float)Math.Sqrt(THD);
            THD = THD / harmonics[0] * 100;
            return THD;
        }

        /// <summary>
        /// Formats value based on the given value ranges.
        /// </summary>
        /// <param name="ranges"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            // A fresh en-US culture with a point decimal separator and an empty group separator
            // makes the "N" format produce the same text on any machine; otherwise 1234.5 would
            // print as "1,234.5".
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
            culture.NumberFormat.NumberDecimalSeparator = ".";
            culture.NumberFormat.NumberGroupSeparator = "";

            /*Inifnity -> OFL*/
            if (float.IsInfinity(value))
            {
                // Both +Infinity and −Infinity take this path and show as above the top of the
                // last range. The bound is MaxValue / Multiplicity minus half a unit of the last
                // digit: with Resolution 2 the step is 0.005, so MaxValue 2000 and Multiplicity
                // 1000 give 2 − 0.005 = 1.995 before printing with two decimals. The returned
                // multiplicity is 1, not the range's.
                NumericResultRangeFormat range = ranges[ranges.Length - 1];
                float _step = 0.5f / (float)Math.Pow(10, range.Resolution);
                return new NumericResultFormat(">" + ((range.MaxValue / range.Multiplicity) - _step).ToString("N" + range.Resolution.ToString(), culture), range.Unit, 1);
            }
            /*Not a Number -> error*/
            if (float.IsNaN(value))
            {
                // NaN yields "error" with unit "unknown" and multiplicity 0; the THD rows in
                // GenerateFunctionLogger test for this text.
                return new NumericResultFormat("error", "unknown", 0);
            }

            float minValue = ranges[0].MinValue;
            int j = 0;
            // Picks the first range whose half-open interval [MinValue, MaxValue) holds the value,
            // so a value equal to MaxValue falls to the next range, and the first match wins where
            // ranges overlap. Example: in a range {MinValue 1000, MaxValue 10000, Multiplicity
            // 1000, Resolution 2}, 1530 divides to 1.53 and prints as "1.53" with that range's
            // unit.
            for (; j < ranges.Length; j++)
            {
                if (ranges[j].MinValue <= value && value < ranges[j].MaxValue)
                {
                    break;
                }
            }
            if (j == ranges.Length)
            {
                // With no match, a value below the first range's MinValue is under-range ("UFL",
                // empty unit). Anything else, including a value in a gap between ranges, gets the
                // same ">" text as Infinity.
                if (value < minValue)
                {
                    return new NumericResultFormat("UFL", "", 1);
                }
                NumericResultRangeFormat range = ranges[ranges.Length - 1];
                float _step = 0.5f / (float)Math.Pow(10, range.Resolution);

                return new NumericResultFormat(">" + ((range.MaxValue / range.Multiplicity) - _step).ToString("N" + range.Resolution.ToString(), culture), range.Unit, 1);
            }
            // Scales into the chosen range's unit, rounds to its Resolution decimals and returns
            // the range's Multiplicity with the text.
            value /= ranges[j].Multiplicity;
            return new NumericResultFormat(value.ToString("N" + ranges[j].Resolution.ToString(), culture), ranges[j].Unit, ranges[j].Multiplicity);
        }
        /// <summary>
        /// Repeats Format step for step: the same culture, Infinity and NaN handling, range search
        /// and scaling. For a given table and value, both return the same text.
        /// </summary>
        public static NumericResultFormat FormatLUX(NumericResultRangeFormat[] ranges, float value)
        {


            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
            culture.NumberFormat.NumberDecimalSeparator = ".";
            culture.NumberFormat.NumberGroupSeparator = "";

            /*Inifnity -> OFL*/
            if (float.IsInfinity(value))
            {
                NumericResultRangeFormat range = ranges[ranges.Length - 1];
                float _step = 0.5f / (float)Math.Pow(10, range.Resolution);
                return new NumericResultFormat(">" + ((range.MaxValue / range.Multiplicity) - _step).ToString("N" + range.Resolution.ToString(), culture), range.Unit, 1);
            }
            /*Not a Number -> error*/
            if (float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0);
            }

            float minValue = ranges[0].MinValue;
            int j = 0;
            for (; j < ranges.Length; j++)
            {
                if (ranges[j].MinValue <= value && value < ranges[j].MaxValue)
                {
                    break;
                }
            }
            // The same under-range and over-range outcomes as in Format.
            if (j == ranges.Length)
            {
                if (value < minValue)
                {
                    return new NumericResultFormat("UFL", "", 1);
                }
                NumericResultRangeFormat range = ranges[ranges.Length - 1];
                float _step = 0.5f / (float)Math.Pow(10, range.Resolution);

                return new NumericResultFormat(">" + ((range.MaxValue / range.Multiplicity) - _step).ToString("N" + range.Resolution.ToString(), culture), range.Unit, 1);
            }
            value /= ranges[j].Multiplicity;
            return new NumericResultFormat(value.ToString("N" + ranges[j].Resolution.ToString(), culture), ranges[j].Unit, ranges[j].Multiplicity);
        }

        /// <summary>
        /// Format value to cofranges.
        /// </summary>
        /// <param name="ranges"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static NumericResultFormat FormatPlusMinus(NumericResultRangeFormat[] ranges, float value)
        {
            // A negative value is formatted as its magnitude and then prefixed with "-", so it
            // picks the same range as its positive counterpart: −1530 becomes "-1.53" in the
            // example range from Format. Only the exact text "0" stays unsigned; e.g. −0.3 with
            // Resolution 0 prints "0".
            if (value < 0)
            {
                float value2 = value * -1;
                NumericResultFormat _inner_result = Format(ranges, value2);
                if (_inner_result.Value != "0")
                {
                    _inner_result.Value = _inner_result.Value.Insert(0, "-");
                }
                return _inner_result;
            }
            else
            {
                // Zero, positive values and NaN (which is not below 0) go straight to Format
                // unchanged.
                return Format(ranges, value);
            }
        }
    }
}
