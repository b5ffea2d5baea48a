/*
 * What the main form hands to ImportRoutines.BeginImport when it starts a conversion on its
 * background worker.
 */
using System.Windows.Forms;

namespace BacLink
{
    /// <summary>
    /// The files and the form of one interactive conversion run.
    /// </summary>
    internal class AnalysisLaunchOptions
    {
        /// <summary>The input data file, with or without its folder.</summary>
        public string InputFileName { get; set; }

        /// <summary>The output database file, with or without its folder.</summary>
        public string OutputFileName { get; set; }

        /// <summary>The worksheet, Access table or NARMS year to read.</summary>
        public string InputTableName { get; set; }

        /// <summary>The form that owns the run; dialogs during the conversion open over it.</summary>
        public Form FormInstance { get; set; }
    }
}
