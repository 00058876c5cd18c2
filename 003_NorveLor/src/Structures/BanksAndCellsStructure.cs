/*
 * Pairs a BanksAndCellsConfig with a two-level list of ResultSet, tagged BANKSANDCELLS for the
 * base class.
 */
using NorveLor.Structures.Base;
using System.Collections.Generic;

namespace NorveLor.Structures
{
    public class BanksAndCellsStructure : MemoryStructure
    {
        private BanksAndCellsConfig _config;
        private List<List<ResultSet>> _structure;
        
        public BanksAndCellsConfig Config
        {
            get { return _config; }
            set { _config = value; }
        }

        public BanksAndCellsStructure(BanksAndCellsConfig config)
            : base(MemoryType.BANKSANDCELLS)
        {
            // Only the empty outer list is created here. Inner lists must be added by whoever
            // fills the structure.
            _structure = new List<List<ResultSet>>();
            _config = config;
        }

        public List<List<ResultSet>> Structure
        {
            get { return _structure; }
            set { _structure = value; }
        }
    }
}
