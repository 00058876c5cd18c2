/*
 * Status fields of an LXP1 meter, split over two structs, plus the enums they use.
 */
namespace NorveLor.Meters
{
    public struct LXP1MeterStatus
    {
        public LXP1StatusLevel Level;
        public bool MeasurementInLux;
        public LXP1MeterStatusMeasurement MeasurementType;
        public bool Hold;
        public bool APO;
    }

    public struct LXP1MeterStatus1
    {
        public bool Mem;
        public bool Load;
        public LXP1meterStatusDataType DateType;
        public bool Minus;
        public bool LowPower;
    }

    /// <summary>
    /// No member has value 1, so casting 1 to this enum yields an unnamed value.
    /// </summary>
    public enum LXP1MeterStatusMeasurement
    {
        GEN = 0,
        PMIN = 2,
        PMAX = 3,
        MAX = 4,
        MIN = 5,
        REL = 6,
    }

    /// <summary>
    /// `LEVEL0` is listed last but has value 0, so it is the level in a default `LXP1MeterStatus`.
    /// </summary>
    public enum LXP1StatusLevel
    {
        LEVEL1 = 1,
        LEVEL2 = 2,
        LEVEL3 = 3,
        LEVEL0 = 0,
    }

    public enum LXP1meterStatusDataType
    {
        Time = 0,
        Day = 1,
        Rate = 2,
        Year = 3,
    }
}
