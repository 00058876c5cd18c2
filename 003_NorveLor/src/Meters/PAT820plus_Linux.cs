
/*
 * Configures the MMR650 base for the PAT820plus_Linux model and sets a fixed PIN code.
 */
namespace NorveLor.Meters
{
    internal class PAT820plus_Linux : MMR650
    {
        public PAT820plus_Linux() : base()
        {
            _model = Meter.MeterModel.PAT820plus_Linux;
            _basicInformation.PinCode = "123";
        }
    }
}
