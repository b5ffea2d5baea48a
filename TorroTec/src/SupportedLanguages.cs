/*
 * The languages the program can be set to, for the language choice: each culture the runtime
 * knows is listed under its English name with its culture code and its name in its own language.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TorroTec
{
    /// <summary>
    /// The languages offered for the program's texts and reference data.
    /// </summary>
    public static class SupportedLanguages
    {
        /// <summary>
        /// Culture codes of the supported languages.
        /// </summary>
        private static readonly string[] s_cultureCodes = { "en-US", "fr-FR", "es-ES", "pt-BR", "ru-RU", "zh-CN", "vi-VN", "ar-EG" };

        /// <summary>
        /// A new dictionary, keyed by English language name, of (culture code, native name) for
        /// every supported language the runtime knows.
        /// </summary>
        public static Dictionary<string, Tuple<string, string>> GenerateLanguageInfo()
        {
            var languages = new Dictionary<string, Tuple<string, string>>();
            foreach (string code in s_cultureCodes)
            {
                try
                {
                    CultureInfo culture = CultureInfo.GetCultureInfo(code);
                    languages[culture.EnglishName] = new Tuple<string, string>(culture.Name, culture.NativeName);
                }
                catch (CultureNotFoundException)
                {
                    // A culture this runtime does not know is not offered.
                }
            }
            return languages;
        }
    }
}
