/*
 * Turns raw frames received from a meter into display-ready results. ParseVersionFrame checks an
 * ASCII version frame and pulls out the meter name and software version. ParseData joins the
 * payloads of the data frames into one block. It then uses a bit mask to decide which of seven
 * fixed-layout measurement cells are present for a given bank and cell, wraps each present cell in
 * its measurement structure with a decoded timestamp, and passes it to a Parse_ method. Those
 * methods append Result entries in a fixed order to one shared ResultSet, turning numbers into
 * text through Format and the Ranges tables. ParseData finally fills each entry's Name from the
 * header lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorveLor.Structures.Base;
using NorveLor.Meters.MPI.MPI525;

namespace NorveLor.Meters
{
	#region instrument Parser

	/// <summary>
	/// The only fields are the two layout tables at the end, Meas_Lenght and offset, which
	/// ParseData reads. Every parse method, along with Wires_RISO and Generate_RCD_Shape, appends
	/// to the ResultSet it is given and returns that same instance. Chained calls therefore build
	/// one list whose order is the order of the calls.
	/// </summary>
	internal class MPI525Parser
	{
		
		#region Parse version-frame

		/// <summary>
		/// Parse Version-Frame
		/// </summary>
		/// <param name="data">version-frame data</param>
		/// <returns>return Instrument name and software version</returns>
		public MeterBasicInformation ParseVersionFrame(byte[] data)
		{
			// Frames shorter than 14 bytes are rejected with null before any decoding. Fourteen
			// bytes cover the eleven characters (positions 0 to 10) that the Substring calls below
			// read.
			if (data.Length < 14)
				return null;

			MeterBasicInformation info = new MeterBasicInformation();
			// ASCII decoding turns each byte into one character, so character positions below
			// match byte offsets in the frame. Bytes above 127 decode as a question mark.
			string dummy = Encoding.ASCII.GetString(data);
			// The decoded text is logged through Program_Log.LogError before the identity check,
			// so frames that fail the check below are logged as well.
			Program_Log.LogError("Search: " + dummy.ToString() + ": MPI-525");


			// Only frames whose first six characters equal MPI525 are accepted. Any other text in
			// those positions makes the method return null instead of a partly filled
			// MeterBasicInformation.
			if (dummy.Substring(0, 6) != "MPI525")
				return null;

			// The name stored is exactly the six characters that were just matched, so it is
			// always the literal MPI525 when this line runs.
			info.MeterName = dummy.Substring(0, 6);
            // The version is the four characters at positions 7 to 10. Position 6, between name
            // and version, is skipped, and any bytes after position 10 are ignored.
            info.SoftwareVersion = dummy.Substring(7, 4);

			// A non-null return means the identity check passed and both fields are set.
			return info;
		}

		#endregion

		#region  Parser Values

		/// <summary>
		/// Parse values received from instrument
		/// </summary>
		/// <param name="data">Data</param>
		/// <param name="date">Date</param>
		/// <param name="Meas">Measurement Mask</param>
		/// <param name="bank">Bank</param>
		/// <param name="cell">cell</param>
		/// <returns>ResultSet</returns>
		public ResultSet ParseData(byte[] data, byte[] date, byte[] Meas, int bank, int cell)
		{
			//get the number of additional data frames received
			int No_Databytes = Convert.ToInt32(data[data.Length - 140]);

			//get all the data transmitted from all protocoll frames together in one block
			List<byte> receiveddata = new List<byte>();
			// The count byte sits 140 bytes before the end of data and gives the number of frames
			// after the first, so the loop runs count + 1 times. Frame i starts 139·i bytes in,
			// and its payload starts 5 bytes into the frame. For example, a count of 3 copies
			// payloads from offsets 5, 144, 283 and 422, giving a 528-byte block. data must be at
			// least 137 + 139·count bytes long, or Array.Copy throws.
			for (int i = 0; i <= No_Databytes; i++)
			{
				// A fresh 132-byte buffer is made for each frame, and AddRange appends its bytes,
				// so the block grows by exactly 132 bytes per frame in frame order.
				byte[] DATA = new byte[132];
				// Only the payload is kept. The 5 bytes before it and the 2 bytes after it in each
				// 139-byte frame are dropped, so the joined block has no frame framing between
				// payloads.
				Array.Copy(data, 5 + (i * 139), DATA, 0, 132);
				receiveddata.AddRange(DATA);
			}

			
			//break data into 2 dimensional byte list 
			List<List<byte>> result_data = new List<List<byte>>();
			// Seven measurement kinds are checked for the requested cell, in the order of
			// Meas_Lenght and offset: 0 ZLN_LL, 1 ZLPE, 2 ZLPERCD, 3 RCD, 4 RE, 5 RISO, 6 RCONT.
			// result_data always ends up with exactly seven entries, with absent kinds left empty,
			// so the index checks below always line up with these kinds.
			for (int i = 0; i < 7; i++)
			{
				// This is the bit index into the mask. The first 128 bits are skipped, each bank
				// spans 99 cells, and each cell spans 7 bits, one per kind; bank and cell are
				// 1-based. For example, bank 2, cell 3, kind 0 gives 128 + ((2 − 1)·99 + (3 −
				// 1))·7 + 0 = 128 + 101·7 = 835.
				int position = 128 + (((bank - 1) * 99 + (cell - 1)) * 7 + i);
				// Position 835 maps to byte 835 / 8 = 104 of the mask, tested at bit 835 % 8 = 3,
				// counting from the low bit. A bank or cell of 0 makes the position negative and
				// indexing Meas throws. Meas must reach byte position / 8 for the highest kind
				// checked.
				int measbyte = position / 8;

				//check if measurement cell is available in data or not
				if ((Meas[measbyte] & (1 << (position % 8))) > 0)
				{
					// A present kind's bytes come from a fixed offset in the joined block, the
					// same for every bank and cell; only the mask test depends on bank and cell.
					// The layout is contiguous and ends at 514 + 13 = 527 bytes, so a present
					// RCONT cell needs at least four frames (4 × 132 = 528 bytes).
					byte[] bytedata_cell = new byte[Meas_Lenght[i]];
					// receiveddata.ToArray() builds a new array on each iteration that finds a
					// present kind. The copy then takes Meas_Lenght[i] bytes starting at
					// offset[i]. For example, kind 3 takes 212 bytes from offset 78, up to byte
					// 289.
					Array.Copy(receiveddata.ToArray(), offset[i], bytedata_cell, 0, Meas_Lenght[i]);
					result_data.Add(new List<byte>(bytedata_cell));
				}
				else
				{
					// An empty list marks the kind as absent. The Count checks below skip it, so
					// no structure is built and no results are added for that kind.
					result_data.Add(new List<byte>());
				}
			}

			//parse all measurement cell data 
			ResultSet resultSet = new ResultSet();

			// Each present kind is wrapped in its structure with its own timestamp. Timestamps are
			// consecutive 4-byte values in date starting at byte 5: ZLN_LL at 5, ZLPE at 9,
			// ZLPERCD at 13, RCD at 17, RE at 21, RISO at 25 and RCONT at 29. They are read with
			// BitConverter in the machine's byte order and decoded by ParseDate. The order of
			// these blocks fixes the order of results in the set.
			if (result_data[0].Count != 0)
			{
				// The ZLN_LL constructor receives the 26 raw bytes and the decoded time. Only the
				// parsed object reaches Parse_Zln_zll, which picks its ZLN or ZLL branch from that
				// object's Typ.
				ZLN_LL data_zln_zll = new ZLN_LL(result_data[0].ToArray(), ParseDate(BitConverter.ToUInt32(date, 5)));
				// The returned ResultSet is the same instance that was passed in, so the
				// assignment keeps one list growing through every block below.
				resultSet = Parse_Zln_zll(data_zln_zll,resultSet);
			}

			if (result_data[1].Count != 0)
			{
				// ZLPE reads its own 26-byte slice at offset 26 and its own timestamp at byte 9 of
				// date; it does not share fields with the ZLN_LL block above.
				ZLPE data_zlpe = new ZLPE(result_data[1].ToArray(), ParseDate(BitConverter.ToUInt32(date, 9)));
				resultSet = Parse_Zlpe(data_zlpe, resultSet);
			}

			if (result_data[2].Count != 0)
			{
				// ZLPERCD uses the third 26-byte slice, at offset 52, and the timestamp at byte
				// 13.
				ZLPERCD data_zlperdc = new ZLPERCD(result_data[2].ToArray(), ParseDate(BitConverter.ToUInt32(date, 13)));
				resultSet = Parse_ZlpeRCD(data_zlperdc, resultSet);
			}

			if (result_data[3].Count != 0)
			{
				// The RCD slice is the largest at 212 bytes. Parse_RCD expands it into
				// per-waveform entries, so this block can add many more entries than the others.
				RCD data_rcd = new RCD(result_data[3].ToArray(), ParseDate(BitConverter.ToUInt32(date, 17)));
				resultSet = Parse_RCD(data_rcd, resultSet);
			}

			if (result_data[4].Count != 0)
			{
				// The RE slice is 18 bytes at offset 290, with its timestamp at byte 21.
				RE data_re = new RE(result_data[4].ToArray(), ParseDate(BitConverter.ToUInt32(date, 21)));
				resultSet = Parse_RE(data_re, resultSet);
			}

			if (result_data[5].Count != 0)
			{
				// The RISO slice holds 206 bytes. Which of its wiring blocks yields results is
				// decided in Parse_RISO from the structure's wires value.
				RISO data_riso = new RISO(result_data[5].ToArray(), ParseDate(BitConverter.ToUInt32(date, 25)));
				resultSet = Parse_RISO(data_riso, resultSet);
			}

			if (result_data[6].Count != 0)
			{
				// RCONT is the last and shortest slice, 13 bytes at offset 514, so its results
				// always come last in the set.
				RCONT data_rcont = new RCONT(result_data[6].ToArray(), ParseDate(BitConverter.ToUInt32(date, 29)));
				resultSet = Parse_RCONT(data_rcont, resultSet);
			}
			// Names are filled in only after all results exist, so the Parse_ methods never set
			// Name themselves. One header handler is built per call and reused for every entry.
			MetersXmlHandler meterXml = new MetersXmlHandler("header");
			for (int i = 0; i < resultSet.Results.Count; i++)
			{
				// The lookup key is the text of the identificator enum value. Every entry added
				// above gets a Name, function header entries included.
				resultSet.Results[i].Name = meterXml.GetHeaderName(resultSet.Results[i].Identificator.ToString());
			}

			// If no mask bit is set for this bank and cell, the result is an empty ResultSet, not
			// null.
			return resultSet;
		}

		#region RISO
        /// <summary>
        /// Parse RISO
        /// </summary>
        /// <param name="data">data</param>
        /// <param name="ResultSet">ResultSet</param>
        /// <returns>ResultSet</returns>
        public ResultSet Parse_RISO(RISO data, ResultSet ResultSet)
        {
            // One variable is reused for every entry. A new Result is created before each Add, so
            // entries already in the list are never overwritten.
            Result Result;

            //find measurement type
            switch (data.wires)
            {
                #region 2wire
                // Two-wire mode reads its single point directly rather than through Wires_RISO.
                // Its entries come in the order: function header, Riso, Uiso, t1, t2, t3, AB1,
                // AB2, limit, noise, time. That puts the time last, whereas the AUTO-ISO modes
                // below put it third.
                case RisoWires.Wire_2wire:

                    // A missing two-wire block adds nothing, not even the function header. Each
                    // mode below that reads a block applies the same null check before adding
                    // anything.
                    if (data.wire2wires != null)
                    {
                        // The resistance table depends on the test voltage Up. Up of 50, 100, 250,
                        // 500, 1000 or 2500 picks a table, and any other value gives null.
                        NumericResultRangeFormat[] ranges = ranges_riso(data.wire2wires.Up);

                        // The first entry of each measurement is a header that marks where that
                        // function's results begin in the flat list.
                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO;
                        // The header's value is the text of the enum member named function, the
                        // same marker every Parse_ method writes as its first entry.
                        Result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        // Riso is formatted without a NaN check. Format turns NaN or infinity into
                        // the value error and unit unknown, so the entry reads error unknown.
                        NumericResultFormat value = Format(ranges, data.wire2wires.WIRE2WIRE.Riso);
                        Result.Value = value.Value + " " + value.Unit;
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO;
                        ResultSet.Results.Add(Result);

                        // Uiso follows Riso directly, so each resistance is followed by the
                        // voltage it was measured at.
                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO;
                        // Uiso is graded against the fixed RisoUisoRanges table, independent of
                        // the Up-based table used for the resistances.
                        value = Format(Ranges.RisoUisoRanges, data.wire2wires.WIRE2WIRE.Uiso);
                        Result.Value = value.Value + " " + value.Unit;
                        ResultSet.Results.Add(Result);

                        // The timed readings t1 to t3 are formatted against the same Up-based
                        // table as Riso, so all four resistances of one test share units and
                        // ranges.
                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO_t1;
                        // A NaN timed reading is shown as --- instead of going through Format, so
                        // the entry keeps its slot in the list.
                        if (!float.IsNaN(data.wire2wires.WIRE2WIRE.Rt1))
                        {
                            value = Format(ranges, data.wire2wires.WIRE2WIRE.Rt1);
                            Result.Value = value.Value + " " + value.Unit;
                        }
                        else
                        {
                            Result.Value = "---";
                        }
                        ResultSet.Results.Add(Result);

                        // t2 is handled the same way as t1: formatted against the Up-based table,
                        // or --- when NaN.
                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO_t2;
                        if (!float.IsNaN(data.wire2wires.WIRE2WIRE.Rt2))
                        {
                            value = Format(ranges, data.wire2wires.WIRE2WIRE.Rt2);
                            Result.Value = value.Value + " " + value.Unit;
                        }
                        else
                        {
                            Result.Value = "---";
                        }
                        ResultSet.Results.Add(Result);

                        // t3 completes the three timed readings. All three are always added, so a
                        // two-wire result always has eleven entries.
                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO_t3;
                        if (!float.IsNaN(data.wire2wires.WIRE2WIRE.Rt3))
                        {
                            value = Format(ranges, data.wire2wires.WIRE2WIRE.Rt3);
                            Result.Value = value.Value + " " + value.Unit;
                        }
                        else
                        {
                            Result.Value = "---";
                        }
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        // AB1 does not depend on Up. Its table is the same one Wires_RISO uses for
                        // the AB values of every wired point.
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_AB1;
                        if (!float.IsNaN(data.wire2wires.WIRE2WIRE.AB1))
                        {
                            // A non-NaN AB1 is formatted against RisoAB1AB2DARPIRanges regardless
                            // of the test voltage.
                            value = Format(Ranges.RisoAB1AB2DARPIRanges, data.wire2wires.WIRE2WIRE.AB1);
                            Result.Value = value.Value + " " + value.Unit;
                        }
                        else
                        {
                            Result.Value = "---";
                        }
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_AB2;
                        // AB2 follows the same NaN rule and table as AB1.
                        if (!float.IsNaN(data.wire2wires.WIRE2WIRE.AB2))
                        {
                            value = Format(Ranges.RisoAB1AB2DARPIRanges, data.wire2wires.WIRE2WIRE.AB2);
                            Result.Value = value.Value + " " + value.Unit;
                        }
                        else
                        {
                            Result.Value = "---";
                        }
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI;
                        // Limit is a boolean with no missing state, so true shows YES and false
                        // shows NO.
                        Result.Value = data.wire2wires.WIRE2WIRE.Limit ? "YES" : "NO";
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_NOISE;
                        // Noise uses the same YES/NO mapping as Limit.
                        Result.Value = data.wire2wires.WIRE2WIRE.Noise ? "YES" : "NO";
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                        // The measurement time is the DateTime from ParseDate, written with
                        // DateTime's default ToString, which follows the current culture.
                        Result.Value = data.date_time.ToString();
                        ResultSet.Results.Add(Result);
                    }
                    break;
                #endregion

                #region 4wire
                case RisoWires.Wire_4wire:
                    break;
                #endregion

                #region Cable 2wire
                case RisoWires.ISO2500_2Cable:
                    break;
                #endregion

                #region Cable 3wire
                // The AUTO-ISO modes share one pattern: function header AUTOISO, a RISO_CABLE
                // label naming the wiring, the time, and then nine entries per measured point from
                // Wires_RISO. Only the label text and the set of points differ between these
                // modes.
                case RisoWires.ISO2500_3Cable:
                    if (data.cable3 != null)
                    {
                        // AUTOISO, not RISO, is the header here, so AUTO-ISO results are grouped
                        // apart from two-wire results under their own function marker.
                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.AUTOISO;
                        Result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_CABLE;
                        // The cable label is fixed text chosen by the case; it is stored as the
                        // value, and its Name comes later from the header lookup.
                        Result.Value = "Cable 3-wire AUTO-ISO®";
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                        Result.Value = data.date_time.ToString();
                        ResultSet.Results.Add(Result);

                        // One table chosen from Up serves every point of this measurement, because
                        // all points share the single Up read here.
                        NumericResultRangeFormat[] ranges = ranges_riso(data.cable3.Up);
                        // Each call passes one point and the nine identificators for its entries.
                        // The three-core cable gives 3 × 9 = 27 value entries plus the 3 header
                        // entries, 30 in all.
                        ResultSet = Wires_RISO(ResultSet, ranges, data.cable3.L1G,
                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1G_RISO,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1G_UISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1G_RISO_t1,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1G_RISO_t2,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1G_RISO_t3,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1G_AB1,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1G_AB2,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1G_LIMITI,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1G_NOISE);

                        // The L2G point uses the AUTOISO_RL2G identificators, so the report can
                        // tell it from L1G even though the formatting is identical.
                        ResultSet = Wires_RISO(ResultSet, ranges, data.cable3.L2G,
                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2G_RISO,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2G_UISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2G_RISO_t1,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2G_RISO_t2,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2G_RISO_t3,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2G_AB1,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2G_AB2,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2G_LIMITI,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2G_NOISE);

                        // The L3G point completes the three-core set, and its entries come after
                        // all of L2G's.
                        ResultSet = Wires_RISO(ResultSet, ranges, data.cable3.L3G,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3G_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL3G_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL3G_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL3G_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3G_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL3G_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL3G_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL3G_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3G_NOISE);
                    }
                    break;
                #endregion

                #region Cable 4wire
                case RisoWires.ISO2500_4Cable:
                    // The four-core block is read only when present. A missing block adds no
                    // AUTOISO header, just as in the three-core case.
                    if (data.cable4 != null)
                    {
                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.AUTOISO;
                        Result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_CABLE;
                        Result.Value = "Cable 4-wire AUTO-ISO®";
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                        Result.Value = data.date_time.ToString();
                        ResultSet.Results.Add(Result);

                        // Four-core cable covers the points L1G, L2G, L3G and PENG: 4 × 9 = 36
                        // value entries plus 3 header entries.
                        NumericResultRangeFormat[] ranges = ranges_riso(data.cable4.Up);
                        ResultSet = Wires_RISO(ResultSet, ranges, data.cable4.L1G,
                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1G_RISO,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1G_UISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1G_RISO_t1,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1G_RISO_t2,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1G_RISO_t3,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1G_AB1,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1G_AB2,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1G_LIMITI,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1G_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.cable4.L2G,
                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2G_RISO,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2G_UISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2G_RISO_t1,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2G_RISO_t2,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2G_RISO_t3,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2G_AB1,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2G_AB2,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2G_LIMITI,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2G_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.cable4.L3G,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3G_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL3G_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL3G_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL3G_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3G_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL3G_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL3G_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL3G_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3G_NOISE);

                        // PENG has its own AUTOISO_RPENG identificators. The L1G to L3G entries
                        // reuse those of the three-core case, so the line points share
                        // identificators across cable sizes.
                        ResultSet = Wires_RISO(ResultSet, ranges, data.cable4.PENG,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RPENG_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RPENG_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RPENG_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RPENG_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RPENG_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RPENG_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RPENG_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RPENG_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RPENG_NOISE);
                    }
                    break;
                #endregion

                #region Cable 5wire
                case RisoWires.ISO2500_5Cable:
                    // The five-core block is read only when present; otherwise the case ends
                    // without adding entries.
                    if (data.cable5 != null)
                    {
                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.AUTOISO;
                        Result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_CABLE;
                        Result.Value = "Cable 5-wire AUTO-ISO®";
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                        Result.Value = data.date_time.ToString();
                        ResultSet.Results.Add(Result);

                        // Five-core cable adds NG and PEG to the three line points: 5 × 9 = 45
                        // value entries plus 3 header entries.
                        NumericResultRangeFormat[] ranges = ranges_riso(data.cable5.Up);
                        ResultSet = Wires_RISO(ResultSet, ranges, data.cable5.L1G,
                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1G_RISO,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1G_UISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1G_RISO_t1,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1G_RISO_t2,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1G_RISO_t3,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1G_AB1,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1G_AB2,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1G_LIMITI,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1G_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.cable5.L2G,
                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2G_RISO,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2G_UISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2G_RISO_t1,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2G_RISO_t2,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2G_RISO_t3,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2G_AB1,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2G_AB2,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2G_LIMITI,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2G_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.cable5.L3G,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3G_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL3G_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL3G_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL3G_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3G_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL3G_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL3G_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL3G_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3G_NOISE);

                        // NG entries are added after the line points and before PEG, fixing their
                        // place in the list.
                        ResultSet = Wires_RISO(ResultSet, ranges, data.cable5.NG,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RNG_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RNG_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RNG_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RNG_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RNG_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RNG_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RNG_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RNG_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RNG_NOISE);

                        // PEG has its own AUTOISO_RPEG identificators, separate from the PENG ones
                        // used by the four-core cable.
                        ResultSet = Wires_RISO(ResultSet, ranges, data.cable5.PEG,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RPEG_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RPEG_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RPEG_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RPEG_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RPEG_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RPEG_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RPEG_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RPEG_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RPEG_NOISE);
                    }
                    break;
                #endregion

                #region wire3
                // Three-wire mode measures the points LN, LPE and NPE: 27 value entries plus 3
                // header entries.
                case RisoWires.ISO2500_3Wire:
                    if (data.wire3 != null)
                    {
                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.AUTOISO;
                        Result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_CABLE;
                        Result.Value = "3-wire AUTO-ISO®";
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                        Result.Value = data.date_time.ToString();
                        ResultSet.Results.Add(Result);

                        // The three points share the table chosen from this block's Up.
                        NumericResultRangeFormat[] ranges = ranges_riso(data.wire3.Up);
                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire3.LN,
                                                MemoryStructure.ResultIdentificator.AUTOISO_RLN_RISO,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RLN_UISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RLN_RISO_t1,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_RISO_t2,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RLN_RISO_t3,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RLN_AB1,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RLN_AB2,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RLN_LIMITI,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RLN_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire3.LPE,
                                                MemoryStructure.ResultIdentificator.AUTOISO_RLPE_RISO,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RLPE_UISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RLPE_RISO_t1,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RLPE_RISO_t2,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RLPE_RISO_t3,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RLPE_AB1,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RLPE_AB2,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RLPE_LIMITI,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RLPE_NOISE);

                        // The NPE identificators used here are shared with the NPE point of
                        // five-wire mode below.
                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire3.NPE,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RNPE_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RNPE_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RNPE_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RNPE_NOISE);
                    }
                    break;
                #endregion

                #region wire4
                // Four-wire mode measures six points: L1PEN, L2PEN and L3PEN, then L1L2, L1L3 and
                // L2L3. That gives 6 × 9 = 54 value entries plus 3 header entries.
                case RisoWires.ISO2500_4Wire:
                    if (data.wire4 != null)
                    {
                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.AUTOISO;
                        Result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_CABLE;
                        Result.Value = "4-wire AUTO-ISO®";
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                        Result.Value = data.date_time.ToString();
                        ResultSet.Results.Add(Result);

                        NumericResultRangeFormat[] ranges = ranges_riso(data.wire4.Up);
                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire4.L1PEN,
                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1PEN_RISO,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1PEN_UISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1PEN_RISO_t1,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PEN_RISO_t2,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1PEN_RISO_t3,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1PEN_AB1,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1PEN_AB2,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PEN_LIMITI,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1PEN_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire4.L2PEN,
                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2PEN_RISO,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2PEN_UISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2PEN_RISO_t1,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2PEN_RISO_t2,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2PEN_RISO_t3,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2PEN_AB1,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2PEN_AB2,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2PEN_LIMITI,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2PEN_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire4.L3PEN,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3PEN_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL3PEN_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL3PEN_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL3PEN_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3PEN_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL3PEN_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL3PEN_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL3PEN_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3PEN_NOISE);

                        // The line-to-line points share their AUTOISO_RL1L2, RL1L3 and RL2L3
                        // identificators with five-wire mode.
                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire4.L1L2,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire4.L1L3,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire4.L2L3,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_NOISE);
                    }
                    break;
                #endregion

                #region wire5
                // Five-wire mode measures ten points, added in the order L1N, L1PE, NPE, L2N, L3N,
                // L1L2, L1L3, L2L3, L2PE, L3PE. That gives 10 × 9 = 90 value entries plus 3 header
                // entries. The list follows this call order, not a grouping by line.
                case RisoWires.ISO2500_5Wire:
                    if (data.wire5 != null)
                    {
                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.AUTOISO;
                        Result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_CABLE;
                        Result.Value = "5-wire AUTO-ISO®";
                        ResultSet.Results.Add(Result);

                        Result = new Result();
                        Result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                        Result.Value = data.date_time.ToString();
                        ResultSet.Results.Add(Result);

                        NumericResultRangeFormat[] ranges = ranges_riso(data.wire5.Up);
                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire5.L1N,
                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1N_RISO,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1N_UISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1N_RISO_t1,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_RISO_t2,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1N_RISO_t3,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1N_AB1,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1N_AB2,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1N_LIMITI,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1N_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire5.L1PE,
                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_RISO,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_UISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_RISO_t1,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_RISO_t2,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_RISO_t3,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_AB1,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_AB2,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_LIMITI,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1PE_NOISE);

                        // NPE sits between the L1 points and the L2 points in this list because of
                        // the call order here.
                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire5.NPE,
                                                MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RISO,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RNPE_UISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RISO_t1,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RISO_t2,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RNPE_RISO_t3,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RNPE_AB1,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RNPE_AB2,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RNPE_LIMITI,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RNPE_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire5.L2N,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2N_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2N_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2N_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2N_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2N_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2N_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2N_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2N_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2N_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire5.L3N,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3N_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL3N_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL3N_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL3N_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3N_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL3N_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL3N_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL3N_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3N_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire5.L1L2,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1L2_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire5.L1L3,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL1L3_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire5.L2L3,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2L3_NOISE);

                        // L2PE and L3PE come last, after the line-to-line points, even though L1PE
                        // appears near the start.
                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire5.L2PE,
                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2PE_RISO,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2PE_UISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2PE_RISO_t1,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2PE_RISO_t2,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2PE_RISO_t3,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL2PE_AB1,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL2PE_AB2,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL2PE_LIMITI,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL2PE_NOISE);

                        ResultSet = Wires_RISO(ResultSet, ranges, data.wire5.L3PE,
                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3PE_RISO,
                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL3PE_UISO,
                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL3PE_RISO_t1,
                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL3PE_RISO_t2,
                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3PE_RISO_t3,
                                                                        MemoryStructure.ResultIdentificator.AUTOISO_RL3PE_AB1,
                                                                            MemoryStructure.ResultIdentificator.AUTOISO_RL3PE_AB2,
                                                                                MemoryStructure.ResultIdentificator.AUTOISO_RL3PE_LIMITI,
                                                                                    MemoryStructure.ResultIdentificator.AUTOISO_RL3PE_NOISE);
                    }
                    break;
                #endregion
            }

            // A wiring value that matches no case falls out of the switch, and the set comes back
            // unchanged.
            return ResultSet;
        }
        #endregion

        #region RISO for wires
        /// <summary>
        /// Parse RISO data for wires
        /// </summary>
        /// <param name="ResultSet">ResultSet</param>
        /// <param name="ranges">ranges</param>
        /// <param name="data">data</param>
        /// <param name="RISO_WIRE">Riso Identificator</param>
        /// <param name="UISO_WIRE">Uiso Identificator</param>
        /// <param name="RT1_WIRE">Riso test 1 Identificator</param>
        /// <param name="RT2_WIRE">Riso test 2 Identificator</param>
        /// <param name="RT3_WIRE">Riso test 3 Identificator</param>
        /// <param name="AB1_WIRE">AB1 Identificator</param>
        /// <param name="AB2_WIRE">AB2 Identificator</param>
        /// <param name="LIMIT_WIRE">Limit flag Identificator</param>
        /// <param name="NOISE_WIRE">Noise Flag Identificator</param>
        /// <returns>ResultSet</returns>
        public ResultSet Wires_RISO(ResultSet ResultSet, NumericResultRangeFormat[] ranges, RISO_POINT data,
                                    MemoryStructure.ResultIdentificator RISO_WIRE, MemoryStructure.ResultIdentificator UISO_WIRE,
                                        MemoryStructure.ResultIdentificator RT1_WIRE, MemoryStructure.ResultIdentificator RT2_WIRE,
                                            MemoryStructure.ResultIdentificator RT3_WIRE, MemoryStructure.ResultIdentificator AB1_WIRE,
                                                MemoryStructure.ResultIdentificator AB2_WIRE, MemoryStructure.ResultIdentificator LIMIT_WIRE,
                                                    MemoryStructure.ResultIdentificator NOISE_WIRE)
        {
            // Exactly nine entries are appended in a fixed order: Riso, Uiso, t1, t2, t3, AB1,
            // AB2, limit, noise. Every numeric reading that is NaN becomes ---. Missing readings
            // therefore keep their slot, and the count per point is always nine.
            Result Result = new Result();

            Result.Identificator = RISO_WIRE;
            // Unlike two-wire mode, the Riso of a wired point is NaN-checked, so a missing value
            // shows as --- rather than error unknown.
            if (!float.IsNaN(data.Riso))
            {
                // Riso and the three timed readings use the table the caller picked from Up. For
                // example, a point measured with Up 500 is graded against Riso500VRanges.
                NumericResultFormat value = Format(ranges, data.Riso);
                Result.Value = value.Value + " " + value.Unit;
            }
            else
            {
                Result.Value = "---";
            }
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = UISO_WIRE;
            if (!float.IsNaN(data.Uiso))
            {
                // Uiso is graded against the fixed voltage table, independent of the caller's
                // ranges.
                NumericResultFormat value = Format(Ranges.RisoUisoRanges, data.Uiso);
                Result.Value = value.Value + " " + value.Unit;
            }
            else
            {
                Result.Value = "---";
            }
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = RT1_WIRE;
            // t1 to t3 follow the same NaN rule and caller-chosen table as Riso, so every
            // resistance of one point is shown in the same range scheme.
            if (!float.IsNaN(data.Rt1))
            {
                NumericResultFormat value = Format(ranges, data.Rt1);
                Result.Value = value.Value + " " + value.Unit;
            }
            else
            {
                Result.Value = "---";
            }
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = RT2_WIRE;
            if (!float.IsNaN(data.Rt2))
            {
                NumericResultFormat value = Format(ranges, data.Rt2);
                Result.Value = value.Value + " " + value.Unit;
            }
            else
            {
                Result.Value = "---";
            }
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = RT3_WIRE;
            if (!float.IsNaN(data.Rt3))
            {
                NumericResultFormat value = Format(ranges, data.Rt3);
                Result.Value = value.Value + " " + value.Unit;
            }
            else
            {
                Result.Value = "---";
            }
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = AB1_WIRE;
            // AB1 uses the ratio table, not the caller's resistance table.
            if (!float.IsNaN(data.AB1))
            {
                NumericResultFormat value = Format(Ranges.RisoAB1AB2DARPIRanges, data.AB1);
                Result.Value = value.Value + " " + value.Unit;
            }
            else
            {
                Result.Value = "---";
            }
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = AB2_WIRE;
            if (!float.IsNaN(data.AB2))
            {
                // AB2, like AB1, is a ratio and uses the ratio table.
                NumericResultFormat value = Format(Ranges.RisoAB1AB2DARPIRanges, data.AB2);
                Result.Value = value.Value + " " + value.Unit;
            }
            else
            {
                Result.Value = "---";
            }
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = LIMIT_WIRE;
            // The flags have no missing state, so false shows as NO.
            Result.Value = data.Limit ? "YES" : "NO";
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = NOISE_WIRE;
            Result.Value = data.Noise ? "YES" : "NO";
            ResultSet.Results.Add(Result);

            // The method returns the same ResultSet it was given, now nine entries longer.
            return ResultSet;
        }
        #endregion

        #region Zln Zll
        /// <summary>
        /// Parse Zln Zll
        /// </summary>
        /// <param name="data">data</param>
        /// <param name="ResultSet">ResultSet</param>
        /// <returns>ResultSet</returns>
        public ResultSet Parse_Zln_zll(ZLN_LL data, ResultSet ResultSet)
        {
            // Typ selects between two parallel branches that differ only in identificators: ZLN
            // entries for ZLN and ZLL entries for any other Typ. Each branch adds eight entries:
            // header, Z, Ik, R, X, U, UN and time.
            if (data.Typ == ZLN_LL.Type.ZLN)
            {
                Result Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLN;
                Result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                ResultSet.Results.Add(Result);

                Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLN_ZLN;
                // Z and U are formatted without a NaN check, so a NaN shows as error unknown. Ik,
                // R and X show --- instead.
                NumericResultFormat value = Format(Ranges.ZsReRanges, data.Z);
                Result.Value = value.Value + " " + value.Unit;
                ResultSet.Results.Add(Result);

                Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLN_IK;
                // Ik is graded against the current table IkRanges. R and X share RsXsRanges, so
                // the two parts of the impedance display alike.
                if (!float.IsNaN(data.Ik))
                {
                    value = Format(Ranges.IkRanges, data.Ik);
                    Result.Value = value.Value + " " + value.Unit;
                    ResultSet.Results.Add(Result);
                }
                else
                {
                    Result.Value = "---";
                    ResultSet.Results.Add(Result);
                }

                Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLN_R;
                if (!float.IsNaN(data.R))
                {
                    value = Format(Ranges.RsXsRanges, data.R);
                    Result.Value = value.Value + " " + value.Unit;
                    ResultSet.Results.Add(Result);
                }
                else
                {
                    Result.Value = "---";
                    ResultSet.Results.Add(Result);
                }

                Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLN_XL;
                if (!float.IsNaN(data.X))
                {
                    // X is graded by magnitude. A negative X is formatted as −X, and a minus sign
                    // is put back in front of the text. For example, X = −0.3 is looked up as 0.3,
                    // and the value becomes a minus sign followed by that number, a space and the
                    // unit.
                    if (data.X < 0)
                    {
                        value = Format(Ranges.RsXsRanges, -data.X);
                        Result.Value = "-" + value.Value + " " + value.Unit;
                        ResultSet.Results.Add(Result);
                    }
                    else
                    {
                        // A non-negative X goes through the same table without a sign prefix.
                        value = Format(Ranges.RsXsRanges, data.X);
                        Result.Value = value.Value + " " + value.Unit;
                        ResultSet.Results.Add(Result);
                    }
                }
                else
                {
                    Result.Value = "---";
                    ResultSet.Results.Add(Result);
                }

                Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLN_ULN;
                // U is graded against the general voltage table VoltageRanges.
                value = Format(Ranges.VoltageRanges, data.U);
                Result.Value = value.Value + " " + value.Unit;
                ResultSet.Results.Add(Result);

                Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLN_UN;
                if (!float.IsNaN(data.Ik))
                {
                    value = Format(Ranges.VoltageRanges, data.UN);
                    Result.Value = value.Value + " " + value.Unit;
                    ResultSet.Results.Add(Result);
                }
                else
                {
                    Result.Value = "---";
                    ResultSet.Results.Add(Result);
                }

                Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLN_TIME;
                // The time entry is always the last of the branch, after every value entry.
                Result.Value = data.date_time.ToString();
                ResultSet.Results.Add(Result);

            }
            else
            {
                // The ZLL branch mirrors the ZLN branch step for step. Only the identificators
                // change, ZLL_ULL taking the place of ZLN_ULN.
                Result Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLL;
                Result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                ResultSet.Results.Add(Result);

                Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLL_ZLL;
                // Z is again formatted without a NaN check against ZsReRanges.
                NumericResultFormat value = Format(Ranges.ZsReRanges, data.Z);
                Result.Value = value.Value + " " + value.Unit;
                ResultSet.Results.Add(Result);

                Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLL_IK;
                if (!float.IsNaN(data.Ik))
                {
                    value = Format(Ranges.IkRanges, data.Ik);
                    Result.Value = value.Value + " " + value.Unit;
                    ResultSet.Results.Add(Result);
                }
                else
                {
                    Result.Value = "---";
                    ResultSet.Results.Add(Result);
                }

                Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLL_R;
                if (!float.IsNaN(data.R))
                {
                    value = Format(Ranges.RsXsRanges, data.R);
                    Result.Value = value.Value + " " + value.Unit;
                    ResultSet.Results.Add(Result);
                }
                else
                {
                    Result.Value = "---";
                    ResultSet.Results.Add(Result);
                }

                Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLL_XL;
                if (!float.IsNaN(data.X))
                {
                    // Negative X is handled as in the ZLN branch: format the magnitude and prefix
                    // the sign.
                    if (data.X < 0)
                    {
                        value = Format(Ranges.RsXsRanges, -data.X);
                        Result.Value = "-" + value.Value + " " + value.Unit;
                        ResultSet.Results.Add(Result);
                    }
                    else
                    {
                        value = Format(Ranges.RsXsRanges, data.X);
                        Result.Value = value.Value + " " + value.Unit;
                        ResultSet.Results.Add(Result);
                    }
                }
                else
                {
                    Result.Value = "---";
                    ResultSet.Results.Add(Result);
                }

                Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLL_ULL;
                // The line voltage uses VoltageRanges, the same table as the ZLN branch.
                value = Format(Ranges.VoltageRanges, data.U);
                Result.Value = value.Value + " " + value.Unit;
                ResultSet.Results.Add(Result);

                Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLL_UN;
                if (!float.IsNaN(data.Ik))
                {
                    value = Format(Ranges.VoltageRanges, data.UN);
                    Result.Value = value.Value + " " + value.Unit;
                    ResultSet.Results.Add(Result);
                }
                else
                {
                    Result.Value = "---";
                    ResultSet.Results.Add(Result);
                }

                Result = new Result();
                Result.Identificator = MemoryStructure.ResultIdentificator.ZLL_TIME;
                Result.Value = data.date_time.ToString();
                ResultSet.Results.Add(Result);

            }
            return ResultSet;
        }
        #endregion

        #region Zlpe
        /// <summary>
        /// Parse Zlpe
        /// </summary>
        /// <param name="data">data</param>
        /// <param name="ResultSet">ResultSet</param>
        /// <returns>ResultSet</returns>
        public ResultSet Parse_Zlpe(ZLPE data, ResultSet ResultSet)
        {
            // The layout is the same as the ZLN branch of Parse_Zln_zll, with ZLPE identificators:
            // eight entries from header to time.
            Result Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPE;
            Result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_ZLPE;
            // The loop impedance Z is formatted without a NaN check against ZsReRanges.
            NumericResultFormat value = Format(Ranges.ZsReRanges, data.Z);
            Result.Value = value.Value + " " + value.Unit;
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_IK;
            if (!float.IsNaN(data.Ik))
            {
                value = Format(Ranges.IkRanges, data.Ik);
                Result.Value = value.Value + " " + value.Unit;
                ResultSet.Results.Add(Result);
            }
            else
            {
                Result.Value = "---";
                ResultSet.Results.Add(Result);
            }

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_R;
            if (!float.IsNaN(data.R))
            {
                value = Format(Ranges.RsXsRanges, data.R);
                Result.Value = value.Value + " " + value.Unit;
                ResultSet.Results.Add(Result);
            }
            else
            {
                Result.Value = "---";
                ResultSet.Results.Add(Result);
            }

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_XL;
            if (!float.IsNaN(data.X))
            {
                // Negative reactance is handled as in Parse_Zln_zll: format the magnitude and
                // prefix the sign.
                if (data.X < 0)
                {
                    value = Format(Ranges.RsXsRanges, -data.X);
                    Result.Value = "-" + value.Value + " " + value.Unit;
                    ResultSet.Results.Add(Result);
                }
                else
                {
                    value = Format(Ranges.RsXsRanges, data.X);
                    Result.Value = value.Value + " " + value.Unit;
                    ResultSet.Results.Add(Result);
                }
            }
            else
            {
                Result.Value = "---";
                ResultSet.Results.Add(Result);
            }

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_ULPE;
            // The voltage entry uses VoltageRanges without a NaN check.
            value = Format(Ranges.VoltageRanges, data.U);
            Result.Value = value.Value + " " + value.Unit;
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_UN;
            if (!float.IsNaN(data.Ik))
            {
                value = Format(Ranges.VoltageRanges, data.UN);
                Result.Value = value.Value + " " + value.Unit;
                ResultSet.Results.Add(Result);
            }
            else
            {
                Result.Value = "---";
                ResultSet.Results.Add(Result);
            }

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPE_TIME;
            // The time comes last, from the timestamp ParseData decoded for this cell.
            Result.Value = data.date_time.ToString();
            ResultSet.Results.Add(Result);
            return ResultSet;
        }
        #endregion

        #region Zlpe rcd
        /// <summary>
        /// PArse Zlpe
        /// </summary>
        /// <param name="data">data</param>
        /// <param name="ResultSet">ResultSet</param>
        /// <returns>ResultSet</returns>
        public ResultSet Parse_ZlpeRCD(ZLPERCD data, ResultSet ResultSet)
        {
            // This mirrors Parse_Zlpe under ZLPERCD identificators and adds a noise flag just
            // before the time, nine entries in all.
            Result Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD;
            Result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_ZLPE;
            // Z uses the same table and the same lack of a NaN check as in Parse_Zlpe.
            NumericResultFormat value = Format(Ranges.ZsReRanges, data.Z);
            Result.Value = value.Value + " " + value.Unit;
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_IK;
            if (!float.IsNaN(data.Ik))
            {
                value = Format(Ranges.IkRanges, data.Ik);
                Result.Value = value.Value + " " + value.Unit;
                ResultSet.Results.Add(Result);
            }
            else
            {
                Result.Value = "---";
                ResultSet.Results.Add(Result);
            }

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_R;
            if (!float.IsNaN(data.R))
            {
                value = Format(Ranges.RsXsRanges, data.R);
                Result.Value = value.Value + " " + value.Unit;
                ResultSet.Results.Add(Result);
            }
            else
            {
                Result.Value = "---";
                ResultSet.Results.Add(Result);
            }

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_XL;
            if (!float.IsNaN(data.X))
            {
                if (data.X < 0)
                {
                    value = Format(Ranges.RsXsRanges, -data.X);
                    Result.Value = "-" + value.Value + " " + value.Unit;
                    ResultSet.Results.Add(Result);
                }
                else
                {
                    value = Format(Ranges.RsXsRanges, data.X);
                    Result.Value = value.Value + " " + value.Unit;
                    ResultSet.Results.Add(Result);
                }
            }
            else
            {
                Result.Value = "---";
                ResultSet.Results.Add(Result);
            }

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_ULPE;
            value = Format(Ranges.VoltageRanges, data.U);
            Result.Value = value.Value + " " + value.Unit;
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_UN;
            if (!float.IsNaN(data.Ik))
            {
                value = Format(Ranges.VoltageRanges, data.UN);
                Result.Value = value.Value + " " + value.Unit;
                ResultSet.Results.Add(Result);
            }
            else
            {
                Result.Value = "---";
                ResultSet.Results.Add(Result);
            }

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_NOISE;
            // Only Noise.DETECTED shows YES; any other value of the field shows NO.
            if (data.noise == Noise.DETECTED)
                Result.Value = "YES";
            else
                Result.Value = "NO";
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_TIME;
            Result.Value = data.date_time.ToString();
            ResultSet.Results.Add(Result);
            return ResultSet;
        }
        #endregion

        #region RE
        /// <summary>
        /// Parse Re
        /// </summary>
        /// <param name="data">data</param>
        /// <param name="ResultSet">ResultSet</param>
        /// <returns>ResultSet</returns>
        public ResultSet Parse_RE(RE data, ResultSet ResultSet)
        {
            // Eleven entries are added: header, limit, Re, Rh, Rs, delta, UN, FN, Up, noise and
            // time.
            Result Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RE;
            Result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RE_LIMIT;
            // Only RE.Limit.DETECTED shows YES; every other value shows NO.
            if (data.limit == RE.Limit.DETECTED)
                Result.Value = "YES";
            else
                Result.Value = "NO";
            ResultSet.Results.Add(Result);

            Result = new Result();
            // A negative Re is set to 0 on data before formatting, so the table lookup never sees
            // a negative value. For example, −0.4 is shown as the zero entry of Re3pRanges.
            if (data.Re < 0)
                data.Re = 0;
            // Re is graded against Re3pRanges without a NaN check, so a NaN Re shows as error
            // unknown.
            NumericResultFormat value = Format(Ranges.Re3pRanges, data.Re);
            Result.Identificator = MemoryStructure.ResultIdentificator.RE_RE;
            Result.Value = value.Value + " " + value.Unit;
            ResultSet.Results.Add(Result);

            Result = new Result();
            // Rh and Rs share the RHRSRanges table, so their values show in the same units for the
            // same magnitudes.
            value = Format(Ranges.RHRSRanges, data.Rh);
            Result.Identificator = MemoryStructure.ResultIdentificator.RE_RH;
            Result.Value = value.Value + " " + value.Unit;
            ResultSet.Results.Add(Result);

            Result = new Result();
            value = Format(Ranges.RHRSRanges, data.Rs);
            Result.Identificator = MemoryStructure.ResultIdentificator.RE_RS;
            Result.Value = value.Value + " " + value.Unit;
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RE_DELTA;
            // Delta is not passed through Format. Its own ToString output gets a % suffix, so its
            // decimals and separator follow the default formatting of its type.
            Result.Value = data.Delta.ToString() + "%";
            ResultSet.Results.Add(Result);

            Result = new Result();
            // UN is graded against the noise-voltage table, the same table used for Up below.
            value = Format(Ranges.NoiseVoltage, data.UN);
            Result.Identificator = MemoryStructure.ResultIdentificator.RE_UN;
            Result.Value = value.Value + " " + value.Unit;
            ResultSet.Results.Add(Result);

            Result = new Result();
            // FN is the only value graded against the frequency table.
            value = Format(Ranges.Frequency, data.FN);
            Result.Identificator = MemoryStructure.ResultIdentificator.RE_FN;
            Result.Value = value.Value + " " + value.Unit;
            ResultSet.Results.Add(Result);

            // Up is derived from the voltage setting rather than measured: VOLTAGE25 gives 25, and
            // every other setting gives 50.
            float Up = data.voltage == RE.Voltage.VOLTAGE25 ? 25 : 50;

            Result = new Result();
            // The derived Up goes through the same table as UN, so both voltages display alike.
            value = Format(Ranges.NoiseVoltage, Up);
            Result.Identificator = MemoryStructure.ResultIdentificator.RE_UP;
            Result.Value = value.Value + " " + value.Unit;
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RE_NOISE;
            // Only RE.Noise.DETECTED shows YES.
            if (data.noise == RE.Noise.DETECTED)
                Result.Value = "YES";
            else
                Result.Value = "NO";
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RE_TIME;
            Result.Value = data.date_time.ToString();
            ResultSet.Results.Add(Result);
            return ResultSet;
        }
        #endregion

        #region Rcont
        /// <summary>
        /// Parse Rcont
        /// </summary>
        /// <param name="data">data</param>
        /// <param name="ResultSet">ResultSet</param>
        /// <returns>ResultSet</returns>
        public ResultSet Parse_RCONT(RCONT data, ResultSet ResultSet)
        {
            // Six entries are added: header, R, RF, RR, noise and time. R, RF and RR go through
            // the same signed formatting steps against RcontRanges.
            Result Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RCONT;
            Result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            ResultSet.Results.Add(Result);

            Result = new Result();
            NumericResultFormat value;
            // A negative resistance is formatted by magnitude, and the minus sign is added
            // afterwards. Text that is exactly 0.00 gets no sign, so a tiny negative reading does
            // not show as −0.00. For example, R = −1.5 is looked up as 1.5 and then gains a
            // leading minus.
            if (data.R < 0)
            {
                value = Format(Ranges.RcontRanges, -data.R);
                // If the formatted text equals OFL, it is replaced by a fixed bound: < -400 with Ω
                // on the negative side, and > 400 on the positive side.
                if (value.Value == "OFL")
                {
                    value.Value = "< -400";
                    value.Unit = "Ω";
                }
                else if (value.Value != "OFL" && value.Value != "0.00")
                    value.Value = "-" + value.Value;
            }
            else
            {
                value = Format(Ranges.RcontRanges, data.R);
                if (value.Value == "OFL")
                {
                    value.Value = "> 400";
                }
                // For R on the positive side, the unit is set to Ω whatever the table returned.
                value.Unit = "Ω";
            }

            Result.Identificator = MemoryStructure.ResultIdentificator.RCONT_R;
            Result.Value = value.Value + " " + value.Unit;
            ResultSet.Results.Add(Result);

            Result = new Result();
            // RF repeats the steps used for R: magnitude lookup, bound text on OFL, and a minus
            // prefix except for 0.00.
            if (data.RF < 0)
            {
                value = Format(Ranges.RcontRanges, -data.RF);
                if (value.Value == "OFL")
                {
                    value.Value = "< -400";
                    value.Unit = "Ω";
                }

                if (value.Value != "OFL" && value.Value != "0.00")
                    value.Value = "-" + value.Value;
            }
            else
            {
                value = Format(Ranges.RcontRanges, data.RF);

                if (value.Value == "OFL")
                {
                    value.Value = "> 400";
                    value.Unit = "Ω";
                }
            }

            Result.Identificator = MemoryStructure.ResultIdentificator.RCONT_RF;
            Result.Value = value.Value + " " + value.Unit;
            ResultSet.Results.Add(Result);

            Result = new Result();
            // RR repeats the same signed steps as RF.
            if (data.RR < 0)
            {
                value = Format(Ranges.RcontRanges, -data.RR);
                if (value.Value == "OFL")
                {
                    value.Value = "< -400";
                    value.Unit = "Ω";
                }

                if (value.Value != "OFL" && value.Value != "0.00")
                    value.Value = "-" + value.Value;
            }
            else
            {
                value = Format(Ranges.RcontRanges, data.RR);
                if (value.Value == "OFL")
                {
                    value.Value = "> 400";
                    value.Unit = "Ω";
                }
            }

            Result.Identificator = MemoryStructure.ResultIdentificator.RCONT_RR;
            Result.Value = value.Value + " " + value.Unit;
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RCONT_NOISE;
            // Only Noise.DETECTED shows YES.
            if (data.noise == Noise.DETECTED)
                Result.Value = "YES";
            else
                Result.Value = "NO";
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RCONT_TIME;
            Result.Value = data.date_time.ToString();
            ResultSet.Results.Add(Result);
            return ResultSet;
        }
        #endregion

        #region RCD
        /// <summary>
        /// Parse Rcd
        /// </summary>
        /// <param name="data">data</param>
        /// <param name="ResultSet">ResultSet</param>
        /// <returns>ResultSet</returns>
        public ResultSet Parse_RCD(RCD data, ResultSet ResultSet)
        {
            // Entries come in this order: header, automatic verdict, the timing and trip-current
            // entries of each waveform present, then type, rated current, UL, Ub, Re and time. The
            // waveform entries run sinus, pulse, pulse DC, DC, skipping any waveform whose block
            // is null.
            Result Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RCD;
            Result.Value = MemoryStructure.ResultIdentificator.function.ToString();
            ResultSet.Results.Add(Result);

            // Without automatic mode the verdict is NOAUTO, whatever the verdict field holds. With
            // it, only Verdict.GOOD shows GOOD, and every other value shows BAD.
            string content = data.Auto ? (data.verdict == Verdict.GOOD ? "GOOD" : "BAD") : "NOAUTO";

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RCD_AUTORESULT;
            Result.Value = content;
            ResultSet.Results.Add(Result);

            //Printing rcd_sin
            if (data.rcd_sinus != null)
                ResultSet = Generate_RCD_Shape(ResultSet, data.rcd_sinus.rcd_SIN,
                                        data.rcdtype, data.Idn,
                                            MemoryStructure.ResultIdentificator.RCD_ta05xSINplus,
                                                RCDSHAPE.SINUS);

            //Printing rcd_pulse
            if (data.rcd_pulse != null)
                ResultSet = Generate_RCD_Shape(ResultSet, data.rcd_pulse.rcd_pulse,
                                        data.rcdtype, data.Idn,
                                            MemoryStructure.ResultIdentificator.RCD_ta05xPULSEplus,
                                                RCDSHAPE.PULSE);

            //Printing rcd_pulse_dc
            if (data.rcd_pulse_dc != null)
                ResultSet = Generate_RCD_Shape(ResultSet, data.rcd_pulse_dc.rcd_pulse_dc,
                                        data.rcdtype, data.Idn,
                                            MemoryStructure.ResultIdentificator.RCD_ta05xPULSEDCplus,
                                                RCDSHAPE.PULSEDC);

            //Printing rcd_dc
            if (data.rcd_dc != null)
                ResultSet = Generate_RCD_Shape(ResultSet, data.rcd_dc.rcd_dc,
                                        data.rcdtype, data.Idn,
                                            MemoryStructure.ResultIdentificator.RCD_ta05xDCplus,
                                                RCDSHAPE.DC);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RCD_TYPE;
            // ION_UNSEL shows [], SHORT_DELAY shows [G], and every other type, SELECTIVE included,
            // shows [S].
            if (data.rcdtype == RCDType.ION_UNSEL)
                Result.Value = "[]";
            else if (data.rcdtype == RCDType.SHORT_DELAY)
                Result.Value = "[G]";
            else
                Result.Value = "[S]";
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RCD_IDN;
            // Idn is shown as its integer followed by mA, with no range lookup. The same Idn also
            // chooses the Re table below and the trip-current tables in Generate_RCD_Shape.
            Result.Value = data.Idn.ToString() + " mA";
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RCD_UL;
            // UL settings other than the three listed show ---.
            switch (data.ulvoltage)
            {
                case ULVoltage.UL12_5:
                    Result.Value = "12.5 V";
                    break;
                case ULVoltage.UL25V:
                    Result.Value = "25 V";
                    break;
                case ULVoltage.UL50V:
                    Result.Value = "50 V";
                    break;
                default:
                    Result.Value = "---";
                    break;
            }
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RCD_UB;
            // Ub uses a single table for every rated current.
            NumericResultFormat value = Format(Ranges.RCDUbRanges, data.Ub);
            Result.Value = value.Value + " " + value.Unit;
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RCD_RE;
            // The Re table is chosen by the rated current Idn: 10, 30, 100, 300, 500 and 1000 mA
            // each have one. For any other Idn, value is set to null and the entry shows ---.
            switch (data.Idn)
            {
                case 10:
                    value = Format(Ranges.RCDRe10mARanges, data.Re);
                    break;
                case 30:
                    value = Format(Ranges.RCDRe30mARanges, data.Re);
                    break;
                case 100:
                    value = Format(Ranges.RCDRe100mARanges, data.Re);
                    break;
                case 300:
                    value = Format(Ranges.RCDRe300mARanges, data.Re);
                    break;
                case 500:
                    value = Format(Ranges.RCDRe500mARanges, data.Re);
                    break;
                case 1000:
                    value = Format(Ranges.RCDRe1000mARanges, data.Re);
                    break;
                default:
                    value = null;
                    break;
            }

            // Only the default case yields null here. Every listed Idn reaches this point with a
            // formatted value.
            if(value != null)
            {
                Result.Value = value.Value + " " + value.Unit;
            }
            else
            {
                Result.Value = "---";
            }
            ResultSet.Results.Add(Result);

            Result = new Result();
            Result.Identificator = MemoryStructure.ResultIdentificator.RCD_TIME;
            // The RCD time is added last, after all waveform and setting entries.
            Result.Value = data.date_time.ToString();
            ResultSet.Results.Add(Result);
            return ResultSet;
        }
        #endregion

        #region generating rcd shape
        /// <summary>
        ///  Generating shape for Rcd
        /// </summary>
        /// <param name="ResultSet">ResultSet</param>
        /// <param name="data">data</param>
        /// <param name="rcdtype">rcd type</param>
        /// <param name="idn">Idn</param>
        /// <param name="shape">shape</param>
        /// <param name="shape_RCD">shape RCD</param>
        /// <returns>ResultSet</returns>
        private ResultSet Generate_RCD_Shape(ResultSet ResultSet, List<float> data, RCDType rcdtype, UInt32 idn, MemoryStructure.ResultIdentificator shape, RCDSHAPE shape_RCD)
        {
            // Walks the readings of one waveform; index i is stored under identificator shape + i.
            // The identificator enum must therefore hold a waveform's entries consecutively from
            // the base passed in. NaN readings are skipped and add no entry, unlike the --- used
            // elsewhere. Indices above 9 match no case and are ignored.
            Result Result;
            NumericResultFormat value;

            // data.Count may be below ten; only the indices present are visited, and each adds at
            // most one entry.
            for (int i = 0; i < data.Count; i++)
            {
                switch (i)
                {
                    // Indices 0 to 3 are graded with the _x05_x1_ tables.
                    case 0:
                        if (!float.IsNaN(data[i]))
                        {
                            Result = new Result();
                            Result.Identificator = shape;
                            // Only RCDType.SELECTIVE uses the selective tables. Every other type,
                            // ION_UNSEL and SHORT_DELAY included, uses the GeneralShort ones.
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                value = Format(Ranges.RCDtaSelective_x05_x1_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            else
                            {
                                value = Format(Ranges.RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            ResultSet.Results.Add(Result);
                        }
                        break;
                    case 1:
                        if (!float.IsNaN(data[i]))
                        {
                            Result = new Result();
                            // Adding an integer to the enum gives the next identificator. For
                            // example, RCD_ta05xSINplus + 1 is the entry right after that base in
                            // the enum's value order.
                            Result.Identificator = shape + 1;
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                value = Format(Ranges.RCDtaSelective_x05_x1_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            else
                            {
                                value = Format(Ranges.RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            ResultSet.Results.Add(Result);
                        }
                        break;
                    case 2:
                        if (!float.IsNaN(data[i]))
                        {
                            Result = new Result();
                            Result.Identificator = shape + 2;
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                value = Format(Ranges.RCDtaSelective_x05_x1_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            else
                            {
                                value = Format(Ranges.RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            ResultSet.Results.Add(Result);
                        }
                        break;
                    case 3:
                        if (!float.IsNaN(data[i]))
                        {
                            Result = new Result();
                            Result.Identificator = shape + 3;
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                value = Format(Ranges.RCDtaSelective_x05_x1_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            else
                            {
                                value = Format(Ranges.RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            ResultSet.Results.Add(Result);
                        }
                        break;
                    // Indices 4 and 5 are graded with the _x2_ tables, again split by whether the
                    // type is SELECTIVE.
                    case 4:
                        if (!float.IsNaN(data[i]))
                        {
                            Result = new Result();
                            Result.Identificator = shape + 4;
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                value = Format(Ranges.RCDtaSelective_x2_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            else
                            {
                                value = Format(Ranges.RCDtaGeneralShort_x2_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            ResultSet.Results.Add(Result);
                        }
                        break;
                    case 5:
                        if (!float.IsNaN(data[i]))
                        {
                            Result = new Result();
                            Result.Identificator = shape + 5;
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                value = Format(Ranges.RCDtaSelective_x2_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            else
                            {
                                value = Format(Ranges.RCDtaGeneralShort_x2_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            ResultSet.Results.Add(Result);
                        }
                        break;
                    // Indices 6 and 7 are graded with the _x5_ tables.
                    case 6:
                        if (!float.IsNaN(data[i]))
                        {
                            Result = new Result();
                            Result.Identificator = shape + 6;
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                value = Format(Ranges.RCDtaSelective_x5_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            else
                            {
                                value = Format(Ranges.RCDtaGeneralShort_x5_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            ResultSet.Results.Add(Result);
                        }
                        break;
                    case 7:
                        if (!float.IsNaN(data[i]))
                        {
                            Result = new Result();
                            Result.Identificator = shape + 7;
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                value = Format(Ranges.RCDtaSelective_x5_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            else
                            {
                                value = Format(Ranges.RCDtaGeneralShort_x5_Ranges, data[i]);
                                Result.Value = value.Value + " " + value.Unit;
                            }
                            ResultSet.Results.Add(Result);
                        }
                        break;
                    // Indices 8 and 9 share one body. Their table depends on both waveform and
                    // Idn, and their identificator is shape + i, as for the other indices.
                    case 8:
                    case 9:
                        if (!float.IsNaN(data[i]))
                        {
                            NumericResultRangeFormat[] ranges = null;
                            // The waveform passed by Parse_RCD picks the family of trip-current
                            // tables: SINUS, the pulse pair, or DC.
                            switch (shape_RCD)
                            {
                                case RCDSHAPE.SINUS:
                                    switch (idn)
                                    {
                                        case 10: ranges = Ranges.RCDIaSin10mARanges; break;
                                        case 30: ranges = Ranges.RCDIaSin30mARanges; break;
                                        case 100: ranges = Ranges.RCDIaSin100mARanges; break;
                                        case 300: ranges = Ranges.RCDIaSin300mARanges; break;
                                        case 500: ranges = Ranges.RCDIaSin500mARanges; break;
                                        // For a 1000 mA sinus test the generic trip-current
                                        // table is used for the trip current.
                                        case 1000: ranges = Ranges.RCDIaRanges; break;
                                    }
                                    break;
                                case RCDSHAPE.PULSE:
                                // PULSE and PULSEDC share the pulse tables; only the base
                                // identificator differs between them.
                                case RCDSHAPE.PULSEDC:
                                    // A pulse test with an Idn outside the five listed values
                                    // leaves ranges null here.
                                    switch (idn)
                                    {
                                        case 10: ranges = Ranges.RCDIaPuls10mARanges; break;
                                        case 30: ranges = Ranges.RCDIaPuls30mARanges; break;
                                        case 100: ranges = Ranges.RCDIaPuls100mARanges; break;
                                        case 300: ranges = Ranges.RCDIaPuls300mARanges; break;
                                        case 500: ranges = Ranges.RCDIaPuls500mARanges; break;
                                    }
                                    break;
                                case RCDSHAPE.DC:
                                    switch (idn)
                                    {
                                        case 10: ranges = Ranges.RCDIaDC10mARanges; break;
                                        case 30: ranges = Ranges.RCDIaDC30mARanges; break;
                                        case 100: ranges = Ranges.RCDIaDC100mARanges; break;
                                        case 300: ranges = Ranges.RCDIaDC300mARanges; break;
                                        case 500: ranges = Ranges.RCDIaDC300mARanges; break;
                                    }
                                    break;
                            }
                            // Any combination without its own table falls back to RCDIaRanges, for
                            // example a pulse test at 1000 mA or an Idn not in the lists.
                            if (ranges == null)
                                ranges = Ranges.RCDIaRanges;

                            Result = new Result();
                            // shape + i gives the ninth or tenth identificator of the waveform,
                            // matching the numbering of the earlier cases.
                            Result.Identificator = shape + i;
                            value = Format(ranges, data[i]);
                            Result.Value = value.Value + " " + value.Unit;
                            ResultSet.Results.Add(Result);
                        }
                        break;
                }

            }
            return ResultSet;

        }
        #endregion

        #region Format Data
        /// <summary>
        /// Format numeric result
        /// </summary>
        /// <param name="ranges"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            // Turns a number into text and unit using a table of ranges. NaN and infinity return
            // the value error with unit unknown and multiplicity 0, before any table access.
            if (float.IsInfinity(value) || float.IsNaN(value))
                return new NumericResultFormat("error", "unknown", 0);

            int rangeId;

            // The first range's MinValue is the underflow bound. An empty table throws here on
            // ranges[0].
            float lowerLimit = ranges[0].MinValue;

            // The first range with MinValue ≤ value < MaxValue wins, so MaxValue itself belongs to
            // the next range. If none matches, rangeId ends equal to ranges.Length.
            for (rangeId = 0; rangeId < ranges.Length; rangeId++)
            {
                if (ranges[rangeId].MinValue <= value && value < ranges[rangeId].MaxValue)
                    break;
            }

            // A fresh en-US culture with . as the decimal separator and no group separator makes
            // the text independent of the machine's culture. For example, 12345.6 with Resolution
            // 1 prints as 12345.6, with no thousands separator.
            System.Globalization.CultureInfo enUS = new System.Globalization.CultureInfo("en-US");
            enUS.NumberFormat.NumberDecimalSeparator = ".";
            enUS.NumberFormat.NumberGroupSeparator = "";

            if (rangeId == ranges.Length)       // value is out of the range
            {
                // A value below the first range gives the text UFL, an empty unit and multiplicity
                // 1.
                if (value < lowerLimit)
                {
                    return new NumericResultFormat("UFL", "", 1);
                }

                // Any other miss is reported against the last range, as > followed by its upper
                // bound in display units minus half a display step. For example, MaxValue 1000,
                // Multiplicity 1 and Resolution 0 give 1000 − 0.5 = 999.5 before formatting.
                NumericResultRangeFormat range = ranges[ranges.Length - 1];

                // halfResolution is half of one step in the last displayed digit; Resolution 2
                // gives 0.5 / 100 = 0.005.
                float halfResolution = 0.5f / (float)Math.Pow(10, range.Resolution);

                return new NumericResultFormat(">" + ((range.MaxValue / range.Multiplicity) - halfResolution).ToString("N" + range.Resolution, enUS), range.Unit, 1);
            }

            // Inside a range, the value is scaled by that range's Multiplicity and printed with
            // Resolution decimals. For example, 1500 with Multiplicity 1000 and Resolution 2
            // prints 1.50 with that range's unit. The multiplicity is returned as the third value.
            value /= ranges[rangeId].Multiplicity;

            return new NumericResultFormat(value.ToString("N" + ranges[rangeId].Resolution, enUS), ranges[rangeId].Unit, ranges[rangeId].Multiplicity);
        }
        #endregion

        #region Formating data
        /// <summary>
        /// Unpacks a 32-bit packed timestamp, low bits first: 12 bits year, 4 bits month, 5 bits
        /// day, 5 bits hour and 6 bits minute, 32 bits in all. There is no field for seconds, so
        /// they are always zero.
        /// </summary>
        private DateTime ParseDate(UInt32 measDate)
        {
            // DateTime(0) is midnight on the first day of year 1. A packed value of 0 returns it
            // unchanged, and that value is what the Parse_ methods print as the time.
            DateTime retValue = new DateTime(0);

            if (measDate > 0)
            {
                // Each field is added as an offset from that start, with 1 subtracted from the
                // one-based year, month and day. A year field of Y adds Y − 1 years and lands on
                // year Y; a month field of 3 adds 2 months and lands on the third month. A year
                // field of 0 steps before year 1, and AddYears throws ArgumentOutOfRangeException.
                retValue = retValue.AddYears((Convert.ToInt32(measDate & 0xFFF) - 1));
                // Each shift drops the field just read, so the next mask always reads from bit 0.
                measDate = measDate >> 12;

                retValue = retValue.AddMonths((Convert.ToInt32(measDate & 0xF) - 1));
                measDate = measDate >> 4;

                // Days are added after the month is set. A day field of 31 in a 30-day month
                // therefore rolls over to the first day of the next month.
                retValue = retValue.AddDays((Convert.ToDouble(measDate & 0x1F) - 1));
                measDate = measDate >> 5;

                // Hours and minutes are zero-based and added as they are. The 5-bit hour field
                // holds 0 to 31, and a value above 23 carries into the next day.
                retValue = retValue.AddHours(Convert.ToDouble(measDate & 0x1F));
                measDate = measDate >> 5;

                // The minute field is the top six bits, 0 to 63; a value above 59 carries into the
                // next hour.
                retValue = retValue.AddMinutes(Convert.ToDouble(measDate & 0x3F));
                measDate = measDate >> 6;
            }
            return retValue;
        }
        #endregion

        /// <summary>
        /// Maps the test voltage to its resistance table by exact float comparison, so only 50,
        /// 100, 250, 500, 1000 and 2500 match. For example, 499.9 returns null.
        /// </summary>
        public NumericResultRangeFormat[] ranges_riso(float Up)
        {
            NumericResultRangeFormat[] ranges = null;
            if (Up == 50)
            {
                ranges = Ranges.Riso50VRanges;
            }
            else if (Up == 100)
            {
                ranges = Ranges.Riso100VRanges;
            }
            else if (Up == 250)
            {
                ranges = Ranges.Riso250VRanges;
            }
            else if (Up == 500)
            {
                ranges = Ranges.Riso500VRanges;
            }
            else if (Up == 1000)
            {
                ranges = Ranges.Riso1000VRanges;
            }
            else if (Up == 2500)
            {
                ranges = Ranges.Riso2500VRanges;
            }
            else
            {
                ranges = null;
            }
            return ranges;
        }
        #endregion

        //length of each measurement cell in the data block
        private int[] Meas_Lenght = new int[] { 26, 26, 26, 212, 18, 206, 13 };

        //offset of each measurement cell in the data block
        private int[] offset = new int[] { 0, 26, 52, 78, 290, 308, 514 };
    }

	#endregion
}
