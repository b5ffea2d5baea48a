/*
 * Stand-in for the Windows 7za.exe (the 7-Zip console program) that SevenZipCompression starts from
 * the application root. It hands its command line on to Debian's 7za (/usr/bin/7za, package
 * p7zip-full), with backslashes in the arguments turned into slashes as the Windows program reads
 * them, and ends with 7za's exit code.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace SevenZipStandIn
{
    /// <summary>
    /// Runs Debian's 7za with this program's arguments.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Debian's 7-Zip console program.
        /// </summary>
        private const string SevenZipPath = "/usr/bin/7za";

        /// <summary>
        /// Runs 7za with the same arguments and returns its exit code.
        /// </summary>
        public static int Main(string[] args)
        {
            var startInfo = new ProcessStartInfo(SevenZipPath, string.Join(" ", args.Select(Quote)))
            {
                UseShellExecute = false
            };
            using (Process sevenZip = Process.Start(startInfo))
            {
                sevenZip.WaitForExit();
                return sevenZip.ExitCode;
            }
        }

        /// <summary>
        /// One argument as a double-quoted word that the command line splitter gives back whole:
        /// backslashes become slashes, and quotes, dollars and back quotes are escaped.
        /// </summary>
        private static string Quote(string argument)
        {
            string escaped = argument.Replace('\\', '/').Replace("\"", "\\\"").Replace("$", "\\$").Replace("`", "\\`");
            return "\"" + escaped + "\"";
        }
    }
}
