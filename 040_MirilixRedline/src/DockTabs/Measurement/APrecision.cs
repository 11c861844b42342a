namespace Mirilix.Redline.DockTabs.Measurement
{
	/// <summary>
	/// Abstract class for precision classes
	/// </summary>
	public abstract class APrecision
	{
		/// <summary>
		/// Precision used in computations
		/// </summary>
		public abstract int Precision { get; }

		/// <summary>
		/// Precision alternate to use when need decimal precision, that is, for <see cref="PrecisionFraction"/>
		/// </summary>
		public abstract int PrecisionDecimalAlternate { get; }

		/// <summary>
		/// Precision used for display purposes
		/// </summary>
		public abstract string Display { get; }

		/// <summary>
		/// Constructor
		/// </summary>
		internal APrecision() { }

		/// <summary>
		/// Precision display text.  Same as <see cref="Display"/>.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Lets a precision object be put straight into a list control and show its display
			// text.
			return this.Display;
		}
	}
}
