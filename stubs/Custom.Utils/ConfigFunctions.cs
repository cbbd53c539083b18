// Stand-in for the maker's Custom.Utils library, which can't be had here: only the members
// that the WebApi library calls.
using Microsoft.Win32;
using NLog;

namespace Custom.Utils
{
    /// <summary>
    /// Reads the product's configuration from the registry.
    /// </summary>
    public static class ConfigFunctions
    {
        private const string ProductKey = @"Software\WebApi";

        /// <summary>
        /// The string value ProductVersion under HKEY_CURRENT_USER\Software\WebApi.
        /// </summary>
        /// <param name="logger">NLog Logger for the warning when the value is absent</param>
        /// <returns>The product version, or an empty string when it is absent</returns>
        public static string GetProductVersionFromRegistry(Logger logger)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ProductKey))
            {
                string version = key == null ? null : key.GetValue("ProductVersion") as string;
                if (version == null)
                {
                    logger.Warn("No ProductVersion under HKEY_CURRENT_USER\\{0}", ProductKey);
                    return string.Empty;
                }
                return version;
            }
        }
    }
}
