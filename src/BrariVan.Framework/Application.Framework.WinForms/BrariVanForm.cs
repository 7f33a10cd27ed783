using System;
using System.ComponentModel;
using System.Windows.Forms;
using BrariVan.Application.Framework.WinForms.Metadata;
using BrariVan.Core.Localization;

namespace BrariVan.Application.Framework.WinForms
{
    /// <summary>
    /// Base of the BrariVan! forms: on load its labels are applied from the metadata ids, then
    /// <see cref="PostApplyMetadata"/> runs.
    /// </summary>
    public class BrariVanForm : Form, IMetadataHost
    {
        private readonly MetadataCollection _metadataIds = new MetadataCollection();

        public BrariVanForm()
        {
            FormMetadataId = -1;
        }

        /// <summary>
        /// The label id of the form's text; -1 for none.
        /// </summary>
        [DefaultValue(-1)]
        public int FormMetadataId { get; set; }

        public bool AllowMetadataEdit { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MetadataCollection MetadataIds
        {
            get { return _metadataIds; }
        }

        [Browsable(false)]
        public ILocalizer Localizer
        {
            get { return Localization.GetDefaultLocalizer(); }
        }

        /// <summary>
        /// Applies the labels of the form and of the given ids.
        /// </summary>
        public void ApplyMetadata(MetadataCollection metadataIds)
        {
            if (FormMetadataId != -1)
            {
                Text = Localizer.GetLabelLocalized(FormMetadataId);
            }

            metadataIds.Apply(Localizer);
        }

        /// <summary>
        /// Runs after the labels are applied.
        /// </summary>
        protected virtual void PostApplyMetadata()
        {
        }

        /// <summary>
        /// Validates the form's controls.
        /// </summary>
        protected bool IsFormValid()
        {
            return ValidateChildren();
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!DesignMode)
            {
                ApplyMetadata(MetadataIds);
                PostApplyMetadata();
            }

            base.OnLoad(e);
        }
    }

    /// <summary>
    /// A main window of the program.
    /// </summary>
    public class BrariVanWindow : BrariVanForm
    {
    }

    /// <summary>
    /// A dialog: its data is bound when it loads.
    /// </summary>
    public class BrariVanDialog : BrariVanForm
    {
        public BrariVanDialog()
        {
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
        }

        protected virtual void PreBindFormToData()
        {
        }

        protected virtual void BindFormToData()
        {
        }

        /// <summary>
        /// Asks for the dialog's help.
        /// </summary>
        protected void Help()
        {
            OnHelpRequested(new HelpEventArgs(MousePosition));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!DesignMode)
            {
                PreBindFormToData();
                BindFormToData();
            }
        }
    }
}
