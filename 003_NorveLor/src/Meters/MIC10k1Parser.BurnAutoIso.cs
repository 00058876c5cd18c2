/*
 * Turns one BURN_RISO record into a flat list of labelled display entries, choosing the layout
 * from the record's type tag. One switch handles six cable and wire layouts. Each branch writes a
 * header entry and a YES/NO limit entry, then hands every measured pair to Generate_BURN_DD with
 * that pair's own group of result identificators and its own B flag. It then appends an optional
 * overall capacity, a layout label, a timestamp and a U/I flag. The ResultSet is both filled
 * through Results.Add and replaced by each Generate_BURN_DD return, so one set threads through
 * every step in order; an unlisted type tag leaves it untouched.
 */
using NorveLor.Structures.Base;
using System;
using NorveLor.Meters.MIC.MIC10k1;
using Microsoft.Win32.SafeHandles;
using System.Net.NetworkInformation;
using static NorveLor.Structures.Base.MemoryStructure;
using NorveLor.Meters;

namespace NorveLor.Meters
{
    partial class MIC10k1Parser
    {
        /// <summary>
        /// Reads only the sub-record that matches data.Typ_riso (Auto_3Cable, Auto_4Cable,
        /// Auto_5Cable, Auto_3Wire, Auto_4Wire or Auto_5Wire) and ignores the other five, so
        /// whatever they hold has no effect on the output. Entries are appended after whatever
        /// resultset.Results already holds; nothing is removed, replaced or deduplicated, so
        /// calling this twice with the same record adds every entry twice. supportLength is passed
        /// straight into every Generate_BURN_DD call and also decides here whether the single
        /// overall capacity entry is written: it is written only when supportLength is false.
        /// </summary>
        private ResultSet Generate_Burn_AutoIso(BURN_RISO data, ResultSet resultset, bool supportLength)
        {
            // One variable serves every plain entry in all branches; it is reassigned to a new
            // Result before each entry is filled, so each Results.Add receives its own instance
            // rather than the object that was just stored.
            Result result;
            // The type tag picks exactly one of six self-contained branches, each ending in break.
            // Every branch keeps the same entry order: header, limit, pair blocks, optional
            // capacity, layout label, time, flag. Only the number and names of the pair blocks
            // differ between branches, so code that reads entries by Identificator sees the same
            // shape whatever the layout.
            switch (data.Typ_riso)
            {
                // Three pairs named L1G, L2G and L3G are read from data.Auto_3Cable and tied to
                // data.B0, data.B1 and data.B2 in that order. With supportLength false this branch
                // appends header, limit, three pair blocks, capacity, label, time and flag; with
                // supportLength true the capacity entry is left out.
                case TYPE_RISO.AutoISO_5000_3Cable:
                    // The header entry is written first in every branch, before any pair data, so
                    // it always precedes the pair blocks in Results.
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNAUTOISO;
                    // The value is the ToString text of ResultIdentificator.function and is not
                    // read from data, so this entry is identical in all six branches and says
                    // nothing about which layout was used.
                    result.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(result);
                    // A fresh instance again, since the header object has just been added.
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNRISO_LIMIT;
                    // Limit is shown as the literal text YES or NO. The same Limit bool is also
                    // passed into each Generate_BURN_DD call below, so this entry and the pair
                    // blocks are built from one field and cannot disagree about it.
                    result.Value = data.Auto_3Cable.Limit ? "YES" : "NO";
                    resultset.Results.Add(result);
                    // L1G block. The first six arguments are the pair's own data, the result set
                    // and four values shared by the whole measurement (absorption_flag, Un, RA,
                    // Limit), so every pair in a branch is evaluated against the same settings.
                    // Then come 23 BURNAUTOISO_RL1G_* identificators in the fixed order the callee
                    // takes them, from VERDICT to ACDC; swapping two would file one value under
                    // the other's identificator. The return value replaces resultset, so every
                    // later step must use the reassigned variable rather than a copy taken
                    // earlier.
                    resultset = Generate_BURN_DD(data.Auto_3Cable.L1G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit,
                        ResultIdentificator.BURNAUTOISO_RL1G_VERDICT, ResultIdentificator.BURNAUTOISO_RL1G_RISO, ResultIdentificator.BURNAUTOISO_RL1G_UISO, ResultIdentificator.BURNAUTOISO_RL1G_RA, ResultIdentificator.BURNAUTOISO_RL1G_UN,
                        ResultIdentificator.BURNAUTOISO_RL1G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1G_AB1, ResultIdentificator.BURNAUTOISO_RL1G_AB2,
                        ResultIdentificator.BURNAUTOISO_RL1G_PI, ResultIdentificator.BURNAUTOISO_RL1G_DAR, ResultIdentificator.BURNAUTOISO_RL1G_IISO, ResultIdentificator.BURNAUTOISO_RL1G_CISO, ResultIdentificator.BURNAUTOISO_RL1G_LISO,
                        ResultIdentificator.BURNAUTOISO_RL1G_TISO, ResultIdentificator.BURNAUTOISO_RL1G_TPISO, ResultIdentificator.BURNAUTOISO_RL1G_UNISO, ResultIdentificator.BURNAUTOISO_RL1G_TMEAS, ResultIdentificator.BURNAUTOISO_RL1G_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL1G_LIMITI, ResultIdentificator.BURNAUTOISO_RL1G_HILE, ResultIdentificator.BURNAUTOISO_RL1G_ACDC, ResultIdentificator.BURNAUTOISO_L1G, data.B0, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL1G_CAPACITY, ResultIdentificator.BURNAUTOISO_RL1G_LENGTH, ResultIdentificator.BURNAUTOISO_RL1G_RX, supportLength
                        );
                    // After the 23 pair identificators each call passes the pair identificator
                    // (here BURNAUTOISO_L2G), the pair's B flag (here data.B1), float.NaN, the
                    // constant true, then the CAPACITY, LENGTH and RX identificators and
                    // supportLength. float.NaN and true are the same literals in every call in
                    // this method, so only the pair source, the identificators and the B flag vary
                    // between calls.
                    resultset = Generate_BURN_DD(data.Auto_3Cable.L2G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit,
                        ResultIdentificator.BURNAUTOISO_RL2G_VERDICT, ResultIdentificator.BURNAUTOISO_RL2G_RISO, ResultIdentificator.BURNAUTOISO_RL2G_UISO, ResultIdentificator.BURNAUTOISO_RL2G_RA, ResultIdentificator.BURNAUTOISO_RL2G_UN,
                        ResultIdentificator.BURNAUTOISO_RL2G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2G_AB1, ResultIdentificator.BURNAUTOISO_RL2G_AB2,
                        ResultIdentificator.BURNAUTOISO_RL2G_PI, ResultIdentificator.BURNAUTOISO_RL2G_DAR, ResultIdentificator.BURNAUTOISO_RL2G_IISO, ResultIdentificator.BURNAUTOISO_RL2G_CISO, ResultIdentificator.BURNAUTOISO_RL2G_LISO,
                        ResultIdentificator.BURNAUTOISO_RL2G_TISO, ResultIdentificator.BURNAUTOISO_RL2G_TPISO, ResultIdentificator.BURNAUTOISO_RL2G_UNISO, ResultIdentificator.BURNAUTOISO_RL2G_TMEAS, ResultIdentificator.BURNAUTOISO_RL2G_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL2G_LIMITI, ResultIdentificator.BURNAUTOISO_RL2G_HILE, ResultIdentificator.BURNAUTOISO_RL2G_ACDC, ResultIdentificator.BURNAUTOISO_L2G, data.B1, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL2G_CAPACITY, ResultIdentificator.BURNAUTOISO_RL2G_LENGTH, ResultIdentificator.BURNAUTOISO_RL2G_RX, supportLength
                        );
                    // L3G completes this branch with data.B2. The calls run L1G, L2G, L3G and each
                    // one appends after the last, so that is also the order of the pair blocks in
                    // Results.
                    resultset = Generate_BURN_DD(data.Auto_3Cable.L3G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit,
                        ResultIdentificator.BURNAUTOISO_RL3G_VERDICT, ResultIdentificator.BURNAUTOISO_RL3G_RISO, ResultIdentificator.BURNAUTOISO_RL3G_UISO, ResultIdentificator.BURNAUTOISO_RL3G_RA, ResultIdentificator.BURNAUTOISO_RL3G_UN,
                        ResultIdentificator.BURNAUTOISO_RL3G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL3G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3G_AB1, ResultIdentificator.BURNAUTOISO_RL3G_AB2,
                        ResultIdentificator.BURNAUTOISO_RL3G_PI, ResultIdentificator.BURNAUTOISO_RL3G_DAR, ResultIdentificator.BURNAUTOISO_RL3G_IISO, ResultIdentificator.BURNAUTOISO_RL3G_CISO, ResultIdentificator.BURNAUTOISO_RL3G_LISO,
                        ResultIdentificator.BURNAUTOISO_RL3G_TISO, ResultIdentificator.BURNAUTOISO_RL3G_TPISO, ResultIdentificator.BURNAUTOISO_RL3G_UNISO, ResultIdentificator.BURNAUTOISO_RL3G_TMEAS, ResultIdentificator.BURNAUTOISO_RL3G_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL3G_LIMITI, ResultIdentificator.BURNAUTOISO_RL3G_HILE, ResultIdentificator.BURNAUTOISO_RL3G_ACDC, ResultIdentificator.BURNAUTOISO_L3G, data.B2, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL3G_CAPACITY, ResultIdentificator.BURNAUTOISO_RL3G_LENGTH, ResultIdentificator.BURNAUTOISO_RL3G_RX, supportLength
                        );
                    // The overall capacity entry is written only when supportLength is false. When
                    // it is true no BURNAUTOISO_CAPACITY entry is added here; the per-pair
                    // CAPACITY and LENGTH identificators, together with supportLength itself, have
                    // already gone to each Generate_BURN_DD call above.
                    if (!supportLength)
                    {
                        // A single capacity entry for the whole measurement, not one per pair,
                        // built from the sub-record's own Capacity field.
                        result = new Result();
                        result.Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY;
                        // Format maps the raw data.Auto_3Cable.Capacity onto the Ranges.CxRanges
                        // table and returns an object whose Value and Unit are read separately
                        // below; Value is checked for a marker before Unit is used.
                        var CXR = Format(Ranges.CxRanges, data.Auto_3Cable.Capacity);
                        // When Value is exactly the text UFL the entry shows three dashes and the
                        // unit is dropped entirely, so no number ever appears with that marker.
                        if (CXR.Value == "UFL")
                        {
                            result.Value = "---";
                        } else
                        {
                            // Otherwise value and unit are joined with one space; for instance a
                            // Value of 4.70 with a Unit of nF would read 4.70 nF.
                            result.Value = CXR.Value + " " + CXR.Unit;
                        }
                        // Added after all pair blocks, so when present it sits between the last
                        // pair's entries and the layout label.
                        resultset.Results.Add(result);
                    }

                    // The layout label is a fixed string per branch rather than anything read from
                    // data. The three cable branches reuse the same L1G, L2G and L3G
                    // identificators, and the wire branches share theirs, so this label is the one
                    // entry that tells which branch built the list.
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNRISO_CABLE;
                    result.Value = "3-cable AUTO-ISO®";
                    resultset.Results.Add(result);
                    result = new Result();
                    // Time entry follows the label in every branch.
                    result.Identificator = ResultIdentificator.BURNAUTOISO_TIME;
                    var un_ = new System.DateTime(1970, 1, 1, 0, 0, 0);
                    un_ = un_.AddSeconds(Convert.ToDouble(data.Auto_3Cable.TimeStamp));
                    // ToString with no format uses the current culture, so the same TimeStamp
                    // gives different text on machines with different regional settings; anything
                    // that parses this value back must use the same culture.
                    result.Value = un_.ToString();
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.GT_FLAG;
                    // Only GT_FLAG.Voltage maps to U. Every other value of GT_flag, including a
                    // number outside the named members, maps to I, so the entry is never empty.
                    if (data.Auto_3Cable.GT_flag == GT_FLAG.Voltage)
                    {
                        result.Value = "U";
                    } else
                    {
                        result.Value = "I";
                    }
                    resultset.Results.Add(result);
                // Ends the branch; the set now holds this layout's entries appended to whatever it
                // held on entry.
                break;


                // Same sequence as the three-cable branch, read from data.Auto_4Cable, with a
                // fourth pair NG added after L1G, L2G and L3G and tied to data.B3. Four pair
                // blocks are written.
                case TYPE_RISO.AutoISO_5000_4Cable:
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNAUTOISO;
                    // Identical header text to the other branches.
                    result.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNRISO_LIMIT;
                    // Limit text comes from data.Auto_4Cable here; the three-cable sub-record is
                    // not consulted.
                    result.Value = data.Auto_4Cable.Limit ? "YES" : "NO";
                    resultset.Results.Add(result);
                    // The L1G, L2G and L3G calls in this branch pass exactly the same
                    // identificators and B flags (B0, B1, B2) as the three-cable branch; only the
                    // source sub-record and its shared settings differ.
                    resultset = Generate_BURN_DD(data.Auto_4Cable.L1G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
                        ResultIdentificator.BURNAUTOISO_RL1G_VERDICT, ResultIdentificator.BURNAUTOISO_RL1G_RISO, ResultIdentificator.BURNAUTOISO_RL1G_UISO, ResultIdentificator.BURNAUTOISO_RL1G_RA, ResultIdentificator.BURNAUTOISO_RL1G_UN,
                        ResultIdentificator.BURNAUTOISO_RL1G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1G_AB1, ResultIdentificator.BURNAUTOISO_RL1G_AB2,
                        ResultIdentificator.BURNAUTOISO_RL1G_PI, ResultIdentificator.BURNAUTOISO_RL1G_DAR, ResultIdentificator.BURNAUTOISO_RL1G_IISO, ResultIdentificator.BURNAUTOISO_RL1G_CISO, ResultIdentificator.BURNAUTOISO_RL1G_LISO,
                        ResultIdentificator.BURNAUTOISO_RL1G_TISO, ResultIdentificator.BURNAUTOISO_RL1G_TPISO, ResultIdentificator.BURNAUTOISO_RL1G_UNISO, ResultIdentificator.BURNAUTOISO_RL1G_TMEAS, ResultIdentificator.BURNAUTOISO_RL1G_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL1G_LIMITI, ResultIdentificator.BURNAUTOISO_RL1G_HILE, ResultIdentificator.BURNAUTOISO_RL1G_ACDC, ResultIdentificator.BURNAUTOISO_L1G, data.B0, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL1G_CAPACITY, ResultIdentificator.BURNAUTOISO_RL1G_LENGTH, ResultIdentificator.BURNAUTOISO_RL1G_RX, supportLength
                        );
                    // Second of four pair blocks, reading data.Auto_4Cable.L2G with data.B1.
                    resultset = Generate_BURN_DD(data.Auto_4Cable.L2G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
                        ResultIdentificator.BURNAUTOISO_RL2G_VERDICT, ResultIdentificator.BURNAUTOISO_RL2G_RISO, ResultIdentificator.BURNAUTOISO_RL2G_UISO, ResultIdentificator.BURNAUTOISO_RL2G_RA, ResultIdentificator.BURNAUTOISO_RL2G_UN,
                        ResultIdentificator.BURNAUTOISO_RL2G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2G_AB1, ResultIdentificator.BURNAUTOISO_RL2G_AB2,
                        ResultIdentificator.BURNAUTOISO_RL2G_PI, ResultIdentificator.BURNAUTOISO_RL2G_DAR, ResultIdentificator.BURNAUTOISO_RL2G_IISO, ResultIdentificator.BURNAUTOISO_RL2G_CISO, ResultIdentificator.BURNAUTOISO_RL2G_LISO,
                        ResultIdentificator.BURNAUTOISO_RL2G_TISO, ResultIdentificator.BURNAUTOISO_RL2G_TPISO, ResultIdentificator.BURNAUTOISO_RL2G_UNISO, ResultIdentificator.BURNAUTOISO_RL2G_TMEAS, ResultIdentificator.BURNAUTOISO_RL2G_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL2G_LIMITI, ResultIdentificator.BURNAUTOISO_RL2G_HILE, ResultIdentificator.BURNAUTOISO_RL2G_ACDC, ResultIdentificator.BURNAUTOISO_L2G, data.B1, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL2G_CAPACITY, ResultIdentificator.BURNAUTOISO_RL2G_LENGTH, ResultIdentificator.BURNAUTOISO_RL2G_RX, supportLength
                        );
                    // Third block, L3G with data.B2, still evaluated against Auto_4Cable's
                    // absorption_flag, Un, RA and Limit.
                    resultset = Generate_BURN_DD(data.Auto_4Cable.L3G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
                        ResultIdentificator.BURNAUTOISO_RL3G_VERDICT, ResultIdentificator.BURNAUTOISO_RL3G_RISO, ResultIdentificator.BURNAUTOISO_RL3G_UISO, ResultIdentificator.BURNAUTOISO_RL3G_RA, ResultIdentificator.BURNAUTOISO_RL3G_UN,
                        ResultIdentificator.BURNAUTOISO_RL3G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL3G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3G_AB1, ResultIdentificator.BURNAUTOISO_RL3G_AB2,
                        ResultIdentificator.BURNAUTOISO_RL3G_PI, ResultIdentificator.BURNAUTOISO_RL3G_DAR, ResultIdentificator.BURNAUTOISO_RL3G_IISO, ResultIdentificator.BURNAUTOISO_RL3G_CISO, ResultIdentificator.BURNAUTOISO_RL3G_LISO,
                        ResultIdentificator.BURNAUTOISO_RL3G_TISO, ResultIdentificator.BURNAUTOISO_RL3G_TPISO, ResultIdentificator.BURNAUTOISO_RL3G_UNISO, ResultIdentificator.BURNAUTOISO_RL3G_TMEAS, ResultIdentificator.BURNAUTOISO_RL3G_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL3G_LIMITI, ResultIdentificator.BURNAUTOISO_RL3G_HILE, ResultIdentificator.BURNAUTOISO_RL3G_ACDC, ResultIdentificator.BURNAUTOISO_L3G, data.B2, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL3G_CAPACITY, ResultIdentificator.BURNAUTOISO_RL3G_LENGTH, ResultIdentificator.BURNAUTOISO_RL3G_RX, supportLength
                        );
                    // NG uses its own BURNAUTOISO_RNG_* identificators, the pair identificator
                    // BURNAUTOISO_NG and data.B3. Apart from the label, its entries are what set
                    // this branch's list apart from the three-cable one.
                    resultset = Generate_BURN_DD(data.Auto_4Cable.NG, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
                        ResultIdentificator.BURNAUTOISO_RNG_VERDICT, ResultIdentificator.BURNAUTOISO_RNG_RISO, ResultIdentificator.BURNAUTOISO_RNG_UISO, ResultIdentificator.BURNAUTOISO_RNG_RA, ResultIdentificator.BURNAUTOISO_RNG_UN,
                        ResultIdentificator.BURNAUTOISO_RNG_Rt1ISO, ResultIdentificator.BURNAUTOISO_RNG_Rt2ISO, ResultIdentificator.BURNAUTOISO_RNG_Rt3ISO, ResultIdentificator.BURNAUTOISO_RNG_AB1, ResultIdentificator.BURNAUTOISO_RNG_AB2,
                        ResultIdentificator.BURNAUTOISO_RNG_PI, ResultIdentificator.BURNAUTOISO_RNG_DAR, ResultIdentificator.BURNAUTOISO_RNG_IISO, ResultIdentificator.BURNAUTOISO_RNG_CISO, ResultIdentificator.BURNAUTOISO_RNG_LISO,
                        ResultIdentificator.BURNAUTOISO_RNG_TISO, ResultIdentificator.BURNAUTOISO_RNG_TPISO, ResultIdentificator.BURNAUTOISO_RNG_UNISO, ResultIdentificator.BURNAUTOISO_RNG_TMEAS, ResultIdentificator.BURNAUTOISO_RNG_NOISE,
                        ResultIdentificator.BURNAUTOISO_RNG_LIMITI, ResultIdentificator.BURNAUTOISO_RNG_HILE, ResultIdentificator.BURNAUTOISO_RNG_ACDC, ResultIdentificator.BURNAUTOISO_NG, data.B3, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RNG_CAPACITY, ResultIdentificator.BURNAUTOISO_RNG_LENGTH, ResultIdentificator.BURNAUTOISO_RNG_RX, supportLength
                        );
                    // Same optional capacity step, now reading data.Auto_4Cable.Capacity; it still
                    // yields one overall entry when written.
                    if (!supportLength)
                    {
                        result = new Result();
                        result.Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY;
                        var CXR = Format(Ranges.CxRanges, data.Auto_4Cable.Capacity);
                        // The UFL marker again becomes three dashes with no unit.
                        if (CXR.Value == "UFL")
                        {
                            result.Value = "---";
                        }
                        else
                        {
                            result.Value = CXR.Value + " " + CXR.Unit;
                        }
                        resultset.Results.Add(result);
                    }

                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNRISO_CABLE;
                    // Fixed label for the four-cable layout.
                    result.Value = "4-cable AUTO-ISO®";
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNAUTOISO_TIME;
                    var un = new System.DateTime(1970, 1, 1, 0, 0, 0);
                    // Seconds from data.Auto_4Cable.TimeStamp are added to the same base; the
                    // other sub-records' timestamps are not used.
                    un = un.AddSeconds(Convert.ToDouble(data.Auto_4Cable.TimeStamp));
                    result.Value = un.ToString();
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.GT_FLAG;
                    // Flag read from data.Auto_4Cable.GT_flag, Voltage to U and anything else to
                    // I.
                    if (data.Auto_4Cable.GT_flag == GT_FLAG.Voltage)
                    {
                        result.Value = "U";
                    }
                    else
                    {
                        result.Value = "I";
                    }
                    resultset.Results.Add(result);
                    // Ends the four-cable branch.
                    break;

                // Five-cable layout from data.Auto_5Cable: the four-cable pairs plus PEG, tied to
                // data.B4. Five pair blocks are written in L1G, L2G, L3G, NG, PEG order.
                case TYPE_RISO.AutoISO_5000_5Cable:
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNAUTOISO;
                    result.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNRISO_LIMIT;
                    // Limit text and the Limit passed to all five blocks come from
                    // data.Auto_5Cable.
                    result.Value = data.Auto_5Cable.Limit ? "YES" : "NO";
                    resultset.Results.Add(result);
                    // L1G again uses data.B0 and the BURNAUTOISO_RL1G_* identificators, as in both
                    // other cable branches.
                    resultset = Generate_BURN_DD(data.Auto_5Cable.L1G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
                        ResultIdentificator.BURNAUTOISO_RL1G_VERDICT, ResultIdentificator.BURNAUTOISO_RL1G_RISO, ResultIdentificator.BURNAUTOISO_RL1G_UISO, ResultIdentificator.BURNAUTOISO_RL1G_RA, ResultIdentificator.BURNAUTOISO_RL1G_UN,
                        ResultIdentificator.BURNAUTOISO_RL1G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1G_AB1, ResultIdentificator.BURNAUTOISO_RL1G_AB2,
                        ResultIdentificator.BURNAUTOISO_RL1G_PI, ResultIdentificator.BURNAUTOISO_RL1G_DAR, ResultIdentificator.BURNAUTOISO_RL1G_IISO, ResultIdentificator.BURNAUTOISO_RL1G_CISO, ResultIdentificator.BURNAUTOISO_RL1G_LISO,
                        ResultIdentificator.BURNAUTOISO_RL1G_TISO, ResultIdentificator.BURNAUTOISO_RL1G_TPISO, ResultIdentificator.BURNAUTOISO_RL1G_UNISO, ResultIdentificator.BURNAUTOISO_RL1G_TMEAS, ResultIdentificator.BURNAUTOISO_RL1G_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL1G_LIMITI, ResultIdentificator.BURNAUTOISO_RL1G_HILE, ResultIdentificator.BURNAUTOISO_RL1G_ACDC, ResultIdentificator.BURNAUTOISO_L1G, data.B0, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL1G_CAPACITY, ResultIdentificator.BURNAUTOISO_RL1G_LENGTH, ResultIdentificator.BURNAUTOISO_RL1G_RX, supportLength
                        );
                    // L2G with data.B1.
                    resultset = Generate_BURN_DD(data.Auto_5Cable.L2G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
                        ResultIdentificator.BURNAUTOISO_RL2G_VERDICT, ResultIdentificator.BURNAUTOISO_RL2G_RISO, ResultIdentificator.BURNAUTOISO_RL2G_UISO, ResultIdentificator.BURNAUTOISO_RL2G_RA, ResultIdentificator.BURNAUTOISO_RL2G_UN,
                        ResultIdentificator.BURNAUTOISO_RL2G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2G_AB1, ResultIdentificator.BURNAUTOISO_RL2G_AB2,
                        ResultIdentificator.BURNAUTOISO_RL2G_PI, ResultIdentificator.BURNAUTOISO_RL2G_DAR, ResultIdentificator.BURNAUTOISO_RL2G_IISO, ResultIdentificator.BURNAUTOISO_RL2G_CISO, ResultIdentificator.BURNAUTOISO_RL2G_LISO,
                        ResultIdentificator.BURNAUTOISO_RL2G_TISO, ResultIdentificator.BURNAUTOISO_RL2G_TPISO, ResultIdentificator.BURNAUTOISO_RL2G_UNISO, ResultIdentificator.BURNAUTOISO_RL2G_TMEAS, ResultIdentificator.BURNAUTOISO_RL2G_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL2G_LIMITI, ResultIdentificator.BURNAUTOISO_RL2G_HILE, ResultIdentificator.BURNAUTOISO_RL2G_ACDC, ResultIdentificator.BURNAUTOISO_L2G, data.B1, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL2G_CAPACITY, ResultIdentificator.BURNAUTOISO_RL2G_LENGTH, ResultIdentificator.BURNAUTOISO_RL2G_RX, supportLength
                        );
                    // L3G with data.B2.
                    resultset = Generate_BURN_DD(data.Auto_5Cable.L3G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
                        ResultIdentificator.BURNAUTOISO_RL3G_VERDICT, ResultIdentificator.BURNAUTOISO_RL3G_RISO, ResultIdentificator.BURNAUTOISO_RL3G_UISO, ResultIdentificator.BURNAUTOISO_RL3G_RA, ResultIdentificator.BURNAUTOISO_RL3G_UN,
                        ResultIdentificator.BURNAUTOISO_RL3G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL3G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3G_AB1, ResultIdentificator.BURNAUTOISO_RL3G_AB2,
                        ResultIdentificator.BURNAUTOISO_RL3G_PI, ResultIdentificator.BURNAUTOISO_RL3G_DAR, ResultIdentificator.BURNAUTOISO_RL3G_IISO, ResultIdentificator.BURNAUTOISO_RL3G_CISO, ResultIdentificator.BURNAUTOISO_RL3G_LISO,
                        ResultIdentificator.BURNAUTOISO_RL3G_TISO, ResultIdentificator.BURNAUTOISO_RL3G_TPISO, ResultIdentificator.BURNAUTOISO_RL3G_UNISO, ResultIdentificator.BURNAUTOISO_RL3G_TMEAS, ResultIdentificator.BURNAUTOISO_RL3G_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL3G_LIMITI, ResultIdentificator.BURNAUTOISO_RL3G_HILE, ResultIdentificator.BURNAUTOISO_RL3G_ACDC, ResultIdentificator.BURNAUTOISO_L3G, data.B2, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL3G_CAPACITY, ResultIdentificator.BURNAUTOISO_RL3G_LENGTH, ResultIdentificator.BURNAUTOISO_RL3G_RX, supportLength
                        );
                    // NG keeps data.B3 as in the four-cable branch, so across cable layouts a
                    // given pair always reads the same B field.
                    resultset = Generate_BURN_DD(data.Auto_5Cable.NG, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
                        ResultIdentificator.BURNAUTOISO_RNG_VERDICT, ResultIdentificator.BURNAUTOISO_RNG_RISO, ResultIdentificator.BURNAUTOISO_RNG_UISO, ResultIdentificator.BURNAUTOISO_RNG_RA, ResultIdentificator.BURNAUTOISO_RNG_UN,
                        ResultIdentificator.BURNAUTOISO_RNG_Rt1ISO, ResultIdentificator.BURNAUTOISO_RNG_Rt2ISO, ResultIdentificator.BURNAUTOISO_RNG_Rt3ISO, ResultIdentificator.BURNAUTOISO_RNG_AB1, ResultIdentificator.BURNAUTOISO_RNG_AB2,
                        ResultIdentificator.BURNAUTOISO_RNG_PI, ResultIdentificator.BURNAUTOISO_RNG_DAR, ResultIdentificator.BURNAUTOISO_RNG_IISO, ResultIdentificator.BURNAUTOISO_RNG_CISO, ResultIdentificator.BURNAUTOISO_RNG_LISO,
                        ResultIdentificator.BURNAUTOISO_RNG_TISO, ResultIdentificator.BURNAUTOISO_RNG_TPISO, ResultIdentificator.BURNAUTOISO_RNG_UNISO, ResultIdentificator.BURNAUTOISO_RNG_TMEAS, ResultIdentificator.BURNAUTOISO_RNG_NOISE,
                        ResultIdentificator.BURNAUTOISO_RNG_LIMITI, ResultIdentificator.BURNAUTOISO_RNG_HILE, ResultIdentificator.BURNAUTOISO_RNG_ACDC, ResultIdentificator.BURNAUTOISO_NG, data.B3, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RNG_CAPACITY, ResultIdentificator.BURNAUTOISO_RNG_LENGTH, ResultIdentificator.BURNAUTOISO_RNG_RX, supportLength
                        );
                    // PEG appears only in this branch and uses data.B4 with the BURNAUTOISO_RPEG_*
                    // identificators and BURNAUTOISO_PEG. It is the last pair block, so the
                    // capacity entry, when written, follows it directly.
                    resultset = Generate_BURN_DD(data.Auto_5Cable.PEG, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
                        ResultIdentificator.BURNAUTOISO_RPEG_VERDICT, ResultIdentificator.BURNAUTOISO_RPEG_RISO, ResultIdentificator.BURNAUTOISO_RPEG_UISO, ResultIdentificator.BURNAUTOISO_RPEG_RA, ResultIdentificator.BURNAUTOISO_RPEG_UN,
                        ResultIdentificator.BURNAUTOISO_RPEG_Rt1ISO, ResultIdentificator.BURNAUTOISO_RPEG_Rt2ISO, ResultIdentificator.BURNAUTOISO_RPEG_Rt3ISO, ResultIdentificator.BURNAUTOISO_RPEG_AB1, ResultIdentificator.BURNAUTOISO_RPEG_AB2,
                        ResultIdentificator.BURNAUTOISO_RPEG_PI, ResultIdentificator.BURNAUTOISO_RPEG_DAR, ResultIdentificator.BURNAUTOISO_RPEG_IISO, ResultIdentificator.BURNAUTOISO_RPEG_CISO, ResultIdentificator.BURNAUTOISO_RPEG_LISO,
                        ResultIdentificator.BURNAUTOISO_RPEG_TISO, ResultIdentificator.BURNAUTOISO_RPEG_TPISO, ResultIdentificator.BURNAUTOISO_RPEG_UNISO, ResultIdentificator.BURNAUTOISO_RPEG_TMEAS, ResultIdentificator.BURNAUTOISO_RPEG_NOISE,
                        ResultIdentificator.BURNAUTOISO_RPEG_LIMITI, ResultIdentificator.BURNAUTOISO_RPEG_HILE, ResultIdentificator.BURNAUTOISO_RPEG_ACDC, ResultIdentificator.BURNAUTOISO_PEG, data.B4, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RPEG_CAPACITY, ResultIdentificator.BURNAUTOISO_RPEG_LENGTH, ResultIdentificator.BURNAUTOISO_RPEG_RX, supportLength
                        );
                    if (!supportLength)
                    {
                        result = new Result();
                        result.Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY;
                        // Overall capacity from data.Auto_5Cable.Capacity, formatted through the
                        // same Ranges.CxRanges table.
                        var CXR = Format(Ranges.CxRanges, data.Auto_5Cable.Capacity);
                        if (CXR.Value == "UFL")
                        {
                            result.Value = "---";
                        }
                        else
                        {
                            result.Value = CXR.Value + " " + CXR.Unit;
                        }
                        resultset.Results.Add(result);
                    }

                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNRISO_CABLE;
                    // Fixed label for the five-cable layout.
                    result.Value = "5-cable AUTO-ISO®";
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNAUTOISO_TIME;
                    var dz = new System.DateTime(1970, 1, 1, 0, 0, 0);
                    // Timestamp taken from data.Auto_5Cable.
                    dz = dz.AddSeconds(Convert.ToDouble(data.Auto_5Cable.TimeStamp));
                    result.Value = dz.ToString();
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.GT_FLAG;
                    // Flag from data.Auto_5Cable.GT_flag.
                    if (data.Auto_5Cable.GT_flag == GT_FLAG.Voltage)
                    {
                        result.Value = "U";
                    }
                    else
                    {
                        result.Value = "I";
                    }
                    resultset.Results.Add(result);
                    // Ends the five-cable branch.
                    break;

                // Three-wire layout from data.Auto_3Wire with pairs NPE, L1N and L1PE. The B flags
                // are not in call order: NPE uses B0, L1N uses B2 and L1PE uses B1. In every wire
                // branch each pair keeps the same B index (NPE B0, L1PE B1, L1N B2, L2N B3, L3N
                // B4, L1L2 B5, L1L3 B6, L2L3 B7, L2PE B8, L3PE B9), so reordering calls must not
                // change which B field travels with which pair.
                case TYPE_RISO.AutoISO_5000_3Wire:
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNAUTOISO;
                    result.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNRISO_LIMIT;
                    // Limit from data.Auto_3Wire, shown as YES or NO and reused for all three
                    // blocks.
                    result.Value = data.Auto_3Wire.Limit ? "YES" : "NO";
                    resultset.Results.Add(result);
                    // NPE block first, so its entries come before the L1N and L1PE entries in
                    // Results.
                    resultset = Generate_BURN_DD(data.Auto_3Wire.NPE, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RNPE_VERDICT, ResultIdentificator.BURNAUTOISO_RNPE_RISO, ResultIdentificator.BURNAUTOISO_RNPE_UISO, ResultIdentificator.BURNAUTOISO_RNPE_RA, ResultIdentificator.BURNAUTOISO_RNPE_UN,
                        ResultIdentificator.BURNAUTOISO_RNPE_Rt1ISO, ResultIdentificator.BURNAUTOISO_RNPE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RNPE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RNPE_AB1, ResultIdentificator.BURNAUTOISO_RNPE_AB2,
                        ResultIdentificator.BURNAUTOISO_RNPE_PI, ResultIdentificator.BURNAUTOISO_RNPE_DAR, ResultIdentificator.BURNAUTOISO_RNPE_IISO, ResultIdentificator.BURNAUTOISO_RNPE_CISO, ResultIdentificator.BURNAUTOISO_RNPE_LISO,
                        ResultIdentificator.BURNAUTOISO_RNPE_TISO, ResultIdentificator.BURNAUTOISO_RNPE_TPISO, ResultIdentificator.BURNAUTOISO_RNPE_UNISO, ResultIdentificator.BURNAUTOISO_RNPE_TMEAS, ResultIdentificator.BURNAUTOISO_RNPE_NOISE,
                        ResultIdentificator.BURNAUTOISO_RNPE_LIMITI, ResultIdentificator.BURNAUTOISO_RNPE_HILE, ResultIdentificator.BURNAUTOISO_RNPE_ACDC, ResultIdentificator.BURNAUTOISO_NPE, data.B0, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RNPE_CAPACITY, ResultIdentificator.BURNAUTOISO_RNPE_LENGTH, ResultIdentificator.BURNAUTOISO_RNPE_RX, supportLength
                        );
                    // L1N takes data.B2 although it is only the second call.
                    resultset = Generate_BURN_DD(data.Auto_3Wire.L1N, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL1N_VERDICT, ResultIdentificator.BURNAUTOISO_RL1N_RISO, ResultIdentificator.BURNAUTOISO_RL1N_UISO, ResultIdentificator.BURNAUTOISO_RL1N_RA, ResultIdentificator.BURNAUTOISO_RL1N_UN,
                        ResultIdentificator.BURNAUTOISO_RL1N_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1N_AB1, ResultIdentificator.BURNAUTOISO_RL1N_AB2,
                        ResultIdentificator.BURNAUTOISO_RL1N_PI, ResultIdentificator.BURNAUTOISO_RL1N_DAR, ResultIdentificator.BURNAUTOISO_RL1N_IISO, ResultIdentificator.BURNAUTOISO_RL1N_CISO, ResultIdentificator.BURNAUTOISO_RL1N_LISO,
                        ResultIdentificator.BURNAUTOISO_RL1N_TISO, ResultIdentificator.BURNAUTOISO_RL1N_TPISO, ResultIdentificator.BURNAUTOISO_RL1N_UNISO, ResultIdentificator.BURNAUTOISO_RL1N_TMEAS, ResultIdentificator.BURNAUTOISO_RL1N_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL1N_LIMITI, ResultIdentificator.BURNAUTOISO_RL1N_HILE, ResultIdentificator.BURNAUTOISO_RL1N_ACDC, ResultIdentificator.BURNAUTOISO_L1N, data.B2, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL1N_CAPACITY, ResultIdentificator.BURNAUTOISO_RL1N_LENGTH, ResultIdentificator.BURNAUTOISO_RL1N_RX, supportLength
                        );
                    // L1PE takes data.B1 although it is the third call; the B index follows the
                    // pair, not the position in the sequence.
                    resultset = Generate_BURN_DD(data.Auto_3Wire.L1PE, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL1PE_VERDICT, ResultIdentificator.BURNAUTOISO_RL1PE_RISO, ResultIdentificator.BURNAUTOISO_RL1PE_UISO, ResultIdentificator.BURNAUTOISO_RL1PE_RA, ResultIdentificator.BURNAUTOISO_RL1PE_UN,
                        ResultIdentificator.BURNAUTOISO_RL1PE_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1PE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1PE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1PE_AB1, ResultIdentificator.BURNAUTOISO_RL1PE_AB2,
                        ResultIdentificator.BURNAUTOISO_RL1PE_PI, ResultIdentificator.BURNAUTOISO_RL1PE_DAR, ResultIdentificator.BURNAUTOISO_RL1PE_IISO, ResultIdentificator.BURNAUTOISO_RL1PE_CISO, ResultIdentificator.BURNAUTOISO_RL1PE_LISO,
                        ResultIdentificator.BURNAUTOISO_RL1PE_TISO, ResultIdentificator.BURNAUTOISO_RL1PE_TPISO, ResultIdentificator.BURNAUTOISO_RL1PE_UNISO, ResultIdentificator.BURNAUTOISO_RL1PE_TMEAS, ResultIdentificator.BURNAUTOISO_RL1PE_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL1PE_LIMITI, ResultIdentificator.BURNAUTOISO_RL1PE_HILE, ResultIdentificator.BURNAUTOISO_RL1PE_ACDC, ResultIdentificator.BURNAUTOISO_L1PE, data.B1, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL1PE_CAPACITY, ResultIdentificator.BURNAUTOISO_RL1PE_LENGTH, ResultIdentificator.BURNAUTOISO_RL1PE_RX, supportLength
                        );
                    // Capacity step for this branch, gated on supportLength like the others.
                    if (!supportLength)
                    {
                        result = new Result();
                        result.Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY;
                        // Overall capacity from data.Auto_3Wire.Capacity.
                        var CXR = Format(Ranges.CxRanges, data.Auto_3Wire.Capacity);
                        if (CXR.Value == "UFL")
                        {
                            result.Value = "---";
                        }
                        else
                        {
                            result.Value = CXR.Value + " " + CXR.Unit;
                        }
                        resultset.Results.Add(result);
                    }

                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNRISO_CABLE;
                    // Fixed label for the three-wire layout.
                    result.Value = "3-wire AUTO-ISO®";
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNAUTOISO_TIME;
                    var es = new System.DateTime(1970, 1, 1, 0, 0, 0);
                    // Timestamp taken from data.Auto_3Wire.
                    es = es.AddSeconds(Convert.ToDouble(data.Auto_3Wire.TimeStamp));
                    result.Value = es.ToString();
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.GT_FLAG;
                    // Flag from data.Auto_3Wire.GT_flag.
                    if (data.Auto_3Wire.GT_flag == GT_FLAG.Voltage)
                    {
                        result.Value = "U";
                    }
                    else
                    {
                        result.Value = "I";
                    }
                    resultset.Results.Add(result);
                    // Ends the three-wire branch.
                    break;

                // Four-wire layout from data.Auto_4Wire with six pairs: L1N, L2N, L3N, then L1L2,
                // L1L3, L2L3. There is no NPE or PE pair, so data.B0, data.B1, data.B8 and data.B9
                // are not read here; the flags run B2 to B7 in call order.
                case TYPE_RISO.AutoISO_5000_4Wire:
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNAUTOISO;
                    result.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNRISO_LIMIT;
                    // Limit from data.Auto_4Wire.
                    result.Value = data.Auto_4Wire.Limit ? "YES" : "NO";
                    resultset.Results.Add(result);
                    // L1N uses data.B2 and the same identificators as in the three-wire branch, so
                    // the two branches' L1N blocks differ only in their source sub-record and
                    // shared settings.
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L1N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL1N_VERDICT, ResultIdentificator.BURNAUTOISO_RL1N_RISO, ResultIdentificator.BURNAUTOISO_RL1N_UISO, ResultIdentificator.BURNAUTOISO_RL1N_RA, ResultIdentificator.BURNAUTOISO_RL1N_UN,
                        ResultIdentificator.BURNAUTOISO_RL1N_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1N_AB1, ResultIdentificator.BURNAUTOISO_RL1N_AB2,
                        ResultIdentificator.BURNAUTOISO_RL1N_PI, ResultIdentificator.BURNAUTOISO_RL1N_DAR, ResultIdentificator.BURNAUTOISO_RL1N_IISO, ResultIdentificator.BURNAUTOISO_RL1N_CISO, ResultIdentificator.BURNAUTOISO_RL1N_LISO,
                        ResultIdentificator.BURNAUTOISO_RL1N_TISO, ResultIdentificator.BURNAUTOISO_RL1N_TPISO, ResultIdentificator.BURNAUTOISO_RL1N_UNISO, ResultIdentificator.BURNAUTOISO_RL1N_TMEAS, ResultIdentificator.BURNAUTOISO_RL1N_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL1N_LIMITI, ResultIdentificator.BURNAUTOISO_RL1N_HILE, ResultIdentificator.BURNAUTOISO_RL1N_ACDC, ResultIdentificator.BURNAUTOISO_L1N, data.B2, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL1N_CAPACITY, ResultIdentificator.BURNAUTOISO_RL1N_LENGTH, ResultIdentificator.BURNAUTOISO_RL1N_RX, supportLength
                        );
                    // L2N with data.B3.
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L2N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL2N_VERDICT, ResultIdentificator.BURNAUTOISO_RL2N_RISO, ResultIdentificator.BURNAUTOISO_RL2N_UISO, ResultIdentificator.BURNAUTOISO_RL2N_RA, ResultIdentificator.BURNAUTOISO_RL2N_UN,
                        ResultIdentificator.BURNAUTOISO_RL2N_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2N_AB1, ResultIdentificator.BURNAUTOISO_RL2N_AB2,
                        ResultIdentificator.BURNAUTOISO_RL2N_PI, ResultIdentificator.BURNAUTOISO_RL2N_DAR, ResultIdentificator.BURNAUTOISO_RL2N_IISO, ResultIdentificator.BURNAUTOISO_RL2N_CISO, ResultIdentificator.BURNAUTOISO_RL2N_LISO,
                        ResultIdentificator.BURNAUTOISO_RL2N_TISO, ResultIdentificator.BURNAUTOISO_RL2N_TPISO, ResultIdentificator.BURNAUTOISO_RL2N_UNISO, ResultIdentificator.BURNAUTOISO_RL2N_TMEAS, ResultIdentificator.BURNAUTOISO_RL2N_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL2N_LIMITI, ResultIdentificator.BURNAUTOISO_RL2N_HILE, ResultIdentificator.BURNAUTOISO_RL2N_ACDC, ResultIdentificator.BURNAUTOISO_L2N, data.B3, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL2N_CAPACITY, ResultIdentificator.BURNAUTOISO_RL2N_LENGTH, ResultIdentificator.BURNAUTOISO_RL2N_RX, supportLength
                        );
                    // L3N with data.B4 closes the three pairs ending in N.
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L3N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL3N_VERDICT, ResultIdentificator.BURNAUTOISO_RL3N_RISO, ResultIdentificator.BURNAUTOISO_RL3N_UISO, ResultIdentificator.BURNAUTOISO_RL3N_RA, ResultIdentificator.BURNAUTOISO_RL3N_UN,
                        ResultIdentificator.BURNAUTOISO_RL3N_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL3N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3N_AB1, ResultIdentificator.BURNAUTOISO_RL3N_AB2,
                        ResultIdentificator.BURNAUTOISO_RL3N_PI, ResultIdentificator.BURNAUTOISO_RL3N_DAR, ResultIdentificator.BURNAUTOISO_RL3N_IISO, ResultIdentificator.BURNAUTOISO_RL3N_CISO, ResultIdentificator.BURNAUTOISO_RL3N_LISO,
                        ResultIdentificator.BURNAUTOISO_RL3N_TISO, ResultIdentificator.BURNAUTOISO_RL3N_TPISO, ResultIdentificator.BURNAUTOISO_RL3N_UNISO, ResultIdentificator.BURNAUTOISO_RL3N_TMEAS, ResultIdentificator.BURNAUTOISO_RL3N_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL3N_LIMITI, ResultIdentificator.BURNAUTOISO_RL3N_HILE, ResultIdentificator.BURNAUTOISO_RL3N_ACDC, ResultIdentificator.BURNAUTOISO_L3N, data.B4, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL3N_CAPACITY, ResultIdentificator.BURNAUTOISO_RL3N_LENGTH, ResultIdentificator.BURNAUTOISO_RL3N_RX, supportLength
                        );
                    // L1L2 with data.B5 begins the three pairs named by two L terms.
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L1L2, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL1L2_VERDICT, ResultIdentificator.BURNAUTOISO_RL1L2_RISO, ResultIdentificator.BURNAUTOISO_RL1L2_UISO, ResultIdentificator.BURNAUTOISO_RL1L2_RA, ResultIdentificator.BURNAUTOISO_RL1L2_UN,
                        ResultIdentificator.BURNAUTOISO_RL1L2_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1L2_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1L2_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1L2_AB1, ResultIdentificator.BURNAUTOISO_RL1L2_AB2,
                        ResultIdentificator.BURNAUTOISO_RL1L2_PI, ResultIdentificator.BURNAUTOISO_RL1L2_DAR, ResultIdentificator.BURNAUTOISO_RL1L2_IISO, ResultIdentificator.BURNAUTOISO_RL1L2_CISO, ResultIdentificator.BURNAUTOISO_RL1L2_LISO,
                        ResultIdentificator.BURNAUTOISO_RL1L2_TISO, ResultIdentificator.BURNAUTOISO_RL1L2_TPISO, ResultIdentificator.BURNAUTOISO_RL1L2_UNISO, ResultIdentificator.BURNAUTOISO_RL1L2_TMEAS, ResultIdentificator.BURNAUTOISO_RL1L2_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL1L2_LIMITI, ResultIdentificator.BURNAUTOISO_RL1L2_HILE, ResultIdentificator.BURNAUTOISO_RL1L2_ACDC, ResultIdentificator.BURNAUTOISO_L1L2, data.B5, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL1L2_CAPACITY, ResultIdentificator.BURNAUTOISO_RL1L2_LENGTH, ResultIdentificator.BURNAUTOISO_RL1L2_RX, supportLength
                        );
                    // L1L3 with data.B6.
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L1L3, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL1L3_VERDICT, ResultIdentificator.BURNAUTOISO_RL1L3_RISO, ResultIdentificator.BURNAUTOISO_RL1L3_UISO, ResultIdentificator.BURNAUTOISO_RL1L3_RA, ResultIdentificator.BURNAUTOISO_RL1L3_UN,
                        ResultIdentificator.BURNAUTOISO_RL1L3_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1L3_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1L3_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1L3_AB1, ResultIdentificator.BURNAUTOISO_RL1L3_AB2,
                        ResultIdentificator.BURNAUTOISO_RL1L3_PI, ResultIdentificator.BURNAUTOISO_RL1L3_DAR, ResultIdentificator.BURNAUTOISO_RL1L3_IISO, ResultIdentificator.BURNAUTOISO_RL1L3_CISO, ResultIdentificator.BURNAUTOISO_RL1L3_LISO,
                        ResultIdentificator.BURNAUTOISO_RL1L3_TISO, ResultIdentificator.BURNAUTOISO_RL1L3_TPISO, ResultIdentificator.BURNAUTOISO_RL1L3_UNISO, ResultIdentificator.BURNAUTOISO_RL1L3_TMEAS, ResultIdentificator.BURNAUTOISO_RL1L3_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL1L3_LIMITI, ResultIdentificator.BURNAUTOISO_RL1L3_HILE, ResultIdentificator.BURNAUTOISO_RL1L3_ACDC, ResultIdentificator.BURNAUTOISO_L1L3, data.B6, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL1L3_CAPACITY, ResultIdentificator.BURNAUTOISO_RL1L3_LENGTH, ResultIdentificator.BURNAUTOISO_RL1L3_RX, supportLength
                        );
                    // L2L3 with data.B7 is the sixth and last pair block of this branch.
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L2L3, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL2L3_VERDICT, ResultIdentificator.BURNAUTOISO_RL2L3_RISO, ResultIdentificator.BURNAUTOISO_RL2L3_UISO, ResultIdentificator.BURNAUTOISO_RL2L3_RA, ResultIdentificator.BURNAUTOISO_RL2L3_UN,
                        ResultIdentificator.BURNAUTOISO_RL2L3_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2L3_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2L3_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2L3_AB1, ResultIdentificator.BURNAUTOISO_RL2L3_AB2,
                        ResultIdentificator.BURNAUTOISO_RL2L3_PI, ResultIdentificator.BURNAUTOISO_RL2L3_DAR, ResultIdentificator.BURNAUTOISO_RL2L3_IISO, ResultIdentificator.BURNAUTOISO_RL2L3_CISO, ResultIdentificator.BURNAUTOISO_RL2L3_LISO,
                        ResultIdentificator.BURNAUTOISO_RL2L3_TISO, ResultIdentificator.BURNAUTOISO_RL2L3_TPISO, ResultIdentificator.BURNAUTOISO_RL2L3_UNISO, ResultIdentificator.BURNAUTOISO_RL2L3_TMEAS, ResultIdentificator.BURNAUTOISO_RL2L3_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL2L3_LIMITI, ResultIdentificator.BURNAUTOISO_RL2L3_HILE, ResultIdentificator.BURNAUTOISO_RL2L3_ACDC, ResultIdentificator.BURNAUTOISO_L2L3, data.B7, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL2L3_CAPACITY, ResultIdentificator.BURNAUTOISO_RL2L3_LENGTH, ResultIdentificator.BURNAUTOISO_RL2L3_RX, supportLength
                        );
                    if (!supportLength)
                    {
                        result = new Result();
                        result.Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY;
                        // Overall capacity from data.Auto_4Wire.Capacity.
                        var CXR = Format(Ranges.CxRanges, data.Auto_4Wire.Capacity);
                        if (CXR.Value == "UFL")
                        {
                            result.Value = "---";
                        }
                        else
                        {
                            result.Value = CXR.Value + " " + CXR.Unit;
                        }
                        resultset.Results.Add(result);
                    }

                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNRISO_CABLE;
                    // Fixed label for the four-wire layout.
                    result.Value = "4-wire AUTO-ISO®";
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNAUTOISO_TIME;
                    var cy = new System.DateTime(1970, 1, 1, 0, 0, 0);
                    // Timestamp taken from data.Auto_4Wire.
                    cy = cy.AddSeconds(Convert.ToDouble(data.Auto_4Wire.TimeStamp));
                    result.Value = cy.ToString();
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.GT_FLAG;
                    // Flag from data.Auto_4Wire.GT_flag.
                    if (data.Auto_4Wire.GT_flag == GT_FLAG.Voltage)
                    {
                        result.Value = "U";
                    }
                    else
                    {
                        result.Value = "I";
                    }
                    resultset.Results.Add(result);
                    // Ends the four-wire branch.
                    break;

                // Five-wire layout from data.Auto_5Wire with ten pair blocks, reading each B field
                // from B0 to B9 exactly once. The call order is NPE, L1N, L1PE, L1L2, L2N, L2PE,
                // L1L3, L2L3, L3N, L3PE, which matches neither the B index order nor the four-wire
                // order, and the pair blocks land in Results in this call order.
                case TYPE_RISO.AutoISO_5000_5Wire:
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNAUTOISO;
                    result.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNRISO_LIMIT;
                    // Limit from data.Auto_5Wire, shared by all ten blocks.
                    result.Value = data.Auto_5Wire.Limit ? "YES" : "NO";
                    resultset.Results.Add(result);
                    // NPE with data.B0, as in the three-wire branch.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.NPE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RNPE_VERDICT, ResultIdentificator.BURNAUTOISO_RNPE_RISO, ResultIdentificator.BURNAUTOISO_RNPE_UISO, ResultIdentificator.BURNAUTOISO_RNPE_RA, ResultIdentificator.BURNAUTOISO_RNPE_UN,
                        ResultIdentificator.BURNAUTOISO_RNPE_Rt1ISO, ResultIdentificator.BURNAUTOISO_RNPE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RNPE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RNPE_AB1, ResultIdentificator.BURNAUTOISO_RNPE_AB2,
                        ResultIdentificator.BURNAUTOISO_RNPE_PI, ResultIdentificator.BURNAUTOISO_RNPE_DAR, ResultIdentificator.BURNAUTOISO_RNPE_IISO, ResultIdentificator.BURNAUTOISO_RNPE_CISO, ResultIdentificator.BURNAUTOISO_RNPE_LISO,
                        ResultIdentificator.BURNAUTOISO_RNPE_TISO, ResultIdentificator.BURNAUTOISO_RNPE_TPISO, ResultIdentificator.BURNAUTOISO_RNPE_UNISO, ResultIdentificator.BURNAUTOISO_RNPE_TMEAS, ResultIdentificator.BURNAUTOISO_RNPE_NOISE,
                        ResultIdentificator.BURNAUTOISO_RNPE_LIMITI, ResultIdentificator.BURNAUTOISO_RNPE_HILE, ResultIdentificator.BURNAUTOISO_RNPE_ACDC, ResultIdentificator.BURNAUTOISO_NPE, data.B0, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RNPE_CAPACITY, ResultIdentificator.BURNAUTOISO_RNPE_LENGTH, ResultIdentificator.BURNAUTOISO_RNPE_RX, supportLength
                        );
                    // L1N with data.B2.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L1N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL1N_VERDICT, ResultIdentificator.BURNAUTOISO_RL1N_RISO, ResultIdentificator.BURNAUTOISO_RL1N_UISO, ResultIdentificator.BURNAUTOISO_RL1N_RA, ResultIdentificator.BURNAUTOISO_RL1N_UN,
                        ResultIdentificator.BURNAUTOISO_RL1N_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1N_AB1, ResultIdentificator.BURNAUTOISO_RL1N_AB2,
                        ResultIdentificator.BURNAUTOISO_RL1N_PI, ResultIdentificator.BURNAUTOISO_RL1N_DAR, ResultIdentificator.BURNAUTOISO_RL1N_IISO, ResultIdentificator.BURNAUTOISO_RL1N_CISO, ResultIdentificator.BURNAUTOISO_RL1N_LISO,
                        ResultIdentificator.BURNAUTOISO_RL1N_TISO, ResultIdentificator.BURNAUTOISO_RL1N_TPISO, ResultIdentificator.BURNAUTOISO_RL1N_UNISO, ResultIdentificator.BURNAUTOISO_RL1N_TMEAS, ResultIdentificator.BURNAUTOISO_RL1N_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL1N_LIMITI, ResultIdentificator.BURNAUTOISO_RL1N_HILE, ResultIdentificator.BURNAUTOISO_RL1N_ACDC, ResultIdentificator.BURNAUTOISO_L1N, data.B2, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL1N_CAPACITY, ResultIdentificator.BURNAUTOISO_RL1N_LENGTH, ResultIdentificator.BURNAUTOISO_RL1N_RX, supportLength
                        );
                    // L1PE with data.B1.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L1PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL1PE_VERDICT, ResultIdentificator.BURNAUTOISO_RL1PE_RISO, ResultIdentificator.BURNAUTOISO_RL1PE_UISO, ResultIdentificator.BURNAUTOISO_RL1PE_RA, ResultIdentificator.BURNAUTOISO_RL1PE_UN,
                        ResultIdentificator.BURNAUTOISO_RL1PE_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1PE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1PE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1PE_AB1, ResultIdentificator.BURNAUTOISO_RL1PE_AB2,
                        ResultIdentificator.BURNAUTOISO_RL1PE_PI, ResultIdentificator.BURNAUTOISO_RL1PE_DAR, ResultIdentificator.BURNAUTOISO_RL1PE_IISO, ResultIdentificator.BURNAUTOISO_RL1PE_CISO, ResultIdentificator.BURNAUTOISO_RL1PE_LISO,
                        ResultIdentificator.BURNAUTOISO_RL1PE_TISO, ResultIdentificator.BURNAUTOISO_RL1PE_TPISO, ResultIdentificator.BURNAUTOISO_RL1PE_UNISO, ResultIdentificator.BURNAUTOISO_RL1PE_TMEAS, ResultIdentificator.BURNAUTOISO_RL1PE_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL1PE_LIMITI, ResultIdentificator.BURNAUTOISO_RL1PE_HILE, ResultIdentificator.BURNAUTOISO_RL1PE_ACDC, ResultIdentificator.BURNAUTOISO_L1PE, data.B1, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL1PE_CAPACITY, ResultIdentificator.BURNAUTOISO_RL1PE_LENGTH, ResultIdentificator.BURNAUTOISO_RL1PE_RX, supportLength
                        );
                    // L1L2 with data.B5 comes before L2N here, unlike the four-wire branch, where
                    // all pairs ending in N come first.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L1L2, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL1L2_VERDICT, ResultIdentificator.BURNAUTOISO_RL1L2_RISO, ResultIdentificator.BURNAUTOISO_RL1L2_UISO, ResultIdentificator.BURNAUTOISO_RL1L2_RA, ResultIdentificator.BURNAUTOISO_RL1L2_UN,
                        ResultIdentificator.BURNAUTOISO_RL1L2_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1L2_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1L2_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1L2_AB1, ResultIdentificator.BURNAUTOISO_RL1L2_AB2,
                        ResultIdentificator.BURNAUTOISO_RL1L2_PI, ResultIdentificator.BURNAUTOISO_RL1L2_DAR, ResultIdentificator.BURNAUTOISO_RL1L2_IISO, ResultIdentificator.BURNAUTOISO_RL1L2_CISO, ResultIdentificator.BURNAUTOISO_RL1L2_LISO,
                        ResultIdentificator.BURNAUTOISO_RL1L2_TISO, ResultIdentificator.BURNAUTOISO_RL1L2_TPISO, ResultIdentificator.BURNAUTOISO_RL1L2_UNISO, ResultIdentificator.BURNAUTOISO_RL1L2_TMEAS, ResultIdentificator.BURNAUTOISO_RL1L2_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL1L2_LIMITI, ResultIdentificator.BURNAUTOISO_RL1L2_HILE, ResultIdentificator.BURNAUTOISO_RL1L2_ACDC, ResultIdentificator.BURNAUTOISO_L1L2, data.B5, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL1L2_CAPACITY, ResultIdentificator.BURNAUTOISO_RL1L2_LENGTH, ResultIdentificator.BURNAUTOISO_RL1L2_RX, supportLength
                        );
                    // L2N with data.B3.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L2N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL2N_VERDICT, ResultIdentificator.BURNAUTOISO_RL2N_RISO, ResultIdentificator.BURNAUTOISO_RL2N_UISO, ResultIdentificator.BURNAUTOISO_RL2N_RA, ResultIdentificator.BURNAUTOISO_RL2N_UN,
                        ResultIdentificator.BURNAUTOISO_RL2N_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2N_AB1, ResultIdentificator.BURNAUTOISO_RL2N_AB2,
                        ResultIdentificator.BURNAUTOISO_RL2N_PI, ResultIdentificator.BURNAUTOISO_RL2N_DAR, ResultIdentificator.BURNAUTOISO_RL2N_IISO, ResultIdentificator.BURNAUTOISO_RL2N_CISO, ResultIdentificator.BURNAUTOISO_RL2N_LISO,
                        ResultIdentificator.BURNAUTOISO_RL2N_TISO, ResultIdentificator.BURNAUTOISO_RL2N_TPISO, ResultIdentificator.BURNAUTOISO_RL2N_UNISO, ResultIdentificator.BURNAUTOISO_RL2N_TMEAS, ResultIdentificator.BURNAUTOISO_RL2N_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL2N_LIMITI, ResultIdentificator.BURNAUTOISO_RL2N_HILE, ResultIdentificator.BURNAUTOISO_RL2N_ACDC, ResultIdentificator.BURNAUTOISO_L2N, data.B3, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL2N_CAPACITY, ResultIdentificator.BURNAUTOISO_RL2N_LENGTH, ResultIdentificator.BURNAUTOISO_RL2N_RX, supportLength
                        );
                    // L2PE appears only in this branch and uses data.B8.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L2PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL2PE_VERDICT, ResultIdentificator.BURNAUTOISO_RL2PE_RISO, ResultIdentificator.BURNAUTOISO_RL2PE_UISO, ResultIdentificator.BURNAUTOISO_RL2PE_RA, ResultIdentificator.BURNAUTOISO_RL2PE_UN,
                        ResultIdentificator.BURNAUTOISO_RL2PE_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2PE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2PE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2PE_AB1, ResultIdentificator.BURNAUTOISO_RL2PE_AB2,
                        ResultIdentificator.BURNAUTOISO_RL2PE_PI, ResultIdentificator.BURNAUTOISO_RL2PE_DAR, ResultIdentificator.BURNAUTOISO_RL2PE_IISO, ResultIdentificator.BURNAUTOISO_RL2PE_CISO, ResultIdentificator.BURNAUTOISO_RL2PE_LISO,
                        ResultIdentificator.BURNAUTOISO_RL2PE_TISO, ResultIdentificator.BURNAUTOISO_RL2PE_TPISO, ResultIdentificator.BURNAUTOISO_RL2PE_UNISO, ResultIdentificator.BURNAUTOISO_RL2PE_TMEAS, ResultIdentificator.BURNAUTOISO_RL2PE_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL2PE_LIMITI, ResultIdentificator.BURNAUTOISO_RL2PE_HILE, ResultIdentificator.BURNAUTOISO_RL2PE_ACDC, ResultIdentificator.BURNAUTOISO_L2PE, data.B8, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL2PE_CAPACITY, ResultIdentificator.BURNAUTOISO_RL2PE_LENGTH, ResultIdentificator.BURNAUTOISO_RL2PE_RX, supportLength
                        );
                    // L1L3 with data.B6.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L1L3, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL1L3_VERDICT, ResultIdentificator.BURNAUTOISO_RL1L3_RISO, ResultIdentificator.BURNAUTOISO_RL1L3_UISO, ResultIdentificator.BURNAUTOISO_RL1L3_RA, ResultIdentificator.BURNAUTOISO_RL1L3_UN,
                        ResultIdentificator.BURNAUTOISO_RL1L3_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1L3_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1L3_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1L3_AB1, ResultIdentificator.BURNAUTOISO_RL1L3_AB2,
                        ResultIdentificator.BURNAUTOISO_RL1L3_PI, ResultIdentificator.BURNAUTOISO_RL1L3_DAR, ResultIdentificator.BURNAUTOISO_RL1L3_IISO, ResultIdentificator.BURNAUTOISO_RL1L3_CISO, ResultIdentificator.BURNAUTOISO_RL1L3_LISO,
                        ResultIdentificator.BURNAUTOISO_RL1L3_TISO, ResultIdentificator.BURNAUTOISO_RL1L3_TPISO, ResultIdentificator.BURNAUTOISO_RL1L3_UNISO, ResultIdentificator.BURNAUTOISO_RL1L3_TMEAS, ResultIdentificator.BURNAUTOISO_RL1L3_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL1L3_LIMITI, ResultIdentificator.BURNAUTOISO_RL1L3_HILE, ResultIdentificator.BURNAUTOISO_RL1L3_ACDC, ResultIdentificator.BURNAUTOISO_L1L3, data.B6, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL1L3_CAPACITY, ResultIdentificator.BURNAUTOISO_RL1L3_LENGTH, ResultIdentificator.BURNAUTOISO_RL1L3_RX, supportLength
                        );
                    // L2L3 with data.B7.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L2L3, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL2L3_VERDICT, ResultIdentificator.BURNAUTOISO_RL2L3_RISO, ResultIdentificator.BURNAUTOISO_RL2L3_UISO, ResultIdentificator.BURNAUTOISO_RL2L3_RA, ResultIdentificator.BURNAUTOISO_RL2L3_UN,
                        ResultIdentificator.BURNAUTOISO_RL2L3_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2L3_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2L3_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2L3_AB1, ResultIdentificator.BURNAUTOISO_RL2L3_AB2,
                        ResultIdentificator.BURNAUTOISO_RL2L3_PI, ResultIdentificator.BURNAUTOISO_RL2L3_DAR, ResultIdentificator.BURNAUTOISO_RL2L3_IISO, ResultIdentificator.BURNAUTOISO_RL2L3_CISO, ResultIdentificator.BURNAUTOISO_RL2L3_LISO,
                        ResultIdentificator.BURNAUTOISO_RL2L3_TISO, ResultIdentificator.BURNAUTOISO_RL2L3_TPISO, ResultIdentificator.BURNAUTOISO_RL2L3_UNISO, ResultIdentificator.BURNAUTOISO_RL2L3_TMEAS, ResultIdentificator.BURNAUTOISO_RL2L3_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL2L3_LIMITI, ResultIdentificator.BURNAUTOISO_RL2L3_HILE, ResultIdentificator.BURNAUTOISO_RL2L3_ACDC, ResultIdentificator.BURNAUTOISO_L2L3, data.B7, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL2L3_CAPACITY, ResultIdentificator.BURNAUTOISO_RL2L3_LENGTH, ResultIdentificator.BURNAUTOISO_RL2L3_RX, supportLength
                        );
                    // L3N with data.B4 comes near the end here although its B index is low.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L3N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL3N_VERDICT, ResultIdentificator.BURNAUTOISO_RL3N_RISO, ResultIdentificator.BURNAUTOISO_RL3N_UISO, ResultIdentificator.BURNAUTOISO_RL3N_RA, ResultIdentificator.BURNAUTOISO_RL3N_UN,
                        ResultIdentificator.BURNAUTOISO_RL3N_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL3N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3N_AB1, ResultIdentificator.BURNAUTOISO_RL3N_AB2,
                        ResultIdentificator.BURNAUTOISO_RL3N_PI, ResultIdentificator.BURNAUTOISO_RL3N_DAR, ResultIdentificator.BURNAUTOISO_RL3N_IISO, ResultIdentificator.BURNAUTOISO_RL3N_CISO, ResultIdentificator.BURNAUTOISO_RL3N_LISO,
                        ResultIdentificator.BURNAUTOISO_RL3N_TISO, ResultIdentificator.BURNAUTOISO_RL3N_TPISO, ResultIdentificator.BURNAUTOISO_RL3N_UNISO, ResultIdentificator.BURNAUTOISO_RL3N_TMEAS, ResultIdentificator.BURNAUTOISO_RL3N_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL3N_LIMITI, ResultIdentificator.BURNAUTOISO_RL3N_HILE, ResultIdentificator.BURNAUTOISO_RL3N_ACDC, ResultIdentificator.BURNAUTOISO_L3N, data.B4, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL3N_CAPACITY, ResultIdentificator.BURNAUTOISO_RL3N_LENGTH, ResultIdentificator.BURNAUTOISO_RL3N_RX, supportLength
                        );
                    // L3PE appears only in this branch and uses data.B9. It is the last pair
                    // block, so the capacity entry, when written, follows it directly.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L3PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.BURNAUTOISO_RL3PE_VERDICT, ResultIdentificator.BURNAUTOISO_RL3PE_RISO, ResultIdentificator.BURNAUTOISO_RL3PE_UISO, ResultIdentificator.BURNAUTOISO_RL3PE_RA, ResultIdentificator.BURNAUTOISO_RL3PE_UN,
                        ResultIdentificator.BURNAUTOISO_RL3PE_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL3PE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3PE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3PE_AB1, ResultIdentificator.BURNAUTOISO_RL3PE_AB2,
                        ResultIdentificator.BURNAUTOISO_RL3PE_PI, ResultIdentificator.BURNAUTOISO_RL3PE_DAR, ResultIdentificator.BURNAUTOISO_RL3PE_IISO, ResultIdentificator.BURNAUTOISO_RL3PE_CISO, ResultIdentificator.BURNAUTOISO_RL3PE_LISO,
                        ResultIdentificator.BURNAUTOISO_RL3PE_TISO, ResultIdentificator.BURNAUTOISO_RL3PE_TPISO, ResultIdentificator.BURNAUTOISO_RL3PE_UNISO, ResultIdentificator.BURNAUTOISO_RL3PE_TMEAS, ResultIdentificator.BURNAUTOISO_RL3PE_NOISE,
                        ResultIdentificator.BURNAUTOISO_RL3PE_LIMITI, ResultIdentificator.BURNAUTOISO_RL3PE_HILE, ResultIdentificator.BURNAUTOISO_RL3PE_ACDC, ResultIdentificator.BURNAUTOISO_L3PE, data.B9, float.NaN, true,
                        ResultIdentificator.BURNAUTOISO_RL3PE_CAPACITY, ResultIdentificator.BURNAUTOISO_RL3PE_LENGTH, ResultIdentificator.BURNAUTOISO_RL3PE_RX, supportLength
                        );
                    if (!supportLength)
                    {
                        result = new Result();
                        result.Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY;
                        // Overall capacity from data.Auto_5Wire.Capacity.
                        var CXR = Format(Ranges.CxRanges, data.Auto_5Wire.Capacity);
                        if (CXR.Value == "UFL")
                        {
                            result.Value = "---";
                        }
                        else
                        {
                            result.Value = CXR.Value + " " + CXR.Unit;
                        }
                        resultset.Results.Add(result);
                    }

                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNRISO_CABLE;
                    // Fixed label for the five-wire layout.
                    result.Value = "5-wire AUTO-ISO®";
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.BURNAUTOISO_TIME;
                    var dr = new System.DateTime(1970, 1, 1, 0, 0, 0);
                    // Timestamp taken from data.Auto_5Wire.
                    dr = dr.AddSeconds(Convert.ToDouble(data.Auto_5Wire.TimeStamp));
                    result.Value = dr.ToString();
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.GT_FLAG;
                    // Flag from data.Auto_5Wire.GT_flag.
                    if (data.Auto_5Wire.GT_flag == GT_FLAG.Voltage)
                    {
                        result.Value = "U";
                    }
                    else
                    {
                        result.Value = "I";
                    }
                    resultset.Results.Add(result);
                    // Ends the five-wire branch.
                    break;

                // Any other Typ_riso value matches no branch: no entry is added, not even the
                // header, and resultset is returned exactly as received.
                default:
                    break;
            }
            // Returns the set as last reassigned, which is the value of the final Generate_BURN_DD
            // call after any plain entries were added to it, or the incoming set for an unlisted
            // type.
            return resultset;
        }
    }
}
