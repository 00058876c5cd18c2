/*
 * Turns one received XML frame into typed fields for three kinds of message. Each constructor
 * loads a document and calls Parse once, so all properties are filled before the object is
 * returned. Parse reads the root's length attribute, then walks the root's children in document
 * order. The Command child sets _command, and the children after it are read according to that
 * command: they fill the DataBaseInfo list for DATABASEINFO, the file fields for FILEDATA, or the
 * response text for FILESENDASK_RESPONSE. Children that match none of these cases are ignored.
 */
using NorveLor.Meters.MMR.MMR10A;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace SocketXmlServices
{
    public class MMRXmlParser
    {
        XmlDocument _document;
        string _command;
        /// <summary>
        /// Taken from the root's length attribute. XmlBuilder writes that attribute as 12
        /// zero-padded digits, which long.Parse accepts.
        /// </summary>
        long _expectedLength;

        /// <summary>
        /// Filled only for DATABASEINFO. Clients entries carry a client name, and Settings entries
        /// get an empty one.
        /// </summary>
        List<DataBaseInfo> _parameters;

        byte[] _fileData;
        string _fileDestination;

        /// <summary>
        /// Both stay 0 until a PartIndex or PartCount child is read.
        /// </summary>
        int _indexPart;
        int _indexCount;

        string _response;

        public MMRXmlParser(string fileString)
        {
            _parameters = new List<DataBaseInfo>();

            _document = new XmlDocument();
            _document.LoadXml(fileString);
            Parse();
        }

        public MMRXmlParser(XmlDocument document)
        {
            _parameters = new List<DataBaseInfo>();

            _document = document;
            Parse();
        }

        /// <summary>
        /// Position is reset to 0 first, so a stream that was just written and left at its end is
        /// still read from the start. The bytes are decoded as UTF-8.
        /// </summary>
        public MMRXmlParser(MemoryStream xmlStream)
        {
            _parameters = new List<DataBaseInfo>();

            _document = new XmlDocument();
            
            xmlStream.Position = 0;
            var xmlString = new StreamReader(xmlStream, Encoding.UTF8).ReadToEnd();

            _document.LoadXml(xmlString);
            Parse();
        }

        public string Command
        {
            get { return _command; }
            set { _command = value; }
        }

        public long ExpectedLength
        {
            get { return _expectedLength; }
            set { _expectedLength = value; }
        }

        public List<DataBaseInfo> Parameters
        {
            get { return _parameters; }
        }

        public byte[] FileData
        {
            get { return _fileData; }
        }

        public string FileDestination
        {
            get { return _fileDestination; }
        }

        public int IndexPart
        {
            get { return _indexPart; }
        }

        public int IndexCount
        {
            get { return _indexCount; }
        }

        public string Response
        {
            get { return _response; }
        }

        private void Parse()
        {
            var root = _document.DocumentElement;
            // If the root has no length attribute, Attributes returns null and .Value throws, so
            // every frame must carry one. Non-numeric text makes long.Parse throw.
            _expectedLength = long.Parse(root.Attributes["length"].Value);

            foreach (XmlNode childNode in root.ChildNodes)
            {
                // Each branch tests _command as it stands so far, so Command must come before the
                // data children. For example, a Clients node placed before Command is skipped
                // because _command is still null.
                if (childNode.Name == "Command")
                {
                    _command = childNode.Attributes["value"].Value.ToString();
                }

                //get db parameters
                else if (childNode.Name == "Clients" && _command == "DATABASEINFO")
                {
                    getClients(childNode);
                }
                else if (childNode.Name == "Settings" && _command == "DATABASEINFO")
                {
                    getSettings(childNode);
                }

                //get file parameters
                else if (_command == "FILEDATA")
                {
                    // For FILEDATA every later child lands here, so unknown names are ignored. The
                    // FileData value is Base64 text, and bad text makes Convert throw
                    // FormatException.
                    if (childNode.Name == "FileData")
                    {
                        _fileData = Convert.FromBase64String(childNode.Attributes["value"].Value.ToString());
                    }
                    else if (childNode.Name == "fileDestinition")
                    {
                        _fileDestination = childNode.Attributes["value"].Value.ToString();
                    }
                    else if (childNode.Name == "PartCount")
                    {
                        _indexCount = Convert.ToInt32(childNode.Attributes["value"].Value.ToString());
                    }
                    else if (childNode.Name == "PartIndex")
                    {
                        _indexPart = Convert.ToInt32(childNode.Attributes["value"].Value.ToString());
                    }
                }

                //get response
                else if (_command == "FILESENDASK_RESPONSE" && childNode.Name == "Response")
                {
                    _response = childNode.Attributes["value"].Value.ToString();
                }
            }
        }

        /// <summary>
        /// Adds one Clients entry per child, reading fileName and clientName. A child that lacks
        /// either attribute throws inside the try, which ends the loop but keeps the entries
        /// already added.
        /// </summary>
        private void getClients(XmlNode root)
        {
            try
            {
                foreach (XmlNode clientsNode in root.ChildNodes)
                {
                    string fileName = clientsNode.Attributes["fileName"].Value.ToString();
                    string clientName = clientsNode.Attributes["clientName"].Value.ToString();

                    _parameters.Add(new DataBaseInfo(DataBaseInfo.Type.Clients, fileName, clientName));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds one Settings entry per child, with an empty client name. A child without fileName
        /// stops the loop; the entries added before it remain.
        /// </summary>
        private void getSettings(XmlNode root)
        {
            try
            {
                foreach (XmlNode settingsNode in root.ChildNodes)
                {
                    string fileName = settingsNode.Attributes["fileName"].Value.ToString();

                    _parameters.Add(new DataBaseInfo(DataBaseInfo.Type.Settings, fileName, ""));
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
