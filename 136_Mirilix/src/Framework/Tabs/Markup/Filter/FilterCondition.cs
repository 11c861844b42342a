/*
 * Holds one test paired with a reference value and decides whether a given object passes it.
 * MatchCondition first replaces null with an empty string on both sides. It then picks a branch by
 * the runtime type of the stored value and compares only when the object has that same type.
 * Strings support all eight tests, while bool, DateTime, BBColor, decimal and IOCGroup support
 * only Equals and NotEquals, and any other test on them yields false. A string paired with an
 * IOCGroup, in either order, matches only for NotEquals; every other type mismatch yields false.
 */
using System;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.OptionalContent;

namespace Mirilix.Framework.Tabs.Markup.Filter
{
    class FilterCondition
    {
        /// <summary>
        /// Test and value are stored as given and never change afterwards; a null value is kept and
        /// is only replaced by an empty string at match time.
        /// </summary>
        public FilterCondition(MarkupFilterTestEnum pTest, object pValue)
        {
            m_eTest = pTest;
            m_oValue = pValue;
        }

        public MarkupFilterTestEnum Test { get { return m_eTest; } }
        public object Value { get { return m_oValue; } }
        public bool MatchCondition(object pObject)
        {
            // Because null becomes an empty string, a null value tested against a null object
            // takes the string branch: Equals, Contains, BeginsWith and EndsWith all give true,
            // and their negations give false. Likewise a null value with Contains matches any
            // string, since every string contains the empty string.
            object tvalue = m_oValue ?? string.Empty;
            object testObject = pObject ?? string.Empty;

            if (tvalue is string)
            {
                if (testObject is string)
                {
                    var sValue = tvalue as string;
                    var sObject = testObject as string;

                    bool myResult = false;
                    // All string tests are case-sensitive, and Equals and Contains compare
                    // ordinally; for example, the value Rev with BeginsWith matches Revision but
                    // not revision.
                    switch (m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:
                            myResult = sObject.Equals(sValue);
                            break;
                        case MarkupFilterTestEnum.NotEquals:
                            myResult = !sObject.Equals(sValue);
                            break;
                        case MarkupFilterTestEnum.Contains:
                            myResult = sObject.Contains(sValue);
                            break;
                        case MarkupFilterTestEnum.NotContains:
                            myResult = !sObject.Contains(sValue);
                            break;
                        case MarkupFilterTestEnum.BeginsWith:
                            myResult = sObject.StartsWith(sValue);
                            break;
                        case MarkupFilterTestEnum.NotBeginsWith:
                            myResult = !sObject.StartsWith(sValue);
                            break;
                        case MarkupFilterTestEnum.EndsWith:
                            myResult = sObject.EndsWith(sValue);
                            break;
                        case MarkupFilterTestEnum.NotEndsWith:
                            myResult = !sObject.EndsWith(sValue);
                            break;
                    }
                    return myResult;
                }
                else if (testObject is IOCGroup)
                {
                    // An IOCGroup never equals a string, so only NotEquals succeeds here; any
                    // other test falls through to the final false.
                    if (m_eTest == MarkupFilterTestEnum.NotEquals)
                        return true;
                }
            }
            else if (tvalue is bool)
            {
                if (testObject is bool)
                {
                    bool cValue = (bool)tvalue;
                    bool cObject = (bool)testObject;

                    bool bResult = false;
                    switch (m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:
                            bResult = cObject == cValue;
                            break;
                        case MarkupFilterTestEnum.NotEquals:
                            bResult = !(cObject == cValue);
                            break;
                    }
                    return bResult;
                }
            }
            else if (tvalue is DateTime)
            {
                if (testObject is DateTime)
                {
                    DateTime cValue = (DateTime)tvalue;
                    DateTime cObject = (DateTime)testObject;

                    bool bResult = false;
                    switch (m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:
                            // Dates are compared by their short date text in the current culture,
                            // so the time of day is ignored: 9:00 and 17:30 on the same day count
                            // as equal.
                            bResult = cObject.ToShortDateString().Equals(cValue.ToShortDateString());
                            break;
                        case MarkupFilterTestEnum.NotEquals:
                            bResult = !cObject.ToShortDateString().Equals(cValue.ToShortDateString());
                            break;
                    }
                    return bResult;
                }
            }
            else if (tvalue is BBColor)
            {
                if (testObject is BBColor)
                {
                    BBColor cValueOrigin = (BBColor)tvalue;
                    // Colors are compared as the integers returned by ToArgb, not as BBColor
                    // objects.
                    int cValue = cValueOrigin.ToArgb();
                    int cObject = ((BBColor)testObject).ToArgb();

                    bool bResult = false;
                    switch (m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:
                            bResult = cObject == cValue;
                            break;
                        case MarkupFilterTestEnum.NotEquals:
                            bResult = !(cObject == cValue);
                            break;
                    }
                    return bResult;
                }
            }
            else if (tvalue is decimal)
            {
                if (testObject is decimal)
                {
                    decimal cValue = (decimal)tvalue;
                    decimal cObject = (decimal)testObject;

                    bool bResult = false;
                    switch (m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:
                            // Decimal equality ignores scale, so 1.0 and 1.00 are equal.
                            bResult = cObject == cValue;
                            break;
                        case MarkupFilterTestEnum.NotEquals:
                            bResult = !(cObject == cValue);
                            break;
                    }
                    return bResult;
                }
            }
            else if (tvalue is IOCGroup)
            {
                if (testObject is IOCGroup)
                {
                    var ocGroup1 = tvalue as IOCGroup;
                    var ocGroup2 = testObject as IOCGroup;

                    bool bResult = false;
                    switch (m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:
                            // Whether two groups are equal rests on the Equals of the stored
                            // group's runtime type.
                            bResult = ocGroup1.Equals(ocGroup2);
                            break;
                        case MarkupFilterTestEnum.NotEquals:
                            bResult = !ocGroup1.Equals(ocGroup2);
                            break;
                    }
                    return bResult;
                }
                else if (testObject is string)
                {
                    if (m_eTest == MarkupFilterTestEnum.NotEquals)
                        return true;
                }
            }

            // This line is reached for type mismatches other than the string/IOCGroup NotEquals
            // case, and for stored values of any type not handled above.
            return false;
        }

        protected MarkupFilterTestEnum m_eTest;
        protected object m_oValue;
    }
}
