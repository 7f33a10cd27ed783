using System.IO;
using BrariVan.Core.Configuration;
using BrariVan.Core.ServiceManagement;

namespace BrariVan.Core.Metadata
{
    /// <summary>
    /// The metadata service of the BrariVan! Services: serves the labels.
    /// </summary>
    public abstract class MetadataService : Service
    {
        /// <summary>
        /// The labels of that culture, as the XML text of a labels file.
        /// </summary>
        public abstract string GetLabels(string culture);
    }

    public static class MetadataServiceFactory
    {
        public static MetadataService GetInstance()
        {
            return ServiceLocator.GetService<MetadataService>(ServicesNames.Metadata);
        }
    }

    public static class MetadataConstants
    {
        public const string DefaultCulture = "en-US";

        /// <summary>
        /// The client's cached copy of the labels, under the client data cache folder.
        /// </summary>
        public static string MetadataCacheFilePath
        {
            get { return Path.Combine(ProductDeploymentValues.Instance.ClientDataCacheDirectory.FullName, "Metadata." + DefaultCulture + ".xml"); }
        }
    }
}
