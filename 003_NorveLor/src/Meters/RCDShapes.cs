/*
 * RCD test waveforms: four base shapes, and each of them in plus and minus polarity.
 */
namespace NorveLor.Meters
{
    enum RCDSHAPE
    {
        SINUS = 0,
        PULSE = 1,
        PULSEDC = 2,
        DC = 3,
    }

    /// <summary>
    /// Even values are plus and odd values are minus. Integer-dividing by 2 gives the `RCDSHAPE`
    /// with the same base; for example, `PulsDCMIN` is 5, and 5 / 2 = 2, which is `PULSEDC`.
    /// </summary>
    public enum Shape
    {
        SinPLUS = 0,
        SinMIN = 1,
        PulsPLUS = 2,
        PulsMIN = 3,
        PulsDCPLUS = 4,
        PulsDCMIN = 5,
        DCPLUS = 6,
        DCMIN = 7,
        UNKNOWN = 8,
    }
}
