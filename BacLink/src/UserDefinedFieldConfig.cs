/*
 * Defines one output field that is not in the field list, for ModifyFieldListForm's
 * "(User-defined…)" entry: its database name, description, type (text or date), length and, for a
 * date, the date format of the input. The name is made a valid dBASE field name on OK, and OK
 * needs one. A date field is 8 long. The caller reads the definition through RetrieveFormOptions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TorroTec;
using LibraryResources = TorroTec.TorroTec_Resources.Resources;

namespace BacLink
{
    /// <summary>
    /// Dialog that defines a user-defined field; after DialogResult.OK the caller reads it through
    /// RetrieveFormOptions.
    /// </summary>
    internal class UserDefinedFieldConfig : FormTemplate
    {
        /// <summary>
        /// The field types offered, as stored in DataField.dbType.
        /// </summary>
        private const string TextType = "TEXT";
        private const string DateType = "DATE";

        /// <summary>
        /// Starts as a text field of length 10 with the first date format chosen for when the
        /// type becomes a date.
        /// </summary>
        public UserDefinedFieldConfig()
        {
            InitializeComponent();
            TypeComboBox.DisplayMember = "Item1";
            TypeComboBox.ValueMember = "Item2";
            TypeComboBox.DataSource = new[] { Tuple.Create(LibraryResources.Text, TextType), Tuple.Create(LibraryResources.Date, DateType) };
            MainModule.LoadDateFormats(ref DateFormatComboBox);
            DateFormatComboBox.SelectedIndex = 0;
            TypeChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Puts the localised texts on the caption, the labels and the buttons.
        /// </summary>
        protected override void ApplyTranslations()
        {
            Text = LibraryResources.UserDefined;
            NameLabel.Text = LibraryResources.FieldName;
            DescriptionLabel.Text = LibraryResources.Description;
            TypeLabel.Text = LibraryResources.FieldType;
            LengthLabel.Text = LibraryResources.FieldLength;
            DateFormatLabel.Text = LibraryResources.DateFormat;
            OkButton.Text = LibraryResources.OK1;
            Cancel_Button.Text = LibraryResources.Cancel1;
        }

        #region Controls

        internal Label NameLabel;
        internal TextBox NameTextBox;
        internal Label DescriptionLabel;
        internal TextBox DescriptionTextBox;
        internal Label TypeLabel;
        internal ComboBox TypeComboBox;
        internal Label LengthLabel;
        internal NumericUpDown LengthUpDown;
        internal Label DateFormatLabel;
        internal ComboBox DateFormatComboBox;
        internal Button OkButton;
        internal Button Cancel_Button;

        /// <summary>
        /// Designer layout: a label and an entry per line, OK and Cancel at the bottom right.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            NameLabel = new Label();
            NameTextBox = new TextBox();
            DescriptionLabel = new Label();
            DescriptionTextBox = new TextBox();
            TypeLabel = new Label();
            TypeComboBox = new ComboBox();
            LengthLabel = new Label();
            LengthUpDown = new NumericUpDown();
            DateFormatLabel = new Label();
            DateFormatComboBox = new ComboBox();
            OkButton = new Button();
            Cancel_Button = new Button();
            ((System.ComponentModel.ISupportInitialize)LengthUpDown).BeginInit();
            SuspendLayout();

            // One label and one entry per line, 26 pixels apart
            Label[] labels = { NameLabel, DescriptionLabel, TypeLabel, LengthLabel, DateFormatLabel };
            Control[] entries = { NameTextBox, DescriptionTextBox, TypeComboBox, LengthUpDown, DateFormatComboBox };
            string[] names = { "Name", "Description", "Type", "Length", "DateFormat" };
            string[] texts = { "Field name", "Description", "Field type", "Field length", "Date format" };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].AutoSize = true;
                labels[i].Location = new Point(12, 15 + 26 * i);
                labels[i].Name = names[i] + "Label";
                labels[i].Text = texts[i];
                entries[i].Location = new Point(138, 12 + 26 * i);
                entries[i].Name = names[i] + entries[i].GetType().Name;
                entries[i].Size = new Size(i == 1 ? 234 : 120, 20);
                entries[i].TabIndex = i;
                Controls.Add(labels[i]);
                Controls.Add(entries[i]);
            }
            NameTextBox.CharacterCasing = CharacterCasing.Upper;
            NameTextBox.MaxLength = 10;
            TypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            TypeComboBox.SelectedIndexChanged += TypeChanged;
            LengthUpDown.Minimum = 1;
            LengthUpDown.Maximum = 254;
            LengthUpDown.Value = 10;
            DateFormatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            // OkButton
            OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OkButton.Location = new Point(176, 148);
            OkButton.Name = "OkButton";
            OkButton.Size = new Size(95, 23);
            OkButton.TabIndex = 5;
            OkButton.Text = "&OK";
            OkButton.UseVisualStyleBackColor = true;
            OkButton.Click += OkButton_Click;

            // Cancel_Button
            Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Location = new Point(277, 148);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(95, 23);
            Cancel_Button.TabIndex = 6;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;

            // UserDefinedFieldConfig
            AcceptButton = OkButton;
            CancelButton = Cancel_Button;
            ClientSize = new Size(384, 183);
            Controls.Add(OkButton);
            Controls.Add(Cancel_Button);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UserDefinedFieldConfig";
            Text = "User defined";
            ((System.ComponentModel.ISupportInitialize)LengthUpDown).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Controls

        /// <summary>
        /// A date field takes the date format and has the fixed length 8; a text field takes a
        /// length.
        /// </summary>
        private void TypeChanged(object sender, EventArgs e)
        {
            bool isDate = (TypeComboBox.SelectedValue as string) == DateType;
            DateFormatComboBox.Enabled = isDate;
            LengthUpDown.Enabled = !isDate;
            if (isDate)
            {
                LengthUpDown.Value = 8;
            }
        }

        /// <summary>
        /// Makes the name a valid dBASE field name and closes with OK; without a name it asks for
        /// one and stays open.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(NameTextBox.Text))
            {
                MessageBox.Show(LibraryResources.PleaseReEnter, LibraryResources.InvalidEntry, MessageBoxButtons.OK);
                NameTextBox.Focus();
                return;
            }

            NameTextBox.Text = modDatabaseRoutines.ValidateDBaseFieldName(NameTextBox.Text.Trim());
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Hands back the field's database name, description (the name when none was given),
        /// type, length and date format (empty for a text field).
        /// </summary>
        public void RetrieveFormOptions(ref string fieldDBName, ref string fieldDescription, ref string fieldDataType, ref int fieldWidth, ref string fieldDateFormat)
        {
            fieldDBName = NameTextBox.Text;
            fieldDescription = string.IsNullOrWhiteSpace(DescriptionTextBox.Text) ? fieldDBName : DescriptionTextBox.Text.Trim();
            fieldDataType = (string)TypeComboBox.SelectedValue;
            fieldWidth = (int)LengthUpDown.Value;
            fieldDateFormat = fieldDataType == DateType ? DateFormatComboBox.Text : string.Empty;
        }
    }
}
