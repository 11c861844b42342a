using DradeZa.Properties;

namespace DradeZa.Measurement
{
	/// <summary>
	/// Precision definisions
	/// </summary>
	public abstract class APrecision
	{
		#region Constructors

		/// <summary>
		/// This abstract class cannot have objects created from it.
		/// </summary>
		internal APrecision()
		{
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the precision value for this <see cref="this"/>.
		/// </summary>
		public abstract int Precision{get;}

		/// <summary>
		/// Gets the alternate decimal precision value for this <see cref="this"/>.
		/// </summary>
		public abstract int PrecisionDecimalAlternate{get;}

		/// <summary>
		/// Gets the display string for this <see cref="this"/>.
		/// </summary>
		public abstract string Display{get;}

		#endregion

		#region Overridden Members

		/// <summary>
		/// Returns the display string for this <see cref="this"/> objec.
		/// </summary>
		public override string ToString()
		{
			// Returns whatever Display returns, so derived classes decide the text.
			return this.Display;
		}

		#endregion


	}
}
