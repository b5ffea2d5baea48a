/*
 * Turns one raw import record (a delimited or fixed-width line, an Excel row or an Access row)
 * into a string array whose slot 0 is unused and whose field values start at slot 1, then handles
 * it according to the configured file format. Flat formats pass the whole record to
 * ProcessNonHierarchicalRecord. The hierarchical formats (Osiris, Sensititre interface and
 * MicroScan interface) carry one row type per call. Each row that starts a new patient, specimen
 * or organism calls CheckProcessIsolate before it overwrites the shared values in
 * Globals.BacLinkFields. Antibiotic results build up in s_importAntibioticResults, with
 * localdrugcount holding the last filled slot, so rows must arrive in hierarchy order.
 * ImportProcessIsolate applies the import criteria, builds the antibiotic export values, writes
 * one staging row per organism through the shared SQLite insert command and then calls
 * ImportInitIsolate.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Windows.Forms;
using TorroTec;
using AMRIE.Library;
using ExcelDataReader;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static BacLink.MainModule;

namespace BacLink
{
    internal static partial class ImportRoutines
    {
        // ================================================================
        // Process record for Generic access database 
        // ================================================================
        private static void ProcessGeneric(ref bool cancelConversion, string dddd, bool checkquotes,
                                           ref bool newPatient, ref bool newSpecimen, ref bool firstIsolate,
                                           ref int previousLevelInHierarchy, ref int localdrugcount,
                                           ref string[] localvalue, ref string[] localvalue0,
                                           ref int locRecordTestMethod, ref string locRecordTestGuideline,
                                           OleDbDataReader accessReader, List<object> recordValues,
                                           bool recordhierarchy, int narmsExcludeFieldNumber,
                                           int narmsGenusFieldNumber, int narmsSpeciesFieldNumber, string parse, SQLiteCommand sqliteInsertCmd, long rowNumber = -1)
        {
            // A call with no line text, no parsed fields (null or a single-slot array), no Access
            // reader and no Excel values has nothing to import, so it returns before any shared
            // state is touched.
            if (string.IsNullOrWhiteSpace(dddd) && (localvalue is null || localvalue.Length == 1) && accessReader is null && recordValues is null)
            {
                return;
            }

            // Both values are locals that start empty on every call and are used only for
            // comparisons in the Sensititre and MicroScan branches below.
            string prevSampleType = string.Empty;
            string prevIsolateNumber = string.Empty;
            // A null parse mode becomes empty, so it matches neither DELIMITED nor FIXED and the
            // source is chosen by whether accessReader is null.
            string localvalue9 = parse ?? string.Empty;

            // For delimited input the caller has already split the line into localvalue, so the
            // array passes through unchanged.
            if (localvalue9 == "DELIMITED") // CSV data
            {
            }
            else if (localvalue9 == "FIXED") // Fixed position
            {
                // ParseFixedColumns refills localvalue by reference from the fixed positions in
                // dddd.
                ParseFixedColumns(dddd, ref localvalue);
            }
            else if (accessReader is null) // Excel
            {
                // The Excel array has one extra slot so that value i lands in localvalue[i + 1],
                // which keeps field numbering the same as the delimited and fixed paths. Null and
                // DBNull cells leave their slot null.
                localvalue = new string[recordValues.Count + 1];
                for (int i = 0; i < recordValues.Count; i++)
                {
                    if (recordValues[i] is not null && recordValues[i] != DBNull.Value)
                    {
                        // Excel dates become yyyyMMdd text, so a cell holding 5 March 2021 is
                        // stored as "20210305". Every other value is converted to its string and
                        // trimmed.
                        if (recordValues[i].GetType() == typeof(DateTime))
                        {
                            var sqlDate = DatabaseHelper.NullSafeDate(recordValues[i]);
                            localvalue[i + 1] = sqlDate.ToString("yyyyMMdd");
                        }
                        else
                        {
                            localvalue[i + 1] = recordValues[i]?.ToString().Trim();
                        }
                    }
                }
            }
            else // Access
            {
                // Access columns use the same layout as Excel: column i goes to slot i + 1 and
                // slot 0 stays unused.
                localvalue = new string[accessReader.FieldCount + 1];
                string captDateFromKey;
                for (int i = 0, loopTo = accessReader.FieldCount; i < loopTo; i++)
                {
                    if (accessReader.GetFieldType(i) == typeof(DateTime))
                    {
                        DateTime fieldDate = DatabaseHelper.NullSafeDate(accessReader[i]);
                        // NullSafeDate returns DateTime.MinValue for a missing date, and that is
                        // stored as an empty string rather than a formatted minimum date.
                        captDateFromKey = fieldDate != DateTime.MinValue
                            ? fieldDate.ToString(DateFormatStrings.YearMonthDayFormat)
                            : string.Empty;
                        localvalue[i + 1] = captDateFromKey;
                    }
                    else if ((accessReader.GetName(i) ?? "") == (DatabaseHelper.RowIndexColumnName ?? "") &&
                             (accessReader.GetFieldType(i) == typeof(int) ||
                              accessReader.GetFieldType(i) == typeof(long) ||
                              accessReader.GetFieldType(i) == typeof(double)))
                    {
                        // The row-index column is numeric only when its field type is int, long or
                        // double. A DBNull value skips the column with continue and leaves its
                        // slot null.
                        object value = accessReader[i];
                        if (value is DBNull) continue;

                        Type fieldType = accessReader.GetFieldType(i);
                        if (fieldType == typeof(int))
                        {
                            // Integers use -1 and longs use 0 as their NullSafe fallbacks. Both
                            // are written with invariant culture, so a value such as 1234 never
                            // picks up group separators from the local culture.
                            localvalue[i + 1] = DatabaseHelper.NullSafeInt(value, -1).ToInvariant();

                        }
                        else if (fieldType == typeof(long))
                        {
                            localvalue[i + 1] = DatabaseHelper.NullSafeLong(value, 0L).ToInvariant();

                        }
                        else if (fieldType == typeof(double))
                        {
                            // Doubles are also written with invariant culture, so the decimal
                            // point is always '.' whatever the regional settings.
                            localvalue[i + 1] = DatabaseHelper.NullSafeDouble(value).ToInvariant("");
                        }
                    }
                    else if (accessReader.GetFieldType(i) == typeof(string))
                    {
                        // Text columns are null-safe and trimmed, so a DBNull text cell becomes an
                        // empty string, unlike Excel, where it stays null.
                        localvalue[i + 1] = DatabaseHelper.NullSafeString(accessReader[i]).Trim();
                    }
                    else
                    {
                        // Every other column type is skipped when DBNull. Numeric columns not
                        // handled above are matched by their reported field type and use the same
                        // fallbacks as the row-index column. Anything else uses the value's own
                        // ToString.
                        object value = accessReader[i];
                        if (value is not DBNull)
                        {
                            switch (value.GetType())
                            {
                                case var _ when accessReader.GetFieldType(i) == typeof(int):
                                    localvalue[i + 1] = DatabaseHelper.NullSafeInt(value, -1).ToInvariant();
                                    break;
                                case var _ when accessReader.GetFieldType(i) == typeof(long):
                                    localvalue[i + 1] = DatabaseHelper.NullSafeLong(value, 0L).ToInvariant();
                                    break;
                                case var _ when accessReader.GetFieldType(i) == typeof(double):
                                    localvalue[i + 1] = DatabaseHelper.NullSafeDouble(value).ToInvariant("");
                                    break;
                                default:
                                    localvalue[i + 1] = value.ToString();
                                    break;
                            }
                        }
                    }
                }
            }

            // At least two fields are required. For example, a record whose array has Length 2
            // holds only field 1 and is ignored. This also keeps the hierarchical branches, which
            // read localvalue[2] and beyond, from running on one-field rows.
            if (localvalue.Length - 1 <= 1)
            {
                return;
            }


            // ==============================================
            // Check the file format 
            // ==============================================
            if (s_standardProcessingFormats.Contains(Globals.BaclinkConfig.ImportFile.FileFormat))
            {
                // Flat formats are handled completely by ProcessNonHierarchicalRecord, which
                // receives the NARMS field numbers and the insert command. The return keeps them
                // out of the hierarchical switch below.
                ProcessNonHierarchicalRecord(ref localvalue, ref localvalue0, ref localdrugcount,
                                             locRecordTestMethod, locRecordTestGuideline, recordhierarchy,
                                             ref firstIsolate, newSpecimen, newPatient, narmsGenusFieldNumber,
                                             narmsExcludeFieldNumber, narmsSpeciesFieldNumber, ref cancelConversion, sqliteInsertCmd);
                return;
            }

            // A null configured format becomes empty, and the case guards compare it with each
            // known format name in turn.
            string localvalue1 = Globals.BaclinkConfig.ImportFile.FileFormat ?? "";
            switch (localvalue1)
            {
                // ---------- OSIRIS ----------
                case var _ when localvalue1 == (BacLinkInputFileFormats.Osiris ?? ""):
                    // Osiris rows are label/value pairs: field 1 is a "Section.Field" label in
                    // English or French, and field 2 holds its value. Labels not listed here are
                    // ignored.
                    switch (localvalue[1] ?? "")
                    {
                        case "Patient.Name":
                        case "Patient.Nom":
                            // CheckProcessIsolate is called before the patient name is
                            // overwritten, so the isolate still in the shared fields is handled
                            // with its own patient's values.
                            CheckProcessIsolate(recordhierarchy, firstIsolate, ref newPatient, ref newSpecimen,
                                ref localdrugcount, ref locRecordTestMethod, ref locRecordTestGuideline,
                                ref cancelConversion, sqliteInsertCmd);
                            Globals.BacLinkFields[Globals.FieldNumber.LastName].ImportField.CurrentLocalValue = localvalue[2];
                            break;
                        case "Patient.Code":
                            Globals.BacLinkFields[Globals.FieldNumber.PatientNumber].ImportField.CurrentLocalValue = localvalue[2];
                            break;
                        case "Patient.Date of Birth":
                        case "Patient.Date de naissance":
                            Globals.BacLinkFields[Globals.FieldNumber.DateOfBirth].ImportField.CurrentLocalValue = localvalue[2];
                            break;
                        case "Patient.First":
                        case "Patient.Prénom":
                            Globals.BacLinkFields[Globals.FieldNumber.FirstName].ImportField.CurrentLocalValue = localvalue[2];
                            break;
                        case "Patient.Sex":
                        case "Patient.Sexe":
                            Globals.BacLinkFields[Globals.FieldNumber.Sex].ImportField.CurrentLocalValue = localvalue[2];
                            break;
                        case "Ward Stay.Ward":
                        case "Séjour clinique.Service clinique":
                            Globals.BacLinkFields[Globals.FieldNumber.Location].ImportField.CurrentLocalValue = localvalue[2];
                            break;
                        case "Isolated Microorganism.Microorganism":
                        case "Germe isolé.Germe":
                            // A new organism row starts a new isolate under the same patient and
                            // specimen. CheckProcessIsolate runs first, then firstIsolate is
                            // cleared for the calls that follow, and only then is the organism
                            // value replaced.
                            CheckProcessIsolate(recordhierarchy, firstIsolate, ref newPatient, ref newSpecimen,
                                ref localdrugcount, ref locRecordTestMethod, ref locRecordTestGuideline,
                                ref cancelConversion, sqliteInsertCmd);
                            firstIsolate = false;
                            Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.CurrentLocalValue = localvalue[2];
                            break;
                        // The when guard stops localdrugcount from going past the upper bound of
                        // s_importAntibioticResults. When the array is full, the guard fails, no
                        // case matches, and the antibiotic row is dropped.
                        case "Antibiotic Result.Antibiotic" when localdrugcount < Information.UBound(s_importAntibioticResults, 1):
                        case "Résultats des mesures.Antibiotique" when localdrugcount < Information.UBound(s_importAntibioticResults, 1):
                            localdrugcount++;
                            s_importAntibioticResults[localdrugcount].ResultDrugCode = localvalue[2];
                            break;
                        // Diameter and raw RIS rows do not advance localdrugcount. They fill the
                        // slot opened by the preceding Antibiotic row, so the antibiotic name row
                        // must come before its measurements.
                        case "Antibiotic Result.Diameter" when localdrugcount < Information.UBound(s_importAntibioticResults, 1):
                        case "Résultats des mesures.Diamètre" when localdrugcount < Information.UBound(s_importAntibioticResults, 1):
                            s_importAntibioticResults[localdrugcount].ResultTestResult = localvalue[2];
                            s_importAntibioticResults[localdrugcount].ResultTestMethod = 0.ToString();
                            break;
                        // The raw RIS value goes into ResultTestQualResult rather than
                        // ResultTestResult, so an antibiotic can carry both a diameter and an
                        // interpretation in the same slot. Both rows set the method text to "0".
                        case "Antibiotic Result.Raw RIS" when localdrugcount < Information.UBound(s_importAntibioticResults, 1):
                        case "Résultats des mesures.RIS brut" when localdrugcount < Information.UBound(s_importAntibioticResults, 1):
                            s_importAntibioticResults[localdrugcount].ResultTestQualResult = localvalue[2];
                            s_importAntibioticResults[localdrugcount].ResultTestMethod = 0.ToString();
                            break;
                        // An exam code starts a new specimen, so the current isolate goes to
                        // CheckProcessIsolate before the specimen number is replaced.
                        case "Exam.Code":
                        case "Analyse.Code":
                            CheckProcessIsolate(recordhierarchy, firstIsolate, ref newPatient, ref newSpecimen,
                                ref localdrugcount, ref locRecordTestMethod, ref locRecordTestGuideline,
                                ref cancelConversion, sqliteInsertCmd);
                            firstIsolate = false;
                            Globals.BacLinkFields[Globals.FieldNumber.SpecimenNumber].ImportField.CurrentLocalValue = localvalue[2];
                            break;
                        case "Exam.Sample Date":
                        case "Analyse.Date du prélèvement":
                            Globals.BacLinkFields[Globals.FieldNumber.SpecimenDate].ImportField.CurrentLocalValue = localvalue[2];
                            break;
                        case "Exam.Sample Type":
                        case "Analyse.Prélèvement":
                            Globals.BacLinkFields[Globals.FieldNumber.SpecimenType].ImportField.CurrentLocalValue = localvalue[2];
                            break;
                    }

                    break;

                // ---------- SENSITITRE INTERFACE ----------
                case var _ when localvalue1 == (BacLinkInputFileFormats.SensititreInterface ?? ""):
                    // splitFields is reused for every caret split in this branch, so each read
                    // below depends on the most recent ParseDelimitedLine call that comes before
                    // it.
                    var splitFields = new string[51];
                    // The record type is the last character of field 1. H and L rows are trailers
                    // and change nothing.
                    string localvalue11 = Strings.Right(localvalue[1], 1);
                    switch (localvalue11 ?? "")
                    {
                        case "H":
                        case "L":
                            // LIS trailer (H) or Inst. trailer (L) – end of data
                            break;
                        // A patient row first passes the current isolate to CheckProcessIsolate.
                        // It then takes the patient number from field 3, last and first names from
                        // components 1 and 2 of the caret-separated field 6, date of birth from
                        // field 8 and sex from field 9.
                        case "P":
                            // LIS patient
                            CheckProcessIsolate(recordhierarchy, firstIsolate, ref newPatient, ref newSpecimen,
                                ref localdrugcount, ref locRecordTestMethod, ref locRecordTestGuideline,
                                ref cancelConversion, sqliteInsertCmd);
                            Globals.BacLinkFields[Globals.FieldNumber.PatientNumber].ImportField.CurrentLocalValue = localvalue[3];

                            var tmp = 0;
                            TorroTec.Misc.ParseDelimitedLine(localvalue[6], "^", checkquotes, ref tmp, ref splitFields, 0, true);
                            Globals.BacLinkFields[Globals.FieldNumber.LastName].ImportField.CurrentLocalValue = splitFields[1];
                            Globals.BacLinkFields[Globals.FieldNumber.FirstName].ImportField.CurrentLocalValue = splitFields[2];

                            Globals.BacLinkFields[Globals.FieldNumber.DateOfBirth].ImportField.CurrentLocalValue = localvalue[8];
                            Globals.BacLinkFields[Globals.FieldNumber.Sex].ImportField.CurrentLocalValue = localvalue[9];
                            break;
                        case "O":
                            // LIS order
                            if ((prevIsolateNumber ?? "") != (localvalue[3] ?? ""))
                            {
                                // An order row passes the current isolate to CheckProcessIsolate
                                // and then loads the specimen values. The comparison uses
                                // prevIsolateNumber, which starts empty on each call.
                                CheckProcessIsolate(recordhierarchy, firstIsolate, ref newPatient, ref newSpecimen,
                                    ref localdrugcount, ref locRecordTestMethod, ref locRecordTestGuideline,
                                    ref cancelConversion, sqliteInsertCmd);
                                firstIsolate = false;
                                prevIsolateNumber = localvalue[3];

                                tmp = 0;
                                // The specimen number is component 1 of the caret-separated field
                                // 3.
                                TorroTec.Misc.ParseDelimitedLine(prevIsolateNumber, "^", checkquotes, ref tmp,
                                    ref splitFields, 0, true);
                                Globals.BacLinkFields[Globals.FieldNumber.SpecimenNumber].ImportField.CurrentLocalValue = splitFields[1];
                                string captDateFromKey;
                                if ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") ==
                                    (BacLinkInputFileFormats.SensititreInterface ?? ""))
                                {
                                    tmp = 0;
                                    // The specimen date is component 7 of field 5. The Left(8)
                                    // below keeps only the ccyymmdd part, so a value such as
                                    // "20230115-0400" becomes "20230115".
                                    TorroTec.Misc.ParseDelimitedLine(localvalue[5], "^", checkquotes, ref tmp,
                                        ref splitFields, 0, true);
                                    captDateFromKey = splitFields[7];
                                }
                                else
                                {
                                    captDateFromKey = localvalue[8];
                                }

                                // We only need ccyymmdd; Sensititre gives 19000101-0400 for a specimen date that did not exist.
                                Globals.BacLinkFields[Globals.FieldNumber.SpecimenDate].ImportField.CurrentLocalValue = Strings.Left(captDateFromKey, 8);

                                var tmp1 = 0;
                                // The specimen type is component 1 of field 16. For this format it
                                // is also copied to SpecimenTypeOriginal.
                                TorroTec.Misc.ParseDelimitedLine(localvalue[16], "^", checkquotes, ref tmp1,
                                    ref splitFields, 0, true);
                                Globals.BacLinkFields[Globals.FieldNumber.SpecimenType].ImportField.CurrentLocalValue = splitFields[1];

                                if ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") ==
                                    (BacLinkInputFileFormats.SensititreInterface ?? ""))
                                {
                                    Globals.BacLinkFields[Globals.FieldNumber.SpecimenTypeOriginal].ImportField.CurrentLocalValue = splitFields[1];
                                }

                                // Location
                                int tmp2 = 0;
                                // Location and department are component 1 of fields 28 and 30.
                                // Each field is re-split just before it is read.
                                TorroTec.Misc.ParseDelimitedLine(localvalue[28], "^", checkquotes, ref tmp2,
                                    ref splitFields, 0, true);
                                Globals.BacLinkFields[Globals.FieldNumber.Location].ImportField.CurrentLocalValue = splitFields[1];

                                // Department
                                int tmp3 = 0;
                                TorroTec.Misc.ParseDelimitedLine(localvalue[30], "^", checkquotes, ref tmp3,
                                    ref splitFields, 0, true);
                                Globals.BacLinkFields[Globals.FieldNumber.Department].ImportField.CurrentLocalValue = splitFields[1];
                            }

                            break;
                        case "C":
                            // LIS Comment
                            if ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") ==
                                (BacLinkInputFileFormats.SensititreInterface ?? ""))
                            {
                                // Tag with organism information
                                tmp = 0;
                                // Comment rows carry organism identifications in field 4.
                                // Component 1 is the tag and component 3 is the organism.
                                TorroTec.Misc.ParseDelimitedLine(localvalue[4], "^", checkquotes, ref tmp, ref splitFields, 0, true);
                                switch (splitFields[1])
                                {
                                    case "PRELIMID":
                                        Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.CurrentLocalValue = splitFields[3];
                                        Globals.BacLinkFields[Globals.FieldNumber.OrganismOriginal].ImportField.CurrentLocalValue = splitFields[3];
                                        break;
                                    case "FINALID":
                                        {
                                            // A preliminary ID always sets the organism. A final
                                            // ID replaces it only when component 2 is not blank,
                                            // so a blank final row leaves the preliminary organism
                                            // in place. When several rows apply, the last one
                                            // wins.
                                            if (!string.IsNullOrEmpty(Strings.Trim(splitFields[2])))
                                            {
                                                Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.CurrentLocalValue = splitFields[3];
                                                Globals.BacLinkFields[Globals.FieldNumber.OrganismOriginal].ImportField.CurrentLocalValue = splitFields[3];
                                            }

                                            break;
                                        }
                                }
                            }

                            break;

                        case "R":
                            // LIS results
                            tmp = 0;
                            // Result rows are described by the caret-separated field 3. Its
                            // components are read before field 4 is split into the same array.
                            TorroTec.Misc.ParseDelimitedLine(localvalue[3], "^", checkquotes, ref tmp, ref splitFields, 0, true);
                            if ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") ==
                                (BacLinkInputFileFormats.SensititreInterface ?? ""))
                            {
                                var splittedLine5 = splitFields[7];
                                // An MIC result is accepted only while localdrugcount is below the
                                // upper bound of s_importAntibioticResults. Its drug code is
                                // component 5 of field 3.
                                if (Strings.Left(splittedLine5, 3) == "MIC" &&
                                    localdrugcount < Information.UBound(s_importAntibioticResults, 1))
                                {
                                    localdrugcount++;
                                    s_importAntibioticResults[localdrugcount].ResultDrugCode = splitFields[5];
                                    int tmp2 = 0;
                                    // Re-splitting field 4 replaces the field 3 components, so the
                                    // drug code must be stored before this call. The MIC value is
                                    // component 1 of field 4, and the method text is set to "1".
                                    TorroTec.Misc.ParseDelimitedLine(localvalue[4], "^", checkquotes, ref tmp2,
                                        ref splitFields, 0, true);
                                    s_importAntibioticResults[localdrugcount].ResultTestResult = splitFields[1];
                                    s_importAntibioticResults[localdrugcount].ResultTestMethod = 1.ToString();
                                }
                                else if (splitFields[4] == "BETA" &&
                                         localdrugcount < Information.UBound(s_importAntibioticResults, 1))
                                {
                                    // A BETA row stores "BETA" as the drug code and takes
                                    // component 2 of field 4 as the result, with method text "-1".
                                    localdrugcount++;
                                    s_importAntibioticResults[localdrugcount].ResultDrugCode = splitFields[4];
                                    int tmp3 = 0;
                                    TorroTec.Misc.ParseDelimitedLine(localvalue[4], "^", checkquotes, ref tmp3, ref splitFields, 0, true);
                                    s_importAntibioticResults[localdrugcount].ResultTestResult = splitFields[2];
                                    s_importAntibioticResults[localdrugcount].ResultTestMethod = (-1).ToString();
                                }
                            }

                            break;
                    }

                    break;
                // ---------- MICROSCAN INTERFACE ----------
                case var _ when localvalue1 == (BacLinkInputFileFormats.MicroscanInterface ?? ""):
                    // MicroScan rows are typed by the third character of field 1 (Strings.Mid is
                    // 1-based). F rows and unlisted types change nothing.
                    switch (Strings.Mid(localvalue[1], 3, 1) ?? "")
                    {
                        case "P":
                            // Patient info
                            CheckProcessIsolate(recordhierarchy, firstIsolate, ref newPatient, ref newSpecimen,
                                ref localdrugcount, ref locRecordTestMethod, ref locRecordTestGuideline,
                                ref cancelConversion, sqliteInsertCmd);
                            Globals.BacLinkFields[Globals.FieldNumber.PatientNumber].ImportField.CurrentLocalValue = localvalue[3];
                            Globals.BacLinkFields[Globals.FieldNumber.LastName].ImportField.CurrentLocalValue = localvalue[4];
                            Globals.BacLinkFields[Globals.FieldNumber.FirstName].ImportField.CurrentLocalValue = localvalue[5];
                            Globals.BacLinkFields[Globals.FieldNumber.DateOfBirth].ImportField.CurrentLocalValue = localvalue[6];
                            Globals.BacLinkFields[Globals.FieldNumber.Animal].ImportField.CurrentLocalValue = localvalue[13];
                            Globals.BacLinkFields[Globals.FieldNumber.Sex].ImportField.CurrentLocalValue = localvalue[7];
                            Globals.BacLinkFields[Globals.FieldNumber.Location].ImportField.CurrentLocalValue = localvalue[15];
                            Globals.BacLinkFields[Globals.FieldNumber.Department].ImportField.CurrentLocalValue = localvalue[17];
                            break;
                        case "F":
                            // Optional female information
                            break;
                        // A specimen row passes the current isolate to CheckProcessIsolate, then
                        // sets specimen number, type and original type from fields 3 and 8, and
                        // the specimen date from field 10.
                        case "B":
                            // Information pathogen ID and AST
                            CheckProcessIsolate(recordhierarchy, firstIsolate, ref newPatient, ref newSpecimen,
                                ref localdrugcount, ref locRecordTestMethod, ref locRecordTestGuideline,
                                ref cancelConversion, sqliteInsertCmd);
                            Globals.BacLinkFields[Globals.FieldNumber.SpecimenNumber].ImportField.CurrentLocalValue = localvalue[3];
                            Globals.BacLinkFields[Globals.FieldNumber.SpecimenType].ImportField.CurrentLocalValue = localvalue[8];
                            Globals.BacLinkFields[Globals.FieldNumber.SpecimenTypeOriginal].ImportField.CurrentLocalValue = localvalue[8];
                            // Field 21 sets Location only when it is non-empty, so an empty field
                            // 21 does not blank an existing value.
                            if (!string.IsNullOrEmpty(localvalue[21]))
                            {
                                Globals.BacLinkFields[Globals.FieldNumber.Location].ImportField.CurrentLocalValue = localvalue[21];
                            }

                            string urineFlag = localvalue[9];
                            // When the urine flag in field 9 is "Y" and field 8 has no specimen
                            // type, the type becomes "URINE". SpecimenTypeOriginal keeps the empty
                            // field 8 value.
                            if (urineFlag == "Y" & string.IsNullOrEmpty(localvalue[8]))
                            {
                                Globals.BacLinkFields[Globals.FieldNumber.SpecimenType].ImportField.CurrentLocalValue = "URINE";
                            }

                            Globals.BacLinkFields[Globals.FieldNumber.SpecimenDate].ImportField.CurrentLocalValue = localvalue[10];
                            // Field 20 is used only when Location is still empty at this point.
                            // For example, if field 21 is "ICU", field 20 is ignored. If field 21
                            // is empty and no location is set, field 20 fills it.
                            if (string.IsNullOrEmpty(Globals.BacLinkFields[Globals.FieldNumber.Location].ImportField.CurrentLocalValue))
                            {
                                Globals.BacLinkFields[Globals.FieldNumber.Location].ImportField.CurrentLocalValue = localvalue[20];
                            }

                            break;
                        case "R":
                            // AST results
                            string localvalue3 = localvalue[3];
                            // A result row calls CheckProcessIsolate and clears firstIsolate when
                            // field 3 differs from prevSampleType, which starts empty on each
                            // call.
                            if ((localvalue3 ?? "") != (prevSampleType ?? ""))
                            {
                                CheckProcessIsolate(recordhierarchy, firstIsolate, ref newPatient, ref newSpecimen,
                                    ref localdrugcount, ref locRecordTestMethod, ref locRecordTestGuideline,
                                    ref cancelConversion, sqliteInsertCmd);
                                firstIsolate = false;
                            }

                            // The organism comes from field 13 and the beta-lactamase value from
                            // field 15.
                            Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.CurrentLocalValue = localvalue[13];
                            Globals.BacLinkFields[Globals.FieldNumber.BetaLactamase].ImportField.CurrentLocalValue = localvalue[15];
                            string localvalue5 = localvalue[17];
                            var localvalue6 = localvalue[19];
                            // Field 17 becomes a "StS" antibiotic entry only when it is exactly
                            // "R" or "S". Any other value, including empty, adds nothing. No
                            // method text is set for this entry.
                            switch (localvalue5 ?? "")
                            {
                                case "R":
                                case "S":
                                    if (localdrugcount < Information.UBound(s_importAntibioticResults, 1))
                                    {
                                        localdrugcount++;
                                        s_importAntibioticResults[localdrugcount].ResultDrugCode = "StS";
                                        s_importAntibioticResults[localdrugcount].ResultTestResult = localvalue5;
                                    }
                                    break;
                            }

                            // Field 19 is handled the same way and becomes a "GmS" entry. Each
                            // entry is added only while a slot below the array bound is free.
                            switch (localvalue6 ?? "")
                            {
                                case "R":
                                case "S":
                                    if (localdrugcount < Information.UBound(s_importAntibioticResults, 1))
                                    {
                                        localdrugcount++;
                                        s_importAntibioticResults[localdrugcount].ResultDrugCode = "GmS";
                                        s_importAntibioticResults[localdrugcount].ResultTestResult = localvalue6;
                                    }
                                    break;
                            }

                            break;
                        case "M":
                            // AST detail
                            if (localdrugcount < Information.UBound(s_importAntibioticResults, 1))
                            {
                                // Detail rows add one antibiotic each: the drug code is field 3 in
                                // upper case and the result is field 5.
                                localdrugcount++;
                                s_importAntibioticResults[localdrugcount].ResultDrugCode = Strings.UCase(localvalue[3]);
                                s_importAntibioticResults[localdrugcount].ResultTestResult = localvalue[5];

                                var genitResult = s_importAntibioticResults[localdrugcount].ResultTestResult;
                                var locValue2 = genitResult ?? "";
                                // "N/R" becomes an empty result and "EBL" becomes "R". Any other
                                // value is kept as read, for example "0.5" stays "0.5".
                                if (locValue2 == "N/R")
                                {
                                    s_importAntibioticResults[localdrugcount].ResultTestResult = string.Empty;
                                }
                                else if (locValue2 == "EBL")
                                {
                                    s_importAntibioticResults[localdrugcount].ResultTestResult = "R";
                                }

                                s_importAntibioticResults[localdrugcount].ResultTestMethod = 1.ToString();
                            }

                            // The hierarchy level is set to 3 after every detail row, even when
                            // the array is full and the row was dropped.
                            previousLevelInHierarchy = 3;
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Import process to SQLite staging
        /// </summary>
        private static void ImportProcessIsolate(ref bool ifNewPatient, ref bool ifNewSpecimen, bool cancelConversion, SQLiteCommand sqliteInsertCmd)
        {
            // The whole isolate export is wrapped, so a failure in criteria, antibiotic or save
            // steps goes to SystemErrorHandler instead of escaping to the caller.
            try
            {
                int i;
                bool localValue;
                int prevAnti = 0;
                string locExportField = string.Empty;
                string locOrgValue = string.Empty;
                string localvalue15 = string.Empty;
                // ProcessLocalValues prepares the current field values and returns the
                // caret-separated organism type text in locOrgValue, which is paired with organism
                // components further down.
                ProcessLocalValues(ref locOrgValue);
                localValue = true;
                // The criteria check is given the import criteria, the filter-or setting, all
                // fields and the age range held in s_ageStartValue and s_ageEndValue.
                CheckTextAndDateCriteria(s_importCriteria, Globals.BaclinkConfig.ExportFile.FilterOrCriteria, Globals.BacLinkFields, ref localValue, s_ageStartValue, s_ageEndValue);
                if (localValue == true)
                {
                    string[] splitArrOrgValue;
                    string[] splitArrSITTypeValue;
                    int a;
                    int loopTo = Information.UBound(s_importAntibioticResults, 1);
                    // Every antibiotic slot from 1 to the array's upper bound is processed in
                    // order. prevAnti and locExportField are passed by reference from
                    // GetAntibioticExportField to GetAntibioticExportResult and carried from one
                    // slot to the next.
                    for (i = 1; i <= loopTo; i++)
                    {
                        GetAntibioticExportField(ref locExportField, ref prevAnti, i);
                        GetAntibioticExportResult(locExportField, prevAnti, i);
                    }

                    // Both arrays start with a single slot and are filled by reference from the
                    // caret-separated organism text and organism type text.
                    splitArrOrgValue = new string[1];
                    splitArrSITTypeValue = new string[1];
                    // Export microorganisms
                    localvalue15 = Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.CurrentCalnevioText;

                    var tmp = 0;
                    TorroTec.Misc.ParseDelimitedLine(localvalue15, "^", false, ref tmp, ref splitArrOrgValue, 0, true);
                    a = 0;
                    TorroTec.Misc.ParseDelimitedLine(locOrgValue, "^", false, ref a, ref splitArrSITTypeValue, 0, true);
                    // A parse that leaves only the unused slot 0 is replaced by a two-slot array
                    // with an empty slot 1, so the save loop still runs once and an isolate with
                    // no organism is still written.
                    if (splitArrOrgValue.Length == 1)
                    {
                        splitArrOrgValue = new string[2];
                        splitArrOrgValue[1] = string.Empty;
                    }

                    if (splitArrSITTypeValue.Length == 1)
                    {
                        splitArrSITTypeValue = new string[2];
                        splitArrSITTypeValue[1] = string.Empty;
                    }

                    // One staging row is saved per organism component, with slot a of the type
                    // text paired with slot a of the organism text. For example, an organism text
                    // that parses into slots 1 and 2 writes two rows that share the same patient,
                    // specimen and antibiotic values.
                    int loopTo1 = splitArrOrgValue.Length - 1;
                    for (a = 1; a <= loopTo1; a++)
                    {
                        // The organism field is overwritten before each save, so after the loop it
                        // holds the last component rather than the full caret-separated text.
                        Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.CurrentCalnevioText = splitArrOrgValue[a];
                        Globals.BacLinkFields[Globals.FieldNumber.OrganismType].ImportField.CurrentCalnevioText = splitArrSITTypeValue[a];
                        SaveIsolateSQLite(sqliteInsertCmd);
                    }
                }

                // ImportInitIsolate runs after the criteria step whether or not any row was saved,
                // and receives the new-patient and new-specimen flags by reference.
                ImportInitIsolate(ref ifNewPatient, ref ifNewSpecimen);
            }
            catch (Exception ex)
            {
                // cancelConversion is a value parameter here, so the handler's decision reaches
                // the rest of the import only through Globals.UserCancelConversion.
                SystemErrorHandler(ex, "ImportProcessIsolate", ModuleName, true, ref cancelConversion);
                Globals.UserCancelConversion = cancelConversion;
            }
        }

    }
}
