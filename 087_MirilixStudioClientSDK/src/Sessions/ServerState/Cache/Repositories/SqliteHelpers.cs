/*
 * Opens a SQLite connection at the given file path, first creating the containing folder when the
 * path names one that does not exist yet.
 */
using Mirilix.Studio.Client.SDK.SQLite;
using System;
using System.IO;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories
{
    public static class SqliteHelpers
    {
        public static SQLiteConnection buildConnection(String DatabasePath)
        {
            String directory = Path.GetDirectoryName(DatabasePath);
            if (!String.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            SQLiteConnection db = new SQLiteConnection(DatabasePath, false);

            return db;
        }

    }
}
