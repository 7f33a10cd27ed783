using System.Resources;

namespace BrariVan.Framework.ErrorHandling
{
    /// <summary>
    /// Gives the localized strings of the error-message resources.
    /// </summary>
    public static class ErrorManager
    {
        private static readonly ResourceManager _resources =
            new ResourceManager("BrariVan.Framework.ErrorHandling.ErrorMessages", typeof(ErrorManager).Assembly);

        /// <summary>
        /// The localized string for that key, or null when there is none.
        /// </summary>
        public static string GetResourceAssemblyString(string key)
        {
            return _resources.GetString(key);
        }
    }
}
