/*
 * Times report phases, but only when the CALNEVIO_REPORT_TIMINGS environment variable names a
 * directory. Measure starts a Measurement whose Dispose appends one tab-separated line with wall
 * time, CPU time and peak memory, and RecordCounters appends a line of numbers. Both write to one
 * file per process id under a shared lock.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TorroTec {
    public static class ReportPerformance {
        public const string DirectoryVariable = "CALNEVIO_REPORT_TIMINGS";
        private static readonly object Sync = new object();

        /// <summary>
        /// Returns null when logging is off; a using statement accepts null, so callers can wrap a
        /// phase without checking.
        /// </summary>
        public static IDisposable Measure(string phase) {
            var directory = Environment.GetEnvironmentVariable(DirectoryVariable);
            if (string.IsNullOrWhiteSpace(directory)) return null;
            return new Measurement(directory, phase);
        }

        public static void RecordCounters(string phase, params long[] counters) {
            var directory = Environment.GetEnvironmentVariable(DirectoryVariable);
            if (string.IsNullOrWhiteSpace(directory)) return;
            using (var process = Process.GetCurrentProcess()) {
                // The lock stops threads in this process from interleaving lines in the file, and
                // other processes write their own file because the name carries the process id.
                lock (Sync) {
                    Directory.CreateDirectory(directory);
                    using (var writer = new StreamWriter(
                               Path.Combine(directory, $"report-{process.Id}.tsv"), true))
                        writer.WriteLine(
                            DateTime.UtcNow.ToString("O", CultureInfo.InvariantCulture) + "\t" +
                            phase + "\t" +
                            string.Join("\t", counters.Select(value =>
                                value.ToString(CultureInfo.InvariantCulture))));
                }
            }
        }

        private sealed class Measurement : IDisposable {
            private readonly string directory;
            private readonly string phase;
            private readonly Stopwatch stopwatch = Stopwatch.StartNew();
            private readonly TimeSpan cpu;
            private bool disposed;

            internal Measurement(string directory, string phase) {
                this.directory = Path.GetFullPath(directory);
                this.phase = phase;
                // The baseline is the whole process's processor time, so the logged CPU figure
                // includes every thread's work during the phase.
                using (var process = Process.GetCurrentProcess()) cpu = process.TotalProcessorTime;
            }

            public void Dispose() {
                // The flag makes a second Dispose write nothing.
                if (disposed) return;
                disposed = true;
                stopwatch.Stop();
                using (var process = Process.GetCurrentProcess()) {
                    lock (Sync) {
                        Directory.CreateDirectory(directory);
                        // Fields are the UTC timestamp, then the phase with tabs and line breaks
                        // turned into spaces so the record stays one line. Then come elapsed
                        // milliseconds, CPU milliseconds since construction and the process's peak
                        // working set in bytes.
                        var record = string.Join("\t", new[] {
                            DateTime.UtcNow.ToString("O", CultureInfo.InvariantCulture),
                            phase.Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' '),
                            stopwatch.Elapsed.TotalMilliseconds.ToString("F3", CultureInfo.InvariantCulture),
                            (process.TotalProcessorTime - cpu).TotalMilliseconds.ToString("F3", CultureInfo.InvariantCulture),
                            process.PeakWorkingSet64.ToString(CultureInfo.InvariantCulture)
                        });
                        using (var writer = new StreamWriter(
                                   Path.Combine(directory, $"report-{process.Id}.tsv"), true))
                            writer.WriteLine(record);
                    }
                }
            }
        }
    }
}
