/*
 * Describes a client database configuration and converts it to and from XML bytes with
 * XmlSerializer. DatabaseInformation holds directory and file paths, a list of client entries and
 * two lists of autotest file paths. Each ClientInformation reads and writes itself as two
 * attributes through IXmlSerializable. Serialize writes a whole instance into a byte array.
 * Deserialize rebuilds an instance from such bytes and returns null instead of throwing when
 * parsing fails.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

namespace NorveLor.Meters.DatabaseInfo
{
    /// <summary>
    /// Path and description are written as attributes of the element, not as child elements, so the
    /// element has no content of its own.
    /// </summary>
    public class ClientInformation : IXmlSerializable
    {
        private string _path;
        private string _description;

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// GetAttribute returns null for a missing attribute, so an element without path or
        /// description leaves that field null.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            _path = reader.GetAttribute("path");
            _description = reader.GetAttribute("description");

            // Moves the reader to the next sibling element named ClientInformation, or to the
            // parent's end tag if there is none, so XmlSerializer carries on from the next item or
            // the closing tag.
            reader.ReadToNextSibling("ClientInformation");
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("path", _path);
            writer.WriteAttributeString("description", _description);
        }
    }

    [XmlType]
    public class DatabaseInformation
    {
        /// <summary>
        /// The constructor creates only this list; the two path lists start as null unless they are
        /// assigned.
        /// </summary>
        List<ClientInformation> _clients;
        string _clientsDirectory;
        string _settingsFilePath;
        List<string> _defaultAutototestsFilePaths;
        List<string> _usersAutototestsFilePaths;
        string _updateDirectory;
        string _usersFilePath;
        string _meterConfigurationFilePath;
        [XmlArray()]
        public List<ClientInformation> Clients
        {
            get { return _clients; }
            set { _clients = value; }
        }

        public DatabaseInformation()
        {
            _clients = new List<ClientInformation>();
        }

        [XmlElement()]
        public string ClientsDirectory
        {
            get { return _clientsDirectory; }
            set { _clientsDirectory = value; }
        }

        [XmlElement()]
        public string UsersFilePath
        {
            get { return _usersFilePath; }
            set { _usersFilePath = value; }
        }

        [XmlElement()]
        public string UpdateDirectory
        {
            get { return _updateDirectory; }
            set { _updateDirectory = value; }
        }

        [XmlElement()]
        public string SettingsFilePath
        {
            get { return _settingsFilePath; }
            set { _settingsFilePath = value; }
        }

        [XmlArray()]
        public List<string> DefaultAutotestsFilePaths
        {
            get { return _defaultAutototestsFilePaths; }
            set { _defaultAutototestsFilePaths = value; }
        }

        [XmlArray()]
        public List<string> UsersAutotestsFilePaths
        {
            get { return _usersAutototestsFilePaths; }
            set { _usersAutototestsFilePaths = value; }
        }
        [XmlElement()]
        public string MeterConfigurationFilePath
        {
            get { return _meterConfigurationFilePath; }
            set { _meterConfigurationFilePath = value; }
        }

        /// <summary>
        /// Exceptions from XmlSerializer are not caught here, unlike in Deserialize.
        /// </summary>
        public static byte[] Serialize(DatabaseInformation data)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                XmlSerializer xmls = new XmlSerializer(typeof(DatabaseInformation));
                xmls.Serialize(ms, data);

                // ToArray copies only the bytes that were written, not the stream's whole internal
                // buffer.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// A null byte array makes the MemoryStream constructor throw before the try block, so that
        /// case is not turned into null.
        /// </summary>
        public static DatabaseInformation Deserialize(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                try
                {
                    XmlSerializer xmls = new XmlSerializer(typeof(DatabaseInformation));
                    DatabaseInformation di = (DatabaseInformation)xmls.Deserialize(ms);

                    return di;
                }
                catch (Exception)
                {
                    // Malformed XML or a root element other than DatabaseInformation ends here, so
                    // callers must check the result for null.
                    return null;
                }
            }
        }
    }
}
