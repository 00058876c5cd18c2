using System;
using System.IO;
using System.Xml;

/// <summary>
/// Reads the texts of a language file. The file is XML: under the root element (usually
/// "Settings") one &lt;section name="..."&gt; element per form or control, holding one
/// &lt;key name="..." value="..." /&gt; element per entry. An entry's plain text is its "value"
/// attribute; other attributes (Text, Text1, Text2, Tip, TextTitle, ...) are read by name.
/// </summary>
public class Napisy
{
    private XmlDocument document;

    /// <summary>
    /// Loads the file; a missing file gives an empty document (Lang's only call passes false, so
    /// nothing is written).
    /// </summary>
    public Napisy(string fileName, string rootName, bool createIfMissing)
    {
        document = new XmlDocument();
        if (File.Exists(fileName))
            document.Load(fileName);
        else
            document.AppendChild(document.CreateElement(rootName));
    }

    public Napisy(Stream file)
    {
        document = new XmlDocument();
        document.Load(file);
    }

    public Napisy(XmlDocument xmlDocument)
    {
        document = xmlDocument;
    }

    /// <summary>
    /// The key element, or null when the section or the key is missing.
    /// </summary>
    private XmlElement FindKey(string section, string name)
    {
        if (document == null || document.DocumentElement == null || section == null || name == null) return null;
        foreach (XmlNode s in document.DocumentElement.ChildNodes)
        {
            XmlElement sectionElement = s as XmlElement;
            if (sectionElement == null || sectionElement.Name != "section" || sectionElement.GetAttribute("name") != section) continue;
            foreach (XmlNode k in sectionElement.ChildNodes)
            {
                XmlElement keyElement = k as XmlElement;
                if (keyElement != null && keyElement.Name == "key" && keyElement.GetAttribute("name") == name)
                    return keyElement;
            }
        }
        return null;
    }

    /// <summary>
    /// The named attribute of the entry, or defaultValue when the entry or the attribute is missing.
    /// </summary>
    public string ReadStringExactValue(string section, string name, string valueName, string defaultValue)
    {
        XmlElement key = FindKey(section, name);
        if (key == null || !key.HasAttribute(valueName)) return defaultValue;
        return key.GetAttribute(valueName);
    }

    public string ReadStringExactValue(string section, string name, string valueName)
    {
        return ReadStringExactValue(section, name, valueName, "");
    }

    /// <summary>
    /// The entry's plain text (its "value" attribute), or defaultValue.
    /// </summary>
    public string ReadString(string section, string name, string defaultValue)
    {
        return ReadStringExactValue(section, name, "value", defaultValue);
    }

    public string ReadString(string section, string name)
    {
        return ReadString(section, name, "");
    }
}
