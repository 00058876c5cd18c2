/*
 * Pairs a SnapshotConfig with a flat list of ResultSet, tagged SNAPSHOT.
 */
using NorveLor.Structures.Base;
using System.Collections.Generic;

namespace NorveLor.Structures
{
    public class SnapshotStructure : MemoryStructure
    {
        private SnapshotConfig _config;
        private List<ResultSet> _structure;


        public SnapshotConfig Config
        {
            get { return _config; }
            set { _config = value; }
        }

        public List<ResultSet> Structure
        {
            get { return _structure; }
            set { _structure = value; }
        }

        public SnapshotStructure(SnapshotConfig config)
            : base(MemoryType.SNAPSHOT)
        {
            // The list starts empty, and the config is stored as given.
            _structure = new List<ResultSet>();
            _config = config;
        }
    }
}
