/*
 * Drug codes that never take part in a resistance profile. The program records four resistance
 * mechanism tests (beta-lactamase, ESBL, inducible clindamycin resistance and carbapenemase) under
 * drug codes of their own; they are not drugs, so ProfileGenerator leaves them out of every
 * profile.
 */
namespace TorroTec
{
    /// <summary>
    /// Fixed drug lists of the profile generation.
    /// </summary>
    public static class PriorityAlgorithm
    {
        /// <summary>
        /// The mechanism test codes. Each also names an SQL parameter (@ and the code), so each is
        /// a plain identifier.
        /// </summary>
        public static string[] AlwaysExcludedDrugs { get; private set; } = { "BETA", "ESBL", "INDUC_CLI", "CARBAPENEM" };
    }
}
