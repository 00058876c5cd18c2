/*
 * Inherits everything from MIC10k1 and only sets _model to MeterModel.MIC10s1 after the base
 * constructor runs.
 */
using System.Security.Policy;
using static NorveLor.Meters.Meter;
using NorveLor.CommunicationHandlers;
using System.Xml.Serialization;

namespace NorveLor.Meters
{
    class MIC10s1 : MIC10k1
    {
        public MIC10s1() : base()
        {
            _model = Meter.MeterModel.MIC10s1;
        }
    }
}
