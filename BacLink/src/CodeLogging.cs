/*
 * Keeps a SQLite log of local codes that a conversion could not map, one row per column header,
 * code and laboratory code. CreateBacLinkLogFile checks the stored schema version under a
 * cross-process file lock. When the version is missing or old, it deletes the file and rebuilds
 * both tables with a fresh version row. That must have happened before CreateBacLinkLog writes
 * anything. CreateBacLinkLog takes the same lock and, in one transaction, either inserts each
 * unmatched code or adds its isolate count to the row already there, raising
 * ConversionProgressUpdate as it goes. DeleteCodeFromDatabase removes a single logged code.
 */
using System;
using System.Linq;
using System.IO;
using System.Data.SQLite;
using TorroTec;
using static TorroTec.CommonFields.Microbiology;
using static TorroTec.DatabaseHelper;
using static TorroTec.BacLinkNewCodeColumnNames;
using static TorroTec.SQLite_Database;
using static BacLink.Globals;
using static BacLink.CodeLookup;
using static BacLink.modDatabaseRoutines;
using Microsoft.VisualBasic;

namespace BacLink
{
	public class CodeLogging
	{
		// Owns the BacLink log file of unmatched codes. While recording codes, the SELECT,
		// UPDATE and INSERT statements run inside one transaction.

		#region Constants

		// Bump when the log.db schema (Unmatched_Codes columns or VersionNumber) changes.
		// Existing databases with an older VersionNum are deleted and recreated.
		private const int LogDatabaseVersion = 5;
		/// <summary>
		/// CheckLogDatabaseVersion spells this table name out literally in its SELECT, so renaming
		/// it here means changing that query too.
		/// </summary>
		private const string VersionNumberTable = "VersionNumber";

		public const string UnmatchedCodesTableName = "Unmatched_Codes";

		#endregion

		#region Events

		public delegate void ConversionProgressUpdateEventHandler(int progress);

		/// <summary>
		/// Raised with a whole-number percentage of at most 100, only when the value changes and
		/// only when BatchMode is off.
		/// </summary>
		public static event ConversionProgressUpdateEventHandler ConversionProgressUpdate;

		#endregion

		public static void CreateBacLinkLogFile()
		{
			// Always take the shared lock first, then query schema metadata. Checking before
			// acquiring the lock could read a stale value while another process deletes/recreates
			// the file, then delete the file the other process just rebuilt.
			using (SharedResourceLock.Acquire(
				"file", LogDatabaseLockIdentity(),
				SharedResourceLock.SharedFileTimeout))
			{
				// Re-check with the latest schema version while locked. If another process rebuilt
				// the file while we waited, LogDatabaseVersion is already current and we are done.
				bool needsRebuild = !CheckLogDatabaseVersion();
				// This is also true when the log file does not exist yet, since
				// CheckLogDatabaseVersion returns false in that case.
				if (needsRebuild)
				{
					// File.Delete does not throw for a missing file, so a first run and a stale
					// schema take the same path from here.
					File.Delete(ApplicationPath + BacLinkLogSQLiteFileName);

					// The positions given to DefineDataField start at 1, so the array has one more
					// slot than the nine columns defined.
					DataField[] dataFields = new DataField[10];
					DefineDataField(1, ref dataFields, ColumnHeader, 100, "TEXT", "Column header", true);
					DefineDataField(2, ref dataFields, FieldNameEnglish, 100, "TEXT", "FieldEng", false);
					DefineDataField(3, ref dataFields, Code, 100, "TEXT", "Code", true);
					// NumberOfIsolates grows across conversions, while NumberOfIsolatesForRun is
					// overwritten with the latest run's count by the UPDATE in CreateBacLinkLog.
					DefineDataField(4, ref dataFields, NumberOfIsolates, 100, "INTEGER", "Number of isolates", false);
					DefineDataField(5, ref dataFields, NumberOfIsolatesForRun, 100, "INTEGER",
						"Number of isolates for the current conversion", false);
					DefineDataField(6, ref dataFields, PatientIDs, 100, "TEXT", "Identification numbers", false);
					DefineDataField(7, ref dataFields, SpecimenNumbers, 100, "TEXT", "Specimen numbers", false);
					DefineDataField(8, ref dataFields, LabCode, 3, "TEXT", "LaboratoryCode", true);
					DefineDataField(9, ref dataFields, RunID, 36, "TEXT", "Run ID", true);
					CreateSQLiteTableDef(ApplicationPath + BacLinkLogSQLiteFileName, UnmatchedCodesTableName, dataFields);

					DataField[] versionField = new DataField[Convert.ToInt32(1 + 1)];
					DefineDataField(1, ref versionField, "VersionNum", 0, "INTEGER", "Log version number", false);
					CreateSQLiteTableDef(ApplicationPath + BacLinkLogSQLiteFileName, VersionNumberTable, versionField);

					// The version row is written only after both tables exist. If building stops
					// partway, the VersionNumber table is empty and reads as version 0, so the
					// next call rebuilds again.
					using (SQLiteConnection versionConnection = new SQLiteConnection(
						GetSQLiteConnectionString(ApplicationPath + BacLinkLogSQLiteFileName, true)))
					{
						using (SQLiteCommand versionCmd = new SQLiteCommand(
							string.Format("INSERT INTO [{0}] (VersionNum) VALUES (@verNum)", VersionNumberTable),
							versionConnection))
						{
							versionCmd.Parameters.AddWithValue("@verNum", LogDatabaseVersion);
							versionConnection.Open();
							versionCmd.ExecuteNonQuery();
						}
					}
				}
			}
		}

		public static void CreateBacLinkLog(string[][] m_UnmatchedCodesAllFields,
			int[][] m_UnmatchedCodesAllFieldsNumberOfIsolates, string[][] m_UnmatchedCodesAllFieldsPatientNumbers,
			string[][] m_UnmatchedCodesAllFieldsSpecimenNumbers)
		{
			// This is the same lock identity CreateBacLinkLogFile uses, so a rebuild in another
			// process cannot delete the file while this run is writing to it.
			using (SharedResourceLock.Acquire(
				"file", LogDatabaseLockIdentity(),
				SharedResourceLock.SharedFileTimeout))
			{
			// Nothing unmatched this run - don't open/modify the log at all.
			if (m_UnmatchedCodesAllFields.Skip(1).All(o => o == null)) return;

			int lastProgressValue = -1;
			int progressCounter = 0;
			// Each array's Count() - 1 equals its upper bound, which is the number of codes the
			// inner loop visits from index 1. So progressCounter reaches progressMax on the last
			// code. For example, two fields with 4 and 6 slots give 3 + 5 = 8.
			int progressMax = m_UnmatchedCodesAllFields.Skip(1).Where(a => a != null).Sum(a => a.Count() - 1);

			using (SQLiteConnection logConnection = new SQLiteConnection(GetSQLiteConnectionString(ApplicationPath + BacLinkLogSQLiteFileName, true)))
			using (SQLiteCommand selectCmd = new SQLiteCommand(
				string.Format("SELECT COUNT(1) FROM [{0}] WHERE [{1}] = @colHeader AND lower([{2}]) = lower(@code) AND [{3}] = @labCode",
					UnmatchedCodesTableName, ColumnHeader, Code, LabCode), logConnection))
			using (SQLiteCommand updateCmd = new SQLiteCommand(
				string.Format("UPDATE [{0}] SET [{1}] = @runID, [{2}] = [{2}] + @numIsolate, [{3}] = @numIsolate WHERE [{4}] = @colHeader AND lower([{5}]) = lower(@code) AND [{6}] = @labCode",
					UnmatchedCodesTableName, RunID, NumberOfIsolates, NumberOfIsolatesForRun, ColumnHeader, Code, LabCode), logConnection))
			using (SQLiteCommand insertCmd = new SQLiteCommand(
				string.Format("INSERT INTO [{0}] ([{1}], [{2}], [{3}], [{4}], [{5}], [{6}], [{7}], [{8}], [{9}]) "
					+ "VALUES (@colHeader, @fieldName, @code, @numIsolates, @numIsolates, @ptIds, @specNums, @labCode, @runID)",
					UnmatchedCodesTableName, ColumnHeader, FieldNameEnglish, Code, NumberOfIsolates, NumberOfIsolatesForRun,
					PatientIDs, SpecimenNumbers, LabCode, RunID), logConnection))
			{
				logConnection.Open();
				using (var transaction = logConnection.BeginTransaction())
				{
					// All selects/updates/inserts share this transaction so the write lock is
					// held once instead of taken and released per code.
					for (int i = 1; i <= Information.UBound(m_UnmatchedCodesAllFields, 1); i++)
					{
						if (m_UnmatchedCodesAllFields[i] != null)
						{
							string fieldName = string.Empty;
							string fieldHeader = string.Empty;

							// Slots up to the upper bound of BacLinkFields take their names from
							// the export field definitions. The next two slots hold antibiotic
							// codes and antibiotic results, which have no BacLinkFields entry.
							if (i <= Information.UBound(BacLinkFields, 1))
							{
								fieldName = BacLinkFields[i].ExportField.Description;
								fieldHeader = BacLinkFields[i].ExportField.dbName;
							}
							else if (i == Information.UBound(BacLinkFields, 1) + 1)
							{
								fieldName = TorroTec.TorroTec_Resources.Resources.Antibiotic;
								fieldHeader = TorroTec.BacLinkNewCodeColumnNames.Antibiotic;
							}
							else if (i == Information.UBound(BacLinkFields, 1) + 2)
							{
								fieldName = TorroTec.TorroTec_Resources.Resources.AntibioticResult;
								fieldHeader = TorroTec.BacLinkNewCodeColumnNames.AntibioticResult;
							}

							for (int j = 1; j <= Information.UBound(m_UnmatchedCodesAllFields[i], 1); j++)
							{
								// Organism codes get the extra species rewriting, so the logged
								// code matches what MapOrganism looks up. For example, "Klebsiella
								// spp" is logged as "Klebsiella Sp.".
								string unmatchedCode = FormatCode(m_UnmatchedCodesAllFields[i][j].ToString(), (fieldHeader ?? "") == (Organism ?? ""));

								// All three commands are reused for every code, so their
								// parameters are cleared and added again each time.
								selectCmd.Parameters.Clear();
								selectCmd.Parameters.AddWithValue("@colHeader", fieldHeader);
								selectCmd.Parameters.AddWithValue("@code", unmatchedCode);
								selectCmd.Parameters.AddWithValue("@labCode", BaclinkConfig.LaboratoryCode);
								// Header and lab code must match exactly, while the code is
								// compared in lower case, so "abc" and "ABC" share one row.
								long countExists = NullSafeLong(selectCmd.ExecuteScalar(), 0L);

								// A new row stores this run's count in both isolate columns. It
								// also keeps the patient and specimen numbers, each cut to its
								// first 255 characters.
								if (countExists == 0L)
								{
									insertCmd.Parameters.Clear();
									insertCmd.Parameters.AddWithValue("@colHeader", fieldHeader);
									insertCmd.Parameters.AddWithValue("@fieldName", fieldName);
									insertCmd.Parameters.AddWithValue("@code", unmatchedCode);
									insertCmd.Parameters.AddWithValue("@numIsolates", m_UnmatchedCodesAllFieldsNumberOfIsolates[i][j]);
									insertCmd.Parameters.AddWithValue("@ptIds", Strings.Left(NullSafeString(m_UnmatchedCodesAllFieldsPatientNumbers[i][j]).ToString(), 255));
									insertCmd.Parameters.AddWithValue("@specNums", Strings.Left(NullSafeString(m_UnmatchedCodesAllFieldsSpecimenNumbers[i][j]).ToString(), 255));
									insertCmd.Parameters.AddWithValue("@labCode", BaclinkConfig.LaboratoryCode);
									insertCmd.Parameters.AddWithValue("@runID", CurrentConversionID.ToString());
									insertCmd.ExecuteNonQuery();
								}
								else
								{
									// For an existing row only the run ID and the counts change;
									// the patient and specimen numbers stay as first inserted. For
									// example, a row with 7 isolates seen again with 3 becomes
									// NumberOfIsolates 10 and NumberOfIsolatesForRun 3.
									updateCmd.Parameters.Clear();
									updateCmd.Parameters.AddWithValue("@runID", CurrentConversionID.ToString());
									updateCmd.Parameters.AddWithValue("@numIsolate", m_UnmatchedCodesAllFieldsNumberOfIsolates[i][j]);
									updateCmd.Parameters.AddWithValue("@colHeader", fieldHeader);
									updateCmd.Parameters.AddWithValue("@code", unmatchedCode);
									updateCmd.Parameters.AddWithValue("@labCode", BaclinkConfig.LaboratoryCode);
									updateCmd.ExecuteNonQuery();
								}

								if (!BatchMode)
								{
									progressCounter += 1;
									// Integer division gives a whole percentage. With progressMax
									// 8, the third code gives 300 / 8 = 37. The event fires only
									// when the value differs from the last one sent, so it fires
									// at most 101 times per run.
									int progressValue = Convert.ToInt32((progressCounter * 100) / progressMax);
									if (progressValue != lastProgressValue)
									{
										ConversionProgressUpdate?.Invoke(progressValue);
										lastProgressValue = progressValue;
									}
								}
							}
						}
					}

					// Nothing is kept unless every code succeeds. An exception before this point
					// disposes the transaction without committing, which rolls back the whole run.
					transaction.Commit();
				}
			}
			} // SharedResourceLock
		}

		/// <summary>
		/// Removes the logged row for one code of the current laboratory, comparing the code
		/// case-insensitively. fieldName is matched against the ColumnHeader column, so callers
		/// must pass the header name used when logging, not the display description.
		/// </summary>
		public static void DeleteCodeFromDatabase(string localCode, string fieldName)
		{
			using (SQLiteConnection logConnection = new SQLiteConnection(
				GetSQLiteConnectionString(ApplicationPath + BacLinkLogSQLiteFileName, true)))
			using (SQLiteCommand logCmd = new SQLiteCommand(
				string.Format("DELETE FROM [{0}] WHERE lower([{1}]) = lower(@localCode) AND [{2}] = @labCode AND [{3}] = @colHeader",
					UnmatchedCodesTableName, Code, LabCode, ColumnHeader), logConnection))
			{
				logCmd.Parameters.AddWithValue("@localCode", localCode);
				logCmd.Parameters.AddWithValue("@labCode", BaclinkConfig.LaboratoryCode);
				logCmd.Parameters.AddWithValue("@colHeader", fieldName);
				logConnection.Open();
				logCmd.ExecuteNonQuery();
			}
		}

		// Compares this app's compiled log schema version to the VersionNumber table in log.db.
		// Missing file or zero rows -> version mismatch (recreate). Locked DB -> let IOException bubble.
		private static bool CheckLogDatabaseVersion()
		{
			try
			{
				if (File.Exists(ApplicationPath + BacLinkLogSQLiteFileName))
				{
					using (SQLiteConnection con = new SQLiteConnection(
						GetSQLiteConnectionString(ApplicationPath + BacLinkLogSQLiteFileName, false)))
					using (SQLiteCommand cmd = new SQLiteCommand("SELECT [VersionNum] FROM [VersionNumber] LIMIT 1", con))
					{
						con.Open();
						// An empty VersionNumber table yields a NULL result, which becomes 0 and
						// so never equals LogDatabaseVersion.
						long dbVersionNum = NullSafeLong(cmd.ExecuteScalar(), 0L);
						return dbVersionNum == LogDatabaseVersion;
					}
				}
			}
			catch (IOException)
			{
				// Rethrowing keeps file-access errors away from the catch-all below, which would
				// otherwise report the schema as stale and trigger a delete and rebuild.
				throw;
			}
			catch (SQLiteException problem) when (IsBusyDatabaseException(problem))
			{
				// Another process has the DB open - do NOT fall through to recreate (File.Delete
				// would fail anyway, and "recreate" is the wrong recovery for a locked DB).
				throw new IOException(
					"The BacLink log database is in use by another program. Close that program and run again.",
					problem);
			}
			catch
			{
				// Any other SQLite/file error -> treat schema as stale; CreateBacLinkLogFile rebuilds the log.
			}

			// Reached when the file is missing or a non-busy error was swallowed; either way the
			// caller rebuilds the log.
			return false;
		}

		private static bool IsBusyDatabaseException(SQLiteException ex)
		{
			// SQLITE_BUSY / SQLITE_LOCKED - distinguish from Unmatched_Codes missing, corrupt log,
			// or bad VersionNumber table, which are real schema-mismatch cases.
			int code = Convert.ToInt32(ex.ErrorCode);
			return code == 5 || code == 6;
		}

		private static string LogDatabaseLockIdentity()
		{
			// Both create methods lock on this one path, so they exclude each other across
			// processes.
			return SharedResourceLock.NormalizePath(ApplicationPath + BacLinkLogSQLiteFileName);
		}
	}
}
