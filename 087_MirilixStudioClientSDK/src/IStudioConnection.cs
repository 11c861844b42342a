/*
 * Describes a connection to one StudioEndpoint: its user agent, logger, hostname provider, state,
 * behaviors and server configuration. It also covers account creation, lost-password requests,
 * existence checks for session and project ids, and chat history reads. Being IEquatable, each
 * implementation decides when two connections count as equal.
 */
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK
{
	public interface IStudioConnection : IEquatable<IStudioConnection>
	{
		StudioEndpoint Endpoint { get; }
		string UserAgent { get; }
		IStudioLogger Logger { get; }
		IHostnameProvider HostnameProvider { get; }
		ConnectionState State { get; }
		IStudioBehaviors Behaviors { get; }

		Task<int> CreateAccount( StudioCredentials credentials, StudioUserInfo account );
		Task LostPassword( string email );
		Task<bool> SessionExists( string id );
		Task<bool> ProjectExists( string id );
		Task<IEnumerable<ChatDto>> GetChatHistory( string pID, int pFromID, int pCount, bool pDescending );
		ServerConfiguration ServerConfiguration { get; }
	}
}
