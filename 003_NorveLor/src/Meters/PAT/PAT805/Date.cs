/*
 * Builds a DateTime from six bytes: year as an offset from 1980, then month, day, hour, minute and
 * second.
 */
using System;

namespace NorveLor.Meters.PAT.PAT805
{
    class DATE
    {
        public DateTime resultDate;

        public DATE(Byte[] data)
        {
            resultDate = new DateTime(1980 + data[0], data[1], data[2], data[3], data[4], data[5]);
        }
    }
}
