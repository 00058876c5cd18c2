/*
 * Parses one frame entirely in the constructor: a 32-bit flag word at bytes 0–3, single bytes at
 * offsets 4 and 5, eight floats from offset 6 to 37, and a byte at offset 38. The flag word yields
 * three result flags, four setting flags and one measurement type. After construction every value
 * is only read back through get-only properties, so an instance stays as parsed.
 */
using System;

namespace NorveLor.Meters.MRU.MRU30
{
    internal class MeasurmentParser
    {
        /// <summary>
        /// Default (0) stays in place when none of flag bits 8–14 is set.
        /// </summary>
        public enum MeasType
        {
            Default = 0,
            RE2P = 1,
            RE3P = 2,
            RE4P = 3,
            RE3P_CLAMPS = 4,
            RE2P_2xCLAMPS = 5,
            RCONT = 6,
            RESISTIVITY = 7
        }

        /// <summary>
        /// Kept after parsing; only bits 0–2 and 8–18 are interpreted, and bits 3–7 and 19–31 are
        /// ignored.
        /// </summary>
        uint Flags;
        int _un;
        int _lenght;
        float _UNnoise = float.NaN;
        float _ILeak = float.NaN;
        float _Re = float.NaN;
        float _Rcont = float.NaN;
        float _RH = float.NaN;
        float _RS = float.NaN;
        float _Error = float.NaN;
        float _Resistivity = float.NaN;
        int _ResistivityLenghtAdditional;
        bool _RESULT_VOLT_AC;
        bool _RESULT_NOISE;
        bool _RESULT_LIMIT;
        MeasType _measType;
        bool _isLenghtUnitM;
        bool _is60HZ;
        bool _autoZero;
        bool _isSchlumberger;
        /// <summary>
        /// Needs at least 39 bytes; multi-byte values are read with BitConverter, which uses the
        /// machine's byte order.
        /// </summary>
        public MeasurmentParser(byte[] data)
        {
            Flags = BitConverter.ToUInt32(data, 0);
            _RESULT_VOLT_AC = ((Flags >> 0) & 1) == 1;
            _RESULT_NOISE = ((Flags >> 1) & 1) == 1;
            _RESULT_LIMIT = ((Flags >> 2) & 1) == 1;
            // The sense is inverted: a clear bit 15 means metres, and a set bit means not metres.
            _isLenghtUnitM = ((Flags >> 15) & 1) == 0;
            _is60HZ = ((Flags >> 16) & 1) == 1;
            _autoZero = ((Flags >> 17) & 1) == 1;
            _isSchlumberger = ((Flags >> 18) & 1) == 1;
            // Bits 8–14 are checked from low to high and the first set bit wins. For example, a
            // flag word with bits 9 and 13 set yields RE3P, not RCONT.
            if (((Flags >> 8) & 1) == 1)
                _measType = MeasType.RE2P;
            else if (((Flags >> 9) & 1) == 1)
                _measType = MeasType.RE3P;
            else if (((Flags >> 10) & 1) == 1)
                _measType = MeasType.RE4P;
            else if (((Flags >> 11) & 1) == 1)
                _measType = MeasType.RE3P_CLAMPS;
            else if (((Flags >> 12) & 1) == 1)
                _measType = MeasType.RE2P_2xCLAMPS;
            else if (((Flags >> 13) & 1) == 1)
                _measType = MeasType.RCONT;
            else if (((Flags >> 14) & 1) == 1)
                _measType = MeasType.RESISTIVITY;

            _un = data[4];
            _lenght = data[5];
            // Floats follow back to back, four bytes each, from offset 6; bytes 4, 5 and 38 are
            // single unsigned values from 0 to 255.
            _UNnoise = BitConverter.ToSingle(data, 6);
            _ILeak = BitConverter.ToSingle(data, 10);
            _Re = BitConverter.ToSingle(data, 14);
            _Rcont = BitConverter.ToSingle(data, 18);
            _RH = BitConverter.ToSingle(data, 22);
            _RS = BitConverter.ToSingle(data, 26);
            _Error = BitConverter.ToSingle(data, 30);
            _Resistivity = BitConverter.ToSingle(data, 34);
            _ResistivityLenghtAdditional = data[38];
        }
        public int Un
        {
            get { return _un; }
        }
        public int Lenght
        {
            get { return _lenght; }
        }

        public float UNnoise
        {
            get { return _UNnoise; }
        }
        public float ILeak
        {
            get { return _ILeak; }
        }
        public float RE
        {
            get { return _Re; }
        }
        public float Rcont
        {
            get { return _Rcont; }
        }
        public float RH
        {
            get { return _RH; }
        }
        public float RS
        {
            get { return _RS; }
        }
        public float Error
        {
            get { return _Error; }
        }
        public float Resistivity
        {
            get { return _Resistivity; }
        }

        /// <summary>
        /// Returns a float even though the stored value is a whole byte from 0 to 255.
        /// </summary>
        public float ResistivityLenghtAdditional
        {
            get { return _ResistivityLenghtAdditional; }
        }
        public bool RESULT_VOLT_AC
        {
            get { return _RESULT_VOLT_AC; }
        }
        public bool RESULT_NOISE
        {
            get { return _RESULT_NOISE; }
        }
        public bool RESULT_LIMIT
        {
            get { return _RESULT_LIMIT; }
        }
        public MeasType measType
        {
            get { return _measType; }
        }
        public bool isLenghtUnitM
        {
            get { return _isLenghtUnitM; }
        }
        public bool is60HZ
        {
            get { return _is60HZ; }
        }
        public bool autoZero
        {
            get { return _autoZero; }
        }
        public bool isSchlumberger
        {
            get { return _isSchlumberger; }
        }





    }
}
