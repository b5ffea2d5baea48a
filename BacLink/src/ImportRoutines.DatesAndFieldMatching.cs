/*
 * Turns raw lab date text into DateTime values and maps configured field lists onto column
 * positions for import and export. DateFormatFix reads day, month and year in one of two ways:
 * from Japanese era forms, or from the delimiter and positions in a Type_ImportDate, using
 * ConvertEnglishMonthNames for text months. It then checks ranges, widens two-digit years and
 * reports failures through ConversionMessage. FindStandardExportFields and DefineExportFileFields
 * both walk Globals.BacLinkFields from index 1. The first records where each standard field sits,
 * and the second packs the included fields after a row-index column and appends ABX1 to ABX105.
 * The matching routines write column numbers, start positions and lengths back into the shared
 * field and drug arrays through ref arguments, so those arrays must be loaded before they run.
 */
#pragma warning disable IDE0079
#pragma warning disable RCS1046, RCS1118
#pragma warning disable modernize
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TorroTec;
using Microsoft.VisualBasic;
using TorroTec.TorroTec_Resources;
using static Microsoft.VisualBasic.Conversion;
using static Microsoft.VisualBasic.CompilerServices.Conversions;
using static Microsoft.VisualBasic.DateAndTime;
using static Microsoft.VisualBasic.Information;
using static Microsoft.VisualBasic.Strings;
using static TorroTec.Misc;
using static TorroTec.NumericExtensions;
namespace BacLink
{
internal static partial class ImportRoutines
{
    // Converts a date contained in a string to a true date.
    // Date is given-in the form specified in the CONfiguration File under GEneral parameters.
    // Function returns DateTime.MinValue if date string does not correspond to the input format or has invalid digits.
    private static DateTime DateFormatFix(string localdate, Type_ImportDate configFileFormat)
    {
        try
        {
            // returnValue is set on every path out of the inner block: DateTime.MinValue for an
            // error, the DateSerial result, or the date produced by whole-string parsing in
            // ConvertEnglishMonthNames.
            DateTime returnValue;
            {
                // tempDate starts as the raw text and may have double spaces collapsed before
                // parsing; it is also the text shown in the error message.
                string tempDate;
                bool dateError = false;
                // Day, month and year start at 0, so any part that is never read stays 0. The
                // later all-zero test turns that into an error, and a lone zero day or month
                // becomes 1.
                int dayNumber = 0;
                var monthNumber = 0;
                int yearNumber = 0;
                // Stays at default (DateTime.MinValue) unless ConvertEnglishMonthNames parses the
                // whole string; a non-default value then replaces the assembled date as the
                // result.
                DateTime localDateTempWindows = default;
                // Set when the delimiter split fails. The parts are then never read, so all three
                // numbers stay 0 and the all-zero test rejects the date.
                bool dateError2 = false;
                // Array to hold the parts of the date
                string[] localDateParts = new string[4];
                // Empty text, the exact text 00/00/00, or UNSPECIFIED in any letter case returns
                // MinValue at once, and no conversion message is logged, unlike invalid dates
                // further down.
                if (string.IsNullOrEmpty(localdate) || localdate == "00/00/00" || UCase(localdate) == "UNSPECIFIED")
                {
                    return DateTime.MinValue;
                }


                // Abort if format is not valid
                if (!configFileFormat.ValidFormat)
                {
                    // An invalid configured format also returns MinValue silently, before any era
                    // handling is tried.
                    return DateTime.MinValue;
                }

                tempDate = localdate;
                // Handle Japanese Dates
                string[] fields = Array.Empty<string>();
                // Era dates are tried only when the country code is JPN and the text begins with
                // M, T, S or H. They ignore the configured layout and jump to SkipLabel for the
                // shared range checks.
                if (Globals.BaclinkConfig.CountryCode == "JPN"
                    && Left(tempDate, 1) is "M" or "T" or "S" or "H")
                {
                    // With a dot separator the text is split and fields 1 to 3 are read. Field 1
                    // carries the era letter before the year, so Mid from character 2 drops the
                    // letter. Val reads only leading digits, so trailing text in a field is
                    // ignored.
                    if (InStr(localdate, ".", CompareMethod.Binary) > 0)
                    {
                        int fieldCount = 0;
                        ParseDelimitedLine(localdate, ".", false, ref fieldCount, ref fields, 0, true);
                        yearNumber = Convert.ToInt32(Val(Mid(fields[1], 2)));
                        monthNumber = Convert.ToInt32(Val(fields[2]));
                        dayNumber = Convert.ToInt32(Val(fields[3]));
                    }
                    else if (InStr(localdate, "/", CompareMethod.Binary) > 0)
                    {
                        int fieldCount = 0;
                        // The slash form is read exactly like the dot form; only the separator
                        // passed to ParseDelimitedLine differs.
                        ParseDelimitedLine(localdate, "/", false, ref fieldCount, ref fields, 0, true);
                        yearNumber = Convert.ToInt32(Val(Mid(fields[1], 2)));
                        monthNumber = Convert.ToInt32(Val(fields[2]));
                        dayNumber = Convert.ToInt32(Val(fields[3]));
                    }
                    else
                    {
                        // Without a separator the text is taken as the era letter followed by
                        // fixed two-character groups: characters 2-3 are the year, 4-5 the month
                        // and 6-7 the day, so Hyymmdd yields yy, mm and dd.
                        yearNumber = Convert.ToInt32(Val(Mid(tempDate, 2, 2)));
                        monthNumber = Convert.ToInt32(Val(Mid(tempDate, 4, 2)));
                        dayNumber = Convert.ToInt32(Val(Mid(tempDate, 6, 2)));
                    }

                    // The letter selects an offset that is added to the era year, so era year 1
                    // becomes offset plus 1. For H with era year 10 the result is 10 + 1988 =
                    // 1998, which then takes the four-digit range check rather than the century
                    // step.
                    switch (Left(tempDate, 1))
                    {
                        case "M":
                            {
                                yearNumber += 1867;
                                break;
                            }
                        case "T":
                            {
                                yearNumber += 1911;
                                break;
                            }
                        case "S":
                            {
                                yearNumber += 1925;
                                break;
                            }
                        case "H":
                            {
                                yearNumber += 1988;
                                break;
                            }
                    }

                    // The goto skips only the configured-layout parsing; the range checks, zero
                    // defaults, century handling and error logging below still apply to era dates.
                    goto SkipLabel;
                }

                dateError = false;

                // By parsing the date string, get the day, month and year portions
                // of the date.
                switch (configFileFormat.DateDelimiter)
                {
                    // With no delimiter, each position is a 1-based character offset and each part
                    // is a fixed-width slice: two characters for day and month, and four or two
                    // for the year. A YYYYMMDD layout with day 7, month 5 and year 1 reads
                    // characters 7-8, 5-6 and 1-4.
                    case var @case when string.IsNullOrEmpty(@case):
                        {
                            // A zero position means the layout omits that part, and 1 is used in
                            // its place.
                            if (configFileFormat.DayPosition > 0)
                            {
                                Mid(tempDate, configFileFormat.DayPosition, 2).TryToInvariantInt(out dayNumber);
                            }
                            else
                            {
                                dayNumber = 1;
                            }

                            // MAke dates with no day the first of the month
                            if (configFileFormat.MonthPosition > 0)
                            {
                                Mid(tempDate, configFileFormat.MonthPosition, 2).TryToInvariantInt(out monthNumber);
                            }
                            else
                            {
                                monthNumber = 1;
                            }

                            // A month slice that is not numeric leaves monthNumber at 0. Three
                            // characters from the month position are then tried as an English
                            // abbreviation such as APR. Failing that, the whole text is parsed by
                            // culture inside ConvertEnglishMonthNames.
                            if (monthNumber == 0)
                            {
                                // Check Poisition 3 digit
                                string monthString = Mid(tempDate, configFileFormat.MonthPosition, 3);
                                ConvertEnglishMonthNames(monthString, ref monthNumber, tempDate, ref localDateTempWindows);
                            }

                            // With only a year position configured, the entire text is read as the
                            // year instead of a slice at the year position.
                            if (configFileFormat.DayPosition == 0 && configFileFormat.MonthPosition == 0 && configFileFormat.YearPosition > 0)
                            {
                                // Year_only Date
                                yearNumber = tempDate.ToInvariantInt();
                            }
                            else if (configFileFormat.YearPosition > 0)
                            {
                                // HasCentury selects a four-character slice; otherwise two digits
                                // are read and widened to a full year by the century step further
                                // down.
                                if (configFileFormat.HasCentury)
                                {
                                    Mid(tempDate, configFileFormat.YearPosition, 4).TryToInvariantInt(out yearNumber);
                                }
                                else
                                {
                                    Mid(tempDate, configFileFormat.YearPosition, 2).TryToInvariantInt(out yearNumber);
                                }
                            }

                            break;
                        }

                    // With a delimiter, DayPosition, MonthPosition and YearPosition are not
                    // character offsets but indexes 1 to 3 into localDateParts, the pieces between
                    // delimiters; a DD/MM/YY layout would use 1, 2 and 3.
                    default:
                        {
                            if (configFileFormat.DateDelimiter == " ")
                            {
                                // Very rarely there are times where the delimiter is two spaces.  These are typically in days that are less than 10.
                                tempDate = tempDate.Replace("  ", " ");
                            }

                            // Index 0 is never filled; the parts sit at 1 to 3 so the configured
                            // positions can index them directly.
                            localDateParts = new string[4];

                            int delimiterPosition;
                            int delimiterPosition2;
                            string dateValue;
                            if (configFileFormat.DayPosition > 0)
                            {
                                // The second search starts one past the first delimiter. If either
                                // delimiter is missing, InStr gives 0 and dateError2 is set
                                // instead of splitting. Everything after the second delimiter,
                                // including any time, stays in part 3.
                                delimiterPosition = InStr(tempDate, configFileFormat.DateDelimiter, CompareMethod.Binary);
                                delimiterPosition2 = InStr(delimiterPosition + 1, tempDate, configFileFormat.DateDelimiter, CompareMethod.Binary);
                                // And get the individual parts of the date
                                if (delimiterPosition > 0 && delimiterPosition2 > 0)
                                {
                                    localDateParts[1] = Left(tempDate, delimiterPosition - 1);
                                    localDateParts[2] = Mid(tempDate, delimiterPosition + 1, delimiterPosition2 - delimiterPosition - 1);
                                    localDateParts[3] = Mid(tempDate, delimiterPosition2 + 1);
                                }
                                else
                                {
                                    dateError2 = true;
                                }
                            }
                            else
                            {
                                // Day not present, typically MM/YY date
                                delimiterPosition = InStr(tempDate, configFileFormat.DateDelimiter, CompareMethod.Binary);
                                // Only one delimiter is sought when there is no day, so part 2
                                // takes everything after it, including further delimiters or a
                                // time.
                                if (delimiterPosition > 0)
                                {
                                    localDateParts[1] = Left(tempDate, delimiterPosition - 1);
                                    localDateParts[2] = Mid(tempDate, delimiterPosition + 1);
                                }
                                else
                                {
                                    dateError2 = true;
                                }
                            }

                            // Each part is cut at its first space and then at its first capital T,
                            // because InStr is binary and so case-sensitive. A part such as
                            // 05T10:30 becomes 05, and a year part such as 21 08:30 becomes 21.
                            if (!dateError2)
                            {
                                if (configFileFormat.DayPosition > 0)
                                {
                                    dateValue = localDateParts[configFileFormat.DayPosition];
                                    // Remove any datetime that has been merged
                                    int posOftime = InStr(dateValue, " ", CompareMethod.Binary);
                                    if (posOftime != 0)
                                    {
                                        dateValue = Left(dateValue, posOftime - 1);
                                    }

                                    // HL7 has a T to designate a time
                                    posOftime = InStr(dateValue, "T", CompareMethod.Binary);
                                    if (posOftime != 0)
                                    {
                                        dateValue = Left(dateValue, posOftime - 1);
                                    }

                                    dateValue.TryToInvariantInt(out dayNumber);
                                }
                                else
                                {
                                    // Force to the first of the month
                                    dayNumber = 1;
                                }

                                if (configFileFormat.MonthPosition > 0)
                                {
                                    dateValue = localDateParts[configFileFormat.MonthPosition];
                                    // Remove any datetime that has been merged
                                    int posOftime = InStr(dateValue, " ", CompareMethod.Binary);
                                    if (posOftime != 0)
                                    {
                                        dateValue = Left(dateValue, posOftime - 1);
                                    }

                                    // HL7 has a T to designate a time
                                    posOftime = InStr(dateValue, "T", CompareMethod.Binary);
                                    if (posOftime != 0)
                                    {
                                        dateValue = Left(dateValue, posOftime - 1);
                                    }

                                    dateValue.TryToInvariantInt(out monthNumber);
                                }
                                else
                                {
                                    // Force to the first of the month
                                    monthNumber = 1;
                                }

                                // The month-name fallback re-reads the raw part from
                                // localDateParts rather than the trimmed dateValue, so the text
                                // passed on is the piece exactly as split.
                                if (monthNumber == 0)
                                {
                                    // Missing a number in the month and not an English date
                                    dateValue = localDateParts[configFileFormat.MonthPosition];
                                    ConvertEnglishMonthNames(dateValue, ref monthNumber, tempDate, ref localDateTempWindows);
                                }

                                // The year part gets the same space and T trimming as day and
                                // month. There is no zero-position branch here, unlike day and
                                // month.
                                dateValue = localDateParts[configFileFormat.YearPosition];
                                // Remove any datetime that has been merged
                                int posOftime2 = InStr(dateValue, " ", CompareMethod.Binary);
                                if (posOftime2 != 0)
                                {
                                    dateValue = Left(dateValue, posOftime2 - 1);
                                }

                                // HL7 has a T to designate a time
                                posOftime2 = InStr(dateValue, "T", CompareMethod.Binary);
                                if (posOftime2 != 0)
                                {
                                    dateValue = Left(dateValue, posOftime2 - 1);
                                }

                                // Two-digit and four-digit years both arrive here as plain
                                // numbers; the century step below tells them apart only by value.
                                dateValue.TryToInvariantInt(out yearNumber);
                            }

                            break;
                        }
                }

            SkipLabel:
                ;


                // The checks are coarse. Any day up to 31 passes regardless of month length, and
                // DateSerial later carries an excess day into the next month, so day 31 with month
                // 4 yields the first of month 5.
                if ((dayNumber < 0) | (dayNumber > 31) | (monthNumber < 0) | (monthNumber > 12))
                {
                    dateError = true;
                }

                // All three at zero means nothing usable was read, for example after a failed
                // delimiter split. This is tested before the defaults below replace a zero day or
                // month with 1, which would hide it.
                if (dayNumber == 0 && monthNumber == 0 && yearNumber == 0)
                {
                    dateError = true;
                }


                // Force use of the first day and month if missing.
                if (dayNumber == 0)
                {
                    dayNumber = 1;
                }

                if (monthNumber == 0)
                {
                    monthNumber = 1;
                }

                // Handle two-digit year by adding the century
                switch (yearNumber)
                {
                    // A year from 0 to 99 is treated as two-digit: s_currentCentury is added, and
                    // if that lands after the current year it moves back 100 years. With a base of
                    // 2000, 30 becomes 2030, or 1930 when the current year is earlier. A
                    // four-digit slice reading 0099 also takes this path.
                    case var caseX when 0 <= caseX && caseX <= 99:
                        {
                            yearNumber += s_currentCentury;
                            if (yearNumber > DateTime.Now.Year)
                            {
                                yearNumber -= 100;
                            }

                            break;
                        }

                    // Years of 100 and above are kept as given but must fall between 1800 and the
                    // current year inclusive; era dates and four-digit years are checked here.
                    default:
                        {
                            // Don't allow non-sensical dates: before 1800 or after this year
                            if (1800 > yearNumber || yearNumber > DateTime.Now.Year)
                            {
                                dateError = true;
                            }

                            break;
                        }
                }


                // The log line is tab-joined: the configured format and the text as read, then the
                // values in s_currentSpecimenNumber and s_currentPatientNumber. Those fields must
                // describe the record being converted when this runs. The message is raised only
                // when a handler is attached.
                if (dateError)
                {

                    // Build a handy message that shows specimen number and isolate number
                    returnValue = DateTime.MinValue;
                    string logDateMessage = string.Join("\t",
                        $"{Resources.InvalidDate} ({DatabaseHelper.NullSafeString(configFileFormat.DateFormat)}) = {DatabaseHelper.NullSafeString(tempDate)}",
                        $"{DynamicTranslator.DataField("Specimen number")} = {DatabaseHelper.NullSafeString(s_currentSpecimenNumber)}",
                        $"{DynamicTranslator.DataField("Identification number")} = {DatabaseHelper.NullSafeString(s_currentPatientNumber)}");
                    ConversionMessage?.Invoke(logDateMessage);
                }
                else if (localDateTempWindows == DateTime.MinValue) // If not encoded in the local date
                {
                    // Reached only without an error and without a whole-string parse; DateSerial
                    // builds the date from the three checked numbers.
                    returnValue = DateSerial(yearNumber, monthNumber, dayNumber);
                }
                else
                {
                    // The culture-parsed date from ConvertEnglishMonthNames wins over the
                    // assembled numbers, but only once the range checks on those numbers have
                    // passed.
                    returnValue = localDateTempWindows;
                }
            }

            return returnValue;
        }
        catch (Exception ex)
        {
            // Any exception is reported under the name DataDateFix without cancelling.
            // default(DateTime), which equals DateTime.MinValue, is returned, so callers see the
            // same value as for unparseable text.
            bool processCancelled = false;
            MainModule.SystemErrorHandler(ex, "DataDateFix", ModuleName, false, ref processCancelled);
            return default;
        }
    }


    // Converts English Month names to numeric
    private static void ConvertEnglishMonthNames(string month, ref int mm, string localDateTemp, ref DateTime tempDateWindows)
    {
        // Matching is on the upper-cased text and needs exactly a three-letter abbreviation. The
        // undelimited path passes exactly three characters, while the delimited path passes the
        // whole part, so a full name such as APRIL falls to the default branch.
        switch (UCase(month))
        {
            case "JAN":
                {
                    mm = 1;
                    break;
                }
            case "FEB":
                {
                    mm = 2;
                    break;
                }
            case "MAR":
                {
                    mm = 3;
                    break;
                }
            case "APR":
                {
                    mm = 4;
                    break;
                }
            case "MAY":
                {
                    mm = 5;
                    break;
                }
            case "JUN":
                {
                    mm = 6;
                    break;
                }
            case "JUL":
                {
                    mm = 7;
                    break;
                }
            case "AUG":
                {
                    mm = 8;
                    break;
                }
            case "SEP":
                {
                    mm = 9;
                    break;
                }
            case "OCT":
                {
                    mm = 10;
                    break;
                }
            case "NOV":
                {
                    mm = 11;
                    break;
                }
            case "DEC":
                {
                    mm = 12;
                    break;
                }
            default:
                {
                    // mm is reset to 0, then the whole date text, not the month piece, goes to
                    // Conversions.ToDate, which parses by the current culture. A successful parse
                    // sets both mm and tempDateWindows, and DateFormatFix returns that date. A
                    // failed parse leaves tempDateWindows as it was; for month text that is not
                    // numeric and not blank mm becomes -1, so the caller's range check reports
                    // the date as invalid, while a blank month stays missing at 0.
                    mm = 0;
                    // Missing a number in the month and not an English date
                    try
                    {
                        tempDateWindows = ToDate(localDateTemp);
                        // A parse that yields DateTime.MinValue leaves mm at 0, so the caller
                        // falls back to month 1.
                        if (tempDateWindows != DateTime.MinValue)
                        {
                            mm = tempDateWindows.Month;
                        }
                    }
                    catch
                    {
                        if (!string.IsNullOrWhiteSpace(month) && !IsNumeric(month))
                        {
                            mm = -1;
                        }
                    }

                    break;
                }
        }
    }

    // Finds and record the number of the fields to be exported, based on the standard export fields
    public static void FindStandardExportFields()
    {
        // index of standard fields
        {
            // Assigning default zeroes every slot first. A standard field absent from
            // BacLinkFields therefore reads as 0 afterwards, and no index from an earlier call
            // survives.
            Type_StandardFields field = default;
            Globals.FieldNumber = field;
        }
        {
            // Find note the standard fields for export
            ref var withBlock = ref Globals.FieldNumber;
            // withBlock is a ref to Globals.FieldNumber, so each assignment below writes into the
            // global itself. The loop starts at 1 because index 0 of BacLinkFields is unused. If a
            // dbName appears more than once, its last index is kept.
            int loopTo = Globals.BacLinkFields.GetUpperBound(0);
            for (int recordIndex = 1; recordIndex <= loopTo; recordIndex++)
            {
                // Each case compares the export database name with a shared constant; names
                // matching none are skipped, so those fields leave no slot set here.
                switch (Globals.BacLinkFields[recordIndex].ExportField.dbName)
                {
                    case var @case when @case == CommonFields.Hidden.Animal:
                        {
                            withBlock.Animal = recordIndex;
                            break;
                        }
                    case var case1 when case1 == CommonFields.Hidden.Country_A:
                        {
                            withBlock.Country = recordIndex;
                            break;
                        }
                    case var case2 when case2 == CommonFields.Hidden.Laboratory:
                        {
                            withBlock.Laboratory = recordIndex;
                            break;
                        }
                    case var case3 when case3 == CommonFields.Hidden.Origin:
                        {
                            withBlock.Origin = recordIndex;
                            break;
                        }
                    case var case4 when case4 == CommonFields.Origin.PatientID:
                        {
                            withBlock.PatientNumber = recordIndex;
                            break;
                        }
                    case var case5 when case5 == CommonFields.Origin.LastName:
                        {
                            withBlock.LastName = recordIndex;
                            break;
                        }
                    case var case6 when case6 == CommonFields.Origin.FirstName:
                        {
                            withBlock.FirstName = recordIndex;
                            break;
                        }
                    case var case7 when case7 == CommonFields.Origin.FullName:
                        {
                            withBlock.FullName = recordIndex;
                            break;
                        }
                    case var case8 when case8 == CommonFields.Origin.Sex:
                        {
                            withBlock.Sex = recordIndex;
                            break;
                        }
                    case var case9 when case9 == CommonFields.Origin.DateOfBirth:
                        {
                            withBlock.DateOfBirth = recordIndex;
                            break;
                        }

                    case var case10 when case10 == CommonFields.Origin.Age:
                        {
                            withBlock.Age = recordIndex;
                            break;
                        }
                    case var case11 when case11 == CommonFields.Location.Ward:
                        {
                            withBlock.Location = recordIndex;
                            break;
                        }
                    case var case12 when case12 == CommonFields.Location.Institution:
                        {
                            withBlock.Institution = recordIndex;
                            break;
                        }
                    case var case13 when case13 == CommonFields.Location.Department:
                        {
                            withBlock.Department = recordIndex;
                            break;
                        }
                    // The ward-type field is stored in the LocationType slot.
                    case var case14 when case14 == CommonFields.Location.WardType:
                        {
                            withBlock.LocationType = recordIndex;
                            break;
                        }
                    // The patient-type field is stored in the AgeCategory slot.
                    case var case15 when case15 == CommonFields.Origin.PatientType:
                        {
                            withBlock.AgeCategory = recordIndex;
                            break;
                        }
                    case var case16 when case16 == CommonFields.Specimen.SpecimenNumber:
                        {
                            withBlock.SpecimenNumber = recordIndex;
                            break;
                        }
                    case var case17 when case17 == CommonFields.Location.DateOfAdmission:
                        {
                            withBlock.DateAdmission = recordIndex;
                            break;
                        }
                    case var case18 when case18 == CommonFields.Specimen.SpecimenDate:
                        {
                            withBlock.SpecimenDate = recordIndex;
                            break;
                        }

                    case var case19 when case19 == CommonFields.Specimen.SpecimenType:
                        {
                            withBlock.SpecimenType = recordIndex;
                            break;
                        }
                    case var case20 when case20 == CommonFields.Specimen.LocalSpecimenCode:
                        {
                            withBlock.SpecimenTypeOriginal = recordIndex;
                            break;
                        }
                    case var case21 when case21 == CommonFields.Hidden.SpecimenTypeNumeric:
                        {
                            withBlock.SpecimenTypeNumber = recordIndex;
                            break;
                        }
                    case var case22 when case22 == CommonFields.Specimen.Reason:
                        {
                            withBlock.SpecimenReason = recordIndex;
                            break;
                        }
                    case var case23 when case23 == CommonFields.Hidden.DateOfDataEntry:
                        {
                            withBlock.DateOfData = recordIndex;
                            break;
                        }
                    case var case24 when case24 == CommonFields.Microbiology.Organism:
                        {
                            withBlock.Organism = recordIndex;
                            break;
                        }
                    case var case25 when case25 == CommonFields.Hidden.IsolateNumber:
                        {
                            withBlock.IsolateNumber = recordIndex;
                            break;
                        }

                    case var case26 when case26 == CommonFields.Microbiology.LocalOrganismCode:
                        {
                            withBlock.OrganismOriginal = recordIndex;
                            break;
                        }
                    case var case27 when case27 == CommonFields.Hidden.OrganismType:
                        {
                            withBlock.OrganismType = recordIndex;
                            break;
                        }
                    case var case28 when case28 == CommonFields.Microbiology.Serotype:
                        {
                            withBlock.Serotype = recordIndex;
                            break;
                        }
                    case var case29 when case29 == CommonFields.Microbiology.BetaLactamase:
                        {
                            withBlock.BetaLactamase = recordIndex;
                            break;
                        }
                    case var case30 when case30 == CommonFields.Microbiology.ESBL:
                        {
                            withBlock.ESBL = recordIndex;
                            break;
                        }
                    // Either the literal MECA or the MRSA screening-test name fills the
                    // MRSAScreeningTest slot, whichever of them appears later in the list.
                    case "MECA":
                    case var case32 when case32 == CommonFields.Microbiology.MrsaScreeningTest:
                        {
                            withBlock.MRSAScreeningTest = recordIndex;
                            break;
                        }
                    case var case33 when case33 == CommonFields.Microbiology.CarbapenemResistance:
                        {
                            withBlock.Carbapenemase = recordIndex;
                            break;
                        }
                    case var case34 when case34 == CommonFields.Microbiology.InducibleClindamycinResistance:
                        {
                            withBlock.InducibleClindamycin = recordIndex;
                            break;
                        }
                    case var case35 when case35 == CommonFields.Microbiology.MRSA:
                        {
                            withBlock.MRSA = recordIndex;
                            break;
                        }
                    case var case36 when case36 == CommonFields.Microbiology.VRE:
                        {
                            withBlock.VRE = recordIndex;
                            break;
                        }
                    case var case37 when case37 == CommonFields.Microbiology.BLNAR:
                        {
                            withBlock.BLNAR = recordIndex;
                            break;
                        }
                    case var case38 when case38 == CommonFields.Microbiology.AmpC:
                        {
                            withBlock.AmpC = recordIndex;
                            break;
                        }

                    // The VetFields names fill their own slots in the same structure, alongside
                    // the common fields.
                    case var case39 when case39 == VetFields.DataYear:
                        {
                            withBlock.DataYear = recordIndex;
                            break;
                        }
                    case var case40 when case40 == VetFields.DataRepresentativeness:
                        {
                            withBlock.DataRepresentativeness = recordIndex;
                            break;
                        }
                    case var case41 when case41 == VetFields.SurveillanceProgram:
                        {
                            withBlock.SurveillanceProgram = recordIndex;
                            break;
                        }

                    case var case42 when case42 == CommonFields.Other.Comment:
                        {
                            withBlock.Comment = recordIndex;
                            break;
                        }
                    case var case43 when case43 == CommonFields.Microbiology.TestMethod:
                        {
                            withBlock.TestMethod = recordIndex;
                            break;
                        }
                    case var case44 when case44 == CommonFields.Microbiology.TestGuideline:
                        {
                            withBlock.TestGuideline = recordIndex;
                            break;
                        }
                    case var case45 when case45 == CommonFields.Hidden.DateFinalized:
                        {
                            withBlock.DateFinalized = recordIndex;
                            break;
                        }
                }
            }

            // There should be one extra antibiotic to indicate stop of anti seq
            withBlock.Antibiotic = Globals.BacLinkFields.GetUpperBound(0) + 1;
        }
    }

    // Defines the records of the BacLink data file according to the fields for the combined text file
    private static void DefineExportFileFields(ref DataField[] theExportFields, bool withAntibioticFields)
    {
        int recordIndex;
        // fieldOffset always points at the last filled slot; it starts at 1, the row-index column.
        int fieldOffset = 1;
        // add 1 to upper bound to compensate for option base 1 for array, and 1 for internal row index
        theExportFields = new DataField[Globals.BacLinkFields.GetUpperBound(0) + 1 + 1];

        // <---The first field in the exportFields array is the Index-->
        var first = new DataField() { dbName = DatabaseHelper.RowIndexColumnName, dbType = "INTEGER" };

        // Slot 0 stays empty and slot 1 holds the row-index column. The first allocation of upper
        // bound plus 2 elements therefore fits the row index plus every configured field, even if
        // all are included.
        theExportFields[fieldOffset] = first;

        // Add the fields that are included in the export
        int loopTo = Globals.BacLinkFields.GetUpperBound(0);
        for (recordIndex = 1; recordIndex <= loopTo; recordIndex++)
        {
            // Only fields flagged IncludeInExport are copied, packed consecutively from slot 2, so
            // a field's export slot differs from its BacLinkFields index whenever an earlier field
            // is left out.
            if (Globals.BacLinkFields[recordIndex].ImportField.IncludeInExport)
            {
                fieldOffset++;
                // update the array containing the export field definitions with the new field definition
                theExportFields[fieldOffset] = Globals.BacLinkFields[recordIndex].ExportField;
            }
        }

        // The antibiotic block is always a fixed 105 columns, whatever drugs are configured.
        int numberOfAntibiotics = 105;
        // With the total number of fields defined, BacLink needs to modify the length of the array to begin the next set of records-for the new combined text file this is all of the database fields

        // cannot shift upper bound, but need to shift whole array
        int newUpperBound = fieldOffset + numberOfAntibiotics;
        // Array.Resize keeps the existing entries and makes the array exactly fieldOffset + 105 +
        // 1 long. With 40 configured fields and 30 included, fieldOffset ends at 31 and the array
        // holds 137 elements, leaving slots 32 to 136 for ABX1 to ABX105. The resize happens even
        // when withAntibioticFields is false, and those trailing slots are then left unset.
        System.Array.Resize(ref theExportFields, newUpperBound + 1);

        // Add new array pieces for the antibiotic variables
        if (withAntibioticFields)
        {
            int loopTo2 = numberOfAntibiotics;
            for (recordIndex = 1; recordIndex <= loopTo2; recordIndex++)
            {
                // Antibiotic n goes to slot fieldOffset + n, directly after the last included
                // field. Its name and code are both ABXn, with type TEXT and size 6.
                int thePosition = fieldOffset + recordIndex;
                string fieldName = "ABX" + recordIndex;
                int fieldSize = 6;
                string fieldType = "TEXT";
                string abxCode = "ABX" + recordIndex;
                modDatabaseRoutines.DefineDataField(thePosition, ref theExportFields, fieldName,
                    fieldSize, fieldType, abxCode, false);
            }
        }
    }

    // Matches a field from the sample delimited file with a known data field
    private static void MatchDataFieldsWithoutHeader(int fixedColumnsCount, ref string locFieldName, ref int locFieldNumber, ref int locFieldStartPosition, ref int locFieldLength)
    {
        var locPos = default(int);
        string locText = string.Empty;
        try
        {
            // An empty name returns at once, leaving every ref argument untouched.
            if (string.IsNullOrEmpty(locFieldName))
            {
                return;
            }

            // The upper-cased name is written back through ref, so the caller's stored field name
            // changes too.
            locFieldName = UCase(locFieldName);


            // determine if there are spaces in the name, for instance "FIELD 12"
            // In such case the name of field is FIELD and sequence is 12

            locPos = InStr(locFieldName, " ");
            // locText is the text before the first space, e.g. FIELD for FIELD 12; a name with no
            // space leaves it empty, so it never matches below.
            if (locPos != 0)
            {
                locText = Left(Trim(locFieldName), locPos - 1);
            }

            // Use the number for fields that start with the world column or field
            switch (Globals.BaclinkConfig.ImportFile.FileFormat)
            {
                case var @case when @case == BacLinkInputFileFormats.TextDelimited:
                case var case1 when case1 == BacLinkInputFileFormats.MEDITECH:
                case var case2 when case2 == BacLinkInputFileFormats.MICLIS:
                case var case3 when case3 == BacLinkInputFileFormats.Sunquest:
                case var case4 when case4 == BacLinkInputFileFormats.SensititreExport:
                case var case5 when case5 == "MICROSCAN (KENTAI)":
                    {
                        // For the delimited family the number is read from character 7 on, just
                        // after FIELD and its space, so FIELD 12 gives 12. Val gives 0 when no
                        // digits follow.
                        if (locText == "FIELD")
                        {
                            // get the integer value from the rest of the string
                            locFieldNumber = Convert.ToInt32(Val(Mid(locFieldName, 7)));
                        }
                        else
                        {
                            // give an alert and recommend to fix the field information
                            if (!Globals.BatchMode)
                            {
                                // Any other first word leaves locFieldNumber unchanged; the
                                // warning shows the upper-cased name and is skipped in batch mode.
                                _ = MessageBox.Show(locFieldName + "\r\r" + Resources.ThereIsAnErrorInTheFieldDefinition);
                            }
                        }

                        break;
                    }

                case var case6 when case6 == BacLinkInputFileFormats.TextFixedColumns:
                    {
                        // For fixed-column files, a COLUMN or COLUMNS name has its start and
                        // length filled by GetFixedColumnStartAndLength. The field number becomes
                        // the running position passed in by the caller, not a number from the
                        // name. Other formats and other words change nothing beyond the
                        // upper-casing.
                        if (locText == "COLUMN" || locText == "COLUMNS")
                        {
                            GetFixedColumnStartAndLength(locFieldName, ref locFieldStartPosition, ref locFieldLength);
                            locFieldNumber = fixedColumnsCount;
                        }

                        break;
                    }
            }
        }
        catch (Exception ex)
        {
            bool processCancelled = false;
            // Errors are reported under this method's name and swallowed, so the caller's loop
            // goes on matching the remaining fields.
            MainModule.SystemErrorHandler(ex, "MatchDataFieldsWithoutHeader", ModuleName, false, ref processCancelled);
        }
    }

    // Matches a field from the sample delimited file with a known data field
    private static void MatchDataFieldsWithHeader(string locFieldName, ref int locFieldNumber, ref int locFieldStartPosition, ref int locFieldLength, ref Type_ImportNormalFields[] locSampleFileFields, [Optional, DefaultParameterValue("")] string locFieldTwoName, [Optional, DefaultParameterValue(0)] ref int locFieldTwoNumber, [Optional, DefaultParameterValue("")] string locFieldThreeName, [Optional, DefaultParameterValue(0)] ref int locFieldThreeNumber)
    {
        if (string.IsNullOrEmpty(locFieldName))
        {
            return;
        }

        bool matchOne = false;
        bool matchTwo = false;
        bool matchThree = false;


        // The scan starts at index 1. Each sample name is trimmed before an invariant-culture,
        // case-insensitive comparison, but the names passed in are compared as given.
        int loopTo = locSampleFileFields.GetUpperBound(0);
        for (int recordIndex = 1; recordIndex <= loopTo; recordIndex++)
        {
            ref Type_ImportNormalFields field = ref locSampleFileFields[recordIndex];

            // The branches form an else-if chain, so one column can satisfy only one name, with
            // the primary name checked first; each name takes the first column matching it.
            if (!matchOne && System.StringComparer.InvariantCultureIgnoreCase.Equals(locFieldName, Trim(locSampleFileFields[recordIndex].LocalFieldName)))
            {
                // names match
                matchOne = true;
                locFieldNumber = recordIndex;
                // Only the primary match copies start position and length; the second and third
                // names report just the column index.
                locFieldStartPosition = field.LocalStartPosition;
                locFieldLength = field.LocalFieldLength;
                // Do not need to look anymore
                if (string.IsNullOrEmpty(locFieldTwoName) && string.IsNullOrEmpty(locFieldThreeName))
                {
                    // With no second or third name requested, the first primary match ends the
                    // search.
                    return;
                }
            }
            else if (!matchTwo && !string.IsNullOrEmpty(locFieldTwoName) && System.StringComparer.InvariantCultureIgnoreCase.Equals(locFieldTwoName, Trim(locSampleFileFields[recordIndex].LocalFieldName)))
            {
                // A blank second name is never compared, so matchTwo stays false and the loop
                // cannot take the all-matched break below.
                matchTwo = true;
                locFieldTwoNumber = recordIndex;
            }
            else if (!matchThree && !string.IsNullOrEmpty(locFieldThreeName) && System.StringComparer.InvariantCultureIgnoreCase.Equals(locFieldThreeName, Trim(locSampleFileFields[recordIndex].LocalFieldName)))
            {
                matchThree = true;
                locFieldThreeNumber = recordIndex;
            }

            // The loop ends early only when all three names have matched; otherwise it scans to
            // the end. Names that never match leave their outputs unchanged.
            if (matchOne & matchTwo & matchThree)
            {
                break;
            }
        }
    }

    // Matches the fields from the sample structured text file with the known common and VetBact data fields
    private static void MatchDataFieldNamesWithoutHeader()
    {
        try
        {
            int recordIndex;
            // fixedColumnsCount is the running column order. It advances once per standard field,
            // then per drug for the name, result, qualitative result and MIC modifier columns, in
            // that order, when each applies.
            int fixedColumnsCount = 0;
            // write the list of field data for the final exported file - to accomodate the option base 1, we need to loop to the upper bound of the static array
            var loopTo = Globals.BacLinkFields.GetUpperBound(0);
            for (recordIndex = 1; recordIndex <= loopTo; recordIndex++)
            {
                {
                    // The ref local makes the matcher write straight into the element of
                    // Globals.BacLinkFields.
                    ref Type_ImportNormalFields ImportField = ref Globals.BacLinkFields[recordIndex].ImportField;
                    // Every standard field advances the count, even one with an empty name, so
                    // fixed column numbers follow BacLinkFields order. With 50 standard fields,
                    // the first drug's result becomes column 51, or 52 when VariableSequence puts
                    // a name column first.
                    fixedColumnsCount++;
                    MatchDataFieldsWithoutHeader(fixedColumnsCount, ref ImportField.LocalFieldName, ref ImportField.LocalFieldNumber, ref ImportField.LocalStartPosition, ref ImportField.LocalFieldLength);
                }
            }

            int loopTo1 = Globals.ImportFileDrugs.GetUpperBound(0);
            for (recordIndex = 1; recordIndex <= loopTo1; recordIndex++)
            {
                ref Type_ImportAntibioticFields drug = ref Globals.ImportFileDrugs[recordIndex];
                // A variable-sequence file has a drug-name column before each result column, and
                // that name column takes its own position in the count.
                if (Globals.BaclinkConfig.ImportFile.VariableSequence)
                {
                    fixedColumnsCount++;
                    MatchDataFieldsWithoutHeader(fixedColumnsCount, ref drug.DrugNameField, ref drug.DrugNameFieldNumber, ref drug.DrugNameStartPosition, ref drug.DrugNameLength);
                }
                fixedColumnsCount++;
                MatchDataFieldsWithoutHeader(fixedColumnsCount, ref drug.DrugResultField, ref drug.DrugResultFieldNumber, ref drug.DrugResultStartPosition, ref drug.DrugResultLength);
                // These formats carry an extra qualitative result column per drug, so one more
                // position is taken after the result.
                switch (Globals.BaclinkConfig.ImportFile.FileFormat)
                {
                    case var case6 when case6 == "MICROSCAN (KENTAI)":
                    case var case7 when case7 == BacLinkInputFileFormats.MEDITECH:
                    case var case8 when case8 == BacLinkInputFileFormats.Sunquest:
                    case var case9 when case9 == BacLinkInputFileFormats.SensititreExport:
                        {
                            fixedColumnsCount++;
                            MatchDataFieldsWithoutHeader(fixedColumnsCount, ref drug.DrugQualResultField, ref drug.DrugQualResultFieldNumber, ref drug.DrugQualResultStartPosition, ref drug.DrugQualResultLength);
                            break;
                        }
                }

                // The modifier column counts only when its name is configured, unlike the standard
                // fields, which count even when empty.
                if (!string.IsNullOrEmpty(drug.DrugMicModifierFieldName))
                {
                    fixedColumnsCount++;
                    MatchDataFieldsWithoutHeader(fixedColumnsCount, ref drug.DrugMicModifierFieldName, ref drug.DrugMicModifierFieldNumber, ref drug.DrugMicModifierStartPosition, ref drug.DrugMicModifierLength);
                }
            }
        }
        catch (Exception ex)
        {
            bool processCancelled = false;
            // Errors are reported with ConfigureLaboratoryCodesForm as the module name, and
            // matching stops for every field not yet reached.
            MainModule.SystemErrorHandler(ex, "MatchDataFieldNamesWithoutHeader", "ConfigureLaboratoryCodesForm", false, ref processCancelled);
        }
    }
}
}
