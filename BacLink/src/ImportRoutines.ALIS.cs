/*
 * Configures the default import layout for one laboratory export by writing directly into the
 * shared Globals tables rather than returning anything. It first points existing standard fields
 * at the export's column headings and sets two date formats. It then grows Globals.BacLinkFields
 * by exactly seventeen slots and fills them with extra local fields through
 * modDatabaseRoutines.DefineBacLinkField. Finally it replaces Globals.ImportFileDrugs with a fresh
 * table that pairs each antibiotic column heading with a drug code and disk potency. The standard
 * fields must already be in Globals.BacLinkFields before this runs, since every step indexes into
 * or extends that array.
 */
using System;
using TorroTec;

namespace BacLink
{
	/// <summary>
	/// Shared module for ALIS.cs
	/// Initial values for all routines, databases, and software options.
	/// </summary>
	internal static partial class ImportRoutines
	{
		#region "Default values"
		/// <summary>
		/// File formats routines
		/// </summary>
		private partial class FileFormatDefaultConfigurations
		{
			#region "ALIS"
			/// <summary>
			/// Takes no arguments and mutates only Globals. Each call resizes BacLinkFields
			/// relative to its current length, so a second call appends another seventeen fields
			/// after the first set, while ImportFileDrugs is replaced outright each time.
			/// </summary>
			public static void ALIS()
			{
				// Applied only to the date-of-data field below; the admission date and the added
				// date fields pass the same pattern as separate literals.
				const string DEFAULT_DATE_DISPLAY_FORMAT = "YYYY-MM-DD";

				// A short local alias for the table of standard field indexes, so each line below
				// reads as a lookup into Globals.BacLinkFields by field number.
				Type_StandardFields calnevioFieldNumber = Globals.FieldNumber;
				// LocalFieldName holds the column heading expected in the import file for this
				// standard field.
				Globals.BacLinkFields[calnevioFieldNumber.Institution].ImportField.LocalFieldName = "Facility";
				// Widens the export column for the institution to 255 characters; the location
				// field below gets the same width.
				Globals.BacLinkFields[calnevioFieldNumber.Institution].ExportField.dbLength = 255;
				// The heading text, including the slash followed by a space, is stored exactly as
				// written.
				Globals.BacLinkFields[calnevioFieldNumber.Location].ImportField.LocalFieldName = "Department/ward/ Specialized clinic";
				Globals.BacLinkFields[calnevioFieldNumber.Location].ExportField.dbLength = 255;
				Globals.BacLinkFields[calnevioFieldNumber.Department].ImportField.LocalFieldName = "Department";
				Globals.BacLinkFields[calnevioFieldNumber.DateAdmission].ImportField.LocalFieldName = "Admission Date";
				// Sets the admission date pattern by direct assignment, whereas the date-of-data
				// field at the end of this block goes through DefineDateFormat.
				Globals.BacLinkFields[calnevioFieldNumber.DateAdmission].ImportField.DateField.DateFormat = "YYYY-MM-DD";
				Globals.BacLinkFields[calnevioFieldNumber.PatientNumber].ImportField.LocalFieldName = "Patient ID";
				Globals.BacLinkFields[calnevioFieldNumber.FullName].ImportField.LocalFieldName = "Patient Name";
				Globals.BacLinkFields[calnevioFieldNumber.LastName].ImportField.LocalFieldName = "last name";
				Globals.BacLinkFields[calnevioFieldNumber.FirstName].ImportField.LocalFieldName = "First Name";
				Globals.BacLinkFields[calnevioFieldNumber.DateOfBirth].ImportField.LocalFieldName = "D.O.B";
				Globals.BacLinkFields[calnevioFieldNumber.Age].ImportField.LocalFieldName = "Age";
				Globals.BacLinkFields[calnevioFieldNumber.Sex].ImportField.LocalFieldName = "Sex";
				Globals.BacLinkFields[calnevioFieldNumber.SpecimenDate].ImportField.LocalFieldName = "Date Collected";
				Globals.BacLinkFields[calnevioFieldNumber.SpecimenReason].ImportField.LocalFieldName = "Test Purpose";
				Globals.BacLinkFields[calnevioFieldNumber.SpecimenNumber].ImportField.LocalFieldName = "Sample ID";
				// The isolate number is read from the column headed "FACILITY ID".
				Globals.BacLinkFields[calnevioFieldNumber.IsolateNumber].ImportField.LocalFieldName = "FACILITY ID";
				Globals.BacLinkFields[calnevioFieldNumber.SpecimenType].ImportField.LocalFieldName = "Specimen Type";
				Globals.BacLinkFields[calnevioFieldNumber.Laboratory].ImportField.LocalFieldName = "Lab ID";
				// The organism field and the original-organism field on the next line both read
				// the same "Organism" column, so one source value fills both.
				Globals.BacLinkFields[calnevioFieldNumber.Organism].ImportField.LocalFieldName = "Organism";
				Globals.BacLinkFields[calnevioFieldNumber.OrganismOriginal].ImportField.LocalFieldName = "Organism";
				Globals.BacLinkFields[calnevioFieldNumber.Serotype].ImportField.LocalFieldName = "Serotype";
				Globals.BacLinkFields[calnevioFieldNumber.Comment].ImportField.LocalFieldName = "Comment";
				Globals.BacLinkFields[calnevioFieldNumber.DateOfData].ImportField.LocalFieldName = "date of data entry";
				// DefineDateFormat receives the DateField by reference and sets it in place from
				// the shared pattern constant.
				DefineDateFormat(DEFAULT_DATE_DISPLAY_FORMAT, ref Globals.BacLinkFields[calnevioFieldNumber.DateOfData].ImportField.DateField, false);
				// These five fields carry per-isolate resistance flags, each read from its own
				// column.
				Globals.BacLinkFields[calnevioFieldNumber.ESBL].ImportField.LocalFieldName = "ESBL";
				Globals.BacLinkFields[calnevioFieldNumber.MRSA].ImportField.LocalFieldName = "MRSA";
				Globals.BacLinkFields[calnevioFieldNumber.InducibleClindamycin].ImportField.LocalFieldName = "Inducible Clindamycin resistance";
				Globals.BacLinkFields[calnevioFieldNumber.Carbapenemase].ImportField.LocalFieldName = "Carbapenem resistance";
				Globals.BacLinkFields[calnevioFieldNumber.BetaLactamase].ImportField.LocalFieldName = "Beta lactamase resistance";
				// Both DictionaryInfo objects are created once and passed by reference to all
				// seventeen DefineBacLinkField calls below, so the same pair is shared across
				// every added field.
				DictionaryInfo dictInfo = new DictionaryInfo();
				DictionaryInfo dictInfoCommon = new DictionaryInfo();

				// icount starts as the last valid index, not the length, because every call below
				// pre-increments it before use.
				int icount = Globals.BacLinkFields.Length - 1;
				// Grows the array by exactly seventeen slots. For example, with 100 standard
				// fields icount is 99, the new length is 117, and the seventeen calls fill indexes
				// 100 through 116. Adding or removing a DefineBacLinkField call means changing 17
				// to match the number of calls.
				Array.Resize(ref Globals.BacLinkFields, (icount + 17) + 1);
				//Add more local fields to the import fields  array
				//_dateRecieved
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "Date Recieved", "Date received",
					TorroTec.CommonFields.Specimen.DateReceived, "DATE", 8, "YYYY-MM-DD", ref dictInfo, ref dictInfoCommon, true, true);
				// Each call passes the import column heading, a label, a field code, a type, a
				// width, a date pattern, the shared dictionaries and two true flags. DATE fields
				// get width 8 and the pattern, while TEXT fields pass an empty pattern.
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "PREPARATION DATE", "Preparation date",
					"X_PREPDATE", "DATE", 8, "YYYY-MM-DD", ref dictInfo, ref dictInfoCommon, true, true);
				//_district 
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "District", "District",
					"DISTRICT", "TEXT", 100, string.Empty, ref dictInfo, ref dictInfoCommon, true, true);
				//_whofacility
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "IDENTIFIED ORGANISM AT FACILITY", "Facility organism",
					"X_FAC_ORGA", "TEXT", 100, string.Empty, ref dictInfo, ref dictInfoCommon, true, true);
				// Free-text clinical fields in this group get the 255-character maximum width used
				// throughout the list.
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "Clinical Notes", "Clinical notes",
					"X_CLINNOTE", "TEXT", 255, string.Empty, ref dictInfo, ref dictInfoCommon, true, true);
				//_comorbidities 
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "COMORBIDITIES", "Comorbidities",
					"X_COMORBID", "TEXT", 255, string.Empty, ref dictInfo, ref dictInfoCommon, true, true);
				//_40_48 
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "Hospitalized for more than 2 days (48 hours) at time of specimen collection?",
					"Collected >48 hours", "X_HOSP48HR", "TEXT", 1, string.Empty, ref dictInfo, ref dictInfoCommon, true, true);
				//_abx 
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "On Antibiotics", "On antibiotics",
					"X_ON_ABX", "TEXT", 1, string.Empty, ref dictInfo, ref dictInfoCommon, true, true);
				//_abx_days 
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "Days on Antibiotics", "Days on antibiotics",
					"X_ABX_DAYS", "TEXT", 3, string.Empty, ref dictInfo, ref dictInfoCommon, true, true);
				//_abx_list 
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "List of Drugs", "List of Drugs",
					"X_ABX_LIST", "TEXT", 255, string.Empty, ref dictInfo, ref dictInfoCommon, true, true);
				//		_presumptive_dx 
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "PRESUMPTIVE DIAGNOSIS", "Presumptive diagnosis",
					"X_PREDIAGN", "TEXT", 255, string.Empty, ref dictInfo, ref dictInfoCommon, true, true);
				//_nationality 
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "Nationality", "Nationality",
					"X_NATNLTY", "TEXT", 255, string.Empty, ref dictInfo, ref dictInfoCommon, true, true);
				//_village 
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "Village", "Village",
					"VILLAGE", "TEXT", 255, string.Empty, ref dictInfo, ref dictInfoCommon, true, true);
				//_sub_county 
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "Subcounty", "Subcounty",
					"X_SUBCNTY", "TEXT", 255, string.Empty, ref dictInfo, ref dictInfoCommon, true, true);
				//_admit_hcf 
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "Transfered from  another Health Facility", "Transfered from another facility",
					"X_TF_FACIL", "TEXT", 255, string.Empty, ref dictInfo, ref dictInfoCommon, true, true);
				//_admit_hcf_name 
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "Health Facility Transferred from", "Health facility transferred from",
					"X_TF_FACID", "TEXT", 255, string.Empty, ref dictInfo, ref dictInfoCommon, true, true);
				//_occupation 
				modDatabaseRoutines.DefineBacLinkField(++icount, ref Globals.BacLinkFields, "Occupation", "Occupation",
					"X_OCCUPATN", "TEXT", 255, string.Empty, ref dictInfo, ref dictInfoCommon, true, true);
				// Replaces any previous drug table with 54 slots. Because i is pre-incremented
				// from 0, slot 0 is never filled and the 53 drugs occupy indexes 1 through 53, so
				// adding a drug means enlarging this array.
				Globals.ImportFileDrugs = new Type_ImportAntibioticFields[54];
				// The counter advances only on each DrugResultField line; the code and potency
				// lines that follow reuse the same i, so each group of three must stay in this
				// order.
				int i = 0;
				//Antibiotics
				Globals.ImportFileDrugs[++i].DrugResultField = "Amikacin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "AMK";
				// Potencies are plain strings that include the micro sign and the unit, for
				// example 30 followed by µg.
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				// Heading spellings are kept exactly as stored, such as this one and the doubled
				// spaces in some later headings.
				Globals.ImportFileDrugs[++i].DrugResultField = "Amoxycillin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "AMX";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Ampicillin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "AMP";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "10µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Ampicillin/Sulbactam";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "SAM";
				// Combination drugs write both component strengths separated by a slash, here 10
				// and 10 followed by µg.
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "10/10µg";
				// This heading carries the code in brackets after a brand name, while the code
				// field itself holds only the code.
				Globals.ImportFileDrugs[++i].DrugResultField = "Augmentin (AMC)";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "AMC";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "20/10µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Azithromycin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "AZM";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "15µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Aztreonam";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "ATM";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Cefazolin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "CZO";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Cefepime";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "FEP";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Cefixime";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "CFM";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "5µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Cefoperazone/Sulbactam";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "CSL";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30/15µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Cefotaxime";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "CTX";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Cefoxitin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "FOX";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Ceftaroline";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "CPT";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Ceftazidime";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "CAZ";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Ceftriaxone";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "CRO";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Cefuroxime (Oral)";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "CXM";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Chloramphenicol";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "CHL";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Ciprofloxacin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "CIP";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "5µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Clindamycin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "CLI";
				// Some drugs use non-30 strengths, such as 2µg here; each entry is set
				// individually with no shared default.
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "2µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Colistin (COL)";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "COL";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "10µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Daptomycin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "DAP";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Doripenem";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "DOR";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "10µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Doxycycline (DOX)";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "DOX";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Ertapenem";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "ETP";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "10µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Erythromycin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "ERY";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "15µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Gentamicin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "GEN";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "10µg";
				// The high-level gentamicin column maps to its own code with a 120µg potency,
				// separate from the plain gentamicin entry just above.
				Globals.ImportFileDrugs[++i].DrugResultField = "High level Gentamicin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "GEH";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "120µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Imipenem";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "IPM";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "10µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Kanamycin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "KAN";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Levofloxacin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "LVX";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "5µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Linezolid";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "LNZ";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Loracarbef";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "LOR";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				// This heading is stored exactly as given and maps to the MEC code.
				Globals.ImportFileDrugs[++i].DrugResultField = "Mecilliam";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "MEC";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "10µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Meropenem";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "MEM";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "10µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Minocycline";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "MNO";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Nalidixic acid";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "NAL";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Nitrofurantoin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "NIT";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "300µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Oxacillin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "OXA";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "1µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Penicillin G";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "PEN";
				// The only potency in the table expressed in units rather than µg.
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "10units";
				Globals.ImportFileDrugs[++i].DrugResultField = "Piperacillin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "PIP";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "100µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Piperacillin-tazobactam";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "TZP";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "100/10µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Rifampin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "RIF";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "5µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Streptomycin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "STR";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "10µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Spectinomycin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "SPT";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "100µg";
				// The heading contains two spaces before the bracketed code, kept as stored text.
				Globals.ImportFileDrugs[++i].DrugResultField = "Teicoplanin  (TEC)";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "TEC";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Tetracycline";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "TCY";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Ticarcillin- Clavulanate";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "TCC";
				// This potency mixes a slash and a range in one string, so anything reading it
				// must not expect a single number per component.
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "75/10-15µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Tigecycline  (TIG)";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "TGC";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "15µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Tobramycin (TOB)";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "TOB";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "10µg";
				Globals.ImportFileDrugs[++i].DrugResultField = "Trimethoprim";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "TMP";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "5µg";
				// The strength string has decimal parts on both sides of the slash.
				Globals.ImportFileDrugs[++i].DrugResultField = "Trimethoprim-sulfamethoxazole (SXT)";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "SXT";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "1.25/23.75µg";
				// The 53rd and final entry, filling index 53, which is the last slot of the
				// 54-element array.
				Globals.ImportFileDrugs[++i].DrugResultField = "Vancomycin";
				Globals.ImportFileDrugs[i].DrugCalnevioCode = "VAN";
				Globals.ImportFileDrugs[i].DrugCalnevioPotency = "30µg";
			}
		}
		#endregion
		#endregion
	}
}
