/*
 * Fills in default column mappings for several lab export layouts by writing source column names
 * into entries of the shared Globals.BacLinkFields array, which are found through the index values
 * in Globals.FieldNumber. Each layout method also rebuilds or resizes Globals.ImportFileDrugs,
 * where slot 0 is left unused and slots from 1 say which columns hold the antimicrobial name, the
 * result and the qualitative result. Some layouts append extra fields by growing BacLinkFields by
 * a fixed count and then calling modDatabaseRoutines.DefineBacLinkField once for each new slot. A
 * method overwrites only the entries it names, so every other entry keeps whatever an earlier
 * configuration left there.
 */
using System;
using Microsoft.VisualBasic;
using TorroTec;

namespace BacLink
{
    static partial class ImportRoutines
    {
        private partial class FileFormatDefaultConfigurations
        {
            /// <summary>
            /// Maps patient, specimen and isolate columns by their header names and leaves the
            /// split-name, age and several coded fields empty. It then sets the Institution and
            /// Location export widths to 30, configures two drug slots that share one drug-name
            /// column, and appends five extra fields.
            /// </summary>
            public static void BDEpiCenterExport()
            {
                // Two result slots. The array gets length 3 so that slots 1 and 2 can be used
                // directly, and the loop below runs a = 1 to UBound = 2.
                const int NUM_ANTIBIOTICS = 2;
                DictionaryInfo NewNameDictionary = default(DictionaryInfo);
                DictionaryInfo NewDictData = default(DictionaryInfo);
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[NUM_ANTIBIOTICS + 1];
                // var supplies the BacLinkFields index of each standard field, so the same
                // assignments work whatever order the standard entries have in the array.
                Type_StandardFields var = Globals.FieldNumber;
                // The patient name arrives in one column, so FullName is mapped below and the
                // split first and last name entries are overwritten with empty strings.
                Globals.BacLinkFields[var.LastName].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.FirstName].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.FullName].ImportField.LocalFieldName = "Patient Name";
                Globals.BacLinkFields[var.PatientNumber].ImportField.LocalFieldName = "Patient ID";
                Globals.BacLinkFields[var.SpecimenNumber].ImportField.LocalFieldName = "Accession #";
                Globals.BacLinkFields[var.Sex].ImportField.LocalFieldName = "Patient Sex";
                Globals.BacLinkFields[var.DateOfBirth].ImportField.LocalFieldName = "Patient Birth Date";
                Globals.BacLinkFields[var.Age].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Institution].ImportField.LocalFieldName = "Specimen Client ID";
                Globals.BacLinkFields[var.Location].ImportField.LocalFieldName = "Specimen Hospital Service";
                Globals.BacLinkFields[var.LocationType].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Department].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.DateAdmission].ImportField.LocalFieldName = "Admission Date/Time";
                Globals.BacLinkFields[var.SpecimenDate].ImportField.LocalFieldName = "Specimen Collection Date/Time";
                Globals.BacLinkFields[var.SpecimenType].ImportField.LocalFieldName = "Specimen Type";
                Globals.BacLinkFields[var.Organism].ImportField.LocalFieldName = "Isolate Organism Name";
                Globals.BacLinkFields[var.IsolateNumber].ImportField.LocalFieldName = "Isolate #";
                Globals.BacLinkFields[var.Serotype].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.BetaLactamase].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.ESBL].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Comment].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Origin].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.TestMethod].ImportField.LocalFieldName = "";

                // resize these
                Globals.BacLinkFields[var.Institution].ExportField.dbLength = 30;
                Globals.BacLinkFields[var.Location].ExportField.dbLength = 30;

                // Setup Antibiotic array
                for (int a = 1, AntibioticCounter = Information.UBound(Globals.ImportFileDrugs, 1); a <= AntibioticCounter; a++)
                {
                    // A ref local, so the assignments that follow write into the array element
                    // itself instead of into a separate value.
                    ref Type_ImportAntibioticFields argImportFileDrugs = ref Globals.ImportFileDrugs[a];
                    // Both slots read the antimicrobial name from the same column, so one row
                    // gives the same drug's diameter through slot 1 and its MIC through slot 2.
                    argImportFileDrugs.DrugNameField = "Isolate Antimicrobial Name";
                    switch (a)
                    {
                        case 1:
                            {
                                // Disk results
                                argImportFileDrugs.DrugCalnevioCode = "0";
                                // Test method 0 goes with the diameter column. Slot 2 below pairs
                                // 1 with the MIC column, and DrugCalnevioCode gets the matching
                                // string "0" or "1".
                                argImportFileDrugs.DrugTestMethod = 0;
                                argImportFileDrugs.DrugQualResultField = "";
                                argImportFileDrugs.DrugResultField = "Isolate Antimicrobial Diameter";
                                break;
                            }

                        case 2:
                            {
                                // MIC results
                                argImportFileDrugs.DrugCalnevioCode = "1";
                                argImportFileDrugs.DrugTestMethod = 1;
                                argImportFileDrugs.DrugQualResultField = "";
                                argImportFileDrugs.DrugResultField = "Isolate Antimicrobial MIC";
                                break;
                            }
                    }
                }

                // DefineBacLinkField still depends on BacLink exports being in a continuous array starting from 0 - prefer that approach for now
                int NumNewFields = 5;
                // UBound gives the highest index, which is Length - 1. For example, 41 entries
                // give argIndex = 40.
                int argIndex = System.Convert.ToInt32(Information.UBound(Globals.BacLinkFields, 1));
                // The new length is argIndex + NumNewFields + 1. From UBound 40 that is 46, so
                // indexes 41 to 45 are new. NumNewFields must equal the number of
                // DefineBacLinkField calls below, or slots are left unfilled or the index runs
                // past the end.
                Array.Resize(ref Globals.BacLinkFields, argIndex + NumNewFields + 1);
                // argIndex is passed by ref to each PlusPlus call in turn, and the index it yields
                // is the slot that the following DefineBacLinkField call fills.
                int NextAvailIndex = PlusPlus(ref argIndex);
                const string NewFieldEntry = "Ordering Physician Name";
                const string NewNameTxt = "Ordering physician";
                const string NewNameTag = "ORDER_MD";
                const string NewNameType = "TEXT";
                const short NewNameLength = 30;
                const bool OriginallyEmpty = true;
                const bool ImportThisField = true;
                const string NewNameImportFormat = "";
                // Defines the slot from the source column name, display text, tag, type and
                // length. The two DictionaryInfo locals are passed by ref to every call in this
                // method, so anything the callee writes into them reaches the later calls.
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex, ref Globals.BacLinkFields, NewFieldEntry, NewNameTxt, NewNameTag, NewNameType, NewNameLength, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
                int NextAvailIndex1 = PlusPlus(ref argIndex);
                const string NewFieldEntry1 = "Specimen Body Site";
                const string NewNameTxt1 = "Specimen site";
                const string NewNameTag1 = "SPEC_SITE";
                const string NewNameType1 = "TEXT";
                const short NewNameLength1 = 10;
                // The later blocks reuse OriginallyEmpty, ImportThisField and the empty
                // NewNameImportFormat from the first block. Only the entry, text, tag, type and
                // length change.
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex1, ref Globals.BacLinkFields, NewFieldEntry1, NewNameTxt1, NewNameTag1, NewNameType1, NewNameLength1, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
                int NextAvailIndex2 = PlusPlus(ref argIndex);
                const string NewFieldEntry2 = "Specimen Finalized Date/Time";
                const string NewNameTxt2 = "Date finalized";
                const string NewNameTag2 = "DATE_FINAL";
                const string NewNameType2 = "DATE";
                const short NewNameLength2 = 8;
                // The finalized date is the only appended field here with an import format, M/D/Y.
                // Its DATE length is 8, the same as every appended date field in this file.
                const string NewNameImportFormat2 = "M/D/Y";
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex2, ref Globals.BacLinkFields, NewFieldEntry2, NewNameTxt2, NewNameTag2, NewNameType2, NewNameLength2, NewNameImportFormat2, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
                int NextAvailIndex3 = PlusPlus(ref argIndex);
                const string NewFieldEntry3 = "Exclude Frm Stats";
                const string NewNameTxt3 = "Exclude";
                const string NewNameTag3 = "EXCLUDE";
                const string NewNameType3 = "TEXT";
                const short NewNameLength3 = 10;
                // The column header here is spelled "Exclude Frm Stats" and must match the export
                // exactly to be found.
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex3, ref Globals.BacLinkFields, NewFieldEntry3, NewNameTxt3, NewNameTag3, NewNameType3, NewNameLength3, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
                int NextAvailIndex4 = PlusPlus(ref argIndex);
                const string NewFieldEntry4 = "Isolate Preliminary/Final Status";
                const string NewNameTxt4 = "Report status";
                const string NewNameTag4 = "REPRT_STAT";
                const string NewNameType4 = "TEXT";
                const short NewNameLength4 = 10;
                // The fifth and last appended field, filling the final slot created by the resize.
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex4, ref Globals.BacLinkFields, NewFieldEntry4, NewNameTxt4, NewNameTag4, NewNameType4, NewNameLength4, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
            }

            /// <summary>
            /// Maps standard fields to positional column names of the form "FIELD n" and sets the
            /// PatientNumber import and export lengths to 20. It then appends one antimicrobial
            /// test-date field that reads the same column as the specimen date, and computes the
            /// name, result and qualitative-result column names for 60 drug slots.
            /// </summary>
            public static void SensititreExport()
            {
                // Length - 1 is the same value that UBound gives in the other methods. For
                // example, 41 entries give 40.
                int argIndex = Globals.BacLinkFields.Length - 1;
                DictionaryInfo dictData1 = default(DictionaryInfo);
                DictionaryInfo dictData2 = default(DictionaryInfo);
                Type_StandardFields var = Globals.FieldNumber;
                Globals.BacLinkFields[var.PatientNumber].ImportField.LocalFieldName = "FIELD 3";
                // The import length and the export width of the patient ID are kept equal at 20.
                Globals.BacLinkFields[var.PatientNumber].ImportField.LocalFieldLength = 20;
                Globals.BacLinkFields[var.PatientNumber].ExportField.dbLength = 20;
                Globals.BacLinkFields[var.FirstName].ImportField.LocalFieldName = "FIELD 5";
                Globals.BacLinkFields[var.LastName].ImportField.LocalFieldName = "FIELD 4";
                Globals.BacLinkFields[var.DateOfBirth].ImportField.LocalFieldName = "FIELD 13";
                Globals.BacLinkFields[var.Age].ImportField.LocalFieldName = "FIELD 14";
                Globals.BacLinkFields[var.Sex].ImportField.LocalFieldName = "FIELD 15";
                Globals.BacLinkFields[var.SpecimenNumber].ImportField.LocalFieldName = "FIELD 7";
                Globals.BacLinkFields[var.IsolateNumber].ImportField.LocalFieldName = "FIELD 8";
                // FIELD 40 supplies the specimen date here and also feeds the appended test-date
                // field below.
                Globals.BacLinkFields[var.SpecimenDate].ImportField.LocalFieldName = "FIELD 40";
                Globals.BacLinkFields[var.SpecimenType].ImportField.LocalFieldName = "FIELD 11";
                Globals.BacLinkFields[var.Organism].ImportField.LocalFieldName = "FIELD 10";
                // Organism and OrganismOriginal both read FIELD 10.
                Globals.BacLinkFields[var.OrganismOriginal].ImportField.LocalFieldName = "FIELD 10";

                // Create a new field to get the test date
                Array.Resize(ref Globals.BacLinkFields, argIndex + 1 + 1);
                // The resize above adds exactly one slot, with a new length of argIndex + 2 (for
                // example 41 entries become 42), which matches the single DefineBacLinkField call
                // below.
                int NextAvailIndex = PlusPlus(ref argIndex);
                const string NewFieldEntry = "FIELD 40";
                const string NewNameTxt = "Antimicrobials - Test date";
                // The tag comes from the library's shared field names instead of a literal like
                // the other appended fields.
                string NewNameTag = CommonFields.Microbiology.AST_Date;
                const string NewNameType = "DATE";
                const short NewNameLength = 8;
                // This layout writes this date as YYYY-MM-DD, unlike the M/D/Y formats given to
                // the date fields in other layouts.
                const string NewNameImportFormat = "YYYY-MM-DD";
                const bool OriginallyEmpty = true;
                const bool ImportThisField = true;
                // The two locals here are named dictData1 and dictData2 but take the same by-ref
                // dictionary parameters as in the other methods.
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex, ref Globals.BacLinkFields, NewFieldEntry, NewNameTxt, NewNameTag, NewNameType, NewNameLength, NewNameImportFormat, ref dictData1, ref dictData2, OriginallyEmpty, ImportThisField, "", "");

                // Up to 60 antimicrobials, each using 3 fields starting from FIELD 41
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[61];
                // Runs i = 1 to 60 against an array of length 61, so slot 0 stays unused, as in
                // the other layouts.
                for (int i = 1; i <= 60; i++)
                {
                    // Worked values: i = 1 gives 41, i = 2 gives 44, and i = 60 gives 41 + 59 * 3
                    // = 218. The last group is therefore FIELD 218 to FIELD 220, and FIELD 40
                    // stays free for the dates above.
                    int DrugOffset = 41 + (i - 1) * 3; // Offset from FIELD 41, each antibiotic usses 3 fields
                    ref Type_ImportAntibioticFields drug = ref Globals.ImportFileDrugs[i];
                    // The drug name is the first column of each three-column group, for example
                    // "FIELD 44" when i = 2.
                    drug.DrugNameField = "FIELD " + DrugOffset.ToInvariant();
                    drug.DrugResultField = "FIELD " + (DrugOffset + 1).ToInvariant(); // Result is contained in the field after drug name
                    drug.DrugQualResultField = "FIELD " + (DrugOffset + 2).ToInvariant(); // Needs to be obtained from the field after that
                }
            }

            /// <summary>
            /// Maps the standard fields to this layout's column headers, with separate first and
            /// last name columns, and sets two drug slots that read one drug-name column with zone
            /// and MIC results. It then appends eight text fields for extra columns.
            /// </summary>
            public static void MICLIS()
            {
                int AntibioticCounter = 2;
                DictionaryInfo NewNameDictionary = default(DictionaryInfo);
                DictionaryInfo NewDictData = default(DictionaryInfo);
                // Array.Resize keeps the existing elements up to the new length, and creates a new
                // array when the field is null. Slot members not set below, such as
                // DrugCalnevioCode, keep any earlier value, unlike the other methods, which allocate
                // a fresh array.
                Array.Resize(ref Globals.ImportFileDrugs, AntibioticCounter + 1);
                Type_StandardFields var = Globals.FieldNumber;
                // First and last names come from separate columns, so FullName is set to an empty
                // string below.
                Globals.BacLinkFields[var.LastName].ImportField.LocalFieldName = "Etternavn";
                Globals.BacLinkFields[var.FirstName].ImportField.LocalFieldName = "Fornavn";
                Globals.BacLinkFields[var.FullName].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.PatientNumber].ImportField.LocalFieldName = "Fødselsnr";
                Globals.BacLinkFields[var.SpecimenNumber].ImportField.LocalFieldName = "Prøvenummer";
                Globals.BacLinkFields[var.Sex].ImportField.LocalFieldName = "Kjønn";
                Globals.BacLinkFields[var.DateOfBirth].ImportField.LocalFieldName = "Fødselsdato";
                Globals.BacLinkFields[var.Age].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Location].ImportField.LocalFieldName = "Rekv-kode";
                Globals.BacLinkFields[var.Department].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.LocationType].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.SpecimenDate].ImportField.LocalFieldName = "Mottatt";
                Globals.BacLinkFields[var.SpecimenType].ImportField.LocalFieldName = "Materiale";
                Globals.BacLinkFields[var.Organism].ImportField.LocalFieldName = "Funn";
                Globals.BacLinkFields[var.IsolateNumber].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Serotype].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.BetaLactamase].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Comment].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Origin].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.TestMethod].ImportField.LocalFieldName = "";
                { ref var withBlock = ref Globals.ImportFileDrugs[1];
                    // Both slots share the drug-name column "Antibiotikum". For each row, slot 1
                    // takes the zone column "Sone" with the qualitative column "Grad", and slot 2
                    // takes "MIC".
                    withBlock.DrugNameField = "Antibiotikum";
                    withBlock.DrugResultField = "Sone";
                    withBlock.DrugQualResultField = "Grad";
                    // Test method 0 goes with the zone slot and 1 with the MIC slot, the same
                    // pairing the first layout method uses for its diameter and MIC slots.
                    withBlock.DrugTestMethod = 0;
                }
                { ref var withBlock1 = ref Globals.ImportFileDrugs[2];
                    withBlock1.DrugNameField = "Antibiotikum";
                    withBlock1.DrugResultField = "MIC";
                    withBlock1.DrugQualResultField = "";
                    // The MIC slot has no qualitative-result column, so it is set to an empty
                    // string.
                    withBlock1.DrugTestMethod = 1;
                }

                // DefineBacLinkField still depends on BacLink exports being in a continuous array starting from 0 - prefer that approach for now
                int NumNewFields = 8;
                // Same append pattern with eight slots. From UBound 40 the array grows to length
                // 49, giving indexes 41 to 48, one for each DefineBacLinkField call from Postnr to
                // Funn-kode.
                int argIndex = System.Convert.ToInt32(Information.UBound(Globals.BacLinkFields, 1));
                Array.Resize(ref Globals.BacLinkFields, argIndex + NumNewFields + 1);
                int NextAvailIndex = PlusPlus(ref argIndex);
                const string NewFieldEntry = "Postnr";
                const string NewNameTxt = "Postnr";
                const string NewNameTag = "POSTNR";
                const string NewNameType = "TEXT";
                // In this layout the source column name and the display text are identical. Each
                // tag in this file fits in ten characters, for example LOKALISASJ for the column
                // Lokalisasjon.
                const short NewNameLength = 4;
                const bool OriginallyEmpty = true;
                const bool ImportThisField = true;
                const string NewNameImportFormat = "";
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex, ref Globals.BacLinkFields, NewFieldEntry, NewNameTxt, NewNameTag, NewNameType, NewNameLength, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
                int NextAvailIndex1 = PlusPlus(ref argIndex);
                const string NewFieldEntry1 = "Poststed";
                const string NewNameTxt1 = "Poststed";
                const string NewNameTag1 = "POSTSTED";
                const string NewNameType1 = "TEXT";
                const short NewNameLength1 = 15;
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex1, ref Globals.BacLinkFields, NewFieldEntry1, NewNameTxt1, NewNameTag1, NewNameType1, NewNameLength1, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
                int NextAvailIndex2 = PlusPlus(ref argIndex);
                const string NewFieldEntry2 = "Rekv-etternavn";
                const string NewNameTxt2 = "Rekv-etternavn";
                const string NewNameTag2 = "REKV-ETTER";
                const string NewNameType2 = "TEXT";
                const short NewNameLength2 = 25;
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex2, ref Globals.BacLinkFields, NewFieldEntry2, NewNameTxt2, NewNameTag2, NewNameType2, NewNameLength2, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
                int NextAvailIndex3 = PlusPlus(ref argIndex);
                const string NewFieldEntry3 = "Rekv-fornavn";
                const string NewNameTxt3 = "Rekv-fornavn";
                const string NewNameTag3 = "REKV-FOR";
                const string NewNameType3 = "TEXT";
                const short NewNameLength3 = 25;
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex3, ref Globals.BacLinkFields, NewFieldEntry3, NewNameTxt3, NewNameTag3, NewNameType3, NewNameLength3, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
                int NextAvailIndex4 = PlusPlus(ref argIndex);
                const string NewFieldEntry4 = "Matr-kode";
                const string NewNameTxt4 = "Matr-kode";
                const string NewNameTag4 = "MATR-KODE";
                const string NewNameType4 = "TEXT";
                // Two-character field. The width passed here becomes the defined length of the new
                // field.
                const short NewNameLength4 = 2;
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex4, ref Globals.BacLinkFields, NewFieldEntry4, NewNameTxt4, NewNameTag4, NewNameType4, NewNameLength4, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
                int NextAvailIndex5 = PlusPlus(ref argIndex);
                const string NewFieldEntry5 = "Lok-kode";
                const string NewNameTxt5 = "Lok-kode";
                const string NewNameTag5 = "LOK-KODE";
                const string NewNameType5 = "TEXT";
                const short NewNameLength5 = 2;
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex5, ref Globals.BacLinkFields, NewFieldEntry5, NewNameTxt5, NewNameTag5, NewNameType5, NewNameLength5, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
                int NextAvailIndex6 = PlusPlus(ref argIndex);
                const string NewFieldEntry6 = "Lokalisasjon";
                const string NewNameTxt6 = "Lokalisasjon";
                const string NewNameTag6 = "LOKALISASJ";
                const string NewNameType6 = "TEXT";
                // At 35, this is the widest appended field in this layout.
                const short NewNameLength6 = 35;
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex6, ref Globals.BacLinkFields, NewFieldEntry6, NewNameTxt6, NewNameTag6, NewNameType6, NewNameLength6, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
                int NextAvailIndex7 = PlusPlus(ref argIndex);
                const string NewFieldEntry7 = "Funn-kode";
                const string NewNameTxt7 = "Funn-kode";
                const string NewNameTag7 = "FUNN-KODE";
                const string NewNameType7 = "TEXT";
                const short NewNameLength7 = 4;
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex7, ref Globals.BacLinkFields, NewFieldEntry7, NewNameTxt7, NewNameTag7, NewNameType7, NewNameLength7, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
            }

            /// <summary>
            /// Maps the standard fields to column names taken from CommonFields instead of
            /// literals, and sets a single drug slot. It appends no fields and changes no export
            /// widths. Institution, IsolateNumber and DateAdmission are not assigned, so they keep
            /// their prior values.
            /// </summary>
            public static void Copernico()
            {
                int AntibioticCounter = 1;
                // Length 2 gives one usable slot at index 1.
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[AntibioticCounter + 1];
                Type_StandardFields var = Globals.FieldNumber;
                Globals.BacLinkFields[var.LastName].ImportField.LocalFieldName = TorroTec.CommonFields.Origin.LastName;
                Globals.BacLinkFields[var.FirstName].ImportField.LocalFieldName = TorroTec.CommonFields.Origin.FirstName;
                Globals.BacLinkFields[var.FullName].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.PatientNumber].ImportField.LocalFieldName = TorroTec.CommonFields.Origin.PatientID;
                Globals.BacLinkFields[var.SpecimenNumber].ImportField.LocalFieldName = TorroTec.CommonFields.Specimen.SpecimenNumber;
                Globals.BacLinkFields[var.Sex].ImportField.LocalFieldName = TorroTec.CommonFields.Origin.Sex;
                Globals.BacLinkFields[var.DateOfBirth].ImportField.LocalFieldName = TorroTec.CommonFields.Origin.DateOfBirth;
                Globals.BacLinkFields[var.Age].ImportField.LocalFieldName = TorroTec.CommonFields.Origin.Age;
                Globals.BacLinkFields[var.Location].ImportField.LocalFieldName = TorroTec.CommonFields.Location.Ward;
                Globals.BacLinkFields[var.LocationType].ImportField.LocalFieldName = TorroTec.CommonFields.Location.WardType;
                Globals.BacLinkFields[var.Department].ImportField.LocalFieldName = TorroTec.CommonFields.Location.Department;
                Globals.BacLinkFields[var.SpecimenDate].ImportField.LocalFieldName = TorroTec.CommonFields.Specimen.SpecimenDate;
                Globals.BacLinkFields[var.SpecimenType].ImportField.LocalFieldName = TorroTec.CommonFields.Specimen.SpecimenType;
                Globals.BacLinkFields[var.Organism].ImportField.LocalFieldName = TorroTec.CommonFields.Microbiology.Organism;
                Globals.BacLinkFields[var.Serotype].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.BetaLactamase].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Comment].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Origin].ImportField.LocalFieldName = "";
                // The TestMethod column is set to "MIC", which is also the result column of the
                // drug slot below.
                Globals.BacLinkFields[var.TestMethod].ImportField.LocalFieldName = "MIC";
                { ref var withBlock = ref Globals.ImportFileDrugs[1];
                    withBlock.DrugNameField = "ABX".ToUpper();
                    withBlock.DrugResultField = "MIC";
                    withBlock.DrugQualResultField = "";
                    // Test method -1, unlike the 0 or 1 values set where disk and MIC results have
                    // separate slots.
                    withBlock.DrugTestMethod = -1;
                }
            }

            /// <summary>
            /// Maps a single full-name column, with a mix of literal headers and CommonFields names
            /// for sex and organism. It sets the SpecimenNumber export width to 15 and the Location
            /// export width to 10, configures one drug slot whose result and qualitative-result
            /// columns are separate, and appends five extra fields.
            /// </summary>
            public static void Meditech()
            {
                int AntibioticCounter = 1;
                int NumNewFields;
                int argIndex;
                int NextAvailIndex;
                DictionaryInfo NewNameDictionary = default(DictionaryInfo);
                DictionaryInfo NewDictData = default(DictionaryInfo);
                // One drug slot at index 1. Slot 0 is unused.
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[AntibioticCounter + 1];
                Type_StandardFields var = Globals.FieldNumber;
                Globals.BacLinkFields[var.LastName].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.FirstName].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.FullName].ImportField.LocalFieldName = "PATIENT_NAME";
                Globals.BacLinkFields[var.PatientNumber].ImportField.LocalFieldName = "MED_REC_NUMBER";
                Globals.BacLinkFields[var.SpecimenNumber].ImportField.LocalFieldName = "SPECIMEN_NO";
                // Sex and Organism use CommonFields names, while the other columns in this layout
                // use literal headers.
                Globals.BacLinkFields[var.Sex].ImportField.LocalFieldName = TorroTec.CommonFields.Origin.Sex;
                Globals.BacLinkFields[var.DateOfBirth].ImportField.LocalFieldName = "DOB";
                Globals.BacLinkFields[var.Age].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Location].ImportField.LocalFieldName = "LOCATION";
                Globals.BacLinkFields[var.LocationType].ImportField.LocalFieldName = "INP/OP";
                Globals.BacLinkFields[var.Department].ImportField.LocalFieldName = "SERVICE";
                Globals.BacLinkFields[var.SpecimenDate].ImportField.LocalFieldName = "COLL_DATE";
                Globals.BacLinkFields[var.SpecimenType].ImportField.LocalFieldName = "SOURCE";
                Globals.BacLinkFields[var.Organism].ImportField.LocalFieldName = TorroTec.CommonFields.Microbiology.Organism;
                Globals.BacLinkFields[var.Serotype].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.BetaLactamase].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Comment].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Origin].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.TestMethod].ImportField.LocalFieldName = "SENS_TYPE";

                // resize these
                Globals.BacLinkFields[var.SpecimenNumber].ExportField.dbLength = 15;
                // These widths replace whatever export widths were set before. SpecimenNumber gets
                // 15 and Location gets 10.
                Globals.BacLinkFields[var.Location].ExportField.dbLength = 10;
                // Admission date is mapped here, after the width changes rather than with the
                // other column mappings above.
                Globals.BacLinkFields[var.DateAdmission].ImportField.LocalFieldName = "ADM_DATE";
                { ref var withBlock = ref Globals.ImportFileDrugs[1];
                    // A single slot reads the drug from "ABX", a combined MIC or zone value from
                    // "MIC/KB_Z", and the qualitative result from "S/R". Test method is -1.
                    withBlock.DrugNameField = "ABX";
                    withBlock.DrugResultField = "MIC/KB_Z";
                    withBlock.DrugQualResultField = "S/R";
                    withBlock.DrugTestMethod = -1;
                }
                // Five appended fields, matching the five DefineBacLinkField calls below. From
                // UBound 40 the new slots are 41 to 45.
                NumNewFields = 5;
                argIndex = System.Convert.ToInt32(Information.UBound(Globals.BacLinkFields, 1));
                Array.Resize(ref Globals.BacLinkFields, argIndex + NumNewFields + 1);
                NextAvailIndex = PlusPlus(ref argIndex);
                const string NewFieldEntry = "ACCOUNT_NO";
                const string NewNameTxt = "Account number";
                const string NewNameTag = "ACCOUNT_NO";
                const string NewNameType = "TEXT";
                const short NewNameLength = 10;
                const bool OriginallyEmpty = true;
                const bool ImportThisField = true;
                const string NewNameImportFormat = "";
                // Account number, with the same source column name and tag, stored as TEXT of
                // length 10.
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex, ref Globals.BacLinkFields, NewFieldEntry, NewNameTxt, NewNameTag, NewNameType, NewNameLength, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
                int NextAvailIndex1 = PlusPlus(ref argIndex);
                const string NewFieldEntry1 = "ROOM";
                const string NewNameTxt1 = "Room";
                const string NewNameTag1 = "ROOM";
                const string NewNameType1 = "TEXT";
                const short NewNameLength1 = 10;
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex1, ref Globals.BacLinkFields, NewFieldEntry1, NewNameTxt1, NewNameTag1, NewNameType1, NewNameLength1, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
                int NextAvailIndex2 = PlusPlus(ref argIndex);
                const string NewFieldEntry2 = "PROCEDURE";
                const string NewNameTxt2 = "procedure";
                const string NewNameTag2 = "PROCEDURE";
                const string NewNameType2 = "TEXT";
                const short NewNameLength2 = 10;
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex2, ref Globals.BacLinkFields, NewFieldEntry2, NewNameTxt2, NewNameTag2, NewNameType2, NewNameLength2, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
                int NextAvailIndex3 = PlusPlus(ref argIndex);
                const string NewFieldEntry3 = "REPORT_DATE";
                const string NewNameTxt3 = "Report date";
                const string NewNameTag3 = "REPT_DATE";
                const string NewNameType3 = "DATE";
                const short NewNameLength3 = 8;
                const string NewNameImportFormat3 = "M/D/Y";
                // The report date is the only appended field in this layout with an import format,
                // M/D/Y, and it is stored as an 8-length DATE.
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex3, ref Globals.BacLinkFields, NewFieldEntry3, NewNameTxt3, NewNameTag3, NewNameType3, NewNameLength3, NewNameImportFormat3, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
                int NextAvailIndex4 = PlusPlus(ref argIndex);
                const string NewFieldEntry4 = "HCP";
                const string NewNameTxt4 = "HCP";
                const string NewNameTag4 = "HCP";
                const string NewNameType4 = "TEXT";
                const short NewNameLength4 = 10;
                // The fifth and last appended field fills the final slot created by the resize.
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex4, ref Globals.BacLinkFields, NewFieldEntry4, NewNameTxt4, NewNameTag4, NewNameType4, NewNameLength4, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
            }

            /// <summary>
            /// Maps a single full-name column and ODBC-suffixed date columns, and sets the
            /// SpecimenNumber and Location export widths to 15 and 10. It configures one drug slot
            /// and appends a single finalized-date field.
            /// </summary>
            public static void SunQuest()
            {
                int AntibioticCounter = 1;
                int NumNewFields;
                int argIndex;
                int NextAvailIndex;
                DictionaryInfo NewNameDictionary = default(DictionaryInfo);
                DictionaryInfo NewDictData = default(DictionaryInfo);
                // One drug slot at index 1. Slot 0 is unused.
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[AntibioticCounter + 1];
                Type_StandardFields var = Globals.FieldNumber;
                Globals.BacLinkFields[var.LastName].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.FirstName].ImportField.LocalFieldName = "";
                // The name comes from one column, so the split name entries are overwritten with
                // empty strings above.
                Globals.BacLinkFields[var.FullName].ImportField.LocalFieldName = "PtName";
                Globals.BacLinkFields[var.PatientNumber].ImportField.LocalFieldName = "PtNumber";
                Globals.BacLinkFields[var.SpecimenNumber].ImportField.LocalFieldName = "AccNumber";
                Globals.BacLinkFields[var.Sex].ImportField.LocalFieldName = "PtSex";
                Globals.BacLinkFields[var.DateOfBirth].ImportField.LocalFieldName = "BirthdateODBC";
                Globals.BacLinkFields[var.Age].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Institution].ImportField.LocalFieldName = "HospCode";
                Globals.BacLinkFields[var.Location].ImportField.LocalFieldName = "PtLoc";
                Globals.BacLinkFields[var.LocationType].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Department].ImportField.LocalFieldName = "";
                // Both the birth date and the collection date are read from columns whose names
                // end in ODBC.
                Globals.BacLinkFields[var.SpecimenDate].ImportField.LocalFieldName = "CollDateODBC";
                Globals.BacLinkFields[var.SpecimenType].ImportField.LocalFieldName = "Specimen_Translation";
                Globals.BacLinkFields[var.Organism].ImportField.LocalFieldName = "Organism_Translation";
                Globals.BacLinkFields[var.Serotype].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.BetaLactamase].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Comment].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.Origin].ImportField.LocalFieldName = "";
                Globals.BacLinkFields[var.TestMethod].ImportField.LocalFieldName = "SuscepMethod";

                // resize these
                Globals.BacLinkFields[var.SpecimenNumber].ExportField.dbLength = 15;
                Globals.BacLinkFields[var.Location].ExportField.dbLength = 10;
                { ref var withBlock = ref Globals.ImportFileDrugs[1];
                    // A single slot holds the drug name, a combined zone-or-MIC value and a
                    // qualitative result from three separate columns. Test method is -1.
                    withBlock.DrugNameField = "DrugName";
                    withBlock.DrugResultField = "ZoneSizeMIC";
                    withBlock.DrugQualResultField = "DrugResult";
                    withBlock.DrugTestMethod = -1;
                }
                // One appended field. From UBound 40 the array grows to length 42, so index 41 is
                // the new slot.
                NumNewFields = 1;
                argIndex = System.Convert.ToInt32(Information.UBound(Globals.BacLinkFields, 1));
                Array.Resize(ref Globals.BacLinkFields, argIndex + NumNewFields + 1);
                NextAvailIndex = PlusPlus(ref argIndex);
                const string NewFieldEntry = "FinalDateODBC";
                const string NewNameTxt = "Date finalized";
                const string NewNameTag = "DATE_FINAL";
                const string NewNameType = "DATE";
                const short NewNameLength = 8;
                const string NewNameImportFormat = "M/D/Y";
                const bool OriginallyEmpty = true;
                const bool ImportThisField = true;
                // Gives this field the same tag, text, DATE type, length 8 and M/D/Y format as the
                // finalized-date field in the first layout method. Only the source column,
                // FinalDateODBC, differs.
                modDatabaseRoutines.DefineBacLinkField(NextAvailIndex, ref Globals.BacLinkFields, NewFieldEntry, NewNameTxt, NewNameTag, NewNameType, NewNameLength, NewNameImportFormat, ref NewNameDictionary, ref NewDictData, OriginallyEmpty, ImportThisField, "", "");
            }
        }
    }
}
