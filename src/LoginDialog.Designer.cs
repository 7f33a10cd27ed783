using BrariVan.Application.Framework.WinForms;

namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    partial class LoginDialog
	{
		#region Fields (14) 

		private System.ComponentModel.IContainer components;
		private BrariVan.Application.Framework.WinForms.BrariVanLabel progressLabel;
		private BrariVan.Application.Framework.WinForms.BrariVanButton loginButton;
		private BrariVan.Application.Framework.WinForms.BrariVanLabeledTextBox userTextBox;
		private BrariVan.Application.Framework.WinForms.BrariVanLabeledTextBox passwordTextBox;
		private BrariVan.Application.Framework.WinForms.BrariVanPanel backgroundPanel;
		private System.Windows.Forms.ToolTip toolTipPassword;
		public System.Windows.Forms.Timer timerShowToolTip;
		private BrariVan.Application.Framework.WinForms.BrariVanLabel infoLabel;
		private BrariVan.Application.Framework.WinForms.BrariVanLinkLabel loginUsingWindowsAccountLinkLabel;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private BrariVan.Application.Framework.WinForms.BrariVanLabel subscriptionLabel;
		private System.Windows.Forms.TableLayoutPanel subscriptionTableLayoutPanel;
		private System.Windows.Forms.PictureBox subscriptionPictureBox;

		#endregion Fields

		#region Methods (2) 

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// Private Methods (1)

        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			BrariVan.Application.Framework.WinForms.MetadataLeaf metadataLeaf1 = new BrariVan.Application.Framework.WinForms.MetadataLeaf();
			BrariVan.Application.Framework.WinForms.MetadataLeaf metadataLeaf2 = new BrariVan.Application.Framework.WinForms.MetadataLeaf();
			BrariVan.Application.Framework.WinForms.MetadataLeaf metadataLeaf3 = new BrariVan.Application.Framework.WinForms.MetadataLeaf();
			BrariVan.Application.Framework.WinForms.MetadataLeaf metadataLeaf4 = new BrariVan.Application.Framework.WinForms.MetadataLeaf();
			BrariVan.Application.Framework.WinForms.MetadataLeaf metadataLeaf5 = new BrariVan.Application.Framework.WinForms.MetadataLeaf();
			BrariVan.Application.Framework.WinForms.MetadataLeaf metadataLeaf6 = new BrariVan.Application.Framework.WinForms.MetadataLeaf();
			BrariVan.Application.Framework.WinForms.MetadataLeaf metadataLeaf7 = new BrariVan.Application.Framework.WinForms.MetadataLeaf();
			BrariVan.Application.Framework.WinForms.MetadataContainer metadataContainer1 = new BrariVan.Application.Framework.WinForms.MetadataContainer();
			this.subscriptionLabel = new BrariVan.Application.Framework.WinForms.BrariVanLabel();
			this.infoLabel = new BrariVan.Application.Framework.WinForms.BrariVanLabel();
			this.userTextBox = new BrariVan.Application.Framework.WinForms.BrariVanLabeledTextBox();
			this.passwordTextBox = new BrariVan.Application.Framework.WinForms.BrariVanLabeledTextBox();
			this.loginButton = new BrariVan.Application.Framework.WinForms.BrariVanButton();
			this.loginUsingWindowsAccountLinkLabel = new BrariVan.Application.Framework.WinForms.BrariVanLinkLabel();
			this.progressLabel = new BrariVan.Application.Framework.WinForms.BrariVanLabel();
			this.backgroundPanel = new BrariVan.Application.Framework.WinForms.BrariVanPanel();
			this.toolTipPassword = new System.Windows.Forms.ToolTip(this.components);
			this.timerShowToolTip = new System.Windows.Forms.Timer(this.components);
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.subscriptionTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.subscriptionPictureBox = new System.Windows.Forms.PictureBox();
			this.flowLayoutPanel1.SuspendLayout();
			this.subscriptionTableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.subscriptionPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// subscriptionLabel
			// 
			this.subscriptionLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.subscriptionLabel.AutoSize = true;
			this.subscriptionLabel.BackColor = System.Drawing.Color.Transparent;
			this.subscriptionLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.subscriptionLabel.Location = new System.Drawing.Point(25, 6);
			this.subscriptionLabel.Margin = new System.Windows.Forms.Padding(3, 4, 10, 0);
			this.subscriptionLabel.Name = "subscriptionLabel";
			this.subscriptionLabel.Size = new System.Drawing.Size(299, 13);
			this.subscriptionLabel.TabIndex = 7;
			this.subscriptionLabel.Text = "Your BrariVan! license will expire in {0} days on {1}.";
			// 
			// infoLabel
			// 
			this.infoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.infoLabel.AutoSize = true;
			this.infoLabel.BackColor = System.Drawing.Color.Transparent;
			this.infoLabel.ForeColor = System.Drawing.Color.White;
			this.infoLabel.Location = new System.Drawing.Point(117, 0);
			this.infoLabel.Name = "infoLabel";
			this.infoLabel.Padding = new System.Windows.Forms.Padding(0, 0, 15, 10);
			this.infoLabel.Size = new System.Drawing.Size(203, 23);
			this.infoLabel.TabIndex = 1;
			this.infoLabel.Text = "Log in using your BrariVan! credentials";
			this.infoLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// userTextBox
			// 
			this.userTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.userTextBox.BackColor = System.Drawing.Color.Transparent;
			this.userTextBox.Caption = "User name:";
			this.userTextBox.ErrorIconAlignment = System.Windows.Forms.ErrorIconAlignment.MiddleRight;
			this.userTextBox.FixedControlSize = 150;
			this.userTextBox.ForeColor = System.Drawing.Color.White;
			this.userTextBox.FormKey = null;
			this.userTextBox.HasPaddingForErrorIcon = true;
			this.userTextBox.LabelPosition = BrariVan.Application.Framework.WinForms.LabelPosition.Left;
			this.userTextBox.Location = new System.Drawing.Point(0, 23);
			this.userTextBox.Margin = new System.Windows.Forms.Padding(0);
			this.userTextBox.Name = "userTextBox";
			this.userTextBox.Size = new System.Drawing.Size(323, 35);
			this.userTextBox.TabIndex = 0;
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.passwordTextBox.BackColor = System.Drawing.Color.Transparent;
			this.passwordTextBox.Caption = "Password:";
			this.passwordTextBox.ErrorIconAlignment = System.Windows.Forms.ErrorIconAlignment.MiddleRight;
			this.passwordTextBox.FixedControlSize = 150;
			this.passwordTextBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.passwordTextBox.ForeColor = System.Drawing.Color.White;
			this.passwordTextBox.FormKey = null;
			this.passwordTextBox.HasPaddingForErrorIcon = true;
			this.passwordTextBox.LabelPosition = BrariVan.Application.Framework.WinForms.LabelPosition.Left;
			this.passwordTextBox.Location = new System.Drawing.Point(0, 58);
			this.passwordTextBox.Margin = new System.Windows.Forms.Padding(0);
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.PasswordChar = '*';
			this.passwordTextBox.Size = new System.Drawing.Size(323, 35);
			this.passwordTextBox.TabIndex = 1;
			// 
			// loginButton
			// 
			this.loginButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.loginButton.Location = new System.Drawing.Point(230, 93);
			this.loginButton.Margin = new System.Windows.Forms.Padding(0, 0, 18, 0);
			this.loginButton.Name = "loginButton";
			this.loginButton.Size = new System.Drawing.Size(75, 23);
			this.loginButton.TabIndex = 2;
			this.loginButton.Text = "Login";
			this.loginButton.UseVisualStyleBackColor = true;
			this.loginButton.Click += new System.EventHandler(this.loginButton_Click);
			// 
			// loginUsingWindowsAccountLinkLabel
			// 
			this.loginUsingWindowsAccountLinkLabel.ActiveLinkColor = System.Drawing.Color.White;
			this.loginUsingWindowsAccountLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.loginUsingWindowsAccountLinkLabel.BackColor = System.Drawing.Color.Transparent;
			this.loginUsingWindowsAccountLinkLabel.LinkColor = System.Drawing.Color.White;
			this.loginUsingWindowsAccountLinkLabel.Location = new System.Drawing.Point(2, 116);
			this.loginUsingWindowsAccountLinkLabel.Margin = new System.Windows.Forms.Padding(0, 0, 18, 0);
			this.loginUsingWindowsAccountLinkLabel.Name = "loginUsingWindowsAccountLinkLabel";
			this.loginUsingWindowsAccountLinkLabel.Size = new System.Drawing.Size(303, 30);
			this.loginUsingWindowsAccountLinkLabel.TabIndex = 7;
			this.loginUsingWindowsAccountLinkLabel.TabStop = true;
			this.loginUsingWindowsAccountLinkLabel.Text = "Log in using your Windows account";
			this.loginUsingWindowsAccountLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.loginUsingWindowsAccountLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.loginUsingWindowsAccountLinkLabel_LinkClicked);
			// 
			// progressLabel
			// 
			this.progressLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.progressLabel.AutoSize = true;
			this.progressLabel.BackColor = System.Drawing.Color.Transparent;
			this.progressLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.progressLabel.ForeColor = System.Drawing.Color.Black;
			this.progressLabel.Location = new System.Drawing.Point(232, 176);
			this.progressLabel.Margin = new System.Windows.Forms.Padding(0, 30, 18, 0);
			this.progressLabel.Name = "progressLabel";
			this.progressLabel.Size = new System.Drawing.Size(73, 13);
			this.progressLabel.TabIndex = 0;
			this.progressLabel.Text = "Please wait...";
			// 
			// backgroundPanel
			// 
			this.backgroundPanel.BackColor = System.Drawing.Color.Transparent;
			this.backgroundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.backgroundPanel.Location = new System.Drawing.Point(0, 0);
			this.backgroundPanel.Name = "backgroundPanel";
			this.backgroundPanel.Size = new System.Drawing.Size(856, 581);
			this.backgroundPanel.TabIndex = 6;
			this.backgroundPanel.TabStop = false;
			this.backgroundPanel.ConsolidateMetadataIds();
			// 
			// toolTipPassword
			// 
			this.toolTipPassword.Active = false;
			this.toolTipPassword.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			this.toolTipPassword.ToolTipTitle = LoginDialog._defaultToolTipTitle;
			// 
			// timerShow
			// 
			this.timerShowToolTip.Interval = 1000;
			this.timerShowToolTip.Tick += new System.EventHandler(this.timerShow_Tick);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
			this.flowLayoutPanel1.Controls.Add(this.infoLabel);
			this.flowLayoutPanel1.Controls.Add(this.userTextBox);
			this.flowLayoutPanel1.Controls.Add(this.passwordTextBox);
			this.flowLayoutPanel1.Controls.Add(this.loginButton);
			this.flowLayoutPanel1.Controls.Add(this.loginUsingWindowsAccountLinkLabel);
			this.flowLayoutPanel1.Controls.Add(this.progressLabel);
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(478, 156);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(323, 189);
			this.flowLayoutPanel1.TabIndex = 2;
			// 
			// subscriptionTableLayoutPanel
			// 
			this.subscriptionTableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.subscriptionTableLayoutPanel.AutoSize = true;
			this.subscriptionTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.subscriptionTableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
			this.subscriptionTableLayoutPanel.ColumnCount = 2;
			this.subscriptionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.subscriptionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.subscriptionTableLayoutPanel.Controls.Add(this.subscriptionPictureBox, 0, 0);
			this.subscriptionTableLayoutPanel.Controls.Add(this.subscriptionLabel, 1, 0);
			this.subscriptionTableLayoutPanel.Location = new System.Drawing.Point(467, 92);
			this.subscriptionTableLayoutPanel.Name = "subscriptionTableLayoutPanel";
			this.subscriptionTableLayoutPanel.RowCount = 1;
			this.subscriptionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.subscriptionTableLayoutPanel.Size = new System.Drawing.Size(334, 22);
			this.subscriptionTableLayoutPanel.TabIndex = 8;
			this.subscriptionTableLayoutPanel.Visible = false;
			// 
			// subscriptionPictureBox
			// 
			this.subscriptionPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.subscriptionPictureBox.Image = global::BrariVan.Application.TechnicianClient.TechnicianClient.Properties.Resources.Info_Blue_16x16;
			this.subscriptionPictureBox.Location = new System.Drawing.Point(3, 3);
			this.subscriptionPictureBox.Name = "subscriptionPictureBox";
			this.subscriptionPictureBox.Size = new System.Drawing.Size(16, 16);
			this.subscriptionPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.subscriptionPictureBox.TabIndex = 0;
			this.subscriptionPictureBox.TabStop = false;
			// 
			// LoginDialog
			// 
			this.AcceptButton = this.loginButton;
			this.AllowMetadataEdit = false;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
			this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.BackgroundImage = global::BrariVan.Application.TechnicianClient.TechnicianClient.Properties.Resources.Login_Background;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.ClientSize = new System.Drawing.Size(856, 581);
			this.Controls.Add(this.subscriptionTableLayoutPanel);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Controls.Add(this.backgroundPanel);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.FormMetadataId = 697;
			this.MaximizeBox = false;
			metadataLeaf1.ComponentName = "subscriptionLabel";
			metadataLeaf1.Id = -1;
			metadataLeaf1.ThisComponent = this.subscriptionLabel;
			metadataLeaf2.ComponentName = "infoLabel";
			metadataLeaf2.Id = 7235;
			metadataLeaf2.ThisComponent = this.infoLabel;
			metadataLeaf3.ComponentName = "BrariVanLabeledTextBox";
			metadataLeaf3.Id = 623;
			metadataLeaf3.ThisComponent = this.userTextBox;
			metadataLeaf4.ComponentName = "BrariVanLabeledTextBox";
			metadataLeaf4.Id = 624;
			metadataLeaf4.ThisComponent = this.passwordTextBox;
			metadataLeaf5.ComponentName = "loginButton";
			metadataLeaf5.Id = 625;
			metadataLeaf5.ThisComponent = this.loginButton;
			metadataLeaf6.ComponentName = "loginUsingWindowsAccountLinkLabel";
			metadataLeaf6.Id = 8906;
			metadataLeaf6.ThisComponent = this.loginUsingWindowsAccountLinkLabel;
			metadataLeaf7.ComponentName = "progressLabel";
			metadataLeaf7.Id = -1;
			metadataLeaf7.ThisComponent = this.progressLabel;
			metadataContainer1.ComponentName = "BrariVanPanel";
			metadataContainer1.ThisComponent = this.backgroundPanel;
			this.MetadataIds.Add(metadataLeaf1);
			this.MetadataIds.Add(metadataLeaf2);
			this.MetadataIds.Add(metadataLeaf3);
			this.MetadataIds.Add(metadataLeaf4);
			this.MetadataIds.Add(metadataLeaf5);
			this.MetadataIds.Add(metadataLeaf6);
			this.MetadataIds.Add(metadataLeaf7);
			this.MetadataIds.Add(metadataContainer1);
			this.MinimizeBox = false;
			this.Name = "LoginDialog";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.subscriptionTableLayoutPanel.ResumeLayout(false);
			this.subscriptionTableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.subscriptionPictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
		#endregion Methods 
    }// End class
}// End namespace
