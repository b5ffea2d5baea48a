/*
 * Lets the user map one or more local antibiotic codes to a standard antibiotic. It is the generic
 * code dialog over a list built from the antibiotics table: the four test results that are coded
 * like antibiotics (beta-lactamase, ESBL, inducible clindamycin resistance and carbapenem
 * resistance) first, then one entry per row of the table, limited to the rows of the
 * configuration's test guidelines when the table has any. An entry's code is the antibiotic code,
 * followed by the short potency when the caller asks for it (as the antibiotic dictionaries store
 * it), and its name carries the guideline in brackets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TorroTec.TorroTec_Resources;

namespace TorroTec
{
    /// <summary>
    /// Dialog that matches local antibiotic codes to one standard antibiotic; after
    /// DialogResult.OK the caller reads the match through RetrieveResults.
    /// </summary>
    public class BacLinkDefineAntibiotic : BacLinkDefineGenericCode
    {
        /// <summary>
        /// Codes of the test results that are listed with the antibiotics, in the order offered.
        /// </summary>
        private static readonly string[] s_testResultCodes = { "BETA", "ESBL", "INDUC_CLI", "CARBAPENEM" };

        /// <summary>
        /// The antibiotics table rows offered, in the order of the list after the test results.
        /// </summary>
        private readonly DataRow[] _antibioticRows;

        /// <summary>
        /// Offers the antibiotics of antibioticsTable (columns CALNEVIO_ABX_CODE, ANTIBIOTIC,
        /// GUIDELINES, POTENCY) for the given local codes. With withPotency the codes carry the
        /// short potency, as in the CALNEVIO5 code of an antibiotic dictionary. The field array is
        /// not needed to make the choice.
        /// </summary>
        public BacLinkDefineAntibiotic(Type_BacLinkConfiguration bacLinkConfig_, Type_ImportExportFields[] bacLinkFields_, DataTable antibioticsTable, List<string> localAntibioticCodes, bool withPotency)
            : this(SelectRows(antibioticsTable, bacLinkConfig_.ImportFile.TestGuidelines), localAntibioticCodes, withPotency)
        {
        }

        private BacLinkDefineAntibiotic(DataRow[] antibioticRows, List<string> localAntibioticCodes, bool withPotency)
            : base(localAntibioticCodes, MakeCodeList(antibioticRows, withPotency), Resources.Antibiotic)
        {
            _antibioticRows = antibioticRows;
        }

        /// <summary>
        /// Column names of the result table.
        /// </summary>
        public new class ColumnNames
        {
            public static string AbxCodeColumnHeader => BacLinkDefineGenericCode.ColumnNames.CodeColumnHeader;

            public static string AbxNameColumnHeader => BacLinkDefineGenericCode.ColumnNames.DescriptionColumnHeader;
        }

        /// <summary>
        /// The rows of the given guideline when the table has any, otherwise every row.
        /// </summary>
        private static DataRow[] SelectRows(DataTable antibioticsTable, string guidelines)
        {
            DataRow[] rows = antibioticsTable?.Rows.Cast<DataRow>().ToArray() ?? Array.Empty<DataRow>();
            DataRow[] ofGuideline = rows.Where(r => string.Equals(DatabaseHelper.NullSafeString(r["GUIDELINES"]), guidelines, StringComparison.OrdinalIgnoreCase)).ToArray();
            return ofGuideline.Length > 0 ? ofGuideline : rows;
        }

        /// <summary>
        /// The list offered: the test results, then code (with the short potency if asked) and
        /// full name of each antibiotic row.
        /// </summary>
        private static List<Tuple<string, string>> MakeCodeList(DataRow[] antibioticRows, bool withPotency)
        {
            string[] testResultNames = { Resources.BetaLactamase, Resources.ESBL, Resources.InducibleClindamycinResistance, Resources.CarbapenemResistance };
            var codes = s_testResultCodes.Select((c, i) => Tuple.Create(c, testResultNames[i])).ToList();
            foreach (DataRow row in antibioticRows)
            {
                string potency = DatabaseHelper.NullSafeString(row["POTENCY"]);
                string code = DatabaseHelper.NullSafeString(row["CALNEVIO_ABX_CODE"]) + (withPotency ? Misc.MakeShortPotency(ref potency) : string.Empty);
                string name = CodeLookup.MakeFullAntibioticName(DynamicTranslator.Antibiotic(DatabaseHelper.NullSafeString(row["ANTIBIOTIC"])), DatabaseHelper.NullSafeString(row["GUIDELINES"]), potency);
                codes.Add(Tuple.Create(code, name));
            }
            return codes;
        }

        /// <summary>
        /// Hands back the local-code table with the chosen code and name, and in
        /// antibioticsTableRow the index in the antibiotics table of the chosen antibiotic, or -1
        /// for a test result.
        /// </summary>
        public DataTable RetrieveResults(ref int antibioticsTableRow)
        {
            int offered = SelectedCodeIndex - s_testResultCodes.Length;
            antibioticsTableRow = offered >= 0 ? _antibioticRows[offered].Table.Rows.IndexOf(_antibioticRows[offered]) : -1;
            return RetrieveResults();
        }
    }
}
