/*
 * Fetches a user token for the current Windows account. It opens a data service client through
 * WindowsAuthenticationClientFactory and calls GetUserToken with the Windows identity name. Any
 * nonzero result code is thrown as a StudioException, and the channel is closed or aborted once
 * the call ends.
 */
using System.Security.Principal;
using System.ServiceModel;

using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Studio.Client
{
	public static class WindowsAuthentication
	{
		public static string Authenticate(string uri, string userAgent)
		{
			var factory = new WindowsAuthenticationClientFactory(uri);
			int result;
			var client = factory.CreateClient(userAgent);
			try
			{
				string userToken = client.GetUserToken(out result, WindowsIdentity.GetCurrent().Name, "");

				if (result != 0)
				{
					throw new StudioException(result);
				}

				return userToken;
			}
			finally
			{
				// A faulted channel is aborted, since closing it would throw over the error that
				// faulted it.
				var channel = client as ICommunicationObject;
				if (channel != null && channel.State == CommunicationState.Opened)
				{
					try
					{
						channel.Close();
					}
					catch
					{
						channel.Abort();
					}
				}
				else if (channel != null)
				{
					// Any state other than Opened, such as Faulted, goes straight to Abort.
					channel.Abort();
				}
			}
		}
	}
}
