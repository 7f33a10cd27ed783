using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BrariVan.Core.Localization;

namespace BrariVan.Application.Framework.WinForms.Metadata
{
    /// <summary>
    /// A component that holds the metadata ids of its parts.
    /// </summary>
    public interface IMetadataHost
    {
        MetadataCollection MetadataIds { get; }
    }

    /// <summary>
    /// Metadata ids of components: leaves (a label id for a component's text or caption) and containers
    /// (components whose parts have ids of their own).
    /// </summary>
    public class MetadataCollection : List<MetadataItem>
    {
        /// <summary>
        /// Removes the entries of that component.
        /// </summary>
        public void RemoveAt(object component)
        {
            RemoveAll(item => item.ThisComponent == component);
        }

        /// <summary>
        /// Gives each leaf's component (Id != -1) its label, recursively through containers and hosts.
        /// </summary>
        public void Apply(ILocalizer localizer)
        {
            foreach (MetadataItem item in this.ToList())
            {
                MetadataLeaf leaf = item as MetadataLeaf;
                if (leaf != null && leaf.Id != -1 && leaf.ThisComponent != null)
                {
                    SetText(leaf.ThisComponent, localizer.GetLabelLocalized(leaf.Id));
                }

                MetadataContainer container = item as MetadataContainer;
                IMetadataHost host = item.ThisComponent as IMetadataHost;
                if (container != null && container.MetadataIds.Count > 0)
                {
                    container.MetadataIds.Apply(localizer);
                }
                else if (host != null && host.MetadataIds != this)
                {
                    host.MetadataIds.Apply(localizer);
                }
            }
        }

        /// <summary>
        /// Sets a component's caption (where it has one) or its text.
        /// </summary>
        public static void SetText(object component, string text)
        {
            var captioned = component as ICaptionedControl;
            var toolStripItem = component as ToolStripItem;
            var control = component as Control;
            if (captioned != null)
            {
                captioned.Caption = text;
            }
            else if (toolStripItem != null)
            {
                toolStripItem.Text = text;
            }
            else if (control != null)
            {
                control.Text = text;
            }
        }
    }

    /// <summary>
    /// A control whose metadata label is its caption.
    /// </summary>
    public interface ICaptionedControl
    {
        string Caption { get; set; }
    }

    /// <summary>
    /// An entry of a <see cref="MetadataCollection"/>.
    /// </summary>
    public abstract class MetadataItem
    {
        public string ComponentName { get; set; }
        public object ThisComponent { get; set; }
    }
}
