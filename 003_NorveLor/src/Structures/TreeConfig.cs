/*
 * Tagged TREE. The constructor ignores the model, so Config stays null until a NodeTree is
 * assigned.
 */
using NorveLor.Meters;
using static NorveLor.Meters.Meter;
using NorveLor.Structures.Base;

namespace NorveLor.Structures
{
    public class TreeConfig : StructureConfig
    {
        private NodeTree _config;
        public NodeTree Config
        {
            get { return _config; }
            set { _config = value; }
        }

        public TreeConfig(MeterModel model)
            : base(MemoryStructure.MemoryType.TREE)
        {
        }
    }
}
