using System.Linq;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache
{
	/// <summary>
	/// Provides a cache directory path for use by cache implementation.
	/// Primary Keys are always 'SessionID'.
	/// Derive from IPathProvider&lt;TKey&gt; to obtain subdirectories by a secondary key as well.
	/// </summary>
	public interface IPathProvider
	{
		/// <summary>
		/// Returns cache directory path
		/// </summary>
		/// <returns></returns>
		string GetPath();
	}

	/// <summary>
	/// Provides a cache subdirectory path for use by cache implementation.
	/// Primary Key is always 'SessionID'.  Secondary key type T is used to make this a
	/// subdirectory of the sessionID directory.
	/// </summary>
	/// <typeparam name="TKey"></typeparam>
	public interface IPathProvider<in TKey>
	{
		/// <summary>
		/// The key selects a subdirectory under the session directory. Each distinct key gives a
		/// distinct path.
		/// </summary>
		string GetPath(TKey key);
	}
}
