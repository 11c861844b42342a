/*
 * Represents a Do operator that paints a form XObject, keeping the cleanser for that form's
 * content and the page-space box the form covers. A static per-name counter tracks how many Do
 * items use each resource, so DropResource deletes the XObject only when its last user is dropped.
 * The counter is active between ResetResourceCounter(true) and ResetResourceCounter(false). Redact
 * marks the item droppable when the box is fully covered with all redaction kinds on, or lies
 * outside a non-empty clip. A dropped item has no cleanser and writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using System.IO;
using DradeZa.Util;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    /// <summary>
    /// Contains a ResourceName for a Form Object, and the bounding box it is displayed in.
    /// Contains a Cleanser and flag to indicate when the saving should be performed
    /// </summary>
    internal class ParseCommandItemFormObject : ParseCommandItem
    {
        /// <summary>
        /// Shared by every instance; null means counting is off, and DropResource then deletes the
        /// XObject at once.
        /// </summary>
        private static Dictionary<string, int> RESOURCE_COUNTER = null;
        private PDFName m_oResKey;
        private PDFContentCleanseBase m_oCleanser;
        private bool m_bDelayedSave;
        private BBRectangleF m_oBBox;
        
        internal static void ResetResourceCounter(bool pStart)
        {
            if (pStart)
            {
                RESOURCE_COUNTER = new Dictionary<string, int>();
            }
            else
            {
                RESOURCE_COUNTER = null;
            }
        } // end of ResetResourceCounter


        public ParseCommandItemFormObject(PDFBlockStream pResName, BBMatrix pMatrix, PDFContentCleanseBase pCleanser, bool pDelayedSave) : base(Keywords.Do, 1, 1, new PDFBlockStream[]{pResName})
        {
            // The box is the cleanser's clip rectangle mapped through a copy of the placement
            // matrix, so pMatrix itself is not changed.
            m_oBBox = PDFRectangle.TransformRectangle(pMatrix.Clone(), pCleanser.ClipRect);
            m_bDelayedSave = pDelayedSave;
            m_oResKey = new PDFName(m_oParams[0].ToString(), true);
            m_oCleanser = pCleanser;
            if (RESOURCE_COUNTER != null)
            {
                string key = m_oResKey.Value;
                if (RESOURCE_COUNTER.ContainsKey(key))
                {
                    RESOURCE_COUNTER[key]++;
                }
                else
                {
                    RESOURCE_COUNTER[key] = 1;
                }
            }
        }

        internal void DropResource()
        {
            if (m_oResKey != null) 
            {
                if (RESOURCE_COUNTER != null)
                {
                    string key = m_oResKey.Value;
                    // Example: two Do /Fm1 items leave the count at 2; the first drop brings it to
                    // 1 and keeps the XObject, the second brings it to 0 and deletes it.
                    int value = RESOURCE_COUNTER[key] - 1;
                    RESOURCE_COUNTER[key] = value;
                    if (value <= 0)
                    {
                        FormObject.DeleteXObject(m_oResKey);
                    }
                }
                else
                {
                    FormObject.DeleteXObject(m_oResKey);
                }
            }
        }



        public FormObject FormObject
        {
            // Null when the cleanser's object is not a FormObject.
            get { return m_oCleanser.DocObject as FormObject; }

        }

       
        public void CleanseData()
        {
            m_oCleanser.CleanseData();
        }

        internal override void WriteData(Stream pOutStream)
        {
            if (m_oCleanser != null)
            {
                base.WriteData(pOutStream);
                // With a delayed save, the form's cleansed content is saved only at the point its
                // Do operator is written.
                if (m_bDelayedSave)
                {
                    m_oCleanser.SaveData();
                }
            }
        }

        internal void Redact(RedactionOptions pRedactionOptions, List<RedactItem> pRedactList, BBRectangleF pClipRect)
        {
            bool intersectFound = false;

            if (pRedactList != null)
            {
                foreach (RedactItem ri in pRedactList)
                {
                    if (ri.Contains(m_oBBox))
                    {
                        // Full containment drops the form only when text, image and vector
                        // redaction are all enabled; otherwise its content stays.
                        if (pRedactionOptions.RedactText && pRedactionOptions.RedactImage && pRedactionOptions.RedactVector)
                        {

                            m_bDroppable = true;
                            if (m_oCleanser != null)
                            {
                                DropResource();
                            }
                            m_oCleanser = null;
                            return;
                        }
                    }
                    if (!intersectFound)
                    {
                        intersectFound = ri.IntersectsWith(m_oBBox);
                    }
                }
            }
            // An empty clip rectangle means no clipping test is made.
            if (!pClipRect.IsEmpty)
            {
                if (!pClipRect.IntersectsWith(m_oBBox))
                {
                    m_bDroppable = true;
                    if (m_oCleanser != null)
                    {
                        DropResource();
                    }
                    m_oCleanser = null;
                    return;
                }
            }
        }
    }
}
