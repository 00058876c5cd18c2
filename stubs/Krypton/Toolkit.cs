// Stand-in for ComponentFactory.Krypton.Toolkit (the Krypton toolkit is not served here).
// Only the types and members that 001_PATConfigurator and 004_BraroRa call, built on plain
// WinForms controls; palette colours come from SystemColors.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public enum PaletteBackStyle { ButtonRibbonGroup, PanelClient, ControlClient, InputControlRibbon }
    public enum PaletteState { Disabled, Normal }
    public enum LabelStyle { NormalControl, TitlePanel }
    public enum TabBorderStyle { SlantOutsizeFar }
    public enum TabStyle { OneNote }
    public enum PaletteButtonStyle { Standalone }
    public enum ButtonEnabled { True, False }

    public interface IPalette
    {
        Color GetBackColor1(PaletteBackStyle style, PaletteState state);
    }

    /// <summary>Palette over the system colours.</summary>
    internal class SystemPalette : IPalette
    {
        /// <summary>
        /// Returns plain system colours, not the themed colours of a Krypton palette.
        /// </summary>
        public Color GetBackColor1(PaletteBackStyle style, PaletteState state)
        {
            if (state == PaletteState.Disabled) return SystemColors.ControlLight;
            switch (style)
            {
                case PaletteBackStyle.ControlClient:
                case PaletteBackStyle.InputControlRibbon:
                    return SystemColors.Window;
                default:
                    return SystemColors.Control;
            }
        }
    }

    public class PaletteModeManager : Component
    {
    }

    public class KryptonGlobalStrings
    {
        /// <summary>
        /// Nothing in the stub reads these strings, so changing them alters no dialog text.
        /// </summary>
        public string Abort = "Abort", Cancel = "Cancel", Close = "Close", Ignore = "Ignore", No = "No",
            OK = "OK", Retry = "Retry", Yes = "Yes", Today = "Today";
    }

    public class KryptonManager : Component
    {
        private static readonly IPalette _palette = new SystemPalette();
        private static readonly KryptonGlobalStrings _strings = new KryptonGlobalStrings();

        /// <summary>
        /// Always the same system palette; no other palette can be put in its place here.
        /// </summary>
        public IPalette GlobalPalette { get { return _palette; } }
        public static IPalette CurrentGlobalPalette { get { return _palette; } }
        public KryptonGlobalStrings GlobalStrings { get { return _strings; } }
    }

    public static class KryptonMessageBox
    {
        /// <summary>
        /// Forwards to the WinForms MessageBox, so the standard system dialog appears instead of
        /// Krypton's own drawn box.
        /// </summary>
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons,
                                        MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        }
    }

    #region values holders
    /// <summary>Text values shown by a control; Text is the control's own Text.</summary>
    public class ContentValues
    {
        private readonly Control _owner;
        private string _extraText = "";
        private Image _image;

        internal ContentValues(Control owner) { _owner = owner; }

        public string Text
        {
            get { return _owner.Text; }
            set { _owner.Text = value; }
        }

        /// <summary>Second text of the control; kept, not drawn by this stand-in.</summary>
        public string ExtraText
        {
            get { return _extraText; }
            set { _extraText = value; _owner.Invalidate(); }
        }

        public Image Image
        {
            get { return _image; }
            set
            {
                _image = value;
                ButtonBase b = _owner as ButtonBase;
                if (b != null) { b.Image = value; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextImageRelation = TextImageRelation.ImageBeforeText; }
            }
        }
    }

    public class HeaderValues
    {
        private readonly Label _heading;
        private readonly Label _description;

        internal HeaderValues(Label heading, Label description) { _heading = heading; _description = description; }

        public string Heading
        {
            get { return _heading.Text; }
            set { _heading.Text = value; }
        }

        public string Description
        {
            get { return _description == null ? "" : _description.Text; }
            set { if (_description != null) _description.Text = value; }
        }
    }
    #endregion

    #region controls
    public class KryptonButton : Button
    {
        private readonly ContentValues _values;
        public KryptonButton() { _values = new ContentValues(this); }
        public ContentValues Values { get { return _values; } }
    }

    public class KryptonLabel : Label
    {
        private readonly ContentValues _values;
        public KryptonLabel() { _values = new ContentValues(this); AutoSize = true; }
        public ContentValues Values { get { return _values; } }
    }

    public class KryptonColorButton : Button
    {
        public class ColorButtonStrings
        {
            public string MoreColors = "More Colors...", RecentColors = "Recent Colors", StandardColors = "Standard Colors",
                ThemeColors = "Theme Colors", NoColor = "No Color";
        }

        /// <summary>
        /// Kept only; the button is a plain Button with no colour drop-down.
        /// </summary>
        private readonly ColorButtonStrings _strings = new ColorButtonStrings();
        public ColorButtonStrings Strings { get { return _strings; } }
    }

    public class KryptonCheckBox : CheckBox
    {
        private readonly ContentValues _values;
        private LabelStyle _labelStyle = LabelStyle.NormalControl;
        public KryptonCheckBox() { _values = new ContentValues(this); AutoSize = true; }
        public ContentValues Values { get { return _values; } }

        public LabelStyle LabelStyle
        {
            get { return _labelStyle; }
            // The font itself is replaced, so setting NormalControl after TitlePanel keeps the
            // enlarged bold font; Krypton takes the font from its palette for each style.
            set { _labelStyle = value; Font = StyleFont(Font, value); }
        }

        internal static Font StyleFont(Font f, LabelStyle style)
        {
            return style == LabelStyle.TitlePanel ? new Font(f.FontFamily, f.Size * 1.3f, FontStyle.Bold) : f;
        }
    }

    public class KryptonRadioButton : RadioButton
    {
        private readonly ContentValues _values;
        private LabelStyle _labelStyle = LabelStyle.NormalControl;
        public KryptonRadioButton() { _values = new ContentValues(this); }
        public ContentValues Values { get { return _values; } }

        public LabelStyle LabelStyle
        {
            get { return _labelStyle; }
            set { _labelStyle = value; Font = KryptonCheckBox.StyleFont(Font, value); }
        }
    }

    public class KryptonTextBox : TextBox
    {
        /// <summary>
        /// Specs put here are held and never shown as buttons in the box.
        /// </summary>
        private readonly Collection<ButtonSpecAny> _buttonSpecs = new Collection<ButtonSpecAny>();
        public Collection<ButtonSpecAny> ButtonSpecs { get { return _buttonSpecs; } }
    }

    public class KryptonGroupBox : GroupBox
    {
        public class GroupBoxValues
        {
            private readonly GroupBox _owner;
            internal GroupBoxValues(GroupBox owner) { _owner = owner; }
            public string Heading { get { return _owner.Text; } set { _owner.Text = value; } }
        }

        private readonly GroupBoxValues _values;
        public KryptonGroupBox() { _values = new GroupBoxValues(this); }
        public GroupBoxValues Values { get { return _values; } }
    }

    /// <summary>A heading label over a client panel; child controls go into Panel.</summary>
    public class KryptonHeaderGroup : Control
    {
        private readonly Label _heading = new Label();
        private readonly Panel _panel = new Panel();
        private readonly HeaderValues _values;
        private readonly Collection<ButtonSpecAny> _buttonSpecs = new Collection<ButtonSpecAny>();

        public KryptonHeaderGroup()
        {
            _heading.Dock = DockStyle.Top;
            _heading.Font = new Font(_heading.Font, FontStyle.Bold);
            _panel.Dock = DockStyle.Fill;
            Controls.Add(_panel);
            Controls.Add(_heading);
            // Passing no description label makes Description read as empty and ignore any value
            // set; the stub also shows no secondary header, and the ButtonSpecs are never drawn.
            _values = new HeaderValues(_heading, null);
        }

        public HeaderValues ValuesPrimary { get { return _values; } }
        public Panel Panel { get { return _panel; } }
        public Collection<ButtonSpecAny> ButtonSpecs { get { return _buttonSpecs; } }
    }

    /// <summary>Heading and description on two lines.</summary>
    public class KryptonHeader : Control
    {
        private readonly Label _heading = new Label();
        private readonly Label _description = new Label();
        private readonly HeaderValues _values;

        public KryptonHeader()
        {
            _heading.Dock = DockStyle.Top;
            _heading.Font = new Font(_heading.Font, FontStyle.Bold);
            _description.Dock = DockStyle.Fill;
            Controls.Add(_description);
            Controls.Add(_heading);
            _values = new HeaderValues(_heading, _description);
        }

        public HeaderValues Values { get { return _values; } }
    }
    #endregion

    #region button specs
    public class ButtonSpec : Component
    {
        private string _text = "";
        private string _extraText = "";

        /// <summary>Raised when a shown value changes, so the hosting control can redraw its button.</summary>
        internal event EventHandler Changed;

        public string UniqueName { get; set; }
        public string ToolTipBody { get; set; }
        public string ToolTipTitle { get; set; }
        public bool AllowInheritToolTipTitle { get; set; }
        public object Tag { get; set; }

        public string Text
        {
            get { return _text; }
            set { _text = value; OnChanged(); }
        }

        public string ExtraText
        {
            get { return _extraText; }
            set { _extraText = value; OnChanged(); }
        }

        protected void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }
    }

    public class ButtonSpecAny : ButtonSpec
    {
    }
    #endregion

    #region context menus
    public class KryptonContextMenuItemBase : Component
    {
    }

    public class KryptonContextMenuCollection : Collection<KryptonContextMenuItemBase>
    {
    }

    public class KryptonContextMenuItemCollection : Collection<KryptonContextMenuItemBase>
    {
    }

    public class KryptonContextMenu : Component
    {
        private readonly KryptonContextMenuCollection _items = new KryptonContextMenuCollection();
        public KryptonContextMenuCollection Items { get { return _items; } }
        public object Tag { get; set; }
    }

    public class KryptonContextMenuItems : KryptonContextMenuItemBase
    {
        private readonly KryptonContextMenuItemCollection _items = new KryptonContextMenuItemCollection();
        public KryptonContextMenuItemCollection Items { get { return _items; } }
    }

    public class KryptonContextMenuItem : KryptonContextMenuItemBase
    {
        private readonly KryptonContextMenuCollection _items = new KryptonContextMenuCollection();
        public KryptonContextMenuCollection Items { get { return _items; } }
        public object Tag { get; set; }
        public string Text { get; set; }
        public string ExtraText { get; set; }
    }

    public class KryptonContextMenuHeading : KryptonContextMenuItemBase
    {
        public object Tag { get; set; }
        public string Text { get; set; }
    }
    #endregion
}
