using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using NorveLor.Structures;
using PATConfigurator;

namespace PATConfiguratorExample
{
    /// <summary>
    /// Host of pat8xxConfigurator:
    ///   PATConfiguratorExample [--service] [--lang CODE] FILE...
    /// opens the files (settings.sqlite, meterConfiguration.sqlite, *autoProcedure*.proc,
    /// *userProcedure*.proc) in the control and, on closing, prints what GetConfiguration returns.
    /// Existing files are opened by name; when a named file does not exist yet, all of them are
    /// handed over as FilesStructure entries instead, so the control makes settings files fresh
    /// (procedure files are made with the control's Add button). --service switches service mode
    /// on, as a host does once its own user login has granted it; the "Service mode" box does the
    /// same while the window is open.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            bool service = false;
            string language = "EN";
            List<string> files = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--service") service = true;
                else if (args[i] == "--lang" && i + 1 < args.Length) language = args[++i];
                else files.Add(Path.GetFullPath(args[i]));
            }

            Application.EnableVisualStyles();
            pat8xxConfigurator configurator;
            if (files.TrueForAll(File.Exists))
                configurator = new pat8xxConfigurator(files.ToArray(), language);
            else
                configurator = new pat8xxConfigurator(files.ConvertAll(ToStructure).ToArray(), language);
            configurator.Dock = DockStyle.Fill;
            configurator.serviceMode = service;

            CheckBox serviceBox = new CheckBox();
            serviceBox.Text = "Service mode";
            serviceBox.Dock = DockStyle.Top;
            serviceBox.Checked = service;
            serviceBox.CheckedChanged += delegate { configurator.serviceMode = serviceBox.Checked; };

            Form form = new Form();
            form.Text = "PAT-8xx configurator example";
            form.Size = new System.Drawing.Size(900, 650);
            form.Controls.Add(configurator);
            form.Controls.Add(serviceBox);
            form.FormClosing += delegate
            {
                foreach (FilesStructure fs in configurator.GetConfiguration())
                {
                    if (fs == null) { Console.WriteLine("(none)"); continue; }
                    Console.WriteLine("{0} type={1} destination={2} overwrite={3} delete={4}",
                        fs.FileInformation == null ? null : fs.FileInformation.Path,
                        fs.FileInformation == null ? null : fs.FileInformation.Type.ToString(),
                        fs.Destinition, fs.Overwrite, fs.Delete);
                }
            };
            Application.Run(form);
        }

        /// <summary>
        /// The entry a host builds for a file it holds, typed by the file's name.
        /// </summary>
        static FilesStructure ToStructure(string path)
        {
            string name = Path.GetFileName(path).ToLower();
            FilesStructure fs = new FilesStructure();
            fs.FileInformation = new FileParameters();
            fs.FileInformation.Path = path;
            if (name.EndsWith(".proc"))
                fs.FileInformation.Type = name.Contains("autoprocedure") ? FileParameters.FileType.DefaultAutotestsConfig : FileParameters.FileType.UsersAutotestsConfig;
            else if (name.Contains("meterconfiguration"))
                fs.FileInformation.Type = FileParameters.FileType.MeterConfiguration;
            else
                fs.FileInformation.Type = FileParameters.FileType.Settings;
            return fs;
        }
    }
}
