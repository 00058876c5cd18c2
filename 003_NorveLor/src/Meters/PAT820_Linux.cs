
/*
 * Configures the MMR650 base for the PAT820_Linux model and sets a fixed PIN code.
 */
namespace NorveLor.Meters
{
    internal class PAT820_Linux : MMR650
    {
        public PAT820_Linux() : base()
        {
            _model = Meter.MeterModel.PAT820_Linux;
            _basicInformation.PinCode = "123";
        }
    }
}
