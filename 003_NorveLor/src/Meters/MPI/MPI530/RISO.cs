/*
 * Chooses one RISO_SHAPE decoder from the low three bits of data[4] and hands it the whole buffer.
 * At most one of the seven shape fields is filled, and the rest stay null. Typ_riso tells callers
 * which field holds the result. A 160-byte record also carries a 64-byte NUL-terminated barcode at
 * offsets 95-158.
 */
using System;
using System.Text;

namespace NorveLor.Meters.MPI.MPI530
{
    internal class RISO
    {
        public enum TYPE_RISO : int
        {
            AutoISO_3Wire,
            AutoISO_4Wire,
            AutoISO_5Wire,
            UniShuko_L_PE_N,
            UniShuko_N_PE_L,
            UniShuko_LN_PE,
            Wire_2,
        }
        public TYPE_RISO Typ_riso;
        /// <summary>
        /// UniSchuko_NPEL and UniSchuko_LPEN share the UniSchuko type, and only Typ_riso tells
        /// which wiring order the record came from.
        /// </summary>
        public MPI530.RISO_SHAPE.Wire2 Wire2;
        public MPI530.RISO_SHAPE.UniSchuko_LN_PE UniSchuko_LnPe;
        public MPI530.RISO_SHAPE.UniSchuko UniSchuko_NPEL;
        public MPI530.RISO_SHAPE.UniSchuko UniSchuko_LPEN;
        public MPI530.RISO_SHAPE.Auto3Wire Auto3Wire;
        public MPI530.RISO_SHAPE.Auto4Wire Auto4Wire;
        public MPI530.RISO_SHAPE.Auto5Wire Auto5Wire;
        public string Barcode = "";
        public RISO(byte[] data)
        {
            // Three bits allow 0-7, but only 0-6 are named. A 7 matches no case, so every shape
            // field stays null.
            Typ_riso = (TYPE_RISO)(data[4] & 0x0007);
            switch (Typ_riso)
            {
                case TYPE_RISO.AutoISO_3Wire:
                    {
                        Auto3Wire = new RISO_SHAPE.Auto3Wire(data);
                    };
                    break;
                case TYPE_RISO.AutoISO_4Wire:
                    {
                        Auto4Wire = new RISO_SHAPE.Auto4Wire(data);
                    };
                    break;
                case TYPE_RISO.AutoISO_5Wire:
                    {
                        Auto5Wire = new RISO_SHAPE.Auto5Wire(data);
                    };
                    break;
                case TYPE_RISO.UniShuko_L_PE_N:
                    {
                        UniSchuko_LPEN = new RISO_SHAPE.UniSchuko(data);
                    };
                    break;
                case TYPE_RISO.UniShuko_LN_PE:
                    {
                        UniSchuko_LnPe = new RISO_SHAPE.UniSchuko_LN_PE(data);
                    }; 
                    break;
                case TYPE_RISO.UniShuko_N_PE_L:
                    {
                        UniSchuko_NPEL = new RISO_SHAPE.UniSchuko(data);
                    };
                    break;
                case TYPE_RISO.Wire_2:
                    {
                        Wire2 = new RISO_SHAPE.Wire2(data);
                    };
                    break;

            }

            // Other buffer lengths leave Barcode empty. A missing NUL makes Substring throw, and
            // the catch turns that into an empty Barcode.
            if (data.Length == 160)
            {
                try
                {
                    byte[] nazwa = new byte[64];
                    Array.Copy(data, 95, nazwa, 0, 64);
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
