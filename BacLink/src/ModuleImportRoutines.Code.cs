/*
 * Translates one local code from an import record into its standard code, and picks the matching
 * rule from the field's database name. Ward, specimen type, organism and antibiotic codes go
 * through MatchDictionary. It tries the site dictionary first, then entries already learned from
 * the master dictionary, then the master dictionary itself, and appends each master hit to the
 * learned arrays. Sex, the yes/no resistance tests, test methods and guidelines are matched
 * against configured code lists held in shared static arrays, and other coded fields use per-field
 * code dictionaries. Codes that stay unmatched are counted per field with up to three example
 * patient and specimen numbers, and the NewCode event is raised for each occurrence.
 */
using System;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.Collections.Generic;
using TorroTec;

namespace BacLink
{
	static partial class ImportRoutines
	{
		/// <summary>
		/// Returns the standard code for theLocalCode, or an empty string when the value is blank,
		/// ignored, unmatched with no fallback, or when an error occurs. Ward, organism, specimen
		/// and antibiotic matches also fill the ref outputs from the matched dictionary entry. For
		/// antibiotic columns the caller passes field number 0 with theAntibioticFieldName set.
		/// theFieldNumber is then rewritten to a slot past the real fields, and because it is
		/// passed by ref the caller sees the changed number.
		/// </summary>
		static string DictionaryCodeLookup(string theLocalCode, ref TorroTec.DictionaryInfoEntry[] theDictionaryCodes, ref TorroTec.DictionaryInfoEntry[] theMasterDictionaryCodes,
			ref string theAdditionalInfo, ref int theFieldNumber, string theAntibioticFieldName, ref string theInstitutionCode, ref string theLocationType, ref string theNhsnLocationCode,
			ref bool theNhsnLocationSave, ref string theOrganismFlag, ref string theAntibioticName, bool theTrackNewCodes)
		{
			string functionReturnValue = null;
			functionReturnValue = string.Empty;
			int loop;
			string formattedCode;
			var localCodeFound = false;
			bool ok = false;
			string fieldName = string.Empty;

			try
			{
				// With neither a field number nor an antibiotic column name there is no rule to
				// apply, so nothing is matched or tracked.
				if (theFieldNumber == 0 && string.IsNullOrEmpty(theAntibioticFieldName))
				{
					functionReturnValue = string.Empty;
					return functionReturnValue;
				}

				// Trimming happens before formatting. The sex, test, guideline and default lists
				// below compare this trimmed raw code, while dictionary matching uses the
				// formatted code.
				theLocalCode = Strings.Trim(theLocalCode);
				if (theFieldNumber > 0)
				{
					// Field numbers index Globals.BacLinkFields; the database name of that entry
					// selects the matching rule and tells FormatCode whether to apply organism
					// formatting.
					fieldName = Globals.BacLinkFields[theFieldNumber].ExportField.dbName;
				}
				//Format the passed in Code, if required - Must be typed organism
				formattedCode = CodeLookup.FormatCode(theLocalCode, (fieldName ?? "") == (TorroTec.CommonFields.Microbiology.Organism ?? ""));

				// Only these three outputs are reset up front. The additional info keeps the
				// caller's value unless a dictionary match overwrites it, and the NHSN code and
				// organism flag are cleared only for ignored codes.
				theAntibioticName = string.Empty;
				theInstitutionCode = string.Empty;
				theLocationType = string.Empty;
				// A code that formats to nothing counts as found, so a blank cell yields an empty
				// result and is never recorded as unmatched.
				if (string.IsNullOrEmpty(formattedCode))
				{
					functionReturnValue = string.Empty;
					localCodeFound = true;
				}
				else if (Strings.Asc(formattedCode) == 0)
				{
					//Do not try to match on code string with asci code 0 since this indicates nuul string and hence no code supplied.
					functionReturnValue = string.Empty;
					localCodeFound = true;
				}
				else
				{
					if (theFieldNumber <= 0)
					{
						// Antibiotic Fields Only - Comes in here as no field Number
						if ((theAntibioticFieldName ?? "") == "ANTIBIOTIC")
						{
							// Example: if the upper bound of Globals.BacLinkFields is 10, an
							// antibiotic code uses field number 11 and an antibiotic result uses
							// 12, so each gets its own slot in the unmatched-code arrays.
							theFieldNumber = Information.UBound(Globals.BacLinkFields, 1) + 1;
						}
						else if ((theAntibioticFieldName ?? "") == "ANTIBIOTIC RESULT")
						{
							theFieldNumber = Information.UBound(Globals.BacLinkFields, 1) + 2;
						}
						// From here on the column name, not a field definition, chooses the switch
						// branch.
						fieldName = theAntibioticFieldName;
					}

					switch (fieldName ?? "")
					{
						case var ward when ward == (TorroTec.CommonFields.Location.Ward ?? ""):
						case var specimenType when specimenType == (TorroTec.CommonFields.Specimen.SpecimenType ?? ""):
						case var organism when organism == (TorroTec.CommonFields.Microbiology.Organism ?? ""):
						case "ANTIBIOTIC":
							// MatchDictionary sets the result, the ref outputs and localCodeFound
							// together. A ward it cannot match falls through to the truncation at
							// the end.
							MatchDictionary(formattedCode, ref functionReturnValue, theDictionaryCodes, theMasterDictionaryCodes, ref theAdditionalInfo, ref theOrganismFlag, ref theNhsnLocationSave, 
								ref theNhsnLocationCode, ref theLocationType, ref theInstitutionCode, ref theAntibioticName, fieldName, ref localCodeFound);
							break;
						case var sex when sex == (TorroTec.CommonFields.Origin.Sex ?? ""):
							// The sex lists are searched in turn and the first list that contains
							// the code wins, so a code listed as both male and female maps to m.
							// When none of the five lists is configured, the code stays unmatched.
							localCodeFound = false;

							// match sex fields here
							if (string.IsNullOrEmpty(Globals.BaclinkConfig.MaleCodes) && string.IsNullOrEmpty(Globals.BaclinkConfig.FemaleCodes)
								&& string.IsNullOrEmpty(Globals.BaclinkConfig.OtherSexCodes) && string.IsNullOrEmpty(Globals.BaclinkConfig.UnknownSexCodes)
								&& string.IsNullOrEmpty(Globals.BaclinkConfig.IgnoredSexCodes))
							{
								//don't bother doing everything if there aren't any codes for this.
							}
							else
							{
								// Male
								for (loop = 1; loop <= s_maleCodes.GetUpperBound(0); loop++)
								{
									// Comparison is case-insensitive and culture-invariant. Slot 0
									// of each list array is never compared because every loop
									// starts at 1.
									if (StringComparer.InvariantCultureIgnoreCase.Equals(theLocalCode, s_maleCodes[loop]))
									{
										functionReturnValue = "m";
										localCodeFound = true;
										break;
									}
								}
								if (!localCodeFound)
								{
									// Female
									for (loop = 1; loop <= s_femaleCodes.GetUpperBound(0); loop++)
									{
										if (StringComparer.InvariantCultureIgnoreCase.Equals(theLocalCode, s_femaleCodes[loop]))
										{
											functionReturnValue = "f";
											localCodeFound = true;
											break;
										}
									}
								}
								if (!localCodeFound)
								{
									// Other Sex
									for (loop = 1; loop <= s_otherSexCodes.GetUpperBound(0); loop++)
									{
										if (StringComparer.InvariantCultureIgnoreCase.Equals(theLocalCode, s_otherSexCodes[loop]))
										{
											functionReturnValue = "o";
											localCodeFound = true;
											break;
										}
									}
								}
								if (!localCodeFound)
								{
									// Unknown Sex
									for (loop = 1; loop <= s_unknownSexCodes.GetUpperBound(0); loop++)
									{
										if (StringComparer.InvariantCultureIgnoreCase.Equals(theLocalCode, s_unknownSexCodes[loop]))
										{
											functionReturnValue = "u";
											localCodeFound = true;
											break;
										}
									}
								}
								if (localCodeFound)
								{
									// This break leaves the switch, so the ignored list is skipped
									// once a real sex has matched.
									break;
								}
								else
								{
									// Ignored Sex
									for (loop = 1; loop <= s_ignoredSexCodes.GetUpperBound(0); loop++)
									{
										if (StringComparer.InvariantCultureIgnoreCase.Equals(theLocalCode, s_ignoredSexCodes[loop]))
										{
											// IgnoredCode is blanked after the switch, but the
											// code still counts as found and so is not reported as
											// unmatched.
											functionReturnValue = TorroTec.CodeListConstants.IgnoredCode;
											localCodeFound = true;
											break;
										}
									}
									break;
								}
							}
							break;
						case var betaLactamase when betaLactamase == (TorroTec.CommonFields.Microbiology.BetaLactamase ?? ""):
						case var esbl when esbl == (TorroTec.CommonFields.Microbiology.ESBL ?? ""):
						case var mrsaScreeningTest when mrsaScreeningTest == (TorroTec.CommonFields.Microbiology.MrsaScreeningTest ?? ""):
						case var inducibleClindamycin when inducibleClindamycin == (TorroTec.CommonFields.Microbiology.InducibleClindamycinResistance ?? ""):
						case var mrsa when mrsa == (TorroTec.CommonFields.Microbiology.MRSA ?? ""):
						case var vre when vre == (TorroTec.CommonFields.Microbiology.VRE ?? ""):
						case var blnar when blnar == (TorroTec.CommonFields.Microbiology.BLNAR ?? ""):
						case var carbapenemResistance when carbapenemResistance == (TorroTec.CommonFields.Microbiology.CarbapenemResistance ?? ""):
						case var ampC when ampC == (TorroTec.CommonFields.Microbiology.AmpC ?? ""):

							// All nine yes/no test fields share one set of positive, negative and
							// ignored lists, mapped to +, - and the ignored marker. The lists are
							// searched only when positive or negative codes are configured, so
							// ignored codes configured alone have no effect.
							if (!string.IsNullOrEmpty(Globals.BaclinkConfig.BetaPositiveCodes) || !string.IsNullOrEmpty(Globals.BaclinkConfig.BetaNegativeCodes))
							{
								localCodeFound = false;
								for (loop = 1; loop <= s_betaPositiveCodes.GetUpperBound(0); loop++)
								{
									if (StringComparer.InvariantCultureIgnoreCase.Equals(theLocalCode, s_betaPositiveCodes[loop]))
									{
										functionReturnValue = "+";
										localCodeFound = true;
										break;
									}
								}
								if (!localCodeFound)
								{
									for (loop = 1; loop <= s_betaNegativeCodes.GetUpperBound(0); loop++)
									{
										if (StringComparer.InvariantCultureIgnoreCase.Equals(theLocalCode, s_betaNegativeCodes[loop]))
										{
											functionReturnValue = "-";
											localCodeFound = true;
											break;
										}
									}
								}
								if (!localCodeFound)
								{
									for (loop = 1; loop <= s_ignoredBetaLactamaseCodes.GetUpperBound(0); loop++)
									{
										if (StringComparer.InvariantCultureIgnoreCase.Equals(theLocalCode, s_ignoredBetaLactamaseCodes[loop]))
										{
											functionReturnValue = TorroTec.CodeListConstants.IgnoredCode;
											localCodeFound = true;
											break;
										}
									}
								}
							}

							// This runs after the lists, so it overrides them: in BD Epicenter
							// files a value of 0 is always treated as blank and found.
							if (theLocalCode == "0" && (Globals.BaclinkConfig.ImportFile.FileFormat ?? "") == (TorroTec.BacLinkInputFileFormats.BD_Epicenter ?? ""))
							{
								functionReturnValue = string.Empty;
								localCodeFound = true;
							}
							break;
						// The test method lists are checked in the order disk, MIC, Etest,
						// ignored, and return 0, 1, 2 or -1.
						case var testMethod when testMethod == (TorroTec.CommonFields.Microbiology.TestMethod ?? ""):
							// Not Stored in micro dictionaries - Special case
							for (loop = 1; loop <= s_diskCodes.GetUpperBound(0); loop++)
							{
								if (StringComparer.InvariantCultureIgnoreCase.Equals(theLocalCode, s_diskCodes[loop]))
								{
									functionReturnValue = "0";
									localCodeFound = true;
									break;
								}
							}
							if (localCodeFound)
							{
								break;
							}
							else
							{
								for (loop = 1; loop <= s_micCodes.GetUpperBound(0); loop++)
								{
									if (StringComparer.InvariantCultureIgnoreCase.Equals(theLocalCode, s_micCodes[loop]))
									{
										functionReturnValue = "1";
										localCodeFound = true;
										break;
									}
								}
							}
							if (localCodeFound)
							{
								break;
							}
							else
							{
								for (loop = 1; loop <= s_etestCodes.GetUpperBound(0); loop++)
								{
									if (StringComparer.InvariantCultureIgnoreCase.Equals(theLocalCode, s_etestCodes[loop]))
									{
										functionReturnValue = "2";
										localCodeFound = true;
										break;
									}
								}
							}
							if (localCodeFound)
							{
								break;
							}
							else
							{
								for (loop = 1; loop <= s_ignoredTestMethods.GetUpperBound(0); loop++)
								{
									if (StringComparer.InvariantCultureIgnoreCase.Equals(theLocalCode, s_ignoredTestMethods[loop]))
									{
										functionReturnValue = "-1";
										localCodeFound = true;
										break;
									}
								}
							}
							if (localCodeFound)
							{
								break;
							}
							else
							{
								// No method list matched. A code that appears in the
								// beta-lactamase or ESBL lists counts as found, so it is not
								// reported. Empty entries in those lists are skipped so they
								// cannot match.
								for (loop = 1; loop <= s_betaCodes.GetUpperBound(0); loop++)
								{
									if (StringComparer.InvariantCultureIgnoreCase.Equals(theLocalCode, s_betaCodes[loop]) && !string.IsNullOrEmpty(s_betaCodes[loop]))
									{
										localCodeFound = true;
										break;
									}
								}
								if (!localCodeFound)
								{
									for (loop = 1; loop <= s_esblCodes.GetUpperBound(0); loop++)
									{
										if (StringComparer.InvariantCultureIgnoreCase.Equals(theLocalCode, s_esblCodes[loop]) && !string.IsNullOrEmpty(s_esblCodes[loop]))
										{
											localCodeFound = true;
											break;
										}
									}
								}

								// Set after the search, so every test method that no list matched
								// returns -1 rather than blank, whether or not it gets tracked.
								functionReturnValue = "-1";
							}

							break;
						case var testGuideline when testGuideline == (TorroTec.CommonFields.Microbiology.TestGuideline ?? ""):
							// Since this is a multi value field we may have an input of with comma, semicolon or Calnevio code value separation
							// e.g. NCCLS;BSAC or N,B or 1049204412094209 - Which we need to coalese into the appropriate text value.
							if (Globals.BaclinkConfig.CLSI_GuidelineCodes.Contains(theLocalCode))
							{
								// The guideline lists are tried in the order CLSI, EUCAST, CA-SFM,
								// ignored, and the first Contains hit decides the result. A code
								// found in none of them stays unmatched and returns blank.
								functionReturnValue = BacLinkGuidelineCodes.CLSI;
								localCodeFound = true;
							}
							else if (Globals.BaclinkConfig.EUCAST_GuidelineCodes.Contains(theLocalCode))
							{
								functionReturnValue = BacLinkGuidelineCodes.EUCAST;
								localCodeFound = true;
							}
							else if (Globals.BaclinkConfig.SFM_GuidelineCodes.Contains(theLocalCode))
							{
								functionReturnValue = BacLinkGuidelineCodes.CA_SFM;
								localCodeFound = true;
							}
							else if (Globals.BaclinkConfig.Ignored_GuidelineCodes.Contains(theLocalCode))
							{
								functionReturnValue = TorroTec.CodeListConstants.IgnoredCode;
								localCodeFound = true;
							}

							break;
						// Antibiotic results are never translated here, so every non-empty result
						// is recorded as unmatched when tracking is on.
						case "ANTIBIOTIC RESULT":
							localCodeFound = false;
							break;
						default:
							// Fields whose code dictionary is a table or a file look up the
							// trimmed code in that dictionary, stored under the field's database
							// name; a missing dictionary counts as no match. Fields without a
							// dictionary stay unmatched.
							if (!string.IsNullOrWhiteSpace(Globals.BacLinkFields[theFieldNumber].ExportField.CodeDictionary.DictListType))
							{
								localCodeFound = s_codeDictionaries.ContainsKey(Globals.BacLinkFields[theFieldNumber].ExportField.dbName)
								? s_codeDictionaries[Globals.BacLinkFields[theFieldNumber].ExportField.dbName].ContainsKey(theLocalCode)
									: false;
								if (localCodeFound)
									functionReturnValue = s_codeDictionaries[Globals.BacLinkFields[theFieldNumber].ExportField.dbName][theLocalCode].DictCalnevioCode;
							}
							break;
					}

					// Code meaning serotype - needed for ?limited host analysis.
					if ((fieldName ?? "") == (TorroTec.CommonFields.Hidden.Origin ?? "") && !localCodeFound)
					{
						// Field does not have code dictionary/list so set default serotype_specimen_origin value for QUARIVAN input file if
						// not set by code list in the above switch statements which will override it where present in code list
						if ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") == (TorroTec.BacLinkInputFileFormats.QUARIVAN_Excel ?? ""))
						{
							localCodeFound = true;
							functionReturnValue = "a";
						}
					}

				}

				if (localCodeFound)
				{
					// Ignored codes end with a blank result and cleared outputs but stay found,
					// which keeps them out of the unmatched tracking below.
					if ((functionReturnValue ?? "") == (TorroTec.CodeListConstants.IgnoredCode ?? ""))
					{
						functionReturnValue = string.Empty;
						theAntibioticName = string.Empty;
						theInstitutionCode = string.Empty;
						theLocationType = string.Empty;
						theNhsnLocationCode = string.Empty;
						theOrganismFlag = string.Empty;
					}
				}
				// Unmatched codes are kept in four parallel arrays per field number. Slot 0 of
				// each array holds a blank placeholder so that entries start at index 1, which
				// matches the loops that read them.
				if (!localCodeFound & theTrackNewCodes)
				{
					if (s_unmatchedCodesAllFields[theFieldNumber] == null)
					{
						s_unmatchedCodesAllFields[theFieldNumber] = new string[] { string.Empty, theLocalCode };
						s_unmatchedCodesAllFieldsNumberOfIsolates[theFieldNumber] = new int[] { 0, 1 };
						s_unmatchedCodesAllFieldsPatientNumbers[theFieldNumber] = new string[] { string.Empty, TorroTec.DatabaseHelper.NullSafeString(s_currentPatientNumber) };
						s_unmatchedCodesAllFieldsSpecimenNumbers[theFieldNumber] = new string[] { string.Empty, TorroTec.DatabaseHelper.NullSafeString(s_currentSpecimenNumber) };
					}
					else
					{
						// The search is case-insensitive, so X1 and x1 share one entry. Example:
						// one code seen on five isolates counts 1 at creation, then 2, 3, 4 and 5.
						// Patient and specimen numbers are appended at counts 2 and 3, "..." is
						// added at count 4 and nothing after that, which leaves P1, P2, P3...
						for (loop = 1; loop <= s_unmatchedCodesAllFields[theFieldNumber].GetUpperBound(0); loop++)
						{
							if (StringComparer.InvariantCultureIgnoreCase.Equals(theLocalCode, s_unmatchedCodesAllFields[theFieldNumber][loop].ToString()))
							{
								s_unmatchedCodesAllFieldsNumberOfIsolates[theFieldNumber][loop] = s_unmatchedCodesAllFieldsNumberOfIsolates[theFieldNumber][loop] + 1;
								switch (s_unmatchedCodesAllFieldsNumberOfIsolates[theFieldNumber][loop])
								{
									case var isolateCount when 1 <= isolateCount && isolateCount <= 3:
										s_unmatchedCodesAllFieldsPatientNumbers[theFieldNumber][loop] = s_unmatchedCodesAllFieldsPatientNumbers[theFieldNumber][loop] + ", " + s_currentPatientNumber;
										s_unmatchedCodesAllFieldsSpecimenNumbers[theFieldNumber][loop] = s_unmatchedCodesAllFieldsSpecimenNumbers[theFieldNumber][loop] + ", " + s_currentSpecimenNumber;
										break;
									case 4:
										s_unmatchedCodesAllFieldsPatientNumbers[theFieldNumber][loop] = s_unmatchedCodesAllFieldsPatientNumbers[theFieldNumber][loop] + "...";
										s_unmatchedCodesAllFieldsSpecimenNumbers[theFieldNumber][loop] = s_unmatchedCodesAllFieldsSpecimenNumbers[theFieldNumber][loop] + "...";
										break;
								}
								ok = true;
								break;
							}
						}
						// The code is new for this field. The codes array grows by one, the code
						// goes in its last slot, and the count, patient and specimen arrays
						// receive their values at that same index.
						if (!ok)
						{
							// Resize additional storage space for new unmatched code - need to do this as separate step to declaration
							// as VB does not seem to like just adding to already initialised space in declaration.
							string[] unmatchedCodes = s_unmatchedCodesAllFields[theFieldNumber];
							int[] isolateCounts = s_unmatchedCodesAllFieldsNumberOfIsolates[theFieldNumber];
							string[] patientNumbers = s_unmatchedCodesAllFieldsPatientNumbers[theFieldNumber];
							string[] specimenNumbers = s_unmatchedCodesAllFieldsSpecimenNumbers[theFieldNumber];

							Array.Resize(ref unmatchedCodes, Information.UBound(unmatchedCodes, 1) + 1 + 1);
							Array.Resize(ref isolateCounts, Information.UBound(unmatchedCodes, 1) + 1 + 1);
							Array.Resize(ref patientNumbers, Information.UBound(unmatchedCodes, 1) + 1);
							Array.Resize(ref specimenNumbers, Information.UBound(unmatchedCodes, 1) + 1);

							unmatchedCodes[Information.UBound(unmatchedCodes, 1)] = theLocalCode;
							isolateCounts[Information.UBound(unmatchedCodes, 1)] = 1;
							patientNumbers[Information.UBound(unmatchedCodes, 1)] = s_currentPatientNumber;
							specimenNumbers[Information.UBound(unmatchedCodes, 1)] = s_currentSpecimenNumber;

							s_unmatchedCodesAllFields[theFieldNumber] = unmatchedCodes;
							s_unmatchedCodesAllFieldsNumberOfIsolates[theFieldNumber] = isolateCounts;
							s_unmatchedCodesAllFieldsPatientNumbers[theFieldNumber] = patientNumbers;
							s_unmatchedCodesAllFieldsSpecimenNumbers[theFieldNumber] = specimenNumbers;
						}
					}

					// Raised on every unmatched occurrence, not just the first, with the
					// untranslated code.
					NewCode?.Invoke(fieldName, theLocalCode, s_currentSpecimenNumber, s_currentPatientNumber);

					// LOCATION - By default for legacy functionality ward local codes will be truncated to the dbLength (default of 
					// 6) for ward code lookups if no match occurs.  This is for compatibility and consistency between how results
					// where given over the years by different users.  This can prove problematic if using codes in col 30 for NHSN
					// location codes, but it is tricky to see how this can be implemented without modification of Calnevio as the
					// code list is in col1 and the tooltip is in col 2.  Perhaps for later on to think about whether a NHSN location
					// code can be looked up first in the col30, then if match, then this is the ward - or alternatively check this
					// config flag and have separate code branch.
					if (theFieldNumber == Globals.FieldNumber.Location)
					{
						// Left keeps the whole code when it is shorter than dbLength. With a
						// length of 6, WARD12A becomes WARD12. The code has still been counted as
						// unmatched above.
						functionReturnValue = Strings.Left(theLocalCode, Globals.BacLinkFields[Globals.FieldNumber.Location].ExportField.dbLength);
					}
				}

				// Finished
				return functionReturnValue;
			}
			catch (Exception ex)
			{
				// Any exception is passed to the shared error handler and the method returns an
				// empty string. From the return value alone that cannot be told apart from a blank
				// or unmatched code.
				bool blnCancel = false;
				MainModule.SystemErrorHandler(ex, "DictionaryCodeLookup", ModuleName, false, ref blnCancel);
			}

			return string.Empty;
		}

		/// <summary>
		/// Matches in three tiers: the site dictionary through the CodeLookup mapping for the
		/// field, then entries already learned from the master dictionary, then the master
		/// dictionary itself. A master hit is appended to the learned arrays, so later lookups of
		/// that code succeed in the second tier. Ward codes use only the first tier. whoMatching
		/// receives the standard code, and localCodeFound reports whether any tier matched.
		/// </summary>
		private static void MatchDictionary(string codeTemp, ref string whoMatching, TorroTec.DictionaryInfoEntry[] theDictionaryCodes,
					TorroTec.DictionaryInfoEntry[] theMasterDictionaryCodes, ref string theAdditionalInfo, ref string theOrganismFlag, ref bool theNhsnLocationSave,
					ref string theNhsnLocationCode, ref string theLocationType, ref string theInstitutionCode, ref string theAntibioticName, string variableName, ref bool localCodeFound)
		{
			// Reset first so that an earlier value from the caller cannot leak through when no
			// tier matches.
			localCodeFound = false;
			var val = -1;

			// Each Map function returns the index of the matching entry in theDictionaryCodes, or
			// -1 for no match. Variable names not listed here leave val at -1.
			switch (variableName ?? "")
			{
				case var ward when ward == (TorroTec.CommonFields.Location.Ward ?? ""): // 1
					val = CodeLookup.MapWard(codeTemp, ref theDictionaryCodes);
					break;
				case var organism when organism == (TorroTec.CommonFields.Microbiology.Organism ?? ""): // 2
					val = CodeLookup.MapOrganism(codeTemp, ref theDictionaryCodes);
					break;
				case var specimenType when specimenType == (TorroTec.CommonFields.Specimen.SpecimenType ?? ""): // 3
					val = CodeLookup.MapSpecType(codeTemp, ref theDictionaryCodes);
					break;
				case "ANTIBIOTIC": // "ANTIBIOTIC":
					val = CodeLookup.MapAntibiotic(codeTemp, ref theDictionaryCodes);
					break;
			}

			if (val != -1)
			{
				localCodeFound = true;
				TorroTec.DictionaryInfoEntry tempDictionaryInfoEntry = theDictionaryCodes[val];
				whoMatching = tempDictionaryInfoEntry.DictCalnevioCode;
				// Each field copies its own extra attribute into theAdditionalInfo: department
				// code for wards, organism type for organisms, specimen number for specimens and
				// disk potency for antibiotics.
				switch (variableName ?? "")
				{
					case var ward when ward == (TorroTec.CommonFields.Location.Ward ?? ""): // 1
						theAdditionalInfo = tempDictionaryInfoEntry.DictCalnevioDepartmentCode;
						theInstitutionCode = tempDictionaryInfoEntry.DictCalnevioInstitutionCode;
						theLocationType = tempDictionaryInfoEntry.DictCalnevioLocationType;

						// A ward found in the dictionary clears any NHSN location code and turns
						// off saving it.
						theNhsnLocationCode = string.Empty;
						theNhsnLocationSave = false;
						break;
					case var organism when organism == (TorroTec.CommonFields.Microbiology.Organism ?? ""): // 2
						theAdditionalInfo = tempDictionaryInfoEntry.DictCalnevioOrganismType;
						theOrganismFlag = tempDictionaryInfoEntry.DictCalnevioOrganismFlags;
						break;
					case var specimenType when specimenType == (TorroTec.CommonFields.Specimen.SpecimenType ?? ""): // 3
						theAdditionalInfo = tempDictionaryInfoEntry.DictCalnevioSpecimenNumber;
						break;
					case "ANTIBIOTIC": // "ANTIBIOTIC":
						theAdditionalInfo = tempDictionaryInfoEntry.DictCalnevioDiskPotency;
						theAntibioticName = tempDictionaryInfoEntry.DictCalnevioAntibioticName;
						break;
				}
			}

			if (!localCodeFound)
			{
				// Matching code was not found in current Dictionary - Check New Dictionary codes in 
				// case this local code has been matched already
				switch (variableName ?? "")
				{
					case var organism when organism == (TorroTec.CommonFields.Microbiology.Organism ?? ""): // 2
						// Learned entries hold the code that was passed in, which is already
						// formatted. They are put through FormatCode again before comparing, so
						// both sides are formatted the same way. Organisms use the organism
						// formatting flag, and specimens and antibiotics do not.
						for (int orgIndex = 1; orgIndex <= s_newOrganismsFromMasterDictionary.GetUpperBound(0); orgIndex++)
						{
							ref var org = ref s_newOrganismsFromMasterDictionary[orgIndex];
							var orgCode = CodeLookup.FormatCode(org.DictLocalCode, true);
							if (StringComparer.InvariantCultureIgnoreCase.Equals(codeTemp, orgCode))
							{
								whoMatching = org.DictCalnevioCode;
								theAdditionalInfo = org.DictCalnevioOrganismType;
								theOrganismFlag = org.DictCalnevioOrganismFlags;
								localCodeFound = true;
								break;
							}
						}
						break;
					case var specimenType when specimenType == (TorroTec.CommonFields.Specimen.SpecimenType ?? ""): // 3
						for (int specIndex = 1; specIndex <= s_newSpecimensFromMasterDictionary.GetUpperBound(0); specIndex++)
						{
							ref var spec = ref s_newSpecimensFromMasterDictionary[specIndex];
							var specCode = CodeLookup.FormatCode(spec.DictLocalCode, false);
							if (StringComparer.InvariantCultureIgnoreCase.Equals(codeTemp, specCode))
							{
								whoMatching = spec.DictCalnevioCode;
								theAdditionalInfo = spec.DictCalnevioSpecimenNumber;
								localCodeFound = true;
								break;
							}
						}
						break;
					case "ANTIBIOTIC": // "ANTIBIOTIC":
						int loopVariable = 1;
						var loopTo = s_newAntibioticsFromMasterDictionary.GetUpperBound(0);
						while (loopVariable <= loopTo)
						{
							ref var antibiotic = ref s_newAntibioticsFromMasterDictionary[loopVariable];
							var antibioticCode = CodeLookup.FormatCode(antibiotic.DictLocalCode, false);
							if (StringComparer.InvariantCultureIgnoreCase.Equals(codeTemp, antibioticCode))
							{
								whoMatching = antibiotic.DictCalnevioCode;
								theAdditionalInfo = antibiotic.DictCalnevioDiskPotency;
								theAntibioticName = antibiotic.DictCalnevioAntibioticName;
								localCodeFound = true;
								break;
							}

							loopVariable += 1;
						}
						break;
				}
			}
			// Still no match is possible.  Check if this is in the Master Dictionary & if so then update the New Dictionaries accordingly
			if (!localCodeFound)
			{
				// Each master lookup is built on first need from the master array passed in that
				// call, then reused for all later calls. It maps a code to an index into that
				// master array.
				switch (variableName ?? "")
				{
					case var organism when organism == (TorroTec.CommonFields.Microbiology.Organism ?? ""): // 2
						if (MasterOrganismLookup == null)
							MasterOrganismLookup = CodeLookup.GenerateLookupDictionary(ref theMasterDictionaryCodes, true);
						if (MasterOrganismLookup.ContainsKey(codeTemp))
						{
							var idx = MasterOrganismLookup[codeTemp];
							ref var org = ref theMasterDictionaryCodes[idx];
							whoMatching = org.DictCalnevioCode;
							theAdditionalInfo = org.DictCalnevioOrganismType;
							theOrganismFlag = org.DictCalnevioOrganismFlags;

							// Now make this match permanently available in the new organism dictionary table
							Array.Resize(ref s_newOrganismsFromMasterDictionary, Information.UBound(s_newOrganismsFromMasterDictionary, 1) + 1 + 1);
							// Resize adds one slot past the current upper bound, and the match is
							// written through a ref into that new last slot, so the stored entry
							// itself is filled in.
							ref var newOrg = ref s_newOrganismsFromMasterDictionary[Information.UBound(s_newOrganismsFromMasterDictionary, 1)];

							// The formatted code becomes the local code, and the standard code,
							// full text, organism type and organism flags are copied from the master entry.
							newOrg.DictLocalCode = codeTemp;
							newOrg.DictCalnevioCode = theMasterDictionaryCodes[idx].DictCalnevioCode;
							newOrg.DictFullText = theMasterDictionaryCodes[idx].DictFullText;
							newOrg.DictCalnevioOrganismType = theMasterDictionaryCodes[idx].DictCalnevioOrganismType;
							newOrg.DictCalnevioOrganismFlags = theMasterDictionaryCodes[idx].DictCalnevioOrganismFlags;
							localCodeFound = true;

						}
						break;
					case var specimenType when specimenType == (TorroTec.CommonFields.Specimen.SpecimenType ?? ""): // 3
						if (MasterSpecimenTypeLookup == null)
							MasterSpecimenTypeLookup = CodeLookup.GenerateLookupDictionary(ref theMasterDictionaryCodes, false);
						if (MasterSpecimenTypeLookup.ContainsKey(codeTemp))
						{
							var idx = MasterSpecimenTypeLookup[codeTemp];
							ref var spec = ref theMasterDictionaryCodes[idx];
							whoMatching = spec.DictCalnevioCode;
							theAdditionalInfo = spec.DictCalnevioSpecimenNumber;

							// Now make this match permanently available in the new specimen dictionary table
							Array.Resize(ref s_newSpecimensFromMasterDictionary, Information.UBound(s_newSpecimensFromMasterDictionary, 1) + 1 + 1);
							// Same pattern as organisms: the new last slot receives the formatted
							// code and the master entry's standard code, full text and specimen
							// number.
							ref var newSpec = ref s_newSpecimensFromMasterDictionary[Information.UBound(s_newSpecimensFromMasterDictionary, 1)];

							newSpec.DictLocalCode = codeTemp;
							newSpec.DictCalnevioCode = theMasterDictionaryCodes[idx].DictCalnevioCode;
							newSpec.DictFullText = theMasterDictionaryCodes[idx].DictFullText;
							newSpec.DictCalnevioSpecimenNumber = theMasterDictionaryCodes[idx].DictCalnevioSpecimenNumber;
							localCodeFound = true;
						}
						break;
					case "ANTIBIOTIC": // "ANTIBIOTIC":
						if (MasterAntibioticLookup == null)
							MasterAntibioticLookup = CodeLookup.GenerateLookupDictionary(ref theMasterDictionaryCodes, false);
						if (MasterAntibioticLookup.ContainsKey(codeTemp))
						{
							var idx = MasterAntibioticLookup[codeTemp];
							ref var antibiotic = ref theMasterDictionaryCodes[idx];
							whoMatching = antibiotic.DictCalnevioCode;
							theAdditionalInfo = antibiotic.DictCalnevioDiskPotency;
							theAntibioticName = antibiotic.DictCalnevioAntibioticName;

							// Now make this match permanently available in the new antibiotic dictionary table
							Array.Resize(ref s_newAntibioticsFromMasterDictionary, Information.UBound(s_newAntibioticsFromMasterDictionary, 1) + 1 + 1);
							// Same pattern again; antibiotics also copy disk potency and name, so
							// later second-tier hits can return both.
							ref var newAbx = ref s_newAntibioticsFromMasterDictionary[Information.UBound(s_newAntibioticsFromMasterDictionary, 1)];

							newAbx.DictLocalCode = codeTemp;
							newAbx.DictCalnevioCode = theMasterDictionaryCodes[idx].DictCalnevioCode;
							newAbx.DictFullText = theMasterDictionaryCodes[idx].DictFullText;
							newAbx.DictCalnevioDiskPotency = theMasterDictionaryCodes[idx].DictCalnevioDiskPotency;
							newAbx.DictCalnevioAntibioticName = theMasterDictionaryCodes[idx].DictCalnevioAntibioticName;
							localCodeFound = true;
						}
						break;
				}
			}
		}
	}
}
