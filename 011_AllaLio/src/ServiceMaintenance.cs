/*
 * Creates and deletes Windows services through the Service Control Manager, including numbered
 * sets named base0, base1 and so on. All calls share one SCM handle, which Init opens on first use
 * and Cleanup closes. Init opens it again if a call follows Cleanup.
 */
using System;
using Mirilix.Utilities;
using Mirilix.Utilities.Interop;
using Mirilix.Utilities.Server;
using AdvApi32 = Mirilix.Core.Utilities.Interop.AdvApi32;
using BbServiceCounts = Mirilix.Windows.Utilities.Server.BbServiceCounts;

namespace AllaLio {
    class ServiceMaintenance {
        static IntPtr s_pSCM = IntPtr.Zero;

        private static void Init() {
            if (s_pSCM == IntPtr.Zero)
                s_pSCM = AdvApi32.OpenSCManager(null, null, AdvApi32.SCMDesiredAccess.SC_MANAGER_CREATE_SERVICE);
        }

        public static void Cleanup() {
            if (s_pSCM != IntPtr.Zero) {
                AdvApi32.CloseServiceHandle(s_pSCM);
                s_pSCM = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns false when the service cannot be opened, otherwise the DeleteService result;
        /// once opened, the service handle is closed whether or not the delete succeeds.
        /// </summary>
        public static bool RemoveService(string pServiceName) {
            Init();
            IntPtr pService;
            pService = AdvApi32.OpenService(s_pSCM, pServiceName, AdvApi32.SCMDesiredAccess.SC_MANAGER_ALL_ACCESS);
            if (pService == IntPtr.Zero) return false;

            try {
                return AdvApi32.DeleteService(pService);
            } finally {
                AdvApi32.CloseServiceHandle(pService);
            }
        }

        /// <summary>
        /// Deletes base0, base1 and upward until the first name that cannot be opened or deleted,
        /// so with only Conv0 and Conv2 present just Conv0 is removed.
        /// </summary>
        public static void RemoveServiceN(string pServiceName) {
            int i = 0;
            string n;
            do {
                n = pServiceName + i.ToString();
                if (!RemoveService(n)) break;
                i++;
            } while (true);
        }

        /// <summary>
        /// Registers an own-process, demand-start service with normal error control, then sets its
        /// description. Any exception is written to ServerMaintenance.log through Lager and
        /// reported as false.
        /// </summary>
        public static bool InstallService(string pServiceName,
            string pDisplayName,
            string pExecutableFilename,
            string pUsername,
            string pPassword,
            string pDescription) {

            IntPtr pService = IntPtr.Zero;
            try {
                Init();
                pService = AdvApi32.CreateService(s_pSCM,
                    pServiceName,
                    pDisplayName,
                    AdvApi32.SCMDesiredAccess.SC_MANAGER_ALL_ACCESS,
                    AdvApi32.CreateServiceServiceType.SERVICE_WIN32_OWN_PROCESS,
                    AdvApi32.CreateServiceStartType.SERVICE_DEMAND_START,
                    AdvApi32.CreateServiceErrorControl.SERVICE_ERROR_NORMAL,
                    pExecutableFilename,
                    null, IntPtr.Zero, null, 
                    pUsername,
                    pPassword);

                AdvApi32.SERVICE_DESCRIPTION sd = new AdvApi32.SERVICE_DESCRIPTION();
                sd.lpDescription = pDescription;
                AdvApi32.ChangeServiceConfig2(pService, AdvApi32.ChangeServiceConfigType.SERVICE_CONFIG_DESCRIPTION, ref sd);

                return pService != IntPtr.Zero;

            } catch (Exception e)
            {
                Lager l = new Lager();
                l.Open("ServerMaintenance.log", "Mirilix Conversion Server", "N/A");
                l.Err("CreateService - " + pServiceName, "", e);
                l.Close();
                return false;
            } finally {
                AdvApi32.CloseServiceHandle(pService);
            }
        }

        /// <summary>
        /// Installs pCount services: for example, 3 gives base0 to base2, with display names
        /// suffixed the same way. Each gets the description BbServiceCounts returns for the base
        /// name, and a failure for one name does not stop the loop.
        /// </summary>
        public static void InstallServiceN(string pServiceName,
                string pDisplayName,
                string pExecutableFilename,
                string pUsername,
                string pPassword,
                      int pCount) {

            for (int i = 0; i < pCount; i++)
                InstallService(pServiceName + i.ToString(), pDisplayName + i.ToString(),
                    pExecutableFilename, pUsername, pPassword, BbServiceCounts.GetDescription(pServiceName));
        }
    }
}
