/*
 * Inherits all parsing from MPI540Parser and overrides only MeterToValidate, which returns
 * TMM-540.
 */
using NorveLor.Meters.PVM;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    class TMM540Parser : MPI540Parser
    {
        protected override string MeterToValidate
        {
            get
            {
                return "TMM-540";
            }
        }
    }
}
