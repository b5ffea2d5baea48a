/*
 * Publishes a document by building it under a dot-prefixed, randomly named .docx path in the
 * destination folder, finalizing it, and only then moving it onto the requested path. A
 * zero-timeout lease on the normalized path is held across every step, and the temporary file is
 * removed on any exit that leaves it behind.
 */
using System;
using System.IO;

namespace TorroTec
{
    public static class WordReportPublisher
    {
        public static bool CreateAndPublish(
            string outputPath,
            bool replaceExisting,
            Action<string> createDocument,
            Action<string> finalizeDocument,
            Func<bool> isCancelled,
            Action beforePublish)
        {
            if (string.IsNullOrWhiteSpace(outputPath)) throw new ArgumentException("An output path is required.", "outputPath");
            if (createDocument == null) throw new ArgumentNullException("createDocument");
            if (finalizeDocument == null) throw new ArgumentNullException("finalizeDocument");
            if (isCancelled == null) throw new ArgumentNullException("isCancelled");
            if (beforePublish == null) throw new ArgumentNullException("beforePublish");

            using (var destinationLease = SharedResourceLock.TryAcquireOrNull(
                "destination",
                SharedResourceLock.NormalizePath(outputPath),
                TimeSpan.Zero))
            {
                // A null lease means the destination is held elsewhere, so the call fails with
                // OutputDestinationInUseException instead of waiting.
                if (destinationLease == null) throw new OutputDestinationInUseException(outputPath);

                string finalPath = Path.GetFullPath(outputPath);
                // Staying in the target's directory keeps both files on one volume, which
                // File.Replace requires.
                string temporaryPath = Path.Combine(
                    Path.GetDirectoryName(finalPath),
                    "." + Guid.NewGuid().ToString("N") + ".docx");
                try
                {
                    // Cancellation returns false, and the finally block removes any partial
                    // temporary file.
                    if (isCancelled()) return false;
                    using (ReportPerformance.Measure("word-openxml"))
                    {
                        createDocument(temporaryPath);
                    }
                    if (isCancelled()) return false;
                    using (ReportPerformance.Measure("word-finalization"))
                    {
                        finalizeDocument(temporaryPath);
                    }
                    if (isCancelled()) return false;
                    // beforePublish runs after finalization; an exception here skips publication.
                    beforePublish();
                    if (isCancelled()) return false;
                    using (ReportPerformance.Measure("word-publication"))
                    {
                        // File.Replace throws if finalPath is missing, and File.Move throws if it
                        // already exists.
                        if (replaceExisting && File.Exists(finalPath)) File.Replace(temporaryPath, finalPath, null);
                        else File.Move(temporaryPath, finalPath);
                    }
                    return true;
                }
                finally
                {
                    // A successful publish has already moved the temporary file, so this deletes
                    // only after failure or cancellation.
                    if (File.Exists(temporaryPath)) File.Delete(temporaryPath);
                }
            }
        }
    }
}
