namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Value tests used throughout the framework.
    /// </summary>
    public static class ValueUtility
    {
        public static bool IsEmptyOrNullString(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNotEmptyOrNullString(string value)
        {
            return !string.IsNullOrEmpty(value);
        }
    }
}
