/*
 * Lets the user give one or more local location codes their standard location: the location code
 * and name, the institution, the department and the location type. The institution starts as the
 * configuration's laboratory code, as the location dictionary fills in an empty one; the
 * department and location type boxes offer the default department and location types of the code
 * folder and accept other codes. Each entry is limited to the length of its output field. OK needs
 * a location code; the caller reads the result back through RetrieveResults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TorroTec.TorroTec_Resources;

namespace TorroTec
{
    /// <summary>
    /// Dialog that defines the standard location of local location codes; after DialogResult.OK
    /// the caller reads it through RetrieveResults.
    /// </summary>
    public class BacLinkDefineLocationCode : FormTemplate
    {
        /// <summary>
        /// Expects at least one local code. codePath is the folder whose CodeList_ files may
        /// replace the default department and location types; the three lengths limit the
        /// institution, department and location type.
        /// </summary>
        public BacLinkDefineLocationCode(Type_BacLinkConfiguration bacLinkConfig_, string codePath, int institutionLength, int departmentLength, int locationTypeLength, List<string> localLocationCodes)
        {
            InitializeComponent();
            _localCodes = localLocationCodes;

            LocalCodeTextBox.Text = string.Join(", ", localLocationCodes);
            InstitutionTextBox.MaxLength = institutionLength;
            DepartmentComboBox.MaxLength = departmentLength;
            LocationTypeComboBox.MaxLength = locationTypeLength;
            string laboratory = (bacLinkConfig_.LaboratoryCode ?? string.Empty).Trim();
            InstitutionTextBox.Text = laboratory.Length > institutionLength ? laboratory.Substring(0, institutionLength) : laboratory;
            DepartmentComboBox.Items.AddRange(DepartmentTypes.DefaultList(codePath).Skip(1).Select(c => c.Code).ToArray());
            LocationTypeComboBox.Items.AddRange(LocationTypes.DefaultList(codePath).Skip(1).Select(c => c.Code).ToArray());
        }

        /// <summary>
        /// Puts the localised texts on the caption, the labels and the buttons.
        /// </summary>
        protected override void ApplyTranslations()
        {
            Text = DynamicTranslator.DataField("Location");
            LocalCodeLabel.Text = Resources.LocalCode;
            LocationCodeLabel.Text = Resources.CALNEVIOCode1;
            DescriptionLabel.Text = Resources.Description;
            InstitutionLabel.Text = DynamicTranslator.DataField("Institution");
            DepartmentLabel.Text = DynamicTranslator.DataField("Department");
            LocationTypeLabel.Text = DynamicTranslator.DataField("Location type");
            OkButton.Text = Resources.OK1;
            Cancel_Button.Text = Resources.Cancel1;
        }

        #region Column Names

        /// <summary>
        /// Names of the columns of the table that RetrieveResults returns.
        /// </summary>
        public class ColumnNames
        {
            public static string LocalCode { get; private set; } = "LocalCode";

            public static string CALNEVIO_Code { get; private set; } = "CALNEVIO_Code";

            public static string Description { get; private set; } = "Description";
        }

        #endregion Column Names

        private readonly List<string> _localCodes;

        #region Controls

        internal Label LocalCodeLabel;
        internal TextBox LocalCodeTextBox;
        internal Label LocationCodeLabel;
        internal TextBox LocationCodeTextBox;
        internal Label DescriptionLabel;
        internal TextBox DescriptionTextBox;
        internal Label InstitutionLabel;
        internal TextBox InstitutionTextBox;
        internal Label DepartmentLabel;
        internal ComboBox DepartmentComboBox;
        internal Label LocationTypeLabel;
        internal ComboBox LocationTypeComboBox;
        internal Button OkButton;
        internal Button Cancel_Button;

        /// <summary>
        /// Designer layout: a label and an entry per line, OK and Cancel at the bottom right;
        /// Cancel_Button is also the form's CancelButton and OkButton its AcceptButton.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            LocalCodeLabel = new Label();
            LocalCodeTextBox = new TextBox();
            LocationCodeLabel = new Label();
            LocationCodeTextBox = new TextBox();
            DescriptionLabel = new Label();
            DescriptionTextBox = new TextBox();
            InstitutionLabel = new Label();
            InstitutionTextBox = new TextBox();
            DepartmentLabel = new Label();
            DepartmentComboBox = new ComboBox();
            LocationTypeLabel = new Label();
            LocationTypeComboBox = new ComboBox();
            OkButton = new Button();
            Cancel_Button = new Button();
            SuspendLayout();

            // One label and one entry per line, 26 pixels apart
            Label[] labels = { LocalCodeLabel, LocationCodeLabel, DescriptionLabel, InstitutionLabel, DepartmentLabel, LocationTypeLabel };
            Control[] entries = { LocalCodeTextBox, LocationCodeTextBox, DescriptionTextBox, InstitutionTextBox, DepartmentComboBox, LocationTypeComboBox };
            string[] names = { "LocalCode", "LocationCode", "Description", "Institution", "Department", "LocationType" };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].AutoSize = true;
                labels[i].Location = new Point(12, 15 + 26 * i);
                labels[i].Name = names[i] + "Label";
                labels[i].TabIndex = 2 * i;
                entries[i].Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                entries[i].Location = new Point(168, 12 + 26 * i);
                entries[i].Name = names[i] + (entries[i] is ComboBox ? "ComboBox" : "TextBox");
                entries[i].Size = new Size(264, 20);
                entries[i].TabIndex = 2 * i + 1;
                Controls.Add(labels[i]);
                Controls.Add(entries[i]);
            }
            LocalCodeLabel.Text = "Local code";
            LocationCodeLabel.Text = "&CALNEVIO code";
            DescriptionLabel.Text = "Description";
            InstitutionLabel.Text = "Institution";
            DepartmentLabel.Text = "Department";
            LocationTypeLabel.Text = "Location type";
            LocalCodeTextBox.ReadOnly = true;
            LocalCodeTextBox.TabStop = false;

            // OkButton
            OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OkButton.Location = new Point(236, 176);
            OkButton.Name = "OkButton";
            OkButton.Size = new Size(95, 23);
            OkButton.TabIndex = 12;
            OkButton.Text = "&OK";
            OkButton.UseVisualStyleBackColor = true;
            OkButton.Click += OkButton_Click;

            // Cancel_Button
            Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Location = new Point(337, 176);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(95, 23);
            Cancel_Button.TabIndex = 13;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;

            // BacLinkDefineLocationCode
            AcceptButton = OkButton;
            CancelButton = Cancel_Button;
            ClientSize = new Size(444, 211);
            Controls.Add(OkButton);
            Controls.Add(Cancel_Button);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BacLinkDefineLocationCode";
            Text = "Location";
            Shown += (s, e) => LocationCodeTextBox.Focus();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Controls

        /// <summary>
        /// Closes with OK once a location code is entered; otherwise says so and stays open.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(LocationCodeTextBox.Text))
            {
                MessageBox.Show(Resources.YouHaveNotYetSelectedACode, Resources.InvalidEntry, MessageBoxButtons.OK);
                LocationCodeTextBox.Focus();
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Hands back a table with one row per local code holding the location code and name, and
        /// in locationEntry the location code, name, institution, department and location type.
        /// </summary>
        public void RetrieveResults(ref DataTable localCodesDataTable_, ref DictionaryInfoEntry locationEntry)
        {
            string code = LocationCodeTextBox.Text.Trim();
            string description = DescriptionTextBox.Text.Trim();
            localCodesDataTable_ = new DataTable();
            localCodesDataTable_.Columns.Add(ColumnNames.LocalCode, typeof(string));
            localCodesDataTable_.Columns.Add(ColumnNames.CALNEVIO_Code, typeof(string));
            localCodesDataTable_.Columns.Add(ColumnNames.Description, typeof(string));
            foreach (string localCode in _localCodes)
            {
                localCodesDataTable_.Rows.Add(localCode, code, description);
            }

            locationEntry.DictLocalCode = _localCodes.FirstOrDefault() ?? string.Empty;
            locationEntry.DictCalnevioCode = code;
            locationEntry.DictFullText = description;
            locationEntry.DictCalnevioInstitutionCode = InstitutionTextBox.Text.Trim();
            locationEntry.DictCalnevioDepartmentCode = DepartmentComboBox.Text.Trim();
            locationEntry.DictCalnevioLocationType = LocationTypeComboBox.Text.Trim();
        }
    }
}
