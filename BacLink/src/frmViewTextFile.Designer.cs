using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using TorroTec;
using TorroTec.Properties;
using TorroTec.TorroTec_Resources;

namespace BacLink
{
    [DesignerGenerated()]
    internal partial class frmViewTextFile : FormTemplate
    {

        // Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing && (components is object))
            {
                components.Dispose();
            }

            base.Dispose(Disposing);
        }

        // Required by the Windows Form Designer
        private IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ToolTip1 = new ToolTip(components);
            cmdAction = new Button();
            cmdAction.Click += new EventHandler(cmdAction_Click);
            txtTextFile = new TextBox();
            SuspendLayout();
            // 
            // cmdAction
            // 
            cmdAction.BackColor = System.Drawing.SystemColors.Control;
            cmdAction.Cursor = Cursors.Default;
            cmdAction.Font = new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            cmdAction.ForeColor = System.Drawing.SystemColors.ControlText;
            cmdAction.Location = new System.Drawing.Point(620, 470);
            cmdAction.Name = "cmdAction";
            cmdAction.RightToLeft = RightToLeft.No;
            cmdAction.Size = new System.Drawing.Size(152, 32);
            cmdAction.TabIndex = 1;
            cmdAction.Text = "E&xit";
            cmdAction.UseVisualStyleBackColor = true;
            // 
            // txtTextFile
            // 
            txtTextFile.AcceptsReturn = true;
            txtTextFile.BackColor = System.Drawing.SystemColors.Window;
            txtTextFile.Cursor = Cursors.IBeam;
            txtTextFile.Font = new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            txtTextFile.ForeColor = System.Drawing.SystemColors.WindowText;
            txtTextFile.Location = new System.Drawing.Point(10, 10);
            txtTextFile.MaxLength = 0;
            txtTextFile.Multiline = true;
            txtTextFile.Name = "txtTextFile";
            txtTextFile.RightToLeft = RightToLeft.No;
            txtTextFile.ScrollBars = ScrollBars.Both;
            txtTextFile.Size = new System.Drawing.Size(762, 452);
            txtTextFile.TabIndex = 0;
            txtTextFile.Text = "txtTextFile";
            txtTextFile.WordWrap = false;
            // 
            // frmViewTextFile
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 14.0f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Control;
            ClientSize = new System.Drawing.Size(784, 508);
            Controls.Add(cmdAction);
            Controls.Add(txtTextFile);
            Cursor = Cursors.Default;
            Font = new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.Sizable;
            Location = new System.Drawing.Point(4, 24);
            MaximizeBox = true;
            MinimizeBox = true;
            Name = "frmViewTextFile";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "BacLink log";
            Load += new EventHandler(frmViewTextFile_Load);
            ResumeLayout(false);
            PerformLayout();
        }

        public ToolTip ToolTip1;
        public Button cmdAction;
        public TextBox txtTextFile;
    }
}
