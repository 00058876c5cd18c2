/*
 * Decodes one RCD record. Byte 0 holds the mode, UL, type and verdict flags; bytes 1–5 are read
 * into a BitArray, followed by Idn, Ub and Re. Four 48-byte blocks at offsets 20, 68, 116 and 164
 * go to the sinus, pulse, pulse-DC and DC results in that order. A block whose bytes are all 0xFF
 * is left null; otherwise its class reads ten floats from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace NorveLor.Meters.MPI.MPI525
{
    /// <summary>
    /// The MPI-525 RCD record has the MPI-520 layout (212 bytes, MPI/MPI520/RCD/RCD.cs).
    /// </summary>
    class RCD
    {
        public bool Auto;
        public ULVoltage ulvoltage;
        public RCDType rcdtype;
        public Verdict verdict;
        public uint Idn;
        public float Ub;
        public float Re;
        public RCD_DC rcd_dc;
        public RCD_PULSE rcd_pulse;
        public RCD_PULSE_DC rcd_pulse_dc;
        public RCD_SINUS rcd_sinus;
        public DateTime date_time;
        public RCD(byte[] data, DateTime date)
        {
            date_time = date;
            // Byte 0 fields: bit 0 auto, bits 1–2 UL, bits 3–4 type, bits 5–6 verdict. For
            // example, 0x2B (43) gives Auto true, 43>>1=21 &3=1, 43>>3=5 &3=1, and 43>>5=1 &3=1.
            Auto = (data[0] & 0x01) > 0;
            ulvoltage = (ULVoltage)((data[0] >> 1) & 0x03);
            rcdtype = (RCDType)((data[0] >> 3) & 0x03);
            // The verdict is decoded only in auto mode; otherwise it keeps the enum's default,
            // value 0.
            if (this.Auto)
            {
                verdict = (Verdict)((data[0] >> 5) & 0x03);
            }
            // Only bytes 6–7 are read as a 16-bit value, which is then widened to uint.
            this.Idn = BitConverter.ToUInt16(data, 6);
            this.Ub = BitConverter.ToSingle(data, 8);
            this.Re = BitConverter.ToSingle(data, 12);
            // The five bytes give 40 flags; BitArray puts bit k of byte j at index 8j+k.
            byte[] mask = new byte[5];
            Array.Copy(data, 1, mask, 0, 5);
            BitArray bitArray_switchedOffFlags = new BitArray(mask);
            // A single buffer is reused for all four blocks, and each Array.Copy overwrites the
            // previous block in full before that block is tested.
            byte[] pulse_sin_array = new byte[48];
            Array.Copy(data, 20, pulse_sin_array, 0, 48);
            // The block is built on the first byte that is not 0xFF. A block filled entirely with
            // 0xFF leaves rcd_sinus null.
            for (int i = 0; i < pulse_sin_array.Length; i++)
            {
                if (pulse_sin_array[i] != 0xFF)
                {
                    this.rcd_sinus = new RCD_SINUS(pulse_sin_array, bitArray_switchedOffFlags, this.Auto);
                    break;
                }
            }
            // Pulse block.
            Array.Copy(data, 68, pulse_sin_array, 0, 48);
            for (int i = 0; i < pulse_sin_array.Length; i++)
            {
                if (pulse_sin_array[i] != 0xFF)
                {
                    this.rcd_pulse = new RCD_PULSE(pulse_sin_array, bitArray_switchedOffFlags, this.Auto);
                    break;
                }
            }
            // Pulse-DC block.
            Array.Copy(data, 116, pulse_sin_array, 0, 48);
            for (int i = 0; i < pulse_sin_array.Length; i++)
            {
                if (pulse_sin_array[i] != 0xFF)
                {
                    this.rcd_pulse_dc = new RCD_PULSE_DC(pulse_sin_array, bitArray_switchedOffFlags, this.Auto);
                    break;
                }
            }
            // DC block.
            Array.Copy(data, 164, pulse_sin_array, 0, 48);
            for (int i = 0; i < pulse_sin_array.Length; i++)
            {
                if (pulse_sin_array[i] != 0xFF)
                {
                    this.rcd_dc = new RCD_DC(pulse_sin_array, bitArray_switchedOffFlags, this.Auto);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Each of the four block classes reads the same layout into its own list.
    /// </summary>
    class RCD_PULSE
    {
        public List<float> rcd_pulse = new List<float>();

        public RCD_PULSE(byte[] data, BitArray switchedOffFlags, bool rcdAuto)
        {
            // Reads ten floats from the first 40 bytes; the last 8 bytes of the block are not
            // read. NaN and infinity are both stored as NaN, so slots filled with 0xFF (which read
            // as NaN) can be tested with float.IsNaN.
            for (int i = 0; i < 10; ++i)
            {
                float v = BitConverter.ToSingle(data, 4 * i);
                if (float.IsNaN(v) || float.IsInfinity(v))
                    this.rcd_pulse.Add(float.NaN);
                else
                    this.rcd_pulse.Add(v);
            }

        }
    }
    /// <summary>
    /// Same decoding as RCD_PULSE, applied to the block at offset 116.
    /// </summary>
    class RCD_PULSE_DC
        {
        public List<float> rcd_pulse_dc = new List<float>();

        public RCD_PULSE_DC(byte[] data, BitArray switchedOffFlags, bool rcdAuto)
        {
            for (int i = 0; i < 10; ++i)
            {
                float v = BitConverter.ToSingle(data, 4 * i);
                if (float.IsNaN(v) || float.IsInfinity(v))
                    this.rcd_pulse_dc.Add(float.NaN);
                else
                    this.rcd_pulse_dc.Add(v);
            }

        }
    }
    /// <summary>
    /// Same decoding as RCD_PULSE, applied to the block at offset 20.
    /// </summary>
    class RCD_SINUS
    {
        public List<float> rcd_SIN = new List<float>();

        public RCD_SINUS(byte[] data, BitArray switchedOffFlags, bool rcdAuto)
        {
            for (int i = 0; i < 10; ++i)
            {
                float v = BitConverter.ToSingle(data, 4 * i);
                if (float.IsNaN(v) || float.IsInfinity(v))
                    this.rcd_SIN.Add(float.NaN);
                else
                    this.rcd_SIN.Add(v);
            }

        }
    }
    /// <summary>
    /// Same decoding as RCD_PULSE, applied to the block at offset 164.
    /// </summary>
    class RCD_DC
    {
        public List<float> rcd_dc = new List<float>();

        public RCD_DC(byte[] data, BitArray switchedOffFlags, bool rcdAuto)
        {
            for (int i = 0; i < 10; ++i)
            {
                float v = BitConverter.ToSingle(data, 4 * i);
                if (float.IsNaN(v) || float.IsInfinity(v))
                    this.rcd_dc.Add(float.NaN);
                else
                    this.rcd_dc.Add(v);
            }

        }
    }
}
