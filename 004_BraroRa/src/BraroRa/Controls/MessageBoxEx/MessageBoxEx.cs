/*
 * Builds and shows a modal dialog in place of MessageBox. A box is made through
 * MessageBoxExManager and given its text, caption, icon and buttons. Show then lays out a fresh
 * form on each call, with the icon and wrapped text on one row and the buttons below in the order
 * they were added. Show blocks until the form closes and returns the name the click handlers
 * recorded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BraroRa.Controls.MessageBoxEx
{
    /// <summary>
    /// Icons of a MessageBoxEx; each has the number of the MessageBoxIcon of the same name, so a
    /// MessageBoxIcon casts straight to it.
    /// </summary>
    public enum MessageBoxExIcon
    {
        None = 0,
        Hand = 16,
        Question = 32,
        Exclamation = 48,
        Asterisk = 64
    }

    public static class MessageBoxExManager
    {
        /// <summary>
        /// A new, empty message box. name is kept as the box's Name.
        /// </summary>
        public static MessageBoxEx CreateMessageBox(string name)
        {
            return new MessageBoxEx(name);
        }
    }

    /// <summary>
    /// A modal message box with a text, a caption, an icon and buttons. Show returns the name of
    /// the button pressed ("Ok", "Cancel", "Yes", "No", "Abort", "Retry", "Ignore"), or null when the
    /// box was closed without one.
    /// </summary>
    public class MessageBoxEx
    {
        private readonly string _name;
        /// <summary>
        /// Button names in the order added; AddButtons appends, so calling it with OK and then
        /// YesNo gives three buttons: "Ok", "Yes", "No".
        /// </summary>
        private readonly System.Collections.Generic.List<string> _buttons = new System.Collections.Generic.List<string>();

        internal MessageBoxEx(string name)
        {
            _name = name;
            Text = "";
            Caption = "";
            Icon = MessageBoxExIcon.None;
        }

        public string Text { get; set; }
        public string Caption { get; set; }
        public MessageBoxExIcon Icon { get; set; }

        /// <summary>
        /// A value outside the six listed cases adds nothing; with no buttons the box can only be
        /// closed from its title bar, and Show then returns null.
        /// </summary>
        public void AddButtons(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OK: _buttons.Add("Ok"); break;
                case MessageBoxButtons.OKCancel: _buttons.Add("Ok"); _buttons.Add("Cancel"); break;
                case MessageBoxButtons.AbortRetryIgnore: _buttons.Add("Abort"); _buttons.Add("Retry"); _buttons.Add("Ignore"); break;
                case MessageBoxButtons.YesNoCancel: _buttons.Add("Yes"); _buttons.Add("No"); _buttons.Add("Cancel"); break;
                case MessageBoxButtons.YesNo: _buttons.Add("Yes"); _buttons.Add("No"); break;
                case MessageBoxButtons.RetryCancel: _buttons.Add("Retry"); _buttons.Add("Cancel"); break;
            }
        }

        /// <summary>
        /// None, or any number that is not one of the four named icons, gives null, and Show then
        /// leaves the icon cell empty.
        /// </summary>
        private static Icon SystemIcon(MessageBoxExIcon icon)
        {
            switch (icon)
            {
                case MessageBoxExIcon.Hand: return SystemIcons.Hand;
                case MessageBoxExIcon.Question: return SystemIcons.Question;
                case MessageBoxExIcon.Exclamation: return SystemIcons.Exclamation;
                case MessageBoxExIcon.Asterisk: return SystemIcons.Asterisk;
                default: return null;
            }
        }

        public string Show()
        {
            // Stays null unless a button's click handler sets it before the form closes.
            string pressed = null;
            using (Form form = new Form())
            {
                form.Name = _name;
                form.Text = Caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                TableLayoutPanel table = new TableLayoutPanel();
                table.AutoSize = true;
                table.ColumnCount = 2;
                table.RowCount = 2;
                table.Padding = new Padding(10);

                Icon icon = SystemIcon(Icon);
                if (icon != null)
                {
                    PictureBox picture = new PictureBox();
                    picture.Image = icon.ToBitmap();
                    picture.SizeMode = PictureBoxSizeMode.AutoSize;
                    table.Controls.Add(picture, 0, 0);
                }
                Label label = new Label();
                label.AutoSize = true;
                // Height 0 leaves the height free, so the text wraps at 400 pixels and grows
                // downward.
                label.MaximumSize = new Size(400, 0);
                label.Text = Text;
                label.Margin = new Padding(10, 10, 10, 10);
                table.Controls.Add(label, 1, 0);

                FlowLayoutPanel buttons = new FlowLayoutPanel();
                buttons.AutoSize = true;
                // Right-to-left flow puts the first control added at the right, so the loop adds
                // buttons from last to first and they read left to right in the order they were
                // added.
                buttons.FlowDirection = FlowDirection.RightToLeft;
                buttons.Dock = DockStyle.Fill;
                for (int i = _buttons.Count - 1; i >= 0; i--)
                {
                    Button button = new Button();
                    string name = _buttons[i];
                    button.Name = name;
                    // Only the caption becomes "OK"; the Name and the value Show returns stay
                    // "Ok".
                    button.Text = name == "Ok" ? "OK" : name;
                    // name is declared inside the loop, so each handler keeps its own button's
                    // name; closing the form ends ShowDialog.
                    button.Click += delegate { pressed = name; form.Close(); };
                    buttons.Controls.Add(button);
                }
                table.Controls.Add(buttons, 0, 1);
                table.SetColumnSpan(buttons, 2);
                form.Controls.Add(table);

                // Blocks until a handler or the title bar closes the form; the using block then
                // disposes the form and its controls.
                form.ShowDialog();
            }
            return pressed;
        }
    }
}
