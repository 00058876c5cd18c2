/*
 * TIMP's default is us_4 (0), not EMPTY, which is 3.
 */
namespace NorveLor.Meters.MRU.MRU200
{
    internal enum TIMP
    {
        us_4,
        us_8,
        us_10,
        EMPTY
    }

}
