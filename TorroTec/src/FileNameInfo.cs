/*
 * Splits a file given as a folder and a name into its normalised parts: the absolute folder,
 * ending with a separator, and the bare file name. A name that carries folders of its own, or a
 * folder given without a closing separator, still yields the file that path + name denotes.
 */
using System.IO;

namespace TorroTec
{
    public class FileNameInfo
    {
        /// <summary>
        /// The absolute folder of the file, ending with a separator, so FilePath + FileName is the file.
        /// </summary>
        public string FilePath { get; }

        /// <summary>
        /// The file name without any folder.
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// Normalises fileName in filePath (an empty folder means the current one).
        /// </summary>
        public FileNameInfo(string fileName, string filePath)
        {
            string folder = FileHelper.ToLocalPath(filePath ?? string.Empty);
            if (folder.Length > 0 && folder[folder.Length - 1] != Path.DirectorySeparatorChar && folder[folder.Length - 1] != Path.AltDirectorySeparatorChar)
            {
                folder += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(folder + FileHelper.ToLocalPath(fileName ?? string.Empty));
            string directory = Path.GetDirectoryName(fullPath);
            FileName = Path.GetFileName(fullPath);
            FilePath = directory.EndsWith(Path.DirectorySeparatorChar.ToString()) ? directory : directory + Path.DirectorySeparatorChar;
        }
    }
}
