using System;
using System.Configuration;
using System.Diagnostics;
using BrariVan.Application.Framework.AOM;
using BrariVan.Core.Localization;
using BrariVan.Framework.ErrorHandling;

namespace BrariVan.Application.TechnicianClient.AddIn.Administration
{
    /// <summary>
    /// The Administration add-in: the administration commands and the Experience module.
    /// </summary>
    public class AdministrationAddIn : ApplicationAddIn
    {
        private static AdministrationAddIn _instance;
        private readonly AdministrationModule _administrationModule = new AdministrationModule();

        public AdministrationAddIn()
        {
            AddModule(_administrationModule);
            AddModule(new ExperienceModule());
            _instance = this;
        }

        /// <summary>
        /// The loaded add-in (the add-ins are loaded first when they are not yet).
        /// </summary>
        public static AdministrationAddIn Instance
        {
            get
            {
                TDE.LoadAddIns();
                return _instance;
            }
        }

        public AdministrationModule AdministrationModule
        {
            get { return _administrationModule; }
        }

        public ILocalizer Localizer
        {
            get { return Localization.GetDefaultLocalizer(); }
        }

        public void ShowApplicationHelpWindow()
        {
            HelpConfiguration.ShowWebPageInInternetExplorer(HelpConfiguration.HelpUrl);
        }
    }

    /// <summary>
    /// Where the help is and how it is shown.
    /// </summary>
    public static class HelpConfiguration
    {
        public static string HelpUrl
        {
            get { return ConfigurationManager.AppSettings["HelpUrl"]; }
        }

        /// <summary>
        /// Opens the page in the machine's web browser.
        /// </summary>
        public static void ShowWebPageInInternetExplorer(string url)
        {
            Process.Start(url);
        }
    }

    public sealed class AdministrationModuleErrorCode : ErrorCode
    {
        private AdministrationModuleErrorCode(string code) : base(code)
        {
        }

        [DefaultErrorMessage("The About box could not be shown.")]
        public static readonly AdministrationModuleErrorCode ShowAboutBox = new AdministrationModuleErrorCode("Administration.001");
    }
}
