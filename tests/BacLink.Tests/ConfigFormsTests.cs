/*
 * The code dictionary editor (J8) with its mapping dialogs (J9 and its siblings), run under Xvfb as
 * a user runs them: a dictionary file is opened in the editor, a row is selected, Edit opens the
 * dialog of the dictionary's kind, the dialog is answered, and Save writes the file. A timer on the
 * UI thread answers each modal dialog and the save message as they appear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TorroTec;
using Xunit;

namespace BacLink.Tests
{
    public class ConfigFormsTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "cfgforms_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public ConfigFormsTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Opens the editor on a dictionary file, selects the row of localCode, clicks Edit while
        /// answer handles the dialog of type T, clicks Save, and returns the saved lines.
        /// </summary>
        private string[] EditAndSave<T>(string fileName, string format, string dictionaryName, string[] lines, string localCode, Action<T> answer,
            Type_BacLinkConfiguration config = default, Type_ImportExportFields[] fields = null, Type_StandardFields fieldNumbers = default,
            Type_Organism[] organisms = null, Type_Specimen[] specimens = null) where T : Form
        {
            File.WriteAllLines(_folder + fileName, lines);
            var dictionary = new DictionaryInfo { DictFileFormat = format, DictFilePath = _folder, DictFileName = fileName, DictFieldName = dictionaryName };
            using (var editor = new CodeDictionaryEditor(dictionary, new Dictionary<string, bool>(), _folder, _folder, lines[0].Split('\t'), Encoding.UTF8,
                config, fields, null, fieldNumbers, organisms, specimens))
            using (var timer = new Timer { Interval = 50 })
            {
                bool answered = false;
                timer.Tick += (s, e) =>
                {
                    // The save message is closed at once; the dialog is answered once it shows.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                    {
                        f.Close();
                    }
                    T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                    if (dialog != null && !answered)
                    {
                        answered = true;
                        answer(dialog);
                    }
                };
                timer.Start();
                editor.Show();
                Application.DoEvents();

                var grid = (DataGridView)editor.Controls.Find("TableDisplayGrid", true)[0];
                // The user clicks the local code to be mapped
                grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).First(c => Equals(c.Value, localCode));
                ((Button)editor.Controls.Find("EditButton", true)[0]).PerformClick();
                Assert.True(answered);
                ((Button)editor.Controls.Find("SaveChangesButton", true)[0]).PerformClick();
            }
            return File.ReadAllLines(_folder + fileName);
        }

        private static Control Find(Form form, string name)
        {
            return form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void AnOrganismChosenInTheDialogIsSavedInTheOrganismDictionary()
        {
            var organisms = new[]
            {
                default(Type_Organism),
                new Type_Organism { CalnevioOrganismCode = "sau", CalnevioOrganismName = "Staphylococcus aureus", CalnevioOrganismStatus = "C", CalnevioOrganismGenus = "STA", CalnevioOrganismGroups = new HashSet<string>(), CalnevioOrganismType = "+" },
                new Type_Organism { CalnevioOrganismCode = "eco", CalnevioOrganismName = "Escherichia coli", CalnevioOrganismStatus = "C", CalnevioOrganismGenus = "ESC", CalnevioOrganismGroups = new HashSet<string> { "EBC" }, CalnevioOrganismType = "-" }
            };
            string[] saved = EditAndSave<BacLinkDefineOrganismCode>("CodeDict_Organism_LAB1.txt", DictionaryFileFormats.Text_Tab, CommonFields.Microbiology.Organism,
                new[] { "CALNEVIO Organism Code\tLocal Organism Code\tOrganism Name\tCALNEVIO Organism Flag", "\tECOLI\t\t", "\tSTAAUR\t\t" },
                "STAAUR",
                dialog =>
                {
                    // Selecting an organism matches it to the local code
                    var organismGrid = (DataGridView)Find(dialog, "OrganismsDataGrid");
                    organismGrid.Rows.Cast<DataGridViewRow>().First(r => Equals(r.Cells["OrgCode"].Value, "sau")).Selected = true;
                    ((Button)Find(dialog, "OkButton")).PerformClick();
                },
                organisms: organisms);

            Assert.Equal("sau\tSTAAUR\tStaphylococcus aureus\t", saved[2]);
            Assert.Equal("\tECOLI\t\t", saved[1]);
        }

        [Fact]
        public void ALocationDefinedInTheDialogIsSavedWithTheLaboratoryAsInstitution()
        {
            // The institution is limited to the length of its output field
            var config = new Type_BacLinkConfiguration { LaboratoryCode = "LAB1" };
            var fields = new Type_ImportExportFields[2];
            fields[1].ExportField.dbLength = 10;
            string[] saved = EditAndSave<BacLinkDefineLocationCode>("CodeDict_Location_LAB1.txt", DictionaryFileFormats.Text_Tab, CommonFields.Location.Ward,
                new[] { "Local Location Code\tLocal Location Name\tCALNEVIO Location Code\tCALNEVIO Institution Code\tCALNEVIO Department Code\tCALNEVIO Location Type", "W12\t\t\t\t\t" },
                "W12",
                dialog =>
                {
                    Find(dialog, "LocationCodeTextBox").Text = "icu2";
                    Find(dialog, "DescriptionTextBox").Text = "Intensive care 2";
                    Find(dialog, "DepartmentComboBox").Text = "med";
                    Find(dialog, "LocationTypeComboBox").Text = "icu";
                    ((Button)Find(dialog, "OkButton")).PerformClick();
                },
                config: config, fields: fields, fieldNumbers: new Type_StandardFields { Institution = 1 });

            Assert.Equal("W12\tIntensive care 2\ticu2\tLAB1\tmed\ticu", saved[1]);
        }

        [Fact]
        public void ASpecimenTypeChosenInTheDialogIsSavedWithItsNumber()
        {
            var specimens = new[]
            {
                default(Type_Specimen),
                new Type_Specimen { SpecimenCode = "bl", SpecimenName = "Blood", SpecimenTypeNumber = "1" },
                new Type_Specimen { SpecimenCode = "ur", SpecimenName = "Urine", SpecimenTypeNumber = "5" }
            };
            string[] saved = EditAndSave<BacLinkDefineGenericCode>("CodeDict_Specimen_LAB1.txt", DictionaryFileFormats.Text_Tab, CommonFields.Specimen.SpecimenType,
                new[] { "CALNEVIO Specimen Code\tCALNEVIO Specimen Number\tLocal Specimen Code\tSpecimen Name", "\t\tURINE\t" },
                "URINE",
                dialog =>
                {
                    // The search leaves one specimen type, which is then chosen
                    Find(dialog, "SearchTextBox").Text = "uri";
                    ((Button)Find(dialog, "OkButton")).PerformClick();
                },
                specimens: specimens);

            Assert.Equal("ur\t5\tURINE\tUrine", saved[1]);
        }
    }
}
