/*
 * Defines how consoles, explorers and editors plug into the environment, and provides the module
 * explorer and the editor list. A ModuleExplorer ties a module to its navigation bar item. The
 * module supplies the browse control, which is created on first use. The item supplies the command
 * bars and, through them, the parent form. Activating or disposing an explorer goes through the
 * static TDE.ActiveExplorer, so the active explorer is state shared by all explorers.
 * EditorCollection keeps the open editors in the order they were added and tells subscribers of
 * each add and remove.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BrariVan.Application.Framework.AOM
{
    /// <summary>
    /// A console of the program.
    /// </summary>
    public interface IApplicationConsole
    {
        string Identifier { get; }
        Form ConsoleWindowForm { get; }
        CommandBarCollection CommandBars { get; }
        IExplorer ActiveExplorer { get; set; }
        void Show();
    }

    /// <summary>
    /// The window of a console.
    /// </summary>
    public interface IConsoleWindow
    {
    }

    /// <summary>
    /// What a module shows in a console's explorer panel.
    /// </summary>
    public interface IExplorer : IDisposable
    {
        ApplicationModule Module { get; }
        Control BrowseControl { get; }
        CommandBarCollection CommandBars { get; }
        Form ParentForm { get; }
        void Activate();
    }

    /// <summary>
    /// The explorer of a module's navigation bar item.
    /// </summary>
    public class ModuleExplorer : IExplorer
    {
        private readonly ApplicationModule _module;
        private readonly NavigationBarItem _item;
        /// <summary>
        /// Null until BrowseControl is first read, and null again after Dispose.
        /// </summary>
        private Control _browseControl;

        public ModuleExplorer(ApplicationModule module, NavigationBarItem item)
        {
            _module = module;
            _item = item;
        }

        public ApplicationModule Module
        {
            get { return _module; }
        }

        public Control BrowseControl
        {
            get
            {
                // The module is asked for the control only on the first read, and every later read
                // returns that same control. After Dispose, the next read asks the module for a
                // new one.
                if (_browseControl == null)
                {
                    _browseControl = _module.CreateBrowseControl();
                }

                return _browseControl;
            }
        }

        public CommandBarCollection CommandBars
        {
            get { return _item.CommandBars; }
        }

        public Form ParentForm
        {
            // Returns null when the item has no command bars, rather than throwing.
            get { return CommandBars == null ? null : CommandBars.ParentForm; }
        }

        /// <summary>
        /// Makes this the active explorer of the environment.
        /// </summary>
        public void Activate()
        {
            // Goes through the TDE setter, which raises ActiveExplorerChanged only when a
            // different explorer becomes active.
            TDE.ActiveExplorer = this;
        }

        public void Dispose()
        {
            // Clears the shared active explorer only when it is this one, so disposing an inactive
            // explorer leaves the current choice alone. Setting null raises no
            // ActiveExplorerChanged.
            if (TDE.ActiveExplorer == this)
            {
                TDE.ActiveExplorer = null;
            }

            if (_browseControl != null)
            {
                // The explorer disposes the browse control it created. The field is reset so a
                // disposed control is never handed out again.
                _browseControl.Dispose();
                _browseControl = null;
            }
        }
    }

    public class ExplorerCollection : List<IExplorer>
    {
    }

    public class ExplorerEventArgs : EventArgs
    {
        public ExplorerEventArgs(IExplorer explorer)
        {
            Explorer = explorer;
        }

        public IExplorer Explorer { get; private set; }
    }

    /// <summary>
    /// An editor window.
    /// </summary>
    public interface IEditor
    {
        string WindowIdentifier { get; }
        string WindowCaption { get; }
        event EventHandler<CaptionChangeEventArgs> CaptionChanged;
        void Activate();
    }

    /// <summary>
    /// The open editors.
    /// </summary>
    public class EditorCollection : IEnumerable<IEditor>
    {
        private readonly List<IEditor> _editors = new List<IEditor>();

        public event EventHandler<EditorEventArgs> EditorAdded;
        public event EventHandler<EditorEventArgs> EditorRemoved;

        public void Add(IEditor editor)
        {
            // List.Add keeps duplicates, so adding the same editor twice lists it twice and raises
            // EditorAdded twice.
            _editors.Add(editor);
            if (EditorAdded != null)
            {
                EditorAdded(this, new EditorEventArgs(editor));
            }
        }

        public void Remove(IEditor editor)
        {
            // Removes only the first match. EditorRemoved fires only when something was actually
            // removed, so an unknown editor is ignored silently.
            if (_editors.Remove(editor) && EditorRemoved != null)
            {
                EditorRemoved(this, new EditorEventArgs(editor));
            }
        }

        public IEnumerator<IEditor> GetEnumerator()
        {
            // Enumerates the live list, so adding or removing an editor during a foreach makes the
            // list's enumerator throw.
            return _editors.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class EditorEventArgs : EventArgs
    {
        public EditorEventArgs(IEditor editor)
        {
            Editor = editor;
        }

        public IEditor Editor { get; private set; }
    }

    public class CaptionChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the current identifier as well as the new one, so a listener that tracks windows
        /// by identifier can still find the window under its old identifier.
        /// </summary>
        public CaptionChangeEventArgs(string currentWindowIdentifier, string newWindowIdentifier, string newCaption)
        {
            CurrentWindowIdentifier = currentWindowIdentifier;
            NewWindowIdentifier = newWindowIdentifier;
            NewCaption = newCaption;
        }

        public string CurrentWindowIdentifier { get; private set; }
        public string NewWindowIdentifier { get; private set; }
        public string NewCaption { get; private set; }
    }
}
