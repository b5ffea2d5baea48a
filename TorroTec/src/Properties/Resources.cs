/*
 * Texts that are never translated: product names, file kinds and the library's build date.
 */
namespace TorroTec.Properties
{
    /// <summary>
    /// Holds the library's untranslated resources.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Product names and fixed texts that stay the same in every language.
        /// </summary>
        public static class NonTranslatedResources
        {
            /// <summary>The ASIARS-Net product name.</summary>
            public static string ASIARS_Net => "ASIARS-Net";

            /// <summary>The program's title, also used in its file names.</summary>
            public static string BacLink_SoftwareTitle => "BacLink";

            /// <summary>The build date, written as yyyy/MM/dd.</summary>
            public static string BuildDate => "2026/12/15";

            /// <summary>The Microsoft Excel product name.</summary>
            public static string Excel => "Excel";

            /// <summary>The InFARM product name.</summary>
            public static string InFARM => "InFARM";

            /// <summary>The SILAB product name.</summary>
            public static string SILAB => "SILAB";

            /// <summary>The SQLite product name.</summary>
            public static string SQLite => "SQLite";
        }
    }
}
