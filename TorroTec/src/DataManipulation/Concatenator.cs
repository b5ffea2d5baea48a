/*
 * Merges one database file into another. Paths are stored with double quotes removed, and DoWork
 * stops with a console message if the input is missing. If the output exists, table changes run
 * first and data copying second, both given one SQLite connection, opened on the input file, when
 * the output is SQLite and null otherwise. If the output is missing, the input is copied to it.
 */
using System.IO;

namespace TorroTec.DataManipulation
{
  public class Concatenator
  {
    private string InputFile { get; set; }
    private string OutputFile { get; set; }
    private System.Action<string, string, string> CreateArchive { get; set; }
    private System.Text.Encoding dBaseEncoding { get; set; }

    public Concatenator(string inputFile_, string outputFile_
      , System.Text.Encoding dBaseEncoding_
      , System.Action<string, string, string> createArchive_ = null)
    {
      InputFile = inputFile_.Replace("\"", string.Empty);
      OutputFile = outputFile_.Replace("\"", string.Empty);
      dBaseEncoding = dBaseEncoding_;
      CreateArchive = createArchive_;
    }

    /// <summary>
    /// Calls DoWork directly on the caller's thread; it starts no thread itself.
    /// </summary>
    public void RunInThread()
    {
      DoWork();
    }

    private void DoWork()
    {
      if (!File.Exists(InputFile))
      {
        System.Console.WriteLine($@"Missing input file! '{InputFile}'");
        return;
      }

      if (File.Exists(OutputFile))
      {
        System.Data.SQLite.SQLiteConnection connection = null;

        try
        {
          if (OutputFile.IsSQLite())
          {
            connection = new System.Data.SQLite.SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(InputFile));
            connection.Open();
          }

          // CreateArchive is passed through unchanged and may be null.
          ManipulationLibrary.MakeTableModifications(connection, InputFile, OutputFile,
            dBaseEncoding, CreateArchive, Path.GetDirectoryName(OutputFile), Path.GetFileName(OutputFile));

          ManipulationLibrary.CopyTableData(connection, InputFile, OutputFile, 
            dBaseEncoding);
        }
        finally
        {
          // Disposed in finally so the connection closes even when either step throws.
          if (connection != null)
          {
            connection.Dispose();
          }
        }
      }
      else
      {
        // Simple copy
        File.Copy(InputFile, OutputFile);
      }
    }
  }
}
