// Stand-in for the maker's Custom.Utils library, which can't be had here: only the members
// that the WebApi library calls.
using System;
using System.Diagnostics;
using System.Reflection;
using Newtonsoft.Json;
using NLog;

namespace Custom.Utils
{
    /// <summary>
    /// Helpers for JSON, reflection and timing
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Reads JSON text into T
        /// </summary>
        /// <param name="json">JSON text</param>
        /// <param name="logger">NLog Logger for parse errors</param>
        /// <returns>The object, or null when the text does not parse into T</returns>
        public static T Deserialize<T>(string json, Logger logger)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception exception)
            {
                logger.Error(exception, "Unable to deserialize {0}", typeof(T).FullName);
                return default(T);
            }
        }

        /// <summary>
        /// The value of the first public property of an object
        /// </summary>
        /// <typeparam name="T">type of the value</typeparam>
        /// <param name="obj">the object</param>
        public static T GetFirstProperty<T>(object obj)
        {
            PropertyInfo property = obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)[0];
            return (T)property.GetValue(obj);
        }

        /// <summary>
        /// Runs an action and measures it
        /// </summary>
        /// <param name="action">the action</param>
        /// <returns>The time the action took</returns>
        public static TimeSpan Time(Action action)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            action();
            stopwatch.Stop();
            return stopwatch.Elapsed;
        }
    }
}
