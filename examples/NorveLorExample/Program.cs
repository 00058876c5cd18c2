// NorveLor example: does a host program's part and no more. It gives the library a parent control,
// makes a Fetcher (with the meter's IP address from the command line, if given), lists the meter models,
// searches, prints each meter found (model, name, software version, serial number), then reads the first
// meter's memory structures and prints them. With no meter it says so and ends.
//   mono NorveLorExample.exe [meter IP address]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NorveLor.DataProviders;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;

class Program
{
	[STAThread]
	static int Main(string[] args)
	{
		// The host's window: meters raise their events on its thread, so this thread pumps messages while it waits.
		Control parent = new Control();
		parent.CreateControl();
		Fetcher.ParentControl = parent;

		Fetcher fetcher = args.Length > 0 ? new Fetcher(args[0]) : new Fetcher();
		List<Meter.MeterModel> models = fetcher.ListOfMeterModels();
		Console.WriteLine("Meter models: " + string.Join(", ", models));

		bool searchFinished = false;
		fetcher.MeterSearchFinished += (s, e) => searchFinished = true;
		fetcher.SearchMeters(models);
		Wait(() => searchFinished, 60000);
		List<Meter> meters = fetcher.AvailableMeters.ToList();
		fetcher.Dispose();
		if (meters.Count == 0)
		{
			Console.WriteLine("No meter found.");
			return 1;
		}
		foreach (Meter m in meters)
			Console.WriteLine("Found {0}: name {1}, software version {2}, serial number {3}, on {4}", m.Model, m.BasicInformation.MeterName,
				m.BasicInformation.SoftwareVersion, m.BasicInformation.SerialNumber, m.InterfaceDescription);

		Meter meter = meters[0];
		StructureConfig config = null;
		MemoryStructure structure = null;
		string error = null;
		meter.OperationError += (s, e) => error = e.ErrorType.ToString();
		meter.ConfigRetrievingFinished += (s, e) => config = e.Config;
		meter.StructureReadingFinished += (s, e) => structure = e.Structure;
		foreach (MemoryStructure.MemoryType type in meter.SupportedStructures)
		{
			Console.WriteLine("{0}:", type);
			config = null;
			structure = null;
			error = null;
			try
			{
				meter.RetrieveStructureConfig(type);
				if (!Wait(() => config != null || error != null, 60000) || config == null) throw new Exception(error ?? "no reply");
				FilesConfig files = config as FilesConfig;
				if (files != null)
				{
					// A file memory: list the files, then download the first one that has a path.
					foreach (FileParameters file in files.AvailableFiles)
						Console.WriteLine("  {0}: {1}", file.Type, file.Path);
					files.SelectedFile = files.AvailableFiles.FirstOrDefault(f => f.Type == FileParameters.FileType.Client);
					if (files.SelectedFile == null) continue;
					// The PAT815 group writes the file to the path given; the other file meters put it into the folder given.
					bool toPath = new[] { Meter.MeterModel.PAT815, Meter.MeterModel.PAT820, Meter.MeterModel.METROiPAT, Meter.MeterModel.PAT95, Meter.MeterModel.PAT96 }.Contains(meter.Model);
					files.SelectedFileDestinition = System.IO.Path.GetTempPath() + (toPath ? System.IO.Path.GetFileName(files.SelectedFile.Path.Replace('\\', '/')) : "");
				}
				meter.ReadStructure(config);
				if (!Wait(() => structure != null || error != null, 120000) || structure == null) throw new Exception(error ?? "no reply");
				Print(structure);
			}
			catch (Exception e)
			{
				Console.WriteLine("  not read: " + e.Message);
			}
		}
		meter.CloseCommunication();
		return 0;
	}

	static bool Wait(Func<bool> done, int timeout)
	{
		DateTime end = DateTime.Now.AddMilliseconds(timeout);
		while (!done() && DateTime.Now < end)
		{
			Application.DoEvents();
			Thread.Sleep(20);
		}
		return done();
	}

	static void Print(MemoryStructure structure)
	{
		if (structure is BanksAndCellsStructure)
		{
			List<List<ResultSet>> banks = ((BanksAndCellsStructure)structure).Structure;
			for (int b = 0; b < banks.Count; b++)
				for (int c = 0; c < banks[b].Count; c++)
					Print("  bank " + (b + 1) + " cell " + (c + 1), banks[b][c]);
		}
		else if (structure is CellsStructure)
		{
			List<ResultSet> cells = ((CellsStructure)structure).Structure;
			for (int c = 0; c < cells.Count; c++)
				Print("  cell " + (c + 1), cells[c]);
		}
		else if (structure is TreeStructure)
		{
			foreach (Node node in ((TreeStructure)structure).Structure.Results)
				foreach (ResultSet set in node.Value)
					Print("  " + node.Name, set);
		}
		else if (structure is FilesStructure)
		{
			string path = ((FilesStructure)structure).FileInformation.Path;
			Console.WriteLine("  downloaded {0} ({1} bytes)", path, new System.IO.FileInfo(path).Length);
		}
		else
			Console.WriteLine("  " + structure.GetType().Name);
	}

	static void Print(string where, ResultSet set)
	{
		foreach (Result result in set.Results)
			Console.WriteLine("{0}: {1} = {2}", where, result.Name, result.Value);
	}
}
