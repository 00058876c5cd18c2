/*
 * Stores the application's settings in one SQLite file, which holds a key/value Settings table, a
 * DeviceTyps table and frequency-ranked word lists in a Dictionary table. Open must run first: it
 * picks the file path, opens the connection (falling back to a password entry), creates or
 * upgrades the schema and then loads every Settings row into an in-memory buffer. Get, Set and the
 * boolean properties work only on that buffer, which SaveBuffer or Dispose writes back in one
 * transaction; device types go straight to the database, while word lists are cached per list on
 * first use and rewritten on Dispose. Nested classes turn per-measurement default test parameters
 * into flat text split by two control characters and parse it back, and static helpers map numeric
 * ratings to and from the RPE, RISO and HV enums.
 */
using PATDataLink.CommunicationHandlers;
using PATDataLink.CommunicationHandlers.ProcedureSettings;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace PAT815.ApplicationData
{
    /// <summary>
    /// Klasa służąca do zarządzania w połączeniach z bazą sqlite
    /// </summary>
    public class ApplicationSettingClass : IDisposable
    {
        #region Public

        /// <summary>
        /// Base for the per-measurement default parameter sets, where each subclass writes its
        /// fields as key/value pairs and reads them back. Each pair ends with separatorSekcji and a
        /// key is split from its value by separatorKey, so neither character may appear inside a
        /// key or a value.
        /// </summary>
        public class defaultSettinTestParameter
        {
            #region Protected

            protected char separatorSekcji = '\x1';
            protected char separatorKey = '\x2';

            #endregion Protected

            #region Public

            /// <summary>
            /// Hides object.ToString with an internal virtual method. A call through a variable
            /// typed as this class, as in SerializeDefaulSettng, reaches the subclass override,
            /// while a call through an object reference reaches object.ToString instead. The base
            /// returns an empty string, so a subclass without an override serializes to nothing.
            /// </summary>
            internal virtual new string ToString()
            {
                return "";
            }

            /// <summary>
            /// The base ignores its text, so a subclass without an override keeps its field values
            /// whatever it is given.
            /// </summary>
            internal virtual void Parse(string text)
            {
            }

            #endregion Public
        }

        /// <summary>
        /// Holds a plain list of strings instead of key/value pairs: each item is followed by
        /// separatorKey, and separatorSekcji is not used at all.
        /// </summary>
        public class defaultSettinTestParameterVisualityTest : defaultSettinTestParameter
        {
            #region Public

            /// <summary>
            /// Null until Parse or a caller sets it; ToString treats null as an empty list.
            /// </summary>
            public string[] items;

            internal override string ToString()
            {
                StringBuilder stringBuilder = new StringBuilder();
                if (this.items != null)
                {
                    for (int i = 0; i < this.items.Length; i++)
                    {
                        // Null and empty items are dropped, so {"a", "", "b"} is written as a,
                        // separator, b, separator and reads back as {"a", "b", ""}, with the empty
                        // element moved to the end.
                        if (!string.IsNullOrEmpty(this.items[i])) stringBuilder.Append(this.items[i] + this.separatorKey.ToString());
                    }
                }
                return stringBuilder.ToString();
            }

            internal override void Parse(string text)
            {
                // Null or empty text leaves the current items untouched rather than clearing them.
                if (string.IsNullOrEmpty(text)) return;
                if (this.items != null)
                {
                    // The old array is cleared in place before being replaced, so any other holder
                    // of that array sees only nulls afterwards.
                    Array.Clear(this.items, 0, this.items.Length);
                }
                // Split keeps the empty string after the final separator, so a text written by
                // ToString parses to one more element than it had non-empty items.
                this.items = text.Split(new char[]
				{
					this.separatorKey
				});
            }

            #endregion Public
        }

        /// <summary>
        /// A fresh instance from CreateSpecyficSetting carries these initial values until Parse
        /// overwrites them.
        /// </summary>
        public class defaultSettinTestParameterRPE : defaultSettinTestParameter
        {
            #region Public

            public int I = 1;
            public float limitR = 1f;
            public float time = 5f;
            public int metodTest = 1;

            internal override string ToString()
            {
                StringBuilder stringBuilder = new StringBuilder();
                // With the initial values the text is I, key separator, 1, section separator,
                // followed by limitR 1, time 5 and metodTest 1 in the same form, each pair closed
                // by separatorSekcji.
                stringBuilder.Append("I" + this.separatorKey.ToString() + this.I.ToString() + this.separatorSekcji.ToString());
                // limitR uses the invariant culture, so the decimal mark is always a dot and the
                // text parses the same under any UI culture.
                stringBuilder.Append(string.Concat(new string[]
				{
					"limitR",
					this.separatorKey.ToString(),
					this.limitR.ToString(CultureInfo.InvariantCulture),
					this.separatorSekcji.ToString()
				}));
                // The "0" format rounds time to a whole number, so 5.7 is stored as 6 and any
                // fraction is lost on the way back.
                stringBuilder.Append("time" + this.separatorKey.ToString() + this.time.ToString("0") + this.separatorSekcji.ToString());
                stringBuilder.Append("metodTest" + this.separatorKey.ToString() + this.metodTest.ToString() + this.separatorSekcji.ToString());
                return stringBuilder.ToString();
            }

            /// <summary>
            /// Keys are matched exactly and case-sensitively. Unknown keys are ignored, keys
            /// missing from the text keep their current values, and the order of the pairs does not
            /// matter.
            /// </summary>
            internal override void Parse(string text)
            {
                if (string.IsNullOrEmpty(text)) return;
                // The closing separatorSekcji yields an empty last segment; its first part is
                // empty and matches no key, so its second part is never read.
                string[] array = text.Split(new char[]
				{
					this.separatorSekcji
				});
                for (int i = 0; i < array.Length; i++)
                {
                    string[] array2 = array[i].Split(new char[]
					{
						this.separatorKey
					});
                    // A segment holding a known key but no separatorKey throws when array2[1] is
                    // read; DeserializeDefaultSetting swallows that, keeping the fields already
                    // set from earlier segments.
                    if (array2[0] == "I") this.I = Pomocnicze.tryParse.toInt(array2[1], 1);
                    if (array2[0] == "limitR") this.limitR = Pomocnicze.tryParse.toFloat(array2[1], 1f);
                    if (array2[0] == "time") this.time = Pomocnicze.tryParse.toFloat(array2[1], 5f);
                    if (array2[0] == "metodTest") this.metodTest = Pomocnicze.tryParse.toInt(array2[1], 1);
                }
            }

            #endregion Public
        }

        /// <summary>
        /// limitI is a decimal written with the invariant culture, so 0.001 stays exactly 0.001 in
        /// the text with no float rounding.
        /// </summary>
        public class defaultSettinTestParameterIdelta : defaultSettinTestParameter
        {
            #region Public

            public decimal limitI = 0.001m;
            public float time = 5f;
            public bool clamp = false;
            public bool changePolarity = true;

            internal override string ToString()
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(string.Concat(new string[]
				{
					"limitI",
					this.separatorKey.ToString(),
					this.limitI.ToString(CultureInfo.InvariantCulture),
					this.separatorSekcji.ToString()
				}));
                stringBuilder.Append("time" + this.separatorKey.ToString() + this.time.ToString("0") + this.separatorSekcji.ToString());
                // Booleans are written by bool.ToString as True or False.
                stringBuilder.Append("clamp" + this.separatorKey.ToString() + this.clamp.ToString() + this.separatorSekcji.ToString());
                // The key is spelled ChangePolarity with a capital C, unlike the field, and Parse
                // below matches that spelling.
                stringBuilder.Append("ChangePolarity" + this.separatorKey.ToString() + this.changePolarity.ToString() + this.separatorSekcji.ToString());
                return stringBuilder.ToString();
            }

            internal override void Parse(string text)
            {
                if (string.IsNullOrEmpty(text)) return;
                string[] array = text.Split(new char[]
				{
					this.separatorSekcji
				});
                for (int i = 0; i < array.Length; i++)
                {
                    string[] array2 = array[i].Split(new char[]
					{
						this.separatorKey
					});
                    if (array2[0] == "limitI") this.limitI = Pomocnicze.tryParse.toDecimal(array2[1], 0.001m);
                    if (array2[0] == "time") this.time = Pomocnicze.tryParse.toFloat(array2[1], 5f);
                    if (array2[0] == "clamp") this.clamp = Pomocnicze.tryParse.toBool(array2[1], false);
                    if (array2[0] == "ChangePolarity") this.changePolarity = Pomocnicze.tryParse.toBool(array2[1], true);
                }
            }

            #endregion Public
        }

        /// <summary>
        /// Adds nothing to the base, so it serializes to an empty string and ignores any text
        /// passed to Parse.
        /// </summary>
        public class defaultSettinTestParameterIEC : defaultSettinTestParameter
        {
        }

        /// <summary>
        /// Combines RPE and RISO parameters under prefixed keys; Uiso and mode are constants and
        /// are neither written nor read.
        /// </summary>
        public class defaultSettinTestParameterIEC_Complete : defaultSettinTestParameter
        {
            #region Public

            public int RPE_In = 1;
            public float RPE_time = 5f;
            public float RPE_Limit = 1f;
            public const int Uiso = 3;
            public const int mode = 1;
            public float RISO_time = 5f;
            public float RISO_Limit = 1000000f;

            /// <summary>
            /// Both times are rounded to whole numbers by the "0" format, while both limits keep
            /// their fractions through the invariant culture.
            /// </summary>
            internal override string ToString()
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("RPE_In" + this.separatorKey.ToString() + this.RPE_In.ToString() + this.separatorSekcji.ToString());
                stringBuilder.Append("RPE_time" + this.separatorKey.ToString() + this.RPE_time.ToString("0") + this.separatorSekcji.ToString());
                stringBuilder.Append(string.Concat(new string[]
				{
					"RPE_Limit",
					this.separatorKey.ToString(),
					this.RPE_Limit.ToString(CultureInfo.InvariantCulture),
					this.separatorSekcji.ToString()
				}));
                stringBuilder.Append("RISO_time" + this.separatorKey.ToString() + this.RISO_time.ToString("0") + this.separatorSekcji.ToString());
                stringBuilder.Append(string.Concat(new string[]
				{
					"RISO_Limit",
					this.separatorKey.ToString(),
					this.RISO_Limit.ToString(CultureInfo.InvariantCulture),
					this.separatorSekcji.ToString()
				}));
                return stringBuilder.ToString();
            }

            internal override void Parse(string text)
            {
                if (string.IsNullOrEmpty(text)) return;
                string[] array = text.Split(new char[]
				{
					this.separatorSekcji
				});
                for (int i = 0; i < array.Length; i++)
                {
                    string[] array2 = array[i].Split(new char[]
					{
						this.separatorKey
					});
                    if (array2[0] == "RPE_In") this.RPE_In = Pomocnicze.tryParse.toInt(array2[1], 1);
                    if (array2[0] == "RPE_time") this.RPE_time = Pomocnicze.tryParse.toFloat(array2[1], 5f);
                    if (array2[0] == "RPE_Limit") this.RPE_Limit = Pomocnicze.tryParse.toFloat(array2[1], 1f);
                    if (array2[0] == "RISO_time") this.RISO_time = Pomocnicze.tryParse.toFloat(array2[1], 5f);
                    if (array2[0] == "RISO_Limit") this.RISO_Limit = Pomocnicze.tryParse.toFloat(array2[1], 1000000f);
                }
            }

            #endregion Public
        }

        /// <summary>
        /// Unlike most of the other sets, time is an int here and is read back as an int, and Limit
        /// is a decimal.
        /// </summary>
        public class defaultSettinTestParameterIPE : defaultSettinTestParameter
        {
            #region Public

            public int time = 5;
            public decimal Limit = 0.001m;
            public bool clamp = false;
            public bool changePolarity = true;

            internal override string ToString()
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(string.Concat(new string[]
				{
					"Limit",
					this.separatorKey.ToString(),
					this.Limit.ToString(CultureInfo.InvariantCulture),
					this.separatorSekcji.ToString()
				}));
                // time is already an int, so the "0" format writes it unchanged.
                stringBuilder.Append("time" + this.separatorKey.ToString() + this.time.ToString("0") + this.separatorSekcji.ToString());
                stringBuilder.Append("clamp" + this.separatorKey.ToString() + this.clamp.ToString() + this.separatorSekcji.ToString());
                stringBuilder.Append("ChangePolarity" + this.separatorKey.ToString() + this.changePolarity.ToString() + this.separatorSekcji.ToString());
                return stringBuilder.ToString();
            }

            internal override void Parse(string text)
            {
                if (string.IsNullOrEmpty(text)) return;
                string[] array = text.Split(new char[]
				{
					this.separatorSekcji
				});
                for (int i = 0; i < array.Length; i++)
                {
                    string[] array2 = array[i].Split(new char[]
					{
						this.separatorKey
					});
                    if (array2[0] == "Limit") this.Limit = Pomocnicze.tryParse.toDecimal(array2[1], 0.001m);
                    if (array2[0] == "time") this.time = Pomocnicze.tryParse.toInt(array2[1], 5);
                    if (array2[0] == "clamp") this.clamp = Pomocnicze.tryParse.toBool(array2[1], false);
                    if (array2[0] == "ChangePolarity") this.changePolarity = Pomocnicze.tryParse.toBool(array2[1], true);
                }
            }

            #endregion Public
        }

        /// <summary>
        /// Writes time before Limit; Parse matches by key, so the order in the text does not
        /// matter.
        /// </summary>
        public class defaultSettinTestParameterIsub : defaultSettinTestParameter
        {
            #region Public

            public float time = 5f;
            public float Limit = 0.001f;

            internal override string ToString()
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("time" + this.separatorKey.ToString() + this.time.ToString("0") + this.separatorSekcji.ToString());
                stringBuilder.Append(string.Concat(new string[]
				{
					"Limit",
					this.separatorKey.ToString(),
					this.Limit.ToString(CultureInfo.InvariantCulture),
					this.separatorSekcji.ToString()
				}));
                return stringBuilder.ToString();
            }

            internal override void Parse(string text)
            {
                if (string.IsNullOrEmpty(text)) return;
                string[] array = text.Split(new char[]
				{
					this.separatorSekcji
				});
                for (int i = 0; i < array.Length; i++)
                {
                    string[] array2 = array[i].Split(new char[]
					{
						this.separatorKey
					});
                    if (array2[0] == "Limit") this.Limit = Pomocnicze.tryParse.toFloat(array2[1], 0.001f);
                    if (array2[0] == "time") this.time = Pomocnicze.tryParse.toFloat(array2[1], 5f);
                }
            }

            #endregion Public
        }

        /// <summary>
        /// Same layout as the Isub set plus the ChangePolarity flag, written as True or False.
        /// </summary>
        public class defaultSettinTestParameterIt : defaultSettinTestParameter
        {
            #region Public

            public float time = 5f;
            public float Limit = 0.001f;
            public bool changePolarity = true;

            internal override string ToString()
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("time" + this.separatorKey.ToString() + this.time.ToString("0") + this.separatorSekcji.ToString());
                stringBuilder.Append(string.Concat(new string[]
				{
					"Limit",
					this.separatorKey.ToString(),
					this.Limit.ToString(CultureInfo.InvariantCulture),
					this.separatorSekcji.ToString()
				}));
                stringBuilder.Append("ChangePolarity" + this.separatorKey.ToString() + this.changePolarity.ToString() + this.separatorSekcji.ToString());
                return stringBuilder.ToString();
            }

            internal override void Parse(string text)
            {
                if (string.IsNullOrEmpty(text)) return;
                string[] array = text.Split(new char[]
				{
					this.separatorSekcji
				});
                for (int i = 0; i < array.Length; i++)
                {
                    string[] array2 = array[i].Split(new char[]
					{
						this.separatorKey
					});
                    if (array2[0] == "Limit") this.Limit = Pomocnicze.tryParse.toFloat(array2[1], 0.001f);
                    if (array2[0] == "time") this.time = Pomocnicze.tryParse.toFloat(array2[1], 5f);
                    if (array2[0] == "ChangePolarity") this.changePolarity = Pomocnicze.tryParse.toBool(array2[1], true);
                }
            }

            #endregion Public
        }

        /// <summary>
        /// Keeps only a rounded time and the clamp flag.
        /// </summary>
        public class defaultSettinTestParameterPower : defaultSettinTestParameter
        {
            #region Public

            public float time = 5f;
            public bool clamp = false;

            internal override string ToString()
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("time" + this.separatorKey.ToString() + this.time.ToString("0") + this.separatorSekcji.ToString());
                stringBuilder.Append("clamp" + this.separatorKey.ToString() + this.clamp.ToString() + this.separatorSekcji.ToString());
                return stringBuilder.ToString();
            }

            internal override void Parse(string text)
            {
                if (string.IsNullOrEmpty(text)) return;
                string[] array = text.Split(new char[]
				{
					this.separatorSekcji
				});
                for (int i = 0; i < array.Length; i++)
                {
                    string[] array2 = array[i].Split(new char[]
					{
						this.separatorKey
					});
                    if (array2[0] == "clamp") this.clamp = Pomocnicze.tryParse.toBool(array2[1], false);
                    if (array2[0] == "time") this.time = Pomocnicze.tryParse.toFloat(array2[1], 5f);
                }
            }

            #endregion Public
        }

        /// <summary>
        /// Idn, phase and fuseTyp are plain integers, and the five flags all start true.
        /// </summary>
        public class defaultSettinTestParameterRCD : defaultSettinTestParameter
        {
            #region Public

            public int Idn = 0;
            public int phase = 0;
            public int fuseTyp = 0;
            public bool Ia = true;
            public bool tax05 = true;
            public bool tax1 = true;
            public bool tax2 = true;
            public bool tax5 = true;

            internal override string ToString()
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("Idn" + this.separatorKey.ToString() + this.Idn.ToString() + this.separatorSekcji.ToString());
                stringBuilder.Append("phase" + this.separatorKey.ToString() + this.phase.ToString() + this.separatorSekcji.ToString());
                stringBuilder.Append("fuseTyp" + this.separatorKey.ToString() + this.fuseTyp.ToString() + this.separatorSekcji.ToString());
                stringBuilder.Append("Ia" + this.separatorKey.ToString() + this.Ia.ToString() + this.separatorSekcji.ToString());
                stringBuilder.Append("tax05" + this.separatorKey.ToString() + this.tax05.ToString() + this.separatorSekcji.ToString());
                stringBuilder.Append("tax1" + this.separatorKey.ToString() + this.tax1.ToString() + this.separatorSekcji.ToString());
                stringBuilder.Append("tax2" + this.separatorKey.ToString() + this.tax2.ToString() + this.separatorSekcji.ToString());
                stringBuilder.Append("tax5" + this.separatorKey.ToString() + this.tax5.ToString() + this.separatorSekcji.ToString());
                return stringBuilder.ToString();
            }

            internal override void Parse(string text)
            {
                if (string.IsNullOrEmpty(text)) return;
                string[] array = text.Split(new char[]
				{
					this.separatorSekcji
				});
                for (int i = 0; i < array.Length; i++)
                {
                    string[] array2 = array[i].Split(new char[]
					{
						this.separatorKey
					});
                    // No range check is made, so any integer in the text lands in Idn, phase or
                    // fuseTyp as it is.
                    if (array2[0] == "Idn") this.Idn = Pomocnicze.tryParse.toInt(array2[1], 0);
                    if (array2[0] == "phase") this.phase = Pomocnicze.tryParse.toInt(array2[1], 0);
                    if (array2[0] == "fuseTyp") this.fuseTyp = Pomocnicze.tryParse.toInt(array2[1], 0);
                    if (array2[0] == "Ia") this.Ia = Pomocnicze.tryParse.toBool(array2[1], true);
                    if (array2[0] == "tax05") this.tax05 = Pomocnicze.tryParse.toBool(array2[1], true);
                    if (array2[0] == "tax1") this.tax1 = Pomocnicze.tryParse.toBool(array2[1], true);
                    if (array2[0] == "tax2") this.tax2 = Pomocnicze.tryParse.toBool(array2[1], true);
                    if (array2[0] == "tax5") this.tax5 = Pomocnicze.tryParse.toBool(array2[1], true);
                }
            }

            #endregion Public
        }

        /// <summary>
        /// Uiso and mode are integers written as they are, while limit keeps its fraction through
        /// the invariant culture.
        /// </summary>
        public class defaultSettinTestParameterRISO : defaultSettinTestParameter
        {
            #region Public

            public int Uiso = 1;
            public int mode = 4;
            public float time = 5f;
            public float limit = 1000000f;

            internal override string ToString()
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("Uiso" + this.separatorKey.ToString() + this.Uiso.ToString() + this.separatorSekcji.ToString());
                stringBuilder.Append("mode" + this.separatorKey.ToString() + this.mode.ToString() + this.separatorSekcji.ToString());
                stringBuilder.Append("time" + this.separatorKey.ToString() + this.time.ToString("0") + this.separatorSekcji.ToString());
                stringBuilder.Append(string.Concat(new string[]
				{
					"limit",
					this.separatorKey.ToString(),
					this.limit.ToString(CultureInfo.InvariantCulture),
					this.separatorSekcji.ToString()
				}));
                return stringBuilder.ToString();
            }

            internal override void Parse(string text)
            {
                if (string.IsNullOrEmpty(text)) return;
                string[] array = text.Split(new char[]
				{
					this.separatorSekcji
				});
                for (int i = 0; i < array.Length; i++)
                {
                    string[] array2 = array[i].Split(new char[]
					{
						this.separatorKey
					});
                    if (array2[0] == "Uiso") this.Uiso = Pomocnicze.tryParse.toInt(array2[1], 1);
                    if (array2[0] == "mode") this.mode = Pomocnicze.tryParse.toInt(array2[1], 4);
                    if (array2[0] == "time") this.time = Pomocnicze.tryParse.toFloat(array2[1], 5f);
                    if (array2[0] == "limit") this.limit = Pomocnicze.tryParse.toFloat(array2[1], 1000000f);
                }
            }

            #endregion Public
        }

        /// <summary>
        /// U is an integer and limitI a decimal written with the invariant culture; time is rounded
        /// like in the other sets.
        /// </summary>
        public class defaultSettinTestParameterHV : defaultSettinTestParameter
        {
            #region Public

            public int U = 1;
            public decimal limitI = 0.001m;
            public float time = 5f;

            internal override string ToString()
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("U" + this.separatorKey.ToString() + this.U.ToString() + this.separatorSekcji.ToString());
                stringBuilder.Append(string.Concat(new string[]
				{
					"limitI",
					this.separatorKey.ToString(),
					this.limitI.ToString(CultureInfo.InvariantCulture),
					this.separatorSekcji.ToString()
				}));
                stringBuilder.Append("time" + this.separatorKey.ToString() + this.time.ToString("0") + this.separatorSekcji.ToString());
                return stringBuilder.ToString();
            }

            internal override void Parse(string text)
            {
                if (string.IsNullOrEmpty(text)) return;
                string[] array = text.Split(new char[]
				{
					this.separatorSekcji
				});
                for (int i = 0; i < array.Length; i++)
                {
                    string[] array2 = array[i].Split(new char[]
					{
						this.separatorKey
					});
                    if (array2[0] == "U") this.U = Pomocnicze.tryParse.toInt(array2[1], 1);
                    if (array2[0] == "limitI") this.limitI = Pomocnicze.tryParse.toDecimal(array2[1], 0.1m);
                    if (array2[0] == "time") this.time = Pomocnicze.tryParse.toFloat(array2[1], 5f);
                }
            }

            #endregion Public
        }

        /// <summary>
        /// range is written as its integer value, so reordering the IClampRange members would
        /// change what stored texts mean.
        /// </summary>
        public class defaultSettinTestParameterIClamp : defaultSettinTestParameter
        {
            #region Public

            public float time = 5f;
            public float limit = 0.001f;
            public IClampRange range = IClampRange.Low;

            internal override string ToString()
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("time" + this.separatorKey.ToString() + this.time.ToString("0") + this.separatorSekcji.ToString());
                stringBuilder.Append(string.Concat(new string[]
				{
					"limit",
					this.separatorKey.ToString(),
					this.limit.ToString(CultureInfo.InvariantCulture),
					this.separatorSekcji.ToString()
				}));
                stringBuilder.Append(string.Concat(new string[]
				{
					"range",
					this.separatorKey.ToString(),
					((int)this.range).ToString(CultureInfo.InvariantCulture),
					this.separatorSekcji.ToString()
				}));
                return stringBuilder.ToString();
            }

            internal override void Parse(string text)
            {
                if (string.IsNullOrEmpty(text)) return;
                string[] array = text.Split(new char[]
				{
					this.separatorSekcji
				});
                for (int i = 0; i < array.Length; i++)
                {
                    string[] array2 = array[i].Split(new char[]
					{
						this.separatorKey
					});
                    if (array2[0] == "time") this.time = Pomocnicze.tryParse.toFloat(array2[1], 5f);
                    // The integer is cast to IClampRange without a check, so a stored 5 gives a
                    // value that is neither Low nor High, and ConvertFromIClampRangeToString
                    // returns an empty string for it.
                    if (array2[0] == "range") this.range = (IClampRange)Pomocnicze.tryParse.toInt(array2[1], 0);
                    if (array2[0] == "limit") this.limit = Pomocnicze.tryParse.toFloat(array2[1], 0.1f);
                }
            }

            #endregion Public
        }

        /// <summary>
        /// Elementy w z słowniku
        /// </summary>
        public class dictionaryItem : IComparable
        {
            /// <summary>
            /// wartość
            /// </summary>
            public string value;
            /// <summary>
            /// częstotliwość użycia
            /// </summary>
            public long rate = 0;

            public dictionaryItem(long _rate, string _value)
            {
                rate = _rate;
                value = _value;
            }

            public override string ToString()
            {
                return value;
            }

            /// <summary>
            /// Orders by rate, highest first: sorting rates 3, 7 and 0 gives 7, 3, 0. A null
            /// argument sorts after this item, and any object that is not a dictionaryItem compares
            /// as equal. List.Sort is not stable, so items with equal rates may swap places on any
            /// sort.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj == null) return 1;
                if (obj is dictionaryItem)
                {
                    if (this.rate > ((dictionaryItem)obj).rate) return -1;
                    if (this.rate == ((dictionaryItem)obj).rate) return 0;
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Low is 0 and High is 1, and these integers are what defaultSettinTestParameterIClamp
        /// stores.
        /// </summary>
        public enum IClampRange
        {
            Low,
            High
        }

        /// <summary>
        /// Data formatu z czasem
        /// </summary>
        internal static string dataTimeFormat { get { return _dataTimeFormat; } }

        /// <summary>
        /// Data formatu bez czasu
        /// </summary>
        internal static string dataFormat { get { return _dataFormat; } }

        /// <summary>
        /// Null or empty arguments restore the built-in patterns that the static fields start with,
        /// so neither format is ever left empty. Both values are static and shared by every
        /// instance.
        /// </summary>
        internal static void SetDataTimeFormat(string dataTimeFormat, string dataFormat)
        {
            if (string.IsNullOrEmpty(dataTimeFormat)) _dataTimeFormat = "yyyy/MM/dd H:mm:ss";
            else _dataTimeFormat = dataTimeFormat;
            if (string.IsNullOrEmpty(dataFormat)) _dataFormat = "yyyy/MM/dd";
            else _dataFormat = dataFormat;
        }

        //ustawienie ścieżki dostępu z flagami

        internal static string FilePath
        {
            // Takes a directory and stores the full file path: a missing trailing backslash is
            // added and the file name appended, so a folder named Storage becomes
            // Storage\settings.sqlite. There is no getter; BuildConnectionString and Open read the
            // result through filePath.
            set
            {
                filePath = value;
                if (!filePath.EndsWith("\\")) filePath += "\\";
                filePath += filename;
            }
        }

        /// <summary>
        /// czy włączony jest ekran klawiatury
        /// </summary>
        internal bool KeyboardScreenOn
        {
            get { return keyboardScreenOn; }
            // Updates the field and the buffer only; nothing reaches the database until SaveBuffer
            // or Dispose runs. Set needs the buffer created by Open, so assigning this before Open
            // throws.
            set
            {
                keyboardScreenOn = value;
                Set(ApplicationSettingClass.settingKey.main_KeyboardOn, value);
            }
        }

        /// <summary>
        /// czy dźwięk wiadomości systemowyc jest włączony
        /// </summary>
        internal bool SounMessage
        {
            get { return soundMessage; }
            // As with KeyboardScreenOn, the change is only buffered and is written by SaveBuffer.
            set
            {
                soundMessage = value;
                Set(ApplicationSettingClass.settingKey.main_SoundMessage, value);
            }
        }

        /// <summary>
        /// czy włączony jest auto inkrement numerów pomairu
        /// </summary>
        internal bool AutoIncrementON
        {
            get { return autoIncrementON; }
            // Buffered like the other properties; the stored text is True or False.
            set
            {
                autoIncrementON = value;
                Set(ApplicationSettingClass.settingKey.main_AutoincrementationON, value);
            }
        }

        /// <summary>
        /// czy włączony jest tryb zawieszenia systemu
        /// </summary>
        internal bool SuspendMode
        {
            get { return suspendMode; }
            // Buffered like the other properties and read back into the field by BufforAll on the
            // next Open.
            set
            {
                suspendMode = value;
                Set(ApplicationSettingClass.settingKey.main_SuspendMode, value);
            }
        }

        //połączenie ogólne
        private SQLiteConnection connection = null;
        //zmienne do przechowywania ustawień

        //ustawienia klienta

        private bool keyboardScreenOn = true;
        /// <summary>
        /// These fields start true and keep those values until BufforAll replaces them from the
        /// buffer during Open.
        /// </summary>
        private bool soundMessage = true;
        private bool autoIncrementON = true;
        private bool suspendMode = true; //domyślnie włączony mode suspend

        /// <summary>
        /// Siłowa scieżka do pliku bazy danych
        /// </summary>
        internal string customPathToSettingFile = null;

        private class setingItem
        {
            public settingKey key;
            public object value;
            public bool mustSave;

            public setingItem(settingKey _key, object _value, bool isNew)
            {
                key = _key; value = _value; mustSave = isNew;
            }
        }

        /// <summary>
        /// Every setting row read by BufforAll, keyed by settingKey, and the store that all Get and
        /// Set calls use. It is null until Open runs BufforAll and is replaced whole on each
        /// BufforAll.
        /// </summary>
        private Dictionary<settingKey, object> bufferList = null;

        /// <summary>
        /// Tracks whether a BEGIN TRANSACTION is open on connection. Because all three transaction
        /// helpers check it, a nested Begin does nothing and the first Commit or Rollback ends the
        /// whole transaction.
        /// </summary>
        private bool transactionIsOn = false;

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        internal ApplicationSettingClass()
        {
        }

        /// <summary>
        /// Tworzenie łańcucha połączeniowego
        /// </summary>
        /// <param name="password">czy dadać poprawkę na brak hasła - problem z wersja 1.21.x</param>
        /// <returns></returns>
        private string BuildConnectionString(bool password)
        {
            // customPathToSettingFile, when set, is used as a full file path and also overwrites
            // the static filePath, so every instance afterwards uses it. Otherwise a path set
            // through FilePath is kept, and only when there is none is the DATA folder under the
            // application path used.
            if (!string.IsNullOrEmpty(customPathToSettingFile))
            {
                filePath = customPathToSettingFile;
            }
            else if (filePath == null)
            {
                filePath = Pomocnicze.frameworkWinCE_Extends.GetApplicationPath() + "DATA\\" + filename;
            }

            string connectionString = "Data Source=" + filePath + ";Version=3;"
                + "PRAGMA count_changes=OFF;"
                + "PRAGMA temp_store=MEMORY;"
                + "PRAGMA synchronous = ON;"
                + "PRAGMA journal_mode = MEMORY;"
                + "PRAGMA encoding = \"UTF-8\";"
                + "PRAGMA locking_mode = EXCLUSIVE;";
            // Only the fallback in Open asks for this; it adds a Password entry so that a
            // password-protected file can still be opened.
            if (password) connectionString += "Password=PASSWORD_PLACEHOLDER;";
            return connectionString;
        }

        /// <summary>
        /// Tworzy klasę stałej dla wybranego typu pomiaru - wartości pomiarowe jako wartość defaultową
        /// </summary>
        /// <param name="typ">Typ pomiaru</param>
        /// <returns></returns>
        public static defaultSettinTestParameter CreateSpecyficSetting(CommunicationHandler.MeasurementType typ)
        {
            // Returns a new object carrying its class's initial values. Any measurement type
            // without a case here gives null, and SerializeDefaulSettng and
            // DeserializeDefaultSetting both hand that null back.
            defaultSettinTestParameter result = null;
            switch (typ)
            {
                case CommunicationHandler.MeasurementType.VisualityTest:
                    {
                        result = new defaultSettinTestParameterVisualityTest();
                    }
                    break;
                case CommunicationHandler.MeasurementType.Idelta:
                    {
                        result = new defaultSettinTestParameterIdelta();
                    }
                    break;
                case CommunicationHandler.MeasurementType.IEC_Complete:
                    {
                        result = new defaultSettinTestParameterIEC_Complete();
                    }
                    break;
                case CommunicationHandler.MeasurementType.IPE:
                    {
                        result = new defaultSettinTestParameterIPE();
                    }
                    break;
                case CommunicationHandler.MeasurementType.Isub:
                    {
                        result = new defaultSettinTestParameterIsub();
                    }
                    break;
                case CommunicationHandler.MeasurementType.It:
                    {
                        result = new defaultSettinTestParameterIt();
                    }
                    break;
                case CommunicationHandler.MeasurementType.RCD:
                    {
                        result = new defaultSettinTestParameterRCD();
                    }
                    break;
                case CommunicationHandler.MeasurementType.RISO:
                    {
                        result = new defaultSettinTestParameterRISO();
                    }
                    break;
                case CommunicationHandler.MeasurementType.RPE:
                    {
                        result = new defaultSettinTestParameterRPE();
                    }
                    break;
                case CommunicationHandler.MeasurementType.Power:
                    {
                        result = new defaultSettinTestParameterPower();
                    }
                    break;
                case CommunicationHandler.MeasurementType.IClamp:
                    {
                        result = new defaultSettinTestParameterIClamp();
                    }
                    break;
                case CommunicationHandler.MeasurementType.HV:
                    {
                        result = new defaultSettinTestParameterHV();
                    }
                    break;
            }
            return result;
        }

        public static string SerializeDefaulSettng(defaultSettinTestParameter setting)
        {
            try
            {
                // A null setting throws inside the try and comes back as null instead of an
                // exception.
                return setting.ToString();
            }
            catch
            {
                return null;
            }
        }

        public static defaultSettinTestParameter DeserializeDefaultSetting(string settingInXML, defaultSettinTestParameter defaultSetting)
        {
            try
            {
                // Parse changes the given object in place, and the same object is returned. Any
                // exception from Parse is swallowed, leaving the fields read before the failure,
                // and a null defaultSetting is returned as null.
                defaultSetting.Parse(settingInXML);
            }
            catch
            {
            }
            return defaultSetting;
        }

        public static RPESettings.RPECurrent ConvertToRPECurrent(float RPEIn)
        {
            // Uses exact float equality, so 10f maps to Current10A, while 10.5f or any other
            // unlisted value returns the enum's default, zero-valued member.
            if (RPEIn == 0.2f) return RPESettings.RPECurrent.Current02A;
            if (RPEIn == 10f) return RPESettings.RPECurrent.Current10A;
            if (RPEIn == 25f) return RPESettings.RPECurrent.Current25A;
            return default(RPESettings.RPECurrent);
        }

        public static RISOSettings.RISOVoltage ConvertToRISOVoltage(float Uiso)
        {
            // Same exact matching: 250f gives Voltage250V, and any other voltage gives the enum's
            // default member.
            if (Uiso == 100f) return RISOSettings.RISOVoltage.Voltage100V;
            if (Uiso == 250f) return RISOSettings.RISOVoltage.Voltage250V;
            if (Uiso == 500f) return RISOSettings.RISOVoltage.Voltage500V;
            return default(RISOSettings.RISOVoltage);
        }

        public static float ConvertFromRPECurrent(RPESettings.RPECurrent RPEIn)
        {
            if (RPEIn == RPESettings.RPECurrent.Current02A) return 0.2f;
            if (RPEIn == RPESettings.RPECurrent.Current10A) return 10f;
            if (RPEIn == RPESettings.RPECurrent.Current25A) return 25f;
            // Unlisted members return NaN. NaN compares unequal to everything, so passing it back
            // into ConvertToRPECurrent gives the default member.
            return float.NaN;
        }

        public static float ConvertFromRISOMode(RISOSettings.RISOVoltage Uiso)
        {
            if (Uiso == RISOSettings.RISOVoltage.Voltage100V) return 100f;
            if (Uiso == RISOSettings.RISOVoltage.Voltage250V) return 250f;
            if (Uiso == RISOSettings.RISOVoltage.Voltage500V) return 500f;
            // Mirrors ConvertToRISOVoltage; members other than the three voltages give NaN.
            return float.NaN;
        }

        public static float ConvertFromHVMode(HVTestSettings.HVMode HVUn)
        {
            // 1500 and 3000 are the only values mapped; other members give NaN.
            if (HVUn == HVTestSettings.HVMode.S1500V) return 1500f;
            if (HVUn == HVTestSettings.HVMode.S3000V) return 3000f;
            return float.NaN;
        }

        public static HVTestSettings.HVMode ConvertToHVMode(float HVUn)
        {
            // Any value other than exactly 1500f or 3000f falls through to the default member.
            if (HVUn == 1500f) return HVTestSettings.HVMode.S1500V;
            if (HVUn == 3000f) return HVTestSettings.HVMode.S3000V;
            return default(HVTestSettings.HVMode);
        }

        public static string ConvertFromIClampRangeToString(IClampRange range)
        {
            switch (range)
            {
                // Labels for display, and an unlisted value, such as one cast from a stored
                // integer, gets an empty string.
                case IClampRange.Low: return "0mA ÷ 100mA";
                case IClampRange.High: return "0.1A ÷ 24.9A";
                default: return "";
            }
        }

        #region Podstawowe funkcje

        /// <summary>
        /// otwiera połaczenie z bazą
        /// </summary>
        internal bool Open()
        {
            try
            {
                bool createDatabase = false;
                connection = new SQLiteConnection(BuildConnectionString(false)); //true - with security
                // The existence check must come before connection.Open, because opening an SQLite
                // connection creates a missing file and the check would then always find it.
                if (!File.Exists(filePath))
                {
                    createDatabase = true; //guard
                }
                //upewnijmy się że ścieżka jest poprawna
                if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                {
                    // SQLite creates a missing file but not its folder, so the directory is
                    // created first.
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                }

                try
                {
                    // The first attempt is made without a password.
                    connection.Open();
                }
                catch (Exception)
                {
                    // If the plain open fails, the connection is rebuilt with the Password entry
                    // and opened, and ChangePassword is called before any reads. A failure here
                    // falls to the outer catch, and Open returns false.
                    connection = new SQLiteConnection(BuildConnectionString(true)); //true - with security - guard
                    connection.Open();
                    connection.ChangePassword(string.Empty);
                }

                // The schema step must come before BufforAll, which reads the Settings table. The
                // results of CreateStructure and UpdateIfNeed are not checked, so Open still
                // returns true when either fails.
                if (createDatabase) CreateStructure();
                else UpdateIfNeed();

                // Loading the buffer last means that Get, Set and the properties work only after
                // Open reached this point.
                BufforAll();

                return true;
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as false; connection may already hold an opened
                // or unopened object here.
                Logger.WriteError(ex.Message);
            }
            return false;
        }

        #region Buffor

        /// <summary>
        /// Called by Open after the schema step: it fills bufferList from the Settings rows and
        /// then copies four boolean settings into their property fields.
        /// </summary>
        private void BufforAll()
        {
            // A new dictionary is built on each call, so unsaved changes held in the old buffer
            // are dropped.
            bufferList = new Dictionary<settingKey, object>();
            SQLiteDataReader dataReader = null;
            SQLiteCommand cmd = null;
            try
            {
                cmd = new SQLiteCommand();
                cmd.Connection = connection;
                // With the column order from CreateStructure, column 1 is SET_Key and column 2 is
                // SET_Value.
                cmd.CommandText = "SELECT * FROM `Settings`;";
                dataReader = cmd.ExecuteReader();
                while (dataReader.Read())
                {
                    try
                    {
                        // Keys are parsed by member name, case-sensitively. A row whose key is not
                        // a settingKey member, such as the FileVersion and ApplicationVersion rows
                        // written by CreateStructure, throws here and is skipped. The value is
                        // kept as the raw column object.
                        bufferList.Add((settingKey)Enum.Parse(typeof(settingKey), dataReader.GetString(1), false), dataReader[2]);
                    }
                    catch
                    {
                    }
                }
                // A missing main_SoundMessage row is seeded with True, so the key is in the buffer
                // and gets written on the next SaveBuffer.
                if (!bufferList.ContainsKey(settingKey.main_SoundMessage)) bufferList.Add(settingKey.main_SoundMessage, bool.TrueString);
                //ustawienia lokalne

                keyboardScreenOn = Get(ApplicationSettingClass.settingKey.main_KeyboardOn, true);
                // Each property field falls back to true when its row is missing.
                soundMessage = Get(ApplicationSettingClass.settingKey.main_SoundMessage, true);
                suspendMode = Get(ApplicationSettingClass.settingKey.main_SuspendMode, true);
                autoIncrementON = Get(ApplicationSettingClass.settingKey.main_AutoincrementationON, true);
            }
            catch (Exception ex)
            {
                Logger.WriteError("ApplicationSettingClass.Bufffer:" + ex.Message);
            }
            // Reader and command are released after the try and catch, so this also runs after a
            // logged failure.
            if (dataReader != null)
            {
                dataReader.Close();
                dataReader.Dispose();
                dataReader = null;
            }
            if (cmd != null)
            {
                cmd.Dispose();
                cmd = null;
            }
        }

        /// <summary>
        /// Zapisuje całą zawartość buffora
        /// </summary>
        public void SaveBuffer()
        {
            // Does nothing before Open has built the buffer.
            if (bufferList == null) return;
            // All keys go into one transaction, so a failure on any key rolls back every key
            // written before it.
            BeginTransaction();
            try
            {
                foreach (var item in bufferList)
                {
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = connection;
                    // Each key is first deleted and then inserted again; SET_Key is unique, so a
                    // plain insert would fail for keys already in the table.
                    cmd.CommandText = "DELETE FROM `Settings` WHERE `SET_Key`=@SET_Key";
                    cmd.Parameters.Add("@SET_Key", DbType.String).Value = item.Key.ToString();
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "INSERT INTO `Settings` (`SET_Key`,`SET_Value`) VALUES (@SET_Key,@SET_Value)";
                    // The command is reused: @SET_Key is still bound from the delete, and
                    // @SET_Value is added for the insert. A DBNull value loaded by BufforAll
                    // becomes an empty string here.
                    cmd.Parameters.Add("@SET_Value", DbType.String); cmd.Parameters["@SET_Value"].Value = item.Value.ToString();
                    cmd.ExecuteNonQuery();
                    cmd.Dispose(); cmd = null;
                }
            }
            catch
            {
                // The rollback returns early, so the commit below runs only when every key was
                // written.
                RollBackTransaction(); return;
            }
            CommitTransaction();
        }

        #endregion Buffor

        /// <summary>
        /// Utwórz strukture bazy
        /// </summary>
        /// <returns></returns>
        private bool CreateStructure()
        {
            // Creates the three tables, and Open calls it only when the file did not exist before
            // opening.
            try
            {
                string sql;
                SQLiteCommand cmd;
                //Tabela ustawień
                sql = "CREATE TABLE IF NOT EXISTS `Settings` (SETk_1_ID INTEGER PRIMARY KEY,SET_Key TEXT Unique,SET_Value TEXT);";
                cmd = new SQLiteCommand(connection);
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                // The version rows are inserted only here. Because SET_Key is unique, running this
                // on a file that already has them fails the insert and ends in the catch with
                // false.
                cmd.CommandText = "INSERT INTO `Settings` (`SET_Key`,`SET_Value`) VALUES ('FileVersion','" + thisFileVersion.ToString() + "')";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO `Settings` (`SET_Key`,`SET_Value`) VALUES ('ApplicationVersion','" + Assembly.GetExecutingAssembly().GetName().Version.ToString() + "')";
                cmd.ExecuteNonQuery();

                //Tabela typów urządzeń
                sql = "CREATE TABLE IF NOT EXISTS `DeviceTyps` (DTYk_1_ID INTEGER PRIMARY KEY,DTY_Key TEXT Unique,DTY_Group TEXT,DTY_Name TEXT);";
                cmd = new SQLiteCommand(connection);
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                //Tabela słownika
                sql = "CREATE TABLE IF NOT EXISTS `Dictionary` (DICk_1_ID INTEGER PRIMARY KEY,DIC_Name TEXT,DIC_Rate INTEGER,DIC_Value TEXT);";
                // The Dictionary table is created with DIC_Rate already present, so on later opens
                // UpdateIfNeed finds the column and skips its upgrade.
                cmd = new SQLiteCommand(connection);
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                // No transaction wraps these statements, so tables created before a failure stay
                // in place.
                Logger.WriteError("ApplicationSettingClass.CreateStructure:" + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Sprawdza czy aktualizacja jest potrzebna
        /// </summary>
        private bool UpdateIfNeed()
        {
            SQLiteCommand cmd;
            //dodanie kolumny dla słownika - dla PAT_2.0
            if (!columnExists(tableDictionary, "DIC_Rate"))
            {
                // The ALTER and the index run in one transaction. It is committed before
                // Defragmentacja because VACUUM cannot run while a transaction is open.
                BeginTransaction();
                try
                {
                    cmd = new SQLiteCommand();
                    cmd.Connection = connection;
                    cmd.CommandText = "ALTER TABLE `Dictionary` ADD COLUMN `DIC_Rate` INTEGER;";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "CREATE INDEX index_rate ON Dictionary (DIC_Rate);";
                    cmd.ExecuteNonQuery();
                    CommitTransaction();
                    Defragmentacja();
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.WriteError("bazaDanychClass.UpdateIfNeed:" + ex.Message);
                }
                // Reached only after an exception; the rollback also undoes the added column if
                // the index creation failed.
                RollBackTransaction();
                return false;
            }

            // A file whose Dictionary table already has DIC_Rate needs no change.
            return true;
        }

        /// <summary>
        /// Check if the column exists or not in a table
        /// </summary>
        /// <param name="table"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public bool columnExists(string table, string column)
        {
            // Locks on connection, so it needs a connection object; a null connection throws here.
            lock (connection)
            {
                SQLiteCommand cmd = new SQLiteCommand();
                // Reads the CREATE TABLE statement that SQLite keeps for the table; a missing
                // table gives no row, and the method returns false.
                cmd.CommandText = "SELECT sql FROM sqlite_master WHERE type = 'table' AND name = @Table";
                cmd.Parameters.Add("@Table", DbType.String, table.Length).Value = table;

                cmd.Connection = connection;
                SQLiteDataReader reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    // A case-sensitive substring search in that statement, so the column counts as
                    // present if its name appears anywhere in the table definition.
                    bool found = reader.GetString(0).IndexOf(column) > -1;
                    reader.Close();
                    return found;
                }
                reader.Close();
            }
            return false;
        }

        //Transakcje

        private void BeginTransaction()
        {
            // A second Begin while one is open does nothing, so callers share the outer
            // transaction.
            if (!transactionIsOn)
            {
                SQLiteCommand cmd = new SQLiteCommand("BEGIN TRANSACTION", this.connection);
                cmd.ExecuteNonQuery();
                cmd.Dispose(); transactionIsOn = true;
            }
        }

        private void CommitTransaction()
        {
            // Without an open transaction this does nothing, which lets Defragmentacja call it
            // unconditionally.
            if (transactionIsOn)
            {
                SQLiteCommand cmd = new SQLiteCommand("COMMIT TRANSACTION", this.connection);
                cmd.ExecuteNonQuery();
                cmd.Dispose(); transactionIsOn = false;
            }
        }

        private void RollBackTransaction()
        {
            // Without an open transaction this does nothing, so error paths can call it without
            // checking.
            if (transactionIsOn)
            {
                SQLiteCommand cmd = new SQLiteCommand("ROLLBACK TRANSACTION", this.connection);
                cmd.ExecuteNonQuery();
                cmd.Dispose(); transactionIsOn = false;
            }
        }

        /// <summary>
        /// Defragmentacja bazy danych
        /// </summary>
        public void Defragmentacja()
        {
            try
            {
                if (this.connection != null)
                {
                    // Any open transaction is committed first because SQLite refuses VACUUM inside
                    // a transaction; this also commits the pending writes of whichever caller
                    // opened it.
                    CommitTransaction();
                    SQLiteCommand cmd = new SQLiteCommand();
                    // VACUUM rebuilds the whole database file, which reclaims space left by
                    // deleted rows.
                    cmd.CommandText = "VACUUM;";
                    cmd.Connection = this.connection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError("bazaDanychClass.Defragmentacja:" + ex.Message);
            }
        }

        #endregion Podstawowe funkcje

        #region Settings

        #region 1 Get

        /// <summary>
        /// Zwraca zmieną z bufora pod wskazaną flagą
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        internal string Get(settingKey key)
        {
            // A missing key gives null here; the typed overloads build on that.
            return Get(key, null);
        }

        /// <summary>
        /// Zwraca zmieną z bufora pod wskazaną flagą
        /// </summary>
        /// <param name="key">flaga</param>
        /// <param name="defaultValue">wartość defaultowa, jeśli brak flagi</param>
        /// <returns></returns>
        internal string Get(settingKey key, string defaultValue)
        {
            // bufferList must exist, so a call before Open throws. A stored DBNull becomes an
            // empty string through ToString.
            if (bufferList.ContainsKey(key))
            {
                return bufferList[key].ToString();
            }
            return defaultValue;
        }

        /// <summary>
        /// Zwraca zmieną z bufora pod wskazaną flagą
        /// </summary>
        /// <param name="key">flaga</param>
        /// <param name="defaultValue">wartość defaultowa, jeśli błąd lub null</param>
        /// <returns></returns>
        internal float Get(settingKey key, float defaultValue)
        {
            string result = Get(key);
            try
            {
                // float.Parse of null throws and lands in the catch, so a missing key returns
                // defaultValue. The invariant culture matches the float Set overload, so 0.5
                // round-trips as "0.5".
                return float.Parse(result, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Zwraca zmieną z bufora pod wskazaną flagą
        /// </summary>
        /// <param name="key">flaga</param>
        /// <param name="defaultValue">wartość defaultowa, jeśli błąd lub null</param>
        /// <returns></returns>
        internal int Get(settingKey key, int defaultValue)
        {
            string result = Get(key);
            try
            {
                if (result == null) return defaultValue;
                // Parsed with the current culture, matching the int Set overload; text such as 1.5
                // or an empty string fails and returns defaultValue.
                return int.Parse(result);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Zwraca zmieną z bufora pod wskazaną flagą
        /// </summary>
        /// <param name="key">flaga</param>
        /// <param name="defaultValue">wartość defaultowa, jeśli błąd lub null</param>
        internal bool Get(settingKey key, bool defaultValue)
        {
            string result = Get(key);
            try
            {
                if (result == null) return defaultValue;
                // Only the exact text True counts as true. Any other stored text, including true
                // or 1, returns false; defaultValue is used only when the key is missing.
                return result == bool.TrueString;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Zwraca zmieną z bufora pod wskazaną flagą
        /// </summary>
        /// <param name="key">flaga</param>
        /// <param name="defaultValue">wartość defaultowa, jeśli błąd lub null</param>
        internal DateTime Get(settingKey key, DateTime defaultValue)
        {
            string result = Get(key);
            try
            {
                if (result == null) return defaultValue;
                // The invariant culture matches the DateTime Set overload, whose output drops
                // fractions of a second, so a round trip keeps whole seconds only.
                return Convert.ToDateTime(result, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultValue;
            }
        }

        #endregion 1 Get

        #region 2 Add

        /// <summary>
        /// Dodaj zmienną do bufora
        /// </summary>
        /// <param name="key">flaga</param>
        /// <param name="value">wartość</param>
        internal void Set(settingKey key, string value)
        {
            // Overwrites or adds the key in the buffer only; a null value throws on ToString.
            if (bufferList.ContainsKey(key))
            {
                bufferList[key] = value.ToString();
            }
            else
            {
                bufferList.Add(key, value.ToString());
            }
        }

        /// <summary>
        /// Dodaj zmienną do bufora
        /// </summary>
        /// <param name="key">flaga</param>
        /// <param name="value">wartość</param>
        internal void Set(settingKey key, float value)
        {
            if (bufferList.ContainsKey(key))
            {
                // The invariant culture keeps a dot as the decimal mark, so Get(key, float) parses
                // the value back under any UI culture.
                bufferList[key] = value.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                bufferList.Add(key, value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Dodaj zmienną do bufora
        /// </summary>
        /// <param name="key">flaga</param>
        /// <param name="value">wartość</param>
        internal void Set(settingKey key, int value)
        {
            if (bufferList.ContainsKey(key))
            {
                // Written with the current culture, as Get(key, int) reads it.
                bufferList[key] = value.ToString();
            }
            else
            {
                bufferList.Add(key, value.ToString());
            }
        }

        /// <summary>
        /// Dodaj zmienną do bufora
        /// </summary>
        /// <param name="key">flaga</param>
        /// <param name="value">wartość</param>
        internal void Set(settingKey key, bool value)
        {
            if (bufferList.ContainsKey(key))
            {
                // Writes True or False, the exact forms that Get(key, bool) recognises.
                bufferList[key] = value.ToString();
            }
            else
            {
                bufferList.Add(key, value.ToString());
            }
        }

        /// <summary>
        /// Dodaj zmienną do bufora
        /// </summary>
        /// <param name="key">flaga</param>
        /// <param name="value">wartość</param>
        internal void Set(settingKey key, DateTime value)
        {
            if (bufferList.ContainsKey(key))
            {
                // The invariant pattern is what Get(key, DateTime) parses back.
                bufferList[key] = value.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                bufferList.Add(key, value.ToString(CultureInfo.InvariantCulture));
            }
        }

        #endregion 2 Add

        #endregion Settings

        #region Device Typ

        /// <summary>
        /// Zwraca tabelę z typami urządzeń
        /// </summary>
        /// <returns></returns>
        internal DataTable DeviceTyps_Get(string findText)
        {
            // When the query fails, the method logs and returns the table as filled so far instead
            // of null.
            DataTable tabelaWynikow = new DataTable();

            SQLiteDataAdapter adap = null;
            SQLiteCommand cmd = null;
            try
            {
                cmd = new SQLiteCommand();
                cmd.Connection = this.connection;
                cmd.CommandText = "SELECT *" +
                                  " FROM `DeviceTyps`";
                // Null or empty findText returns every row. Otherwise the text is wrapped in % and
                // matched anywhere in DTY_Key or DTY_Name, so "ab" finds "Cable"; SQLite's LIKE
                // ignores case only for ASCII letters.
                if (!string.IsNullOrEmpty(findText))
                {
                    cmd.CommandText += "WHERE ((`DTY_Key` LIKE  @DTY_Key) OR (`DTY_Name` LIKE @DTY_Name))";
                    // The text is bound as a parameter, so quotes in it need no escaping, but %
                    // and _ inside it still act as LIKE wildcards.
                    cmd.Parameters.Add("@DTY_Key", DbType.String).Value = "%" + findText + "%";
                    cmd.Parameters.Add("@DTY_Name", DbType.String).Value = "%" + findText + "%";
                }
                adap = new SQLiteDataAdapter(cmd);
                adap.Fill(tabelaWynikow);
            }
            catch (Exception ex)
            {
                Logger.WriteError("ApplicationSettingClass.DeviceTyps_Get:" + ex.Message);
            }
            finally
            {
                if (adap != null) { adap.Dispose(); adap = null; }
                if (cmd != null) { cmd.Dispose(); cmd = null; }
            }

            return tabelaWynikow;
        }

        /// <summary>
        /// Dodaj nowy typ urządzenia
        /// </summary>
        /// <param name="key"></param>
        /// <param name="group"></param>
        /// <param name="name"></param>
        internal bool DeviceTyps_Add(string key, string group, string name)
        {
            try
            {
                SQLiteCommand cmd = new SQLiteCommand();
                cmd.Connection = this.connection;
                cmd.CommandText = "INSERT INTO `DeviceTyps` (`DTY_Key`,`DTY_Group`,`DTY_Name`) " +
                                  "VALUES (@DTY_Key, @DTY_Group, @DTY_Name);";
                cmd.Parameters.Add("@DTY_Key", DbType.String).Value = key;
                cmd.Parameters.Add("@DTY_Group", DbType.String).Value = group;
                cmd.Parameters.Add("@DTY_Name", DbType.String).Value = name;
                // DTY_Key is unique, so adding a key that already exists throws, is logged and
                // returns false.
                cmd.ExecuteNonQuery();
                cmd.Dispose(); cmd = null;
                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteError("ApplicationSettingClass.DeviceTyps_Add:" + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Modyfikuj typ urządzenia
        /// </summary>
        /// <param name="key"></param>
        /// <param name="group"></param>
        /// <param name="name"></param>
        internal bool DeviceTyps_Update(long ID, string key, string group, string name)
        {
            try
            {
                SQLiteCommand cmd = new SQLiteCommand();
                cmd.Connection = this.connection;
                cmd.CommandText = "UPDATE `DeviceTyps` SET `DTY_Key`=@DTY_Key,`DTY_Group`=@DTY_Group,`DTY_Name`=@DTY_Name " +
                                  "WHERE `DTYk_1_ID`=@DTYk_1_ID";
                cmd.Parameters.Add("@DTY_Key", DbType.String).Value = key;
                cmd.Parameters.Add("@DTY_Group", DbType.String).Value = group;
                cmd.Parameters.Add("@DTY_Name", DbType.String).Value = name;
                // An ID that matches no row updates nothing and still returns true; changing
                // DTY_Key to one that another row uses breaks the unique constraint and returns
                // false.
                cmd.Parameters.Add("@DTYk_1_ID", DbType.Int64).Value = ID;
                cmd.ExecuteNonQuery();
                cmd.Dispose(); cmd = null;
                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteError("ApplicationSettingClass.DeviceTyps_Update:" + ex.Message);
            }
            return false;
        }

        internal bool DeviceTyps_Delete(long ID)
        {
            try
            {
                SQLiteCommand cmd = new SQLiteCommand();
                cmd.Connection = this.connection;
                cmd.CommandText = "DELETE FROM `DeviceTyps` WHERE `DTYk_1_ID`=@DTYk_1_ID";
                // An ID that matches no row deletes nothing and still returns true.
                cmd.Parameters.Add("@DTYk_1_ID", DbType.Int64).Value = ID;
                cmd.ExecuteNonQuery();
                cmd.Dispose(); cmd = null;
                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteError("ApplicationSettingClass.DeviceTyps_Delete:" + ex.Message);
            }
            return false;
        }

        #endregion Device Typ

        #region Dictionary

        /// <summary>
        /// Loading and deleting match DIC_Name against the member name, so renaming a member leaves
        /// its saved rows out of reach.
        /// </summary>
        internal enum DictionaryName
        {
            /// <summary>
            /// Nazwy urządzeń
            /// </summary>
            DeviceDescritpion,
            /// <summary>
            /// Nazwy producenta urządzenia
            /// </summary>
            DeciveProducer,
            /// <summary>
            /// Nazwy obiektów
            /// </summary>
            ObiectName,
            /// <summary>
            /// Nazwy klientów
            /// </summary>
            ClientName
        }

        /// <summary>
        /// Bufor słownika
        /// </summary>
        private Dictionary<DictionaryName, List<dictionaryItem>> _dictionary = new Dictionary<DictionaryName, List<dictionaryItem>>();
        /// <summary>
        /// DictionaryGet calls this only for a list that is not yet cached.
        /// </summary>
        private void DictionaryLoad(DictionaryName dictionary)
        {
            SQLiteCommand cmd = null;
            SQLiteDataReader rd = null;
            try
            {
                cmd = new SQLiteCommand();
                cmd.Connection = this.connection;
                cmd.CommandText = "SELECT `DIC_Rate`,`DIC_Value` FROM `Dictionary`";
                cmd.CommandText += "WHERE (`DIC_Name` = @DIC_Name )";
                cmd.Parameters.Add("@DIC_Name", DbType.String).Value = dictionary.ToString();
                rd = cmd.ExecuteReader();
                // The list is created only after the query has run, so if ExecuteReader throws, no
                // list is cached and DictionaryGet returns null. An existing list is cleared in
                // place, so lists handed out earlier see the reload.
                if (_dictionary.ContainsKey(dictionary))
                {
                    _dictionary[dictionary].Clear();
                }
                else _dictionary.Add(dictionary, new List<dictionaryItem>());
                while (rd.Read())
                {
                    // Column 0 is DIC_Rate and column 1 is DIC_Value; a NULL rate, which is what
                    // rows carry after the column was added by UpdateIfNeed, is read as 0.
                    _dictionary[dictionary].Add(new dictionaryItem(rd.IsDBNull(0) ? 0 : rd.GetInt64(0), rd.GetString(1)));
                }
                // Sorts by rate, highest first, through dictionaryItem.CompareTo.
                _dictionary[dictionary].Sort();
            }
            catch (Exception ex)
            {
                Logger.WriteError("ApplicationSettingClass.DictionaryLoad:" + ex.Message);
            }
            finally
            {
                if (rd != null) { rd.Close(); rd.Dispose(); rd = null; }
                if (cmd != null) { cmd.Dispose(); cmd = null; }
            }
        }

        /// <summary>
        /// Pobierz wybrany słownik
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        internal List<dictionaryItem> DictionaryGet(DictionaryName dictionary, string filtr)
        {
            // Loads lazily on the first request for each dictionary; afterwards the cache is used,
            // and later database changes are not seen.
            if (!_dictionary.ContainsKey(dictionary))
            {
                DictionaryLoad(dictionary);
            }
            if (_dictionary.ContainsKey(dictionary))
            {
                // Without a filter the cached list itself is returned, so any change a caller
                // makes to it changes the cache and what DictionarySaveAll writes.
                if (string.IsNullOrEmpty(filtr)) return _dictionary[dictionary];
                else
                {
                    List<dictionaryItem> temp = new List<dictionaryItem>();
                    List<dictionaryItem> dictionaryREF = _dictionary[dictionary];
                    for (int i = 0; i < dictionaryREF.Count; i++)
                    {
                        // With a filter a new list of case-insensitive substring matches is built
                        // in rate order: filter "ab" keeps "Cable" but not "Cord".
                        if (dictionaryREF[i].value.IndexOf(filtr, StringComparison.OrdinalIgnoreCase) > -1) temp.Add(dictionaryREF[i]);
                    }
                    return temp;
                }
            }
            else return null;
        }

        /// <summary>
        /// Upper bound on items per cached list; DictionaryAdd trims to it before appending.
        /// </summary>
        private const int dictionaryMaxCount = 1000;

        /// <summary>
        /// Dodaj lub zawiększ frequentcy zdefiniowanej wartości wykorzystana w danym słowniku
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="value"></param>
        internal void DictionaryAdd(DictionaryName dictionary, string value)
        {
            if (string.IsNullOrEmpty(value)) return;
            // Only dictionaries already loaded through DictionaryGet are updated; for any other
            // the value is dropped without notice.
            if (_dictionary.ContainsKey(dictionary))
            {
                var dictionaryREF = _dictionary[dictionary];
                bool findObject = false;

                for (int i = 0; i < dictionaryREF.Count; i++)
                {
                    // The comparison is exact and case-sensitive, so "Cable" and "cable" are
                    // separate entries.
                    if (dictionaryREF[i].value == value)
                    {
                        dictionaryREF[i].rate++;
                        // Re-sorting after each increment keeps the list in rate order for
                        // DictionaryGet.
                        dictionaryREF.Sort();
                        findObject = true;
                        break;
                    }
                }

                if (!findObject)
                {
                    // With 1000 items the last one, the lowest rate after the latest sort, is
                    // removed, so appending brings the count back to 1000. The new value starts at
                    // rate 0 and is appended unsorted at the end, where it is the next item
                    // removed if another new value arrives before any sort.
                    while ((dictionaryREF.Count + 1) > dictionaryMaxCount) { dictionaryREF.RemoveAt(dictionaryREF.Count - 1); }
                    dictionaryREF.Add(new dictionaryItem(0, value));
                }
            }
        }

        /// <summary>
        /// Zapisuje wszystkie zmiany do bazy danych
        /// </summary>
        private void DictionarySaveAll()
        {
            // Only dictionaries present in the cache are rewritten; those never loaded keep their
            // rows. Everything runs in one transaction that is rolled back on any error.
            BeginTransaction();
            SQLiteCommand cmd = null;
            try
            {
                cmd = new SQLiteCommand();
                cmd.Connection = this.connection;
                foreach (var record in _dictionary)
                {
                    cmd.Parameters.Clear();
                    // Each cached dictionary replaces its stored rows as a whole: all rows with
                    // its name are deleted, then the list is inserted in its current order with
                    // each item's rate.
                    cmd.CommandText = "DELETE FROM `Dictionary` WHERE `DIC_Name`=@DIC_Name;";
                    cmd.Parameters.Add("@DIC_Name", DbType.String).Value = record.Key.ToString();
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "INSERT INTO `Dictionary` (`DIC_Name`,`DIC_Rate`,`DIC_Value`) VALUES (@DIC_Name, @DIC_Rate, @DIC_Value);";
                    for (int i = 0; i < record.Value.Count; i++)
                    {
                        // Parameters are cleared and added again for each row because the same
                        // command serves every insert.
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("@DIC_Name", DbType.String).Value = record.Key;
                        cmd.Parameters.Add("@DIC_Rate", DbType.String).Value = record.Value[i].rate;
                        cmd.Parameters.Add("@DIC_Value", DbType.String).Value = record.Value[i].value;
                        cmd.ExecuteNonQuery();
                    }
                }
                CommitTransaction();
            }
            catch (Exception ex)
            {
                Logger.WriteError("ApplicationSettingClass.DictionarySaveAll:" + ex.Message);
                RollBackTransaction();
            }
            finally
            {
                if (cmd != null) { cmd.Dispose(); cmd = null; }
            }
        }

        /// <summary>
        /// Usuwa słownik z pamięci
        /// </summary>
        private void DictionaryDispose()
        {
            // After this _dictionary is null, so DictionaryGet and DictionaryAdd can no longer be
            // used on this instance.
            if (_dictionary != null)
            {
                _dictionary.Clear(); _dictionary = null;
            }
        }

        #endregion Dictionary

        /// <summary>
        /// Zwalnia zasoby
        /// </summary>
        public void Dispose()
        {
            // The buffer and the dictionaries are saved before DictionaryDispose drops the cache,
            // and Defragmentacja runs after all writes, when no transaction is open; only then is
            // the connection closed.
            SaveBuffer();
            DictionarySaveAll();
            DictionaryDispose();
            Defragmentacja(); //Defragmentacja bazy

            if (this.connection != null)
            {
                this.connection.Close(); this.connection.Dispose(); this.connection = null;
            }
            GC.Collect();
        }

        /// <summary>
        /// Ścieżka do pliku
        /// </summary>
        private static string filePath = null;

        /// <summary>
        /// nazwa pliku bazy danych
        /// </summary>
        private const string filename = "settings.sqlite";

        /// <summary>
        /// Obecna wersja bazy
        /// </summary>
        private const int thisFileVersion = 1;

        /// <summary>
        /// Nazwa tabeli ustawień
        /// </summary>
        internal const string tableSettings = "Settings";

        /// <summary>
        /// Nazwa tabeli typów urządzeń
        /// </summary>
        internal const string tableDeviceTyps = "DeviceTyps";

        /// <summary>
        /// Nazwa tabeli słowników
        /// </summary>
        internal const string tableDictionary = "Dictionary";

        private static string _dataTimeFormat = "yyyy/MM/dd H:mm:ss";
        private static string _dataFormat = "yyyy/MM/dd";

        #region Flagi

        /// <summary>
        /// Settings are written and read by member name, through ToString in SaveBuffer and
        /// Enum.Parse in BufforAll. Members may be reordered or added freely, but renaming one
        /// loses its stored value on the next load.
        /// </summary>
        public enum settingKey
        {
            NAN,

            main_InterfaceLanguage,
            main_UnNetwork,
            main_ShowVoltageWorning,
            main_ShowTestedDeviceOffWorning,
            main_KeyboardOn,
            main_use106Un,
            main_ContinueAutoTest,
            main_userLogin,
            main_PIN,
            main_InterfaceVersionSetting,

            main_Printer_Use,
            main_Printer_AutoPrint,
            main_Printer_Logo,
            main_Printer_CustomLogo,
            main_Printer_LabelType,
            main_Printer_AutoDeviceLabel,
            main_Printer_AutoBigRCD,
            main_Printer_AutoIEC,
            main_Printer_LeftLine,
            main_Printer_RightLine,
            main_Printer_LeftRightLine,
            main_Printer_CloseWindowAfterPrinting,
            main_WorningNoSaveTestResults,
            main_AcceptLNSwapOnIEC,
            main_LoggerOn,
            main_SoundMessage,
            main_SuspendMode,
            main_WiFi_ON,
            main_AutoincrementationON,
            main_SaveLead,

            main_FlashAir_ON,
            main_FlashAir_SSID,
            main_FlashAir_Password,
            main_FlashAir_Directory,

            test_VisualInspection_Detail,

            testDefaultSetting_RPE,
            testDefaultSetting_Idelta,
            testDefaultSetting_IEC,
            testDefaultSetting_IEC_Complete,
            testDefaultSetting_IPE,
            testDefaultSetting_Isub,
            testDefaultSetting_It,
            testDefaultSetting_Power,
            testDefaultSetting_IClamp,
            testDefaultSetting_RCD,
            testDefaultSetting_RCDIEC,
            testDefaultSetting_RISO,
            testDefaultSetting_HV,
            testDefaultSetting_VisualTest,

            deviceEdit_defaultRetest,

            adminSetting_NormTag,

            WebSerwis_Enable,
            WebSerwis_Adres,
            WebSerwis_LastURL

        }

        #region warości klucza

        //main_InterfaceLanguage - Int
        //main_UnNetwork - Int
        //main_ShowTestedDeviceOffWorning - bool
        //main_KeyboardOn - bool
        //main_use106Un - bool
        //main_ContinueAutoTest - bool
        //main_userLogin - string
        //main_PIN - string
        //main_InterfaceVersionSetting - Int
        //main_Printer_LabelType - Int
        //main_Printer_AutoDeviceLabel - bool
        //main_Printer_AutoBigRCD - bool
        //main_Printer_AutoIEC - bool
        //main_Printer_LeftLine - bool
        //main_Printer_RightLine - bool
        //main_Printer_LeftRightLine - bool
        //main_Printer_CloseWindowAfterPrinting - bool
        //main_WorningNoSaveTestResults - bool
        //main_AcceptLNSwapOnIEC - float
        //main_SaveLead - bool
        //main_Printer_Use - bool
        //main_Printer_AutoPrint - bool
        //main_Printer_Logo - bool
        //main_Printer_CustomLogo - string (patch_to_file)
        //main_LoggerOn - bool
        //main_SoundMessage - bool
        //main_SuspendMode - bool
        //main_WiFi_ON - bool
        //main_AutoincrementationON - bool

        //testDefaultSetting_VisualTest - string
        //testDefaultSetting_RPE - string
        //testDefaultSetting_Idelta - string
        //testDefaultSetting_IEC - string
        //testDefaultSetting_IPE - string
        //testDefaultSetting_Isub - string
        //testDefaultSetting_It - string
        //testDefaultSetting_Power - string
        //testDefaultSetting_IClamp - string
        //testDefaultSetting_RCD - string
        //testDefaultSetting_RCDIEC - string
        //testDefaultSetting_RISO - string
        //testDefaultSetting_HV - string

        //deviceEdit_defaultRetest - bool

        //adminSetting_NormTag - bool

        //WebSerwis_Enable - bool
        //WebSerwis_Adres - string (url)
        //WebSerwis_LastURL - string

        #endregion warości klucza

        #endregion Flagi

        #endregion Public
    }
}
