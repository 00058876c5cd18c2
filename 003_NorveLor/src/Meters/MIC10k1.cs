/*
 * Turns the sample pages of one recorded measurement into a flat list of results. GenerateOscylo
 * reads pairs of 32-bit floats from the current page. It then puts the pairs from the earlier
 * pages, found through SearchIndex and LoggerStruct and read with raw.ReadPage, ahead of the
 * current ones. Depending on the TYPE_RISO value, it emits the series as it is or cuts it into
 * equal per-channel blocks, each preceded by a header result. First floats form the RISO stream in
 * the caller's ResultSet, and second floats form a separate IL stream that is appended at the very
 * end, so every RISO entry ends up before every IL entry.
 */
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Text;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters
{
    internal partial class MIC10k1Parser
    {
        /// <summary>
        /// Appends to resultset, and returns that same object: a RISO label, the RISO samples, an
        /// IL label and the IL samples, in that order. data is the current page and is parsed
        /// first, because the earlier-page step reuses the same variable for every page it reads.
        /// pageNR - 1 is the key given to SearchIndex. FirstPage plus each LoggerStruct entry,
        /// minus 3, gives the page number read from pathLogger. RISO_IDN picks the family of
        /// channel headers that the split layouts write, and RISO_IDN and IL_IDN tag every
        /// individual sample.
        /// </summary>
        private ResultSet GenerateOscylo(byte[] data, uint pageNR, uint FirstPage, string pathLogger, ResultSet resultset, MIC.MIC10k1.TYPE_RISO type, MemoryStructure.ResultIdentificator RISO_IDN, MemoryStructure.ResultIdentificator IL_IDN)
        {
            #region Declarations
            // Holds the SearchIndex result. The code treats -1 as "no earlier pages to read", and
            // then only the current page's samples make up the series.
            int index = -1;
            // Collects the IL stream apart from resultset so that its label, headers and samples
            // can all be copied after the RISO entries at the end. Entries go into both streams in
            // lockstep, so a header sits at the same position in each.
            ResultSet il_data = new ResultSet();
            // Flat lists of the first and second float of each pair. Index k of one list always
            // belongs with index k of the other, because every loop adds to both lists or to
            // neither.
            List<float> Pomiar_RISO = new List<float>();
            List<float> Pomiar_IL = new List<float>();

            // Samples per channel block in the split layouts. It is the integer quotient of the
            // pair count by the block count, so any remainder at the tail of the series is never
            // emitted.
            int riso_size = 0;
            // One array per channel block, filled by Array.Copy from the flat lists.
            // Riso_PomiarN[i] and Riso_PomiaryIL[i] always have the same length, riso_size, so
            // block i lines up between the two streams.
            List<float[]> Riso_PomiarN = new List<float[]>();
            List<float[]> Riso_PomiaryIL = new List<float[]>();
            #endregion

            //dodawanie pierwszego wyniku (tymczasowy LABEL RISO)
            resultset.Results.Add(new Result { Identificator = RISO_IDN, Value = ResultIdentificator.function.ToString() });
            //dodawanie wyniku prądu upływu (tymczasowy LABEL IL)
            il_data.Results.Add(new Result { Identificator = IL_IDN, Value = ResultIdentificator.function.ToString() });

            // Every case repeats the same parse-and-prepend steps and differs only in how many
            // blocks it cuts and which headers it writes. A TYPE_RISO value with no case here
            // leaves only the two opening labels, so the result gains the RISO label followed by
            // the IL label and nothing else.
            switch (type)
            {
                // Wire_2 keeps the series whole: there is no split into blocks and no channel
                // header. After the RISO label, the output is just the samples in page order.
                case MIC.MIC10k1.TYPE_RISO.Wire_2:
                    #region Pętla sprawdzające wyniki pomiaru RISO
                    // Fresh lists are assigned here even though the declarations already made
                    // empty ones. Either way both lists are empty when the scan starts.
                    Pomiar_RISO = new List<float>();
                    Pomiar_IL = new List<float>();
                    // Pairs start at byte offset 32 of the page and take 8 bytes each. For a
                    // 96-byte page, i runs 32, 40, ..., 88, giving 8 pairs, and the last pair
                    // reads bytes 88 to 95.
                    for (int i = 32; i < data.Length; i += 8)
                    {
                        // BitConverter.ToSingle reads 4 bytes in the machine's byte order. The
                        // float at i feeds the RISO list and the float 4 bytes later feeds the IL
                        // list.
                        float tmp = BitConverter.ToSingle(data, i);
                        float prad_tmp = BitConverter.ToSingle(data, i + 4);


                        // In this case the scan ends at the first pair where either float is NaN,
                        // so a pair with a single NaN ends the series. The other layouts and every
                        // earlier-page scan end only when both floats are NaN.
                        if (float.IsNaN(tmp) || float.IsNaN(prad_tmp)) { break; }

                        // Both values are added together so that the two lists keep equal length.
                        // The output loop relies on this when it indexes Pomiar_IL with the RISO
                        // count.
                        Pomiar_RISO.Add(tmp);
                        Pomiar_IL.Add(prad_tmp);
                    }
                    #endregion

                    #region Przechodzenie przez LoggerStruct i odczytywania poprzednich wartości
                    // Looks up the page number one below the current page. When found, the
                    // LoggerStruct entry at that index supplies the page offsets whose samples are
                    // placed ahead of this page's samples.
                    index = SearchIndex(pageNR - 1);
                    // With -1, nothing is prepended and the current page alone forms the series.
                    if (index != -1)
                    {
                        // Earlier-page samples are gathered here first so that the current page's
                        // pairs can then be appended behind them. The order is earlier pages
                        // first, current page last.
                        List<float> Pomiar_tmp = new List<float>();
                        List<float> Pomiar_IL_tmp = new List<float>();
                        // Walks LoggerStruct[index] in its stored order. That order becomes the
                        // order of the samples, so reordering the entries reorders the output
                        // series.
                        for (int i = 0; i < LoggerStruct[index].Count; i++)
                        {
                            // The page number is FirstPage plus the entry minus 3: with FirstPage
                            // 100 and an entry of 5, page 102 is read. data is overwritten here,
                            // which is why the current page had to be parsed above, before this
                            // loop.
                            data = raw.ReadPage(pathLogger, FirstPage + LoggerStruct[index][i] - 3);

                            // Earlier pages are scanned only up to data.Length - 32, so their last
                            // 32 bytes are not read as pairs. A 96-byte page gives j = 32, 40, 48
                            // and 56, four pairs, and bytes 64 to 95 are left out.
                            for (int j = 32; j < data.Length - 32; j += 8)
                            {
                                float tmp = BitConverter.ToSingle(data, j);
                                float prad_tmp = BitConverter.ToSingle(data, j + 4);


                                // Stops this page only when both floats are NaN, so a pair with
                                // one NaN is kept and later emitted as NaN text. The break leaves
                                // only this page's loop, and the next listed page is still read.
                                if (float.IsNaN(tmp) && float.IsNaN(prad_tmp)) { break; }

                                // Pairs from every listed page go into the same two lists, so page
                                // boundaries leave no mark in the combined series.
                                Pomiar_tmp.Add(tmp);
                                Pomiar_IL_tmp.Add(prad_tmp);
                            }
                        }

                        // Appends the current page's pairs after those of all earlier pages. With
                        // 4 pairs from one earlier page and 3 on the current page, the combined
                        // lists hold 7 pairs, with the current ones at indexes 4 to 6.
                        for (int j = 0; j < Pomiar_RISO.Count; j++)
                        {
                            Pomiar_tmp.Add(Pomiar_RISO[j]);
                            Pomiar_IL_tmp.Add(Pomiar_IL[j]);
                        }
                        // The combined lists replace the current-page lists, so every later step
                        // sees one continuous series.
                        Pomiar_RISO = Pomiar_tmp;
                        Pomiar_IL = Pomiar_IL_tmp;
                    }
                    #endregion

                    #region Dodawanie wyników do zbiorów
                    // Emits the series pair by pair: each RISO value goes to resultset and its IL
                    // partner to il_data. Both use float.ToString(), whose decimal separator
                    // follows the current culture.
                    for (int i = 0; i < Pomiar_RISO.Count; i++)
                    {
                        // Each sample becomes its own Result under the caller's identifier. With
                        // no headers in this layout, all RISO samples sit between the RISO label
                        // and the IL label once the IL stream is appended.
                        resultset.Results.Add(new Result { Identificator = RISO_IDN, Value = Pomiar_RISO[i].ToString() });
                        il_data.Results.Add(new Result { Identificator = IL_IDN, Value = Pomiar_IL[i].ToString() });
                    }
                    // Leaves the switch. The IL stream is appended after the switch, whatever the
                    // layout.
                    break;
                #endregion

                // 3Cable cuts the series into 3 equal blocks, headed L1G, L2G and L3G within the
                // header family chosen by RISO_IDN.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_3Cable:
                    #region Pętla sprawdzające wyniki pomiaru RISO
                    // Same 8-byte pair scan from offset 32 as in Wire_2, this time into the lists
                    // made by the declarations.
                    for (int i = 32; i < data.Length; i += 8)
                    {
                        float tmp = BitConverter.ToSingle(data, i);
                        float prad_tmp = BitConverter.ToSingle(data, i + 4);


                        // Only a pair whose two floats are both NaN ends the scan here. A pair
                        // with one NaN is kept and becomes part of a block.
                        if (float.IsNaN(tmp) && float.IsNaN(prad_tmp)) { break; }

                        Pomiar_RISO.Add(tmp);
                        Pomiar_IL.Add(prad_tmp);
                    }
                    #endregion

                    #region Przechodzenie przez LoggerStruct i odczytywania poprzednich wartości
                    // Same prepend of earlier pages as in Wire_2. The current page's pairs are
                    // already in the lists, so data can now be reused for each listed page.
                    index = SearchIndex(pageNR - 1);
                    if (index != -1)
                    {
                        // Temporary lists that receive the earlier pages first, so the current
                        // pairs end up at the tail of the combined series.
                        List<float> Pomiar_tmp = new List<float>();
                        List<float> Pomiar_IL_tmp = new List<float>();
                        // One page is read for each value stored in LoggerStruct[index]. An empty
                        // entry leaves the temporary lists empty, and the series is then just the
                        // current page.
                        for (int i = 0; i < LoggerStruct[index].Count; i++)
                        {
                            // Page number FirstPage + entry - 3, as in the Wire_2 case: an entry
                            // of 10 with FirstPage 0 reads page 7.
                            data = raw.ReadPage(pathLogger, FirstPage + LoggerStruct[index][i] - 3);

                            // The trailing 32 bytes of each earlier page are excluded from the
                            // scan, while the current page was scanned to its last full pair.
                            for (int j = 32; j < data.Length - 32; j += 8)
                            {
                                float tmp = BitConverter.ToSingle(data, j);
                                float prad_tmp = BitConverter.ToSingle(data, j + 4);


                                // Both-NaN ends only this page. The outer loop moves on to the
                                // next listed page.
                                if (float.IsNaN(tmp) && float.IsNaN(prad_tmp)) { break; }

                                Pomiar_tmp.Add(tmp);
                                Pomiar_IL_tmp.Add(prad_tmp);
                            }
                        }

                        // The current page's pairs go after all earlier-page pairs. Because the
                        // split below cuts by position, earlier pages fill the first blocks.
                        for (int j = 0; j < Pomiar_RISO.Count; j++)
                        {
                            Pomiar_tmp.Add(Pomiar_RISO[j]);
                            Pomiar_IL_tmp.Add(Pomiar_IL[j]);
                        }
                        // From here on, the split works on the combined series.
                        Pomiar_RISO = Pomiar_tmp;
                        Pomiar_IL = Pomiar_IL_tmp;
                    }
                    #endregion

                    #region Dzielenie danych na tablice trzyelementowe
                    // riso_size is the block length: 100 pairs give 100 / 3 = 33, the blocks cover
                    // indexes 0–32, 33–65 and 66–98, and pair 99 is not emitted. Convert.ToInt32
                    // receives an int already, so the value is the plain quotient. With fewer than
                    // 3 pairs, riso_size is 0 and each block is empty, but the headers are still
                    // written.
                    riso_size = Convert.ToInt32(Pomiar_RISO.Count / 3);
                    // The block lists are recreated empty, so after the loop they hold exactly 3
                    // arrays each.
                    Riso_PomiarN = new List<float[]>();
                    Riso_PomiaryIL = new List<float[]>();

                    // Block i starts at i * riso_size. Since 3 * riso_size never exceeds the pair
                    // count, every Array.Copy stays inside the source.
                    for (int i = 0; i < 3; i++)
                    {
                        float[] temp = new float[riso_size];
                        // ToArray builds a fresh array of the whole list on each call. The copy
                        // takes riso_size values from the start of block i into the new array.
                        Array.Copy(Pomiar_RISO.ToArray(), i * riso_size, temp, 0, riso_size);
                        Riso_PomiarN.Add(temp);
                        // A new array is allocated for the IL block, so the RISO and IL blocks
                        // never share storage.
                        temp = new float[riso_size];
                        // The same range is taken from the IL list, so RISO block i and IL block i
                        // cover the same pairs.
                        Array.Copy(Pomiar_IL.ToArray(), i * riso_size, temp, 0, riso_size);
                        Riso_PomiaryIL.Add(temp);
                    }
                    #endregion

                    #region Wyrównywanie OSCYLO do punktu stycznego
                    // For each block, a header result goes into both streams and then the block's
                    // samples follow. resultset ends up as: label, L1G header, block 0, L2G
                    // header, block 1, L3G header, block 2.
                    for (int i = 0; i < Riso_PomiarN.Count; i++)
                    {
                        // The block index picks the channel: 0 is L1G, 1 is L2G, 2 is L3G.
                        switch (i)
                        {
                            case 0:
                                // RISO_IDN picks the header family: OSCYLO_RISO, BURNOSCYLO_RISO,
                                // SVOSCYLO_RISO or DDOSCYLO_RISO. Any other value matches no case,
                                // so no header is written. The block's samples still follow, so
                                // the blocks then run together in the output.
                                switch (RISO_IDN)
                                {
                                    // Each header carries the same text as the opening labels, the
                                    // enum member name function as given by ToString. Only the
                                    // identifier tells headers apart. The IL side gets the
                                    // matching _IL_ identifier at the same position.
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    // BURNOSCYLO family: L1G header with the IL_L1G partner.
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    // SVOSCYLO family, first block.
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    // DDOSCYLO family, first block.
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                // This break leaves the switch on i, not the block loop, so the
                                // samples of block 0 are written next.
                                break;
                            // Second block: the L2G header in the chosen family.
                            case 1:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;

                            // Third and last block of this layout: L3G.
                            case 2:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L3GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L3G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L3GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L3GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L3GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3G, Value = ResultIdentificator.function.ToString() });
                                        break;

                                }
                                break;
                        }
                        // The samples of block i carry the generic RISO_IDN and IL_IDN
                        // identifiers, not the header's identifier. A reader can tell channels
                        // apart only by the header that precedes them.
                        for (int j = 0; j < Riso_PomiarN[i].Length; j++)
                        {
                            resultset.Results.Add(new Result { Identificator = RISO_IDN, Value = Riso_PomiarN[i][j].ToString() });
                            il_data.Results.Add(new Result { Identificator = IL_IDN, Value = Riso_PomiaryIL[i][j].ToString() });
                        }

                    }
                    #endregion

                    // Ends the 3Cable case. The IL stream, with its own headers at matching
                    // positions, is appended after the switch.
                    break;
                // 4Cable cuts the series into 4 equal blocks, headed L1G, L2G, L3G and NG.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_4Cable:
                    #region Pętla sprawdzające wyniki pomiaru RISO
                    // Current page first, pairs from offset 32 in 8-byte steps, into the declared
                    // lists.
                    for (int i = 32; i < data.Length; i += 8)
                    {
                        float tmp = BitConverter.ToSingle(data, i);
                        float prad_tmp = BitConverter.ToSingle(data, i + 4);


                        // Stops when both floats of a pair are NaN.
                        if (float.IsNaN(tmp) && float.IsNaN(prad_tmp)) { break; }

                        Pomiar_RISO.Add(tmp);
                        Pomiar_IL.Add(prad_tmp);
                    }
                    #endregion

                    #region Przechodzenie przez LoggerStruct i odczytywania poprzednich wartości
                    // Earlier pages are found through the page one below pageNR. With -1, nothing
                    // is read from pathLogger.
                    index = SearchIndex(pageNR - 1);
                    if (index != -1)
                    {
                        List<float> Pomiar_tmp = new List<float>();
                        List<float> Pomiar_IL_tmp = new List<float>();
                        // Reads every page listed for that index, in stored order.
                        for (int i = 0; i < LoggerStruct[index].Count; i++)
                        {
                            // data now holds an earlier page and no longer the current one, whose
                            // pairs were already taken.
                            data = raw.ReadPage(pathLogger, FirstPage + LoggerStruct[index][i] - 3);

                            // Scans up to 32 bytes short of the page end.
                            for (int j = 32; j < data.Length - 32; j += 8)
                            {
                                float tmp = BitConverter.ToSingle(data, j);
                                float prad_tmp = BitConverter.ToSingle(data, j + 4);


                                // A both-NaN pair ends this page only.
                                if (float.IsNaN(tmp) && float.IsNaN(prad_tmp)) { break; }

                                Pomiar_tmp.Add(tmp);
                                Pomiar_IL_tmp.Add(prad_tmp);
                            }
                        }

                        // The current page's pairs follow the earlier ones, so they land in the
                        // last block or blocks.
                        for (int j = 0; j < Pomiar_RISO.Count; j++)
                        {
                            Pomiar_tmp.Add(Pomiar_RISO[j]);
                            Pomiar_IL_tmp.Add(Pomiar_IL[j]);
                        }
                        // From here on, the split works on the combined series.
                        Pomiar_RISO = Pomiar_tmp;
                        Pomiar_IL = Pomiar_IL_tmp;
                    }
                    #endregion

                    #region Dzielenie danych na tablice trzyelementowe
                    // Integer division by 4: 10 pairs give riso_size 2, the blocks cover 0–1, 2–3,
                    // 4–5 and 6–7, and pairs 8 and 9 are dropped. Fewer than 4 pairs give empty
                    // blocks that still get headers.
                    riso_size = Convert.ToInt32(Pomiar_RISO.Count / 4);
                    Riso_PomiarN = new List<float[]>();
                    Riso_PomiaryIL = new List<float[]>();

                    // Four copies per stream, each starting at i * riso_size. 4 * riso_size never
                    // exceeds the count.
                    for (int i = 0; i < 4; i++)
                    {
                        float[] temp = new float[riso_size];
                        // Copies block i of the RISO series out of a fresh array of the whole
                        // list.
                        Array.Copy(Pomiar_RISO.ToArray(), i * riso_size, temp, 0, riso_size);
                        Riso_PomiarN.Add(temp);
                        temp = new float[riso_size];
                        Array.Copy(Pomiar_IL.ToArray(), i * riso_size, temp, 0, riso_size);
                        Riso_PomiaryIL.Add(temp);
                    }
                    #endregion

                    #region Wyrównywanie OSCYLO do punktu stycznego
                    // Writes a header and then the samples for each of the 4 blocks. The header
                    // set matches 3Cable for blocks 0 to 2 and adds NG as block 3.
                    for (int i = 0; i < Riso_PomiarN.Count; i++)
                    {
                        // Block index to channel: 0 L1G, 1 L2G, 2 L3G, 3 NG.
                        switch (i)
                        {
                            // Block 0 is L1G in whichever family RISO_IDN names.
                            case 0:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            // Block 1 is L2G.
                            case 1:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;

                            // Block 2 is L3G.
                            case 2:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L3GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L3G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L3GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L3GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L3GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3G, Value = ResultIdentificator.function.ToString() });
                                        break;

                                }
                                break;

                            // Block 3 gets the NG header. It is written only by the 4-block and
                            // 5-block cable layouts.
                            case 3:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_NGISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_NG, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_NGISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_NG, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_NGISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_NG, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_NGISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_NG, Value = ResultIdentificator.function.ToString() });
                                        break;

                                }
                                break;

                        }
                        // Block samples under the generic identifiers, right after their header,
                        // in both streams.
                        for (int j = 0; j < Riso_PomiarN[i].Length; j++)
                        {
                            resultset.Results.Add(new Result { Identificator = RISO_IDN, Value = Riso_PomiarN[i][j].ToString() });
                            il_data.Results.Add(new Result { Identificator = IL_IDN, Value = Riso_PomiaryIL[i][j].ToString() });
                        }

                    }
                    #endregion
                    // Ends 4Cable. Pairs left over from the division are not written anywhere.
                    break;

                // 5Cable cuts the series into 5 equal blocks, headed L1G, L2G, L3G, NG and PEG.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_5Cable:
                    #region Pętla sprawdzające wyniki pomiaru RISO
                    // Current-page scan, identical to the other split layouts.
                    for (int i = 32; i < data.Length; i += 8)
                    {
                        float tmp = BitConverter.ToSingle(data, i);
                        float prad_tmp = BitConverter.ToSingle(data, i + 4);


                        // Both-NaN end marker for the current page.
                        if (float.IsNaN(tmp) && float.IsNaN(prad_tmp)) { break; }

                        Pomiar_RISO.Add(tmp);
                        Pomiar_IL.Add(prad_tmp);
                    }
                    #endregion

                    #region Przechodzenie przez LoggerStruct i odczytywania poprzednich wartości
                    // Same earlier-page lookup. The key is pageNR - 1.
                    index = SearchIndex(pageNR - 1);
                    if (index != -1)
                    {
                        List<float> Pomiar_tmp = new List<float>();
                        List<float> Pomiar_IL_tmp = new List<float>();
                        for (int i = 0; i < LoggerStruct[index].Count; i++)
                        {
                            // Reads page FirstPage + entry - 3 into data, replacing the page
                            // already parsed.
                            data = raw.ReadPage(pathLogger, FirstPage + LoggerStruct[index][i] - 3);

                            // Earlier-page scan, which stops 32 bytes before the end of the page.
                            for (int j = 32; j < data.Length - 32; j += 8)
                            {
                                float tmp = BitConverter.ToSingle(data, j);
                                float prad_tmp = BitConverter.ToSingle(data, j + 4);


                                if (float.IsNaN(tmp) && float.IsNaN(prad_tmp)) { break; }

                                Pomiar_tmp.Add(tmp);
                                Pomiar_IL_tmp.Add(prad_tmp);
                            }
                        }

                        // Appends the current page behind the earlier ones.
                        for (int j = 0; j < Pomiar_RISO.Count; j++)
                        {
                            Pomiar_tmp.Add(Pomiar_RISO[j]);
                            Pomiar_IL_tmp.Add(Pomiar_IL[j]);
                        }
                        Pomiar_RISO = Pomiar_tmp;
                        Pomiar_IL = Pomiar_IL_tmp;
                    }
                    #endregion

                    #region Dzielenie danych na tablice trzyelementowe
                    // Division by 5: 23 pairs give riso_size 4, the blocks end at index 19, and
                    // pairs 20 to 22 are dropped.
                    riso_size = Convert.ToInt32(Pomiar_RISO.Count / 5);
                    Riso_PomiarN = new List<float[]>();
                    Riso_PomiaryIL = new List<float[]>();

                    // Five block copies per stream. Each source range is i * riso_size to (i + 1)
                    // * riso_size - 1.
                    for (int i = 0; i < 5; i++)
                    {
                        float[] temp = new float[riso_size];
                        Array.Copy(Pomiar_RISO.ToArray(), i * riso_size, temp, 0, riso_size);
                        Riso_PomiarN.Add(temp);
                        temp = new float[riso_size];
                        Array.Copy(Pomiar_IL.ToArray(), i * riso_size, temp, 0, riso_size);
                        Riso_PomiaryIL.Add(temp);
                    }
                    #endregion

                    #region Wyrównywanie OSCYLO do punktu stycznego
                    // Header then samples for each of the 5 blocks. Blocks 0 to 3 match 4Cable,
                    // and block 4 adds PEG.
                    for (int i = 0; i < Riso_PomiarN.Count; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            case 1:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;

                            case 2:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L3GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L3G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L3GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L3GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3G, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L3GISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3G, Value = ResultIdentificator.function.ToString() });
                                        break;

                                }
                                break;

                            case 3:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_NGISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_NG, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_NGISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_NG, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_NGISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_NG, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_NGISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_NG, Value = ResultIdentificator.function.ToString() });
                                        break;

                                }
                                break;
                            // Block 4 gets the PEG header. It is written only in this layout.
                            case 4:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_PEGISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_PEG, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_PEGISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_PEG, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_PEGISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_PEG, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_PEGISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_PEG, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;

                        }
                        // Block samples follow their header in both streams.
                        for (int j = 0; j < Riso_PomiarN[i].Length; j++)
                        {
                            resultset.Results.Add(new Result { Identificator = RISO_IDN, Value = Riso_PomiarN[i][j].ToString() });
                            il_data.Results.Add(new Result { Identificator = IL_IDN, Value = Riso_PomiaryIL[i][j].ToString() });
                        }

                    }
                    #endregion
                    // Ends 5Cable.
                    break;

                // 3Wire has the same block count as 3Cable but different headers: NPE, L1N and
                // L1PE, in that order.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_3Wire:
                    #region Pętla sprawdzające wyniki pomiaru RISO
                    // Current-page scan, pairs from offset 32.
                    for (int i = 32; i < data.Length; i += 8)
                    {
                        float tmp = BitConverter.ToSingle(data, i);
                        float prad_tmp = BitConverter.ToSingle(data, i + 4);


                        // Both floats NaN ends the current page's scan.
                        if (float.IsNaN(tmp) && float.IsNaN(prad_tmp)) { break; }

                        Pomiar_RISO.Add(tmp);
                        Pomiar_IL.Add(prad_tmp);
                    }
                    #endregion

                    #region Przechodzenie przez LoggerStruct i odczytywania poprzednich wartości
                    // Earlier-page lookup, as in every layout.
                    index = SearchIndex(pageNR - 1);
                    if (index != -1)
                    {
                        List<float> Pomiar_tmp = new List<float>();
                        List<float> Pomiar_IL_tmp = new List<float>();
                        for (int i = 0; i < LoggerStruct[index].Count; i++)
                        {
                            // data is replaced with each earlier page in turn.
                            data = raw.ReadPage(pathLogger, FirstPage + LoggerStruct[index][i] - 3);

                            // Earlier pages stop 32 bytes short of their end.
                            for (int j = 32; j < data.Length - 32; j += 8)
                            {
                                float tmp = BitConverter.ToSingle(data, j);
                                float prad_tmp = BitConverter.ToSingle(data, j + 4);


                                if (float.IsNaN(tmp) && float.IsNaN(prad_tmp)) { break; }

                                Pomiar_tmp.Add(tmp);
                                Pomiar_IL_tmp.Add(prad_tmp);
                            }
                        }

                        // The current page's pairs go last.
                        for (int j = 0; j < Pomiar_RISO.Count; j++)
                        {
                            Pomiar_tmp.Add(Pomiar_RISO[j]);
                            Pomiar_IL_tmp.Add(Pomiar_IL[j]);
                        }
                        Pomiar_RISO = Pomiar_tmp;
                        Pomiar_IL = Pomiar_IL_tmp;
                    }
                    #endregion

                    #region Dzielenie danych na tablice trzyelementowe
                    // Division by 3 as in 3Cable. 9 pairs give riso_size 3 with nothing dropped,
                    // and 11 pairs give 3 with 2 dropped.
                    riso_size = Convert.ToInt32(Pomiar_RISO.Count / 3);
                    Riso_PomiarN = new List<float[]>();
                    Riso_PomiaryIL = new List<float[]>();

                    // Three block copies per stream.
                    for (int i = 0; i < 3; i++)
                    {
                        float[] temp = new float[riso_size];
                        Array.Copy(Pomiar_RISO.ToArray(), i * riso_size, temp, 0, riso_size);
                        Riso_PomiarN.Add(temp);
                        temp = new float[riso_size];
                        Array.Copy(Pomiar_IL.ToArray(), i * riso_size, temp, 0, riso_size);
                        Riso_PomiaryIL.Add(temp);
                    }
                    #endregion

                    #region Wyrównywanie OSCYLO do punktu stycznego
                    // Header then samples per block. Block i gets the wire header listed for this
                    // layout.
                    for (int i = 0; i < Riso_PomiarN.Count; i++)
                    {
                        switch (i)
                        {
                            // Block 0 is NPE, unlike the cable layouts, where block 0 is L1G.
                            case 0:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_NPEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_NPE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_NPEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_NPE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_NPEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_NPE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_NPEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_NPE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            // Block 1 is L1N.
                            case 1:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            // Block 2 is L1PE, the last block of this layout.
                            case 2:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                        }
                        // Writes the block's samples under the generic identifiers.
                        for (int j = 0; j < Riso_PomiarN[i].Length; j++)
                        {
                            resultset.Results.Add(new Result { Identificator = RISO_IDN, Value = Riso_PomiarN[i][j].ToString() });
                            il_data.Results.Add(new Result { Identificator = IL_IDN, Value = Riso_PomiaryIL[i][j].ToString() });
                        }
                    }
                    #endregion
                    // Ends 3Wire.
                    break;

                // 4Wire cuts the series into 6 blocks, not 4, headed L1N, L1L2, L2N, L1L3, L2L3
                // and L3N.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_4Wire:
                    #region Pętla sprawdzające wyniki pomiaru RISO
                    // Current-page scan from offset 32.
                    for (int i = 32; i < data.Length; i += 8)
                    {
                        float tmp = BitConverter.ToSingle(data, i);
                        float prad_tmp = BitConverter.ToSingle(data, i + 4);


                        // Both-NaN end marker.
                        if (float.IsNaN(tmp) && float.IsNaN(prad_tmp)) { break; }

                        Pomiar_RISO.Add(tmp);
                        Pomiar_IL.Add(prad_tmp);
                    }
                    #endregion

                    #region Przechodzenie przez LoggerStruct i odczytywania poprzednich wartości
                    // Earlier-page lookup with pageNR - 1.
                    index = SearchIndex(pageNR - 1);
                    if (index != -1)
                    {
                        List<float> Pomiar_tmp = new List<float>();
                        List<float> Pomiar_IL_tmp = new List<float>();
                        for (int i = 0; i < LoggerStruct[index].Count; i++)
                        {
                            // Reads each listed page into data.
                            data = raw.ReadPage(pathLogger, FirstPage + LoggerStruct[index][i] - 3);

                            // Earlier-page scan, excluding the last 32 bytes.
                            for (int j = 32; j < data.Length - 32; j += 8)
                            {
                                float tmp = BitConverter.ToSingle(data, j);
                                float prad_tmp = BitConverter.ToSingle(data, j + 4);


                                if (float.IsNaN(tmp) && float.IsNaN(prad_tmp)) { break; }

                                Pomiar_tmp.Add(tmp);
                                Pomiar_IL_tmp.Add(prad_tmp);
                            }
                        }

                        // The current page goes at the tail.
                        for (int j = 0; j < Pomiar_RISO.Count; j++)
                        {
                            Pomiar_tmp.Add(Pomiar_RISO[j]);
                            Pomiar_IL_tmp.Add(Pomiar_IL[j]);
                        }
                        Pomiar_RISO = Pomiar_tmp;
                        Pomiar_IL = Pomiar_IL_tmp;
                    }
                    #endregion

                    #region Dzielenie danych na tablice trzyelementowe
                    // Count / 6: 20 pairs give riso_size 3, the blocks cover 0–17, and pairs 18
                    // and 19 are dropped. The divisor and the loop bound below must stay equal, or
                    // the copies would cover too little or run past the list.
                    riso_size = Convert.ToInt32(Pomiar_RISO.Count / 6);
                    Riso_PomiarN = new List<float[]>();
                    Riso_PomiaryIL = new List<float[]>();

                    // Six block copies per stream.
                    for (int i = 0; i < 6; i++)
                    {
                        float[] temp = new float[riso_size];
                        Array.Copy(Pomiar_RISO.ToArray(), i * riso_size, temp, 0, riso_size);
                        Riso_PomiarN.Add(temp);
                        temp = new float[riso_size];
                        Array.Copy(Pomiar_IL.ToArray(), i * riso_size, temp, 0, riso_size);
                        Riso_PomiaryIL.Add(temp);
                    }
                    #endregion

                    #region Wyrównywanie OSCYLO do punktu stycznego
                    // Header then samples for each of the 6 blocks.
                    for (int i = 0; i < Riso_PomiarN.Count; i++)
                    {
                        switch (i)
                        {
                            // Block 0 is L1N.
                            case 0:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            // Block 1 is L1L2.
                            case 1:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1L2ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1L2, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1L2ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1L2, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1L2ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1L2, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1L2ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1L2, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            // Block 2 is L2N.
                            case 2:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;

                            // Block 3 is L1L3.
                            case 3:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;

                            // Block 4 is L2L3.
                            case 4:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            // Block 5 is L3N, the last block of this layout.
                            case 5:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L3NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L3N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L3NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L3NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L3NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                        }
                        // Block samples under the generic identifiers.
                        for (int j = 0; j < Riso_PomiarN[i].Length; j++)
                        {
                            resultset.Results.Add(new Result { Identificator = RISO_IDN, Value = Riso_PomiarN[i][j].ToString() });
                            il_data.Results.Add(new Result { Identificator = IL_IDN, Value = Riso_PomiaryIL[i][j].ToString() });
                        }
                    }
                    #endregion
                    // Ends 4Wire.
                    break;

                // 5Wire cuts the series into 10 blocks, headed NPE, L1N, L1PE, L1L2, L2N, L2PE,
                // L1L3, L2L3, L3N and L3PE.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_5Wire:
                    #region Pętla sprawdzające wyniki pomiaru RISO
                    // Current-page scan from offset 32.
                    for (int i = 32; i < data.Length; i += 8)
                    {
                        float tmp = BitConverter.ToSingle(data, i);
                        float prad_tmp = BitConverter.ToSingle(data, i + 4);


                        // Both-NaN end marker.
                        if (float.IsNaN(tmp) && float.IsNaN(prad_tmp)) { break; }

                        Pomiar_RISO.Add(tmp);
                        Pomiar_IL.Add(prad_tmp);
                    }
                    #endregion

                    #region Przechodzenie przez LoggerStruct i odczytywania poprzednich wartości
                    // Earlier-page lookup.
                    index = SearchIndex(pageNR - 1);
                    if (index != -1)
                    {
                        List<float> Pomiar_tmp = new List<float>();
                        List<float> Pomiar_IL_tmp = new List<float>();
                        for (int i = 0; i < LoggerStruct[index].Count; i++)
                        {
                            // Reads each listed page, replacing data.
                            data = raw.ReadPage(pathLogger, FirstPage + LoggerStruct[index][i] - 3);

                            // Earlier-page scan, excluding the last 32 bytes.
                            for (int j = 32; j < data.Length - 32; j += 8)
                            {
                                float tmp = BitConverter.ToSingle(data, j);
                                float prad_tmp = BitConverter.ToSingle(data, j + 4);


                                if (float.IsNaN(tmp) && float.IsNaN(prad_tmp)) { break; }

                                Pomiar_tmp.Add(tmp);
                                Pomiar_IL_tmp.Add(prad_tmp);
                            }
                        }

                        // The current page goes last.
                        for (int j = 0; j < Pomiar_RISO.Count; j++)
                        {
                            Pomiar_tmp.Add(Pomiar_RISO[j]);
                            Pomiar_IL_tmp.Add(Pomiar_IL[j]);
                        }
                        Pomiar_RISO = Pomiar_tmp;
                        Pomiar_IL = Pomiar_IL_tmp;
                    }
                    #endregion

                    #region Dzielenie danych na tablice trzyelementowe
                    // Count / 10: 57 pairs give riso_size 5, the blocks cover 0–49, and pairs 50
                    // to 56 are dropped.
                    riso_size = Convert.ToInt32(Pomiar_RISO.Count / 10);
                    Riso_PomiarN = new List<float[]>();
                    Riso_PomiaryIL = new List<float[]>();
                    // Only this layout checks for an empty block length. With fewer than 10 pairs
                    // it leaves the switch at once, so neither headers nor samples are written.
                    // The output is then the RISO label followed by the IL label, whereas the
                    // other split layouts write headers even for empty blocks.
                    if (riso_size == 0)
                        break;
                    // Ten block copies per stream. Reaching here means riso_size is at least 1.
                    for (int i = 0; i < 10; i++)
                    {
                        float[] temp = new float[riso_size];
                        Array.Copy(Pomiar_RISO.ToArray(), i * riso_size, temp, 0, riso_size);
                        Riso_PomiarN.Add(temp);
                        temp = new float[riso_size];
                        Array.Copy(Pomiar_IL.ToArray(), i * riso_size, temp, 0, riso_size);
                        Riso_PomiaryIL.Add(temp);
                    }
                    #endregion

                    #region Wyrównywanie OSCYLO do punktu stycznego
                    // Header then samples for each of the 10 blocks.
                    for (int i = 0; i < Riso_PomiarN.Count; i++)
                    {
                        switch (i)
                        {
                            // Block 0 is NPE.
                            case 0:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_NPEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_NPE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_NPEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_NPE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_NPEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_NPE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_NPEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_NPE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            // Block 1 is L1N.
                            case 1:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            // Block 2 is L1PE.
                            case 2:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            // Block 3 is L1L2.
                            case 3:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1L2ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1L2, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1L2ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1L2, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1L2ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1L2, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1L2ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1L2, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            // Block 4 is L2N.
                            case 4:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            // Block 5 is L2PE. It appears only in this layout.
                            case 5:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            // Block 6 is L1L3.
                            case 6:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            // Block 7 is L2L3.
                            case 7:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2L3ISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2L3, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            // Block 8 is L3N.
                            case 8:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L3NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L3N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L3NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L3NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L3NISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3N, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                            // Block 9 is L3PE, the last block. It appears only in this layout.
                            case 9:
                                switch (RISO_IDN)
                                {
                                    case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L3PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L3PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L3PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L3PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                    case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultset.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L3PEISO, Value = ResultIdentificator.function.ToString() });
                                        il_data.Results.Add(new Result { Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3PE, Value = ResultIdentificator.function.ToString() });
                                        break;
                                }
                                break;
                        }
                        // Block samples under the generic identifiers.
                        for (int j = 0; j < Riso_PomiarN[i].Length; j++)
                        {
                            resultset.Results.Add(new Result { Identificator = RISO_IDN, Value = Riso_PomiarN[i][j].ToString() });
                            il_data.Results.Add(new Result { Identificator = IL_IDN, Value = Riso_PomiaryIL[i][j].ToString() });
                        }
                    }

                    #endregion
                    // Ends 5Wire.
                    break;
            }
            #region Dodawanie IL na końcu
            // Copies the whole IL stream, label first, after the RISO entries. For 3Cable with 6
            // pairs, resultset ends as: RISO label, L1G, 2 samples, L2G, 2, L3G, 2, then IL label,
            // IL_L1G, 2, IL_L2G, 2, IL_L3G, 2.
            for (int i = 0; i < il_data.Results.Count; i++)
            {
                // Entries are added in il_data order, so the IL headers keep the same relative
                // positions as their RISO counterparts.
                resultset.Results.Add(il_data.Results[i]);
            }
            #endregion
            // Returns the same resultset instance that was passed in, now extended. Any entries it
            // held before the call stay ahead of the new ones.
            return resultset;
        }
    }
}
