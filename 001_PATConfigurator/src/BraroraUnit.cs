/*
 * Parses and rescales measurement strings made of a number, an optional prefix and a unit.
 * Suffixes are matched against the names of EnumUnit and EnumPrefix, and each prefix's numeric
 * value is used as a power of ten. NormaliseString first removes spaces, brackets, parentheses and
 * percent signs, and turns '.' and ',' into the current culture's decimal separator. TryParse
 * strips the unit, then the prefix, then parses the rest. ConvertString and ConvertFromTo rescale
 * between prefixes, and ParseToDefaultUnit scales to exponent zero. Suffix matching takes the
 * first enum value in declaration order whose name ends the string, so member order settles
 * overlapping names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class BraroraUnit
{
    internal static EnumUnit ParseUnit(string unit)
    {
        if (string.IsNullOrEmpty(unit)) return EnumUnit.NaN;

        // Enum.Parse is case-sensitive here and throws ArgumentException for an unknown name.
        object wynik = Enum.Parse(typeof(EnumUnit), unit);
        if (wynik != null) return (EnumUnit)wynik;
        else return EnumUnit.NaN;
    }

    /// <summary>
    /// No normalisation is done. The first unit name, in enum order, that ends the raw string wins.
    /// </summary>
    internal static EnumUnit ParseUnitFromValue(string value)
    {
        if (string.IsNullOrEmpty(value)) return EnumUnit.NaN;

        foreach (EnumUnit unit in Enum.GetValues(typeof(EnumUnit)))
        {
            if (value.EndsWith(unit.ToString()))
                return unit;
        }
        return EnumUnit.NaN;
    }

    internal static string ParseUnitFromValueString(string value)
    {
        if (string.IsNullOrEmpty(value)) return "";
        // A percent sign is checked before the unit names and returned as is.
        if (value.EndsWith("%")) return "%";

        foreach (EnumUnit unit in Enum.GetValues(typeof(EnumUnit)))
        {
            if (value.EndsWith(unit.ToString()))
                return unit.ToString();
        }
        return "";
    }

    internal static EnumPrefix ParsePrefix(string prefix)
    {
        if (string.IsNullOrEmpty(prefix)) return EnumPrefix.NaN;

        object wynik = Enum.Parse(typeof(EnumPrefix), prefix);
        if (wynik != null) return (EnumPrefix)wynik;
        return EnumPrefix.NaN;
    }

    internal static EnumPrefix ParsePrefixFromValue(string value)
    {
        try
        {
            if (string.IsNullOrEmpty(value)) return EnumPrefix.NaN;

            // This assumes a one-character unit: the prefix is the character just before the last
            // one. For example, "10 kV" becomes "10kV" and 'k' is looked up. A digit there means
            // no prefix, and an unknown character throws and is caught as NaN.
            value = NormaliseString(value);
            if (value.Length > 1)
            {
                object wynik = null;
                char znak = value[value.Length - 2];
                if (char.IsDigit(znak))
                {
                    wynik = EnumPrefix.NaN;
                }
                else
                {
                    wynik = Enum.Parse(typeof(EnumPrefix), znak.ToString());
                }
                if (wynik != null) return (EnumPrefix)wynik;
            }
            return EnumPrefix.NaN;
        }
        catch
        {
            return EnumPrefix.NaN;
        }
    }

    private static string NormaliseString(string tekst)
    {
        // Both '.' and ',' become the culture's separator so decimal.TryParse accepts either form.
        // A comma used to group thousands is therefore read as a decimal point.
        return tekst.Replace(" ", null).Replace("[", null).Replace("(", null).Replace("]", null).Replace(")", null).Replace("%", null).Replace('Ω', 'Ω').Replace(".", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator).Replace(",", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
    }

    /// <summary>
    /// Returns false when no unit name ends the string, and when the remaining number does not
    /// parse. The prefix is optional and stays NaN when none matches.
    /// </summary>
    internal static bool TryParse(string valueString, out decimal value, out EnumUnit unit, out EnumPrefix prefix)
    {
        value = default(decimal);
        unit = EnumUnit.NaN;
        prefix = EnumPrefix.NaN;
        if (string.IsNullOrEmpty(valueString)) return false;

        valueString = NormaliseString(valueString);
        bool wynik = false;
        foreach (EnumUnit uniti in Enum.GetValues(typeof(EnumUnit)))
        {
            if (valueString.EndsWith(uniti.ToString()))
            {
                unit = uniti;
                valueString = valueString.Remove(valueString.Length - uniti.ToString().Length);
                wynik = true;
                break;
            }
        }
        if (wynik)
        {
            foreach (EnumPrefix prefixi in Enum.GetValues(typeof(EnumPrefix)))
            {
                if (valueString.EndsWith(prefixi.ToString()))
                {
                    prefix = prefixi;
                    valueString = valueString.Remove(valueString.Length - prefixi.ToString().Length);
                    wynik = true;
                    break;
                }
            }
        }
        if (wynik)
        {
            wynik = decimal.TryParse(valueString, out value);
        }
        return wynik;
    }

    internal static string ConvertString(string valueString, EnumPrefix newPrefix, string formatString, string defaultValue)
    {
        EnumPrefix prefix;
        EnumUnit unit;
        decimal value;
        if (TryParse(valueString, out value, out unit, out prefix))
        {
            if (string.IsNullOrEmpty(formatString)) formatString = "0.##";
            // The value is multiplied by 10^(old − new) via double. For example, going from
            // exponent 3 to 0 turns 2.5 into 2500. A space separates the number from the unit, and
            // the prefix name is written only for a non-zero exponent.
            value = Convert.ToDecimal(decimal.ToDouble(value) * Math.Pow(10, (int)prefix - (int)newPrefix));
            valueString = value.ToString(formatString) + " ";
            if ((int)newPrefix != 0) valueString += newPrefix.ToString();
            valueString += unit.ToString();
            return valueString;
        }
        else return defaultValue;
    }

    internal static decimal ConvertFromTo(decimal value, EnumPrefix oldPrefix, EnumPrefix newPrefix)
    {
        // The same scaling in decimal, with the power of ten converted from double.
        value *= Convert.ToDecimal(Math.Pow(10, (int)oldPrefix - (int)newPrefix));
        return value;
    }

    internal static string ConvertFromTo(decimal value, EnumPrefix oldPrefix, EnumPrefix newPrefix, string formatString)
    {
        value *= Convert.ToDecimal(Math.Pow(10, (int)oldPrefix - (int)newPrefix));
        return value.ToString(formatString);
    }

    internal static decimal ConvertFromTo(decimal value, EnumPrefix oldPrefix, EnumPrefix newPrefix, int decimalPlace)
    {
        // Rounds half away from zero, so 2.345 to two places gives 2.35 rather than 2.34.
        value = Convert.ToDecimal(decimal.ToDouble(value) * Math.Pow(10, (int)oldPrefix - (int)newPrefix));
        return decimal.Round(value, decimalPlace, 
            System.MidpointRounding.AwayFromZero);
    }


    /// <summary>
    /// Double wrapper that returns NaN alongside false when parsing fails.
    /// </summary>
    internal static bool ParseToDefaultUnit(string valueString, out double wynik)
    {
        decimal wynikD;
        if (ParseToDefaultUnit(valueString, out wynikD))
        {
            wynik = Convert.ToDouble(wynikD);
            return true;
        }
        else
        {
            wynik = Double.NaN;
            return false;
        }
    }

    /// <summary>
    /// Unlike TryParse, the unit is optional here. A leading '&gt;' is dropped so readings such as
    /// "&gt; 10" parse, and the number is multiplied by 10^prefix to reach exponent zero.
    /// </summary>
    internal static bool ParseToDefaultUnit(string valueString, out decimal wynik)
    {
        wynik = default(decimal);
        if (string.IsNullOrEmpty(valueString)) return false;
        valueString = NormaliseString(valueString);
        EnumPrefix prefix;
        foreach (EnumUnit uniti in Enum.GetValues(typeof(EnumUnit)))
        {
            if (valueString.EndsWith(uniti.ToString()))
            {
                valueString = valueString.Remove(valueString.Length - uniti.ToString().Length);
                break;
            }
        }
        prefix = EnumPrefix.NaN;
        foreach (EnumPrefix prefixi in Enum.GetValues(typeof(EnumPrefix)))
        {
            if (valueString.EndsWith(prefixi.ToString()))
            {
                prefix = prefixi;
                valueString = valueString.Remove(valueString.Length - prefixi.ToString().Length);
                break;
            }
        }

        valueString = valueString.TrimStart('>');

        if (decimal.TryParse(valueString, out wynik))
        {
            wynik = Convert.ToDecimal(decimal.ToDouble(wynik) * Math.Pow(10, (int)prefix));
            return true;
        }
        else return false;
    }
}
