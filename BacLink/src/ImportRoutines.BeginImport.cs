/*
 * Checks an import request and then runs the conversion. It also holds helpers that translate
 * specimen codes, find a character outside quoted text, and filter a code list as the user types.
 * BeginImport has the shape of a BackgroundWorker DoWork handler: it reads AnalysisLaunchOptions
 * from e.Argument, resolves the input and output folders and names, cancels through e.Cancel on a
 * bad request, sets a date window for some input formats, then times ImportMain and stores its
 * return in e.Result. SearchValueList relies on the caller keeping PreviousSearchText between
 * keystrokes, so the list is only reloaded through UpdateValueList when the new text stops
 * narrowing the last search. MakeDoubleByteString turns bytes into text by writing them to a
 * temporary file in the application folder and reading that file back.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using BacLink;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using TorroTec;
using TorroTec_Resources = TorroTec.TorroTec_Resources;
using static BacLink.CodeLookup;
using static BacLink.Globals;
using static BacLink.MainModule;
using static TorroTec.CrossReferenceFiles;
using static TorroTec.ExpectedResultsRoutines;
using static TorroTec.templates;
using static TorroTec.testTableRoutines;
using static BacLink.Microbiology_Zambia_LIS_Conversion_Routines;
using TextBox = System.Windows.Forms.TextBox;
using ListBox = System.Windows.Forms.ListBox;
using DataTable = System.Data.DataTable;

namespace BacLink
{
    /// <summary>
    /// Stateless helpers: the only shared state they touch lives in Globals and the list boxes
    /// passed in.
    /// </summary>
    internal static partial class ImportRoutines
    {
        /// <summary>
        /// Passed to MainModule.SystemErrorHandler so reported errors name this module.
        /// </summary>
        private const string ModuleName = "ImportRoutines";

        /// <summary>
        /// With TheLanguage "ENGLISH", finds the entry whose SpecimenCode equals TheSpecimenCode
        /// and returns its SpecimenCodeEnglish. Any other language, null included, goes the
        /// opposite way, matching SpecimenCodeEnglish and returning SpecimenCode. The first
        /// matching entry wins, and the comparison is exact and case-sensitive.
        /// </summary>
        public static string GetSpecimenCodeLanguage(string TheLanguage, string TheSpecimenCode)
        {
            string GetSpecimenCodeLanguage = default;
            int I;
            var ProposedCode = string.Empty;

            {
                var withBlock = Globals.CalnevioSpecimens;
                int loopTo = Information.UBound(withBlock, 1);
                // Starts at index 1, so element 0 of CalnevioSpecimens is never examined.
                for (I = 1; I <= loopTo; I++)
                {
                    ref var withBlock1 = ref withBlock[I];
                    bool LanguageMatch = false;
                    switch (TheLanguage ?? "")
                    {
                        case "ENGLISH":
                            {
                                if ((TheSpecimenCode ?? "") == (withBlock1.SpecimenCode ?? ""))
                                {
                                    ProposedCode = withBlock1.SpecimenCodeEnglish;
                                    LanguageMatch = true;
                                }

                                break;
                            }

                        default:
                            {
                                if ((TheSpecimenCode ?? "") == (withBlock1.SpecimenCodeEnglish ?? ""))
                                {
                                    ProposedCode = withBlock1.SpecimenCode;
                                    LanguageMatch = true;
                                }

                                break;
                            }
                    }

                    // Stop at the first match so a later entry with the same code cannot override
                    // it.
                    if (LanguageMatch)
                    {
                        break;
                    }
                }
            }

            // If no entry matched, or the matched entry has an empty translation, the code passed
            // in is returned unchanged.
            if (!string.IsNullOrEmpty(ProposedCode))
            {
                GetSpecimenCodeLanguage = ProposedCode;
            }
            else
            {
                GetSpecimenCodeLanguage = TheSpecimenCode;
            }

            return GetSpecimenCodeLanguage;
        }

        /// <summary>
        /// Builds a string from bytes by writing them to ~TwoByteText.txt in
        /// Globals.ApplicationPath and reading the file back with LineInput, so the runtime's text
        /// reading decides how the bytes become characters. The result is only the first line of
        /// that file, and the temporary file is deleted afterwards. On any exception the result is
        /// null, because the result variable is only assigned after the round trip completes.
        /// </summary>
        private static string MakeDoubleByteString(string @theMode, string theWord, int[] theByteIntegers, int[] theByteIntegerArray)
        {
            string MakeDoubleByteString = default;
            int J;
            var TempWord = string.Empty;
            var fileBytesNamePath = string.Empty;
            int fnum1 = -1;
            byte b1 = 0;
            try
            {
                switch (@theMode ?? "")
                {
                    case "CONCATENATEBYTES":
                        {
                            TempWord = "";
                            {
                                var withBlock = theByteIntegerArray;
                                int loopTo = Information.UBound(withBlock, 1);
                                for (J = 1; J <= loopTo; J++)
                                {
                                }
                            }

                            break;
                        }

                    case "PARSEWORD":
                    case "PRINTBYTES":
                        {
                            fileBytesNamePath = "~TwoByteText.txt";
                            fnum1 = FileSystem.FreeFile();
                            bool fileExistsBaclink = false;
                            bool isReadOnlyMedia = false;
                            // The leftover file is dealt with before opening, because Binary mode
                            // writes over an existing file without truncating it, and old bytes
                            // past the new ones would otherwise be read back.
                            if (modDatabaseRoutines.FileExists(Globals.ApplicationPath, fileBytesNamePath, ref fileExistsBaclink, ref isReadOnlyMedia))
                            {
                                FileHelper.ReplaceFile(Globals.ApplicationPath, fileBytesNamePath, false);
                            }

                            FileSystem.FileOpen(fnum1, Globals.ApplicationPath + fileBytesNamePath, OpenMode.Binary, OpenAccess.Default, OpenShare.Default, -1);
                            switch (@theMode ?? "")
                            {
                                case "PARSEWORD":
                                    {
                                        var withBlock = theWord;
                                        int loopTo1 = Strings.Len(withBlock);
                                        for (J = 1; J <= loopTo1; J++)
                                        {
                                            b1 = Conversions.ToByte(Strings.Asc(Strings.Mid(withBlock, J, 1)));
                                            FileSystem.FilePut(fnum1, b1, -1L);
                                        }

                                        break;
                                    }

                                case "PRINTBYTES":
                                    {
                                        var withBlock1 = theByteIntegers;
                                        int loopTo2 = Information.UBound(withBlock1, 1);
                                        // Starts at index 1, so theByteIntegers[0] is never
                                        // written.
                                        for (J = 1; J <= loopTo2; J++)
                                        {
                                            // Conversions.ToByte throws for values outside 0–255,
                                            // which sends control to the catch block and yields a
                                            // null result.
                                            b1 = Conversions.ToByte(theByteIntegers[J]);
                                            FileSystem.FilePut(fnum1, b1, -1L);
                                        }

                                        break;
                                    }
                            }

                            // The file must be closed and reopened in Input mode because LineInput
                            // cannot read from a file opened in Binary mode.
                            FileSystem.FileClose(fnum1);
                            fnum1 = FileSystem.FreeFile();
                            FileSystem.FileOpen(fnum1, Globals.ApplicationPath + fileBytesNamePath, OpenMode.Input, OpenAccess.Default, OpenShare.Default, -1);
                            TempWord = FileSystem.LineInput(fnum1);
                            FileSystem.FileClose(fnum1);
                            bool FileExists1 = false;
                            if (modDatabaseRoutines.FileExists(Globals.ApplicationPath, fileBytesNamePath, ref fileExistsBaclink, ref FileExists1))
                            {
                                FileSystem.Kill(Globals.ApplicationPath + fileBytesNamePath);
                            }

                            break;
                        }
                }

                MakeDoubleByteString = TempWord;
                return MakeDoubleByteString;
            }
            catch (Exception ex)
            {
                bool argContinueAfterError = false;
                // The error handler's continue flag is copied into Globals.UserCancelConversion
                // after the report.
                MainModule.SystemErrorHandler(ex, "MakeDoubleByteString", ModuleName, false, ref argContinueAfterError);
                Globals.UserCancelConversion = argContinueAfterError;
                // The file number is -1 until FreeFile runs, so this only closes a file number
                // that was actually allocated.
                if (fnum1 > 0)
                {
                    FileSystem.FileClose(fnum1);
                }

                return MakeDoubleByteString;
            }
        }

        /// <summary>
        /// Returns the 1-based position of theCharacter at or after theStartPosition that is not
        /// inside a pair of double quotes, or 0 if there is none. Tracing `"a:b":c` with ":" from
        /// position 1: the colon is at 3 and the quote at 1. The closing quote is at 5, the next
        /// colon after it is at 6, and no further quote follows, so the result is 6.
        /// </summary>
        private static int SmartInstr(int @theStartPosition, string theWord, string theCharacter)
        {
            int SmartInstr = default;

            // find any quoted text in the string, and keep this character from within the quotes
            var sQuote = "\"";
            int iColonPos = Strings.InStr(@theStartPosition, theWord, theCharacter, Microsoft.VisualBasic.CompareMethod.Binary);
            int iQuotePos = Strings.InStr(@theStartPosition, theWord, sQuote, Microsoft.VisualBasic.CompareMethod.Binary);
            // If there is no quote, or no target character, the first plain InStr result is
            // already the answer.
            if (iQuotePos > 0 && iColonPos > 0)
            {
                if (iQuotePos < iColonPos)
                {
                    while (iQuotePos < iColonPos)
                    {
                        int iNextQuotePos = Strings.InStr(iQuotePos + 1, theWord, sQuote, Microsoft.VisualBasic.CompareMethod.Binary);
                        if (iNextQuotePos > 0)
                        {
                            iColonPos = Strings.InStr(iNextQuotePos, theWord, theCharacter, Microsoft.VisualBasic.CompareMethod.Binary);
                            iQuotePos = Strings.InStr(iNextQuotePos + 1, theWord, sQuote, Microsoft.VisualBasic.CompareMethod.Binary);
                            // The colon is outside quotes when no quote follows it, or when the
                            // next quote comes after it. The same break also ends the loop when no
                            // colon is left (iColonPos 0), returning 0.
                            if (iQuotePos == 0 || iQuotePos >= iColonPos)
                            {
                                break;
                            }
                        }
                        else
                        {
                            // error routine will complain
                            iColonPos = 0;
                            break;
                        }
                    }
                }
            }

            SmartInstr = iColonPos;
            return SmartInstr;
        }

        /// <summary>
        /// Filters TheSearchListBox, whose items are "code&lt;tab&gt;description" strings. The
        /// first typed word must start the description, or the code when there is no description.
        /// Any further text must appear in the description right after a space. For example, "STAPH
        /// AUR" matches a description that starts with STAPH and contains " AUR". If nothing
        /// matches, the typed text is shortened one character at a time until something does.
        /// </summary>
        public static void SearchValueList(string @TheFieldName, int @TheFieldNumber, ref string PreviousSearchText, TextBox @TheSearchTextBox, ListBox @TheSearchListBox, string[] @TheCodeListCodes, string[] @TheCodeListDescriptions)
        {
            int I;
            var sSearchText = string.Empty;
            var sEndSearchText = string.Empty;
            int lIndex;
            int iMatches = 0;
            var sListCode = string.Empty;
            var sListDesc = string.Empty;
            var foundMatchDescription = string.Empty;
            var sTypedText = string.Empty;
            var foundMatchCode = string.Empty;
            bool foundExactMatch = false;
            int iSpacePos;
            var dbType = string.Empty;
            var arrSearchForMatches = Array.Empty<string>();
            if (string.IsNullOrEmpty(PreviousSearchText))
            {
                PreviousSearchText = string.Empty;
            }

            try
            {
                // Reload the full list when the text got shorter, no longer begins with the
                // previous search (compared upper-cased), or the list is empty. Otherwise the
                // existing, already-filtered items are narrowed further, which is valid only
                // because each keystroke extended the last search.
                if (Strings.Len(@TheSearchTextBox.Text) < Strings.Len(PreviousSearchText) || (Strings.Left(Strings.UCase(@TheSearchTextBox.Text), Strings.Len(PreviousSearchText)) ?? "") != (PreviousSearchText ?? "") || @TheSearchListBox.Items.Count == 0)
                {
                    // The two antibiotic field names are passed to UpdateValueList as the type
                    // directly. Other fields take dbType from Globals.BacLinkFields at
                    // TheFieldNumber, so that index must be valid for them.
                    if ((@TheFieldName ?? "") == "ANTIBIOTIC" || (@TheFieldName ?? "") == "ANTIBIOTIC RESULT")
                    {
                        dbType = @TheFieldName;
                    }
                    else
                    {
                        dbType = Globals.BacLinkFields[@TheFieldNumber].ExportField.dbType;
                    }

                    UpdateValueList(0, @TheFieldName, dbType, string.Empty, ref @TheSearchListBox, 1, string.Empty, false, @TheCodeListCodes, @TheCodeListDescriptions);
                }

                sTypedText = Strings.Trim(Strings.UCase(@TheSearchTextBox.Text));
                // Stored trimmed and upper-cased, which is the form the comparison above expects
                // on the next call.
                PreviousSearchText = sTypedText;
                if (!string.IsNullOrEmpty(sTypedText))
                {
                    // Index 0 is left empty and matches start at 1. This lets the duplicate check
                    // below compare item 1 against an empty predecessor, and 2000 matches plus
                    // slot 0 fit in 2001 slots.
                    arrSearchForMatches = new string[2001];
                    // Only the first space splits the text, so everything after it, inner spaces
                    // included, is searched as one phrase.
                    iSpacePos = Strings.InStr(sTypedText, " ", Microsoft.VisualBasic.CompareMethod.Binary);
                    if (iSpacePos != 0)
                    {
                        sSearchText = Strings.Trim(Strings.Left(sTypedText, iSpacePos - 1));
                        sEndSearchText = Strings.Trim(Strings.Mid(sTypedText, iSpacePos + 1));
                    }
                    else
                    {
                        sSearchText = sTypedText;
                        sEndSearchText = string.Empty;
                    }

                    while (true)
                    {
                        {
                            var withBlock = @TheSearchListBox;
                            int loopTo = withBlock.Items.Count - 1;
                            for (I = 0; I <= loopTo; I++)
                            {
                                lIndex = Strings.InStr(DatabaseHelper.NullSafeString(withBlock.Items[I]), "\t", Microsoft.VisualBasic.CompareMethod.Binary);
                                if (lIndex > 0)
                                {
                                    sListCode = Strings.LCase(Strings.Trim(Strings.Left(DatabaseHelper.NullSafeString(withBlock.Items[I]), Strings.InStr(DatabaseHelper.NullSafeString(withBlock.Items[I]), "\t", Microsoft.VisualBasic.CompareMethod.Binary) - 1)));
                                    sListDesc = Strings.Trim(Strings.Mid(DatabaseHelper.NullSafeString(withBlock.Items[I]), lIndex + 1));
                                }
                                else
                                {
                                    sListCode = DatabaseHelper.NullSafeString(withBlock.Items[I]);
                                    sListDesc = string.Empty;
                                }

                                if (!foundExactMatch)
                                {
                                    // Codes are compared lower-cased on both sides, so an exact
                                    // code match ignores case. It is recorded only once, from the
                                    // first item that matches.
                                    if ((sListCode ?? "") == (Strings.LCase(sTypedText) ?? ""))
                                    {
                                        foundExactMatch = true;
                                        foundMatchDescription = sListDesc;
                                        foundMatchCode = sListCode;
                                    }
                                }

                                // Items with no description are searched by their code instead.
                                if (string.IsNullOrEmpty(sListDesc))
                                {
                                    sListDesc = sListCode;
                                }

                                if (Strings.InStr(Strings.UCase(sListDesc), sSearchText, Microsoft.VisualBasic.CompareMethod.Binary) == 1)
                                {
                                    if (sEndSearchText + "" == "" || Strings.InStr(Strings.UCase(sListDesc), " " + sEndSearchText, Microsoft.VisualBasic.CompareMethod.Binary) != 0)
                                    {
                                        iMatches += 1;
                                        arrSearchForMatches[iMatches] = DatabaseHelper.NullSafeString(withBlock.Items[I]);
                                        if (iMatches >= 2000)
                                        {
                                            // This break leaves only the for loop; iMatches being
                                            // at least 1 then ends the while loop at the next
                                            // check.
                                            break;
                                        }
                                        // must give up - would take too long
                                    }
                                }
                            }
                        }

                        // && binds tighter than ||, so the loop stops when anything matched or
                        // when both search parts have been shortened to nothing.
                        if (iMatches >= 1 || DatabaseHelper.NullSafeString(sSearchText) == "" && DatabaseHelper.NullSafeString(sEndSearchText) == "")
                        {
                            break;
                        }

                        // Trailing characters come off the second part first. Only when it is
                        // empty does the first word start shrinking. For example, "STAPH AURX"
                        // with no match retries as "STAPH AUR".
                        if (!string.IsNullOrEmpty(sEndSearchText))
                        {
                            sEndSearchText = Strings.Left(sEndSearchText, Strings.Len(sEndSearchText) - 1);
                        }
                        else
                        {
                            sSearchText = Strings.Left(DatabaseHelper.NullSafeString(sSearchText), Strings.Len(DatabaseHelper.NullSafeString(sSearchText)) - 1);
                        }
                    }

                    if (iMatches >= 1)
                    {
                        @TheSearchListBox.Items.Clear();
                        // The antibiotic list always gets a "(User-defined antibiotic)" entry with
                        // an empty code at the top, and the exact code is upper-cased for display.
                        if ((@TheFieldName ?? "") == "ANTIBIOTIC")
                        {
                            @TheSearchListBox.Items.Add("\t" + "(User-defined antibiotic)");
                            foundMatchCode = Strings.UCase(foundMatchCode);
                        }

                        // An exact code match is inserted ahead of the filtered matches unless it
                        // is already the first of them. In the tab case the code part of that
                        // first match is compared; otherwise the whole item is.
                        if (Strings.InStr(arrSearchForMatches[1], "\t", Microsoft.VisualBasic.CompareMethod.Binary) > 0)
                        {
                            if (foundExactMatch)
                            {
                                if ((Strings.UCase(foundMatchCode) ?? "") != (Strings.UCase(Strings.Left(arrSearchForMatches[1], Strings.InStr(arrSearchForMatches[1], "\t", Microsoft.VisualBasic.CompareMethod.Binary) - 1)) ?? ""))
                                {
                                    @TheSearchListBox.Items.Add(foundMatchCode + "\t" + foundMatchDescription);
                                }
                            }
                        }
                        else if (foundExactMatch)
                        {
                            if ((Strings.UCase(foundMatchCode) ?? "") != (Strings.UCase(arrSearchForMatches[1]) ?? ""))
                            {
                                @TheSearchListBox.Items.Add(foundMatchCode + "\t" + foundMatchDescription);
                            }
                        }

                        {
                            var withBlock1 = iMatches;
                            // Adjacent identical matches are added only once, which removes
                            // duplicates that sit next to each other in the list.
                            for (I = 1; I <= withBlock1; I++)
                            {
                                if ((arrSearchForMatches[I] ?? "") != (arrSearchForMatches[I - 1] ?? ""))
                                {
                                    @TheSearchListBox.Items.Add(arrSearchForMatches[I]);
                                }
                            }
                        }

                        // A single remaining entry is selected automatically.
                        if (@TheSearchListBox.Items.Count == 1)
                        {
                            @TheSearchListBox.SelectedIndex = 0;
                        }
                    }
                }

                Array.Clear(arrSearchForMatches, 0, arrSearchForMatches.Length);
            }
            catch (Exception ex)
            {
                bool argContinueAfterError = false;
                MainModule.SystemErrorHandler(ex, "SearchValueList", ModuleName, false, ref argContinueAfterError);
            }
        }

        /// <summary>
        /// Validates one import run and then calls ImportMain. Every rejection shows a message and
        /// sets e.Cancel before returning, so nothing later runs.
        /// </summary>
        public static void BeginImport(object s, DoWorkEventArgs e)
        {
            // A local copy of ApplicationDataPath is passed by ref, so whatever UsePath does to
            // its argument does not change Globals.ApplicationDataPath.
            string localUsePath() { var argPath = Globals.ApplicationDataPath; var ret = MainModule.UsePath(ref argPath); return ret; }

            var fileExtensionInputNamePathSave = string.Empty;
            var inputPath = string.Empty;
            var outputPath = string.Empty;
            var fileExtensionOutputNamePathSave = string.Empty;
            DateTime inputDataFiltersStartLocal = DateTime.MinValue;
            DateTime inputDataFiltersEndLocal = DateTime.MinValue;
            var launchOptions = (AnalysisLaunchOptions)e.Argument;
            // The lookup state is reset before any check, including on runs that are then
            // cancelled.
            CodeLookup.Reset();
            if (string.IsNullOrEmpty(Globals.BaclinkConfig.ConfigurationFileName))
            {
                Interaction.MsgBox(TorroTec_Resources.Resources.YouHaveNotSelectedAFileConfiguration, MsgBoxStyle.OkOnly, null);
                e.Cancel = true;
                return;
            }

            {
                var withBlock = launchOptions;
                string inputNamePath = withBlock.InputFileName;
                string defaultInputPath = localUsePath();
                modDatabaseRoutines.ExtractFileNamePath(ref inputNamePath, ref inputPath, ref fileExtensionInputNamePathSave, ref defaultInputPath);
                // When the input resolves to the application data folder, and that folder differs
                // from the application folder, an input file found only in the application folder
                // is read from there instead.
                if ((inputPath ?? "") == (Globals.ApplicationDataPath ?? ""))
                {
                    if ((Globals.ApplicationDataPath ?? "") != (Globals.ApplicationPath ?? ""))
                    {
                        bool inputFileExistsBaclink = false;
                        bool inputFileExistsCALNEVIO = false;
                        if (!modDatabaseRoutines.FileExists(inputPath, fileExtensionInputNamePathSave, ref inputFileExistsBaclink, ref inputFileExistsCALNEVIO))
                        {
                            bool appFileExistsBaclink = false;
                            bool appFileExistsCALNEVIO = false;
                            if (modDatabaseRoutines.FileExists(Globals.ApplicationPath, fileExtensionInputNamePathSave, ref appFileExistsBaclink, ref appFileExistsCALNEVIO))
                            {
                                inputPath = Globals.ApplicationPath;
                            }
                        }
                    }
                }

                string outputNamePath = withBlock.OutputFileName;
                // DataFileLocation is passed by ref straight from the configuration, so UsePath
                // can change the stored setting itself.
                string defaultOutputPath = MainModule.UsePath(ref Globals.BaclinkConfig.ExportFile.DataFileLocation);
                modDatabaseRoutines.ExtractFileNamePath(ref outputNamePath, ref outputPath, ref fileExtensionOutputNamePathSave, ref defaultOutputPath);
                // After these two checks both names contain a dot, and an output name without an
                // extension gets the SQLite one.
                if (Strings.InStr(fileExtensionInputNamePathSave, ".", Microsoft.VisualBasic.CompareMethod.Binary) == 0)
                {
                    fileExtensionInputNamePathSave += ".";
                    // input doesn't need an extension
                }

                if (Strings.InStr(fileExtensionOutputNamePathSave, ".", Microsoft.VisualBasic.CompareMethod.Binary) == 0)
                {
                    fileExtensionOutputNamePathSave += FileExtensions.SQLite; // output needs an extension
                }

                bool fileExistsBaclink = false;
                var fileExistsCALNEVIO = false;
                // The output check can only cancel outside batch mode, and only when FileExists
                // returns false and its Baclink flag stays false.
                if (!modDatabaseRoutines.FileExists(outputPath, fileExtensionOutputNamePathSave, ref fileExistsBaclink, ref fileExistsCALNEVIO) && !BatchMode && !fileExistsBaclink)
                {
                    var inputFileText = TorroTec_Resources.Resources.OutputDataFile + " = ";
                    inputFileText += $"{outputPath}{fileExtensionOutputNamePathSave}\r\r";
                    inputFileText += TorroTec_Resources.Resources.ThisIsNotAValidFileName;
                    if (!BatchMode)
                    {
                        System.Windows.Forms.MessageBox.Show(inputFileText);
                    }
                    else
                    {
                        Console.WriteLine(inputFileText);
                    }

                    e.Cancel = true;
                    return;
                }

                // Only the file name with its extension is stored globally, not the folder.
                Globals.OutputFileName = fileExtensionOutputNamePathSave;
                string fileFormat = Globals.BaclinkConfig.ImportFile.FileFormat ?? "";
                // For NARMS, InputTableName must be a whole-number year. A year N becomes a window
                // from January 1 to December 31 of N. int.Parse throws on any other text, and
                // nothing here catches it.
                if (fileFormat == (BacLinkInputFileFormats.NARMS ?? ""))
                {
                    inputDataFiltersStartLocal = DateAndTime.DateSerial(int.Parse(launchOptions.InputTableName), 1, 1); // input table name is the year, here
                    inputDataFiltersEndLocal = DateAndTime.DateSerial(int.Parse(launchOptions.InputTableName), 12, 31);
                }
                else if (fileFormat == (BacLinkInputFileFormats.MIKRA_Croatia ?? ""))
                {
                    // For formats other than NARMS and MIKRA_Croatia, both dates also stay at
                    // DateTime.MinValue.
                    if (!Globals.InputDatesDefineRange)
                    {
                        inputDataFiltersStartLocal = DateTime.MinValue; // dates come from input file
                        inputDataFiltersEndLocal = DateTime.MinValue;
                    }
                    else
                    {
                        inputDataFiltersStartLocal = Globals.InputDataStartDate; // dates come from presets
                        inputDataFiltersEndLocal = Globals.InputDataEndDate;
                    }
                }

                // Full input and output paths are compared ignoring case, so names that differ
                // only in letter case still count as the same file and the run is refused.
                if (System.StringComparer.InvariantCultureIgnoreCase.Equals(inputPath + fileExtensionInputNamePathSave, outputPath + fileExtensionOutputNamePathSave))
                {
                    var inputFileText = inputPath + fileExtensionInputNamePathSave + "\r\n\r\n" + TorroTec_Resources.Resources.YouCannotGiveTheSameNameToBothFiles;
                    if (!BatchMode)
                    {
                        System.Windows.Forms.MessageBox.Show(inputFileText);
                    }
                    else
                    {
                        Console.WriteLine(inputFileText);
                    }

                    e.Cancel = true;
                    return;
                }

                {
                    // The timer is restarted just before ImportMain so it measures only the
                    // conversion. ImportMain's return value becomes e.Result.
                    Globals.ConversionTimer.Restart();
                    string argInputTableName = withBlock.InputTableName;
                    var ret = ImportMain(ref inputPath, ref fileExtensionInputNamePathSave, ref argInputTableName, ref inputDataFiltersStartLocal, ref inputDataFiltersEndLocal, ref outputPath, ref fileExtensionOutputNamePathSave, withBlock.FormInstance);
                    Globals.ConversionTimer.Stop();
                    e.Result = ret;
                }
            }
        }
    }
}
