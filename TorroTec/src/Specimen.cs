/*
 * Specimen types: Specimen is one entry of the standard specimen list as read from the language
 * files; Type_Specimen is the same entry as the conversion keeps it, in a one-based value array
 * (Globals.CalnevioSpecimens) filled member by member.
 */
namespace TorroTec
{
    /// <summary>
    /// One standard specimen type, with its local-language and English code and name.
    /// </summary>
    public class Specimen
    {
        /// <summary>The specimen code in the current language.</summary>
        public string SpecimenCode { get; set; }

        /// <summary>The specimen code in English.</summary>
        public string SpecimenCodeEnglish { get; set; }

        /// <summary>The specimen name in the current language.</summary>
        public string SpecimenName { get; set; }

        /// <summary>The specimen name in English.</summary>
        public string SpecimenNameEnglish { get; set; }

        /// <summary>The number of the specimen type group, as text.</summary>
        public string SpecimenTypeNumber { get; set; }

        /// <summary>True when the specimen appears in the short list.</summary>
        public bool ShortList { get; set; }

        /// <summary>True when the specimen stands for its type group when a code is not listed in that group.</summary>
        public bool Primary { get; set; }
    }

    /// <summary>
    /// One standard specimen type as held during a conversion.
    /// </summary>
    public struct Type_Specimen
    {
        /// <summary>The specimen code in the current language.</summary>
        public string SpecimenCode;

        /// <summary>The specimen code in English.</summary>
        public string SpecimenCodeEnglish;

        /// <summary>The specimen name in the current language.</summary>
        public string SpecimenName;

        /// <summary>The specimen name in English.</summary>
        public string SpecimenNameEnglish;

        /// <summary>The number of the specimen type group, as text.</summary>
        public string SpecimenTypeNumber;

        /// <summary>"True" when the specimen appears in the short list (read with VB conversion rules).</summary>
        public string ShortList;

        /// <summary>True when the specimen stands for its type group when a code is not listed in that group.</summary>
        public bool Primary;
    }
}
