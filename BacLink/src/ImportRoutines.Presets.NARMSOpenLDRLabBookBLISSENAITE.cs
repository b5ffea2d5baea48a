/*
 * Fills the shared import configuration in Globals with preset mappings for several laboratory
 * export layouts. NARMS builds BacLinkFields from scratch, defining each field in turn. OpenLDR,
 * LabBook, BLIS and SENAITE instead edit entries of an already populated BacLinkFields through the
 * indices in FieldNumber, so they must run only after the standard field list exists. Every preset
 * also replaces ImportFileDrugs with a new array, and all but SENAITE name the drug columns
 * through slot 1. Because every method writes the same globals, whichever preset ran last decides
 * the mapping the importer sees.
 */
using System;
using System.Runtime.CompilerServices;

using AMRIE_Library;
using Microsoft.VisualBasic;
using TorroTec;
using static BacLink.Globals;
using static TorroTec.BacLinkConstants;
using static TorroTec.CommonFields;
using static TorroTec.LibraryConstants;
using static TorroTec.VetFields;

#pragma warning disable CS0219
namespace BacLink
{
	internal static partial class ImportRoutines
	{
		private partial class FileFormatDefaultConfigurations
		{
			/// <summary>
			/// Builds a complete 27-field layout rather than editing an existing one, so it needs
			/// no earlier setup, and it overwrites both BacLinkFields and ImportFileDrugs. Each
			/// DefineBacLinkField call gives one field its source column name, a second label, the
			/// output field, the type, the length and the date format.
			/// </summary>
			public static void NARMS()
			{
				// A and C are the top indices of the field array and the drug array; each array is
				// allocated with one slot more than its index.
				int A;
				int C;
				// Both DictionaryInfo locals start as default and are passed by ref to every
				// DefineBacLinkField call, so anything the callee writes into them is seen by the
				// calls that follow.
				DictionaryInfo D = default(DictionaryInfo);
				DictionaryInfo E = default(DictionaryInfo);

				// Preload some standard input=>output values for pre-configured import formats
				C = 1;
				// With C = 1 this gives two slots; the single drug-column mapping is written
				// through index 1 at the end of the method.
				Globals.ImportFileDrugs = new Type_ImportAntibioticFields[C + 1];
				A = 27;
				// A = 27 gives 28 slots for the 27 DefineBacLinkField calls below, so adding a
				// field here needs A raised as well to keep room for it.
				Globals.BacLinkFields = new Type_ImportExportFields[A + 1];
				// argCounter supplies each field's index through PlusPlus, so the order of fields
				// in the array follows the order of the calls below.
				int argCounter = 0;
				int argX = PlusPlus(ref argCounter);
				// The Sample_number column feeds the patient ID here and the specimen number
				// further down, so one source value fills both output fields.
				modDatabaseRoutines.DefineBacLinkField(argX, ref Globals.BacLinkFields, "Sample_number", "Patient number", Origin.PatientID, "TEXT", 20, "", ref D, ref E, true, true, "", "");
				int argX1 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX1, ref Globals.BacLinkFields, "System", "System", "SYSTEM", "TEXT", 6, "", ref D, ref E, true, true, "", "");
				int argX2 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX2, ref Globals.BacLinkFields, "Study", "Study", "STUDY", "TEXT", 10, "", ref D, ref E, true, true, "", "");
				int argX3 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX3, ref Globals.BacLinkFields, "Year", "Year", "YEAR", "TEXT", 4, "", ref D, ref E, true, true, "", "");
				int argX4 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX4, ref Globals.BacLinkFields, "Lab_section", "Lab_section", "LABSECTION", "TEXT", 5, "", ref D, ref E, true, true, "", "");
				int argX5 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX5, ref Globals.BacLinkFields, "Isolate_number", "Isolate_number", Hidden.IsolateNumber, "TEXT", 20, "", ref D, ref E, true, true, "", "");
				int argX6 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX6, ref Globals.BacLinkFields, "Sample_number", "Specimen number", "SPECNUM", "TEXT", 20, "", ref D, ref E, true, true, "", "");
				int argX7 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX7, ref Globals.BacLinkFields, "Organism", "Organism", Microbiology.Organism, "TEXT", 3, "", ref D, ref E, true, true, "", "");
				int argX8 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX8, ref Globals.BacLinkFields, "Genus", "Genus", "GENUS", "TEXT", 20, "", ref D, ref E, true, true, "", "");
				int argX9 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX9, ref Globals.BacLinkFields, "Species", "Animal species", VetFields.AnimalSpecies, "TEXT", 30, "", ref D, ref E, true, true, "", "");
				int argX10 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX10, ref Globals.BacLinkFields, "Serotype", "Serotype", Microbiology.Serotype, "TEXT", 30, "", ref D, ref E, true, true, "", "");
				int argX11 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX11, ref Globals.BacLinkFields, "Phagetype", "Phagetype", "PHAGETYPE", "TEXT", 10, "", ref D, ref E, true, true, "", "");
				int argX12 = PlusPlus(ref argCounter);
				// All three date columns are read with the M/D/Y pattern and a length of 8; a
				// source file in day-first order would need this string changed here and on the
				// next two date fields.
				modDatabaseRoutines.DefineBacLinkField(argX12, ref Globals.BacLinkFields, "Date_collected", "Specimen date", CommonFields.Specimen.SpecimenDate, "DATE", 8, "M/D/Y", ref D, ref E, true, true, "", "");
				int argX13 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX13, ref Globals.BacLinkFields, "Date_cultured", "Date_cultured", "DATE_CULT", "DATE", 8, "M/D/Y", ref D, ref E, true, true, "", "");
				int argX14 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX14, ref Globals.BacLinkFields, "Date_AST", "Date_AST", Microbiology.AST_Date, "DATE", 8, "M/D/Y", ref D, ref E, true, true, "", "");
				int argX15 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX15, ref Globals.BacLinkFields, "Status", "Status", "STATUS", "TEXT", 15, "", ref D, ref E, true, true, "", "");
				int argX16 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX16, ref Globals.BacLinkFields, "Category", "Category", "CATEGORY", "TEXT", 15, "", ref D, ref E, true, true, "", "");
				int argX17 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX17, ref Globals.BacLinkFields, "Source_species", "Source_species", "SOURCESPEC", "TEXT", 20, "", ref D, ref E, true, true, "", "");
				int argX18 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX18, ref Globals.BacLinkFields, "Product_class", "Product_class", "PROD_CLASS", "TEXT", 20, "", ref D, ref E, true, true, "", "");
				int argX19 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX19, ref Globals.BacLinkFields, "Sample_type", "Sample_type", "SAMP_TYPE", "TEXT", 20, "", ref D, ref E, true, true, "", "");
				int argX20 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX20, ref Globals.BacLinkFields, "Region", "Region", "REGION", "TEXT", 2, "", ref D, ref E, true, true, "", "");
				int argX21 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX21, ref Globals.BacLinkFields, "Set", "Set", "SET", "TEXT", 2, "", ref D, ref E, true, true, "", "");
				int argX22 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX22, ref Globals.BacLinkFields, "Size", "Size", "SIZE", "TEXT", 10, "", ref D, ref E, true, true, "", "");
				int argX23 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX23, ref Globals.BacLinkFields, "Isolation_method", "Isolation_method", "ISOL_METH", "TEXT", 4, "", ref D, ref E, true, true, "", "");
				int argX24 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX24, ref Globals.BacLinkFields, "Exclude", "Exclude", "EXCLUDE", "TEXT", 1, "", ref D, ref E, true, true, "", "");
				int argX25 = PlusPlus(ref argCounter);
				modDatabaseRoutines.DefineBacLinkField(argX25, ref Globals.BacLinkFields, "PLATECFG", "Plate_configuration", "PLATECFG", "TEXT", 8, "", ref D, ref E, true, true, "", "");
				int argX26 = PlusPlus(ref argCounter);
				// TESTTYPE is the only field in this preset passed false for both trailing boolean
				// flags; every other field passes true for both.
				modDatabaseRoutines.DefineBacLinkField(argX26, ref Globals.BacLinkFields, "TESTTYPE", "TESTTYPE", Microbiology.TestMethod, "TEXT", 1, "", ref D, ref E, false, false, "", "");
				// Slot 0 of ImportFileDrugs is not touched; the preset's one drug mapping goes
				// through index 1.
				ref Type_ImportAntibioticFields argImportFileDrug = ref ImportFileDrugs[1];
				argImportFileDrug.DrugNameField = "TEST";
				argImportFileDrug.DrugResultField = "RSLT";
				argImportFileDrug.DrugQualResultField = "CONCL";
				argImportFileDrug.DrugTestMethod = -1;
			}

			/// <summary>
			/// Adapts an existing standard field list instead of building one. Every line indexes
			/// BacLinkFields through FieldNumber, so the array must already be filled and long
			/// enough for those indices. Otherwise reading Length or writing an entry throws.
			/// </summary>
			public static void OpenLDR()
			{
				int A;
				int C;


				// Preload some standard input=>output values for pre-configured import formats
				A = Globals.BacLinkFields.Length - 1;
				C = 0;
				var argFieldNumber = FieldNumber;
				Globals.BacLinkFields[argFieldNumber.Laboratory].ImportField.LocalFieldName = "TestingFacilityCode";
				Globals.BacLinkFields[argFieldNumber.Institution].ImportField.LocalFieldName = "RequestingFacilityCode";
				Globals.BacLinkFields[argFieldNumber.Location].ImportField.LocalFieldName = "LIMSPointOfCareDesc";
				// Patient IDs get 20 characters on both the import side and the output column,
				// which keeps the two lengths equal.
				Globals.BacLinkFields[argFieldNumber.PatientNumber].ImportField.LocalFieldLength = 20;
				Globals.BacLinkFields[argFieldNumber.PatientNumber].ExportField.dbLength = 20;
				Globals.BacLinkFields[argFieldNumber.PatientNumber].ImportField.LocalFieldName = "EncryptedPatientID";
				var argFieldNumber1 = FieldNumber;
				Globals.BacLinkFields[argFieldNumber1.Age].ImportField.LocalFieldName = "AgeInYears";
				var argFieldNumber2 = FieldNumber;
				Globals.BacLinkFields[argFieldNumber2.Sex].ImportField.LocalFieldName = "HL7SexCode";
				var argFieldNumber3 = FieldNumber;
				Globals.BacLinkFields[argFieldNumber3.Country].ImportField.LocalFieldName = "CountryCode";
				Globals.BacLinkFields[FieldNumber.SpecimenNumber].ImportField.LocalFieldName = "RequestID";
				Globals.BacLinkFields[FieldNumber.SpecimenDate].ImportField.LocalFieldName = "SpecimenDateTime";
				Globals.BacLinkFields[FieldNumber.SpecimenType].ImportField.LocalFieldName = "LISMSSpecimenDesc";
				// The ORGANISM column feeds both the organism field and the original-organism
				// field, so the same source value lands in both.
				Globals.BacLinkFields[FieldNumber.Organism].ImportField.LocalFieldName = "ORGANISM";
				Globals.BacLinkFields[FieldNumber.OrganismOriginal].ImportField.LocalFieldName = "ORGANISM";
				Globals.BacLinkFields[FieldNumber.TestMethod].ImportField.LocalFieldName = "Methodology";
				// With C = 0 the target length A + C + 1 equals the current length, so the array
				// keeps its size: a 40-slot array has A = 39 and stays at 40. Raising C would
				// append empty slots that then need defining.
				System.Array.Resize(ref Globals.BacLinkFields, A + C + 1);
				// Preload some standard input=>output values for pre-configured import formats
				Globals.ImportFileDrugs = new Type_ImportAntibioticFields[1 + 1];
				ref Type_ImportAntibioticFields argImportFileDrug = ref ImportFileDrugs[1];
				argImportFileDrug.DrugNameField = "LIMSSubstanceName";
				argImportFileDrug.DrugResultField = "ASTValue";
				argImportFileDrug.DrugQualResultField = "ASTResult";
				argImportFileDrug.DrugTestMethod = -1;
			}

			/// <summary>
			/// Works like OpenLDR for an export whose column headers are in French. It renames
			/// existing standard fields by FieldNumber, so BacLinkFields must already be filled.
			/// </summary>
			public static void LabBook()
			{
				int A;
				int C;


				// Preload some standard input=>output values for pre-configured import formats
				A = Globals.BacLinkFields.Length - 1;
				C = 0;
				var argFieldNumber = FieldNumber;
				Globals.BacLinkFields[argFieldNumber.Laboratory].ImportField.LocalFieldName = "Laboratoire";
				// Patient number and, further down, isolate number each get a matching
				// 20-character import length and output length.
				Globals.BacLinkFields[FieldNumber.PatientNumber].ImportField.LocalFieldLength = 20;
				Globals.BacLinkFields[FieldNumber.PatientNumber].ExportField.dbLength = 20;
				Globals.BacLinkFields[FieldNumber.PatientNumber].ImportField.LocalFieldName = "Numéro d'identification";
				Globals.BacLinkFields[FieldNumber.LocationType].ImportField.LocalFieldName = "Type patient";
				
				Globals.BacLinkFields[FieldNumber.FullName].ImportField.LocalFieldName = "Nom et prénom";
				var argFieldNumber3 = FieldNumber;
				Globals.BacLinkFields[argFieldNumber3.DateOfBirth].ImportField.LocalFieldName = "Date de naissance";
				var argFieldNumber1 = FieldNumber;
				Globals.BacLinkFields[argFieldNumber1.Age].ImportField.LocalFieldName = "Age";
				var argFieldNumber2 = FieldNumber;
				Globals.BacLinkFields[argFieldNumber2.Sex].ImportField.LocalFieldName = "Sexe";
				Globals.BacLinkFields[FieldNumber.DateAdmission].ImportField.LocalFieldName = "Date d'admission";
				Globals.BacLinkFields[FieldNumber.SpecimenNumber].ImportField.LocalFieldName = "Isolate number";
				Globals.BacLinkFields[FieldNumber.IsolateNumber].ImportField.LocalFieldLength = 20;
				Globals.BacLinkFields[FieldNumber.IsolateNumber].ExportField.dbLength = 20;
				Globals.BacLinkFields[FieldNumber.IsolateNumber].ImportField.LocalFieldName = "Numéro de prélèvement";
				Globals.BacLinkFields[FieldNumber.SpecimenDate].ImportField.LocalFieldName = "Date de prélèvement";
				Globals.BacLinkFields[FieldNumber.SpecimenType].ImportField.LocalFieldName = "Type de prélèvement";
				// One source column fills both the organism field and the original-organism field.
				Globals.BacLinkFields[FieldNumber.Organism].ImportField.LocalFieldName = "Micro-organisme";
				Globals.BacLinkFields[FieldNumber.OrganismOriginal].ImportField.LocalFieldName = "Micro-organisme";
				Globals.BacLinkFields[FieldNumber.TestMethod].ImportField.LocalFieldName = "Methode de détermination";
				// C is 0, so the target length equals the current one and no fields are appended.
				System.Array.Resize(ref Globals.BacLinkFields, A + C + 1);
				// Preload some standard input=>output values for pre-configured import formats
				Globals.ImportFileDrugs = new Type_ImportAntibioticFields[1 + 1];
				ref Type_ImportAntibioticFields argImportFileDrug = ref ImportFileDrugs[1];
				argImportFileDrug.DrugNameField = "Nom de l'antibiotique";
				argImportFileDrug.DrugResultField = "Method value";
				argImportFileDrug.DrugQualResultField = "Resultat d'antibiotique";
				argImportFileDrug.DrugTestMethod = -1;
			}

			/// <summary>
			/// Renames existing standard fields for this export and then appends four extra fields.
			/// BacLinkFields must already hold the standard list before this runs.
			/// </summary>
			public static void BLIS()
			{
				// A starts as the last existing index and is advanced by PlusPlus once for each
				// appended field.
				int A = Globals.BacLinkFields.Length - 1;
				// C and D are shared by ref across the four DefineBacLinkField calls, in the same
				// way as the locals in NARMS.
				DictionaryInfo C = default(DictionaryInfo);
				DictionaryInfo D = default(DictionaryInfo);


				var argFieldNumber = FieldNumber;
				Globals.BacLinkFields[argFieldNumber.PatientNumber].ImportField.LocalFieldName = "Patient ID";
				Globals.BacLinkFields[FieldNumber.PatientNumber].ImportField.LocalFieldLength = 20;
				Globals.BacLinkFields[FieldNumber.PatientNumber].ExportField.dbLength = 20;
				Globals.BacLinkFields[FieldNumber.Institution].ImportField.LocalFieldName = "Facility Name";
				// Facility names are allowed 100 characters on both the import side and the output
				// side.
				Globals.BacLinkFields[FieldNumber.Institution].ImportField.LocalFieldLength = 100;
				Globals.BacLinkFields[FieldNumber.Institution].ExportField.dbLength = 100;
				Globals.BacLinkFields[FieldNumber.FullName].ImportField.LocalFieldName = "Name";
				// Display and export are switched on for the single full-name column and off for
				// the separate first-name and last-name fields, so only the combined name is shown
				// and written.
				Globals.BacLinkFields[FieldNumber.FullName].ImportField.IncludeInDisplay = true;
				Globals.BacLinkFields[FieldNumber.FullName].ImportField.IncludeInExport = true;
				Globals.BacLinkFields[FieldNumber.FirstName].ImportField.IncludeInDisplay = false;
				Globals.BacLinkFields[FieldNumber.FirstName].ImportField.IncludeInExport = false;
				Globals.BacLinkFields[FieldNumber.LastName].ImportField.IncludeInDisplay = false;
				Globals.BacLinkFields[FieldNumber.LastName].ImportField.IncludeInExport = false;
				Globals.BacLinkFields[FieldNumber.DateOfBirth].ImportField.LocalFieldName = "Date of Birth";
				var argFieldNumber1 = FieldNumber;
				Globals.BacLinkFields[argFieldNumber1.Sex].ImportField.LocalFieldName = "Sex";
				Globals.BacLinkFields[FieldNumber.DateAdmission].ImportField.LocalFieldName = "Registration Date";
				Globals.BacLinkFields[FieldNumber.SpecimenNumber].ImportField.LocalFieldName = "Specimen ID";
				Globals.BacLinkFields[FieldNumber.SpecimenDate].ImportField.LocalFieldName = "Sample Collection Date";
				Globals.BacLinkFields[FieldNumber.SpecimenType].ImportField.LocalFieldName = "Specimen Type";
				Globals.BacLinkFields[FieldNumber.Location].ImportField.LocalFieldName = "Sample Source";
				Globals.BacLinkFields[FieldNumber.Organism].ImportField.LocalFieldName = "Organism";
				Globals.BacLinkFields[FieldNumber.OrganismOriginal].ImportField.LocalFieldName = "Organism";
				Globals.BacLinkFields[FieldNumber.TestMethod].ImportField.LocalFieldName = "Method";
				// argExtraFields must match the four DefineBacLinkField calls below. For example,
				// with 40 existing fields A is 39 and the array grows to 44 slots.
				int argExtraFields = 4;
				// The resize must come before the definitions, since they write into the slots it
				// adds.
				System.Array.Resize(ref Globals.BacLinkFields, A + argExtraFields + 1);
				// Preload some standard input=>output values for custom import formats
				int X1 = PlusPlus(ref A);
				string argLocalFieldName = "Location";
				string argExcelFieldName = "City";
				string argdbFieldName = "CITY";
				modDatabaseRoutines.DefineBacLinkField(X1, ref Globals.BacLinkFields, argLocalFieldName, argExcelFieldName, argdbFieldName, "TEXT", 100, "", ref C, ref D, true, true, "", "");
				int X2 = PlusPlus(ref A);
				string argLocalFieldName1 = "Region";
				string argExcelFieldName1 = "Region";
				string argdbFieldName1 = "REGION";
				modDatabaseRoutines.DefineBacLinkField(X2, ref Globals.BacLinkFields, argLocalFieldName1, argExcelFieldName1, argdbFieldName1, "TEXT", 100, "", ref C, ref D, true, true, "", "");
				int X3 = PlusPlus(ref A);
				string argLocalFieldName2 = "District";
				string argExcelFieldName2 = "District";
				string argdbFieldName2 = "DISTRICT";
				modDatabaseRoutines.DefineBacLinkField(X3, ref Globals.BacLinkFields, argLocalFieldName2, argExcelFieldName2, argdbFieldName2, "TEXT", 100, "", ref C, ref D, true, true, "", "");
				int X4 = PlusPlus(ref A);
				string argLocalFieldName3 = "Sample Registration Date";
				string argExcelFieldName3 = "Date received";
				string argdbFieldName3 = CommonFields.Specimen.DateReceived;
				// The received date is read with a full date-and-time pattern, while its declared
				// length stays 8 like the other date fields.
				modDatabaseRoutines.DefineBacLinkField(X4, ref Globals.BacLinkFields, argLocalFieldName3, argExcelFieldName3, argdbFieldName3, "DATE", 8, "YYYY-MM-DD HH:mm:ss", ref C, ref D, true, true, "", "");
				// Preload some standard input=>output values for pre-configured import formats
				Globals.ImportFileDrugs = new Type_ImportAntibioticFields[1 + 1];
				ref Type_ImportAntibioticFields argImportFileDrug = ref ImportFileDrugs[1];
				argImportFileDrug.DrugNameField = "Antibiotic";
				argImportFileDrug.DrugResultField = "Measurement";
				argImportFileDrug.DrugQualResultField = "Interpretation";
				argImportFileDrug.DrugTestMethod = -1;
			}
			/// <summary>
			/// Only renames existing standard entries and widens two of them. It appends no fields
			/// and calls no resize, so BacLinkFields must already be filled, and every field it
			/// leaves alone keeps whatever an earlier setup gave it.
			/// </summary>
			public static void SENAITE()
			{
				var argFieldNumber = FieldNumber;
				Globals.BacLinkFields[argFieldNumber.Institution].ImportField.LocalFieldName = "Hospital";
				// Hospital names get 30 characters on both the import side and the output side.
				Globals.BacLinkFields[FieldNumber.Institution].ImportField.LocalFieldLength = 30;
				Globals.BacLinkFields[FieldNumber.Institution].ExportField.dbLength = 30;
				Globals.BacLinkFields[FieldNumber.PatientNumber].ImportField.LocalFieldName = "Medical record number";
				Globals.BacLinkFields[FieldNumber.PatientNumber].ImportField.LocalFieldLength = 20;
				Globals.BacLinkFields[FieldNumber.PatientNumber].ExportField.dbLength = 20;
				// Unlike BLIS, first and last names are mapped as separate columns, and the
				// display and export flags are left as they were.
				Globals.BacLinkFields[FieldNumber.FirstName].ImportField.LocalFieldName = "Patient first name";
				Globals.BacLinkFields[FieldNumber.LastName].ImportField.LocalFieldName = "Patient last name";
				var argFieldNumber3 = FieldNumber;
				Globals.BacLinkFields[argFieldNumber3.DateOfBirth].ImportField.LocalFieldName = "Birthdate";
				var argFieldNumber1 = FieldNumber;
				Globals.BacLinkFields[argFieldNumber1.Age].ImportField.LocalFieldName = "Age";
				var argFieldNumber2 = FieldNumber;
				Globals.BacLinkFields[argFieldNumber2.Sex].ImportField.LocalFieldName = "Sex";
				Globals.BacLinkFields[FieldNumber.Location].ImportField.LocalFieldName = "Ward";
				Globals.BacLinkFields[FieldNumber.DateAdmission].ImportField.LocalFieldName = "Date of admission";
				Globals.BacLinkFields[FieldNumber.SpecimenNumber].ImportField.LocalFieldName = "Accession number";
				Globals.BacLinkFields[FieldNumber.SpecimenDate].ImportField.LocalFieldName = "Collection date";
				Globals.BacLinkFields[FieldNumber.SpecimenType].ImportField.LocalFieldName = "Sample type";
				// The Microorganism column fills both the organism field and the original-organism
				// field.
				Globals.BacLinkFields[FieldNumber.Organism].ImportField.LocalFieldName = "Microorganism";
				Globals.BacLinkFields[FieldNumber.OrganismOriginal].ImportField.LocalFieldName = "Microorganism";
				// ImportFileDrugs is replaced with 91 new slots, and no drug columns are named in
				// them here.
				Globals.ImportFileDrugs = new Type_ImportAntibioticFields[91];
			}
		}
	}
}
