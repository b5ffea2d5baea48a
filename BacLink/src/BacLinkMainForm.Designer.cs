/*
 * Designer part of the main form: the configuration box (file, country and laboratory codes,
 * file structure, languages), the isolate criteria box, the data files box (input file, table or
 * sheet, date range, output file) and the buttons that view the log, begin the conversion and
 * exit, with the background worker that runs the conversion.
 */
namespace BacLink
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    partial class BacLinkMainForm
    {
        /// <summary>
        /// Disposes the designer components with the form.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ConfigurationGroupBox = new System.Windows.Forms.GroupBox();
            this.ConfigurationFileTextBox = new System.Windows.Forms.TextBox();
            this.NewConfigurationButton = new System.Windows.Forms.Button();
            this.OpenConfigurationButton = new System.Windows.Forms.Button();
            this.SaveConfigurationButton = new System.Windows.Forms.Button();
            this.CountryCodeLabel = new System.Windows.Forms.Label();
            this.CountryCodeTextBox = new System.Windows.Forms.TextBox();
            this.LaboratoryCodeLabel = new System.Windows.Forms.Label();
            this.LaboratoryCodeTextBox = new System.Windows.Forms.TextBox();
            this.FileStructureButton = new System.Windows.Forms.Button();
            this.FileFormatLabel = new System.Windows.Forms.Label();
            this.LanguagesButton = new System.Windows.Forms.Button();
            this.CriteriaGroupBox = new System.Windows.Forms.GroupBox();
            this.CriteriaFieldComboBox = new System.Windows.Forms.ComboBox();
            this.EditCriterionButton = new System.Windows.Forms.Button();
            this.DeleteCriterionButton = new System.Windows.Forms.Button();
            this.CriteriaListBox = new System.Windows.Forms.ListBox();
            this.DataFilesGroupBox = new System.Windows.Forms.GroupBox();
            this.InputFileLabel = new System.Windows.Forms.Label();
            this.InputFileTextBox = new System.Windows.Forms.TextBox();
            this.InputBrowseButton = new System.Windows.Forms.Button();
            this.TableNameLabel = new System.Windows.Forms.Label();
            this.TableNameComboBox = new System.Windows.Forms.ComboBox();
            this.SelectDatesButton = new System.Windows.Forms.Button();
            this.OutputFileLabel = new System.Windows.Forms.Label();
            this.OutputFileTextBox = new System.Windows.Forms.TextBox();
            this.OutputBrowseButton = new System.Windows.Forms.Button();
            this.ViewLogButton = new System.Windows.Forms.Button();
            this.BeginConversionButton = new System.Windows.Forms.Button();
            this.ExitButton = new System.Windows.Forms.Button();
            this.ConversionWorker = new System.ComponentModel.BackgroundWorker();
            this.NewConfigurationButton.Click += new System.EventHandler(this.NewConfigurationButton_Click);
            this.OpenConfigurationButton.Click += new System.EventHandler(this.OpenConfigurationButton_Click);
            this.SaveConfigurationButton.Click += new System.EventHandler(this.SaveConfigurationButton_Click);
            this.CountryCodeTextBox.Leave += new System.EventHandler(this.CodeTextBox_Leave);
            this.LaboratoryCodeTextBox.Leave += new System.EventHandler(this.CodeTextBox_Leave);
            this.FileStructureButton.Click += new System.EventHandler(this.FileStructureButton_Click);
            this.LanguagesButton.Click += new System.EventHandler(this.LanguagesButton_Click);
            this.EditCriterionButton.Click += new System.EventHandler(this.EditCriterionButton_Click);
            this.DeleteCriterionButton.Click += new System.EventHandler(this.DeleteCriterionButton_Click);
            this.CriteriaListBox.DoubleClick += new System.EventHandler(this.CriteriaListBox_DoubleClick);
            this.InputBrowseButton.Click += new System.EventHandler(this.InputBrowseButton_Click);
            this.TableNameComboBox.SelectionChangeCommitted += new System.EventHandler(this.TableNameComboBox_SelectionChangeCommitted);
            this.SelectDatesButton.Click += new System.EventHandler(this.SelectDatesButton_Click);
            this.OutputBrowseButton.Click += new System.EventHandler(this.OutputBrowseButton_Click);
            this.ViewLogButton.Click += new System.EventHandler(this.ViewLogButton_Click);
            this.BeginConversionButton.Click += new System.EventHandler(this.BeginConversionButton_Click);
            this.ExitButton.Click += new System.EventHandler(this.ExitButton_Click);
            this.ConversionWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(ImportRoutines.BeginImport);
            this.ConversionWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.ConversionWorker_RunWorkerCompleted);
            this.Load += new System.EventHandler(this.BacLinkMainForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BacLinkMainForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BacLinkMainForm_FormClosed);
            this.ConfigurationGroupBox.SuspendLayout();
            this.CriteriaGroupBox.SuspendLayout();
            this.DataFilesGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ConfigurationGroupBox
            // 
            this.ConfigurationGroupBox.Controls.Add(this.ConfigurationFileTextBox);
            this.ConfigurationGroupBox.Controls.Add(this.NewConfigurationButton);
            this.ConfigurationGroupBox.Controls.Add(this.OpenConfigurationButton);
            this.ConfigurationGroupBox.Controls.Add(this.SaveConfigurationButton);
            this.ConfigurationGroupBox.Controls.Add(this.CountryCodeLabel);
            this.ConfigurationGroupBox.Controls.Add(this.CountryCodeTextBox);
            this.ConfigurationGroupBox.Controls.Add(this.LaboratoryCodeLabel);
            this.ConfigurationGroupBox.Controls.Add(this.LaboratoryCodeTextBox);
            this.ConfigurationGroupBox.Controls.Add(this.FileStructureButton);
            this.ConfigurationGroupBox.Controls.Add(this.FileFormatLabel);
            this.ConfigurationGroupBox.Controls.Add(this.LanguagesButton);
            this.ConfigurationGroupBox.Location = new System.Drawing.Point(12, 12);
            this.ConfigurationGroupBox.Name = "ConfigurationGroupBox";
            this.ConfigurationGroupBox.Size = new System.Drawing.Size(536, 118);
            this.ConfigurationGroupBox.TabIndex = 0;
            this.ConfigurationGroupBox.TabStop = false;
            this.ConfigurationGroupBox.Text = "Configuration file";
            // 
            // ConfigurationFileTextBox
            // 
            this.ConfigurationFileTextBox.Location = new System.Drawing.Point(12, 22);
            this.ConfigurationFileTextBox.Name = "ConfigurationFileTextBox";
            this.ConfigurationFileTextBox.ReadOnly = true;
            this.ConfigurationFileTextBox.Size = new System.Drawing.Size(290, 20);
            this.ConfigurationFileTextBox.TabIndex = 0;
            this.ConfigurationFileTextBox.TabStop = false;
            // 
            // NewConfigurationButton
            // 
            this.NewConfigurationButton.Location = new System.Drawing.Point(310, 20);
            this.NewConfigurationButton.Name = "NewConfigurationButton";
            this.NewConfigurationButton.Size = new System.Drawing.Size(70, 23);
            this.NewConfigurationButton.TabIndex = 1;
            this.NewConfigurationButton.Text = "&New";
            this.NewConfigurationButton.UseVisualStyleBackColor = true;
            // 
            // OpenConfigurationButton
            // 
            this.OpenConfigurationButton.Location = new System.Drawing.Point(385, 20);
            this.OpenConfigurationButton.Name = "OpenConfigurationButton";
            this.OpenConfigurationButton.Size = new System.Drawing.Size(70, 23);
            this.OpenConfigurationButton.TabIndex = 2;
            this.OpenConfigurationButton.Text = "&Open";
            this.OpenConfigurationButton.UseVisualStyleBackColor = true;
            // 
            // SaveConfigurationButton
            // 
            this.SaveConfigurationButton.Location = new System.Drawing.Point(460, 20);
            this.SaveConfigurationButton.Name = "SaveConfigurationButton";
            this.SaveConfigurationButton.Size = new System.Drawing.Size(70, 23);
            this.SaveConfigurationButton.TabIndex = 3;
            this.SaveConfigurationButton.Text = "&Save";
            this.SaveConfigurationButton.UseVisualStyleBackColor = true;
            // 
            // CountryCodeLabel
            // 
            this.CountryCodeLabel.AutoSize = true;
            this.CountryCodeLabel.Location = new System.Drawing.Point(12, 55);
            this.CountryCodeLabel.Name = "CountryCodeLabel";
            this.CountryCodeLabel.Size = new System.Drawing.Size(69, 13);
            this.CountryCodeLabel.TabIndex = 4;
            this.CountryCodeLabel.Text = "Country code";
            // 
            // CountryCodeTextBox
            // 
            this.CountryCodeTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.CountryCodeTextBox.Location = new System.Drawing.Point(130, 52);
            this.CountryCodeTextBox.MaxLength = 3;
            this.CountryCodeTextBox.Name = "CountryCodeTextBox";
            this.CountryCodeTextBox.Size = new System.Drawing.Size(50, 20);
            this.CountryCodeTextBox.TabIndex = 5;
            // 
            // LaboratoryCodeLabel
            // 
            this.LaboratoryCodeLabel.AutoSize = true;
            this.LaboratoryCodeLabel.Location = new System.Drawing.Point(200, 55);
            this.LaboratoryCodeLabel.Name = "LaboratoryCodeLabel";
            this.LaboratoryCodeLabel.Size = new System.Drawing.Size(83, 13);
            this.LaboratoryCodeLabel.TabIndex = 6;
            this.LaboratoryCodeLabel.Text = "Laboratory code";
            // 
            // LaboratoryCodeTextBox
            // 
            this.LaboratoryCodeTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.LaboratoryCodeTextBox.Location = new System.Drawing.Point(310, 52);
            this.LaboratoryCodeTextBox.MaxLength = 3;
            this.LaboratoryCodeTextBox.Name = "LaboratoryCodeTextBox";
            this.LaboratoryCodeTextBox.Size = new System.Drawing.Size(50, 20);
            this.LaboratoryCodeTextBox.TabIndex = 7;
            // 
            // FileStructureButton
            // 
            this.FileStructureButton.Location = new System.Drawing.Point(12, 83);
            this.FileStructureButton.Name = "FileStructureButton";
            this.FileStructureButton.Size = new System.Drawing.Size(110, 23);
            this.FileStructureButton.TabIndex = 8;
            this.FileStructureButton.Text = "File structure";
            this.FileStructureButton.UseVisualStyleBackColor = true;
            // 
            // FileFormatLabel
            // 
            this.FileFormatLabel.AutoSize = true;
            this.FileFormatLabel.Location = new System.Drawing.Point(130, 88);
            this.FileFormatLabel.Name = "FileFormatLabel";
            this.FileFormatLabel.Size = new System.Drawing.Size(0, 13);
            this.FileFormatLabel.TabIndex = 9;
            // 
            // LanguagesButton
            // 
            this.LanguagesButton.Location = new System.Drawing.Point(420, 83);
            this.LanguagesButton.Name = "LanguagesButton";
            this.LanguagesButton.Size = new System.Drawing.Size(110, 23);
            this.LanguagesButton.TabIndex = 10;
            this.LanguagesButton.Text = "&Languages";
            this.LanguagesButton.UseVisualStyleBackColor = true;
            // 
            // CriteriaGroupBox
            // 
            this.CriteriaGroupBox.Controls.Add(this.CriteriaFieldComboBox);
            this.CriteriaGroupBox.Controls.Add(this.EditCriterionButton);
            this.CriteriaGroupBox.Controls.Add(this.DeleteCriterionButton);
            this.CriteriaGroupBox.Controls.Add(this.CriteriaListBox);
            this.CriteriaGroupBox.Location = new System.Drawing.Point(12, 136);
            this.CriteriaGroupBox.Name = "CriteriaGroupBox";
            this.CriteriaGroupBox.Size = new System.Drawing.Size(536, 120);
            this.CriteriaGroupBox.TabIndex = 1;
            this.CriteriaGroupBox.TabStop = false;
            this.CriteriaGroupBox.Text = "Isolates";
            // 
            // CriteriaFieldComboBox
            // 
            this.CriteriaFieldComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CriteriaFieldComboBox.FormattingEnabled = true;
            this.CriteriaFieldComboBox.Location = new System.Drawing.Point(12, 21);
            this.CriteriaFieldComboBox.Name = "CriteriaFieldComboBox";
            this.CriteriaFieldComboBox.Size = new System.Drawing.Size(290, 21);
            this.CriteriaFieldComboBox.TabIndex = 0;
            // 
            // EditCriterionButton
            // 
            this.EditCriterionButton.Location = new System.Drawing.Point(310, 20);
            this.EditCriterionButton.Name = "EditCriterionButton";
            this.EditCriterionButton.Size = new System.Drawing.Size(70, 23);
            this.EditCriterionButton.TabIndex = 1;
            this.EditCriterionButton.Text = "&Edit";
            this.EditCriterionButton.UseVisualStyleBackColor = true;
            // 
            // DeleteCriterionButton
            // 
            this.DeleteCriterionButton.Location = new System.Drawing.Point(385, 20);
            this.DeleteCriterionButton.Name = "DeleteCriterionButton";
            this.DeleteCriterionButton.Size = new System.Drawing.Size(70, 23);
            this.DeleteCriterionButton.TabIndex = 2;
            this.DeleteCriterionButton.Text = "&Delete";
            this.DeleteCriterionButton.UseVisualStyleBackColor = true;
            // 
            // CriteriaListBox
            // 
            this.CriteriaListBox.FormattingEnabled = true;
            this.CriteriaListBox.HorizontalScrollbar = true;
            this.CriteriaListBox.Location = new System.Drawing.Point(12, 50);
            this.CriteriaListBox.Name = "CriteriaListBox";
            this.CriteriaListBox.Size = new System.Drawing.Size(518, 56);
            this.CriteriaListBox.TabIndex = 3;
            // 
            // DataFilesGroupBox
            // 
            this.DataFilesGroupBox.Controls.Add(this.InputFileLabel);
            this.DataFilesGroupBox.Controls.Add(this.InputFileTextBox);
            this.DataFilesGroupBox.Controls.Add(this.InputBrowseButton);
            this.DataFilesGroupBox.Controls.Add(this.TableNameLabel);
            this.DataFilesGroupBox.Controls.Add(this.TableNameComboBox);
            this.DataFilesGroupBox.Controls.Add(this.SelectDatesButton);
            this.DataFilesGroupBox.Controls.Add(this.OutputFileLabel);
            this.DataFilesGroupBox.Controls.Add(this.OutputFileTextBox);
            this.DataFilesGroupBox.Controls.Add(this.OutputBrowseButton);
            this.DataFilesGroupBox.Location = new System.Drawing.Point(12, 262);
            this.DataFilesGroupBox.Name = "DataFilesGroupBox";
            this.DataFilesGroupBox.Size = new System.Drawing.Size(536, 116);
            this.DataFilesGroupBox.TabIndex = 2;
            this.DataFilesGroupBox.TabStop = false;
            this.DataFilesGroupBox.Text = "Data files";
            // 
            // InputFileLabel
            // 
            this.InputFileLabel.AutoSize = true;
            this.InputFileLabel.Location = new System.Drawing.Point(12, 25);
            this.InputFileLabel.Name = "InputFileLabel";
            this.InputFileLabel.Size = new System.Drawing.Size(46, 13);
            this.InputFileLabel.TabIndex = 0;
            this.InputFileLabel.Text = "Data file";
            // 
            // InputFileTextBox
            // 
            this.InputFileTextBox.Location = new System.Drawing.Point(130, 22);
            this.InputFileTextBox.Name = "InputFileTextBox";
            this.InputFileTextBox.Size = new System.Drawing.Size(320, 20);
            this.InputFileTextBox.TabIndex = 1;
            // 
            // InputBrowseButton
            // 
            this.InputBrowseButton.Location = new System.Drawing.Point(460, 20);
            this.InputBrowseButton.Name = "InputBrowseButton";
            this.InputBrowseButton.Size = new System.Drawing.Size(70, 23);
            this.InputBrowseButton.TabIndex = 2;
            this.InputBrowseButton.Text = "&Browse";
            this.InputBrowseButton.UseVisualStyleBackColor = true;
            // 
            // TableNameLabel
            // 
            this.TableNameLabel.AutoSize = true;
            this.TableNameLabel.Location = new System.Drawing.Point(12, 55);
            this.TableNameLabel.Name = "TableNameLabel";
            this.TableNameLabel.Size = new System.Drawing.Size(63, 13);
            this.TableNameLabel.TabIndex = 3;
            this.TableNameLabel.Text = "Table name";
            this.TableNameLabel.Visible = false;
            // 
            // TableNameComboBox
            // 
            this.TableNameComboBox.FormattingEnabled = true;
            this.TableNameComboBox.Location = new System.Drawing.Point(130, 52);
            this.TableNameComboBox.Name = "TableNameComboBox";
            this.TableNameComboBox.Size = new System.Drawing.Size(210, 21);
            this.TableNameComboBox.TabIndex = 4;
            this.TableNameComboBox.Visible = false;
            // 
            // SelectDatesButton
            // 
            this.SelectDatesButton.Location = new System.Drawing.Point(350, 50);
            this.SelectDatesButton.Name = "SelectDatesButton";
            this.SelectDatesButton.Size = new System.Drawing.Size(100, 23);
            this.SelectDatesButton.TabIndex = 5;
            this.SelectDatesButton.Text = "D&ates...";
            this.SelectDatesButton.UseVisualStyleBackColor = true;
            this.SelectDatesButton.Visible = false;
            // 
            // OutputFileLabel
            // 
            this.OutputFileLabel.AutoSize = true;
            this.OutputFileLabel.Location = new System.Drawing.Point(12, 85);
            this.OutputFileLabel.Name = "OutputFileLabel";
            this.OutputFileLabel.Size = new System.Drawing.Size(84, 13);
            this.OutputFileLabel.TabIndex = 6;
            this.OutputFileLabel.Text = "Output data file";
            // 
            // OutputFileTextBox
            // 
            this.OutputFileTextBox.Location = new System.Drawing.Point(130, 82);
            this.OutputFileTextBox.Name = "OutputFileTextBox";
            this.OutputFileTextBox.Size = new System.Drawing.Size(320, 20);
            this.OutputFileTextBox.TabIndex = 7;
            // 
            // OutputBrowseButton
            // 
            this.OutputBrowseButton.Location = new System.Drawing.Point(460, 80);
            this.OutputBrowseButton.Name = "OutputBrowseButton";
            this.OutputBrowseButton.Size = new System.Drawing.Size(70, 23);
            this.OutputBrowseButton.TabIndex = 8;
            this.OutputBrowseButton.Text = "B&rowse";
            this.OutputBrowseButton.UseVisualStyleBackColor = true;
            // 
            // ViewLogButton
            // 
            this.ViewLogButton.Location = new System.Drawing.Point(12, 388);
            this.ViewLogButton.Name = "ViewLogButton";
            this.ViewLogButton.Size = new System.Drawing.Size(110, 23);
            this.ViewLogButton.TabIndex = 3;
            this.ViewLogButton.Text = "Log file";
            this.ViewLogButton.UseVisualStyleBackColor = true;
            // 
            // BeginConversionButton
            // 
            this.BeginConversionButton.Location = new System.Drawing.Point(318, 388);
            this.BeginConversionButton.Name = "BeginConversionButton";
            this.BeginConversionButton.Size = new System.Drawing.Size(140, 23);
            this.BeginConversionButton.TabIndex = 4;
            this.BeginConversionButton.Text = "&Begin conversion";
            this.BeginConversionButton.UseVisualStyleBackColor = true;
            // 
            // ExitButton
            // 
            this.ExitButton.Location = new System.Drawing.Point(472, 388);
            this.ExitButton.Name = "ExitButton";
            this.ExitButton.Size = new System.Drawing.Size(76, 23);
            this.ExitButton.TabIndex = 5;
            this.ExitButton.Text = "&Exit";
            this.ExitButton.UseVisualStyleBackColor = true;
            // 
            // BacLinkMainForm
            // 
            this.ClientSize = new System.Drawing.Size(560, 423);
            this.Controls.Add(this.ConfigurationGroupBox);
            this.Controls.Add(this.CriteriaGroupBox);
            this.Controls.Add(this.DataFilesGroupBox);
            this.Controls.Add(this.ViewLogButton);
            this.Controls.Add(this.BeginConversionButton);
            this.Controls.Add(this.ExitButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "BacLinkMainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BacLink";
            this.ConfigurationGroupBox.ResumeLayout(false);
            this.ConfigurationGroupBox.PerformLayout();
            this.CriteriaGroupBox.ResumeLayout(false);
            this.DataFilesGroupBox.ResumeLayout(false);
            this.DataFilesGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        internal System.Windows.Forms.GroupBox ConfigurationGroupBox;
        internal System.Windows.Forms.TextBox ConfigurationFileTextBox;
        internal System.Windows.Forms.Button NewConfigurationButton;
        internal System.Windows.Forms.Button OpenConfigurationButton;
        internal System.Windows.Forms.Button SaveConfigurationButton;
        internal System.Windows.Forms.Label CountryCodeLabel;
        internal System.Windows.Forms.TextBox CountryCodeTextBox;
        internal System.Windows.Forms.Label LaboratoryCodeLabel;
        internal System.Windows.Forms.TextBox LaboratoryCodeTextBox;
        internal System.Windows.Forms.Button FileStructureButton;
        internal System.Windows.Forms.Label FileFormatLabel;
        internal System.Windows.Forms.Button LanguagesButton;
        internal System.Windows.Forms.GroupBox CriteriaGroupBox;
        internal System.Windows.Forms.ComboBox CriteriaFieldComboBox;
        internal System.Windows.Forms.Button EditCriterionButton;
        internal System.Windows.Forms.Button DeleteCriterionButton;
        internal System.Windows.Forms.ListBox CriteriaListBox;
        internal System.Windows.Forms.GroupBox DataFilesGroupBox;
        internal System.Windows.Forms.Label InputFileLabel;
        internal System.Windows.Forms.TextBox InputFileTextBox;
        internal System.Windows.Forms.Button InputBrowseButton;
        internal System.Windows.Forms.Label TableNameLabel;
        internal System.Windows.Forms.ComboBox TableNameComboBox;
        /// <summary>
        /// Opens the date-range choice; MainModule.EnableTableName shows it for the MIKRA format.
        /// </summary>
        internal System.Windows.Forms.Button SelectDatesButton;
        internal System.Windows.Forms.Label OutputFileLabel;
        internal System.Windows.Forms.TextBox OutputFileTextBox;
        internal System.Windows.Forms.Button OutputBrowseButton;
        internal System.Windows.Forms.Button ViewLogButton;
        internal System.Windows.Forms.Button BeginConversionButton;
        internal System.Windows.Forms.Button ExitButton;
        internal System.ComponentModel.BackgroundWorker ConversionWorker;
    }
}
