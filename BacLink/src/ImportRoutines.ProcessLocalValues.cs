/*
 * Converts the current import row from local values into output values held in
 * Globals.BacLinkFields, writing CurrentCalnevioText, CurrentCalnevioDate and CurrentCalnevioBoolean on
 * each field's ImportField. It first clears the outputs and applies fixed values. It then runs
 * DictionaryCodeLookup for organism, specimen type and location, keeping side results in locals:
 * calnevioGram, resistance flags, a numeric specimen code and the ward lookup's extra values. Dates
 * are parsed and the full name is split before the main loop, so fields handled later in that loop
 * can fall back on them wherever they sit in the array. The main loop codes, truncates and types
 * every remaining field and works out age and age group, and InFARM export formats get their
 * override values last of all.
 */
using Microsoft.VisualBasic;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using TorroTec;
using TorroTec_Resources = TorroTec.TorroTec_Resources;

namespace BacLink
{
    static partial class ImportRoutines
    {
        /// <summary>
        /// Works on the row already loaded into each field's CurrentLocalValue. calnevioGram is
        /// passed by ref, so the caller receives whatever the organism lookup writes to it, and
        /// inside the method it is the fallback for the OrganismType field. The loops index
        /// Globals.BacLinkFields from 1, so slot 0 is never touched by them.
        /// </summary>
        private static void ProcessLocalValues(ref string calnevioGram)
        {
            // ── Locals ────────────────────────────────────────────────────────────
            int k = 0;
            int a, c;
            string[] word;
            int commaCharPos, spaceCharPos;
            int m;
            string resistanceName = string.Empty;
            string resistanceValue = string.Empty;
            string t = string.Empty;
            string ageUnit = string.Empty;
            string workingString = string.Empty;
            bool valueFound = false;
            // ageGroup is filled only inside the Age case and read by the PatientType case, so
            // PatientType gets it only when the Age field sits at a lower index.
            string ageGroup = string.Empty;
            // dateOfBirth and dateSpecimen stay at the DateTime default (MinValue) when their
            // fields are absent or do not parse; the Age case tests for that value to choose
            // between a date-based and a text-based age.
            DateTime dateOfBirth = default;
            // country_A, country_B and dept receive extra outputs of the ward lookup and serve as
            // fallbacks for Institution, WardType and Department in the main loop.
            string country_A = string.Empty;
            string country_B = string.Empty;
            string dept = string.Empty;
            string firstName = string.Empty;
            string lastName = string.Empty;
            DateTime dateSpecimen = default;
            DateTime dateAdmission = default;
            // Numeric specimen code from the specimen lookup; 0 means none, and the
            // SpecimenTypeNumeric case turns it into an empty string.
            int calnevioSpecimenType = 0;
            DateTime dummydate;
            // Empty dictionary array passed wherever DictionaryCodeLookup needs a dictionary
            // argument but none is supplied here: the master dictionary for wards, and both
            // dictionaries in the main loop.
            DictionaryInfoEntry[] dummyArray1 = Array.Empty<DictionaryInfoEntry>();

            // ── 1. Reset CurrentCalnevio* fields ────────────────────────────────────
            for (int i = 1, loopTo = Globals.BacLinkFields.Length - 1; i <= loopTo; i++)
            {
                // Taken by ref so the writes reach the array element itself. CurrentCalnevioBoolean
                // is not reset here; only BOOLEAN-typed fields set it, in the main loop.
                ref var fld = ref Globals.BacLinkFields[i];
                fld.ImportField.CurrentCalnevioText = string.Empty;
                fld.ImportField.CurrentCalnevioDate = DateTime.MinValue;
            }

            // ── 2. Copy LocalFixedValue into CurrentLocalValue for non-test fields
            for (int i = 1, loopTo1 = Globals.BacLinkFields.Length - 1; i <= loopTo1; i++)
            {
                // Test method and guideline are left out, so their fixed values never replace what
                // the file supplied. For every other field a non-empty fixed value, trimmed,
                // replaces the file's value before any lookup sees it.
                if (i != Globals.FieldNumber.TestMethod && i != Globals.FieldNumber.TestGuideline)
                {
                    ref var fixedFld = ref Globals.BacLinkFields[i];
                    if (!string.IsNullOrEmpty(fixedFld.ImportField.LocalFixedValue) && fixedFld.ImportField.LocalFixedValue is not null)
                        Globals.BacLinkFields[i].ImportField.CurrentLocalValue = fixedFld.ImportField.LocalFixedValue.Trim();
                }
            }

            // ── 3. Copy key field locals globally ─────────────────────────────────
            ref var fn0 = ref Globals.FieldNumber;
            // Read after the fixed values are applied, so a fixed specimen or patient number is
            // what appears in the age warning message built later.
            s_currentSpecimenNumber = Globals.BacLinkFields[fn0.SpecimenNumber].ImportField.CurrentLocalValue;
            s_currentPatientNumber = Globals.BacLinkFields[fn0.PatientNumber].ImportField.CurrentLocalValue;

            // fn0, fn, fn2 and fn3 all refer to the same Globals.FieldNumber. Each section below
            // is skipped when its field number is zero or less.
            ref var fn = ref Globals.FieldNumber;

            // ── Organism ──────────────────────────────────────────────────────────
            if (fn.Organism > 0)
            {
                string dummyStr1 = "", dummyStr2 = "", dummyStr3 = "", dummyStr4 = "";
                bool dummyBool1 = false; string dummyStr5 = "";
                bool dupCheck = true;
                // DictionaryCodeLookup codes the organism into CurrentCalnevioText. Through its
                // by-reference arguments it may also write calnevioGram, later the OrganismType
                // fallback, and workingString, which the lines below split into resistance
                // markers.
                Globals.BacLinkFields[fn.Organism].ImportField.CurrentCalnevioText = DictionaryCodeLookup(
                    Globals.BacLinkFields[fn.Organism].ImportField.CurrentLocalValue,
                    ref s_organismDictionaryEntries, ref s_masterOrganismDictionaryEntries,
                    ref calnevioGram, ref fn.Organism, dummyStr1, ref dummyStr2,
                    ref dummyStr3, ref dummyStr4, ref dummyBool1, ref workingString,
                    ref dummyStr5, dupCheck);

                word = new string[1];
                int wordCount = 0;
                // Splits workingString on commas. The loop then reads word from index 1 up to its
                // upper bound, so entries are taken as 1-based.
                Misc.ParseDelimitedLine(workingString, ",", false, ref wordCount, ref word, 0, true);

                int loopTo2 = Information.UBound(word, 1);
                for (a = 1; a <= loopTo2; a++)
                {
                    // Each marker is a name followed by a sign in parentheses, e.g. ESBL(+): InStr
                    // gives the 1-based position of the parenthesis (5 here), Left takes the 4
                    // characters before it as the name, and Mid takes the one character after it
                    // as the value. Entries without a parenthesis are skipped.
                    m = Strings.InStr(word[a], "(");
                    if (m > 0)
                    {
                        resistanceName = Strings.Left(word[a], m - 1);
                        resistanceValue = Strings.Mid(word[a], m + 1, 1);
                        // Only + and - count. Any other character, or nothing after the
                        // parenthesis, clears the value, so a marker ending in (R) gives an empty
                        // flag.
                        if (resistanceValue != "+" && resistanceValue != "-")
                            resistanceValue = string.Empty;

                        // Names are compared exactly, letter case included, with the CommonFields
                        // constants. The flag goes into the target field's CurrentLocalValue,
                        // overwriting any fixed or file value, and the main loop later codes it
                        // through DictionaryCodeLookup like any other resistance field.
                        switch (resistanceName)
                        {
                            case var s when s == CommonFields.Microbiology.MRSA:
                                Globals.BacLinkFields[fn.MRSA].ImportField.CurrentLocalValue = resistanceValue;
                                break;
                            case var s when s == CommonFields.Microbiology.VRE:
                                Globals.BacLinkFields[fn.VRE].ImportField.CurrentLocalValue = resistanceValue;
                                break;
                            case var s when s == CommonFields.Microbiology.BetaLactamase:
                                Globals.BacLinkFields[fn.BetaLactamase].ImportField.CurrentLocalValue = resistanceValue;
                                break;
                            case var s when s == CommonFields.Microbiology.ESBL:
                                Globals.BacLinkFields[fn.ESBL].ImportField.CurrentLocalValue = resistanceValue;
                                break;
                            case var s when s == CommonFields.Microbiology.InducibleClindamycinResistance:
                                Globals.BacLinkFields[fn.InducibleClindamycin].ImportField.CurrentLocalValue = resistanceValue;
                                break;
                            case var s when s == CommonFields.Microbiology.CarbapenemResistance:
                                Globals.BacLinkFields[fn.Carbapenemase].ImportField.CurrentLocalValue = resistanceValue;
                                break;
                            case var s when s == CommonFields.Microbiology.BLNAR:
                                Globals.BacLinkFields[fn.BLNAR].ImportField.CurrentLocalValue = resistanceValue;
                                break;
                            case var s when s == CommonFields.Microbiology.AmpC:
                                Globals.BacLinkFields[fn.AmpC].ImportField.CurrentLocalValue = resistanceValue;
                                break;
                        }
                    }
                }
            }

            // ── OrganismOriginal ───────────────────────────────────────────────────
            if (fn.OrganismOriginal > 0 && string.IsNullOrEmpty(Globals.BacLinkFields[fn.OrganismOriginal].ImportField.CurrentLocalValue))
                Globals.BacLinkFields[fn.OrganismOriginal].ImportField.CurrentLocalValue = Globals.BacLinkFields[fn.Organism].ImportField.CurrentLocalValue;

            // ── SpecimenType ──────────────────────────────────────────────────────
            if (fn.SpecimenType > 0)
            {
                string dummyStr1 = string.Empty;
                bool dummyBool1 = false;
                bool dupCheck = true;
                string dummyStr2 = string.Empty;
                string dummyStr3 = string.Empty;
                string dummyStr4 = string.Empty;
                string dummyStr5 = string.Empty;
                string dummyStr6 = string.Empty;
                // Codes the specimen type. The lookup's fourth argument, dummyStr1 here, returns a
                // numeric code, which is kept as calnevioSpecimenType when non-empty and as 0
                // otherwise.
                Globals.BacLinkFields[fn.SpecimenType].ImportField.CurrentCalnevioText = DictionaryCodeLookup(
                    Globals.BacLinkFields[fn.SpecimenType].ImportField.CurrentLocalValue,
                    ref s_specimenDictionaryEntries, ref s_masterSpecimenDictionaryEntries,
                    ref dummyStr1, ref fn.SpecimenType, string.Empty, ref dummyStr2, ref dummyStr3, ref dummyStr4,
                    ref dummyBool1, ref dummyStr5, ref dummyStr6, dupCheck);
                if (!string.IsNullOrEmpty(dummyStr1))
                    calnevioSpecimenType = dummyStr1.ToInvariantInt();
                else
                    calnevioSpecimenType = 0;
            }

            // ── SpecimenTypeOriginal ──────────────────────────────────────────────
            if (fn.SpecimenTypeOriginal > 0)
                Globals.BacLinkFields[fn.SpecimenTypeOriginal].ImportField.CurrentLocalValue = Globals.BacLinkFields[fn.SpecimenType].ImportField.CurrentLocalValue;

            // ── Location ──────────────────────────────────────────────────────────
            if (fn.Location > 0)
            {
                string dummyStr1 = string.Empty;
                string dummyStr2 = string.Empty;
                bool dummyBool1 = false;
                bool dupCheck = true;
                // The ward dictionary is looked up with the empty array as its master dictionary.
                // Through its fourth, seventh and eighth by-reference slots the lookup fills dept,
                // country_A and country_B for later fallbacks. workingString is also passed, but
                // the main loop assigns it before reading it for each field.
                Globals.BacLinkFields[fn.Location].ImportField.CurrentCalnevioText = DictionaryCodeLookup(
                    Globals.BacLinkFields[fn.Location].ImportField.CurrentLocalValue,
                    ref s_wardDictionaryEntries, ref dummyArray1, ref dept, ref fn.Location,
                    string.Empty, ref country_A, ref country_B, ref workingString, ref dummyBool1, ref dummyStr1,
                    ref dummyStr2, dupCheck);
            }

            ref var fn2 = ref Globals.FieldNumber;

            // ── SpecimenDate ──────────────────────────────────────────────────────
            if (fn2.SpecimenDate > 0)
            {
                // These dates are parsed before the main loop because the Age case needs both the
                // birth and specimen dates wherever it sits in the field array. dBASE files carry
                // dates as yyyyMMdd text, and TryParseExact leaves MinValue when the text does not
                // match. Other formats go through DateFormatFix with the field's own DateField
                // setting.
                if (Globals.BaclinkConfig.ImportFile.FileFormat == BacLinkInputFileFormats.dBASE)
                    DateTime.TryParseExact(Globals.BacLinkFields[fn2.SpecimenDate].ImportField.CurrentLocalValue, "yyyyMMdd", null, DateTimeStyles.None, out dateSpecimen);
                else
                    dateSpecimen = DateFormatFix(Globals.BacLinkFields[fn2.SpecimenDate].ImportField.CurrentLocalValue, Globals.BacLinkFields[fn2.SpecimenDate].ImportField.DateField);
                Globals.BacLinkFields[fn2.SpecimenDate].ImportField.CurrentCalnevioDate = dateSpecimen;
            }

            // ── DateOfBirth ───────────────────────────────────────────────────────
            if (fn2.DateOfBirth > 0)
            {
                // Parsed the same way as the specimen date; dateOfBirth feeds the age calculation.
                if (Globals.BaclinkConfig.ImportFile.FileFormat == BacLinkInputFileFormats.dBASE)
                    DateTime.TryParseExact(Globals.BacLinkFields[fn2.DateOfBirth].ImportField.CurrentLocalValue, "yyyyMMdd", null, DateTimeStyles.None, out dateOfBirth);
                else
                    dateOfBirth = DateFormatFix(Globals.BacLinkFields[fn2.DateOfBirth].ImportField.CurrentLocalValue, Globals.BacLinkFields[fn2.DateOfBirth].ImportField.DateField);
                Globals.BacLinkFields[fn2.DateOfBirth].ImportField.CurrentCalnevioDate = dateOfBirth;
            }

            // ── DateAdmission ─────────────────────────────────────────────────────
            if (fn2.DateAdmission > 0)
            {
                // Parsed the same way; dateAdmission is stored on the field but not used further
                // here.
                if (Globals.BaclinkConfig.ImportFile.FileFormat == BacLinkInputFileFormats.dBASE)
                    DateTime.TryParseExact(Globals.BacLinkFields[fn2.DateAdmission].ImportField.CurrentLocalValue, "yyyyMMdd", null, DateTimeStyles.None, out dateAdmission);
                else
                    dateAdmission = DateFormatFix(Globals.BacLinkFields[fn2.DateAdmission].ImportField.CurrentLocalValue, Globals.BacLinkFields[fn2.DateAdmission].ImportField.DateField);
                Globals.BacLinkFields[fn2.DateAdmission].ImportField.CurrentCalnevioDate = dateAdmission;
            }

            // ── DateFinalized ─────────────────────────────────────────────────────
            if (fn2.DateFinalized > 0)
            {
                if (Globals.BaclinkConfig.ImportFile.FileFormat == BacLinkInputFileFormats.dBASE)
                    DateTime.TryParseExact(Globals.BacLinkFields[fn2.DateFinalized].ImportField.CurrentLocalValue, "yyyyMMdd", null, DateTimeStyles.None, out dummydate);
                else
                    dummydate = DateFormatFix(Globals.BacLinkFields[fn2.DateFinalized].ImportField.CurrentLocalValue, Globals.BacLinkFields[fn2.DateFinalized].ImportField.DateField);
                Globals.BacLinkFields[fn2.DateFinalized].ImportField.CurrentCalnevioDate = dummydate;
            }

            // ── FullName ──────────────────────────────────────────────────────────
            ref var fn3 = ref Globals.FieldNumber;
            // The name is split before the main loop so FirstName and LastName can fall back on it
            // wherever they sit in the array.
            if (fn3.FullName > 0)
            {
                string nameField = Globals.BacLinkFields[Globals.FieldNumber.FullName].ImportField.CurrentLocalValue;
                if (!string.IsNullOrEmpty(nameField))
                {
                    // InStr returns a 1-based position, or 0 when the character is absent. A comma
                    // wins over a space: "AB, CD" gives first name CD and last name AB, while "CD
                    // AB EF" splits at the first space into CD and AB EF. A single word becomes
                    // the last name.
                    commaCharPos = Strings.InStr(nameField, ",");
                    spaceCharPos = Strings.InStr(nameField, " ");
                    if (commaCharPos != 0)
                    {
                        firstName = Strings.Trim(Strings.Mid(nameField, commaCharPos + 1));
                        lastName = Strings.Trim(Strings.Left(nameField, commaCharPos - 1));
                    }
                    else if (spaceCharPos != 0)
                    {
                        firstName = Strings.Trim(Strings.Left(nameField, spaceCharPos - 1));
                        lastName = Strings.Trim(Strings.Mid(nameField, spaceCharPos + 1));
                    }
                    else
                    {
                        firstName = string.Empty;
                        lastName = nameField;
                    }
                }

                // Cut to the export lengths of FirstName and LastName and trimmed again; when the
                // name field is empty, both stay empty.
                firstName = Strings.Trim(Strings.Left(firstName, Globals.BacLinkFields[Globals.FieldNumber.FirstName].ExportField.dbLength));
                lastName = Strings.Trim(Strings.Left(lastName, Globals.BacLinkFields[Globals.FieldNumber.LastName].ExportField.dbLength));
            }

            // ── 4. Apply field transforms ─────────────────────────────────────────
            for (int i = 1, loopTo8 = Globals.BacLinkFields.Length - 1; i <= loopTo8; i++)
            {
                // Organism, specimen type and location were coded above, and the test fields are
                // left out entirely, so this loop does not touch their CurrentCalnevioText.
                if (i != Globals.FieldNumber.TestMethod && i != Globals.FieldNumber.TestGuideline &&
                    i != Globals.FieldNumber.Organism && i != Globals.FieldNumber.SpecimenType && i != Globals.FieldNumber.Location)
                {
                    ref var fld = ref Globals.BacLinkFields[i];
                    string dummyStr1;

                    // TABLE and FILE fields go through DictionaryCodeLookup with empty dictionary
                    // arrays and the field's own index; every other field just uses its trimmed
                    // local value. Either way, workingString holds the result for this field only.
                    switch (fld.ExportField.CodeDictionary.DictListType)
                    {
                        case "TABLE":
                        case "FILE":
                            {
                                bool dummyBool1 = false;
                                bool dupCheck = true;
                                string dummyStr2 = string.Empty;
                                string dummyStr3 = string.Empty;
                                string dummyStr4 = string.Empty;
                                string dummyStr5 = string.Empty;
                                string dummyStr6 = string.Empty;
                                string dummyStr7 = string.Empty;
                                workingString = DictionaryCodeLookup(
                                    fld.ImportField.CurrentLocalValue, ref dummyArray1, ref dummyArray1,
                                    ref dummyStr2, ref i, string.Empty, ref dummyStr3, ref dummyStr4,
                                    ref dummyStr5, ref dummyBool1, ref dummyStr6, ref dummyStr7,
                                    dupCheck);
                                break;
                            }
                        default:
                            workingString = Strings.Trim(fld.ImportField.CurrentLocalValue);
                            break;
                    }

                    // dummyStr1 is the value cut to the export column length, e.g. a 12-character
                    // value with dbLength 10 keeps its first 10 characters. Most text cases write
                    // this, while the Age case reads the uncut workingString.
                    dummyStr1 = Strings.Trim(Strings.Left(workingString, fld.ExportField.dbLength));

                    switch (fld.ExportField.dbType)
                    {
                        // Date fields are parsed again from workingString here, so the specimen,
                        // birth, admission and finalized fields get their CurrentCalnevioDate a
                        // second time. The hidden data-entry date is always today, whatever the
                        // file says. continue skips the name-based switch below.
                        case "DATE":
                            {
                                if (fld.ExportField.dbName == CommonFields.Hidden.DateOfDataEntry)
                                    fld.ImportField.CurrentCalnevioDate = DateTime.Today;
                                else if (Globals.BaclinkConfig.ImportFile.FileFormat == BacLinkInputFileFormats.dBASE)
                                    DateTime.TryParseExact(workingString, "yyyyMMdd", null, DateTimeStyles.None, out fld.ImportField.CurrentCalnevioDate);
                                else
                                    fld.ImportField.CurrentCalnevioDate = DateFormatFix(workingString, fld.ImportField.DateField);
                                continue;
                            }
                        // Only the text TRUE, in any letter case, gives true; anything else,
                        // including empty, gives false.
                        case "BOOLEAN":
                            fld.ImportField.CurrentCalnevioBoolean = Strings.UCase(workingString) == "TRUE";
                            continue;
                    }

                    // Each field is matched on its export name. Where a case offers a fallback, a
                    // non-empty value from the file or a fixed value wins over the one derived
                    // above.
                    switch (fld.ExportField.dbName)
                    {
                        case var s when s == CommonFields.Hidden.Country_A:
                        case var s2 when s2 == CommonFields.Hidden.Laboratory:
                        case var s3 when s3 == CommonFields.Other.Comment:
                            fld.ImportField.CurrentCalnevioText = dummyStr1;
                            break;
                        // Identifiers get the same cut to export length as dummyStr1.
                        case var s when s == CommonFields.Origin.PatientID:
                        case var s2 when s2 == CommonFields.Specimen.SpecimenNumber:
                            fld.ImportField.CurrentCalnevioText = Strings.Trim(Strings.Left(workingString, fld.ExportField.dbLength));
                            break;
                        case var s when s == CommonFields.Origin.FullName:
                            fld.ImportField.CurrentCalnevioText = dummyStr1;
                            break;
                        case var s when s == CommonFields.Origin.LastName:
                            fld.ImportField.CurrentCalnevioText = !string.IsNullOrEmpty(dummyStr1) ? dummyStr1 : lastName;
                            break;
                        case var s when s == CommonFields.Origin.FirstName:
                            fld.ImportField.CurrentCalnevioText = !string.IsNullOrEmpty(dummyStr1) ? dummyStr1 : firstName;
                            break;
                        case var s when s == CommonFields.Location.Department:
                            fld.ImportField.CurrentCalnevioText = !string.IsNullOrEmpty(dummyStr1) ? dummyStr1 : dept;
                            break;
                        case var s when s == CommonFields.Location.Institution:
                            fld.ImportField.CurrentCalnevioText = !string.IsNullOrEmpty(dummyStr1) ? dummyStr1 : country_A;
                            break;
                        case var s when s == CommonFields.Location.WardType:
                            fld.ImportField.CurrentCalnevioText = !string.IsNullOrEmpty(dummyStr1) ? dummyStr1 : country_B;
                            break;
                        // When the field has no value of its own, the specimen lookup's numeric
                        // code is used, and 0, meaning that lookup gave nothing, becomes empty
                        // rather than the text 0.
                        case var s when s == CommonFields.Hidden.SpecimenTypeNumeric:
                            if (!string.IsNullOrEmpty(dummyStr1))
                                fld.ImportField.CurrentCalnevioText = dummyStr1;
                            else
                            {
                                fld.ImportField.CurrentCalnevioText = calnevioSpecimenType.ToInvariant();
                                if (fld.ImportField.CurrentCalnevioText == "0")
                                    fld.ImportField.CurrentCalnevioText = string.Empty;
                            }
                            break;
                        // Falls back on whatever the organism lookup returned in calnevioGram.
                        case var s when s == CommonFields.Hidden.OrganismType:
                            fld.ImportField.CurrentCalnevioText = !string.IsNullOrEmpty(dummyStr1) ? dummyStr1 : calnevioGram;
                            break;

                        // ageGroup is set only in the Age case below, so this fallback is empty
                        // unless the Age field is handled before PatientType.
                        case var s when s == CommonFields.Origin.PatientType:
                            fld.ImportField.CurrentCalnevioText = !string.IsNullOrEmpty(dummyStr1) ? dummyStr1 : ageGroup;
                            break;
                        case var s when s == CommonFields.Origin.Age:
                            {
                                string resultAge = string.Empty;
                                // Age comes from the dates only when both fields are configured
                                // and both parsed to something other than MinValue; otherwise the
                                // field's own text age is read in the else branch.
                                if (fn2.DateOfBirth > 0 && fn2.SpecimenDate > 0 && dateOfBirth != DateTime.MinValue && dateSpecimen != DateTime.MinValue)
                                {
                                    // A birth date after the specimen date raises a
                                    // ConversionMessage naming both dates and the current specimen
                                    // and patient numbers. The calculation below then yields a
                                    // negative k, which no case of the sign switch handles, so age
                                    // and age group stay empty.
                                    if (dateOfBirth > dateSpecimen)
                                    {
                                        string errMsg = TorroTec_Resources.Resources.TheSpecimenDatePrecedesTheDateOfBirth + " " +
                                            TorroTec_Resources.Resources.DateOfBirth + " = " + dateOfBirth.ToString(DateFormatStrings.ThreeLetterMonth) + ", " +
                                            TorroTec_Resources.Resources.SpecimenDate + " = " + dateSpecimen.ToString(DateFormatStrings.ThreeLetterMonth) + ", " +
                                            TorroTec_Resources.Resources.SpecimenNumber + " = " + s_currentSpecimenNumber + ", " +
                                            TorroTec_Resources.Resources.IdentificationNumber + " = " + s_currentPatientNumber;
                                        ConversionMessage?.Invoke(errMsg);
                                        resultAge = string.Empty;
                                    }
                                    // DateDiff by year counts the year boundaries crossed, and one
                                    // is taken off when the specimen falls before the birthday in
                                    // the specimen's year, giving completed years. For example, a
                                    // birth in month 6 and a specimen in month 3 five calendar
                                    // years later gives 5, then 4.
                                    k = Convert.ToInt32(DateAndTime.DateDiff(DateInterval.Year, dateOfBirth,
                                        dateSpecimen, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1));
                                    if (dateSpecimen < DateAndTime.DateSerial(Thread.CurrentThread.CurrentCulture.Calendar.GetYear(dateSpecimen),
                                        Thread.CurrentThread.CurrentCulture.Calendar.GetMonth(dateOfBirth),
                                        Thread.CurrentThread.CurrentCulture.Calendar.GetDayOfMonth(dateOfBirth)))
                                        k -= 1;

                                    // Zero completed years goes on to months and days; any
                                    // positive count is written as a bare number of years.
                                    switch (Math.Sign(k))
                                    {
                                        case 0:
                                            // Months are counted the same way: boundaries crossed,
                                            // less one when the specimen's day of month is before
                                            // the birth day. Born on the 20th and sampled on the
                                            // 10th three month boundaries later gives 2, written
                                            // 2m. With zero months, the age is the plain day
                                            // difference, written with d.
                                            k = Convert.ToInt32(DateAndTime.DateDiff(DateInterval.Month, dateOfBirth,
                                                dateSpecimen, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1));
                                            if (dateSpecimen < DateAndTime.DateSerial(Thread.CurrentThread.CurrentCulture.Calendar.GetYear(dateSpecimen),
                                                Thread.CurrentThread.CurrentCulture.Calendar.GetMonth(dateSpecimen),
                                                Thread.CurrentThread.CurrentCulture.Calendar.GetDayOfMonth(dateOfBirth)))
                                                k -= 1;
                                            if (k == 0)
                                            {
                                                k = Convert.ToInt32(DateAndTime.DateDiff(DateInterval.Day, dateOfBirth,
                                                    dateSpecimen, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1));
                                                resultAge = k.ToString() + "d";
                                            }
                                            else
                                            {
                                                resultAge = k.ToString() + "m";
                                            }
                                            break;
                                        case 1:
                                            resultAge = k.ToString();
                                            break;
                                    }

                                    // The group is read from the unit suffix: days give Newborn;
                                    // months give Pediatric, or Newborn for 0m; w gives no group;
                                    // a bare year count from 0 to 18 gives Pediatric and anything
                                    // else Adult. Conversion.Val reads the leading number, so Val
                                    // of 2m is 2.
                                    if (string.IsNullOrEmpty(resultAge))
                                        ageGroup = string.Empty;
                                    else
                                    {
                                        switch (Strings.Right(resultAge, 1))
                                        {
                                            case "d":
                                                ageGroup = PatientTypes.Newborn.Code;
                                                break;
                                            case "m":
                                                if (Conversion.Val(resultAge) > 0d)
                                                    ageGroup = PatientTypes.Pediatric.Code;
                                                else
                                                    ageGroup = PatientTypes.Newborn.Code;
                                                break;
                                            case "w":
                                                ageGroup = string.Empty;
                                                break;
                                            default:
                                                double years = Conversion.Val(resultAge);
                                                if (0d <= years && years <= 18d)
                                                    ageGroup = PatientTypes.Pediatric.Code;
                                                else
                                                    ageGroup = PatientTypes.Adult.Code;
                                                break;
                                        }
                                    }
                                }
                                else if (!string.IsNullOrEmpty(workingString))
                                {
                                    // The text path accepts values that are numeric after swapping
                                    // comma and dot either way, or whose first character is
                                    // numeric, such as 3m or 14 weeks. This path never sets
                                    // ageGroup.
                                    if (Information.IsNumeric(workingString.Replace(",", ".")) ||
                                        Information.IsNumeric(workingString.Replace(".", ",")) ||
                                        Information.IsNumeric(Strings.Left(workingString, 1)))
                                    {
                                        // The multiple-field delimiter is removed first.
                                        // Conversion.Val takes only the leading number, so 14 m
                                        // gives 14, which Convert.ToInt32 rounds to an int.
                                        workingString = workingString.Replace(BacLinkConfigurationLibrary.MultipleFieldOutputDelimiter, "");
                                        if (Conversion.Val(workingString) <= 130d)
                                            k = Convert.ToInt32(Conversion.Val(workingString));
                                        else
                                            k = int.MaxValue;
                                        ageUnit = string.Empty;
                                        // The unit is the first character, lowercased, that
                                        // s_lowercaseAtoZ matches. With no such character the unit
                                        // stays empty and the value counts as years.
                                        for (c = 1; c <= Strings.Len(workingString); c++)
                                        {
                                            t = Strings.Mid(workingString, c, 1);
                                            valueFound = false;
                                            if (s_lowercaseAtoZ.IsMatch(Strings.LCase(t)))
                                            {
                                                ageUnit = Strings.LCase(t);
                                                valueFound = true;
                                            }
                                            if (valueFound) break;
                                        }
                                        // Each unit has its own range, and out-of-range values
                                        // leave the age empty: days up to 31, e.g. 10d; months 0
                                        // to 12 kept as months, while 13 to 23 become one year, so
                                        // 14 m gives 1; weeks, marked w or s, up to 52; plain
                                        // years from 0 to 149.
                                        switch (ageUnit)
                                        {
                                            case "d":
                                                if (k > 31) break;
                                                resultAge = k.ToString() + "d";
                                                break;
                                            case "m":
                                                if (0 <= k && k <= 12)
                                                    resultAge = k.ToString() + "m";
                                                else if (13 <= k && k <= 23)
                                                    resultAge = "1";
                                                else
                                                    resultAge = string.Empty;
                                                break;
                                            case "w":
                                            case "s":
                                                if (k > 52) break;
                                                resultAge = k.ToString() + "w";
                                                break;
                                            default:
                                                if (k >= 0 && k < 150)
                                                    resultAge = k.ToString();
                                                break;
                                        }
                                    }
                                }
                                // An empty result clears the Age output for this row.
                                fld.ImportField.CurrentCalnevioText = resultAge;
                                break;
                            }

                        // Sex and the resistance flags, including those filled from the organism
                        // markers above, are coded through DictionaryCodeLookup with empty
                        // dictionary arrays and the field's own index i, passed by reference.
                        case var s when s == CommonFields.Microbiology.Organism:
                        case var s2 when s2 == CommonFields.Specimen.SpecimenType:
                        case var s3 when s3 == CommonFields.Location.Ward:
                        case var s4 when s4 == CommonFields.Origin.Sex:
                        case var s5 when s5 == CommonFields.Microbiology.BetaLactamase:
                        case var s6 when s6 == CommonFields.Microbiology.ESBL:
                        case var s7 when s7 == CommonFields.Microbiology.InducibleClindamycinResistance:
                        case var s8 when s8 == CommonFields.Microbiology.MRSA:
                        case var s9 when s9 == CommonFields.Microbiology.VRE:
                        case var s10 when s10 == CommonFields.Microbiology.MrsaScreeningTest:
                        case var s11 when s11 == CommonFields.Microbiology.BLNAR:
                        case var s12 when s12 == CommonFields.Microbiology.CarbapenemResistance:
                        case var s13 when s13 == CommonFields.Microbiology.AmpC:
                            {
                                bool dummyBool1 = false;
                                bool dupCheck = true;
                                string dummyStr2 = string.Empty;
                                string dummyStr3 = string.Empty;
                                string dummyStr4 = string.Empty;
                                string dummyStr5 = string.Empty;
                                string dummyStr6 = string.Empty;
                                string dummyStr7 = string.Empty;
                                fld.ImportField.CurrentCalnevioText = DictionaryCodeLookup(
                                    workingString, ref dummyArray1, ref dummyArray1,
                                    ref dummyStr2, ref i, string.Empty, ref dummyStr3, ref dummyStr4,
                                    ref dummyStr5, ref dummyBool1, ref dummyStr6, ref dummyStr7,
                                    dupCheck);
                                break;
                            }

                        // Any other field gets the trimmed value cut to export length.
                        default:
                            fld.ImportField.CurrentCalnevioText = dummyStr1;
                            break;
                    }
                }
            }

            // ── InFARM overrides ──────────────────────────────────────────────────
            if (BacLinkInputFileFormats.InFARM_Exports.Contains(Globals.BaclinkConfig.ImportFile.FileFormat))
            {
                // For InFARM export formats, each non-empty override replaces both the local and
                // the output value of its field. This runs last, so it wins over file values,
                // fixed values and everything computed above.
                if (!string.IsNullOrEmpty(s_inFARMDataYearOverride) && fn2.DataYear > 0)
                {
                    ref var icf = ref Globals.BacLinkFields[fn2.DataYear].ImportField;
                    icf.CurrentLocalValue = s_inFARMDataYearOverride;
                    icf.CurrentCalnevioText = s_inFARMDataYearOverride;
                }

                if (!string.IsNullOrEmpty(s_inFARMDataRepresentativenessOverride) && fn2.DataRepresentativeness > 0)
                {
                    ref var icf = ref Globals.BacLinkFields[fn2.DataRepresentativeness].ImportField;
                    icf.CurrentLocalValue = s_inFARMDataRepresentativenessOverride;
                    icf.CurrentCalnevioText = s_inFARMDataRepresentativenessOverride;
                }

                if (!string.IsNullOrEmpty(s_inFARMSurveillanceProgramOverride) && fn2.SurveillanceProgram > 0)
                {
                    ref var icf = ref Globals.BacLinkFields[fn2.SurveillanceProgram].ImportField;
                    icf.CurrentLocalValue = s_inFARMSurveillanceProgramOverride;
                    icf.CurrentCalnevioText = s_inFARMSurveillanceProgramOverride;
                }
            }
        }
    }
}
