/*
 * Models a console's command bars apart from WinForms: a menu bar, a tool bar, a navigation bar
 * and a status bar. Each bar holds its items in a CommandBarItemCollection, which only keeps a
 * list and raises ItemAdded or ItemRemoved. The event data comes from a factory each collection
 * type supplies, so the subscriber to those events is what creates and removes the real WinForms
 * items, and WindowsTag gives it a place to keep them. Menu items nest through child collections
 * and report shortcut changes to an ICommandObserver. Navigation items keep a link back to their
 * bar so they can report container controls, and the status bar only forwards messages through an
 * event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BrariVan.Application.Framework.AOM
{
    /// <summary>
    /// The keys of CommandBarCollection, which holds at most one bar for each name.
    /// </summary>
    public enum CommandBarName
    {
        MenuBar,
        ToolBar,
        NavigationBar,
        StatusBar
    }

    /// <summary>
    /// Where an added item goes: at the end, first, or relative to a named item or an order.
    /// </summary>
    public enum ItemPosition
    {
        Last,
        First,
        /// <summary>
        /// Before travels in the event data together with BeforeItemName, AfterItemName and Order.
        /// The collection itself appends to its list whatever the position, so placement is up to
        /// the ItemAdded subscriber.
        /// </summary>
        Before
    }

    /// <summary>
    /// A command bar of a console.
    /// </summary>
    public abstract class CommandBar
    {
        protected CommandBar(CommandBarName name)
        {
            Name = name;
        }

        public CommandBarName Name { get; private set; }
        /// <summary>
        /// Holds whatever WinForms object the builder keeps for this bar.
        /// </summary>
        public object WindowsTag { get; set; }

        public virtual void Dispose()
        {
            // This only drops the reference. The object it held is not disposed here.
            WindowsTag = null;
        }
    }

    /// <summary>
    /// The command bars of a console; their parent form is the console's window.
    /// </summary>
    public class CommandBarCollection : IDisposable
    {
        private readonly IApplicationConsole _owner;
        private readonly Dictionary<CommandBarName, CommandBar> _commandBars = new Dictionary<CommandBarName, CommandBar>();

        public CommandBarCollection(IApplicationConsole owner)
        {
            _owner = owner;
        }

        public Form ParentForm
        {
            // The owner's ConsoleWindowForm is read on each call, not captured when the collection
            // is built.
            get { return _owner.ConsoleWindowForm; }
        }

        public CommandBar this[CommandBarName name]
        {
            get
            {
                CommandBar commandBar;
                // Returns null for a bar never added, where the dictionary indexer would throw.
                return _commandBars.TryGetValue(name, out commandBar) ? commandBar : null;
            }
        }

        public void Add(CommandBar commandBar)
        {
            // Keyed by the bar's own Name, so adding a second bar of the same kind replaces the
            // first without disposing it.
            _commandBars[commandBar.Name] = commandBar;
        }

        public void Dispose()
        {
            // Every bar is disposed, then the dictionary is cleared. A second Dispose call loops
            // over nothing.
            foreach (CommandBar commandBar in _commandBars.Values)
            {
                commandBar.Dispose();
            }

            _commandBars.Clear();
        }
    }

    /// <summary>
    /// An item of a command bar.
    /// </summary>
    public class CommandBarItem
    {
        public CommandBarItem(string name, string caption, object icon)
        {
            Name = name;
            Caption = caption;
            Icon = icon;
        }

        public event EventHandler<ItemEventArgs> Click;

        public string Name { get; set; }
        public string Caption { get; set; }
        public object Icon { get; set; }
        public object WindowsTag { get; set; }

        /// <summary>
        /// Raises <see cref="Click"/>; the WinForms item's click is handed on to it.
        /// </summary>
        public virtual void Clicked(object sender, EventArgs e)
        {
            if (Click != null)
            {
                // ItemEventArgs carries this item, so one handler can serve many items. The sender
                // passed in is forwarded unchanged.
                Click(sender, new ItemEventArgs(this));
            }
        }
    }

    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(CommandBarItem item)
        {
            Item = item;
        }

        public CommandBarItem Item { get; private set; }
    }

    /// <summary>
    /// The items of a command bar by name; adding and removing raise events that the console's builder turns
    /// into WinForms items.
    /// </summary>
    public class CommandBarItemCollection<TItem, TEventArgs> : IEnumerable<TItem>
        where TItem : CommandBarItem
        where TEventArgs : EventArgs
    {
        private readonly List<TItem> _items = new List<TItem>();
        /// <summary>
        /// Builds the event data for Add(item) and Remove. Each collection type in this file passes
        /// the constructor of its own event-args type.
        /// </summary>
        private readonly Func<TItem, TEventArgs> _createEventArgs;

        public CommandBarItemCollection(Func<TItem, TEventArgs> createEventArgs)
        {
            _createEventArgs = createEventArgs;
        }

        public event EventHandler<TEventArgs> ItemAdded;
        public event EventHandler<TEventArgs> ItemRemoved;

        public int Count
        {
            get { return _items.Count; }
        }

        public TItem this[string name]
        {
            // Linear search that returns null when nothing matches. With duplicate names, the
            // first item added wins.
            get { return _items.FirstOrDefault(i => i.Name == name); }
        }

        public bool ContainsKey(string name)
        {
            return this[name] != null;
        }

        /// <summary>
        /// The public Add uses default event data from the factory. MenuBarItemCollection offers a
        /// separate overload for positional data.
        /// </summary>
        public TItem Add(TItem item)
        {
            return Add(item, _createEventArgs(item));
        }

        protected virtual TItem Add(TItem item, TEventArgs args)
        {
            // There is no duplicate check: an item whose name already exists is still appended,
            // and the indexer keeps finding the older one. The item is in the list before
            // ItemAdded runs.
            _items.Add(item);
            if (ItemAdded != null)
            {
                ItemAdded(this, args);
            }

            return item;
        }

        public bool Remove(string name)
        {
            // Only the first item with that name is removed. Returns false, and raises nothing,
            // when none matches.
            TItem item = this[name];
            if (item == null)
            {
                return false;
            }

            _items.Remove(item);
            if (ItemRemoved != null)
            {
                // The event data is built fresh by the factory, so for menu items it carries the
                // defaults (Position Last, Order -1), not what was passed when the item was added.
                ItemRemoved(this, _createEventArgs(item));
            }

            return true;
        }

        public IEnumerator<TItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The event data of an added or removed item.
    /// </summary>
    public class CommandBarItemEventArgs<TItem> : EventArgs
    {
        public CommandBarItemEventArgs(TItem item)
        {
            Item = item;
        }

        public TItem Item { get; private set; }
    }

    /// <summary>
    /// A WinForms item that shows the state of a command bar item.
    /// </summary>
    public interface ICommandObserver
    {
        void UpdateCommandState(MenuBarItem item);
    }

    #region Menu Bar

    /// <summary>
    /// An item of the menu bar: a menu, a menu entry or a separator.
    /// </summary>
    public class MenuBarItem : CommandBarItem
    {
        private readonly MenuBarItemCollection _items;
        private ICommandObserver _commandObserver;
        private Keys _shortcutKeys;

        public MenuBarItem(string name, string caption, int metadataId, object icon, bool isSeparator)
            : base(name, caption, icon)
        {
            MetadataId = metadataId;
            IsSeparator = isSeparator;
            // Items added to this child collection get this item as their Parent.
            _items = new MenuBarItemCollection(this);
        }

        public int MetadataId { get; private set; }
        public bool IsSeparator { get; private set; }
        public MenuBarItem Parent { get; set; }

        public MenuBarItemCollection Items
        {
            get { return _items; }
        }

        public MenuBarItem this[string name]
        {
            get { return _items[name]; }
        }

        public Keys ShortcutKeys
        {
            get { return _shortcutKeys; }
            // Every assignment notifies the observer, even when the value has not changed.
            set
            {
                _shortcutKeys = value;
                NotifyCommandObserver();
            }
        }

        /// <summary>
        /// The WinForms item that shows this item's state.
        /// </summary>
        public ICommandObserver CommandObserver
        {
            get { return _commandObserver; }
            set
            {
                _commandObserver = value;
                // Assigning an observer pushes the current state at once, so one attached after
                // ShortcutKeys was set still shows the shortcut.
                NotifyCommandObserver();
            }
        }

        public MenuBarItem Add(string name, int metadataId)
        {
            return Add(name, metadataId, null);
        }

        public MenuBarItem Add(string name, int metadataId, object icon)
        {
            // The metadata overloads leave the caption null. The caption overloads below pass -1
            // as the metadata id.
            return _items.Add(new MenuBarItem(name, null, metadataId, icon, false));
        }

        public MenuBarItem Add(string name, string caption)
        {
            return Add(name, caption, null);
        }

        public MenuBarItem Add(string name, string caption, object icon)
        {
            return _items.Add(new MenuBarItem(name, caption, -1, icon, false));
        }

        public MenuBarItem AddSeparator(string name)
        {
            // A separator has no caption, metadata or icon. IsSeparator in the event data tells
            // the subscriber to draw it as one.
            return _items.Add(new MenuBarItem(name, null, -1, null, true));
        }

        private void NotifyCommandObserver()
        {
            if (_commandObserver != null)
            {
                _commandObserver.UpdateCommandState(this);
            }
        }
    }

    public class MenuBarItemEventArgs : CommandBarItemEventArgs<MenuBarItem>
    {
        public MenuBarItemEventArgs(MenuBarItem item)
            : base(item)
        {
            // Position is left at its default, Last, the first enum value. Order -1 is the same
            // value AddBefore passes when it gives no order.
            Order = -1;
            MetadataId = item.MetadataId;
        }

        public ItemPosition Position { get; set; }
        public string BeforeItemName { get; set; }
        public string AfterItemName { get; set; }
        public int Order { get; set; }
        public int MetadataId { get; set; }

        public bool IsSeparator
        {
            get { return Item.IsSeparator; }
        }
    }

    /// <summary>
    /// The items of a menu (or of the menu bar).
    /// </summary>
    public class MenuBarItemCollection : CommandBarItemCollection<MenuBarItem, MenuBarItemEventArgs>
    {
        private readonly MenuBarItem _owner;

        public MenuBarItemCollection(MenuBarItem owner)
            : base(item => new MenuBarItemEventArgs(item))
        {
            _owner = owner;
        }

        /// <summary>
        /// Adds the item first, last, or (<see cref="ItemPosition.Before"/>) after or before the named item or at
        /// the order.
        /// </summary>
        public MenuBarItem Add(MenuBarItem item, ItemPosition position, string beforeItemName, string afterItemName, int order)
        {
            MenuBarItemEventArgs args = new MenuBarItemEventArgs(item);
            args.Position = position;
            args.BeforeItemName = beforeItemName;
            args.AfterItemName = afterItemName;
            args.Order = order;
            return Add(item, args);
        }

        protected override MenuBarItem Add(MenuBarItem item, MenuBarItemEventArgs args)
        {
            // Parent is set before base.Add raises ItemAdded, so subscribers can find the
            // enclosing menu. In the main menu bar the owner is null, so top-level menus get a
            // null Parent.
            item.Parent = _owner;
            return base.Add(item, args);
        }
    }

    /// <summary>
    /// The main menu of a console.
    /// </summary>
    public class MainMenuBar : CommandBar
    {
        private readonly MenuBarItemCollection _items = new MenuBarItemCollection(null);

        public MainMenuBar()
            : base(CommandBarName.MenuBar)
        {
        }

        public MenuBarItemCollection Items
        {
            get { return _items; }
        }

        public MenuBarItem Add(string name, int metadataId)
        {
            return _items.Add(new MenuBarItem(name, null, metadataId, null, false));
        }

        public MenuBarItem AddBefore(string name, int metadataId, string beforeItemName)
        {
            // The new menu goes before beforeItemName, with no after-name and Order -1. If no item
            // has that name, placement is left to the subscriber.
            return _items.Add(new MenuBarItem(name, null, metadataId, null, false), ItemPosition.Before, beforeItemName, null, -1);
        }
    }

    #endregion

    #region Tool Bar

    /// <summary>
    /// A tool bar of a console: its control is a ToolStrip.
    /// </summary>
    public class ToolBarItem : CommandBarItem
    {
        public ToolBarItem(string name, Control control)
            : base(name, null, null)
        {
            // The item has no caption or icon. What the bar shows is the control it holds.
            Control = control;
        }

        public Control Control { get; private set; }
    }

    public class ToolBarItemEventArgs : CommandBarItemEventArgs<ToolBarItem>
    {
        public ToolBarItemEventArgs(ToolBarItem item)
            : base(item)
        {
        }
    }

    public class ToolBarItemCollection : CommandBarItemCollection<ToolBarItem, ToolBarItemEventArgs>
    {
        public ToolBarItemCollection()
            : base(item => new ToolBarItemEventArgs(item))
        {
        }
    }

    public class MainToolBar : CommandBar
    {
        private readonly ToolBarItemCollection _items = new ToolBarItemCollection();

        public MainToolBar()
            : base(CommandBarName.ToolBar)
        {
        }

        /// <summary>
        /// Set from outside this class; nothing here fills it.
        /// </summary>
        public ToolStripContainer ToolStripContainer { get; set; }

        public ToolBarItemCollection Items
        {
            get { return _items; }
        }
    }

    #endregion

    #region Navigation Bar

    /// <summary>
    /// A group of the navigation bar: a module's entry with its explorer.
    /// </summary>
    public class NavigationBarItem : CommandBarItem
    {
        private Control _containerControl;

        public NavigationBarItem(string name, string caption, object icon)
            : base(name, caption, icon)
        {
            // This stays -1 unless something sets it. ApplicationModule.CreateNavigationBarItem
            // fills MenuCaption with the module caption exactly when the id is -1, and leaves it
            // null otherwise.
            MenuMetadataId = -1;
        }

        public string MenuCaption { get; set; }
        public int MenuMetadataId { get; set; }
        public CommandBarCollection CommandBars { get; set; }
        public IExplorer Explorer { get; set; }
        /// <summary>
        /// Set by MainNavigationBar.Add and cleared by its Dispose.
        /// </summary>
        internal MainNavigationBar Owner { get; set; }

        /// <summary>
        /// The control shown in the item's group; setting it once the item is in a bar raises the bar's
        /// ContainerControlAdded.
        /// </summary>
        public Control ContainerControl
        {
            get { return _containerControl; }
            set
            {
                // The event is raised only once the item has an Owner, and also when the new value
                // is null. CreateNavigationBarItem assigns ContainerControl before the item joins
                // a bar, so that first assignment raises nothing.
                _containerControl = value;
                if (Owner != null)
                {
                    Owner.OnContainerControlAdded(this);
                }
            }
        }

        /// <summary>
        /// Activates the item's explorer, then raises Click.
        /// </summary>
        public override void Clicked(object sender, EventArgs e)
        {
            if (Explorer != null)
            {
                // The explorer is activated before any Click handler runs.
                Explorer.Activate();
            }

            base.Clicked(sender, e);
        }
    }

    public class NavigationBarItemEventArgs : CommandBarItemEventArgs<NavigationBarItem>
    {
        public NavigationBarItemEventArgs(NavigationBarItem item)
            : base(item)
        {
        }
    }

    public class NavigationBarItemCollection : CommandBarItemCollection<NavigationBarItem, NavigationBarItemEventArgs>
    {
        public NavigationBarItemCollection()
            : base(item => new NavigationBarItemEventArgs(item))
        {
        }
    }

    /// <summary>
    /// The navigation bar of a console: one item per module.
    /// </summary>
    public class MainNavigationBar : CommandBar
    {
        private readonly NavigationBarItemCollection _items = new NavigationBarItemCollection();

        public MainNavigationBar()
            : base(CommandBarName.NavigationBar)
        {
        }

        public event EventHandler<NavigationBarItemEventArgs> ContainerControlAdded;

        public NavigationBarItemCollection Items
        {
            get { return _items; }
        }

        public NavigationBarItem this[string name]
        {
            get { return _items[name]; }
        }

        public void Add(NavigationBarItem item)
        {
            // Owner is set before ItemAdded is raised, so a ContainerControl assigned from that
            // handler already reports to this bar. Adding through Items.Add instead leaves Owner
            // null, and that item never raises ContainerControlAdded.
            item.Owner = this;
            _items.Add(item);
        }

        internal void OnContainerControlAdded(NavigationBarItem item)
        {
            if (ContainerControlAdded != null)
            {
                ContainerControlAdded(this, new NavigationBarItemEventArgs(item));
            }
        }

        public override void Dispose()
        {
            // Items are unlinked so that later ContainerControl changes no longer reach this bar.
            // They are neither removed nor disposed.
            foreach (NavigationBarItem item in _items)
            {
                item.Owner = null;
            }

            base.Dispose();
        }
    }

    #endregion

    #region Status Bar

    public class StatusBarItem : CommandBarItem
    {
        public StatusBarItem(string name, string caption, string message)
            : base(name, caption, null)
        {
            Message = message;
        }

        public string Message { get; set; }
    }

    public class StatusBarItemEventArgs : CommandBarItemEventArgs<StatusBarItem>
    {
        public StatusBarItemEventArgs(StatusBarItem item)
            : base(item)
        {
        }
    }

    public class StatusMessageEventArgs : EventArgs
    {
        public StatusMessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    public class StatusBarItemCollection : CommandBarItemCollection<StatusBarItem, StatusBarItemEventArgs>
    {
        public StatusBarItemCollection()
            : base(item => new StatusBarItemEventArgs(item))
        {
        }
    }

    /// <summary>
    /// The status bar of a console.
    /// </summary>
    public class MainStatusBar : CommandBar
    {
        private readonly StatusBarItemCollection _items = new StatusBarItemCollection();

        public MainStatusBar()
            : base(CommandBarName.StatusBar)
        {
        }

        public event EventHandler<StatusMessageEventArgs> StatusMessageSet;

        public StatusBarItemCollection Items
        {
            get { return _items; }
        }

        public StatusBarItem Add(string name, string caption, string message)
        {
            // There is no name check, so a duplicate name appends another item.
            return _items.Add(new StatusBarItem(name, caption, message));
        }

        /// <summary>
        /// Shows the message in this console's status bar.
        /// </summary>
        public void SetStatusMessage(string message)
        {
            // The bar keeps no message. With no subscriber, the message is dropped.
            if (StatusMessageSet != null)
            {
                StatusMessageSet(this, new StatusMessageEventArgs(message));
            }
        }
    }

    #endregion
}
