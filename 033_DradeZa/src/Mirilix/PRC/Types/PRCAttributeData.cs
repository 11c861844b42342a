/*
 * Holds the attribute list of a PRC entity together with its count. Read takes the count from the
 * reader, refuses more than 50, and then reads that many attributes in order. GetAttribute looks
 * an entry up by a text or a numeric title. Write emits the count followed by each attribute's own
 * Write.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Types.Misc;

namespace Mirilix.PRC.Types
{
    /// <summary>
    /// Named or numbered attribute entries attached to a PRC entity. Write sets AttributeCount
    /// from the list before iterating over it.
    /// </summary>
    public class PRCAttributeData
    {
        private uint attributeCount;

        private List<PRCAttribute> attributes;

        public uint AttributeCount
        {
            get
            {
                return this.attributeCount;
            }
            protected set
            {
                this.attributeCount = value;
            }
        }

        public List<PRCAttribute> Attributes
        {
            get
            {
                return this.attributes;
            }
            protected set
            {
                this.attributes = value;
            }
        }

        public PRCAttributeData()
        {
            this.AttributeCount = 0U;
            this.Attributes = new List<PRCAttribute>();
        }

        /// <summary>
        /// Keeps the given list itself rather than a copy, so later changes to it show in
        /// Attributes; Write recounts it, so a stale AttributeCount is never written.
        /// </summary>
        public PRCAttributeData(List<PRCAttribute> pAttributes)
        {
            this.AttributeCount = (uint)pAttributes.Count;
            this.Attributes = pAttributes;
        }

        public static PRCAttributeData Read(PRCReader prcReader)
        {
            prcReader.Indent("AttributeData");
            PRCAttributeData prcattributeData = new PRCAttributeData();
            prcattributeData.AttributeCount = prcReader.ReadUnsignedInteger("AttributeCount");
            // The limit is checked before any attribute is read: a count of 50 is accepted and 51
            // throws.
            if (prcattributeData.AttributeCount > 50U)
            {
                throw new Exception("attribute count > 50");
            }
            List<PRCAttribute> list = null;
            int num = (int)prcattributeData.AttributeCount;
            if (num > 0)
            {
                list = new List<PRCAttribute>(num);
                for (int i = 0; i < num; i++)
                {
                    PRCAttribute item = PRCAttribute.Read(prcReader);
                    list.Add(item);
                }
            }
            prcattributeData.Attributes = list;
            prcReader.Dedent("AttributeData");
            return prcattributeData;
        }

        /// <summary>
        /// Skips entries whose title is an integer and returns the first one whose Key equals
        /// pTitle, so later entries with the same title are never reached; a null list gives null.
        /// </summary>
        public PRCAttribute GetAttribute(string pTitle)
        {
            if (this.Attributes == null)
            {
                return null;
            }
            foreach (PRCAttribute prcattribute in this.Attributes)
            {
                if (!prcattribute.Title.TitleIsInteger && prcattribute.Title.Key == pTitle)
                {
                    return prcattribute;
                }
            }
            return null;
        }

        /// <summary>
        /// Same search for integer titles, comparing Value instead of Key and skipping text titles.
        /// </summary>
        public PRCAttribute GetAttribute(uint pTitle)
        {
            if (this.Attributes == null)
            {
                return null;
            }
            foreach (PRCAttribute prcattribute in this.Attributes)
            {
                if (prcattribute.Title.TitleIsInteger && prcattribute.Title.Value == pTitle)
                {
                    return prcattribute;
                }
            }
            return null;
        }

        /// <summary>
        /// Takes the count from the list size. A read with count 0 leaves the list null, and the
        /// loop then does not touch it.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            this.AttributeCount = this.Attributes == null ? 0 : (uint)this.Attributes.Count;
            pWriter.WriteUnsignedInteger(this.AttributeCount);
            // The bound is widened to long so the int counter can be compared with the unsigned
            // count.
            for (int i = 0; (long)i < (long)((ulong)this.AttributeCount); i++)
            {
                this.Attributes[i].Write(pWriter);
            }
        }
    }
}
