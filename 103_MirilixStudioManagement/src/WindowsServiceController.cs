/*
 * Manages Windows services by name. It reads and changes the account a service logs on as through
 * WMI's Win32_Service class, and starts, stops and checks the service through ServiceController.
 * SetLogonCredentials first checks that any account other than LocalSystem holds the 'Log on as a
 * service' right, using WindowsUserController, and then calls WMI's Change method. ClearLogonUser
 * reuses it with LocalSystem credentials. Start and Stop share one pattern: issue the command,
 * wait briefly, then poll once a second until the target state is reached or another state ends
 * the wait. Failures surface as InvalidOperationException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Management;
using System.ServiceProcess;
using System.Threading.Tasks;


namespace Mirilix.Studio.Management
{
    public class WindowsServiceController
    {
        /// <summary>
        /// LocalSystem is accepted without a lookup; any other account is checked by
        /// WindowsUserController for its UserName alone, so the password plays no part here.
        /// </summary>
        public async Task<bool> CanLogonAsService(WindowsServiceCredentials credentials)
        {
            if (credentials.IsLocalSystem)
            {
                return true;
            }

            WindowsUserController userController = new WindowsUserController(credentials.UserName);
            bool result = await userController.CanLogonAsService();
            return result;
        }

        public async Task<string> GetLogonUser(WindowsServiceId serviceId)
        {
            string managementQuery = @"SELECT * FROM Win32_Service";
            SelectQuery query = new SelectQuery(managementQuery);
            // Every service is listed and matched in code by a case-insensitive name comparison
            // rather than filtered in the query, and the blocking WMI calls run on a thread-pool
            // thread.
            string logonUser = await Task.Run(() =>
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                {
                    using (ManagementObjectCollection results = searcher.Get())
                    foreach (ManagementObject mo in results)
                    using (mo)
                    {
                        string name = mo["Name"].ToString();
                        if (name.Equals(serviceId.ServiceName, StringComparison.OrdinalIgnoreCase))
                        {
                            string user = mo["StartName"].ToString();
                            return user;
                        }
                    }
                }

                // Reached only when no service name matched, so a missing service raises an
                // exception rather than yielding a null result.
                throw new InvalidOperationException($"The service ({serviceId.ServiceName}) could not be found on the system!");
            }).ConfigureAwait(false);

            return logonUser;
        }

        public async Task ClearLogonUser(WindowsServiceId serviceId)
        {
            // LocalSystem credentials carry an empty password, and SetLogonCredentials skips the
            // logon-right check for them.
            WindowsServiceCredentials credentials = WindowsServiceCredentials.GetLocalSystem();
            await SetLogonCredentials(serviceId, credentials);
        }

        public async Task SetLogonCredentials(WindowsServiceId serviceId, WindowsServiceCredentials serviceCredentials)
        {
            // Starts as true so that LocalSystem passes without calling CanLogonAsService.
            bool canLogonAsService = true;
            if (!serviceCredentials.IsLocalSystem)
            {
                canLogonAsService = await CanLogonAsService(serviceCredentials);
            }

            if (!canLogonAsService)
            {
                throw new InvalidOperationException($"User '{serviceCredentials.UserName}' does not have the 'Log on as a service' user right on the host machine!");
            }
            // The object path selects the single Win32_Service instance keyed by Name, with the
            // service name placed between single quotes as given.
            string serviceManagementPath = $"Win32_Service.Name='{serviceId.ServiceName}'";
            ManagementPath servicePath = new ManagementPath(serviceManagementPath);
            using (ManagementObject serviceObject = new ManagementObject(servicePath))
            {
                // Arguments to Win32_Service.Change in parameter order. The seventh and eighth
                // carry StartName and StartPassword, and each null leaves that setting unchanged.
                object[] publicStaticVoidValue = new object[]
                {
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    serviceCredentials.UserName,
                    serviceCredentials.Password,
                    null,
                    null,
                };
                object returnValue = serviceObject.InvokeMethod("Change", publicStaticVoidValue);
                // Change returns 0 on success; any other code means the account was not changed.
                if (Convert.ToUInt32(returnValue) != 0)
                {
                    throw new InvalidOperationException($"The logon credentials of the service ({serviceId.ServiceName}) could not be changed!");
                }
            }
        }

        public async Task Start(WindowsServiceId serviceId)
        {
            using ServiceController windowsService = new ServiceController(serviceId.ServiceName);
            // A service that is already running returns at once without Start being issued, so a
            // second call does nothing.
            if (windowsService.Status == ServiceControllerStatus.Running)
            {
                return;
            }
            else
            {
                windowsService.Start();
                // The one-second wait times out if Running is not reached; the polling loop
                // then keeps waiting.
                try
                {
                    windowsService.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(1));
                }
                catch (System.ServiceProcess.TimeoutException)
                {
                }
                // Loops until Running, which returns, or any state other than StartPending, which
                // throws; for example, a service that stops during startup ends in the default
                // branch. The loop keeps waiting for as long as the service stays StartPending.
                while (true)
                {
                    switch (windowsService.Status)
                    {
                        case ServiceControllerStatus.StartPending:
                            // service is coming up so wait
                            await Task.Delay(TimeSpan.FromSeconds(1));
                            // ServiceController caches Status, so Refresh is needed for the next
                            // switch to see a new state; without it the loop would keep reading
                            // the old StartPending value.
                            windowsService.Refresh();
                            break;
                        case ServiceControllerStatus.Running:
                            return;
                        default:
                            throw new InvalidOperationException($"The service ({serviceId.ServiceName}) could not be started!");
                    }
                }
            }
        }

        public async Task Stop(WindowsServiceId serviceId)
        {
            using ServiceController windowsService = new ServiceController(serviceId.ServiceName);
            // A service that is already stopped returns at once. One that reports CanStop as false
            // is left as it is, and the method returns without an error.
            if (windowsService.Status == ServiceControllerStatus.Stopped)
            {
                return;
            }
            else if (windowsService.CanStop)
            {
                windowsService.Stop();
                // As in Start, a slow stop that times out here is left to the polling loop.
                try
                {
                    windowsService.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(1));
                }
                catch (System.ServiceProcess.TimeoutException)
                {
                }
                // Mirrors the loop in Start: StopPending waits and refreshes, Stopped returns, and
                // any other state throws.
                while (true)
                {
                    switch (windowsService.Status)
                    {
                        case ServiceControllerStatus.StopPending:
                            // service is going down so wait
                            await Task.Delay(TimeSpan.FromSeconds(1));
                            windowsService.Refresh();
                            break;
                        case ServiceControllerStatus.Stopped:
                            return;
                        default:
                            throw new InvalidOperationException($"The service ({serviceId.ServiceName}) could not be stopped!");
                    }
                }
            }
        }

        public async Task<bool> IsRunning(WindowsServiceId serviceId)
        {
            // Reads the status once on a thread-pool thread; StartPending and Paused both count as
            // not running.
            bool result = await Task.Run(() =>
            {
                using (ServiceController windowsService = new ServiceController(serviceId.ServiceName))
                {
                    ServiceControllerStatus status = windowsService.Status;
                    return status == ServiceControllerStatus.Running;
                }
            });
            return result;
        }
    }
}
