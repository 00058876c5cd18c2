/*
 * Behaves as MPI540PV except that the model is set to TMM540PV.
 */
namespace NorveLor.Meters
{
    class TMM540PV : MPI540PV 
    {
        public TMM540PV()
        {
            _model = MeterModel.TMM540PV;
        }
    }
}
