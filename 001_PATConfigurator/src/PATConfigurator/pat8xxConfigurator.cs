/*
 * Hosts three Krypton navigator pages, one each for meter settings, developer settings and auto
 * procedures, each holding one child editor, and routes configuration files to those editors. One
 * constructor takes ready FilesStructure entries and dispatches them by file type. The other takes
 * file paths, hides every page and shows only the pages whose files it recognises by name.
 * serviceMode decides whether the developer page is shown and passes the flag on to the procedure
 * viewer. GetConfiguration gathers the files of the visible pages and then disposes the child
 * editors, so it ends editing; DestroyHandle releases whatever is still held.
 */
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Toolkit;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace PATConfigurator
{
   public class pat8xxConfigurator : UserControl
   {
     private ComponentFactory.Krypton.Navigator.KryptonNavigator kryptonNavigator1;
     private ComponentFactory.Krypton.Navigator.KryptonPage pageSettings;
     private ComponentFactory.Krypton.Navigator.KryptonPage pageDevelopSetting;
     private ComponentFactory.Krypton.Navigator.KryptonPage pageAutoProcedure;
     private PATConfigurator.Procedures.controlAutoProceduresListViewer controlAutoProceduresListViewer1;
     private PATConfigurator.MeterSetting.meterSetingControl meterSetingControl;
     private PATConfigurator.MeterSetting.developerMeterSettingControl developerMeterSettingControl;
     /// <summary>
     /// Entries handed to the structure-based constructor; only FillControls reads them.
     /// </summary>
     private FilesStructure[] _structures = null;
     private FilesStructure[] _configuration = null;
     private Boolean _serwiceMode = false;
     private System.ComponentModel.IContainer components = null;

     internal static string[] subportedLang = new string[] { "EN", "PL", "NZ" };
     /// <summary>
     /// Shared by every instance: each constructor that takes a language replaces it, and
     /// DestroyHandle sets it to null for all of them.
     /// </summary>
     internal static Lang lang = null;

      public pat8xxConfigurator()
      {
         InitializeComponent();
      }


      public pat8xxConfigurator(FilesStructure[] structures,String language)
      {
        _structures=structures;

        // The language is loaded before the controls are built; Zasoby.LoadLang falls back to the
        // EN table for an unknown code.
        lang = new Lang(Zasoby.LoadLang(language));

        InitializeComponent();
        // Runs after InitializeComponent because it walks this.Controls, which is empty until the
        // designer code has added the navigator.
        lang.WczytajAutoDlaKontenera(this.Controls,false, "pat8xxConfigurator");
            // FillControls leaves the pages visible as the designer set them; its final
            // PrepareSerwiceView call then hides the developer page, because service mode starts
            // off.
            FillControls();
      }

      public pat8xxConfigurator( string[] files, String language)
      {
            lang = new Lang(Zasoby.LoadLang(language));

            InitializeComponent();
            lang.WczytajAutoDlaKontenera(this.Controls, false, "pat8xxConfigurator");

            // All pages start hidden; OpenFile shows a page only when it recognises a file for it.
            pageAutoProcedure.Visible = false;
            pageDevelopSetting.Visible = false;
            pageSettings.Visible = false;

            OpenFile( files );
      }


        public Boolean serviceMode
        {
            get {return _serwiceMode;}
            // Setting the property applies the view at once, so toggling it after construction
            // shows or hides the developer page immediately.
            set
            {
                _serwiceMode = value;
                PrepareSerwiceView();
            }
        }

        /// <summary>
        /// The null check is needed because GetConfiguration and DestroyHandle set the child
        /// controls to null; after that, only the page visibility changes.
        /// </summary>
        private void PrepareSerwiceView()
        {
            //ustawiam widocznosc
            if (pageDevelopSetting != null)
                pageDevelopSetting.Visible = _serwiceMode;

            //uruchamiam odblokowywanie 
            if (controlAutoProceduresListViewer1 != null)
                   controlAutoProceduresListViewer1.SerwiceMode = _serwiceMode;
        }


      /// <summary>
      /// Classifies each path by its file name, ignoring case. A .proc file whose name contains
      /// autoprocedure becomes DefaultAutotestsConfig, and one containing userprocedure becomes
      /// UsersAutotestsConfig. A file named exactly settings.sqlite or settings.db becomes
      /// Settings. Missing paths and all other names are skipped without a message.
      /// </summary>
      private void OpenFile(string[] files)
      {
            // mioglo by byc kilka plików
            for (int cst = 0; cst < files.Length; cst++)
            {
                string currentFile = files[cst];
                if (File.Exists(currentFile))
                {
                    string fileName = Path.GetFileName(currentFile);
                    // For example, UserAutoProcedure.PROC matches here and, because autoprocedure
                    // is tested first, is opened as a default auto procedure, not a user one.
                    if (Path.GetExtension(currentFile).ToLower() == ".proc".ToLower())
                    {
                        // profil auto procedury
                        if (fileName.ToLower().Contains("autoProcedure".ToLower()))
                        {
                            //wyswietlenie page
                            pageAutoProcedure.Visible = true;

                            FilesStructure Fs = new FilesStructure();
                            Fs.FileInformation = new FileParameters();
                            Fs.FileInformation.Path = currentFile;
                            Fs.FileInformation.Type = FileParameters.FileType.DefaultAutotestsConfig;

                            controlAutoProceduresListViewer1.OpenAutoProcedure(Fs, false);
                        }
                        else if (fileName.ToLower().Contains("userProcedure".ToLower()))
                        {
                            // profil user procedury
                            pageAutoProcedure.Visible = true;
                            FilesStructure Fs = new FilesStructure();
                            Fs.FileInformation = new FileParameters();
                            Fs.FileInformation.Path = currentFile;
                            Fs.FileInformation.Type = FileParameters.FileType.UsersAutotestsConfig;

                            controlAutoProceduresListViewer1.OpenAutoProcedure(Fs, false);
                        }
                    }
                    else
                    {
                        if (fileName.ToLower() == "settings.sqlite".ToLower()
                          || fileName.ToLower() == "settings.db".ToLower())
                        {
                            // SettingsMenager
                            FilesStructure Fs = new FilesStructure();
                            Fs.FileInformation = new FileParameters();
                            Fs.FileInformation.Path = currentFile;
                            Fs.FileInformation.Type = FileParameters.FileType.Settings;
                            Fs.StructureType = MemoryStructure.MemoryType.Files;

                            meterSetingControl.OpenFile(Fs);

                            pageSettings.Visible = true;
                        }
                    }
                }


                // Runs once per path, even for a skipped one; with an empty array it never runs,
                // and the developer page stays hidden as the constructor left it.
                PrepareSerwiceView();
            }

      }
   
      /// <summary>
		/// Wczytuje dane do kontrolki
		/// </summary>
		private void FillControls()
      {
            // Any exception, for instance from a null _structures array or a null FileInformation,
            // stops the loop; the entries after it are not opened, and the message is shown in a
            // Krypton message box.
            try
            {
                for (int cst = 0; cst < _structures.Length; cst++)
                {
                    FilesStructure Fs = _structures[cst];
                    // Both auto procedure types go to the procedure list, Settings to the meter
                    // settings editor and MeterConfiguration to the developer editor; any other
                    // type is ignored.
                    if (Fs.FileInformation.Type == FileParameters.FileType.DefaultAutotestsConfig
                      || Fs.FileInformation.Type == FileParameters.FileType.UsersAutotestsConfig)
                    {
                        controlAutoProceduresListViewer1.OpenAutoProcedure(Fs);
                    }
                    else
                        if (Fs.FileInformation.Type == FileParameters.FileType.Settings)
                        {
                            meterSetingControl.OpenFile(Fs);
                        }
                        else
                            if (Fs.FileInformation.Type == FileParameters.FileType.MeterConfiguration)
                            {
                                developerMeterSettingControl.OpenFile(Fs);
                            }

                }
            }
            catch (Exception ex)
            {
                KryptonMessageBox.Show(ex.Message);
            }
            finally
            {
                PrepareSerwiceView();
            }
      }

      //Get files to save
      public FilesStructure[] GetConfiguration()
      {
         // The children are released by the first call, so later calls return its files again.
         if (_configuration != null) return _configuration;
         // Files are taken only from visible pages, in the order settings, developer settings,
         // procedures; a hidden page adds nothing even though its editor exists.
         List<FilesStructure> toRetunr = new List<FilesStructure>();
         
            if (pageSettings.Visible)
                  {
                     toRetunr.Add(meterSetingControl.CurrentElement);   
                  }
      
            if (pageDevelopSetting.Visible)
               {
                  FilesStructure FS = developerMeterSettingControl.CurrentElement;
                  // A null CurrentElement from the developer editor is left out of the result.
                  if (FS != null)
                           toRetunr.Add(FS);
               }


            if (pageAutoProcedure.Visible)
            {
                  toRetunr.AddRange(controlAutoProceduresListViewer1.GetProcedures());
            }
    

            // The children are disposed here, so their files are closed and complete for sending.
            controlAutoProceduresListViewer1.Dispose();
            // The fields are set to null so that DestroyHandle and PrepareSerwiceView skip the
            // controls already disposed here.
            controlAutoProceduresListViewer1 = null;

            meterSetingControl.Dispose();
            meterSetingControl = null;

            developerMeterSettingControl.Dispose();
            developerMeterSettingControl = null;
         

         // The cached array is returned itself, so changes a caller makes to it also show in later
         // calls.
         _configuration = toRetunr.ToArray();
         return _configuration;
      }

        protected override void DestroyHandle()
        {
            // Each child is disposed only if GetConfiguration has not already done so and set it
            // to null.
            if (meterSetingControl != null)
            {
                meterSetingControl.Dispose();
                meterSetingControl = null;
            }

            if (controlAutoProceduresListViewer1 != null)
            {
                controlAutoProceduresListViewer1.Dispose();
                controlAutoProceduresListViewer1 = null;
            }

            if (developerMeterSettingControl != null)
            {
                developerMeterSettingControl.Dispose();
                developerMeterSettingControl = null;
            }

            if (lang!=null)
            {
                // Because lang is static, this clears it for every other instance too, until a
                // constructor that takes a language runs again.
                lang = null;
            }

            if (_structures != null)
            {
                // _structures refers to the constructor's own argument, so clearing it also
                // empties the caller's array.
                Array.Clear(_structures, 0, _structures.Length);
                _structures = null;
            }
                

            base.DestroyHandle();

            GC.Collect();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



      #region Windows Form Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
            this.kryptonNavigator1 = new ComponentFactory.Krypton.Navigator.KryptonNavigator();
            this.pageSettings = new ComponentFactory.Krypton.Navigator.KryptonPage();
            this.meterSetingControl = new PATConfigurator.MeterSetting.meterSetingControl();
            this.pageDevelopSetting = new ComponentFactory.Krypton.Navigator.KryptonPage();
            this.developerMeterSettingControl = new PATConfigurator.MeterSetting.developerMeterSettingControl();
            this.pageAutoProcedure = new ComponentFactory.Krypton.Navigator.KryptonPage();
            this.controlAutoProceduresListViewer1 = new PATConfigurator.Procedures.controlAutoProceduresListViewer();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonNavigator1)).BeginInit();
            this.kryptonNavigator1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pageSettings)).BeginInit();
            this.pageSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pageDevelopSetting)).BeginInit();
            this.pageDevelopSetting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pageAutoProcedure)).BeginInit();
            this.pageAutoProcedure.SuspendLayout();
            this.SuspendLayout();
            // 
            // kryptonNavigator1
            // 
            this.kryptonNavigator1.Bar.BarMapImage = ComponentFactory.Krypton.Navigator.MapKryptonPageImage.Large;
            this.kryptonNavigator1.Bar.TabBorderStyle = ComponentFactory.Krypton.Toolkit.TabBorderStyle.SlantOutsizeFar;
            this.kryptonNavigator1.Bar.TabStyle = ComponentFactory.Krypton.Toolkit.TabStyle.OneNote;
            this.kryptonNavigator1.Button.ButtonDisplayLogic = ComponentFactory.Krypton.Navigator.ButtonDisplayLogic.None;
            this.kryptonNavigator1.Button.CloseButtonAction = ComponentFactory.Krypton.Navigator.CloseButtonAction.None;
            this.kryptonNavigator1.Button.CloseButtonDisplay = ComponentFactory.Krypton.Navigator.ButtonDisplay.Hide;
            this.kryptonNavigator1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonNavigator1.Location = new System.Drawing.Point(0, 0);
            this.kryptonNavigator1.Name = "kryptonNavigator1";
            this.kryptonNavigator1.Pages.AddRange(new ComponentFactory.Krypton.Navigator.KryptonPage[] {
            this.pageSettings,
            this.pageDevelopSetting,
            this.pageAutoProcedure});
            this.kryptonNavigator1.Panel.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.ControlClient;
            this.kryptonNavigator1.SelectedIndex = 0;
            this.kryptonNavigator1.Size = new System.Drawing.Size(515, 336);
            this.kryptonNavigator1.TabIndex = 0;
            this.kryptonNavigator1.Text = "kryptonNavigator1";
            // 
            // pageSettings
            // 
            this.pageSettings.AutoHiddenSlideSize = new System.Drawing.Size(200, 200);
            this.pageSettings.Controls.Add(this.meterSetingControl);
            this.pageSettings.Flags = 65534;
            this.pageSettings.ImageLarge = global::PATConfigurator.Properties.Resources.configureMeter_38;
            this.pageSettings.LastVisibleSet = true;
            this.pageSettings.MinimumSize = new System.Drawing.Size(50, 50);
            this.pageSettings.Name = "pageSettings";
            this.pageSettings.Size = new System.Drawing.Size(513, 289);
            this.pageSettings.Text = "pageSettings";
            this.pageSettings.ToolTipTitle = "Page ToolTip";
            this.pageSettings.UniqueName = "ACBE754F90724BF46E850F0D270A2EA8";
            // 
            // meterSetingControl
            // 
            this.meterSetingControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.meterSetingControl.Location = new System.Drawing.Point(0, 0);
            this.meterSetingControl.Name = "meterSetingControl";
            this.meterSetingControl.Size = new System.Drawing.Size(513, 289);
            this.meterSetingControl.TabIndex = 0;
            // 
            // pageDevelopSetting
            // 
            this.pageDevelopSetting.AutoHiddenSlideSize = new System.Drawing.Size(200, 200);
            this.pageDevelopSetting.Controls.Add(this.developerMeterSettingControl);
            this.pageDevelopSetting.Flags = 65534;
            this.pageDevelopSetting.ImageLarge = global::PATConfigurator.Properties.Resources.computer_38;
            this.pageDevelopSetting.LastVisibleSet = true;
            this.pageDevelopSetting.MinimumSize = new System.Drawing.Size(50, 50);
            this.pageDevelopSetting.Name = "pageDevelopSetting";
            this.pageDevelopSetting.Size = new System.Drawing.Size(513, 289);
            this.pageDevelopSetting.Text = "pageDevelopSetting";
            this.pageDevelopSetting.ToolTipTitle = "Page ToolTip";
            this.pageDevelopSetting.UniqueName = "BA336DDF37124139499451DD8E8A96A5";
            // 
            // developerMeterSettingControl
            // 
            this.developerMeterSettingControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.developerMeterSettingControl.Location = new System.Drawing.Point(0, 0);
            this.developerMeterSettingControl.Name = "developerMeterSettingControl";
            this.developerMeterSettingControl.Size = new System.Drawing.Size(513, 289);
            this.developerMeterSettingControl.TabIndex = 4;
            // 
            // pageAutoProcedure
            // 
            this.pageAutoProcedure.AutoHiddenSlideSize = new System.Drawing.Size(200, 200);
            this.pageAutoProcedure.Controls.Add(this.controlAutoProceduresListViewer1);
            this.pageAutoProcedure.Flags = 65534;
            this.pageAutoProcedure.ImageLarge = global::PATConfigurator.Properties.Resources.autoTest_38;
            this.pageAutoProcedure.LastVisibleSet = true;
            this.pageAutoProcedure.MinimumSize = new System.Drawing.Size(50, 50);
            this.pageAutoProcedure.Name = "pageAutoProcedure";
            this.pageAutoProcedure.Size = new System.Drawing.Size(513, 289);
            this.pageAutoProcedure.Text = "pageAutoProcedure";
            this.pageAutoProcedure.ToolTipTitle = "Page ToolTip";
            this.pageAutoProcedure.UniqueName = "A55D5E4DD7874113B19456C4A9C628FB";
            // 
            // controlAutoProceduresListViewer1
            // 
            this.controlAutoProceduresListViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlAutoProceduresListViewer1.Location = new System.Drawing.Point(0, 0);
            this.controlAutoProceduresListViewer1.Name = "controlAutoProceduresListViewer1";
            this.controlAutoProceduresListViewer1.Size = new System.Drawing.Size(513, 289);
            this.controlAutoProceduresListViewer1.TabIndex = 0;
            // 
            // pat8xxConfigurator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.kryptonNavigator1);
            this.Name = "pat8xxConfigurator";
            this.Size = new System.Drawing.Size(515, 336);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonNavigator1)).EndInit();
            this.kryptonNavigator1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pageSettings)).EndInit();
            this.pageSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pageDevelopSetting)).EndInit();
            this.pageDevelopSetting.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pageAutoProcedure)).EndInit();
            this.pageAutoProcedure.ResumeLayout(false);
            this.ResumeLayout(false);

      }
      #endregion

   }
}
