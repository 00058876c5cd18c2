/*
 * Inherits MPI540PVParser and overrides only MeterToValidate, which returns TMM-540-PV.
 */
namespace NorveLor.Meters
{
    class TMM540PVParser : MPI540PVParser
    {
        protected override string MeterToValidate
        {
            get
            {
                return "TMM-540-PV";
            }
        }
    }
}
