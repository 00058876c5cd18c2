/*
 * Builds the language list once at construction and reads it once, when OK is clicked. Cancel
 * closes the dialog through its DialogResult without touching selectedLang, so it stays null. The
 * list order matters: buttonOK_Click treats index 0 as the default language only while the box
 * still shows that entry's exact text, so typing over it yields a code instead.
 */
using ComponentFactory.Krypton.Toolkit;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PATConfigurator.Procedures
{
    /// <summary>
    /// Asks for the language of a new or imported procedure file. selectedLang is "" for the
    /// default language (a file name without a suffix), a language code such as "de" otherwise,
    /// and null when nothing was chosen.
    /// </summary>
    internal class frmCreateNewAutoprocedureLang : Form
    {
        internal string selectedLang = null;

        public frmCreateNewAutoprocedureLang()
        {
            InitializeComponent();
            // At design time the localization calls are skipped, and a fixed placeholder stands in
            // for the translated default entry.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                pat8xxConfigurator.lang.WczytajAutoDlaKontenera(this.Controls, true, "frmCreateNewAutoprocedureLang");
                comboLang.Items.Add(pat8xxConfigurator.lang.ReadString("controlAutoProceduresListViewer", "defaultLanguage", "defaultLanguage"));
            }
            else
                comboLang.Items.Add("defaultLanguage");
            // Codes are lower-cased, so choosing "DE" from the list gives "de" as selectedLang.
            foreach (string code in pat8xxConfigurator.subportedLang)
                comboLang.Items.Add(code.ToLower());
            // Preselects the default entry, so pressing OK straight away gives an empty
            // selectedLang.
            comboLang.SelectedIndex = 0;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The first entry is the default language; any other entry or typed text is a code.
            if (comboLang.SelectedIndex == 0 && comboLang.Text == (string)comboLang.Items[0])
                selectedLang = "";
            else if (comboLang.Text.Trim().Length > 0)
                selectedLang = comboLang.Text.Trim();
            else
                selectedLang = null;
            // Setting DialogResult closes a modally shown form.
            this.DialogResult = DialogResult.OK;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelLang = new KryptonLabel();
            this.comboLang = new System.Windows.Forms.ComboBox();
            this.buttonOK = new KryptonButton();
            this.buttonCancel = new KryptonButton();
            this.SuspendLayout();
            // 
            // labelLang
            // 
            this.labelLang.Location = new System.Drawing.Point(12, 15);
            this.labelLang.Name = "labelLang";
            this.labelLang.Values.Text = "labelLang";
            // 
            // comboLang
            // 
            this.comboLang.Location = new System.Drawing.Point(12, 40);
            this.comboLang.Name = "comboLang";
            this.comboLang.Size = new System.Drawing.Size(260, 21);
            this.comboLang.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(116, 75);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 25);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Values.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(197, 75);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 25);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Values.Text = "Cancel";
            // 
            // frmCreateNewAutoprocedureLang
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(284, 112);
            this.Controls.Add(this.labelLang);
            this.Controls.Add(this.comboLang);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCreateNewAutoprocedureLang";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmCreateNewAutoprocedureLang";
            this.ResumeLayout(false);
        }

        private KryptonLabel labelLang;
        private System.Windows.Forms.ComboBox comboLang;
        private KryptonButton buttonOK;
        private KryptonButton buttonCancel;

        #endregion
    }
}
