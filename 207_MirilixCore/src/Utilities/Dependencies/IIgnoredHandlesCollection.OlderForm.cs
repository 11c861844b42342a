/*
 * Adds, removes and tests handles held as IntPtr values.
 */
using System;

namespace Mirilix.Core.Utilities.Dependencies
{
    public interface IIgnoredHandlesCollection
	{
		void Add(IntPtr handle);
		void Remove(IntPtr handle);
		bool Contains(IntPtr handle);
	}
}
