/*
 * Plugs a test add-in into the client's module list and command bars. The constructor registers a
 * test module. When the framework calls AddCommonMenuItems, the add-in records the collection it
 * was given and inserts menu, tool bar and status bar items, mostly at positions relative to
 * existing menus. TestModule supplies a caption, a display order of 2 and two plain labels as its
 * browse and navigation controls.
 */
using System.Windows.Forms;
using BrariVan.Application.Framework.AOM;
using BrariVan.Application.Framework.WinForms;

namespace BrariVan.Application.TechnicianClient.Tests
{
    /// <summary>
    /// An add-in of the tests: a visible module after the Experience module, and items in each command bar.
    /// </summary>
    public class TestAddIn : ApplicationAddIn
    {
        public TestAddIn()
        {
            AddModule(new TestModule());
        }

        /// <summary>
        /// Static, so a test can inspect the command bars the add-in last received without holding
        /// the add-in instance; each call overwrites it.
        /// </summary>
        public static CommandBarCollection LastCommandBars { get; private set; }

        public override void AddCommonMenuItems(CommandBarCollection commandBars)
        {
            LastCommandBars = commandBars;
            MenuBarItemCollection menus = ((MainMenuBar)commandBars[CommandBarName.MenuBar]).Items;
            // Reports and Queue are both placed Before an existing menu, but the anchor is named
            // in different argument slots ("View" fourth here, "Tools" third below), so both forms
            // are exercised.
            menus.Add(new MenuBarItem("Reports", "Reports", -1, null, false), ItemPosition.Before, null, "View", -1);
            // Queue passes a null caption and the number 9002 where the other items pass a caption
            // and -1.
            menus.Add(new MenuBarItem("Queue", null, 9002, null, false), ItemPosition.Before, "Tools", null, -1);
            menus["File"].Items.Add(new MenuBarItem("File.Open", "Open", -1, null, false), ItemPosition.First, null, null, -1);
            menus["Tools"].Add("Tools.Options", "Options");
            // Audit is placed Before with no named anchor and 0 as the last argument, unlike the
            // -1 passed everywhere else.
            menus["Tools"].Items.Add(new MenuBarItem("Tools.Audit", "Audit", -1, null, false), ItemPosition.Before, null, null, 0);
            menus["Tools"].AddSeparator("Tools.Separator");
            menus["Help"].Items.Add(new MenuBarItem("Help.Tips", "Tips", -1, null, false), ItemPosition.Before, "SessionInfo", null, -1);

            ((MainToolBar)commandBars[CommandBarName.ToolBar]).Items.Add(new ToolBarItem("TestToolBar", new BrariVanToolStrip { Name = "TestToolBar" }));
            ((MainStatusBar)commandBars[CommandBarName.StatusBar]).Add("TestStatus", "Test", "Test ready");
        }
    }

    public class TestModule : ApplicationModule
    {
        public override string Caption
        {
            get { return "Test Module"; }
        }

        public override int DisplayOrder
        {
            get { return 2; }
        }

        protected override Control CreateBrowseControl()
        {
            return new Label { Text = "Test browse control" };
        }

        protected override Control CreateContainerControl()
        {
            return new Label { Text = "Test navigation" };
        }
    }
}
