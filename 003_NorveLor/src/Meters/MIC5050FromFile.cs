/*
 * Rebuilds a meter's measurement tree from its raw disc pages and delivers it as a TreeStructure
 * through the StructFromFile event. Read drives the whole path. SearchTreeRoot picks the root page
 * with the highest epoch, and GenerateTreeRoot decodes that page and its leaf pages into one
 * ordered entry list. GenerateConfig walks that list into customer and object nodes,
 * GetLoggerStructure groups logger pages from the .bagel file, and GetData parses each node's
 * measurement pages in groups of four. All pages go through the shared raw reader while one image
 * at a time is mounted: DiscB for tree and measurement pages, DiscA for measurement data, so the
 * mount order matters.
 */
using NorveLor.CommunicationHandlers.SDS;
using NorveLor.Meters.MIC.MIC10k1;
using NorveLor.Meters.MPI.MPI530;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NorveLor.Meters
{
    class MIC5050FromFile
    {
        public delegate void StructureFrom(StructureReadEventArgs structure);
        /// <summary>
        /// Raised once, at the end of a successful Read, with the finished TreeStructure. A handler
        /// must be attached before Read, because the event is invoked directly.
        /// </summary>
        public event StructureFrom StructFromFile;

        /// <summary>
        /// DiscB is mounted for tree and measurement pages and DiscA for measurement data and the
        /// .bagel file. Both stay null when the Bluetooth constructor is used.
        /// </summary>
        string DiscA;
        string DiscB;
        /// <summary>
        /// Page reader shared by every method in this class. Every ReadPage call here passes "A:/",
        /// whichever image is mounted at the time.
        /// </summary>
        SDSRaw raw;
        uint RootPageNR;
        TreeRoot RootTree;
        Node Node;
        NodeTree TreeNode;
        MemoryStructure _currentStructure;
        MemoryStructure.MemoryType structType;

        Meter.MeterModel meterModel;

        /// <summary>
        /// Filled by GetLoggerStructure with one list of page numbers per registration found in the
        /// .bagel file, and passed to the parser for every measurement group.
        /// </summary>
        List<List<uint>> LoggerStruct = new List<List<uint>>();

        /// <summary>
        /// Walk state for GenerateConfig. Meas_Entry queues measurement entries until the next
        /// object node takes them, and id_parent is a stack of IDs of nodes whose entry has
        /// HasChild set. id_klient is the current customer's ID, countMeas counts measurement
        /// halves for that customer, and CountMeasAll counts every measurement entry seen so far.
        /// </summary>
        List<Enrty> Meas_Entry = new List<Enrty>(); // global - tm storage
        List<int> id_parent = new List<int>();
        int id_klient;
        int countMeas;
        int CountMeasAll;

        //size of client (first ->Name)
        private int[] ClientOffset = new int[]{
                0x04,                       // Client Name
                0x4E,                       // Client op
                0x74,                       // Client City
                0x83,                       // Client Street
                0xCD                        // Client Attention
            };
        //size of client (first ->Name)
        private int[] ClientSize = new int[]{
                0x4A,                       // Client Name
                0x26,                       // Client op
                0x0F,                       // Client City
                0x4A,                       // Client Street
                0x4A                        // Client Attention
            };

        /// <summary>
        /// Keeps both image paths for Read, which mounts them one at a time while pages are read
        /// through a new SDSRaw.
        /// </summary>
        public MIC5050FromFile(string discA, string discB, Meter.MeterModel model)
        {
            DiscA = discA;
            DiscB = discB;
            meterModel = model;

            raw = new SDSRaw();
        }

        /// <summary>
        /// Reads the meter's own discs over its Bluetooth link (BluetoothRaw): no image is mounted.
        /// </summary>
        public MIC5050FromFile(BluetoothRaw discRaw, Meter.MeterModel model)
        {
            // With a BluetoothRaw reader, Read skips mounting DiscB and goes straight to the root
            // search.
            raw = discRaw;
            meterModel = model;
        }

        /// <summary>
        /// Runs the rebuild in a fixed order. Root search and tree decoding use the B image, the
        /// logger structure uses the A image, and GetData then mounts images per group itself. If
        /// mounting DiscB fails, the method returns without raising the event; if no root page is
        /// usable, it throws.
        /// </summary>
        public void Read()
        {
            if (raw is BluetoothRaw || SDS.MountImage(DiscB))
            {
                RootPageNR = SearchTreeRoot();
                // 500 is SearchTreeRoot's marker that page 0 already failed its check, so there is
                // no root to decode.
                if (RootPageNR != 500)
                {
                    RootTree = GenerateTreeRoot(raw.ReadPage("A:/", RootPageNR));
                    TreeNode = GenerateConfig(RootTree);

                    // All tree pages are read by this point, so the B image is released before the
                    // A image is mounted.
                    SDS.CloseDisc();

                    SDS.MountImage(DiscA); // mounting I drive for measurement data

                    GetLoggerStructure();

                    SDS.CloseDisc();

                    // Each node's parsed result sets are appended to its Value list in tree order.
                    // Nodes whose MeasEntry list is empty are skipped.
                    for (int i = 0; i < TreeNode.Results.Count; i++)
                    {
                        if (TreeNode.Results[i].MeasEntry.Count != 0)
                            TreeNode.Results[i].Value.AddRange(GetData(TreeNode.Results[i]));
                    }


                    // The node list is wrapped in a TreeStructure configured for the model given
                    // to the constructor, then handed to the event.
                    _currentStructure = new TreeStructure(new TreeConfig(meterModel));
                    ((TreeStructure)_currentStructure).Structure = TreeNode;
                    StructFromFile.Invoke(new StructureReadEventArgs(_currentStructure));



                }
                else
                    throw new Exception();
            }
        }

        /// <summary>
        /// Suche der aktuellsten RootTree
        /// </summary>
        /// <returns>Page Nr. (0-255) and indikator of the read problem (500)</returns>
        private uint SearchTreeRoot() // найти актуальную корневую таблицу структур
        {
            byte[] pageRoot = null;

            uint old = 0;
            uint ep = 0;

            // Scans pages 0 to 255 while each passes the check at 0x41C, and returns the page just
            // before the epoch at 0x398 first drops; equal epochs keep the scan going. Example:
            // epochs 5, 6, 7, 3 on pages 0 to 3 return page 2. An invalid page 0 returns 500, and
            // an invalid later page returns the page before it.
            for (uint i = 0; i < 256; i++)
            {
                pageRoot = raw.ReadPage("A:/", i); // считывает страницу

                // A page counts as a root page only while its 16-bit word at 0x41C is zero.
                if (BitConverter.ToUInt16(pageRoot, 0x41C) == 0) // проверяет
                {
                    ep = BitConverter.ToUInt16(pageRoot, 0x398); // читает эпоху 
                    // old starts at 0, so page 0 can never trigger the drop test.
                    if (old > ep) // принимает максимальную эпоху
                        return i - 1;
                    // When all 256 pages pass, page 255 wins only if its epoch is strictly higher
                    // than page 254's; a tie returns 254.
                    if (i == 255) // последняя страница
                    {
                        if (old < ep)
                            return i;
                        else
                            return i - 1;
                    }
                    else
                        old = ep;
                    
                }
                else
                {
                    if (i != 0)
                    {
                        Program_Log.LogError("Page root: error");
                        return i - 1;
                    }
                    else
                        return 500;

                }
            }
            return 500;
        }

        /// <summary>
        /// Decodes a root page into a TreeRoot. Any page that is not exactly 0x420 bytes long
        /// yields a fresh, empty TreeRoot.
        /// </summary>
        private TreeRoot GenerateTreeRoot(byte[] data)
        {
            Program_Log.LogError("Config Tree: RootLenght = " + data.Length);

            if (data.Length == 0x420)
            {
                TreeRoot rootTree = new TreeRoot();
                // Header words sit between 0x388 and 0x39B: insert index, insert size, overlap,
                // replace index, replace entry, free page, previous-epoch page and padding,
                // followed by a 32-bit epoch.
                rootTree.insetUsEntryIdx = (BitConverter.ToUInt16(data, 0x388));
                rootTree.insetUsSize = (BitConverter.ToUInt16(data, 0x38A));
                rootTree.insetUsOverlap = (BitConverter.ToUInt16(data, 0x38C));
                rootTree.ReplaceUsEntryIdx = (BitConverter.ToUInt16(data, 0x38E));
                rootTree.ReplaceEntry = (BitConverter.ToUInt16(data, 0x390));
                rootTree.usPageFree = (BitConverter.ToUInt16(data, 0x392));
                rootTree.usPrevEpochPage = (BitConverter.ToUInt16(data, 0x394));
                rootTree.usPadding = (BitConverter.ToUInt16(data, 0x396));
                rootTree.uiEpoch = (BitConverter.ToUInt32(data, 0x398));

                Program_Log.LogError("Config Tree: insetUsEntryIdx = " + rootTree.insetUsEntryIdx);
                Program_Log.LogError("Config Tree: insetUsSize = " + rootTree.insetUsSize);
                Program_Log.LogError("Config Tree: insetUsOverlap = " + rootTree.insetUsOverlap);
                Program_Log.LogError("Config Tree: ReplaceUsEntryIdx = " + rootTree.ReplaceUsEntryIdx);
                Program_Log.LogError("Config Tree: ReplaceEntry  = " + rootTree.ReplaceEntry);
                Program_Log.LogError("Config Tree: usPageFree = " + rootTree.usPageFree);
                Program_Log.LogError("Config Tree: usPrevEpochPage = " + rootTree.usPrevEpochPage);
                Program_Log.LogError("Config Tree: usPadding = " + rootTree.usPadding);
                Program_Log.LogError("Config Tree: uiEpoch = " + rootTree.uiEpoch);

                rootTree.tree_idx = new List<TreeidxLeaf>();
                // Sixteen 4-byte leaf descriptors fill 0x39C to 0x3DB, each a page number followed
                // by an entry count. A leaf with a nonzero count has its page read and its first
                // Count words decoded. The j + 2 bound stops a count that is larger than the page.
                for (int i = 0x39C; i < 0x3DC; i += 4)
                {
                    TreeidxLeaf tree_idx = new TreeidxLeaf();
                    tree_idx.PageIdxLeaf = (BitConverter.ToUInt16(data, i));
                    tree_idx.Count = (BitConverter.ToUInt16(data, i + 2));
                    Program_Log.LogError("Config Tree Root: Tree Leaf: Page Nr: " + tree_idx.PageIdxLeaf + ", Count: " + tree_idx.Count);
                    if (tree_idx.Count != 0)
                    {
                        tree_idx.entry = new List<Enrty>();

                        byte[] buffer = raw.ReadPage("A:/", tree_idx.PageIdxLeaf);

                        for (int j = 0; j < tree_idx.Count * 2 && j + 2 <= buffer.Length; j += 2)
                        {
                            Enrty enrty = new Enrty();

                            // Each 16-bit entry holds the page in its low 13 bits and a
                            // measurement flag in bit 15. For a measurement, a clear bit 13 or bit
                            // 14 marks the first or second half as present; for a tree node, set
                            // bits 13 and 14 mean LastChild and HasChild. Example: 0x8005 is page
                            // 5, a measurement with both halves; 0x6003 is page 3, a tree node
                            // with both flags.
                            uint FactorToConvert = BitConverter.ToUInt16(buffer, j);
                            enrty.Page = FactorToConvert & 0x1FFF;
                            enrty.isMeas = ((FactorToConvert >> 15) & 0x01) == 1;
                            if (enrty.isMeas)
                            {
                                enrty.FirstHalf = ((FactorToConvert >> 13) & 0x01) == 0;
                                enrty.SecondHalf = ((FactorToConvert >> 14) & 0x01) == 0;
                            }
                            else
                            {
                                enrty.LastChild = ((FactorToConvert >> 13) & 0x01) == 1;
                                enrty.HasChild = ((FactorToConvert >> 14) & 0x01) == 1;
                            }

                            tree_idx.entry.Add(enrty);

                        }
                    }

                    rootTree.tree_idx.Add(tree_idx);
                }

                rootTree.CountReflesh = new List<uint>();
                // Thirty-two 16-bit counters fill 0x3DC to 0x41B, ending just before the word
                // SearchTreeRoot checks at 0x41C.
                for (int i = 0x3DC; i < 0x41C; i += 2)
                {
                    rootTree.CountReflesh.Add(BitConverter.ToUInt16(data, i));
                }

                rootTree.entry = new List<Enrty>();
                // The root page itself begins with insetUsSize inline entries at offset 0, decoded
                // with the same bit layout.
                for (int i = 0; i < rootTree.insetUsSize * 2 && i + 2 <= data.Length; i += 2)
                {
                    Enrty enrty = new Enrty();
                    uint FactorToConvert = BitConverter.ToUInt16(data, i);
                    enrty.Page = FactorToConvert & 0x1FFF;
                    enrty.isMeas = ((FactorToConvert >> 15) & 0x01) == 1;
                    if (enrty.isMeas)
                    {
                        enrty.FirstHalf = ((FactorToConvert >> 13) & 0x01) == 0;
                        enrty.SecondHalf = ((FactorToConvert >> 14) & 0x01) == 0;
                    }
                    else
                    {
                        enrty.LastChild = ((FactorToConvert >> 13) & 0x01) == 1;
                        enrty.HasChild = ((FactorToConvert >> 14) & 0x01) == 1;
                    }
                    rootTree.entry.Add(enrty);
                }

                rootTree.AllEntry = new List<Enrty>();

                // Leaf entries are joined in descriptor order into one list; a leaf with a zero
                // count adds nothing.
                for (int i = 0; i < rootTree.tree_idx.Count; i++)
                {
                    if (rootTree.tree_idx[i].Count != 0)
                        rootTree.AllEntry.AddRange(rootTree.tree_idx[i].entry);
                }
                // With no leaf entries, the inline entries form the whole list. Otherwise they are
                // inserted at insetUsEntryIdx, and the insetUsOverlap entries after them are
                // removed, so they overwrite that many leaf entries. Example: 10 leaf entries with
                // index 4, size 2 and overlap 2 become 12, then removal at index 6 leaves 10 with
                // positions 4 and 5 replaced. Each step is skipped when its index or range falls
                // outside the list.
                if (rootTree.AllEntry.Count == 0)
                    rootTree.AllEntry.AddRange(rootTree.entry);
                else
                {
                    bool insertIdxValid = Convert.ToInt64(rootTree.insetUsEntryIdx) <= rootTree.AllEntry.Count;

                    if (rootTree.insetUsSize != 0 && insertIdxValid)
                        rootTree.AllEntry.InsertRange(Convert.ToInt32(rootTree.insetUsEntryIdx), rootTree.entry);

                    if (rootTree.insetUsOverlap != 0 && insertIdxValid
                        && Convert.ToInt64(rootTree.insetUsEntryIdx) + rootTree.entry.Count + Convert.ToInt64(rootTree.insetUsOverlap) <= rootTree.AllEntry.Count)
                        rootTree.AllEntry.RemoveRange(Convert.ToInt32(rootTree.insetUsEntryIdx) + rootTree.entry.Count, Convert.ToInt32(rootTree.insetUsOverlap));
                }

                // 0xFFFF means no replacement. Otherwise the packed ReplaceEntry overwrites one
                // in-range position, decoded like the entries above.
                if (rootTree.ReplaceUsEntryIdx != 0xFFFF && Convert.ToInt64(rootTree.ReplaceUsEntryIdx) < rootTree.AllEntry.Count)
                {
                    Enrty enrty = new Enrty();

                    enrty.Page = rootTree.ReplaceEntry & 0x1FFF;
                    enrty.isMeas = ((rootTree.ReplaceEntry >> 15) & 0x01) == 1;
                    if (enrty.isMeas)
                    {
                        enrty.FirstHalf = ((rootTree.ReplaceEntry >> 13) & 0x01) == 0;
                        enrty.SecondHalf = ((rootTree.ReplaceEntry >> 14) & 0x01) == 0;
                    }
                    else
                    {
                        enrty.LastChild = ((rootTree.ReplaceEntry >> 13) & 0x01) == 1;
                        enrty.HasChild = ((rootTree.ReplaceEntry >> 14) & 0x01) == 1;
                    }

                    rootTree.AllEntry[(int)rootTree.ReplaceUsEntryIdx] = enrty;
                }
                Program_Log.LogError("Config Tree Root: entry Count: " + rootTree.entry.Count + ", AllEntrry Count" + rootTree.AllEntry.Count);

                return rootTree;
            }
            else
                return new TreeRoot();
        }

        /// <summary>
        /// Turns the ordered entry list into a flat list of nodes linked by IDparent, starting at
        /// entry 1, so entry 0 never becomes a node. Each tree entry reads its page, whose first
        /// word selects the node kind and whose second word is kept as RawPage. Measurement entries
        /// are only queued and counted.
        /// </summary>
        private NodeTree GenerateConfig(TreeRoot data)
        {
            NodeTree InstrumentTree = new NodeTree();

            for (int i = 1; i < data.AllEntry.Count; i++)
            {
                if (!data.AllEntry[i].isMeas)
                {
                    byte[] buffer = raw.ReadPage("A:/", data.AllEntry[i].Page);

                    Program_Log.LogError("Config Tree: Tree Page Lenght = " + buffer.Length);

                    StringConventer stringConventer = new StringConventer();
                    // A first word matching none of the three cases produces no node, but the
                    // entry still advances the ID numbering, because IDs come from the entry
                    // position.
                    uint id = BitConverter.ToUInt16(buffer, 0);
                    uint Page = BitConverter.ToUInt16(buffer, 2);
                    int objCountID = 0;

                    switch (id)
                    {
                        //Customer
                        case 275:
                            objCountID++;
                            if (objCountID == 11)
                            {
                                Program_Log.LogError("Structure Error: Customer > 10");
                                break;
                            }

                            // Before a new customer starts, the previous customer's total is
                            // stored as countMeas / 4 and the counter is reset. For example, 6
                            // entries with both halves and 2 with one half give 14 halves and a
                            // MeasCount of 3.
                            if (id_klient != 0 && countMeas != 0)
                            {
                                for (int d = 0; d < InstrumentTree.Results.Count; d++)
                                {
                                    if (InstrumentTree.Results[d].ID == id_klient)
                                    {
                                        InstrumentTree.Results[d].MeasCount = countMeas/4;
                                        countMeas = 0;
                                        break;
                                    }
                                }
                            }
                            // IDs are the entry position minus the measurement entries seen so
                            // far, so they number only tree nodes. Example: a customer at 1, an
                            // object at 2, measurements at 3 and 4, and an object at 5 get IDs 1,
                            // 2 and 3.
                            id_klient = i - CountMeasAll;

                            List<byte[]> clientName = new List<byte[]>();
                            // The five customer text fields lie back to back from 0x04: each
                            // offset plus its size gives the next offset, and the last field ends
                            // at 0x117.
                            for (int j = 0; j < ClientOffset.Length; j++)
                            {
                                byte[] tmp = new byte[ClientSize[j]];
                                Array.Copy(buffer, ClientOffset[j], tmp, 0, ClientSize[j]);
                                clientName.Add(tmp);
                            }
                            Node = new Node();
                            Node.ID = i - CountMeasAll;
                            Node.IDparent = 0;
                            Node.RawPage = Page;
                            Node.Typ = TreeNodeType.Customer;
                            Node.Name = new string(stringConventer.GetChars(clientName[0]));
                            Node.City = new string(stringConventer.GetChars(clientName[1])).ToString();
                            Node.ZipCode = new string(stringConventer.GetChars(clientName[2])).ToString();
                            Node.Address = new string(stringConventer.GetChars(clientName[3])).ToString();
                            Node.Attention = new string(stringConventer.GetChars(clientName[4])).ToString();

                            // A customer with children is pushed as the parent for the object
                            // nodes that follow; customers themselves always get parent 0.
                            if (data.AllEntry[i].HasChild)
                                id_parent.Add(i - CountMeasAll);

                            Program_Log.LogError("Customer: " + Node.Name + "- Page: " + Node.RawPage + ", Has Child: " + data.AllEntry[i].HasChild + ", LastChild: " + data.AllEntry[i].LastChild);

                            InstrumentTree.Results.Add(Node);

                            break;

                        // OBJ
                        case 74:
                            byte[] obj = new byte[74];
                            Array.Copy(buffer, 4, obj, 0, 74);

                            Node = new Node();

                            // Measurement entries queued since the previous object node are handed
                            // to this node and the queue is emptied. Each measurement therefore
                            // belongs to the object node that follows it.
                            if (Meas_Entry.Count != 0)
                            {
                                Node.MeasEntry = new List<Enrty>();
                                Node.MeasEntry.AddRange(Meas_Entry);
                                Meas_Entry.Clear();
                            }

                            Node.ID = i - CountMeasAll;
                            // The parent is the top of id_parent, so an object must come after an
                            // entry with HasChild; otherwise the empty list throws here.
                            Node.IDparent = id_parent[id_parent.Count - 1];
                            Node.RawPage = Page;
                            Node.Typ = TreeNodeType.Objects;
                            Node.Name = new string(stringConventer.GetChars(obj));

                            // LastChild pops before HasChild pushes, so a last child that has
                            // children of its own takes its parent's place on the stack.
                            if (data.AllEntry[i].LastChild)
                                id_parent.RemoveAt(id_parent.Count - 1);

                            if (data.AllEntry[i].HasChild)
                                id_parent.Add(i - CountMeasAll);

                            InstrumentTree.Results.Add(Node);
                            Program_Log.LogError("OBJ: " + Node.Name + "- Page: " + Node.RawPage + ", Has Child: " + data.AllEntry[i].HasChild + ", LastChild: " + data.AllEntry[i].LastChild);
                            break;

                        // SUBOBJ
                        case 38:
                            // Handled like the object case, except that 38 name bytes are copied;
                            // the node is also typed as Objects.
                            byte[] subobj = new byte[38];
                            Array.Copy(buffer, 4, subobj, 0, 38);

                            Node = new Node();

                            if (Meas_Entry.Count != 0)
                            {
                                Node.MeasEntry = new List<Enrty>();
                                Node.MeasEntry.AddRange(Meas_Entry);
                                Meas_Entry.Clear();
                            }

                            Node.ID = i - CountMeasAll;
                            Node.IDparent = id_parent[id_parent.Count - 1];
                            Node.RawPage = Page;
                            Node.Typ = TreeNodeType.Objects;
                            Node.Name = new string(stringConventer.GetChars(subobj));

                            if (data.AllEntry[i].LastChild)
                                id_parent.RemoveAt(id_parent.Count - 1);

                            if (data.AllEntry[i].HasChild)
                                id_parent.Add(i - CountMeasAll);

                            Program_Log.LogError("SUBOBJ: " + Node.Name + "- Page: " + Node.RawPage + ", Has Child: " + data.AllEntry[i].HasChild + ", LastChild: " + data.AllEntry[i].LastChild);

                            InstrumentTree.Results.Add(Node);

                            break;


                    }
                }
                else
                {
                    // An entry with both halves present adds two to the customer total, otherwise
                    // one; CountMeasAll counts the entry once either way.
                    if (data.AllEntry[i].FirstHalf && data.AllEntry[i].SecondHalf)
                    {
                        Program_Log.LogError("Measi in Tree: 2");
                        countMeas += 2;
                        CountMeasAll += 1;
                    }
                    else
                    {
                        Program_Log.LogError("Measi in Tree: 1");
                        countMeas += 1;
                        CountMeasAll += 1;
                    }

                    Meas_Entry.Add(data.AllEntry[i]);
                }
            }

            // The last customer gets its MeasCount here, since no later customer triggers the
            // update.
            if (id_klient != 0 && countMeas != 0)
            {
                for (int d = 0; d < InstrumentTree.Results.Count; d++)
                {
                    if (InstrumentTree.Results[d].ID == id_klient)
                    {
                        InstrumentTree.Results[d].MeasCount = countMeas/4;
                        countMeas = 0;
                        break;
                    }
                }
            }

            return InstrumentTree;
        }

        /// <summary>
        /// Reads the .bagel file from the A image into LoggerStruct. The file must be 48056 bytes
        /// long and start with "REGA", and any failed check leaves LoggerStruct unchanged.
        /// </summary>
        private void GetLoggerStructure()
        {
            SDSFile SDS = new SDSFile();
            string SourcePath = @"A0:/.bagel";
            byte[] Buffer = SDS.ReadAllBytes(SourcePath);
            if(Buffer !=null && Buffer.Length == 48056 && Buffer[0] == 'R' && Buffer[1] == 'E' && Buffer[2] == 'G' && Buffer[3] == 'A')
            {
                List<BagelPage> bagelPages = new List<BagelPage>();
                BagelPage reg = new BagelPage();
                // Header words at 40 to 46 give the previous and next ends of two chains:
                // registrations first, then records.
                reg.RegistrationPrev = BitConverter.ToUInt16(Buffer, 40);
                reg.RegistrationNext = BitConverter.ToUInt16(Buffer, 42);
                reg.RecordPrev = BitConverter.ToUInt16(Buffer, 44); // RecordPRev
                reg.RecordNext = BitConverter.ToUInt16(Buffer, 46); // RecordFirst

                bool flag = false;
                int pageInd = 0;
                // Page records are 8 bytes each from offset 32, so the file holds (48056 - 32) / 8
                // = 6003 of them. The same number caps the walk, so a looping chain cannot run
                // forever.
                int maxPages = (Buffer.Length - 32) / 8;

                do
                {
                    // The walk starts at the header's RecordNext, then follows the word at offset
                    // 6 of the current record, stored as RecordPrev, and ends at the header's
                    // RecordPrev. Leaving the table or taking too many steps ends it without the
                    // flag, which aborts the method.
                    if (pageInd == 0)
                        pageInd = (int)reg.RecordNext;
                    else
                        pageInd = BitConverter.ToUInt16(Buffer, 32 + pageInd * 8 + 6);

                    if (pageInd < 0 || pageInd >= maxPages || bagelPages.Count >= maxPages)
                        break;


                    BagelPage nextNode = new BagelPage();
                    nextNode.Page = Convert.ToUInt32(pageInd);
                    // Each record holds four words: registration links at +0 and +2, and record
                    // links at +4 and +6.
                    nextNode.RegistrationPrev = BitConverter.ToUInt16(Buffer, 32 + pageInd * 8 + 0);
                    nextNode.RegistrationNext = BitConverter.ToUInt16(Buffer, 32 + pageInd * 8 + 2);
                    nextNode.RecordNext = BitConverter.ToUInt16(Buffer, 32 + pageInd * 8 + 4);
                    nextNode.RecordPrev = BitConverter.ToUInt16(Buffer, 32 + pageInd * 8 + 6);

                    bagelPages.Add(nextNode);

                    if (pageInd == reg.RecordPrev) // last node has Index from RecordPrev 
                        flag = true;

                } while (flag == false);

                if (!flag)
                {
                    Program_Log.LogError("Logger structure: error");
                    return;
                }

                List<int> indexBagelPage = new List<int> { }; 
                // The word at 28 is the registration count. The word at 30 must equal the record
                // chain's length, or no registration is resolved.
                int CountBagel = BitConverter.ToUInt16(Buffer, 28); // Bagel Count

                if (BitConverter.ToUInt16(Buffer, 30) == bagelPages.Count)
                {
                    // Registrations are followed from the header's RegistrationNext through each
                    // page's RegistrationNext, recording each one's position in the record chain.
                    // A page missing from the chain stops this early.
                    UInt32 firstBagelPage = reg.RegistrationNext;
                    for (int i = 0; i < CountBagel; i++)
                    {
                        int index = FindIndex(bagelPages, firstBagelPage);
                        if (index < 0)
                            break;
                        indexBagelPage.Add(index);
                        firstBagelPage = bagelPages[index].RegistrationNext;
                    }
                }


                // fill in logger struct
                if (indexBagelPage.Count == CountBagel)
                {
                    // Runs only when every registration was resolved. Each group holds the chain
                    // pages after a registration, up to the next registration or the chain's end,
                    // and leaves out the registration page itself. Example: chain pages 10 to 14
                    // with registrations at positions 0 and 3 give [11, 12] and [14]. Empty groups
                    // are dropped.
                    for (int i = 0; i < indexBagelPage.Count; i++)
                    {
                        List<UInt32> listStructPage = new List<uint>();

                        if (i == indexBagelPage.Count - 1)
                        {
                            for (int j = 0; j < (bagelPages.Count - indexBagelPage[i]); j++)
                            {
                                if (j != 0)
                                    listStructPage.Add(bagelPages[indexBagelPage[i] + j].Page);
                            }
                        }
                        else
                        {
                            for (int j = 0; j < (indexBagelPage[i + 1] - indexBagelPage[i]); j++)
                            {
                                if (j != 0)
                                    listStructPage.Add(bagelPages[indexBagelPage[i] + j].Page);
                            }
                        }

                        if (listStructPage.Count != 0)
                            LoggerStruct.Add(listStructPage);

                    }
                }
       
            }
        }

        /// <summary>
        /// Linear search by page number that returns the first matching position, or -1.
        /// </summary>
        private int FindIndex(List<BagelPage> bag, UInt32 page)
        {
            for (int i = 0; i < bag.Count; i++)
            {
                if (bag[i].Page == page)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Parses a node's measurement entries four at a time, giving one ResultSet per group. A
        /// trailing group of one to three entries is not parsed: 10 entries give groups 0-3 and
        /// 4-7, leaving 8 and 9 out.
        /// </summary>
        protected virtual List<ResultSet> GetData(Node node)
        {
            List<ResultSet> resultSet = new List<ResultSet>();
            MIC5050Parser parser = new MIC5050Parser();

            for (int i = 0; i + 3 < node.MeasEntry.Count; i += 4)
            {
                // The four pages are read with the B image mounted, then the A image is mounted
                // for the parser, which reads through the same raw reader together with the logger
                // groups. Each image is closed before the other is mounted.
                SDS.MountImage(DiscB); // mounting B drive for succesfull reading pages

                List<byte[]> page = new List<byte[]>();
                page.Add(raw.ReadPage("A:/", node.MeasEntry[i+0].Page));
                page.Add(raw.ReadPage("A:/", node.MeasEntry[i+1].Page));
                page.Add(raw.ReadPage("A:/", node.MeasEntry[i+2].Page));
                page.Add(raw.ReadPage("A:/", node.MeasEntry[i+3].Page));

                SDS.CloseDisc();

                SDS.MountImage(DiscA); // mounting I drive for measurement data
                
                resultSet.Add(parser.ParseData(page, "A:/", LoggerStruct, raw));


                SDS.CloseDisc();
            }

            return resultSet;
        }
    }
}
