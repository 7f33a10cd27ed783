using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BrariVan.Application.Framework.AOM
{
    /// <summary>
    /// An add-in: a set of modules that the configuration lists.
    /// </summary>
    public abstract class ApplicationAddIn
    {
        private readonly Dictionary<string, ApplicationModule> _modules = new Dictionary<string, ApplicationModule>();

        public virtual string Name
        {
            get { return GetType().FullName; }
        }

        public Dictionary<string, ApplicationModule> Modules
        {
            get { return _modules; }
        }

        protected void AddModule(ApplicationModule module)
        {
            _modules[module.Name] = module;
        }

        /// <summary>
        /// Adds the add-in's items to the command bars of a new console.
        /// </summary>
        public virtual void AddCommonMenuItems(CommandBarCollection commandBars)
        {
        }
    }

    /// <summary>
    /// A module: a group of the navigation bar with its own explorer in each console.
    /// </summary>
    public abstract class ApplicationModule
    {
        private readonly CommandCollection _commands = new CommandCollection();
        private readonly MenuItemsCommands _menuItemsCommands = new MenuItemsCommands();

        public string Name
        {
            get { return GetType().FullName; }
        }

        public abstract string Caption { get; }

        public virtual bool IsVisible
        {
            get { return true; }
        }

        public virtual int DisplayOrder
        {
            get { return 0; }
        }

        public virtual Icon Icon
        {
            get { return null; }
        }

        public virtual int MenuMetadataId
        {
            get { return -1; }
        }

        public CommandCollection Commands
        {
            get { return _commands; }
        }

        public MenuItemsCommands MenuItemsCommands
        {
            get { return _menuItemsCommands; }
        }

        public virtual void AddCommonMenuItems(CommandBarCollection commandBars)
        {
        }

        /// <summary>
        /// A new navigation bar item with its own explorer; its Go menu entry shows the label of
        /// <see cref="MenuMetadataId"/>, else the caption.
        /// </summary>
        public virtual NavigationBarItem CreateNavigationBarItem()
        {
            NavigationBarItem item = new NavigationBarItem(Name, Caption, Icon);
            item.MenuMetadataId = MenuMetadataId;
            item.MenuCaption = MenuMetadataId == -1 ? Caption : null;
            item.ContainerControl = CreateContainerControl();
            item.Explorer = new ModuleExplorer(this, item);
            TDE.Explorers.Add(item.Explorer);
            return item;
        }

        /// <summary>
        /// The control that the module's explorer shows in the explorer panel.
        /// </summary>
        protected internal abstract Control CreateBrowseControl();

        /// <summary>
        /// The control of the module's group in the navigation bar, or null.
        /// </summary>
        protected virtual Control CreateContainerControl()
        {
            return null;
        }
    }

    /// <summary>
    /// A command of a module.
    /// </summary>
    public abstract class ApplicationCommand
    {
        protected ApplicationCommand(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public virtual void ValidateCommandState()
        {
        }

        public abstract void Execute(object parameter);
    }

    public class CommandCollection : Dictionary<string, ApplicationCommand>
    {
        public void Add(ApplicationCommand command)
        {
            this[command.Name] = command;
        }
    }

    /// <summary>
    /// The commands behind a module's menu items.
    /// </summary>
    public class MenuItemsCommands : List<ApplicationCommand>
    {
        public void ValidateCommandsState()
        {
            foreach (ApplicationCommand command in this)
            {
                command.ValidateCommandState();
            }
        }
    }
}
