// Calls one job of the support library, TorroTec.dll, on the example's converted output: the database
// merge (Concatenator) run twice into merged.sqlite. The first run copies out.sqlite, as the output is
// missing; the second adds its isolates again. Prints the Isolates count after each run.
using System.Data.SQLite;
using TorroTec.DataManipulation;

string input = "/tmp/bl-example/out.sqlite", merged = "/tmp/bl-example/merged.sqlite";
System.IO.File.Delete(merged);
for (int run = 1; run <= 2; run++)
{
    new Concatenator(input, merged, System.Text.Encoding.UTF8).RunInThread();
    using (var connection = new SQLiteConnection("Data Source=" + merged))
    {
        connection.Open();
        System.Console.WriteLine("Merge " + run + ": " + new SQLiteCommand("SELECT COUNT(*) FROM Isolates", connection).ExecuteScalar() + " isolates in merged.sqlite");
    }
}
