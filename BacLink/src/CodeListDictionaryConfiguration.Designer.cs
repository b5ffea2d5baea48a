namespace BacLink {
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class CodeListDictionaryConfiguration : global::TorroTec.FormTemplate
    {
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            IndicateTheCodesToUseLabel = new System.Windows.Forms.Label();
            OkButton = new System.Windows.Forms.Button();
            OkButton.Click += new System.EventHandler(OkButton_Click);
            Cancel_Button = new System.Windows.Forms.Button();
            IndicateTheRelationLabel = new System.Windows.Forms.Label();
            DescriptionsAreNotRequiredLabel = new System.Windows.Forms.Label();
            NoCodeValidationRadioButton = new System.Windows.Forms.RadioButton();
            NoCodeValidationRadioButton.CheckedChanged += new System.EventHandler(RadioButtons_CheckedChanged);
            UseCodesFromTheTableBelowRadioButton = new System.Windows.Forms.RadioButton();
            UseCodesFromTheTableBelowRadioButton.CheckedChanged += new System.EventHandler(RadioButtons_CheckedChanged);
            CodeTablePanel = new System.Windows.Forms.Panel();
            CodeTableDataGridView = new global::TorroTec.DoubleBufferedDataGridView();
            CodeTableDataGridView.Resize += new System.EventHandler(TableResized);
            DeleteRowButton = new System.Windows.Forms.Button();
            DeleteRowButton.Click += new System.EventHandler(DeleteCodeTableRow);
            UseCodesFromAFileRadioButton = new System.Windows.Forms.RadioButton();
            UseCodesFromAFileRadioButton.CheckedChanged += new System.EventHandler(RadioButtons_CheckedChanged);
            CodeFilePanel = new System.Windows.Forms.Panel();
            FieldComboBoxSubPanel = new System.Windows.Forms.Panel();
            CodesFieldComboBox = new System.Windows.Forms.ComboBox();
            OriginalFieldLabel = new System.Windows.Forms.Label();
            DescriptionFieldComboBox = new System.Windows.Forms.ComboBox();
            DescriptionField1Label = new System.Windows.Forms.Label();
            OriginalFieldComboBox = new System.Windows.Forms.ComboBox();
            CodesFieldLabel = new System.Windows.Forms.Label();
            FileStructureLabel = new System.Windows.Forms.Label();
            FileStructureComboBox = new System.Windows.Forms.ComboBox();
            FileStructureComboBox.SelectedIndexChanged += new System.EventHandler(FileStructureComboBox_SelectedIndexChanged);
            ViewCodesButton = new System.Windows.Forms.Button();
            ViewCodesButton.Click += new System.EventHandler(ViewCodesButton_Click);
            BrowseForCodeFileButton = new System.Windows.Forms.Button();
            BrowseForCodeFileButton.Click += new System.EventHandler(BrowseForCodeFileButton_Click);
            FileNameTextBox = new System.Windows.Forms.TextBox();
            FileNameTextBox.TextChanged += new System.EventHandler(FileNameChanged);
            FileNameLabel = new System.Windows.Forms.Label();
            CodeTablePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)CodeTableDataGridView).BeginInit();
            CodeFilePanel.SuspendLayout();
            FieldComboBoxSubPanel.SuspendLayout();
            SuspendLayout();
            // 
            // IndicateTheCodesToUseLabel
            // 
            IndicateTheCodesToUseLabel.AutoSize = true;
            IndicateTheCodesToUseLabel.Location = new System.Drawing.Point(12, 9);
            IndicateTheCodesToUseLabel.Name = "IndicateTheCodesToUseLabel";
            IndicateTheCodesToUseLabel.Size = new System.Drawing.Size(198, 13);
            IndicateTheCodesToUseLabel.TabIndex = 0;
            IndicateTheCodesToUseLabel.Text = "Indicate the codes to use in the new file.";
            // 
            // OkButton
            // 
            OkButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            OkButton.Location = new System.Drawing.Point(612, 12);
            OkButton.Name = "OkButton";
            OkButton.Size = new System.Drawing.Size(125, 23);
            OkButton.TabIndex = 1;
            OkButton.Text = "&OK";
            OkButton.UseVisualStyleBackColor = true;
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Cancel_Button.Location = new System.Drawing.Point(612, 41);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(125, 23);
            Cancel_Button.TabIndex = 2;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // IndicateTheRelationLabel
            // 
            IndicateTheRelationLabel.AutoSize = true;
            IndicateTheRelationLabel.Location = new System.Drawing.Point(12, 31);
            IndicateTheRelationLabel.Name = "IndicateTheRelationLabel";
            IndicateTheRelationLabel.Size = new System.Drawing.Size(428, 13);
            IndicateTheRelationLabel.TabIndex = 3;
            IndicateTheRelationLabel.Text = "Indicate the relation between the original codes and the codes to use in the new" + " data file.";
            // 
            // DescriptionsAreNotRequiredLabel
            // 
            DescriptionsAreNotRequiredLabel.AutoSize = true;
            DescriptionsAreNotRequiredLabel.Location = new System.Drawing.Point(12, 53);
            DescriptionsAreNotRequiredLabel.Name = "DescriptionsAreNotRequiredLabel";
            DescriptionsAreNotRequiredLabel.Size = new System.Drawing.Size(145, 13);
            DescriptionsAreNotRequiredLabel.TabIndex = 4;
            DescriptionsAreNotRequiredLabel.Text = "Descriptions are not required.";
            // 
            // NoCodeValidationRadioButton
            // 
            NoCodeValidationRadioButton.AutoSize = true;
            NoCodeValidationRadioButton.Location = new System.Drawing.Point(12, 85);
            NoCodeValidationRadioButton.Name = "NoCodeValidationRadioButton";
            NoCodeValidationRadioButton.Size = new System.Drawing.Size(114, 17);
            NoCodeValidationRadioButton.TabIndex = 5;
            NoCodeValidationRadioButton.TabStop = true;
            NoCodeValidationRadioButton.Text = "&No code validation";
            NoCodeValidationRadioButton.UseVisualStyleBackColor = true;
            // 
            // UseCodesFromTheTableBelowRadioButton
            // 
            UseCodesFromTheTableBelowRadioButton.AutoSize = true;
            UseCodesFromTheTableBelowRadioButton.Location = new System.Drawing.Point(12, 108);
            UseCodesFromTheTableBelowRadioButton.Name = "UseCodesFromTheTableBelowRadioButton";
            UseCodesFromTheTableBelowRadioButton.Size = new System.Drawing.Size(174, 17);
            UseCodesFromTheTableBelowRadioButton.TabIndex = 6;
            UseCodesFromTheTableBelowRadioButton.TabStop = true;
            UseCodesFromTheTableBelowRadioButton.Text = "Use codes from the &table below";
            UseCodesFromTheTableBelowRadioButton.UseVisualStyleBackColor = true;
            // 
            // CodeTablePanel
            // 
            CodeTablePanel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            CodeTablePanel.Controls.Add(CodeTableDataGridView);
            CodeTablePanel.Controls.Add(DeleteRowButton);
            CodeTablePanel.Location = new System.Drawing.Point(12, 131);
            CodeTablePanel.Name = "CodeTablePanel";
            CodeTablePanel.Size = new System.Drawing.Size(725, 225);
            CodeTablePanel.TabIndex = 7;
            // 
            // CodeTableDataGridView
            // 
            CodeTableDataGridView.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            CodeTableDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            CodeTableDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            CodeTableDataGridView.Location = new System.Drawing.Point(3, 32);
            CodeTableDataGridView.Name = "CodeTableDataGridView";
            CodeTableDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            CodeTableDataGridView.Size = new System.Drawing.Size(719, 190);
            CodeTableDataGridView.TabIndex = 1;
            // 
            // DeleteRowButton
            // 
            DeleteRowButton.Location = new System.Drawing.Point(3, 3);
            DeleteRowButton.Name = "DeleteRowButton";
            DeleteRowButton.Size = new System.Drawing.Size(129, 23);
            DeleteRowButton.TabIndex = 0;
            DeleteRowButton.Text = "&Delete";
            DeleteRowButton.UseVisualStyleBackColor = true;
            // 
            // UseCodesFromAFileRadioButton
            // 
            UseCodesFromAFileRadioButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            UseCodesFromAFileRadioButton.AutoSize = true;
            UseCodesFromAFileRadioButton.Location = new System.Drawing.Point(12, 362);
            UseCodesFromAFileRadioButton.Name = "UseCodesFromAFileRadioButton";
            UseCodesFromAFileRadioButton.Size = new System.Drawing.Size(124, 17);
            UseCodesFromAFileRadioButton.TabIndex = 8;
            UseCodesFromAFileRadioButton.TabStop = true;
            UseCodesFromAFileRadioButton.Text = "Use codes from a &file";
            UseCodesFromAFileRadioButton.UseVisualStyleBackColor = true;
            // 
            // CodeFilePanel
            // 
            CodeFilePanel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            CodeFilePanel.Controls.Add(FieldComboBoxSubPanel);
            CodeFilePanel.Controls.Add(FileStructureLabel);
            CodeFilePanel.Controls.Add(FileStructureComboBox);
            CodeFilePanel.Controls.Add(ViewCodesButton);
            CodeFilePanel.Controls.Add(BrowseForCodeFileButton);
            CodeFilePanel.Controls.Add(FileNameTextBox);
            CodeFilePanel.Controls.Add(FileNameLabel);
            CodeFilePanel.Location = new System.Drawing.Point(12, 385);
            CodeFilePanel.Name = "CodeFilePanel";
            CodeFilePanel.Size = new System.Drawing.Size(725, 115);
            CodeFilePanel.TabIndex = 9;
            // 
            // FieldComboBoxSubPanel
            // 
            FieldComboBoxSubPanel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            FieldComboBoxSubPanel.Controls.Add(CodesFieldComboBox);
            FieldComboBoxSubPanel.Controls.Add(OriginalFieldLabel);
            FieldComboBoxSubPanel.Controls.Add(DescriptionFieldComboBox);
            FieldComboBoxSubPanel.Controls.Add(DescriptionField1Label);
            FieldComboBoxSubPanel.Controls.Add(OriginalFieldComboBox);
            FieldComboBoxSubPanel.Controls.Add(CodesFieldLabel);
            FieldComboBoxSubPanel.Location = new System.Drawing.Point(354, 30);
            FieldComboBoxSubPanel.Name = "FieldComboBoxSubPanel";
            FieldComboBoxSubPanel.Size = new System.Drawing.Size(371, 83);
            FieldComboBoxSubPanel.TabIndex = 12;
            // 
            // CodesFieldComboBox
            // 
            CodesFieldComboBox.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            CodesFieldComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            CodesFieldComboBox.FormattingEnabled = true;
            CodesFieldComboBox.Location = new System.Drawing.Point(163, 3);
            CodesFieldComboBox.Name = "CodesFieldComboBox";
            CodesFieldComboBox.Size = new System.Drawing.Size(205, 21);
            CodesFieldComboBox.TabIndex = 5;
            // 
            // OriginalFieldLabel
            // 
            OriginalFieldLabel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            OriginalFieldLabel.AutoSize = true;
            OriginalFieldLabel.Location = new System.Drawing.Point(7, 60);
            OriginalFieldLabel.Name = "OriginalFieldLabel";
            OriginalFieldLabel.Size = new System.Drawing.Size(69, 13);
            OriginalFieldLabel.TabIndex = 11;
            OriginalFieldLabel.Text = "Original code";
            // 
            // DescriptionFieldComboBox
            // 
            DescriptionFieldComboBox.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            DescriptionFieldComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            DescriptionFieldComboBox.FormattingEnabled = true;
            DescriptionFieldComboBox.Location = new System.Drawing.Point(163, 30);
            DescriptionFieldComboBox.Name = "DescriptionFieldComboBox";
            DescriptionFieldComboBox.Size = new System.Drawing.Size(205, 21);
            DescriptionFieldComboBox.TabIndex = 6;
            // 
            // DescriptionField1Label
            // 
            DescriptionField1Label.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            DescriptionField1Label.AutoSize = true;
            DescriptionField1Label.Location = new System.Drawing.Point(7, 33);
            DescriptionField1Label.Name = "DescriptionField1Label";
            DescriptionField1Label.Size = new System.Drawing.Size(60, 13);
            DescriptionField1Label.TabIndex = 10;
            DescriptionField1Label.Text = "Description";
            // 
            // OriginalFieldComboBox
            // 
            OriginalFieldComboBox.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            OriginalFieldComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            OriginalFieldComboBox.FormattingEnabled = true;
            OriginalFieldComboBox.Location = new System.Drawing.Point(163, 57);
            OriginalFieldComboBox.Name = "OriginalFieldComboBox";
            OriginalFieldComboBox.Size = new System.Drawing.Size(205, 21);
            OriginalFieldComboBox.TabIndex = 7;
            // 
            // CodesFieldLabel
            // 
            CodesFieldLabel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            CodesFieldLabel.AutoSize = true;
            CodesFieldLabel.Location = new System.Drawing.Point(7, 6);
            CodesFieldLabel.Name = "CodesFieldLabel";
            CodesFieldLabel.Size = new System.Drawing.Size(37, 13);
            CodesFieldLabel.TabIndex = 9;
            CodesFieldLabel.Text = "Codes";
            // 
            // FileStructureLabel
            // 
            FileStructureLabel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            FileStructureLabel.AutoSize = true;
            FileStructureLabel.Location = new System.Drawing.Point(361, 6);
            FileStructureLabel.Name = "FileStructureLabel";
            FileStructureLabel.Size = new System.Drawing.Size(67, 13);
            FileStructureLabel.TabIndex = 8;
            FileStructureLabel.Text = "File structure";
            // 
            // FileStructureComboBox
            // 
            FileStructureComboBox.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            FileStructureComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            FileStructureComboBox.FormattingEnabled = true;
            FileStructureComboBox.Location = new System.Drawing.Point(517, 3);
            FileStructureComboBox.Name = "FileStructureComboBox";
            FileStructureComboBox.Size = new System.Drawing.Size(205, 21);
            FileStructureComboBox.TabIndex = 4;
            // 
            // ViewCodesButton
            // 
            ViewCodesButton.Location = new System.Drawing.Point(3, 46);
            ViewCodesButton.Name = "ViewCodesButton";
            ViewCodesButton.Size = new System.Drawing.Size(129, 23);
            ViewCodesButton.TabIndex = 2;
            ViewCodesButton.Text = "&View codes";
            ViewCodesButton.UseVisualStyleBackColor = true;
            // 
            // BrowseForCodeFileButton
            // 
            BrowseForCodeFileButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            BrowseForCodeFileButton.Location = new System.Drawing.Point(219, 46);
            BrowseForCodeFileButton.Name = "BrowseForCodeFileButton";
            BrowseForCodeFileButton.Size = new System.Drawing.Size(129, 23);
            BrowseForCodeFileButton.TabIndex = 3;
            BrowseForCodeFileButton.Text = "&Browse";
            BrowseForCodeFileButton.UseVisualStyleBackColor = true;
            // 
            // FileNameTextBox
            // 
            FileNameTextBox.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            FileNameTextBox.Location = new System.Drawing.Point(3, 20);
            FileNameTextBox.Name = "FileNameTextBox";
            FileNameTextBox.Size = new System.Drawing.Size(345, 20);
            FileNameTextBox.TabIndex = 1;
            // 
            // FileNameLabel
            // 
            FileNameLabel.AutoSize = true;
            FileNameLabel.Location = new System.Drawing.Point(3, 4);
            FileNameLabel.Name = "FileNameLabel";
            FileNameLabel.Size = new System.Drawing.Size(52, 13);
            FileNameLabel.TabIndex = 0;
            FileNameLabel.Text = "File name";
            // 
            // CodeListDictionaryConfiguration
            // 
            CancelButton = Cancel_Button;
            ClientSize = new System.Drawing.Size(749, 512);
            Controls.Add(CodeFilePanel);
            Controls.Add(UseCodesFromAFileRadioButton);
            Controls.Add(CodeTablePanel);
            Controls.Add(UseCodesFromTheTableBelowRadioButton);
            Controls.Add(NoCodeValidationRadioButton);
            Controls.Add(DescriptionsAreNotRequiredLabel);
            Controls.Add(IndicateTheRelationLabel);
            Controls.Add(Cancel_Button);
            Controls.Add(OkButton);
            Controls.Add(IndicateTheCodesToUseLabel);
            MinimumSize = new System.Drawing.Size(709, 383);
            Name = "CodeListDictionaryConfiguration_New";
            Text = "Data codes";
            CodeTablePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)CodeTableDataGridView).EndInit();
            CodeFilePanel.ResumeLayout(false);
            CodeFilePanel.PerformLayout();
            FieldComboBoxSubPanel.ResumeLayout(false);
            FieldComboBoxSubPanel.PerformLayout();
            Load += new System.EventHandler(LoadInitialOptions);
            ResumeLayout(false);
            PerformLayout();
        }

        internal System.Windows.Forms.Label IndicateTheCodesToUseLabel;
        internal System.Windows.Forms.Button OkButton;
        internal System.Windows.Forms.Button Cancel_Button;
        internal System.Windows.Forms.Label IndicateTheRelationLabel;
        internal System.Windows.Forms.Label DescriptionsAreNotRequiredLabel;
        internal System.Windows.Forms.RadioButton NoCodeValidationRadioButton;
        internal System.Windows.Forms.RadioButton UseCodesFromTheTableBelowRadioButton;
        internal System.Windows.Forms.Panel CodeTablePanel;
        internal System.Windows.Forms.Button DeleteRowButton;
        internal global::TorroTec.DoubleBufferedDataGridView CodeTableDataGridView;
        internal System.Windows.Forms.RadioButton UseCodesFromAFileRadioButton;
        internal System.Windows.Forms.Panel CodeFilePanel;
        internal System.Windows.Forms.Label FileNameLabel;
        internal System.Windows.Forms.TextBox FileNameTextBox;
        internal System.Windows.Forms.Button BrowseForCodeFileButton;
        internal System.Windows.Forms.Button ViewCodesButton;
        internal System.Windows.Forms.ComboBox FileStructureComboBox;
        internal System.Windows.Forms.ComboBox OriginalFieldComboBox;
        internal System.Windows.Forms.ComboBox DescriptionFieldComboBox;
        internal System.Windows.Forms.ComboBox CodesFieldComboBox;
        internal System.Windows.Forms.Label FileStructureLabel;
        internal System.Windows.Forms.Label OriginalFieldLabel;
        internal System.Windows.Forms.Label DescriptionField1Label;
        internal System.Windows.Forms.Label CodesFieldLabel;
        internal System.Windows.Forms.Panel FieldComboBoxSubPanel;
    }
}
