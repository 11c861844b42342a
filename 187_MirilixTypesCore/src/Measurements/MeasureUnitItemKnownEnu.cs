namespace Mirilix.Types.Core.Measurements
{
	/// <summary>
	/// Enumeration of all the known measurement units.
	/// </summary>
	public enum MeasureUnitItemKnownEnu
	{
		/// <summary>
		/// Inch.
		/// </summary>
		Inch,
		/// <summary>
		/// Inch tick.
		/// </summary>
		InchTick,
		/// <summary>
		/// Foot.
		/// </summary>
		Foot,
		/// <summary>
		/// Foot tick.
		/// </summary>
		FootTick,
		/// <summary>
		/// Yard.
		/// </summary>
		Yard,
		/// <summary>
		/// Mile.
		/// </summary>
		Mile,
		/// <summary>
		/// Millimeter.
		/// </summary>
		Millimeter,
		/// <summary>
		/// Centimeters.
		/// </summary>
		Centimeter,
		/// <summary>
		/// Meter.
		/// </summary>
		Meter,
		/// <summary>
		/// Kilometers.
		/// </summary>
		Kilometer,
		/// <summary>
		/// Square inch.
		/// </summary>
		SquareInch,
		/// <summary>
		/// Square foot.
		/// </summary>
		SquareFoot,
		/// <summary>
		/// Square yard.
		/// </summary>
		SquareYard,
		/// <summary>
		/// Square mile.
		/// </summary>
		SquareMile,
		/// <summary>
		/// Square millimeter.
		/// </summary>
		SquareMillimeter,
		/// <summary>
		/// Square centimeter.
		/// </summary>
		SquareCentimeter,
		/// <summary>
		/// Square meter.
		/// </summary>
		SquareMeter,
		/// <summary>
		/// Square kilometer.
		/// </summary>
		SquareKilometer,
		/// <summary>
		/// Acre.
		/// </summary>
		Acre,
		/// <summary>
		/// Hectare.
		/// </summary>
		Hectare,
		/// <summary>
		/// Tsubo.
		/// </summary>
		Tsubo,
		/// <summary>
		/// Cubic Inch.
		/// </summary>
		CubicInch,
		/// <summary>
		/// Cubic foot.
		/// </summary>
		CubicFoot,
		/// <summary>
		/// Cubic yard.
		/// </summary>
		CubicYard,
		/// <summary>
		/// Cubic mile.
		/// </summary>
		CubicMile,
		/// <summary>
		/// Cubic millimeter.
		/// </summary>
		CubicMillimeter,
		/// <summary>
		/// Cubic centimeter.
		/// </summary>
		CubicCentimeter,
		/// <summary>
		/// Cubic meter.
		/// </summary>
		CubicMeter,
		/// <summary>
		/// Cubic kilometer.
		/// </summary>
		CubicKilometer
	}
}
