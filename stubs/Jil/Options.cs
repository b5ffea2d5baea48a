/*
 * Stand-in for the Jil JSON library's Options (see JSON.cs): the serializer settings that JSON
 * uses, with the one preset the library names, ISO8601ExcludeNulls.
 */
namespace Jil
{
    /// <summary>
    /// A set of serializer settings.
    /// </summary>
    public sealed class Options
    {
        /// <summary>
        /// ISO 8601 dates, null members left out.
        /// </summary>
        public static readonly Options ISO8601ExcludeNulls = new Options();

        /// <summary>
        /// The Newtonsoft.Json settings behind these options.
        /// </summary>
        internal Newtonsoft.Json.JsonSerializerSettings Settings { get; }

        private Options()
        {
            Settings = new Newtonsoft.Json.JsonSerializerSettings
            {
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                DateFormatHandling = Newtonsoft.Json.DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Utc,
                // Always build a new value and pass it to the setter, so setters that merge (as
                // MetaData's lists do) run on reading.
                ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace,
            };
        }
    }
}
