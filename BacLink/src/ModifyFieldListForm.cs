/*
 * Lets the user edit a working copy of the global import/export field list and writes it back only
 * on OK, so Cancel leaves the global list untouched. The form's Load handler copies the global
 * array, fills the right-hand list of chosen fields, then binds the category list; picking a
 * category loads its fields into _moduleFields and redraws the left-hand list. Both arrays are
 * 1-based: index 0 is never read, and right-list item k always matches _baclinkFields[k + 1].
 * Adding fields grows the array by one slot per field and keeps the test-method and test-guideline
 * fields at the end. Removing fields refuses to drop a fixed set of required fields.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using TorroTec;
using TorroTec.TorroTec_Resources;

namespace BacLink
{
    partial class ModifyFieldListForm
    {
        #region "Windows Form Designer generated code "
        /// <summary>
        /// Designer constructor; controls and event wiring exist only after InitializeComponent
        /// runs.
        /// </summary>
        [DebuggerNonUserCode()]
        public ModifyFieldListForm() : base()
        {

            //This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Used both as the form's Name and as the module tag passed to the error handler.
        /// </summary>
        private const string ModuleName = "ModifyFieldListForm";

        #region "    FIELDS"

        // module fields
        private Type_ImportExportFields[] _baclinkFields;
        /// <summary>
        /// Fields of the selected category. Entry i matches left-list item i, because item 0 of
        /// that list is the user-defined entry and entry 0 of this array is never read.
        /// </summary>
        private DataField[] _moduleFields;
        /// <summary>
        /// Stays null until a supplemental field file loads; when it holds rows,
        /// lstModuleList_SelectedIndexChanged also reads the chosen category's fields from it.
        /// </summary>
        private DataTable _supplementalDataFieldsTable;

        #endregion


        /// <summary>
        /// Replaces the designer's fixed captions with localized resource strings.
        /// </summary>
        protected override void ApplyTranslations()
        {
            Text = Resources.ModifyList;
            FormInstructionsLabel.Text = Resources.YourDataFieldsAppearBelowToTheRightYouMayIncludeAdditionalFields;
            lblCalnevioVariableList.Text = Resources.DataFields;
            FieldAlreadySelectedLabel.Text = Resources.FieldAlreadySelected;
            SupplementalFieldListLabel.Text = Resources.SupplementalDataFieldList;
            SupplementalFieldListBrowseButton.Text = Resources.Browse1;
            cmdOK.Text = Resources.OK1;
            cmdCancel.Text = Resources.Cancel1;
        }

        /// <summary>
        /// UpdateLocalFieldList must run before LoadAvailableFields. Binding the category list
        /// triggers UpdateCalnevioFieldList, which reads _baclinkFields to place the "already
        /// selected" asterisks.
        /// </summary>
        private void frmConfigFieldsAdd_Load(object eventSender, EventArgs eventArgs)
        {

            // make a copy of the import/export field list
            _baclinkFields = new Type_ImportExportFields[Information.UBound(Globals.BacLinkFields, 1) + 1];
            // Copies entries 1..UBound into a new array of the same length; slot 0 is left at its
            // default.
            for (int i = 1, loopTo = Information.UBound(Globals.BacLinkFields, 1); i <= loopTo; i++)
                _baclinkFields[i] = Globals.BacLinkFields[i];

            fraLocalDataFields.Text = Globals.BaclinkConfig.LaboratoryName;

            // The trimmed path is only displayed; later File.Exists and Path calls use the
            // untrimmed config value.
            if (!string.IsNullOrEmpty(Globals.BaclinkConfig.SupplementalDataFieldList)) SupplementalFieldListTextBox.Text = Globals.BaclinkConfig.SupplementalDataFieldList.Trim();

            UpdateLocalFieldList();
            LoadAvailableFields();

        }

        private void LoadAvailableFields()
        {

            lstModuleList.DataSource = null;
            lstModuleList.Items.Clear();

            var dv = new DataView(Globals.DistinctModulesTable);
            // Empty, 'System' and 'Standard' rows are filtered out; Standard is added separately
            // so it can be pinned at the top.
            dv.RowFilter = "[MODULE] <> '' AND [MODULE] <> 'System' AND [MODULE] <> 'Standard'";

            // Add all modules to the collection
            var modules = new List<Tuple<string, string>>();

            // Item1 is the untranslated category key used for lookups; Item2 is the localized text
            // shown in the list.
            var standard = new Tuple<string, string>("Standard", DynamicTranslator.DataField("Standard"));

            foreach (DataRowView rowView in dv)
            {
                var name = DatabaseHelper.NullSafeString(rowView.Row["Module"]);
                var localizedName = DynamicTranslator.DataField(name);
                modules.Add(new Tuple<string, string>(name, localizedName));
            }

            // Add modules from local data fields file
            if (!string.IsNullOrWhiteSpace(Globals.BaclinkConfig.SupplementalDataFieldList) && File.Exists(Globals.BaclinkConfig.SupplementalDataFieldList))
            {
                // The trailing separator is added because LoadDataFields takes the folder and the
                // file name as separate arguments.
                var filePath = Path.GetDirectoryName(Globals.BaclinkConfig.SupplementalDataFieldList) + Path.DirectorySeparatorChar;
                var fileName = Path.GetFileName(Globals.BaclinkConfig.SupplementalDataFieldList);

                // Cleared before loading, so a previous file's table is not reused if this load
                // fails or the file has no categories.
                _supplementalDataFieldsTable = null;
                DataTable distinctModulesTable = null;

                // Supplemental categories are added only when both the field table and its
                // distinct-category table load.
                if (CodeLookup.LoadDataFields(filePath, fileName, ref _supplementalDataFieldsTable) && CodeLookup.LoadDistinctModules(_supplementalDataFieldsTable, ref distinctModulesTable))
                {
                    foreach (DataRow row in distinctModulesTable.Rows)
                    {
                        var name = DatabaseHelper.NullSafeString(row["Module"]);
                        var localizedName = DynamicTranslator.DataField(name);
                        // Drops a supplemental category whose key already came from the main
                        // table. The comparison is exact, with null treated as empty.
                        if (!modules.Any(m => (m.Item1 ?? "") == (name ?? ""))) // avoid duplicates
                        {
                            modules.Add(new Tuple<string, string>(name, localizedName));
                        }
                    }
                }
            }

            // Sorts by localized name, so the order follows the display language.
            modules = modules.OrderBy(m => m.Item2).ToList();

            // Standard is inserted after sorting, so it is always the first entry whatever its
            // translated name.
            modules.Insert(0, standard);

            // Add all available modules to list
            lstModuleList.DisplayMember = "Item2";
            // DisplayMember and ValueMember are set before DataSource, so the binding shows Item2
            // and SelectedValue returns the Item1 key.
            lstModuleList.ValueMember = "Item1";
            lstModuleList.DataSource = modules;
            // Leaves Standard selected, so the selection-change handler loads its fields into the
            // left list.
            lstModuleList.SelectedIndex = 0;

        }

        /// <summary>
        /// Rebuilds the right list from _baclinkFields[1..UBound], so list index k always refers to
        /// array index k + 1. cmdMoveLeft_Click depends on this mapping.
        /// </summary>
        private void UpdateLocalFieldList()
        {

            var lst = lstLocalDataFields;
            lst.Items.Clear();

            // UBound equals the number of real fields, because slot 0 is unused. For example, an
            // array of length 6 holds five fields.
            int numLocalFields = Information.UBound(_baclinkFields, 1);

            for (int i = 1, loopTo = numLocalFields; i <= loopTo; i++)
                lst.Items.Add(DynamicTranslator.DataField(_baclinkFields[i].ExportField.Description));

            // With no fields the list stays empty and nothing is selected.
            if (numLocalFields > 0)
                lst.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the left list: item 0 is the user-defined entry, and item i shows
        /// _moduleFields[i].
        /// </summary>
        private void UpdateCalnevioFieldList()
        {
            lstCalnevioDataFields.Items.Clear();
            // This entry must stay at index 0; cmdMoveRight_Click treats index 0 as "open the
            // user-defined field dialog".
            lstCalnevioDataFields.Items.Add("(" + Resources.UserDefined + "...)");

            // Upper bounds are read once, before the loop, so each category field is checked
            // against every chosen field.
            int numCalnevioFields = Information.UBound(_moduleFields, 1);
            int numLocalFields = Information.UBound(_baclinkFields, 1);
            for (int i = 1, loopTo = numCalnevioFields; i <= loopTo; i++) // skip "user defined" field
            {
                string tempDescr = string.Empty;

                ref var calnevioField = ref _moduleFields[i];
                for (int j = 1, loopTo1 = numLocalFields; j <= loopTo1; j++)
                {
                    // Exact match on dbName, with null treated as empty. The first match stops the
                    // inner search.
                    if ((calnevioField.dbName ?? "") == (_baclinkFields[j].ExportField.dbName ?? ""))
                    {
                        // The asterisk prefix marks a field that is already in the chosen list.
                        tempDescr = "*";
                        break;
                    }
                }

                lstCalnevioDataFields.Items.Add(tempDescr + DynamicTranslator.DataField(calnevioField.Description));

            }

            // Clear has emptied the selection, so only the user-defined entry is selected
            // afterwards.
            lstCalnevioDataFields.SelectedIndex = 0;

        }

        /// <summary>
        /// Removes every selected right-list field from both the list and the array. If any
        /// selected field is required, nothing is removed.
        /// </summary>
        private void cmdMoveLeft_Click(object eventSender, EventArgs eventArgs)
        {
            // Name passed to the error handler in the catch block.
            const string SubName = "cmdMoveLeft_Click";

            try
            {

                // Moving these one at a time is probably slow, but given the small number of fields involved it would  not be worth the 
                // extra code complexity to support a smarter (but faster) approach.

                // store current field being viewed, so it can be maintained on return...
                int listPos = lstLocalDataFields.SelectedIndex;

                // check rules before moving fields...
                int i;
                // First pass only checks the rules. A single required field in the selection
                // aborts the whole removal before any item is changed.
                int loopTo = lstLocalDataFields.Items.Count - 1;
                // Walks from the last item back to the first, matching the order used by the
                // removal pass below.
                for (i = loopTo; i >= 0; i -= 1)
                {
                    if (lstLocalDataFields.GetSelected(i))
                    {
                        // Maps list index i to array index i + 1, because slot 0 of the array is
                        // unused.
                        string dbName = _baclinkFields[(i + 1)].ExportField.dbName ?? "";
                        // Required fields: organism, organism type, test method, specimen type,
                        // numeric specimen type and test guideline. Each constant is coalesced to
                        // empty before comparing.
                        if (dbName == (CommonFields.Microbiology.Organism ?? "") 
                            || dbName == (CommonFields.Hidden.OrganismType ?? "")
                            || dbName == (CommonFields.Microbiology.TestMethod ?? "")
                            || dbName == (CommonFields.Specimen.SpecimenType ?? "")
                            || dbName == (CommonFields.Hidden.SpecimenTypeNumeric ?? "")
                            || dbName == (CommonFields.Microbiology.TestGuideline ?? ""))
                        {
                            // Shows the raw dbName of the blocked field, not its translated
                            // description.
                            Interaction.MsgBox(_baclinkFields[(i + 1)].ExportField.dbName + "\r\r" + Resources.YouMayNotRemoveThisFieldFromTheList, MsgBoxStyle.OkOnly, null);
                            return;
                        }
                    }
                }

                // loop through local data field list and remove fields that are selected.
                loopTo = lstLocalDataFields.Items.Count - 1;
                // Removing from the end backward keeps the indexes of items not yet visited
                // unchanged. It also keeps the list and the array aligned while both shrink.
                for (i = loopTo; i >= 0; i -= 1)
                {
                    if (lstLocalDataFields.GetSelected(i))
                    {
                        // now resall all the fields after the selected fields
                        for (int j = i + 1, loopTo1 = Information.UBound(_baclinkFields, 1) - 1; j <= loopTo1; j++)
                            _baclinkFields[j] = _baclinkFields[j + 1];
                        // The shift loop above copied each entry from j + 1 down to j, starting at
                        // i + 1. Resizing to the old UBound then drops the duplicated last slot.
                        // Example: fields 1..5 and list index 1 removed gives [2]=[3], [3]=[4],
                        // [4]=[5], then length 5 with fields 1..4.
                        Array.Resize(ref _baclinkFields, Information.UBound(_baclinkFields, 1));

                        // And delete the field from the selection list...
                        lstLocalDataFields.Items.RemoveAt(i);

                    }
                }

                // restore selection position for global variable data list...
                if (listPos <= lstLocalDataFields.Items.Count - 1)
                {
                    // Keeps the user at the same position if that index still exists.
                    lstLocalDataFields.SelectedIndex = listPos;
                }
                else
                {
                    // Otherwise selects the last remaining item. With an empty list this is -1,
                    // which leaves nothing selected.
                    lstLocalDataFields.SelectedIndex = lstLocalDataFields.Items.Count - 1;
                }

                // Redraws the left list so removed fields lose their asterisk.
                UpdateCalnevioFieldList();

            }
            catch
            {
                bool argblnCancel = false;
                // Reports through the VB error object, because this catch captures no exception
                // variable.
                MainModule.SystemErrorHandler(Information.Err().Number, Information.Err().Description, SubName, ModuleName, false, ref argblnCancel);
            }

        }

        /// <summary>
        /// Adds each selected left-list field to the working array, in list order. Each new field
        /// is inserted just before any sort-token fields, and the right list gets the same
        /// position.
        /// </summary>
        private void cmdMoveRight_Click(object eventSender, EventArgs eventArgs)
        {
            bool fldIsUsedAlready;
            string fieldDescr = string.Empty;
            string fieldDBName = string.Empty;
            string fieldDataType = string.Empty;
            int fieldWidth = 0;
            string fieldDateFormat = string.Empty;
            string dictFieldName = string.Empty;
            string dictFileFormat = string.Empty;
            string dictFilePath = string.Empty;
            string dictFileName = string.Empty;
            string dictFieldNameCalnevioCode = string.Empty;
            string dictFieldNameDescription = string.Empty;
            // Empty entry written into the new slot before DefineBacLinkField configures that
            // position.
            Type_ImportExportFields tempLocalField = default;
            string hdrKeyValue = string.Empty;
            string sectionHeaderType = string.Empty;
            string sectionHeaderSort = string.Empty;

            try
            {
                // Descriptions of duplicates, reported together once the loop ends.
                var alreadyAdded = new List<string>();
                // Only used to decide whether the left list needs redrawing afterwards.
                var addedFields = new List<string>();

                for (int currentIndex = 0, loopTo = lstCalnevioDataFields.Items.Count - 1; currentIndex <= loopTo; currentIndex++) // for each item in the list...
                {
                    fldIsUsedAlready = false;

                    if (lstCalnevioDataFields.GetSelected(currentIndex))
                    {
                        // check if we've reached the field limit...
                        if (Information.UBound(_baclinkFields, 1) >= 200)
                        {
                            // The limit is tested before each added field. Break stops adding
                            // further selections, but fields already added in this click stay.
                            Interaction.MsgBox(Resources.NoMoreFieldsCanBeAdded + "\r\r" + Resources.TheMaximumNumberOfDataFieldsIs255, MsgBoxStyle.OkOnly, null);
                            break;
                        }

                        // Both are reset for every selected item, so code-list settings never
                        // carry over from the previous field.
                        DictionaryInfo dictInfo = default;
                        DictionaryInfo userDictInfo = default;

                        // this is a user-defined field...
                        if (currentIndex == 0)
                        {
                            // show the user-defined field dialog box...
                            using (var frm = new UserDefinedFieldConfig())
                            {
                                // Cancelling the dialog returns from the whole handler. Fields
                                // added earlier in this click stay, but the duplicate message and
                                // the left-list redraw are skipped.
                                if (FormHelper.ShowModalChild(this, frm, modalSizeable: false) == DialogResult.OK)
                                {
                                    frm.RetrieveFormOptions(ref fieldDBName, ref fieldDescr, ref fieldDataType, ref fieldWidth, ref fieldDateFormat);
                                }
                                else
                                {
                                    // cancel entire operation if form is canceled...
                                    return;
                                }
                            }
                            sectionHeaderType = "OTHER";
                        }
                        else
                        {
                            // Left-list index maps straight onto _moduleFields, because item 0 is
                            // the user-defined entry handled above.
                            ref var calnevioField = ref _moduleFields[currentIndex];
                            fieldDescr = calnevioField.Description;
                            fieldDBName = calnevioField.dbName;
                            fieldWidth = calnevioField.dbLength;
                            fieldDataType = calnevioField.dbType;
                            if (calnevioField.dbType == "DATE")
                            {
                                // DATE fields get D/M/Y as their default date format.
                                fieldDateFormat = "D/M/Y";
                            }

                            // also set the dictionary configuration defined for this field...
                            dictInfo.DictListType = calnevioField.CodeList.DictListType;
                            // Copies the category field's code-list settings, so the new entry
                            // starts with the same dictionary setup.
                            dictInfo.DictFileFormat = calnevioField.CodeList.DictFileFormat;
                            dictInfo.DictFilePath = calnevioField.CodeList.DictFilePath;
                            dictInfo.DictFileName = calnevioField.CodeList.DictFileName;
                            dictInfo.DictFieldNameCalnevioCode = calnevioField.CodeList.DictFieldNameCalnevioCode;
                            dictInfo.DictFieldNameDescription = calnevioField.CodeList.DictFieldNameDescription;


                        }

                        // Items with an empty dbName are skipped, apart from being deselected.
                        if (!string.IsNullOrEmpty(fieldDBName))
                        {
                            // check if it's already selected...
                            for (int counter = 1, loopTo1 = Information.UBound(_baclinkFields, 1); counter <= loopTo1; counter++)
                            {
                                // Duplicate check ignores case, using invariant culture, across
                                // every chosen field.
                                if (StringComparer.InvariantCultureIgnoreCase.Equals(fieldDBName, _baclinkFields[counter].ExportField.dbName))
                                {
                                    fldIsUsedAlready = true;
                                    alreadyAdded.Add(fieldDescr);
                                    break;
                                }
                            }

                            // if not, add it...
                            if (fldIsUsedAlready == false)
                            {
                                addedFields.Add(fieldDescr);

                                // redim list, adding a slot near the end of the array (before last item, which should always be empty)
                                Array.Resize(ref _baclinkFields, Information.UBound(_baclinkFields, 1) + 1 + 1);
                                int insertPosition = 0;

                                // count the number of sort tokens (i.e. fields that do not include data; usually 'test method' and 'test guideline')
                                int numSortTokens = 0;
                                // Counts only the old fields at 1..UBound-1; the new empty slot is
                                // excluded.
                                for (int j = 1, loopTo2 = Information.UBound(_baclinkFields, 1) - 1; j <= loopTo2; j++) // ignore last item, which should be blank
                                {
                                    var dbName = _baclinkFields[j].ExportField.dbName ?? "";
                                    if (dbName == (CommonFields.Microbiology.TestMethod ?? "") || dbName == (CommonFields.Microbiology.TestGuideline ?? ""))
                                        numSortTokens += 1;
                                }

                                // make sure the sort fields stay at the end of the list, since they perform specific data loading functions (Interpreted and guideline)
                                if (numSortTokens == 2)
                                {
                                    // Two tokens: the last two entries each move down one slot,
                                    // and the new field takes the third-from-last slot. Example:
                                    // 4=TestMethod, 5=TestGuideline and UBound 6 give [6]=[5],
                                    // [5]=[4], and the new field at 4. This assumes the tokens
                                    // already sit in the last old slots.
                                    _baclinkFields[Information.UBound(_baclinkFields, 1)] = _baclinkFields[Information.UBound(_baclinkFields, 1) - 1];
                                    _baclinkFields[Information.UBound(_baclinkFields, 1) - 1] = _baclinkFields[Information.UBound(_baclinkFields, 1) - 2];
                                    _baclinkFields[Information.UBound(_baclinkFields, 1) - 2] = tempLocalField;
                                    insertPosition = Information.UBound(_baclinkFields, 1) - 2;
                                }
                                else if (numSortTokens == 1)
                                {
                                    // One token: it moves to the new last slot, and the new field
                                    // goes just before it.
                                    _baclinkFields[Information.UBound(_baclinkFields, 1)] = _baclinkFields[Information.UBound(_baclinkFields, 1) - 1];
                                    _baclinkFields[Information.UBound(_baclinkFields, 1) - 1] = tempLocalField;
                                    insertPosition = Information.UBound(_baclinkFields, 1) - 1;
                                }
                                else
                                {
                                    // No tokens: the new field simply takes the new last slot.
                                    _baclinkFields[Information.UBound(_baclinkFields, 1)] = tempLocalField;
                                    insertPosition = Information.UBound(_baclinkFields, 1);
                                }

                                // Configure entry
                                if (!string.IsNullOrWhiteSpace(dictInfo.DictListType))
                                {
                                    // Ties the dictionary to this field's name and its final array
                                    // position.
                                    dictInfo.DictFieldName = fieldDBName;
                                    dictInfo.DictFieldNumber = insertPosition;

                                    // userDictInfo only gets a list type when dictInfo has one, so
                                    // both code-file saves below always run together.
                                    userDictInfo.DictListType = dictInfo.DictListType;
                                    if (userDictInfo.DictListType == "FILE")
                                    {
                                        // configure file defaults
                                        if (string.IsNullOrEmpty(userDictInfo.DictFilePath))
                                        {
                                            // Empty folders fall back to the application path.
                                            userDictInfo.DictFilePath = Globals.ApplicationPath;
                                        }

                                        if (string.IsNullOrEmpty(userDictInfo.DictFileName))
                                        {
                                            var ext = ".txt";
                                            // Default file name is built from the field and the
                                            // lab code. Example: dbName WARD and lab code L1 give
                                            // CodeDict_WARD_L1.txt.
                                            userDictInfo.DictFileName = $"CodeDict_{fieldDBName}_{Globals.BaclinkConfig.LaboratoryCode}{ext}";
                                        }

                                        if (userDictInfo.DictFieldNumber <= 0)
                                        {
                                            userDictInfo.DictFieldName = dictInfo.DictFieldName;
                                            userDictInfo.DictFieldNumber = dictInfo.DictFieldNumber;
                                        }

                                        if (string.IsNullOrEmpty(userDictInfo.DictFileFormat))
                                        {
                                            // Default format is tab-delimited text, and the
                                            // delimiter is set to the tab character to match.
                                            userDictInfo.DictFileFormat = DictionaryFileFormats.Text_Tab;
                                            userDictInfo.DictFieldDelimiter = (from c in "\t" select c).First();
                                        }

                                        if (string.IsNullOrEmpty(userDictInfo.DictFieldNameCalnevioCode))
                                        {
                                            userDictInfo.DictFieldNameCalnevioCode = "CALNEVIO code";
                                            // The code column's maximum length is carried over
                                            // from dictInfo.
                                            userDictInfo.DictFieldNameCalnevioCodeMaxLength = dictInfo.DictFieldNameCalnevioCodeMaxLength;
                                        }

                                        if (string.IsNullOrEmpty(userDictInfo.DictFieldNameLocalCode))
                                        {
                                            // Default column headings are filled only where none
                                            // is set.
                                            userDictInfo.DictFieldNameLocalCode = "Local code";
                                        }

                                        if (string.IsNullOrEmpty(userDictInfo.DictFieldNameDescription))
                                        {
                                            userDictInfo.DictFieldNameDescription = "Description";
                                        }

                                    }

                                }

                                // Define new elements to be added
                                bool returnToImportWarningScreen = true;
                                bool alternativesAllowed = true;
                                string commentsFlagForCalculatedFields = string.Empty;
                                // Passes the collected definition for slot insertPosition. The
                                // array and both dictionary structures go by ref.
                                modDatabaseRoutines.DefineBacLinkField(insertPosition, ref _baclinkFields, commentsFlagForCalculatedFields, fieldDescr, fieldDBName, fieldDataType, fieldWidth, fieldDateFormat, ref dictInfo, ref userDictInfo, returnToImportWarningScreen, alternativesAllowed, "", "");

                                // Save user-entered dictionary information, if applicable
                                if (!string.IsNullOrWhiteSpace(dictInfo.DictListType))
                                {
                                    // Writes a temporary code file in code-list mode from
                                    // dictInfo, then one in code-dictionary mode from
                                    // userDictInfo.
                                    CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeList, _baclinkFields, fieldDBName, dictInfo, new DictionaryInfoEntry[1]);
                                }
                                if (!string.IsNullOrWhiteSpace(userDictInfo.DictListType))
                                {
                                    CodeFileLibrary.SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, _baclinkFields, fieldDBName, userDictInfo, new DictionaryInfoEntry[1]);
                                }

                                // sort tokens maintain their position at the end of the list (insert before sort tokens, which is where they would reside if already in the list)
                                if (numSortTokens > 0)
                                {
                                    // Mirrors the array insert. Example: five items with two
                                    // tokens insert at list index 3, which is array index 4, the
                                    // same as insertPosition.
                                    lstLocalDataFields.Items.Insert(lstLocalDataFields.Items.Count - numSortTokens, DynamicTranslator.DataField(fieldDescr));
                                }
                                else
                                {
                                    lstLocalDataFields.Items.Add(DynamicTranslator.DataField(fieldDescr));
                                }

                            }

                        }

                        // deselect the field in the CALNEVIO list
                        lstCalnevioDataFields.SetSelected(currentIndex, false);

                    } // selected item check

                } // for each field in CALNEVIO list

                // Show fields that can't be added
                if (alreadyAdded.Any())
                {
                    // Duplicates are listed by their localized descriptions, separated by commas.
                    var listing = string.Join(", ", alreadyAdded.Select(f => DynamicTranslator.DataField(f)));
                    MessageBox.Show($"{Resources.TheFollowingDataFieldsHaveAlreadyBeenSelected}{Environment.NewLine}{Environment.NewLine}{listing}");
                }

                if (addedFields.Any())
                {
                    // Redraws the left list so new asterisks appear and the selection returns to
                    // the first entry.
                    UpdateCalnevioFieldList(); // redraw list to move selected item back to the top
                }

            }
            catch (Exception ex)
            {
                bool argblnCancel = false;
                // Unlike cmdMoveLeft_Click, this handler passes the caught exception itself to the
                // error handler.
                MainModule.SystemErrorHandler(ex, "cmdMoveRight_Click", ModuleName, false, ref argblnCancel);
            }

        }

        private void lstCalnevioDataFields_DoubleClick(object eventSender, EventArgs eventArgs)
        {
            // Double-click does the same as the --> button.
            cmdMoveRight_Click(cmdMoveRight, new EventArgs());
        }

        private void lstModuleList_SelectedIndexChanged(object eventSender, EventArgs eventArgs)
        {
            const string SubName = "lstModuleList_SelectedIndexChanged";

            try
            {

                // SelectedValue is the untranslated Item1 key, not the displayed name.
                string moduleName = Conversions.ToString(lstModuleList.SelectedValue);

                // First fills _moduleFields from the main field table for this category.
                modDatabaseRoutines.ReadModuleFields(Globals.FieldListTable, ref moduleName, ref _moduleFields, false);

                if (_supplementalDataFieldsTable != null && _supplementalDataFieldsTable.Rows.Count > 0)
                {
                    // Then reads the same category from the supplemental table into the same
                    // array, with the final flag set to true.
                    modDatabaseRoutines.ReadModuleFields(_supplementalDataFieldsTable, ref moduleName, ref _moduleFields, true);
                }

                // Redraw needed so the left list matches the newly loaded _moduleFields.
                UpdateCalnevioFieldList();

            }
            catch (Exception ex)
            {
                bool argblnCancel = false;
                MainModule.SystemErrorHandler(ex, SubName, ModuleName, false, ref argblnCancel);
            }

        }

        private void lstCalnevioDataFields_KeyPress(object eventSender, KeyPressEventArgs eventArgs)
        {
            // Enter key
            int KeyAscii = Strings.Asc(eventArgs.KeyChar);
            // Enter adds the selected fields like the --> button.
            if (KeyAscii == 13)
            {
                // Zeroing the key marks it as handled below, so the list box does not process
                // Enter itself.
                KeyAscii = 0;
                cmdMoveRight_Click(cmdMoveRight, new EventArgs());
            }

            eventArgs.KeyChar = Strings.Chr(KeyAscii);
            if (KeyAscii == 0)
                eventArgs.Handled = true;
        }

        /// <summary>
        /// Copies the working array into a new global array of the same length, with slot 0 left at
        /// its default. Then FindStandardExportFields runs and the form closes.
        /// </summary>
        private void cmdOK_Click(object sender, EventArgs e)
        {

            // make a copy of the field list so the form can be canceled to abort changes...
            try
            {
                Globals.BacLinkFields = new Type_ImportExportFields[Information.UBound(_baclinkFields, 1) + 1];
                for (int i = 1, loopTo = Information.UBound(_baclinkFields, 1); i <= loopTo; i++)
                    Globals.BacLinkFields[i] = _baclinkFields[i];
                ImportRoutines.FindStandardExportFields();
                Close();
            }

            catch (Exception ex)
            {
                bool argblnCancel = false;
                MainModule.SystemErrorHandler(ex, "cmdOK_Click", ModuleName, false, ref argblnCancel);
            }
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            // Closes without copying back, so Globals.BacLinkFields keeps its state from before
            // the form opened.
            Close();
        }

        private void SupplementalFieldListBrowseButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Wait cursor shows while the dialog opens; the finally block always restores the
                // arrow.
                Cursor = Cursors.WaitCursor;

                using (var openFileDialog = new OpenFileDialog())
                {
                    // Falls back to the application code path when no supplemental file is set or
                    // its folder no longer exists.
                    if (string.IsNullOrWhiteSpace(Globals.BaclinkConfig.SupplementalDataFieldList)
                        || !Directory.Exists(Path.GetDirectoryName(Globals.BaclinkConfig.SupplementalDataFieldList)))
                    {
                        openFileDialog.InitialDirectory = Globals.ApplicationCodePath;
                    }
                    else
                    {
                        openFileDialog.InitialDirectory = Path.GetDirectoryName(Globals.BaclinkConfig.SupplementalDataFieldList);
                        // Pre-selects the current file when its folder exists.
                        openFileDialog.FileName = Globals.BaclinkConfig.SupplementalDataFieldList;
                    }

                    // Offers a text-file filter and an all-files filter, with txt as the default
                    // extension.
                    openFileDialog.Filter = $"{Resources.TextFiles}|*.txt|{Resources.AllFiles}|*.*";
                    openFileDialog.DefaultExt = "txt";


                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        var filePath = openFileDialog.FileName;
                        SupplementalFieldListTextBox.Text = filePath;
                        // The chosen path goes into the global config at once, so Cancel on this
                        // form does not undo it.
                        Globals.BaclinkConfig.SupplementalDataFieldList = filePath;
                        // Reloads the categories so the new file's categories appear. This also
                        // resets the selection to Standard.
                        LoadAvailableFields();
                    }
                }

            }
            finally
            {
                Cursor = Cursors.Arrow;
            }

        }

    }

}
