using System;
using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Sessions;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Event arguments for the AttendeesLoaded event.
	/// </summary>
	// Token: 0x02000184 RID: 388
	public class AttendeesLoadedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor for the AttendeesLoadedEventArgs class.
		/// </summary>
		/// <param name="pAttendees">The attendees that were loaded.</param>
		// Token: 0x06003032 RID: 12338 RVA: 0x001D0639 File Offset: 0x001CE839
		public AttendeesLoadedEventArgs(IEnumerable<IStudioSessionAttendee> pAttendees)
		{
			// The sequence is kept by reference and is not copied, so it may be enumerated lazily
			// or more than once.
			Attendees = pAttendees;
		}

		/// <summary>
		/// Gets the attendees that were loaded.
		/// </summary>
		// Token: 0x17000CE5 RID: 3301
		// (get) Token: 0x06003033 RID: 12339 RVA: 0x001D0648 File Offset: 0x001CE848
		public IEnumerable<IStudioSessionAttendee> Attendees { get; }
	}
}
