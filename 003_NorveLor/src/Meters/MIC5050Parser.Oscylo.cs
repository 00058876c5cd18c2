/*
 * Decodes a waveform record stored as pairs of 32-bit floats into Result entries, splitting them
 * into a resistance-side list and an IL-side list that are then merged into the caller's
 * ResultSet. GenerateOscylo picks a page layout from the TYPE_RISO value. Wire_2 reads a sample
 * count stored inside the page. The AutoISO variants instead read until a pair of NaNs, may put
 * samples from further logger pages (found through SearchIndex and LoggerStruct) in front, and cut
 * the joined series into equal segments. Each segment is introduced by a marker Result that names
 * it, followed by its samples tagged with the caller's RISO_IDN and IL_IDN. The IL list is built
 * separately and appended last, so both halves of the output have the same shape and pair up entry
 * by entry.
 */
using NorveLor.Structures.Base;
using NorveLor.Meters.MIC;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorveLor.Meters
{
    partial class MIC5050Parser
    {
        /// <summary>
        /// Returns the same resultset instance it was given, with entries added after whatever it
        /// already holds; nothing is removed. data is the page already read for pageNR. pathLogger
        /// and FirstPage are used only in the AutoISO branches, to read further pages through
        /// raw.ReadPageBlock. RISO_IDN does two jobs: it picks the segment-marker family (OSCYLO,
        /// BURNOSCYLO, SVOSCYLO or DDOSCYLO) and it tags every resistance sample. IL_IDN tags every
        /// IL sample. A TYPE_RISO value with no case below adds only the two leading markers.
        /// </summary>
        private ResultSet GenerateOscylo(byte[] data, uint pageNR, uint FirstPage, string pathLogger, ResultSet resultset, MIC.MIC10k1.TYPE_RISO type, MemoryStructure.ResultIdentificator RISO_IDN, MemoryStructure.ResultIdentificator IL_IDN)
        {
            Int32 idxLoggerStruct = -1; //-1 jeżeli nie można znaleźć danych znajdujących się w Loggerze (nie było zapisane w bazie danych)
            // Collects the IL-side entries apart from resultset, so they can be appended as one
            // block after every resistance entry by the loop at the end of the method.
            ResultSet resultDiseqOnly = new ResultSet();

            // Resistance samples decoded from the current page, in page order. In the AutoISO
            // branches this list may later be replaced by a combined list that also holds samples
            // from other logger pages.
            List<float> l_tempres = new List<float>();
            // IL samples, kept index-aligned with l_tempres. Every Add to one list is paired with
            // an Add to the other, and the segment split below relies on the two lists having
            // equal length.
            List<float> l_tempil = new List<float>();

            // Only the Wire_2 branch sets it, from the 16-bit count at byte offset 969; the
            // AutoISO branches find their length from a NaN terminator instead.
            Int32 endindx = 0; //koniec indexu w samplach
            // A new Result is assigned to this variable before each entry is filled in, so no two
            // added entries share one instance.
            Result a;

            // Each AutoISO branch replaces this with a fresh list holding one array per segment.
            // Segment m covers samples m*size through m*size+size-1 of the combined series.
            List<float[]> la_res = new List<float[]>();
            // Per-segment IL arrays, built in the same order and with the same sizes as la_res, so
            // la_il[m][x] is the partner of la_res[m][x].
            List<float[]> la_il = new List<float[]>();

            // Leading marker for the resistance half. It is tagged with RISO_IDN and carries the
            // text of ResultIdentificator.function as its Value instead of a number, which sets it
            // apart from the sample entries that share the same identifier.
            a = new Result();
            a.Identificator = RISO_IDN;
            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(a);
            // Matching leading marker for the IL half. It heads resultDiseqOnly, so after the
            // final merge it sits right after the last resistance entry.
            a = new Result();
            a.Identificator = IL_IDN;
            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultDiseqOnly.Results.Add(a);

            // Each branch decodes a different page layout. A TYPE_RISO value with no case here
            // falls through the switch, leaving only the two markers added above before the merge.
            switch (type)
            {
                // Wire_2 holds one waveform with an explicit sample count. It does no NaN
                // terminator search, reads no extra logger pages and does no segment split, so no
                // segment markers are written.
                case MIC.MIC10k1.TYPE_RISO.Wire_2:
                    // The four recognised identifiers all decode the same way. Any other RISO_IDN
                    // adds no samples, so the output holds only the leading markers.
                    switch (RISO_IDN)
                    {
                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:

                            // The sample count is the unsigned 16-bit value at byte offset 969,
                            // read in the host's byte order, so it ranges from 0 to 65535. A count
                            // of 0 adds no samples.
                            endindx = BitConverter.ToUInt16(data, 969);

                            // Sample x occupies the 8 bytes starting at offset 32 + x*8: the
                            // resistance float first, then the IL float. For example, with endindx
                            // 3 the loop reads offsets 32/36, 40/44 and 48/52. The page must
                            // therefore hold at least 32 + endindx*8 bytes for every read to stay
                            // inside data.
                            for (Int32 x = 0; x < endindx; x++)
                            {
                                a = new Result();
                                a.Identificator = RISO_IDN;
                                // float.ToString uses the current culture, so the decimal
                                // separator and the text of special values in Value follow the
                                // running thread's settings.
                                a.Value = BitConverter.ToSingle(data, 32 + x * 8).ToString();
                                resultset.Results.Add(a);

                                a = new Result();
                                a.Identificator = IL_IDN;
                                // The IL value goes to resultDiseqOnly, not resultset, and keeps
                                // the same position x as its resistance partner in the other list.
                                a.Value = BitConverter.ToSingle(data, 36 + x * 8).ToString();
                                resultDiseqOnly.Results.Add(a);
                            }
                            break;
                        // BURNOSCYLO_RISO reads the same count and the same interleaved pairs as
                        // OSCYLO_RISO. Only the identifier that tags the samples differs, and it
                        // comes from RISO_IDN anyway.
                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                            endindx = BitConverter.ToUInt16(data, 969);

                            for (Int32 x = 0; x < endindx; x++)
                            {
                                a = new Result();
                                a.Identificator = RISO_IDN;
                                a.Value = BitConverter.ToSingle(data, 32 + x * 8).ToString();
                                resultset.Results.Add(a);

                                a = new Result();
                                a.Identificator = IL_IDN;
                                a.Value = BitConverter.ToSingle(data, 36 + x * 8).ToString();
                                resultDiseqOnly.Results.Add(a);
                            }
                            break;
                        // DDOSCYLO_RISO decodes exactly like the two cases above. The samples get
                        // the DDOSCYLO tag because Identificator is taken from RISO_IDN.
                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                            endindx = BitConverter.ToUInt16(data, 969);

                            for (Int32 x = 0; x < endindx; x++)
                            {
                                a = new Result();
                                a.Identificator = RISO_IDN;
                                a.Value = BitConverter.ToSingle(data, 32 + x * 8).ToString();
                                resultset.Results.Add(a);

                                a = new Result();
                                a.Identificator = IL_IDN;
                                a.Value = BitConverter.ToSingle(data, 36 + x * 8).ToString();
                                resultDiseqOnly.Results.Add(a);
                            }
                            break;
                        // SVOSCYLO_RISO is the last of the four identical Wire_2 decoders. A
                        // change to this layout (count offset, first sample offset or pair stride)
                        // has to be made in all four cases.
                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                            endindx = BitConverter.ToUInt16(data, 969);

                            for (Int32 x = 0; x < endindx; x++)
                            {
                                a = new Result();
                                a.Identificator = RISO_IDN;
                                a.Value = BitConverter.ToSingle(data, 32 + x * 8).ToString();
                                resultset.Results.Add(a);

                                a = new Result();
                                a.Identificator = IL_IDN;
                                a.Value = BitConverter.ToSingle(data, 36 + x * 8).ToString();
                                resultDiseqOnly.Results.Add(a);
                            }
                            break;
                    }
                    // Leaves the type switch. The merge of the IL entries at the end of the method
                    // still runs for Wire_2.
                    break;
                // Three-segment layout: samples from extra logger pages and the current page are
                // joined into one series and split into three equal parts, marked L1G, L2G and
                // L3G.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_3Cable:
                    {
                        // Decodes the current page from offset 32 in 8-byte steps, resistance then
                        // IL. It stops at the first pair where both floats are NaN, or at the end
                        // of the array. A pair with only one NaN is kept as data. The read at x +
                        // 4 needs x + 8 <= data.Length, so after the 32-byte header the page is
                        // expected to be a multiple of 8 bytes long or to hold a terminator before
                        // its end.
                        for (Int32 x = 32; x < data.Length; x += 8)
                        {
                            float ret = System.BitConverter.ToSingle(data, x);
                            float il = System.BitConverter.ToSingle(data, x + 4);
                            // Both values must be NaN to end the scan. NaN never compares equal to
                            // itself, so the check goes through float.IsNaN.
                            if (float.IsNaN(ret) && float.IsNaN(il))
                                break;
                            l_tempres.Add(ret);
                            l_tempil.Add(il);
                        }
                        // Looks up the logger entry for the preceding page number. -1 means there
                        // is none, and then only the current page's samples are split. pageNR is
                        // unsigned, so in an unchecked context pageNR 0 gives uint.MaxValue here
                        // instead of -1.
                        idxLoggerStruct = SearchIndex(pageNR - 1);
                        // When an entry exists, its list of page offsets names further pages whose
                        // samples are placed before the current page's samples.
                        if (idxLoggerStruct != -1)
                        {
                            // Accumulates samples from the extra pages first. The current page's
                            // samples are appended after them below, so the current page always
                            // ends the series.
                            List<float> l_tempres1 = new List<float>();
                            List<float> l_tempil1 = new List<float>();
                            // Pages are read in the order the entry lists them, and that order
                            // sets the sample order in the combined series and therefore which
                            // segment each sample lands in.
                            for (Int32 x = 0; x < LoggerStruct[idxLoggerStruct].Count; x++)
                            {
                                // data is overwritten with each page read here. The current page
                                // was already decoded above, so its bytes are no longer needed.
                                // The page number is FirstPage plus the stored offset minus 3; for
                                // example, FirstPage 100 and offset 5 read page 102.
                                data = raw.ReadPageBlock(pathLogger, FirstPage + LoggerStruct[idxLoggerStruct][x] - 3); //bo pierwsze 3 strony to standardowe pomiary (oscylo i falitte ret, DC) !
                                // Extra pages are scanned only up to 32 bytes before the end of
                                // the block, while the current page is scanned to its end; the
                                // both-NaN terminator also applies. For a 512-byte block, for
                                // example, pairs at offsets 32 through 472 are read, 56 pairs at
                                // most.
                                for (Int32 x1 = 32; x1 < data.Length - 32; x1 += 8)
                                {
                                    float ret = System.BitConverter.ToSingle(data, x1);
                                    float il = System.BitConverter.ToSingle(data, x1 + 4);
                                    if (float.IsNaN(ret) && float.IsNaN(il))
                                        break;
                                    l_tempres1.Add(ret);
                                    l_tempil1.Add(il);
                                }
                            }
                            // Appends the current page's pairs after the extra pages' pairs,
                            // adding to both lists at the same index so they stay aligned.
                            for (int x = 0; x < l_tempres.Count; x++)
                            {
                                l_tempres1.Add(l_tempres[x]);
                                l_tempil1.Add(l_tempil[x]);
                            }
                            // From here on, l_tempres and l_tempil refer to the combined series,
                            // and the split below works on it.
                            l_tempres = l_tempres1;
                            l_tempil = l_tempil1;
                        }
                        // Integer division sets the segment length, so a remainder of up to two
                        // samples at the tail is dropped. For example, 100 samples give size 33,
                        // segments start at 0, 33 and 66, and sample 99 is not output. Fewer than
                        // 3 samples give size 0: three empty segments that still get their
                        // markers.
                        Int32 size = Convert.ToInt32(l_tempres.Count / 3);
                        // One array per segment is added in the order m = 0, 1, 2, which is also
                        // the order in which the markers are written below.
                        la_res = new List<float[]>();
                        la_il = new List<float[]>();
                        for (int m = 0; m < 3; m++)
                        {
                            float[] tempres = new float[size];
                            // ToArray copies the whole list on every call, once per segment and
                            // list. Array.Copy then takes size elements starting at m * size,
                            // which always fits because 3 * size never exceeds the count.
                            System.Array.Copy(l_tempres.ToArray(), m * size, tempres, 0, size);
                            la_res.Add(tempres);
                            tempres = new float[size];
                            // IL segment m uses the same start and length as resistance segment m,
                            // so the pairs stay matched inside each segment.
                            System.Array.Copy(l_tempil.ToArray(), m * size, tempres, 0, size);
                            la_il.Add(tempres);
                        }
                        // For each segment, a marker is written first and then its samples, in
                        // both lists. A reader can therefore cut the flat list at the markers to
                        // recover the segments.
                        for (int m = 0; m < la_res.Count; m++)
                        {

                            // m selects the segment label: 0 is L1G, 1 is L2G, 2 is L3G. Combined
                            // with RISO_IDN, this picks one marker identifier for each list.
                            switch (m)
                            {
                                case 0:
                                    // RISO_IDN picks the identifier family. If it is none of the
                                    // four, no marker is written, and this segment's samples
                                    // follow the previous segment's with no separator.
                                    switch (RISO_IDN)
                                    {
                                        // The resistance-side marker goes to resultset and the
                                        // IL-side marker to resultDiseqOnly. Both carry the text
                                        // of ResultIdentificator.function as Value, like the
                                        // leading markers.
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        // BURNOSCYLO family: the marker pair for the first segment
                                        // uses the BURNOSCYLO_L1GISO and BURNOSCYLO_IL_L1G
                                        // identifiers.
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        // SVOSCYLO family: the same pattern with the SVOSCYLO
                                        // identifiers.
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        // DDOSCYLO family: the same pattern with the DDOSCYLO
                                        // identifiers.
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Second segment, labelled L2G in every family. Its samples are
                                // la_res[1] and la_il[1].
                                case 1:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Third and last segment of this layout, labelled L3G. The dropped
                                // remainder samples would have come after it.
                                case 2:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L3GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L3G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L3GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L3GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L3GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                            }
                            // The samples of segment m are tagged with the caller's RISO_IDN and
                            // IL_IDN, not with the segment identifier. Only the marker before them
                            // tells the segments apart.
                            for (Int32 x = 0; x < la_res[m].Length; x++)
                            {
                                a = new Result();
                                a.Identificator = RISO_IDN;
                                a.Value = la_res[m][x].ToString();
                                resultset.Results.Add(a);
                                a = new Result();
                                a.Identificator = IL_IDN;
                                a.Value = la_il[m][x].ToString();
                                resultDiseqOnly.Results.Add(a);
                            }
                        }
                    }
                    // Ends the three-segment branch; the merge of the IL entries still follows.
                    break;
                // Four-segment layout: the same page reading and joining as the three-segment
                // case, followed by a split into L1G, L2G, L3G and NG.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_4Cable:
                    {
                        // The same scan of the current page as in the other AutoISO cases: 8-byte
                        // pairs from offset 32 until a both-NaN pair or the end of data.
                        for (Int32 x = 32; x < data.Length; x += 8)
                        {
                            float ret = System.BitConverter.ToSingle(data, x);
                            float il = System.BitConverter.ToSingle(data, x + 4);
                            if (float.IsNaN(ret) && float.IsNaN(il))
                                break;
                            l_tempres.Add(ret);
                            l_tempil.Add(il);
                        }
                        // The same logger lookup for pageNR - 1. With no entry, the split works on
                        // the current page alone.
                        idxLoggerStruct = SearchIndex(pageNR - 1);
                        if (idxLoggerStruct != -1)
                        {
                            List<float> l_tempres1 = new List<float>();
                            List<float> l_tempil1 = new List<float>();
                            // Each listed offset triggers one page read, so an entry with many
                            // offsets causes that many reads through raw.ReadPageBlock.
                            for (Int32 x = 0; x < LoggerStruct[idxLoggerStruct].Count; x++)
                            {
                                data = raw.ReadPageBlock(pathLogger, FirstPage + LoggerStruct[idxLoggerStruct][x] - 3); //bo pierwsze 3 strony to standardowe pomiary (oscylo i falitte ret, DC) !
                                // The last 32 bytes of each extra page are left out of the scan,
                                // unlike the current page.
                                for (Int32 x1 = 32; x1 < data.Length - 32; x1 += 8)
                                {
                                    float ret = System.BitConverter.ToSingle(data, x1);
                                    float il = System.BitConverter.ToSingle(data, x1 + 4);
                                    if (float.IsNaN(ret) && float.IsNaN(il))
                                        break;
                                    l_tempres1.Add(ret);
                                    l_tempil1.Add(il);
                                }
                            }
                            // The current page's samples go last in the combined series.
                            for (int x = 0; x < l_tempres.Count; x++)
                            {
                                l_tempres1.Add(l_tempres[x]);
                                l_tempil1.Add(l_tempil[x]);
                            }
                            l_tempres = l_tempres1;
                            l_tempil = l_tempil1;
                        }
                        // Four equal parts. For example, 103 samples give size 25, the segments
                        // cover samples 0 to 99, and samples 100 to 102 are dropped. Fewer than 4
                        // samples give four empty but still marked segments.
                        Int32 size = Convert.ToInt32(l_tempres.Count / 4);
                        la_res = new List<float[]>();
                        la_il = new List<float[]>();
                        // Builds exactly four arrays, which the marker switch below matches with
                        // cases 0 to 3.
                        for (int m = 0; m < 4; m++)
                        {
                            float[] tempres = new float[size];
                            System.Array.Copy(l_tempres.ToArray(), m * size, tempres, 0, size);
                            la_res.Add(tempres);
                            tempres = new float[size];
                            System.Array.Copy(l_tempil.ToArray(), m * size, tempres, 0, size);
                            la_il.Add(tempres);
                        }
                        // Walks the four segments in order, writing one marker pair and then the
                        // samples for each.
                        for (int m = 0; m < la_res.Count; m++)
                        {

                            // Cases 0 to 2 use the same labels as the three-segment layout. Case 3
                            // adds NG.
                            switch (m)
                            {
                                case 0:
                                    // As in the three-segment case, a RISO_IDN outside the four
                                    // families leaves this segment without a marker.
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Second segment, labelled L2G.
                                case 1:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Third segment, labelled L3G.
                                case 2:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L3GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L3G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L3GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L3GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L3GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Fourth segment, labelled NG, which the three-segment layout does
                                // not have.
                                case 3:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_NGISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_NG;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_NGISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_NG;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_NGISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_NG;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_NGISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_NG;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                            }
                            // Emits segment m's samples right after its marker, with resistance
                            // values going to resultset and IL values to resultDiseqOnly at
                            // matching positions.
                            for (Int32 x = 0; x < la_res[m].Length; x++)
                            {
                                a = new Result();
                                a.Identificator = RISO_IDN;
                                a.Value = la_res[m][x].ToString();
                                resultset.Results.Add(a);
                                a = new Result();
                                a.Identificator = IL_IDN;
                                a.Value = la_il[m][x].ToString();
                                resultDiseqOnly.Results.Add(a);
                            }
                        }
                    }
                    // Ends the four-segment branch.
                    break;
                // Five-segment layout, marked L1G, L2G, L3G, NG and PEG, with the same page
                // reading and joining as the other AutoISO cases.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_5Cable:
                    {
                        // Current-page scan, identical to the other AutoISO branches.
                        for (Int32 x = 32; x < data.Length; x += 8)
                        {
                            float ret = System.BitConverter.ToSingle(data, x);
                            float il = System.BitConverter.ToSingle(data, x + 4);
                            if (float.IsNaN(ret) && float.IsNaN(il))
                                break;
                            l_tempres.Add(ret);
                            l_tempil.Add(il);
                        }
                        // Logger lookup for the preceding page. -1 leaves the current page as the
                        // only source.
                        idxLoggerStruct = SearchIndex(pageNR - 1);
                        if (idxLoggerStruct != -1)
                        {
                            List<float> l_tempres1 = new List<float>();
                            List<float> l_tempil1 = new List<float>();
                            for (Int32 x = 0; x < LoggerStruct[idxLoggerStruct].Count; x++)
                            {
                                // Reads each extra page at FirstPage plus the stored offset minus
                                // 3, replacing data each time.
                                data = raw.ReadPageBlock(pathLogger, FirstPage + LoggerStruct[idxLoggerStruct][x] - 3); //bo pierwsze 3 strony to standardowe pomiary (oscylo i falitte ret, DC) !
                                // The scan stops 32 bytes short of the block end, or earlier at a
                                // both-NaN pair.
                                for (Int32 x1 = 32; x1 < data.Length - 32; x1 += 8)
                                {
                                    float ret = System.BitConverter.ToSingle(data, x1);
                                    float il = System.BitConverter.ToSingle(data, x1 + 4);
                                    if (float.IsNaN(ret) && float.IsNaN(il))
                                        break;
                                    l_tempres1.Add(ret);
                                    l_tempil1.Add(il);
                                }
                            }
                            // Appends the current page after the extra pages.
                            for (int x = 0; x < l_tempres.Count; x++)
                            {
                                l_tempres1.Add(l_tempres[x]);
                                l_tempil1.Add(l_tempil[x]);
                            }
                            l_tempres = l_tempres1;
                            l_tempil = l_tempil1;
                        }
                        // Division by 5. For example, 52 samples give size 10, and samples 50 and
                        // 51 are dropped. With fewer than 5 samples, every segment is empty but
                        // still marked.
                        Int32 size = Convert.ToInt32(l_tempres.Count / 5);
                        la_res = new List<float[]>();
                        la_il = new List<float[]>();
                        // Five arrays per list, in the order of the marker cases 0 to 4.
                        for (int m = 0; m < 5; m++)
                        {
                            float[] tempres = new float[size];
                            System.Array.Copy(l_tempres.ToArray(), m * size, tempres, 0, size);
                            la_res.Add(tempres);
                            tempres = new float[size];
                            System.Array.Copy(l_tempil.ToArray(), m * size, tempres, 0, size);
                            la_il.Add(tempres);
                        }
                        for (int m = 0; m < la_res.Count; m++)
                        {

                            // Segment order: 0 L1G, 1 L2G, 2 L3G, 3 NG, 4 PEG.
                            switch (m)
                            {
                                case 0:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Second segment, L2G.
                                case 1:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Third segment, L3G.
                                case 2:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L3GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L3G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L3GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L3GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L3GISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3G;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Fourth segment, NG, with the same identifiers the four-segment
                                // layout uses.
                                case 3:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_NGISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_NG;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_NGISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_NG;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_NGISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_NG;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_NGISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_NG;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Fifth segment. The PEG label appears only in this layout.
                                case 4:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_PEGISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_PEG;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_PEGISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_PEG;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_PEGISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_PEG;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_PEGISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_PEG;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                            }
                            // Sample output for segment m, tagged with RISO_IDN and IL_IDN as in
                            // the other layouts.
                            for (Int32 x = 0; x < la_res[m].Length; x++)
                            {
                                a = new Result();
                                a.Identificator = RISO_IDN;
                                a.Value = la_res[m][x].ToString();
                                resultset.Results.Add(a);
                                a = new Result();
                                a.Identificator = IL_IDN;
                                a.Value = la_il[m][x].ToString();
                                resultDiseqOnly.Results.Add(a);
                            }
                        }
                    }
                    // Ends the five-segment branch.
                    break;
                // Three segments like the three-cable case, but marked NPE, L1N and L1PE, in that
                // order.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_3Wire:
                    {
                        // The same terminator-based scan of the current page.
                        for (Int32 x = 32; x < data.Length; x += 8)
                        {
                            float ret = System.BitConverter.ToSingle(data, x);
                            float il = System.BitConverter.ToSingle(data, x + 4);
                            if (float.IsNaN(ret) && float.IsNaN(il))
                                break;
                            l_tempres.Add(ret);
                            l_tempil.Add(il);
                        }
                        // The same lookup of the logger entry for the preceding page.
                        idxLoggerStruct = SearchIndex(pageNR - 1);
                        if (idxLoggerStruct != -1)
                        {
                            List<float> l_tempres1 = new List<float>();
                            List<float> l_tempil1 = new List<float>();
                            for (Int32 x = 0; x < LoggerStruct[idxLoggerStruct].Count; x++)
                            {
                                // Extra page read. The page number is derived from FirstPage and
                                // the stored offset as in the other branches.
                                data = raw.ReadPageBlock(pathLogger, FirstPage + LoggerStruct[idxLoggerStruct][x] - 3); //bo pierwsze 3 strony to standardowe pomiary (oscylo i falitte ret, DC) !
                                // Extra pages exclude their last 32 bytes from the scan.
                                for (Int32 x1 = 32; x1 < data.Length - 32; x1 += 8)
                                {
                                    float ret = System.BitConverter.ToSingle(data, x1);
                                    float il = System.BitConverter.ToSingle(data, x1 + 4);
                                    if (float.IsNaN(ret) && float.IsNaN(il))
                                        break;
                                    l_tempres1.Add(ret);
                                    l_tempil1.Add(il);
                                }
                            }
                            // Current page samples are appended last.
                            for (int x = 0; x < l_tempres.Count; x++)
                            {
                                l_tempres1.Add(l_tempres[x]);
                                l_tempil1.Add(l_tempil[x]);
                            }
                            l_tempres = l_tempres1;
                            l_tempil = l_tempil1;
                        }
                        // The same division by 3 as the three-cable case, so the same remainder
                        // rule applies. For example, 31 samples give size 10 and drop sample 30.
                        Int32 size = Convert.ToInt32(l_tempres.Count / 3);
                        la_res = new List<float[]>();
                        la_il = new List<float[]>();
                        // Three arrays per list, matched by marker cases 0 to 2.
                        for (int m = 0; m < 3; m++)
                        {
                            float[] tempres = new float[size];
                            System.Array.Copy(l_tempres.ToArray(), m * size, tempres, 0, size);
                            la_res.Add(tempres);
                            tempres = new float[size];
                            System.Array.Copy(l_tempil.ToArray(), m * size, tempres, 0, size);
                            la_il.Add(tempres);
                        }
                        for (int m = 0; m < la_res.Count; m++)
                        {

                            // Segment order here: 0 NPE, 1 L1N, 2 L1PE, which differs from the
                            // three-cable labels even though the split is the same.
                            switch (m)
                            {
                                case 0:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_NPEISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_NPE;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_NPEISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_NPE;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_NPEISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_NPE;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_NPEISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_NPE;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Second segment, L1N.
                                case 1:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Third segment, L1PE.
                                case 2:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1PEISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1PE;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1PEISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1PE;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1PEISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1PE;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1PEISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1PE;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                            }
                            // Sample output for segment m, positions matched across the two lists.
                            for (Int32 x = 0; x < la_res[m].Length; x++)
                            {
                                a = new Result();
                                a.Identificator = RISO_IDN;
                                a.Value = la_res[m][x].ToString();
                                resultset.Results.Add(a);
                                a = new Result();
                                a.Identificator = IL_IDN;
                                a.Value = la_il[m][x].ToString();
                                resultDiseqOnly.Results.Add(a);
                            }
                        }
                    }
                    // Ends the three-segment NPE/L1N/L1PE branch.
                    break;
                // Six-segment layout, marked L1N, L1L2, L2N, L1L3, L2L3 and L3N in that order.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_4Wire:
                    {
                        // Current-page scan shared with the other AutoISO branches.
                        for (Int32 x = 32; x < data.Length; x += 8)
                        {
                            float ret = System.BitConverter.ToSingle(data, x);
                            float il = System.BitConverter.ToSingle(data, x + 4);
                            if (float.IsNaN(ret) && float.IsNaN(il))
                                break;
                            l_tempres.Add(ret);
                            l_tempil.Add(il);
                        }
                        // Logger lookup. With no entry, only the current page is split into six.
                        idxLoggerStruct = SearchIndex(pageNR - 1);
                        if (idxLoggerStruct != -1)
                        {
                            List<float> l_tempres1 = new List<float>();
                            List<float> l_tempil1 = new List<float>();
                            for (Int32 x = 0; x < LoggerStruct[idxLoggerStruct].Count; x++)
                            {
                                // Each extra page replaces data before it is decoded.
                                data = raw.ReadPageBlock(pathLogger, FirstPage + LoggerStruct[idxLoggerStruct][x] - 3); //bo pierwsze 3 strony to standardowe pomiary (oscylo i falitte ret, DC) !
                                // Extra pages stop 32 bytes before their end.
                                for (Int32 x1 = 32; x1 < data.Length - 32; x1 += 8)
                                {
                                    float ret = System.BitConverter.ToSingle(data, x1);
                                    float il = System.BitConverter.ToSingle(data, x1 + 4);
                                    if (float.IsNaN(ret) && float.IsNaN(il))
                                        break;
                                    l_tempres1.Add(ret);
                                    l_tempil1.Add(il);
                                }
                            }
                            // Current page samples come after all extra pages.
                            for (int x = 0; x < l_tempres.Count; x++)
                            {
                                l_tempres1.Add(l_tempres[x]);
                                l_tempil1.Add(l_tempil[x]);
                            }
                            l_tempres = l_tempres1;
                            l_tempil = l_tempil1;
                        }
                        // Division by 6. For example, 60 samples give size 10, with segment m
                        // covering samples m*10 to m*10+9. With fewer than 6 samples, all six
                        // segments are empty but still marked.
                        Int32 size = Convert.ToInt32(l_tempres.Count / 6);
                        la_res = new List<float[]>();
                        la_il = new List<float[]>();
                        // Six arrays per list, matching marker cases 0 to 5.
                        for (int m = 0; m < 6; m++)
                        {
                            float[] tempres = new float[size];
                            System.Array.Copy(l_tempres.ToArray(), m * size, tempres, 0, size);
                            la_res.Add(tempres);
                            tempres = new float[size];
                            System.Array.Copy(l_tempil.ToArray(), m * size, tempres, 0, size);
                            la_il.Add(tempres);
                        }
                        for (int m = 0; m < la_res.Count; m++)
                        {

                            // Segment order: 0 L1N, 1 L1L2, 2 L2N, 3 L1L3, 4 L2L3, 5 L3N.
                            switch (m)
                            {
                                case 0:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Second segment, L1L2.
                                case 1:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1L2ISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1L2;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1L2ISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1L2;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1L2ISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1L2;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1L2ISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1L2;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Third segment, L2N.
                                case 2:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Fourth segment, L1L3.
                                case 3:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1L3ISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1L3;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1L3ISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1L3;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1L3ISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1L3;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1L3ISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1L3;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Fifth segment, L2L3.
                                case 4:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2L3ISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2L3;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2L3ISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2L3;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2L3ISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2L3;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2L3ISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2L3;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                                // Sixth segment, L3N.
                                case 5:
                                    switch (RISO_IDN)
                                    {
                                        case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L3NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L3N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L3NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L3NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                        case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L3NISO;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultset.Results.Add(a);
                                            a = new Result();
                                            a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3N;
                                            a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                            resultDiseqOnly.Results.Add(a);
                                            break;
                                    }
                                    break;
                            }
                            // Sample output for segment m.
                            for (Int32 x = 0; x < la_res[m].Length; x++)
                            {
                                a = new Result();
                                a.Identificator = RISO_IDN;
                                a.Value = la_res[m][x].ToString();
                                resultset.Results.Add(a);
                                a = new Result();
                                a.Identificator = IL_IDN;
                                a.Value = la_il[m][x].ToString();
                                resultDiseqOnly.Results.Add(a);
                            }
                        }
                    }
                    // Ends the six-segment branch.
                    break;
                // Ten-segment layout, marked NPE, L1N, L1PE, L1L2, L2N, L2PE, L1L3, L2L3, L3N and
                // L3PE. Unlike the other AutoISO cases, it writes nothing for the segments when
                // the split length is 0.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_5Wire:
                    {
                        // Current-page scan, the same as in the other AutoISO branches.
                        for (Int32 x = 32; x < data.Length; x += 8)
                        {
                            float ret = System.BitConverter.ToSingle(data, x);
                            float il = System.BitConverter.ToSingle(data, x + 4);
                            if (float.IsNaN(ret) && float.IsNaN(il))
                                break;
                            l_tempres.Add(ret);
                            l_tempil.Add(il);
                        }
                        // Logger lookup for the preceding page. -1 leaves only the current page.
                        idxLoggerStruct = SearchIndex(pageNR - 1);
                        if (idxLoggerStruct != -1)
                        {
                            List<float> l_tempres1 = new List<float>();
                            List<float> l_tempil1 = new List<float>();
                            for (Int32 x = 0; x < LoggerStruct[idxLoggerStruct].Count; x++)
                            {
                                // Extra page read into data at FirstPage plus the stored offset
                                // minus 3.
                                data = raw.ReadPageBlock(pathLogger, FirstPage + LoggerStruct[idxLoggerStruct][x] - 3); //bo pierwsze 3 strony to standardowe pomiary (oscylo i falitte ret, DC) !
                                // The last 32 bytes of each extra page are skipped.
                                for (Int32 x1 = 32; x1 < data.Length - 32; x1 += 8)
                                {
                                    float ret = System.BitConverter.ToSingle(data, x1);
                                    float il = System.BitConverter.ToSingle(data, x1 + 4);
                                    if (float.IsNaN(ret) && float.IsNaN(il))
                                        break;
                                    l_tempres1.Add(ret);
                                    l_tempil1.Add(il);
                                }
                            }
                            // Current page samples are appended last.
                            for (int x = 0; x < l_tempres.Count; x++)
                            {
                                l_tempres1.Add(l_tempres[x]);
                                l_tempil1.Add(l_tempil[x]);
                            }
                            l_tempres = l_tempres1;
                            l_tempil = l_tempil1;
                        }
                        // Division by 10. For example, 205 samples give size 20 and the last 5 are
                        // dropped.
                        Int32 size = Convert.ToInt32(l_tempres.Count / 10);
                        la_res = new List<float[]>();
                        la_il = new List<float[]>();
                        // With fewer than 10 samples, size is 0 and this block is skipped
                        // entirely. The output then holds only the two leading markers, with no
                        // segment markers.
                        if (size != 0)
                        {
                            // Ten arrays per list, in the order of marker cases 0 to 9.
                            for (int m = 0; m < 10; m++)
                            {
                                float[] tempres = new float[size];
                                System.Array.Copy(l_tempres.ToArray(), m * size, tempres, 0, size);
                                la_res.Add(tempres);
                                tempres = new float[size];
                                System.Array.Copy(l_tempil.ToArray(), m * size, tempres, 0, size);
                                la_il.Add(tempres);
                            }
                            for (int m = 0; m < la_res.Count; m++)
                            {

                                // Segment order: 0 NPE, 1 L1N, 2 L1PE, 3 L1L2, 4 L2N, 5 L2PE, 6
                                // L1L3, 7 L2L3, 8 L3N, 9 L3PE.
                                switch (m)
                                {
                                    case 0:
                                        switch (RISO_IDN)
                                        {
                                            case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_NPEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_NPE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_NPEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_NPE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_NPEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_NPE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_NPEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_NPE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                        }
                                        break;
                                    // Second segment, L1N.
                                    case 1:
                                        switch (RISO_IDN)
                                        {
                                            case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1NISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1N;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1NISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1N;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1NISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1N;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1NISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1N;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                        }
                                        break;
                                    // Third segment, L1PE.
                                    case 2:
                                        switch (RISO_IDN)
                                        {
                                            case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1PEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1PE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1PEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1PE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1PEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1PE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1PEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1PE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                        }
                                        break;
                                    // Fourth segment, L1L2.
                                    case 3:
                                        switch (RISO_IDN)
                                        {
                                            case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1L2ISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1L2;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1L2ISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1L2;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1L2ISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1L2;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1L2ISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1L2;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                        }
                                        break;
                                    // Fifth segment, L2N.
                                    case 4:
                                        switch (RISO_IDN)
                                        {
                                            case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2NISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2N;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2NISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2N;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2NISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2N;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2NISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2N;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                        }
                                        break;
                                    // Sixth segment. The L2PE label appears only in this layout.
                                    case 5:
                                        switch (RISO_IDN)
                                        {
                                            case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2PEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2PE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2PEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2PE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2PEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2PE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2PEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2PE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                        }
                                        break;
                                    // Seventh segment, L1L3.
                                    case 6:
                                        switch (RISO_IDN)
                                        {
                                            case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L1L3ISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L1L3;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L1L3ISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1L3;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L1L3ISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1L3;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L1L3ISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1L3;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                        }
                                        break;
                                    // Eighth segment, L2L3.
                                    case 7:
                                        switch (RISO_IDN)
                                        {
                                            case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L2L3ISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L2L3;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L2L3ISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2L3;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L2L3ISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2L3;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L2L3ISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2L3;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                        }
                                        break;
                                    // Ninth segment, L3N.
                                    case 8:
                                        switch (RISO_IDN)
                                        {
                                            case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L3NISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L3N;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L3NISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3N;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L3NISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3N;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L3NISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3N;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                        }
                                        break;
                                    // Tenth segment. The L3PE label appears only in this layout.
                                    case 9:
                                        switch (RISO_IDN)
                                        {
                                            case MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_L3PEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.OSCYLO_IL_L3PE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_L3PEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3PE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_L3PEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3PE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                            case MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_L3PEISO;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultset.Results.Add(a);
                                                a = new Result();
                                                a.Identificator = MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3PE;
                                                a.Value = MemoryStructure.ResultIdentificator.function.ToString();
                                                resultDiseqOnly.Results.Add(a);
                                                break;
                                        }
                                        break;
                                }
                                // Sample output for segment m, tagged with RISO_IDN and IL_IDN.
                                for (Int32 x = 0; x < la_res[m].Length; x++)
                                {
                                    a = new Result();
                                    a.Identificator = RISO_IDN;
                                    a.Value = la_res[m][x].ToString();
                                    resultset.Results.Add(a);
                                    a = new Result();
                                    a.Identificator = IL_IDN;
                                    a.Value = la_il[m][x].ToString();
                                    resultDiseqOnly.Results.Add(a);
                                }
                            }
                        }
                    }
                    // Ends the ten-segment branch.
                    break;
            }
            // Appends the IL half after the resistance half, in the order it was built: the
            // leading IL marker, then the IL segment markers and samples. Both halves were built
            // in step, so entry k after the IL leading marker pairs with entry k after the
            // resistance leading marker.
            for (Int32 x = 0; x < resultDiseqOnly.Results.Count; x++)
            {
                resultset.Results.Add(resultDiseqOnly.Results[x]);
            }
            // Returns the argument itself, now extended; the caller's reference already sees the
            // added entries.
            return resultset;
        }
    }
}
