/*
 * Base for one cell value in a markup list. It holds any data object together with its column and
 * parent row, and sends display, summary, copy and sort text through ToString unless a subclass
 * overrides them. Equality treats an empty string and a zero DecimalValue as the same blank value,
 * and GetHashCode keeps that rule by giving both 0. Ordering compares the ToString texts with
 * AlphanumericComparerPlus.
 */
using System;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Text;

namespace Mirilix.Core.Application.MarkupList
{
    public abstract class AMarkupDataItem : IComparable
    {
        protected Object m_oDataObject = null;

        public MarkupListItem ParentNode { get; set; }
        public MarkupListColumnDefinition Column { get; set; }

        public object Data
        {
            get { return m_oDataObject; }
            set { m_oDataObject = value; }
        }


        /// <summary>
        /// New items start read-only unless a subclass or caller clears this flag.
        /// </summary>
        private bool m_bReadOnly = true;

        public AMarkupDataItem() { }

        public AMarkupDataItem(Object pData, MarkupListColumnDefinition pColumn)
        {
            Data   = pData;
            Column = pColumn;
        }

        public virtual string GetDisplayString()
        {
            return ToString();
        }

        public virtual bool IsReadOnly
        {
            get { return m_bReadOnly; }
            set { m_bReadOnly = value; }
        }

        public virtual string GetSummaryString(bool pIncludeFormatting = true, bool pIncludeUnits = true)
        {
            return ToString();
        }

        public virtual string GetCopyString(bool pIncludeFormatting = true, bool pIncludeUnits = true)
        {
            return ToString();
        }

        public virtual object GetFilterObject()
        {
            return Data;
        }

        /// <summary>
        /// This calls the virtual GetSummaryString with default flags, so a subclass's summary
        /// override also decides its sort text.
        /// </summary>
        public virtual string GetSortString()
        {
            return GetSummaryString();
        }

        public override bool Equals(object obj)
        {
            AMarkupDataItem otherMarkup = obj as AMarkupDataItem;
            if (otherMarkup == null)
                return false;

            // thisDec holds the other item's DecimalValue and otherDec holds this item's. When
            // both sides are DecimalValue, the result of DecimalValue.Equals is returned with no
            // fallback to text.
            DecimalValue thisDec  = otherMarkup.Data as DecimalValue;
            if (thisDec != null)
            {
                DecimalValue otherDec = Data as DecimalValue;
                if (otherDec != null)
                {
                    return thisDec.Equals(otherDec);
                }

                string ownText = Data as string;
                // Empty text here against a zero value on the other side counts as equal; any
                // other mix falls through to the text comparison.
                if (ownText != null && string.IsNullOrEmpty(ownText) && thisDec.NumericValue == 0)
                    return true;
            }
            else
            {
                // This is the mirror case: the other item holds an empty string and this one holds
                // a zero DecimalValue.
                string otherText = otherMarkup.Data as string;
                if (otherText != null && string.IsNullOrEmpty(otherText))
                {
                    DecimalValue ownDec = Data as DecimalValue;
                    if (ownDec != null && ownDec.NumericValue == 0)
                        return true;
                }
            }

            // The last rule is that both ToString texts match exactly, so items of different
            // subclasses can be equal.
            return otherMarkup.ToString() == ToString();
        }

        /// <summary>
        /// Blank string data and zero DecimalValue data share one hash; other DecimalValue and string
        /// data hash by their own value; any other data hashes by ToString text.
        /// </summary>
        public override int GetHashCode()
        {
            string ownText = Data as string;
            if (ownText != null && string.IsNullOrEmpty(ownText))
                return 0;

            DecimalValue ownDec = Data as DecimalValue;
            if (ownDec != null && ownDec.NumericValue == 0)
                return 0;

            if (Data is DecimalValue || Data is string)
                return Data.GetHashCode();

            return ToString().GetHashCode();
        }

        /// <summary>
        /// Each item creates its own comparer instance.
        /// </summary>
        private AlphanumericComparerPlus _comparer = new AlphanumericComparerPlus();

        public virtual int CompareTo(object obj)
        {
            AMarkupDataItem otherMarkup = obj as AMarkupDataItem;
            // A null or non-item argument makes this item sort first.
            if (otherMarkup == null)
                return -1;

            return _comparer.Compare(ToString(), otherMarkup.ToString());
        }
    }
}
