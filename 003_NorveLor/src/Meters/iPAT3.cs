/*
 * Defines the iPAT3 as a PAT80 that assigns its own model value and a fixed pin code once the base
 * constructor has run.
 */
using NorveLor;
using System.Diagnostics.Eventing.Reader;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace NorveLor.Meters
{
    class iPAT3 : PAT80
    {
        public iPAT3()
            : base()
        {
            _model = Meter.MeterModel.iPAT3;
            _basicInformation.PinCode = "123";
        }
    }
}
