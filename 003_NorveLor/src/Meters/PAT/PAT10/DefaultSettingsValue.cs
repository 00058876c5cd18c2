/*
 * Holds a device setup as a 16-bit flag word plus numeric and printer-text settings, each with a
 * built-in fallback default. The constructor picks a model-specific label for the third printer
 * info line and copies it into the editable copy. Callers turn single flags on or off through
 * write-only bool properties, each of which sets or clears one bit in uiFlags, and then read the
 * packed word. Numeric settings are written to *Temp fields. Their getters return the written
 * value only when it is in an accepted set or range, and otherwise return the fixed default.
 */
namespace NorveLor.Meters.PAT.PAT10
{
    class DefaultSettingsValue
    {
        /// <summary>
        /// Each constant is a distinct single bit of uiFlags, so the setters below can combine them
        /// freely; beep off and 60 Hz together give 0x0021.
        /// </summary>
        const ushort SETUP_BEEP_OFF_BIT = 0x0001;
        const ushort SETUP_RF_OFF_BIT = 0x0002;
        const ushort SETUP_APRNT_OFF_BIT = 0x0004;
        const ushort SETUP_PRNT_OFF_BIT = 0x0008;
        const ushort SETUP_PRNT_FULL_OFF_BIT = 0x0010;
        const ushort SETUP_FREQ_60HZ_BIT = 0x0020;
        const ushort SETUP_RLN_OFF_BIT = 0x0040;
        const ushort SETUP_ATST_OFF_BIT = 0x0080;
        const ushort SETUP_RPE_AUTOZERO_BIT = 0x0100;
        const ushort SETUP_IEC_INV_FAIL_BIT = 0x0200;
        const ushort SETUP_PRCD_POSITION_30MA_BIT = 0x0400;
        const ushort SETUP_PRINT_BANK_BIT = 0x0800;
        const ushort SETUP_TYPE_MAINS_IT_ON_BIT = 0x1000;

        private ushort _uiPrinter;
        private ushort _uiPrinterTemp;

        /// <summary>
        /// These are the fixed fallbacks that the getters return when the matching Temp value is
        /// rejected; the language fallback is 2, while the editable copy starts at 1.
        /// </summary>
        private ushort _autoOff = 600;
        private ushort _uiUN = 230;
        private int _ucLanguage = 2;
        private ushort _uiExpirationDateMonthTest = 12; 
        
        private string _testPrinterAdditionalInfo3 = "PAT-10";

        private ushort _autoOffTemp = 600;
        private ushort _uiUNTemp = 230;
        private int _ucLanguageTemp = 1;
        private ushort _uiExpirationDateMonthTestTemp = 12;
        private string _testPrinterUserNameTemp = "";
        private string _testPrinterAdditionalInfo1Temp = "www.metertools.example";
        private string _testPrinterAdditionalInfo2Temp = "info@metertools.example";
        private string _testPrinterAdditionalInfo3Temp = "PAT-10";
        private string _testPrinterExtraInfoTemp = "";

        /// <summary>
        /// Unlisted models fall to the default branch, and the final copy makes
        /// TestPrinterAdditionalInfo3Temp start with the label picked here.
        /// </summary>
        public DefaultSettingsValue(Meter.MeterModel model)
        {
            switch (model)
            {
                case Meter.MeterModel.PAT2E:
                    _testPrinterAdditionalInfo3 = "PAT-2E";
                        break;
                case Meter.MeterModel.PAT2:
                        _testPrinterAdditionalInfo3 = "PAT-2";
                        break;
                case Meter.MeterModel.PAT1:
                        _testPrinterAdditionalInfo3 = "PAT-1";
                        break;
                case Meter.MeterModel.EasiPAT10:
                        _testPrinterAdditionalInfo3 = "EasiPAT-10";
                        break;
                case Meter.MeterModel.EasiPAT2:
                        _testPrinterAdditionalInfo3 = "EasiPAT-2";
                        break;
                default:
                        _testPrinterAdditionalInfo3 = "PAT-10";
                        break;
            }
            _testPrinterAdditionalInfo3Temp = _testPrinterAdditionalInfo3;
        }

        /// <summary>
        /// It starts at zero, so every bit is off until a setter turns it on, and only Set writes
        /// it.
        /// </summary>
        public ushort uiFlags { get; private set; }

        /// <summary>
        /// True ORs the bit in and false ANDs with its complement, leaving the other bits
        /// untouched; uiFlags 0x0021 with (false, 0x0001) becomes 0x0020. The cast back to ushort
        /// is needed because the bitwise operators yield int.
        /// </summary>
        void Set(bool value, ushort bit)
        {
            uiFlags = (ushort)(value ? uiFlags | bit : uiFlags & ~bit);
        }

        /// <summary>
        /// The flag properties have no getter, so read uiFlags to see their combined state.
        /// </summary>
        public bool SETUP_BEEP_OFF { set { Set(value, SETUP_BEEP_OFF_BIT); } }

        public bool SETUP_RF_OFF { set { Set(value, SETUP_RF_OFF_BIT); } }

        public bool SETUP_APRNT_OFF { set { Set(value, SETUP_APRNT_OFF_BIT); } }

        public bool SETUP_PRNT_OFF { set { Set(value, SETUP_PRNT_OFF_BIT); } }

        public bool SETUP_PRNT_FULL_OFF { set { Set(value, SETUP_PRNT_FULL_OFF_BIT); } }

        public bool SETUP_FREQ_60HZ { set { Set(value, SETUP_FREQ_60HZ_BIT); } }

        public bool SETUP_RLN_OFF { set { Set(value, SETUP_RLN_OFF_BIT); } }

        public bool SETUP_ATST_OFF { set { Set(value, SETUP_ATST_OFF_BIT); } }

        public bool SETUP_RPE_AUTOZERO { set { Set(value, SETUP_RPE_AUTOZERO_BIT); } }

        public bool SETUP_IEC_INV_FAIL { set { Set(value, SETUP_IEC_INV_FAIL_BIT); } }

        public bool SETUP_PRCD_POSITION_30MA { set { Set(value, SETUP_PRCD_POSITION_30MA_BIT); } }

        public bool SETUP_PRINT_BANK { set { Set(value, SETUP_PRINT_BANK_BIT); } }
        
        public bool SETUP_TYPE_MAINS_IT_ON { set { Set(value, SETUP_TYPE_MAINS_IT_ON_BIT); } }

        /// <summary>
        /// Only 0, 300, 600 and 900 pass; any other stored value, such as 450, reads back as 600.
        /// </summary>
        public ushort AutoOffTemp
        {
            get 
            {
                return (_autoOffTemp == 0 || _autoOffTemp == 300 || _autoOffTemp == 600 || _autoOffTemp == 900) ? _autoOffTemp : _autoOff; 
            }
            set { _autoOffTemp = value; }
        }

        /// <summary>
        /// Only 220, 230 or 240 are accepted; writing 250 keeps 250 in the field, but it reads back
        /// as 230.
        /// </summary>
        public ushort UN
        {
            get
            {
                return (_uiUNTemp == 220 || _uiUNTemp == 230 || _uiUNTemp == 240) ? _uiUNTemp : _uiUN;
            }
            set { _uiUNTemp = value; }
        }

        /// <summary>
        /// Valid codes are 0 to 4; writing 7 reads back as 2, the fixed fallback, not the initial
        /// 1.
        /// </summary>
        public int Language
        {
            get 
            {
                return (_ucLanguageTemp >= 0 && _ucLanguageTemp <= 4) ? _ucLanguageTemp : _ucLanguage;
            }
            set { _ucLanguageTemp = value; }
        }

        /// <summary>
        /// The lower check always holds for a ushort, so only values above 60 fall back; 61 reads
        /// as 12.
        /// </summary>
        public ushort Retest
        {
            get 
            {
                return (_uiExpirationDateMonthTestTemp >= 0 && _uiExpirationDateMonthTestTemp <= 60) ? _uiExpirationDateMonthTestTemp : _uiExpirationDateMonthTest;
            }
            set { _uiExpirationDateMonthTestTemp = value; }
        }

        /// <summary>
        /// Only values above 9999 fall back, and the fallback is _uiPrinter, which starts at 0, so
        /// 10000 reads back as 0.
        /// </summary>
        public ushort PrinterSN
        {
            get 
            {
                return (_uiPrinterTemp >= 0 && _uiPrinterTemp <= 9999) ? _uiPrinterTemp : _uiPrinter;
            }
            set { _uiPrinterTemp = value; }
        }

        /// <summary>
        /// The printer text settings are plain pass-throughs with no checks; their initial values
        /// come from the field initializers and, for the third line, from the constructor.
        /// </summary>
        public string TestPrinterUserNameTemp { get { return _testPrinterUserNameTemp; } set { _testPrinterUserNameTemp = value; } }

        public string TestPrinterAdditionalInfo1Temp { get { return _testPrinterAdditionalInfo1Temp; } set { _testPrinterAdditionalInfo1Temp = value; } }

        public string TestPrinterAdditionalInfo2Temp { get { return _testPrinterAdditionalInfo2Temp; } set { _testPrinterAdditionalInfo2Temp = value; } }

        public string TestPrinterAdditionalInfo3Temp { get { return _testPrinterAdditionalInfo3Temp; } set { _testPrinterAdditionalInfo3Temp = value; } }

        public string TestPrinterExtraInfoTemp { get { return _testPrinterExtraInfoTemp; } set { _testPrinterExtraInfoTemp = value; } }


    }
}
