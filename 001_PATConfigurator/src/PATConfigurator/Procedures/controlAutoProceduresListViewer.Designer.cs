namespace PATConfigurator.Procedures
{
    partial class controlAutoProceduresListViewer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.kryptonNavigator1 = new ComponentFactory.Krypton.Navigator.KryptonNavigator();
            this.buttonAddNew = new ComponentFactory.Krypton.Navigator.ButtonSpecNavigator();
            this.buttonDelete = new ComponentFactory.Krypton.Navigator.ButtonSpecNavigator();
            this.buttonLoad = new ComponentFactory.Krypton.Navigator.ButtonSpecNavigator();
            this.buttonSave = new ComponentFactory.Krypton.Navigator.ButtonSpecNavigator();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.radioAutoProcedure = new ComponentFactory.Krypton.Toolkit.KryptonRadioButton();
            this.radioCustomProcedures = new ComponentFactory.Krypton.Toolkit.KryptonRadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonNavigator1)).BeginInit();
            this.kryptonNavigator1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // kryptonNavigator1
            // 
            this.kryptonNavigator1.AllowPageReorder = false;
            this.kryptonNavigator1.Button.ButtonDisplayLogic = ComponentFactory.Krypton.Navigator.ButtonDisplayLogic.None;
            this.kryptonNavigator1.Button.ButtonSpecs.AddRange(new ComponentFactory.Krypton.Navigator.ButtonSpecNavigator[] {
            this.buttonAddNew,
            this.buttonDelete,
            this.buttonLoad,
            this.buttonSave});
            this.kryptonNavigator1.Button.CloseButtonAction = ComponentFactory.Krypton.Navigator.CloseButtonAction.None;
            this.kryptonNavigator1.Button.CloseButtonDisplay = ComponentFactory.Krypton.Navigator.ButtonDisplay.Hide;
            this.kryptonNavigator1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonNavigator1.Location = new System.Drawing.Point(0, 40);
            this.kryptonNavigator1.Name = "kryptonNavigator1";
            this.kryptonNavigator1.Panel.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.InputControlRibbon;
            this.kryptonNavigator1.Size = new System.Drawing.Size(815, 501);
            this.kryptonNavigator1.TabIndex = 0;
            this.kryptonNavigator1.Text = "kryptonNavigator1";
            this.kryptonNavigator1.SelectedPageChanged += new System.EventHandler(this.kryptonNavigator1_SelectedPageChanged);
            // 
            // buttonAddNew
            // 
            this.buttonAddNew.Image = global::PATConfigurator.Properties.Resources.add_32;
            this.buttonAddNew.Style = ComponentFactory.Krypton.Toolkit.PaletteButtonStyle.Standalone;
            this.buttonAddNew.Text = "buttonAddNew";
            this.buttonAddNew.UniqueName = "F71B3AA872D74D0D29903C2175277BB9";
            this.buttonAddNew.Click += new System.EventHandler(this.buttonAddNew_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Image = global::PATConfigurator.Properties.Resources.delete_32;
            this.buttonDelete.Style = ComponentFactory.Krypton.Toolkit.PaletteButtonStyle.Standalone;
            this.buttonDelete.UniqueName = "D9D75BF095F14E940D9F55FCF99387AE";
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonLoad
            // 
            this.buttonLoad.Image = global::PATConfigurator.Properties.Resources.open_directory_32;
            this.buttonLoad.Style = ComponentFactory.Krypton.Toolkit.PaletteButtonStyle.Standalone;
            this.buttonLoad.Text = "buttonLoad";
            this.buttonLoad.UniqueName = "15E28F18F95E4478A6A9548F6A316CA1";
            this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Image = global::PATConfigurator.Properties.Resources.save_32;
            this.buttonSave.Style = ComponentFactory.Krypton.Toolkit.PaletteButtonStyle.Standalone;
            this.buttonSave.Text = "buttonSave";
            this.buttonSave.UniqueName = "09FF9B3B05E44F98768023D90FA639C3";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.radioAutoProcedure, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.radioCustomProcedures, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(815, 40);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // radioAutoProcedure
            // 
            this.radioAutoProcedure.Checked = true;
            this.radioAutoProcedure.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.TitlePanel;
            this.radioAutoProcedure.Location = new System.Drawing.Point(3, 3);
            this.radioAutoProcedure.Name = "radioAutoProcedure";
            this.radioAutoProcedure.Size = new System.Drawing.Size(235, 34);
            this.radioAutoProcedure.TabIndex = 2;
            this.radioAutoProcedure.Values.Image = global::PATConfigurator.Properties.Resources.start_32;
            this.radioAutoProcedure.Values.Text = "radioAutoProcedure";
            this.radioAutoProcedure.CheckedChanged += new System.EventHandler(this.radioAutoProcedure_CheckedChanged);
            // 
            // radioCustomProcedures
            // 
            this.radioCustomProcedures.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.TitlePanel;
            this.radioCustomProcedures.Location = new System.Drawing.Point(244, 3);
            this.radioCustomProcedures.Name = "radioCustomProcedures";
            this.radioCustomProcedures.Size = new System.Drawing.Size(267, 34);
            this.radioCustomProcedures.TabIndex = 3;
            this.radioCustomProcedures.Values.Image = global::PATConfigurator.Properties.Resources.userProcedure32;
            this.radioCustomProcedures.Values.Text = "radioCustomProcedures";
            this.radioCustomProcedures.CheckedChanged += new System.EventHandler(this.radioCustomProcedures_CheckedChanged);
            // 
            // controlAutoProceduresListViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.kryptonNavigator1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "controlAutoProceduresListViewer";
            this.Size = new System.Drawing.Size(815, 541);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonNavigator1)).EndInit();
            this.kryptonNavigator1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ComponentFactory.Krypton.Navigator.KryptonNavigator kryptonNavigator1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ComponentFactory.Krypton.Navigator.ButtonSpecNavigator buttonAddNew;
        private ComponentFactory.Krypton.Navigator.ButtonSpecNavigator buttonDelete;
        private ComponentFactory.Krypton.Toolkit.KryptonRadioButton radioAutoProcedure;
        private ComponentFactory.Krypton.Toolkit.KryptonRadioButton radioCustomProcedures;
        private ComponentFactory.Krypton.Navigator.ButtonSpecNavigator buttonLoad;
        private ComponentFactory.Krypton.Navigator.ButtonSpecNavigator buttonSave;
    }
}
