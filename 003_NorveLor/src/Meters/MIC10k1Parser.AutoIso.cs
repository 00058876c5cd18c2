/*
 * Turns one decoded insulation-resistance record into display entries by appending Result objects,
 * each an identifier plus a text value, to a caller-supplied ResultSet. The switch on the record's
 * type picks one of six nested structures: cable layouts with three, four or five points, and wire
 * layouts with three, six or ten points. Each branch adds header entries, then passes every
 * measured point to Gererate_AUTOISO_POINT along with that point's own identifiers. After the
 * points it adds an optional capacity, a cable label, a time and a source flag. Each point call
 * receives the ResultSet returned by the previous call.
 */
using System;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters
{
    internal partial class MIC10k1Parser
    {
        /// <summary>
        /// Returns the ResultSet to use from here on. That is the incoming set, or whatever the
        /// last Gererate_AUTOISO_POINT call handed back. suportLength is passed unchanged to every
        /// point call and also decides whether one record-wide capacity entry is added. The method
        /// reads only the nested structure that matches data.Typ_riso and ignores the others.
        /// Nothing is removed from or reordered in resultset: entries are only appended, so calling
        /// this twice on one set repeats every entry.
        /// </summary>
        private ResultSet Generate_AUTOISO(MIC.MIC10k1.RISO data, ResultSet resultset, bool suportLength)
        {
            // Holds a value and a unit from Format. It is filled only inside the capacity blocks,
            // so when suportLength is true it stays unassigned.
            MIC.MIC10k1.NumericResultFormat buffer;
            // Reused as a scratch reference: each entry gets its own new Result before its fields
            // are set. Setting fields for the next entry therefore never changes one already
            // added.
            Result tempResult;
            // Rebuilt in each branch from a fixed base date plus the record's TimeStamp seconds.
            // Nothing carries over between calls.
            DateTime date;

            // No default branch. A Typ_riso that matches none of the six cases adds nothing, and
            // resultset comes back untouched. Callers get no sign that the record was skipped. A
            // new layout type needs its own case here, or its data is silently dropped.
            switch (data.Typ_riso)
            {
                // Three-point cable layout: L1G, L2G and L3G from data.Auto_3Cable, using the
                // RL1G, RL2G and RL3G identifier families. The block braces only give the branch
                // its own scope; the locals are the method-level ones.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_3Cable:

                    {
                        // The first entry of every branch marks the set as coming from this kind
                        // of measurement. It goes in before any point entries, so it comes first
                        // among this method's additions.
                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.AUTOISO;
                        // The value is the text form of the ResultIdentificator.function member,
                        // not the AUTOISO member used as the identifier. The same expression
                        // appears in all six branches, so the header value never depends on the
                        // record.
                        tempResult.Value = ResultIdentificator.function.ToString();
                        // Entries appear in Results in the order of these Add calls. Within a
                        // branch the order is header, limit, points, optional capacity, label,
                        // time, then flag.
                        resultset.Results.Add(tempResult);

                        tempResult = new Result();
                        // The limit switch is stored as text: true gives YES and false gives NO.
                        // The same boolean also goes to every point call below, so the header and
                        // the per-point handling see one setting.
                        tempResult.Identificator = ResultIdentificator.RISO_LIMIT;
                        // Limit is a bool here, so there is no third state; a missing setting
                        // cannot appear as anything but YES or NO.
                        tempResult.Value = data.Auto_3Cable.Limit ? "YES" : "NO";
                        resultset.Results.Add(tempResult);

                        // First point call. Argument order matters because the 26 identifiers are
                        // positional: verdict, resistance, test voltage, RA, Un, three timed
                        // resistances, AB1, AB2, PI, DAR, then the remaining quantities down to
                        // RX. absorption_flag, Un, RA and Limit come from the record as a whole,
                        // so every point of one record gets identical values for them. Swapping
                        // two identifier lines would silently put values under the wrong
                        // identifiers, and the compiler would not notice, since all share one
                        // type.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_3Cable.L1G, resultset, data.Auto_3Cable.absorption_flag,
                        data.Auto_3Cable.Un,
                        data.Auto_3Cable.RA,
                        data.Auto_3Cable.Limit,
                        ResultIdentificator.AUTOISO_RL1G_VERDICT,
                        ResultIdentificator.AUTOISO_RL1G_RISO,
                        ResultIdentificator.AUTOISO_RL1G_UISO,
                        ResultIdentificator.AUTOISO_RL1G_RA,
                        ResultIdentificator.AUTOISO_RL1G_UN,
                        ResultIdentificator.AUTOISO_RL1G_RISO_t1,
                        ResultIdentificator.AUTOISO_RL1G_RISO_t2,
                        ResultIdentificator.AUTOISO_RL1G_RISO_t3,
                        ResultIdentificator.AUTOISO_RL1G_AB1,
                        ResultIdentificator.AUTOISO_RL1G_AB2,
                        ResultIdentificator.AUTOISO_RL1G_PI,
                        ResultIdentificator.AUTOISO_RL1G_DAR,
                        ResultIdentificator.AUTOISO_RL1G_IISO,
                        ResultIdentificator.AUTOISO_RL1G_CISO,
                        ResultIdentificator.AUTOISO_RL1G_LISO,
                        ResultIdentificator.AUTOISO_RL1G_TISO,
                        ResultIdentificator.AUTOISO_RL1G_TPISO,
                        ResultIdentificator.AUTOISO_RL1G_UNISO,
                        ResultIdentificator.AUTOISO_RL1G_TMEAS,
                        ResultIdentificator.AUTOISO_RL1G_NOISE,
                        ResultIdentificator.AUTOISO_RL1G_LIMITI,
                        ResultIdentificator.AUTOISO_RL1G_HILE,
                        ResultIdentificator.AUTOISO_RL1G_ACDC,
                        ResultIdentificator.AUTOISO_RL1G_CAPACITY,
                        ResultIdentificator.AUTOISO_RL1G_LENGTH,
                        ResultIdentificator.AUTOISO_RL1G_RX,

                        suportLength);
                        // Second point. It gets the set returned by the L1G call, so each call
                        // builds on the previous one's result. The shared record-level arguments
                        // are repeated unchanged; only the point data and the RL2G identifiers
                        // differ.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_3Cable.L2G, resultset, data.Auto_3Cable.absorption_flag,
                        data.Auto_3Cable.Un,
                        data.Auto_3Cable.RA,
                        data.Auto_3Cable.Limit,
                        ResultIdentificator.AUTOISO_RL2G_VERDICT,
                        ResultIdentificator.AUTOISO_RL2G_RISO,
                        ResultIdentificator.AUTOISO_RL2G_UISO,
                        ResultIdentificator.AUTOISO_RL2G_RA,
                        ResultIdentificator.AUTOISO_RL2G_UN,
                        ResultIdentificator.AUTOISO_RL2G_RISO_t1,
                        ResultIdentificator.AUTOISO_RL2G_RISO_t2,
                        ResultIdentificator.AUTOISO_RL2G_RISO_t3,
                        ResultIdentificator.AUTOISO_RL2G_AB1,
                        ResultIdentificator.AUTOISO_RL2G_AB2,
                        ResultIdentificator.AUTOISO_RL2G_PI,
                        ResultIdentificator.AUTOISO_RL2G_DAR,
                        ResultIdentificator.AUTOISO_RL2G_IISO,
                        ResultIdentificator.AUTOISO_RL2G_CISO,
                        ResultIdentificator.AUTOISO_RL2G_LISO,
                        ResultIdentificator.AUTOISO_RL2G_TISO,
                        ResultIdentificator.AUTOISO_RL2G_TPISO,
                        ResultIdentificator.AUTOISO_RL2G_UNISO,
                        ResultIdentificator.AUTOISO_RL2G_TMEAS,
                        ResultIdentificator.AUTOISO_RL2G_NOISE,
                        ResultIdentificator.AUTOISO_RL2G_LIMITI,
                        ResultIdentificator.AUTOISO_RL2G_HILE,
                        ResultIdentificator.AUTOISO_RL2G_ACDC,
                        ResultIdentificator.AUTOISO_RL2G_CAPACITY,
                        ResultIdentificator.AUTOISO_RL2G_LENGTH,
                        ResultIdentificator.AUTOISO_RL2G_RX,

                        suportLength);
                        // Last point of the three-cable layout. It uses the RL3G family. After
                        // this call resultset holds whatever the chain of three point calls
                        // produced.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_3Cable.L3G, resultset, data.Auto_3Cable.absorption_flag,
                        data.Auto_3Cable.Un,
                        data.Auto_3Cable.RA,
                        data.Auto_3Cable.Limit,
                        ResultIdentificator.AUTOISO_RL3G_VERDICT,
                        ResultIdentificator.AUTOISO_RL3G_RISO,
                        ResultIdentificator.AUTOISO_RL3G_UISO,
                        ResultIdentificator.AUTOISO_RL3G_RA,
                        ResultIdentificator.AUTOISO_RL3G_UN,
                        ResultIdentificator.AUTOISO_RL3G_RISO_t1,
                        ResultIdentificator.AUTOISO_RL3G_RISO_t2,
                        ResultIdentificator.AUTOISO_RL3G_RISO_t3,
                        ResultIdentificator.AUTOISO_RL3G_AB1,
                        ResultIdentificator.AUTOISO_RL3G_AB2,
                        ResultIdentificator.AUTOISO_RL3G_PI,
                        ResultIdentificator.AUTOISO_RL3G_DAR,
                        ResultIdentificator.AUTOISO_RL3G_IISO,
                        ResultIdentificator.AUTOISO_RL3G_CISO,
                        ResultIdentificator.AUTOISO_RL3G_LISO,
                        ResultIdentificator.AUTOISO_RL3G_TISO,
                        ResultIdentificator.AUTOISO_RL3G_TPISO,
                        ResultIdentificator.AUTOISO_RL3G_UNISO,
                        ResultIdentificator.AUTOISO_RL3G_TMEAS,
                        ResultIdentificator.AUTOISO_RL3G_NOISE,
                        ResultIdentificator.AUTOISO_RL3G_LIMITI,
                        ResultIdentificator.AUTOISO_RL3G_HILE,
                        ResultIdentificator.AUTOISO_RL3G_ACDC,
                        ResultIdentificator.AUTOISO_RL3G_CAPACITY,
                        ResultIdentificator.AUTOISO_RL3G_LENGTH,
                        ResultIdentificator.AUTOISO_RL3G_RX,

                        suportLength);
                        // The record-wide capacity entry is added only when suportLength is false.
                        // When it is true, this entry is skipped, and the same flag goes to each
                        // point call, which also receives a CAPACITY and a LENGTH identifier per
                        // point.
                        if (!suportLength)
                        {
                            tempResult = new Result();
                            tempResult.Identificator = ResultIdentificator.RISO_CAPACITY;
                            // Format turns the raw Capacity into a value and a unit using the
                            // CxRanges range table. How the range is chosen lies inside Format.
                            buffer = Format(MIC.MIC10k1.Ranges.CxRanges, data.Auto_3Cable.Capacity);
                            // A plain C# string comparison: exact and case-sensitive. Only the
                            // exact text UFL takes this path, and any other text, including an
                            // empty one, is shown with its unit.
                            if (buffer.Value == "UFL")
                            {
                                // The sentinel is replaced with three dashes and the unit is
                                // dropped. The entry is still added, so the number of entries
                                // stays the same either way.
                                tempResult.Value = "---";
                            }
                            else
                            {
                                // Value and unit are joined with one space. For example, if Format
                                // gave 47 and nF, the entry would read "47 nF". A null unit would
                                // leave a trailing space, because concatenation treats null as
                                // empty.
                                tempResult.Value = buffer.Value + " " + buffer.Unit;
                            }
                            // Added after all point entries, so the capacity follows the last
                            // point's output.
                            resultset.Results.Add(tempResult);
                        }
                        // The cable label entry names the layout that was decoded. Its text is
                        // fixed per branch and does not depend on the record's contents.
                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.RISO_CABLE;
                        tempResult.Value = "3-cable AUTO-ISO®";
                        resultset.Results.Add(tempResult);

                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.RISO_TIME;
                        // Fixed base of 1 January 1970, midnight, with an unspecified
                        // DateTimeKind. No time-zone conversion takes place, so the shown clock
                        // time is exactly base plus seconds.
                        date = new DateTime(1970, 1, 1, 0, 0, 0);
                        // TimeStamp is read as a count of seconds since the base. For example,
                        // 90061 gives 1970-01-02 01:01:01. AddSeconds throws
                        // ArgumentOutOfRangeException if the sum falls outside the DateTime range.
                        // A negative count gives a time before 1970.
                        date = date.AddSeconds(Convert.ToDouble(data.Auto_3Cable.TimeStamp));
                        // DateTime.ToString() with no format uses the current thread culture. The
                        // same record can therefore produce different date text on machines with
                        // different regional settings.
                        tempResult.Value = date.ToString();
                        resultset.Results.Add(tempResult);

                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.GT_FLAG;
                        // The source flag becomes one letter. Only the exact Voltage member gives
                        // U.
                        if (data.Auto_3Cable.GT_flag == MIC.MIC10k1.GT_FLAG.Voltage)
                        {
                            tempResult.Value = "U";
                        }
                        else
                        {
                            // Every other GT_flag value, including any the enum gains later, is
                            // reported as I.
                            tempResult.Value = "I";
                        }
                        resultset.Results.Add(tempResult);
                    }
                    // Leaves the switch; nothing after the switch except the return runs.
                    break;
                // Four-point cable layout. It repeats the three-cable steps on data.Auto_4Cable
                // and adds an NG point after L3G. It reuses the RL1G–RL3G identifier families, so
                // the first three points' entries carry the same identifiers as in the three-cable
                // branch.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_4Cable:

                    {
                        // Header entry with the same identifier and value as every other branch.
                        // Only the later cable label tells the layouts apart.
                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.AUTOISO;
                        tempResult.Value = ResultIdentificator.function.ToString();
                        resultset.Results.Add(tempResult);

                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.RISO_LIMIT;
                        // Limit text taken from the four-cable structure. Reading another layout's
                        // structure here would report a setting from data that does not describe
                        // this record.
                        tempResult.Value = data.Auto_4Cable.Limit ? "YES" : "NO";
                        resultset.Results.Add(tempResult);

                        // L1G of the four-cable record. Its identifier list matches the
                        // three-cable L1G call exactly, so both layouts feed the same result slots
                        // for this point.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_4Cable.L1G, resultset, data.Auto_4Cable.absorption_flag,
                        data.Auto_4Cable.Un,
                        data.Auto_4Cable.RA,
                        data.Auto_4Cable.Limit,
                        ResultIdentificator.AUTOISO_RL1G_VERDICT,
                        ResultIdentificator.AUTOISO_RL1G_RISO,
                        ResultIdentificator.AUTOISO_RL1G_UISO,
                        ResultIdentificator.AUTOISO_RL1G_RA,
                        ResultIdentificator.AUTOISO_RL1G_UN,
                        ResultIdentificator.AUTOISO_RL1G_RISO_t1,
                        ResultIdentificator.AUTOISO_RL1G_RISO_t2,
                        ResultIdentificator.AUTOISO_RL1G_RISO_t3,
                        ResultIdentificator.AUTOISO_RL1G_AB1,
                        ResultIdentificator.AUTOISO_RL1G_AB2,
                        ResultIdentificator.AUTOISO_RL1G_PI,
                        ResultIdentificator.AUTOISO_RL1G_DAR,
                        ResultIdentificator.AUTOISO_RL1G_IISO,
                        ResultIdentificator.AUTOISO_RL1G_CISO,
                        ResultIdentificator.AUTOISO_RL1G_LISO,
                        ResultIdentificator.AUTOISO_RL1G_TISO,
                        ResultIdentificator.AUTOISO_RL1G_TPISO,
                        ResultIdentificator.AUTOISO_RL1G_UNISO,
                        ResultIdentificator.AUTOISO_RL1G_TMEAS,
                        ResultIdentificator.AUTOISO_RL1G_NOISE,
                        ResultIdentificator.AUTOISO_RL1G_LIMITI,
                        ResultIdentificator.AUTOISO_RL1G_HILE,
                        ResultIdentificator.AUTOISO_RL1G_ACDC,
                        ResultIdentificator.AUTOISO_RL1G_CAPACITY,
                        ResultIdentificator.AUTOISO_RL1G_LENGTH,
                        ResultIdentificator.AUTOISO_RL1G_RX,

                        suportLength);
                        resultset = Gererate_AUTOISO_POINT(data.Auto_4Cable.L2G, resultset, data.Auto_4Cable.absorption_flag,
                        data.Auto_4Cable.Un,
                        data.Auto_4Cable.RA,
                        data.Auto_4Cable.Limit,
                        ResultIdentificator.AUTOISO_RL2G_VERDICT,
                        ResultIdentificator.AUTOISO_RL2G_RISO,
                        ResultIdentificator.AUTOISO_RL2G_UISO,
                        ResultIdentificator.AUTOISO_RL2G_RA,
                        ResultIdentificator.AUTOISO_RL2G_UN,
                        ResultIdentificator.AUTOISO_RL2G_RISO_t1,
                        ResultIdentificator.AUTOISO_RL2G_RISO_t2,
                        ResultIdentificator.AUTOISO_RL2G_RISO_t3,
                        ResultIdentificator.AUTOISO_RL2G_AB1,
                        ResultIdentificator.AUTOISO_RL2G_AB2,
                        ResultIdentificator.AUTOISO_RL2G_PI,
                        ResultIdentificator.AUTOISO_RL2G_DAR,
                        ResultIdentificator.AUTOISO_RL2G_IISO,
                        ResultIdentificator.AUTOISO_RL2G_CISO,
                        ResultIdentificator.AUTOISO_RL2G_LISO,
                        ResultIdentificator.AUTOISO_RL2G_TISO,
                        ResultIdentificator.AUTOISO_RL2G_TPISO,
                        ResultIdentificator.AUTOISO_RL2G_UNISO,
                        ResultIdentificator.AUTOISO_RL2G_TMEAS,
                        ResultIdentificator.AUTOISO_RL2G_NOISE,
                        ResultIdentificator.AUTOISO_RL2G_LIMITI,
                        ResultIdentificator.AUTOISO_RL2G_HILE,
                        ResultIdentificator.AUTOISO_RL2G_ACDC,
                        ResultIdentificator.AUTOISO_RL2G_CAPACITY,
                        ResultIdentificator.AUTOISO_RL2G_LENGTH,
                        ResultIdentificator.AUTOISO_RL2G_RX,

                        suportLength);
                        resultset = Gererate_AUTOISO_POINT(data.Auto_4Cable.L3G, resultset, data.Auto_4Cable.absorption_flag,
                        data.Auto_4Cable.Un,
                        data.Auto_4Cable.RA,
                        data.Auto_4Cable.Limit,
                        ResultIdentificator.AUTOISO_RL3G_VERDICT,
                        ResultIdentificator.AUTOISO_RL3G_RISO,
                        ResultIdentificator.AUTOISO_RL3G_UISO,
                        ResultIdentificator.AUTOISO_RL3G_RA,
                        ResultIdentificator.AUTOISO_RL3G_UN,
                        ResultIdentificator.AUTOISO_RL3G_RISO_t1,
                        ResultIdentificator.AUTOISO_RL3G_RISO_t2,
                        ResultIdentificator.AUTOISO_RL3G_RISO_t3,
                        ResultIdentificator.AUTOISO_RL3G_AB1,
                        ResultIdentificator.AUTOISO_RL3G_AB2,
                        ResultIdentificator.AUTOISO_RL3G_PI,
                        ResultIdentificator.AUTOISO_RL3G_DAR,
                        ResultIdentificator.AUTOISO_RL3G_IISO,
                        ResultIdentificator.AUTOISO_RL3G_CISO,
                        ResultIdentificator.AUTOISO_RL3G_LISO,
                        ResultIdentificator.AUTOISO_RL3G_TISO,
                        ResultIdentificator.AUTOISO_RL3G_TPISO,
                        ResultIdentificator.AUTOISO_RL3G_UNISO,
                        ResultIdentificator.AUTOISO_RL3G_TMEAS,
                        ResultIdentificator.AUTOISO_RL3G_NOISE,
                        ResultIdentificator.AUTOISO_RL3G_LIMITI,
                        ResultIdentificator.AUTOISO_RL3G_HILE,
                        ResultIdentificator.AUTOISO_RL3G_ACDC,
                        ResultIdentificator.AUTOISO_RL3G_CAPACITY,
                        ResultIdentificator.AUTOISO_RL3G_LENGTH,
                        ResultIdentificator.AUTOISO_RL3G_RX,

                        suportLength);
                        // The point this layout adds over the three-cable one. It uses the RNG
                        // identifier family and sits last in the chain, so its output follows
                        // L3G's.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_4Cable.NG, resultset, data.Auto_4Cable.absorption_flag,
                        data.Auto_4Cable.Un,
                        data.Auto_4Cable.RA,
                        data.Auto_4Cable.Limit,
                        ResultIdentificator.AUTOISO_RNG_VERDICT,
                        ResultIdentificator.AUTOISO_RNG_RISO,
                        ResultIdentificator.AUTOISO_RNG_UISO,
                        ResultIdentificator.AUTOISO_RNG_RA,
                        ResultIdentificator.AUTOISO_RNG_UN,
                        ResultIdentificator.AUTOISO_RNG_RISO_t1,
                        ResultIdentificator.AUTOISO_RNG_RISO_t2,
                        ResultIdentificator.AUTOISO_RNG_RISO_t3,
                        ResultIdentificator.AUTOISO_RNG_AB1,
                        ResultIdentificator.AUTOISO_RNG_AB2,
                        ResultIdentificator.AUTOISO_RNG_PI,
                        ResultIdentificator.AUTOISO_RNG_DAR,
                        ResultIdentificator.AUTOISO_RNG_IISO,
                        ResultIdentificator.AUTOISO_RNG_CISO,
                        ResultIdentificator.AUTOISO_RNG_LISO,
                        ResultIdentificator.AUTOISO_RNG_TISO,
                        ResultIdentificator.AUTOISO_RNG_TPISO,
                        ResultIdentificator.AUTOISO_RNG_UNISO,
                        ResultIdentificator.AUTOISO_RNG_TMEAS,
                        ResultIdentificator.AUTOISO_RNG_NOISE,
                        ResultIdentificator.AUTOISO_RNG_LIMITI,
                        ResultIdentificator.AUTOISO_RNG_HILE,
                        ResultIdentificator.AUTOISO_RNG_ACDC,
                        ResultIdentificator.AUTOISO_RNG_CAPACITY,
                        ResultIdentificator.AUTOISO_RNG_LENGTH,
                        ResultIdentificator.AUTOISO_RNG_RX,

                        suportLength);
                        // Same capacity rule as the other branches: skipped when suportLength is
                        // true. Otherwise it is formatted from Auto_4Cable.Capacity.
                        if (!suportLength)
                        {
                            tempResult = new Result();
                            tempResult.Identificator = ResultIdentificator.RISO_CAPACITY;
                            buffer = Format(MIC.MIC10k1.Ranges.CxRanges, data.Auto_4Cable.Capacity);
                            // The UFL sentinel check is repeated per branch. A change to how the
                            // sentinel is shown must be made in all six places, or layouts will
                            // disagree.
                            if (buffer.Value == "UFL")
                            {
                                tempResult.Value = "---";
                            }
                            else
                            {
                                tempResult.Value = buffer.Value + " " + buffer.Unit;
                            }
                            resultset.Results.Add(tempResult);
                        }
                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.RISO_CABLE;
                        // Label text that tells the four-cable layout apart from the others, since
                        // every branch uses the same RISO_CABLE identifier.
                        tempResult.Value = "4-cable AUTO-ISO®";
                        resultset.Results.Add(tempResult);

                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.RISO_TIME;
                        date = new DateTime(1970, 1, 1, 0, 0, 0);
                        // Seconds come from Auto_4Cable.TimeStamp. The conversion and its range
                        // limits are the same as in the other branches.
                        date = date.AddSeconds(Convert.ToDouble(data.Auto_4Cable.TimeStamp));
                        tempResult.Value = date.ToString();
                        resultset.Results.Add(tempResult);

                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.GT_FLAG;
                        if (data.Auto_4Cable.GT_flag == MIC.MIC10k1.GT_FLAG.Voltage)
                        {
                            tempResult.Value = "U";
                        }
                        else
                        {
                            tempResult.Value = "I";
                        }
                        resultset.Results.Add(tempResult);
                    }
                    // End of the four-cable branch.
                    break;
                // Five-point cable layout: L1G, L2G, L3G, NG and PEG from data.Auto_5Cable. It is
                // the four-cable sequence with a PEG point appended.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_5Cable:
                    {
                        // Header entry again precedes the limit and point entries.
                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.AUTOISO;
                        tempResult.Value = ResultIdentificator.function.ToString();
                        resultset.Results.Add(tempResult);

                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.RISO_LIMIT;
                        // Limit from the five-cable structure, also passed to all five point
                        // calls.
                        tempResult.Value = data.Auto_5Cable.Limit ? "YES" : "NO";
                        resultset.Results.Add(tempResult);

                        // First of five chained point calls. Each call passes the same
                        // absorption_flag, Un, RA and Limit from Auto_5Cable.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_5Cable.L1G, resultset, data.Auto_5Cable.absorption_flag,
                        data.Auto_5Cable.Un,
                        data.Auto_5Cable.RA,
                        data.Auto_5Cable.Limit,
                        ResultIdentificator.AUTOISO_RL1G_VERDICT,
                        ResultIdentificator.AUTOISO_RL1G_RISO,
                        ResultIdentificator.AUTOISO_RL1G_UISO,
                        ResultIdentificator.AUTOISO_RL1G_RA,
                        ResultIdentificator.AUTOISO_RL1G_UN,
                        ResultIdentificator.AUTOISO_RL1G_RISO_t1,
                        ResultIdentificator.AUTOISO_RL1G_RISO_t2,
                        ResultIdentificator.AUTOISO_RL1G_RISO_t3,
                        ResultIdentificator.AUTOISO_RL1G_AB1,
                        ResultIdentificator.AUTOISO_RL1G_AB2,
                        ResultIdentificator.AUTOISO_RL1G_PI,
                        ResultIdentificator.AUTOISO_RL1G_DAR,
                        ResultIdentificator.AUTOISO_RL1G_IISO,
                        ResultIdentificator.AUTOISO_RL1G_CISO,
                        ResultIdentificator.AUTOISO_RL1G_LISO,
                        ResultIdentificator.AUTOISO_RL1G_TISO,
                        ResultIdentificator.AUTOISO_RL1G_TPISO,
                        ResultIdentificator.AUTOISO_RL1G_UNISO,
                        ResultIdentificator.AUTOISO_RL1G_TMEAS,
                        ResultIdentificator.AUTOISO_RL1G_NOISE,
                        ResultIdentificator.AUTOISO_RL1G_LIMITI,
                        ResultIdentificator.AUTOISO_RL1G_HILE,
                        ResultIdentificator.AUTOISO_RL1G_ACDC,
                        ResultIdentificator.AUTOISO_RL1G_CAPACITY,
                        ResultIdentificator.AUTOISO_RL1G_LENGTH,
                        ResultIdentificator.AUTOISO_RL1G_RX,

                        suportLength);
                        resultset = Gererate_AUTOISO_POINT(data.Auto_5Cable.L2G, resultset, data.Auto_5Cable.absorption_flag,
                        data.Auto_5Cable.Un,
                        data.Auto_5Cable.RA,
                        data.Auto_5Cable.Limit,
                        ResultIdentificator.AUTOISO_RL2G_VERDICT,
                        ResultIdentificator.AUTOISO_RL2G_RISO,
                        ResultIdentificator.AUTOISO_RL2G_UISO,
                        ResultIdentificator.AUTOISO_RL2G_RA,
                        ResultIdentificator.AUTOISO_RL2G_UN,
                        ResultIdentificator.AUTOISO_RL2G_RISO_t1,
                        ResultIdentificator.AUTOISO_RL2G_RISO_t2,
                        ResultIdentificator.AUTOISO_RL2G_RISO_t3,
                        ResultIdentificator.AUTOISO_RL2G_AB1,
                        ResultIdentificator.AUTOISO_RL2G_AB2,
                        ResultIdentificator.AUTOISO_RL2G_PI,
                        ResultIdentificator.AUTOISO_RL2G_DAR,
                        ResultIdentificator.AUTOISO_RL2G_IISO,
                        ResultIdentificator.AUTOISO_RL2G_CISO,
                        ResultIdentificator.AUTOISO_RL2G_LISO,
                        ResultIdentificator.AUTOISO_RL2G_TISO,
                        ResultIdentificator.AUTOISO_RL2G_TPISO,
                        ResultIdentificator.AUTOISO_RL2G_UNISO,
                        ResultIdentificator.AUTOISO_RL2G_TMEAS,
                        ResultIdentificator.AUTOISO_RL2G_NOISE,
                        ResultIdentificator.AUTOISO_RL2G_LIMITI,
                        ResultIdentificator.AUTOISO_RL2G_HILE,
                        ResultIdentificator.AUTOISO_RL2G_ACDC,
                        ResultIdentificator.AUTOISO_RL2G_CAPACITY,
                        ResultIdentificator.AUTOISO_RL2G_LENGTH,
                        ResultIdentificator.AUTOISO_RL2G_RX,

                        suportLength);
                        resultset = Gererate_AUTOISO_POINT(data.Auto_5Cable.L3G, resultset, data.Auto_5Cable.absorption_flag,
                        data.Auto_5Cable.Un,
                        data.Auto_5Cable.RA,
                        data.Auto_5Cable.Limit,
                        ResultIdentificator.AUTOISO_RL3G_VERDICT,
                        ResultIdentificator.AUTOISO_RL3G_RISO,
                        ResultIdentificator.AUTOISO_RL3G_UISO,
                        ResultIdentificator.AUTOISO_RL3G_RA,
                        ResultIdentificator.AUTOISO_RL3G_UN,
                        ResultIdentificator.AUTOISO_RL3G_RISO_t1,
                        ResultIdentificator.AUTOISO_RL3G_RISO_t2,
                        ResultIdentificator.AUTOISO_RL3G_RISO_t3,
                        ResultIdentificator.AUTOISO_RL3G_AB1,
                        ResultIdentificator.AUTOISO_RL3G_AB2,
                        ResultIdentificator.AUTOISO_RL3G_PI,
                        ResultIdentificator.AUTOISO_RL3G_DAR,
                        ResultIdentificator.AUTOISO_RL3G_IISO,
                        ResultIdentificator.AUTOISO_RL3G_CISO,
                        ResultIdentificator.AUTOISO_RL3G_LISO,
                        ResultIdentificator.AUTOISO_RL3G_TISO,
                        ResultIdentificator.AUTOISO_RL3G_TPISO,
                        ResultIdentificator.AUTOISO_RL3G_UNISO,
                        ResultIdentificator.AUTOISO_RL3G_TMEAS,
                        ResultIdentificator.AUTOISO_RL3G_NOISE,
                        ResultIdentificator.AUTOISO_RL3G_LIMITI,
                        ResultIdentificator.AUTOISO_RL3G_HILE,
                        ResultIdentificator.AUTOISO_RL3G_ACDC,
                        ResultIdentificator.AUTOISO_RL3G_CAPACITY,
                        ResultIdentificator.AUTOISO_RL3G_LENGTH,
                        ResultIdentificator.AUTOISO_RL3G_RX,

                        suportLength);
                        // NG point, in the same position as in the four-cable branch, with the RNG
                        // identifiers.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_5Cable.NG, resultset, data.Auto_5Cable.absorption_flag,
                        data.Auto_5Cable.Un,
                        data.Auto_5Cable.RA,
                        data.Auto_5Cable.Limit,
                        ResultIdentificator.AUTOISO_RNG_VERDICT,
                        ResultIdentificator.AUTOISO_RNG_RISO,
                        ResultIdentificator.AUTOISO_RNG_UISO,
                        ResultIdentificator.AUTOISO_RNG_RA,
                        ResultIdentificator.AUTOISO_RNG_UN,
                        ResultIdentificator.AUTOISO_RNG_RISO_t1,
                        ResultIdentificator.AUTOISO_RNG_RISO_t2,
                        ResultIdentificator.AUTOISO_RNG_RISO_t3,
                        ResultIdentificator.AUTOISO_RNG_AB1,
                        ResultIdentificator.AUTOISO_RNG_AB2,
                        ResultIdentificator.AUTOISO_RNG_PI,
                        ResultIdentificator.AUTOISO_RNG_DAR,
                        ResultIdentificator.AUTOISO_RNG_IISO,
                        ResultIdentificator.AUTOISO_RNG_CISO,
                        ResultIdentificator.AUTOISO_RNG_LISO,
                        ResultIdentificator.AUTOISO_RNG_TISO,
                        ResultIdentificator.AUTOISO_RNG_TPISO,
                        ResultIdentificator.AUTOISO_RNG_UNISO,
                        ResultIdentificator.AUTOISO_RNG_TMEAS,
                        ResultIdentificator.AUTOISO_RNG_NOISE,
                        ResultIdentificator.AUTOISO_RNG_LIMITI,
                        ResultIdentificator.AUTOISO_RNG_HILE,
                        ResultIdentificator.AUTOISO_RNG_ACDC,
                        ResultIdentificator.AUTOISO_RNG_CAPACITY,
                        ResultIdentificator.AUTOISO_RNG_LENGTH,
                        ResultIdentificator.AUTOISO_RNG_RX,

                        suportLength);
                        // PEG point, found only in this cable layout. It uses the RPEG identifier
                        // family and closes the chain of five.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_5Cable.PEG, resultset, data.Auto_5Cable.absorption_flag,
                        data.Auto_5Cable.Un,
                        data.Auto_5Cable.RA,
                        data.Auto_5Cable.Limit,
                        ResultIdentificator.AUTOISO_RPEG_VERDICT,
                        ResultIdentificator.AUTOISO_RPEG_RISO,
                        ResultIdentificator.AUTOISO_RPEG_UISO,
                        ResultIdentificator.AUTOISO_RPEG_RA,
                        ResultIdentificator.AUTOISO_RPEG_UN,
                        ResultIdentificator.AUTOISO_RPEG_RISO_t1,
                        ResultIdentificator.AUTOISO_RPEG_RISO_t2,
                        ResultIdentificator.AUTOISO_RPEG_RISO_t3,
                        ResultIdentificator.AUTOISO_RPEG_AB1,
                        ResultIdentificator.AUTOISO_RPEG_AB2,
                        ResultIdentificator.AUTOISO_RPEG_PI,
                        ResultIdentificator.AUTOISO_RPEG_DAR,
                        ResultIdentificator.AUTOISO_RPEG_IISO,
                        ResultIdentificator.AUTOISO_RPEG_CISO,
                        ResultIdentificator.AUTOISO_RPEG_LISO,
                        ResultIdentificator.AUTOISO_RPEG_TISO,
                        ResultIdentificator.AUTOISO_RPEG_TPISO,
                        ResultIdentificator.AUTOISO_RPEG_UNISO,
                        ResultIdentificator.AUTOISO_RPEG_TMEAS,
                        ResultIdentificator.AUTOISO_RPEG_NOISE,
                        ResultIdentificator.AUTOISO_RPEG_LIMITI,
                        ResultIdentificator.AUTOISO_RPEG_HILE,
                        ResultIdentificator.AUTOISO_RPEG_ACDC,
                        ResultIdentificator.AUTOISO_RPEG_CAPACITY,
                        ResultIdentificator.AUTOISO_RPEG_LENGTH,
                        ResultIdentificator.AUTOISO_RPEG_RX,

                        suportLength);
                        // Capacity from Auto_5Cable. It is included only without length support.
                        if (!suportLength)
                        {
                            tempResult = new Result();
                            tempResult.Identificator = ResultIdentificator.RISO_CAPACITY;
                            // Formatted with the same CxRanges table as every other layout, so one
                            // capacity value shows the same way regardless of layout.
                            buffer = Format(MIC.MIC10k1.Ranges.CxRanges, data.Auto_5Cable.Capacity);
                            if (buffer.Value == "UFL")
                            {
                                tempResult.Value = "---";
                            }
                            else
                            {
                                // Joined value and unit, as in the other branches. For example, a
                                // value of 2.2 with unit µF would read "2.2 µF".
                                tempResult.Value = buffer.Value + " " + buffer.Unit;
                            }
                            resultset.Results.Add(tempResult);
                        }
                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.RISO_CABLE;
                        // Five-cable label. It is the only entry that tells this branch's output
                        // apart from the four-cable one besides the added PEG entries.
                        tempResult.Value = "5-cable AUTO-ISO®";
                        resultset.Results.Add(tempResult);

                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.RISO_TIME;
                        date = new DateTime(1970, 1, 1, 0, 0, 0);
                        // Time is rebuilt from the base date, so a date left over from an earlier
                        // call can never leak in.
                        date = date.AddSeconds(Convert.ToDouble(data.Auto_5Cable.TimeStamp));
                        tempResult.Value = date.ToString();
                        resultset.Results.Add(tempResult);

                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.GT_FLAG;
                        // The source flag is read from Auto_5Cable.GT_flag.
                        if (data.Auto_5Cable.GT_flag == MIC.MIC10k1.GT_FLAG.Voltage)
                        {
                            tempResult.Value = "U";
                        }
                        else
                        {
                            tempResult.Value = "I";
                        }
                        resultset.Results.Add(tempResult);
                    }
                    // End of the five-cable branch.
                    break;

                // Three-point wire layout: NPE, L1N and L1PE from data.Auto_3Wire. This case has
                // no block braces, which is legal because its statements use only the method-level
                // locals. Its header and trailer steps match the braced branches.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_3Wire:
                    tempResult = new Result();
                    tempResult.Identificator = ResultIdentificator.AUTOISO;
                    tempResult.Value = ResultIdentificator.function.ToString();
                    // Header entry, the same as in the cable branches.
                    resultset.Results.Add(tempResult);

                    tempResult = new Result();
                    tempResult.Identificator = ResultIdentificator.RISO_LIMIT;
                    // Limit text from the three-wire structure.
                    tempResult.Value = data.Auto_3Wire.Limit ? "YES" : "NO";
                    resultset.Results.Add(tempResult);

                    // NPE is handled first here, before the phase points; the cable layouts have
                    // no NPE point. Uses the RNPE identifier family.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_3Wire.NPE, resultset, data.Auto_3Wire.absorption_flag,
                    data.Auto_3Wire.Un,
                    data.Auto_3Wire.RA,
                    data.Auto_3Wire.Limit,
                    ResultIdentificator.AUTOISO_RNPE_VERDICT,
                    ResultIdentificator.AUTOISO_RNPE_RISO,
                    ResultIdentificator.AUTOISO_RNPE_UISO,
                    ResultIdentificator.AUTOISO_RNPE_RA,
                    ResultIdentificator.AUTOISO_RNPE_UN,
                    ResultIdentificator.AUTOISO_RNPE_RISO_t1,
                    ResultIdentificator.AUTOISO_RNPE_RISO_t2,
                    ResultIdentificator.AUTOISO_RNPE_RISO_t3,
                    ResultIdentificator.AUTOISO_RNPE_AB1,
                    ResultIdentificator.AUTOISO_RNPE_AB2,
                    ResultIdentificator.AUTOISO_RNPE_PI,
                    ResultIdentificator.AUTOISO_RNPE_DAR,
                    ResultIdentificator.AUTOISO_RNPE_IISO,
                    ResultIdentificator.AUTOISO_RNPE_CISO,
                    ResultIdentificator.AUTOISO_RNPE_LISO,
                    ResultIdentificator.AUTOISO_RNPE_TISO,
                    ResultIdentificator.AUTOISO_RNPE_TPISO,
                    ResultIdentificator.AUTOISO_RNPE_UNISO,
                    ResultIdentificator.AUTOISO_RNPE_TMEAS,
                    ResultIdentificator.AUTOISO_RNPE_NOISE,
                    ResultIdentificator.AUTOISO_RNPE_LIMITI,
                    ResultIdentificator.AUTOISO_RNPE_HILE,
                    ResultIdentificator.AUTOISO_RNPE_ACDC,
                    ResultIdentificator.AUTOISO_RNPE_CAPACITY,
                    ResultIdentificator.AUTOISO_RNPE_LENGTH,
                    ResultIdentificator.AUTOISO_RNPE_RX,
                    suportLength);

                    // L1N point with the RL1N family. The four- and five-wire branches reuse this
                    // family for the same point name.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_3Wire.L1N, resultset, data.Auto_3Wire.absorption_flag,
                    data.Auto_3Wire.Un,
                    data.Auto_3Wire.RA,
                    data.Auto_3Wire.Limit,
                    ResultIdentificator.AUTOISO_RL1N_VERDICT,
                    ResultIdentificator.AUTOISO_RL1N_RISO,
                    ResultIdentificator.AUTOISO_RL1N_UISO,
                    ResultIdentificator.AUTOISO_RL1N_RA,
                    ResultIdentificator.AUTOISO_RL1N_UN,
                    ResultIdentificator.AUTOISO_RL1N_RISO_t1,
                    ResultIdentificator.AUTOISO_RL1N_RISO_t2,
                    ResultIdentificator.AUTOISO_RL1N_RISO_t3,
                    ResultIdentificator.AUTOISO_RL1N_AB1,
                    ResultIdentificator.AUTOISO_RL1N_AB2,
                    ResultIdentificator.AUTOISO_RL1N_PI,
                    ResultIdentificator.AUTOISO_RL1N_DAR,
                    ResultIdentificator.AUTOISO_RL1N_IISO,
                    ResultIdentificator.AUTOISO_RL1N_CISO,
                    ResultIdentificator.AUTOISO_RL1N_LISO,
                    ResultIdentificator.AUTOISO_RL1N_TISO,
                    ResultIdentificator.AUTOISO_RL1N_TPISO,
                    ResultIdentificator.AUTOISO_RL1N_UNISO,
                    ResultIdentificator.AUTOISO_RL1N_TMEAS,
                    ResultIdentificator.AUTOISO_RL1N_NOISE,
                    ResultIdentificator.AUTOISO_RL1N_LIMITI,
                    ResultIdentificator.AUTOISO_RL1N_HILE,
                    ResultIdentificator.AUTOISO_RL1N_ACDC,
                    ResultIdentificator.AUTOISO_RL1N_CAPACITY,
                    ResultIdentificator.AUTOISO_RL1N_LENGTH,
                    ResultIdentificator.AUTOISO_RL1N_RX,
                    suportLength);
                    // L1PE point, the last of three. The RL1PE family is shared with the five-wire
                    // branch.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_3Wire.L1PE, resultset, data.Auto_3Wire.absorption_flag,
                    data.Auto_3Wire.Un,
                    data.Auto_3Wire.RA,
                    data.Auto_3Wire.Limit,
                    ResultIdentificator.AUTOISO_RL1PE_VERDICT,
                    ResultIdentificator.AUTOISO_RL1PE_RISO,
                    ResultIdentificator.AUTOISO_RL1PE_UISO,
                    ResultIdentificator.AUTOISO_RL1PE_RA,
                    ResultIdentificator.AUTOISO_RL1PE_UN,
                    ResultIdentificator.AUTOISO_RL1PE_RISO_t1,
                    ResultIdentificator.AUTOISO_RL1PE_RISO_t2,
                    ResultIdentificator.AUTOISO_RL1PE_RISO_t3,
                    ResultIdentificator.AUTOISO_RL1PE_AB1,
                    ResultIdentificator.AUTOISO_RL1PE_AB2,
                    ResultIdentificator.AUTOISO_RL1PE_PI,
                    ResultIdentificator.AUTOISO_RL1PE_DAR,
                    ResultIdentificator.AUTOISO_RL1PE_IISO,
                    ResultIdentificator.AUTOISO_RL1PE_CISO,
                    ResultIdentificator.AUTOISO_RL1PE_LISO,
                    ResultIdentificator.AUTOISO_RL1PE_TISO,
                    ResultIdentificator.AUTOISO_RL1PE_TPISO,
                    ResultIdentificator.AUTOISO_RL1PE_UNISO,
                    ResultIdentificator.AUTOISO_RL1PE_TMEAS,
                    ResultIdentificator.AUTOISO_RL1PE_NOISE,
                    ResultIdentificator.AUTOISO_RL1PE_LIMITI,
                    ResultIdentificator.AUTOISO_RL1PE_HILE,
                    ResultIdentificator.AUTOISO_RL1PE_ACDC,
                    ResultIdentificator.AUTOISO_RL1PE_CAPACITY,
                    ResultIdentificator.AUTOISO_RL1PE_LENGTH,
                    ResultIdentificator.AUTOISO_RL1PE_RX,
                    suportLength);
                    // Capacity for the three-wire record, under the same suportLength rule.
                    if (!suportLength)
                    {
                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.RISO_CAPACITY;
                        // Raw value is Auto_3Wire.Capacity, formatted with CxRanges.
                        buffer = Format(MIC.MIC10k1.Ranges.CxRanges, data.Auto_3Wire.Capacity);
                        if (buffer.Value == "UFL")
                        {
                            // Sentinel shown as three dashes with no unit.
                            tempResult.Value = "---";
                        }
                        else
                        {
                            tempResult.Value = buffer.Value + " " + buffer.Unit;
                        }
                        resultset.Results.Add(tempResult);
                    }
                    tempResult = new Result();
                    tempResult.Identificator = ResultIdentificator.RISO_CABLE;
                    // Three-wire label. The blank line before the Add does not change anything.
                    tempResult.Value = "3-wire AUTO-ISO®";

                    resultset.Results.Add(tempResult);

                    tempResult = new Result();
                    tempResult.Identificator = ResultIdentificator.RISO_TIME;
                    date = new DateTime(1970, 1, 1, 0, 0, 0);
                    // Seconds from Auto_3Wire.TimeStamp. For example, 0 shows the base date
                    // itself.
                    date = date.AddSeconds(Convert.ToDouble(data.Auto_3Wire.TimeStamp));
                    tempResult.Value = date.ToString();
                    resultset.Results.Add(tempResult);

                    tempResult = new Result();
                    tempResult.Identificator = ResultIdentificator.GT_FLAG;
                    // U only for the Voltage member.
                    if (data.Auto_3Wire.GT_flag == MIC.MIC10k1.GT_FLAG.Voltage)
                    {
                        tempResult.Value = "U";
                    }
                    else
                    {
                        tempResult.Value = "I";
                    }
                    resultset.Results.Add(tempResult);
                    // Ends the unbraced three-wire case.
                    break;
                // Six-point wire layout from data.Auto_4Wire. The three points to N come first,
                // then the three line-to-line pairs L1L2, L1L3 and L2L3. There is no NPE or PE
                // point in this layout.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_4Wire:
                    {
                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.AUTOISO;
                        // Header entry, the same as elsewhere.
                        tempResult.Value = ResultIdentificator.function.ToString();
                        resultset.Results.Add(tempResult);

                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.RISO_LIMIT;
                        // Limit text, shared with all six point calls below.
                        tempResult.Value = data.Auto_4Wire.Limit ? "YES" : "NO";
                        resultset.Results.Add(tempResult);

                        // L1N with the RL1N family, the same identifiers the three-wire branch
                        // uses for its L1N.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_4Wire.L1N, resultset, data.Auto_4Wire.absorption_flag,
                        data.Auto_4Wire.Un,
                        data.Auto_4Wire.RA,
                        data.Auto_4Wire.Limit,
                        ResultIdentificator.AUTOISO_RL1N_VERDICT,
                        ResultIdentificator.AUTOISO_RL1N_RISO,
                        ResultIdentificator.AUTOISO_RL1N_UISO,
                        ResultIdentificator.AUTOISO_RL1N_RA,
                        ResultIdentificator.AUTOISO_RL1N_UN,
                        ResultIdentificator.AUTOISO_RL1N_RISO_t1,
                        ResultIdentificator.AUTOISO_RL1N_RISO_t2,
                        ResultIdentificator.AUTOISO_RL1N_RISO_t3,
                        ResultIdentificator.AUTOISO_RL1N_AB1,
                        ResultIdentificator.AUTOISO_RL1N_AB2,
                        ResultIdentificator.AUTOISO_RL1N_PI,
                        ResultIdentificator.AUTOISO_RL1N_DAR,
                        ResultIdentificator.AUTOISO_RL1N_IISO,
                        ResultIdentificator.AUTOISO_RL1N_CISO,
                        ResultIdentificator.AUTOISO_RL1N_LISO,
                        ResultIdentificator.AUTOISO_RL1N_TISO,
                        ResultIdentificator.AUTOISO_RL1N_TPISO,
                        ResultIdentificator.AUTOISO_RL1N_UNISO,
                        ResultIdentificator.AUTOISO_RL1N_TMEAS,
                        ResultIdentificator.AUTOISO_RL1N_NOISE,
                        ResultIdentificator.AUTOISO_RL1N_LIMITI,
                        ResultIdentificator.AUTOISO_RL1N_HILE,
                        ResultIdentificator.AUTOISO_RL1N_ACDC,
                        ResultIdentificator.AUTOISO_RL1N_CAPACITY,
                        ResultIdentificator.AUTOISO_RL1N_LENGTH,
                        ResultIdentificator.AUTOISO_RL1N_RX,
                        suportLength);
                        // L2N point. It receives the set returned by the L1N call.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_4Wire.L2N, resultset, data.Auto_4Wire.absorption_flag,
                        data.Auto_4Wire.Un,
                        data.Auto_4Wire.RA,
                        data.Auto_4Wire.Limit,
                        ResultIdentificator.AUTOISO_RL2N_VERDICT,
                        ResultIdentificator.AUTOISO_RL2N_RISO,
                        ResultIdentificator.AUTOISO_RL2N_UISO,
                        ResultIdentificator.AUTOISO_RL2N_RA,
                        ResultIdentificator.AUTOISO_RL2N_UN,
                        ResultIdentificator.AUTOISO_RL2N_RISO_t1,
                        ResultIdentificator.AUTOISO_RL2N_RISO_t2,
                        ResultIdentificator.AUTOISO_RL2N_RISO_t3,
                        ResultIdentificator.AUTOISO_RL2N_AB1,
                        ResultIdentificator.AUTOISO_RL2N_AB2,
                        ResultIdentificator.AUTOISO_RL2N_PI,
                        ResultIdentificator.AUTOISO_RL2N_DAR,
                        ResultIdentificator.AUTOISO_RL2N_IISO,
                        ResultIdentificator.AUTOISO_RL2N_CISO,
                        ResultIdentificator.AUTOISO_RL2N_LISO,
                        ResultIdentificator.AUTOISO_RL2N_TISO,
                        ResultIdentificator.AUTOISO_RL2N_TPISO,
                        ResultIdentificator.AUTOISO_RL2N_UNISO,
                        ResultIdentificator.AUTOISO_RL2N_TMEAS,
                        ResultIdentificator.AUTOISO_RL2N_NOISE,
                        ResultIdentificator.AUTOISO_RL2N_LIMITI,
                        ResultIdentificator.AUTOISO_RL2N_HILE,
                        ResultIdentificator.AUTOISO_RL2N_ACDC,
                        ResultIdentificator.AUTOISO_RL2N_CAPACITY,
                        ResultIdentificator.AUTOISO_RL2N_LENGTH,
                        ResultIdentificator.AUTOISO_RL2N_RX,
                        suportLength);
                        // L3N, the last of the points to N.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_4Wire.L3N, resultset, data.Auto_4Wire.absorption_flag,
                        data.Auto_4Wire.Un,
                        data.Auto_4Wire.RA,
                        data.Auto_4Wire.Limit,
                        ResultIdentificator.AUTOISO_RL3N_VERDICT,
                        ResultIdentificator.AUTOISO_RL3N_RISO,
                        ResultIdentificator.AUTOISO_RL3N_UISO,
                        ResultIdentificator.AUTOISO_RL3N_RA,
                        ResultIdentificator.AUTOISO_RL3N_UN,
                        ResultIdentificator.AUTOISO_RL3N_RISO_t1,
                        ResultIdentificator.AUTOISO_RL3N_RISO_t2,
                        ResultIdentificator.AUTOISO_RL3N_RISO_t3,
                        ResultIdentificator.AUTOISO_RL3N_AB1,
                        ResultIdentificator.AUTOISO_RL3N_AB2,
                        ResultIdentificator.AUTOISO_RL3N_PI,
                        ResultIdentificator.AUTOISO_RL3N_DAR,
                        ResultIdentificator.AUTOISO_RL3N_IISO,
                        ResultIdentificator.AUTOISO_RL3N_CISO,
                        ResultIdentificator.AUTOISO_RL3N_LISO,
                        ResultIdentificator.AUTOISO_RL3N_TISO,
                        ResultIdentificator.AUTOISO_RL3N_TPISO,
                        ResultIdentificator.AUTOISO_RL3N_UNISO,
                        ResultIdentificator.AUTOISO_RL3N_TMEAS,
                        ResultIdentificator.AUTOISO_RL3N_NOISE,
                        ResultIdentificator.AUTOISO_RL3N_LIMITI,
                        ResultIdentificator.AUTOISO_RL3N_HILE,
                        ResultIdentificator.AUTOISO_RL3N_ACDC,
                        ResultIdentificator.AUTOISO_RL3N_CAPACITY,
                        ResultIdentificator.AUTOISO_RL3N_LENGTH,
                        ResultIdentificator.AUTOISO_RL3N_RX,
                        suportLength);
                        // First line-to-line pair, using the RL1L2 family. The pair order L1L2,
                        // L1L3, L2L3 sets the order in which these calls run.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_4Wire.L1L2, resultset, data.Auto_4Wire.absorption_flag,
                        data.Auto_4Wire.Un,
                        data.Auto_4Wire.RA,
                        data.Auto_4Wire.Limit,
                        ResultIdentificator.AUTOISO_RL1L2_VERDICT,
                        ResultIdentificator.AUTOISO_RL1L2_RISO,
                        ResultIdentificator.AUTOISO_RL1L2_UISO,
                        ResultIdentificator.AUTOISO_RL1L2_RA,
                        ResultIdentificator.AUTOISO_RL1L2_UN,
                        ResultIdentificator.AUTOISO_RL1L2_RISO_t1,
                        ResultIdentificator.AUTOISO_RL1L2_RISO_t2,
                        ResultIdentificator.AUTOISO_RL1L2_RISO_t3,
                        ResultIdentificator.AUTOISO_RL1L2_AB1,
                        ResultIdentificator.AUTOISO_RL1L2_AB2,
                        ResultIdentificator.AUTOISO_RL1L2_PI,
                        ResultIdentificator.AUTOISO_RL1L2_DAR,
                        ResultIdentificator.AUTOISO_RL1L2_IISO,
                        ResultIdentificator.AUTOISO_RL1L2_CISO,
                        ResultIdentificator.AUTOISO_RL1L2_LISO,
                        ResultIdentificator.AUTOISO_RL1L2_TISO,
                        ResultIdentificator.AUTOISO_RL1L2_TPISO,
                        ResultIdentificator.AUTOISO_RL1L2_UNISO,
                        ResultIdentificator.AUTOISO_RL1L2_TMEAS,
                        ResultIdentificator.AUTOISO_RL1L2_NOISE,
                        ResultIdentificator.AUTOISO_RL1L2_LIMITI,
                        ResultIdentificator.AUTOISO_RL1L2_HILE,
                        ResultIdentificator.AUTOISO_RL1L2_ACDC,
                        ResultIdentificator.AUTOISO_RL1L2_CAPACITY,
                        ResultIdentificator.AUTOISO_RL1L2_LENGTH,
                        ResultIdentificator.AUTOISO_RL1L2_RX,
                        suportLength);
                        // L1L3 pair with the RL1L3 family.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_4Wire.L1L3, resultset, data.Auto_4Wire.absorption_flag,
                        data.Auto_4Wire.Un,
                        data.Auto_4Wire.RA,
                        data.Auto_4Wire.Limit,
                        ResultIdentificator.AUTOISO_RL1L3_VERDICT,
                        ResultIdentificator.AUTOISO_RL1L3_RISO,
                        ResultIdentificator.AUTOISO_RL1L3_UISO,
                        ResultIdentificator.AUTOISO_RL1L3_RA,
                        ResultIdentificator.AUTOISO_RL1L3_UN,
                        ResultIdentificator.AUTOISO_RL1L3_RISO_t1,
                        ResultIdentificator.AUTOISO_RL1L3_RISO_t2,
                        ResultIdentificator.AUTOISO_RL1L3_RISO_t3,
                        ResultIdentificator.AUTOISO_RL1L3_AB1,
                        ResultIdentificator.AUTOISO_RL1L3_AB2,
                        ResultIdentificator.AUTOISO_RL1L3_PI,
                        ResultIdentificator.AUTOISO_RL1L3_DAR,
                        ResultIdentificator.AUTOISO_RL1L3_IISO,
                        ResultIdentificator.AUTOISO_RL1L3_CISO,
                        ResultIdentificator.AUTOISO_RL1L3_LISO,
                        ResultIdentificator.AUTOISO_RL1L3_TISO,
                        ResultIdentificator.AUTOISO_RL1L3_TPISO,
                        ResultIdentificator.AUTOISO_RL1L3_UNISO,
                        ResultIdentificator.AUTOISO_RL1L3_TMEAS,
                        ResultIdentificator.AUTOISO_RL1L3_NOISE,
                        ResultIdentificator.AUTOISO_RL1L3_LIMITI,
                        ResultIdentificator.AUTOISO_RL1L3_HILE,
                        ResultIdentificator.AUTOISO_RL1L3_ACDC,
                        ResultIdentificator.AUTOISO_RL1L3_CAPACITY,
                        ResultIdentificator.AUTOISO_RL1L3_LENGTH,
                        ResultIdentificator.AUTOISO_RL1L3_RX,
                        suportLength);
                        // L2L3 pair, the last point in this layout.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_4Wire.L2L3, resultset, data.Auto_4Wire.absorption_flag,
                        data.Auto_4Wire.Un,
                        data.Auto_4Wire.RA,
                        data.Auto_4Wire.Limit,
                        ResultIdentificator.AUTOISO_RL2L3_VERDICT,
                        ResultIdentificator.AUTOISO_RL2L3_RISO,
                        ResultIdentificator.AUTOISO_RL2L3_UISO,
                        ResultIdentificator.AUTOISO_RL2L3_RA,
                        ResultIdentificator.AUTOISO_RL2L3_UN,
                        ResultIdentificator.AUTOISO_RL2L3_RISO_t1,
                        ResultIdentificator.AUTOISO_RL2L3_RISO_t2,
                        ResultIdentificator.AUTOISO_RL2L3_RISO_t3,
                        ResultIdentificator.AUTOISO_RL2L3_AB1,
                        ResultIdentificator.AUTOISO_RL2L3_AB2,
                        ResultIdentificator.AUTOISO_RL2L3_PI,
                        ResultIdentificator.AUTOISO_RL2L3_DAR,
                        ResultIdentificator.AUTOISO_RL2L3_IISO,
                        ResultIdentificator.AUTOISO_RL2L3_CISO,
                        ResultIdentificator.AUTOISO_RL2L3_LISO,
                        ResultIdentificator.AUTOISO_RL2L3_TISO,
                        ResultIdentificator.AUTOISO_RL2L3_TPISO,
                        ResultIdentificator.AUTOISO_RL2L3_UNISO,
                        ResultIdentificator.AUTOISO_RL2L3_TMEAS,
                        ResultIdentificator.AUTOISO_RL2L3_NOISE,
                        ResultIdentificator.AUTOISO_RL2L3_LIMITI,
                        ResultIdentificator.AUTOISO_RL2L3_HILE,
                        ResultIdentificator.AUTOISO_RL2L3_ACDC,
                        ResultIdentificator.AUTOISO_RL2L3_CAPACITY,
                        ResultIdentificator.AUTOISO_RL2L3_LENGTH,
                        ResultIdentificator.AUTOISO_RL2L3_RX,

                        suportLength);
                        // Capacity entry for the four-wire record, under the same rule.
                        if (!suportLength)
                        {
                            tempResult = new Result();
                            tempResult.Identificator = ResultIdentificator.RISO_CAPACITY;
                            // Formatted from Auto_4Wire.Capacity.
                            buffer = Format(MIC.MIC10k1.Ranges.CxRanges, data.Auto_4Wire.Capacity);
                            if (buffer.Value == "UFL")
                            {
                                tempResult.Value = "---";
                            }
                            else
                            {
                                // Value and unit separated by a space.
                                tempResult.Value = buffer.Value + " " + buffer.Unit;
                            }
                            resultset.Results.Add(tempResult);
                        }
                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.RISO_CABLE;
                        // Four-wire label.
                        tempResult.Value = "4-wire AUTO-ISO®";
                        resultset.Results.Add(tempResult);

                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.RISO_TIME;
                        date = new DateTime(1970, 1, 1, 0, 0, 0);
                        // Seconds from Auto_4Wire.TimeStamp. For example, 3600 gives 01:00:00 on 1
                        // January 1970.
                        date = date.AddSeconds(Convert.ToDouble(data.Auto_4Wire.TimeStamp));
                        tempResult.Value = date.ToString();
                        resultset.Results.Add(tempResult);

                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.GT_FLAG;
                        // GT_flag of the four-wire structure; anything but Voltage becomes I.
                        if (data.Auto_4Wire.GT_flag == MIC.MIC10k1.GT_FLAG.Voltage)
                        {
                            tempResult.Value = "U";
                        }
                        else
                        {
                            tempResult.Value = "I";
                        }
                        resultset.Results.Add(tempResult);
                    }
                    // End of the four-wire branch.
                    break;
                // Ten-point wire layout from data.Auto_5Wire. The calls run in the order NPE, L1N,
                // L1PE, L1L2, L2N, L2PE, L1L3, L2L3, L3N, L3PE. Points are grouped around each
                // phase rather than by type as in the four-wire branch, so entries for this layout
                // follow that sequence.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_5Wire:
                    {
                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.AUTOISO;
                        tempResult.Value = ResultIdentificator.function.ToString();
                        // Header entry.
                        resultset.Results.Add(tempResult);

                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.RISO_LIMIT;
                        // Limit text from the five-wire structure.
                        tempResult.Value = data.Auto_5Wire.Limit ? "YES" : "NO";
                        resultset.Results.Add(tempResult);

                        // NPE comes first, as in the three-wire layout, with the same RNPE
                        // identifiers.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.NPE, resultset, data.Auto_5Wire.absorption_flag,
                        data.Auto_5Wire.Un,
                        data.Auto_5Wire.RA,
                        data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RNPE_VERDICT,
                        ResultIdentificator.AUTOISO_RNPE_RISO,
                        ResultIdentificator.AUTOISO_RNPE_UISO,
                        ResultIdentificator.AUTOISO_RNPE_RA,
                        ResultIdentificator.AUTOISO_RNPE_UN,
                        ResultIdentificator.AUTOISO_RNPE_RISO_t1,
                        ResultIdentificator.AUTOISO_RNPE_RISO_t2,
                        ResultIdentificator.AUTOISO_RNPE_RISO_t3,
                        ResultIdentificator.AUTOISO_RNPE_AB1,
                        ResultIdentificator.AUTOISO_RNPE_AB2,
                        ResultIdentificator.AUTOISO_RNPE_PI,
                        ResultIdentificator.AUTOISO_RNPE_DAR,
                        ResultIdentificator.AUTOISO_RNPE_IISO,
                        ResultIdentificator.AUTOISO_RNPE_CISO,
                        ResultIdentificator.AUTOISO_RNPE_LISO,
                        ResultIdentificator.AUTOISO_RNPE_TISO,
                        ResultIdentificator.AUTOISO_RNPE_TPISO,
                        ResultIdentificator.AUTOISO_RNPE_UNISO,
                        ResultIdentificator.AUTOISO_RNPE_TMEAS,
                        ResultIdentificator.AUTOISO_RNPE_NOISE,
                        ResultIdentificator.AUTOISO_RNPE_LIMITI,
                        ResultIdentificator.AUTOISO_RNPE_HILE,
                        ResultIdentificator.AUTOISO_RNPE_ACDC,
                        ResultIdentificator.AUTOISO_RNPE_CAPACITY,
                        ResultIdentificator.AUTOISO_RNPE_LENGTH,
                        ResultIdentificator.AUTOISO_RNPE_RX,
                        suportLength);

                        // L1N, sharing the RL1N family with the three- and four-wire layouts.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L1N, resultset, data.Auto_5Wire.absorption_flag,
                        data.Auto_5Wire.Un,
                        data.Auto_5Wire.RA,
                        data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL1N_VERDICT,
                        ResultIdentificator.AUTOISO_RL1N_RISO,
                        ResultIdentificator.AUTOISO_RL1N_UISO,
                        ResultIdentificator.AUTOISO_RL1N_RA,
                        ResultIdentificator.AUTOISO_RL1N_UN,
                        ResultIdentificator.AUTOISO_RL1N_RISO_t1,
                        ResultIdentificator.AUTOISO_RL1N_RISO_t2,
                        ResultIdentificator.AUTOISO_RL1N_RISO_t3,
                        ResultIdentificator.AUTOISO_RL1N_AB1,
                        ResultIdentificator.AUTOISO_RL1N_AB2,
                        ResultIdentificator.AUTOISO_RL1N_PI,
                        ResultIdentificator.AUTOISO_RL1N_DAR,
                        ResultIdentificator.AUTOISO_RL1N_IISO,
                        ResultIdentificator.AUTOISO_RL1N_CISO,
                        ResultIdentificator.AUTOISO_RL1N_LISO,
                        ResultIdentificator.AUTOISO_RL1N_TISO,
                        ResultIdentificator.AUTOISO_RL1N_TPISO,
                        ResultIdentificator.AUTOISO_RL1N_UNISO,
                        ResultIdentificator.AUTOISO_RL1N_TMEAS,
                        ResultIdentificator.AUTOISO_RL1N_NOISE,
                        ResultIdentificator.AUTOISO_RL1N_LIMITI,
                        ResultIdentificator.AUTOISO_RL1N_HILE,
                        ResultIdentificator.AUTOISO_RL1N_ACDC,
                        ResultIdentificator.AUTOISO_RL1N_CAPACITY,
                        ResultIdentificator.AUTOISO_RL1N_LENGTH,
                        ResultIdentificator.AUTOISO_RL1N_RX,
                        suportLength);
                        // L1PE, sharing the RL1PE family with the three-wire layout.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L1PE, resultset, data.Auto_5Wire.absorption_flag,
                        data.Auto_5Wire.Un,
                        data.Auto_5Wire.RA,
                        data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL1PE_VERDICT,
                        ResultIdentificator.AUTOISO_RL1PE_RISO,
                        ResultIdentificator.AUTOISO_RL1PE_UISO,
                        ResultIdentificator.AUTOISO_RL1PE_RA,
                        ResultIdentificator.AUTOISO_RL1PE_UN,
                        ResultIdentificator.AUTOISO_RL1PE_RISO_t1,
                        ResultIdentificator.AUTOISO_RL1PE_RISO_t2,
                        ResultIdentificator.AUTOISO_RL1PE_RISO_t3,
                        ResultIdentificator.AUTOISO_RL1PE_AB1,
                        ResultIdentificator.AUTOISO_RL1PE_AB2,
                        ResultIdentificator.AUTOISO_RL1PE_PI,
                        ResultIdentificator.AUTOISO_RL1PE_DAR,
                        ResultIdentificator.AUTOISO_RL1PE_IISO,
                        ResultIdentificator.AUTOISO_RL1PE_CISO,
                        ResultIdentificator.AUTOISO_RL1PE_LISO,
                        ResultIdentificator.AUTOISO_RL1PE_TISO,
                        ResultIdentificator.AUTOISO_RL1PE_TPISO,
                        ResultIdentificator.AUTOISO_RL1PE_UNISO,
                        ResultIdentificator.AUTOISO_RL1PE_TMEAS,
                        ResultIdentificator.AUTOISO_RL1PE_NOISE,
                        ResultIdentificator.AUTOISO_RL1PE_LIMITI,
                        ResultIdentificator.AUTOISO_RL1PE_HILE,
                        ResultIdentificator.AUTOISO_RL1PE_ACDC,
                        ResultIdentificator.AUTOISO_RL1PE_CAPACITY,
                        ResultIdentificator.AUTOISO_RL1PE_LENGTH,
                        ResultIdentificator.AUTOISO_RL1PE_RX,
                        suportLength);
                        // L1L2 runs here, between the L1 and L2 groups, not after all points to N
                        // as in the four-wire branch.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L1L2, resultset, data.Auto_5Wire.absorption_flag,
                        data.Auto_5Wire.Un,
                        data.Auto_5Wire.RA,
                        data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL1L2_VERDICT,
                        ResultIdentificator.AUTOISO_RL1L2_RISO,
                        ResultIdentificator.AUTOISO_RL1L2_UISO,
                        ResultIdentificator.AUTOISO_RL1L2_RA,
                        ResultIdentificator.AUTOISO_RL1L2_UN,
                        ResultIdentificator.AUTOISO_RL1L2_RISO_t1,
                        ResultIdentificator.AUTOISO_RL1L2_RISO_t2,
                        ResultIdentificator.AUTOISO_RL1L2_RISO_t3,
                        ResultIdentificator.AUTOISO_RL1L2_AB1,
                        ResultIdentificator.AUTOISO_RL1L2_AB2,
                        ResultIdentificator.AUTOISO_RL1L2_PI,
                        ResultIdentificator.AUTOISO_RL1L2_DAR,
                        ResultIdentificator.AUTOISO_RL1L2_IISO,
                        ResultIdentificator.AUTOISO_RL1L2_CISO,
                        ResultIdentificator.AUTOISO_RL1L2_LISO,
                        ResultIdentificator.AUTOISO_RL1L2_TISO,
                        ResultIdentificator.AUTOISO_RL1L2_TPISO,
                        ResultIdentificator.AUTOISO_RL1L2_UNISO,
                        ResultIdentificator.AUTOISO_RL1L2_TMEAS,
                        ResultIdentificator.AUTOISO_RL1L2_NOISE,
                        ResultIdentificator.AUTOISO_RL1L2_LIMITI,
                        ResultIdentificator.AUTOISO_RL1L2_HILE,
                        ResultIdentificator.AUTOISO_RL1L2_ACDC,
                        ResultIdentificator.AUTOISO_RL1L2_CAPACITY,
                        ResultIdentificator.AUTOISO_RL1L2_LENGTH,
                        ResultIdentificator.AUTOISO_RL1L2_RX,
                        suportLength);
                        // L2N point.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L2N, resultset, data.Auto_5Wire.absorption_flag,
                        data.Auto_5Wire.Un,
                        data.Auto_5Wire.RA,
                        data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL2N_VERDICT,
                        ResultIdentificator.AUTOISO_RL2N_RISO,
                        ResultIdentificator.AUTOISO_RL2N_UISO,
                        ResultIdentificator.AUTOISO_RL2N_RA,
                        ResultIdentificator.AUTOISO_RL2N_UN,
                        ResultIdentificator.AUTOISO_RL2N_RISO_t1,
                        ResultIdentificator.AUTOISO_RL2N_RISO_t2,
                        ResultIdentificator.AUTOISO_RL2N_RISO_t3,
                        ResultIdentificator.AUTOISO_RL2N_AB1,
                        ResultIdentificator.AUTOISO_RL2N_AB2,
                        ResultIdentificator.AUTOISO_RL2N_PI,
                        ResultIdentificator.AUTOISO_RL2N_DAR,
                        ResultIdentificator.AUTOISO_RL2N_IISO,
                        ResultIdentificator.AUTOISO_RL2N_CISO,
                        ResultIdentificator.AUTOISO_RL2N_LISO,
                        ResultIdentificator.AUTOISO_RL2N_TISO,
                        ResultIdentificator.AUTOISO_RL2N_TPISO,
                        ResultIdentificator.AUTOISO_RL2N_UNISO,
                        ResultIdentificator.AUTOISO_RL2N_TMEAS,
                        ResultIdentificator.AUTOISO_RL2N_NOISE,
                        ResultIdentificator.AUTOISO_RL2N_LIMITI,
                        ResultIdentificator.AUTOISO_RL2N_HILE,
                        ResultIdentificator.AUTOISO_RL2N_ACDC,
                        ResultIdentificator.AUTOISO_RL2N_CAPACITY,
                        ResultIdentificator.AUTOISO_RL2N_LENGTH,
                        ResultIdentificator.AUTOISO_RL2N_RX,
                        suportLength);
                        // L2PE, a point found only in this layout. It uses the RL2PE family.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L2PE, resultset, data.Auto_5Wire.absorption_flag,
                        data.Auto_5Wire.Un,
                        data.Auto_5Wire.RA,
                        data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL2PE_VERDICT,
                        ResultIdentificator.AUTOISO_RL2PE_RISO,
                        ResultIdentificator.AUTOISO_RL2PE_UISO,
                        ResultIdentificator.AUTOISO_RL2PE_RA,
                        ResultIdentificator.AUTOISO_RL2PE_UN,
                        ResultIdentificator.AUTOISO_RL2PE_RISO_t1,
                        ResultIdentificator.AUTOISO_RL2PE_RISO_t2,
                        ResultIdentificator.AUTOISO_RL2PE_RISO_t3,
                        ResultIdentificator.AUTOISO_RL2PE_AB1,
                        ResultIdentificator.AUTOISO_RL2PE_AB2,
                        ResultIdentificator.AUTOISO_RL2PE_PI,
                        ResultIdentificator.AUTOISO_RL2PE_DAR,
                        ResultIdentificator.AUTOISO_RL2PE_IISO,
                        ResultIdentificator.AUTOISO_RL2PE_CISO,
                        ResultIdentificator.AUTOISO_RL2PE_LISO,
                        ResultIdentificator.AUTOISO_RL2PE_TISO,
                        ResultIdentificator.AUTOISO_RL2PE_TPISO,
                        ResultIdentificator.AUTOISO_RL2PE_UNISO,
                        ResultIdentificator.AUTOISO_RL2PE_TMEAS,
                        ResultIdentificator.AUTOISO_RL2PE_NOISE,
                        ResultIdentificator.AUTOISO_RL2PE_LIMITI,
                        ResultIdentificator.AUTOISO_RL2PE_HILE,
                        ResultIdentificator.AUTOISO_RL2PE_ACDC,
                        ResultIdentificator.AUTOISO_RL2PE_CAPACITY,
                        ResultIdentificator.AUTOISO_RL2PE_LENGTH,
                        ResultIdentificator.AUTOISO_RL2PE_RX,
                        suportLength);
                        // L1L3 pair, placed after the L2 group.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L1L3, resultset, data.Auto_5Wire.absorption_flag,
                        data.Auto_5Wire.Un,
                        data.Auto_5Wire.RA,
                        data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL1L3_VERDICT,
                        ResultIdentificator.AUTOISO_RL1L3_RISO,
                        ResultIdentificator.AUTOISO_RL1L3_UISO,
                        ResultIdentificator.AUTOISO_RL1L3_RA,
                        ResultIdentificator.AUTOISO_RL1L3_UN,
                        ResultIdentificator.AUTOISO_RL1L3_RISO_t1,
                        ResultIdentificator.AUTOISO_RL1L3_RISO_t2,
                        ResultIdentificator.AUTOISO_RL1L3_RISO_t3,
                        ResultIdentificator.AUTOISO_RL1L3_AB1,
                        ResultIdentificator.AUTOISO_RL1L3_AB2,
                        ResultIdentificator.AUTOISO_RL1L3_PI,
                        ResultIdentificator.AUTOISO_RL1L3_DAR,
                        ResultIdentificator.AUTOISO_RL1L3_IISO,
                        ResultIdentificator.AUTOISO_RL1L3_CISO,
                        ResultIdentificator.AUTOISO_RL1L3_LISO,
                        ResultIdentificator.AUTOISO_RL1L3_TISO,
                        ResultIdentificator.AUTOISO_RL1L3_TPISO,
                        ResultIdentificator.AUTOISO_RL1L3_UNISO,
                        ResultIdentificator.AUTOISO_RL1L3_TMEAS,
                        ResultIdentificator.AUTOISO_RL1L3_NOISE,
                        ResultIdentificator.AUTOISO_RL1L3_LIMITI,
                        ResultIdentificator.AUTOISO_RL1L3_HILE,
                        ResultIdentificator.AUTOISO_RL1L3_ACDC,
                        ResultIdentificator.AUTOISO_RL1L3_CAPACITY,
                        ResultIdentificator.AUTOISO_RL1L3_LENGTH,
                        ResultIdentificator.AUTOISO_RL1L3_RX,
                        suportLength);
                        // L2L3 pair, immediately after L1L3.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L2L3, resultset, data.Auto_5Wire.absorption_flag,
                        data.Auto_5Wire.Un,
                        data.Auto_5Wire.RA,
                        data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL2L3_VERDICT,
                        ResultIdentificator.AUTOISO_RL2L3_RISO,
                        ResultIdentificator.AUTOISO_RL2L3_UISO,
                        ResultIdentificator.AUTOISO_RL2L3_RA,
                        ResultIdentificator.AUTOISO_RL2L3_UN,
                        ResultIdentificator.AUTOISO_RL2L3_RISO_t1,
                        ResultIdentificator.AUTOISO_RL2L3_RISO_t2,
                        ResultIdentificator.AUTOISO_RL2L3_RISO_t3,
                        ResultIdentificator.AUTOISO_RL2L3_AB1,
                        ResultIdentificator.AUTOISO_RL2L3_AB2,
                        ResultIdentificator.AUTOISO_RL2L3_PI,
                        ResultIdentificator.AUTOISO_RL2L3_DAR,
                        ResultIdentificator.AUTOISO_RL2L3_IISO,
                        ResultIdentificator.AUTOISO_RL2L3_CISO,
                        ResultIdentificator.AUTOISO_RL2L3_LISO,
                        ResultIdentificator.AUTOISO_RL2L3_TISO,
                        ResultIdentificator.AUTOISO_RL2L3_TPISO,
                        ResultIdentificator.AUTOISO_RL2L3_UNISO,
                        ResultIdentificator.AUTOISO_RL2L3_TMEAS,
                        ResultIdentificator.AUTOISO_RL2L3_NOISE,
                        ResultIdentificator.AUTOISO_RL2L3_LIMITI,
                        ResultIdentificator.AUTOISO_RL2L3_HILE,
                        ResultIdentificator.AUTOISO_RL2L3_ACDC,
                        ResultIdentificator.AUTOISO_RL2L3_CAPACITY,
                        ResultIdentificator.AUTOISO_RL2L3_LENGTH,
                        ResultIdentificator.AUTOISO_RL2L3_RX,
                        suportLength);
                        // L3N point.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L3N, resultset, data.Auto_5Wire.absorption_flag,
                        data.Auto_5Wire.Un,
                        data.Auto_5Wire.RA,
                        data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL3N_VERDICT,
                        ResultIdentificator.AUTOISO_RL3N_RISO,
                        ResultIdentificator.AUTOISO_RL3N_UISO,
                        ResultIdentificator.AUTOISO_RL3N_RA,
                        ResultIdentificator.AUTOISO_RL3N_UN,
                        ResultIdentificator.AUTOISO_RL3N_RISO_t1,
                        ResultIdentificator.AUTOISO_RL3N_RISO_t2,
                        ResultIdentificator.AUTOISO_RL3N_RISO_t3,
                        ResultIdentificator.AUTOISO_RL3N_AB1,
                        ResultIdentificator.AUTOISO_RL3N_AB2,
                        ResultIdentificator.AUTOISO_RL3N_PI,
                        ResultIdentificator.AUTOISO_RL3N_DAR,
                        ResultIdentificator.AUTOISO_RL3N_IISO,
                        ResultIdentificator.AUTOISO_RL3N_CISO,
                        ResultIdentificator.AUTOISO_RL3N_LISO,
                        ResultIdentificator.AUTOISO_RL3N_TISO,
                        ResultIdentificator.AUTOISO_RL3N_TPISO,
                        ResultIdentificator.AUTOISO_RL3N_UNISO,
                        ResultIdentificator.AUTOISO_RL3N_TMEAS,
                        ResultIdentificator.AUTOISO_RL3N_NOISE,
                        ResultIdentificator.AUTOISO_RL3N_LIMITI,
                        ResultIdentificator.AUTOISO_RL3N_HILE,
                        ResultIdentificator.AUTOISO_RL3N_ACDC,
                        ResultIdentificator.AUTOISO_RL3N_CAPACITY,
                        ResultIdentificator.AUTOISO_RL3N_LENGTH,
                        ResultIdentificator.AUTOISO_RL3N_RX,
                        suportLength);
                        // L3PE, the tenth and last point, using the RL3PE family that only this
                        // layout uses.
                        resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L3PE, resultset, data.Auto_5Wire.absorption_flag,
                        data.Auto_5Wire.Un,
                        data.Auto_5Wire.RA,
                        data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL3PE_VERDICT,
                        ResultIdentificator.AUTOISO_RL3PE_RISO,
                        ResultIdentificator.AUTOISO_RL3PE_UISO,
                        ResultIdentificator.AUTOISO_RL3PE_RA,
                        ResultIdentificator.AUTOISO_RL3PE_UN,
                        ResultIdentificator.AUTOISO_RL3PE_RISO_t1,
                        ResultIdentificator.AUTOISO_RL3PE_RISO_t2,
                        ResultIdentificator.AUTOISO_RL3PE_RISO_t3,
                        ResultIdentificator.AUTOISO_RL3PE_AB1,
                        ResultIdentificator.AUTOISO_RL3PE_AB2,
                        ResultIdentificator.AUTOISO_RL3PE_PI,
                        ResultIdentificator.AUTOISO_RL3PE_DAR,
                        ResultIdentificator.AUTOISO_RL3PE_IISO,
                        ResultIdentificator.AUTOISO_RL3PE_CISO,
                        ResultIdentificator.AUTOISO_RL3PE_LISO,
                        ResultIdentificator.AUTOISO_RL3PE_TISO,
                        ResultIdentificator.AUTOISO_RL3PE_TPISO,
                        ResultIdentificator.AUTOISO_RL3PE_UNISO,
                        ResultIdentificator.AUTOISO_RL3PE_TMEAS,
                        ResultIdentificator.AUTOISO_RL3PE_NOISE,
                        ResultIdentificator.AUTOISO_RL3PE_LIMITI,
                        ResultIdentificator.AUTOISO_RL3PE_HILE,
                        ResultIdentificator.AUTOISO_RL3PE_ACDC,
                        ResultIdentificator.AUTOISO_RL3PE_CAPACITY,
                        ResultIdentificator.AUTOISO_RL3PE_LENGTH,
                        ResultIdentificator.AUTOISO_RL3PE_RX,
                        suportLength);
                        // Capacity for the five-wire record, only when length support is off.
                        if (!suportLength)
                        {
                            tempResult = new Result();
                            tempResult.Identificator = ResultIdentificator.RISO_CAPACITY;
                            // Formatted from Auto_5Wire.Capacity with CxRanges.
                            buffer = Format(MIC.MIC10k1.Ranges.CxRanges, data.Auto_5Wire.Capacity);
                            if (buffer.Value == "UFL")
                            {
                                tempResult.Value = "---";
                            }
                            else
                            {
                                // Value, space, unit.
                                tempResult.Value = buffer.Value + " " + buffer.Unit;
                            }
                            resultset.Results.Add(tempResult);
                        }
                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.RISO_CABLE;
                        // Five-wire label.
                        tempResult.Value = "5-wire AUTO-ISO®";
                        resultset.Results.Add(tempResult);

                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.RISO_TIME;
                        date = new DateTime(1970, 1, 1, 0, 0, 0);
                        // Seconds from Auto_5Wire.TimeStamp, added to the fixed base date.
                        date = date.AddSeconds(Convert.ToDouble(data.Auto_5Wire.TimeStamp));
                        tempResult.Value = date.ToString();
                        resultset.Results.Add(tempResult);

                        tempResult = new Result();
                        tempResult.Identificator = ResultIdentificator.GT_FLAG;
                        // Source flag from Auto_5Wire.GT_flag.
                        if (data.Auto_5Wire.GT_flag == MIC.MIC10k1.GT_FLAG.Voltage)
                        {
                            tempResult.Value = "U";
                        }
                        else
                        {
                            tempResult.Value = "I";
                        }
                        resultset.Results.Add(tempResult);
                    }
                    // End of the last case; control drops to the return.
                    break;
            }
            // Returns the set from the last point call, or the original set if no case matched.
            return resultset;
        }
    }
}
