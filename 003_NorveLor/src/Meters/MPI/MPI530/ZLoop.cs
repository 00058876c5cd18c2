using System;
using System.Text;

namespace NorveLor.Meters.MPI.MPI530
{
    /// <summary>
    /// The loop impedance records of the MPI-530 (37 bytes, 102 with a barcode), read as RCONT.cs
    /// reads its record: u32 TimeStamp; byte 4 flags (bits 0-1 the loop type, bit 2 the limit,
    /// bits 3-4 the verdict, bits 5-7 the fuse type); then the floats Z, R, X, U, UN, IA, IN and
    /// the switch-off Time from byte 5. IK is UN / Z, as the MPI-510 records give it.
    /// </summary>
    internal abstract class ZLoop
    {
        public uint TimeStamp;
        public Detected Limit;
        public Verdict Verdict;
        public FuseType FuseType;
        public float Z = float.NaN;
        public float R = float.NaN;
        public float X = float.NaN;
        public float U = float.NaN;
        public float UN = float.NaN;
        public float IK = float.NaN;
        public float IA = float.NaN;
        public float IN = float.NaN;
        public float Time = float.NaN;
        public string Barcode = "";

        protected ZLoop(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);
            this.Limit = (Detected)((data[4] >> 2) & 0x01);
            this.Verdict = (Verdict)((data[4] >> 3) & 0x03);
            this.FuseType = (FuseType)((data[4] >> 5) & 0x07);
            Z = BitConverter.ToSingle(data, 5);
            R = BitConverter.ToSingle(data, 9);
            X = BitConverter.ToSingle(data, 13);
            U = BitConverter.ToSingle(data, 17);
            UN = BitConverter.ToSingle(data, 21);
            IA = BitConverter.ToSingle(data, 25);
            IN = BitConverter.ToSingle(data, 29);
            Time = BitConverter.ToSingle(data, 33);
            if (Z > 0f && !float.IsNaN(UN))
            {
                IK = UN / Z;
            }
            // Only the 102-byte form carries a barcode: 37 + 64 = 101, plus one more byte.
            if (data.Length == 102)
            {
                try
                {
                    byte[] nazwa = new byte[64];
                    Array.Copy(data, 37, nazwa, 0, 64);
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

    internal class ZLL_LN : ZLoop
    {
        public Meas_Type Type;

        public ZLL_LN(byte[] data) : base(data)
        {
            Type = (Meas_Type)(data[4] & 0x03);
        }
    }

    internal class ZLPE : ZLoop
    {
        public ZLPE(byte[] data) : base(data)
        {
        }
    }

    /// <summary>
    /// With no loop type to store, bit 0 of the flags byte is the noise flag.
    /// </summary>
    internal class ZLPERCD : ZLoop
    {
        public Detected Noise;

        public ZLPERCD(byte[] data) : base(data)
        {
            Noise = (Detected)(data[4] & 0x01);
        }
    }
}
