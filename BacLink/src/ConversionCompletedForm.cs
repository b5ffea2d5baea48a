/*
 * Shows the message handed in by the caller once a conversion ends and keeps the output file name.
 * Pressing View database builds a map from database column names to descriptions out of the global
 * field list. It then opens the file in a modal viewer and closes this window when the viewer
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using TorroTec;
using TorroTec.TorroTec_Resources;

namespace BacLink
{

    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class ConversionCompletedForm : FormTemplate
    {
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.ConversionCompletionMessageLabel = new System.Windows.Forms.Label();
            this.ContinueButton = new System.Windows.Forms.Button();
            this.ViewDatabaseButton = new System.Windows.Forms.Button();

            // NOTE: The following procedure is required by the Windows Form Designer
            // It can be modified using the Windows Form Designer.  
            // Do not modify it using the code editor.

            this.ViewDatabaseButton.Click += new System.EventHandler(ViewDatabaseButton_Click);
            this.SuspendLayout();
            //
            //ConversionCompletionMessageLabel
            //
            this.ConversionCompletionMessageLabel.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.ConversionCompletionMessageLabel.Location = new System.Drawing.Point(12, 9);
            this.ConversionCompletionMessageLabel.Name = "ConversionCompletionMessageLabel";
            this.ConversionCompletionMessageLabel.Size = new System.Drawing.Size(350, 66);
            this.ConversionCompletionMessageLabel.TabIndex = 99;
            this.ConversionCompletionMessageLabel.Text = "[Conversion completion message]";
            //
            //ContinueButton
            //
            this.ContinueButton.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            this.ContinueButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ContinueButton.Location = new System.Drawing.Point(99, 78);
            this.ContinueButton.Name = "ContinueButton";
            this.ContinueButton.Size = new System.Drawing.Size(115, 23);
            this.ContinueButton.TabIndex = 0;
            this.ContinueButton.Text = "&Continue";
            this.ContinueButton.UseVisualStyleBackColor = true;
            //
            //ViewDatabaseButton
            //
            this.ViewDatabaseButton.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            this.ViewDatabaseButton.Location = new System.Drawing.Point(220, 78);
            this.ViewDatabaseButton.Name = "ViewDatabaseButton";
            this.ViewDatabaseButton.Size = new System.Drawing.Size(142, 23);
            this.ViewDatabaseButton.TabIndex = 1;
            this.ViewDatabaseButton.Text = "&View database";
            this.ViewDatabaseButton.UseVisualStyleBackColor = true;
            //
            //ConversionCompletedForm
            //
            this.CancelButton = this.ContinueButton;
            this.ClientSize = new System.Drawing.Size(374, 113);
            this.Controls.Add(this.ViewDatabaseButton);
            this.Controls.Add(this.ContinueButton);
            this.Controls.Add(this.ConversionCompletionMessageLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(390, 152);
            this.Name = "ConversionCompletedForm";
            this.Text = "The conversion has been completed.";
            this.ResumeLayout(false);
        }

        internal Label ConversionCompletionMessageLabel;
        internal Button ContinueButton;
        internal Button ViewDatabaseButton;

        #region Initialization
        private string DataFile { get; set; }

        public ConversionCompletedForm(string conversionCompletionMessage, string outputFileName)
        {
            // The designer controls are created here, so this call must come before the label text
            // is set, or the label would still be null.
            InitializeComponent();
            ConversionCompletionMessageLabel.Text = conversionCompletionMessage;
            DataFile = outputFileName;
        }
        #endregion

        #region User translations
        /// <summary>
        /// The message label is not touched, since its text comes from the constructor.
        /// </summary>
        protected override void ApplyTranslations()
        {
            // General
            Text = Resources.TheConversionHasBeenCompleted;
            ContinueButton.Text = Resources.Continue1;
            ViewDatabaseButton.Text = Resources.ViewDatabase1;
        }
        #endregion

        private void ViewDatabaseButton_Click(object sender, EventArgs e)
        {

            var Headers = new Dictionary<string, string>();
            // Entry 0 of the field list is skipped, so a list with fewer than two entries gives an
            // empty header map.
            for (int i = 1, loopTo = Globals.BacLinkFields.Count() - 1; i <= loopTo; i++)
            {
                // If two fields share a column name, the first description is kept; a second Add
                // with the same key would throw.
                if (!Headers.ContainsKey(Globals.BacLinkFields[i].ExportField.dbName))
                {
                    Headers.Add(Globals.BacLinkFields[i].ExportField.dbName, Globals.BacLinkFields[i].ExportField.Description);
                }
            }

            using (var frmViewer = new DatabaseVisualizer(DataFile, Headers))
            {
                FormHelper.ShowModalChild(this, frmViewer, false, FormStartPosition.CenterParent);
                // This runs only after the modal viewer has returned, so both windows end
                // together; the viewer is disposed when the using block exits.
                Close();
            }
        }

    }
}
