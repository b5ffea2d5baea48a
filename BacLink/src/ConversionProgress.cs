/*
 * A Windows Forms progress window for a conversion run. Its public handlers are attached to
 * ImportRoutines and CodeLogging events and are called from outside the UI thread, so each one
 * runs its update on the UI thread: with Invoke, or with BeginInvoke in the two handlers that
 * hold a lock, which the UI thread also takes when the window is shown. Messages that arrive
 * while the window is hidden are buffered and shown once it becomes visible. Unrecognised local
 * codes are counted in a nested dictionary and mirrored into two DataTables bound to the grids.
 * Confirming cancellation detaches every handler and sets the global cancel flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using TorroTec;
using TorroTec.TorroTec_Resources;

namespace BacLink
{
	[DesignerGenerated]
	public class ConversionProgress : FormTemplate
	{
		internal Button Cancel_Button;
		internal DoubleBufferedDataGridView CodePreviewDataGridView;
		internal DoubleBufferedDataGridView NewCodesDataGridView;
		internal TextBox OutputMessageTextBox;
		internal Panel MainPanel;
		internal StatusStrip UpperLeftStatusBar;
		internal ToolStripStatusLabel IsolatesLabel;
		internal ToolStripStatusLabel IsolateCountLabel;
		internal CheckBox ShowNewlyFoundCodesCheckbox;
		internal ToolStripStatusLabel Separator0;
		internal ToolStripStatusLabel ConversionDuration;
		internal ToolStripStatusLabel Separator1;
		internal ToolStripProgressBar ConversionProgressMeter;
		internal ToolStripStatusLabel ProgressPercentageLabel;

		/// <summary>
		/// Hooks Load, VisibleChanged and FormClosing last, after all controls are built.
		/// </summary>
		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			DataGridViewCellStyle previewAlternatingRowStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle newCodesAlternatingRowStyle = new DataGridViewCellStyle();
			Cancel_Button = new Button();
			Cancel_Button.Click += Cancel_Button_Click;
			CodePreviewDataGridView = new DoubleBufferedDataGridView();
			CodePreviewDataGridView.Resize += CodePreviewGridResized;
			NewCodesDataGridView = new DoubleBufferedDataGridView();
			NewCodesDataGridView.Resize += NewCodeGridResized;
			OutputMessageTextBox = new TextBox();
			MainPanel = new Panel();
			UpperLeftStatusBar = new StatusStrip();
			IsolatesLabel = new ToolStripStatusLabel();
			IsolateCountLabel = new ToolStripStatusLabel();
			Separator0 = new ToolStripStatusLabel();
			ConversionDuration = new ToolStripStatusLabel();
			Separator1 = new ToolStripStatusLabel();
			ConversionProgressMeter = new ToolStripProgressBar();
			ProgressPercentageLabel = new ToolStripStatusLabel();
			ShowNewlyFoundCodesCheckbox = new CheckBox();
			((ISupportInitialize)CodePreviewDataGridView).BeginInit();
			((ISupportInitialize)NewCodesDataGridView).BeginInit();
			MainPanel.SuspendLayout();
			UpperLeftStatusBar.SuspendLayout();
			SuspendLayout();
			Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Cancel_Button.Location = new Point(493, 440);
			Cancel_Button.Name = "Cancel_Button";
			Cancel_Button.Size = new Size(152, 23);
			Cancel_Button.TabIndex = 33;
			Cancel_Button.Text = "&Cancel";
			Cancel_Button.UseVisualStyleBackColor = true;
			CodePreviewDataGridView.AllowUserToAddRows = false;
			CodePreviewDataGridView.AllowUserToDeleteRows = false;
			CodePreviewDataGridView.AllowUserToResizeColumns = false;
			CodePreviewDataGridView.AllowUserToResizeRows = false;
			previewAlternatingRowStyle.BackColor = SystemColors.Control;
			CodePreviewDataGridView.AlternatingRowsDefaultCellStyle = previewAlternatingRowStyle;
			CodePreviewDataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			CodePreviewDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			CodePreviewDataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
			CodePreviewDataGridView.Location = new Point(3, 148);
			CodePreviewDataGridView.Name = "CodePreviewDataGridView";
			CodePreviewDataGridView.ReadOnly = true;
			CodePreviewDataGridView.RowHeadersVisible = false;
			CodePreviewDataGridView.ScrollBars = ScrollBars.Vertical;
			CodePreviewDataGridView.Size = new Size(627, 131);
			CodePreviewDataGridView.TabIndex = 31;
			NewCodesDataGridView.AllowUserToAddRows = false;
			NewCodesDataGridView.AllowUserToDeleteRows = false;
			NewCodesDataGridView.AllowUserToResizeRows = false;
			newCodesAlternatingRowStyle.BackColor = SystemColors.Control;
			NewCodesDataGridView.AlternatingRowsDefaultCellStyle = newCodesAlternatingRowStyle;
			NewCodesDataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			NewCodesDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			NewCodesDataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
			NewCodesDataGridView.Location = new Point(3, 3);
			NewCodesDataGridView.Name = "NewCodesDataGridView";
			NewCodesDataGridView.ReadOnly = true;
			NewCodesDataGridView.RowHeadersVisible = false;
			NewCodesDataGridView.Size = new Size(627, 139);
			NewCodesDataGridView.TabIndex = 30;
			OutputMessageTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			OutputMessageTextBox.BackColor = Color.White;
			OutputMessageTextBox.CausesValidation = false;
			OutputMessageTextBox.Cursor = Cursors.Default;
			OutputMessageTextBox.Font = new Font("Arial", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			OutputMessageTextBox.ForeColor = SystemColors.ControlText;
			OutputMessageTextBox.HideSelection = false;
			OutputMessageTextBox.Location = new Point(3, 285);
			OutputMessageTextBox.Multiline = true;
			OutputMessageTextBox.Name = "OutputMessageTextBox";
			OutputMessageTextBox.ReadOnly = true;
			OutputMessageTextBox.RightToLeft = RightToLeft.No;
			OutputMessageTextBox.ScrollBars = ScrollBars.Both;
			OutputMessageTextBox.Size = new Size(627, 121);
			OutputMessageTextBox.TabIndex = 29;
			OutputMessageTextBox.TabStop = false;
			MainPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			MainPanel.Controls.Add(NewCodesDataGridView);
			MainPanel.Controls.Add(CodePreviewDataGridView);
			MainPanel.Controls.Add(OutputMessageTextBox);
			MainPanel.Location = new Point(12, 25);
			MainPanel.Name = "MainPanel";
			MainPanel.Size = new Size(633, 409);
			MainPanel.TabIndex = 34;
			UpperLeftStatusBar.BackgroundImageLayout = ImageLayout.None;
			UpperLeftStatusBar.Dock = DockStyle.None;
			UpperLeftStatusBar.Items.AddRange(new ToolStripItem[] {IsolatesLabel, IsolateCountLabel, Separator0, ConversionDuration, Separator1, ConversionProgressMeter, ProgressPercentageLabel});
			UpperLeftStatusBar.Location = new Point(12, -1);
			UpperLeftStatusBar.Name = "UpperLeftStatusBar";
			UpperLeftStatusBar.Size = new Size(293, 22);
			UpperLeftStatusBar.SizingGrip = false;
			UpperLeftStatusBar.Stretch = false;
			UpperLeftStatusBar.TabIndex = 35;
			UpperLeftStatusBar.Text = "StatusStrip1";
			IsolatesLabel.Name = "IsolatesLabel";
			IsolatesLabel.Size = new Size(46, 17);
			IsolatesLabel.Text = "Isolates";
			IsolateCountLabel.Name = "IsolateCountLabel";
			IsolateCountLabel.Size = new Size(13, 17);
			IsolateCountLabel.Text = "0";
			Separator0.Name = "Separator0";
			Separator0.Size = new Size(16, 17);
			Separator0.Text = " | ";
			ConversionDuration.Name = "ConversionDuration";
			ConversionDuration.Size = new Size(60, 17);
			ConversionDuration.Text = "0 seconds";
			Separator1.Name = "Separator1";
			Separator1.Size = new Size(16, 17);
			Separator1.Text = " | ";
			ConversionProgressMeter.ForeColor = Color.Red;
			ConversionProgressMeter.Name = "ConversionProgressMeter";
			ConversionProgressMeter.Size = new Size(100, 16);
			ConversionProgressMeter.Style = ProgressBarStyle.Continuous;
			ProgressPercentageLabel.Name = "ProgressPercentageLabel";
			ProgressPercentageLabel.Size = new Size(23, 17);
			ProgressPercentageLabel.Text = "0%";
			ShowNewlyFoundCodesCheckbox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			ShowNewlyFoundCodesCheckbox.AutoSize = true;
			ShowNewlyFoundCodesCheckbox.Checked = true;
			ShowNewlyFoundCodesCheckbox.CheckState = CheckState.Checked;
			ShowNewlyFoundCodesCheckbox.Location = new Point(12, 444);
			ShowNewlyFoundCodesCheckbox.Name = "ShowNewlyFoundCodesCheckbox";
			ShowNewlyFoundCodesCheckbox.Size = new Size(148, 17);
			ShowNewlyFoundCodesCheckbox.TabIndex = 36;
			ShowNewlyFoundCodesCheckbox.Text = "Show newly-found codes.";
			ShowNewlyFoundCodesCheckbox.UseVisualStyleBackColor = true;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(657, 475);
			Controls.Add(ShowNewlyFoundCodesCheckbox);
			Controls.Add(UpperLeftStatusBar);
			Controls.Add(MainPanel);
			Controls.Add(Cancel_Button);
			MinimumSize = new Size(448, 468);
			Name = "ConversionProgress";
			Text = "Conversion in progress...";
			((ISupportInitialize)CodePreviewDataGridView).EndInit();
			((ISupportInitialize)NewCodesDataGridView).EndInit();
			MainPanel.ResumeLayout(false);
			MainPanel.PerformLayout();
			UpperLeftStatusBar.ResumeLayout(false);
			UpperLeftStatusBar.PerformLayout();
			Load += LoadForm;
			VisibleChanged += PrintPrevisibleMessages;
			FormClosing += AskBeforeClosing;
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// These names become the DataTable column names, so lookups by name must use these exact
		/// strings.
		/// </summary>
		private static class CodeTableColumns
		{
			public static string CodeType { get; private set; } = "CodeType";

			public static string DistinctCount { get; private set; } = "DistinctCount";

			public static string TotalOccurrences { get; private set; } = "TotalOccurrences";

		}

		/// <summary>
		/// CodeType reuses the codes-table name, so both tables share one column name for the
		/// field.
		/// </summary>
		private static class PreviewTableColumns
		{
			public static string CodeType { get; private set; } = CodeTableColumns.CodeType;

			public static string LocalCode { get; private set; } = "LocalCode";

			public static string SpecimenNumber { get; private set; } = "SpecimenNumber";

			public static string PatientID { get; private set; } = "PatientID";

		}

		/// <summary>
		/// The outer key is the translated field name and the inner key is the local code, mapped
		/// to how often it was seen. Both count columns are derived from this dictionary.
		/// </summary>
		private Dictionary<string, Dictionary<string, long>> UndefinedCodeCounts { get; set; } = new Dictionary<string, Dictionary<string, long>>();


		private DataTable CodesDataTable { get; set; } = new DataTable();


		private DataTable CodePreviewDataTable { get; set; } = new DataTable();


		/// <summary>
		/// Holds messages received while the form is hidden until ConversionMessageHandler next
		/// runs while it is visible.
		/// </summary>
		private readonly StringBuilder _previsibleMessages = new StringBuilder();

		private readonly object _syncObject = new object();


		/// <summary>
		/// The grids' Resize handlers can fire while InitializeComponent sets sizes, before any
		/// columns exist. They do nothing until the constructor has bound the tables.
		/// </summary>
		private bool Initialized { get; set; } = false;


		/// <summary>
		/// Set once the user confirms cancelling, so AskBeforeClosing lets the form close without
		/// asking again.
		/// </summary>
		private bool UserCanceledNormally { get; set; } = false;


		/// <summary>
		/// Set by callers. When true, Cancel does nothing and closing is never questioned.
		/// </summary>
		public bool ConversionCompleted { get; set; } = false;


		public ConversionProgress()
		{
			InitializeComponent();
			var SampleDataAugmentation0 = NewCodesDataGridView;
			DataTable NewCodeTable = CodesDataTable;
			NewCodeTable.Columns.Add(CodeTableColumns.CodeType, typeof(string));
			NewCodeTable.Columns.Add(CodeTableColumns.DistinctCount, typeof(long));
			NewCodeTable.Columns.Add(CodeTableColumns.TotalOccurrences, typeof(long));
			// The key on CodeType lets HandleNewCodeEvent use Rows.Contains and Rows.Find with the
			// field name.
			NewCodeTable.PrimaryKey = new DataColumn[] {NewCodeTable.Columns[0]};
			// Binding after the columns are added makes the grid generate its columns in the same
			// order, so indexes 0 to 2 here match the table.
			SampleDataAugmentation0.DataSource = CodesDataTable;
			SampleDataAugmentation0.Columns[0].HeaderText = Resources.CodeType;
			SampleDataAugmentation0.Columns[1].HeaderText = Resources.DistinctCount;
			SampleDataAugmentation0.Columns[2].HeaderText = Resources.TotalOccurrences;
			var SampleDataAugmentation1 = CodePreviewDataGridView;
			DataTable NewCodePreviewTable = CodePreviewDataTable;
			NewCodePreviewTable.Columns.Add(PreviewTableColumns.CodeType, typeof(string));
			NewCodePreviewTable.Columns.Add(PreviewTableColumns.LocalCode, typeof(string));
			NewCodePreviewTable.Columns.Add(PreviewTableColumns.SpecimenNumber, typeof(string));
			NewCodePreviewTable.Columns.Add(PreviewTableColumns.PatientID, typeof(string));
			SampleDataAugmentation1.DataSource = CodePreviewDataTable;
			SampleDataAugmentation1.Columns[0].HeaderText = Resources.CodeType;
			SampleDataAugmentation1.Columns[1].HeaderText = Resources.LocalCode;
			SampleDataAugmentation1.Columns[2].HeaderText = Resources.SpecimenNumber;
			// The PatientID column is headed with the IdentificationNumber resource.
			SampleDataAugmentation1.Columns[3].HeaderText = Resources.IdentificationNumber;
			Initialized = true;
		}

		private void LoadForm(object s, EventArgs e)
		{
			// Resizes that fired before Initialized was set were ignored, so the columns are sized
			// here once.
			NewCodeGridResized(NewCodesDataGridView, new EventArgs());
			CodePreviewGridResized(CodePreviewDataGridView, new EventArgs());
			Activate();
			Globals.ConversionProgressLoadCompleted = true;
		}

		protected override void ApplyTranslations()
		{
			Text = TorroTec.Properties.Resources.NonTranslatedResources.BacLink_SoftwareTitle + TextConstants.HyphenSpacer + Resources.ConversionInProgress;
			Cancel_Button.Text = Resources.Cancel1;
			IsolatesLabel.Text = Resources.Isolates;
			ShowNewlyFoundCodesCheckbox.Text = Resources.ShowNewlyFoundCodes;
		}

		/// <summary>
		/// Only appends to the buffer, with no lock and no visibility check. The text appears on
		/// the next visible ConversionMessageHandler call.
		/// </summary>
		public void AcceptPrevisibleMessage(string previsibleMessage)
		{
			_previsibleMessages.AppendLine(previsibleMessage);
		}

		/// <summary>
		/// The buffer is flushed before the new message so the original order is kept. An empty or
		/// whitespace message only flushes the buffer. BeginInvoke queues the update on the UI
		/// thread, so the lock is not held while it runs.
		/// </summary>
		public void ConversionMessageHandler(string displayMessage)
		{
			lock (_syncObject)
			{
				if (Visible)
				{
					OutputMessageTextBox.BeginInvoke((Action)delegate
					{
						// Past 30000 characters the box is cleared entirely rather than trimmed,
						// so earlier messages also drop out of GenerateMessageLog.
						if (OutputMessageTextBox.Text.Length > 30000)
						{
							OutputMessageTextBox.Clear();
						}
						if (_previsibleMessages.Length > 0)
						{
							OutputMessageTextBox.AppendText(_previsibleMessages + "\r\n");
							_previsibleMessages.Clear();
						}
						if (!string.IsNullOrWhiteSpace(displayMessage))
						{
							OutputMessageTextBox.AppendText(displayMessage + "\r\n");
						}
					});
				}
				else
				{
					_previsibleMessages.AppendLine(displayMessage);
				}
			}
		}

		/// <summary>
		/// Runs on every visibility change. Only when the form becomes visible does it pass an
		/// empty message, which flushes the buffer without adding a line.
		/// </summary>
		private void PrintPrevisibleMessages(object s, EventArgs e)
		{
			var currentForm = (ConversionProgress)s;
			if (currentForm.Visible)
			{
				ConversionMessageHandler(string.Empty);
			}
		}

		/// <summary>
		/// BeginInvoke queues the delegate on the UI thread, so the lock is not held while it runs.
		/// While the form is hidden, codes are neither counted nor previewed.
		/// </summary>
		public void HandleNewCodeEvent(string variableName, string localCode, string specNum, string patientID)
		{
			lock (_syncObject)
			{
				NewCodesDataGridView.BeginInvoke((Action)delegate
				{
					if (Visible)
					{
						// Upper-cased field names that match the ward, specimen type, test method
						// or test guideline constants become readable names before
						// DynamicTranslator translates them.
						if ((variableName.ToUpperInvariant() ?? "") == (CommonFields.Location.Ward ?? ""))
						{
							variableName = "Location";
						}
						else 
						{
							if ((variableName.ToUpperInvariant() ?? "") == (CommonFields.Specimen.SpecimenType ?? ""))
							{
								variableName = "Specimen type";
							}
							else 
							{
								if ((variableName.ToUpperInvariant() ?? "") == (CommonFields.Microbiology.TestMethod ?? ""))
								{
									variableName = "Antibiotic test method";
								}
								else if ((variableName.ToUpperInvariant() ?? "") == (CommonFields.Microbiology.TestGuideline ?? ""))
								{
									variableName = "Antibiotic test guideline";
								}
							}
						}
						variableName = DynamicTranslator.DataField(variableName);
						// Stays true only on the first sighting of a code under its field; only
						// first sightings reach the preview grid.
						bool newCodeHasOccurred = true;
						if (!UndefinedCodeCounts.ContainsKey(variableName))
						{
							var newCountDictionary = new Dictionary<string, long>
							{
								{ localCode, 1L }
							};
							UndefinedCodeCounts.Add(variableName, newCountDictionary);
						}
						else if (!UndefinedCodeCounts[variableName].ContainsKey(localCode))
						{
							UndefinedCodeCounts[variableName].Add(localCode, 1L);
						}
						else
						{
							var cdt = UndefinedCodeCounts[variableName];
							cdt[localCode] = cdt[localCode] + 1L;
							newCodeHasOccurred = false;
						}
						bool rowExists = false;
						DataRow actionRow;
						if (CodesDataTable.Rows.Contains(variableName))
						{
							actionRow = CodesDataTable.Rows.Find(variableName);
							rowExists = true;
						}
						else
						{
							actionRow = CodesDataTable.NewRow();
							actionRow[0] = variableName;
						}
						// For example, a field with code A seen three times and code B once gets
						// DistinctCount 2 and TotalOccurrences 4.
						actionRow[1] = UndefinedCodeCounts[variableName].Count;
						actionRow[2] = UndefinedCodeCounts[variableName].Sum(kvp2 => kvp2.Value);
						if (!rowExists)
						{
							CodesDataTable.Rows.Add(actionRow);
						}
						// The checkbox is read when a code is first seen, so codes first seen
						// while it is unchecked never appear in the preview later.
						if (newCodeHasOccurred && ShowNewlyFoundCodesCheckbox.Checked)
						{
							var newPreviewRow = CodePreviewDataTable.NewRow();
							newPreviewRow[PreviewTableColumns.CodeType] = variableName;
							newPreviewRow[PreviewTableColumns.LocalCode] = localCode;
							newPreviewRow[PreviewTableColumns.SpecimenNumber] = specNum;
							newPreviewRow[PreviewTableColumns.PatientID] = patientID;
							// The newest code goes on top. When a 101st row appears, index 100,
							// the oldest, is removed, capping the preview at 100 rows.
							CodePreviewDataTable.Rows.InsertAt(newPreviewRow, 0);
							if (CodePreviewDataTable.Rows.Count > 100)
							{
								CodePreviewDataTable.Rows.RemoveAt(100);
							}
						}
					}
				});
			}
		}

		public void HandleProgressUpdate(int percentCompleted)
		{
			if (Visible)
			{
				OutputMessageTextBox.Invoke((Action)delegate
				{
					// The value is clamped because the progress bar throws outside its default 0
					// to 100 range. It is written only when it changes, to avoid needless redraws.
					if (percentCompleted < 0)
					{
						percentCompleted = 0;
					}
					else if (percentCompleted > 100)
					{
						percentCompleted = 100;
					}
					if (ConversionProgressMeter.Value != percentCompleted)
					{
						ConversionProgressMeter.Value = percentCompleted;
						ProgressPercentageLabel.Text = $"{percentCompleted}%";
					}
				});
			}
		}

		public void HandleRowCountUpdate(long rowCount)
		{
			if (Visible)
			{
				OutputMessageTextBox.Invoke((Action)delegate
				{
					// A negative count blanks the label. The elapsed time from
					// Globals.ConversionTimer is refreshed on every count update.
					if (rowCount >= 0L)
					{
						IsolateCountLabel.Text = rowCount.ToString();
					}
					else
					{
						IsolateCountLabel.Text = string.Empty;
					}
					ConversionDuration.Text = Misc.FormatTimespan(Globals.ConversionTimer.Elapsed, true);
				});
			}
		}

		public void HandleShowWaitCursor()
		{
			if (Visible)
			{
				Invoke((Action)delegate
				{
					// Nothing in this form resets the cursor.
					Cursor = Cursors.WaitCursor;
				});
			}
		}

		public void GenerateMessageLog()
		{
			// This reads the text box directly, so the call belongs on the UI thread. Messages
			// still in the buffer are not written.
			string messageText = OutputMessageTextBox.Text;
			// The target path is ApplicationPath joined directly to the log file name. The
			// delegate writes the captured text to whatever temporary path WriteFileUnderLock
			// supplies.
			FileHelper.WriteFileUnderLock(Globals.ApplicationPath + Globals.BaclinkLogFileName, delegate (string temporaryFilePath) { File.WriteAllText(temporaryFilePath, messageText); });
		}

		private void NewCodeGridResized(object s, EventArgs e)
		{
			if (Initialized)
			{
				var grid = (DoubleBufferedDataGridView)s;
				int usableWidth = grid.GetUsableGridWidth();
				int col0Width = usableWidth / 2;
				int col1Width = usableWidth / 4;
				// The remainder goes to the last column so the widths always sum to the usable
				// width, for example 601 gives 300, 150 and 151.
				int col2Width = usableWidth - col0Width - col1Width;
				grid.Columns[0].Width = col0Width;
				grid.Columns[1].Width = col1Width;
				grid.Columns[2].Width = col2Width;
			}
		}

		private void CodePreviewGridResized(object s, EventArgs e)
		{
			if (Initialized)
			{
				var grid = (DoubleBufferedDataGridView)s;
				int usableWidth = grid.GetUsableGridWidth();
				int divFourth = usableWidth / 8;
				int divHalf = usableWidth / 4;
				int col0Width = divHalf;
				int col1Width = divHalf * 2;
				int col2Width = divFourth;
				// For example, a usable width of 800 gives 200, 400, 100 and 100, with the
				// rounding remainder in the last column.
				int col3Width = usableWidth - col0Width - col1Width - col2Width;
				grid.Columns[0].Width = col0Width;
				grid.Columns[1].Width = col1Width;
				grid.Columns[2].Width = col2Width;
				grid.Columns[3].Width = col3Width;
			}
		}

		private void Cancel_Button_Click(object sender, EventArgs e)
		{
			// Once the conversion has completed, Cancel does nothing and does not close the form.
			if (!ConversionCompleted)
			{
				ConfirmCancellationWithUser();
			}
		}

		private void AskBeforeClosing(object s, FormClosingEventArgs e)
		{
			// The question is skipped when the conversion has completed, the user has already
			// confirmed, or either global cancel flag is set. Otherwise any answer but Yes keeps
			// the form open.
			if (!ConversionCompleted && !UserCanceledNormally && !Globals.UserCancelConversion && !Globals.SystemCancelConversion && ConfirmCancellationWithUser() != DialogResult.Yes)
			{
				e.Cancel = true;
			}
		}

		private DialogResult ConfirmCancellationWithUser()
		{
			DialogResult dialogResult = MessageBox.Show(this, Resources.DoYouWantToCancelTheConversion, Resources.Cancel, MessageBoxButtons.YesNo);
			if (dialogResult == DialogResult.Yes)
			{
				// Detaching every handler, including the CodeLogging progress event, stops further
				// Invoke calls into this form before the global flag is raised.
				ImportRoutines.ConversionMessage -= ConversionMessageHandler;
				ImportRoutines.NewCode -= HandleNewCodeEvent;
				ImportRoutines.ConversionProgressUpdate -= HandleProgressUpdate;
				CodeLogging.ConversionProgressUpdate -= HandleProgressUpdate;
				ImportRoutines.ConversionRowCountUpdate -= HandleRowCountUpdate;
				ImportRoutines.ConversionShowWaitCursor -= HandleShowWaitCursor;
				UserCanceledNormally = true;
				Globals.UserCancelConversion = true;
			}
			return dialogResult;
		}
	}
}
