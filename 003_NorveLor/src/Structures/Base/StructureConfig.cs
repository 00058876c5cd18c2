/*
 * Carries a memory type fixed at construction; the property has no setter, so the value cannot
 * change afterwards.
 */
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Structures.Base
{
    public class StructureConfig
    {
        private MemoryType _memoryType;
        public MemoryType MemoryType { get => _memoryType; }

        public StructureConfig(MemoryType memoryType)
        {
            _memoryType = memoryType;
        }
    }
}
