/*
 * Loads a delimited code dictionary into an array of entries, and separately picks a likely
 * delimiter for such a file. ImportTextDictionary reads the header line and lets FindCodeFields
 * record the column positions in theDictionary. Unless only a validity check is requested, it then
 * turns each later nonblank line into a DictionaryInfoEntry. Fields come back from
 * Misc.ParseDelimitedLine as 1-based arrays with slot 0 unused, so the record list also starts
 * with an empty slot 0. The dictionary's field name decides which extra columns are read and how
 * the standard code is reshaped.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using TorroTec;

namespace BacLink
{
    internal static partial class ImportRoutines
    {
        /// <summary>
        /// Writes back through its ref parameters: the headers, the code array, calnevioCode (left
        /// holding the last line's code) and badDictionary. ifUpdateDictionary is taken by value,
        /// so any change FindCodeFields makes to it is not seen by the caller.
        /// </summary>
        private static void ImportTextDictionary(
            ref string[] theDictionaryHeaders,
            ref DictionaryInfoEntry[] theDictionaryCodes,
            ref DictionaryInfo theDictionary,
            CodeListDictionaryConfiguration.FormModes theCodeListOrDictionary,
            int numcodesmax,
            int calnevioCodeSize,
            ref string calnevioCode,
            string dictionaryDelimiter,
            ref bool badDictionary,
            bool ifValidDictionaryCheck,
            bool ifUpdateDictionary)
        {
            string legalOrganismFlags = string.Empty;
            int x;
            string[] fields, subfields;
            int y;
            string antimicrobialTemp = string.Empty;
            string calnevioAntibioticCode = string.Empty;
            string[] organismFlags;
            int m = 0;
            int theDictionaryNumFields = 0;
            string theLocalCode = string.Empty;
            string wardcodes = string.Empty;
            string locationtype = string.Empty;
            string flags = string.Empty;
            string fulltext = string.Empty;
            // Counts every physical line, including the header and blank lines, so error messages
            // point at the real line in the file.
            long linenumber = 0;

            // The path and file name are joined with no separator added, so DictFilePath must
            // already end in one. The code page comes from the configuration.
            using (var sr = new StreamReader(theDictionary.DictFilePath + theDictionary.DictFileName, Encoding.GetEncoding(Globals.BaclinkConfig.DictionaryFileCodePage)))
            {
                // For an empty file nothing is parsed and theDictionaryCodes is left as the caller
                // passed it.
                if (!sr.EndOfStream)
                {
                    var sLine = sr.ReadLine();
                    linenumber++;

                    // The header parse sets theDictionaryNumFields, which later sizes the parse of
                    // every data line.
                    Misc.ParseDelimitedLine(sLine, dictionaryDelimiter, true, ref theDictionaryNumFields, ref theDictionaryHeaders);
                    FindCodeFields(theDictionaryHeaders, ref theDictionary, theCodeListOrDictionary, theDictionaryNumFields, ref badDictionary, ref ifUpdateDictionary);
                    theDictionary.DictNumFields = theDictionaryNumFields;

                    // When only a validity check is requested, the work stops once the header
                    // columns are located and badDictionary is set.
                    if (!ifValidDictionaryCheck)
                    {
                        // A bad dictionary yields a one-slot array holding only the unused slot 0.
                        if (!badDictionary)
                        {
                            if (theDictionary.DictFieldName == CommonFields.Microbiology.Organism)
                            {
                                legalOrganismFlags = string.Empty;
                                // Builds a lookup string from organisms with status "C", each
                                // entry written as "^" + code + type, for example "^abcP" for code
                                // "abc" and type "P".
                                for (x = 1; x <= Information.UBound(Globals.CalnevioOrganisms, 1); x++)
                                {
                                    var o = Globals.CalnevioOrganisms[x];
                                    if (o.CalnevioOrganismStatus == "C")
                                    {
                                        legalOrganismFlags += "^" + o.CalnevioOrganismCode + o.CalnevioOrganismType;
                                    }
                                }
                            }

                            fields = new string[1];
                            subfields = new string[1];
                            // The default entry fills slot 0 so that real records start at index
                            // 1, matching the 1-based convention of the rest of the data.
                            List<DictionaryInfoEntry> dictionaryRecords = new List<DictionaryInfoEntry>(1) {default};

                            while (!sr.EndOfStream)
                            {
                                sLine = sr.ReadLine();
                                linenumber++;
                                try
                                {
                                    if (!string.IsNullOrWhiteSpace(sLine))
                                    {
                                        Misc.ParseDelimitedLine(sLine, dictionaryDelimiter, true, ref m, ref fields, theDictionaryNumFields);

                                        // A column index of 0 means FindCodeFields did not find
                                        // that column. Any index past the parsed fields is also
                                        // skipped. In both cases the variable keeps the value from
                                        // the previous line, because these locals are not reset
                                        // between lines.
                                        if (theDictionary.DictFieldNumLocalCode > 0 & theDictionary.DictFieldNumLocalCode <= Information.UBound(fields, 1)) { theLocalCode = fields[theDictionary.DictFieldNumLocalCode].Trim(); }

                                        if (theDictionary.DictFieldName != CommonFields.Microbiology.Organism)
                                        {
                                            if (theDictionary.DictFieldNumCalnevioCode > 0 & theDictionary.DictFieldNumCalnevioCode <= Information.UBound(fields, 1))
                                            {
                                                calnevioCode = fields[theDictionary.DictFieldNumCalnevioCode];
                                                // The ignored-code marker is kept whole; any other
                                                // code is cut to calnevioCodeSize characters and
                                                // trimmed.
                                                if (calnevioCode != CodeListConstants.IgnoredCode) { calnevioCode = Strings.Trim(Strings.Left(calnevioCode, calnevioCodeSize)); }
                                            }
                                        }
                                        else
                                        {
                                            if (theDictionary.DictFieldNumCalnevioCode > 0 & theDictionary.DictFieldNumCalnevioCode <= Information.UBound(fields, 1))
                                            {
                                                // Organism cells may hold several codes joined by
                                                // "^". Each code is cut to calnevioCodeSize and
                                                // trimmed, then the codes are joined again. For
                                                // example "abcd^efgh" with size 3 becomes "abc^efg".
                                                if (Strings.InStr(fields[theDictionary.DictFieldNumCalnevioCode], "^", CompareMethod.Binary) == 0)
                                                {
                                                    calnevioCode = Strings.Trim(Strings.Left(fields[theDictionary.DictFieldNumCalnevioCode], calnevioCodeSize));
                                                }
                                                else
                                                {
                                                    Misc.ParseDelimitedLine(fields[theDictionary.DictFieldNumCalnevioCode], "^", true, ref m, ref subfields);
                                                    calnevioCode = "";
                                                    for (x = 1; x <= Information.UBound(subfields, 1); x++)
                                                    {
                                                        calnevioCode += Strings.Trim(Strings.Left(subfields[x], calnevioCodeSize)) + "^";
                                                    }
                                                    // Drops the trailing "^" added after the last code.
                                                    calnevioCode = Strings.Left(calnevioCode, Strings.Len(calnevioCode) - 1);
                                                }
                                            }
                                        }
                                        if (theDictionary.DictFieldNumDescription > 0 & theDictionary.DictFieldNumDescription <= Information.UBound(fields, 1)) { fulltext = Strings.Trim(fields[theDictionary.DictFieldNumDescription]); }
                                        // antimicrobialTemp holds the extra detail for each
                                        // dictionary type: the department code for wards, the type
                                        // number for specimens, the organism types, or the
                                        // remainder of the antibiotic code.
                                        antimicrobialTemp = string.Empty;

                                        switch (theDictionary.DictFieldName)
                                        {
                                            case var fieldName when fieldName == CommonFields.Location.Ward:
                                                if (theDictionary.DictFieldNumCalnevioDepartmentCode > 0 & theDictionary.DictFieldNumCalnevioDepartmentCode <= Information.UBound(fields, 1))
                                                {
                                                    // Ward extras are cut to the export lengths of the
                                                    // Department, Institution and LocationType fields,
                                                    // so they fit the output columns.
                                                    antimicrobialTemp = Strings.Left(fields[theDictionary.DictFieldNumCalnevioDepartmentCode], Globals.BacLinkFields[Globals.FieldNumber.Department].ExportField.dbLength);
                                                }
                                                if (theDictionary.DictFieldNumCalnevioInstitutionCode > 0 & theDictionary.DictFieldNumCalnevioInstitutionCode <= Information.UBound(fields, 1))
                                                {
                                                    wardcodes = Strings.Left(fields[theDictionary.DictFieldNumCalnevioInstitutionCode], Globals.BacLinkFields[Globals.FieldNumber.Institution].ExportField.dbLength);
                                                }
                                                if (theDictionary.DictFieldNumCalnevioLocationType > 0 & theDictionary.DictFieldNumCalnevioLocationType <= Information.UBound(fields, 1))
                                                {
                                                    locationtype = Strings.Left(fields[theDictionary.DictFieldNumCalnevioLocationType], Globals.BacLinkFields[Globals.FieldNumber.LocationType].ExportField.dbLength);
                                                }
                                                break;
                                            case var fieldName when fieldName == CommonFields.Specimen.SpecimenType:
                                                if (theDictionary.DictFieldNumCalnevioSpecimenTypeNumber > 0 & theDictionary.DictFieldNumCalnevioSpecimenTypeNumber <= Information.UBound(fields, 1))
                                                {
                                                    // Conversion.Val reads only the leading number, so a
                                                    // cell such as "12x" gives 12, and text with no
                                                    // leading number gives 0.
                                                    var xval = Conversion.Val(fields[theDictionary.DictFieldNumCalnevioSpecimenTypeNumber]);
                                                    antimicrobialTemp = xval.ToString();
                                                }
                                                // A blank value or one above 999 is replaced with
                                                // "90" before it is used as an index.
                                                if (string.IsNullOrWhiteSpace(antimicrobialTemp) || Conversion.Val(antimicrobialTemp) > 999) { antimicrobialTemp = "90"; }
                                                var found = false;
                                                // Keeps the given specimen code if it appears among
                                                // the specimens listed for this type number.
                                                foreach (var z in Globals.SpecimenTypeNumberListPositions[Conversions.ToInteger(antimicrobialTemp)])
                                                {
                                                    if (Globals.CalnevioSpecimens[z].SpecimenCode == calnevioCode)
                                                    {
                                                        found = true;
                                                        break;
                                                    }
                                                }
                                                // If the code is not listed, it is replaced with the
                                                // first specimen marked Primary for that number. If
                                                // none is marked Primary, the code stays unchanged.
                                                if (!found)
                                                {
                                                    foreach (var z in Globals.SpecimenTypeNumberListPositions[Conversions.ToInteger(antimicrobialTemp)])
                                                    {
                                                        if (Globals.CalnevioSpecimens[z].Primary)
                                                        {
                                                            calnevioCode = Globals.CalnevioSpecimens[z].SpecimenCode;
                                                            break;
                                                        }
                                                    }
                                                }

                                                break;
                                            case var fieldName when fieldName == CommonFields.Microbiology.Organism:
                                                organismFlags = new string[1];
                                                antimicrobialTemp = string.Empty;
                                                if (theDictionary.DictFieldNumCalnevioOrganismFlag > 0 & theDictionary.DictFieldNumCalnevioOrganismFlag <= Information.UBound(fields, 1))
                                                {
                                                    // The organism flag column is stored upper-cased. It
                                                    // is not reset between lines.
                                                    flags = Strings.UCase(fields[theDictionary.DictFieldNumCalnevioOrganismFlag]);
                                                }
                                                x = 0;
                                                // Splits the possibly multi-code organism value on
                                                // "^". If nothing comes back, a single empty code is
                                                // used so the loop below still runs once.
                                                Misc.ParseDelimitedLine(calnevioCode, "^", false, ref x, ref organismFlags, 0);
                                                if (Information.UBound(organismFlags, 1) == 0)
                                                {
                                                    organismFlags = new string[2];
                                                    organismFlags[1] = string.Empty;
                                                }
                                                for (x = 1; x <= Information.UBound(organismFlags, 1); x++)
                                                {
                                                    // InStr returns the 1-based position p of "^" +
                                                    // code, or 0, so y is p + 1, or 1 when there is no
                                                    // match. The type read at y + 3 is the character
                                                    // just after a three-character code. With "^abcP"
                                                    // and code "abc", p = 1, y = 2, and Mid at position
                                                    // 5 gives "P".
                                                    y = Strings.InStr(legalOrganismFlags, "^" + organismFlags[x], CompareMethod.Binary) + 1;
                                                    if (y != 1 && Strings.Len(organismFlags[x]) >= 3)
                                                    {
                                                        antimicrobialTemp += Strings.Mid(legalOrganismFlags, y + 3, 1) + "^";
                                                    }
                                                }
                                                // Removes the trailing "^" from the joined organism
                                                // types, which are one per matched code.
                                                if (!string.IsNullOrEmpty(antimicrobialTemp)) { antimicrobialTemp = Strings.Left(antimicrobialTemp, Strings.Len(antimicrobialTemp) - 1); }
                                                break;
                                            case "ANTIBIOTIC":
                                                // Splits the antibiotic value: everything from the
                                                // fourth character on goes to the potency, and the
                                                // first four upper-cased characters pick the code.
                                                // With "abcXY", the potency is "XY" and the code is
                                                // "ABC", since the default case keeps three
                                                // characters.
                                                antimicrobialTemp = Strings.Mid(calnevioCode, 4);
                                                calnevioAntibioticCode = Strings.UCase(Strings.Left(calnevioCode, 4));
                                                switch (calnevioAntibioticCode)
                                                {
                                                    case "INDU":
                                                        calnevioCode = "INDUC_CLI";
                                                        break;
                                                    case "CARB":
                                                        calnevioCode = "CARBAPENEM";
                                                        break;
                                                    case "BETA":
                                                        calnevioCode = calnevioAntibioticCode;
                                                        break;
                                                    case "ESBL":
                                                        calnevioCode = calnevioAntibioticCode;
                                                        break;
                                                    default:
                                                        calnevioCode = Strings.Left(calnevioAntibioticCode, 3);
                                                        break;
                                                }
                                                break;
                                        }

                                        // The base fields are filled for every dictionary type.
                                        // The second switch then copies antimicrobialTemp into
                                        // whichever property matches the type.
                                        var dr = new DictionaryInfoEntry
                                        {
                                            DictCalnevioCode = calnevioCode,
                                            DictLocalCode = theLocalCode,
                                            DictFullText = fulltext
                                        };

                                        switch (theDictionary.DictFieldName)
                                        {
                                            case var fieldName when fieldName == CommonFields.Location.Ward:
                                                dr.DictCalnevioDepartmentCode = antimicrobialTemp;
                                                dr.DictCalnevioInstitutionCode = wardcodes;
                                                dr.DictCalnevioLocationType = locationtype;
                                                break;
                                            case var fieldName when fieldName == CommonFields.Microbiology.Organism:
                                                dr.DictCalnevioOrganismType = antimicrobialTemp;
                                                dr.DictCalnevioOrganismFlags = flags;
                                                break;
                                            case var fieldName when fieldName == CommonFields.Specimen.SpecimenType:
                                                dr.DictCalnevioSpecimenNumber = antimicrobialTemp;
                                                break;
                                            case "ANTIBIOTIC":
                                                dr.DictCalnevioDiskPotency = antimicrobialTemp;
                                                break;
                                        }

                                        dictionaryRecords.Add(dr);
                                    }
                                }
                                catch
                                {
                                    // Any exception while handling a line is reported with the
                                    // file name and line number. That line adds no record, and
                                    // reading goes on with the next line.
                                    ConversionMessage?.Invoke(TorroTec.TorroTec_Resources.Resources.InvalidRecord + "\t" + theDictionary.DictFileName + "\t" + TorroTec.TorroTec_Resources.Resources.Line + " " + linenumber);
                                    continue;
                                }

                                // Count - 1 leaves out slot 0, so a numcodesmax of 5 stops once
                                // five codes have been added. A numcodesmax of zero or less reads
                                // the whole file.
                                if (numcodesmax > 0 && (dictionaryRecords.Count - 1) >= numcodesmax) break;
                            }

                            // The array keeps the default entry at index 0, and real codes follow
                            // from index 1.
                            theDictionaryCodes = dictionaryRecords.ToArray();

                            if (theDictionary.DictFieldName == CommonFields.Microbiology.Organism) { legalOrganismFlags = string.Empty; }
                        }
                        else { theDictionaryCodes = new DictionaryInfoEntry[1]; }
                    }
                }
            }
        }

        /// <summary>
        /// Looks only at the first line, normally the header, and counts commas and tabs there.
        /// </summary>
        private static string GuessDictionaryDelimiter(string dictionaryFile)
        {
            using (var sr = new StreamReader(dictionaryFile, Encoding.GetEncoding(Globals.BaclinkConfig.DictionaryFileCodePage)))
            {
                var firstline = sr.ReadLine() ?? string.Empty;
                var commas = firstline.Count(c => c == ',');
                var tabs = firstline.Count(c => c == "\t".First());

                // A tie, including a line with neither character, picks tab. For example "a,b\tc"
                // has one of each and returns a tab.
                if (commas > tabs) { return ","; }
                return "\t";
            }
        }
    }
}
