/*
 * Shows the current license's text in a read-only memo on a dialog. PreBindFormToData hides the
 * accept button and gives the memo the standard window background, BindFormToData fills the memo
 * from the license's ToString, and the Shown handler moves the caret to the start so the text is
 * seen from its top.
 */
using System;
using System.Text;
using System.Windows.Forms;
using BrariVan.Application.Framework.AOM;
using BrariVan.Application.Framework.WinForms;
using BrariVan.Core.Licensing;

namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    public partial class LicenseFileInformationDialog : BrariVanDialog
    {
        public LicenseFileInformationDialog()
        {
            InitializeComponent();
        }

        protected override void PreBindFormToData()
        {
            base.PreBindFormToData();

            // Hide the accept button.
            this.dialogButtonBar1.AcceptButton.Visible = false;

            // Ensure the license information memo has the standard background.
            this.licenseInformationMemo.TextBox.BackColor = System.Drawing.SystemColors.Window;
        }

        protected override void BindFormToData()
        {
            base.BindFormToData();

            // Display the license information to the user.
            License licenseFile = TDE.Licensing.GetLicense();
            StringBuilder tempStringBuilder = new StringBuilder();
            // AppendLine leaves a trailing line break after the license text.
            tempStringBuilder.AppendLine(licenseFile.ToString());
            this.licenseInformationMemo.Text = tempStringBuilder.ToString();
        }

        private void dialogButtonBar1_HelpButtonClick(object sender, System.EventArgs e)
        {
            this.Help();
        }

        /// <summary>
        /// Scrolls to the top of the text.
        /// </summary>
        private void LicenseFileInformationDialog_Shown(object sender, EventArgs e)
        {
            // An empty selection at position zero puts the caret at the start, so ScrollToCaret
            // brings the first line into view.
            this.licenseInformationMemo.TextBox.SelectionStart = 0;
            this.licenseInformationMemo.TextBox.SelectionLength = 0;
            this.licenseInformationMemo.TextBox.ScrollToCaret();
        }
    }
}
