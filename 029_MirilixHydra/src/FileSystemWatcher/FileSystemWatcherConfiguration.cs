using System;
using System.Collections.Generic;

namespace Mirilix.Hydra.FileSystemWatcher
{
	/// <summary>
	/// The settings one watched folder's watchers share: the folder and file filter, whether sub folders
	/// count, a relative folder whose changes are ignored (the output folder inside the watched one),
	/// how changes are found (StateEnum: events, polling intervals or both) and whether they are reported.
	/// Every change of these raises Changed, which the watchers apply at once. The polling intervals are
	/// pairs of (next due time, period) in ticks, read by the polling watcher on each pass.
	/// </summary>
	public class FileSystemWatcherConfiguration
	{
		private string m_sPath;
		private string m_sFilter;
		private bool m_bRecursive;
		private string m_sFilterRelativeDirectory;
		private StateEnum m_eCurrentState = StateEnum.None;
		private bool m_bEnableRaisingEvents;
		private readonly List<Pair<long, long>> m_oIntervals = new List<Pair<long, long>>();

		public event EventHandler Changed;

		public string Path
		{
			get { return m_sPath; }
			set { m_sPath = value; OnChanged(); }
		}

		public string Filter
		{
			get { return m_sFilter; }
			set { m_sFilter = value; OnChanged(); }
		}

		public bool Recursive
		{
			get { return m_bRecursive; }
			set { m_bRecursive = value; OnChanged(); }
		}

		public string FilterRelativeDirectory
		{
			get { return m_sFilterRelativeDirectory; }
			set { m_sFilterRelativeDirectory = value; OnChanged(); }
		}

		public StateEnum CurrentState
		{
			get { return m_eCurrentState; }
			set { m_eCurrentState = value; OnChanged(); }
		}

		public bool EnableRaisingEvents
		{
			get { return m_bEnableRaisingEvents; }
			set { m_bEnableRaisingEvents = value; OnChanged(); }
		}

		public int IntervalCount
		{
			get { lock (m_oIntervals) { return m_oIntervals.Count; } }
		}

		/// <summary>The interval at pIndex, or null past the end.</summary>
		public Pair<long, long> Interval(int pIndex)
		{
			lock (m_oIntervals)
			{
				return pIndex >= 0 && pIndex < m_oIntervals.Count ? m_oIntervals[pIndex] : null;
			}
		}

		/// <summary>Adds a repeat period with no fixed start.</summary>
		public void AddInterval(TimeSpan pInterval)
		{
			lock (m_oIntervals)
			{
				m_oIntervals.Add(new Pair<long, long>(0, pInterval.Ticks));
			}
		}

		/// <summary>Adds a copy of each (start, period) pair of a watched folder's configuration.</summary>
		public void AddIntervals(List<Mirilix.Hydra.Collections.Pair<long, long>> pIntervals)
		{
			lock (m_oIntervals)
			{
				foreach (Mirilix.Hydra.Collections.Pair<long, long> p in pIntervals)
				{
					m_oIntervals.Add(new Pair<long, long>(p.A, p.B));
				}
			}
		}

		private void OnChanged()
		{
			EventHandler changed = Changed;
			if (changed != null)
			{
				changed(this, EventArgs.Empty);
			}
		}
	}
}
