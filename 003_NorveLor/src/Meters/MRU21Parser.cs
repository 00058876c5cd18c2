/*
 * Turns raw meter replies into display data. ParseVersionFrame checks an identification reply and
 * extracts the software version. parseData takes the measurement type from the low 8 bits of the
 * first four bytes, builds the matching RE_2p, RE_3p or RCONT record and turns its fields into
 * labelled Result strings. Format scales and formats numbers against a table of ranges, and
 * MetersXmlHandler supplies each Result's display name.
 */
using NorveLor.Meters.MRU.MRU21;
using NorveLor.Structures;
using System;
using System.Collections.Specialized;
using System.Text;
using NorveLor.Structures.Base;
using System.Globalization;

namespace NorveLor.Meters
{
    internal class MRU21Parser
    {

        /// <summary>
        /// Returns null for fewer than 14 bytes or for text not starting with "MRU-21"; otherwise
        /// the name is characters 0 to 5 and the version is characters 7 to 10, with character 6
        /// skipped.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(Byte[] data)
        {

            if (data.Length < 14)
            {
                return null;
            }
            MeterBasicInformation basicParameters = new MeterBasicInformation();
            String bytestr = Encoding.ASCII.GetString(data);

            Program_Log.LogError("Search: " + bytestr.ToString() + ": MRU-21");

            if (bytestr.Substring(0, 6) != "MRU-21")
                return null;

            basicParameters.MeterName = bytestr.Substring(0, 6);
            basicParameters.SoftwareVersion = bytestr.Substring(7, 4);
            return basicParameters;
        }

        /// <summary>
        /// An 8-bit section at the lowest bits of a BitVector32; TypPomaru uses it to read the
        /// type.
        /// </summary>
        static BitVector32.Section Typ_Pomiaru = BitVector32.CreateSection(255);

        /// <summary>
        /// Results follow a fixed order for each type, starting with an entry whose Value is the
        /// name of ResultIdentificator.function. An EMPTY type, or a type value that no case
        /// handles, returns a ResultSet with no Results, and NaN readings show "---".
        /// </summary>
        public ResultSet parseData(byte[] data)
        {

            Typ Type = TypPomaru(data);
            RCONT rcont = null;
            RE_2p re2p = null;
            RE_3p re3p = null;

            switch (Type)
            {
                case Typ.RE_2P: re2p = new RE_2p(data); break;
                case Typ.RE_3P: re3p = new RE_3p(data); break;
                case Typ.RCONT: rcont = new RCONT(data); break;
                case Typ.EMPTY: data = null; break;
            }
            ResultSet MeasureData = new ResultSet();
            Result oneResult = new Result();
            if (rcont != null)
            {
                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RCONT;
                oneResult.Value = MemoryStructure.ResultIdentificator.function.ToString();
                MeasureData.Results.Add(oneResult);

                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RCONT_R;
                if (!Single.IsNaN(rcont.R))
                {
                    NumericResultFormat result = Format(Ranges.RcontRanges, rcont.R);
                    oneResult.Value = result.Value + " " + result.Unit;
                }
                else
                    oneResult.Value = "---";
                MeasureData.Results.Add(oneResult);
                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RCONT_AUTO_ZERO;
                // A zero flag is shown as YES and any other value as NO; the same rule holds for
                // the flags below.
                oneResult.Value = ((int)rcont.AutoZero == 0) ? "YES" : "NO";

                MeasureData.Results.Add(oneResult);
                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RCONT_NOISE;
                oneResult.Value = ((int)rcont.Noise == 0) ? "YES" : "NO";

                MeasureData.Results.Add(oneResult);
            }
            if (re2p != null)
            {
                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE;
                oneResult.Value = MemoryStructure.ResultIdentificator.function.ToString();
                MeasureData.Results.Add(oneResult);
                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE2P_RE2P;
                if (!Single.IsNaN(re2p.RE))
                {
                    NumericResultFormat result = Format(Ranges.ReRanges, re2p.RE);
                    oneResult.Value = result.Value + " " + result.Unit;
                }
                else
                    oneResult.Value = "---";
                MeasureData.Results.Add(oneResult);
                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE_UN;

                // UN has no NaN check; Format turns NaN or infinity into value "error" and unit
                // "unknown", so the text becomes "error unknown".
                NumericResultFormat resulti = Format(Ranges.NoiseVoltageRanges, re2p.UN);
                oneResult.Value = resulti.Value + " " + resulti.Unit;

                MeasureData.Results.Add(oneResult);

                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE_UP;

                // An Up value other than U50V or U25V leaves Value as the new Result had it.
                switch (re2p.Up)
                {
                    case Voltage.U50V: oneResult.Value = "50 V"; break;
                    case Voltage.U25V: oneResult.Value = "25 V"; break;
                }
                MeasureData.Results.Add(oneResult);

                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE_NOISE;
                oneResult.Value = ((int)re2p.noise == 0) ? "YES" : "NO";

                MeasureData.Results.Add(oneResult);

                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE_MODE;
                oneResult.Value = "2p";

                MeasureData.Results.Add(oneResult);
            }

            if (re3p != null)
            {
                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE;
                oneResult.Value = MemoryStructure.ResultIdentificator.function.ToString();
                MeasureData.Results.Add(oneResult);
                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE3P_RE3P;
                if (!Single.IsNaN(re3p.RE))
                {
                    NumericResultFormat result = Format(Ranges.ReRanges, re3p.RE);
                    oneResult.Value = result.Value + " " + result.Unit;
                }
                else
                    oneResult.Value = "---";
                MeasureData.Results.Add(oneResult);

                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE_RH;
                if (!Single.IsNaN(re3p.RH))
                {
                    NumericResultFormat result = Format(Ranges.RHRSRanges, re3p.RH);
                    oneResult.Value = result.Value + " " + result.Unit;
                }
                else
                    oneResult.Value = "---";
                MeasureData.Results.Add(oneResult);

                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE_RS;
                if (!Single.IsNaN(re3p.RS))
                {
                    NumericResultFormat result = Format(Ranges.RHRSRanges, re3p.RS);
                    oneResult.Value = result.Value + " " + result.Unit;
                }
                else
                    oneResult.Value = "---";
                MeasureData.Results.Add(oneResult);

                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE_UN;

                NumericResultFormat resulti = Format(Ranges.NoiseVoltageRanges, re3p.UN);
                oneResult.Value = resulti.Value + " " + resulti.Unit;

                MeasureData.Results.Add(oneResult);

                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE_UP;

                switch (re3p.Up)
                {
                    case Voltage.U50V: oneResult.Value = "50 V"; break;
                    case Voltage.U25V: oneResult.Value = "25 V"; break;
                }
                MeasureData.Results.Add(oneResult);
                
                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE_DELTA;
                if (!Single.IsNaN(re3p.Error_Elektrod))
                {
                    // Uses the current culture's ToString rather than Format, so the decimal
                    // separator follows the machine's settings.
                    oneResult.Value = re3p.Error_Elektrod.ToString() + " %";
                }
                else
                    oneResult.Value = "---";
                MeasureData.Results.Add(oneResult);

                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE_LIMIT;
                oneResult.Value = ((int)re3p.UN_error == 0) ? "YES" : "NO";
                MeasureData.Results.Add(oneResult);

                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE_NOISE;
                oneResult.Value = ((int)re3p.noise == 0) ? "YES" : "NO";

                MeasureData.Results.Add(oneResult);

                oneResult = new Result();
                oneResult.Identificator = MemoryStructure.ResultIdentificator.RE_MODE;
                oneResult.Value = "3p";

                MeasureData.Results.Add(oneResult);

            }
            // Names are filled in after all Results exist, by looking up each Identificator's enum
            // name in the "header" table.
            MetersXmlHandler xmlHandler = new MetersXmlHandler("header");

            for (int i = 0; i < MeasureData.Results.Count; i++)
                MeasureData.Results[i].Name = xmlHandler.GetHeaderName(MeasureData.Results[i].Identificator.ToString());
            return MeasureData;
        }

        /// <summary>
        /// BitConverter reads the Int32 in machine byte order, so on little-endian machines the
        /// section equals data[0]; fewer than four bytes makes BitConverter throw.
        /// </summary>
        private Typ TypPomaru(byte[] data)
        {
            BitVector32 vector = new BitVector32(BitConverter.ToInt32(data, 0));
            return (Typ)vector[Typ_Pomiaru];
        }

        /// <summary>
        /// Picks the first range with MinValue &lt;= value &lt; MaxValue, divides by its
        /// Multiplicity and prints the result with Resolution decimals and the range's unit.
        /// Example: 1500 against a range with Multiplicity 1000 and Resolution 2 gives "1.50".
        /// ranges must not be empty, since ranges[0] is read first.
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            // en-US with "." and no group separator keeps the output the same on any machine
            // culture.
            CultureInfo Format = new CultureInfo("en-US");
            Format.NumberFormat.NumberDecimalSeparator = ".";
            Format.NumberFormat.NumberGroupSeparator = "";
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown",0);
            }

            int i;
            float MinValue = ranges[0].MinValue;
            for (i = 0; i < ranges.Length; i++)
            {
                if (ranges[i].MinValue <= value && value < ranges[i].MaxValue)
                {
                    break;
                }
            }

            // No range matched. A value below ranges[0].MinValue gives "UFL"; anything else,
            // including a value falling between ranges, gives ">" plus the last range's top less
            // half a step of its last digit. Example: MaxValue 200, Multiplicity 1 and Resolution
            // 1 give 200 - 0.05 = 199.95 before formatting.
            if (i == ranges.Length)
            {
                if (value < MinValue)
                {
                    return new NumericResultFormat("UFL", "",1);
                }
                else
                {
                    NumericResultRangeFormat range = ranges[ranges.Length - 1];

                    float half = 0.5f / (float)(Math.Pow(10d, (double)range.Resolution));
                    return new NumericResultFormat(">" + ((range.MaxValue / range.Multiplicity) - (half)).ToString("N" + range.Resolution, Format), range.Unit, 1);
                }
            }
            value /= ranges[i].Multiplicity;
            return new NumericResultFormat(value.ToString("N" + ranges[i].Resolution, Format), ranges[i].Unit, ranges[i].Multiplicity);
        }
    }

}
