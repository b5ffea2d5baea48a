/*
 * The library's code lookups: the name of an organism code in the organisms table, the first
 * search text for the organism-matching dialog, and the display name of an antibiotic. The table
 * loaders and column definitions are in CodeLookup.Loaders.cs; BacLink.CodeLookup derives from
 * this class, so program and library code reach these members under either name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TorroTec.DataManipulation;

namespace TorroTec
{
    /// <summary>
    /// Static lookups over the reference tables; the class is not static so that the program's
    /// CodeLookup can extend it.
    /// </summary>
    public partial class CodeLookup
    {
        /// <summary>
        /// Looks the organism's code up in the OrgCode column of the organisms table, trimmed and
        /// ignoring case, and on a match sets its Name from the Organism column of the first
        /// matching row. A blank code, or no table, matches nothing.
        /// </summary>
        /// <param name="organism">The organism whose Code is looked up; its Name is set on a match.</param>
        /// <param name="organismsTable">The organisms table of the current edition and language.</param>
        /// <returns>True if the code was found.</returns>
        public static bool MatchOrganism(ref Organism organism, DataTable organismsTable)
        {
            if (organismsTable == null || string.IsNullOrWhiteSpace(organism.Code))
            {
                return false;
            }

            string code = organism.Code.Trim();
            string codeColumn = OrganismColumns.OrgCode.ColumnName;
            foreach (DataRow row in organismsTable.Rows)
            {
                if (string.Equals(CellText(row[codeColumn]).Trim(), code, StringComparison.OrdinalIgnoreCase))
                {
                    organism.Name = CellText(row[OrganismColumns.Organism.ColumnName]);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Picks the search text that the organism dialog starts with. The words of initialString
        /// are taken in order, and each is kept only if the organisms table still has a row
        /// matching all the kept words, by the dialog's own rule: every word is the start of some
        /// word of the row's code or name, ignoring case and accents. So for "STAPH AUREUS MRSA"
        /// the result is "STAPH AUREUS" when no organism name has a word starting with MRSA, and
        /// an empty string (all rows shown) when no word matches at all.
        /// </summary>
        /// <param name="initialString">The local code, with punctuation already turned into spaces.</param>
        /// <param name="organismsTable">The table the dialog's grid shows.</param>
        /// <param name="codeColumn">The name of the organism code column.</param>
        /// <param name="nameColumn">The name of the organism name column.</param>
        /// <returns>The search text, words separated by single spaces.</returns>
        public static string DetermineInitialSearchString(string initialString, DataTable organismsTable, string codeColumn, string nameColumn)
        {
            List<List<string>> rowWords = organismsTable.Rows.Cast<DataRow>()
                .Select(row => string.Join(" ", CellText(row[codeColumn]), CellText(row[nameColumn]))
                    .Replace("(", string.Empty)
                    .Replace(")", string.Empty)
                    .Replace("-", " ")
                    .Replace("/", " ")
                    .Split(' ')
                    .Distinct()
                    .ToList())
                .ToList();

            var kept = new List<string>();
            foreach (string word in (initialString ?? string.Empty).Split(' ').Where(w => !string.IsNullOrWhiteSpace(w)).Distinct())
            {
                var candidate = kept.Concat(new[] { word }).ToList();
                if (rowWords.Any(words => candidate.All(term => words.Any(component => StartsWithTerm(component, term)))))
                {
                    kept = candidate;
                }
            }
            return string.Join(" ", kept);
        }

        /// <summary>
        /// Builds the name shown for an antibiotic in the value lists: the name, then the potency
        /// when there is one, then the guidelines in brackets when there are any. For example
        /// Amikacin, CLSI and 30 give "Amikacin 30 (CLSI)", and Colistin with neither gives
        /// "Colistin".
        /// </summary>
        /// <param name="antibioticName">The (translated) antibiotic name.</param>
        /// <param name="guidelines">The guidelines the entry belongs to, such as CLSI.</param>
        /// <param name="potency">The disk potency, as written in the antibiotics table.</param>
        /// <returns>The display name.</returns>
        public static string MakeFullAntibioticName(string antibioticName, string guidelines, string potency)
        {
            string fullName = (antibioticName ?? string.Empty).Trim();
            if (!string.IsNullOrWhiteSpace(potency))
            {
                fullName += " " + potency.Trim();
            }
            if (!string.IsNullOrWhiteSpace(guidelines))
            {
                fullName += " (" + guidelines.Trim() + ")";
            }
            return fullName;
        }

        /// <summary>
        /// A cell's text; null and DBNull give an empty string.
        /// </summary>
        private static string CellText(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        /// <summary>
        /// True when component begins with term, ignoring case and accents in the current culture.
        /// </summary>
        private static bool StartsWithTerm(string component, string term)
        {
            return term.Length <= component.Length &&
                string.Compare(component.Substring(0, term.Length), term, CultureInfo.CurrentCulture,
                    CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) == 0;
        }
    }
}
