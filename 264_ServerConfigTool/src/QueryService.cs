using System;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Mirilix.Utilities;
using Mirilix.Utilities.Interop;
using Mirilix.Core.Utilities.Interop;

namespace Server_Config_Tool
{
    /// <summary>
    /// Reads the configuration of the local Windows service named by SERVICE_NAME through the
    /// service control manager.
    /// </summary>
    public class QueryService
    {
        #region Constants
        private const String SERVICE_NAME = "MirilixService";
        #endregion

        public QueryService()
        {
        }

        /// <summary>
        /// Fetches the service account of the Mirilix service
        /// </summary>
        /// <returns>
        /// The account name the Mirilix service runs under.
        /// </returns>
        public String getServiceAccount()
        {
            // Open the service manager on the local machine
            IntPtr schSCManager = AdvApi32.OpenSCManager(null, null, AdvApi32.SCMDesiredAccess.SC_MANAGER_ALL_ACCESS);
            if (schSCManager == IntPtr.Zero)
            {
                throw new ExternalException("Error OpenSCManager\n");
            }

            // Open the mirilix service instance
            IntPtr schService = AdvApi32.OpenService(schSCManager, SERVICE_NAME, AdvApi32.ServiceDesiredAccess.SERVICE_QUERY_CONFIG);
            if (schService == IntPtr.Zero)
            {
                // This fails when the service is not installed or cannot be opened for
                // QueryConfig, so the caller gets an exception rather than an empty account.
                throw new ExternalException("Error OpenService\n");
            }

            UInt32 dwBytesNeeded = 0;
            // QueryServiceConfig writes the structure followed by the strings it points to into
            // this single block.
            IntPtr buffer = Marshal.AllocHGlobal(4096);

            // Get the settings of the service.
            AdvApi32.QueryServiceConfig(schService, buffer, 4096, out dwBytesNeeded);

            // marshall the data into the structure
            AdvApi32.QUERY_SERVICE_CONFIG serviceConfig = new AdvApi32.QUERY_SERVICE_CONFIG();
            // This must run before FreeHGlobal. PtrToStructure copies the strings into managed
            // strings, so the result stays valid after the buffer is freed.
            Marshal.PtrToStructure(buffer, serviceConfig);
            Marshal.FreeHGlobal(buffer);

            return serviceConfig.lpServiceStartName;
        }
    }
}
