namespace Mirilix.Studio.Management
{
	using System;
	using System.Threading.Tasks;
	using Microsoft.Web.Administration;

	/// <summary>
	/// Represents a <see cref="Microsoft.Web.Administration.Site" />.
	/// This class models and allows interactions with the underlying <see cref="Microsoft.Web.Administration.Site" /> for convenience.
	/// </summary>
	public class WebsiteController
	{
		/// <summary>
		/// Every operation opens its own ServerManager with this name, so no site or pool state is
		/// cached between calls.
		/// </summary>
		private readonly string websiteName;

		/// <summary>
		/// Initializes a new instance of the <see cref="WebsiteController" /> class.
		/// </summary>
		/// <param name="siteName">The name of the site that this WebsiteController will control.</param>
		public WebsiteController(string siteName)
		{
			// An empty name is rejected as well as null, and both raise the same exception type.
			if (string.IsNullOrEmpty(siteName))
			{
				throw new System.ArgumentNullException(nameof(siteName));
			}

			websiteName = siteName;
		}

		/// <summary>
		/// Determines whether the website is running.
		/// </summary>
		/// <returns>True if the website is running; otherwise, false.</returns>
		public async Task<bool> IsRunning()
		{
			// The blocking ServerManager work runs on a pool thread. ConfigureAwait(false) means
			// the continuation does not resume on the caller's context.
			var result = await Task.Run(IsRunningCore).ConfigureAwait(false);
			return result;
		}

		/// <summary>
		/// Stops the website asynchronously.
		/// </summary>
		/// <returns>A task object capturing the background operation.</returns>
		public async Task Stop()
		{
			await Task.Run(StopCore).ConfigureAwait(false);
		}

		/// <summary>
		/// Starts the website asynchronously.
		/// </summary>
		/// <returns>A task object capturing the background operation.</returns>
		public async Task Start()
		{
			await Task.Run(StartCore).ConfigureAwait(false);
		}

		/// <summary>
		/// Resets the application pool identity.
		/// </summary>
		/// <returns>A task object capturing the background operation.</returns>
		public async Task ResetApplicationPoolIdentity()
		{
			await Task.Run(ResetApplicationPoolIdentityCore).ConfigureAwait(false);
		}

		/// <summary>
		/// Determines whether the website's application pool is running as ApplicationPoolIdentity.
		/// </summary>
		/// <returns>True if the application pool is running as ApplicationPoolIdentity; otherwise, false.</returns>
		public async Task<bool> IsRunningAsApplicationPoolIdentity()
		{
			var runningAsAppPoolIdentity = await Task.Run(IsRunningAsApplicationPoolIdentityCore).ConfigureAwait(false);
			return runningAsAppPoolIdentity;
		}

		/// <summary>
		/// Runs the website as a user identified by the parameter.
		/// </summary>
		/// <param name="userName">User name of the user to run the website as.</param>
		/// <param name="password">Password of the user to run the website as.</param>
		/// <returns>A task object capturing the background operation.</returns>
		public async Task RunAsUser(string userName, string password)
		{
			await Task.Run(() =>
			{
				using (var serverManager = new ServerManager())
				{
					Site site = serverManager.Sites[websiteName];

					foreach (Application application in site.Applications)
					{
						var appPoolName = application.ApplicationPoolName;
						var appPool = serverManager.ApplicationPools[appPoolName];

						appPool.ProcessModel.UserName = userName;
						appPool.ProcessModel.Password = password;
						appPool.ProcessModel.IdentityType = ProcessModelIdentityType.SpecificUser;
					}

					// A single commit after the loop writes every pool change together. A pool
					// shared by several applications is simply assigned the same values more than
					// once before the commit.
					serverManager.CommitChanges();
				}
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Returns whether or not the application pools are configured under the specified user identiy.
		/// </summary>
		/// <param name="userName">The username.</param>
		/// <returns>True if all application pools on this website are running as specified user; Otherwise, False.</returns>
		public async Task<bool> IsRunningAsUser(string userName)
		{
			var isRunningAsUser = await Task.Run(() =>
			{
				using (var serverManager = new ServerManager())
				{
					Site site = serverManager.Sites[websiteName];

					foreach (Application application in site.Applications)
					{
						var appPoolName = application.ApplicationPoolName;
						var appPool = serverManager.ApplicationPools[appPoolName];
						// The identity type is checked before the name, so a user name left over
						// under another identity type does not count as a match.
						if (appPool.ProcessModel.IdentityType != ProcessModelIdentityType.SpecificUser)
						{
							return false;
						}

						if (!appPool.ProcessModel.UserName.Equals(userName, StringComparison.InvariantCultureIgnoreCase))
						{
							return false;
						}
					}

					// A site with no applications gives true, because no pool can fail the check.
					return true;
				}
			}).ConfigureAwait(false);

			return isRunningAsUser;
		}

		/// <summary>
		/// Returns the logon user.
		/// </summary>
		/// <returns>The logon user.</returns>
		/// <exception cref="System.InvalidOperationException">Thrown if application pool of website is not found.</exception>
		public async Task<string> GetLogonUser()
		{
			var logonUser = await Task.Run(GetLogonUserCore).ConfigureAwait(false);
			return logonUser;
		}

		private bool IsRunningCore()
		{
			using (var serverManager = new ServerManager())
			{
				Site site = serverManager.Sites[websiteName];
				return site.State == ObjectState.Started;
			}
		}

		private void StopCore()
		{
			using (var serverManager = new ServerManager())
			{
				Site site = serverManager.Sites[websiteName];
				site.Stop();
				// The stop is committed through the same manager, inside the using block, before
				// the manager is disposed.
				serverManager.CommitChanges();
			}
		}

		private void StartCore()
		{
			using (var serverManager = new ServerManager())
			{
				Site site = serverManager.Sites[websiteName];
				site.Start();
				serverManager.CommitChanges();
			}
		}

		private void ResetApplicationPoolIdentityCore()
		{
			using (var serverManager = new ServerManager())
			{
				Site site = serverManager.Sites[websiteName];
				foreach (Application application in site.Applications)
				{
					var appPoolName = application.ApplicationPoolName;
					var appPool = serverManager.ApplicationPools[appPoolName];
					// The stored credentials are cleared along with the switch, so no account
					// details stay in the pool configuration under ApplicationPoolIdentity.
					appPool.ProcessModel.UserName = string.Empty;
					appPool.ProcessModel.Password = string.Empty;
					appPool.ProcessModel.IdentityType = ProcessModelIdentityType.ApplicationPoolIdentity;
				}

				serverManager.CommitChanges();
			}
		}

		private bool IsRunningAsApplicationPoolIdentityCore()
		{
			using (var serverManager = new ServerManager())
			{
				Site site = serverManager.Sites[websiteName];

				foreach (Application application in site.Applications)
				{
					var appPoolName = application.ApplicationPoolName;
					var appPool = serverManager.ApplicationPools[appPoolName];
					if (appPool.ProcessModel.IdentityType != ProcessModelIdentityType.ApplicationPoolIdentity)
					{
						return false;
					}
				}

				// As with the user check, an empty application list yields true.
				return true;
			}
		}

		private string GetLogonUserCore()
		{
			using (var serverManager = new ServerManager())
			{
				Site site = serverManager.Sites[websiteName];

				foreach (Application application in site.Applications)
				{
					var appPoolName = application.ApplicationPoolName;
					var appPool = serverManager.ApplicationPools[appPoolName];

					if (appPool.ProcessModel.IdentityType != ProcessModelIdentityType.SpecificUser)
					{
						// For any identity other than SpecificUser, the enum name is returned in
						// place of an account name, so callers can get values such as
						// "ApplicationPoolIdentity".
						return appPool.ProcessModel.IdentityType.ToString();
					}

					// Only the first application's pool is examined, because this return ends the
					// loop on its first pass. A site whose applications use pools with different
					// accounts reports only the first one.
					return appPool.ProcessModel.UserName;
				}

				// This is reached only when the site has no applications, so the loop body never
				// ran.
				throw new InvalidOperationException(string.Format("Application pool for {0} could not be found. Is the website a 32bit website?", websiteName));
			}
		}
	}
}
