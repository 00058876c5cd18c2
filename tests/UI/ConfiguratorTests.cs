/*
 * Drives the PAT-8xx configurator control against real files in a per-test temp folder. File
 * builds a FilesStructure and, for .proc names, creates an empty procedure file on disk.
 * Configuration hands a set of these to pat8xxConfigurator and returns what GetConfiguration gives
 * back. The tests check which file types come back with and without service mode, and that a
 * second GetConfiguration returns the same files. They also check what the settings page saves
 * when no file is given, that a replaced auto procedure is queued for deletion before its new
 * file, and the English fallback of the language resources. Some tests show the control on a Form
 * and answer its dialogs from a timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NorveLor.Structures;
using PAT815.ApplicationData;
using PATConfigurator;
using Xunit;

namespace Tests.UI
{
    // ApplicationSettingClass keeps its file path in a static field, so these run one at a time.
    [Collection("PAT configurator files")]
    public class ConfiguratorTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ui-tests-" + Guid.NewGuid().ToString("N"));

        public ConfiguratorTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private FilesStructure File(string name, FileParameters.FileType type)
        {
            FilesStructure fs = new FilesStructure();
            fs.FileInformation.Path = Path.Combine(dir, name);
            fs.FileInformation.Type = type;
            // Only procedure files get content. A settings entry is just a path, and no file is
            // created for it.
            if (name.EndsWith(".proc"))
            {
                PAT815_TestProcedures procedures = new PAT815_TestProcedures(fs.FileInformation.Path, true, xmlConfiguration.PAT8XX.NaN);
                // The procedure file must be created and disposed before the configurator is given
                // its path.
                Assert.True(procedures.CreateNew(fs.FileInformation.Path));
                procedures.Dispose();
            }
            return fs;
        }

        private FilesStructure[] Configuration(bool serviceMode)
        {
            FilesStructure[] files =
            {
                File("settings.sqlite", FileParameters.FileType.Settings),
                File("autoProcedure.proc", FileParameters.FileType.DefaultAutotestsConfig),
                File("userProcedure.proc", FileParameters.FileType.UsersAutotestsConfig),
            };
            pat8xxConfigurator configurator = new pat8xxConfigurator(files, "EN");
            configurator.serviceMode = serviceMode;
            FilesStructure[] result = configurator.GetConfiguration();
            configurator.Dispose();
            return result;
        }

        [Fact]
        public void AutoProceduresComeBackOnlyInServiceMode()
        {
            // Outside service mode the auto procedure passed in is left out, and the rest keep
            // their order: Settings, then user procedures.
            FilesStructure[] user = Configuration(false);
            Assert.Equal(new[] { FileParameters.FileType.Settings, FileParameters.FileType.UsersAutotestsConfig },
                user.Select(fs => fs.FileInformation.Type).ToArray());

            // In service mode the auto procedures come back too, and the service settings page
            // adds its file (here a request to delete it on the meter, as none was edited).
            FilesStructure[] service = Configuration(true);
            // The Delete entries are filtered out before the types are compared, and the single
            // Delete entry is checked on the next line.
            Assert.Equal(new[] { FileParameters.FileType.Settings, FileParameters.FileType.DefaultAutotestsConfig, FileParameters.FileType.UsersAutotestsConfig },
                service.Where(fs => !fs.Delete).Select(fs => fs.FileInformation.Type).ToArray());
            Assert.Equal(@"\Storage Card\mainInterface\meterConfiguration.sqlite", service.Single(fs => fs.Delete).Destinition);
        }

        [Fact]
        public void ASecondGetConfigurationReturnsTheFilesAgain()
        {
            FilesStructure[] files =
            {
                File("settings.sqlite", FileParameters.FileType.Settings),
                File("userProcedure.proc", FileParameters.FileType.UsersAutotestsConfig),
            };
            pat8xxConfigurator configurator = new pat8xxConfigurator(files, "EN");
            FilesStructure[] first = configurator.GetConfiguration();
            // A host that saves twice asks again; the files of the first save come back.
            Assert.Equal(first, configurator.GetConfiguration());
            configurator.Dispose();
        }

        [Fact]
        public void WithNoFileTheSettingsPageReturnsWhatItShows()
        {
            // A settings file left in the temp folder by an earlier run, with Wi-Fi on.
            ApplicationSettingClass stale = new ApplicationSettingClass();
            // The stale file sits directly in the temp folder rather than in dir, so Dispose
            // leaves it. The asserts below show the returned file does not carry its Wi-Fi value.
            stale.customPathToSettingFile = Path.GetTempPath() + "settings.sqlite";
            Assert.True(stale.Open());
            stale.Set(ApplicationSettingClass.settingKey.main_WiFi_ON, true);
            stale.Dispose();

            // An empty array means no settings file is given, so the page starts from a fresh one.
            pat8xxConfigurator configurator = new pat8xxConfigurator(new FilesStructure[0], "EN");
            Form form = new Form();
            form.Controls.Add(configurator);
            form.Show();
            CheckBox wifi = (CheckBox)configurator.Controls.Find("main_WiFi_ON", true)[0];
            CheckBox sound = (CheckBox)configurator.Controls.Find("main_SoundMessage", true)[0];
            Assert.False(wifi.Checked);
            // The fresh file holds the meter's sound default, so its box shows it, and unchecking turns it off.
            Assert.True(sound.Checked);
            sound.Checked = false;

            ApplicationSettingClass returned = new ApplicationSettingClass();
            returned.customPathToSettingFile = configurator.GetConfiguration()[0].FileInformation.Path;
            form.Dispose();
            Assert.True(returned.Open());
            // Get with no default returns null, because the Wi-Fi key was never written to the
            // returned file.
            Assert.Null(returned.Get(ApplicationSettingClass.settingKey.main_WiFi_ON));
            // With a default of true, a false result shows that the unchecked sound box was saved.
            Assert.False(returned.Get(ApplicationSettingClass.settingKey.main_SoundMessage, true));
            returned.Dispose();
        }

        [Fact]
        public void AReplacedAutoProcedureIsDeletedOnTheMeterBeforeItsNewFileIsSent()
        {
            FilesStructure[] files =
            {
                File("settings.sqlite", FileParameters.FileType.Settings),
                File("autoProcedure.proc", FileParameters.FileType.DefaultAutotestsConfig),
            };
            pat8xxConfigurator configurator = new pat8xxConfigurator(files, "EN");
            configurator.serviceMode = true;
            Form form = new Form();
            form.Controls.Add(configurator);
            form.Show();
            // Answers the language box with "pl" and the box asking to replace the file with Yes.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    // The language dialog is found by its form name. Each tick takes one action
                    // and returns.
                    if (open.Name == "frmCreateNewAutoprocedureLang")
                    {
                        ((ComboBox)open.Controls.Find("comboLang", true)[0]).SelectedItem = "pl";
                        ((Button)open.Controls.Find("buttonOK", true)[0]).PerformClick();
                        return;
                    }
                    // Any other modal form is answered Yes by setting DialogResult, which closes
                    // it.
                    if (open != form && open.Modal)
                    {
                        open.DialogResult = DialogResult.Yes;
                        return;
                    }
                }
            };
            timer.Start();
            // The lambda is declared as null first so that it can call itself; it flattens the
            // control tree depth first.
            Func<Control, IEnumerable<Control>> all = null;
            all = c => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(all(k)));
            // The Add button is found by its text, since Controls.Find searches by name.
            Button add = all(configurator).OfType<Button>().First(b => b.Text == "Add");
            // Brings the procedures page to the front, so that its button can be clicked.
            for (Control c = add; c.Parent != null; c = c.Parent)
                if (c.Parent is TabControl) ((TabControl)c.Parent).SelectedTab = (TabPage)c;
            ((RadioButton)configurator.Controls.Find("radioAutoProcedure", true)[0]).Checked = true;
            add.PerformClick();
            // The second click for the same language makes the replace question appear, and the
            // timer answers it Yes.
            add.PerformClick();
            timer.Dispose();
            FilesStructure[] result = configurator.GetConfiguration();
            form.Dispose();
            // The new procedure is written to the temp folder, outside dir, so it is removed here.
            System.IO.File.Delete(Path.GetTempPath() + "autoProcedure_pl.proc");

            string destination = @"\Storage Card\mainInterface\Data\autoProcedure_pl.proc";
            int deleted = Array.FindIndex(result, fs => fs.Delete && fs.Destinition == destination);
            int sent = Array.FindIndex(result, fs => !fs.Delete && fs.Destinition == destination);
            // The delete entry for the destination must come before the entry that sends the new
            // file, and the message shows both indexes.
            Assert.True(deleted >= 0 && sent > deleted, "delete at " + deleted + ", new file at " + sent);
        }

        [Fact]
        public void AnUnknownLanguageFallsBackToEnglish()
        {
            // "XX" matches no language, so Lang reports EN and serves strings from the English
            // resources.
            Lang lang = new Lang(Zasoby.LoadLang("XX"));
            Assert.Equal("EN", lang.WczytajJezyk());
            Assert.Equal("Add", lang.ReadString("controlAutoProceduresListViewer", "buttonAddNew", null));
        }
    }
}
