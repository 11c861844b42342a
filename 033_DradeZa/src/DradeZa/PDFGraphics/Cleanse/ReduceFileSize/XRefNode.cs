/*
 * Keeps, for one cross-reference entry, a count of each entry that refers to it, plus a Rooted
 * flag. AddReference and RemoveReference adjust those counts. When a removal leaves no referrer
 * that is not free, and the node is not rooted, the node asks its XRefTree to drop it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    internal class XRefNode
    {
        private PDFTypes.PDFXRef m_oObjectXRef;
        /// <summary>
        /// Maps each referring entry to how many times it refers to this one. An entry is deleted
        /// when its count reaches zero.
        /// </summary>
        private Dictionary<PDFTypes.PDFXRef, int> m_oXRefs;
        private XRefTree m_oXRefTree;
        private bool m_bRemoved;

        internal bool Rooted
        {
            get { return m_bRemoved; }
            set { m_bRemoved = value; }
        }

        internal PDFTypes.PDFXRef ObjectXRef
        {
            get
            {
                return m_oObjectXRef;
            }
        }

        internal IEnumerable<PDFTypes.PDFXRef> XRefs
        {
            get
            {
                return m_oXRefs.Keys;
            }
        }

        internal bool Remove
        {
            get
            {
                // True while any referrer is not free, or while the node is rooted.
                // RemoveReference checks it after each decrement.
                return m_oXRefs.Keys.Count(x => !x.ItemFree) > 0 || Rooted;
            }
        }

        internal XRefNode(XRefTree pTree, PDFTypes.PDFXRef pXRef)
        {
            m_oXRefTree = pTree;
            m_oObjectXRef = pXRef;
            m_oXRefs = new Dictionary<PDFTypes.PDFXRef, int>();
            Rooted = false;
        }
        internal void AddReference(PDFTypes.PDFXRef xref)
        {
            if (xref != null)
            {
                if (!m_oXRefs.ContainsKey(xref))
                {
                    m_oXRefs.Add(xref, 0);
                }
                // Adding the same xref twice gives a count of 2, so two RemoveReference calls are
                // needed before it leaves the map.
                m_oXRefs[xref] += 1;
            }
        }

        internal void RemoveReference(PDFTypes.PDFXRef xref)
        {
            if (xref != null && m_oXRefs.ContainsKey(xref))
            {
                m_oXRefs[xref] -= 1;
                if (m_oXRefs[xref] == 0)
                {
                    m_oXRefs.Remove(xref);
                }
                if (!Remove)
                {
                    m_oXRefTree.RemoveEntry(this);
                }
            }
        }

        public override string ToString()
        {
            return m_oObjectXRef.ToString() + " - " + m_oXRefs.Count.ToString() + (Rooted ? " !" : "");
        }
    }
}
