/*
 * Turns stopnie and minuty into one signed value, stopnie + minuty/60, negated for S or W; for
 * example, 20 and 30.25 give 20.5042.
 */
namespace NorveLor.Meters.MRU.MRU200GPS
{
    internal class TOGooogleGPS
    {
        public float GPS;

        public TOGooogleGPS(int stopnie, float minuty, Kierunki kierunki)
        {
            GPS = stopnie + (minuty / 60);

            if (kierunki == Kierunki.S || kierunki == Kierunki.W)
            {
                GPS = GPS * -1;
            }
        }
    }
}
