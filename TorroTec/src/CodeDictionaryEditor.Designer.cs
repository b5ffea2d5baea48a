using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace TorroTec
{
    public partial class CodeDictionaryEditor : FormTemplate
    {

        // Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing && components is object)
            {
                components.Dispose();
            }

            base.Dispose(Disposing);
        }

        // Required by the Windows Form Designer
        private IContainer components;
        public ToolTip ToolTip1;
        private Button _DeleteButton;

        public virtual Button DeleteButton
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _DeleteButton;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_DeleteButton != null)
                {
                    _DeleteButton.Click -= DeleteButton_Click;
                }

                _DeleteButton = value;
                if (_DeleteButton != null)
                {
                    _DeleteButton.Click += DeleteButton_Click;
                }
            }
        }

        private Button _ExitButton;

        public virtual Button ExitButton
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _ExitButton;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ExitButton = value;
            }
        }

        private Button _SaveChangesButton;

        public virtual Button SaveChangesButton
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _SaveChangesButton;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_SaveChangesButton != null)
                {
                    _SaveChangesButton.Click -= SaveChangesButton_Click;
                }

                _SaveChangesButton = value;
                if (_SaveChangesButton != null)
                {
                    _SaveChangesButton.Click += SaveChangesButton_Click;
                }
            }
        }

        internal DoubleBufferedDataGridView TableDisplayGrid;
        internal Button EditButton;
        internal Button EditTableButton;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this._DeleteButton = new System.Windows.Forms.Button();
            this._DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
            this.TableDisplayGrid = new TorroTec.DoubleBufferedDataGridView();
            this.TableDisplayGrid.Resize += new System.EventHandler(this.GridResized);
            this._ExitButton = new System.Windows.Forms.Button();
            this._SaveChangesButton = new System.Windows.Forms.Button();
            this._SaveChangesButton.Click += new System.EventHandler(this.SaveChangesButton_Click);
            this.EditButton = new System.Windows.Forms.Button();
            this.EditButton.Click += new System.EventHandler(this.EditButton_Click);
            this.EditTableButton = new System.Windows.Forms.Button();
            this.EditTableButton.Click += new System.EventHandler(this.EditTableButton_Click);
            ((System.ComponentModel.ISupportInitialize)this.TableDisplayGrid).BeginInit();
            this.SuspendLayout();
            // 
            // DeleteButton
            // 
            this._DeleteButton.BackColor = System.Drawing.SystemColors.Control;
            this._DeleteButton.Cursor = System.Windows.Forms.Cursors.Default;
            this._DeleteButton.Font = this.Font;
            this._DeleteButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this._DeleteButton.Location = new System.Drawing.Point(12, 11);
            this._DeleteButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._DeleteButton.Name = "_DeleteButton";
            this._DeleteButton.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._DeleteButton.Size = new System.Drawing.Size(90, 23);
            this._DeleteButton.TabIndex = 1;
            this._DeleteButton.Text = "&Delete";
            this._DeleteButton.UseVisualStyleBackColor = true;
            // 
            // TableDisplayGrid
            // 
            this.TableDisplayGrid.AllowUserToResizeRows = false;
            this.TableDisplayGrid.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            // Not sized by cells: Mono cannot bind a table with rows to such a grid; GridResized sets the widths.
            this.TableDisplayGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
            this.TableDisplayGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.TableDisplayGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.TableDisplayGrid.Location = new System.Drawing.Point(12, 39);
            this.TableDisplayGrid.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.TableDisplayGrid.MultiSelect = false;
            this.TableDisplayGrid.Name = "TableDisplayGrid";
            this.TableDisplayGrid.RowHeadersVisible = false;
            this.TableDisplayGrid.RowTemplate.Height = 24;
            this.TableDisplayGrid.Size = new System.Drawing.Size(680, 341);
            this.TableDisplayGrid.TabIndex = 0;
            // 
            // ExitButton
            // 
            this._ExitButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this._ExitButton.BackColor = System.Drawing.SystemColors.Control;
            this._ExitButton.Cursor = System.Windows.Forms.Cursors.Default;
            this._ExitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._ExitButton.Font = this.Font;
            this._ExitButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ExitButton.Location = new System.Drawing.Point(609, 11);
            this._ExitButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._ExitButton.Name = "_ExitButton";
            this._ExitButton.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._ExitButton.Size = new System.Drawing.Size(83, 23);
            this._ExitButton.TabIndex = 5;
            this._ExitButton.Text = "E&xit";
            this._ExitButton.UseVisualStyleBackColor = true;
            // 
            // SaveChangesButton
            // 
            this._SaveChangesButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this._SaveChangesButton.BackColor = System.Drawing.SystemColors.Control;
            this._SaveChangesButton.Cursor = System.Windows.Forms.Cursors.Default;
            this._SaveChangesButton.Font = this.Font;
            this._SaveChangesButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this._SaveChangesButton.Location = new System.Drawing.Point(520, 11);
            this._SaveChangesButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._SaveChangesButton.Name = "_SaveChangesButton";
            this._SaveChangesButton.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._SaveChangesButton.Size = new System.Drawing.Size(83, 23);
            this._SaveChangesButton.TabIndex = 4;
            this._SaveChangesButton.Text = "&Save";
            this._SaveChangesButton.UseVisualStyleBackColor = true;
            // 
            // EditButton
            // 
            this.EditButton.Location = new System.Drawing.Point(108, 11);
            this.EditButton.Name = "EditButton";
            this.EditButton.Size = new System.Drawing.Size(94, 23);
            this.EditButton.TabIndex = 2;
            this.EditButton.Text = "&Edit";
            this.EditButton.UseVisualStyleBackColor = true;
            // 
            // EditTableButton
            // 
            this.EditTableButton.Location = new System.Drawing.Point(208, 11);
            this.EditTableButton.Name = "EditTableButton";
            this.EditTableButton.Size = new System.Drawing.Size(121, 23);
            this.EditTableButton.TabIndex = 3;
            this.EditTableButton.Text = "Edit table";
            this.EditTableButton.UseVisualStyleBackColor = true;
            // 
            // CodeDictionaryEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this._ExitButton;
            this.ClientSize = new System.Drawing.Size(704, 391);
            this.Controls.Add(this.EditTableButton);
            this.Controls.Add(this.EditButton);
            this.Controls.Add(this.TableDisplayGrid);
            this.Controls.Add(this._DeleteButton);
            this.Controls.Add(this._ExitButton);
            this.Controls.Add(this._SaveChangesButton);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Font = this.Font;
            this.Location = new System.Drawing.Point(3, 22);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(306, 247);
            this.Name = "CodeDictionaryEditor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Code dictionary";
            ((System.ComponentModel.ISupportInitialize)this.TableDisplayGrid).EndInit();
            this.Load += LoadForm;
            this.FormClosing += this.PreventUnintentionalClose;
            this.ResumeLayout(false);
        }
    }
}
