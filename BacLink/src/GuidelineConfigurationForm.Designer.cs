namespace BacLink
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	partial class GuidelineConfigurationForm
	{
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.Cancel_Button = new System.Windows.Forms.Button();
			this.OK_Button = new System.Windows.Forms.Button();
			this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
			this.CLSI_CodesLabel = new System.Windows.Forms.Label();
			this.CLSI_CodesTextBox = new System.Windows.Forms.TextBox();
			this.FormInstructionsLabel = new System.Windows.Forms.Label();
			this.EUCAST_CodesTextBox = new System.Windows.Forms.TextBox();
			this.EUCAST_CodesLabel = new System.Windows.Forms.Label();
			this.SFM_CodesTextBox = new System.Windows.Forms.TextBox();
			this.SFM_CodesLabel = new System.Windows.Forms.Label();
			this.Ignored_CodesTextBox = new System.Windows.Forms.TextBox();
			this.IgnoredLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// Cancel_Button
			// 
			this.Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel_Button.Location = new System.Drawing.Point(509, 283);
			this.Cancel_Button.Name = "Cancel_Button";
			this.Cancel_Button.Size = new System.Drawing.Size(131, 23);
			this.Cancel_Button.TabIndex = 0;
			this.Cancel_Button.Text = "&Cancel";
			this.Cancel_Button.UseVisualStyleBackColor = true;
			// 
			// OK_Button
			// 
			this.OK_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.OK_Button.Location = new System.Drawing.Point(372, 283);
			this.OK_Button.Name = "OK_Button";
			this.OK_Button.Size = new System.Drawing.Size(131, 23);
			this.OK_Button.TabIndex = 1;
			this.OK_Button.Text = "&OK";
			this.OK_Button.UseVisualStyleBackColor = true;
			// 
			// CLSI_CodesLabel
			// 
			this.CLSI_CodesLabel.AutoSize = true;
			this.CLSI_CodesLabel.Location = new System.Drawing.Point(12, 83);
			this.CLSI_CodesLabel.Name = "CLSI_CodesLabel";
			this.CLSI_CodesLabel.Size = new System.Drawing.Size(35, 16);
			this.CLSI_CodesLabel.TabIndex = 2;
			this.CLSI_CodesLabel.Text = "CLSI";
			// 
			// CLSI_CodesTextBox
			// 
			this.CLSI_CodesTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.CLSI_CodesTextBox.Location = new System.Drawing.Point(12, 102);
			this.CLSI_CodesTextBox.Name = "CLSI_CodesTextBox";
			this.CLSI_CodesTextBox.Size = new System.Drawing.Size(628, 22);
			this.CLSI_CodesTextBox.TabIndex = 3;
			// 
			// FormInstructionsLabel
			// 
			this.FormInstructionsLabel.Location = new System.Drawing.Point(12, 9);
			this.FormInstructionsLabel.Name = "FormInstructionsLabel";
			this.FormInstructionsLabel.Size = new System.Drawing.Size(628, 65);
			this.FormInstructionsLabel.TabIndex = 4;
			this.FormInstructionsLabel.Text = "Please define the codes used in your data to identify each antibiotic guideline. When there are multiple codes for a given guideline, please separate them with" +
    " a comma.";
			// 
			// EUCAST_CodesTextBox
			// 
			this.EUCAST_CodesTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.EUCAST_CodesTextBox.Location = new System.Drawing.Point(12, 151);
			this.EUCAST_CodesTextBox.Name = "EUCAST_CodesTextBox";
			this.EUCAST_CodesTextBox.Size = new System.Drawing.Size(628, 22);
			this.EUCAST_CodesTextBox.TabIndex = 6;
			// 
			// EUCAST_CodesLabel
			// 
			this.EUCAST_CodesLabel.AutoSize = true;
			this.EUCAST_CodesLabel.Location = new System.Drawing.Point(12, 132);
			this.EUCAST_CodesLabel.Name = "EUCAST_CodesLabel";
			this.EUCAST_CodesLabel.Size = new System.Drawing.Size(62, 16);
			this.EUCAST_CodesLabel.TabIndex = 5;
			this.EUCAST_CodesLabel.Text = "EUCAST";
			// 
			// SFM_CodesTextBox
			// 
			this.SFM_CodesTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.SFM_CodesTextBox.Location = new System.Drawing.Point(12, 200);
			this.SFM_CodesTextBox.Name = "SFM_CodesTextBox";
			this.SFM_CodesTextBox.Size = new System.Drawing.Size(628, 22);
			this.SFM_CodesTextBox.TabIndex = 8;
			// 
			// SFM_CodesLabel
			// 
			this.SFM_CodesLabel.AutoSize = true;
			this.SFM_CodesLabel.Location = new System.Drawing.Point(12, 181);
			this.SFM_CodesLabel.Name = "SFM_CodesLabel";
			this.SFM_CodesLabel.Size = new System.Drawing.Size(57, 16);
			this.SFM_CodesLabel.TabIndex = 7;
			this.SFM_CodesLabel.Text = "CA-SFM";
			// 
			// Ignored_CodesTextBox
			// 
			this.Ignored_CodesTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.Ignored_CodesTextBox.Location = new System.Drawing.Point(12, 249);
			this.Ignored_CodesTextBox.Name = "Ignored_CodesTextBox";
			this.Ignored_CodesTextBox.Size = new System.Drawing.Size(628, 22);
			this.Ignored_CodesTextBox.TabIndex = 10;
			// 
			// IgnoredLabel
			// 
			this.IgnoredLabel.AutoSize = true;
			this.IgnoredLabel.Location = new System.Drawing.Point(12, 230);
			this.IgnoredLabel.Name = "IgnoredLabel";
			this.IgnoredLabel.Size = new System.Drawing.Size(53, 16);
			this.IgnoredLabel.TabIndex = 9;
			this.IgnoredLabel.Text = "Ignored";
			// 
			// GuidelineConfigurationForm
			// 
			this.CancelButton = this.Cancel_Button;
			this.ClientSize = new System.Drawing.Size(652, 318);
			this.Controls.Add(this.Ignored_CodesTextBox);
			this.Controls.Add(this.IgnoredLabel);
			this.Controls.Add(this.SFM_CodesTextBox);
			this.Controls.Add(this.SFM_CodesLabel);
			this.Controls.Add(this.EUCAST_CodesTextBox);
			this.Controls.Add(this.EUCAST_CodesLabel);
			this.Controls.Add(this.FormInstructionsLabel);
			this.Controls.Add(this.CLSI_CodesTextBox);
			this.Controls.Add(this.CLSI_CodesLabel);
			this.Controls.Add(this.OK_Button);
			this.Controls.Add(this.Cancel_Button);
			this.Name = "GuidelineConfigurationForm";
			this.Text = "Configure guidelines";
			this.MinimumSize = new System.Drawing.Size(670, 365);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		internal System.Windows.Forms.Button Cancel_Button;
		internal System.Windows.Forms.Button OK_Button;
		internal System.Windows.Forms.Label CLSI_CodesLabel;
		internal System.Windows.Forms.TextBox CLSI_CodesTextBox;
		internal System.Windows.Forms.Label FormInstructionsLabel;
		internal System.Windows.Forms.TextBox EUCAST_CodesTextBox;
		internal System.Windows.Forms.Label EUCAST_CodesLabel;
		internal System.Windows.Forms.TextBox SFM_CodesTextBox;
		internal System.Windows.Forms.Label SFM_CodesLabel;
		internal System.Windows.Forms.TextBox Ignored_CodesTextBox;
		internal System.Windows.Forms.Label IgnoredLabel;
	}
}
