using System;

namespace Mirilix.Studio.Administration.Utilities
{
    /// <summary>
    ///     A small interface for determining the status of a database
    /// </summary>
    public interface IDatabaseValidator
    {
        /// <summary>
        ///     Gets the connection string.
        /// </summary>
        /// <value>The connection string.</value>
        string ConnectionString { get; }

        /// <summary>
        ///     Gets the name of the database.
        /// </summary>
        /// <value>The name of the database.</value>
        string DatabaseName { get; }

        /// <summary>
        ///     Gets a value indicating whether this database's connection string can connect.
        /// </summary>
        bool CanConnect { get; }

        /// <summary>
        ///     Gets a value indicating whether this instance's database exists.
        /// </summary>
        /// <value><c>true</c> if [database exists]; otherwise, <c>false</c>.</value>
        bool DatabaseExists { get; }

        /// <summary>
        ///     Gets the database's version.
        /// </summary>
        /// <returns></returns>
        Version GetDatabaseVersion();

        /// <summary>
        ///     Determines whether [is enterprise].
        /// </summary>
        /// <returns></returns>
        bool IsEnterprise();

        /// <summary>
        ///     Determines whether this instance is for with the cloud edition service.
        /// </summary>
        /// <returns></returns>
        bool IsCloud();

        /// <summary>
        ///     Determines if the database version matches the target string
        /// </summary>
        /// <param name="pProviderString"></param>
        /// <returns></returns>
        bool DatabaseVersionMatches(string pProviderString);
    }
}
