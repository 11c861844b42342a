/*
 * Decides whether one markup property value passes a single filter test by pairing a
 * MarkupFilterTestEnum with a filter value held as a plain object. MatchCondition branches first
 * on the runtime type of the filter value, then on the type of the candidate value, then on the
 * test. Any combination of types or tests it does not handle ends in false. Date filters are
 * turned into a lower-bound day through DateRangeValue, and the static IsFilterValueBlank decides
 * separately whether a filter value counts as empty.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.Annotations.Measurements;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa.OptionalContent;
using DradeZa.Util;
using Newtonsoft.Json;
using System;

namespace Mirilix.Core.Application.MarkupList.Filter
{
    /// <summary>
    /// Only Test and Value have public getters without JsonIgnore, so with Newtonsoft.Json's
    /// default property serialization they are the members written out. The derived date properties
    /// are recomputed on read instead.
    /// </summary>
    public class FilterCondition
    {
        /// <summary>
        /// The PastNDays members carry their day count as their number, but DateRangeValue does not
        /// use that number. It maps each member explicitly, and the members from 100 upward reach
        /// its default branch.
        /// </summary>
        public enum DateRangeEnum
        {
            /// <summary>
            /// DateRangeValue maps None to DateTime.MinValue, so a GreaterThanOrEqual test against
            /// it accepts every date. Blank shares the value 0, so the two cannot be told apart at
            /// runtime.
            /// </summary>
            None = 0,

            Today = 1,
            Past2Days = 2,
            Past7Days = 7,
            Past14Days = 14,
            Past30Days = 30,

            // Not in Revu - Used for Response Manager MarkupList Filter
            DateIs = 100,
            DateIsNot = 101,
            BeforeDate = 102,
            AfterDate = 103,
            HasDate = 104,
            /// <summary>
            /// MatchCondition accepts any DateTime candidate for AllDates before the test is even
            /// looked at.
            /// </summary>
            AllDates = 105,

            // No date: the range of None, which stands for DateTime.MinValue
            Blank = None
        }

        /// <summary>
        /// The comparison to apply. For the ordered numeric tests the candidate is the left
        /// operand, so GreaterThan means the candidate is greater than the filter value.
        /// </summary>
        protected MarkupFilterTestEnum m_eTest;
        /// <summary>
        /// The filter value, of any type MatchCondition recognises: string, bool, DateRangeEnum,
        /// DateTime, BBColor, int, float, double, decimal, IOCGroup, DecimalValue, SlopeValue or an
        /// IDecimalFilterValue wrapper. It may also be null, which is matched as an empty string.
        /// </summary>
        protected object m_oValue;

        /// <summary>
        /// Both arguments are stored unchecked. A test that makes no sense for the value's type is
        /// not rejected here; MatchCondition simply returns false for it.
        /// </summary>
        public FilterCondition(MarkupFilterTestEnum pTest, object pValue)
        {
            m_eTest = pTest;
            m_oValue = pValue;
        }

        public MarkupFilterTestEnum Test
        {
            get { return m_eTest; }
        }
        public object Value
        {
            get { return m_oValue; }
        }

        /// <summary>Get the minimum DateTime corresponding to the value of this filter</summary>
        [JsonIgnore]
        public DateTime DateRangeValue
        {
            // Returns a midnight-based lower bound. For example, if today is day D, Past7Days
            // gives D minus 7 days at 00:00 and Today gives D itself.
            get
            {
                object oValue = m_oValue;
                // The enum path maps each member to a bound, while the DateTime path only passes
                // MinValue through.
                if ((oValue is FilterCondition.DateRangeEnum))
                {
                    switch ((FilterCondition.DateRangeEnum)oValue)
                    {
                        case FilterCondition.DateRangeEnum.None:            return DateTime.MinValue;
                        case FilterCondition.DateRangeEnum.Today:           return DateTime.Today;
                        case FilterCondition.DateRangeEnum.Past2Days:       return DateTime.Today.AddDays(-2);
                        case FilterCondition.DateRangeEnum.Past7Days:       return DateTime.Today.AddDays(-7);
                        case FilterCondition.DateRangeEnum.Past14Days:      return DateTime.Today.AddDays(-14);
                        case FilterCondition.DateRangeEnum.Past30Days:      return DateTime.Today.AddDays(-30);
                        // DateIs, DateIsNot, BeforeDate, AfterDate, HasDate and AllDates all land
                        // here and yield today.
                        default:                                            return DateTime.Today;
                    }
                }
                else if (oValue is DateTime)
                {
                    // A DateTime filter value other than MinValue is not returned. It falls
                    // through to the final return of today.
                    DateTime fDate = (DateTime)oValue;
                    if (fDate == DateTime.MinValue)
                        return fDate;
                }

                return DateTime.Today;
            }
        }

        [JsonIgnore]
        public bool IsDate
        {
            get
            {
                // A null value is neither type, so a condition with no value is not a date
                // condition.
                return m_oValue is FilterCondition.DateRangeEnum || m_oValue is DateTime;
            }
        }

        /// <summary>
        /// True if this condition is a simple "has date" or "has no date" condition.
        /// </summary>
        [JsonIgnore]
        public bool IsBasicDate
        {
            get
            {
                // Any DateRangeEnum member counts here, not only None, as long as the test is
                // GreaterThanOrEqual.
                if (m_eTest == MarkupFilterTestEnum.GreaterThanOrEqual && m_oValue is FilterCondition.DateRangeEnum)
                    return true;

                // deal with the situation where a filter was saved as MinValue
                if (m_eTest == MarkupFilterTestEnum.Equals && m_oValue is DateTime && (DateTime)m_oValue == DateTime.MinValue)
                    return true;

                return false;
            }
        }

        // Anything made up of only zeros and the associated number separator is considered "0"
        private static bool IsNumericStringZeroOrEmpty(string pString)
        {
            // Removes the decimal separator of PDFUtil.NFI and every '0'; the string is zero or
            // empty when nothing is left. With '.' as separator, "0.00" and "" pass, while "0.10"
            // leaves "1" and "-0" leaves "-", so both fail. pString must not be null, because
            // Replace is called on it.
            return pString.Replace(PDFUtil.NFI.NumberDecimalSeparator, "").Replace("0", "").Length == 0;
        }

        /// <summary>
        /// Returns true when pObject, the candidate taken from a markup, passes this condition's
        /// test against the stored filter value. Every branch returns its own result, and any type
        /// or test that is not handled reaches the false at the end.
        /// </summary>
        public bool MatchCondition(object pObject)
        {
            object oMyValue;
            // A wrapped value is unwrapped and then goes through the same type dispatch. Its
            // result is not null-coalesced, so a null from GetValue matches no branch and ends in
            // false.
            var decimalValue = m_oValue as IDecimalFilterValue;
            if (decimalValue != null)
            {
                oMyValue = decimalValue.GetValue();
            }
            else
            {
                // A null filter becomes "", so it takes the string path. For example, Contains
                // with a null filter matches every string candidate.
                oMyValue = m_oValue ?? string.Empty;
            }

            // A null candidate becomes "" as well, so string tests run against the empty string
            // instead of failing on null.
            object oOtherValue = pObject ?? string.Empty;

            if (oMyValue is string)
            {
                if (oOtherValue is string)
                {
                    string tMyValue = oMyValue as string;
                    string tOtherValue = oOtherValue as string;

                    bool bRet = false;

                    switch (m_eTest)
                    {
                        // The candidate is the receiver and the filter text is the argument, so
                        // Contains asks whether the markup text includes the filter text. Equals
                        // and Contains are ordinal and case-sensitive, while single-argument
                        // StartsWith and EndsWith use the current culture. Ordered tests leave
                        // bRet false.
                        case MarkupFilterTestEnum.Equals:           bRet = tOtherValue.Equals(tMyValue);                            break;
                        case MarkupFilterTestEnum.NotEquals:        bRet = !tOtherValue.Equals(tMyValue);                           break;
                        case MarkupFilterTestEnum.Contains:         bRet = tOtherValue.Contains(tMyValue);                          break;
                        case MarkupFilterTestEnum.NotContains:      bRet = !tOtherValue.Contains(tMyValue);                         break;
                        case MarkupFilterTestEnum.BeginsWith:       bRet = tOtherValue.StartsWith(tMyValue);                        break;
                        case MarkupFilterTestEnum.NotBeginsWith:    bRet = !tOtherValue.StartsWith(tMyValue);                       break;
                        case MarkupFilterTestEnum.EndsWith:         bRet = tOtherValue.EndsWith(tMyValue);                          break;
                        case MarkupFilterTestEnum.NotEndsWith:      bRet = !tOtherValue.EndsWith(tMyValue);                         break;
                    }

                    return bRet;
                }
                else if (oOtherValue is IOCGroup)
                {
                    // A layer-group candidate is matched by its ToString text against the filter
                    // string. Only Equals and NotEquals are handled.
                    string tMyValue = oMyValue as string;
                    IOCGroup fOtherValue = oOtherValue as IOCGroup;

                    bool bRet = false;
                    switch (m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:           bRet = tMyValue.Equals(fOtherValue.ToString()); break;
                        case MarkupFilterTestEnum.NotEquals:        bRet = !tMyValue.Equals(fOtherValue.ToString()); break;
                    }

                    return bRet;
                }
                else if (oOtherValue is decimal)
                {
                    // A decimal candidate against a string filter fails every test when it is
                    // zero. When it is non-zero, Equals is false and NotEquals is true, and any
                    // other test reaches the final false.
                    decimal? decNumber = oOtherValue as decimal?;
                    decimal decDefault = default(decimal);
                    if (decNumber == decDefault && decNumber != null)
                    {
                        return false;
                    }

                    switch (m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:           return false;
                        case MarkupFilterTestEnum.NotEquals:        return true;
                    }
                }
                else if (oOtherValue is DecimalValue && (oOtherValue as DecimalValue).NumericValue == 0)
                {
                    // Reached only for a DecimalValue candidate whose NumericValue is 0. With a
                    // null or "" filter, Equals is true and NotEquals is false. Non-zero
                    // DecimalValue candidates against a string filter go on to the final false.
                    var valueString = oMyValue as string;
                    switch (m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:
                            // If equals 0, make sure filter value is not empty string
                            return String.IsNullOrEmpty(valueString);
                        case MarkupFilterTestEnum.NotEquals:
                            // if not equals 0, make sure filter value is not empty string
                            return !String.IsNullOrEmpty(valueString);
                    }
                }
            }
            else if (oMyValue is bool)
            {
                if (oOtherValue is bool)
                {
                    // Booleans support only Equals and NotEquals, and a non-bool candidate reaches
                    // the final false.
                    bool bMyValue = (bool)oMyValue;
                    bool bOtherValue = (bool)oOtherValue;

                    bool bRet = false;

                    switch (m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals: bRet = bMyValue == bOtherValue; break;
                        case MarkupFilterTestEnum.NotEquals: bRet = bMyValue != bOtherValue; break;
                    }

                    return bRet;
                }
            }
            else if (oMyValue is DateRangeEnum)
            {
                if (oOtherValue is DateRangeEnum)
                {
                    // Two range members are compared for identity, whatever the test.
                    return (DateRangeEnum)oMyValue == (DateRangeEnum)oOtherValue;
                }
                else if (oOtherValue is DateTime)
                {
                    // AllDates takes every dated markup, whatever the test.
                    if ((DateRangeEnum)oMyValue == DateRangeEnum.AllDates)
                    {
                        return true;
                    }

                    // The filter becomes a lower-bound day, and each test compares whole days. For
                    // example, with Past7Days and today D the bound is D-7, so a candidate on D-3
                    // passes GreaterThanOrEqual because D-7 <= D-3.
                    DateTime myValue = this.DateRangeValue;
                    DateTime oOtherDate = (DateTime)oOtherValue;

                    bool ret = false;

                    switch (m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals: ret = myValue.Date == oOtherDate.Date; break;
                        case MarkupFilterTestEnum.NotEquals: ret = myValue.Date != oOtherDate.Date; break;
                        case MarkupFilterTestEnum.GreaterThanOrEqual: ret = myValue.Date <= oOtherDate.Date; break;
                        // DateInRange also requires the candidate to be no later than today, so
                        // future-dated markups are excluded, which GreaterThanOrEqual does not do.
                        case MarkupFilterTestEnum.DateInRange: ret = myValue.Date <= oOtherDate.Date && oOtherDate.Date <= DateTime.Today; break;
                        case MarkupFilterTestEnum.GreaterThan: ret = myValue.Date < oOtherDate.Date; break;
                        // LessThanOrEqual and LessThan hold when the candidate falls on or before,
                        // or strictly before, the bound day.
                        case MarkupFilterTestEnum.LessThanOrEqual: ret = myValue.Date >= oOtherDate.Date; break;
                        case MarkupFilterTestEnum.LessThan: ret = myValue.Date > oOtherDate.Date; break;
                    }

                    return ret;
                }
            }
            else if (oMyValue is DateTime)
            {
                if (oOtherValue is DateTime)
                {
                    // Time of day is dropped on both sides by .Date. GreaterThanOrEqual holds when
                    // the candidate day is on or after the filter day. DateInRange is not handled
                    // for a DateTime filter and yields false.
                    DateTime datMyValue = (DateTime)oMyValue;
                    DateTime datOtherDate = (DateTime)oOtherValue;

                    bool ret = false;

                    switch (m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals: ret = datMyValue.Date == datOtherDate.Date; break;
                        case MarkupFilterTestEnum.NotEquals: ret = datMyValue.Date != datOtherDate.Date; break;
                        case MarkupFilterTestEnum.GreaterThanOrEqual: ret = datMyValue.Date <= datOtherDate.Date; break;
                        case MarkupFilterTestEnum.GreaterThan: ret = datMyValue.Date < datOtherDate.Date; break;
                        case MarkupFilterTestEnum.LessThanOrEqual: ret = datMyValue.Date >= datOtherDate.Date; break;
                        case MarkupFilterTestEnum.LessThan: ret = datMyValue.Date > datOtherDate.Date; break;
                    }

                    return ret;
                }
            }
            else if (oMyValue is BBColor)
            {
                if (oOtherValue is BBColor)
                {
                    // Colours are compared by the integer ToArgb returns, so only exact Equals and
                    // NotEquals are possible.
                    int iMyValue = ((BBColor)oMyValue).ToArgb();
                    int iOtherValue = ((BBColor)oOtherValue).ToArgb();


                    bool bRet = false;

                    switch (m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals: bRet = iMyValue == iOtherValue; break;
                        case MarkupFilterTestEnum.NotEquals: bRet = iMyValue != iOtherValue; break;
                    }

                    return bRet;
                }
            }
            else if (oMyValue is int)
            {
                if (oOtherValue is int)
                {
                    // The candidate is the left operand. For example, with filter 5 and candidate
                    // 7, GreaterThan and GreaterThanOrEqual are true, while LessThan is false.
                    int iMyValue = (int)oMyValue;
                    int iOtherValue = (int)oOtherValue;

                    bool bRet = false;

                    switch (m_eTest)
                    {
                        case MarkupFilterTestEnum.Equals:               bRet = (iMyValue == iOtherValue);           break;
                        case MarkupFilterTestEnum.NotEquals:            bRet = (iMyValue != iOtherValue);           break;
                        case MarkupFilterTestEnum.GreaterThan:          bRet = (iOtherValue > iMyValue);            break;
                        case MarkupFilterTestEnum.LessThan:             bRet = (iOtherValue < iMyValue);            break;
                        case MarkupFilterTestEnum.GreaterThanOrEqual:   bRet = (iOtherValue >= iMyValue);           break;
                        case MarkupFilterTestEnum.LessThanOrEqual:      bRet = (iOtherValue <= iMyValue);           break;
                    }

                    return bRet;
                }
            }
            else
            {
                if (oMyValue is float)
                {
                    if (oOtherValue is float)
                    {
                        // Both nullables hold values here because the type checks passed. With
                        // float semantics a NaN makes every test false except NotEquals.
                        float? fMyValue = oMyValue as float?;
                        float? fOtherValue = oOtherValue as float?;

                        bool bRet = false;

                        switch (m_eTest)
                        {
                            case MarkupFilterTestEnum.Equals: bRet = (fOtherValue == fMyValue); break;
                            case MarkupFilterTestEnum.GreaterThan: bRet = fOtherValue > fMyValue; break;
                            case MarkupFilterTestEnum.GreaterThanOrEqual: bRet = (fOtherValue >= fMyValue); break;
                            case MarkupFilterTestEnum.LessThan: bRet = fOtherValue < fMyValue; break;
                            case MarkupFilterTestEnum.LessThanOrEqual: bRet = (fOtherValue <= fMyValue); break;
                            case MarkupFilterTestEnum.NotEquals: bRet = (fOtherValue != fMyValue); break;
                        }

                        return bRet;
                    }
                    else if (oOtherValue is int)
                    {
                        float? fMyValue = oMyValue as float?;
                        int? iOtherValue = oOtherValue as int?;

                        bool bRet = false;

                        switch (m_eTest)
                        {
                            // The int candidate is converted to float before comparing, so values
                            // beyond 2^24 round. For example, 16777217 becomes 16777216 and Equals
                            // a float filter of 16777216.
                            case MarkupFilterTestEnum.Equals: bRet = ((float?)iOtherValue == fMyValue); break;
                            case MarkupFilterTestEnum.GreaterThan: bRet = (float?)iOtherValue > fMyValue; break;
                            case MarkupFilterTestEnum.GreaterThanOrEqual: bRet = ((float?)iOtherValue >= fMyValue); break;
                            case MarkupFilterTestEnum.LessThan: bRet = (float?)iOtherValue < fMyValue; break;
                            case MarkupFilterTestEnum.LessThanOrEqual: bRet = ((float?)iOtherValue <= fMyValue); break;
                            case MarkupFilterTestEnum.NotEquals: bRet = ((float?)iOtherValue != fMyValue); break;
                        }
                        return bRet;
                    }
                    else if (oOtherValue is double)
                    {
                        float? fMyValue = oMyValue as float?;
                        double? dOtherValue = oOtherValue as double?;

                        bool bRet = false;

                        switch (m_eTest)
                        {
                            // The float filter is widened to double. 0.1f becomes about
                            // 0.100000001490116, so it does not Equal a double candidate of 0.1.
                            case MarkupFilterTestEnum.Equals: bRet = (dOtherValue == (double?)fMyValue); break;
                            case MarkupFilterTestEnum.GreaterThan: bRet = dOtherValue > (double?)fMyValue; break;
                            case MarkupFilterTestEnum.GreaterThanOrEqual: bRet = (dOtherValue >= (double?)fMyValue); break;
                            case MarkupFilterTestEnum.LessThan: bRet = dOtherValue < (double?)fMyValue; break;
                            case MarkupFilterTestEnum.LessThanOrEqual: bRet = (dOtherValue <= (double?)fMyValue); break;
                            case MarkupFilterTestEnum.NotEquals: bRet = (dOtherValue != (double?)fMyValue); break;
                        }

                        return bRet;
                    }
                    else if (oOtherValue is DecimalValue)
                    {
                        // A DecimalValue candidate is compared through its float NumericValue.
                        // Only Equals and NotEquals are handled against a float filter.
                        float fOtherValue = (oOtherValue as DecimalValue).NumericValue;

                        float? fMyValue = oMyValue as float?;

                        bool bRet = false;

                        switch (m_eTest)
                        {
                            case MarkupFilterTestEnum.Equals: bRet = ((float)fOtherValue == fMyValue); break;
                            case MarkupFilterTestEnum.NotEquals: bRet = ((float)fOtherValue != fMyValue); break;
                        }

                        return bRet;
                    }
                    else if (oOtherValue is decimal)
                    {
                        float? fMyValue = oMyValue as float?;
                        // The decimal candidate is narrowed to float, so its precision beyond
                        // float is lost before the comparison. Because of the type check above,
                        // .Value cannot be empty here.
                        decimal? decNumber = (decimal?)oOtherValue;
                        
                        float fOtherValue = (float)decNumber.Value;

                        bool bRet = false;

                        switch (m_eTest)
                        {
                            case MarkupFilterTestEnum.Equals:               bRet = ((float)fOtherValue == fMyValue);     break;
                            case MarkupFilterTestEnum.GreaterThan:          bRet = (float)fOtherValue > fMyValue;        break;
                            case MarkupFilterTestEnum.GreaterThanOrEqual:   bRet = ((float)fOtherValue >= fMyValue);     break;
                            case MarkupFilterTestEnum.LessThan:             bRet = (float)fOtherValue < fMyValue;        break;
                            case MarkupFilterTestEnum.LessThanOrEqual:      bRet = ((float)fOtherValue <= fMyValue);     break;
                            case MarkupFilterTestEnum.NotEquals:            bRet = ((float)fOtherValue != fMyValue);     break;
                        }

                        return bRet;
                    }
                }
                else if (oMyValue is double)
                {
                    if (oOtherValue is double)
                    {
                        // A double filter matches only double candidates. Any other candidate type
                        // reaches the final false.
                        double? fMyValue = oMyValue as double?;
                        double? fOtherValue = oOtherValue as double?;

                        bool bRet = false;

                        switch (m_eTest)
                        {
                            case MarkupFilterTestEnum.Equals:               bRet = (fOtherValue == fMyValue);                break;
                            case MarkupFilterTestEnum.GreaterThan:          bRet = fOtherValue > fMyValue;                   break;
                            case MarkupFilterTestEnum.GreaterThanOrEqual:   bRet = (fOtherValue >= fMyValue);                break;
                            case MarkupFilterTestEnum.LessThan:             bRet = fOtherValue < fMyValue;                   break;
                            case MarkupFilterTestEnum.LessThanOrEqual:      bRet = (fOtherValue <= fMyValue);                break;
                            case MarkupFilterTestEnum.NotEquals:            bRet = (fOtherValue != fMyValue);                break;
                        }

                        return bRet;
                    }
                }
                else if (oMyValue is decimal)
                {
                    if (oOtherValue is decimal)
                    {
                        // Decimal comparisons are exact, with the candidate as the left operand.
                        decimal decMyValue = (decimal)oMyValue;
                        decimal decOtherValue = (decimal)oOtherValue;

                        bool bRet = false;
                        switch (m_eTest)
                        {
                            case MarkupFilterTestEnum.Equals:               bRet = (decOtherValue == decMyValue);                break;
                            case MarkupFilterTestEnum.NotEquals:            bRet = (decOtherValue != decMyValue);                break;
                            case MarkupFilterTestEnum.GreaterThan:          bRet = (decOtherValue > decMyValue);                 break;
                            case MarkupFilterTestEnum.LessThan:             bRet = (decOtherValue < decMyValue);                 break;
                            case MarkupFilterTestEnum.GreaterThanOrEqual:   bRet = (decOtherValue >= decMyValue);                break;
                            case MarkupFilterTestEnum.LessThanOrEqual:      bRet = (decOtherValue <= decMyValue);                break;
                        }
                        return bRet;
                    }

                    return false; // handles bad state for unset decimal
                }
                else if (oMyValue is IOCGroup)
                {
                    if (oOtherValue is IOCGroup)
                    {
                        // Group identity is decided by IOCGroup's own Equals. Ordered tests are
                        // not handled and reach the final false.
                        IOCGroup oMyGroup = oMyValue as IOCGroup;
                        IOCGroup oOtherGroup = oOtherValue as IOCGroup;

                        switch (m_eTest)
                        {
                            case MarkupFilterTestEnum.Equals:               return oMyGroup.Equals(oOtherGroup);
                            case MarkupFilterTestEnum.NotEquals:            return !oMyGroup.Equals(oOtherGroup);
                        }
                    }
                    else if (oOtherValue is string)
                    {
                        // A string candidate is compared with the group's ToString text. The
                        // string is passed as an object, so this uses Equals(object).
                        IOCGroup oMyGroup = oMyValue as IOCGroup;

                        switch (m_eTest)
                        {
                            case MarkupFilterTestEnum.Equals:               return oMyGroup.ToString().Equals(oOtherValue);
                            case MarkupFilterTestEnum.NotEquals:            return !oMyGroup.ToString().Equals(oOtherValue);
                        }
                    }
                }
                else if (oMyValue is DecimalValue)
                {
                    if (oOtherValue is DecimalValue)
                    {
                        var myDecimalValue = oMyValue as DecimalValue;
                        var otherDecimalValue = oOtherValue as DecimalValue;

                        bool bRet = false;
                        switch (m_eTest)
                        {
                            case MarkupFilterTestEnum.LessThan:
                            case MarkupFilterTestEnum.LessThanOrEqual:
                            case MarkupFilterTestEnum.GreaterThan:
                            case MarkupFilterTestEnum.GreaterThanOrEqual:
                                // For ordered tests, a zero candidate never matches a non-zero
                                // filter. For example, LessThan 5 rejects a candidate of 0 even
                                // though 0 < 5. When both are zero the comparison proceeds
                                // normally.
                                if (DecimalValueComparator.Equals(otherDecimalValue, DecimalValue.Zero) &&
                                    !DecimalValueComparator.Equals(myDecimalValue, DecimalValue.Zero))
                                {
                                    return false;
                                }
                                break;
                        }

                        switch (m_eTest)
                        {
                            case MarkupFilterTestEnum.Equals:
                                // With a zero filter, Equals is evaluated only if the candidate
                                // text is empty or all zeros and separators. Otherwise bRet stays
                                // false, so a filter of 0 does not match a candidate whose text
                                // is, say, "0.5". The candidate's Text must not be null.
                                if (myDecimalValue.NumericValue != 0 || IsNumericStringZeroOrEmpty(otherDecimalValue.Text))
                                {
                                    bRet = DecimalValueComparator.Equals(otherDecimalValue, myDecimalValue);
                                }
                                break;
                            case MarkupFilterTestEnum.NotEquals:
                                // NotEquals has no zero guard, so it is exactly the negation of
                                // DecimalValueComparator.Equals.
                                bRet = !DecimalValueComparator.Equals(otherDecimalValue, myDecimalValue);
                                break;
                            case MarkupFilterTestEnum.GreaterThan:
                                bRet = DecimalValueComparator.GreaterThan(otherDecimalValue, myDecimalValue);
                                break;
                            case MarkupFilterTestEnum.LessThan:
                                bRet = DecimalValueComparator.LessThan(otherDecimalValue, myDecimalValue);
                                break;
                            case MarkupFilterTestEnum.GreaterThanOrEqual:
                                bRet = DecimalValueComparator.GreaterThanOrEqual(otherDecimalValue, myDecimalValue);
                                break;
                            case MarkupFilterTestEnum.LessThanOrEqual:
                                bRet = DecimalValueComparator.LessThanOrEqual(otherDecimalValue, myDecimalValue);
                                break;
                        }

                        return bRet;
                    }
                    else if (oOtherValue is float)
                    {
                        // Against a float candidate the filter's NumericValue is used directly.
                        // There is no zero guard, unlike the DecimalValue-to-DecimalValue case.
                        float fMyValue = (oMyValue as DecimalValue).NumericValue;
                        float? fOtherValue = oOtherValue as float?;

                        bool bRet = false;
                        switch (m_eTest)
                        {
                            case MarkupFilterTestEnum.Equals:
                                bRet = (fOtherValue == fMyValue);
                                break;
                            case MarkupFilterTestEnum.NotEquals:
                                bRet = (fOtherValue != fMyValue);
                                break;
                            case MarkupFilterTestEnum.GreaterThan:
                                bRet = fOtherValue > fMyValue;
                                break;
                            case MarkupFilterTestEnum.LessThan:
                                bRet = fOtherValue < fMyValue;
                                break;
                            case MarkupFilterTestEnum.GreaterThanOrEqual:
                                bRet = fOtherValue >= fMyValue;
                                break;
                            case MarkupFilterTestEnum.LessThanOrEqual:
                                bRet = fOtherValue <= fMyValue;
                                break;
                        }

                        return bRet;
                    }
                    else if (oOtherValue is decimal)
                    {
                        // The decimal candidate is narrowed to float and compared with the
                        // filter's float NumericValue.
                        float fMyValue = (oMyValue as DecimalValue).NumericValue;
                        decimal? decNumber = (decimal?)oOtherValue;

                        float fOtherValue = (float)decNumber.Value;

                        bool bRet = false;
                        switch (m_eTest)
                        {
                            case MarkupFilterTestEnum.Equals:
                                bRet = (fOtherValue == fMyValue);
                                break;
                            case MarkupFilterTestEnum.NotEquals:
                                bRet = (fOtherValue != fMyValue);
                                break;
                            case MarkupFilterTestEnum.GreaterThan:
                                bRet = fOtherValue > fMyValue;
                                break;
                            case MarkupFilterTestEnum.LessThan:
                                bRet = fOtherValue < fMyValue;
                                break;
                            case MarkupFilterTestEnum.GreaterThanOrEqual:
                                bRet = fOtherValue >= fMyValue;
                                break;
                            case MarkupFilterTestEnum.LessThanOrEqual:
                                bRet = fOtherValue <= fMyValue;
                                break;
                        }
                        return bRet;
                    }
                }
                else if (oMyValue is SlopeValue)
                {
                    if (oOtherValue is SlopeValue)
                    {
                        // Slope type is compared before the numbers. When the types differ, only
                        // NotEquals returns true, and every ordered test returns false.
                        SlopeValue mySlope = oMyValue as SlopeValue;
                        SlopeValue otherSlope = oOtherValue as SlopeValue;

                        // If slope types are different, it's false for ==, and true for !=
                        if (mySlope.SlopeType != otherSlope.SlopeType)
                        {
                            return m_eTest == MarkupFilterTestEnum.NotEquals;
                        }

                        switch (m_eTest)
                        {
                            case MarkupFilterTestEnum.LessThan:
                            case MarkupFilterTestEnum.LessThanOrEqual:
                            case MarkupFilterTestEnum.GreaterThan:
                            case MarkupFilterTestEnum.GreaterThanOrEqual:
                                // This is the same zero guard used for DecimalValue: a zero
                                // candidate slope fails ordered tests against a non-zero filter
                                // slope.
                                if (otherSlope.Slope == 0 && mySlope.Slope != 0)
                                {
                                    return false;
                                }
                                break;
                        }

                        switch (m_eTest)
                        {
                            // Equals and NotEquals use SlopeValue.Equals, while the ordered tests
                            // compare only the Slope numbers, with the candidate as the left
                            // operand.
                            case MarkupFilterTestEnum.Equals: return mySlope.Equals(otherSlope);
                            case MarkupFilterTestEnum.NotEquals: return !mySlope.Equals(otherSlope);
                            case MarkupFilterTestEnum.GreaterThan: return otherSlope.Slope > mySlope.Slope;
                            case MarkupFilterTestEnum.LessThan: return otherSlope.Slope < mySlope.Slope;
                            case MarkupFilterTestEnum.GreaterThanOrEqual: return otherSlope.Slope >= mySlope.Slope;
                            case MarkupFilterTestEnum.LessThanOrEqual: return otherSlope.Slope <= mySlope.Slope;
                        }
                    }
                }
            }

            // Reached by every unhandled combination of filter type, candidate type and test,
            // including a null value from an IDecimalFilterValue wrapper.
            return false;
        }

        /// <summary>
        /// Decides whether a filter value counts as empty. The checks run in order, and each type
        /// check comes before the final ToString test, which would otherwise decide for these
        /// types.
        /// </summary>
        public static bool IsFilterValueBlank(object pFilterValue)
        {
            if (pFilterValue == null)
                return true;

            DecimalValue distance = pFilterValue as DecimalValue;
            if (distance != null)
                return BBMath.IsZero(distance.NumericValue);

            // A plain decimal is never blank, even 0m, whereas a zero float, double, int or
            // DecimalValue is blank.
            if (pFilterValue is decimal)
                return false;

            if (pFilterValue is float)
            {
                float dbl = (float)pFilterValue;
                return BBMath.IsZero(dbl);
            }

            if (pFilterValue is double)
            {
                double dbl = (double)pFilterValue;
                return BBMath.IsZero(dbl);
            }

            SlopeValue slope = pFilterValue as SlopeValue;
            // A slope is blank when its Slope is exactly 0, without a tolerance, whatever its
            // SlopeType.
            if (slope != null)
                return slope.Slope == 0;

            if (pFilterValue is int)
            {
                int i = (int)pFilterValue;
                return i == 0;
            }

            if (pFilterValue is FilterCondition.DateRangeEnum)
            {
                FilterCondition.DateRangeEnum val = (FilterCondition.DateRangeEnum)pFilterValue;
                // Only None is blank, and Blank counts too because it shares the value 0. Today
                // and every other range member are not blank.
                return val == FilterCondition.DateRangeEnum.None;
            }

            // Anything else is blank only if its text is empty or whitespace. For example, "  " is
            // blank, while false gives "False" and is not blank.
            return string.IsNullOrWhiteSpace(pFilterValue.ToString());
        }
    }
}
