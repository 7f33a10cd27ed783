/*
 * Builds a dialog with a read-only, scrolling copy of the fixed agreement text above a Close
 * button. There is no accept action, so leaving by the button or by Escape gives
 * DialogResult.Cancel.
 */
using System.Drawing;
using System.Windows.Forms;
using BrariVan.Application.Framework.WinForms;

namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    /// <summary>
    /// Shows the end-user license agreement of the product.
    /// </summary>
    public class EndUserAgreementDialog : BrariVanDialog
    {
        /// <summary>
        /// The line breaks are CRLF because a multiline TextBox breaks lines only on that pair.
        /// </summary>
        private const string AgreementText =
            "BrariVan! END-USER LICENSE AGREEMENT\r\n\r\n" +
            "This End-User License Agreement is a legal agreement between you and DORVIMEX Software for the " +
            "BrariVan! software product. By installing, copying, or otherwise using the software product, you " +
            "agree to be bound by the terms of this agreement. The software product is licensed, not sold.";

        public EndUserAgreementDialog()
        {
            Text = "End User License Agreement";
            ClientSize = new Size(500, 360);
            Padding = new Padding(10);

            // BackColor is set because a read-only TextBox otherwise paints a grey background.
            TextBox agreementTextBox = new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                BackColor = SystemColors.Window,
                Dock = DockStyle.Fill,
                Text = AgreementText
            };
            Button closeButton = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            // Docking lays out the last added control first, so the button takes the bottom edge
            // and the text box fills what is left.
            Controls.Add(agreementTextBox);
            Controls.Add(closeButton);
            CancelButton = closeButton;
        }
    }
}
