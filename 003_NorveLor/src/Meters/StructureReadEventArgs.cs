/*
 * Carries a MemoryStructure to event handlers; the constructor stores whatever it is given without
 * checks, and the Structure setter can replace it later on the same instance.
 */
using System;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    public class StructureReadEventArgs : EventArgs
    {
        private MemoryStructure _structure;

        public MemoryStructure Structure
        {
            get
            {
                return _structure;
            }
            set
            {
                _structure = value;
            }
        }

        public StructureReadEventArgs(MemoryStructure structure)
        {
            _structure = structure;
        }
    }
}
