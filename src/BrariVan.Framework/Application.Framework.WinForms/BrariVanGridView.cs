using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace BrariVan.Application.Framework.WinForms
{
    /// <summary>
    /// A grid of the BrariVan! windows.
    /// </summary>
    public class BrariVanGridView : DataGridView
    {
        private static XmlSerializer _layoutSerializer;

        /// <summary>
        /// Prepares the serializer of the layouts (it is slow to create, so the background loader does it).
        /// </summary>
        public static void InitLayoutSerializationEngine()
        {
            if (_layoutSerializer == null)
            {
                _layoutSerializer = new XmlSerializer(typeof(List<ColumnLayout>));
            }
        }

        public class ColumnLayout
        {
            public string Name { get; set; }
            public int Width { get; set; }
            public int DisplayIndex { get; set; }
            public bool Visible { get; set; }
        }
    }
}
