/*
 * Shows a message box built by MessageBoxExManager with the given text, caption, icon and buttons,
 * then turns the name of the pressed button into a standard DialogResult.
 */
using BraroRa.Controls.MessageBoxEx;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace KryptonMessageBoxEx
{
    public static class MessageBoxHelper
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons,
                                        MessageBoxIcon icon, PaletteModeManager paletteMode, IPalette palette)
        {
            var messageBox = MessageBoxExManager.CreateMessageBox(null);
            messageBox.Text = text;
            messageBox.Caption = caption;
            // The cast keeps the underlying number, so each MessageBoxIcon value becomes the
            // MessageBoxExIcon member with that same number.
            messageBox.Icon = (MessageBoxExIcon)icon;
            messageBox.AddButtons(buttons);

            var dialogButton = messageBox.Show();

            // Names are matched exactly and case-sensitively; any other name, including null,
            // falls through to Abort.
            switch (dialogButton)
            {
                case "Ok":
                    return DialogResult.OK;

                case "Yes":
                    return DialogResult.Yes;

                case "No":
                    return DialogResult.No;

                case "Cancel":
                    return DialogResult.Cancel;

                case "Abort":
                    return DialogResult.Abort;

                case "Retry":
                    return DialogResult.Retry;

                case "Ignore":
                    return DialogResult.Ignore;

                default:
                    return DialogResult.Abort;
            }
        }
    }
}
