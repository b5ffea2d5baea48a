using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using TorroTec;

namespace BacLink
{
    [DesignerGenerated()]
    public partial class GeneratePartialOutputOnCancel : FormTemplate
    {

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            DiscardButton = new Button();
            SaveButton = new Button();
            SaveButton.Click += SaveButton_Click;
            SaveDiscardDescriptionLabel = new Label();
            SuspendLayout();
            // 
            // DiscardButton
            // 
            DiscardButton.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            DiscardButton.DialogResult = DialogResult.Cancel;
            DiscardButton.Location = new System.Drawing.Point(288, 43);
            DiscardButton.Name = "DiscardButton";
            DiscardButton.Size = new System.Drawing.Size(108, 23);
            DiscardButton.TabIndex = 0;
            DiscardButton.Text = "Discard";
            DiscardButton.UseVisualStyleBackColor = true;
            // 
            // SaveButton
            // 
            SaveButton.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left);
            SaveButton.DialogResult = DialogResult.Cancel;
            SaveButton.Location = new System.Drawing.Point(12, 43);
            SaveButton.Name = "SaveButton";
            SaveButton.Size = new System.Drawing.Size(108, 23);
            SaveButton.TabIndex = 1;
            SaveButton.Text = "Save";
            SaveButton.UseVisualStyleBackColor = true;
            // 
            // SaveDiscardDescriptionLabel
            // 
            SaveDiscardDescriptionLabel.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            SaveDiscardDescriptionLabel.Location = new System.Drawing.Point(12, 9);
            SaveDiscardDescriptionLabel.Name = "SaveDiscardDescriptionLabel";
            SaveDiscardDescriptionLabel.Size = new System.Drawing.Size(384, 31);
            SaveDiscardDescriptionLabel.TabIndex = 2;
            SaveDiscardDescriptionLabel.Text = "Would you like to save or discard the data processed so far?";
            // 
            // GeneratePartialOutputOnCancel
            // 
            CancelButton = DiscardButton;
            ClientSize = new System.Drawing.Size(408, 78);
            Controls.Add(SaveDiscardDescriptionLabel);
            Controls.Add(SaveButton);
            Controls.Add(DiscardButton);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(424, 117);
            Name = "GeneratePartialOutputOnCancel";
            Text = "Save incomplete data?";
            ResumeLayout(false);
        }

        internal Button DiscardButton;
        internal Button SaveButton;
        internal Label SaveDiscardDescriptionLabel;
    }
}
