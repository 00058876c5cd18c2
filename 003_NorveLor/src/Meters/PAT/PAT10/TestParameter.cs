/*
 * Decodes one PAT-10 test step from raw bytes: the test type from byte 0, a 16-bit Time from bytes
 * 2–3, and a 32-bit limit from bytes 4–7 that is scaled according to the type.
 */
using System;

namespace NorveLor.Meters.PAT.PAT10
{
    class TestParameter
    {
        public TestParameter(byte[] date)
        {
            _date = date;
            // The cast does not check the value, so a byte outside the enum still yields a
            // MeasurmentType.
            _type = (MeasurmentType)date[0];
        }

        private byte[] _date;

        public enum MeasurmentType
        {
            NONE      = 0x00,
            VISUAL    = 0x01,
            RPE_200MA = 0x02,
            RPE_10A   = 0x03,
            RISO_250V = 0x04,
            RISO_500V =	0x05,
            ISUB      = 0x06,
            IDELTA    = 0x07,
            IT        = 0x08,
            IPE       = 0x09,
            IEC       = 0x0A,
            PRCD_10MA = 0x0B,
            PRCD_30MA = 0x0C,
            RLN_VISUAL = 0x0D,
        };

        MeasurmentType _type;
        public MeasurmentType Type { get { return _type; } }
        public ushort Time {  get { return BitConverter.ToUInt16(_date, 2); } }
        public float Limit {
            get {
                // Example: raw 300 gives 0.3 for RPE tests, raw 2 gives 2000 for RISO tests, and
                // raw 750 gives 0.00075 for ISUB, IDELTA and IT. Other types return NaN without
                // reading bytes 4–7.
                switch(_type) {
                    case MeasurmentType.RPE_200MA:
                    case MeasurmentType.RPE_10A: return BitConverter.ToUInt32(_date, 4) / 1000.0f;
                    case MeasurmentType.RISO_250V:
                    case MeasurmentType.RISO_500V: return BitConverter.ToUInt32(_date, 4) * 1000.0f;
                    case MeasurmentType.ISUB: return BitConverter.ToUInt32(_date, 4) / 1000000.0f;
                    case MeasurmentType.IDELTA: return BitConverter.ToUInt32(_date, 4) / 1000000.0f;
                    case MeasurmentType.IT: return BitConverter.ToUInt32(_date, 4) / 1000000.0f;
                    default: return float.NaN;
                }
            }
        }
    }
}
