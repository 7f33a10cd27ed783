using System;
using System.IO;
using BrariVan.Application.Framework.AOM;

namespace BrariVan.Deployment.ClickOnce
{
    /// <summary>
    /// Looks for a newer prerequisites file where ClickOnce updates are published.
    /// </summary>
    public static class ClickOncePrerequisiteUpdater
    {
        public const string PrerequisitesFileName = "Prerequisites.txt";

        /// <summary>
        /// True when the program was deployed by ClickOnce and the update location holds prerequisites that differ
        /// from the installed ones: they are taken and the program restarts.
        /// </summary>
        public static bool CheckForUpdates()
        {
            if (AppDomain.CurrentDomain.ActivationContext == null || String.IsNullOrEmpty(TDE.ClickOnceUpdateLocation))
            {
                return false;
            }

            string published = Path.Combine(TDE.ClickOnceUpdateLocation, PrerequisitesFileName);
            string installed = Path.Combine(System.Windows.Forms.Application.StartupPath, PrerequisitesFileName);
            if (!File.Exists(published) || (File.Exists(installed) && File.ReadAllText(installed) == File.ReadAllText(published)))
            {
                return false;
            }

            File.Copy(published, installed, true);
            TDE.Restart();
            return true;
        }
    }
}
