/*
 * Mirrors an application object model of menus, toolbars, status items, navigation groups and
 * explorers onto a WinForms main window: the host raises add and remove events, and these handlers
 * create, place, update or tear down the matching ToolStrip, status label and DevExpress NavBar
 * controls. Each model item's WindowsTag is set to the control built for it, and lookups elsewhere
 * go by Name, so model names and control names must match. The constructor hooks navigation-group
 * activation and, when an explorer panel is supplied, explorer changes; Dispose unhooks the latter
 * and disposes the six controls held.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraNavBar;
using BrariVan.Application.Framework.AOM;
using BrariVan.Application.Framework.WinForms;

namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    public class ApplicationConsoleBuilder
    {
        #region Private Fields

        private BrariVanMenuStrip _mainMenuStrip;
        private ToolStripContainer _toolStripContainer;
        private NavBarControl _navigationBar;
        private BrariVanStatusStrip _statusStrip;
        /// <summary>
        /// Optional: when null, explorer changes are never subscribed and Dispose skips the panel.
        /// </summary>
        private Panel _explorerPanel;
        private Form _parentForm;

        #endregion

        #region Public Properties

        public BrariVanMenuStrip MainMenuStrip
        {
            get { return _mainMenuStrip; }
            set { _mainMenuStrip = value; }
        }

        public ToolStripContainer ToolStripContainer
        {
            get { return _toolStripContainer; }
            set { _toolStripContainer = value; }
        }

        public NavBarControl NavigationBar
        {
            get { return _navigationBar; }
            set { _navigationBar = value; }
        }

        public BrariVanStatusStrip StatusStrip
        {
            get { return _statusStrip; }
            set { _statusStrip = value; }
        }

        public Panel ExplorerPanel
        {
            get { return _explorerPanel; }
            set { _explorerPanel = value; }
        }

        /// <summary>
        /// Read-only; TDE_ActiveExplorerChanged compares against it to ignore explorers that belong
        /// to other forms.
        /// </summary>
        public Form ParentForm
        {
            get
            {
                return _parentForm;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The navigation bar must not be null because its event is hooked unconditionally;
        /// explorerPanel may be null.
        /// </summary>
        public ApplicationConsoleBuilder(Form parentForm, BrariVanMenuStrip mainMenuStrip, ToolStripContainer toolStripContainer, NavBarControl navigationBar, BrariVanStatusStrip statusStrip, Panel explorerPanel)
        {
            _parentForm = parentForm;
            _mainMenuStrip = mainMenuStrip;
            _toolStripContainer = toolStripContainer;
            _statusStrip = statusStrip;
            _explorerPanel = explorerPanel;
            _navigationBar = navigationBar;
            // Activating a group raises the model item's Clicked through
            // NavigationBar_ActiveGroupChanged.
            _navigationBar.ActiveGroupChanged += NavigationBar_ActiveGroupChanged;

            if (_explorerPanel != null)
            {
                TDE.ActiveExplorerChanged += TDE_ActiveExplorerChanged;
            }
        }
        #endregion

        /// <summary>
        /// Must be called once with every control except the explorer panel still set: fields are
        /// nulled as they go, so a second call throws NullReferenceException at the parent form.
        /// The explorer event is detached before the panel is disposed, so a later explorer change
        /// cannot reach a disposed panel.
        /// </summary>
        public void Dispose()
        {
            if (_explorerPanel != null)
            {
                // Detach the explorer changed event.
                TDE.ActiveExplorerChanged -= TDE_ActiveExplorerChanged;
                _explorerPanel.Dispose();
                _explorerPanel = null;
            }
            _parentForm.Dispose();
            _parentForm = null;
            _mainMenuStrip.Dispose();
            _mainMenuStrip = null;
            _toolStripContainer.Dispose();
            _toolStripContainer = null;
            _statusStrip.Dispose();
            _statusStrip = null;
            _navigationBar.Dispose();
            _navigationBar = null;
        }

        #region Event Handlers

        /// <summary>
        /// Separators are placed only inside a parent menu found anywhere in the tree by name; a
        /// separator without a parent, or with a parent not found, is ignored. Real items get a
        /// BrariVanToolStripMenuItem and go either on the top-level strip or into a parent's
        /// drop-down.
        /// </summary>
        public void MenuBar_ItemAdded(object sender, MenuBarItemEventArgs args)
        {
            if (args == null || args.Item == null)
            {
                return;
            }
            var item = args.Item;

            if (args.IsSeparator)
            {
                if (item.Parent != null)
                {
                    var foundItems = MainMenuStrip.Items.Find(item.Parent.Name, true);
                    if (foundItems.Length > 0)
                    {
                        var parentMenuItem = (ToolStripMenuItem)foundItems[0];
                        // Add as a separator
                        var menuSeparator = new ToolStripSeparator();
                        // Keeping the exact separator instance lets MenuBar_ItemRemoved remove
                        // this one rather than any separator.
                        item.WindowsTag = menuSeparator;
                        if (args.Position == ItemPosition.Before)
                        {
                            // For separators, Before uses only Order, and only in 0..Count-1: with
                            // 5 entries, Order 2 inserts at index 2, while Order 5 or -1 appends.
                            if (args.Order >= 0 && args.Order < parentMenuItem.DropDownItems.Count)
                            {
                                parentMenuItem.DropDownItems.Insert(args.Order, menuSeparator);
                            }
                            else
                            {
                                parentMenuItem.DropDownItems.Add(menuSeparator);
                            }
                        }
                        else if (args.Position == ItemPosition.First)
                        {
                            parentMenuItem.DropDownItems.Insert(0, menuSeparator);
                        }
                        else
                        {
                            parentMenuItem.DropDownItems.Add(menuSeparator);
                        }
                    }
                }
            }
            else
            {
                // Attach events
                item.Items.ItemAdded += MenuBar_ItemAdded;
                // Hooking the new item's child collection means sub-items added later are built
                // recursively by this same handler; MenuBar_ItemRemoved unhooks both.
                item.Items.ItemRemoved += MenuBar_ItemRemoved;
                var menuItem = new BrariVanToolStripMenuItem();
                menuItem.Text = item.Caption;
                menuItem.Name = item.Name;
                // The icon may be an Image (used as is) or an Icon (converted to a bitmap); any
                // other type leaves the item without an image.
                if (item.Icon != null)
                {
                    if (item.Icon is System.Drawing.Image)
                    {
                        menuItem.Image = (System.Drawing.Image)item.Icon;
                    }
                    else if (item.Icon is System.Drawing.Icon)
                    {
                        menuItem.Image = ((System.Drawing.Icon) item.Icon).ToBitmap();
                    }
                }
                // These links let removal and command updates reach the control, and the Click
                // forwarding is undone in MenuBar_ItemRemoved.
                item.WindowsTag = menuItem;
                item.CommandObserver = menuItem;
                menuItem.Click += item.Clicked;

                if (item.Parent == null)
                {
                    // The default slot is the index of the top-level "Go" item, or 0 when it is
                    // absent because Math.Max turns -1 into 0; for [File, Edit, Go, Help] it is 2.
                    // It survives only for Before with no usable anchor, so such items land just
                    // ahead of Go.
                    var itemLocation = Math.Max(GetMenuItemIndex("Go", false), 0);
                    if (args.Position == ItemPosition.First)
                    {
                        itemLocation = 0;
                    }
                    else if (args.Position != ItemPosition.Before)
                    {
                        itemLocation = MainMenuStrip.Items.Count;
                    }
                    else
                    {

                        // AfterItemName wins over BeforeItemName, which wins over Order; an anchor
                        // name that is not found keeps the Go-based default instead of falling
                        // through to Order. Lookups are top-level only so the index is valid in
                        // MainMenuStrip.Items.
                        if (args.AfterItemName != null && args.AfterItemName.Trim().Length > 0)
                        {
                            var afterLocation = GetMenuItemIndex(args.AfterItemName, false);

                            if (afterLocation >= 0)
                            {
                                itemLocation = afterLocation + 1;
                            }
                        }
                        else if (args.BeforeItemName != null && args.BeforeItemName.Trim().Length > 0)
                        {
                            var beforeLoc = GetMenuItemIndex(args.BeforeItemName, false);
                            if (beforeLoc >= 0)
                            {
                                itemLocation = beforeLoc;
                            }
                        }
                        else if ((args.Order > 0) && (args.Order <= MainMenuStrip.Items.Count))
                        {
                            // Top-level Order is accepted only in 1..Count, where Count appends; 0
                            // or anything outside keeps the Go-based default, unlike the 0-based
                            // range used for submenus.
                            itemLocation = args.Order;
                        }
                    }

                    MainMenuStrip.Items.Insert(itemLocation, menuItem);

                    // -1 means the item carries no metadata id.
                    if (args.MetadataId != -1)
                    {
                        MainMenuStrip.SetMetadataId(menuItem, args.MetadataId);
                    }
                }
                else
                {
                    // The parent is searched through the whole tree and must be a
                    // BrariVanToolStripMenuItem, or the cast throws; if no parent is found, the
                    // new control is built and linked but placed nowhere.
                    var parentItem = (BrariVanToolStripMenuItem)GetMenuItem(item.Parent.Name, true);

                    if (parentItem != null)
                    {
                        if (args.Position == ItemPosition.First)
                        {
                            parentItem.DropDownItems.Insert(0, menuItem);
                        }
                        else if (args.Position != ItemPosition.Before)
                        {
                            parentItem.DropDownItems.Add(menuItem);
                        }
                        else
                        {
                            // Inside a submenu an anchor name that is not found appends the item,
                            // instead of using a default slot as at top level.
                            if (args.AfterItemName != null && args.AfterItemName.Trim().Length > 0)
                            {
                                if (parentItem.DropDownItems.ContainsKey(args.AfterItemName))
                                {
                                    var afterItem = parentItem.DropDownItems[args.AfterItemName];
                                    var afterIndex = parentItem.DropDownItems.IndexOf(afterItem);
                                    // An anchor at index 1 puts the new item at index 2, directly
                                    // after it.
                                    parentItem.DropDownItems.Insert(afterIndex + 1, menuItem);
                                }
                                else
                                {
                                    parentItem.DropDownItems.Add(menuItem);
                                }
                            }
                            else if (args.BeforeItemName != null && args.BeforeItemName.Trim().Length > 0)
                            {
                                if (parentItem.DropDownItems.ContainsKey(args.BeforeItemName))
                                {
                                    var beforeItem = parentItem.DropDownItems[args.BeforeItemName];
                                    var beforeIndex = parentItem.DropDownItems.IndexOf(beforeItem);
                                    parentItem.DropDownItems.Insert(beforeIndex, menuItem);
                                }
                                else
                                {
                                    parentItem.DropDownItems.Add(menuItem);
                                }
                            }
                            else if (args.Order >= 0 && args.Order < parentItem.DropDownItems.Count)
                            {
                                parentItem.DropDownItems.Insert(args.Order, menuItem);
                            }
                            else
                            {
                                parentItem.DropDownItems.Add(menuItem);
                            }
                        }

                        if (args.MetadataId != -1)
                        {
                            // Submenu ids are recorded on the parent item, top-level ids on the
                            // strip itself.
                            parentItem.SetMetadataId(menuItem, args.MetadataId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the position within the top-level items, or -1 when absent; with
        /// searchAllChildren true a nested match would also give -1, and every caller passes false.
        /// </summary>
        private int GetMenuItemIndex(string menuItemName, bool searchAllChildren)
        {
            var controlItem = GetMenuItem(menuItemName, searchAllChildren);

            if (controlItem == null)
            {
                return -1;
            }

            return MainMenuStrip.Items.IndexOf(controlItem);
        }

        /// <summary>
        /// Takes the first match by Name, so with duplicate names the earliest found wins.
        /// ToolStripItemCollection.Find throws ArgumentNullException on a null or empty name.
        /// </summary>
        private ToolStripItem GetMenuItem(string menuItemName, bool searchAllChildren)
        {
            var foundItems = MainMenuStrip.Items.Find(menuItemName, searchAllChildren);
            return foundItems.Length > 0 ? foundItems[0] : null;
        }

        /// <summary>
        /// Undoes MenuBar_ItemAdded: unhooks the child-collection handlers, removes and disposes
        /// the control, and finally clears the model's links, so the model item keeps no reference
        /// to disposed controls.
        /// </summary>
        public void MenuBar_ItemRemoved(object sender, MenuBarItemEventArgs args)
        {
            if (args == null || args.Item == null)
            {
                return;
            }
            var item = args.Item;
            item.Items.ItemAdded -= MenuBar_ItemAdded;
            item.Items.ItemRemoved -= MenuBar_ItemRemoved;

            if (item.IsSeparator && item.Parent != null)
            {
                var foundItems = MainMenuStrip.Items.Find(item.Parent.Name, true);
                if (foundItems.Length > 0)
                {
                    var parentMenuItem = (ToolStripMenuItem)foundItems[0];
                    var parentCollection = parentMenuItem.DropDownItems;
                    // The cast requires the WindowsTag set to a ToolStripSeparator by
                    // MenuBar_ItemAdded.
                    var menuSeparator = (ToolStripSeparator)item.WindowsTag;
                    parentCollection.Remove(menuSeparator);
                    menuSeparator.Dispose();
                }
            }
            else
            {
                // Found by name anywhere in the tree; the Click forwarding is detached before
                // disposal so the model handler is no longer referenced by the control.
                var windowsItem = (BrariVanToolStripMenuItem)GetMenuItem(item.Name, true);
                if (windowsItem != null)
                {
                    windowsItem.Click -= item.Clicked;
                    windowsItem.DropDownItems.Clear();
                    windowsItem.MetadataIds.Clear();
                    windowsItem.Image = null;
                    // Only items nested under a BrariVanToolStripMenuItem are removed from an
                    // owner here, together with their metadata entry.
                    var ownerItem = windowsItem.OwnerItem as BrariVanToolStripMenuItem;
                    if (ownerItem != null)
                    {
                        ownerItem.DropDownItems.Remove(windowsItem);
                        ownerItem.MetadataIds.RemoveAt(windowsItem);
                    }
                    windowsItem.Dispose();
                }
            }
            // The model links are reset even when no matching control was found.
            item.WindowsTag = null;
            item.CommandObserver = null;
            item.Icon = null;
            item.Parent = null;
        }

        /// <summary>
        /// Only ToolStrip controls are docked into the top panel; a missing item or any other
        /// control type is ignored.
        /// </summary>
        public void ToolBar_ItemAdded(object sender, ToolBarItemEventArgs args)
        {
            if (args == null || args.Item == null)
            {
                return;
            }
            var toolStrip = args.Item.Control as ToolStrip;
            if (toolStrip == null)
            {
                return;
            }
            ToolStripContainer.TopToolStripPanel.Controls.Add(toolStrip);
        }

        public void ToolBar_ItemRemoved(object sender, ToolBarItemEventArgs args)
        {
            if (args == null || args.Item == null)
            {
                return;
            }
            // Only BrariVanToolStrip controls are handled here; their metadata ids are cleared
            // before the strip leaves the panel.
            var toolStrip = args.Item.Control as BrariVanToolStrip;
            if (toolStrip == null)
            {
                return;
            }
            toolStrip.MetadataIds.Clear();
            ToolStripContainer.TopToolStripPanel.Controls.Remove(toolStrip);
        }

        /// <summary>
        /// Appends a named label showing the item's message; args is used without a null check. The
        /// first item in the strip is the one StatusBar_StatusMessageSet writes to.
        /// </summary>
        public void StatusBar_ItemAdded(object sender, StatusBarItemEventArgs args)
        {
            var item = args.Item;
            var statusLabel = new BrariVanToolStripStatusLabel();
            statusLabel.Name = item.Name;
            statusLabel.Text = item.Message;
            StatusStrip.Items.Add(statusLabel);
        }

        /// <summary>
        /// Writes only when the first status item is a ToolStripStatusLabel, otherwise the message
        /// is dropped; Refresh repaints the strip at once.
        /// </summary>
        public void StatusBar_StatusMessageSet(object sender, StatusMessageEventArgs e)
        {
            if (StatusStrip.Items.Count > 0 && StatusStrip.Items[0] is ToolStripStatusLabel)
            {
                StatusStrip.Items[0].Text = e.Message;
                StatusStrip.Refresh();
            }
        }

        public void NavigationBar_ItemAdded(object sender, NavigationBarItemEventArgs args)
        {
            var item = args.Item;
            BuildNavigationBarItem(item);
        }

        /// <summary>
        /// Each model item becomes an expanded control-container group. Tag links the group back to
        /// the model for NavigationBar_ActiveGroupChanged, and Name is the key GoMenuItem_Click and
        /// TDE_ActiveExplorerChanged look groups up by. A non-null Icon must be a
        /// System.Drawing.Icon or the cast throws; small and large images are separate bitmaps.
        /// </summary>
        public void BuildNavigationBarItem(NavigationBarItem navBarItem)
        {
            if (navBarItem == null)
            {
                return;
            }
            var navBarGroup = new BrariVanNavBarGroup();

            // Create a Windows Forms Object.
            navBarItem.WindowsTag = navBarGroup;
            navBarGroup.GroupStyle = NavBarGroupStyle.ControlContainer;
            navBarGroup.Expanded = true;

            navBarGroup.Tag = navBarItem;
            navBarGroup.Caption = navBarItem.Caption;
            navBarGroup.Name = navBarItem.Name;
            if (navBarItem.Icon != null)
            {
                navBarGroup.SmallImage = ((System.Drawing.Icon)navBarItem.Icon).ToBitmap();
                navBarGroup.LargeImage = ((System.Drawing.Icon)navBarItem.Icon).ToBitmap();
            }

            NavigationBar.Groups.Add(navBarGroup);
            // Must follow the WindowsTag assignment, since SetControlContainer reads the group
            // from it and returns early without one.
            SetControlContainer(navBarItem);
        }

        /// <summary>
        /// Lets a container control supplied after the group exists be attached by building a fresh
        /// container.
        /// </summary>
        public void NavigationBar_ContainerControlAdded(object sender, NavigationBarItemEventArgs args)
        {
            var item = args.Item;
            SetControlContainer(item);
        }

        /// <summary>
        /// Each call creates a new container and assigns it to the group, replacing the one the
        /// group held; nothing happens for an item whose WindowsTag is not a BrariVanNavBarGroup.
        /// </summary>
        public void SetControlContainer(NavigationBarItem navBarItem)
        {
            var navBarGroup = navBarItem.WindowsTag as BrariVanNavBarGroup;
            if (navBarGroup == null)
            {
                return;
            }
            var controlContainer = new NavBarGroupControlContainer();
            NavigationBar.Controls.Add(controlContainer);
            navBarGroup.ControlContainer = controlContainer;
            controlContainer.Dock = DockStyle.Fill; // Dock setting must be after Parent setting to avoid recursion.

            // Add the container control to the NavBarGroupControlContainer (AOM user defines what it contains)
            if (navBarItem.ContainerControl != null)
            {
                // The model's control fills the container, which in turn fills the group.
                controlContainer.Controls.Add(navBarItem.ContainerControl);
                navBarItem.ContainerControl.Dock = DockStyle.Fill;
            }
        }

        private void NavBarContextMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Looks the group up by the model item's name, which BuildNavigationBarItem used as the
        /// group name, and expands it; a null argument is ignored.
        /// </summary>
        public void GoMenuItem_Click(object sender, ItemEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            //An event was raised to go to a certain item, try to find that item.
            var navBarGroup = NavigationBar.Groups[e.Item.Name];
            navBarGroup.Expanded = true;
        }

        private void NavigationBar_ActiveGroupChanged(object sender, NavBarGroupEventArgs e)
        {
            var navBarControl = sender as NavBarControl;
            if (navBarControl != null)
            {
                //Temporarily detach so we don't re-trigger this press
                navBarControl.ActiveGroupChanged -= NavigationBar_ActiveGroupChanged;
                try
                {
                    // Only an expanded newly active group fires its model item's Clicked; the
                    // finally block restores the subscription even if Clicked throws.
                    if (e.Group.Expanded)
                    {
                        var item = (NavigationBarItem)e.Group.Tag;
                        if (item != null)
                        {
                            item.Clicked(sender, EventArgs.Empty);
                        }
                    }
                }
                finally
                {
                    // Reattach after we continue.
                    navBarControl.ActiveGroupChanged += NavigationBar_ActiveGroupChanged;
                }
            }
        }

        /// <summary>
        /// e.Explorer must be non-null, as it is read before the form check. The matching
        /// navigation group is found by the full type name of the explorer's module, so such groups
        /// must be named that way.
        /// </summary>
        private void TDE_ActiveExplorerChanged(object sender, ExplorerEventArgs e)
        {
            var newExplorer = e.Explorer.BrowseControl;

            if (e.Explorer.CommandBars.ParentForm != ParentForm)
            {
                return;
            }

            if (newExplorer == null)
            {
                ExplorerPanel.Controls.Clear();
            }
            else
            {
                // The panel shows at most one explorer at a time; the previous one is removed
                // before the new one is docked.
                ExplorerPanel.Controls.Clear();
                ExplorerPanel.Controls.Add(newExplorer);
                newExplorer.Dock = DockStyle.Fill;
                var navBarGroup = NavigationBar.Groups[e.Explorer.Module.GetType().FullName];
                navBarGroup.Expanded = true;
            }

            // Metadata is reapplied in both branches so controls now on the form pick up the
            // form's metadata ids.
            var brariVanForm = ParentForm as BrariVanForm;
            if (brariVanForm != null)
            {
                brariVanForm.ApplyMetadata(brariVanForm.MetadataIds);
            }
        }

        #endregion

    }
}
