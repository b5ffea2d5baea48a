/*
 * The isolate cycle of a conversion and its output. CheckProcessIsolate hands the isolate built up
 * from the rows read so far to ImportProcessIsolate, which converts it, applies the criteria and
 * writes it with SaveIsolateSQLite; ImportInitIsolate then clears what belongs to the isolate
 * (and, as asked, to its specimen and patient) for the next one. SaveIsolateSQLite writes one row
 * of the session table ExportFile: the exported fields, then the antibiotic results in columns
 * ABX1 to ABX105. CopyTempFileToExportFile copies the session table into the output database as
 * the isolates table, naming each antibiotic column by its drug code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using TorroTec;

namespace BacLink
{
    static partial class ImportRoutines
    {
        /// <summary>
        /// Converts and writes the isolate collected so far, then starts the next one. In a
        /// hierarchical file nothing is collected before the first isolate (firstIsolate) or
        /// before an organism or result follows the last one, and the patient and specimen values
        /// stay for the next isolate, as its rows do not repeat them; in a flat file every isolate
        /// starts empty. localDrugCount (the filled antibiotic slots),
        /// the record's test method and its guideline start again from nothing.
        /// </summary>
        private static void CheckProcessIsolate(bool recordHierarchy, bool firstIsolate, ref bool newPatient, ref bool newSpecimen,
                                                ref int localDrugCount, ref int recordTestMethod, ref string recordTestGuideline,
                                                ref bool cancelConversion, SQLiteCommand insertCommand)
        {
            // A hierarchical file calls here at every patient, specimen and organism row; an
            // isolate is pending only once an organism or a result has been read since the last one.
            int organismField = Globals.FieldNumber.Organism;
            bool isolatePending = localDrugCount > 0 || (organismField > 0 && !string.IsNullOrEmpty(Globals.BacLinkFields[organismField].ImportField.CurrentLocalValue));
            if (recordHierarchy && (firstIsolate || !isolatePending))
            {
                return;
            }

            // Only the results collected for this isolate are interpreted.
            Array.Resize(ref s_importAntibioticResults, Math.Max(0, Math.Min(localDrugCount, MaximumAntibioticResultsPerIsolate)) + 1);

            newPatient = !recordHierarchy;
            newSpecimen = !recordHierarchy;
            ImportProcessIsolate(ref newPatient, ref newSpecimen, cancelConversion, insertCommand);

            // A failure inside ImportProcessIsolate skips its ImportInitIsolate; start the next
            // isolate cleanly all the same.
            if (s_importAntibioticResults.Length != MaximumAntibioticResultsPerIsolate + 1)
            {
                ImportInitIsolate(ref newPatient, ref newSpecimen);
            }

            localDrugCount = 0;
            recordTestMethod = 0;
            recordTestGuideline = string.Empty;
            if (Globals.UserCancelConversion)
            {
                cancelConversion = true;
            }
        }

        /// <summary>
        /// Clears the values of the isolate being built: always the organism and its test results,
        /// also the specimen's values when ifNewSpecimen is set, and every field when ifNewPatient
        /// is set. The converted values of every field and the antibiotic results are always
        /// cleared; the antibiotic columns found so far keep their codes. The first call of a
        /// conversion fills its code lists first.
        /// </summary>
        private static void ImportInitIsolate(ref bool ifNewPatient, ref bool ifNewSpecimen)
        {
            if (s_preparedConversionID != Globals.CurrentConversionID)
            {
                PrepareConversionState();
            }

            Type_StandardFields fn = Globals.FieldNumber;
            int[] isolateFields =
            {
                fn.IsolateNumber, fn.Organism, fn.OrganismOriginal, fn.OrganismType, fn.Serotype, fn.BetaLactamase, fn.ESBL,
                fn.Carbapenemase, fn.MRSAScreeningTest, fn.InducibleClindamycin, fn.MRSA, fn.VRE, fn.BLNAR, fn.AmpC,
                fn.Comment, fn.TestMethod, fn.TestGuideline, fn.DateFinalized
            };
            int[] specimenFields =
            {
                fn.SpecimenNumber, fn.SpecimenDate, fn.SpecimenType, fn.SpecimenTypeOriginal, fn.SpecimenTypeNumber, fn.SpecimenReason
            };

            for (int i = 1; i < Globals.BacLinkFields.Length; i++)
            {
                ref Type_ImportNormalFields field = ref Globals.BacLinkFields[i].ImportField;
                if (ifNewPatient || isolateFields.Contains(i) || (ifNewSpecimen && specimenFields.Contains(i)))
                {
                    field.CurrentLocalValue = string.Empty;
                }
                field.CurrentCalnevioText = string.Empty;
                field.CurrentCalnevioDate = DateTime.MinValue;
                field.CurrentCalnevioBoolean = false;
            }

            s_importAntibioticResults = new Type_AntibioticResults[MaximumAntibioticResultsPerIsolate + 1];
            for (int n = 0; n < s_exportAntibioticResults.Length; n++)
            {
                s_exportAntibioticResults[n].ResultTestResult = string.Empty;
            }
        }

        /// <summary>
        /// Writes the converted isolate as one row of the session table through insertCommand,
        /// whose text names the exported fields and then ABX1 to ABX105, each as a parameter of
        /// the same name. Dates are written as dates, yes/no fields as booleans, other fields as
        /// text; empty values are written as NULL. The first isolate of an interactive conversion
        /// is also shown through ConversionInitialIsolateDisplay.
        /// </summary>
        private static void SaveIsolateSQLite(SQLiteCommand insertCommand)
        {
            var values = new List<KeyValuePair<string, object>>();
            for (int i = 1; i < Globals.BacLinkFields.Length; i++)
            {
                Type_ImportExportFields field = Globals.BacLinkFields[i];
                if (field.ImportField.IncludeInExport)
                {
                    values.Add(new KeyValuePair<string, object>("@" + field.ExportField.dbName, ExportValue(field)));
                }
            }

            for (int n = 1; n <= NumberOfExportAntibiotics; n++)
            {
                string result = n < s_exportAntibioticResults.Length ? s_exportAntibioticResults[n].ResultTestResult : null;
                values.Add(new KeyValuePair<string, object>("@ABX" + n, string.IsNullOrEmpty(result) ? DBNull.Value : (object)result));
            }

            // The parameters are made once per command and only their values change afterwards.
            if (insertCommand.Parameters.Count != values.Count)
            {
                insertCommand.Parameters.Clear();
                foreach (var value in values)
                {
                    insertCommand.Parameters.Add(new SQLiteParameter(value.Key));
                }
            }
            for (int p = 0; p < values.Count; p++)
            {
                insertCommand.Parameters[p].Value = values[p].Value;
            }

            insertCommand.ExecuteNonQuery();
            s_importedIsolateCount++;

            if (!Globals.BatchMode)
            {
                if (s_importedIsolateCount == 1)
                {
                    FillSampleIsolateTables();
                    ConversionInitialIsolateDisplay?.Invoke(s_importedIsolateCount, s_conversionSampleDataTable, s_conversionSampleAntibioticDataTable);
                }
                if (s_importedIsolateCount % 100 == 0)
                {
                    ConversionRowCountUpdate?.Invoke(s_importedIsolateCount);
                }
            }
        }

        /// <summary>
        /// The value a field's converted value is written as: a date, a boolean, or text, with
        /// NULL for an empty date or text.
        /// </summary>
        private static object ExportValue(Type_ImportExportFields field)
        {
            switch ((field.ExportField.dbType ?? string.Empty).ToUpperInvariant())
            {
                case FieldTypes.Date_:
                    return field.ImportField.CurrentCalnevioDate == DateTime.MinValue ? DBNull.Value : (object)field.ImportField.CurrentCalnevioDate.Date;
                case FieldTypes.Boolean_:
                    return field.ImportField.CurrentCalnevioBoolean;
                default:
                    return string.IsNullOrEmpty(field.ImportField.CurrentCalnevioText) ? DBNull.Value : (object)field.ImportField.CurrentCalnevioText;
            }
        }

        /// <summary>
        /// Fills the sample tables with the isolate just written: each displayed field with its
        /// local and converted value, and each antibiotic result as "code = result", three to a
        /// row.
        /// </summary>
        private static void FillSampleIsolateTables()
        {
            s_conversionSampleDataTable ??= SampleIsolateDisplay.CreateSampleDataTable();
            s_conversionSampleAntibioticDataTable ??= SampleIsolateDisplay.CreateSampleAntibioticDataTable();
            s_conversionSampleDataTable.Clear();
            s_conversionSampleAntibioticDataTable.Clear();

            for (int i = 1; i < Globals.BacLinkFields.Length; i++)
            {
                Type_ImportExportFields field = Globals.BacLinkFields[i];
                if (!field.ImportField.IncludeInDisplay)
                {
                    continue;
                }

                string converted = (field.ExportField.dbType ?? string.Empty).ToUpperInvariant() == FieldTypes.Date_
                    ? (field.ImportField.CurrentCalnevioDate == DateTime.MinValue ? string.Empty : field.ImportField.CurrentCalnevioDate.ToString(DateFormatStrings.g_DefaultDateFormatText))
                    : field.ImportField.CurrentCalnevioText;
                s_conversionSampleDataTable.Rows.Add(DynamicTranslator.DataField(field.ExportField.Description), field.ImportField.CurrentLocalValue, converted);
            }

            List<string> results = s_exportAntibioticResults.Skip(1)
                .Where(result => !string.IsNullOrEmpty(result.ResultTestResult))
                .Select(result => result.ResultDrugCode + " = " + result.ResultTestResult)
                .ToList();
            for (int r = 0; r < results.Count; r += 3)
            {
                s_conversionSampleAntibioticDataTable.Rows.Add(results[r], r + 1 < results.Count ? results[r + 1] : null, r + 2 < results.Count ? results[r + 2] : null);
            }
        }

        /// <summary>
        /// Writes the output database outputFilePath + outputFileName (replacing any file there)
        /// with the isolates of the session table, in the isolates table: the row index, the
        /// exported fields, then one column per antibiotic code found, in code order, in place of
        /// the ABX columns. Antibiotic columns that no isolate used are left out.
        /// </summary>
        private static void CopyTempFileToExportFile(string outputFilePath, string outputFileName)
        {
            string outputFile = outputFilePath + outputFileName;
            string sessionFile = Globals.TemporaryFilesPath + Globals.BacLinkSqlSessionTempFile;

            DataField[] exportFields = Array.Empty<DataField>();
            DefineExportFileFields(ref exportFields, false);
            List<DataField> outputFields = exportFields.Where(field => !string.IsNullOrEmpty(field.dbName)).ToList();
            List<string> sourceColumns = outputFields.Select(field => field.dbName).ToList();

            IEnumerable<int> antibioticSlots = Enumerable.Range(1, Math.Min(NumberOfExportAntibiotics, s_exportAntibioticResults.Length - 1))
                .Where(n => !string.IsNullOrEmpty(s_exportAntibioticResults[n].ResultDrugCode))
                .OrderBy(n => s_exportAntibioticResults[n].ResultDrugCode, StringComparer.Ordinal);
            foreach (int n in antibioticSlots)
            {
                Type_AntibioticResults antibiotic = s_exportAntibioticResults[n];
                outputFields.Add(new DataField
                {
                    dbName = antibiotic.ResultDrugCode,
                    dbType = FieldTypes.Text,
                    dbLength = 6,
                    Description = string.IsNullOrEmpty(antibiotic.ResultDrugName) ? antibiotic.ResultDrugCode : antibiotic.ResultDrugName
                });
                sourceColumns.Add("ABX" + n);
            }

            SQLite_Database.CreateDatabase(outputFile);
            if (!SQLite_Database.CreateSQLiteTableDef(outputFile, DatabaseHelper.IsolatesTableName, outputFields.ToArray()))
            {
                throw new InvalidOperationException(TorroTec.TorroTec_Resources.Resources.TheFileCouldNotBeCreated + " " + outputFile);
            }

            string selectText = "SELECT " + string.Join(", ", sourceColumns.Select(SQLite_Database.QuoteName)) + " FROM " + SQLite_Database.QuoteName(TempOutputTableName) +
                                " ORDER BY " + SQLite_Database.QuoteName(DatabaseHelper.RowIndexColumnName);
            string insertText = "INSERT INTO " + SQLite_Database.QuoteName(DatabaseHelper.IsolatesTableName) + " (" + string.Join(", ", outputFields.Select(field => SQLite_Database.QuoteName(field.dbName))) +
                                ") VALUES (" + string.Join(", ", outputFields.Select((field, p) => "@p" + p)) + ")";

            using (var sessionConnection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(sessionFile, false)))
            using (var outputConnection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(outputFile)))
            {
                sessionConnection.Open();
                outputConnection.Open();
                using (var select = new SQLiteCommand(selectText, sessionConnection))
                using (SQLiteDataReader reader = select.ExecuteReader())
                using (SQLiteTransaction transaction = outputConnection.BeginTransaction())
                using (var insert = new SQLiteCommand(insertText, outputConnection, transaction))
                {
                    for (int p = 0; p < outputFields.Count; p++)
                    {
                        insert.Parameters.Add(new SQLiteParameter("@p" + p));
                    }

                    while (reader.Read())
                    {
                        for (int p = 0; p < outputFields.Count; p++)
                        {
                            insert.Parameters[p].Value = reader.GetValue(p);
                        }
                        insert.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }
            }
        }
    }
}
