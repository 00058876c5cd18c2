/*
 * Holds a fixed triple of a file kind, a file name and a description. The constructor sets them
 * once, and they are exposed only through getters.
 */
namespace NorveLor.Meters.MMR.MMR10A
{
    public class DataBaseInfo
    {
        /// <summary>
        /// Numeric values 0, 1 and 2 are fixed explicitly, so reordering the members does not change
        /// them.
        /// </summary>
        public enum Type { Clients = 0, Settings = 1, Default = 2 };

        /// <summary>
        /// Stores the arguments as given; null names or descriptions are kept without checks.
        /// </summary>
        public DataBaseInfo(Type typeFile, string fileName, string description)
        {
            _type = typeFile;
            _fileName = fileName;
            _description = description;
        }

        public Type TypeFlie
        {
            get
            {
                return _type;
            }
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
        }

        /// <summary>
        /// No setter writes these fields, so they keep their constructed values.
        /// </summary>
        private Type _type;
        private string _fileName;
        private string _description;
    }
}
