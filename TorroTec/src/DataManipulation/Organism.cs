/*
 * An organism looked up by code: CodeLookup.MatchOrganism fills in its name from the organism
 * table.
 */
namespace TorroTec.DataManipulation
{
    /// <summary>
    /// An organism code and its name.
    /// </summary>
    public class Organism
    {
        /// <summary>The organism code.</summary>
        public string Code { get; set; }

        /// <summary>The organism name.</summary>
        public string Name { get; set; }

        /// <summary>
        /// Empties the code and the name, so a reused organism carries nothing from an earlier
        /// lookup.
        /// </summary>
        public void Initialize()
        {
            Code = string.Empty;
            Name = string.Empty;
        }
    }
}
