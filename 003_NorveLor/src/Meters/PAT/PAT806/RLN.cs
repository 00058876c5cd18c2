/*
 * Keeps only byte 7 of the record, cast to BadIEC.
 */
using System;

namespace NorveLor.Meters.PAT.PAT806
{
    class RLN
    {
        public BadIEC IEC;
        public RLN(Byte[] data)
        {
            IEC = (BadIEC)data[7];
        }
    }
}
