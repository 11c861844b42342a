using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.Hydra.FileSystemWatcher
{
	/// <summary>
	/// One watcher made of several (the event watcher and the polling watcher) that share its
	/// configuration. Their notifications are passed on with this watcher as the sender, so a
	/// handler reads this watcher's Tag.
	/// </summary>
	internal class ComboFileSystemWatcher : IFileSystemWatcher
	{
		private readonly List<IFileSystemWatcher> m_oWatchers = new List<IFileSystemWatcher>();
		private FileSystemWatcherConfiguration m_oCurrentConfiguration;

		public event FileSystemEventHandler Changed;
		public event FileSystemEventHandler Created;
		public event FileSystemEventHandler Deleted;
		public event FileSystemEventHandler Renamed;

		public object Tag { get; set; }

		/// <summary>Sets the configuration of this watcher and of every watcher in it.</summary>
		public FileSystemWatcherConfiguration CurrentConfiguration
		{
			get { return m_oCurrentConfiguration; }
			set
			{
				m_oCurrentConfiguration = value;
				foreach (IFileSystemWatcher w in m_oWatchers)
				{
					w.CurrentConfiguration = value;
				}
			}
		}

		/// <summary>Adds a watcher: it takes this watcher's configuration and reports through it.</summary>
		public void Add(IFileSystemWatcher pWatcher)
		{
			pWatcher.CurrentConfiguration = m_oCurrentConfiguration;
			pWatcher.Changed += delegate(object sender, FileSystemEventArgs e) { Raise(Changed, e); };
			pWatcher.Created += delegate(object sender, FileSystemEventArgs e) { Raise(Created, e); };
			pWatcher.Deleted += delegate(object sender, FileSystemEventArgs e) { Raise(Deleted, e); };
			pWatcher.Renamed += delegate(object sender, FileSystemEventArgs e) { Raise(Renamed, e); };
			m_oWatchers.Add(pWatcher);
		}

		public bool IsOneOf(IFileSystemWatcher other)
		{
			if (other == this)
			{
				return true;
			}
			foreach (IFileSystemWatcher w in m_oWatchers)
			{
				if (w.IsOneOf(other))
				{
					return true;
				}
			}
			return false;
		}

		public void Dispose()
		{
			foreach (IFileSystemWatcher w in m_oWatchers)
			{
				w.Dispose();
			}
			m_oWatchers.Clear();
		}

		private void Raise(FileSystemEventHandler pHandler, FileSystemEventArgs e)
		{
			if (pHandler != null)
			{
				pHandler(this, e);
			}
		}
	}
}
