/*
 * Decodes three status bytes into a barcode flag, a verdict, a measurement type and per-test
 * flags. The constructor reads fixed bits of the second and third bytes into the public fields.
 * The properties read bits of the first two bytes when asked, using the same eight chained one-bit
 * sections.
 */
using System;
using System.Collections.Specialized;

namespace NorveLor.Meters.PAT.PAT806
{
    class STATUS
    {
        /// <summary>
        /// Flaga1 is bit 0 and each later section is the next higher bit, up to Flaga8 at bit 7.
        /// </summary>
        static BitVector32.Section Flaga1 = BitVector32.CreateSection(1);
        static BitVector32.Section Flaga2 = BitVector32.CreateSection(1, Flaga1);
        static BitVector32.Section Flaga3 = BitVector32.CreateSection(1, Flaga2);
        static BitVector32.Section Flaga4 = BitVector32.CreateSection(1, Flaga3);
        static BitVector32.Section Flaga5 = BitVector32.CreateSection(1, Flaga4);
        static BitVector32.Section Flaga6 = BitVector32.CreateSection(1, Flaga5);
        static BitVector32.Section Flaga7 = BitVector32.CreateSection(1, Flaga6);
        static BitVector32.Section Flaga8 = BitVector32.CreateSection(1, Flaga7);

        public Type type;
        public Verdict verdict;
        public Barcode barcode;

        BitVector32 status1;
        BitVector32 status2;
        BitVector32 status3;

        String StringType;
    
        public STATUS(Byte[] data)
        {
            status1 = new BitVector32(data[0]);
            status2 = new BitVector32(data[1]);
            status3 = new BitVector32(data[2]);

            // Bit 7 of the second byte marks a barcode; 0 means none.
            barcode = status2[Flaga8] == 0 ? Barcode.NoBarCode : Barcode.BarCode;

            // Bit 0 of the third byte is the verdict: 0 gives Error and 1 gives OK.
            verdict = status3[Flaga1] == 0 ? Verdict.Error : Verdict.OK;

            // Bits 3, 2 and 1 of the third byte are joined, highest first, into a three-character
            // string. For example, bit 3 = 0, bit 2 = 1 and bit 1 = 1 give "011", which selects
            // AUTO.
            StringType = status3[Flaga4] == 0 ? "0" : "1";
            StringType += status3[Flaga3] == 0 ? "0" : "1";
            StringType += status3[Flaga2] == 0 ? "0" : "1";

            switch (StringType)
            {
                case "111":
                    type = Type.EMPTY;
                    break;
                case "011":
                    type = Type.AUTO;
                    break;
                case "101":
                    type = Type.IEC;
                    break;
                case "110":
                    type = Type.SINGLE;
                    break;
                // Any other pattern, such as "000", leaves type at its default value.
                default:
                    break;
            }
        }

        public Boolean Res_RLN
        {
            // These properties are true when the bit is 0, the reverse of Pass. For example,
            // status1 = 0xFE makes only Res_RLN true among the first-byte properties.
            get { return status1[Flaga1] == 0; }
        }

        public Boolean Res_RPE
        {
            get { return status1[Flaga2] == 0; }
        }

        public Boolean Res_RISO
        {
            get { return status1[Flaga3] == 0; }
        }

        public Boolean Res_RISO3x
        {
            get { return status1[Flaga4] == 0; }
        }

        public Boolean Res_ISUB
        {
            get { return status1[Flaga6] == 0; }
        }

        public Boolean Res_IPE
        {
            get { return status1[Flaga7] == 0; }
        }

        public Boolean Res_IDELTA
        {
            get { return status1[Flaga8] == 0; }
        }

        public Boolean Res_IT
        {
            get { return status2[Flaga1] == 0; }
        }

        public Boolean Res_IL
        {
            get { return status2[Flaga2] == 0; }
        }

        public Boolean Res_IP
        {
            get { return status2[Flaga3] == 0; }
        }

        public Boolean Res_UR
        {
            get { return status2[Flaga4] == 0; }
        }

        public Boolean Res_UP
        {
            get { return status2[Flaga5] == 0; }
        }

        public Boolean Res_POWER
        {
            get { return status2[Flaga6] == 0; }
        }
    }
}
