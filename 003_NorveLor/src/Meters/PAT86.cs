/*
 * Reuses the PAT80 behaviour, setting the PAT86 model and a fixed PIN code after the base
 * constructor has run.
 */
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    /// <summary>
    /// PAT-86 specific class
    /// </summary>
    class PAT86 : PAT80
    {
        public PAT86() : base()
        {
            _model = Meter.MeterModel.PAT86;
            _basicInformation.PinCode = "123";
        }
    }
}
