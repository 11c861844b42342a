/*
 * Fraction precision that keeps a denominator plus a separate decimal precision for the alternate,
 * and is shown as a unit fraction.
 */
using System.Linq;
using System.Text;

namespace DradeZa.Measurement
{
	public class PrecisionFraction : APrecision
	{
		private int m_iPrecision;
		private int m_iPrecisionDecimal;

		public PrecisionFraction(int pPrecision, int pPrecisionDecimal)
		{
			m_iPrecision = pPrecision;
			m_iPrecisionDecimal = pPrecisionDecimal;
		}

		public override int Precision
		{
			get { return m_iPrecision; }
		}

		public override int PrecisionDecimalAlternate
		{
			get { return (m_iPrecisionDecimal); }
		}

		public override string Display
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("1");
				// A denominator of 16 yields "1/16"; 1, zero or a negative value yields just "1".
				if (m_iPrecision > 1)
				{
					sb.Append("/");
					sb.Append(m_iPrecision);
				}

				return (sb.ToString());
			}
		}
	}
}
