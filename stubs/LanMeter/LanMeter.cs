// LanMeter: a stand-in for a meter on the LAN link, because no meter device is here. A small console
// program that plays the device's side for the NorveLor library:
// - it answers the library's UDP BROADCAST frame with a BROADCASTRESPONSE carrying the meter name,
//   software version and serial number given on its command line;
// - it serves TCP as the library's code for the model expects it:
//   PAT815 group (PAT815, PAT820, METROiPAT, and PAT95/96 on the same protocol): PATDataBuilder XML frames
//     (VERIFY, DATABASEINFO, FILEREQUEST, FILEINFO, FILE, FILEDELETE), serving and storing the files of a
//     folder that stands for the meter's disc (client databases in Clients\, *.proc files in Autotests\);
//     INTERNALDATA comes back as it came, as a loopback device would;
//   PATMOBILE: its text session over the files of a folder (PatMobile.cs);
//   MMR650 and the models derived from it: the MMR650 session over the files of a folder (Mmr650.cs);
//   MZC310S: its binary bank/cell memory (last cell of a bank, one 34-byte record per cell), with the records
//     built from a text data file (one line per cell: bank cell 2P|4P 230|220 Un Uz F Ik Zs Rs Xs).
// Ports come from the library's own catalogue (Meters.xml); frames are built with the library's
// XmlBuilder/XmlParser and CRC. Run it only inside a network namespace (see netns-run.sh).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using NorveLor.Meters.DatabaseInfo;
using SocketXmlServices;

partial class LanMeter
{
	static string _model, _meterName, _version, _serial, _data, _pin;

	static int Main(string[] args)
	{
		if (args.Length < 5)
		{
			Console.Error.WriteLine("usage: LanMeter.exe <catalogue model: MZC310S, PATMOBILE, one of the PAT815 group or of the MMR650 session> <meter name> <software version> <serial number> <data file (MZC310S) | folder> [pin]");
			return 2;
		}
		_model = args[0]; _meterName = args[1]; _version = args[2]; _serial = args[3]; _data = args[4];
		_pin = args.Length > 5 && args[5] != "" ? args[5] : null;
		int udpPort, tcpPort;
		CataloguePorts(_model, out udpPort, out tcpPort);

		new Thread(() => AnswerBroadcasts(udpPort)) { IsBackground = true }.Start();
		TcpListener listener = new TcpListener(IPAddress.Any, tcpPort);
		listener.Start();
		Console.WriteLine("LanMeter {0} '{1}' {2} SN {3}: UDP {4}, TCP {5}, data {6}", _model, _meterName, _version, _serial, udpPort, tcpPort, _data);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => Serve(client)) { IsBackground = true }.Start();
		}
	}

	/// <summary>The model's Socket ports from the catalogue, else the catalogue's DefaultSocketSettings.</summary>
	static void CataloguePorts(string model, out int udpPort, out int tcpPort)
	{
		XmlDocument catalogue = new XmlDocument();
		catalogue.Load(typeof(XmlBuilder).Assembly.GetManifestResourceStream("NorveLor.Meters.Meters.xml"));
		XmlNode socket = catalogue.DocumentElement.SelectSingleNode(model + "/Interfaces/Socket");
		if (socket == null || socket.SelectSingleNode("TcpPort") == null) socket = catalogue.DocumentElement.SelectSingleNode("DefaultSocketSettings");
		udpPort = int.Parse(socket.SelectSingleNode("UdpPort").Attributes["value"].Value);
		tcpPort = int.Parse(socket.SelectSingleNode("TcpPort").Attributes["value"].Value);
	}

	static void AnswerBroadcasts(int udpPort)
	{
		UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Any, udpPort));
		while (true)
		{
			IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
			byte[] request = udp.Receive(ref sender);
			try
			{
				if (new XmlParser(Encoding.UTF8.GetString(request)).Command != "BROADCAST") continue;
			}
			catch (Exception) { continue; }
			byte[] response = Frame("BROADCASTRESPONSE", new Dictionary<string, string> {
				{ "meterName", _meterName }, { "meterVersion", _version }, { "meterSerialNumber", _serial } });
			udp.Send(response, response.Length, sender);
			Console.WriteLine("BROADCAST from {0}: answered", sender);
		}
	}

	static void Serve(TcpClient client)
	{
		Console.WriteLine("TCP connection from {0}", client.Client.RemoteEndPoint);
		try
		{
			using (NetworkStream stream = client.GetStream())
			{
				if (_model == "MZC310S") ServeMzc310s(stream);
				else if (OnMmr650Session()) ServeMmr650(stream);
				else if (_model == "PATMOBILE") ServePatMobile(stream);
				else ServePat815(stream);
			}
		}
		catch (Exception e) { Console.WriteLine("connection ended: " + e.Message); }
		client.Close();
	}

	#region PAT815 group: PATDataBuilder frames

	static byte[] Frame(string command, Dictionary<string, string> parameters)
	{
		return new XmlBuilder { Command = command, Parameters = parameters }.Stream.ToArray();
	}

	static void Send(Stream stream, string command, Dictionary<string, string> parameters)
	{
		byte[] frame = Frame(command, parameters);
		stream.Write(frame, 0, frame.Length);
		Console.WriteLine("  -> " + command);
	}

	/// <summary>A device path ("\Clients\a.xml") inside the served folder.</summary>
	static string Local(string devicePath)
	{
		return Path.Combine(_data, devicePath.Replace('\\', '/').TrimStart('/'));
	}

	static void ServePat815(Stream stream)
	{
		List<byte> buffer = new List<byte>();
		byte[] chunk = new byte[65536];
		int read;
		while ((read = stream.Read(chunk, 0, chunk.Length)) > 0)
		{
			buffer.AddRange(chunk.Take(read));
			// A frame: 38-byte XML declaration, then <XmlFrame length="n"...> or <FileFrame length="n"
			// fileLength="m"...> and, for a FileFrame, m bytes of file after the n bytes of XML.
			while (buffer.Count >= 100)
			{
				byte[] bytes = buffer.ToArray();
				bool isFile = Encoding.UTF8.GetString(bytes, 38, 10) == "<FileFrame";
				int xmlLength = int.Parse(Encoding.UTF8.GetString(bytes, isFile ? 57 : 56, 12));
				int fileLength = isFile ? int.Parse(Encoding.UTF8.GetString(bytes, 83, 12)) : 0;
				if (bytes.Length < xmlLength + fileLength) break;
				XmlParser parser = new XmlParser(Encoding.UTF8.GetString(bytes, 0, xmlLength));
				byte[] file = new byte[fileLength];
				Array.Copy(bytes, xmlLength, file, 0, fileLength);
				buffer.RemoveRange(0, xmlLength + fileLength);
				Console.WriteLine("  <- " + parser.Command);
				HandlePat815(stream, parser.Command, parser.Parameters, file);
			}
		}
	}

	static void HandlePat815(Stream stream, string command, Dictionary<string, string> p, byte[] file)
	{
		switch (command)
		{
			case "VERIFY":
				Send(stream, _pin == null || p["pinCode"] == _pin ? "CONNECTED" : "PININVALID", new Dictionary<string, string>());
				break;
			case "DATABASEINFO":
				Send(stream, "DATABASEINFO", new Dictionary<string, string> { { "xmlData", Encoding.UTF8.GetString(DatabaseInformation.Serialize(DiscLayout())) } });
				break;
			case "FILEREQUEST":
				if (!File.Exists(Local(p["filePath"])))
				{
					Send(stream, "REQUESTEDFILENOTFOUND", new Dictionary<string, string>());
					break;
				}
				using (FileStream content = File.OpenRead(Local(p["filePath"])))
				{
					// The FileFrame carries the caller's destination, where PATDataBuilder stores the file.
					byte[] header = new XmlBuilder { Command = "FILE", File = content, Parameters = new Dictionary<string, string> {
						{ "filePath", p["filePath"] }, { "fileDestinition", p["fileDestinition"] } } }.Stream.ToArray();
					byte[] frame = new byte[header.Length + content.Length];
					header.CopyTo(frame, 0);
					content.Read(frame, header.Length, (int)content.Length);
					stream.Write(frame, 0, frame.Length);
					Console.WriteLine("  -> FILE " + p["filePath"] + " (" + content.Length + " bytes)");
				}
				break;
			case "FILEINFO":
				if (File.Exists(Local(p["fileDestinition"])))
					Send(stream, "FILEEXISTS", new Dictionary<string, string>());
				else if (new DriveInfo(Path.GetFullPath(_data)).AvailableFreeSpace < long.Parse(p["fileSize"]))
					Send(stream, "NOTENOUGHSPACE", new Dictionary<string, string>());
				else
					Send(stream, "FILENOTFOUND", new Dictionary<string, string> { { "fileDestinition", p["fileDestinition"] } });
				break;
			case "FILE":
				Directory.CreateDirectory(Path.GetDirectoryName(Local(p["fileDestinition"])));
				File.WriteAllBytes(Local(p["fileDestinition"]), file);
				Console.WriteLine("  stored " + p["fileDestinition"] + " (" + file.Length + " bytes)");
				break;
			case "INTERNALDATA":
				// A loopback: the bytes come back as they came.
				Send(stream, "INTERNALDATA", p);
				break;
			case "FILEDELETE":
				if (File.Exists(Local(p["fileDestinition"])))
				{
					File.Delete(Local(p["fileDestinition"]));
					Send(stream, "FILEDELETED", new Dictionary<string, string>());
				}
				else
					Send(stream, "FILEMISSING", new Dictionary<string, string>());
				break;
		}
	}

	/// <summary>
	/// The meter's file layout as DATABASEINFO reports it, from the served folder: every file in
	/// Clients\ is a client database, every *.proc in Autotests\ a default autotest file; the
	/// settings, users and meter configuration files and Update\ only where the folder holds them.
	/// </summary>
	static DatabaseInformation DiscLayout()
	{
		DatabaseInformation layout = new DatabaseInformation();
		layout.ClientsDirectory = "\\Clients\\";
		foreach (string path in Directory.Exists(Local("Clients")) ? Directory.GetFiles(Local("Clients")).OrderBy(f => f).ToArray() : new string[0])
			layout.Clients.Add(new ClientInformation { Path = "\\Clients\\" + Path.GetFileName(path), Description = Path.GetFileNameWithoutExtension(path) });
		layout.SettingsFilePath = Held("\\settings.sqlite");
		layout.UsersFilePath = Held("\\users.sqlite");
		layout.UpdateDirectory = Held("\\Update\\");
		layout.MeterConfigurationFilePath = Held("\\meterConfiguration.sqlite");
		layout.DefaultAutotestsFilePaths = (Directory.Exists(Local("Autotests")) ? Directory.GetFiles(Local("Autotests"), "*.proc").OrderBy(f => f).ToArray() : new string[0])
			.Select(f => "\\Autotests\\" + Path.GetFileName(f)).ToList();
		layout.UsersAutotestsFilePaths = new List<string>();
		return layout;
	}

	/// <summary>The device path if the served folder holds it, else null (not announced).</summary>
	static string Held(string devicePath)
	{
		return File.Exists(Local(devicePath)) || Directory.Exists(Local(devicePath)) ? devicePath : null;
	}

	#endregion

	#region MZC310S: bank/cell memory

	static byte[] AddCrc(byte[] data)
	{
		Type crc = typeof(XmlBuilder).Assembly.GetType("NorveLor.CommunicationHandlers.Crc");
		return (byte[])crc.GetMethod("Add", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { data });
	}

	/// <summary>
	/// The cells of the data file: key bank*256+cell, value the 32-byte record (flags, nominal
	/// voltage, then Un Uz F Ik Zs Rs Xs as big-endian floats).
	/// </summary>
	static Dictionary<int, byte[]> ReadCells()
	{
		Dictionary<int, byte[]> cells = new Dictionary<int, byte[]>();
		foreach (string line in File.ReadAllLines(_data))
		{
			string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (f.Length < 11 || f[0].StartsWith("#")) continue;
			List<byte> record = new List<byte> { 0, (byte)(f[2] == "2P" ? 0x01 : 0x02), (byte)(f[3] == "230" ? 1 : 0), 0 };
			for (int i = 4; i < 11; i++)
				record.AddRange(BitConverter.GetBytes(float.Parse(f[i], CultureInfo.InvariantCulture)).Reverse());
			cells[int.Parse(f[0]) * 256 + int.Parse(f[1])] = record.ToArray();
		}
		return cells;
	}

	static void ServeMzc310s(Stream stream)
	{
		byte[] request = new byte[5];
		while (ReadExactly(stream, request))
		{
			Dictionary<int, byte[]> cells = ReadCells();
			byte[] reply;
			if (request[0] == 0x6F)
			{
				// Last cell in bank: banks 1 to 10 come as codes 4 to 13.
				int bank = request[1] - 3;
				int last = cells.Keys.Where(k => k / 256 == bank).Select(k => k % 256).DefaultIfEmpty(0).Max();
				reply = AddCrc(new byte[] { (byte)last, 0, 0, 0 });
			}
			else if (request[0] == 0x44)
			{
				byte[] record;
				reply = cells.TryGetValue(request[1] * 256 + request[2], out record) ? AddCrc(record) : new byte[] { 255, 240, 30 };
			}
			else continue;
			stream.Write(reply, 0, reply.Length);
			Console.WriteLine("  {0:X2} {1} {2} -> {3} bytes", request[0], request[1], request[2], reply.Length);
		}
	}

	static bool ReadExactly(Stream stream, byte[] buffer)
	{
		for (int done = 0, n; done < buffer.Length; done += n)
			if ((n = stream.Read(buffer, done, buffer.Length - done)) == 0) return false;
		return true;
	}

	#endregion
}
