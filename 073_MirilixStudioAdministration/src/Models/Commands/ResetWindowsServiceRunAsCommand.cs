using System;
using Mirilix.Studio.Management;

namespace Mirilix.Studio.Administration.Models.Commands
{
	/// <summary>
	/// Command to reset the run as account of a Windows Service
	/// </summary>
	public class ResetWindowsServiceRunAsCommand : ICommand
	{
		/// <summary>
		/// Service id
		/// </summary>
		private readonly WindowsServiceId _serviceId;


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="serviceName">windows service name</param>
		public ResetWindowsServiceRunAsCommand(string serviceName)
			: this(new WindowsServiceId(serviceName))
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="serviceId">service id</param>
		public ResetWindowsServiceRunAsCommand(WindowsServiceId serviceId)
		{
			// Validate windows service
			if (serviceId == null)
				throw new ArgumentNullException("WindowsServiceId");

			// Save parameters
			_serviceId = serviceId;
		}

		/// <summary>
		/// Gets execute description
		/// </summary>
		public string ExecuteDescription
		{
			// Both descriptions say Local System because Execute and UnExecute both clear the
			// logon user.
			get 
			{return string.Format("Configure '{0}' Windows Service Run As Local System.", _serviceId.ServiceName);}
		}

		/// <summary>
		/// Gets un execute description
		/// </summary>
		public string UnExecuteDescription
		{
			// Same text as ExecuteDescription, since undo repeats the same clearing step.
			get 
			{return string.Format("Configure '{0}' Windows Service Run As Local System.", _serviceId.ServiceName);}
		}

		/// <summary>
		/// Configure the windows service
		/// </summary>
		public void Execute()
		{
            // Clear the logon user
            var controller = new WindowsServiceController();

            // Blocks until the asynchronous clear finishes; faults are rethrown directly.
            controller.ClearLogonUser(_serviceId).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Undo the operation
		/// </summary>
		public void UnExecute()
		{
            // Clear the logon user
            var controller = new WindowsServiceController();

            // Undo clears again instead of restoring the earlier account, so the service ends on
            // its default logon either way.
            controller.ClearLogonUser(_serviceId).GetAwaiter().GetResult();
		}
	}
}
