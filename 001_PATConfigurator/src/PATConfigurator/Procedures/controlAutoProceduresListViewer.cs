/*
 * Shows one tab per open procedure file, each tab wrapping a controlProcedureBuilder, and lets the
 * user add, load, save and delete these files. Two radio buttons filter the tabs: files typed
 * DefaultAutotestsConfig against every other type. SerwiceMode hides the auto radio and forces the
 * custom view when it is off. New and loaded files are staged in the temp directory with a
 * destination path on the device. GetProcedures then reports the open elements together with
 * delete records for removed tabs, and the selected tab decides which toolbar buttons are enabled.
 */
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Toolkit;
using NorveLor.Structures;
using PATConfigurator.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
namespace PATConfigurator.Procedures
{
    internal partial class controlAutoProceduresListViewer : UserControl
    {
        /// <summary>
        /// Base names of procedure files. A file named exactly base plus extension is the
        /// default-language file, and base plus "_" plus a language code is a variant; for example
        /// "autoProcedure_de.proc" gets the tab caption "de".
        /// </summary>
        const string autoProcedureFileName = "autoProcedure";
        const string customProcedureFileName = "userProcedure";
        const string autoProcedureFileExtension = ".proc";


        bool _serwiceMode = false;
        internal bool SerwiceMode
        {
            get { return _serwiceMode; }
            // Outside service mode the auto radio is hidden and the custom radio is checked, which
            // also raises its CheckedChanged filter. The final call then shows auto tabs only
            // while the auto radio is still checked in service mode. Setting true does not change
            // which radio is checked; the filter follows whichever radio already is.
            set
            {
                _serwiceMode = value;
                radioAutoProcedure.Visible = _serwiceMode;
                if (!_serwiceMode) radioCustomProcedures.Checked = true;
                procedureShowTypChange(radioAutoProcedure.Checked && _serwiceMode, radioCustomProcedures.Checked);
            }
        }


        /// <summary>
        /// This stays null until the first deletion. GetProcedures places these delete records
        /// before the open files, and OnHandleDestroyed drops them.
        /// </summary>
        List<FilesStructure> proceduresToDelete = null;




        public controlAutoProceduresListViewer()
        {
            // Captions are read from the language file only at run time, so the designer keeps its
            // placeholder texts; buttonDelete gets no caption here.
            InitializeComponent();
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                buttonAddNew.Text = pat8xxConfigurator.lang.ReadString("controlAutoProceduresListViewer", "buttonAddNew", "buttonAddNew");
                radioAutoProcedure.Text = pat8xxConfigurator.lang.ReadString("controlAutoProceduresListViewer", "radioAutoProcedure", "radioAutoProcedure");
                radioCustomProcedures.Text = pat8xxConfigurator.lang.ReadString("controlAutoProceduresListViewer", "radioCustomProcedures", "radioCustomProcedures");
                buttonSave.Text = pat8xxConfigurator.lang.ReadString("controlAutoProceduresListViewer", "buttonSave", "buttonSave");
                buttonLoad.Text = pat8xxConfigurator.lang.ReadString("controlAutoProceduresListViewer", "buttonLoad", "buttonLoad");
            }

        }

        #region
        /// <summary>
        /// Opens an existing file, so the builder is not told the file is new.
        /// </summary>
        internal void OpenAutoProcedure(FilesStructure currentElement)
        {
            OpenAutoProcedure(currentElement, false);
        }
        /// <summary>
        /// The tab is added only when the builder's OpenFile succeeds; on failure the builder is
        /// disposed so no unattached control is left. The caption comes from DecodeLanguage.
        /// </summary>
        internal void OpenAutoProcedure(FilesStructure currentElement, bool isNew)
        {
            controlProcedureBuilder childControl = new controlProcedureBuilder();
            if (childControl.OpenFile(currentElement, isNew))
            {
                childControl.Dock = DockStyle.Fill;
                KryptonPage kryptonPage = new ComponentFactory.Krypton.Navigator.KryptonPage();
                kryptonPage.Controls.Add(childControl);
                kryptonPage.Text = DecodeLanguage(currentElement);
                this.kryptonNavigator1.Pages.Add(kryptonPage);
            }
            else
            {
                childControl.Dispose();
                childControl = null;
            }
        }
        #endregion

        /// <summary>
        /// Procedury do kodowania nazw plików
        /// </summary>
        #region
        public FilesStructure[] GetProcedures()
        {
            // Default-type files are returned only in service mode; files of any other type are
            // always returned. Example: outside service mode, with one auto tab, one custom tab
            // and one deletion, the result is [delete record, custom element]. With no tabs and no
            // deletions the array is empty.
            List<FilesStructure> newStructure = new List<FilesStructure>();
            for (int i = 0; i < kryptonNavigator1.Pages.Count; i++)
                if (kryptonNavigator1.Pages[i].Controls[0] is controlProcedureBuilder)
                {
                    if (((controlProcedureBuilder)kryptonNavigator1.Pages[i].Controls[0]).CurrentElement.FileInformation.Type == FileParameters.FileType.DefaultAutotestsConfig)
                    {
                        if (SerwiceMode)
                            newStructure.Add(((controlProcedureBuilder)kryptonNavigator1.Pages[i].Controls[0]).CurrentElement);
                    }
                    else
                    {
                        newStructure.Add(((controlProcedureBuilder)kryptonNavigator1.Pages[i].Controls[0]).CurrentElement);
                    }
                }
            if (proceduresToDelete != null)
                newStructure.InsertRange(0, proceduresToDelete.ToArray());
            return newStructure.ToArray();
        }
        /// <summary>
        /// Builds the tab caption from the file name without its extension. An exact,
        /// case-insensitive match with the base name gives the localized "defaultLanguage" text.
        /// Otherwise every case-sensitive occurrence of base plus "_" is removed, so
        /// "userProcedure_en" becomes "en". Types other than the two autotest types give an empty
        /// caption.
        /// </summary>
        private string DecodeLanguage(FilesStructure currentElement)
        {
            string fileName = "";
            if (currentElement.FileInformation.Type == FileParameters.FileType.DefaultAutotestsConfig)
            {
                fileName = Path.GetFileNameWithoutExtension(currentElement.FileInformation.Path);

                if (fileName.ToLower() == autoProcedureFileName.ToLower())
                    return pat8xxConfigurator.lang.ReadString("controlAutoProceduresListViewer", "defaultLanguage", "defaultLanguage");
                fileName = fileName.Replace(autoProcedureFileName + "_", null);
            }
            else
                if (currentElement.FileInformation.Type == FileParameters.FileType.UsersAutotestsConfig)
            {
                fileName = Path.GetFileNameWithoutExtension(currentElement.FileInformation.Path);
                if (fileName.ToLower() == customProcedureFileName.ToLower())
                    return pat8xxConfigurator.lang.ReadString("controlAutoProceduresListViewer", "defaultLanguage", "defaultLanguage");
                fileName = fileName.Replace(customProcedureFileName + "_", null);
            }
            return fileName;
        }


        #endregion

        /// <summary>
        /// Only tabs holding a builder are touched: default-type tabs follow showAuto, and tabs of
        /// every other type follow showCustom.
        /// </summary>
        private void procedureShowTypChange(bool showAuto, bool showCustom)
        {
            //wyswietlaj odp taby
            for (int i = 0; i < kryptonNavigator1.Pages.Count; i++)
                if (kryptonNavigator1.Pages[i].Controls[0] is controlProcedureBuilder)
                {
                    if (((controlProcedureBuilder)kryptonNavigator1.Pages[i].Controls[0]).CurrentElement.FileInformation.Type == FileParameters.FileType.DefaultAutotestsConfig)
                    {
                        kryptonNavigator1.Pages[i].Visible = showAuto;
                    }
                    else
                    {
                        kryptonNavigator1.Pages[i].Visible = showCustom;
                    }
                }
        }


        /// <summary>
        /// Both radios raise CheckedChanged when one is switched, so each handler acts only for the
        /// radio that became checked.
        /// </summary>
        private void radioAutoProcedure_CheckedChanged(object sender, EventArgs e)
        {
            if (radioAutoProcedure.Checked)
                procedureShowTypChange(true, false);
        }

        private void radioCustomProcedures_CheckedChanged(object sender, EventArgs e)
        {
            if (radioCustomProcedures.Checked)
                procedureShowTypChange(false, true);
        }

        /// <summary>
        /// For a builder tab, Delete is disabled for the two base files "autoprocedure.proc" and
        /// "userprocedure.proc" (compared in lower case), and Save is always enabled. Add is
        /// disabled only when the selected tab is the custom base file, because the custom branch
        /// of Add can create no other name.
        /// </summary>
        private void kryptonNavigator1_SelectedPageChanged(object sender, EventArgs e)
        {
            if (kryptonNavigator1.SelectedPage != null && kryptonNavigator1.SelectedPage.Controls[0] is controlProcedureBuilder)
            {
                string fileName = Path.GetFileName(((controlProcedureBuilder)kryptonNavigator1.SelectedPage.Controls[0]).CurrentElement.FileInformation.Path);
                if (fileName.ToLower() != autoProcedureFileName.ToLower() + autoProcedureFileExtension && fileName.ToLower() != customProcedureFileName.ToLower() + autoProcedureFileExtension)
                {
                    buttonDelete.Enabled = ButtonEnabled.True;
                }
                else
                {
                    buttonDelete.Enabled = ButtonEnabled.False;
                }
                buttonSave.Enabled = ButtonEnabled.True;
                if (fileName.ToLower() == customProcedureFileName.ToLower() + autoProcedureFileExtension)
                {
                    buttonAddNew.Enabled = ButtonEnabled.False;
                }
                else
                {
                    buttonAddNew.Enabled = ButtonEnabled.True;
                }
            }
            else
            {
                // With no tab selected nothing blocks Add; only the selected custom file does.
                buttonDelete.Enabled = buttonSave.Enabled = ButtonEnabled.False;
                buttonAddNew.Enabled = ButtonEnabled.True;
            }
        }
        /// <summary>
        /// The path is read before the builder is disposed. The delete record carries only the
        /// destination, so GetProcedures can report the removal to the device. After the tab is
        /// removed, the first visible tab is selected; if none is visible, the selection is left to
        /// the navigator.
        /// </summary>
        private void DeletePage(controlProcedureBuilder page)
        {
            string path = "";
            path = page.CurrentElement.FileInformation.Path;

            FilesStructure fs = new FilesStructure();
            fs.Destinition = page.CurrentElement.Destinition;
            fs.Delete = true;

            // Created on the first deletion; it stays null until then.
            if (proceduresToDelete == null) proceduresToDelete = new List<FilesStructure>();
            proceduresToDelete.Add(fs);

            if (page.Parent is KryptonPage)
                this.kryptonNavigator1.Pages.Remove(page.Parent as KryptonPage);
            page.Dispose();
            // Removes the local working copy; for added and loaded files this path is in the temp
            // directory.
            if (File.Exists(path))
                File.Delete(path);
            for (int i = 0; i < kryptonNavigator1.Pages.Count; i++)
                if (kryptonNavigator1.Pages[i].Visible)
                {
                    kryptonNavigator1.SelectedPage = kryptonNavigator1.Pages[i];
                    break;
                }
        }
        /// <summary>
        /// Confirmation is asked first; the delete happens only if a builder tab is selected at
        /// that point.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (KryptonMessageBox.Show(pat8xxConfigurator.lang.ReadString("controlAutoProceduresListViewer", "confirmDeleteText", "confirmDeleteText"), pat8xxConfigurator.lang.ReadString("controlAutoProceduresListViewer", "confirmDeleteTitle", "confirmDeleteTitle"), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                if (kryptonNavigator1.SelectedPage != null && kryptonNavigator1.SelectedPage.Controls[0] is controlProcedureBuilder)
                    DeletePage(kryptonNavigator1.SelectedPage.Controls[0] as controlProcedureBuilder);
            }
        }


        /// <summary>
        /// Checks open tabs only, hidden ones included, not the disk. It compares bare file names
        /// with case-sensitive equality, so "AutoProcedure.proc" does not match
        /// "autoProcedure.proc".
        /// </summary>
        private bool FileExists(string newFile)
        {
            for (int i = 0; i < kryptonNavigator1.Pages.Count; i++)
                if (kryptonNavigator1.Pages[i].Controls[0] is controlProcedureBuilder)
                {
                    if (Path.GetFileName(((controlProcedureBuilder)kryptonNavigator1.Pages[i].Controls[0]).CurrentElement.FileInformation.Path) == newFile) return true;
                }
            return false;
        }
        /// <summary>
        /// Uses the same match as FileExists, so whenever FileExists returns true this returns a
        /// builder rather than null.
        /// </summary>
        private controlProcedureBuilder FindPage(string newFile)
        {
            for (int i = 0; i < kryptonNavigator1.Pages.Count; i++)
                if (kryptonNavigator1.Pages[i].Controls[0] is controlProcedureBuilder)
                {
                    if (Path.GetFileName(((controlProcedureBuilder)kryptonNavigator1.Pages[i].Controls[0]).CurrentElement.FileInformation.Path) == newFile) return (kryptonNavigator1.Pages[i].Controls[0] as controlProcedureBuilder);
                }
            return null;
        }
        /// <summary>
        /// Auto branch: a null language means the dialog gave no choice, and an empty language
        /// gives the base name "autoProcedure.proc". If that name is already open, confirming the
        /// overwrite deletes the old tab and its file. If the user declines, FileExists stays true
        /// and nothing is opened. Custom branch: only the single fixed name "userProcedure.proc"
        /// exists, and nothing happens if it is already open.
        /// </summary>
        private void buttonAddNew_Click(object sender, EventArgs e)
        {
            if (radioAutoProcedure.Checked)
            {
                frmCreateNewAutoprocedureLang langForm = new frmCreateNewAutoprocedureLang();
                if (langForm.ShowDialog() == DialogResult.OK)
                {
                    string lang = langForm.selectedLang;
                    if (lang == null)
                    {
                        langForm.Dispose();
                        return;
                    }
                    string filename = "";
                    if (radioAutoProcedure.Checked)
                        filename = autoProcedureFileName;

                    if (lang.Length > 0)
                        filename += "_" + lang;
                    filename += autoProcedureFileExtension;

                    if (FileExists(filename))
                    {

                        if (KryptonMessageBox.Show(this.FindForm(), pat8xxConfigurator.lang.ReadString("controlAutoProceduresListViewer", "confirmOverrideFile", "confirmOverrideFile"), buttonLoad.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                        {

                            DeletePage(FindPage(filename));
                        }
                    }
                    if (!FileExists(filename))
                    {
                        FilesStructure currentElement = new FilesStructure();
                        // The destination is the file's path on the device, while the working copy
                        // is created under Path.GetTempPath, whose result ends with a separator,
                        // so plain concatenation gives a full path.
                        currentElement.Destinition = "\\Storage Card\\mainInterface\\Data\\" + filename;
                        currentElement.Overwrite = true;
                        currentElement.FileInformation = new FileParameters();
                        currentElement.FileInformation.Path = Path.GetTempPath() + filename;
                        currentElement.FileInformation.Type = FileParameters.FileType.DefaultAutotestsConfig;
                        // Opened as new, so the builder starts an empty procedure instead of
                        // reading a file.
                        OpenAutoProcedure(currentElement, true);
                    }
                }
                langForm.Dispose();
            }
            else
            {
                // Custom procedures take no language suffix when added, unlike when loaded.
                string filename = customProcedureFileName +autoProcedureFileExtension;
                if (FileExists(filename))
                {
                    return;                    
                }
                if (!FileExists(filename))
                {
                    FilesStructure currentElement = new FilesStructure();
                    currentElement.Destinition = "\\Storage Card\\mainInterface\\Data\\" + filename;
                    currentElement.Overwrite = true;
                    currentElement.FileInformation = new FileParameters();
                    currentElement.FileInformation.Path = Path.GetTempPath() + filename;
                    currentElement.FileInformation.Type = FileParameters.FileType.UsersAutotestsConfig;
                    OpenAutoProcedure(currentElement, true);
                }
            }
        }

        /// <summary>
        /// Disposes every builder, empties the tabs and drops pending delete records, so
        /// GetProcedures after this returns an empty array.
        /// </summary>
        protected override void OnHandleDestroyed(System.EventArgs e)
        {
            for (int i = 0; i < kryptonNavigator1.Pages.Count; i++)
                if (kryptonNavigator1.Pages[i].Controls[0] is controlProcedureBuilder)
                {
                    kryptonNavigator1.Pages[i].Controls[0].Dispose();
                    kryptonNavigator1.Pages[i].Controls.Clear();
                }
            kryptonNavigator1.Pages.Clear();
            if (proceduresToDelete != null)
            {
                proceduresToDelete.Clear();
                proceduresToDelete = null;
            }
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Offers the current file name and copies the selected procedure to the chosen location
        /// through the builder's CopyFile; the working file keeps its path.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (kryptonNavigator1.SelectedPage != null && kryptonNavigator1.SelectedPage.Controls[0] is controlProcedureBuilder)
            {
                string oldFileName = ((controlProcedureBuilder)kryptonNavigator1.SelectedPage.Controls[0]).CurrentElement.FileInformation.Path;
                SaveFileDialog save = new SaveFileDialog();
                save.FileName = Path.GetFileName(oldFileName);

                save.Filter = "*" + autoProcedureFileExtension + "|*" + autoProcedureFileExtension;
                if (save.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    ((controlProcedureBuilder)kryptonNavigator1.SelectedPage.Controls[0]).CopyFile(save.FileName);
                }
                save.Dispose();
                save = null;
            }
        }

        /// <summary>
        /// The loaded file is renamed from the checked radio and the chosen language. Example:
        /// custom radio with language "en" gives "userProcedure_en.proc", and auto radio with an
        /// empty language gives "autoProcedure.proc". Clashes with open tabs are handled as in Add,
        /// and the file is then opened as existing, not new.
        /// </summary>
        private void buttonLoad_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "*" + autoProcedureFileExtension + "|*" + autoProcedureFileExtension;
            if (dlg.ShowDialog(this.FindForm()) == DialogResult.OK)
            {
                frmCreateNewAutoprocedureLang langForm = new frmCreateNewAutoprocedureLang();
                if (langForm.ShowDialog() == DialogResult.OK)
                {
                    string lang = langForm.selectedLang;
                    if (lang == null)
                    {
                        langForm.Dispose();
                        return;
                    }
                    string filename = "";
                    if (radioAutoProcedure.Checked) filename = autoProcedureFileName;
                    else
                        filename = customProcedureFileName;

                    if (lang.Length > 0)
                        filename += "_" + lang;
                    filename += autoProcedureFileExtension;

                    if (FileExists(filename))
                    {

                        if (KryptonMessageBox.Show(this.FindForm(), pat8xxConfigurator.lang.ReadString("controlAutoProceduresListViewer", "confirmOverrideFile", "confirmOverrideFile"), buttonLoad.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                        {

                            DeletePage(FindPage(filename));
                        }
                    }
                    if (!FileExists(filename))
                    {

                        FilesStructure currentElement = new FilesStructure();
                        currentElement.Destinition = "\\Storage Card\\mainInterface\\Data\\" + filename;
                        currentElement.Overwrite = true;
                        currentElement.FileInformation = new FileParameters();
                        currentElement.FileInformation.Path = Path.GetTempPath() + filename;
                        // Overwrite is allowed so a leftover temp file of the same name is
                        // replaced by the chosen file.
                        File.Copy(dlg.FileName, currentElement.FileInformation.Path, true);
                        // The type follows the radio checked now, which decides both the tab
                        // filter and whether GetProcedures needs service mode to return the file.
                        if (radioAutoProcedure.Checked)
                            currentElement.FileInformation.Type = FileParameters.FileType.DefaultAutotestsConfig;
                        else
                            currentElement.FileInformation.Type = FileParameters.FileType.UsersAutotestsConfig;

                        OpenAutoProcedure(currentElement);
                    }
                }
                langForm.Dispose();

            }
            dlg.Dispose();
            dlg = null;
        }
    }
}
