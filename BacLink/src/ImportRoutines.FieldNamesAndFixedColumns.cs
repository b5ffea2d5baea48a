/*
 * Locates configured standard fields and drug columns in an import file's header, and slices
 * values out of fixed-width records. The matching pass gives MatchDataFieldsWithHeader each
 * configured field's name, plus its number, start position and length slots by reference. The
 * parsing routines later read those start positions and lengths back from the same global field
 * and drug arrays. A start position of zero marks a column with no fixed position, and parsing
 * skips it. Arrays are walked from index 1, so element 0 is never used.
 */
using System;
using Microsoft.VisualBasic;
using BacLink;

namespace BacLink
{
    static partial class ImportRoutines
    {

        /// <summary>
        /// Fills in header positions for every configured standard field, then for each drug's
        /// name, result, qualitative result and MIC modifier columns; errors are reported and may
        /// cancel the conversion.
        /// </summary>
        private static void MatchDataFieldNamesWithHeader(TorroTec.Type_ImportNormalFields[] sampleFileFields)
        {
            try
            {
                int i, UpperLimit;

                //  First find the field column numbers for standard data elements
                UpperLimit = Information.UBound(Globals.BacLinkFields, 1);
                for (i = 1; i <= UpperLimit; i++)
                {
                    ref var field = ref Globals.BacLinkFields[i].ImportField;

                    MatchDataFieldsWithHeader(field.LocalFieldName, ref field.LocalFieldNumber, ref field.LocalStartPosition, ref field.LocalFieldLength, ref sampleFileFields, field.LocalFieldTwoName, ref field.LocalFieldTwoNumber, field.LocalFieldThreeName, ref field.LocalFieldThreeNumber);
                }

                //  Do the same thing for drug name and result fields
                UpperLimit = Information.UBound(Globals.ImportFileDrugs, 1);
                for (i = 1; i <= UpperLimit; i++)
                {
                    // Drug name columns are looked up only when the file's drug sequence varies;
                    // otherwise only the result-related columns are matched.
                    if (Globals.BaclinkConfig.ImportFile.VariableSequence)
                    {
                        MatchDataFieldsWithHeader(Globals.ImportFileDrugs[i].DrugNameField, ref Globals.ImportFileDrugs[i].DrugNameFieldNumber, ref Globals.ImportFileDrugs[i].DrugNameStartPosition, ref Globals.ImportFileDrugs[i].DrugNameLength, ref sampleFileFields, Globals.ImportFileDrugs[i].DrugNameTwoField, ref Globals.ImportFileDrugs[i].DrugNameTwoFieldNumber, Globals.ImportFileDrugs[i].DrugNameThreeField, ref Globals.ImportFileDrugs[i].DrugNameThreeFieldNumber);
                    }

                    // One throwaway slot receives both the unused second and third field numbers
                    // for the single-name lookups below, so anything written to it is discarded.
                    int zero = 0;
                    MatchDataFieldsWithHeader(Globals.ImportFileDrugs[i].DrugResultField, ref Globals.ImportFileDrugs[i].DrugResultFieldNumber, ref Globals.ImportFileDrugs[i].DrugResultStartPosition, ref Globals.ImportFileDrugs[i].DrugResultLength, ref sampleFileFields, "", ref zero, "", ref zero);

                    // Qualitative result and MIC modifier columns are optional and are matched
                    // only when a name is configured.
                    if (!string.IsNullOrEmpty(Globals.ImportFileDrugs[i].DrugQualResultField))
                    {
                        MatchDataFieldsWithHeader(Globals.ImportFileDrugs[i].DrugQualResultField, ref Globals.ImportFileDrugs[i].DrugQualResultFieldNumber, ref Globals.ImportFileDrugs[i].DrugQualResultStartPosition, ref Globals.ImportFileDrugs[i].DrugQualResultLength, ref sampleFileFields, "", ref zero, "", ref zero);
                    }

                    if (!string.IsNullOrEmpty(Globals.ImportFileDrugs[i].DrugMicModifierFieldName))
                    {
                        MatchDataFieldsWithHeader(Globals.ImportFileDrugs[i].DrugMicModifierFieldName, ref Globals.ImportFileDrugs[i].DrugMicModifierFieldNumber, ref Globals.ImportFileDrugs[i].DrugMicModifierStartPosition, ref Globals.ImportFileDrugs[i].DrugMicModifierLength, ref sampleFileFields, "", ref zero, "", ref zero);
                    }
                }
            }
            catch (Exception ex)
            {
                bool tempRefParam = false;
                // The handler's ref flag becomes the global cancel flag, so a failure here can
                // stop the whole conversion.
                MainModule.SystemErrorHandler(ex, "MatchDataFieldNamesWithHeader", ModuleName, false, ref tempRefParam);
                Globals.UserCancelConversion = tempRefParam;
            }
        }



        /// <summary>
        /// Parses a specification such as "COLUMNS 10-15" into start 10 and length 15 - 10 + 1 = 6.
        /// "COLUMN 7" gives start 7 and length 1, and "COLUMNS 10-END" gives length 99. If the
        /// first word is not exactly COLUMN or COLUMNS, both values are left unchanged.
        /// </summary>
        public static void GetFixedColumnStartAndLength(string TheFieldName, ref int TheStartPos, ref int TheFieldLength)
        {
            // This is the fixed format specification from old fix-fixed file
            int Pos = Strings.InStr(TheFieldName, " ", Microsoft.VisualBasic.CompareMethod.Binary);
            int EndPos;
            string Pointer;
            string Col;
            if (Pos != 0)
            {
                // Text before the first space is the keyword; the trimmed remainder holds the
                // positions.
                Col = Strings.Left(TheFieldName, Pos - 1);
                Pointer = Strings.Trim(Strings.Mid(TheFieldName, Pos + 1));
            }
            else
            {
                Col = TheFieldName;
                Pointer = string.Empty;
            }

            if (Col == "COLUMN" || Col == "COLUMNS")
            {
                // Val reads only the leading number, so "10-15" yields 10 and non-numeric text
                // yields 0.
                TheStartPos = Convert.ToInt32(Conversion.Val(Pointer));
                EndPos = Strings.InStr(Pointer, "-", Microsoft.VisualBasic.CompareMethod.Binary);
                if (EndPos != 0)
                {
                    string indEnd = Strings.Trim(Strings.Mid(Pointer, EndPos + 1));
                    // END is compared case-insensitively, unlike the COLUMN keyword above.
                    if (Strings.UCase(indEnd) == "END")
                    {
                        TheFieldLength = 99;
                    }
                    else
                    {
                        TheFieldLength = Convert.ToInt32(Conversion.Val(indEnd) - TheStartPos + 1.0);
                    }
                }
                else
                {
                    TheFieldLength = 1;
                }

                // A reversed range such as "15-10" would give 10 - 15 + 1 = -4, so the length is
                // clamped to zero.
                if (TheFieldLength < 0)
                    TheFieldLength = 0;
            }
        }

        /// <summary>
        /// Slices every field with a known start position out of record DDDD into a new array
        /// indexed like locFileFields. Entries for index 0 and for fields with start 0 stay null.
        /// </summary>
        public static void ParseFixedRecordAllFields(string DDDD, ref TorroTec.Type_ImportNormalFields[] locFileFields, ref string[] TheParsedValues)
        {

            TheParsedValues = new string[(Information.UBound(locFileFields, 1) + 1)];
            {
                int i;
                int UpperLimit = Information.UBound(locFileFields, 1);
                for (i = 1; i <= UpperLimit; i++)
                {
                    ref var field = ref locFileFields[i];
                    if (field.LocalStartPosition != 0)
                    {
                        // Mid is 1-based and returns only the characters that exist, so a length
                        // of 99 from END takes the rest of a shorter line.
                        TheParsedValues[i] = Strings.Mid(DDDD, field.LocalStartPosition, field.LocalFieldLength).Trim();
                    }
                }
            }
        }

        /// <summary>
        /// Writes values from record dddd into localvalue at each field's matched field number
        /// rather than its loop index, so localvalue must be large enough for every field number in
        /// use. Only drug names and results are read here, not qualitative results or MIC
        /// modifiers.
        /// </summary>
        private static void ParseFixedColumns(string dddd, ref string[] localvalue)
        {
            try
            {
                int i, UpperLimit;

                //  First parse the standard data elements
                UpperLimit = Information.UBound(Globals.BacLinkFields, 1);
                for (i = 1; i <= UpperLimit; i++)
                {
                    ref readonly var field = ref Globals.BacLinkFields[i].ImportField;
                    if (field.LocalStartPosition != 0)
                    {
                        localvalue[field.LocalFieldNumber] = (Strings.Mid(dddd, field.LocalStartPosition, field.LocalFieldLength).Trim() ?? "");
                    }
                }

                //  Parse the drug name and drug result
                UpperLimit = Information.UBound(Globals.ImportFileDrugs, 1);
                for (i = 1; i <= UpperLimit; i++)
                {
                    // Entries with no start position keep whatever localvalue already held at that
                    // field number.
                    ref TorroTec.Type_ImportAntibioticFields field = ref Globals.ImportFileDrugs[i];
                    if (field.DrugNameStartPosition != 0)
                    {
                        localvalue[field.DrugNameFieldNumber] = Strings.Mid(dddd, field.DrugNameStartPosition, field.DrugNameLength).Trim();
                    }

                    if (field.DrugResultStartPosition != 0)
                    {
                        localvalue[field.DrugResultFieldNumber] = Strings.Mid(dddd, field.DrugResultStartPosition, field.DrugResultLength).Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                bool tempRefParam3 = false;
                MainModule.SystemErrorHandler(ex, "ParseFixedColumns", ModuleName, false, ref tempRefParam3);
                Globals.UserCancelConversion = tempRefParam3;
            }
        }
    }
}
