/*
 * Jobs of the program's own modules outside its forms: the error report of
 * MainModule.SystemErrorHandler, written to ErrorLog_*.txt and ending a batch run with exit
 * code 1, or shown in the error dialog; and the upgrade of older laboratory dictionaries to the
 * current layout by ImportRoutines.UpdateDictionaries, as the code list form runs it when
 * ImportCodesFromFile reports an older layout.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TorroTec;
using TorroTec.DataManipulation;
using Xunit;

namespace BacLink.Tests
{
    public class ProgramJobTests : IDisposable
    {
        private readonly string _folder = MainModule.FixPath(Path.Combine(Path.GetTempPath(), "baclink-programjobs-" + Guid.NewGuid().ToString("N")));
        private readonly bool _batchMode = Globals.BatchMode;
        private readonly string _applicationPath = Globals.ApplicationPath;

        public ProgramJobTests()
        {
            Directory.CreateDirectory(_folder);
            // As a batch run stands after its start and its configuration is read.
            Globals.BatchMode = true;
            Globals.ApplicationPath = MainModule.FixPath(AppDomain.CurrentDomain.BaseDirectory);
            Globals.ApplicationCodePath = Globals.ApplicationPath + "Codes" + Path.DirectorySeparatorChar;
            if (Globals.CalnevioOrganisms == null)
            {
                Organism[] custom = Array.Empty<Organism>();
                CodeLookup.LoadOrganismLists(ref custom, ref Globals.OrganismsTable);
                MainModule.SetupDefaults();
            }
            Globals.BaclinkConfig = new Type_BacLinkConfiguration { ConfigurationFilePath = _folder, ConfigurationFileName = "lab.cfg", CountryCode = "GBR", LaboratoryCode = "LAB", DictionaryFileCodePage = 65001 };
            ImportRoutines.DefineStandardImportFields();
            ImportRoutines.FindStandardExportFields();
        }

        public void Dispose()
        {
            Globals.BatchMode = _batchMode;
            Globals.ApplicationPath = _applicationPath;
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void AnErrorIsLoggedAndEndsABatchRunWithCodeOneOrIsShownToTheUser()
        {
            var error = new InvalidOperationException("Outer failure", new IOException("Inner failure"));

            // Batch: the report goes to the log beside the program only, and the run will end
            // with code 1
            Globals.ApplicationPath = _folder;
            ImportRoutines.s_gBatchModeExitCode = 0;
            bool cancel = false;
            MainModule.SystemErrorHandler(error, "ImportMain", "ImportRoutines", false, ref cancel);
            Assert.Equal(1, ImportRoutines.s_gBatchModeExitCode);
            string log = string.Concat(Directory.GetFiles(_folder, "ErrorLog_*.txt").Select(File.ReadAllText));
            Assert.Contains("Subroutine = ImportMain", log);
            Assert.Contains("Outer failure", log);
            Assert.Contains("Inner failure", log);
            Assert.Contains(_folder + "lab.cfg", log);

            // Interactive: the dialog shows the report; asked whether to cancel, Yes cancels
            Globals.BatchMode = false;
            ImportRoutines.s_gBatchModeExitCode = 0;
            string shown = null;
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (_, _) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is ErrorDialog && f.Visible);
                    if (dialog != null)
                    {
                        shown = dialog.Controls.Find("ErrorTextBox", true)[0].Text;
                        ((Button)dialog.Controls.Find("OKButton", true)[0]).PerformClick();
                    }
                };
                timer.Start();
                MainModule.SystemErrorHandler(error, "ImportMain", "ImportRoutines", true, ref cancel);
            }
            Assert.Contains("Outer failure", shown);
            Assert.True(cancel);
            Assert.Equal(0, ImportRoutines.s_gBatchModeExitCode);
        }

        [Fact]
        public void OlderOrganismAndLocationDictionariesAreRewrittenInTheCurrentLayout()
        {
            // Reads the dictionary as the code list form does, and upgrades it when told to
            string[] Upgrade(string fileName, string format, string fieldName, string text)
            {
                File.WriteAllText(_folder + fileName, text);
                var dictionary = new DictionaryInfo { DictFilePath = _folder, DictFileName = fileName, DictFileFormat = format, DictFieldName = fieldName };
                string[] headers = null;
                DictionaryInfoEntry[] codes = null;
                int count = 0;
                bool headersOnly = false, update = false;
                ImportRoutines.ImportCodesFromFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, ref dictionary, ref headers, ref codes, ref count, ref headersOnly, ref update);
                Assert.True(update);
                ImportRoutines.UpdateDictionaries(ref dictionary);

                // The rewritten file is in the current layout
                ImportRoutines.ImportCodesFromFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, ref dictionary, ref headers, ref codes, ref count, ref headersOnly, ref update);
                Assert.False(update);
                Assert.Equal(DictionaryFileFormats.Text_Tab, dictionary.DictFileFormat);
                return File.ReadAllLines(_folder + fileName);
            }

            // An organism dictionary, comma-delimited, without the organism flag
            Assert.Equal(new[] { "CALNEVIO Organism Code\tLocal Organism Code\tOrganism Name\tCALNEVIO Organism Flag", "eco\tECOLI\tEscherichia coli\t" },
                Upgrade("CodeDict_Organism_LAB.txt", DictionaryFileFormats.Text_Comma, CommonFields.Microbiology.Organism,
                    "CALNEVIO Organism Code,Local Organism Code,Organism Name\r\neco,ECOLI,Escherichia coli\r\n"));

            // A location dictionary without institution, department and location type: the
            // laboratory becomes the institution
            Assert.Equal(new[]
                {
                    "Local Location Code\tLocal Location Name\tCALNEVIO Location Code\tCALNEVIO Institution Code\tCALNEVIO Department Code\tCALNEVIO Location Type",
                    "W12\tWard 12\ticu\tlab\t\t"
                },
                Upgrade("CodeDict_Location_LAB.txt", DictionaryFileFormats.Text_Tab, CommonFields.Location.Ward,
                    "Local Location Code\tLocal Location Name\tCALNEVIO Location Code\r\nW12\tWard 12\ticu\r\n"));
        }
    }
}
