/*
 * Maintains the code dictionaries that map local codes to CALNEVIO codes. One routine writes a
 * single entry to a text, SQLite or dBASE dictionary. The others rewrite older antibiotic,
 * organism and location text files in the current column layout. UpdateDictionaries chooses the
 * rewrite from the dictionary's field name; the location path reads every entry with
 * ImportCodesFromFile before overwriting the file. The text rewrites of antibiotic and organism
 * files stream into a temporary file and replace the original only after both streams are closed.
 * Field arrays and entry arrays are read from index 1 throughout, and element 0 is never written
 * out.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Text;
using Microsoft.VisualBasic;
using TorroTec;
using TorroTec.DataManipulation;
using static TorroTec.dBASE_Library;
using static System.Math;
using static TorroTec.CommonFields;
using static TorroTec.String_Ext;
using dbDataReader = System.Data.Common.DbDataReader;

namespace BacLink
{
    internal static partial class ImportRoutines
    {
        /// <summary>
        /// Writes one entry to the dictionary in its recorded file format. An entry with a null or
        /// empty local code is ignored without error, and a format other than the four handled
        /// cases writes nothing.
        /// </summary>
        public static void SaveCodeToDictionary(
            ref DictionaryInfo TheDictionary,
            ref DictionaryInfoEntry TheDictionaryEntry)
        {
            string line;

            if (!string.IsNullOrEmpty(TheDictionaryEntry.DictLocalCode))
            {
                switch (TheDictionary.DictFileFormat)
                {
                    // Both text formats share the same column-building logic and differ only in
                    // DictFieldDelimiter.
                    case var textTab when textTab == DictionaryFileFormats.Text_Tab:
                    case var textComma when textComma == DictionaryFileFormats.Text_Comma:
                        var outputFields = new List<string>();
                        // Builds one value for each column from 1 to DictNumFields, placing each
                        // entry value at the column number the dictionary records for it. A
                        // recorded column number of 0 never matches, because the loop starts at 1.
                        for (int dictFieldNumber = 1, loopTo = TheDictionary.DictNumFields; dictFieldNumber <= loopTo; dictFieldNumber++)
                        {
                            // The column numbers are runtime values, so guarded patterns stand in
                            // for constant cases. If two recorded column numbers are equal, the
                            // first matching case wins and the later value is never written.
                            switch (dictFieldNumber)
                            {
                                case var @case when @case == TheDictionary.DictFieldNumLocalCode:
                                    {
                                        outputFields.Add(TheDictionaryEntry.DictLocalCode);
                                        break;
                                    }

                                case var case1 when case1 == TheDictionary.DictFieldNumDescription:
                                    {
                                        outputFields.Add(TheDictionaryEntry.DictFullText);
                                        break;
                                    }

                                case var case2 when case2 == TheDictionary.DictFieldNumCalnevioCode:
                                    {
                                        if (TheDictionary.DictFieldName != "ANTIBIOTIC")
                                        {
                                            outputFields.Add(TheDictionaryEntry.DictCalnevioCode);
                                        }
                                        else
                                        {
                                            // Antibiotic codes are stored with the disk potency
                                            // appended directly, e.g. code ABC with potency 10 is
                                            // written as ABC10.
                                            outputFields.Add(TheDictionaryEntry.DictCalnevioCode + TheDictionaryEntry.DictCalnevioDiskPotency);
                                        }

                                        break;
                                    }

                                case var case3 when case3 == TheDictionary.DictFieldNumCalnevioInstitutionCode:
                                    {
                                        outputFields.Add(TheDictionaryEntry.DictCalnevioInstitutionCode);
                                        break;
                                    }

                                case var case4 when case4 == TheDictionary.DictFieldNumCalnevioDepartmentCode:
                                    {
                                        outputFields.Add(TheDictionaryEntry.DictCalnevioDepartmentCode);
                                        break;
                                    }

                                case var case5 when case5 == TheDictionary.DictFieldNumCalnevioLocationType:
                                    {
                                        outputFields.Add(TheDictionaryEntry.DictCalnevioLocationType);
                                        break;
                                    }

                                case var case6 when case6 == TheDictionary.DictFieldNumCalnevioSpecimenTypeNumber:
                                    {
                                        outputFields.Add(TheDictionaryEntry.DictCalnevioSpecimenNumber);
                                        break;
                                    }

                                case var case7 when case7 == TheDictionary.DictFieldNumCalnevioOrganismFlag:
                                    {
                                        outputFields.Add(TheDictionaryEntry.DictCalnevioOrganismFlags);
                                        break;
                                    }

                                // Columns the entry has no value for are kept as empty strings so
                                // later columns stay in position. For example, with DictNumFields
                                // 4, local code 1, description 2 and CALNEVIO code 4, column 3 is
                                // blank, and the line holds local code, description, an empty
                                // value and the CALNEVIO code.
                                default:
                                    {
                                        outputFields.Add(string.Empty);
                                        break;
                                    }
                            }
                        }

                        // ToLine joins the values with the dictionary delimiter. The line is then
                        // appended to the existing file, never replacing it, in the configured
                        // DictionaryFileCodePage that the rewrite routines below also read with.
                        line = outputFields.ToLine(TheDictionary.DictFieldDelimiter.ToString());
                        {
                            var withBlock = new StreamWriter(TheDictionary.DictFilePath + TheDictionary.DictFileName, append: true, Encoding.GetEncoding(Globals.BaclinkConfig.DictionaryFileCodePage));
                            try
                            {
                                withBlock.WriteLine(line);
                            }
                            finally
                            {
                                if (withBlock is not null)
                                    withBlock.Dispose();
                            }
                        }

                        break;
                    case var sqLite when sqLite == DictionaryFileFormats.SQLite:
                        {
                            // use an upsert query to support multiple dictionary entries with duplicate local codes
                            string sql = string.Format("INSERT OR IGNORE INTO [{0}] ([{1}], [{2}], [{3}]) VALUES (@calnevioCode, @localCode, @description)",
                                TheDictionary.DictFieldName, TheDictionary.DictFieldNameCalnevioCode,
                                TheDictionary.DictFieldNameLocalCode, TheDictionary.DictFieldNameDescription);
                            // A connection is opened and disposed for every saved entry. Table and
                            // column names are formatted into the SQL inside brackets because
                            // identifiers cannot be bound, while the three values go through
                            // parameters.
                            using (var sqLiteConnection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(TheDictionary.DictFilePath + TheDictionary.DictFileName)))
                            {
                                sqLiteConnection.Open();
                                using (var command = new SQLiteCommand(sql, sqLiteConnection))
                                {
                                    var parameters = command.Parameters;
                                    parameters.AddWithValue("@calnevioCode", TheDictionaryEntry.DictCalnevioCode);
                                    parameters.AddWithValue("@localCode", TheDictionaryEntry.DictLocalCode);
                                    parameters.AddWithValue("@description", TheDictionaryEntry.DictFullText);
                                    // Only the CALNEVIO code, local code and description reach the
                                    // table; other entry fields such as institution or organism
                                    // flags are not stored. Under INSERT OR IGNORE, a row that
                                    // breaks a uniqueness constraint is skipped without error and
                                    // the existing row stays as it was.
                                    command.ExecuteNonQuery();
                                }
                            }

                            break;
                        }

                    case var dBase when dBase == DictionaryFileFormats.DBASE:
                        {
                            // The dBASE layout is declared on every write. WHONETCODE is as wide
                            // as the larger of the dictionary's recorded maximum and the export
                            // field length for this dictionary's field, e.g. 6 and 10 give 10.
                            // LOCALCODE and DESCRPTION are fixed at 100 characters.
                            var fields = new List<KeyValuePair<string, dBASE_Field>>(3)
                            {
                                new KeyValuePair<string, dBASE_Field>("WHONETCODE", new dBASE_Field(typeof(string), Max(TheDictionary.DictFieldNameCalnevioCodeMaxLength,
                                    Globals.BacLinkFields[TheDictionary.DictFieldNumber].ExportField.dbLength))),
                                new KeyValuePair<string, dBASE_Field>("LOCALCODE", new dBASE_Field(typeof(string), 100)),
                                new KeyValuePair<string, dBASE_Field>("DESCRPTION", new dBASE_Field(typeof(string), 100))
                            };

                            // Values are keyed by the same names as the layout above, spelling
                            // included, so the two lists must change together.
                            var keyValuePairs = new Dictionary<string, object>
                            {
                                { "WHONETCODE", TheDictionaryEntry.DictCalnevioCode },
                                { "LOCALCODE", TheDictionaryEntry.DictLocalCode },
                                { "DESCRPTION", TheDictionaryEntry.DictFullText }
                            };

                            // Text is encoded with what WindowsSystemDefaultOemEncoding returns
                            // for the configured country code, not with DictionaryFileCodePage as
                            // in the text formats. The using declaration disposes the writer when
                            // this case block ends.
                            using var writer = new Writer(TheDictionary.DictFilePath + TheDictionary.DictFileName, fields, MainModule.WindowsSystemDefaultOemEncoding(Globals.BaclinkConfig.CountryCode));
                            writer.UpdateOrAppendRecord(true, keyValuePairs);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Rewrites a comma-delimited antibiotic dictionary. The header name CALNEVIO ANTIBIOTIC CODE
        /// becomes CALNEVIO5 ANTIBIOTIC CODE, and each CALNEVIO code value is rebuilt as the code plus
        /// the short potency from s_antibioticDictionaryEntries.
        /// </summary>
        public static void UpdateAntibioticDictionary(ref DictionaryInfo TheDictionary)
        {
            try
            {
                string line;
                string TheDictionaryPath = TheDictionary.DictFilePath;
                string TheDictionaryFile = TheDictionary.DictFileName;

                // The shared folder lock is held for the rest of the try block, covering the
                // rewrite and the final delete and move. The using declaration releases it on
                // return or on an exception.
                using var _ = SharedResourceLock.Acquire("folder", SharedResourceLock.NormalizePath(TheDictionaryPath), SharedResourceLock.SharedFileTimeout);

                bool MakeBackup = false;
                bool ReadOnlyMode = true;

                // A missing dictionary is not an error; the routine returns without creating a
                // file.
                if (!modDatabaseRoutines.FileExists(TheDictionaryPath, TheDictionaryFile, ref MakeBackup, ref ReadOnlyMode))
                    return; // nothing to update - as no dictionary

                string[] TheFields = new string[1];
                string[] TheFields2 = new string[1];

                var withBlock = new StreamReader(TheDictionaryPath + TheDictionaryFile, Encoding.GetEncoding(Globals.BaclinkConfig.DictionaryFileCodePage));
                try
                {
                    // Output goes to the dictionary name with tmp appended directly, with no dot,
                    // using the same code page as the reader.
                    var withBlock1 = new StreamWriter(TheDictionaryPath + TheDictionaryFile + "tmp", append: false, Encoding.GetEncoding(Globals.BaclinkConfig.DictionaryFileCodePage));
                    try
                    {
                        // The first line is treated as the header, and its field count becomes the
                        // count every later line must match.
                        bool HeaderLine = true;
                        int ValidCounter = 0;
                        while (!withBlock.EndOfStream)
                        {
                            line = withBlock.ReadLine();
                            if (HeaderLine)
                            {
                                HeaderLine = false;
                                int escapeCharacter = 0;
                                TorroTec.Misc.ParseDelimitedLine(line, ",", qualifiersPresent: true, ref escapeCharacter, ref TheFields);
                                for (int I = 1, loopTo = Information.UBound(TheFields, 1); I <= loopTo; I++)
                                {
                                    // Only a header value equal to CALNEVIO ANTIBIOTIC CODE is
                                    // renamed. Header values are written back as parsed, without
                                    // quoting.
                                    if (TheFields[I] == "CALNEVIO ANTIBIOTIC CODE")
                                        TheFields[I] = "CALNEVIO5 ANTIBIOTIC CODE";
                                    withBlock1.Write(TheFields[I]);
                                    if (I != Information.UBound(TheFields, 1))
                                    {
                                        withBlock1.Write(",");
                                    }
                                    else
                                    {
                                        withBlock1.WriteLine();
                                    }
                                }
                            }
                            else
                            {
                                int escapeCharacter = 0;
                                TorroTec.Misc.ParseDelimitedLine(line, ",", qualifiersPresent: true, ref escapeCharacter, ref TheFields2);
                                // Blank lines and lines whose field count differs from the
                                // header's are left out of the output, and they do not advance
                                // ValidCounter.
                                if (!string.IsNullOrEmpty(Strings.Trim(line)) && (Information.UBound(TheFields, 1) == Information.UBound(TheFields2, 1)))  // need to have the same number of fields - and it should
                                {
                                    // ValidCounter is the 1-based position among the kept data
                                    // lines and indexes s_antibioticDictionaryEntries. That array
                                    // must already hold this file's entries in the same order,
                                    // e.g. the third kept line takes entry 3.
                                    ValidCounter += 1;
                                    for (int I = 1, loopTo1 = Information.UBound(TheFields2, 1); I <= loopTo1; I++)
                                    {
                                        // The CALNEVIO code column is located through the global
                                        // antibiotic dictionary configuration rather than
                                        // TheDictionary, so both must describe the same file.
                                        if (I == Globals.BaclinkConfig.AntibioticDictionary.DictFieldNumCalnevioCode)
                                        {
                                            // The rebuilt code is passed through Quote with the
                                            // comma delimiter, just as the untouched values are on
                                            // the next branch.
                                            withBlock1.Write((s_antibioticDictionaryEntries[ValidCounter].DictCalnevioCode + TorroTec.Misc.MakeShortPotency(ref s_antibioticDictionaryEntries[ValidCounter].DictCalnevioDiskPotency)).Quote(","));
                                        }
                                        else
                                        {
                                            withBlock1.Write(TheFields2[I].Quote(","));
                                        }

                                        // The end of the line is judged against the header's
                                        // count, which equals this line's count because of the
                                        // check above.
                                        if (I != Information.UBound(TheFields, 1))
                                        {
                                            withBlock1.Write(",");
                                        }
                                        else
                                        {
                                            withBlock1.WriteLine();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (withBlock1 is not null)
                            withBlock1.Dispose();
                    }
                }
                finally
                {
                    if (withBlock is not null)
                        withBlock.Dispose();
                }

                // The original is deleted only after both streams are disposed, and then the
                // temporary file takes its name.
                File.Delete(TheDictionaryPath + TheDictionaryFile);

                File.Move(TheDictionaryPath + TheDictionaryFile + "tmp", TheDictionaryPath + TheDictionaryFile);
            }
            catch (Exception ex)
            {
                bool blnQuitNow = false;

                // Any exception, including one from the lock or the file replacement, is reported
                // through SystemErrorHandler and not rethrown, so the caller carries on either
                // way.
                MainModule.SystemErrorHandler(ex, nameof(UpdateAntibioticDictionary), ModuleName, false, ref blnQuitNow);
            }
        }

        /// <summary>
        /// Rewrites an organism text dictionary as tab-separated. When the file has no flag column,
        /// it adds a CALNEVIO Organism Flag column, then records the format as Text_Tab.
        /// </summary>
        public static void UpdateOrganismDictionary(ref DictionaryInfo TheDictionary)
        {
            string TheDictionaryPath = string.Empty;
            string TheDictionaryFile = string.Empty;
            string line = string.Empty;
            bool FirstLine;
            string[] TheFields = Array.Empty<string>();
            bool AddFlag = false;
            string delimiter = string.Empty;

            try
            {
                TheDictionaryPath = TheDictionary.DictFilePath;
                TheDictionaryFile = TheDictionary.DictFileName;

                bool MakeBackup = false;
                bool ReadOnlyMode = true;

                if (!modDatabaseRoutines.FileExists(TheDictionaryPath, TheDictionaryFile, ref MakeBackup, ref ReadOnlyMode))
                    return; // nothing to update - as no dictionary

                FirstLine = true;
                TheFields = new string[1];

                // A recorded flag column number of 0 means the file has no flag column yet.
                // Otherwise the rewrite only changes the separator to tabs.
                if ((TheDictionary.DictFieldNumCalnevioOrganismFlag == 0))
                {
                    AddFlag = true;
                }

                var withBlock = new StreamReader(TheDictionaryPath + TheDictionaryFile, Encoding.GetEncoding(Globals.BaclinkConfig.DictionaryFileCodePage));
                try
                {
                    // Output goes to the dictionary name with .tmp appended, read and written in
                    // the configured code page.
                    var withBlock1 = new StreamWriter(TheDictionaryPath + TheDictionaryFile + ".tmp", append: false, Encoding.GetEncoding(Globals.BaclinkConfig.DictionaryFileCodePage));
                    try
                    {
                        while (!withBlock.EndOfStream)
                        {
                            line = withBlock.ReadLine();

                            // The input delimiter follows the recorded format: a comma for
                            // Text_Comma and a tab for Text_Tab. For any other format it stays
                            // empty.
                            switch (TheDictionary.DictFileFormat)
                            {
                                case var textComma when textComma == DictionaryFileFormats.Text_Comma:
                                    {
                                        delimiter = ",";
                                        break;
                                    }

                                case var textTab when textTab == DictionaryFileFormats.Text_Tab:
                                    {
                                        delimiter = "\t";

                                        break;
                                    }
                            }

                            int escapeCharacter = 0;
                            TorroTec.Misc.ParseDelimitedLine(line, delimiter, qualifiersPresent: true, ref escapeCharacter, ref TheFields);

                            for (int I = 1, loopTo = Information.UBound(TheFields, 1); I <= loopTo; I++)
                            {
                                withBlock1.Write(TheFields[I]);

                                // The new column is written directly after the description field,
                                // not necessarily last. For example, with local code 1,
                                // description 2 and CALNEVIO code 3, a data line becomes local code,
                                // description, empty flag, CALNEVIO code. A line with fewer fields
                                // than the description's column number gets no flag value.
                                if (I == TheDictionary.DictFieldNumDescription)
                                {
                                    // The first line of the file is taken as the header, so it
                                    // gets the column name instead of an empty value.
                                    if (FirstLine)
                                    {
                                        // add the flag header at the end
                                        if (AddFlag)
                                            withBlock1.Write("\tCALNEVIO Organism Flag");
                                    }
                                    else if (AddFlag)
                                    {
                                        // add an empty flag at the end
                                        withBlock1.Write("\t" + string.Empty);
                                    }
                                }

                                if (I != Information.UBound(TheFields, 1))
                                {
                                    // Output is always tab-separated whatever the input delimiter,
                                    // and values are written as parsed, with no quoting.
                                    withBlock1.Write("\t");
                                }
                                else
                                {
                                    withBlock1.WriteLine();
                                }
                            }

                            FirstLine = false;
                        }
                    }
                    finally
                    {
                        if (withBlock1 is not null)
                            withBlock1.Dispose();
                    }
                }
                finally
                {
                    if (withBlock is not null)
                        withBlock.Dispose();
                }

                File.Delete(TheDictionaryPath + TheDictionaryFile);

                File.Move(TheDictionaryPath + TheDictionaryFile + ".tmp", TheDictionaryPath + TheDictionaryFile);
                // The in-memory format switches to Text_Tab only after the file has been replaced,
                // so later reads and SaveCodeToDictionary use tabs. An exception earlier leaves
                // the format unchanged.
                TheDictionary.DictFileFormat = DictionaryFileFormats.Text_Tab;
            }
            catch (Exception ex)
            {
                bool blnQuitNow = false;

                MainModule.SystemErrorHandler(ex, nameof(UpdateOrganismDictionary), ModuleName, false, ref blnQuitNow);
            }
        }


        /// <summary>
        /// Brings an older dictionary up to the current layout, choosing the rewrite by field name.
        /// Field names other than ANTIBIOTIC, the ward location and the organism leave the
        /// dictionary untouched.
        /// </summary>
        public static void UpdateDictionaries(ref DictionaryInfo TheDictionary)
        {
            switch (TheDictionary.DictFieldName)
            {
                case "ANTIBIOTIC":
                    {
                        UpdateAntibioticDictionary(ref TheDictionary);
                        break;
                    }

                case var ward when ward == Location.Ward:
                    {
                        var FileFields = Array.Empty<string>();
                        var DictionaryEntries = Array.Empty<DictionaryInfoEntry>();
                        var FormMode = CodeListDictionaryConfiguration.FormModes.CodeDictionary;
                        int lastDictFieldMap = 0;
                        bool removeQuotes = false;
                        bool readOnlyMode = true;

                        // The entries are read into memory first because UpdateWardDictionary
                        // opens the file for overwrite and writes only from this array.
                        ImportCodesFromFile(FormMode, ref TheDictionary, ref FileFields, ref DictionaryEntries, ref lastDictFieldMap, ref removeQuotes, ref readOnlyMode);

                        UpdateWardDictionary(ref TheDictionary, ref DictionaryEntries);
                        break;
                    }

                case var organism when organism == Microbiology.Organism:
                    {
                        // read in existing file and create new one with CALNEVIO Organism flag
                        UpdateOrganismDictionary(ref TheDictionary);
                        break;
                    }
            }
        }

        /// <summary>
        /// Overwrites a location dictionary with six tab-separated columns, rebuilt entirely from
        /// the entries already read into TheDictionaryEntries.
        /// </summary>
        public static void UpdateWardDictionary(ref DictionaryInfo TheDictionary, ref DictionaryInfoEntry[] TheDictionaryEntries)
        {
            try
            {
                string TheDictionaryPath = TheDictionary.DictFilePath;
                string TheDictionaryFile = TheDictionary.DictFileName;

                bool MakeBackup = false;
                bool ReadOnlyMode = true;

                if (!modDatabaseRoutines.FileExists(TheDictionaryPath, TheDictionaryFile, ref MakeBackup, ref ReadOnlyMode))
                    return; // nothing to update - as no dictionary

                string[] TheFields = new string[1];
                string[] TheFields2 = new string[1];
                string delimiter = "\t";

                // Opening with append set to false empties the existing file at once, so every
                // entry has to be in memory before this call.
                var withBlock = new StreamWriter(TheDictionaryPath + TheDictionaryFile, append: false, Encoding.GetEncoding(Globals.BaclinkConfig.DictionaryFileCodePage));
                try
                {
                    withBlock.WriteLine("Local Location Code" + delimiter + "Local Location Name" + delimiter + "CALNEVIO Location Code" + delimiter + "CALNEVIO Institution Code" + delimiter + "CALNEVIO Department Code" + delimiter + "CALNEVIO Location Type");

                    // Entries are read from index 1. For an empty array UBound is -1, so only the
                    // header line is written.
                    for (int I = 1, loopTo = Information.UBound(TheDictionaryEntries, 1); I <= loopTo; I++)
                    {
                        // The ref local edits the caller's array element, so a filled-in
                        // institution code stays in the array after the call.
                        ref DictionaryInfoEntry withBlock1 = ref TheDictionaryEntries[I];
                        if (string.IsNullOrEmpty(withBlock1.DictCalnevioInstitutionCode))
                        {
                            // An empty institution code defaults to the configured laboratory
                            // code, passed through SmartLowerCase.
                            withBlock1.DictCalnevioInstitutionCode = modDatabaseRoutines.SmartLowerCase(Globals.BaclinkConfig.LaboratoryCode);
                        }

                        // Each value is passed through Quote with the tab delimiter and written in
                        // the same order as the header columns.
                        withBlock.Write(withBlock1.DictLocalCode.Quote(delimiter) + delimiter + withBlock1.DictFullText.Quote(delimiter) + delimiter);
                        withBlock.Write(withBlock1.DictCalnevioCode.Quote(delimiter) + delimiter + withBlock1.DictCalnevioInstitutionCode.Quote(delimiter) + delimiter);
                        withBlock.WriteLine(withBlock1.DictCalnevioDepartmentCode.Quote(delimiter) + delimiter + withBlock1.DictCalnevioLocationType.Quote(delimiter));
                    }
                }
                finally
                {
                    if (withBlock is not null)
                        withBlock.Dispose();
                }

                // This assignment is reached only when the rewrite finishes without an exception.
                Globals.BaclinkConfig.LocationDictionary.DictNumFields = 6;
            }
            catch (Exception ex)
            {
                bool blnQuitNow = false;

                MainModule.SystemErrorHandler(ex, nameof(UpdateWardDictionary), ModuleName, false, ref blnQuitNow);
            }
        }
    }
}
