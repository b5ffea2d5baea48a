/*
 * Fills in the default import settings for two source layouts by writing into the shared
 * Globals.BacLinkFields array and Globals.BaclinkConfig. InFARM maps local column names onto
 * standard fields and widens several identifier lengths to 255. It also attaches a code list and a
 * code dictionary to each coded field and writes each of them to a temp file. It then hides the
 * patient demographic fields, grows the field array by 21 and defines extra farm and animal fields
 * in the new slots. SirScan only sets local column names for a French-language layout, clearing
 * those the layout does not have. Both methods index the array through Globals.FieldNumber, so the
 * standard fields must already be defined before either runs.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;
using TorroTec;
using static BacLink.modMain;

namespace BacLink
{
    internal static partial class ImportRoutines
    {
        /// <summary>
        /// Holds one static method per source layout, and each method only writes into the shared
        /// globals. The methods share no state with each other, so a layout's defaults are just
        /// whatever that method assigns.
        /// </summary>
        private partial class FileFormatDefaultConfigurations
        {
            public static void InFARM()
            {

                // Add appends to each list, so any guideline codes already present stay ahead of
                // CLSI and EUCAST.
                Globals.BaclinkConfig.ImportFile.TestGuidelines = BacLinkGuidelineCodes.Multiple; // this is the order that guidelines must be imported to provide fallback to alternative guidelines
                Globals.BaclinkConfig.CLSI_GuidelineCodes.Add(BacLinkGuidelineCodes.CLSI);
                Globals.BaclinkConfig.EUCAST_GuidelineCodes.Add(BacLinkGuidelineCodes.EUCAST);
                // fn supplies the index of each standard field inside Globals.BacLinkFields, and
                // every lookup below goes through it.
                var fn = Globals.FieldNumber;
                // For the identifier fields here, the import length and the export dbLength are
                // both set to 255, so the same width applies on the way in and on the way out.
                Globals.BacLinkFields[fn.PatientNumber].ImportField.LocalFieldName = "ID_ANIMAL";
                Globals.BacLinkFields[fn.PatientNumber].ImportField.LocalFieldLength = 255;
                Globals.BacLinkFields[fn.PatientNumber].ExportField.dbLength = 255;
                Globals.BacLinkFields[fn.Laboratory].ImportField.LocalFieldName = "ID_LAB";
                Globals.BacLinkFields[fn.Laboratory].ImportField.LocalFieldLength = 255;
                Globals.BacLinkFields[fn.Laboratory].ExportField.dbLength = 255;
                // Location, specimen date, specimen type, organism, test method and guideline get
                // only a column name and keep their existing lengths.
                Globals.BacLinkFields[fn.Location].ImportField.LocalFieldName = "ID_SITE";
                Globals.BacLinkFields[fn.SpecimenDate].ImportField.LocalFieldName = "SPECIMEN_DATE";
                Globals.BacLinkFields[fn.SpecimenType].ImportField.LocalFieldName = "SPECIMEN";
                Globals.BacLinkFields[fn.SpecimenNumber].ImportField.LocalFieldName = "ID_SAMPLE";
                Globals.BacLinkFields[fn.SpecimenNumber].ImportField.LocalFieldLength = 255;
                Globals.BacLinkFields[fn.SpecimenNumber].ExportField.dbLength = 255;
                Globals.BacLinkFields[fn.Organism].ImportField.LocalFieldName = "MICROORG";
                Globals.BacLinkFields[fn.TestMethod].ImportField.LocalFieldName = "MET_AST";
                Globals.BacLinkFields[fn.IsolateNumber].ImportField.LocalFieldName = "ID_ISOLATE";
                Globals.BacLinkFields[fn.IsolateNumber].ImportField.LocalFieldLength = 255;
                Globals.BacLinkFields[fn.IsolateNumber].ExportField.dbLength = 255;
                Globals.BacLinkFields[fn.TestGuideline].ImportField.LocalFieldName = "GUIDELINE";
                // The local alias is used both for the column name and for the code list and
                // dictionary assignments that follow.
                ref var ImpExpField_LocationType = ref Globals.BacLinkFields[fn.LocationType];
                ImpExpField_LocationType.ImportField.LocalFieldName = "ORIGIN";
                var FormMode = CodeListDictionaryConfiguration.FormModes.CodeList;
                // The code list is built inside the argument list: the result of
                // CreateCodeListDictInfo is stored on ExportField.CodeList, and that same object
                // is passed on to be saved. The last argument is a one-element DictionaryInfoEntry
                // array whose only entry is the default value.
                CodeFileLibrary.SaveUserCodesToTempFile(FormMode, Globals.BacLinkFields, CommonFields.Location.WardType,
                    ImpExpField_LocationType.ExportField.CodeList = CreateCodeListDictInfo(CommonFields.Location.WardType, fn.LocationType, CodeListDictionaryConfiguration.FormModes.CodeList, InFARM_CodeListsAndDictionaries.Lists.LocationType, true), new DictionaryInfoEntry[1]);
                // FormMode is switched before the second save, so the same field gets a dictionary
                // built from the Dictionaries set rather than the Lists set.
                FormMode = CodeListDictionaryConfiguration.FormModes.CodeDictionary;
                CodeFileLibrary.SaveUserCodesToTempFile(FormMode, Globals.BacLinkFields, CommonFields.Location.WardType,
                    ImpExpField_LocationType.ExportField.CodeDictionary = CreateCodeListDictInfo(CommonFields.Location.WardType, fn.LocationType, CodeListDictionaryConfiguration.FormModes.CodeDictionary, InFARM_CodeListsAndDictionaries.Dictionaries.LocationType, true), new DictionaryInfoEntry[1]);

                // Specimen reason follows the same list-then-dictionary pair, built from the
                // REASON column.
                ref var ImpExpField_SpecimenReason = ref Globals.BacLinkFields[fn.SpecimenReason];
                ImpExpField_SpecimenReason.ImportField.LocalFieldName = "REASON"; //this is not a standard test field, but included for information
                FormMode = CodeListDictionaryConfiguration.FormModes.CodeList;
                CodeFileLibrary.SaveUserCodesToTempFile(FormMode, Globals.BacLinkFields, CommonFields.Specimen.Reason,
                    ImpExpField_SpecimenReason.ExportField.CodeList = CreateCodeListDictInfo(CommonFields.Specimen.Reason, fn.SpecimenReason, CodeListDictionaryConfiguration.FormModes.CodeList, InFARM_CodeListsAndDictionaries.Lists.SpecimenReason, true), new DictionaryInfoEntry[1]);
                FormMode = CodeListDictionaryConfiguration.FormModes.CodeDictionary;
                CodeFileLibrary.SaveUserCodesToTempFile(FormMode, Globals.BacLinkFields, CommonFields.Specimen.Reason,
                    ImpExpField_SpecimenReason.ExportField.CodeDictionary = CreateCodeListDictInfo(CommonFields.Specimen.Reason, fn.SpecimenReason, CodeListDictionaryConfiguration.FormModes.CodeDictionary, InFARM_CodeListsAndDictionaries.Dictionaries.SpecimenReason, true), new DictionaryInfoEntry[1]);

                // Serotype comes from a separate column, MICROORG_SEROTYPE, and gets its own list
                // and dictionary pair.
                ref var ImpExpField_Serotype = ref Globals.BacLinkFields[fn.Serotype];
                ImpExpField_Serotype.ImportField.LocalFieldName = "MICROORG_SEROTYPE";
                FormMode = CodeListDictionaryConfiguration.FormModes.CodeList;
                CodeFileLibrary.SaveUserCodesToTempFile(FormMode, Globals.BacLinkFields, CommonFields.Microbiology.Serotype,
                    ImpExpField_Serotype.ExportField.CodeList = CreateCodeListDictInfo(CommonFields.Microbiology.Serotype, fn.Serotype, CodeListDictionaryConfiguration.FormModes.CodeList, InFARM_CodeListsAndDictionaries.Lists.Serotype, true), new DictionaryInfoEntry[1]);
                FormMode = CodeListDictionaryConfiguration.FormModes.CodeDictionary;
                CodeFileLibrary.SaveUserCodesToTempFile(FormMode, Globals.BacLinkFields, CommonFields.Microbiology.Serotype,
                    ImpExpField_Serotype.ExportField.CodeDictionary = CreateCodeListDictInfo(CommonFields.Microbiology.Serotype, fn.Serotype, CodeListDictionaryConfiguration.FormModes.CodeDictionary, InFARM_CodeListsAndDictionaries.Dictionaries.Serotype, true), new DictionaryInfoEntry[1]);

                // remove unused fields
                foreach (int i in new[] { fn.FirstName, fn.LastName, fn.FullName, fn.Sex, fn.DateOfBirth, fn.Age })
                {
                    // Only the display and export flags are cleared. The entries stay in the
                    // array, so every index in fn still points at the same field.
                    ref var fld = ref Globals.BacLinkFields[i].ImportField;
                    fld.IncludeInDisplay = false;
                    fld.IncludeInExport = false;
                }

                // ADDITIONAL FIELDS specific to BacLink
                TorroTec.DictionaryInfo codeList = new DictionaryInfo(), codeDict = new DictionaryInfo();

                // idx starts at the last existing index, and the resize adds exactly 21 slots. For
                // example, with 60 fields idx is 59, the new length is 81, and the ++idx calls
                // below fill indexes 60 through 80. Each call appends a further 21 entries, and
                // the number of DefineBacLinkField calls below must stay at 21 to match the
                // resize.
                int idx = Globals.BacLinkFields.Length - 1;
                System.Array.Resize(ref Globals.BacLinkFields, idx + 21 + 1);

                // Pre-incrementing idx gives the next empty slot. An empty local name leaves the
                // field without a mapped source column. These uncoded fields all pass the same
                // empty codeList and codeDict by reference.
                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "", "Data year", VetFields.DataYear, "TEXT", 4, "", ref codeList, ref codeDict, true, true);
                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "", "Data representativeness", VetFields.DataRepresentativeness, "TEXT", 10, "", ref codeList, ref codeDict, true, true);
                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "", "Surveillance program", VetFields.SurveillanceProgram, "TEXT", 100, "", ref codeList, ref codeDict, true, true);
                // The index is captured first because CreateCodeListDictInfo needs it before the
                // field exists. Saving happens after DefineBacLinkField, so the array passed to
                // SaveUserCodesToTempFile already holds the new entry at codeIdx.
                int codeIdx = ++idx;
                var codeList_AnimalSpecies = CreateCodeListDictInfo(VetFields.AnimalSpecies, codeIdx, CodeListDictionaryConfiguration.FormModes.CodeList, InFARM_CodeListsAndDictionaries.Lists.AnimalSpecies, true);
                var codeDict_AnimalSpecies = CreateCodeListDictInfo(VetFields.AnimalSpecies, codeIdx, CodeListDictionaryConfiguration.FormModes.CodeDictionary, InFARM_CodeListsAndDictionaries.Dictionaries.AnimalSpecies, true);
                modDatabaseRoutines.DefineBacLinkField(codeIdx, ref Globals.BacLinkFields, "SPECIES", "Animal species", VetFields.AnimalSpecies, "TEXT", 100, "", ref codeList_AnimalSpecies, ref codeDict_AnimalSpecies, true, true);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, VetFields.AnimalSpecies, codeList_AnimalSpecies, new DictionaryInfoEntry[1]);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, VetFields.AnimalSpecies, codeDict_AnimalSpecies, new DictionaryInfoEntry[1]);
                // Animal use repeats the same capture, build, define and save sequence for the
                // SPECIES_PROD column.
                codeIdx = ++idx;
                var codeList_AnimalType = CreateCodeListDictInfo(VetFields.AnimalType, codeIdx, CodeListDictionaryConfiguration.FormModes.CodeList, InFARM_CodeListsAndDictionaries.Lists.AnimalType, true);
                var codeDict_AnimalType = CreateCodeListDictInfo(VetFields.AnimalType, codeIdx, CodeListDictionaryConfiguration.FormModes.CodeDictionary, InFARM_CodeListsAndDictionaries.Dictionaries.AnimalType, true);
                modDatabaseRoutines.DefineBacLinkField(codeIdx, ref Globals.BacLinkFields, "SPECIES_PROD", "Animal use", VetFields.AnimalType, "TEXT", 100, "", ref codeList_AnimalType, ref codeDict_AnimalType, true, true);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, VetFields.AnimalType, codeList_AnimalType, new DictionaryInfoEntry[1]);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, VetFields.AnimalType, codeDict_AnimalType, new DictionaryInfoEntry[1]);

                // Market category follows the same sequence for the MARKET_CAT column.
                codeIdx = ++idx;
                var codeList_MarketCategory = CreateCodeListDictInfo(VetFields.MarketCategory, codeIdx, CodeListDictionaryConfiguration.FormModes.CodeList, InFARM_CodeListsAndDictionaries.Lists.MarketCategory, true);
                var codeDict_MarketCategory = CreateCodeListDictInfo(VetFields.MarketCategory, codeIdx, CodeListDictionaryConfiguration.FormModes.CodeDictionary, InFARM_CodeListsAndDictionaries.Dictionaries.MarketCategory, true);
                modDatabaseRoutines.DefineBacLinkField(codeIdx, ref Globals.BacLinkFields, "MARKET_CAT", "Market category", VetFields.MarketCategory, "TEXT", 100, "", ref codeList_MarketCategory, ref codeDict_MarketCategory, true, true);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, VetFields.MarketCategory, codeList_MarketCategory, new DictionaryInfoEntry[1]);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, VetFields.MarketCategory, codeDict_MarketCategory, new DictionaryInfoEntry[1]);

                // Farm type comes from the SPECIES_SCALE column and is sized at 50 characters,
                // narrower than the other coded fields.
                codeIdx = ++idx;
                var codeList_FarmType = CreateCodeListDictInfo(CommonFields.Location.FarmType, codeIdx, CodeListDictionaryConfiguration.FormModes.CodeList, InFARM_CodeListsAndDictionaries.Lists.FarmType, true);
                var codeDict_FarmType = CreateCodeListDictInfo(CommonFields.Location.FarmType, codeIdx, CodeListDictionaryConfiguration.FormModes.CodeDictionary, InFARM_CodeListsAndDictionaries.Dictionaries.FarmType, true);
                modDatabaseRoutines.DefineBacLinkField(codeIdx, ref Globals.BacLinkFields, "SPECIES_SCALE", "Farm type", CommonFields.Location.FarmType, "TEXT", 50, "", ref codeList_FarmType, ref codeDict_FarmType, true, true);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, CommonFields.Location.FarmType, codeList_FarmType, new DictionaryInfoEntry[1]);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, CommonFields.Location.FarmType, codeDict_FarmType, new DictionaryInfoEntry[1]);
                // Pooled sampling is defined with a length of 1, so each value is a single
                // character checked against its own code list and dictionary.
                codeIdx = ++idx;
                var codeList_PooledSample = CreateCodeListDictInfo(CommonFields.Specimen.PooledSampling, codeIdx, CodeListDictionaryConfiguration.FormModes.CodeList, InFARM_CodeListsAndDictionaries.Lists.PooledSample, true);
                var codeDict_PooledSample = CreateCodeListDictInfo(CommonFields.Specimen.PooledSampling, codeIdx, CodeListDictionaryConfiguration.FormModes.CodeDictionary, InFARM_CodeListsAndDictionaries.Dictionaries.PooledSample, true);
                modDatabaseRoutines.DefineBacLinkField(codeIdx, ref Globals.BacLinkFields, "POOLED_SAMPLE", "Pooled sampling", CommonFields.Specimen.PooledSampling, "TEXT", 1, "", ref codeList_PooledSample, ref codeDict_PooledSample, true, true);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, CommonFields.Specimen.PooledSampling, codeList_PooledSample, new DictionaryInfoEntry[1]);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, CommonFields.Specimen.PooledSampling, codeDict_PooledSample, new DictionaryInfoEntry[1]);

                // Latitude comes from YCOORD and longitude from XCOORD. Both are stored as
                // 30-character text rather than as numbers.
                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "YCOORD", "Latitude", CommonFields.Location.Latitude, "TEXT", 30, "", ref codeList, ref codeDict, true, true);
                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "XCOORD", "Longitude", CommonFields.Location.Longitude, "TEXT", 30, "", ref codeList, ref codeDict, true, true);

                // These free-text notes fields carry no code lists and take up to 255 characters
                // each.
                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "ORIGIN_NOTES", "Origin notes", CommonFields.InFARM.OriginNotes, "TEXT", 255, "", ref codeList, ref codeDict, true, true);
                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "SPECIES_NOTES", "Species notes", CommonFields.InFARM.SpeciesNotes, "TEXT", 255, "", ref codeList, ref codeDict, true, true);
                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "SPECIES_SCALE_NOTES", "Species scale notes", CommonFields.InFARM.SpeciesScaleNotes, "TEXT", 255, "", ref codeList, ref codeDict, true, true);
                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "SPECIES_PROD_NOTES", "Species product notes", CommonFields.InFARM.ProductionNotes, "TEXT", 255, "", ref codeList, ref codeDict, true, true);
                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "MARKET_CAT_NOTES", "Market category notes", CommonFields.InFARM.MarketCategoryNotes, "TEXT", 255, "", ref codeList, ref codeDict, true, true);
                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "REASON_NOTES", "Specimen reason notes", CommonFields.InFARM.SpecimenReasonNotes, "TEXT", 255, "", ref codeList, ref codeDict, true, true);
                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "SPECIMEN_NOTES", "Specimen notes", CommonFields.InFARM.SpecimenNotes, "TEXT", 255, "", ref codeList, ref codeDict, true, true);
                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "RES_PHENOTYPE", "Resistance phenotype", CommonFields.InFARM.ResistancePhenotype, "TEXT", 100, "", ref codeList, ref codeDict, true, true);

                // The strain code is limited to 100 characters, while its notes field allows 255.
                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "CLONE_STRAIN", "Clone or strain code", CommonFields.InFARM.StrainCode, "TEXT", 100, "", ref codeList, ref codeDict, true, true);
                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "STRAIN_NOTES", "Clone or strain notes", CommonFields.InFARM.StrainNotes, "TEXT", 255, "", ref codeList, ref codeDict, true, true);

                modDatabaseRoutines.DefineBacLinkField(++idx, ref Globals.BacLinkFields, "GUIDELINE_NOTES", "Guideline notes", CommonFields.InFARM.GuidelineNotes, "TEXT", 255, "", ref codeList, ref codeDict, true, true);


                // Replacing the array drops any drug column mappings set earlier, so this layout
                // starts with no antibiotic columns preset.
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[1]; // set the first entry to blank


            }
            /// <summary>
            /// Only local column names are changed here. Guidelines, field lengths, display flags
            /// and the array size all keep the values they already had. An empty string clears the
            /// mapping for a field this layout does not supply.
            /// </summary>
            public static void SirScan()
            {
                var fn = Globals.FieldNumber;
                // The column names are French and are written mostly without accents. The specimen
                // date column is the exception and keeps its accented characters.
                Globals.BacLinkFields[fn.LastName].ImportField.LocalFieldName = "Nom du patient";
                Globals.BacLinkFields[fn.FirstName].ImportField.LocalFieldName = "Prenom";
                // Full name and age are cleared because this layout supplies the name as two
                // columns and gives a birth date instead.
                Globals.BacLinkFields[fn.FullName].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[fn.PatientNumber].ImportField.LocalFieldName = "Numero";
                Globals.BacLinkFields[fn.SpecimenNumber].ImportField.LocalFieldName = "Numero du prelevement";
                Globals.BacLinkFields[fn.Sex].ImportField.LocalFieldName = "Sexe";
                Globals.BacLinkFields[fn.DateOfBirth].ImportField.LocalFieldName = "Date de naissance";
                Globals.BacLinkFields[fn.Age].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[fn.Location].ImportField.LocalFieldName = "Service";
                Globals.BacLinkFields[fn.Department].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[fn.SpecimenDate].ImportField.LocalFieldName = "Date du prélèvement";
                Globals.BacLinkFields[fn.SpecimenType].ImportField.LocalFieldName = "Prelevement";
                Globals.BacLinkFields[fn.Organism].ImportField.LocalFieldName = "Germe";
                // Serotype, beta-lactamase, origin and test method have no column in this layout,
                // so their names are cleared.
                Globals.BacLinkFields[fn.Serotype].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[fn.BetaLactamase].ImportField.LocalFieldName = "";
                // Free-text specimen remarks are mapped to the comment field.
                Globals.BacLinkFields[fn.Comment].ImportField.LocalFieldName = "Texte libre prelevement";
                Globals.BacLinkFields[fn.Origin].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[fn.TestMethod].ImportField.LocalFieldName = "";
            }
        }
    }
}
