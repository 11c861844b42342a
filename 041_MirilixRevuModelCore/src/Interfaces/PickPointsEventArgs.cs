using System;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	/// <summary>
	/// The result of a pick-points interaction, handed back when the user has picked its points.
	/// </summary>
	public class PickPointsEventArgs : EventArgs
	{
	}
}
