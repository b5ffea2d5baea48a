/*
 * Shows the given worksheet names in a drop-down list and preselects the caller's earlier choice
 * when it matches one, ignoring case, or else the first name. The OK handler sets the dialog
 * result to OK, and RetrieveFormOptions then reads the chosen name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace BacLink
{
	public partial class ExcelSheetSelection : TorroTec.FormTemplate
	{
		public ExcelSheetSelection(List<string> availableWorksheets, string userSelection = "")
		{
			InitializeComponent();

			WorksheetComboBox.Items.AddRange(availableWorksheets.ToArray());
			if (availableWorksheets.Count > 0)
			{
				if ((string.IsNullOrWhiteSpace(userSelection) || !(availableWorksheets.Contains(userSelection, StringComparer.InvariantCultureIgnoreCase))))
				{
					WorksheetComboBox.SelectedIndex = 0;
				}
				else
				{
					// Matching ignores case, so a selection of "summary" against ["Data",
					// "Summary"] selects index 1.
					WorksheetComboBox.SelectedIndex = availableWorksheets.FindIndex(w => string.Equals(w, userSelection, StringComparison.InvariantCultureIgnoreCase));
				}
			}
		}


		private void OK_Button_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}


		public string RetrieveFormOptions()
		{
			return WorksheetComboBox.SelectedItem.ToString().Trim();
		}
	}
}
