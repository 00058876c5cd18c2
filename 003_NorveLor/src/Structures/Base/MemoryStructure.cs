namespace NorveLor.Structures.Base
{
    public partial class MemoryStructure
    {
        public enum MemoryType
        {
            /// <summary>
            /// Listed first, so it has value 0 and is what a default or uninitialised MemoryType
            /// holds.
            /// </summary>
            NoMemoryAvailable,
            CELLS,
            BANKSANDCELLS,
            TREE,
            LOGGER,
            SNAPSHOT,
            Settings,
            Files,
            SFTP
        }

        private MemoryType _structureType;

        public MemoryType StructureType
        {
            get { return _structureType; }
            // The setter lets the type change after construction; no value is checked.
            set { _structureType = value; }
        }

        /// <summary>
        /// Stores the given type as is, without checking, so a cast integer outside the listed
        /// names is kept too.
        /// </summary>
        public MemoryStructure(MemoryType structureType)
        {
            this._structureType = structureType;
        }
    }
}
