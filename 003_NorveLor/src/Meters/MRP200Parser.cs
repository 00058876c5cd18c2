/*
 * Recognises an MRP-200 identification reply, builds a six-byte enable frame from three serial
 * bytes, and decodes measurement frames into a ResultSet of text entries. ParseData reads a 16-bit
 * flag word at offset 4 through sixteen one-bit BitVector32 sections. From those bits it picks
 * scaling, nominal current, waveform and record type, then hands the whole buffer to an RS, RCDIA
 * or RCDTA constructor. The decoded object is turned into Result entries whose values come from
 * the static Format method and per-quantity range tables. At the end every entry gets its display
 * name from the header section of the meters XML.
 */
using System;
using System.Text;
using System.Collections.Specialized;
using NorveLor.Structures.Base;
using NorveLor.Meters.MRP.MRP200;
using MRP200 = NorveLor.Meters.MRP.MRP200;

namespace NorveLor.Meters
{
    /// <summary>
    /// Holds no instance fields, so every call works from the buffer it is given plus the static
    /// flag sections, and one instance can serve repeated calls.
    /// </summary>
    class MRP200Parser
    {
        /// <summary>
        /// Returns a MeterBasicInformation with name and four-character version when the reply
        /// decodes to text starting with MRP-200 once leading '?' characters are removed. Every
        /// rejection returns null rather than throwing, so callers must read null as "too short or
        /// not this meter". A null buffer throws at the length test.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            Program_Log.LogError("MRP-200");
            // At least 14 raw bytes are required before decoding; shorter buffers return null at
            // once.
            if (data.Length < 14)
            {
                return null;
            }

            // Allocated before the remaining checks and simply discarded whenever a later test
            // returns null.
            MeterBasicInformation bi = new MeterBasicInformation();
            // The .NET ASCII decoder maps each byte above 0x7F to '?', so non-ASCII prefix bytes
            // become question marks that the next line strips together with literal ones.
            String version = System.Text.ASCIIEncoding.ASCII.GetString(data);
            version = version.TrimStart('?');
            // After trimming, 13 characters are needed because the version is read from positions
            // 9 to 12. For example, a 14-byte reply with one leading 0xFF trims to 13 characters
            // and still passes.
            if (version.Length < 13)
            {
                return null;
            }
            // Logs the trimmed text for every candidate that reaches this point, whether or not it
            // matches.
            Program_Log.LogError("Search: " + version.ToString() + ": MRP-200");
            // The comparison is exact and case-sensitive on the first seven characters. On a
            // mismatch the thread waits 50 ms before null is returned, so each failed probe adds
            // that delay to the caller.
            if (version.Substring(0, 7) != "MRP-200")
            {
                System.Threading.Thread.Sleep(50);
                return null;
            }
            // MeterName takes the matched prefix itself, so a non-null result always carries
            // exactly MRP-200 here.
            bi.MeterName = version.Substring(0, 7);
            // Characters 7 and 8 are skipped; the four characters from index 9 become the version
            // text as they are, without trimming or parsing.
            bi.SoftwareVersion = version.Substring(9, 4);

            return bi;
        }

        /// <summary>
        /// Uses the first three bytes of data as input to CreateSequrityCode and prefixes the
        /// five-byte result with the letter N. The six bytes go to Crc.Add, whose returned array is
        /// the frame. data needs at least three bytes or indexing throws.
        /// </summary>
        public byte[] EnableMeter(byte[] data)
        {
            byte[] secCode = CreateSequrityCode(data, 0);
            // The array literal fixes the frame body at six bytes: 'N' followed by code bytes 0 to
            // 4 in order.
            return CommunicationHandlers.Crc.Add(new byte[6] { (byte)'N', secCode[0], secCode[1], secCode[2], secCode[3], secCode[4] });
        }

        /// <summary>
        /// Accepts the reply only when its first byte is 6; any other first byte returns false. An
        /// empty array throws because index 0 is read without a length check.
        /// </summary>
        public bool CheckEnableMeter(byte[] data)
        {
            if (data[0] != 6) // Nie zsynchronizowano
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sixteen chained one-bit sections. Each CreateSection(1, previous) starts where the
        /// previous one ends, so Flaga1 reads bit 0 and FlagaN reads bit N-1 of the flag word, each
        /// yielding 0 or 1. Static initialisers run in textual order, which lets each line refer to
        /// the field above it.
        /// </summary>
        static BitVector32.Section Flaga1 = BitVector32.CreateSection(1);
        static BitVector32.Section Flaga2 = BitVector32.CreateSection(1, Flaga1);
        static BitVector32.Section Flaga3 = BitVector32.CreateSection(1, Flaga2);
        static BitVector32.Section Flaga4 = BitVector32.CreateSection(1, Flaga3);
        static BitVector32.Section Flaga5 = BitVector32.CreateSection(1, Flaga4);
        static BitVector32.Section Flaga6 = BitVector32.CreateSection(1, Flaga5);
        static BitVector32.Section Flaga7 = BitVector32.CreateSection(1, Flaga6);
        static BitVector32.Section Flaga8 = BitVector32.CreateSection(1, Flaga7);
        static BitVector32.Section Flaga9 = BitVector32.CreateSection(1, Flaga8);
        static BitVector32.Section Flaga10 = BitVector32.CreateSection(1, Flaga9);
        static BitVector32.Section Flaga11 = BitVector32.CreateSection(1, Flaga10);
        static BitVector32.Section Flaga12 = BitVector32.CreateSection(1, Flaga11);
        static BitVector32.Section Flaga13 = BitVector32.CreateSection(1, Flaga12);
        static BitVector32.Section Flaga14 = BitVector32.CreateSection(1, Flaga13);
        static BitVector32.Section Flaga15 = BitVector32.CreateSection(1, Flaga14);
        static BitVector32.Section Flaga16 = BitVector32.CreateSection(1, Flaga15);

        /// <summary>
        /// Builds a five-byte code: two bytes holding a CRC of three serial bytes, then those three
        /// bytes, with every byte combined with the key by XOR. serial must hold at least offset +
        /// 3 bytes.
        /// </summary>
        private byte[] CreateSequrityCode(byte[] serial, int offset)
        {
            byte[] key = new byte[5] { 0x00, 0x00, 0x00, 0x00, 0x00 };

            // Slots 0 and 1 start as zero placeholders for the CRC; slots 2 to 4 copy
            // serial[offset] through serial[offset + 2]. Masking a byte with 0xFF leaves it
            // unchanged.
            byte[] data_to_calc_crc = new byte[5] { 0x00, 0x00, (byte)(serial[offset] & 0xFF), (byte)(serial[offset + 1] & 0xFF), (byte)(serial[offset + 2] & 0xFF) };

            // The arguments 2 and 3 point at the three serial bytes inside the buffer, so the
            // placeholder slots are not fed into the CRC.
            uint crc = CommunicationHandlers.Crc.Calculate(data_to_calc_crc, 2, 3); // Calculate CRC
            // The CRC is stored low byte first and any bits above 16 are dropped. For a CRC of
            // 0x1234, slot 0 becomes 0x34 and slot 1 becomes 0x12.
            data_to_calc_crc[0] = (byte)(crc & 0xFF);
            data_to_calc_crc[1] = (byte)(crc >> 8);

            // Both arrays have five entries, so the loop covers every byte of the code, including
            // the copied serial bytes and not only the CRC.
            for (int i = 0; i < data_to_calc_crc.Length; i++)
            {
                data_to_calc_crc[i] = (byte)(data_to_calc_crc[i] ^ key[i]);
            }

            return data_to_calc_crc;
        }

        /// <summary>
        /// Decodes one measurement buffer into a ResultSet. The flag word at bytes 4-5 selects
        /// scaling, nominal current, waveform, the selective and probe options, and which of three
        /// record types to build. At most one record object is created per call, and its fields are
        /// then rendered into Result entries in a fixed order. data must hold at least six bytes
        /// for the flag read; further length needs depend on the record constructors.
        /// </summary>
        public ResultSet ParseData(byte[] data)
        {
            // Every path returns this same instance, either filled or with no entries.
            ResultSet rs = new ResultSet();
            // BitConverter uses machine byte order, so on little-endian hosts data[4] supplies
            // bits 0-7 and data[5] bits 8-15. Example: data[4] = 0x02 and data[5] = 0x01 give
            // 0x0102, which sets Flaga2 and Flaga9. That leads below to an RCDIA record at 30 mA,
            // sine-plus shape, time factor 1 and function factor 1.0.
            ushort flagi = BitConverter.ToUInt16(data, 4);
            // BitVector32 takes an int, so the 16-bit word is widened with zeros and only the
            // defined sections up to bit 15 are read.
            BitVector32 flagiVariable = new BitVector32(flagi);

            MRP.MRP200.RS results1 = null;
            MRP.MRP200.RCDIA results2 = null;
            MRP.MRP200.RCDTA results3 = null;

            // Zero is only a starting value; the switch below always replaces it with 1 or 1000.
            int timeMultiplicity = 0;
            // Switch keys are built by concatenating the 0/1 section values as text, highest flag
            // first; here Flaga5 comes before Flaga4. A set Flaga5 selects 1000 regardless of
            // Flaga4. Two bits can only produce these four keys, so the default never runs.
            switch (flagiVariable[Flaga5] + "" + flagiVariable[Flaga4])
            {
                case "00":
                case "01":
                    timeMultiplicity = 1;
                    break;
                case "10":
                case "11": // 1000
                    timeMultiplicity = 1000;
                    break;
                default:
                    break;
            }

            // NaN would remain only if no case matched, but all eight three-bit keys are listed,
            // so one of 1, 0.001 or 1000 is always chosen. Flaga8 set gives 1000; with it clear,
            // only the pattern 001 gives 0.001.
            float funcMultiplicity = float.NaN;
            switch (flagiVariable[Flaga8] + "" + flagiVariable[Flaga7] + "" + flagiVariable[Flaga6])
            {
                case "000":
                case "010":
                case "011": // 1
                    funcMultiplicity = 1.0f;
                    break;
                case "001": // 0.001
                    funcMultiplicity = 0.001f;
                    break;
                case "100":
                case "101":
                case "110":
                case "111": // 1000
                    funcMultiplicity = 1000;
                    break;
                default:
                    break;
            }

            // Nominal current in mA comes from Flaga11 to Flaga9. Keys 101, 110 and 111 have no
            // case and leave idn at 0, which the rendering below shows as '---' in the current and
            // range-dependent entries.
            int idn = 0;
            switch (flagiVariable[Flaga11] + "" + flagiVariable[Flaga10] + "" + flagiVariable[Flaga9])
            {
                case "000": // 10mA
                    idn = 10;
                    break;
                case "001": // 30mA
                    idn = 30;
                    break;
                case "010": // 100mA
                    idn = 100;
                    break;
                case "011": // 300mA
                    idn = 300;
                    break;
                case "100": // 500mA
                    idn = 500;
                    break;
                default:
                    break;
            }

            // Waveform comes from Flaga14 to Flaga12. All eight keys have a case, so this switch
            // never produces UNKNOWN.
            Shape shape = Shape.UNKNOWN;
            switch (flagiVariable[Flaga14] + "" + flagiVariable[Flaga13] + "" + flagiVariable[Flaga12])
            {
                case "000": // SINUSOIDA +
                    shape = Shape.SinPLUS;
                    break;
                case "001": // SINUSOIDA -
                    shape = Shape.SinMIN;
                    break;
                case "010": // IMPULS +
                    shape = Shape.PulsPLUS;
                    break;
                case "011": // IMPULS -
                    shape = Shape.PulsMIN;
                    break;
                case "100": // IMPULS DC +
                    shape = Shape.PulsDCPLUS;
                    break;
                case "101": // IMPULS DC -
                    shape = Shape.PulsDCMIN;
                    break;
                case "110": // DC +
                    shape = Shape.DCPLUS;
                    break;
                case "111": // DC -
                    shape = Shape.DCMIN;
                    break;
                default:
                    break;
            }


            // Flaga15 and Flaga16 are single options that are passed only to the RCDIA and RCDTA
            // constructors.
            bool selective = flagiVariable[Flaga15] == 1;

            bool ubSonda = flagiVariable[Flaga16] == 1;

            // Record type comes from Flaga3 to Flaga1: 001 builds RS, 010 builds RCDIA, and 100,
            // 101 and 110 build RCDTA with a last argument of 1, 2 or 5. Keys 000, 011 and 111
            // build nothing, so all three variables stay null and the returned set has no entries.
            // At most one variable is assigned, so at most one rendering block below runs.
            switch (flagiVariable[Flaga3] + "" + flagiVariable[Flaga2] + "" + flagiVariable[Flaga1])
            {
                case "001":
                    // RS receives only the two scale factors, not the current, shape or option
                    // flags.
                    results1 = new MRP.MRP200.RS(data, funcMultiplicity, timeMultiplicity);
                    break;
                case "010":
                    results2 = new MRP.MRP200.RCDIA(data, funcMultiplicity, timeMultiplicity, idn, shape, selective, ubSonda);
                    break;
                case "100":
                    // The last argument is 1, 2 or 5 here; the rendering below picks the ta
                    // identifier from TA_X using the same three values.
                    results3 = new MRP.MRP200.RCDTA(data, funcMultiplicity, timeMultiplicity, idn, shape, selective, ubSonda, 1);
                    break;
                case "101":
                    results3 = new MRP.MRP200.RCDTA(data, funcMultiplicity, timeMultiplicity, idn, shape, selective, ubSonda, 2);
                    break;
                case "110":
                    results3 = new MRP.MRP200.RCDTA(data, funcMultiplicity, timeMultiplicity, idn, shape, selective, ubSonda, 5);
                    break;
                default:
                    break;
            }

            // Reused for every entry. Each entry gets a new Result instance before it is filled,
            // so entries already added to rs are not overwritten.
            NorveLor.Structures.Base.Result result;

            // An RS record gives three entries in order: a header entry, the RS value and the IK
            // value.
            if (results1 != null)
            {
                //---
                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RS;
                // The header value is the enum member name of ResultIdentificator.function
                // converted to text; the RCD header entries below use the same text.
                result.Value = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.function.ToString();
                rs.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RS_RS;
                // The number is formatted only when valueRS is null; any non-null valueRS shows
                // '---' instead.
                if (results1.valueRS == null)
                {
                    // Format picks the first range in the table whose bounds hold rs and scales by
                    // that range's multiplier. Value and unit are joined with one space, so an
                    // empty unit such as the UFL case leaves a trailing space.
                    MRP.MRP200.NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RsRanges, results1.rs);
                    result.Value = nrf.Value + " " + nrf.Unit;
                }
                else
                {
                    result.Value = "---";
                }
                rs.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RS_IK;
                // The same rule applies as for RS: a null valueIK means ik is formatted against
                // the IK range table.
                if (results1.valueIK == null)
                {
                    MRP.MRP200.NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200IkRanges, results1.ik);
                    result.Value = nrf.Value + " " + nrf.Unit;
                }
                else
                {
                    result.Value = "---";
                }

                rs.Results.Add(result);
            }

            // An RCDIA record gives up to six entries in this order: header, Ia for the waveform,
            // selective, probe, nominal current and RE.
            if (results2 != null)
            {
                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCD;
                result.Value = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.function.ToString();
                rs.Results.Add(result);

                result = new Result();
                // The waveform decides both the identifier and which family of range tables
                // formats ia. A SHAPE outside the listed cases adds no Ia entry, but the later
                // entries are still added.
                switch (results2.SHAPE)
                {
                    case Shape.SinPLUS:
                    case Shape.SinMIN:
                        if (results2.SHAPE == Shape.SinPLUS)
                        {
                            result.Identificator = MemoryStructure.ResultIdentificator.RCD_IaSINplus;
                        }
                        else
                        {
                            result.Identificator = MemoryStructure.ResultIdentificator.RCD_IaSINminus;
                        }
                        if (results2.valueia == null)
                        {
                            // The table is chosen by nominal current; an idn with no case, such as
                            // 0 from unlisted flag codes, gives '---'. Sine shapes have tables for
                            // all five currents.
                            switch (results2.idn)
                            {
                                case 10:
                                    {
                                        NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDIaSin10mARanges, results2.ia);
                                        result.Value = nrf.Value + " " + nrf.Unit;
                                    }
                                    break;
                                case 30:
                                    {
                                        NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDIaSin30mARanges, results2.ia);
                                        result.Value = nrf.Value + " " + nrf.Unit;
                                    }
                                    break;
                                case 100:
                                    {
                                        NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDIaSin100mARanges, results2.ia);
                                        result.Value = nrf.Value + " " + nrf.Unit;
                                    }
                                    break;
                                case 300:
                                    {
                                        NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDIaSin300mARanges, results2.ia);
                                        result.Value = nrf.Value + " " + nrf.Unit;
                                    }
                                    break;
                                case 500:
                                    {
                                        NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDIaSin500mARanges, results2.ia);
                                        result.Value = nrf.Value + " " + nrf.Unit;
                                    }
                                    break;
                                default:
                                    result.Value = "---";
                                    break;
                            }
                        }
                        else
                        {
                            result.Value = "---";
                        }

                        // The entry is added even when its value is '---', so the Ia identifier
                        // still appears with a placeholder.
                        rs.Results.Add(result);

                        break;
                    case Shape.PulsPLUS:
                    case Shape.PulsMIN:
                    case Shape.PulsDCPLUS:
                    case Shape.PulsDCMIN:
                        if (results2.SHAPE == Shape.PulsPLUS)
                        {
                            result.Identificator = MemoryStructure.ResultIdentificator.RCD_IaPULSEplus;
                        }
                        else if (results2.SHAPE == Shape.PulsMIN)
                        {
                            result.Identificator = MemoryStructure.ResultIdentificator.RCD_IaPULSEminus;
                        }
                        else if (results2.SHAPE == Shape.PulsDCPLUS)
                        {
                            result.Identificator = MemoryStructure.ResultIdentificator.RCD_IaPULSEDCplus;
                        }
                        else
                        {
                            result.Identificator = MemoryStructure.ResultIdentificator.RCD_IaPULSEDCminus;
                        }

                        if (results2.valueia == null)
                        {
                            // Pulse shapes have tables here only for 10, 30, 100 and 300 mA, so
                            // idn 500 falls to the default and shows '---'.
                            switch (results2.idn)
                            {
                                case 10:
                                    {
                                        NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDIaPuls10mARanges, results2.ia);
                                        result.Value = nrf.Value + " " + nrf.Unit;
                                    }
                                    break;
                                case 30:
                                    {
                                        NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDIaPuls30mARanges, results2.ia);
                                        result.Value = nrf.Value + " " + nrf.Unit;
                                    }
                                    break;
                                case 100:
                                    {
                                        NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDIaPuls100mARanges, results2.ia);
                                        result.Value = nrf.Value + " " + nrf.Unit;
                                    }
                                    break;
                                case 300:
                                    {
                                        NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDIaPuls300mARanges, results2.ia);
                                        result.Value = nrf.Value + " " + nrf.Unit;
                                    }
                                    break;
                                default:
                                    result.Value = "---";
                                    break;
                            }
                        }
                        else
                        {
                            result.Value = "---";
                        }

                        rs.Results.Add(result);
                        break;
                    case Shape.DCPLUS:
                    case Shape.DCMIN:
                        if (results2.SHAPE == Shape.DCPLUS)
                        {
                            result.Identificator = MemoryStructure.ResultIdentificator.RCD_IaDCplus;
                        }
                        else
                        {
                            result.Identificator = MemoryStructure.ResultIdentificator.RCD_IaDCminus;
                        }

                        if (results2.valueia == null)
                        {
                            // DC shapes likewise cover 10 to 300 mA only; 500 mA shows '---'.
                            switch (results2.idn)
                            {
                                case 10:
                                    {
                                        NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDIaDC10mARanges, results2.ia);
                                        result.Value = nrf.Value + " " + nrf.Unit;
                                    }
                                    break;
                                case 30:
                                    {
                                        NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDIaDC30mARanges, results2.ia);
                                        result.Value = nrf.Value + " " + nrf.Unit;
                                    }
                                    break;
                                case 100:
                                    {
                                        NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDIaDC100mARanges, results2.ia);
                                        result.Value = nrf.Value + " " + nrf.Unit;
                                    }
                                    break;
                                case 300:
                                    {
                                        NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDIaDC300mARanges, results2.ia);
                                        result.Value = nrf.Value + " " + nrf.Unit;
                                    }
                                    break;
                                default:
                                    result.Value = "---";
                                    break;
                            }
                        }
                        else
                        {
                            result.Value = "---";
                        }

                        rs.Results.Add(result);
                        break;
                    default:
                        break;
                }


                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCD_SE;
                // Boolean options are rendered as the fixed texts YES and NO.
                if (results2.SELECTIVE == true)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }

                rs.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCD_PROBE;
                if (results2.UBSONDA == true)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }

                rs.Results.Add(result);


                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCD_IDN;
                // The nominal current is shown as text from a fixed list; idn 0 or any other value
                // shows '---'.
                switch (results2.idn)
                {
                    case 10:
                        result.Value = "10 mA";
                        break;
                    case 30:
                        result.Value = "30 mA";
                        break;
                    case 100:
                        result.Value = "100 mA";
                        break;
                    case 300:
                        result.Value = "300 mA";
                        break;
                    case 500:
                        result.Value = "500 mA";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }

                rs.Results.Add(result);


                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCD_RE;
                // RE uses a table for each of the five nominal currents regardless of waveform,
                // and is formatted only when valuere is null.
                if (results2.valuere == null)
                {
                    switch (results2.idn)
                    {
                        case 10:
                            {
                                NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDRe10mARanges, results2.re);
                                result.Value = nrf.Value + " " + nrf.Unit;
                            }
                            break;
                        case 30:
                            {
                                NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDRe30mARanges, results2.re);
                                result.Value = nrf.Value + " " + nrf.Unit;
                            }
                            break;
                        case 100:
                            {
                                NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDRe100mARanges, results2.re);
                                result.Value = nrf.Value + " " + nrf.Unit;
                            }
                            break;
                        case 300:
                            {
                                NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDRe300mARanges, results2.re);
                                result.Value = nrf.Value + " " + nrf.Unit;
                            }
                            break;
                        case 500:
                            {
                                NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDRe500mARanges, results2.re);
                                result.Value = nrf.Value + " " + nrf.Unit;
                            }
                            break;
                        default:
                            result.Value = "---";
                            break;
                    }
                }
                else
                {
                    result.Value = "---";
                }

                rs.Results.Add(result);
            }

            // An RCDTA record gives entries in this order: header, one ta entry, selective, probe,
            // nominal current and UB.
            if (results3 != null)
            {
                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCD;
                result.Value = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.function.ToString();
                rs.Results.Add(result);

                result = new Result();
                // The identifier combines the waveform with TA_X. Every waveform uses the same ta
                // range table, so only the identifier differs between cases.
                switch (results3.SHAPE)
                {
                    case Shape.SinPLUS:
                        // A TA_X other than 1, 2 or 5 leaves the identifier at whatever a new
                        // Result holds by default, while the value is still set and the entry
                        // added.
                        switch (results3.TA_X)
                        {
                            case 1:
                                result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta1xSINplus;
                                break;
                            case 2:
                                result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta2xSINplus;
                                break;
                            case 5:
                                result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta5xSINplus;
                                break;
                            default:
                                break;
                        }
                        // ta is formatted only when valueta is null; otherwise the entry shows
                        // '---'.
                        if (results3.valueta == null)
                        {
                            NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDtaRanges, results3.ta);
                            result.Value = nrf.Value + " " + nrf.Unit;
                        }
                        else
                        {
                            result.Value = "---";
                        }
                        rs.Results.Add(result);

                        break;
                    case Shape.SinMIN:
                        {
                            // Each case from here on creates its own Result, replacing the one
                            // made before the switch.
                            result = new Result();
                            switch (results3.TA_X)
                            {
                                case 1:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta1xSINmin;
                                    break;
                                case 2:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta2xSINmin;
                                    break;
                                case 5:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta5xSINmin;
                                    break;
                                default:
                                    break;
                            }
                            if (results3.valueta == null)
                            {
                                NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDtaRanges, results3.ta);
                                result.Value = nrf.Value + " " + nrf.Unit;
                            }
                            else
                            {
                                result.Value = "---";
                            }
                            rs.Results.Add(result);
                        }
                        break;
                    case Shape.PulsPLUS:
                        {
                            result = new Result();
                            switch (results3.TA_X)
                            {
                                case 1:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta1xPULSEplus;
                                    break;
                                case 2:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta2xPULSEplus;
                                    break;
                                case 5:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta5xPULSEplus;
                                    break;
                                default:
                                    break;
                            }
                            if (results3.valueta == null)
                            {
                                NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDtaRanges, results3.ta);
                                result.Value = nrf.Value + " " + nrf.Unit;
                            }
                            else
                            {
                                result.Value = "---";
                            }
                            rs.Results.Add(result);
                        }
                        break;
                    case Shape.PulsMIN:
                        {
                            result = new Result();
                            switch (results3.TA_X)
                            {
                                case 1:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta1xPULSEmin;
                                    break;
                                case 2:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta2xPULSEmin;
                                    break;
                                case 5:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta5xPULSEmin;
                                    break;
                                default:
                                    break;
                            }
                            if (results3.valueta == null)
                            {
                                NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDtaRanges, results3.ta);
                                result.Value = nrf.Value + " " + nrf.Unit;
                            }
                            else
                            {
                                result.Value = "---";
                            }
                            rs.Results.Add(result);
                        }
                        break;
                    case Shape.PulsDCPLUS:
                        {
                            result = new Result();
                            switch (results3.TA_X)
                            {
                                case 1:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta1xPULSEDCplus;
                                    break;
                                case 2:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta2xPULSEDCplus;
                                    break;
                                case 5:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta5xPULSEDCplus;
                                    break;
                                default:
                                    break;
                            }
                            if (results3.valueta == null)
                            {
                                NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDtaRanges, results3.ta);
                                result.Value = nrf.Value + " " + nrf.Unit;
                            }
                            else
                            {
                                result.Value = "---";
                            }
                            rs.Results.Add(result);
                        }
                        break;
                    case Shape.PulsDCMIN:
                        {
                            result = new Result();
                            switch (results3.TA_X)
                            {
                                case 1:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta1xPULSEDCmin;
                                    break;
                                case 2:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta2xPULSEDCmin;
                                    break;
                                case 5:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta5xPULSEDCmin;
                                    break;
                                default:
                                    break;
                            }
                            if (results3.valueta == null)
                            {
                                NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDtaRanges, results3.ta);
                                result.Value = nrf.Value + " " + nrf.Unit;
                            }
                            else
                            {
                                result.Value = "---";
                            }
                            rs.Results.Add(result);
                        }
                        break;
                    case Shape.DCPLUS:
                        {
                            result = new Result();
                            switch (results3.TA_X)
                            {
                                case 1:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta1xDCplus;
                                    break;
                                case 2:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta2xDCplus;
                                    break;
                                case 5:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta5xDCplus;
                                    break;
                                default:
                                    break;
                            }
                            if (results3.valueta == null)
                            {
                                NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDtaRanges, results3.ta);
                                result.Value = nrf.Value + " " + nrf.Unit;
                            }
                            else
                            {
                                result.Value = "---";
                            }
                            rs.Results.Add(result);
                        }
                        break;
                    case Shape.DCMIN:
                        {
                            result = new Result();
                            switch (results3.TA_X)
                            {
                                case 1:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta1xDCmin;
                                    break;
                                case 2:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta2xDCmin;
                                    break;
                                case 5:
                                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta5xDCmin;
                                    break;
                                default:
                                    break;
                            }
                            if (results3.valueta == null)
                            {
                                NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDtaRanges, results3.ta);
                                result.Value = nrf.Value + " " + nrf.Unit;
                            }
                            else
                            {
                                result.Value = "---";
                            }
                            rs.Results.Add(result);
                        }
                        break;
                    default:
                        break;
                }



                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCD_SE;
                if (results3.SELECTIVE == true)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }

                rs.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCD_PROBE;
                if (results3.UBSONDA == true)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }

                rs.Results.Add(result);


                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCD_IDN;
                switch (results3.idn)
                {
                    case 10:
                        result.Value = "10 mA";
                        break;
                    case 30:
                        result.Value = "30 mA";
                        break;
                    case 100:
                        result.Value = "100 mA";
                        break;
                    case 300:
                        result.Value = "300 mA";
                        break;
                    case 500:
                        result.Value = "500 mA";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
                rs.Results.Add(result);


                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCD_UB;
                // UB is formatted against its own table only when valueub is null. Unlike the Ia
                // and RE entries, it does not depend on idn.
                if (results3.valueub == null)
                {
                    {
                        NumericResultFormat nrf = MRP200Parser.Format(MRP.MRP200.Ranges.MRP200RCDUbRanges, results3.Ub);
                        result.Value = nrf.Value + " " + nrf.Unit;
                    }
                }
                else
                {
                    result.Value = "---";
                }

                rs.Results.Add(result);
            }

            // Names are filled only after all entries exist. Each identifier's enum name is the
            // lookup key in the header section, so renaming an enum member changes the key used
            // for that lookup.
            MetersXmlHandler xmlHeader = new MetersXmlHandler("header");
            for (int i = 0; i < rs.Results.Count; i++)
            {
                rs.Results[i].Name = xmlHeader.GetHeaderName(rs.Results[i].Identificator.ToString());
            }
            // The set may be empty but is never null.
            return rs;
        }

        /// <summary>
        /// Converts a raw value into display text using an ordered range table. The first range
        /// with MinValue &lt;= value &lt; MaxValue wins; the value is divided by its Multiplicity
        /// and printed with Resolution decimals. Non-finite values return error/unknown with
        /// multiplier 0, and values below the first minimum return UFL. Anything else that fits no
        /// range returns '&gt;' plus the top of the last range. ranges must be non-empty or reading
        /// element 0 throws.
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            // This check comes first so that NaN, which fails every comparison, and infinities
            // never reach the range search.
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0);
            }

            int i;
            // The underflow test uses the first entry's minimum, so tables are expected to list
            // ranges from lowest upward. A value in a gap between ranges that lies above this
            // minimum is reported the same way as one above the top.
            float min = ranges[0].MinValue;


            // After the loop, i equals ranges.Length exactly when no range matched, which the test
            // below relies on.
            for (i = 0; i < ranges.Length; i++)
            {
                if (ranges[i].MinValue <= value && value < ranges[i].MaxValue)
                {
                    break;
                }
            }

            // A fresh en-US culture with '.' as decimal separator and no group separator keeps the
            // text independent of the host culture. For example, 12345.6 at one decimal prints as
            // 12345.6, with no thousands comma.
            System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-US");
            cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
            cultureInfo.NumberFormat.NumberGroupSeparator = "";

            // Upper bounds are exclusive, so a value exactly equal to the last range's MaxValue
            // also lands here and is shown with '>'.
            if (i == ranges.Length)
            {
                if (value < min)
                {
                    return new NumericResultFormat("UFL", "", 1);
                }
                else
                {
                    NumericResultRangeFormat nrrf = ranges[ranges.Length - 1];
                    // Half a unit of the last shown digit is subtracted from the scaled maximum of
                    // the last range. Example: MaxValue 2000, Multiplicity 1 and Resolution 1 give
                    // 0.5 / 10 = 0.05, and 2000 - 0.05 = 1999.95 before formatting.
                    float minimalPositveValue = 0.5f / (float)(Math.Pow(10, nrrf.Resolution));
                    // The returned multiplier is 1 here rather than the last range's Multiplicity,
                    // even though the text is already scaled by it.
                    return new NumericResultFormat(">" + (nrrf.MaxValue / nrrf.Multiplicity - minimalPositveValue).ToString("N" + nrrf.Resolution, cultureInfo), nrrf.Unit, 1);
                }
            }
            // Example: a range with Multiplicity 1000 and Resolution 2 turns 2500 into 2.5 and
            // prints 2.50 with that range's unit. The range's multiplier is returned alongside the
            // text.
            value = value / ranges[i].Multiplicity;
            return new NumericResultFormat(value.ToString("N" + ranges[i].Resolution, cultureInfo), ranges[i].Unit, ranges[i].Multiplicity);
        }
    }
}
