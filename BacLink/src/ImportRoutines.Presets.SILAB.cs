/*
 * Builds the default import layout for one spreadsheet export by rewriting the shared global field
 * table in place. The single method first drops the personal-name, birth date, institution and
 * department fields, then sets the spreadsheet header that feeds each remaining standard field. It
 * then grows the table and appends 23 extra fields for sampling, location, animal and test
 * details, with the animal species field getting its own code list and dictionary. Last, it
 * replaces the global drug-column layout with one entry that names the drug and result columns.
 * Field indexes used later depend on this order of steps.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using MicrosoftVisual = Microsoft.VisualBasic;
using aslib = AMRIE.Library;
using ExcelDataReader;
using TorroTec;
using static BacLink.Globals;
using static BacLink.FormConfigurations_Lib;
using static BacLink.LoadRoutines;

namespace BacLink
{
    static partial class ImportRoutines
	{
		/// <summary>
		/// Klasa przypisywania domyślnych nazw pól i słowników
		/// </summary>
		private partial class FileFormatDefaultConfigurations
        {

            /// <summary>
            /// Works only through Globals, so it reads whatever field table is current when it runs
            /// and leaves the adjusted table there. Each call appends another 23 entries after the
            /// current last one. The steps must stay in order: removals first, then the standard
            /// index lookups, then the resize and the new definitions that index past the old end.
            /// </summary>
            public static void SILAB_Excel()
            {
                // Copies the table into a list so entries can be removed by position; arrays
                // cannot shrink in place.
                var fileFieldsList = Globals.BacLinkFields.ToList();

                // These seven common fields are taken out of the layout, so no column is mapped to
                // them for this file format.
                foreach (var fieldName in new[] { CommonFields.Origin.FullName,
                CommonFields.Origin.FirstName,
                CommonFields.Origin.LastName,
                CommonFields.Origin.MiddleName,
                CommonFields.Origin.DateOfBirth,
                CommonFields.Location.Institution,
                CommonFields.Location.Department })
                {
                    // The scan starts at index 1, so the entry at index 0 is never compared or
                    // removed.
                    for (int idx = 1; idx <= fileFieldsList.Count - 1; idx++)
                    {
                        // Both sides are turned from null into an empty string before comparing,
                        // so a null name and a null field name count as equal.
                        if ((fileFieldsList[idx].ExportField.dbName ?? "") == (fieldName ?? ""))
                        {
                            // Only the first entry with a matching database name is removed per
                            // field name; the break also stops the loop before the shifted
                            // positions are read.
                            fileFieldsList.RemoveAt(idx);
                            break;
                        }
                    }
                }

                // After this assignment every entry that followed a removed one sits at a lower
                // index than before.
                Globals.BacLinkFields = fileFieldsList.ToArray();

                // Runs after the removals and before the FieldNumber lookups below, since
                // positions in the table have just shifted.
                FindStandardExportFields();

                // Przypisz nazwy pól - baclink.txt oraz slowniki
                int idxField = Globals.BacLinkFields.Length - 1;

                // These assignments give the spreadsheet header text that feeds each standard
                // field. idxField, set just above, holds the last index of the reduced table and
                // is the base for the appended fields.
                Globals.BacLinkFields[Globals.FieldNumber.Laboratory].ImportField.LocalFieldName = "TESTING LAB";
                Globals.BacLinkFields[Globals.FieldNumber.Location].ImportField.LocalFieldName = "FARM/OCC. SENDER";
                Globals.BacLinkFields[Globals.FieldNumber.LocationType].ImportField.LocalFieldName = "LOCATION TYPE";
                Globals.BacLinkFields[Globals.FieldNumber.SpecimenNumber].ImportField.LocalFieldName = "SUBMISSION NUMBER";
                Globals.BacLinkFields[Globals.FieldNumber.SpecimenDate].ImportField.LocalFieldName = "SAMPLING DATE";
                // The same ORIGINAL MATERIAL column feeds both the specimen type and the original
                // specimen type, so both fields start from identical text.
                Globals.BacLinkFields[Globals.FieldNumber.SpecimenType].ImportField.LocalFieldName = "ORIGINAL MATERIAL";
                Globals.BacLinkFields[Globals.FieldNumber.SpecimenTypeOriginal].ImportField.LocalFieldName = "ORIGINAL MATERIAL";
                Globals.BacLinkFields[Globals.FieldNumber.AgeCategory].ImportField.LocalFieldName = "AGE CATEGORY";
                Globals.BacLinkFields[Globals.FieldNumber.Sex].ImportField.LocalFieldName = "SEX";
                Globals.BacLinkFields[Globals.FieldNumber.Age].ImportField.LocalFieldName = "AGE";
                Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.LocalFieldName = "ORGANISM";
                Globals.BacLinkFields[Globals.FieldNumber.TestMethod].ImportField.LocalFieldName = "METHOD";

                // Nowe definicje

                DictionaryInfo codeListInfo = default, codeDictInfo = default;

                // Grows the table by exactly the 23 fields defined below. For example, a reduced
                // table of 40 entries gives idxField 39 and a new length 63, leaving slots 40 to
                // 62 for the new definitions.
                Array.Resize(ref Globals.BacLinkFields, idxField + 23 + 1);
                // Every new field gets its slot through PlusPlus on idxField, so the order of
                // these calls fixes the order of the fields in the table.
                int idxIsolate = ImportRoutines.PlusPlus(ref idxField);

                // Arguments run: slot, table, spreadsheet header, display description, database
                // name, type, length, date format, then the code list and dictionary infos. Fields
                // without code lists all share the same default pair.
                modDatabaseRoutines.DefineBacLinkField(idxIsolate, ref Globals.BacLinkFields, VetFields.DataYear, "Data year", VetFields.DataYear, "TEXT", 4, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxDatRep = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxDatRep, ref Globals.BacLinkFields, VetFields.DataRepresentativeness, "Data representativeness", VetFields.DataRepresentativeness, "TEXT", 10, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxSurv = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxSurv, ref Globals.BacLinkFields, VetFields.SurveillanceProgram, "Surveillance program", VetFields.SurveillanceProgram, "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxLab = ImportRoutines.PlusPlus(ref idxField);
                // The spreadsheet header and the stored database name differ here: ACCEPTING LAB
                // is read into ACCEPTLAB.
                modDatabaseRoutines.DefineBacLinkField(idxLab, ref Globals.BacLinkFields, "ACCEPTING LAB", "Accepting laboratory", "ACCEPTLAB", "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxTestTypCode = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxTestTypCode, ref Globals.BacLinkFields, "TESTING SECTION CODE", "Testing section code", "TSTSECCODE", "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxTestTyp = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxTestTyp, ref Globals.BacLinkFields, "TESTING SECTION", "Testing section", "TEST_SECT", "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxPlan = ImportRoutines.PlusPlus(ref idxField);
                // Go by the header, not the variable name: this entry reads SAMPLING PURPOSE into
                // SAMP_PURP, and the next reads PLAN into SAMP_PLAN.
                modDatabaseRoutines.DefineBacLinkField(idxPlan, ref Globals.BacLinkFields, "SAMPLING PURPOSE", "Sampling purpose", "SAMP_PURP", "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxPurp = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxPurp, ref Globals.BacLinkFields, "PLAN", "Sampling plan", "SAMP_PLAN", "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxOwn = ImportRoutines.PlusPlus(ref idxField);
                // SENDER is stored as SAMPSENDER; the next entry reads the OWNER column into
                // OWNER.
                modDatabaseRoutines.DefineBacLinkField(idxOwn, ref Globals.BacLinkFields, "SENDER", "Sample sender", "SAMPSENDER", "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxOwnCode = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxOwnCode, ref Globals.BacLinkFields, "OWNER", "Owner", "OWNER", "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxMktCat = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxMktCat, ref Globals.BacLinkFields, "MARKET CATEGORY", "Market category", VetFields.MarketCategory, "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxProgr = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxProgr, ref Globals.BacLinkFields, "PRG.UNIT SAMPLE", "Progressive unit sample", "PRG_UNIT", "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxDateRec = ImportRoutines.PlusPlus(ref idxField);
                // Dates are declared as length-8 DATE values with the YYYYMMDD format, and this
                // one goes to the common date received field.
                modDatabaseRoutines.DefineBacLinkField(idxDateRec, ref Globals.BacLinkFields, "DATE RECEIVED", "Date received", CommonFields.Specimen.DateReceived, "DATE", 8, "YYYYMMDD", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);


                int idxDistrict = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxDistrict, ref Globals.BacLinkFields, "DISTRICT", "District", "DISTRICT", "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxRegion = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxRegion, ref Globals.BacLinkFields, "REGION", "Region", "REGION", "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxDipTank = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxDipTank, ref Globals.BacLinkFields, "DIP-TANK", "Dip tank", "DIP_TANK", "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxAnimalType = ImportRoutines.PlusPlus(ref idxField);
                // The species code list and code dictionary are built from this format's own
                // tables and tied to the animal species field's slot. They are made before the
                // field is defined because they are passed into its definition.
                DictionaryInfo speciesListInfo = ImportRoutines.CreateCodeListDictInfo(VetFields.AnimalSpecies, idxAnimalType, CodeListDictionaryConfiguration.FormModes.CodeList, SILAB_CodeListsAndDictionaries.Lists.AnimalSpecies, true);
                DictionaryInfo speciesDictInfo = ImportRoutines.CreateCodeListDictInfo(VetFields.AnimalSpecies, idxAnimalType, CodeListDictionaryConfiguration.FormModes.CodeDictionary, SILAB_CodeListsAndDictionaries.Dictionaries.AnimalSpecies, true);

                modDatabaseRoutines.DefineBacLinkField(idxAnimalType, ref Globals.BacLinkFields, "ORIGINAL SPECIES", "Animal species", VetFields.AnimalSpecies, "TEXT", 100, "", ref speciesListInfo, ref speciesDictInfo, showOnForm: true, availableToUser: true);
                // Runs after DefineBacLinkField, so the table passed in already holds the species
                // field. The list and the dictionary are each saved in their own mode.
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, VetFields.AnimalSpecies, speciesListInfo, new DictionaryInfoEntry[1]);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, VetFields.AnimalSpecies, speciesDictInfo, new DictionaryInfoEntry[1]);

                int idxAnimalBreed = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxAnimalBreed, ref Globals.BacLinkFields, "BREED", "Breed", "BREED", "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxAnimalTyp = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxAnimalTyp, ref Globals.BacLinkFields, "ANIMAL TYPE", "Animal type", VetFields.AnimalType, "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxSampId = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxSampId, ref Globals.BacLinkFields, "SAMPLE IDENTIFICATION", "Sample identification", "TEMPSAMPID", "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxTest = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxTest, ref Globals.BacLinkFields, "TEST", "Test name", "TESTNAME", "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                int idxDisease = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxDisease, ref Globals.BacLinkFields, "DISEASE", "Suspected disease", "DIS_SUSP", "TEXT", 100, "", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                // Like DATE RECEIVED, this is a length-8 DATE field with the YYYYMMDD format,
                // stored under DATE_RPRTD.
                int idxDateRepoeted = ImportRoutines.PlusPlus(ref idxField);
                modDatabaseRoutines.DefineBacLinkField(idxDateRepoeted, ref Globals.BacLinkFields, "DATE REPORTED", "Date reported", "DATE_RPRTD", "DATE", 8, "YYYYMMDD", ref codeListInfo, ref codeDictInfo, showOnForm: true, availableToUser: true);

                // Importowane kolumny leków
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[2];
                // The global drug layout is replaced with a new two-slot array, and only slot 1 is
                // filled here. The drug is named by the value in a column, not by one column per
                // drug.
                ref var drugFields = ref Globals.ImportFileDrugs[1];
                drugFields.DrugNameField = "ANTIBIOTIC";
                // RESULT SENTENCE is the main result column and SECOND RESULT SENTENCE the
                // qualitative one, both read next to the ANTIBIOTIC column.
                drugFields.DrugResultField = "RESULT SENTENCE";
                drugFields.DrugQualResultField = "SECOND RESULT SENTENCE";
                drugFields.DrugTestMethod = -1;
            }

        }

	}
}
