/*
 * Moves printer header settings between the meter's six 256-byte memory pages and a ResultSet.
 * Both constructors use language templates stored as embedded resources, which streamToByteArray
 * cuts into six pages. The page-list constructor decodes three text fields from the last page and
 * detects the language by comparing the first page with the PL template. The ResultSet constructor
 * builds the pages to send: five template pages of the chosen language plus a sixth page carrying
 * the three texts in 32-byte slots.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PAT.PAT805
{
    class PrinterSettings
    {
        private Result result;
        public ResultSet ResultSet = new ResultSet();

        public List<List<byte>> PrinterPage;
        public List<byte> PrinterData;

        List<byte[]> _dataPL;
        List<byte[]> _dataEN;

        public PrinterSettings(List<byte[]> dataAll)
        {
            // Failures here are swallowed and leave the template null; if that happens to the PL
            // template, checkPrinterLang's own catch then reports PL.
            try {
                Stream capture_pl_stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("NorveLor.Meters.PAT.PAT805.Settings.Printer.capture_pl.txt");
                Stream capture_en_stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("NorveLor.Meters.PAT.PAT805.Settings.Printer.capture_en.txt");

                _dataPL = this.streamToByteArray(capture_pl_stream);
                _dataEN = this.streamToByteArray(capture_en_stream);
            }
            catch(Exception)
            {}


            // Only the last page is decoded here. Its three fields start at offsets 0, 32 and 64,
            // and 31 bytes of each are read without trimming any padding.
            byte[] data_3page = dataAll[dataAll.Count - 1];



            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.COMPANY_NAME_1;
            result.Value = Encoding.GetEncoding("windows-1250").GetString(data_3page, 0, 31);
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.COMPANY_NAME_2;
            result.Value = Encoding.GetEncoding("windows-1250").GetString(data_3page, 32, 31);
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.NR_TEL;
            result.Value = Encoding.GetEncoding("windows-1250").GetString(data_3page, 64, 31);
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.Printer_Lang;
            result.Value = checkPrinterLang(dataAll);
            ResultSet.Results.Add(result);
        }


        /// <summary>
        /// Expects Results 0 to 2 to hold the three texts and Results 3 the language; any value
        /// other than "EN" selects the PL template.
        /// </summary>
        public PrinterSettings(ResultSet ResultConfig)
        {
            PrinterPage = new List<List<byte>>();
            if (ResultConfig.Results[3].Value == "EN") {
                Stream capture_en_stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("NorveLor.Meters.PAT.PAT805.Settings.Printer.capture_en.txt");
                _dataEN = this.streamToByteArray(capture_en_stream);
                PrinterPage.Add(new List<byte>(_dataEN[0]));
                PrinterPage.Add(new List<byte>(_dataEN[1]));
                PrinterPage.Add(new List<byte>(_dataEN[2]));
                PrinterPage.Add(new List<byte>(_dataEN[3]));
                PrinterPage.Add(new List<byte>(_dataEN[4]));
            }
            else {
                Stream capture_pl_stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("NorveLor.Meters.PAT.PAT805.Settings.Printer.capture_pl.txt");
                _dataPL = this.streamToByteArray(capture_pl_stream);
                PrinterPage.Add(new List<byte>(_dataPL[0]));
                PrinterPage.Add(new List<byte>(_dataPL[1]));
                PrinterPage.Add(new List<byte>(_dataPL[2]));
                PrinterPage.Add(new List<byte>(_dataPL[3]));
                PrinterPage.Add(new List<byte>(_dataPL[4]));
            }

            // The sixth page starts as 256 bytes of 0xFF, so bytes past each text and its
            // terminator keep that fill.
            PrinterData = new List<byte>(256);
            for (int i = 0; i < PrinterData.Capacity; i++)
                PrinterData.Add(0xFF);

            for(int k = 0; k < 3; k++)
            {
                // Each text goes into its own 32-byte slot at k * 32; e.g. "ABC" for k = 1 fills
                // bytes 32–34 and gets a 0x00 at 35.
                byte[] stringBytes = Encoding.GetEncoding("windows-1250").GetBytes(ResultConfig.Results[k].Value.ToCharArray());
                for(int i = 0; i < stringBytes.Length; i++)
                {
                    PrinterData[(k * 32) + i] = stringBytes[i];
                    // A terminator is added after the last byte only when that byte is nonzero; a
                    // text of up to 31 bytes keeps it inside its slot.
                    if(i == (stringBytes.Length - 1))
                        if (stringBytes[i] != 0)
                            PrinterData[(k * 32) + i + 1] = 0x00;
                }
            }

            PrinterPage.Add(PrinterData);
        }

        /// <summary>
        /// Copies the whole stream into memory, then cuts the first 1536 bytes into six 256-byte
        /// pages. Extra bytes are ignored, and a shorter stream makes Array.Copy throw.
        /// </summary>
        public List<byte[]> streamToByteArray(Stream stream)
        {
            List<byte[]> to_return = new List<byte[]>();

            byte[] buffer = new byte[1536];
            using (MemoryStream ms = new MemoryStream()) {
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    ms.Write(buffer, 0, read);
                byte[] all_data = ms.ToArray();

                for (int i = 0; i < 6; i++)
                {
                    byte[] page_data_return = new byte[256];
                    Array.Copy(all_data, i * 256, page_data_return, 0, 256);
                    to_return.Add(page_data_return);
                }

                return to_return;
            }
        }

        /// <summary>
        /// Returns EN as soon as any byte of the device's first page differs from the PL template's
        /// first page. It returns PL when all bytes match, and PL on any exception.
        /// </summary>
        private string checkPrinterLang(List<byte[]> dataAll)
        {
            try
            {
                for (int i = 0; i < _dataPL[0].Length; i++)
                {
                    if (dataAll[0][i] != _dataPL[0][i])
                        return "EN";
                }

                return "PL";
            }
            catch (Exception)
            {
                return "PL";
            }
        }
    }
}
