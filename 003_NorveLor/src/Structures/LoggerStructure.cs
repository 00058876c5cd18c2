/*
 * Pairs a LoggerConfig with two result containers tagged LOGGER: a flat list in Structure and a
 * two-level list in StructureMPI530.
 */
using NorveLor.Structures.Base;
using System.Collections.Generic;

namespace NorveLor.Structures
{
    public class LoggerStructure : MemoryStructure
    {
        private LoggerConfig _config;
        private List<ResultSet> _structure;
        private List<List<ResultSet>> _structureMPI530;


        public LoggerConfig Config
        {
            get { return _config; }
            set { _config = value; }
        }

        public List<ResultSet> Structure
        {
            get { return _structure; }
            set { _structure = value; }
        }

        public List<List<ResultSet>> StructureMPI530
        {
            get { return _structureMPI530; }
            set { _structureMPI530 = value; }
        }

        public LoggerStructure(LoggerConfig config)
            : base(MemoryType.LOGGER)
        {
            // Both containers start empty rather than null, so callers can add to either without a
            // check. Which of the two gets filled is up to the caller.
            _structure = new List<ResultSet>();
            _structureMPI530 = new List<List<ResultSet>>();
            _config = config;
        }
    }
}
