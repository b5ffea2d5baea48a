/*
 * One organism of the standard organism list as the conversion holds it
 * (Globals.CalnevioOrganisms, filled member by member in a one-based value array).
 */
using System.Collections.Generic;

namespace TorroTec
{
    /// <summary>
    /// A standard organism: its code, name and classification.
    /// </summary>
    public struct Type_Organism
    {
        /// <summary>The organism code (the replacing code when the organism was replaced).</summary>
        public string CalnevioOrganismCode;

        /// <summary>The organism name in the current language.</summary>
        public string CalnevioOrganismName;

        /// <summary>The organism type (Gram stain class) code.</summary>
        public string CalnevioOrganismType;

        /// <summary>The genus code.</summary>
        public string CalnevioOrganismGenus;

        /// <summary>The organism groups the organism belongs to.</summary>
        public HashSet<string> CalnevioOrganismGroups;

        /// <summary>The status code; "C" for a current organism.</summary>
        public string CalnevioOrganismStatus;

        /// <summary>True for a commonly isolated organism.</summary>
        public bool CalnevioOrganismCommon;

        /// <summary>True for a common commensal organism.</summary>
        public bool CalnevioOrganismCommonCommensal;
    }
}
