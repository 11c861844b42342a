using Mirilix.Studio.Management;

namespace Mirilix.Studio.Administration.Models.Commands
{
	/// <summary>
	/// Command to configure a website to run as Application Pool Identity
	/// </summary>
	public class ResetWebsiteRunAsCommand : ICommand
	{
		/// <summary>
		/// Name of the website
		/// </summary>
		private readonly string _websiteName;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="websiteName">name of the website to modify</param>
		public ResetWebsiteRunAsCommand(string websiteName)
		{
			// Save website name
			_websiteName = websiteName;
		}

		/// <summary>
		/// Gets execute description
		/// </summary>
		public string ExecuteDescription
		{
			// Both descriptions are the same because Execute and UnExecute perform the same reset,
			// so undoing leaves the site on the pool identity either way.
			get 
			{return string.Format("Configure '{0}' Website Run As Application Pool Identity.", _websiteName);}
		}

		/// <summary>
		/// Gets un execute description
		/// </summary>
		public string UnExecuteDescription
		{
			// Matches ExecuteDescription on purpose, since UnExecute repeats the Execute action.
			get 
			{return string.Format("Configure '{0}' Website Run As Application Pool Identity.", _websiteName);}
		}

		/// <summary>
		/// Configure the IIS website to run as the application pool identity
		/// </summary>
		public void Execute()
		{
			// Create controller
			var controller = new WebsiteController(_websiteName);

            // Blocks the calling thread until the asynchronous reset finishes; any fault from the
            // task is rethrown here as the original exception.
            controller.ResetApplicationPoolIdentity().GetAwaiter().GetResult();
		}

		/// <summary>
		/// Undo the operation
		/// </summary>
		public void UnExecute()
		{
            // Create controller
            var controller = new WebsiteController(_websiteName);

            // Undo performs the same reset as Execute, so running this command forward and back
            // ends in the same state.
            controller.ResetApplicationPoolIdentity().GetAwaiter().GetResult();
		}
	}
}
