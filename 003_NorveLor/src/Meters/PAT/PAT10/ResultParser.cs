/*
 * Decodes one stored test record from a byte buffer into typed result objects. ResultParser's
 * constructor does all the work at once. It reads a header holding a flag word, the test type and
 * two mains voltages, then slices ten 20-byte measurement slots. By each slot's first byte it
 * builds a RISO, RPE, Visual or other result object, passing it a pass bit taken from the flag
 * word. A timestamp near the end is parsed separately, and if that fails the time and retest
 * properties report "---". Ranges holds band tables in the NumericResultRangeFormat shape, and
 * NumericResultFormat carries a value string with its unit.
 */
using System;
using System.Collections.Generic;

using System.Collections.Generic;

namespace NorveLor.Meters.PAT.PAT10
{
    /// <summary>
    /// It wraps one 20-byte slot with type byte 4 or 5 and reads fields on demand from the array it
    /// was given. The layout is: byte 0 type, byte 1 bit 1 probe flag, bytes 2-3 time, bytes 4-7
    /// limit, bytes 8-11 value, all read in the platform's byte order through BitConverter.
    /// </summary>
    class RISO
    {
        public RISO(byte[] data, bool isPass)
        {
            _data = data;
            _isPass = isPass;
        }

        public bool isProbe
        {
            get
            {
                // It shifts right by one and masks, so only bit 1 of byte 1 matters; 0x02 or 0x03
                // gives true, while 0x01 gives false.
                if ((_data[1] >> 1 & 0x01) == 0x01)
                    return true;
                else
                    return false;
            }
        }
        public float Value
        {
            get
            {
                return BitConverter.ToSingle(_data, 8);
            }
        }

        public float Limit
        {
            get
            {
                // The stored integer is scaled up by 1000; a stored 2000 yields 2,000,000, the
                // same scale as the RISO band limits in Ranges.
                return ((float)BitConverter.ToUInt32(_data, 4))*1000f;
            }
        }
        public int Time
        {
            get
            {
                return BitConverter.ToUInt16(_data, 2);
            }
        }

        public bool isRiso500V
        {
            get
            {
                if (_data[0] == 5)
                    return true;
                return false;
            }
        }
        public bool IsOk
        {
            get
            {
                // The two accepted codes are the ones ResultParser routes to this class, so IsOk
                // is true for any slot it builds here.
                if (_data[0] == 4 || _data[0]==5)
                    return true;
                return false;
            }

        }
        public bool IsPass
        {
            get
            {
                return _isPass;
            }
        }
        private bool _isPass;
        private byte[] _data;
    }
    /// <summary>
    /// Unlike RPE, the value float starts at offset 2; IsOk accepts type codes 2 and 3, and
    /// IsRPE10A tests for 13.
    /// </summary>
    class RLN
    {
        public RLN(byte[] data, bool isPass)
        {
            _data = data;
            _isPass = isPass;
        }
        public float Value
        {
            get
            {
                return BitConverter.ToSingle(_data, 2);
            }
        }

        public bool IsOk
        {
            get
            {
                if (_data[0] == 2 || _data[0] == 3)
                    return true;
                return false;
            }
        }

        public bool IsRPE10A
        {
            get
            {   
                if (_data[0] == 13)
                    return true;
                return false;
            }
        }

        public bool IsPass
        {
            get
            {
                return _isPass;
            }
        }
        private bool _isPass;
        private byte[] _data;
    }


    /// <summary>
    /// It has the same layout as RISO (type, probe bit, time, limit, value at offset 8), but the
    /// limit is divided by 1000, so a stored 100 gives 0.1.
    /// </summary>
    class RPE
    {
        public RPE(byte[] data, bool isPass)
        {
            _data = data;
            _isPass = isPass;
        }

        public bool isProbe
        {
            get
            {
                if ((_data[1] >> 1 & 0x01) == 0x01)
                    return true;
                else
                    return false;
            }
        }

        public float Value
        {
            get
            {
                return BitConverter.ToSingle(_data, 8);
            }
        }

        public float LimitA
        {
            get
            {
                return (float)BitConverter.ToUInt32(_data, 4)/1000f;
            }
        }
        public int Time
        {
            get
            {
                return BitConverter.ToUInt16(_data, 2);
            }
        }

        public bool IsOk
        {
            get
            {
                if (_data[0] == 2 || _data[0] == 3)
                    return true;
                return false;
            }
        }
        
        public bool IsRPE10A
        {
            get
            {   
                // ResultParser stores type 3 as RPE10A and type 2 as RPE1200MA, so this check
                // tells the two apart.
                if (_data[0] == 3)
                    return true;
                return false;
            }
        }

        public bool IsPass
        {
            get
            {
                return _isPass;
            }
        }

        private bool _isPass;
        private byte[] _data;
    }
    /// <summary>
    /// Only byte 0 is examined and the array is not kept; any type other than 1 leaves IsOk false,
    /// but the parser builds this class only for type 1.
    /// </summary>
    class Visual
    {
        public Visual(byte[] data, bool isPass)
        {
            if (data[0] == 1)
                _isOK = true;
            _isPass = isPass;
        }
        public bool IsOk
        {
            get
            {
                return _isOK;
            }
        }
        public bool IsPass
        {
            get
            {
                return _isPass;
            }
        }

        private bool _isOK;
        private bool _isPass;

    }
    /// <summary>
    /// This describes one band: MinValue and MaxValue bound the raw value, and dividing by
    /// Multiplicity gives the figure in Unit; 9.995e6 / 1e6 gives 9.995 in MΩ. Resolution differs
    /// per band.
    /// </summary>
    struct NumericResultRangeFormat
    {
        public float MinValue;
        public float MaxValue;
        public string Unit;
        public float Multiplicity;
        public int Resolution;
        public NumericResultRangeFormat(float MinValue, float MaxValue, string Unit, float Multiplicity , int Resolution)
        {
            this.MinValue = MinValue;
            this.MaxValue = MaxValue;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
            this.Resolution = Resolution;
        }
    }
    public class NumericResultFormat
    {
        public string Value;
        public string Unit;
        public float Multiplicity;
        public NumericResultFormat(string Value,string Unit,float Multiplicity)
        {
            this.Value = Value;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
        }
    }
    /// <summary>
    /// Each table lists bands in ascending order, and one band's MaxValue equals the next band's
    /// MinValue; ISUB switches at 0.003995, which is 3.995 mA after dividing by 0.001. The RCD
    /// tables have a single band each: 0.3 is 300 ms and 0.040 is 40 ms.
    /// </summary>
    class Ranges
    {
        public static NumericResultRangeFormat[] Rpe200mA = { new NumericResultRangeFormat(0, 19.995f, "Ω", 1f, 2) };
        public static NumericResultRangeFormat[] Rpe10A = { 
            new NumericResultRangeFormat(0,0.9995f,"Ω",1f,3), 
            new NumericResultRangeFormat(0.9995f,1.995f,"Ω",1f,2)
        };
        public static NumericResultRangeFormat[] RpeLimit = { new NumericResultRangeFormat(0,19.9995f,"Ω",1f,2) };
        public static NumericResultRangeFormat[] RISO = 
        { 
            new NumericResultRangeFormat(0, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1) 
        };
        public static NumericResultRangeFormat[] RISOLimit = 
        { 
            new NumericResultRangeFormat(0, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1) 
        };

        public static NumericResultRangeFormat[] ISUB = 
        { 
            new NumericResultRangeFormat(0,0.003995f,"mA", 0.001f,2),
            new NumericResultRangeFormat(0.003995f, 0.019950f , "mA",0.001f,1) 
        };
        public static NumericResultRangeFormat[] IDELTA = 
        { 
            new NumericResultRangeFormat(0.000105f,0.003995f,"mA", 0.001f,2),
            new NumericResultRangeFormat(0.003995f, 0.019950f , "mA", 0.001f,1) 
        };

        public static NumericResultRangeFormat[] IT = { new NumericResultRangeFormat(0, 0.0049995f, "mA",0.001f,3) };

        public static NumericResultRangeFormat[] RCDx1 = { new NumericResultRangeFormat(0, 0.3f, "ms", 0.001f, 0) };
        public static NumericResultRangeFormat[] RCD10mAx5 = { new NumericResultRangeFormat(0, 0.040f, "ms", 0.001f, 0) };
        public static NumericResultRangeFormat[] RCD30mAx5 = { new NumericResultRangeFormat(0, 0.040f, "ms", 0.001f, 0) };

    }
    class ResultParser
    {
        /// <summary>
        /// The value is cast directly from byte 9 of the record, so a byte outside 0–7 yields an
        /// unnamed enum value without an exception.
        /// </summary>
        public enum TestType: int
        {
            Nan = 0,
            MANUAL = 1,
            CLI = 2,
            CLII = 3,
            IEC = 4,
            PRCD_10MA = 5,
            PRCD_30MA = 6,
            NaN = 7,

        }
        /// <summary>
        /// The buffer needs at least 218 bytes for the header and slots, or a read below throws;
        /// bytes 252–258 are needed for the timestamp and Retest.
        /// </summary>
        public ResultParser(byte[] data)
        {
            _data = data;
            try
            {
                // Bytes 252–257 are seconds, minutes, hours, day, month and years since 2000; 30,
                // 15, 10, 5, 3, 24 gives 2024-03-05 10:15:30. An invalid combination such as month
                // 13, or a buffer too short to reach these bytes, throws inside the try.
                _dateTime = new DateTime(2000 + data[257], data[256], data[255], data[254], data[253], data[252]);

            }
            catch (Exception)
            {

                // Clearing this makes both MeasurmentTime and Retest return "---", even though
                // Retest reads a different byte.
                _isDataFlagCorrect = false;
            }

            uint devId = BitConverter.ToUInt32(data, 0);
            uint dataFlag = BitConverter.ToUInt32(data, 4);

            // Bit 28 marks a pass and wins over bit 29; if neither bit is set, _evaluatePass keeps
            // its default false, the same as an explicit fail.
            if ((dataFlag >> 28 & 0x01) == 0x01)
                _evaluatePass = true;
            else if ((dataFlag >> 29 & 0x01) == 0x01)
                _evaluatePass = false;


            // Bit 30 alone sets LimitOFL.
            _limitOFL = (dataFlag >> 30 & 0x01) == 0x01 ? true : false;

            uint retryCount = data[8];
            _testType = (TestType)data[9];

            // Two floats follow the type byte at offsets 10 and 14 and end at byte 17, right
            // before the first slot.
            _UMainLN   = BitConverter.ToSingle(data, 10);
            _UMainLPE  = BitConverter.ToSingle(data, 14);

            //Across all measurements
            List<byte[]> mList = new List<byte[]>();
            // Ten slots of 20 bytes start at offset 18 and fill bytes 18 to 217; the slot with i =
            // 2 starts at 58. Each slot is copied into its own array, so the result objects do not
            // share the input buffer.
            for (int i = 0; i < 10; i++)
            {
                byte[] temp = new byte[20];
                Array.Copy(data, 18 + (i * 20), temp, 0, 20);
                mList.Add(temp);
            }
            foreach (byte[] temp in mList)
            {
                // A later slot of the same type replaces an earlier one, except types 0x0b and
                // 0x0c, which append to lists. Unknown types, such as 0 or 0x09, are skipped and
                // leave the matching property null.
                switch (temp[0])
                {
                    // Each result takes its own pass bit from dataFlag: bit 0 for Visual, bits 2
                    // and 4 for the two RPE slots, bits 6 and 8 for the RISO slots, then bits 10,
                    // 12 and 14 for the next three types.
                    case 0x01:_visual = new Visual(temp, (dataFlag&0x01)==0x01); 
                        break;
                    case 0x02: _rpe200MA = new RPE(temp, (dataFlag>>2 & 0x01)==0x01); 
                        break;
                    case 0x03: _rpe10A = new RPE(temp, (dataFlag>>4 & 0x01)==0x01); 
                        break;
                    case 0x04: _riso250V = new RISO(temp, (dataFlag>>6 & 0x01)==0x01); 
                        break;
                    case 0x05: _riso500V = new RISO(temp, (dataFlag>>8 & 0x01)==0x01); 
                        break;
                    case 0x06: _isub = new ISub(temp, (dataFlag>>10 & 0x01)==0x01); 
                        break;
                    case 0x07: _idelta = new IDelta(temp, (dataFlag>>12 & 0x01)==0x01); 
                        break;
                    case 0x08: _it = new IT(temp, (dataFlag>>14 & 0x01)==0x01); 
                        break;
                    case 0x0a:
                        // Bits 20–23 are tested in order and each hit overwrites the last, so the
                        // highest set bit wins; bits 20 and 22 together give IEC_CONT_L. With none
                        // of them set, the result stays Nan.
                        IEC.IECResult iecResult = IEC.IECResult.Nan;
                        if ((dataFlag >> 20 & 0x01) == 0x01)
                            iecResult = IEC.IECResult.IEC_LN_INV;
                        if ((dataFlag >> 21 & 0x01) == 0x01)
                            iecResult = IEC.IECResult.IEC_CONT_N;
                        if ((dataFlag >> 22 & 0x01) == 0x01)
                            iecResult = IEC.IECResult.IEC_CONT_L;
                        if ((dataFlag >> 23 & 0x01) == 0x01)
                            iecResult = IEC.IECResult.IEC_CONT_LTON;

                        _iec = new IEC(temp, (dataFlag>>18 & 0x01)==0x01, iecResult); 
                        break;
                    // Both RCD lists take their pass state from the same bit 26.
                    case 0x0b: _rcd10.Add(new RCD(temp, (dataFlag >> 26 & 0x01) == 0x01) ) ; 
                        break;
                    case 0x0c: _rcd30.Add(new RCD(temp, (dataFlag >> 26 & 0x01) == 0x01) ) ; 
                        break;
                    default: 
                        break;
                }
            }

        }
        public Visual Visual{ get{return _visual;} }
        public RPE RPE10A{ get{return _rpe10A;} }
        public RPE RPE1200MA{ get{return  _rpe200MA;} }
        public RISO RISO250V{ get{ return _riso250V;} }
        public RISO RISO500V{ get{ return _riso500V;} }
        public ISub ISUB{ get{ return _isub;} }
        public IDelta IDELTA{ get{ return _idelta;} }
        public IT IT{ get{ return _it;} }
        public IEC IEC{ get{ return _iec;} }
        public List<RCD> RCD10 { get { return _rcd10; } }
        public List<RCD> RCD30 { get { return _rcd30; } }
        public RLN RLN { get { return _rln; }  }

        public bool MeasurmentEvaluate{ get{return _evaluatePass;} }
        public bool LimitOFL { get {return _limitOFL; }}
        public TestType TypeTest { get{return  _testType; }}
        public float UMainsLN { get { return _UMainLN; } }
        public float UMainLPE { get { return _UMainLPE; } }
        /// <summary>
        /// Byte 258 is returned as a decimal string, so 12 gives "12"; it returns "---" whenever
        /// the timestamp failed to parse.
        /// </summary>
        public string Retest
        {
            get
            {
                if (_isDataFlagCorrect)
                {
                    int v = _data[258];
                    return v.ToString();
                }
                else
                    return "---";
            }
        }
        public string MeasurmentTime
        {
            get
            {
                // The time is formatted with the current culture's default DateTime pattern.
                if(_isDataFlagCorrect)
                    return _dateTime.ToString();
                else
                    return "---";
            }
            
        }


        /// <summary>
        /// These lists are created here so that RCD10 and RCD30 are empty, not null, when no RCD
        /// slots appear; the other result fields stay null unless their slot type is present.
        /// </summary>
        private List<RCD> _rcd10 = new List<RCD>();
        private List<RCD> _rcd30 = new List<RCD>();
        private bool _isDataFlagCorrect = true;
        private byte[] _data;
        private Visual _visual;
        private RPE _rpe10A;
        private RPE _rpe200MA;
        private RISO _riso250V;
        private RISO _riso500V;
        private ISub _isub;
        private IDelta _idelta;
        private IT _it;
        private IEC _iec;
        private RLN _rln;
        private bool _evaluatePass;
        private bool _limitOFL;
        private TestType _testType;
        private float _UMainLN;
        private float _UMainLPE;
        private DateTime _dateTime;


    }
}
