using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using BrariVan.Core.Metadata;

namespace BrariVan.Core.Localization
{
    /// <summary>
    /// Labels keyed by metadata id.
    /// </summary>
    public interface ILocalizer
    {
        /// <summary>
        /// The label, or a text containing "Undefined" when there is none.
        /// </summary>
        string GetLabelLocalized(int id);

        /// <summary>
        /// The label, or the default text when there is none.
        /// </summary>
        string GetLabelLocalized(int id, string defaultText);

        string this[int id] { get; }
    }

    /// <summary>
    /// Gives the localizer of the labels: the client's cached copy, fetched from the metadata service when missing.
    /// </summary>
    public static class Localization
    {
        private static readonly object _lock = new object();
        private static Localizer _defaultLocalizer;

        public static ILocalizer GetDefaultLocalizer()
        {
            lock (_lock)
            {
                string cachePath = MetadataConstants.MetadataCacheFilePath;
                if (_defaultLocalizer == null || !File.Exists(cachePath))
                {
                    if (!File.Exists(cachePath))
                    {
                        using (MetadataService metadataService = MetadataServiceFactory.GetInstance())
                        {
                            File.WriteAllText(cachePath, metadataService.GetLabels(MetadataConstants.DefaultCulture));
                        }
                    }

                    _defaultLocalizer = new Localizer(XDocument.Load(cachePath));
                }

                return _defaultLocalizer;
            }
        }

        private class Localizer : ILocalizer
        {
            private readonly Dictionary<int, string> _labels = new Dictionary<int, string>();

            public Localizer(XDocument document)
            {
                foreach (XElement label in document.Root.Elements("label"))
                {
                    _labels[(int)label.Attribute("id")] = label.Value;
                }
            }

            public string this[int id]
            {
                get { return GetLabelLocalized(id); }
            }

            public string GetLabelLocalized(int id)
            {
                return GetLabelLocalized(id, "Undefined label " + id);
            }

            public string GetLabelLocalized(int id, string defaultText)
            {
                string text;
                return _labels.TryGetValue(id, out text) ? text : defaultText;
            }
        }
    }
}
