/*
 * Helpers that prepare field definitions and names for the surveillance database format and check
 * file locations. Raw names, such as imported headers or drug codes built from guideline, test
 * method and potency, pass through ValidateDBaseFieldName, which makes them legal, upper-case and
 * at most ten characters. ReadModuleFields filters a field table by module into a one-based
 * DataField array and attaches code-list settings. DefineDataField and DefineBacLinkField fill
 * single slots in caller-owned arrays. The path helpers split, validate and probe file locations,
 * and the case and date helpers convert values for display or storage.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static Microsoft.VisualBasic.Strings;
using TorroTec;
using TorroTec.Properties;

namespace BacLink
{
    internal static class modDatabaseRoutines
    {

        /// <summary>
        /// Passed to the system error handler so that errors caught in ExtractFileNamePath can be
        /// traced to this module.
        /// </summary>
        private const string ModuleName = "modDatabaseRoutines";
        /// <summary>
        /// Matches exactly one character from A to Z. SmartLowerCase tests one character at a time
        /// with it, so accented capitals are never matched.
        /// </summary>
        private static readonly Regex s_uppercaseAtoZRegex = new Regex("^[A-Z]$", RegexOptions.Compiled);
        /// <summary>
        /// The lower-case counterpart, used by SmartUpperCase, which likewise changes only a to z.
        /// </summary>
        private static readonly Regex s_lowercaseAtoZRegex = new Regex("^[a-z]$", RegexOptions.Compiled);

        /// <summary>
        /// Each punctuation mark or space becomes an underscore, and a few Nordic letters become
        /// plain ASCII. A first character worth more than zero to Val is then replaced by an
        /// underscore, any name over ten characters is cut to ten after a warning box, and the
        /// result is upper-cased. Example: "12-ab c" becomes "12_ab_c", then "_2_ab_c", and the
        /// result is "_2_AB_C". The warning is modal, so a batch of long names shows one box per
        /// name.
        /// </summary>
        public static string ValidateDBaseFieldName(string TheOriginalName)
        {
            TheOriginalName = TheOriginalName.Replace("-", "_");
            TheOriginalName = TheOriginalName.Replace(".", "_");
            TheOriginalName = TheOriginalName.Replace(",", "_");
            TheOriginalName = TheOriginalName.Replace("?", "_");
            TheOriginalName = TheOriginalName.Replace(" ", "_");
            TheOriginalName = TheOriginalName.Replace(">", "_");
            TheOriginalName = TheOriginalName.Replace("<", "_");
            TheOriginalName = TheOriginalName.Replace("=", "_");
            TheOriginalName = TheOriginalName.Replace("ø", "o");
            TheOriginalName = TheOriginalName.Replace("Ø", "O");
            TheOriginalName = TheOriginalName.Replace("æ", "a");
            TheOriginalName = TheOriginalName.Replace("Æ", "A");
            // Val reads only the first character here. The digits 1 to 9 are worth more than zero
            // and are replaced by an underscore.
            if (Conversion.Val(Left(TheOriginalName, 1)) > 0)
                StringType.MidStmtStr(ref TheOriginalName, 1, 1, "_");
            // The length is measured after the replacements, so the ten-character limit applies to
            // the cleaned name.
            if (Len(TheOriginalName) > 10)
            {
                string TheMessage = "The field name is too long and will be shortened." + "\r\n" + TheOriginalName + " --> " + Left(TheOriginalName, 10);
                WarningMsg(ref TheMessage);
                TheOriginalName = Left(TheOriginalName, 10);
            }
            // Upper-casing is the last step, so the ten-character cut above applies to the name
            // before the case change.
            var ValidateDBaseFieldName = UCase(TheOriginalName);
            return ValidateDBaseFieldName;
        }

        /// <summary>
        /// Shows the text in an exclamation-style message box with the software title as its
        /// caption, and blocks until the user closes it.
        /// </summary>
        private static void WarningMsg(ref string theMessage)
        {
            Interaction.MsgBox(theMessage, MsgBoxStyle.Exclamation, Resources.NonTranslatedResources.BacLink_SoftwareTitle);
        }

        /// <summary>
        /// Writes into the caller's array slot by reference, so FileField must already be sized to
        /// hold CurrentIndex. An empty or null description falls back to the field name, so the
        /// Description is only empty when the name is too.
        /// </summary>
        public static void DefineDataField(int CurrentIndex, ref DataField[] FileField, string FieldName, int FieldLength, string FieldType, string FieldDescription, bool fieldIndexed = false)
        {
            // Define the Calnevio field in the specified section
            // of the array.

            ref var withBlock = ref FileField[CurrentIndex];
            withBlock.dbName = FieldName;
            withBlock.dbLength = FieldLength;
            withBlock.dbType = FieldType;
            withBlock.Indexed = fieldIndexed;

            if (!string.IsNullOrEmpty(FieldDescription))
            {
                withBlock.Description = FieldDescription;
            }
            else
            {
                withBlock.Description = FieldName;
            }
        }

        /// <summary>
        /// Builds a code from the drug code, an underscore, a one-letter guideline abbreviation, a
        /// test-method letter and, for method 0 only, the shortened potency. The result goes
        /// through ValidateDBaseFieldName, so it may be cut to ten characters with a warning.
        /// Example: "AMP", "bsac" and method 1 give "AMP_" + "B" + "M", which is "AMP_BM".
        /// </summary>
        public static string MakeDrugCodeComplete(string locDrugCode, string locDrugGuideline, int locTestMethod, string locPotency)
        {
            // Indexed by locTestMethod, so only 0, 1 and 2 are valid. 0 gives "D", 1 gives "M" and
            // 2 gives "E".
            string[] qual = { "D", "M", "E" };
            string teststring = string.Empty;

            string locShortPotency;
            // Only method 0 carries a potency suffix. For the other methods the potency argument
            // is ignored.
            if (locTestMethod == 0)
            {
                locShortPotency = Misc.MakeShortPotency(ref locPotency);
            }
            else
            {
                locShortPotency = "";
            }

            string locAbbrev;
            // The guideline is upper-cased before matching, so case in the input does not matter.
            // The first three cases compare against the BacLinkGuidelineCodes values instead of
            // literals.
            switch (UCase(locDrugGuideline) ?? "")
            {
                case var clsi when clsi == (BacLinkGuidelineCodes.CLSI ?? ""):
                // NCCLS shares the abbreviation "N" with the CLSI code.
                case "NCCLS":
                    {
                        locAbbrev = "N";
                        break;
                    }
                case var eucast when eucast == (BacLinkGuidelineCodes.EUCAST ?? ""):
                    {
                        locAbbrev = "E";
                        break;
                    }
                case var casfm when casfm == (BacLinkGuidelineCodes.CA_SFM ?? ""):
                    {
                        locAbbrev = "F";
                        break;
                    }
                case "SRGA":
                    {
                        locAbbrev = "S";
                        break;
                    }
                case "DIN":
                    {
                        locAbbrev = "D";
                        break;
                    }
                case "CRG":
                    {
                        locAbbrev = "C";
                        break;
                    }
                case "NEOSENSITAB-DK":
                    {
                        locAbbrev = "T";
                        break;
                    }
                case "BSAC":
                    {
                        locAbbrev = "B";
                        break;
                    }
                case "MENSURA":
                    {
                        locAbbrev = "M";
                        break;
                    }
                case "AFA":
                    {
                        locAbbrev = "A";
                        break;
                    }
                case "OTHER":
                    {
                        locAbbrev = "O";
                        break;
                    }
                // Any guideline that is not recognised, including an empty one, is treated the
                // same as the CLSI code and gets "N".
                default:
                    {
                        locAbbrev = "N";
                        break;
                    }
            }

            teststring = locDrugCode + "_" + locAbbrev + qual[locTestMethod] + locShortPotency;
            string MakeDrugCodeComplete = ValidateDBaseFieldName(teststring);
            return MakeDrugCodeComplete;
        }

        /// <summary>
        /// Fills slot TheNumber of the caller's array. The import half stores the local column
        /// names, the display and export flags and, for DATE fields, the parsed date format. The
        /// export half stores the output name, length, type and description, plus the code list and
        /// dictionary settings.
        /// </summary>
        public static void DefineBacLinkField(int TheNumber, ref Type_ImportExportFields[] TheFieldDefinitions, string TheLocalFieldName, string TheDescription, string TheNewFieldName,
        string TheFieldType, int TheFieldLength, string TheDateFormat, ref DictionaryInfo TheCodeListInfo, ref DictionaryInfo TheDictionaryInfo, bool showOnForm, bool availableToUser,
        string FieldNameTwo = "", string FieldNameThree = "")
        {
            ref var withBlock = ref TheFieldDefinitions[TheNumber];
            // Define the elements of the type, but

            // only if the TheFieldType is not TextFile.
            // Actually, we still need to initialize the data field.

            // This page is the import section, note we are reading
            // this data.

            ref var withBlock1 = ref withBlock.ImportField;
            withBlock1.LocalFieldName = TheLocalFieldName;
            withBlock1.LocalFieldTwoName = FieldNameTwo;
            withBlock1.LocalFieldThreeName = FieldNameThree;
            withBlock1.CalnevioDescription = TheDescription;
            withBlock1.IncludeInDisplay = showOnForm;
            withBlock1.IncludeInExport = availableToUser;
            // Here we assume that we need the field format so we can
            // maybe want to read the date with the format defined.

            if (TheFieldType == "DATE")
            {
                bool tempBool = false;
                ImportRoutines.DefineDateFormat(TheDateFormat, ref withBlock1.DateField, tempBool);
            }
            // This part, which is simple, is the export part
            // of the type definition.

            ref var withBlock2 = ref withBlock.ExportField;
            withBlock2.dbName = TheNewFieldName;
            withBlock2.dbLength = TheFieldLength;
            withBlock2.dbType = TheFieldType;
            // As in DefineDataField, an empty description falls back to the output field name.
            if (!string.IsNullOrEmpty(TheDescription))
            {
                withBlock2.Description = TheDescription;
            }
            else
            {
                withBlock2.Description = TheNewFieldName;
            }

            // The given code-list settings are stored, and then the field number and output name
            // of this field are written onto the stored entry, whatever those members held in the
            // argument.
            withBlock2.CodeList = TheCodeListInfo;
            withBlock2.CodeList.DictFieldNumber = TheNumber;
            withBlock2.CodeList.DictFieldName = TheNewFieldName;

            // The dictionary settings are stored and stamped with the field number and name in the
            // same way as the code list.
            withBlock2.CodeDictionary = TheDictionaryInfo;
            withBlock2.CodeDictionary.DictFieldNumber = TheNumber;
            withBlock2.CodeDictionary.DictFieldName = TheNewFieldName;

        }

        /// <summary>
        /// The fields are filled one-based: slot 0 is never written, and the first field goes to
        /// index 1. Every path returns true. Example: a new list where the module has 5 rows and
        /// one row has an empty name starts as a 6-slot array, fills slots 1 to 4, and is trimmed
        /// to 5 slots at the end.
        /// </summary>
        public static bool ReadModuleFields(DataTable dataFieldList, ref string TheModule, ref DataField[] TheModuleFields, bool appendFields = false)
        {
            // Read all fields simple database for the specified module
            // and put them into FileFields and the MemoFileFields
            // arrays

            // TheModule: Name of module to search for in field information file
            // DataFileHeader: one of DataField structures (DBasePath, DBaseName, DBaseFields(), NumberFields)
            // FieldList:  the headers (dbName) in the import file
            // appendFields: False: this is a new list False >> module fields are appended

            // Reading the Fields from the Field information file. To add new
            // modules, just add the name of the module, the fields and the
            // code lists as seen below in the file. Each Row will have
            // details about a field, and modules can have any number of fields.

            var fileFieldCount = 0;
            // The view is disposed by the using block below. The filter value is escaped so that a
            // quote in the module name cannot break the filter expression.
            var dataFieldsView = new DataView(dataFieldList);
            // apply a 'filter by module', as we only need the subset for this module
            dataFieldsView.RowFilter = string.Format("[{0}] = '{1}'", CodeLookup.DataFieldColumns.Module_.ColumnName, TheModule.EscapeRowFilterTerm());

            using (dataFieldsView)
            {
                if (appendFields)
                {
                    // In append mode, the last used index is one less than the array length,
                    // because slot 0 is unused. The array grows by one slot per filtered row.
                    // Example: a 4-slot array holding fields 1 to 3, with 2 new rows, is resized
                    // to 3 + 2 + 1 = 6 slots.
                    fileFieldCount = TheModuleFields.Count() - 1;
                    Array.Resize(ref TheModuleFields, fileFieldCount + dataFieldsView.Count + 1);
                }
                else
                {
                    // Redimension DataFileHeader if we have a new configuration
                    TheModuleFields = new DataField[dataFieldsView.Count + 1];
                }

                foreach (DataRowView datarow in dataFieldsView)
                {
                    // SCHEMA - Items without Column Names are meaningless, and should NOT have entries in DataField.csv
                    //          Items WITH Column Names do support dynamic use/grouping (as columns can be removed or re-ordered yielding empty-string results [vs. exceptions with POSITION approach])

                    var dataRowModule = DatabaseHelper.NullSafeString(datarow[CodeLookup.DataFieldColumns.Module_.ColumnName]);

                    // Names are cleaned the same way as drug codes, so a long name in the table
                    // triggers the shortening warning box while the fields load.
                    var dataRowFieldName = ValidateDBaseFieldName(DatabaseHelper.NullSafeString(datarow[CodeLookup.DataFieldColumns.FieldName.ColumnName]).ToUpperInvariant());                        //No Column Name, meaningless, empty-string
                    var dataRowFieldDescription = DatabaseHelper.NullSafeString(datarow[CodeLookup.DataFieldColumns.FieldDescription.ColumnName]);          //No Column Name, meaningless, empty-string

                    var dataRowFieldType = DatabaseHelper.NullSafeString(datarow[CodeLookup.DataFieldColumns.FieldType.ColumnName]).ToUpperInvariant();

                    int dataRowFieldLength;
                    // DATE fields are always stored with length 8, whatever the length column
                    // says.
                    if (dataRowFieldType == "DATE")
                    {
                        dataRowFieldLength = 8;
                    }
                    else
                    {
                        var fieldLength = DatabaseHelper.NullSafeString(datarow[CodeLookup.DataFieldColumns.FieldLength.ColumnName]).Trim();

                        // A blank or non-numeric length falls back to 10. A parsed value of zero
                        // or less is also replaced by 10 further down.
                        if (!int.TryParse(fieldLength, out dataRowFieldLength))
                        {
                            // best guess
                            dataRowFieldLength = 10;
                        }
                    }

                    var dataRowCodeFile = DatabaseHelper.NullSafeString(datarow[CodeLookup.DataFieldColumns.CodeFile.ColumnName]).ToUpperInvariant();
                    var dataRowFieldCode = DatabaseHelper.NullSafeString(datarow[CodeLookup.DataFieldColumns.CodeField.ColumnName]).ToUpperInvariant();                                          //No Column Name, meaningless, empty-string
                    var dataRowFieldDescrip = DatabaseHelper.NullSafeString(datarow[CodeLookup.DataFieldColumns.DescriptionField.ColumnName]).ToUpperInvariant();

                    //Additional characters, if any, will be removed in ValidateDBaseFieldName()
                    //Normally field names will not have additional characters. But some fields - such as D3HAistring -- have useful (bit of info for analysis) additional characteres
                    if (!string.IsNullOrEmpty(dataRowFieldName))
                    {

                        fileFieldCount++;
                        ref var fileDataField = ref TheModuleFields[fileFieldCount];

                        fileDataField.dbName = dataRowFieldName;
                        fileDataField.Description = dataRowFieldDescription;

                        // Only DATE is kept as a type. Every other value, including an empty one,
                        // is stored as TEXT.
                        switch (dataRowFieldType ?? "")
                        {
                            case "DATE":
                                {
                                    fileDataField.dbType = dataRowFieldType;
                                    break;
                                }

                            default:
                                {
                                    fileDataField.dbType = "TEXT";
                                    break;
                                }
                        }

                        if (dataRowFieldLength > 0)
                        {
                            fileDataField.dbLength = dataRowFieldLength;
                        }
                        else
                        {
                            // best guess
                            fileDataField.dbLength = 10;
                        }

                        ref var CodeList = ref fileDataField.CodeList;

                        // The code list records this field's position in the array and its cleaned
                        // name, so that lookups can be matched back to the field.
                        CodeList.DictFieldNumber = fileFieldCount;
                        CodeList.DictFieldName = dataRowFieldName;

                        // Code-list settings are filled only when the row names a code file.
                        // Otherwise the list keeps only the number and name set above.
                        if (!string.IsNullOrEmpty(dataRowCodeFile))
                        {
                            // DICT part -- Is the file type empty or is it a recognized type?
                            CodeList.DictListType = "FILE";

                            // The file name decides the dictionary format: SQLite or tab-delimited
                            // text if the checks match, and dBASE for anything else.
                            if (dataRowCodeFile.IsSQLite())
                            {
                                CodeList.DictFileFormat = DictionaryFileFormats.SQLite;
                            }
                            else if (dataRowCodeFile.IsText())
                            {
                                CodeList.DictFileFormat = DictionaryFileFormats.Text_Tab;
                                CodeList.DictFieldDelimiter = "\t".First();
                            }
                            else
                            {
                                CodeList.DictFileFormat = DictionaryFileFormats.DBASE;
                            }

                            // Code files are always looked up in the application's code folder,
                            // not in a folder given by the row.
                            CodeList.DictFilePath = Globals.ApplicationCodePath;

                            CodeList.DictFileName = dataRowCodeFile;
                            CodeList.DictFieldNameDescription = dataRowFieldDescrip;
                            CodeList.DictFieldNameCalnevioCode = dataRowFieldCode;
                        }

                    }
                }
            }

            // Trims the array to the last filled index. In append mode this also removes the slots
            // reserved for skipped rows.
            Array.Resize(ref TheModuleFields, fileFieldCount + 1);

            return true;

        }

        public static string FindFilePath(ref string TheSearchPath, ref string TheCodeFile)
        {
            // Will look for code file in application directory as well as
            // a specified directory, probably found in the test.ini file.

            bool GiveMessage = false;
            var ValidFileName = true;
            // The default is where we found the code file.

            string FindFilePath;

            // Returns the search folder when the code file is found there, and otherwise falls
            // back to the application folder without checking that the file exists there.
            if (FileExists(TheSearchPath, TheCodeFile, ref GiveMessage, ref ValidFileName))
            {
                FindFilePath = TheSearchPath;
            }
            else
            {
                FindFilePath = Globals.ApplicationPath;
            }

            return FindFilePath;
        }

        /// <summary>
        /// Lower-cases only the ASCII capitals A to Z and leaves every other character unchanged.
        /// The character loop is skipped when LCase already returns the word unchanged. Example:
        /// "ÉCOLI" becomes "Écoli".
        /// </summary>
        public static string SmartLowerCase(string Word)
        {
            int k = 0;
            int Length = 0;
            string TestLetter = "";

            string SmartLowerCase;

            if ((LCase(Word) ?? "") != (Word ?? ""))
            {
                Length = Len(Word);

                var loopTo = Length;
                // Mid and MidStmtStr are one-based, so k runs from 1 to the length, and each
                // capital is replaced in place.
                for (k = 1; k <= loopTo; k++)
                {
                    TestLetter = Mid(Word, k, 1);
                    if (s_uppercaseAtoZRegex.IsMatch(TestLetter ?? ""))
                    {
                        var ReplaceLetter = LCase(TestLetter);
                        StringType.MidStmtStr(ref Word, k, 1, ReplaceLetter);
                    }
                }
            }

            SmartLowerCase = Word;
            return SmartLowerCase;
        }
        /// <summary>
        /// Mirrors SmartLowerCase. Only a to z are upper-cased, so "éColi" becomes "éCOLI".
        /// </summary>
        public static string SmartUpperCase(string Word)
        {
            int k = 0;
            int Length = 0;
            string TestLetter = "";

            string SmartUpperCase;

            if ((UCase(Word) ?? "") != (Word ?? ""))
            {
                Length = Len(Word);

                var loopTo = Length;
                for (k = 1; k <= loopTo; k++)
                {
                    TestLetter = Mid(Word, k, 1);
                    if (s_lowercaseAtoZRegex.IsMatch(TestLetter ?? ""))
                    {
                        var ReplaceLetter = UCase(TestLetter);
                        StringType.MidStmtStr(ref Word, k, 1, ReplaceLetter);
                    }
                }
            }

            SmartUpperCase = Word;
            return SmartUpperCase;
        }

        /// <summary>
        /// Both parts must be non-empty. Otherwise ValidFileName is set to false and the method
        /// returns false. The folder is checked for invalid path characters and the name for
        /// invalid file-name characters. The first invalid character found sets ValidFileName to
        /// false, shows a message if GiveMessage is set, and returns false. Only when both checks
        /// pass is the disk checked.
        /// </summary>
        public static bool FileExists(string FilePath, string FileName, ref bool ValidFileName, ref bool GiveMessage)
        {
            // See if the specified file exists.

            if (!string.IsNullOrEmpty(FilePath) && !string.IsNullOrEmpty(FileName))
            {
                foreach (char c in Path.GetInvalidPathChars())
                {
                    if (FilePath.Contains(c.ToString()))
                    {
                        ValidFileName = false;

                        if (GiveMessage)
                        {
                            MessageBox.Show(GenerateInvalidFileMessage(FilePath + FileName));
                        }

                        return false;

                    }
                }
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    if (FileName.Contains(c.ToString()))
                    {
                        ValidFileName = false;

                        if (GiveMessage)
                        {
                            MessageBox.Show(GenerateInvalidFileMessage(FilePath + FileName));
                        }

                        return false;

                    }
                }
                // The two parts are joined without a separator, so FilePath must end with one. For
                // example, "C:\data\" and "lab.txt" are checked as "C:\data\lab.txt".
                var FullPath = FilePath + FileName;
                ValidFileName = true;
                return File.Exists(FullPath);
            }
            else
            {
                ValidFileName = false;
                return false;
            }

        }

        /// <summary>
        /// Puts the offending name in quotes above the localised message that says the name is not
        /// valid.
        /// </summary>
        private static string GenerateInvalidFileMessage(string fileName)
        {
            return $"'{fileName}'\r\n\r\n{TorroTec.TorroTec_Resources.Resources.ThisIsNotAValidFileName}";
        }

        /// <summary>
        /// Splits at the last directory separator or colon. The folder keeps that character and the
        /// file name takes the rest. Example: "C:\data\lab.txt" gives FilePath "C:\data\" and
        /// FileName "lab.txt". A bare name with neither character takes DefaultPath as its folder.
        /// Outputs not reached by a branch keep their incoming values.
        /// </summary>
        public static void ExtractFileNamePath(ref string FileNameAndPath, ref string FilePath, ref string FileName, ref string DefaultPath)
        {
            // Extract and return path and file name from FileNameAndPath
            bool Found = false;
            try
            {
                if ((InStr(FileNameAndPath, Path.DirectorySeparatorChar.ToString(), CompareMethod.Binary) == 0 && InStr(FileNameAndPath, ":", CompareMethod.Binary) == 0))
                {
                    FileName = FileNameAndPath;
                    FilePath = DefaultPath;
                }
                else
                {
                    var loopTo = Len(FileNameAndPath);
                    // The scan runs backwards from the last character, so the split happens at the
                    // last separator and any earlier folders stay in FilePath.
                    for (var i = loopTo; i >= 1; i -= 1)
                    {
                        switch (Mid(FileNameAndPath, i, 1) ?? "")
                        {
                            case ":":
                            case var @case when @case == Path.DirectorySeparatorChar.ToString():
                                {
                                    FileName = Mid(FileNameAndPath, i + 1);
                                    FilePath = Left(FileNameAndPath, i);
                                    // A split at a colon with no separator after it, such as
                                    // "C:lab.txt", gives FilePath "C:". It is extended to "C:.\"
                                    // so that a file name can be appended directly.
                                    if (Right(FilePath, 1) != Path.DirectorySeparatorChar.ToString())
                                    {
                                        FilePath = FilePath + "." + Path.DirectorySeparatorChar;
                                    }
                                    Found = true;
                                    break;
                                }
                        }

                        if (Found)
                            break;
                    }
                }
            }
            catch
            {
                var LocalReshow = false;
                // Errors are passed to the shared handler with this routine's and module's names,
                // and are not rethrown. The outputs keep whatever values they had.
                MainModule.SystemErrorHandler(Information.Err().Number, Information.Err().Description, "ExtractFileNamePath", ModuleName, false, ref LocalReshow);
            }


        }

        /// <summary>
        /// Converts the DBase date value to a string
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static object ConvertDateToString(object v, string dateFormatString)
        {
            // Null and DBNull are returned unchanged, so callers can still tell that a value is
            // missing.
            if (v == null ||
                v == DBNull.Value)
            {
                return v;
            }
            else if (v.GetType() == typeof(DateTime))
            {
                // Only actual DateTime values are formatted with dateFormatString. Dates already
                // held as strings or other types go through the ToString branch and are not
                // reformatted.
                return DatabaseHelper.NullSafeDate(v).ToString(dateFormatString);
            }
            else
            {
                return v.ToString();
            }
        }
    }
}
