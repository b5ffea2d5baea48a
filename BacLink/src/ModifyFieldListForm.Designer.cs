using Microsoft.VisualBasic;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using TorroTec;
using TorroTec.TorroTec_Resources;


namespace BacLink
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    partial class ModifyFieldListForm : FormTemplate
    {

        // Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(Disposing);
        }

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.Button cmdCancel;
        public System.Windows.Forms.GroupBox fraLocalDataFields;
        public System.Windows.Forms.ListBox lstLocalDataFields;
        public System.Windows.Forms.GroupBox Frame1;
        public System.Windows.Forms.ListBox lstCalnevioDataFields;
        public System.Windows.Forms.ListBox lstModuleList;
        public System.Windows.Forms.Label FieldAlreadySelectedLabel;
        public System.Windows.Forms.Label Label2;
        public System.Windows.Forms.Label lblCalnevioVariableList;
        public System.Windows.Forms.Button cmdOK;
        public System.Windows.Forms.Button cmdMoveLeft;
        public System.Windows.Forms.Button cmdMoveRight;
        public System.Windows.Forms.Label FormInstructionsLabel;
        internal System.Windows.Forms.Label SupplementalFieldListLabel;
        internal System.Windows.Forms.TextBox SupplementalFieldListTextBox;
        internal System.Windows.Forms.Button SupplementalFieldListBrowseButton;
        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            this.fraLocalDataFields = new System.Windows.Forms.GroupBox();
            this.lstLocalDataFields = new System.Windows.Forms.ListBox();
            this.Frame1 = new System.Windows.Forms.GroupBox();
            this.lstCalnevioDataFields = new System.Windows.Forms.ListBox();
            this.lstCalnevioDataFields.DoubleClick += new System.EventHandler(this.lstCalnevioDataFields_DoubleClick);
            this.lstCalnevioDataFields.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lstCalnevioDataFields_KeyPress);
            this.lstModuleList = new System.Windows.Forms.ListBox();
            this.lstModuleList.SelectedIndexChanged += new System.EventHandler(this.lstModuleList_SelectedIndexChanged);
            this.FieldAlreadySelectedLabel = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.lblCalnevioVariableList = new System.Windows.Forms.Label();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            this.cmdMoveLeft = new System.Windows.Forms.Button();
            this.cmdMoveLeft.Click += new System.EventHandler(this.cmdMoveLeft_Click);
            this.cmdMoveRight = new System.Windows.Forms.Button();
            this.cmdMoveRight.Click += new System.EventHandler(this.cmdMoveRight_Click);
            this.FormInstructionsLabel = new System.Windows.Forms.Label();
            this.SupplementalFieldListLabel = new System.Windows.Forms.Label();
            this.SupplementalFieldListTextBox = new System.Windows.Forms.TextBox();
            this.SupplementalFieldListBrowseButton = new System.Windows.Forms.Button();
            this.SupplementalFieldListBrowseButton.Click += new System.EventHandler(this.SupplementalFieldListBrowseButton_Click);
            this.fraLocalDataFields.SuspendLayout();
            this.Frame1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdCancel
            // 
            this.cmdCancel.BackColor = System.Drawing.SystemColors.Control;
            this.cmdCancel.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdCancel.Location = new System.Drawing.Point(614, 45);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cmdCancel.Size = new System.Drawing.Size(122, 30);
            this.cmdCancel.TabIndex = 12;
            this.cmdCancel.Text = "&Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            // 
            // fraLocalDataFields
            // 
            this.fraLocalDataFields.BackColor = System.Drawing.SystemColors.Control;
            this.fraLocalDataFields.Controls.Add(this.lstLocalDataFields);
            this.fraLocalDataFields.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fraLocalDataFields.ForeColor = System.Drawing.SystemColors.ControlText;
            this.fraLocalDataFields.Location = new System.Drawing.Point(400, 76);
            this.fraLocalDataFields.Name = "fraLocalDataFields";
            this.fraLocalDataFields.Padding = new System.Windows.Forms.Padding(0);
            this.fraLocalDataFields.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.fraLocalDataFields.Size = new System.Drawing.Size(332, 403);
            this.fraLocalDataFields.TabIndex = 6;
            this.fraLocalDataFields.TabStop = false;
            // 
            // lstLocalDataFields
            // 
            this.lstLocalDataFields.BackColor = System.Drawing.SystemColors.Window;
            this.lstLocalDataFields.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstLocalDataFields.Font = new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstLocalDataFields.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lstLocalDataFields.ItemHeight = 14;
            this.lstLocalDataFields.Location = new System.Drawing.Point(12, 27);
            this.lstLocalDataFields.Name = "lstLocalDataFields";
            this.lstLocalDataFields.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lstLocalDataFields.Size = new System.Drawing.Size(312, 368);
            this.lstLocalDataFields.TabIndex = 7;
            // 
            // Frame1
            // 
            this.Frame1.BackColor = System.Drawing.SystemColors.Control;
            this.Frame1.Controls.Add(this.lstCalnevioDataFields);
            this.Frame1.Controls.Add(this.lstModuleList);
            this.Frame1.Controls.Add(this.FieldAlreadySelectedLabel);
            this.Frame1.Controls.Add(this.Label2);
            this.Frame1.Controls.Add(this.lblCalnevioVariableList);
            this.Frame1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame1.Location = new System.Drawing.Point(10, 74);
            this.Frame1.Name = "Frame1";
            this.Frame1.Padding = new System.Windows.Forms.Padding(0);
            this.Frame1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Frame1.Size = new System.Drawing.Size(312, 404);
            this.Frame1.TabIndex = 0;
            this.Frame1.TabStop = false;
            this.Frame1.Text = "CALNEVIO";
            // 
            // lstCalnevioDataFields
            // 
            this.lstCalnevioDataFields.BackColor = System.Drawing.SystemColors.Window;
            this.lstCalnevioDataFields.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstCalnevioDataFields.Font = new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstCalnevioDataFields.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lstCalnevioDataFields.ItemHeight = 14;
            this.lstCalnevioDataFields.Location = new System.Drawing.Point(10, 176);
            this.lstCalnevioDataFields.Name = "lstCalnevioDataFields";
            this.lstCalnevioDataFields.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lstCalnevioDataFields.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstCalnevioDataFields.Size = new System.Drawing.Size(292, 186);
            this.lstCalnevioDataFields.TabIndex = 3;
            // 
            // lstModuleList
            // 
            this.lstModuleList.BackColor = System.Drawing.SystemColors.Window;
            this.lstModuleList.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstModuleList.Font = new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstModuleList.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lstModuleList.ItemHeight = 14;
            this.lstModuleList.Location = new System.Drawing.Point(9, 37);
            this.lstModuleList.Name = "lstModuleList";
            this.lstModuleList.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lstModuleList.Size = new System.Drawing.Size(292, 102);
            this.lstModuleList.TabIndex = 1;
            // 
            // FieldAlreadySelectedLabel
            // 
            this.FieldAlreadySelectedLabel.BackColor = System.Drawing.SystemColors.Control;
            this.FieldAlreadySelectedLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this.FieldAlreadySelectedLabel.Font = new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FieldAlreadySelectedLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FieldAlreadySelectedLabel.Location = new System.Drawing.Point(10, 381);
            this.FieldAlreadySelectedLabel.Name = "FieldAlreadySelectedLabel";
            this.FieldAlreadySelectedLabel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.FieldAlreadySelectedLabel.Size = new System.Drawing.Size(289, 20);
            this.FieldAlreadySelectedLabel.TabIndex = 11;
            this.FieldAlreadySelectedLabel.Text = "* = Field already selected";
            // 
            // Label2
            // 
            this.Label2.BackColor = System.Drawing.SystemColors.Control;
            this.Label2.Cursor = System.Windows.Forms.Cursors.Default;
            this.Label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label2.Location = new System.Drawing.Point(10, 16);
            this.Label2.Name = "Label2";
            this.Label2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Label2.Size = new System.Drawing.Size(299, 18);
            this.Label2.TabIndex = 10;
            this.Label2.Text = "Data categories";
            // 
            // lblCalnevioVariableList
            // 
            this.lblCalnevioVariableList.BackColor = System.Drawing.SystemColors.Control;
            this.lblCalnevioVariableList.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblCalnevioVariableList.Font = new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCalnevioVariableList.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblCalnevioVariableList.Location = new System.Drawing.Point(12, 158);
            this.lblCalnevioVariableList.Name = "lblCalnevioVariableList";
            this.lblCalnevioVariableList.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblCalnevioVariableList.Size = new System.Drawing.Size(202, 20);
            this.lblCalnevioVariableList.TabIndex = 2;
            this.lblCalnevioVariableList.Text = "Data fields";
            // 
            // cmdOK
            // 
            this.cmdOK.BackColor = System.Drawing.SystemColors.Control;
            this.cmdOK.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmdOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdOK.Location = new System.Drawing.Point(613, 7);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cmdOK.Size = new System.Drawing.Size(122, 30);
            this.cmdOK.TabIndex = 8;
            this.cmdOK.Text = "&OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            // 
            // cmdMoveLeft
            // 
            this.cmdMoveLeft.BackColor = System.Drawing.SystemColors.Control;
            this.cmdMoveLeft.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmdMoveLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdMoveLeft.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdMoveLeft.Location = new System.Drawing.Point(330, 279);
            this.cmdMoveLeft.Name = "cmdMoveLeft";
            this.cmdMoveLeft.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cmdMoveLeft.Size = new System.Drawing.Size(52, 30);
            this.cmdMoveLeft.TabIndex = 5;
            this.cmdMoveLeft.Text = "<--";
            this.cmdMoveLeft.UseVisualStyleBackColor = true;
            // 
            // cmdMoveRight
            // 
            this.cmdMoveRight.BackColor = System.Drawing.SystemColors.Control;
            this.cmdMoveRight.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmdMoveRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdMoveRight.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdMoveRight.Location = new System.Drawing.Point(330, 232);
            this.cmdMoveRight.Name = "cmdMoveRight";
            this.cmdMoveRight.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cmdMoveRight.Size = new System.Drawing.Size(52, 30);
            this.cmdMoveRight.TabIndex = 4;
            this.cmdMoveRight.Text = "-->";
            this.cmdMoveRight.UseVisualStyleBackColor = true;
            // 
            // FormInstructionsLabel
            // 
            this.FormInstructionsLabel.BackColor = System.Drawing.SystemColors.Control;
            this.FormInstructionsLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormInstructionsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormInstructionsLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FormInstructionsLabel.Location = new System.Drawing.Point(10, 9);
            this.FormInstructionsLabel.Name = "FormInstructionsLabel";
            this.FormInstructionsLabel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.FormInstructionsLabel.Size = new System.Drawing.Size(577, 40);
            this.FormInstructionsLabel.TabIndex = 9;
            this.FormInstructionsLabel.Text = "Your data fields appear below to the right.  You may include additional fields f" +
    "rom the CALNEVIO list to the left.";
            // 
            // SupplementalFieldListLabel
            // 
            this.SupplementalFieldListLabel.AutoSize = true;
            this.SupplementalFieldListLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SupplementalFieldListLabel.Location = new System.Drawing.Point(12, 481);
            this.SupplementalFieldListLabel.Name = "SupplementalFieldListLabel";
            this.SupplementalFieldListLabel.Size = new System.Drawing.Size(132, 13);
            this.SupplementalFieldListLabel.TabIndex = 13;
            this.SupplementalFieldListLabel.Text = "Supplemental data field list";
            // 
            // SupplementalFieldListTextBox
            // 
            this.SupplementalFieldListTextBox.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.SupplementalFieldListTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SupplementalFieldListTextBox.Location = new System.Drawing.Point(12, 497);
            this.SupplementalFieldListTextBox.Name = "SupplementalFieldListTextBox";
            this.SupplementalFieldListTextBox.ReadOnly = true;
            this.SupplementalFieldListTextBox.Size = new System.Drawing.Size(596, 20);
            this.SupplementalFieldListTextBox.TabIndex = 14;
            // 
            // SupplementalFieldListBrowseButton
            // 
            this.SupplementalFieldListBrowseButton.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.SupplementalFieldListBrowseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SupplementalFieldListBrowseButton.Location = new System.Drawing.Point(614, 493);
            this.SupplementalFieldListBrowseButton.Name = "SupplementalFieldListBrowseButton";
            this.SupplementalFieldListBrowseButton.Size = new System.Drawing.Size(117, 26);
            this.SupplementalFieldListBrowseButton.TabIndex = 15;
            this.SupplementalFieldListBrowseButton.Text = "&Browse";
            this.SupplementalFieldListBrowseButton.UseVisualStyleBackColor = true;
            // 
            // ModifyFieldListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(743, 527);
            this.Controls.Add(this.SupplementalFieldListBrowseButton);
            this.Controls.Add(this.SupplementalFieldListTextBox);
            this.Controls.Add(this.SupplementalFieldListLabel);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.fraLocalDataFields);
            this.Controls.Add(this.Frame1);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdMoveLeft);
            this.Controls.Add(this.cmdMoveRight);
            this.Controls.Add(this.FormInstructionsLabel);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Location = new System.Drawing.Point(23, 39);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = ModuleName;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Modify list";
            this.fraLocalDataFields.ResumeLayout(false);
            this.Frame1.ResumeLayout(false);
            this.Load += new System.EventHandler(frmConfigFieldsAdd_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
