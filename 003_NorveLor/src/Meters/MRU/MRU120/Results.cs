/*
 * Decodes MRU120 result packets into typed objects, one class per measurement kind; each
 * constructor reads a byte array at fixed offsets into public fields. The classes share one
 * layout: byte 0 holds unit bits, byte 1 packs status flags, bytes 2 and 3 are single-byte
 * integers, bytes 4 to 7 are two unsigned 16-bit values, and 4-byte floats start at offset 8.
 * BitConverter reads multi-byte fields in the machine's byte order. A buffer shorter than a
 * class's last field makes its constructor throw.
 */
using System;

namespace NorveLor.Meters.MRU.MRU120
{
    internal class RCONT
    {
        /// <summary>
        /// The NaN initializers never survive, because the constructor assigns all three floats.
        /// </summary>
        public float R = float.NaN;
        public float UN = float.NaN;
        public float FN = float.NaN;
        public Detected AutoZero;
        public Detected Noise;
        public Detected Limit;
        public FP Fp;

        public RCONT(byte[] data)
        {
            // In byte 1, bit 0 goes to AutoZero, bits 1 to 3 form a 3-bit FP value, bit 6 goes to
            // Noise and bit 7 to Limit; bits 4 and 5 are not read. Example: 0x45 gives AutoZero 1,
            // FP 2, Noise 1 and Limit 0.
            AutoZero = (Detected)((data[1] >> 0) & 0x01);
            Fp = (FP)((data[1] >> 1) & 0x07);
            Noise = (Detected)((data[1] >> 6) & 0x01);
            Limit = (Detected)((data[1] >> 7) & 0x01);
            // Floats at offsets 8, 12 and 16 need at least 20 bytes.
            R = BitConverter.ToSingle(data, 8);
            UN = BitConverter.ToSingle(data, 12);
            FN = BitConverter.ToSingle(data, 16);
        }
    }

    internal class RESISTIVITY
    {
        public float p = float.NaN;
        public float un = float.NaN;
        public float fn = float.NaN;
        public Unit DistanceUnit;
        public Unit ResultUnit;
        public Up up;
        public FP fp;
        public Detected Noise;
        public Detected Limit;
        public int L;
        public int delta;
        public UInt16 RS;
        public UInt16 RH;

        public RESISTIVITY(byte[] data)
        {
            // Bits 6 and 7 of byte 0 select the distance and result Unit; a clear bit gives m and
            // a set bit gives ft.
            DistanceUnit = (Unit)((data[0] >> 6) & 0x01);
            ResultUnit = (Unit)((data[0] >> 7) & 0x01);
            up = (Up)((data[1] >> 0) & 0x01);
            fp = (FP)((data[1] >> 1) & 0x07);
            Noise = (Detected)((data[1] >> 6) & 0x01);
            Limit = (Detected)((data[1] >> 7) & 0x01);
            L = data[2];
            delta = data[3];
            RS = BitConverter.ToUInt16(data, 4);
            RH = BitConverter.ToUInt16(data, 6);
            p = BitConverter.ToSingle(data, 8);
            un = BitConverter.ToSingle(data, 12);
            fn = BitConverter.ToSingle(data, 16);
        }
        public enum Unit
        {
            m,
            ft
        }
    }

    internal class Clampsx2
    {
        public float RE = float.NaN;
        public float fn = float.NaN;
        public float IL = float.NaN;
        public FP fp;
        public Detected Noise;

        public Clampsx2(byte[] data)
        {
            // Only FP and Noise come from byte 1, and the floats come from offsets 8, 16 and 20,
            // so the array needs 24 bytes; bytes 2 to 7 and 12 to 15 are not read.
            fp = (FP)((data[1] >> 1) & 0x07);
            Noise = (Detected)((data[1] >> 6) & 0x01);
            RE = BitConverter.ToSingle(data, 8);
            fn = BitConverter.ToSingle(data, 16);
            IL = BitConverter.ToSingle(data, 20);
        }
    }

    internal class R_3p_Clamps
    {
        /// <summary>
        /// Adds the reciprocals of the first ilosc_nog fields among RE, UN, FN and IL, then inverts
        /// the sum; only counts 2 to 4 are handled, and any other count returns 0. Example:
        /// ilosc_nog 3 with RE, UN and FN all 30 gives 1 / (3/30) = 10. A zero field makes its
        /// reciprocal infinity, so the result is 0, and a NaN field gives NaN. The value is
        /// recomputed on every read.
        /// </summary>
        public float CalculationRE
        {
            get {
                switch (ilosc_nog)
                {
                    case 2:
                        return 1 / ((1 / RE) + (1 / UN));
                    case 3:
                        return 1 / ((1 / RE) + (1 / UN) + (1 / FN));
                    case 4:
                        return 1 / ((1 / RE) + (1 / UN) + (1 / FN) + (1 / IL));
                    default:
                        return 0;
                }
                }
        }

        public float RE = float.NaN;
        public float UN = float.NaN;
        public float FN = float.NaN;
        public float IL = float.NaN;
        public float R5 = float.NaN;
        public float R6 = float.NaN;
        public Up up;
        public FP fp;
        public int ilosc_nog;
        public Detected Noise;
        public Detected Limit;
        public int delta;
        public UInt16 RS;
        public UInt16 RH;

        public R_3p_Clamps(byte[] data)
        {
            up = (Up)((data[1] >> 0) & 0x01);
            fp = (FP)((data[1] >> 1) & 0x07);
            Noise = (Detected)((data[1] >> 6) & 0x01);
            Limit = (Detected)((data[1] >> 7) & 0x01);
            // Byte 2 feeds ilosc_nog, which CalculationRE switches on.
            ilosc_nog = data[2];
            delta = data[3];
            RS = BitConverter.ToUInt16(data, 4);
            RH = BitConverter.ToUInt16(data, 6);
            RE = BitConverter.ToSingle(data, 8);
            UN = BitConverter.ToSingle(data, 12);
            FN = BitConverter.ToSingle(data, 16);
            IL = BitConverter.ToSingle(data, 20);
            // The six floats run to offset 31, so the array must hold 32 bytes.
            R5 = BitConverter.ToSingle(data, 24);
            R6 = BitConverter.ToSingle(data, 28);
        }
    }

    internal class R_4p
    {
        public float RE = float.NaN;
        public float UN = float.NaN;
        public float FN = float.NaN;
        public Up up;
        public FP fp;
        public Detected Noise;
        public Detected Limit;
        public int delta;
        public UInt16 RS;
        public UInt16 RH;

        public R_4p(byte[] data)
        {
            up = (Up)((data[1] >> 0) & 0x01);
            fp = (FP)((data[1] >> 1) & 0x07);
            Noise = (Detected)((data[1] >> 6) & 0x01);
            Limit = (Detected)((data[1] >> 7) & 0x01);
            // Byte 2 is not read here, and the floats end at offset 19, so 20 bytes suffice.
            delta = data[3];
            RS = BitConverter.ToUInt16(data, 4);
            RH = BitConverter.ToUInt16(data, 6);
            RE = BitConverter.ToSingle(data, 8);
            UN = BitConverter.ToSingle(data, 12);
            FN = BitConverter.ToSingle(data, 16);
        }
    }
}
