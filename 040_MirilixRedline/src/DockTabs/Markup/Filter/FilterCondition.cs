/*
 * Tests one value against a stored comparison value using a stored test kind, for use by markup
 * filters. The constructor fixes both and the properties only read them back, so a condition
 * cannot change after it is built. MatchCondition picks a branch from the runtime types of the
 * stored value and the tested object, and each branch supports its own set of tests. Strings
 * support all eight equal, contain, begin and end tests and their negations. Booleans, dates and
 * colors support only Equals and NotEquals. Any pair whose types differ, or that includes null,
 * never matches.
 */
using System;

namespace Mirilix.Redline.DockTabs.Markup.Filter
{
    /// <summary>
    /// Represents a condition against which markups can be tested.
    /// </summary>
    internal class FilterCondition
    {
        protected MarkupFilterTestEnum m_eTest;
        protected object m_oValue;

        /// <summary>
        /// Constructs a filter condition.
        /// </summary>
        /// <param name="pTest">How the value should be tested.</param>
        /// <param name="pValue">The value against which to test the Object content.</param>
        public FilterCondition(MarkupFilterTestEnum pTest, object pValue) {
            m_eTest = pTest;
            m_oValue = pValue;
        }

        // *********
        // Properties
        // *********

        /// <summary>
        /// How the value should be tested.
        /// </summary>
        public MarkupFilterTestEnum Test {
            get {
                return m_eTest;
            }
        }

        /// <summary>
        /// The value against which to test the Object content.
        /// </summary>
        public object Value {
            get {
                return m_oValue;
            }
        }

        /// <summary>
        /// Returns whether an object matches this condition's requirements.
        /// </summary>
        public bool MatchCondition(object pObject) {
            // Both operands must be strings here, so neither is null inside this branch and the
            // string calls below cannot throw on a null receiver or argument.
            if(m_oValue is string && pObject is string) {
                var strValue = m_oValue as string;
                var strObject = pObject as string;

                var bMatch = false;

                switch(m_eTest) {
                    case MarkupFilterTestEnum.Equals:
                        // string.Equals(string) and Contains compare ordinally, so case and
                        // accents must match exactly: "Note" does not equal "note".
                        bMatch = strObject.Equals(strValue);
                        break;
                    case MarkupFilterTestEnum.NotEquals:
                        bMatch = !strObject.Equals(strValue);
                        break;
                    case MarkupFilterTestEnum.Contains:
                        bMatch = strObject.Contains(strValue);
                        break;
                    case MarkupFilterTestEnum.NotContains:
                        bMatch = !strObject.Contains(strValue);
                        break;
                    case MarkupFilterTestEnum.BeginsWith:
                        // StartsWith and EndsWith with a single string argument use the current
                        // culture, unlike the ordinal Equals and Contains above, so results can
                        // differ between machines for culture-sensitive text.
                        bMatch = strObject.StartsWith(strValue);
                        break;
                    case MarkupFilterTestEnum.NotBeginsWith:
                        bMatch = !strObject.StartsWith(strValue);
                        break;
                    case MarkupFilterTestEnum.EndsWith:
                        bMatch = strObject.EndsWith(strValue);
                        break;
                    case MarkupFilterTestEnum.NotEndsWith:
                        bMatch = !strObject.EndsWith(strValue);
                        break;
                    default:
                        // An unrecognised test falls back to equality for strings, whereas the
                        // bool, date and color branches return false for any test they do not
                        // handle.
                        bMatch = strObject.Equals(strValue);
                        break;
                }

                return bMatch;
            } else if(m_oValue is bool && pObject is bool) {
                // Unboxing is safe because the type checks above have already confirmed both
                // values are bool.
                var bValue = (bool)m_oValue;
                var bObject = (bool)pObject;

                var bMatch = false;

                // For booleans only Equals and NotEquals can succeed; a test such as Contains
                // always yields false.
                switch(m_eTest) {
                case MarkupFilterTestEnum.Equals:
                    bMatch = bObject == bValue;
                    break;
                case MarkupFilterTestEnum.NotEquals:
                    bMatch = bObject != bValue;
                    break;
                default:
                    break;
                }

                return bMatch;
            } else if (m_oValue is DateTime && pObject is DateTime) {
                var dateValue = (DateTime)m_oValue;
                var dateObject = (DateTime)pObject;
                
                var bMatch = false;

                switch(m_eTest) {
                case MarkupFilterTestEnum.Equals:
                    // Dates are compared through their short date strings in the current culture,
                    // so the time of day is ignored: 10:00 and 18:30 on the same day are Equal,
                    // and NotEquals is false for them.
                    bMatch = dateValue.ToShortDateString().Equals(dateObject.ToShortDateString());
                    break;
                case MarkupFilterTestEnum.NotEquals:
                    bMatch = !dateValue.ToShortDateString().Equals(dateObject.ToShortDateString());
                    break;
                default:
                    break;
                }

                return bMatch;
            } else if(m_oValue is System.Drawing.Color && pObject is System.Drawing.Color) {
                var cValue = (System.Drawing.Color)m_oValue;
                // Colors are compared by their ARGB integer rather than Color.Equals, so a named
                // Color.Red matches Color.FromArgb(255, 255, 0, 0) even though Color.Equals would
                // treat the two as different.
                var iValue = cValue.ToArgb();
                var iObject = ((System.Drawing.Color)pObject).ToArgb();

                var bMatch = false;
                switch(m_eTest) {
                case MarkupFilterTestEnum.Equals:
                    bMatch = iValue == iObject;
                    break;
                case MarkupFilterTestEnum.NotEquals:
                    bMatch = !(iValue == iObject);
                    break;
                }
                return bMatch;
            } else {
                // This branch covers mismatched types, such as a string value tested against a
                // DateTime, and any null operand.
                return false;
            }
        }
    }
}
