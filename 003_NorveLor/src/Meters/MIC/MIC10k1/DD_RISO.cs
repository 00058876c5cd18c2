/*
 * Reads the layout type from byte 12 and ten floats from bytes 484 to 523, then constructs the
 * single matching decoder from the same array. The floats start where the largest layout's float
 * blocks end, at 44 + 10 * 44 = 484.
 */
using System;

namespace NorveLor.Meters.MIC.MIC10k1
{
    class DD_RISO
    {
        public TYPE_RISO Typ_riso;

        public Auto_3Cable Auto_3Cable = null;
        public Auto_4Cable Auto_4Cable = null;
        public Auto_5Cable Auto_5Cable = null;
        public Auto_3Wire Auto_3Wire = null;
        public Auto_4Wire Auto_4Wire = null;
        public Auto_5Wire Auto_5Wire = null;
        public Wire2 Wire2 = null;

        public DD_RISO(byte[] data)
        {
            Typ_riso = (TYPE_RISO)(data[12] & 0x07);

            // These are consecutive 4-byte floats with DD_k at 484 + 4k, so DD_9 ends at byte 523
            // and data must be at least 524 bytes long.
            DD_0 = BitConverter.ToSingle(data, 484);
            DD_1 = BitConverter.ToSingle(data, 488);
            DD_2 = BitConverter.ToSingle(data, 492);
            DD_3 = BitConverter.ToSingle(data, 496);
            DD_4 = BitConverter.ToSingle(data, 500);
            DD_5 = BitConverter.ToSingle(data, 504);
            DD_6 = BitConverter.ToSingle(data, 508);
            DD_7 = BitConverter.ToSingle(data, 512);
            DD_8 = BitConverter.ToSingle(data, 516);
            DD_9 = BitConverter.ToSingle(data, 520);

            // At most one decoder field is set and the rest keep their null initializers, so a
            // caller has to check Typ_riso or test each field for null.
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
        /// NaN is only the initial value; the constructor overwrites every one of these fields
        /// before it returns.
        /// </summary>
        public float DD_0 = float.NaN;
        public float DD_1 = float.NaN;
        public float DD_2 = float.NaN;
        public float DD_3 = float.NaN;
        public float DD_4 = float.NaN;
        public float DD_5 = float.NaN;
        public float DD_6 = float.NaN;
        public float DD_7 = float.NaN;
        public float DD_8 = float.NaN;
        public float DD_9 = float.NaN;
    }
}
