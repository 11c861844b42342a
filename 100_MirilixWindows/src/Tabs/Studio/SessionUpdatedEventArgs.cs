using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a session has been updated.
	/// </summary>
	public class SessionUpdatedEventArgs : EventArgs
	{
        #region Properties

		/// <summary>
		/// Only the name, permissions and restriction flag are kept from the constructor.
		/// </summary>
		private readonly string _SessionName;

		/// <summary>
		/// Updated name for the session.
		/// </summary>
		public string SessionName
		{
			get
			{
				return _SessionName;
			}
		}

		/// <summary>
		/// A raw int with its bits passed on as received.
		/// </summary>
		private readonly int _Permissions;

		/// <summary>
		/// Updated permissions for the session.
		/// </summary>
		public int Permissions
		{
			get
			{
				return _Permissions;
			}
		}

		private readonly bool _RestrictAttendees;

		/// <summary>
		/// Whether or not the session is restricted to only allow invited users.
		/// </summary>
		public bool RestrictAttendees
		{
			get
			{
				return _RestrictAttendees;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public SessionUpdatedEventArgs(string pSessionName, int pPermissions, bool pRestrictAttendees, bool pEmailNotifications)
		{
			_SessionName = pSessionName;
			_Permissions = pPermissions;
			_RestrictAttendees = pRestrictAttendees;
		}

		#endregion
	}
}
