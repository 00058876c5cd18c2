// DASLread example: does the COM client's part and no more (under Mono the class is used as a plain .NET
// class). InitLib with a dump file, StartReadingDevice with a data file and a header, polls
// GetProgressReadingDevice until the download ends, CloseLib, then prints the data file.
//   mono DASLreadExample.exe [data file] [dump file]
using System;
using System.IO;
using System.Threading;
using DASLread;

class Program
{
	static int Main(string[] args)
	{
		string dataFile = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "DASLread.txt");
		string dumpFile = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "DASLread.dump");
		File.Delete(dataFile);

		DASLreadClass reader = new DASLreadClass();
		reader.InitLib(dumpFile);
		reader.StartReadingDevice(dataFile, "DASLread example " + DateTime.Now);
		int progress;
		while ((progress = reader.GetProgressReadingDevice()) == (int)DASLreadClass.DASLreadPROGRES.PROGRES_SEARCH
			|| progress == (int)DASLreadClass.DASLreadPROGRES.PROGRES_READ_CONF
			|| progress >= (int)DASLreadClass.DASLreadPROGRES.PROGRES_READ_DATA)
		{
			Console.WriteLine("progress " + progress);
			Thread.Sleep(500);
		}
		Console.WriteLine("ended in " + (DASLreadClass.DASLreadPROGRES)progress);
		reader.CloseLib();

		if (File.Exists(dataFile))
			Console.Write(File.ReadAllText(dataFile));
		return progress == (int)DASLreadClass.DASLreadPROGRES.PROGRES_DATA_OK ? 0 : 1;
	}
}
