/*
 * Keeps an ordered list of line components plus a float offset and converts it between a PDF
 * array, XML and an editable in-memory form. Encode writes the offset first and then each
 * component's encoding, and Parse(PDFArray) reads that same layout back. Save writes an Offset
 * attribute and one Component element per entry, tagged with Type and Index, and Parse(XElement)
 * rebuilds the order from those Index values. Each parse clears the list before refilling it. The
 * copy constructor fills its list with each component's Clone() result instead of the source
 * instances, and Add, Remove, MoveUp and MoveDown edit the list in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using DradeZa.PDFGraphics.Line.Components;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Line
{
    public class LineData : IEnumerable<ALineComponent>
    {
        // XmlKeys
        internal const string KEY_OFFSET = "Offset";
        internal const string KEY_COMPONENT = "Component";
        internal const string KEY_INDEX = "Index";
        internal const string KEY_TYPE = "Type";

        /// <summary>
        /// List order is the output order: Encode and Save both walk it front to back, and MoveUp
        /// and MoveDown change it.
        /// </summary>
        private List<ALineComponent> m_oComponents;
        private float m_fOffset;

        #region Constructor / Initializer

        internal LineData(float pOffset)
        {
            m_oComponents = new List<ALineComponent>();
            m_fOffset = pOffset;
        }

        /// <summary>
        /// Element 0 of the array holds the offset and every later element is one component; an
        /// empty array leaves offset 0 and no components.
        /// </summary>
        internal LineData(PDFArray pArray)
        {
            m_oComponents = new List<ALineComponent>();
            m_fOffset = 0;
            Parse(pArray);
        }

        internal LineData(XElement pXel)
        {
            m_oComponents = new List<ALineComponent>();
            m_fOffset = 0;
            Parse(pXel);
        }

        internal LineData(LineData pCopyFrom)
        {
            m_oComponents = new List<ALineComponent>();
            m_fOffset = pCopyFrom.m_fOffset;
            foreach (ALineComponent component in pCopyFrom.m_oComponents)
            {
                m_oComponents.Add(component.Clone());
            }
        }

        #endregion

        #region Accessors

        public int Count
        {
            get
            {
                return m_oComponents.Count;
            }
        }

        /// <summary>
        /// Index straight into the list, so an out-of-range index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public ALineComponent this[int pIndex]
        {
            get
            {
                return m_oComponents[pIndex];
            }
        }

        public float Offset
        {
            get
            {
                return m_fOffset;
            }
        }

        internal void SetOffset(float pOffset)
        {
            m_fOffset = pOffset;
        }

        #endregion

        #region Encode

        /// <summary>
        /// Layout is [offset, component1, component2, ...]; for example offset 2.5 with two
        /// components gives a three-element array, the shape Parse(PDFArray) expects.
        /// </summary>
        internal PDFArray Encode()
        {
            PDFArray components = new PDFArray();
            components.Add(m_fOffset);
            foreach (ALineComponent component in m_oComponents)
            {
                components.Add(component.Encode());
            }
            return components;
        }

        #endregion

        #region Save

        internal void Save(XmlWriter pXmlTextWriter)
        {
            // Formatted with the same PDFUtil.NFI that Parse(XElement) passes to float.Parse, so
            // the value reads back with the same number format.
            pXmlTextWriter.WriteAttributeString(KEY_OFFSET, m_fOffset.ToString(PDFUtil.NFI));
            int index = 0;
            foreach (ALineComponent component in m_oComponents)
            {
                pXmlTextWriter.WriteStartElement(KEY_COMPONENT);
                pXmlTextWriter.WriteAttributeString(KEY_TYPE, component.Key);
                // The position is stored so Parse(XElement) can restore the order by sorting on
                // Index, whatever order the elements appear in.
                pXmlTextWriter.WriteAttributeString(KEY_INDEX, index.ToString());
                component.Save(pXmlTextWriter);
                pXmlTextWriter.WriteEndElement();
                index++;
            }
        }

        #endregion Save

        #region Parse

        /// <summary>
        /// Parses a single LineStyle object from a PDFArray of SubComponentStyle Objects
        /// </summary>
        private void Parse(PDFArray pArray)
        {
            m_oComponents.Clear();
            m_fOffset = 0;
            if (pArray.Length > 0)
            {
                // Element 0 must be a PDFNumber holding the offset.
                m_fOffset = (pArray[0] as PDFNumber).ValueFloat;
                for (int i = 1; i < pArray.Length; i++)
                {
                    ALineComponent component = ALineComponent.Parse(pArray[i]);
                    // Entries for which ALineComponent.Parse returns null are skipped, so Count
                    // can be smaller than pArray.Length - 1.
                    if (component != null)
                        m_oComponents.Add(component);
                }
            }
        }

        /// <summary>
        /// Parses a LineStyle Object from an XElement
        /// </summary>
        private void Parse(XElement pXel)
        {
            m_oComponents.Clear();

            XAttribute oo = pXel.Attribute(KEY_OFFSET);
            // A missing Offset attribute gives 0.
            m_fOffset = oo != null ? float.Parse(oo.Value, PDFUtil.NFI) : 0f;
            Dictionary<int, ALineComponent> indexedComponents = new Dictionary<int, ALineComponent>();
            foreach (XElement componentEl in pXel.Elements(KEY_COMPONENT))
            {
                // Every Component element needs Index and Type attributes, and Index must parse as
                // an integer.
                int index = int.Parse(componentEl.Attribute(KEY_INDEX).Value);
                string sType = componentEl.Attribute(KEY_TYPE).Value;
                ALineComponent component = ALineComponent.Parse(componentEl, sType);
                // If two elements share an Index, the later one replaces the earlier, so the
                // duplicate is dropped.
                indexedComponents[index] = component;
            }
            List<int> indexes = new List<int>(indexedComponents.Keys);
            // Gaps are allowed: indexes 5, 0 and 2 give the order 0, 2, 5.
            indexes.Sort();
            foreach (int i in indexes)
            {
                m_oComponents.Add(indexedComponents[i]);
            }
        }

        #endregion

        public IEnumerator<ALineComponent> GetEnumerator()
        {
            foreach (ALineComponent component in m_oComponents)
                yield return component;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (ALineComponent component in m_oComponents)
                yield return component;
        }

        /// <summary>
        /// List.Remove takes out the first equal entry and does nothing if there is none.
        /// </summary>
        public void Remove(ALineComponent pLineComponent)
        {
            m_oComponents.Remove(pLineComponent);
        }

        public LineData Clone()
        {
            return new LineData(this);
        }

        /// <summary>
        /// The new component goes at the end of the list and is returned so the caller can set it
        /// up.
        /// </summary>
        public ALineComponent Add(LineStyleCustomComponentEnu pType)
        {
            ALineComponent component = ALineComponent.Create(pType);
            m_oComponents.Add(component);
            return component;
        }

        public void MoveUp(ALineComponent pLineComponent)
        {
            // Index 0 or -1 (not found) leaves the list unchanged; otherwise the item swaps with
            // its predecessor, e.g. index 2 becomes 1.
            int index = m_oComponents.IndexOf(pLineComponent);
            if (index > 0)
            {
                m_oComponents.RemoveAt(index);
                m_oComponents.Insert(--index, pLineComponent);
            }
        }

        public void MoveDown(ALineComponent pLineComponent)
        {
            // Expects pLineComponent to be in the list. The last item stays put and any other
            // swaps with its successor, e.g. index 1 of 3 becomes 2.
            int index = m_oComponents.IndexOf(pLineComponent);
            if (index < m_oComponents.Count - 1)
            {
                m_oComponents.RemoveAt(index);
                m_oComponents.Insert(++index, pLineComponent);
            }
        }


        /// <summary>
        /// Builds a new list on each call with the non-empty Text values in component order; null
        /// or empty texts are left out.
        /// </summary>
        public List<string> Strings
        {
            get
            {
                List<string> result = new List<string>();
                foreach (ALineComponent alc in m_oComponents.Where(c => (!String.IsNullOrEmpty(c.Text))))
                {
                    result.Add(alc.Text);
                }

                return result;
            }
        }
    }
}
