/*
 * Fills a Windows Forms list box with the valid codes for one import field, for the user to choose
 * from. Each entry is usually a code, a tab, then a display text. `UpdateValueList` clears the box
 * first. For date fields it shows only help text. Otherwise it tries the user code dictionary for
 * the field, and if that yields no rows it falls back to a built-in list picked by field name. The
 * field name is checked against literal names and `TorroTec` field constants, and
 * `SourceType`, `ExtendedList` and `SetBreakpoints` adjust some lists. Any exception goes to the
 * shared system error handler instead of reaching the caller.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using TorroTec_Resources = TorroTec.TorroTec_Resources;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static Microsoft.VisualBasic.Strings;
using static Microsoft.VisualBasic.CompilerServices.Operators;


namespace BacLink
{
	static partial class ImportRoutines
	{
        /// <summary>
        /// Replaces the contents of `TheListBox` with entries for field `TheFieldNumber`, named
        /// `ListVariable`. `TheCodeListCodes` and `TheCodeListDescriptions` are used only by the
        /// default branch, as parallel arrays indexed from 1. `ExtendedList` equal to 1 shows full
        /// specimen and organism lists; any other value shows only short-list entries.
        /// `SetBreakpoints` switches the organism-group list to a reduced set. `SourceType` picks
        /// human, animal or food variants of some lists and is matched exactly, so lower-case
        /// values get the default list.
        /// </summary>
        public static void UpdateValueList(int TheFieldNumber, string ListVariable, string VariableType, string VariableDescription, ref ListBox TheListBox, int ExtendedList, string SourceType, bool SetBreakpoints, string[] TheCodeListCodes, string[] TheCodeListDescriptions)
		{
			int RowCounter;
			string AllOrganismCode = string.Empty;
			// Starts as an empty array so it can be passed by ref before any dictionary has been
			// read.
			TorroTec.DictionaryInfoEntry[] DictionaryInfo = new TorroTec.DictionaryInfoEntry[0];
			Collection AntibioticCollection = new Collection();
			string AntibioticGuidelines = string.Empty;
			string AntibioticName = string.Empty;
			string AntibioticCode = string.Empty;
			string AntibioticPotency = string.Empty;
			bool InducibleClindamycin = false;
			bool BLNAR = false;
			bool ESBL = false;
			bool CarbapenemResistance = false;
			string lang = string.Empty;

			try
			{
				// Clearing first means every path, including the early return and a failure
				// partway through, starts from an empty box rather than adding to an earlier
				// field's entries.
				TheListBox.Items.Clear();

				// Don't populate the list if the variable is a date
				if (VariableType == "Date")
				{
					// Date fields have no code list, so the box shows the field description and
					// name as plain help lines, spaced with blank rows and indented by a space.
					TheListBox.Items.Add(string.Empty);
					TheListBox.Items.Add(" " + VariableDescription);
					TheListBox.Items.Add(string.Empty);
					TheListBox.Items.Add(" " + ListVariable);
					// Only the date-of-birth field gets the extra line showing how age is derived
					// from the specimen date.
					if ((ListVariable ?? "") == (TorroTec.CommonFields.Origin.DateOfBirth ?? ""))
					{
						TheListBox.Items.Add(string.Empty);
						TheListBox.Items.Add(" [" + TorroTec.DynamicTranslator.DataField("Age") + "] = [" + TorroTec.DynamicTranslator.DataField("Specimen Date") + "] - [" + TorroTec.DynamicTranslator.DataField("Date Of birth") + "]");
					}

				}
				else
				{
					// The dictionary type comes from the export field's code list settings. Only
					// `TABLE` or `FILE`, in any letter case, sends the method to the user
					// dictionary first.
					string DictListType = Globals.BacLinkFields[TheFieldNumber].ExportField.CodeList.DictListType;
					if (!string.IsNullOrEmpty(DictListType) && new string[] { "TABLE", "FILE" }.Contains(DictListType.ToUpperInvariant()))
					{
						var argFormMode = CodeListDictionaryConfiguration.FormModes.CodeList;
						string argFullFileName = Globals.ValidEntriesTempFile;
						bool argFirstOption = true;
						bool argSecondOption = false;
						// Loads the user codes into `DictionaryInfo` through its ref parameter.
						// The two option flags and the temp file name are passed as locals so the
						// call can take them by ref.
						CodeFileLibrary.RetrieveUserCodes(TheFieldNumber, argFormMode, ref Globals.TemporaryFilesPath, ref argFullFileName, ref DictionaryInfo, ref argFirstOption, ref argSecondOption);
						// Element 0 is skipped, so a count of 1 or less means no real dictionary
						// rows. In that case nothing is added and control moves on to the built-in
						// lists.
						if (DictionaryInfo.Count() > 1)
						{
							foreach (var Dict in DictionaryInfo.Skip(1))
							{
								// Rows with a blank or whitespace-only code are left out, so a
								// dictionary holding only such rows also falls through to the
								// built-in lists.
								if (!string.IsNullOrWhiteSpace(Dict.DictCalnevioCode))
								{
									TheListBox.Items.Add(Dict.DictCalnevioCode + "\t" + Dict.DictFullText);
								}
							}
						}
						// Return only when the dictionary produced entries. Otherwise the built-in
						// list for the field is used, even though a dictionary type was
						// configured.
						if (TheListBox.Items.Count > 0)
						{
							return;
						}
					}

					// Populate the list box 
					switch (ListVariable ?? "")
					{

						// These three field names share the default animal-type list.
						case "ANIM_TYPE":
						case "TYPE_ORIG":
						case "CATEGORY":
							TorroTec.CodeListLibrary.AddCodesToListBox(TorroTec.AnimalTypes.DefaultList(Globals.ApplicationCodePath), TheListBox);
							break;
						case "FOOD_CAT":
							// The food category list always comes from the user codes.
							// `DictionaryInfo` is reset to a single slot so that, if nothing is
							// retrieved, `UBound` is 0 and the loop below adds nothing.
							DictionaryInfo = new TorroTec.DictionaryInfoEntry[1];
							var argFormMode7 = CodeListDictionaryConfiguration.FormModes.CodeList;
							string argFullFileName7 = Globals.ValidEntriesTempFile;
							bool argFirstOption7 = true;
							bool argSecondOption7 = false;
							var _with14 = TheListBox;
							CodeFileLibrary.RetrieveUserCodes(TheFieldNumber, argFormMode7, ref Globals.TemporaryFilesPath, ref argFullFileName7, ref DictionaryInfo, ref argFirstOption7, ref argSecondOption7);
							var loopTo = Information.UBound(DictionaryInfo, 1);
							// Starts at index 1, matching the convention that slot 0 is not an
							// entry. Unlike the dictionary block above, codes here are trimmed and
							// blank codes are not skipped.
							for (RowCounter = 1; RowCounter <= loopTo; RowCounter++)
							{
								_with14.Items.Add(Trim(DictionaryInfo[RowCounter].DictCalnevioCode) + "\t" + DictionaryInfo[RowCounter].DictFullText);
							}
							break;
						case "SEX_CATEG":
							TorroTec.CodeListLibrary.AddCodesToListBox(TorroTec.SexCategories.DefaultList(Globals.ApplicationCodePath), TheListBox);
							break;
						case "ORGANISMGROUPS":

							// With breakpoints set, only the broad Gram and anaerobe groups and a
							// short genus list are offered. The full list follows in the else
							// branch.
							if (SetBreakpoints == true)
							{
								// These codes are not valid for the CALNEVIO breakpoints tables. They'll populate accurately as the user
								// enters individual organism codes.
								var _with4 = TheListBox;
								_with4.Items.Add(TorroTec.OrganismGroups.GramNegativeOrganisms.Code + "\t" + TorroTec_Resources.Resources.GramNegativeOrganisms);
								_with4.Items.Add(TorroTec.OrganismGroups.GramPositiveOrganisms.Code + "\t" + TorroTec_Resources.Resources.GramPositiveOrganisms);
								_with4.Items.Add(TorroTec.OrganismGroups.Anaerobes.Code + "\t" + TorroTec_Resources.Resources.Anaerobes);
								// `AN-` and `AN+` split anaerobes by Gram reaction. Their
								// descriptions combine two resource strings, giving for example
								// "Anaerobes, Gram-negative" in English.
								_with4.Items.Add("AN-\t" + TorroTec_Resources.Resources.Anaerobes + ", " + TorroTec_Resources.Resources.GramNegative);
								_with4.Items.Add("AN+\t" + TorroTec_Resources.Resources.Anaerobes + ", " + TorroTec_Resources.Resources.GramPositive);
								_with4.Items.Add("ACI\t" + TorroTec.DynamicTranslator.Organism("Acinetobacter sp."));
								_with4.Items.Add("BAC\t" + TorroTec.DynamicTranslator.Organism("Bacteroides sp."));
								_with4.Items.Add("CAM\t" + TorroTec.DynamicTranslator.Organism("Campylobacter sp."));
								_with4.Items.Add("COR\t" + TorroTec.DynamicTranslator.Organism("Corynebacterium sp."));
								_with4.Items.Add("ENB\t" + TorroTec.DynamicTranslator.Organism("Enterobacter sp."));
								_with4.Items.Add("ENT\t" + TorroTec.DynamicTranslator.Organism("Enterococcus sp."));
								_with4.Items.Add("HAE\t" + TorroTec.DynamicTranslator.Organism("Haemophilus sp."));
								_with4.Items.Add("KLE\t" + TorroTec.DynamicTranslator.Organism("Klebsiella sp."));
								_with4.Items.Add("PSE\t" + TorroTec.DynamicTranslator.Organism("Pseudomonas sp."));
								_with4.Items.Add("SHI\t" + TorroTec.DynamicTranslator.Organism("Shigella sp."));
								_with4.Items.Add("SAL\t" + TorroTec.DynamicTranslator.Organism("Salmonella sp."));
								_with4.Items.Add("STA\t" + TorroTec.DynamicTranslator.Organism("Staphylococcus sp."));
								_with4.Items.Add("SCN\t" + TorroTec.DynamicTranslator.Organism("Staphylococcus, coagulase negative"));
								_with4.Items.Add("STR\t" + TorroTec.DynamicTranslator.Organism("Streptococcus sp."));
								_with4.Items.Add("SVI\t" + TorroTec.DynamicTranslator.Organism("Streptococcus viridans"));
							}
							else
							{
								// Groups
								AllOrganismCode = "ALL";
								// `ALL` is added first so the all-organisms choice heads the list,
								// ahead of the group codes and single genera.
								TheListBox.Items.Add(AllOrganismCode + "\t" + TorroTec_Resources.Resources.AllOrganisms);
								var _with3 = TheListBox;
								_with3.Items.Add(TorroTec.OrganismGroups.GramPositiveOrganisms.Code + "\t" + TorroTec_Resources.Resources.GramPositiveOrganisms);
								_with3.Items.Add(TorroTec.OrganismGroups.GramNegativeOrganisms.Code + "\t" + TorroTec_Resources.Resources.GramNegativeOrganisms);
								_with3.Items.Add("EBC\t" + TorroTec_Resources.Resources.Enterobacterales);
								_with3.Items.Add("NFR\t" + TorroTec_Resources.Resources.NonfermentingGramNegativeRods);
								_with3.Items.Add(TorroTec.OrganismGroups.Anaerobes.Code + "\t" + TorroTec_Resources.Resources.AllAnaerobes);
								_with3.Items.Add(TorroTec.OrganismGroups.Mycobacteria.Code + "\t" + TorroTec_Resources.Resources.AllMycobacteria);
								_with3.Items.Add(TorroTec.OrganismGroups.Fungi.Code + "\t" + TorroTec_Resources.Resources.AllFungi);
								_with3.Items.Add(TorroTec.OrganismGroups.Parasites.Code + "\t" + TorroTec_Resources.Resources.AllParasites);
								_with3.Items.Add("CMS\t" + TorroTec_Resources.Resources.CommonCommensals);

								// Individual organisms
								_with3.Items.Add("AC-\t" + TorroTec.DynamicTranslator.Organism("Acinetobacter sp."));
								_with3.Items.Add("AEC\t" + TorroTec.DynamicTranslator.Organism("Aerococcus sp."));
								_with3.Items.Add("AER\t" + TorroTec.DynamicTranslator.Organism("Aeromonas sp."));
								_with3.Items.Add("BCS\t" + TorroTec.DynamicTranslator.Organism("Bacillus sp."));
								_with3.Items.Add("BAC\t" + TorroTec.DynamicTranslator.Organism("Bacteroides sp."));
								_with3.Items.Add("BUK\t" + TorroTec.DynamicTranslator.Organism("Burkholderia sp."));
								_with3.Items.Add("BCX\t" + TorroTec.DynamicTranslator.Organism("Burkholderia cepacia complex"));
								_with3.Items.Add("CAM\t" + TorroTec.DynamicTranslator.Organism("Campylobacter sp."));
								_with3.Items.Add("CAN\t" + TorroTec.DynamicTranslator.Organism("Candida sp."));
								_with3.Items.Add("CI-\t" + TorroTec.DynamicTranslator.Organism("Citrobacter sp."));
								_with3.Items.Add("COR\t" + TorroTec.DynamicTranslator.Organism("Corynebacterium sp."));
								_with3.Items.Add("EN-\t" + TorroTec.DynamicTranslator.Organism("Enterobacter sp."));
								_with3.Items.Add("ENT\t" + TorroTec.DynamicTranslator.Organism("Enterococcus sp."));
								_with3.Items.Add("ESC\t" + TorroTec.DynamicTranslator.Organism("Escherichia sp."));
								_with3.Items.Add("FLA\t" + TorroTec.DynamicTranslator.Organism("Flavobacterium sp."));
								_with3.Items.Add("FRA\t" + TorroTec.DynamicTranslator.Organism("Francisella sp."));
								_with3.Items.Add("HA-\t" + TorroTec.DynamicTranslator.Organism("Haemophilus sp."));
								_with3.Items.Add("KL-\t" + TorroTec.DynamicTranslator.Organism("Klebsiella sp."));
								_with3.Items.Add("LIS\t" + TorroTec.DynamicTranslator.Organism("Listeria sp."));
								_with3.Items.Add("MO-\t" + TorroTec.DynamicTranslator.Organism("Moraxella sp."));
								_with3.Items.Add("MOR\t" + TorroTec.DynamicTranslator.Organism("Morganella sp."));
								_with3.Items.Add("MYC\t" + TorroTec.DynamicTranslator.Organism("Mycobacterium sp."));
								_with3.Items.Add("MAX\t" + TorroTec.DynamicTranslator.Organism("Mycobacterium avium complex"));
								_with3.Items.Add("MTX\t" + TorroTec.DynamicTranslator.Organism("Mycobacterium tuberculosis complex"));
								_with3.Items.Add("SGM\t" + TorroTec.DynamicTranslator.Organism("Other slow-growing Mycobacteria"));
								_with3.Items.Add("RGM\t" + TorroTec.DynamicTranslator.Organism("Rapidly-growing Mycobacteria"));
								_with3.Items.Add("NE-\t" + TorroTec.DynamicTranslator.Organism("Neisseria sp."));
								_with3.Items.Add("PR-\t" + TorroTec.DynamicTranslator.Organism("Proteus sp."));
								_with3.Items.Add("PRV\t" + TorroTec.DynamicTranslator.Organism("Providencia sp."));
								_with3.Items.Add("PS-\t" + TorroTec.DynamicTranslator.Organism("Pseudomonas sp."));
								_with3.Items.Add("SAL\t" + TorroTec.DynamicTranslator.Organism("Salmonella sp."));
								_with3.Items.Add("SE-\t" + TorroTec.DynamicTranslator.Organism("Serratia sp."));
								_with3.Items.Add("SHI\t" + TorroTec.DynamicTranslator.Organism("Shigella sp."));
								_with3.Items.Add("STA\t" + TorroTec.DynamicTranslator.Organism("Staphylococcus sp."));
								_with3.Items.Add("SCN\t" + TorroTec.DynamicTranslator.Organism("Staphylococcus, coagulase negative"));
								_with3.Items.Add("STE\t" + TorroTec.DynamicTranslator.Organism("Stenotrophomonas sp."));
								_with3.Items.Add("STR\t" + TorroTec.DynamicTranslator.Organism("Streptococcus sp."));
								_with3.Items.Add("SVI\t" + TorroTec.DynamicTranslator.Organism("Streptococcus viridans"));
								_with3.Items.Add("BS-\t" + TorroTec.DynamicTranslator.Organism("Streptococcus, beta-hemolytic"));
								_with3.Items.Add("VI-\t" + TorroTec.DynamicTranslator.Organism("Vibrio sp."));
								_with3.Items.Add("YER\t" + TorroTec.DynamicTranslator.Organism("Yersinia sp."));
							}
							break;

						// special, user-defined lists
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Hidden.Origin ?? ""):
							var _with5 = TheListBox;
							// Origin codes are single lower-case letters for human, animal, food
							// and environment.
							_with5.Items.Add("h\t" + TorroTec_Resources.Resources.Human);
							_with5.Items.Add("a\t" + TorroTec_Resources.Resources.Animal);
							_with5.Items.Add("f\t" + TorroTec_Resources.Resources.Food);
							_with5.Items.Add("e\t" + TorroTec_Resources.Resources.Environment);

							break;

						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Origin.Age ?? ""):
							// Age has no code list. The box instead shows the accepted formats: a
							// plain number for years, and suffixes m, d and w for months, days and
							// weeks, for example 3m or 2w. The derivation formula follows.
							var _with6 = TheListBox;
							_with6.Items.Add(string.Empty);
							_with6.Items.Add("  " + TorroTec.DynamicTranslator.DataField("Age"));
							_with6.Items.Add(string.Empty);
							_with6.Items.Add("  " + TorroTec_Resources.Resources.Years + ":   1,2,3,...");
							_with6.Items.Add("  " + TorroTec_Resources.Resources.Months + ":  1m,2m,3m,...,11m");
							_with6.Items.Add("  " + StrConv(TorroTec_Resources.Resources.Days, VbStrConv.ProperCase) + ":    1d,2d,3d,...,30d");
							_with6.Items.Add("  " + TorroTec_Resources.Resources.Weeks + ":   1w,2w,3w,...,51w");
							_with6.Items.Add(string.Empty);
							_with6.Items.Add("  [" + TorroTec.DynamicTranslator.DataField("Age") + "] = [" + TorroTec.DynamicTranslator.DataField("Specimen date") + "] - [" + TorroTec.DynamicTranslator.DataField("Date of birth") + "]");
							break;
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Origin.Sex ?? ""):
							var _with7 = TheListBox;
							// The upper index is the length minus 1, and the loop starts at 1. For
							// a default list of length 4, entries 1 to 3 are added and slot 0 is
							// left out.
							var SexCatCounter = TorroTec.SexCategories.DefaultList(Globals.ApplicationCodePath).Length - 1;
							var loopTo1 = SexCatCounter;
							for (RowCounter = 1; RowCounter <= loopTo1; RowCounter++)
							{
								var _with8 = TorroTec.SexCategories.DefaultList(Globals.ApplicationCodePath)[RowCounter];
								_with7.Items.Add(_with8.Code + "\t" + _with8.TextDisplay);
							}
							break;
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Location.Ward ?? ""):
							var _with9 = TheListBox;
							// Locations are read from index 1 up to the array's upper bound. An
							// empty or one-slot array adds nothing.
							var loopTo2 = Information.UBound(Globals.Locations, 1);
							for (RowCounter = 1; RowCounter <= loopTo2; RowCounter++)
							{
								// When the code and full name are equal, the name is not repeated.
								// A ward with code `ICU` and name `ICU` becomes `ICU` followed by
								// a bare tab.
								if ((Globals.Locations[RowCounter].CalnevioCode ?? "") != (Globals.Locations[RowCounter].FullName ?? ""))
								{
									_with9.Items.Add(Trim(Globals.Locations[RowCounter].CalnevioCode) + "\t" + Globals.Locations[RowCounter].FullName);
								}
								else
								{
									_with9.Items.Add(Trim(Globals.Locations[RowCounter].CalnevioCode) + "\t");
								}
							}
							break;
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Location.Institution ?? ""):
							var _with10 = TheListBox;
							var loopTo3 = Information.UBound(Globals.Institutions, 1);
							for (RowCounter = 1; RowCounter <= loopTo3; RowCounter++)
							{
								// Institution entries are added as stored, with no tab split, so
								// their format depends on what `Globals.Institutions` holds.
								_with10.Items.Add(Globals.Institutions[RowCounter]);
							}
							break;
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Location.Department ?? ""):
							var _with11 = TheListBox;
							// A length of 2 or more means at least one loaded department beyond
							// slot 0. Otherwise the default department types are used, skipping
							// their first element.
							if (Globals.Departments.Length >= 2)
							{
								var loopTo4 = Information.UBound(Globals.Departments, 1);
								for (RowCounter = 1; RowCounter <= loopTo4; RowCounter++)
								{
									_with11.Items.Add(Globals.Departments[RowCounter]);
								}
							}
							else
							{
								foreach (var dept in TorroTec.DepartmentTypes.DefaultList(Globals.ApplicationCodePath).Skip(1))
								{
									_with11.Items.Add(dept.Code + "\t" + dept.TextDisplay);
								}
							}
							break;
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Location.WardType ?? ""):
							// Ward type lists depend on the data source. Any value other than the
							// three exact upper-case names, including null or empty, gets the
							// default location types.
							switch (SourceType ?? "")
							{
								case "HUMAN":
								{
									TorroTec.CodeListLibrary.AddCodesToListBox(TorroTec.LocationTypes.Human(Globals.ApplicationCodePath), TheListBox);
									break;
								}

								case "ANIMAL":
								{
									TorroTec.CodeListLibrary.AddCodesToListBox(TorroTec.LocationTypes.Animal(Globals.ApplicationCodePath), TheListBox);
									break;
								}

								case "FOOD":
								{
									TorroTec.CodeListLibrary.AddCodesToListBox(TorroTec.LocationTypes.Food(Globals.ApplicationCodePath), TheListBox);
									break;
								}

								default:
								{
									TorroTec.CodeListLibrary.AddCodesToListBox(TorroTec.LocationTypes.DefaultList(Globals.ApplicationCodePath), TheListBox);
									break;
								}
							}

							break;
						case string _ when (ListVariable ?? "") == (TorroTec.VetFields.AnimalSpecies ?? ""):
							TorroTec.CodeListLibrary.AddCodesToListBox(TorroTec.AnimalSpecies.DefaultList(Globals.ApplicationCodePath, true), TheListBox);
							break;
						// non-standard coded lists
						case string _ when (ListVariable ?? "") == (TorroTec.VetFields.MarketCategory ?? ""):
							TorroTec.CodeListLibrary.AddCodesToListBox(TorroTec.MarketCategories.DefaultList(Globals.ApplicationCodePath), TheListBox);
							break;
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Origin.PatientType ?? ""):
							// Patient types have human and animal variants only, so `FOOD` and any
							// other source get the default list.
							switch (SourceType ?? "")
							{
								case "HUMAN":
								{
									TorroTec.CodeListLibrary.AddCodesToListBox(TorroTec.PatientTypes.Human, TheListBox);
									break;
								}

								case "ANIMAL":
								{
									TorroTec.CodeListLibrary.AddCodesToListBox(TorroTec.PatientTypes.Animal, TheListBox);
									break;
								}

								default:
								{
									TorroTec.CodeListLibrary.AddCodesToListBox(TorroTec.PatientTypes.DefaultList, TheListBox);
									break;
								}
							}

							break;
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Specimen.SpecimenType ?? ""):
							var _with17 = TheListBox;
							var loopTo5 = Information.UBound(Globals.CalnevioSpecimens, 1);
							for (RowCounter = 1; RowCounter <= loopTo5; RowCounter++)
							{
								// ... add specimens based on the extended list setting
								ref var with_18 = ref Globals.CalnevioSpecimens[RowCounter];
								{
									// `ShortList` is converted with VB rules, so for example a
									// string "True" or a nonzero number counts as true.
									bool withBlock = Conversions.ToBoolean(with_18.ShortList);
									// `ExtendedList` equal to 1 lists every specimen. Any other
									// value lists only those flagged for the short list.
									if (ExtendedList == 1 || withBlock)
									{
										_with17.Items.Add(Trim(with_18.SpecimenCode) + "\t" + with_18.SpecimenName);
									}
								}
							}
							break;
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Specimen.Reason ?? ""):
							TorroTec.CodeListLibrary.AddCodesToListBox(TorroTec.SpecimenReasons.DefaultList(Globals.ApplicationCodePath), TheListBox);
							break;
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Microbiology.Organism ?? ""):
							{
								var _with20 = TheListBox;
								// The language is fixed here, so each organism entry is its
								// trimmed code, a tab and the translated organism name.
								lang = "English";
								var loopTo6 = Information.UBound(Globals.CalnevioOrganisms, 1);
								for (RowCounter = 1; RowCounter <= loopTo6; RowCounter++)
								{
									ref var with_21 = ref Globals.CalnevioOrganisms[RowCounter];
									{
										// ... add organisms based on the extended list setting
										bool withBlock = with_21.CalnevioOrganismCommon;
										// As with specimens, `ExtendedList` equal to 1 shows every
										// organism. Otherwise only entries marked common are
										// shown.
										if (ExtendedList == 1 || withBlock)
										{
											switch (lang ?? "")
											{
												case "Chinese, Simplified":
												{
													_with20.Items.Add(Trim(with_21.CalnevioOrganismCode) + "\t" + with_21.CalnevioOrganismName + "\t" + TorroTec.DynamicTranslator.Organism(with_21.CalnevioOrganismName));
													break;
												}

												default:
												{
													_with20.Items.Add(Trim(with_21.CalnevioOrganismCode) + "\t" + TorroTec.DynamicTranslator.Organism(with_21.CalnevioOrganismName));
													break;
												}
											}
										}
									}
								}

								break;
							}

						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Hidden.OrganismType ?? ""):
							var _with23 = TheListBox;
							// The library's organism type codes come first. Protozoa and helminths
							// are then added after them with single-letter codes.
							TorroTec.CodeListLibrary.AddCodesToListBox(TorroTec.OrganismTypeCodes.DefaultList, TheListBox);
							_with23.Items.Add("p\t" + TorroTec_Resources.Resources.Protozoa);
							_with23.Items.Add("h\t" + TorroTec_Resources.Resources.Helminths);
							break;
						// All these screening and resistance test fields share the same two-entry
						// list, positive and negative.
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Microbiology.BetaLactamase ?? ""):
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Microbiology.ESBL ?? ""):
						case "OXA_SCREEN":
						case "MLS_DTEST":
						case "DTEST_ERY":
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Microbiology.MRSA ?? ""):
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Microbiology.VRE ?? ""):
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Microbiology.MrsaScreeningTest ?? ""):
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Microbiology.InducibleClindamycinResistance ?? ""):
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Microbiology.BLNAR ?? ""):
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Microbiology.CarbapenemResistance ?? ""):
						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Microbiology.AmpC ?? ""):
							{
								var _with24 = TheListBox;
								_with24.Items.Add("+\t" + TorroTec_Resources.Resources.Positive);
								_with24.Items.Add("-\t" + TorroTec_Resources.Resources.Negative);
								break;
							}

						case string _ when (ListVariable ?? "") == (TorroTec.CommonFields.Microbiology.TestMethod ?? ""):
							{
								var _with25 = TheListBox;
								// Test method entries hold the localized method name before the
								// tab and an empty description after it.
								_with25.Items.Add(TorroTec_Resources.Resources.DiskDiffusion + "\t" + string.Empty);
								_with25.Items.Add(TorroTec_Resources.Resources.MIC + "\t" + string.Empty);
								_with25.Items.Add(TorroTec_Resources.Resources.Etest + "\t" + string.Empty);
								break;

							}


						case "ANTIBIOTIC":
							{
								var _with26 = TheListBox;
								// The first antibiotic entry has an empty code, so the user can
								// map to an antibiotic not in the table.
								_with26.Items.Add("\t(User-defined antibiotic)");

								// Rows are read in table order. The special test entries below are
								// placed by comparing names, not by sorting the list box.
								foreach (DataRow row in Globals.AntibioticsTable.Rows)
								{
									AntibioticCode = TorroTec.DatabaseHelper.NullSafeString(row["CALNEVIO_ABX_CODE"]);
									AntibioticName = TorroTec.DynamicTranslator.Antibiotic(TorroTec.DatabaseHelper.NullSafeString(row["ANTIBIOTIC"]));
									AntibioticGuidelines = TorroTec.DatabaseHelper.NullSafeString(row["GUIDELINES"]);
									AntibioticPotency = TorroTec.DatabaseHelper.NullSafeString(row["POTENCY"]);

									// Beta-lactamase codes should go sequentially before the first acutal antibiotic code
									if (!string.IsNullOrEmpty(AntibioticCode) && StrComp(AntibioticName, TorroTec.DynamicTranslator.DataField("Beta-lactamase"), CompareMethod.Text) > 0 && BLNAR == false)
									{
										_with26.Items.Add("BETA\t" + TorroTec.DynamicTranslator.DataField("Beta-lactamase"));
										BLNAR = true;
									}

									// ESBL test final interpretations should go sequentially before the first acutal antibiotic code, right after betalactamase
									if (!string.IsNullOrEmpty(AntibioticCode) && StrComp(AntibioticName, TorroTec.DynamicTranslator.DataField("ESBL"), CompareMethod.Text) > 0 && ESBL == false)
									{
										_with26.Items.Add("ESBL\t" + TorroTec.DynamicTranslator.DataField("ESBL"));
										ESBL = true;
									}

									// Inducible clindamycin resistance  test final interpretations should go sequentially before the first acutal antibiotic code, right after betalactmases
									if (!string.IsNullOrEmpty(AntibioticCode) && StrComp(AntibioticName, TorroTec.DynamicTranslator.DataField("Inducible clindamycin resistance"), CompareMethod.Text) > 0 && InducibleClindamycin == false)
									{
										_with26.Items.Add("INDUC_CLI\t" + TorroTec.DynamicTranslator.DataField("Inducible clindamycin resistance"));
										InducibleClindamycin = true;
									}

									// Carbapenemase test final interpretations should go sequentially before the first acutal antibiotic code
									if (!string.IsNullOrEmpty(AntibioticCode) && StrComp(AntibioticName, TorroTec_Resources.Resources.CarbapenemResistance, CompareMethod.Text) > 0 && CarbapenemResistance == false)
									{
										_with26.Items.Add("CARBAPENEM\t" + TorroTec_Resources.Resources.CarbapenemResistance);
										CarbapenemResistance = true;
									}

									// The code gets a short potency suffix appended. Because the
									// potency is passed by ref, `MakeFullAntibioticName` receives
									// `AntibioticPotency` as it stands after `MakeShortPotency`
									// returns.
									_with26.Items.Add(AntibioticCode + TorroTec.Misc.MakeShortPotency(ref AntibioticPotency) + "\t" + TorroTec.CodeLookup.MakeFullAntibioticName(AntibioticName, AntibioticGuidelines, AntibioticPotency));
								}

								break;
							}

						case "ANTIBIOTIC RESULT":
							{
								var _with27 = TheListBox;
								// The interpretation codes, in fixed order: R, I, S, SDD, NS, WT,
								// NWT.
								_with27.Items.Add("R\t" + TorroTec_Resources.Resources.Resistant);
								_with27.Items.Add("I\t" + TorroTec_Resources.Resources.Intermediate);
								_with27.Items.Add("S\t" + TorroTec_Resources.Resources.Susceptible);
								_with27.Items.Add("SDD\t" + TorroTec_Resources.Resources.SusceptibleDoseDependent);
								_with27.Items.Add("NS\t" + TorroTec_Resources.Resources.NonSusceptible);
								_with27.Items.Add("WT\t" + TorroTec_Resources.Resources.WildType);
								_with27.Items.Add("NWT\t" + TorroTec_Resources.Resources.NonWildType);
								break;
							}

						default:
							{
								var _with28 = TheListBox;
								// For any other field, the caller's arrays supply the list from
								// index 1 to the codes array's upper bound. The descriptions array
								// must be at least that long, or indexing throws and the handler
								// below reports it.
								var loopTo7 = Information.UBound(TheCodeListCodes, 1);
								for (RowCounter = 1; RowCounter <= loopTo7; RowCounter++)
								{
									_with28.Items.Add(TheCodeListCodes[RowCounter] + "\t" + TheCodeListDescriptions[RowCounter]);
								}

								break;
							}
					}
				}
			}
			catch (Exception ex)
			{
				// Passed by ref to the handler, starting as false.
				bool argblnAsk = false;
				// Every failure in the method ends here and is not rethrown. The list box keeps
				// whatever entries were added before the exception.
				BacLink.MainModule.SystemErrorHandler(ex, "UpdateValueList", ModuleName, false, ref argblnAsk);
			}
		}

	}
}
