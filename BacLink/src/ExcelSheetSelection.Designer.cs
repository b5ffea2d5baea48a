namespace BacLink
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	partial class ExcelSheetSelection
	{
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.WorksheetComboBox = new System.Windows.Forms.ComboBox();
			this.WorksheetLabel = new System.Windows.Forms.Label();
			this.OK_Button = new System.Windows.Forms.Button();
			this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
			this.SuspendLayout();
			// 
			// WorksheetComboBox
			// 
			this.WorksheetComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.WorksheetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.WorksheetComboBox.FormattingEnabled = true;
			this.WorksheetComboBox.Location = new System.Drawing.Point(143, 12);
			this.WorksheetComboBox.Name = "WorksheetComboBox";
			this.WorksheetComboBox.Size = new System.Drawing.Size(184, 21);
			this.WorksheetComboBox.TabIndex = 0;
			// 
			// WorksheetLabel
			// 
			this.WorksheetLabel.AutoSize = true;
			this.WorksheetLabel.Location = new System.Drawing.Point(12, 15);
			this.WorksheetLabel.Name = "WorksheetLabel";
			this.WorksheetLabel.Size = new System.Drawing.Size(59, 13);
			this.WorksheetLabel.TabIndex = 1;
			this.WorksheetLabel.Text = "Worksheet";
			// 
			// OK_Button
			// 
			this.OK_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.OK_Button.Location = new System.Drawing.Point(237, 44);
			this.OK_Button.Name = "OK_Button";
			this.OK_Button.Size = new System.Drawing.Size(90, 23);
			this.OK_Button.TabIndex = 2;
			this.OK_Button.Text = "&OK";
			this.OK_Button.UseVisualStyleBackColor = true;
			// 
			// ExcelSheetSelection
			// 
			this.ClientSize = new System.Drawing.Size(339, 79);
			this.Controls.Add(this.OK_Button);
			this.Controls.Add(this.WorksheetLabel);
			this.Controls.Add(this.WorksheetComboBox);
			this.Name = "ExcelSheetSelection";
			this.Text = "Please select a worksheet.";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		internal System.Windows.Forms.ComboBox WorksheetComboBox;
		internal System.Windows.Forms.Label WorksheetLabel;
		internal System.Windows.Forms.Button OK_Button;


		protected override void ApplyTranslations()
		{
			this.Text = TorroTec.TorroTec_Resources.Resources.PleaseSelectAWorksheet;

			this.WorksheetLabel.Text = TorroTec.TorroTec_Resources.Resources.Worksheet;
			this.OK_Button.Text = TorroTec.TorroTec_Resources.Resources.OK1;
		}
	}
}
