/*
 * Builds the standard specimen list for a country in the chosen specimen language. The list is
 * Specimens.xml in the language folder: one Specimen element per specimen type, with its type
 * group number, English code and name, whether it is on the short list and whether it stands for
 * its group, and optionally the countries (ISO codes separated by spaces) it is limited to. A
 * Translation child element gives the code and name in one culture, for example
 * <Translation Culture="fr-FR" Code="sa" Name="Sang" />; without one the English is used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TorroTec
{
    /// <summary>
    /// The standard specimen list in the chosen specimen language.
    /// </summary>
    public static class SpecimenTranslator
    {
        private const string SpecimenListFileName = "Specimens.xml";

        private static string s_specimenCulture;

        /// <summary>
        /// Chooses the culture of the specimen codes and names.
        /// </summary>
        public static void SetSpecimenLanguage(string cultureCode)
        {
            s_specimenCulture = cultureCode;
        }

        /// <summary>
        /// The specimens of the list that apply to the country, in file order from index 1; index 0
        /// holds an empty specimen. The code and name are those of the specimen culture where the
        /// list translates them, and the English ones otherwise.
        /// </summary>
        public static Specimen[] GenerateExternalSpecimenList(string countryCode, string languagePath)
        {
            XDocument document = XDocument.Load(Path.Combine(languagePath ?? string.Empty, SpecimenListFileName));
            var specimens = new List<Specimen> { new Specimen() };
            foreach (XElement element in document.Root.Elements("Specimen"))
            {
                string countries = (string)element.Attribute("Countries") ?? string.Empty;
                string[] countryList = countries.Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (countryList.Length > 0 && !countryList.Contains((countryCode ?? string.Empty).Trim(), StringComparer.OrdinalIgnoreCase))
                {
                    continue;
                }
                var specimen = new Specimen
                {
                    SpecimenTypeNumber = (string)element.Attribute("TypeNumber") ?? string.Empty,
                    SpecimenCodeEnglish = (string)element.Attribute("Code") ?? string.Empty,
                    SpecimenNameEnglish = (string)element.Attribute("Name") ?? string.Empty,
                    ShortList = (bool?)element.Attribute("ShortList") ?? false,
                    Primary = (bool?)element.Attribute("Primary") ?? false
                };
                XElement translation = FindTranslation(element);
                specimen.SpecimenCode = (string)translation?.Attribute("Code") ?? specimen.SpecimenCodeEnglish;
                specimen.SpecimenName = (string)translation?.Attribute("Name") ?? specimen.SpecimenNameEnglish;
                specimens.Add(specimen);
            }
            return specimens.ToArray();
        }

        /// <summary>
        /// The specimen's translation for the specimen culture, or else for a culture of the same
        /// language; null when there is none.
        /// </summary>
        private static XElement FindTranslation(XElement specimen)
        {
            if (string.IsNullOrEmpty(s_specimenCulture))
            {
                return null;
            }
            var translations = specimen.Elements("Translation").ToList();
            string language = s_specimenCulture.Split('-')[0];
            return translations.FirstOrDefault(t => string.Equals((string)t.Attribute("Culture"), s_specimenCulture, StringComparison.OrdinalIgnoreCase))
                ?? translations.FirstOrDefault(t => string.Equals(((string)t.Attribute("Culture") ?? string.Empty).Split('-')[0], language, StringComparison.OrdinalIgnoreCase));
        }
    }
}
