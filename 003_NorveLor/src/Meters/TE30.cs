/*
 * Declares the TE30 meter as an MRU30 subclass that sets its model to TE30 when constructed.
 */
namespace NorveLor.Meters
{
    class TE30 : MRU30
    {
        public TE30()
        {
            _model = Meter.MeterModel.TE30;
        }
    }
}
