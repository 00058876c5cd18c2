/*
 * Marks the Settings memory type. The constructor ignores the model and sets no fields of its own.
 */
using NorveLor.Meters;
using static NorveLor.Meters.Meter;
using NorveLor.Structures.Base;

namespace NorveLor.Structures
{
    public class SettingsConfig : StructureConfig
    {

        public SettingsConfig(MeterModel model)
            : base(MemoryStructure.MemoryType.Settings)
        {
            
        }
    }
}
