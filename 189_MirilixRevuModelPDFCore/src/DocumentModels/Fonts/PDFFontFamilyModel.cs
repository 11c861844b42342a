/*
 * Groups font items that share one family name and picks the item that best fits a requested
 * bold/italic combination. Lookup either hands the choice to the font cache's MatchFont, when
 * every item is a PDF font item, or scans the list itself. That scan falls back from an exact
 * match to a same-italic item, then a same-bold item, then the first item. The styles the chosen
 * face lacks are written onto that item as ForceBold and ForceItalic. CheckSupportedStyles runs
 * Lookup for three combinations and counts a style as supported when nothing had to be forced.
 * Equality, hashing, ToString and ordering use only the family name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Fonts;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts
{
    public class PDFFontFamilyModel : IFontFamilyModel
    {
        private String m_sFamilyName;
        /// <summary>
        /// Add stores items with an `as` cast, so an item that is not an AFontItem is kept as a
        /// null entry.
        /// </summary>
        private List<AFontItem> m_oFontItems;
        private IFontCache m_oFontCache;

        public PDFFontFamilyModel(string pFamilyName, IFontItem pFontItem, IFontCache pFontCache)
        {
            m_sFamilyName = pFamilyName;
            m_oFontItems = new List<AFontItem>();
            m_oFontCache = pFontCache;
            // The constructor adds the first item, so a family starts with exactly one member.
            Add(pFontItem);
        }

        public void Add(IFontItem pFontItem)
        {
            m_oFontItems.Add(pFontItem as AFontItem);
        }

        public Boolean Contains(IFontItem pFontItem)
        {
            return m_oFontItems.Contains(pFontItem as AFontItem);
        }

        public String FamilyName => m_sFamilyName;

        private Boolean AllPDFFontItem
        {
            get
            {
                // An empty list returns false, so Lookup does not take the cache path and instead
                // returns null from its own empty check.
                if (m_oFontItems == null || m_oFontItems.Count == 0)
                {
                    return false;
                }

                foreach (IFontItem oFontItem in m_oFontItems)
                {
                    if (!oFontItem.IsPDFFontItem)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Each block reads the Force flags immediately after its Lookup, because the next Lookup
        /// can overwrite the flags on a shared item.
        /// </summary>
        public void CheckSupportedStyles(out bool pItalic, out bool pBold, out bool pBoldItalic)
        {
            {
                var fontItem = Lookup(true, false);
                pItalic = !fontItem.ForceItalic;
            }
            {
                var fontItem = Lookup(false, true);
                pBold = !fontItem.ForceBold;
            }
            {
                var fontItem = Lookup(true, true);
                pBoldItalic = !fontItem.ForceBold && !fontItem.ForceItalic;
            }
        }

        public IFontItem Lookup(Boolean pItalic, Boolean pBold)
        {
            Boolean forceItalic = false;
            Boolean forceBold = false;

            if (AllPDFFontItem)
            {
                string sBold = pBold ? "bold" : "normal";
                string sItalic = pItalic ? "italic" : "normal";
                bool isVirtual;

                // The cache gets the styles as the strings "bold"/"normal" and "italic"/"normal",
                // and reports through out parameters which styles it must force. The isVirtual
                // result is not used.
                IFontItem fontItem = m_oFontCache.MatchFont(m_oFontItems, sItalic, sBold, m_sFamilyName, out forceItalic,
                    out forceBold, out isVirtual);

                // The flags are written onto the returned item itself, so they describe only the
                // most recent Lookup that returned that item.
                fontItem.ForceBold = forceBold;
                fontItem.ForceItalic = forceItalic;

                return fontItem;
            }

            IFontItem oResultFontItem = null;

            if (m_oFontItems == null || m_oFontItems.Count == 0)
            {
                return null;
            }

            // The loop keeps the last match, not the first. If two items are both regular, the
            // later one in the list wins.
            foreach (IFontItem oFontItem in m_oFontItems)
            {
                if (oFontItem.Italic == pItalic && oFontItem.Bold == pBold)
                {
                    oResultFontItem = oFontItem;
                }
            }
            if (oResultFontItem is null)
            {
                // Example: bold italic is requested and the family holds only Regular and Italic.
                // There is no exact match, so this pass picks Italic and sets forceBold.
                foreach (IFontItem oFontItem in m_oFontItems)
                {
                    if (oFontItem.Italic == pItalic)
                    {
                        if (pBold)
                            forceBold = true;
                        oResultFontItem = oFontItem;
                    }
                }
                if (oResultFontItem is null)
                {
                    foreach (IFontItem oFontItem in m_oFontItems)
                    {
                        if (oFontItem.Bold == pBold)
                        {
                            if (pItalic)
                                forceItalic = true;
                            oResultFontItem = oFontItem;
                        }
                    }
                    if (oResultFontItem is null)
                    {
                        // When neither axis matches, the first item is used and every requested
                        // style is forced.
                        oResultFontItem = m_oFontItems[0];
                        if (pBold)
                            forceBold = true;
                        if (pItalic)
                            forceItalic = true;
                    }
                }
            }

            oResultFontItem.ForceBold = forceBold;
            oResultFontItem.ForceItalic = forceItalic;

            return oResultFontItem;
        }

        public override String ToString()
        {
            return m_sFamilyName;
        }

        public override Boolean Equals(object obj)
        {
            PDFFontFamilyModel pFontFamilyModel = obj as PDFFontFamilyModel;

            if (pFontFamilyModel == null)
            {
                return false;
            }
            
            // The family names are compared with string.Equals, which is ordinal and
            // case-sensitive.
            return pFontFamilyModel.ToString().Equals(ToString());
        }

        public int Count => m_oFontItems.Count;

        public IFontItem this[int pIndex] => m_oFontItems[pIndex];

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// A null other returns -1, so this family sorts before null. Names are ordered with
        /// culture-sensitive string.CompareTo, unlike the ordinal Equals.
        /// </summary>
        public int CompareTo(IFontFamilyModel other)
        {
            if (other == null)
            {
                return -1;
            }

            return m_sFamilyName.CompareTo(other.FamilyName);
        }

        /// <summary>
        /// Indexes the list on each step and re-reads Count, so items added during enumeration are
        /// also yielded.
        /// </summary>
        public IEnumerator<IFontItem> GetEnumerator()
        {
            for(int i = 0; i < m_oFontItems.Count; i++)
            {
                yield return m_oFontItems[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            for(int i = 0; i < m_oFontItems.Count; i++)
            {
                yield return m_oFontItems[i];
            }
        }
    }
}
