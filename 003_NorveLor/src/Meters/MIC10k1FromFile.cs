/*
 * Rebuilds a meter's customer and object tree, with its measurement results, from two disk images
 * and hands the result to subscribers through the StructFromFile event. Read mounts image B, finds
 * the tree-root page by scanning page headers, merges the root's entry lists and walks them into a
 * NodeTree. It then mounts image A and rebuilds the logger page chains from the .bagel file into
 * LoggerStruct. Last, each node holding measurement entries has its pages read from B in groups of
 * four and parsed against A. The walk-state fields are never reset, so a second Read on the same
 * instance starts from the previous walk's state.
 */
using System;
using System.Collections.Generic;
using NorveLor.CommunicationHandlers.SDS;
using NorveLor.Meters.MPI.MPI530;
using NorveLor.Structures;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    internal class MIC10k1FromFile
    {
        /// <summary>
        /// Image paths: B holds the tree and measurement pages, and A holds the .bagel file and is
        /// the image mounted while results are parsed.
        /// </summary>
        private string DiscA;
        private string DiscB;
        
        /// <summary>
        /// Single page reader shared by every step; every read passes the "A:/" path, whichever
        /// image is mounted.
        /// </summary>
        private SDSver2Raw raw;

        /// <summary>
        /// One list of page numbers per registration chain found in .bagel; filled by
        /// GetLoggerStructure and passed to the parser for every measurement group.
        /// </summary>
        private List<List<uint>> LoggerStruct = new List<List<uint>>();

        /// <summary>
        /// Page index returned by SearchTreeRoot; real pages are 0 to 255, and 500 means no root
        /// was found.
        /// </summary>
        private uint RootPageNR;

        private TreeRoot RootTree;

        private Node Node;

        /// <summary>
        /// Measurement entries seen since the last object or subobject node; the next such node
        /// takes them over and the list is cleared.
        /// </summary>
        private List<Enrty> Meas_Entry = new List<Enrty>();

        private NodeTree TreeNode;
        private MemoryStructure _currentStructure;
        private MemoryStructure.MemoryType structType;

        private Meter.MeterModel meterModel;

        /// <summary>
        /// Stack of IDs of nodes that have children; its top is the parent of the next object node.
        /// HasChild pushes and LastChild pops.
        /// </summary>
        private List<int> id_parent = new List<int>();
        /// <summary>
        /// ID of the most recent customer node; its MeasCount is filled from countMeas when the
        /// next customer starts or the walk ends.
        /// </summary>
        private int id_klient = 0;
        private int countMeas = 0;
        /// <summary>
        /// Counts every measurement entry met so far; subtracting it from the walk position gives
        /// node IDs that skip measurement entries, e.g. position 5 after 2 measurement entries
        /// gives ID 3.
        /// </summary>
        private int CountMeasAll = 0;

        /// <summary>
        /// Five customer fields (name, city, zip code, address, attention) copied from a customer
        /// page, e.g. the first is bytes 4 to 77 and the second starts at 78 and is 38 bytes long.
        /// </summary>
        private int[] ClientOffset = { 4, 78, 116, 131, 205 };
        private int[] ClientSize = { 74, 38, 15, 74, 74 };

        public MIC10k1FromFile(string discA, string discB, Meter.MeterModel model)
        {
            DiscA = discA;
            DiscB = discB;
            meterModel = model;
            this.raw = new SDSver2Raw();
        }

        /// <summary>
        /// True only for the MIC10k1 and MIC5050 models; passed straight to the parser.
        /// </summary>
        private bool SupportLength
        {
            get
            {
                if (meterModel == Meter.MeterModel.MIC10k1 || meterModel == Meter.MeterModel.MIC5050)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Order matters: the tree must be built while B is mounted, and LoggerStruct must be built
        /// from A before GetData runs, because the parser reads it. If B fails to mount, nothing
        /// happens and no event is raised.
        /// </summary>
        public void Read()
        {
            if (SDSver2.MountImage(DiscB, 'B'))
            {
                RootPageNR = SearchTreeRoot();
                // 500 is the not-found value from SearchTreeRoot, and that case throws.
                if (RootPageNR != 500)
                {
                    RootTree = GenerateTreeRoot(raw.ReadPage("A:/", RootPageNR));
                    TreeNode = GenerateConfig(RootTree);
                    // B is closed before A is mounted, so only one image is open at a time.
                    SDSver2.CloseDisc();

                    SDSver2.MountImage(DiscA, 'A');
                    GetLoggerStructure();
                    SDSver2.CloseDisc();


                    // Only nodes that took over measurement entries during the walk get parsed
                    // results.
                    for (int i = 0; i < TreeNode.Results.Count; i++)
                    {
                        if (TreeNode.Results[i].MeasEntry.Count != 0)
                        {
                            TreeNode.Results[i].Value.AddRange(GetData(TreeNode.Results[i]));
                        }
                    }

                    // The event is invoked without a null check, so a handler must be attached
                    // before Read is called.
                    this._currentStructure = new TreeStructure(new TreeConfig(this.meterModel));
                    ((TreeStructure)this._currentStructure).Structure = this.TreeNode;
                    StructFromFile(new StructureReadEventArgs(_currentStructure));
                }
                else { throw new Exception(); }
            }
        }

        public event StructureFrom StructFromFile;
        


//-----------------------------------Generate Tree-----------------------------------

        private uint SearchTreeRoot()
        {
            // Scans pages 0 to 255. A page with zero at offset 1052 is a root candidate, and its
            // counter at 920 should keep rising. The first drop returns the page before it, e.g.
            // counters 7, 8, 9, 3 on pages 0 to 3 give page 2.
            byte[] page = null;
            uint ref_count = 0;
            uint count = 0;
            for (uint i = 0; i < 256; i++)
            {
                page = raw.ReadPage("A:/", i);

                if (BitConverter.ToUInt16(page, 1052) == 0)
                {
                    count = BitConverter.ToUInt16(page, 920);
                    if (ref_count > count)
                    {
                        return i - 1;
                    }

                    // All 256 pages are candidates: page 255 wins only if its counter is higher
                    // than page 254's, otherwise 254 is returned.
                    if (i == 255)
                    {
                        if (ref_count < count)
                        {
                            return i;
                        }
                        else
                        {
                            return (i - 1);
                        }
                    }

                    ref_count = count;
                }

                else
                {
                    // A non-candidate page ends the scan: on page 0 it means no root (500),
                    // otherwise the last candidate page is returned.
                    if (i != 0)
                    {
                        Program_Log.LogError("Page root: error");
                        return i - 1;
                    }

                    return 500;
                }
            }

            return 500;
        }

        /// <summary>
        /// Only a 1056-byte page is decoded; any other length gives an empty TreeRoot. The header
        /// fields sit at 904 to 923, leaf slots at 924 to 987, refresh counters at 988 to 1051, and
        /// inline entries start at offset 0.
        /// </summary>
        private TreeRoot GenerateTreeRoot(byte[] data)
        {
            Program_Log.LogError("Config Tree: RootLenght = "+data.Length);
            if (data.Length == 1056)
            {
                TreeRoot tree;
                tree = new TreeRoot();

                tree.insetUsEntryIdx = BitConverter.ToUInt16(data, 904);
                tree.insetUsSize = BitConverter.ToUInt16(data, 906);
                tree.insetUsOverlap = BitConverter.ToUInt16(data, 908);
                tree.ReplaceUsEntryIdx = BitConverter.ToUInt16(data, 910);
                tree.ReplaceEntry = BitConverter.ToUInt16(data, 912);
                tree.usPageFree = BitConverter.ToUInt16(data, 914);
                tree.usPrevEpochPage = BitConverter.ToUInt16(data, 916);
                tree.usPadding = BitConverter.ToUInt16(data, 918);
                tree.uiEpoch = BitConverter.ToUInt32(data, 920);


                Program_Log.LogError("Config Tree: insetUsEntryIdx = " + tree.insetUsEntryIdx);
                Program_Log.LogError("Config Tree: insetUsSize = " + tree.insetUsSize);
                Program_Log.LogError("Config Tree: insetUsOverlap = " + tree.insetUsOverlap);

                Program_Log.LogError("Config Tree: ReplaceUsEntryIdx = " + tree.ReplaceUsEntryIdx);
                Program_Log.LogError("Config Tree: ReplaceEntry  = " + tree.ReplaceEntry);

                Program_Log.LogError("Config Tree: usPageFree = " + tree.usPageFree);
                Program_Log.LogError("Config Tree: usPrevEpochPage = " + tree.usPrevEpochPage);
                Program_Log.LogError("Config Tree: usPadding = " + tree.usPadding);
                Program_Log.LogError("Config Tree: uiEpoch = " + tree.uiEpoch);

                tree.tree_idx = new List<TreeidxLeaf>();
                // Sixteen 4-byte leaf slots, each a page number and an entry count; a non-zero
                // count makes that page be read as count 2-byte entries.
                for (int i = 924 ;i < 988;i = i+4)
                {
                    TreeidxLeaf treeIdx;
                    treeIdx = new TreeidxLeaf();

                    treeIdx.PageIdxLeaf = BitConverter.ToUInt16(data, i);
                    treeIdx.Count = BitConverter.ToUInt16(data, i+2);
                    Program_Log.LogError("Config Tree Root: Tree Leaf: Page Nr: "+treeIdx.PageIdxLeaf+", Count: " + treeIdx.Count);

                    if(treeIdx.Count != 0)
                    {
                        treeIdx.entry = new List<Enrty>();
                        byte[] rawData = raw.ReadPage("A:/", treeIdx.PageIdxLeaf);

                        for(int j = 0; j < (treeIdx.Count*2);j = j+2)
                        {
                            Enrty enrty;
                            enrty = new Enrty();

                            // Entry word layout: the low 13 bits are the page and bit 15 marks a
                            // measurement. For a measurement, a clear bit 13 or bit 14 marks the
                            // first or second half present; otherwise the bits are LastChild and
                            // HasChild. Example: 0xC005 gives page 5, measurement, FirstHalf true,
                            // SecondHalf false.
                            uint enrtyRaw = BitConverter.ToUInt16(rawData, j);
                            enrty.Page = enrtyRaw & (1<<13)-1;
                            enrty.isMeas = ((enrtyRaw >> 15) & 1) == 1;

                            if (enrty.isMeas)
                            {
                                enrty.FirstHalf = ((enrtyRaw >> 13) & 1) == 0;
                                enrty.SecondHalf = ((enrtyRaw >> 14) & 1) == 0;
                            }
                            else
                            {
                                enrty.LastChild = ((enrtyRaw >> 13) & 1) == 1;
                                enrty.HasChild = ((enrtyRaw >> 14) & 1) == 1;
                            }
                            treeIdx.entry.Add(enrty);
                        }
                    }
                    tree.tree_idx.Add(treeIdx);
                }

                tree.CountReflesh = new List<uint>();
                // Thirty-two 2-byte values.
                for (int i = 988; i < 1052; i = i + 2)
                {
                    tree.CountReflesh.Add(BitConverter.ToUInt16(data, i));
                }

                tree.entry = new List<Enrty>();
                // insetUsSize inline entries are decoded from the start of the root page with the
                // same bit layout as the leaf entries.
                for (int i = 0; i < (tree.insetUsSize * 2); i = i + 2)
                {
                    Enrty enrty;
                    enrty = new Enrty();

                    uint enrtyRaw = BitConverter.ToUInt16(data, i);
                    enrty.Page = enrtyRaw & (1 << 13) - 1;
                    enrty.isMeas = ((enrtyRaw >> 15) & 1) == 1;

                    if (enrty.isMeas)
                    {
                        enrty.FirstHalf = ((enrtyRaw >> 13) & 1) == 0;
                        enrty.SecondHalf = ((enrtyRaw >> 14) & 1) == 0;
                    }
                    else
                    {
                        enrty.LastChild = ((enrtyRaw >> 13) & 1) == 1;
                        enrty.HasChild = ((enrtyRaw >> 14) & 1) == 1;
                    }
                    tree.entry.Add(enrty);
                }
                tree.AllEntry = new List<Enrty>();

                // Leaf entries are joined in slot order, skipping empty slots.
                for (int i = 0; i < tree.tree_idx.Count;i++)
                {
                    if (tree.tree_idx[i].Count != 0)
                    {
                        tree.AllEntry.AddRange(tree.tree_idx[i].entry);
                    }
                }

                // With no leaf entries the inline entries form the whole list. Otherwise they are
                // inserted at insetUsEntryIdx, and insetUsOverlap entries right after them are
                // removed, e.g. 10 leaf entries, index 4, size 2, overlap 1 gives 11 entries with
                // one old entry replaced.
                if (tree.AllEntry.Count == 0)
                {
                    tree.AllEntry.AddRange(tree.entry);
                }
                else
                {
                    if(tree.insetUsSize != 0)
                        tree.AllEntry.InsertRange(Convert.ToInt32(tree.insetUsEntryIdx), tree.entry);

                    if (tree.insetUsOverlap != 0)
                        tree.AllEntry.RemoveRange(Convert.ToInt32(tree.insetUsEntryIdx + tree.insetUsSize), Convert.ToInt32(tree.insetUsOverlap));
                }

                // 65535 means no replacement; any other index has its entry overwritten by the
                // decoded ReplaceEntry word.
                if(tree.ReplaceUsEntryIdx != 65535)
                {
                    Enrty enrty;
                    enrty = new Enrty();

                    enrty.Page = tree.ReplaceEntry & ((1 << 13) - 1);
                    enrty.isMeas = ((tree.ReplaceEntry >> 15) & 1) == 1;

                    if (enrty.isMeas)
                    {
                        enrty.FirstHalf = ((tree.ReplaceEntry >> 13) & 1) == 0;
                        enrty.SecondHalf = ((tree.ReplaceEntry >> 14) & 1) == 0;
                    }
                    else
                    {
                        enrty.LastChild = ((tree.ReplaceEntry >> 13) & 1) == 1;
                        enrty.HasChild = ((tree.ReplaceEntry >> 14) & 1) == 1;
                    }

                    tree.AllEntry[(int)tree.ReplaceUsEntryIdx] = enrty;
                }

                Program_Log.LogError("Config Tree Root: entry Count: " + tree.entry.Count + ", AllEntrry Count" + tree.AllEntry.Count);
                return tree;
            }
            else
            {
                return new TreeRoot();
            }
            
        }

        /// <summary>
        /// Walks the merged entries from index 1, so entry 0 never becomes a node. A
        /// non-measurement entry's page gives the node kind from its first UInt16 and its RawPage
        /// from the next. Values 275, 74 and 38 make customer, object and subobject nodes, and any
        /// other value adds no node.
        /// </summary>
        private NodeTree GenerateConfig(TreeRoot data)
        {
            NodeTree tree = new NodeTree();
            byte[] RAW;

            for (int i = 1;i < data.AllEntry.Count; i++)
            {
                if(data.AllEntry[i].isMeas == false) 
                {
                    RAW = raw.ReadPage("A:/", data.AllEntry[i].Page);
                    Program_Log.LogError("Config Tree: Tree Page Lenght = " + RAW.Length);

                    StringConventer sc = new StringConventer();
                    uint unit_id = BitConverter.ToUInt16(RAW, 0);
                    uint RAWPage = BitConverter.ToUInt16(RAW, 2);
                    int count_klient = 0;


                    if (unit_id == 275)
                    {
                        count_klient++;
                        if (count_klient == 11)
                        {
                            Program_Log.LogError("Structure Error: Customer > 10");
                            break;
                        }

                        // Closes the previous customer: its MeasCount is countMeas divided by
                        // four, e.g. 8 halves give 2. countMeas is only reset when that customer
                        // is found in Results.
                        if (id_klient != 0 && countMeas != 0)
                        {
                            for(int o = 0; o < tree.Results.Count;o++)
                            {
                                if(tree.Results[o].ID == id_klient)
                                {
                                    tree.Results[o].MeasCount = countMeas / 4;
                                    countMeas = 0;
                                    break;
                                }
                            }
                        }


                        id_klient = i - CountMeasAll;
                        List<byte[]> list = new List<byte[]>();

                        for (int z = 0;z < ClientOffset.Length; z++)
                        {
                            byte[] ones = new byte[ClientSize[z]];
                            Array.Copy(RAW, ClientOffset[z], ones, 0, ClientSize[z]);
                            list.Add(ones);
                        }

                        Node = new Node();
                        Node.ID = i - CountMeasAll;
                        Node.IDparent = 0;
                        Node.RawPage = RAWPage;
                        Node.Typ = TreeNodeType.Customer;
                        Node.Name = new string(sc.GetChars(list[0]));
                        Node.City = new string(sc.GetChars(list[1])).ToString();
                        Node.ZipCode = new string(sc.GetChars(list[2])).ToString();
                        Node.Address = new string(sc.GetChars(list[3])).ToString();
                        Node.Attention = (new string(sc.GetChars(list[4])).ToString());

                        // Only a customer with children pushes its ID, and objects after it read
                        // that ID as their parent.
                        if (data.AllEntry[i].HasChild)
                        {
                            id_parent.Add(i - CountMeasAll);
                        }

                        Program_Log.LogError("Customer: " + Node.Name + "- Page: " + Node.RawPage + ", Has Child: " + data.AllEntry[i].HasChild + ", LastChild: " + data.AllEntry[i].LastChild);
                        tree.Results.Add(Node);
                    }


                    if (unit_id == 74)
                    {
                        byte[] objName = new byte[74];
                        Array.Copy(RAW, 4, objName, 0, 74);

                        Node = new Node();

                        // Measurement entries met since the last object node, which come before
                        // this node in the walk, are attached to this node.
                        if(Meas_Entry.Count != 0)
                        {
                            Node.MeasEntry = new List<Enrty>();
                            Node.MeasEntry.AddRange(Meas_Entry);
                            Meas_Entry.Clear();
                        }

                        Node.ID = i - CountMeasAll;
                        // Reads the top of the parent stack, so an object entry met while the
                        // stack is empty throws ArgumentOutOfRangeException.
                        Node.IDparent = id_parent[id_parent.Count-1];
                        Node.RawPage = RAWPage;
                        Node.Typ = TreeNodeType.Objects;
                        Node.Name = new string(sc.GetChars(objName));

                        // Pop comes before push, so a last child that has children replaces its
                        // parent's ID on the stack with its own.
                        if (data.AllEntry[i].LastChild)
                        {
                            id_parent.RemoveAt(id_parent.Count - 1);
                        }

                        if (data.AllEntry[i].HasChild)
                        {
                            id_parent.Add(i-CountMeasAll);
                        }
                        tree.Results.Add(Node);
                        Program_Log.LogError("OBJ: " + Node.Name + "- Page: " + Node.RawPage + ", Has Child: " + data.AllEntry[i].HasChild + ", LastChild: " + data.AllEntry[i].LastChild);
                    }


                    if (unit_id == 38)
                    {
                        byte[] objName = new byte[38];
                        Array.Copy(RAW, 4, objName, 0, 38);

                        Node = new Node();

                        if (Meas_Entry.Count != 0)
                        {
                            Node.MeasEntry = new List<Enrty>();
                            Node.MeasEntry.AddRange(Meas_Entry);
                            Meas_Entry.Clear();
                        }

                        Node.ID = i- CountMeasAll;
                        // Subobjects follow the same parent-stack rules as objects and are also
                        // typed Objects; only the name length of 38 bytes differs.
                        Node.IDparent = id_parent[id_parent.Count - 1];
                        Node.RawPage = RAWPage;
                        Node.Typ = TreeNodeType.Objects;
                        Node.Name = new string(sc.GetChars(objName));

                        if (data.AllEntry[i].LastChild)
                        {
                            id_parent.RemoveAt(id_parent.Count - 1);
                        }

                        if (data.AllEntry[i].HasChild)
                        {
                            id_parent.Add(i- CountMeasAll);
                        }

                        Program_Log.LogError("SUBOBJ: " + Node.Name + "- Page: " + Node.RawPage + ", Has Child: " + data.AllEntry[i].HasChild + ", LastChild: " + data.AllEntry[i].LastChild);
                        tree.Results.Add(Node);
                        
                    }
                    
                }
                else
                {

                    // An entry with both halves adds 2 to the per-customer half count and 1
                    // otherwise, while CountMeasAll always grows by one entry.
                    if (data.AllEntry[i].FirstHalf && data.AllEntry[i].SecondHalf)
                    {
                        Program_Log.LogError("Measi in Tree: 2");
                        countMeas = countMeas + 2;
                        CountMeasAll++;
                    }
                    else
                    {
                        Program_Log.LogError("Measi in Tree: 1");
                        countMeas++;
                        CountMeasAll++;
                    }


                    Meas_Entry.Add(data.AllEntry[i]);
                }
            }

            // Closes the last customer the same way, since no later customer entry triggers it.
            if (id_klient != 0 && countMeas != 0)
            {
                for(int o = 0; o < tree.Results.Count;o++)
                {
                    if(tree.Results[o].ID == id_klient)
                    {
                        tree.Results[o].MeasCount = countMeas / 4;
                        countMeas = 0;
                        break;
                    }
                }
            }

            return tree;
        }
//-----------------------------------Get Logger Structure-----------------------------------

        private void GetLoggerStructure()
        {
            // Expects a .bagel file of exactly 48056 bytes that starts with the bytes "REGA";
            // anything else leaves LoggerStruct empty. Records are 8 bytes each from offset 32,
            // indexed by page, so maxEntries is (48056 - 32) / 8 = 6003.
            SDSver2File sdsFile = new SDSver2File();
            string fileDir = "A0:/.bagel";
            byte[] rawBagel = sdsFile.ReadAllBytes(fileDir);

            if (rawBagel != null && rawBagel.Length == 48056)
            {
                if(rawBagel[0] ==(byte)'R' && rawBagel[1] == (byte)'E' && rawBagel[2] == (byte)'G' && rawBagel[3] == (byte)'A')
                {
                    List<BagelPage> listBagel = new List<BagelPage>();

                    BagelPage bagelPage;
                    bagelPage = new BagelPage();
                    bagelPage.RegistrationPrev = BitConverter.ToUInt16(rawBagel, 40);
                    bagelPage.RegistrationNext = BitConverter.ToUInt16(rawBagel, 42);
                    bagelPage.RecordPrev = BitConverter.ToUInt16(rawBagel, 44);
                    bagelPage.RecordNext = BitConverter.ToUInt16(rawBagel, 46);

                    bool exit = false;
                    int poss = 0;
                    int maxEntries = (rawBagel.Length - 32) / 8;
                    // The walk starts at the header's RecordNext and then follows the UInt16 at
                    // record offset 6 (stored as RecordPrev). It stops after adding the record
                    // that equals the header's RecordPrev, and it returns early, leaving
                    // LoggerStruct unchanged, when a record lies out of range or more records than
                    // maxEntries have been collected.
                    do
                    {
                        if(poss == 0)
                        {
                            poss = (int)bagelPage.RecordNext;
                        }
                        else
                        {
                            poss = BitConverter.ToUInt16(rawBagel, (32 + (poss * 8) + 6));
                        }

                        if (32 + (poss * 8) + 8 > rawBagel.Length || listBagel.Count >= maxEntries)
                        {
                            return;
                        }

                        BagelPage tmp;
                        tmp = new BagelPage();

                        tmp.Page = (uint)poss;
                        tmp.RegistrationPrev = BitConverter.ToUInt16(rawBagel, (32 + (poss * 8)));
                        tmp.RegistrationNext = BitConverter.ToUInt16(rawBagel, (32 + (poss * 8) + 2));
                        tmp.RecordNext = BitConverter.ToUInt16(rawBagel, (32 + (poss * 8) + 4));
                        tmp.RecordPrev = BitConverter.ToUInt16(rawBagel, (32 + (poss * 8) + 6));
                        listBagel.Add(tmp);
                        if (poss == bagelPage.RecordPrev)
                        {
                            exit = true;
                        }
                    }
                    while (exit == false);

                    // Records where each registration starts: 0 first, then ItemsCount steps along
                    // RegistrationNext from the header. The steps run only if the count at offset
                    // 30 equals the walked length, and they stop at a page that is not in the
                    // list.
                    List<int> indexes = new List<int>();
                    indexes.Add(0);
                    int ItemsCount = BitConverter.ToUInt16(rawBagel, 28);
                    if (BitConverter.ToUInt16(rawBagel, 30) == listBagel.Count)
                    {
                        uint tmp = bagelPage.RegistrationNext;
                        for (int i = 0; i < ItemsCount; i++)
                        {
                            int found = FindIndex(listBagel, tmp);
                            if (found < 0)
                            {
                                break;
                            }
                            indexes.Add(found);
                            tmp = listBagel[indexes[indexes.Count - 1]].RegistrationNext;
                        }
                    }

                    // Splits the walked list into one page list per registration, but only when
                    // every link was found. The first record of each segment is dropped except in
                    // the segment starting at 0, e.g. 10 records with indexes 0, 4, 7 give P0 to
                    // P3, then P5 and P6, then P8 and P9.
                    if (indexes.Count == (ItemsCount + 1))
                    {
                        for (int s = 0; s < indexes.Count; s++)
                        {
                            List<uint> PageNr = new List<uint>();
                            if (s == (indexes.Count - 1))
                            {
                                for (int j = 0; j < (listBagel.Count - indexes[s]); j++)
                                {
                                    if (j != 0)
                                    {
                                        PageNr.Add(listBagel[indexes[s] + j].Page);
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < (indexes[s + 1] - indexes[s]); j++)
                                {
                                    if (j != 0 || indexes[s] == 0)
                                    {
                                        PageNr.Add(listBagel[indexes[s] + j].Page);
                                    }
                                }
                            }

                            // Segments that end up empty are not added.
                            if (PageNr.Count != 0)
                            {
                                LoggerStruct.Add(PageNr);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear search by page number; returns -1 when no record has that page.
        /// </summary>
        private int FindIndex(List<BagelPage> bag, uint page)
        {
            for(int i = 0;i < bag.Count; i++)
            {
                if (bag[i].Page == page)
                {
                    return i;
                }
            }

            return -1;
        }

//-----------------------------------Get Data-----------------------------------

        private List<ResultSet> GetData(Node node)
        {
            // Each step reads entries i to i+3, so the loop needs a MeasEntry count that is a
            // multiple of four. One ResultSet is produced per group of four entries.
            List<ResultSet> resultList = new List<ResultSet>();
            List<byte[]> DataList;

            MIC10k1Parser parser = new MIC10k1Parser();

            for (int i = 0; i < node.MeasEntry.Count; i = i + 4)
            {
                // B is remounted for every group because the previous group, or Read itself, left
                // it closed.
                SDSver2.MountImage(DiscB, 'B');
                
                DataList = new List<byte[]>();
                DataList.Add(raw.ReadPage("A:/", node.MeasEntry[i].Page));
                DataList.Add(raw.ReadPage("A:/", node.MeasEntry[i + 1].Page));
                DataList.Add(raw.ReadPage("A:/", node.MeasEntry[i + 2].Page));
                DataList.Add(raw.ReadPage("A:/", node.MeasEntry[i + 3].Page));

                SDSver2.CloseDisc();

                // The parser runs with A mounted and uses LoggerStruct to find logger pages
                // through the shared reader.
                SDSver2.MountImage(DiscA, 'A');

                resultList.Add(parser.ParseData(DataList, "A:/", LoggerStruct, this.raw,this.SupportLength));

                SDSver2.CloseDisc();

            }

            return resultList;
        }

        /// <summary>
        /// Signature of the StructFromFile event, raised once per successful Read with the built
        /// structure.
        /// </summary>
        public delegate void StructureFrom(StructureReadEventArgs structure);
    }
}
