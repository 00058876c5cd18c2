/*
 * Describes one file operation: the file's parameters, a destination, and overwrite and delete
 * flags. It is tagged Files for the base class.
 */
namespace NorveLor.Structures
{
    public class FilesStructure : Base.MemoryStructure
    {
        private FileParameters _fileInformation;
        
        private bool _overwrite;
        private bool _delete;

        private string _destinition;

        public FileParameters FileInformation
        {
            get { return _fileInformation; }
            set { _fileInformation = value; }
        }

        public bool Overwrite
        {
            get { return _overwrite; }
            set { _overwrite = value; }
        }

        public bool Delete
        {
            get { return _delete; }
            set { _delete = value; }
        }

        public string Destinition
        {
            get { return _destinition; }
            set { _destinition = value; }
        }

        public FilesStructure()
            : base(MemoryType.Files)
        {
            // FileInformation is created up front, so callers can set its fields without a null
            // check. Its Type starts as Client, and both flags start false.
            _fileInformation = new FileParameters();
        }
    }
}
