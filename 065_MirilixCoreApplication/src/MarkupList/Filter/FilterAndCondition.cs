/*
 * Groups filter conditions into one OR clause, where an object matches when any contained
 * FilterCondition matches it and an empty group matches nothing. Derived flags classify the group
 * as either a list of plain equality tests or a single basic date condition. Equality and hashing
 * compare the conditions by test and value, so two groups can be compared or used as keys.
 */
namespace Mirilix.Core.Application.MarkupList.Filter
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class FilterAndCondition
    {
        /// <summary>
        /// Seeds the group with one condition built from the given test and value.
        /// </summary>
        public FilterAndCondition(MarkupFilterTestEnum pTest, object pValue)
        {
            this.m_oOrConditions = new List<FilterCondition>();
            var oCondition = new FilterCondition(pTest, pValue);
            this.m_oOrConditions.Add(oCondition);
        }

        public FilterAndCondition()
        {
            this.m_oOrConditions = new List<FilterCondition>();
        }

        /// <summary>
        /// Conditions are kept in insertion order, and Equals compares them position by position,
        /// so reordering the same conditions makes two groups unequal.
        /// </summary>
        private List<FilterCondition> m_oOrConditions;

        public List<FilterCondition> OrConditions => this.m_oOrConditions;

        public void AddCondition(FilterCondition pCondition)
        {
            this.m_oOrConditions.Add(pCondition);
        }

        public bool MatchCondition(object pObject)
        {
            // An empty group returns false rather than vacuously matching everything.
            if (this.m_oOrConditions.Count == 0)
            {
                return false;
            }

            // Stops at the first condition that matches, so later conditions are not evaluated
            // once one succeeds.
            foreach (var oOrCondition in this.m_oOrConditions)
            {
                if (oOrCondition.MatchCondition(pObject))
                {
                    return true;
                }
            }

            return false;
        }

        [JsonIgnore]
        public bool IsBasic
        {
            get
            {
                // Any date condition changes the rule: the group is basic only if it holds exactly
                // that one condition and that condition is a basic date, so a date plus an Equals
                // condition gives false.
                if (this.IsDate)
                {
                    return this.IsBasicDateRange;
                }

                // Without dates, every condition must use Equals, and an empty group passes this
                // loop and counts as basic.
                foreach (var oOrCondition in this.m_oOrConditions)
                {
                    if (oOrCondition.Test != MarkupFilterTestEnum.Equals)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        [JsonIgnore]
        public bool IsBasicDateRange
        {
            get
            {
                if (this.m_oOrConditions.Count == 1 && this.m_oOrConditions[0].IsBasicDate)
                {
                    return true;
                }

                return false;
            }
        }

        [JsonIgnore]
        public bool IsDate
        {
            get
            {
                return this.m_oOrConditions.Any(f => f.IsDate);
            }
        }

        [JsonIgnore]
        public bool IsEmpty => this.m_oOrConditions.Count == 0;

        public override int GetHashCode()
        {
            var hashCode = 0;

            // Blank values are mapped to the empty string before hashing, so every value the blank
            // check accepts hashes alike.
            Func<FilterCondition, object> valueOf = c =>
                FilterCondition.IsFilterValueBlank(c.Value) ? string.Empty : c.Value;

            foreach (var oOrCondition in this.m_oOrConditions)
            {
                // XOR combines the per-condition tuple hashes, so the result does not depend on
                // the order of the conditions.
                hashCode = hashCode ^ (oOrCondition.Test, valueOf(oOrCondition)).GetHashCode();
            }

            return hashCode;
        }

        public override bool Equals(object obj)
        {
            var other = obj as FilterAndCondition;

            // A null, a different type or a different count fails before the pairwise comparison.
            if (other == null || other.OrConditions.Count != this.m_oOrConditions.Count)
            {
                return false;
            }

            for (var i = 0; i < this.m_oOrConditions.Count; ++i)
            {
                var condition = this.m_oOrConditions[i];
                var otherCondition = other.OrConditions[i];

                // object.Equals tolerates null on either side and otherwise uses the value's own
                // Equals.
                if (condition.Test != otherCondition.Test || !object.Equals(condition.Value, otherCondition.Value))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
