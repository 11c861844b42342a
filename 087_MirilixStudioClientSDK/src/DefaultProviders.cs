using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;

namespace Mirilix.Studio.Client.SDK
{
	/// <summary>
	/// The SDK's cache root: the user's local application data folder, "Mirilix" below it.
	/// </summary>
	public class DefaultCacheRootPathProvider : ICacheRootPathProvider
	{
		public virtual string GetBasePath()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Mirilix");
		}
	}

	/// <summary>
	/// Sessions are cached in "Studio\Sessions" below the cache root.
	/// </summary>
	public class DefaultSessionCacheRootPathProvider : DefaultCacheRootPathProvider
	{
		public override string GetBasePath()
		{
			return Path.Combine(base.GetBasePath(), "Studio", "Sessions");
		}
	}

	/// <summary>
	/// Projects are cached in "Studio\Projects" below the cache root.
	/// </summary>
	public class DefaultProjectCacheRootPathProvider : DefaultCacheRootPathProvider
	{
		public override string GetBasePath()
		{
			return Path.Combine(base.GetBasePath(), "Studio", "Projects");
		}
	}

	/// <summary>
	/// Tiles are cached in "Studio\Tiles" below the cache root, one folder a session (server host, then session id).
	/// </summary>
	public class DefaultTileCachePathProvider : DefaultCacheRootPathProvider, ITileCachePathProvider
	{
		public override string GetBasePath()
		{
			return Path.Combine(base.GetBasePath(), "Studio", "Tiles");
		}

		public string GetTilePath(string pFileName, StudioSession pSession)
		{
			return Path.Combine(GetBasePath(), pSession.Id.Endpoint.Value.Host, pSession.Id.Value, pFileName);
		}
	}

	/// <summary>
	/// With no one to ask, an upload that keeps failing takes the session offline, which keeps the pending item.
	/// </summary>
	public class DefaultFailedUploadHandler : IFailedUploadHandler
	{
		public Task<FailedUploadProcessEnum> UploadFailed(PendingItem item)
		{
			return Task.FromResult(FailedUploadProcessEnum.WorkOffline);
		}
	}

	/// <summary>
	/// Warns of nothing: the task given is the task returned.
	/// </summary>
	public class SlowLockIgnorer : ISlowLockHandler
	{
		public Task WarnIfSlow(Task sourceTask, string name)
		{
			return sourceTask;
		}
	}

	/// <summary>
	/// Does nothing when an upload finds its permission gone.
	/// </summary>
	public class PermissionLossIgnorer : ILostPermissionHandler
	{
		public Task HandleLostPermission(StudioSessionDocuments.UploadErrorHandler uploadError)
		{
			return Task.FromResult(true);
		}
	}

	/// <summary>
	/// A name taken in the session gets a number appended, " (2)" first, then counting up ("Ann (2)" gives "Ann (3)").
	/// A name that can't be used at all (empty, or longer than the 50 characters a session allows) is replaced by the
	/// account name of this machine's user, cut to 50 characters.
	/// </summary>
	public class SuffixAppendingSessionAttendeeAlternateNameProvider : ISessionAttendeeAlternateNameProvider
	{
		public const int MaxNameLength = 50;

		static readonly Regex Suffix = new Regex(@"^(?<name>.*) \((?<number>\d+)\)$");

		public string GetAlternateName(string previousName, bool nameConflict = true)
		{
			if (string.IsNullOrEmpty(previousName) || previousName.Length > MaxNameLength || !nameConflict)
			{
				var name = string.IsNullOrEmpty(previousName) ? Environment.UserName : previousName;
				return name.Length > MaxNameLength ? name.Substring(0, MaxNameLength) : name;
			}

			var baseName = previousName;
			var number = 2;
			var match = Suffix.Match(previousName);
			if (match.Success)
			{
				baseName = match.Groups["name"].Value;
				number = int.Parse(match.Groups["number"].Value) + 1;
			}

			var suffix = $" ({number})";
			if (baseName.Length + suffix.Length > MaxNameLength)
			{
				baseName = baseName.Substring(0, MaxNameLength - suffix.Length);
			}
			return baseName + suffix;
		}
	}
}
