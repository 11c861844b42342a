/*
 * Decimal precision whose count also serves as its alternate and is shown as a step size.
 */
namespace DradeZa.Measurement
{
	public class PrecisionDecimal : APrecision
	{
		private int m_iPrecision;

		public PrecisionDecimal(int pPrecision)
		{
			m_iPrecision = pPrecision;
		}

		public override int Precision
		{
			get { return m_iPrecision; }
		}

		public override int PrecisionDecimalAlternate
		{
			get { return (m_iPrecision); }
		}

		public override string Display
		{
			// Shows the reciprocal as a float in the current culture, e.g. 100 gives 0.01.
			get { return (1.0f / m_iPrecision).ToString(); }
		}
	}
}
