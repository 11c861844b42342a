using System.Collections.Generic;
using System;
using System.Text;
using Mirilix.Core.Graphics;
using DradeZa.Properties;
using DradeZa.Util;

#pragma warning disable 618

namespace DradeZa.Measurement
{
    /// <summary>
    /// Ordered list of unit items, largest first. Two items mean a feet-and-inches pair.
    /// </summary>
    public class MeasureUnit : IEnumerable<AMeasureUnitItem>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of MeasureUnit.
        /// </summary>
        /// <param name="pDefaultPrecisionIndex">The index of the default precision for this measureunit.</param>
        public MeasureUnit(int pDefaultPrecisionIndex)
        {
            this.m_oMeasureUnits = new List<AMeasureUnitItem>();
            m_iDefaultPrecisionIndex = pDefaultPrecisionIndex;
        }

        /// <summary>
        /// Initializes a new instance of MeasureUnit.
        /// </summary>
        /// <param name="pMeasureItem">The measureunititem to add to the <see cref="this"/>.</param>
        /// <param name="pDefaultPrecisionIndex">The index of the default precision for this measureunit.</param>
        public MeasureUnit(AMeasureUnitItem pMeasureItem, int pDefaultPrecisionIndex)
        {
            this.m_oMeasureUnits = new List<AMeasureUnitItem>();
            this.Add(pMeasureItem);
            m_iDefaultPrecisionIndex = pDefaultPrecisionIndex;
        }

        /// <summary>
        /// Initializes a new instance of MeasureUnit.
        /// </summary>
        /// <param name="pPrecision">The <see cref="this"/> of this MeasureUnit.</param>
        public MeasureUnit(APrecision pPrecision)
        {
            this.m_oMeasureUnits = new List<AMeasureUnitItem>();
            // This constructor leaves the default precision index at 0.
            this.Precision = pPrecision;
        }

        /// <summary>
        /// Initializes a new instance of MeasureUnit.
        /// </summary>
        /// <param name="pMeasureItem">The measureunititem to add to the <see cref="this"/>.</param>
        /// <param name="pPrecision">The <see cref="this"/> of this MeasureUnit.</param>
        public MeasureUnit(AMeasureUnitItem pMeasureItem, APrecision pPrecision)
            : this(pPrecision)
        {
            this.Add(pMeasureItem);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the first measureunititem associated with this unit.
        /// </summary>
        public AMeasureUnitItem FirstMeasureUnit
        {
            get
            {
                // Throws if no item has been added.
                return m_oMeasureUnits[0];
            }
        }

        /// <summary>
        /// Gets the last measureunititem associated with this unit.
        /// </summary>
        public AMeasureUnitItem LastMeasureUnit
        {
            get
            {
                return m_oMeasureUnits[m_oMeasureUnits.Count - 1];
            }
        }

        /// <summary>
        /// Gets the index of the default precision associated with this unit.
        /// </summary>
        public int DefaultPrecisionIndex
        {
            get
            {
                return m_iDefaultPrecisionIndex;
            }
        }

        /// <summary>
        /// Gets or sets the precision associated with this unit.
        /// </summary>
        public APrecision Precision { get; set; }

        #endregion

        #region Public Methods

        public void Add(AMeasureUnitItem pMeasureItem)
        {
            this.m_oMeasureUnits.Add(pMeasureItem);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the count.
        /// </summary>
        public int Count
        {
            get
            {
                return this.m_oMeasureUnits == null ? 0 : this.m_oMeasureUnits.Count;
            }
        }

        /// <summary>
        /// Gets the measureunititem at the specified index.
        /// </summary>
        /// <param name="pIndex">The index.</param>
        /// <returns>A MeasureUnitItem</returns>
        public AMeasureUnitItem this[int pIndex]
        {
            get
            {
                return this.m_oMeasureUnits[pIndex];
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is foot and inch.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is foot and inch; otherwise, <c>false</c>.
        /// </value>
        public bool IsFootAndInch
        {
            get
            {
                // Based only on the count; any two items are treated as feet and inches.
                return this.Count == 2;
            }
        }

        #endregion Properties

        #region IEnumerable<AMeasureUnitItem> Members

        IEnumerator<AMeasureUnitItem> IEnumerable<AMeasureUnitItem>.GetEnumerator()
        {
            foreach (var amui in m_oMeasureUnits)
                yield return amui;
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (var amui in m_oMeasureUnits)
                yield return amui;
        }

        #endregion

        #region Overridden Members

        /// <summary>
        /// Converts the <see cref="this"/> to its equivalent string representation.
        /// </summary>
        /// <returns>The display units of this instance, separated by spaces.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this.m_oMeasureUnits.Count; i++)
            {
                AMeasureUnitItem aMeasureUnit = m_oMeasureUnits[i];

                sb.Append(aMeasureUnit.DisplayUnit);
                if (i < this.m_oMeasureUnits.Count - 1)
                    sb.Append(' ');
            }
            return sb.ToString();
        }

        public string ToStringCultureInvariant()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this.m_oMeasureUnits.Count; i++)
            {
                AMeasureUnitItem aMeasureUnit = m_oMeasureUnits[i];

                sb.Append(aMeasureUnit.CultureInvariantUnit);

                if (i < this.m_oMeasureUnits.Count - 1)
                    sb.Append(' ');
            }

            return sb.ToString();
        }

        /// <summary>
        /// Formats the specified value.
        /// </summary>
        /// <param name="pValue">The value.</param>
        /// <param name="pPrecision">The precision.</param>
        public string Format(float pValue, int pPrecision)
        {
            // Items before the last write their whole part and carry the leftover, converted into
            // the next unit, to the following item.
            float fAdditionalConversion = 1;
            StringBuilder sb = new StringBuilder();

            int iMeasureUnitsCount = m_oMeasureUnits.Count;
            for (int i = 0; i < iMeasureUnitsCount; i++)
            {
                AMeasureUnitItem oCurrentMeasureUnit = m_oMeasureUnits[i];
                if (i == iMeasureUnitsCount - 1)
                {
                    //This happens on either 1.) a single measure like foot, or 2.) the last of a Foot and Inch situation
                    pValue *= fAdditionalConversion;

                    StringBuilder sbMeasure = new StringBuilder();
                    if (oCurrentMeasureUnit.Fraction)
                    {
                        double dMeasureValue = pValue;
                        double dPrecision = pPrecision;

                        #region Stolen from old format
                        // The fractional part is expressed in steps of 1/precision, then reduced.
                        // For example, 2.75 with precision 16 gives 12/16, reduced to 3/4, shown
                        // as "2 3/4".
                        double nu = Math.Round(dMeasureValue * dPrecision % dPrecision);
                        double de = dPrecision;

                        double d = BBMath.Gcd(nu, de);
                        nu /= d;
                        de /= d;

                        // A fraction that rounds up to a whole, such as 2.98 with precision 16,
                        // becomes 1/1; it is dropped and carried, so the value shows as "3".
                        if (nu == de)
                        {
                            nu = 0;
                            de = 0;
                            dMeasureValue += 1;
                        }
                
                        dMeasureValue = Math.Truncate(dMeasureValue);

                        if (dMeasureValue > 0)
                        {
                            sbMeasure.AppendFormat("{0:0}", dMeasureValue);
                            if (nu > 0)
                                sbMeasure.AppendFormat(" {0:0}/{1:0}", nu, de);
                        }
                        else if (nu > 0)
                            sbMeasure.AppendFormat("{0:0}/{1:0}", nu, de);
                        else
                            sbMeasure.Append('0');
                        #endregion Stolen from old format
                    }
                    else
                    {
                        //This means that it's a decimal

                        StringBuilder sb2 = new StringBuilder();
                        sb2.Append("{0:N");

                        float fPlaces = 0;
                        // Decimal places are the number of times precision divides by 10 before
                        // reaching 1, so 100 gives N2 and 1 gives N0. The formatting uses the
                        // current culture.
                        while ( pPrecision > 1 )
                        {
                            fPlaces++;
                            pPrecision /= 10;
                        }
                        sb2.Append( fPlaces.ToString() );
                        sb2.Append('}');
                        sbMeasure.AppendFormat(sb2.ToString(), pValue);
                    }

                    sb.Append(sbMeasure.ToString());

                    // The single-unit check is made against the inch mark, so a lone inch unit
                    // gets no space before it.
                    if ( iMeasureUnitsCount == 1 && oCurrentMeasureUnit.Unit != "\"")
                        sb.Append(' '); // Only a space if there is a single measure unit, as in 2 ft

                    sb.Append(oCurrentMeasureUnit.Unit);
                }
                else
                {
                    pValue *= fAdditionalConversion;

                    //find the conversion ratio to get from this measure to the smaller measure
                    //eg. feet to inches if this is the first measure unit item
                    fAdditionalConversion = m_oMeasureUnits[i + 1].Conversion / oCurrentMeasureUnit.Conversion;

                    //get the integeral part of this value
                    double dInt = Math.Truncate(pValue);

                    //get truncation of the number to subtract off the final value for the next measure unit
                    double dLeftOver = pValue - dInt;

                    // Leftovers within 0.0001 of zero are cleared so float noise does not show as
                    // a tiny fraction of the next unit.
                    if ( BBMath.Equals(dLeftOver, 0.0d, 0.0001d) )
                        pValue = 0;
                    else
                        pValue = (float)dLeftOver;



                    AMeasureUnitItem oNextMeasureUnit = m_oMeasureUnits[i + 1];

                    if ( oNextMeasureUnit.Fraction )
                    {
                        double dTemp = pValue * fAdditionalConversion;
                        double dPrecision = pPrecision;

                        double nu = Math.Round(dTemp * dPrecision % dPrecision);
                
                        //Should we round this value up to the next?
                        if (nu == dPrecision )
                        {
                            dTemp += 1; 
                            while ( dTemp >= fAdditionalConversion )
                            {
                                dInt++;
                                dTemp -= fAdditionalConversion;
                            }
                            dTemp = (float)Math.Truncate(dTemp);
                            pValue = (float)(dTemp / fAdditionalConversion);
                        }

                    }

                    sb.AppendFormat("{0:0}", dInt);
                    sb.Append(oCurrentMeasureUnit.Unit);
                    // Produces output such as 5'-3 1/2".
                    sb.Append('-'); // Only a dash if there are multiple measure units as in 1 ft 2 in
                }
            }

            return sb.ToString();
        }

        public static string FormatMeasureUnit(string unit)
        {
            string sDisplay = unit;
            // "Count" is not a unit; it maps to a localized noun.
            if (unit == "Count")
            {
                sDisplay = Resources.StrCountNoun;
                return sDisplay;
            }
            else
            {
                // A feet-and-inches unit is reduced to feet, and tick marks are stripped, so the
                // display shows a single base unit name. Unknown units are returned unchanged.
                MeasureUnitItemKnown o = MeasureUnitItemKnown.UnitFromCulturallyInvariantString(FtInToFt( unit ));
                if (o != null)
                {
                    sDisplay = StripUnitTickmarks(o.DisplayUnit);
                    return sDisplay;
                }
            }

            return sDisplay;
        }

        protected static string FtInToFt(string unit)
        {
            // We just need the base unit of a FtIn unit for output purposes
            if (unit == "ft' in\"")
                return "ft'";
            return unit;
        }

        protected static string StripUnitTickmarks(string unit)
        {
            // ft is the only unit with a tick mark still present
            if (unit.StartsWith("ft'"))
                return "ft";
            
            // in" is no longer a valid unit, but we need to strip the tickmark for lingering cases of the condition
            if (unit == "in\"")
                return "in";
            
            return unit;
        }

        #endregion Overridden Members

        #region Members

        private List<AMeasureUnitItem> m_oMeasureUnits;

        private int m_iDefaultPrecisionIndex;

        #endregion Members
    }
}
#pragma warning restore 618
