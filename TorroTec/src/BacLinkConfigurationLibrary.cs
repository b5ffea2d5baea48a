/*
 * Writes and reads a conversion configuration file (.cfg). The file is INI-like: a '[Section]'
 * header, 'Key = value' lines, and a blank line after each section. One section holds the
 * country, laboratory and conversion options; two hold the input and output file layouts; four
 * hold the location, specimen, organism and antibiotic dictionaries. Then one section per entry
 * of the field table, of the isolate criteria and of the import-file antibiotics, each numbered
 * by its place in its one-based array. Each field's code list and code dictionary get a
 * '[Code list: FIELD]' or '[Code dictionary: FIELD]' section in the layout the program's
 * CodeFileLibrary writes and reads: the type line first, then the file settings, then any codes
 * typed into a table as comma-separated lines. The codes of such a section are not part of the
 * field table, so saving over an existing file keeps the code lines of its sections for the
 * fields that are still in the table. Values with leading or trailing blanks (a tab delimiter,
 * for example) are written in double quotes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TorroTec.TorroTec_Resources;

namespace TorroTec
{
    /// <summary>
    /// Saves and reads the configuration of a laboratory's conversion, and formats its test
    /// methods.
    /// </summary>
    public static class BacLinkConfigurationLibrary
    {
        /// <summary>
        /// Joins the values of the second and third input columns of a field (or of a drug
        /// name) to the first one.
        /// </summary>
        public const string MultipleFieldOutputDelimiter = " ";

        private const string ConfigurationSection = "BacLink configuration";
        private const string ImportFileSection = "Import file";
        private const string ExportFileSection = "Export file";
        private const string LocationDictionarySection = "Location dictionary";
        private const string SpecimenDictionarySection = "Specimen dictionary";
        private const string OrganismDictionarySection = "Organism dictionary";
        private const string AntibioticDictionarySection = "Antibiotic dictionary";
        private const string FieldSection = "Field: ";
        private const string CriterionSection = "Criterion: ";
        private const string AntibioticSection = "Antibiotic: ";
        private const string CodeListSection = "Code list: ";
        private const string CodeDictionarySection = "Code dictionary: ";

        /// <summary>The test method keys, in the order of Type_ImportFileStructure.MethodTested.</summary>
        private static readonly string[] s_testMethodKeys = { "DISK", "MIC", "ETEST" };

        /// <summary>
        /// The setting keys a code list or code dictionary section can hold, current and legacy,
        /// upper case; a line starting with one of them and '=' is a setting, not a code.
        /// </summary>
        private static readonly HashSet<string> s_codeSectionKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "LIST TYPE", "DICTIONARY TYPE", "FILE", "FILE FORMAT", "ORIGINAL CODE FIELD", "CALNEVIO CODE FIELD",
            "CODE FIELD", "DESCRIPTION FIELD", "FILE NAME BASE", "VERSION", "CODE FIELD LENGTH",
            "VALID ENTRY METHOD", "VALID ENTRY FILE", "VALID CODE FIELD", "VALID TEXT FIELD"
        };

        /// <summary>
        /// Lists the test methods marked in methodTested (disk diffusion, MIC, E-test). With
        /// configurationKeys the keys DISK, MIC and ETEST are joined by commas, as a
        /// configuration stores them; otherwise their translated names are joined by ", " for
        /// display. No method, or no array, gives an empty string.
        /// </summary>
        public static string GetTestMethodString(bool[] methodTested, bool configurationKeys)
        {
            if (methodTested == null)
            {
                return string.Empty;
            }

            string[] names = configurationKeys ? s_testMethodKeys : new[] { Resources.DiskDiffusion, Resources.MIC, Resources.Etest };
            var chosen = new List<string>();
            for (int i = 0; i < names.Length && i < methodTested.Length; i++)
            {
                if (methodTested[i])
                {
                    chosen.Add(names[i]);
                }
            }

            return string.Join(configurationKeys ? "," : ", ", chosen);
        }

        /// <summary>
        /// Writes the whole configuration to path, replacing the file. The one-based arrays are
        /// written from index 1. The code lines of the code list and code dictionary sections
        /// already in the file are kept for the fields still in the table.
        /// </summary>
        public static void SaveConfigurationFile(Type_BacLinkConfiguration config, Type_ImportExportFields[] fields, Criteria[] criteria, Type_ImportAntibioticFields[] drugs, string path)
        {
            fields ??= new Type_ImportExportFields[1];
            criteria ??= new Criteria[1];
            drugs ??= new Type_ImportAntibioticFields[1];

            // The code lines are read before the file is opened for writing, as the file written
            // may be the one they come from.
            var existingCodes = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(path))
            {
                foreach (var section in ReadSections(path).Where(s => s.Codes.Count > 0))
                {
                    existingCodes[section.Name] = section.Codes;
                }
            }

            using (var writer = new StreamWriter(path, false, new UTF8Encoding(false)))
            {
                writer.WriteLine("[" + ConfigurationSection + "]");
                WriteValue(writer, "Country code", config.CountryCode);
                WriteValue(writer, "Laboratory code", config.LaboratoryCode);
                WriteValue(writer, "Laboratory name", config.LaboratoryName);
                WriteValue(writer, "NHSN laboratory", config.NhsnLaboratory);
                WriteValue(writer, "Use antibiotic dictionary", config.UseAntibioticDictionary);
                WriteValue(writer, "Dictionary file code page", config.DictionaryFileCodePage);
                WriteValue(writer, "Supplemental data field list", config.SupplementalDataFieldList);
                WriteValue(writer, "Disk zero is 6 mm", config.DiskZeroIsSixMM);
                WriteValue(writer, "Repeated antibiotic starts a new isolate", config.IfRepeatAntibioticThenNewIsolate);
                WriteValue(writer, "Male codes", config.MaleCodes);
                WriteValue(writer, "Female codes", config.FemaleCodes);
                WriteValue(writer, "Other sex codes", config.OtherSexCodes);
                WriteValue(writer, "Unknown sex codes", config.UnknownSexCodes);
                WriteValue(writer, "Ignored sex codes", config.IgnoredSexCodes);
                WriteValue(writer, "Positive test codes", config.BetaPositiveCodes);
                WriteValue(writer, "Negative test codes", config.BetaNegativeCodes);
                WriteValue(writer, "CLSI guideline codes", JoinCodes(config.CLSI_GuidelineCodes));
                WriteValue(writer, "EUCAST guideline codes", JoinCodes(config.EUCAST_GuidelineCodes));
                WriteValue(writer, "SFM guideline codes", JoinCodes(config.SFM_GuidelineCodes));
                WriteValue(writer, "Ignored guideline codes", JoinCodes(config.Ignored_GuidelineCodes));
                writer.WriteLine();

                WriteFileStructure(writer, ImportFileSection, config.ImportFile);
                WriteFileStructure(writer, ExportFileSection, config.ExportFile);

                WriteDictionary(writer, "[" + LocationDictionarySection + "]", "Dictionary", config.LocationDictionary, true, null);
                WriteDictionary(writer, "[" + SpecimenDictionarySection + "]", "Dictionary", config.SpecimenDictionary, true, null);
                WriteDictionary(writer, "[" + OrganismDictionarySection + "]", "Dictionary", config.OrganismDictionary, true, null);
                WriteDictionary(writer, "[" + AntibioticDictionarySection + "]", "Dictionary", config.AntibioticDictionary, true, null);

                for (int i = 1; i < fields.Length; i++)
                {
                    WriteField(writer, i, fields[i]);
                }

                for (int i = 1; i < criteria.Length; i++)
                {
                    WriteCriterion(writer, i, criteria[i]);
                }

                for (int i = 1; i < drugs.Length; i++)
                {
                    WriteDrug(writer, i, drugs[i]);
                }

                // The code sections come last, each written like CodeFileLibrary's own: only
                // when it has a type, a file or codes.
                for (int i = 1; i < fields.Length; i++)
                {
                    string dbName = fields[i].ExportField.dbName;
                    if (string.IsNullOrEmpty(dbName))
                    {
                        continue;
                    }

                    existingCodes.TryGetValue(CodeListSection + dbName, out var listCodes);
                    existingCodes.TryGetValue(CodeDictionarySection + dbName, out var dictionaryCodes);
                    WriteCodeSection(writer, "[" + CodeListSection + dbName + "]", "List", fields[i].ExportField.CodeList, listCodes);
                    WriteCodeSection(writer, "[" + CodeDictionarySection + dbName + "]", "Dictionary", fields[i].ExportField.CodeDictionary, dictionaryCodes);
                }
            }
        }

        /// <summary>
        /// Reads a configuration written by SaveConfigurationFile into the four ref arguments
        /// (the arrays one-based, slot 0 empty), and sets the configuration's file path and name
        /// from path. Returns false, leaving the arguments as they were, when the file is missing,
        /// cannot be read or has no configuration section.
        /// </summary>
        public static bool ReadConfigurationFile(string path, ref Type_BacLinkConfiguration config, ref Type_ImportExportFields[] fields, ref Criteria[] criteria, ref Type_ImportAntibioticFields[] drugs)
        {
            List<Section> sections;
            try
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    return false;
                }

                sections = ReadSections(path);
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            var main = sections.FirstOrDefault(s => s.Name.Equals(ConfigurationSection, StringComparison.OrdinalIgnoreCase));
            if (main == null)
            {
                return false;
            }

            var newConfig = new Type_BacLinkConfiguration();
            int split = Math.Max(path.LastIndexOf('\\'), path.LastIndexOf('/')) + 1;
            newConfig.ConfigurationFilePath = path.Substring(0, split);
            newConfig.ConfigurationFileName = path.Substring(split);
            newConfig.CountryCode = main.Text("Country code");
            newConfig.LaboratoryCode = main.Text("Laboratory code");
            newConfig.LaboratoryName = main.Text("Laboratory name");
            newConfig.NhsnLaboratory = main.Flag("NHSN laboratory");
            newConfig.UseAntibioticDictionary = main.Flag("Use antibiotic dictionary");
            newConfig.DictionaryFileCodePage = main.Number("Dictionary file code page");
            newConfig.SupplementalDataFieldList = main.Text("Supplemental data field list");
            newConfig.DiskZeroIsSixMM = main.Flag("Disk zero is 6 mm");
            newConfig.IfRepeatAntibioticThenNewIsolate = main.Flag("Repeated antibiotic starts a new isolate");
            newConfig.MaleCodes = main.Text("Male codes");
            newConfig.FemaleCodes = main.Text("Female codes");
            newConfig.OtherSexCodes = main.Text("Other sex codes");
            newConfig.UnknownSexCodes = main.Text("Unknown sex codes");
            newConfig.IgnoredSexCodes = main.Text("Ignored sex codes");
            newConfig.BetaPositiveCodes = main.Text("Positive test codes");
            newConfig.BetaNegativeCodes = main.Text("Negative test codes");
            newConfig.CLSI_GuidelineCodes = SplitCodes(main.Text("CLSI guideline codes"));
            newConfig.EUCAST_GuidelineCodes = SplitCodes(main.Text("EUCAST guideline codes"));
            newConfig.SFM_GuidelineCodes = SplitCodes(main.Text("SFM guideline codes"));
            newConfig.Ignored_GuidelineCodes = SplitCodes(main.Text("Ignored guideline codes"));

            Section Find(string name) => sections.FirstOrDefault(s => s.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) ?? new Section(name);
            newConfig.ImportFile = ReadFileStructure(Find(ImportFileSection));
            newConfig.ExportFile = ReadFileStructure(Find(ExportFileSection));
            newConfig.LocationDictionary = ReadDictionary(Find(LocationDictionarySection), true);
            newConfig.SpecimenDictionary = ReadDictionary(Find(SpecimenDictionarySection), true);
            newConfig.OrganismDictionary = ReadDictionary(Find(OrganismDictionarySection), true);
            newConfig.AntibioticDictionary = ReadDictionary(Find(AntibioticDictionarySection), true);

            var fieldSections = Numbered(sections, FieldSection);
            var newFields = new Type_ImportExportFields[fieldSections.Count + 1];
            for (int i = 1; i < newFields.Length; i++)
            {
                newFields[i] = ReadField(fieldSections[i - 1]);
                newFields[i].ExportField.CodeList = ReadCodeSection(sections, CodeListSection, newFields[i].ExportField.dbName, i);
                newFields[i].ExportField.CodeDictionary = ReadCodeSection(sections, CodeDictionarySection, newFields[i].ExportField.dbName, i);
            }

            var criterionSections = Numbered(sections, CriterionSection);
            var newCriteria = new Criteria[criterionSections.Count + 1];
            for (int i = 1; i < newCriteria.Length; i++)
            {
                newCriteria[i] = ReadCriterion(criterionSections[i - 1]);
            }

            var drugSections = Numbered(sections, AntibioticSection);
            var newDrugs = new Type_ImportAntibioticFields[drugSections.Count + 1];
            for (int i = 1; i < newDrugs.Length; i++)
            {
                newDrugs[i] = ReadDrug(drugSections[i - 1]);
            }

            config = newConfig;
            fields = newFields;
            criteria = newCriteria;
            drugs = newDrugs;
            return true;
        }

        #region Sections

        /// <summary>
        /// One section of the file: its name (the header without brackets), its settings and, for
        /// code list and code dictionary sections, its code lines as written.
        /// </summary>
        private sealed class Section
        {
            /// <summary>The section header without brackets.</summary>
            public readonly string Name;
            /// <summary>The section's settings by key, the key case ignored.</summary>
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            /// <summary>The code lines of a code section, as written.</summary>
            public readonly List<string> Codes = new List<string>();

            /// <summary>An empty section of the given name.</summary>
            public Section(string name)
            {
                Name = name;
            }

            /// <summary>Whether this is a code list or code dictionary section.</summary>
            public bool IsCodeSection =>
                Name.StartsWith(CodeListSection.Trim(), StringComparison.OrdinalIgnoreCase) ||
                Name.StartsWith(CodeDictionarySection.Trim(), StringComparison.OrdinalIgnoreCase);

            /// <summary>The setting's text; "" when it is not set.</summary>
            public string Text(string key) => Values.TryGetValue(key, out var value) ? value : string.Empty;

            /// <summary>The setting as an integer; 0 when not set or not a number.</summary>
            public int Number(string key) => int.TryParse(Text(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) ? n : 0;

            /// <summary>Whether the setting is YES, TRUE or 1, in any case.</summary>
            public bool Flag(string key) => new[] { "YES", "TRUE", "1" }.Contains(Text(key).ToUpperInvariant());

            /// <summary>The setting as a date; default when not set or not a date.</summary>
            public DateTime Date(string key) =>
                DateTime.TryParse(Text(key), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d) ? d : default;
        }

        /// <summary>
        /// Reads every section of the file. The legacy header '[Error checking: X]' is read as
        /// '[Code list: X]', as CodeFileLibrary does.
        /// </summary>
        private static List<Section> ReadSections(string path)
        {
            var sections = new List<Section>();
            Section current = null;
            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Trim();
                if (line.Length == 0)
                {
                    continue;
                }

                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string name = line.Substring(1, line.Length - 2).Trim();
                    if (name.StartsWith("Error checking:", StringComparison.OrdinalIgnoreCase))
                    {
                        name = CodeListSection + name.Substring("Error checking:".Length).Trim();
                    }
                    else if (name.StartsWith(CodeListSection.Trim(), StringComparison.OrdinalIgnoreCase) || name.StartsWith(CodeDictionarySection.Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        // One space after the colon, so the names compare with those written.
                        int colon = name.IndexOf(':');
                        name = name.Substring(0, colon + 1) + " " + name.Substring(colon + 1).Trim();
                    }

                    current = new Section(name);
                    sections.Add(current);
                    continue;
                }

                if (current == null)
                {
                    continue;
                }

                int equals = line.IndexOf('=');
                string key = equals > 0 ? line.Substring(0, equals).Trim() : string.Empty;
                // In a code section, a line with a comma that is not one of the settings is a
                // code line (two values for a list, three for a dictionary).
                if (current.IsCodeSection && line.Contains(",") && !s_codeSectionKeys.Contains(key))
                {
                    current.Codes.Add(line);
                }
                else if (equals > 0)
                {
                    current.Values[key] = Unquote(line.Substring(equals + 1).Trim());
                }
            }

            return sections;
        }

        /// <summary>
        /// The sections whose name is prefix followed by a number, in the order of those numbers.
        /// </summary>
        private static List<Section> Numbered(List<Section> sections, string prefix)
        {
            return sections
                .Where(s => s.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && int.TryParse(s.Name.Substring(prefix.Length), out _))
                .OrderBy(s => int.Parse(s.Name.Substring(prefix.Length), CultureInfo.InvariantCulture))
                .ToList();
        }

        /// <summary>
        /// Writes 'key = value'; a value with leading or trailing blanks, or starting with a
        /// quote, is enclosed in double quotes so that reading it back keeps it whole.
        /// </summary>
        private static void WriteValue(TextWriter writer, string key, string value)
        {
            value ??= string.Empty;
            if (value.Length > 0 && (value.Trim().Length != value.Length || value.StartsWith("\"")))
            {
                value = "\"" + value + "\"";
            }

            writer.WriteLine(key + " = " + value);
        }

        private static void WriteValue(TextWriter writer, string key, int value)
        {
            writer.WriteLine(key + " = " + value.ToString(CultureInfo.InvariantCulture));
        }

        private static void WriteValue(TextWriter writer, string key, long value)
        {
            writer.WriteLine(key + " = " + value.ToString(CultureInfo.InvariantCulture));
        }

        private static void WriteValue(TextWriter writer, string key, bool value)
        {
            writer.WriteLine(key + " = " + (value ? "Yes" : "No"));
        }

        private static void WriteValue(TextWriter writer, string key, DateTime value)
        {
            writer.WriteLine(key + " = " + value.ToString("o", CultureInfo.InvariantCulture));
        }

        /// <summary>Removes the double quotes WriteValue put around a value.</summary>
        private static string Unquote(string value)
        {
            return value.Length >= 2 && value.StartsWith("\"") && value.EndsWith("\"") ? value.Substring(1, value.Length - 2) : value;
        }

        /// <summary>
        /// Joins codes with commas; a code holding a comma or a quote is quoted, its quotes
        /// doubled.
        /// </summary>
        private static string JoinCodes(IEnumerable<string> codes)
        {
            return string.Join(",", codes.Select(c => c.Contains(",") || c.Contains("\"") ? "\"" + c.Replace("\"", "\"\"") + "\"" : c));
        }

        /// <summary>Splits a list written by JoinCodes back into its codes.</summary>
        private static HashSet<string> SplitCodes(string text)
        {
            var codes = new HashSet<string>();
            var code = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"' && quoted && i + 1 < text.Length && text[i + 1] == '"')
                {
                    code.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (c == ',' && !quoted)
                {
                    codes.Add(code.ToString());
                    code.Clear();
                }
                else
                {
                    code.Append(c);
                }
            }

            if (text.Length > 0)
            {
                codes.Add(code.ToString());
            }

            return codes;
        }

        #endregion Sections

        #region File structure and dictionaries

        private static void WriteFileStructure(TextWriter writer, string sectionName, Type_ImportFileStructure file)
        {
            writer.WriteLine("[" + sectionName + "]");
            WriteValue(writer, "File format", file.FileFormat);
            WriteValue(writer, "File location", file.DataFileLocation);
            WriteValue(writer, "File name", file.DataFileName);
            WriteValue(writer, "Table name", file.DataTableName);
            WriteValue(writer, "File origin", file.FileOrigin);
            WriteValue(writer, "Code page", file.CodePage);
            WriteValue(writer, "Field delimiter", file.FieldDelimiter);
            WriteValue(writer, "Header", file.Header);
            WriteValue(writer, "Single rows", file.SingleRows);
            WriteValue(writer, "Variable antibiotic sequence", file.VariableSequence);
            WriteValue(writer, "Multiple methods per line", file.MultipleMethodsPerLine);
            WriteValue(writer, "Antibiotic results", file.HasAntibioticResults);
            WriteValue(writer, "Test methods", GetTestMethodString(file.MethodTested, true));
            WriteValue(writer, "Test guidelines", file.TestGuidelines);
            WriteValue(writer, "Excel start column", file.ExcelStartColumn);
            WriteValue(writer, "Excel start row", file.ExcelStartRow);
            WriteValue(writer, "Proprietary", file.Proprietary);
            WriteValue(writer, "Proprietary fixed", file.ProprietaryFixed);
            WriteValue(writer, "Any criterion", file.FilterOrCriteria);
            writer.WriteLine();
        }

        private static Type_ImportFileStructure ReadFileStructure(Section section)
        {
            var file = new Type_ImportFileStructure
            {
                FileFormat = section.Text("File format"),
                DataFileLocation = section.Text("File location"),
                DataFileName = section.Text("File name"),
                DataTableName = section.Text("Table name"),
                FileOrigin = section.Text("File origin"),
                CodePage = section.Number("Code page"),
                FieldDelimiter = section.Text("Field delimiter"),
                Header = section.Flag("Header"),
                SingleRows = section.Flag("Single rows"),
                VariableSequence = section.Flag("Variable antibiotic sequence"),
                MultipleMethodsPerLine = section.Flag("Multiple methods per line"),
                HasAntibioticResults = section.Flag("Antibiotic results"),
                TestGuidelines = section.Text("Test guidelines"),
                ExcelStartColumn = section.Text("Excel start column"),
                ExcelStartRow = section.Number("Excel start row"),
                Proprietary = section.Flag("Proprietary"),
                ProprietaryFixed = section.Flag("Proprietary fixed"),
                FilterOrCriteria = section.Flag("Any criterion")
            };
            file.Initialize();
            var methods = section.Text("Test methods").ToUpperInvariant().Split(',').Select(m => m.Trim()).ToList();
            for (int i = 0; i < s_testMethodKeys.Length; i++)
            {
                file.MethodTested[i] = methods.Contains(s_testMethodKeys[i]);
            }

            return file;
        }

        /// <summary>
        /// Writes a dictionary's settings under header, with the keys CodeFileLibrary reads
        /// ('List type' or 'Dictionary type', 'File', 'File format', 'Original code field',
        /// 'CALNEVIO Code field', 'Description field') and those it passes over. The four
        /// configuration dictionaries also keep the field they serve (withField); a code section
        /// takes its field from its header. codes are written after the settings, then a blank
        /// line.
        /// </summary>
        private static void WriteDictionary(TextWriter writer, string header, string typeWord, DictionaryInfo info, bool withField, List<string> codes)
        {
            writer.WriteLine(header);
            WriteValue(writer, typeWord + " type", info.DictListType);
            if (!string.IsNullOrEmpty(info.DictFilePath) || !string.IsNullOrEmpty(info.DictFileName))
            {
                WriteValue(writer, "File", info.DictFilePath + info.DictFileName);
            }

            WriteValue(writer, "File format", info.DictFileFormat);
            if (withField)
            {
                WriteValue(writer, "Field name", info.DictFieldName);
                WriteValue(writer, "Field number", info.DictFieldNumber);
            }

            WriteValue(writer, "Original code field", info.DictFieldNameLocalCode);
            WriteValue(writer, "CALNEVIO Code field", info.DictFieldNameCalnevioCode);
            WriteValue(writer, "Description field", info.DictFieldNameDescription);
            WriteValue(writer, "Code field length", info.DictFieldNameCalnevioCodeMaxLength);
            WriteValue(writer, "File name base", info.DictFileNameBase);
            WriteValue(writer, "Version", info.DictVersion);
            if (codes != null)
            {
                foreach (string line in codes)
                {
                    writer.WriteLine(line);
                }
            }

            writer.WriteLine();
        }

        /// <summary>
        /// Writes one field's code list or code dictionary section, unless it has no type, no
        /// file and no codes.
        /// </summary>
        private static void WriteCodeSection(TextWriter writer, string header, string typeWord, DictionaryInfo info, List<string> codes)
        {
            if (!string.IsNullOrEmpty(info.DictListType) || !string.IsNullOrEmpty(info.DictFileName) || codes != null)
            {
                WriteDictionary(writer, header, typeWord, info, false, codes);
            }
        }

        private static DictionaryInfo ReadDictionary(Section section, bool withField)
        {
            var info = new DictionaryInfo
            {
                // Legacy key as CodeFileLibrary reads it.
                DictListType = FirstText(section, "List type", "Dictionary type", "Valid entry method").ToUpperInvariant(),
                DictFileFormat = section.Text("File format").ToUpperInvariant(),
                DictFieldNameLocalCode = section.Text("Original code field"),
                DictFieldNameCalnevioCode = FirstText(section, "CALNEVIO Code field", "Code field", "Valid code field"),
                DictFieldNameDescription = FirstText(section, "Description field", "Valid text field"),
                DictFieldNameCalnevioCodeMaxLength = section.Number("Code field length"),
                DictFileNameBase = section.Text("File name base"),
                DictVersion = section.Text("Version")
            };
            if (info.DictListType == "NONE")
            {
                info.DictListType = string.Empty;
            }

            string file = FirstText(section, "File", "Valid entry file");
            int split = Math.Max(file.LastIndexOf('\\'), file.LastIndexOf('/')) + 1;
            info.DictFilePath = file.Substring(0, split);
            info.DictFileName = file.Substring(split);
            if (withField)
            {
                info.DictFieldName = section.Text("Field name");
                info.DictFieldNumber = section.Number("Field number");
            }

            return info;
        }

        /// <summary>
        /// The settings of a field's code list or code dictionary section, stamped with the
        /// field's name and number as the field table keeps them; empty settings when the file
        /// has no such section.
        /// </summary>
        private static DictionaryInfo ReadCodeSection(List<Section> sections, string prefix, string dbName, int fieldNumber)
        {
            var section = sections.FirstOrDefault(s => s.Name.Equals(prefix + dbName, StringComparison.OrdinalIgnoreCase));
            var info = section == null ? new DictionaryInfo() : ReadDictionary(section, false);
            info.DictFieldName = dbName;
            info.DictFieldNumber = fieldNumber;
            return info;
        }

        private static string FirstText(Section section, params string[] keys)
        {
            return keys.Select(section.Text).FirstOrDefault(v => v.Length > 0) ?? string.Empty;
        }

        #endregion File structure and dictionaries

        #region Fields, criteria and antibiotics

        private static void WriteField(TextWriter writer, int number, Type_ImportExportFields field)
        {
            writer.WriteLine("[" + FieldSection + number.ToString(CultureInfo.InvariantCulture) + "]");
            var export = field.ExportField;
            WriteValue(writer, "Field name", export.dbName);
            WriteValue(writer, "Field type", export.dbType);
            WriteValue(writer, "Field length", export.dbLength);
            WriteValue(writer, "Description", export.Description);
            WriteValue(writer, "Indexed", export.Indexed);
            var import = field.ImportField;
            WriteValue(writer, "Local field name", import.LocalFieldName);
            WriteValue(writer, "Local field number", import.LocalFieldNumber);
            WriteValue(writer, "Second local field name", import.LocalFieldTwoName);
            WriteValue(writer, "Second local field number", import.LocalFieldTwoNumber);
            WriteValue(writer, "Third local field name", import.LocalFieldThreeName);
            WriteValue(writer, "Third local field number", import.LocalFieldThreeNumber);
            WriteValue(writer, "Start position", import.LocalStartPosition);
            WriteValue(writer, "Length", import.LocalFieldLength);
            WriteValue(writer, "Fixed value", import.LocalFixedValue);
            WriteValue(writer, "CALNEVIO description", import.CalnevioDescription);
            WriteValue(writer, "Include in display", import.IncludeInDisplay);
            WriteValue(writer, "Include in export", import.IncludeInExport);
            var date = import.DateField;
            WriteValue(writer, "Date format", date.DateFormat);
            WriteValue(writer, "Date delimiter", date.DateDelimiter);
            WriteValue(writer, "Day position", date.DayPosition);
            WriteValue(writer, "Month position", date.MonthPosition);
            WriteValue(writer, "Year position", date.YearPosition);
            WriteValue(writer, "Four-digit year", date.HasCentury);
            WriteValue(writer, "Recent years", date.RecentYears);
            WriteValue(writer, "Valid date format", date.ValidFormat);
            writer.WriteLine();
        }

        private static Type_ImportExportFields ReadField(Section section)
        {
            var field = new Type_ImportExportFields();
            field.ExportField.dbName = section.Text("Field name");
            field.ExportField.dbType = section.Text("Field type");
            field.ExportField.dbLength = section.Number("Field length");
            field.ExportField.Description = section.Text("Description");
            field.ExportField.Indexed = section.Flag("Indexed");
            ref var import = ref field.ImportField;
            import.LocalFieldName = section.Text("Local field name");
            import.LocalFieldNumber = section.Number("Local field number");
            import.LocalFieldTwoName = section.Text("Second local field name");
            import.LocalFieldTwoNumber = section.Number("Second local field number");
            import.LocalFieldThreeName = section.Text("Third local field name");
            import.LocalFieldThreeNumber = section.Number("Third local field number");
            import.LocalStartPosition = section.Number("Start position");
            import.LocalFieldLength = section.Number("Length");
            import.LocalFixedValue = section.Text("Fixed value");
            import.CalnevioDescription = section.Text("CALNEVIO description");
            import.IncludeInDisplay = section.Flag("Include in display");
            import.IncludeInExport = section.Flag("Include in export");
            ref var date = ref import.DateField;
            date.DateFormat = section.Text("Date format");
            date.DateDelimiter = section.Text("Date delimiter");
            date.DayPosition = section.Number("Day position");
            date.MonthPosition = section.Number("Month position");
            date.YearPosition = section.Number("Year position");
            date.HasCentury = section.Flag("Four-digit year");
            date.RecentYears = section.Flag("Recent years");
            date.ValidFormat = section.Flag("Valid date format");
            return field;
        }

        private static void WriteCriterion(TextWriter writer, int number, Criteria criterion)
        {
            writer.WriteLine("[" + CriterionSection + number.ToString(CultureInfo.InvariantCulture) + "]");
            WriteValue(writer, "Field number", criterion.VariableFieldNumber);
            WriteValue(writer, "Exclude", criterion.ExcludeIsolate);
            WriteValue(writer, "Values", criterion.TextValues);
            WriteValue(writer, "Start text", criterion.StartTextRange);
            WriteValue(writer, "End text", criterion.EndTextRange);
            WriteValue(writer, "Start age", criterion.StartAge);
            WriteValue(writer, "End age", criterion.EndAge);
            WriteValue(writer, "Start date", criterion.StartDate);
            WriteValue(writer, "End date", criterion.EndDate);
            WriteValue(writer, "Display text", criterion.DisplayText);
            WriteValue(writer, "Display text (English)", criterion.DisplayTextEnglish);
            writer.WriteLine();
        }

        private static Criteria ReadCriterion(Section section)
        {
            return new Criteria
            {
                VariableFieldNumber = section.Number("Field number"),
                ExcludeIsolate = section.Flag("Exclude"),
                TextValues = section.Text("Values"),
                StartTextRange = section.Text("Start text"),
                EndTextRange = section.Text("End text"),
                StartAge = section.Text("Start age"),
                EndAge = section.Text("End age"),
                StartDate = section.Date("Start date"),
                EndDate = section.Date("End date"),
                DisplayText = section.Text("Display text"),
                DisplayTextEnglish = section.Text("Display text (English)")
            };
        }

        private static void WriteDrug(TextWriter writer, int number, Type_ImportAntibioticFields drug)
        {
            writer.WriteLine("[" + AntibioticSection + number.ToString(CultureInfo.InvariantCulture) + "]");
            WriteValue(writer, "Name field", drug.DrugNameField);
            WriteValue(writer, "Name field number", drug.DrugNameFieldNumber);
            WriteValue(writer, "Name start position", drug.DrugNameStartPosition);
            WriteValue(writer, "Name length", drug.DrugNameLength);
            WriteValue(writer, "Second name field", drug.DrugNameTwoField);
            WriteValue(writer, "Second name field number", drug.DrugNameTwoFieldNumber);
            WriteValue(writer, "Third name field", drug.DrugNameThreeField);
            WriteValue(writer, "Third name field number", drug.DrugNameThreeFieldNumber);
            WriteValue(writer, "Result field", drug.DrugResultField);
            WriteValue(writer, "Result field number", drug.DrugResultFieldNumber);
            WriteValue(writer, "Result start position", drug.DrugResultStartPosition);
            WriteValue(writer, "Result length", drug.DrugResultLength);
            WriteValue(writer, "Interpretation field", drug.DrugQualResultField);
            WriteValue(writer, "Interpretation field number", drug.DrugQualResultFieldNumber);
            WriteValue(writer, "Interpretation start position", drug.DrugQualResultStartPosition);
            WriteValue(writer, "Interpretation length", drug.DrugQualResultLength);
            WriteValue(writer, "MIC modifier field", drug.DrugMicModifierFieldName);
            WriteValue(writer, "MIC modifier field number", drug.DrugMicModifierFieldNumber);
            WriteValue(writer, "MIC modifier start position", drug.DrugMicModifierStartPosition);
            WriteValue(writer, "MIC modifier length", drug.DrugMicModifierLength);
            WriteValue(writer, "CALNEVIO code", drug.DrugCalnevioCode);
            WriteValue(writer, "Potency", drug.DrugCalnevioPotency);
            WriteValue(writer, "Test method", drug.DrugTestMethod);
            writer.WriteLine();
        }

        private static Type_ImportAntibioticFields ReadDrug(Section section)
        {
            return new Type_ImportAntibioticFields
            {
                DrugNameField = section.Text("Name field"),
                DrugNameFieldNumber = section.Number("Name field number"),
                DrugNameStartPosition = section.Number("Name start position"),
                DrugNameLength = section.Number("Name length"),
                DrugNameTwoField = section.Text("Second name field"),
                DrugNameTwoFieldNumber = section.Number("Second name field number"),
                DrugNameThreeField = section.Text("Third name field"),
                DrugNameThreeFieldNumber = section.Number("Third name field number"),
                DrugResultField = section.Text("Result field"),
                DrugResultFieldNumber = section.Number("Result field number"),
                DrugResultStartPosition = section.Number("Result start position"),
                DrugResultLength = section.Number("Result length"),
                DrugQualResultField = section.Text("Interpretation field"),
                DrugQualResultFieldNumber = section.Number("Interpretation field number"),
                DrugQualResultStartPosition = section.Number("Interpretation start position"),
                DrugQualResultLength = section.Number("Interpretation length"),
                DrugMicModifierFieldName = section.Text("MIC modifier field"),
                DrugMicModifierFieldNumber = section.Number("MIC modifier field number"),
                DrugMicModifierStartPosition = section.Number("MIC modifier start position"),
                DrugMicModifierLength = section.Number("MIC modifier length"),
                DrugCalnevioCode = section.Text("CALNEVIO code"),
                DrugCalnevioPotency = section.Text("Potency"),
                DrugTestMethod = section.Number("Test method")
            };
        }

        #endregion Fields, criteria and antibiotics
    }
}
