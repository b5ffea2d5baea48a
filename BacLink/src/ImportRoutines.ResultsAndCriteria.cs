/*
 * Normalizes raw antimicrobial result text into a numeric value plus a canonical string, and
 * evaluates an import record against a list of selection criteria. GetDrugResultValue rewrites the
 * caller's string through its ref parameter and returns the number used for interpretation, or 0
 * when there is no usable number. CalculateStartEndAge turns the age bounds of the first Age
 * criterion into fractional years, the same unit the age test in CheckTextAndDateCriteria compares
 * against. Criteria arrays are read from index 1. DefineDateFormat fills a Type_ImportDate from a
 * user format pattern, and CheckDateText validates and reformats a date typed into a form.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static BacLink.MainModule;

namespace BacLink
{
    internal static partial class ImportRoutines
    {
        #region "Get Drug Result"

        /// <summary>
        /// Returns the numeric reading (a disk diameter in millimetres, or an MIC value), or 0 when
        /// the text holds nothing usable. It also rewrites drugResultString in place to a canonical
        /// form such as "&lt;=0.5", "&gt;16" or "22", so the caller gets both a number and a
        /// display string. theTestMethod selects the branch: 0 for disk, 1 or 2 for MIC-style
        /// results. Any other method value only normalizes the text and returns 0.
        /// </summary>
        private static float GetDrugResultValue(ref string drugResultString, int theTestMethod)
        {
            float realDiameterValue;

            // The dictionary lookup below takes this empty array by ref in two argument positions.
            var resultDictList = Array.Empty<TorroTec.DictionaryInfoEntry>();

            // Upper-casing and trimming the caller's string makes the sign and text comparisons
            // below insensitive to case and surrounding blanks.
            drugResultString = Strings.UCase(Strings.Trim(drugResultString));
            // Conversion.Val reads only a period as the decimal separator, so "0,5" must become
            // "0.5" or it would parse as 0.
            drugResultString = drugResultString.Replace(",", ".");
            // Reversed operators are put in the standard order so the first two characters can be
            // tested as "<=" or ">=" further down.
            drugResultString = drugResultString.Replace("=<", "<=");
            drugResultString = drugResultString.Replace("=>", ">=");
            // These character codes are rewritten to the two-character operators that the sign
            // parsing below expects.
            drugResultString = drugResultString.Replace(Conversions.ToString(Strings.Chr(242)), ">=");
            drugResultString = drugResultString.Replace(Conversions.ToString(Strings.Chr(243)), "<=");
            drugResultString = drugResultString.Replace(Conversions.ToString(Strings.Chr(242)), ">=");
            drugResultString = drugResultString.Replace(Conversions.ToString(Strings.Chr(243)), "<=");
            drugResultString = drugResultString.Replace(Conversions.ToString(Strings.Chr(129)) + Strings.Chr(133), ">=");
            drugResultString = drugResultString.Replace(Conversions.ToString(Strings.Chr(129)) + Strings.Chr(134), "<=");
            // Typographic less-or-equal and greater-or-equal signs are also mapped to their
            // two-character forms.
            drugResultString = drugResultString.Replace("≤", "<=");
            drugResultString = drugResultString.Replace("≥", ">=");
            // Under this configuration every bare "<" becomes "<=". An existing "<=" first turns
            // into "<==", and the second replace folds it back. For example, "<2" becomes "<=2",
            // and "<=2" stays "<=2".
            if (Globals.BaclinkConfig.CountryCode == "USA" && Globals.BaclinkConfig.LaboratoryCode == "NAR")
            {
                drugResultString = drugResultString.Replace("<", "<=");
                drugResultString = drugResultString.Replace("<==", "<=");
            }

            // These two exact values are rewritten as open-ended results, so they take the ">"
            // branch below. "501" becomes ">500" and "1001" becomes ">1000".
            if (drugResultString == "501")
            {
                drugResultString = ">500";
            }

            if (drugResultString == "1001")
            {
                drugResultString = ">1000";
            }

            // The first character decides the path. Empty input returns 0 at once. A sign or a
            // leading period goes on to numeric parsing. Any other non-digit is treated as a coded
            // text result. Digits fall through the switch unchanged.
            switch (Strings.Left(drugResultString, 1) ?? "")
            {
                case "":
                    {
                        return default;
                    }

                case ".":
                case "<":
                case ">":
                case "=":
                    break;

                // A leading character that fails s_decimalDigitRegex sends the whole string to
                // DictionaryCodeLookup under "ANTIBIOTIC RESULT". The method then returns 0,
                // because no numeric value exists.
                case { } _ when !s_decimalDigitRegex.IsMatch(Strings.Left(drugResultString, 1)):
                    {
                        var lookupText1 = string.Empty;
                        var lookupIndex = 0;
                        var lookupText2 = string.Empty;
                        var lookupText3 = string.Empty;
                        var lookupText4 = string.Empty;
                        var lookupFlag = false;
                        var lookupText5 = string.Empty;
                        var lookupText6 = string.Empty;
                        DictionaryCodeLookup(drugResultString, ref resultDictList, ref resultDictList, ref lookupText1, ref lookupIndex, "ANTIBIOTIC RESULT", ref lookupText2, ref lookupText3, ref lookupText4, ref lookupFlag, ref lookupText5, ref lookupText6, true);

                        return default;
                    }
            }

            switch (theTestMethod)
            {
                // Disk diffusion: the value is kept only if it is a plausible diameter between 6
                // and 80 mm inclusive.
                case 0: // Disk diffusion
                    {
                        // For this country code, a reading of "1" is turned into "0" so it goes
                        // through the zero-diameter handling below.
                        if (Strings.UCase(Globals.BaclinkConfig.CountryCode) == "BLZ" && drugResultString == "1") // added this check to allow BLZ to have 0's
                        {
                            drugResultString = "0";
                        }

                        // A zero diameter becomes the configured substitute ("6", or "9" under the
                        // NEOSENSITAB-DK guideline) when DiskZeroIsSixMM is set. Otherwise it is
                        // blanked, which parses as 0, falls outside the range and returns 0.
                        if (drugResultString == "0")
                        {
                            if (Globals.BaclinkConfig.DiskZeroIsSixMM)
                            {
                                drugResultString = Globals.BaclinkConfig.ImportFile.TestGuidelines != "NEOSENSITAB-DK" ? "6" : "9";
                            }
                            else
                            {
                                drugResultString = string.Empty;
                            }
                        }

                        // Val stops at the first character it cannot read. For example, "22MM"
                        // gives 22 and "18.6" gives 18.6.
                        realDiameterValue = Convert.ToSingle(Conversion.Val(drugResultString));
                        if (realDiameterValue is >= 6f and <= 80f)
                        {
                            // The stored string is rounded to a whole millimetre while the
                            // unrounded value is returned. "18.6" is stored as "19" and 18.6 is
                            // returned. Convert.ToInt32 rounds halves to even, so "12.5" is stored
                            // as "12".
                            drugResultString = System.Convert.ToInt32(realDiameterValue).ToString();
                            return realDiameterValue;
                        }

                        // Values outside 6 to 80 leave the normalized text in drugResultString and
                        // end with a return of 0.
                        break;
                    }

                case 1: // ETEST
                case 2: // Microdilution
                    {
                        string subString;
                        string criteriaString;
                        float resultValue;
                        // The second character tells a two-character operator ("<=", ">=") from a
                        // one-character one.
                        var secondCharacter = Strings.Mid(drugResultString, 2, 1) ?? "";
                        switch (Strings.Left(drugResultString, 1) ?? "")
                        {
                            case "<":
                                {
                                    // "<=" keeps the number as it is. For example, "<=0.5" gives
                                    // 0.5 for both the returned value and the stored value, and is
                                    // stored as "<=0.5".
                                    if (secondCharacter == "=")
                                    {
                                        subString = Strings.Mid(drugResultString, 3);
                                        realDiameterValue = Convert.ToSingle(Conversion.Val(subString));
                                        resultValue = Convert.ToSingle(Conversion.Val(subString));
                                    }
                                    else
                                    {
                                        // A strict "<" is halved into the next lower value with
                                        // "<=". For example, "<8" returns 4 and is stored as
                                        // "<=4".
                                        subString = Strings.Mid(drugResultString, 2);
                                        realDiameterValue = Convert.ToSingle(Conversion.Val(subString)) / 2f;
                                        resultValue = Convert.ToSingle(Conversion.Val(subString)) / 2f;
                                    }

                                    criteriaString = "<=";
                                    break;
                                }

                            case ">":
                                {
                                    if (secondCharacter == "=")
                                    {
                                        subString = Strings.Mid(drugResultString, 3);
                                        realDiameterValue = Convert.ToSingle(Conversion.Val(subString));
                                        resultValue = Convert.ToSingle(Conversion.Val(subString)) / 2f;
                                    }
                                    else
                                    {
                                        // A strict ">" keeps the stored number but doubles the
                                        // returned value. For example, ">16" is stored as ">16"
                                        // and returns 32.
                                        subString = Strings.Mid(drugResultString, 2);
                                        realDiameterValue = Convert.ToSingle(Conversion.Val(subString)) * 2f;
                                        resultValue = Convert.ToSingle(Conversion.Val(subString));
                                    }

                                    criteriaString = ">";
                                    break;
                                }

                            // A leading "=" only marks an exact value, so it is dropped. "=2" is
                            // stored as "2" and returns 2.
                            case "=":
                                {
                                    subString = Strings.Mid(drugResultString, 2);
                                    resultValue = Convert.ToSingle(Conversion.Val(subString));
                                    criteriaString = string.Empty;
                                    realDiameterValue = resultValue;
                                    break;
                                }

                            default:
                                {
                                    // A plain number has no comparison sign. "4" is stored as "4"
                                    // and returns 4.
                                    subString = drugResultString;
                                    resultValue = Convert.ToSingle(Conversion.Val(subString));
                                    criteriaString = string.Empty;
                                    realDiameterValue = resultValue;
                                    break;
                                }
                        }

                        // An unsigned value of at least 4 that ends in ".1" or ".5" is read as
                        // "greater than". It is rounded and given ">". "8.1" becomes ">8".
                        // Math.Round rounds halves to even, so "4.5" becomes ">4" and "16.5"
                        // becomes ">16". Values below 4, such as "0.5", stay as they are.
                        if (string.IsNullOrEmpty(criteriaString) && resultValue >= 4f)
                        {
                            if (Strings.Right(drugResultString, 2) == ".1" || Strings.Right(drugResultString, 2) == ".5")
                            {
                                resultValue = (int)Math.Round(resultValue);
                                criteriaString = ">";
                            }
                        }

                        // The canonical string is rebuilt from the sign and the ToInvariant text
                        // of resultValue, so any extra characters after the number are dropped.
                        drugResultString = criteriaString + Strings.Trim(TorroTec.NumericExtensions.ToInvariant(resultValue));

                        // Only MIC values greater than 0 and at most 2048 return a number. Outside
                        // that range the rebuilt string is kept and 0 is returned.
                        if (resultValue > 0 && resultValue <= 2048)
                        {
                            return realDiameterValue;
                        }

                        break;
                    }
            }

            // Reached after an out-of-range value or an unrecognized test method.
            return default;
        }

        #endregion

        #region "Check Criteria"

        /// <summary>
        /// Finds the first criterion whose field exports to the Age column and converts its
        /// StartAge and EndAge text into fractional years in the two ref arguments. A unit suffix
        /// of m, d or w (in either case) gives months, days or weeks; any other bound is in years,
        /// as the criteria form stores it ("0" to "150").
        /// When no Age criterion exists, the ref arguments are left as the caller passed them.
        /// </summary>
        private static void CalculateStartEndAge(TorroTec.Criteria[] theCriteria,
            TorroTec.Type_ImportExportFields[] theBacLinkFields, ref float theStartAge, ref float theEndAge)
        {
            // Entries are read from index 1, and index 0 is never examined. The loop stops after
            // the first Age criterion, so any later Age criteria have no effect.
            for (int indexNonStrict = 1, lastCriteria = Information.UBound(theCriteria); indexNonStrict <= lastCriteria; indexNonStrict++)
            {
                var exitFor = false;

                // A field number of -1 means the criterion is not bound to an import field, so it
                // is skipped.
                if (theCriteria[indexNonStrict].VariableFieldNumber != -1)
                {
                    var exportField =
                        theBacLinkFields[theCriteria[indexNonStrict].VariableFieldNumber].ExportField.dbName;
                    if ((exportField ?? "") == (TorroTec.CommonFields.Origin.Age ?? ""))
                    {
                        // Val reads the leading number and ignores the unit letter. For example,
                        // "18m" gives 18, and the "m" case sets 18 / 12 = 1.5 years.
                        int tempInt = System.Convert.ToInt32(Conversion.Val(theCriteria[indexNonStrict].StartAge));
                        // Months divide by 12, days by 365 and weeks by 52. For example, "6w"
                        // gives about 0.115 years.
                        switch (Strings.LCase(Strings.Right(theCriteria[indexNonStrict].StartAge, 1)) ?? "")
                        {
                            case "m":
                                {
                                    theStartAge = tempInt / 12f;
                                    break;
                                }

                            case "d":
                                {
                                    theStartAge = tempInt / 365f;
                                    break;
                                }

                            case "w":
                                {
                                    theStartAge = tempInt / 52f;
                                    break;
                                }

                            default:
                                {
                                    theStartAge = tempInt;
                                    break;
                                }
                        }

                        // The upper bound uses the same unit rules. For example, "2d" gives 2 /
                        // 365, about 0.0055 years.
                        tempInt = System.Convert.ToInt32(Conversion.Val(theCriteria[indexNonStrict].EndAge));
                        switch (Strings.LCase(Strings.Right(theCriteria[indexNonStrict].EndAge, 1)) ?? "")
                        {
                            case "m":
                                {
                                    theEndAge = tempInt / 12f;
                                    break;
                                }

                            case "d":
                                {
                                    theEndAge = tempInt / 365f;
                                    break;
                                }

                            case "w":
                                {
                                    theEndAge = tempInt / 52f;
                                    break;
                                }

                            default:
                                {
                                    theEndAge = tempInt;
                                    break;
                                }
                        }

                        exitFor = true;
                    }
                }

                if (exitFor)
                {
                    break;
                }
            }
        }

        // Checks the values of Text and Date fields
        // to see if they meet the criteria 
        private static void CheckTextAndDateCriteria(TorroTec.Criteria[] theCriteria, bool theOrCriteria, TorroTec.Type_ImportExportFields[] theDataFields, ref bool ifMeetsTextAndDateCriteria, float theAgeStartValue, float theAgeEndValue)
        {
            // @in holds the record's value for the current criterion, and valueMeetsCriterion
            // records whether that value matched the criterion. Both are reset for every criterion
            // from index 1 to the last.
            var @in = string.Empty;
            var valueMeetsCriterion = false;

            // The running verdict starts from the passed-in flag and is then updated per
            // criterion, according to AND or OR mode.
            bool meetsCriteria = ifMeetsTextAndDateCriteria;
            var exitCriteria = false;
            for (int indexNonStrict = 1, lastCriteria = Information.UBound(theCriteria); indexNonStrict <= lastCriteria; indexNonStrict++)
            {
                var criteriaEntry = theCriteria[indexNonStrict];
                @in = string.Empty;

                // The criterion's field number selects both the export definition (name and type)
                // and the current import value in theDataFields.
                var CriteriaDbName = theDataFields[criteriaEntry.VariableFieldNumber].ExportField.dbName;
                var CriteriaDBType = theDataFields[criteriaEntry.VariableFieldNumber].ExportField.dbType;

                switch (CriteriaDBType ?? "")
                {
                    case "TEXT":
                        {
                            if (!Globals.DoubleByteSystem)
                            {
                                // Text is cut to the export field's length before comparison. On
                                // double-byte systems LeftDoubleByte does the cutting instead. A
                                // value longer than the field is therefore matched only on its
                                // leading part.
                                @in = Strings.Left(theDataFields[criteriaEntry.VariableFieldNumber].ImportField.CurrentCalnevioText, theDataFields[criteriaEntry.VariableFieldNumber].ExportField.dbLength);
                            }
                            else
                            {
                                @in = LeftDoubleByte(theDataFields[criteriaEntry.VariableFieldNumber].ImportField.CurrentCalnevioText, theDataFields[criteriaEntry.VariableFieldNumber].ExportField.dbLength);
                            }

                            break;
                        }

                    case "DATE":
                        {
                            // For dates only presence matters here. An unset date
                            // (DateTime.MinValue) gives an empty @in, and any other date gives a
                            // non-empty marker. The range test itself is done further down.
                            if (theDataFields[criteriaEntry.VariableFieldNumber].ImportField.CurrentCalnevioDate ==
                                DateTime.MinValue)
                            {
                                @in = string.Empty;
                            }
                            else
                            {
                                @in = "exists";
                            }

                            break;
                        }
                }

                // An empty or missing value never matches. Whether that keeps or fails the record
                // then depends on ExcludeIsolate below.
                if (string.IsNullOrEmpty(@in))
                {
                    valueMeetsCriterion = false;
                }
                else
                {
                    switch (CriteriaDBType ?? "")
                    {
                        case "TEXT":
                            {
                                if ((CriteriaDbName ?? "") ==
                                    (TorroTec.CommonFields.Origin.Age ?? ""))
                                {
                                    // The age text is read as a number plus an optional unit
                                    // suffix. "6m" gives 6 / 12 = 0.5 years, and a bare "40" is
                                    // taken as 40 years.
                                    var Age_valueNonStrict = System.Convert.ToInt32(Conversion.Val(@in));
                                    float Age_Years;
                                    switch (Strings.LCase(Strings.Right(@in, 1)) ?? "")
                                    {
                                        case "m":
                                            {
                                                Age_Years = Age_valueNonStrict / 12f;
                                                break;
                                            }

                                        case "d":
                                            {
                                                Age_Years = Age_valueNonStrict / 365f;
                                                break;
                                            }

                                        case "w":
                                            {
                                                Age_Years = Age_valueNonStrict / 52f;
                                                break;
                                            }

                                        default:
                                            {
                                                Age_Years = Age_valueNonStrict;
                                                break;
                                            }
                                    }

                                    // Both bounds are inclusive. With bounds 0 and 1, an age of
                                    // "12m" (1.0 year) matches and "13m" does not.
                                    if (Age_Years >= theAgeStartValue && Age_Years <= theAgeEndValue)
                                    {
                                        valueMeetsCriterion = true;
                                    }
                                    else
                                    {
                                        valueMeetsCriterion = false;
                                    }
                                }
                                else if (Strings.InStr(criteriaEntry.TextValues, "*", CompareMethod.Binary) == 0)
                                {
                                    // Without wildcards, TextValues is a tab-delimited list, and a
                                    // match needs the whole value between two tabs, ignoring case.
                                    // For example, "\tBLOOD\tURINE\t" matches "urine" but not
                                    // "URIN".
                                    if (Strings.InStr(Strings.UCase(criteriaEntry.TextValues), "\t" + Strings.UCase(@in) + "\t", CompareMethod.Binary) != 0)
                                    {
                                        valueMeetsCriterion = true;
                                    }
                                    else
                                    {
                                        valueMeetsCriterion = false;
                                    }
                                }
                                else
                                {
                                    // With wildcards, the list is split on tabs and the first and
                                    // last pieces are skipped. These are the empty pieces before
                                    // the leading tab and after the trailing tab. The first item
                                    // that matches ends the loop.
                                    var criteriaValues = Strings.Split(criteriaEntry.TextValues, "\t", -1, CompareMethod.Binary);
                                    valueMeetsCriterion = false;
                                    for (int ficolloopNonStrict = 1, lastValue = Information.UBound(criteriaValues) - 1; ficolloopNonStrict <= lastValue; ficolloopNonStrict += 1)
                                    {
                                        if (!string.IsNullOrEmpty(criteriaValues[ficolloopNonStrict]))
                                        {
                                            var startWildCard = false;
                                            var endWildCard = false;
                                            // InStr finds only the first "*". An item whose first
                                            // "*" is neither its first nor its last character,
                                            // including an item with no "*" at all, gets a plain
                                            // containment test. That test asks whether the item
                                            // text contains the input value.
                                            if (Strings.InStr(criteriaValues[ficolloopNonStrict], "*", CompareMethod.Binary) != 1 && Strings.InStr(criteriaValues[ficolloopNonStrict], "*", CompareMethod.Binary) != Strings.Len(criteriaValues[ficolloopNonStrict]))
                                            {
                                                if (Strings.InStr(Strings.UCase(criteriaValues[ficolloopNonStrict]), Strings.UCase(@in), CompareMethod.Binary) != 0)
                                                {
                                                    valueMeetsCriterion = true;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                // A leading "*" means the value must end with the
                                                // rest of the item. A trailing "*" means it must
                                                // start with the rest. Both together mean it must
                                                // contain the middle part.
                                                if (Strings.Left(criteriaValues[ficolloopNonStrict], 1) == "*")
                                                {
                                                    startWildCard = true;
                                                }

                                                if (Strings.Right(criteriaValues[ficolloopNonStrict], 1) == "*")
                                                {
                                                    endWildCard = true;
                                                }

                                                string subString;

                                                if (startWildCard)
                                                {
                                                    if (endWildCard) // contains wildcards - so contains
                                                    {
                                                        // "*COLI*" gives "COLI", which matches any value
                                                        // containing it, ignoring case, such as "E. coli".
                                                        subString = Strings.Mid(criteriaValues[ficolloopNonStrict], 2, Strings.Len(criteriaValues[ficolloopNonStrict]) - 2);
                                                        if (Strings.InStr(Strings.UCase(@in), Strings.UCase(subString), CompareMethod.Binary) != 0)
                                                        {
                                                            valueMeetsCriterion = true;
                                                            break;
                                                        }
                                                    }
                                                    else // ends with
                                                    {
                                                        // "*COLI" checks the value's last four characters
                                                        // against "COLI", ignoring case under invariant
                                                        // culture rules. A non-matching item continues to
                                                        // the next list item.
                                                        subString = Strings.Mid(criteriaValues[ficolloopNonStrict], 2);
                                                        if (!StringComparer.InvariantCultureIgnoreCase.Equals(Strings.Right(@in, Strings.Len(subString)), subString))
                                                        {
                                                            continue;
                                                        }

                                                        valueMeetsCriterion = true;
                                                        break;
                                                    }
                                                }
                                                else // starts with
                                                {
                                                    // "STAPH*" checks the value's first five characters
                                                    // against "STAPH", ignoring case.
                                                    subString = Strings.Left(criteriaValues[ficolloopNonStrict], Strings.Len(criteriaValues[ficolloopNonStrict]) - 1);
                                                    if (StringComparer.InvariantCultureIgnoreCase.Equals(Strings.Left(@in, Strings.Len(subString)), subString))
                                                    {
                                                        valueMeetsCriterion = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                break;
                            }

                        case "DATE":
                            {
                                // A date matches when it is set and lies within StartDate to
                                // EndDate, with both ends inclusive.
                                if (theDataFields[criteriaEntry.VariableFieldNumber].ImportField.CurrentCalnevioDate != DateTime.MinValue && theDataFields[theCriteria[indexNonStrict].VariableFieldNumber].ImportField.CurrentCalnevioDate >= theCriteria[indexNonStrict].StartDate & theDataFields[theCriteria[indexNonStrict].VariableFieldNumber].ImportField.CurrentCalnevioDate <= theCriteria[indexNonStrict].EndDate)
                                {
                                    valueMeetsCriterion = true;
                                }
                                else
                                {
                                    valueMeetsCriterion = false;
                                }

                                break;
                            }

                        default:
                            {
                                // Field types other than TEXT and DATE use the same whole-item
                                // tab-delimited match as plain text.
                                if (Strings.InStr(Strings.UCase(criteriaEntry.TextValues), "\t" + Strings.UCase(@in) + "\t", CompareMethod.Binary) != 0)
                                {
                                    valueMeetsCriterion = true;
                                }
                                else
                                {
                                    valueMeetsCriterion = false;
                                }

                                break;
                            }
                    }
                } // If Len(@in) > 0

                // AND mode: a criterion fails the record when it matches but is an exclusion, or
                // when it does not match and is an inclusion. The loop stops at the first failure.
                if (!theOrCriteria)
                {
                    if (valueMeetsCriterion)
                    {
                        if (criteriaEntry.ExcludeIsolate)
                        {
                            meetsCriteria = false;
                        }
                    }
                    else if (!criteriaEntry.ExcludeIsolate)
                    {
                        meetsCriteria = false;
                    }

                    if (!meetsCriteria)
                    {
                        exitCriteria = true; // exit the for as soon as we don't meet a criteria
                    }
                }
                else
                {
                    // OR mode: a criterion is satisfied when it matches and is not an exclusion,
                    // or when it does not match and is an exclusion. The loop stops at the first
                    // satisfied criterion, so the verdict reflects the last criterion evaluated.
                    if (valueMeetsCriterion)
                    {
                        if (criteriaEntry.ExcludeIsolate)
                        {
                            meetsCriteria = false;
                        }
                        else
                        {
                            meetsCriteria = true;
                        }
                    }
                    else if (!criteriaEntry.ExcludeIsolate)
                    {
                        meetsCriteria = false;
                    }
                    else
                    {
                        meetsCriteria = true;
                    }

                    if (meetsCriteria)
                    {
                        exitCriteria = true; // exit the for as soon as we do meet a criteria
                    }
                }

                if (exitCriteria)
                {
                    break;
                }
            }

            ifMeetsTextAndDateCriteria = meetsCriteria;
        }

        #endregion

        /// <summary>
        /// Parses the date format string from the user to find out where
        /// the D, M and Y are and also determines the delimiters
        /// </summary>
        public static void DefineDateFormat(string TheDateFormat, ref TorroTec.Type_ImportDate TheDateType, bool TheRecentYears)
        {
            // Sets DateDelimiter, DayPosition, MonthPosition, YearPosition and HasCentury in
            // TheDateType, starting from a freshly initialized value. Without a delimiter the
            // positions are character offsets in the pattern. With a delimiter they are field
            // ordinals 1 to 3.
            TheDateType.Initialize();
            // An empty pattern counts as valid and leaves every position unset.
            if (string.IsNullOrEmpty(TheDateFormat))
            {
                TheDateType.ValidFormat = true;
                return;
            }

            TheDateType.DateFormat = TheDateFormat;
            // "TODAY" (in any case) counts as valid with no positions. Only DateFormat is kept, so
            // callers can recognize the pattern.
            if (Strings.UCase(TheDateFormat) == "TODAY")
            {
                TheDateType.ValidFormat = true;
                return;
            }
            TheDateType.DateFormat = TheDateFormat;

            var theFormat = Strings.Trim(Strings.UCase(TheDateType.DateFormat));
            TheDateType.RecentYears = TheRecentYears;

            var slashPosition = Strings.InStr(theFormat, "/", CompareMethod.Binary);
            var dashPosition = Strings.InStr(theFormat, "-", CompareMethod.Binary);
            var periodPosition = Strings.InStr(theFormat, ".", CompareMethod.Binary);
            var spacePosition = Strings.InStr(theFormat, " ", CompareMethod.Binary);
            // Without a delimiter, each position is the 1-based index of the first D, M or Y. For
            // example, "YYYYMMDD" gives Year 1, Month 5 and Day 7.
            if (slashPosition + dashPosition + periodPosition + spacePosition == 0)
            {
                TheDateType.DateDelimiter = string.Empty;
                TheDateType.DayPosition = Strings.InStr(theFormat, "D", CompareMethod.Binary);
                TheDateType.MonthPosition = Strings.InStr(theFormat, "M", CompareMethod.Binary);
                TheDateType.YearPosition = Strings.InStr(theFormat, "Y", CompareMethod.Binary);
                if (TheDateType.YearPosition > 0)
                {
                    // The century flag is set only in the delimiter-free case. For example,
                    // "YYMMDD" gives false.
                    TheDateType.HasCentury = Strings.Mid(theFormat, TheDateType.YearPosition, 4) == "YYYY";
                }
            }
            else
            {
                // Later checks overwrite earlier ones, so the delimiter chosen is slash first,
                // then dash, then period, then space. For example, "DD-MM/YYYY" uses "/".
                if (spacePosition != 0)
                {
                    TheDateType.DateDelimiter = " ";
                }
                if (periodPosition != 0)
                {
                    TheDateType.DateDelimiter = ".";
                }
                if (dashPosition != 0)
                {
                    TheDateType.DateDelimiter = "-";
                }

                if (slashPosition != 0)
                {
                    TheDateType.DateDelimiter = "/";
                }
                // The two delimiter positions divide the pattern into three fields. When only one
                // delimiter exists, the second position is set one past the end, so there are only
                // two fields.
                var FirstDelimiterPosition = Strings.InStr(theFormat, TheDateType.DateDelimiter, CompareMethod.Binary);
                var SecondDelimiterPosition = Strings.InStr(FirstDelimiterPosition + 1, theFormat, TheDateType.DateDelimiter, CompareMethod.Binary);
                if (SecondDelimiterPosition == 0)
                {
                    SecondDelimiterPosition = Strings.Len(theFormat) + 1;
                }

                // For example, "DD/MM/YYYY" has delimiters at 3 and 6. D at 1 gives field 1, M at
                // 4 gives field 2, and Y at 7 gives field 3. "MM/YYYY" has delimiters at 3 and 8,
                // so M is field 1, Y is field 2 and Day stays 0.
                var ThisPosition = Strings.InStr(theFormat, "D", CompareMethod.Binary);
                if (1 <= ThisPosition && ThisPosition <= FirstDelimiterPosition)
                {
                    TheDateType.DayPosition = 1;
                }
                else if (FirstDelimiterPosition + 1 <= ThisPosition && ThisPosition <= SecondDelimiterPosition - 1)
                {
                    TheDateType.DayPosition = 2;
                }
                else if (ThisPosition > SecondDelimiterPosition)
                {
                    TheDateType.DayPosition = 3;
                }

                ThisPosition = Strings.InStr(theFormat, "M", CompareMethod.Binary);
                if (1 <= ThisPosition && ThisPosition <= FirstDelimiterPosition)
                {
                    TheDateType.MonthPosition = 1;
                }
                else if (FirstDelimiterPosition + 1 <= ThisPosition && ThisPosition <= SecondDelimiterPosition - 1)
                {
                    TheDateType.MonthPosition = 2;
                }
                else if (ThisPosition > SecondDelimiterPosition)
                {
                    TheDateType.MonthPosition = 3;
                }

                ThisPosition = Strings.InStr(theFormat, "Y", CompareMethod.Binary);
                if (1 <= ThisPosition && ThisPosition <= FirstDelimiterPosition)
                {
                    TheDateType.YearPosition = 1;
                }
                else if (FirstDelimiterPosition + 1 <= ThisPosition && ThisPosition <= SecondDelimiterPosition - 1)
                {
                    TheDateType.YearPosition = 2;
                }
                else if (ThisPosition > SecondDelimiterPosition)
                {
                    TheDateType.YearPosition = 3;
                }
            }

            // A pattern is valid with day, month and year, with month and year only, or with year
            // only. Any other combination, such as a day without a month, is invalid.
            if (TheDateType.DayPosition > 0 && TheDateType.MonthPosition > 0 && TheDateType.YearPosition > 0)
            {
                TheDateType.ValidFormat = true;
            }
            else if (TheDateType.DayPosition == 0 && TheDateType.MonthPosition > 0 && TheDateType.YearPosition > 0)
            {
                TheDateType.ValidFormat = true;
            }
            else if (TheDateType.DayPosition == 0 && TheDateType.MonthPosition == 0 && TheDateType.YearPosition > 0)
            {
                TheDateType.ValidFormat = true;
            }
            else
            {
                TheDateType.ValidFormat = false;
            }
        }

        /// <summary>
        /// Validates a date typed into a text box, usually as the user leaves the field. A blank
        /// entry is accepted unchanged. An unreadable entry is cleared after a message, and a
        /// readable one is rewritten in the default display format.
        /// </summary>
        public static void CheckDateText(ref TextBox TheTextBox)
        {
            try
            {
                if (!string.IsNullOrEmpty(Strings.Trim(TheTextBox.Text)))
                {
                    // Information.IsDate and Conversions.ToDate read the text with the current
                    // culture's date settings.
                    if (!Information.IsDate(TheTextBox.Text))
                    {
                        // The invalid text is cleared and focus is sent back, so the user must
                        // re-enter the date before moving on.
                        Interaction.MsgBox(TorroTec.TorroTec_Resources.Resources.YouHaveNotEnteredAValidDate + "\r\n" + TorroTec.TorroTec_Resources.Resources.PleaseReEnter, MsgBoxStyle.OkOnly);
                        TheTextBox.Text = string.Empty;
                        TheTextBox.Focus();
                    }
                    else
                    {
                        // Rewriting to g_DefaultDateFormatText makes every accepted date display
                        // in one format, whatever form the user typed.
                        TheTextBox.Text = Conversions.ToDate(TheTextBox.Text).ToString(TorroTec.DateFormatStrings.g_DefaultDateFormatText);
                    }
                }
            }
            catch
            {
                {
                    bool argCancel = false;
                    // Any exception is passed to SystemErrorHandler with this method's name and
                    // ModuleName, and is not rethrown.
                    SystemErrorHandler(Information.Err().Number, Information.Err().Description, "CheckDateText", ModuleName, false, ref argCancel);
                }
            }
        }

    }
}
