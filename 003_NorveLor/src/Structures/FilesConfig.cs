/*
 * Lists the files on offer and which one is selected, along with a destination string, and is
 * tagged Files for the base class.
 */
using System.Collections.Generic;

namespace NorveLor.Structures
{
    public class FilesConfig : Base.StructureConfig
    {
        private List<FileParameters> _availableFiles;
        private FileParameters _selectedFile;

        private string _selectedFileDestinition;

        public List<FileParameters> AvailableFiles
        {
            get { return _availableFiles; }
            set { _availableFiles = value; }
        }
        public FileParameters SelectedFile
        {
            get { return _selectedFile; }
            set { _selectedFile = value; }
        }

        public string SelectedFileDestinition
        {
            get { return _selectedFileDestinition; }
            set { _selectedFileDestinition = value; }
        }
        
        public FilesConfig()
            : base(Base.MemoryStructure.MemoryType.Files)
        {
            // AvailableFiles starts empty. SelectedFile and SelectedFileDestinition stay null
            // until assigned, and SelectedFile is not checked against the list.
            _availableFiles = new List<FileParameters>();
        }
    }
}
