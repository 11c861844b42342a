/*
 * Models a compound measurement unit as an ordered list of unit items and formats a value across
 * them. ToString and ToStringCultureInvariant join each item's display or invariant name with
 * single spaces. Format walks the items in order: each item before the last writes its whole
 * count, its unit and a hyphen, then passes its leftover on, scaled by the ratio of the next
 * item's Conversion to its own. The last item writes the carried value either as a reduced
 * fraction or as a fixed-decimal number, followed by its unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DradeZa.Util;

namespace Mirilix.Redline.DockTabs.Measurement
{
   public class MeasureUnit : IEnumerable<AMeasureUnitItem>
   {
      private List<AMeasureUnitItem> m_MeasureItems;
      private int m_DefaultPrecisionIndex;

      /// <summary>
      /// Starts with no items, so FirstMeasureUnit, LastMeasureUnit and the indexer throw until
      /// AddMeasureItem adds one, and Format on the empty list returns an empty string.
      /// </summary>
      public MeasureUnit(int pDefaultPrecisionIndex)
      {
         m_MeasureItems = new List<AMeasureUnitItem>();
         m_DefaultPrecisionIndex = pDefaultPrecisionIndex;
      }
      public MeasureUnit(AMeasureUnitItem pMeasureItem, int pDefaultPrecisionIndex)
      {
         m_MeasureItems = new List<AMeasureUnitItem>();
         AddMeasureItem(pMeasureItem);
         m_DefaultPrecisionIndex = pDefaultPrecisionIndex;
      }

      public AMeasureUnitItem FirstMeasureUnit { get { return m_MeasureItems[0]; } }
      public AMeasureUnitItem LastMeasureUnit { get { return m_MeasureItems[m_MeasureItems.Count - 1]; } }

      public int DefaultPrecisionIndex { get { return m_DefaultPrecisionIndex; } }

      internal void AddMeasureItem(AMeasureUnitItem pMeasureUnit)
      {
         m_MeasureItems.Add(pMeasureUnit);
      }
      public int Count { get { return m_MeasureItems.Count; } }
      public AMeasureUnitItem this[int pIndex]
      {
         get { return m_MeasureItems[pIndex]; }
      }
      IEnumerator<AMeasureUnitItem> IEnumerable<AMeasureUnitItem>.GetEnumerator()
      {
         foreach (AMeasureUnitItem eMeasureUnit in m_MeasureItems)
            yield return eMeasureUnit;
      }
      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
         foreach (AMeasureUnitItem eMeasureUnit in m_MeasureItems)
            yield return eMeasureUnit;
      }

      public override string ToString()
      {
         StringBuilder aString = new StringBuilder();
         for (int i = 0; i < m_MeasureItems.Count; i++)
         {
            AMeasureUnitItem eMeasureUnit = m_MeasureItems[i];
            aString.Append(eMeasureUnit.DisplayUnit);
            if (i < m_MeasureItems.Count - 1)
            {
               aString.Append(' ');
            }
         }
         return aString.ToString();
      }

      public string ToStringCultureInvariant()
      {
         StringBuilder aString = new StringBuilder();
         for (int i = 0; i < m_MeasureItems.Count; i++)
         {
            AMeasureUnitItem eMeasureUnit = m_MeasureItems[i];
            aString.Append(eMeasureUnit.CultureInvariantUnit);
            if (i < m_MeasureItems.Count - 1)
            {
               aString.Append(' ');
            }
         }
         return aString.ToString();
      }

      /// <summary>
      /// pPrecision is the fraction denominator for a Fraction item and sets the decimal places for
      /// other items. For example, with two items whose Conversion values are 1 and 12, a value of
      /// 2.53125 and a precision of 16, the first pass writes 2, its unit and a hyphen and passes
      /// 0.53125 on. The last pass scales that to 6.375 and writes 6 and 6/16 reduced by Gcd,
      /// giving 6 3/8, followed by its unit.
      /// </summary>
      public string Format(float pValue, int pPrecision)
      {
         float eConversion = 1f;
         StringBuilder aString = new StringBuilder();
         int eCount = m_MeasureItems.Count;
         for (int i = 0; i < eCount; i++)
         {
            AMeasureUnitItem eMeasureUnit = m_MeasureItems[i];
            if (i == eCount - 1)
            {
               // eConversion still holds the ratio set by the previous item, or 1 when this is the
               // only item, so the carried remainder is turned into this unit's amount here.
               pValue *= eConversion;
               int ePrecision = pPrecision;

               StringBuilder aDecimalString = new StringBuilder();
               if (eMeasureUnit.Fraction)
               {
                  double eDoubleValue = pValue;
                  double eDoublePrecision = ePrecision;

                  // The rounded numerator is the fractional part times the denominator: 6.375 with
                  // 16 gives 102 % 16 = 6.
                  double eRemainder = Math.Round((eDoubleValue * eDoublePrecision) % eDoublePrecision);
                  double eGCD = GraphicUtil.Gcd(eRemainder, eDoublePrecision);

                  eRemainder /= eGCD;
                  eDoublePrecision /= eGCD;

                  // A numerator that rounded up to the full denominator, such as 0.97 in
                  // sixteenths (15.52 rounds to 16), becomes one whole unit added to the integer
                  // part, and no fraction is shown.
                  if (eRemainder == eDoublePrecision)
                  {
                     eRemainder = 0;
                     eDoublePrecision = 0;
                     eDoubleValue++;
                  }

                  eDoubleValue = Math.Truncate(eDoubleValue);

                  if (eDoubleValue > 0)
                  {
                     aDecimalString.AppendFormat("{0:0}", eDoubleValue);
                     if (eRemainder > 0)
                     {
                        aDecimalString.AppendFormat(" {0:0}/{1:0}", eRemainder, eDoublePrecision);
                     }
                  }
                  else if (eRemainder > 0)
                  {
                     aDecimalString.AppendFormat("{0:0}/{1:0}", eRemainder, eDoublePrecision);
                  }
                  else
                  {
                     aDecimalString.Append('0');
                  }
               }
               else
               {
                  StringBuilder aFormatString = new StringBuilder();
                  aFormatString.Append("{0:,0");
                  float eDecimalPlaces = 0;
                  // The decimal place count is how many times integer division by 10 keeps the
                  // precision above 1: 100 gives two places and the format {0:,0.00}, while 1 or
                  // less gives none and {0:,0}.
                  while (ePrecision > 1)
                  {
                     eDecimalPlaces++;
                     ePrecision /= 10;
                  }
                  if (eDecimalPlaces > 0)
                     aFormatString.Append('.');
                  for (int j = 0; j < eDecimalPlaces; j++)
                  {
                     aFormatString.Append('0');
                  }
                  aFormatString.Append('}');
                  aDecimalString.AppendFormat(aFormatString.ToString(), pValue);
               }
               aString.Append(aDecimalString.ToString());
               // A space separates the number from the unit only when there is a single item and
               // its unit is not a double-quote mark.
               if (eCount == 1 && eMeasureUnit.Unit != "\"")
               {
                  aString.Append(' ');
               }
               aString.Append(eMeasureUnit.Unit);
            }
            else /*More than one measurement*/
            {
               pValue *= eConversion;
               // The ratio for the next item is taken after this item's value has been scaled by
               // the previous ratio, so swapping these two lines would change the result.
               eConversion = m_MeasureItems[i + 1].Conversion / eMeasureUnit.Conversion;

               double eIntegerValue = Math.Truncate(pValue);

               double eRemainder = pValue - eIntegerValue;
               // Leftovers within 0.0001 of zero count as none, so float error does not appear as
               // a tiny fraction in the next unit.
               if (PDFUtil.CompareDouble(eRemainder, 0, 0.0001))
               {
                  pValue = 0;
               }
               else
               {
                  pValue = (float)eRemainder;
               }

               AMeasureUnitItem eNextMeasureUnit = m_MeasureItems[i + 1];
               if (eNextMeasureUnit.Fraction)
               {
                  double eConvertRemainder = pValue * eConversion;

                  double eDoublePrecision = pPrecision;
                  // This repeats the rounding that the last pass applies, so the carry decided
                  // here matches what that pass would print.
                  double eFractionalRemainder = Math.Round((eConvertRemainder * eDoublePrecision) % eDoublePrecision);

                  // The next unit's fraction rounds up to a whole. That unit is bumped, and each
                  // time it reaches the ratio between the two units it wraps and adds one to this unit's
                  // integer. pValue is then rebuilt so the last pass prints the carried value.
                  if (eFractionalRemainder == eDoublePrecision)
                  {
                     eConvertRemainder++;
                     for (; eConvertRemainder >= eConversion; eConvertRemainder -= eConversion)
                     {
                        eIntegerValue++;
                     }
                     eConvertRemainder = (float)Math.Truncate(eConvertRemainder);

                     pValue = (float)(eConvertRemainder / eConversion);
                  }
               }

               aString.AppendFormat("{0:0}", eIntegerValue);
               aString.Append(eMeasureUnit.Unit);
               aString.Append('-');
            }
         }
         return aString.ToString();
      }
   }
}
