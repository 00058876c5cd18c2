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
    /// hands the files to the control, which opens those it knows by name (settings.sqlite or
    /// settings.db, *autoProcedure*.proc, *userProcedure*.proc), and on closing prints what
    /// GetConfiguration returns. With no file the control starts with all its pages and makes
    /// its files fresh in the temporary folder (procedure files with its Add button). --service
    /// switches service mode on, as a host does once its own user login has granted it.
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
            if (files.Count > 0)
                configurator = new pat8xxConfigurator(files.ToArray(), language);
            else
                configurator = new pat8xxConfigurator(new FilesStructure[0], language);
            configurator.Dock = DockStyle.Fill;
            configurator.serviceMode = service;

            Form form = new Form();
            form.Text = "PAT-8xx configurator example";
            form.Size = new System.Drawing.Size(900, 650);
            form.Controls.Add(configurator);
            form.FormClosing += delegate
            {
                foreach (FilesStructure fs in configurator.GetConfiguration())
                {
                    if (fs == null) { Console.WriteLine("(none)"); continue; }
                    Console.WriteLine("{0} type={1} destination={2} overwrite={3} delete={4}",
                        fs.FileInformation.Path, fs.FileInformation.Type, fs.Destinition, fs.Overwrite, fs.Delete);
                }
            };
            Application.Run(form);
        }
    }
}
