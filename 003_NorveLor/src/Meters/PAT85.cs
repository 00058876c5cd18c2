/*
 * Reuses the PAT80 behaviour, setting the PAT85 model and a fixed PIN code after the base
 * constructor has run.
 */
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    /// <summary>
    /// PAT-85 specific class
    /// </summary>
    class PAT85 : PAT80
    {
        public PAT85() : base()
        {
            _model=Meter.MeterModel.PAT85;
            _basicInformation.PinCode = "123";
        }
    }
}
