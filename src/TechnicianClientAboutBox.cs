using System.ComponentModel;
using System.Windows.Forms;
using BrariVan.Application.Framework.WinForms;

namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    /// <summary>
    /// Specifies the About Box form of the client program.
    /// </summary>
    public partial class TechnicianClientAboutBox : BrariVanDialog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TechnicianClientAboutBox"/> class.
        /// </summary>
        public TechnicianClientAboutBox()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Executes additional operations after control metadata is applied.
        /// </summary>
        protected override void PostApplyMetadata()
        {
            // Call the base implementation first
            base.PostApplyMetadata();

            // This runs after the base step, so the browser's HTML document is whatever is set
            // here.
            this.copyrightNoticeWebBrowser.DocumentText = Properties.Resources.Copyright_en_US;
        }

        /// <summary>
        /// Occurs when the user clicks the End User License Agreement link label.
        /// </summary>
        /// <param name="sender">An object containing data about the event.</param>
        /// <param name="e">An object containing data about the event.</param>
        private void endUserLicenseAgreementLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A form shown with ShowDialog is not disposed when it closes, so the using disposes
            // the dialog once it returns.
            using (EndUserAgreementDialog dialog = new EndUserAgreementDialog())
            {
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Occurs when the user presses a mouse button over the easter egg panel.
        /// </summary>
        /// <param name="sender">An object containing data about the event.</param>
        /// <param name="e">An object containing data about the event.</param>
        private void TechnicianClientAboutBox_MouseDown(object sender, MouseEventArgs e)
        {
            // This handler is wired to the easter egg panel's MouseDown, not the form's, and any
            // mouse button opens the photo.
            using (TeamPhoto teamPhoto = new TeamPhoto())
            {
                // CenterParent centres the photo over the About Box, which is the active window
                // when ShowDialog picks an owner.
                teamPhoto.StartPosition = FormStartPosition.CenterParent;
                teamPhoto.ShowDialog();
            }
        }
    }
}
