/*
 * Facts about the running program for error reports: its build number and whether it runs as a
 * 32-bit or 64-bit process.
 */
using System;
using System.Reflection;

namespace TorroTec
{
    /// <summary>
    /// Reads the program's version and the process architecture.
    /// </summary>
    public static class SystemInfo
    {
        /// <summary>
        /// The major, minor and build parts of the program's version, such as 3.1.2; the library's
        /// own version is used when no program started the process (as in tests).
        /// </summary>
        public static string GetShortBuildNumber()
        {
            Version version = (Assembly.GetEntryAssembly() ?? typeof(SystemInfo).Assembly).GetName().Version;
            return $"{version.Major}.{version.Minor}.{version.Build}";
        }

        /// <summary>
        /// The bitness of the running process: 64 or 32.
        /// </summary>
        public static int GetSystemArchitecture()
        {
            return IntPtr.Size * 8;
        }
    }
}
