namespace NorveLor.Meters.MPI.MPI530
{
    /// <summary>
    /// A 16-bit descriptor: the top 2 bits are the record type and the low 14 bits are the ID.
    /// </summary>
    internal class RecordDescription
    {
        const int m_TextMaxLenght = 32;
        /// <summary>
        /// Typ rekordu
        /// </summary>
        public enum RecordType
        {
            NotUsed = 0, // Rekord nieaktywny
            Locale, // Lokalizacja
            File, // Plik
            ListEnd // Koniec listy
        }

        /// <summary>
        /// Typ rekordu
        /// </summary>
        RecordType _recordType;
        /// <summary>
        /// Nazwa rekordu
        /// </summary>
        string _text;
        /// <summary>
        /// Id rekordu
        /// </summary>
        ushort _id;

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="data"></param>
        public RecordDescription(ushort data)
        {
            // For example, 0x8005 gives type 2 (File) and ID 5; 0xC000 gives ListEnd.
            _recordType = (RecordType)((data & 0xC000) >> 14); // & 1100 0000 0000 0000 / >> 14 => (0 - 3)
            _id = (ushort)(data & 0x3FFF); // 0011 1111 1111 1111
            _text = "";
        }

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="recordType"></param>
        /// <param name="recordID"></param>
        public RecordDescription(RecordType recordType, ushort recordID)
        {
            // IDs are masked to 14 bits here, so ID 0x4001 is stored as 1.
            _id = (ushort)(recordID & 0x3FFF);
            _recordType = recordType;
        }

        /// <summary>
        /// Konwersja klasy po spakowaniu
        /// </summary>
        /// <returns></returns>
        public ushort ToUInt16()
        {
            // This packs the reverse of the ushort constructor. File with ID 3 gives 0x8003.
            return (ushort)(_id | (((ushort)_recordType) << 14));
        }

        /// <summary>
        /// Typ rekordu
        /// </summary>
        public RecordType TypeRecord
        {
            get { return _recordType; }
        }
        /// <summary>
        /// ID rekordu
        /// </summary>
        public ushort ID
        {
            get { return _id; }
            // The setter does not mask to 14 bits, so a value above 0x3FFF corrupts the type bits
            // in ToUInt16.
            set { _id = value; }
        }
        /// <summary>
        /// Opis rekordu
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
    }
}
