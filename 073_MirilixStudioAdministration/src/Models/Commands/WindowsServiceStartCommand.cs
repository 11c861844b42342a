using System;
using System.ServiceProcess;

namespace Mirilix.Studio.Administration.Models.Commands
{
    /// <summary>
    /// Start a windows service by name
    /// </summary>
    public class WindowsServiceStartCommand : ICommand
    {
        /// <summary>
        /// Execute waits up to 60 seconds for Running; WaitForStatus throws
        /// System.ServiceProcess.TimeoutException when that runs out.
        /// </summary>
        private readonly TimeSpan DelayStart = TimeSpan.FromSeconds(60);
        /// <summary>
        /// Stopping gets twice as long as starting, 120 seconds, before WaitForStatus times out.
        /// </summary>
        private readonly TimeSpan DelayStop = TimeSpan.FromSeconds(120);

        /// <summary>
        /// String name of service
        /// </summary>
        private string _serviceName;

        /// <summary>
        /// Display name of service
        /// </summary>
        private string _serviceDisplayName;

        /// <summary>
        /// Service key name used to open the controller; ServiceDisplayName is used only in
        /// descriptions.
        /// </summary>
        public string ServiceName
        {
            get { return _serviceName; }
            set { _serviceName = value; }
        }

        public string ServiceDisplayName
        {
            get { return _serviceDisplayName; }
            set { _serviceDisplayName = value; }
        }

        /// <summary>
        /// Start the windows service
        /// </summary>
        public string ExecuteDescription
        {
            // Uses the display name; a null display name yields text starting with " Service".
            get 
            {
                return string.Format("{0} Service started.", ServiceDisplayName);
            }
        }

        /// <summary>
        /// Stop the windows service
        /// </summary>
        public string UnExecuteDescription
        {
            // Reported after UnExecute, even when the service could not be stopped and the error
            // was swallowed.
            get 
            {
                return string.Format("{0} Service stopped.", ServiceDisplayName);
            }
        }
        /// <summary>
        /// Start the windows service
        /// </summary>
        public void Execute()
        {
            // Go to service and check status even if not initially installed
            using (var svc = new ServiceController(ServiceName))
            {
                // Start throws InvalidOperationException when the service is missing or already
                // running; unlike undo, Execute does not catch it.
                svc.Start();
                // A timeout here throws, so a slow start fails the step even though the start
                // request was sent.
                svc.WaitForStatus(ServiceControllerStatus.Running, DelayStart);
            }
       }

        /// <summary>
        /// Undo the operation
        /// </summary>
        public void UnExecute()
        {
            // Undo ignores InvalidOperationException, such as a missing or uninstalled service, so
            // a rollback continues past it.
            try
            {
                // Go to service and check status
                using (var svc = new ServiceController(ServiceName))
                {
                    // Stop if able to stop
                    if (svc.CanStop)
                    {
                        // Only runs when CanStop is true, so a service that is already stopped is
                        // left alone.
                        svc.Stop();
                        // A timeout exception here is not an InvalidOperationException and is not
                        // caught.
                        svc.WaitForStatus(ServiceControllerStatus.Stopped, DelayStop);
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // Do nothing
            }
        }
    }
}
