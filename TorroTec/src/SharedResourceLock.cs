/*
 * Cross-process locks on named resources ("file", "folder", "destination", ...), each keyed by a
 * normalized path. A lease is an exclusive lock file in the temporary folder, opened with
 * FileShare.None and locked over its first byte, and held until the lease is disposed. The byte
 * lock is what other processes see under Mono; the share mode is what they see under Windows.
 * Within one process a table of held lock files is checked first, so no second handle is ever
 * opened on a held lock file (closing one would drop the process's byte lock under Mono).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace TorroTec
{
    public static class SharedResourceLock
    {
        /// <summary>
        /// How long a caller waits for a shared file or folder that another process holds.
        /// </summary>
        public static TimeSpan SharedFileTimeout { get; } = TimeSpan.FromSeconds(30);

        private static readonly TimeSpan RetryInterval = TimeSpan.FromMilliseconds(50);
        private static readonly HashSet<string> HeldLockFiles = new HashSet<string>(StringComparer.Ordinal);
        private static readonly object Gate = new object();

        /// <summary>
        /// The folder holding the lock files; it is the same for every process of the user.
        /// </summary>
        private static string LockFolder => Path.Combine(Path.GetTempPath(), "TorroTec.Locks");

        /// <summary>
        /// Gives the form of a path that serves as a lock key: absolute, with one kind of
        /// separator, no trailing separator and upper case, so two spellings of one file give one key.
        /// </summary>
        public static string NormalizePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentException("A path is required.", nameof(path));
            }
            string fullPath = Path.GetFullPath(FileHelper.ToLocalPath(path.Trim()));
            string root = Path.GetPathRoot(fullPath) ?? string.Empty;
            if (fullPath.Length > root.Length)
            {
                fullPath = fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }
            return fullPath.ToUpperInvariant();
        }

        /// <summary>
        /// Waits up to timeout for the resource and returns the lease; throws
        /// SharedResourceBusyException when another holder keeps it longer.
        /// </summary>
        public static IDisposable Acquire(string resourceKind, string key, TimeSpan timeout)
        {
            IDisposable lease = TryAcquireOrNull(resourceKind, key, timeout);
            if (lease == null)
            {
                throw new SharedResourceBusyException(string.Format(
                    "The {0} {1} is in use by another process (waited {2:0.#} s).", resourceKind, key, timeout.TotalSeconds));
            }
            return lease;
        }

        /// <summary>
        /// Waits up to timeout for the resource; returns true with the lease in lease, or false
        /// (lease left null) when another holder keeps it. TimeSpan.Zero tries once.
        /// </summary>
        public static bool TryAcquire(string resourceKind, string key, TimeSpan timeout, ref IDisposable lease)
        {
            lease = TryAcquireOrNull(resourceKind, key, timeout);
            return lease != null;
        }

        /// <summary>
        /// Waits up to timeout for the resource and returns the lease, or null when another
        /// holder keeps it. TimeSpan.Zero tries once.
        /// </summary>
        public static IDisposable TryAcquireOrNull(string resourceKind, string key, TimeSpan timeout)
        {
            if (string.IsNullOrEmpty(resourceKind))
            {
                throw new ArgumentException("A resource kind is required.", nameof(resourceKind));
            }
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            string lockFile = LockFilePath(resourceKind, key);
            DateTime deadline = DateTime.UtcNow + (timeout < TimeSpan.Zero ? TimeSpan.Zero : timeout);
            while (true)
            {
                Lease lease = TryTake(lockFile);
                if (lease != null)
                {
                    return lease;
                }
                if (DateTime.UtcNow >= deadline)
                {
                    return null;
                }
                Thread.Sleep(RetryInterval);
            }
        }

        /// <summary>
        /// One attempt: null when this process or another one holds the lock file.
        /// </summary>
        private static Lease TryTake(string lockFile)
        {
            lock (Gate)
            {
                if (HeldLockFiles.Contains(lockFile))
                {
                    return null;
                }
                Directory.CreateDirectory(LockFolder);
                FileStream stream = null;
                try
                {
                    stream = new FileStream(lockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    stream.Lock(0, 1);
                }
                catch (IOException)
                {
                    // Held by another process: this handle holds no lock, so closing it is safe.
                    stream?.Dispose();
                    return null;
                }
                HeldLockFiles.Add(lockFile);
                return new Lease(lockFile, stream);
            }
        }

        /// <summary>
        /// The lock file name: the resource kind and a hash of kind and key, so any key fits.
        /// </summary>
        private static string LockFilePath(string resourceKind, string key)
        {
            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(resourceKind + "\n" + key));
                var name = new StringBuilder();
                foreach (char c in resourceKind)
                {
                    name.Append(char.IsLetterOrDigit(c) ? c : '_');
                }
                name.Append('-');
                foreach (byte b in hash)
                {
                    name.Append(b.ToString("x2"));
                }
                return Path.Combine(LockFolder, name.Append(".lock").ToString());
            }
        }

        /// <summary>
        /// A held lock file; Dispose releases it (once).
        /// </summary>
        private sealed class Lease : IDisposable
        {
            private readonly string _lockFile;
            private FileStream _stream;

            public Lease(string lockFile, FileStream stream)
            {
                _lockFile = lockFile;
                _stream = stream;
            }

            /// <summary>
            /// Unlocks and closes the lock file. The file stays, so a waiting process never
            /// locks a file that has already been unlinked.
            /// </summary>
            public void Dispose()
            {
                lock (Gate)
                {
                    if (_stream == null)
                    {
                        return;
                    }
                    try
                    {
                        _stream.Unlock(0, 1);
                    }
                    catch (IOException)
                    {
                        // Closing the handle below releases the lock as well.
                    }
                    _stream.Dispose();
                    _stream = null;
                    HeldLockFiles.Remove(_lockFile);
                }
            }
        }
    }
}
