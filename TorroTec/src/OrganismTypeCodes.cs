/*
 * Organism type codes and organism group codes. A type code is the one character an organism
 * carries in the organism list's Gram column and in the organism type output field (+ and - for
 * aerobic Gram-positive and Gram-negative bacteria, a letter for the other kinds); Misc turns a
 * type code back into its description. The value list for the organism type field shows
 * DefaultList, then adds p (protozoa) and h (helminths), which is why the parasite type, whose
 * code is p, is not in DefaultList itself. Group codes are the three-letter codes the organism
 * group value list offers for whole groups, beside single genera such as ACI or STA and groups
 * such as EBC and NFR.
 */
using TorroTec.TorroTec_Resources;

namespace TorroTec
{
    /// <summary>
    /// One-character organism type codes, with their descriptions.
    /// </summary>
    public static class OrganismTypeCodes
    {
        /// <summary>Aerobic Gram-positive bacteria.</summary>
        public static class GramPositiveOrganisms
        {
            /// <summary>The type code.</summary>
            public const string Code = "+";
        }

        /// <summary>Aerobic Gram-negative bacteria.</summary>
        public static class GramNegativeOrganisms
        {
            /// <summary>The type code.</summary>
            public const string Code = "-";
        }

        /// <summary>Anaerobic bacteria.</summary>
        public static class Anaerobes
        {
            /// <summary>The type code.</summary>
            public const string Code = "a";

            /// <summary>The description.</summary>
            public const string Text = "Anaerobic bacteria";
        }

        /// <summary>Mycobacteria.</summary>
        public static class Mycobacteria
        {
            /// <summary>The type code.</summary>
            public const string Code = "m";

            /// <summary>The description.</summary>
            public const string Text = "Mycobacteria";
        }

        /// <summary>Fungi.</summary>
        public static class Fungi
        {
            /// <summary>The type code.</summary>
            public const string Code = "f";

            /// <summary>The description.</summary>
            public const string Text = "Fungi";
        }

        /// <summary>Insects.</summary>
        public static class Insect
        {
            /// <summary>The type code.</summary>
            public const string Code = "i";

            /// <summary>The description.</summary>
            public const string Text = "Insects";
        }

        /// <summary>Parasites.</summary>
        public static class Parasites
        {
            /// <summary>The type code.</summary>
            public const string Code = "p";

            /// <summary>The description.</summary>
            public const string Text = "Parasites";
        }

        /// <summary>Viruses.</summary>
        public static class Virus
        {
            /// <summary>The type code.</summary>
            public const string Code = "v";

            /// <summary>The description.</summary>
            public const string Text = "Viruses";
        }

        /// <summary>Bacteria of no other type.</summary>
        public static class OtherBacteria
        {
            /// <summary>The type code.</summary>
            public const string Code = "b";

            /// <summary>The description.</summary>
            public const string Text = "Other bacteria";
        }

        /// <summary>Organisms of no other type.</summary>
        public static class OtherOrganisms
        {
            /// <summary>The type code.</summary>
            public const string Code = "o";
        }

        /// <summary>
        /// The type codes offered for the organism type field, slot 0 empty; the texts of the
        /// Gram-positive, Gram-negative and other types follow the current language.
        /// </summary>
        public static CodeListEntry[] DefaultList
        {
            get
            {
                return CodeListLibrary.BuiltInList(
                    new CodeListEntry(GramPositiveOrganisms.Code, Resources.AerobicGramPositiveBacteria),
                    new CodeListEntry(GramNegativeOrganisms.Code, Resources.AerobicGramNegativeBacteria),
                    new CodeListEntry(Anaerobes.Code, Anaerobes.Text),
                    new CodeListEntry(Mycobacteria.Code, Mycobacteria.Text),
                    new CodeListEntry(OtherBacteria.Code, OtherBacteria.Text),
                    new CodeListEntry(Fungi.Code, Fungi.Text),
                    new CodeListEntry(Virus.Code, Virus.Text),
                    new CodeListEntry(Insect.Code, Insect.Text),
                    new CodeListEntry(OtherOrganisms.Code, Resources.OtherResults));
            }
        }
    }

    /// <summary>
    /// Codes of whole organism groups in the organism group list.
    /// </summary>
    public static class OrganismGroups
    {
        /// <summary>All Gram-negative organisms.</summary>
        public static class GramNegativeOrganisms
        {
            /// <summary>The group code.</summary>
            public const string Code = "GNO";
        }

        /// <summary>All Gram-positive organisms.</summary>
        public static class GramPositiveOrganisms
        {
            /// <summary>The group code.</summary>
            public const string Code = "GPO";
        }

        /// <summary>All anaerobes.</summary>
        public static class Anaerobes
        {
            /// <summary>The group code.</summary>
            public const string Code = "ANA";
        }

        /// <summary>All mycobacteria.</summary>
        public static class Mycobacteria
        {
            /// <summary>The group code.</summary>
            public const string Code = "MCB";
        }

        /// <summary>All fungi.</summary>
        public static class Fungi
        {
            /// <summary>The group code.</summary>
            public const string Code = "FUN";
        }

        /// <summary>All parasites.</summary>
        public static class Parasites
        {
            /// <summary>The group code.</summary>
            public const string Code = "PAR";
        }
    }
}
