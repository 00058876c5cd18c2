/*
 * Reads PAT-10 settings from a raw byte block kept by reference, decoding each field on access.
 * The fields are 16-bit values at fixed offsets, a language code, five 14-byte text fields and a
 * word of on/off flags. Only the flag word is read in the constructor. The other properties read
 * the array each time, so later changes to it show through.
 */
using System;
using System.Text;

namespace NorveLor.Meters.PAT.PAT10
{
    class MeterSettings
    {
        private byte[] _date;

        public MeterSettings(byte[] date)
        {
            _date = date;
            // Needs at least 2 bytes here. The text fields reach byte 81, so a full block is 82
            // bytes long.
            _flags = BitConverter.ToUInt16(_date, 0);
        }

        public ushort AutoOffTimeout { get { return BitConverter.ToUInt16(_date, 2); } }
        public ushort Un             { get { return BitConverter.ToUInt16(_date, 4); } }
        public string Lang {
            get {
                // Codes 1–4 map to PL, EN, NL and DE; 0 and any other code fall back to EN.
                switch(_date[6]) {
                    case 1: return "PL";
                    case 2: return "EN";
                    case 3: return "NL";
                    case 4: return "DE";
                    default: return "EN";
                }
            }
        }
        public ushort Retest { get { return BitConverter.ToUInt16(_date, 8); } }
        public ushort PrinterSN { get { return BitConverter.ToUInt16(_date, 10); } }

        // default Windows-1250 character set
        public string PrinterUserName { get { byte[] b = new byte[14]; Array.Copy(_date, 12, b, 0, 14); return Encoding.GetEncoding("Windows-1250").GetString(b); } }
        /// <summary>
        /// Each text field is 14 bytes and starts 14 bytes after the previous one. All 14 bytes are
        /// decoded, so any padding bytes stay in the string.
        /// </summary>
        public string PrinterLine1    { get { byte[] b = new byte[14]; Array.Copy(_date, 26, b, 0, 14); return Encoding.GetEncoding("Windows-1250").GetString(b);  } }
        public string PrinterLine2    { get { byte[] b = new byte[14]; Array.Copy(_date, 40, b, 0, 14); return Encoding.GetEncoding("Windows-1250").GetString(b);  } }
        public string PrinterLine3    { get { byte[] b = new byte[14]; Array.Copy(_date, 54, b, 0, 14); return Encoding.GetEncoding("Windows-1250").GetString(b);  } }
        public string PrinterExtraInfo { get { byte[] b = new byte[14]; Array.Copy(_date, 68, b, 0, 14); return Encoding.GetEncoding("Windows-1250").GetString(b);  } }

        ushort _flags;
        /// <summary>
        /// Bits 0–12 of _flags each back one property, from BeepON at 1 to Mains_IT_ON at 4096.
        /// </summary>
        public bool BeepON          { get { return (_flags & 1) != 0; } }
        public bool WiFiON          { get { return (_flags & 2) != 0; } }
        public bool AutoPrint       { get { return (_flags & 4) != 0; } }
        public bool PrinterOn       { get { return (_flags & 8) != 0; } }
        public bool PrinterFull     { get { return (_flags & 16) != 0; } }
        public bool Is50HZ          { get { return (_flags & 32) != 0; } }
        public bool RlnOn           { get { return (_flags & 64) != 0; } }
        public bool AutoTestON      { get { return (_flags & 128) != 0; } }
        public bool AutoZero        { get { return (_flags & 256) != 0; } }
        public bool IEC_INV_Is_Fail { get { return (_flags & 512) != 0; } }
        public bool PRCD_Position_30mA { get { return (_flags & 1024) != 0; } }
        public bool PrintBank       { get { return (_flags & 2048) != 0; } }
        public bool Mains_IT_ON     { get { return (_flags & 4096) != 0; } }
    }
}
