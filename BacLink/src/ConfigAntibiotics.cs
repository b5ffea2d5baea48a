/*
 * The antibiotic questions about the input file: whether it holds antibiotic results, by which
 * guidelines and test methods, whether the antibiotics come in a fixed or a variable sequence, and
 * how many rows and test methods an isolate takes. The form shows the answers stored in
 * Globals.BaclinkConfig.ImportFile and writes them back only on OK, which is also what marks the
 * questions as answered for SourceFileStructure; Cancel changes nothing. With several guidelines
 * in one file, "Configure guidelines" opens GuidelineConfigurationForm for the codes that name
 * each guideline in the data.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TorroTec;
using LibraryResources = TorroTec.TorroTec_Resources.Resources;

namespace BacLink
{
    /// <summary>
    /// Dialog of the antibiotic questions; OK stores the answers in the import file configuration.
    /// </summary>
    internal class ConfigAntibiotics : FormTemplate
    {
        /// <summary>
        /// Shows the stored answers; a configuration without antibiotic results leaves the other
        /// questions disabled.
        /// </summary>
        public ConfigAntibiotics()
        {
            // Builds the controls and wires EnableQuestions to the results check box and the
            // guideline combo box, so the assignments below can already raise it.
            InitializeComponent();

            Type_ImportFileStructure file = Globals.BaclinkConfig.ImportFile;
            // Filling the combo box can raise SelectedIndexChanged and so EnableQuestions. OK
            // later stores this combo box's selected value as TestGuidelines.
            MainModule.LoadGuidelines(ref GuidelinesComboBox);
            HasAntibioticResultsCheckBox.Checked = file.HasAntibioticResults;
            // A null MethodTested leaves all three boxes unchecked. Otherwise indexes 0, 1 and 2
            // are disk diffusion, MIC and Etest, the same order OkButton_Click writes, so a
            // non-null array needs at least three entries.
            DiskCheckBox.Checked = file.MethodTested != null && file.MethodTested[0];
            MicCheckBox.Checked = file.MethodTested != null && file.MethodTested[1];
            EtestCheckBox.Checked = file.MethodTested != null && file.MethodTested[2];
            // Each pair of radio buttons is set from one flag, one button as the flag and the
            // other as its negation, so exactly one button of each pair is checked. For example,
            // VariableSequence false checks Fixed.
            FixedSequenceRadioButton.Checked = !file.VariableSequence;
            VariableSequenceRadioButton.Checked = file.VariableSequence;
            // The flags differ in sense: SingleRows true selects one row, while
            // MultipleMethodsPerLine true selects more than one method.
            OneRowRadioButton.Checked = file.SingleRows;
            MoreThanOneRowRadioButton.Checked = !file.SingleRows;
            OneMethodRadioButton.Checked = !file.MultipleMethodsPerLine;
            MoreThanOneMethodRadioButton.Checked = file.MultipleMethodsPerLine;
            // EnableQuestions is called directly because setting Checked to its current value
            // raises no CheckedChanged, and a new check box starts false. Without this call, a
            // file without results would leave every question enabled.
            EnableQuestions(this, EventArgs.Empty);
        }

        /// <summary>
        /// Puts the localised texts on the caption and the controls.
        /// </summary>
        protected override void ApplyTranslations()
        {
            // Replaces the English default texts from InitializeComponent, including the form
            // caption.
            Text = LibraryResources.Antibiotics;
            InstructionsLabel.Text = LibraryResources.EnterInformationAboutTheAntibioticsInYourDataFile;
            HasAntibioticResultsCheckBox.Text = LibraryResources.TheDataFileHasAntibioticResults;
            GuidelinesLabel.Text = LibraryResources.Guidelines;
            ConfigureGuidelinesButton.Text = LibraryResources.ConfigureGuidelines;
            TestMethodsLabel.Text = LibraryResources.TestMethods;
            DiskCheckBox.Text = LibraryResources.DiskDiffusion;
            MicCheckBox.Text = LibraryResources.MIC;
            EtestCheckBox.Text = LibraryResources.Etest;
            SequenceLabel.Text = LibraryResources.AntibioticSequence;
            FixedSequenceRadioButton.Text = LibraryResources.FixedAntibioticSequence;
            VariableSequenceRadioButton.Text = LibraryResources.VariableAntibioticSequence;
            RowsLabel.Text = LibraryResources.NumberOfRowsOfDataForEachIsolate;
            OneRowRadioButton.Text = LibraryResources.OneRow;
            MoreThanOneRowRadioButton.Text = LibraryResources.MoreThanOneRow;
            MethodsLabel.Text = LibraryResources.NumberOfTestMethodsInOneRowOfData;
            OneMethodRadioButton.Text = LibraryResources.OneMethod;
            MoreThanOneMethodRadioButton.Text = LibraryResources.MoreThanOneMethod;
            OkButton.Text = LibraryResources.OK1;
            Cancel_Button.Text = LibraryResources.Cancel1;
        }

        #region Controls

        /// <summary>
        /// Each pair of radio buttons sits in its own panel. This keeps the groups apart and lets
        /// EnableQuestions switch a whole pair through its panel.
        /// </summary>
        internal Label InstructionsLabel;
        internal CheckBox HasAntibioticResultsCheckBox;
        internal Label GuidelinesLabel;
        internal ComboBox GuidelinesComboBox;
        internal Button ConfigureGuidelinesButton;
        internal Label TestMethodsLabel;
        internal CheckBox DiskCheckBox;
        internal CheckBox MicCheckBox;
        internal CheckBox EtestCheckBox;
        internal Label SequenceLabel;
        internal Panel SequencePanel;
        internal RadioButton FixedSequenceRadioButton;
        internal RadioButton VariableSequenceRadioButton;
        internal Label RowsLabel;
        internal Panel RowsPanel;
        internal RadioButton OneRowRadioButton;
        internal RadioButton MoreThanOneRowRadioButton;
        internal Label MethodsLabel;
        internal Panel MethodsPanel;
        internal RadioButton OneMethodRadioButton;
        internal RadioButton MoreThanOneMethodRadioButton;
        internal Button OkButton;
        internal Button Cancel_Button;

        /// <summary>
        /// Designer layout: the results check box, then one line per question with its label on
        /// the left and its choices on the right (each pair of radio buttons in its own panel),
        /// and OK and Cancel at the bottom right.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            InstructionsLabel = new Label();
            HasAntibioticResultsCheckBox = new CheckBox();
            GuidelinesLabel = new Label();
            GuidelinesComboBox = new ComboBox();
            ConfigureGuidelinesButton = new Button();
            TestMethodsLabel = new Label();
            DiskCheckBox = new CheckBox();
            MicCheckBox = new CheckBox();
            EtestCheckBox = new CheckBox();
            SequenceLabel = new Label();
            SequencePanel = new Panel();
            FixedSequenceRadioButton = new RadioButton();
            VariableSequenceRadioButton = new RadioButton();
            RowsLabel = new Label();
            RowsPanel = new Panel();
            OneRowRadioButton = new RadioButton();
            MoreThanOneRowRadioButton = new RadioButton();
            MethodsLabel = new Label();
            MethodsPanel = new Panel();
            OneMethodRadioButton = new RadioButton();
            MoreThanOneMethodRadioButton = new RadioButton();
            OkButton = new Button();
            Cancel_Button = new Button();
            SuspendLayout();

            // InstructionsLabel
            InstructionsLabel.Location = new Point(12, 9);
            InstructionsLabel.Name = "InstructionsLabel";
            InstructionsLabel.Size = new Size(560, 30);
            InstructionsLabel.Text = "Enter information about the antibiotics in your data file";

            // HasAntibioticResultsCheckBox
            HasAntibioticResultsCheckBox.Location = new Point(12, 42);
            HasAntibioticResultsCheckBox.Name = "HasAntibioticResultsCheckBox";
            HasAntibioticResultsCheckBox.Size = new Size(560, 20);
            HasAntibioticResultsCheckBox.TabIndex = 0;
            HasAntibioticResultsCheckBox.Text = "The data file has antibiotic results";
            HasAntibioticResultsCheckBox.CheckedChanged += EnableQuestions;

            // GuidelinesLabel, GuidelinesComboBox, ConfigureGuidelinesButton
            GuidelinesLabel.AutoSize = true;
            GuidelinesLabel.Location = new Point(12, 75);
            GuidelinesLabel.Name = "GuidelinesLabel";
            GuidelinesLabel.Text = "Guidelines";
            GuidelinesComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            GuidelinesComboBox.Location = new Point(268, 72);
            GuidelinesComboBox.Name = "GuidelinesComboBox";
            GuidelinesComboBox.Size = new Size(150, 21);
            GuidelinesComboBox.TabIndex = 1;
            GuidelinesComboBox.SelectedIndexChanged += EnableQuestions;
            ConfigureGuidelinesButton.Location = new Point(424, 71);
            ConfigureGuidelinesButton.Name = "ConfigureGuidelinesButton";
            ConfigureGuidelinesButton.Size = new Size(148, 23);
            ConfigureGuidelinesButton.TabIndex = 2;
            ConfigureGuidelinesButton.Text = "Configure guidelines";
            ConfigureGuidelinesButton.UseVisualStyleBackColor = true;
            ConfigureGuidelinesButton.Click += ConfigureGuidelinesButton_Click;

            // TestMethodsLabel and the three method check boxes
            TestMethodsLabel.AutoSize = true;
            TestMethodsLabel.Location = new Point(12, 106);
            TestMethodsLabel.Name = "TestMethodsLabel";
            TestMethodsLabel.Text = "Test methods";
            CheckBox[] methods = { DiskCheckBox, MicCheckBox, EtestCheckBox };
            string[] methodNames = { "Disk diffusion", "MIC", "Etest" };
            for (int i = 0; i < methods.Length; i++)
            {
                methods[i].Location = new Point(268 + 102 * i, 103);
                methods[i].Name = methodNames[i].Replace(" ", string.Empty) + "CheckBox";
                methods[i].Size = new Size(100, 20);
                methods[i].TabIndex = 3 + i;
                methods[i].Text = methodNames[i];
            }

            // The three pairs of choices, each pair in a panel of its own so they are separate groups
            Label[] labels = { SequenceLabel, RowsLabel, MethodsLabel };
            Panel[] panels = { SequencePanel, RowsPanel, MethodsPanel };
            RadioButton[][] choices =
            {
                new[] { FixedSequenceRadioButton, VariableSequenceRadioButton },
                new[] { OneRowRadioButton, MoreThanOneRowRadioButton },
                new[] { OneMethodRadioButton, MoreThanOneMethodRadioButton }
            };
            string[] names = { "Sequence", "Rows", "Methods" };
            string[] questions = { "Antibiotic sequence", "Number of rows of data for each isolate", "Number of test methods in one row of data" };
            string[][] answers = { new[] { "Fixed", "Variable" }, new[] { "One row", "More than one row" }, new[] { "One method", "More than one method" } };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].Location = new Point(12, 137 + 31 * i);
                labels[i].Name = names[i] + "Label";
                labels[i].Size = new Size(250, 26);
                labels[i].Text = questions[i];
                panels[i].Location = new Point(268, 132 + 31 * i);
                panels[i].Name = names[i] + "Panel";
                panels[i].Size = new Size(304, 26);
                panels[i].TabIndex = 6 + i;
                for (int j = 0; j < 2; j++)
                {
                    choices[i][j].Location = new Point(152 * j, 3);
                    choices[i][j].Name = answers[i][j].Replace(" ", string.Empty) + "RadioButton";
                    choices[i][j].Size = new Size(150, 20);
                    choices[i][j].TabIndex = j;
                    choices[i][j].Text = answers[i][j];
                    panels[i].Controls.Add(choices[i][j]);
                }
                Controls.Add(labels[i]);
                Controls.Add(panels[i]);
            }

            // OkButton
            OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OkButton.Location = new Point(376, 238);
            OkButton.Name = "OkButton";
            OkButton.Size = new Size(95, 23);
            OkButton.TabIndex = 10;
            OkButton.Text = "&OK";
            OkButton.UseVisualStyleBackColor = true;
            OkButton.Click += OkButton_Click;

            // Cancel_Button
            Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Location = new Point(477, 238);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(95, 23);
            Cancel_Button.TabIndex = 11;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;

            // ConfigAntibiotics
            AcceptButton = OkButton;
            CancelButton = Cancel_Button;
            ClientSize = new Size(584, 273);
            Controls.Add(InstructionsLabel);
            Controls.Add(HasAntibioticResultsCheckBox);
            Controls.Add(GuidelinesLabel);
            Controls.Add(GuidelinesComboBox);
            Controls.Add(ConfigureGuidelinesButton);
            Controls.Add(TestMethodsLabel);
            Controls.AddRange(methods);
            Controls.Add(OkButton);
            Controls.Add(Cancel_Button);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ConfigAntibiotics";
            Text = "Antibiotics";
            ResumeLayout(false);
        }

        #endregion Controls

        /// <summary>
        /// Enables the questions only for a file with antibiotic results, and the guideline codes
        /// only when one file holds several guidelines.
        /// </summary>
        private void EnableQuestions(object sender, EventArgs e)
        {
            // Disabling a panel also disables the radio buttons inside it. Disabled controls keep
            // their values, and OK stores them even when the results box is unchecked.
            bool results = HasAntibioticResultsCheckBox.Checked;
            foreach (Control c in new Control[] { GuidelinesComboBox, DiskCheckBox, MicCheckBox, EtestCheckBox, SequencePanel, RowsPanel, MethodsPanel })
            {
                c.Enabled = results;
            }
            // The button needs both a file with results and a selected value equal to the Multiple
            // code. A selected value that is not a string reads as null here.
            ConfigureGuidelinesButton.Enabled = results && (GuidelinesComboBox.SelectedValue as string) == BacLinkGuidelineCodes.Multiple;
        }

        /// <summary>
        /// Opens the codes that name each guideline in the data; that form stores its own changes.
        /// </summary>
        private void ConfigureGuidelinesButton_Click(object sender, EventArgs e)
        {
            // The using block disposes the guideline form once the modal call returns. Nothing
            // from that form is read back here.
            using (var guidelinesForm = new GuidelineConfigurationForm())
            {
                FormHelper.ShowModalChild(this, guidelinesForm);
            }
        }

        /// <summary>
        /// Stores every answer in the import file configuration and closes with OK.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            // This is a ref local, so each assignment below writes into
            // Globals.BaclinkConfig.ImportFile itself, even if its type is a value type.
            ref Type_ImportFileStructure file = ref Globals.BaclinkConfig.ImportFile;
            file.HasAntibioticResults = HasAntibioticResultsCheckBox.Checked;
            // The stored value is null when nothing is selected or the selected value is not a
            // string.
            file.TestGuidelines = GuidelinesComboBox.SelectedValue as string;
            // A new three-entry array in the order the constructor reads: disk diffusion, MIC,
            // Etest.
            file.MethodTested = new[] { DiskCheckBox.Checked, MicCheckBox.Checked, EtestCheckBox.Checked };
            file.VariableSequence = VariableSequenceRadioButton.Checked;
            file.SingleRows = OneRowRadioButton.Checked;
            file.MultipleMethodsPerLine = MoreThanOneMethodRadioButton.Checked;
            // OK is the result callers can tell apart from Cancel, whose button has
            // DialogResult.Cancel set in InitializeComponent.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
