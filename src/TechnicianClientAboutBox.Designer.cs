namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    partial class TechnicianClientAboutBox
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private BrariVan.Application.Framework.WinForms.BrariVanPanel backgroundPanel;
        private System.Windows.Forms.WebBrowser copyrightNoticeWebBrowser;
        private System.Windows.Forms.Panel easterEggPanel;
        private System.Windows.Forms.LinkLabel endUserLicenseAgreementLink;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            global::BrariVan.Application.Framework.WinForms.MetadataContainer metadataContainer1 = new global::BrariVan.Application.Framework.WinForms.MetadataContainer();
            this.backgroundPanel = new BrariVan.Application.Framework.WinForms.BrariVanPanel();
            this.copyrightNoticeWebBrowser = new System.Windows.Forms.WebBrowser();
            this.easterEggPanel = new System.Windows.Forms.Panel();
            this.endUserLicenseAgreementLink = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // backgroundPanel
            // 
            this.backgroundPanel.BackColor = System.Drawing.Color.Transparent;
            this.backgroundPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.backgroundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backgroundPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.backgroundPanel.Location = new System.Drawing.Point(0, 0);
            this.backgroundPanel.Name = "backgroundPanel";
            this.backgroundPanel.Size = new System.Drawing.Size(630, 491);
            this.backgroundPanel.TabIndex = 1;
            this.backgroundPanel.TabStop = false;
            // Consolidate the metadata IDs in the metadata container.
            this.backgroundPanel.ConsolidateMetadataIds();
            // 
            // copyrightNoticeWebBrowser
            // 
            this.copyrightNoticeWebBrowser.AllowWebBrowserDrop = false;
            this.copyrightNoticeWebBrowser.CausesValidation = false;
            this.copyrightNoticeWebBrowser.IsWebBrowserContextMenuEnabled = false;
            this.copyrightNoticeWebBrowser.Location = new System.Drawing.Point(3, 198);
            this.copyrightNoticeWebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.copyrightNoticeWebBrowser.Name = "copyrightNoticeWebBrowser";
            this.copyrightNoticeWebBrowser.Size = new System.Drawing.Size(624, 289);
            this.copyrightNoticeWebBrowser.TabIndex = 2;
            this.copyrightNoticeWebBrowser.WebBrowserShortcutsEnabled = false;
            // 
            // easterEggPanel
            // 
            this.easterEggPanel.BackColor = System.Drawing.Color.Transparent;
            this.easterEggPanel.CausesValidation = false;
            this.easterEggPanel.Location = new System.Drawing.Point(193, 66);
            this.easterEggPanel.Name = "easterEggPanel";
            this.easterEggPanel.Size = new System.Drawing.Size(36, 36);
            this.easterEggPanel.TabIndex = 3;
            this.easterEggPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TechnicianClientAboutBox_MouseDown);
            // 
            // endUserLicenseAgreementLink
            // 
            this.endUserLicenseAgreementLink.AutoSize = true;
            this.endUserLicenseAgreementLink.BackColor = System.Drawing.Color.Transparent;
            this.endUserLicenseAgreementLink.Location = new System.Drawing.Point(6, 178);
            this.endUserLicenseAgreementLink.Name = "endUserLicenseAgreementLink";
            this.endUserLicenseAgreementLink.Size = new System.Drawing.Size(138, 13);
            this.endUserLicenseAgreementLink.TabIndex = 4;
            this.endUserLicenseAgreementLink.TabStop = true;
            this.endUserLicenseAgreementLink.Text = "End User License Agreement";
            this.endUserLicenseAgreementLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.endUserLicenseAgreementLink_LinkClicked);
            // 
            // TechnicianClientAboutBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BackgroundImage = global::BrariVan.Application.TechnicianClient.TechnicianClient.Properties.Resources.AboutBoxBackground;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(630, 491);
            this.Controls.Add(this.endUserLicenseAgreementLink);
            this.Controls.Add(this.easterEggPanel);
            this.Controls.Add(this.copyrightNoticeWebBrowser);
            this.Controls.Add(this.backgroundPanel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.FormMetadataId = 4961;
            // Metadata ID assignments
            metadataContainer1.ComponentName = "BrariVanPanel";
            metadataContainer1.ThisComponent = this.backgroundPanel;
            this.MetadataIds.Add(metadataContainer1);
            // End of metadata ID assignments
            this.MinimumSize = new System.Drawing.Size(636, 519);
            this.Name = "TechnicianClientAboutBox";
            this.RightToLeftLayout = true;
            this.Text = "About BrariVan! Technician Client";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
