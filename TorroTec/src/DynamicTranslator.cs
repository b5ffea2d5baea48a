/*
 * Translates the names that come from the reference data (data field descriptions, antibiotic,
 * country and organism names) from English into the culture chosen for each kind. The
 * translations are tab-delimited files in "Dynamic translations" under the language folder, one
 * per kind (DataFields.txt, Antibiotics.txt, Countries.txt, Organisms.txt): the first column holds
 * the English text and each further column, headed by a culture code such as fr-FR, its
 * translation. A text without a translation for the chosen culture, and every text while no
 * culture or the default culture is chosen, comes back unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TorroTec
{
    /// <summary>
    /// Translation of reference-data names into the chosen cultures.
    /// </summary>
    public static class DynamicTranslator
    {
        private const string TranslationsFolder = "Dynamic translations";
        private const string DataFieldsKind = "DataFields";
        private const string AntibioticsKind = "Antibiotics";
        private const string CountriesKind = "Countries";
        private const string OrganismsKind = "Organisms";

        /// <summary>
        /// Kind, then culture column, then English text (any case) to translation. Replaced as a
        /// whole by LoadAllDynamicTranslations, so readers on other threads see the old or the new
        /// set, never a half-loaded one.
        /// </summary>
        private static volatile Dictionary<string, Dictionary<string, Dictionary<string, string>>> s_translations = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

        private static string s_dataFieldsCulture;
        private static string s_antibioticsCulture;
        private static string s_countriesCulture;
        private static string s_organismsCulture;
        /// <summary>
        /// The culture chosen for the code lists; no code list text is translated here.
        /// </summary>
        private static string s_codeListCulture;

        /// <summary>
        /// Chooses the culture of the data field descriptions.
        /// </summary>
        public static void SetDataFieldsCulture(string cultureCode)
        {
            s_dataFieldsCulture = cultureCode;
        }

        /// <summary>
        /// Chooses the culture of the antibiotic names.
        /// </summary>
        public static void SetAntibioticsCulture(string cultureCode)
        {
            s_antibioticsCulture = cultureCode;
        }

        /// <summary>
        /// Chooses the culture of the country names.
        /// </summary>
        public static void SetCountriesCulture(string cultureCode)
        {
            s_countriesCulture = cultureCode;
        }

        /// <summary>
        /// Chooses the culture of the organism names.
        /// </summary>
        public static void SetOrganismsLanguage(string cultureCode)
        {
            s_organismsCulture = cultureCode;
        }

        /// <summary>
        /// Chooses the culture of the code lists.
        /// </summary>
        public static void SetCodeListLanguage(string cultureCode)
        {
            s_codeListCulture = cultureCode;
        }

        /// <summary>
        /// Reads every translation file found under the language folder, replacing the translations
        /// loaded before. A missing folder or file leaves that kind untranslated.
        /// </summary>
        public static void LoadAllDynamicTranslations(string languagePath)
        {
            var translations = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
            foreach (string kind in new[] { DataFieldsKind, AntibioticsKind, CountriesKind, OrganismsKind })
            {
                string path = Path.Combine(languagePath ?? string.Empty, TranslationsFolder, kind + ".txt");
                if (File.Exists(path))
                {
                    translations[kind] = ReadTranslationFile(path);
                }
            }
            s_translations = translations;
        }

        /// <summary>
        /// A data field description in the data fields culture.
        /// </summary>
        public static string DataField(string text)
        {
            return Translate(DataFieldsKind, s_dataFieldsCulture, text);
        }

        /// <summary>
        /// An antibiotic name in the antibiotics culture.
        /// </summary>
        public static string Antibiotic(string text)
        {
            return Translate(AntibioticsKind, s_antibioticsCulture, text);
        }

        /// <summary>
        /// A country name in the countries culture.
        /// </summary>
        public static string Country(string text)
        {
            return Translate(CountriesKind, s_countriesCulture, text);
        }

        /// <summary>
        /// An organism name in the organisms culture.
        /// </summary>
        public static string Organism(string text)
        {
            return Translate(OrganismsKind, s_organismsCulture, text);
        }

        /// <summary>
        /// Looks the English text up in the column of the culture, or else in a column of the same
        /// language (fr-CA finds fr-FR), and returns the text itself when there is no translation.
        /// </summary>
        private static string Translate(string kind, string cultureCode, string text)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(cultureCode) || !s_translations.TryGetValue(kind, out var columns))
            {
                return text;
            }
            if (!columns.TryGetValue(cultureCode, out var column))
            {
                string language = cultureCode.Split('-')[0];
                column = columns.FirstOrDefault(c => string.Equals(c.Key.Split('-')[0], language, StringComparison.OrdinalIgnoreCase)).Value;
            }
            if (column != null && column.TryGetValue(text.Trim(), out string translation) && !string.IsNullOrEmpty(translation))
            {
                return translation;
            }
            return text;
        }

        /// <summary>
        /// Reads one translation file into culture column, then English text to translation.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> ReadTranslationFile(string path)
        {
            var columns = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            string[] lines = File.ReadAllLines(path, Encoding.UTF8);
            if (lines.Length == 0)
            {
                return columns;
            }
            string[] cultures = lines[0].Split('\t').Select(c => c.Trim()).ToArray();
            for (int c = 1; c < cultures.Length; c++)
            {
                columns[cultures[c]] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            }
            foreach (string line in lines.Skip(1))
            {
                string[] fields = line.Split('\t');
                string english = fields[0].Trim();
                if (english.Length == 0)
                {
                    continue;
                }
                for (int c = 1; c < cultures.Length && c < fields.Length; c++)
                {
                    columns[cultures[c]][english] = fields[c].Trim();
                }
            }
            return columns;
        }
    }
}
