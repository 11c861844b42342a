/*
 * Combines a list of FilterAndCondition entries to decide whether an object is rejected, and
 * converts filter tests to and from their localized resource strings. Filter walks the list in
 * order and stops at the first entry whose MatchCondition fails. The two static methods map the
 * same eight tests to eight resource strings and fall back to Equals for anything unknown.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Framework.Tabs.Markup.Filter
{
    class MarkupFilter
    {
        private List<FilterAndCondition> m_listAndConditions;
        /// <summary>
        /// The filter starts with exactly one entry that tests Equals against pValue.
        /// </summary>
        public MarkupFilter(object pValue)
        {
            m_listAndConditions = new List<FilterAndCondition>();
            var c1 = new FilterAndCondition(MarkupFilterTestEnum.Equals, pValue);
            m_listAndConditions.Add(c1);
        }

        /// <summary>
        /// The filter starts empty, and until AddCondition is called, Filter returns false for
        /// every object.
        /// </summary>
        public MarkupFilter()
        {
            m_listAndConditions = new List<FilterAndCondition>();
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers can add or remove entries without
        /// going through AddCondition.
        /// </summary>
        public List<FilterAndCondition> AndConditions
        {
            get { return m_listAndConditions; }
        }

        public void AddCondition(FilterAndCondition pAndCondition)
        {
            m_listAndConditions.Add(pAndCondition);
        }

        /// <summary>
        /// Returns true as soon as any entry fails to match, skipping the later entries, and
        /// returns false only when every entry matches. An empty list also gives false.
        /// </summary>
        public bool Filter(object pObject)
        {
            if (m_listAndConditions.Count == 0)
                return false;

            foreach (var andCondition in m_listAndConditions)
            {
                bool matchAndCondition = andCondition.MatchCondition(pObject);
                if (matchAndCondition == false)
                    return true;
            }

            return false;
        }

        public bool IsBasic
        {
            // True only for a single entry that itself reports IsBasic; an empty filter, or one
            // with two or more entries, gives false.
            get { return (m_listAndConditions.Count == 1) && (m_listAndConditions[0].IsBasic); }
        }

        public static string MarkupFilterTestToString(MarkupFilterTestEnum pTest)
        {
            switch (pTest)
            {
                case MarkupFilterTestEnum.Equals:
                    return Properties.Resources.StrFilterEquals;
                case MarkupFilterTestEnum.NotEquals:
                    return Properties.Resources.StrFilterNotEquals;
                case MarkupFilterTestEnum.Contains:
                    return Properties.Resources.StrFilterContains;
                case MarkupFilterTestEnum.NotContains:
                    return Properties.Resources.StrFilterNotContains;
                case MarkupFilterTestEnum.BeginsWith:
                    return Properties.Resources.StrFilterBeginsWith;
                case MarkupFilterTestEnum.NotBeginsWith:
                    return Properties.Resources.StrFilterNotBeginsWith;
                case MarkupFilterTestEnum.EndsWith:
                    return Properties.Resources.StrFilterEndsWith;
                case MarkupFilterTestEnum.NotEndsWith:
                    return Properties.Resources.StrFilterNotEndsWith;
            }
            // Values outside the eight listed tests fall back to the Equals text.
            return Properties.Resources.StrFilterEquals;
        }

        public static MarkupFilterTestEnum MarkupFilterStringToTest(string pTest)
        {
            // Matching is exact string equality against the same resource strings, so text
            // produced by MarkupFilterTestToString maps back to the same test, provided the eight
            // strings differ from one another.
            if (pTest == Properties.Resources.StrFilterEquals)
                return MarkupFilterTestEnum.Equals;
            else if (pTest == Properties.Resources.StrFilterNotEquals)
                return MarkupFilterTestEnum.NotEquals;
            else if (pTest == Properties.Resources.StrFilterContains)
                return MarkupFilterTestEnum.Contains;
            else if (pTest == Properties.Resources.StrFilterNotContains)
                return MarkupFilterTestEnum.NotContains;
            else if (pTest == Properties.Resources.StrFilterBeginsWith)
                return MarkupFilterTestEnum.BeginsWith;
            else if (pTest == Properties.Resources.StrFilterNotBeginsWith)
                return MarkupFilterTestEnum.NotBeginsWith;
            else if (pTest == Properties.Resources.StrFilterEndsWith)
                return MarkupFilterTestEnum.EndsWith;
            else if (pTest == Properties.Resources.StrFilterNotEndsWith)
                return MarkupFilterTestEnum.NotEndsWith;
            // Any text that matches none of the strings, null included, yields Equals.
            return MarkupFilterTestEnum.Equals;
        }
    }
}
