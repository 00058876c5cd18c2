using System;

namespace NorveLor.Meters.MPI.MPI530.RISO_SHAPE
{
    /// <summary>
    /// The insulation record of RISO.cs (95 bytes, 160 with a barcode), read as RCONT.cs reads
    /// its record: u32 TimeStamp; byte 4 holds the shape in bits 0-2, the limit in bit 3 and the
    /// verdict in bits 4-5; the test voltage Up (u16) at 5 and RA (float) at 7; then up to ten
    /// points of Riso and Uiso (floats) from byte 11 in the order each shape lists them; the
    /// point flags (noise, limit, AC/DC noise: three bits per point) in the u32 at byte 91.
    /// </summary>
    internal abstract class Shape
    {
        public uint TimeStamp;
        public float Up;
        public float RA = float.NaN;
        public Detected Limit;
        public Verdict ocena;

        private readonly byte[] _data;
        private readonly uint _pointFlags;
        private int _nextPoint;

        protected Shape(byte[] data)
        {
            _data = data;
            TimeStamp = BitConverter.ToUInt32(data, 0);
            Limit = (Detected)((data[4] >> 3) & 0x01);
            ocena = (Verdict)((data[4] >> 4) & 0x03);
            Up = BitConverter.ToUInt16(data, 5);
            RA = BitConverter.ToSingle(data, 7);
            _pointFlags = BitConverter.ToUInt32(data, 91);
        }

        protected RISOpoint NextPoint()
        {
            int i = _nextPoint++;
            uint flags = _pointFlags >> (3 * i);
            return new RISOpoint(BitConverter.ToSingle(_data, 11 + 8 * i), BitConverter.ToSingle(_data, 15 + 8 * i),
                (flags & 1) == 1, ((flags >> 1) & 1) == 1, ((flags >> 2) & 1) == 1);
        }
    }

    internal class Wire2 : Shape
    {
        public RISOpoint WIRE2WIRE;

        public Wire2(byte[] data) : base(data)
        {
            WIRE2WIRE = NextPoint();
        }
    }

    internal class UniSchuko_LN_PE : Shape
    {
        public RISOpoint LN;

        public UniSchuko_LN_PE(byte[] data) : base(data)
        {
            LN = NextPoint();
        }
    }

    internal class UniSchuko : Shape
    {
        public RISOpoint LN, LPE, NPE;

        public UniSchuko(byte[] data) : base(data)
        {
            LN = NextPoint();
            LPE = NextPoint();
            NPE = NextPoint();
        }
    }

    internal class Auto3Wire : Shape
    {
        public RISOpoint L1N, L1PE, NPE;

        public Auto3Wire(byte[] data) : base(data)
        {
            L1N = NextPoint();
            L1PE = NextPoint();
            NPE = NextPoint();
        }
    }

    internal class Auto4Wire : Shape
    {
        public RISOpoint L1L2, L1L3, L1N, L2L3, L2N, L3N;

        public Auto4Wire(byte[] data) : base(data)
        {
            L1L2 = NextPoint();
            L1L3 = NextPoint();
            L1N = NextPoint();
            L2L3 = NextPoint();
            L2N = NextPoint();
            L3N = NextPoint();
        }
    }

    internal class Auto5Wire : Shape
    {
        public RISOpoint L1L2, L1L3, L1N, L2L3, L2N, L3N, L1PE, L2PE, L3PE, NPE;

        public Auto5Wire(byte[] data) : base(data)
        {
            L1L2 = NextPoint();
            L1L3 = NextPoint();
            L1N = NextPoint();
            L2L3 = NextPoint();
            L2N = NextPoint();
            L3N = NextPoint();
            L1PE = NextPoint();
            L2PE = NextPoint();
            L3PE = NextPoint();
            NPE = NextPoint();
        }
    }
}
