
/*
 * Configures the MMR650 base for the PAT820L_Linux model, leaving the base's PIN code unchanged.
 */
namespace NorveLor.Meters
{
    internal class PAT820L_Linux : MMR650
    {
        public PAT820L_Linux() : base()
        {
            _model = Meter.MeterModel.PAT820L_Linux;
        }
    }
}
