/*
 * Describes one span of cells by its first and last index plus a flag. All three are plain
 * settable values, and nothing checks them against each other.
 */
namespace NorveLor.Structures.Base
{
    public class CellRange
    {
        private int _firstCellInBank;
        private int _lastCellInBank;
        private bool _pvmZeroCellIsAvailable;

        public int FirstCellInBank
        {
            get { return _firstCellInBank; }
            set { _firstCellInBank = value; }
        }

        public int LastCellInBank
        {
            get { return _lastCellInBank; }
            set { _lastCellInBank = value; }
        }

        public bool PvmZeroCellIsAvailable
        {
            get
            {
                return _pvmZeroCellIsAvailable;
            }
            set
            {
                _pvmZeroCellIsAvailable = value;
            }
        }
        public CellRange(int firstCell, int lastCell)
        {
            _firstCellInBank = firstCell;
            _lastCellInBank = lastCell;
            // The flag always starts false, whatever bounds are given, so callers must set it
            // themselves.
            _pvmZeroCellIsAvailable = false;
        }
    }
}
