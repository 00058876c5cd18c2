/*
 * Holds the single-range cell layout for a meter model. The constructor has MetersXmlHandler fill
 * the counts and indexes through this object, then builds one CellRange from 0 to NumberOfCells.
 */
using NorveLor.Meters;
using static NorveLor.Meters.Meter;
using NorveLor.Structures.Base;
using System;

namespace NorveLor.Structures
{
    public class CellsConfig : StructureConfig
    {
        int _userStartIndex;
        int _protocolStartIndex;

        int _numberOfCells;

        CellRange _range;

        public CellRange Range
        {
            get { return _range; }
            set { _range = value; }
        }

        internal int UserStartIndex
        {
            get { return _userStartIndex; }
            set { _userStartIndex = value; }
        }

        internal int ProtocolStartIndex
        {
            get { return _protocolStartIndex; }
            set { _protocolStartIndex = value; }
        }

        internal int NumberOfCells
        {
            get { return _numberOfCells; }
            set { _numberOfCells = value; }
        }

        public CellsConfig(MeterModel model)
            : base(MemoryStructure.MemoryType.CELLS)
        {
            MetersXmlHandler metersXmlHandler = new MetersXmlHandler();
            metersXmlHandler.InitializeCellsConfig(model, this);

            // Uses _numberOfCells itself as the last cell, so 16 cells give 0..16. It also
            // replaces any Range the handler assigned.
            _range = new CellRange(0, _numberOfCells);
        }
    }
}
