/*
 * Holds a settable list of FileInfo entries; the constructor leaves it null.
 */
using System.Collections.Generic;

namespace NorveLor.Meters.PAT.PATMOBILE
{
    class FileInfoArray
    {
        public List<FileInfo> fileInfo { get; set; }

        public FileInfoArray() { }

    }
}
