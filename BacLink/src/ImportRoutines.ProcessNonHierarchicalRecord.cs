/*
 * Processes one row of a flat laboratory export and adds its data to isolate state held in shared
 * globals. Rows with no mapped field or antibiotic value are skipped. When rows are not single,
 * the row's mapped fields are compared with the row that opened the current isolate. A change
 * hands the collected isolate to CheckProcessIsolate and resets state through ImportInitIsolate.
 * The row's field values are then copied into Globals.BacLinkFields and cleaned for a few formats
 * and sites, and its antibiotic results are appended to s_importAntibioticResults, with
 * localdrugcount as the count. In single-row mode every row is handed on as its own isolate at the
 * end.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
using System;
using System.Linq;
using TorroTec;
using static BacLink.ConfigRoutines;
using static BacLink.FileFormatRoutines;
using static BacLink.GlobalRoutines;

namespace BacLink
{
	internal static partial class ImportRoutines
	{
		/// <summary>
		/// previousRecord and localdrugcount are passed by ref because they carry state from one
		/// row to the next. previousRecord holds the row that opened the current isolate, and
		/// localdrugcount is the number of filled slots in s_importAntibioticResults.
		/// locRecordTestMethod and locRecordTestGuideline are refreshed from the row before results
		/// are stored.
		/// </summary>
		private static void ProcessNonHierarchicalRecord(ref string[] currentRecord, ref string[] previousRecord, ref int localdrugcount, int locRecordTestMethod, string locRecordTestGuideline, bool recordhierarchy, ref bool firstIsolate, bool newSpecimen, bool newPatient, int narmsGenusFieldNumber, int narmsExcludeFieldNumber, int narmsSpeciesFieldNumber, ref bool cancelConversion, SQLiteCommand sqliteInsertCmd)
		{
			// A row counts as data only if some mapped patient or specimen column, or some drug
			// result or qualitative result column, is non-empty. Index 0 is never checked because
			// every loop starts at 1.
			bool hasData = false;
			int lastField = Information.UBound(Globals.BacLinkFields, 1);
			for (int i = 1; i <= lastField; i++)
			{
				int localFieldNumber;
				localFieldNumber = Globals.BacLinkFields[i].ImportField.LocalFieldNumber;
				if (localFieldNumber > 0 && currentRecord.Length > localFieldNumber && string.IsNullOrEmpty(currentRecord[localFieldNumber]) == false)
				{
					hasData = true;
					break;
				}
			}
			if (hasData == false)
			{
				int lastDrug = Information.UBound(Globals.ImportFileDrugs, 1);
				for (int i = 1; i <= lastDrug; i++)
				{
					if ((Globals.ImportFileDrugs[i].DrugResultFieldNumber > 0 && currentRecord.Length > Globals.ImportFileDrugs[i].DrugResultFieldNumber && string.IsNullOrEmpty(currentRecord[Globals.ImportFileDrugs[i].DrugResultFieldNumber]) == false) || (Globals.ImportFileDrugs[i].DrugQualResultFieldNumber > 0 && currentRecord.Length > Globals.ImportFileDrugs[i].DrugQualResultFieldNumber && string.IsNullOrEmpty(currentRecord[Globals.ImportFileDrugs[i].DrugQualResultFieldNumber]) == false))
					{
						hasData = true;
						break;
					}
				}
			}
			// A blank row returns here, before any comparison, so it can neither open a new
			// isolate nor add empty results to the current one.
			if (hasData == false)
			{
				return;
			}
			if (Globals.BaclinkConfig.ImportFile.SingleRows == false)
			{
				bool newIsolate = false;
				int lastCompareField = Information.UBound(Globals.BacLinkFields, 1);
				for (int i = 1; i <= lastCompareField; i++)
				{
					// Test method and guideline columns are left out of the comparison. Rows that
					// differ only in method or guideline therefore stay on the same isolate.
					if (i != Globals.FieldNumber.TestMethod && i != Globals.FieldNumber.TestGuideline)
					{
						int localFieldNumber;
						localFieldNumber = Globals.BacLinkFields[i].ImportField.LocalFieldNumber;
						if (localFieldNumber != 0)
						{
							switch (Globals.BaclinkConfig.ImportFile.FileFormat ?? "")
							{
								// For this format the field named AST_PROC is not compared, so
								// rows that differ only there still join one isolate.
								case string format when format == (TorroTec.BacLinkInputFileFormats.MEDITECH ?? ""):
									{
										if (!(Globals.BacLinkFields[i].ImportField.LocalFieldName == @"AST_PROC"))
										{
											// Values are compared with null treated as empty. If
											// one row is too short to hold the column, a non-empty
											// value in the longer row still counts as a change.
											// For example, current "E. coli" against a previous
											// row that ends before that column gives a new
											// isolate.
											if (currentRecord.Length > localFieldNumber && previousRecord.Length > localFieldNumber)
											{
												if ((currentRecord[localFieldNumber] ?? "") != (previousRecord[localFieldNumber] ?? ""))
												{
													newIsolate = true;
												}
											}
											else if ((currentRecord.Length > localFieldNumber && string.IsNullOrEmpty(currentRecord[localFieldNumber]) == false) || (previousRecord.Length > localFieldNumber && string.IsNullOrEmpty(previousRecord[localFieldNumber]) == false))
											{
												newIsolate = true;
											}
										}

										break;
									}

								default:
									{
										// For this one country and laboratory code, organism,
										// isolate number, specimen type, serotype and several test
										// fields are not compared. The other mapped fields alone
										// decide where an isolate starts.
										if (!(Globals.BaclinkConfig.CountryCode == @"USA" && Globals.BaclinkConfig.LaboratoryCode == @"FDH" && new int[] { Globals.FieldNumber.Organism, Globals.FieldNumber.IsolateNumber, Globals.FieldNumber.SpecimenType, Globals.FieldNumber.Serotype, Globals.FieldNumber.BetaLactamase, Globals.FieldNumber.ESBL, Globals.FieldNumber.MRSAScreeningTest, Globals.FieldNumber.InducibleClindamycin }.Contains(i)))
										{
											if (currentRecord.Length > localFieldNumber && previousRecord.Length > localFieldNumber)
											{
												if ((currentRecord[localFieldNumber] ?? "") != (previousRecord[localFieldNumber] ?? ""))
												{
													newIsolate = true;
												}
											}
											else if ((currentRecord.Length > localFieldNumber && string.IsNullOrEmpty(currentRecord[localFieldNumber]) == false) || (previousRecord.Length > localFieldNumber && string.IsNullOrEmpty(previousRecord[localFieldNumber]) == false))
											{
												newIsolate = true;
											}
										}

										break;
									}
							}
							// The scan stops at the first differing field, since one difference is
							// enough.
							if (newIsolate)
							{
								break;
							}
						}
					}
				}
				// Repeat-drug check. If a drug code in this row is already among the
				// localdrugcount stored results, the row opens a new isolate. For example, a
				// second row naming a drug already stored for this isolate splits it.
				if (Globals.BaclinkConfig.IfRepeatAntibioticThenNewIsolate && newIsolate == false)
				{
					int lastRepeatDrug = Information.UBound(Globals.ImportFileDrugs, 1);
					for (int i = 1; i <= lastRepeatDrug; i++)
					{
						int resultCount = localdrugcount;
						for (int j = 1; j <= resultCount; j++)
						{
							ref var result = ref s_importAntibioticResults[j];
							if (Globals.ImportFileDrugs[i].DrugNameFieldNumber != 0 && currentRecord.Length > Globals.ImportFileDrugs[i].DrugNameFieldNumber)
							{
								if ((result.ResultDrugCode ?? "") == (currentRecord[Globals.ImportFileDrugs[i].DrugNameFieldNumber] ?? ""))
								{
									// With a single test method, any repeated drug code splits.
									// With several methods, the row's method is worked out and the
									// split happens only when the stored result used the same
									// method. So the same drug tested by two methods stays on one
									// isolate.
									if (s_numTestMethods == 1)
									{
										newIsolate = true;
									}
									else
									{
										DetermineRecordTestMethod(ref locRecordTestMethod, currentRecord);
										if ((result.ResultTestMethod ?? "") == (locRecordTestMethod.ToInvariant() ?? ""))
										{
											newIsolate = true;
										}
									}
								}
							}
						}
						if (newIsolate)
						{
							break;
						}
					}
				}
				if (newIsolate)
				{
					// previousRecord is treated as empty when every field after index 0 is null or
					// empty, which is the case before the first data row. In that case there is
					// nothing collected to hand on, so CheckProcessIsolate is not called.
					bool previousRecordEmpty = false;
					if (Globals.BaclinkConfig.ImportFile.SingleRows == false)
					{
						previousRecordEmpty = previousRecord.Skip(1).Any(v => !string.IsNullOrEmpty(v)) == false;
					}

					if (!previousRecordEmpty)
					{
						CheckProcessIsolate(recordhierarchy, firstIsolate, ref newPatient, ref newSpecimen, ref localdrugcount, ref locRecordTestMethod, ref locRecordTestGuideline, ref cancelConversion, sqliteInsertCmd);
					}

					// previousRecord changes only here, when an isolate starts. Later rows are
					// therefore compared with the isolate's first row, not with the row just
					// before them. The clone keeps later edits to currentRecord from changing the
					// stored row.
					previousRecord = (string[])currentRecord.Clone();
					bool initIsolate = true;
					bool initPatient = true;
					// The reset runs before this row's values are loaded below, so the new isolate
					// starts with only this row's data.
					ImportInitIsolate(ref initIsolate, ref initPatient);
				}
			}

			// Every mapped field is overwritten on every row. For fields skipped in the comparison
			// above, the last row of an isolate supplies the value. The second and third source
			// columns, when mapped, are joined on with MultipleFieldOutputDelimiter.
			int lastValueField = Information.UBound(Globals.BacLinkFields, 1);
			for (int i = 1; i <= lastValueField; i++)
			{
				if (Globals.BacLinkFields[i].ImportField.LocalFieldNumber > 0 && i != Globals.FieldNumber.TestMethod && i != Globals.FieldNumber.TestGuideline && currentRecord.Length > Globals.BacLinkFields[i].ImportField.LocalFieldNumber)
				{
					Globals.BacLinkFields[i].ImportField.CurrentLocalValue = currentRecord[Globals.BacLinkFields[i].ImportField.LocalFieldNumber];
					if (Globals.BacLinkFields[i].ImportField.LocalFieldTwoNumber > 0 && currentRecord.Length > Globals.BacLinkFields[i].ImportField.LocalFieldTwoNumber)
					{
						ref var currentValue = ref Globals.BacLinkFields[i].ImportField.CurrentLocalValue;
						currentValue = currentValue + BacLinkConfigurationLibrary.MultipleFieldOutputDelimiter + currentRecord[Globals.BacLinkFields[i].ImportField.LocalFieldTwoNumber];
					}

					if (Globals.BacLinkFields[i].ImportField.LocalFieldThreeNumber > 0 && currentRecord.Length > Globals.BacLinkFields[i].ImportField.LocalFieldThreeNumber)
					{
						ref var currentValue = ref Globals.BacLinkFields[i].ImportField.CurrentLocalValue;
						currentValue = currentValue + BacLinkConfigurationLibrary.MultipleFieldOutputDelimiter + currentRecord[Globals.BacLinkFields[i].ImportField.LocalFieldThreeNumber];
					}
				}
			}
			
			switch (Globals.BaclinkConfig.ImportFile.FileFormat ?? "")
			{
				// Decimal ages are turned into whole years, months or days. A value whose whole
				// part prints the same as the text, such as "3", is left as it is. Examples: "2.5"
				// gives "2", "0.5" gives 0.5*12 = 6, so "6m", and "0.05" gives 0.05*365 = 18.25,
				// so "18d". A negative value becomes empty.
				case "WHOAFRO-BACTERIOLOGYLAB":
					{
						double ageValue = Conversion.Val(Globals.BacLinkFields[Globals.FieldNumber.Age].ImportField.CurrentLocalValue);
						double wholeAge = Conversion.Int(ageValue);
						if ((wholeAge.ToString() ?? "") != (Globals.BacLinkFields[Globals.FieldNumber.Age].ImportField.CurrentLocalValue ?? ""))
						{
							if (string.IsNullOrEmpty(Globals.BacLinkFields[Globals.FieldNumber.Age].ImportField.CurrentLocalValue) == false)
							{
								if (ageValue != Conversions.ToDouble("0"))
								{
									if (ageValue < 0.0)
									{
										Globals.BacLinkFields[Globals.FieldNumber.Age].ImportField.CurrentLocalValue = string.Empty;
										break;
									}

									if (ageValue >= 1.0)
									{
										ref var yearsField = ref Globals.BacLinkFields[Globals.FieldNumber.Age].ImportField;
										wholeAge = Conversion.Int(ageValue);
										yearsField.CurrentLocalValue = wholeAge.ToString();
										break;
									}

									// Values from this threshold up to, but not including, 1 are
									// written in months. Values below it are written in days.
									if (ageValue >= 0.08493150684931507)
									{
										ref var monthsField = ref Globals.BacLinkFields[Globals.FieldNumber.Age].ImportField;
										wholeAge = Conversion.Int(ageValue * 12.0);
										monthsField.CurrentLocalValue = wholeAge.ToString() + "m";
										break;
									}
									ref var daysField = ref Globals.BacLinkFields[Globals.FieldNumber.Age].ImportField;
									wholeAge = Conversion.Int(ageValue * 365.0);
									daysField.CurrentLocalValue = wholeAge.ToString() + "d";
								}
							}
						}

						break;
					}

				case string format when format == (TorroTec.BacLinkInputFileFormats.Cerner_Millennium ?? ""):
					{
						// A leading "C " is removed from the specimen type, so "C Blood" becomes
						// "Blood".
						if (Strings.Left(Globals.BacLinkFields[Globals.FieldNumber.SpecimenType].ImportField.CurrentLocalValue, 2) == "C ")
						{
							Globals.BacLinkFields[Globals.FieldNumber.SpecimenType].ImportField.CurrentLocalValue = Strings.Mid(Globals.BacLinkFields[Globals.FieldNumber.SpecimenType].ImportField.CurrentLocalValue, 3);
						}

						// InStr is 1-based and finds the first "(" and the first ")". The text
						// between them is dropped and the ends are trimmed, so "Staphylococcus
						// aureus (MRSA)" becomes "Staphylococcus aureus". Spaces inside the text
						// are not collapsed.
						int openParen = Strings.InStr(Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.CurrentLocalValue, "(");
						int closeParen = Strings.InStr(Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.CurrentLocalValue, ")");
						if (openParen > 0 && closeParen > openParen)
						{
							Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.CurrentLocalValue = Strings.Trim(Strings.Left(Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.CurrentLocalValue, openParen - 1) + " " + Strings.Mid(Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.CurrentLocalValue, closeParen + 1));
						}
						break;
					}

				case string format when format == (TorroTec.BacLinkInputFileFormats.NARMS ?? ""):
					{
						// The organism is built from the genus and species fields, joined by a
						// space. The exclude field becomes "X" when its value is "true" in any
						// letter case, and becomes empty otherwise.
						Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.CurrentLocalValue = Globals.BacLinkFields[narmsGenusFieldNumber].ImportField.CurrentLocalValue + " " + Globals.BacLinkFields[narmsSpeciesFieldNumber].ImportField.CurrentLocalValue;
						Globals.BacLinkFields[narmsExcludeFieldNumber].ImportField.CurrentLocalValue = Conversions.ToString(RuntimeHelpers.GetObjectValue(Interaction.IIf(Globals.BacLinkFields[narmsExcludeFieldNumber].ImportField.CurrentLocalValue.ToUpperInvariant() == "TRUE", "X", string.Empty)));
						break;
					}

				case string format when format == (TorroTec.BacLinkInputFileFormats.TextDelimited ?? "") && Globals.BaclinkConfig.CountryCode == "SEN" && Globals.BaclinkConfig.LaboratoryCode == "FAN":
					{
						// The specimen type is taken from the text after the last "/" in the
						// specimen number, found by scanning from the end. For example, "1234/URI"
						// gives "URI". A specimen number with no slash clears the specimen type.
						int lastSlash = 0;
						if (Strings.InStr(Globals.BacLinkFields[Globals.FieldNumber.SpecimenNumber].ImportField.CurrentLocalValue, "/") > 0)
						{
							int specimenNumberLength = Strings.Len(Globals.BacLinkFields[Globals.FieldNumber.SpecimenNumber].ImportField.CurrentLocalValue);
							for (int i = specimenNumberLength; i >= 1; i--)
							{
								if (Operators.CompareString(Strings.Mid(Globals.BacLinkFields[Globals.FieldNumber.SpecimenNumber].ImportField.CurrentLocalValue, i, 1), "/", false) == 0)
								{
									lastSlash = i;
									break;
								}
							}

							Globals.BacLinkFields[Globals.FieldNumber.SpecimenType].ImportField.CurrentLocalValue = Strings.Mid(Globals.BacLinkFields[Globals.FieldNumber.SpecimenNumber].ImportField.CurrentLocalValue, lastSlash + 1);
						}
						else
						{
							Globals.BacLinkFields[Globals.FieldNumber.SpecimenType].ImportField.CurrentLocalValue = string.Empty;
						}

						string expression = Globals.BacLinkFields[Globals.FieldNumber.Age].ImportField.CurrentLocalValue;
						expression = Strings.Trim(expression.Replace(" ", string.Empty));
						// Spaces are removed first. Longer words are replaced before their shorter
						// forms ("ans" before "an", "mois" before "moi", "jours" before "jour"),
						// so no leftover letters remain. Month and day words become the "m" and
						// "d" suffixes, and slashes and question marks are dropped.
						expression = Strings.Trim(expression.ToLower().Replace("ans", string.Empty));
						expression = Strings.Trim(expression.ToLower().Replace("an", string.Empty));
						expression = Strings.Trim(expression.ToLower().Replace("nas", string.Empty));
						expression = Strings.Trim(expression.ToLower().Replace("mois", "m"));
						expression = Strings.Trim(expression.ToLower().Replace("moi", "m"));
						expression = Strings.Trim(expression.ToLower().Replace("jours", "d"));
						expression = Strings.Trim(expression.ToLower().Replace("jour", "d"));
						expression = expression.Replace("/", string.Empty);
						expression = expression.Replace("?", string.Empty);
						Globals.BacLinkFields[Globals.FieldNumber.Age].ImportField.CurrentLocalValue = expression;
					}
					break;
			}

			// The row's test method is refreshed when its column is mapped and present in the row,
			// or when a fixed value is configured. Otherwise the value passed in is kept, and it
			// is used below for results.
			if ((Globals.BacLinkFields[Globals.FieldNumber.TestMethod].ImportField.LocalFieldNumber > 0 && currentRecord.Length > Globals.BacLinkFields[Globals.FieldNumber.TestMethod].ImportField.LocalFieldNumber) || string.IsNullOrEmpty(Globals.BacLinkFields[Globals.FieldNumber.TestMethod].ImportField.LocalFixedValue) == false)
			{
				DetermineRecordTestMethod(ref locRecordTestMethod, currentRecord);
			}

			if ((Globals.BacLinkFields[Globals.FieldNumber.TestGuideline].ImportField.LocalFieldNumber > 0 && currentRecord.Length > Globals.BacLinkFields[Globals.FieldNumber.TestGuideline].ImportField.LocalFieldNumber) || string.IsNullOrEmpty(Globals.BacLinkFields[Globals.FieldNumber.TestGuideline].ImportField.LocalFixedValue) == false)
			{
				DetermineRecordTestGuideline(ref locRecordTestGuideline, currentRecord);
			}

			// Results are appended after any already collected for this isolate. The loop stops
			// once localdrugcount reaches the upper bound of s_importAntibioticResults, so further
			// results in the row are dropped rather than overflowing the array.
			int lastResultDrug = Information.UBound(Globals.ImportFileDrugs, 1);
			for (int i = 1; i <= lastResultDrug; i++)
			{
				if (localdrugcount >= Information.UBound(s_importAntibioticResults, 1))
				{
					break;
				}

				// When VariableSequence is false, every configured drug takes a slot even if its
				// cells are empty. When it is true, a drug takes a slot only if its name column
				// and either its result or its qualitative result are non-empty.
				if (Globals.BaclinkConfig.ImportFile.VariableSequence == false || (Globals.ImportFileDrugs[i].DrugResultFieldNumber > 0 && currentRecord.Length > Globals.ImportFileDrugs[i].DrugResultFieldNumber && string.IsNullOrEmpty(currentRecord[Globals.ImportFileDrugs[i].DrugResultFieldNumber]) == false && Globals.ImportFileDrugs[i].DrugNameFieldNumber > 0 && currentRecord.Length > Globals.ImportFileDrugs[i].DrugNameFieldNumber && string.IsNullOrEmpty(currentRecord[Globals.ImportFileDrugs[i].DrugNameFieldNumber]) == false) || (Globals.ImportFileDrugs[i].DrugQualResultFieldNumber > 0 && currentRecord.Length > Globals.ImportFileDrugs[i].DrugQualResultFieldNumber && string.IsNullOrEmpty(currentRecord[Globals.ImportFileDrugs[i].DrugQualResultFieldNumber]) == false && Globals.ImportFileDrugs[i].DrugNameFieldNumber > 0 && currentRecord.Length > Globals.ImportFileDrugs[i].DrugNameFieldNumber && string.IsNullOrEmpty(currentRecord[Globals.ImportFileDrugs[i].DrugNameFieldNumber]) == false))
				{
					localdrugcount++;
					// Fields whose source column is missing from this row are not assigned. The
					// slot keeps whatever it already held.
					ref var result = ref s_importAntibioticResults[localdrugcount];
					if (Globals.ImportFileDrugs[i].DrugNameFieldNumber > 0 && currentRecord.Length > Globals.ImportFileDrugs[i].DrugNameFieldNumber)
					{
						result.ResultDrugCode = currentRecord[Globals.ImportFileDrugs[i].DrugNameFieldNumber];
					}

					if (Globals.ImportFileDrugs[i].DrugNameTwoFieldNumber > 0 && currentRecord.Length > Globals.ImportFileDrugs[i].DrugNameTwoFieldNumber)
					{
						ref var drugCode = ref result.ResultDrugCode;
						drugCode = drugCode + BacLinkConfigurationLibrary.MultipleFieldOutputDelimiter + currentRecord[Globals.ImportFileDrugs[i].DrugNameTwoFieldNumber];
					}

					if (Globals.ImportFileDrugs[i].DrugNameThreeFieldNumber > 0 && currentRecord.Length > Globals.ImportFileDrugs[i].DrugNameThreeFieldNumber)
					{
						ref var drugCode = ref result.ResultDrugCode;
						drugCode = drugCode + BacLinkConfigurationLibrary.MultipleFieldOutputDelimiter + currentRecord[Globals.ImportFileDrugs[i].DrugNameThreeFieldNumber];
					}

					if (Globals.ImportFileDrugs[i].DrugResultFieldNumber > 0 && currentRecord.Length > Globals.ImportFileDrugs[i].DrugResultFieldNumber)
					{
						result.ResultTestResult = currentRecord[Globals.ImportFileDrugs[i].DrugResultFieldNumber];
					}

					if (Globals.ImportFileDrugs[i].DrugMicModifierFieldNumber > 0 && currentRecord.Length > Globals.ImportFileDrugs[i].DrugMicModifierFieldNumber)
					{
						result.ResultMicModifier = currentRecord[Globals.ImportFileDrugs[i].DrugMicModifierFieldNumber];
					}

					if (Globals.ImportFileDrugs[i].DrugQualResultFieldNumber > 0 && currentRecord.Length > Globals.ImportFileDrugs[i].DrugQualResultFieldNumber)
					{
						result.ResultTestQualResult = currentRecord[Globals.ImportFileDrugs[i].DrugQualResultFieldNumber];
						// A qualitative result fills ResultTestResult only when no main result was
						// read. For example, an empty result with qualitative "R" stores "R".
						if (string.IsNullOrEmpty(result.ResultTestResult) && string.IsNullOrEmpty(result.ResultTestQualResult) == false)
						{
							result.ResultTestResult = result.ResultTestQualResult;
						}
					}

					// The drug's configured method is used when there is a single test method
					// (except for the format compared here) or when each line carries several
					// methods. Otherwise the method worked out for the row is used.
					if ((s_numTestMethods == 1 && (Globals.BaclinkConfig.ImportFile.FileFormat ?? "") != (TorroTec.BacLinkInputFileFormats.Vitek_Observa ?? "")) || Globals.BaclinkConfig.ImportFile.MultipleMethodsPerLine)
					{
						result.ResultTestMethod = Globals.ImportFileDrugs[i].DrugTestMethod.ToInvariant();
					}
					else
					{
						result.ResultTestMethod = locRecordTestMethod.ToInvariant();
					}

					// The configured guideline applies unless it is the Multiple code. In that
					// case the guideline read from the row is used.
					if ((Globals.BaclinkConfig.ImportFile.TestGuidelines ?? "") != (BacLinkGuidelineCodes.Multiple ?? ""))
					{
						result.ResultTestGuideline = Globals.BaclinkConfig.ImportFile.TestGuidelines;
					}
					else
					{
						result.ResultTestGuideline = locRecordTestGuideline;
					}

					if ((Globals.BaclinkConfig.ImportFile.FileFormat ?? "") == (TorroTec.BacLinkInputFileFormats.MEDITECH ?? ""))
					{
						// For this format, asterisks are removed from the drug code after all name
						// parts have been joined.
						result.ResultDrugCode = result.ResultDrugCode.Replace("*", string.Empty);
					}
				}
			}

			// In single-row mode no comparison ran above, so each row is handed to
			// CheckProcessIsolate as soon as its values and results are collected.
			if (Globals.BaclinkConfig.ImportFile.SingleRows)
			{
				CheckProcessIsolate(recordhierarchy, firstIsolate, ref newPatient, ref newSpecimen, ref localdrugcount, ref locRecordTestMethod, ref locRecordTestGuideline, ref cancelConversion, sqliteInsertCmd);
			}
		}
	}
}
