/*
 * Unpacks one RE record. It holds a timestamp at offset 0 and a 32-bit Flags word at offset 4 that
 * packs the type, unit, voltage, frequency and status bits. RA, RH, RS, RE_p, UN, FN and IL follow
 * in offsets 8 to 31. Unit_m, Unit_Ohm_m and lenght are decoded only for the Resistivity type, so
 * for other types the two unit fields keep their true defaults. A 97-byte record also carries a
 * NUL-terminated barcode.
 */
using System;
using System.Text;

namespace NorveLor.Meters.MPI.MPI530
{
    internal class RE
    {
        public uint TimeStamp;
        public enum Type_RE : int
        {
            Re3pClamps,
            Re3p,
            Re4p,
            ReClampsx2,
            Resistivity,
        }
        public Type_RE Typ_RE;
        public bool Unit_m = true;
        public bool Unit_Ohm_m = true;
        public enum UP : int
        {
            V25=0,
            V50=1,
        }
        public UP up;
        public enum Fp : int
        {
            Auto=0,
            HZ_16_2_3=1,
            Hz_50=2,
            Hz_60=3,
            Hz_400=4,
        }
        public Fp fp;
        public Detected Noise;
        public Detected Limit30;
        public float RA = float.NaN;
        public float RE_p = float.NaN;
        public ushort RH;
        public ushort RS;
        public char delta;
        public float UN = float.NaN;
        public float FN = float.NaN;
        public float IL = float.NaN;
        public char lenght;
        public Detected Limit;
        public Verdict Ocena;
        public string Barcode = "";

        uint Flags;

        public RE(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);

            Flags = BitConverter.ToUInt32(data, 4);


            // The low three bits select the type, and values 5 to 7 cast to unnamed Type_RE
            // values. Example: Flags 0x204 gives 4, Resistivity, and its bit 9 sets Noise.
            this.Typ_RE = (Type_RE)(Flags & (0x0007));

            if(Typ_RE == Type_RE.Resistivity)
            {
                // A clear bit means true here, so 0x204, with bits 3 and 4 clear, leaves both
                // Unit_m and Unit_Ohm_m true.
                this.Unit_m = ((Flags >> 3) & 0x01) == 0;
                this.Unit_Ohm_m = ((Flags >> 4) & 0x01) == 0;

                // Bits 19-26 hold lenght, directly above the delta byte.
                this.lenght = (char)((Flags>>19)&0x000000FF);
            }

            this.up = (UP)((Flags >> 5) & 0x01);
            this.fp = (Fp)((Flags >> 6) & 0x07);

            this.Noise = (Detected)((Flags >> 9) & 0x01);
            this.Limit30 = (Detected)((Flags >> 10) & 0x01);

            // This reads eight bits from bit 11, right after the Limit30 bit, spanning bits
            // 11-18.
            this.delta = (char)((Flags >> 11) & 0x00FF);

            // Bit 27 is Limit and bits 28-29 are Ocena, above the lenght bits.
            this.Limit = (Detected)((Flags >> 27) & 0x01);
            this.Ocena = (Verdict)((Flags >> 28) & 0x03);


            RA = BitConverter.ToSingle(data, 8);
            RH = BitConverter.ToUInt16(data, 12);
            RS = BitConverter.ToUInt16(data, 14);
            RE_p = BitConverter.ToSingle(data, 16);
            UN = BitConverter.ToSingle(data, 20);
            FN = BitConverter.ToSingle(data, 24); ;
            IL = BitConverter.ToSingle(data, 28);
            // Only a 97-byte record has the 64-byte barcode at offsets 32-95. A missing NUL makes
            // Substring throw, and the catch then leaves Barcode empty.
            if (data.Length == 97)
            {
                try
                {
                    byte[] nazwa = new byte[64];
                    Array.Copy(data, 32, nazwa, 0, 64);
                    string name = Encoding.ASCII.GetString(nazwa);
                    Barcode = name.Substring(0, name.IndexOf("\0"));
                }
                catch (Exception)
                {
                    Barcode = "";
                }
            }

        }

    }
}
