// LanMeter, MMR650 session: part of the LAN meter stand-in (see LanMeter.cs), for the models whose library class
// is NorveLor.Meters.MMR650 or derives from it (MMR640, MMR6500(E), MMR6700(E), TMC650/6500/6700, PAT80/85/86,
// iPAT2/3, the *_Linux models). It serves the files of the folder as MMR650.cs, MMR650CommandBuilder and
// MMRXmlParser expect them: DATABASEINFO lists the files in Clients\ as clients and the files at the top of the
// folder as settings, by file name; FILEREQUEST sends the file back in FILEDATA parts; FILESENDASK and FILEDATA
// store an upload, FILESENDASK with FileOperation Delete deletes. VERIFY is answered as for the PAT815 group.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using SocketXmlServices;

partial class LanMeter
{
	/// <summary>Whether the library's class for the model is MMR650 or one of its descendants.</summary>
	static bool OnMmr650Session()
	{
		Type mmr650 = typeof(XmlBuilder).Assembly.GetType("NorveLor.Meters.MMR650");
		Type model = typeof(XmlBuilder).Assembly.GetType("NorveLor.Meters." + _model);
		return model != null && mmr650.IsAssignableFrom(model);
	}

	/// <summary>The served file for an MMR650 FileType and FileName: clients in Clients\, settings at the top.</summary>
	static string MmrLocal(Dictionary<string, string> p)
	{
		return Local((p["FileType"] == "Client" ? "\\Clients\\" : "\\") + p["FileName"]);
	}

	static void ServeMmr650(Stream stream)
	{
		// Every frame is an XmlFrame: 38-byte XML declaration, then <XmlFrame length="n"...>, n bytes in all.
		byte[] head = new byte[68];
		FileStream upload = null;
		while (ReadExactly(stream, head))
		{
			byte[] rest = new byte[int.Parse(Encoding.UTF8.GetString(head, 56, 12)) - head.Length];
			if (!ReadExactly(stream, rest)) break;
			XmlParser parser = new XmlParser(Encoding.UTF8.GetString(head.Concat(rest).ToArray()));
			Dictionary<string, string> p = parser.Parameters;
			Console.WriteLine("  <- " + parser.Command);
			switch (parser.Command)
			{
				case "DATABASEINFO":
					XmlDocument document = new XmlDocument();
					XmlElement root = (XmlElement)document.AppendChild(document.CreateElement("XmlFrame"));
					document.InsertBefore(document.CreateXmlDeclaration("1.0", "utf-8", null), root);
					root.SetAttribute("length", "000000000000");
					((XmlElement)root.AppendChild(document.CreateElement("Command"))).SetAttribute("value", "DATABASEINFO");
					XmlNode clients = root.AppendChild(document.CreateElement("Clients"));
					foreach (string path in Directory.Exists(Local("Clients")) ? Directory.GetFiles(Local("Clients")).OrderBy(f => f).ToArray() : new string[0])
					{
						XmlElement client = (XmlElement)clients.AppendChild(document.CreateElement("Client"));
						client.SetAttribute("fileName", Path.GetFileName(path));
						client.SetAttribute("clientName", Path.GetFileNameWithoutExtension(path));
					}
					XmlNode settings = root.AppendChild(document.CreateElement("Settings"));
					foreach (string path in Directory.GetFiles(_data).OrderBy(f => f))
						((XmlElement)settings.AppendChild(document.CreateElement("Setting"))).SetAttribute("fileName", Path.GetFileName(path));
					root.SetAttribute("length", Encoding.UTF8.GetByteCount(document.InnerXml).ToString("D12"));
					byte[] frame = Encoding.UTF8.GetBytes(document.InnerXml);
					stream.Write(frame, 0, frame.Length);
					Console.WriteLine("  -> DATABASEINFO");
					break;
				case "FILEREQUEST":
					if (!File.Exists(MmrLocal(p)))
					{
						Send(stream, "REQUESTEDFILENOTFOUND", new Dictionary<string, string>());
						break;
					}
					// Parts of 1024 bytes, the size of the library's own upload parts; an empty file is one empty part.
					byte[] content = File.ReadAllBytes(MmrLocal(p));
					int count = Math.Max(1, (content.Length + 1023) / 1024);
					for (int i = 0; i < count; i++)
						Send(stream, "FILEDATA", new Dictionary<string, string> {
							{ "PartIndex", (i + 1).ToString() }, { "PartCount", count.ToString() }, { "fileDestinition", p["fileDestinition"] },
							{ "FileData", Convert.ToBase64String(content, i * 1024, Math.Min(1024, content.Length - i * 1024)) } });
					break;
				case "FILESENDASK":
					if (p.ContainsKey("FileOperation") && p["FileOperation"] == "Delete")
					{
						bool found = File.Exists(MmrLocal(p));
						File.Delete(MmrLocal(p));
						Send(stream, found ? "FILEDELETED" : "FILEMISSING", new Dictionary<string, string>());
					}
					else
						Send(stream, "FILESENDASK_RESPONSE", new Dictionary<string, string> { { "Response", File.Exists(MmrLocal(p)) ? "ERROR:ClientExists"
							: new DriveInfo(Path.GetFullPath(_data)).AvailableFreeSpace < long.Parse(p["FileSize"]) ? "ERROR:LowDiskSpace" : "YES" } });
					break;
				case "FILEDATA":
					if (p["PartIndex"] == "1")
					{
						Directory.CreateDirectory(Path.GetDirectoryName(MmrLocal(p)));
						upload = File.Create(MmrLocal(p));
					}
					byte[] part = Convert.FromBase64String(p["FileData"]);
					upload.Write(part, 0, part.Length);
					if (p["PartIndex"] == p["PartCount"])
					{
						upload.Close();
						Console.WriteLine("  stored " + MmrLocal(p));
					}
					break;
				default:
					HandlePat815(stream, parser.Command, p, new byte[0]);
					break;
			}
		}
		if (upload != null) upload.Close();
	}
}
