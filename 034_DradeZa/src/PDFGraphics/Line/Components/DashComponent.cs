/*
 * Draws a dash as a run of the supplied path segments, emitting MoveTo, then LineTo for one-point
 * segments and CurveTo for three-point segments. On a closed path, the first dash is not drawn
 * when it is written; its start point and segments are held until the last dash, which appends
 * them so the line runs on across the closing point. Init clears that held state for a new path.
 * Flush draws and strokes the held dash on its own if no last dash picked it up.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Properties;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.Line.Components
{
    /// <summary>
    /// Line component that represents a dashed line
    /// </summary>
    public class DashComponent : ALineComponent
    {
        #region Constants

        internal const string KEY_DASH = "Dash";

        #endregion

        #region Members

        private float m_fWidth;

        /// <summary>
        /// Start point and segments of a closed path's first dash, held until they are drawn; the
        /// list is null when nothing is pending.
        /// </summary>
        private BBPointF m_oFirstPoint;
        private List<LineRunLengthItem> m_oFirstSegments;

        #endregion

        #region Constructors

        internal DashComponent(float pWidth)
        {
            m_fWidth = pWidth;

            m_oFirstPoint = BBPointF.Empty;
            m_oFirstSegments = null;
        }

        /// <summary>
        /// The Width attribute must be present; it is read with PDFUtil.NFI, the same format that
        /// Save writes.
        /// </summary>
        internal DashComponent(XElement pXel)
        {
            m_fWidth = float.Parse(pXel.Attribute(KEY_WIDTH).Value, PDFUtil.NFI);
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Must run before each new path, or a first dash held from an earlier path would be
        /// appended to this one.
        /// </summary>
        public override void Init(FormObject pFormObject)
        {
            m_oFirstPoint = BBPointF.Empty;
            m_oFirstSegments = null;
        }

        public override LineStyleCustomComponentEnu Type
        {
            get { return LineStyleCustomComponentEnu.Dash; }
        }

        public override string Key
        {
            get { return KEY_DASH; }
        }

        public override float Width
        {
            get { return m_fWidth; }
        }

        /// <summary>
        /// Set the width of the line.
        /// </summary>
        public void SetWidth(float pWidth)
        {
            m_fWidth = pWidth;
        }

        /// <summary>
        /// Writes the width as a positive number, which ALineComponent.Parse turns back into a
        /// dash.
        /// </summary>
        internal override PDFObject Encode()
        {
            return new PDFNumberFloat(m_fWidth);
        }

        internal override void Save(XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteAttributeString(KEY_WIDTH, m_fWidth.ToString(PDFUtil.NFI));
        }

        internal override void DrawPreview(APDFGraphics pGraphics, IPDFPen pPen, BBPointF pStartPoint, BBPointF pEndPoint, float pScale)
        {
            pGraphics.DrawLine(pPen, pStartPoint, pEndPoint);
        }

        internal override bool TryWrite(PDFContentBuilder pPCB, BBPointF pStartPoint, List<LineRunLengthItem> pSegments,
                                        float pAngle, bool pIsFirst, bool pIsLast, bool pClosed, float pScale,
                                        out BBPointF pNewLastPoint)
        {
            // Defers the first dash of a closed path: nothing is drawn yet, but the reported end
            // point still lets the following component start where this dash ends.
            if (pIsFirst && pClosed)
            {
                m_oFirstPoint = pStartPoint;
                m_oFirstSegments = pSegments;
                if (pSegments.Count > 0)
                {
                    BBPointF[] oP = pSegments[pSegments.Count - 1].Points;
                    pNewLastPoint = oP[oP.Length - 1];
                }
                else
                {
                    pNewLastPoint = pStartPoint;
                }
                return true;
            }
            else
            {
                BBPointF oLastPoint = pStartPoint;
                pPCB.MoveTo(pStartPoint);
                for (int i = 0; i < pSegments.Count; ++i)
                {
                    BBPointF[] oP = pSegments[i].Points;
                    // Segments with any other point count draw nothing but still move the tracked
                    // end point.
                    switch (oP.Length)
                    {
                        case 1:
                            pPCB.LineTo(oP[0]);
                            break;
                        case 3:
                            pPCB.CurveTo(oP[0], oP[1], oP[2]);
                            break;
                    }

                    oLastPoint = oP[oP.Length - 1];
                }

                // Closes the loop: the held first dash continues this subpath instead of starting
                // a new one, so the two halves meet at the closing point.
                if (pIsLast && m_oFirstSegments != null)
                {
                    for (int i = 0; i < m_oFirstSegments.Count; ++i)
                    {
                        BBPointF[] oP = m_oFirstSegments[i].Points;
                        switch (oP.Length)
                        {
                            case 1:
                                // Skips a straight segment that would end at the current point,
                                // since it would only add a zero-length line.
                                if (GraphicUtil.ComparePoints(oLastPoint, oP[0])) { continue; }

                                pPCB.LineTo(oP[0]);
                                break;
                            case 3:
                                pPCB.CurveTo(oP[0], oP[1], oP[2]);
                                break;
                        }

                        oLastPoint = oP[oP.Length - 1];
                    }

                    // Clearing here stops Flush from drawing the same dash a second time.
                    m_oFirstSegments = null;
                }

                pNewLastPoint = oLastPoint;
                return true;
            }
        }

        /// <summary>
        /// Draws a first dash that was held but never joined, for example when no component was
        /// marked last; it is written as its own subpath and stroked.
        /// </summary>
        public override void Flush(int pPageRotation, FormObject pFormObject, PDFContentBuilder pPCB, BBColor pColor, bool pClosed, float pScale)
        {
            if (m_oFirstSegments != null)
            {
                pPCB.MoveTo(m_oFirstPoint);
                for (int i = 0; i < m_oFirstSegments.Count; ++i)
                {
                    BBPointF[] oP = m_oFirstSegments[i].Points;
                    switch (oP.Length)
                    {
                        case 1:
                            pPCB.LineTo(oP[0]);
                            break;
                        case 3:
                            pPCB.CurveTo((oP[0]), oP[1], oP[2]);
                            break;
                    }
                }
                pPCB.Stroke();
            }
        }

        /// <summary>
        /// The copy keeps only the width, so its held path state starts empty, as after Init.
        /// </summary>
        internal override ALineComponent Clone()
        {
            return new DashComponent(m_fWidth);
        }

        #endregion
    }
}
