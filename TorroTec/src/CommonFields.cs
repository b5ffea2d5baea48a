/*
 * The names of the output data fields, grouped as the conversion and the viewers group them:
 * hidden bookkeeping fields, patient origin, location, specimen, microbiology, InFARM notes and
 * other fields. Each constant is the column name of the field in the output database and the
 * dbName the field table matches on, so the import presets, FindStandardExportFields, the code
 * lists and the exports all meet on the same text. Names are upper case and at most ten
 * characters, so they also fit a dBASE column; names written as literals elsewhere in the code
 * (DATE_FINAL, WARD_TYPE, PAT_TYPE, SPEC_REAS, FARM_TYPE, SEROTYPE, POOLEDSMPL, ISOL_NUM) are the
 * same text. CALNEVIO.CommonFields repeats the groups the database viewer names, pointing at the
 * same values, and VetFields holds the veterinary fields.
 */

namespace TorroTec
{
    /// <summary>
    /// Output field names shared by the conversion, the field configuration and the exports.
    /// </summary>
    public static class CommonFields
    {
        /// <summary>
        /// Most values one input row is split into; the reader sizes its value buffers from it.
        /// </summary>
        public const int MaximumSplitFieldCount = 1000;

        /// <summary>
        /// Fields the conversion fills itself rather than the user: country, laboratory, origin,
        /// isolate number and the derived type fields.
        /// </summary>
        public static class Hidden
        {
            /// <summary>Animal the isolate came from.</summary>
            public const string Animal = "ANIMAL";

            /// <summary>Three-letter country code.</summary>
            public const string Country_A = "COUNTRY_A";

            /// <summary>Laboratory code.</summary>
            public const string Laboratory = "LABORATORY";

            /// <summary>Origin of the isolate: h (human), a (animal), f (food), e (environment).</summary>
            public const string Origin = "ORIGIN";

            /// <summary>Isolate number within the specimen.</summary>
            public const string IsolateNumber = "ISOL_NUM";

            /// <summary>Organism type code (see <see cref="OrganismTypeCodes"/>).</summary>
            public const string OrganismType = "ORG_TYPE";

            /// <summary>Numeric code of the specimen type.</summary>
            public const string SpecimenTypeNumeric = "SPEC_TYPEN";

            /// <summary>Date the record was converted (always today).</summary>
            public const string DateOfDataEntry = "DATE_DATA";

            /// <summary>Date the laboratory result was finalized.</summary>
            public const string DateFinalized = "DATE_FINAL";
        }

        /// <summary>
        /// Patient fields.
        /// </summary>
        public static class Origin
        {
            /// <summary>Patient identification number.</summary>
            public const string PatientID = "PATIENT_ID";

            /// <summary>Last name.</summary>
            public const string LastName = "LAST_NAME";

            /// <summary>First name.</summary>
            public const string FirstName = "FIRST_NAME";

            /// <summary>Middle name.</summary>
            public const string MiddleName = "MID_NAME";

            /// <summary>Full name.</summary>
            public const string FullName = "FULL_NAME";

            /// <summary>Sex: m, f, o or u.</summary>
            public const string Sex = "SEX";

            /// <summary>Date of birth.</summary>
            public const string DateOfBirth = "DATE_BIRTH";

            /// <summary>Age, in years or with a d, w or m suffix.</summary>
            public const string Age = "AGE";

            /// <summary>Age group used by the surveillance exports.</summary>
            public const string AgeGroup = "AGE_GROUP";

            /// <summary>Patient type or age category (see <see cref="PatientTypes"/>).</summary>
            public const string PatientType = "PAT_TYPE";
        }

        /// <summary>
        /// Where the specimen was taken.
        /// </summary>
        public static class Location
        {
            /// <summary>Ward or location code.</summary>
            public const string Ward = "WARD";

            /// <summary>Institution code.</summary>
            public const string Institution = "INSTITUT";

            /// <summary>Department code.</summary>
            public const string Department = "DEPARTMENT";

            /// <summary>Location type (see <see cref="LocationTypes"/>).</summary>
            public const string WardType = "WARD_TYPE";

            /// <summary>Date of admission.</summary>
            public const string DateOfAdmission = "DATE_ADMIS";

            /// <summary>Origin of the infection (hospital or community) used by the exports.</summary>
            public const string InfectionOrigin = "INF_ORIGIN";

            /// <summary>Farm type.</summary>
            public const string FarmType = "FARM_TYPE";

            /// <summary>Latitude of the sampling site.</summary>
            public const string Latitude = "LATITUDE";

            /// <summary>Longitude of the sampling site.</summary>
            public const string Longitude = "LONGITUDE";
        }

        /// <summary>
        /// Specimen fields.
        /// </summary>
        public static class Specimen
        {
            /// <summary>Specimen number.</summary>
            public const string SpecimenNumber = "SPEC_NUM";

            /// <summary>Specimen date.</summary>
            public const string SpecimenDate = "SPEC_DATE";

            /// <summary>Specimen type code.</summary>
            public const string SpecimenType = "SPEC_TYPE";

            /// <summary>Specimen code as the laboratory wrote it.</summary>
            public const string LocalSpecimenCode = "SPEC_CODE";

            /// <summary>Reason the specimen was taken (see <see cref="SpecimenReasons"/>).</summary>
            public const string Reason = "SPEC_REAS";

            /// <summary>Date the specimen reached the laboratory.</summary>
            public const string DateReceived = "DATE_RECVD";

            /// <summary>Whether the sample was pooled.</summary>
            public const string PooledSampling = "POOLEDSMPL";
        }

        /// <summary>
        /// Organism and test fields.
        /// </summary>
        public static class Microbiology
        {
            /// <summary>Organism code.</summary>
            public const string Organism = "ORGANISM";

            /// <summary>Organism code as the laboratory wrote it.</summary>
            public const string LocalOrganismCode = "ORG_LOCAL";

            /// <summary>Serotype.</summary>
            public const string Serotype = "SEROTYPE";

            /// <summary>MRSA result.</summary>
            public const string MRSA = "MRSA";

            /// <summary>VRE result.</summary>
            public const string VRE = "VRE";

            /// <summary>Beta-lactamase result.</summary>
            public const string BetaLactamase = "BETA_LACT";

            /// <summary>ESBL result.</summary>
            public const string ESBL = "ESBL";

            /// <summary>Carbapenem resistance result.</summary>
            public const string CarbapenemResistance = "CARBAPENEM";

            /// <summary>MRSA screening test result.</summary>
            public const string MrsaScreeningTest = "MRSA_SCRN";

            /// <summary>Inducible clindamycin resistance result.</summary>
            public const string InducibleClindamycinResistance = "INDUC_CLI";

            /// <summary>Beta-lactamase negative ampicillin resistance (H. influenzae).</summary>
            public const string BLNAR = "BLNAR";

            /// <summary>AmpC production.</summary>
            public const string AmpC = "AMPC";

            /// <summary>Antibiotic test method.</summary>
            public const string TestMethod = "TEST_METH";

            /// <summary>Antibiotic test guideline.</summary>
            public const string TestGuideline = "GUIDELINES";

            /// <summary>Date of the susceptibility test.</summary>
            public const string AST_Date = "AST_DATE";
        }

        /// <summary>
        /// Notes fields of the InFARM exports.
        /// </summary>
        public static class InFARM
        {
            /// <summary>Notes on the origin.</summary>
            public const string OriginNotes = "ORIG_NOTES";

            /// <summary>Notes on the animal species.</summary>
            public const string SpeciesNotes = "SPCS_NOTES";

            /// <summary>Notes on the farm scale.</summary>
            public const string SpeciesScaleNotes = "SCALE_NOTE";

            /// <summary>Notes on the production type.</summary>
            public const string ProductionNotes = "PROD_NOTES";

            /// <summary>Notes on the market category.</summary>
            public const string MarketCategoryNotes = "MKT_NOTES";

            /// <summary>Notes on the specimen reason.</summary>
            public const string SpecimenReasonNotes = "REAS_NOTES";

            /// <summary>Notes on the specimen.</summary>
            public const string SpecimenNotes = "SMPL_NOTES";

            /// <summary>Resistance phenotype.</summary>
            public const string ResistancePhenotype = "RES_PHENO";

            /// <summary>Clone or strain code.</summary>
            public const string StrainCode = "STRAIN";

            /// <summary>Notes on the clone or strain.</summary>
            public const string StrainNotes = "STRN_NOTES";

            /// <summary>Notes on the guideline.</summary>
            public const string GuidelineNotes = "GUID_NOTES";
        }

        /// <summary>
        /// Fields that fit no other group.
        /// </summary>
        public static class Other
        {
            /// <summary>Free-text comment.</summary>
            public const string Comment = "COMMENT";
        }
    }

    /// <summary>
    /// Veterinary and food-chain fields.
    /// </summary>
    public static class VetFields
    {
        /// <summary>Animal species (see <see cref="TorroTec.AnimalSpecies"/>).</summary>
        public const string AnimalSpecies = "SPECIES";

        /// <summary>Animal type or use (see <see cref="AnimalTypes"/>).</summary>
        public const string AnimalType = "ANIM_TYPE";

        /// <summary>Market category (see <see cref="MarketCategories"/>).</summary>
        public const string MarketCategory = "MARKET_CAT";

        /// <summary>Year the data belong to.</summary>
        public const string DataYear = "DATA_YEAR";

        /// <summary>How representative the data are.</summary>
        public const string DataRepresentativeness = "DATA_REPR";

        /// <summary>Surveillance programme.</summary>
        public const string SurveillanceProgram = "SURV_PROG";
    }

    /// <summary>
    /// The output field names under the name the database viewer uses; every value is the one in
    /// <see cref="TorroTec.CommonFields"/>.
    /// </summary>
    public static class CALNEVIO
    {
        /// <summary>
        /// The same groups as <see cref="TorroTec.CommonFields"/>.
        /// </summary>
        public static class CommonFields
        {
            /// <summary>Hidden fields.</summary>
            public static class Hidden
            {
                /// <summary>Laboratory code.</summary>
                public const string Laboratory = global::TorroTec.CommonFields.Hidden.Laboratory;
            }

            /// <summary>Patient fields.</summary>
            public static class Origin
            {
                /// <summary>Patient identification number.</summary>
                public const string PatientID = global::TorroTec.CommonFields.Origin.PatientID;

                /// <summary>Last name.</summary>
                public const string LastName = global::TorroTec.CommonFields.Origin.LastName;

                /// <summary>First name.</summary>
                public const string FirstName = global::TorroTec.CommonFields.Origin.FirstName;

                /// <summary>Middle name.</summary>
                public const string MiddleName = global::TorroTec.CommonFields.Origin.MiddleName;

                /// <summary>Full name.</summary>
                public const string FullName = global::TorroTec.CommonFields.Origin.FullName;
            }

            /// <summary>Specimen fields.</summary>
            public static class Specimen
            {
                /// <summary>Specimen number.</summary>
                public const string SpecimenNumber = global::TorroTec.CommonFields.Specimen.SpecimenNumber;

                /// <summary>Specimen date.</summary>
                public const string SpecimenDate = global::TorroTec.CommonFields.Specimen.SpecimenDate;

                /// <summary>Specimen code as the laboratory wrote it.</summary>
                public const string LocalSpecimenCode = global::TorroTec.CommonFields.Specimen.LocalSpecimenCode;

                /// <summary>Time of day the specimen was taken, where a file has one.</summary>
                public const string SpecimenTime = "SPEC_TIME";
            }

            /// <summary>Organism fields.</summary>
            public static class Microbiology
            {
                /// <summary>Organism code.</summary>
                public const string Organism = global::TorroTec.CommonFields.Microbiology.Organism;

                /// <summary>Organism code as the laboratory wrote it.</summary>
                public const string LocalOrganismCode = global::TorroTec.CommonFields.Microbiology.LocalOrganismCode;
            }

            /// <summary>Other fields.</summary>
            public static class Other
            {
                /// <summary>Free-text comment.</summary>
                public const string Comment = global::TorroTec.CommonFields.Other.Comment;
            }
        }
    }
}
