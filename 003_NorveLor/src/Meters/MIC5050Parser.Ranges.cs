/*
 * Turns numeric meter readings into display text with a value and a unit. RisoRanges chooses a
 * resistance range table and an overflow text from the test voltage. Format finds the range
 * holding a value and renders it with that range's resolution, unit and multiplicity, or returns
 * error, underflow or overflow text instead. The enums, the Registration struct and the two client
 * tables describe page identifiers and record layouts; the client fields lie back to back, each
 * offset plus its size giving the next, up to 0xFA9.
 */
using System;
using System.Globalization;
using NorveLor.CommunicationHandlers.SDS;
using static NorveLor.Meters.MIC.MIC10k1.NumericResultRangeFormat;
using NorveLor.Structures.Base;
using NorveLor.Structures;


namespace NorveLor.Meters
{
    partial class MIC5050Parser
    {

        enum PageID : ushort
        {
            TreeIdxRoot = 0,
            TreeIdxLeaf0 = 1,
            BadPages = 0x7FFF,
            Description = 0x8000,
            TwoPoints = 0x9000,
            PointPart0 = 0xA000,
            PointPart1 = 0xA001,
            PointPart2 = 0xA002,
            PointPart3 = 0xA003,
            Free = 0xFFFF
        } ;

        struct Registration
        {
            public ushort RISO;
            public ushort DD;
            public ushort SV;
            public ushort BURN;
        }

        enum SV : int
        {
            SV1,
            SV2,
            SV3,
            SV4,
            SV5
        }

        /// <summary>
        /// Chooses the highest threshold the voltage reaches. Exactly 10000 V selects the 10 kV
        /// table, any other value of 9000 V or more the 9000 V table, and so on down to 50 V. Below
        /// 50 V, or for NaN, it returns null with an empty message, so callers must check before
        /// calling Format. Each overflow text is four gigaohms per volt: 2600 V takes the 2500 V
        /// table and "&gt; 10TΩ".
        /// </summary>
        public MIC.MIC10k1.NumericResultRangeFormat[] RisoRanges(float voltage, out string overFlowMessage)
        {

            MIC.MIC10k1.NumericResultRangeFormat[] ranges = null;
            overFlowMessage = string.Empty;
            if (voltage == 10000.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso10000VRanges;
                overFlowMessage = "> 40TΩ";
            }
            else if (voltage >= 9000.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso9000VRanges;
                overFlowMessage = "> 36TΩ";
            }
            else if (voltage >= 8000.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso8000VRanges;
                overFlowMessage = "> 32TΩ";
            }
            else if (voltage >= 7000.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso7000VRanges;
                overFlowMessage = "> 28TΩ";
            }
            else if (voltage >= 6000.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso6000VRanges;
                overFlowMessage = "> 24TΩ";
            }
            else if (voltage >= 5000.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso5000VRanges;
                overFlowMessage = "> 20TΩ";
            }
            else if (voltage >= 4500.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso4500VRanges;
                overFlowMessage = "> 18TΩ";
            }
            else if (voltage >= 4000.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso4000VRanges;
                overFlowMessage = "> 16TΩ";
            }
            else if (voltage >= 3500.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso3500VRanges;
                overFlowMessage = "> 14TΩ";
            }
            else if (voltage >= 3000.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso3000VRanges;
                overFlowMessage = "> 12TΩ";
            }
            else if (voltage >= 2500.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso2500VRanges;
                overFlowMessage = "> 10TΩ";
            }
            else if (voltage >= 2000.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso2000VRanges;
                overFlowMessage = ">8TΩ";
            }
            else if (voltage >= 1500.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso1500VRanges;
                overFlowMessage = ">6TΩ";
            }
            else if (voltage >= 1000.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso1000VRanges;
                overFlowMessage = ">4TΩ";
            }
            else if (voltage >= 750.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso750VRanges;
                overFlowMessage = ">3TΩ";
            }
            else if (voltage >= 500.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso500VRanges;
                overFlowMessage = ">2TΩ";
            }
            else if (voltage >= 250.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso250VRanges;
                overFlowMessage = ">1TΩ";
            }
            else if (voltage >= 100.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso100VRanges;
                overFlowMessage = ">400GΩ";
            }
            else if (voltage >= 50.0f)
            {
                ranges = MIC.MIC10k1.Ranges.Riso50VRanges;
                overFlowMessage = ">200GΩ";
            }
            return ranges;
        }


        private static MIC.MIC10k1.NumericResultFormat Format(MIC.MIC10k1.NumericResultRangeFormat[] ranges, float value)
        {
            // Infinite or NaN readings become an error result before the table is touched, so such
            // values never need a valid table.
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new MIC.MIC10k1.NumericResultFormat("error", "unknown", 0f, float.NaN);
            }
            int num;
            var MinValue = ranges[0].MinValue;
            // The first range with MinValue <= value < MaxValue wins; num ends equal to
            // ranges.Length when no range matches.
            for (num = 0; num < ranges.Length; num++)
            {
                if ((ranges[num].MinValue <= value) && (value < ranges[num].MaxValue))
                {
                    break;
                }
            }
            // set culture info to en-US
            var ci = new CultureInfo("en-US");
            // Fixed en-US formatting with a dot and no group separator keeps the output the same
            // on every machine culture.
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";
            // No range found => out of range
            if (num == ranges.Length)
            {
                // With no matching range, a value below the first range's minimum is an underflow;
                // any other value is shown as an overflow.
                if (value < MinValue)
                {
                    // Underflow
                    return new MIC.MIC10k1.NumericResultFormat("UFL", "", 1f, float.NaN);
                }
                // Overflow => return greatest value
                var range = ranges[ranges.Length - 1];
                // The overflow text is the last range's maximum divided by its multiplicity, less
                // half a step of its resolution. Example: MaxValue 10, Multiplicity 1 and
                // Resolution 2 give 10 - 0.005 = 9.995 before formatting to two decimals.
                var errorMargin = 0.5f / (float)Math.Pow(10, range.Resolution);
                return new MIC.MIC10k1.NumericResultFormat(">" + (range.MaxValue / range.Multiplicity - errorMargin).ToString("N" + range.Resolution, ci), range.Unit, 1f, float.NaN);
            }
            // normal value
            value /= ranges[num].Multiplicity;
            // In range, the value is divided by the range's multiplicity and printed with its
            // resolution: 2500000 with Multiplicity 1000000 and Resolution 2 prints "2.50".
            return new MIC.MIC10k1.NumericResultFormat(value.ToString("N" + ranges[num].Resolution, ci), ranges[num].Unit, ranges[num].Multiplicity, float.NaN);
        }

        //size of client (first ->Name)
        private int[] ClientOffset = new int[]{
                0x00,                          // Client Name
                0x26,                          // Client op
                0x46,                          // Client City
                0x22A,                         // Client Street
                0x243,                         // Client Attention
                0x44F,
                0x633,
                0x817,
                0x9FB,
                0xBDF,
                0xDC3
            };
        //size of client (first ->Name)
        private int[] ClientSize = new int[]{
                0x26,                          // Client Name
                0x20,                          // Client op
                0x1E4,                         // Client City
                0x019,                         // Client Street
                0x20C,                         // Client Attention
                0x1E4,
                0x1E4,
                0x1E4,
                0x1E4,
                0x1E4,
                0x1E6
            };
    }
}
