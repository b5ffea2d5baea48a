/*
 * Writes every file under a folder, subfolders included, into a new zip archive and reports
 * whether at least one file was added and the archive exists.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace TorroTec
{
    public class NetZipCompression
    {
        /// <summary>
        /// Create a compressed zip file of an input directory.
        /// </summary>
        /// <param name="inputFolder">Folder/Directory to compress.</param>
        /// <param name="outputFolder">Location to store output file.</param>
        /// <param name="archiveName">Name of output file/NFN3 archive.</param>
        public static bool CreateFolderArchive(string inputFolder, string outputFolder, string archiveName)
        {
            var outputPath = string.Format(@"{0}\{1}", outputFolder, archiveName);
            long numFiles = 0;
            // Create mode makes a new file, so an existing archive at outputPath makes Open throw;
            // an empty folder still writes an archive but returns false.
            using (var archive = ZipFile.Open(outputPath, ZipArchiveMode.Create))
            {
                foreach (var inputPath in Directory.EnumerateFiles(inputFolder, "*", SearchOption.AllDirectories))
                {
                    numFiles++;
                    // Entry names drop the leading folder text and then any outer
                    // backslashes: folder C:\in and file C:\in\sub\a.txt give sub\a.txt.
                    var archivedName = inputPath.Substring(inputFolder.Length).Trim('\\');
                    archive.CreateEntryFromFile(inputPath, archivedName, CompressionLevel.Optimal);
                }
            }
            return numFiles > 0 && File.Exists(outputPath);
        }
    }
}
