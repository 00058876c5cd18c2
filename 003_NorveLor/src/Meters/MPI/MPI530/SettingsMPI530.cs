/*
 * Reads and writes the meter's object and point description lists, stored as files on an
 * SDSver2File volume under the _disc prefix. Both constructors first call GetConfig, which scans
 * Settings.arch for a language record and picks the matching LocaleName arrays. The reading
 * constructor builds the "OBJECT" and "POINT" sets through GetObject and GetPoint, each joining a
 * .metadata file of 16-bit descriptors with a desc.arch file of text slots. The writing
 * constructor rebuilds those files from a given dictionary. Errors are logged and become false or
 * empty sets rather than exceptions.
 */
using NorveLor.CommunicationHandlers.SDS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NorveLor.Meters.MPI.MPI530
{

    /// <summary>
    /// Klasa zawierająca definicje struktur służących do odczytu/zapisu ustawień pomiarowych
    /// </summary>
    internal class SettingsMPI530
    {
        string _softwareVersion;
        /// <summary>
        /// Every path is _disc plus a file name, joined by plain string concatenation.
        /// </summary>
        string _disc;
        /// <summary>
        /// Volume through which every ReadAllBytes and WriteAllBytes call goes.
        /// </summary>
        SDSver2File _file;
        //Dodatkowe informacje
        List<byte[]> _settingsList;
        /// <summary>
        /// Converts description text to bytes and back. GetBytes is given the slot length
        /// m_MaxDescriptionLength.
        /// </summary>
        StringConventer _convert;
        /// <summary>
        /// Language found by GetConfig. It stays unknown when Settings.arch has no accepted
        /// language record.
        /// </summary>
        Language _meterLang;
        string _archSettings = "Settings.arch";
        /// <summary>
        /// Object descriptions live in a folder holding .metadata and desc.arch, and point
        /// descriptions use DescMeasPt/ the same way.
        /// </summary>
        string _archObjects = "DescObj/";
        string _archPoint = "DescMeasPt/";
        string _metadata = ".metadata";
        string _archDesc = "desc.arch";
        /// <summary>
        /// Names are parsed from text read out of Settings.arch, so stored codes must match a
        /// member name exactly, case included. The numeric order drives the &lt;= rom check in
        /// GetConfig.
        /// </summary>
        enum Language : int
        {
            pol = 0,
            eng = 1,
            ger = 2,
            rus = 3,
            dut = 4,
            swe = 5,
            tur = 6,
            spa = 7,
            cze = 8,
            gre = 9,
            rom = 10,
            unknown = 11,
        }
        /// <summary>
        /// Member names are matched against two ASCII characters taken from each Settings.arch
        /// record by getTypeRecord.
        /// </summary>
        enum SetRecordType : int
        {
            b_, //Wartość bool
            sc, //Wartość int8_t
            uc, //Wartość uint8_t
            si, //Wartość int16_t
            ui, //Wartość uint16_t
            ss, //Wartość int32_t
            us, //Wartość uint32_t
            sl, //Wartość int64_t
            ul, //Wartość uint64_t
            f_, //Wartość float
            e_, //Wartość double
            dh, //new in v1.01
            dl, //new in v1.01
            d0, //new in v1.01
            d1, //new in v1.01
            d2, //new in v1.01
            d3, //new in v1.01
            lh, //new in v1.01
            ll, //new in v1.01
            oh, //new in v1.01
            ol, //new in v1.01
            UNKNOWN,
        }
        /// <summary>
        /// 16-byte header written first in each .metadata file. Its length equals DataSizeHeader,
        /// which the readers skip.
        /// </summary>
        byte[] _headerMetaData = { 0x44, 0x53, 0x43, 0x4D, 0x00, 0x01, 0x00, 0x01, 0x4D, 0x50, 0x49, 0x35, 0x33, 0x30, 0x00, 0x00 };
        /// <summary>
        /// 16-byte header written first in each desc.arch file, likewise skipped on reading.
        /// </summary>
        byte[] _headerDesc = { 0x44, 0x53, 0x43, 0x41, 0x00, 0x01, 0x00, 0x00, 0x4D, 0x50, 0x49, 0x35, 0x33, 0x30, 0x00, 0x00 };

        /// <summary>
        /// Konstruktor używany podczas operacji na danych z pliku
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="disc"></param>
        /// <param name="file"></param>
        public SettingsMPI530(string softwareVersion, string disc, SDSver2File file)
        {
            _softwareVersion = softwareVersion;
            _disc = disc;
            _file = file;
            _settingsList = new List<byte[]>();
            _convert = new StringConventer();
            _isSendOK = false;
            _meterSettings = new Dictionary<string, Structures.Base.ResultSet>();
            _meterLang = Language.unknown;
            // GetConfig must run before GetObject and GetPoint, because they index the _object and
            // _point arrays it chooses.
            GetConfig();
            _meterSettings.Add("OBJECT", GetObject());
            _meterSettings.Add("POINT", GetPoint());
        }

        /// <summary>
        /// Konstruktor używany podczas omiaru/wysyłania
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="disc"></param>
        /// <param name="file"></param>
        /// <param name="meterSettings"></param>
        public SettingsMPI530(string softwareVersion, string disc, SDSver2File file, Dictionary<string, Structures.Base.ResultSet> meterSettings)
        {
            _softwareVersion = softwareVersion;
            _disc = disc;
            _file = file;
            _settingsList = new List<byte[]>();
            _convert = new StringConventer();

            // The caller's dictionary becomes Settings, so the values sent are also what the
            // property returns.
            _meterSettings = meterSettings;
            _isSendOK = false;
            _meterLang = Language.unknown;
            GetConfig();
            // Only the "OBJECT" and "POINT" keys are written, and other keys are ignored.
            // _isSendOK becomes true if either write succeeds, not only when both do.
            foreach (var item in _meterSettings)
            {
                switch (item.Key)
                {
                    case "OBJECT":
                        {
                            if (setObject(item.Value)) _isSendOK = true;
                        }; break;
                    case "POINT":
                        {
                            if (setPoint(item.Value)) _isSendOK = true;
                        }; break;
                }
            }
        }

        /// <summary>
        /// Rebuilds DescObj/.metadata as a 16-byte header and 99 little-endian 16-bit descriptors.
        /// It writes one File record per result, with ID equal to its index, then a ListEnd record,
        /// then zeros. Example: three results give 0x8000, 0x8001, 0x8002, 0xC000 and 95 zeros, 214
        /// bytes in all. The text file is written first, and the metadata only if that succeeds.
        /// </summary>
        bool setObject(Structures.Base.ResultSet resultset)
        {
            try
            {
                System.IO.MemoryStream msObjData = new System.IO.MemoryStream();
                System.IO.BinaryWriter bwObjData = new System.IO.BinaryWriter(msObjData);
                bwObjData.Write(_headerMetaData);
                // At most 97 results fit, since the list plus its ListEnd must stay below 99
                // slots. A larger set returns false without writing anything.
                if (resultset.Results.Count + 1 < m_MaxDescriptionsCount)
                {
                    for (int i = 0; i < resultset.Results.Count; i++)
                    {
                        // Each result is stored as a File record with its own text, whatever its
                        // Identificator, so an entry read as Locale is written back as File.
                        RecordDescription recData = new RecordDescription(RecordDescription.RecordType.File, (ushort)i);
                        bwObjData.Write(recData.ToUInt16());
                    }
                    RecordDescription recData2 = new RecordDescription(RecordDescription.RecordType.ListEnd, (ushort)0);
                    bwObjData.Write(recData2.ToUInt16());
                    // Starts at Count + 1 because Count descriptors plus the ListEnd are already
                    // written.
                    for (int i = resultset.Results.Count + 1; i < m_MaxDescriptionsCount; i++)
                    {
                        bwObjData.Write((ushort)0);
                    }
                    if (setDescText(resultset, _disc + _archObjects))
                    {
                        return _file.WriteAllBytes(_disc + _archObjects + _metadata, msObjData.ToArray());
                    }
                    else return false;
                }
                else return false;
            }
            catch (Exception e)
            {
                Program_Log.LogError("Send Obj: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Same layout as setObject, written to DescMeasPt/.metadata and its desc.arch.
        /// </summary>
        bool setPoint(Structures.Base.ResultSet resultset)
        {
            try
            {
                System.IO.MemoryStream msObjData = new System.IO.MemoryStream();
                System.IO.BinaryWriter bwObjData = new System.IO.BinaryWriter(msObjData);
                bwObjData.Write(_headerMetaData);
                if (resultset.Results.Count + 1 < m_MaxDescriptionsCount)
                {
                    for (int i = 0; i < resultset.Results.Count; i++)
                    {
                        RecordDescription recData = new RecordDescription(RecordDescription.RecordType.File, (ushort)i);
                        bwObjData.Write(recData.ToUInt16());
                    }
                    RecordDescription recData2 = new RecordDescription(RecordDescription.RecordType.ListEnd, (ushort)0);
                    bwObjData.Write(recData2.ToUInt16());
                    for (int i = resultset.Results.Count + 1; i < m_MaxDescriptionsCount; i++)
                    {
                        bwObjData.Write((ushort)0);
                    }
                    if (setDescText(resultset, _disc + _archPoint))
                    {
                        return _file.WriteAllBytes(_disc + _archPoint + _metadata, msObjData.ToArray());
                    }
                    else return false;
                }
                else return false;
            }
            catch (Exception e)
            {
                Program_Log.LogError("Send Point: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes path + desc.arch: a 16-byte header, one slot of m_MaxDescriptionLength bytes per
        /// result, then zero-filled slots up to 99. GetObject and GetPoint read back fixed 38-byte
        /// slots, so each slot from _convert.GetBytes is expected to be that long.
        /// </summary>
        bool setDescText(Structures.Base.ResultSet resultset, string path)
        {
            try
            {
                System.IO.MemoryStream msObjDesc = new System.IO.MemoryStream();
                System.IO.BinaryWriter bwObjDesc = new System.IO.BinaryWriter(msObjDesc);
                bwObjDesc.Write(_headerDesc);
                foreach (var item in resultset.Results)
                {
                    // Text longer than 33 characters is cut to its first 33, so a 40-character
                    // name keeps characters 0-32.
                    if (item.Value.Length > 33)
                        bwObjDesc.Write(_convert.GetBytes((item.Value.Substring(0, 33)).ToCharArray(), m_MaxDescriptionLength));
                    else
                        bwObjDesc.Write(_convert.GetBytes((item.Value).ToCharArray(), m_MaxDescriptionLength));
                }
                for (int i = resultset.Results.Count; i < m_MaxDescriptionsCount; i++)
                {
                    bwObjDesc.Write(new byte[m_MaxDescriptionLength]);
                }
                return _file.WriteAllBytes(path + _archDesc, msObjDesc.ToArray());
            }
            catch (Exception e)
            {
                Program_Log.LogError("Obj desc: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Both constructors assign this field, so its initializer is overwritten.
        /// </summary>
        Dictionary<string, Structures.Base.ResultSet> _meterSettings = new Dictionary<string, Structures.Base.ResultSet>();

        public Dictionary<string, Structures.Base.ResultSet> Settings
        {
            get { return _meterSettings; }
        }

        /// <summary>
        /// Set by the writing constructor only. The reading constructor leaves it false.
        /// </summary>
        bool _isSendOK;
        public bool isSendSettings
        {
            get { return _isSendOK; }
        }

        /// <summary>
        /// Reads Settings.arch as a 16-byte header followed by 8-byte records. Trailing bytes short
        /// of a full record are dropped by the integer division. Example: 100 bytes give (100 - 16)
        /// / 8 = 10 records, with 4 bytes unread. Only records typed "ul" are used.
        /// </summary>
        void GetConfig()
        {
            try
            {
                byte[] configData = _file.ReadAllBytes(_disc + _archSettings);
                int records = (configData.Length - DataSizeHeader) / DataSizeRecord;
                System.IO.MemoryStream msConfgData = new System.IO.MemoryStream(configData);
                System.IO.BinaryReader bwConfigData = new System.IO.BinaryReader(msConfgData);
                bwConfigData.ReadBytes(DataSizeHeader);
                for (ushort i = 0; i < records; i++)
                {
                    var bestRecord = bwConfigData.ReadBytes(DataSizeRecord);
                    SetRecordType type = getTypeRecord(bestRecord);
                    switch (type)
                    {
                        case SetRecordType.ul:
                            {
                                var x = BitConverter.ToUInt32(bestRecord, 4);
                                // The four value bytes at offset 4 become ASCII text with trailing
                                // NULs removed, then are parsed as a Language member name.
                                var test = System.Text.Encoding.ASCII.GetString(BitConverter.GetBytes(BitConverter.ToUInt32(bestRecord, 4))).TrimEnd('\0');
                                Language language = Language.unknown;
                                try
                                {
                                    // Enum.Parse also accepts numeric text, so a string such as
                                    // "15" yields an undefined Language. The <= rom check below
                                    // drops it, and it also keeps unknown from replacing a found
                                    // language.
                                    language = (Language)Enum.Parse(typeof(Language), test);
                                }
                                catch (Exception)
                                {
                                    language = Language.unknown;
                                }
                                // A later accepted language record replaces an earlier one.
                                if ((uint)language <= (uint)Language.rom) _meterLang = language;
                            }; break;
                    }
                }
                bwConfigData.Close();
                // Polish, German, Czech, Greek and Romanian have their own arrays. Every other
                // language, unknown included, uses English.
                switch (_meterLang)
                {
                    case Language.pol:
                        {
                            _object = LocaleName.PolishObject;
                            _point = LocaleName.PolishPoint;
                        }; break;
                    case Language.ger:
                        {
                            _object = LocaleName.GermanObject;
                            _point = LocaleName.GermanPoint;
                        }; break;
                    case Language.cze:
                        {
                            _object = LocaleName.CzechObject;
                            _point = LocaleName.CzechPoint;
                        }; break;
                    case Language.gre:
                        {
                            _object = LocaleName.GreekObject;
                            _point = LocaleName.GreekPoint;
                        }; break;
                    case Language.rom:
                        {
                            _object = LocaleName.RomanianObject;
                            _point = LocaleName.RomanianPoint;
                        }; break;
                    default:
                        {
                            _object = LocaleName.EnglishObject;
                            _point = LocaleName.EnglishPoint;
                        }; break;
                }
            }
            catch (Exception e)
            {
                // If reading fails before the switch, _object and _point stay null. Any Locale
                // record then makes GetObject or GetPoint fail into an empty set.
                Program_Log.LogError("Settings error :" + e.Message);
            }
        }
        string[] _object;
        string[] _point;

        /// <summary>
        /// Reads DescObj/.metadata: after the 16-byte header, it takes up to 99 descriptors until a
        /// ListEnd, each split into a 2-bit type and a 14-bit ID. It then reads all 99 text slots
        /// of desc.arch. A Locale descriptor takes its text from _object[ID] and is tagged LOCALE.
        /// Any other type, NotUsed included, takes slot ID of desc.arch and is tagged FILE.
        /// </summary>
        Structures.Base.ResultSet GetObject()
        {
            try
            {
                byte[] descMetaData = _file.ReadAllBytes(_disc + _archObjects + _metadata);
                List<RecordDescription> recordDes = new List<RecordDescription>();
                System.IO.MemoryStream msObjDesc = new System.IO.MemoryStream(descMetaData);
                System.IO.BinaryReader bwObjDesc = new System.IO.BinaryReader(msObjDesc);
                bwObjDesc.ReadBytes(DataSizeHeader);
                for (ushort i = 0; i < m_MaxDescriptionsCount; i++)
                {
                    RecordDescription rec = new RecordDescription(bwObjDesc.ReadUInt16());
                    // The ListEnd itself is not added. With no ListEnd, all 99 descriptors are
                    // kept.
                    if (rec.TypeRecord == RecordDescription.RecordType.ListEnd) break;
                    recordDes.Add(rec);
                }
                bwObjDesc.Close();

                msObjDesc = new System.IO.MemoryStream(_file.ReadAllBytes(_disc + _archObjects + _archDesc));
                bwObjDesc = new System.IO.BinaryReader(msObjDesc);
                bwObjDesc.ReadBytes(DataSizeHeader);
                string[] objectDesc = new string[m_MaxDescriptionsCount];
                for (int i = 0; i < m_MaxDescriptionsCount; i++)
                {
                    objectDesc[i] = new string(_convert.GetChars(bwObjDesc.ReadBytes(m_MaxDescriptionLength)));
                }
                bwObjDesc.Close();
                Structures.Base.ResultSet set = new Structures.Base.ResultSet();
                // Example: descriptor 0x4003 is Locale with ID 3, giving _object[3]; 0x8005 is
                // File with ID 5, giving desc.arch slot 5.
                for (int i = 0; i < recordDes.Count; i++)
                {
                    var result = new Structures.Base.Result();
                    if (recordDes[i].TypeRecord == RecordDescription.RecordType.Locale)
                    {
                        // A Locale ID above 11 or a File ID above 98 throws, and the catch
                        // discards the whole set, not just that entry.
                        recordDes[i].Text = _object[recordDes[i].ID];
                        result.Identificator = Structures.Base.MemoryStructure.ResultIdentificator.LOCALE;
                    }
                    else
                    {
                        recordDes[i].Text = objectDesc[recordDes[i].ID];
                        result.Identificator = Structures.Base.MemoryStructure.ResultIdentificator.FILE;
                    }
                    result.Value = recordDes[i].Text;
                    set.Results.Add(result);
                }
                return set;
            }
            catch (Exception e)
            {
                // Any read or index failure is logged and yields an empty ResultSet.
                Program_Log.LogError("Object : " + e.Message);
                return new Structures.Base.ResultSet();
            }
        }

        /// <summary>
        /// Same as GetObject for DescMeasPt/, taking Locale text from _point.
        /// </summary>
        Structures.Base.ResultSet GetPoint()
        {
            try
            {
                byte[] descMetaData = _file.ReadAllBytes(_disc + _archPoint + _metadata);
                List<RecordDescription> recordDes = new List<RecordDescription>();
                System.IO.MemoryStream msObjDesc = new System.IO.MemoryStream(descMetaData);
                System.IO.BinaryReader bwObjDesc = new System.IO.BinaryReader(msObjDesc);
                bwObjDesc.ReadBytes(DataSizeHeader);
                for (ushort i = 0; i < m_MaxDescriptionsCount; i++)
                {
                    RecordDescription rec = new RecordDescription(bwObjDesc.ReadUInt16());
                    if (rec.TypeRecord == RecordDescription.RecordType.ListEnd) break;
                    recordDes.Add(rec);
                }
                bwObjDesc.Close();

                msObjDesc = new System.IO.MemoryStream(_file.ReadAllBytes(_disc + _archPoint + _archDesc));
                bwObjDesc = new System.IO.BinaryReader(msObjDesc);
                bwObjDesc.ReadBytes(DataSizeHeader);
                string[] objectDesc = new string[m_MaxDescriptionsCount];
                for (int i = 0; i < m_MaxDescriptionsCount; i++)
                {
                    objectDesc[i] = new string(_convert.GetChars(bwObjDesc.ReadBytes(m_MaxDescriptionLength)));
                }
                bwObjDesc.Close();
                Structures.Base.ResultSet set = new Structures.Base.ResultSet();
                for (int i = 0; i < recordDes.Count; i++)
                {
                    var result = new Structures.Base.Result();
                    if (recordDes[i].TypeRecord == RecordDescription.RecordType.Locale)
                    {
                        recordDes[i].Text = _point[recordDes[i].ID];
                        result.Identificator = Structures.Base.MemoryStructure.ResultIdentificator.LOCALE;
                    }
                    else
                    {
                        recordDes[i].Text = objectDesc[recordDes[i].ID];
                        result.Identificator = Structures.Base.MemoryStructure.ResultIdentificator.FILE;
                    }
                    result.Value = recordDes[i].Text;
                    set.Results.Add(result);
                }
                return set;
            }
            catch (Exception e)
            {
                Program_Log.LogError("Point: " + e.Message);
                return new Structures.Base.ResultSet();
            }
        }


        /// <summary>
        /// Takes bytes 2 and 3 of a record, reversed, as a two-letter ASCII name, so bytes 0x6C,
        /// 0x75 give "ul". Names that match no SetRecordType member give UNKNOWN.
        /// </summary>
        SetRecordType getTypeRecord(byte[] data)
        {
            byte[] temp = new byte[2];
            Array.Copy(data, 2, temp, 0, 2);
            Array.Reverse(temp);
            try
            {
                return (SetRecordType)Enum.Parse(typeof(SetRecordType), System.Text.Encoding.ASCII.GetString(temp));
            }
            catch (Exception)
            {
                return SetRecordType.UNKNOWN;
            }
        }

        const int DataOffsetHeader = 0;
        /// <summary>
        /// Length of the header in Settings.arch and in both description files, skipped by every
        /// reader.
        /// </summary>
        const int DataSizeHeader = 16;
        /// <summary>
        /// Size of one Settings.arch record: the type name in bytes 2-3 and the value in bytes 4-7.
        /// </summary>
        const int DataSizeRecord = 8;
        /// <summary>
        /// Slots per description list, in both .metadata and desc.arch.
        /// </summary>
        const int m_MaxDescriptionsCount = 99;
        /// <summary>
        /// Bytes per text slot in desc.arch.
        /// </summary>
        const int m_MaxDescriptionLength = 38;

    }
}
