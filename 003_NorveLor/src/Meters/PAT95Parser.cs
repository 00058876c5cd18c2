/*
 * Reuses the PAT96 parser but accepts only replies that name the meter PAT-95.
 */
using SocketXmlServices;

namespace NorveLor.Meters
{
    class PAT95Parser : PAT96Parser
    {
        public override string MeterToValidate { get { return "PAT-95"; } }
    }
}
