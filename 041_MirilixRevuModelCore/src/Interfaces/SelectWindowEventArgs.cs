using System;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	/// <summary>
	/// The result of a select-window interaction, handed back when the user has selected the region.
	/// </summary>
	public class SelectWindowEventArgs : EventArgs
	{
	}
}
