/*
 * Shows one editor row per entry of editedKeys and edits a meter settings file through
 * ApplicationSettingClass. InitializeComponent builds the rows and fills editors. FillControl then
 * opens the file into settingObiect and records each key's text in loadedValues. SaveControl runs
 * on every read of CurrentElement: it writes the keys that changed, then replaces _currentElement
 * with a new element that points at the written file. When no file was given, OnLoad or
 * SaveControl starts from a fresh file in the temporary folder. settingObiect stays open between
 * fill and save, and CloseFile releases it from DestroyHandle or Dispose.
 */
using ComponentFactory.Krypton.Toolkit;
using PAT815.ApplicationData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using NorveLor.Structures;

namespace PATConfigurator.MeterSetting
{
    /// <summary>
    /// Control edytujacy ustawienia przyrzadu (settings.sqlite) przez ApplicationSettingClass
    /// </summary>
    internal class meterSetingControl : mainFormChildrenControl
    {
        /// <summary>
        /// Type of a setting's value, as listed beside ApplicationSettingClass.settingKey.
        /// </summary>
        private enum valueType { Bool, Int, Float, Text }

        /// <summary>
        /// The settings shown, in order. The serialised test defaults (testDefaultSetting_*) and the
        /// user's login and PIN are not edited here.
        /// </summary>
        private static readonly KeyValuePair<ApplicationSettingClass.settingKey, valueType>[] editedKeys = new KeyValuePair<ApplicationSettingClass.settingKey, valueType>[]
        {
            Key(ApplicationSettingClass.settingKey.main_InterfaceLanguage, valueType.Int),
            Key(ApplicationSettingClass.settingKey.main_UnNetwork, valueType.Int),
            Key(ApplicationSettingClass.settingKey.main_InterfaceVersionSetting, valueType.Int),
            Key(ApplicationSettingClass.settingKey.main_AcceptLNSwapOnIEC, valueType.Float),
            Key(ApplicationSettingClass.settingKey.main_ShowTestedDeviceOffWorning, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_KeyboardOn, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_use106Un, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_ContinueAutoTest, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_WorningNoSaveTestResults, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_SaveLead, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_LoggerOn, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_SoundMessage, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_SuspendMode, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_WiFi_ON, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_AutoincrementationON, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_Printer_Use, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_Printer_AutoPrint, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_Printer_Logo, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_Printer_CustomLogo, valueType.Text),
            Key(ApplicationSettingClass.settingKey.main_Printer_LabelType, valueType.Int),
            Key(ApplicationSettingClass.settingKey.main_Printer_AutoDeviceLabel, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_Printer_AutoBigRCD, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_Printer_AutoIEC, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_Printer_LeftLine, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_Printer_RightLine, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_Printer_LeftRightLine, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.main_Printer_CloseWindowAfterPrinting, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.deviceEdit_defaultRetest, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.adminSetting_NormTag, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.WebSerwis_Enable, valueType.Bool),
            Key(ApplicationSettingClass.settingKey.WebSerwis_Adres, valueType.Text),
        };

        /// <summary>
        /// Pairs a key with its value type for the editedKeys table; the type picks both the editor
        /// InitializeComponent builds and how SaveControl parses the text.
        /// </summary>
        private static KeyValuePair<ApplicationSettingClass.settingKey, valueType> Key(ApplicationSettingClass.settingKey key, valueType type)
        {
            return new KeyValuePair<ApplicationSettingClass.settingKey, valueType>(key, type);
        }

        /// <summary>
        /// Editing control of each shown key: a KryptonCheckBox for Bool, a KryptonTextBox otherwise.
        /// </summary>
        private Dictionary<ApplicationSettingClass.settingKey, Control> editors = new Dictionary<ApplicationSettingClass.settingKey, Control>();

        /// <summary>
        /// Text each key had when the file was read; null for a key the file did not hold.
        /// </summary>
        private Dictionary<ApplicationSettingClass.settingKey, string> loadedValues = new Dictionary<ApplicationSettingClass.settingKey, string>();

        public meterSetingControl()
        {
            // Must run first: it builds the rows and fills editors, which FillControl and
            // SaveControl index by key and would throw on without.
            InitializeComponent();
            // In the designer, the language file and palette are not touched, so the control can
            // be drawn without the running application.
            if (LicenseManager.CurrentContext.UsageMode != LicenseUsageMode.Designtime)
            {
                pat8xxConfigurator.lang.WczytajAutoDlaKontenera(this.Controls, false, "meterSetingControl");

                // tlo
                tableLayoutPanel1.BackColor = KryptonManager.CurrentGlobalPalette.GetBackColor1(PaletteBackStyle.PanelClient, PaletteState.Normal);
            }
        }

        #region operacje na pliku

        /// <summary>
        /// otwiera plik ustawien
        /// </summary>
        internal void OpenFile(FilesStructure currentElement)
        {
            // The element is set before FillControl, which reads its path.
            _currentElement = currentElement;
            FillControl();
        }

        /// <summary>
        /// With no file given, the page starts from a fresh file in the temporary folder: one left
        /// there by an earlier run is deleted first.
        /// </summary>
        void OpenFreshFile()
        {
            FilesStructure fresh = new FilesStructure();
            fresh.FileInformation.Path = System.IO.Path.GetTempPath() + "settings.sqlite";
            // File.Delete does not throw when the file is absent, so a first run passes. Deleting
            // keeps values from an earlier run out of loadedValues, so SaveControl writes only
            // what is changed on this page.
            System.IO.File.Delete(fresh.FileInformation.Path);
            OpenFile(fresh);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A file given through OpenFile before the page loads is kept; only a page with no
            // file starts fresh.
            if (_currentElement == null) OpenFreshFile();
        }

        /// <summary>
        /// Element whose file is edited; after each SaveControl it is a new element built from the
        /// written path, not the one OpenFile received.
        /// </summary>
        FilesStructure _currentElement = null;

        /// <summary>
        /// Open settings file shared by FillControl and SaveControl; null when opening failed or
        /// after CloseFile.
        /// </summary>
        ApplicationSettingClass settingObiect = null;

        /// <summary>
        /// Like developerMeterSettingControl.CurrentElement, reading this first writes the controls
        /// to the settings file and then returns the element that uploads it.
        /// </summary>
        public FilesStructure CurrentElement
        {
            get
            {
                // Each read writes the controls to the file and builds a new element, so two reads
                // give two different objects.
                SaveControl();
                return _currentElement;
            }
        }
        #endregion

        #region ustawienie danych w kontrolce
        void FillControl()
        {
            // The previous settings object is released before another takes its place, so
            // reopening through OpenFile keeps at most one open.
            if (settingObiect != null) settingObiect.Dispose();
            settingObiect = new ApplicationSettingClass();
            settingObiect.customPathToSettingFile = _currentElement.FileInformation.Path;
            if (!settingObiect.Open())
            {
                // On failure the editors keep what they showed, and loadedValues is not cleared,
                // so a later save compares against the previous file's texts.
                settingObiect = null;
                return;
            }
            loadedValues.Clear();
            foreach (var key in editedKeys)
            {
                // Every edited key gets an entry here, so after a successful fill SaveControl
                // finds each one in loadedValues.
                string value = settingObiect.Get(key.Key);
                loadedValues[key.Key] = value;
                // A Bool key is read with false as its default, so a key the file lacks shows
                // unchecked while its loaded text stays null for the save test.
                if (key.Value == valueType.Bool)
                    ((KryptonCheckBox)editors[key.Key]).Checked = settingObiect.Get(key.Key, false);
                else
                    editors[key.Key].Text = value ?? "";
            }
        }

        /// <summary>
        /// zapisuje dane w pliku
        /// </summary>
        void SaveControl()
        {
            // A save can run without OpenFile ever being called or the page being shown. In that
            // case the settings go to a fresh file in the temporary folder.
            if (_currentElement == null) OpenFreshFile();
            // Reached after a failed fill or after CloseFile; when opening fails again nothing is
            // written and _currentElement keeps its old value.
            if (settingObiect == null)
            {
                settingObiect = new ApplicationSettingClass();
                settingObiect.customPathToSettingFile = _currentElement.FileInformation.Path;
                if (!settingObiect.Open())
                {
                    settingObiect = null;
                    return;
                }
            }

            // A key is written when the file held it or its control was changed, so settings the
            // file never had keep the meter's own defaults.
            foreach (var key in editedKeys)
            {
                string loaded;
                // TryGetValue leaves loaded null for a key never filled, which counts the same as
                // a key the file did not hold.
                loadedValues.TryGetValue(key.Key, out loaded);
                Control editor = editors[key.Key];
                switch (key.Value)
                {
                    case valueType.Bool:
                        {
                            bool value = ((KryptonCheckBox)editor).Checked;
                            // Example: a key missing from the file with the box unchecked (null,
                            // false) is skipped; checking it writes true. A key the file held is
                            // written every time, even unchanged.
                            if (loaded != null || value)
                                settingObiect.Set(key.Key, value);
                            break;
                        }
                    case valueType.Int:
                        {
                            int value;
                            // Written only when the trimmed text differs from the loaded text and
                            // parses as an invariant integer. Example: loaded "1" and text " 1 "
                            // is skipped; text "abc" is skipped silently and the file keeps its
                            // value.
                            if (editor.Text.Trim() != (loaded ?? "") && int.TryParse(editor.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                                settingObiect.Set(key.Key, value);
                            break;
                        }
                    case valueType.Float:
                        {
                            float value;
                            // The comma becomes a dot before parsing, so "0,5" and "0.5" both give
                            // 0.5. The comparison uses the text before that replacement, so "0,5"
                            // against a loaded "0.5" counts as changed.
                            if (editor.Text.Trim() != (loaded ?? "") && float.TryParse(editor.Text.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                                settingObiect.Set(key.Key, value);
                            break;
                        }
                    default:
                        // Text keys are compared untrimmed. An empty box for a missing key equals
                        // "" and is not written; clearing a value the file held writes "".
                        if (editor.Text != (loaded ?? ""))
                            settingObiect.Set(key.Key, editor.Text);
                        break;
                }
            }
            settingObiect.SaveBuffer();

            // The destination is taken from the element being replaced so the new one uploads to
            // the same place.
            string destinition = _currentElement != null ? _currentElement.Destinition : null;
            _currentElement = new FilesStructure();
            // An empty destination lets the meter place the file where its layout keeps settings.
            _currentElement.Destinition = destinition;
            _currentElement.FileInformation = new FileParameters();
            // The path is the one the settings object was opened on, so the element points at the
            // file just saved.
            _currentElement.FileInformation.Path = settingObiect.customPathToSettingFile;
            _currentElement.FileInformation.Type = FileParameters.FileType.Settings;
            _currentElement.Overwrite = true;
        }
        #endregion

        /// <summary>
        /// Closes the settings file; ApplicationSettingClass.Dispose saves the buffer once more.
        /// </summary>
        private void CloseFile()
        {
            // The null check lets DestroyHandle and Dispose both call this without closing twice.
            if (settingObiect != null)
            {
                settingObiect.Dispose();
                settingObiect = null;
            }
        }

        protected override void DestroyHandle()
        {
            // The file is closed as soon as the window handle goes, not only on Dispose; a later
            // CurrentElement read reopens it in SaveControl.
            base.DestroyHandle();
            //zwalnia plik
            CloseFile();
            GC.Collect();
        }

        #region Windows Forms Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            // The file is closed only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                CloseFile();
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// One row per shown key: a check box for a Bool key, a label and a text box otherwise. The
        /// check box and the label are named by the key, the text box by the key and "_Value".
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = editedKeys.Length + 1;
            for (int row = 0; row < editedKeys.Length; row++)
            {
                this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
                string name = editedKeys[row].Key.ToString();
                if (editedKeys[row].Value == valueType.Bool)
                {
                    KryptonCheckBox check = new KryptonCheckBox();
                    check.LabelStyle = LabelStyle.NormalControl;
                    check.Name = name;
                    check.Values.Text = name;
                    this.tableLayoutPanel1.Controls.Add(check, 0, row);
                    this.tableLayoutPanel1.SetColumnSpan(check, 2);
                    editors.Add(editedKeys[row].Key, check);
                }
                else
                {
                    KryptonLabel label = new KryptonLabel();
                    label.Name = name;
                    label.Values.Text = name;
                    label.Anchor = System.Windows.Forms.AnchorStyles.Left;
                    KryptonTextBox text = new KryptonTextBox();
                    text.Name = name + "_Value";
                    text.Width = 250;
                    this.tableLayoutPanel1.Controls.Add(label, 0, row);
                    this.tableLayoutPanel1.Controls.Add(text, 1, row);
                    editors.Add(editedKeys[row].Key, text);
                }
            }
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // meterSetingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "meterSetingControl";
            this.Size = new System.Drawing.Size(529, 275);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        #endregion
    }
}
