using Mirilix.Types.Core.Measurements;
using System.Collections.Generic;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	/// <summary>
	/// Reads and writes preset scale information.
	/// </summary>
	public interface IPresetScalesIO
	{
		/// <summary>
		/// Reads the custom scale values from the user and machine levels.
		/// </summary>
		/// <returns>A list containing the resulting scales.</returns>
		List<Scale> ReadCustomScales();

		/// <summary>
		/// Writes the custom scale data to the user level.
		/// </summary>
		/// <param name="pPresetScales">The preset scales to write.</param>
		void WritePresetScales(List<Scale> pPresetScales);
	}
}
