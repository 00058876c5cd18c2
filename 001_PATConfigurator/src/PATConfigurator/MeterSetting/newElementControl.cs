/*
 * Hosts a single-column panel of four buttons for creating new elements. The parameterised
 * constructor chains to the parameterless one, so `InitializeComponent` has built the controls
 * before they are recoloured and given translated texts under the "meterSetingControl" key.
 */
using ComponentFactory.Krypton.Toolkit;
using Pomocnicze;
using System;
using System.Windows.Forms;

namespace PATConfigurator.MeterSetting
{
    internal partial class newElementControl : mainFormChildrenControl
    {
        /// <summary>
        /// The parameterised constructor swaps in the caller's manager. The locally created one is
        /// kept only when the parameterless constructor is used alone.
        /// </summary>
        KryptonManager _kryptonManager;
        string _file;
        /// <summary>
        /// Stays null unless the parameterised constructor runs.
        /// </summary>
        Lang lang = null;
        /// <summary>
        /// Set to true only when the supplied service code equals one fixed string.
        /// </summary>
        bool serviceMode = false;

        public newElementControl()
        {
            InitializeComponent();
            _kryptonManager = new KryptonManager();
        }

        public newElementControl(string file, string langName, KryptonManager kryptonManager, string serviceCode)
            : this()
        {
            _file = file;
            _kryptonManager = kryptonManager;
            lang = new Lang(Zasoby.LoadLang(langName));
            // ustawianie wygladu kontroli
            tableLayoutPanel1.BackColor = this.BackColor = _kryptonManager.GlobalPalette.GetBackColor1(PaletteBackStyle.ButtonRibbonGroup, PaletteState.Disabled);
            lang.WczytajAutoDlaKontenera(this.Controls, false, "meterSetingControl");
            if (serviceCode == "12344321") serviceMode = true;
        }

        private void newElementControl_Load(object sender, EventArgs e)
        {
        }

        private void buttonNewConfigFile_Click(object sender, EventArgs e)
        {
            string name = "settings.sqlite";
        }

    }
}
