// Stand-in for System.Data.SqlServerCe.SqlCeEngine (SQL Server Compact 4.0), which no registry serves and which runs only on
// Windows. No SQL Server Compact engine is present here, so every database operation is refused.
using System;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeEngine : IDisposable
    {
        public SqlCeEngine(string connectionString)
        {
            LocalConnectionString = connectionString;
        }

        public string LocalConnectionString { get; set; }

        /// <summary>Upgrades a database file to the engine's format: refused, as no engine is present.</summary>
        public void Upgrade()
        {
            throw new NotSupportedException("SQL Server Compact is not available: " + LocalConnectionString);
        }

        public void Dispose()
        {
        }
    }
}
