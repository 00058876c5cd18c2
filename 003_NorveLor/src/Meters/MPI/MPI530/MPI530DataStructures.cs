using System.Collections.Generic;

namespace NorveLor.Meters.MPI.MPI530
{
    internal enum Count
    {
        /// <summary>
        /// Pages is 32 * 16 * 16 = 8192.
        /// </summary>
        Sectors = 32,
        Leafs = 16,
        Pages = 32 * 16 * 16,
        HeadPages = 256,
        /// <summary>
        /// One flash page holds 1056 bytes, as the BagelPage summary states.
        /// </summary>
        PageBytes = 1056,
        /// <summary>flash sektor ma 256 pagi FLASH._TPAGE</summary>
        SectorPages = 256,
        /// <summary>
        /// Enum members give named integer constants; each needs a cast to int before use in
        /// arithmetic.
        /// </summary>
        PageReflashHit = 9000,
    }

    internal enum Detected { NO, YES }

    /// <summary>
    /// One tree index entry. FirstHalf and SecondHalf flag the halves of the page.
    /// </summary>
    public struct Enrty
    {
        public uint Page;
        public bool FirstHalf;
        public bool SecondHalf;
        public bool LastChild;
        public bool HasChild;
        public bool isMeas;
        public int level;
    }

    /// <summary>
    /// Struktura strony pamięci w BAGLE (Flash) 1 strona = 1056B
    /// </summary>
    public struct BagelPage
    {
        /// <summary>adres poprzedniej strony rekordu wpisu</summary>
        public uint RegistrationPrev;
        /// <summary>
        /// The four links give a two-level chain: one across registrations, one across the pages of
        /// a record.
        /// </summary>
        public uint RegistrationNext;
        public uint RecordPrev;
        public uint RecordNext;
        public uint Page;
    }
    internal enum Mode
    {
        Manual,
        Auto,
        Typ_AC,
        Typ_A,
        Typ_B,
        Typ_F,
        Typ_BP,
        N_A
    }
    internal enum Meas_Type { LN, LL, Meas_NotExist, N_A }
    internal enum FuseType
    {
        NW,
        gG,
        B,
        C,
        K,
        D
    }

    internal enum RCD_TYPE
    {
        GENERAL,
        SHORT_DELAY,
        SELECTIVE,
        NOT_TEST,
    }

    internal enum UL
    {
        V_12_5,
        V_25,
        V_50,
    }
    /// <summary>
    /// EMPTY is 0, so a default Verdict reads as empty, not as OK.
    /// </summary>
    internal enum Verdict
    {
        /// <summary>
        /// empty
        /// </summary>
        EMPTY,
        OK,
        NOT_OK,
        N_A,
    }

    /// <summary>
    /// Typ strony pamięci 
    /// </summary>
    internal enum PageID : ushort
    {
        /// <summary>
        /// The ushort values are the type codes of stored pages; an erased page reads 0xFFFF, which
        /// is Free.
        /// </summary>
        TreeIdxRoot = 0x0000,        //< indeks stron BAGLE
        TreeIdxLeaf0 = 0x0001,        //< index stron tylko analiza PowerCLamp (czyli wsp dla wszystkich)
        BadPages = 0x7fff,        //< wskaże wszystkie strony pamięci, które zostały uszkodzone podczas resetu pamięci
        Description = 0x8000,
        TwoPoints = 0x9000,       //< wpis z marker1 i marker2
        /// <summary>
        /// A point-in-time entry with at most 20 points spans PointPart0 to PointPart3, numbered on
        /// from 0xA000.
        /// </summary>
        PointPart0 = 0xA000,       //< wpis PiT z maksymalnie 20 punktami
        PointPart1 = 0xA001,
        PointPart2 = 0xA002,
        PointPart3 = 0xA003,
        OnePoints = 0xB000,   //< marker1
        Free = 0xFFFF        //< strona pamięci wolna
    }

    /// <summary>
    /// The values 0x00, 0x40, 0x80 and 0xC0 differ only in the top two bits of a byte.
    /// </summary>
    public enum TypeDesc
    {
        NotUsed = 0x00,
        Locale = 0x40,
        File = 0x80,
        ListEnd = 0xC0
    }

    public struct SettingsMetadata
    {
        /// <summary>
        /// Typ settingsLocale
        /// </summary>
        public TypeDesc TypOpisu;
        /// <summary>
        /// Identyfikator pamięci
        /// </summary>
        public int identyfikator;
    }

    /// <summary>
    /// The in-memory form of the root index page. uiEpoch rises each time the root changes.
    /// </summary>
    internal struct TreeRoot
    {
        /// <summary>
        /// The List fields are null in a default struct and must be created before use.
        /// </summary>
        public List<Enrty> entry;
        public uint insetUsEntryIdx;
        public uint insetUsSize;
        public uint insetUsOverlap;
        public uint ReplaceUsEntryIdx;
        public uint ReplaceEntry;
        public uint usPageFree;
        public uint usPrevEpochPage;
        //! should be 0x00 (compatibility with 196B)
        public uint usPadding;
        //! incrementation when TreeIdxRoot Changed - treeIdx
        public uint uiEpoch;
        public List<TreeidxLeaf> tree_idx;
        public List<uint> CountReflesh;
        public List<Enrty> AllEntry;
    }

    /// <summary>
    /// Count holds the number of entries used, at most 16.
    /// </summary>
    internal struct TreeidxLeaf
    {
        public uint PageIdxLeaf;
        public uint Count;
        public List<Enrty> entry;  //OK maksymalnie 16
    }
}
