/*
 * Tests the configurator's storage and editor in three ways. Settings are written through
 * ApplicationSettingClass and read back by a second instance; a test procedure is added, changed
 * and deleted in a procedures file; and a setting typed into the pat8xxConfigurator grid is first
 * rejected and then accepted. xUnit builds a new instance for each test, so each test gets its own
 * folder from the constructor, which Dispose removes again.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PAT815.ApplicationData;
using PATConfigurator;
using PATDataLink.CommunicationHandlers;
using Xunit;

namespace Tests.UI
{
    // ApplicationSettingClass keeps its file path in a static field, so these run one at a time.
    [Collection("PAT configurator files")]
    public class SettingsAndProceduresTests : IDisposable
    {
        /// <summary>
        /// Format N gives 32 hex digits without dashes, so each instance gets its own folder name.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ui-tests-" + Guid.NewGuid().ToString("N"));

        public SettingsAndProceduresTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SettingsAreWrittenAndReadBackThroughApplicationSettingClass()
        {
            string path = Path.Combine(dir, "settings.sqlite");
            ApplicationSettingClass settings = new ApplicationSettingClass();
            settings.customPathToSettingFile = path;
            Assert.True(settings.Open());
            // One value of each kind (bool, int, float and string) goes through Set and must come
            // back through Get with the same type.
            settings.Set(ApplicationSettingClass.settingKey.main_WiFi_ON, true);
            settings.Set(ApplicationSettingClass.settingKey.main_UnNetwork, 230);
            settings.Set(ApplicationSettingClass.settingKey.main_AcceptLNSwapOnIEC, 1.5f);
            settings.Set(ApplicationSettingClass.settingKey.WebSerwis_Adres, "http://localhost/pat");
            // Disposing before reopening makes the second instance read the values from the file
            // rather than share the first one's state.
            settings.Dispose();

            ApplicationSettingClass reread = new ApplicationSettingClass();
            reread.customPathToSettingFile = path;
            Assert.True(reread.Open());
            Assert.True(reread.Get(ApplicationSettingClass.settingKey.main_WiFi_ON, false));
            Assert.Equal(230, reread.Get(ApplicationSettingClass.settingKey.main_UnNetwork, 0));
            Assert.Equal(1.5f, reread.Get(ApplicationSettingClass.settingKey.main_AcceptLNSwapOnIEC, 0f));
            Assert.Equal("http://localhost/pat", reread.Get(ApplicationSettingClass.settingKey.WebSerwis_Adres, ""));
            // A key never written gives the default.
            Assert.Equal("none", reread.Get(ApplicationSettingClass.settingKey.main_PIN, "none"));
            reread.Dispose();
        }

        [Fact]
        public void AProcedureIsAddedChangedAndDeleted()
        {
            string path = Path.Combine(dir, "userProcedure.proc");
            // The file is created under the NaN model; the procedure's models are given when it is
            // added.
            PAT815_TestProcedures file = new PAT815_TestProcedures(path, true, xmlConfiguration.PAT8XX.NaN);
            Assert.True(file.CreateNew(path));

            PAT815_TestProcedures.Procedure procedure = new PAT815_TestProcedures.Procedure();
            procedure.ShortName = "P1";
            procedure.Name = "Class I";
            procedure.Description = "earth and insulation";
            PAT815_TestProcedures.TestParameter rpe = new PAT815_TestProcedures.TestParameter();
            rpe.typ = CommunicationHandler.MeasurementType.RPE;
            ApplicationSettingClass.defaultSettinTestParameterRPE rpeSetting = new ApplicationSettingClass.defaultSettinTestParameterRPE();
            rpeSetting.limitR = 0.3f;
            rpe.setting = rpeSetting;
            PAT815_TestProcedures.TestParameter riso = new PAT815_TestProcedures.TestParameter();
            riso.typ = CommunicationHandler.MeasurementType.RISO;
            riso.setting = ApplicationSettingClass.CreateSpecyficSetting(riso.typ);
            procedure.configuration.Add(rpe);
            procedure.configuration.Add(riso);
            // AddNewProcedure returns the new procedure's id, which is expected to be positive.
            long id = file.AddNewProcedure(procedure, new[] { xmlConfiguration.PAT8XX.PAT815 });
            Assert.True(id > 0);
            file.Dispose();

            // Read back through a new opening of the file, and only for the model it was given to.
            file = new PAT815_TestProcedures(path, true, xmlConfiguration.PAT8XX.PAT815);
            Assert.True(file.Open());
            PAT815_TestProcedures.Procedure read = file.Procedure_GetDetail(id);
            Assert.Equal("Class I", read.Name);
            // Measurements come back in the order they were added, RPE then RISO, with the values
            // of their settings.
            Assert.Equal(new[] { CommunicationHandler.MeasurementType.RPE, CommunicationHandler.MeasurementType.RISO },
                read.configuration.ConvertAll(t => t.typ).ToArray());
            Assert.Equal(0.3f, ((ApplicationSettingClass.defaultSettinTestParameterRPE)read.configuration[0].setting).limitR);
            // Procedure_GetMeterMerged lists the models the procedure was given to.
            Assert.Equal(new[] { xmlConfiguration.PAT8XX.PAT815 }, file.Procedure_GetMeterMerged(id));

            read.Name = "Class I, 10 A";
            ((ApplicationSettingClass.defaultSettinTestParameterRPE)read.configuration[0].setting).I = 10;
            read.configuration.RemoveAt(1);
            // The update renames the procedure, sets the RPE current to 10, drops the RISO test
            // and widens it to two models; each change is checked below.
            Assert.True(file.UpdateProcedure(read, new[] { xmlConfiguration.PAT8XX.PAT815, xmlConfiguration.PAT8XX.PAT820 }));
            PAT815_TestProcedures.Procedure changed = file.Procedure_GetDetail(id);
            Assert.Equal("Class I, 10 A", changed.Name);
            Assert.Single(changed.configuration);
            Assert.Equal(10, ((ApplicationSettingClass.defaultSettinTestParameterRPE)changed.configuration[0].setting).I);
            Assert.Equal(2, file.Procedure_GetMeterMerged(id).Length);

            // After deletion, the list for an empty filter is empty and the detail lookup by the
            // old id gives null.
            file.DeleteProcedure(changed);
            Assert.Empty(file.Procedure_GetList(""));
            Assert.Null(file.Procedure_GetDetail(id));
            file.Dispose();
        }

        [Fact]
        public void AWrongTestSettingPutsBackTheOldValueAndARightOneIsSaved()
        {
            string path = Path.Combine(dir, "userProcedure.proc");
            PAT815_TestProcedures file = new PAT815_TestProcedures(path, true, xmlConfiguration.PAT8XX.NaN);
            Assert.True(file.CreateNew(path));
            file.Dispose();
            // The configurator opens the empty procedures file, and the form is shown so the
            // controls exist on screen before the grid is edited.
            pat8xxConfigurator configurator = new pat8xxConfigurator(new[] { path }, "EN");
            Form form = new Form();
            form.Controls.Add(configurator);
            form.Show();
            ((ComboBox)configurator.Controls.Find("comboTestType", true)[0]).SelectedItem = CommunicationHandler.MeasurementType.RPE;
            ((Button)configurator.Controls.Find("buttonAddTest", true)[0]).PerformClick();
            DataGridView grid = (DataGridView)configurator.Controls.Find("gridSetting", true)[0];
            // Adding an RPE test fills the grid, and its third row is the time setting.
            Assert.Equal("time", grid.Rows[2].Cells[0].Value);
            // Types a value into the time cell and presses Enter, which moves the grid to the next row.
            Action<string> enter = text =>
            {
                grid.CurrentCell = grid.Rows[2].Cells[1];
                grid.BeginEdit(true);
                grid.EditingControl.Text = text;
                // 0x100 is the Windows key-down message; handing Enter to PreProcessMessage lets
                // the grid end the edit as if a user had pressed the key.
                Message key = Message.Create(grid.EditingControl.Handle, 0x100, (IntPtr)Keys.Enter, IntPtr.Zero);
                grid.EditingControl.PreProcessMessage(ref key);
            };
            enter("abc");
            // The text abc is refused, and the cell shows its previous value, 5, again.
            Assert.Equal("5", grid.Rows[2].Cells[1].Value);
            enter("7");
            ((Button)configurator.Controls.Find("buttonSaveProcedure", true)[0]).PerformClick();
            configurator.GetConfiguration();
            form.Dispose();

            // A new instance reopens the file, and the first listed procedure must hold the time 7
            // that was saved.
            file = new PAT815_TestProcedures(path, true, xmlConfiguration.PAT8XX.NaN);
            Assert.True(file.Open());
            PAT815_TestProcedures.Procedure saved = file.Procedure_GetDetail(file.Procedure_GetList("")[0].ID);
            Assert.Equal(7f, ((ApplicationSettingClass.defaultSettinTestParameterRPE)saved.configuration[0].setting).time);
            file.Dispose();
        }
    }
}
