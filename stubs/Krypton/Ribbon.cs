// Stand-in for ComponentFactory.Krypton.Ribbon (the Krypton toolkit is not served here).
// Only the types and members that 001_PATConfigurator's Lang.LoadLangToRibbon calls: a ribbon's
// tabs, groups, items and strings as plain objects over a WinForms Control.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace ComponentFactory.Krypton.Ribbon
{
    public class KryptonRibbonQATButton : Component
    {
        public object Tag { get; set; }
        public string ToolTipTitle { get; set; }
    }

    public class RibbonStrings
    {
        public string MoreColors { get; set; }
        public string RecentColors { get; set; }
        public string StandardColors { get; set; }
        public string ThemeColors { get; set; }
        public string RecentDocuments { get; set; }
    }

    public class RibbonAppButton
    {
        private readonly Collection<ButtonSpecAny> _specs = new Collection<ButtonSpecAny>();
        private readonly KryptonContextMenuItemCollection _menuItems = new KryptonContextMenuItemCollection();

        public string AppButtonText { get; set; }
        public string AppButtonToolTipBody { get; set; }
        public string AppButtonToolTipTitle { get; set; }
        public Collection<ButtonSpecAny> AppButtonSpecs { get { return _specs; } }
        public KryptonContextMenuItemCollection AppButtonMenuItems { get { return _menuItems; } }
    }

    public class KryptonRibbonTab : Component
    {
        private readonly Collection<KryptonRibbonGroup> _groups = new Collection<KryptonRibbonGroup>();
        public object Tag { get; set; }
        public string Text { get; set; }
        public Collection<KryptonRibbonGroup> Groups { get { return _groups; } }
    }

    /// <summary>
    /// Only holds the collections and draws nothing, so tabs, groups, items and QAT buttons added
    /// here never appear on screen, unlike Krypton's drawn ribbon.
    /// </summary>
    public class KryptonRibbon : Control
    {
        private readonly Collection<KryptonRibbonQATButton> _qat = new Collection<KryptonRibbonQATButton>();
        private readonly RibbonStrings _strings = new RibbonStrings();
        private readonly RibbonAppButton _appButton = new RibbonAppButton();
        private readonly Collection<KryptonRibbonTab> _tabs = new Collection<KryptonRibbonTab>();

        public Collection<KryptonRibbonQATButton> QATButtons { get { return _qat; } }
        public RibbonStrings RibbonStrings { get { return _strings; } }
        public RibbonAppButton RibbonAppButton { get { return _appButton; } }
        public Collection<KryptonRibbonTab> RibbonTabs { get { return _tabs; } }
    }

    public class KryptonRibbonGroup : Component
    {
        private readonly Collection<KryptonRibbonGroupContainer> _items = new Collection<KryptonRibbonGroupContainer>();
        public object Tag { get; set; }
        public string TextLine1 { get; set; }
        public string TextLine2 { get; set; }
        public Collection<KryptonRibbonGroupContainer> Items { get { return _items; } }
    }

    public class KryptonRibbonGroupContainer : Component
    {
    }

    public class KryptonRibbonGroupLines : KryptonRibbonGroupContainer
    {
        private readonly Collection<KryptonRibbonGroupItem> _items = new Collection<KryptonRibbonGroupItem>();
        public Collection<KryptonRibbonGroupItem> Items { get { return _items; } }
    }

    public class KryptonRibbonGroupTriple : KryptonRibbonGroupContainer
    {
        private readonly Collection<KryptonRibbonGroupItem> _items = new Collection<KryptonRibbonGroupItem>();
        public Collection<KryptonRibbonGroupItem> Items { get { return _items; } }
    }

    public class KryptonRibbonGroupItem : Component
    {
        public object Tag { get; set; }
    }

    /// <summary>Texts shared by the button-like ribbon items.</summary>
    public class KryptonRibbonGroupTextItem : KryptonRibbonGroupItem
    {
        public string TextLine1 { get; set; }
        public string TextLine2 { get; set; }
        public string ToolTipBody { get; set; }
        public string ToolTipTitle { get; set; }
    }

    public class KryptonRibbonGroupButton : KryptonRibbonGroupTextItem { }
    public class KryptonRibbonGroupLabel : KryptonRibbonGroupTextItem { }
    public class KryptonRibbonGroupCheckBox : KryptonRibbonGroupTextItem { }
    public class KryptonRibbonGroupRadioButton : KryptonRibbonGroupTextItem { }

    public class KryptonRibbonGroupNumericUpDown : KryptonRibbonGroupItem
    {
        private readonly Collection<ButtonSpecAny> _specs = new Collection<ButtonSpecAny>();
        public Collection<ButtonSpecAny> ButtonSpecs { get { return _specs; } }
    }

    public class KryptonRibbonGroupCustomControl : KryptonRibbonGroupItem
    {
        /// <summary>
        /// Only stored; the control is never added as a child, so it is not shown.
        /// </summary>
        public Control CustomControl { get; set; }
    }
}
