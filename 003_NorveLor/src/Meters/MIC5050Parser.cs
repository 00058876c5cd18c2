/*
 * Decodes replies from a MIC-5050 meter. A version reply is checked for the meter's name and
 * turned into basic meter information. A four-frame data reply is joined into one buffer, cut into
 * blocks and turned into a ResultSet. ParseData stores the logger structure and raw-memory reader
 * in fields, decodes each block by its position with the class's Generate_* helpers, then reads
 * page blocks from raw memory for oscillograms whose page pointers come from the logger block.
 * Each result finally gets a display name looked up by its identificator.
 */
using NorveLor.CommunicationHandlers.SDS;
using NorveLor.Meters.MIC.MIC10k1;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NorveLor.Meters
{
    internal partial class MIC5050Parser
    {
        /// <summary>
        /// Overwritten at the start of every ParseData call, so they always hold the values passed
        /// to the most recent call.
        /// </summary>
        List<List<uint>> LoggerStruct;
        SDSRaw raw;

        /// <summary>
        /// Parsing answer about device version and recognizing device
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // The reads below take characters 0-7 and 9-12, so shorter replies are rejected with
            // null before any Substring call can throw.
            if (data.Length < 14)
                return null;

            MeterBasicInformation basicInformation = new MeterBasicInformation();
            // ASCII maps one byte to one char, so byte offsets equal string indices; bytes above
            // 0x7F decode as '?'.
            string stringData = System.Text.Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + stringData.ToString() + ": MIC-5050");
            // Recognition rests only on the first eight characters; any other prefix returns null.
            if (stringData.Substring(0, 8) != "MIC-5050")
                return null;

            basicInformation.Disc = "AB";
            basicInformation.MeterName = stringData.Substring(0, 8);
            // Character 8 is skipped as a separator; a reply beginning "MIC-5050 1.23" gives
            // version "1.23".
            basicInformation.SoftwareVersion = stringData.Substring(9, 4);

            return basicInformation;
        }

        /// <summary>
        /// Parsing data from four 1052-byte data frames
        /// </summary>
        public ResultSet ParseData(List<byte[]> data, String path, List<List<uint>> _LoggerStruct, SDSRaw _raw)
        {
            LoggerStruct = _LoggerStruct;
            raw = _raw;

            // These stay null unless their block is decoded below, and each one later gates its
            // own oscillogram read.
            DD_RISO DD = null;
            RISO R1 = null, R2 = null;

            BURN_RISO Burn = null;
            Program_Log.LogError("Read Data: Lenght -" + data.Count.ToString());

            ResultSet Result = new ResultSet();
            Registration coder = new Registration();
            StringConventer Conventer = new StringConventer();

            // Only exactly four frames are decoded; with any other count every decoder object
            // stays null, so no measurements or oscillograms are produced and only the naming pass
            // runs.
            if (data.Count == 4)
            {
                // Four frames of 1052 data bytes each: 4 × 1052 = 4208.
                byte[] Aggregate = new byte[4208];
                for (int i = 0; i < data.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            // Each frame carries a 16-bit tag just after its 1052 data bytes, and
                            // frame i must carry 0xA000 + i. A frame shorter than 1054 bytes makes
                            // ToUInt16 throw. A wrong or out-of-order tag returns the still-empty
                            // Result at once, which also skips the header naming pass.
                            if (BitConverter.ToUInt16(data[i], 1052) == 0xA000)
                            {
                                // Only the data bytes are kept, so frame i lands at offset i ×
                                // 1052 (0, 1052, 2104, 3156) and the tag is dropped.
                                Array.Copy(data[i], 0, Aggregate, 0, 1052);
                            }
                            else
                            {
                                return Result;
                            }
                            break;
                        case 1:
                            if (BitConverter.ToUInt16(data[i], 1052) == 0xA001)
                            {
                                Array.Copy(data[i], 0, Aggregate, 1052, 1052);
                            }
                            else
                            {
                                return Result;
                            }
                            break;
                        case 2:
                            if (BitConverter.ToUInt16(data[i], 1052) == 0xA002)
                            {
                                Array.Copy(data[i], 0, Aggregate, 2104, 1052);
                            }
                            else
                            {
                                return Result;
                            }
                            break;
                        case 3:
                            if (BitConverter.ToUInt16(data[i], 1052) == 0xA003)
                            {
                                Array.Copy(data[i], 0, Aggregate, 3156, 1052);
                            }
                            else
                            {
                                return Result;
                            }
                            break;
                    }
                }

                List<byte[]> agrClient = new List<byte[]>();
                // Cuts the joined buffer into blocks using matching entries of ClientOffset and
                // ClientSize. A block's index in agrClient selects its case in the switch below,
                // so the two arrays must stay in that order.
                for (int i = 0; i < ClientOffset.Length; i++)
                {
                    byte[] tmp = new byte[ClientSize[i]];
                    Array.Copy(Aggregate, ClientOffset[i], tmp, 0, ClientSize[i]);
                    agrClient.Add(tmp);
                }

                for (int i = 0; i < agrClient.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            Program_Log.LogError("Read Data: Description");
                            Result Identification = new Result();
                            Identification.Identificator = MemoryStructure.ResultIdentificator.DESCRIPTION;
                            // Block 0 becomes the DESCRIPTION result, its bytes converted to text
                            // by StringConventer.
                            Identification.Value = new string(Conventer.GetChars(agrClient[0]));
                            Result.Results.Add(Identification);
                            break;
                        case 1:
                            Program_Log.LogError("Read Data: Logger");
                            // The logger block holds four 16-bit page pointers at byte offsets 0,
                            // 2, 4 and 6. They are used after the loop to locate oscillogram
                            // pages, and a value of 0xFFFF means that oscillogram is not read.
                            coder = new Registration();
                            coder.RISO = BitConverter.ToUInt16(agrClient[i], 0);
                            coder.DD = BitConverter.ToUInt16(agrClient[i], 2);
                            coder.SV = BitConverter.ToUInt16(agrClient[i], 4);
                            coder.BURN = BitConverter.ToUInt16(agrClient[i], 6);
                            break;
                        case 2:
                            // A 0xFF in any of the first four bytes marks the block as empty. The
                            // continue goes to the next block and leaves R1 null, so no RISO
                            // oscillogram is read later.
                            if ((agrClient[i][0] == 0xFF || agrClient[i][1] == 0xFF) || (agrClient[i][2] == 0xFF || agrClient[i][3] == 0xFF))
                                continue;

                            Program_Log.LogError("Read Data: RISO");
                            R1 = new RISO(agrClient[i]);
                            // The wire type picks the two-wire or AUTOISO generator and is passed
                            // on again to GenerateOscylo.
                            if (R1.Typ_riso == TYPE_RISO.Wire_2)
                            {
                                Result = Generate_RISO(R1, Result);
                            }
                            else
                            {
                                Result = Generate_AUTOISO(R1, Result);
                            }

                            break;
                        // Block 10 uses the inverted form of the same emptiness test and is
                        // decoded only when none of its first four bytes is 0xFF. Its case sits
                        // between 2 and 3, but the loop index, not the case order, selects it.
                        case 10:
                            if ((agrClient[i][0] != 0xFF && agrClient[i][1] != 0xFF) && (agrClient[i][2] != 0xFF && agrClient[i][3] != 0xFF))
                            {
                                Burn = new BURN_RISO(agrClient[i]);
                                if (Burn.Typ_riso == TYPE_RISO.Wire_2)
                                {
                                    Program_Log.LogError("Read Data: BURN");
                                    Result = Generate_Burn(Burn, Result);
                                }
                                else
                                {
                                    Program_Log.LogError("Read Data: BURN AUTOISO");
                                    Result = Generate_Burn_AutoIso(Burn, Result);
                                }
                            }
                            break;
                        case 3:
                            if ((agrClient[i][0] == 0xFF || agrClient[i][1] == 0xFF) || (agrClient[i][2] == 0xFF || agrClient[i][3] == 0xFF))
                                continue;
                            Program_Log.LogError("Read Data: RCONT");
                            RCONT tmp = new RCONT(agrClient[i]);
                            Result = Generate_RCONT(tmp, Result);
                            break;
                        case 4:
                            if ((agrClient[i][0] == 0xFF || agrClient[i][1] == 0xFF) || (agrClient[i][2] == 0xFF || agrClient[i][3] == 0xFF))
                                continue;
                            Program_Log.LogError("Read Data: DD");
                            DD = new DD_RISO(agrClient[i]);
                            Result = Generate_DDISO(DD, Result);
                            break;
                        case 5:
                            if ((agrClient[i][0] == 0xFF || agrClient[i][1] == 0xFF) || (agrClient[i][2] == 0xFF || agrClient[i][3] == 0xFF))
                                continue;
                            Program_Log.LogError("Read Data: SV1");
                            // SV1 to SV4 only add results; their RISO objects are not kept.
                            Result = Generate_SVnISO(new RISO(agrClient[i]), Result, SV.SV1);
                            break;
                        case 6:
                            if ((agrClient[i][0] == 0xFF || agrClient[i][1] == 0xFF) || (agrClient[i][2] == 0xFF || agrClient[i][3] == 0xFF))
                                continue;
                            Program_Log.LogError("Read Data: SV2");
                            Result = Generate_SVnISO(new RISO(agrClient[i]), Result, SV.SV2);
                            break;
                        case 7:
                            if ((agrClient[i][0] == 0xFF || agrClient[i][1] == 0xFF) || (agrClient[i][2] == 0xFF || agrClient[i][3] == 0xFF))
                                continue;
                            Program_Log.LogError("Read Data: SV3");
                            Result = Generate_SVnISO(new RISO(agrClient[i]), Result, SV.SV3);
                            break;
                        case 8:
                            if ((agrClient[i][0] == 0xFF || agrClient[i][1] == 0xFF) || (agrClient[i][2] == 0xFF || agrClient[i][3] == 0xFF))
                                continue;
                            Program_Log.LogError("Read Data: SV4");
                            Result = Generate_SVnISO(new RISO(agrClient[i]), Result, SV.SV4);
                            break;
                        case 9:
                            if ((agrClient[i][0] == 0xFF || agrClient[i][1] == 0xFF) || (agrClient[i][2] == 0xFF || agrClient[i][3] == 0xFF))
                                continue;
                            Program_Log.LogError("Read Data: SV5");
                            // Only the SV5 block is kept in R2, so it alone decides whether the SV
                            // oscillogram is read and supplies its wire type.
                            R2 = new RISO(agrClient[i]);
                            Result = Generate_SVnISO(R2, Result, SV.SV5);
                            break;
                    }
                }
            }

            // An oscillogram is read only when its pointer is not 0xFFFF and its measurement block
            // was decoded. The page is computed in uint relative to the raw memory's first page:
            // with firstPageNumber 100 and coder.RISO 10, page 100 + (10 − 3) = 107 is read.
            if (coder.RISO != 0xFFFF && R1 != null)
            {
                uint firstPageNumber = raw.GetFirstPageNumberOfRaw(path);
                Result = GenerateOscylo(
                    raw.ReadPageBlock(path, firstPageNumber + (coder.RISO - 3u)),
                    coder.RISO,
                    firstPageNumber,
                    path,
                    Result,
                    R1.Typ_riso,
                    MemoryStructure.ResultIdentificator.OSCYLO_RISO,
                    MemoryStructure.ResultIdentificator.OSCYLO_IL
                );
            }
            // Same pattern for the burn oscillogram, using the burn block's wire type and the
            // BURNOSCYLO identificators.
            if (coder.BURN != 0xFFFF && Burn != null)
            {
                uint firstPageNumber = raw.GetFirstPageNumberOfRaw(path);
                Result = GenerateOscylo(
                    raw.ReadPageBlock(path, firstPageNumber + (coder.BURN - 3u)),
                    coder.BURN,
                    firstPageNumber,
                    path,
                    Result,
                    Burn.Typ_riso,
                    MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO,
                    MemoryStructure.ResultIdentificator.BURNOSCYLO_IL
                );
            }
            // Same pattern for the DD oscillogram, gated by the DD block.
            if (coder.DD != 0xFFFF && DD != null)
            {
                uint firstPageNumber = raw.GetFirstPageNumberOfRaw(path);
                Result = GenerateOscylo(
                    raw.ReadPageBlock(path, firstPageNumber + (coder.DD - 3u)),
                    coder.DD,
                    firstPageNumber,
                    path,
                    Result,
                    DD.Typ_riso,
                    MemoryStructure.ResultIdentificator.DDOSCYLO_RISO,
                    MemoryStructure.ResultIdentificator.DDOSCYLO_IL
                );
            }
            // Same pattern for the SV oscillogram, gated by the SV5 block held in R2.
            if (coder.SV != 0xFFFF && R2 != null)
            {
                uint firstPageNumber = raw.GetFirstPageNumberOfRaw(path);
                Result = GenerateOscylo(
                    raw.ReadPageBlock(path, firstPageNumber + (coder.SV - 3u)),
                    coder.SV,
                    firstPageNumber,
                    path,
                    Result,
                    R2.Typ_riso,
                    MemoryStructure.ResultIdentificator.SVOSCYLO_RISO,
                    MemoryStructure.ResultIdentificator.SVOSCYLO_IL
                );
            }

            // Naming runs after all generators and oscillogram reads, so every result, oscillogram
            // ones included, gets a header name keyed by its identificator's enum name.
            MetersXmlHandler reader = new MetersXmlHandler("header");
            for (int i = 0; i < Result.Results.Count; i++)
            {
                Result.Results[i].Name = reader.GetHeaderName(Result.Results[i].Identificator.ToString());
            }

            return Result;
        }
    }
}
