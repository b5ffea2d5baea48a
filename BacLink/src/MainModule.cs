/*
 * Acts as the program's entry point and shared helper set. Main loads the locked user settings,
 * upgrades them once if flagged, resolves the application, code and temporary folders, applies the
 * translation cultures, and then loads the antibiotic, country, field-list and organism reference
 * tables in parallel. With any command-line argument it runs in batch mode: SetupDefaults builds
 * the language-dependent lists, GetParameters reads the named configuration and overrides the
 * input and output files, and an exclusive lock on the output file guards ImportMain before
 * temporary files are removed and the process exits with the batch exit code. Without arguments it
 * shows the main form. The remaining helpers fill combo boxes, wrap the file dialogs, choose
 * encodings, build default file names and write error logs, sharing state through Globals and the
 * settings object.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TorroTec;
using TorroTec.TorroTec_Resources;
using TorroTec.DataManipulation;

namespace BacLink
{
	internal static class MainModule
	{
		/// <summary>
		/// Separator placed between a message and its stack trace in error reports, and between
		/// nested exceptions.
		/// </summary>
		private static readonly string s_lineOfDashes = new string('-', 100);

		/// <summary>
		/// File names of the master code dictionaries, looked up under the machine path.
		/// </summary>
		public const string CalnevioMasterSpecimenDictionary = "CodeDict_Specimen_Master.txt";

		public const string CalnevioMasterOrganismDictionary = "CodeDict_Organism_Master.txt";

		public const string CalnevioMasterAntibioticDictionary = "CodeDict_Antibiotic_Master.txt";

		public const string NHSNLocationFile = "NHSN Locations.txt";

		public const int NumLocalAntibioticsMax = 105;

		/// <summary>
		/// Windows Forms requires a single-threaded apartment for the main thread; the method ends
		/// the process itself through Environment.Exit in batch mode and on any unhandled
		/// exception.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			// Receives the output-file lock from TryAcquire and stays null unless the lock was
			// obtained; disposing it releases the lock.
			IDisposable disposable = null;
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			try
			{
				// The settings are loaded under the shared lock before the UpgradeSettings flag is
				// read, so the flag reflects the stored values.
				SettingsTransaction.LoadLocked(Properties.Settings.Default);
				if (Properties.Settings.Default.UpgradeSettings)
				{
					UpgradeSystemSettings();
				}
				string InputFilePath = string.Empty;
				string InputFileName = string.Empty;
				string InputTableName = string.Empty;
				DateTime InputDataStartDate = DateTime.MinValue;
				DateTime InputDataEndDate = DateTime.MinValue;
				string OutputFilePath = string.Empty;
				string OutputFileName = string.Empty;
				// The first argument is the executable path, so one extra argument is enough to
				// switch to batch mode, although GetParameters later needs at least three.
				Globals.BatchMode = Enumerable.Any(Enumerable.Skip(Environment.GetCommandLineArgs(), 1));
				FormTemplate.ScreenFont = Properties.Settings.Default.SysScreenFont;
				// FixPath guarantees a trailing separator, so the concatenations below such as
				// "Codes\\" produce valid paths.
				Globals.ApplicationPath = FixPath(AppContext.BaseDirectory);
				string path = Globals.ApplicationPath + "Codes\\";
				// UsePath falls back to the application folder when the Codes folder is missing;
				// ReadAppVars may overwrite this value again from the settings.
				Globals.ApplicationCodePath = UsePath(ref path);
				string path2 = Globals.ApplicationPath + "Temp\\";
				Globals.TemporaryFilesPath = UsePath(ref path2);
				// A failed settings read shows a message and ends the process with exit code 1
				// before any table is loaded.
				if (!ReadAppVars())
				{
					CloseApplication("Could not read the application settings.");
					Environment.Exit(1);
				}
				string name = Thread.CurrentThread.CurrentCulture.Name;
				DynamicTranslator.SetDataFieldsCulture(Properties.Settings.Default.DataFieldsCultureCode);
				DynamicTranslator.SetAntibioticsCulture(Properties.Settings.Default.AntibioticsCultureCode);
				DynamicTranslator.SetCountriesCulture(Properties.Settings.Default.CountriesCultureCode);
				DynamicTranslator.SetOrganismsLanguage(Properties.Settings.Default.OrganismsCultureCode);
				SpecimenTranslator.SetSpecimenLanguage(Properties.Settings.Default.SpecimensCultureCode);
				DynamicTranslator.SetCodeListLanguage(Properties.Settings.Default.CodeListsCultureCode);
				// The message culture changes only when a code is configured; otherwise the thread
				// keeps its starting culture.
				if (!string.IsNullOrEmpty(Properties.Settings.Default.MessagesCultureCode))
				{
					SetApplicationCulture(Properties.Settings.Default.MessagesCultureCode);
				}
				// Each delegate writes a different Globals table, so the delegates can run
				// concurrently. The field list must exist before the distinct modules are derived
				// from it, so those two calls share one delegate. Parallel.Invoke returns only
				// after all four finish, so the tables are ready for both batch and interactive
				// use.
				Parallel.Invoke(
					delegate
					{
						CodeLookup.LoadAntibiotics(Globals.ApplicationCodePath, ref Globals.AntibioticsTable);
					},
					delegate
					{
						CodeLookup.LoadCountryTable(Globals.ApplicationCodePath, ref Globals.CountriesTable);
					},
					delegate
					{
						CodeLookup.LoadDataFields(Globals.ApplicationCodePath, "FIELDLST.txt", ref Globals.FieldListTable);
						CodeLookup.LoadDistinctModules(Globals.FieldListTable, ref Globals.DistinctModulesTable);
					},
					delegate
					{
						// No custom organisms are merged here, so only the standard organism lists
						// fill OrganismsTable.
						Organism[] CustomOrganisms = Array.Empty<Organism>();
						CodeLookup.LoadOrganismLists(ref CustomOrganisms, ref Globals.OrganismsTable);
					});
				if (Globals.BatchMode)
				{
					// The start and end dates passed to the import stay at DateTime.MinValue
					// unless GetParameters sets them from a NARMS year argument.
					SetupDefaults();
					if (GetParameters(ref InputFilePath, ref InputFileName, ref InputTableName, ref OutputFilePath, ref OutputFileName, ref InputDataStartDate, ref InputDataEndDate))
					{
						// The output name and path are normalised once, and the same values are
						// used both for the lock key and for the import, so the lock always
						// matches the file actually written.
						FileNameInfo fileNameInfo = new FileNameInfo(OutputFileName, OutputFilePath);
						string OutputFilePath2 = fileNameInfo.FilePath;
						string OutputFileName2 = fileNameInfo.FileName;
						// With a zero timeout the call does not wait: if another process holds the
						// destination, the import is skipped and the exit code becomes 3.
						if (!SharedResourceLock.TryAcquire("destination", SharedResourceLock.NormalizePath(OutputFilePath2 + OutputFileName2), TimeSpan.Zero, ref disposable))
						{
							Console.Error.WriteLine(string.Format("The output file is being written by another process: {0}", OutputFilePath2 + OutputFileName2));
							ImportRoutines.s_gBatchModeExitCode = 3;
						}
						else
						{
							// The using block releases the lock as soon as the import ends, before
							// temporary files are cleaned up and the process exits.
							using (disposable)
							{
								ImportRoutines.ImportMain(ref InputFilePath, ref InputFileName, ref InputTableName, ref InputDataStartDate, ref InputDataEndDate, ref OutputFilePath2, ref OutputFileName2, null);
								bool Exists = false;
								bool Found = true;
								modDatabaseRoutines.FileExists(Globals.ApplicationPath, Globals.BaclinkLogFileName, ref Exists, ref Found);
							}
						}
					}
					// Cleanup runs whether the parameters were rejected or the import ran. The
					// exit code is whatever the import, the lock check or an error handler last
					// stored.
					FileHelper.CleanUpTemporaryFiles(Globals.TempFiles, Globals.TemporaryFilesPath, removeDirectories: true, Globals.SessionID);
					Environment.Exit(ImportRoutines.s_gBatchModeExitCode);
				}
				else
				{
					// Interactive mode: the process runs until the main form closes.
					using (BacLinkMainForm form = new BacLinkMainForm())
					{
						form.ShowDialog();
					}
				}
			}
			catch (Exception ex)
			{
				// In both modes an unhandled exception is logged, and the process ends with code 4
				// when a shared resource was busy or 1 otherwise.
				bool IfUserCancel = false;
				SystemErrorHandler(ex, "Main", "MainModule", AskCancel: false, ref IfUserCancel);
				ImportRoutines.s_gBatchModeExitCode = ((!(ex is SharedResourceBusyException)) ? 1 : 4);
				Environment.Exit(ImportRoutines.s_gBatchModeExitCode);
			}
		}

		internal static string GetSoftwareTitle()
		{
			// Indexing [0] assumes the entry assembly carries an AssemblyTitleAttribute; without
			// one the call throws.
			AssemblyTitleAttribute assemblyTitleAttribute = (AssemblyTitleAttribute)Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), inherit: false)[0];
			return assemblyTitleAttribute.Title;
		}

		/// <summary>
		/// Saves the settings, closes the Visual Basic file handles and deletes this session's
		/// temporary files. A message is shown only when it has visible text. The method does not
		/// end the process; Main calls Environment.Exit afterwards.
		/// </summary>
		public static void CloseApplication(string TheMessage)
		{
			WriteAppVars();
			FileSystem.FileClose();
			FileHelper.CleanUpTemporaryFiles(Globals.TempFiles, Globals.TemporaryFilesPath, removeDirectories: true, Globals.SessionID);
			if (!string.IsNullOrWhiteSpace(TheMessage))
			{
				MessageBox.Show(TheMessage);
			}
		}

		public static void SetupDefaults()
		{
			SetGlobalVariablesWithLanguage();
			Globals.InputDatesDefineRange = false;
			Globals.InputDatesRangeDisplay = Resources.AllIsolates;
			// These two dates span the whole representable calendar, which matches the "all
			// isolates" display text set just above.
			Globals.InputDataStartDate = DateTime.Parse("0100-01-01");
			Globals.InputDataEndDate = DateTime.Parse("9999-12-31");
		}

		/// <summary>
		/// When the requested translation cannot be enabled, the default culture is used instead.
		/// Setting both the UI culture and the formatting culture makes messages and number and
		/// date handling follow the same language, and the right-to-left flag is passed on to every
		/// form through FormTemplate.
		/// </summary>
		internal static void SetApplicationCulture(string cultureCode)
		{
			if (!StaticTranslations.EnableLanguage(cultureCode, Globals.ApplicationPath))
			{
				cultureCode = StaticTranslations.DefaultCultureCode;
			}
			Application.CurrentCulture = new CultureInfo(cultureCode);
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureCode);
			Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureCode);
			if (Application.CurrentCulture.TextInfo.IsRightToLeft)
			{
				FormTemplate.Global_RightToLeft = RightToLeft.Yes;
			}
			else
			{
				FormTemplate.Global_RightToLeft = RightToLeft.No;
			}
		}

		/// <summary>
		/// Expected arguments are: [0] the executable, [1] the configuration file, [2] the input
		/// file, [3] the output file, and an optional [4] holding a table or sheet name, or a NARMS
		/// year. Fewer than four entries returns false. The result is true only when the
		/// configuration is read and both the configuration file and the input file are found.
		/// </summary>
		private static bool GetParameters(ref string TheInputFilePath, ref string TheInputFileName, ref string TheInputTableName, ref string TheOutputFilePath, ref string TheOutputFileName, ref DateTime TheInputDataStartDate, ref DateTime TheInputDataEndDate)
		{
			string[] commandLineArgs = Environment.GetCommandLineArgs();
			if (Enumerable.Count(commandLineArgs) >= 4)
			{
				// The extension test ignores case, so "lab.CFG" is kept as given while "lab"
				// becomes "lab.cfg".
				if (!commandLineArgs[1].EndsWith(".cfg", true, CultureInfo.InvariantCulture))
				{
					commandLineArgs[1] += ".cfg";
				}
				string ApplicationMachinePath = Globals.ApplicationPath;
				// Splits the argument into folder and name, using the application folder as the
				// default folder. The helper may change that folder, so it is written back to
				// ApplicationPath.
				modDatabaseRoutines.ExtractFileNamePath(ref commandLineArgs[1], ref Globals.BaclinkConfig.ConfigurationFilePath, ref Globals.BaclinkConfig.ConfigurationFileName, ref ApplicationMachinePath);
				Globals.ApplicationPath = ApplicationMachinePath;
				bool ForceReadOnly = true;
				bool ConfigurationCantRead = false;
				if (!ImportRoutines.ReadBaclinkConfigurationFile(ref ForceReadOnly, ref ConfigurationCantRead, ""))
				{
					return false;
				}
				// The configuration supplies the default input and output locations; non-empty
				// command-line arguments below override them.
				TheInputFilePath = Globals.BaclinkConfig.ImportFile.DataFileLocation;
				TheInputFileName = Globals.BaclinkConfig.ImportFile.DataFileName;
				TheInputTableName = Globals.BaclinkConfig.ImportFile.DataTableName;
				TheOutputFilePath = Globals.BaclinkConfig.ExportFile.DataFileLocation;
				TheOutputFileName = Globals.BaclinkConfig.ExportFile.DataFileName;
				// An empty argument keeps the configured input. A name without a folder is
				// resolved against the configured input location when that directory exists, and
				// otherwise against the application folder.
				if (!string.IsNullOrEmpty(commandLineArgs[2]))
				{
					string ImportFilePath = UsePath(ref Globals.BaclinkConfig.ImportFile.DataFileLocation);
					modDatabaseRoutines.ExtractFileNamePath(ref commandLineArgs[2], ref TheInputFilePath, ref TheInputFileName, ref ImportFilePath);
				}
				if (!string.IsNullOrEmpty(commandLineArgs[3]))
				{
					string text = UsePath(ref Globals.BaclinkConfig.ExportFile.DataFileLocation);
					modDatabaseRoutines.ExtractFileNamePath(ref commandLineArgs[3], ref TheOutputFilePath, ref TheOutputFileName, ref text);
				}
				if (Enumerable.Count(commandLineArgs) > 4 && !string.IsNullOrEmpty(commandLineArgs[4]))
				{
					string fileFormat = Globals.BaclinkConfig.ImportFile.FileFormat ?? "";
					// For Access and the Excel-based formats, the fifth argument selects the table
					// or sheet to read.
					if ((fileFormat == (BacLinkInputFileFormats.Access ?? "")) || (fileFormat == (BacLinkInputFileFormats.Excel ?? "")) || (fileFormat == (BacLinkInputFileFormats.QUARIVAN_Excel ?? "")) || (fileFormat == (BacLinkInputFileFormats.ALIS ?? "")) || (fileFormat == (BacLinkInputFileFormats.InFARM_Excel ?? "")) || (fileFormat == (BacLinkInputFileFormats.SILAB_Excel ?? "")))
					{
						TheInputTableName = commandLineArgs[4];
					}
					else
					{
						string fileFormat2 = Globals.BaclinkConfig.ImportFile.FileFormat ?? "";
						if (fileFormat2 == (BacLinkInputFileFormats.NARMS ?? ""))
						{
							// Val reads the leading number of the text. A year from 1997 through
							// the current year selects 1 January to 31 December of that year, so
							// "2015" gives 2015-01-01 to 2015-12-31. Any other value falls back to
							// the current calendar year.
							double requestedYear = Conversion.Val(commandLineArgs[4]);
							int year = Thread.CurrentThread.CurrentCulture.Calendar.GetYear(DateTime.Today);
							if (requestedYear >= 1997.0 && requestedYear <= year)
							{
								TheInputDataStartDate = new DateTime(int.Parse(commandLineArgs[4]), 1, 1);
								TheInputDataEndDate = new DateTime(int.Parse(commandLineArgs[4]), 12, 31);
							}
							else
							{
								TheInputDataStartDate = new DateTime(DateTime.Today.Year, 1, 1);
								TheInputDataEndDate = new DateTime(DateTime.Today.Year, 12, 31);
							}
						}
					}
				}
				// A "[DATE]" placeholder in the input name is replaced with today's date in
				// YearMonthDayFormat, so one configuration can pick up a file that is renamed
				// every day.
				TheInputFileName = TheInputFileName.Replace("[DATE]", DateTime.Today.ToString(DateFormatStrings.YearMonthDayFormat));
				bool Exists = false;
				bool Found = false;
				// Both checks must pass; a missing configuration file or input file makes the
				// batch run skip the import.
				if (!modDatabaseRoutines.FileExists(Globals.BaclinkConfig.ConfigurationFilePath, Globals.BaclinkConfig.ConfigurationFileName, ref Exists, ref Found))
				{
					return false;
				}
				bool Exists2 = false;
				bool Found2 = false;
				if (!modDatabaseRoutines.FileExists(TheInputFilePath, TheInputFileName, ref Exists2, ref Found2))
				{
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Selects the whole text; Strings.Len returns 0 for null text, so an empty box gives an
		/// empty selection instead of an error.
		/// </summary>
		public static void HighLightTextBox(ref TextBox TheTextBox)
		{
			TheTextBox.SelectionStart = 0;
			TheTextBox.SelectionLength = Strings.Len(TheTextBox.Text);
		}

		/// <summary>
		/// The list order is fixed, and the optional translated "today" entry is always added last.
		/// </summary>
		public static void LoadDateFormats(ref ComboBox TheComboBox, bool IncludeTodayOption = false)
		{
			TheComboBox.Items.Clear();
			TheComboBox.Items.Add("D/M/Y");
			TheComboBox.Items.Add("M/D/Y");
			TheComboBox.Items.Add("Y/M/D");
			TheComboBox.Items.Add("D-M-Y");
			TheComboBox.Items.Add("M-D-Y");
			TheComboBox.Items.Add("Y-M-D");
			TheComboBox.Items.Add("D.M.Y");
			TheComboBox.Items.Add("M.D.Y");
			TheComboBox.Items.Add("Y.M.D");
			TheComboBox.Items.Add("D M Y");
			TheComboBox.Items.Add("M D Y");
			TheComboBox.Items.Add("Y M D");
			TheComboBox.Items.Add("DDMMYY");
			TheComboBox.Items.Add("MMDDYY");
			TheComboBox.Items.Add("YYMMDD");
			TheComboBox.Items.Add("DDMMYYYY");
			TheComboBox.Items.Add("MMDDYYYY");
			TheComboBox.Items.Add("YYYYMMDD");
			TheComboBox.Items.Add("M/Y");
			TheComboBox.Items.Add("M-Y");
			TheComboBox.Items.Add("M.Y");
			TheComboBox.Items.Add("M Y");
			TheComboBox.Items.Add("Y");
			if (IncludeTodayOption)
			{
				TheComboBox.Items.Add(Resources.TodaysDate);
			}
		}

		/// <summary>
		/// On OK the returned folder always ends with a separator, so callers can join folder and
		/// name directly. Any other dialog result sets Cancel and leaves the path and name
		/// unchanged.
		/// </summary>
		public static void FileOpenDialog(ref string TheFilePath, ref string TheFileName, ref string TheDefaultPath, string Filter, ref bool Cancel)
		{
			using (OpenFileDialog openFileDialog = new OpenFileDialog())
			{
				openFileDialog.Filter = Filter;
				openFileDialog.FileName = TheFileName;
				openFileDialog.InitialDirectory = TheDefaultPath;
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					string OpenedFileName = openFileDialog.FileName;
					TheFilePath = Path.GetDirectoryName(OpenedFileName) + Path.DirectorySeparatorChar;
					TheFileName = Path.GetFileName(OpenedFileName);
					Cancel = false;
				}
				else
				{
					Cancel = true;
				}
			}
		}

		/// <summary>
		/// Behaves like FileOpenDialog; warnOnOverwrite controls whether choosing an existing file
		/// asks for confirmation.
		/// </summary>
		public static void FileSaveDialog(ref string TheFilePath, ref string TheFileName, ref string TheDefaultPath, string Filter, ref bool Cancel, bool warnOnOverwrite = true)
		{
			using (SaveFileDialog saveFileDialog = new SaveFileDialog())
			{
				saveFileDialog.Filter = Filter;
				saveFileDialog.FileName = TheFileName;
				saveFileDialog.InitialDirectory = TheDefaultPath;
				saveFileDialog.OverwritePrompt = warnOnOverwrite;
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					string text = saveFileDialog.FileName;
					TheFilePath = Path.GetDirectoryName(text) + Path.DirectorySeparatorChar;
					TheFileName = Path.GetFileName(text);
					Cancel = false;
				}
				else
				{
					Cancel = true;
				}
			}
		}

		/// <summary>
		/// Each item is a Tuple displaying Item1 and returning Item2 as its value. The three named
		/// guidelines show their own code, while Other and Multiple show translated text. The
		/// configured guideline is selected by matching the upper-cased code, and when nothing
		/// matches the first entry is selected.
		/// </summary>
		public static void LoadGuidelines(ref ComboBox TheCombo)
		{
			Tuple<string, string> other = new Tuple<string, string>(Resources.Other, BacLinkGuidelineCodes.Other);
			Tuple<string, string> multipleGuidelines = new Tuple<string, string>(Resources.MultipleGuidelines, BacLinkGuidelineCodes.Multiple);
			TheCombo.Items.Clear();
			TheCombo.DisplayMember = "Item1";
			TheCombo.ValueMember = "Item2";
			List<Tuple<string, string>> lstCbo = new List<Tuple<string, string>>
			{
				new Tuple<string, string>(BacLinkGuidelineCodes.CLSI, BacLinkGuidelineCodes.CLSI),
				new Tuple<string, string>(BacLinkGuidelineCodes.EUCAST, BacLinkGuidelineCodes.EUCAST),
				new Tuple<string, string>(BacLinkGuidelineCodes.CA_SFM, BacLinkGuidelineCodes.CA_SFM),
				other,
				multipleGuidelines
			};
			TheCombo.DataSource = lstCbo;
			for (int i = 0; i <= TheCombo.Items.Count - 1; i++)
			{
				// Only the item's code is upper-cased; the configured TestGuidelines value is
				// compared exactly as stored.
				if ((((Tuple<string, string>)TheCombo.Items[i]).Item2.ToUpperInvariant() ?? "") == (Globals.BaclinkConfig.ImportFile.TestGuidelines ?? ""))
				{
					TheCombo.SelectedIndex = i;
					break;
				}
			}
			if (TheCombo.SelectedIndex == -1)
			{
				TheCombo.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// A case-insensitive match on one specific display name returns "Swahili"; every other
		/// name is returned unchanged.
		/// </summary>
		public static string AdjustLanguageName(ref string TheLanguage)
		{
			string result;
			if ((Strings.UCase(TheLanguage) ?? "") == "ENGLISH (SOUTH AFRICA)")
			{
				result = "Swahili";
			}
			else
			{
				result = TheLanguage;
			}
			return result;
		}

		/// <summary>
		/// Leaves the combo box empty when the file is not found. Otherwise it opens the database
		/// through OleDb and lists only schema rows whose TABLE_TYPE is 'TABLE', which leaves out
		/// views and system tables. The connection and schema objects are disposed on exit.
		/// </summary>
		public static void FillAccessTableNames(ref ComboBox TheComboBox, ref string TheFilePath, ref string TheFileName)
		{
			TheComboBox.Items.Clear();
			bool Exists = false;
			bool Found = false;
			if (!modDatabaseRoutines.FileExists(TheFilePath, TheFileName, ref Exists, ref Found))
			{
				return;
			}
			using (OleDbConnection oleDbConnection = new OleDbConnection(DatabaseHelper.GetConnectionString(TheFilePath + TheFileName, false)))
			{
				oleDbConnection.Open();
				using (DataTable oleDbSchemaTable = oleDbConnection.GetSchema(OleDbMetaDataCollectionNames.Tables))
				{
					using (DataView view = new DataView(oleDbSchemaTable)
					{
						RowFilter = "[TABLE_TYPE] = 'TABLE'"
					})
					{
						foreach (DataRowView item in view)
						{
							string Item = DatabaseHelper.NullSafeString(item["TABLE_NAME"]);
							TheComboBox.Items.Add(Item);
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the list first, so a missing workbook leaves the combo box empty; otherwise every
		/// name ExcelLibrary returns is added in order.
		/// </summary>
		public static void FillExcelSheetNames(ComboBox targetComboBox, string filePath, string fileName)
		{
			targetComboBox.Items.Clear();
			bool exists = false;
			bool isFound = false;
			if (!modDatabaseRoutines.FileExists(filePath, fileName, ref exists, ref isFound))
			{
				return;
			}
			List<string> list = ExcelLibrary.GetTableNames(filePath, fileName);
			targetComboBox.Items.AddRange(list.ToArray());
		}

		/// <summary>
		/// Sets up the table combo box and its label for the configured input format. Access lists
		/// the database tables. NARMS offers years from 1997 to the current year and selects the
		/// last one. MIKRA shows the date range outside configuration mode. The Excel family lists
		/// sheet names. Every other format hides both controls.
		/// </summary>
		public static void EnableTableName(ref bool IfConfig, ref ComboBox TheComboBox, ref Label TheLabel, ref string TheFilePath, ref string TheFileName, ref bool TheFileMustExist)
		{
			TheLabel.Text = Resources.TableName;
			TheComboBox.Items.Clear();
			var comboBox = TheComboBox;
			string fileFormat = Globals.BaclinkConfig.ImportFile.FileFormat ?? "";
			if ((fileFormat == (BacLinkInputFileFormats.Access ?? "")))
			{
				comboBox.Text = Globals.BaclinkConfig.ImportFile.DataTableName;
				bool Exists = false;
				bool Found = false;
				if (modDatabaseRoutines.FileExists(TheFilePath, TheFileName, ref Exists, ref Found))
				{
					comboBox.Visible = true;
					TheLabel.Visible = true;
					FillAccessTableNames(ref TheComboBox, ref TheFilePath, ref TheFileName);
				}
				else if (!(TheFileMustExist ? true : false))
				{
					comboBox.Visible = true;
					TheLabel.Visible = true;
				}
				else
				{
					comboBox.Visible = false;
					TheLabel.Visible = false;
				}
			}
			else
			{
				string fileFormat2 = Globals.BaclinkConfig.ImportFile.FileFormat ?? "";
				if ((fileFormat2 == (BacLinkInputFileFormats.NARMS ?? "")))
				{
					comboBox.Visible = true;
					int year = Thread.CurrentThread.CurrentCulture.Calendar.GetYear(DateTime.Today);
					// Lists one entry per year from 1997 through the current year in the culture's
					// calendar, matching the range GetParameters accepts for a NARMS year
					// argument.
					int listedYear = 1997;
					while (listedYear <= year)
					{
						comboBox.Items.Add(listedYear.ToString());
						listedYear++;
					}
					comboBox.SelectedIndex = comboBox.Items.Count - 1;
					TheLabel.Text = "Years";
					TheLabel.Visible = true;
				}
				else
				{
					string fileFormat3 = Globals.BaclinkConfig.ImportFile.FileFormat ?? "";
					if ((fileFormat3 == (BacLinkInputFileFormats.MIKRA_Croatia ?? "")))
					{
						// In configuration mode a hidden placeholder item is selected. During an
						// import the combo instead shows the current date range, and outside batch
						// mode the main form's date-selection button is revealed.
						if (IfConfig ? true : false)
						{
							comboBox.Items.Add(Resources.ForAccessFilesOnly);
							comboBox.SelectedIndex = 0;
							comboBox.Visible = false;
							TheLabel.Visible = false;
						}
						else
						{
							TheComboBox.Items.Clear();
							TheComboBox.Items.Add(Globals.InputDatesRangeDisplay);
							TheComboBox.Visible = true;
							TheComboBox.SelectedIndex = 0;
							if (!Globals.BatchMode)
							{
								BacLinkMainForm formBacLink = (BacLinkMainForm)Enumerable.FirstOrDefault(Enumerable.OfType<BacLinkMainForm>(Application.OpenForms));
								formBacLink.SelectDatesButton.Visible = true;
							}
							TheLabel.Text = Resources.SpecimenDate;
							TheLabel.Visible = true;
						}
					}
					else
					{
						string fileFormat4 = Globals.BaclinkConfig.ImportFile.FileFormat ?? "";
						// Formats outside the Excel family that reach this point have no table
						// concept, so both controls are hidden.
						if (!((fileFormat4 == (BacLinkInputFileFormats.Excel ?? "")) || (fileFormat4 == (BacLinkInputFileFormats.QUARIVAN_Excel ?? "")) || (fileFormat4 == (BacLinkInputFileFormats.ALIS ?? "")) || (fileFormat4 == (BacLinkInputFileFormats.InFARM_Excel ?? "")) || (fileFormat4 == (BacLinkInputFileFormats.SILAB_Excel ?? ""))))
						{
							comboBox.Visible = false;
							TheLabel.Visible = false;
						}
						else
						{
							comboBox.Visible = true;
							TheLabel.Visible = true;
							if (File.Exists(TheFilePath + TheFileName))
							{
								FillExcelSheetNames(TheComboBox, TheFilePath, TheFileName);
								if (comboBox.Items.Count > 0)
								{
									if (!string.IsNullOrEmpty(Globals.BaclinkConfig.ImportFile.DataTableName))
									{
										int sheetIndex = 0;
										// Selects the sheet whose name exactly matches the
										// configured table name; the return skips the fallback
										// below, which selects the first sheet.
										while (sheetIndex <= comboBox.Items.Count - 1)
										{
											if ((comboBox.Items[sheetIndex].ToString() ?? "") == (Globals.BaclinkConfig.ImportFile.DataTableName ?? ""))
											{
												comboBox.SelectedIndex = sheetIndex;
												return;
											}
											sheetIndex++;
										}
									}
									comboBox.SelectedIndex = 0;
								}
							}
							else if (!string.IsNullOrEmpty(Globals.BaclinkConfig.ImportFile.DataTableName))
							{
								TheComboBox.Items.Add(Globals.BaclinkConfig.ImportFile.DataTableName);
								TheComboBox.SelectedIndex = 0;
							}
							else
							{
								TheComboBox.Items.Add(ExcelLibrary.DefaultSheetName);
								TheComboBox.SelectedIndex = 0;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the message and stack trace, then appends each inner exception between separator
		/// lines. The byte counter stops after 255 inner levels, so even a very deep chain ends.
		/// The text is passed on with error number 0.
		/// </summary>
		public static void SystemErrorHandler(Exception ex, string SubName, string ModuleName, bool AskCancel, ref bool IfUserCancel)
		{
			string text = ex.Message + "\r\n\r\n" + s_lineOfDashes + "\r\n\r\n" + ex.StackTrace;
			byte b = 0;
			for (Exception innerException = ex.InnerException; innerException != null && b < 255; innerException = innerException.InnerException, b = (byte)(b + 1))
			{
				text = text + "\r\n" + s_lineOfDashes + "\r\n" + innerException.Message + "\r\n\r\n" + s_lineOfDashes + "\r\n\r\n" + innerException.StackTrace;
			}
			int errorNumber = 0;
			SystemErrorHandler(errorNumber, text, SubName, ModuleName, AskCancel, ref IfUserCancel);
		}

		/// <summary>
		/// Writes a report with the error number, routine, module, description, build number, build
		/// date, architecture and configuration file to a log file. The file name uses the minute
		/// the error occurred, and the file is opened for appending, so errors in the same minute
		/// share one log. Interactive mode shows the report in a dialog; batch mode shows nothing
		/// and sets exit code 1.
		/// </summary>
		public static void SystemErrorHandler(int errorNumber, string errorMessage, string SubName, string ModuleName, bool AskCancel, ref bool IfUserCancel)
		{
			string errorText = string.Join("\r\n", string.Format("Error number = {0}", errorNumber), string.Format("Subroutine = {0}", SubName), string.Format("Program file = {0}", ModuleName), string.Empty, string.Format("Error description = {0}", errorMessage), string.Empty, string.Format("{0} {1}", Resources.BuildNumber, SystemInfo.GetShortBuildNumber()), string.Empty, string.Format("{0} = {1}, {2}-bit", Resources.BuildDate, TorroTec.Properties.Resources.NonTranslatedResources.BuildDate, SystemInfo.GetSystemArchitecture()));
			if (!string.IsNullOrEmpty(Globals.BaclinkConfig.ConfigurationFilePath) && !string.IsNullOrEmpty(Globals.BaclinkConfig.ConfigurationFileName))
			{
				errorText = errorText + "\r\n" + string.Format("Configuration file: {0}", Globals.BaclinkConfig.ConfigurationFilePath + Globals.BaclinkConfig.ConfigurationFileName) + "\r\n\r\n";
			}
			else
			{
				errorText += "\r\n";
			}
			string errorLogFile = string.Format("{0}ErrorLog_{1}.txt", Globals.ApplicationPath, DateTimeExtensions.ToInvarientString(DateTime.Now, "yyyyMMdd_HHmm"));
			using (StreamWriter streamWriter = new StreamWriter(errorLogFile, append: true))
			{
				streamWriter.WriteLine(errorText);
			}
			// The support request and contact lines are added after the log is written, so they
			// appear only in the dialog and not in the log file.
			errorText = errorText + "\r\n" + Resources.IfYouContinueToEncounterThisErrorPleaseInformUsOfTheErrorDetails + "\r\n\r\n";
			errorText += "Support Team, Support City\r\nhelp@support.example";
			if (!Globals.BatchMode)
			{
				using (ErrorDialog errorDialog = new ErrorDialog(errorText, errorLogFile, DatabaseHelper.NullSafeString(Globals.BaclinkConfig.ConfigurationFilePath) + DatabaseHelper.NullSafeString(Globals.BaclinkConfig.ConfigurationFileName), AskCancel))
				{
					DialogResult dialogResult = errorDialog.ShowDialog();
					// When AskCancel is set, OK means the user chose to cancel the running work;
					// without AskCancel, IfUserCancel is left as the caller set it.
					if (AskCancel)
					{
						if (dialogResult == DialogResult.OK)
						{
							IfUserCancel = true;
						}
						else
						{
							IfUserCancel = false;
						}
					}
				}
			}
			else
			{
				ImportRoutines.s_gBatchModeExitCode = 1;
			}
		}

		/// <summary>
		/// Null or empty input is returned unchanged; otherwise a single separator is appended only
		/// when missing, so "C:\\App" becomes "C:\\App\\" and "C:\\App\\" stays the same.
		/// </summary>
		public static string FixPath(string ThePath)
		{
			if (string.IsNullOrEmpty(ThePath) || ThePath.EndsWith(Conversions.ToString(Path.DirectorySeparatorChar)))
			{
				return ThePath;
			}
			return ThePath + Conversions.ToString(Path.DirectorySeparatorChar);
		}

		/// <summary>
		/// Joins the non-empty parts with hyphens and appends the sheet name and then the
		/// extension, which must include its dot. For example, "ABC", "", "data.xlsx", ".txt" and
		/// "Sheet1" give "ABC-data-Sheet1.txt".
		/// </summary>
		public static string GenerateDefaultOutputFileName(string countryCode, string labCode, string fileName, string extension, string excelSheetName = "")
		{
			string text = string.Join("-", Enumerable.Where(new string[3]
			{
				countryCode,
				labCode,
				Path.GetFileNameWithoutExtension(fileName)
			}, (string t) => !string.IsNullOrEmpty(t)));
			if (!string.IsNullOrWhiteSpace(excelSheetName))
			{
				text = string.Join("-", text, excelSheetName);
			}
			return text + extension;
		}

		/// <summary>
		/// Returns the given folder when it exists and the application folder otherwise; the ref
		/// argument itself is never changed.
		/// </summary>
		public static string UsePath(ref string TheSearchPath)
		{
			if (Directory.Exists(TheSearchPath))
			{
				return TheSearchPath;
			}
			return Globals.ApplicationPath;
		}

		/// <summary>
		/// Uses the country's code page from the country table. A value of 1 or less counts as
		/// absent and falls back to the current culture's ANSI code page, and then to a fixed
		/// default code page.
		/// </summary>
		internal static Encoding WindowsSystemDefaultAnsiEncoding(string countryCode)
		{
			int codePage = CodeLookup.LookupDefaultANSICodePage(Globals.CountriesTable, countryCode);
			if (codePage <= 1)
			{
				codePage = CultureInfo.CurrentCulture.TextInfo.ANSICodePage;
				if (codePage <= 1)
				{
					codePage = 1252;
				}
			}
			return Encoding.GetEncoding(codePage);
		}

		/// <summary>
		/// Same fallback chain as the ANSI version, using the OEM code pages instead.
		/// </summary>
		internal static Encoding WindowsSystemDefaultOemEncoding(string countryCode)
		{
			int codePage = CodeLookup.LookupDefaultOEMCodePage(Globals.CountriesTable, countryCode);
			if (codePage <= 1)
			{
				codePage = CultureInfo.CurrentCulture.TextInfo.OEMCodePage;
				if (codePage <= 1)
				{
					codePage = 437;
				}
			}
			return Encoding.GetEncoding(codePage);
		}

		/// <summary>
		/// The ref locals write straight into the three Globals dictionary descriptors. Each uses a
		/// tab delimiter, taken as the first character of "\t", and the machine path as its folder.
		/// For specimens, a language-specific file is used when it exists, and the master file
		/// otherwise.
		/// </summary>
		private static void LoadMasterDictionaries()
		{
			string english = "English";
			string DictFileName;
			ref DictionaryInfo masterSpecimenDictionary = ref Globals.MasterSpecimenDictionary;
			masterSpecimenDictionary.DictFieldDelimiter = Enumerable.First("\t");
			masterSpecimenDictionary.DictFieldName = CommonFields.Specimen.SpecimenType;
			masterSpecimenDictionary.DictFieldNameDescription = "Specimen type";
			masterSpecimenDictionary.DictFilePath = Globals.ApplicationMachinePath;
			if ((Strings.UCase(english) ?? "") == "ENGLISH")
			{
				DictFileName = "CodeDict_Specimen_Master.txt";
			}
			else
			{
				DictFileName = "CodeDict_Specimen_Master.txt".Replace(FileExtensions.Text, "_Portuguese.txt");
			}
			bool Exists = false;
			bool Found = false;
			if (modDatabaseRoutines.FileExists(masterSpecimenDictionary.DictFilePath, DictFileName, ref Exists, ref Found))
			{
				masterSpecimenDictionary.DictFileName = DictFileName;
			}
			else
			{
				masterSpecimenDictionary.DictFileName = "CodeDict_Specimen_Master.txt";
			}
			ref DictionaryInfo masterOrganismDictionary = ref Globals.MasterOrganismDictionary;
			masterOrganismDictionary.DictFieldDelimiter = Enumerable.First("\t");
			masterOrganismDictionary.DictFieldName = CommonFields.Microbiology.Organism;
			masterOrganismDictionary.DictFieldNameDescription = "Organism";
			masterOrganismDictionary.DictFilePath = Globals.ApplicationMachinePath;
			masterOrganismDictionary.DictFileName = "CodeDict_Organism_Master.txt";
			ref DictionaryInfo masterAntibioticDictionary = ref Globals.MasterAntibioticDictionary;
			masterAntibioticDictionary.DictFieldDelimiter = Enumerable.First("\t");
			masterAntibioticDictionary.DictFieldName = "ANTIBIOTIC";
			masterAntibioticDictionary.DictFieldNameDescription = "Antibiotic";
			masterAntibioticDictionary.DictFilePath = Globals.ApplicationMachinePath;
			masterAntibioticDictionary.DictFileName = "CodeDict_Antibiotic_Master.txt";
		}

		/// <summary>
		/// The array is sized one larger than the table and index 0 is left empty, so table row i
		/// is stored at index i+1. When an organism has a replacement code, that code is stored
		/// instead of its own. The group field is split on '|' into a set, so duplicates collapse
		/// and an empty field gives a set holding one empty string. The two common flags are true
		/// only for an exact "X".
		/// </summary>
		private static void LoadOrganismList()
		{
			int rowCount = Globals.OrganismsTable.Rows.Count;
			Globals.CalnevioOrganisms = new Type_Organism[rowCount + 1];
			int lastRow = rowCount - 1;
			int rowIndex = 0;
			while (rowIndex <= lastRow)
			{
				int organismIndex = rowIndex + 1;
				DataRow dataRow = Globals.OrganismsTable.Rows[rowIndex];
				if (string.IsNullOrWhiteSpace(DatabaseHelper.NullSafeString(dataRow[CodeLookup.OrganismColumns.ReplacedBy.ColumnName])))
				{
					Globals.CalnevioOrganisms[organismIndex].CalnevioOrganismCode = DatabaseHelper.NullSafeString(dataRow[CodeLookup.OrganismColumns.OrgCode.ColumnName]);
				}
				else
				{
					Globals.CalnevioOrganisms[organismIndex].CalnevioOrganismCode = DatabaseHelper.NullSafeString(dataRow[CodeLookup.OrganismColumns.ReplacedBy.ColumnName]);
				}
				Globals.CalnevioOrganisms[organismIndex].CalnevioOrganismName = DynamicTranslator.Organism(DatabaseHelper.NullSafeString(dataRow[CodeLookup.OrganismColumns.Organism.ColumnName]));
				Globals.CalnevioOrganisms[organismIndex].CalnevioOrganismType = DatabaseHelper.NullSafeString(dataRow[CodeLookup.OrganismColumns.Gram.ColumnName]);
				Globals.CalnevioOrganisms[organismIndex].CalnevioOrganismGenus = DatabaseHelper.NullSafeString(dataRow[CodeLookup.OrganismColumns.GenusCode.ColumnName]);
				HashSet<string> groups = new HashSet<string>();
				string[] groupCodes = DatabaseHelper.NullSafeString(dataRow[CodeLookup.OrganismColumns.OrganismGroup.ColumnName]).Split('|');
				foreach (string groupCode in groupCodes)
				{
					groups.Add(groupCode);
				}
				Globals.CalnevioOrganisms[organismIndex].CalnevioOrganismGroups = groups;
				Globals.CalnevioOrganisms[organismIndex].CalnevioOrganismStatus = DatabaseHelper.NullSafeString(dataRow[CodeLookup.OrganismColumns.Status.ColumnName]);
				Globals.CalnevioOrganisms[organismIndex].CalnevioOrganismCommon = DatabaseHelper.NullSafeString(dataRow[CodeLookup.OrganismColumns.Common.ColumnName]) == "X";
				Globals.CalnevioOrganisms[organismIndex].CalnevioOrganismCommonCommensal = DatabaseHelper.NullSafeString(dataRow[CodeLookup.OrganismColumns.CommonCommensal.ColumnName]) == "X";
				rowIndex++;
			}
		}

		/// <summary>
		/// Truncates text to at most maxLength bytes in the OEM encoding of the configured country.
		/// If the text would fit even at two bytes per character, it is returned unchanged.
		/// Otherwise characters are added while they fit, so with maxLength 5 and three two-byte
		/// characters the result keeps two characters (4 bytes). A non-positive maxLength or empty
		/// input returns an empty string.
		/// </summary>
		public static string LeftDoubleByte(string inputString, int maxLength)
		{
			if (maxLength > 0 && !string.IsNullOrEmpty(inputString))
			{
				if (inputString.Length * 2 > maxLength)
				{
					StringBuilder stringBuilder = new StringBuilder();
					int usedBytes = 0;
					Encoding oemEncoding = WindowsSystemDefaultOemEncoding(Globals.BaclinkConfig.CountryCode);
					for (int i = 0; i < inputString.Length; i++)
					{
						char c = inputString[i];
						int byteCount = oemEncoding.GetByteCount(Conversions.ToString(c));
						if (usedBytes + byteCount > maxLength)
						{
							break;
						}
						stringBuilder.Append(c);
						usedBytes += byteCount;
					}
					return stringBuilder.ToString();
				}
				return inputString;
			}
			return string.Empty;
		}

		/// <summary>
		/// The folder is always the configuration folder, and the prefix depends on whether a code
		/// list or a code dictionary is requested. An empty format defaults to comma-separated text
		/// and is written back through the ref argument. Both text formats use "txt". For example,
		/// a code dictionary for field ORGANISM, laboratory LAB1 and tab-separated text becomes
		/// "CodeDict_ORGANISM_LAB1.txt"; without a laboratory code the laboratory part is dropped.
		/// </summary>
		public static void GetDefaultCodeFileName(ref string TheFieldName, CodeListDictionaryConfiguration.FormModes TheCodeListOrDictionary, ref string TheDictFileFormat, ref string TheFilePath, ref string TheFileName)
		{
			string prefix = string.Empty;
			string extension = string.Empty;
			TheFilePath = Globals.BaclinkConfig.ConfigurationFilePath;
			switch (TheCodeListOrDictionary)
			{
			case CodeListDictionaryConfiguration.FormModes.CodeList:
				prefix = "CodeList";
				break;
			case CodeListDictionaryConfiguration.FormModes.CodeDictionary:
				prefix = "CodeDict";
				break;
			}
			if (string.IsNullOrEmpty(TheDictFileFormat))
			{
				TheDictFileFormat = DictionaryFileFormats.Text_Comma;
			}
			string dictFileFormat = TheDictFileFormat ?? "";
			if ((!(dictFileFormat == (DictionaryFileFormats.Text_Comma ?? ""))) && (!(dictFileFormat == (DictionaryFileFormats.Text_Tab ?? ""))))
			{
				if (dictFileFormat == (DictionaryFileFormats.DBASE ?? ""))
				{
					extension = "dbf";
				}
				else
				{
					if (dictFileFormat == (DictionaryFileFormats.SQLite ?? ""))
					{
						extension = "sqlite";
					}
				}
			}
			else
			{
				extension = "txt";
			}
			TheFileName = ((!string.IsNullOrEmpty(Globals.BaclinkConfig.LaboratoryCode)) ? (prefix + "_" + TheFieldName + "_" + Globals.BaclinkConfig.LaboratoryCode + "." + extension) : (prefix + "_" + TheFieldName + "." + extension));
		}

		/// <summary>
		/// DoubleByteSystem is true when the country's OEM encoding uses more than one byte per
		/// character. IncludeExclude holds an empty entry at index 0 and the translated "Exclude"
		/// at index 1. The specimen language is set before the parallel loads because
		/// LoadSpecimenList depends on it. The cultures are applied again after the translations
		/// have been reloaded, and only then is the organism list, whose names are translated,
		/// built.
		/// </summary>
		public static void SetGlobalVariablesWithLanguage()
		{
			Globals.DoubleByteSystem = !WindowsSystemDefaultOemEncoding(Globals.BaclinkConfig.CountryCode).IsSingleByte;
			Globals.IncludeExclude = new string[2];
			Globals.IncludeExclude[0] = string.Empty;
			Globals.IncludeExclude[1] = Resources.Exclude;
			SpecimenTranslator.SetSpecimenLanguage(Properties.Settings.Default.SpecimensCultureCode);
			Parallel.Invoke(
				delegate
				{
					DynamicTranslator.LoadAllDynamicTranslations(Globals.ApplicationLanguagePath);
				},
				delegate
				{
					LoadSpecimenList();
				},
				delegate
				{
					LoadMasterDictionaries();
				});
			DynamicTranslator.SetDataFieldsCulture(Properties.Settings.Default.DataFieldsCultureCode);
			DynamicTranslator.SetAntibioticsCulture(Properties.Settings.Default.AntibioticsCultureCode);
			DynamicTranslator.SetCountriesCulture(Properties.Settings.Default.CountriesCultureCode);
			DynamicTranslator.SetOrganismsLanguage(Properties.Settings.Default.OrganismsCultureCode);
			DynamicTranslator.SetCodeListLanguage(Properties.Settings.Default.CodeListsCultureCode);
			LoadOrganismList();
		}

		/// <summary>
		/// Element 0 of the specimen list is skipped by every step here.
		/// SpecimenTypeNumberListPositions has one list per type number from 0 to the maximum, each
		/// holding the positions of the specimens with that number; type numbers 1, 3 and 1 at
		/// positions 1 to 3 give list[1] = {1, 3} and list[3] = {2}. CalnevioSpecimens mirrors the
		/// positions, with index 0 left at its default. A non-numeric type number makes int.Parse
		/// throw.
		/// </summary>
		internal static void LoadSpecimenList()
		{
			Globals.s_specimens = SpecimenTranslator.GenerateExternalSpecimenList(Globals.BaclinkConfig.CountryCode, Globals.ApplicationLanguagePath);
			int maxTypeNumber = Enumerable.Max(Enumerable.Skip(Globals.s_specimens, 1), (Specimen s) => int.Parse(s.SpecimenTypeNumber));
			Globals.SpecimenTypeNumberListPositions = new List<List<int>>();
			for (int i = 0; i <= maxTypeNumber; i++)
			{
				Globals.SpecimenTypeNumberListPositions.Add(new List<int>());
			}
			Globals.CalnevioSpecimens = new Type_Specimen[1];
			Globals.CalnevioSpecimens = new Type_Specimen[Enumerable.Count(Globals.s_specimens)];
			int lastSpecimen = Enumerable.Count(Globals.s_specimens) - 1;
			for (int j = 1; j <= lastSpecimen; j++)
			{
				int typeNumber = int.Parse(Globals.s_specimens[j].SpecimenTypeNumber);
				Globals.SpecimenTypeNumberListPositions[typeNumber].Add(j);
				Globals.CalnevioSpecimens[j].SpecimenTypeNumber = Globals.s_specimens[j].SpecimenTypeNumber;
				if (Conversion.Val(Globals.CalnevioSpecimens[j].SpecimenTypeNumber) > maxTypeNumber)
				{
					maxTypeNumber = Conversions.ToInteger(Globals.s_specimens[j].SpecimenTypeNumber);
				}
				Globals.CalnevioSpecimens[j].SpecimenCode = Globals.s_specimens[j].SpecimenCode;
				Globals.CalnevioSpecimens[j].SpecimenCodeEnglish = Globals.s_specimens[j].SpecimenCodeEnglish;
				Globals.CalnevioSpecimens[j].SpecimenName = Globals.s_specimens[j].SpecimenName;
				Globals.CalnevioSpecimens[j].SpecimenNameEnglish = Globals.s_specimens[j].SpecimenNameEnglish;
				Globals.CalnevioSpecimens[j].ShortList = Globals.s_specimens[j].ShortList.ToString();
				Globals.CalnevioSpecimens[j].Primary = Globals.s_specimens[j].Primary;
			}
		}

		/// <summary>
		/// The flag is checked again inside the locked update, so the previous version's settings
		/// are copied and the flag cleared only once, even if another instance upgraded them first.
		/// The second delegate saves the result.
		/// </summary>
		internal static void UpgradeSystemSettings()
		{
			SettingsTransaction.UpdateLocked(Properties.Settings.Default, delegate(Properties.Settings settings)
			{
				if (settings.UpgradeSettings)
				{
					settings.Upgrade();
					settings.UpgradeSettings = false;
				}
			}, delegate
			{
				Properties.Settings.Default.Save();
			});
		}

		/// <summary>
		/// The configuration folder comes from the settings or defaults to the application folder.
		/// The code folder comes from the settings only when that directory exists, and otherwise
		/// from Codes under the application folder, replacing the value Main set earlier. Any
		/// exception is logged and reported as false.
		/// </summary>
		private static bool ReadAppVars()
		{
			try
			{
				Globals.BaclinkConfig.ConfigurationFilePath = Properties.Settings.Default.ConfigurationPath;
				if (string.IsNullOrEmpty(Globals.BaclinkConfig.ConfigurationFilePath))
				{
					Globals.BaclinkConfig.ConfigurationFilePath = Globals.ApplicationPath;
				}
				if (!string.IsNullOrEmpty(Properties.Settings.Default.ApplicationCodePath) && Directory.Exists(Properties.Settings.Default.ApplicationCodePath))
				{
					Globals.ApplicationCodePath = FixPath(Properties.Settings.Default.ApplicationCodePath);
				}
				else
				{
					Globals.ApplicationCodePath = FixPath(Globals.ApplicationPath + "Codes\\");
				}
				return true;
			}
			catch (Exception ex)
			{
				bool IfUserCancel = false;
				SystemErrorHandler(ex, "ReadAppVars", "MainModule", AskCancel: false, ref IfUserCancel);
				return false;
			}
		}

		/// <summary>
		/// Batch runs return at once, so they never change the stored settings. Otherwise only
		/// non-empty values that differ from the stored ones are copied, and the save happens under
		/// the settings lock. An exception is logged and reported as false.
		/// </summary>
		public static bool WriteAppVars()
		{
			try
			{
				if (Globals.BatchMode)
				{
					return true;
				}
				if (!string.IsNullOrEmpty(Globals.BaclinkConfig.ConfigurationFilePath) && (Properties.Settings.Default.ConfigurationPath ?? "") != (Globals.BaclinkConfig.ConfigurationFilePath ?? ""))
				{
					Properties.Settings.Default.ConfigurationPath = Globals.BaclinkConfig.ConfigurationFilePath;
				}
				if (!string.IsNullOrEmpty(Globals.ApplicationCodePath) && (Properties.Settings.Default.ApplicationCodePath ?? "") != (Globals.ApplicationCodePath ?? ""))
				{
					Properties.Settings.Default.ApplicationCodePath = Globals.ApplicationCodePath;
				}
				SettingsTransaction.SaveLocked(Properties.Settings.Default, delegate
				{
					Properties.Settings.Default.Save();
				});
				return true;
			}
			catch (Exception ex)
			{
				bool IfUserCancel = false;
				SystemErrorHandler(ex, "WriteAppVars", "MainModule", AskCancel: false, ref IfUserCancel);
				return false;
			}
		}
	}
}
