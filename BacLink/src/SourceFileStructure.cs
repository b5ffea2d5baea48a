/*
 * Edits the import-file part of the shared global configuration, Globals.BaclinkConfig.ImportFile,
 * in place. Every control handler writes its value straight back into that structure as the user
 * changes it, so there is no save step and OK only closes the form. On load, the format list is
 * filled from AvailableFileFormats and the stored format is selected, which fires
 * cmbFileStructure_SelectedIndexChanged. That handler either redisplays the current configuration
 * through AdjustConfigurationDisplay or, for a newly chosen format, rebuilds the configuration
 * from per-format defaults through MakeImportConfiguration. Two flags record whether the
 * antibiotic questions are answered, and they gate the field-mapping dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using TorroTec;
using TorroTec.Properties;
using LibraryResources = TorroTec.TorroTec_Resources.Resources;
using NonTranslatedResources = TorroTec.Properties.Resources.NonTranslatedResources;

namespace BacLink;

/// <summary>
/// Form whose designer-created controls are public or internal fields. The constructor adds the
/// list items the designer does not set, and the Load handler picks the initial selections.
/// </summary>
[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
internal class SourceFileStructure : FormTemplate
{
    /// <summary>
    /// Owns ToolTip1 and is released in Dispose, so components created with this container need no
    /// separate cleanup.
    /// </summary>
    private IContainer components;

    public ToolTip ToolTip1;

    public Button cmdBrowse1;

    public Button cmdBrowse2;

    public ComboBox cmbTableName;

    /// <summary>
    /// Item order is fixed by the constructor: index 0, 1 and 2 map to the ASCII, ANSI and Unicode
    /// file types in both FileOriginChanged and AdjustConfigurationDisplay, so the three places
    /// must stay in step.
    /// </summary>
    public ComboBox cmbFileOrigin;

    public TextBox txtFileName;

    /// <summary>
    /// Editable combo, so the user may type a delimiter that is not in the list. The last item is
    /// the tab entry, and the handlers treat the last index as a real tab character.
    /// </summary>
    public ComboBox cmbFieldDelimiter;

    public TextBox txtFileLoc;

    /// <summary>
    /// Combo index i shows AvailableFileFormats[i + 1], because element 0 of that array is an empty
    /// placeholder that is never listed.
    /// </summary>
    public ComboBox cmbFileStructure;

    public Label lblTableName;

    public Label Label5;

    public Label Label4;

    public Label Label19;

    public Label lblFieldDelimiter;

    public Label Label25;

    public GroupBox Frame2;

    public Button cmdAntibioticConfiguration;

    public Label lblGuidelines;

    public Label _Label6_1;

    public Label lblSingleRows;

    public Label _Label6_0;

    public Label EnterInformationAboutTheAbxLabel;

    public Label lblNumMethodsPerLine;

    public Label lblTestMethods;

    public Label lblAntibioticSequence;

    public Label _Label2_2;

    public Label _Label2_1;

    public Label _Label2_0;

    public GroupBox fraAntibioticResults;

    public Button cmdFieldConfiguration;

    public Label FirstRowHeaderLabel;

    public Label DefineTheRelationshipLabel;

    public GroupBox Frame1;
    /// <summary>
    /// The pair edits ImportFile.Header. Each button writes only when it becomes checked.
    /// </summary>
    internal RadioButton optNo;

    internal RadioButton optYes;

    public Button cmdOK;
    internal ComboBox CodePageComboBox;
    internal Label CodePageLabel;
    internal ComboBox ExcelStartingColumnComboBox;
    internal ComboBox ExcelStartingRowComboBox;

    /// <summary>
    /// Passed to SystemErrorHandler so reported errors name this form.
    /// </summary>
    private const string ModuleName = "SourceFileStructure";

    /// <summary>
    /// True once test guidelines are stored, the antibiotic dialog is confirmed with OK, or the
    /// format is proprietary. While false, cmdFieldConfiguration refuses to open the field mapping.
    /// </summary>
    private bool _antibioticsAnswered;

    /// <summary>
    /// Copy of ImportFile.HasAntibioticResults. While true, at least one test method must be
    /// selected before the field mapping opens, and the drug list is kept at two entries after a
    /// format change.
    /// </summary>
    private bool _includesAntibiotics;

    /// <summary>
    /// Disposes the component container only on explicit disposal, not from a finalizer, then lets
    /// the base form release its controls.
    /// </summary>
    [DebuggerNonUserCode()]
    protected override void Dispose(bool Disposing)
    {
        if (Disposing)
        {
            if (components is not null)
            {
                components.Dispose();
            }
        }
        base.Dispose(Disposing);
    }

    /// <summary>
    /// Event handlers are attached here as each control is created. cmbTableName sends both
    /// selection and Leave to one handler, and cmbFieldDelimiter sends both selection and LostFocus
    /// to one handler, so typed text is also captured. Load is attached last.
    /// </summary>
    [DebuggerStepThrough()]
    private void InitializeComponent()
    {
        components = new Container();
        ToolTip1 = new ToolTip(components);
        Frame2 = new GroupBox();
        ExcelStartingRowComboBox = new ComboBox();
        ExcelStartingRowComboBox.SelectedIndexChanged += ExcelStartingRow_Changed;
        ExcelStartingColumnComboBox = new ComboBox();
        ExcelStartingColumnComboBox.SelectedIndexChanged += ExcelStartingColumn_Changed;
        CodePageComboBox = new ComboBox();
        CodePageComboBox.SelectedIndexChanged += CodePageChanged;
        CodePageLabel = new Label();
        cmdBrowse1 = new Button();
        cmdBrowse1.Click += cmdBrowse1_Click;
        cmdBrowse2 = new Button();
        cmdBrowse2.Click += cmdBrowse2_Click;
        cmbTableName = new ComboBox();
        cmbTableName.SelectedIndexChanged += cmbTableName_Leave;
        cmbTableName.Leave += cmbTableName_Leave;
        cmbFileOrigin = new ComboBox();
        cmbFileOrigin.SelectedIndexChanged += FileOriginChanged;
        txtFileName = new TextBox();
        txtFileName.Leave += txtFileName_Leave;
        cmbFieldDelimiter = new ComboBox();
        cmbFieldDelimiter.SelectedIndexChanged += cmbFieldDelimiter_SelectedIndexChanged;
        cmbFieldDelimiter.LostFocus += cmbFieldDelimiter_SelectedIndexChanged;
        txtFileLoc = new TextBox();
        txtFileLoc.Leave += txtFileLoc_Leave;
        cmbFileStructure = new ComboBox();
        cmbFileStructure.SelectedIndexChanged += cmbFileStructure_SelectedIndexChanged;
        lblTableName = new Label();
        Label5 = new Label();
        Label4 = new Label();
        Label19 = new Label();
        lblFieldDelimiter = new Label();
        Label25 = new Label();
        fraAntibioticResults = new GroupBox();
        cmdAntibioticConfiguration = new Button();
        cmdAntibioticConfiguration.Click += cmdAntibioticConfiguration_Click;
        lblGuidelines = new Label();
        _Label6_1 = new Label();
        lblSingleRows = new Label();
        _Label6_0 = new Label();
        EnterInformationAboutTheAbxLabel = new Label();
        lblNumMethodsPerLine = new Label();
        lblTestMethods = new Label();
        lblAntibioticSequence = new Label();
        _Label2_2 = new Label();
        _Label2_1 = new Label();
        _Label2_0 = new Label();
        Frame1 = new GroupBox();
        optNo = new RadioButton();
        optNo.CheckedChanged += optNo_CheckedChanged;
        optYes = new RadioButton();
        optYes.CheckedChanged += optYes_CheckedChanged;
        cmdFieldConfiguration = new Button();
        cmdFieldConfiguration.Click += cmdFieldConfiguration_Click;
        FirstRowHeaderLabel = new Label();
        DefineTheRelationshipLabel = new Label();
        cmdOK = new Button();
        cmdOK.Click += cmdOK_Click;
        Frame2.SuspendLayout();
        fraAntibioticResults.SuspendLayout();
        Frame1.SuspendLayout();
        SuspendLayout();
        // 
        // Frame2
        // 
        Frame2.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        Frame2.BackColor = SystemColors.Control;
        Frame2.Controls.Add(ExcelStartingRowComboBox);
        Frame2.Controls.Add(ExcelStartingColumnComboBox);
        Frame2.Controls.Add(CodePageComboBox);
        Frame2.Controls.Add(CodePageLabel);
        Frame2.Controls.Add(cmdBrowse1);
        Frame2.Controls.Add(cmdBrowse2);
        Frame2.Controls.Add(cmbTableName);
        Frame2.Controls.Add(cmbFileOrigin);
        Frame2.Controls.Add(txtFileName);
        Frame2.Controls.Add(cmbFieldDelimiter);
        Frame2.Controls.Add(txtFileLoc);
        Frame2.Controls.Add(cmbFileStructure);
        Frame2.Controls.Add(lblTableName);
        Frame2.Controls.Add(Label5);
        Frame2.Controls.Add(Label4);
        Frame2.Controls.Add(Label19);
        Frame2.Controls.Add(lblFieldDelimiter);
        Frame2.Controls.Add(Label25);
        Frame2.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        Frame2.ForeColor = SystemColors.ControlText;
        Frame2.Location = new Point(12, 12);
        Frame2.Name = "Frame2";
        Frame2.Padding = new Padding(0);
        Frame2.RightToLeft = RightToLeft.No;
        Frame2.Size = new Size(633, 209);
        Frame2.TabIndex = 0;
        Frame2.TabStop = false;
        // 
        // ExcelStartingRowComboBox
        // 
        ExcelStartingRowComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        ExcelStartingRowComboBox.FormattingEnabled = true;
        ExcelStartingRowComboBox.Location = new Point(478, 119);
        ExcelStartingRowComboBox.Name = "ExcelStartingRowComboBox";
        ExcelStartingRowComboBox.Size = new Size(73, 22);
        ExcelStartingRowComboBox.TabIndex = 8;
        // 
        // ExcelStartingColumnComboBox
        // 
        ExcelStartingColumnComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        ExcelStartingColumnComboBox.FormattingEnabled = true;
        ExcelStartingColumnComboBox.Location = new Point(399, 119);
        ExcelStartingColumnComboBox.Name = "ExcelStartingColumnComboBox";
        ExcelStartingColumnComboBox.Size = new Size(73, 22);
        ExcelStartingColumnComboBox.TabIndex = 7;
        // 
        // CodePageComboBox
        // 
        CodePageComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        CodePageComboBox.FormattingEnabled = true;
        CodePageComboBox.Location = new Point(162, 175);
        CodePageComboBox.Name = "CodePageComboBox";
        CodePageComboBox.Size = new Size(231, 22);
        CodePageComboBox.TabIndex = 10;
        // 
        // CodePageLabel
        // 
        CodePageLabel.Location = new Point(3, 178);
        CodePageLabel.Name = "CodePageLabel";
        CodePageLabel.Size = new Size(153, 14);
        CodePageLabel.TabIndex = 15;
        CodePageLabel.Text = "Character set";
        // 
        // cmdBrowse1
        // 
        cmdBrowse1.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
        cmdBrowse1.BackColor = SystemColors.Control;
        cmdBrowse1.Cursor = Cursors.Default;
        cmdBrowse1.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        cmdBrowse1.ForeColor = SystemColors.ControlText;
        cmdBrowse1.Location = new Point(478, 66);
        cmdBrowse1.Name = "cmdBrowse1";
        cmdBrowse1.RightToLeft = RightToLeft.No;
        cmdBrowse1.Size = new Size(152, 23);
        cmdBrowse1.TabIndex = 3;
        cmdBrowse1.Text = "&Browse";
        cmdBrowse1.UseVisualStyleBackColor = true;
        // 
        // cmdBrowse2
        // 
        cmdBrowse2.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
        cmdBrowse2.BackColor = SystemColors.Control;
        cmdBrowse2.Cursor = Cursors.Default;
        cmdBrowse2.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        cmdBrowse2.ForeColor = SystemColors.ControlText;
        cmdBrowse2.Location = new Point(478, 92);
        cmdBrowse2.Name = "cmdBrowse2";
        cmdBrowse2.RightToLeft = RightToLeft.No;
        cmdBrowse2.Size = new Size(152, 23);
        cmdBrowse2.TabIndex = 5;
        cmdBrowse2.Text = "&Browse";
        cmdBrowse2.UseVisualStyleBackColor = true;
        // 
        // cmbTableName
        // 
        cmbTableName.BackColor = SystemColors.Window;
        cmbTableName.Cursor = Cursors.Default;
        cmbTableName.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        cmbTableName.ForeColor = SystemColors.WindowText;
        cmbTableName.Location = new Point(162, 119);
        cmbTableName.Name = "cmbTableName";
        cmbTableName.RightToLeft = RightToLeft.No;
        cmbTableName.Size = new Size(231, 22);
        cmbTableName.TabIndex = 6;
        // 
        // cmbFileOrigin
        // 
        cmbFileOrigin.BackColor = SystemColors.Window;
        cmbFileOrigin.Cursor = Cursors.Default;
        cmbFileOrigin.DropDownStyle = ComboBoxStyle.DropDownList;
        cmbFileOrigin.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        cmbFileOrigin.ForeColor = SystemColors.WindowText;
        cmbFileOrigin.Location = new Point(162, 147);
        cmbFileOrigin.Name = "cmbFileOrigin";
        cmbFileOrigin.RightToLeft = RightToLeft.No;
        cmbFileOrigin.Size = new Size(231, 22);
        cmbFileOrigin.TabIndex = 9;
        // 
        // txtFileName
        // 
        txtFileName.AcceptsReturn = true;
        txtFileName.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        txtFileName.BackColor = SystemColors.Window;
        txtFileName.Cursor = Cursors.IBeam;
        txtFileName.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        txtFileName.ForeColor = SystemColors.WindowText;
        txtFileName.Location = new Point(162, 93);
        txtFileName.MaxLength = 0;
        txtFileName.Name = "txtFileName";
        txtFileName.RightToLeft = RightToLeft.No;
        txtFileName.Size = new Size(310, 20);
        txtFileName.TabIndex = 4;
        // 
        // cmbFieldDelimiter
        // 
        cmbFieldDelimiter.BackColor = SystemColors.Window;
        cmbFieldDelimiter.Cursor = Cursors.Default;
        cmbFieldDelimiter.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        cmbFieldDelimiter.ForeColor = SystemColors.WindowText;
        cmbFieldDelimiter.Location = new Point(162, 39);
        cmbFieldDelimiter.Name = "cmbFieldDelimiter";
        cmbFieldDelimiter.RightToLeft = RightToLeft.No;
        cmbFieldDelimiter.Size = new Size(83, 22);
        cmbFieldDelimiter.TabIndex = 1;
        // 
        // txtFileLoc
        // 
        txtFileLoc.AcceptsReturn = true;
        txtFileLoc.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        txtFileLoc.BackColor = SystemColors.Window;
        txtFileLoc.Cursor = Cursors.IBeam;
        txtFileLoc.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        txtFileLoc.ForeColor = SystemColors.WindowText;
        txtFileLoc.Location = new Point(162, 67);
        txtFileLoc.MaxLength = 0;
        txtFileLoc.Name = "txtFileLoc";
        txtFileLoc.RightToLeft = RightToLeft.No;
        txtFileLoc.Size = new Size(310, 20);
        txtFileLoc.TabIndex = 2;
        // 
        // cmbFileStructure
        // 
        cmbFileStructure.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
        cmbFileStructure.AutoCompleteSource = AutoCompleteSource.ListItems;
        cmbFileStructure.BackColor = SystemColors.Window;
        cmbFileStructure.Cursor = Cursors.Default;
        cmbFileStructure.DropDownStyle = ComboBoxStyle.DropDownList;
        cmbFileStructure.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        cmbFileStructure.ForeColor = SystemColors.WindowText;
        cmbFileStructure.Location = new Point(162, 11);
        cmbFileStructure.Name = "cmbFileStructure";
        cmbFileStructure.RightToLeft = RightToLeft.No;
        cmbFileStructure.Size = new Size(310, 22);
        cmbFileStructure.TabIndex = 0;
        // 
        // lblTableName
        // 
        lblTableName.BackColor = SystemColors.Control;
        lblTableName.Cursor = Cursors.Default;
        lblTableName.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        lblTableName.ForeColor = SystemColors.ControlText;
        lblTableName.Location = new Point(3, 122);
        lblTableName.Name = "lblTableName";
        lblTableName.RightToLeft = RightToLeft.No;
        lblTableName.Size = new Size(153, 22);
        lblTableName.TabIndex = 11;
        lblTableName.Text = "Table name";
        // 
        // Label5
        // 
        Label5.BackColor = SystemColors.Control;
        Label5.Cursor = Cursors.Default;
        Label5.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        Label5.ForeColor = SystemColors.ControlText;
        Label5.Location = new Point(3, 150);
        Label5.Name = "Label5";
        Label5.RightToLeft = RightToLeft.No;
        Label5.Size = new Size(153, 22);
        Label5.TabIndex = 13;
        Label5.Text = "File origin";
        // 
        // Label4
        // 
        Label4.BackColor = SystemColors.Control;
        Label4.Cursor = Cursors.Default;
        Label4.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        Label4.ForeColor = SystemColors.ControlText;
        Label4.Location = new Point(3, 70);
        Label4.Name = "Label4";
        Label4.RightToLeft = RightToLeft.No;
        Label4.Size = new Size(153, 20);
        Label4.TabIndex = 5;
        Label4.Text = "File location";
        // 
        // Label19
        // 
        Label19.BackColor = SystemColors.Control;
        Label19.Cursor = Cursors.Default;
        Label19.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        Label19.ForeColor = SystemColors.ControlText;
        Label19.Location = new Point(3, 96);
        Label19.Name = "Label19";
        Label19.RightToLeft = RightToLeft.No;
        Label19.Size = new Size(153, 20);
        Label19.TabIndex = 8;
        Label19.Text = "File name";
        // 
        // lblFieldDelimiter
        // 
        lblFieldDelimiter.BackColor = SystemColors.Control;
        lblFieldDelimiter.Cursor = Cursors.Default;
        lblFieldDelimiter.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        lblFieldDelimiter.ForeColor = SystemColors.ControlText;
        lblFieldDelimiter.Location = new Point(3, 42);
        lblFieldDelimiter.Name = "lblFieldDelimiter";
        lblFieldDelimiter.RightToLeft = RightToLeft.No;
        lblFieldDelimiter.Size = new Size(153, 20);
        lblFieldDelimiter.TabIndex = 3;
        lblFieldDelimiter.Text = "Field delimiter";
        // 
        // Label25
        // 
        Label25.BackColor = SystemColors.Control;
        Label25.Cursor = Cursors.Default;
        Label25.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        Label25.ForeColor = SystemColors.ControlText;
        Label25.Location = new Point(3, 14);
        Label25.Name = "Label25";
        Label25.RightToLeft = RightToLeft.No;
        Label25.Size = new Size(153, 20);
        Label25.TabIndex = 1;
        Label25.Text = "File structure";
        // 
        // fraAntibioticResults
        // 
        fraAntibioticResults.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        fraAntibioticResults.BackColor = SystemColors.Control;
        fraAntibioticResults.Controls.Add(cmdAntibioticConfiguration);
        fraAntibioticResults.Controls.Add(lblGuidelines);
        fraAntibioticResults.Controls.Add(_Label6_1);
        fraAntibioticResults.Controls.Add(lblSingleRows);
        fraAntibioticResults.Controls.Add(_Label6_0);
        fraAntibioticResults.Controls.Add(EnterInformationAboutTheAbxLabel);
        fraAntibioticResults.Controls.Add(lblNumMethodsPerLine);
        fraAntibioticResults.Controls.Add(lblTestMethods);
        fraAntibioticResults.Controls.Add(lblAntibioticSequence);
        fraAntibioticResults.Controls.Add(_Label2_2);
        fraAntibioticResults.Controls.Add(_Label2_1);
        fraAntibioticResults.Controls.Add(_Label2_0);
        fraAntibioticResults.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        fraAntibioticResults.ForeColor = SystemColors.ControlText;
        fraAntibioticResults.Location = new Point(12, 227);
        fraAntibioticResults.Name = "fraAntibioticResults";
        fraAntibioticResults.Padding = new Padding(0);
        fraAntibioticResults.RightToLeft = RightToLeft.No;
        fraAntibioticResults.Size = new Size(633, 170);
        fraAntibioticResults.TabIndex = 1;
        fraAntibioticResults.TabStop = false;
        // 
        // cmdAntibioticConfiguration
        // 
        cmdAntibioticConfiguration.BackColor = SystemColors.Control;
        cmdAntibioticConfiguration.Cursor = Cursors.Default;
        cmdAntibioticConfiguration.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        cmdAntibioticConfiguration.ForeColor = SystemColors.ControlText;
        cmdAntibioticConfiguration.Location = new Point(3, 16);
        cmdAntibioticConfiguration.Name = "cmdAntibioticConfiguration";
        cmdAntibioticConfiguration.RightToLeft = RightToLeft.No;
        cmdAntibioticConfiguration.Size = new Size(174, 23);
        cmdAntibioticConfiguration.TabIndex = 0;
        cmdAntibioticConfiguration.Text = "&Antibiotics";
        cmdAntibioticConfiguration.UseVisualStyleBackColor = true;
        // 
        // lblGuidelines
        // 
        lblGuidelines.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        lblGuidelines.BackColor = SystemColors.Control;
        lblGuidelines.Cursor = Cursors.Default;
        lblGuidelines.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        lblGuidelines.ForeColor = SystemColors.ControlText;
        lblGuidelines.Location = new Point(321, 55);
        lblGuidelines.Name = "lblGuidelines";
        lblGuidelines.RightToLeft = RightToLeft.No;
        lblGuidelines.Size = new Size(309, 13);
        lblGuidelines.TabIndex = 19;
        lblGuidelines.Text = "NCCLS";
        // 
        // _Label6_1
        // 
        _Label6_1.BackColor = SystemColors.Control;
        _Label6_1.Cursor = Cursors.Default;
        _Label6_1.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        _Label6_1.ForeColor = SystemColors.ControlText;
        _Label6_1.Location = new Point(3, 55);
        _Label6_1.Name = "_Label6_1";
        _Label6_1.RightToLeft = RightToLeft.No;
        _Label6_1.Size = new Size(312, 13);
        _Label6_1.TabIndex = 18;
        _Label6_1.Text = "Guidelines";
        // 
        // lblSingleRows
        // 
        lblSingleRows.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        lblSingleRows.BackColor = SystemColors.Control;
        lblSingleRows.Cursor = Cursors.Default;
        lblSingleRows.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        lblSingleRows.ForeColor = SystemColors.ControlText;
        lblSingleRows.Location = new Point(321, 77);
        lblSingleRows.Name = "lblSingleRows";
        lblSingleRows.RightToLeft = RightToLeft.No;
        lblSingleRows.Size = new Size(309, 13);
        lblSingleRows.TabIndex = 21;
        lblSingleRows.Text = "One row";
        // 
        // _Label6_0
        // 
        _Label6_0.BackColor = SystemColors.Control;
        _Label6_0.Cursor = Cursors.Default;
        _Label6_0.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        _Label6_0.ForeColor = SystemColors.ControlText;
        _Label6_0.Location = new Point(3, 77);
        _Label6_0.Name = "_Label6_0";
        _Label6_0.RightToLeft = RightToLeft.No;
        _Label6_0.Size = new Size(312, 13);
        _Label6_0.TabIndex = 20;
        _Label6_0.Text = "Number of rows of data for each isolate";
        // 
        // EnterInformationAboutTheAbxLabel
        // 
        EnterInformationAboutTheAbxLabel.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        EnterInformationAboutTheAbxLabel.BackColor = SystemColors.Control;
        EnterInformationAboutTheAbxLabel.Cursor = Cursors.Default;
        EnterInformationAboutTheAbxLabel.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        EnterInformationAboutTheAbxLabel.ForeColor = SystemColors.ControlText;
        EnterInformationAboutTheAbxLabel.Location = new Point(183, 20);
        EnterInformationAboutTheAbxLabel.Name = "EnterInformationAboutTheAbxLabel";
        EnterInformationAboutTheAbxLabel.RightToLeft = RightToLeft.No;
        EnterInformationAboutTheAbxLabel.Size = new Size(447, 19);
        EnterInformationAboutTheAbxLabel.TabIndex = 17;
        EnterInformationAboutTheAbxLabel.Text = "Enter information about the antibiotics in your data file";
        // 
        // lblNumMethodsPerLine
        // 
        lblNumMethodsPerLine.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        lblNumMethodsPerLine.BackColor = SystemColors.Control;
        lblNumMethodsPerLine.Cursor = Cursors.Default;
        lblNumMethodsPerLine.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        lblNumMethodsPerLine.ForeColor = SystemColors.ControlText;
        lblNumMethodsPerLine.Location = new Point(321, 145);
        lblNumMethodsPerLine.Name = "lblNumMethodsPerLine";
        lblNumMethodsPerLine.RightToLeft = RightToLeft.No;
        lblNumMethodsPerLine.Size = new Size(309, 13);
        lblNumMethodsPerLine.TabIndex = 27;
        lblNumMethodsPerLine.Text = "More than one method";
        // 
        // lblTestMethods
        // 
        lblTestMethods.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        lblTestMethods.BackColor = SystemColors.Control;
        lblTestMethods.Cursor = Cursors.Default;
        lblTestMethods.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        lblTestMethods.ForeColor = SystemColors.ControlText;
        lblTestMethods.Location = new Point(321, 123);
        lblTestMethods.Name = "lblTestMethods";
        lblTestMethods.RightToLeft = RightToLeft.No;
        lblTestMethods.Size = new Size(309, 13);
        lblTestMethods.TabIndex = 25;
        lblTestMethods.Text = "Disk";
        // 
        // lblAntibioticSequence
        // 
        lblAntibioticSequence.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        lblAntibioticSequence.BackColor = SystemColors.Control;
        lblAntibioticSequence.Cursor = Cursors.Default;
        lblAntibioticSequence.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        lblAntibioticSequence.ForeColor = SystemColors.ControlText;
        lblAntibioticSequence.Location = new Point(321, 101);
        lblAntibioticSequence.Name = "lblAntibioticSequence";
        lblAntibioticSequence.RightToLeft = RightToLeft.No;
        lblAntibioticSequence.Size = new Size(309, 13);
        lblAntibioticSequence.TabIndex = 23;
        lblAntibioticSequence.Text = "Variable";
        // 
        // _Label2_2
        // 
        _Label2_2.BackColor = SystemColors.Control;
        _Label2_2.Cursor = Cursors.Default;
        _Label2_2.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        _Label2_2.ForeColor = SystemColors.ControlText;
        _Label2_2.Location = new Point(3, 145);
        _Label2_2.Name = "_Label2_2";
        _Label2_2.RightToLeft = RightToLeft.No;
        _Label2_2.Size = new Size(292, 13);
        _Label2_2.TabIndex = 26;
        _Label2_2.Text = "Number of test methods in one row of data";
        // 
        // _Label2_1
        // 
        _Label2_1.BackColor = SystemColors.Control;
        _Label2_1.Cursor = Cursors.Default;
        _Label2_1.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        _Label2_1.ForeColor = SystemColors.ControlText;
        _Label2_1.Location = new Point(3, 123);
        _Label2_1.Name = "_Label2_1";
        _Label2_1.RightToLeft = RightToLeft.No;
        _Label2_1.Size = new Size(292, 13);
        _Label2_1.TabIndex = 24;
        _Label2_1.Text = "Test methods";
        // 
        // _Label2_0
        // 
        _Label2_0.BackColor = SystemColors.Control;
        _Label2_0.Cursor = Cursors.Default;
        _Label2_0.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        _Label2_0.ForeColor = SystemColors.ControlText;
        _Label2_0.Location = new Point(3, 101);
        _Label2_0.Name = "_Label2_0";
        _Label2_0.RightToLeft = RightToLeft.No;
        _Label2_0.Size = new Size(292, 13);
        _Label2_0.TabIndex = 22;
        _Label2_0.Text = "Antibiotic sequence";
        // 
        // Frame1
        // 
        Frame1.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        Frame1.BackColor = SystemColors.Control;
        Frame1.Controls.Add(optNo);
        Frame1.Controls.Add(optYes);
        Frame1.Controls.Add(cmdFieldConfiguration);
        Frame1.Controls.Add(FirstRowHeaderLabel);
        Frame1.Controls.Add(DefineTheRelationshipLabel);
        Frame1.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        Frame1.ForeColor = SystemColors.ControlText;
        Frame1.Location = new Point(12, 403);
        Frame1.Name = "Frame1";
        Frame1.Padding = new Padding(0);
        Frame1.RightToLeft = RightToLeft.No;
        Frame1.Size = new Size(633, 96);
        Frame1.TabIndex = 2;
        Frame1.TabStop = false;
        // 
        // optNo
        // 
        optNo.AutoSize = true;
        optNo.Location = new Point(118, 29);
        optNo.Name = "optNo";
        optNo.Size = new Size(38, 18);
        optNo.TabIndex = 1;
        optNo.TabStop = true;
        optNo.Text = "No";
        optNo.UseVisualStyleBackColor = true;
        // 
        // optYes
        // 
        optYes.Location = new Point(22, 29);
        optYes.Name = "optYes";
        optYes.Size = new Size(89, 18);
        optYes.TabIndex = 0;
        optYes.TabStop = true;
        optYes.Text = "Yes";
        optYes.UseVisualStyleBackColor = true;
        // 
        // cmdFieldConfiguration
        // 
        cmdFieldConfiguration.BackColor = SystemColors.Control;
        cmdFieldConfiguration.Cursor = Cursors.Default;
        cmdFieldConfiguration.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        cmdFieldConfiguration.ForeColor = SystemColors.ControlText;
        cmdFieldConfiguration.Location = new Point(3, 62);
        cmdFieldConfiguration.Name = "cmdFieldConfiguration";
        cmdFieldConfiguration.RightToLeft = RightToLeft.No;
        cmdFieldConfiguration.Size = new Size(174, 23);
        cmdFieldConfiguration.TabIndex = 2;
        cmdFieldConfiguration.Text = "&Data fields";
        cmdFieldConfiguration.UseVisualStyleBackColor = true;
        // 
        // FirstRowHeaderLabel
        // 
        FirstRowHeaderLabel.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        FirstRowHeaderLabel.BackColor = SystemColors.Control;
        FirstRowHeaderLabel.Cursor = Cursors.Default;
        FirstRowHeaderLabel.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        FirstRowHeaderLabel.ForeColor = SystemColors.WindowText;
        FirstRowHeaderLabel.Location = new Point(3, 13);
        FirstRowHeaderLabel.Name = "FirstRowHeaderLabel";
        FirstRowHeaderLabel.RightToLeft = RightToLeft.No;
        FirstRowHeaderLabel.Size = new Size(627, 13);
        FirstRowHeaderLabel.TabIndex = 29;
        FirstRowHeaderLabel.Text = "Does the first row of the data file have the names of the data fields?";
        // 
        // DefineTheRelationshipLabel
        // 
        DefineTheRelationshipLabel.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        DefineTheRelationshipLabel.BackColor = SystemColors.Control;
        DefineTheRelationshipLabel.Cursor = Cursors.Default;
        DefineTheRelationshipLabel.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        DefineTheRelationshipLabel.ForeColor = SystemColors.ControlText;
        DefineTheRelationshipLabel.Location = new Point(183, 66);
        DefineTheRelationshipLabel.Name = "DefineTheRelationshipLabel";
        DefineTheRelationshipLabel.RightToLeft = RightToLeft.No;
        DefineTheRelationshipLabel.Size = new Size(447, 13);
        DefineTheRelationshipLabel.TabIndex = 33;
        DefineTheRelationshipLabel.Text =
            "Define the relationship between your data fields and CALNEVIO data fields.";
        // 
        // cmdOK
        // 
        cmdOK.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
        cmdOK.BackColor = SystemColors.Control;
        cmdOK.Cursor = Cursors.Default;
        cmdOK.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        cmdOK.ForeColor = SystemColors.ControlText;
        cmdOK.Location = new Point(513, 506);
        cmdOK.Name = "cmdOK";
        cmdOK.RightToLeft = RightToLeft.No;
        cmdOK.Size = new Size(132, 23);
        cmdOK.TabIndex = 3;
        cmdOK.Text = "&OK";
        cmdOK.UseVisualStyleBackColor = true;
        // 
        // frmConfigFileStructure
        // 
        AutoScaleDimensions = new SizeF(6.0f, 14.0f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = SystemColors.Control;
        ClientSize = new Size(657, 541);
        Controls.Add(Frame2);
        Controls.Add(fraAntibioticResults);
        Controls.Add(Frame1);
        Controls.Add(cmdOK);
        Cursor = Cursors.Default;
        Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
        FormBorderStyle = FormBorderStyle.Sizable;
        Location = new Point(4, 28);
        MaximizeBox = true;
        MinimizeBox = true;
        MinimumSize = new Size(673, 580);
        Name = "frmConfigFileStructure";
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterScreen;
        Text = "File structure";
        Frame2.ResumeLayout(false);
        Frame2.PerformLayout();
        fraAntibioticResults.ResumeLayout(false);
        Frame1.ResumeLayout(false);
        Frame1.PerformLayout();
        Load += frmConfigFileStructure_Load;
        ResumeLayout(false);
    }

    /// <summary>
    /// Raised by FileOriginChanged while it swaps the code-page DataSource, so that the selection
    /// events from the rebind do not overwrite the stored CodePage.
    /// </summary>
    private bool BlockCodePageUpdates { get; set; }

    /// <summary>
    /// Each entry pairs display text with the internal format key stored in ImportFile.FileFormat.
    /// The array order fixes the combo order. The default element at index 0 is skipped by every
    /// loop and by the +1 offset in the change handler.
    /// </summary>
    private Type_TextDisplay[] AvailableFileFormats { get; set; } = new Type_TextDisplay[]
    {
        default(Type_TextDisplay),
        new Type_TextDisplay(LibraryResources.Text + " (" + LibraryResources.Delimited + ")", BacLinkInputFileFormats.TextDelimited),
        new Type_TextDisplay(LibraryResources.Text + " (" + LibraryResources.FixedColumns + ")", BacLinkInputFileFormats.TextFixedColumns),
        new Type_TextDisplay("Microsoft Excel (.xlsx)", BacLinkInputFileFormats.Excel),
        new Type_TextDisplay("Microsoft Access (.accdb)", BacLinkInputFileFormats.Access),
        new Type_TextDisplay("dBASE", BacLinkInputFileFormats.dBASE),
        new Type_TextDisplay("Phoenix (BD EpiCenter)", BacLinkInputFileFormats.BD_Epicenter),
        new Type_TextDisplay("Copernico", BacLinkInputFileFormats.Copernico),
        new Type_TextDisplay("Microscan (" + LibraryResources.Interface_ + ")", BacLinkInputFileFormats.MicroscanInterface),
        new Type_TextDisplay("Microscan (" + LibraryResources.Export + ")", BacLinkInputFileFormats.MicroscanLabPro),
        new Type_TextDisplay("Osiris", BacLinkInputFileFormats.Osiris),
        new Type_TextDisplay("Sensititre (" + LibraryResources.Interface_ + ")", BacLinkInputFileFormats.SensititreInterface),
        new Type_TextDisplay("Sensititre (" + LibraryResources.Export + ")", BacLinkInputFileFormats.SensititreExport),
        new Type_TextDisplay("SIRScan", BacLinkInputFileFormats.SIRscan),
        new Type_TextDisplay("Vitek (KERN MIC)", BacLinkInputFileFormats.Vitek_KERN),
        new Type_TextDisplay("Vitek (MAESTRIA)", BacLinkInputFileFormats.Vitek_MAESTRIA),
        new Type_TextDisplay("Vitek (MYLA)", BacLinkInputFileFormats.Vitek_MYLA),
        new Type_TextDisplay("Vitek (Observa)", BacLinkInputFileFormats.Vitek_Observa),
        new Type_TextDisplay("Vitek (REAL)", BacLinkInputFileFormats.Vitek_REAL),
        new Type_TextDisplay("Vitek (Vitek 2, Vitek Compact)", BacLinkInputFileFormats.Vitek_Compact_Vitek2),
        new Type_TextDisplay(BacLinkInputFileFormats.ALIS, BacLinkInputFileFormats.ALIS),
        new Type_TextDisplay(string.Format("{0} ({1})", NonTranslatedResources.ASIARS_Net, LibraryResources.Delimited), BacLinkInputFileFormats.ASIARS_Net_CSV),
        new Type_TextDisplay(BacLinkInputFileFormats.BLIS, BacLinkInputFileFormats.BLIS),
        new Type_TextDisplay("Cerner Millennium", BacLinkInputFileFormats.Cerner_Millennium),
        new Type_TextDisplay(string.Format("QUARIVAN ({0})", NonTranslatedResources.Excel), BacLinkInputFileFormats.QUARIVAN_Excel),
        new Type_TextDisplay(BacLinkInputFileFormats.HISP_India_DHIS2, BacLinkInputFileFormats.HISP_India_DHIS2),
        new Type_TextDisplay(string.Format("{0} ({1})", NonTranslatedResources.InFARM, NonTranslatedResources.Excel), BacLinkInputFileFormats.InFARM_Excel),
        new Type_TextDisplay(string.Format("{0} ({1})", NonTranslatedResources.InFARM, LibraryResources.Text), BacLinkInputFileFormats.InFARM_Text),
        new Type_TextDisplay("LabBook", BacLinkInputFileFormats.LabBook),
        new Type_TextDisplay("MIKRA (" + DynamicTranslator.Country("Croatia") + ")", BacLinkInputFileFormats.MIKRA_Croatia),
        new Type_TextDisplay("Meditech", BacLinkInputFileFormats.MEDITECH),
        new Type_TextDisplay("MICLIS (" + DynamicTranslator.Country("Norway") + ")", BacLinkInputFileFormats.MICLIS),
        new Type_TextDisplay("NARMS (" + DynamicTranslator.Country("United States") + ")", BacLinkInputFileFormats.NARMS),
        new Type_TextDisplay("OpenLDR", BacLinkInputFileFormats.OpenLDR),
        new Type_TextDisplay("SEDRI-LIMS", BacLinkInputFileFormats.SEDRI_LIMS),
        new Type_TextDisplay(BacLinkInputFileFormats.SENAITE, BacLinkInputFileFormats.SENAITE),
        new Type_TextDisplay(string.Format("{0} ({1})", NonTranslatedResources.SILAB, NonTranslatedResources.Excel), BacLinkInputFileFormats.SILAB_Excel),
        new Type_TextDisplay(string.Format("{0} ({1})", NonTranslatedResources.SILAB, LibraryResources.Text), BacLinkInputFileFormats.SILAB_Text),
        new Type_TextDisplay("SunQuest", BacLinkInputFileFormats.Sunquest)
    };

    public SourceFileStructure()
    {
        // Controls must exist before the lists below are filled.
        InitializeComponent();

        // Tab must stay the last item: the delimiter handler and AdjustConfigurationDisplay both
        // treat the last index as the tab character.
        cmbFieldDelimiter.Items.Add(",");
        cmbFieldDelimiter.Items.Add(";");
        cmbFieldDelimiter.Items.Add("|");
        cmbFieldDelimiter.Items.Add("^");
        cmbFieldDelimiter.Items.Add(LibraryResources.Tab);

        // DataSource is assigned later in FileOriginChanged. These members make the list show the
        // encoding name and make SelectedValue the numeric code page that CodePageChanged casts to
        // int.
        CodePageComboBox.DisplayMember = "DisplayName";
        CodePageComboBox.ValueMember = "CodePage";

        // Index order must match the three switch arms in FileOriginChanged and the origin mapping
        // in AdjustConfigurationDisplay.
        cmbFileOrigin.Items.Add("DOS (ASCII)");
        cmbFileOrigin.Items.Add("Windows (ANSI)");
        cmbFileOrigin.Items.Add("Unicode");

        // Rows 1 to 20 are stored as invariant strings. Load selects the stored row through the
        // same ToInvariant conversion, and ExcelStartingRow_Changed parses it back, so both sides
        // agree on the text.
        ExcelStartingColumnComboBox.Items.AddRange(ExcelLibrary.ExcelColumnAlphabet);
        for (int row = 1; row <= 20; row++)
        {
            ExcelStartingRowComboBox.Items.Add(NumericExtensions.ToInvariant(row));
        }
    }

    /// <summary>
    /// Selects the stored format and the spreadsheet start cell. Errors are reported through the VB
    /// error object and leave the form open.
    /// </summary>
    private void frmConfigFileStructure_Load(object eventSender, EventArgs eventArgs)
    {
        try
        {
            // Stays 0 when no stored format exists or none matches, so the first real format is
            // selected.
            int selectedIndex = 0;
            // Starts at 1 to skip the placeholder. Example: a stored format equal to
            // AvailableFileFormats[3] gives selectedIndex 2, the third combo entry.
            for (int i = 1; i < AvailableFileFormats.Length; i++)
            {
                ref Type_TextDisplay fileFormat = ref AvailableFileFormats[i];
                cmbFileStructure.Items.Add(fileFormat.TextDisplay);
                if (!string.IsNullOrEmpty(Globals.BaclinkConfig.ImportFile.FileFormat))
                {
                    if ((fileFormat.TextInternal ?? "") == Globals.BaclinkConfig.ImportFile.FileFormat)
                    {
                        selectedIndex = i - 1;
                    }
                }
            }

            // Both flags must be set before SelectedIndex changes, because the change handler they
            // trigger reads them through DisplayAntibioticInformation and the drug-list check.
            _antibioticsAnswered = !string.IsNullOrEmpty(Globals.BaclinkConfig.ImportFile.TestGuidelines);
            _includesAntibiotics = Globals.BaclinkConfig.ImportFile.HasAntibioticResults;
            // The combo was just filled and has no selection, so this always raises
            // cmbFileStructure_SelectedIndexChanged. When the stored format matches, that handler
            // only redisplays the existing configuration.
            cmbFileStructure.SelectedIndex = selectedIndex;

            // An empty column or a zero row selects the first list entry. The change handlers then
            // write "A"-style column text and row 1 back into the configuration.
            if (string.IsNullOrEmpty(Globals.BaclinkConfig.ImportFile.ExcelStartColumn))
            {
                ExcelStartingColumnComboBox.SelectedIndex = 0;
            }
            else
            {
                ExcelStartingColumnComboBox.SelectedItem = Globals.BaclinkConfig.ImportFile.ExcelStartColumn;
            }

            if (Globals.BaclinkConfig.ImportFile.ExcelStartRow == 0)
            {
                ExcelStartingRowComboBox.SelectedIndex = 0;
            }
            else
            {
                ExcelStartingRowComboBox.SelectedItem = NumericExtensions.ToInvariant(Globals.BaclinkConfig.ImportFile.ExcelStartRow);
            }
        }
        catch (Exception ex)
        {
            // The exception is loaded into the VB Err object so its number and description can be
            // passed on, then cleared.
            ProjectData.SetProjectError(ex);
            bool handled = false;
            MainModule.SystemErrorHandler(Information.Err().Number, Information.Err().Description, "Form_Load", ModuleName, false, ref handled);
            ProjectData.ClearProjectError();
        }
    }

    /// <summary>
    /// Replaces the designer's default text with localized resource strings whenever the base form
    /// applies translations.
    /// </summary>
    protected override void ApplyTranslations()
    {
        Text = LibraryResources.FileStructure;
        cmdBrowse1.Text = LibraryResources.Browse1;
        cmdBrowse2.Text = LibraryResources.Browse1;
        lblTableName.Text = LibraryResources.TableName;
        Label5.Text = LibraryResources.FileOrigin;
        Label4.Text = LibraryResources.FileLocation;
        Label19.Text = LibraryResources.FileName;
        lblFieldDelimiter.Text = LibraryResources.FieldDelimiter;
        Label25.Text = LibraryResources.FileStructure;
        cmdAntibioticConfiguration.Text = LibraryResources.Antibiotics1;
        _Label6_1.Text = LibraryResources.Guidelines;
        lblSingleRows.Text = LibraryResources.OneRow;
        _Label2_0.Text = LibraryResources.AntibioticSequence;
        lblNumMethodsPerLine.Text = LibraryResources.MoreThanOneRow;
        _Label6_0.Text = LibraryResources.NumberOfRowsOfDataForEachIsolate;
        EnterInformationAboutTheAbxLabel.Text = LibraryResources.EnterInformationAboutTheAntibioticsInYourDataFile;
        lblNumMethodsPerLine.Text = LibraryResources.MoreThanOneMethod;
        lblTestMethods.Text = LibraryResources.Disk;
        lblAntibioticSequence.Text = LibraryResources.Variable;
        _Label2_2.Text = LibraryResources.NumberOfTestMethodsInOneRowOfData;
        _Label2_1.Text = LibraryResources.TestMethods;
        optNo.Text = LibraryResources.No;
        optYes.Text = LibraryResources.Yes;
        cmdFieldConfiguration.Text = LibraryResources.DataFields1;
        FirstRowHeaderLabel.Text = LibraryResources.DoesTheFirstRowOfTheDataFileHaveTheNamesOfTheDataFields_;
        DefineTheRelationshipLabel.Text = LibraryResources.DefineTheRelationshipBetweenYourDataFieldsAndCALNEVIODataFields;
        cmdOK.Text = LibraryResources.OK1;
        CodePageLabel.Text = LibraryResources.CharacterSet;
    }

    /// <summary>
    /// Works out the delimiter from either a list selection or typed text, then stores it. Setting
    /// SelectedIndex inside this handler raises it again, but by then the index is valid, so the
    /// nested call only stores the value.
    /// </summary>
    private void cmbFieldDelimiter_SelectedIndexChanged(object eventSender, EventArgs eventArgs)
    {
        ComboBox delimiterBox = cmbFieldDelimiter;
        // A typed value has index -1. "tab" in any letter case selects the last (tab) item, and
        // otherwise an item with the same text is selected. Example: typing ";" selects index 1.
        if (delimiterBox.SelectedIndex < 0)
        {
            if (StringComparer.InvariantCultureIgnoreCase.Equals(delimiterBox.Text, "TAB"))
            {
                delimiterBox.SelectedIndex = delimiterBox.Items.Count - 1;
            }
            else
            {
                for (int i = 0; i < delimiterBox.Items.Count; i++)
                {
                    if (StringComparer.InvariantCultureIgnoreCase.Equals((object)delimiterBox.Text, delimiterBox.Items[i]))
                    {
                        delimiterBox.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        // Any index other than the last stores the combo text. This includes -1 for a typed value
        // not in the list, which is stored exactly as typed. The last index stores a real tab
        // character rather than its localized display text.
        if (delimiterBox.SelectedIndex != delimiterBox.Items.Count - 1)
        {
            Globals.BaclinkConfig.ImportFile.FieldDelimiter = delimiterBox.Text;
            return;
        }
        Globals.BaclinkConfig.ImportFile.FieldDelimiter = "\t";
    }

    /// <summary>
    /// Prefers the selected list entry. A typed name that is not in the list is stored trimmed.
    /// </summary>
    private void cmbTableName_Leave(object eventSender, EventArgs eventArgs)
    {
        if (cmbTableName.SelectedItem != null)
        {
            Globals.BaclinkConfig.ImportFile.DataTableName = cmbTableName.SelectedItem.ToString();
            return;
        }
        if (cmbTableName.Text != null)
        {
            Globals.BaclinkConfig.ImportFile.DataTableName = cmbTableName.Text.Trim();
        }
    }

    /// <summary>
    /// Opens the antibiotic dialog. Only OK marks the questions as answered, but the labels and
    /// _includesAntibiotics are refreshed from the shared ImportFile however the dialog closes.
    /// </summary>
    private void cmdAntibioticConfiguration_Click(object eventSender, EventArgs eventArgs)
    {
        try
        {
            using (ConfigAntibiotics antibioticsForm = new ConfigAntibiotics())
            {
                if (FormHelper.ShowModalChild(this, antibioticsForm, false, FormStartPosition.CenterParent) == DialogResult.OK)
                {
                    _antibioticsAnswered = true;
                }
            }
            DisplayAntibioticInformation(ref Globals.BaclinkConfig.ImportFile);
            _includesAntibiotics = Globals.BaclinkConfig.ImportFile.HasAntibioticResults;
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            bool handled = false;
            MainModule.SystemErrorHandler(Information.Err().Number, Information.Err().Description, "cmdAntibioticConfiguration_Click", ModuleName, false, ref handled);
            ProjectData.ClearProjectError();
        }
    }

    /// <summary>
    /// Gates the field-mapping dialog. The antibiotic questions must be answered first, and when
    /// the file has antibiotic results, one of the three methods must be chosen. Example:
    /// HasAntibioticResults true and MethodTested all false shows the second message and opens
    /// nothing.
    /// </summary>
    private void cmdFieldConfiguration_Click(object eventSender, EventArgs eventArgs)
    {
        bool methodSelected = false;
        if (_antibioticsAnswered)
        {
            // Indexes 0 to 2 are the three methods that MakeImportConfiguration fills from the
            // "DISK", "MIC" and "ETEST" parts of the machine type.
            for (int i = 0; i <= 2; i++)
            {
                if (Globals.BaclinkConfig.ImportFile.MethodTested[i])
                {
                    methodSelected = true;
                    break;
                }
            }
        }
        else
        {
            MessageBox.Show(LibraryResources.YouMustAnswerTheAntibioticQuestionsBeforeYouConfigureYourDataFields);
            return;
        }

        if (!_includesAntibiotics || methodSelected)
        {
            using (MatchDataFieldsType fieldsForm = new MatchDataFieldsType())
            {
                FormHelper.ShowModalChild(this, fieldsForm, false, FormStartPosition.CenterParent);
            }
            // For formats in ExcelFormats, a table name chosen in the mapping dialog that differs
            // from the combo text is added and selected. That selection fires cmbTableName_Leave,
            // which writes the same name back.
            if (BacLinkInputFileFormats.ExcelFormats.Contains(Globals.BaclinkConfig.ImportFile.FileFormat))
            {
                if ((Globals.BaclinkConfig.ImportFile.DataTableName ?? "") != (cmbTableName.Text ?? ""))
                {
                    cmbTableName.Items.Add(Globals.BaclinkConfig.ImportFile.DataTableName);
                    cmbTableName.SelectedItem = Globals.BaclinkConfig.ImportFile.DataTableName;
                }
            }
        }
        else
        {
            MessageBox.Show(LibraryResources.YouMustSelectYourAntibioticTestMethodsBeforeYouConfigureYourDataFields);
        }
    }

    /// <summary>
    /// The list is DropDownList, so once an item is selected the user cannot clear it. The column
    /// text is stored as shown.
    /// </summary>
    private void ExcelStartingColumn_Changed(object s, EventArgs e)
    {
        ComboBox columnBox = (ComboBox)s;
        Globals.BaclinkConfig.ImportFile.ExcelStartColumn = columnBox.SelectedItem.ToString();
    }

    private void ExcelStartingRow_Changed(object s, EventArgs e)
    {
        // Parses the invariant row string back to an int. For example, item "5" stores
        // ExcelStartRow 5.
        ComboBox rowBox = (ComboBox)s;
        Globals.BaclinkConfig.ImportFile.ExcelStartRow = NumericExtensions.ToInvariantInt(rowBox.SelectedItem.ToString());
    }

    /// <summary>
    /// All settings were already written to the global configuration by the control handlers, so
    /// closing is all that is needed.
    /// </summary>
    private void cmdOK_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Switching buttons fires CheckedChanged on both. Only the one becoming checked writes, so
    /// Header is assigned once per change.
    /// </summary>
    private void optYes_CheckedChanged(object sender, EventArgs e)
    {
        if (((RadioButton)sender).Checked)
        {
            Globals.BaclinkConfig.ImportFile.Header = true;
        }
    }

    private void optNo_CheckedChanged(object sender, EventArgs e)
    {
        if (((RadioButton)sender).Checked)
        {
            Globals.BaclinkConfig.ImportFile.Header = false;
        }
    }

    /// <summary>
    /// Copies a configuration into the controls. When called with ref
    /// Globals.BaclinkConfig.ImportFile, the parameter aliases the global, and control changes made
    /// here fire handlers that write the same values back into it.
    /// </summary>
    private void AdjustConfigurationDisplay(ref Type_ImportFileStructure theFileConfiguration)
    {
        ComboBox structureBox = cmbFileStructure;
        if (!string.IsNullOrEmpty(theFileConfiguration.FileFormat))
        {
            for (int i = 1; i < AvailableFileFormats.Length; i++)
            {
                // The upper-cased internal key is compared with FileFormat as stored, so a match
                // needs FileFormat in upper case. A changed index re-enters
                // cmbFileStructure_SelectedIndexChanged, which finds the same format and
                // redisplays through this method.
                if ((Strings.UCase(AvailableFileFormats[i].TextInternal) ?? "") == theFileConfiguration.FileFormat)
                {
                    structureBox.SelectedIndex = i - 1;
                    break;
                }
            }
        }
        // With no matching format, the first entry is shown so the combo is never left empty.
        if (structureBox.SelectedIndex < 0 && structureBox.Items.Count > 0)
        {
            structureBox.SelectedIndex = 0;
        }

        txtFileName.Text = theFileConfiguration.DataFileName;
        txtFileLoc.Text = theFileConfiguration.DataFileLocation;
        bool enable = true;
        bool lastOption = false;
        // The table-name combo and label are handed to MainModule.EnableTableName with the
        // configuration's own location and name fields by reference. Every change of location or
        // file name in this form repeats this call.
        MainModule.EnableTableName(ref enable, ref cmbTableName, ref lblTableName, ref theFileConfiguration.DataFileLocation, ref theFileConfiguration.DataFileName, ref lastOption);

        // The start column and row only apply to formats listed in ExcelFormats and are hidden for
        // all others.
        ExcelStartingColumnComboBox.Visible = BacLinkInputFileFormats.ExcelFormats.Contains(theFileConfiguration.FileFormat);
        ExcelStartingRowComboBox.Visible = ExcelStartingColumnComboBox.Visible;

        // The delimiter is editable for delimited text and the listed instrument formats. The
        // header choice is editable only for delimited text and the plain spreadsheet format.
        // Every other format disables both.
        bool delimiterEnabled = false;
        bool headerEnabled = false;
        string fileFormat = theFileConfiguration.FileFormat ?? "";
        if (fileFormat == BacLinkInputFileFormats.TextDelimited)
        {
            delimiterEnabled = true;
            headerEnabled = true;
        }
        else if (fileFormat == BacLinkInputFileFormats.Excel)
        {
            headerEnabled = true;
        }
        else if (fileFormat == BacLinkInputFileFormats.SIRscan
            || fileFormat == BacLinkInputFileFormats.Vitek_Compact_Vitek2
            || fileFormat == BacLinkInputFileFormats.Vitek_Observa
            || fileFormat == BacLinkInputFileFormats.Copernico
            || fileFormat == BacLinkInputFileFormats.MEDITECH
            || fileFormat == BacLinkInputFileFormats.Cerner_Millennium
            || fileFormat == BacLinkInputFileFormats.Sunquest
            || fileFormat == BacLinkInputFileFormats.ASIARS_Net_CSV
            || fileFormat == BacLinkInputFileFormats.SEDRI_LIMS
            || fileFormat == BacLinkInputFileFormats.Vitek_MAESTRIA
            || fileFormat == BacLinkInputFileFormats.Vitek_REAL
            || fileFormat == BacLinkInputFileFormats.Vitek_MYLA
            || fileFormat == BacLinkInputFileFormats.Vitek_KERN
            || fileFormat == "MICROSCAN (KENTAI)"
            || fileFormat == "MICROSCAN (MAE)"
            || fileFormat == "MIC 2000"
            || fileFormat == "MICROSCAN (LABPRO EXPORT)")
        {
            delimiterEnabled = true;
        }

        // Setting Checked fires the header handlers, which write Header back, so this must read
        // the value before anything else changes it.
        if (theFileConfiguration.Header)
        {
            optYes.Checked = true;
        }
        else
        {
            optNo.Checked = true;
        }
        optYes.Enabled = headerEnabled;
        optNo.Enabled = headerEnabled;
        // Field mapping is turned off for formats marked ProprietaryFixed.
        cmdFieldConfiguration.Enabled = !theFileConfiguration.ProprietaryFixed;
        DisplayAntibioticInformation(ref theFileConfiguration);

        cmbFieldDelimiter.Enabled = delimiterEnabled;
        // A stored tab character is shown as the localized tab text, which is the last list item,
        // and every other delimiter is shown as stored.
        if ((theFileConfiguration.FieldDelimiter ?? "") != "\t")
        {
            cmbFieldDelimiter.Text = theFileConfiguration.FieldDelimiter;
        }
        else
        {
            cmbFieldDelimiter.Text = LibraryResources.Tab;
        }

        // An origin value outside the three known types leaves the combo selection unchanged.
        string fileOrigin = theFileConfiguration.FileOrigin ?? "";
        if (fileOrigin == EncodingHelper.FileTypes.ASCII)
        {
            cmbFileOrigin.SelectedIndex = 0;
        }
        else if (fileOrigin == EncodingHelper.FileTypes.ANSI)
        {
            cmbFileOrigin.SelectedIndex = 1;
        }
        else if (fileOrigin == EncodingHelper.FileTypes.Unicode)
        {
            cmbFileOrigin.SelectedIndex = 2;
        }
        // Must come after the origin selection, because choosing an origin replaces the code-page
        // list. Selecting the stored code page earlier would be lost in the rebind.
        CodePageComboBox.SelectedValue = theFileConfiguration.CodePage;
    }

    /// <summary>
    /// Builds a fresh structure from defaults plus the given values. Empty location, name pattern
    /// and origin are replaced by defaults, and through the ref parameters those replacements also
    /// land in the caller's variables. The code page follows the origin, and MethodTested follows
    /// the machine type.
    /// </summary>
    private Type_ImportFileStructure MakeImportConfiguration(ref string theFileFormat, ref string theFieldDelimiter, ref string theFileOrigin, ref bool theHasAntibioticResults, ref string theTestGuidelines, ref bool theHeader, ref bool theSingleRows, ref bool theVariableSequence, ref bool theMultipleMethodsPerLine, ref string theMachineType, ref string theDataFileNamePattern, ref string theDataFileLocation, [System.Runtime.InteropServices.Optional][System.Runtime.InteropServices.DefaultParameterValue("")] ref string dataTableName)
    {
        Type_ImportFileStructure configuration = default(Type_ImportFileStructure);
        configuration.Initialize();
        configuration.FileFormat = theFileFormat;

        // An empty location becomes the path that MainModule.UsePath returns for the application
        // data folder. FixPath is then applied to every location.
        if (string.IsNullOrEmpty(theDataFileLocation))
        {
            string applicationDataPath = Globals.ApplicationDataPath;
            theDataFileLocation = MainModule.UsePath(ref applicationDataPath);
        }
        configuration.DataFileLocation = MainModule.FixPath(theDataFileLocation);

        if (string.IsNullOrEmpty(theDataFileNamePattern))
        {
            theDataFileNamePattern = "*.*";
        }
        configuration.DataFileName = theDataFileNamePattern;
        // Every new configuration starts reading spreadsheets at column A, row 1, whatever the
        // format.
        configuration.ExcelStartColumn = "A";
        configuration.ExcelStartRow = 1;
        configuration.DataTableName = dataTableName;
        configuration.FieldDelimiter = theFieldDelimiter;
        configuration.Header = theHeader;
        configuration.MultipleMethodsPerLine = theMultipleMethodsPerLine;
        configuration.SingleRows = theSingleRows;
        configuration.VariableSequence = theVariableSequence;

        // Example: an empty origin becomes ANSI, so the code page below is the system ANSI default
        // for the configured country code.
        if (string.IsNullOrEmpty(theFileOrigin))
        {
            theFileOrigin = EncodingHelper.FileTypes.ANSI;
        }
        configuration.FileOrigin = theFileOrigin;

        string fileOrigin = configuration.FileOrigin ?? "";
        if (fileOrigin == EncodingHelper.FileTypes.ASCII)
        {
            configuration.CodePage = MainModule.WindowsSystemDefaultOemEncoding(Globals.BaclinkConfig.CountryCode).CodePage;
        }
        else if (fileOrigin == EncodingHelper.FileTypes.ANSI)
        {
            configuration.CodePage = MainModule.WindowsSystemDefaultAnsiEncoding(Globals.BaclinkConfig.CountryCode).CodePage;
        }
        else if (fileOrigin == EncodingHelper.FileTypes.Unicode)
        {
            // Unicode files always default to the UTF-8 code page, independent of the country.
            configuration.CodePage = Encoding.UTF8.CodePage;
        }

        configuration.HasAntibioticResults = theHasAntibioticResults;
        configuration.TestGuidelines = theTestGuidelines;

        // Only these five combinations set the methods. Any other value, including an empty
        // string, leaves MethodTested as Initialize left it. Example: "DISK,MIC" gives true, true,
        // false, and "MIC,ETEST" gives false, true, true.
        switch (theMachineType)
        {
            case "DISK":
            case "MIC":
            case "DISK,MIC":
            case "MIC,ETEST":
            case "DISK,MIC,ETEST":
                configuration.MethodTested[0] = theMachineType.Contains("DISK");
                configuration.MethodTested[1] = theMachineType.Contains("MIC");
                configuration.MethodTested[2] = theMachineType.Contains("ETEST");
                break;
        }

        return configuration;
    }

    /// <summary>
    /// Fills the five antibiotic labels. Details show only when the file has antibiotic results and
    /// the questions are answered or the format is proprietary; otherwise every label reads
    /// NoAnswer.
    /// </summary>
    private void DisplayAntibioticInformation(ref Type_ImportFileStructure theFileConfiguration)
    {
        if (theFileConfiguration.HasAntibioticResults)
        {
            if (_antibioticsAnswered || theFileConfiguration.Proprietary)
            {
                lblGuidelines.Text = theFileConfiguration.TestGuidelines;
                // A null method array is created and cleared on the passed structure itself. When
                // the global is passed by ref, this changes the stored configuration, not just the
                // display.
                if (theFileConfiguration.MethodTested == null)
                {
                    theFileConfiguration.Initialize();
                    theFileConfiguration.MethodTested[0] = false;
                    theFileConfiguration.MethodTested[1] = false;
                    theFileConfiguration.MethodTested[2] = false;
                }

                string testMethods = BacLinkConfigurationLibrary.GetTestMethodString(theFileConfiguration.MethodTested, false);
                // With no method selected, GetTestMethodString's empty result is shown as NoAnswer
                // rather than a blank label.
                if (string.IsNullOrEmpty(testMethods))
                {
                    testMethods = LibraryResources.NoAnswer;
                }
                lblTestMethods.Text = testMethods;

                if (theFileConfiguration.VariableSequence)
                {
                    lblAntibioticSequence.Text = LibraryResources.VariableAntibioticSequence;
                }
                else
                {
                    lblAntibioticSequence.Text = LibraryResources.FixedAntibioticSequence;
                }

                if (theFileConfiguration.MultipleMethodsPerLine)
                {
                    lblNumMethodsPerLine.Text = LibraryResources.MoreThanOneMethod;
                }
                else
                {
                    lblNumMethodsPerLine.Text = LibraryResources.OneMethod;
                }

                // Both branches return so that the NoAnswer block below runs only when no details
                // are shown.
                if (theFileConfiguration.SingleRows)
                {
                    lblSingleRows.Text = LibraryResources.OneRow;
                    return;
                }
                lblSingleRows.Text = LibraryResources.MoreThanOneRow;
                return;
            }
        }

        lblGuidelines.Text = LibraryResources.NoAnswer;
        lblTestMethods.Text = LibraryResources.NoAnswer;
        lblAntibioticSequence.Text = LibraryResources.NoAnswer;
        lblNumMethodsPerLine.Text = LibraryResources.NoAnswer;
        lblSingleRows.Text = LibraryResources.NoAnswer;
    }

    /// <summary>
    /// Stores the new origin and swaps in the matching list of encodings, then tries to keep the
    /// stored code page. If the new list lacks it, the default for that origin is chosen. Example:
    /// with an ANSI code page stored, switching to Unicode finds no match, UTF-8 is selected, and
    /// CodePageChanged stores it.
    /// </summary>
    private void FileOriginChanged(object s, EventArgs e)
    {
        // Rebinding raises CodePageChanged for the first item of the new list. The flag stops that
        // from replacing the stored code page before it is looked up below.
        BlockCodePageUpdates = true;
        ComboBox originBox = (ComboBox)s;
        switch (originBox.SelectedIndex)
        {
            case 0:
                Globals.BaclinkConfig.ImportFile.FileOrigin = EncodingHelper.FileTypes.ASCII;
                CodePageComboBox.DataSource = EncodingHelper.DOS_Encodings.ToList();
                break;
            case 1:
                Globals.BaclinkConfig.ImportFile.FileOrigin = EncodingHelper.FileTypes.ANSI;
                CodePageComboBox.DataSource = EncodingHelper.ANSI_Encodings.ToList();
                break;
            case 2:
                Globals.BaclinkConfig.ImportFile.FileOrigin = EncodingHelper.FileTypes.Unicode;
                CodePageComboBox.DataSource = EncodingHelper.Unicode_Encodings.ToList();
                break;
        }
        // Cleared before the lookup so that the fallback selection below is written to the
        // configuration by CodePageChanged.
        BlockCodePageUpdates = false;

        CodePageComboBox.SelectedValue = Globals.BaclinkConfig.ImportFile.CodePage;
        // SelectedIndex -1 means the stored code page is not in the list for this origin.
        if (CodePageComboBox.SelectedIndex == -1)
        {
            switch (originBox.SelectedIndex)
            {
                case 0:
                    CodePageComboBox.SelectedValue = MainModule.WindowsSystemDefaultOemEncoding(Globals.BaclinkConfig.CountryCode).CodePage;
                    break;
                case 1:
                    CodePageComboBox.SelectedValue = MainModule.WindowsSystemDefaultAnsiEncoding(Globals.BaclinkConfig.CountryCode).CodePage;
                    break;
                case 2:
                    CodePageComboBox.SelectedValue = Encoding.UTF8.CodePage;
                    break;
            }
        }
    }

    /// <summary>
    /// Stores the chosen code page, except during a rebind, for the -1 value, or when it equals the
    /// stored one. The cast relies on ValueMember returning an int.
    /// </summary>
    private void CodePageChanged(object s, EventArgs e)
    {
        ComboBox codePageBox = (ComboBox)s;
        if (codePageBox.SelectedValue != null)
        {
            int codePage = (int)codePageBox.SelectedValue;
            if (!BlockCodePageUpdates && codePage != -1 && codePage != Globals.BaclinkConfig.ImportFile.CodePage)
            {
                Globals.BaclinkConfig.ImportFile.CodePage = codePage;
            }
        }
    }

    /// <summary>
    /// Trims the name and stores it, with an empty name becoming "*.*", then shows the stored
    /// value. The table controls receive local copies, so anything the call writes to them is
    /// discarded.
    /// </summary>
    private void txtFileName_Leave(object eventSender, EventArgs eventArgs)
    {
        txtFileName.Text = Strings.Trim(txtFileName.Text);
        Globals.BaclinkConfig.ImportFile.DataFileName = txtFileName.Text;
        if (string.IsNullOrEmpty(Globals.BaclinkConfig.ImportFile.DataFileName))
        {
            Globals.BaclinkConfig.ImportFile.DataFileName = "*.*";
        }
        txtFileName.Text = Globals.BaclinkConfig.ImportFile.DataFileName;

        string fileName = txtFileName.Text;
        string fileLocation = txtFileLoc.Text;
        bool enable = true;
        bool lastOption = false;
        MainModule.EnableTableName(ref enable, ref cmbTableName, ref lblTableName, ref fileLocation, ref fileName, ref lastOption);
    }

    /// <summary>
    /// The location is stored after FixPath and shown back in its stored form, so the box always
    /// matches the configuration.
    /// </summary>
    private void txtFileLoc_Leave(object eventSender, EventArgs eventArgs)
    {
        txtFileLoc.Text = Strings.Trim(txtFileLoc.Text);
        Globals.BaclinkConfig.ImportFile.DataFileLocation = MainModule.FixPath(txtFileLoc.Text);
        txtFileLoc.Text = Globals.BaclinkConfig.ImportFile.DataFileLocation;

        string fileName = txtFileName.Text;
        string fileLocation = txtFileLoc.Text;
        bool enable = true;
        bool lastOption = false;
        MainModule.EnableTableName(ref enable, ref cmbTableName, ref lblTableName, ref fileLocation, ref fileName, ref lastOption);
    }

    /// <summary>
    /// Picks the data file. On success it stores name and location, refreshes the table controls
    /// and sets the default output file name for the export.
    /// </summary>
    private void cmdBrowse2_Click(object sender, EventArgs e)
    {
        bool cancelled = false;
        string fileName = txtFileName.Text;
        string fileLocation = txtFileLoc.Text;

        string filter = string.Empty;
        // A wildcard pattern in the name box becomes an extra first filter. Example: "*.csv" gives
        // "DataFiles (*.csv)|*.csv|AllFiles (*.*)|*.*" with the localized labels.
        if (txtFileName.Text.Contains("*"))
        {
            filter = string.Format("{0} ({1})|{1}|", LibraryResources.DataFiles, txtFileName.Text.Trim());
        }
        filter += string.Format("{0} (*.*)|*.*", LibraryResources.AllFiles);

        // The wait cursor is restored in finally even if the dialog throws.
        try
        {
            Cursor = Cursors.WaitCursor;
            MainModule.FileOpenDialog(ref fileLocation, ref fileName, ref Globals.BaclinkConfig.ImportFile.DataFileLocation, filter, ref cancelled);
        }
        finally
        {
            Cursor = Cursors.Arrow;
        }

        // A cancelled dialog changes nothing. Otherwise an empty picked name is stored as "*.*".
        if (!cancelled)
        {
            Globals.BaclinkConfig.ImportFile.DataFileName = fileName;
            if (string.IsNullOrEmpty(Globals.BaclinkConfig.ImportFile.DataFileName))
            {
                Globals.BaclinkConfig.ImportFile.DataFileName = "*.*";
            }
            txtFileName.Text = Globals.BaclinkConfig.ImportFile.DataFileName;
            txtFileName.Text = fileName;
            txtFileLoc.Text = fileLocation;
            Globals.BaclinkConfig.ImportFile.DataFileLocation = fileLocation;

            bool enable = true;
            bool lastOption = false;
            MainModule.EnableTableName(ref enable, ref cmbTableName, ref lblTableName, ref fileLocation, ref fileName, ref lastOption);

            // The output name is built from country code, laboratory code and the picked file name
            // with the SQLite extension. For ExcelFormats with more than one table entry, the
            // selected table name is added.
            string outputExtension = FileExtensions.SQLite;
            string tableName = string.Empty;
            if (BacLinkInputFileFormats.ExcelFormats.Contains(Globals.BaclinkConfig.ImportFile.FileFormat) && cmbTableName.Items.Count > 1)
            {
                tableName = cmbTableName.SelectedItem.ToString();
            }
            string outputFileName = MainModule.GenerateDefaultOutputFileName(Globals.BaclinkConfig.CountryCode, Globals.BaclinkConfig.LaboratoryCode, fileName, outputExtension, tableName);
            Globals.BaclinkConfig.ExportFile.DataFileName = outputFileName;
        }
    }

    /// <summary>
    /// Picks the data folder. Only OK changes the location and refreshes the table controls.
    /// </summary>
    private void cmdBrowse1_Click(object sender, EventArgs e)
    {
        try
        {
            Cursor = Cursors.WaitCursor;
            using (SelectFolderDialog folderDialog = new SelectFolderDialog(Globals.BaclinkConfig.ImportFile.DataFileLocation, LibraryResources.ChooseAFolder, true))
            {
                if (FormHelper.ShowModalChild(this, folderDialog, false, FormStartPosition.CenterParent) == DialogResult.OK)
                {
                    Globals.BaclinkConfig.ImportFile.DataFileLocation = folderDialog.SelectedPath;
                    txtFileLoc.Text = Globals.BaclinkConfig.ImportFile.DataFileLocation;

                    // Aliases the global structure so EnableTableName receives its location and
                    // name fields themselves by reference, not copies.
                    ref Type_ImportFileStructure importFile = ref Globals.BaclinkConfig.ImportFile;
                    bool enable = true;
                    bool lastOption = false;
                    MainModule.EnableTableName(ref enable, ref cmbTableName, ref lblTableName, ref importFile.DataFileLocation, ref importFile.DataFileName, ref lastOption);
                }
            }
        }
        finally
        {
            Cursor = Cursors.Arrow;
        }
    }

    /// <summary>
    /// Reacts to a format choice. The same format (ignoring case) only redisplays. A new format
    /// replaces ImportFile with format defaults, resets the drug list, reloads format properties,
    /// renames the code dictionaries after the laboratory code and refreshes the display.
    /// </summary>
    private void cmbFileStructure_SelectedIndexChanged(object eventSender, EventArgs eventArgs)
    {
        try
        {
            if (cmbFileStructure.SelectedIndex >= 0 && StringComparer.InvariantCultureIgnoreCase.Equals(AvailableFileFormats[cmbFileStructure.SelectedIndex + 1].TextInternal, Globals.BaclinkConfig.ImportFile.FileFormat))
            {
                AdjustConfigurationDisplay(ref Globals.BaclinkConfig.ImportFile);
                return;
            }

            // These locals describe the base configuration: tab-delimited, header row, single rows
            // and "*.txt". Several are passed by ref, so MakeImportConfiguration writes its
            // defaults back into them.
            string defaultFormat = BacLinkInputFileFormats.TextDelimited;
            string defaultDelimiter = "\t";
            string fileOrigin = string.Empty;
            bool hasAntibiotics = true;
            string guidelines = string.Empty;
            bool header = true;
            bool singleRows = true;
            bool variableSequence = false;
            bool multipleMethods = false;
            string machineType = string.Empty;
            string namePattern = "*.txt";
            string dataFileLocation = string.Empty;
            string tableName = "";
            string noDelimiter = string.Empty;

            // After this call, fileOrigin holds ANSI and dataFileLocation holds the application
            // data path, both defaults written back. Later branches that pass fileOrigin therefore
            // get ANSI.
            Globals.BaclinkConfig.ImportFile = MakeImportConfiguration(ref defaultFormat, ref defaultDelimiter, ref fileOrigin, ref hasAntibiotics, ref guidelines, ref header, ref singleRows, ref variableSequence, ref multipleMethods, ref machineType, ref namePattern, ref dataFileLocation, ref tableName);
            // Two entries, the second with DrugTestMethod -1, is the drug list kept for every new
            // format; it is restored later if shrunk.
            Globals.ImportFileDrugs = new Type_ImportAntibioticFields[2];
            Globals.ImportFileDrugs[1].DrugTestMethod = -1;
            // Configure reads FileFormat by ref, so setting it here makes every branch keep the
            // chosen format's key.
            Globals.BaclinkConfig.ImportFile.FileFormat = AvailableFileFormats[cmbFileStructure.SelectedIndex + 1].TextInternal;

            // Argument order: delimiter, origin, antibiotics present, guidelines, header, one row
            // per isolate, variable sequence, several methods per line, methods, name pattern,
            // table. Example: ";" with "DISK,MIC,ETEST" gives semicolon delimiting and all three
            // methods selected. The captured dataFileLocation supplies the default path.
            Type_ImportFileStructure Configure(string fieldDelimiter, string origin, bool antibiotics, string testGuidelines, bool hasHeader, bool oneRow, bool variableOrder, bool severalMethods, string methods, string fileNamePattern, string dataTable)
            {
                return MakeImportConfiguration(ref Globals.BaclinkConfig.ImportFile.FileFormat, ref fieldDelimiter, ref origin, ref antibiotics, ref testGuidelines, ref hasHeader, ref oneRow, ref variableOrder, ref severalMethods, ref methods, ref fileNamePattern, ref dataFileLocation, ref dataTable);
            }

            // Snapshot of the base defaults just built, not of the user's previous settings. The
            // current.* values below are therefore empty guidelines, header true, single rows,
            // fixed sequence, antibiotics present and an empty table name.
            Type_ImportFileStructure current = Globals.BaclinkConfig.ImportFile;
            // Branches compare the upper-cased key with the constants. A format with no branch
            // keeps the base configuration with its own key set.
            string formatKey = Strings.UCase(Globals.BaclinkConfig.ImportFile.FileFormat) ?? "";

            if (formatKey == BacLinkInputFileFormats.TextDelimited)
            {
                Globals.BaclinkConfig.ImportFile = Configure("\t", EncodingHelper.FileTypes.Unicode, true, current.TestGuidelines, current.Header, current.SingleRows, current.VariableSequence, false, machineType, "*.txt", "");
            }
            else if (formatKey == BacLinkInputFileFormats.TextFixedColumns)
            {
                Globals.BaclinkConfig.ImportFile = Configure(noDelimiter, EncodingHelper.FileTypes.Unicode, true, current.TestGuidelines, false, current.SingleRows, current.VariableSequence, false, machineType, "*.txt", "");
            }
            else if (formatKey == BacLinkInputFileFormats.Access)
            {
                Globals.BaclinkConfig.ImportFile = Configure(noDelimiter, EncodingHelper.FileTypes.ANSI, true, current.TestGuidelines, true, current.SingleRows, current.VariableSequence, false, machineType, "*.accdb", current.DataTableName);
            }
            else if (formatKey == BacLinkInputFileFormats.dBASE)
            {
                Globals.BaclinkConfig.ImportFile = Configure(noDelimiter, fileOrigin, true, current.TestGuidelines, true, current.SingleRows, current.VariableSequence, false, machineType, "*.dbf", "");
            }
            else if (formatKey == BacLinkInputFileFormats.Excel)
            {
                Globals.BaclinkConfig.ImportFile = Configure(noDelimiter, fileOrigin, current.HasAntibioticResults, current.TestGuidelines, current.Header, current.SingleRows, current.VariableSequence, false, machineType, "*.xlsx", "");
            }
            else if (formatKey == BacLinkInputFileFormats.SIRscan)
            {
                Globals.BaclinkConfig.ImportFile = Configure(";", fileOrigin, true, BacLinkGuidelineCodes.CA_SFM, true, true, false, false, "DISK", "*.*", "");
            }
            else if (formatKey == "MICROSCAN (MAE)")
            {
                Globals.BaclinkConfig.ImportFile = Configure(",", EncodingHelper.FileTypes.ANSI, true, BacLinkGuidelineCodes.CLSI, true, true, false, false, "MIC", "*.csv", "");
            }
            else if (formatKey == BacLinkInputFileFormats.MicroscanLabPro)
            {
                // One listed country code gives ANSI; the other and every other code give ASCII.
                string labProOrigin;
                switch (Globals.BaclinkConfig.CountryCode ?? "")
                {
                    case "CHN":
                        labProOrigin = EncodingHelper.FileTypes.ANSI;
                        break;
                    case "GRC":
                        labProOrigin = EncodingHelper.FileTypes.ASCII;
                        break;
                    default:
                        labProOrigin = EncodingHelper.FileTypes.ASCII;
                        break;
                }
                Globals.BaclinkConfig.ImportFile = Configure("\t", labProOrigin, true, BacLinkGuidelineCodes.CLSI, true, true, false, false, "MIC", "*.txt", "");
            }
            else if (formatKey == BacLinkInputFileFormats.Vitek_KERN)
            {
                Globals.BaclinkConfig.ImportFile = Configure(";", EncodingHelper.FileTypes.ANSI, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "DISK,MIC,ETEST", "*.txt", "");
            }
            else if (formatKey == BacLinkInputFileFormats.Vitek_MAESTRIA)
            {
                Globals.BaclinkConfig.ImportFile = Configure(";", EncodingHelper.FileTypes.ANSI, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "DISK,MIC,ETEST", "*.csv", "");
            }
            else if (formatKey == BacLinkInputFileFormats.Vitek_MYLA)
            {
                Globals.BaclinkConfig.ImportFile = Configure(";", EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "DISK,MIC,ETEST", "*.csv", "");
            }
            else if (formatKey == BacLinkInputFileFormats.Vitek_Observa)
            {
                Globals.BaclinkConfig.ImportFile = Configure("\t", EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "DISK,MIC", "*.txt", "");
            }
            else if (formatKey == BacLinkInputFileFormats.Vitek_REAL)
            {
                Globals.BaclinkConfig.ImportFile = Configure(";", EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "DISK,MIC,ETEST", "*.txt", "");
            }
            else if (formatKey == BacLinkInputFileFormats.Vitek_Compact_Vitek2)
            {
                Globals.BaclinkConfig.ImportFile = Configure(",", EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.CLSI, true, true, false, false, "MIC", "*.txt", "");
            }
            else if (formatKey == BacLinkInputFileFormats.BD_Epicenter)
            {
                Globals.BaclinkConfig.ImportFile = Configure("\t", EncodingHelper.FileTypes.ANSI, true, BacLinkGuidelineCodes.CLSI, true, false, true, true, "DISK,MIC", "*.txt", "");
            }
            else if (formatKey == "MICROSCAN (KENTAI)")
            {
                Globals.BaclinkConfig.ImportFile = Configure(",", EncodingHelper.FileTypes.ANSI, true, BacLinkGuidelineCodes.CLSI, false, true, false, false, "MIC", "*.DAT", "");
            }
            else if (formatKey == BacLinkInputFileFormats.MIKRA_Croatia)
            {
                Globals.BaclinkConfig.ImportFile = Configure("|", fileOrigin, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "DISK", "*.txt; *.mdb", current.DataTableName);
            }
            else if (formatKey == BacLinkInputFileFormats.NARMS)
            {
                Globals.BaclinkConfig.ImportFile = Configure(noDelimiter, EncodingHelper.FileTypes.ANSI, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "MIC,ETEST", "*.mdb", current.DataTableName);
            }
            else if (formatKey == BacLinkInputFileFormats.Copernico)
            {
                Globals.BaclinkConfig.ImportFile = Configure(",", EncodingHelper.FileTypes.ANSI, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "DISK,MIC", "*.txt", "");
            }
            else if (formatKey == BacLinkInputFileFormats.MEDITECH)
            {
                Globals.BaclinkConfig.ImportFile = Configure(",", EncodingHelper.FileTypes.ASCII, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "DISK,MIC,ETEST", "*.*", "");
            }
            else if (formatKey == BacLinkInputFileFormats.MICLIS)
            {
                Globals.BaclinkConfig.ImportFile = Configure(",", EncodingHelper.FileTypes.ANSI, true, "AFA", true, false, true, true, "DISK,MIC", "*.txt", "");
            }
            else if (formatKey == BacLinkInputFileFormats.Cerner_Millennium)
            {
                Globals.BaclinkConfig.ImportFile = Configure(",", EncodingHelper.FileTypes.ASCII, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "DISK,MIC,ETEST", "*.*", "");
            }
            else if (formatKey == BacLinkInputFileFormats.Sunquest)
            {
                Globals.BaclinkConfig.ImportFile = Configure("\t", EncodingHelper.FileTypes.ASCII, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "DISK,MIC,ETEST", "*.*", "");
            }
            else if (formatKey == BacLinkInputFileFormats.MicroscanInterface)
            {
                Globals.BaclinkConfig.ImportFile = Configure(",", fileOrigin, true, BacLinkGuidelineCodes.CLSI, false, false, true, false, "MIC", "*.*", "");
            }
            else if (formatKey == BacLinkInputFileFormats.Osiris)
            {
                Globals.BaclinkConfig.ImportFile = Configure("=", EncodingHelper.FileTypes.ANSI, true, BacLinkGuidelineCodes.CLSI, false, false, true, false, "DISK", "*.txt", "");
            }
            else if (formatKey == BacLinkInputFileFormats.SensititreInterface)
            {
                Globals.BaclinkConfig.ImportFile = Configure("|", EncodingHelper.FileTypes.ANSI, true, BacLinkGuidelineCodes.CLSI, false, false, true, false, "MIC", "transfer.txt", "");
            }
            else if (formatKey == BacLinkInputFileFormats.SensititreExport)
            {
                Globals.BaclinkConfig.ImportFile = Configure("\t", EncodingHelper.FileTypes.ANSI, true, BacLinkGuidelineCodes.CLSI, false, true, true, false, "MIC", "*.txt", "");
            }
            else if (formatKey == "ASTM" || formatKey == "HL7")
            {
                Globals.BaclinkConfig.ImportFile = Configure("|", fileOrigin, true, BacLinkGuidelineCodes.CLSI, false, false, true, false, machineType, "*.*", "");
            }
            else if (formatKey == BacLinkInputFileFormats.QUARIVAN_Excel)
            {
                Globals.BaclinkConfig.ImportFile = Configure(noDelimiter, EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.EUCAST, true, true, false, false, "DISK,MIC,ETEST", "*.xlsx", "AMR Data Template");
            }
            else if (formatKey == BacLinkInputFileFormats.HISP_India_DHIS2)
            {
                Globals.BaclinkConfig.ImportFile = Configure(",", EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.CLSI, true, true, false, false, "DISK", "*.csv", "");
            }
            else if (formatKey == BacLinkInputFileFormats.SILAB_Excel)
            {
                Globals.BaclinkConfig.ImportFile = Configure(noDelimiter, EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "DISK,MIC,ETEST", "*.xls*", "");
            }
            else if (formatKey == BacLinkInputFileFormats.SILAB_Text)
            {
                Globals.BaclinkConfig.ImportFile = Configure("\t", EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "DISK,MIC,ETEST", "*.csv", "");
            }
            else if (formatKey == BacLinkInputFileFormats.OpenLDR || formatKey == BacLinkInputFileFormats.DEPRECATED_DisaLab)
            {
                Globals.BaclinkConfig.ImportFile = Configure("\t", EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "DISK,MIC,ETEST", "*.csv", "");
            }
            else if (formatKey == BacLinkInputFileFormats.LabBook)
            {
                Globals.BaclinkConfig.ImportFile = Configure("\t", EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.EUCAST, true, false, true, false, "DISK,MIC,ETEST", "*.txt", "");
            }
            else if (formatKey == BacLinkInputFileFormats.BLIS)
            {
                Globals.BaclinkConfig.ImportFile = Configure(",", EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "DISK,MIC,ETEST", "*.csv", "");
            }
            else if (formatKey == BacLinkInputFileFormats.SENAITE)
            {
                Globals.BaclinkConfig.ImportFile = Configure(",", EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.CLSI, true, true, false, false, "DISK", "*.csv", "");
            }
            else if (formatKey == BacLinkInputFileFormats.ALIS)
            {
                Globals.BaclinkConfig.ImportFile = Configure(noDelimiter, EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.CLSI, true, true, false, false, "DISK", "*.xlsx", "Sheet1");
            }
            else if (formatKey == BacLinkInputFileFormats.InFARM_Text)
            {
                Globals.BaclinkConfig.ImportFile = Configure(",", EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.CLSI, true, false, false, false, "DISK,MIC,ETEST", "*.csv", "");
            }
            else if (formatKey == BacLinkInputFileFormats.InFARM_Excel)
            {
                Globals.BaclinkConfig.ImportFile = Configure(noDelimiter, EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.CLSI, true, false, false, false, "DISK,MIC,ETEST", "*.xlsx", "Model A");
            }
            else if (formatKey == BacLinkInputFileFormats.ASIARS_Net_CSV)
            {
                Globals.BaclinkConfig.ImportFile = Configure(",", EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, machineType, "*.csv", "");
            }
            else if (formatKey == BacLinkInputFileFormats.SEDRI_LIMS)
            {
                Globals.BaclinkConfig.ImportFile = Configure(",", EncodingHelper.FileTypes.Unicode, true, BacLinkGuidelineCodes.CLSI, true, false, true, false, "DISK,MIC,ETEST", "*.csv", "");
            }

            // Reset from the rebuilt configuration, then checked again after
            // GetImportFileFormatProperties, which receives the whole configuration by ref.
            _antibioticsAnswered = Globals.BaclinkConfig.ImportFile.Proprietary;
            ImportRoutines.DefineStandardImportFields();
            ImportRoutines.FindStandardExportFields();

            // The dictionary names are saved before the format properties load, so the checks
            // below can tell whether a dictionary was set before the call.
            string organismDictionary = Globals.BaclinkConfig.OrganismDictionary.DictFileName;
            string specimenDictionary = Globals.BaclinkConfig.SpecimenDictionary.DictFileName;
            string antibioticDictionary = Globals.BaclinkConfig.AntibioticDictionary.DictFileName;
            ImportRoutines.GetImportFileFormatProperties(ref Globals.BaclinkConfig, true);
            AdjustConfigurationDisplay(ref Globals.BaclinkConfig.ImportFile);

            ref Type_BacLinkConfiguration config = ref Globals.BaclinkConfig;
            // A base name gives base + "_" + SmartLowerCase(laboratory code) + the text extension.
            // Without a base, a previously named dictionary gets the fixed organism prefix
            // instead. With neither, the name is left as it is. The path always becomes the
            // configuration file path.
            if (!string.IsNullOrEmpty(config.OrganismDictionary.DictFileNameBase))
            {
                config.OrganismDictionary.DictFileName = config.OrganismDictionary.DictFileNameBase + "_" + modDatabaseRoutines.SmartLowerCase(config.LaboratoryCode) + FileExtensions.Text;
            }
            else if (!string.IsNullOrEmpty(organismDictionary))
            {
                config.OrganismDictionary.DictFileName = "CodeDict_Organism_" + modDatabaseRoutines.SmartLowerCase(config.LaboratoryCode) + FileExtensions.Text;
            }
            config.OrganismDictionary.DictFilePath = Globals.BaclinkConfig.ConfigurationFilePath;
            config.OrganismDictionary.DictFieldName = CommonFields.Microbiology.Organism;

            // Same naming rule as the organism dictionary, with the antibiotic prefix and field
            // name.
            if (!string.IsNullOrEmpty(config.AntibioticDictionary.DictFileNameBase))
            {
                config.AntibioticDictionary.DictFileName = config.AntibioticDictionary.DictFileNameBase + "_" + modDatabaseRoutines.SmartLowerCase(config.LaboratoryCode) + FileExtensions.Text;
            }
            else if (!string.IsNullOrEmpty(antibioticDictionary))
            {
                config.AntibioticDictionary.DictFileName = "CodeDict_Antibiotic_" + modDatabaseRoutines.SmartLowerCase(config.LaboratoryCode) + FileExtensions.Text;
            }
            config.AntibioticDictionary.DictFilePath = Globals.BaclinkConfig.ConfigurationFilePath;
            config.AntibioticDictionary.DictFieldName = "ANTIBIOTIC";

            // Same naming rule again, with the specimen prefix and the specimen-type field.
            if (!string.IsNullOrEmpty(config.SpecimenDictionary.DictFileNameBase))
            {
                config.SpecimenDictionary.DictFileName = config.SpecimenDictionary.DictFileNameBase + "_" + modDatabaseRoutines.SmartLowerCase(config.LaboratoryCode) + FileExtensions.Text;
            }
            else if (!string.IsNullOrEmpty(specimenDictionary))
            {
                config.SpecimenDictionary.DictFileName = "CodeDict_Specimen_" + modDatabaseRoutines.SmartLowerCase(config.LaboratoryCode) + FileExtensions.Text;
            }
            config.SpecimenDictionary.DictFilePath = Globals.BaclinkConfig.ConfigurationFilePath;
            config.SpecimenDictionary.DictFieldName = CommonFields.Specimen.SpecimenType;

            // Country and laboratory fields with no mapped local field get fixed values from the
            // configuration, so converted records still carry them.
            if (string.IsNullOrEmpty(Globals.BacLinkFields[Globals.FieldNumber.Country].ImportField.LocalFieldName))
            {
                Globals.BacLinkFields[Globals.FieldNumber.Country].ImportField.LocalFixedValue = Globals.BaclinkConfig.CountryCode;
            }
            if (string.IsNullOrEmpty(Globals.BacLinkFields[Globals.FieldNumber.Laboratory].ImportField.LocalFieldName))
            {
                Globals.BacLinkFields[Globals.FieldNumber.Laboratory].ImportField.LocalFixedValue = Globals.BaclinkConfig.LaboratoryCode;
            }

            // Restores the two-entry drug list if format loading shrank it to one while the file
            // has antibiotic results.
            if (_includesAntibiotics && Globals.ImportFileDrugs.Length == 1)
            {
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[2];
                Globals.ImportFileDrugs[1].DrugTestMethod = -1;
            }

            if (Globals.BaclinkConfig.ImportFile.Proprietary)
            {
                _antibioticsAnswered = true;
            }

            // Locals are passed by ref and copied back, so any adjustment EnableTableName makes to
            // the location or name appears in the text boxes.
            bool enable = true;
            string fileLocation = txtFileLoc.Text;
            string fileName = txtFileName.Text;
            bool lastOption = false;
            MainModule.EnableTableName(ref enable, ref cmbTableName, ref lblTableName, ref fileLocation, ref fileName, ref lastOption);
            txtFileLoc.Text = fileLocation;
            txtFileName.Text = fileName;
        }
        catch (Exception ex)
        {
            // Unlike Load, the exception object goes straight to the handler and the form stays
            // open.
            bool handled = false;
            MainModule.SystemErrorHandler(ex, "cmbFileStructure_SelectedIndexChanged", ModuleName, false, ref handled);
        }
    }
}
