/*
 * File chores shared by the program and the library: the registry of a session's temporary files
 * and their removal, the decision to replace an existing output file (asking the user only when
 * allowed), and writing a shared file through a temporary file under a cross-process lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using TorroTec.TorroTec_Resources;

namespace TorroTec
{
    public static class FileHelper
    {
        /// <summary>
        /// Registers tempPath + fileName in tempFiles, so CleanUpTemporaryFiles removes it. Only the
        /// first registration of a path acts on the file: it is copied from sourceFile when one is
        /// given, otherwise it is deleted if startEmpty is set. Later registrations change nothing.
        /// </summary>
        /// <param name="fileName">Name of the file, joined to tempPath (or a full path).</param>
        /// <param name="tempFiles">The session's registry: full path to the startEmpty flag.</param>
        /// <param name="tempPath">The temporary folder, ending with a separator.</param>
        /// <param name="sourceFile">A file whose contents the temporary file starts with, or null.</param>
        /// <param name="startEmpty">Remove a file left at the path before the session uses it.</param>
        public static void AddTempFile(string fileName, Dictionary<string, bool> tempFiles, string tempPath, string sourceFile, bool startEmpty)
        {
            string fullPath = Path.IsPathRooted(fileName) ? fileName : (tempPath ?? string.Empty) + fileName;
            if (tempFiles.ContainsKey(fullPath)) return;
            tempFiles.Add(fullPath, startEmpty);
            if (!string.IsNullOrEmpty(sourceFile))
            {
                File.Copy(sourceFile, fullPath, true);
            }
            else if (startEmpty && File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }
        }

        /// <summary>
        /// Deletes every registered temporary file and every file in tempPath whose name starts
        /// with sessionID (such as SQLite journals beside a session database); with
        /// removeDirectories, registered folders and session folders in tempPath go too, with their
        /// contents. A file still in use is left, and stays registered; nothing is thrown.
        /// </summary>
        public static void CleanUpTemporaryFiles(Dictionary<string, bool> tempFiles, string tempPath, bool removeDirectories, string sessionID)
        {
            var candidates = new List<string>(tempFiles.Keys);
            if (!string.IsNullOrEmpty(sessionID) && !string.IsNullOrEmpty(tempPath) && Directory.Exists(tempPath))
            {
                candidates.AddRange(Directory.GetFiles(tempPath, sessionID + "*"));
                if (removeDirectories) candidates.AddRange(Directory.GetDirectories(tempPath, sessionID + "*"));
            }

            foreach (string path in candidates)
            {
                try
                {
                    if (File.Exists(path)) File.Delete(path);
                    else if (removeDirectories && Directory.Exists(path)) Directory.Delete(path, true);
                }
                catch (IOException)
                {
                    continue;
                }
                catch (UnauthorizedAccessException)
                {
                    continue;
                }
                if (!File.Exists(path) && !Directory.Exists(path)) tempFiles.Remove(path);
            }
        }

        /// <summary>
        /// Clears the way for writing filePath + fileName. A missing file needs nothing. An
        /// existing one is deleted, after the user agrees when askUser is set. Returns false, with
        /// the file left alone, when the user declines or the file cannot be deleted.
        /// </summary>
        public static bool ReplaceFile(string filePath, string fileName, bool askUser)
        {
            string fullPath = filePath + fileName;
            if (!File.Exists(fullPath)) return true;
            if (askUser && MessageBox.Show(fullPath + "\r\n\r\n" + Resources.TheFileAlreadyExistsDoYouWantToReplaceIt,
                    fileName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return false;
            }

            try
            {
                File.Delete(fullPath);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                if (askUser) MessageBox.Show(fullPath + "\r\n\r\n" + Resources.TheFileCouldNotBeCreated + "\r\n" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Replaces filePath with what writeTemporaryFile writes to a temporary file beside it,
        /// while holding the cross-process "file" lock on filePath, so readers never see a half
        /// written file and two writers never interleave. The temporary file is removed on failure.
        /// </summary>
        public static void WriteFileUnderLock(string filePath, Action<string> writeTemporaryFile)
        {
            string finalPath = Path.GetFullPath(ToLocalPath(filePath));
            string temporaryPath = Path.Combine(Path.GetDirectoryName(finalPath), "." + Guid.NewGuid().ToString("N") + ".tmp");
            using (SharedResourceLock.Acquire("file", SharedResourceLock.NormalizePath(finalPath), SharedResourceLock.SharedFileTimeout))
            {
                try
                {
                    writeTemporaryFile(temporaryPath);
                    if (File.Exists(finalPath)) File.Replace(temporaryPath, finalPath, null);
                    else File.Move(temporaryPath, finalPath);
                }
                finally
                {
                    if (File.Exists(temporaryPath)) File.Delete(temporaryPath);
                }
            }
        }

        /// <summary>
        /// Gives a path with this system's separators: backslashes written for Windows become '/'
        /// elsewhere (native code such as SQLite does not see Mono's path mapping).
        /// </summary>
        internal static string ToLocalPath(string path)
        {
            if (path == null || Path.DirectorySeparatorChar == '\\') return path;
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
