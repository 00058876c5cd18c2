
/*
 * Configures the MMR650 base for the PAT815_Linux model and sets a fixed PIN code.
 */
namespace NorveLor.Meters
{
    internal class PAT815_Linux : MMR650
    {
        public PAT815_Linux() : base()
        {
            _model = Meter.MeterModel.PAT815_Linux;
            _basicInformation.PinCode = "123";
        }
    }
}
