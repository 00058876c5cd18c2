using System;

namespace NorveLor.Meters.MPI.MPI525
{
    /// <summary>
    /// One measured pair: Riso and Uiso, the readings at t1, t2 and t3, and the absorption
    /// ratios AB1 = R(t2)/R(t1) and AB2 = R(t3)/R(t2) (NaN when a reading is missing).
    /// </summary>
    class RISO_POINT
    {
        public float Riso;
        public float Uiso;
        public float Rt1;
        public float Rt2;
        public float Rt3;
        public float AB1 = float.NaN;
        public float AB2 = float.NaN;
        public bool Limit;
        public bool Noise;

        public RISO_POINT(byte[] data, int index, uint flags)
        {
            int at = 6 + index * 20;
            Riso = BitConverter.ToSingle(data, at);
            Uiso = BitConverter.ToSingle(data, at + 4);
            Rt1 = BitConverter.ToSingle(data, at + 8);
            Rt2 = BitConverter.ToSingle(data, at + 12);
            Rt3 = BitConverter.ToSingle(data, at + 16);
            if (Rt1 != 0)
                AB1 = Rt2 / Rt1;
            if (Rt2 != 0)
                AB2 = Rt3 / Rt2;
            Limit = ((flags >> (2 * index)) & 1) == 1;
            Noise = ((flags >> (2 * index + 1)) & 1) == 1;
        }
    }

    class Wire2Wires
    {
        public ushort Up;
        public RISO_POINT WIRE2WIRE;
    }

    class Wire3
    {
        public ushort Up;
        public RISO_POINT LN, LPE, NPE;
    }

    class Wire4
    {
        public ushort Up;
        public RISO_POINT L1L2, L1L3, L2L3, L1PEN, L2PEN, L3PEN;
    }

    class Wire5
    {
        public ushort Up;
        public RISO_POINT L1L2, L1L3, L1N, L1PE, L2L3, L2N, L2PE, L3N, L3PE, NPE;
    }

    class Cable3
    {
        public ushort Up;
        public RISO_POINT L1G, L2G, L3G;
    }

    class Cable4
    {
        public ushort Up;
        public RISO_POINT L1G, L2G, L3G, PENG;
    }

    class Cable5
    {
        public ushort Up;
        public RISO_POINT L1G, L2G, L3G, NG, PEG;
    }

    /// <summary>
    /// Insulation record (206 bytes), laid out as the MPI-520 one with wider points: the wire set
    /// (RisoWires) in byte 0, the test voltage Up (u16), 24 flag bits (limit and noise of point k
    /// at bits 2k and 2k+1), then up to ten points of five floats (Riso, Uiso, R at t1, t2, t3).
    /// Only the member of the recorded set is filled. The timestamp is supplied by the caller.
    /// </summary>
    class RISO
    {
        public DateTime date_time;
        public RisoWires wires;
        public Wire2Wires wire2wires;
        public Wire3 wire3;
        public Wire4 wire4;
        public Wire5 wire5;
        public Cable3 cable3;
        public Cable4 cable4;
        public Cable5 cable5;

        public RISO(byte[] data, DateTime date)
        {
            date_time = date;
            wires = (RisoWires)data[0];
            ushort up = BitConverter.ToUInt16(data, 1);
            uint flags = (uint)(data[3] | (data[4] << 8) | (data[5] << 16));
            int n = 0;
            Func<RISO_POINT> next = () => new RISO_POINT(data, n++, flags);
            switch (wires)
            {
                case RisoWires.Wire_2wire:
                    wire2wires = new Wire2Wires { Up = up, WIRE2WIRE = next() };
                    break;
                case RisoWires.ISO2500_3Wire:
                    wire3 = new Wire3 { Up = up, LN = next(), LPE = next(), NPE = next() };
                    break;
                case RisoWires.ISO2500_4Wire:
                    wire4 = new Wire4 { Up = up, L1L2 = next(), L1L3 = next(), L2L3 = next(), L1PEN = next(), L2PEN = next(), L3PEN = next() };
                    break;
                case RisoWires.ISO2500_5Wire:
                    wire5 = new Wire5 { Up = up, L1L2 = next(), L1L3 = next(), L1N = next(), L1PE = next(), L2L3 = next(), L2N = next(), L2PE = next(), L3N = next(), L3PE = next(), NPE = next() };
                    break;
                case RisoWires.ISO2500_3Cable:
                    cable3 = new Cable3 { Up = up, L1G = next(), L2G = next(), L3G = next() };
                    break;
                case RisoWires.ISO2500_4Cable:
                    cable4 = new Cable4 { Up = up, L1G = next(), L2G = next(), L3G = next(), PENG = next() };
                    break;
                case RisoWires.ISO2500_5Cable:
                    cable5 = new Cable5 { Up = up, L1G = next(), L2G = next(), L3G = next(), NG = next(), PEG = next() };
                    break;
            }
        }
    }
}
