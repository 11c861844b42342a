/*
 * Holds a list of filter conditions that together match an object when any one of them matches.
 */
namespace Mirilix.Framework.Tabs.Markup.Filter
{
    using DradeZa;
    using DradeZa.Annotations;
    using System;
    using System.Collections.Generic;

    internal class FilterAndCondition
    {
        private List<FilterCondition> _orConditions;

        /// <summary>
        /// Starts the list with one condition built from the given test and value.
        /// </summary>
        public FilterAndCondition(MarkupFilterTestEnum pTest, object pValue)
        {
            this._orConditions = new List<FilterCondition>();
            FilterCondition item = new FilterCondition(pTest, pValue);
            this._orConditions.Add(item);
        }

        public FilterAndCondition()
        {
            this._orConditions = new List<FilterCondition>();
        }

        /// <summary>
        /// Returns the list itself, so items added through it take part in MatchCondition.
        /// </summary>
        public List<FilterCondition> OrConditions
        {
            get
            {
                return this._orConditions;
            }
        }

        public void AddCondition(FilterCondition pCondition)
        {
            this._orConditions.Add(pCondition);
        }

        /// <summary>
        /// An empty list matches nothing; otherwise the conditions are tried in order and the first
        /// match ends the search.
        /// </summary>
        public bool MatchCondition(object pObject)
        {
            if (this._orConditions.Count == 0)
            {
                return false;
            }
            foreach (FilterCondition condition in this._orConditions)
            {
                if (condition.MatchCondition(pObject))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only for a list holding a single Equals condition.
        /// </summary>
        public bool IsBasic
        {
            get
            {
                return ((this._orConditions.Count == 1) && (this._orConditions[0].Test == MarkupFilterTestEnum.Equals));
            }
        }
    }
}
