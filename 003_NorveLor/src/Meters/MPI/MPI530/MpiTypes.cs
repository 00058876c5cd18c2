/*
 * Decodes raw byte records from a meter into typed result objects, and holds the display range
 * tables used to format results. Logger, LUX and RCD each take one record's byte array in their
 * constructor and fill public fields from fixed byte offsets and bit masks. RCD also cuts out four
 * 48-byte result blocks and passes each one to its own block type. RCD_DC and RCD_PULSE turn a
 * block into ten floats. Barcodes stay empty and RCD blocks stay null when a record does not carry
 * them. Ranges is a static set of NumericResultRangeFormat tables, each an ordered list of
 * half-open value bands with a unit, a unit scale and a shown precision.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using NorveLor;

namespace NorveLor.Meters.MPI.MPI530
{
    /// <summary>
    /// Decodes one logger slot record. The constructor skips a 32-byte prefix, copies the next 1024
    /// bytes and reads the layout listed in its block comment into the public fields. Harmonic
    /// tables are filled only for some modes.
    /// </summary>
    class Logger{
        // Tryb
        public enum Mode
        {
            /// <summary>
            /// Values 0 to 5 are named, but the mode field read in the constructor is 3 bits wide.
            /// Field values 6 and 7 convert to unnamed Mode values instead of failing.
            /// </summary>
            UIPQ1SSNfcosφPF = 0,
            Uf = 1,
            I = 2,
            HarmonicsTHD = 3,
            All = 4,
            NOT_SET = 5
        };

        // Typ szczęk
        public enum ClampsType
        {
            /// <summary>
            /// The four values cover every value of the 2-bit clamps field, so the cast in the
            /// constructor always lands on a named member.
            /// </summary>
            C3 = 0,
            C6 = 1,
            F1 = 2,
            UNKNOWN = 3,
        };

        /// <summary>
        /// Low 14 bits of header word 0, so it ranges from 0 to 16383.
        /// </summary>
        public int RecordCount;
        public ClampsType clampstype;
        /// <summary>
        /// Bits 9 to 12 of header word 1, range 0 to 15. Nothing else in this class reads it.
        /// </summary>
        public int tp;
        /// <summary>
        /// Bits 13 to 15 of header word 1. It decides whether UH and IH are decoded or filled with
        /// NaN.
        /// </summary>
        public Mode mode;

        // Data i czas początkowy maksymalnie 32bity, UNIX time
        public uint DateStart;

        // Data i czas końcowy maksymalnie 32bity, UNIX time
        public uint DateEnd;

        // Napięcie znamionowe
        public float UN = float.NaN;

        // Średnia wartość napięcia
        public float Uavg = float.NaN;
        // Minimalna wartość napięcia
        public float Umin = float.NaN;
        // Maksymalna wartość napięcia
        public float Umax = float.NaN;
        // Średnia wartość prądu
        public float Iavg = float.NaN;
        // Minimalna wartość prądu
        public float Imin = float.NaN;
        // Maksymalna wartość prądu
        public float Imax = float.NaN;
        // Średnia wartość mocy czynnej
        public float Pavg = float.NaN;
        // Minimalna wartość mocy czynnej
        public float Pmin = float.NaN;
        // Maksymalna wartość mocy czynnej
        public float Pmax = float.NaN;
        // Średnia wartość mocy biernej
        public float Q1avg = float.NaN;
        // Minimalna wartość mocy biernej
        public float Q1min = float.NaN;
        // Maksymalna wartość mocy biernej
        public float Q1max = float.NaN;
        // Średnia wartość mocy pozornej
        public float Savg = float.NaN;
        // Minimalna wartość mocy pozornej
        public float Smin = float.NaN;
        // Maksymalna wartość mocy pozornej
        public float Smax = float.NaN;
        // Średnia wartość mocy nieczynnej
        public float SNavg = float.NaN;
        // Minimalna wartość mocy nieczynnej
        public float SNmin = float.NaN;
        // Maksymalna wartość mocy nieczynnej
        public float SNmax = float.NaN;
        // Średnia wartość THD napięcia
        public float THDavgU = float.NaN;
        // Minimalna wartość THD napięcia
        public float THDminU = float.NaN;
        // Maksymalna wartość THD napięcia
        public float THDmaxU = float.NaN;
        // Średnia wartość THD prądu
        public float THDavgI = float.NaN;
        // Minimalna wartość THD prądu
        public float THDminI = float.NaN;
        // Maksymalna wartość THD prądu
        public float THDmaxI = float.NaN;
        // U w wybranym momencie
        public float U = float.NaN;
        // F w wybranym momencie
        public float F = float.NaN;
        // I w wybranym momencie
        public float I = float.NaN;
        // P w wybranym momencie
        public float P = float.NaN;
        // kąt fi w wybranym momencie
        public float FI = float.NaN;
        // Wartośc Uh_coef
        private float Uh_coef = float.NaN;
        // Wartość Ih_coef
        private float Ih_coef = float.NaN;
        // Wartość U0_coef
        private float U0_coef = float.NaN;
        // Wartość I0_coef
        private float I0_coef = float.NaN;
        // Napięcie harmoniczne krotności 0-39
        public List<float> UH = new List<float>();
        // Prąd harmoniczny krotności 0-39
        public List<float> IH = new List<float>();
        // Wartości U0 (128 pozycji)
        public List<float> U0 = new List<float>();
        // Wartości I0 (128 pozycji)
        public List<float> I0 = new List<float>();


        /// <summary>
        /// Builds a placeholder of 40 NaN entries. It is used when the mode carries no harmonics,
        /// so UH and IH still have indexes 0 to 39 and read as absent.
        /// </summary>
        private List<float>Harm() {
            List<float> h = new List<float>();
            for (int i = 0; i < 40; i++) {
                h.Add(float.NaN);
            }
            return h;
        }


        /// <summary>
        /// Scales a run of raw samples by coef. A count of exactly 40 selects the harmonic layout:
        /// unsigned 16-bit words two bytes apart. Any other count reads that many signed bytes one
        /// byte apart, which is how U0 and I0 use it with 128. Example: coef 0.1 and word bytes
        /// 0x64 0x00 give 100 × 0.1 = 10.0. Coef 0.5 and byte 0xF6 give −10 × 0.5 = −5.0.
        /// </summary>
        private List<float> Harm(int start, int count, byte[] data, float coef) {
            List<float> h = new List<float>();
            if (count == 40)
            {
                for (int i = 0; i < count; i++) {
                    // Word i sits at start + 2i and is read by BitConverter in the host's byte
                    // order.
                    h.Add(coef * BitConverter.ToUInt16(data, start + (i * 2)));
                }
            }
            else
            {
                for (int i = 0; i < count; i++) {
                    // Casting to sbyte first turns bytes 0x80 to 0xFF into −128 to −1 before
                    // scaling.
                    h.Add(coef * ((sbyte)data[start + i]));
                }
            }
            return h;
        }



        /// <summary>
        /// data must hold at least 1056 bytes (32 skipped plus 1024 copied), or Array.Copy throws
        /// ArgumentException. Every offset below is relative to the copy.
        /// </summary>
        public Logger(byte[] data)
        {
            byte[] mpidata = new byte[1024];
            // Copying into mpidata rebases the layout to offset 0, so none of the offsets below
            // need the 32-byte prefix added.
            Array.Copy(data, 32, mpidata, 0, 1024);

            /* Paczka nagłówkowa - SLOT_INFO - ramka loggera, 1 sztuka
             * 1WORD - informacje o loggerze (ilość rekordów i typ szczęk)
             * 1WORD - informacje o trybie pracy loggera, typie i napięciu znamionowym
             * 1DWORD - data i czas początkowy 32bity (UNIX TIME)
             * 1DWORD - data i czas końcowy 32bity (UNIX TIME)
             * 1FLOAT - średnia wartość napięcia
             * 1FLOAT - minimalna wartość napięcia
             * 1FLOAT - maksymalna wartość napięcia
             * 1FLOAT - średnia wartość prądu
             * 1FLOAT - minimalna wartość prądu
             * 1FLOAT - maksymalna wartość prądu
             * 1FLOAT - średnia wartość mocy czynnej
             * 1FLOAT - minimalna wartość mocy czynnej
             * 1FLOAT - maksymalna wartość mocy czynnej
             * 1FLOAT - średnia wartość mocy biernej
             * 1FLOAT - minimalna wartość mocy biernej
             * 1FLOAT - maksymalna wartość mocy biernej
             * 1FLOAT - średnia wartość mocy pozornej
             * 1FLOAT - minimalna wartość mocy pozornej
             * 1FLOAT - maksymalna wartość mocy pozornej
             * 1FLOAT - średnia wartość mocy nieczynnej
             * 1FLOAT - minimalna wartość mocy nieczynnej
             * 1FLOAT - maksymalna wartość mocy nieczynnej
             * 1FLOAT - średnia wartość THD napięcia
             * 1FLOAT - minimalna wartość THD napięcia
             * 1FLOAT - maksymalna wartość THD napięcia
             * 1FLOAT - średnia wartość THD prądu
             * 1FLOAT - minimalna wartość THD prądu
             * 1FLOAT - maksymalna wartość THD prądu
             * 1FLOAT - U w wybranym momencie
             * 1FLOAT - F w wybranym momencie
             * 1FLOAT - I w wybranym momencie
             * 1FLOAT - P w wybranym momencie
             * 1FLOAT - kąt fi w wybranym momencie
             * 1FLOAT - współczynnik Uh_coef     (wartość rzeczywista harmoniczniej = wartość z tablicy * Uh_coef)
             * 40WORD - harmoniczne napięcia
             * 1FLOAT - współczynnik Ih_coef     (wartość rzeczywista harmoniczniej = wartość z tablicy * Ih_coef)
             * 40WORD - harmoniczne prądu
             * 1FLOAT - współczynnik U0_coef
             * 128BYTE - wartości U0 (ze znakiem)
             * 1FLOAT - współczynnik I0_coef
             * 128BYTE - wartości I0 (ze znakiem)
             */
            int error = mpidata[0] | mpidata[1] << 8;
            // Word 0 is assembled low byte first. The shift binds tighter than |, so the word is
            // b0 | (b1 << 8). Example: bytes 0x05 0x40 give 0x4005, so RecordCount is 5 and the
            // clamps field is (0x4005 >> 14) & 3 = 1, which is C6.
            RecordCount = error & 0x3FFF;
            clampstype = (ClampsType)((error >> 14) & 3);

            // Word 1 is assembled the same way. Example: bytes 0xE6 0x84 give 0x84E6, so UN = 0xE6
            // = 230, tp = (0x84E6 >> 9) & 0xF = 2 and mode = (0x84E6 >> 13) & 7 = 4, which is All.
            int val = mpidata[2] | mpidata[3] << 8;
            // UN is a 9-bit integer from 0 to 511, stored as a float.
            UN = (float)(val & 0x1FF);

            tp = (val >> 9) & 0xF;
            mode = (Logger.Mode)((val >> 13) & 0x7);

            // Both dates are 32-bit unsigned values read by BitConverter in host byte order. The
            // two header words above, by contrast, are always assembled low byte first.
            DateStart = BitConverter.ToUInt32(mpidata, 4);
            DateEnd = BitConverter.ToUInt32(mpidata, 8);
            // From here on there is one float every 4 bytes from offset 12 to 124, in the same
            // order as the layout list.
            Uavg = BitConverter.ToSingle(mpidata, 12);
            Umin = BitConverter.ToSingle(mpidata, 16);
            Umax = BitConverter.ToSingle(mpidata, 20);
            Iavg = BitConverter.ToSingle(mpidata, 24);
            Imin = BitConverter.ToSingle(mpidata, 28);
            Imax = BitConverter.ToSingle(mpidata, 32);
            Pavg = BitConverter.ToSingle(mpidata, 36);
            Pmin = BitConverter.ToSingle(mpidata, 40);
            Pmax = BitConverter.ToSingle(mpidata, 44);
            Q1avg = BitConverter.ToSingle(mpidata, 48);
            Q1min = BitConverter.ToSingle(mpidata, 52);
            Q1max = BitConverter.ToSingle(mpidata, 56);
            Savg = BitConverter.ToSingle(mpidata, 60);
            Smin = BitConverter.ToSingle(mpidata, 64);
            Smax = BitConverter.ToSingle(mpidata, 68);
            SNavg = BitConverter.ToSingle(mpidata, 72);
            SNmin = BitConverter.ToSingle(mpidata, 76);
            SNmax = BitConverter.ToSingle(mpidata, 80);
            THDavgU = BitConverter.ToSingle(mpidata, 84);
            THDminU = BitConverter.ToSingle(mpidata, 88);
            THDmaxU = BitConverter.ToSingle(mpidata, 92);
            THDavgI = BitConverter.ToSingle(mpidata, 96);
            THDminI = BitConverter.ToSingle(mpidata, 100);
            THDmaxI = BitConverter.ToSingle(mpidata, 104);
            U = BitConverter.ToSingle(mpidata, 108);
            F = BitConverter.ToSingle(mpidata, 112);
            I = BitConverter.ToSingle(mpidata, 116);
            P = BitConverter.ToSingle(mpidata, 120);
            FI = BitConverter.ToSingle(mpidata, 124);
            // Each coefficient sits right before its table. Uh_coef is at 128 with 40 words (80
            // bytes) at 132–211, and Ih_coef is at 212 with its table at 216–295. U0_coef is at
            // 296 with 128 bytes at 300–427, and I0_coef is at 428 with 432–559. The last 464
            // bytes of the copy are never read.
            Uh_coef = BitConverter.ToSingle(mpidata, 128);
            Ih_coef = BitConverter.ToSingle(mpidata, 212);
            U0_coef = BitConverter.ToSingle(mpidata, 296);
            I0_coef = BitConverter.ToSingle(mpidata, 428);

            // Harmonics are decoded only in All and HarmonicsTHD modes. Otherwise UH and IH get 40
            // NaN entries, though both coefficients were still read above.
            if ((mode == Mode.All) || (mode == Mode.HarmonicsTHD))
            {
                UH = Harm(132, 40, mpidata, Uh_coef);
                IH = Harm(216, 40, mpidata, Ih_coef);
            }
            else
            {
                UH = this.Harm();
                IH = this.Harm();
            }

            // U0 and I0 are decoded in every mode. Because count is 128, Harm takes its
            // signed-byte path.
            U0 = Harm(300, 128, mpidata, U0_coef);
            I0 = Harm(432, 128, mpidata, I0_coef);

        }
    }
    /// <summary>
    /// Decodes one light measurement record: a timestamp at bytes 0–3, flag bits in byte 4, two
    /// floats at 5 and 9, and an optional 64-byte barcode.
    /// </summary>
    class LUX
    {
        // TimeStamp jest typu UNIX timestamp
        public uint TimeStamp;
        // Wykryte zadziałanie
        public Detected Limit;
        // Werdykt oceny
        public Verdict Ocena;

        // Wartość zmierzona LA
        public float LA = float.NaN;

        // Wartość zmierzona LX
        public float LX = float.NaN;

        // Kod kreskowy z miernika
        public string Barcode = "";
        /// <summary>
        /// A record shorter than 13 bytes makes BitConverter throw before any optional part is
        /// examined.
        /// </summary>
        public LUX(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);
            // Bit 0 of byte 4 gives Limit and bits 1–2 give Ocena. For example, byte 0x05 gives
            // Limit 1 and Ocena (5 >> 1) & 3 = 2.
            Limit = (Detected)(data[4] & 1);
            Ocena = (Verdict)((data[4] >> 1) & 3);
            LA = BitConverter.ToSingle(data, 5);
            LX = BitConverter.ToSingle(data, 9);

            // Only a record of exactly 77 bytes (13 + 64) carries the barcode. Any other length
            // leaves Barcode empty.
            if (data.Length == 77)
            {
                try
                {
                    byte[] stringData = new byte[64];
                    Array.Copy(data, 13, stringData, 0, 64);
                    string codeStr = System.Text.Encoding.ASCII.GetString(stringData);
                    // The barcode ends at the first NUL. If there is no NUL, IndexOf returns −1
                    // and Substring throws, and the catch leaves Barcode empty, so a full
                    // 64-character code without a terminator is not kept.
                    Barcode = codeStr.Substring(0, codeStr.IndexOf('\0'));
                }
                catch (Exception)
                {
                    Barcode = "";
                }
            }

        }

    }




    /// <summary>
    /// Decodes one RCD test record. It has a 23-byte header, four optional 48-byte result blocks at
    /// offsets 23, 71, 119 and 167, and an optional barcode after them.
    /// </summary>
    class RCD
    {
        // TimeStamp jest typu UNIX timestamp
        public uint TimeStamp;

        /// <summary>
        /// Bits 0–2 of Flags.
        /// </summary>
        public Mode mode;
        public UL ul;
        public RCD_TYPE rcd_type;

        public Verdict ocena;

        public ushort IDN;
        public ushort ULN;

        // UB related values
        public float UB = float.NaN;

        // Flaga IT
        public bool IT;

        /// <summary>
        /// Float at bytes 19–22.
        /// </summary>
        public float RE = float.NaN;

        /// <summary>
        /// Each of the four block fields stays null when its 48 bytes are all 0xFF, so readers must
        /// null-check them.
        /// </summary>
        public RCD_SINUS rcd_sinus;
        public RCD_PULSE rcd_pulse;
        public RCD_PULSE_DC rcd_pulse_dc;
        public RCD_DC rcd_dc;

        private ushort Flags0_15;
        private uint Flags16_39;
        /// <summary>
        /// Word at bytes 4–5 whose bit fields give mode, ul, rcd_type, ocena and IT.
        /// </summary>
        private ushort Flags;

        public string Barcode = "";

        /// <summary>
        /// data must be at least 215 bytes long, or the last block copy throws ArgumentException.
        /// </summary>
        public RCD(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);
            Flags = BitConverter.ToUInt16(data, 4);
            // Flags bit layout: bits 0–2 are mode, 3–4 ul, 5–6 rcd_type, 7–8 ocena, and bit 9 IT.
            // Example: 0x0289 gives mode 1, ul 1, rcd_type 0, ocena 1 and IT true.
            mode = (Mode)(Flags & 7);
            ul = (UL)((Flags >> 3) & 3);
            rcd_type = (RCD_TYPE)((Flags >> 5) & 3);
            ocena = (Verdict)((Flags >> 7) & 3);
            IT = ((Flags >> 9) & 1) == 1;
            Flags0_15 = BitConverter.ToUInt16(data, 6);
            Flags16_39 = BitConverter.ToUInt32(data, 8);
            // IDN is read from bytes 11–12 and ULN from bytes 13–14.
            IDN = BitConverter.ToUInt16(data, 11);
            ULN = BitConverter.ToUInt16(data, 13);
            UB = BitConverter.ToSingle(data, 15);

            // Negative UB readings are clamped to 0. A NaN passes through unchanged because NaN <
            // 0 is false.
            if (UB < 0)
            {
                UB = 0;
            }

            RE = BitConverter.ToSingle(data, 19);

            // t is one 48-byte buffer reused for all four blocks. RCD_DC and RCD_PULSE copy their
            // floats into lists during construction, so later overwrites of t do not change them.
            byte[] t = new byte[48];
            Array.Copy(data, 23, t, 0, 48);

            // A block filled entirely with 0xFF means no result. The loop builds the object at the
            // first byte that is not 0xFF and stops; if there is none, the field stays null.
            for (int i = 0; i < t.Length; i++)
            {
                if (t[i] != 0xFF)
                {
                    rcd_sinus = new RCD_SINUS(t);
                    break;
                }
            }

            // The same all-0xFF test is repeated for the pulse block at 71, the pulse DC block at
            // 119 and the DC block at 167.
            Array.Copy(data, 71, t, 0, 48);

            for (int i = 0; i < t.Length; i++)
            {
                if (t[i] != 0xFF)
                {
                    rcd_pulse = new RCD_PULSE(t);
                    break;
                }
            }

            Array.Copy(data, 119, t, 0, 48);

            for (int i = 0; i < t.Length; i++)
            {
                if (t[i] != 0xFF)
                {
                    rcd_pulse_dc = new RCD_PULSE_DC(t);
                    break;
                }
            }

            Array.Copy(data, 167, t, 0, 48);

            for (int i = 0; i < t.Length; i++)
            {
                if (t[i] != 0xFF)
                {
                    rcd_dc = new RCD_DC(t);
                    break;
                }
            }

            // Only a record of exactly 280 bytes carries the barcode, read from bytes 215–278. It
            // uses the same NUL rule and empty fallback as LUX.
            if (data.Length == 280)
            {
                try
                {
                    byte[] stringData = new byte[64];
                    Array.Copy(data, 215, stringData, 0, 64);
                    string codeStr = System.Text.Encoding.ASCII.GetString(stringData);
                    Barcode = codeStr.Substring(0, codeStr.IndexOf('\0'));
                }
                catch (Exception)
                {
                    Barcode = "";
                }
            }


        }
    }

    /// <summary>
    /// Turns one result block into ten floats taken from its first 40 bytes. The other 8 bytes of a
    /// 48-byte block are not read.
    /// </summary>
    class RCD_DC
    {
        public List<float> rcd_DC = new List<float>();

        public RCD_DC(byte[] data)
        {
            for (int i = 0; i < 10; i++)
            {
                // Float i is at byte 4i. NaN readings are stored as NaN, so the list always has
                // ten entries in block order.
                float f = BitConverter.ToSingle(data, 4 * i);
                if (float.IsNaN(f))
                {
                    rcd_DC.Add(float.NaN);
                }
                else
                {
                    rcd_DC.Add(f);
                }
            }
        }
    }

    /// <summary>
    /// Decodes the same way as RCD_DC: ten floats from bytes 0–39 of the block, with NaN kept,
    /// stored in rcd_PULSE.
    /// </summary>
    class RCD_PULSE
    {
        public List<float> rcd_PULSE = new List<float>();

        public RCD_PULSE(byte[] data)
        {
            for (int i = 0; i < 10; i++)
            {
                float f = BitConverter.ToSingle(data, 4 * i);
                if (float.IsNaN(f))
                {
                    rcd_PULSE.Add(float.NaN);
                }
                else
                {
                    rcd_PULSE.Add(f);
                }
            }
        }
    }

    /// <summary>
    /// One display band for a measured value, with bounds given in the measurement's base unit. In
    /// the tables kΩ uses a Multiplicity of 1000, while mA and ms use 1/1000 and µA uses 1/1000000.
    /// So, as used there, Multiplicity is the number of base units in one Unit.
    /// </summary>
    struct NumericResultRangeFormat
    {
        // Min value of range [inclusive]
        public float MinValue;
        // Max value of range [exclusive]
        public float MaxValue;
        // Engineering unit (Ω, mΩ, Hz, kWh, μF)
        public string Unit;
        // Ratio between unit and base-unit of a given measurement, for example: mΩ multiplicity = 1000 (1000 mΩ in 1 Ω)
        public float Multiplicity;
        // Shown precision of a result
        public int Resolution;
        public NumericResultRangeFormat(float MinValue, float MaxValue, string Unit, float Multiplicity, int Resolution)
        {
            this.MinValue = MinValue;
            this.MaxValue = MaxValue;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
            this.Resolution = Resolution;
        }
    }

    /// <summary>
    /// Holds a result already rendered as text, with its unit and scale. The constructor only
    /// copies its three arguments.
    /// </summary>
    public class NumericResultFormat
    {
        public string Value;
        public string Unit;
        public float Multiplicity;
        public NumericResultFormat(string Value, string Unit, float Multiplicity)
        {
            this.Value = Value;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
        }
    }

    /// <summary>
    /// Static band tables, one per measured quantity, each listed from the lowest band upward. A
    /// value below the first MinValue, or at or above the last MaxValue, has no band. Bounds are in
    /// base units (Ω, A, V, s, W), and each band picks its own display unit.
    /// </summary>
    class Ranges
    {
        /// <summary>
        /// 150 lx falls in the second band (99.95 ≤ v &lt; 999.5) and stays in lx. 12000 lx falls
        /// in the last band and moves to klx with multiplicity 1000.
        /// </summary>
        static public NumericResultRangeFormat[] LuxRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 99.95f, "lx", 1, 3),
        new NumericResultRangeFormat(
        99.95f, 999.5f, "lx", 1, 0),
        new NumericResultRangeFormat(
        999.5f, 9995f, "lx", 1, 0),
        new NumericResultRangeFormat(
        9995f, 20000f, "klx", 1000, 1),
        } ;

        /// <summary>
        /// Band edges sit at half a step of the shown precision. For example, 19.9995 Ω at 3
        /// decimals would round to 20.000, so from that value on the next band, with 2 decimals,
        /// applies and the value shows as 20.00.
        /// </summary>
        static public NumericResultRangeFormat[] ZsReRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 19.9995f, "Ω", 1, 3),
        new NumericResultRangeFormat(
        19.9995f, 199.995f, "Ω", 1, 2),
        new NumericResultRangeFormat(
        199.995f, 1999.95f, "Ω", 1, 1),
        } ;

        /// <summary>
        /// A single band, so any resistance from 19.9995 Ω upward has no band in this table.
        /// </summary>
        static public NumericResultRangeFormat[] RsXsRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 19.9995f, "Ω", 1, 3),
        } ;

        static public NumericResultRangeFormat[] ZSwitchOffTimeRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 0.095f, "s", 1, 3),
        new NumericResultRangeFormat(
        0.095f, 0.95f, "s", 1, 1),
        new NumericResultRangeFormat(
        0.95f, 5.05f, "s", 1, 0),
        } ;

        /// <summary>
        /// The first band starts at 0.058 A, so smaller currents fall in no band. From 1999.5 A
        /// values switch to kA with multiplicity 1000, up to 40050 A.
        /// </summary>
        static public NumericResultRangeFormat[] IkRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.058f, 1.9995f, "A", 1, 3),
        new NumericResultRangeFormat(
        1.9995f, 19.995f, "A", 1, 2),
        new NumericResultRangeFormat(
        19.995f, 199.95f, "A", 1, 1),
        new NumericResultRangeFormat(
        199.95f, 1999.5f, "A", 1, 0),
        new NumericResultRangeFormat(
        1999.5f, 19995f, "kA", 1000, 2),
        new NumericResultRangeFormat(
        19995f, 40050f, "kA", 1000, 1),
        } ;

        static public NumericResultRangeFormat[] VoltageRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 299.95f, "V", 1, 1),
        new NumericResultRangeFormat(
        299.95f, 500.5f, "V", 1, 0),
        } ;

        /// <summary>
        /// Same edges pattern as ZsReRanges but one digit coarser in each band. RsXsRangesZLPERCD
        /// below holds the first two of these bands.
        /// </summary>
        static public NumericResultRangeFormat[] ZsReRangesZLPERCD = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 19.995f, "Ω", 1, 2),
        new NumericResultRangeFormat(
        19.995f, 199.95f, "Ω", 1, 1),
        new NumericResultRangeFormat(
        199.95f, 1999.5f, "Ω", 1, 0),
        } ;

        static public NumericResultRangeFormat[] RsXsRangesZLPERCD = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 19.995f, "Ω", 1, 2),
        new NumericResultRangeFormat(
        19.995f, 199.95f, "Ω", 1, 1),
        } ;

        /// <summary>
        /// Resistance in Ω up to 999.5, then kΩ with multiplicity 1000 up to 1995 Ω.
        /// </summary>
        static public NumericResultRangeFormat[] Re3p3pClamps4pRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 9.995f, "Ω", 1, 2),
        new NumericResultRangeFormat(
        9.995f, 99.95f, "Ω", 1, 1),
        new NumericResultRangeFormat(
        99.95f, 999.5f, "Ω", 1, 0),
        new NumericResultRangeFormat(
        999.5f, 1995f, "kΩ", 1000, 2),
        } ;

        static public NumericResultRangeFormat[] RHRSRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 999.5f, "Ω", 1, 0),
        new NumericResultRangeFormat(
        999.5f, 9995f, "kΩ", 1000, 2),
        new NumericResultRangeFormat(
        9995f, 49950, "kΩ", 1000, 1),
        } ;

        static public NumericResultRangeFormat[] DoubleClampsRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 9.995f, "Ω", 1, 2),
        new NumericResultRangeFormat(
        9.995f, 99.95f, "Ω", 1, 1),
        } ;

        /// <summary>
        /// Resistivity in Ωm. From 999.5 on the unit is kΩm with multiplicity 1000, and the top
        /// edge is 99950.
        /// </summary>
        static public NumericResultRangeFormat[] RoMetersRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 99.95f, "Ωm", 1, 1),
        new NumericResultRangeFormat(
        99.95f, 999.5f, "Ωm", 1, 0),
        new NumericResultRangeFormat(
        999.5f, 9995f, "kΩm", 1000, 2),
        new NumericResultRangeFormat(
        9995f, 99950, "kΩm", 1000, 1),
        } ;

        static public NumericResultRangeFormat[] RoFeetRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 99.95f, "Ωft", 1, 1),
        new NumericResultRangeFormat(
        99.95f, 1999.5f, "Ωft", 1, 0),
        new NumericResultRangeFormat(
        999.5f, 9995, "kΩft", 1000, 2),
        new NumericResultRangeFormat(
        9995f, 99950, "kΩft", 1000, 1),
        new NumericResultRangeFormat(
        99950f, 999500, "kΩft", 1000, 0),
        } ;

        /// <summary>
        /// Currents are in amperes. Below 0.9995 A they show in mA with multiplicity 1/1000, so
        /// 0.05 A falls in the first band as 50 mA.
        /// </summary>
        static public NumericResultRangeFormat[] IlRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0f, 0.09995f, "mA", 1f/1000f, 1),
        new NumericResultRangeFormat(
        0.09995f, 0.9995f, "mA", 1f/1000f, 0),
        new NumericResultRangeFormat(
        0.9995f, 9.995f, "A", 1, 2),
        } ;

        /// <summary>
        /// Electrode distances start at 1, not 0, and are shown as whole metres up to 30.5. The
        /// feet table below reaches 90.5.
        /// </summary>
        static public NumericResultRangeFormat[] ElectrodeDistanceMetersRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        1f, 30.5f, "m", 1f, 0),
        } ;

        static public NumericResultRangeFormat[] ElectrodeDistanceFeetRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        1f, 90.5f, "ft", 1f, 0),
        } ;

        static public NumericResultRangeFormat[] NoiseVoltageRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0f, 100.5f, "V", 1, 0),
        } ;

        static public NumericResultRangeFormat[] NoiseFrequencyRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0f, 65.05f, "Hz", 1, 1)
        } ;

        /// <summary>
        /// Insulation resistance is in ohms. Below 1.9995e6 Ω values show in kΩ, then in MΩ with 2,
        /// 1 and 0 resolution. The 50 V, 100 V and 250 V tables differ only in the last upper
        /// bound: 250.5e6, 500.5e6 and 1000.5e6.
        /// </summary>
        static public NumericResultRangeFormat[] Riso50VRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1.9995e6f, "kΩ", 1000, 0),
        new NumericResultRangeFormat(
        1.9995e6f, 19.995e6f, "MΩ", 1000000, 2),
        new NumericResultRangeFormat(
        19.995e6f, 199.95e6f, "MΩ", 1000000, 1),
        new NumericResultRangeFormat(
        199.95e6f, 250.5e6f, "MΩ", 1000000, 0),
        } ;

        static public NumericResultRangeFormat[] Riso100VRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1.9995e6f, "kΩ", 1000, 0),
        new NumericResultRangeFormat(
        1.9995e6f, 19.995e6f, "MΩ", 1000000, 2),
        new NumericResultRangeFormat(
        19.995e6f, 199.95e6f, "MΩ", 1000000, 1),
        new NumericResultRangeFormat(
        199.95e6f, 500.5e6f, "MΩ", 1000000, 0),
        } ;

        static public NumericResultRangeFormat[] Riso250VRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1.9995e6f, "kΩ", 1000, 0),
        new NumericResultRangeFormat(
        1.9995e6f, 19.995e6f, "MΩ", 1000000, 2),
        new NumericResultRangeFormat(
        19.995e6f, 199.95e6f, "MΩ", 1000000, 1),
        new NumericResultRangeFormat(
        199.95e6f, 1000.5e6f, "MΩ", 1000000, 0),
        } ;

        /// <summary>
        /// Adds a GΩ band with multiplicity 1e9 from 999.5e6 Ω up to 2005e6 Ω.
        /// </summary>
        static public NumericResultRangeFormat[] Riso500VRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1.9995e6f, "kΩ", 1000, 0),
        new NumericResultRangeFormat(
        1.9995e6f, 19.995e6f, "MΩ", 1000000, 2),
        new NumericResultRangeFormat(
        19.995e6f, 199.95e6f, "MΩ", 1000000, 1),
        new NumericResultRangeFormat(
        199.95e6f, 999.5e6f, "MΩ", 1000000, 0),
        new NumericResultRangeFormat(
        999.5e6f, 2005e6f, "GΩ", 1000000000, 2),
        } ;

        /// <summary>
        /// Matches the 500 V table except that the first edge is 1.99995e6 and the GΩ band reaches
        /// 10005e6.
        /// </summary>
        static public NumericResultRangeFormat[] Riso1000VRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1.99995e6f, "kΩ", 1000, 0),
        new NumericResultRangeFormat(
        1.99995e6f, 19.995e6f, "MΩ", 1000000, 2),
        new NumericResultRangeFormat(
        19.995e6f, 199.95e6f, "MΩ", 1000000, 1),
        new NumericResultRangeFormat(
        199.95e6f, 999.5e6f, "MΩ", 1000000, 0),
        new NumericResultRangeFormat(
        999.5e6f, 10005e6f, "GΩ", 1000000000, 2),
        } ;

        /// <summary>
        /// Test voltage in whole volts, from 0 up to 1200.
        /// </summary>
        static public NumericResultRangeFormat[] RisoUisoRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1200, "V", 1, 0),
        } ;

        static public NumericResultRangeFormat[] RcontRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 19.995f, "Ω", 1, 2),
        new NumericResultRangeFormat(
        19.995f, 199.95f, "Ω", 1, 1),
        new NumericResultRangeFormat(
        199.95f, 400.5f, "Ω", 1, 0),
        } ;

        /// <summary>
        /// Touch voltage up to 50.05 V, one band.
        /// </summary>
        static public NumericResultRangeFormat[] RCDUbRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 50.05f, "V", 1, 1),
        } ;

        /// <summary>
        /// Bounds are in ohms but shown in kΩ, so 5005 is 5.005 kΩ. The 30 mA table does the same
        /// up to 1665. From the 100 mA table on, the bands are whole ohms.
        /// </summary>
        static public NumericResultRangeFormat[] RCDRe10mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 5005f, "kΩ", 1000, 2),
        } ;

        static public NumericResultRangeFormat[] RCDRe30mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1665f, "kΩ", 1000, 2),
        } ;

        static public NumericResultRangeFormat[] RCDRe100mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 500.5f, "Ω", 1, 0),
        } ;

        static public NumericResultRangeFormat[] RCDRe300mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 166.5f, "Ω", 1, 0),
        } ;

        static public NumericResultRangeFormat[] RCDRe500mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 100.5f, "Ω", 1, 0),
        } ;

        static public NumericResultRangeFormat[] RCDRe1000mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 50.5f, "Ω", 1, 0),
        } ;

        /// <summary>
        /// Trip currents are stored in amperes and shown in mA. Each table starts above zero, for
        /// example 0.003 A to 0.01005 A here, so values outside fall in no band.
        /// </summary>
        static public NumericResultRangeFormat[] RCDIaSin10mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.003f, 0.01005f, "mA", 1f/1000f, 1),
        } ;

        static public NumericResultRangeFormat[] RCDIaSin30mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.009f, 0.03005f, "mA", 1f/1000f, 1),
        } ;

        static public NumericResultRangeFormat[] RCDIaSin100mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.03f, 0.1005f, "mA", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] RCDIaSin300mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.09f, 0.3005f, "mA", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] RCDIaSin500mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.15f, 0.5005f, "mA", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] RCDIaSin1000mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.3f, 1.0005f, "mA", 1f/1000f, 0),
        } ;

        /// <summary>
        /// Pulse tables reach higher than the sine ones of the same name; the 10 mA one runs from
        /// 0.0035 A to 0.02005 A.
        /// </summary>
        static public NumericResultRangeFormat[] RCDIaPuls10mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.0035f, 0.02005f, "mA", 1f/1000f, 1),
        } ;

        static public NumericResultRangeFormat[] RCDIaPuls30mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.0105f, 0.04205f, "mA", 1f/1000f, 1),
        } ;

        static public NumericResultRangeFormat[] RCDIaPuls100mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.035f, 0.1405f, "mA", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] RCDIaPuls300mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.105f, 0.4205f, "mA", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] RCDIaPuls500mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.175f, 0.7005f, "mA", 1f/1000f, 0),
        } ;

        /// <summary>
        /// DC tables start lower than the sine ones, e.g. 0.002 A here. Only the 10 mA DC table has
        /// resolution 1.
        /// </summary>
        static public NumericResultRangeFormat[] RCDIaDC10mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.002f, 0.02005f, "mA", 1f/1000f, 1),
        } ;

        static public NumericResultRangeFormat[] RCDIaDC30mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.006f, 0.06005f, "mA", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] RCDIaDC100mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.02f, 0.2005f, "mA", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] RCDIaDC300mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.006f, 1.0005f, "mA", 1f/1000f, 0),
        } ;

        /// <summary>
        /// Trip times are in seconds and shown in ms with multiplicity 1/1000. For example, the
        /// 0.3005 s edge is 300.5 ms.
        /// </summary>
        static public NumericResultRangeFormat[] RCDtaGeneralShort_x05_x1_Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 0.3005f, "ms", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] RCDtaGeneralShort_x2_Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 0.1505f, "ms", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] RCDtaGeneralShort_x5_Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 0.0405f, "ms", 1f/1000f, 0),
        } ;

        /// <summary>
        /// Selective tables allow longer times than the general ones with the same multiple in the
        /// name, e.g. 0.5005 s against 0.3005 s.
        /// </summary>
        static public NumericResultRangeFormat[] RCDtaSelective_x05_x1_Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 0.5005f, "ms", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] RCDtaSelective_x2_Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 0.2005f, "ms", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] RCDtaSelective_x5_Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 0.1505f, "ms", 1f/1000f, 0),
        } ;

        /// <summary>
        /// Like VoltageRanges, but the upper edge is 499.5 V instead of 500.5 V.
        /// </summary>
        static public NumericResultRangeFormat[] LoggerVoltageRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 299.95f, "V", 1, 1),
        new NumericResultRangeFormat(
        299.95f, 499.5f, "V", 1, 0),
        } ;

        /// <summary>
        /// Eight bands from µA (multiplicity 1e-6) through mA and A to kA, up to 2995 A. The C3 and
        /// F123 tables below hold the same eight bands.
        /// </summary>
        static public NumericResultRangeFormat[] LoggerI_ClampsC6_Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0f, 0.9995e-4f, "µA", 1f/1000000f, 2),
        new NumericResultRangeFormat(
        0.9995e-4f,    0.9995e-2f, "mA", 1f/1000f, 2),
        new NumericResultRangeFormat(
        0.9995e-2f,    0.9995e-1f, "mA", 1f/1000f, 1),
        new NumericResultRangeFormat(
        0.9995e-1f,    0.9995f, "mA", 1f/1000f, 0),
        new NumericResultRangeFormat(
        0.9995f,   9.995f, "A", 1, 2),
        new NumericResultRangeFormat(
        9.995f, 99.95f, "A", 1, 1),
        new NumericResultRangeFormat(
        99.95f, 999.5f, "A", 1, 0),
        new NumericResultRangeFormat(
        999.5f, 2995f, "kA", 1000, 2),
        } ;

        static public NumericResultRangeFormat[] LoggerI_ClampsC3_Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0f, 0.9995e-4f, "µA", 1f/1000000f, 2),
        new NumericResultRangeFormat(
        0.9995e-4f,    0.9995e-2f, "mA", 1f/1000f, 2),
        new NumericResultRangeFormat(
        0.9995e-2f,    0.9995e-1f, "mA", 1f/1000f, 1),
        new NumericResultRangeFormat(
        0.9995e-1f,    0.9995f, "mA", 1f/1000f, 0),
        new NumericResultRangeFormat(
        0.9995f,   9.995f, "A", 1, 2),
        new NumericResultRangeFormat(
        9.995f, 99.95f, "A", 1, 1),
        new NumericResultRangeFormat(
        99.95f, 999.5f, "A", 1, 0),
        new NumericResultRangeFormat(
        999.5f, 2995f, "kA", 1000, 2),
        } ;

        static public NumericResultRangeFormat[] LoggerI_ClampsF123_Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0f, 0.9995e-4f, "µA", 1f/1000000f, 2),
        new NumericResultRangeFormat(
        0.9995e-4f,    0.9995e-2f, "mA", 1f/1000f, 2),
        new NumericResultRangeFormat(
        0.9995e-2f,    0.9995e-1f, "mA", 1f/1000f, 1),
        new NumericResultRangeFormat(
        0.9995e-1f,    0.9995f, "mA", 1f/1000f, 0),
        new NumericResultRangeFormat(
        0.9995f,   9.995f, "A", 1, 2),
        new NumericResultRangeFormat(
        9.995f, 99.95f, "A", 1, 1),
        new NumericResultRangeFormat(
        99.95f, 999.5f, "A", 1, 0),
        new NumericResultRangeFormat(
        999.5f, 2995f, "kA", 1000, 2),
        } ;

        /// <summary>
        /// Watts: W below 999.5, kW (1000) up to 999500, then MW (1e6) up to 1495e3. The Q1 and SSN
        /// tables use the same edges with var and VA units.
        /// </summary>
        static public NumericResultRangeFormat[] LoggerPRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 999.5f, "W", 1, 0),
        new NumericResultRangeFormat(
        999.5f, 9995f, "kW", 1000, 2),
        new NumericResultRangeFormat(
        9995f, 99950f, "kW", 1000, 1),
        new NumericResultRangeFormat(
        99950f, 999500f, "kW", 1000, 0),
        new NumericResultRangeFormat(
        999500f, 1495e3f, "MW", 1e6f, 2),
        } ;

        static public NumericResultRangeFormat[] LoggerQ1Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 999.5f, "var", 1, 0),
        new NumericResultRangeFormat(
        999.5f, 9995f, "kvar", 1000, 2),
        new NumericResultRangeFormat(
        9995f, 99950f, "kvar", 1000, 1),
        new NumericResultRangeFormat(
        99950f, 999500f, "kvar", 1000, 0),
        new NumericResultRangeFormat(
        999500f, 1495e3f, "Mvar", 1e6f, 2),
        } ;

        static public NumericResultRangeFormat[] LoggerSSNRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 999.5f, "VA", 1, 0),
        new NumericResultRangeFormat(
        999.5f, 9995f, "kVA", 1000, 2),
        new NumericResultRangeFormat(
        9995f, 99950f, "kVA", 1000, 1),
        new NumericResultRangeFormat(
        99950f, 999500f, "kVA", 1000, 0),
        new NumericResultRangeFormat(
        999500f, 1495e3f, "MVA", 1e6f, 2),
        } ;

        /// <summary>
        /// THD percent, one band up to 999.95.
        /// </summary>
        static public NumericResultRangeFormat[] LoggerTHDRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 999.95f, "%", 1, 1),
        } ;

        /// <summary>
        /// Frequency up to 65.05 Hz with resolution 1, the same band as NoiseFrequencyRanges.
        /// </summary>
        static public NumericResultRangeFormat[] LoggerFrequencyRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 65.05f, "Hz", 1, 1),
        } ;

        /// <summary>
        /// Dimensionless values from 0 to 1.005, with a single space as unit. The PF table below is
        /// identical.
        /// </summary>
        static public NumericResultRangeFormat[] LoggercosfiRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1.005f, " ", 1, 2),
        } ;

        static public NumericResultRangeFormat[] LoggerPFRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1.005f, " ", 1, 2),
        } ;

    }
}
