/*
 * Turns MIC-10K1 meter data into results. ParseVersionFrame checks an ASCII identification frame
 * and splits out its name, software version and hardware version. ParseData joins four tagged
 * frames into one 4208-byte image and cuts it into blocks using ClientOffset and ClientSize. It
 * decodes each block by its position into results through the Generate_ methods. Page numbers from
 * the logger block then select oscillogram pages in the raw store for path, and finally every
 * result gets a display name from the header XML. ParseData sets the raw and LoggerStruct fields
 * on each call before they are used.
 */
using NorveLor.CommunicationHandlers.SDS;
using NorveLor.Meters;
using NorveLor.Meters.MIC.MIC10k1;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Text;

namespace NorveLor.Meters
{
    internal partial class MIC10k1Parser
    {
        /// <summary>
        /// Overwritten with the caller's list on every ParseData call; the reference is held, not
        /// copied.
        /// </summary>
        private List<List<uint>> LoggerStruct;

        /// <summary>
        /// Page store for oscillograms, set by ParseData before the oscillogram reads near its end.
        /// </summary>
        private SDSver2Raw raw;

        /// <summary>
        /// Returns null for frames shorter than 14 bytes, or whose first eight characters are not
        /// mic-10k1 in any letter case. For example, text 'MIC-10K1 1234A' gives name 'MIC-10K1',
        /// software '1234' and hardware 'A', with character 8 skipped.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // ASCII gives one character per byte, so 14 bytes cover the highest index read below
            // (13) and no Substring runs past the text.
            if(data.Length < 14)
            {
                return null;
            }

            MeterBasicInformation basicInformation = new MeterBasicInformation();
            string name= Encoding.ASCII.GetString(data);
            // The decoded text is logged before the name check, so rejected frames appear in the
            // log too.
            Program_Log.LogError("Search: " + name.ToString() + ": MIC-10K1");
            if (name.Substring(0, 8).ToLower() != "mic-10k1")
            {
                return null;
            }
            basicInformation.Disc = "AB";
            basicInformation.MeterName = name.Substring(0, 8);
            basicInformation.SoftwareVersion = name.Substring(9, 4);
            basicInformation.HardwareVersion = name.Substring(13, 1);
            return basicInformation;
        }
        /// <summary>
        /// Only a list of exactly four frames is decoded. Any other count leaves every record null,
        /// so the returned result has no block or oscillogram entries. supportsLength is passed
        /// unchanged to every Generate_ call except Generate_RCONT.
        /// </summary>
        public ResultSet ParseData(List<byte[]> data ,string path,List<List<uint>> _LoggerStruct, SDSver2Raw _raw, bool supportsLength)
        {
            LoggerStruct = _LoggerStruct;
            raw = _raw;
            Meters.MIC.MIC10k1.DD_RISO dd = null;
            Meters.MIC.MIC10k1.RISO iso1k = null;
            Meters.MIC.MIC10k1.RISO iso10k = null; Meters.MIC.MIC10k1.RISO iso100k = null;
            Meters.MIC.MIC10k1.BURN_RISO burn = null;
            Program_Log.LogError("Read Data: Lenght -"+ data.Count.ToString());
            ResultSet result = new ResultSet();
            Registration logger = new Registration();
            StringConventer strConv = new StringConventer();
            
            // Each frame carries 1052 payload bytes followed by a UInt16 tag at offset 1052 that
            // must equal 0xA000 plus its list index. Frames must therefore hold at least 1054
            // bytes and arrive in order.
            if (data.Count == 4)
            {
                // 4208 is 4 x 1052, one slot per frame payload; frame i lands at offset 1052*i, so
                // frame 2 fills bytes 2104 to 3155.
                byte[] all = new byte[4208];
                
                for (int i = 0; i < data.Count; i++)
                {
                    switch(i)
                    {
                        case 0: 
                            if (BitConverter.ToUInt16(data[i], 1052) == 0xA000 )
                            {
                              
                                Array.Copy(data[i], 0, all, 0, 1052);
                            }
                            else
                            {
                                // A wrong tag abandons the whole read and returns the still-empty
                                // result, before any block or oscillogram is decoded.
                                return result;
                            }
                            break;
                        case 1:
                            if (BitConverter.ToUInt16(data[i], 1052) == 0xA001)
                            {
                                Array.Copy(data[i], 0, all, 1052, 1052);
                            }
                            else
                            {
                                return result;
                            }
                            break;
                        case 2:
                            if (BitConverter.ToUInt16(data[i], 1052) == 0xA002)
                            {
                             
                                Array.Copy(data[i], 0, all, 1052 * 2, 1052);
                            }
                            else
                            {
                                return result;
                            }
                            break;
                        case 3:
                            if (BitConverter.ToUInt16(data[i], 1052) == 0xA003)
                            {
                              
                                Array.Copy(data[i], 0, all, 1052 * 3, 1052);
                            }
                            else
                            {
                                return result;
                            }
                            break;
                    
                        default: break;
                        }
                  
                }
                List<byte[]> clientParse = new List<byte[]>();

                // ClientOffset and ClientSize are paired by index; each pair copies one block out
                // of the joined image, and the block's list index decides how the switch below
                // decodes it.
                for (int i = 0; i < ClientOffset.Length; i++)
                {
                    byte[] single = new byte[ClientSize[i]];
                    Array.Copy(all, ClientOffset[i], single, 0, ClientSize[i]);
                    clientParse.Add(single);
                }

                for (int i = 0; i < clientParse.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            Program_Log.LogError("Read Data: Description");
                            Result resultDesc = new Result();
                            resultDesc.Identificator = MemoryStructure.ResultIdentificator.DESCRIPTION;
                            // The description block is turned into characters by StringConventer
                            // and stored as text.
                            resultDesc.Value = new string(strConv.GetChars(clientParse[i]));
                            result.Results.Add(resultDesc);
                            break;
                        case 1:
                            Program_Log.LogError("Read Data: Logger");

                            // The logger block holds four UInt16 page numbers at byte offsets 0,
                            // 2, 4 and 6; 0xFFFF in one of them means no oscillogram of that kind.
                            logger = new Registration();
                            logger.RISO = BitConverter.ToUInt16(clientParse[i], 0);
                            logger.DD = BitConverter.ToUInt16(clientParse[i], 2);
                            logger.SV = BitConverter.ToUInt16(clientParse[i], 4);
                            logger.BURN = BitConverter.ToUInt16(clientParse[i], 6);
                            break;
                        case 2:
                            // A block whose first four bytes are all 0xFF holds no measurement.
                            // This check, repeated for cases 3 to 10, adds no result and leaves
                            // the local record null, so the matching oscillogram step after the
                            // loop is skipped as well.
                            if ((clientParse[i][0] == 0xFF && clientParse[i][1] == 0xFF) && (clientParse[i][2] == 0xFF && clientParse[i][3] == 0xFF)) { break; }
                            Program_Log.LogError("Read Data: RISO");
                            iso1k = new RISO(clientParse[i]);
                            // A Wire_2 record goes through Generate_RISO and every other type
                            // through Generate_AUTOISO. iso1k is kept so its wire type can be
                            // passed to the RISO oscillogram.
                            if (iso1k.Typ_riso == TYPE_RISO.Wire_2)
                            {
                                result = Generate_RISO(iso1k, result,supportsLength);
                            }
                            else
                            {
                                result = Generate_AUTOISO(iso1k, result,  supportsLength); ;
                            }
                            break;
                        case 3:
                            if ((clientParse[i][0] == 0xFF && clientParse[i][1] == 0xFF) && (clientParse[i][2] == 0xFF && clientParse[i][3] == 0xFF)) { break; }
                            Program_Log.LogError("Read Data: RCONT");
                            RCONT cont = new RCONT(clientParse[i]);
                            result = Generate_RCONT(cont, result);
                            break;
                        case 4:
                            if ((clientParse[i][0] == 0xFF && clientParse[i][1] == 0xFF) && (clientParse[i][2] == 0xFF && clientParse[i][3] == 0xFF)) { break; }
                            Program_Log.LogError("Read Data: DD");

                            dd = new DD_RISO(clientParse[i]);
                            result = Generate_DDISO(dd, result,  supportsLength);
                            break;
                        case 5:
                            if ((clientParse[i][0] == 0xFF && clientParse[i][1] == 0xFF) && (clientParse[i][2] == 0xFF && clientParse[i][3] == 0xFF)) { break; }
                            Program_Log.LogError("Read Data: SV1");
                            // iso100k keeps the SV1 record; its wire type is the one passed to the
                            // SV oscillogram.
                            iso100k = new RISO(clientParse[i]);
                            result = Generate_SVnISO(iso100k, result, SV.SV1, supportsLength);
                            break;
                        case 6:
                            if ((clientParse[i][0] == 0xFF && clientParse[i][1] == 0xFF) && (clientParse[i][2] == 0xFF && clientParse[i][3] == 0xFF)) { break; }
                            Program_Log.LogError("Read Data: SV2");

                            // iso10k is overwritten again by the SV5 case; nothing after the loop
                            // reads it.
                            iso10k = new RISO(clientParse[i]);
                            result = Generate_SVnISO(iso10k, result,SV.SV2, supportsLength);
                            break;
                        case 7:
                            if ((clientParse[i][0] == 0xFF && clientParse[i][1] == 0xFF) && (clientParse[i][2] == 0xFF && clientParse[i][3] == 0xFF)) { break; }
                            Program_Log.LogError("Read Data: SV3");

                            RISO sv3 = new RISO(clientParse[i]);
                            result = Generate_SVnISO(sv3, result, SV.SV3, supportsLength);
                            break;
                        case 8:
                            if ((clientParse[i][0] == 0xFF && clientParse[i][1] == 0xFF) && (clientParse[i][2] == 0xFF && clientParse[i][3] == 0xFF)) { break; }
                            Program_Log.LogError("Read Data: SV4");

                            RISO sv4 = new RISO(clientParse[i]);
                            result = Generate_SVnISO(sv4, result, SV.SV4, supportsLength);
                            break;
                        case 9:
                            if ((clientParse[i][0] == 0xFF && clientParse[i][1] == 0xFF) && (clientParse[i][2] == 0xFF && clientParse[i][3] == 0xFF)) { break; }
                            Program_Log.LogError("Read Data: SV5");

                            iso10k = new RISO(clientParse[i]);
                            result = Generate_SVnISO(iso10k, result, SV.SV5, supportsLength);
                            break;
                        case 10:
                            if ((clientParse[i][0] == 0xFF && clientParse[i][1] == 0xFF) && (clientParse[i][2] == 0xFF && clientParse[i][3] == 0xFF)) { break; }
                            burn = new BURN_RISO(clientParse[i]);
                            // Same wire-type split as the RISO block, using the burn generators.
                            if (burn.Typ_riso == TYPE_RISO.Wire_2)
                            {
                                result = Generate_Burn(burn, result, supportsLength);
                            }
                            else
                            {
                                result = Generate_Burn_AutoIso(burn, result, supportsLength);
                            }

                            break;
                        default:

                            break;
                    }
                }
            }
            // An oscillogram is read only when its logger page is set and its measurement block
            // was decoded. The page read is the raw's first page plus the logger value minus 3, so
            // first page 100 and logger.RISO 10 read page 107. GenerateOscylo gets that page with
            // the logger value, first page, path, wire type and the two identifiers for its
            // results.
            if (logger.RISO != 0xFFFF && iso1k != null)
            {
                uint offseet = raw.GetFirstPageNumberOfRaw(path);
                result = GenerateOscylo(raw.ReadPage(path, offseet + logger.RISO - 3), logger.RISO, offseet, path, result, iso1k.Typ_riso, MemoryStructure.ResultIdentificator.OSCYLO_RISO, MemoryStructure.ResultIdentificator.OSCYLO_IL);

            }
            // Burn, DD and SV oscillograms follow the same pattern, each with its own logger page,
            // record and identifiers; the SV one takes its wire type from the SV1 record.
            if (logger.BURN != 0xFFFF && burn != null)
            {
                uint offseet = raw.GetFirstPageNumberOfRaw(path);
                result = GenerateOscylo(raw.ReadPage(path, offseet + logger.BURN - 3), logger.BURN, offseet, path, result, burn.Typ_riso, MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO, MemoryStructure.ResultIdentificator.BURNOSCYLO_IL);
            }
           if(logger.DD != 0xFFFF && dd != null)
            {
                uint offseet = raw.GetFirstPageNumberOfRaw(path);
                result = GenerateOscylo(raw.ReadPage(path, offseet+logger.DD-3), logger.DD, offseet,path, result,dd.Typ_riso, MemoryStructure.ResultIdentificator.DDOSCYLO_RISO,MemoryStructure.ResultIdentificator.DDOSCYLO_IL);
            } 
            if (logger.SV != 0xFFFF && iso100k != null)
            {
                uint offseet = raw.GetFirstPageNumberOfRaw(path);
                result = GenerateOscylo(raw.ReadPage(path, offseet + logger.SV - 3), logger.SV, offseet, path, result, iso100k.Typ_riso, MemoryStructure.ResultIdentificator.SVOSCYLO_RISO, MemoryStructure.ResultIdentificator.SVOSCYLO_IL);
            }
            // Names are set last so the oscillogram results added above are named too; each name
            // is looked up in the header data by the identifier's enum name.
            MetersXmlHandler xmlHandler = new MetersXmlHandler("header");
            for (int i=0;i< result.Results.Count; i++)
            {
                result.Results[i].Name = xmlHandler.GetHeaderName(result.Results[i].Identificator.ToString());
            }
            return result;
        }
    }
}
