using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	/// <summary>
	/// Methods for converting pdf points to and from unit values in the application.
	/// </summary>
	public interface IAppUnitConverter
	{
		/// <summary>
		/// Gets the current application units.
		/// </summary>
		UnitsEnu ApplicationUnits { get; }
		/// <summary>
		/// Gets the name of the application unit type.
		/// </summary>
		/// <param name="pType"></param>
		/// <returns></returns>
		string GetApplicationUnitName(UnitsEnu pType);
		/// <summary>
		/// Gets the application unit name.
		/// </summary>
		string ApplicationUnitsName { get; }
		/// <summary>
		/// Gets the value that is multiplied with the scale to determine a measurement unit.
		/// </summary>
		/// <returns></returns>
		float GetUnitMultiplier();
		/// <summary>
		/// Gets the unit multiplier.
		/// </summary>
		/// <param name="pUnits">The p units.</param>
		/// <returns></returns>
		float GetUnitMultiplier(UnitsEnu pUnits);
		/// <summary>
		/// Converts a pixel value to a unit value.
		/// </summary>
		/// <param name="pPoints"></param>
		/// <returns></returns>
		float ConvertPointsToUnits(float pPoints);
		/// <summary>
		/// Converts points to application units.
		/// </summary>
		/// <param name="pUnits">The p units.</param>
		/// <param name="pPoints">The p points.</param>
		/// <returns></returns>
		float ConvertPointsToUnits(UnitsEnu pUnits, float pPoints);
		/// <summary>
		/// Converts a unit value to a pixel value.
		/// </summary>
		/// <param name="pUnits"></param>
		/// <returns></returns>
		float ConvertUnitsToPoints(float pUnits);
		/// <summary>
		/// Converts application units into points.
		/// </summary>
		/// <param name="pUnits">The p units.</param>
		/// <param name="pValue">The p value.</param>
		/// <returns></returns>
		float ConvertUnitsToPoints(UnitsEnu pUnits, float pValue);
	}
}
