/*
 * Answers queries about meter models from one XML resource embedded in the assembly, turning
 * element names and "value" attributes into enum values, flags, serial and socket settings, and
 * memory configurations. Each constructor loads one fixed resource into _document, so a given
 * instance can answer only the queries whose nodes live in that resource. Most queries look up a
 * root child named after a MeterModel value, or the DefaultOR1Settings, DefaultSocketSettings or
 * MeterGroups elements, and read nested elements from there. Element names are turned back into
 * enums with Enum.Parse, so they must match enum member names exactly. Lookups that require a node
 * dereference it directly, so a missing node or attribute raises an exception rather than falling
 * back to a default unless a method checks for null.
 */
using NorveLor.CommunicationHandlers.Serial;
using NorveLor.CommunicationHandlers.Sockets;
using NorveLor.MeterDetection;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Xml;
using static NorveLor.Meters.Meter;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters
{
    class MetersXmlHandler
    {

        /// <summary>
        /// Holds the whole parsed resource loaded by the constructor; every query except
        /// GetHeaderName reads from its DocumentElement.
        /// </summary>
        private XmlDocument _document;
        /// <summary>
        /// Set only by the string constructor, so GetHeaderName needs an instance built that way;
        /// on other instances this stays null.
        /// </summary>
        private XmlNode _headerRoot;

        public MetersXmlHandler()
        {
            _document = new XmlDocument();
            Assembly _assembly = Assembly.GetExecutingAssembly();
            // The manifest resource name joins the default namespace, folder and file name;
            // renaming or moving the XML file changes it.
            Stream stream = _assembly.GetManifestResourceStream("NorveLor.Meters.Meters.xml");
            _document.Load(stream);
        }
        
        /// <summary>
        /// Metoda do obsługi pliku MetersLastSoftwareVersion
        /// </summary>
        /// <param name="LastSoftVersion"></param>
        public MetersXmlHandler(bool LastSoftVersion)
        {
            _document = new XmlDocument();
            Assembly _assembly = Assembly.GetExecutingAssembly();
            Stream stream = _assembly.GetManifestResourceStream("NorveLor.Meters.MetersLastSoftwareVersion.xml");

            _document.Load(stream);
        }

        /// <summary>
        /// Unlike the other constructors, this one also caches the root element in _headerRoot for
        /// GetHeaderName.
        /// </summary>
        public MetersXmlHandler(string headersName)
        {
            _document = new XmlDocument();
            Assembly _assembly = Assembly.GetExecutingAssembly();
            Stream stream = _assembly.GetManifestResourceStream("NorveLor.Meters.HeadersName.xml");

            _document.Load(stream);
            _headerRoot = _document.DocumentElement;
        }

        public string GetHeaderName(string idn)
        {
            // The idn argument is used as an XPath expression relative to the root, so a plain
            // element name selects the matching child.
            XmlNode headerNode = _headerRoot.SelectSingleNode(idn);
            if(headerNode != null)
            {
                return headerNode.Attributes["value"].Value;
            }
            // An unknown idn yields an empty string rather than null, so callers can show the
            // result directly.
            return "";
        }
        public bool CheckSoftwareVersion(MeterModel model, string SoftVersion)
        {
            // Reads softVersion/<model> from the loaded document; if either element is absent the
            // chained call throws a NullReferenceException.
            XmlNode xml = _document.DocumentElement.SelectSingleNode("softVersion").SelectSingleNode(model.ToString());
            string DecimalSeparator = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;

            if (SoftVersion != null)
            {
                // Both versions are parsed with the invariant culture, so "." is the decimal
                // separator whatever the user's locale is.
                bool resultForMeter = Single.TryParse(SoftVersion, NumberStyles.Any, CultureInfo.InvariantCulture, out Single resultForMeterSoftware);

                bool resultForDefaultMeter = Single.TryParse(xml.Attributes["value"].Value, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out Single resultForDefaultMeterSoftware);

                if (resultForMeter && resultForDefaultMeter)
                {
                    // Returns true only when the meter's version is strictly lower than the stored
                    // one, e.g. meter "1.5" against stored "2.0" gives true, while equal values or
                    // any value that fails to parse give false.
                    if (resultForMeterSoftware < resultForDefaultMeterSoftware)
                        return true;
                    else return false;

                }
                else return false;
            }
            else return false;
        }
        public bool CheckIsBarcode(MeterModel model, string SoftVersion)
        {
            // Only MPI530 can report barcode support; every other model returns false without
            // looking at the version.
            switch (model)
            {
                case MeterModel.MPI530:
                    // The literal "V1" is accepted as a special case before numeric parsing, since
                    // it would not parse as a number.
                    if (SoftVersion == "V1")
                        return true;
                    
                    else
                    {
                        string DecimalSeparator = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
                        bool resultForMeter = Single.TryParse(SoftVersion, NumberStyles.Any, CultureInfo.InvariantCulture, out Single resultForMeterSoftware);
                        // Numeric versions of 2 or more qualify, e.g. "2.1" gives true and "1.9"
                        // gives false; a non-numeric string such as "V2" fails parsing and gives
                        // false.
                        if (resultForMeter && resultForMeterSoftware >= 2)
                            return true;
                        else return false;
                    }

                default:
                    return false;
            }
            
        }



        public string GetNameMeter(MeterModel model)
        {
            // Reads the display name from meterName/<model>/@value and throws if the model has no
            // entry.
            return _document.DocumentElement.SelectSingleNode("meterName").SelectSingleNode(model.ToString()).Attributes["value"].Value;
        }

        /// <summary>
        /// Method to get list of interfaces available for given meter model
        /// </summary>
        /// <param name="model"></param>
        /// <returns>List of Interfaces for given model</returns>
        public List<InterfaceType> ListOfInterfacesForMeterModel(MeterModel model)
        {
            var list = new List<InterfaceType>();
            // Every child of <model>/Interfaces must be named after an InterfaceType member, or
            // Enum.Parse throws an ArgumentException.
            var interfaces = _document.DocumentElement.SelectSingleNode(model.ToString()).SelectSingleNode("Interfaces");
            foreach (XmlNode child in interfaces.ChildNodes)
            {
                InterfaceType internalInterface = (InterfaceType)Enum.Parse(typeof(InterfaceType), child.Name);
                list.Add(internalInterface);
            }
            return list;
        }

        /// <summary>
        /// Method to get list of models which support given interface
        /// </summary>
        /// <param name="interfaceType"></param>
        /// <returns>List of model which support given interface</returns>
        public List<MeterModel> ListOfMeterModelsForInterface(InterfaceType interfaceType)
        {
            var list = new List<MeterModel>();
            // Scans every root child in document order, and each one that has an Interfaces/<type>
            // element is parsed as a MeterModel name.
            foreach (XmlNode meter in _document.DocumentElement.ChildNodes)
            {
                var tempNode = meter.SelectSingleNode("Interfaces/" + interfaceType.ToString());
                if (tempNode != null)
                {
                    MeterModel tempModel = (MeterModel)Enum.Parse(typeof(MeterModel), meter.Name);
                    list.Add(tempModel);
                }

                
            }
            return list;
        }

        /// <summary>
        /// This method return list of all available model in XML file.
        /// </summary>
        /// <returns></returns>
        public List<MeterModel> ListOfAllMeterModel()
        {
            var list = new List<MeterModel>();
            foreach (XmlNode meter in _document.DocumentElement.ChildNodes)
            {
                // Skips the shared settings elements (names containing "Default") and the
                // MeterGroups element; every other root child must be a MeterModel name.
                if (!meter.Name.Contains("Default") && !meter.Name.Contains("MeterGroups"))
                {
                    MeterModel tempModel = (MeterModel)Enum.Parse(typeof(MeterModel), meter.Name);
                    list.Add(tempModel);
                }

            }
            return list;
        }

        /// <summary>
        /// This method allows you to get list of models that belongs to given meter group
        /// </summary>
        /// <param name="meterGroup"></param>
        /// <returns></returns>
        public List<MeterModel> ListOfMeterModelsForGroup(int meterGroup)
        {
            var list = new List<MeterModel>();
            var groupsNodes = _document.DocumentElement.SelectSingleNode("MeterGroups");

            foreach (XmlNode group in groupsNodes.ChildNodes)
            {
                // The id attribute is compared as text with the group number's decimal form, so
                // group 3 matches id="3" but not id="03".
                if (group.Attributes["id"].Value == meterGroup.ToString())
                {
                    foreach (XmlNode meter in group.ChildNodes)
                    {
                        MeterModel tempModel = (MeterModel)Enum.Parse(typeof(MeterModel), meter.Name);
                        list.Add(tempModel);
                    }
                    // Only the first group with a matching id is used; if none matches, the list
                    // comes back empty.
                    break;
                }
            }
            return list;


        }

        /// <summary>
        /// This method allows you to recognize Meter model based on Serial number.
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public MeterModel RetrieveMeterModel(string serialNumber)
        {
            // Models are checked in document order and the first SerialNumberRange that contains
            // the serial decides the result, so overlapping ranges resolve to the earlier model.
            foreach (XmlNode model in _document.DocumentElement.ChildNodes)
            {
                foreach (XmlNode child in model.ChildNodes)
                {
                    if (child.Name == "SerialNumberRange")
                    {
                        string id = child.Attributes["id"].Value;
                        string from = child.Attributes["from"].Value;
                        string to = child.Attributes["to"].Value;
                        SerialNumberRange tempRange = new SerialNumberRange(id, from, to);
                        if (tempRange.IsSerialInRange(serialNumber))
                        {
                            return (Meter.MeterModel)Enum.Parse(typeof(Meter.MeterModel), model.Name);
                        }
                    }
                }
            }
            // A serial that falls in no range on any model yields UNKNOWN instead of throwing.
            return Meter.MeterModel.UNKNOWN;
        }


        public SerialPortSettings RetrieveSerialPortSettings(MeterModel model)
        {
            // The model must have an Interfaces/SerialPort element; BaudRate, Parity, DataBits,
            // StopBits and NackByte are all required below, and only Handshake is optional.
            XmlNode modelRoot = _document.DocumentElement.SelectSingleNode(model.ToString() + "/Interfaces/SerialPort");
            SerialPortSettings settings = new SerialPortSettings();
            XmlNode child = modelRoot.SelectSingleNode("BaudRate");
            settings.BaudRate = Convert.ToInt32(child.Attributes["value"].Value);
            child = modelRoot.SelectSingleNode("Handshake");
            // A missing Handshake element and an unrecognised value both end up as Handshake.None.
            if (child != null)
            {
                switch (child.Attributes["value"].Value)
                {
                    case "XOnXOff":
                        settings.Handshake = System.IO.Ports.Handshake.XOnXOff;
                        break;
                    case "RequestToSend":
                        settings.Handshake = System.IO.Ports.Handshake.RequestToSend;
                        break;
                    case "RequestToSendXOnXOff":
                        settings.Handshake = System.IO.Ports.Handshake.RequestToSendXOnXOff;
                        break;
                    default:
                        settings.Handshake = System.IO.Ports.Handshake.None;
                        break;
                }
            }
            else
            {
                settings.Handshake = System.IO.Ports.Handshake.None;
            }
            child = modelRoot.SelectSingleNode("Parity");
            string temp = child.Attributes["value"].Value;
            // Only "Odd" and "Even" are mapped; any other text, including "Mark" or "Space",
            // becomes Parity.None.
            switch (temp)
            {
                case "Odd":
                    settings.Parity = System.IO.Ports.Parity.Odd;
                    break;
                case "Even":
                    settings.Parity = System.IO.Ports.Parity.Even;
                    break;
                default:
                    settings.Parity = System.IO.Ports.Parity.None;
                    break;
            }
            child = modelRoot.SelectSingleNode("DataBits");
            settings.DataBits = Convert.ToInt32(child.Attributes["value"].Value);
            child = modelRoot.SelectSingleNode("StopBits");
            temp = child.Attributes["value"].Value;
            // Any value other than the three listed, e.g. "One", falls through to StopBits.One.
            switch (temp)
            {
                case "Two":
                    settings.StopBits = System.IO.Ports.StopBits.Two;
                    break;
                case "OnePointFive":
                    settings.StopBits = System.IO.Ports.StopBits.OnePointFive;
                    break;
                case "None":
                    settings.StopBits = System.IO.Ports.StopBits.None;
                    break;
                default:
                    settings.StopBits = System.IO.Ports.StopBits.One;
                    break;
            }
            child = modelRoot.SelectSingleNode("NackByte");
            // Convert.ToInt32 parses the value as decimal text, so "21" becomes 21.
            settings.NackByte = Convert.ToInt32(child.Attributes["value"].Value);
            return settings;
        }

        public SerialPortSettings RetrieveOR1Settings()
        {
            // The OR1 settings do not depend on the model, and Handshake and NackByte are not set
            // here, so they keep whatever SerialPortSettings starts with.
            XmlNode modelRoot = _document.DocumentElement.SelectSingleNode("DefaultOR1Settings");
            SerialPortSettings settings = new SerialPortSettings();
            XmlNode child = modelRoot.SelectSingleNode("BaudRate");
            settings.BaudRate = Convert.ToInt32(child.Attributes["value"].Value);
            child = modelRoot.SelectSingleNode("Parity");
            string temp = child.Attributes["value"].Value;
            switch (temp)
            {
                case "Odd":
                    settings.Parity = System.IO.Ports.Parity.Odd;
                    break;
                case "Even":
                    settings.Parity = System.IO.Ports.Parity.Even;
                    break;
                default:
                    settings.Parity = System.IO.Ports.Parity.None;
                    break;
            }
            child = modelRoot.SelectSingleNode("DataBits");
            settings.DataBits = Convert.ToInt32(child.Attributes["value"].Value);
            child = modelRoot.SelectSingleNode("StopBits");
            temp = child.Attributes["value"].Value;
            switch (temp)
            {
                case "Two":
                    settings.StopBits = System.IO.Ports.StopBits.Two;
                    break;
                case "OnePointFive":
                    settings.StopBits = System.IO.Ports.StopBits.OnePointFive;
                    break;
                case "None":
                    settings.StopBits = System.IO.Ports.StopBits.None;
                    break;
                default:
                    settings.StopBits = System.IO.Ports.StopBits.One;
                    break;
            }
            return settings;
        }

        public SocketSettings RetrieverSocketSettings(MeterModel model)
        {
            XmlNode rootNode = _document.DocumentElement;
            XmlNode interfaceNode = rootNode.SelectSingleNode(model.ToString() + "/Interfaces/Socket");
            // The model-specific ports are used only when both the Socket element and its TcpPort
            // child exist; otherwise control falls through to DefaultSocketSettings.
            if (interfaceNode != null)
            {
                XmlNode child = interfaceNode.SelectSingleNode("TcpPort");
                if (child != null)
                {
                    var _settings = new SocketSettings();
                    _settings.TcpPort = Convert.ToInt32(child.Attributes["value"].Value);
                    // Once TcpPort is present, UdpPort is required too; it is read without a null
                    // check.
                    child = interfaceNode.SelectSingleNode("UdpPort");
                    _settings.UdpPort = Convert.ToInt32(child.Attributes["value"].Value);
                    return _settings;
                }
            }
            XmlNode defaultSettings = rootNode.SelectSingleNode("DefaultSocketSettings");
            SocketSettings settings = new SocketSettings();
            XmlNode _child = defaultSettings.SelectSingleNode("TcpPort");
            settings.TcpPort = Convert.ToInt32(_child.Attributes["value"].Value);
            _child = defaultSettings.SelectSingleNode("UdpPort");
            settings.UdpPort = Convert.ToInt32(_child.Attributes["value"].Value);
            return settings;
        }

        public SocketSettings RetrieverRemoteSocketSettings()
        {
            // Remote connections use the TcpPortRemote and UdpPortRemote entries of the shared
            // defaults, not the per-model ports.
            XmlNode modelRoot = _document.DocumentElement.SelectSingleNode("DefaultSocketSettings");
            SocketSettings settings = new SocketSettings();
            XmlNode child = modelRoot.SelectSingleNode("TcpPortRemote");
            settings.TcpPort = Convert.ToInt32(child.Attributes["value"].Value);
            child = modelRoot.SelectSingleNode("UdpPortRemote");
            settings.UdpPort = Convert.ToInt32(child.Attributes["value"].Value);
            return settings;
        }

        public List<MemoryType> ListOfMemoryStructures(MeterModel model)
        {
            XmlNode memoryNode = _document.DocumentElement.SelectSingleNode(model.ToString() + "/MemoryStructures");
            List<MemoryType> list = new List<MemoryType>(); 
            // Each child element name of <model>/MemoryStructures must be a MemoryType member,
            // e.g. BANKSANDCELLS, CELLS, LOGGER or SNAPSHOT, which the Initialize methods below
            // look up.
            foreach (XmlNode node in memoryNode.ChildNodes)
            {
                list.Add((MemoryType)Enum.Parse(typeof(MemoryType), node.Name));
            }
            return list;
        }

        public void InitializeBankAndCellsConfig(MeterModel model, BanksAndCellsConfig config)
        {
            XmlNode memoryNode = _document.DocumentElement.SelectSingleNode(model.ToString() + "/MemoryStructures/BANKSANDCELLS");
            // If the model has no BANKSANDCELLS node, the config object is left unchanged; if the
            // node exists, all four attributes are required.
            if (memoryNode != null)
            {
                config.UserStartIndex = Convert.ToInt32(memoryNode.Attributes["userStartIndex"].Value);
                config.ProtocolStartIndex = Convert.ToInt32(memoryNode.Attributes["protocolStartIndex"].Value);
                config.NumberOfBanks = Convert.ToInt32(memoryNode.Attributes["banks"].Value);
                config.NumberOfCellsInBank = Convert.ToInt32(memoryNode.Attributes["cells"].Value);
            }
        }

        public void InitializeCellsConfig(MeterModel model, CellsConfig config)
        {
            XmlNode memoryNode = _document.DocumentElement.SelectSingleNode(model.ToString() + "/MemoryStructures/CELLS");
            // Same rule as for banks: an absent CELLS node leaves config untouched, and a present
            // one must carry all three attributes.
            if (memoryNode != null)
            {
                config.UserStartIndex = Convert.ToInt32(memoryNode.Attributes["userStartIndex"].Value);
                config.ProtocolStartIndex = Convert.ToInt32(memoryNode.Attributes["protocolStartIndex"].Value);
                config.NumberOfCells = Convert.ToInt32(memoryNode.Attributes["cells"].Value);
            }
        }

        public void InitializeLoggerConfig(MeterModel model, LoggerConfig config)
        {
            XmlNode memoryNode = _document.DocumentElement.SelectSingleNode(model.ToString() + "/MemoryStructures/LOGGER");
            // The records attribute sets the logger's record limit; without a LOGGER node the
            // existing value stays.
            if (memoryNode != null)
            {
                config.MaxRecords = Convert.ToInt32(memoryNode.Attributes["records"].Value);
            }
        }

        public void InitializeSnapshotConfig(MeterModel model, SnapshotConfig config)
        {
            XmlNode memoryNode = _document.DocumentElement.SelectSingleNode(model.ToString() + "/MemoryStructures/SNAPSHOT");
            // The records attribute sets the snapshot record limit; without a SNAPSHOT node the
            // existing value stays.
            if (memoryNode != null)
            {
                config.MaxRecords = Convert.ToInt32(memoryNode.Attributes["records"].Value);
            }
        }
    }
}
