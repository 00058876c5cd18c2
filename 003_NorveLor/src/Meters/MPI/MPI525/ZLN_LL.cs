using System;

namespace NorveLor.Meters.MPI.MPI525
{
    /// <summary>
    /// L-N or L-L loop record, laid out as ZLPE (26 bytes); the loop type is bit 2 of byte 1, as
    /// the MPI-520 ZLN_ZLL record keeps it. The timestamp is supplied by the caller.
    /// </summary>
    class ZLN_LL
    {
        public enum Type
        {
            ZLN,
            ZLL,
        }

        public DateTime date_time;
        public Type Typ;
        public float UN;
        public float Ik;
        public float R;
        public float X;
        public float Z;
        public float U;

        public ZLN_LL(byte[] data, DateTime date)
        {
            date_time = date;
            Typ = (Type)((data[1] & (byte)4) > 0 ? 1 : 0);
            this.UN = (float)(BitConverter.ToUInt16(data, 0) & 0x3ff);
            this.Z = (BitConverter.ToSingle(data, 2));
            this.U = (BitConverter.ToSingle(data, 6));
            this.Ik = (BitConverter.ToSingle(data, 10));
            this.R = (BitConverter.ToSingle(data, 18));
            this.X = (BitConverter.ToSingle(data, 22));
        }
    }
}
