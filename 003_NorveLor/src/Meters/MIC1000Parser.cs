/*
 * Turns raw MIC-1000 response frames into display data: a version frame becomes the meter name and
 * software version, and a data frame becomes a list of labelled results with units. ParseData
 * chooses a branch from the frame's first byte and reads fields at fixed offsets with
 * BitConverter, in the platform's byte order. It passes each number through Format and then fills
 * each result's Name from the XML header handler. Format is static and keeps no state: it picks a
 * display range from a table and prints the number with a "." decimal separator and no grouping.
 */
using NorveLor.Meters.MIC.MIC1000;
using NorveLor.Structures.Base;
using System;
using System.Globalization;
using System.Text;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters
{
    class MIC1000Parser
    {
        /// <summary>
        /// Разбор ответа прибора на команду "версия".
        /// </summary>
        /// <param name="data">Кадр данных.</param>
        /// <returns>Информацию о приборе: тип, версия ПО, серийный номер.</returns>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Fourteen bytes is enough for both substrings below, which read characters 0–7 and
            // 9–12; character 8 is skipped.
            if (data.Length < 14)
            {
                return null;
            }

            MeterBasicInformation basic = new MeterBasicInformation();
            // The whole frame is decoded as ASCII, so any byte above 0x7F becomes '?' and cannot
            // match the prefix.
            string verStr = Encoding.ASCII.GetString(data);

            // Выводим шаг поиска MIC-1000
            Program_Log.LogError("Search: " + verStr + ": MIC-1000");

            // A frame that does not start with the expected model name is treated as coming from
            // another device, and the method returns null after a 50 ms pause.
            if (verStr.Substring(0, 8) != "MIC-1000")
            {
                // Пауза в синхронном цикле поиска
                System.Threading.Thread.Sleep(50);

                return null;
            }

            basic.MeterName = verStr.Substring(0, 8); // 0x4D 0x49 0x43 0x2D 0x31 0x30 0x30 0x30
            basic.SoftwareVersion = verStr.Substring(9, 4);

            return basic;
        }

        /// <summary>
        /// Разбор ответа прибора на команду "запрос данных".
        /// </summary>
        /// <param name="data">Кадр данных.</param>
        /// <returns>Результаты измерений.</returns>
        public ResultSet ParseData(byte[] data)
        {
            NumericResultFormat formattedValue;
            Result res;
            ResultSet set = new ResultSet();
            MetersXmlHandler xml = new MetersXmlHandler("header");

            // This reads data[0] without a length check, so the frame must hold at least one byte.
            // A "ready" code yields an empty set.
            if (data[0] == (byte)ModbusResultId.ready)
            {
                return new ResultSet();
            }

            // This branch reads up to byte 23 (the last resistance float spans bytes 20–23), so
            // the frame must be at least 24 bytes long.
            if ((data[0] == (byte)ModbusResultId.riso) || (data[0] == (byte)ModbusResultId.RRiso))
            {
                float uIso = BitConverter.ToSingle(data, 8);
                // The nominal voltage arrives as one byte scaled by ten; for example, 50 gives
                // "500 V".
                int unom = data[1] * 10;

                // Bytes 2–7 hold three 16-bit times, widened to float only to share the loop index
                // with r.
                float[] t = new float[] { BitConverter.ToUInt16(data, 2), BitConverter.ToUInt16(data, 2 + 2), BitConverter.ToUInt16(data, 2 + 4) };
                float[] r = new float[] { BitConverter.ToSingle(data, 12), BitConverter.ToSingle(data, 12 + 4), BitConverter.ToSingle(data, 12 + 8) };

                // Извлечь из пакета: RISO.

                res = new Result();
                res.Identificator = ResultIdentificator.RISO;
                // The value is the enum member's name as text, not a measurement.
                res.Value = ResultIdentificator.function.ToString();
                set.Results.Add(res);

                // Извлечь из пакета: Изоляция главной цепи (Unom).

                res = new Result();
                res.Identificator = ResultIdentificator.RISO_UNOM;
                res.Value = unom + " V";
                set.Results.Add(res);

                // Извлечь из пакета: Изоляция главной цепи (Uiso).

                res = new Result();
                res.Identificator = ResultIdentificator.RISO_UISO;
                // A negative test voltage is clamped to 0 before formatting.
                if (uIso < 0)
                {
                    uIso = 0;
                }
                formattedValue = Format(Ranges.UisoRanges, uIso);
                res.Value = formattedValue.Value + " " + formattedValue.Unit;
                set.Results.Add(res);

                // Извлечь из пакета: Изоляция цепи (Риз).

                ResultIdentificator risoResId = ResultIdentificator.RISO_R1, timeResId = ResultIdentificator.RISO_T1;

                for (int i = 0; i < t.Length; i++)
                {
                    // A zero resistance means that stage produced no reading, so neither its
                    // resistance row nor its time row is added.
                    if (r[i] != 0)
                    {
                        res = new Result();
                        // This assumes RISO_R1..R3, and RISO_T1..T3 below, have consecutive enum
                        // values; stage i maps to R1 + i.
                        res.Identificator = (ResultIdentificator)((int)risoResId + i);

                        // -1 marks overflow and is shown as "OFL". Any other negative value is
                        // shown as "---".
                        if (r[i] == -1)
                        {
                            res.Value = "OFL";
                        }
                        else if (r[i] > 0)
                        {
                            formattedValue = Format(Ranges.RisoRanges, r[i]);
                            res.Value = formattedValue.Value + " " + formattedValue.Unit;
                        }
                        else
                        {
                            res.Value = "---";
                        }
                    
                        set.Results.Add(res);
                    }

                    if (r[i] != 0)
                    { 
                        res = new Result();
                        res.Identificator = (ResultIdentificator)((int)timeResId + i);

                        if (t[i] == 0)
                        {
                            res.Value = "---";
                        }
                        else
                        {
                            res.Value = t[i].ToString() + " s";
                        }

                        set.Results.Add(res);
                    }
                }

                // Names are assigned only after all rows exist, looking up each identifier's enum
                // name in the header XML.
                for (int i = 0; i < set.Results.Count; i++)
                {
                    set.Results[i].Name = xml.GetHeaderName(set.Results[i].Identificator.ToString());
                }

                return set;
            }

            // Code 129 is handled the same as ri; the resistance float sits at bytes 12–15.
            if ((data[0] == (byte)ModbusResultId.ri) || (data[0] == 129))
            {
                float CUE = BitConverter.ToSingle(data, 12);
                if (CUE < 0) CUE = 0;
                res = new Result();
                res.Identificator = ResultIdentificator.R;
                res.Value = ResultIdentificator.function.ToString();
                set.Results.Add(res);

                res = new Result();
                res.Identificator = ResultIdentificator.R_R;
                formattedValue = Format(Ranges.RRanges, CUE);
                res.Value = formattedValue.Value + " " + formattedValue.Unit;
                set.Results.Add(res);

                for (int i = 0; i < set.Results.Count; i++)
                {
                    set.Results[i].Name = xml.GetHeaderName(set.Results[i].Identificator.ToString());
                }
                return set;
            }

            // Any unrecognised first byte yields an empty set, the same as "ready".
            return new ResultSet();
        }

        /// <summary>
        /// Форматирует числовое измерение в соответствии со схемой.
        /// </summary>
        /// <param name="ranges">Схема диапазонов числового значения.</param>
        /// <param name="value">Числовое значение.</param>
        /// <returns>Форматированное значение. Если измерение не определено,
        /// возвращается диапазон с нулевым значением.</returns>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {

            // NaN and infinities never reach the range search.
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0);
            }

            // Underflow is judged against the first range's minimum, so ranges must be non-empty
            // and should be ordered with the lowest range first.
            float minValue = ranges[0].MinValue;

            // Поиск подходящего диапазона.

            int i;

            // The first range whose half-open interval [MinValue, MaxValue) contains the value is
            // used; if none matches, i ends equal to ranges.Length.
            for (i = 0; i < ranges.Length; i++)
            {
                if ((ranges[i].MinValue <= value) && (value < ranges[i].MaxValue))
                {
                    break;
                }
            }

            // The culture forces output such as "1234.5" rather than "1,234.5", whatever the
            // machine's locale.
            CultureInfo ci = new CultureInfo("en-US");
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";

            if (i == ranges.Length)
            {
                // Диапазон не найден.

                if (value < minValue)
                {
                    // UFL.
                    return new NumericResultFormat("UFL", "", 1);
                }
                else
                {
                    // A value above the first minimum that matches no range, whether above the
                    // last range or in a gap between ranges, is shown as above the last range's
                    // top.
                    NumericResultRangeFormat lastRange = ranges[ranges.Length - 1];
                    // Delta is half a unit of the last printed digit; for example, Resolution 2
                    // gives 0.005, which is subtracted from MaxValue / Multiplicity before
                    // printing.
                    float delta = 0.5f / (float)Math.Pow(10.0f, lastRange.Resolution);
                    return new NumericResultFormat(">" + ((lastRange.MaxValue / lastRange.Multiplicity) - delta).ToString("N" + lastRange.Resolution, ci), lastRange.Unit, 1);
                }
            }
            else
            {
                // Диапазон найден.

                value /= ranges[i].Multiplicity;
                // The value is scaled into the range's unit and then printed with Resolution
                // decimals. For example, 2500000 with Multiplicity 1000000 and Resolution 2 gives
                // "2.50".
                return new NumericResultFormat(
                    value.ToString("N" + ranges[i].Resolution, ci),
                    ranges[i].Unit,
                    ranges[i].Multiplicity);
            }

        }


    }
}
