/*
 * Builds a throwaway company folder on each call, optionally runs the test's extra SQL against its
 * database, and then returns a VelveNia pointed at that folder with the sample company selected at
 * the given date.
 */
using System;
using System.IO;
using Draravo;
using Microsoft.Data.Sqlite;
using Stubs;

namespace Draravo.Tests
{
    /// <summary>
    /// Opens a fresh copy of the sample company, after running the test's own SQL on it.
    /// </summary>
    static class Sample
    {
        public static VelveNia Open(DateTime date, string sql = null)
        {
            // The GUID gives each call its own folder under the temp path.
            string companies = Path.Combine(Path.GetTempPath(), "draravo-tests-" + Guid.NewGuid().ToString("N"));
            string database = SampleCompany.Create(companies);
            if (sql != null)
            {
                // Pooling=False makes disposal really close the file, so no pooled connection
                // stays open on the database that VelveNia opens next.
                using (var connection = new SqliteConnection("Data Source=" + database + ";Pooling=False"))
                {
                    connection.Open();
                    var command = connection.CreateCommand();
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
            }
            // The SQL runs before VelveNia is created, so its changes are already in place when
            // the company is selected.
            var api = new VelveNia(companies);
            api.SelectCompany(SampleCompany.Id, date);
            return api;
        }
    }
}
