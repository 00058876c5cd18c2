/*
 * Pairs a CellsConfig with a flat list of ResultSet, tagged CELLS for the base class.
 */
using NorveLor.Structures.Base;
using System.Collections.Generic;

namespace NorveLor.Structures
{
    public class CellsStructure : MemoryStructure
    {
        private int _numberOfCells;
        private CellsConfig _config;
        private List<ResultSet> _structure;


        public CellsConfig Config
        {
            get { return _config; }
            set { _config = value; }
        }

        public CellsStructure(CellsConfig config)
            : base(MemoryType.CELLS)
        {
            // The list starts empty and can be replaced through Structure. The config is stored as
            // given.
            _structure = new List<ResultSet>();
            _config = config;
        }

        public List<ResultSet> Structure
        {
            get { return _structure; }
            set { _structure = value; }
        }
    }
}
