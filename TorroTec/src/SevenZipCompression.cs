/*
 * Runs the 7za executable from the application root as a hidden child process to unpack an
 * archive, and reports success by exit code.
 */
using System.Diagnostics;

namespace TorroTec
{
    /// <summary>
    /// An object to manage SevenZip file compression.
    /// </summary>
    public class SevenZipCompression
    {
        #region Properties

        /// <summary>
        /// The binary name of the SevenZipf executable. Defaults to "7za.exe"
        /// </summary>
        public static string BinaryName { get; private set; } = @"7za.exe";
        #endregion
        #region Methods

        /// <summary>
        /// Extracts a 7-zip archive.
        /// </summary>
        /// <param name="applicationRootPath">
        /// The root path. An example would be "c:\\X17-4_WN56\\"
        /// </param>
        /// <param name="archiveFullPath">
        /// The source path. An example would be "c:\\X17-3_wn56\\COUNTRY_FILES.7z"
        /// </param>
        /// <param name="extractionLocation">
        /// The destination path. An example would be "c:\\X17-3_wn56\\COUNTRY_FILES_EXTRACTED"
        /// </param>
        /// <returns>
        /// True if the extraction is successful.
        /// </returns>
        public static bool Extract(string applicationRootPath, string archiveFullPath, string extractionLocation)
        {
            using (var p = new Process())
            {
                // The path is plain concatenation, so applicationRootPath must end with a
                // separator, as in the example. Switch x extracts with full paths, -aoa overwrites
                // existing files without asking, and -o takes the target folder attached with no
                // space. The quotes allow spaces in paths.
                var pStartInfo = new ProcessStartInfo(applicationRootPath + BinaryName, string.Format(@"x -aoa ""{0}"" -o""{1}""", 
                    archiveFullPath, extractionLocation))
                {
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                p.StartInfo = pStartInfo;
                p.Start();
                // Blocks until 7za ends so the files exist before returning; any nonzero exit code
                // counts as failure.
                p.WaitForExit();

                return p.ExitCode == 0;
            }
        }
        #endregion
    }
}
