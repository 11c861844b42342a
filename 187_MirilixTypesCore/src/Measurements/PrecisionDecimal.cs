using Mirilix.Core.Utilities;
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Types.Core.Measurements
{
	/// <summary>
	/// Class PrecisionDecimal. This class cannot be inherited.
	/// Implements the <see cref="APrecision" />
	/// </summary>
	/// <seealso cref="APrecision" />
	public sealed class PrecisionDecimal : APrecision
    {
        #region Private Members
        /// <summary>
		/// The m_i precision
		/// </summary>
		private readonly int m_iPrecision;
        #endregion Private Members
        #region Constructor Methods
        /// <summary>
		/// Initializes a new instance of the <see cref="PrecisionDecimal"/> class.
		/// </summary>
		/// <param name="pPrecision">The p precision.</param>
		public PrecisionDecimal( int pPrecision )
        {
            // The value is a divisor for Display. Zero makes 1/0 become infinity, and Display then
            // shows that infinity text instead of a step.
            m_iPrecision = pPrecision;
        }
        #endregion Constructor Methods
        #region Public Methods
        /// <summary>
		/// Gets the precision.
		/// </summary>
		/// <value>The precision.</value>
		public override int Precision
        {
            get { return m_iPrecision; }
        }

        /// <summary>
		/// Gets the precision decimal alternate.
		/// </summary>
		/// <value>The precision decimal alternate.</value>
		public override int PrecisionDecimalAlternate
        {
            get { return m_iPrecision; }
        }

        /// <summary>
		/// Gets the display.
		/// </summary>
		/// <value>The display.</value>
		public override string Display
        {
            // Display shows the smallest step as a decimal. For example, precision 100 gives 0.01,
            // which is printed with 99 digits, stripped of trailing zeros and then of a trailing
            // separator, giving "0.01". Precision 1 becomes "1." and then "1". The float result
            // may show binary rounding digits.
            get { return ( ( 1f / m_iPrecision ).ToString( "F99" ).TrimEnd( '0' ).TrimEnd( NumberUtil.DecimalSeparator ) ); }
        }

        /// <summary>
		/// Gets a value indicating whether this instance is fractional.
		/// </summary>
		/// <value><c>true</c> if this instance is fractional; otherwise, <c>false</c>.</value>
		public override bool IsFractional
        {
            get { return false; }
        }
        #endregion Public Methods
	}
}
