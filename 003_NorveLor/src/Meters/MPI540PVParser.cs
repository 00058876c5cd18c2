/*
 * Reuses MPI540Parser, changing only the meter name that MeterToValidate returns.
 */
namespace NorveLor.Meters
{
    class MPI540PVParser : MPI540Parser
    {
        protected override string MeterToValidate
        {
            get
            {
                return "MPI-540-PV";
            }
        }
    }
}
