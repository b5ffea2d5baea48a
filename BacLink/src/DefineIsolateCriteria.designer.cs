using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BacLink
{
	[DesignerGenerated()]
	partial class DefineIsolateCriteria : TorroTec.FormTemplate
	{
		[DebuggerNonUserCode()]
		public DefineIsolateCriteria()
		{
			InitializeComponent();
		}
		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool Disposing)
		{
			if (Disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(Disposing);
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent ()
		{
			this.components = new System.ComponentModel.Container();
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.Timer1 = new System.Windows.Forms.Timer(this.components);
			this.Timer1.Tick += new System.EventHandler(this.Timer1_Tick);
			this.fraTextRangeCriteria = new System.Windows.Forms.GroupBox();
			this.lstTextRangeCriteria = new System.Windows.Forms.ListBox();
			this.Frame5 = new System.Windows.Forms.GroupBox();
			this.optInclude3 = new System.Windows.Forms.RadioButton();
			this.txtStartTextRange = new System.Windows.Forms.TextBox();
			this.txtEndTextRange = new System.Windows.Forms.TextBox();
			this.optExclude3 = new System.Windows.Forms.RadioButton();
			this.Label4 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this._lblDataFieldName_2 = new System.Windows.Forms.Label();
			this.fraDateCriteria = new System.Windows.Forms.GroupBox();
			this.Frame1 = new System.Windows.Forms.GroupBox();
			this.optInclude2 = new System.Windows.Forms.RadioButton();
			this.optExclude2 = new System.Windows.Forms.RadioButton();
			this.EndDateCriterionTextBox = new System.Windows.Forms.TextBox();
			this.EndDateCriterionTextBox.Enter += new System.EventHandler(this.EndDateCriterionTextBox_Enter);
			this.EndDateCriterionTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EndDateCriterionTextBox_KeyPress);
			this.EndDateCriterionTextBox.Leave += new System.EventHandler(this.EndDateCriterionTextBox_Leave);
			this.StartDateCriterionTextBox = new System.Windows.Forms.TextBox();
			this.StartDateCriterionTextBox.Enter += new System.EventHandler(this.StartDateCriterionTextBox_Enter);
			this.StartDateCriterionTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.StartDateCriterionTextBox_KeyPress);
			this.StartDateCriterionTextBox.Leave += new System.EventHandler(this.StartDateCriterionTextBox_Leave);
			this.Label2 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this._lblDataFieldName_1 = new System.Windows.Forms.Label();
			this.Cancel_Button = new System.Windows.Forms.Button();
			this.Cancel_Button.Click += new System.EventHandler(this.Cancel_Button_Click);
			this.OkButton = new System.Windows.Forms.Button();
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			this.fraTextCriteria = new System.Windows.Forms.GroupBox();
			this.MoveTextLeftButton = new System.Windows.Forms.Button();
			this.MoveTextLeftButton.Click += new System.EventHandler(this.MoveTextLeftButton_Click);
			this.MoveTextRightButton = new System.Windows.Forms.Button();
			this.MoveTextRightButton.Click += new System.EventHandler(this.MoveTextRightButton_Click);
			this.fraTextSelectedValues = new System.Windows.Forms.GroupBox();
			this.optExclude1 = new System.Windows.Forms.RadioButton();
			this.optInclude1 = new System.Windows.Forms.RadioButton();
			this.TextCriteriaListBox = new System.Windows.Forms.ListBox();
			this.TextCriteriaListBox.DoubleClick += new System.EventHandler(this.TextCriteriaListBox_DoubleClick);
			this.fraTextPossibleValues = new System.Windows.Forms.GroupBox();
			this.LocationGroupsCheckbox = new System.Windows.Forms.CheckBox();
			this.LocationGroupsCheckbox.CheckedChanged += new System.EventHandler(this.LocationGroupsCheckbox_CheckedChanged);
			this.SearchValueTextBox = new System.Windows.Forms.TextBox();
			this.SearchValueTextBox.TextChanged += new System.EventHandler(this.SearchValueTextBox_TextChanged);
			this.SearchValueTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SearchValueTextBox_KeyPress);
			this.SearchValueTextBox.Leave += new System.EventHandler(this.SearchValueTextBox_Leave);
			this.UseExtendedListCheckbox = new System.Windows.Forms.CheckBox();
			this.UseExtendedListCheckbox.CheckStateChanged += new System.EventHandler(this.UseExtendedListCheckbox_CheckStateChanged);
			this.TextCriterionTextBox = new System.Windows.Forms.TextBox();
			this.TextCriterionTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextCriterionTextBox_KeyPress);
			this.TextValuesListBox = new System.Windows.Forms.ListBox();
			this.TextValuesListBox.SelectedIndexChanged += new System.EventHandler(this.TextValuesListBox_SelectedIndexChanged);
			this.TextValuesListBox.DoubleClick += new System.EventHandler(this.TextValuesListBox_DoubleClick);
			this.lblCode = new System.Windows.Forms.Label();
			this.lblSearch = new System.Windows.Forms.Label();
			this.lblInstructions = new System.Windows.Forms.Label();
			this._lblDataFieldName_0 = new System.Windows.Forms.Label();
			this.fraTextRangeCriteria.SuspendLayout();
			this.Frame5.SuspendLayout();
			this.fraDateCriteria.SuspendLayout();
			this.Frame1.SuspendLayout();
			this.fraTextCriteria.SuspendLayout();
			this.fraTextSelectedValues.SuspendLayout();
			this.fraTextPossibleValues.SuspendLayout();
			this.SuspendLayout();
			//
			//Timer1
			//
			this.Timer1.Enabled = true;
			this.Timer1.Interval = 250;
			//
			//fraTextRangeCriteria
			//
			this.fraTextRangeCriteria.BackColor = System.Drawing.SystemColors.Control;
			this.fraTextRangeCriteria.Controls.Add(this.lstTextRangeCriteria);
			this.fraTextRangeCriteria.Controls.Add(this.Frame5);
			this.fraTextRangeCriteria.Controls.Add(this._lblDataFieldName_2);
			this.fraTextRangeCriteria.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			this.fraTextRangeCriteria.ForeColor = System.Drawing.SystemColors.ControlText;
			this.fraTextRangeCriteria.Location = new System.Drawing.Point(764, 83);
			this.fraTextRangeCriteria.Name = "fraTextRangeCriteria";
			this.fraTextRangeCriteria.Padding = new System.Windows.Forms.Padding(0);
			this.fraTextRangeCriteria.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.fraTextRangeCriteria.Size = new System.Drawing.Size(497, 349);
			this.fraTextRangeCriteria.TabIndex = 21;
			this.fraTextRangeCriteria.TabStop = false;
			this.fraTextRangeCriteria.Visible = false;
			//
			//lstTextRangeCriteria
			//
            this.lstTextRangeCriteria.BackColor = System.Drawing.SystemColors.Window;
            this.lstTextRangeCriteria.Cursor = Cursors.Default;
            this.lstTextRangeCriteria.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.lstTextRangeCriteria.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lstTextRangeCriteria.ItemHeight = 14;
            this.lstTextRangeCriteria.Location = new System.Drawing.Point(10, 195);
            this.lstTextRangeCriteria.Name = "lstTextRangeCriteria";
            this.lstTextRangeCriteria.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lstTextRangeCriteria.Size = new System.Drawing.Size(467, 130);
            this.lstTextRangeCriteria.TabIndex = 30;
			//
			//Frame5
			//
            this.Frame5.BackColor = System.Drawing.SystemColors.Control;
            this.Frame5.Controls.Add(this.optInclude3);
            this.Frame5.Controls.Add(this.txtStartTextRange);
            this.Frame5.Controls.Add(this.txtEndTextRange);
            this.Frame5.Controls.Add(this.optExclude3);
            this.Frame5.Controls.Add(this.Label4);
            this.Frame5.Controls.Add(this.Label1);
            this.Frame5.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Frame5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame5.Location = new System.Drawing.Point(10, 65);
            this.Frame5.Name = "Frame5";
            this.Frame5.Padding = new System.Windows.Forms.Padding(0);
            this.Frame5.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Frame5.Size = new System.Drawing.Size(469, 112);
            this.Frame5.TabIndex = 23;
            this.Frame5.TabStop = false;
			//
			//optInclude3
			//
			this.optInclude3.AutoSize = true;
			this.optInclude3.Checked = true;
			this.optInclude3.Location = new System.Drawing.Point(22, 80);
			this.optInclude3.Name = "optInclude3";
			this.optInclude3.Size = new System.Drawing.Size(59, 18);
			this.optInclude3.TabIndex = 30;
			this.optInclude3.TabStop = true;
			this.optInclude3.Text = "Include";
			this.optInclude3.UseVisualStyleBackColor = true;
			//
			//txtStartTextRange
			//
			this.txtStartTextRange.AcceptsReturn = true;
			this.txtStartTextRange.BackColor = System.Drawing.SystemColors.Window;
			this.txtStartTextRange.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.txtStartTextRange.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			this.txtStartTextRange.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtStartTextRange.Location = new System.Drawing.Point(264, 20);
			this.txtStartTextRange.MaxLength = 0;
			this.txtStartTextRange.Name = "txtStartTextRange";
			this.txtStartTextRange.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.txtStartTextRange.Size = new System.Drawing.Size(100, 20);
			this.txtStartTextRange.TabIndex = 25;
			this.txtStartTextRange.Text = "txtStartTextRange";
			//
			//txtEndTextRange
			//
			this.txtEndTextRange.AcceptsReturn = true;
			this.txtEndTextRange.BackColor = System.Drawing.SystemColors.Window;
			this.txtEndTextRange.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.txtEndTextRange.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			this.txtEndTextRange.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtEndTextRange.Location = new System.Drawing.Point(263, 52);
			this.txtEndTextRange.MaxLength = 0;
			this.txtEndTextRange.Name = "txtEndTextRange";
			this.txtEndTextRange.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.txtEndTextRange.Size = new System.Drawing.Size(100, 20);
			this.txtEndTextRange.TabIndex = 27;
			this.txtEndTextRange.Text = "txtEndTextRange";
			//
			//optExclude3
			//
            this.optExclude3.BackColor = System.Drawing.SystemColors.Control;
            this.optExclude3.Cursor = Cursors.Default;
            this.optExclude3.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.optExclude3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.optExclude3.Location = new System.Drawing.Point(170, 80);
            this.optExclude3.Name = "optExclude3";
            this.optExclude3.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.optExclude3.Size = new System.Drawing.Size(142, 22);
            this.optExclude3.TabIndex = 29;
            this.optExclude3.Text = "&Exclude";
            this.optExclude3.UseVisualStyleBackColor = true;
			//
			//Label4
			//
            this.Label4.BackColor = System.Drawing.SystemColors.Control;
            this.Label4.Cursor = Cursors.Default;
            this.Label4.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Label4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label4.Location = new System.Drawing.Point(10, 50);
            this.Label4.Name = "Label4";
            this.Label4.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Label4.Size = new System.Drawing.Size(247, 22);
            this.Label4.TabIndex = 26;
            this.Label4.Text = "&Less than or equals";
			//
			//Label1
			//
            this.Label1.BackColor = System.Drawing.SystemColors.Control;
            this.Label1.Cursor = Cursors.Default;
            this.Label1.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label1.Location = new System.Drawing.Point(10, 20);
            this.Label1.Name = "Label1";
            this.Label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Label1.Size = new System.Drawing.Size(248, 25);
            this.Label1.TabIndex = 24;
            this.Label1.Text = "&Greater than or equals";
			//
			//_lblDataFieldName_2
			//
            this._lblDataFieldName_2.BackColor = System.Drawing.SystemColors.Control;
            this._lblDataFieldName_2.Cursor = Cursors.Default;
            this._lblDataFieldName_2.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this._lblDataFieldName_2.ForeColor = System.Drawing.SystemColors.ControlText;
            this._lblDataFieldName_2.Location = new System.Drawing.Point(13, 17);
            this._lblDataFieldName_2.Name = "_lblDataFieldName_2";
            this._lblDataFieldName_2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._lblDataFieldName_2.Size = new System.Drawing.Size(242, 42);
            this._lblDataFieldName_2.TabIndex = 22;
            this._lblDataFieldName_2.Text = "lblDataFieldName";
			//
			//fraDateCriteria
			//
            this.fraDateCriteria.BackColor = System.Drawing.SystemColors.Control;
            this.fraDateCriteria.Controls.Add(this.Frame1);
            this.fraDateCriteria.Controls.Add(this._lblDataFieldName_1);
            this.fraDateCriteria.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.fraDateCriteria.ForeColor = System.Drawing.SystemColors.ControlText;
            this.fraDateCriteria.Location = new System.Drawing.Point(10, 440);
            this.fraDateCriteria.Name = "fraDateCriteria";
            this.fraDateCriteria.Padding = new System.Windows.Forms.Padding(0);
            this.fraDateCriteria.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.fraDateCriteria.Size = new System.Drawing.Size(355, 192);
            this.fraDateCriteria.TabIndex = 12;
            this.fraDateCriteria.TabStop = false;
            this.fraDateCriteria.Visible = false;
			//
			//Frame1
			//
            this.Frame1.BackColor = System.Drawing.SystemColors.Control;
            this.Frame1.Controls.Add(this.optInclude2);
            this.Frame1.Controls.Add(this.optExclude2);
            this.Frame1.Controls.Add(this.EndDateCriterionTextBox);
            this.Frame1.Controls.Add(this.StartDateCriterionTextBox);
            this.Frame1.Controls.Add(this.Label2);
            this.Frame1.Controls.Add(this.Label3);
            this.Frame1.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame1.Location = new System.Drawing.Point(10, 60);
            this.Frame1.Name = "Frame1";
            this.Frame1.Padding = new System.Windows.Forms.Padding(0);
            this.Frame1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Frame1.Size = new System.Drawing.Size(334, 112);
            this.Frame1.TabIndex = 14;
            this.Frame1.TabStop = false;
			//
			//optInclude2
			//
			this.optInclude2.AutoSize = true;
			this.optInclude2.Checked = true;
			this.optInclude2.Location = new System.Drawing.Point(27, 82);
			this.optInclude2.Name = "optInclude2";
			this.optInclude2.Size = new System.Drawing.Size(59, 18);
			this.optInclude2.TabIndex = 21;
			this.optInclude2.TabStop = true;
			this.optInclude2.Text = "Include";
			this.optInclude2.UseVisualStyleBackColor = true;
			//
			//optExclude2
			//
			this.optExclude2.AutoSize = true;
			this.optExclude2.Location = new System.Drawing.Point(157, 82);
			this.optExclude2.Name = "optExclude2";
			this.optExclude2.Size = new System.Drawing.Size(63, 18);
			this.optExclude2.TabIndex = 20;
			this.optExclude2.Text = "Exclude";
			this.optExclude2.UseVisualStyleBackColor = true;
			//
			//EndDateCriterionTextBox
			//
			this.EndDateCriterionTextBox.AcceptsReturn = true;
			this.EndDateCriterionTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.EndDateCriterionTextBox.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.EndDateCriterionTextBox.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			this.EndDateCriterionTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
			this.EndDateCriterionTextBox.Location = new System.Drawing.Point(160, 50);
			this.EndDateCriterionTextBox.MaxLength = 0;
			this.EndDateCriterionTextBox.Name = "EndDateCriterionTextBox";
			this.EndDateCriterionTextBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.EndDateCriterionTextBox.Size = new System.Drawing.Size(137, 20);
			this.EndDateCriterionTextBox.TabIndex = 18;
			this.EndDateCriterionTextBox.Text = "txtEndDateCriterion";
			//
			//StartDateCriterionTextBox
			//
			this.StartDateCriterionTextBox.AcceptsReturn = true;
			this.StartDateCriterionTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.StartDateCriterionTextBox.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.StartDateCriterionTextBox.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			this.StartDateCriterionTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
			this.StartDateCriterionTextBox.Location = new System.Drawing.Point(160, 20);
			this.StartDateCriterionTextBox.MaxLength = 0;
			this.StartDateCriterionTextBox.Name = "StartDateCriterionTextBox";
			this.StartDateCriterionTextBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.StartDateCriterionTextBox.Size = new System.Drawing.Size(137, 20);
			this.StartDateCriterionTextBox.TabIndex = 16;
			this.StartDateCriterionTextBox.Text = "txtStartDateCriterion";
			//
			//Label2
			//
            this.Label2.BackColor = System.Drawing.SystemColors.Control;
            this.Label2.Cursor = Cursors.Default;
            this.Label2.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label2.Location = new System.Drawing.Point(10, 20);
            this.Label2.Name = "Label2";
            this.Label2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Label2.Size = new System.Drawing.Size(142, 22);
            this.Label2.TabIndex = 15;
            this.Label2.Text = "Start date";
			//
			//Label3
			//
            this.Label3.BackColor = System.Drawing.SystemColors.Control;
            this.Label3.Cursor = Cursors.Default;
            this.Label3.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label3.Location = new System.Drawing.Point(10, 50);
            this.Label3.Name = "Label3";
            this.Label3.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Label3.Size = new System.Drawing.Size(142, 22);
            this.Label3.TabIndex = 17;
            this.Label3.Text = "End date";
			//
			//_lblDataFieldName_1
			//
            this._lblDataFieldName_1.BackColor = System.Drawing.SystemColors.Control;
            this._lblDataFieldName_1.Cursor = Cursors.Default;
            this._lblDataFieldName_1.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this._lblDataFieldName_1.ForeColor = System.Drawing.SystemColors.ControlText;
            this._lblDataFieldName_1.Location = new System.Drawing.Point(10, 20);
            this._lblDataFieldName_1.Name = "_lblDataFieldName_1";
            this._lblDataFieldName_1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._lblDataFieldName_1.Size = new System.Drawing.Size(242, 42);
            this._lblDataFieldName_1.TabIndex = 13;
            this._lblDataFieldName_1.Text = "lblDataFieldName";
			//
			//Cancel_Button
			//
            this.Cancel_Button.BackColor = System.Drawing.SystemColors.Control;
            this.Cancel_Button.Cursor = Cursors.Default;
            this.Cancel_Button.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Cancel_Button.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Cancel_Button.Location = new System.Drawing.Point(165, 409);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Cancel_Button.Size = new System.Drawing.Size(153, 32);
            this.Cancel_Button.TabIndex = 32;
            this.Cancel_Button.Text = "&Cancel";
            this.Cancel_Button.UseVisualStyleBackColor = true;
			//
			//OkButton
			//
            this.OkButton.BackColor = System.Drawing.SystemColors.Control;
            this.OkButton.Cursor = Cursors.Default;
            this.OkButton.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.OkButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.OkButton.Location = new System.Drawing.Point(10, 409);
            this.OkButton.Name = "OkButton";
            this.OkButton.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.OkButton.Size = new System.Drawing.Size(152, 32);
            this.OkButton.TabIndex = 31;
            this.OkButton.Text = "&OK";
            this.OkButton.UseVisualStyleBackColor = true;
			//
			//fraTextCriteria
			//
            this.fraTextCriteria.BackColor = System.Drawing.SystemColors.Control;
            this.fraTextCriteria.Controls.Add(this.MoveTextLeftButton);
            this.fraTextCriteria.Controls.Add(this.MoveTextRightButton);
            this.fraTextCriteria.Controls.Add(this.fraTextSelectedValues);
            this.fraTextCriteria.Controls.Add(this.fraTextPossibleValues);
            this.fraTextCriteria.Controls.Add(this.lblInstructions);
            this.fraTextCriteria.Controls.Add(this._lblDataFieldName_0);
            this.fraTextCriteria.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.fraTextCriteria.ForeColor = System.Drawing.SystemColors.ControlText;
            this.fraTextCriteria.Location = new System.Drawing.Point(10, 0);
            this.fraTextCriteria.Name = "fraTextCriteria";
            this.fraTextCriteria.Padding = new System.Windows.Forms.Padding(0);
            this.fraTextCriteria.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.fraTextCriteria.Size = new System.Drawing.Size(752, 403);
            this.fraTextCriteria.TabIndex = 0;
            this.fraTextCriteria.TabStop = false;
            this.fraTextCriteria.Visible = false;
			//
			//MoveTextLeftButton
			//
            this.MoveTextLeftButton.BackColor = System.Drawing.SystemColors.Control;
            this.MoveTextLeftButton.Cursor = Cursors.Default;
            this.MoveTextLeftButton.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.MoveTextLeftButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.MoveTextLeftButton.Location = new System.Drawing.Point(357, 248);
            this.MoveTextLeftButton.Name = "MoveTextLeftButton";
            this.MoveTextLeftButton.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.MoveTextLeftButton.Size = new System.Drawing.Size(42, 32);
            this.MoveTextLeftButton.TabIndex = 7;
            this.MoveTextLeftButton.Text = "<--";
            this.MoveTextLeftButton.UseVisualStyleBackColor = true;
			//
			//MoveTextRightButton
			//
            this.MoveTextRightButton.BackColor = System.Drawing.SystemColors.Control;
            this.MoveTextRightButton.Cursor = Cursors.Default;
            this.MoveTextRightButton.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.MoveTextRightButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.MoveTextRightButton.Location = new System.Drawing.Point(358, 173);
            this.MoveTextRightButton.Name = "MoveTextRightButton";
            this.MoveTextRightButton.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.MoveTextRightButton.Size = new System.Drawing.Size(42, 32);
            this.MoveTextRightButton.TabIndex = 6;
            this.MoveTextRightButton.Text = "-->";
            this.MoveTextRightButton.UseVisualStyleBackColor = true;
			//
			//fraTextSelectedValues
			//
            this.fraTextSelectedValues.BackColor = System.Drawing.SystemColors.Control;
            this.fraTextSelectedValues.Controls.Add(this.optExclude1);
            this.fraTextSelectedValues.Controls.Add(this.optInclude1);
            this.fraTextSelectedValues.Controls.Add(this.TextCriteriaListBox);
            this.fraTextSelectedValues.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.fraTextSelectedValues.ForeColor = System.Drawing.SystemColors.ControlText;
            this.fraTextSelectedValues.Location = new System.Drawing.Point(409, 100);
            this.fraTextSelectedValues.Name = "fraTextSelectedValues";
            this.fraTextSelectedValues.Padding = new System.Windows.Forms.Padding(0);
            this.fraTextSelectedValues.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.fraTextSelectedValues.Size = new System.Drawing.Size(334, 292);
            this.fraTextSelectedValues.TabIndex = 8;
            this.fraTextSelectedValues.TabStop = false;
			//
			//optExclude1
			//
			this.optExclude1.AutoSize = true;
			this.optExclude1.Location = new System.Drawing.Point(145, 260);
			this.optExclude1.Name = "optExclude1";
			this.optExclude1.Size = new System.Drawing.Size(63, 18);
			this.optExclude1.TabIndex = 13;
			this.optExclude1.TabStop = true;
			this.optExclude1.Text = "Exclude";
			this.optExclude1.UseVisualStyleBackColor = true;
			//
			//optInclude1
			//
			this.optInclude1.AutoSize = true;
			this.optInclude1.Checked = true;
			this.optInclude1.Location = new System.Drawing.Point(15, 260);
			this.optInclude1.Name = "optInclude1";
			this.optInclude1.Size = new System.Drawing.Size(59, 18);
			this.optInclude1.TabIndex = 12;
			this.optInclude1.TabStop = true;
			this.optInclude1.Text = "Include";
			this.optInclude1.UseVisualStyleBackColor = true;
			//
			//TextCriteriaListBox
			//
            this.TextCriteriaListBox.BackColor = System.Drawing.SystemColors.Window;
            this.TextCriteriaListBox.Cursor = Cursors.Default;
            this.TextCriteriaListBox.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.TextCriteriaListBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.TextCriteriaListBox.ItemHeight = 14;
            this.TextCriteriaListBox.Location = new System.Drawing.Point(10, 20);
            this.TextCriteriaListBox.Name = "TextCriteriaListBox";
            this.TextCriteriaListBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.TextCriteriaListBox.Size = new System.Drawing.Size(317, 228);
            this.TextCriteriaListBox.TabIndex = 9;
			//
			//fraTextPossibleValues
			//
            this.fraTextPossibleValues.BackColor = System.Drawing.SystemColors.Control;
            this.fraTextPossibleValues.Controls.Add(this.LocationGroupsCheckbox);
            this.fraTextPossibleValues.Controls.Add(this.SearchValueTextBox);
            this.fraTextPossibleValues.Controls.Add(this.UseExtendedListCheckbox);
            this.fraTextPossibleValues.Controls.Add(this.TextCriterionTextBox);
            this.fraTextPossibleValues.Controls.Add(this.TextValuesListBox);
            this.fraTextPossibleValues.Controls.Add(this.lblCode);
            this.fraTextPossibleValues.Controls.Add(this.lblSearch);
            this.fraTextPossibleValues.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.fraTextPossibleValues.ForeColor = System.Drawing.SystemColors.ControlText;
            this.fraTextPossibleValues.Location = new System.Drawing.Point(10, 100);
            this.fraTextPossibleValues.Name = "fraTextPossibleValues";
            this.fraTextPossibleValues.Padding = new System.Windows.Forms.Padding(0);
            this.fraTextPossibleValues.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.fraTextPossibleValues.Size = new System.Drawing.Size(334, 292);
            this.fraTextPossibleValues.TabIndex = 2;
            this.fraTextPossibleValues.TabStop = false;
			//
			//LocationGroupsCheckbox
			//
            this.LocationGroupsCheckbox.BackColor = System.Drawing.SystemColors.Control;
            this.LocationGroupsCheckbox.Cursor = Cursors.Default;
            this.LocationGroupsCheckbox.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.LocationGroupsCheckbox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.LocationGroupsCheckbox.Location = new System.Drawing.Point(127, 49);
            this.LocationGroupsCheckbox.Name = "LocationGroupsCheckbox";
            this.LocationGroupsCheckbox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.LocationGroupsCheckbox.Size = new System.Drawing.Size(232, 22);
            this.LocationGroupsCheckbox.TabIndex = 37;
            this.LocationGroupsCheckbox.Text = "Location groups";
            this.LocationGroupsCheckbox.UseVisualStyleBackColor = true;
            this.LocationGroupsCheckbox.Visible = false;
			//
			//SearchValueTextBox
			//
			this.SearchValueTextBox.AcceptsReturn = true;
			this.SearchValueTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.SearchValueTextBox.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.SearchValueTextBox.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			this.SearchValueTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
			this.SearchValueTextBox.Location = new System.Drawing.Point(90, 263);
			this.SearchValueTextBox.MaxLength = 0;
			this.SearchValueTextBox.Name = "SearchValueTextBox";
			this.SearchValueTextBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.SearchValueTextBox.Size = new System.Drawing.Size(238, 20);
			this.SearchValueTextBox.TabIndex = 34;
			this.SearchValueTextBox.Text = "txtSearchValue";
			//
			//UseExtendedListCheckbox
			//
            this.UseExtendedListCheckbox.BackColor = System.Drawing.SystemColors.Control;
            this.UseExtendedListCheckbox.Cursor = Cursors.Default;
            this.UseExtendedListCheckbox.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.UseExtendedListCheckbox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UseExtendedListCheckbox.Location = new System.Drawing.Point(10, 49);
            this.UseExtendedListCheckbox.Name = "UseExtendedListCheckbox";
            this.UseExtendedListCheckbox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.UseExtendedListCheckbox.Size = new System.Drawing.Size(232, 22);
            this.UseExtendedListCheckbox.TabIndex = 5;
            this.UseExtendedListCheckbox.Text = "Extended list";
            this.UseExtendedListCheckbox.UseVisualStyleBackColor = true;
			//
			//TextCriterionTextBox
			//
			this.TextCriterionTextBox.AcceptsReturn = true;
			this.TextCriterionTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.TextCriterionTextBox.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.TextCriterionTextBox.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			this.TextCriterionTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
			this.TextCriterionTextBox.Location = new System.Drawing.Point(90, 20);
			this.TextCriterionTextBox.MaxLength = 0;
			this.TextCriterionTextBox.Name = "TextCriterionTextBox";
			this.TextCriterionTextBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.TextCriterionTextBox.Size = new System.Drawing.Size(142, 20);
			this.TextCriterionTextBox.TabIndex = 3;
			this.TextCriterionTextBox.Text = "txtTextCriterion";
			//
			//TextValuesListBox
			//
            this.TextValuesListBox.BackColor = System.Drawing.SystemColors.Window;
            this.TextValuesListBox.Cursor = Cursors.Default;
            this.TextValuesListBox.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.TextValuesListBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.TextValuesListBox.ItemHeight = 14;
            this.TextValuesListBox.Location = new System.Drawing.Point(10, 70);
            this.TextValuesListBox.Name = "TextValuesListBox";
            this.TextValuesListBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.TextValuesListBox.SelectionMode = SelectionMode.MultiExtended;
            this.TextValuesListBox.Size = new System.Drawing.Size(317, 186);
            this.TextValuesListBox.TabIndex = 4;
			//
			//lblCode
			//
            this.lblCode.BackColor = System.Drawing.SystemColors.Control;
            this.lblCode.Cursor = Cursors.Default;
            this.lblCode.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.lblCode.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblCode.Location = new System.Drawing.Point(10, 20);
            this.lblCode.Name = "lblCode";
            this.lblCode.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblCode.Size = new System.Drawing.Size(102, 22);
            this.lblCode.TabIndex = 36;
            this.lblCode.Text = "Code";
			//
			//lblSearch
			//
            this.lblSearch.BackColor = System.Drawing.SystemColors.Control;
            this.lblSearch.Cursor = Cursors.Default;
            this.lblSearch.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.lblSearch.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSearch.Location = new System.Drawing.Point(20, 265);
            this.lblSearch.Name = "lblSearch";
            this.lblSearch.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblSearch.Size = new System.Drawing.Size(102, 22);
            this.lblSearch.TabIndex = 35;
            this.lblSearch.Text = "Search";
			//
			//lblInstructions
			//
            this.lblInstructions.BackColor = System.Drawing.SystemColors.Control;
            this.lblInstructions.Cursor = Cursors.Default;
            this.lblInstructions.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.lblInstructions.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblInstructions.Location = new System.Drawing.Point(20, 18);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblInstructions.Size = new System.Drawing.Size(632, 42);
            this.lblInstructions.TabIndex = 33;
            this.lblInstructions.Text = "Make your selections by double-clicking or by typing the codes and pressing <E" + "nter> after each one.";
			//
			//_lblDataFieldName_0
			//
            this._lblDataFieldName_0.BackColor = System.Drawing.SystemColors.Control;
            this._lblDataFieldName_0.Cursor = Cursors.Default;
            this._lblDataFieldName_0.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this._lblDataFieldName_0.ForeColor = System.Drawing.SystemColors.ControlText;
            this._lblDataFieldName_0.Location = new System.Drawing.Point(20, 60);
            this._lblDataFieldName_0.Name = "_lblDataFieldName_0";
            this._lblDataFieldName_0.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._lblDataFieldName_0.Size = new System.Drawing.Size(302, 42);
            this._lblDataFieldName_0.TabIndex = 1;
            this._lblDataFieldName_0.Text = "lblDataFieldName";
			//
			//DefineIsolateCriteria
			//
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 14.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(1234, 635);
            this.Controls.Add(this.fraTextRangeCriteria);
            this.Controls.Add(this.fraDateCriteria);
            this.Controls.Add(this.Cancel_Button);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.fraTextCriteria);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Font = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Location = new System.Drawing.Point(52, 25);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = DefineIsolateCriteria.ModuleName;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Isolates";
            this.fraTextRangeCriteria.ResumeLayout(false);
            this.Frame5.ResumeLayout(false);
            this.Frame5.PerformLayout();
            this.fraDateCriteria.ResumeLayout(false);
            this.Frame1.ResumeLayout(false);
            this.Frame1.PerformLayout();
            this.fraTextCriteria.ResumeLayout(false);
            this.fraTextSelectedValues.ResumeLayout(false);
            this.fraTextSelectedValues.PerformLayout();
            this.fraTextPossibleValues.ResumeLayout(false);
            this.fraTextPossibleValues.PerformLayout();
            this.Load += new System.EventHandler(this.DefineIsolateCriteria_Load);
            this.ResumeLayout(false);

		}
		public ToolTip ToolTip1;
		internal System.Windows.Forms.RadioButton optExclude1;
		internal System.Windows.Forms.RadioButton optInclude1;
		public Timer Timer1;
		public ListBox lstTextRangeCriteria;
		public TextBox txtStartTextRange;
		public TextBox txtEndTextRange;
		public RadioButton optExclude3;
		public Label Label4;
		public Label Label1;
		public GroupBox Frame5;
		public Label _lblDataFieldName_2;
		public GroupBox fraTextRangeCriteria;
		internal System.Windows.Forms.RadioButton optInclude3;
		public TextBox EndDateCriterionTextBox;
		public TextBox StartDateCriterionTextBox;
		public Label Label2;
		public Label Label3;
		public GroupBox Frame1;
		internal System.Windows.Forms.RadioButton optInclude2;
		internal System.Windows.Forms.RadioButton optExclude2;
		public Label _lblDataFieldName_1;
		public GroupBox fraDateCriteria;
		public Button Cancel_Button;
		public Button OkButton;
		public Button MoveTextLeftButton;
		public Button MoveTextRightButton;
		public ListBox TextCriteriaListBox;
		public GroupBox fraTextSelectedValues;
		public CheckBox LocationGroupsCheckbox;
		public TextBox SearchValueTextBox;
		public CheckBox UseExtendedListCheckbox;
		public TextBox TextCriterionTextBox;
		public ListBox TextValuesListBox;
		public Label lblCode;
		public Label lblSearch;
		public GroupBox fraTextPossibleValues;
		public Label lblInstructions;
		public Label _lblDataFieldName_0;
		public GroupBox fraTextCriteria;
	}
}
