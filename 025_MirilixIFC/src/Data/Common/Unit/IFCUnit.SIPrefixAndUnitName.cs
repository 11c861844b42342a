namespace Mirilix.IFC.Data.Common.Unit
{
	/// <summary>
	/// Defines the IFCSIPrefix. Allowed Values EXA,PETA,TERA,GIGA,MEGA,KILO,HECTO,DECA,DECI,CENTI,MILLI,MICRO,NANO,PICO,FEMTO,ATTO      
	/// </summary>
	public enum IFCSIPrefix
	{
		/// <summary>
		/// NULL is zero and EXA is pinned to 1, so the prefixes run from 1 to 16 in order from
		/// largest to smallest.
		/// </summary>
		NULL = 0,
		EXA = 1,
		PETA,
		TERA,
		GIGA,
		MEGA,
		KILO,
		HECTO,
		DECA,
		DECI,
		CENTI,
		MILLI,
		MICRO,
		NANO,
		PICO,
		FEMTO,
		ATTO
	}

	/// <summary>
	/// Defines the IFCSIUnit defining the available unit types to  select 
	/// </summary>
	public enum IFCSIUnitName
	{
		/// <summary>
		/// NULL is zero; names follow alphabetically from AMPERE as 1, so inserting one shifts
		/// every later value.
		/// </summary>
		NULL = 0,
		AMPERE = 1,
		BECQUEREL,
		CANDELA,
		COULOMB,
		CUBIC_METRE,
		DEGREE_CELSIUS,
		FARAD,
		GRAM,
		GRAY,
		HENRY,
		HERTZ,
		JOULE,
		KELVIN,
		LUMEN,
		LUX,
		METRE,
		MOLE,
		NEWTON,
		OHM,
		PASCAL,
		RADIAN,
		SECOND,
		SIEMENS,
		SIEVERT,
		SQUARE_METRE,
		STERADIAN,
		TESLA,
		VOLT,
		WATT,
		WEBER
	}
}
