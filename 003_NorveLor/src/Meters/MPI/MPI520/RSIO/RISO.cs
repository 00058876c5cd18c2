using System;

namespace NorveLor.Meters.MPI.MPI520.RSIO
{
    /// <summary>
    /// One measured pair of wires.
    /// </summary>
    class RISOpoint
    {
        public float Riso;
        public float Uiso;
        public Limit Limit;
        public Noise Noise;

        public RISOpoint(byte[] data, int index, uint flags)
        {
            Riso = BitConverter.ToSingle(data, 6 + index * 8);
            Uiso = BitConverter.ToSingle(data, 10 + index * 8);
            Limit = (Limit)((flags >> (2 * index)) & 1);
            Noise = (Noise)((flags >> (2 * index + 1)) & 1);
        }
    }

    class Wire2
    {
        public ushort Up;
        public RISOpoint WIRE2WIRE;
    }

    class UniSchuko
    {
        public ushort Up;
        public RISOpoint NPE, LPE, LN;
    }

    class Iso3Wire
    {
        public ushort Up;
        public RISOpoint L1N, L1PE, NPE;
    }

    class Iso4Wire
    {
        public ushort Up;
        public RISOpoint l1N, L2N, L3N, L1L2, L1L3, L2L3;
    }

    class Iso5Wire
    {
        public ushort Up;
        public RISOpoint L1N, L2N, L3N, NPE, L1PE, L1L2, L1L3, L2L3, L2PE, L3PE;
    }

    /// <summary>
    /// Insulation record (86 bytes): the wire set (RisoWires) in byte 0, the test voltage Up as a
    /// 16-bit value, 24 flag bits (limit and noise of point k at bits 2k and 2k+1), then up to ten
    /// points of Riso and Uiso floats in the order the parser lists them. Only the member of the
    /// recorded wire set is filled; the others stay null. The timestamp is supplied by the caller.
    /// </summary>
    class RISO
    {
        public DateTime date_time;
        public Wire2 wire_2wire;
        public UniSchuko unishuko;
        public Iso3Wire iso_3wire;
        public Iso4Wire iso_4wire;
        public Iso5Wire iso_5wire;

        public RISO(byte[] data, DateTime date)
        {
            date_time = date;
            ushort up = BitConverter.ToUInt16(data, 1);
            uint flags = (uint)(data[3] | (data[4] << 8) | (data[5] << 16));
            int n = 0;
            Func<RISOpoint> next = () => new RISOpoint(data, n++, flags);
            switch ((RisoWires)data[0])
            {
                case RisoWires.WIRE_2WIRE:
                    wire_2wire = new Wire2 { Up = up, WIRE2WIRE = next() };
                    break;
                case RisoWires.UNISHUKO:
                    unishuko = new UniSchuko { Up = up, NPE = next(), LPE = next(), LN = next() };
                    break;
                case RisoWires.ISO1000_3WIRE:
                    iso_3wire = new Iso3Wire { Up = up, L1N = next(), L1PE = next(), NPE = next() };
                    break;
                case RisoWires.ISO1000_4WIRE:
                    iso_4wire = new Iso4Wire { Up = up, l1N = next(), L2N = next(), L3N = next(), L1L2 = next(), L1L3 = next(), L2L3 = next() };
                    break;
                case RisoWires.ISO1000_5WIRE:
                    iso_5wire = new Iso5Wire { Up = up, L1N = next(), L2N = next(), L3N = next(), NPE = next(), L1PE = next(), L1L2 = next(), L1L3 = next(), L2L3 = next(), L2PE = next(), L3PE = next() };
                    break;
            }
        }
    }
}
