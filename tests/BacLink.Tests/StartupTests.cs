/*
 * Tests of the program's start: the shipped reference tables loaded as Main loads them, the
 * language lists, and the settings transaction.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using TorroTec;
using TorroTec.DataManipulation;
using Xunit;

namespace BacLink.Tests
{
    public class StartupTests : IDisposable
    {
        private static readonly string s_app = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string s_codePath = Path.Combine(s_app, "Codes") + Path.DirectorySeparatorChar;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "baclink-start-" + Guid.NewGuid().ToString("N"));

        public StartupTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void ReferenceTablesLoadAsMainLoadsThem()
        {
            DataTable antibiotics = null, countries = null, fields = null, modules = null, organisms = null;
            CodeLookup.LoadAntibiotics(s_codePath, ref antibiotics);
            CodeLookup.LoadCountryTable(s_codePath, ref countries);
            Assert.True(CodeLookup.LoadDataFields(s_codePath, "FIELDLST.txt", ref fields));
            Assert.True(CodeLookup.LoadDistinctModules(fields, ref modules));
            Organism[] custom = { new Organism { Code = "xyz", Name = "Custom organism" }, new Organism { Code = "eco", Name = "Duplicate" } };
            CodeLookup.LoadOrganismLists(ref custom, ref organisms);

            using (var view = new DataView(antibiotics) { RowFilter = "[CALNEVIO_ABX_CODE] = 'AMP' AND [GUIDELINES] = 'CLSI'" })
            {
                Assert.Equal("Ampicillin", view[0]["ANTIBIOTIC"]);
                Assert.Equal("10", view[0]["POTENCY"]);
            }

            Assert.Equal(932, CodeLookup.LookupDefaultOEMCodePage(countries, " jpn"));
            Assert.Equal(1251, CodeLookup.LookupDefaultANSICodePage(countries, "RUS"));
            Assert.Equal(0, CodeLookup.LookupDefaultANSICodePage(countries, "XXX"));

            var moduleNames = modules.Rows.Cast<DataRow>().Select(r => (string)r["Module"]).ToList();
            Assert.Equal(moduleNames.Distinct(), moduleNames);
            Assert.Contains("Standard", moduleNames);
            DataRow organismField = fields.Select($"[{CodeLookup.DataFieldColumns.FieldName.ColumnName}] = '{CommonFields.Microbiology.Organism}'").Single();
            Assert.Equal("Standard", organismField[CodeLookup.DataFieldColumns.Module_.ColumnName]);
            Assert.Equal("3", organismField[CodeLookup.DataFieldColumns.FieldLength.ColumnName]);

            string Name(string code) => organisms.Select($"[{CodeLookup.OrganismColumns.OrgCode.ColumnName}] = '{code}'").Single()[CodeLookup.OrganismColumns.Organism.ColumnName].ToString();
            Assert.Equal("Escherichia coli", Name("eco"));
            Assert.Equal("Custom organism", Name("xyz"));
            Assert.Equal("kae", organisms.Select("[OrgCode] = 'eae'").Single()[CodeLookup.OrganismColumns.ReplacedBy.ColumnName]);
        }

        [Fact]
        public void SupplementalFieldListGetsEveryColumnAndAMissingOneIsRefused()
        {
            // ModifyFieldListForm loads a user's own field list, which may be comma-separated and
            // leave columns out; ReadModuleFields still reads every column by name.
            File.WriteAllLines(Path.Combine(folder, "extra.csv"), new[] { "Module,FieldName", "Local,\"WARD_NAME\"" });
            DataTable fields = null, modules = null;
            Assert.True(CodeLookup.LoadDataFields(folder + Path.DirectorySeparatorChar, "extra.csv", ref fields));
            Assert.True(CodeLookup.LoadDistinctModules(fields, ref modules));
            Assert.Equal("WARD_NAME", fields.Rows[0][CodeLookup.DataFieldColumns.FieldName.ColumnName]);
            Assert.Equal(string.Empty, fields.Rows[0][CodeLookup.DataFieldColumns.FieldLength.ColumnName]);
            Assert.Equal("Local", modules.Rows[0]["Module"]);
            Assert.False(CodeLookup.LoadDataFields(folder, "none.txt", ref fields));
        }

        [Fact]
        public void TranslationsFollowTheChosenCulturesAndCountry()
        {
            Directory.CreateDirectory(Path.Combine(folder, "Dynamic translations"));
            File.WriteAllLines(Path.Combine(folder, "Dynamic translations", "Organisms.txt"), new[] { "English\tfr-FR", "Escherichia coli\tEscherichia coli (fr)" });
            File.WriteAllLines(Path.Combine(folder, "Specimens.xml"), new[]
            {
                "<Specimens>",
                "<Specimen TypeNumber=\"1\" Code=\"bl\" Name=\"Blood\" Primary=\"true\"><Translation Culture=\"fr-FR\" Code=\"sa\" Name=\"Sang\" /></Specimen>",
                "<Specimen TypeNumber=\"9\" Code=\"jp\" Name=\"Local\" Countries=\"JPN KOR\" />",
                "</Specimens>"
            });
            try
            {
                DynamicTranslator.LoadAllDynamicTranslations(folder + Path.DirectorySeparatorChar);
                DynamicTranslator.SetOrganismsLanguage("fr-CA");
                Assert.Equal("Escherichia coli (fr)", DynamicTranslator.Organism("escherichia coli"));
                Assert.Equal("Salmonella sp.", DynamicTranslator.Organism("Salmonella sp."));
                DynamicTranslator.SetOrganismsLanguage(StaticTranslations.DefaultCultureCode);
                Assert.Equal("Escherichia coli", DynamicTranslator.Organism("Escherichia coli"));

                SpecimenTranslator.SetSpecimenLanguage("fr-FR");
                Specimen[] usa = SpecimenTranslator.GenerateExternalSpecimenList("USA", folder);
                Assert.Equal(2, usa.Length);
                Assert.Equal(new[] { "sa", "bl", "Sang", "Blood" }, new[] { usa[1].SpecimenCode, usa[1].SpecimenCodeEnglish, usa[1].SpecimenName, usa[1].SpecimenNameEnglish });
                Assert.Equal(3, SpecimenTranslator.GenerateExternalSpecimenList("JPN", folder).Length);
            }
            finally
            {
                DynamicTranslator.LoadAllDynamicTranslations(folder + "none");
                SpecimenTranslator.SetSpecimenLanguage(StaticTranslations.DefaultCultureCode);
            }

            // The language choice keeps the default culture and offers each language by English
            // name; an absent translation folder makes another language unavailable.
            var languages = SupportedLanguages.GenerateLanguageInfo();
            Assert.Contains(languages.Values, l => l.Item1 == StaticTranslations.DefaultCultureCode);
            Assert.True(StaticTranslations.EnableLanguage(StaticTranslations.DefaultCultureCode, folder));
            Assert.False(StaticTranslations.EnableLanguage("fr-FR", folder));
        }

        [Fact]
        public void SettingsTransactionSavesAndReloadsValues()
        {
            string value = Guid.NewGuid().ToString("N");
            var settings = new TestSettings();
            SettingsTransaction.LoadLocked(settings);
            settings.Folder = value;
            SettingsTransaction.SaveLocked(settings, settings.Save);

            // A second instance, as another process would, reads what was saved; the untouched
            // default stays its default after the save.
            var other = new TestSettings();
            SettingsTransaction.LoadLocked(other);
            Assert.Equal(value, other.Folder);
            Assert.Equal("en-US", other.Culture);

            // The update sees the stored value even when this instance still holds an older one.
            SettingsTransaction.UpdateLocked(settings, s => s.Folder += "+", settings.Save);
            SettingsTransaction.UpdateLocked(other, s => s.Folder += "+", other.Save);
            SettingsTransaction.LoadLocked(settings);
            Assert.Equal(value + "++", settings.Folder);
        }

        /// <summary>
        /// A small user settings class like the program's.
        /// </summary>
        private sealed class TestSettings : ApplicationSettingsBase
        {
            [UserScopedSetting, DefaultSettingValue("")]
            public string Folder
            {
                get => (string)this[nameof(Folder)];
                set => this[nameof(Folder)] = value;
            }

            [UserScopedSetting, DefaultSettingValue("en-US")]
            public string Culture
            {
                get => (string)this[nameof(Culture)];
                set => this[nameof(Culture)] = value;
            }
        }
    }
}
