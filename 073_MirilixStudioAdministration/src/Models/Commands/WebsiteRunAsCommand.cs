using Mirilix.Studio.Management;

namespace Mirilix.Studio.Administration.Models.Commands
{
	/// <summary>
	/// Command to configure a website to run as a specific user
	/// </summary>
	public class WebsiteRunAsCommand : ICommand
	{
		/// <summary>
		/// Name of the website
		/// </summary>
		private readonly string _websiteName;

		/// <summary>
		/// Name of the user to run as
		/// </summary>
		private readonly string _userName;

		/// <summary>
		/// Password of the user
		/// </summary>
		private readonly string _userNamePassword;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="websiteName">name of the website to modify</param>
		/// <param name="userName">name of the user to run as</param>
		/// <param name="userNamePassword">password of the user</param>
		public WebsiteRunAsCommand(string websiteName, string userName, string userNamePassword)
		{
			// Save website name
			_websiteName = websiteName;

			// Save user name
			_userName = userName;

			// Save user name password
			_userNamePassword = userNamePassword;
		}

		/// <summary>
		/// Gets execute description
		/// </summary>
		public string ExecuteDescription
		{
			// The user name is shown in the description; the password never is.
			get 
			{return string.Format("Configure '{0}' Website Run As '{1}' user.", _websiteName, _userName);}
		}

		/// <summary>
		/// Gets un execute description
		/// </summary>
		public string UnExecuteDescription
		{
			// Undo does not restore any earlier account, it always resets to the pool identity.
			get 
			{return string.Format("Configure '{0}' Website Run As Application Pool Identity.", _websiteName);}
		}

		/// <summary>
		/// Configure the IIS website to run as the controlled user
		/// </summary>
		public void Execute()
		{
			// Create controller
			var controller = new WebsiteController(_websiteName);

            // Blocks until the asynchronous change finishes, rethrowing any fault from the task
            // directly.
            controller.RunAsUser(_userName, _userNamePassword).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Undo the operation
		/// </summary>
		public void UnExecute()
		{
			// Create controller
			var controller = new WebsiteController(_websiteName);

            // Undo resets to the application pool identity instead of restoring whatever account
            // was set before Execute.
            controller.ResetApplicationPoolIdentity().GetAwaiter().GetResult();
		}
	}
}
