/*
 * Provides menu, status and tool strips, plus a menu item, that each hold a MetadataCollection of
 * label ids for their parts. On the menu strip and the menu item, SetMetadataId goes through
 * ToolStripMetadata.SetMetadataId. That helper records a leaf for the item and sets the item's
 * text from the default localizer. The menu item also copies its shortcut keys from a MenuBarItem
 * through UpdateCommandState.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BrariVan.Application.Framework.AOM;
using BrariVan.Application.Framework.WinForms.Metadata;
using BrariVan.Core.Localization;

namespace BrariVan.Application.Framework.WinForms
{
    internal static class ToolStripMetadata
    {
        /// <summary>
        /// Records the item's label id and gives the item its label.
        /// </summary>
        public static void SetMetadataId(MetadataCollection metadataIds, ToolStripItem item, int metadataId)
        {
            // The earlier entry for this item is dropped before the new leaf is added. The new
            // leaf already has ThisComponent set, so MetadataHelper.Consolidate skips it and does
            // not look the item up by name.
            metadataIds.RemoveAt(item);
            metadataIds.Add(new MetadataLeaf { ComponentName = item.Name, Id = metadataId, ThisComponent = item });
            // The text is replaced at once with the localized label for the id.
            item.Text = Localization.GetDefaultLocalizer().GetLabelLocalized(metadataId);
        }
    }

    public class BrariVanMenuStrip : MenuStrip, IMetadataHost
    {
        private readonly MetadataCollection _metadataIds = new MetadataCollection();

        /// <summary>
        /// Keeps the collection out of the designer's property grid.
        /// </summary>
        [Browsable(false)]
        public MetadataCollection MetadataIds
        {
            get { return _metadataIds; }
        }

        public void SetMetadataId(ToolStripItem item, int metadataId)
        {
            ToolStripMetadata.SetMetadataId(_metadataIds, item, metadataId);
        }
    }

    public class BrariVanStatusStrip : StatusStrip, IMetadataHost
    {
        private readonly MetadataCollection _metadataIds = new MetadataCollection();

        [Browsable(false)]
        public MetadataCollection MetadataIds
        {
            get { return _metadataIds; }
        }
    }

    public class BrariVanToolStrip : ToolStrip, IMetadataHost
    {
        private readonly MetadataCollection _metadataIds = new MetadataCollection();

        [Browsable(false)]
        public MetadataCollection MetadataIds
        {
            get { return _metadataIds; }
        }
    }

    /// <summary>
    /// A menu item that shows the state of its menu bar item.
    /// </summary>
    public class BrariVanToolStripMenuItem : ToolStripMenuItem, IMetadataHost, ICommandObserver
    {
        private readonly MetadataCollection _metadataIds = new MetadataCollection();

        public MetadataCollection MetadataIds
        {
            get { return _metadataIds; }
        }

        public void SetMetadataId(ToolStripItem item, int metadataId)
        {
            ToolStripMetadata.SetMetadataId(_metadataIds, item, metadataId);
        }

        /// <summary>
        /// Only the shortcut keys are taken from the menu bar item.
        /// </summary>
        public void UpdateCommandState(MenuBarItem item)
        {
            ShortcutKeys = item.ShortcutKeys;
        }
    }

    public class BrariVanToolStripStatusLabel : ToolStripStatusLabel
    {
    }
}
