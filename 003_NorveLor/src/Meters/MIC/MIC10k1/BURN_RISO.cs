/*
 * Reads the layout type from the low three bits of byte 12, unpacks ten booleans from bytes 484
 * and 485, and builds the one decoder matching that type, if any. The decoder receives the whole
 * array. The flags read here sit just past the ten 44-byte blocks that the largest layout uses.
 */
namespace NorveLor.Meters.MIC.MIC10k1
{
    class BURN_RISO
    {
        public TYPE_RISO Typ_riso;

        public Auto_3Cable Auto_3Cable = null;
        public Auto_4Cable Auto_4Cable = null;
        public Auto_5Cable Auto_5Cable = null;
        public Auto_3Wire Auto_3Wire = null;
        public Auto_4Wire Auto_4Wire = null;
        public Auto_5Wire Auto_5Wire = null;
        public Wire2 Wire2 = null;

        public BURN_RISO(byte[] data)
        {
            // A type value with no case in the switch below leaves every decoder reference null.
            Typ_riso = (TYPE_RISO)(data[12] & 0x07);

            // B0..B7 are bits 0..7 of byte 484, and B8 and B9 are bits 0 and 1 of byte 485, so
            // data must hold at least 486 bytes.
            B0 = (((data[484] >> 0) & 1) == 1);
            B1 = (((data[484] >> 1) & 1) == 1);
            B2 = (((data[484] >> 2) & 1) == 1);
            B3 = (((data[484] >> 3) & 1) == 1);
            B4 = (((data[484] >> 4) & 1) == 1);
            B5 = (((data[484] >> 5) & 1) == 1);
            B6 = (((data[484] >> 6) & 1) == 1);
            B7 = (((data[484] >> 7) & 1) == 1);
            B8 = (((data[485] >> 0) & 1) == 1);
            B9 = (((data[485] >> 1) & 1) == 1);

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

        /// <summary>
        /// These initializers run before the constructor body, whatever their position in the
        /// class, so the constructor's assignments always replace them.
        /// </summary>
        public bool B0 = false;
        public bool B1 = false;
        public bool B2 = false;
        public bool B3 = false;
        public bool B4 = false;
        public bool B5 = false;
        public bool B6 = false;
        public bool B7 = false;
        public bool B8 = false;
        public bool B9 = false;
    }
}
