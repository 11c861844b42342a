/*
 * Abstract base for the shapes that make up a hatch cell. It owns the Points list that subclasses
 * fill with their HatchPoint objects, and FromXml dispatches an XML node to the subclass that can
 * load it. It also declares the drawing, selection, snapping and persistence hooks that the
 * pattern and the editor call. The default shadow and snap methods report that nothing was found.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Drawing;

using DradeZa.Util;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch
{
    public partial class HatchPattern
    {
        public abstract class HatchElement
        {
            #region Enumerations

            public enum DrawTypeEnum { Stroke, Fill }

            #endregion

            #region Fields

            /// <summary>
            /// Holds the same HatchPoint instances that subclasses keep in their own fields, so
            /// moving a point here moves the shape.
            /// </summary>
            protected List<HatchPoint> m_oPoints;

            #endregion
            #region Constructors

            public HatchElement()
            {
                m_oPoints = new List<HatchPoint>();
            }

            /// <summary>
            /// Load is virtual and runs before the subclass constructor body, so the list must be
            /// created first for the override to fill.
            /// </summary>
            public HatchElement(XmlNode pNode)
            {
                m_oPoints = new List<HatchPoint>();
                Load(pNode);
            }

            /// <summary>
            /// Reads the Type attribute written by Save. "Line" and "Dot" select their classes; any
            /// other value falls back to HatchLine, whose Load then needs X1, Y1, X2 and Y2. A node
            /// with no Type attribute throws on node.Value.
            /// </summary>
            public static HatchElement FromXml(XmlNode pNode)
            {
                XmlNode node = pNode.Attributes.GetNamedItem("Type");
                string type = node.Value;

                switch (type)
                {
                    case "Line":
                        return new HatchLine(pNode);

                    case "Dot":
                        return new HatchDot(pNode);

                    default:
                        return new HatchLine(pNode);
                }
            }

            #endregion
            #region Properties

            public List<HatchPoint> Points
            {
                get
                {
                    return m_oPoints;
                }
            }

            public abstract string XmlType
            {
                get;
            }

            public abstract DrawTypeEnum DrawType
            {
                get;
            }

            #endregion

            #region BuildPCB

            public abstract void BuildPCB(PDFContentBuilder pPCB, float pSizeX, float pSizeY);

            #endregion
            #region Used by UI

            public abstract void Draw(System.Drawing.Graphics pGraphics, System.Drawing.Pen pPen, float pSizeX, float pSizeY);

            public abstract GraphicsPath GetSelectionPath(GraphicUtil.PointFHandler pHandler, float pUnitX);

            /// <summary>
            /// Returns false with a null list; HatchLine overrides it to supply wrapped copies
            /// across the cell edges.
            /// </summary>
            public virtual bool TryGetShadowPath(GraphicUtil.PointFHandler pHandler, float pUnitX, out List<GraphicsPath> pPath)
            {
                pPath = null;
                return false;
            }

            /// <summary>
            /// Reports no snap: the input point is echoed back with distance float.MaxValue, so any
            /// real candidate distance is smaller.
            /// </summary>
            public virtual bool TrySnapPoint(System.Drawing.PointF pPoint, float pSnapFactor, out System.Drawing.PointF pSnapPoint, out float pSnapDistance)
            {
                pSnapPoint = pPoint;
                pSnapDistance = float.MaxValue;
                return false;
            }

            #endregion
            #region Save / Load

            internal virtual void Load(XmlNode pNode)
            { }

            /// <summary>
            /// Subclasses call this first and then append their own attributes to the same element,
            /// which the caller has already opened.
            /// </summary>
            internal virtual void Save(XmlTextWriter pXmlWriter)
            {
                pXmlWriter.WriteAttributeString("Type", this.XmlType);
            }

            #endregion
        }

    }
}
