/*
 * A disposable timer raising Tick at an int Interval, carrying a Tag object.
 */
using System;

namespace Mirilix.Core.Utilities
{
	public interface ISynchronousTimer : IDisposable
	{
		event EventHandler Tick;
		int Interval { get; set; }
		object Tag { get; set; }
		bool Enabled { get; set; }
		void Start();
		void Stop();
	}
}
