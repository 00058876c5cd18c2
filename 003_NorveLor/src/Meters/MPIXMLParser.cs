/*
 * Parses the XML replies an MPI-540 sends to the requests MPI540CommandBuilder builds. Both
 * constructors load the whole document and parse it at once, so all properties are filled when
 * construction returns. Parse reads the root's length attribute, then walks the root's children in
 * document order. It keeps the Command value and, depending on that command, fills the file
 * database list, the string parameter dictionary or the decoded file bytes.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.MMR.MMR10A;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace NorveLor.Meters
{
    class MPIXMLParser
    {
        XmlDocument _document;
        string _command;
        Dictionary<string, string> _parametersDictionary;
        /// <summary>
        /// Entries from a DATABASE_INFO_RESPONSE, one per client file and one per settings file, in
        /// document order.
        /// </summary>
        List<DataBaseInfo> _parameters;
        /// <summary>
        /// Decoded bytes of a FILE_DOWNLOAD_RESPONSE; stays null for every other command.
        /// </summary>
        byte[] _fileData;
        long _expectedLength;

        public MPIXMLParser(MemoryStream xmlStream)
        {
            _parameters = new List<DataBaseInfo>();
            _parametersDictionary = new Dictionary<string, string>();
            _document = new XmlDocument();
            // Rewinds first, so a stream its producer has just written is read from the start
            // rather than from its end.
            xmlStream.Position = 0;
            string stringFromStream = new StreamReader(xmlStream, Encoding.UTF8).ReadToEnd();
            _document.LoadXml(stringFromStream);
            Parse();
        }
        public MPIXMLParser(string fileString)
        {
            _parameters = new List<DataBaseInfo>();
            _parametersDictionary = new Dictionary<string, string>();
            _document = new XmlDocument();
            _document.LoadXml(fileString);
            Parse();
        }
        public string Command
        {
            get
            {
                return _command;
            }
            set
            {
                _command = value;
            }
        }
        public Dictionary<string, string> ParametersDictionary
        {
            get
            {
                return _parametersDictionary;
            }
        }

        public List<DataBaseInfo> Parameters
        {
            get
            {
                return _parameters;
            }
        }

        public byte[] FileData
        {
            get
            {
                return _fileData;
            }

        }

        /// <summary>
        /// Holds the root length attribute as parsed; nothing here checks it against the actual
        /// data.
        /// </summary>
        public long ExpectedLength { get => _expectedLength; set => _expectedLength = value; }


        private void Parse()
        {
            XmlNode root = _document.DocumentElement;
            // A missing length attribute, or a value long.Parse rejects, throws out of the
            // constructor.
            _expectedLength = long.Parse(root.Attributes["length"].Value);
            foreach (XmlNode node in root.ChildNodes)
            {
                // Command must come before the data nodes, because each branch below tests
                // _command as set so far. Nodes that precede it are ignored.
                if (node.Name == "Command")
                    _command = node.Attributes["value"].Value.ToString();

                if (node.Name == "clients" && _command == "DATABASE_INFO_RESPONSE")
                    getClients(node);
                if (node.Name == "settings" && _command == "DATABASE_INFO_RESPONSE")
                    getSettings(node);
                // FILE_INFO_RESPONSE
                if (_command == "FILE_INFO_RESPONSE" && node.Name == "file")
                {
                    // Dictionary.Add throws on a repeated key, so a second file node in one reply
                    // aborts parsing, as does any missing attribute.
                    _parametersDictionary.Add("fileName", node.Attributes["fileName"].Value.ToString());
                    _parametersDictionary.Add("fileSize", node.Attributes["fileSize"].Value.ToString());
                    _parametersDictionary.Add("frameCount", node.Attributes["frameCount"].Value.ToString());
                    _parametersDictionary.Add("exist", node.Attributes["fileExist"].Value.ToString());

                }
                // FILE_DOWNLOAD_RESPONSE
                if (_command == "FILE_DOWNLOAD_RESPONSE")
                {
                    if (node.Name == "fileData")
                    {
                        // Invalid Base64 throws FormatException; the undecoded text is also kept
                        // under fileData.
                        _fileData = Convert.FromBase64String(node.Attributes["value"].Value.ToString());
                        _parametersDictionary.Add("fileData", node.Attributes["value"].Value.ToString());
                    }
                    else if (node.Name == "file")
                    {

                        _parametersDictionary.Add("frameIndex", node.Attributes["frameIndex"].Value.ToString());
                        _parametersDictionary.Add("frameCount", node.Attributes["frameCount"].Value.ToString());
                    }
                    else if (node.Name == "crc")
                        _parametersDictionary.Add("crc", node.Attributes["value"].Value.ToString());

                }
                // FILE_UPLOAD_ASK_RESPONSE
                if (_command == "FILE_UPLOAD_ASK_RESPONSE")
                {
                    if (node.Name == "file")
                    {
                        _parametersDictionary.Add("fileExist", node.Attributes["fileExist"].Value.ToString());
                        _parametersDictionary.Add("freeSpace", node.Attributes["freeSpace"].Value.ToString());
                    }
                }
                // FILE_UPLOAD_RESPONSE
                if (_command == "FILE_UPLOAD_RESPONSE" && node.Name == "file")
                {
                    _parametersDictionary.Add("frameIndex", node.Attributes["frameIndex"].Value.ToString());
                    _parametersDictionary.Add("frameCount", node.Attributes["frameCount"].Value.ToString());
                    _parametersDictionary.Add("value", node.Attributes["value"].Value.ToString());
                }
            }
        }

        /// <summary>
        /// Adds one Clients entry per child node. A child missing fileName or clientName silently
        /// ends the loop but keeps the entries already added, so with a bad third client only the
        /// first two remain.
        /// </summary>
        private void getClients(XmlNode root)
        {
            try
            {
                foreach (XmlNode client in root.ChildNodes)
                {
                    string fileName = client.Attributes["fileName"].Value.ToString();
                    string name = client.Attributes["clientName"].Value.ToString();
                    _parameters.Add(new DataBaseInfo(DataBaseInfo.Type.Clients, fileName, name));
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Follows the same pattern as getClients, giving each settings file an empty client name.
        /// </summary>
        private void getSettings(XmlNode root)
        {
            try
            {
                foreach (XmlNode setting in root.ChildNodes)
                {
                    string fileName = setting.Attributes["fileName"].Value.ToString();
                    _parameters.Add(new DataBaseInfo(DataBaseInfo.Type.Settings, fileName, ""));
                }
            }
            catch (Exception e)
            {

            }
        }

    }
}
