/*
 * The position in the field table (Globals.BacLinkFields) of each standard field, found by
 * ImportRoutines.FindStandardExportFields from the fields' output names. A value type: resetting
 * it to default sets every position to 0, meaning "not in the table".
 */
namespace TorroTec
{
    /// <summary>
    /// One field-table index per standard field; 0 when the field is not in the table.
    /// </summary>
    public struct Type_StandardFields
    {
        /// <summary>The country code field.</summary>
        public int Country;

        /// <summary>The laboratory code field.</summary>
        public int Laboratory;

        /// <summary>The origin field.</summary>
        public int Origin;

        /// <summary>The animal field.</summary>
        public int Animal;

        /// <summary>The patient identification number field.</summary>
        public int PatientNumber;

        /// <summary>The last name field.</summary>
        public int LastName;

        /// <summary>The first name field.</summary>
        public int FirstName;

        /// <summary>The full name field.</summary>
        public int FullName;

        /// <summary>The sex field.</summary>
        public int Sex;

        /// <summary>The date of birth field.</summary>
        public int DateOfBirth;

        /// <summary>The age field.</summary>
        public int Age;

        /// <summary>The patient type (age category) field.</summary>
        public int AgeCategory;

        /// <summary>The ward (location) field.</summary>
        public int Location;

        /// <summary>The institution field.</summary>
        public int Institution;

        /// <summary>The department field.</summary>
        public int Department;

        /// <summary>The ward type (location type) field.</summary>
        public int LocationType;

        /// <summary>The date of admission field.</summary>
        public int DateAdmission;

        /// <summary>The specimen number field.</summary>
        public int SpecimenNumber;

        /// <summary>The specimen date field.</summary>
        public int SpecimenDate;

        /// <summary>The specimen type field.</summary>
        public int SpecimenType;

        /// <summary>The local specimen code field.</summary>
        public int SpecimenTypeOriginal;

        /// <summary>The numeric specimen type field.</summary>
        public int SpecimenTypeNumber;

        /// <summary>The specimen reason field.</summary>
        public int SpecimenReason;

        /// <summary>The date of data entry field.</summary>
        public int DateOfData;

        /// <summary>The date finalized field.</summary>
        public int DateFinalized;

        /// <summary>The isolate number field.</summary>
        public int IsolateNumber;

        /// <summary>The organism field.</summary>
        public int Organism;

        /// <summary>The local organism code field.</summary>
        public int OrganismOriginal;

        /// <summary>The organism type field.</summary>
        public int OrganismType;

        /// <summary>The serotype field.</summary>
        public int Serotype;

        /// <summary>The beta-lactamase field.</summary>
        public int BetaLactamase;

        /// <summary>The ESBL field.</summary>
        public int ESBL;

        /// <summary>The carbapenem resistance field.</summary>
        public int Carbapenemase;

        /// <summary>The MRSA screening test field.</summary>
        public int MRSAScreeningTest;

        /// <summary>The inducible clindamycin resistance field.</summary>
        public int InducibleClindamycin;

        /// <summary>The MRSA field.</summary>
        public int MRSA;

        /// <summary>The VRE field.</summary>
        public int VRE;

        /// <summary>The BLNAR field.</summary>
        public int BLNAR;

        /// <summary>The AmpC field.</summary>
        public int AmpC;

        /// <summary>The data year field (veterinary data).</summary>
        public int DataYear;

        /// <summary>The data representativeness field (veterinary data).</summary>
        public int DataRepresentativeness;

        /// <summary>The surveillance programme field (veterinary data).</summary>
        public int SurveillanceProgram;

        /// <summary>The comment field.</summary>
        public int Comment;

        /// <summary>The antibiotic test method field.</summary>
        public int TestMethod;

        /// <summary>The antibiotic test guideline field.</summary>
        public int TestGuideline;

        /// <summary>One past the last field of the table: where the antibiotic results begin.</summary>
        public int Antibiotic;
    }
}
