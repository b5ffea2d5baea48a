/*
 * Stand-in for the Jil JSON library, which no package registry here serves. It offers only what
 * the library calls (JSON.Serialize, JSON.Deserialize<T> and Options.ISO8601ExcludeNulls) and
 * hands the work on to Newtonsoft.Json: keys are the public property and field names exactly as
 * written, null members are left out, dates are ISO 8601 (UTC, "Z"), and on reading every
 * property, lists included, is set through its setter.
 */
namespace Jil
{
    /// <summary>
    /// Converts objects to and from JSON text.
    /// </summary>
    public static class JSON
    {
        /// <summary>
        /// Writes data as one line of JSON under the given options.
        /// </summary>
        public static string Serialize<T>(T data, Options options)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(data, typeof(T), options.Settings);
        }

        /// <summary>
        /// Reads an object of type T from JSON text under the given options.
        /// </summary>
        public static T Deserialize<T>(string text, Options options)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(text, options.Settings);
        }
    }
}
