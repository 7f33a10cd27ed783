/*
 * Drives the console window that the client opens after a login. The tests check its title,
 * navigation groups, menus, add-in tool bars and status items, exit and log-out handling, extra
 * windows, dialogs, subscription banner and guided-step balloon. Every test starts from the
 * TestServices.Start call in the constructor and a fresh login through LoginTests.Login, which
 * returns the open ConsoleWindow. MenuItem finds menu items by name by walking the drop-downs, and
 * Click clicks an item and then calls Ui.Wait before the assertions read the result. Control
 * properties are read inside Ui.Run, and the dialogs the client showed are read from Ui.Dialogs
 * and Ui.LastDialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrariVan.Application.Framework.AOM;
using BrariVan.Application.Framework.AOM.Navigation;
using BrariVan.Application.Framework.WinForms;
using BrariVan.Application.Framework.WinForms.Controls;
using BrariVan.Application.TechnicianClient.AddIn.Administration;
using BrariVan.Application.TechnicianClient.TechnicianClient;
using BrariVan.Core.Licensing;
using Xunit;

namespace BrariVan.Application.TechnicianClient.Tests
{
    /// <summary>
    /// The console window, through the console the client opens after a login.
    /// </summary>
    public class ConsoleTests
    {
        /// <summary>
        /// Full type name of the module that is active right after login. The Go menu names its
        /// entries by module type name, so this string is also clicked as a menu item name.
        /// </summary>
        private const string ExperienceModuleName = "BrariVan.Application.TechnicianClient.AddIn.Administration.ExperienceModule";

        /// <summary>
        /// xUnit builds a new instance for each test, so TestServices.Start runs once before each
        /// of them.
        /// </summary>
        public ConsoleTests()
        {
            TestServices.Start();
        }

        /// <summary>
        /// Reads only the given menu level, not the drop-downs beneath it. Each separator is
        /// written as "-" so that the expected arrays show where the separators fall.
        /// </summary>
        private static string[] MenuTexts(ToolStripItemCollection items)
        {
            return Ui.Run(() => items.Cast<ToolStripItem>().Select(i => i is ToolStripSeparator ? "-" : i.Text).ToArray());
        }

        private static ToolStripMenuItem MenuItem(ConsoleWindow console, string name)
        {
            // Mono's ToolStripItemCollection.Find does not search the drop-downs, so the tests look through them.
            Func<ToolStripItemCollection, ToolStripMenuItem> find = null;
            // The search is depth-first in pre-order: an item is returned if its name matches,
            // otherwise its own drop-down is searched, and FirstOrDefault stops at the first
            // non-null result. A name found nowhere gives null, which the Reports removal test
            // relies on. find is declared as null first so the lambda can call itself.
            find = items => items.OfType<ToolStripMenuItem>().Select(i => i.Name == name ? i : find(i.DropDownItems)).FirstOrDefault(i => i != null);
            return Ui.Run(() => find(console.mainMenuStrip.Items));
        }

        /// <summary>
        /// The item is looked up before the click. A name that is not found gives null, and the
        /// PerformClick call then throws NullReferenceException.
        /// </summary>
        private static void Click(ConsoleWindow console, string name)
        {
            ToolStripMenuItem item = MenuItem(console, name);
            Ui.Run(() => item.PerformClick());
            Ui.Wait();
        }

        /// <summary>
        /// Invokes a non-public On... method such as OnLinkClicked by reflection, because these
        /// protected handlers cannot be called from outside the control. The single EventArgs is
        /// passed as the only argument.
        /// </summary>
        private static void Raise(Control control, string method, EventArgs args)
        {
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { args });
        }

        [Fact]
        public void AfterLogin_TheConsoleShowsTheModules_TheStartupModuleActive_AndTheGreeting()
        {
            ConsoleWindow console = LoginTests.Login("jsmith", "tech");

            // The title is the product caption followed by the full name of the signed-in
            // technician.
            Assert.Equal("DORVIMEX BrariVan! Technician Client - John Smith", Ui.Run(() => console.Text));
            Assert.Equal(new[] { "Experience", "Test Module" }, Ui.Run(() => console.navigationBar.Groups.Select(g => g.Caption).ToArray()));
            // The active explorer itself must be on the start-up module, not just the highlighted
            // group.
            Assert.Equal(ExperienceModuleName, TDE.ActiveExplorer.Module.Name);
            // The explorer panel's first child holds the module's control, and that control's
            // first child carries the module caption.
            Assert.Equal("Experience", Ui.Run(() => console.explorerPanel.Controls[0].Controls[0].Text));
            Assert.Equal("Welcome to BrariVan! Technician Client", Ui.Run(() => console.statusStrip.Items[0].Text));
        }

        [Fact]
        public void Menus_HoldTheCommonEntries_AndTheAddInItemsInTheirPlaces()
        {
            // The license is set before Login so that the console is built under it.
            TestServices.Licensing.License = Licenses.Make(ProductType.Demo);
            ConsoleWindow console = LoginTests.Login("jsmith", "tech");

            Assert.Equal(new[] { "File", "Edit", "View", "Reports", "Go", "Getting Started", "Tools", "Window", "Help" }, MenuTexts(console.mainMenuStrip.Items));
            Assert.Equal(new[] { "Open", "New", "-", "Log Out", "-", "Exit" }, MenuTexts(MenuItem(console, "File").DropDownItems));
            Assert.Equal(Keys.Alt | Keys.F4, Ui.Run(() => MenuItem(console, "File.Exit").ShortcutKeys));
            // One entry per navigation group, in the same order as the navigation bar groups.
            Assert.Equal(new[] { "Experience", "Test Module" }, MenuTexts(MenuItem(console, "Go").DropDownItems));
            Assert.Equal(new[] { "Audit", "Options", "-" }, MenuTexts(MenuItem(console, "Tools").DropDownItems));
            Assert.Equal(new[] { "New Window" }, MenuTexts(MenuItem(console, "Window").DropDownItems));
            Assert.Equal(new[] { "BrariVan! Help", "-", "Support Wizard", "Tips", "Session Information", "-", "About BrariVan! Technician Client" },
                MenuTexts(MenuItem(console, "Help").DropDownItems));
        }

        [Fact]
        public void GoMenuEntry_OpensItsModuleGroupAndExplorer()
        {
            ConsoleWindow console = LoginTests.Login("jsmith", "tech");

            // Go entries are named by the full type name of their module.
            Click(console, typeof(TestModule).FullName);

            Assert.Equal(typeof(TestModule).FullName, TDE.ActiveExplorer.Module.Name);
            Assert.Equal("Test Module", Ui.Run(() => console.navigationBar.ActiveGroup.Caption));
            // After the switch, the explorer panel's first child is the test module's browse
            // control itself.
            Assert.Equal("Test browse control", Ui.Run(() => console.explorerPanel.Controls[0].Text));
        }

        [Fact]
        public void AddInSurface_ToolBarsAndStatusItemsComeAndGo_AndMenuItemsAreRemoved()
        {
            ConsoleWindow console = LoginTests.Login("jsmith", "tech");
            // These are the command bars the test add-in received. Changes made through them must
            // show up on the console's own tool strips.
            CommandBarCollection commandBars = TestAddIn.LastCommandBars;

            Assert.Equal("TestToolBar", Ui.Run(() => console.toolStripContainer.TopToolStripPanel.Controls[0].Name));
            Assert.Equal("Test ready", Ui.Run(() => console.statusStrip.Items["TestStatus"].Text));
            // Status messages replace the text of the first status item, the one that showed the
            // greeting after login.
            Ui.Run(() => ((MainStatusBar)commandBars[CommandBarName.StatusBar]).SetStatusMessage("Busy"));
            Assert.Equal("Busy", Ui.Run(() => console.statusStrip.Items[0].Text));

            // Removals are made through the command bar model by item name. The assertions below
            // check that the console's WinForms strips follow these changes.
            Ui.Run(() => ((MainToolBar)commandBars[CommandBarName.ToolBar]).Items.Remove("TestToolBar"));
            Ui.Run(() => ((MainMenuBar)commandBars[CommandBarName.MenuBar]).Items["Tools"].Items.Remove("Tools.Separator"));
            Ui.Run(() => ((MainMenuBar)commandBars[CommandBarName.MenuBar]).Items.Remove("Reports"));

            Assert.Equal(0, Ui.Run(() => console.toolStripContainer.TopToolStripPanel.Controls.Count));
            Assert.Equal(new[] { "Audit", "Options" }, MenuTexts(MenuItem(console, "Tools").DropDownItems));
            Assert.Null(MenuItem(console, "Reports"));
        }

        [Fact]
        public void LogOut_ClosesTheConsoleAndRestarts_Exit_Ends_AndClosingCanBeRefused()
        {
            ConsoleWindow console = LoginTests.Login("jsmith", "tech");
            // A Closing handler that cancels lets the test check that Exit respects a refusal:
            // IsExiting stays false and the console stays open.
            CancelEventHandler refuse = (sender, e) => e.Cancel = true;
            TDE.Closing += refuse;
            Click(console, "File.Exit");
            // Removed straight away so that the later Log Out is not refused as well.
            TDE.Closing -= refuse;
            Assert.False(TDE.IsExiting);
            Assert.NotNull(Ui.OpenForm<ConsoleWindow>());

            // Log Out also sets IsExiting, and it differs from Exit in the private _restart flag,
            // which is read by reflection.
            Click(console, "File.LogOut");
            Assert.True(TDE.IsExiting);
            Assert.True(ClientReflection.Get<bool>("_restart"));

            // The services are started again so that a new console can be opened. Exit from that
            // console leaves _restart false.
            TestServices.Start();
            Click(LoginTests.Login("jsmith", "tech"), "File.Exit");
            Assert.True(TDE.IsExiting);
            Assert.False(ClientReflection.Get<bool>("_restart"));
        }

        [Fact]
        public void NewWindow_OpensASecondConsoleOnTheActiveModule_AndClosingOneKeepsTheOther()
        {
            ConsoleWindow first = LoginTests.Login("jsmith", "tech");
            Click(first, typeof(TestModule).FullName);

            // Window.New opens a second console, which starts on the module that is active in the
            // first one rather than on the start-up module.
            Click(first, "Window.New");
            ConsoleWindow second = Ui.OpenForm<ConsoleWindow>();
            Assert.NotSame(first, second);
            Assert.Equal("Test Module", Ui.Run(() => second.navigationBar.ActiveGroup.Caption));

            // Closing one of two consoles must not end the program, and the remaining console is
            // the one still found open.
            Ui.Run(() => first.Close());
            Assert.False(TDE.IsExiting);
            Assert.Same(second, Ui.OpenForm<ConsoleWindow>());
        }

        [Fact]
        public void SessionInformation_ShowsUserRolesPathsDatabaseAndLicense()
        {
            ConsoleWindow console = LoginTests.Login("Admin", "admin");
            // The dialogs shown during the administrator login, such as the survey question, are
            // cleared so that LastDialog is the session information.
            Ui.Dialogs.Clear();

            Click(console, "SessionInfo");

            // Fragments of the user, role, cache, database and license lines, each of which must
            // appear in the one dialog text.
            foreach (string expected in new[] { "Administrator", "Role: Administrators", "Authorized Operations", "Data Permissions", "TestCache",
                "dbhost", "BrariVanDb", "BV-1234-5678", "Test Company", ": 10" })
            {
                Assert.Contains(expected, Ui.LastDialog);
            }
        }

        [Fact]
        public void AboutBox_OpensTheAgreementAndTheTeamPhoto()
        {
            ConsoleWindow console = LoginTests.Login("jsmith", "tech");
            // The hook runs for each dialog as it opens. In the about box it clicks the link and
            // presses the left button at (5, 5) on easterEggPanel, so the agreement and the team
            // dialog open as the second and third dialogs.
            Ui.OnDialog = form =>
            {
                if (form is TechnicianClientAboutBox)
                {
                    Raise(form.Controls.OfType<LinkLabel>().Single(), "OnLinkClicked", new LinkLabelLinkClickedEventArgs(null));
                    Raise(form.Controls.OfType<Panel>().Single(p => p.Name == "easterEggPanel"), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                }
            };

            Click(console, "Help.About");

            Assert.Contains("About BrariVan! Technician Client", Ui.Dialogs[0]);
            Assert.Contains("END-USER LICENSE AGREEMENT", Ui.Dialogs[1]);
            Assert.Contains("The BrariVan! Team", Ui.Dialogs[2]);
        }

        [Fact]
        public void SubscriptionBanner_ShowsWithin90Days_WithoutCloseButtonWithin7()
        {
            // Five days left falls inside the 90-day window that shows the banner and inside the
            // 7-day window that hides its close button.
            TestServices.Licensing.License = Licenses.Make(licenseType: LicenseType.Subscription, validTo: DateTime.Today.AddDays(5));
            ConsoleWindow console = LoginTests.Login("jsmith", "tech");

            Assert.True(Ui.Run(() => console.Field<Panel>("subscriptionPanel").Visible));
            Assert.Equal(SystemColors.Info, Ui.Run(() => console.Field<Panel>("subscriptionPanel").BackColor));
            Assert.False(Ui.Run(() => console.Field<Button>("closeSubscriptionPanelButton").Visible));
            Assert.Contains("will expire in 5 day", Ui.Run(() => console.Field<BrariVanLabel>("subscriptionLabel").Text));

            // With 120 days left the date is past the 90-day window, so the banner stays hidden.
            // The new license is handed to Start before the second login.
            TestServices.Start(Licenses.Make(licenseType: LicenseType.Subscription, validTo: DateTime.Today.AddDays(120)));
            console = LoginTests.Login("jsmith", "tech");
            Assert.False(Ui.Run(() => console.Field<Panel>("subscriptionPanel").Visible));
        }

        [Fact]
        public void LoginDialog_ShowsTheSubscriptionLabelWithin90Days()
        {
            // 45 days falls inside the 90-day window that the login dialog uses for its label.
            TestServices.Licensing.License = Licenses.Make(licenseType: LicenseType.Subscription, validTo: DateTime.Today.AddDays(45));

            LoginDialog dialog = LoginTests.ShowLoginDialog();

            Assert.True(Ui.Run(() => dialog.Field<TableLayoutPanel>("subscriptionTableLayoutPanel").Visible));
            Assert.Contains("will expire in 45 day", Ui.Run(() => dialog.Field<BrariVanLabel>("subscriptionLabel").Text));
        }

        [Fact]
        public void GettingStartedAndSurvey_AreOfferedToAnAdministrator_GettingStartedNotOnADemoLicense()
        {
            // With the default license, an administrator login opens the Getting Started window
            // and asks the survey question.
            LoginTests.Login("Admin", "admin");
            Assert.Equal("Getting Started", Ui.Run(() => Ui.OpenForm<AdministrationWindow>().Text));
            Assert.StartsWith("BrariVan! Survey\nWould you like to take a short survey", Ui.LastDialog);

            // Under a demo license the Getting Started window must not open.
            TestServices.Start(Licenses.Make(ProductType.Demo));
            LoginTests.Login("Admin", "admin");
            Assert.Null(Ui.OpenForm<AdministrationWindow>());
        }

        [Fact]
        public void GuidedSteps_AnchorTheBalloonAtTheNavigationBar()
        {
            ConsoleWindow console = LoginTests.Login("jsmith", "tech");
            // The console is used through IGuidedStepHost, the interface that GuidedTaskManager is
            // handed.
            IGuidedStepHost host = console;
            var step = new GuidedStep("CreateWorkOrder", "OpenExperienceModule");

            // Registering the step yields the balloon placement: attached to the navigation bar,
            // with the beak at the left middle.
            BalloonDescriptor descriptor = Ui.Run(() => host.RegisterStepHandlers(step));
            Assert.Same(console.navigationBar, descriptor.Parent);
            Assert.Equal(BeakPosition.LeftMiddle, descriptor.BeakPosition);

            // Starting the step positions the balloon away from the origin. Focus is moved off the
            // navigation bar, then the test goes to the test module and back to the start-up
            // module, after which no step is current.
            Ui.Run(() => GuidedTaskManager.Instance.StartStep(step, host));
            Assert.NotEqual(Point.Empty, Ui.Run(() => GuidedTaskManager.Instance.BalloonForm.Location));
            Ui.Run(() => console.explorerPanel.Parent.Focus());
            Click(console, typeof(TestModule).FullName);
            Click(console, ExperienceModuleName);

            Assert.Null(GuidedTaskManager.Instance.CurrentStep);
            // Once the step is over there is nothing left to unregister, so the call gives null.
            Assert.Null(Ui.Run(() => host.UnregisterStepHandlers(step)));
        }
    }
}
