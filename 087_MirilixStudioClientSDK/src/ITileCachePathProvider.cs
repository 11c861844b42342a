/*
 * Adds to a cache root provider a lookup of a tile path by file name and StudioSession.
 */
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Studio.Client.SDK
{
	public interface ITileCachePathProvider : ICacheRootPathProvider
	{
		string GetTilePath( string pFileName, StudioSession pSession );
	}
}
