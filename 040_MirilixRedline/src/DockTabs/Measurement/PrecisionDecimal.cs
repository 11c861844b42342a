
namespace Mirilix.Redline.DockTabs.Measurement
{
	/// <summary>
	/// Value of x representing 1/x for unit precision.
	/// </summary>
	public class PrecisionDecimal : APrecision
	{
		private int mPrecision;

		internal PrecisionDecimal(int pPrecision): base()
		{
			mPrecision = pPrecision;
		}

		/// <summary>
		/// x such that 1/x is precision.
		/// </summary>
		public override int Precision
		{
			get { return this.mPrecision; }
		}


		/// <summary>
		/// For decimal precision it's the same as <see cref="Precision"/>
		/// </summary>
		public override int PrecisionDecimalAlternate
		{
			get { return this.mPrecision; }
		}


		/// <summary>
		/// Nicely called string result of "1 / x"
		/// </summary>
		public override string Display
		{
			// Zero gives infinity as the displayed text rather than an exception, because the
			// division is in floating point.
			get { return (1.0f / this.mPrecision).ToString(); }
		}
	}
}
