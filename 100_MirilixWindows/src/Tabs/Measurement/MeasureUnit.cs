using System;
using System.Text;
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using DradeZa.Util;

namespace Mirilix.Windows.Tabs.Measurement
{
	/// <summary>
	/// Represents a set of convertable units.
	/// </summary>
	public class MeasureUnit : IEnumerable<AMeasureUnitItem>
	{
		/// <summary>
		/// Items are kept from largest to smallest unit; Format relies on this order.
		/// </summary>
		private List<AMeasureUnitItem> mMeasureUnitItems;
		private int mDefaultPrecisionIndex;

		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="pDefaultPrecisionIndex">The DefaultPrecisionIndex for this MeasureUnit.</param>
		public MeasureUnit(int pDefaultPrecisionIndex)
		{
			mMeasureUnitItems = new List<AMeasureUnitItem>();
			mDefaultPrecisionIndex = pDefaultPrecisionIndex;
		}

		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="pMeasureItem">The MeasureUnitItem.</param>
		/// <param name="pDefaultPrecisionIndex">The DefaultPrecisionIndex for this MeasureUnit.</param>
		public MeasureUnit(AMeasureUnitItem pMeasureItem, int pDefaultPrecisionIndex)
		{
			mMeasureUnitItems = new List<AMeasureUnitItem>();
			AddMeasureUnitItem(pMeasureItem);
			mDefaultPrecisionIndex = pDefaultPrecisionIndex;
		}

		/// <summary>
		/// Gets the first MeasureUnitItem.
		/// </summary>
		public AMeasureUnitItem FirstMeasureUnit
		{
			// Throws if the set is empty, as with the one-argument constructor before any item is
			// added.
			get { return mMeasureUnitItems[0]; }
		}

		/// <summary>
		/// Gets the last MeasureUnitItem.
		/// </summary>
		public AMeasureUnitItem LastMeasureUnit
		{
			get { return mMeasureUnitItems[mMeasureUnitItems.Count - 1]; }
		}

		/// <summary>
		/// Gets the DefaultPrecisionIndex.
		/// </summary>
		public int DefaultPrecisionIndex
		{
			get { return mDefaultPrecisionIndex; }
		}

		internal void AddMeasureUnitItem(AMeasureUnitItem pMeasureItem)
		{
			mMeasureUnitItems.Add(pMeasureItem);
		}

		#region Count, Index, IEnumerable

		/// <summary>
		/// The number of <see cref="AMeasureUnitItem"/> in total.
		/// </summary>
		public int Count
		{
			get
			{
				if (mMeasureUnitItems == null)
					return 0;
				else
					return mMeasureUnitItems.Count;
			}
		}

		/// <summary>
		/// To access the <see cref="AMeasureUnitItem"/> by the index.
		/// </summary>
		/// <param name="pIndex">Index to access.</param>
		/// <returns>The <see cref="AMeasureUnitItem"/>.</returns>
		public AMeasureUnitItem this[int pIndex]
		{
			get { return mMeasureUnitItems[pIndex]; }
		}

		/// <summary>
		/// Returns true if the unit is foot-inch.
		/// </summary>
		public bool IsFootAndInch
		{
			// Any two-item set counts as foot-inch; nothing else is checked.
			get { return Count == 2; }
		}

		IEnumerator<AMeasureUnitItem> IEnumerable<AMeasureUnitItem>.GetEnumerator()
		{
			foreach (AMeasureUnitItem pMeasureUnitItem in mMeasureUnitItems)
				yield return pMeasureUnitItem;
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			foreach (AMeasureUnitItem pMeasureUnitItem in mMeasureUnitItems)
				yield return pMeasureUnitItem;
		}

		#endregion

		/// <summary>
		/// Returns the decription in the format of "Conversion + Unit".
		/// For example: "1 / 4 in. = 1 ft.", the returned string would be "12 in 1 ft".
		/// It's useful to search the item in the combo box.
		/// </summary>
		public override string ToString()
		{
            StringBuilder pSB = new StringBuilder();
			for (int i = 0; i < mMeasureUnitItems.Count; i++)
			{
				// Add the Conversion + Unit.
				AMeasureUnitItem pMeasureUnitItem = mMeasureUnitItems[i];
				pSB.Append(pMeasureUnitItem.DisplayUnit);
					
				// Add unit seperator, if necessary.
				if (i < (mMeasureUnitItems.Count - 1))
					pSB.Append(' ');
			}
            return pSB.ToString();
		}

        /// <summary>
        /// Returns the decription in the format of "Conversion + Unit".
        /// For example: "1 / 4 in. = 1 ft.", the returned string would be "12in 1ft".
        /// It's useful to search the item in the combo box. Culture Invariant!
        /// </summary>
        public string ToStringCultureInvariant()
        {
            StringBuilder pSB = new StringBuilder();
            for (int i = 0; i < mMeasureUnitItems.Count; i++)
            {
                // Add the Conversion + Unit.
                AMeasureUnitItem pMeasureUnitItem = mMeasureUnitItems[i];
                pSB.Append(pMeasureUnitItem.CultureInvariantUnit);

                // Add unit seperator, if necessary.
                if (i < (mMeasureUnitItems.Count - 1))
                    pSB.Append(' ');
            }
            return pSB.ToString();
        }

		/// <summary>
		/// Format the specified value.
		/// </summary>
		/// <param name="pValue">Value to format.</param>
		/// <param name="pPrecision">The precision.</param>
		/// <returns>The formatted value.</returns>
		public string Format(float pValue, int pPrecision)
		{
			float pFactor = 1;
			StringBuilder pSB = new StringBuilder();
			// Every item except the last prints only its whole part, followed by "-"; the rest
			// carries down scaled by the conversion ratio; the last item prints the remainder in
			// full.
			for (int i = mMeasureUnitItems.Count, j = 0; j < i; j++)
			{
				AMeasureUnitItem pMeasureUnitItem = mMeasureUnitItems[j];
				if (j == (i - 1))
				{
					// last
					pValue = pValue * pFactor;
					StringBuilder pValueBuilder = new StringBuilder();
					// Is fraction?
					if (pMeasureUnitItem.Fraction)
					{
						double pIntegral = pValue;
						double pPrecisionB = pPrecision;
						// Precision is the denominator; e.g. 2.37 at precision 8 gives round(18.96
						// % 8)=3, i.e. 3/8.
						double pFractional = Math.Round((pIntegral * pPrecisionB) % pPrecisionB);
						// greatest common denominator
						double pGcd = GraphicUtil.Gcd(pFractional, pPrecisionB);
						// Reduces the fraction, e.g. 4/8 becomes 1/2.
						pFractional = pFractional / pGcd;
						pPrecisionB = pPrecisionB / pGcd;
						// check the whole unit
						if (pFractional == pPrecisionB)
						{
							pFractional = 0;
							pPrecisionB = 0;
							pIntegral++;
						}
						pIntegral = Math.Truncate(pIntegral);
						if (pIntegral > 0)
						{
							pValueBuilder.AppendFormat("{0:0}", pIntegral);
							if (pFractional > 0)
								pValueBuilder.AppendFormat(" {0:0}/{1:0}", pFractional, pPrecisionB);
						}
						else
						{
							if (pFractional > 0)
								pValueBuilder.AppendFormat("{0:0}/{1:0}", pFractional, pPrecisionB);
							else
								pValueBuilder.Append("0");
						}
					}
					else
					{
                        StringBuilder pDecPointFormat = new StringBuilder();
                        pDecPointFormat.Append("{0:N");
                        float pDecPoint = 0;
                        // Precision is a power of ten here: 100 gives two decimals, 1 gives none.
                        while (pPrecision > 1)
                        {
                            pDecPoint++;
                            pPrecision /= 10;
                        }
                        pDecPointFormat.Append(pDecPoint.ToString());
                        pDecPointFormat.Append("}");

                        pValueBuilder.AppendFormat(pDecPointFormat.ToString(), pValue);
					}
					pSB.Append(pValueBuilder.ToString());
					// A single unit gets a space before its name, except for the inch mark, which
					// sits right after the number.
					if (i == 1 && pMeasureUnitItem.Unit != "\"")
						pSB.Append(" ");
					pSB.Append(pMeasureUnitItem.Unit);
				}
				else
				{
					pValue = pValue * pFactor;
					// Ratio used to carry the remainder into the next unit; e.g. with Conversion 1
					// then 12, 0.5 ft becomes 6 in.
					pFactor = mMeasureUnitItems[j + 1].Conversion / pMeasureUnitItem.Conversion;
					double pIntegral = Math.Truncate((double)pValue);
					double pFractional = pValue - pIntegral;
					// A near-zero remainder is snapped to 0 so float noise doesn't show as a tiny
					// fraction in the next unit.
					if (BBMath.Equals(pFractional, 0d, 0.0001))
						pValue = 0f;
					else
						pValue = (float)pFractional;
					AMeasureUnitItem pMeasureUnitItemB = mMeasureUnitItems[j + 1];
					if (pMeasureUnitItemB.Fraction)
					{
						// fraction
						double pFractionalValue = pValue * pFactor;
						double pPrecisionB = pPrecision;
						pFractional = Math.Round((pFractionalValue * pPrecisionB) % pPrecisionB);
						// check the whole unit
						if (pFractional == pPrecisionB)
						{
							pFractionalValue++;
							while (pFractionalValue >= pFactor)
							{
								pIntegral++;
								pFractionalValue -= pFactor;
							}
							pFractionalValue = (float)Math.Truncate(pFractionalValue);
							pValue = (float)(pFractionalValue / pFactor);
						}
					}
					pSB.AppendFormat("{0:0}", pIntegral);
					pSB.Append(pMeasureUnitItem.Unit);
					pSB.Append('-');
				}
			}
			return pSB.ToString();
		}
	}
}
