/*
 * Converts a prepared SQLite summary table, or a tab-separated GLASS file, into a comma-separated
 * data file plus a metadata file. Each export loads the metadata file, replaces the sections it
 * owns, and saves it again. Every entry point clears the shared specimen caches, then derives
 * organisation units, data elements, categories, options and combinations. Their UIDs come from
 * GenerateUIDFromCode, so the same code text gives the same identifier in both metadata and data
 * rows. Listing exports write one event line per isolate per mapped column. Summary exports write
 * aggregate lines keyed by period, org unit and option combinations.
 */
using static AMRIE.Library.Extensions;
using Jil;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using TorroTec.DataManipulation;
using TorroTec.DHIS2.JsonObjects;
using GlassLibrary = TorroTec.GLASS.Library;

namespace TorroTec.DHIS2
{
    /// <summary>
    /// All members are static. The three lookup dictionaries declared with the constants live for
    /// the whole process, and each export resets only the two specimen ones on entry. Formatting
    /// helpers lower-case values before building codes, so codes built in the metadata pass and the
    /// data pass match as long as both see the same normalised text.
    /// </summary>
    public static class Library
    {
        #region Methods

        /// <summary>
        /// Builds the organisation-unit code, which is both the unit's display name and its UID
        /// seed. A blank or whitespace part becomes BlankCodeSubstitute; any other part is
        /// upper-cased with the invariant culture but not trimmed. For example, country "us" with a
        /// blank lab gives "US - [Blank]", and lab " lab1" keeps its space, giving "US -  LAB1". A
        /// dictionary filled with these codes only matches lookups whose inputs were normalised the
        /// same way before formatting.
        /// </summary>
        public static string FormatCountryLabCode(string countryCode, string labCode)
        {
            if (string.IsNullOrWhiteSpace(countryCode))
            {
                countryCode = BlankCodeSubstitute;
            }
            else
            {
                countryCode = countryCode.ToUpperInvariant();
            }

            if (string.IsNullOrWhiteSpace(labCode))
            {
                labCode = BlankCodeSubstitute;
            }
            else
            {
                labCode = labCode.ToUpperInvariant();
            }

            return countryCode + " - " + labCode;
        }

        private static string GenerateFormattedCode(string variableName, string variableValue, Specimen[] specimens)
        {
            // Lower-casing here means values from SQL (already lowered), GLASS short codes and
            // drug codes all hash to the same UID regardless of the case they arrive in.
            variableValue = variableValue.ToLowerInvariant();
            // A specimen-type value is not emitted under its own field name. The value is swapped
            // for a specimen number and the field name for
            // CommonFields.Hidden.SpecimenTypeNumeric. The number is memoised per lower-cased
            // value in s_specimenLocalCodeToNumericMap, so the specimens array is searched once
            // per distinct value until the cache is cleared.
            if (variableName == CommonFields.Specimen.SpecimenType)
            {
                // Need to convert the local specimen code into the CALNEVIO code. DHIS2 can't handle local codes that start with an integer.
                if (!s_specimenLocalCodeToNumericMap.ContainsKey(variableValue))
                {
                    // Skip(1) leaves out the first entry of specimens, as the drug loops do with
                    // their header row. The local code is tried before the English code, and the
                    // first matching entry wins.
                    if (specimens.Skip(1).Any(s => s.SpecimenCode == variableValue))
                    {
                        string specimenValueNumeric = specimens.Skip(1).First(s => s.SpecimenCode == variableValue).SpecimenTypeNumber;
                        s_specimenLocalCodeToNumericMap.Add(variableValue, specimenValueNumeric);
                    }
                    else if (specimens.Skip(1).Any(s => s.SpecimenCodeEnglish == variableValue))
                    {
                        string specimenValueNumeric = specimens.Skip(1).First(s => s.SpecimenCodeEnglish == variableValue).SpecimenTypeNumber;
                        s_specimenLocalCodeToNumericMap.Add(variableValue, specimenValueNumeric);
                    }
                    else
                    {
                        // local code does not match local or English: nothing to do
                        s_specimenLocalCodeToNumericMap.Add(variableValue, variableValue);
                    }
                }

                // For example, a value that resolves to specimen number 5 becomes the hidden
                // numeric field name, a dash and 5. An unmatched value keeps its lower-cased text
                // after the dash, because the fallback above caches the value as its own number.
                return string.Format(FieldValueFormat, CommonFields.Hidden.SpecimenTypeNumeric, s_specimenLocalCodeToNumericMap[variableValue]);
            }
            else
            {
                // Every other field gives "<name>-<value>"; for example, field AB with value "Eco"
                // becomes "AB-eco".
                return string.Format(FieldValueFormat, variableName, variableValue);
            }
        }

        /// <summary>
        /// Joins the formatted codes of the row variables, in list order, with ", ". For each row
        /// variable, Item2 must be a key of values, and only that entry's Item1 is read. This is
        /// why callers pass string.Empty as Item2 when they only need the code. Variables A and B
        /// with values x and y give "A-x, B-y". That string keys the combination dictionaries and
        /// seeds the combination UID.
        /// </summary>
        private static string GenerateCombinationCode(List<Tuple<string, string>> rowVariables, Dictionary<string, Tuple<string, string>> values, Specimen[] specimens)
        {
            return string.Join(CombinationDisplayDelimiter, rowVariables.Select(x => GenerateFormattedCode(x.Item2, values[x.Item2].Item1, specimens)));
        }

        /// <summary>
        /// Uses the same order and delimiter as GenerateCombinationCode, but each part is a
        /// readable name with no field prefix. Organisms go through GetOrganismDescription,
        /// specimen types through GetSpecimenDescription, and any other variable shows its raw
        /// value. So values x and y for organism and B read as "&lt;organism name&gt;, y".
        /// </summary>
        private static string GenerateCombinationDescription(List<Tuple<string, string>> rowVariables, Dictionary<string, Tuple<string, string>> values, System.Data.DataTable allOrganismsTable, Specimen[] specimens)
        {
            return string.Join(CombinationDisplayDelimiter, rowVariables.Select(r => (r.Item2 == CommonFields.Microbiology.Organism ? GetOrganismDescription(values[r.Item2].Item1, allOrganismsTable) : (r.Item2 == CommonFields.Specimen.SpecimenType ? GetSpecimenDescription(values[r.Item2].Item1, specimens) : values[r.Item2].Item1))));
        }

        /// <summary>
        /// Used only for event identifiers, which need no stability. The 32 hex digits of a new
        /// GUID go to GenerateUIDFromGUID, which reads the first 22 of them.
        /// </summary>
        public static string GenerateRandomUID()
        {
            return GenerateUIDFromGUID(System.Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Prefixing the enum member name keeps the same text, used as two kinds of object, from
        /// producing the same hash input. For example, a field name used both as a Category and as
        /// a DataElement gets two UIDs. The hasher is asked for 22 characters, exactly the eleven
        /// two-digit hex pairs that GenerateUIDFromGUID reads.
        /// </summary>
        public static string GenerateUIDFromCode(string code, CodeTypes codeType)
        {
            string guid = s_dhis2Hasher.HashString(codeType.ToString() + code, 22, '0', false, true);
            return GenerateUIDFromGUID(guid);
        }

        /// <summary>
        /// Turns eleven two-digit hex groups into eleven characters from AllChars. The input needs
        /// at least 22 hex digits, or Substring throws, and a non-hex pair makes int.Parse throw.
        /// Each pair is 0–255: the first is reduced modulo 52 so it lands on a letter, the rest
        /// modulo 62. Example: first pair "7f" is 127, 127 % 52 = 23, giving AllChars[23] = 'X'. A
        /// later "ff" is 255, 255 % 62 = 7, giving 'H'. The result always fits ValidUidRegex.
        /// </summary>
        private static string GenerateUIDFromGUID(string guid)
        {
            StringBuilder sb = new StringBuilder();
            // The loop runs from 0 to 10 inclusive, giving the eleven characters the UID pattern
            // requires.
            for (int i = 0; i <= 10; i++)
            {
                int n = int.Parse(guid.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
                int index;
                if (i == 0)
                {
                    index = n % 52; // must start with [A-Za-z]
                }
                else
                {
                    index = n % 62; // [A-Za-z0-9]
                }

                sb.Append(AllChars[index]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Memoises names by raw organism code. A throwaway Organism is initialised, given the code
        /// and passed by ref to CodeLookup.MatchOrganism against allOrganismsTable. On a match its
        /// Name is cached; otherwise the code itself is cached as the name. No method in this class
        /// clears s_organismDescriptionLookup, so a code keeps its first result across later
        /// exports, even when a different table is passed.
        /// </summary>
        private static string GetOrganismDescription(string orgCode, System.Data.DataTable allOrganismsTable)
        {
            if (!s_organismDescriptionLookup.ContainsKey(orgCode))
            {
                TorroTec.DataManipulation.Organism tempOrg = new Organism();
                tempOrg.Initialize();
                tempOrg.Code = orgCode;
                if (CodeLookup.MatchOrganism(ref tempOrg, allOrganismsTable))
                {
                    s_organismDescriptionLookup.Add(orgCode, tempOrg.Name);
                }
                else
                {
                    s_organismDescriptionLookup.Add(orgCode, orgCode);
                }
            }

            return s_organismDescriptionLookup[orgCode];
        }

        /// <summary>
        /// Matches only on SpecimenCode, not SpecimenCodeEnglish, and returns the English specimen
        /// name; when nothing matches, the code is its own description. The cache key is the input
        /// exactly as given, with no lower-casing, so differently cased inputs get separate
        /// entries.
        /// </summary>
        private static string GetSpecimenDescription(string languageSpecificSpecimenCode, Specimen[] specimens)
        {
            // we need to convert from the local specimen code to the English code before we can look up the description in the specimens.xml ...
            if (!s_specimenDescriptionLookup.ContainsKey(languageSpecificSpecimenCode))
            {
                if (specimens.Skip(1).Any(s => s.SpecimenCode == languageSpecificSpecimenCode))
                {
                    var specimen = specimens.Skip(1).First(s => s.SpecimenCode == languageSpecificSpecimenCode);
                    s_specimenDescriptionLookup.Add(languageSpecificSpecimenCode, specimen.SpecimenNameEnglish);
                }
                else
                {
                    s_specimenDescriptionLookup.Add(languageSpecificSpecimenCode, languageSpecificSpecimenCode);
                }
            }

            return s_specimenDescriptionLookup[languageSpecificSpecimenCode];
        }

        /// <param name="countryColumnName">If the country code you want to use is not in a column in the isolates table, specify the desired column name.</param>
        /// <param name="labColumnName">If the lab code you want to use is not in a column in the isolates table, specify the desired column name.</param>
        /// <returns>KVP where key = The value of countryColumnName and labColumnName concatenated together and the value = the UID associated with that concatenated value.</returns>
        private static Dictionary<string, string> GetDistinctCountryLabCombinations(System.Data.SQLite.SQLiteConnection connection, string tableName, string countryColumnName = "", string labColumnName = "")
        {
            // Empty column names fall back to the hidden country and laboratory columns, which
            // both listing exports rely on by passing empty strings.
            if (string.IsNullOrWhiteSpace(countryColumnName))
            {
                countryColumnName = CommonFields.Hidden.Country_A;
            }

            if (string.IsNullOrWhiteSpace(labColumnName))
            {
                labColumnName = CommonFields.Hidden.Laboratory;
            }

            Dictionary<string, string> distinctCountryLabs = new Dictionary<string, string>();
            // The SQL trims and upper-cases before DISTINCT, so " lab1" and "LAB1" collapse into
            // one row. The aliases keep the original column names, which the reader indexes by
            // below. Rows arrive sorted by country, then lab.
            using (System.Data.SQLite.SQLiteCommand selectDistinctCountryLabsCommand = new System.Data.SQLite.SQLiteCommand($"SELECT DISTINCT trim(upper([{countryColumnName}])) AS [{countryColumnName}], trim(upper([{labColumnName}])) AS [{labColumnName}] FROM [{tableName}] ORDER BY trim(upper([{countryColumnName}])), trim(upper([{labColumnName}]))", connection))
            {
                using (System.Data.SQLite.SQLiteDataReader reader = selectDistinctCountryLabsCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string country = DatabaseHelper.NullSafeString(reader[countryColumnName]);
                        string lab = DatabaseHelper.NullSafeString(reader[labColumnName]);
                        // A NULL and an empty value both format to BlankCodeSubstitute.
                        // Dictionary.Add throws if two distinct SQL rows format to the same code.
                        string countryLabCode = FormatCountryLabCode(country, lab);
                        string countryLabUid = GenerateUIDFromCode(countryLabCode, CodeTypes.CountryLab);
                        distinctCountryLabs.Add(countryLabCode, countryLabUid);
                    }
                }
            }

            return distinctCountryLabs;
        }

        /// <summary>
        /// Calendar quarters by month: months 1–3 give 1, 4–6 give 2, 7–9 give 3, 10–12 give 4. For
        /// example, month 8 is past 6 but not past 9, so it returns 3.
        /// </summary>
        private static int GetQuarterNumber(System.DateTime d)
        {
            int month = d.Month;
            if (month <= 3)
            {
                return 1;
            }
            else if (month <= 6)
            {
                return 2;
            }
            else if (month <= 9)
            {
                return 3;
            }

            return 4;
        }

        /// <summary>
        /// The dataset UID hashes only the short name, so two exports with the same short name
        /// share one dataset identity even if their display names differ. The interval codes are
        /// the ones the summary exports use for columns. A null interval is treated as empty and,
        /// like any unlisted value, throws NotImplementedException. Only the dictionary values (the
        /// org-unit UIDs) are passed on; the codes are not used here.
        /// </summary>
        public static DataSet GenerateDataSet(string dataSetName, string dataSetShortName, Dictionary<string, string> organisationUnits, string columnVariableTimeInterval, string categoryComboUid, List<string> dataElementUids)
        {
            string dataSetUid = GenerateUIDFromCode(dataSetShortName, CodeTypes.DataSet);
            string dataSetPeriodType;
            switch (columnVariableTimeInterval ?? "")
            {
                case "d":
                    dataSetPeriodType = "Daily";
                    break;

                case "w":
                    dataSetPeriodType = "Weekly";
                    break;

                case "m":
                    dataSetPeriodType = "Monthly";
                    break;

                case "q":
                    dataSetPeriodType = "Quarterly";
                    break;

                case "yyyy":
                    dataSetPeriodType = "Yearly";
                    break;

                default:
                    throw new System.NotImplementedException($"Time period: '{columnVariableTimeInterval}'");
            }

            return new DataSet(dataSetUid, dataSetName, dataSetShortName, dataSetPeriodType, categoryComboUid, dataElementUids, organisationUnits.Values.ToList());
        }

        /// <summary>
        /// Flattens category → option → (name, uid) into category → option → uid, which
        /// GenerateCategories uses to list option UIDs.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> ConvertCategoryOptionRepresentation(Dictionary<string, Dictionary<string, Tuple<string, string>>> categoryOptions)
        {
            Dictionary<string, Dictionary<string, string>> convertedCategoryOptions = new Dictionary<string, Dictionary<string, string>>();
            foreach (string catName in categoryOptions.Keys)
            {
                Dictionary<string, string> options = new Dictionary<string, string>();
                foreach (string optionKey in categoryOptions[catName].Keys)
                {
                    options.Add(optionKey, categoryOptions[catName][optionKey].Item2);
                }

                convertedCategoryOptions.Add(catName, options);
            }

            return convertedCategoryOptions;
        }

        /// <summary>
        /// Builds one Category per key of categories, whose value is the category UID. Every key
        /// must also be a key of categoryOptions, or the indexer throws KeyNotFoundException.
        /// Options are listed in that inner dictionary's order. Specimen type is renamed to the
        /// hidden numeric field name, the same name GenerateFormattedCode puts on specimen option
        /// codes.
        /// </summary>
        private static List<Category> GenerateCategories(Dictionary<string, string> categories, string dataDimensionType, string dataDimension, Dictionary<string, Dictionary<string, Tuple<string, string>>> categoryOptions)
        {
            List<Category> categoryList = new List<Category>();
            Dictionary<string, Dictionary<string, string>> catOptTemp = ConvertCategoryOptionRepresentation(categoryOptions);
            foreach (string catName in categories.Keys)
            {
                List<Identifier> catOptIds = new List<Identifier>();
                foreach (string catOpt in categoryOptions[catName].Keys)
                {
                    catOptIds.Add(new Identifier(catOptTemp[catName][catOpt]));
                }

                string catOptName = catName;
                if (catOptName == CommonFields.Specimen.SpecimenType)
                {
                    catOptName = CommonFields.Hidden.SpecimenTypeNumeric;
                }

                Category cat = new Category(categories[catName], catOptName, catOptName, catOptName, dataDimensionType, dataDimension, catOptIds);
                categoryList.Add(cat);
            }

            return categoryList;
        }

        /// <summary>
        /// The combination name is the category keys joined with ", ", with specimen type again
        /// replaced by the hidden numeric name, and its UID hashes that name. So the same
        /// categories in the same order always give the same combo UID, and a different order gives
        /// a different one. For example, keys A and B give the name and seed "A, B". Category UIDs
        /// are listed in the same order as the name parts.
        /// </summary>
        private static CategoryCombination GenerateCategoryCombination(Dictionary<string, string> categories, string dataDimensionType)
        {
            string catComboName = string.Join(CombinationDisplayDelimiter, categories.Keys.Select(k => k == CommonFields.Specimen.SpecimenType ? CommonFields.Hidden.SpecimenTypeNumeric : k));
            string catComboUid = GenerateUIDFromCode(catComboName, CodeTypes.CategoryCombination);
            List<Identifier> categoryIds = new List<Identifier>();
            foreach (string catUid in categories.Values)
            {
                categoryIds.Add(new Identifier(catUid));
            }

            return new CategoryCombination(catComboUid, catComboName, catComboName, dataDimensionType, categoryIds);
        }

        /// <summary>
        /// Each option's code is GenerateFormattedCode of the category and option key. Its UID is
        /// the Item2 the caller stored, which every caller derives from that same formatted code.
        /// An option with a blank name gets its code plus BlankCodeSubstitute. For example,
        /// category A with an empty option gives code "A-" and name "A-[Blank]".
        /// </summary>
        public static List<CategoryOption> GenerateCategoryOptions(Dictionary<string, Dictionary<string, Tuple<string, string>>> categoryOptions, Specimen[] specimens)
        {
            List<CategoryOption> options = new List<CategoryOption>();
            foreach (string catName in categoryOptions.Keys)
            {
                foreach (string catOption in categoryOptions[catName].Keys)
                {
                    string optionCode = GenerateFormattedCode(catName, catOption, specimens);
                    string optionName = categoryOptions[catName][catOption].Item1;
                    if (string.IsNullOrWhiteSpace(optionName))
                    {
                        optionName = optionCode + BlankCodeSubstitute;
                    }

                    options.Add(new CategoryOption(categoryOptions[catName][catOption].Item2, optionName, optionCode));
                }
            }

            return options;
        }

        /// <summary>
        /// Each entry's key is the combination code. Item1 is its UID, Item2 the option UIDs and
        /// Item3 the display name. A blank name falls back to the key plus BlankCodeSubstitute.
        /// Every combo built in one call belongs to the single categoryComboUid passed in.
        /// </summary>
        private static List<CategoryOptionCombination> GenerateCategoryOptionCombos(Dictionary<string, Tuple<string, List<string>, string>> combinations, string categoryComboUid)
        {
            List<CategoryOptionCombination> categoryOptionCombos = new List<CategoryOptionCombination>();
            foreach (KeyValuePair<string, Tuple<string, List<string>, string>> combination in combinations)
            {
                XElement categoryOptionsForCombo = new XElement("categoryOptions");
                foreach (string categoryOptionUid in combination.Value.Item2)
                {
                    categoryOptionsForCombo.Add(new XElement("categoryOption", new XAttribute("id", categoryOptionUid)));
                }

                string optionComboName = combination.Value.Item3;
                if (string.IsNullOrWhiteSpace(optionComboName))
                {
                    optionComboName = combination.Key + BlankCodeSubstitute;
                }

                categoryOptionCombos.Add(new CategoryOptionCombination(combination.Value.Item1, optionComboName, categoryComboUid, combination.Value.Item2));
            }

            return categoryOptionCombos;
        }

        /// <summary>
        /// Makes two passes over the table. The first, through the schema and a DISTINCT query,
        /// fixes the data elements and org units written to metadata. The second streams every row
        /// into the events file. It uses only columns that received a data element, and only
        /// org-unit codes the first pass produced.
        /// </summary>
        public static void IsolateListingExport(System.Data.SQLite.SQLiteConnection connection, string tableName, Options dhis2Options, TorroTec.DataField[] g_LabDataFields)
        {
            // produce metadata and events data file for isolate listing export.
            s_specimenDescriptionLookup.Clear();
            // Both specimen caches are reset on entry, so values from a specimens array passed to
            // an earlier export cannot carry into this one; the organism cache is not reset.
            s_specimenLocalCodeToNumericMap.Clear();

            var tableColumns = SQLite_Database.GetTableSchema(connection, tableName, false);

            Dictionary<string, DataElement> dataElements = new Dictionary<string, DataElement>();
            // Both loops start at index 1, so the first schema column and the first lab field
            // entry are never matched. A column gets a data element only when some lab field has
            // exactly that dbName, and break stops at the first match. The UID hashes the column
            // name as a DataElement code, so the same column keeps its UID across runs.
            for (int t = 1, tub = tableColumns.Count - 1; t <= tub; t++)
            {
                for (int d = 1, dub = g_LabDataFields.Count() - 1; d <= dub; d++)
                {
                    if (g_LabDataFields[d].dbName == tableColumns[t].Key)
                    {
                        string uid = GenerateUIDFromCode(tableColumns[t].Key, CodeTypes.DataElement);
                        string valueType;
                        string dbType = g_LabDataFields[d].dbType ?? "";
                        // Text and antibiotic fields both export as text. Any other dbType,
                        // including a null one read as "", throws NotSupportedException, which
                        // aborts the export before the metadata is saved.
                        if (dbType == FieldTypes.Text || dbType == FieldTypes.Antibiotic)
                        {
                            valueType = DataElementValueTypes.Text;
                        }
                        else if (dbType == FieldTypes.Date_)
                        {
                            valueType = DataElementValueTypes.Date_;
                        }
                        else if (dbType == FieldTypes.Boolean_)
                        {
                            valueType = DataElementValueTypes.Boolean_;
                        }
                        else
                        {
                            throw new System.NotSupportedException(g_LabDataFields[d].dbType);
                        }

                        // Underscores in the description become spaces for the display name, while
                        // the raw column name is kept as the code. Aggregation None and the
                        // tracker domain mark the element as an event value rather than an
                        // aggregate.
                        dataElements.Add(tableColumns[t].Key, new DataElement(uid, g_LabDataFields[d].Description.Replace("_", " "), tableColumns[t].Key, DataElementAggregationTypes.None, DataElementDomainTypes.Tracker, valueType, ""));
                        break;
                    }
                }
            }

            // Empty strings select the default hidden country and laboratory columns.
            Dictionary<string, string> countryLabUids = GetDistinctCountryLabCombinations(connection, tableName, "", "");
            // The loaded metadata has its org units, data elements, program stages and programs
            // replaced by this export's own lists. Any other section is saved back as it was
            // loaded.
            MetaData metaDataObject = MetaData.LoadFromFile(dhis2Options.MetadataFileName);
            // Each unit sits one level below the configured parent, and its code doubles as its
            // name. Every unit created by these exports gets the same fixed opening date.
            metaDataObject.organisationUnits = countryLabUids.Select(kvp => new OrganisationUnit(kvp.Key, kvp.Value, dhis2Options.ParentOrgUnitID, dhis2Options.ParentOrgUnitLevel + 1, new System.DateTime(1980, 1, 1))).ToList();
            metaDataObject.dataElements = dataElements.Values.ToList();
            metaDataObject.programStages = new List<ProgramStage>(1) { new ProgramStage("CALNEVIO isolate listing", IsolateListingProgramStageUid, IsolateListingProgramUid, metaDataObject.dataElements) };
            metaDataObject.programs = new List<Program>(1) { new Program("CALNEVIO isolate listing", IsolateListingProgramUid, WithoutRegistration, metaDataObject.organisationUnits, metaDataObject.programStages) };
            metaDataObject.SaveToFile(dhis2Options.MetadataFileName);

            using (System.Data.SQLite.SQLiteCommand orderedUniqueIsolatesCommand = new System.Data.SQLite.SQLiteCommand($"SELECT * FROM [{tableName}]", connection))
            {
                using (System.Data.SQLite.SQLiteDataReader reader = orderedUniqueIsolatesCommand.ExecuteReader())
                {
                    using (System.IO.StreamWriter outputDataFile = new System.IO.StreamWriter(dhis2Options.OutputFileName1))
                    {
                        // The header has 17 names, matching the 10 leading values, dataElement and
                        // value, and the 5 trailing values written on each line below.
                        string eventsRow = string.Join(DelimiterString, EventsHeaders);
                        outputDataFile.WriteLine(eventsRow);

                        while (reader.Read())
                        {
                            // One random UID per table row is shared by all the value lines of
                            // that row, so they form one event. Running the export again gives new
                            // event UIDs.
                            string eventUid = GenerateRandomUID();

                            // The row's country and lab values are trimmed of spaces, as the
                            // DISTINCT query trimmed them, then formatted again and used as the key
                            // into countryLabUids.
                            string countryLabCode = FormatCountryLabCode(DatabaseHelper.NullSafeString(reader[CommonFields.Hidden.Country_A]).Trim(' '), DatabaseHelper.NullSafeString(reader[CommonFields.Hidden.Laboratory]).Trim(' '));
                            // A missing specimen date comes back as DateTime.MinValue, and such a
                            // row writes no lines at all.
                            System.DateTime isolateDate = DatabaseHelper.NullSafeDate(reader[CommonFields.Specimen.SpecimenDate]);
                            if (isolateDate == System.DateTime.MinValue)
                            {
                                // Cannot add isolate if the date is missing...
                                continue;
                            }

                            // Both dueDate here and completedDate in the trailing values hold the
                            // export time, not the isolate date.
                            string date = System.DateTime.Now.ToString(LongDateString);
                            // The ten leading fields follow the header order: event UID, status
                            // COMPLETED, program, stage, empty enrollment, org unit, eventDate as
                            // the specimen date, dueDate as now, then empty latitude and
                            // longitude.
                            List<string> pre_dataElementValues = new List<string>(10) { eventUid, EventStatusCompleted, IsolateListingProgramUid, IsolateListingProgramStageUid, string.Empty, countryLabUids[countryLabCode], isolateDate.ToString(LongDateString), date, string.Empty, string.Empty };

                            // Five trailing fields: empty storedBy, providedElsewhere "false",
                            // completedDate now, then empty completedBy and geometry.
                            List<string> post_dataElementValues = new List<string>(5) { string.Empty, ProvidedElsewhereValue, date, string.Empty, string.Empty };
                            // Each mapped column produces its own line, so an isolate with eight
                            // mapped columns writes eight lines with the same event UID. Unmapped
                            // columns are passed over.
                            for (int i = 0, ub = reader.FieldCount - 1; i <= ub; i++)
                            {
                                var fieldName = reader.GetName(i);
                                if (fieldName == DatabaseHelper.RowIndexColumnName)
                                {
                                    // Skip the index field
                                    continue;
                                }

                                if (dataElements.ContainsKey(fieldName))
                                {
                                    string outputValue;
                                    // Formatting follows the CLR type the reader reports for the
                                    // column. Dates use LongDateString, and a MinValue date
                                    // becomes an empty cell. Booleans become TrueValueFormatted or
                                    // FalseValueFormatted. Everything else is read as a string and
                                    // passed to the Quote extension with the comma delimiter and a
                                    // doubled quote.
                                    if (reader.GetFieldType(i) == typeof(System.DateTime))
                                    {
                                        System.DateTime dateValue = DatabaseHelper.NullSafeDate(reader[i]);
                                        outputValue = dateValue == System.DateTime.MinValue ? string.Empty : dateValue.ToString(LongDateString);
                                    }
                                    else if (reader.GetFieldType(i) == typeof(bool))
                                    {
                                        outputValue = DatabaseHelper.NullSafeBool(reader[i]) ? TrueValueFormatted : FalseValueFormatted;
                                    }
                                    else
                                    {
                                        outputValue = DatabaseHelper.NullSafeString(reader[i]).Quote(DelimiterString, false, "\"\"");
                                    }

                                    // Layout: 10 leading values, the data element UID, the
                                    // formatted value, then 5 trailing values, joined with commas
                                    // into 17 cells.
                                    outputDataFile.WriteLine(string.Join(DelimiterString, pre_dataElementValues.Concat(new string[] { dataElements[fieldName].id, outputValue }).Concat(post_dataElementValues)));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <param name="columnVariableInterval">"d", "w", "m", "q", or "yyyy"</param>
        public static void IsolateSummaryExport(System.Data.SQLite.SQLiteConnection connection, string tableName, Options dhis2Options, System.Data.DataTable allOrganismsTable, Specimen[] specimens, string outputDataFileName, string countryCode, string labCode, string rowVariable1, string rowVariable2, string rowVariable3, string columnVariableInterval, int numberOfSummaryColumns, System.DateTime lowestDate, bool numberOfPatients)
        {
            // The specimen caches are cleared because specimen numbers and names depend on the
            // specimens array passed to this call.
            s_specimenDescriptionLookup.Clear();
            s_specimenLocalCodeToNumericMap.Clear();

            // Both count elements always go into the metadata and the dataset, but data lines use
            // only the one chosen by numberOfPatients. Their UIDs are fixed constants, not hashes.
            Dictionary<string, DataElement> dataElements = new Dictionary<string, DataElement>()
            {
                { "Number of isolates", new DataElement(NumberIsolatesDataElementUid, "Number of isolates", "Number of isolates", DataElementAggregationTypes.Sum, DataElementDomainTypes.Aggregate, DataElementValueTypes.Number, "") },
                { "Number of patients", new DataElement(NumberPatientsDataElementUid, "Number of patients", "Number of patients", DataElementAggregationTypes.Sum, DataElementDomainTypes.Aggregate, DataElementValueTypes.Number, "") }
            };

            string finalDataElementUid;
            if (numberOfPatients)
            {
                finalDataElementUid = NumberPatientsDataElementUid;
            }
            else
            {
                finalDataElementUid = NumberIsolatesDataElementUid;
            }

            bool lab_export = false;
            Tuple<string, string> labCodeVariable = null;
            // Item1 is the SQL column alias (CODE1 to CODE3) and Item2 is the field that column
            // holds. A third variable is read only when a second is given.
            List<Tuple<string, string>> rowVariables = new List<Tuple<string, string>>(1) { new Tuple<string, string>("CODE1", rowVariable1) };
            if (!string.IsNullOrWhiteSpace(rowVariable2))
            {
                rowVariables.Add(new Tuple<string, string>("CODE2", rowVariable2));
                if (!string.IsNullOrWhiteSpace(rowVariable3))
                {
                    rowVariables.Add(new Tuple<string, string>("CODE3", rowVariable3));
                }
            }

            // Evaluated before the lab variable is removed. Only an organism variable switches
            // combination names from codes to readable descriptions.
            bool descriptionExists = rowVariables.Any(r => r.Item2 == CommonFields.Microbiology.Organism);

            string countryLabCode = FormatCountryLabCode(countryCode, labCode);
            string countryLabUid = GenerateUIDFromCode(countryLabCode, CodeTypes.CountryLab);
            Dictionary<string, string> organisationUnits = new Dictionary<string, string>();
            // A laboratory row variable does not become a category. It is removed from
            // rowVariables, and each distinct lab value becomes its own organisation unit, with
            // countryCode as the country part. Without it, every line goes to the one unit built
            // from countryCode and labCode.
            if (rowVariables.Any(f => f.Item2 == CommonFields.Hidden.Laboratory))
            {
                lab_export = true;
                labCodeVariable = rowVariables.First(f => f.Item2 == CommonFields.Hidden.Laboratory);
                rowVariables.Remove(labCodeVariable);
                // Lab values are trimmed and lower-cased in SQL, then FormatCountryLabCode
                // upper-cases them again. For example, " Lab1 " becomes "lab1" and then "US -
                // LAB1" for country "us". NULL and empty labs share one DISTINCT row because of
                // coalesce.
                using (System.Data.SQLite.SQLiteCommand labCodeCommand = new System.Data.SQLite.SQLiteCommand($"SELECT DISTINCT trim(lower(coalesce([{labCodeVariable.Item1}], ''))) AS [{labCodeVariable.Item1}] FROM [{tableName}]", connection))
                {
                    using (System.Data.SQLite.SQLiteDataReader reader = labCodeCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string lab = DatabaseHelper.NullSafeString(reader[labCodeVariable.Item1]);
                            string orgUnitCode = FormatCountryLabCode(countryCode, lab);
                            string orgUnitUid = GenerateUIDFromCode(orgUnitCode, CodeTypes.CountryLab);
                            organisationUnits.Add(orgUnitCode, orgUnitUid);
                        }
                    }
                }
            }
            else
            {
                organisationUnits.Add(countryLabCode, countryLabUid);
            }

            // Org units and data elements are replaced at once. Categories and their combos are
            // replaced only when a non-lab row variable remains; otherwise those sections stay as
            // loaded.
            MetaData metaDataObject = MetaData.LoadFromFile(dhis2Options.MetadataFileName);
            metaDataObject.organisationUnits = organisationUnits.Select(kvp => new OrganisationUnit(kvp.Key, kvp.Value, dhis2Options.ParentOrgUnitID, dhis2Options.ParentOrgUnitLevel + 1, new System.DateTime(1980, 1, 1))).ToList();
            metaDataObject.dataElements = dataElements.Values.ToList();

            // =======================================
            // Calulate categories and category options
            //
            Dictionary<string, Tuple<string, List<string>, string>> categoryOptionCombos = new Dictionary<string, Tuple<string, List<string>, string>>();
            string isolateSummaryCatComboName;
            string isolateSummaryCatComboUid;
            if (rowVariables.Count > 0)
            {
                Dictionary<string, Dictionary<string, Tuple<string, string>>> categoryOptions = new Dictionary<string, Dictionary<string, Tuple<string, string>>>();
                foreach (Tuple<string, string> rowVariable in rowVariables)
                {
                    // The alias column Item1 is selected under the name Item2, so the reader is
                    // indexed by field name. Values pass through coalesce, trim and lower, the
                    // same normalisation as the combination and data queries below. So every value
                    // those queries return is already an option key here.
                    using (System.Data.SQLite.SQLiteCommand categoryOptionCommand = new System.Data.SQLite.SQLiteCommand($"SELECT DISTINCT trim(lower(coalesce([{rowVariable.Item1}], ''))) AS [{rowVariable.Item2}] FROM [{tableName}]", connection))
                    {
                        using (System.Data.SQLite.SQLiteDataReader categoryOptionReader = categoryOptionCommand.ExecuteReader())
                        {
                            while (categoryOptionReader.Read())
                            {
                                string code = DatabaseHelper.NullSafeString(categoryOptionReader[rowVariable.Item2]);
                                // The option UID hashes the formatted code. For example, field A
                                // with value x hashes "A-x" as a CategoryOption; for specimen
                                // type, the hidden numeric form is hashed instead.
                                string codeUid = GenerateUIDFromCode(GenerateFormattedCode(rowVariable.Item2, code, specimens), CodeTypes.CategoryOption);
                                string codeName;
                                if (rowVariable.Item2 == CommonFields.Microbiology.Organism)
                                {
                                    codeName = GetOrganismDescription(code, allOrganismsTable);
                                }
                                else if (rowVariable.Item2 == CommonFields.Specimen.SpecimenType)
                                {
                                    codeName = GetSpecimenDescription(code, specimens);
                                }
                                else
                                {
                                    // A row variable naming the hidden numeric specimen field
                                    // itself is rejected with NotImplementedException.
                                    if (rowVariable.Item2 == CommonFields.Hidden.SpecimenTypeNumeric)
                                    {
                                        throw new System.NotImplementedException("Spec type numeric");
                                    }

                                    codeName = code;
                                }

                                // Options are grouped by field name. Within one field, DISTINCT
                                // ensures each normalised value is added only once.
                                if (categoryOptions.ContainsKey(rowVariable.Item2))
                                {
                                    categoryOptions[rowVariable.Item2].Add(code, new Tuple<string, string>(codeName, codeUid));
                                }
                                else
                                {
                                    Dictionary<string, Tuple<string, string>> catOpts = new Dictionary<string, Tuple<string, string>> { { code, new Tuple<string, string>(codeName, codeUid) } };
                                    categoryOptions.Add(rowVariable.Item2, catOpts);
                                }
                            }
                        }
                    }
                }

                // Category UIDs hash the bare field names, so every export that uses the same
                // field shares one category UID.
                Dictionary<string, string> categories = new Dictionary<string, string>();
                for (int i = 0, ub = rowVariables.Count - 1; i <= ub; i++)
                {
                    string categoryUid = GenerateUIDFromCode(rowVariables[i].Item2, CodeTypes.Category);
                    categories.Add(rowVariables[i].Item2, categoryUid);
                }

                // Selects the distinct combinations of all remaining row variables, ordered by
                // their normalised values. The ", " delimiter also works as the SQL column
                // separator. For variables CODE1 and CODE2, this selects two normalised columns
                // aliased to their field names.
                using (System.Data.SQLite.SQLiteCommand catOptCommand = new System.Data.SQLite.SQLiteCommand($"SELECT DISTINCT {string.Join(CombinationDisplayDelimiter, rowVariables.Select(v => $"trim(lower(coalesce([{v.Item1}], ''))) AS [{v.Item2}]"))} FROM [{tableName}] ORDER BY {string.Join(CombinationDisplayDelimiter, rowVariables.Select(v => $"trim(lower(coalesce([{v.Item1}], '')))"))}", connection))
                {
                    using (System.Data.SQLite.SQLiteDataReader catOptReader = catOptCommand.ExecuteReader())
                    {
                        Dictionary<string, Tuple<string, string>> catOpts = new Dictionary<string, Tuple<string, string>>();
                        // catOpts is reused for every row. The Clear at the end of the loop body
                        // is required, because Add would throw on the next row's repeated field
                        // keys.
                        while (catOptReader.Read())
                        {
                            foreach (Tuple<string, string> item in rowVariables)
                            {
                                string optionValue = DatabaseHelper.NullSafeString(catOptReader[item.Item2]);
                                catOpts.Add(item.Item2, new Tuple<string, string>(optionValue, categoryOptions[item.Item2][optionValue].Item2));
                            }

                            // The combination code keys categoryOptionCombos and seeds its UID;
                            // for example, "A-x, B-y" is hashed as a CategoryOptionCombination.
                            // The data pass rebuilds the same string from each data row to find
                            // this UID.
                            string catOptCombo = GenerateCombinationCode(rowVariables, catOpts, specimens);
                            string catOptComboUid = GenerateUIDFromCode(catOptCombo, CodeTypes.CategoryOptionCombination);
                            string catOptComboName;
                            if (descriptionExists)
                            {
                                catOptComboName = GenerateCombinationDescription(rowVariables, catOpts, allOrganismsTable, specimens);
                            }
                            else
                            {
                                catOptComboName = catOptCombo;
                            }

                            Tuple<string, List<string>, string> catOptComboVal = new Tuple<string, List<string>, string>(catOptComboUid, catOpts.Values.Select(k => k.Item2).ToList(), catOptComboName);
                            categoryOptionCombos.Add(catOptCombo, catOptComboVal);
                            catOpts.Clear();
                        }
                    }
                }

                // Built in dependency order: options, the categories over them, the single combo
                // over those categories, then option combos bound to that combo's id.
                metaDataObject.categoryOptions = GenerateCategoryOptions(categoryOptions, specimens);
                metaDataObject.categories = GenerateCategories(categories, DataDimensionTypes.Attribute, TrueValueFormatted, categoryOptions);
                CategoryCombination rowCatCombo = GenerateCategoryCombination(categories, DataDimensionTypes.Attribute);
                metaDataObject.categoryCombos = new List<CategoryCombination>(1) { rowCatCombo };
                metaDataObject.categoryOptionCombos = GenerateCategoryOptionCombos(categoryOptionCombos, rowCatCombo.id);
                isolateSummaryCatComboName = rowCatCombo.name;
                isolateSummaryCatComboUid = rowCatCombo.id;
            }
            else
            {
                // With only a lab row variable there is no category combo, so an empty combo UID
                // goes to the dataset. The name still carries the lab field, which keeps this
                // dataset's name apart from other layouts.
                isolateSummaryCatComboName = "Rows - " + CommonFields.Hidden.Laboratory;
                isolateSummaryCatComboUid = string.Empty;
            }

            // =======================================
            // Set up the dataSet
            //
            metaDataObject.dataSets = new List<DataSet>(1) { GenerateDataSet($"CALNEVIO Isolate Summary - {isolateSummaryCatComboName}", $"CALNEVIO_ISO_SUM_{isolateSummaryCatComboName.Replace("Rows - ", string.Empty).Replace(" ", string.Empty)}", organisationUnits, columnVariableInterval, isolateSummaryCatComboUid, new List<string>(2) { NumberIsolatesDataElementUid, NumberPatientsDataElementUid }) };
            // The dataset set above takes its short name from the combo name with "Rows - " and
            // all spaces removed. Combo "A, B" gives "CALNEVIO_ISO_SUM_A,B", and that short name
            // alone decides the dataset UID. The metadata is saved here, before any count is read.
            metaDataObject.SaveToFile(dhis2Options.MetadataFileName);

            // =======================================
            // Set up the columns (date ranges)
            //
            string timePad = string.Empty;
            // timePad formats the base of each period label. Weekly and quarterly labels get a W
            // or Q suffix below; daily, monthly and yearly labels are complete as formatted.
            switch (columnVariableInterval ?? "")
            {
                case "d":
                    timePad = ShortDateStringCompact;
                    break;

                case "w":
                case "q":
                case "yyyy":
                    timePad = YearString;
                    break;

                case "m":
                    timePad = YearAndMonth;
                    break;

                default:
                    throw new System.NotImplementedException("Column variable interval: " + columnVariableInterval);
            }

            // This local "|" hides the class-level comma Delimiter inside this method. It only
            // joins column keys merged for week 53, so it must never appear in a COLUMNn name.
            const string Delimiter = "|";
            System.DateTime columnDate = lowestDate;
            Dictionary<string, string> columnNames = new Dictionary<string, string>();
            // COLUMN1 to COLUMNn are the table's count columns. Each is paired with the period of
            // columnDate, which starts at lowestDate and moves one interval per column. For
            // example, monthly columns starting in June get June, July and August labels in yyyyMM
            // form.
            for (int j = 1, jub = numberOfSummaryColumns; j <= jub; j++)
            {
                string columnVariableName = "COLUMN" + j.ToInvariant();
                columnNames.Add(columnVariableName, columnDate.ToInvarientString(timePad));
                switch (columnVariableInterval ?? "")
                {
                    case "d":
                        {
                            columnDate = columnDate.AddDays(1);
                            break;
                        }

                    case "w":
                        {
                            // Week numbers use the invariant culture's calendar, week rule and
                            // first day of week, so they do not depend on the machine's culture.
                            int weekOfYear = System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(columnDate, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.CalendarWeekRule, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.FirstDayOfWeek);
                            if (weekOfYear == 53)
                            {
                                // SQLite doesn't support %U with a range of 0-53 - it bounds to 0-52.
                                // So the resulting dataset has columns of year + 0-52, and week 0 is a special case (contains days less that the first week of the year (Jan 1))
                                // We need to prepend it to to year_52 (ie, part of the last week of the previous year)
                                columnNames.Remove(columnVariableName);
                                // The week-53 column is folded into the previous one. Both COLUMN
                                // keys are joined with "|" under the previous column's label, so
                                // COLUMN52 and COLUMN53 become key "COLUMN52|COLUMN53" with
                                // COLUMN52's label. The data query later sums the two columns
                                // under the first name, so their counts go to one period.
                                string previousColumnVariableName = "COLUMN" + (j - 1);
                                string temp = columnNames[previousColumnVariableName];
                                columnNames.Remove(previousColumnVariableName);
                                string newKeyName = string.Join(Delimiter, new string[] { previousColumnVariableName, columnVariableName });
                                columnNames.Add(newKeyName, temp);
                            }
                            else
                            {
                                columnNames[columnVariableName] += "W" + weekOfYear;
                            }

                            // Weekly columns always advance seven days, whatever day lowestDate
                            // falls on.
                            columnDate = columnDate.AddDays(7);
                            break;
                        }

                    case "m":
                        {
                            columnDate = columnDate.AddMonths(1);
                            break;
                        }

                    case "q":
                        {
                            // The quarter comes from columnDate before it moves on. For example,
                            // an August columnDate gives the year plus "Q3", and the next column
                            // starts three months later.
                            columnNames[columnVariableName] += "Q" + GetQuarterNumber(columnDate).ToInvariant();
                            columnDate = columnDate.AddMonths(3);
                            break;
                        }

                    case "yyyy":
                        {
                            columnDate = columnDate.AddYears(1);
                            break;
                        }

                    default:
                        {
                            throw new System.NotImplementedException("Column variable interval: " + columnVariableInterval);
                        }
                }
            }

            // =======================================
            // Calculate aggregate data values for export
            //
            List<Tuple<string, string>> extraRowToSelect = new List<Tuple<string, string>>();
            // For lab exports the lab column is selected as well, so each data row can be sent to
            // its own organisation unit.
            if (lab_export)
            {
                extraRowToSelect.Add(labCodeVariable);
            }

            string nowString = System.DateTime.Now.ToString(LongDateString);
            // Row variables and the lab column are normalised as in the metadata queries and
            // aliased to their CODE names. Count columns are selected as they are, except merged
            // week keys, which become a NULL-safe sum aliased to the first key. For example, key
            // "COLUMN52|COLUMN53" becomes coalesce([COLUMN52], 0) + coalesce([COLUMN53], 0) AS
            // [COLUMN52].
            using (System.Data.SQLite.SQLiteCommand fetchDataCommand = new System.Data.SQLite.SQLiteCommand($"SELECT {string.Join(CombinationDisplayDelimiter, rowVariables.Concat(extraRowToSelect).Select(r => $"trim(lower(coalesce([{r.Item1}], ''))) AS [{r.Item1}]"))}, {string.Join(CombinationDisplayDelimiter, columnNames.Keys.Select(c => c.Contains(Delimiter) ? $"{string.Join(" + ", c.Split('|').Select(subComp => $"coalesce([{subComp}], 0)"))} AS [{c.Split('|')[0]}]" : $"[{c}]"))} FROM [{tableName}]", connection))
            {
                Dictionary<string, Tuple<string, string>> catOptsTemp = new Dictionary<string, Tuple<string, string>>();
                using (System.IO.StreamWriter outputDataFile = new System.IO.StreamWriter(outputDataFileName))
                {
                    outputDataFile.WriteLine(string.Join(DelimiterString, AggregateDataHeaders));
                    using (System.Data.SQLite.SQLiteDataReader fd_reader = fetchDataCommand.ExecuteReader())
                    {
                        string catOptName = string.Empty;
                        while (fd_reader.Read())
                        {
                            if (rowVariables.Count > 0)
                            {
                                foreach (Tuple<string, string> item in rowVariables)
                                {
                                    // Item2 is left empty because GenerateCombinationCode reads
                                    // only the value. The resulting code equals a key built from
                                    // the DISTINCT combination query, since both use the same
                                    // normalisation.
                                    catOptsTemp.Add(item.Item2, new Tuple<string, string>(DatabaseHelper.NullSafeString(fd_reader[item.Item1]), string.Empty));
                                }

                                string catOptCombo = GenerateCombinationCode(rowVariables, catOptsTemp, specimens);
                                // catOptName holds the combination UID, written as the attribute
                                // option combo. It stays empty when no row variables remain.
                                catOptName = categoryOptionCombos[catOptCombo].Item1;
                            }

                            if (lab_export)
                            {
                                string temp2 = FormatCountryLabCode(countryCode, DatabaseHelper.NullSafeString(fd_reader[labCodeVariable.Item1]));
                                // Pairs the export's countryCode with this row's lab, the same
                                // pair that built organisationUnits, so the lookup finds the unit.
                                countryLabUid = organisationUnits[temp2];
                            }

                            // Each period column can produce one line. Merged week keys are read
                            // through their first column name, which is the alias the query gave
                            // the summed value.
                            foreach (KeyValuePair<string, string> outer in columnNames)
                            {
                                string name = outer.Key;
                                if (name.Contains(Delimiter))
                                {
                                    name = name.Split('|').First();
                                }

                                long value = DatabaseHelper.NullSafeLong(fd_reader[name], 0);
                                // Zero counts, and NULLs read as 0, write nothing. Each line has
                                // 11 cells in AggregateDataHeaders order: chosen element, period
                                // label, org unit, the fixed default category option combo, the
                                // row combination, the count, empty storedby, export time, empty
                                // comment, followup false, empty deleted.
                                if (value > 0)
                                {
                                    outputDataFile.WriteLine(string.Join(DelimiterString, new string[] { finalDataElementUid, outer.Value, countryLabUid, DefaultOptionComboUid, catOptName, value.ToInvariant(), string.Empty, nowString, string.Empty, FalseValueFormatted, string.Empty }));
                                }
                            }

                            catOptsTemp.Clear();
                        }
                    }
                }
            }
        }

        /// <param name="rowVariable1TimeInterval">null if rowVariable1 is not a date.</param>
        /// <param name="rowVariable2TimeInterval">null if rowVariable2 is not a date.</param>
        public static void PercentSusceptibilitySummaryExport(System.Data.SQLite.SQLiteConnection connection, string tableName, Options dhis2Options, System.Data.DataTable allOrganismsTable, Specimen[] specimens, string countryCode, string labCode, SusceptibilitySummaryTypes summaryType, TorroTec.DataManipulation.Drug[] g_LabDrugs, string rowVariable1, string rowVariable1TimeInterval, string rowVariable2, string rowVariable2TimeInterval)
        {
            s_specimenDescriptionLookup.Clear();
            s_specimenLocalCodeToNumericMap.Clear();

            // Clears the specimen caches first, as the other exports do. This method then works
            // out which row variable gives the org units, which becomes an extra category, and
            // which supplies the period.
            bool lab_export;
            List<Tuple<string, string>> rowVariables = new List<Tuple<string, string>>();
            Tuple<string, string> labCodeVariable = null;
            Dictionary<string, string> organisationUnits = new Dictionary<string, string>();
            string countryLabCode;
            string countryLabUid = string.Empty;
            // A laboratory in either row variable makes each distinct lab its own organisation
            // unit under countryCode and leaves rowVariables empty. Organism is then the only
            // attribute category. Otherwise one unit is used, and the first row variable that is
            // not the specimen date becomes a second category.
            if (rowVariable1 == CommonFields.Hidden.Laboratory || rowVariable2 == CommonFields.Hidden.Laboratory)
            {
                lab_export = true;
                if (rowVariable1 == CommonFields.Hidden.Laboratory)
                {
                    labCodeVariable = new Tuple<string, string>("CODE1", rowVariable1);
                }
                else
                {
                    labCodeVariable = new Tuple<string, string>("CODE2", rowVariable2);
                }

                // The lab column's alias (CODE1 or CODE2) is both selected and read. Values are
                // normalised with coalesce, trim and lower before FormatCountryLabCode upper-cases
                // them.
                using (System.Data.SQLite.SQLiteCommand labCodeCommand = new System.Data.SQLite.SQLiteCommand($"SELECT DISTINCT trim(lower(coalesce([{labCodeVariable.Item1}], ''))) AS [{labCodeVariable.Item1}] FROM [{tableName}]", connection))
                {
                    using (System.Data.SQLite.SQLiteDataReader reader = labCodeCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string lab = DatabaseHelper.NullSafeString(reader[labCodeVariable.Item1]);
                            string orgUnitCode = FormatCountryLabCode(countryCode, lab);
                            string orgUnitUid = GenerateUIDFromCode(orgUnitCode, CodeTypes.CountryLab);
                            organisationUnits.Add(orgUnitCode, orgUnitUid);
                        }
                    }
                }
            }
            else
            {
                lab_export = false;
                countryLabCode = FormatCountryLabCode(countryCode, labCode);
                countryLabUid = GenerateUIDFromCode(countryLabCode, CodeTypes.CountryLab);
                organisationUnits.Add(countryLabCode, countryLabUid);

                // At most one row variable is kept. rowVariable1 is used unless it is the specimen
                // date; in that case rowVariable2 is used if it is not a date either.
                if (rowVariable1 != CommonFields.Specimen.SpecimenDate)
                {
                    rowVariables.Add(new Tuple<string, string>("CODE1", rowVariable1));
                }
                else if (rowVariable2 != CommonFields.Specimen.SpecimenDate)
                {
                    rowVariables.Add(new Tuple<string, string>("CODE2", rowVariable2));
                }
            }

            string descriptionName = string.Empty;
            string descriptionVariableInterval = string.Empty;
            // The specimen-date variable supplies the period. Its DESCRIPT1 or DESCRIPT2 column
            // holds pre-formatted date text. Its interval decides how that text is parsed below
            // and which period type the dataset gets.
            if (rowVariable1 == CommonFields.Specimen.SpecimenDate)
            {
                descriptionName = "DESCRIPT1";
                descriptionVariableInterval = rowVariable1TimeInterval;
            }
            else if (rowVariable2 == CommonFields.Specimen.SpecimenDate)
            {
                descriptionName = "DESCRIPT2";
                descriptionVariableInterval = rowVariable2TimeInterval;
            }

            Dictionary<string, Dictionary<string, Tuple<string, string>>> organismOptions = new Dictionary<string, Dictionary<string, Tuple<string, string>>>();
            // Distinct normalised organisms become options of the organism category. The organism
            // column is read under its own field name, not a CODE alias.
            using (System.Data.SQLite.SQLiteCommand organismCommand = new System.Data.SQLite.SQLiteCommand($"SELECT DISTINCT trim(lower(coalesce([{CommonFields.Microbiology.Organism}], ''))) AS [{CommonFields.Microbiology.Organism}] FROM [{tableName}]", connection))
            {
                using (System.Data.SQLite.SQLiteDataReader organismReader = organismCommand.ExecuteReader())
                {
                    while (organismReader.Read())
                    {
                        string code = DatabaseHelper.NullSafeString(organismReader[CommonFields.Microbiology.Organism]);
                        string codeUid = GenerateUIDFromCode(GenerateFormattedCode(CommonFields.Microbiology.Organism, code, specimens), CodeTypes.CategoryOption);
                        string codeName = GetOrganismDescription(code, allOrganismsTable);
                        if (organismOptions.ContainsKey(CommonFields.Microbiology.Organism))
                        {
                            organismOptions[CommonFields.Microbiology.Organism].Add(code, new Tuple<string, string>(codeName, codeUid));
                        }
                        else
                        {
                            Dictionary<string, Tuple<string, string>> categoryOption = new Dictionary<string, Tuple<string, string>> { { code, new Tuple<string, string>(codeName, codeUid) } };
                            organismOptions.Add(CommonFields.Microbiology.Organism, categoryOption);
                        }
                    }
                }
            }

            // When a row variable is kept, its distinct values become the options of a second
            // category. Specimen types get their English specimen names; any other value is its
            // own name.
            if (rowVariables.Count == 1)
            {
                string label = rowVariables[0].Item1;
                string field = rowVariables[0].Item2;
                using (System.Data.SQLite.SQLiteCommand labCommand = new System.Data.SQLite.SQLiteCommand($"SELECT DISTINCT trim(lower(coalesce([{label}], ''))) AS [{label}] FROM [{tableName}]", connection))
                {
                    using (System.Data.SQLite.SQLiteDataReader labReader = labCommand.ExecuteReader())
                    {
                        while (labReader.Read())
                        {
                            string code = DatabaseHelper.NullSafeString(labReader[label]);
                            string codeUid = GenerateUIDFromCode(GenerateFormattedCode(field, code, specimens), CodeTypes.CategoryOption);
                            string codeName;
                            if (rowVariables[0].Item2 == CommonFields.Specimen.SpecimenType)
                            {
                                codeName = GetSpecimenDescription(code, specimens);
                            }
                            else
                            {
                                codeName = code;
                            }

                            if (organismOptions.ContainsKey(field))
                            {
                                organismOptions[field].Add(code, new Tuple<string, string>(codeName, codeUid));
                            }
                            else
                            {
                                Dictionary<string, Tuple<string, string>> categoryOption = new Dictionary<string, Tuple<string, string>> { { code, new Tuple<string, string>(codeName, codeUid) } };
                                organismOptions.Add(field, categoryOption);
                            }
                        }
                    }
                }
            }

            Dictionary<string, string> organismCategories = new Dictionary<string, string>();
            // temp lists the attribute variables as (column, field) pairs. Organism reads its own
            // column, and the optional row variable reads its CODE alias. The same list drives the
            // combination query, the combination names and the per-row lookups in the data pass,
            // so they all agree.
            List<Tuple<string, string>> temp = new List<Tuple<string, string>>(1) { new Tuple<string, string>(CommonFields.Microbiology.Organism, CommonFields.Microbiology.Organism) };
            string organismCategoryUid = GenerateUIDFromCode(CommonFields.Microbiology.Organism, CodeTypes.Category);
            organismCategories.Add(CommonFields.Microbiology.Organism, organismCategoryUid);
            if (rowVariables.Count == 1)
            {
                string labCategoryUid = GenerateUIDFromCode(rowVariables[0].Item2, CodeTypes.Category);
                organismCategories.Add(rowVariables[0].Item2, labCategoryUid);
                temp.Add(rowVariables[0]);
            }

            Dictionary<string, Tuple<string, List<string>, string>> organismCategoryOptionCombos = new Dictionary<string, Tuple<string, List<string>, string>>();
            // Each distinct organism, or organism and row value, becomes one attribute option
            // combo, keyed by its combination code and always named with descriptions.
            using (System.Data.SQLite.SQLiteCommand catOptCommand = new System.Data.SQLite.SQLiteCommand($"SELECT DISTINCT {string.Join(CombinationDisplayDelimiter, temp.Select(v => $"trim(lower(coalesce([{v.Item1}], ''))) AS [{v.Item2}]"))} FROM [{tableName}] ORDER BY {string.Join(CombinationDisplayDelimiter, temp.Select(v => $"trim(lower(coalesce([{v.Item1}], '')))"))}", connection))
            {
                using (System.Data.SQLite.SQLiteDataReader catOptReader = catOptCommand.ExecuteReader())
                {
                    Dictionary<string, Tuple<string, string>> catOpts = new Dictionary<string, Tuple<string, string>>();
                    while (catOptReader.Read())
                    {
                        foreach (Tuple<string, string> item in temp)
                        {
                            string optionValue = DatabaseHelper.NullSafeString(catOptReader[item.Item2]);
                            catOpts.Add(item.Item2, new Tuple<string, string>(optionValue, organismOptions[item.Item2][optionValue].Item2));
                        }

                        string catOptCombo = GenerateCombinationCode(temp, catOpts, specimens);
                        string catOptComboUid = GenerateUIDFromCode(catOptCombo, CodeTypes.CategoryOptionCombination);
                        string catOptComboName = GenerateCombinationDescription(temp, catOpts, allOrganismsTable, specimens);
                        Tuple<string, List<string>, string> catOptComboVal = new Tuple<string, List<string>, string>(catOptComboUid, catOpts.Values.Select(k => k.Item2).ToList(), catOptComboName);
                        organismCategoryOptionCombos.Add(catOptCombo, catOptComboVal);
                        catOpts.Clear();
                    }
                }
            }

            // Drug options use FieldTypes.Antibiotic as their field name, so each drug's code and
            // UID seed are the antibiotic field, a dash, and the lower-cased drug code. The first
            // entry of g_LabDrugs is skipped. A drug code repeated in the list makes Add throw.
            Dictionary<string, Dictionary<string, Tuple<string, string>>> drugOptions = new Dictionary<string, Dictionary<string, Tuple<string, string>>>();
            // we're skipping the header row
            foreach (TorroTec.DataManipulation.Drug d in g_LabDrugs.Skip(1))
            {
                string code = d.DrugCodeComplete;
                string codeUid = GenerateUIDFromCode(GenerateFormattedCode(FieldTypes.Antibiotic, code, specimens), CodeTypes.CategoryOption);
                if (drugOptions.ContainsKey(FieldTypes.Antibiotic))
                {
                    drugOptions[FieldTypes.Antibiotic].Add(code, new Tuple<string, string>(code, codeUid));
                }
                else
                {
                    Dictionary<string, Tuple<string, string>> catOpts = new Dictionary<string, Tuple<string, string>> { { code, new Tuple<string, string>(code, codeUid) } };
                    drugOptions.Add(FieldTypes.Antibiotic, catOpts);
                }
            }

            Dictionary<string, string> drugCategories = new Dictionary<string, string>();
            string drugCategoryUid = GenerateUIDFromCode(FieldTypes.Antibiotic, CodeTypes.Category);
            drugCategories.Add(FieldTypes.Antibiotic, drugCategoryUid);
            // One disaggregation combo per drug, keyed and named by the formatted drug code. The
            // data pass looks each drug up by the same formatted code.
            Dictionary<string, Tuple<string, List<string>, string>> drugCategoryOptionCombos = new Dictionary<string, Tuple<string, List<string>, string>>();
            // we're skipping the header row
            foreach (TorroTec.DataManipulation.Drug d in g_LabDrugs.Skip(1))
            {
                Dictionary<string, Tuple<string, string>> catOptsTemp = new Dictionary<string, Tuple<string, string>>();
                string code = d.DrugCodeComplete;
                catOptsTemp.Add(FieldTypes.Antibiotic, new Tuple<string, string>(code, drugOptions[FieldTypes.Antibiotic][code].Item2));
                string catOptCombo = GenerateFormattedCode(FieldTypes.Antibiotic, catOptsTemp[FieldTypes.Antibiotic].Item1, specimens);
                Tuple<string, List<string>, string> catOptComboVal = new Tuple<string, List<string>, string>(GenerateUIDFromCode(catOptCombo, CodeTypes.CategoryOptionCombination), catOptsTemp.Values.Select(k => k.Item2).ToList(), catOptCombo);
                drugCategoryOptionCombos.Add(catOptCombo, catOptComboVal);
            }

            // =======================================
            // Calulate categories and category options
            //
            MetaData metaDataObject = MetaData.LoadFromFile(dhis2Options.MetadataFileName);
            metaDataObject.organisationUnits = organisationUnits.Select(kvp => new OrganisationUnit(kvp.Key, kvp.Value, dhis2Options.ParentOrgUnitID, dhis2Options.ParentOrgUnitLevel + 1, new System.DateTime(1980, 1, 1))).ToList();
            metaDataObject.categoryOptions = GenerateCategoryOptions(organismOptions, specimens);
            metaDataObject.categoryOptions = GenerateCategoryOptions(drugOptions, specimens);
            metaDataObject.categories = GenerateCategories(organismCategories, DataDimensionTypes.Attribute, TrueValueFormatted, organismOptions);
            metaDataObject.categories = GenerateCategories(drugCategories, DataDimensionTypes.Disaggregation, TrueValueFormatted, drugOptions);
            // Organism, with any kept row variable, forms the attribute combo given to the
            // dataset. The drug combo is a disaggregation attached to the two data elements below,
            // so each value is split by drug within an organism pairing.
            CategoryCombination organismCatCombo = GenerateCategoryCombination(organismCategories, DataDimensionTypes.Attribute);
            CategoryCombination drugCatCombo = GenerateCategoryCombination(drugCategories, DataDimensionTypes.Disaggregation);
            metaDataObject.categoryCombos = new List<CategoryCombination>(2) { organismCatCombo, drugCatCombo };
            metaDataObject.categoryOptionCombos = GenerateCategoryOptionCombos(organismCategoryOptionCombos, organismCatCombo.id);
            metaDataObject.categoryOptionCombos = GenerateCategoryOptionCombos(drugCategoryOptionCombos, drugCatCombo.id);

            // =======================================
            // Set up the data elements
            //
            Dictionary<string, DataElement> dataElements = new Dictionary<string, DataElement>();
            string dataSetName = string.Empty;
            string dataSetShortName = string.Empty;
            string dataElementUid = string.Empty;
            string elementDescName = string.Empty;
            // Each summary type fixes the dataset name, short name, and the UID and name of its
            // count element; those UIDs are constants, not hashes. A type not listed here leaves
            // all four strings empty.
            switch (summaryType)
            {
                case SusceptibilitySummaryTypes.Susceptible:
                    dataSetName = "% Susceptibility Summary";
                    dataSetShortName = "CALNEVIO_PERCENT_SUSC_SUMMARY";
                    dataElementUid = "s3QxWeVIISD";
                    elementDescName = "Number susceptible";
                    break;

                case SusceptibilitySummaryTypes.Resistant:
                    dataSetName = "% Resistant Summary";
                    dataSetShortName = "CALNEVIO_PERCENT_RES_SUMMARY";
                    dataElementUid = "KjuOen94FRx";
                    elementDescName = "Number resistant";
                    break;

                case SusceptibilitySummaryTypes.NonSusceptible:
                    dataSetName = "% Non-susceptiblity Summary";
                    dataSetShortName = "CALNEVIO_PERCENT_NONSUSC_SUMMARY";
                    dataElementUid = "L93Jneo9wNd";
                    elementDescName = "Number non-susceptible";
                    break;

                case SusceptibilitySummaryTypes.NonResistant:
                    dataSetName = "% Non-resistant Summary";
                    dataSetShortName = "CALNEVIO_PERCENT_NONRES_SUMMARY";
                    dataElementUid = "WnOs49aUvb9";
                    elementDescName = "Number non-resistant";
                    break;

                case SusceptibilitySummaryTypes.Intermediate:
                    dataSetName = "% Intermediate Summary";
                    dataSetShortName = "CALNEVIO_PERCENT_INTERMEDIATE_SUMMARY";
                    dataElementUid = "znuNNM7eDui";
                    elementDescName = "Number intermediate";
                    break;

                case SusceptibilitySummaryTypes.SusceptibleDoseDependent:
                    dataSetName = "% Susceptible Dose-Dependent Summary";
                    dataSetShortName = "CALNEVIO_PERCENT_SUSCEPTIBLE_DOSE_DEPENDENT_SUMMARY";
                    dataElementUid = "zvNaDb6rJ16";
                    elementDescName = "Number susceptible dose-dependent";
                    break;

                case SusceptibilitySummaryTypes.WildType:
                    dataSetName = "% Wild-type Summary";
                    dataSetShortName = "CALNEVIO_PERCENT_WILD_TYPE_SUMMARY";
                    dataElementUid = "qZrK8PDkN3b";
                    elementDescName = "Number wild-type";
                    break;

                case SusceptibilitySummaryTypes.NonWildType:
                    dataSetName = "% Non-wild-type Summary";
                    dataSetShortName = "CALNEVIO_PERCENT_NON_WILD_TYPE_SUMMARY";
                    dataElementUid = "jwumdeMsIaH";
                    elementDescName = "Number non-wild-type";
                    break;
            }

            dataElements.Add(elementDescName, new DataElement(dataElementUid, elementDescName, elementDescName, DataElementAggregationTypes.Sum, DataElementDomainTypes.Aggregate, DataElementValueTypes.Number, drugCatCombo.id));
            // Number tested has its own constant UID and, like the category count, the drug combo.
            // These two are the only elements in the dataset.
            dataElements.Add("Number tested", new DataElement(TestedDataElementUid, "Number tested", "Number tested", DataElementAggregationTypes.Sum, DataElementDomainTypes.Aggregate, DataElementValueTypes.Number, drugCatCombo.id));
            metaDataObject.dataElements = dataElements.Values.ToList();

            List<string> dataSetComponents = new List<string>(1) { CommonFields.Microbiology.Organism };
            if (rowVariables.Count > 0)
            {
                dataSetComponents.Add(rowVariables[0].Item2);
            }

            // Short-name parts are organism plus the kept row variable, with specimen type shown
            // as the hidden numeric field. Organism alone gives just the organism field name.
            string resistanceSusceptibilityShortName = string.Join(CombinationDisplayDelimiter, dataSetComponents.Select(v => v == CommonFields.Specimen.SpecimenType ? CommonFields.Hidden.SpecimenTypeNumeric : v));

            // =======================================
            // Set up the dataSet
            //
            metaDataObject.dataSets = new List<DataSet>(1) { GenerateDataSet($"{dataSetName} - {resistanceSusceptibilityShortName}", $"{dataSetShortName}_{resistanceSusceptibilityShortName.Replace(" ", string.Empty)}", organisationUnits, descriptionVariableInterval, organismCatCombo.id, new List<string>(2) { dataElementUid, TestedDataElementUid }) };
            // The dataset name and short name add the variable list to the summary type's names,
            // the short name with spaces removed. The period type comes from the date variable's
            // interval, so an interval outside d, w, m, q and yyyy throws before this save.
            metaDataObject.SaveToFile(dhis2Options.MetadataFileName);

            // =======================================
            // Calculate aggregate data values for export
            //
            List<Tuple<string, string>> extraRowToSelect = new List<Tuple<string, string>>();
            if (lab_export)
            {
                extraRowToSelect.Add(labCodeVariable);
            }

            // Each drug adds an S column, written as the category count, and an N column, the
            // number tested. Drugs A and B give "[SA], [SB], [NA], [NB]"; the third format
            // argument is always empty.
            string sqlDatafetchComponent = string.Format("{0}, {1}{2}", string.Join(CombinationDisplayDelimiter, g_LabDrugs.Skip(1).Select(d => $"[S{d.DrugCodeComplete}]")), string.Join(CombinationDisplayDelimiter, g_LabDrugs.Skip(1).Select(d => $"[N{d.DrugCodeComplete}]")), string.Empty);
            string datafetchQuery;
            // The column list depends on the layout. Lab exports also need the country and lab
            // columns for the org unit, and a kept row variable needs its CODE column. Every
            // layout reads organism and the period text.
            if (lab_export)
            {
                datafetchQuery = $"SELECT [{CommonFields.Hidden.Country_A}], [{CommonFields.Microbiology.Organism}], [{labCodeVariable.Item1}], [{descriptionName}], {sqlDatafetchComponent} FROM [{tableName}]";
            }
            else if (rowVariables.Count == 1)
            {
                datafetchQuery = $"SELECT [{CommonFields.Microbiology.Organism}], [{rowVariables.First().Item1}], [{descriptionName}], {sqlDatafetchComponent} FROM [{tableName}]";
            }
            else
            {
                datafetchQuery = $"SELECT [{CommonFields.Microbiology.Organism}], [{descriptionName}], {sqlDatafetchComponent} FROM [{tableName}]";
            }

            string nowString = System.DateTime.Now.ToString(LongDateString);
            using (System.IO.StreamWriter outputDataFile = new System.IO.StreamWriter(dhis2Options.OutputFileName1))
            {
                outputDataFile.WriteLine(string.Join(DelimiterString, AggregateDataHeaders));
                using (System.Data.SQLite.SQLiteCommand fd_command = new System.Data.SQLite.SQLiteCommand(datafetchQuery, connection))
                {
                    using (System.Data.SQLite.SQLiteDataReader fd_reader = fd_command.ExecuteReader())
                    {
                        while (fd_reader.Read())
                        {
                            // Rows with blank period text are skipped entirely, whatever their
                            // counts.
                            string orgDateComponent = DatabaseHelper.NullSafeString(fd_reader[descriptionName]);
                            if (string.IsNullOrWhiteSpace(orgDateComponent))
                            {
                                continue;
                            }

                            string orgDateName;
                            switch (descriptionVariableInterval ?? "")
                            {
                                case "d":
                                    // Daily text must be exactly dd/MM/yyyy, or ParseExact throws;
                                    // it becomes an eight-digit yyyyMMdd period.
                                    orgDateName = System.DateTime.ParseExact(orgDateComponent, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToInvarientString(ShortDateStringCompact);
                                    break;

                                case "w":
                                { // braces needed for the variables
                                    // Weekly text has the week at characters 2–3 and a two-digit
                                    // year from index 5. A numeric week loses its leading zero, so
                                    // "07" becomes "7". The year gets 2000 added, and 100 taken
                                    // away if that passes the current year: "99" gives 2099, which
                                    // is later than the current year, so 1999. The label is year,
                                    // W, then week.
                                    string weekName = orgDateComponent.Substring(2, 2);
                                    if (int.TryParse(weekName, out int weekInt))
                                    {
                                        weekName = weekInt.ToInvariant();
                                    }

                                    string yearName = orgDateComponent.Substring(5);
                                    if (int.TryParse(yearName, out int yearInt))
                                    {
                                        yearInt += 2000;
                                        if (yearInt > System.DateTime.Now.Year)
                                        {
                                            yearInt -= 100;
                                        }

                                        yearName = yearInt.ToInvariant();
                                    }

                                    orgDateName = $"{yearName}W{weekName}";
                                    break;
                                }

                                case "q":
                                { // braces needed for the variables
                                    // Quarterly text has the quarter digit at index 1 and the year
                                    // from index 3. The year is widened in the same way, giving
                                    // year, Q, then quarter.
                                    string quarterName = orgDateComponent.Substring(1, 1);
                                    string yearName = orgDateComponent.Substring(3);
                                    if (int.TryParse(yearName, out int yearInt))
                                    {
                                        yearInt += 2000;
                                        if (yearInt > System.DateTime.Now.Year)
                                        {
                                            yearInt -= 100;
                                        }

                                        yearName = yearInt.ToInvariant();
                                    }

                                    orgDateName = $"{yearName}Q{quarterName}";
                                    break;
                                }

                                case "m":
                                    // Monthly text must be MM/yyyy; it becomes a six-digit yyyyMM
                                    // period.
                                    orgDateName = System.DateTime.ParseExact(orgDateComponent, "MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToInvarientString(YearAndMonth);
                                    break;

                                case "yyyy":
                                    // Yearly text is used unchanged as the period.
                                    orgDateName = orgDateComponent;
                                    break;

                                default:
                                    throw new System.NotImplementedException("Date variable interval: " + descriptionVariableInterval);
                            }

                            if (lab_export)
                            {
                                // In lab exports the unit code pairs this row's country column
                                // with its lab column, trimmed of spaces as the distinct query
                                // trimmed it. It has to equal a code built earlier from
                                // countryCode and the distinct labs.
                                string tempOrgUnitCode = FormatCountryLabCode(DatabaseHelper.NullSafeString(fd_reader[CommonFields.Hidden.Country_A]), DatabaseHelper.NullSafeString(fd_reader[labCodeVariable.Item1]).Trim(' '));
                                countryLabUid = organisationUnits[tempOrgUnitCode];
                            }

                            foreach (TorroTec.DataManipulation.Drug d in g_LabDrugs.Skip(1))
                            {
                                // A NULL tested count reads as 0 and the drug is skipped. When a
                                // drug was tested, a Number tested line is always written; the
                                // category line is written only when S is positive.
                                double sus_value = DatabaseHelper.NullSafeDouble(fd_reader["S" + d.DrugCodeComplete]);
                                long tested_value = DatabaseHelper.NullSafeLong(fd_reader["N" + d.DrugCodeComplete], 0);
                                if (tested_value > 0)
                                {
                                    string drugValue = GenerateFormattedCode(FieldTypes.Antibiotic, d.DrugCodeComplete, specimens);
                                    string antibioticUid = drugCategoryOptionCombos[drugValue].Item1;

                                    Dictionary<string, Tuple<string, string>> catOptsTemp = new Dictionary<string, Tuple<string, string>>();
                                    // The attribute combination code is rebuilt from this row's
                                    // organism and row-variable columns, trimmed of spaces, exactly
                                    // as the metadata pass built it, so the lookup finds that
                                    // combination's UID.
                                    foreach (Tuple<string, string> j in temp)
                                    {
                                        string rowValue = DatabaseHelper.NullSafeString(fd_reader[j.Item1]).Trim(' ');
                                        catOptsTemp.Add(j.Item2, new Tuple<string, string>(rowValue, string.Empty));
                                    }

                                    string organismValue = GenerateCombinationCode(temp, catOptsTemp, specimens);
                                    string organismUid = organismCategoryOptionCombos[organismValue].Item1;

                                    // Here categoryoptioncombo is the drug combo and
                                    // attributeoptioncombo the organism combo; the tested count is
                                    // written with invariant formatting.
                                    outputDataFile.WriteLine(string.Join(DelimiterString, new string[] { TestedDataElementUid, orgDateName, countryLabUid, antibioticUid, organismUid, NumericExtensions.ToInvariant(tested_value), string.Empty, nowString, string.Empty, FalseValueFormatted, string.Empty }));
                                    if (sus_value > 0)
                                    {
                                        // S is read as a double. Convert.ToInt64 rounds it to the
                                        // nearest whole number, with halves going to even, before
                                        // it is written.
                                        outputDataFile.WriteLine(string.Join(DelimiterString, new string[] { dataElementUid, orgDateName, countryLabUid, antibioticUid, organismUid, NumericExtensions.ToInvariant(System.Convert.ToInt64(sus_value)), string.Empty, nowString, string.Empty, FalseValueFormatted, string.Empty }));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same two-pass layout and line format as IsolateListingExport, but under the alert
        /// program and stage UIDs and with field definitions from databaseFields. Its metadata
        /// replaces the programs and stages in the loaded file with the alert ones.
        /// </summary>
        public static void IsolateAlertListingExport(System.Data.SQLite.SQLiteConnection connection, string tableName, Options dhis2Options, TorroTec.DataField[] databaseFields)
        {
            s_specimenDescriptionLookup.Clear();
            s_specimenLocalCodeToNumericMap.Clear();

            var tableColumns = SQLite_Database.GetTableSchema(connection, tableName, false);

            Dictionary<string, DataElement> dataElements = new Dictionary<string, DataElement>();
            // As in the listing export, both loops start at index 1, and a column needs an exactly
            // matching dbName to become a data element.
            for (int t = 1, tub = tableColumns.Count - 1; t <= tub; t++)
            {
                for (int d = 1, dub = databaseFields.Count() - 1; d <= dub; d++)
                {
                    if (databaseFields[d].dbName == tableColumns[t].Key)
                    {
                        string uid = GenerateUIDFromCode(tableColumns[t].Key, CodeTypes.DataElement);
                        string valueType;
                        string dbType = databaseFields[d].dbType ?? "";
                        if (dbType == FieldTypes.Text || dbType == FieldTypes.Antibiotic)
                        {
                            valueType = DataElementValueTypes.Text;
                        }
                        else if (dbType == FieldTypes.Date_)
                        {
                            valueType = DataElementValueTypes.Date_;
                        }
                        else if (dbType == FieldTypes.Boolean_)
                        {
                            valueType = DataElementValueTypes.Boolean_;
                        }
                        else
                        {
                            throw new System.NotSupportedException(databaseFields[d].dbType);
                        }

                        dataElements.Add(tableColumns[t].Key, new DataElement(uid, databaseFields[d].Description.Replace("_", " "), tableColumns[t].Key, DataElementAggregationTypes.None, DataElementDomainTypes.Tracker, valueType, ""));
                        break;
                    }
                }
            }

            // Empty names select the default hidden country and laboratory columns for the org
            // units.
            Dictionary<string, string> countryLabUids = GetDistinctCountryLabCombinations(connection, tableName, "", "");
            MetaData metaDataObject = MetaData.LoadFromFile(dhis2Options.MetadataFileName);
            metaDataObject.organisationUnits = countryLabUids.Select(kvp => new OrganisationUnit(kvp.Key, kvp.Value, dhis2Options.ParentOrgUnitID, dhis2Options.ParentOrgUnitLevel + 1, new System.DateTime(1980, 1, 1))).ToList();
            metaDataObject.dataElements = dataElements.Values.ToList();
            metaDataObject.programStages = new List<ProgramStage>(1) { new ProgramStage("CALNEVIO isolate alert listing", IsolateAlertListingProgramStageUid, IsolateAlertListingProgramUid, metaDataObject.dataElements) };
            metaDataObject.programs = new List<Program>(1) { new Program("CALNEVIO isolate alert listing", IsolateAlertListingProgramUid, WithoutRegistration, metaDataObject.organisationUnits, metaDataObject.programStages) };
            metaDataObject.SaveToFile(dhis2Options.MetadataFileName);

            using (System.Data.SQLite.SQLiteCommand orderedUniqueIsolatesCommand = new System.Data.SQLite.SQLiteCommand($"SELECT * FROM [{tableName}]", connection))
            {
                using (System.Data.SQLite.SQLiteDataReader reader = orderedUniqueIsolatesCommand.ExecuteReader())
                {
                    using (System.IO.StreamWriter outputDataFile = new System.IO.StreamWriter(dhis2Options.OutputFileName1))
                    {
                        string eventsRow = string.Join(DelimiterString, EventsHeaders);
                        outputDataFile.WriteLine(eventsRow);

                        while (reader.Read())
                        {
                            string eventUid = GenerateRandomUID();
                            string countryLabCode = FormatCountryLabCode(DatabaseHelper.NullSafeString(reader[CommonFields.Hidden.Country_A]).Trim(' '), DatabaseHelper.NullSafeString(reader[CommonFields.Hidden.Laboratory]).Trim(' '));
                            System.DateTime isolateDate = DatabaseHelper.NullSafeDate(reader[CommonFields.Specimen.SpecimenDate]);
                            if (isolateDate == System.DateTime.MinValue)
                            {
                                // isolate must have a date
                                continue;
                            }

                            string date = System.DateTime.Now.ToString(LongDateString);
                            // Leading values differ from the listing export only in the program
                            // and stage UIDs.
                            List<string> pre_dataElementValues = new List<string>(10) { eventUid, EventStatusCompleted, IsolateAlertListingProgramUid, IsolateAlertListingProgramStageUid, string.Empty, countryLabUids[countryLabCode], isolateDate.ToString(LongDateString), date, string.Empty, string.Empty };

                            List<string> post_dataElementValues = new List<string>(5) { string.Empty, ProvidedElsewhereValue, date, string.Empty, string.Empty };
                            // One line per mapped column, all sharing this row's random event UID;
                            // the index column is passed over.
                            for (int i = 0, itub = reader.FieldCount - 1; i <= itub; i++)
                            {
                                var fieldName = reader.GetName(i);
                                if (fieldName == DatabaseHelper.RowIndexColumnName)
                                {
                                    continue;
                                }

                                if (dataElements.ContainsKey(fieldName))
                                {
                                    string outputValue;
                                    // Dates, booleans and strings are formatted exactly as in the
                                    // listing export.
                                    if (reader.GetFieldType(i) == typeof(System.DateTime))
                                    {
                                        System.DateTime dateValue = DatabaseHelper.NullSafeDate(reader[i]);
                                        outputValue = dateValue == System.DateTime.MinValue ? string.Empty : dateValue.ToString(LongDateString);
                                    }
                                    else if (reader.GetFieldType(i) == typeof(bool))
                                    {
                                        outputValue = DatabaseHelper.NullSafeBool(reader[i]) ? TrueValueFormatted : FalseValueFormatted;
                                    }
                                    else
                                    {
                                        outputValue = DatabaseHelper.NullSafeString(reader[i]).Quote(DelimiterString, false, "\"\"");
                                    }

                                    outputDataFile.WriteLine(string.Join(DelimiterString, pre_dataElementValues.Concat(new string[] { dataElements[fieldName].id, outputValue }).Concat(post_dataElementValues)));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a tab-separated RIS file and writes aggregate lines while collecting the codes it
        /// meets, then builds metadata from those codes. The data pass has to come first, because
        /// categories, options and combos exist only for values seen in the file. All lines go to
        /// the one org unit built from countryCode and labCode.
        /// </summary>
        public static void GenerateGLASS_RIS_Export(string risInputFile, Options dhis2Options, System.Data.DataTable allOrganismsTable, System.Data.DataTable antibioticsTable, Specimen[] specimens, string countryCode, string labCode)
        {
            // GLASS RIS
            Dictionary<string, string> dataSetStratifierCategoryOptionCombos = new Dictionary<string, string>();
            // antibioticUids maps each antibiotic code to its data element UID.
            // resolutionStatusUids maps "RESULT-gender-origin-agegroup" keys to disaggregation
            // combo UIDs. dataSetStratifierCategoryOptionCombos maps "pathogen_specimen" keys to
            // attribute combo UIDs.
            Dictionary<string, string> antibioticUids = new Dictionary<string, string>();
            Dictionary<string, string> resolutionStatusUids = new Dictionary<string, string>();

            s_specimenDescriptionLookup.Clear();
            s_specimenLocalCodeToNumericMap.Clear();

            string countryLabCode = FormatCountryLabCode(countryCode, labCode);
            string countryLabUid = GenerateUIDFromCode(countryLabCode, CodeTypes.CountryLab);
            string nowString = DateTime.Now.ToString(LongDateString);

            using (System.IO.StreamReader inputRIS_File = new System.IO.StreamReader(risInputFile))
            {
                inputRIS_File.ReadLine(); // Skip the header row
                using (System.IO.StreamWriter outputDataFile = new System.IO.StreamWriter(dhis2Options.OutputFileName1))
                {
                    outputDataFile.WriteLine(string.Join(DelimiterString, AggregateDataHeaders));
                    List<string> stratifierValues = new List<string>();
                    List<string> eventLines = new List<string>();
                    while (!inputRIS_File.EndOfStream)
                    {
                        eventLines.Clear();
                        // Columns are found by position through RIS_Columns. A line with fewer
                        // than 14 tab-separated fields makes the indexing throw.
                        string[] terms = inputRIS_File.ReadLine().Split('\t');
                        string antibioticCode = terms[(int)RIS_Columns.Antibiotic];
                        if (!antibioticUids.ContainsKey(antibioticCode))
                        {
                            // The antibiotic code, in its original case, seeds the data element
                            // UID and later becomes the element's code.
                            antibioticUids.Add(antibioticCode, GenerateUIDFromCode(antibioticCode, CodeTypes.DataElement));
                        }

                        // Gender, origin and age group are joined with '-'; for example, M, H and
                        // A give "M-H-A".
                        string stratifierCombination = string.Join(StratifierCodeDelimiterString, new string[] { terms[(int)RIS_Columns.Gender], terms[(int)RIS_Columns.Origin], terms[(int)RIS_Columns.AgeGroup] });

                        // Pathogen and specimen are joined with "_". The raw joined string, not
                        // its formatted form, seeds the attribute combo UID, and the metadata pass
                        // reuses that same UID.
                        string organismSpecimenCategoryCombination = string.Format("{0}_{1}", terms[(int)RIS_Columns.Pathogen], terms[(int)RIS_Columns.Specimen]);
                        if (!dataSetStratifierCategoryOptionCombos.ContainsKey(organismSpecimenCategoryCombination))
                        {
                            dataSetStratifierCategoryOptionCombos.Add(organismSpecimenCategoryCombination, GenerateUIDFromCode(organismSpecimenCategoryCombination, CodeTypes.CategoryOptionCombination));
                        }

                        // Each of the six result columns is checked in turn, and any value other
                        // than the text "0" adds one line. The combo key is the result name plus
                        // the stratifier string, so one input line can give up to six output
                        // lines. An empty cell is not "0", so it still produces a line.
                        if (terms[(int)RIS_Columns.Resistant] != "0")
                        {
                            string resolutionStatus = "RESISTANT-" + stratifierCombination;
                            if (!resolutionStatusUids.ContainsKey(resolutionStatus))
                            {
                                resolutionStatusUids.Add(resolutionStatus, GenerateUIDFromCode(resolutionStatus, CodeTypes.CategoryOptionCombination));
                            }

                            // Cells follow AggregateDataHeaders order: antibiotic element, year as
                            // period, org unit, result-stratifier combo, pathogen-specimen combo,
                            // the count as read, empty storedby, export time, empty comment,
                            // followup false, empty deleted.
                            stratifierValues.Clear();
                            stratifierValues.Add(antibioticUids[antibioticCode]);
                            stratifierValues.Add(terms[(int)RIS_Columns.Year]);
                            stratifierValues.Add(countryLabUid);
                            stratifierValues.Add(resolutionStatusUids[resolutionStatus]);
                            stratifierValues.Add(dataSetStratifierCategoryOptionCombos[organismSpecimenCategoryCombination]);
                            stratifierValues.Add(terms[(int)RIS_Columns.Resistant]);
                            stratifierValues.Add(string.Empty);
                            stratifierValues.Add(nowString);
                            stratifierValues.Add(string.Empty);
                            stratifierValues.Add(FalseValueFormatted);
                            stratifierValues.Add(string.Empty);
                            eventLines.Add(string.Join(DelimiterString, stratifierValues));
                        }

                        if (terms[(int)RIS_Columns.Intermediate] != "0")
                        {
                            // Intermediate counts use the same eleven-cell layout under their own
                            // result prefix.
                            string resolutionStatus = "INTERMEDIATE-" + stratifierCombination;
                            if (!resolutionStatusUids.ContainsKey(resolutionStatus))
                            {
                                resolutionStatusUids.Add(resolutionStatus, GenerateUIDFromCode(resolutionStatus, CodeTypes.CategoryOptionCombination));
                            }

                            stratifierValues.Clear();
                            stratifierValues.Add(antibioticUids[antibioticCode]);
                            stratifierValues.Add(terms[(int)RIS_Columns.Year]);
                            stratifierValues.Add(countryLabUid);
                            stratifierValues.Add(resolutionStatusUids[resolutionStatus]);
                            stratifierValues.Add(dataSetStratifierCategoryOptionCombos[organismSpecimenCategoryCombination]);
                            stratifierValues.Add(terms[(int)RIS_Columns.Intermediate]);
                            stratifierValues.Add(string.Empty);
                            stratifierValues.Add(nowString);
                            stratifierValues.Add(string.Empty);
                            stratifierValues.Add(FalseValueFormatted);
                            stratifierValues.Add(string.Empty);
                            eventLines.Add(string.Join(DelimiterString, stratifierValues));
                        }

                        if (terms[(int)RIS_Columns.Nonsusceptible] != "0")
                        {
                            // Non-susceptible counts use the same layout and their own prefix.
                            string resolutionStatus = "NONSUSCEPTIBLE-" + stratifierCombination;
                            if (!resolutionStatusUids.ContainsKey(resolutionStatus))
                            {
                                resolutionStatusUids.Add(resolutionStatus, GenerateUIDFromCode(resolutionStatus, CodeTypes.CategoryOptionCombination));
                            }

                            stratifierValues.Clear();
                            stratifierValues.Add(antibioticUids[antibioticCode]);
                            stratifierValues.Add(terms[(int)RIS_Columns.Year]);
                            stratifierValues.Add(countryLabUid);
                            stratifierValues.Add(resolutionStatusUids[resolutionStatus]);
                            stratifierValues.Add(dataSetStratifierCategoryOptionCombos[organismSpecimenCategoryCombination]);
                            stratifierValues.Add(terms[(int)RIS_Columns.Nonsusceptible]);
                            stratifierValues.Add(string.Empty);
                            stratifierValues.Add(nowString);
                            stratifierValues.Add(string.Empty);
                            stratifierValues.Add(FalseValueFormatted);
                            stratifierValues.Add(string.Empty);
                            eventLines.Add(string.Join(DelimiterString, stratifierValues));
                        }

                        if (terms[(int)RIS_Columns.Susceptible] != "0")
                        {
                            // Susceptible counts use the same layout and their own prefix.
                            string resolutionStatus = "SUSCEPTIBLE-" + stratifierCombination;
                            if (!resolutionStatusUids.ContainsKey(resolutionStatus))
                            {
                                resolutionStatusUids.Add(resolutionStatus, GenerateUIDFromCode(resolutionStatus, CodeTypes.CategoryOptionCombination));
                            }

                            stratifierValues.Clear();
                            stratifierValues.Add(antibioticUids[antibioticCode]);
                            stratifierValues.Add(terms[(int)RIS_Columns.Year]);
                            stratifierValues.Add(countryLabUid);
                            stratifierValues.Add(resolutionStatusUids[resolutionStatus]);
                            stratifierValues.Add(dataSetStratifierCategoryOptionCombos[organismSpecimenCategoryCombination]);
                            stratifierValues.Add(terms[(int)RIS_Columns.Susceptible]);
                            stratifierValues.Add(string.Empty);
                            stratifierValues.Add(nowString);
                            stratifierValues.Add(string.Empty);
                            stratifierValues.Add(FalseValueFormatted);
                            stratifierValues.Add(string.Empty);
                            eventLines.Add(string.Join(DelimiterString, stratifierValues));
                        }

                        if (terms[(int)RIS_Columns.NoAST] != "0")
                        {
                            // The two unknown result names use underscores, not dashes. So when
                            // the metadata pass splits the key on '-', each still comes out as a
                            // single result name, for example "unknown_no_ast".
                            string resolutionStatus = "UNKNOWN_NO_AST-" + stratifierCombination;
                            if (!resolutionStatusUids.ContainsKey(resolutionStatus))
                            {
                                resolutionStatusUids.Add(resolutionStatus, GenerateUIDFromCode(resolutionStatus, CodeTypes.CategoryOptionCombination));
                            }

                            stratifierValues.Clear();
                            stratifierValues.Add(antibioticUids[antibioticCode]);
                            stratifierValues.Add(terms[(int)RIS_Columns.Year]);
                            stratifierValues.Add(countryLabUid);
                            stratifierValues.Add(resolutionStatusUids[resolutionStatus]);
                            stratifierValues.Add(dataSetStratifierCategoryOptionCombos[organismSpecimenCategoryCombination]);
                            stratifierValues.Add(terms[(int)RIS_Columns.NoAST]);
                            stratifierValues.Add(string.Empty);
                            stratifierValues.Add(nowString);
                            stratifierValues.Add(string.Empty);
                            stratifierValues.Add(FalseValueFormatted);
                            stratifierValues.Add(string.Empty);
                            eventLines.Add(string.Join(DelimiterString, stratifierValues));
                        }

                        if (terms[(int)RIS_Columns.NoBreakpoints] != "0")
                        {
                            string resolutionStatus = "UNKNOWN_NO_BREAKPOINTS-" + stratifierCombination;
                            if (!resolutionStatusUids.ContainsKey(resolutionStatus))
                            {
                                resolutionStatusUids.Add(resolutionStatus, GenerateUIDFromCode(resolutionStatus, CodeTypes.CategoryOptionCombination));
                            }

                            stratifierValues.Clear();
                            stratifierValues.Add(antibioticUids[antibioticCode]);
                            stratifierValues.Add(terms[(int)RIS_Columns.Year]);
                            stratifierValues.Add(countryLabUid);
                            stratifierValues.Add(resolutionStatusUids[resolutionStatus]);
                            stratifierValues.Add(dataSetStratifierCategoryOptionCombos[organismSpecimenCategoryCombination]);
                            stratifierValues.Add(terms[(int)RIS_Columns.NoBreakpoints]);
                            stratifierValues.Add(string.Empty);
                            stratifierValues.Add(nowString);
                            stratifierValues.Add(string.Empty);
                            stratifierValues.Add(FalseValueFormatted);
                            stratifierValues.Add(string.Empty);
                            eventLines.Add(string.Join(DelimiterString, stratifierValues));
                        }

                        if (eventLines.Count > 0)
                        {
                            // The collected lines for this input line are written together, joined
                            // with the platform newline. An input line whose six results are all
                            // "0" writes nothing.
                            outputDataFile.WriteLine(string.Join(Environment.NewLine, eventLines));
                        }
                    }
                }
            }

            Dictionary<string, string> organisationUnits = new Dictionary<string, string>()
            {
                { countryLabCode, countryLabUid }
            };
            // Attribute metadata has an organism category and a specimen category. Both are filled
            // below only with options for the pathogen and specimen codes seen in the file.
            Dictionary<string, Dictionary<string, Tuple<string, string>>> categoryOptions = new Dictionary<string, Dictionary<string, Tuple<string, string>>>()
            {
                { CommonFields.Microbiology.Organism, new Dictionary<string, Tuple<string, string>>() },
                { CommonFields.Specimen.SpecimenType, new Dictionary<string, Tuple<string, string>>() }
            };
            Dictionary<string, Tuple<string, List<string>, string>> categoryOptionCombos = new Dictionary<string, Tuple<string, List<string>, string>>();
            List<Tuple<string, string>> comboVariables = new List<Tuple<string, string>>(2) { new Tuple<string, string>(CommonFields.Microbiology.Organism, CommonFields.Microbiology.Organism), new Tuple<string, string>(CommonFields.Specimen.SpecimenType, CommonFields.Specimen.SpecimenType) };

            Dictionary<string, Tuple<string, string>> comboOptions = new Dictionary<string, Tuple<string, string>>();
            foreach (string key in dataSetStratifierCategoryOptionCombos.Keys)
            {
                // The key is split back on "_": element 0 is the pathogen and element 1 the
                // specimen.
                string[] keyElements = key.Split('_');
                string organismValue = keyElements[0];
                string specimenValue = keyElements[1];

                string pathogenCategoryOption;
                // GlassLibrary pathogen codes map to short organism option codes. Any unlisted
                // pathogen maps to the empty string, so all unlisted pathogens share one option.
                if (organismValue == GlassLibrary.Pathogens.ACISPP)
                {
                    pathogenCategoryOption = "ac-";
                }
                else if (organismValue == GlassLibrary.Pathogens.ESCCOL)
                {
                    pathogenCategoryOption = "eco";
                }
                else if (organismValue == GlassLibrary.Pathogens.HAEINF)
                {
                    pathogenCategoryOption = "hin";
                }
                else if (organismValue == GlassLibrary.Pathogens.KLEPNE)
                {
                    pathogenCategoryOption = "kpn";
                }
                else if (organismValue == GlassLibrary.Pathogens.NEIGON)
                {
                    pathogenCategoryOption = "ngo";
                }
                else if (organismValue == GlassLibrary.Pathogens.NEIMEN)
                {
                    pathogenCategoryOption = "nme";
                }
                else if (organismValue == GlassLibrary.Pathogens.PSEAER)
                {
                    pathogenCategoryOption = "pae";
                }
                else if (organismValue == GlassLibrary.Pathogens.SALPAR)
                {
                    pathogenCategoryOption = "saa";
                }
                else if (organismValue == GlassLibrary.Pathogens.SALSPP)
                {
                    pathogenCategoryOption = "sal";
                }
                else if (organismValue == GlassLibrary.Pathogens.SALTYP)
                {
                    pathogenCategoryOption = "sat";
                }
                else if (organismValue == GlassLibrary.Pathogens.SHISPP)
                {
                    pathogenCategoryOption = "shi";
                }
                else if (organismValue == GlassLibrary.Pathogens.STAAUR)
                {
                    pathogenCategoryOption = "sau";
                }
                else if (organismValue == GlassLibrary.Pathogens.STRPNE)
                {
                    pathogenCategoryOption = "spn";
                }
                else
                {
                    pathogenCategoryOption = string.Empty;
                }

                // comboOptions is shared by both variables and cleared at the end of each key,
                // because Dictionary.Add throws on a repeated field name.
                comboOptions.Add(CommonFields.Microbiology.Organism, new Tuple<string, string>(pathogenCategoryOption, string.Empty));
                if (!categoryOptions[CommonFields.Microbiology.Organism].ContainsKey(pathogenCategoryOption))
                {
                    string optionUid = GenerateUIDFromCode(GenerateFormattedCode(CommonFields.Microbiology.Organism, pathogenCategoryOption, specimens), CodeTypes.CategoryOption);
                    // The option name comes from the organism lookup for the short code, falling
                    // back to the code itself when no organism matches.
                    string optionName = GenerateCombinationDescription(new List<Tuple<string, string>>(1) { comboVariables[0] }, comboOptions, allOrganismsTable, specimens);
                    categoryOptions[CommonFields.Microbiology.Organism].Add(pathogenCategoryOption, new Tuple<string, string>(optionName, optionUid));
                }

                string specimenOption = string.Empty;
                if (specimenValue == null)
                {
                    specimenValue = "";
                }

                // GlassLibrary specimen types map to two-letter specimen codes, which
                // GenerateFormattedCode then resolves to specimen numbers through the specimens
                // array. An unlisted type keeps the empty code.
                if (specimenValue == GlassLibrary.SpecimenTypes.ANORECTAL)
                {
                    specimenOption = "re";
                }
                else if (specimenValue == GlassLibrary.SpecimenTypes.BLOOD)
                {
                    specimenOption = "bl";
                }
                else if (specimenValue == GlassLibrary.SpecimenTypes.CEREBROSPINAL_FLUID)
                {
                    specimenOption = "sf";
                }
                else if (specimenValue == GlassLibrary.SpecimenTypes.LOWER_RESPIRATORY_TRACT)
                {
                    specimenOption = "sp";
                }
                else if (specimenValue == GlassLibrary.SpecimenTypes.PHARYNGEAL)
                {
                    specimenOption = "th";
                }
                else if (specimenValue == GlassLibrary.SpecimenTypes.STOOL)
                {
                    specimenOption = "st";
                }
                else if (specimenValue == GlassLibrary.SpecimenTypes.URINE)
                {
                    specimenOption = "ur";
                }
                else if (specimenValue == GlassLibrary.SpecimenTypes.UROGENITAL)
                {
                    specimenOption = "gn";
                }

                comboOptions.Add(CommonFields.Specimen.SpecimenType, new Tuple<string, string>(specimenOption, string.Empty));
                if (!categoryOptions[CommonFields.Specimen.SpecimenType].ContainsKey(specimenOption))
                {
                    string optionUid = GenerateUIDFromCode(GenerateFormattedCode(CommonFields.Specimen.SpecimenType, specimenOption, specimens), CodeTypes.CategoryOption);
                    Dictionary<string, Tuple<string, string>> temp = new Dictionary<string, Tuple<string, string>>() { { CommonFields.Specimen.SpecimenType, new Tuple<string, string>(specimenOption, string.Empty) } };
                    string optionName = GenerateCombinationDescription(new List<Tuple<string, string>>(1) { comboVariables[1] }, temp, allOrganismsTable, specimens);
                    categoryOptions[CommonFields.Specimen.SpecimenType].Add(specimenOption, new Tuple<string, string>(optionName, optionUid));
                }

                // The combination code and name are built from the short codes. The UID, though,
                // is the one already written to the data file for the raw pathogen_specimen key,
                // so data and metadata agree. Two raw keys that map to the same short codes give
                // the same combination code and make Add throw.
                string categoryOptionCombo = GenerateCombinationCode(comboVariables, comboOptions, specimens);
                string calculatedCategoryOptionComboName = GenerateCombinationDescription(comboVariables, comboOptions, allOrganismsTable, specimens);
                Tuple<string, List<string>, string> value = new Tuple<string, List<string>, string>(dataSetStratifierCategoryOptionCombos[key], new List<string>(2) { categoryOptions[CommonFields.Microbiology.Organism][pathogenCategoryOption].Item2, categoryOptions[CommonFields.Specimen.SpecimenType][specimenOption].Item2 }, calculatedCategoryOptionComboName);
                categoryOptionCombos.Add(categoryOptionCombo, value);
                comboOptions.Clear();
            }

            Dictionary<string, string> categories = new Dictionary<string, string>();
            string organismCategoryUid = GenerateUIDFromCode(CommonFields.Microbiology.Organism, CodeTypes.Category);
            string specimenCategoryUid = GenerateUIDFromCode(CommonFields.Specimen.SpecimenType, CodeTypes.Category);
            categories.Add(CommonFields.Microbiology.Organism, organismCategoryUid);
            categories.Add(CommonFields.Specimen.SpecimenType, specimenCategoryUid);
            // Disaggregation metadata covers result category, sex, infection origin and age group,
            // in that order, the same order as the parts of each result key.
            Dictionary<string, Dictionary<string, Tuple<string, string>>> disaggregationCategoryOptions = new Dictionary<string, Dictionary<string, Tuple<string, string>>>() { { "RESULT_CATEGORY", new Dictionary<string, Tuple<string, string>>() }, { CommonFields.Origin.Sex, new Dictionary<string, Tuple<string, string>>() }, { CommonFields.Location.InfectionOrigin, new Dictionary<string, Tuple<string, string>>() }, { CommonFields.Origin.AgeGroup, new Dictionary<string, Tuple<string, string>>() } };
            Dictionary<string, Tuple<string, List<string>, string>> disaggregationCategoryOptionCombos = new Dictionary<string, Tuple<string, List<string>, string>>();
            List<Tuple<string, string>> disaggregationComboVariables = new List<Tuple<string, string>>(4) { new Tuple<string, string>("RESULT_CATEGORY", "RESULT_CATEGORY"), new Tuple<string, string>(CommonFields.Origin.Sex, CommonFields.Origin.Sex), new Tuple<string, string>(CommonFields.Location.InfectionOrigin, CommonFields.Location.InfectionOrigin), new Tuple<string, string>(CommonFields.Origin.AgeGroup, CommonFields.Origin.AgeGroup) };
            foreach (string key in resolutionStatusUids.Keys)
            {
                // Keys are lower-cased before splitting on '-'. For example, "RESISTANT-M-H-A"
                // gives result "resistant", gender "m", origin "h" and age group "a".
                string[] keyElements = key.ToLowerInvariant().Split('-');
                string resolutionStatus = keyElements[0];
                string gender = keyElements[1];
                string origin = keyElements[2];
                string ageGroup = keyElements[3];

                if (!disaggregationCategoryOptions["RESULT_CATEGORY"].ContainsKey(resolutionStatus))
                {
                    var optionUid = GenerateUIDFromCode(GenerateFormattedCode("RESULT_CATEGORY", resolutionStatus, specimens), CodeTypes.CategoryOption);
                    disaggregationCategoryOptions["RESULT_CATEGORY"].Add(resolutionStatus, new Tuple<string, string>(resolutionStatus, optionUid));
                }

                comboOptions.Add("RESULT_CATEGORY", new Tuple<string, string>(resolutionStatus, string.Empty));

                string sexDescription = string.Empty;
                // Sex codes are compared with the lower-cased GlassLibrary stratifier constants.
                // An unmatched code gets an empty description, which GenerateCategoryOptions later
                // replaces with the option code plus BlankCodeSubstitute.
                if (gender == GlassLibrary.StratifierCodes.Sex.Male.ToLowerInvariant())
                {
                    sexDescription = "Male";
                }
                else if (gender == GlassLibrary.StratifierCodes.Sex.Female.ToLowerInvariant())
                {
                    sexDescription = "Female";
                }
                else if (gender == GlassLibrary.StratifierCodes.UNKNOWN.ToLowerInvariant())
                {
                    sexDescription = "UNKNOWN";
                }

                if (!disaggregationCategoryOptions[CommonFields.Origin.Sex].ContainsKey(gender))
                {
                    var optionUid = GenerateUIDFromCode(GenerateFormattedCode(CommonFields.Origin.Sex, gender, specimens), CodeTypes.CategoryOption);
                    disaggregationCategoryOptions[CommonFields.Origin.Sex].Add(gender, new Tuple<string, string>(sexDescription, optionUid));
                }

                comboOptions.Add(CommonFields.Origin.Sex, new Tuple<string, string>(gender, string.Empty));

                string infectionOriginDescription = string.Empty;
                // Infection-origin names come from the GlassLibrary English descriptions,
                // UnknownCode for the unknown stratifier, and empty otherwise.
                if (origin == GlassLibrary.StratifierCodes.Origin.Hospital.ToLowerInvariant())
                {
                    infectionOriginDescription = GlassLibrary.StratifierCodes.Origin.HospitalDescEnglish;
                }
                else if (origin == GlassLibrary.StratifierCodes.Origin.Community.ToLowerInvariant())
                {
                    infectionOriginDescription = GlassLibrary.StratifierCodes.Origin.CommunityDescEnglish;
                }
                else if (origin == GlassLibrary.StratifierCodes.UNKNOWN.ToLowerInvariant())
                {
                    infectionOriginDescription = UnknownCode;
                }

                if (!disaggregationCategoryOptions[CommonFields.Location.InfectionOrigin].ContainsKey(origin))
                {
                    var optionUid = GenerateUIDFromCode(GenerateFormattedCode(CommonFields.Location.InfectionOrigin, origin, specimens), CodeTypes.CategoryOption);
                    disaggregationCategoryOptions[CommonFields.Location.InfectionOrigin].Add(origin, new Tuple<string, string>(infectionOriginDescription, optionUid));
                }

                comboOptions.Add(CommonFields.Location.InfectionOrigin, new Tuple<string, string>(origin, string.Empty));

                // Age groups have no separate description; each age-group code is also its name.
                if (!disaggregationCategoryOptions[CommonFields.Origin.AgeGroup].ContainsKey(ageGroup))
                {
                    var optionUid = GenerateUIDFromCode(GenerateFormattedCode(CommonFields.Origin.AgeGroup, ageGroup, specimens), CodeTypes.CategoryOption);
                    disaggregationCategoryOptions[CommonFields.Origin.AgeGroup].Add(ageGroup, new Tuple<string, string>(ageGroup, optionUid));
                }

                comboOptions.Add(CommonFields.Origin.AgeGroup, new Tuple<string, string>(ageGroup, string.Empty));
                // The combination code, starting "RESULT_CATEGORY-resistant, " and so on, keys the
                // combo and doubles as its name. Its UID comes from resolutionStatusUids for the
                // original key, the same UID written in the data lines.
                string resolutionCategoryOptionCombo = GenerateCombinationCode(disaggregationComboVariables, comboOptions, specimens);
                Tuple<string, List<string>, string> value = new Tuple<string, List<string>, string>(resolutionStatusUids[key], new List<string>(4) { disaggregationCategoryOptions["RESULT_CATEGORY"][resolutionStatus].Item2, disaggregationCategoryOptions[CommonFields.Origin.Sex][gender].Item2, disaggregationCategoryOptions[CommonFields.Location.InfectionOrigin][origin].Item2, disaggregationCategoryOptions[CommonFields.Origin.AgeGroup][ageGroup].Item2 }, resolutionCategoryOptionCombo);
                disaggregationCategoryOptionCombos.Add(resolutionCategoryOptionCombo, value);
                comboOptions.Clear();
            }

            Dictionary<string, string> disaggregationCategories = new Dictionary<string, string>();
            // These category UIDs hash fixed field names, so they are the same in every RIS
            // export.
            string resolutionCategoryUid = GenerateUIDFromCode("RESULT_CATEGORY", CodeTypes.Category);
            string sexCategoryUid = GenerateUIDFromCode(CommonFields.Origin.Sex, CodeTypes.Category);
            string infectionOriginCategoryUid = GenerateUIDFromCode(CommonFields.Location.InfectionOrigin, CodeTypes.Category);
            string ageGroupCategoryUid = GenerateUIDFromCode(CommonFields.Origin.AgeGroup, CodeTypes.Category);
            disaggregationCategories.Add("RESULT_CATEGORY", resolutionCategoryUid);
            disaggregationCategories.Add(CommonFields.Origin.Sex, sexCategoryUid);
            disaggregationCategories.Add(CommonFields.Location.InfectionOrigin, infectionOriginCategoryUid);
            disaggregationCategories.Add(CommonFields.Origin.AgeGroup, ageGroupCategoryUid);

            MetaData metaDataObject = MetaData.LoadFromFile(dhis2Options.MetadataFileName);
            metaDataObject.organisationUnits = organisationUnits.Select(kvp => new OrganisationUnit(kvp.Key, kvp.Value, dhis2Options.ParentOrgUnitID, dhis2Options.ParentOrgUnitLevel + 1, new System.DateTime(1980, 1, 1))).ToList();
            metaDataObject.categoryOptions = GenerateCategoryOptions(categoryOptions, specimens);
            metaDataObject.categoryOptions = GenerateCategoryOptions(disaggregationCategoryOptions, specimens);
            metaDataObject.categories = GenerateCategories(categories, DataDimensionTypes.Attribute, TrueValueFormatted, categoryOptions);
            metaDataObject.categories = GenerateCategories(disaggregationCategories, DataDimensionTypes.Disaggregation, TrueValueFormatted, disaggregationCategoryOptions);
            CategoryCombination attributeCatCombo = GenerateCategoryCombination(categories, DataDimensionTypes.Attribute);
            CategoryCombination disaggregationCatCombo = GenerateCategoryCombination(disaggregationCategories, DataDimensionTypes.Disaggregation);
            metaDataObject.categoryCombos = new List<CategoryCombination>(2) { attributeCatCombo, disaggregationCatCombo };
            metaDataObject.categoryOptionCombos = GenerateCategoryOptionCombos(categoryOptionCombos, attributeCatCombo.id);
            metaDataObject.categoryOptionCombos = GenerateCategoryOptionCombos(disaggregationCategoryOptionCombos, disaggregationCatCombo.id);

            Dictionary<string, DataElement> dataElements = new Dictionary<string, DataElement>();
            // Each antibiotic seen becomes a data element whose UID is the one used in the data
            // lines. Its name is the ANTIBIOTIC value of the first antibiotics-table row with that
            // CALNEVIO_ABX_CODE, or the code when no row matches. The code is escaped before it goes
            // into the RowFilter expression.
            foreach (string drug in antibioticUids.Keys)
            {
                string drugDescription = drug;
                string drug1 = drug;
                using (System.Data.DataView drugView = new System.Data.DataView(antibioticsTable))
                {
                    drugView.RowFilter = $"[CALNEVIO_ABX_CODE] = '{drug.EscapeRowFilterTerm()}'";
                    if (drugView.Count > 0)
                    {
                        drugDescription = DatabaseHelper.NullSafeString(drugView[0]["ANTIBIOTIC"]);
                    }
                }

                dataElements.Add(drug1, new DataElement(antibioticUids[drug], drugDescription, drug1, DataElementAggregationTypes.Sum, DataElementDomainTypes.Aggregate, DataElementValueTypes.Number, disaggregationCatCombo.id));
            }

            metaDataObject.dataElements = dataElements.Values.ToList();
            // The dataset is yearly because periods are the Year column. It uses the
            // organism-specimen combo as its attribute combo and lists every antibiotic element.
            // Its UID hashes the fixed short name.
            metaDataObject.dataSets = new List<DataSet>(1) { GenerateDataSet("GLASS - RIS", "GLASS - RIS", organisationUnits, "yyyy", attributeCatCombo.id, dataElements.Select(kvp => kvp.Value.id).ToList()) };
            metaDataObject.SaveToFile(dhis2Options.MetadataFileName);
        }

        /// <summary>
        /// Follows the same collect-then-describe order as the RIS export, for a tab-separated
        /// samples file. Each line writes one sampled-patient count to OutputFileName2, and the
        /// specimen and stratifier codes met decide the metadata.
        /// </summary>
        public static void GenerateGLASS_SamplesExport(string sampleInputFile, Options dhis2Options, System.Data.DataTable allOrganismsTable, Specimen[] specimens, string countryCode, string labCode)
        {
            // GLASS Sample metadata & data
            Dictionary<string, string> dataSetStratifierCategoryOptionCombos = new Dictionary<string, string>();
            Dictionary<string, string> specimenTypeUids = new Dictionary<string, string>();

            s_specimenDescriptionLookup.Clear();
            s_specimenLocalCodeToNumericMap.Clear();

            string countryLabCode = FormatCountryLabCode(countryCode, labCode);
            string countryLabUid = GenerateUIDFromCode(countryLabCode, CodeTypes.CountryLab);
            string nowString = DateTime.Now.ToString(LongDateString);

            using (System.IO.StreamReader inputSampleFile = new System.IO.StreamReader(sampleInputFile))
            {
                inputSampleFile.ReadLine(); // Skip the header row
                using (System.IO.StreamWriter outputDataFile = new System.IO.StreamWriter(dhis2Options.OutputFileName2))
                {
                    outputDataFile.WriteLine(string.Join(DelimiterString, AggregateDataHeaders));
                    while (!inputSampleFile.EndOfStream)
                    {
                        // Columns are found by position through Sample_Columns. The highest index
                        // read is 6, so each line needs at least seven tab-separated fields.
                        string[] terms = inputSampleFile.ReadLine().Split('\t');
                        string specimenCode = terms[(int)Sample_Columns.Specimen];
                        if (!specimenTypeUids.ContainsKey(specimenCode))
                        {
                            // The raw specimen code seeds the specimen combo UID, which the
                            // metadata pass reuses for the matching combo.
                            specimenTypeUids.Add(specimenCode, GenerateUIDFromCode(specimenCode, CodeTypes.CategoryOptionCombination));
                        }

                        string stratifierCombinationCategoryOptionCombo = string.Join(StratifierCodeDelimiterString, new string[] { terms[(int)Sample_Columns.Gender], terms[(int)Sample_Columns.Origin], terms[(int)Sample_Columns.AgeGroup] });
                        if (!dataSetStratifierCategoryOptionCombos.ContainsKey(stratifierCombinationCategoryOptionCombo))
                        {
                            dataSetStratifierCategoryOptionCombos.Add(stratifierCombinationCategoryOptionCombo, GenerateUIDFromCode(stratifierCombinationCategoryOptionCombo, CodeTypes.CategoryOptionCombination));
                        }

                        // Cells: samples element, year as period, org unit, sex-origin-age combo
                        // as category option combo, specimen combo as attribute option combo, the
                        // sampled-patient count as read, then the same trailing cells as the other
                        // aggregate lines. Every line is written, with no check for zero counts.
                        outputDataFile.WriteLine(string.Join(DelimiterString, new string[] { GlassSamplesDataElementUid, terms[(int)Sample_Columns.Year], countryLabUid, dataSetStratifierCategoryOptionCombos[stratifierCombinationCategoryOptionCombo], specimenTypeUids[specimenCode], terms[(int)Sample_Columns.NumberOfSampledPatients], string.Empty, nowString, string.Empty, FalseValueFormatted, string.Empty }));
                    }
                }
            }

            Dictionary<string, string> organisationUnits = new Dictionary<string, string>()
            {
                { countryLabCode, countryLabUid }
            };
            Dictionary<string, Dictionary<string, Tuple<string, string>>> categoryOptions = new Dictionary<string, Dictionary<string, Tuple<string, string>>>()
            {
                { CommonFields.Specimen.SpecimenType, new Dictionary<string, Tuple<string, string>>() }
            };
            Dictionary<string, Tuple<string, List<string>, string>> categoryOptionCombos = new Dictionary<string, Tuple<string, List<string>, string>>();
            List<Tuple<string, string>> comboVariables = new List<Tuple<string, string>>(1) { new Tuple<string, string>(CommonFields.Specimen.SpecimenType, CommonFields.Specimen.SpecimenType) };
            Dictionary<string, Tuple<string, string>> comboOptions = new Dictionary<string, Tuple<string, string>>();
            foreach (string specimen in specimenTypeUids.Keys)
            {
                string specimenCode = string.Empty;
                // Uses the same specimen-type mapping as the RIS export; unlisted types share the
                // empty code.
                if (specimen == GlassLibrary.SpecimenTypes.ANORECTAL)
                {
                    specimenCode = "re";
                }
                else if (specimen == GlassLibrary.SpecimenTypes.BLOOD)
                {
                    specimenCode = "bl";
                }
                else if (specimen == GlassLibrary.SpecimenTypes.CEREBROSPINAL_FLUID)
                {
                    specimenCode = "sf";
                }
                else if (specimen == GlassLibrary.SpecimenTypes.LOWER_RESPIRATORY_TRACT)
                {
                    specimenCode = "sp";
                }
                else if (specimen == GlassLibrary.SpecimenTypes.PHARYNGEAL)
                {
                    specimenCode = "th";
                }
                else if (specimen == GlassLibrary.SpecimenTypes.STOOL)
                {
                    specimenCode = "st";
                }
                else if (specimen == GlassLibrary.SpecimenTypes.URINE)
                {
                    specimenCode = "ur";
                }
                else if (specimen == GlassLibrary.SpecimenTypes.UROGENITAL)
                {
                    specimenCode = "gn";
                }

                comboOptions.Add(CommonFields.Specimen.SpecimenType, new Tuple<string, string>(specimenCode, string.Empty));
                if (!categoryOptions[CommonFields.Specimen.SpecimenType].ContainsKey(specimenCode))
                {
                    string optionUid = GenerateUIDFromCode(GenerateFormattedCode(CommonFields.Specimen.SpecimenType, specimenCode, specimens), CodeTypes.CategoryOption);
                    string optionName = GenerateCombinationDescription(comboVariables, comboOptions, allOrganismsTable, specimens);
                    categoryOptions[CommonFields.Specimen.SpecimenType].Add(specimenCode, new Tuple<string, string>(optionName, optionUid));
                }

                // The specimen combo is keyed by the formatted specimen code and named with the
                // specimen description. Its UID is the one the data lines used for the raw
                // specimen code.
                string comboCode = GenerateFormattedCode(CommonFields.Specimen.SpecimenType, specimenCode, specimens);
                string comboName = GenerateCombinationDescription(comboVariables, comboOptions, allOrganismsTable, specimens);
                Tuple<string, List<string>, string> value = new Tuple<string, List<string>, string>(specimenTypeUids[specimen], new List<string>(1) { categoryOptions[CommonFields.Specimen.SpecimenType][specimenCode].Item2 }, comboName);
                categoryOptionCombos.Add(comboCode, value);
                comboOptions.Clear();
            }

            Dictionary<string, string> categories = new Dictionary<string, string>();
            string specimenUid = GenerateUIDFromCode(CommonFields.Specimen.SpecimenType, CodeTypes.Category);
            categories.Add(CommonFields.Specimen.SpecimenType, specimenUid);

            Dictionary<string, Dictionary<string, Tuple<string, string>>> disaggregationCategoryOptions = new Dictionary<string, Dictionary<string, Tuple<string, string>>>()
            {
                { CommonFields.Origin.Sex, new Dictionary<string, Tuple<string, string>>() },
                { CommonFields.Location.InfectionOrigin, new Dictionary<string, Tuple<string, string>>() },
                { CommonFields.Origin.AgeGroup, new Dictionary<string, Tuple<string, string>>() }
            };
            Dictionary<string, Tuple<string, List<string>, string>> disaggregationCategoryOptionCombos = new Dictionary<string, Tuple<string, List<string>, string>>();
            List<Tuple<string, string>> disaggregationComboVariables = new List<Tuple<string, string>>(3) { new Tuple<string, string>(CommonFields.Origin.Sex, CommonFields.Origin.Sex), new Tuple<string, string>(CommonFields.Location.InfectionOrigin, CommonFields.Location.InfectionOrigin), new Tuple<string, string>(CommonFields.Origin.AgeGroup, CommonFields.Origin.AgeGroup) };
            Dictionary<string, Tuple<string, string>> disaggregationComboOptions = new Dictionary<string, Tuple<string, string>>();
            foreach (string key in dataSetStratifierCategoryOptionCombos.Keys)
            {
                // Stratifier keys are gender-origin-age group, lower-cased and split on '-' into
                // three parts.
                string[] keyElements = key.ToLowerInvariant().Split('-');
                string gender = keyElements[0];
                string origin = keyElements[1];
                string ageGroup = keyElements[2];
                string sexDescription = string.Empty;
                if (gender == GlassLibrary.StratifierCodes.Sex.Male.ToLowerInvariant())
                {
                    sexDescription = "Male";
                }
                else if (gender == GlassLibrary.StratifierCodes.Sex.Female.ToLowerInvariant())
                {
                    sexDescription = "Female";
                }
                else if (gender == GlassLibrary.StratifierCodes.UNKNOWN.ToLowerInvariant())
                {
                    sexDescription = "UNKNOWN";
                }

                // Sex options are created once per distinct lower-cased code and described as in
                // the RIS export.
                if (!disaggregationCategoryOptions[CommonFields.Origin.Sex].ContainsKey(gender))
                {
                    var optionUid = GenerateUIDFromCode(GenerateFormattedCode(CommonFields.Origin.Sex, gender, specimens), CodeTypes.CategoryOption);
                    disaggregationCategoryOptions[CommonFields.Origin.Sex].Add(gender, new Tuple<string, string>(sexDescription, optionUid));
                }

                disaggregationComboOptions.Add(CommonFields.Origin.Sex, new Tuple<string, string>(gender, string.Empty));

                string infectionOriginDescription = string.Empty;
                if (origin == GlassLibrary.StratifierCodes.Origin.Hospital.ToLowerInvariant())
                {
                    infectionOriginDescription = GlassLibrary.StratifierCodes.Origin.HospitalDescEnglish;
                }
                else if (origin == GlassLibrary.StratifierCodes.Origin.Community.ToLowerInvariant())
                {
                    infectionOriginDescription = GlassLibrary.StratifierCodes.Origin.CommunityDescEnglish;
                }
                else if (origin == GlassLibrary.StratifierCodes.UNKNOWN.ToLowerInvariant())
                {
                    infectionOriginDescription = UnknownCode;
                }

                if (!disaggregationCategoryOptions[CommonFields.Location.InfectionOrigin].ContainsKey(origin))
                {
                    var optionUid = GenerateUIDFromCode(GenerateFormattedCode(CommonFields.Location.InfectionOrigin, origin, specimens), CodeTypes.CategoryOption);
                    disaggregationCategoryOptions[CommonFields.Location.InfectionOrigin].Add(origin, new Tuple<string, string>(infectionOriginDescription, optionUid));
                }

                disaggregationComboOptions.Add(CommonFields.Location.InfectionOrigin, new Tuple<string, string>(origin, string.Empty));

                if (!disaggregationCategoryOptions[CommonFields.Origin.AgeGroup].ContainsKey(ageGroup))
                {
                    var optionUid = GenerateUIDFromCode(GenerateFormattedCode(CommonFields.Origin.AgeGroup, ageGroup, specimens), CodeTypes.CategoryOption);
                    disaggregationCategoryOptions[CommonFields.Origin.AgeGroup].Add(ageGroup, new Tuple<string, string>(ageGroup, optionUid));
                }

                disaggregationComboOptions.Add(CommonFields.Origin.AgeGroup, new Tuple<string, string>(ageGroup, string.Empty));
                // The combination code doubles as the combo's name, and its UID is the one written
                // with the data lines.
                string comboCode = GenerateCombinationCode(disaggregationComboVariables, disaggregationComboOptions, specimens);
                Tuple<string, List<string>, string> comboValue = new Tuple<string, List<string>, string>(dataSetStratifierCategoryOptionCombos[key], new List<string>(3) { disaggregationCategoryOptions[CommonFields.Origin.Sex][gender].Item2, disaggregationCategoryOptions[CommonFields.Location.InfectionOrigin][origin].Item2, disaggregationCategoryOptions[CommonFields.Origin.AgeGroup][ageGroup].Item2 }, comboCode);
                disaggregationCategoryOptionCombos.Add(comboCode, comboValue);
                // Cleared for the next key, because Add throws on a repeated field name.
                disaggregationComboOptions.Clear();
            }

            Dictionary<string, string> disaggregationCategories = new Dictionary<string, string>();
            string sexCategoryUid = GenerateUIDFromCode(CommonFields.Origin.Sex, CodeTypes.Category);
            string infectionOriginCategoryUid = GenerateUIDFromCode(CommonFields.Location.InfectionOrigin, CodeTypes.Category);
            string ageGroupCategoryUid = GenerateUIDFromCode(CommonFields.Origin.AgeGroup, CodeTypes.Category);
            disaggregationCategories.Add(CommonFields.Origin.Sex, sexCategoryUid);
            disaggregationCategories.Add(CommonFields.Location.InfectionOrigin, infectionOriginCategoryUid);
            disaggregationCategories.Add(CommonFields.Origin.AgeGroup, ageGroupCategoryUid);

            MetaData metaDataObject = MetaData.LoadFromFile(dhis2Options.MetadataFileName);
            metaDataObject.organisationUnits = organisationUnits.Select(kvp => new OrganisationUnit(kvp.Key, kvp.Value, dhis2Options.ParentOrgUnitID, dhis2Options.ParentOrgUnitLevel + 1, new System.DateTime(1980, 1, 1))).ToList();
            metaDataObject.categoryOptions = GenerateCategoryOptions(categoryOptions, specimens);
            metaDataObject.categoryOptions = GenerateCategoryOptions(disaggregationCategoryOptions, specimens);
            metaDataObject.categories = GenerateCategories(categories, DataDimensionTypes.Attribute, TrueValueFormatted, categoryOptions);
            metaDataObject.categories = GenerateCategories(disaggregationCategories, DataDimensionTypes.Disaggregation, TrueValueFormatted, disaggregationCategoryOptions);
            CategoryCombination attributeCatCombo = GenerateCategoryCombination(categories, DataDimensionTypes.Attribute);
            CategoryCombination disaggregationCatCombo = GenerateCategoryCombination(disaggregationCategories, DataDimensionTypes.Disaggregation);
            metaDataObject.categoryCombos = new List<CategoryCombination>(2) { attributeCatCombo, disaggregationCatCombo };
            metaDataObject.categoryOptionCombos = GenerateCategoryOptionCombos(categoryOptionCombos, attributeCatCombo.id);
            metaDataObject.categoryOptionCombos = GenerateCategoryOptionCombos(disaggregationCategoryOptionCombos, disaggregationCatCombo.id);

            Dictionary<string, DataElement> aggregate_dataElements = new Dictionary<string, DataElement>()
            {
                { "GLASS - Number of isolates", new DataElement(GlassSamplesDataElementUid, "GLASS - Number of isolates", "GLASS - Number of isolates", DataElementAggregationTypes.Sum, DataElementDomainTypes.Aggregate, DataElementValueTypes.Number, disaggregationCatCombo.id) }
            };
            metaDataObject.dataElements = aggregate_dataElements.Values.ToList();
            // Yearly dataset with the specimen combo as attribute and one count element broken
            // down by sex, origin and age group.
            metaDataObject.dataSets = new List<DataSet>(1) { GenerateDataSet("GLASS - Samples", "GLASS - Samples", organisationUnits, "yyyy", attributeCatCombo.id, aggregate_dataElements.Select(kvp => kvp.Value.id).ToList()) };
            metaDataObject.SaveToFile(dhis2Options.MetadataFileName);
        }
        #endregion Methods

        #region Constants
        /// <summary>
        /// Lower-case boolean text, used for event boolean values and as the dataDimension argument
        /// of every category. FalseValueFormatted also fills the followup cell of every aggregate
        /// line.
        /// </summary>
        public static string TrueValueFormatted { get; private set; } = "true";

        public static string FalseValueFormatted { get; private set; } = "false";

        public const string CALNEVIO_Prefix = "CALNEVIO - ";

        private const string UnknownCode = "Unknown";

        /// <summary>
        /// Pattern for the 11-character UIDs: one letter, then ten letters or digits. This is the
        /// shape GenerateUIDFromGUID produces.
        /// </summary>
        public static System.Text.RegularExpressions.Regex ValidUidRegex { get; private set; } = new Regex(@"^[A-Za-z][A-Za-z0-9]{10}$", RegexOptions.Compiled);

        /// <summary>
        /// 62 characters with the 52 letters first, so an index below 52 always picks a letter; the
        /// 10 digits follow.
        /// </summary>
        private const string AllChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>
        /// Timestamp format for event dates, due and completed dates, and the lastupdated cell of
        /// aggregate lines, to the millisecond.
        /// </summary>
        private static string LongDateString { get; set; } = "yyyy-MM-ddTHH:mm:ss.fff";

        /// <summary>
        /// Period label formats: yyyyMMdd for days, yyyy as the base of weekly, quarterly and
        /// yearly labels, yyyyMM for months.
        /// </summary>
        private static string ShortDateStringCompact { get; set; } = "yyyyMMdd";

        private static string YearString { get; set; } = "yyyy";

        private static string YearAndMonth { get; set; } = "yyyyMM";

        /// <summary>
        /// Written as the categoryoptioncombo of every isolate summary line, which has no breakdown
        /// of its own.
        /// </summary>
        private const string DefaultOptionComboUid = "HllvX50cXC0";

        /// <summary>
        /// Replaces blank country or lab codes, and is appended to blank option and combination
        /// names.
        /// </summary>
        public static string BlankCodeSubstitute { get; private set; } = "[Blank]";

        /// <summary>
        /// Cell separator of every output file; text values go through Quote with this delimiter.
        /// </summary>
        private const char Delimiter = ',';

        private static readonly string DelimiterString = Delimiter.ToString();

        /// <summary>
        /// Separator between the parts of combination codes, names and combo names, also reused as
        /// the SQL column-list separator.
        /// </summary>
        private const string CombinationDisplayDelimiter = ", ";

        /// <summary>
        /// Joins gender, origin and age group in stratifier keys; the metadata passes split those
        /// keys on the same character.
        /// </summary>
        private const char StratifierCodeDelimiter = '-';

        private static readonly string StratifierCodeDelimiterString = StratifierCodeDelimiter.ToString();

        /// <summary>
        /// Field-value code format: field A with value x gives "A-x".
        /// </summary>
        private const string FieldValueFormat = "{0}-{1}";

        private const string EventStatusCompleted = "COMPLETED";

        private const string ProvidedElsewhereValue = "false";

        private const string WithoutRegistration = "WITHOUT_REGISTRATION";

        /// <summary>
        /// Fixed program and stage UIDs for the two listing exports; unlike most UIDs here, they
        /// are not derived from codes.
        /// </summary>
        private const string IsolateListingProgramUid = "bH84Kd0xtf3";

        private const string IsolateListingProgramStageUid = "kLEv830JEMa";

        private const string IsolateAlertListingProgramUid = "K3jfO83NemQ";

        private const string IsolateAlertListingProgramStageUid = "UrNVpe94hq0";

        /// <summary>
        /// Fixed UIDs of the count data elements that the summary and samples exports write
        /// against.
        /// </summary>
        private const string NumberIsolatesDataElementUid = "u3krOqNc830";

        private const string NumberPatientsDataElementUid = "WgoqYc962Me";

        private const string TestedDataElementUid = "XrYslQyNJfE";

        private const string GlassSamplesDataElementUid = "T4GCnxmxxGS";

        /// <summary>
        /// The single hasher behind every code-derived UID, through GenerateUIDFromCode.
        /// </summary>
        private static readonly Hashing s_dhis2Hasher = new Hashing("d51ad1f8-5761-4ffb-bc1c-f9c577c12d27");

        /// <summary>
        /// This order fixes the order of values in every event line: ten leading fields,
        /// dataElement, value, then five trailing fields.
        /// </summary>
        private static List<string> EventsHeaders { get; set; } = new List<string>(17) { "event", "status", "program", "programStage", "enrollment", "orgUnit", "eventDate", "dueDate", "latitude", "longitude", "dataElement", "value", "storedBy", "providedElsewhere", "completedDate", "completedBy", "geometry" };

        /// <summary>
        /// Column order of every aggregate data line; the summary and GLASS exports build their
        /// eleven cells in this order.
        /// </summary>
        private static List<string> AggregateDataHeaders { get; set; } = new List<string>(11) { "dataelement", "period", "orgunit", "categoryoptioncombo", "attributeoptioncombo", "value", "storedby", "lastupdated", "comment", "followup", "deleted" };

        /// <summary>
        /// Memo for GetOrganismDescription, keyed by raw organism code.
        /// </summary>
        private static readonly Dictionary<string, string> s_organismDescriptionLookup = new Dictionary<string, string>();

        /// <summary>
        /// Memos for GetSpecimenDescription and GenerateFormattedCode. Their contents depend on the
        /// specimens array, so each export clears them on entry.
        /// </summary>
        private static readonly Dictionary<string, string> s_specimenDescriptionLookup = new Dictionary<string, string>();

        private static readonly Dictionary<string, string> s_specimenLocalCodeToNumericMap = new Dictionary<string, string>();

        /// <summary>
        /// The member name, not its number, is put in front of each code before hashing. Renaming a
        /// member therefore changes every UID of that kind, while reordering members does not.
        /// </summary>
        public enum CodeTypes
        {
            CountryLab = 1,
            DataSet,
            DataElement,
            Category,
            CategoryOption,
            CategoryCombination,
            CategoryOptionCombination,
            Program,
            ProgramStage
        }

        /// <summary>
        /// Zero-based column positions in a tab-separated RIS line; Country and BatchID are never
        /// read.
        /// </summary>
        private enum RIS_Columns
        {
            Country = 0,
            Year = 1,
            Specimen = 2,
            Pathogen = 3,
            Gender = 4,
            Origin = 5,
            AgeGroup = 6,
            Antibiotic = 7,
            Resistant = 8,
            Intermediate = 9,
            Nonsusceptible = 10,
            Susceptible = 11,
            NoAST = 12,
            NoBreakpoints = 13,
            BatchID = 14
        }

        /// <summary>
        /// Zero-based column positions in a tab-separated samples line; Country and BatchID are
        /// never read.
        /// </summary>
        private enum Sample_Columns
        {
            Country = 0,
            Year = 1,
            Specimen = 2,
            Gender = 3,
            Origin = 4,
            AgeGroup = 5,
            NumberOfSampledPatients = 6,
            BatchID = 7
        }
        #endregion Constants
    }
}
