using System;
using System.Threading.Tasks;

namespace Mirilix.Studio.Management
{
    /// <summary>
    /// The database checks that DatabaseConnectivity runs and WindowsImpersonatedDatabaseConnectivity wraps.
    /// </summary>
    public interface IDatabaseConnectivity
    {
        Task<bool> CanEstablishConnection();
        Task<bool> DoesDatabaseExist(string databaseName);
        Task<bool> IsCloud(string databaseName);
        Task<bool> IsEnterprise(string databaseName);
        Task<Version> GetDatabaseVersion(string databaseName);
        Task<bool> HasAccessToDatabase(string databaseName);
        Task<bool> HasCorrectPermissions(string databaseName);
    }
}
