using System;
using Mirilix.Studio.Management;

namespace Mirilix.Studio.Administration.Models.Commands
{
	/// <summary>
	/// Command to configure a service to run as a specific user
	/// </summary>
	public class WindowsServiceRunAsCommand : ICommand
	{
		/// <summary>
		/// Service id
		/// </summary>
		private readonly WindowsServiceId _serviceId;


		/// <summary>
		/// Credentials
		/// </summary>
		private readonly WindowsServiceCredentials _serviceCredentials;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="serviceName">windows service name</param>
		/// <param name="serviceAccount">account to run service as</param>
		/// <param name="serviceAccountPassword">password of account to run service as</param>
		public WindowsServiceRunAsCommand(string serviceName, string serviceAccount, string serviceAccountPassword)
			: this(new WindowsServiceId(serviceName), new WindowsServiceCredentials(serviceAccount, serviceAccountPassword))
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="serviceId">service id</param>
		/// <param name="serviceCredentials">service credentials</param>
		public WindowsServiceRunAsCommand(WindowsServiceId serviceId, WindowsServiceCredentials serviceCredentials)
		{
			// Validate windows service
			if (serviceId == null)
				throw new ArgumentNullException("WindowsServiceId");

			// Check service credentials
			if (serviceCredentials == null)
				throw new ArgumentNullException("WindowsServiceCredentials");

			// Save parameters
			_serviceId = serviceId;
			// Both values are validated as non-null above, so the descriptions and Execute can
			// read them without checks.
			_serviceCredentials = serviceCredentials;
		}

		/// <summary>
		/// Gets execute description
		/// </summary>
		public string ExecuteDescription
		{
			// Only the user name appears; the password stays out of the description.
			get 
			{return string.Format("Configure '{0}' Windows Service Run As '{1}'.", _serviceId.ServiceName, _serviceCredentials.UserName);}
		}

		/// <summary>
		/// Gets un execute description
		/// </summary>
		public string UnExecuteDescription
		{
			// This text names the configured user even though UnExecute clears the logon user.
			get 
			{return string.Format("Configure '{0}' Windows Service Run As '{1}'.", _serviceId.ServiceName, _serviceCredentials.UserName);}
		}

		/// <summary>
		/// Configure the windows service
		/// </summary>
		public void Execute()
		{
			// Check the user has the logon right
			var userController = new WindowsUserController(_serviceCredentials.UserName);

            // Wait for completion
			var canLogonAsService = userController.CanLogonAsService().GetAwaiter().GetResult();

			// Check if the user can logon
			if (canLogonAsService == false)
                // Allow User to Logon
                userController.AllowUserToLogonAsService().GetAwaiter().GetResult();

			// Confgiure run as the logged on user
			var serviceController = new WindowsServiceController();

			// Wait for completion
			serviceController.SetLogonCredentials(_serviceId, _serviceCredentials).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Undo the operation
		/// </summary>
		public void UnExecute()
		{
			// Clear the logon user
			var controller = new WindowsServiceController();

			// Wait for completion
            controller.ClearLogonUser(_serviceId).GetAwaiter().GetResult();
		}
	}
}
