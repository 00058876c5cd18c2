/*
 * Parses as PVM1020Parser does but checks the meter name against "PVM-1021".
 */
using NorveLor.Structures;
using System;

namespace NorveLor.Meters
{
    public class PVM1021Parser : PVM1020Parser
    {
        protected override String MeterToValidate
        {
            get
            {
                return "PVM-1021";
            }
        }
    }
}
