// Stand-in for the BrariVan! Services (a server): the metadata service, which serves the labels file of a
// culture from beside the program.

using System;
using System.IO;
using BrariVan.Core.Metadata;

namespace BrariVan.Services
{
    /// <summary>
    /// The metadata service of the stand-in.
    /// </summary>
    public class ServicesMetadata : MetadataService
    {
        private readonly ServicesData _data;

        /// <summary>
        /// Creates the service over the stand-in's data.
        /// </summary>
        public ServicesMetadata(ServicesData data)
        {
            _data = data;
        }

        /// <summary>
        /// The text of <c>Labels.&lt;culture&gt;.xml</c> in the program's base directory.
        /// </summary>
        /// <exception cref="ArgumentException">There are no labels of that culture.</exception>
        public override string GetLabels(string culture)
        {
            string fileName = "Labels." + culture + ".xml";
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            if (String.IsNullOrEmpty(culture) || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !File.Exists(path))
            {
                throw new ArgumentException("There are no labels of culture '" + culture + "'.", "culture");
            }

            return File.ReadAllText(path);
        }
    }
}
