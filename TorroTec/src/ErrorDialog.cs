/*
 * Shows a program error report: the report text, the log file it was written to and the
 * configuration file in use, so the user can pass them on. When the caller asks whether to cancel
 * the running work, Yes closes with OK and No with Cancel; otherwise one OK button closes it.
 */
using System.Drawing;
using System.Windows.Forms;
using TorroTec.TorroTec_Resources;

namespace TorroTec
{
    /// <summary>
    /// Error report dialog opened by the program's error handler.
    /// </summary>
    public class ErrorDialog : FormTemplate
    {
        internal TextBox ErrorTextBox;
        internal Label LogFileLabel;
        internal TextBox LogFileTextBox;
        internal Label ConfigurationFileLabel;
        internal TextBox ConfigurationFileTextBox;
        internal Label CancelQuestionLabel;
        internal Button OKButton;
        internal Button NoButton;

        /// <summary>
        /// Whether the dialog asks the user to cancel the running work (Yes/No) or only reports
        /// (OK).
        /// </summary>
        private bool AskCancel { get; }

        /// <summary>
        /// Shows <paramref name="errorText"/> with the log and configuration file paths; the
        /// configuration line is hidden when no file is in use.
        /// </summary>
        public ErrorDialog(string errorText, string logFile, string configurationFile, bool askCancel)
        {
            this.InitializeComponent();
            this.AskCancel = askCancel;
            this.ErrorTextBox.Text = errorText;
            this.LogFileTextBox.Text = logFile;
            this.ConfigurationFileTextBox.Text = configurationFile;
            this.ConfigurationFileLabel.Visible = !string.IsNullOrEmpty(configurationFile);
            this.ConfigurationFileTextBox.Visible = !string.IsNullOrEmpty(configurationFile);
            this.CancelQuestionLabel.Visible = askCancel;
            this.NoButton.Visible = askCancel;
            this.ActiveControl = this.OKButton;
        }

        /// <summary>
        /// Builds the controls: the report text above the two file paths, the cancel question and
        /// the buttons along the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.ErrorTextBox = new TextBox();
            this.LogFileLabel = new Label();
            this.LogFileTextBox = new TextBox();
            this.ConfigurationFileLabel = new Label();
            this.ConfigurationFileTextBox = new TextBox();
            this.CancelQuestionLabel = new Label();
            this.OKButton = new Button();
            this.NoButton = new Button();
            this.SuspendLayout();

            //ErrorTextBox
            this.ErrorTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ErrorTextBox.Location = new Point(12, 12);
            this.ErrorTextBox.Multiline = true;
            this.ErrorTextBox.Name = "ErrorTextBox";
            this.ErrorTextBox.ReadOnly = true;
            this.ErrorTextBox.ScrollBars = ScrollBars.Both;
            this.ErrorTextBox.Size = new Size(560, 250);
            this.ErrorTextBox.TabIndex = 0;
            this.ErrorTextBox.WordWrap = false;

            //LogFileLabel
            this.LogFileLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.LogFileLabel.Location = new Point(12, 271);
            this.LogFileLabel.Name = "LogFileLabel";
            this.LogFileLabel.Size = new Size(130, 18);
            this.LogFileLabel.Text = "Log file";

            //LogFileTextBox
            this.LogFileTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.LogFileTextBox.Location = new Point(148, 268);
            this.LogFileTextBox.Name = "LogFileTextBox";
            this.LogFileTextBox.ReadOnly = true;
            this.LogFileTextBox.Size = new Size(424, 20);
            this.LogFileTextBox.TabIndex = 1;

            //ConfigurationFileLabel
            this.ConfigurationFileLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.ConfigurationFileLabel.Location = new Point(12, 297);
            this.ConfigurationFileLabel.Name = "ConfigurationFileLabel";
            this.ConfigurationFileLabel.Size = new Size(130, 18);
            this.ConfigurationFileLabel.Text = "Configuration file";

            //ConfigurationFileTextBox
            this.ConfigurationFileTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ConfigurationFileTextBox.Location = new Point(148, 294);
            this.ConfigurationFileTextBox.Name = "ConfigurationFileTextBox";
            this.ConfigurationFileTextBox.ReadOnly = true;
            this.ConfigurationFileTextBox.Size = new Size(424, 20);
            this.ConfigurationFileTextBox.TabIndex = 2;

            //CancelQuestionLabel
            this.CancelQuestionLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.CancelQuestionLabel.Location = new Point(12, 329);
            this.CancelQuestionLabel.Name = "CancelQuestionLabel";
            this.CancelQuestionLabel.Size = new Size(364, 18);
            this.CancelQuestionLabel.Text = "Do you want to cancel the conversion?";

            //OKButton
            this.OKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.OKButton.DialogResult = DialogResult.OK;
            this.OKButton.Location = new Point(382, 324);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new Size(92, 23);
            this.OKButton.TabIndex = 3;
            this.OKButton.Text = "&OK";
            this.OKButton.UseVisualStyleBackColor = true;

            //NoButton
            this.NoButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.NoButton.DialogResult = DialogResult.Cancel;
            this.NoButton.Location = new Point(480, 324);
            this.NoButton.Name = "NoButton";
            this.NoButton.Size = new Size(92, 23);
            this.NoButton.TabIndex = 4;
            this.NoButton.Text = "No";
            this.NoButton.UseVisualStyleBackColor = true;

            //ErrorDialog
            this.AcceptButton = this.OKButton;
            this.ClientSize = new Size(584, 359);
            this.Controls.Add(this.ErrorTextBox);
            this.Controls.Add(this.LogFileLabel);
            this.Controls.Add(this.LogFileTextBox);
            this.Controls.Add(this.ConfigurationFileLabel);
            this.Controls.Add(this.ConfigurationFileTextBox);
            this.Controls.Add(this.CancelQuestionLabel);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.NoButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(420, 250);
            this.Name = "ErrorDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Error";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Puts the localised caption, labels and buttons on the dialog; with the cancel question
        /// the OK button reads Yes.
        /// </summary>
        protected override void ApplyTranslations()
        {
            this.Text = Resources._Error;
            this.LogFileLabel.Text = Resources.LogFile;
            this.ConfigurationFileLabel.Text = Resources.ConfigurationFile;
            this.CancelQuestionLabel.Text = Resources.DoYouWantToCancelTheConversion;
            this.OKButton.Text = this.AskCancel ? Resources.Yes : Resources.OK1;
            this.NoButton.Text = Resources.No;
        }
    }
}
