/*
 * Reports per-test pass flags held in one status byte. Each of eight one-bit sections marks one
 * test, and the sections stack from bit 0 upward. The constructor stores the byte. Each property
 * reads its own bit and is true when that bit is 1.
 */
using System;
using System.Collections.Specialized;

namespace NorveLor.Meters.PAT.PAT805
{
    class PASS
    {
        private BitVector32 status;

        /// <summary>
        /// Each CreateSection(1, previous) takes the next higher bit, so RLN is bit 0 and POWER is
        /// bit 7; reordering these lines changes which bit each property reads.
        /// </summary>
        private static BitVector32.Section RLNFlag = BitVector32.CreateSection(1);
        private static BitVector32.Section RPEFlag = BitVector32.CreateSection(1, RLNFlag);
        private static BitVector32.Section RISOFlag = BitVector32.CreateSection(1, RPEFlag);
        private static BitVector32.Section ISUBFlag = BitVector32.CreateSection(1, RISOFlag);
        private static BitVector32.Section IPEFlag = BitVector32.CreateSection(1, ISUBFlag);
        private static BitVector32.Section IDELTAFlag = BitVector32.CreateSection(1, IPEFlag);
        private static BitVector32.Section ITFlag = BitVector32.CreateSection(1, IDELTAFlag);
        private static BitVector32.Section POWERFlag = BitVector32.CreateSection(1, ITFlag);

        public PASS(Byte[] data)
        {
            // Only data[0] is used; widening it to an int leaves bits 8–31 zero.
            status = new BitVector32(data[0]);
        }
        public Boolean PASS_RLN
        {
            // Example: status byte 0x05 sets bits 0 and 2, so PASS_RLN and PASS_RISO are true and
            // every other property is false.
            get { return status[RLNFlag] == 1; }
        }

        public Boolean PASS_RPE
        {
            get { return status[RPEFlag] == 1; }
        }

        public Boolean PASS_RISO
        {
            get { return status[RISOFlag] == 1; }
        }

        public Boolean PASS_ISUB
        {
            get { return status[ISUBFlag] == 1; }
        }

        public Boolean PASS_IPE
        {
            get { return status[IPEFlag] == 1; }
        }

        public Boolean PASS_IDELTA
        {
            get { return status[IDELTAFlag] == 1; }
        }

        public Boolean PASS_IT
        {
            get { return status[ITFlag] == 1; }
        }

        public Boolean PASS_POWER
        {
            get { return status[POWERFlag] == 1; }
        }
    }
}
