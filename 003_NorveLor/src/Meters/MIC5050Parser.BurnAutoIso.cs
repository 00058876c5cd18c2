/*
 * Turns one decoded BURN_RISO record into display results for six AutoISO measurement layouts,
 * three cable and three wire variants, chosen by the record's Typ_riso value. Each branch reads
 * only its own sub-structure. It first appends a fixed header, the function text and a YES/NO
 * limit entry. It then hands every measured conductor pair to Generate_BURN_DD, together with the
 * layout-wide absorption flag, Un, RA and Limit, a block of 23 pair-specific identifiers, a group
 * identifier and one of the record's B flags. Each branch ends with a formatted capacity, a layout
 * label and a timestamp, and the threaded ResultSet is returned.
 */
using System;
using System.Net.NetworkInformation;
using NorveLor;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using NorveLor.Meters.MIC.MIC10k1;

namespace NorveLor.Meters
{
    partial class MIC5050Parser
    {
        /// <summary>
        /// Only the sub-structure that matches data.Typ_riso is read; the other Auto_
        /// sub-structures are not touched. There is no default section, so a Typ_riso value that
        /// matches none of the six cases adds nothing and returns the incoming resultset reference
        /// unchanged. For a matched case the number of entries depends on the layout: 3Cable has
        /// three pair blocks, 4Cable four, 5Cable five, 3Wire three, 4Wire six and 5Wire ten. Each
        /// case also adds two header entries and three trailer entries around those blocks.
        /// </summary>
        private ResultSet Generate_Burn_AutoIso(BURN_RISO data, ResultSet resultset)
        {
            // One local serves all six cases because switch sections share a single scope. Each
            // case assigns it from Format immediately before its only read, so no stale value is
            // used. Moving the declaration into a case would need braces around that section to
            // avoid a duplicate-name error.
            NumericResultFormat converted;
            // Typ_riso decides both which sub-structure is read (Auto_3Cable, Auto_4Wire and so
            // on) and which identifier sets are written. The B flags are read from data itself,
            // not from the sub-structure, so the same flag field can serve different pairs in
            // different layouts. For example, B0 goes with L1G in the cable layouts and with NPE
            // in the wire layouts.
            switch (data.Typ_riso)
            {
                // Three-cable layout with pairs L1G, L2G and L3G, taking flags B0, B1 and B2 in
                // that order. The 4-cable and 5-cable cases repeat these three calls with the same
                // identifiers and flags, and only the source sub-structure changes.
                case TYPE_RISO.AutoISO_5000_3Cable:
                    // This header value is the text form of ResultIdentificator.function and is
                    // identical in all six cases. Readers of the results can only tell the layouts
                    // apart through the BURNRISO_CABLE label added near the end of each branch.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO, Value = ResultIdentificator.function.ToString() });
                    // Limit is written here once as YES or NO text. The same bool is also passed
                    // to every Generate_BURN_DD call in this branch, so the header entry and every
                    // pair block are based on the same flag value.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNRISO_LIMIT, Value = data.Auto_3Cable.Limit ? "YES" : "NO" });
                    // First pair block. The 23 identifiers are positional and must stay in this
                    // order: VERDICT, RISO, UISO, RA, UN, Rt1ISO, Rt2ISO, Rt3ISO, AB1, AB2, PI,
                    // DAR, IISO, CISO, LISO, TISO, TPISO, UNISO, TMEAS, NOISE, LIMITI, HILE, ACDC,
                    // and then the group identifier. Swapping two would attach values to the wrong
                    // identifier, and no compiler error would result while the parameter types
                    // still match. The trailing float.NaN and true are the same constants in every
                    // call in this method.
                    resultset = Generate_BURN_DD(data.Auto_3Cable.L1G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit,
                    ResultIdentificator.BURNAUTOISO_RL1G_VERDICT, ResultIdentificator.BURNAUTOISO_RL1G_RISO, ResultIdentificator.BURNAUTOISO_RL1G_UISO, ResultIdentificator.BURNAUTOISO_RL1G_RA,
                    ResultIdentificator.BURNAUTOISO_RL1G_UN, ResultIdentificator.BURNAUTOISO_RL1G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1G_AB1,
                    ResultIdentificator.BURNAUTOISO_RL1G_AB2, ResultIdentificator.BURNAUTOISO_RL1G_PI, ResultIdentificator.BURNAUTOISO_RL1G_DAR, ResultIdentificator.BURNAUTOISO_RL1G_IISO,
                    ResultIdentificator.BURNAUTOISO_RL1G_CISO, ResultIdentificator.BURNAUTOISO_RL1G_LISO, ResultIdentificator.BURNAUTOISO_RL1G_TISO, ResultIdentificator.BURNAUTOISO_RL1G_TPISO, ResultIdentificator.BURNAUTOISO_RL1G_UNISO,
                    ResultIdentificator.BURNAUTOISO_RL1G_TMEAS, ResultIdentificator.BURNAUTOISO_RL1G_NOISE, ResultIdentificator.BURNAUTOISO_RL1G_LIMITI, ResultIdentificator.BURNAUTOISO_RL1G_HILE, ResultIdentificator.BURNAUTOISO_RL1G_ACDC,
                    ResultIdentificator.BURNAUTOISO_L1G, data.B0, float.NaN, true);

                    // Second cable pair, L2G, paired with flag B1. Assigning the return value back
                    // to resultset matters. The following helper calls and the closing Add calls
                    // all work on whatever instance Generate_BURN_DD hands back, so dropping the
                    // assignment could lose entries if a new set is returned.
                    resultset = Generate_BURN_DD(data.Auto_3Cable.L2G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit,
                    ResultIdentificator.BURNAUTOISO_RL2G_VERDICT, ResultIdentificator.BURNAUTOISO_RL2G_RISO, ResultIdentificator.BURNAUTOISO_RL2G_UISO, ResultIdentificator.BURNAUTOISO_RL2G_RA, ResultIdentificator.BURNAUTOISO_RL2G_UN, ResultIdentificator.BURNAUTOISO_RL2G_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RL2G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2G_AB1, ResultIdentificator.BURNAUTOISO_RL2G_AB2, ResultIdentificator.BURNAUTOISO_RL2G_PI, ResultIdentificator.BURNAUTOISO_RL2G_DAR,
                    ResultIdentificator.BURNAUTOISO_RL2G_IISO, ResultIdentificator.BURNAUTOISO_RL2G_CISO, ResultIdentificator.BURNAUTOISO_RL2G_LISO, ResultIdentificator.BURNAUTOISO_RL2G_TISO, ResultIdentificator.BURNAUTOISO_RL2G_TPISO,
                    ResultIdentificator.BURNAUTOISO_RL2G_UNISO, ResultIdentificator.BURNAUTOISO_RL2G_TMEAS, ResultIdentificator.BURNAUTOISO_RL2G_NOISE, ResultIdentificator.BURNAUTOISO_RL2G_LIMITI, ResultIdentificator.BURNAUTOISO_RL2G_HILE, ResultIdentificator.BURNAUTOISO_RL2G_ACDC,
                    ResultIdentificator.BURNAUTOISO_L2G, data.B1, float.NaN, true);

                    // Third cable pair, L3G, with flag B2. In the 3-cable layout this is the last
                    // pair block, so exactly three per-pair groups (L1G, L2G, L3G) come before the
                    // capacity entry.
                    resultset = Generate_BURN_DD(data.Auto_3Cable.L3G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit,
                    ResultIdentificator.BURNAUTOISO_RL3G_VERDICT, ResultIdentificator.BURNAUTOISO_RL3G_RISO, ResultIdentificator.BURNAUTOISO_RL3G_UISO, ResultIdentificator.BURNAUTOISO_RL3G_RA, ResultIdentificator.BURNAUTOISO_RL3G_UN, ResultIdentificator.BURNAUTOISO_RL3G_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RL3G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3G_AB1, ResultIdentificator.BURNAUTOISO_RL3G_AB2, ResultIdentificator.BURNAUTOISO_RL3G_PI, ResultIdentificator.BURNAUTOISO_RL3G_DAR,
                    ResultIdentificator.BURNAUTOISO_RL3G_IISO, ResultIdentificator.BURNAUTOISO_RL3G_CISO, ResultIdentificator.BURNAUTOISO_RL3G_LISO, ResultIdentificator.BURNAUTOISO_RL3G_TISO, ResultIdentificator.BURNAUTOISO_RL3G_TPISO,
                    ResultIdentificator.BURNAUTOISO_RL3G_UNISO, ResultIdentificator.BURNAUTOISO_RL3G_TMEAS, ResultIdentificator.BURNAUTOISO_RL3G_NOISE, ResultIdentificator.BURNAUTOISO_RL3G_LIMITI, ResultIdentificator.BURNAUTOISO_RL3G_HILE, ResultIdentificator.BURNAUTOISO_RL3G_ACDC,
                    ResultIdentificator.BURNAUTOISO_L3G, data.B2, float.NaN, true);

                    // Capacity is scaled through the CxRanges table by Format, which returns a
                    // value string and a unit string in a NumericResultFormat. All six cases use
                    // the same table, so a change to the capacity range handling applies to every
                    // layout at once.
                    converted = Format(Ranges.CxRanges, data.Auto_3Cable.Capacity);
                    // The UFL text from Format is shown as three dashes with no unit. Any other
                    // value is joined as the value, one space and then the unit; for example,
                    // Value 12.5 with Unit nF gives "12.5 nF". The comparison is exact and
                    // case-sensitive, so only the literal UFL is replaced.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY, Value = converted.Value == "UFL" ? "---" : converted.Value + " " + converted.Unit });
                    // Fixed label identifying the 3-cable layout. The header entry written at the
                    // start of the branch is the same for every layout, so this label is what
                    // tells the layouts apart. Any code that compares against it must use the
                    // exact literal, including the ® sign.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNRISO_CABLE, Value = "3-cable AUTO-ISO®" });
                    // TimeStamp is read as whole seconds counted from the DateTime built here and
                    // is converted to double because AddSeconds takes a double. For example, 86400
                    // yields midnight one day after that start. The DateTime has Kind Unspecified
                    // and no time-zone shift is applied. ToString uses the current culture, so the
                    // text layout depends on the machine's locale. AddSeconds throws
                    // ArgumentOutOfRangeException if the result falls outside DateTime's range.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO_TIME, Value = (new DateTime(1970, 1, 1, 0, 0, 0)).AddSeconds(Convert.ToDouble(data.Auto_3Cable.TimeStamp)).ToString() });
                    // Ends the 3-cable branch. C# does not allow fall-through between non-empty
                    // case sections, so every case closes with its own break.
                    break;
                // Four-cable layout. It has the three phase-to-G pairs of the 3-cable case plus NG
                // with flag B3, and all values are read from Auto_4Cable.
                case TYPE_RISO.AutoISO_5000_4Cable:
                    // This header line is repeated verbatim in each case, so a change to it has to
                    // be made in all six branches to keep the layouts consistent.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO, Value = ResultIdentificator.function.ToString() });
                    // Limit is taken from Auto_4Cable because this branch reads only its own
                    // sub-structure. The same value is then reused by all four pair calls below.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNRISO_LIMIT, Value = data.Auto_4Cable.Limit ? "YES" : "NO" });
                    // L1G block with flag B0. Its identifiers match the 3-cable L1G call, so
                    // results carry the same RL1G entries whichever cable layout was measured.
                    resultset = Generate_BURN_DD(data.Auto_4Cable.L1G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
                    ResultIdentificator.BURNAUTOISO_RL1G_VERDICT, ResultIdentificator.BURNAUTOISO_RL1G_RISO, ResultIdentificator.BURNAUTOISO_RL1G_UISO, ResultIdentificator.BURNAUTOISO_RL1G_RA,
                    ResultIdentificator.BURNAUTOISO_RL1G_UN, ResultIdentificator.BURNAUTOISO_RL1G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1G_AB1,
                    ResultIdentificator.BURNAUTOISO_RL1G_AB2, ResultIdentificator.BURNAUTOISO_RL1G_PI, ResultIdentificator.BURNAUTOISO_RL1G_DAR, ResultIdentificator.BURNAUTOISO_RL1G_IISO,
                    ResultIdentificator.BURNAUTOISO_RL1G_CISO, ResultIdentificator.BURNAUTOISO_RL1G_LISO, ResultIdentificator.BURNAUTOISO_RL1G_TISO, ResultIdentificator.BURNAUTOISO_RL1G_TPISO, ResultIdentificator.BURNAUTOISO_RL1G_UNISO,
                    ResultIdentificator.BURNAUTOISO_RL1G_TMEAS, ResultIdentificator.BURNAUTOISO_RL1G_NOISE, ResultIdentificator.BURNAUTOISO_RL1G_LIMITI, ResultIdentificator.BURNAUTOISO_RL1G_HILE, ResultIdentificator.BURNAUTOISO_RL1G_ACDC,
                    ResultIdentificator.BURNAUTOISO_L1G, data.B0, float.NaN, true);

                    // L2G with flag B1, using the same identifier set as in the 3-cable branch.
                    // Only the source structure, Auto_4Cable, differs.
                    resultset = Generate_BURN_DD(data.Auto_4Cable.L2G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
                    ResultIdentificator.BURNAUTOISO_RL2G_VERDICT, ResultIdentificator.BURNAUTOISO_RL2G_RISO, ResultIdentificator.BURNAUTOISO_RL2G_UISO, ResultIdentificator.BURNAUTOISO_RL2G_RA, ResultIdentificator.BURNAUTOISO_RL2G_UN, ResultIdentificator.BURNAUTOISO_RL2G_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RL2G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2G_AB1, ResultIdentificator.BURNAUTOISO_RL2G_AB2, ResultIdentificator.BURNAUTOISO_RL2G_PI, ResultIdentificator.BURNAUTOISO_RL2G_DAR,
                    ResultIdentificator.BURNAUTOISO_RL2G_IISO, ResultIdentificator.BURNAUTOISO_RL2G_CISO, ResultIdentificator.BURNAUTOISO_RL2G_LISO, ResultIdentificator.BURNAUTOISO_RL2G_TISO, ResultIdentificator.BURNAUTOISO_RL2G_TPISO,
                    ResultIdentificator.BURNAUTOISO_RL2G_UNISO, ResultIdentificator.BURNAUTOISO_RL2G_TMEAS, ResultIdentificator.BURNAUTOISO_RL2G_NOISE, ResultIdentificator.BURNAUTOISO_RL2G_LIMITI, ResultIdentificator.BURNAUTOISO_RL2G_HILE, ResultIdentificator.BURNAUTOISO_RL2G_ACDC,
                    ResultIdentificator.BURNAUTOISO_L2G, data.B1, float.NaN, true);

                    // L3G with flag B2. After this, the 4-cable layout continues with the NG pair,
                    // which the 3-cable layout does not have.
                    resultset = Generate_BURN_DD(data.Auto_4Cable.L3G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
                    ResultIdentificator.BURNAUTOISO_RL3G_VERDICT, ResultIdentificator.BURNAUTOISO_RL3G_RISO, ResultIdentificator.BURNAUTOISO_RL3G_UISO, ResultIdentificator.BURNAUTOISO_RL3G_RA, ResultIdentificator.BURNAUTOISO_RL3G_UN, ResultIdentificator.BURNAUTOISO_RL3G_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RL3G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3G_AB1, ResultIdentificator.BURNAUTOISO_RL3G_AB2, ResultIdentificator.BURNAUTOISO_RL3G_PI, ResultIdentificator.BURNAUTOISO_RL3G_DAR,
                    ResultIdentificator.BURNAUTOISO_RL3G_IISO, ResultIdentificator.BURNAUTOISO_RL3G_CISO, ResultIdentificator.BURNAUTOISO_RL3G_LISO, ResultIdentificator.BURNAUTOISO_RL3G_TISO, ResultIdentificator.BURNAUTOISO_RL3G_TPISO,
                    ResultIdentificator.BURNAUTOISO_RL3G_UNISO, ResultIdentificator.BURNAUTOISO_RL3G_TMEAS, ResultIdentificator.BURNAUTOISO_RL3G_NOISE, ResultIdentificator.BURNAUTOISO_RL3G_LIMITI, ResultIdentificator.BURNAUTOISO_RL3G_HILE, ResultIdentificator.BURNAUTOISO_RL3G_ACDC,
                    ResultIdentificator.BURNAUTOISO_L3G, data.B2, float.NaN, true);

                    // NG block with its own RNG identifier set, group BURNAUTOISO_NG and flag B3.
                    // B3 follows directly after the B0 to B2 used by the phase pairs, so in the
                    // cable layouts the flag index matches the call position.
                    resultset = Generate_BURN_DD(data.Auto_4Cable.NG, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
                    ResultIdentificator.BURNAUTOISO_RNG_VERDICT, ResultIdentificator.BURNAUTOISO_RNG_RISO, ResultIdentificator.BURNAUTOISO_RNG_UISO, ResultIdentificator.BURNAUTOISO_RNG_RA, ResultIdentificator.BURNAUTOISO_RNG_UN, ResultIdentificator.BURNAUTOISO_RNG_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RNG_Rt2ISO, ResultIdentificator.BURNAUTOISO_RNG_Rt3ISO, ResultIdentificator.BURNAUTOISO_RNG_AB1, ResultIdentificator.BURNAUTOISO_RNG_AB2, ResultIdentificator.BURNAUTOISO_RNG_PI, ResultIdentificator.BURNAUTOISO_RNG_DAR,
                    ResultIdentificator.BURNAUTOISO_RNG_IISO, ResultIdentificator.BURNAUTOISO_RNG_CISO, ResultIdentificator.BURNAUTOISO_RNG_LISO, ResultIdentificator.BURNAUTOISO_RNG_TISO, ResultIdentificator.BURNAUTOISO_RNG_TPISO,
                    ResultIdentificator.BURNAUTOISO_RNG_UNISO, ResultIdentificator.BURNAUTOISO_RNG_TMEAS, ResultIdentificator.BURNAUTOISO_RNG_NOISE, ResultIdentificator.BURNAUTOISO_RNG_LIMITI, ResultIdentificator.BURNAUTOISO_RNG_HILE, ResultIdentificator.BURNAUTOISO_RNG_ACDC,
                    ResultIdentificator.BURNAUTOISO_NG, data.B3, float.NaN, true);

                    // Capacity for the 4-cable layout, formatted with the same CxRanges table as
                    // the other branches.
                    converted = Format(Ranges.CxRanges, data.Auto_4Cable.Capacity);
                    // Same rule as elsewhere: a UFL value from Format becomes three dashes, and
                    // any other value is shown as the value, a space and the unit.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY, Value = converted.Value == "UFL" ? "---" : converted.Value + " " + converted.Unit });
                    // Label for the 4-cable layout. Its pair identifiers overlap with the 3-cable
                    // and 5-cable ones, so this label is what identifies the layout.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNRISO_CABLE, Value = "4-cable AUTO-ISO®" });
                    // Timestamp taken from Auto_4Cable. It uses the same seconds-from-epoch
                    // conversion and culture-dependent ToString as the other cases.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO_TIME, Value = (new DateTime(1970, 1, 1, 0, 0, 0)).AddSeconds(Convert.ToDouble(data.Auto_4Cable.TimeStamp)).ToString() });
                    // Ends the 4-cable branch, so none of the 5-cable code runs for this record.
                    break;
                // Five-cable layout with pairs L1G, L2G, L3G, NG and PEG, taking flags B0 through
                // B4 in call order, all read from Auto_5Cable. With five pair blocks it has the
                // most of the three cable layouts.
                case TYPE_RISO.AutoISO_5000_5Cable:
                    // Header entry as in every branch. It is added before any pair block, so it
                    // precedes all of this layout's per-pair entries.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO, Value = ResultIdentificator.function.ToString() });
                    // The YES/NO entry comes from Auto_5Cable.Limit, and the same bool goes into
                    // all five pair calls below.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNRISO_LIMIT, Value = data.Auto_5Cable.Limit ? "YES" : "NO" });
                    // L1G with flag B0. The absorption_flag, Un and RA passed here are layout-wide
                    // values from Auto_5Cable and are the same for every pair in this case, so
                    // only the pair data, identifiers and flag vary between calls.
                    resultset = Generate_BURN_DD(data.Auto_5Cable.L1G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
                    ResultIdentificator.BURNAUTOISO_RL1G_VERDICT, ResultIdentificator.BURNAUTOISO_RL1G_RISO, ResultIdentificator.BURNAUTOISO_RL1G_UISO, ResultIdentificator.BURNAUTOISO_RL1G_RA,
                    ResultIdentificator.BURNAUTOISO_RL1G_UN, ResultIdentificator.BURNAUTOISO_RL1G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1G_AB1,
                    ResultIdentificator.BURNAUTOISO_RL1G_AB2, ResultIdentificator.BURNAUTOISO_RL1G_PI, ResultIdentificator.BURNAUTOISO_RL1G_DAR, ResultIdentificator.BURNAUTOISO_RL1G_IISO,
                    ResultIdentificator.BURNAUTOISO_RL1G_CISO, ResultIdentificator.BURNAUTOISO_RL1G_LISO, ResultIdentificator.BURNAUTOISO_RL1G_TISO, ResultIdentificator.BURNAUTOISO_RL1G_TPISO, ResultIdentificator.BURNAUTOISO_RL1G_UNISO,
                    ResultIdentificator.BURNAUTOISO_RL1G_TMEAS, ResultIdentificator.BURNAUTOISO_RL1G_NOISE, ResultIdentificator.BURNAUTOISO_RL1G_LIMITI, ResultIdentificator.BURNAUTOISO_RL1G_HILE, ResultIdentificator.BURNAUTOISO_RL1G_ACDC,
                    ResultIdentificator.BURNAUTOISO_L1G, data.B0, float.NaN, true);

                    // L2G with flag B1. Each call takes the resultset returned by the previous
                    // one, so these calls must stay sequential and cannot be reordered freely
                    // without changing the entry order.
                    resultset = Generate_BURN_DD(data.Auto_5Cable.L2G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
                    ResultIdentificator.BURNAUTOISO_RL2G_VERDICT, ResultIdentificator.BURNAUTOISO_RL2G_RISO, ResultIdentificator.BURNAUTOISO_RL2G_UISO, ResultIdentificator.BURNAUTOISO_RL2G_RA, ResultIdentificator.BURNAUTOISO_RL2G_UN, ResultIdentificator.BURNAUTOISO_RL2G_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RL2G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2G_AB1, ResultIdentificator.BURNAUTOISO_RL2G_AB2, ResultIdentificator.BURNAUTOISO_RL2G_PI, ResultIdentificator.BURNAUTOISO_RL2G_DAR,
                    ResultIdentificator.BURNAUTOISO_RL2G_IISO, ResultIdentificator.BURNAUTOISO_RL2G_CISO, ResultIdentificator.BURNAUTOISO_RL2G_LISO, ResultIdentificator.BURNAUTOISO_RL2G_TISO, ResultIdentificator.BURNAUTOISO_RL2G_TPISO,
                    ResultIdentificator.BURNAUTOISO_RL2G_UNISO, ResultIdentificator.BURNAUTOISO_RL2G_TMEAS, ResultIdentificator.BURNAUTOISO_RL2G_NOISE, ResultIdentificator.BURNAUTOISO_RL2G_LIMITI, ResultIdentificator.BURNAUTOISO_RL2G_HILE, ResultIdentificator.BURNAUTOISO_RL2G_ACDC,
                    ResultIdentificator.BURNAUTOISO_L2G, data.B1, float.NaN, true);

                    // L3G with flag B2, the last of the three phase pairs that all cable layouts
                    // share.
                    resultset = Generate_BURN_DD(data.Auto_5Cable.L3G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
                    ResultIdentificator.BURNAUTOISO_RL3G_VERDICT, ResultIdentificator.BURNAUTOISO_RL3G_RISO, ResultIdentificator.BURNAUTOISO_RL3G_UISO, ResultIdentificator.BURNAUTOISO_RL3G_RA, ResultIdentificator.BURNAUTOISO_RL3G_UN, ResultIdentificator.BURNAUTOISO_RL3G_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RL3G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3G_AB1, ResultIdentificator.BURNAUTOISO_RL3G_AB2, ResultIdentificator.BURNAUTOISO_RL3G_PI, ResultIdentificator.BURNAUTOISO_RL3G_DAR,
                    ResultIdentificator.BURNAUTOISO_RL3G_IISO, ResultIdentificator.BURNAUTOISO_RL3G_CISO, ResultIdentificator.BURNAUTOISO_RL3G_LISO, ResultIdentificator.BURNAUTOISO_RL3G_TISO, ResultIdentificator.BURNAUTOISO_RL3G_TPISO,
                    ResultIdentificator.BURNAUTOISO_RL3G_UNISO, ResultIdentificator.BURNAUTOISO_RL3G_TMEAS, ResultIdentificator.BURNAUTOISO_RL3G_NOISE, ResultIdentificator.BURNAUTOISO_RL3G_LIMITI, ResultIdentificator.BURNAUTOISO_RL3G_HILE, ResultIdentificator.BURNAUTOISO_RL3G_ACDC,
                    ResultIdentificator.BURNAUTOISO_L3G, data.B2, float.NaN, true);

                    // NG with flag B3. It is the same as the 4-cable NG call apart from reading
                    // Auto_5Cable.
                    resultset = Generate_BURN_DD(data.Auto_5Cable.NG, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
                    ResultIdentificator.BURNAUTOISO_RNG_VERDICT, ResultIdentificator.BURNAUTOISO_RNG_RISO, ResultIdentificator.BURNAUTOISO_RNG_UISO, ResultIdentificator.BURNAUTOISO_RNG_RA, ResultIdentificator.BURNAUTOISO_RNG_UN, ResultIdentificator.BURNAUTOISO_RNG_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RNG_Rt2ISO, ResultIdentificator.BURNAUTOISO_RNG_Rt3ISO, ResultIdentificator.BURNAUTOISO_RNG_AB1, ResultIdentificator.BURNAUTOISO_RNG_AB2, ResultIdentificator.BURNAUTOISO_RNG_PI, ResultIdentificator.BURNAUTOISO_RNG_DAR,
                    ResultIdentificator.BURNAUTOISO_RNG_IISO, ResultIdentificator.BURNAUTOISO_RNG_CISO, ResultIdentificator.BURNAUTOISO_RNG_LISO, ResultIdentificator.BURNAUTOISO_RNG_TISO, ResultIdentificator.BURNAUTOISO_RNG_TPISO,
                    ResultIdentificator.BURNAUTOISO_RNG_UNISO, ResultIdentificator.BURNAUTOISO_RNG_TMEAS, ResultIdentificator.BURNAUTOISO_RNG_NOISE, ResultIdentificator.BURNAUTOISO_RNG_LIMITI, ResultIdentificator.BURNAUTOISO_RNG_HILE, ResultIdentificator.BURNAUTOISO_RNG_ACDC,
                    ResultIdentificator.BURNAUTOISO_NG, data.B3, float.NaN, true);

                    // The PEG block exists only in this layout. It uses the RPEG identifier set,
                    // group BURNAUTOISO_PEG and flag B4, the highest flag index among the cable
                    // layouts.
                    resultset = Generate_BURN_DD(data.Auto_5Cable.PEG, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
                    ResultIdentificator.BURNAUTOISO_RPEG_VERDICT, ResultIdentificator.BURNAUTOISO_RPEG_RISO, ResultIdentificator.BURNAUTOISO_RPEG_UISO, ResultIdentificator.BURNAUTOISO_RPEG_RA, ResultIdentificator.BURNAUTOISO_RPEG_UN, ResultIdentificator.BURNAUTOISO_RPEG_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RPEG_Rt2ISO, ResultIdentificator.BURNAUTOISO_RPEG_Rt3ISO, ResultIdentificator.BURNAUTOISO_RPEG_AB1, ResultIdentificator.BURNAUTOISO_RPEG_AB2, ResultIdentificator.BURNAUTOISO_RPEG_PI, ResultIdentificator.BURNAUTOISO_RPEG_DAR,
                    ResultIdentificator.BURNAUTOISO_RPEG_IISO, ResultIdentificator.BURNAUTOISO_RPEG_CISO, ResultIdentificator.BURNAUTOISO_RPEG_LISO, ResultIdentificator.BURNAUTOISO_RPEG_TISO, ResultIdentificator.BURNAUTOISO_RPEG_TPISO,
                    ResultIdentificator.BURNAUTOISO_RPEG_UNISO, ResultIdentificator.BURNAUTOISO_RPEG_TMEAS, ResultIdentificator.BURNAUTOISO_RPEG_NOISE, ResultIdentificator.BURNAUTOISO_RPEG_LIMITI, ResultIdentificator.BURNAUTOISO_RPEG_HILE, ResultIdentificator.BURNAUTOISO_RPEG_ACDC,
                    ResultIdentificator.BURNAUTOISO_PEG, data.B4, float.NaN, true);

                    // Capacity from Auto_5Cable, scaled through the CxRanges table.
                    converted = Format(Ranges.CxRanges, data.Auto_5Cable.Capacity);
                    // UFL is shown as dashes; otherwise the value and unit are joined with a
                    // space.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY, Value = converted.Value == "UFL" ? "---" : converted.Value + " " + converted.Unit });
                    // Label for the 5-cable layout. As with the other labels, consumers must
                    // compare against the exact literal, including the ® sign.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNRISO_CABLE, Value = "5-cable AUTO-ISO®" });
                    // Timestamp from Auto_5Cable, read as seconds from the epoch as in the other
                    // cases.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO_TIME, Value = (new DateTime(1970, 1, 1, 0, 0, 0)).AddSeconds(Convert.ToDouble(data.Auto_5Cable.TimeStamp)).ToString() });
                    // Ends the 5-cable branch.
                    break;
                // Three-wire layout with pairs NPE, L1N and L1PE. Unlike the cable layouts, the
                // flags do not follow call order: NPE uses B0, L1N uses B2 and L1PE uses B1. The
                // same pair-to-flag links recur in the 4-wire and 5-wire cases, so the flag
                // belongs to the pair rather than to its position.
                case TYPE_RISO.AutoISO_5000_3Wire:
                    // The header is identical to the cable branches; the wire layouts differ only
                    // in their pair blocks and label.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO, Value = ResultIdentificator.function.ToString() });
                    // Limit comes from Auto_3Wire and is shared by the three pair calls below.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNRISO_LIMIT, Value = data.Auto_3Wire.Limit ? "YES" : "NO" });
                    // NPE block with the RNPE identifier set and flag B0. B0 is also used by L1G
                    // in the cable layouts, which causes no conflict because only one branch runs
                    // per call.
                    resultset = Generate_BURN_DD(data.Auto_3Wire.NPE, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RNPE_VERDICT, ResultIdentificator.BURNAUTOISO_RNPE_RISO, ResultIdentificator.BURNAUTOISO_RNPE_UISO, ResultIdentificator.BURNAUTOISO_RNPE_RA, ResultIdentificator.BURNAUTOISO_RNPE_UN, ResultIdentificator.BURNAUTOISO_RNPE_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RNPE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RNPE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RNPE_AB1, ResultIdentificator.BURNAUTOISO_RNPE_AB2, ResultIdentificator.BURNAUTOISO_RNPE_PI, ResultIdentificator.BURNAUTOISO_RNPE_DAR,
                    ResultIdentificator.BURNAUTOISO_RNPE_IISO, ResultIdentificator.BURNAUTOISO_RNPE_CISO, ResultIdentificator.BURNAUTOISO_RNPE_LISO, ResultIdentificator.BURNAUTOISO_RNPE_TISO, ResultIdentificator.BURNAUTOISO_RNPE_TPISO,
                    ResultIdentificator.BURNAUTOISO_RNPE_UNISO, ResultIdentificator.BURNAUTOISO_RNPE_TMEAS, ResultIdentificator.BURNAUTOISO_RNPE_NOISE, ResultIdentificator.BURNAUTOISO_RNPE_LIMITI, ResultIdentificator.BURNAUTOISO_RNPE_HILE, ResultIdentificator.BURNAUTOISO_RNPE_ACDC,
                    ResultIdentificator.BURNAUTOISO_NPE, data.B0, float.NaN, true);

                    // L1N with flag B2, not B1. L1N keeps B2 in the 4-wire and 5-wire cases too,
                    // so changing it here without changing those branches would make the same pair
                    // read different flags depending on the layout.
                    resultset = Generate_BURN_DD(data.Auto_3Wire.L1N, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL1N_VERDICT, ResultIdentificator.BURNAUTOISO_RL1N_RISO, ResultIdentificator.BURNAUTOISO_RL1N_UISO, ResultIdentificator.BURNAUTOISO_RL1N_RA, ResultIdentificator.BURNAUTOISO_RL1N_UN, ResultIdentificator.BURNAUTOISO_RL1N_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RL1N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1N_AB1, ResultIdentificator.BURNAUTOISO_RL1N_AB2, ResultIdentificator.BURNAUTOISO_RL1N_PI, ResultIdentificator.BURNAUTOISO_RL1N_DAR,
                    ResultIdentificator.BURNAUTOISO_RL1N_IISO, ResultIdentificator.BURNAUTOISO_RL1N_CISO, ResultIdentificator.BURNAUTOISO_RL1N_LISO, ResultIdentificator.BURNAUTOISO_RL1N_TISO, ResultIdentificator.BURNAUTOISO_RL1N_TPISO,
                    ResultIdentificator.BURNAUTOISO_RL1N_UNISO, ResultIdentificator.BURNAUTOISO_RL1N_TMEAS, ResultIdentificator.BURNAUTOISO_RL1N_NOISE, ResultIdentificator.BURNAUTOISO_RL1N_LIMITI, ResultIdentificator.BURNAUTOISO_RL1N_HILE, ResultIdentificator.BURNAUTOISO_RL1N_ACDC,
                    ResultIdentificator.BURNAUTOISO_L1N, data.B2, float.NaN, true);

                    // L1PE with flag B1. It is written after L1N, so its entries follow the L1N
                    // entries even though its flag index is lower.
                    resultset = Generate_BURN_DD(data.Auto_3Wire.L1PE, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL1PE_VERDICT, ResultIdentificator.BURNAUTOISO_RL1PE_RISO, ResultIdentificator.BURNAUTOISO_RL1PE_UISO, ResultIdentificator.BURNAUTOISO_RL1PE_RA, ResultIdentificator.BURNAUTOISO_RL1PE_UN, ResultIdentificator.BURNAUTOISO_RL1PE_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RL1PE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1PE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1PE_AB1, ResultIdentificator.BURNAUTOISO_RL1PE_AB2, ResultIdentificator.BURNAUTOISO_RL1PE_PI, ResultIdentificator.BURNAUTOISO_RL1PE_DAR,
                    ResultIdentificator.BURNAUTOISO_RL1PE_IISO, ResultIdentificator.BURNAUTOISO_RL1PE_CISO, ResultIdentificator.BURNAUTOISO_RL1PE_LISO, ResultIdentificator.BURNAUTOISO_RL1PE_TISO, ResultIdentificator.BURNAUTOISO_RL1PE_TPISO,
                    ResultIdentificator.BURNAUTOISO_RL1PE_UNISO, ResultIdentificator.BURNAUTOISO_RL1PE_TMEAS, ResultIdentificator.BURNAUTOISO_RL1PE_NOISE, ResultIdentificator.BURNAUTOISO_RL1PE_LIMITI, ResultIdentificator.BURNAUTOISO_RL1PE_HILE, ResultIdentificator.BURNAUTOISO_RL1PE_ACDC,
                    ResultIdentificator.BURNAUTOISO_L1PE, data.B1, float.NaN, true);

                    // Capacity from Auto_3Wire, using the same CxRanges table as the cable
                    // layouts.
                    converted = Format(Ranges.CxRanges, data.Auto_3Wire.Capacity);
                    // UFL is shown as dashes; otherwise the value, a space and the unit.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY, Value = converted.Value == "UFL" ? "---" : converted.Value + " " + converted.Unit });
                    // Label for the 3-wire layout. Its NPE, L1N and L1PE identifiers are shared
                    // with the 5-wire layout, so this label tells the two apart.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNRISO_CABLE, Value = "3-wire AUTO-ISO®" });
                    // Timestamp from Auto_3Wire, converted from seconds since the epoch as
                    // elsewhere.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO_TIME, Value = (new DateTime(1970, 1, 1, 0, 0, 0)).AddSeconds(Convert.ToDouble(data.Auto_3Wire.TimeStamp)).ToString() });

                    // Ends the 3-wire branch.
                    break;
                // Four-wire layout with six pairs. The three phase-to-N pairs (L1N, L2N, L3N with
                // B2, B3, B4) come first, then the three phase-to-phase pairs (L1L2, L1L3, L2L3
                // with B5, B6, B7). No NPE or PE pair is written, so B0, B1, B8 and B9 are not
                // read in this case.
                case TYPE_RISO.AutoISO_5000_4Wire:
                    // Header entry as in every other branch.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO, Value = ResultIdentificator.function.ToString() });
                    // Limit comes from Auto_4Wire and is reused by all six pair calls.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNRISO_LIMIT, Value = data.Auto_4Wire.Limit ? "YES" : "NO" });
                    // L1N with flag B2, using the same identifiers and flag as in the 3-wire case.
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L1N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL1N_VERDICT, ResultIdentificator.BURNAUTOISO_RL1N_RISO, ResultIdentificator.BURNAUTOISO_RL1N_UISO, ResultIdentificator.BURNAUTOISO_RL1N_RA, ResultIdentificator.BURNAUTOISO_RL1N_UN, ResultIdentificator.BURNAUTOISO_RL1N_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RL1N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1N_AB1, ResultIdentificator.BURNAUTOISO_RL1N_AB2, ResultIdentificator.BURNAUTOISO_RL1N_PI, ResultIdentificator.BURNAUTOISO_RL1N_DAR,
                    ResultIdentificator.BURNAUTOISO_RL1N_IISO, ResultIdentificator.BURNAUTOISO_RL1N_CISO, ResultIdentificator.BURNAUTOISO_RL1N_LISO, ResultIdentificator.BURNAUTOISO_RL1N_TISO, ResultIdentificator.BURNAUTOISO_RL1N_TPISO,
                    ResultIdentificator.BURNAUTOISO_RL1N_UNISO, ResultIdentificator.BURNAUTOISO_RL1N_TMEAS, ResultIdentificator.BURNAUTOISO_RL1N_NOISE, ResultIdentificator.BURNAUTOISO_RL1N_LIMITI, ResultIdentificator.BURNAUTOISO_RL1N_HILE, ResultIdentificator.BURNAUTOISO_RL1N_ACDC,
                    ResultIdentificator.BURNAUTOISO_L1N, data.B2, float.NaN, true);

                    // L2N with flag B3. The RL2N identifiers are also written by the 5-wire case.
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L2N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL2N_VERDICT, ResultIdentificator.BURNAUTOISO_RL2N_RISO, ResultIdentificator.BURNAUTOISO_RL2N_UISO, ResultIdentificator.BURNAUTOISO_RL2N_RA, ResultIdentificator.BURNAUTOISO_RL2N_UN, ResultIdentificator.BURNAUTOISO_RL2N_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RL2N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2N_AB1, ResultIdentificator.BURNAUTOISO_RL2N_AB2, ResultIdentificator.BURNAUTOISO_RL2N_PI, ResultIdentificator.BURNAUTOISO_RL2N_DAR,
                    ResultIdentificator.BURNAUTOISO_RL2N_IISO, ResultIdentificator.BURNAUTOISO_RL2N_CISO, ResultIdentificator.BURNAUTOISO_RL2N_LISO, ResultIdentificator.BURNAUTOISO_RL2N_TISO, ResultIdentificator.BURNAUTOISO_RL2N_TPISO,
                    ResultIdentificator.BURNAUTOISO_RL2N_UNISO, ResultIdentificator.BURNAUTOISO_RL2N_TMEAS, ResultIdentificator.BURNAUTOISO_RL2N_NOISE, ResultIdentificator.BURNAUTOISO_RL2N_LIMITI, ResultIdentificator.BURNAUTOISO_RL2N_HILE, ResultIdentificator.BURNAUTOISO_RL2N_ACDC,
                    ResultIdentificator.BURNAUTOISO_L2N, data.B3, float.NaN, true);

                    // L3N with flag B4. Its argument lines wrap differently from the neighbouring
                    // calls, but the identifier order is unchanged.
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L3N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL3N_VERDICT, ResultIdentificator.BURNAUTOISO_RL3N_RISO, ResultIdentificator.BURNAUTOISO_RL3N_UISO, ResultIdentificator.BURNAUTOISO_RL3N_RA, ResultIdentificator.BURNAUTOISO_RL3N_UN, ResultIdentificator.BURNAUTOISO_RL3N_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RL3N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3N_AB1, ResultIdentificator.BURNAUTOISO_RL3N_AB2, ResultIdentificator.BURNAUTOISO_RL3N_PI, ResultIdentificator.BURNAUTOISO_RL3N_DAR,
                    ResultIdentificator.BURNAUTOISO_RL3N_IISO, ResultIdentificator.BURNAUTOISO_RL3N_CISO, ResultIdentificator.BURNAUTOISO_RL3N_LISO, ResultIdentificator.BURNAUTOISO_RL3N_TISO, ResultIdentificator.BURNAUTOISO_RL3N_TPISO,
                    ResultIdentificator.BURNAUTOISO_RL3N_UNISO, ResultIdentificator.BURNAUTOISO_RL3N_TMEAS, ResultIdentificator.BURNAUTOISO_RL3N_NOISE, ResultIdentificator.BURNAUTOISO_RL3N_LIMITI, ResultIdentificator.BURNAUTOISO_RL3N_HILE,
                    ResultIdentificator.BURNAUTOISO_RL3N_ACDC, ResultIdentificator.BURNAUTOISO_L3N, data.B4, float.NaN, true);

                    // L1L2 phase-to-phase block with the RL1L2 set and flag B5. In this layout it
                    // starts only after all three phase-to-N blocks.
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L1L2, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL1L2_VERDICT, ResultIdentificator.BURNAUTOISO_RL1L2_RISO, ResultIdentificator.BURNAUTOISO_RL1L2_UISO, ResultIdentificator.BURNAUTOISO_RL1L2_RA, ResultIdentificator.BURNAUTOISO_RL1L2_UN,
                    ResultIdentificator.BURNAUTOISO_RL1L2_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1L2_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1L2_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1L2_AB1, ResultIdentificator.BURNAUTOISO_RL1L2_AB2,
                    ResultIdentificator.BURNAUTOISO_RL1L2_PI, ResultIdentificator.BURNAUTOISO_RL1L2_DAR, ResultIdentificator.BURNAUTOISO_RL1L2_IISO, ResultIdentificator.BURNAUTOISO_RL1L2_CISO, ResultIdentificator.BURNAUTOISO_RL1L2_LISO,
                    ResultIdentificator.BURNAUTOISO_RL1L2_TISO, ResultIdentificator.BURNAUTOISO_RL1L2_TPISO, ResultIdentificator.BURNAUTOISO_RL1L2_UNISO, ResultIdentificator.BURNAUTOISO_RL1L2_TMEAS, ResultIdentificator.BURNAUTOISO_RL1L2_NOISE,
                    ResultIdentificator.BURNAUTOISO_RL1L2_LIMITI, ResultIdentificator.BURNAUTOISO_RL1L2_HILE, ResultIdentificator.BURNAUTOISO_RL1L2_ACDC, ResultIdentificator.BURNAUTOISO_L1L2, data.B5, float.NaN, true);

                    // L1L3 with flag B6, the same pairing the 5-wire case uses.
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L1L3, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL1L3_VERDICT, ResultIdentificator.BURNAUTOISO_RL1L3_RISO, ResultIdentificator.BURNAUTOISO_RL1L3_UISO, ResultIdentificator.BURNAUTOISO_RL1L3_RA, ResultIdentificator.BURNAUTOISO_RL1L3_UN,
                    ResultIdentificator.BURNAUTOISO_RL1L3_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1L3_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1L3_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1L3_AB1, ResultIdentificator.BURNAUTOISO_RL1L3_AB2,
                    ResultIdentificator.BURNAUTOISO_RL1L3_PI, ResultIdentificator.BURNAUTOISO_RL1L3_DAR, ResultIdentificator.BURNAUTOISO_RL1L3_IISO, ResultIdentificator.BURNAUTOISO_RL1L3_CISO, ResultIdentificator.BURNAUTOISO_RL1L3_LISO,
                    ResultIdentificator.BURNAUTOISO_RL1L3_TISO, ResultIdentificator.BURNAUTOISO_RL1L3_TPISO, ResultIdentificator.BURNAUTOISO_RL1L3_UNISO, ResultIdentificator.BURNAUTOISO_RL1L3_TMEAS, ResultIdentificator.BURNAUTOISO_RL1L3_NOISE,
                    ResultIdentificator.BURNAUTOISO_RL1L3_LIMITI, ResultIdentificator.BURNAUTOISO_RL1L3_HILE, ResultIdentificator.BURNAUTOISO_RL1L3_ACDC, ResultIdentificator.BURNAUTOISO_L1L3, data.B6, float.NaN, true);

                    // L2L3 with flag B7, the last of the six pair blocks for this layout.
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L2L3, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL2L3_VERDICT, ResultIdentificator.BURNAUTOISO_RL2L3_RISO, ResultIdentificator.BURNAUTOISO_RL2L3_UISO, ResultIdentificator.BURNAUTOISO_RL2L3_RA, ResultIdentificator.BURNAUTOISO_RL2L3_UN,
                    ResultIdentificator.BURNAUTOISO_RL2L3_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2L3_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2L3_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2L3_AB1, ResultIdentificator.BURNAUTOISO_RL2L3_AB2,
                    ResultIdentificator.BURNAUTOISO_RL2L3_PI, ResultIdentificator.BURNAUTOISO_RL2L3_DAR, ResultIdentificator.BURNAUTOISO_RL2L3_IISO, ResultIdentificator.BURNAUTOISO_RL2L3_CISO, ResultIdentificator.BURNAUTOISO_RL2L3_LISO,
                    ResultIdentificator.BURNAUTOISO_RL2L3_TISO, ResultIdentificator.BURNAUTOISO_RL2L3_TPISO, ResultIdentificator.BURNAUTOISO_RL2L3_UNISO, ResultIdentificator.BURNAUTOISO_RL2L3_TMEAS, ResultIdentificator.BURNAUTOISO_RL2L3_NOISE,
                    ResultIdentificator.BURNAUTOISO_RL2L3_LIMITI, ResultIdentificator.BURNAUTOISO_RL2L3_HILE, ResultIdentificator.BURNAUTOISO_RL2L3_ACDC, ResultIdentificator.BURNAUTOISO_L2L3, data.B7, float.NaN, true);

                    // Capacity from Auto_4Wire, using the same CxRanges table as elsewhere.
                    converted = Format(Ranges.CxRanges, data.Auto_4Wire.Capacity);
                    // UFL is shown as dashes; otherwise the value and unit are joined with a
                    // space.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY, Value = converted.Value == "UFL" ? "---" : converted.Value + " " + converted.Unit });
                    // Label for the 4-wire layout.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNRISO_CABLE, Value = "4-wire AUTO-ISO®" });
                    // Timestamp from Auto_4Wire, using the same seconds-from-epoch conversion as
                    // the other cases.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO_TIME, Value = (new DateTime(1970, 1, 1, 0, 0, 0)).AddSeconds(Convert.ToDouble(data.Auto_4Wire.TimeStamp)).ToString() });
                    // Ends the 4-wire branch.
                    break;
                // Five-wire layout with ten pairs in the order NPE, L1N, L1PE, L1L2, L2N, L2PE,
                // L1L3, L2L3, L3N, L3PE. Entries come out in this call order, which mixes
                // phase-to-N, phase-to-PE and phase-to-phase groups instead of grouping them as
                // the 4-wire case does. Flags follow the pair and cover B0 through B9.
                case TYPE_RISO.AutoISO_5000_5Wire:
                    // Header entry, identical to the other five branches.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO, Value = ResultIdentificator.function.ToString() });
                    // Limit comes from Auto_5Wire and is passed to all ten pair calls below.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNRISO_LIMIT, Value = data.Auto_5Wire.Limit ? "YES" : "NO" });

                    // NPE with flag B0, the same identifiers and flag as in the 3-wire case.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.NPE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RNPE_VERDICT, ResultIdentificator.BURNAUTOISO_RNPE_RISO, ResultIdentificator.BURNAUTOISO_RNPE_UISO, ResultIdentificator.BURNAUTOISO_RNPE_RA, ResultIdentificator.BURNAUTOISO_RNPE_UN, ResultIdentificator.BURNAUTOISO_RNPE_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RNPE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RNPE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RNPE_AB1, ResultIdentificator.BURNAUTOISO_RNPE_AB2, ResultIdentificator.BURNAUTOISO_RNPE_PI, ResultIdentificator.BURNAUTOISO_RNPE_DAR,
                    ResultIdentificator.BURNAUTOISO_RNPE_IISO, ResultIdentificator.BURNAUTOISO_RNPE_CISO, ResultIdentificator.BURNAUTOISO_RNPE_LISO, ResultIdentificator.BURNAUTOISO_RNPE_TISO, ResultIdentificator.BURNAUTOISO_RNPE_TPISO,
                    ResultIdentificator.BURNAUTOISO_RNPE_UNISO, ResultIdentificator.BURNAUTOISO_RNPE_TMEAS, ResultIdentificator.BURNAUTOISO_RNPE_NOISE, ResultIdentificator.BURNAUTOISO_RNPE_LIMITI, ResultIdentificator.BURNAUTOISO_RNPE_HILE, ResultIdentificator.BURNAUTOISO_RNPE_ACDC,
                    ResultIdentificator.BURNAUTOISO_NPE, data.B0, float.NaN, true);

                    // L1N with flag B2, consistent with the 3-wire and 4-wire branches.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L1N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL1N_VERDICT, ResultIdentificator.BURNAUTOISO_RL1N_RISO, ResultIdentificator.BURNAUTOISO_RL1N_UISO, ResultIdentificator.BURNAUTOISO_RL1N_RA, ResultIdentificator.BURNAUTOISO_RL1N_UN, ResultIdentificator.BURNAUTOISO_RL1N_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RL1N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1N_AB1, ResultIdentificator.BURNAUTOISO_RL1N_AB2, ResultIdentificator.BURNAUTOISO_RL1N_PI, ResultIdentificator.BURNAUTOISO_RL1N_DAR,
                    ResultIdentificator.BURNAUTOISO_RL1N_IISO, ResultIdentificator.BURNAUTOISO_RL1N_CISO, ResultIdentificator.BURNAUTOISO_RL1N_LISO, ResultIdentificator.BURNAUTOISO_RL1N_TISO, ResultIdentificator.BURNAUTOISO_RL1N_TPISO,
                    ResultIdentificator.BURNAUTOISO_RL1N_UNISO, ResultIdentificator.BURNAUTOISO_RL1N_TMEAS, ResultIdentificator.BURNAUTOISO_RL1N_NOISE, ResultIdentificator.BURNAUTOISO_RL1N_LIMITI, ResultIdentificator.BURNAUTOISO_RL1N_HILE, ResultIdentificator.BURNAUTOISO_RL1N_ACDC,
                    ResultIdentificator.BURNAUTOISO_L1N, data.B2, float.NaN, true);

                    // L1PE with flag B1, placed after L1N as in the 3-wire case.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L1PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL1PE_VERDICT, ResultIdentificator.BURNAUTOISO_RL1PE_RISO, ResultIdentificator.BURNAUTOISO_RL1PE_UISO, ResultIdentificator.BURNAUTOISO_RL1PE_RA, ResultIdentificator.BURNAUTOISO_RL1PE_UN, ResultIdentificator.BURNAUTOISO_RL1PE_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RL1PE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1PE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1PE_AB1, ResultIdentificator.BURNAUTOISO_RL1PE_AB2, ResultIdentificator.BURNAUTOISO_RL1PE_PI, ResultIdentificator.BURNAUTOISO_RL1PE_DAR,
                    ResultIdentificator.BURNAUTOISO_RL1PE_IISO, ResultIdentificator.BURNAUTOISO_RL1PE_CISO, ResultIdentificator.BURNAUTOISO_RL1PE_LISO, ResultIdentificator.BURNAUTOISO_RL1PE_TISO, ResultIdentificator.BURNAUTOISO_RL1PE_TPISO,
                    ResultIdentificator.BURNAUTOISO_RL1PE_UNISO, ResultIdentificator.BURNAUTOISO_RL1PE_TMEAS, ResultIdentificator.BURNAUTOISO_RL1PE_NOISE, ResultIdentificator.BURNAUTOISO_RL1PE_LIMITI, ResultIdentificator.BURNAUTOISO_RL1PE_HILE, ResultIdentificator.BURNAUTOISO_RL1PE_ACDC,
                    ResultIdentificator.BURNAUTOISO_L1PE, data.B1, float.NaN, true);

                    // L1L2 with flag B5. Here it comes before L2N, whereas in the 4-wire case all
                    // phase-to-N blocks come first, so the two layouts order their L1L2 entries
                    // differently.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L1L2, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL1L2_VERDICT, ResultIdentificator.BURNAUTOISO_RL1L2_RISO, ResultIdentificator.BURNAUTOISO_RL1L2_UISO, ResultIdentificator.BURNAUTOISO_RL1L2_RA, ResultIdentificator.BURNAUTOISO_RL1L2_UN,
                    ResultIdentificator.BURNAUTOISO_RL1L2_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1L2_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1L2_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1L2_AB1, ResultIdentificator.BURNAUTOISO_RL1L2_AB2,
                    ResultIdentificator.BURNAUTOISO_RL1L2_PI, ResultIdentificator.BURNAUTOISO_RL1L2_DAR, ResultIdentificator.BURNAUTOISO_RL1L2_IISO, ResultIdentificator.BURNAUTOISO_RL1L2_CISO, ResultIdentificator.BURNAUTOISO_RL1L2_LISO,
                    ResultIdentificator.BURNAUTOISO_RL1L2_TISO, ResultIdentificator.BURNAUTOISO_RL1L2_TPISO, ResultIdentificator.BURNAUTOISO_RL1L2_UNISO, ResultIdentificator.BURNAUTOISO_RL1L2_TMEAS, ResultIdentificator.BURNAUTOISO_RL1L2_NOISE,
                    ResultIdentificator.BURNAUTOISO_RL1L2_LIMITI, ResultIdentificator.BURNAUTOISO_RL1L2_HILE, ResultIdentificator.BURNAUTOISO_RL1L2_ACDC, ResultIdentificator.BURNAUTOISO_L1L2, data.B5, float.NaN, true);

                    // L2N with flag B3, matching the 4-wire pairing.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L2N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL2N_VERDICT, ResultIdentificator.BURNAUTOISO_RL2N_RISO, ResultIdentificator.BURNAUTOISO_RL2N_UISO, ResultIdentificator.BURNAUTOISO_RL2N_RA, ResultIdentificator.BURNAUTOISO_RL2N_UN, ResultIdentificator.BURNAUTOISO_RL2N_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RL2N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2N_AB1, ResultIdentificator.BURNAUTOISO_RL2N_AB2, ResultIdentificator.BURNAUTOISO_RL2N_PI, ResultIdentificator.BURNAUTOISO_RL2N_DAR,
                    ResultIdentificator.BURNAUTOISO_RL2N_IISO, ResultIdentificator.BURNAUTOISO_RL2N_CISO, ResultIdentificator.BURNAUTOISO_RL2N_LISO, ResultIdentificator.BURNAUTOISO_RL2N_TISO, ResultIdentificator.BURNAUTOISO_RL2N_TPISO,
                    ResultIdentificator.BURNAUTOISO_RL2N_UNISO, ResultIdentificator.BURNAUTOISO_RL2N_TMEAS, ResultIdentificator.BURNAUTOISO_RL2N_NOISE, ResultIdentificator.BURNAUTOISO_RL2N_LIMITI, ResultIdentificator.BURNAUTOISO_RL2N_HILE, ResultIdentificator.BURNAUTOISO_RL2N_ACDC,
                    ResultIdentificator.BURNAUTOISO_L2N, data.B3, float.NaN, true);

                    // The L2PE block exists only in this layout. It uses the RL2PE identifier set,
                    // group BURNAUTOISO_L2PE and flag B8.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L2PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL2PE_VERDICT, ResultIdentificator.BURNAUTOISO_RL2PE_RISO, ResultIdentificator.BURNAUTOISO_RL2PE_UISO, ResultIdentificator.BURNAUTOISO_RL2PE_RA, ResultIdentificator.BURNAUTOISO_RL2PE_UN, ResultIdentificator.BURNAUTOISO_RL2PE_Rt1ISO,
                    ResultIdentificator.BURNAUTOISO_RL2PE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2PE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2PE_AB1, ResultIdentificator.BURNAUTOISO_RL2PE_AB2, ResultIdentificator.BURNAUTOISO_RL2PE_PI, ResultIdentificator.BURNAUTOISO_RL2PE_DAR,
                    ResultIdentificator.BURNAUTOISO_RL2PE_IISO, ResultIdentificator.BURNAUTOISO_RL2PE_CISO, ResultIdentificator.BURNAUTOISO_RL2PE_LISO, ResultIdentificator.BURNAUTOISO_RL2PE_TISO, ResultIdentificator.BURNAUTOISO_RL2PE_TPISO,
                    ResultIdentificator.BURNAUTOISO_RL2PE_UNISO, ResultIdentificator.BURNAUTOISO_RL2PE_TMEAS, ResultIdentificator.BURNAUTOISO_RL2PE_NOISE, ResultIdentificator.BURNAUTOISO_RL2PE_LIMITI, ResultIdentificator.BURNAUTOISO_RL2PE_HILE, ResultIdentificator.BURNAUTOISO_RL2PE_ACDC,
                    ResultIdentificator.BURNAUTOISO_L2PE, data.B8, float.NaN, true);

                    // L1L3 with flag B6, as in the 4-wire case.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L1L3, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL1L3_VERDICT, ResultIdentificator.BURNAUTOISO_RL1L3_RISO, ResultIdentificator.BURNAUTOISO_RL1L3_UISO, ResultIdentificator.BURNAUTOISO_RL1L3_RA, ResultIdentificator.BURNAUTOISO_RL1L3_UN,
                    ResultIdentificator.BURNAUTOISO_RL1L3_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1L3_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1L3_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1L3_AB1, ResultIdentificator.BURNAUTOISO_RL1L3_AB2,
                    ResultIdentificator.BURNAUTOISO_RL1L3_PI, ResultIdentificator.BURNAUTOISO_RL1L3_DAR, ResultIdentificator.BURNAUTOISO_RL1L3_IISO, ResultIdentificator.BURNAUTOISO_RL1L3_CISO, ResultIdentificator.BURNAUTOISO_RL1L3_LISO,
                    ResultIdentificator.BURNAUTOISO_RL1L3_TISO, ResultIdentificator.BURNAUTOISO_RL1L3_TPISO, ResultIdentificator.BURNAUTOISO_RL1L3_UNISO, ResultIdentificator.BURNAUTOISO_RL1L3_TMEAS, ResultIdentificator.BURNAUTOISO_RL1L3_NOISE,
                    ResultIdentificator.BURNAUTOISO_RL1L3_LIMITI, ResultIdentificator.BURNAUTOISO_RL1L3_HILE, ResultIdentificator.BURNAUTOISO_RL1L3_ACDC, ResultIdentificator.BURNAUTOISO_L1L3, data.B6, float.NaN, true);

                    // L2L3 with flag B7, as in the 4-wire case.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L2L3, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL2L3_VERDICT, ResultIdentificator.BURNAUTOISO_RL2L3_RISO, ResultIdentificator.BURNAUTOISO_RL2L3_UISO, ResultIdentificator.BURNAUTOISO_RL2L3_RA, ResultIdentificator.BURNAUTOISO_RL2L3_UN,
                    ResultIdentificator.BURNAUTOISO_RL2L3_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2L3_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2L3_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2L3_AB1, ResultIdentificator.BURNAUTOISO_RL2L3_AB2,
                    ResultIdentificator.BURNAUTOISO_RL2L3_PI, ResultIdentificator.BURNAUTOISO_RL2L3_DAR, ResultIdentificator.BURNAUTOISO_RL2L3_IISO, ResultIdentificator.BURNAUTOISO_RL2L3_CISO, ResultIdentificator.BURNAUTOISO_RL2L3_LISO,
                    ResultIdentificator.BURNAUTOISO_RL2L3_TISO, ResultIdentificator.BURNAUTOISO_RL2L3_TPISO, ResultIdentificator.BURNAUTOISO_RL2L3_UNISO, ResultIdentificator.BURNAUTOISO_RL2L3_TMEAS, ResultIdentificator.BURNAUTOISO_RL2L3_NOISE,
                    ResultIdentificator.BURNAUTOISO_RL2L3_LIMITI, ResultIdentificator.BURNAUTOISO_RL2L3_HILE, ResultIdentificator.BURNAUTOISO_RL2L3_ACDC, ResultIdentificator.BURNAUTOISO_L2L3, data.B7, float.NaN, true);

                    // L3N with flag B4. It comes near the end here, while in the 4-wire case it is
                    // the third block.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L3N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL3N_VERDICT, ResultIdentificator.BURNAUTOISO_RL3N_RISO, ResultIdentificator.BURNAUTOISO_RL3N_UISO, ResultIdentificator.BURNAUTOISO_RL3N_RA, ResultIdentificator.BURNAUTOISO_RL3N_UN,
                    ResultIdentificator.BURNAUTOISO_RL3N_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL3N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3N_AB1, ResultIdentificator.BURNAUTOISO_RL3N_AB2,
                    ResultIdentificator.BURNAUTOISO_RL3N_PI, ResultIdentificator.BURNAUTOISO_RL3N_DAR, ResultIdentificator.BURNAUTOISO_RL3N_IISO, ResultIdentificator.BURNAUTOISO_RL3N_CISO, ResultIdentificator.BURNAUTOISO_RL3N_LISO,
                    ResultIdentificator.BURNAUTOISO_RL3N_TISO, ResultIdentificator.BURNAUTOISO_RL3N_TPISO, ResultIdentificator.BURNAUTOISO_RL3N_UNISO, ResultIdentificator.BURNAUTOISO_RL3N_TMEAS, ResultIdentificator.BURNAUTOISO_RL3N_NOISE,
                    ResultIdentificator.BURNAUTOISO_RL3N_LIMITI, ResultIdentificator.BURNAUTOISO_RL3N_HILE, ResultIdentificator.BURNAUTOISO_RL3N_ACDC, ResultIdentificator.BURNAUTOISO_L3N, data.B4, float.NaN, true);

                    // The L3PE block is unique to this layout and uses flag B9, the highest flag
                    // index read anywhere in this method.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L3PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                    ResultIdentificator.BURNAUTOISO_RL3PE_VERDICT, ResultIdentificator.BURNAUTOISO_RL3PE_RISO, ResultIdentificator.BURNAUTOISO_RL3PE_UISO, ResultIdentificator.BURNAUTOISO_RL3PE_RA, ResultIdentificator.BURNAUTOISO_RL3PE_UN,
                    ResultIdentificator.BURNAUTOISO_RL3PE_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL3PE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3PE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3PE_AB1, ResultIdentificator.BURNAUTOISO_RL3PE_AB2,
                    ResultIdentificator.BURNAUTOISO_RL3PE_PI, ResultIdentificator.BURNAUTOISO_RL3PE_DAR, ResultIdentificator.BURNAUTOISO_RL3PE_IISO, ResultIdentificator.BURNAUTOISO_RL3PE_CISO, ResultIdentificator.BURNAUTOISO_RL3PE_LISO,
                    ResultIdentificator.BURNAUTOISO_RL3PE_TISO, ResultIdentificator.BURNAUTOISO_RL3PE_TPISO, ResultIdentificator.BURNAUTOISO_RL3PE_UNISO, ResultIdentificator.BURNAUTOISO_RL3PE_TMEAS, ResultIdentificator.BURNAUTOISO_RL3PE_NOISE,
                    ResultIdentificator.BURNAUTOISO_RL3PE_LIMITI, ResultIdentificator.BURNAUTOISO_RL3PE_HILE, ResultIdentificator.BURNAUTOISO_RL3PE_ACDC, ResultIdentificator.BURNAUTOISO_L3PE, data.B9, float.NaN, true);

                    // Capacity from Auto_5Wire, scaled through the CxRanges table.
                    converted = Format(Ranges.CxRanges, data.Auto_5Wire.Capacity);
                    // UFL is shown as dashes; otherwise the value, a space and the unit.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY, Value = converted.Value == "UFL" ? "---" : converted.Value + " " + converted.Unit });
                    // Label for the 5-wire layout, which tells it apart from the 3-wire layout
                    // whose identifiers it reuses.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNRISO_CABLE, Value = "5-wire AUTO-ISO®" });
                    // Timestamp from Auto_5Wire, converted from seconds since the epoch with the
                    // current culture's formatting.
                    resultset.Results.Add(new Result { Identificator = ResultIdentificator.BURNAUTOISO_TIME, Value = (new DateTime(1970, 1, 1, 0, 0, 0)).AddSeconds(Convert.ToDouble(data.Auto_5Wire.TimeStamp)).ToString() });

                    // Ends the 5-wire branch, the last case handled.
                    break;
            }
            // Returns the accumulated set, which may be a different instance from the argument if
            // Generate_BURN_DD returned a new one. For an unmatched Typ_riso it is the same
            // reference that was passed in, with nothing added.
            return resultset;
        }
    }
}
