/*
 * Holds the record limit, read window and cell ranges for a meter's logger memory.
 * MetersXmlHandler fills the fields through this object in the constructor.
 */
using NorveLor.Meters;
using static NorveLor.Meters.Meter;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;

namespace NorveLor.Structures
{
    public class LoggerConfig : StructureConfig
    {
        int _maxRecords;
        int _readTo;
        int _readFrom;

        List<CellRange> _Range;
        public int MaxRecords
        {
            get {return _maxRecords; }
            set { _maxRecords = value; }
        }
        public int ReadTo
        {
            get { return _readTo; }
            set { _readTo = value; }
        }
        public int ReadFrom
        {
            get { return _readFrom; }
            set { _readFrom = value; }
        }
        public List<CellRange> Range
        {
            get { return _Range; }
            set { _Range = value; }
        }

        public LoggerConfig(MeterModel model)
            : base(MemoryStructure.MemoryType.LOGGER)
        {
            MetersXmlHandler metersXmlHandler = new MetersXmlHandler();
            metersXmlHandler.InitializeLoggerConfig(model, this);

            // Range is created after the handler call, so any list assigned through Range during
            // that call is replaced by an empty one.
            _Range = new List<CellRange>();

            // The default window covers every record: with MaxRecords 500, the window runs from 0
            // to 500. Any ReadTo or ReadFrom the handler set is overwritten.
            _readTo = _maxRecords;
            _readFrom = 0;
        }
    }
}
