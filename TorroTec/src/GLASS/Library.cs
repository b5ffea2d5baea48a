/*
 * Codes of the WHO Global Antimicrobial Resistance Surveillance System (GLASS) report files that
 * the GLASS exports in DHIS2/Library.cs read: the specimen types and pathogens of the RIS and
 * samples files, and the stratifier codes of their gender and origin columns. The exports compare
 * the file's cells with these codes (sex and origin after lower-casing both sides) to choose
 * category options and descriptions.
 */
namespace TorroTec.GLASS
{
    /// <summary>
    /// The GLASS code groups, one nested class each.
    /// </summary>
    public static class Library
    {
        /// <summary>
        /// Specimen codes of the Specimen column.
        /// </summary>
        public static class SpecimenTypes
        {
            /// <summary>Anorectal swab.</summary>
            public const string ANORECTAL = "ANORECTAL";
            /// <summary>Blood.</summary>
            public const string BLOOD = "BLOOD";
            /// <summary>Cerebrospinal fluid.</summary>
            public const string CEREBROSPINAL_FLUID = "CEREBROSPINAL_FLUID";
            /// <summary>Lower respiratory tract specimen.</summary>
            public const string LOWER_RESPIRATORY_TRACT = "LOWER_RESPIRATORY_TRACT";
            /// <summary>Pharyngeal swab.</summary>
            public const string PHARYNGEAL = "PHARYNGEAL";
            /// <summary>Stool.</summary>
            public const string STOOL = "STOOL";
            /// <summary>Urine.</summary>
            public const string URINE = "URINE";
            /// <summary>Urogenital swab.</summary>
            public const string UROGENITAL = "UROGENITAL";
        }

        /// <summary>
        /// Codes of the Gender and Origin columns; UNKNOWN is shared by both.
        /// </summary>
        public static class StratifierCodes
        {
            /// <summary>Not known.</summary>
            public const string UNKNOWN = "UNK";

            /// <summary>
            /// Where the infection was acquired, with the English names the exports show.
            /// </summary>
            public static class Origin
            {
                /// <summary>Acquired in hospital.</summary>
                public const string Hospital = "H";
                /// <summary>The English name of Hospital.</summary>
                public const string HospitalDescEnglish = "Hospital";
                /// <summary>Acquired in the community.</summary>
                public const string Community = "C";
                /// <summary>The English name of Community.</summary>
                public const string CommunityDescEnglish = "Community";
            }

            /// <summary>
            /// The patient's sex.
            /// </summary>
            public static class Sex
            {
                /// <summary>Male.</summary>
                public const string Male = "M";
                /// <summary>Female.</summary>
                public const string Female = "F";
            }
        }

        /// <summary>
        /// Pathogen codes of the Pathogen column.
        /// </summary>
        public static class Pathogens
        {
            /// <summary>Acinetobacter spp.</summary>
            public const string ACISPP = "ACISPP";
            /// <summary>Escherichia coli.</summary>
            public const string ESCCOL = "ESCCOL";
            /// <summary>Haemophilus influenzae.</summary>
            public const string HAEINF = "HAEINF";
            /// <summary>Klebsiella pneumoniae.</summary>
            public const string KLEPNE = "KLEPNE";
            /// <summary>Neisseria gonorrhoeae.</summary>
            public const string NEIGON = "NEIGON";
            /// <summary>Neisseria meningitidis.</summary>
            public const string NEIMEN = "NEIMEN";
            /// <summary>Pseudomonas aeruginosa.</summary>
            public const string PSEAER = "PSEAER";
            /// <summary>Salmonella Paratyphi.</summary>
            public const string SALPAR = "SALPAR";
            /// <summary>Salmonella spp.</summary>
            public const string SALSPP = "SALSPP";
            /// <summary>Salmonella Typhi.</summary>
            public const string SALTYP = "SALTYP";
            /// <summary>Shigella spp.</summary>
            public const string SHISPP = "SHISPP";
            /// <summary>Staphylococcus aureus.</summary>
            public const string STAAUR = "STAAUR";
            /// <summary>Streptococcus pneumoniae.</summary>
            public const string STRPNE = "STRPNE";
        }
    }
}
