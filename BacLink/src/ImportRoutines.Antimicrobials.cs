/*
 * Turns each susceptibility result read from an import record into an entry of the export results
 * array, or into one of the resistance-mechanism fields when the test is a beta-lactamase, ESBL,
 * inducible clindamycin or carbapenemase test. GetAntibioticExportField decides which of these a
 * result is. It uses the configured drug column sequence, or, when the sequence is variable, the
 * local drug code and the mechanism code lists. It then finds or adds a slot with
 * GetExportAntibioticNumber. GetAntibioticExportResult later cleans the raw value for that slot
 * and maps it to an interpretation category. CheckValidCalnevioDrugs checks configured or dictionary
 * codes against the antibiotics table, and in dictionary mode it rebuilds the mechanism code lists
 * that the variable-sequence path reads.
 */
using System;
using System.Data;
using Microsoft.VisualBasic;                         // VB interop: Information, Conversion, Strings, CompareMethod
using TorroTec;                                // String_Ext extensions

namespace BacLink
{
    internal static partial class ImportRoutines
    {
        private static void GetAntibioticExportField(ref string drugCode, ref int exportAntibioticNumber, int I)
        {
            string drugName = string.Empty;
            // A one-element array passed as both dictionaries in every mechanism lookup, unlike
            // the ordinary antibiotic lookup, which passes the antibiotic and master dictionary
            // entries.
            DictionaryInfoEntry[] NonLocalEntries = new DictionaryInfoEntry[1];
            bool useDefault, useExclusion, lookForBeta, lookForESBL, lookForInducibleClindamycin, lookForCarbapenemase;
            string betaResult, esblResult, inducibleClindamycinResult, carbapenemaseResult;
            string fldNum, abTestResultName, prfName, configSection, warnFieldNumbers, fmt, casing;
            int DictType, J;

            // Function: Returns a modified antibiotic code based on a defined process
            // Inputs: drugCode (String); the antibiotic code
            //         exportAntibioticNumber (Integer); the index in the results array
            //         I (Integer); the number of antibiotics found in the record
            // Outputs: drugCode (String); an alternate antibiotic code (maybe)
            // Dependents: Single-line importer
            //             Multi-line importer
            // Important variables: drugCode - the antibiotic or test code
            exportAntibioticNumber = 0;
            // Stays empty unless an ordinary drug reaches MakeDrugCodeComplete; whatever it holds
            // is copied as the slot's drug code at the end.
            string drugCodeComplete = string.Empty;

            // Catch export drug results (BR#35006 has been resolved)
            {
                // A ref alias to the current import result, so every read below works on the array
                // element itself.
                ref var withBlock = ref s_importAntibioticResults[I];
                // A result is classified when it has a qualitative value, or when it has a numeric
                // value that is not the pair method "0" and result "0". For example, method "0"
                // with result " 0 " is passed over unless DiskZeroIsSixMM is set, while method "1"
                // with result "0" goes ahead. A result with neither value is not classified at
                // all.
                if (!string.IsNullOrWhiteSpace(withBlock.ResultTestQualResult) || (!string.IsNullOrWhiteSpace(withBlock.ResultTestResult) && ((withBlock.ResultTestMethod ?? "") != "0" || (withBlock.ResultTestResult.Trim() ?? "") != "0" || Globals.BaclinkConfig.DiskZeroIsSixMM)))
                {
                    if (!Globals.BaclinkConfig.ImportFile.VariableSequence)
                    {
                        // Look for result if sequence is defined
                        J = (I - 1) % Information.UBound(Globals.ImportFileDrugs, 1) + 1;

                        // BR#35006: adding variable sequence checks
                        switch (Globals.ImportFileDrugs[J].DrugCalnevioCode ?? "")
                        {
                            // In the fixed sequence a mechanism test is recognised by the CALNEVIO
                            // code configured for its column, compared exactly, and its raw result
                            // goes to the matching mechanism field instead of the export results.
                            case "BETA":
                                {
                                    betaResult = withBlock.ResultTestResult;
                                    // A field number of zero or less means the mechanism field is
                                    // not part of the layout, so the value is dropped without a
                                    // lookup.
                                    if (Globals.FieldNumber.BetaLactamase > 0)
                                    {
                                        Globals.BacLinkFields[Globals.FieldNumber.BetaLactamase].ImportField.CurrentLocalValue = betaResult;
                                        // These by-ref arguments are reset before each lookup so
                                        // that nothing carries over from an earlier call through
                                        // the shared locals.
                                        useExclusion = false;
                                        useDefault = true;
                                        fldNum = string.Empty;
                                        abTestResultName = string.Empty;
                                        prfName = string.Empty;
                                        configSection = string.Empty;
                                        warnFieldNumbers = string.Empty;
                                        fmt = string.Empty;
                                        // CurrentLocalValue keeps the value as read, and
                                        // CurrentCalnevioText receives DictionaryCodeLookup's
                                        // translation of it for the same field number.
                                        Globals.BacLinkFields[Globals.FieldNumber.BetaLactamase].ImportField.CurrentCalnevioText = DictionaryCodeLookup(betaResult, ref NonLocalEntries, ref NonLocalEntries, ref fldNum, ref Globals.FieldNumber.BetaLactamase, string.Empty, ref abTestResultName, ref prfName, ref configSection, ref useExclusion, ref warnFieldNumbers, ref fmt, useDefault);
                                    }

                                    break;
                                }

                            // Same handling as BETA, aimed at the ESBL field.
                            case "ESBL":
                                {
                                    esblResult = withBlock.ResultTestResult;
                                    if (Globals.FieldNumber.ESBL > 0)
                                    {
                                        Globals.BacLinkFields[Globals.FieldNumber.ESBL].ImportField.CurrentLocalValue = esblResult;
                                        useExclusion = false;
                                        useDefault = true;
                                        fldNum = string.Empty;
                                        abTestResultName = string.Empty;
                                        prfName = string.Empty;
                                        configSection = string.Empty;
                                        warnFieldNumbers = string.Empty;
                                        fmt = string.Empty;
                                        Globals.BacLinkFields[Globals.FieldNumber.ESBL].ImportField.CurrentCalnevioText = DictionaryCodeLookup(esblResult, ref NonLocalEntries, ref NonLocalEntries, ref fldNum, ref Globals.FieldNumber.ESBL, string.Empty, ref abTestResultName, ref prfName, ref configSection, ref useExclusion, ref warnFieldNumbers, ref fmt, useDefault);
                                    }

                                    break;
                                }

                            // Same handling as BETA, aimed at the inducible clindamycin field.
                            case "INDUC_CLI":
                                {
                                    inducibleClindamycinResult = withBlock.ResultTestResult;
                                    if (Globals.FieldNumber.InducibleClindamycin > 0)
                                    {
                                        Globals.BacLinkFields[Globals.FieldNumber.InducibleClindamycin].ImportField.CurrentLocalValue = inducibleClindamycinResult;
                                        useExclusion = false;
                                        useDefault = true;
                                        fldNum = string.Empty;
                                        abTestResultName = string.Empty;
                                        prfName = string.Empty;
                                        configSection = string.Empty;
                                        warnFieldNumbers = string.Empty;
                                        fmt = string.Empty;
                                        Globals.BacLinkFields[Globals.FieldNumber.InducibleClindamycin].ImportField.CurrentCalnevioText = DictionaryCodeLookup(inducibleClindamycinResult, ref NonLocalEntries, ref NonLocalEntries, ref fldNum, ref Globals.FieldNumber.InducibleClindamycin, string.Empty, ref abTestResultName, ref prfName, ref configSection, ref useExclusion, ref warnFieldNumbers, ref fmt, useDefault);
                                    }

                                    break;
                                }

                            // Same handling as BETA, aimed at the carbapenemase field.
                            case "CARBAPENEM":
                                {
                                    carbapenemaseResult = withBlock.ResultTestResult;
                                    if (Globals.FieldNumber.Carbapenemase > 0)
                                    {
                                        Globals.BacLinkFields[Globals.FieldNumber.Carbapenemase].ImportField.CurrentLocalValue = carbapenemaseResult;
                                        useExclusion = false;
                                        useDefault = true;
                                        fldNum = string.Empty;
                                        abTestResultName = string.Empty;
                                        prfName = string.Empty;
                                        configSection = string.Empty;
                                        warnFieldNumbers = string.Empty;
                                        fmt = string.Empty;
                                        Globals.BacLinkFields[Globals.FieldNumber.Carbapenemase].ImportField.CurrentCalnevioText = DictionaryCodeLookup(carbapenemaseResult, ref NonLocalEntries, ref NonLocalEntries, ref fldNum, ref Globals.FieldNumber.Carbapenemase, string.Empty, ref abTestResultName, ref prfName, ref configSection, ref useExclusion, ref warnFieldNumbers, ref fmt, useDefault);
                                    }

                                    break;
                                }

                            default:
                                {
                                    // Any other configured code is an ordinary drug.
                                    // Conversion.Val reads the leading number of the method and
                                    // gives 0 for a blank or non-numeric string, so only a method
                                    // that starts with a negative number, such as "-1", keeps the
                                    // drug out of the export results.
                                    if (Conversion.Val(withBlock.ResultTestMethod) >= 0d)
                                    {
                                        // The complete code combines the configured CALNEVIO code,
                                        // the result's guideline, the numeric method and the
                                        // configured potency; it is the key that identifies the
                                        // export slot.
                                        drugCodeComplete = modDatabaseRoutines.MakeDrugCodeComplete(Globals.ImportFileDrugs[J].DrugCalnevioCode, withBlock.ResultTestGuideline, Convert.ToInt32(Conversion.Val(withBlock.ResultTestMethod)), Globals.ImportFileDrugs[J].DrugCalnevioPotency);

                                        // drugCode is cut to the first three characters of the
                                        // configured code; GetAntibioticExportResult compares it
                                        // with "SXT" to decide whether to rewrite values.
                                        drugCode = Strings.Left(Globals.ImportFileDrugs[J].DrugCalnevioCode, 3);
                                        // Finds the slot that already holds this complete code or
                                        // appends one; the index comes back as -1 if neither is
                                        // possible.
                                        GetExportAntibioticNumber(drugCodeComplete, ref exportAntibioticNumber);
                                    }
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // Find a result if sequence is variable
                        lookForBeta = false;
                        // At most one of these flags ends up set. The checks run in the order
                        // beta-lactamase, ESBL, inducible clindamycin, carbapenemase, and each
                        // later check runs only when the earlier ones failed, so a local code
                        // listed for two mechanisms is treated as the first.
                        lookForESBL = false;
                        lookForInducibleClindamycin = false;
                        lookForCarbapenemase = false;

                        // Changed for v5.1.0 beta - ESBL support
                        // v5.2.1 beta - Inducible clindamycin resistance
                        for (int codeIndex = 0, loopTo = s_betaCodes.Length - 1; codeIndex <= loopTo; codeIndex++)
                        {
                            // The comparison ignores case. The emptiness check stops an unset or
                            // blank list entry from matching a result whose drug code is also null
                            // or empty, since the comparer treats two nulls as equal.
                            if (StringComparer.InvariantCultureIgnoreCase.Equals(withBlock.ResultDrugCode, s_betaCodes[codeIndex]) && !string.IsNullOrEmpty(s_betaCodes[codeIndex]))
                            {
                                lookForBeta = true;
                                break;
                            }
                        }

                        // Beta-lactamase tests are found only through s_betaCodes; unlike the
                        // other mechanisms, no literal code is accepted.
                        if (lookForBeta)
                        {
                            betaResult = withBlock.ResultTestResult;
                            if (Globals.FieldNumber.BetaLactamase > 0)
                            {
                                Globals.BacLinkFields[Globals.FieldNumber.BetaLactamase].ImportField.CurrentLocalValue = betaResult;
                                useExclusion = false;
                                useDefault = true;
                                fldNum = string.Empty;
                                abTestResultName = string.Empty;
                                prfName = string.Empty;
                                configSection = string.Empty;
                                warnFieldNumbers = string.Empty;
                                fmt = string.Empty;
                                Globals.BacLinkFields[Globals.FieldNumber.BetaLactamase].ImportField.CurrentCalnevioText = DictionaryCodeLookup(betaResult, ref NonLocalEntries, ref NonLocalEntries, ref fldNum, ref Globals.FieldNumber.BetaLactamase, string.Empty, ref abTestResultName, ref prfName, ref configSection, ref useExclusion, ref warnFieldNumbers, ref fmt, useDefault);
                            }
                        }
                        else
                        {
                            // A local code of "ESBL" in any letter case is taken as an ESBL test
                            // even when s_esblCodes does not list it.
                            if (StringComparer.InvariantCultureIgnoreCase.Equals(withBlock.ResultDrugCode, "ESBL"))
                            {
                                lookForESBL = true;
                            }
                            else
                            {
                                for (int codeIndex = 0, loopTo1 = s_esblCodes.Length - 1; codeIndex <= loopTo1; codeIndex++)
                                {
                                    // The list is searched only when the literal did not match,
                                    // with the same guard against empty entries.
                                    if (StringComparer.InvariantCultureIgnoreCase.Equals(withBlock.ResultDrugCode, s_esblCodes[codeIndex]) && !string.IsNullOrEmpty(s_esblCodes[codeIndex]))
                                    {
                                        lookForESBL = true;
                                        break;
                                    }
                                }
                            }

                            if (lookForESBL)
                            {
                                esblResult = withBlock.ResultTestResult;
                                if (Globals.FieldNumber.ESBL > 0)
                                {
                                    Globals.BacLinkFields[Globals.FieldNumber.ESBL].ImportField.CurrentLocalValue = esblResult;
                                    useExclusion = false;
                                    useDefault = true;
                                    fldNum = string.Empty;
                                    abTestResultName = string.Empty;
                                    prfName = string.Empty;
                                    configSection = string.Empty;
                                    warnFieldNumbers = string.Empty;
                                    fmt = string.Empty;
                                    Globals.BacLinkFields[Globals.FieldNumber.ESBL].ImportField.CurrentCalnevioText = DictionaryCodeLookup(esblResult, ref NonLocalEntries, ref NonLocalEntries, ref fldNum, ref Globals.FieldNumber.ESBL, string.Empty, ref abTestResultName, ref prfName, ref configSection, ref useExclusion, ref warnFieldNumbers, ref fmt, useDefault);
                                }
                            }
                            else
                            {
                                // As with ESBL, the literal code "INDUC_CLI" is accepted in any
                                // case before the list is searched.
                                if (StringComparer.InvariantCultureIgnoreCase.Equals(withBlock.ResultDrugCode, "INDUC_CLI"))
                                {
                                    lookForInducibleClindamycin = true;
                                }
                                else
                                {
                                    for (int codeIndex = 0, loopTo2 = s_inducibleClindamycinCodes.Length - 1; codeIndex <= loopTo2; codeIndex++)
                                    {
                                        if (StringComparer.InvariantCultureIgnoreCase.Equals(withBlock.ResultDrugCode, s_inducibleClindamycinCodes[codeIndex]) && !string.IsNullOrEmpty(s_inducibleClindamycinCodes[codeIndex]))
                                        {
                                            lookForInducibleClindamycin = true;
                                            break;
                                        }
                                    }
                                }

                                if (lookForInducibleClindamycin)
                                {
                                    inducibleClindamycinResult = withBlock.ResultTestResult;
                                    if (Globals.FieldNumber.InducibleClindamycin > 0)
                                    {
                                        Globals.BacLinkFields[Globals.FieldNumber.InducibleClindamycin].ImportField.CurrentLocalValue = inducibleClindamycinResult;
                                        useExclusion = false;
                                        useDefault = true;
                                        fldNum = string.Empty;
                                        abTestResultName = string.Empty;
                                        prfName = string.Empty;
                                        configSection = string.Empty;
                                        warnFieldNumbers = string.Empty;
                                        fmt = string.Empty;
                                        Globals.BacLinkFields[Globals.FieldNumber.InducibleClindamycin].ImportField.CurrentCalnevioText = DictionaryCodeLookup(inducibleClindamycinResult, ref NonLocalEntries, ref NonLocalEntries, ref fldNum, ref Globals.FieldNumber.InducibleClindamycin, string.Empty, ref abTestResultName, ref prfName, ref configSection, ref useExclusion, ref warnFieldNumbers, ref fmt, useDefault);
                                    }
                                }
                                else
                                {
                                    // The literal "CARBAPENEM" is accepted the same way.
                                    if (StringComparer.InvariantCultureIgnoreCase.Equals(withBlock.ResultDrugCode, "CARBAPENEM"))
                                    {
                                        lookForCarbapenemase = true;
                                    }
                                    else
                                    {
                                        for (int codeIndex = 0, loopTo3 = s_carbapenemaseCodes.Length - 1; codeIndex <= loopTo3; codeIndex++)
                                        {
                                            if (StringComparer.InvariantCultureIgnoreCase.Equals(withBlock.ResultDrugCode, s_carbapenemaseCodes[codeIndex]) && !string.IsNullOrEmpty(s_carbapenemaseCodes[codeIndex]))
                                            {
                                                lookForCarbapenemase = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (lookForCarbapenemase)
                                    {
                                        carbapenemaseResult = withBlock.ResultTestResult;
                                        if (Globals.FieldNumber.Carbapenemase > 0)
                                        {
                                            Globals.BacLinkFields[Globals.FieldNumber.Carbapenemase].ImportField.CurrentLocalValue = carbapenemaseResult;
                                            useExclusion = false;
                                            useDefault = true;
                                            fldNum = string.Empty;
                                            abTestResultName = string.Empty;
                                            prfName = string.Empty;
                                            configSection = string.Empty;
                                            warnFieldNumbers = string.Empty;
                                            fmt = string.Empty;
                                            Globals.BacLinkFields[Globals.FieldNumber.Carbapenemase].ImportField.CurrentCalnevioText = DictionaryCodeLookup(carbapenemaseResult, ref NonLocalEntries, ref NonLocalEntries, ref fldNum, ref Globals.FieldNumber.Carbapenemase, string.Empty, ref abTestResultName, ref prfName, ref configSection, ref useExclusion, ref warnFieldNumbers, ref fmt, useDefault);
                                        }
                                    }
                                    else
                                    {
                                        // Anything not recognised as a mechanism test is an
                                        // ordinary antibiotic. Its local code is translated
                                        // through the antibiotic dictionary, with the master
                                        // dictionary entries passed alongside, under the
                                        // ANTIBIOTIC configuration section and dictionary type 0.
                                        DictType = 0;
                                        configSection = "ANTIBIOTIC";
                                        useExclusion = false;
                                        useDefault = true;
                                        fldNum = string.Empty;
                                        casing = string.Empty;
                                        prfName = string.Empty;
                                        abTestResultName = string.Empty;
                                        warnFieldNumbers = string.Empty;
                                        // The return value is the CALNEVIO code, and it replaces
                                        // drugCode whole rather than being cut to three characters
                                        // as in the fixed sequence. fldNum and drugName are filled
                                        // by reference and are used below as the potency argument
                                        // and the slot's drug name.
                                        drugCode = DictionaryCodeLookup(withBlock.ResultDrugCode, ref s_antibioticDictionaryEntries, ref s_masterAntibioticDictionaryEntries, ref fldNum, ref DictType, configSection, ref casing, ref prfName, ref abTestResultName, ref useExclusion, ref warnFieldNumbers, ref drugName, useDefault);
                                        // An empty translation means the local code did not map,
                                        // so no complete code is built and no slot is looked up;
                                        // the same holds when the method value is negative.
                                        if (!string.IsNullOrEmpty(drugCode) && Conversion.Val(withBlock.ResultTestMethod) >= 0d)
                                        {
                                            // fldNum from the dictionary lookup takes the potency
                                            // position that the fixed sequence fills from
                                            // DrugCalnevioPotency.
                                            drugCodeComplete = modDatabaseRoutines.MakeDrugCodeComplete(drugCode, withBlock.ResultTestGuideline, Convert.ToInt32(Conversion.Val(withBlock.ResultTestMethod)), fldNum);

                                            GetExportAntibioticNumber(drugCodeComplete, ref exportAntibioticNumber);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // A value of -1 means GetExportAntibioticNumber found no slot and could not add
                // one, so nothing is written. Only the method, guideline, code and name are copied
                // here; the result value is set by GetAntibioticExportResult.
                if (exportAntibioticNumber != -1)
                {
                    {
                        ref var withBlock1 = ref s_exportAntibioticResults[exportAntibioticNumber];
                        withBlock1.ResultTestMethod = withBlock.ResultTestMethod;
                        withBlock1.ResultTestGuideline = withBlock.ResultTestGuideline;
                        withBlock1.ResultDrugCode = drugCodeComplete;
                        // drugName is filled only by the variable-sequence lookup, so in the fixed
                        // sequence the slot's name is set to an empty string.
                        withBlock1.ResultDrugName = drugName;
                    }
                }
            }
        }

        /// <summary>
        /// Returns in exportAntibioticNumber the index of the first export slot whose drug code
        /// equals drugCodeComplete. When there is no such slot and the array is still small enough,
        /// it appends a new slot; otherwise it returns -1.
        /// </summary>
        private static void GetExportAntibioticNumber(string drugCodeComplete, ref int exportAntibioticNumber)
        {
            exportAntibioticNumber = -1;
            // The search starts at index 0 and stops at the first match, so if two slots held the
            // same code, the lower index would win.
            for (int drugIndex = 0, loopTo = s_exportAntibioticResults.Length - 1; drugIndex <= loopTo; drugIndex++)
            {
                // The match is exact and case-sensitive, and null counts as empty, so an empty
                // drugCodeComplete matches the first slot that has no code yet.
                if ((drugCodeComplete ?? "") == (s_exportAntibioticResults[drugIndex].ResultDrugCode ?? ""))
                {
                    exportAntibioticNumber = drugIndex;
                    break;
                }
            }

            // The array grows only while its upper bound is below 105, so it never exceeds 106
            // slots. For example, with 10 slots (upper bound 9) a new code resizes the array to 11
            // and returns index 10; with 106 slots the -1 from the search stands.
            if (exportAntibioticNumber == -1 && Information.UBound(s_exportAntibioticResults, 1) < 105)
            {
                // Array.Resize keeps the existing slots in their order, so indexes already handed
                // out still point at the same drugs.
                Array.Resize(ref s_exportAntibioticResults, Information.UBound(s_exportAntibioticResults, 1) + 1 + 1);
                exportAntibioticNumber = s_exportAntibioticResults.Length - 1;
            }
        }

        /// <summary>
        /// Checks CALNEVIO antibiotic codes against Globals.AntibioticsTable. When checkDictionary is
        /// false it checks the codes of the configured import drug columns. When true it walks the
        /// antibiotic dictionary, rebuilds the four mechanism code lists from it and stores the
        /// antibiotic name found for each code. Unrecognised codes are gathered in U, one per line,
        /// and L holds the heading text; outside batch mode both are shown in a message. Any
        /// exception goes to the system error handler, whose cancel choice becomes
        /// Globals.UserCancelConversion.
        /// </summary>
        private static void CheckValidCalnevioDrugs(bool checkDictionary)
        {
            string L;
            string U = string.Empty;

            // Use for the antibiotic dictionary or the antibiotic configuration
            // Function: See if the codes are valid for CALNEVIO
            // Inputs: Array (AntibioticImportCodes)
            //         AntibioticDictCodes (structure)
            // Outputs: List of codes that are not valid for CALNEVIO
            // Special Variables: Globals.ImportFileDrugs
            //                    Globals.BaclinkConfig
            // Dependents: Dictionary Editor
            //             Antibiotic Configuration
            //             Full- and Single-line importers
            // Complications: Converted from a single function; should not use this for other routines
            try
            {
                // L starts with the heading from the library's resource strings, followed by a
                // carriage return.
                L = TorroTec.TorroTec_Resources.Resources.TheFollowingCALNEVIOAntibioticsWereNotRecognized + "\r";

                if (!checkDictionary)
                {
                    U = string.Empty;
                    // The configured drug list is walked from index 1 to its upper bound, so
                    // element 0 is never checked.
                    for (int I = 1, loopTo = Information.UBound(Globals.ImportFileDrugs, 1); I <= loopTo; I++)
                    {
                        switch (Globals.ImportFileDrugs[I].DrugCalnevioCode ?? "")
                        {
                            // Columns with no CALNEVIO code are passed over.
                            case "":
                                {
                                    break;
                                }

                            default:
                                {
                                    // Codes starting with X, in either case, are not looked up in
                                    // the antibiotics table and are never reported.
                                    if (Strings.UCase(Strings.Left(Globals.ImportFileDrugs[I].DrugCalnevioCode, 1)) != "X")
                                    {
                                        using (var antibioticView = new DataView(Globals.AntibioticsTable))
                                        {
                                            // Each code is passed through EscapeRowFilterTerm
                                            // before it goes inside the quoted filter expression;
                                            // a view with no rows means the code is not in the
                                            // table.
                                            antibioticView.RowFilter = string.Format("[CALNEVIO_ABX_CODE] = '{0}'", TorroTec.String_Ext.EscapeRowFilterTerm(Globals.ImportFileDrugs[I].DrugCalnevioCode));
                                            if (antibioticView.Count == 0)
                                            {
                                                // Codes are separated by carriage returns, with none
                                                // before the first, so two unknown codes "AAA" and
                                                // "BBB" give "AAA\rBBB".
                                                if (!string.IsNullOrEmpty(U))
                                                {
                                                    U += "\r";
                                                }
                                                U += Globals.ImportFileDrugs[I].DrugCalnevioCode;
                                            }
                                        }
                                    }

                                    break;
                                }
                        }
                    }

                    // The advice to check the antibiotic configuration is added to L, followed by
                    // a blank line.
                    L = L + TorroTec.TorroTec_Resources.Resources.ReviewTheAntibioticConfigurationAndMakeAnyNeededCorrections + "\r\r";
                }
                else
                {
                    // Dictionary editor
                    Array.Resize(ref s_betaCodes, 1);
                    // The four mechanism lists are cut back to a single element before the
                    // dictionary is walked, so they are rebuilt from scratch on every dictionary
                    // check. Array.Resize keeps element 0, and new local codes are added from
                    // index 1. GetAntibioticExportField's variable-sequence path reads these
                    // lists, so they must be built before it runs for local mechanism codes to be
                    // recognised.
                    Array.Resize(ref s_esblCodes, 1);
                    Array.Resize(ref s_inducibleClindamycinCodes, 1);
                    Array.Resize(ref s_carbapenemaseCodes, 1);
                    // Dictionary entries are read from index 1, so element 0 of
                    // s_antibioticDictionaryEntries is not considered.
                    for (int I = 1, loopTo1 = Information.UBound(s_antibioticDictionaryEntries, 1); I <= loopTo1; I++)
                    {
                        switch (s_antibioticDictionaryEntries[I].DictCalnevioCode ?? "")
                        {
                            // Entries mapped to nothing or to "0" are left out of both the
                            // mechanism lists and the table check.
                            case "":
                            case "0":
                                {
                                    // Skip the code
                                    break;
                                }

                            // Mechanism entries are matched on the exact upper-case CALNEVIO code
                            // and contribute their local code, which the variable-sequence path
                            // later searches without regard to case. They are not checked against
                            // the antibiotics table.
                            case "BETA":
                                {
                                    // Each append grows the list by one and writes at the new last
                                    // index: a list of length 1 becomes length 2, with the code at
                                    // index 1.
                                    Array.Resize(ref s_betaCodes, Information.UBound(s_betaCodes, 1) + 1 + 1);
                                    s_betaCodes[Information.UBound(s_betaCodes, 1)] = s_antibioticDictionaryEntries[I].DictLocalCode;
                                    break;
                                }

                            case "ESBL":
                                {
                                    Array.Resize(ref s_esblCodes, Information.UBound(s_esblCodes, 1) + 1 + 1);
                                    s_esblCodes[Information.UBound(s_esblCodes, 1)] = s_antibioticDictionaryEntries[I].DictLocalCode;
                                    break;
                                }

                            case "INDUC_CLI":
                                {
                                    Array.Resize(ref s_inducibleClindamycinCodes, Information.UBound(s_inducibleClindamycinCodes, 1) + 1 + 1);
                                    s_inducibleClindamycinCodes[Information.UBound(s_inducibleClindamycinCodes, 1)] = s_antibioticDictionaryEntries[I].DictLocalCode;
                                    break;
                                }

                            case "CARBAPENEM":
                                {
                                    Array.Resize(ref s_carbapenemaseCodes, Information.UBound(s_carbapenemaseCodes, 1) + 1 + 1);
                                    s_carbapenemaseCodes[Information.UBound(s_carbapenemaseCodes, 1)] = s_antibioticDictionaryEntries[I].DictLocalCode;
                                    break;
                                }

                            default:
                                {
                                    // As in the configuration check, codes beginning with X skip
                                    // the table lookup.
                                    if (Strings.UCase(Strings.Left(s_antibioticDictionaryEntries[I].DictCalnevioCode, 1)) != "X")
                                    {
                                        // A fresh DataView over the antibiotics table is created
                                        // for each code and disposed once the check is done.
                                        using (var antibioticView = new DataView(Globals.AntibioticsTable))
                                        {
                                            antibioticView.RowFilter = string.Format("[CALNEVIO_ABX_CODE] = '{0}'", TorroTec.String_Ext.EscapeRowFilterTerm(s_antibioticDictionaryEntries[I].DictCalnevioCode));
                                            if (antibioticView.Count == 0)
                                            {
                                                if (!string.IsNullOrEmpty(U))
                                                {
                                                    U += "\r";
                                                }
                                                U += s_antibioticDictionaryEntries[I].DictCalnevioCode;
                                            }
                                            else
                                            {
                                                // For a known code, the ANTIBIOTIC column of the
                                                // first matching row is stored as the entry's CALNEVIO
                                                // name.
                                                s_antibioticDictionaryEntries[I].DictCalnevioAntibioticName = TorroTec.DatabaseHelper.NullSafeString(antibioticView[0]["ANTIBIOTIC"]);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An X code has no table row, so its own code serves as
                                        // its name.
                                        s_antibioticDictionaryEntries[I].DictCalnevioAntibioticName = s_antibioticDictionaryEntries[I].DictCalnevioCode;
                                    }

                                    break;
                                }
                        }
                    }

                    L = L + TorroTec.TorroTec_Resources.Resources.ReviewTheAntibioticConfigurationAndMakeAnyNeededCorrections + "\r\r";
                }

                // The unrecognised codes are shown under the heading, but not in batch mode,
                // where no one is there to close the message.
                if (!string.IsNullOrEmpty(U) && !Globals.BatchMode)
                {
                    Interaction.MsgBox(L + U, MsgBoxStyle.Exclamation);
                }

                // Whenever the check finishes without an exception, a dictionary whose DictVersion
                // is "A" is set to "B"; other values are left alone.
                if (Globals.BaclinkConfig.AntibioticDictionary.DictVersion == "A")
                {
                    Globals.BaclinkConfig.AntibioticDictionary.DictVersion = "B";
                }
            }
            catch (Exception ex)
            {
                // userCancelled is passed by reference to the error handler, and the value it
                // holds afterwards becomes the global cancel flag.
                bool userCancelled = false;
                MainModule.SystemErrorHandler(ex, "CheckValidCalnevioDrugs", ModuleName, false, ref userCancelled);
                Globals.UserCancelConversion = userCancelled;
            }
        }

        /// <summary>
        /// Builds the export result for slot exportAntibioticNumber from import result I. The raw
        /// value is cleaned into one compact string and rewritten for SXT when the method is
        /// positive. It is then either mapped to an interpretation category through the configured
        /// code lists or handed to GetDrugResultValue with the method number. The outcome replaces
        /// the slot's ResultTestResult, and a slot index of -1 or lower leaves everything
        /// unchanged.
        /// </summary>
        private static void GetAntibioticExportResult(string drugCode, int exportAntibioticNumber, int I)
        {
            // Function: Extracts the interpretation (SIR) from the result
            // Inputs: I (Integer); the number of antibiotics found in the record)
            //         drugCode (String); the antibiotic name
            // Outputs: the antibiotic result code, stored in ExportAntibioticResults
            // Relies on: ImportAntibioticResults, ExportAntibioticResults
            // Dependents: Single-line importer
            //             Multi-line importer
            // Important variables: drugCode - the antibiotic or test code
            //                      I - Antibiotic index number
            //                      ImportAntibioticResults(I) - structure that holds all antibiotics for this record
            if (exportAntibioticNumber > -1)
            {                                // The antibiotic in the ExportAntibioticResults() array
                // Test holds the value as it is cleaned, E holds the numeric test method, and
                // NORESULT records whether an interpretation list has already matched.
                int Count, E, PNULL;
                string Test; // v5.1.0
                bool NORESULT;
                // *******************
                // Get the actual result(s)
                Test = Strings.UCase(s_importAntibioticResults[I].ResultTestResult);
                // A separate MIC modifier is placed in front of the value, so a modifier "<=" and
                // a result "0.5" give "<=0.5". The value is upper-cased first, but the modifier is
                // not.
                string MICModifier = s_importAntibioticResults[I].ResultMicModifier;
                if (!string.IsNullOrEmpty(MICModifier))
                {
                    Test = MICModifier + Test;
                }

                // Fixed in v5.0.0 beta - for a negative result, look at the QualResult field
                if (string.IsNullOrEmpty(Test))
                {
                    // The qualitative result is used only when both the result and the modifier
                    // are empty, and it is not upper-cased; the list matches below ignore case.
                    Test = s_importAntibioticResults[I].ResultTestQualResult;
                }

                // Everything from the first "~" onward is dropped. InStr is 1-based, so for "S~X"
                // it returns 2 and Left keeps one character, "S".
                PNULL = Strings.InStr(Test, "~", CompareMethod.Binary);
                if (PNULL > 0)
                {
                    Test = Strings.Left(Test, PNULL - 1);
                }

                // Trimming comes after the cut, so "R ~note" ends as "R".
                Test = Strings.Trim(Test);
                // *3.1.6 beta 03
                E = Convert.ToInt32(Conversion.Val(s_importAntibioticResults[I].ResultTestMethod));
                // A trailing plus becomes a leading greater-than sign: "32+" turns into ">32".
                if (Strings.Right(Test, 1) == "+")
                {
                    Test = ">" + Strings.Left(Test, Strings.Len(Test) - 1);
                }
                // Inner spaces are removed, so "<= 2" and "<=2" compare alike in the matches
                // below.
                Test = Test.Replace(" ", string.Empty);

                // Appendix U, v5.0.2: reformat some values for legacy imports
                switch (Test ?? "")
                {
                    // Only the exact cleaned value "0.1" is rewritten to ".12"; "<=0.1" passes
                    // through unchanged.
                    case "0.1":
                        {
                            Test = ".12";
                            break;
                        }
                }
                // *3.1.6 beta 02
                // RIS work: so far only Test drug affected with values other than 1 or 2
                if (drugCode == "SXT" && E > 0)
                {
                    // For drugCode "SXT" with a method above 0, values found in this fixed table
                    // are replaced one for one: for example, "40" becomes "2" and ">=160" becomes
                    // ">4". Values not in the table, and SXT results with method 0 or a blank
                    // method, pass through. The code must be exactly "SXT", which the
                    // fixed-sequence path produces by cutting the configured code to three
                    // letters.
                    switch (Test ?? "")
                    {
                        case "<=10":
                            {
                                Test = "<=.5";
                                break;
                            }

                        case "<10":
                            {
                                Test = "<=.25";
                                break;
                            }

                        case "<=20":
                            {
                                Test = "<=1";
                                break;
                            }

                        // Some outputs are shared: "<=10" and "<20" both become "<=.5", and ">160"
                        // and ">=320" both become ">8".
                        case "<20":
                            {
                                Test = "<=.5";
                                break;
                            }

                        case "20":
                            {
                                Test = "1";
                                break;
                            }

                        case "40":
                            {
                                Test = "2";
                                break;
                            }

                        case "80":
                            {
                                Test = "4";
                                break;
                            }

                        case "160":
                            {
                                Test = "8";
                                break;
                            }

                        case "320":
                            {
                                Test = "16";
                                break;
                            }

                        case ">=160":
                            {
                                Test = ">4";
                                break;
                            }

                        case ">160":
                            {
                                Test = ">8";
                                break;
                            }

                        case ">=320":
                            {
                                Test = ">8";
                                break;
                            }

                        case ">320":
                            {
                                Test = ">16";
                                break;
                            }

                        case "9.5":
                            {
                                Test = ".5";
                                break;
                            }

                        case "19":
                            {
                                Test = "1";
                                break;
                            }

                        case "38":
                            {
                                Test = "2";
                                break;
                            }

                        case ">38":
                            {
                                Test = ">2";
                                break;
                            }
                    }
                }

                // *1.8.1
                // RIS work
                NORESULT = false;
                // The cleaned value is compared, ignoring case, with the configured code lists for
                // R, I, S, SDD, NS, WT and NWT in that order. The first match replaces the value
                // with that category and sets NORESULT, which stops the later lists from being
                // searched. Each loop runs from index 0 to the list's upper bound.
                for (Count = 0; Count <= Information.UBound(s_resistantCodes, 1); Count++)
                {
                    if (StringComparer.InvariantCultureIgnoreCase.Equals(Test, s_resistantCodes[Count]))
                    {
                        Test = "R";
                        NORESULT = true;
                        break;
                    }
                }

                if (!NORESULT)
                {
                    for (Count = 0; Count <= Information.UBound(s_intermediateCodes, 1); Count++)
                    {
                        if (StringComparer.InvariantCultureIgnoreCase.Equals(Test, s_intermediateCodes[Count]))
                        {
                            Test = "I";
                            NORESULT = true;
                            break;
                        }
                    }
                }

                if (!NORESULT)
                {
                    for (Count = 0; Count <= Information.UBound(s_susceptibleCodes, 1); Count++)
                    {
                        if (StringComparer.InvariantCultureIgnoreCase.Equals(Test, s_susceptibleCodes[Count]))
                        {
                            Test = "S";
                            NORESULT = true;
                            break;
                        }
                    }
                }

                if (!NORESULT)
                {
                    for (Count = 0; Count <= Information.UBound(s_susceptibleDoseDependentCodes, 1); Count++)
                    {
                        if (StringComparer.InvariantCultureIgnoreCase.Equals(Test, s_susceptibleDoseDependentCodes[Count]))
                        {
                            Test = "SDD";
                            NORESULT = true;
                            break;
                        }
                    }
                }

                if (!NORESULT)
                {
                    for (Count = 0; Count <= Information.UBound(s_nonSusceptibleCodes, 1); Count++)
                    {
                        if (StringComparer.InvariantCultureIgnoreCase.Equals(Test, s_nonSusceptibleCodes[Count]))
                        {
                            Test = "NS";
                            NORESULT = true;
                            break;
                        }
                    }
                }
                // Appendix U, RIS work for v5.0.0
                if (!NORESULT)
                {
                    for (Count = 0; Count <= Information.UBound(s_wildTypeCodes, 1); Count++)
                    {
                        if (StringComparer.InvariantCultureIgnoreCase.Equals(Test, s_wildTypeCodes[Count]))
                        {
                            Test = "WT";
                            NORESULT = true;
                            break;
                        }
                    }
                }

                // Appendix U, RIS work for v5.0.0
                if (!NORESULT)
                {
                    for (Count = 0; Count <= Information.UBound(s_nonWildTypeCodes, 1); Count++)
                    {
                        if (StringComparer.InvariantCultureIgnoreCase.Equals(Test, s_nonWildTypeCodes[Count]))
                        {
                            Test = "NWT";
                            NORESULT = true;
                            break;
                        }
                    }
                }

                if (!NORESULT)
                {
                    // A value found in the ignored list is blanked, so the slot receives an empty
                    // result and GetDrugResultValue is not called.
                    for (Count = 0; Count <= Information.UBound(s_ignoredInterpretationCodes, 1); Count++)
                    {
                        if (StringComparer.InvariantCultureIgnoreCase.Equals(Test, s_ignoredInterpretationCodes[Count]))
                        {
                            Test = string.Empty;
                            NORESULT = true;
                            break;
                        }
                    }
                }

                // Changed for MDR support
                if (!NORESULT)
                {
                    // A value that matches no list is passed by reference, with the method number,
                    // to GetDrugResultValue, and whatever it leaves in Test is stored.
                    GetDrugResultValue(ref Test, E);
                }

                // This overwrites the slot's ResultTestResult; the method, guideline, code and
                // name were set earlier by GetAntibioticExportField.
                s_exportAntibioticResults[exportAntibioticNumber].ResultTestResult = Test;
            }
        }
    }
}
