/*
 * Checks one filter test against a candidate object. A condition holds a test kind and a reference
 * value, and MatchCondition compares a supplied object with that value. Both sides have null
 * replaced by an empty string, then the code branches on the runtime type of the stored value, and
 * the candidate must normally have the same type. Mismatched types, unsupported stored types and
 * tests that do not apply to a type all give false, except a string paired with an IOCGroup under
 * NotEquals, which gives true in either direction.
 */
using DradeZa.OptionalContent;
using System;
using System.Drawing;
using System.Linq;

namespace Mirilix.Framework.Tabs.Markup.Filter
{
    /// <summary>
    /// Filter Condition.
    /// </summary>
    internal class FilterCondition
    {
        /// <summary>
        /// The test.
        /// </summary>
        protected MarkupFilterTestEnum m_eTest;

        /// <summary>
        /// The value.
        /// </summary>
        protected object m_oValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterCondition"/> class.
        /// </summary>
        /// <param name="pTest">P test.</param>
        /// <param name="pValue">P value.</param>
        public FilterCondition(MarkupFilterTestEnum pTest, object pValue)
        {
            // The test and value are stored as given with no validation; a null value is allowed
            // and is treated as an empty string at match time.
            m_eTest = pTest;
            m_oValue = pValue;
        }

        /// <summary>
        /// Gets the test.
        /// </summary>
        /// <value>The test.</value>
        public MarkupFilterTestEnum Test
        {
            get { return m_eTest; }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            get { return m_oValue; }
        }

        /// <summary>
        /// Matchs the condition.
        /// </summary>
        /// <returns><c>true</c>, if condition was matched, <c>false</c> otherwise.</returns>
        /// <param name="pObject">P object.</param>
        public bool MatchCondition(object pObject)
        {
            // A null reference value becomes an empty string, so a condition built with null acts
            // as a string condition; for example Contains with a null value matches every string,
            // because every string contains "".
            object oValue1 = (m_oValue == null) ? string.Empty : m_oValue;
            // A null candidate also becomes an empty string, so against a value of "abc" it fails
            // Equals and passes NotEquals.
            object oValue2 = (pObject == null) ? string.Empty : pObject;

            // The branch is chosen by the stored value's type only; if the candidate has a
            // different type, control falls through to the final false unless a mixed case below
            // applies.
            if (oValue1 is string)
            {
                if (oValue2 is string)
                {
                    string strValue1 = oValue1 as string;
                    string strValue2 = oValue2 as string;
                    bool bResult = false;
                    switch(m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:
                            // The candidate is the string being searched and the stored value is
                            // the text searched for; with value "ab" and candidate "xabc",
                            // Contains is true and BeginsWith is false. Equals and Contains are
                            // ordinal and case-sensitive.
                            bResult = (strValue2.Equals(strValue1));
                            break;
                        case MarkupFilterTestEnum.NotEquals:
                            bResult = !(strValue2.Equals(strValue1));
                            break;
                        case MarkupFilterTestEnum.Contains:
                            bResult = strValue2.Contains(strValue1);
                            break;
                        case MarkupFilterTestEnum.NotContains:
                            bResult = !strValue2.Contains(strValue1);
                            break;
                        case MarkupFilterTestEnum.BeginsWith:
                            // The single-argument StartsWith and EndsWith overloads use
                            // culture-sensitive comparison, unlike Equals and Contains above.
                            bResult = strValue2.StartsWith(strValue1);
                            break;
                        case MarkupFilterTestEnum.NotBeginsWith:
                            bResult = !strValue2.StartsWith(strValue1);
                            break;
                        case MarkupFilterTestEnum.EndsWith:
                            bResult = strValue2.EndsWith(strValue1);
                            break;
                        case MarkupFilterTestEnum.NotEndsWith:
                            bResult = !strValue2.EndsWith(strValue1);
                            break;
                        // Any other test kind leaves bResult false, so the condition never
                        // matches.
                        default:
                            break;
                    }
                    return bResult;
                }
                else if (oValue2 is IOCGroup && m_eTest == MarkupFilterTestEnum.NotEquals)
                {
                    return true;
                }
            }
            else if (oValue1 is bool)
            {
                if (oValue2 is bool)
                {
                    bool bValue1 = (bool)oValue1;
                    bool bValue2 = (bool)oValue2; 
                    bool bResult = false;
                    // Booleans, dates, colors, decimals and groups support only Equals and
                    // NotEquals; the text tests such as Contains return false for them.
                    switch(m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:
                            bResult = (bValue1 == bValue2);
                            break;
                        case MarkupFilterTestEnum.NotEquals:
                            bResult = !(bValue1 == bValue2);
                            break;
                        default:
                            break;
                    }
                    return bResult;
                }
            }
            else if (oValue1 is DateTime)
            {
                if (oValue2 is DateTime)
                {
                    DateTime dt1 = (DateTime)oValue1;
                    DateTime dt2 = (DateTime)oValue2;
                    bool bResult = false;
                    switch(m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:
                            // Dates are compared through their short date strings in the current
                            // culture, so the time of day is ignored; 10:00 and 23:59 on the same
                            // day count as Equal.
                            bResult = dt1.ToShortDateString().Equals(dt2.ToShortDateString());
                            break;
                        case MarkupFilterTestEnum.NotEquals:
                            bResult = !dt1.ToShortDateString().Equals(dt2.ToShortDateString());
                            break;
                        default:
                            break;
                    }
                    return bResult;
                }
            }
            else if (oValue1 is Color)
            {
                if (oValue2 is Color)
                {
                    // Comparing the packed ARGB integers treats a named color and an ARGB-built
                    // color with the same components as equal, which Color.Equals would not.
                    int iColorValue1 = ((Color)oValue1).ToArgb();
                    int iColorValue2 = ((Color)oValue2).ToArgb();
                    bool bResult = false;
                    switch(m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:
                            bResult = (iColorValue1 == iColorValue2);
                            break;
                        case MarkupFilterTestEnum.NotEquals:
                            bResult = !(iColorValue1 == iColorValue2);
                            break;
                        default:
                            break;
                    }
                    return bResult;
                }
            }
            else if (oValue1 is decimal)
            {
                if (oValue2 is decimal)
                {
                    decimal decimalValue1 = (decimal)oValue1;
                    decimal decimalValue2 = (decimal)oValue2;
                    bool bResult = false;
                    switch(m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:
                            // Decimal equality compares numeric value, so 1.0m and 1.00m are equal
                            // despite their different scale.
                            bResult = (decimalValue1 == decimalValue2);
                            break;
                        case MarkupFilterTestEnum.NotEquals:
                            bResult = (decimalValue1 != decimalValue2);
                            break;
                        default:
                            break;
                    }
                    return bResult;
                }
            }
            else if (oValue1 is IOCGroup)
            {
                if (oValue2 is IOCGroup)
                {
                    IOCGroup iOptionalContentGroup1 = oValue1 as IOCGroup;
                    IOCGroup iOptionalContentGroup2 = oValue2 as IOCGroup;
                    bool bResult = false;
                    switch (m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:
                            // The result depends on how the group type implements Equals, which
                            // may be reference equality.
                            bResult = iOptionalContentGroup1.Equals(iOptionalContentGroup2);
                            break;
                        case MarkupFilterTestEnum.NotEquals:
                            bResult = !iOptionalContentGroup1.Equals(iOptionalContentGroup2);
                            break;
                        default:
                            break;
                    }
                    return bResult;
                }
                else if (oValue2 is string && m_eTest == MarkupFilterTestEnum.NotEquals)
                {
                    return true;
                }
            }
            // This is reached for mismatched types without a special case and for stored types not
            // listed above, such as an int value, which therefore never matches.
            return false;
        }
    }

}
