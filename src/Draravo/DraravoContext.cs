/*
 * Opens one company's SQLite database file read only through Entity Framework Core and exposes
 * each register table as a query-only set, whose table name follows the property name by EF Core
 * convention.
 */
using FendafenDatabase;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using PotensDatabase;

namespace Draravo
{
    /// <summary>
    /// The selected company's database, opened read only. Rows are only read, so no table has a
    /// key.
    /// </summary>
    public class DraravoContext : DbContext
    {
        private readonly string _databasePath;

        public DraravoContext(string databasePath)
        {
            // Only stored here; the connection string is built from it in OnConfiguring when the
            // context is first used.
            _databasePath = databasePath;
        }

        /// <summary>
        /// The same object as VelveNia.PrimaryFiscalYear.
        /// </summary>
        public FiscalYear PrimaryFiscalYear { get; set; }

        public DbSet<FORETAG> FORETAG { get; set; }
        public DbSet<RAKENSKAPSAR> RAKENSKAPSAR { get; set; }
        public DbSet<KONTO> KONTO { get; set; }
        public DbSet<KONTOGRUPP> KONTOGRUPP { get; set; }
        public DbSet<KONTER> KONTER { get; set; }
        public DbSet<L2KONTER> L2KONTER { get; set; }
        public DbSet<PERSALDO> PERSALDO { get; set; }
        public DbSet<BUDGET> BUDGET { get; set; }
        public DbSet<FORTECKN> FORTECKN { get; set; }
        public DbSet<KST> KST { get; set; }
        public DbSet<PROJEKT> PROJEKT { get; set; }
        public DbSet<KUND> KUND { get; set; }
        public DbSet<LEV> LEV { get; set; }
        public DbSet<KUNDFAKT> KUNDFAKT { get; set; }
        public DbSet<LEVFAKT> LEVFAKT { get; set; }
        public DbSet<LAS> LAS { get; set; }
        public DbSet<RADTEXT> RADTEXT { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // ReadOnly mode makes SQLite refuse writes and fail to open a file that does not exist
            // rather than create it.
            var connection = new SqliteConnectionStringBuilder { DataSource = _databasePath, Mode = SqliteOpenMode.ReadOnly };
            optionsBuilder.UseSqlite(connection.ToString());
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            foreach (var entityType in modelBuilder.Model.GetEntityTypes())
            {
                // Keyless entity types can be queried but not tracked or saved, so no primary key
                // has to be declared for any of these tables.
                entityType.IsKeyless = true;
            }
        }
    }
}
