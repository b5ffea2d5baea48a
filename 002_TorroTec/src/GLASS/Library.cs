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
            public const string ANORECTAL = "ANORECTAL";
            public const string BLOOD = "BLOOD";
            public const string CEREBROSPINAL_FLUID = "CEREBROSPINAL_FLUID";
            public const string LOWER_RESPIRATORY_TRACT = "LOWER_RESPIRATORY_TRACT";
            public const string PHARYNGEAL = "PHARYNGEAL";
            public const string STOOL = "STOOL";
            public const string URINE = "URINE";
            public const string UROGENITAL = "UROGENITAL";
        }

        /// <summary>
        /// Codes of the Gender and Origin columns; UNKNOWN is shared by both.
        /// </summary>
        public static class StratifierCodes
        {
            public const string UNKNOWN = "UNK";

            /// <summary>
            /// Where the infection was acquired, with the English names the exports show.
            /// </summary>
            public static class Origin
            {
                public const string Hospital = "H";
                public const string HospitalDescEnglish = "Hospital";
                public const string Community = "C";
                public const string CommunityDescEnglish = "Community";
            }

            /// <summary>
            /// The patient's sex.
            /// </summary>
            public static class Sex
            {
                public const string Male = "M";
                public const string Female = "F";
            }
        }

        /// <summary>
        /// Pathogen codes of the Pathogen column.
        /// </summary>
        public static class Pathogens
        {
            public const string ACISPP = "ACISPP";
            public const string ESCCOL = "ESCCOL";
            public const string HAEINF = "HAEINF";
            public const string KLEPNE = "KLEPNE";
            public const string NEIGON = "NEIGON";
            public const string NEIMEN = "NEIMEN";
            public const string PSEAER = "PSEAER";
            public const string SALPAR = "SALPAR";
            public const string SALSPP = "SALSPP";
            public const string SALTYP = "SALTYP";
            public const string SHISPP = "SHISPP";
            public const string STAAUR = "STAAUR";
            public const string STRPNE = "STRPNE";
        }
    }
}
