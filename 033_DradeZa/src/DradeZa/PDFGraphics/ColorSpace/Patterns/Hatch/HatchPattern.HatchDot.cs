/*
 * A hatch element that is a single filled circle at one point of the unit cell, in one of two
 * sizes. Its one HatchPoint is also the only entry of the inherited Points list, so moving it
 * through either path moves the dot. The pattern calls BuildPCB to add the circle to a PDF tiling
 * cell and Draw to paint it into a preview bitmap with a flipped Y axis. The editor uses
 * GetSelectionPath for hit testing, and Load and Save read and write the X, Y and Size attributes.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;

using DradeZa.Util;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch
{
    public partial class HatchPattern
    {
        public class HatchDot : HatchPattern.HatchElement
        {
            #region Fields

            /// <summary>
            /// Coordinates are fractions of the cell; BuildPCB and Draw multiply them by the cell
            /// width and height.
            /// </summary>
            private HatchPoint m_oLocation;
            private HatchPattern.DotSizeEnum m_eSize;

            #endregion
            #region Constructors

            public HatchDot(PointF pLocation, HatchPattern.DotSizeEnum pSize)
                : base()
            {
                m_oLocation = new HatchPoint(pLocation);
                // The same object goes into m_oPoints, so edits made through Points reach
                // m_oLocation.
                m_oPoints.Add(m_oLocation);

                m_eSize = pSize;
            }

            /// <summary>
            /// Nothing is set here: the base constructor calls the overridden Load, which creates
            /// m_oLocation and fills m_oPoints from the node's attributes.
            /// </summary>
            public HatchDot(XmlNode pNode)
                : base(pNode)
            {
            }

            /// <summary>
            /// Small gives 0.5 and Large 1.0, so dots are 1 or 2 units across; any other value
            /// keeps the 0.5 default.
            /// </summary>
            private float Radius()
            {
                float size = 0.5f;

                switch (m_eSize)
                {
                    case HatchPattern.DotSizeEnum.Small:
                        size = 0.5f;
                        break;

                    case HatchPattern.DotSizeEnum.Large:
                        size = 1.0f;
                        break;
                }

                return size;
            }

            #endregion

            public PointF Location
            {
                get
                {
                    return m_oLocation.Point;
                }
                set
                {
                    m_oLocation.Point = value;
                }
            }

            public HatchPattern.DotSizeEnum Size
            {
                get
                {
                    return m_eSize;
                }
                set
                {
                    m_eSize = value;
                }
            }

            public override string XmlType
            {
                get
                {
                    return "Dot";
                }
            }

            public override HatchPattern.HatchElement.DrawTypeEnum DrawType
            {
                get
                {
                    return HatchPattern.HatchElement.DrawTypeEnum.Fill;
                }
            }

            public override void BuildPCB(PDFContentBuilder pPCB, float pSizeX, float pSizeY)
            {
                // Only the centre is scaled by the cell size and the radius stays fixed, so a dot
                // at (0.5, 0.5) in an 18-point cell is centred at (9, 9) with the same radius at
                // every cell size.
                pPCB.Ellipse(new PointF(m_oLocation.X * pSizeX, m_oLocation.Y * pSizeY), Radius());
            }

            public override void Draw(System.Drawing.Graphics pGraphics, System.Drawing.Pen pPen, float pSizeX, float pSizeY)
            {
                // GDI+ counts Y downward, so Y is mirrored: Y 0.25 with pSizeY 18 gives (1 - 0.25)
                // * 18 = 13.5 pixels from the top.
                System.Drawing.PointF center = new System.Drawing.PointF(m_oLocation.X * pSizeX, (1.0f - m_oLocation.Y) * pSizeY);

                float radius = this.Radius();
                // The dot is filled in the pen colour, as BuildTCB fills dots in the stroke
                // colour.
                System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(pPen.Color);

                pGraphics.FillEllipse(b, new System.Drawing.RectangleF(center.X - radius, center.Y - radius, radius * 2.0f, radius * 2.0f));
                b.Dispose();
            }

            public override GraphicsPath GetSelectionPath(GraphicUtil.PointFHandler pConversion, float pUnitX)
            {
                PointF center = pConversion(m_oLocation.Point);
                // pUnitX converts the radius into the units pConversion produces, so the selection
                // circle matches the drawn dot.
                float radius = this.Radius() * pUnitX;

                GraphicsPath pathShadow = new GraphicsPath();

                pathShadow.AddEllipse(new RectangleF(center.X - radius, center.Y - radius, radius * 2.0f, radius * 2.0f));

                return pathShadow;
            }

            #region Save / Load

            internal override void Load(XmlNode pNode)
            {
                // X, Y and Size are all required; if one is missing, node is null and reading
                // Value throws. Numbers are parsed with PDFUtil.NFI, the same format Save writes
                // them with.
                XmlNode node = pNode.Attributes.GetNamedItem("X");
                float x = float.Parse(node.Value, PDFUtil.NFI);

                node = pNode.Attributes.GetNamedItem("Y");
                float y = float.Parse(node.Value, PDFUtil.NFI);

                node = pNode.Attributes.GetNamedItem("Size");
                // Enum.Parse here is case-sensitive and throws on any text that is not a
                // DotSizeEnum name.
                m_eSize = (DotSizeEnum)Enum.Parse(typeof(DotSizeEnum), node.Value);

                m_oLocation = new HatchPoint(new PointF(x, y));

                // Points is reset to hold only the new HatchPoint, keeping it in step with
                // m_oLocation.
                m_oPoints.Clear();
                m_oPoints.Add(m_oLocation);
            }

            internal override void Save(XmlTextWriter pXmlWriter)
            {
                // The base writes the Type attribute "Dot", which FromXml uses to rebuild this
                // class.
                base.Save(pXmlWriter);

                pXmlWriter.WriteAttributeString("X", m_oLocation.X.ToString(PDFUtil.NFI));
                pXmlWriter.WriteAttributeString("Y", m_oLocation.Y.ToString(PDFUtil.NFI));
                pXmlWriter.WriteAttributeString("Size", m_eSize.ToString());
            }

            #endregion
        }
    }
}
