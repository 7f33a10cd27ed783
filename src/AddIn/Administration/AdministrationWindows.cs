/*
 * Builds the add-in's WinForms windows. AdministrationWindow is a centered 480 by 320 form with a
 * bottom-docked Close button that Escape also presses. AdministrationConsole fills the rest of
 * that window with a control chosen by name. StaffBaseDataConfigurationPanel is a details ListView
 * that reads the technicians from the administration business object once, when it is constructed.
 */
using System.Drawing;
using System.Windows.Forms;
using BrariVan.Application.Framework.WinForms;
using BrariVan.Business.Administration;

namespace BrariVan.Application.TechnicianClient.AddIn.Administration
{
    /// <summary>
    /// A plain window of the add-in: its title and a Close button.
    /// </summary>
    public class AdministrationWindow : BrariVanForm
    {
        public AdministrationWindow(int titleMetadataId)
        {
            FormMetadataId = titleMetadataId;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(480, 320);

            // DialogResult.Cancel makes a click close a modal dialog. The Click handler also
            // closes the window when it is shown modeless, where a DialogResult alone would not
            // close it.
            Button closeButton = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            closeButton.Click += (sender, e) => Close();
            Controls.Add(closeButton);
            // Pressing Escape presses this button.
            CancelButton = closeButton;
        }
    }

    /// <summary>
    /// The administration console, opened on one of its panels.
    /// </summary>
    public class AdministrationConsole : AdministrationWindow
    {
        private const int TitleMetadataId = 9005;

        public AdministrationConsole(string panelToOpenName)
            : base(TitleMetadataId)
        {
            // Only an exact, case-sensitive match builds the staff list. Any other name, null
            // included, gets a Label showing that name.
            Control panel = panelToOpenName == StaffBaseDataConfigurationPanel.PanelName
                ? new StaffBaseDataConfigurationPanel()
                : (Control)new Label { Text = panelToOpenName };
            panel.Dock = DockStyle.Fill;
            Controls.Add(panel);
            // WinForms docks controls from the back of the z-order forward. Bringing the Fill
            // control to the front makes it dock last, so it takes only the space the Close button
            // leaves.
            panel.BringToFront();
        }
    }

    /// <summary>
    /// The staff panel: the technicians of the services.
    /// </summary>
    public class StaffBaseDataConfigurationPanel : ListView
    {
        public const string PanelName = "StaffBaseDataConfigurationPanel";

        public StaffBaseDataConfigurationPanel()
        {
            Name = PanelName;
            View = View.Details;
            FullRowSelect = true;
            Columns.Add("Login", 120);
            Columns.Add("Name", 200);
            Columns.Add("Administrator", 100);

            // The administration instance is disposed once the list is read. Later changes to
            // technicians only appear in a newly built panel.
            using (BrariVan.Business.Administration.Administration administration = AdministrationFactory.GetInstance())
            {
                foreach (TechnicianInfo technician in administration.GetTechnicians())
                {
                    // Subitems follow the column order added above, with the administrator flag
                    // shown as Yes or No.
                    Items.Add(new ListViewItem(new[] { technician.LoginName, technician.FullName, technician.IsAdministrator ? "Yes" : "No" }));
                }
            }
        }
    }
}
