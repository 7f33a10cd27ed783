/*
 * Lays out the main console, shows a subscription-expiry banner, and acts as a guided-step host
 * that points tutorial balloons at module groups in the navigation bar. After construction,
 * Initialize must run to create the explorer panel inside the right-hand pane of the designer
 * layout. When the window is first shown, the license is read, and the banner above the explorer
 * panel appears only for subscriptions ending within 90 days. For guided steps,
 * RegisterStepHandlers subscribes three handlers, and UnregisterStepHandlers removes them for the
 * same step names. While subscribed, those handlers reposition the balloon, re-show it when the
 * navigation bar repaints, and complete the step once the matching module's explorer becomes
 * active.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BrariVan.Application.Framework.AOM;
using BrariVan.Application.Framework.AOM.Navigation;
using BrariVan.Application.Framework.WinForms;
using BrariVan.Application.Framework.WinForms.Controls;
using BrariVan.Core.Credential;
using BrariVan.Core.DataAccess;
using BrariVan.Core.Licensing;
using BrariVan.Core.Metadata;
using BrariVan.Core.Security;
using BrariVan.Utility.Common;
using BrariVan.Utility.Threading;
using Metadata = BrariVan.Application.Framework.WinForms.Metadata;
using BrariVan.Core.Localization;
using DevExpress.XtraNavBar.ViewInfo;
using License = BrariVan.Core.Licensing.License;

namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
	/// <summary>
	/// This is the main console window that hosts the navigation bar and the explorer panel.
	/// </summary>
    public partial class ConsoleWindow : BrariVanWindow, IGuidedStepHost, IConsoleWindow
	{
        #region Constructors

		/// <summary>
		/// Builds only the designer layout; explorerPanel stays null until Initialize runs.
		/// </summary>
		public ConsoleWindow()
		{
            InitializeComponent();
		}

        /// <summary>
        /// Initializes the object.
        /// </summary>
        public void Initialize()
        {
            // Appends the current session's client name to the caption set in the designer.
            this.Text += " - " + TDE.Session.ClientFullName;

            // Layout is suspended so that adding and docking the new panel needs only one layout
            // pass at ResumeLayout.
            this.SuspendLayout();

            // The explorer panel is created here rather than in the designer. It fills
            // parentExplorerPanel, which sits below the 30-pixel subscription banner in the split
            // container's right pane.
            this.explorerPanel = new Panel();
            this.parentExplorerPanel.Controls.Add(this.explorerPanel);
            this.explorerPanel.Dock = DockStyle.Fill;

            this.ResumeLayout();
        }

        #endregion

        #region Events

        private void ConsoleWindow_Shown(object sender, EventArgs e)
        {
            // The using block disposes the license once the check is done.
            using (License license = TDE.Licensing.GetLicense())
            {
                // Only subscription licenses with a defined end date other than DoesNotExpire get
                // the banner; every other license leaves it hidden, as the designer set it.
                if (license.LicenseType == LicenseType.Subscription && license.ValidToDateDefined && license.ValidToDate != LicenseConstants.DoesNotExpire)
                {
                    this.UpdateSubscriptionLicenseLabel(license);
                }
            }
        }
        #endregion

        #region UpdateSubscriptionLicenseLabel
        private void UpdateSubscriptionLicenseLabel(License license)
        {
            // Days are counted from today's date to the license end date, so an end date in the
            // past gives a negative count.
            TimeSpan difference = license.ValidToDate - DateTime.Today;

            // Worked cases: 75 days shows the blue info icon; 45 days shows the warning icon; 20
            // days shows the red icon on the Info background; 5 days also hides the close button.
            // A negative count shows the banner with the designer's blue icon and no close button,
            // because no icon range matches but the 7-day check does.
            if (difference.Days <= 90)
            {
                this.subscriptionPanel.Visible = true;
                // The localized text is used as a format string: {0} receives the day count and
                // {1} the end date as text, matching the placeholders in the designer's default
                // text.
                string labelText = base.Localizer.GetLabelLocalized(9259);
                this.subscriptionLabel.Text = string.Format(labelText, difference.Days, license.ValidToDateAsString);

                if (difference.Days >= 0 && difference.Days <= 30)
                {
                    this.subscriptionPictureBox.Image = Properties.Resources.Info_Red_16x16;
                    this.subscriptionPanel.BackColor = SystemColors.Info;
                }

                if (difference.Days >= 31 && difference.Days <= 60)
                {
                    this.subscriptionPictureBox.Image = Properties.Resources.Warning_16x16;
                }

                if (difference.Days >= 61 && difference.Days <= 90)
                {
                    this.subscriptionPictureBox.Image = Properties.Resources.Info_Blue_16x16;
                }

                // Within the last week the banner can no longer be dismissed.
                if (difference.Days <= 7)
                {
                    this.closeSubscriptionPanelButton.Visible = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Hides the banner; nothing in this class shows it again, since the Shown handler runs
        /// once per window.
        /// </summary>
        private void closeSubscriptionPanelButton_Click(object sender, EventArgs e)
        {
            this.subscriptionPanel.Visible = false;
        }

        #region Guided Step Management
        /// <summary>
        /// Performing a step needs no action here; progress is driven by the handlers that
        /// RegisterStepHandlers subscribes.
        /// </summary>
        void IGuidedStepHost.PerformStep(GuidedStep guidedStep)
        {
        }

        /// <summary>
        /// Returns the balloon placement for a step and, for module-opening steps, subscribes the
        /// handlers that track it. An unknown step name gets a descriptor with a null parent, form
        /// anchor, empty location and left-middle beak, and subscribes nothing.
        /// </summary>
        BalloonDescriptor IGuidedStepHost.RegisterStepHandlers(GuidedStep guidedStep)
        {
            Control parent = null;
            Point location = Point.Empty;
            AnchorPosition anchorPosition = AnchorPosition.BrariVanForm;
            BeakPosition beak = BeakPosition.LeftMiddle;

            // Math.Max only widens: a pane narrower than 250 pixels is widened to 250, and a wider
            // one is kept as it is.
            this.splitContainer.SplitterDistance = Math.Max(this.splitContainer.SplitterDistance, 250);

            switch (guidedStep.FullName)
            {
                case "CreateTechnician.OpenHelpDeskModule":
                case "CreateRequestor.OpenHelpDeskModule":
                case "CreateWorkOrder.OpenHelpDeskModule":
                case "EditWorkOrder.OpenHelpDeskModule":
                case "CloseWorkOrder.OpenHelpDeskModule":
                case "ViewWorkOrdersInGrid.OpenHelpDeskModule":
                case "AuditLocalMachine.OpenInventoryModule":
                case "ViewDashboard.OpenDashboardModule":
                case "ViewPredefinedReport.OpenReportsModule":
                case "CreateTechnician.OpenExperienceModule":
                case "CreateRequestor.OpenExperienceModule":
                case "CreateWorkOrder.OpenExperienceModule":
                case "EditWorkOrder.OpenExperienceModule":
                case "CloseWorkOrder.OpenExperienceModule":
                case "ViewWorkOrdersInGrid.OpenExperienceModule":
                case "AuditLocalMachine.OpenExperienceModule":
                case "ViewPredefinedReport.OpenExperienceModule":
                case "CreateRequestForChange.OpenHelpDeskModule":
                case "CreateRequestForChange.OpenExperienceModule":
                    // The target group is brought into view, and parent points the balloon at the
                    // navigation bar. Every handler added here is removed by
                    // UnregisterStepHandlers for the same step name, so the two case lists must
                    // stay matched for each subscription to have its removal.
                    this.navigationBar.MakeNavigationPaneGroupVisible(this.GetModuleName(guidedStep.FullName));
                    parent = this.navigationBar;
                    this.navigationBar.Invalidated += this.navigationBar_Invalidated;
                    GuidedTaskManager.Instance.CustomBalloonLocation += OnCustomBalloonLocation;
                    TDE.ActiveExplorerChanged += this.TDE_ActiveExplorerChanged;
                    break;

                case "AuditLocalMachine.ViewAuditResults":
                    this.splitContainer.SplitterDistance = Math.Max(this.splitContainer.SplitterDistance, 320);
                    // This step is delegated to the Inventory module's navigation control, looked
                    // up in the active explorer; its descriptor is returned directly and no
                    // handlers are added here.
                    return this.GetModuleNavigationBar("BrariVan.Application.TechnicianClient.AddIn.Inventory.InventoryModule").RegisterStepHandlers(guidedStep);

                // Same as the shared case above, but with a 300-pixel minimum pane width and the
                // dashboard-specific balloon placement handler.
                case "ViewDashboard.OpenExperienceModule":
                    this.splitContainer.SplitterDistance = Math.Max(this.splitContainer.SplitterDistance, 300);
                    this.navigationBar.MakeNavigationPaneGroupVisible(this.GetModuleName(guidedStep.FullName));
                    parent = this.navigationBar;
                    this.navigationBar.Invalidated += this.navigationBar_Invalidated;
                    GuidedTaskManager.Instance.CustomBalloonLocation += OnDashBoardModuleCustomBalloonLocation;
                    TDE.ActiveExplorerChanged += this.TDE_ActiveExplorerChanged;
                    break;
            }

            return new BalloonDescriptor(parent, anchorPosition, location, beak);
        }

        IGuidedStepHost IGuidedStepHost.UnregisterStepHandlers(GuidedStep guidedStep)
        {
            // Mirrors RegisterStepHandlers case for case. It returns null except for the Inventory
            // audit-results step, whose host's own unregister result is passed through.
            switch (guidedStep.FullName)
            {
                case "CreateTechnician.OpenHelpDeskModule":
                case "CreateRequestor.OpenHelpDeskModule":
                case "CreateWorkOrder.OpenHelpDeskModule":
                case "EditWorkOrder.OpenHelpDeskModule":
                case "CloseWorkOrder.OpenHelpDeskModule":
                case "CreateTechnician.OpenExperienceModule":
                case "CreateRequestor.OpenExperienceModule":
                case "CreateWorkOrder.OpenExperienceModule":
                case "EditWorkOrder.OpenExperienceModule":
                case "CloseWorkOrder.OpenExperienceModule":
                case "AuditLocalMachine.OpenExperienceModule":
                case "AuditLocalMachine.OpenInventoryModule":
                case "ViewDashboard.OpenDashboardModule":
                case "ViewWorkOrdersInGrid.OpenExperienceModule":
                case "ViewWorkOrdersInGrid.OpenHelpDeskModule":
                case "ViewPredefinedReport.OpenReportsModule":
                case "ViewPredefinedReport.OpenExperienceModule":
                case "CreateRequestForChange.OpenHelpDeskModule":
                case "CreateRequestForChange.OpenExperienceModule":
                    this.navigationBar.Invalidated -= this.navigationBar_Invalidated;
                    GuidedTaskManager.Instance.CustomBalloonLocation -= OnCustomBalloonLocation;
                    TDE.ActiveExplorerChanged -= this.TDE_ActiveExplorerChanged;
                    break;

                case "AuditLocalMachine.ViewAuditResults":
                    return this.GetModuleNavigationBar("BrariVan.Application.TechnicianClient.AddIn.Inventory.InventoryModule").UnregisterStepHandlers(guidedStep);

                case "ViewDashboard.OpenExperienceModule":
                    GuidedTaskManager.Instance.CustomBalloonLocation -= OnDashBoardModuleCustomBalloonLocation;
                    this.navigationBar.Invalidated -= this.navigationBar_Invalidated;
                    TDE.ActiveExplorerChanged -= this.TDE_ActiveExplorerChanged;
                    break;
            }

            return null;
        }

        /// <summary>
        /// Completes the current module-opening step once an explorer in this window becomes active
        /// for the step's module. Explorers in other windows, and changes while no step is current,
        /// are ignored.
        /// </summary>
        private void TDE_ActiveExplorerChanged(object sender, ExplorerEventArgs e)
        {
            if (e.Explorer.ParentForm == this &&
                GuidedTaskManager.Instance.CurrentStep != null)
            {
                string moduleName = string.Empty;

                // This mapping matches GetModuleName for the same step names. For most steps the
                // next host is the module's navigation control. The three steps that return early
                // hand over the explorer's browse control instead.
                switch (GuidedTaskManager.Instance.CurrentStep.FullName)
                {
                    case "CreateTechnician.OpenHelpDeskModule":
                    case "CreateRequestor.OpenHelpDeskModule":
                    case "CreateWorkOrder.OpenHelpDeskModule":
                    case "CreateRequestForChange.OpenHelpDeskModule":
                        moduleName = "BrariVan.Application.TechnicianClient.AddIn.HelpDesk.HelpDeskModule";
                        break;

                    case "EditWorkOrder.OpenHelpDeskModule":
                    case "CloseWorkOrder.OpenHelpDeskModule":
                        // Edit and close steps widen the navigation pane to at least 300 pixels,
                        // as the three early-return cases below also do.
                        this.splitContainer.SplitterDistance = Math.Max(this.splitContainer.SplitterDistance, 300);
                        moduleName = "BrariVan.Application.TechnicianClient.AddIn.HelpDesk.HelpDeskModule";
                        break;

                    case "CreateTechnician.OpenExperienceModule":
                    case "CreateRequestor.OpenExperienceModule":
                    case "CreateWorkOrder.OpenExperienceModule":
                    case "EditWorkOrder.OpenExperienceModule":
                    case "CloseWorkOrder.OpenExperienceModule":
                    case "AuditLocalMachine.OpenExperienceModule":
                    case "ViewDashboard.OpenExperienceModule":
                    case "ViewWorkOrdersInGrid.OpenExperienceModule":
                    case "ViewPredefinedReport.OpenExperienceModule":
                    case "CreateRequestForChange.OpenExperienceModule":
                        moduleName = "BrariVan.Application.TechnicianClient.AddIn.Administration.ExperienceModule";
                        break;

                    case "AuditLocalMachine.OpenInventoryModule":
                        moduleName = "BrariVan.Application.TechnicianClient.AddIn.Inventory.InventoryModule";
                        break;

                    case "ViewDashboard.OpenDashboardModule":
                        if (e.Explorer.Module.Name == "BrariVan.Application.TechnicianClient.AddIn.Dashboard.DashboardModule")
                        {
                            this.splitContainer.SplitterDistance = Math.Max(this.splitContainer.SplitterDistance, 300);
                            GuidedTaskManager.Instance.CompleteCurrentStep(e.Explorer.BrowseControl as IGuidedStepHost);
                        }
                        // Returning here skips the generic check below, so activating a different
                        // module leaves this step pending until a later change matches.
                        return;

                    case "ViewWorkOrdersInGrid.OpenHelpDeskModule":
                        if (e.Explorer.Module.Name == "BrariVan.Application.TechnicianClient.AddIn.HelpDesk.HelpDeskModule")
                        {
                            this.splitContainer.SplitterDistance = Math.Max(this.splitContainer.SplitterDistance, 300);
                            GuidedTaskManager.Instance.CompleteCurrentStep(e.Explorer.BrowseControl as IGuidedStepHost);
                        }
                        return;

                    case "ViewPredefinedReport.OpenReportsModule":
                        if (e.Explorer.Module.Name == "BrariVan.Application.TechnicianClient.AddIn.Administration.ReportingModule")
                        {
                            this.splitContainer.SplitterDistance = Math.Max(this.splitContainer.SplitterDistance, 300);
                            GuidedTaskManager.Instance.CompleteCurrentStep(e.Explorer.BrowseControl as IGuidedStepHost);
                        }
                        return;
                }

                // Completion happens only when the activated explorer belongs to the mapped
                // module; otherwise the step stays current and the next explorer change is checked
                // again.
                if (e.Explorer.Module.Name == moduleName)
                {
                    GuidedTaskManager.Instance.CompleteCurrentStep(this.GetModuleNavigationBar(moduleName));
                }
            }
        }

        /// <summary>
        /// Moves the balloon anchor to the right edge, vertical middle, of the current step's
        /// group, converted to screen coordinates from the navigation bar's parent.
        /// </summary>
        private void OnCustomBalloonLocation(object sender, CustomBalloonLocationEventArgs e)
        {
            if (GuidedTaskManager.Instance.CurrentStep != null)
            {
                var groupRect = this.GetGroupRect(GuidedTaskManager.Instance.CurrentStep.FullName);

                // An empty rectangle means the step maps to no group, so e is left untouched.
                if (groupRect != Rectangle.Empty)
                {
                    e.AnchorPoint = this.navigationBar.Parent.PointToScreen(new Point(groupRect.X + groupRect.Width, groupRect.Y + groupRect.Height / 2));

                    BeakPosition beakPosition;

                    // The beak depends on the space below the anchor. With the window at Y 100 and
                    // 712 high, its bottom is at 812. An anchor at screen Y 600 leaves 212, under
                    // 265, so the beak is LeftMiddle; an anchor at Y 400 leaves 412 and gets
                    // LeftBottom.
                    if (this.Bounds.Y + this.Bounds.Height - e.AnchorPoint.Y < 265)
                    {
                        beakPosition = BeakPosition.LeftMiddle;
                    }
                    else
                    {
                        beakPosition = BeakPosition.LeftBottom;
                    }
                
                    // The descriptor carries no parent or location; the position comes from the
                    // AnchorPoint set above.
                    e.Descriptor = new BalloonDescriptor(null, AnchorPosition.BrariVanForm, Point.Empty, beakPosition);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Dashboard variant of the placement handler: the balloon points at the group from above
        /// or below instead of from the side.
        /// </summary>
        private void OnDashBoardModuleCustomBalloonLocation(object sender, CustomBalloonLocationEventArgs e)
        {
            if (GuidedTaskManager.Instance.CurrentStep != null)
            {
                // The group is made visible before its rectangle is read.
                this.navigationBar.MakeNavigationPaneGroupVisible(this.GetModuleName(GuidedTaskManager.Instance.CurrentStep.FullName));
                var groupRect = this.GetGroupRect(GuidedTaskManager.Instance.CurrentStep.FullName);

                if (groupRect != Rectangle.Empty)
                {
                    // A group whose top is more than 300 pixels down gets a TopMiddle beak at the
                    // centre of its top edge. A group at Y 120, say, falls to the other branch and
                    // is pointed at from below.
                    if (groupRect.Location.Y > 300)
                    {
                        e.AnchorPoint = this.navigationBar.Parent.PointToScreen(new Point(groupRect.X + groupRect.Width / 2, groupRect.Y));

                        BeakPosition beakPosition = BeakPosition.TopMiddle;

                        e.Descriptor = new BalloonDescriptor(null, AnchorPosition.BrariVanForm, Point.Empty, beakPosition);
                    }
                    else
                    {
                        // Raises the visible-group limit to the total group count before anchoring
                        // at the centre of the group, 2 pixels above its bottom edge.
                        navigationBar.NavigationPaneMaxVisibleGroups = navigationBar.Groups.Count;
                        e.AnchorPoint = this.navigationBar.Parent.PointToScreen(new Point(groupRect.X + groupRect.Width / 2, groupRect.Y + groupRect.Height - 2));
                        BeakPosition beakPosition = BeakPosition.BottomMiddle;

                        e.Descriptor = new BalloonDescriptor(null, AnchorPosition.BrariVanForm, Point.Empty, beakPosition);
                    }

                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// While the step handlers are subscribed, each repaint of the navigation bar re-shows the
        /// current balloon form, if there is one.
        /// </summary>
        private void navigationBar_Invalidated(object sender, System.Windows.Forms.InvalidateEventArgs e)
        {
            if (GuidedTaskManager.Instance.BalloonForm != null)
            {
                GuidedTaskManager.Instance.BalloonForm.Show(true);
            }
        }

        /// <summary>
        /// Finds the active explorer's navigation command bar, takes the item keyed by the module
        /// name and returns its container control as a guided-step host. The result is null when
        /// that control does not implement IGuidedStepHost. The direct cast throws
        /// InvalidCastException if the command bar is not a MainNavigationBar.
        /// </summary>
        private IGuidedStepHost GetModuleNavigationBar(string moduleName)
        {
            var explorer = TDE.ActiveExplorer;

            MainNavigationBar navigationBar = (MainNavigationBar)explorer.CommandBars[CommandBarName.NavigationBar];

            Control navBarControl = navigationBar.Items[moduleName].ContainerControl;
            return navBarControl as IGuidedStepHost;
        }

        /// <summary>
        /// Maps a step name to a module name, which GetGroupRect also uses as the navigation group
        /// key. Unknown names return an empty string. For example,
        /// "ViewDashboard.OpenExperienceModule" maps to the Experience module, not the Dashboard
        /// one.
        /// </summary>
        private string GetModuleName(string guidedStepFullName)
        {
            string moduleName = string.Empty;

            switch (guidedStepFullName)
            {
                case "CreateTechnician.OpenHelpDeskModule":
                case "CreateRequestor.OpenHelpDeskModule":
                case "CreateWorkOrder.OpenHelpDeskModule":
                case "EditWorkOrder.OpenHelpDeskModule":
                case "CloseWorkOrder.OpenHelpDeskModule":
                case "ViewWorkOrdersInGrid.OpenHelpDeskModule":
                case "CreateRequestForChange.OpenHelpDeskModule":
                    moduleName = "BrariVan.Application.TechnicianClient.AddIn.HelpDesk.HelpDeskModule";
                    break;

                case "CreateTechnician.OpenExperienceModule":
                case "CreateRequestor.OpenExperienceModule":
                case "CreateWorkOrder.OpenExperienceModule":
                case "EditWorkOrder.OpenExperienceModule":
                case "CloseWorkOrder.OpenExperienceModule":
                case "AuditLocalMachine.OpenExperienceModule":
                case "ViewDashboard.OpenExperienceModule":
                case "ViewWorkOrdersInGrid.OpenExperienceModule":
                case "ViewPredefinedReport.OpenExperienceModule":
                case "CreateRequestForChange.OpenExperienceModule":
                    moduleName = "BrariVan.Application.TechnicianClient.AddIn.Administration.ExperienceModule";
                    break;
       
                case "AuditLocalMachine.OpenInventoryModule":
                    moduleName = "BrariVan.Application.TechnicianClient.AddIn.Inventory.InventoryModule";
                    break;

                case "ViewDashboard.OpenDashboardModule":
                    moduleName = "BrariVan.Application.TechnicianClient.AddIn.Dashboard.DashboardModule";
                    break;

                case "ViewPredefinedReport.OpenReportsModule":
                    moduleName = "BrariVan.Application.TechnicianClient.AddIn.Administration.ReportingModule";
                    break;
            }

            return moduleName;
        }

        /// <summary>
        /// Returns Rectangle.Empty when the step maps to no module, which both balloon handlers
        /// treat as having no anchor. Otherwise it returns the navigation bar's rectangle for the
        /// group named by that module.
        /// </summary>
        private Rectangle GetGroupRect(string guidedStepFullName)
        {
            var rect = Rectangle.Empty;

            var groupName = this.GetModuleName(guidedStepFullName);
            if (groupName != string.Empty)
            {
                rect = BrariVanNavigationBar.GetGroupRect(this.navigationBar.Groups[groupName]);
            }

            return rect;
        }
        #endregion
    }
}
