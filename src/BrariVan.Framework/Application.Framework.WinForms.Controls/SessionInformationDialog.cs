/*
 * Builds a fixed-size dialog that shows the given text read-only in a scrollable multi-line box
 * above a Close button. Centred placement and metadata labels come from BrariVanDialog.
 */
using System.Drawing;
using System.Windows.Forms;
using BrariVan.Application.Framework.WinForms;

namespace BrariVan.Application.Framework.WinForms.Controls
{
    /// <summary>
    /// Shows a read-only text, such as the session information, with a Close button.
    /// </summary>
    public class SessionInformationDialog : BrariVanDialog
    {
        private readonly TextBox _informationTextBox = new TextBox();

        public SessionInformationDialog(string information)
        {
            Text = "Session Information";
            ClientSize = new Size(520, 480);
            Padding = new Padding(10);

            _informationTextBox.Multiline = true;
            _informationTextBox.ReadOnly = true;
            _informationTextBox.ScrollBars = ScrollBars.Vertical;
            _informationTextBox.BackColor = SystemColors.Window;
            _informationTextBox.Dock = DockStyle.Fill;
            _informationTextBox.Text = information;

            // The button's Cancel result, together with CancelButton, makes both a click and the
            // Esc key close the dialog with DialogResult.Cancel.
            Button closeButton = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            // Docking lays controls out from the last added to the first, so the button claims the
            // bottom edge and the text box then fills the space left above it.
            Controls.Add(_informationTextBox);
            Controls.Add(closeButton);
            CancelButton = closeButton;
        }

    }
}
