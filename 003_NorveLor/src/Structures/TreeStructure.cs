/*
 * Pairs a TreeConfig with a NodeTree result, tagged TREE for the base class.
 */
namespace NorveLor.Structures
{
    public class TreeStructure : Base.MemoryStructure
    {
        private TreeConfig _Config;

        private Base.NodeTree _structure;



        public TreeConfig Config
        {
            get { return _Config; }
            set { _Config = value; }
        }

        public Base.NodeTree Structure
        {
            get { return _structure; }
            set { _structure = value; }
        }

        public TreeStructure(TreeConfig config)
            : base(MemoryType.TREE)
        {
            // Only the config is stored here. Structure stays null until it is assigned.
            _Config = config;
        }
    }
}
