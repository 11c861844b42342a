/*
 * Treats two project files as equal when their IDs match, and uses the ID itself as the hash code.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio
{
	public class ProjectFileEqualityComparer : IEqualityComparer<ProjectFile>
	{
		public bool Equals(ProjectFile x, ProjectFile y)
		{
			return x.ID == y.ID;
		}

		public int GetHashCode(ProjectFile args)
		{
			return args.ID;
		}
	}
}
