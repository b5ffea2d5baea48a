/*
 * Asks whether to save or discard output produced before a cancel; the caller gets OK from Save
 * and Cancel from Discard, which is also the form's CancelButton, so Escape discards.
 */
using System;
using System.Windows.Forms;
using TorroTec;
using TorroTec_Resources = TorroTec.TorroTec_Resources.Resources;

namespace BacLink
{
    public partial class GeneratePartialOutputOnCancel : FormTemplate
    {
        public GeneratePartialOutputOnCancel() : base()
        {
            InitializeComponent();
        }

        protected override void ApplyTranslations()
        {
            SaveButton.Text = TorroTec_Resources.Save1;
            DiscardButton.Text = TorroTec_Resources.Discard;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Assigned after the button's own Cancel setting is applied, so Save reports OK.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
