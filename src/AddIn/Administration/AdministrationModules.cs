/*
 * Defines the two modules the administration add-in adds: a hidden one that only carries commands,
 * and a visible one shown first in order. AdministrationModule fills its command collection in its
 * constructor. That collection is keyed by command name, so a later command with the same name
 * would replace an earlier one. ExperienceModule reads its caption through the add-in singleton's
 * localizer on every read, and labels its browse control with that caption.
 */
using System.Drawing;
using System.Windows.Forms;
using BrariVan.Application.Framework.AOM;

namespace BrariVan.Application.TechnicianClient.AddIn.Administration
{
    /// <summary>
    /// The hidden module that holds the administration commands.
    /// </summary>
    public class AdministrationModule : ApplicationModule
    {
        public AdministrationModule()
        {
            // These five names are distinct, so none of them replaces another in the name-keyed
            // collection.
            Commands.Add(new DisplayAdministrationConsole());
            Commands.Add(new DisplayConfigurationWizardCommand());
            // The third argument is isModal: the getting-started window and the support center
            // open modeless, and the support wizard opens modal.
            Commands.Add(new DisplayWindowCommand("DisplayGettingStarted", GettingStartedTitleMetadataId, false));
            Commands.Add(new DisplayWindowCommand("DisplaySupportWizard", SupportWizardTitleMetadataId, true));
            Commands.Add(new DisplayWindowCommand("DisplaySupportCenter", SupportCenterTitleMetadataId, false));
        }

        /// <summary>
        /// Title metadata ids handed to DisplayWindowCommand. They are internal, so code elsewhere
        /// in the assembly can reuse them.
        /// </summary>
        internal const int GettingStartedTitleMetadataId = 9002;
        internal const int SupportWizardTitleMetadataId = 9003;
        internal const int SupportCenterTitleMetadataId = 9004;

        public override string Caption
        {
            get { return "Administration"; }
        }

        public override bool IsVisible
        {
            // This overrides the base default of true.
            get { return false; }
        }

        protected override Control CreateBrowseControl()
        {
            return new Panel();
        }
    }

    /// <summary>
    /// The module the console starts on: its browse control is a plain panel with its caption.
    /// </summary>
    public class ExperienceModule : ApplicationModule
    {
        private const int CaptionMetadataId = 9001;

        public override string Caption
        {
            // AdministrationAddIn.Instance calls TDE.LoadAddIns first, so reading Caption may load
            // the add-ins. The label is looked up again on every read.
            get { return AdministrationAddIn.Instance.Localizer.GetLabelLocalized(CaptionMetadataId); }
        }

        public override int DisplayOrder
        {
            // This places the module ahead of modules that keep the base default of 0, if the
            // order is ascending.
            get { return 1; }
        }

        protected override Control CreateBrowseControl()
        {
            // Caption is read once here, so the Label keeps that text even if the localized label
            // changes later.
            Panel panel = new Panel { BackColor = SystemColors.Window };
            panel.Controls.Add(new Label
            {
                Text = Caption,
                Font = new Font("Tahoma", 14F, FontStyle.Bold),
                Dock = DockStyle.Top,
                Height = 40,
                Padding = new Padding(10, 10, 0, 0)
            });
            return panel;
        }
    }
}
