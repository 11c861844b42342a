/*
 * Supplies a unit item whose unit strings are all null, so MeasureUnit.ToString and
 * MeasureUnit.Format add no unit text after a value formatted with it.
 */
namespace Mirilix.Windows.Tabs.Measurement
{
	/// <summary>
	/// A custom measure unit item without any unit text.
	/// </summary>
	public class MeasureUnitItemCustom : AMeasureUnitItem
	{
		public MeasureUnitItemCustom()
		{
		}

		#region implementation

		public override string DisplayUnit
		{
			// StringBuilder.Append treats a null string as nothing, so callers that append this
			// value get no text.
			get { return null; }
		}

        public override string CultureInvariantUnit
        {
            get { return null; }
        }

		public override string Unit
		{
			get { return null; }
		}

		public override string UnitAlternate
		{
			get { return null; }
		}

		public override string UnitArea
		{
			get { return null; }
		}

		public override string UnitVolume
		{
			get { return null; }
		}

		#endregion
	}
}
