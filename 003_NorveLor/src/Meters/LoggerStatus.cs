/*
 * A plain struct whose five public fields all default to zero.
 */
namespace NorveLor.Meters
{
    public struct LoggerStatus
    {
        public int status;
        public int okres_prob;
        public int liczba_probek;
        public long czas;
        public float UN;
    }
}
