/*
 * An antibiotic tested by the laboratory, identified in the output by its complete drug code.
 */
namespace TorroTec.DataManipulation
{
    /// <summary>
    /// One antibiotic of the laboratory's output.
    /// </summary>
    public class Drug
    {
        /// <summary>
        /// The complete drug code: drug code, guideline letter, test method letter and, for disks,
        /// the potency (as modDatabaseRoutines.MakeDrugCodeComplete builds it). Output columns are
        /// named after it.
        /// </summary>
        public string DrugCodeComplete { get; set; }
    }
}
