/*
 * Decodes two status bytes. Byte 0 becomes a BitVector32 whose one-bit sections give a per-test
 * result, and the top bits of byte 1 give the record type, the verdict and the barcode flag.
 */
using System;
using System.Collections.Specialized;

namespace NorveLor.Meters.PAT.PAT805
{
    class Status
    {
        public Type type;
        public Verdict verdict;
        public Barcode barcode;

        BitVector32 status;
        BitVector32 status1;

        /// <summary>
        /// Each section is one bit chained after the previous one, so RLN is bit 0, RPE bit 1 and
        /// so on up to POWER at bit 7.
        /// </summary>
        static BitVector32.Section RLNFlag = BitVector32.CreateSection(1);
        static BitVector32.Section RPEFlag = BitVector32.CreateSection(1, RLNFlag);
        static BitVector32.Section RISOFlag = BitVector32.CreateSection(1, RPEFlag);
        static BitVector32.Section ISUBFlag = BitVector32.CreateSection(1, RISOFlag);
        static BitVector32.Section IPEFlag = BitVector32.CreateSection(1, ISUBFlag);
        static BitVector32.Section IDELTAFlag = BitVector32.CreateSection(1, IPEFlag);
        static BitVector32.Section ITFlag = BitVector32.CreateSection(1, IDELTAFlag);
        static BitVector32.Section POWERFlag = BitVector32.CreateSection(1, ITFlag);

        public Status(byte[] data)
        {
            status = new BitVector32(data[0]);

            // Convert.ToString in base 2 drops leading zeros, so 0x60 appears as the
            // seven-character "1100000". The patterns 0x00, 0x20, 0x40 and 0x80 match no case and
            // leave type at its default. Example: 0xA8 masks to 0xA0, "10100000", giving IEC; bit
            // 4 is clear, so PASS, and bit 3 is set, so NO.
            switch (Convert.ToString(data[1] & 0xE0, 2))
            {
                case "11100000":
                    type = Type.EMPTY;
                    break;
                case "1100000":
                    type = Type.AUTO;
                    break;
                case "10100000":
                    type = Type.IEC;
                    break;
                case "11000000":
                    type = Type.SINGLE;
                    break;
                default:
                    break;
            }

            if ((data[1] & 0x10) == 0)
                verdict = Verdict.PASS;
            else
                verdict = Verdict.FAIL;

            if ((data[1] & 0x08) == 0)
                barcode = Barcode.YES;
            else
                barcode = Barcode.NO;

        }


        /// <summary>
        /// Each Res_ property is true when its bit in byte 0 is clear and false when it is set.
        /// </summary>
        public bool Res_RLN
        {
            get { return status[RLNFlag] == 0; }
        }

        public bool Res_RPE
        {
            get { return status[RPEFlag] == 0; }
        }

        public bool Res_RISO
        {
            get { return status[RISOFlag] == 0; }
        }

        public bool Res_ISUB
        {
            get { return status[ISUBFlag] == 0; }
        }

        public bool Res_IPE
        {
            get { return status[IPEFlag] == 0; }
        }

        public bool Res_IDELTA
        {
            get { return status[IDELTAFlag] == 0; }
        }

        public bool Res_IT
        {
            get { return status[ITFlag] == 0; }
        }

        public bool Res_POWER
        {
            get { return status[POWERFlag] == 0; }
        }


    }
}
