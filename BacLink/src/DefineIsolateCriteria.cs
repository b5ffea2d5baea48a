/*
 * Lets the user define or edit one isolate filter and stores it in Globals.Criteria. The caller
 * first calls InitializeForm, which builds the field table and picks the current field. Load then
 * shows one of three frames: a coded-value picker, an age range, or a date range. It fills the
 * value lists through ImportRoutines and looks for an existing criterion on the same field name;
 * if it finds one, the dialog switches to edit mode and prefills the controls. OK validates the
 * input and either overwrites that entry or appends a new slot. When an edit is left empty, OK
 * sets a removal flag, which the caller reads through RetrieveFormOptions after the dialog closes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using TorroTec;

namespace BacLink
{
	internal partial class DefineIsolateCriteria
	{
		/// <summary>
		/// Used both as the form's Name and as the module name passed to the error handler.
		/// </summary>
		const string ModuleName = "DefineIsolateCriteria";
		/// <summary>
		/// One-based field table built by PutDataFieldInfoInVariable; element 0 is left at its
		/// default and is never read by index here.
		/// </summary>
		private DataField[] _isolateCriteriaDataFields;
		/// <summary>
		/// Index into _isolateCriteriaDataFields of the field being filtered. It is also stored
		/// into each criterion's VariableFieldNumber.
		/// </summary>
		private int _currentFieldNumber;
		/// <summary>
		/// Set in Load to the field's dbName for every type except ANTIBIOTIC. It is compared
		/// against the organism and specimen-type names and passed to the value-list search.
		/// </summary>
		string _criteriaFieldName;
		/// <summary>
		/// Copied onto the Enabled state of all three Exclude radio buttons in Load.
		/// </summary>
		private bool _enableExcludeOption;
		/// <summary>
		/// True once Load has found an existing criterion for this field name. OK then writes into
		/// that slot instead of appending, and a failed validation does not shrink the array.
		/// </summary>
		private bool _editMode;
		/// <summary>
		/// Index in Globals.Criteria of the criterion being edited; stays 0 when adding.
		/// </summary>
		private int _currentCriterionNumber;
		/// <summary>
		/// Reset to false at the start of each OK press and set only when an edited criterion is
		/// left empty.
		/// </summary>
		private bool _removeThisCriterion;
        /// <summary>
        /// True while a debounced search is pending. Timer1_Tick runs the search and clears it;
        /// leaving the search box also clears it.
        /// </summary>
        bool _searchingText;
        DateTime _searchLastKeyStrokeTime;

        /// <summary>
        /// Both stay empty because they are readonly and never assigned. They are passed to every
        /// ImportRoutines list and search call.
        /// </summary>
        private readonly string[] _codeListCodes = Array.Empty<string>();
        private readonly string[] _codeListDescriptions = Array.Empty<string>();

		//***************************************************************************
		//This function redirects to main form's error handler.
		//***************************************************************************
		private void Cancel_Button_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Closes without writing anything to Globals.Criteria, so _removeThisCriterion keeps
			// its last value (false unless OK already set it).
			try
			{
				Close();
				return;
			}
			catch
			{
				// The VB Err object supplies the number and description passed on to the shared
				// handler.
				bool ErrorInFunction = false;
				MainModule.SystemErrorHandler(Information.Err().Number, Information.Err().Description, "cmdCancel_Click", ModuleName, false, ref ErrorInFunction);
			}
		}

        /// <summary>
        /// Must run before the form loads, because DefineIsolateCriteria_Load indexes
        /// _isolateCriteriaDataFields with _currentFieldNumber straight away.
        /// </summary>
        public void InitializeForm(ref string[] TheDataFieldNames, ref string[] TheDataFieldTypes, ref int[] TheDataFieldLengths, ref string[] TheDataFieldDescriptions, ref int CurrentFieldNumber, ref bool EnableExcludeOption)
        {
            // Only elements 1 through UBound of the caller's arrays are copied. The other three
            // arrays must be at least as long as the names array.
            PutDataFieldInfoInVariable(ref _isolateCriteriaDataFields, ref TheDataFieldNames, ref TheDataFieldTypes, ref TheDataFieldLengths, ref TheDataFieldDescriptions);
            _currentFieldNumber = CurrentFieldNumber;
            _enableExcludeOption = EnableExcludeOption;
        }


        /// <summary>
        /// Called by the owner after the dialog closes; true means the edited criterion was emptied
        /// and should be dropped.
        /// </summary>
        public void RetrieveFormOptions(ref bool RemoveThisCriterion)
		{
			RemoveThisCriterion = _removeThisCriterion;
		}

        protected override void ApplyTranslations()
        {
            Text = TorroTec.TorroTec_Resources.Resources.Isolates;
        }

        /// <summary>
        /// Has two modes. With loadFromListBox false, the typed code is looked up in the value
        /// list. With true, every selected list item is moved into the criteria list. List items
        /// are either a bare code or "code&lt;tab&gt;description", and criteria entries are always
        /// stored as "code&lt;tab&gt;description".
        /// </summary>
        private void AddTextCriterionToList(ref bool loadFromListBox)
		{
			int i;
			int ListBoxPos;
			string TheDescription = string.Empty;
			int SelectedTotal = 0;
			string TheValue;

			if (!loadFromListBox)
			{
				// The lookup compares case-insensitively and, on a match, replaces the typed text
				// with the list's own spelling of the code.
				TheValue = Strings.Trim(TextCriterionTextBox.Text);
				{
					var withBlock = TextValuesListBox;
					int loopTo = withBlock.Items.Count - 1;
					for (i = 0; i <= loopTo; i++)
					{
						// InStr is one-based and returns 0 when the item has no tab, so ListBoxPos
						// - 1 is the length of the code part.
						ListBoxPos = Strings.InStr(Convert.ToString(TextValuesListBox.Items[i]), "\t", CompareMethod.Binary);
						if (ListBoxPos == 0)
						{
							// An item without a tab is a bare code and must match the whole typed
							// value.
							if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(Strings.LCase(TheValue), Strings.LCase(TextValuesListBox.Items[i].ToString()), false)))
							{
								TheValue = Convert.ToString(TextValuesListBox.Items[i]);
								TheDescription = string.Empty;
								break;
							}
						}
						else if (Strings.LCase(TheValue) + "\t" == (Strings.LCase(Strings.Left(Convert.ToString(TextValuesListBox.Items[i]), Strings.Len(TheValue) + 1)) ?? ""))
						{
							TheValue = Strings.Left(Convert.ToString(TextValuesListBox.Items[i]), ListBoxPos - 1);
							TheDescription = Strings.Mid(Convert.ToString(TextValuesListBox.Items[i]), ListBoxPos + 1);
							break;
						}
					}
				}

				// Also runs when nothing matched, in which case the typed text is added with an
				// empty description. A blank value is ignored inside AddTextCriteria.
				AddTextCriteria(TheValue, TheDescription);
			}
			else
			{
				{
					var withBlock1 = TextValuesListBox;
					int loopTo1 = withBlock1.Items.Count - 1;
					for (i = 0; i <= loopTo1; i++)
					{
						// GetSelected is used because the value list allows MultiExtended
						// selection, so several items can be moved in one press.
						if (withBlock1.GetSelected(i))
						{
							SelectedTotal++;
							if (withBlock1.SelectedIndex >= 0)
							{
								ListBoxPos = Strings.InStr(Convert.ToString(TextValuesListBox.Items[i]), "\t", CompareMethod.Binary);
								if (ListBoxPos > 0)
								{
									TheValue = Strings.Left(Convert.ToString(TextValuesListBox.Items[i]), ListBoxPos - 1);
									TheDescription = Strings.Mid(Convert.ToString(TextValuesListBox.Items[i]), ListBoxPos + 1);
								}
								else
								{
									TheValue = Convert.ToString(TextValuesListBox.Items[i]);
								}

								AddTextCriteria(TheValue, TheDescription);
							}

							// Each moved item is deselected so a second press does not add it
							// again.
							withBlock1.SetSelected(i, false);
						}
					}
				}

				// When nothing is selected, the arrow button falls back to the typed code, which
				// is added as typed with no lookup or description.
				if (SelectedTotal == 0 && !string.IsNullOrWhiteSpace(TextCriterionTextBox.Text))
				{
					TheValue = TextCriterionTextBox.Text.Trim();
					AddTextCriteria(TheValue, TheDescription);
				}
			}

			// reset search box
			TextCriterionTextBox.Text = string.Empty;
			// Clearing the search box raises SearchValueTextBox_TextChanged, which runs the
			// value-list search again with an empty search text.
			SearchValueTextBox.Text = string.Empty;
		}

		/// <summary>
		/// Appends "value&lt;tab&gt;description", keeping the tab even when the description is
		/// empty, so OK can always split on it. Blank values are dropped, but duplicates are not
		/// checked, so the same code can be added twice.
		/// </summary>
		private void AddTextCriteria(string textValue, string textDescription)
		{
			if (!string.IsNullOrEmpty(textValue))
			{
				{
					var withBlock = TextCriteriaListBox;
					TextCriteriaListBox.Items.Add(textValue + "\t" + textDescription);
					withBlock.Refresh();
				}
			}
		}

		//***************************************************************************
		//This function puts the values in the dialog into a global variable.
		//If there is an error it will replace the redundant criterion with ""
		//***************************************************************************
		private void OkButton_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			int i;
			int ListBoxPos;
			int x = 0;

			// The first switch picks the target slot x and decides between writing, removing, or
			// closing. The second switch validates the input and fills that slot. Any validation
			// failure returns with the dialog still open.
			try
			{
				// Cleared on every press so a removal decision from an earlier press cannot carry
				// over.
				_removeThisCriterion = false;
				switch (_isolateCriteriaDataFields[_currentFieldNumber].dbType ?? "")
				{
					case "TEXT":
						{
							// The age field is a TEXT field but uses the range boxes instead of
							// the code list.
							if (_isolateCriteriaDataFields[_currentFieldNumber].dbName == (CommonFields.Origin.Age ?? ""))
							{
								if (_editMode)
								{
									x = _currentCriterionNumber;
									if (string.IsNullOrWhiteSpace(txtStartTextRange.Text) && string.IsNullOrWhiteSpace(txtEndTextRange.Text))
									{
										_removeThisCriterion = true;
									}
								}
								else if (!(string.IsNullOrWhiteSpace(txtStartTextRange.Text) && string.IsNullOrWhiteSpace(txtEndTextRange.Text)))
								{
									// there is a start or end age and this is a new criterion
									x = Information.UBound(Globals.Criteria, 1) + 1;
									// Appends one slot: with UBound 3, x becomes 4 and the array
									// grows to five elements.
									Array.Resize(ref Globals.Criteria, x + 1);
								}
								else
								{
									// nothing entered for a new criterion
									Close();
									return;
								}
							}
							else
							{
								if (_editMode)
								{
									x = _currentCriterionNumber;
									if (TextCriteriaListBox.Items.Count == 0)
									{
										_removeThisCriterion = true;
									}
								}
								else if (TextCriteriaListBox.Items.Count > 0)
								{
									// there is at least one text value, and this is a new criterion
									x = Information.UBound(Globals.Criteria, 1) + 1;
									Array.Resize(ref Globals.Criteria, x + 1);
								}
								else
								{
									// nothing entered for a new criterion
									Close();
									// A new criterion with no values closes the dialog without
									// changing Globals.Criteria.
									return;
								}
							}
							break;
						}

					case "DATE":
						{
							if (_editMode)
							{
								x = _currentCriterionNumber;
								if (string.IsNullOrWhiteSpace(StartDateCriterionTextBox.Text) && string.IsNullOrWhiteSpace(EndDateCriterionTextBox.Text))
								{
									_removeThisCriterion = true;
								}
							}
							else if (!(string.IsNullOrWhiteSpace(StartDateCriterionTextBox.Text) && string.IsNullOrWhiteSpace(EndDateCriterionTextBox.Text)))
							{
								// there is a date specified and this is a new criterion
								x = Information.UBound(Globals.Criteria, 1) + 1;
								Array.Resize(ref Globals.Criteria, x + 1);
							}
							else
							{
								// nothing entered for a new criterion
								Close();
								return;
							}
							break;
						}

					// For these types x stays 0 and the second switch has no matching work, so OK
					// only closes the dialog.
					case "ANTIBIOTIC":
					default:
						{
							break;
						}
				}

				// When the edit is being removed, nothing is written; the owner does the removal
				// after reading RetrieveFormOptions.
				if (!_removeThisCriterion)
				{
					// check for date-type criteria
					bool excludeField = false;
					switch (_isolateCriteriaDataFields[_currentFieldNumber].dbType ?? "")
					{
						case "ANTIBIOTIC":
						{
							break;
						}
						case "TEXT":
						{
							string TextCriteria;
							string TextCriteriaEnglish;
							if (_isolateCriteriaDataFields[_currentFieldNumber].dbName == (CommonFields.Origin.Age ?? ""))
							{
								// Ages may be entered as plain years or with a unit suffix,
								// e.g. '35', '34.9', '30d', '10w', '6m', '2y'.
								if (_isolateCriteriaDataFields[_currentFieldNumber].dbName == (CommonFields.Origin.Age ?? ""))
								{
									string textBoxValue;
									textBoxValue = Strings.Trim(txtStartTextRange.Text);

									// An empty start is stored as age "0", but the start box stays
									// empty. The display text then starts with the dash: an end of
									// 65 gives StartAge "0", EndAge "65" and display text "-65".
									if (string.IsNullOrEmpty(textBoxValue))
									{
										Globals.Criteria[x].StartAge = "0";
									}
									else
									{
										// CheckValidAge rewrites textBoxValue into its normalised
										// form, which is then put back into the box. For example,
										// "10W" becomes "10w" and "34.9" becomes "35".
										if (CheckValidAge(ref textBoxValue) == false)
										{
											Interaction.MsgBox(TorroTec.TorroTec_Resources.Resources.YouHaveNotEnteredAValidAge + "  " + TorroTec.TorroTec_Resources.Resources.PleaseReEnter, MsgBoxStyle.OkOnly, null);
											txtStartTextRange.Focus();
											// For a new criterion, shrinking to UBound removes the
											// slot appended above, leaving the array as it was. In
											// edit mode the entry keeps whatever was already
											// assigned before the failure.
											if (!_editMode)
											{
												// didn't make it so delete criteria
												Array.Resize(ref Globals.Criteria, Information.UBound(Globals.Criteria, 1));
											}
											return;
										}
										txtStartTextRange.Text = textBoxValue;
										Globals.Criteria[x].StartAge = txtStartTextRange.Text;
									}
									textBoxValue = Strings.Trim(txtEndTextRange.Text);
									if (string.IsNullOrEmpty(textBoxValue))
									{
										// An empty end becomes 150, the largest year count
										// CheckValidAge accepts.
										Globals.Criteria[x].EndAge = "150";
									}
									else
									{
										if (CheckValidAge(ref textBoxValue) == false)
										{
											Interaction.MsgBox(TorroTec.TorroTec_Resources.Resources.YouHaveNotEnteredAValidAge + "  " + TorroTec.TorroTec_Resources.Resources.PleaseReEnter, MsgBoxStyle.OkOnly, null);
											txtEndTextRange.Focus();
											if (!_editMode)
											{
												// didn't make it so delete criteria
												Array.Resize(ref Globals.Criteria, Information.UBound(Globals.Criteria, 1));
											}
											return;
										}
										txtEndTextRange.Text = textBoxValue;
										Globals.Criteria[x].EndAge = txtEndTextRange.Text;
									}
								}
								// Built from the box texts after normalisation, so the display
								// shows the cleaned values.
								TextCriteria = txtStartTextRange.Text + "-" + txtEndTextRange.Text;
								TextCriteriaEnglish = TextCriteria;
								if (optExclude3.Checked)
								{
									excludeField = true;
								}
							}
							else
							{
								string textValue = string.Empty;
								string valueDescription;
								// Becomes the stored TextValues list: it starts with a tab and
								// each value is followed by one. For example, codes A and B give
								// "<tab>A<tab>B<tab>". Load splits this string again and skips the
								// empty pieces.
								string TabChar = "\t";
								TextCriteria = string.Empty;
								TextCriteriaEnglish = string.Empty;

								{
									var withBlock1 = TextCriteriaListBox;
									int loopTo1 = withBlock1.Items.Count - 1;
									for (i = 0; i <= loopTo1; i++)
									{
										// Only the code before the tab is kept; the description
										// shown in the list is not stored in TextValues.
										ListBoxPos = Strings.InStr(Convert.ToString(TextCriteriaListBox.Items[i]), "\t", CompareMethod.Binary);
										if (ListBoxPos != 0)
										{
											textValue = Strings.Trim(Strings.Left(Convert.ToString(TextCriteriaListBox.Items[i]), ListBoxPos - 1));
										}
										else
										{
											textValue = Strings.Trim(Convert.ToString(TextCriteriaListBox.Items[i]));
										}

										TabChar = TabChar + textValue + "\t";

										// record English version if coded value
										if ((_criteriaFieldName ?? "") == (TorroTec.CommonFields.Specimen.SpecimenType ?? ""))
										{
											valueDescription = ImportRoutines.GetSpecimenCodeLanguage("ENGLISH", textValue);
										}
										else
										{
											valueDescription = textValue;
										}
										// separate by commas and wrap each value in quotes, doubling quotes within
										TextCriteria = TextCriteria + textValue.Quote(",", false, "\"\"");
										TextCriteriaEnglish = TextCriteriaEnglish + valueDescription.Quote(",", false, "\"\"");
										// The separator is added after every value except the
										// last, so two values produce one ", ".
										if (i != withBlock1.Items.Count - 1)
										{
											// not last item
											TextCriteria = TextCriteria + ", ";
											TextCriteriaEnglish = TextCriteriaEnglish + ", ";
										}
									}
								}

								// Overwrites any earlier list in this slot, so an edited criterion
								// holds exactly the entries now shown.
								Globals.Criteria[x].TextValues = TabChar;

								if (optExclude1.Checked)
								{
									excludeField = true;
								}
							}

							CommonCriteriaDefinitions(x, TextCriteria, TextCriteriaEnglish, excludeField);
							break;
						}

						case "DATE":
						{
							if (string.IsNullOrEmpty(Strings.Trim(StartDateCriterionTextBox.Text)))
							{
								// Year 100 marks an open start. Load recognises this year and
								// leaves the start box blank when editing.
								Globals.Criteria[x].StartDate = DateTime.Parse("0100-01-01");
							}
							else
							{
								// Information.IsDate and Conversions.ToDate both read the text
								// with the current culture.
								if (Information.IsDate(StartDateCriterionTextBox.Text) == false)
								{
									Interaction.MsgBox(TorroTec.TorroTec_Resources.Resources.YouHaveNotEnteredAValidDate + "  " + TorroTec.TorroTec_Resources.Resources.PleaseReEnter, MsgBoxStyle.OkOnly, null);
									StartDateCriterionTextBox.Focus();
									if (!_editMode)
									{
										// didn't make it so delete criteria
										Array.Resize(ref Globals.Criteria, Information.UBound(Globals.Criteria, 1));
									}

									return;
								}
								Globals.Criteria[x].StartDate = Conversions.ToDate(StartDateCriterionTextBox.Text);
							}

							if (string.IsNullOrEmpty(Strings.Trim(EndDateCriterionTextBox.Text)))
							{
								// Year 9999 marks an open end, which Load also shows as a blank
								// box.
								Globals.Criteria[x].EndDate = DateTime.Parse("9999-12-31");
							}
							else
							{
								if (Information.IsDate(EndDateCriterionTextBox.Text) == false)
								{
									Interaction.MsgBox(TorroTec.TorroTec_Resources.Resources.YouHaveNotEnteredAValidDate + "  " + TorroTec.TorroTec_Resources.Resources.PleaseReEnter, MsgBoxStyle.OkOnly, null);
									EndDateCriterionTextBox.Focus();
									if (!_editMode)
									{
										// didn't make it so delete criteria
										Array.Resize(ref Globals.Criteria, Information.UBound(Globals.Criteria, 1));
									}

									return;
								}
								Globals.Criteria[x].EndDate = Conversions.ToDate(EndDateCriterionTextBox.Text);
							}
							// Uses the raw box texts, so an open side shows as an empty string
							// next to the separator.
							string TextCriteria = StartDateCriterionTextBox.Text + " -- " + EndDateCriterionTextBox.Text;
							string TextCriteriaEnglish = TextCriteria;

							if (optExclude2.Checked)
							{
								excludeField = true;
							}

							CommonCriteriaDefinitions(x, TextCriteria, TextCriteriaEnglish, excludeField);
							break;
						}
					}
				}

				// Reached after a successful write or a removal decision; every validation failure
				// has already returned, leaving the dialog open.
				Close();
			}
			catch (Exception ex)
			{
				bool ErrorInFunction = false;
				// Any exception, including an overflow from CheckValidAge, goes to the shared
				// handler and the dialog stays open.
				MainModule.SystemErrorHandler(ex, "OkButton_Click", ModuleName, false, ref ErrorInFunction);
			}
		}

		private void CommonCriteriaDefinitions(int thisCriterionNumber, string displayText, string displayTextEnglish, bool exclude)
		{
			{
				// Works through a ref to the array element, so the assignments land in
				// Globals.Criteria itself.
				ref var withBlock = ref Globals.Criteria[thisCriterionNumber];
				if (exclude)
				{
					withBlock.ExcludeIsolate = true;
				}
				else
				{
					withBlock.ExcludeIsolate = false;
				}
				// Load uses this number to find the criterion again, by comparing the field names
				// at both indexes.
				withBlock.VariableFieldNumber = _currentFieldNumber;
				withBlock.DisplayText = displayText;
				withBlock.DisplayTextEnglish = displayTextEnglish;
			}
		}

		//***************************************************************************
		//This function makes sure that the entered age could work - needs lowercase.
		//***************************************************************************
		private bool CheckValidAge(ref string theAge)
		{
			// Reads the last character as the unit and the leading number as the amount.
			// Conversion.Val stops at the first non-numeric character, Convert.ToInt32 rounds half
			// to even, and Math.Abs drops a sign. So "10w" gives 10, "34.9" gives 35, "2.5" gives
			// 2 and "-5" gives 5. Text with no leading number reads as 0. A number beyond the
			// Int32 range throws, and OkButton_Click catches it.
			bool result = false;
			int ValueToUse;

			string THE_CONSTANT_UNIT = Strings.LCase(Strings.Right(theAge, 1));
			ValueToUse = Math.Abs(Convert.ToInt32(Conversion.Val(theAge)));
			switch (THE_CONSTANT_UNIT ?? "")
			{
				case "d":
					{
						// Day ages are accepted up to 60 and keep their "d" suffix.
						if (ValueToUse <= 60)
						{
							theAge = ValueToUse.ToString() + THE_CONSTANT_UNIT;
							result = true;
						}
						break;
					}

				case "m":
					{
						// Month ages are accepted up to 24 and keep their "m" suffix.
						if (ValueToUse <= 24)
						{
							theAge = ValueToUse.ToString() + THE_CONSTANT_UNIT;
							result = true;
						}
						break;
					}

				case "w":
					{
						// Exactly 52 weeks is rewritten as the plain year count "1"; 0 to 51 weeks
						// keep the "w" suffix. Anything above 52 is rejected.
						if (ValueToUse == 52)
						{
							theAge = "1";
							result = true;
						}
						else if (ValueToUse <= 51)
						{
							theAge = ValueToUse.ToString() + THE_CONSTANT_UNIT;
							result = true;
						}
						break;
					}

				case "y":
					{
						// Years are accepted up to 150 and stored without the "y", so "2y" becomes
						// "2".
						if (ValueToUse <= 150)
						{
							theAge = ValueToUse.ToString();
							result = true;
						}
						break;
					}

				default:
					{
						// Any other last character, including a digit, is treated as plain years
						// up to 150. For example, "abc" reads as 0 and is accepted as "0".
						if (ValueToUse <= 150)
						{
							theAge = ValueToUse.ToString();
							result = true;
						}
						break;
					}
			}
			return result;
		}

		/// <summary>
		/// Reloads the value list for the organism or specimen-type field, choosing the short or
		/// extended list from the checkbox state. A search already typed is then applied to the new
		/// list.
		/// </summary>
		private void UseExtendedListCheckbox_CheckStateChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			string ListType = string.Empty;

			if ((_criteriaFieldName ?? "") == (CommonFields.Microbiology.Organism ?? ""))
			{
				// ListType stays empty for any other field and is passed through
				// DynamicTranslator.DataField as the list title.
				ListType = "Organism";
			}
			else if ((_criteriaFieldName ?? "") == (CommonFields.Specimen.SpecimenType ?? ""))
			{
				ListType = "Specimen type";
			}

            int loadType = 0;
            string inputType = "TEXT";
            string inputFieldName = DynamicTranslator.DataField(ListType);
            ListBox inputListBox = TextValuesListBox;
            // The CheckState enum is passed as an integer: 0 for Unchecked, 1 for Checked and 2
            // for Indeterminate.
            int inputUseExtendedList = (int)UseExtendedListCheckbox.CheckState;
            bool inputAddLocationGroups = false;
            string inputDefaultHuman = string.Empty;

            ImportRoutines.UpdateValueList(loadType, _criteriaFieldName, inputType, inputFieldName, ref inputListBox, inputUseExtendedList, inputDefaultHuman, inputAddLocationGroups, _codeListCodes, _codeListDescriptions);
            TextValuesListBox = inputListBox;

			// if there is a value in the search box, perform search again since box has changed
			if (!string.IsNullOrEmpty(SearchValueTextBox.Text))
			{
				// Also reached when SearchValueTextBox_TextChanged ticks this box for the organism
				// field. The re-entered handler then sees the Checked state and does not tick it
				// again.
				SearchValueTextBox_TextChanged(SearchValueTextBox, new System.EventArgs());
			}
		}


		private void LocationGroupsCheckbox_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			// When checked, the list is replaced by one group entry. When cleared, the field's
			// full list is loaded again with the same arguments Load uses.
			var cb = (CheckBox)eventSender;
			if (cb.Checked)
			{
				// Display just the NHSN groups
				TextValuesListBox.Items.Clear();
				TextValuesListBox.Items.Add("NHSN Locations");
			}
			else
			{
				var thisFieldName = DynamicTranslator.DataField(_isolateCriteriaDataFields[_currentFieldNumber].Description);
                ListBox inputListBox = TextValuesListBox;
                int inputUseExtendedList = (int)UseExtendedListCheckbox.CheckState;
                string inputDefaultHuman = "HUMAN";
                bool inputAddLocationGroups = false;
                ImportRoutines.UpdateValueList(_currentFieldNumber
                     , _isolateCriteriaDataFields[_currentFieldNumber].dbName
                     , _isolateCriteriaDataFields[_currentFieldNumber].dbType
                     , thisFieldName
                     , ref inputListBox, inputUseExtendedList, inputDefaultHuman, inputAddLocationGroups
                     , _codeListCodes, _codeListDescriptions);
                TextValuesListBox = inputListBox;
            }
		}

		private void MoveTextLeftButton_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			try
			{
				// The criteria list uses single selection, so only the highlighted entry is
				// removed; with no selection nothing happens.
				if (TextCriteriaListBox.SelectedIndex >= 0)
				{
					TextCriteriaListBox.Items.RemoveAt(TextCriteriaListBox.SelectedIndex);
				}
			}
			catch
			{
				bool ErrorInFunction = false;
				MainModule.SystemErrorHandler(Information.Err().Number, Information.Err().Description, "cmdMoveTextLeft_Click", ModuleName, false, ref ErrorInFunction);
			}
		}

		private void MoveTextRightButton_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			try
			{
				// True selects the mode of AddTextCriterionToList that moves the selected
				// value-list items.
				bool loadFromListBox = true;
				AddTextCriterionToList(ref loadFromListBox);
			}
			catch (Exception ex)
			{
				bool ErrorInFunction = false;
				MainModule.SystemErrorHandler(ex, "MoveTextRightButton_Click", ModuleName, false, ref ErrorInFunction);
			}
		}

		//***************************************************************************
		//*** Relocate DataField structures into a global variable
		//***************************************************************************
		private void PutDataFieldInfoInVariable(ref DataField[] theDataFields, ref string[] theFieldNames, ref string[] theFieldTypes, ref int[] theFieldLengths, ref string[] theFieldDescriptions)
		{
			// Sized to UBound + 1 so that indexes match the caller's one-based arrays. With names
			// of length 5, entries 1 through 4 are filled and entry 0 stays empty.
			theDataFields = new DataField[Information.UBound(theFieldNames, 1) + 1];

			{
				ref var withBlock = ref theDataFields;
				int loopTo = Information.UBound(withBlock, 1);
				for (int i = 1; i <= loopTo; i++)
				{
					// A ref to the element makes the field assignments land in the array rather
					// than in a copy.
					ref var withBlock1 = ref withBlock[i];
					withBlock1.dbName = theFieldNames[i];
					withBlock1.dbType = theFieldTypes[i];
					withBlock1.dbLength = theFieldLengths[i];
                    withBlock1.Description = theFieldDescriptions[i];
				}
			}
		}

		private void DefineIsolateCriteria_Load(System.Object eventSender, System.EventArgs eventArgs)
		{
			int i, j, k;
			TorroTec.DictionaryInfoEntry[] ImportDictionary = Array.Empty<TorroTec.DictionaryInfoEntry>();
			var currentFrame = new GroupBox();

			// Used only by the twips and pixel conversions that size and place the buttons and the
			// form.
			Graphics g = CreateGraphics();

			// Center the frame
			switch (_isolateCriteriaDataFields[_currentFieldNumber].dbType ?? "")
			{
				case "ANTIBIOTIC":
					{
						break;
					}

				default:
					{
						// ANTIBIOTIC fields leave _criteriaFieldName unset; every other type takes
						// the field's dbName here.
						_criteriaFieldName = _isolateCriteriaDataFields[_currentFieldNumber].dbName;
						break;
					}
			}

			{
				var withBlock = fraTextCriteria;
                // All three frames share the text frame's position; only the frame chosen below is
                // made visible.
                fraDateCriteria.Top = withBlock.Top;
                fraDateCriteria.Left = withBlock.Left;
                fraTextRangeCriteria.Top = withBlock.Top;
                fraTextRangeCriteria.Left = withBlock.Left;
            }

            // Clears the designer's placeholder texts so empty boxes mean no value, as OK expects.
            TextCriterionTextBox.Text = string.Empty;
			int dataFieldLength = _isolateCriteriaDataFields[_currentFieldNumber].dbLength;
            SearchValueTextBox.Text = string.Empty;
			txtStartTextRange.Text = string.Empty;
			txtEndTextRange.Text = string.Empty;
			StartDateCriterionTextBox.Text = string.Empty;
			EndDateCriterionTextBox.Text = string.Empty;
			// The location-groups box takes the extended-list box's place. Only the organism or
			// ward field shows one of them.
			LocationGroupsCheckbox.Left = UseExtendedListCheckbox.Left;

            switch (_isolateCriteriaDataFields[_currentFieldNumber].dbType ?? "")
			{
				case "TEXT":
					{
                        if ((_isolateCriteriaDataFields[_currentFieldNumber].dbName ?? "") == (CommonFields.Microbiology.Organism ?? ""))
						{
                            // Show full checkbox only for organism field
                            UseExtendedListCheckbox.Visible = true;
                        }
                        else
						{
                            // Don't show hidden checkbox for other fields
                            UseExtendedListCheckbox.Visible = false;
						}

                        string criteriaFieldDbName = _isolateCriteriaDataFields[_currentFieldNumber].dbName ?? "";
                        if (criteriaFieldDbName == (CommonFields.Origin.Age ?? ""))
						{
                            // Age fields use the range frame and fill lstTextRangeCriteria rather
                            // than the code value list.
                            currentFrame = fraTextRangeCriteria;

                            // put choices in list box
                            string inputFieldName = DynamicTranslator.DataField(_isolateCriteriaDataFields[_currentFieldNumber].Description);
                            ListBox inputListBox = lstTextRangeCriteria;
                            int inputUseExtendedList = (int)UseExtendedListCheckbox.CheckState;
                            string inputDefaultHuman = "HUMAN";
                            bool inputAddLocationGroups = false;
                            ImportRoutines.UpdateValueList(_currentFieldNumber
                                 , _isolateCriteriaDataFields[_currentFieldNumber].dbName
                                 , _isolateCriteriaDataFields[_currentFieldNumber].dbType
                                 , inputFieldName
                                 , ref inputListBox, inputUseExtendedList, inputDefaultHuman, inputAddLocationGroups
                                 , _codeListCodes, _codeListDescriptions);
                            lstTextRangeCriteria = inputListBox;
						}

                        // These are all hierarchical lists we need to read the full dictionary and look up all the values
                        // so we can display the appropriate children under a parent (since that's probably what the user wants)
                        // Currently we have Ward, Department and Institution, but we could also do Wing, Floor, Room, Etc.
                        else if (criteriaFieldDbName == (CommonFields.Location.Ward ?? "")
                            || criteriaFieldDbName == (CommonFields.Location.Department ?? "")
                            || criteriaFieldDbName == (CommonFields.Location.Institution ?? ""))
						{
							string [] RawFieldNames = new string[1];
							CodeListDictionaryConfiguration.FormModes linkDictMode = CodeListDictionaryConfiguration.FormModes.CodeDictionary;
							int NumberOfCodes = 100000;
                            bool allowDuplicateCodes = false;
                            bool allowWildcardsInCode = false;
                            // Loads up to 100000 codes from the configured location dictionary
                            // into ImportDictionary. This dictionary feeds Globals.Locations,
                            // Departments or Institutions, depending on which location field is
                            // open.
                            ImportRoutines.ImportCodesFromFile(linkDictMode, ref Globals.BaclinkConfig.LocationDictionary, ref RawFieldNames, ref ImportDictionary, ref NumberOfCodes, ref allowDuplicateCodes, ref allowWildcardsInCode);

                            if (criteriaFieldDbName == (CommonFields.Location.Ward ?? ""))
							{
								LocationGroupsCheckbox.Visible = true;
								Globals.Locations = new Type_Locations[Information.UBound(ImportDictionary, 1) + 1];
								var loopTo = Information.UBound(ImportDictionary, 1);
								// Copies entries 1 through UBound into a new one-based
								// Globals.Locations, keeping the local code, code and full name of
								// each.
								for (i = 1; i <= loopTo; i++)
								{
									Globals.Locations[i].LocalCode = ImportDictionary[i].DictLocalCode;
									Globals.Locations[i].CalnevioCode = ImportDictionary[i].DictCalnevioCode;
									Globals.Locations[i].FullName = ImportDictionary[i].DictFullText;
								}
							}
							else if (criteriaFieldDbName == (CommonFields.Location.Department ?? ""))
							{
								Globals.Departments = new string[1];
								var loopTo1 = Information.UBound(ImportDictionary, 1);
								for (i = 1; i <= loopTo1; i++)
								{
									// Blank department codes are skipped.
									if (!string.IsNullOrEmpty(Strings.Trim(ImportDictionary[i].DictCalnevioDepartmentCode)))
									{
										k = 0;
										var loopTo2 = Information.UBound(Globals.Departments, 1);
										for (j = 1; j <= loopTo2; j++)
										{
											// The comparison ignores case under the invariant
											// culture, so two codes differing only in case count
											// as one.
											if (StringComparer.InvariantCultureIgnoreCase.Equals(Globals.Departments[j], ImportDictionary[i].DictCalnevioDepartmentCode))
											{
												k = 1;
												break;
											}
										}

										if (k == 0)
										{
											Array.Resize(ref Globals.Departments, Information.UBound(Globals.Departments, 1) + 1 + 1);
											Globals.Departments[Information.UBound(Globals.Departments, 1)] = ImportDictionary[i].DictCalnevioDepartmentCode;
										}
									}
								}
							}
							else if (criteriaFieldDbName == (CommonFields.Location.Institution ?? ""))
							{
								Globals.Institutions = new string[1];
								var loopTo3 = Information.UBound(ImportDictionary, 1);
								for (i = 1; i <= loopTo3; i++)
								{
                                    // Blank institution codes are skipped, and the same
                                    // case-insensitive check follows.
                                    if (!string.IsNullOrEmpty(Strings.Trim(ImportDictionary[i].DictCalnevioInstitutionCode)))
									{
										k = 0;
										var loopTo4 = Information.UBound(Globals.Institutions, 1);
										for (j = 1; j <= loopTo4; j++)
										{
											if (StringComparer.InvariantCultureIgnoreCase.Equals(Globals.Institutions[j], ImportDictionary[i].DictCalnevioInstitutionCode))
											{
												k = 1;
												break;
											}
										}

										if (k == 0)
										{
											Array.Resize(ref Globals.Institutions, Information.UBound(Globals.Institutions, 1) + 1 + 1);
											Globals.Institutions[Information.UBound(Globals.Institutions, 1)] = ImportDictionary[i].DictCalnevioInstitutionCode;
										}
									}
								}
							}

                            // put choices in list box
                            currentFrame = fraTextCriteria;
                            string inputFieldName = DynamicTranslator.DataField(_isolateCriteriaDataFields[_currentFieldNumber].Description);
                            ListBox inputListBox = TextValuesListBox;
                            int inputUseExtendedList = (int)UseExtendedListCheckbox.CheckState;
                            string inputDefaultHuman = "HUMAN";
                            bool inputAddLocationGroups = false;
                            ImportRoutines.UpdateValueList(_currentFieldNumber
                                 , _isolateCriteriaDataFields[_currentFieldNumber].dbName
                                 , _isolateCriteriaDataFields[_currentFieldNumber].dbType
                                 , inputFieldName
                                 , ref inputListBox, inputUseExtendedList, inputDefaultHuman, inputAddLocationGroups
                                 , _codeListCodes, _codeListDescriptions);
                            TextValuesListBox = inputListBox;
						}
						else
						{
                            // put choices in list box
                            currentFrame = fraTextCriteria;
                            string inputFieldName = DynamicTranslator.DataField(_isolateCriteriaDataFields[_currentFieldNumber].Description);
                            ListBox inputListBox = TextValuesListBox;
                            int inputUseExtendedList = (int)UseExtendedListCheckbox.CheckState;
                            string inputDefaultHuman = "HUMAN";
                            bool inputAddLocationGroups = false;
                            ImportRoutines.UpdateValueList(_currentFieldNumber
                                 , _isolateCriteriaDataFields[_currentFieldNumber].dbName
                                 , _isolateCriteriaDataFields[_currentFieldNumber].dbType
                                 , inputFieldName
                                 , ref inputListBox, inputUseExtendedList, inputDefaultHuman, inputAddLocationGroups
                                 , _codeListCodes, _codeListDescriptions);
                            TextValuesListBox = inputListBox;
						}

						// A non-empty first item means the field has a code list, so the search
						// box, its label and the instructions are shown. Otherwise the code box
						// moves left into the code label's place and searching is hidden.
						if (TextValuesListBox.Items.Count > 0 && Conversions.ToBoolean(Operators.ConditionalCompareObjectNotEqual(TextValuesListBox.Items[0], string.Empty, false)))
						{
							lblInstructions.Visible = true;
							lblCode.Visible = true;
							lblSearch.Visible = true;
							SearchValueTextBox.Visible = true;
						}
						else
						{
							TextCriterionTextBox.Left = lblCode.Left;
							lblCode.Visible = false;
							lblSearch.Visible = false;
							SearchValueTextBox.Visible = false;
						}
						break;
					}

				case "DATE":
					{
                        // Date fields need no value list, only the frame.
                        currentFrame = fraDateCriteria;
						break;
					}

				case "ANTIBIOTIC":
					{
						// currentFrame stays the unattached GroupBox created at the top, so the
						// layout below uses its default bounds.
						break;
					}
			}

            { var withBlock3 = Cancel_Button;
                // Places the buttons half a button height below the chosen frame. For the text
                // frame (top 0, height 403) and a 32-pixel button, the top is about 403 + 16 = 419
                // pixels, allowing for twips rounding.
                withBlock3.Top = Utils.ConvertTwipsToYPixels(g, Utils.ConvertPixelsToYTwips(g, currentFrame.Top) + Utils.ConvertPixelsToYTwips(g, currentFrame.Height) + Utils.ConvertPixelsToYTwips(g, OkButton.Height) / 2);
                withBlock3.Left = Utils.ConvertTwipsToXPixels(g, Utils.ConvertPixelsToXTwips(g, currentFrame.Left) + Utils.ConvertPixelsToXTwips(g, currentFrame.Width) - Utils.ConvertPixelsToXTwips(g, withBlock3.Width));
            }
            // Puts OK to the left of Cancel with a gap of a quarter of OK's width. With a width of
            // 152, OK's left is about Cancel's left minus 190.
            OkButton.Left = Utils.ConvertTwipsToXPixels(g, (int)Math.Round(Utils.ConvertPixelsToXTwips(g, Cancel_Button.Left) - Utils.ConvertPixelsToXTwips(g, OkButton.Width) - Utils.ConvertPixelsToXTwips(g, OkButton.Width) * .25d));
            OkButton.Top = Utils.ConvertTwipsToYPixels(g, Utils.ConvertPixelsToYTwips(g, currentFrame.Top) + Utils.ConvertPixelsToYTwips(g, currentFrame.Height) + Utils.ConvertPixelsToYTwips(g, OkButton.Height) / 2);
            // The form width is the frame width plus three left margins; for the text frame that
            // is about 752 + 30 = 782 pixels.
            Width = Utils.ConvertTwipsToXPixels(g, Utils.ConvertPixelsToXTwips(g, currentFrame.Width) + Utils.ConvertPixelsToXTwips(g, currentFrame.Left) * 3);
			// The height reaches the bottom of the OK button plus another one and a half button
			// heights.
			Height = Utils.ConvertTwipsToYPixels(g, (int)Math.Round(Utils.ConvertPixelsToYTwips(g, OkButton.Top) + Utils.ConvertPixelsToYTwips(g, OkButton.Height) * 2.5d));
            currentFrame.Visible = true;

            // put the field name in the three appropriate labels, adding name/description if specified
            string fieldName = _criteriaFieldName + "\r\n" + DynamicTranslator.DataField(_isolateCriteriaDataFields[_currentFieldNumber].Description);
            _lblDataFieldName_0.Text = fieldName;
            _lblDataFieldName_1.Text = fieldName;
            _lblDataFieldName_2.Text = fieldName;

			optExclude1.Enabled = _enableExcludeOption;
			optExclude2.Enabled = _enableExcludeOption;
			optExclude3.Enabled = _enableExcludeOption;

			// process any existing criteria between edit or add mode
			_currentCriterionNumber = 0;
			_editMode = false;
			int numValues = 0;
			int eip = Information.UBound(Globals.Criteria, 1);
			for (i = 1; i <= eip; i++)
			{
				if (Globals.Criteria[i].VariableFieldNumber <= 0)
					continue;
				// Matches on field name, not field number, so a criterion stored under another
				// index with the same name is edited.
				if (!((_isolateCriteriaDataFields[_currentFieldNumber].dbName ?? "") == (_isolateCriteriaDataFields[Globals.Criteria[i].VariableFieldNumber].dbName ?? "")))
					continue;
				_currentCriterionNumber = i;
				_editMode = true;
				int k1;
				string[] values = Array.Empty<string>();
				// A ref to the element so the prefill reads the stored criterion directly.
				ref var withBlock6 = ref Globals.Criteria[_currentCriterionNumber];

				// Not all criteria fields are entered via controls that modify a field in the Criteria array.
				// The Institution filter (in the advanced filters of the Filters form) fills in the field
				// criteria with elements of TextCriteriaListBox; such criteria have VariableFieldNumber -1.
                if (withBlock6.VariableFieldNumber == -1)
                {
                    if (Conversion.Val(withBlock6.StartTextRange) != 999d)
						txtStartTextRange.Text = withBlock6.StartTextRange;
					if (Conversion.Val(withBlock6.EndTextRange) != 999d)
						txtEndTextRange.Text = withBlock6.EndTextRange;
					if (withBlock6.ExcludeIsolate)
					{
						optExclude3.Checked = true;
					}
					break;
				}
				else
				switch (_isolateCriteriaDataFields[withBlock6.VariableFieldNumber].dbType ?? "")
				{
					case "TEXT":
						{
							if ((_isolateCriteriaDataFields[_currentFieldNumber].dbName ?? "") == (CommonFields.Origin.Age ?? ""))
							{
								// A stored age that reads as 150 (the open end written by OK)
								// leaves its box empty; a start of "0" is shown as "0".
								if (Conversion.Val(withBlock6.StartAge) != 150d)
									txtStartTextRange.Text = withBlock6.StartAge;
								if (Conversion.Val(withBlock6.EndAge) != 150d)
									txtEndTextRange.Text = withBlock6.EndAge;
								if (withBlock6.ExcludeIsolate)
								{
									optExclude3.Checked = true;
								}
							}
							else
							{
								// Splits the stored tab-wrapped list; values are read from index 1
								// to numValues, and the empty pieces from the outer tabs are
								// skipped below.
								Misc.ParseDelimitedLine(withBlock6.TextValues, "\t", false, ref numValues, ref values, 0, true);

								int loopTo = numValues;
								for (k = 1; k <= loopTo; k++)
								{
									if (!string.IsNullOrEmpty(values[k]))
									{
										// When the field has a code list, the description is found
										// by an exact, case-sensitive match on the code part of
										// each list item. If none matches, the code itself is used
										// as the description.
										if (TextValuesListBox.Items.Count > 0 && Conversions.ToBoolean(Operators.ConditionalCompareObjectNotEqual(TextValuesListBox.Items[0], string.Empty, false)))
										{
											string ListBoxDescription = values[k];
											{
												var withBlock1 = TextValuesListBox;
												int loopTo1 = withBlock1.Items.Count - 1;
												for (j = 0; j <= loopTo1; j++)
												{
													k1 = Strings.InStr(Convert.ToString(TextValuesListBox.Items[j]), "\t", CompareMethod.Binary);
													if (k1 != 0)
													{
														string valueGotten = Strings.Left(Convert.ToString(TextValuesListBox.Items[j]), k1 - 1);
														if ((valueGotten ?? "") == (values[k] ?? ""))
														{
															ListBoxDescription = Strings.Mid(Convert.ToString(TextValuesListBox.Items[j]), k1 + 1);
															break;
														}
													}
												}
											}
											TextCriteriaListBox.Items.Add(values[k] + "\t" + ListBoxDescription);
										}
										else
										{
											// Without a code list the entry keeps an empty
											// description, still followed by the tab.
											TextCriteriaListBox.Items.Add(values[k] + "\t");
										}
									}
								}
								if (withBlock6.ExcludeIsolate)
								{
									optExclude1.Checked = true;
								}
							}

							break;
						}

					case "DATE":
						{
							// Year 100 and year 9999 are the open-range markers written by OK, so
							// those dates leave the box blank; any other date is shown in the
							// default date format.
							if (Information.IsDate(withBlock6.StartDate) && Thread.CurrentThread.CurrentCulture.Calendar.GetYear(withBlock6.StartDate) != 100)
							{
								StartDateCriterionTextBox.Text = withBlock6.StartDate.ToString(DateFormatStrings.g_DefaultDateFormatText);
							}

							if (Information.IsDate(withBlock6.EndDate) && Thread.CurrentThread.CurrentCulture.Calendar.GetYear(withBlock6.EndDate) != 9999)
							{
								EndDateCriterionTextBox.Text = withBlock6.EndDate.ToString(DateFormatStrings.g_DefaultDateFormatText);
							}

							if (withBlock6.ExcludeIsolate)
							{
								optExclude2.Checked = true;
							}
							break;
						}
				}
				// Only the first matching criterion, the one with the lowest index, is loaded for
				// editing.
				break;
			}
		}

		private void TextCriteriaListBox_DoubleClick(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Double-clicking an entry removes it, the same as the left-arrow button.
			MoveTextLeftButton.PerformClick();
		}

		private void TextValuesListBox_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Copies the code part of the current item into the code box; for "SA<tab>Staph", the
			// box gets "SA".
			int p = Strings.InStr(TextValuesListBox.Text, "\t", CompareMethod.Binary);

			if (!string.IsNullOrWhiteSpace(TextValuesListBox.Text))
			{
				if (!string.IsNullOrEmpty(Convert.ToString(TextValuesListBox.Items[0])) || p > 0)
				{
					if (p != 0)
					{
						TextCriterionTextBox.Text = Strings.Left(TextValuesListBox.Text, p - 1);
					}
					else
					{
						TextCriterionTextBox.Text = TextValuesListBox.Text;
					}
				}
			}
		}

		private void TextValuesListBox_DoubleClick(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Double-clicking moves the selected value-list items into the criteria list, the same
			// as the right-arrow button.
			MoveTextRightButton.PerformClick();
		}

		private void Timer1_Tick(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Timer1 ticks every 250 ms. The search runs once more than one second has passed
			// since the last keystroke: with a keystroke at t and a tick at t + 1.25 s, 1.25 > 1
			// and the search runs.
			if (_searchingText)
			{
				var nowTicks = DateTime.Now;
				// The difference of the two OLE Automation dates is in days, so multiplying by 24
				// × 60 × 60 gives seconds.
				nowTicks = DateTime.FromOADate(nowTicks.ToOADate() - _searchLastKeyStrokeTime.ToOADate());
				if (nowTicks.ToOADate() * 24 * 60 * 60 > 1)
				{
                    TextBox inputSearchValueTextBox = SearchValueTextBox;
                    ListBox inputTextValuesListBox = TextValuesListBox;
                    string dummy = string.Empty;
                    // The search filters TextValuesListBox by the current search text; the string
                    // passed by ref is not read afterwards.
                    ImportRoutines.SearchValueList(_criteriaFieldName, _currentFieldNumber, ref dummy, inputSearchValueTextBox, inputTextValuesListBox, _codeListCodes, _codeListDescriptions);
                    SearchValueTextBox = inputSearchValueTextBox;
                    TextValuesListBox = inputTextValuesListBox;
                    _searchingText = false;
				}
			}
		}

		//***************************************************************************
		//This function highlights the text when the text box gets focus.
		//***************************************************************************
		private void EndDateCriterionTextBox_Enter(System.Object eventSender, System.EventArgs eventArgs)
		{
			TextBox theControl = EndDateCriterionTextBox;
			// Passed through a ref local and assigned back, because a field of the form cannot be
			// passed by ref to MainModule.HighLightTextBox.
			MainModule.HighLightTextBox(ref theControl);
			EndDateCriterionTextBox = theControl;
		}

		//***************************************************************************
		//This function processes the key presses from the user.
		//***************************************************************************
		private void EndDateCriterionTextBox_KeyPress(System.Object eventSender, System.Windows.Forms.KeyPressEventArgs eventArgs)
		{
			int KeyAscii = Strings.Asc(eventArgs.KeyChar);

			// On Enter, a valid date is rewritten in the default date format and the caret moves
			// to its end. Invalid text is left as typed, and the key is swallowed either way.
			if (KeyAscii == 13)
			{
				KeyAscii = 0;
				TextBox theControl = EndDateCriterionTextBox;
				{
					var withBlock = theControl;
					if (Information.IsDate(withBlock.Text))
					{
						withBlock.Text = Conversions.ToDate(withBlock.Text).ToString(DateFormatStrings.g_DefaultDateFormatText);

						// Move to next line
						withBlock.SelectionStart = Strings.Len(withBlock.Text);
					}
				}
			}
			// Other keys pass through unchanged; only Enter is turned into character 0 and marked
			// handled.
			eventArgs.KeyChar = Strings.Chr(KeyAscii);
			if (KeyAscii == 0)
			{
				eventArgs.Handled = true;
			}
		}

		//***************************************************************************
		//*** Check the date after leaving a date text box
		//***************************************************************************
		private void EndDateCriterionTextBox_Leave(System.Object eventSender, System.EventArgs eventArgs)
		{
			TextBox theControl = EndDateCriterionTextBox;
            // The text is checked by ImportRoutines.CheckDateText when focus leaves, through a ref
            // local that is assigned back.
            ImportRoutines.CheckDateText(ref theControl);
			EndDateCriterionTextBox = theControl;
		}

		private void SearchValueTextBox_TextChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			// For the organism field, typing into the search box while the short list is shown
			// ticks the extended-list box. Its handler reloads the list and calls this handler
			// again with the box already checked.
			if (UseExtendedListCheckbox.CheckState == 0)
			{
				// stop user from searching on organism if using minimal list (they won't be able to find anything)
				if ((_criteriaFieldName ?? "") == (CommonFields.Microbiology.Organism ?? ""))
				{
					// if there is a value being typed in the search box, indirectly force the use of the extended list
					if (!string.IsNullOrEmpty(SearchValueTextBox.Text))
						UseExtendedListCheckbox.CheckState = CheckState.Checked;
				}
			}

			// If we are not doing an incremental change, then search value list
			if (!_searchingText)
			{
                TextBox inputSearchValueTextBox = SearchValueTextBox;
                ListBox inputTextValuesListBox = TextValuesListBox;
                string dummy = string.Empty;
                ImportRoutines.SearchValueList(_criteriaFieldName, _currentFieldNumber, ref dummy, inputSearchValueTextBox, inputTextValuesListBox, _codeListCodes, _codeListDescriptions);
                SearchValueTextBox = inputSearchValueTextBox;
                TextValuesListBox = inputTextValuesListBox;
            }
		}

		private void SearchValueTextBox_KeyPress(System.Object eventSender, System.Windows.Forms.KeyPressEventArgs eventArgs)
		{
			// KeyPress fires before TextChanged, so the flag set here decides whether the
			// following TextChanged searches at once or waits for the timer.
			int KeyAscii = Strings.Asc(eventArgs.KeyChar);

			// If more than 100 things in the list box, stop every 1/4 second or so to filter
			if (TextValuesListBox.Items.Count > 100 || KeyAscii == Strings.Asc("\b"))
			{
				// restart search timer, and start incremental search
				_searchingText = true;
				_searchLastKeyStrokeTime = DateTime.Now;
			}
            else
            {
				_searchingText = false;
			}

			// The key is passed back unchanged, since nothing here sets KeyAscii to 0.
			eventArgs.KeyChar = Strings.Chr(KeyAscii);
			if (KeyAscii == 0)
			{
				eventArgs.Handled = true;
			}
		}

		private void SearchValueTextBox_Leave(System.Object eventSender, System.EventArgs eventArgs)
		{
			// A search still waiting for the timer is dropped, so the list keeps its last filter.
			_searchingText = false;
		}

		//***************************************************************************
		//This function highlights the text when the text box gets focus.
		//***************************************************************************
		private void StartDateCriterionTextBox_Enter(System.Object eventSender, System.EventArgs eventArgs)
		{
			TextBox theControl = StartDateCriterionTextBox;
			// Same ref-local pattern as the end date box, so the highlighted text is in the
			// field's control.
			MainModule.HighLightTextBox(ref theControl);
			StartDateCriterionTextBox = theControl;
		}

		//***************************************************************************
		//This function processes the key presses from the user.
		//***************************************************************************
		private void StartDateCriterionTextBox_KeyPress(System.Object eventSender, System.Windows.Forms.KeyPressEventArgs eventArgs)
		{
			int KeyAscii = Strings.Asc(eventArgs.KeyChar);

			// Works like the end date box: a valid date is reformatted on Enter, and the Enter key
			// itself is swallowed.
			if (KeyAscii == 13)
			{
				KeyAscii = 0;
				TextBox theControl = StartDateCriterionTextBox;
				{
					var withBlock = theControl;
					if (Information.IsDate(withBlock.Text))
					{
						withBlock.Text = Conversions.ToDate(withBlock.Text).ToString(DateFormatStrings.g_DefaultDateFormatText);

						// Move to next line
						withBlock.SelectionStart = Strings.Len(withBlock.Text);
					}
				}
			}
			eventArgs.KeyChar = Strings.Chr(KeyAscii);
			if (KeyAscii == 0)
			{
				eventArgs.Handled = true;
			}
		}

		//***************************************************************************
		//*** Check the date after leaving a date text box
		//***************************************************************************
		private void StartDateCriterionTextBox_Leave(System.Object eventSender, System.EventArgs eventArgs)
		{
			TextBox theControl = StartDateCriterionTextBox;
            // Checked by ImportRoutines.CheckDateText on leaving, like the end date box.
            ImportRoutines.CheckDateText(ref theControl);
			StartDateCriterionTextBox = theControl;
		}

		//***************************************************************************
		//This function processes the key presses from the user.
		//***************************************************************************
		private void TextCriterionTextBox_KeyPress(System.Object eventSender, System.Windows.Forms.KeyPressEventArgs eventArgs)
		{
			int KeyAscii = Strings.Asc(eventArgs.KeyChar);

			// If their pressing return
			if (KeyAscii == 13)
			{
				if (!string.IsNullOrEmpty(Strings.Trim(TextCriterionTextBox.Text)))
				{
					bool loadFromListBox = false;
					AddTextCriterionToList(ref loadFromListBox);
				}
				KeyAscii = 0;
			}
			eventArgs.KeyChar = Strings.Chr(KeyAscii);
			if (KeyAscii == 0)
			{
				eventArgs.Handled = true;
			}
		}
	}
}
