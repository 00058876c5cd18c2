/*
 * Chooses a decoder from the low three bits of byte 12 and builds at most that one from the same
 * byte array, leaving the other references null. Unlike BURN_RISO and DD_RISO, it reads nothing
 * from the array itself except byte 12.
 */
namespace NorveLor.Meters.MIC.MIC10k1
{
    class RISO
    {
        public TYPE_RISO Typ_riso;

        public Auto_3Cable Auto_3Cable = null;
        public Auto_4Cable Auto_4Cable = null;
        public Auto_5Cable Auto_5Cable = null;
        public Auto_3Wire Auto_3Wire = null;
        public Auto_4Wire Auto_4Wire = null;
        public Auto_5Wire Auto_5Wire = null;
        public Wire2 Wire2 = null;

        public RISO(byte[] data)
        {


            // Bits 3..7 of byte 12 are masked off because the decoders read their own flags and
            // the start of their first packed value from them.
            Typ_riso = (TYPE_RISO)(data[12] & 0x07);

            switch (Typ_riso)
            {
                case TYPE_RISO.Wire_2:
                    Wire2 = new Wire2(data);
                    break;
                case TYPE_RISO.AutoISO_5000_3Cable:
                    Auto_3Cable = new Auto_3Cable(data);
                    break;
                case TYPE_RISO.AutoISO_5000_4Cable:
                    Auto_4Cable = new Auto_4Cable(data);
                    break;
                case TYPE_RISO.AutoISO_5000_5Cable:
                    Auto_5Cable = new Auto_5Cable(data);
                    break;
                case TYPE_RISO.AutoISO_5000_3Wire:
                    Auto_3Wire = new Auto_3Wire(data);
                    break;
                case TYPE_RISO.AutoISO_5000_4Wire:
                    Auto_4Wire = new Auto_4Wire(data);
                    break;
                case TYPE_RISO.AutoISO_5000_5Wire:
                    Auto_5Wire = new Auto_5Wire(data);
                    break;
                default:
                    break;
            }

        }

    }
}
