using ComponentFactory.Krypton.Toolkit;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PATConfigurator.MeterSetting
{
    internal partial class newElementControl
    {
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private KryptonButton buttonNewAutoProcedure;
        private KryptonButton buttonNewCustomProcedure;
        private KryptonButton buttonNewDeveloperConfig;
        private KryptonButton buttonNewConfigFile;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.buttonNewAutoProcedure = new KryptonButton();
            this.buttonNewDeveloperConfig = new KryptonButton();
            this.buttonNewCustomProcedure = new KryptonButton();
            this.buttonNewConfigFile = new KryptonButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.buttonNewAutoProcedure, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonNewDeveloperConfig, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.buttonNewCustomProcedure, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.buttonNewConfigFile, 0, 3);
            this.tableLayoutPanel1.Location = new Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(176, 120);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // buttonNewAutoProcedure
            // 
            this.buttonNewAutoProcedure.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonNewAutoProcedure.AutoSize = true;
            this.buttonNewAutoProcedure.Location = new Point(3, 3);
            this.buttonNewAutoProcedure.Name = "buttonNewAutoProcedure";
            this.buttonNewAutoProcedure.Size = new Size(170, 24);
            this.buttonNewAutoProcedure.TabIndex = 0;
            this.buttonNewAutoProcedure.Values.Text = "buttonNewAutoProcedure";
            // 
            // buttonNewDeveloperConfig
            // 
            this.buttonNewDeveloperConfig.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonNewDeveloperConfig.AutoSize = true;
            this.buttonNewDeveloperConfig.Location = new Point(3, 63);
            this.buttonNewDeveloperConfig.Name = "buttonNewDeveloperConfig";
            this.buttonNewDeveloperConfig.Size = new Size(170, 24);
            this.buttonNewDeveloperConfig.TabIndex = 2;
            this.buttonNewDeveloperConfig.Values.Text = "buttonNewDeveloperConfig";
            // 
            // buttonNewCustomProcedure
            // 
            this.buttonNewCustomProcedure.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonNewCustomProcedure.AutoSize = true;
            this.buttonNewCustomProcedure.Location = new Point(3, 33);
            this.buttonNewCustomProcedure.Name = "buttonNewCustomProcedure";
            this.buttonNewCustomProcedure.Size = new Size(170, 24);
            this.buttonNewCustomProcedure.TabIndex = 1;
            this.buttonNewCustomProcedure.Values.Text = "buttonNewCustomProcedure";
            // 
            // buttonNewConfigFile
            // 
            this.buttonNewConfigFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonNewConfigFile.AutoSize = true;
            this.buttonNewConfigFile.Location = new Point(3, 93);
            this.buttonNewConfigFile.Name = "buttonNewConfigFile";
            this.buttonNewConfigFile.Size = new Size(170, 24);
            this.buttonNewConfigFile.TabIndex = 3;
            this.buttonNewConfigFile.Values.Text = "buttonNewConfigFile";
            this.buttonNewConfigFile.Click += new EventHandler(this.buttonNewConfigFile_Click);
            // 
            // newElementControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "newElementControl";
            this.Size = new Size(488, 385);
            this.Load += new EventHandler(this.newElementControl_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
