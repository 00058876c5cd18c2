/*
 * Describes one file by its path, a description and a FileType category.
 */
using System;

namespace NorveLor.Structures
{
    public class FileParameters
    {
        string _path;
        FileType _type;
        string _description;

        public FileType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        /// <summary>
        /// The values are fixed integers from 0 to 8. A new FileParameters has Type Client, because
        /// an enum field starts at 0, not at Default.
        /// </summary>
        public enum FileType : int
        {
            Client = 0,
            Settings = 1,
            Users = 2,
            Update = 3,
            DefaultAutotestsConfig = 4,
            UsersAutotestsConfig = 5,
            ClientsDirectory = 6,
            MeterConfiguration = 7,
            Default = 8,
        }
    }
}
