/*
 * Turns raw byte frames from an MRP-201 meter into display data. ParseVersionFrame checks that a
 * version frame starts with the MRP-201 name and pulls out the name and software version.
 * ParseData wraps the memory frame in an RCD object. It then adds one Result per measured or
 * configured quantity to a ResultSet, in a fixed order. The four waveform groups are handled by
 * Generate_RCD_SHAPE_SINUS. Numeric readings are turned into value and unit strings by Format,
 * which looks the value up in a range table. Display names are filled in last, from the "header"
 * XML lookup, after every result has been added.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using static NorveLor.Structures.Base.MemoryStructure;

using NorveLor;
using NorveLor.Structures.Base;
using Ranges = NorveLor.Meters.MRP.MRP201.Ranges;
using NumericResultFormat = NorveLor.Meters.MRP.MRP201.NumericResultFormat;
using NumericResultRangeFormat = NorveLor.Meters.MRP.MRP201.NumericResultRangeFormat;

namespace NorveLor.Meters
{
	/// <summary>
	/// Has no fields and keeps no state between calls, so each parse depends only on its argument.
	/// Format is static and can be called without an instance.
	/// </summary>
	class MRP201Parser
	{
		#region [Version Frame]
		/// <summary>
		/// Parses the basic information from meter's version frame.
		/// </summary>
		/// <param name="data">Raw data to parse.</param>
		/// <returns>Null if data is invalid, parsed structure otherwise.</returns>
		public MeterBasicInformation ParseVersionFrame(byte[] data)
		{
			//Structures to modify
			MeterBasicInformation info = null;

			//Validate data
			if (data.Length < 14) {
				// Fourteen bytes is the least that can hold the name at offset 0 and the four
				// version characters at offsets 10 to 13. A shorter array returns null here,
				// before any Substring call could throw. A null array is not checked and fails on
				// the Length access.
				return null;
			}

			//Create structures
			info = new MeterBasicInformation();

			//Parse variables
			string fullString = System.Text.Encoding.ASCII.GetString(data);
			// Runs for every frame that passes the length check, before the name test, so frames
			// from other meters are logged too.
			Program_Log.LogError("Search: " + fullString.ToString() + ": MRP-201");
			// The comparison is exact and case-sensitive. Any other seven leading characters make
			// the method return null, even though a MeterBasicInformation has already been
			// created.
			if (fullString.Substring(0,7) != "MRP-201") {
				return null;
			}
			// ASCII decoding gives one character per byte, so these string offsets are the same as
			// byte offsets. Characters 7 to 9 are skipped, and anything after offset 13 is
			// ignored.
			info.MeterName = fullString.Substring(0, 7);
			info.SoftwareVersion = fullString.Substring(10, 4);

			//Return structure
			return info;
		}
		#endregion
		#region [Data Frame]
		/// <summary>
		/// Parses RCD memory frame.
		/// </summary>
		/// <param name="data">Raw data to parse.</param>
		/// <returns>Null if data is invalid, resultset structure otherwise.</returns>
		public ResultSet ParseData(byte[] data)
		{
			// All frame decoding happens inside the RCD constructor. This method only reads the
			// properties it exposes and does not inspect data itself.
			MRP.MRP201.RCD RCD_Frame = new MRP.MRP201.RCD(data);
			ResultSet resultset = new ResultSet();
			Result result;
			NumericResultFormat f;



			//Generate results
            result = new Result();
            // The first entry marks the result set as an RCD measurement. Results are appended in
            // a fixed order, and the header names are matched to them by identifier at the end.
            result.Identificator = MemoryStructure.ResultIdentificator.RCD;
            // The value is the text name of the enum member ResultIdentificator.function. It is a
            // constant and does not come from the frame.
            result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(result);


            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RCD_AUTORESULT;
            // In Manual mode there is no automatic verdict, so "NO" is stored. In every other mode
            // the boolean Verdict becomes "GOOD" or "BAD".
            if(RCD_Frame.Mode == MRP.MRP201.RCD.WA.Manual)
            {
                result.Value = "NO"; 
            }
            else
            {
                result.Value = (RCD_Frame.Verdict == true ? "GOOD" : "BAD");                
            }

            resultset.Results.Add(result);


            // Each call adds the results for one waveform group, starting from that group's first
            // identifier. The last argument is a shape number that picks the current range tables
            // for pair index 4 in the helper: 1 for sinus, 2 for pulse, 3 for pulse_dc and 4 for
            // dc. The helper adds to the same ResultSet object and returns it, so these groups
            // appear in this order.
            resultset = Generate_RCD_SHAPE_SINUS(RCD_Frame.sinus.shape, RCD_Frame.sinus.shape_flags, resultset, MemoryStructure.ResultIdentificator.RCD_ta05xSINplus, RCD_Frame.RCD_TYPE, RCD_Frame.IDN, 1);
            resultset = Generate_RCD_SHAPE_SINUS(RCD_Frame.pulse.shape, RCD_Frame.pulse.shape_flags, resultset, MemoryStructure.ResultIdentificator.RCD_ta05xPULSEplus, RCD_Frame.RCD_TYPE, RCD_Frame.IDN, 2);
            resultset = Generate_RCD_SHAPE_SINUS(RCD_Frame.pulse_dc.shape, RCD_Frame.pulse_dc.shape_flags, resultset, MemoryStructure.ResultIdentificator.RCD_ta05xPULSEDCplus, RCD_Frame.RCD_TYPE, RCD_Frame.IDN, 3);
            resultset = Generate_RCD_SHAPE_SINUS(RCD_Frame.dc.shape, RCD_Frame.dc.shape_flags, resultset, MemoryStructure.ResultIdentificator.RCD_ta05xDCplus, RCD_Frame.RCD_TYPE, RCD_Frame.IDN, 4);



            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RCD_TYPE;
            // Only the three listed SEL values set a Value: "[]", "[S]" or "[G]". Any other value
            // reaches the Add with no Value assigned here.
            switch (RCD_Frame.RCD_TYPE)
            {
				case MRP.MRP201.RCD.SEL.GENERAL_PURPOSE:
					result.Value = "[]";
					break;

                case MRP.MRP201.RCD.SEL.SELECTIVE:
                    result.Value = "[S]";
                    break;

                case MRP.MRP201.RCD.SEL.SHORT_DELAY:
                    result.Value = "[G]";
                    break;
            }
            resultset.Results.Add(result);


            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.RCD_IDN;
            // The raw IDN number gets an " mA" suffix with no range formatting, for example 30
            // becomes "30 mA".
            result.Value = RCD_Frame.IDN.ToString()+" mA";
            resultset.Results.Add(result);


            result = new Result();
            result.Identificator = ResultIdentificator.RCD_UL;
            // Each of the three known UL settings maps to a fixed voltage string. Any other value
            // shows "---".
            switch(RCD_Frame.ul)
            {
                case MRP.MRP201.RCD.UL.V_12_5:
                    result.Value = "12.5 V";
                    break;

                case MRP.MRP201.RCD.UL.V_25:
                    result.Value = "25 V";
                    break;

                case MRP.MRP201.RCD.UL.V_50:
                    result.Value = "50 V";
                    break;

                default:
                    result.Value = "---";
                    break;
            }
            resultset.Results.Add(result);
            

            result = new Result();
            result.Identificator = ResultIdentificator.RCD_UB;
            // A NaN UB means no reading, and it shows "---" instead of going through Format.
            // Format would turn NaN into "error" instead.
            if (!float.IsNaN(RCD_Frame.UB)) {
				// The text is Format's number string and unit joined by one space.
				f = Format(Ranges.RCDUbRanges, RCD_Frame.UB);
				result.Value = f.Value + " " + f.Unit;
			}
			else {
				result.Value = "---";
			}

			resultset.Results.Add(result);


			result = new Result();
			result.Identificator = MemoryStructure.ResultIdentificator.RCD_RE;
			if (!float.IsNaN(RCD_Frame.RE)) {
				// The range table for RE depends on the IDN. Only 10, 30, 100, 300 and 500 have
				// tables. Any other IDN shows "---" even when RE holds a number.
				switch (RCD_Frame.IDN) {
					case 10:
						f = Format(Ranges.RCDRe10mARanges, RCD_Frame.RE);
						result.Value = f.Value + " " + f.Unit;
						break;

					case 30:
						f = Format(Ranges.RCDRe30mARanges, RCD_Frame.RE);
						result.Value = f.Value + " " + f.Unit;
						break;

					case 100:
						f = Format(Ranges.RCDRe100mARanges, RCD_Frame.RE);
						result.Value = f.Value + " " + f.Unit;
						break;

					case 300:
						f = Format(Ranges.RCDRe300mARanges, RCD_Frame.RE);
						result.Value = f.Value + " " + f.Unit;
						break;

					case 500:
						f = Format(Ranges.RCDRe500mARanges, RCD_Frame.RE);
						result.Value = f.Value + " " + f.Unit;
						break;

					default:
						result.Value = "---";
						break;
				}
			}
			else {
				result.Value = "---";
			}
			resultset.Results.Add(result);
            // The KIND result is only added outside Manual mode. A manual frame's result set
            // therefore has one entry fewer, with no RCD_KIND identifier.
            if(RCD_Frame.Mode != MRP.MRP201.RCD.WA.Manual)
            {
                result = new Result();
                result.Identificator = ResultIdentificator.RCD_KIND;
                // A, B and AC map to the matching letters. Any other KIND value shows "---".
                switch (RCD_Frame.RCD_KIND)
                {
                    case MRP.MRP201.RCD.KIND.A:
                        result.Value = "A";
                        break;

                    case MRP.MRP201.RCD.KIND.B:
                        result.Value = "B";
                        break;

                    case MRP.MRP201.RCD.KIND.AC:
                        result.Value = "AC";
                        break;

                    default:
                        result.Value = "---";
                        break;
                }
                resultset.Results.Add(result);
            }





            // Must run after every result has been added, the shape-group results included. Any
            // result added after this loop would be left without a Name.
            MetersXmlHandler xml = new MetersXmlHandler("header");

			for (int i = 0; i < resultset.Results.Count; i++) {
				// The lookup key is the identifier's enum member name, so renaming an enum member
				// changes which header entry is found.
				resultset.Results[i].Name = xml.GetHeaderName(resultset.Results[i].Identificator.ToString());
			}

			return resultset;
		}

        /// <summary>
        /// Adds up to ten results for one waveform group. Entry i of data goes to identifier
        /// StartEnum + i, and its flags come from shape_flags[i / 2]. Even entries use the Plus
        /// flags and odd entries use the Min flags, so each flag record covers one pair of
        /// readings. Pairs 0 to 3 are formatted with time range tables picked by RCD_TYPE. Pair 4
        /// uses current range tables picked by idn and RCD_SHAPE. Results go into the passed
        /// resultset, and that same object is returned.
        /// </summary>
        private ResultSet Generate_RCD_SHAPE_SINUS(List<float> data, List<MRP.MRP201.RCD_SHAPE_FLAGS> shape_flags, ResultSet resultset, ResultIdentificator StartEnum, MRP.MRP201.RCD.SEL RCD_TYPE, uint idn, int RCD_SHAPE)
        {
            //generate ResultSet
            Result result;
            // Holds Format's output. Each case sets it before reading it, so nothing carries over
            // between loop passes.
            NumericResultFormat f;


            // Only the first data.Count - 2 entries are visited. With 12 entries, i runs from 0 to
            // 9 and every case below is reached. With 10 entries the pair at 8 and 9 is never
            // visited. When Count is 2 or less the loop body does not run.
            for (int i = 0; i < data.Count - 2; i++)
            {
                // Each case is an explicit branch, so a maintainer changing one pair must change
                // both its Plus and its Min case. An index above 9 matches no case and adds
                // nothing.
                switch (i)
                {
                    // An entry that is NaN adds no result at all. This differs from a reading
                    // whose Done flag is false, which still adds a "---" result.
                    case 0:
                        //+UFS:
                        if (!float.IsNaN(data[i]))
                        {
                            result = new Result();
                            // Enum arithmetic: the identifiers after StartEnum must be declared in
                            // the same order as the data entries. For example, i = 3 gives the
                            // fourth identifier of the group.
                            result.Identificator = StartEnum + i;


                            //if short or selective
                            if (shape_flags[0].Done_Plus)
                            {
                                // The flags are checked in a fixed order. If Done is false the
                                // result is "---". If Done is true and RCD is false it is "!RCD".
                                // Only when both are true is the reading formatted.
                                if (!shape_flags[0].RCD_Plus)
                                {
                                    result.Value = "!RCD";
                                }
                                else
                                {
                                    // Only SELECTIVE uses the selective time table.
                                    // GENERAL_PURPOSE, SHORT_DELAY and any other type use the
                                    // general/short table.
                                    if (RCD_TYPE == MRP.MRP201.RCD.SEL.SELECTIVE)
                                    {
                                        f = Format(Ranges.RCDtaSelective_x05_x1_Ranges, data[i]);
                                        // Value and unit are joined with no space here. The
                                        // current results for pair 4 and the values in ParseData
                                        // put one space between them.
                                        result.Value = f.Value + f.Unit;
                                    }
                                    else
                                    {
                                        f = Format(Ranges.RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                        result.Value = f.Value + f.Unit;
                                    }
                                }
                            }
                            else
                            {
                                result.Value = "---";
                            }

                            resultset.Results.Add(result);



                        }
                        break;

                    case 1:
                        //+UFS minus
                        if (!float.IsNaN(data[i]))
                        {
                            // The Min reading of pair 0 uses the same tables as its Plus reading.
                            // It is gated by Done_Min and RCD_Min instead.
                            result = new Result();
                            result.Identificator = StartEnum + i;

                            //if short or selective
                            if (shape_flags[0].Done_Min)
                            {
                                // A false RCD_Min gives "!RCD" only when Done_Min is true.
                                // Otherwise the "---" branch below is taken.
                                if (!shape_flags[0].RCD_Min)
                                {
                                    result.Value = "!RCD";
                                }
                                else
                                {
                                    if (RCD_TYPE == MRP.MRP201.RCD.SEL.SELECTIVE)
                                    {
                                        f = Format(Ranges.RCDtaSelective_x05_x1_Ranges, data[i]);
                                        result.Value = f.Value + f.Unit;
                                    }
                                    else
                                    {
                                        f = Format(Ranges.RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                        result.Value = f.Value + f.Unit;
                                    }
                                }
                            }
                            else
                            {
                                result.Value = "---";
                            }

                            resultset.Results.Add(result);



                        }
                        break;

                    case 2:
                        //x1 UFS
                        if (!float.IsNaN(data[i]))
                        {
                            // Pair index 1 starts here, so the flags read below come from
                            // shape_flags[1].
                            result = new Result();
                            result.Identificator = StartEnum + i;

                            //if short or selective
                            if (shape_flags[1].Done_Plus)
                            {
                                if (!shape_flags[1].RCD_Plus)
                                {
                                    result.Value = "!RCD";
                                }
                                else
                                {
                                    // Pair 1 still uses the x05_x1 time tables, the same as pair
                                    // 0. The selective/general choice follows the same rule.
                                    if (RCD_TYPE == MRP.MRP201.RCD.SEL.SELECTIVE)
                                    {
                                        f = Format(Ranges.RCDtaSelective_x05_x1_Ranges, data[i]);
                                        result.Value = f.Value + f.Unit;
                                    }
                                    else
                                    {
                                        f = Format(Ranges.RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                        result.Value = f.Value + f.Unit;
                                    }
                                }
                            }
                            else
                            {
                                result.Value = "---";
                            }


                            resultset.Results.Add(result);



                        }
                        break;

                    case 3:
                        //x1 UFS minus
                        if (!float.IsNaN(data[i]))
                        {
                            result = new Result();
                            result.Identificator = StartEnum + i;

                            //if short or selective
                            if (shape_flags[1].Done_Min)
                            {
                                if (!shape_flags[1].RCD_Min)
                                {
                                    result.Value = "!RCD";
                                }
                                else
                                {
                                    if (RCD_TYPE == MRP.MRP201.RCD.SEL.SELECTIVE)
                                    {
                                        f = Format(Ranges.RCDtaSelective_x05_x1_Ranges, data[i]);
                                        result.Value = f.Value + f.Unit;
                                    }
                                    else
                                    {
                                        f = Format(Ranges.RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                        result.Value = f.Value + f.Unit;
                                    }
                                }
                            }
                            else
                            {
                                result.Value = "---";
                            }

                            resultset.Results.Add(result);



                        }
                        break;

                    case 4:
                        //x2 UFS
                        if (!float.IsNaN(data[i]))
                        {
                            result = new Result();
                            // Pair index 2 starts here, and its flags come from shape_flags[2].
                            result.Identificator = StartEnum + i;

                            //if short or selective
                            if (shape_flags[2].Done_Plus)
                            {
                                if (!shape_flags[2].RCD_Plus)
                                {
                                    result.Value = "!RCD";
                                }
                                else
                                {
                                    if (RCD_TYPE == MRP.MRP201.RCD.SEL.SELECTIVE)
                                    {
                                        // From pair 2 on, the time tables change to the x2
                                        // variants. The selective versus general/short choice
                                        // stays the same.
                                        f = Format(Ranges.RCDtaSelective_x2_Ranges, data[i]);
                                        result.Value = f.Value + f.Unit;
                                    }
                                    else
                                    {
                                        f = Format(Ranges.RCDtaGeneralShort_x2_Ranges, data[i]);
                                        result.Value = f.Value + f.Unit;
                                    }
                                }
                            }
                            else
                            {
                                result.Value = "---";
                            }

                            resultset.Results.Add(result);



                        }
                        break;

                    case 5:
                        //x2 UFS minus
                        if (!float.IsNaN(data[i]))
                        {
                            result = new Result();
                            // The Min partner of pair 2 uses the same x2 tables, gated by
                            // shape_flags[2].Done_Min and RCD_Min.
                            result.Identificator = StartEnum + i;

                            //if short or selective
                            if (shape_flags[2].Done_Min)
                            {
                                if (!shape_flags[2].RCD_Min)
                                {
                                    result.Value = "!RCD";
                                }
                                else
                                {
                                    if (RCD_TYPE == MRP.MRP201.RCD.SEL.SELECTIVE)
                                    {
                                        f = Format(Ranges.RCDtaSelective_x2_Ranges, data[i]);
                                        result.Value = f.Value + f.Unit;
                                    }
                                    else
                                    {
                                        f = Format(Ranges.RCDtaGeneralShort_x2_Ranges, data[i]);
                                        result.Value = f.Value + f.Unit;
                                    }
                                }
                            }
                            else
                            {
                                result.Value = "---";
                            }

                            resultset.Results.Add(result);



                        }
                        break;

                    case 6:
                        //x5 UFS
                        if (!float.IsNaN(data[i]))
                        {
                            result = new Result();
                            // Pair index 3 starts here, with flags from shape_flags[3].
                            result.Identificator = StartEnum + i;

                            //if short or selective
                            if (shape_flags[3].Done_Plus)
                            {
                                if (!shape_flags[3].RCD_Plus)
                                {
                                    result.Value = "!RCD";
                                }
                                else
                                {
                                    if (RCD_TYPE == MRP.MRP201.RCD.SEL.SELECTIVE)
                                    {
                                        // Pair 3 uses the x5 time tables. Its Min partner in the
                                        // next case uses the same tables.
                                        f = Format(Ranges.RCDtaSelective_x5_Ranges, data[i]);
                                        result.Value = f.Value + f.Unit;
                                    }
                                    else
                                    {
                                        f = Format(Ranges.RCDtaGeneralShort_x5_Ranges, data[i]);
                                        result.Value = f.Value + f.Unit;
                                    }
                                }
                            }
                            else
                            {
                                result.Value = "---";
                            }

                            resultset.Results.Add(result);



                        }
                        break;

                    case 7:
                        //x5 UFS minus
                        if (!float.IsNaN(data[i]))
                        {
                            result = new Result();
                            result.Identificator = StartEnum + i;

                            //if short or selective
                            if (shape_flags[3].Done_Min)
                            {
                                if (!shape_flags[3].RCD_Min)
                                {
                                    result.Value = "!RCD";
                                }
                                else
                                {
                                    if (RCD_TYPE == MRP.MRP201.RCD.SEL.SELECTIVE)
                                    {
                                        f = Format(Ranges.RCDtaSelective_x5_Ranges, data[i]);
                                        result.Value = f.Value + f.Unit;
                                    }
                                    else
                                    {
                                        f = Format(Ranges.RCDtaGeneralShort_x5_Ranges, data[i]);
                                        result.Value = f.Value + f.Unit;
                                    }
                                }
                            }
                            else
                            {
                                result.Value = "---";
                            }

                            resultset.Results.Add(result);



                        }
                        break;

                    case 8:
                        //+UFS:
                        if (!float.IsNaN(data[i]))
                        {
                            result = new Result();
                            // Pair index 4 starts here, with flags from shape_flags[4]. Its value
                            // is formatted with current range tables instead of the time tables
                            // used by pairs 0 to 3.
                            result.Identificator = StartEnum + i;

                            //if short or selective
                            if (shape_flags[4].Done_Plus)
                            {
                                if (!shape_flags[4].RCD_Plus)
                                {
                                    result.Value = "!RCD";
                                }
                                else
                                {
                                    // The outer switch on idn picks the 10, 30, 100, 300 or 500
                                    // family of tables. The inner switch on RCD_SHAPE picks the
                                    // table within that family.
                                    switch (idn)
                                    {
                                        case 10:
                                            switch (RCD_SHAPE)
                                            {
                                                // Shape 1, passed for the sinus group, uses the Sin
                                                // table of the chosen idn.
                                                case 1:
                                                    f = Format(Ranges.RCDIaSin10mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

												// Shapes 2 and 3, passed for the pulse and pulse_dc
												// groups, share the same Puls table.
												case 2:
												case 3:
													f = Format(Ranges.RCDIaPuls10mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                // Shape 4, passed for the dc group, uses the DC
                                                // table.
                                                case 4:
                                                    f = Format(Ranges.RCDIaDC10mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                // Any shape number outside 1 to 4 shows "---". The
                                                // flags have already allowed a value here, so the
                                                // dash comes from the shape number alone.
                                                default:
                                                    result.Value = "---";
                                                    break;
                                            }
                                            break;

                                        case 30:
                                            switch (RCD_SHAPE)
                                            {
                                                case 1:
                                                    f = Format(Ranges.RCDIaSin30mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

												case 2:
												case 3:
					                                    f = Format(Ranges.RCDIaPuls30mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                case 4:
                                                    f = Format(Ranges.RCDIaDC30mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                default:
                                                    result.Value = "---";
                                                    break;
                                            }
                                            break;

                                        case 100:
                                            switch (RCD_SHAPE)
                                            {
                                                case 1:
                                                    f = Format(Ranges.RCDIaSin100mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                case 2:
                                                case 3:
                                                    f = Format(Ranges.RCDIaPuls100mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                case 4:
                                                    f = Format(Ranges.RCDIaDC100mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                default:
                                                    result.Value = "---";
                                                    break;
                                            }
                                            break;

                                        case 300:
                                            switch (RCD_SHAPE)
                                            {
                                                case 1:
                                                    f = Format(Ranges.RCDIaSin300mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                case 2:
												case 3:
													f = Format(Ranges.RCDIaPuls300mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                case 4:
                                                    f = Format(Ranges.RCDIaDC300mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                default:
                                                    result.Value = "---";
                                                    break;
                                            }
                                            break;

                                        // For idn 500 only shape 1 has a case. A 500 value from
                                        // the pulse, pulse_dc or dc groups shows "---".
                                        case 500:
                                            switch (RCD_SHAPE)
                                            {
                                                case 1:
                                                    f = Format(Ranges.RCDIaSin300mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                default:
                                                    result.Value = "---";
                                                    break;
                                            }
                                            break;

                                        // An idn with no case shows "---", even though the flags
                                        // allow a value.
                                        default:
                                            result.Value = "---";
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // Done_Plus is false here, so "---" is stored and the measured
                                // number is not shown.
                                result.Value = "---";
                            }

                            // The result is added only inside the non-NaN branch, so each visited
                            // index adds at most one entry.
                            resultset.Results.Add(result);
                        }
                        break;

                    case 9:
                        //+UFS minus
                        if (!float.IsNaN(data[i]))
                        {
                            result = new Result();
                            result.Identificator = StartEnum + i;


                            //if short or selective
                            if (shape_flags[4].Done_Min)
                            {
                                if (!shape_flags[4].RCD_Min)
                                {
                                    result.Value = "!RCD";
                                }
                                else
                                {
                                    // Mirrors the Plus case above with the same idn and shape
                                    // tables. Only the flags differ: Done_Min and RCD_Min of
                                    // shape_flags[4].
                                    switch (idn)
                                    {
                                        case 10:
                                            switch (RCD_SHAPE)
                                            {
                                                case 1:
                                                    f = Format(Ranges.RCDIaSin10mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                case 2:
                                                case 3:
                                                    f = Format(Ranges.RCDIaPuls10mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                case 4:
                                                    f = Format(Ranges.RCDIaDC10mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                default:
                                                    result.Value = "---";
                                                    break;
                                            }
                                            break;

                                        case 30:
                                            switch (RCD_SHAPE)
                                            {
                                                case 1:
                                                    f = Format(Ranges.RCDIaSin30mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                case 2:
                                                case 3:
                                                    f = Format(Ranges.RCDIaPuls30mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                case 4:
                                                    f = Format(Ranges.RCDIaDC30mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                default:
                                                    result.Value = "---";
                                                    break;
                                            }
                                            break;

                                        case 100:
                                            switch (RCD_SHAPE)
                                            {
                                                case 1:
                                                    f = Format(Ranges.RCDIaSin100mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                case 2:
                                                case 3:
                                                    f = Format(Ranges.RCDIaPuls100mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                case 4:
                                                    f = Format(Ranges.RCDIaDC100mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                default:
                                                    result.Value = "---";
                                                    break;
                                            }
                                            break;

                                        case 300:
                                            switch (RCD_SHAPE)
                                            {
                                                case 1:
                                                    f = Format(Ranges.RCDIaSin300mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                case 2:
                                                case 3:
                                                    f = Format(Ranges.RCDIaPuls300mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                case 4:
                                                    f = Format(Ranges.RCDIaDC300mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                default:
                                                    result.Value = "---";
                                                    break;
                                            }
                                            break;

                                        // As in the Plus case, for idn 500 only shape 1 gives a
                                        // formatted value.
                                        case 500:
                                            switch (RCD_SHAPE)
                                            {
                                                case 1:
                                                    f = Format(Ranges.RCDIaSin300mARanges, data[i]);
                                                    result.Value = f.Value + " " + f.Unit;
                                                    break;

                                                default:
                                                    result.Value = "---";
                                                    break;
                                            }
                                            break;

                                        default:
                                            result.Value = "---";
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                result.Value = "---";
                            }

                            resultset.Results.Add(result);



                        }
                        break;
                }
            }

            // This is the same ResultSet object that was passed in, now holding the added entries.
            // The caller assigning it back changes no reference.
            return resultset;
        }




		/// <summary>
		/// Formats a value using the range it falls into.
		/// </summary>
		/// <param name="ranges">Available ranges, ordered from the lowest.</param>
		/// <param name="value">Value to format.</param>
		/// <returns>Formatted value with unit.</returns>
		public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
		{
			//Validate value
			if (float.IsInfinity(value) || float.IsNaN(value)) {
				// An infinite or NaN value never reaches the range search. It returns the literal
				// "error" with unit "unknown" and multiplicity 0.
				return new NumericResultFormat("error", "unknown", 0);
			}

			//Search for closest but bigger value
			int index;
			// Reading ranges[0] first means the array must have at least one entry. An empty array
			// throws here. The stored minimum later separates an underflow from an overflow.
			float minValue = ranges[0].MinValue;
			for (index = 0; index < ranges.Length; index++) {
				// Ranges are half-open: MinValue counts as inside and MaxValue does not, and the
				// first match wins. If no range matches, the loop ends with index equal to
				// ranges.Length.
				if (ranges[index].MinValue <= value && value < ranges[index].MaxValue) {
					break;
				}
			}

			//Standard decimal symbol with 1000 separator (no)
			System.Globalization.CultureInfo nhCulture = new System.Globalization.CultureInfo("en-US");
			// Setting the separators on an explicit culture keeps the output independent of the
			// machine's regional settings. The "N" format then always uses "." as the decimal
			// point.
			nhCulture.NumberFormat.NumberDecimalSeparator = ".";
			// An empty group separator stops "N" from inserting thousands separators, so 1234.5
			// with Resolution 1 prints as "1234.5".
			nhCulture.NumberFormat.NumberGroupSeparator = "";


			// No match has two outcomes. A value below ranges[0].MinValue gives "UFL". Any other
			// unmatched value takes the ">" branch, including one that falls in a gap between two
			// ranges.
			if (index == ranges.Length) {
				//No range found
				if (value < minValue) {
					//Below the lowest range
					return new NumericResultFormat("UFL", "", 1);
				}
				//Above the highest range
				NumericResultRangeFormat last = ranges[ranges.Length - 1];
				// The half step is half of one unit in the last shown digit. Resolution 2 gives
				// 0.5 / 100 = 0.005. It is taken from the scaled maximum before rounding.
				float halfStep = 0.5f / (float)Math.Pow(10, last.Resolution);
				// The overflow text is ">" followed by the last range's MaxValue divided by its
				// Multiplicity, minus the half step, formatted to that range's Resolution. It
				// carries the last range's unit and a multiplicity of 1.
				return new NumericResultFormat(">" + (last.MaxValue / last.Multiplicity - halfStep).ToString("N" + last.Resolution.ToString(), nhCulture), last.Unit, 1);
			} else {
				//Range found
				value /= ranges[index].Multiplicity;
				return new NumericResultFormat(value.ToString("N" + ranges[index].Resolution.ToString(), nhCulture), ranges[index].Unit, ranges[index].Multiplicity);
			}
		}


		#endregion
	}
}
