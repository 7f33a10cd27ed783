/*
 * Commands that open the add-in's windows when executed. Each one builds an AdministrationWindow,
 * or its AdministrationConsole subclass, from a title metadata id and shows it. On the modal
 * paths, ShowDialog blocks until the window closes, and a using block then disposes it. The
 * modeless path leaves the window to WinForms. The name each command passes to the base
 * constructor is the key under which AdministrationModule's command collection stores it.
 */
using System;
using System.Windows.Forms;
using BrariVan.Application.Framework.AOM;

namespace BrariVan.Application.TechnicianClient.AddIn.Administration
{
    /// <summary>
    /// Shows the administration console on the panel named by <see cref="PanelToOpenName"/>.
    /// </summary>
    public class DisplayAdministrationConsole : ApplicationCommand
    {
        public DisplayAdministrationConsole()
            : base("DisplayAdministrationConsole")
        {
        }

        /// <summary>
        /// Set this before Execute. Any value other than StaffBaseDataConfigurationPanel.PanelName,
        /// null included, gives a console that only shows a label with that text.
        /// </summary>
        public string PanelToOpenName { get; set; }

        public override void Execute(object parameter)
        {
            // The parameter is ignored here. The console is disposed once the modal dialog
            // returns.
            using (AdministrationConsole console = new AdministrationConsole(PanelToOpenName))
            {
                console.ShowDialog();
            }
        }
    }

    /// <summary>
    /// Shows the configuration wizard; <see cref="Shown"/> is raised when its window shows.
    /// </summary>
    public class DisplayConfigurationWizardCommand : ApplicationCommand
    {
        private const int TitleMetadataId = 9006;

        public DisplayConfigurationWizardCommand()
            : base("DisplayConfigurationWizard")
        {
        }

        public event EventHandler Shown;

        public override void Execute(object parameter)
        {
            using (AdministrationWindow wizard = new AdministrationWindow(TitleMetadataId))
            {
                // The handler reads Shown at the moment the window shows, so subscribers added
                // before then are called. They receive this command as sender, not the window.
                wizard.Shown += (sender, e) =>
                {
                    if (Shown != null)
                    {
                        Shown(this, e);
                    }
                };
                // This blocks until the wizard closes. The lambda's subscription goes away with
                // the disposed window.
                wizard.ShowDialog();
            }
        }
    }

    /// <summary>
    /// Shows a plain window of the add-in: modal, or owned by the window passed to <see cref="Execute"/>.
    /// </summary>
    public class DisplayWindowCommand : ApplicationCommand
    {
        private readonly int _titleMetadataId;
        private readonly bool _isModal;

        public DisplayWindowCommand(string name, int titleMetadataId, bool isModal)
            : base(name)
        {
            _titleMetadataId = titleMetadataId;
            _isModal = isModal;
        }

        public override void Execute(object parameter)
        {
            // When the parameter is not an IWin32Window, the cast gives null and the window is
            // shown without an owner.
            AdministrationWindow window = new AdministrationWindow(_titleMetadataId);
            if (_isModal)
            {
                using (window)
                {
                    window.ShowDialog(parameter as IWin32Window);
                }
            }
            else
            {
                // No using here: WinForms disposes a modeless form when it is closed.
                window.Show(parameter as IWin32Window);
            }
        }
    }
}
