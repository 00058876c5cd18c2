/*
 * Holds the record limit and read window for snapshot memory. MetersXmlHandler fills the fields
 * through this object first.
 */
using NorveLor.Meters;
using static NorveLor.Meters.Meter;
using NorveLor.Structures.Base;

namespace NorveLor.Structures
{
    public class SnapshotConfig : StructureConfig
    {
        int _maxRecords;
        int _readTo;
        int _readFrom;
        public int MaxRecords
        {
            get { return _maxRecords; }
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

        public SnapshotConfig(MeterModel model)
            : base(MemoryStructure.MemoryType.SNAPSHOT)
        {
            MetersXmlHandler metersXmlHandler = new MetersXmlHandler();
            metersXmlHandler.InitializeSnapshotConfig(model, this);

            // The window then defaults to every record, from 0 to MaxRecords, which overwrites
            // whatever the handler set for ReadFrom and ReadTo.
            _readTo = _maxRecords;
            _readFrom = 0;
        }
    }
}
