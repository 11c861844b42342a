using System;

using Mirilix.Revu.ViewModel.Core;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Studio.Client
{
	/// <summary>
	/// Plain holder for a user or group entry; Id builds a type-prefixed key so a user and a group
	/// with the same Name never collide.
	/// </summary>
	public class OrganizationUnit
	{
		public string Id
		{
			get
			{
				switch(Type)
				{
					case OrganizationUnitType.Group:
						return string.Format("Group:{0}", Name);
					case OrganizationUnitType.ProjectGroup:
						return string.Format("ProjectGroup:{0}", Name);
					case OrganizationUnitType.RestrictedUser:
						return string.Format("RestrictedUser:{0}", Name);
					case OrganizationUnitType.SessionGroup:
						return string.Format("SessionGroup:{0}", Name);
					// Any type not listed above, including User, falls through to the "User:"
					// prefix, so a new enum member silently gets that prefix until a case is
					// added.
					default:
						return string.Format("User:{0}", Name);
				}
			}
		}
		public string Name { get; set; }
		public string NewName { get; set; }
		public OrganizationUnitType Type { get; set; }
		public UIState State { get; set; }

		public override string ToString()
		{
			// NewName, when set, takes precedence so a pending rename shows before it is
			// committed; Name stays the key used by Id.
			return NewName ?? Name;
		}

		/// <summary>
		/// Compares two OrganizationUnits by grouping them by Type in
		/// descending order of Type. Within those groups, they are sorted alphabetically.
		/// </summary>
		/// <param name="x">The first OrganizationUnit</param>
		/// <param name="y">The second OrganizationUnit</param>
		/// <returns>Sorted order (-1, 0, 1) of x and y respectively</returns>
		public static int Comparison(OrganizationUnit x, OrganizationUnit y)
		{
			// Arguments are swapped so higher Type values sort first; Name comparison is
			// culture-sensitive and throws if x.Name is null.
			int typeCompare = y.Type.CompareTo(x.Type);
			return typeCompare != 0 ? typeCompare : x.Name.CompareTo(y.Name);
		}
	}
}
