/*
 * Produces an IAuthenticatedStudioConnection in one of two ways. One takes credentials, with
 * expectedEmail defaulting to null. The other takes a StudioCredentialType with noPrompt and
 * clearToken flags.
 */
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK
{
	public interface IStudioAuthenticator
	{
		Task<IAuthenticatedStudioConnection> Authenticate( StudioCredentials credentials, string expectedEmail = null );
		Task<IAuthenticatedStudioConnection> Authenticate( StudioCredentialType credentialType, bool noPrompt, bool clearToken );
	}
}
