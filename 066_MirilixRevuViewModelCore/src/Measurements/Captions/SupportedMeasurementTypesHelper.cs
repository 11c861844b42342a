using System;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.Measurements.Captions
{
	/// <summary>
	/// The order in which caption types are offered: the label, then the sizes from one to three
	/// dimensions, then the values a sloped or counted measurement adds.
	/// </summary>
	public static class SupportedMeasurementTypesHelper
	{
		private static readonly MeasurementTypesEnu[] _order =
		{
			MeasurementTypesEnu.Label,
			MeasurementTypesEnu.Length,
			MeasurementTypesEnu.Diameter,
			MeasurementTypesEnu.Arc,
			MeasurementTypesEnu.Angle,
			MeasurementTypesEnu.Width,
			MeasurementTypesEnu.Height,
			MeasurementTypesEnu.Area,
			MeasurementTypesEnu.WallArea,
			MeasurementTypesEnu.Depth,
			MeasurementTypesEnu.Volume,
			MeasurementTypesEnu.RiseDrop,
			MeasurementTypesEnu.Slope,
			MeasurementTypesEnu.Count,
		};

		/// <summary>
		/// The type's place in the order; a type not listed comes after all listed ones.
		/// </summary>
		public static int GetTypesSortIndex(MeasurementTypesEnu pType)
		{
			int index = Array.IndexOf(_order, pType);
			return index < 0 ? _order.Length : index;
		}
	}
}
