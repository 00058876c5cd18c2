/*
 * Reuses MPI540 unchanged except for setting the model to TMM540.
 */
namespace NorveLor.Meters
{
    class TMM540 : MPI540
    {
        public TMM540()
        {
            _model = MeterModel.TMM540;
        }
    }
}
