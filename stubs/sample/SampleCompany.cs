// Stand-in for what the accounting program would have written: lays the sample company 1000 into a
// folder of companies, its database loaded from company.sql and its document folder copied.
using System.IO;
using Microsoft.Data.Sqlite;

namespace Stubs
{
    public static class SampleCompany
    {
        public const string Id = "1000";

        /// <summary>
        /// Writes the sample company into the folder of companies and returns its database's path.
        /// </summary>
        public static string Create(string companiesDirectory)
        {
            string source = Path.Combine(System.AppContext.BaseDirectory, "sample");
            string target = Path.Combine(companiesDirectory, Id);
            foreach (var file in Directory.GetFiles(Path.Combine(source, "Dokument"), "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(target, Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            string database = Path.Combine(target, "company.db");
            using (var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = database, Pooling = false }.ToString()))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(Path.Combine(source, "company.sql"));
                command.ExecuteNonQuery();
            }
            return database;
        }
    }
}
