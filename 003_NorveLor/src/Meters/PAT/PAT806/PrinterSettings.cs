using System.Collections.Generic;
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PAT.PAT806
{
    /// <summary>
    /// The PAT-806 prints with the same six printer pages as the PAT-805 (same commands, same
    /// header page), so the PAT-805 class does the work, captures included.
    /// </summary>
    class PrinterSettings : NorveLor.Meters.PAT.PAT805.PrinterSettings
    {
        public PrinterSettings(List<byte[]> dataAll)
            : base(dataAll)
        {
        }

        public PrinterSettings(ResultSet ResultConfig)
            : base(ResultConfig)
        {
        }
    }
}
