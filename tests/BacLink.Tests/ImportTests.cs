/*
 * Tests of the conversion engine: one conversion per input kind through ImportRoutines.ImportMain,
 * started as a batch run starts it, with a configuration written by the library from the program's
 * standard field table; then the rules a conversion rests on (criteria, field code dictionaries,
 * an organism dictionary chosen in the field's code settings, and View codes without a file name).
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TorroTec;
using TorroTec.DataManipulation;
using Xunit;

namespace BacLink.Tests
{
    public partial class ImportTests : IDisposable
    {
        private static readonly string s_app = MainModule.FixPath(AppDomain.CurrentDomain.BaseDirectory);
        /// <summary>
        /// A new folder for each test object, so no test sees another's configuration, dictionaries
        /// or output; the "N" format leaves the Guid as 32 hexadecimal digits without hyphens.
        /// Names such as "Temp" and "lab.cfg" are appended to it directly, with no separator added.
        /// </summary>
        internal readonly string folder = MainModule.FixPath(Path.Combine(Path.GetTempPath(), "baclink-import-" + Guid.NewGuid().ToString("N")));

        /// <summary>
        /// Sets up the globals as a batch conversion needs them; each test in this class gets a
        /// fresh object, so this runs before each of them.
        /// </summary>
        public ImportTests()
        {
            // TemporaryFilesPath points into this subfolder, so it is created before the globals
            // name it.
            Directory.CreateDirectory(folder + "Temp");
            // As Main does before a batch conversion: folders, reference tables, defaults.
            Globals.BatchMode = true;
            Globals.ApplicationPath = s_app;
            // LoadAntibiotics and LoadCountryTable are given this path to read their tables from.
            Globals.ApplicationCodePath = s_app + "Codes" + Path.DirectorySeparatorChar;
            Globals.TemporaryFilesPath = folder + "Temp" + Path.DirectorySeparatorChar;
            // The tables are loaded only while this global is still null, so once it is set the
            // tables already in the globals are reused.
            if (Globals.CalnevioOrganisms == null)
            {
                CodeLookup.LoadAntibiotics(Globals.ApplicationCodePath, ref Globals.AntibioticsTable);
                CodeLookup.LoadCountryTable(Globals.ApplicationCodePath, ref Globals.CountriesTable);
                // Passed by reference, so LoadOrganismLists gets an empty array to work on rather
                // than null.
                Organism[] custom = Array.Empty<Organism>();
                CodeLookup.LoadOrganismLists(ref custom, ref Globals.OrganismsTable);
                MainModule.SetupDefaults();
            }
        }

        /// <summary>
        /// Deletes the folder and everything in it, including out.sqlite, lab.cfg and every
        /// dictionary a conversion wrote there.
        /// </summary>
        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void DelimitedTextGivesOneCodedRowPerIsolate()
        {
            // Each pair maps an input column to a standard field, picked from Globals.FieldNumber
            // by the lambda.
            var fields = StandardFields(("PID", f => f.PatientNumber), ("SEX", f => f.Sex), ("SPECDATE", f => f.SpecimenDate),
                                        ("SPEC", f => f.SpecimenType), ("ORG", f => f.Organism), ("REASON", f => f.SpecimenReason));
            // Makes the specimen reason field take its codes from a table; the section written
            // into lab.cfg below supplies that table's one entry, cl for CLIN.
            fields[Globals.FieldNumber.SpecimenReason].ExportField.CodeDictionary.DictListType = "TABLE";
            // Convert later saves the configuration to this same lab.cfg, and the SPEC_REAS
            // assertions expect this section to still be used. The row value "clin" is expected to
            // come out as cl through the entry CLIN, so letter case is not expected to matter in
            // that match.
            File.WriteAllText(folder + "lab.cfg", "[Code dictionary: SPEC_REAS]\r\ncl,CLIN,Clinical\r\n\r\n");
            // The second row holds every failing case at once: a month of "Abc", an organism (ZZZ)
            // and a reason (SCREEN) that no dictionary knows, and a CIP value that is an
            // interpretation rather than a number.
            File.WriteAllText(folder + "input.txt",
                "PID,SEX,SPECDATE,SPEC,ORG,REASON,AMP,CIP\r\n" +
                "P1,M,05/03/2021,BLOOD,ECOLI,clin,16,0.25\r\n" +
                "P2,F,06/Abc/2021,URINE,ZZZ,SCREEN,4,R\r\n");

            // Single rows: each input line is one isolate. The conversion returns a pair whose
            // second item is the number of isolate rows written; the first item is true only here,
            // while the other conversions expect false.
            Tuple<bool, long> result = Convert(NewConfiguration(BacLinkInputFileFormats.TextDelimited, singleRows: true), fields, FixedDrugs("AMP", "CIP"), "input.txt");

            Assert.Equal(Tuple.Create(true, 2L), result);
            var rows = Isolates();
            // Traced for P1: M becomes m through MaleCodes, 05/03/2021 is read day first as 5
            // March, BLOOD becomes bl, ECOLI becomes eco through the laboratory organism
            // dictionary, and the results pass through as text.
            Assert.Equal(new object[] { "P1", "m", new DateTime(2021, 3, 5), "bl", "eco", "cl", "16", "0.25" },
                         new[] { "PATIENT_ID", "SEX", "SPEC_DATE", "SPEC_TYPE", "ORGANISM", "SPEC_REAS", "AMP_NM", "CIP_NM" }.Select(c => rows[0][c]));
            // A month that is neither a number nor a month's name leaves the date empty.
            Assert.Equal(new object[] { "P2", "f", DBNull.Value, "ur", DBNull.Value, DBNull.Value, "4", "R" },
                         new[] { "PATIENT_ID", "SEX", "SPEC_DATE", "SPEC_TYPE", "ORGANISM", "SPEC_REAS", "AMP_NM", "CIP_NM" }.Select(c => rows[1][c]));
            // The unmatched codes are logged for this run, and the specimen codes found in the
            // master dictionary are saved to the laboratory's dictionary.
            Assert.Equal(new[] { "SCREEN", "ZZZ" }, UnmatchedCodes());
            // The laboratory specimen dictionary file is never written by the test, so this
            // tab-separated line can only come from the conversion.
            Assert.Contains("bl\t1\tBLOOD\tBlood", File.ReadAllLines(folder + "CodeDict_Specimen_LAB.txt"));
        }

        [Fact]
        public void RowsOfOneIsolateAreJoinedAndTheirAntibioticsLookedUp()
        {
            var fields = StandardFields(("PID", f => f.PatientNumber), ("SPEC", f => f.SpecimenType), ("ORG", f => f.Organism));
            // Index 0 of the drug array is left null here; only index 1 describes the drug
            // columns, as in FixedDrugs, where element 0 is an empty placeholder.
            var drugs = new Type_ImportAntibioticFields[2];
            // One drug per row: the name comes from DRUG, the result from RESULT and the
            // interpretation from SIR. Method 1 matches MethodTested[1] set in NewConfiguration,
            // and such results land in the _NM columns.
            drugs[1] = new Type_ImportAntibioticFields { DrugNameField = "DRUG", DrugResultField = "RESULT", DrugQualResultField = "SIR", DrugTestMethod = 1 };
            var config = NewConfiguration(BacLinkInputFileFormats.TextDelimited, singleRows: false);
            // Together with the antibiotic dictionary, this lets the drug named in each row be
            // looked up, instead of using fixed result columns.
            config.ImportFile.VariableSequence = true;
            config.UseAntibioticDictionary = true;
            config.AntibioticDictionary = Dictionary("CodeDict_Antibiotic_LAB.txt", "ANTIBIOTIC");
            // The interpretation column comes before the result column, and CIP has only an
            // interpretation.
            File.WriteAllText(folder + "input.txt",
                "PID,SPEC,ORG,DRUG,SIR,RESULT\r\n" +
                "P1,BLOOD,ECOLI,AMP,,R\r\n" +
                "P1,BLOOD,ECOLI,CIP,S,\r\n" +
                "P2,URINE,S. aureus,AMP,,8\r\n");

            // Not single rows: both P1 lines become one isolate, so four lines give two. AMP_NM
            // gets the R found in the result column, and CIP_NM gets the S found in the
            // interpretation column, because CIP has no result.
            Assert.Equal(Tuple.Create(false, 2L), Convert(config, fields, drugs, "input.txt"));

            var rows = Isolates();
            Assert.Equal(new object[] { "P1", "eco", "R", "S" }, new[] { "PATIENT_ID", "ORGANISM", "AMP_NM", "CIP_NM" }.Select(c => rows[0][c]));
            // S. aureus is not in the laboratory organism dictionary that NewConfiguration writes,
            // yet it is expected as sau.
            Assert.Equal(new object[] { "P2", "sau", "8", DBNull.Value }, new[] { "PATIENT_ID", "ORGANISM", "AMP_NM", "CIP_NM" }.Select(c => rows[1][c]));
            // The antibiotic dictionary file did not exist before the conversion; the conversion
            // is expected to have added AMP to it.
            Assert.Contains("AMP10\tAMP\tAmpicillin", File.ReadAllLines(folder + "CodeDict_Antibiotic_LAB.txt"));
        }

        [Fact]
        public void AnAgeInItsUnitIsKeptAndOnePastItsUnitsRangeIsLeftEmpty()
        {
            // Without dates of birth the age is read from its text: 200 days is past the range of
            // days, as 200 is past that of years.
            var fields = StandardFields(("PID", f => f.PatientNumber), ("AGE", f => f.Age), ("ORG", f => f.Organism));
            // The ages in turn: 40 with no unit, 10 days, 200 days and 200 with no unit.
            File.WriteAllText(folder + "input.txt", "PID,AGE,ORG,AMP\r\nP1,40,ECOLI,4\r\nP2,10d,ECOLI,4\r\nP3,200d,ECOLI,4\r\nP4,200,ECOLI,4\r\n");

            Tuple<bool, long> result = Convert(NewConfiguration(BacLinkInputFileFormats.TextDelimited, singleRows: true), fields, FixedDrugs("AMP"), "input.txt");

            // Four lines give four isolates, whether or not their ages are kept.
            Assert.Equal(Tuple.Create(false, 4L), result);
            // Traced: 40 and 10d are kept as written; 200d is past the range of days and 200 is
            // past the range of years, so both are stored as empty.
            Assert.Equal(new object[] { "40", "10d", DBNull.Value, DBNull.Value }, Isolates().Select(r => r["AGE"]));
        }

        [Fact]
        public void AnOrganismFoundInTheMasterDictionaryGivesItsMarkerEachTime()
        {
            // MRSA is not in the laboratory's dictionary; the master dictionary codes it as sau
            // with the marker MRSA(+), also for the isolates after the first.
            var fields = StandardFields(("PID", f => f.PatientNumber), ("ORG", f => f.Organism));
            File.WriteAllText(folder + "input.txt", "PID,ORG,AMP\r\nP1,MRSA,4\r\nP2,MRSA,8\r\nP3,ECOLI,2\r\n");

            var config = NewConfiguration(BacLinkInputFileFormats.TextDelimited, singleRows: true);
            // The marker value written to the MRSA column is expected to be this plus sign.
            config.BetaPositiveCodes = "+";
            Convert(config, fields, FixedDrugs("AMP"), "input.txt");

            // An isolate with no marker reads back as DBNull, and DBNull joins into a string as
            // empty text; for P3 that gives "eco" + ":" + "" = "eco:".
            Assert.Equal(new[] { "sau:+", "sau:+", "eco:" }, Isolates().Select(r => r["ORGANISM"] + ":" + r[CommonFields.Microbiology.MRSA]));
        }

        [Fact]
        public void FixedWidthTextIsCutIntoItsColumns()
        {
            // Column ranges are 1-based and inclusive. In "P1 BLOODECOLI16 ", 1-3 is "P1 ", 4-8 is
            // "BLOOD", 9-13 is "ECOLI" and 14-16 is "16 ".
            var fields = StandardFields(("COLUMNS 1-3", f => f.PatientNumber), ("COLUMNS 4-8", f => f.SpecimenType), ("COLUMNS 9-13", f => f.Organism));
            var drugs = FixedDrugs("AMP");
            // The drug result is read from its column range instead of a column named AMP.
            drugs[1].DrugResultField = "COLUMNS 14-16";
            var config = NewConfiguration(BacLinkInputFileFormats.TextFixedColumns, singleRows: true);
            config.ImportFile.Header = false;
            // No header and no delimiter; the columns are found by position alone.
            config.ImportFile.FieldDelimiter = "";
            File.WriteAllText(folder + "input.txt", "P1 BLOODECOLI16 \r\nP2 URINEECOLI 4 \r\n");

            Assert.Equal(Tuple.Create(false, 2L), Convert(config, fields, drugs, "input.txt"));

            // The spaces around " 4 " in columns 14-16 and after "P2" are expected to be gone,
            // giving "P2" and "4".
            Assert.Equal(new[] { "P1|bl|eco|16", "P2|ur|eco|4" }, Isolates().Select(r => string.Join("|", r["PATIENT_ID"], r["SPEC_TYPE"], r["ORGANISM"], r["AMP_NM"])));
        }

        [Fact]
        public void ExcelWorksheetIsReadFromItsHeaderRow()
        {
            var fields = StandardFields(("PID", f => f.PatientNumber), ("SPEC", f => f.SpecimenType), ("ORG", f => f.Organism));
            // Row 1 of the sheet is the header, so the field names match column names just as for
            // delimited text.
            WriteWorkbook(folder + "input.xlsx", "Isolates", new[] { "PID", "SPEC", "ORG", "AMP" }, new[] { "P1", "BLOOD", "ECOLI", "16" }, new[] { "P2", "URINE", "ECOLI", "S" });

            // The sheet name is passed as the table argument, so the conversion reads that
            // worksheet.
            Assert.Equal(Tuple.Create(false, 2L), Convert(NewConfiguration(BacLinkInputFileFormats.Excel, singleRows: true), fields, FixedDrugs("AMP"), "input.xlsx", "Isolates"));

            Assert.Equal(new[] { "P1|bl|eco|16", "P2|ur|eco|S" }, Isolates().Select(r => string.Join("|", r["PATIENT_ID"], r["SPEC_TYPE"], r["ORGANISM"], r["AMP_NM"])));
        }

        [Fact]
        public void DBaseTableIsReadWithItsDates()
        {
            var fields = StandardFields(("PID", f => f.PatientNumber), ("SPECDATE", f => f.SpecimenDate), ("ORG", f => f.Organism));
            // Each dBASE field is given a type and a width; dBASE stores a date in 8 characters.
            var columns = new[]
            {
                new KeyValuePair<string, dBASE_Field>("PID", new dBASE_Field(typeof(string), 10)),
                new KeyValuePair<string, dBASE_Field>("SPECDATE", new dBASE_Field(typeof(DateTime), 8)),
                new KeyValuePair<string, dBASE_Field>("ORG", new dBASE_Field(typeof(string), 20)),
                new KeyValuePair<string, dBASE_Field>("AMP", new dBASE_Field(typeof(string), 6))
            };
            using (var writer = new dBASE_Library.Writer(folder + "input.dbf", columns, Encoding.ASCII))
            {
                writer.UpdateOrAppendRecord(true, new Dictionary<string, object> { ["PID"] = "P1", ["SPECDATE"] = new DateTime(2021, 3, 5), ["ORG"] = "ECOLI", ["AMP"] = "16" });
            }

            // A single record gives a count of one; the dates column must come back as a DateTime,
            // not as text.
            Assert.Equal(Tuple.Create(false, 1L), Convert(NewConfiguration(BacLinkInputFileFormats.dBASE, singleRows: true), fields, FixedDrugs("AMP"), "input.dbf"));

            var row = Isolates().Single();
            Assert.Equal(new object[] { "P1", new DateTime(2021, 3, 5), "eco", "16" }, new[] { "PATIENT_ID", "SPEC_DATE", "ORGANISM", "AMP_NM" }.Select(c => row[c]));
        }

        [Fact]
        public void HierarchicalFileGivesOneRowPerOrganism()
        {
            // Lines are "Section.Field,value" pairs, read in the order they come, with no header.
            var config = NewConfiguration(BacLinkInputFileFormats.Osiris, singleRows: true);
            config.ImportFile.Header = false;
            config.ImportFile.VariableSequence = true;
            // Turns on the disk method as well as method 1. The diameter is expected in AMP_ND10
            // and the Raw RIS S in CIP_ND5.
            config.ImportFile.MethodTested[0] = true;
            config.UseAntibioticDictionary = true;
            config.AntibioticDictionary = Dictionary("CodeDict_Antibiotic_LAB.txt", "ANTIBIOTIC");
            // Each "Isolated Microorganism" line starts a new isolate that keeps the patient and
            // exam before it, so P1/S1 gives two isolates. P2's lines start the third; no sample
            // type is given there.
            File.WriteAllLines(folder + "input.txt", new[]
            {
                "Patient.Name,Smith", "Patient.Code,P1", "Exam.Code,S1", "Exam.Sample Type,BLOOD",
                "Isolated Microorganism.Microorganism,ECOLI", "Antibiotic Result.Antibiotic,AMP", "Antibiotic Result.Diameter,12",
                "Isolated Microorganism.Microorganism,S. aureus", "Antibiotic Result.Antibiotic,CIP", "Antibiotic Result.Raw RIS,S",
                "Patient.Name,Jones", "Patient.Code,P2", "Exam.Code,S2",
                "Isolated Microorganism.Microorganism,ECOLI", "Antibiotic Result.Antibiotic,AMP", "Antibiotic Result.Diameter,25"
            });

            // No columns are mapped and the drug array holds only its unused slot 0, so fields and
            // antibiotics come from the format's own names and the antibiotic dictionary.
            Assert.Equal(Tuple.Create(false, 3L), Convert(config, StandardFields(), new Type_ImportAntibioticFields[1], "input.txt"));

            Assert.Equal(new[] { "P1|S1|eco|12|", "P1|S1|sau||S", "P2|S2|eco|25|" },
                         Isolates().Select(r => string.Join("|", r["PATIENT_ID"], r["SPEC_NUM"], r["ORGANISM"], r["AMP_ND10"], r["CIP_ND5"])));
        }

        [Fact]
        public void CriteriaKeepOnlyTheIsolatesThatMeetThem()
        {
            var fields = StandardFields(("PID", f => f.PatientNumber), ("AGE", f => f.Age), ("SPEC", f => f.SpecimenType), ("ORG", f => f.Organism));
            // Slot 0 stays null; criteria[1] and criteria[2] are the two rules, and an isolate
            // must meet both to be kept.
            var criteria = new Criteria[3];
            // A tab-enclosed list of output codes, so the rule tests bl and ur, not the input
            // words BLOOD and URINE.
            criteria[1] = new Criteria { VariableFieldNumber = Globals.FieldNumber.SpecimenType, TextValues = "\tbl\tur\t" };
            criteria[2] = new Criteria { VariableFieldNumber = Globals.FieldNumber.Age, StartAge = "18", EndAge = "65" };
            File.WriteAllText(folder + "input.txt",
                "PID,AGE,SPEC,ORG,AMP\r\n" +
                "P1,40,BLOOD,ECOLI,16\r\n" +
                "P2,3,URINE,ECOLI,16\r\n" +
                "P3,70,BLOOD,ECOLI,16\r\n" +
                "P4,30,PUS,ECOLI,16\r\n" +
                "P5,65,URINE,ECOLI,16\r\n");

            Convert(NewConfiguration(BacLinkInputFileFormats.TextDelimited, singleRows: true), fields, FixedDrugs("AMP"), "input.txt", criteria: criteria);

            // Traced: P1 (40, BLOOD) is kept; P2 (3) and P3 (70) fail on age; P4 (PUS) fails on
            // specimen; P5 (65, URINE) is kept, so the upper age bound is included.
            Assert.Equal(new[] { "P1", "P5" }, Isolates().Select(r => (string)r["PATIENT_ID"]));
        }

        [Fact]
        public void AnOrganismDictionaryChosenForTheFieldCodesTheOrganisms()
        {
            var fields = StandardFields(("PID", f => f.PatientNumber), ("ORG", f => f.Organism));
            // The form reads and changes Globals.BaclinkConfig, and the same object is then passed
            // to Convert.
            Globals.BaclinkConfig = NewConfiguration(BacLinkInputFileFormats.TextDelimited, singleRows: true);
            Globals.BaclinkConfig.ConfigurationFilePath = Globals.TemporaryFilesPath;
            // A dictionary outside the configuration folder, in which the local code KPN1 stands
            // for kpn.
            File.WriteAllText(folder + "kpn.txt", "CALNEVIO Organism Code\tLocal Organism Code\tOrganism Name\r\nkpn\tKPN1\tKlebsiella pneumoniae\r\n");
            File.WriteAllText(folder + "input.txt", "PID,ORG,AMP\r\nP1,KPN1,16\r\n");
            // The form's buttons open modal dialogs that block the test thread; this Windows Forms
            // timer runs on the same message loop and handles them every 50 ms.
            using (var timer = new Timer { Interval = 50 })
            using (var form = new CodeListDictionaryConfiguration(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.FieldNumber.Organism))
            {
                // The editor is closed; in the file dialog the existing dictionary is typed and opened
                timer.Tick += (s, e) =>
                {
                    // Copied into a list first, because closing a dialog changes
                    // Application.OpenForms during the loop.
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                    {
                        if (!(dialog is CodeDictionaryEditor))
                        {
                            // The only plain editable ComboBox is taken as the file name box;
                            // Single throws, and the test fails, if there is none or more than
                            // one.
                            dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = folder + "kpn.txt";
                            dialog.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
                        }
                        // Every modal form is closed, including the file dialog just after its
                        // Open click and the dictionary editor, which gets no input.
                        dialog.Close();
                    }
                };
                timer.Start();
                form.Show();
                form.UseCodesFromAFileRadioButton.Checked = true;
                // The dictionary is read as tab-separated text, matching kpn.txt.
                form.FileStructureComboBox.SelectedValue = DictionaryFileFormats.Text_Tab;
                // The program makes the new dictionary the field is offered, then Browse chooses an existing one
                form.ViewCodesButton.PerformClick();
                // The local column offered is the one named in the new dictionary's header.
                Assert.Equal("Local Organism Code", form.OriginalFieldComboBox.Text);
                form.BrowseForCodeFileButton.PerformClick();
                form.OkButton.PerformClick();
            }

            // The configuration as the form left it; Convert saves it before the conversion reads
            // it.
            Convert(Globals.BaclinkConfig, fields, FixedDrugs("AMP"), "input.txt");
            // KPN1 is coded through kpn.txt, not through the laboratory dictionary written by
            // NewConfiguration.
            Assert.Equal("kpn", Isolates().Single()["ORGANISM"]);
        }

        [Fact]
        public void ViewCodesWithoutAFileNameSaysSoAndKeepsTheDialog()
        {
            // Called only to fill Globals.BacLinkFields, which the form reads; its result is not
            // needed.
            StandardFields();
            Globals.BaclinkConfig = NewConfiguration(BacLinkInputFileFormats.TextDelimited, singleRows: true);
            // Lets the form show its message boxes; the constructor sets this back for the next
            // test.
            Globals.BatchMode = false;
            // The type name of each modal form that opens, in order, so the test can tell message
            // boxes from an editor.
            var dialogs = new List<string>();
            using (var timer = new Timer { Interval = 50 })
            using (var form = new CodeListDictionaryConfiguration(CodeListDictionaryConfiguration.FormModes.CodeDictionary, Globals.FieldNumber.Organism))
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                    {
                        dialogs.Add(dialog.GetType().Name);
                        dialog.Close();
                    }
                };
                timer.Start();
                form.Show();
                form.UseCodesFromAFileRadioButton.Checked = true;
                form.FileNameTextBox.Text = string.Empty;
                form.ViewCodesButton.PerformClick();
                // The form is expected to still be open after all three messages.
                Assert.True(form.Visible);
            }

            // No new dictionary made, not a valid file name, and the file could not be created; no editor
            Assert.Equal(new[] { "MessageBoxForm", "MessageBoxForm", "MessageBoxForm" }, dialogs);
        }

        /// <summary>
        /// The program's standard field table with the given input columns, and the country and
        /// laboratory as fixed values, as the source-structure form stores them.
        /// </summary>
        internal static Type_ImportExportFields[] StandardFields(params (string Column, Func<Type_StandardFields, int> Field)[] columns)
        {
            // Both calls come first, so the column names set below go into freshly defined fields
            // and not into a table left by an earlier test.
            ImportRoutines.DefineStandardImportFields();
            ImportRoutines.FindStandardExportFields();
            // This is the global array itself, so every change below is seen through
            // Globals.BacLinkFields too.
            Type_ImportExportFields[] fields = Globals.BacLinkFields;
            foreach (var column in columns)
            {
                fields[column.Field(Globals.FieldNumber)].ImportField.LocalFieldName = column.Column;
            }
            // Fixed values match the CountryCode and LaboratoryCode that NewConfiguration sets.
            fields[Globals.FieldNumber.Country].ImportField.LocalFixedValue = "GBR";
            fields[Globals.FieldNumber.Laboratory].ImportField.LocalFixedValue = "LAB";
            return fields;
        }

        /// <summary>One MIC result column per drug, named by its code.</summary>
        internal static Type_ImportAntibioticFields[] FixedDrugs(params string[] codes)
        {
            // Element 0 is an empty placeholder, so the drugs start at 1: FixedDrugs("AMP", "CIP")
            // has length 3, with AMP at 1 and CIP at 2. Each code serves as both the input column
            // name and the output code.
            return new[] { new Type_ImportAntibioticFields() }
                .Concat(codes.Select(code => new Type_ImportAntibioticFields { DrugResultField = code, DrugCalnevioCode = code, DrugTestMethod = 1 }))
                .ToArray();
        }

        internal Type_BacLinkConfiguration NewConfiguration(string format, bool singleRows)
        {
            // M and F are the input sex codes; they are expected to come out as m and f.
            var config = new Type_BacLinkConfiguration { CountryCode = "GBR", LaboratoryCode = "LAB", MaleCodes = "M", FemaleCodes = "F" };
            config.ImportFile.Initialize();
            config.ImportFile.FileFormat = format;
            config.ImportFile.FieldDelimiter = ",";
            config.ImportFile.Header = true;
            config.ImportFile.SingleRows = singleRows;
            // Code page 65001 is UTF-8.
            config.ImportFile.CodePage = 65001;
            config.ImportFile.MethodTested[1] = true;
            config.ImportFile.TestGuidelines = BacLinkGuidelineCodes.CLSI;
            config.ImportFile.HasAntibioticResults = true;
            // Location and specimen dictionaries are named but not written; the conversion writes
            // the specimen one when it adds codes to it.
            config.LocationDictionary = Dictionary("CodeDict_Location_LAB.txt", CommonFields.Location.Ward);
            config.SpecimenDictionary = Dictionary("CodeDict_Specimen_LAB.txt", CommonFields.Specimen.SpecimenType);
            config.OrganismDictionary = Dictionary("CodeDict_Organism_LAB.txt", CommonFields.Microbiology.Organism);
            // The only laboratory organism code is ECOLI for eco; every other organism must be
            // found elsewhere or left empty.
            File.WriteAllText(folder + "CodeDict_Organism_LAB.txt", "CALNEVIO Organism Code\tLocal Organism Code\tOrganism Name\tCALNEVIO Organism Flag\r\neco\tECOLI\tEscherichia coli\t\r\n");
            return config;
        }

        private DictionaryInfo Dictionary(string fileName, string fieldName)
        {
            return new DictionaryInfo { DictFilePath = folder, DictFileName = fileName, DictFileFormat = DictionaryFileFormats.Text_Tab, DictFieldName = fieldName };
        }

        /// <summary>
        /// Saves the configuration and converts folder + inputName into folder + out.sqlite.
        /// </summary>
        internal Tuple<bool, long> Convert(Type_BacLinkConfiguration config, Type_ImportExportFields[] fields, Type_ImportAntibioticFields[] drugs, string inputName, string table = "", Criteria[] criteria = null, DateTime start = default, DateTime end = default)
        {
            // With no criteria given, an array holding only the unused slot 0 is saved.
            BacLinkConfigurationLibrary.SaveConfigurationFile(config, fields, criteria ?? new Criteria[1], drugs, folder + "lab.cfg");
            // Replaces the in-memory configuration with one that names only the saved file, as a
            // batch run starts, so the run can rely only on what SaveConfigurationFile wrote.
            Globals.BaclinkConfig = new Type_BacLinkConfiguration { ConfigurationFilePath = folder, ConfigurationFileName = "lab.cfg" };
            // Run before each conversion, so each one starts from the same CodeLookup state.
            CodeLookup.Reset();
            // Input and output are both in the test folder; locals are used because ImportMain
            // takes its paths by reference.
            string inputPath = folder, outputPath = folder, outputName = "out.sqlite";
            return ImportRoutines.ImportMain(ref inputPath, ref inputName, ref table, ref start, ref end, ref outputPath, ref outputName, null);
        }

        /// <summary>The rows of the output's isolates table, column name to value.</summary>
        private List<Dictionary<string, object>> Isolates()
        {
            var rows = new List<Dictionary<string, object>>();
            using (var connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(folder + "out.sqlite")))
            {
                connection.Open();
                // Sorted by the row index column, so rows come back in the order the tests expect.
                using (var command = new SQLiteCommand($"SELECT * FROM [{DatabaseHelper.IsolatesTableName}] ORDER BY [{DatabaseHelper.RowIndexColumnName}]", connection))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each row becomes a map from column name to value; empty cells are
                        // DBNull, and two columns with the same name would make ToDictionary
                        // throw.
                        rows.Add(Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, reader.GetValue));
                    }
                }
            }
            return rows;
        }

        /// <summary>The codes the unmatched-code log holds for the last conversion, in order.</summary>
        private static string[] UnmatchedCodes()
        {
            // The log database is under the application folder, not the test folder, so it keeps
            // rows from every run and Dispose does not delete it.
            using (var connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(Globals.ApplicationPath + Globals.BacLinkLogSQLiteFileName)))
            using (var command = new SQLiteCommand("SELECT Code FROM Unmatched_Codes WHERE RunID = @run ORDER BY Code", connection))
            {
                connection.Open();
                // Only the codes of the latest conversion are returned; the ORDER BY sorts them by
                // binary comparison, which puts "SCREEN" before "ZZZ".
                command.Parameters.AddWithValue("@run", Globals.CurrentConversionID.ToString());
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    var codes = new List<string>();
                    while (reader.Read()) codes.Add(reader.GetString(0));
                    return codes.ToArray();
                }
            }
        }

        /// <summary>
        /// Writes a one-sheet workbook (.xlsx) whose cells are the given texts, row by row.
        /// </summary>
        private static void WriteWorkbook(string path, string sheetName, params string[][] rows)
        {
            // Inline string cells need no shared-strings part; 'A' + column gives single letters
            // only, so a row can hold at most 26 cells. Text "PID" in column 0 of row 1 gives
            // r="A1".
            string Cell(string text, int column, int row) =>
                $"<c r=\"{(char)('A' + column)}{row}\" t=\"inlineStr\"><is><t>{System.Security.SecurityElement.Escape(text)}</t></is></c>";
            // Row numbers start at 1, so the list index r is written as r + 1.
            string sheet = "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>" +
                string.Concat(rows.Select((cells, r) => $"<row r=\"{r + 1}\">" + string.Concat(cells.Select((text, c) => Cell(text, c, r + 1))) + "</row>")) +
                "</sheetData></worksheet>";
            // The smallest package a reader can open: content types, root relationship, workbook,
            // its relationship to the sheet, and the sheet.
            var parts = new Dictionary<string, string>
            {
                ["[Content_Types].xml"] = "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>",
                ["_rels/.rels"] = "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>",
                ["xl/workbook.xml"] = $"<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"{sheetName}\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>",
                ["xl/_rels/workbook.xml.rels"] = "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>",
                ["xl/worksheets/sheet1.xml"] = sheet
            };
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach (var part in parts)
                {
                    // Each entry's writer is disposed before the next entry is created, because a
                    // zip archive in create mode allows only one open entry stream at a time.
                    using (var writer = new StreamWriter(zip.CreateEntry(part.Key).Open()))
                    {
                        writer.Write(part.Value);
                    }
                }
            }
        }
    }
}
