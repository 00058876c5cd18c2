/*
 * Serialises a command and a set of named string values into an XML frame and returns its UTF-8
 * bytes in a new MemoryStream. Callers set Command, Parameters and, for a file transfer, File,
 * then read Stream or StreamMMR. Each read builds a new document from the current state. The root
 * gets a length attribute that holds the frame's own byte count as 12 zero-padded digits. When a
 * file is attached, the root also gets a fileLength attribute, so a receiver can tell how many
 * bytes to expect.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace SocketXmlServices
{
    public class XmlBuilder
    {
        /// <summary>
        /// Only its Length is read here. When it is set, Stream uses a FileFrame root, and both
        /// getters add fileLength.
        /// </summary>
        FileStream _file;
        /// <summary>
        /// Each key becomes a child element name, so a key must be a valid XML name or
        /// CreateElement throws. The dictionary keeps names unique, which XmlParser's
        /// Dictionary.Add needs.
        /// </summary>
        Dictionary<string, string> _parameters;

        string _command;
        int _bufferSize = 1024;

        public XmlBuilder()
        {
            _parameters = new Dictionary<string, string>();
        }
        
        public int BufferSize
        {
            get { return _bufferSize; }
            set { _bufferSize = value; }
        }

        public FileStream File
        {
            get { return _file; }
            set { _file = value; }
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

        public MemoryStream Stream
        {
            get
            {
                XmlDocument document = new XmlDocument();
                XmlDeclaration declaration = document.CreateXmlDeclaration("1.0", "utf-8", null);

                XmlNode root;
                // The root is FileFrame when a file is attached and XmlFrame otherwise. Both roots
                // get the same children and attributes.
                if (_file != null)
                {
                    root = document.AppendChild(document.CreateElement("FileFrame"));
                }
                else
                {
                    root = document.AppendChild(document.CreateElement("XmlFrame"));
                }

                // The declaration is placed before the root, so it is part of InnerXml and is
                // counted in the length below.
                document.InsertBefore(declaration, document.DocumentElement);

                //add command
                XmlElement commandNode = (XmlElement)root.AppendChild(document.CreateElement("Command"));
                commandNode.SetAttribute("value", _command);

                //add other parameters
                foreach (KeyValuePair<string, string> keyValuePair in _parameters)
                {
                    XmlElement node = (XmlElement)root.AppendChild(document.CreateElement(keyValuePair.Key.ToString()));

                    // A null value is written as an empty value attribute, so every child has the
                    // value attribute that XmlParser reads with .Value.
                    if (keyValuePair.Value != null)
                    {
                        node.SetAttribute("value", keyValuePair.Value.ToString());
                    }
                    else
                    {
                        node.SetAttribute("value", "");
                    }
                }

                //helper attribute
                string value = "000000000000";
                ((XmlElement)root).SetAttribute("length", value);

                if (_file != null)
                {
                    //add file length
                    value = "000000000000" + _file.Length.ToString();
                    // Keeps the rightmost 12 characters, so a 2048-byte file gives 000000002048.
                    // fileLength is set before the frame is measured, so it is counted in length.
                    value = value.Substring(value.Length - 12, 12);
                    ((XmlElement)root).SetAttribute("fileLength", value);
                }

                // The frame is measured while a 12-character placeholder already sits in the root.
                // Replacing it with the real 12-digit count therefore leaves the byte count
                // unchanged, and the attribute describes the final frame. For example, 345 bytes
                // becomes 000000000345.
                value = Encoding.UTF8.GetBytes(document.InnerXml.ToString()).Length.ToString();
                value = "000000000000" + value;
                value = value.Substring(value.Length - 12, 12);

                //add length
                ((XmlElement)root).SetAttribute("length", value);

                // InnerXml is serialised again after the length update. The new value has the same
                // width as the placeholder, so the stream holds exactly the counted number of
                // bytes.
                return new MemoryStream(Encoding.UTF8.GetBytes(document.InnerXml.ToString()));
            }
        }
        /// <summary>
        /// Builds the same frame as Stream, except that the root is always XmlFrame, even when a
        /// file is attached. fileLength is still added in that case.
        /// </summary>
        public MemoryStream StreamMMR
        {
            get
            {
                XmlDocument document = new XmlDocument();
                XmlDeclaration declaration = document.CreateXmlDeclaration("1.0", "utf-8", null);

                XmlNode root = document.AppendChild(document.CreateElement("XmlFrame"));

                document.InsertBefore(declaration, document.DocumentElement);

                //add command
                XmlElement commandNode = (XmlElement)root.AppendChild(document.CreateElement("Command"));
                commandNode.SetAttribute("value", _command);

                //add other parameters
                foreach (KeyValuePair<string, string> keyValuePair in _parameters)
                {
                    XmlElement node = (XmlElement)root.AppendChild(document.CreateElement(keyValuePair.Key.ToString()));

                    if (keyValuePair.Value != null)
                    {
                        node.SetAttribute("value", keyValuePair.Value.ToString());
                    }
                    else
                    {
                        node.SetAttribute("value", "");
                    }
                }

                //helper attribute
                string value = "000000000000";
                ((XmlElement)root).SetAttribute("length", value);

                if (_file != null)
                {
                    //add file length
                    value = "000000000000" + _file.Length.ToString();
                    value = value.Substring(value.Length - 12, 12);
                    ((XmlElement)root).SetAttribute("fileLength", value);
                }

                value = Encoding.UTF8.GetBytes(document.InnerXml.ToString()).Length.ToString();
                value = "000000000000" + value;
                value = value.Substring(value.Length - 12, 12);

                //add length
                ((XmlElement)root).SetAttribute("length", value);

                return new MemoryStream(Encoding.UTF8.GetBytes(document.InnerXml.ToString()));
            }
        }
    }
}
