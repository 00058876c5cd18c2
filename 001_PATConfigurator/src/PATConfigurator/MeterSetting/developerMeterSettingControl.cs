/*
 * A Windows Forms control for editing meter settings. It covers four pairs of settings: a hide
 * flag and an optional custom name for a description and for three numbered descriptions. OpenFile
 * stores a file entry, and FillControl loads that file's values through a MeterSettingClass into
 * checkboxes and text boxes. Reading CurrentElement runs SaveControl, which rebuilds the setting
 * buffer from the controls, saves it, and replaces the stored entry with one that either
 * overwrites or deletes a fixed destination path. The settings object is kept between these calls
 * and is released in DestroyHandle.
 */
using PAT815.ApplicationData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NorveLor.Structures;

namespace PATConfigurator.MeterSetting
{
    /// <summary>
    /// Control aktywujacy ustawienia wewnetrzne przyrzadow
    /// </summary>
	internal class developerMeterSettingControl :mainFormChildrenControl
	{
		public developerMeterSettingControl()
		{
			// The InitializeComponent() call is required for Windows Forms designer support.
			InitializeComponent();
            // The language loading and palette lookup run only at runtime, so the designer can
            // open the control without them.
            if (LicenseManager.CurrentContext.UsageMode != LicenseUsageMode.Designtime)
			{
                pat8xxConfigurator.lang.WczytajAutoDlaKontenera(this.Controls, false, "developerMeterSettingControl");
                
                // tlo
                tableLayoutPanel1.BackColor = ComponentFactory.Krypton.Toolkit.KryptonManager.CurrentGlobalPalette.GetBackColor1(ComponentFactory.Krypton.Toolkit.PaletteBackStyle.PanelClient, ComponentFactory.Krypton.Toolkit.PaletteState.Normal);
            }
		}
        #region operacje na pliku

        /// <summary>
        /// otwiera plik konfiguracyjnty
        /// </summary>
        /// <param name="currentElement"></param>
        internal void OpenFile(FilesStructure currentElement)
        {
            // Call this before reading CurrentElement if an existing file should be edited.
            // Otherwise SaveControl falls back to a file in the temp folder.
            _currentElement = currentElement;
            FillControl();
        }

        /// <summary>
        /// This is replaced by a new instance on every SaveControl, so callers never get back the
        /// object they passed to OpenFile.
        /// </summary>
        FilesStructure _currentElement = null;
       
        MeterSettingClass settingObiect = null;
        /// <summary>
        /// Reading this property has side effects. Each read writes the controls' current state to
        /// the settings file and rebuilds _currentElement, so two reads save twice.
        /// </summary>
        public FilesStructure CurrentElement
        {
            get
            {
                SaveControl();
                return _currentElement;
            }
        }
        #endregion
        #region ustawienie danych w kontrolce        
        /// <summary>
        /// Each call opens a new MeterSettingClass on the entry's path. If Open returns false, the
        /// controls keep whatever values they already had. Missing keys default to false and an
        /// empty string.
        /// </summary>
        void FillControl()
        {
            settingObiect = new MeterSettingClass(_currentElement.FileInformation.Path);
            if (settingObiect.Open())
            {
                editDeviceControl_descriptionHide.Checked = settingObiect.Get(MeterSettingClass.settingKey.editDeviceControl_descriptionHide, false);
                editDeviceControl_description1Hide.Checked = settingObiect.Get(MeterSettingClass.settingKey.editDeviceControl_description1Hide, false);
                editDeviceControl_description2Hide.Checked = settingObiect.Get(MeterSettingClass.settingKey.editDeviceControl_description2Hide, false);
                editDeviceControl_description3Hide.Checked = settingObiect.Get(MeterSettingClass.settingKey.editDeviceControl_description3Hide, false);

                editDeviceControl_descriptionName_Value.Text = settingObiect.Get(MeterSettingClass.settingKey.editDeviceControl_descriptionName, "");
                // The name checkbox is derived from the stored text. A stored "Room" fills the box
                // with "Room" and checks it, while a missing key gives "" and leaves it unchecked.
                editDeviceControl_descriptionName.Checked = !string.IsNullOrEmpty(editDeviceControl_descriptionName_Value.Text);

                editDeviceControl_description1Name_Value.Text = settingObiect.Get(MeterSettingClass.settingKey.editDeviceControl_description1Name, "");
                editDeviceControl_description1Name.Checked = !string.IsNullOrEmpty(editDeviceControl_description1Name_Value.Text);

                editDeviceControl_description2Name_Value.Text = settingObiect.Get(MeterSettingClass.settingKey.editDeviceControl_description2Name, "");
                editDeviceControl_description2Name.Checked = !string.IsNullOrEmpty(editDeviceControl_description2Name_Value.Text);

                editDeviceControl_description3Name_Value.Text = settingObiect.Get(MeterSettingClass.settingKey.editDeviceControl_description3Name, "");
                editDeviceControl_description3Name.Checked = !string.IsNullOrEmpty(editDeviceControl_description3Name_Value.Text);
            }
        }
        /// <summary>
        /// zapisuje dane w pliku
        /// </summary>
        void SaveControl()
        {
            // If FillControl never ran, the settings object is created here. It uses the current
            // entry's path, or meterConfiguration.sqlite in the system temp folder when no entry
            // was opened.
            if (settingObiect == null)
            {
                if (_currentElement != null)
                    settingObiect = new MeterSettingClass(_currentElement.FileInformation.Path);
                else
                    settingObiect = new MeterSettingClass(System.IO.Path.GetTempPath() + "meterConfiguration.sqlite");
            }
            //wymagane aby nie zduplikowac wpisow
            settingObiect.ClearBuffer();

            // Only flags that are checked get written. After ClearBuffer an absent key therefore
            // means false, which matches the default FillControl reads back.
            if (editDeviceControl_descriptionHide.Checked)
                settingObiect.Set(MeterSettingClass.settingKey.editDeviceControl_descriptionHide,
                    editDeviceControl_descriptionHide.Checked);

            if (editDeviceControl_description1Hide.Checked)
                settingObiect.Set(MeterSettingClass.settingKey.editDeviceControl_description1Hide,
                   editDeviceControl_description1Hide.Checked);

            if (editDeviceControl_description2Hide.Checked)
                settingObiect.Set(MeterSettingClass.settingKey.editDeviceControl_description2Hide,
                   editDeviceControl_description2Hide.Checked);

            if (editDeviceControl_description3Hide.Checked)
                settingObiect.Set(MeterSettingClass.settingKey.editDeviceControl_description3Hide,
                   editDeviceControl_description3Hide.Checked);

            // A name is stored only when its checkbox is checked and the trimmed text is
            // non-empty. For example, " Room " stores "Room", while "   " stores nothing and
            // reloads as empty and unchecked.
            if (!string.IsNullOrEmpty(editDeviceControl_descriptionName_Value.Text.Trim() ) && editDeviceControl_descriptionName.Checked)
                settingObiect.Set(MeterSettingClass.settingKey.editDeviceControl_descriptionName, editDeviceControl_descriptionName_Value.Text.Trim());

            if (!string.IsNullOrEmpty(editDeviceControl_description1Name_Value.Text.Trim()) && editDeviceControl_description1Name.Checked)
                settingObiect.Set(MeterSettingClass.settingKey.editDeviceControl_description1Name, editDeviceControl_description1Name_Value.Text.Trim());

            if (!string.IsNullOrEmpty(editDeviceControl_description2Name_Value.Text.Trim())&& editDeviceControl_description2Name.Checked )
                settingObiect.Set(MeterSettingClass.settingKey.editDeviceControl_description2Name, editDeviceControl_description2Name_Value.Text.Trim());

            if (!string.IsNullOrEmpty(editDeviceControl_description3Name_Value.Text.Trim()) && editDeviceControl_description3Name.Checked)
                settingObiect.Set(MeterSettingClass.settingKey.editDeviceControl_description3Name, editDeviceControl_description3Name_Value.Text.Trim());

            // The buffer built above is written out here, after ClearBuffer removed earlier
            // entries, so only the settings present now remain.
            settingObiect.SaveBuffer();

            // Whether the saved file exists decides the resulting entry. If it exists, the entry
            // copies settingObiect.FileName to the device path with overwrite set; if not, the
            // entry only marks that same device path for deletion.
            if (settingObiect.FileConfigurationExists)
            {
                _currentElement = new FilesStructure();
                _currentElement.Destinition = @"\Storage Card\mainInterface\meterConfiguration.sqlite";
                _currentElement.FileInformation = new FileParameters();
                _currentElement.FileInformation.Path = settingObiect.FileName;
                _currentElement.FileInformation.Type = FileParameters.FileType.MeterConfiguration;
                _currentElement.Overwrite = true;
            }
            else
            {
                _currentElement = new FilesStructure();
                _currentElement.Destinition = @"\Storage Card\mainInterface\meterConfiguration.sqlite";
                _currentElement.Delete = true;
            }
        }
        #endregion

        /// <summary>
        /// The settings object is released after the base handle teardown and set to null. A later
        /// SaveControl then recreates it rather than using a disposed instance.
        /// </summary>
        protected override void DestroyHandle()
        {
            base.DestroyHandle();
            //zwalnia plik
            if (settingObiect != null)
            {
                settingObiect.Dispose();
                settingObiect = null;
            }
            GC.Collect();
        }

        #region Windows Forms Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// This disposes only the designer container. The settings object is released separately in
        /// DestroyHandle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The layout is a two-column, eight-row table. Hide checkboxes sit in even rows of column
        /// 0, and each name checkbox sits in the next odd row with its text box beside it in column
        /// 1.
        /// </summary>
        private void InitializeComponent()
        {
            this.kryptonNavigator1 = new ComponentFactory.Krypton.Navigator.KryptonNavigator();
            this.pageDeviceEditControl = new ComponentFactory.Krypton.Navigator.KryptonPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.editDeviceControl_descriptionHide = new ComponentFactory.Krypton.Toolkit.KryptonCheckBox();
            this.editDeviceControl_descriptionName = new ComponentFactory.Krypton.Toolkit.KryptonCheckBox();
            this.editDeviceControl_description1Hide = new ComponentFactory.Krypton.Toolkit.KryptonCheckBox();
            this.editDeviceControl_description1Name = new ComponentFactory.Krypton.Toolkit.KryptonCheckBox();
            this.editDeviceControl_description2Hide = new ComponentFactory.Krypton.Toolkit.KryptonCheckBox();
            this.editDeviceControl_description2Name = new ComponentFactory.Krypton.Toolkit.KryptonCheckBox();
            this.editDeviceControl_descriptionName_Value = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            this.editDeviceControl_description1Name_Value = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            this.editDeviceControl_description2Name_Value = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            this.editDeviceControl_description3Hide = new ComponentFactory.Krypton.Toolkit.KryptonCheckBox();
            this.editDeviceControl_description3Name = new ComponentFactory.Krypton.Toolkit.KryptonCheckBox();
            this.editDeviceControl_description3Name_Value = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonNavigator1)).BeginInit();
            this.kryptonNavigator1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pageDeviceEditControl)).BeginInit();
            this.pageDeviceEditControl.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // kryptonNavigator1
            // 
            this.kryptonNavigator1.Button.ButtonDisplayLogic = ComponentFactory.Krypton.Navigator.ButtonDisplayLogic.None;
            this.kryptonNavigator1.Button.CloseButtonAction = ComponentFactory.Krypton.Navigator.CloseButtonAction.None;
            this.kryptonNavigator1.Button.CloseButtonDisplay = ComponentFactory.Krypton.Navigator.ButtonDisplay.Hide;
            this.kryptonNavigator1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonNavigator1.Location = new System.Drawing.Point(0, 0);
            this.kryptonNavigator1.Name = "kryptonNavigator1";
            this.kryptonNavigator1.Pages.AddRange(new ComponentFactory.Krypton.Navigator.KryptonPage[] {
            this.pageDeviceEditControl});
            this.kryptonNavigator1.Panel.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.PanelClient;
            this.kryptonNavigator1.SelectedIndex = 0;
            this.kryptonNavigator1.Size = new System.Drawing.Size(529, 275);
            this.kryptonNavigator1.TabIndex = 0;
            this.kryptonNavigator1.Text = "kryptonNavigator1";
            // 
            // pageDeviceEditControl
            // 
            this.pageDeviceEditControl.AutoHiddenSlideSize = new System.Drawing.Size(200, 200);
            this.pageDeviceEditControl.Controls.Add(this.tableLayoutPanel1);
            this.pageDeviceEditControl.Flags = 65534;
            this.pageDeviceEditControl.LastVisibleSet = true;
            this.pageDeviceEditControl.MinimumSize = new System.Drawing.Size(50, 50);
            this.pageDeviceEditControl.Name = "pageDeviceEditControl";
            this.pageDeviceEditControl.Size = new System.Drawing.Size(527, 248);
            this.pageDeviceEditControl.Text = "pageDeviceEditControl";
            this.pageDeviceEditControl.ToolTipTitle = "Page ToolTip";
            this.pageDeviceEditControl.UniqueName = "962993C2C3844962D58ECAFE66E78C68";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.editDeviceControl_descriptionHide, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.editDeviceControl_descriptionName, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.editDeviceControl_description1Hide, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.editDeviceControl_description1Name, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.editDeviceControl_description2Hide, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.editDeviceControl_description2Name, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.editDeviceControl_descriptionName_Value, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.editDeviceControl_description1Name_Value, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.editDeviceControl_description2Name_Value, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.editDeviceControl_description3Hide, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.editDeviceControl_description3Name, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.editDeviceControl_description3Name_Value, 1, 7);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(338, 208);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // editDeviceControl_descriptionHide
            // 
            this.editDeviceControl_descriptionHide.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.editDeviceControl_descriptionHide.Location = new System.Drawing.Point(3, 3);
            this.editDeviceControl_descriptionHide.Name = "editDeviceControl_descriptionHide";
            this.editDeviceControl_descriptionHide.Size = new System.Drawing.Size(213, 20);
            this.editDeviceControl_descriptionHide.TabIndex = 0;
            this.editDeviceControl_descriptionHide.Text = "editDeviceControl_descriptionHide";
            this.editDeviceControl_descriptionHide.Values.Text = "editDeviceControl_descriptionHide";
            // 
            // editDeviceControl_descriptionName
            // 
            this.editDeviceControl_descriptionName.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.editDeviceControl_descriptionName.Location = new System.Drawing.Point(3, 29);
            this.editDeviceControl_descriptionName.Name = "editDeviceControl_descriptionName";
            this.editDeviceControl_descriptionName.Size = new System.Drawing.Size(220, 20);
            this.editDeviceControl_descriptionName.TabIndex = 1;
            this.editDeviceControl_descriptionName.Text = "editDeviceControl_descriptionName";
            this.editDeviceControl_descriptionName.Values.Text = "editDeviceControl_descriptionName";
            // 
            // editDeviceControl_description1Hide
            // 
            this.editDeviceControl_description1Hide.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.editDeviceControl_description1Hide.Location = new System.Drawing.Point(3, 55);
            this.editDeviceControl_description1Hide.Name = "editDeviceControl_description1Hide";
            this.editDeviceControl_description1Hide.Size = new System.Drawing.Size(219, 20);
            this.editDeviceControl_description1Hide.TabIndex = 2;
            this.editDeviceControl_description1Hide.Text = "editDeviceControl_description1Hide";
            this.editDeviceControl_description1Hide.Values.Text = "editDeviceControl_description1Hide";
            // 
            // editDeviceControl_description1Name
            // 
            this.editDeviceControl_description1Name.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.editDeviceControl_description1Name.Location = new System.Drawing.Point(3, 81);
            this.editDeviceControl_description1Name.Name = "editDeviceControl_description1Name";
            this.editDeviceControl_description1Name.Size = new System.Drawing.Size(226, 20);
            this.editDeviceControl_description1Name.TabIndex = 3;
            this.editDeviceControl_description1Name.Text = "editDeviceControl_description1Name";
            this.editDeviceControl_description1Name.Values.Text = "editDeviceControl_description1Name";
            // 
            // editDeviceControl_description2Hide
            // 
            this.editDeviceControl_description2Hide.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.editDeviceControl_description2Hide.Location = new System.Drawing.Point(3, 107);
            this.editDeviceControl_description2Hide.Name = "editDeviceControl_description2Hide";
            this.editDeviceControl_description2Hide.Size = new System.Drawing.Size(219, 20);
            this.editDeviceControl_description2Hide.TabIndex = 4;
            this.editDeviceControl_description2Hide.Text = "editDeviceControl_description2Hide";
            this.editDeviceControl_description2Hide.Values.Text = "editDeviceControl_description2Hide";
            // 
            // editDeviceControl_description2Name
            // 
            this.editDeviceControl_description2Name.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.editDeviceControl_description2Name.Location = new System.Drawing.Point(3, 133);
            this.editDeviceControl_description2Name.Name = "editDeviceControl_description2Name";
            this.editDeviceControl_description2Name.Size = new System.Drawing.Size(226, 20);
            this.editDeviceControl_description2Name.TabIndex = 5;
            this.editDeviceControl_description2Name.Text = "editDeviceControl_description2Name";
            this.editDeviceControl_description2Name.Values.Text = "editDeviceControl_description2Name";
            // 
            // editDeviceControl_descriptionName_Value
            // 
            this.editDeviceControl_descriptionName_Value.Location = new System.Drawing.Point(235, 29);
            this.editDeviceControl_descriptionName_Value.Name = "editDeviceControl_descriptionName_Value";
            this.editDeviceControl_descriptionName_Value.Size = new System.Drawing.Size(100, 20);
            this.editDeviceControl_descriptionName_Value.TabIndex = 6;
            // 
            // editDeviceControl_description1Name_Value
            // 
            this.editDeviceControl_description1Name_Value.Location = new System.Drawing.Point(235, 81);
            this.editDeviceControl_description1Name_Value.Name = "editDeviceControl_description1Name_Value";
            this.editDeviceControl_description1Name_Value.Size = new System.Drawing.Size(100, 20);
            this.editDeviceControl_description1Name_Value.TabIndex = 7;
            // 
            // editDeviceControl_description2Name_Value
            // 
            this.editDeviceControl_description2Name_Value.Location = new System.Drawing.Point(235, 133);
            this.editDeviceControl_description2Name_Value.Name = "editDeviceControl_description2Name_Value";
            this.editDeviceControl_description2Name_Value.Size = new System.Drawing.Size(100, 20);
            this.editDeviceControl_description2Name_Value.TabIndex = 8;
            // 
            // editDeviceControl_description3Hide
            // 
            this.editDeviceControl_description3Hide.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.editDeviceControl_description3Hide.Location = new System.Drawing.Point(3, 159);
            this.editDeviceControl_description3Hide.Name = "editDeviceControl_description3Hide";
            this.editDeviceControl_description3Hide.Size = new System.Drawing.Size(219, 20);
            this.editDeviceControl_description3Hide.TabIndex = 9;
            this.editDeviceControl_description3Hide.Text = "editDeviceControl_description3Hide";
            this.editDeviceControl_description3Hide.Values.Text = "editDeviceControl_description3Hide";
            // 
            // editDeviceControl_description3Name
            // 
            this.editDeviceControl_description3Name.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.editDeviceControl_description3Name.Location = new System.Drawing.Point(3, 185);
            this.editDeviceControl_description3Name.Name = "editDeviceControl_description3Name";
            this.editDeviceControl_description3Name.Size = new System.Drawing.Size(226, 20);
            this.editDeviceControl_description3Name.TabIndex = 10;
            this.editDeviceControl_description3Name.Text = "editDeviceControl_description3Name";
            this.editDeviceControl_description3Name.Values.Text = "editDeviceControl_description3Name";
            // 
            // editDeviceControl_description3Name_Value
            // 
            this.editDeviceControl_description3Name_Value.Location = new System.Drawing.Point(235, 185);
            this.editDeviceControl_description3Name_Value.Name = "editDeviceControl_description3Name_Value";
            this.editDeviceControl_description3Name_Value.Size = new System.Drawing.Size(100, 20);
            this.editDeviceControl_description3Name_Value.TabIndex = 11;
            // 
            // developerMeterSettingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.kryptonNavigator1);
            this.Name = "developerMeterSettingControl";
            this.Size = new System.Drawing.Size(529, 275);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonNavigator1)).EndInit();
            this.kryptonNavigator1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pageDeviceEditControl)).EndInit();
            this.pageDeviceEditControl.ResumeLayout(false);
            this.pageDeviceEditControl.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// These designer fields are read by FillControl and SaveControl by name. Renaming a
        /// checkbox or text box means updating both methods and the matching settingKey use.
        /// </summary>
        private ComponentFactory.Krypton.Navigator.KryptonNavigator kryptonNavigator1;
        private ComponentFactory.Krypton.Navigator.KryptonPage pageDeviceEditControl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ComponentFactory.Krypton.Toolkit.KryptonCheckBox editDeviceControl_descriptionHide;
        private ComponentFactory.Krypton.Toolkit.KryptonCheckBox editDeviceControl_descriptionName;
        private ComponentFactory.Krypton.Toolkit.KryptonCheckBox editDeviceControl_description1Hide;
        private ComponentFactory.Krypton.Toolkit.KryptonCheckBox editDeviceControl_description1Name;
        private ComponentFactory.Krypton.Toolkit.KryptonCheckBox editDeviceControl_description2Hide;
        private ComponentFactory.Krypton.Toolkit.KryptonCheckBox editDeviceControl_description2Name;
        private ComponentFactory.Krypton.Toolkit.KryptonTextBox editDeviceControl_descriptionName_Value;
        private ComponentFactory.Krypton.Toolkit.KryptonTextBox editDeviceControl_description1Name_Value;
        private ComponentFactory.Krypton.Toolkit.KryptonTextBox editDeviceControl_description2Name_Value;
        private ComponentFactory.Krypton.Toolkit.KryptonCheckBox editDeviceControl_description3Hide;
        private ComponentFactory.Krypton.Toolkit.KryptonCheckBox editDeviceControl_description3Name;
        private ComponentFactory.Krypton.Toolkit.KryptonTextBox editDeviceControl_description3Name_Value;

        #endregion
	}
}
