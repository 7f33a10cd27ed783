namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    partial class LicenseFileInformationDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private BrariVan.Application.Framework.WinForms.DialogButtonBar dialogButtonBar1;
        private BrariVan.Application.Framework.WinForms.TableLayoutOrganizer tableLayoutOrganizer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private BrariVan.Application.Framework.WinForms.BrariVanLabeledMemo licenseInformationMemo;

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
            this.components = new System.ComponentModel.Container();
            BrariVan.Application.Framework.WinForms.MetadataLeaf metadataLeaf2 = new BrariVan.Application.Framework.WinForms.MetadataLeaf();
            BrariVan.Application.Framework.WinForms.MetadataLeaf metadataLeaf3 = new BrariVan.Application.Framework.WinForms.MetadataLeaf();
            BrariVan.Application.Framework.WinForms.MetadataLeaf metadataLeaf4 = new BrariVan.Application.Framework.WinForms.MetadataLeaf();
            BrariVan.Application.Framework.WinForms.MetadataLeaf metadataLeaf1 = new BrariVan.Application.Framework.WinForms.MetadataLeaf();
            BrariVan.Application.Framework.WinForms.MetadataContainer metadataContainer1 = new BrariVan.Application.Framework.WinForms.MetadataContainer();
            this.licenseInformationMemo = new BrariVan.Application.Framework.WinForms.BrariVanLabeledMemo();
            this.dialogButtonBar1 = new BrariVan.Application.Framework.WinForms.DialogButtonBar();
            this.tableLayoutOrganizer1 = new BrariVan.Application.Framework.WinForms.TableLayoutOrganizer(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // licenseInformationMemo
            // 
            this.licenseInformationMemo.Caption = "License file information:";
            this.licenseInformationMemo.CausesDirty = false;
            this.licenseInformationMemo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.licenseInformationMemo.ErrorIconAlignment = System.Windows.Forms.ErrorIconAlignment.TopRight;
            this.licenseInformationMemo.FormKey = null;
            this.licenseInformationMemo.HasPaddingForErrorIcon = false;
            this.licenseInformationMemo.InheritReadOnly = false;
            this.licenseInformationMemo.Location = new System.Drawing.Point(0, 0);
            this.licenseInformationMemo.Margin = new System.Windows.Forms.Padding(0);
            this.licenseInformationMemo.Name = "licenseInformationMemo";
            this.licenseInformationMemo.ReadOnly = true;
            this.licenseInformationMemo.Size = new System.Drawing.Size(482, 417);
            this.licenseInformationMemo.TabIndex = 0;
            // 
            // dialogButtonBar1
            // 
            this.dialogButtonBar1.AutoSize = true;
            this.dialogButtonBar1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dialogButtonBar1.CancelResult = System.Windows.Forms.DialogResult.Cancel;
            this.dialogButtonBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dialogButtonBar1.FormDefaultButtons = true;
            this.dialogButtonBar1.Location = new System.Drawing.Point(10, 427);
            this.dialogButtonBar1.Margin = new System.Windows.Forms.Padding(0);
            metadataLeaf2.ComponentName = "helpButton";
            metadataLeaf2.Id = 4985;
            metadataLeaf3.ComponentName = "cancelButton";
            metadataLeaf3.Id = -1;
            metadataLeaf4.ComponentName = "acceptButton";
            metadataLeaf4.Id = 4986;
            this.dialogButtonBar1.MetadataIds.Add(metadataLeaf2);
            this.dialogButtonBar1.MetadataIds.Add(metadataLeaf3);
            this.dialogButtonBar1.MetadataIds.Add(metadataLeaf4);
            this.dialogButtonBar1.MinimumSize = new System.Drawing.Size(300, 23);
            this.dialogButtonBar1.Name = "dialogButtonBar1";
            this.dialogButtonBar1.Padding = new System.Windows.Forms.Padding(0, 20, 5, 0);
            this.dialogButtonBar1.Size = new System.Drawing.Size(482, 38);
            this.dialogButtonBar1.TabIndex = 1;
            this.dialogButtonBar1.HelpButtonClick += new System.EventHandler(this.dialogButtonBar1_HelpButtonClick);
            this.dialogButtonBar1.ConsolidateMetadataIds();
            // 
            // tableLayoutOrganizer1
            // 
            this.tableLayoutOrganizer1.IsSettingTabIndexes = true;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.licenseInformationMemo, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 10);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 15);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(482, 417);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // LicenseFileInformationDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(502, 475);
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.dialogButtonBar1);
            this.FormMetadataId = 4983;
            metadataLeaf1.ComponentName = "BrariVanLabeledMemo";
            metadataLeaf1.Id = 4984;
            metadataLeaf1.ThisComponent = this.licenseInformationMemo;
            metadataContainer1.ComponentName = "DialogButtonBar";
            metadataContainer1.MetadataIds.Add(metadataLeaf2);
            metadataContainer1.MetadataIds.Add(metadataLeaf3);
            metadataContainer1.MetadataIds.Add(metadataLeaf4);
            metadataContainer1.ThisComponent = this.dialogButtonBar1;
            this.MetadataIds.Add(metadataLeaf1);
            this.MetadataIds.Add(metadataContainer1);
            this.MinimumSize = new System.Drawing.Size(510, 500);
            this.Name = "LicenseFileInformationDialog";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Text = "License File Information";
            this.Shown += new System.EventHandler(this.LicenseFileInformationDialog_Shown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
