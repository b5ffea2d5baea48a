using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BacLink
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGeneratedAttribute()]
	internal class LanguageSelectionForm : TorroTec.FormTemplate
	{
		public Button cmdCancel;
		public Button cmdOK;
		public ComboBox MessagesDropDown;
		public ComboBox OrganismsDropDown;
		public ComboBox CountriesDropDown;
		public ComboBox AntibioticsDropDown;
		public ComboBox SpecimensDropDown;
		public ComboBox DataFieldsDropDown;
		public Label MessagesLabel;
		public Label OrganismsLabel;
		public Label CountriesLabel;
		public Label OrganismsLangTranslated;
		public Label CountriesLangTranslated;
		public Label SpecimensLangTranslated;
		public Label DataFieldsLangTranslated;
		public Label AntibioticsLangTranslated;
		public Label MessagesLangTranslated;
		public Label AntibioticsLabel;
		public Label SpecimensLabel;
		public Label DataFieldsLabel;
		public GroupBox MainFormFrame;
		public ComboBox CodeListsDropDown;
		public Label CodeListLangTranslated;
		public Label CodeListsLabel;

		private const string ModuleName = "frmLanguageSelection";
		private Dictionary<string, Tuple<string, string>> _installedLanguagedDict;
		private Dictionary<string, Tuple<string, string>> AllLanguages { get; set; } = TorroTec.SupportedLanguages.GenerateLanguageInfo();
		private RightToLeft InitialRightToLeftState { get; set; } = TorroTec.FormTemplate.Global_RightToLeft;

		[DebuggerNonUserCode()]
		public LanguageSelectionForm() : base()
		{
			InitializeComponent();
		}

		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			cmdCancel = new Button();
			cmdCancel.Click += new EventHandler(cmdCancel_Click);
			cmdOK = new Button();
			cmdOK.Click += new EventHandler(cmdOK_Click);
			MainFormFrame = new GroupBox();
			MessagesDropDown = new ComboBox();
			MessagesDropDown.SelectedIndexChanged += new EventHandler(LanguageOptionChanged);
			OrganismsDropDown = new ComboBox();
			OrganismsDropDown.SelectedIndexChanged += new EventHandler(LanguageOptionChanged);
			CountriesDropDown = new ComboBox();
			CountriesDropDown.SelectedIndexChanged += new EventHandler(LanguageOptionChanged);
			AntibioticsDropDown = new ComboBox();
			AntibioticsDropDown.SelectedIndexChanged += new EventHandler(LanguageOptionChanged);
			SpecimensDropDown = new ComboBox();
			SpecimensDropDown.SelectedIndexChanged += new EventHandler(LanguageOptionChanged);
			DataFieldsDropDown = new ComboBox();
			DataFieldsDropDown.SelectedIndexChanged += new EventHandler(LanguageOptionChanged);
			MessagesLabel = new Label();
			OrganismsLangTranslated = new Label();
			OrganismsLabel = new Label();
			CountriesLabel = new Label();
			CountriesLangTranslated = new Label();
			SpecimensLangTranslated = new Label();
			DataFieldsLangTranslated = new Label();
			AntibioticsLangTranslated = new Label();
			MessagesLangTranslated = new Label();
			AntibioticsLabel = new Label();
			SpecimensLabel = new Label();
			DataFieldsLabel = new Label();
			CodeListsDropDown = new ComboBox();
			CodeListsDropDown.SelectedIndexChanged += new EventHandler(LanguageOptionChanged);
			CodeListLangTranslated = new Label();
			CodeListsLabel = new Label();
			MainFormFrame.SuspendLayout();
			SuspendLayout();
			// 
			// cmdCancel
			// 
			cmdCancel.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
			cmdCancel.BackColor = SystemColors.Control;
			cmdCancel.Cursor = Cursors.Default;
			cmdCancel.DialogResult = DialogResult.Cancel;
			cmdCancel.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			cmdCancel.ForeColor = SystemColors.ControlText;
			cmdCancel.Location = new Point(427, 295);
			cmdCancel.Name = "cmdCancel";
			cmdCancel.RightToLeft = RightToLeft.No;
			cmdCancel.Size = new Size(127, 27);
			cmdCancel.TabIndex = 20;
			cmdCancel.Text = "&Cancel";
			cmdCancel.UseVisualStyleBackColor = true;
			// 
			// cmdOK
			// 
			cmdOK.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
			cmdOK.BackColor = SystemColors.Control;
			cmdOK.Cursor = Cursors.Default;
			cmdOK.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			cmdOK.ForeColor = SystemColors.ControlText;
			cmdOK.Location = new Point(294, 295);
			cmdOK.Name = "cmdOK";
			cmdOK.RightToLeft = RightToLeft.No;
			cmdOK.Size = new Size(127, 27);
			cmdOK.TabIndex = 19;
			cmdOK.Text = "&OK";
			cmdOK.UseVisualStyleBackColor = true;
			// 
			// MainFormFrame
			// 
			MainFormFrame.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			MainFormFrame.BackColor = SystemColors.Control;
			MainFormFrame.Controls.Add(CodeListsDropDown);
			MainFormFrame.Controls.Add(CodeListLangTranslated);
			MainFormFrame.Controls.Add(CodeListsLabel);
			MainFormFrame.Controls.Add(MessagesDropDown);
			MainFormFrame.Controls.Add(OrganismsDropDown);
			MainFormFrame.Controls.Add(CountriesDropDown);
			MainFormFrame.Controls.Add(AntibioticsDropDown);
			MainFormFrame.Controls.Add(SpecimensDropDown);
			MainFormFrame.Controls.Add(DataFieldsDropDown);
			MainFormFrame.Controls.Add(MessagesLabel);
			MainFormFrame.Controls.Add(OrganismsLangTranslated);
			MainFormFrame.Controls.Add(OrganismsLabel);
			MainFormFrame.Controls.Add(CountriesLabel);
			MainFormFrame.Controls.Add(CountriesLangTranslated);
			MainFormFrame.Controls.Add(SpecimensLangTranslated);
			MainFormFrame.Controls.Add(DataFieldsLangTranslated);
			MainFormFrame.Controls.Add(AntibioticsLangTranslated);
			MainFormFrame.Controls.Add(MessagesLangTranslated);
			MainFormFrame.Controls.Add(AntibioticsLabel);
			MainFormFrame.Controls.Add(SpecimensLabel);
			MainFormFrame.Controls.Add(DataFieldsLabel);
			MainFormFrame.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			MainFormFrame.ForeColor = SystemColors.ControlText;
			MainFormFrame.Location = new Point(10, 12);
			MainFormFrame.Name = "MainFormFrame";
			MainFormFrame.Padding = new Padding(0);
			MainFormFrame.RightToLeft = RightToLeft.No;
			MainFormFrame.Size = new Size(544, 277);
			MainFormFrame.TabIndex = 0;
			MainFormFrame.TabStop = false;
			// 
			// MessagesDropDown
			// 
			MessagesDropDown.BackColor = SystemColors.Window;
			MessagesDropDown.Cursor = Cursors.Default;
			MessagesDropDown.DropDownStyle = ComboBoxStyle.DropDownList;
			MessagesDropDown.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			MessagesDropDown.ForeColor = SystemColors.WindowText;
			MessagesDropDown.Location = new Point(178, 15);
			MessagesDropDown.Name = "MessagesDropDown";
			MessagesDropDown.RightToLeft = RightToLeft.No;
			MessagesDropDown.Size = new Size(202, 22);
			MessagesDropDown.TabIndex = 2;
			// 
			// OrganismsDropDown
			// 
			OrganismsDropDown.BackColor = SystemColors.Window;
			OrganismsDropDown.Cursor = Cursors.Default;
			OrganismsDropDown.DropDownStyle = ComboBoxStyle.DropDownList;
			OrganismsDropDown.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			OrganismsDropDown.ForeColor = SystemColors.WindowText;
			OrganismsDropDown.Location = new Point(177, 195);
			OrganismsDropDown.Name = "OrganismsDropDown";
			OrganismsDropDown.RightToLeft = RightToLeft.No;
			OrganismsDropDown.Size = new Size(202, 22);
			OrganismsDropDown.TabIndex = 17;
			// 
			// CountriesDropDown
			// 
			CountriesDropDown.BackColor = SystemColors.Window;
			CountriesDropDown.Cursor = Cursors.Default;
			CountriesDropDown.DropDownStyle = ComboBoxStyle.DropDownList;
			CountriesDropDown.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			CountriesDropDown.ForeColor = SystemColors.WindowText;
			CountriesDropDown.Location = new Point(177, 161);
			CountriesDropDown.Name = "CountriesDropDown";
			CountriesDropDown.RightToLeft = RightToLeft.No;
			CountriesDropDown.Size = new Size(202, 22);
			CountriesDropDown.TabIndex = 14;
			// 
			// AntibioticsDropDown
			// 
			AntibioticsDropDown.BackColor = SystemColors.Window;
			AntibioticsDropDown.Cursor = Cursors.Default;
			AntibioticsDropDown.DropDownStyle = ComboBoxStyle.DropDownList;
			AntibioticsDropDown.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			AntibioticsDropDown.ForeColor = SystemColors.WindowText;
			AntibioticsDropDown.Location = new Point(177, 87);
			AntibioticsDropDown.Name = "AntibioticsDropDown";
			AntibioticsDropDown.RightToLeft = RightToLeft.No;
			AntibioticsDropDown.Size = new Size(202, 22);
			AntibioticsDropDown.TabIndex = 8;
			// 
			// SpecimensDropDown
			// 
			SpecimensDropDown.BackColor = SystemColors.Window;
			SpecimensDropDown.Cursor = Cursors.Default;
			SpecimensDropDown.DropDownStyle = ComboBoxStyle.DropDownList;
			SpecimensDropDown.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			SpecimensDropDown.ForeColor = SystemColors.WindowText;
			SpecimensDropDown.Location = new Point(177, 49);
			SpecimensDropDown.Name = "SpecimensDropDown";
			SpecimensDropDown.RightToLeft = RightToLeft.No;
			SpecimensDropDown.Size = new Size(202, 22);
			SpecimensDropDown.TabIndex = 5;
			// 
			// DataFieldsDropDown
			// 
			DataFieldsDropDown.BackColor = SystemColors.Window;
			DataFieldsDropDown.Cursor = Cursors.Default;
			DataFieldsDropDown.DropDownStyle = ComboBoxStyle.DropDownList;
			DataFieldsDropDown.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			DataFieldsDropDown.ForeColor = SystemColors.WindowText;
			DataFieldsDropDown.Location = new Point(177, 124);
			DataFieldsDropDown.Name = "DataFieldsDropDown";
			DataFieldsDropDown.RightToLeft = RightToLeft.No;
			DataFieldsDropDown.Size = new Size(202, 22);
			DataFieldsDropDown.TabIndex = 11;
			// 
			// MessagesLabel
			// 
			MessagesLabel.BackColor = SystemColors.Control;
			MessagesLabel.Cursor = Cursors.Default;
			MessagesLabel.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			MessagesLabel.ForeColor = SystemColors.ControlText;
			MessagesLabel.Location = new Point(10, 15);
			MessagesLabel.Name = "MessagesLabel";
			MessagesLabel.RightToLeft = RightToLeft.No;
			MessagesLabel.Size = new Size(162, 16);
			MessagesLabel.TabIndex = 1;
			MessagesLabel.Text = "&Messages";
			// 
			// OrganismsLangTranslated
			// 
			OrganismsLangTranslated.BackColor = SystemColors.Control;
			OrganismsLangTranslated.Cursor = Cursors.Default;
			OrganismsLangTranslated.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			OrganismsLangTranslated.ForeColor = SystemColors.ControlText;
			OrganismsLangTranslated.Location = new Point(384, 195);
			OrganismsLangTranslated.Name = "OrganismsLangTranslated";
			OrganismsLangTranslated.RightToLeft = RightToLeft.No;
			OrganismsLangTranslated.Size = new Size(125, 16);
			OrganismsLangTranslated.TabIndex = 18;
			OrganismsLangTranslated.Text = "Organisms lang";
			// 
			// OrganismsLabel
			// 
			OrganismsLabel.BackColor = SystemColors.Control;
			OrganismsLabel.Cursor = Cursors.Default;
			OrganismsLabel.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			OrganismsLabel.ForeColor = SystemColors.ControlText;
			OrganismsLabel.Location = new Point(10, 195);
			OrganismsLabel.Name = "OrganismsLabel";
			OrganismsLabel.RightToLeft = RightToLeft.No;
			OrganismsLabel.Size = new Size(162, 16);
			OrganismsLabel.TabIndex = 16;
			OrganismsLabel.Text = "&Organisms";
			// 
			// CountriesLabel
			// 
			CountriesLabel.BackColor = SystemColors.Control;
			CountriesLabel.Cursor = Cursors.Default;
			CountriesLabel.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			CountriesLabel.ForeColor = SystemColors.ControlText;
			CountriesLabel.Location = new Point(10, 161);
			CountriesLabel.Name = "CountriesLabel";
			CountriesLabel.RightToLeft = RightToLeft.No;
			CountriesLabel.Size = new Size(162, 16);
			CountriesLabel.TabIndex = 13;
			CountriesLabel.Text = "Co&untries";
			// 
			// CountriesLangTranslated
			// 
			CountriesLangTranslated.BackColor = SystemColors.Control;
			CountriesLangTranslated.Cursor = Cursors.Default;
			CountriesLangTranslated.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			CountriesLangTranslated.ForeColor = SystemColors.ControlText;
			CountriesLangTranslated.Location = new Point(384, 161);
			CountriesLangTranslated.Name = "CountriesLangTranslated";
			CountriesLangTranslated.RightToLeft = RightToLeft.No;
			CountriesLangTranslated.Size = new Size(125, 16);
			CountriesLangTranslated.TabIndex = 15;
			CountriesLangTranslated.Text = "Countries lang";
			// 
			// SpecimensLangTranslated
			// 
			SpecimensLangTranslated.BackColor = SystemColors.Control;
			SpecimensLangTranslated.Cursor = Cursors.Default;
			SpecimensLangTranslated.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			SpecimensLangTranslated.ForeColor = SystemColors.ControlText;
			SpecimensLangTranslated.Location = new Point(384, 49);
			SpecimensLangTranslated.Name = "SpecimensLangTranslated";
			SpecimensLangTranslated.RightToLeft = RightToLeft.No;
			SpecimensLangTranslated.Size = new Size(125, 16);
			SpecimensLangTranslated.TabIndex = 6;
			SpecimensLangTranslated.Text = "Specimens lang";
			// 
			// DataFieldsLangTranslated
			// 
			DataFieldsLangTranslated.BackColor = SystemColors.Control;
			DataFieldsLangTranslated.Cursor = Cursors.Default;
			DataFieldsLangTranslated.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			DataFieldsLangTranslated.ForeColor = SystemColors.ControlText;
			DataFieldsLangTranslated.Location = new Point(384, 124);
			DataFieldsLangTranslated.Name = "DataFieldsLangTranslated";
			DataFieldsLangTranslated.RightToLeft = RightToLeft.No;
			DataFieldsLangTranslated.Size = new Size(125, 16);
			DataFieldsLangTranslated.TabIndex = 12;
			DataFieldsLangTranslated.Text = "DataFields lang";
			// 
			// AntibioticsLangTranslated
			// 
			AntibioticsLangTranslated.BackColor = SystemColors.Control;
			AntibioticsLangTranslated.Cursor = Cursors.Default;
			AntibioticsLangTranslated.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			AntibioticsLangTranslated.ForeColor = SystemColors.ControlText;
			AntibioticsLangTranslated.Location = new Point(384, 87);
			AntibioticsLangTranslated.Name = "AntibioticsLangTranslated";
			AntibioticsLangTranslated.RightToLeft = RightToLeft.No;
			AntibioticsLangTranslated.Size = new Size(125, 16);
			AntibioticsLangTranslated.TabIndex = 9;
			AntibioticsLangTranslated.Text = "Antibiotics lang";
			// 
			// MessagesLangTranslated
			// 
			MessagesLangTranslated.BackColor = SystemColors.Control;
			MessagesLangTranslated.Cursor = Cursors.Default;
			MessagesLangTranslated.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			MessagesLangTranslated.ForeColor = SystemColors.ControlText;
			MessagesLangTranslated.Location = new Point(384, 15);
			MessagesLangTranslated.Name = "MessagesLangTranslated";
			MessagesLangTranslated.RightToLeft = RightToLeft.No;
			MessagesLangTranslated.Size = new Size(126, 16);
			MessagesLangTranslated.TabIndex = 3;
			MessagesLangTranslated.Text = "Messages lang";
			// 
			// AntibioticsLabel
			// 
			AntibioticsLabel.BackColor = SystemColors.Control;
			AntibioticsLabel.Cursor = Cursors.Default;
			AntibioticsLabel.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			AntibioticsLabel.ForeColor = SystemColors.ControlText;
			AntibioticsLabel.Location = new Point(10, 87);
			AntibioticsLabel.Name = "AntibioticsLabel";
			AntibioticsLabel.RightToLeft = RightToLeft.No;
			AntibioticsLabel.Size = new Size(162, 16);
			AntibioticsLabel.TabIndex = 7;
			AntibioticsLabel.Text = "&Antibiotics";
			// 
			// SpecimensLabel
			// 
			SpecimensLabel.BackColor = SystemColors.Control;
			SpecimensLabel.Cursor = Cursors.Default;
			SpecimensLabel.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			SpecimensLabel.ForeColor = SystemColors.ControlText;
			SpecimensLabel.Location = new Point(10, 49);
			SpecimensLabel.Name = "SpecimensLabel";
			SpecimensLabel.RightToLeft = RightToLeft.No;
			SpecimensLabel.Size = new Size(162, 16);
			SpecimensLabel.TabIndex = 4;
			SpecimensLabel.Text = "&Specimen types";
			// 
			// DataFieldsLabel
			// 
			DataFieldsLabel.BackColor = SystemColors.Control;
			DataFieldsLabel.Cursor = Cursors.Default;
			DataFieldsLabel.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			DataFieldsLabel.ForeColor = SystemColors.ControlText;
			DataFieldsLabel.Location = new Point(10, 124);
			DataFieldsLabel.Name = "DataFieldsLabel";
			DataFieldsLabel.RightToLeft = RightToLeft.No;
			DataFieldsLabel.Size = new Size(162, 16);
			DataFieldsLabel.TabIndex = 10;
			DataFieldsLabel.Text = "&Field descriptions";
			// 
			// CodeListsDropDown
			// 
			CodeListsDropDown.BackColor = SystemColors.Window;
			CodeListsDropDown.Cursor = Cursors.Default;
			CodeListsDropDown.DropDownStyle = ComboBoxStyle.DropDownList;
			CodeListsDropDown.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			CodeListsDropDown.ForeColor = SystemColors.WindowText;
			CodeListsDropDown.Location = new Point(178, 232);
			CodeListsDropDown.Name = "CodeListsDropDown";
			CodeListsDropDown.RightToLeft = RightToLeft.No;
			CodeListsDropDown.Size = new Size(202, 22);
			CodeListsDropDown.TabIndex = 20;
			// 
			// CodeListLangTranslated
			// 
			CodeListLangTranslated.BackColor = SystemColors.Control;
			CodeListLangTranslated.Cursor = Cursors.Default;
			CodeListLangTranslated.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			CodeListLangTranslated.ForeColor = SystemColors.ControlText;
			CodeListLangTranslated.Location = new Point(385, 232);
			CodeListLangTranslated.Name = "CodeListLangTranslated";
			CodeListLangTranslated.RightToLeft = RightToLeft.No;
			CodeListLangTranslated.Size = new Size(125, 16);
			CodeListLangTranslated.TabIndex = 21;
			CodeListLangTranslated.Text = "Code list lang";
			// 
			// CodeListsLabel
			// 
			CodeListsLabel.BackColor = SystemColors.Control;
			CodeListsLabel.Cursor = Cursors.Default;
			CodeListsLabel.Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			CodeListsLabel.ForeColor = SystemColors.ControlText;
			CodeListsLabel.Location = new Point(11, 232);
			CodeListsLabel.Name = "CodeListsLabel";
			CodeListsLabel.RightToLeft = RightToLeft.No;
			CodeListsLabel.Size = new Size(162, 16);
			CodeListsLabel.TabIndex = 19;
			CodeListsLabel.Text = "&Code lists";
			// 
			// LanguageSelectionForm
			// 
			AcceptButton = cmdOK;
			AutoScaleDimensions = new SizeF(6.0f, 14.0f);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Control;
			CancelButton = cmdCancel;
			ClientSize = new Size(566, 334);
			Controls.Add(cmdCancel);
			Controls.Add(cmdOK);
			Controls.Add(MainFormFrame);
			Cursor = Cursors.Default;
			Font = new Font("Arial", 8.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
			Location = new Point(14, 38);
			MinimumSize = new Size(582, 330);
			Name = "LanguageSelectionForm";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Select language";
			MainFormFrame.ResumeLayout(false);

			Load += frmLanguageSelection_Load;
			ResumeLayout(false);
		}

		private bool Initialized { get; set; }

		private Dictionary<string, Tuple<string, string>> InstalledLanguages
		{
			get
			{
				if (_installedLanguagedDict is null)
				{
					DetermineInstalledLanguages();
				}

				return _installedLanguagedDict;
			}
		}


		private void SetupLanguageDropDown(ComboBox dropDown, Label translationLabel, Tuple<string, string>[] languages, string cultureCode)
		{
			dropDown.Tag = translationLabel;

			dropDown.DisplayMember = "Item1";
			dropDown.ValueMember = "Item2";

			dropDown.Items.AddRange(languages);

			if (!string.IsNullOrEmpty(cultureCode))
			{
				if (languages.Any(t => (t.Item2 ?? "") == (cultureCode ?? "")))
				{
					dropDown.SelectedItem = languages.First(langInfo => (langInfo.Item2 ?? "") == (cultureCode ?? ""));
				}
			}
		}

		private void LanguageOptionChanged(object sender, EventArgs e)
		{
			var languageDropDown = (ComboBox)sender;
			var chosenLanguage = (Tuple<string, string>)languageDropDown.SelectedItem;

			if (AllLanguages.Any(k => (k.Value.Item1 ?? "") == (chosenLanguage.Item2 ?? "")))
			{
				var translatedLanguageLabel = (Label)languageDropDown.Tag;
				translatedLanguageLabel.Text = AllLanguages.First(k => (k.Value.Item1 ?? "") == (chosenLanguage.Item2 ?? "")).Value.Item2;

				if (Initialized && sender == MessagesDropDown)
				{
					SpecimensDropDown.SelectedItem = languageDropDown.SelectedItem;
					DataFieldsDropDown.SelectedItem = languageDropDown.SelectedItem;
					AntibioticsDropDown.SelectedItem = languageDropDown.SelectedItem;
					CountriesDropDown.SelectedItem = languageDropDown.SelectedItem;
					OrganismsDropDown.SelectedItem = languageDropDown.SelectedItem;
					CodeListsDropDown.SelectedItem = languageDropDown.SelectedItem;
				}
			}
		}
		private void ChangeLanguage(string cultureCode, bool updateThisForm = true)
		{
			MainModule.SetApplicationCulture(cultureCode);
			if (updateThisForm)
			{
				ApplyTranslations();
			}
		}


		private void cmdCancel_Click(object eventSender, EventArgs eventArgs)
		{
			try
			{
				ChangeLanguage(Properties.Settings.Default.MessagesCultureCode, false);
				Close();
			}
			catch
			{

				bool AppTerminate = false;
				MainModule.SystemErrorHandler(Information.Err().Number, Information.Err().Description, "cmdCancel_Click", ModuleName, false, ref AppTerminate);

			}
		}


		private void cmdOK_Click(object eventSender, EventArgs eventArgs)
		{
			try
			{

				string messagesCultureCode = GetCultureCode(MessagesDropDown.SelectedItem);
				if (!string.IsNullOrEmpty(messagesCultureCode))
				{
					Properties.Settings.Default.MessagesCultureCode = messagesCultureCode;
				}

				string specimensCultureCode = GetCultureCode(SpecimensDropDown.SelectedItem);
				if (!string.IsNullOrEmpty(specimensCultureCode))
				{
					Properties.Settings.Default.SpecimensCultureCode = specimensCultureCode;
				}

				string datafieldsCultureCode = GetCultureCode(DataFieldsDropDown.SelectedItem);
				if (!string.IsNullOrEmpty(datafieldsCultureCode))
				{
					Properties.Settings.Default.DataFieldsCultureCode = datafieldsCultureCode;
				}

				string antibioticsCultureCode = GetCultureCode(AntibioticsDropDown.SelectedItem);
				if (!string.IsNullOrEmpty(antibioticsCultureCode))
				{
					Properties.Settings.Default.AntibioticsCultureCode = antibioticsCultureCode;
				}

				string countriesCultureCode = GetCultureCode(CountriesDropDown.SelectedItem);
				if (!string.IsNullOrEmpty(countriesCultureCode))
				{
					Properties.Settings.Default.CountriesCultureCode = countriesCultureCode;
				}

				string codeListCultureCode = GetCultureCode(CodeListsDropDown.SelectedItem);
				if (!string.IsNullOrEmpty(codeListCultureCode))
				{
					Properties.Settings.Default.CodeListsCultureCode = codeListCultureCode;
				}

				string organismsCultureCode = GetCultureCode(OrganismsDropDown.SelectedItem);
				if (!string.IsNullOrEmpty(organismsCultureCode))
				{
					Properties.Settings.Default.OrganismsCultureCode = organismsCultureCode;
				}

				TorroTec.SettingsTransaction.SaveLocked(Properties.Settings.Default, () => { Properties.Settings.Default.Save(); });

				if (!string.IsNullOrEmpty(messagesCultureCode) && (Application.CurrentCulture.Name ?? "") != (messagesCultureCode ?? ""))
				{
					ChangeLanguage(messagesCultureCode, false);
				}

				MainModule.SetGlobalVariablesWithLanguage();
				if (InitialRightToLeftState != TorroTec.FormTemplate.Global_RightToLeft)
				{
					MessageBox.Show(TorroTec.TorroTec_Resources.Resources.YouMustRestartCALNEVIOForYourChangesToBeApplied);
				}

				DialogResult = DialogResult.OK;
				Close();
			}

			catch
			{

				bool AppTerminate = false;
				MainModule.SystemErrorHandler(Information.Err().Number, Information.Err().Description, "cmdOK_Click", ModuleName, false, ref AppTerminate);

			}
		}

		private string GetCultureCode(object selectedItem)
		{
			return ((Tuple<string, string>)selectedItem)?.Item2;
		}

		private void frmLanguageSelection_Load(object eventSender, EventArgs eventArgs)
		{
			try
			{
				Tuple<string, string>[] sortedInstalledLanguageArray = InstalledLanguages.OrderBy(k => k.Key).Select(k => new Tuple<string, string>(k.Key, k.Value.Item1)).ToArray();
				SetupLanguageDropDown(MessagesDropDown, MessagesLangTranslated, sortedInstalledLanguageArray, Properties.Settings.Default.MessagesCultureCode);

				Tuple<string, string>[] sortedAllLanguageArray = TorroTec.SupportedLanguages.GenerateLanguageInfo().OrderBy(k => k.Key).Select(k => new Tuple<string, string>(k.Key, k.Value.Item1)).ToArray();
				SetupLanguageDropDown(SpecimensDropDown, SpecimensLangTranslated, sortedAllLanguageArray, Properties.Settings.Default.SpecimensCultureCode);
				SetupLanguageDropDown(DataFieldsDropDown, DataFieldsLangTranslated, sortedAllLanguageArray, Properties.Settings.Default.DataFieldsCultureCode);
				SetupLanguageDropDown(AntibioticsDropDown, AntibioticsLangTranslated, sortedAllLanguageArray, Properties.Settings.Default.AntibioticsCultureCode);
				SetupLanguageDropDown(CountriesDropDown, CountriesLangTranslated, sortedAllLanguageArray, Properties.Settings.Default.CountriesCultureCode);
				SetupLanguageDropDown(CodeListsDropDown, CodeListLangTranslated, sortedAllLanguageArray, Properties.Settings.Default.CodeListsCultureCode);
				SetupLanguageDropDown(OrganismsDropDown, OrganismsLangTranslated, sortedAllLanguageArray, Properties.Settings.Default.OrganismsCultureCode);

			}
			catch (Exception ex)
			{

				bool AppTerminate = false;
				MainModule.SystemErrorHandler(ex, "frmLanguageSelection_Load", "LanguageSelectionForm", false, ref AppTerminate);

			}
		}

		private void DetermineInstalledLanguages()
		{
			_installedLanguagedDict = TorroTec.SupportedLanguages.GenerateLanguageInfo();

			foreach (KeyValuePair<string, Tuple<string, string>> pair in _installedLanguagedDict.ToArray())
			{
				if ((pair.Value.Item1 ?? "") != (TorroTec.StaticTranslations.DefaultCultureCode ?? ""))
				{
					string folderPath = Globals.ApplicationLanguagePath + @"Static translations\" + pair.Value.Item1;
					if (!System.IO.Directory.Exists(folderPath))
						_installedLanguagedDict.Remove(pair.Key);
				}
			}
		}

		protected override void ApplyTranslations()
		{
			cmdCancel.Text = TorroTec.TorroTec_Resources.Resources.Cancel1;
			cmdOK.Text = TorroTec.TorroTec_Resources.Resources.OK1;
			MessagesLabel.Text = TorroTec.TorroTec_Resources.Resources.Messages;
			SpecimensLabel.Text = TorroTec.TorroTec_Resources.Resources.SpecimenType;
			DataFieldsLabel.Text = TorroTec.TorroTec_Resources.Resources.DataFields;
			AntibioticsLabel.Text = TorroTec.TorroTec_Resources.Resources.Antibiotics;
			CountriesLabel.Text = TorroTec.TorroTec_Resources.Resources.Countries1.Replace("&", string.Empty);
			OrganismsLabel.Text = TorroTec.TorroTec_Resources.Resources.Organisms;
			CodeListsLabel.Text = TorroTec.TorroTec_Resources.Resources.CodeList1;
			if (!Initialized)
			{
				MessagesLangTranslated.Text = string.Empty;
				SpecimensLangTranslated.Text = string.Empty;
				DataFieldsLangTranslated.Text = string.Empty;
				AntibioticsLangTranslated.Text = string.Empty;
				CountriesLangTranslated.Text = string.Empty;
				CodeListLangTranslated.Text = string.Empty;
				OrganismsLangTranslated.Text = string.Empty;
				Initialized = true;
			}
		}

	}
}
