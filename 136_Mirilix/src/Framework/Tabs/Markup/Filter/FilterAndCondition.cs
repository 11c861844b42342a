using System;
using System.Collections.Generic;

namespace Mirilix.Framework.Tabs.Markup.Filter
{
    /// <summary>
    /// One AND term of a markup filter. It holds alternatives, and any one of them matching
    /// satisfies the term.
    /// </summary>
    internal class FilterAndCondition
    {
        #region Member Variables

        /// <summary>
        /// List of or conditions
        /// </summary>
        private List<FilterCondition> m_oOrConditions;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the MarkupFilterAndCondition class
        /// </summary>
        /// <param name="pTest">Test for the filter; Ex. Contains, Excludes</param>
        /// <param name="pValue"></param>
        public FilterAndCondition(MarkupFilterTestEnum pTest, object pValue)
        {
            m_oOrConditions = new List<FilterCondition>();
            FilterCondition oOrCondition = new FilterCondition(pTest, pValue);
            m_oOrConditions.Add(oOrCondition);
        }

        /// <summary>
        /// Initializes a new instance of the MarkupFilterAndCondition class
        /// </summary>
        public FilterAndCondition()
        {
            m_oOrConditions = new List<FilterCondition>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a list of or conditions for this and condition
        /// </summary>
        public List<FilterCondition> OrConditions
        {
            get
            {
                return m_oOrConditions;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds an or condition for this and conditions
        /// </summary>
        /// <param name="pCondition"></param>
        public void AddCondition(FilterCondition pCondition)
        {
            m_oOrConditions.Add(pCondition);
        }

        /// <summary>
        /// Checks if a object matches any of the filter conditions in this and condition
        /// </summary>
        /// <param name="pObject">The object to be tested for</param>
        /// <returns>True if the condition passes for any of the filter conditions, 
        /// false if no condition matches</returns>
        public Boolean MatchCondition(Object pObject)
        {
            // An empty term never matches, so a term with no alternatives rejects every object.
            if (m_oOrConditions.Count == 0)
            {
                return false;
            }
            // The first matching alternative ends the loop, so conditions after it are not
            // evaluated.
            foreach (FilterCondition oFilterCondition in m_oOrConditions)
            {
                if (oFilterCondition.MatchCondition(pObject))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// True if only condition is equal
        /// 
        /// </summary>
        public Boolean IsBasic
        {
            get
            {
                // Basic means exactly one alternative that uses the Equals test; two Equals
                // alternatives do not count.
                return (m_oOrConditions.Count == 1 && m_oOrConditions[0].Test == MarkupFilterTestEnum.Equals);
            }
        }

        #endregion
    }
}
