/*
 * Adds nothing; TMM-540-PV requests come from MPI540PVCommandBuilder unchanged.
 */
namespace NorveLor.Meters
{
    class TMM540PVCommandBuilder : MPI540PVCommandBuilder
    {
    }
}
