/*
 * Reads stored measurement memory from the BT-120 meter over a line-based ASCII protocol, sent
 * either over BLE or through the generic data manager. RetrieveStructureConfig asks for the list
 * of stored strings, and ReceiverConfigData turns the reply into a two-level tree. ReadStructure
 * then walks that tree node by node: getData sends one request per node, and ReceiverReadData
 * parses each CR LF-terminated reply, adds results (and, for strings, new round nodes), then calls
 * getData for the next index. The fields data, treeNode and treeIndex carry state between these
 * event-driven calls. Errors unsubscribe the handlers and stop communication.
 */
using NorveLor.CommunicationHandlers.BLE;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters
{
    class BT120 : Meter
    {
        public static ulong BluetoothAddress;

        private bool _isMarkedForAbort = false;

        public static readonly string SERWICE_INTRFACE = "0000ff00-0000-1000-8000-00805f9b34fb";
        public static readonly string WRITE_CHAR = "0000ff02-0000-1000-8000-00805f9b34fb";
        public static readonly string READ_CHAR = "0000ff01-0000-1000-8000-00805f9b34fb";


        /// <summary>
        /// Config being built by RetrieveStructureConfig; ReceiverConfigData fills its tree and
        /// passes it out in ConfigRetrievedEventArgs.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// Tree taken from the config passed to ReadStructure; results and round nodes are added to
        /// it in place, and it becomes the content of the read structure.
        /// </summary>
        private NodeTree treeNode;
        private MemoryStructure _currentStructure;
        /// <summary>
        /// Last reported percentage; a value is only reported again when it is higher, so the
        /// progress shown never goes down.
        /// </summary>
        private float progress;
        /// <summary>
        /// Index in treeNode.Results of the node whose reply is awaited; ReceiverReadData adds
        /// parsed results to this node.
        /// </summary>
        private int treeIndex;
        /// <summary>
        /// Receive buffer; chunks are appended until it ends with CR LF, and it is replaced with an
        /// empty list before each new request.
        /// </summary>
        private List<byte> data = new List<byte>();
        /// <summary>
        /// Holds the round nodes built from one ROUNDLIST reply until they are appended to
        /// treeNode.
        /// </summary>
        private NodeTree roundTree = new NodeTree();

        public BT120() : base()
        {
            _model = MeterModel.BT120;
        }

        /// <summary>
        /// Only tree configs are supported, and it throws while a read is in progress. It
        /// subscribes the config handlers, starts communication and, after a 200 ms pause, asks for
        /// the stored string list. The reply is handled in ReceiverConfigData, which raises the
        /// config-retrieved event.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryType structureType)
        {
            if (structureType != MemoryType.TREE)
            {
                throw new OperationIsNotSupportedException();
            }
            if (!_isOperationInProgress)
            {
                // A fresh buffer keeps bytes from an earlier exchange out of this reply.
                data = new List<byte>();
                InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                SearchObject.DataManager.CommunicationErrorOccured += this.OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived += this.ReceiverConfigData;
                _currentReadingConfig = new TreeConfig(MeterModel.BT120);
                SearchObject.DataManager.StartCommunication();
                Thread.Sleep(200);


                BT120CommandBuilder builder = new BT120CommandBuilder();
                sendMessege(builder.DataStringFrame());
            }
            else
            {
                throw new OperationIsNotSupportedException();
            }
        }

        /// <summary>
        /// Collects chunks until a full CR LF frame arrives, then builds the tree: node 1 is the
        /// customer root with a fixed name, and node 2+i is string i under it. The reply is split
        /// on commas. Field 1 is the string count, and each string takes 12 fields, with its index
        /// at 3+12i and its name at 4+12i; for i = 1 those are fields 15 and 16.
        /// </summary>
        private void ReceiverConfigData(Object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);
            if (isFrameFinished(data))
            {
                NodeTree tree = new NodeTree();
                Node topNode = new Node();
                topNode.ID = 1;
                topNode.IDparent = 0;
                topNode.Typ = TreeNodeType.Customer;
                topNode.Name = "Telbetor BT-120";
                tree.Results.Add(topNode);
                // Any parse or index error ends the loop, leaving the root and the strings added
                // so far; the config is delivered either way.
                try
                {
                    List<string> parsedRow = Encoding.ASCII.GetString(data.ToArray()).Split(new char[] { ',' }).ToList();
                    int strOdds = int.Parse(parsedRow[1].Replace("\"", string.Empty).Replace("^", string.Empty));
                    for (int i = 0; i < strOdds; i++)
                    {
                        Node branchNode = new Node();
                        branchNode.ID = 2 + i;
                        branchNode.IDparent = 1;
                        branchNode.Typ = TreeNodeType.Objects;
                        // Attention keeps the string index with quotes and STR removed; getData
                        // passes it to the VA, round and impedance requests, which parse it with
                        // int.Parse.
                        branchNode.Attention = parsedRow[3 + 12 * i].Replace("\"", string.Empty).Replace("STR", string.Empty);
                        branchNode.Name = parsedRow[4 + 12 * i].Replace("\"", string.Empty);
                        tree.Results.Add(branchNode);
                    }
                }
                catch (Exception) { }

                ((TreeConfig)_currentReadingConfig).Config = tree;

                // Handlers are removed before the event is raised, so later bytes are not treated
                // as config data.
                SearchObject.DataManager.CommunicationErrorOccured -= this.OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived -= this.ReceiverConfigData;
                ConfigRetrievedEventArgs parsedEventArgs = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, parsedEventArgs);
            }


        }

        /// <summary>
        /// Starts reading the tree in config by calling getData(0); everything after that runs from
        /// received-data events. It does nothing if an operation is already in progress. The
        /// config's tree is used directly and filled in place.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            if (!_isOperationInProgress)
            {
                _isOperationInProgress = true;
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived += ReceiverReadData;
                Thread.Sleep(200);
                SearchObject.DataManager.StartCommunication();
                data = new List<byte>();
                treeNode = ((TreeConfig)config).Config;
                _currentStructure = new TreeStructure(((TreeConfig)config));

                getData(0);

                return;
            }
        }

        /// <summary>
        /// Reports progress, then either finishes or sends the request for node index. Progress is
        /// index divided by the current node count, clamped to 100; for example, index 3 of 12
        /// nodes gives 25. ROUNDLIST replies append nodes, so the count can grow and the computed
        /// percentage can fall, but only increases are reported.
        /// </summary>
        private void getData(int index)
        {
            float localProgress = ((float)index / (float)treeNode.Results.Count) * 100;
            if ((int)localProgress > 100)
            {
                localProgress = 100;
            }
            if (progress < localProgress)
            {
                progress = localProgress;
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)progress));
            }

            treeIndex = index;

            // Past the last node: set header names from the XML handler for every result of every
            // value set, close a BLE link, store the tree in the structure, unsubscribe and raise
            // the finished event.
            if (index >= treeNode.Results.Count)
            {
                MetersXmlHandler xmlHandler = new MetersXmlHandler("header");
                for (int i = 0; i < treeNode.Results.Count; i++)
                {
                    for (int p = 0; p < treeNode.Results[i].Value.Count; p++) {
                        for (int k = 0; k < treeNode.Results[i].Value[p].Results.Count; k++)
                        {
                            treeNode.Results[i].Value[p].Results[k].Name = xmlHandler.GetHeaderName(treeNode.Results[i].Value[p].Results[k].Identificator.ToString());
                        }
                    }
                }

                if (ConnectedInterfaceType == InterfaceType.BLE)
                {
                    ((BLEManager)SearchObject.DataManager).closeConnection();
                }
                ((TreeStructure)_currentStructure).Structure = treeNode;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived -= ReceiverReadData;
                _isOperationInProgress = false;
                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                return;
            }

            BT120CommandBuilder BT120CommandBuilder = new BT120CommandBuilder();
            data = new List<byte>();
            // The request depends on the node kind. The customer root asks for meter impedance,
            // string nodes (parent 1) ask for string VA, and any other node is a round, which asks
            // for the impedance of its parent string by round number.
            if (treeNode.Results[index].Typ == TreeNodeType.Customer)
            {
                sendMessege(BT120CommandBuilder.DataMeterImpedanceFrame());
            }
            else if (treeNode.Results[index].IDparent == 1)
            {
                sendMessege(BT120CommandBuilder.DataVAFrame(treeNode.Results[index].Attention));
            }
            else
            {
                Node temp = treeNode.Results[index];
                // The round node's parent is found by ID to get the string index from its
                // Attention; the round number is the node name with R removed, so R3 gives 3.
                Node tempUpper = treeNode.Results.Find(x => x.ID == temp.IDparent);
                sendMessege(BT120CommandBuilder.DataImpedanceFrame(tempUpper.Attention, temp.Name.Replace("R", string.Empty)));
            }
        }

        /// <summary>
        /// Parses a full CR LF frame according to its reply tag. A meter impedance reply is
        /// followed by a meter VA request, and a string VA reply by a round list request on the
        /// same node. The other replies advance treeIndex and call getData, so each node takes one
        /// or two exchanges.
        /// </summary>
        private void ReceiverReadData(Object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);
            if (isFrameFinished(data))
            {
                BT120CommandBuilder BT120CommandBuilder = new BT120CommandBuilder();
                // Turns the escaped ohm and degree-Celsius sequences into symbols, changes OL to
                // ---, and strips backslashes; the u-sequences are replaced before the backslashes
                // are removed.
                string parse = Encoding.ASCII.GetString(data.ToArray()).Replace("u03a9", "Ω").Replace("u2103", "℃").Replace("OL", "---").Replace(@"\", string.Empty);
                // Every full reply is written to the error log together with the node index.
                Program_Log.LogError("Response: " + parse + " Index: " + treeIndex.ToString());
                string[] parsedRow = parse.Split(new char[] { ',' });
                if (parsedRow[0].Contains("RECMETOHM"))
                {
                    // Field 1 is the count; each record is 6 fields starting at field 2, so record
                    // 1 spans fields 8 to 13.
                    int imps = int.Parse(parsedRow[1].Replace("\"", string.Empty).Replace("^", string.Empty));
                    for (int i = 0; i < imps; i++) {
                        treeNode.Results[treeIndex].Value.Add(parseImpedance((parsedRow.ToList()).GetRange(2 + i * 6, 6), false));
                    }
                    data = new List<byte>();
                    sendMessege(BT120CommandBuilder.DataMeterVAFrame());
                }
                else if (parsedRow[0].Contains("RECMETVA"))
                {
                    int vas = int.Parse(parsedRow[1].Replace("\"", string.Empty).Replace("^", string.Empty));
                    for (int i = 0; i < vas; i++) {
                        treeNode.Results[treeIndex].Value.Add(parseVA((parsedRow.ToList()).GetRange(2 + i * 6, 6)));
                    }
                    // The buffer is not reset here; getData clears it when it sends the next
                    // request.
                    treeIndex++;
                    getData(treeIndex);
                }
                else if (parsedRow[0].Contains("RECSTRVA"))
                {
                    // String VA replies carry the count one field later, at field 2, with records
                    // starting at field 3.
                    int vas = int.Parse(parsedRow[2].Replace("\"", string.Empty).Replace("^", string.Empty));
                    for (int i = 0; i < vas; i++) {
                        treeNode.Results[treeIndex].Value.Add(parseVA((parsedRow.ToList()).GetRange(3 + i * 6, 6)));
                    }
                    data = new List<byte>();
                    // Still the same node: the round list request uses the string index kept in
                    // Attention, and its reply is handled by the ROUNDLIST branch.
                    sendMessege(BT120CommandBuilder.DataRoundFrame(treeNode.Results[treeIndex].Attention));
                }
                else if (parsedRow[0].Contains("RECSTROHM"))
                {
                    // Round impedance replies put the count at field 3, with records starting at
                    // field 4.
                    int imps = int.Parse(parsedRow[3].Replace("\"", string.Empty).Replace("^", string.Empty));
                    for (int i = 0; i < imps; i++) {
                        treeNode.Results[treeIndex].Value.Add(parseImpedance((parsedRow.ToList()).GetRange(4 + i * 6, 6), false));
                    }
                    treeIndex++;
                    getData(treeIndex);
                }
                else if (parsedRow[0].Contains("ROUNDLIST"))
                {
                    roundTree = new NodeTree();
                    int runds = int.Parse(parsedRow[2].Replace("\"", string.Empty).Replace("^", string.Empty));
                    for (int i = 0; i < runds; i++)
                    {
                        Node branchNode = new Node();
                        branchNode.ID = treeNode.Results.Count + 1;
                        // Each round node's parent is the string node being read, so getData later
                        // sends round impedance requests for it.
                        branchNode.IDparent = treeNode.Results[treeIndex].ID;
                        branchNode.Typ = TreeNodeType.Objects;
                        // Each 6-field record gives the round name from its second field and, with
                        // isRound, the impedance from its fourth; the record for i = 0 spans
                        // fields 3 to 8.
                        branchNode.Name = parsedRow[4 + 6 * i].Replace("\"", string.Empty);
                        branchNode.Value.Add(parseImpedance((parsedRow.ToList()).GetRange(3 + i * 6, 6), true));
                        roundTree.Results.Add(branchNode);
                    }
                    // Round nodes are appended at the end of the list, so their requests are sent
                    // after every string node already in it.
                    treeNode.Results.AddRange(roundTree.Results);
                    treeIndex++;
                    getData(treeIndex);
                }
            }
        }

        /// <summary>
        /// Over BLE the frame's raw bytes are written through BLEManager; other interfaces take the
        /// whole DataFrame.
        /// </summary>
        private void sendMessege(DataFrame frame) {
            if (ConnectedInterfaceType == InterfaceType.BLE)
            {
                ((BLEManager)SearchObject.DataManager).WriteData(frame.Data);
            }
            else
            {
                SearchObject.DataManager.Send(frame);
            }
        }

        /// <summary>
        /// Builds a six-entry result set from one 6-field record: an empty description, the
        /// impedance marker, then value, voltage, temperature and time. Round records take the
        /// value from field 3 and put --- for voltage and temperature; other records use fields 2,
        /// 3 and 4. Time comes from field 5 in both cases.
        /// </summary>
        private ResultSet parseImpedance(List<string> data, bool isRound)
        {
            ResultSet impedance_array = new ResultSet();
            Result impedance = new Result();

            impedance.Identificator = ResultIdentificator.DESCRIPTION;
            impedance.Value = "";
            impedance_array.Results.Add(impedance);

            impedance = new Result();
            impedance.Identificator = ResultIdentificator.IMPEDANCE;
            impedance.Value = ResultIdentificator.function.ToString();
            impedance_array.Results.Add(impedance);

            impedance = new Result();
            impedance.Identificator = ResultIdentificator.IMPEDANCE_IMPEDANCE;
            impedance.Value = isRound ? data[3].Replace("\"", string.Empty) : data[2].Replace("\"", string.Empty);
            impedance_array.Results.Add(impedance);

            impedance = new Result();
            impedance.Identificator = ResultIdentificator.IMPEDANCE_VOLTAGE;
            impedance.Value = isRound ? "---" : data[3].Replace("\"", string.Empty);
            impedance_array.Results.Add(impedance);

            impedance = new Result();
            impedance.Identificator = ResultIdentificator.IMPEDANCE_TEMPERATURE;
            impedance.Value = isRound ? "---" : data[4].Replace("\"", string.Empty);
            impedance_array.Results.Add(impedance);

            impedance = new Result();
            impedance.Identificator = ResultIdentificator.IMPEDANCE_TIME;
            impedance.Value = data[5].Replace("\"", string.Empty);
            impedance_array.Results.Add(impedance);

            return impedance_array;
        }

        /// <summary>
        /// Same layout for VA records: an empty description and the VA marker, then type, main
        /// value, sub value and time from fields 2 to 5; fields 0 and 1 are not read.
        /// </summary>
        private ResultSet parseVA(List<string> data)
        {
            ResultSet impedance_array = new ResultSet();
            Result impedance = new Result();
            impedance.Identificator = ResultIdentificator.DESCRIPTION;
            impedance.Value = "";
            impedance_array.Results.Add(impedance);

            impedance = new Result();
            impedance.Identificator = ResultIdentificator.VA;
            impedance.Value = ResultIdentificator.function.ToString();
            impedance_array.Results.Add(impedance);

            impedance = new Result();
            impedance.Identificator = ResultIdentificator.VA_TYPE;
            impedance.Value = data[2].Replace("\"", string.Empty);
            impedance_array.Results.Add(impedance);

            impedance = new Result();
            impedance.Identificator = ResultIdentificator.VA_MAINVALUE;
            impedance.Value = data[3].Replace("\"", string.Empty);
            impedance_array.Results.Add(impedance);

            impedance = new Result();
            impedance.Identificator = ResultIdentificator.VA_SUBVALUE;
            impedance.Value = data[4].Replace("\"", string.Empty);
            impedance_array.Results.Add(impedance);

            impedance = new Result();
            impedance.Identificator = ResultIdentificator.VA_TIME;
            impedance.Value = data[5].Replace("\"", string.Empty);
            impedance_array.Results.Add(impedance);

            return impedance_array;
        }


        #region Communication event handlers
        /// <summary>
        /// Any fetcher error is reported as a lost connection, or as an abort when one is marked.
        /// </summary>
        private void OnCommunicationErrorOccured(Object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// If an abort is marked, it clears the flag and runs again with Aborted. Otherwise it
        /// unsubscribes both the read and config handlers, stops communication, clears the
        /// in-progress flag and raises the error event.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }

            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= ReceiverReadData;
            SearchObject.DataManager.DataFrameReceived -= ReceiverConfigData;
            SearchObject.DataManager.StopCommunication();

            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));

            _isMarkedForAbort = false;
        }
        
        /// <summary>
        /// A frame is complete when the buffer ends with CR (0x0D) followed by LF (0x0A); a buffer
        /// shorter than 2 bytes is never complete.
        /// </summary>
        private bool isFrameFinished(List<byte> data)
        {
            if ((data.Count >= 2) && (data[data.Count - 1] == 0x0A) && (data[data.Count - 2] == 0x0D))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
