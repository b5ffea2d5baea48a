using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using TorroTec;
using AMRIE.Library;

namespace BacLink
{
    [DesignerGenerated()]
    public partial class SampleIsolateDisplay : FormTemplate
    {

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SampleIsolateDisplay));
            MainSplitContainer = new SplitContainer();
            SampleDataGrid = new DoubleBufferedDataGridView();
            SampleDataGrid.Resize += DataGridResizeHandler;
            AntibioticDataGrid = new DoubleBufferedDataGridView();
            AntibioticDataGrid.Resize += DataGridResizeHandler;
            NextButton = new Button();
            NextButton.Click += NextButton_Click;
            Cancel_Button = new Button();
            Cancel_Button.Click += Cancel_Button_Click;
            ((System.ComponentModel.ISupportInitialize)MainSplitContainer).BeginInit();
            MainSplitContainer.Panel1.SuspendLayout();
            MainSplitContainer.Panel2.SuspendLayout();
            MainSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)SampleDataGrid).BeginInit();
            ((System.ComponentModel.ISupportInitialize)AntibioticDataGrid).BeginInit();
            SuspendLayout();
            // 
            // MainSplitContainer
            // 
            MainSplitContainer.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            MainSplitContainer.Location = new System.Drawing.Point(12, 12);
            MainSplitContainer.Name = "MainSplitContainer";
            MainSplitContainer.Orientation = Orientation.Horizontal;
            // 
            // MainSplitContainer.Panel1
            // 
            MainSplitContainer.Panel1.Controls.Add(SampleDataGrid);
            MainSplitContainer.Panel1MinSize = 100;
            // 
            // MainSplitContainer.Panel2
            // 
            MainSplitContainer.Panel2.Controls.Add(AntibioticDataGrid);
            MainSplitContainer.Panel2MinSize = 75;
            MainSplitContainer.Size = new System.Drawing.Size(659, 437);
            MainSplitContainer.SplitterDistance = 336;
            MainSplitContainer.TabIndex = 36;
            // 
            // SampleDataGrid
            // 
            SampleDataGrid.AllowUserToAddRows = false;
            SampleDataGrid.AllowUserToDeleteRows = false;
            SampleDataGrid.AllowUserToResizeRows = false;
            DataGridViewCellStyle DataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            SampleDataGrid.AlternatingRowsDefaultCellStyle = DataGridViewCellStyle2;
            SampleDataGrid.CausesValidation = false;
            SampleDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            SampleDataGrid.Dock = DockStyle.Fill;
            SampleDataGrid.EditMode = DataGridViewEditMode.EditOnEnter;
            SampleDataGrid.Location = new System.Drawing.Point(0, 0);
            SampleDataGrid.MultiSelect = false;
            SampleDataGrid.Name = "SampleDataGrid";
            SampleDataGrid.ReadOnly = true;
            SampleDataGrid.RowHeadersVisible = false;
            SampleDataGrid.ScrollBars = ScrollBars.Vertical;
            SampleDataGrid.Size = new System.Drawing.Size(659, 336);
            SampleDataGrid.TabIndex = 0;
            // 
            // AntibioticDataGrid
            // 
            AntibioticDataGrid.AllowUserToAddRows = false;
            AntibioticDataGrid.AllowUserToDeleteRows = false;
            AntibioticDataGrid.AllowUserToResizeRows = false;
            DataGridViewCellStyle DataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            AntibioticDataGrid.AlternatingRowsDefaultCellStyle = DataGridViewCellStyle1;
            AntibioticDataGrid.CausesValidation = false;
            AntibioticDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            AntibioticDataGrid.ColumnHeadersVisible = false;
            AntibioticDataGrid.Dock = DockStyle.Fill;
            AntibioticDataGrid.EditMode = DataGridViewEditMode.EditOnEnter;
            AntibioticDataGrid.Location = new System.Drawing.Point(0, 0);
            AntibioticDataGrid.MultiSelect = false;
            AntibioticDataGrid.Name = "AntibioticDataGrid";
            AntibioticDataGrid.ReadOnly = true;
            AntibioticDataGrid.RowHeadersVisible = false;
            AntibioticDataGrid.ScrollBars = ScrollBars.None;
            AntibioticDataGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            AntibioticDataGrid.Size = new System.Drawing.Size(659, 97);
            AntibioticDataGrid.TabIndex = 35;
            // 
            // NextButton
            // 
            NextButton.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            NextButton.Location = new System.Drawing.Point(467, 455);
            NextButton.Name = "NextButton";
            NextButton.Size = new System.Drawing.Size(99, 23);
            NextButton.TabIndex = 37;
            NextButton.Text = "&Next";
            NextButton.UseVisualStyleBackColor = true;
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            Cancel_Button.Location = new System.Drawing.Point(572, 455);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(99, 23);
            Cancel_Button.TabIndex = 38;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // SampleIsolateDisplay
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(683, 490);
            Controls.Add(Cancel_Button);
            Controls.Add(NextButton);
            Controls.Add(MainSplitContainer);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MinimumSize = new System.Drawing.Size(601, 311);
            Name = "SampleIsolateDisplay";
            Text = "Isolates";
            MainSplitContainer.Panel1.ResumeLayout(false);
            MainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)MainSplitContainer).EndInit();
            MainSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)SampleDataGrid).EndInit();
            ((System.ComponentModel.ISupportInitialize)AntibioticDataGrid).EndInit();
            Load += LoadForm;
            ResumeLayout(false);
        }

        internal SplitContainer MainSplitContainer;
        internal Button NextButton;
        internal Button Cancel_Button;
        internal DoubleBufferedDataGridView SampleDataGrid;
        internal DoubleBufferedDataGridView AntibioticDataGrid;
    }
}
