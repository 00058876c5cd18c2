// LanMeter, PATMOBILE session: part of the LAN meter stand-in (see LanMeter.cs), since no meter device is
// here. It plays the device's side of the library's PATMOBILE text session over the files of the served
// folder (its top level): GET_FILE_CONFIG gets a JSON array of { name, shortName } (the file name without
// and with its extension); GET_FILE_DOWNLOAD;name;shortName;part;END_FRAME gets that part of the file
// (PartSize bytes) or PartNotExist past its end; FILE_UPLOAD_INFO;name;END_FRAME starts the file anew and
// each FILE_UPLOAD;data;END_FRAME adds its data, both answered NextPart. The library takes each TCP read
// as one reply, so each reply goes out in one write, smaller than a network packet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

partial class LanMeter
{
	const int PartSize = 1024;

	static void ServePatMobile(Stream stream)
	{
		List<byte> buffer = new List<byte>();
		byte[] chunk = new byte[65536];
		int read;
		while ((read = stream.Read(chunk, 0, chunk.Length)) > 0)
		{
			buffer.AddRange(chunk.Take(read));
			string text = Encoding.UTF8.GetString(buffer.ToArray());
			if (text != "GET_FILE_CONFIG" && !text.EndsWith(";END_FRAME")) continue;
			byte[] request = buffer.ToArray();
			buffer.Clear();
			Console.WriteLine("  <- " + text.Split(';')[0]);
			byte[] reply = HandlePatMobile(text.Split(';'), request);
			stream.Write(reply, 0, reply.Length);
			Console.WriteLine("  -> " + reply.Length + " bytes");
		}
	}

	static byte[] HandlePatMobile(string[] fields, byte[] request)
	{
		switch (fields[0])
		{
			case "GET_FILE_CONFIG":
				return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(Directory.GetFiles(_data).OrderBy(f => f)
					.Select(f => new { name = Path.GetFileNameWithoutExtension(f), shortName = Path.GetFileName(f) })));
			case "GET_FILE_DOWNLOAD":
				if (!File.Exists(Local(fields[2]))) return Encoding.ASCII.GetBytes("FrameError");
				byte[] file = File.ReadAllBytes(Local(fields[2]));
				int start = int.Parse(fields[3]) * PartSize;
				return start < file.Length ? file.Skip(start).Take(PartSize).ToArray() : Encoding.ASCII.GetBytes("PartNotExist");
			case "FILE_UPLOAD_INFO":
				_upload = Local(fields[1]);
				File.WriteAllBytes(_upload, new byte[0]);
				return Encoding.ASCII.GetBytes("NextPart");
			case "FILE_UPLOAD":
				// The data lies between "FILE_UPLOAD;" and ";END_FRAME" and may itself hold ';'.
				using (FileStream upload = new FileStream(_upload, FileMode.Append))
					upload.Write(request, 12, request.Length - 22);
				return Encoding.ASCII.GetBytes("NextPart");
		}
		return Encoding.ASCII.GetBytes("FrameError");
	}

	static string _upload;
}
