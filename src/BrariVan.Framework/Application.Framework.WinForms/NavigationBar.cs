/*
 * Persists the navigation pane's maximum number of visible groups in the current user's
 * preferences. The value is stored under a key made of SettingsKey, then UserSettingsKey, then a
 * fixed suffix. LoadComponentSettings applies a stored value only when SaveSettings is on and the
 * value parses as an integer. SaveComponentSettings writes the current value back, and Dispose
 * calls it. MakeNavigationPaneGroupVisible raises that same limit so that a chosen group's button
 * falls inside it. Saving only updates the in-memory preferences; the file is written when
 * BrariVanSettingsProvider.PersistSettings runs.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using DevExpress.XtraNavBar;

namespace BrariVan.Application.Framework.WinForms
{
    /// <summary>
    /// The navigation bar of the console window; it keeps its settings in the user's settings.
    /// </summary>
    public class BrariVanNavigationBar : NavBarControl, IPersistComponentSettings
    {
        private const string MaxVisibleGroupsSetting = ".NavigationPaneMaxVisibleGroups";

        public BrariVanNavigationBar()
        {
            // With both keys empty, the preference key is the suffix alone, so every bar left
            // unkeyed shares one stored value.
            SettingsKey = String.Empty;
            UserSettingsKey = String.Empty;
        }

        public bool SaveSettings { get; set; }
        public string SettingsKey { get; set; }
        public string UserSettingsKey { get; set; }

        /// <summary>
        /// Shows the named group's button; with <paramref name="activate"/> also makes it the active group.
        /// </summary>
        public void MakeNavigationPaneGroupVisible(string groupName, bool activate = false)
        {
            NavBarGroup group = Groups[groupName];
            if (group == null)
            {
                return;
            }

            int index = 0;
            // Finds the group's position in the collection. The loop ends because the lookup by
            // name above returned a group that belongs to this same collection.
            while (Groups[index] != group)
            {
                index++;
            }

            // A negative limit is left as it is. Example: with the group at index 4 and a limit of
            // 3, the limit becomes 5, so the first five groups, this one included, get buttons.
            if (NavigationPaneMaxVisibleGroups >= 0 && index >= NavigationPaneMaxVisibleGroups)
            {
                NavigationPaneMaxVisibleGroups = index + 1;
            }

            if (activate)
            {
                // Activating the group is done by expanding it.
                group.Expanded = true;
            }
        }

        /// <summary>
        /// The bounds of the group's button in its navigation bar.
        /// </summary>
        public static Rectangle GetGroupRect(NavBarGroup group)
        {
            return group == null || group.NavBar == null ? Rectangle.Empty : group.NavBar.GetGroupBounds(group);
        }

        public void LoadComponentSettings()
        {
            // The indexer returns null for a missing key, and TryParse then fails, so an unsaved
            // bar keeps its current limit.
            string value = BrariVanSettingsProvider.CurrentUserPreferences[SettingsKey + UserSettingsKey + MaxVisibleGroupsSetting];
            int maxVisibleGroups;
            if (SaveSettings && Int32.TryParse(value, out maxVisibleGroups))
            {
                NavigationPaneMaxVisibleGroups = maxVisibleGroups;
            }
        }

        public void SaveComponentSettings()
        {
            if (SaveSettings)
            {
                BrariVanSettingsProvider.CurrentUserPreferences[SettingsKey + UserSettingsKey + MaxVisibleGroupsSetting] = NavigationPaneMaxVisibleGroups.ToString();
            }
        }

        public void ResetComponentSettings()
        {
            // The reset is stored only when SaveSettings is on, because SaveComponentSettings
            // checks that flag.
            NavigationPaneMaxVisibleGroups = -1;
            SaveComponentSettings();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Saves only on explicit disposal, not on the finalizer path.
                SaveComponentSettings();
            }

            base.Dispose(disposing);
        }
    }

    public class BrariVanNavBarGroup : NavBarGroup
    {
    }

    /// <summary>
    /// The navigation bar texts of BrariVan!.
    /// </summary>
    public class BrariVanNavBarLocalizer : NavBarLocalizer
    {
    }
}
