/*
 * A named organization unit with a type, a pending rename and a UI state, giving a sort order, a
 * type-prefixed Id and a display string.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio.Models
{
	public class OrganizationUnit
	{
		#region Public Members

		#region Static Methods

		#region Comparison

		public static Int32 Comparison(OrganizationUnit x, OrganizationUnit y)
		{
			// Comparing y to x sorts higher Type values first; equal types fall back to Name
			// ascending, which throws if x's Name is null.
			int result = y.Type.CompareTo(x.Type);
			if (result == 0)
			{
				return x.Name.CompareTo(y.Name);
			}
			return result;
		}

		#endregion

		#endregion

		#region Properties

		#region Id

		public string Id
		{
			get
			{
				switch (Type)
				{
					case OrganizationUnitType.Group:
						return String.Format("{0}:{1}", "Group", Name);
					case OrganizationUnitType.ProjectGroup:
						return String.Format("{0}:{1}", "ProjectGroup", Name);
					case OrganizationUnitType.RestrictedUser:
						return String.Format("{0}:{1}", "RestrictedUser", Name);
					case OrganizationUnitType.SessionGroup:
						return String.Format("{0}:{1}", "SessionGroup", Name);
					case OrganizationUnitType.User:
					// Unlisted Type values share the User prefix, e.g. a Name of "Alpha" gives
					// "User:Alpha".
					default:
						return String.Format("{0}:{1}", "User", Name);
				}
			}
		}

		#endregion

		#region Name

		public string Name { get; set; }

		#endregion

		#region NewName

		public string NewName { get; set; }

		#endregion

		#region Type

		public OrganizationUnitType Type { get; set; }

		#endregion

		#region State

		public UIState State { get; set; }

		#endregion

		#endregion

		#region Methods

		#region ToString()

		public override string ToString()
		{
			// A pending NewName is shown in place of Name once set.
			return NewName ?? Name;
		}

		#endregion

		#endregion

		#endregion
	}
}
