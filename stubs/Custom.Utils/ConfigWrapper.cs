// Stand-in for the maker's Custom.Utils library, which can't be had here: only the members
// that the WebApi library calls.
namespace Custom.Utils
{
    /// <summary>
    /// Holds the configuration the library reads.
    /// </summary>
    public static class ConfigWrapper
    {
        private static ConfigData m_ConfigData = new ConfigData();

        /// <summary>
        /// The current configuration
        /// </summary>
        public static ConfigData ConfigData
        { get { return m_ConfigData; } set { m_ConfigData = value; } }
    }

    /// <summary>
    /// Configuration data
    /// </summary>
    public class ConfigData
    {
        public ConfigData()
        {
            Logger = new LoggerConfig();
        }
        /// <summary>
        /// Configuration of the debug log
        /// </summary>
        public LoggerConfig Logger { get; set; }
    }

    /// <summary>
    /// Configuration of the debug log
    /// </summary>
    public class LoggerConfig
    {
        /// <summary>
        /// How many characters of a reply body are logged; 0 logs all.
        /// </summary>
        public int Size { get; set; }
    }
}
