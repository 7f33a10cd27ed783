namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    partial class ConsoleWindow
    {
        public System.Windows.Forms.Panel explorerPanel;

        public System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            BrariVan.Application.Framework.WinForms.MetadataLeaf metadataLeaf1 = new BrariVan.Application.Framework.WinForms.MetadataLeaf();
            BrariVan.Application.Framework.WinForms.MetadataContainer metadataContainer1 = new BrariVan.Application.Framework.WinForms.MetadataContainer();
            BrariVan.Application.Framework.WinForms.MetadataContainer metadataContainer2 = new BrariVan.Application.Framework.WinForms.MetadataContainer();
            this.subscriptionLabel = new BrariVan.Application.Framework.WinForms.BrariVanLabel();
            this.statusStrip = new BrariVan.Application.Framework.WinForms.BrariVanStatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.mainMenuStrip = new BrariVan.Application.Framework.WinForms.BrariVanMenuStrip();
            this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.panelContainer = new System.Windows.Forms.Panel();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.navigationBar = new BrariVan.Application.Framework.WinForms.BrariVanNavigationBar();
            this.parentExplorerPanel = new System.Windows.Forms.Panel();
            this.subscriptionPanel = new System.Windows.Forms.Panel();
            this.subscriptionTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.subscriptionPictureBox = new System.Windows.Forms.PictureBox();
            this.closeSubscriptionPanelButton = new System.Windows.Forms.Button();
            this.statusStrip.SuspendLayout();
            this.toolStripContainer.ContentPanel.SuspendLayout();
            this.toolStripContainer.SuspendLayout();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBar)).BeginInit();
            this.subscriptionPanel.SuspendLayout();
            this.subscriptionTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.subscriptionPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // subscriptionLabel
            // 
            this.subscriptionLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.subscriptionLabel.AutoSize = true;
            this.subscriptionLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.subscriptionLabel.Location = new System.Drawing.Point(33, 10);
            this.subscriptionLabel.Margin = new System.Windows.Forms.Padding(3, 5, 10, 0);
            this.subscriptionLabel.Name = "subscriptionLabel";
            this.subscriptionLabel.Size = new System.Drawing.Size(334, 14);
            this.subscriptionLabel.TabIndex = 1;
            this.subscriptionLabel.Text = "Your BrariVan! license will expire in {0} day(s) on {1}.";
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 690);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(984, 22);
            this.statusStrip.TabIndex = 2;
            this.statusStrip.Text = "brariVanStatusStrip1";
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(0, 17);
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mainMenuStrip
            // 
            this.mainMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.mainMenuStrip.Name = "mainMenuStrip";
            this.mainMenuStrip.Size = new System.Drawing.Size(984, 24);
            this.mainMenuStrip.TabIndex = 0;
            this.mainMenuStrip.Text = "brariVanMenuStrip1";
            // 
            // toolStripContainer
            // 
            this.toolStripContainer.BottomToolStripPanelVisible = false;
            // 
            // toolStripContainer.ContentPanel
            // 
            this.toolStripContainer.ContentPanel.Controls.Add(this.panelContainer);
            this.toolStripContainer.ContentPanel.Size = new System.Drawing.Size(984, 641);
            this.toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer.LeftToolStripPanelVisible = false;
            this.toolStripContainer.Location = new System.Drawing.Point(0, 24);
            this.toolStripContainer.Name = "toolStripContainer";
            this.toolStripContainer.RightToolStripPanelVisible = false;
            this.toolStripContainer.Size = new System.Drawing.Size(984, 666);
            this.toolStripContainer.TabIndex = 5;
            this.toolStripContainer.Text = "toolStripContainer1";
            // 
            // toolStripContainer.TopToolStripPanel
            // 
            this.toolStripContainer.TopToolStripPanel.CausesValidation = false;
            this.toolStripContainer.TopToolStripPanel.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // panelContainer
            // 
            this.panelContainer.AutoScroll = true;
            this.panelContainer.Controls.Add(this.splitContainer);
            this.panelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContainer.Location = new System.Drawing.Point(0, 0);
            this.panelContainer.Name = "panelContainer";
            this.panelContainer.Size = new System.Drawing.Size(984, 641);
            this.panelContainer.TabIndex = 5;
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.navigationBar);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.AutoScroll = true;
            this.splitContainer.Panel2.CausesValidation = false;
            this.splitContainer.Panel2.Controls.Add(this.parentExplorerPanel);
            this.splitContainer.Panel2.Controls.Add(this.subscriptionPanel);
            this.splitContainer.Size = new System.Drawing.Size(984, 641);
            this.splitContainer.SplitterDistance = 250;
            this.splitContainer.TabIndex = 0;
            // 
            // navigationBar
            // 
            this.navigationBar.ActiveGroup = null;
            this.navigationBar.ContentButtonHint = null;
            this.navigationBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBar.Location = new System.Drawing.Point(0, 0);
            this.navigationBar.Name = "navigationBar";
            this.navigationBar.OptionsNavPane.ExpandedWidth = 193;
            this.navigationBar.OptionsNavPane.ShowExpandButton = false;
            this.navigationBar.SaveSettings = true;
            this.navigationBar.SettingsKey = "BrariVanForm.toolStripContainer.ContentPanel.panelContainer.splitContainer.Panel1.navigationBar";
            this.navigationBar.Size = new System.Drawing.Size(250, 641);
            this.navigationBar.TabIndex = 4;
            this.navigationBar.Text = "navBarControl1";
            this.navigationBar.UserSettingsKey = "";
            this.navigationBar.View = new DevExpress.XtraNavBar.ViewInfo.NavigationPaneViewInfoRegistrator();
            // 
            // parentExplorerPanel
            // 
            this.parentExplorerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parentExplorerPanel.Location = new System.Drawing.Point(0, 30);
            this.parentExplorerPanel.Name = "parentExplorerPanel";
            this.parentExplorerPanel.Size = new System.Drawing.Size(730, 611);
            this.parentExplorerPanel.TabIndex = 2;
            // 
            // subscriptionPanel
            // 
            this.subscriptionPanel.BackColor = System.Drawing.Color.Transparent;
            this.subscriptionPanel.Controls.Add(this.subscriptionTableLayoutPanel);
            this.subscriptionPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.subscriptionPanel.Location = new System.Drawing.Point(0, 0);
            this.subscriptionPanel.Name = "subscriptionPanel";
            this.subscriptionPanel.Size = new System.Drawing.Size(730, 30);
            this.subscriptionPanel.TabIndex = 1;
            this.subscriptionPanel.Visible = false;
            // 
            // subscriptionTableLayoutPanel
            // 
            this.subscriptionTableLayoutPanel.AutoSize = true;
            this.subscriptionTableLayoutPanel.ColumnCount = 3;
            this.subscriptionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.subscriptionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.subscriptionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.subscriptionTableLayoutPanel.Controls.Add(this.subscriptionPictureBox, 0, 0);
            this.subscriptionTableLayoutPanel.Controls.Add(this.subscriptionLabel, 1, 0);
            this.subscriptionTableLayoutPanel.Controls.Add(this.closeSubscriptionPanelButton, 2, 0);
            this.subscriptionTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.subscriptionTableLayoutPanel.Location = new System.Drawing.Point(325, 0);
            this.subscriptionTableLayoutPanel.Name = "subscriptionTableLayoutPanel";
            this.subscriptionTableLayoutPanel.RowCount = 1;
            this.subscriptionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.subscriptionTableLayoutPanel.Size = new System.Drawing.Size(405, 30);
            this.subscriptionTableLayoutPanel.TabIndex = 0;
            // 
            // subscriptionPictureBox
            // 
            this.subscriptionPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.subscriptionPictureBox.Image = global::BrariVan.Application.TechnicianClient.TechnicianClient.Properties.Resources.Info_Blue_16x16;
            this.subscriptionPictureBox.Location = new System.Drawing.Point(3, 3);
            this.subscriptionPictureBox.Name = "subscriptionPictureBox";
            this.subscriptionPictureBox.Size = new System.Drawing.Size(24, 24);
            this.subscriptionPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.subscriptionPictureBox.TabIndex = 0;
            this.subscriptionPictureBox.TabStop = false;
            // 
            // closeSubscriptionPanelButton
            // 
            this.closeSubscriptionPanelButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.closeSubscriptionPanelButton.AutoSize = true;
            this.closeSubscriptionPanelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.closeSubscriptionPanelButton.FlatAppearance.BorderSize = 0;
            this.closeSubscriptionPanelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.closeSubscriptionPanelButton.Location = new System.Drawing.Point(380, 3);
            this.closeSubscriptionPanelButton.Name = "closeSubscriptionPanelButton";
            this.closeSubscriptionPanelButton.Size = new System.Drawing.Size(22, 23);
            this.closeSubscriptionPanelButton.TabIndex = 2;
            this.closeSubscriptionPanelButton.Text = "x";
            this.closeSubscriptionPanelButton.UseVisualStyleBackColor = true;
            this.closeSubscriptionPanelButton.Click += new System.EventHandler(this.closeSubscriptionPanelButton_Click);
            // 
            // ConsoleWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(984, 712);
            this.Controls.Add(this.toolStripContainer);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.mainMenuStrip);
            this.MainMenuStrip = this.mainMenuStrip;
            metadataLeaf1.ComponentName = "subscriptionLabel";
            metadataLeaf1.Id = -1;
            metadataLeaf1.ThisComponent = this.subscriptionLabel;
            metadataContainer1.ComponentName = "statusStrip";
            metadataContainer1.ThisComponent = this.statusStrip;
            metadataContainer2.ComponentName = "mainMenuStrip";
            metadataContainer2.ThisComponent = this.mainMenuStrip;
            this.MetadataIds.Add(metadataLeaf1);
            this.MetadataIds.Add(metadataContainer1);
            this.MetadataIds.Add(metadataContainer2);
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "ConsoleWindow";
            this.Text = "DORVIMEX BrariVan! Technician Client";
            this.Shown += new System.EventHandler(this.ConsoleWindow_Shown);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.toolStripContainer.ContentPanel.ResumeLayout(false);
            this.toolStripContainer.ResumeLayout(false);
            this.toolStripContainer.PerformLayout();
            this.panelContainer.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.Configuration.IPersistComponentSettings)(this.navigationBar)).LoadComponentSettings();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBar)).EndInit();
            this.subscriptionPanel.ResumeLayout(false);
            this.subscriptionPanel.PerformLayout();
            this.subscriptionTableLayoutPanel.ResumeLayout(false);
            this.subscriptionTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.subscriptionPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public BrariVan.Application.Framework.WinForms.BrariVanMenuStrip mainMenuStrip;
        public BrariVan.Application.Framework.WinForms.BrariVanNavigationBar navigationBar;
        public BrariVan.Application.Framework.WinForms.BrariVanStatusStrip statusStrip;
        public System.Windows.Forms.ToolStripContainer toolStripContainer;
        public System.Windows.Forms.ToolStripStatusLabel statusLabel;
        public System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Panel panelContainer;
        private System.Windows.Forms.Panel parentExplorerPanel;
        private System.Windows.Forms.Panel subscriptionPanel;
        private System.Windows.Forms.TableLayoutPanel subscriptionTableLayoutPanel;
        private System.Windows.Forms.PictureBox subscriptionPictureBox;
        private BrariVan.Application.Framework.WinForms.BrariVanLabel subscriptionLabel;
        private System.Windows.Forms.Button closeSubscriptionPanelButton;
    }
}
