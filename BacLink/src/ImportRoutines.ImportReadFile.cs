/*
 * Reads one exported laboratory file into the session SQLite database, picking a reader by the
 * configured file format: dBASE through the dBASE reader, Access-style tables through OleDb,
 * workbooks through ExcelDataReader, and all other formats as delimited or fixed-width text
 * through TextFieldParser. A first pass over the format sets three flags that steer later steps.
 * Some formats are first rewritten or resorted into another file, and the path and name are
 * redirected to it. Every row, whatever its source, goes to ProcessGeneric together with shared
 * isolate state and one reused INSERT command, while progress is reported and cancellation is
 * checked after each row. Inserts are committed in batches, and in single-row mode a final
 * CheckProcessIsolate writes the last pending isolate.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ExcelDataReader;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.FileIO;
using TorroTec;
using TorroTec_Resources = TorroTec.TorroTec_Resources;
using TorroTec.ASIARS_Net_To_CALNEVIO;
using static TorroTec.dBASE_Library;

namespace BacLink
{

    internal static partial class ImportRoutines
    {

        /// <summary>
        /// Path and name are passed by ref because some formats replace them with a converted
        /// temporary file, and the caller then sees the new location. The table name holds the
        /// sheet or table to read; for one Access format it is overwritten with a fixed name. The
        /// start and end dates are passed on by ref only to the table-opening routine of the
        /// two-way Access/text format.
        /// </summary>
        private static void ImportReadFile(ref string theInputFilePath, ref string theInputFileName, ref string theInputTableName, ref DateTime theInputStartDate, ref DateTime theInputEndDate)
        {
            // Only MalformedLineException is caught below, which comes from the text parser on a
            // row it cannot split; any other exception leaves this method to the caller.
            try
            {
                // Stays empty unless the replicate-resorting format is chosen; it then holds the
                // "CR_" name that is deleted from the application folder at the end.
                string convertedObservaFileName = string.Empty;

                // These locals are isolate state shared by reference across every ProcessGeneric
                // call and the final CheckProcessIsolate, so an isolate built up over several rows
                // carries from one call to the next.
                bool localErrorFlag = false;
                string localRawInputLine = string.Empty;
                string localValuesString = string.Empty;
                string localFormatString = string.Empty;
                bool localSingleRowFormat;
                bool localDelimitedFileType;
                bool localExcelThread;
                bool boolNewIsolateFlag;
                int localIsolateCount = 0;
                int localAntibioticResultCount = 0;
                int localMultiValuedCount = 0;
                string localMultiValuedString = string.Empty;
                bool addIsolateFlag = false;
                bool addIsolateOverwriteFieldsFlag = false;
                int localSpeciesFieldNumber = 0;
                int localGenusFieldNumber = 0;
                int localExcludeFieldNumber = 0;
                // Column names of the input, indexed from 1; slot 0 stays unused in every branch
                // so that positions line up with the 1-based BacLinkFields numbering.
                TorroTec.Type_ImportNormalFields[] localImportFields = new TorroTec.Type_ImportNormalFields[1];
                string[] localvalue = Array.Empty<string>();
                string[] localBuffer = Array.Empty<string>();
                // The starting progress total is the file size in bytes; the dBASE, OleDb and
                // workbook branches replace it with a record or row count.
                FileInfo fileInfo = new FileInfo(theInputFilePath + theInputFileName);
                long workingTotalSize = fileInfo.Length;
                long workingCount = 0L;
                int localProgress = 0;
                string localSQLString;
                string localSelectThisQuery;

                // The flag is reset on every call so a value from an earlier import cannot carry
                // over; it is set to true only for the one country and laboratory code pair tested
                // below.
                Globals.BaclinkConfig.IfRepeatAntibioticThenNewIsolate = false;
                if (Globals.BaclinkConfig.CountryCode == "USA")
                {
                    if (Globals.BaclinkConfig.LaboratoryCode == "PRIRARIA")
                        Globals.BaclinkConfig.IfRepeatAntibioticThenNewIsolate = true;
                }

                // Clears a system cancel left from an earlier run; the loops below also watch
                // Globals.UserCancelConversion, which this method never resets.
                Globals.SystemCancelConversion = false;
                localValuesString = string.Empty;
                localDelimitedFileType = false;
                localSingleRowFormat = false;
                localExcelThread = false;
                // Maps the configured format to three settings: the values string passed on
                // unchanged to every ProcessGeneric call, whether quoted fields are honoured in
                // text input, and whether the format takes the interface path that forces
                // single-row mode. A format matching no branch keeps an empty values string and
                // all flags false.
                string localSwitchExpr = Globals.BaclinkConfig.ImportFile.FileFormat ?? "";
                if (localSwitchExpr == (BacLinkInputFileFormats.TextDelimited ?? ""))
                {
                    localValuesString = "DELIMITED";
                    localDelimitedFileType = true;
                }
                else if (localSwitchExpr == (BacLinkInputFileFormats.TextFixedColumns ?? ""))
                {
                    localValuesString = "FIXED";
                }
                else if (localSwitchExpr == (BacLinkInputFileFormats.dBASE ?? ""))
                {
                    localValuesString = "DBASE";
                }
                else if (localSwitchExpr == (BacLinkInputFileFormats.Access ?? ""))
                {
                    // Access files need no value string
                }
                else if (localSwitchExpr == (BacLinkInputFileFormats.Excel ?? ""))
                {
                    localExcelThread = false;
                    localValuesString = "EXCEL";
                }
                else if (localSwitchExpr == (BacLinkInputFileFormats.NARMS ?? ""))
                {
                    localValuesString = "ACCESS2000";
                }
                else if (localSwitchExpr == (BacLinkInputFileFormats.MICLIS ?? ""))
                {
                    localValuesString = "DELIMITED";
                    localDelimitedFileType = true;
                }
                else if (localSwitchExpr == (BacLinkInputFileFormats.SIRscan ?? ""))
                {
                    localValuesString = "DELIMITED";
                    localDelimitedFileType = true;
                }
                else if (localSwitchExpr == "MICROSCAN (KENTAI)" || localSwitchExpr == "MICROSCAN (MAE)")
                {
                    localValuesString = "DELIMITED";
                    localDelimitedFileType = true;
                }
                else if (localSwitchExpr == (BacLinkInputFileFormats.MicroscanLabPro ?? "") ||
                         localSwitchExpr == (BacLinkInputFileFormats.BD_Epicenter ?? ""))
                {
                    localValuesString = "DELIMITED";
                    localDelimitedFileType = true;
                }
                else if (localSwitchExpr == "MIC 2000")
                {
                    localValuesString = "DELIMITED";
                    localDelimitedFileType = true;
                }
                else if (localSwitchExpr == (BacLinkInputFileFormats.MIKRA_Croatia ?? ""))
                {
                    // This value is provisional: the format is narrowed further down to a database
                    // or a text variant once the input has been opened.
                    localValuesString = "ACCESS97,TEXT";
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.Vitek_Compact_Vitek2 ?? "") ||
                         (localSwitchExpr ?? "") == (BacLinkInputFileFormats.Vitek_Observa ?? "") ||
                         (localSwitchExpr ?? "") == (BacLinkInputFileFormats.Vitek_MAESTRIA ?? "") ||
                         (localSwitchExpr ?? "") == (BacLinkInputFileFormats.Copernico ?? "") ||
                         (localSwitchExpr ?? "") == (BacLinkInputFileFormats.Vitek_REAL ?? "") ||
                         (localSwitchExpr ?? "") == (BacLinkInputFileFormats.Vitek_MYLA ?? "") ||
                         (localSwitchExpr ?? "") == (BacLinkInputFileFormats.Vitek_KERN ?? ""))
                {
                    localValuesString = "DELIMITED";
                    localDelimitedFileType = true;
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.MEDITECH ?? "") ||
                         (localSwitchExpr ?? "") == (BacLinkInputFileFormats.Sunquest ?? "") ||
                         (localSwitchExpr ?? "") == (BacLinkInputFileFormats.Cerner_Millennium ?? ""))
                {
                    localValuesString = "DELIMITED";
                    localDelimitedFileType = true;
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.MicroscanInterface ?? "") ||
                         (localSwitchExpr ?? "") == (BacLinkInputFileFormats.SensititreInterface ?? "") ||
                         (localSwitchExpr ?? "") == (BacLinkInputFileFormats.Osiris ?? ""))
                {
                    // Only these three formats set the interface flag; this later turns on
                    // single-row mode whatever the SingleRows setting says.
                    localExcelThread = true;
                    localValuesString = "DELIMITED";
                    localDelimitedFileType = true;
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.SensititreExport ?? ""))
                {
                    // Unlike most other delimited formats here, quoted fields are left off, so the
                    // text parser treats quote characters as plain data.
                    localValuesString = "DELIMITED";
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.QUARIVAN_Excel ?? ""))
                {
                    localExcelThread = false;
                    localValuesString = "EXCEL";
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.ALIS ?? ""))
                {
                    localExcelThread = false;
                    localValuesString = "EXCEL";
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.HISP_India_DHIS2 ?? ""))
                {
                    localExcelThread = false;
                    localValuesString = "DELIMITED";
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.SILAB_Excel ?? ""))
                {
                    localExcelThread = false;
                    localValuesString = "EXCEL";
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.SILAB_Text ?? ""))
                {
                    localExcelThread = false;
                    localValuesString = "DELIMITED";
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.OpenLDR ?? "") ||
                         (localSwitchExpr ?? "") == (BacLinkInputFileFormats.DEPRECATED_DisaLab ?? ""))
                {
                    localExcelThread = false;
                    localValuesString = "DELIMITED";
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.LabBook ?? ""))
                {
                    localExcelThread = false;
                    localValuesString = "DELIMITED";
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.BLIS ?? ""))
                {
                    localExcelThread = false;
                    localValuesString = "DELIMITED";
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.SENAITE ?? ""))
                {
                    localExcelThread = false;
                    localDelimitedFileType = true;
                    localValuesString = "DELIMITED";
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.InFARM_Text ?? ""))
                {
                    localExcelThread = false;
                    localDelimitedFileType = true;
                    localValuesString = "DELIMITED";
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.InFARM_Excel ?? ""))
                {
                    localExcelThread = false;
                    localValuesString = "EXCEL";
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.ASIARS_Net_CSV ?? ""))
                {
                    localExcelThread = false;
                    localDelimitedFileType = true;
                    localValuesString = "DELIMITED";
                    // This CSV format is not read directly: its parser writes a converted file
                    // under a new GUID name in the temporary folder, the name is registered in
                    // Globals.TempFiles, and the ref path and name are pointed at that file so
                    // every later step and the caller read the converted copy.
                    var tempFileName = Guid.NewGuid().ToString();
                    FileHelper.AddTempFile(tempFileName, Globals.TempFiles, Globals.TemporaryFilesPath, null, false);
                    ASIARS_NetToCALNEVIOParser.ParseFile(theInputFilePath + theInputFileName,
                        Globals.TemporaryFilesPath + tempFileName);
                    theInputFilePath = Globals.TemporaryFilesPath;
                    theInputFileName = tempFileName;
                }
                else if ((localSwitchExpr ?? "") == (BacLinkInputFileFormats.SEDRI_LIMS ?? ""))
                {
                    localExcelThread = false;
                    localDelimitedFileType = true;
                    localValuesString = "DELIMITED";
                }

                // Single-row mode is set when the interface flag is off and ImportFile.SingleRows
                // is false. Only then is localBuffer sized to MaximumSplitFieldCount + 1 empty
                // strings; otherwise it stays an empty array.
                if (localExcelThread == false && Globals.BaclinkConfig.ImportFile.SingleRows == false)
                {
                    localSingleRowFormat = true;
                    localBuffer = new string[TorroTec.CommonFields.MaximumSplitFieldCount + 1];
                    int loopTo0 = Information.UBound(localBuffer, 1);
                    for (int n = 0; n <= loopTo0; n++)
                        localBuffer[n] = string.Empty;
                }

                // The value array is pre-filled with empty strings, not nulls, before its first
                // use; each reading branch later replaces it with an array of its own size.
                localvalue = new string[TorroTec.CommonFields.MaximumSplitFieldCount + 1];
                int loopTo = Information.UBound(localvalue, 1);
                for (int n = 0; n <= loopTo; n++)
                    localvalue[n] = string.Empty;

                // Static per-import antibiotic result storage is reset to a single empty slot so
                // results from a previous import are not reused.
                s_exportAntibioticResults = new Type_AntibioticResults[1];

                // The first row read always begins a new isolate.
                boolNewIsolateFlag = true;

                // Interface formats always run in single-row mode, whatever was set above.
                if (localExcelThread == true)
                    localSingleRowFormat = true;

                localSQLString = null;
                localSelectThisQuery = null;
                string localSwitchExpr1 = Globals.BaclinkConfig.ImportFile.FileFormat ?? "";
                // The format is matched again here because the pre-processing below may rewrite
                // the file path and name, or even the format, before any reading starts.
                if (localSwitchExpr1 == (BacLinkInputFileFormats.Vitek_Observa ?? ""))
                {
                    // resort the Observa file so that isolates are in order and replicates are contiguous
                    convertedObservaFileName = "CR_" + theInputFileName;
                    // On failure no exception is thrown; the cancel flag stops the read branches,
                    // which check it before or during their loops.
                    if (ProcessVitekObservaReplicatesFile(ref theInputFilePath, ref theInputFileName) == false)
                        Globals.SystemCancelConversion = true;
                }
                else if (localSwitchExpr1 == (BacLinkInputFileFormats.MIKRA_Croatia ?? ""))
                {
                    // The opening routine decides whether the input is a database or text variant
                    // and fills in the format string and both query strings; a false result only
                    // sets the cancel flag and the switch below still runs.
                    if (OpenCroatiaMikraFile(theInputFilePath, theInputFileName, ref theInputStartDate,
                            ref theInputEndDate, ref localFormatString, ref localSelectThisQuery, ref localSQLString) == false)
                        Globals.SystemCancelConversion = true;

                    string localSwitchExpr2 = localFormatString ?? "";
                    // The global format is overwritten so that the later branch choice treats the
                    // database variant like Access input and the text variant as pipe-delimited
                    // text. This change stays in the configuration after the method returns.
                    switch (localSwitchExpr2)
                    {
                        case "CROATIA-MIKRA-MDB":
                            {
                                Globals.BaclinkConfig.ImportFile.FileFormat = "CROATIA-MIKRA-MDB";
                                localValuesString = "ACCESS97";
                                break;
                            }

                        case "CROATIA-MIKRA-TXT":
                            {
                                Globals.BaclinkConfig.ImportFile.FileFormat = "CROATIA-MIKRA-TXT";
                                localValuesString = "DELIMITED";
                                Globals.BaclinkConfig.ImportFile.FieldDelimiter = "|";
                                break;
                            }
                    }
                }

                ConversionMessage?.Invoke(TorroTec_Resources.Resources.ConversionInProgress);

                // Output columns start with the export name of every field written to the
                // session table (IncludeInExport, as DefineExportFileFields defines it); entry 0
                // of BacLinkFields is skipped, as everywhere else in the file.
                List<string> antibioticFields = Globals.BacLinkFields.Skip(1).Where(x => x.ImportField.IncludeInExport)
                          .Select(x => x.ExportField.dbName)
                          .ToList();

                // ABX1 through ABX105 are always appended after these fields. Example: with
                // fields PATIENT_ID and SET the column list becomes "[PATIENT_ID], [SET], [ABX1],
                // …, [ABX105]"; the brackets let a field be named like a keyword (NARMS's SET).
                for (int i5 = 1; i5 <= 105; i5++)
                {
                    antibioticFields.Add($"ABX{i5}");
                }

                // Each parameter is the column name with "@" in front, so the same name list
                // builds both lists and they stay in the same order; ProcessGeneric and
                // CheckProcessIsolate fill the parameters of the single command built here.
                string antibioticColumns = string.Join(", ", antibioticFields.Select(x => $"[{x}]"));
                string antibioticParameters = string.Join(", ", antibioticFields.Select(x => $"@{x}"));

                string commandText =
                    $"INSERT INTO [ExportFile] ({antibioticColumns}) VALUES ({antibioticParameters})";

                // All inserts go to the session database file in the temporary folder through one
                // connection and one open transaction at a time.
                using (var cnnSession = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(
                                            Globals.TemporaryFilesPath + Globals.BacLinkSqlSessionTempFile, false)))
                {
                    // Records the isolate count at the last batch commit, so that rows which do
                    // not raise s_importedIsolateCount cannot commit the same batch again.
                    long localWriteCounter = 0L;
                    SQLiteTransaction localTransaction = null;
                    cnnSession.Open();
                    localTransaction = cnnSession.BeginTransaction();
                    // One prepared INSERT command is reused for every row of every reader branch.
                    using (var cmdSessionWrite = new SQLiteCommand(commandText, cnnSession))
                    {
                        // Set once any row reaches ProcessGeneric; the final CheckProcessIsolate
                        // runs only when it is true, so an empty input writes no isolate.
                        bool importSomeRecordsFlag = false;
                        string localFileFormat = Globals.BaclinkConfig.ImportFile.FileFormat ?? "";
                        // Database-style formats, including the database variant chosen above, go
                        // through this branch; workbooks and all text formats take the two
                        // branches further down.
                        if (localFileFormat == (DataFileFormats.dBASE ?? "") ||
                            localFileFormat == (DataFileFormats.Access ?? "") ||
                            localFileFormat == (DataFileFormats.BacLinkOnly.NARMS ?? "") ||
                            localFileFormat == (DataFileFormats.BacLinkOnly.CroatiaMikraMDB ?? ""))
                        {
                            string localConnectionString1 = string.Empty;
                            // dBASE files are opened by their own reader, so only the other
                            // database formats need an OleDb connection string.
                            if ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") != (TorroTec.BacLinkInputFileFormats.dBASE ?? ""))
                            {
                                localConnectionString1 = DatabaseHelper.GetConnectionString(theInputFilePath + theInputFileName, false);
                                if ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") ==
                                    (TorroTec.BacLinkInputFileFormats.NARMS ?? ""))
                                {
                                    // This format always reads a fixed table and ignores the
                                    // requested name. The ORDER BY brings together all rows that
                                    // share system, study, year, section, sample and isolate, so
                                    // each isolate is read as one contiguous run.
                                    theInputTableName = "_CalnevioExport";
                                    localSelectThisQuery = $"SELECT COUNT(1) FROM [{theInputTableName}]";
                                    localSQLString = $"SELECT * FROM [{theInputTableName}] ORDER BY System, Study, Year, Lab_section, Sample_number, Isolate_number";
                                    var loopTo1 = Information.UBound(Globals.BacLinkFields, 1);
                                    // Searches the mapped fields for local names GENUS, SPECIES
                                    // and EXCLUDE, compared in upper case, and records their
                                    // 1-based positions. A name that is never found leaves its
                                    // number at 0.
                                    for (int k = 1; k <= loopTo1; k++)
                                    {
                                        ref Type_ImportExportFields importExportField = ref Globals.BacLinkFields[k];
                                        var localSwitchExpr3 = Strings.UCase(importExportField.ImportField.LocalFieldName) ?? "";
                                        switch (localSwitchExpr3)
                                        {
                                            case "GENUS":
                                                {
                                                    localGenusFieldNumber = k;
                                                    break;
                                                }

                                            case "SPECIES":
                                                {
                                                    localSpeciesFieldNumber = k;
                                                    break;
                                                }

                                            case "EXCLUDE":
                                                {
                                                    localExcludeFieldNumber = k;
                                                    break;
                                                }
                                        }

                                        // Stops scanning early once all three positions are known.
                                        if (localGenusFieldNumber != 0 && localSpeciesFieldNumber != 0 && localExcludeFieldNumber != 0)
                                            break;
                                    }
                                }
                            }

                            // The database variant from the opening routine and the fixed-table
                            // format already have queries, so only the other database formats get
                            // the default count and select statements built here.
                            if ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") != (TorroTec.BacLinkInputFileFormats.NARMS ?? "") &&
                                Globals.BaclinkConfig.ImportFile.FileFormat != "CROATIA-MIKRA-MDB")
                            {
                                // A closing bracket inside the name is doubled so the name stays
                                // inside its brackets. Example: table Data]1 becomes [Data]]1].
                                string localQuotedTableName = (theInputTableName ?? "").Replace("]", "]]");
                                localSelectThisQuery = $"SELECT COUNT(1) FROM [{localQuotedTableName}]";
                                localSQLString = $"SELECT * FROM [{localQuotedTableName}]";
                            }

                            // A failed pre-processing step skips reading altogether, but the final
                            // commit and row-count report further down still run.
                            if (Globals.SystemCancelConversion == false)
                            {
                                if ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") == (TorroTec.BacLinkInputFileFormats.dBASE ?? ""))
                                {
                                    // The dBASE reader decodes text with the system OEM code page
                                    // for the configured country.
                                    using (var sr = new Reader(theInputFilePath + theInputFileName, MainModule.WindowsSystemDefaultOemEncoding(Globals.BaclinkConfig.CountryCode), null, false, false, null))
                                    {
                                        // initialize the arrays
                                        localImportFields = new TorroTec.Type_ImportNormalFields[sr.Fields.Count()];
                                        var loopTo2 = sr.Fields.Count() - 1;
                                        // Field names are copied from position 1 into the array of
                                        // the same size, so the entry at index 0 is left unnamed.
                                        for (int j4 = 1; j4 <= loopTo2; j4++)
                                            localImportFields[j4].LocalFieldName = sr.Fields[j4].dbName;
                                        // Field names are matched to BacLinkFields before
                                        // ImportInitIsolate, and the isolate state is initialised
                                        // once, before the first record.
                                        MatchDataFieldNamesWithHeader(localImportFields);

                                        bool localKeepGoing = true, showMessage = true;
                                        ImportInitIsolate(ref localKeepGoing, ref showMessage);

                                        // For dBASE the progress total is the record count, not
                                        // the file size.
                                        workingTotalSize = Convert.ToInt64(sr.GetRecordCount());

                                        var localDataValuesList = new List<object>();
                                        Dictionary<string, object> localGetRecord = sr.GetNextRecord(true, null, false);
                                        while (localGetRecord is not null)
                                        {
                                            importSomeRecordsFlag = true;
                                            localDataValuesList.Clear();
                                            var loopTo3 = sr.Fields.Count() - 1;
                                            // The row's values are collected in field order, by
                                            // each field's name, and passed as a list; the OleDb
                                            // branch passes the reader itself instead.
                                            for (int j5 = 1; j5 <= loopTo3; j5++)
                                                localDataValuesList.Add(localGetRecord[sr.Fields[j5].dbName]);
                                            ProcessGeneric(ref localErrorFlag, string.Empty,
                                                localDelimitedFileType, ref addIsolateFlag,
                                                ref addIsolateOverwriteFieldsFlag, ref boolNewIsolateFlag,
                                                ref localIsolateCount, ref localAntibioticResultCount, ref localvalue,
                                                ref localBuffer, ref localMultiValuedCount,
                                                ref localMultiValuedString, null,
                                                localDataValuesList, localExcelThread,
                                                localExcludeFieldNumber, localGenusFieldNumber,
                                                localSpeciesFieldNumber, localValuesString, cmdSessionWrite, -1L);

                                            workingCount += 1L;
                                            // Integer percentage of records read; with 1000
                                            // records, the 250th gives 250 × 100 / 1000 = 25. The
                                            // callback fires only when the whole-number value
                                            // changes.
                                            int percentProgress = Convert.ToInt32(workingCount * 100L / workingTotalSize);
                                            if (localProgress != percentProgress)
                                            {
                                                localProgress = percentProgress;
                                                ConversionProgressUpdate?.Invoke(percentProgress);
                                            }

                                            // The cancel check runs after the row is processed, so
                                            // the current row is always finished first.
                                            if (Globals.SystemCancelConversion || Globals.UserCancelConversion)
                                                break;
                                            // Commits whenever the imported isolate count reaches
                                            // a whole multiple of MaximumInsertTransactionRows and
                                            // has passed the last committed count. Example: with a
                                            // batch size of 500, reaching 500 commits once; rows
                                            // that leave the count at 500 do not commit again
                                            // because localWriteCounter is now 500.
                                            if (s_importedIsolateCount % SQLite_Database.MaximumInsertTransactionRows == 0L && localWriteCounter < s_importedIsolateCount)
                                            {
                                                localWriteCounter = s_importedIsolateCount;
                                                // The finished transaction is committed and disposed
                                                // before a new one is started on the same
                                                // connection, so only one transaction is ever open.
                                                localTransaction.Commit();
                                                localTransaction.Dispose();
                                                localTransaction = cnnSession.BeginTransaction();
                                            }

                                            localGetRecord = sr.GetNextRecord(true, null, false);
                                        }
                                    }
                                }
                                else
                                {
                                    using (var localConnection = new OleDbConnection(localConnectionString1))
                                    {
                                        localConnection.Open();
                                        using (var cmd = new OleDbCommand(localSelectThisQuery, localConnection))
                                        {
                                            // The row count drives the progress percentage. A null
                                            // result from the count query becomes -1 through
                                            // NullSafeInt.
                                            workingTotalSize = Convert.ToInt64(DatabaseHelper.NullSafeInt(cmd.ExecuteScalar(), -1));
                                        }

                                        // The command and reader are disposed in their own finally
                                        // blocks so that a failure inside ProcessGeneric still
                                        // releases them before the connection closes.
                                        OleDbCommand localCommand = new OleDbCommand(localSQLString, localConnection);
                                        try
                                        {
                                            OleDbDataReader localDataReader = localCommand.ExecuteReader();
                                            try
                                            {
                                                // initialize the arrays
                                                localImportFields = new TorroTec.Type_ImportNormalFields[localDataReader.FieldCount + 1];
                                                var loopTo4 = localDataReader.FieldCount - 1;
                                                for (int j4 = 0; j4 <= loopTo4; j4++)
                                                    localImportFields[j4 + 1].LocalFieldName = localDataReader.GetName(j4);
                                                MatchDataFieldNamesWithHeader(localImportFields);

                                                bool localKeepGoing = true, showMessage = true;
                                                ImportInitIsolate(ref localKeepGoing, ref showMessage);

                                                // Each row is passed as the live data reader, which
                                                // ProcessGeneric reads while it is positioned on
                                                // that row.
                                                while (localDataReader.Read())
                                                {
                                                    // A MIKRA database keeps only the specimens taken within the chosen
                                                    // dates; the end date takes in the whole of its day.
                                                    if (localFileFormat == DataFileFormats.BacLinkOnly.CroatiaMikraMDB && theInputStartDate != DateTime.MinValue &&
                                                        !(localDataReader[Globals.BacLinkFields[Globals.FieldNumber.SpecimenDate].ImportField.LocalFieldNumber - 1] is DateTime localSpecimenDate &&
                                                          localSpecimenDate >= theInputStartDate.Date && localSpecimenDate < theInputEndDate.Date.AddDays(1)))
                                                        continue;
                                                    if (importSomeRecordsFlag == false)
                                                        importSomeRecordsFlag = true;
                                                    ProcessGeneric(ref localErrorFlag, string.Empty,
                                                        localDelimitedFileType, ref addIsolateFlag,
                                                        ref addIsolateOverwriteFieldsFlag, ref boolNewIsolateFlag,
                                                        ref localIsolateCount, ref localAntibioticResultCount, ref localvalue,
                                                        ref localBuffer, ref localMultiValuedCount,
                                                        ref localMultiValuedString,
                                                        localDataReader, null, localExcelThread,
                                                        localExcludeFieldNumber, localGenusFieldNumber,
                                                        localSpeciesFieldNumber, localValuesString, cmdSessionWrite, -1L);

                                                    workingCount += 1L;
                                                    int percentProgress =
                                                        Convert.ToInt32(workingCount * 100L /
                                                                        workingTotalSize);
                                                    if (localProgress != percentProgress)
                                                    {
                                                        localProgress = percentProgress;
                                                        ConversionProgressUpdate?.Invoke(percentProgress);
                                                    }

                                                    if (Globals.SystemCancelConversion || Globals.UserCancelConversion)
                                                        break;
                                                    if (s_importedIsolateCount % SQLite_Database.MaximumInsertTransactionRows == 0L &&
                                                        localWriteCounter < s_importedIsolateCount)
                                                    {
                                                        localWriteCounter = s_importedIsolateCount;
                                                        localTransaction.Commit();
                                                        localTransaction.Dispose();
                                                        localTransaction = cnnSession.BeginTransaction();
                                                    }
                                                }
                                            }
                                            finally
                                            {
                                                if (localDataReader is not null)
                                                    localDataReader.Dispose();
                                            }
                                        }
                                        finally
                                        {
                                            if (localCommand is not null)
                                                localCommand.Dispose();
                                        }
                                    }
                                }
                            }

                            // The value array is reset to one slot per BacLinkFields entry once
                            // reading ends, before the final isolate check.
                            localvalue = new string[Information.UBound(Globals.BacLinkFields, 1) + 1];
                        }
                        else if (localFileFormat == (TorroTec.BacLinkInputFileFormats.Excel ?? "") ||
                                 localFileFormat == (TorroTec.BacLinkInputFileFormats.QUARIVAN_Excel ?? "") ||
                                 localFileFormat == (TorroTec.BacLinkInputFileFormats.ALIS ?? "") ||
                                 localFileFormat == (TorroTec.BacLinkInputFileFormats.InFARM_Excel ?? "") ||
                                 localFileFormat == (TorroTec.BacLinkInputFileFormats.SILAB_Excel ?? ""))
                        {
                            bool localKeepGoing = true, showMessage = true;
                            // Isolate state is initialised before the workbook is opened, and the
                            // header is matched only afterwards.
                            ImportInitIsolate(ref localKeepGoing, ref showMessage);

                            var rowData = new List<object>();
                            var kounter = 0;
                            var excelView = ExcelLibrary.GetTableNames(theInputFilePath, theInputFileName);
                            Dictionary<string, string> ColumnDateFormats = new Dictionary<string, string>();

                            // A missing sheet is reported only in interactive mode; in batch mode
                            // the cancel flag alone records it. Either way the method returns at
                            // once, before any row is read.
                            if (excelView.Contains(theInputTableName) == false)
                            {
                                if (!Globals.BatchMode)
                                    MessageBox.Show(TorroTec_Resources.Resources.WeCannotFindTheRequestedSheetNameInTheMicrosoftExcelFile);
                                Globals.SystemCancelConversion = true;
                                return;
                            }

                            List<string> allFields = new List<string>();
                            // With a header row, column names come from the configured start row
                            // and column of the sheet.
                            if (Globals.BaclinkConfig.ImportFile.Header)
                            {
                                allFields = ExcelLibrary.GetFieldNames(theInputFilePath, theInputFileName, theInputTableName,
                                   Globals.BaclinkConfig.ImportFile.ExcelStartColumn, Globals.BaclinkConfig.ImportFile.ExcelStartRow);

                                // A null entry is added in front so the header names sit at
                                // positions 1..n, matching the 1-based field numbering
                                // OpenDelimitedHeader expects.
                                var LocalList = new List<string>() { null }.Concat(allFields);
                                var ff = LocalList.ToList();

                                OpenDelimitedHeader(string.Empty, ref localImportFields, ff.ToArray());
                                MatchDataFieldNamesWithHeader(localImportFields);

                                // Builds a map from column name to the last date format that
                                // ExpandDateFormat yields for the DATE field mapped to that
                                // column; names are trimmed and compared case-insensitively.
                                // Dictionary.Add throws if two header columns map under the same
                                // name.
                                foreach (var field in allFields)
                                {
                                    for (int o = 1; o < Globals.BacLinkFields.Length; o++)
                                    {
                                        if (Globals.BacLinkFields[o].ExportField.dbType == "DATE" && StringComparer.InvariantCultureIgnoreCase.Equals(
                                                Globals.BacLinkFields[o].ImportField.LocalFieldName.Trim(), field.Trim()))
                                        {
                                            ColumnDateFormats.Add(field, String_Ext.ExpandDateFormat(
                                                Globals.BacLinkFields[o].ImportField.DateField.DateFormat).Last());
                                            break;
                                        }
                                    }
                                }
                            }

                            // Registers the code-page encodings so ExcelDataReader can decode
                            // workbooks that use a legacy code page. Mono has these code pages
                            // built in, and there the provider breaks GetEncoding(0) for the
                            // dictionaries read later, so it is registered on Windows only.
                            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

                            using (Stream stream = File.Open(Path.Combine(theInputFilePath, theInputFileName), FileMode.Open, FileAccess.Read))
                            {
                                // The reader picks the workbook type from the stream and starts on
                                // the first sheet.
                                using var reader = ExcelReaderFactory.CreateReader(stream, null);

                                bool localSheetFound = false;
                                // Moves through the sheets until one matches the requested name,
                                // ignoring case; the reader then stays on that sheet for reading.
                                do
                                {
                                    if (reader.Name.Equals(theInputTableName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        localSheetFound = true;
                                        break;
                                    }
                                } while (reader.NextResult());

                                if (localSheetFound)
                                {
                                    // Turns the 1-based start column into a 0-based offset, never
                                    // below 0. Example: if GetExcelColumnNumber returns 3 for the
                                    // start column, reading starts at offset 2.
                                    int columnStart = Math.Max(0, TorroTec.ExcelLibrary.GetExcelColumnNumber(Globals.BaclinkConfig.ImportFile.ExcelStartColumn) - 1);

                                    var headerRow = Math.Max(0, Globals.BaclinkConfig.ImportFile.ExcelStartRow - 1);

                                    // Rows above the start row are skipped, plus the header row
                                    // when there is one. Example: start row 4 with a header skips
                                    // 4 rows, so the first data row is sheet row 5.
                                    var skipRows = headerRow;
                                    if (Globals.BaclinkConfig.ImportFile.Header)
                                        skipRows++;

                                    for (int n = 0; n < skipRows; n++)
                                    {
                                        if (reader.Read() == false)
                                            break;
                                    }

                                    // At least 1, so the percentage division below never divides
                                    // by zero.
                                    workingTotalSize = Math.Max(1, reader.RowCount - skipRows);

                                    // Starts at the number of skipped rows and is raised before
                                    // each row, so it holds the sheet's 1-based row number; in the
                                    // example above the first data row gets 5. It is passed to
                                    // ProcessGeneric as the row position.
                                    var columnIndex = (long)skipRows;

                                    int columnCount = Math.Max(0, reader.FieldCount - columnStart);
                                    // With a header the column count is the number of header
                                    // names; without one it is every column from the start offset
                                    // to the end.
                                    if (Globals.BaclinkConfig.ImportFile.Header)
                                        columnCount = allFields.Count;
                                    else
                                    {
                                        // Without a header, columns are named "FIELD 1", "FIELD 2"
                                        // and so on. Date formats are matched against those names
                                        // without trimming, and the indexer assignment keeps the
                                        // last match instead of throwing on a repeat.
                                        var LocalList = new List<string>() { null };
                                        for (int n = 1; n <= columnCount; n++)
                                        {
                                            string fieldName = $"FIELD {n.ToInvariant()}";
                                            LocalList.Add(fieldName);

                                            for (int o = 1; o < Globals.BacLinkFields.Length; o++)
                                            {
                                                if (Globals.BacLinkFields[o].ExportField.dbType == "DATE" && StringComparer.InvariantCultureIgnoreCase.Equals(
                                                        Globals.BacLinkFields[o].ImportField.LocalFieldName, fieldName))
                                                {
                                                    ColumnDateFormats[fieldName] =
                                                   String_Ext.ExpandDateFormat(Globals.BacLinkFields[o].ImportField.DateField.DateFormat).Last();
                                                    break;
                                                }
                                            }
                                        }

                                        OpenDelimitedHeader(string.Empty, ref localImportFields, LocalList.ToArray());
                                        MatchDataFieldNamesWithHeader(localImportFields);
                                    }

                                    while (reader.Read())
                                    {
                                        columnIndex += 1L;
                                        rowData.Clear();
                                        for (int n = 0; n < columnCount; n++)
                                        {
                                            // Each cell is looked up by the same name used to
                                            // build the date-format map, so its date conversion
                                            // follows the same header or synthetic name.
                                            string localFieldName = Globals.BaclinkConfig.ImportFile.Header ? allFields[n] : $"FIELD {n + 1}";
                                            int localColumnNumber = columnStart + n;
                                            object sdata = null;
                                            // A column beyond the row's actual width gives null
                                            // instead of an error.
                                            if (localColumnNumber >= 0 && localColumnNumber < reader.FieldCount)
                                            {
                                                sdata = reader.GetValue(localColumnNumber);
                                            }

                                            // Date cells are turned into text using their column's
                                            // format before they are passed on.
                                            if (sdata != null && ColumnDateFormats.ContainsKey(localFieldName))
                                            {
                                                sdata = modDatabaseRoutines.ConvertDateToString(sdata, ColumnDateFormats[localFieldName]);
                                            }

                                            rowData.Add(sdata);
                                        }

                                        // A row is processed only if at least one cell is non-null
                                        // with non-empty text; processing a row resets the
                                        // blank-row counter.
                                        if (rowData.Any(x => x != null && StringComparer.InvariantCultureIgnoreCase.Equals(x.ToString(), string.Empty) == false))
                                        {
                                            if (importSomeRecordsFlag == false)
                                                importSomeRecordsFlag = true;
                                            kounter = 0;
                                            ProcessGeneric(ref localErrorFlag, string.Empty, localDelimitedFileType, ref addIsolateFlag,
                                                ref addIsolateOverwriteFieldsFlag, ref boolNewIsolateFlag, ref localIsolateCount,
                                                ref localAntibioticResultCount, ref localvalue, ref localBuffer, ref localMultiValuedCount, ref localMultiValuedString,
                                                null,
                                                rowData,
                                                localExcelThread, localExcludeFieldNumber, localGenusFieldNumber, localSpeciesFieldNumber,
                                                localValuesString, cmdSessionWrite, columnIndex);
                                        }
                                        else
                                        {
                                            // Eleven blank rows in a row end the read. Example:
                                            // ten blank rows followed by data are all read, but an
                                            // eleventh consecutive blank row stops the loop.
                                            kounter++; // Try not to read too far past the last valid row of data.
                                            if (kounter > 10)
                                                break;
                                        }
                                        if (Globals.SystemCancelConversion || Globals.UserCancelConversion)
                                            break;

                                        // Progress is the current row number over the estimated
                                        // row total and is reported only when the whole-number
                                        // percentage changes.
                                        int percentProgress = Convert.ToInt32(columnIndex * 100L / workingTotalSize);
                                        if (percentProgress != localProgress)
                                        {
                                            localProgress = percentProgress;
                                            ConversionProgressUpdate?.Invoke(percentProgress);
                                        }

                                        if (s_importedIsolateCount % SQLite_Database.MaximumInsertTransactionRows == 0L && localWriteCounter < s_importedIsolateCount)
                                        {
                                            localWriteCounter = s_importedIsolateCount;
                                            localTransaction.Commit();
                                            localTransaction.Dispose();
                                            localTransaction = cnnSession.BeginTransaction();
                                        }
                                    }
                                }
                            }

                            // The value array is reset to one slot per BacLinkFields entry after
                            // the sheet is read.
                            localvalue = new string[Globals.BacLinkFields.Length];
                        }
                        else
                        {
                            // All remaining formats, fixed-width included, are read as text with
                            // the configured code page; quoted fields are honoured only when the
                            // format set localDelimitedFileType.
                            var inputFileEncoding = Encoding.GetEncoding(Globals.BaclinkConfig.ImportFile.CodePage);
                            var localsr = new TextFieldParser(theInputFilePath + theInputFileName, inputFileEncoding);
                            localsr.TextFieldType = FieldType.Delimited;
                            localsr.HasFieldsEnclosedInQuotes = localDelimitedFileType;
                            using (TextFieldParser localparser = localsr)
                            {
                                // The configured delimiter also applies to the pipe-delimited text
                                // variant, which had its delimiter changed above; fixed-width lines
                                // are read whole and have none.
                                if ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") != (TorroTec.BacLinkInputFileFormats.TextFixedColumns ?? ""))
                                    localparser.SetDelimiters(Globals.BaclinkConfig.ImportFile.FieldDelimiter);
                                if (Globals.BaclinkConfig.ImportFile.Header == true)
                                {
                                    // Reads lines until one holds more than one delimiter, and
                                    // that line is taken as the header. Example:
                                    // "Lab,Date,Organism" has two commas and is accepted. Blank
                                    // lines before it are skipped, but every line read counts
                                    // toward progress.
                                    while (localparser.EndOfData == false)
                                    {
                                        // read the header
                                        localRawInputLine = localparser.ReadLine();
                                        workingCount += inputFileEncoding.GetByteCount(localRawInputLine) +
                                                        Globals.NumberOfBytesInNewline;
                                        if (string.IsNullOrWhiteSpace(localRawInputLine))
                                        {
                                            // Throw away the empty rows at the beginning of the file
                                            continue;
                                        }

                                        // Convert.ToChar needs the delimiter to be exactly one
                                        // character; a longer delimiter throws here.
                                        if (localRawInputLine.Count(x => x == Convert.ToChar(Globals.BaclinkConfig.ImportFile.FieldDelimiter)) > 1)
                                            break;
                                    }

                                    if ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") == (TorroTec.BacLinkInputFileFormats.MicroscanLabPro ?? ""))
                                    {
                                        // For this format one leading tab is removed and the
                                        // header is rewritten by FixMicroscanLabProHeader before
                                        // it is parsed.
                                        if (Strings.Left(localRawInputLine, 1) == "\t")
                                            localRawInputLine = Strings.Mid(localRawInputLine, 2);
                                        FixMicroscanLabProHeader(ref localRawInputLine);
                                        OpenDelimitedHeader(localRawInputLine, ref localImportFields, null);
                                    }
                                    else
                                    {
                                        OpenDelimitedHeader(localRawInputLine, ref localImportFields, null);
                                    }

                                    // With a header the value array is resized to BacLinkFields
                                    // before field names are matched; without one it keeps its
                                    // pre-filled size until the first ReadFields.
                                    localvalue = new string[Information.UBound(Globals.BacLinkFields, 1) + 1];
                                    MatchDataFieldNamesWithHeader(localImportFields);
                                }
                                else
                                {
                                    // Without a header the fields are found by their names:
                                    // "FIELD n" for delimited text, "COLUMNS a-b" for fixed width.
                                    MatchDataFieldNamesWithoutHeader();
                                }

                                {
                                    bool localKeepGoing = true, showMessage = true;
                                    ImportInitIsolate(ref localKeepGoing, ref showMessage);
                                }

                                while (localparser.EndOfData == false)
                                {
                                    // Only the system cancel flag is checked before reading a
                                    // line; a user cancel is checked after the row has been
                                    // processed.
                                    if (Globals.SystemCancelConversion == true)
                                        break;
                                    if ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") == (TorroTec.BacLinkInputFileFormats.TextFixedColumns ?? ""))
                                    {
                                        // Fixed-width lines are kept whole, and columns are cut
                                        // out later from the raw line; the value array is left as
                                        // it was.
                                        localRawInputLine = localparser.ReadLine();
                                        workingCount += inputFileEncoding.GetByteCount(localRawInputLine) + Globals.NumberOfBytesInNewline;
                                    }
                                    else
                                    {
                                        localvalue = localparser.ReadFields();
                                        // Progress is estimated from the bytes of the fields and
                                        // delimiters plus the newline size; quote characters
                                        // removed by the parser are not counted. Example: fields
                                        // "ab" and "c" with a one-byte delimiter count 2 + 1 + 1
                                        // bytes plus the newline.
                                        workingCount +=
                                              localvalue.Sum(inputFileEncoding.GetByteCount) +
                                              ((localvalue.Length - 1) * inputFileEncoding.GetByteCount(Globals.BaclinkConfig.ImportFile.FieldDelimiter)) +
                                              Globals.NumberOfBytesInNewline;
                                    }

                                    // The division is done in double so that large byte counts are
                                    // not truncated before rounding.
                                    int percentProgress = Convert.ToInt32((double)(workingCount * 100L) / workingTotalSize);
                                    if (percentProgress != localProgress)
                                    {
                                        localProgress = percentProgress;
                                        ConversionProgressUpdate?.Invoke(percentProgress);
                                    }

                                    if ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") == (TorroTec.BacLinkInputFileFormats.TextFixedColumns ?? ""))
                                    {
                                        // Empty fixed-width lines are skipped after progress is
                                        // counted; delimited rows are never skipped here.
                                        if (string.IsNullOrEmpty(localRawInputLine))
                                            continue;
                                    }
                                    else
                                    {
                                        // A null is put in front so that field k of the row sits
                                        // at index k, matching the 1-based field numbers.
                                        localvalue = (new string[] { null }).Concat(localvalue).ToArray();
                                    }

                                    // Old behavior - if we specify header columns, then ignore the blank rows
                                    // New behavior  - if we specify only 1 BacLink -ve or MIC field, then it's ok - 
                                    //               - just import the blank rows
                                    if (Globals.BaclinkConfig.ImportFile.Header == false ||
                                        ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") == (TorroTec.BacLinkInputFileFormats.TextFixedColumns ?? "")) ||
                                        Globals.BacLinkFields.Skip(1).Any(x => x.ImportField.LocalFieldNumber > 0))
                                    {
                                        if (importSomeRecordsFlag == false)
                                            importSomeRecordsFlag = true;

                                        // For text input both the raw line and the split value
                                        // array are passed; the line number from the parser tells
                                        // ProcessGeneric which line it is working on.
                                        ProcessGeneric(ref localErrorFlag, localRawInputLine,
                                            localDelimitedFileType, ref addIsolateFlag,
                                            ref addIsolateOverwriteFieldsFlag, ref boolNewIsolateFlag,
                                            ref localIsolateCount, ref localAntibioticResultCount, ref localvalue,
                                            ref localBuffer, ref localMultiValuedCount,
                                            ref localMultiValuedString, null, null,
                                            localExcelThread, localExcludeFieldNumber,
                                            localGenusFieldNumber, localSpeciesFieldNumber,
                                            localValuesString, cmdSessionWrite,
                                            localparser.LineNumber);

                                        if (Globals.SystemCancelConversion || Globals.UserCancelConversion)
                                            break;
                                        if (s_importedIsolateCount % SQLite_Database.MaximumInsertTransactionRows == 0L && localWriteCounter < s_importedIsolateCount)
                                        {
                                            localWriteCounter = s_importedIsolateCount;
                                            localTransaction.Commit();
                                            localTransaction.Dispose();
                                            localTransaction = cnnSession.BeginTransaction();
                                        }
                                    }
                                }
                            }
                        }

                        // In single-row mode the last isolate is still held in the shared state
                        // after the loop ends, so it is written only here. This is skipped when no
                        // row was read or either cancel flag is set.
                        if (importSomeRecordsFlag && localSingleRowFormat && Globals.SystemCancelConversion == false && Globals.UserCancelConversion == false)
                            CheckProcessIsolate(localExcelThread, boolNewIsolateFlag, ref addIsolateFlag, ref addIsolateOverwriteFieldsFlag,
                                ref localAntibioticResultCount, ref localMultiValuedCount, ref localMultiValuedString, ref localErrorFlag, cmdSessionWrite);

                        // The final count is reported before the last commit, and the commit runs
                        // even after a cancel, so rows already inserted are kept.
                        ConversionRowCountUpdate?.Invoke(s_importedIsolateCount);
                        localTransaction.Commit();
                        localTransaction.Dispose();
                    }
                }

                // These flags record whether the Department and LocationType fields were mapped to
                // an input column, for use after this import.
                Globals.CurrentDataFileHasDepartmentField =
                    Globals.BacLinkFields[Globals.FieldNumber.Department].ImportField.LocalFieldNumber != 0;
                Globals.CurrentDataFileHasLocationTypeField =
                    Globals.BacLinkFields[Globals.FieldNumber.LocationType].ImportField.LocalFieldNumber != 0;

                // The converted file is looked for and deleted in the application folder under the
                // "CR_" name; this happens only when it exists, and only for the
                // replicate-resorting format.
                if ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") == (TorroTec.BacLinkInputFileFormats.Vitek_Observa ?? ""))
                {
                    bool localFileExists = false, localFileLocked = false;
                    if (modDatabaseRoutines.FileExists(Globals.ApplicationPath, convertedObservaFileName, ref localFileExists, ref localFileLocked))
                    {
                        Microsoft.VisualBasic.FileSystem.Kill(Globals.ApplicationPath + convertedObservaFileName);
                    }
                }
            }
            catch (MalformedLineException ex)
            {
                // Interactive runs show the parser's message to the user; batch runs pass the
                // exception to the system error handler instead.
                if (!Globals.BatchMode)
                {
                    MessageBox.Show(TorroTec_Resources.Resources.ThereWasAProblemReadingTheInputDataFile + Environment.NewLine +
                                    TorroTec_Resources.Resources.OneOrMoreDataRowsMayBeIncorrectlyFormatted + Environment.NewLine +
                                    TorroTec_Resources.Resources.Details + Environment.NewLine +
                                    ex.Message, TorroTec_Resources.Resources.InvalidData, MessageBoxButtons.OK);
                }
                else
                {
                    bool localErrorHandled = false;
                    MainModule.SystemErrorHandler(ex, "ImportReadFile", ModuleName, false, ref localErrorHandled);
                }

                // Any malformed line stops the conversion. Rows already committed stay in the
                // session database, but the open transaction is never committed on this path.
                Globals.SystemCancelConversion = true;
            }
        }

    }
}
