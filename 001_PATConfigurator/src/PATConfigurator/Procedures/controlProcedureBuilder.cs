/*
 * Edits one procedures file through PAT815_TestProcedures. OpenFile opens or creates the file and
 * lists its procedures on the left. Picking one loads its detail and meters from the file into
 * currentProcedure, which the right side shows. Tests are added to and removed from
 * currentProcedure.configuration in memory and reach the file only through Save. The settings grid
 * is built by reflection over the selected test's public fields and writes edits straight back
 * into them. The filling flag marks list and grid changes made by the code itself so the event
 * handlers ignore them.
 */
using ComponentFactory.Krypton.Toolkit;
using NorveLor.Structures;
using PAT815.ApplicationData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MeasurementType = PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType;

namespace PATConfigurator.Procedures
{
    /// <summary>
    /// Edytor jednego pliku procedur (*.proc) przez PAT815_TestProcedures: lista procedur, ich
    /// dane, przypisane mierniki i testy z ustawieniami. Each Save, New or Delete goes straight
    /// into the file.
    /// </summary>
    internal class controlProcedureBuilder : UserControl
    {
        FilesStructure _currentElement = null;
        /// <summary>
        /// Null until OpenFile succeeds; listing, Save, Delete and CopyFile all use it, so they
        /// need an open file.
        /// </summary>
        PAT815_TestProcedures procedures = null;

        /// <summary>
        /// The procedure on the right-hand side; ID 0 until it is stored.
        /// </summary>
        PAT815_TestProcedures.Procedure currentProcedure = null;

        /// <summary>
        /// True while the code itself fills a list or the grid, so SelectedIndexChanged and
        /// CellValueChanged do not treat those changes as user edits.
        /// </summary>
        bool filling = false;

        public controlProcedureBuilder()
        {
            InitializeComponent();
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                pat8xxConfigurator.lang.WczytajAutoDlaKontenera(this.Controls, false, "controlProcedureBuilder");
            }
            // Every MeasurementType is offered, and the first is preselected so Add has a type
            // without the user choosing one.
            foreach (MeasurementType typ in Enum.GetValues(typeof(MeasurementType)))
                comboTestType.Items.Add(typ);
            comboTestType.SelectedIndex = 0;
            // NaN is not offered. The items keep enum order, and ShowProcedure and Save cast them
            // back to PAT8XX.
            foreach (xmlConfiguration.PAT8XX meter in Enum.GetValues(typeof(xmlConfiguration.PAT8XX)))
                if (meter != xmlConfiguration.PAT8XX.NaN) listMeters.Items.Add(meter);
            // After construction currentProcedure is never null, so Save and Add can use it before
            // any file is opened.
            NewProcedure();
        }

        /// <summary>
        /// Element that uploads the file; the file is already up to date.
        /// </summary>
        internal FilesStructure CurrentElement
        {
            // No save happens here, because every Save, New and Delete has already written the
            // file.
            get { return _currentElement; }
        }

        /// <summary>
        /// Opens the file, or creates it empty when isNew is true. False when that fails.
        /// </summary>
        internal bool OpenFile(FilesStructure currentElement, bool isNew)
        {
            _currentElement = currentElement;
            string path = currentElement.FileInformation.Path;
            procedures = new PAT815_TestProcedures(path, true, xmlConfiguration.PAT8XX.NaN);
            // isNew picks between creating an empty file at the path and opening the existing one.
            bool opened = isNew ? procedures.CreateNew(path) : procedures.Open();
            if (!opened)
            {
                // On failure the object is released and procedures is null, but _currentElement
                // already holds the new element.
                procedures.Dispose();
                procedures = null;
                return false;
            }
            // -1 is passed as an ID that selects no entry, so the right side keeps what it showed.
            FillProcedureList(-1);
            return true;
        }

        /// <summary>
        /// Writes a copy of the file to fileName; the file is closed during the copy.
        /// </summary>
        internal void CopyFile(string fileName)
        {
            // The connection is closed for the copy and reopened in finally, even when File.Copy
            // throws; an existing fileName is overwritten.
            procedures.connectionClose();
            try
            {
                File.Copy(_currentElement.FileInformation.Path, fileName, true);
            }
            finally
            {
                procedures.connectionReOpen();
            }
        }

        #region lista procedur
        void FillProcedureList(long selectID)
        {
            // Setting SelectedIndex inside the loop would fire
            // listProcedures_SelectedIndexChanged; the flag stops that from reloading the detail
            // and replacing currentProcedure.
            filling = true;
            listProcedures.Items.Clear();
            foreach (PAT815_TestProcedures.Procedure p in procedures.Procedure_GetList(""))
            {
                listProcedures.Items.Add(new ProcedureItem(p));
                if (p.ID == selectID) listProcedures.SelectedIndex = listProcedures.Items.Count - 1;
            }
            filling = false;
        }

        /// <summary>
        /// List entry that keeps the procedure for its ID and shows it as ShortName and Name, e.g.
        /// "P1 - Visual".
        /// </summary>
        class ProcedureItem
        {
            internal PAT815_TestProcedures.Procedure procedure;
            internal ProcedureItem(PAT815_TestProcedures.Procedure p) { procedure = p; }
            public override string ToString() { return procedure.ShortName + " - " + procedure.Name; }
        }

        private void listProcedures_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Deselecting, as ClearSelected does for New, also lands here and is ignored.
            if (filling || listProcedures.SelectedItem == null) return;
            long id = ((ProcedureItem)listProcedures.SelectedItem).procedure.ID;
            // The detail is read from the file by ID; when none comes back, the view stays as it
            // was.
            PAT815_TestProcedures.Procedure p = procedures.Procedure_GetDetail(id);
            if (p == null) return;
            ShowProcedure(p, procedures.Procedure_GetMeterMerged(id));
        }

        void NewProcedure()
        {
            // A fresh Procedure with no meters checked; its ID stays 0 until Save stores it.
            ShowProcedure(new PAT815_TestProcedures.Procedure(), new xmlConfiguration.PAT8XX[0]);
        }

        void ShowProcedure(PAT815_TestProcedures.Procedure p, xmlConfiguration.PAT8XX[] meters)
        {
            // All edits, test changes and the grid work on this object. listTests holds one item
            // per configuration entry at the same index, which RemoveAt and SelectedSetting rely
            // on.
            currentProcedure = p;
            textShortName.Text = p.ShortName;
            textName.Text = p.Name;
            textDescription.Text = p.Description;
            checkMultiBoxMode.Checked = p.MultiBoxMode;
            for (int i = 0; i < listMeters.Items.Count; i++)
                listMeters.SetItemChecked(i, Array.IndexOf(meters, (xmlConfiguration.PAT8XX)listMeters.Items[i]) >= 0);
            listTests.Items.Clear();
            foreach (PAT815_TestProcedures.TestParameter t in p.configuration)
                listTests.Items.Add(t.typ);
            // listTests was just cleared, so nothing is selected and the grid is emptied.
            ShowSetting();
        }

        private void buttonNewProcedure_Click(object sender, EventArgs e)
        {
            listProcedures.ClearSelected();
            NewProcedure();
        }

        private void buttonSaveProcedure_Click(object sender, EventArgs e)
        {
            // The text boxes reach the procedure only here; picking another procedure before Save
            // drops both these edits and any test changes.
            currentProcedure.ShortName = textShortName.Text;
            currentProcedure.Name = textName.Text;
            currentProcedure.Description = textDescription.Text;
            currentProcedure.MultiBoxMode = checkMultiBoxMode.Checked;
            List<xmlConfiguration.PAT8XX> meters = new List<xmlConfiguration.PAT8XX>();
            foreach (object meter in listMeters.CheckedItems)
                meters.Add((xmlConfiguration.PAT8XX)meter);
            // A test without settings is stored with empty settings text, never NULL, which the
            // readers could not read back.
            foreach (PAT815_TestProcedures.TestParameter t in currentProcedure.configuration)
                if (t.setting == null) t.setting = new ApplicationSettingClass.defaultSettinTestParameter();

            bool saved;
            // ID 0 means not stored yet, so it is added; a returned ID above 0 counts as success.
            // Otherwise the stored row is updated.
            if (currentProcedure.ID == 0)
                saved = procedures.AddNewProcedure(currentProcedure, meters.ToArray()) > 0;
            else
                saved = procedures.UpdateProcedure(currentProcedure, meters.ToArray());
            if (!saved)
            {
                // Message text from the language file, with the key itself as the fallback.
                KryptonMessageBox.Show(pat8xxConfigurator.lang.ReadString("controlProcedureBuilder", "saveError", "saveError"));
                return;
            }
            // The list is refilled with the saved procedure selected. This happens under filling,
            // so currentProcedure stays the same object.
            FillProcedureList(currentProcedure.ID);
        }

        private void buttonDeleteProcedure_Click(object sender, EventArgs e)
        {
            // An unsaved procedure has nothing in the file to delete.
            if (currentProcedure == null || currentProcedure.ID == 0) return;
            if (KryptonMessageBox.Show(pat8xxConfigurator.lang.ReadString("controlProcedureBuilder", "confirmDeleteText", "confirmDeleteText"),
                pat8xxConfigurator.lang.ReadString("controlProcedureBuilder", "confirmDeleteTitle", "confirmDeleteTitle"), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                procedures.DeleteProcedure(currentProcedure);
                FillProcedureList(-1);
                NewProcedure();
            }
        }
        #endregion

        #region testy
        private void buttonAddTest_Click(object sender, EventArgs e)
        {
            PAT815_TestProcedures.TestParameter t = new PAT815_TestProcedures.TestParameter();
            // The combo is a drop-down list of MeasurementType values, so the cast holds once an
            // item is selected.
            t.typ = (MeasurementType)comboTestType.SelectedItem;
            // When no type-specific settings object is returned, the default one is used, so a new
            // test never has null settings.
            t.setting = ApplicationSettingClass.CreateSpecyficSetting(t.typ) ?? new ApplicationSettingClass.defaultSettinTestParameter();
            currentProcedure.configuration.Add(t);
            listTests.Items.Add(t.typ);
            // Selecting the new test fires listTests_SelectedIndexChanged, which shows its
            // settings in the grid.
            listTests.SelectedIndex = listTests.Items.Count - 1;
        }

        private void buttonRemoveTest_Click(object sender, EventArgs e)
        {
            int i = listTests.SelectedIndex;
            if (i < 0) return;
            // The same index is removed from both the configuration and the list to keep them
            // aligned; ShowSetting then refreshes the grid.
            currentProcedure.configuration.RemoveAt(i);
            listTests.Items.RemoveAt(i);
            ShowSetting();
        }

        private void listTests_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowSetting();
        }

        /// <summary>
        /// The selected test's settings: one row per public field of its settings object. A list
        /// of texts is shown joined by "|".
        /// </summary>
        void ShowSetting()
        {
            // Under filling, adding rows does not reach gridSetting_CellValueChanged.
            filling = true;
            gridSetting.Rows.Clear();
            object setting = SelectedSetting();
            if (setting != null)
            {
                // Only public instance fields appear, in reflection order. Example: a string[]
                // {"a","b"} shows as "a|b", an enum by its name, and 0.5 with a dot.
                foreach (FieldInfo field in setting.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(setting);
                    string text;
                    if (value is string[]) text = string.Join("|", (string[])value);
                    else text = Convert.ToString(value, CultureInfo.InvariantCulture);
                    int row = gridSetting.Rows.Add(field.Name, text);
                    // The row keeps its FieldInfo so an edit can be written back to the same
                    // field.
                    gridSetting.Rows[row].Tag = field;
                }
            }
            filling = false;
        }

        object SelectedSetting()
        {
            int i = listTests.SelectedIndex;
            // Null when no test is selected, and then the grid stays empty.
            if (i < 0 || currentProcedure == null) return null;
            return currentProcedure.configuration[i].setting;
        }

        /// <summary>
        /// Puts an edited value into its field; text that does not fit the field's type puts the
        /// old value back into the cell.
        /// </summary>
        private void gridSetting_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only edits in the value column count; the name column is read-only.
            if (filling || e.RowIndex < 0 || e.ColumnIndex != 1) return;
            object setting = SelectedSetting();
            FieldInfo field = gridSetting.Rows[e.RowIndex].Tag as FieldInfo;
            if (setting == null || field == null) return;
            // An emptied cell gives "" rather than null.
            string text = Convert.ToString(gridSetting.Rows[e.RowIndex].Cells[1].Value) ?? "";
            try
            {
                object value;
                // A list is split on "|", undoing ShowSetting; "" gives an array with one empty
                // text. Enum names match without case, and a comma becomes a dot so "0,5" reads as
                // 0.5.
                if (field.FieldType == typeof(string[])) value = text.Split('|');
                else if (field.FieldType.IsEnum) value = Enum.Parse(field.FieldType, text, true);
                else value = Convert.ChangeType(text.Replace(',', '.'), field.FieldType, CultureInfo.InvariantCulture);
                field.SetValue(setting, value);
            }
            catch (Exception)
            {
                // Only the cell is put back.
                filling = true;
                // The cell is set back from the field, under filling so this handler is not
                // re-entered.
                gridSetting.Rows[e.RowIndex].Cells[1].Value = Convert.ToString(field.GetValue(setting), CultureInfo.InvariantCulture);
                filling = false;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (procedures != null)
                {
                    // Releases the procedures file when the control is disposed explicitly.
                    procedures.Dispose();
                    procedures = null;
                }
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.listProcedures = new System.Windows.Forms.ListBox();
            this.tableLayoutButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonNewProcedure = new KryptonButton();
            this.buttonDeleteProcedure = new KryptonButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelShortName = new KryptonLabel();
            this.textShortName = new KryptonTextBox();
            this.labelName = new KryptonLabel();
            this.textName = new KryptonTextBox();
            this.labelDescription = new KryptonLabel();
            this.textDescription = new KryptonTextBox();
            this.checkMultiBoxMode = new KryptonCheckBox();
            this.labelMeters = new KryptonLabel();
            this.listMeters = new System.Windows.Forms.CheckedListBox();
            this.labelTests = new KryptonLabel();
            this.listTests = new System.Windows.Forms.ListBox();
            this.flowTests = new System.Windows.Forms.FlowLayoutPanel();
            this.comboTestType = new System.Windows.Forms.ComboBox();
            this.buttonAddTest = new KryptonButton();
            this.buttonRemoveTest = new KryptonButton();
            this.gridSetting = new System.Windows.Forms.DataGridView();
            this.buttonSaveProcedure = new KryptonButton();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSetting)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.listProcedures);
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutButtons);
            this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer1.Size = new System.Drawing.Size(815, 500);
            this.splitContainer1.SplitterDistance = 250;
            // 
            // listProcedures
            // 
            this.listProcedures.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listProcedures.Name = "listProcedures";
            this.listProcedures.SelectedIndexChanged += new System.EventHandler(this.listProcedures_SelectedIndexChanged);
            // 
            // tableLayoutButtons
            // 
            this.tableLayoutButtons.AutoSize = true;
            this.tableLayoutButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutButtons.Name = "tableLayoutButtons";
            this.tableLayoutButtons.Controls.Add(this.buttonNewProcedure);
            this.tableLayoutButtons.Controls.Add(this.buttonDeleteProcedure);
            // 
            // buttonNewProcedure
            // 
            this.buttonNewProcedure.AutoSize = true;
            this.buttonNewProcedure.Name = "buttonNewProcedure";
            this.buttonNewProcedure.Values.Text = "buttonNewProcedure";
            this.buttonNewProcedure.Click += new System.EventHandler(this.buttonNewProcedure_Click);
            // 
            // buttonDeleteProcedure
            // 
            this.buttonDeleteProcedure.AutoSize = true;
            this.buttonDeleteProcedure.Name = "buttonDeleteProcedure";
            this.buttonDeleteProcedure.Values.Text = "buttonDeleteProcedure";
            this.buttonDeleteProcedure.Click += new System.EventHandler(this.buttonDeleteProcedure_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Controls.Add(this.labelShortName, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.textShortName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelName, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.textName, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelDescription, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.textDescription, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.checkMultiBoxMode, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelMeters, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.listMeters, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.labelTests, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.listTests, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.flowTests, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.gridSetting, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.buttonSaveProcedure, 1, 8);
            this.tableLayoutPanel1.RowCount = 9;
            for (int i = 0; i < 9; i++) this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // labels and text boxes
            // 
            this.labelShortName.Name = "labelShortName";
            this.labelShortName.Values.Text = "labelShortName";
            this.textShortName.Name = "textShortName";
            this.textShortName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelName.Name = "labelName";
            this.labelName.Values.Text = "labelName";
            this.textName.Name = "textName";
            this.textName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Values.Text = "labelDescription";
            this.textDescription.Name = "textDescription";
            this.textDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkMultiBoxMode.Name = "checkMultiBoxMode";
            this.checkMultiBoxMode.Values.Text = "checkMultiBoxMode";
            this.labelMeters.Name = "labelMeters";
            this.labelMeters.Values.Text = "labelMeters";
            this.listMeters.Name = "listMeters";
            this.listMeters.CheckOnClick = true;
            this.listMeters.MultiColumn = true;
            this.listMeters.ColumnWidth = 110;
            this.listMeters.Height = 60;
            this.listMeters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelTests.Name = "labelTests";
            this.labelTests.Values.Text = "labelTests";
            this.listTests.Name = "listTests";
            this.listTests.Height = 80;
            this.listTests.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listTests.SelectedIndexChanged += new System.EventHandler(this.listTests_SelectedIndexChanged);
            // 
            // flowTests
            // 
            this.flowTests.AutoSize = true;
            this.flowTests.Name = "flowTests";
            this.flowTests.Controls.Add(this.comboTestType);
            this.flowTests.Controls.Add(this.buttonAddTest);
            this.flowTests.Controls.Add(this.buttonRemoveTest);
            this.comboTestType.Name = "comboTestType";
            this.comboTestType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboTestType.Width = 150;
            this.buttonAddTest.AutoSize = true;
            this.buttonAddTest.Name = "buttonAddTest";
            this.buttonAddTest.Values.Text = "buttonAddTest";
            this.buttonAddTest.Click += new System.EventHandler(this.buttonAddTest_Click);
            this.buttonRemoveTest.AutoSize = true;
            this.buttonRemoveTest.Name = "buttonRemoveTest";
            this.buttonRemoveTest.Values.Text = "buttonRemoveTest";
            this.buttonRemoveTest.Click += new System.EventHandler(this.buttonRemoveTest_Click);
            // 
            // gridSetting
            // 
            this.gridSetting.Name = "gridSetting";
            this.gridSetting.AllowUserToAddRows = false;
            this.gridSetting.AllowUserToDeleteRows = false;
            this.gridSetting.RowHeadersVisible = false;
            this.gridSetting.Height = 120;
            this.gridSetting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridSetting.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridSetting.Columns.Add("settingName", "");
            this.gridSetting.Columns.Add("settingValue", "");
            this.gridSetting.Columns[0].ReadOnly = true;
            this.gridSetting.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridSetting_CellValueChanged);
            // 
            // buttonSaveProcedure
            // 
            this.buttonSaveProcedure.AutoSize = true;
            this.buttonSaveProcedure.Name = "buttonSaveProcedure";
            this.buttonSaveProcedure.Values.Text = "buttonSaveProcedure";
            this.buttonSaveProcedure.Click += new System.EventHandler(this.buttonSaveProcedure_Click);
            // 
            // controlProcedureBuilder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "controlProcedureBuilder";
            this.Size = new System.Drawing.Size(815, 500);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSetting)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ListBox listProcedures;
        private System.Windows.Forms.FlowLayoutPanel tableLayoutButtons;
        private KryptonButton buttonNewProcedure;
        private KryptonButton buttonDeleteProcedure;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private KryptonLabel labelShortName;
        private KryptonTextBox textShortName;
        private KryptonLabel labelName;
        private KryptonTextBox textName;
        private KryptonLabel labelDescription;
        private KryptonTextBox textDescription;
        private KryptonCheckBox checkMultiBoxMode;
        private KryptonLabel labelMeters;
        private System.Windows.Forms.CheckedListBox listMeters;
        private KryptonLabel labelTests;
        private System.Windows.Forms.ListBox listTests;
        private System.Windows.Forms.FlowLayoutPanel flowTests;
        private System.Windows.Forms.ComboBox comboTestType;
        private KryptonButton buttonAddTest;
        private KryptonButton buttonRemoveTest;
        private System.Windows.Forms.DataGridView gridSetting;
        private KryptonButton buttonSaveProcedure;

        #endregion
    }
}
