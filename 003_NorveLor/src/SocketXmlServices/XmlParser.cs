/*
 * Reads a frame into a command string and a dictionary of the other child elements, which is the
 * reverse of the layout XmlBuilder writes. Each constructor loads the XML and runs Parse once.
 * Parse takes the root's length attribute, then stores every child under its element name with its
 * value attribute.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace SocketXmlServices
{
    public class XmlParser
    {
        XmlDocument _document;
        Dictionary<string, string> _parameters;
        string _command;

        long _expectedLength;

        public XmlParser(string fileString)
        {
            _parameters = new Dictionary<string, string>();

            _document = new XmlDocument();
            _document.LoadXml(fileString);
            Parse();
        }

        public XmlParser(XmlDocument document)
        {
            _parameters = new Dictionary<string, string>();; 

            _document = document;
            Parse();
        }

        /// <summary>
        /// Position is reset to 0, so a stream that a writer has just filled is read from its start
        /// as UTF-8.
        /// </summary>
        public XmlParser(MemoryStream xmlStream)
        {
            _parameters = new Dictionary<string, string>();; 
            
            _document = new XmlDocument();           
            
            xmlStream.Position = 0;
            var xmlString = new StreamReader(xmlStream, Encoding.UTF8).ReadToEnd();

            _document.LoadXml(xmlString);
            Parse();
        }

        public Dictionary<string, string> Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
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

        private void Parse()
        {
            var root = _document.DocumentElement;
            _expectedLength = long.Parse(root.Attributes["length"].Value);
            foreach (XmlNode childNode in root.ChildNodes)
            {
                if (childNode.Name == "Command")
                {
                    _command = childNode.Attributes["value"].Value.ToString();
                }
                else
                {
                    // Dictionary.Add throws on a repeated element name, and a child without a
                    // value attribute throws on .Value. Either way, one bad child aborts the whole
                    // construction.
                    _parameters.Add(childNode.Name , childNode.Attributes["value"].Value.ToString());
                }
            }
        }
    }
}
