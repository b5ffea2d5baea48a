/*
 * Defines one spreadsheet import layout by filling two shared tables: the field table
 * Globals.BacLinkFields and the drug table Globals.ImportFileDrugs. It first names the spreadsheet
 * columns that feed existing standard fields, and attaches a code list and a code dictionary to
 * three of them. It then grows the field table by forty slots and defines one extra field per slot
 * for location, animal, farm, sampling and laboratory details. Each coded field has its list and
 * dictionary built by CreateCodeListDictInfo and then written out by
 * CodeFileLibrary.SaveUserCodesToTempFile. Finally it replaces the drug table with one entry per
 * antibiotic result column, pairing that column's header with a drug code.
 */
using Microsoft.VisualBasic;
using System;
using System.Windows.Forms;
using TorroTec;

namespace BacLink
{
    // This module contains user-written code that is referenced by BacLink code running in memory (e.g.,
    // there are "hooks" in the database creation/import modules where code added in this module is
    // executed).
    //
    // Each BacLink application should modify these functions as needed to setup local file import file
    // formats and other parameters.
    // ***********************************************************************************
    // ***********************************************************************************
    // ***********************************************************************************
    //  THIS MODULE CONTAINS USER-DEFINED FACILITY-SPECIFIC SOFTWARE AND IS REWRITTEN
    //  FOR EACH FACILITY - THIS IS THE ONLY CODE MODULE THAT NEEDS TO BE REWRITTEN BY
    //  THE USER EACH TIME.
    // ***********************************************************************************
    // ***********************************************************************************
    // ***********************************************************************************
    internal static partial class ImportRoutines
    {
        private partial class FileFormatDefaultConfigurations
        {
            /// <summary>
            /// Everything here writes into the global tables in place. The standard fields must
            /// already be in Globals.BacLinkFields on entry, because the extra fields are appended
            /// after whatever the table holds at that moment, and each call adds forty more slots.
            /// The drug table, by contrast, is replaced outright by a new array.
            /// </summary>
            public static void QUARIVAN()
            {
                // Place import file local field names here.
                TorroTec.Type_StandardFields fieldNum = Globals.FieldNumber;  // Gets local array of standard field numbers for easier access

                // Patient number
                Globals.BacLinkFields[fieldNum.PatientNumber].ImportField.LocalFieldName = "Identification number";

                // Country
                Globals.BacLinkFields[fieldNum.Country].ImportField.LocalFieldName = "COUNTRY";

                // Location
                Globals.BacLinkFields[fieldNum.Location].ImportField.LocalFieldName = "LOCATION";

                // LocationType
                Globals.BacLinkFields[fieldNum.LocationType].ImportField.LocalFieldName = "LOCATION TYPE (Dropdown)";
                // The code list goes on the export side of the field. It is built under the ward
                // type name from CommonFields.Location and filled from this format's LocationType
                // list. The next line reads it back from ExportField.CodeList, so this assignment
                // must come before the save.
                Globals.BacLinkFields[fieldNum.LocationType].ExportField.CodeList = CreateCodeListDictInfo(CommonFields.Location.WardType, fieldNum.LocationType, CodeListDictionaryConfiguration.FormModes.CodeList, QUARIVAN_CodeListsAndDictionaries.Lists.LocationType, true);
                // Writes the list to a temporary code file keyed by the field's export dbName. A
                // fresh one-element DictionaryInfoEntry array is passed here and in every save
                // below.
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, Globals.BacLinkFields[fieldNum.LocationType].ExportField.dbName, Globals.BacLinkFields[fieldNum.LocationType].ExportField.CodeList, new DictionaryInfoEntry[1]);
                // The dictionary follows the same pattern, but takes its entries from the
                // Dictionaries member of the format's code lists instead of Lists, and is saved in
                // CodeDictionary mode.
                Globals.BacLinkFields[fieldNum.LocationType].ExportField.CodeDictionary = CreateCodeListDictInfo(CommonFields.Location.WardType, fieldNum.LocationType, CodeListDictionaryConfiguration.FormModes.CodeDictionary, QUARIVAN_CodeListsAndDictionaries.Dictionaries.LocationType, true);
                // Like the list save, this reads ExportField.CodeDictionary at call time, so it
                // only sees the dictionary if the assignment above has already run.
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, Globals.BacLinkFields[fieldNum.LocationType].ExportField.dbName, Globals.BacLinkFields[fieldNum.LocationType].ExportField.CodeDictionary, new DictionaryInfoEntry[1]);

                // --------------------
                // Age
                Globals.BacLinkFields[fieldNum.Age].ImportField.LocalFieldName = "Age";

                // AgeCategory
                Globals.BacLinkFields[fieldNum.AgeCategory].ImportField.LocalFieldName = "Age category (Dropdown)";
                // The age category column takes its codes from the PatientType list and
                // dictionary, built under the CommonFields.Origin.PatientType name, while the
                // field being configured is still AgeCategory.
                Globals.BacLinkFields[fieldNum.AgeCategory].ExportField.CodeList = CreateCodeListDictInfo(CommonFields.Origin.PatientType, fieldNum.AgeCategory, CodeListDictionaryConfiguration.FormModes.CodeList, QUARIVAN_CodeListsAndDictionaries.Lists.PatientType, true);
                // The save is keyed by AgeCategory's own export dbName, not by the PatientType
                // name used to build the list.
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, Globals.BacLinkFields[fieldNum.AgeCategory].ExportField.dbName, Globals.BacLinkFields[fieldNum.AgeCategory].ExportField.CodeList, new DictionaryInfoEntry[1]);
                Globals.BacLinkFields[fieldNum.AgeCategory].ExportField.CodeDictionary = CreateCodeListDictInfo(CommonFields.Origin.PatientType, fieldNum.AgeCategory, CodeListDictionaryConfiguration.FormModes.CodeDictionary, QUARIVAN_CodeListsAndDictionaries.Dictionaries.PatientType, true);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, Globals.BacLinkFields[fieldNum.AgeCategory].ExportField.dbName, Globals.BacLinkFields[fieldNum.AgeCategory].ExportField.CodeDictionary, new DictionaryInfoEntry[1]);

                // Sex
                Globals.BacLinkFields[fieldNum.Sex].ImportField.LocalFieldName = "Sex";

                // --------------------
                // Specimen Date
                Globals.BacLinkFields[fieldNum.SpecimenDate].ImportField.LocalFieldName = "Specimen date";

                // SpecimenReason
                Globals.BacLinkFields[fieldNum.SpecimenReason].ImportField.LocalFieldName = "Reason (Dropdown)";
                // Specimen reason keeps the same four-step order: build the list, save it, build
                // the dictionary, save it. Each save reads the value assigned on the line just
                // before it.
                Globals.BacLinkFields[fieldNum.SpecimenReason].ExportField.CodeList = CreateCodeListDictInfo(CommonFields.Specimen.Reason, fieldNum.SpecimenReason, CodeListDictionaryConfiguration.FormModes.CodeList, QUARIVAN_CodeListsAndDictionaries.Lists.SpecimenReason, true);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, Globals.BacLinkFields[fieldNum.SpecimenReason].ExportField.dbName, Globals.BacLinkFields[fieldNum.SpecimenReason].ExportField.CodeList, new DictionaryInfoEntry[1]);
                Globals.BacLinkFields[fieldNum.SpecimenReason].ExportField.CodeDictionary = CreateCodeListDictInfo(CommonFields.Specimen.Reason, fieldNum.SpecimenReason, CodeListDictionaryConfiguration.FormModes.CodeDictionary, QUARIVAN_CodeListsAndDictionaries.Dictionaries.SpecimenReason, true);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, Globals.BacLinkFields[fieldNum.SpecimenReason].ExportField.dbName, Globals.BacLinkFields[fieldNum.SpecimenReason].ExportField.CodeDictionary, new DictionaryInfoEntry[1]);

                // SpecimenType
                Globals.BacLinkFields[fieldNum.SpecimenType].ImportField.LocalFieldName = "Specimen type";

                // Specimen Number
                Globals.BacLinkFields[fieldNum.SpecimenNumber].ImportField.LocalFieldName = "SPECIMEN NUMBER";

                // --------------------
                // Laboratory
                Globals.BacLinkFields[fieldNum.Laboratory].ImportField.LocalFieldName = "LABORATORY";

                // Organism
                Globals.BacLinkFields[fieldNum.Organism].ImportField.LocalFieldName = "ORGANISM";

                // Serotype
                Globals.BacLinkFields[fieldNum.Serotype].ImportField.LocalFieldName = "Serotype";

                // --------------------
                // TestMethod
                Globals.BacLinkFields[fieldNum.TestMethod].ImportField.LocalFieldName = "AST METHOD (Dropdown)";

                // Isolate number
                Globals.BacLinkFields[fieldNum.IsolateNumber].ImportField.LocalFieldName = "ISOL_NUM";

                // OPTIONAL IMPORT FIELDS
                // These are optional import fields.  They are added to the end of the array, as they are not listed in
                // the database schema definition.
                DictionaryInfo DictInfoNullString;
                // DictInfoNullString and DictInfoNullNull are both left at their default value and
                // passed to every extra field that has no dropdown. DefineBacLinkField takes these
                // arguments by ref, so they have to be variables rather than inline default
                // expressions.
                DictInfoNullString = default;
                DictionaryInfo DictInfoNullNull;
                DictInfoNullNull = default;
                // codeListInfo and codeDictionaryInfo are reused by every coded extra field. Each
                // coded block assigns both of them before passing them on, so nothing carries over
                // from the previous coded field.
                DictionaryInfo codeListInfo;
                DictionaryInfo codeDictionaryInfo;
                // nixtra starts at the last valid index. With a 60-slot table it is 59, and the
                // resize below gives 59 + 40 + 1 = 100 slots: exactly forty new ones, at indices
                // 60 to 99.
                int nixtra = Globals.BacLinkFields.Length - 1;
                // The forty must match the number of extra fields defined below, which run in
                // forty blocks from State to water type. Adding or removing a column block means
                // changing this count too.
                Array.Resize(ref Globals.BacLinkFields, nixtra + (40) + 1);
                // Each extra field takes its index from PlusPlus(ref nixtra). For the first field
                // to land on the first new slot, PlusPlus must advance nixtra and return the new
                // value. With the 60-slot example, i then runs from 60 up to 99.
                int i;
                // UNIQUE PER EACH FILE FORMAT CONFIGURATION:
                // Column T
                // State
                i = PlusPlus(ref nixtra);
                // The third argument is the column header text, in the same style as the
                // LocalFieldName values above. The fourth is a readable label and the fifth a
                // short field name. Every text field here uses type TEXT, width 100 and an empty
                // format.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "State", "State", "STATE", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column U
                // Province
                i = PlusPlus(ref nixtra);
                // Header text and label need not share case: the column headed province is
                // labelled Province and stored as PROVINCE.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "province", "Province", "PROVINCE", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column V
                // City
                i = PlusPlus(ref nixtra);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "city", "City", "CITY", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column W
                // District
                i = PlusPlus(ref nixtra);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "district", "District", "DISTRICT", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column X
                // Region
                i = PlusPlus(ref nixtra);
                // Header, label and field name can differ entirely: the column headed local
                // administrative unit is labelled Region and stored as REGION.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "local administrative unit", "Region", "REGION", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column Y
                // Village
                i = PlusPlus(ref nixtra);
                // Village is the last of the six uncoded location columns, T to Y, that come
                // before the animal fields.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Village", "Village", "VILLAGE", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column Z
                // Animal Species
                i = PlusPlus(ref nixtra);
                // For coded extra fields, the list and dictionary are built before
                // DefineBacLinkField so they can be handed to it by ref. They are built with the
                // new index i, not with a standard field number from fieldNum.
                codeListInfo = CreateCodeListDictInfo(VetFields.AnimalSpecies, i, CodeListDictionaryConfiguration.FormModes.CodeList, QUARIVAN_CodeListsAndDictionaries.Lists.AnimalSpecies, true);
                codeDictionaryInfo = CreateCodeListDictInfo(VetFields.AnimalSpecies, i, CodeListDictionaryConfiguration.FormModes.CodeDictionary, QUARIVAN_CodeListsAndDictionaries.Dictionaries.AnimalSpecies, true);
                // Animal species uses the shared name VetFields.AnimalSpecies as its field name,
                // so the field definition and both saves below refer to the same name.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "SPECIES (Dropdown)", "Animal species", VetFields.AnimalSpecies, "TEXT", 100, string.Empty, ref codeListInfo, ref codeDictionaryInfo, true, true);
                // The saves come after DefineBacLinkField, so the table they receive already holds
                // the field at index i. They are keyed by the same name that was passed as the
                // field's fifth argument.
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, VetFields.AnimalSpecies, codeListInfo, new DictionaryInfoEntry[1]);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, VetFields.AnimalSpecies, codeDictionaryInfo, new DictionaryInfoEntry[1]);
                // Column AA
                // Animal usage
                i = PlusPlus(ref nixtra);
                // Animal usage is headed Animal type in the spreadsheet and is labelled Animal
                // use, with its list drawn from the AnimalType entries of this format.
                codeListInfo = CreateCodeListDictInfo(VetFields.AnimalType, i, CodeListDictionaryConfiguration.FormModes.CodeList, QUARIVAN_CodeListsAndDictionaries.Lists.AnimalType, true);
                codeDictionaryInfo = CreateCodeListDictInfo("ANIM_TYPE", i, CodeListDictionaryConfiguration.FormModes.CodeDictionary, QUARIVAN_CodeListsAndDictionaries.Dictionaries.AnimalType, true);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Animal type (Dropdown)", "Animal use", VetFields.AnimalType, "TEXT", 100, string.Empty, ref codeListInfo, ref codeDictionaryInfo, true, true);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, VetFields.AnimalType, codeListInfo, new DictionaryInfoEntry[1]);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, VetFields.AnimalType, codeDictionaryInfo, new DictionaryInfoEntry[1]);
                // Column AB
                // Breed
                i = PlusPlus(ref nixtra);
                // Breed and the funding source below are plain text columns with no dropdown, so
                // they receive the two default infos.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Breed", "Breed", "BREED", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AC
                // Funding source
                i = PlusPlus(ref nixtra);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Funding source", "Funding source", "FUNDINGSRC", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AD
                // Market category
                i = PlusPlus(ref nixtra);
                // Market category is coded like animal species: both the build and the save use
                // the VetFields.MarketCategory name, and the lists come from this format's
                // MarketCategory entries.
                codeListInfo = CreateCodeListDictInfo(VetFields.MarketCategory, i, CodeListDictionaryConfiguration.FormModes.CodeList, QUARIVAN_CodeListsAndDictionaries.Lists.MarketCategory, true);
                codeDictionaryInfo = CreateCodeListDictInfo(VetFields.MarketCategory, i, CodeListDictionaryConfiguration.FormModes.CodeDictionary, QUARIVAN_CodeListsAndDictionaries.Dictionaries.MarketCategory, true);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Market category (Dropdown)", "Market category", VetFields.MarketCategory, "TEXT", 100, string.Empty, ref codeListInfo, ref codeDictionaryInfo, true, true);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, VetFields.MarketCategory, codeListInfo, new DictionaryInfoEntry[1]);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, VetFields.MarketCategory, codeDictionaryInfo, new DictionaryInfoEntry[1]);
                // Column AE
                // Farm owner
                i = PlusPlus(ref nixtra);
                // The farm owner column is stored under CLIENT with the label Client.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Farm owner", "Client", "CLIENT", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AF
                // Country of source
                i = PlusPlus(ref nixtra);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Country soruce (If imported)", "Country of origin", "COUNTRYSRC", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AG
                // Farm number
                i = PlusPlus(ref nixtra);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Farm number", "Farm number", "FARM_NUM", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AH
                // Farm size
                i = PlusPlus(ref nixtra);
                // Farm size is kept as free text of width 100, so any units or ranges in the cell
                // are stored as written.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Farm size", "Farm size", "FARM_SIZE", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AI
                // Farm type
                i = PlusPlus(ref nixtra);
                // Farm type uses the shared CommonFields.Location.FarmType name for the list, the
                // dictionary, the field definition and both saves.
                codeListInfo = CreateCodeListDictInfo(CommonFields.Location.FarmType, i, CodeListDictionaryConfiguration.FormModes.CodeList, QUARIVAN_CodeListsAndDictionaries.Lists.FarmType, true);
                codeDictionaryInfo = CreateCodeListDictInfo(CommonFields.Location.FarmType, i, CodeListDictionaryConfiguration.FormModes.CodeDictionary, QUARIVAN_CodeListsAndDictionaries.Dictionaries.FarmType, true);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Farming production type (Dropdown)", "Farm type", CommonFields.Location.FarmType, "TEXT", 100, string.Empty, ref codeListInfo, ref codeDictionaryInfo, true, true);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, CommonFields.Location.FarmType, codeListInfo, new DictionaryInfoEntry[1]);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, CommonFields.Location.FarmType, codeDictionaryInfo, new DictionaryInfoEntry[1]);
                // Column AJ
                // Collected by
                i = PlusPlus(ref nixtra);
                // Collected by is a plain text field with no code list.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Collected by", "Collected by", "COLL_BY", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AK
                // Pooled sampling
                i = PlusPlus(ref nixtra);
                // Pooled sampling uses the shared name CommonFields.Specimen.PooledSampling but
                // has no dropdown, so it is passed the default infos.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Pooled sampling", "Pooled sampling", CommonFields.Specimen.PooledSampling, "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AL
                // Media used primary isolation
                i = PlusPlus(ref nixtra);
                // The primary isolation medium uses the literal ISOPRIMEDI in five places: both
                // builds, the field definition and both saves. Renaming it means changing every
                // one of them.
                codeListInfo = CreateCodeListDictInfo("ISOPRIMEDI", i, CodeListDictionaryConfiguration.FormModes.CodeList, QUARIVAN_CodeListsAndDictionaries.Lists.IsolationPrimaryMedium, true);
                codeDictionaryInfo = CreateCodeListDictInfo("ISOPRIMEDI", i, CodeListDictionaryConfiguration.FormModes.CodeDictionary, QUARIVAN_CodeListsAndDictionaries.Dictionaries.IsolationPrimaryMedium, true);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Media used_primary _isolation (Dropdown)", "Isolation - Primary medium", "ISOPRIMEDI", "TEXT", 100, string.Empty, ref codeListInfo, ref codeDictionaryInfo, true, true);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, "ISOPRIMEDI", codeListInfo, new DictionaryInfoEntry[1]);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, "ISOPRIMEDI", codeDictionaryInfo, new DictionaryInfoEntry[1]);
                // Column AM
                // If other medium was used, specify here
                i = PlusPlus(ref nixtra);
                // The header text contains quotation marks around other and ends with a colon. The
                // quotes are written as escaped characters inside the literal.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "If \"other\" media is used for primary isolation, please specify here:", "Isolation - Other media", "ISOOTHMEDI", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AN
                // Storage location
                i = PlusPlus(ref nixtra);
                // Storage location and storage number are separate text fields, stored as
                // STORAGELOC and STORAGENUM.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Storage location", "Storage location", "STORAGELOC", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AO
                // Storage number
                i = PlusPlus(ref nixtra);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Storage number", "Storage number", "STORAGENUM", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AP
                // Media used for AST
                i = PlusPlus(ref nixtra);
                // The AST medium is uncoded text, unlike the primary isolation medium two blocks
                // above.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Media used_AST", "Antimicrobials - Media", "ASTMEDIA", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);

                // Column AQ
                i = PlusPlus(ref nixtra);
                // Column AQ holds health status, coded under HEALTH_STS from this format's
                // HealthStatus list and dictionary.
                codeListInfo = CreateCodeListDictInfo("HEALTH_STS", i, CodeListDictionaryConfiguration.FormModes.CodeList, QUARIVAN_CodeListsAndDictionaries.Lists.HealthStatus, true);
                codeDictionaryInfo = CreateCodeListDictInfo("HEALTH_STS", i, CodeListDictionaryConfiguration.FormModes.CodeDictionary, QUARIVAN_CodeListsAndDictionaries.Dictionaries.HealthStatus, true);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "HEALTH STATUS", "Health status", "HEALTH_STS", "TEXT", 100, string.Empty, ref codeListInfo, ref codeDictionaryInfo, true, true);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, "HEALTH_STS", codeListInfo, new DictionaryInfoEntry[1]);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, "HEALTH_STS", codeDictionaryInfo, new DictionaryInfoEntry[1]);
                // Column AR
                // Raising system
                i = PlusPlus(ref nixtra);
                // Raising system is plain text with no dropdown.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Raising system", "Raising system", "RAISINGSYS", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AS
                // Specimen quality
                i = PlusPlus(ref nixtra);
                // Specimen quality is coded under SPEC_QUAL, following the same build, define,
                // save order as the other coded fields.
                codeListInfo = CreateCodeListDictInfo("SPEC_QUAL", i, CodeListDictionaryConfiguration.FormModes.CodeList, QUARIVAN_CodeListsAndDictionaries.Lists.SpecimenQuality, true);
                codeDictionaryInfo = CreateCodeListDictInfo("SPEC_QUAL", i, CodeListDictionaryConfiguration.FormModes.CodeDictionary, QUARIVAN_CodeListsAndDictionaries.Dictionaries.SpecimenQuality, true);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Specimen quality", "Specimen quality", "SPEC_QUAL", "TEXT", 100, string.Empty, ref codeListInfo, ref codeDictionaryInfo, true, true);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, "SPEC_QUAL", codeListInfo, new DictionaryInfoEntry[1]);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, "SPEC_QUAL", codeDictionaryInfo, new DictionaryInfoEntry[1]);
                // Column AT
                i = PlusPlus(ref nixtra);
                // Column AT holds transport conditions to the laboratory, coded under TRANS_COND
                // from the TransportConditions list and dictionary.
                codeListInfo = CreateCodeListDictInfo("TRANS_COND", i, CodeListDictionaryConfiguration.FormModes.CodeList, QUARIVAN_CodeListsAndDictionaries.Lists.TransportConditions, true);
                codeDictionaryInfo = CreateCodeListDictInfo("TRANS_COND", i, CodeListDictionaryConfiguration.FormModes.CodeDictionary, QUARIVAN_CodeListsAndDictionaries.Dictionaries.TransportConditions, true);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "TRANSPORT CONDITIONS TO THE LAB", "Transport conditions to the laboratory", "TRANS_COND", "TEXT", 100, string.Empty, ref codeListInfo, ref codeDictionaryInfo, true, true);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, Globals.BacLinkFields, "TRANS_COND", codeListInfo, new DictionaryInfoEntry[1]);
                CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.BacLinkFields, "TRANS_COND", codeDictionaryInfo, new DictionaryInfoEntry[1]);
                // Column AV
                // Number of specimens
                i = PlusPlus(ref nixtra);
                // Counts such as the number of specimens are stored as TEXT of width 100, like
                // every extra field except the date below.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Number of specimens", "Number of specimens", "NUM_SPECS", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AW
                // Genotype
                i = PlusPlus(ref nixtra);
                // Genotype is stored as free text.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Genotype", "Genotype", "GENOTYPE", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AX
                // IncubationTemperature
                i = PlusPlus(ref nixtra);
                // The isolation culture fields in columns AX to AZ are uncoded text stored as
                // ISOINCTEMP, ISOOTHCOND and ISOENRICH.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Incubation temperature - isolation", "Isolation - Incubation temperature", "ISOINCTEMP", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AY
                // OtherCultureConditions
                i = PlusPlus(ref nixtra);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Other culture conditions - isolation", "Isolation - Other conditions", "ISOOTHCOND", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column AZ
                // Enrichment
                i = PlusPlus(ref nixtra);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Enrichment", "Isolation - Enrichment", "ISOENRICH", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column BA
                // Isolation date
                i = PlusPlus(ref nixtra);
                // This is the only extra field declared as DATE, with width 8 and the format D/M/Y
                // in place of the empty format used for the TEXT fields. Its values are stored as
                // ASTTSTDATE.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Isolation date", "Antimicrobials - Test date", "ASTTSTDATE", "DATE", 8, "D/M/Y", ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column BB
                // ASTIncubationTemperature
                i = PlusPlus(ref nixtra);
                // The AST incubation temperature and the other AST conditions below parallel the
                // isolation fields above, but are stored under AST-prefixed names.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "INCUBATION TEMPERATURE - AST", "Antimicrobials - Incubation temperature", "ASTINCTEMP", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column BC
                // ASTOtherCultureConditions
                i = PlusPlus(ref nixtra);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "OTHER CULTURE CONDITIONS - AST", "Antimicrobials - Other conditions", "ASTOTHCOND", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);

                // Column BE
                i = PlusPlus(ref nixtra);
                // Columns BE to BI hold clinical and environmental details: antimicrobial use
                // history, suspected disease, animals at risk, animals affected and water type.
                // All are uncoded text.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "HISTORY OF TREATMENT/ ANTIMICROBIAL USE AT TIME OF COLLECTION", "Antimicrobial use", "ABX_USE", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column BF
                i = PlusPlus(ref nixtra);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "SUSPECTED DISEASE SYNDROME", "Suspected disease", "DIS_SUSP", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column BG
                i = PlusPlus(ref nixtra);
                // Animal counts at risk and affected are stored as text, so no numeric range is
                // applied to them here.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Number of animals at risk", "Number of animals at risk", "NUM_AN_RSK", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column BH
                i = PlusPlus(ref nixtra);
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "Number of animals affected", "Number of animals affected", "NUM_AN_AFF", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);
                // Column BI
                i = PlusPlus(ref nixtra);
                // Water type is the fortieth extra field and so fills the last slot added by the
                // resize.
                modDatabaseRoutines.DefineBacLinkField(i, ref Globals.BacLinkFields, "WATER TYPE", "Water type", "WATER_TYPE", "TEXT", 100, string.Empty, ref DictInfoNullString, ref DictInfoNullNull, true, true);

                // User-written code to create array of ImportFileDrugs(n) values containing the resistance field and
                // CALNEVIO drug name.  The resistance field holds the name of a field in the data file; the CALNEVIO
                // drug name should be the database abbreviation only (e.g., "AMP", "AMC", etc.)
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[22];
                // The array has 22 slots for 21 drugs. n starts at 0, and each pair first calls
                // PlusPlus(ref n) and then indexes by n. Both lines of a pair reach the same
                // element only if PlusPlus returns n's new value; that places the drugs in slots 1
                // to 21 and leaves slot 0 at its default.
                int n = 0;
                // Each pair sets the result column name on the element just selected, then the
                // drug code on that same element.
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "AMP  (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "AMP";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "AZM  (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "AZM";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "CTX (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "CTX";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "CAZ (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "CAZ";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "CHL (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "CHL";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "CIP (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "CIP";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "CLI (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "CLI";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "COL  (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "COL";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "ERY  (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "ERY";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "GEN  (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "GEN";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "LNZ  (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "LNZ";
                // The column labelled MER is recorded under the drug code MEM, so the column text
                // and the code need not match.
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "MER  (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "MEM";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "NAL  (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "NAL";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "QDA  (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "QDA";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "STR (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "STR";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "SMX  (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "SMX";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "TEC  (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "TEC";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "TCY  (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "TCY";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "TGC  (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "TGC";
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "TMP  (MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "TMP";
                // VAN is the twenty-first entry and fills the last slot of the 22-slot array, so
                // adding another drug means enlarging the array.
                Globals.ImportFileDrugs[PlusPlus(ref n)].DrugResultField = "VAN MIC or Zone)";
                Globals.ImportFileDrugs[n].DrugCalnevioCode = "VAN";
            }
        }
    }
}
