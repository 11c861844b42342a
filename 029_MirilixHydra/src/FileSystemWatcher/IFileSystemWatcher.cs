using System.IO;

namespace Mirilix.Hydra.FileSystemWatcher
{
	/// <summary>
	/// This holds on to a FSW.
	/// </summary>
	public interface IFileSystemWatcher
	{
		/// <summary>
		/// Called when the watcher detects changes.
		/// </summary>
		event FileSystemEventHandler Changed;

		/// <summary>
		/// Called when the watcher detects creates.
		/// </summary>
		event FileSystemEventHandler Created;


		/// <summary>
		/// Called when the watcher detects deletions.
		/// </summary>
		event FileSystemEventHandler Deleted;


		/// <summary>
		/// Called when the watcher detects renaming.
		/// </summary>
		event FileSystemEventHandler Renamed;


		/// <summary>
        /// Reference to the current FileSystemWatcher configuration.
		/// </summary>
		FileSystemWatcherConfiguration CurrentConfiguration { get; set; }

		/// <summary>
		/// Allows comparison between the FSW's because things like FSWs and handlers
		/// implement Equality checks on top of these.
		/// </summary>
		/// <param name="other">The object to compare to.</param>
		/// <returns>True if the other object will be functionally equivalent to this one.</returns>
		bool IsOneOf(IFileSystemWatcher other);


		/// <summary>
		/// This is the same out-of-band communication data member you were promised earlier.
		/// </summary>
		object Tag { get; set; }

		/// <summary>
		/// Disposes of the watcher (no more notifications are sent)
		/// </summary>
		void Dispose();
	}
	/// <summary>
	/// Defines the 4 basic states to be in when watching folders.
	/// </summary>
	public enum StateEnum
	{
		/// <summary>
		/// No expected events are scheduled to fire.
		/// </summary>
		None,
		/// <summary>
		/// The periodic expected event is scheduled to fire.
		/// </summary>
		Interval,
		/// <summary>
		/// Both the periodic event and the FSW event are scheduled to fire.
		/// </summary>
		EventInterval,
		/// <summary>
		/// Only the FSW event is scheduled to fire.
		/// </summary>
		Event
	}
}
