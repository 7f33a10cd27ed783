using System.Windows.Forms;
using BrariVan.Application.Framework.WinForms.Metadata;

namespace BrariVan.Application.Framework.WinForms
{
    /// <summary>
    /// The label id of one component.
    /// </summary>
    public class MetadataLeaf : MetadataItem
    {
        public MetadataLeaf()
        {
            Id = -1;
        }

        public int Id { get; set; }
    }

    /// <summary>
    /// A component whose parts have label ids of their own.
    /// </summary>
    public class MetadataContainer : MetadataItem
    {
        private readonly MetadataCollection _metadataIds = new MetadataCollection();

        public MetadataCollection MetadataIds
        {
            get { return _metadataIds; }
        }
    }

    internal static class MetadataHelper
    {
        /// <summary>
        /// Joins the leaves that name a child control by its name to that control.
        /// </summary>
        public static void Consolidate(Control parent, MetadataCollection metadataIds)
        {
            foreach (MetadataItem item in metadataIds)
            {
                if (item.ThisComponent == null)
                {
                    Control[] found = parent.Controls.Find(item.ComponentName, true);
                    if (found.Length > 0)
                    {
                        item.ThisComponent = found[0];
                    }
                }
            }
        }
    }
}
