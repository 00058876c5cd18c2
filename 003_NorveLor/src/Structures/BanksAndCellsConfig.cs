/*
 * Holds the bank-and-cell memory layout for one meter model: counts, start indexes and one
 * CellRange per bank. The constructor passes this object to MetersXmlHandler to fill the fields,
 * then appends one full range per bank. FirstAvailableBank and LastAvailableBank scan those ranges
 * for the outermost banks whose range is not 0..0.
 */
using NorveLor.Meters;
using static NorveLor.Meters.Meter;
using NorveLor.Structures.Base;
using System.Collections.Generic;

namespace NorveLor.Structures
{
    public class BanksAndCellsConfig : StructureConfig  
    {
        int _userStartIndex;
        int _protocolStartIndex;

        int _numberOfBanks;
        int _numberOfCellsInBank;

        List<CellRange> _cellRanges;
        
        public int UserStartIndex
        {
            get { return _userStartIndex; }
            set { _userStartIndex = value; }
        }

        internal int ProtocolStartIndex
        {
            get { return _protocolStartIndex; }
            set { _protocolStartIndex = value; }
        }

        public int NumberOfBanks
        {
            get { return _numberOfBanks; }
            set { _numberOfBanks = value; }
        }

        public int NumberOfCellsInBank
        {
            get { return _numberOfCellsInBank; }
            set { _numberOfCellsInBank = value; }
        }

        public List<CellRange> CellRanges
        {
            get { return _cellRanges; }
            set { _cellRanges = value; }
        }

        internal int FirstAvailableBank
        {
            get
            {
                // A bank counts as available unless both of its bounds are 0. With ranges [0..0,
                // 2..7, 0..0] the result is 1. If no bank qualifies, the result is 0.
                for (int i = 0; i < _cellRanges.Count; i++)
                {
                    if (_cellRanges[i].FirstCellInBank != 0 || _cellRanges[i].LastCellInBank != 0)
                    {
                        return i;
                    }
                }
                return 0;
            }
        }
        internal int LastAvailableBank
        {
            get
            {
                for (int i = _cellRanges.Count-1; i >= 0; i--)
                {
                    if (_cellRanges[i].FirstCellInBank != 0 || _cellRanges[i].LastCellInBank != 0)
                    {
                        return i;
                    }
                }
                // When no bank is available, the fallback is _numberOfBanks rather than an index.
                // For example, 4 banks that are all 0..0 give 4.
                return _numberOfBanks;
            }
        }

        public BanksAndCellsConfig(MeterModel model)
            : base(MemoryStructure.MemoryType.BANKSANDCELLS)
        {
            // The list is created before the handler runs, so anything the handler adds stays
            // ahead of the defaults appended below.
            _cellRanges = new List<CellRange>();

            MetersXmlHandler metersXmlHandler = new MetersXmlHandler();
            metersXmlHandler.InitializeBankAndCellsConfig(model, this);

            // Uses the counts as the handler left them. With 0 banks no ranges are added, and with
            // 8 cells per bank each range is 0..7.
            for (int i = 0; i < _numberOfBanks; i++)
            {
                _cellRanges.Add(new CellRange(0, _numberOfCellsInBank-1));
            }
        }
    }
}
