/*
 * Builds one table of per-organism, per-drug susceptibility rows from every matching results table
 * in a SQLite file. The constructor stores the thresholds and switches. GenerateProfileDataTable
 * reads each table's column names and asks IsolateQuery for SQL built from TopPart, the optional
 * exclusion rules, BottomPart and a resistance filter. It fills in each table name, joins the
 * per-table queries with UNION ALL and binds one shared set of parameters. The query takes each
 * organism's largest tested count in a table and measures every drug's tested count against it.
 * MapOrganismToProfileName then renames each organism to its profile group.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using TorroTec.TorroTec_Resources;

namespace TorroTec
{
    /// <summary>
    /// An object with specific fields and their string representations to
    /// be the columns in a data table to represent profile data.
    /// </summary>
    public class ProfileGenerator
    {
        /// <summary>
        /// An object with the fields and string representations of the columns
        /// for a data table to represent profile data.
        /// </summary>
        public class ProfileSchema
        {
            #region Static attributes

            /// <summary>
            /// The field name for country in the profile data.
            /// </summary>
            public static string Country { get; private set; } = "Country";

            /// <summary>
            /// The field name for laboratory in the profile data.
            /// </summary>
            public static string Lab { get; private set; } = "Lab";

            /// <summary>
            /// The field name for profile in the profile data.
            /// </summary>
            public static string Profile { get; private set; } = "Profile";

            /// <summary>
            /// The field name for drug code in the profile data.
            /// </summary>
            public static string DrugCode { get; private set; } = "Drug code";

            /// <summary>
            /// The field name for percent intermediate in the profile data.
            /// </summary>
            public static string PercentInt { get; private set; } = "% Int";

            /// <summary>
            /// The field name for tested in the profile data.
            /// </summary>
            public static string Tested { get; private set; } = "Tested";

            /// <summary>
            /// The field name for percent tested in the profile data.
            /// </summary>
            public static string PercentTested { get; private set; } = "% Tested";

            /// <summary>
            /// The field name for the maximum number of times an organism was tested.
            /// </summary>
            public static string MaxNumTested { get; private set; } = "Max Num Tested";

            /// <summary>
            /// The field name for priority in the profile data.
            /// </summary>
            public static string Priority { get; private set; } = "Priority";

            /// <summary>
            /// The field name for include in the profile data.
            /// </summary>
            public static string Include { get; private set; } = "Include";
            #endregion
        }

        #region Properties

        /// <summary>
        /// The database file name that contains the antibiotic organism resistance data
        /// for profile generation.
        /// </summary>
        private string InputDatabase { get; set; }

        /// <summary>
        /// The folder location of the "TEMPLATES" folder. This is where the profile data 
        /// is generated.
        /// </summary>
        private string ConfigFolder { get; set; }

        /// <summary>
        /// The country code.
        /// </summary>
        private string SingleCountryCode { get; set; }

        /// <summary>
        /// The laboratory code.
        /// </summary>
        private string SingleLabCode { get; set; }

        /// <summary>
        /// The minimum percentage of tested antibiotics to profile for an organism to
        /// be considered.
        /// </summary>
        private float MinimumTestedPercentage { get; set; }

        /// <summary>
        /// Maximum percentage of the tested organism intermediate with a drug.
        /// </summary>
        private float MaximumIntermediatePercentage { get; set; }

        /// <summary>
        /// Maximum percentage of the tested organism unknown with a drug.
        /// </summary>
        private float MaximumUnknownPercentage { get; set; }

        /// <summary>
        /// Maximum percentage of organism resistant with a drug.
        /// </summary>
        private float MaximumResistantPercentage { get; set; }

        /// <summary>
        /// Do you want Gram Negative to be profiled with E. coli?
        /// </summary>
        private static bool UseEColiForGramNegative { get; set; }

        /// <summary>
        /// Do you want values like Vancomycin in Enterococcus sp.
        /// or OSSA nafcillin to be excluded from the resistance profile?
        /// </summary>
        private bool UseSpecialExclusionRules { get; set; }

        /// <summary>
        /// True to ignore maximum resistance for OXA/FOX in <i>Staphylococcus aureus ss. aureus</i>.
        /// </summary>
        private bool IgnoreMaxResistanceFor_sau_OXA_FOX { get; set; }

        /// <summary>
        /// The name of the report that configures this process in the .NET CALNEVIO suite.
        /// This reports name also has to match the report file name in the repository.
        /// </summary>
        public static string ProfileGeneratorReportName { get; private set; } = "Resistance profile generation.rpt"; 

        /// <summary>
        /// The SELECT and GROUP BY portions of the query.
        /// </summary>
        private static string TopPart { get; set; } = "SELECT @countryCode AS [" + ProfileSchema.Country + "], @labCode AS [" +
                                                      ProfileSchema.Lab + "], core.[Organisms] AS [" + ProfileSchema.Profile + "], REPLACE(raw.[DRUG_CODE], '.', '_') AS [" +
                                                      ProfileSchema.DrugCode + "], ROUND(raw.[PERC_INT], 1) AS [" + ProfileSchema.PercentInt +
                                                      "], CAST(raw.[NUM_TESTED] AS TEXT) || ' / ' || TRIM(CAST(core.[Max Num Tested] AS TEXT)) AS [" + ProfileSchema.Tested +
                                                      "], ROUND((CAST(raw.[NUM_TESTED] AS REAL) / core.[Max Num Tested]) * 100, 1) AS [" + ProfileSchema.PercentTested +
                                                      "], core.[Max Num Tested] AS [" + ProfileSchema.MaxNumTested +
                                                      "] FROM (SELECT [ORGANISMS], MAX([NUM_TESTED]) AS [Max Num Tested] FROM [{0}] WHERE [ORGANISMS] != @emptyString";

        /// <summary>
        /// A special filter applied.
        /// </summary>
        private static string SpecialExclusionRule { get; set; } = @" AND ([ORGANISMS] NOT IN (@staphAur, @entFaecalis) OR " + 
                                                                    "([ORGANISMS] = @staphAur AND SUBSTR([DRUG_CODE], 1, 3) NOT IN ('OXA', 'FOX')) OR ([ORGANISMS] = @entFaecalis AND SUBSTR([DRUG_CODE], 1, 3) != 'VAN'))";

        /// <summary>
        /// The second special filter applied.
        /// </summary>
        private static string SecondSpecialExclusionRule { get; set; } = @" AND (core.[ORGANISMS] NOT IN (@staphAur, @entFaecalis) OR " +
                                                                         "(core.[ORGANISMS] = @staphAur AND SUBSTR([DRUG_CODE], 1, 3) NOT IN ('OXA', 'FOX')) OR " +
                                                                         "(core.[ORGANISMS] = @entFaecalis AND SUBSTR([DRUG_CODE], 1, 3) != 'VAN'))";
        #endregion

        #region Constructors

        /// <summary>
        /// Instantiates a new <see cref="ProfileGenerator"/>.
        /// </summary>
        /// <param name="inputDatabase_">
        /// The database file name that contains the antibiotic organism resistance data
        /// for profile generation.
        /// </param>
        /// <param name="configFolder_">
        /// The folder location of the "TEMPLATES" folder. This is where the profile data 
        /// is generated.
        /// </param>
        /// <param name="singleCountryCode_">
        /// The country code.
        /// </param>
        /// <param name="singleLabCode_">
        /// The laboratory code.
        /// </param>
        /// <param name="minimumTestedPercentage_">
        /// The minimum percentage of tested antibiotics to profile for an organism to
        /// be considered.
        /// </param>
        /// <param name="maximumIntermediatePercentage_">
        /// Maximum percentage of the tested organism intermediate with a drug.
        /// </param>
        /// <param name="maximumUnknownPercentage_">
        /// Maximum percentage of the tested organism unknown with a drug.
        /// </param>
        /// <param name="maximumResistantPercentage_">
        /// Maximum percentage of organism resistant with a drug.
        /// </param>
        /// <param name="useEColiForGramNegative_">
        /// Do you want Gram Negative to be profiled with E. coli?
        /// </param>
        /// <param name="useSpecialExclusionRules_">
        /// Do you want values like Vancomycin in Enterococcus sp.
        /// or OSSA nafcillin to be excluded from the resistance profile?
        /// </param>
        /// <param name="ignoreMaxResistanceFor_sau_OXA_FOX_">
        /// True to ignore maximum resistance for OXA/FOX in <i>Staphylococcus aureus ss. aureus</i>.
        /// </param>
        public ProfileGenerator(string inputDatabase_, string configFolder_,
                                string singleCountryCode_, string singleLabCode_,
                                float minimumTestedPercentage_, float maximumIntermediatePercentage_,
                                float maximumUnknownPercentage_, float maximumResistantPercentage_,
                                bool useEColiForGramNegative_, bool useSpecialExclusionRules_,
                                bool ignoreMaxResistanceFor_sau_OXA_FOX_)
        {
            InputDatabase = inputDatabase_;
            ConfigFolder = configFolder_;
            SingleCountryCode = singleCountryCode_;
            SingleLabCode = singleLabCode_;
            // The minimum is compared with the tested share multiplied by 100, so it is on a 0 to
            // 100 scale: 80 rather than 0.8.
            MinimumTestedPercentage = minimumTestedPercentage_;
            MaximumIntermediatePercentage = maximumIntermediatePercentage_;
            MaximumUnknownPercentage = maximumUnknownPercentage_;
            MaximumResistantPercentage = maximumResistantPercentage_;
            // UseEColiForGramNegative is static, so constructing any ProfileGenerator overwrites
            // the value that the static MapOrganismToProfileName reads for every instance.
            UseEColiForGramNegative = useEColiForGramNegative_;
            UseSpecialExclusionRules = useSpecialExclusionRules_;
            IgnoreMaxResistanceFor_sau_OXA_FOX = ignoreMaxResistanceFor_sau_OXA_FOX_;
        }
        #endregion

        #region Methods

        /// <summary>
        /// The bottom (WHERE queries) part to the profile generating queries.
        /// </summary>
        /// <param name="fields">
        /// A <see cref="List{String}"/> of fields that exist in a datatable. This 
        /// information is used to determine the query to formulate in order to
        /// access this information.
        /// </param>
        private string BottomPart(List<string> fields)
        {
            // Closes the per-organism subquery opened in TopPart and joins every raw row back to
            // its organism's maximum tested count; the second {0} takes the same table name. A row
            // survives only if its tested count reaches the minimum share of that maximum. With
            // NUM_TESTED 45 and a maximum of 50 the share is 90, which passes a minimum of 80 but
            // not 95. A missing PERC_INT counts as 0.
            var bottomQueryPart = @" GROUP BY [ORGANISMS]) core INNER JOIN [{0}] raw ON raw.[ORGANISMS] = core.[Organisms] WHERE (" +
                                  @"(CAST(raw.[NUM_TESTED] AS REAL) / core.[Max Num Tested]) * 100) >= @minimumTestedPercentage " +
                                  @"AND " +
                                  @"ROUND(COALESCE(raw.[PERC_INT], 0), 1) <= @maximumIntermediate";

            // Not every table has PERC_UNK, so its condition is added only when this table has the
            // column and the SQL never names an absent column.
            if (fields.Contains(@"PERC_UNK"))
            {
                bottomQueryPart += @" AND COALESCE(raw.[PERC_UNK], 0) <= @maximumUnknown";
            }

            // Each always-excluded drug code becomes its own parameter, named @ followed by the
            // code. GenerateProfileDataTable binds parameters built the same way, so both places
            // must keep forming the names identically.
            var drugsToExclude = string.Join(", ", PriorityAlgorithm.AlwaysExcludedDrugs.Select(d => string.Format("@{0}", d)));

            bottomQueryPart += string.Format(" AND raw.[DRUG_CODE1] NOT IN ({0})", drugsToExclude);

            // The text still holds {0} placeholders that the caller fills with string.Format on
            // the whole concatenated query, so no fragment may contain other literal braces.
            return bottomQueryPart;
        }

        /// <summary>
        /// Filters out all the over resistant drugs.
        /// </summary>
        /// <returns>
        /// The query to filter out all the over resistant drugs.
        /// </returns>
        private string FilterOutAllOverResistantDrugs(List<string> fields)
        {
            // Keeps a drug only when its summed non-susceptible percentages stay at or below
            // @maximumResistant, with each missing value counted as 0. For example, PERC_RES 20
            // plus PERC_INT 5 in a table without the optional columns gives 25, which passes a
            // maximum of 30. The optional columns join the sum only when this table has them.
            var filterOutAllOverResistantDrugPart = @" AND (COALESCE(raw.[PERC_RES], 0) + COALESCE(raw.[PERC_INT], 0)";

            if (fields.Contains("PERC_NS"))
            {
                filterOutAllOverResistantDrugPart += @" + COALESCE(raw.[PERC_NS], 0)";
            }

            if (fields.Contains("PERC_NSX"))
            {
                filterOutAllOverResistantDrugPart += @" + COALESCE(raw.[PERC_NSX], 0)";
            }

            if (fields.Contains("PERC_RESX"))
            {
                filterOutAllOverResistantDrugPart += @" + COALESCE(raw.[PERC_RESX], 0)";
            }

            filterOutAllOverResistantDrugPart += @") <= @maximumResistant";
            return filterOutAllOverResistantDrugPart;
        }

        /// <summary>
        /// Filters out all the drugs over the resistance
        /// percentage threshold with some sensitivities.
        /// </summary>
        /// <returns>
        /// The query to filter out all the over resistant drugs with exceptions.
        /// </returns>
        private string FilterOutAllOverResistantDrugsExcept_sau_OXA_FOX(List<string> fields)
        {
            // Computes the same sum as FilterOutAllOverResistantDrugs. The outer parenthesis also
            // adds an OR, so rows for the @staphAur organism whose drug code starts with OXA or
            // FOX pass whatever their resistance.
            var filterOutAllOverResistantDrugPart = @" AND (" + 
                                                    @"(COALESCE(raw.[PERC_RES], 0) + COALESCE(raw.[PERC_INT], 0)";

            if (fields.Contains("PERC_NS"))
            {
                filterOutAllOverResistantDrugPart += @" + COALESCE(raw.[PERC_NS], 0)";
            }

            if (fields.Contains("PERC_NSX"))
            {
                filterOutAllOverResistantDrugPart += @" + COALESCE(raw.[PERC_NSX], 0)";
            }

            if (fields.Contains("PERC_RESX"))
            {
                filterOutAllOverResistantDrugPart += @"+ COALESCE(raw.[PERC_RESX], 0)";
            }

            // The OR sits inside the opening parenthesis, so it widens only this resistance test
            // and leaves the earlier WHERE conditions in force.
            filterOutAllOverResistantDrugPart += @") <= @maximumResistant " +
                                                 @"OR (core.[ORGANISMS] = @staphAur AND " + 
                                                 @"SUBSTR([DRUG_CODE], 1, 3) IN ('OXA', 'FOX')))";
            return filterOutAllOverResistantDrugPart;
        }

        /// <summary>
        /// Given a set of database fields, returns the appropriate resistance
        /// profile generator query for isolates.
        /// </summary>
        /// <param name="fields">
        /// A <see cref="List{String}"/> of fields that exist in a datatable. This 
        /// information is used to determine the query to formulate in order to
        /// access this information.
        /// </param>
        /// <returns>
        /// The appropriate query string for resistance profile generation for isolates.
        /// </returns>
        private string IsolateQuery(List<string> fields)
        {
            // Chooses one of four query layouts from the two switches. SpecialExclusionRule must
            // sit between TopPart and BottomPart, because there it filters the inner per-organism
            // subquery and keeps excluded rows out of Max Num Tested. SecondSpecialExclusionRule
            // goes last to drop the same rows from the outer result.
            if (IgnoreMaxResistanceFor_sau_OXA_FOX)
            {
                if (UseSpecialExclusionRules)
                {
                    return TopPart + SpecialExclusionRule + BottomPart(fields) + FilterOutAllOverResistantDrugsExcept_sau_OXA_FOX(fields) + SecondSpecialExclusionRule;
                }
                else
                {
                    return TopPart + BottomPart(fields) + FilterOutAllOverResistantDrugsExcept_sau_OXA_FOX(fields);
                }
            }

            // Without the exception, every drug is held to the resistance maximum, including OXA
            // and FOX for the @staphAur organism.
            if (UseSpecialExclusionRules)
            {
                return TopPart + SpecialExclusionRule + BottomPart(fields) + FilterOutAllOverResistantDrugs(fields) + SecondSpecialExclusionRule;
            }
            else
            {
                return TopPart + BottomPart(fields) + FilterOutAllOverResistantDrugs(fields);
            }
        }

        /// <summary>
        /// Generates a table that contains profile data, where every row represents a 
        /// country, lab, organism, and drug antiobiotic.
        /// </summary>
        /// <returns>
        /// A <see cref="DataTable"/> that represents profile data.
        /// </returns>
        public DataTable GenerateProfileDataTable()
        {
            // Listing tables, reading schemas and filling the result all happen on this one
            // connection, which the using block disposes on every return path.
            using (var conn = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(InputDatabase, false)))
            {
                conn.Open();
                // get all the RIS tables where perc_res is a field and num_tested is a field.
                var tables = SQLite_Database.GetTables(conn);
                var risTablesAndFields = new Dictionary<string, List<string>>();

                // Collects each matching table with its column names. The names decide, table by
                // table, which optional conditions that table's query text contains.
                DatabaseHelper.GetTablesMatchingPattern(tables, @"[%]RIS")
                    .ForEach(t =>
                 {
                     var f = SQLite_Database.GetTableSchema(conn, t, true);
                     risTablesAndFields.Add(t, f.Select(f1 => f1.Key).ToList());
                 });

                // With no matching table there is nothing to query, and the method returns null
                // rather than an empty table, so callers must check for null.
                if (risTablesAndFields.Count == 0)
                {
                    return null;
                }

                // The idea is to loop over each risTable that meets the criteria, do the same query, and union all the results.
                // "SELECT * FROM VM_04102018_HIS_BACT_RIS union all SELECT * FROM VM_03102018_HIS_BACT_RIS"
                var queries = risTablesAndFields.Select(tableAndFields => string.Format(IsolateQuery(tableAndFields.Value), tableAndFields.Key)).ToList();

                var queryToRun = string.Empty;
                // if there is only one table, it's fine. Otherwise, if there are multilpe tables that meet the criteria,
                // we need to union them.
                if (queries.Count == 1)
                {
                    // A single query can sort on core.[Organisms] directly. Either way, rows are
                    // sorted by country, lab, then organism name as stored, before any renaming.
                    queryToRun = string.Format("{0} ORDER BY [{1}] ASC, [{2}] ASC, core.[Organisms] ASC", queries.First(), ProfileSchema.Country, ProfileSchema.Lab);
                }
                else
                {
                    // With UNION ALL the ORDER BY applies to the combined result, so it refers to
                    // the output column aliases instead of core.[Organisms].
                    queryToRun = string.Format("{0} ORDER BY [{1}] ASC, [{2}] ASC, [{3}] ASC", string.Join(" UNION ALL ", queries), ProfileSchema.Country, ProfileSchema.Lab, ProfileSchema.Profile);
                }

                // All per-table queries run as one command, so one parameter set has to serve
                // every table.
                using (var c = new SQLiteCommand(queryToRun, conn))
                {
                    var p = c.Parameters;

                    if (IgnoreMaxResistanceFor_sau_OXA_FOX || UseSpecialExclusionRules)
                    {
                        // Binds the two organism names that the OXA/FOX exception and the special
                        // exclusion fragments compare against.
                        p.AddWithValue(@"@staphAur", @"Staphylococcus aureus ss. aureus");
                        p.AddWithValue(@"@entFaecalis", @"Enterococcus faecalis");
                    }

                    // The country and lab codes are bound as values and repeated on every output
                    // row. @emptyString lets the subquery skip rows whose organism is blank.
                    p.AddWithValue(@"@countryCode", SingleCountryCode);
                    p.AddWithValue(@"@labCode", SingleLabCode);
                    p.AddWithValue(@"@emptyString", string.Empty);
                    p.AddWithValue(@"@minimumTestedPercentage", MinimumTestedPercentage);
                    p.AddWithValue(@"@maximumIntermediate", MaximumIntermediatePercentage);

                    // @maximumUnknown is bound when any table carries PERC_UNK, since only those
                    // tables' queries reference it.
                    if (risTablesAndFields.Any(tAndFs => tAndFs.Value.Contains(@"PERC_UNK")))
                    {
                        p.AddWithValue(@"@maximumUnknown", MaximumUnknownPercentage);
                    }

                    // Adds one parameter per always-excluded drug, named and valued by the drug
                    // code, matching the placeholders BottomPart wrote.
                    foreach (var d in PriorityAlgorithm.AlwaysExcludedDrugs)
                    {
                        p.AddWithValue(string.Format(@"@{0}", d), d);
                    }

                    p.AddWithValue(@"@maximumResistant", MaximumResistantPercentage);

                    using (var da = new SQLiteDataAdapter(c))
                    {
                        var profileDataTable = new DataTable();
                        // Fill runs the query and creates columns named after the aliases in
                        // TopPart, which is why ProfileSchema names can index the rows below.
                        da.Fill(profileDataTable);

                        // Rows are renamed in place after SQL sorting, so they are not re-sorted
                        // by profile, and several organisms can end up under one profile name.
                        foreach (DataRow r in profileDataTable.Select())
                        {
                            r[ProfileSchema.Profile] = MapOrganismToProfileName(DatabaseHelper.NullSafeString(r[ProfileSchema.Profile]));
                        }

                        return profileDataTable;
                    }
                }
            }
        }

        /// <summary>
        /// Maps organism to CDC defined profile name.
        /// </summary>
        /// <param name="organism">
        /// The organism to map to the profile.
        /// </param>
        /// <returns>
        /// The profile name for a given organism.
        /// </returns>
        private static string MapOrganismToProfileName(string organism)
        {
            // Each case guard is tested in order, and the first match returns. The literal names
            // pass through DynamicTranslator.Organism before comparison, so the match is against
            // whatever that call returns. Both Streptococcus viridans variants share one profile,
            // and all three Acinetobacter names map to Non-fermenters.
            switch (organism ?? "")
            {
                case var _ when organism == DynamicTranslator.Organism("Staphylococcus aureus ss. aureus"):
                    {
                        return "Staphylococcus sp.";
                    }
                case var _ when organism == DynamicTranslator.Organism("Haemophilus influenzae"):
                    {
                        return "Haemophilus sp.";
                    }
                case var _ when organism == DynamicTranslator.Organism("Streptococcus, beta-haem. Group A"):
                    {
                        return "Streptococcus sp.";
                    }
                case var _ when organism == DynamicTranslator.Organism("Streptococcus viridans") ||
                organism == DynamicTranslator.Organism("Streptococcus viridans, alpha-hem."):
                    {
                        return "Streptococcus viridans";
                    }
                case var _ when organism == DynamicTranslator.Organism("Salmonella sp."):
                    {
                        return "Salmonella sp.";
                    }
                case var _ when organism == DynamicTranslator.Organism("Enterococcus faecalis"):
                    {
                        return "Enterococcus sp.";
                    }
                case var _ when organism == DynamicTranslator.Organism("Streptococcus pneumoniae"):
                    {
                        return "Streptococcus pneumoniae";
                    }
                // Only one of E. coli and Klebsiella pneumoniae becomes Gram negative. With
                // UseEColiForGramNegative true, E. coli maps to it and Klebsiella keeps its name;
                // with false, the reverse. The break sends the unchosen organism to the final
                // return.
                case var _ when organism == DynamicTranslator.Organism("Escherichia coli"):
                    {
                        if (UseEColiForGramNegative)
                        {
                            return "Gram negative";
                        }

                        break;
                    }
                case var _ when organism == DynamicTranslator.Organism("Klebsiella pneumoniae ss. pneumoniae"):
                    {
                        if (!UseEColiForGramNegative)
                        {
                            return "Gram negative";
                        }

                        break;
                    }
                case var _ when organism == DynamicTranslator.Organism("Pseudomonas aeruginosa"):
                    {
                        return "Pseudomonas sp.";
                    }
                case var _ when organism == DynamicTranslator.Organism("Acinetobacter baumannii") ||
                organism == DynamicTranslator.Organism("Acinetobacter calcoaceticus-baumannii complex") ||
                organism == DynamicTranslator.Organism("Acinetobacter sp."):
                    {
                        return "Non-fermenters";
                    }
            }

            // Organisms without a mapping, and whichever Gram negative candidate was not chosen,
            // come back unchanged.
            return organism;
        }
        #endregion
    }
}
