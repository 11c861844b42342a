using System.Text;
using Mirilix.Core.Utilities;

namespace Mirilix.Types.Core.Measurements
{
	/// <summary>
	/// Class PrecisionFraction. This class cannot be inherited.
	/// Implements the <see cref="Mirilix.Types.Core.Measurements.APrecision" />
	/// </summary>
	/// <seealso cref="Mirilix.Types.Core.Measurements.APrecision" />
	public sealed class PrecisionFraction : APrecision
    {
        #region Private Members
        /// <summary>
		/// The m_i precision
		/// </summary>
		private readonly int m_iPrecision;
		/// <summary>
		/// The m_i precision decimal
		/// </summary>
		private readonly int m_iPrecisionDecimal;
        #endregion Private Members
        #region Constructor Methods
        /// <summary>
		/// Initializes a new instance of the <see cref="PrecisionFraction"/> class.
		/// </summary>
		/// <param name="pPrecision">The p precision.</param>
		/// <param name="pPrecisionDecimal">The p precision decimal.</param>
		public PrecisionFraction( int pPrecision, int pPrecisionDecimal )
        {
            m_iPrecision = pPrecision;
            // The decimal precision is kept separately so that a fractional setting can still
            // report a decimal alternative through PrecisionDecimalAlternate.
            m_iPrecisionDecimal = pPrecisionDecimal;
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
            get { return m_iPrecisionDecimal; }
        }

        /// <summary>
		/// Gets the display.
		/// </summary>
		/// <value>The display.</value>
		public override string Display
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append( "1" );
                // A denominator of 1 or less shows whole units as "1". For example, 16 shows
                // "1/16" and 1 shows "1".
                if( m_iPrecision > 1 )
                {
                    sb.Append( "/" );
                    sb.Append( m_iPrecision );
                }
                return sb.ToString();
            }
        }

        /// <summary>
		/// Gets a value indicating whether this instance is fractional.
		/// </summary>
		/// <value><c>true</c> if this instance is fractional; otherwise, <c>false</c>.</value>
		public override bool IsFractional
        {
            get { return true; }
        }
        #endregion Public Methods
	}
}
