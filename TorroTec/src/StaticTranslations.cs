/*
 * Switches the program's own texts (the resource strings) to another language. The default
 * culture's texts are built in; the texts of any other culture are satellite resource assemblies
 * (such as TorroTec.resources.dll) kept in "Language\Static translations\<culture>" under the
 * application folder. Enabling a language makes the resource lookup find them there.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace TorroTec
{
    /// <summary>
    /// The installed translations of the program's own texts.
    /// </summary>
    public static class StaticTranslations
    {
        /// <summary>
        /// Folders of the enabled translations, by culture name.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> s_folders = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private static int s_resolverAdded;

        /// <summary>
        /// The culture whose texts are built into the program.
        /// </summary>
        public static string DefaultCultureCode { get; } = "en-US";

        /// <summary>
        /// Makes the texts of the culture available. True for the default culture, and for another
        /// known culture whose translation folder exists under the application folder; false
        /// otherwise, in which case nothing changes.
        /// </summary>
        public static bool EnableLanguage(string cultureCode, string applicationPath)
        {
            if (string.IsNullOrWhiteSpace(cultureCode))
            {
                return false;
            }
            CultureInfo culture;
            try
            {
                culture = CultureInfo.GetCultureInfo(cultureCode.Trim());
            }
            catch (CultureNotFoundException)
            {
                return false;
            }
            if (string.Equals(culture.Name, DefaultCultureCode, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            string folder = Path.Combine(applicationPath ?? string.Empty, "Language", "Static translations", culture.Name);
            if (!Directory.Exists(folder))
            {
                return false;
            }
            s_folders[culture.Name] = folder;
            if (System.Threading.Interlocked.Exchange(ref s_resolverAdded, 1) == 0)
            {
                AppDomain.CurrentDomain.AssemblyResolve += ResolveSatelliteAssembly;
            }
            return true;
        }

        /// <summary>
        /// Loads a satellite resource assembly that is not beside the application from the
        /// translation folder of its culture.
        /// </summary>
        private static Assembly ResolveSatelliteAssembly(object sender, ResolveEventArgs args)
        {
            AssemblyName name = new AssemblyName(args.Name);
            if (!name.Name.EndsWith(".resources", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(name.CultureName))
            {
                return null;
            }
            if (s_folders.TryGetValue(name.CultureName, out string folder))
            {
                string path = Path.Combine(folder, name.Name + ".dll");
                if (File.Exists(path))
                {
                    return Assembly.LoadFrom(path);
                }
            }
            return null;
        }
    }
}
