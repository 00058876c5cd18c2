using System.Windows.Forms;

namespace PATConfigurator
{
    /// <summary>
    /// Klasa UserControla - rodzica wszystkich obiektów gui uruchamianych w ramach MainForm-a lub innego okna
    /// </summary>
    class mainFormChildrenControl : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public mainFormChildrenControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default answer is true. Derived controls override it to report that they cannot be
        /// closed.
        /// </summary>
        internal virtual bool CanClose()
        {
            return true;
        }

        /// <summary>
        /// Procedura niszcz¹ca obiekt
        /// </summary>
        /// <param name="disposing">True w przypadku kasowania wszystkich elementów</param>
        protected override void Dispose(bool disposing)
        {
            // components is null if InitializeComponent did not run.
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
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
