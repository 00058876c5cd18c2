/*
 * Holds process-wide static settings. The meter model and its display name come from the serial
 * number's prefix, while version data, program paths, serial-port parameters and data-file paths
 * are read from an XML document. Both loaders turn off external resolution, pass the root element
 * to Parse, and swallow every error. Parse fills each group only when its element exists. A
 * missing child inside a group throws to the outer handler, which stops the rest of that group and
 * all later groups while keeping values already set.
 */
using System;
using System.Xml;
using System.IO;


public class xmlConfiguration
{
    public enum PAT8XX
    {
        NaN = 0,

        METROiPAT = 1,
        PAT810 = 2,
        PAT815 = 3,
        PAT820 = 4,
        PAT810plus = 5,
        PAT815plus = 6,
        PAT820plus = 7,
        METROiPATplus = 8,
        PAT8x = 9,
    }

    /// <summary>
    /// Set only by GenerateMeterModel.
    /// </summary>
    public static string meterNameText;

    public static string interfaceVersion;
    public static string pcbVersion;

    public static string familyName;

    public static string MainInterface;
    public static string ClientsList;
    /// <summary>
    /// This default survives unless a path element supplies updateInterface.
    /// </summary>
    public static string UpdateInterface = "updateInterface.exe";
    public static string PCConnectionProvider;
    public static string Watchdog;

    public static string autoProcedureFile;
    public static string autoProcedureCustomFile;
    public static string settingsFilePath;
    public static string meterConfigurationFile;
    public static string usersFilePath;

    public static string SerialPort_Name;
    public static string SerialPort_BaudRate;
    public static string SerialPort_Parity;
    public static string SerialPort_DataBits;
    public static string SerialPort_StopBits;

    public static string SN;
    public static DateTime nextCalibrationDate;

    public static PAT8XX PAT_Model = PAT8XX.NaN;

    /// <summary>
    /// Matching is on the first two letters, case-sensitive. For example, "DM…" gives PAT815plus
    /// and "PAT-815+", while an unknown prefix gives NaN and "PAT-???". A null serial number
    /// throws.
    /// </summary>
    public static void GenerateMeterModel(string _SN)
    {
        SN = _SN;

        if (SN.StartsWith("BN")) PAT_Model = PAT8XX.PAT810;
        else if (SN.StartsWith("BO")) PAT_Model = PAT8XX.METROiPAT;
        else if (SN.StartsWith("BP")) PAT_Model = PAT8XX.PAT815;
        else if (SN.StartsWith("BJ")) PAT_Model = PAT8XX.PAT820;
        else if (SN.StartsWith("DL")) PAT_Model = PAT8XX.PAT810plus;
        else if (SN.StartsWith("DM")) PAT_Model = PAT8XX.PAT815plus;
        else if (SN.StartsWith("DN")) PAT_Model = PAT8XX.PAT820plus;
        else if (SN.StartsWith("DO")) PAT_Model = PAT8XX.METROiPATplus;
        else if (SN.StartsWith("JJ")) PAT_Model = PAT8XX.PAT8x;
        else PAT_Model = PAT8XX.NaN;

        switch (PAT_Model)
        {
            case PAT8XX.METROiPAT:
                meterNameText = "METROiPAT";
                break;
            case PAT8XX.PAT810:
                meterNameText = "PAT-810";
                break;
            case PAT8XX.PAT815:
                meterNameText = "PAT-815";
                break;
            case PAT8XX.PAT820:
                meterNameText = "PAT-820";
                break;
            case PAT8XX.METROiPATplus:
                meterNameText = "METROiPAT+";
                break;
            case PAT8XX.PAT810plus:
                meterNameText = "PAT-810+";
                break;
            case PAT8XX.PAT815plus:
                meterNameText = "PAT-815+";
                break;
            case PAT8XX.PAT820plus:
                meterNameText = "PAT-820+";
                break;
            case PAT8XX.PAT8x:
                meterNameText = "PAT-8x";
                break;
            default:
                meterNameText = "PAT-???";
                break;
        }

    }


    // Wczytywanie Uchwytu 
    public static void LoadXMLConfigurator(StreamReader memory)
    {
        try
        {
            XmlDocument xDoc = new XmlDocument();
            // With no resolver the loader fetches no external DTD or entity that the document
            // refers to.
            xDoc.XmlResolver = null;
            xDoc.Load(memory);
            XmlNode root = xDoc.DocumentElement;
            Parse(root);
            root = null;
            xDoc = null;
        }
        catch (Exception)
        { /* do nothing */ }
        // Runs whether or not loading succeeded.
        GC.Collect();
    }
    // Wczytywanie Urządzenia
    public static bool LoadXMLConfigurator()
    {
        // Returns true once the file loads as XML. Parse swallows its own errors, so true does not
        // mean every field was found.
        try
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(@"\Storage Card\globalInfo.xml");
            XmlNode root = xDoc.DocumentElement;
            Parse(root);
            root = null;
            xDoc = null;
            GC.Collect();
            return true;
        }
        catch (Exception)
        { /* do nothing */ }
        GC.Collect();
        return false;
    }

    private static void Parse(XmlNode root)
    {
        try
        {
#region Dane na temat wersji
            //Dane na temat wersji
            XmlNode version = root.SelectSingleNode("version");
            if (version != null)
            {
                try
                {
                    // A missing familyName falls back to "AFE815", but a missing intefaceVersion
                    // or PCB below goes to the outer handler.
                    familyName = (String)version.SelectSingleNode("familyName").InnerText.Clone();
                }
                catch
                {
                    familyName = "AFE815";
                }
                // The element is looked up as intefaceVersion exactly, so the XML must use that
                // spelling.
                interfaceVersion = (String)version.SelectSingleNode("intefaceVersion").InnerText.Clone();
                pcbVersion = (String)version.SelectSingleNode("PCB").InnerText.Clone();
            }
            version = null;
#endregion
#region Zdefiniowane ścieżki
            // The same variable is reused for each section node.
            version = root.SelectSingleNode("path");
            if (version != null)
            {
                MainInterface = (String)version.SelectSingleNode("mainInterface").InnerText.Clone();
                ClientsList = (String)version.SelectSingleNode("clientsList").InnerText.Clone();
                UpdateInterface = (String)version.SelectSingleNode("updateInterface").InnerText.Clone();
                PCConnectionProvider = (String)version.SelectSingleNode("PCConnectionProvider").InnerText.Clone();
                Watchdog = (String)version.SelectSingleNode("Watchdog").InnerText.Clone();
            }
            version = null;
#endregion
#region Konfiguracja portu
            version = root.SelectSingleNode("SerialPort");
            if (version != null)
            {
                // Port settings are kept as text and are not converted here.
                SerialPort_Name = (String)version.SelectSingleNode("PortName").InnerText.Clone();
                SerialPort_BaudRate = (String)version.SelectSingleNode("BaudRate").InnerText.Clone();
                SerialPort_Parity = (String)version.SelectSingleNode("Parity").InnerText.Clone();
                SerialPort_DataBits = (String)version.SelectSingleNode("DataBits").InnerText.Clone();
                SerialPort_StopBits = (String)version.SelectSingleNode("StopBits").InnerText.Clone();
            }
            version = null;
#endregion
#region zdefiniowane ścieżki w interfejsie głównym
            version = root.SelectSingleNode("mainInterface");
            if (version != null)
            {
                // Data-file paths for the main interface are read last, so any failure in an
                // earlier section leaves them unset.
                autoProcedureFile = (String)version.SelectSingleNode("autoProcedureFile").InnerText.Clone();
                autoProcedureCustomFile = (String)version.SelectSingleNode("autoProcedureCustomFile").InnerText.Clone();
                settingsFilePath = (String)version.SelectSingleNode("settingsFilePath").InnerText.Clone();
                meterConfigurationFile = (String)version.SelectSingleNode("meterConfigurationFile").InnerText.Clone();
                usersFilePath = (String)version.SelectSingleNode("usersFilePath").InnerText.Clone();
            }
            version = null;
#endregion
            root = null;
        }
        catch (Exception)
        { /* do nothing */ }
    }

}
