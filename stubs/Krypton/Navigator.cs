// Stand-in for ComponentFactory.Krypton.Navigator (the Krypton toolkit is not served here).
// Only the types and members that 001_PATConfigurator calls, built on a WinForms TabControl:
// a page whose Visible is false has no tab, and the navigator's button specs are buttons in a
// strip above the tabs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace ComponentFactory.Krypton.Navigator
{
    /// <summary>
    /// These enums carry only the values that callers name; any setting made with them is stored
    /// and changes nothing on screen.
    /// </summary>
    public enum MapKryptonPageImage { Large }
    public enum ButtonDisplayLogic { None }
    public enum CloseButtonAction { None }
    public enum ButtonDisplay { Hide }

    public class ButtonSpecNavigator : ButtonSpec
    {
        private Image _image;
        private ButtonEnabled _enabled = ButtonEnabled.True;

        public event EventHandler Click;

        /// <summary>
        /// Stored and never read, so the button looks the same for every style.
        /// </summary>
        public PaletteButtonStyle Style { get; set; }

        public Image Image
        {
            get { return _image; }
            set { _image = value; OnChanged(); }
        }

        public ButtonEnabled Enabled
        {
            get { return _enabled; }
            set { _enabled = value; OnChanged(); }
        }

        internal void PerformClick()
        {
            if (Click != null) Click(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// One page of a navigator. Visible is the page's own flag: false takes its tab out of the
    /// navigator, true puts it back in page order.
    /// </summary>
    public class KryptonPage : Panel, ISupportInitialize
    {
        private bool _visible = true;
        private string _textDescription;

        internal KryptonNavigator Navigator;
        internal readonly TabPage Tab = new TabPage();

        public KryptonPage()
        {
            Dock = DockStyle.Fill;
            Tab.Controls.Add(this);
        }

        public Size AutoHiddenSlideSize { get; set; }
        public int Flags { get; set; }
        public Image ImageLarge { get; set; }
        public bool LastVisibleSet { get; set; }
        public string UniqueName { get; set; }
        public string ToolTipTitle { get; set; }
        public string ToolTipBody { get; set; }
        public string TextTitle { get; set; }

        public string TextDescription
        {
            get { return _textDescription; }
            set { _textDescription = value; Tab.ToolTipText = value; }
        }

        /// <summary>
        /// Hides Control.Visible with new, so only a caller holding a KryptonPage reference reaches
        /// this setter; through a Control or Panel reference it changes the panel's own visibility
        /// and leaves the tab where it is.
        /// </summary>
        public new bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                if (Navigator != null) Navigator.SyncTabs();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            Tab.Text = Text;
            base.OnTextChanged(e);
        }

        /// <summary>
        /// BeginInit and EndInit do nothing here, so each property set takes effect at once instead
        /// of being held until EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class KryptonPageCollection : Collection<KryptonPage>
    {
        private readonly KryptonNavigator _owner;

        internal KryptonPageCollection(KryptonNavigator owner) { _owner = owner; }

        public void AddRange(KryptonPage[] pages)
        {
            foreach (KryptonPage page in pages) Add(page);
        }

        protected override void InsertItem(int index, KryptonPage item)
        {
            base.InsertItem(index, item);
            item.Navigator = _owner;
            _owner.SyncTabs();
        }

        protected override void RemoveItem(int index)
        {
            KryptonPage item = this[index];
            base.RemoveItem(index);
            item.Navigator = null;
            _owner.SyncTabs();
        }
    }

    /// <summary>
    /// TabStyle, TabBorderStyle and BarMapImage are only kept; the tabs are a plain WinForms
    /// TabControl, unlike Krypton, which draws its tabs in the chosen style.
    /// </summary>
    public class NavigatorBar
    {
        public MapKryptonPageImage BarMapImage { get; set; }
        public TabBorderStyle TabBorderStyle { get; set; }
        public TabStyle TabStyle { get; set; }
    }

    public class NavigatorButtonSpecCollection : Collection<ButtonSpecNavigator>
    {
        private readonly KryptonNavigator _owner;

        internal NavigatorButtonSpecCollection(KryptonNavigator owner) { _owner = owner; }

        public void AddRange(ButtonSpecNavigator[] specs)
        {
            foreach (ButtonSpecNavigator spec in specs) Add(spec);
        }

        protected override void InsertItem(int index, ButtonSpecNavigator item)
        {
            base.InsertItem(index, item);
            _owner.SyncButtons();
        }
    }

    public class NavigatorButton
    {
        private readonly NavigatorButtonSpecCollection _specs;

        internal NavigatorButton(KryptonNavigator owner) { _specs = new NavigatorButtonSpecCollection(owner); }

        /// <summary>
        /// These settings are only kept; the stub shows no close, arrow or context button in any
        /// case, while Krypton shows a close button unless it is hidden.
        /// </summary>
        public ButtonDisplayLogic ButtonDisplayLogic { get; set; }
        public CloseButtonAction CloseButtonAction { get; set; }
        public ButtonDisplay CloseButtonDisplay { get; set; }
        public NavigatorButtonSpecCollection ButtonSpecs { get { return _specs; } }
    }

    public class NavigatorPanel
    {
        private readonly Control _owner;
        private PaletteBackStyle _backStyle;

        internal NavigatorPanel(Control owner) { _owner = owner; }

        public PaletteBackStyle PanelBackStyle
        {
            get { return _backStyle; }
            set
            {
                _backStyle = value;
                _owner.BackColor = KryptonManager.CurrentGlobalPalette.GetBackColor1(value, PaletteState.Normal);
            }
        }
    }

    public class KryptonNavigator : Control, ISupportInitialize
    {
        private readonly TabControl _tabs = new TabControl();
        private readonly FlowLayoutPanel _buttonStrip = new FlowLayoutPanel();
        private readonly KryptonPageCollection _pages;
        private readonly NavigatorBar _bar = new NavigatorBar();
        private readonly NavigatorButton _button;
        private readonly NavigatorPanel _panel;
        private readonly ToolTip _toolTip = new ToolTip();
        private bool _syncing;

        public event EventHandler SelectedPageChanged;

        public KryptonNavigator()
        {
            _pages = new KryptonPageCollection(this);
            _button = new NavigatorButton(this);
            _panel = new NavigatorPanel(this);
            _tabs.Dock = DockStyle.Fill;
            _tabs.SelectedIndexChanged += delegate { if (!_syncing) OnSelectedPageChanged(); };
            _buttonStrip.Dock = DockStyle.Top;
            _buttonStrip.AutoSize = true;
            _buttonStrip.FlowDirection = FlowDirection.RightToLeft;
            _buttonStrip.Visible = false;
            Controls.Add(_tabs);
            Controls.Add(_buttonStrip);
        }

        public NavigatorBar Bar { get { return _bar; } }
        public NavigatorButton Button { get { return _button; } }
        public NavigatorPanel Panel { get { return _panel; } }
        public KryptonPageCollection Pages { get { return _pages; } }
        /// <summary>
        /// Kept but unused: a WinForms TabControl gives no drag reordering, whereas Krypton lets
        /// the user drag pages when this is true.
        /// </summary>
        public bool AllowPageReorder { get; set; }

        /// <summary>Index of the selected page in Pages, or -1.</summary>
        public int SelectedIndex
        {
            get { return SelectedPage == null ? -1 : _pages.IndexOf(SelectedPage); }
            set
            {
                if (value >= 0 && value < _pages.Count) SelectedPage = _pages[value];
            }
        }

        public KryptonPage SelectedPage
        {
            get
            {
                TabPage tab = _tabs.SelectedTab;
                if (tab == null || tab.Controls.Count == 0) return null;
                return tab.Controls[0] as KryptonPage;
            }
            set
            {
                if (value != null && _tabs.TabPages.Contains(value.Tab))
                    _tabs.SelectedTab = value.Tab;
            }
        }

        /// <summary>Makes the tabs match the visible pages, in page order.</summary>
        internal void SyncTabs()
        {
            KryptonPage selected = SelectedPage;
            _syncing = true;
            try
            {
                List<TabPage> wanted = new List<TabPage>();
                foreach (KryptonPage page in _pages)
                    if (page.Visible) wanted.Add(page.Tab);
                for (int i = _tabs.TabPages.Count - 1; i >= 0; i--)
                    if (!wanted.Contains(_tabs.TabPages[i])) _tabs.TabPages.RemoveAt(i);
                for (int i = 0; i < wanted.Count; i++)
                {
                    if (i < _tabs.TabPages.Count && _tabs.TabPages[i] == wanted[i]) continue;
                    if (_tabs.TabPages.Contains(wanted[i])) _tabs.TabPages.Remove(wanted[i]);
                    _tabs.TabPages.Insert(i, wanted[i]);
                }
                if (selected != null && selected.Visible && selected.Navigator == this)
                    _tabs.SelectedTab = selected.Tab;
            }
            finally
            {
                _syncing = false;
            }
            if (SelectedPage != selected) OnSelectedPageChanged();
        }

        /// <summary>Rebuilds the strip of buttons from the button specs.</summary>
        internal void SyncButtons()
        {
            _buttonStrip.Controls.Clear();
            foreach (ButtonSpecNavigator spec in _button.ButtonSpecs)
            {
                System.Windows.Forms.Button b = new System.Windows.Forms.Button();
                ButtonSpecNavigator s = spec;
                b.AutoSize = true;
                b.Click += delegate { if (s.Enabled == ButtonEnabled.True) s.PerformClick(); };
                EventHandler update = delegate
                {
                    b.Text = s.Text;
                    b.Image = s.Image;
                    b.TextImageRelation = TextImageRelation.ImageBeforeText;
                    b.Enabled = s.Enabled == ButtonEnabled.True;
                    _toolTip.SetToolTip(b, s.ToolTipBody);
                };
                spec.Changed += update;
                update(spec, EventArgs.Empty);
                _buttonStrip.Controls.Add(b);
            }
            _buttonStrip.Visible = _buttonStrip.Controls.Count > 0;
        }

        protected virtual void OnSelectedPageChanged()
        {
            if (SelectedPageChanged != null) SelectedPageChanged(this, EventArgs.Empty);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
