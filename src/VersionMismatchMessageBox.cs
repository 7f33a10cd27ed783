/*
 * Builds a fixed, centred dialog that lists the client, release and services versions under a
 * fixed explanation, with one OK button that closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    /// <summary>
    /// Tells that the client, the product release and the BrariVan! Services are of different versions.
    /// </summary>
    public class VersionMismatchMessageBox : Form
    {
        /// <summary>
        /// The services version comes before the release version here, but the text shows release
        /// first; callers must pass them in this parameter order.
        /// </summary>
        public VersionMismatchMessageBox(string caption, string clientVersion, string serviceVersion, string releaseVersion)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(420, 170);

            // A null version shows as nothing, since string concatenation turns null into an empty
            // string.
            Label messageLabel = new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(12),
                Text = "The version of the BrariVan! Technician Client does not match the version of the BrariVan! Services. " +
                    "Please install the client of the services' version or contact your BrariVan! Administrator." +
                    Environment.NewLine + Environment.NewLine +
                    "Client version: " + clientVersion + Environment.NewLine +
                    "Release version: " + releaseVersion + Environment.NewLine +
                    "Services version: " + serviceVersion
            };
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            // The button is added last so docking places it at the bottom first and the label
            // fills the rest.
            Controls.Add(messageLabel);
            Controls.Add(okButton);
            // AcceptButton lets Enter press OK, and its DialogResult closes the form when shown
            // modally.
            AcceptButton = okButton;
        }
    }
}
