/*
 * Fills the shared import settings with ready-made values for one laboratory file layout at a
 * time. Each method in FileFormatDefaultConfigurations writes into the standard entries of
 * Globals.BacLinkFields, found through the indices in Globals.FieldNumber. For each entry it can
 * set the local column name, date format, display flag and database length. Most of the methods
 * then append extra fields to the end of that array. Every method then replaces
 * Globals.ImportFileDrugs with a new list whose slot 1 names the antibiotic columns. The methods
 * only write these globals, so the standard fields must already be in place before one is called.
 * The delegates set the signatures for reporting a conversion's sample rows, messages, progress,
 * row counts and new codes.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using TorroTec;
using static BacLink.modDatabaseRoutines;

namespace BacLink
{
    static partial class ImportRoutines
    {
        /// <summary>
        /// Carries a row count together with a table of sample data and a table of antibiotics.
        /// </summary>
        public delegate void ConversionInitialIsolateDisplayEventHandler(long rowCount, DataTable sampleDataTable, DataTable antibioticsTable);
        public delegate void ConversionMessageEventHandler(string message);
        /// <summary>
        /// Progress is passed as a whole number in percentCompleted.
        /// </summary>
        public delegate void ConversionProgressUpdateEventHandler(int percentCompleted);
        public delegate void ConversionRowCountUpdateEventHandler(long rowCount);
        public delegate void ConversionShowWaitCursorEventHandler();
        /// <summary>
        /// Carries the variable name and the local code, with the specimen number and patient ID
        /// that go with it.
        /// </summary>
        public delegate void NewCodeEventHandler(string variableName, string localCode, string specNum, string patientID);
        public delegate void ShowConversionProgressFormEventEventHandler();

        private partial class FileFormatDefaultConfigurations
        {
            /// <summary>
            /// Maps this layout's columns, including a full name column beside the separate last
            /// and first name columns. It widens the isolate number to 15 characters and the
            /// location to 30, and appends four text fields. Each call appends again, so a second
            /// call without rebuilding Globals.BacLinkFields leaves eight extra fields.
            /// </summary>
            public static void VitekObserva()
            {
                // A local copy of the index table, so each line below can name the standard field
                // it sets.
                Type_StandardFields FieldNr = Globals.FieldNumber;

                Globals.BacLinkFields[FieldNr.LastName].ImportField.LocalFieldName = "Last Name";
                Globals.BacLinkFields[FieldNr.FirstName].ImportField.LocalFieldName = "First Name";
                Globals.BacLinkFields[FieldNr.FullName].ImportField.LocalFieldName = "Patient Name";
                Globals.BacLinkFields[FieldNr.Sex].ImportField.LocalFieldName = "Gender";
                Globals.BacLinkFields[FieldNr.DateOfBirth].ImportField.LocalFieldName = "Birth Date";
                Globals.BacLinkFields[FieldNr.Age].ImportField.LocalFieldName = "Age at Admission";
                Globals.BacLinkFields[FieldNr.PatientNumber].ImportField.LocalFieldName = "Patient ID";
                Globals.BacLinkFields[FieldNr.SpecimenNumber].ImportField.LocalFieldName = "Accession Number";
                Globals.BacLinkFields[FieldNr.IsolateNumber].ImportField.LocalFieldName = "Isolate Number";
                // Length changes go to ExportField while column names go to ImportField, so one
                // entry holds both its source column and its database size.
                Globals.BacLinkFields[FieldNr.IsolateNumber].ExportField.dbLength = 15;
                Globals.BacLinkFields[FieldNr.Institution].ImportField.LocalFieldName = "Health Care Facility";
                Globals.BacLinkFields[FieldNr.Location].ImportField.LocalFieldName = "Location";
                Globals.BacLinkFields[FieldNr.Location].ExportField.dbLength = 30;
                Globals.BacLinkFields[FieldNr.Department].ImportField.LocalFieldName = "Clinical Service";
                Globals.BacLinkFields[FieldNr.SpecimenDate].ImportField.LocalFieldName = "Date Collected";
                Globals.BacLinkFields[FieldNr.SpecimenType].ImportField.LocalFieldName = "Source";
                Globals.BacLinkFields[FieldNr.Organism].ImportField.LocalFieldName = "Organism Name";
                // An empty local name leaves Serotype, BetaLactamase, Comment and Origin unmapped,
                // and it overwrites anything an earlier configuration set for them.
                Globals.BacLinkFields[FieldNr.Serotype].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[FieldNr.BetaLactamase].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[FieldNr.Comment].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[FieldNr.DateAdmission].ImportField.LocalFieldName = "Admission Date";
                Globals.BacLinkFields[FieldNr.Origin].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[FieldNr.TestMethod].ImportField.LocalFieldName = "Test Type";
                // Of the fields set here, only TestMethod gets IncludeInDisplay = true; the others
                // keep whatever flag they already had.
                Globals.BacLinkFields[FieldNr.TestMethod].ImportField.IncludeInDisplay = true;

                // UBound gives the highest index, not the length. With 51 entries it returns 50,
                // and the resize to 50 + 4 + 1 = 55 entries keeps the old ones and adds four new
                // slots, at indices 51 to 54.
                int offset = Information.UBound(Globals.BacLinkFields, 1);
                Array.Resize(ref Globals.BacLinkFields, offset + 4 + 1);

                // Both dictionary arguments are passed by reference with their default values, and
                // the same pair is reused for every added field.
                var dct = default(DictionaryInfo);
                var emptyDct = default(DictionaryInfo);

                // offset is passed by reference, so each PlusPlus call moves it on and the four
                // calls below take their indices from it in turn. The number of these calls has to
                // match the four slots made by the resize.
                int i = PlusPlus(ref offset);
                // Added as a TEXT field of 20 characters stored under NURS_SERV; the array itself
                // is passed by reference so the call fills the new slot in place.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Nursing Service", "Nursing Service", "NURS_SERV", "TEXT", 20, string.Empty, ref dct, ref emptyDct, true, true, "", "");

                i = PlusPlus(ref offset);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Specimen Site", "Specimen Site", "SPEC_SITE", "TEXT", 20, string.Empty, ref dct, ref emptyDct, true, true, "", "");

                i = PlusPlus(ref offset);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Bionumber", "Bionumber", "BIONUMBER", "TEXT", 20, string.Empty, ref dct, ref emptyDct, true, true, "", "");

                i = PlusPlus(ref offset);
                // Probability is limited to 3 characters, against 20 for the other three added
                // fields.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Probability", "Probability", "PROBABILTY", "TEXT", 3, string.Empty, ref dct, ref emptyDct, true, true, "", "");

                // A new two-slot array replaces any antibiotic column list set earlier. Only slot
                // 1 is filled; slot 0 keeps its default value.
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[2];
                // The ref local writes straight into the array element, so the assignments below
                // land in Globals.ImportFileDrugs itself.
                ref var lDrug = ref Globals.ImportFileDrugs[1];
                // These three names identify the columns holding the antibiotic name, its MIC
                // value and its interpretation.
                lDrug.DrugNameField = "Antibiotic Name";
                lDrug.DrugResultField = "Final MIC";
                lDrug.DrugQualResultField = "Final Category";
                // Every layout in this file sets DrugTestMethod to 1.
                lDrug.DrugTestMethod = 1;
            }

            /// <summary>
            /// Maps this layout's columns and reads its three date columns as month/day/year. It
            /// widens the patient ID to 20 characters and appends four fields, one of which is a
            /// date. Like VitekObserva, it appends again on every call.
            /// </summary>
            public static void Vitek_MAESTRIA()
            {
                Type_StandardFields FieldNr = Globals.FieldNumber;

                Globals.BacLinkFields[FieldNr.LastName].ImportField.LocalFieldName = "Patient Last Name";
                Globals.BacLinkFields[FieldNr.FirstName].ImportField.LocalFieldName = "Patient First Name";
                Globals.BacLinkFields[FieldNr.PatientNumber].ImportField.LocalFieldName = "Patient ID";
                Globals.BacLinkFields[FieldNr.PatientNumber].ExportField.dbLength = 20;
                Globals.BacLinkFields[FieldNr.SpecimenNumber].ImportField.LocalFieldName = "Lab ID";
                Globals.BacLinkFields[FieldNr.Sex].ImportField.LocalFieldName = "Sex";
                Globals.BacLinkFields[FieldNr.DateOfBirth].ImportField.LocalFieldName = "Patient Birthday";
                // The format is set on the same entry as the column name, so values in Patient
                // Birthday are read month first, then day, then year.
                Globals.BacLinkFields[FieldNr.DateOfBirth].ImportField.DateField.DateFormat = "M/D/Y";
                Globals.BacLinkFields[FieldNr.Age].ImportField.LocalFieldName = "Age";
                Globals.BacLinkFields[FieldNr.Location].ImportField.LocalFieldName = "Patient Location";
                Globals.BacLinkFields[FieldNr.DateAdmission].ImportField.LocalFieldName = "Patient Admission Date";
                Globals.BacLinkFields[FieldNr.DateAdmission].ImportField.DateField.DateFormat = "M/D/Y";
                Globals.BacLinkFields[FieldNr.Department].ImportField.LocalFieldName = "Department";
                Globals.BacLinkFields[FieldNr.SpecimenDate].ImportField.LocalFieldName = "Collection Date";
                Globals.BacLinkFields[FieldNr.SpecimenDate].ImportField.DateField.DateFormat = "M/D/Y";
                Globals.BacLinkFields[FieldNr.SpecimenType].ImportField.LocalFieldName = "Specimen Type Group";
                Globals.BacLinkFields[FieldNr.Organism].ImportField.LocalFieldName = "Organism Name";
                Globals.BacLinkFields[FieldNr.IsolateNumber].ImportField.LocalFieldName = "Isolate Number";
                Globals.BacLinkFields[FieldNr.Serotype].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[FieldNr.BetaLactamase].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[FieldNr.Comment].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[FieldNr.Origin].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[FieldNr.TestMethod].ImportField.LocalFieldName = "Method";
                Globals.BacLinkFields[FieldNr.TestMethod].ImportField.IncludeInDisplay = true;

                // addFields must equal the number of DefineBacLinkField calls below; a fifth added
                // field would need it raised to 5.
                int addFields = 4;

                // The resize keeps the existing entries and adds addFields slots after the old
                // upper bound; with an upper bound of 50 the array grows to 55 entries.
                int offset = Information.UBound(Globals.BacLinkFields, 1);
                Array.Resize(ref Globals.BacLinkFields, offset + addFields + 1);

                var dct = default(DictionaryInfo);
                var emptyDct = default(DictionaryInfo);

                int i = PlusPlus(ref offset);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Specimen Source", "Specimen Source", "SPEC_SRCE", "TEXT", 20, string.Empty, ref dct, ref emptyDct, true, true, "", "");

                i = PlusPlus(ref offset);
                // Testing Date is the one added DATE field, with length 8 and the same M/D/Y
                // format as the other dates in this layout.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Testing Date", "Testing Date", "TEST_DATE", "DATE", 8, "M/D/Y", ref dct, ref emptyDct, true, true, "", "");

                i = PlusPlus(ref offset);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Bio Number", "Bio Number", "BIONUMBER", "TEXT", 20, string.Empty, ref dct, ref emptyDct, true, true, "", "");

                i = PlusPlus(ref offset);
                // Percent Probability is limited to 3 characters here, while the Vitek_MYLA layout
                // allows 5.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Percent Probability", "Percent Probability", "PROBABILTY", "TEXT", 3, string.Empty, ref dct, ref emptyDct, true, true, "", "");

                // As in VitekObserva, the list is replaced and only slot 1 is filled.
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[2];
                ref var lDrug = ref Globals.ImportFileDrugs[1];
                lDrug.DrugNameField = "Drug  Name";  // note there are two spaces between "Drug" and "Name"
                lDrug.DrugResultField = "MIC";
                // The interpretation comes from the Result column and the numeric value from the
                // MIC column.
                lDrug.DrugQualResultField = "Result";
                lDrug.DrugTestMethod = 1;
            }

            /// <summary>
            /// Matches Vitek_MAESTRIA in every setting but four: the specimen type column is
            /// Specimen Type, Coded comments is mapped to Comment, the drug name column has a
            /// single space, and Percent Probability gets 5 characters.
            /// </summary>
            public static void Vitek_MYLA()
            {
                Type_StandardFields FieldNr = Globals.FieldNumber;

                Globals.BacLinkFields[FieldNr.LastName].ImportField.LocalFieldName = "Patient Last Name";
                Globals.BacLinkFields[FieldNr.FirstName].ImportField.LocalFieldName = "Patient First Name";
                Globals.BacLinkFields[FieldNr.PatientNumber].ImportField.LocalFieldName = "Patient ID";
                Globals.BacLinkFields[FieldNr.PatientNumber].ExportField.dbLength = 20;
                Globals.BacLinkFields[FieldNr.SpecimenNumber].ImportField.LocalFieldName = "Lab ID";
                Globals.BacLinkFields[FieldNr.Sex].ImportField.LocalFieldName = "Sex";
                Globals.BacLinkFields[FieldNr.DateOfBirth].ImportField.LocalFieldName = "Patient Birthday";
                Globals.BacLinkFields[FieldNr.DateOfBirth].ImportField.DateField.DateFormat = "M/D/Y";
                Globals.BacLinkFields[FieldNr.Age].ImportField.LocalFieldName = "Age";
                Globals.BacLinkFields[FieldNr.Location].ImportField.LocalFieldName = "Patient Location";
                Globals.BacLinkFields[FieldNr.DateAdmission].ImportField.LocalFieldName = "Patient Admission Date";
                Globals.BacLinkFields[FieldNr.DateAdmission].ImportField.DateField.DateFormat = "M/D/Y";
                Globals.BacLinkFields[FieldNr.Department].ImportField.LocalFieldName = "Department";
                Globals.BacLinkFields[FieldNr.SpecimenDate].ImportField.LocalFieldName = "Collection Date";
                Globals.BacLinkFields[FieldNr.SpecimenDate].ImportField.DateField.DateFormat = "M/D/Y";
                Globals.BacLinkFields[FieldNr.SpecimenType].ImportField.LocalFieldName = "Specimen Type";
                Globals.BacLinkFields[FieldNr.Organism].ImportField.LocalFieldName = "Organism Name";
                Globals.BacLinkFields[FieldNr.IsolateNumber].ImportField.LocalFieldName = "Isolate Number";
                Globals.BacLinkFields[FieldNr.Serotype].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[FieldNr.BetaLactamase].ImportField.LocalFieldName = string.Empty;
                // Unlike in Vitek_MAESTRIA, the comment field is mapped here rather than cleared.
                Globals.BacLinkFields[FieldNr.Comment].ImportField.LocalFieldName = "Coded comments";
                Globals.BacLinkFields[FieldNr.Origin].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[FieldNr.TestMethod].ImportField.LocalFieldName = "Method";
                Globals.BacLinkFields[FieldNr.TestMethod].ImportField.IncludeInDisplay = true;

                int addFields = 4;

                int offset = Information.UBound(Globals.BacLinkFields, 1);
                // As in Vitek_MAESTRIA, the four new slots must match the four DefineBacLinkField
                // calls that follow.
                Array.Resize(ref Globals.BacLinkFields, offset + addFields + 1);

                var dct = default(DictionaryInfo);
                var emptyDct = default(DictionaryInfo);

                int i = PlusPlus(ref offset);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Specimen Source", "Specimen Source", "SPEC_SRCE", "TEXT", 20, string.Empty, ref dct, ref emptyDct, true, true, "", "");

                i = PlusPlus(ref offset);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Testing Date", "Testing Date", "TEST_DATE", "DATE", 8, "M/D/Y", ref dct, ref emptyDct, true, true, "", "");

                i = PlusPlus(ref offset);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Bio Number", "Bio Number", "BIONUMBER", "TEXT", 20, string.Empty, ref dct, ref emptyDct, true, true, "", "");

                i = PlusPlus(ref offset);
                // Five characters here, against three in Vitek_MAESTRIA.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Percent Probability", "Percent Probability", "PROBABILTY", "TEXT", 5, string.Empty, ref dct, ref emptyDct, true, true, "", "");

                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[2];
                ref var lDrug = ref Globals.ImportFileDrugs[1];
                // Column names are matched as written, so this single-spaced name differs from the
                // double-spaced one in Vitek_MAESTRIA.
                lDrug.DrugNameField = "Drug Name";
                lDrug.DrugResultField = "MIC";
                lDrug.DrugQualResultField = "Result";
                lDrug.DrugTestMethod = 1;
            }

            /// <summary>
            /// Maps Spanish column names and reads dates day first. It widens the full name,
            /// patient ID, location and institution fields and maps a specimen reason column. No
            /// fields are appended, so Globals.BacLinkFields keeps its length and the method can be
            /// called again without growing it.
            /// </summary>
            public static void Vitek_REAL()
            {
                Type_StandardFields FieldNr = Globals.FieldNumber;

                Globals.BacLinkFields[FieldNr.LastName].ImportField.LocalFieldName = "Primer Apellido del Paciente";
                Globals.BacLinkFields[FieldNr.FirstName].ImportField.LocalFieldName = "Primer Nombre del Paciente";
                Globals.BacLinkFields[FieldNr.FullName].ImportField.LocalFieldName = "Apellidos y Nombres del Paciente";
                // Full names get 80 characters, since one column holds both surnames and given
                // names.
                Globals.BacLinkFields[FieldNr.FullName].ExportField.dbLength = 80;
                Globals.BacLinkFields[FieldNr.PatientNumber].ImportField.LocalFieldName = "Identificador de Paciente";
                Globals.BacLinkFields[FieldNr.PatientNumber].ExportField.dbLength = 20;
                Globals.BacLinkFields[FieldNr.SpecimenNumber].ImportField.LocalFieldName = "Código de barras";
                Globals.BacLinkFields[FieldNr.Sex].ImportField.LocalFieldName = "Género (Cód)";
                Globals.BacLinkFields[FieldNr.DateOfBirth].ImportField.LocalFieldName = "Fecha de Nacimiento del Paciente";
                // Dates here are read as day/month/year, the reverse of the Vitek_MAESTRIA and
                // Vitek_MYLA layouts.
                Globals.BacLinkFields[FieldNr.DateOfBirth].ImportField.DateField.DateFormat = "D/M/Y";
                Globals.BacLinkFields[FieldNr.Age].ImportField.LocalFieldName = "Edad";
                Globals.BacLinkFields[FieldNr.Location].ImportField.LocalFieldName = "Localización de Paciente";
                Globals.BacLinkFields[FieldNr.Location].ExportField.dbLength = 50;
                // The Origen column feeds Institution, not Origin; Origin is cleared further down.
                Globals.BacLinkFields[FieldNr.Institution].ImportField.LocalFieldName = "Origen";
                Globals.BacLinkFields[FieldNr.Institution].ExportField.dbLength = 50;
                Globals.BacLinkFields[FieldNr.SpecimenDate].ImportField.LocalFieldName = "Fecha de Extracción de la Muestra";
                Globals.BacLinkFields[FieldNr.SpecimenDate].ImportField.DateField.DateFormat = "D/M/Y";
                Globals.BacLinkFields[FieldNr.SpecimenType].ImportField.LocalFieldName = "Tipo de Muestra";
                Globals.BacLinkFields[FieldNr.Organism].ImportField.LocalFieldName = "Microorganismo";
                Globals.BacLinkFields[FieldNr.IsolateNumber].ImportField.LocalFieldName = "Secuencia de aislamiento";
                Globals.BacLinkFields[FieldNr.Serotype].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[FieldNr.BetaLactamase].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[FieldNr.Comment].ImportField.LocalFieldName = "Comentario del aislamiento";
                Globals.BacLinkFields[FieldNr.Origin].ImportField.LocalFieldName = string.Empty;
                // SpecimenReason is mapped only in this layout; Vitek_KERN sets it to an empty
                // name.
                Globals.BacLinkFields[FieldNr.SpecimenReason].ImportField.LocalFieldName = "Motivo";
                Globals.BacLinkFields[FieldNr.TestMethod].ImportField.LocalFieldName = "Método antibiograma";
                Globals.BacLinkFields[FieldNr.TestMethod].ImportField.IncludeInDisplay = true;

                // The antibiotic list is replaced as in the other layouts, with only slot 1
                // filled.
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[2];
                ref var lImportFileDrug = ref Globals.ImportFileDrugs[1];
                lImportFileDrug.DrugNameField = "Antibiótico (Cód)";
                // The result column name has two spaces between its first two words, and it must
                // match the file header as written.
                lImportFileDrug.DrugResultField = "Valor  Resultado antibiograma";
                lImportFileDrug.DrugQualResultField = "Resultado antibiograma (Cód)";
                lImportFileDrug.DrugTestMethod = 1;
            }

            /// <summary>
            /// Maps upper-case Spanish column names and reads dates day first. It widens the
            /// patient, specimen, location, institution and comment fields, and appends no fields.
            /// Institution as well as TestMethod is flagged for display.
            /// </summary>
            public static void Vitek_KERN()
            {
                Type_StandardFields FieldNr = Globals.FieldNumber;

                Globals.BacLinkFields[FieldNr.LastName].ImportField.LocalFieldName = "PACIENTE_APELLIDO";
                Globals.BacLinkFields[FieldNr.FirstName].ImportField.LocalFieldName = "PACIENTE_NOMBRE";
                Globals.BacLinkFields[FieldNr.FullName].ImportField.LocalFieldName = "COMPLETO";
                Globals.BacLinkFields[FieldNr.FullName].ExportField.dbLength = 80;  // largo para apellidos y nombres
                Globals.BacLinkFields[FieldNr.PatientNumber].ImportField.LocalFieldName = "PACIENTE_IDENTIFICACION";
                Globals.BacLinkFields[FieldNr.PatientNumber].ExportField.dbLength = 30;  // Aumenta el campo a 30 caracteres
                Globals.BacLinkFields[FieldNr.SpecimenNumber].ImportField.LocalFieldName = "MUESTRA_IDENTIFICACION";
                Globals.BacLinkFields[FieldNr.SpecimenNumber].ExportField.dbLength = 30;  // Aumenta el campo a 30 caracteres
                Globals.BacLinkFields[FieldNr.Sex].ImportField.LocalFieldName = "PACIENTE_SEXO";
                Globals.BacLinkFields[FieldNr.DateOfBirth].ImportField.LocalFieldName = "PACIENTE_FECHA_NAC";
                Globals.BacLinkFields[FieldNr.DateOfBirth].ImportField.DateField.DateFormat = "D/M/Y";
                Globals.BacLinkFields[FieldNr.Age].ImportField.LocalFieldName = "PACIENTE_EDAD";
                Globals.BacLinkFields[FieldNr.Location].ImportField.LocalFieldName = "SECTOR_CODEXT";
                Globals.BacLinkFields[FieldNr.Location].ExportField.dbLength = 50;  // Aumenta el campo a 50 caracteres
                // The display flag is set before the column name; the order does not matter, since
                // both are plain assignments to the same entry.
                Globals.BacLinkFields[FieldNr.Institution].ImportField.IncludeInDisplay = true;
                Globals.BacLinkFields[FieldNr.Institution].ImportField.LocalFieldName = "ORIGEN";
                Globals.BacLinkFields[FieldNr.Institution].ExportField.dbLength = 50;  // Aumenta el campo a 50 caracteres
                Globals.BacLinkFields[FieldNr.SpecimenDate].ImportField.LocalFieldName = "MUESTRA_FECHA_TOMA";
                Globals.BacLinkFields[FieldNr.SpecimenDate].ImportField.DateField.DateFormat = "D/M/Y";
                Globals.BacLinkFields[FieldNr.SpecimenType].ImportField.LocalFieldName = "MUESTRA_TIPO_DESCRIPCION";
                Globals.BacLinkFields[FieldNr.Organism].ImportField.LocalFieldName = "ORGANISMO";
                // Isolate numbers come from SECUENCIA_ID, keeping the default export length since
                // none is set here.
                Globals.BacLinkFields[FieldNr.IsolateNumber].ImportField.LocalFieldName = "SECUENCIA_ID";
                Globals.BacLinkFields[FieldNr.Serotype].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[FieldNr.BetaLactamase].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[FieldNr.Comment].ImportField.LocalFieldName = "COMENTARIO";
                Globals.BacLinkFields[FieldNr.Comment].ExportField.dbLength = 255;  // Threshold for comments
                Globals.BacLinkFields[FieldNr.Origin].ImportField.LocalFieldName = string.Empty;
                // An empty name clears any SpecimenReason mapping left by an earlier call such as
                // Vitek_REAL.
                Globals.BacLinkFields[FieldNr.SpecimenReason].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[FieldNr.TestMethod].ImportField.LocalFieldName = "TIPO_ATB";
                Globals.BacLinkFields[FieldNr.TestMethod].ImportField.IncludeInDisplay = true;

                // Campos específicos de resistencia:
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[2];
                // The ref local writes straight into slot 1 of the new array, as in the other
                // layouts.
                ref var lImportFileDrug = ref Globals.ImportFileDrugs[1];
                lImportFileDrug.DrugNameField = "CALNEVIO_CODIGO";
                // The numeric result here comes from ATB_HALO rather than from a column called
                // MIC; the interpretation comes from ATB_SENSIBILIDAD.
                lImportFileDrug.DrugResultField = "ATB_HALO";
                lImportFileDrug.DrugQualResultField = "ATB_SENSIBILIDAD";
                lImportFileDrug.DrugTestMethod = 1;
            }
        }

        /// <summary>
        /// Holds one antibiotic result as strings: drug code, name, potency, numeric result,
        /// interpretation, MIC modifier, test method and guideline. Every member starts as null
        /// until it is assigned.
        /// </summary>
        private struct Type_AntibioticResults
        {
            public string ResultDrugCode;
            public string ResultDrugName;
            public string ResultDrugPotency;
            public string ResultTestResult;
            public string ResultTestQualResult;
            public string ResultMicModifier;
            public string ResultTestMethod;
            public string ResultTestGuideline;
        }
    }
}
