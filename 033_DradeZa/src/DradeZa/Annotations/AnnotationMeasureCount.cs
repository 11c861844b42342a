using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Properties;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Defines a markup annotation representing a measurement count.
    /// </summary>
    public class AnnotationMeasureCount : AnnotationPolygon
    {
        /// <summary>
        /// Identifier string for this annotation class; it is not one of the keys written to the
        /// dictionary.
        /// </summary>
        public const string NAME = "DradeZa.Annotations.AnnotationMeasureCount";

        /// <summary>
        /// Written as the m_sIT value on every rebuild to mark the polygon as a count marker.
        /// </summary>
        public const string KEY_POLYGONCOUNT = "PolygonCount";
        public const string KEY_COUNTSCALE = "CountScale";
        public const string KEY_COUNTSTYLE = "CountStyle";

        private ControlPoint m_oControlPoint;

        internal AnnotationMeasureCount(Document pDoc, Page pParent, PDFDictionary pDict)
            : base(pDoc, pParent, pDict)
        {
        }

        public AnnotationMeasureCount(Document pDoc, Page pParent)
            : base(pDoc, pParent, AnnotationPolygon.PolygonTypeEnum.None)
        {
        }

        /// <summary>
        /// Gets the <c>AnnotationTypeEnu</c> type of this <c>Annotation</c>.
        /// </summary>
        /// <value>
        /// The <c>AnnotationTypeEnu</c> type of this <c>Annotation</c>.
        /// </value>
        /// <remarks>
        /// <para>
        /// This value will always be consistent among all <c>Annotation</c>
        /// derived classes and set it's initial value in the base classes
        /// constructors. Derived classes will use <c>AnnotationTypeEnu.UserDefined</c>
        /// for this value.
        /// </para>
        /// </remarks>
        public override AnnotationTypeEnu TYPE
        {
            get
            {
                return AnnotationTypeEnu.MeasureCount;
            }
        }

        /// <summary>
        /// <para>
        /// This wil take the XData dictionary (if it exists) and convert it expected fields.
        /// </para>
        /// </summary>
        /// <param name="pDict"></param>
        /// <param name="pGetDataFlgs">Exclusion list of keys.</param>
        /// <returns></returns>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            // Both count keys are handled before the base call. SetData handles the same two keys
            // in the same order.
            MoveXDataField(pDict, KEY_COUNTSTYLE);
            MoveXDataField(pDict, KEY_COUNTSCALE);
            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// This attempts to move the fields back into the XData dictionary.
        /// </summary>
        /// <param name="pDict"></param>
        internal override void SetData(PDFDictionary pDict)
        {
            SetXDataField(pDict, KEY_COUNTSTYLE);
            SetXDataField(pDict, KEY_COUNTSCALE);
            base.SetData(pDict);
        }

        /// <summary>
        /// Creates the default count data.
        /// </summary>
        protected override void CreateDefault()
        {
            base.CreateDefault();

            // A scale of 1 gives a half-size of 9 units in BuildPoints.
            m_fScale = 1;
            m_eCountStyle = MeasureCountStyleEnum.Checkmark;

            // Written explicitly because ParseData reads a missing or unknown style as Square, not
            // Checkmark.
            m_oPDFDict[KEY_COUNTSTYLE] = new PDFName("Checkmark", false);

            // Fill and foreground start equal. The Color setter keeps them equal afterwards.
            m_oInteriorColor = m_oColor;
            m_oPDFDict[KEY_INTERIOR_COLOR] = ConvertColorToDict(m_oInteriorColor);

            // A zero border width makes the marker fill-only. RebuildData forces it back to zero
            // on every rebuild.
            m_fBorderWidth = 0;
            PDFDictionary oDict = new PDFDictionary();
            oDict["W"] = new PDFNumber(m_fBorderWidth);
            oDict[KEY_TYPE] = new PDFName(KEY_BORDER, false);
            m_oPDFDict[KEY_BS] = oDict;
        }

        /// <summary>
        /// Sets the subject based on the current preferences.
        /// </summary>
        public override void SetSubject()
        {
            m_sSubject = Resources.MsgSubjectCount;
            m_oPDFDict["Subj"] = new PDFTextString(m_sSubject).Encode();
        }

        #region Public Properties

        /// <summary>
        /// Gets whether or not the popup data should include the AP stream data. Popup data
        /// is used for previews in viewers. For certain annotations, it is quicker and 
        /// does not lose clarity to simply draw the required shapes in the viewer the receives
        /// the FDF file. These will set this property to <c>False</c> for that purpose. This
        /// is currently only used by the primitive annotations (and icons) because they
        /// maintain independent data that can recreate the shape themselves, whereas something
        /// like a pencil or highlight annotation data would only be a point list and style and
        /// is not worth trying to recreate in the viewer.
        /// </summary>
        /// <value>
        /// Whether or not the AP stream dictionary should be included in the FDF Popup dictionary.
        /// </value>
        public override bool FDFIncludeAPData
        {
            get
            {
                return true;
            }
        }

        PointF m_oCenter;
        public PointF Center
        {
            get { return m_oCenter; }
            set { m_oCenter = value; }
        }

        private float m_fScale;
        public float Scale
        {
            get { return m_fScale; }
            set { m_fScale = value; }
        }

        private MeasureCountStyleEnum m_eCountStyle;
        public MeasureCountStyleEnum CountStyle
        {
            get { return m_eCountStyle; }
            set { m_eCountStyle = value; }
        }

        public override bool IsMeasure
        {
            get { return true; }
        }
        #endregion

        /// <summary>
        /// Left empty so no rotation handle is added. The marker's only control point is its
        /// center.
        /// </summary>
        protected override void DefineControlPointRotation(ControlPointData pCPD, bool bForceAdd)
        {
            //Do nothing
        }

        /// <summary>
        /// Gets or sets the foreground color of this <c>AnnotationMarkup</c>.
        /// </summary>
        /// <value>
        /// The foreground <c>Color</c> of this <c>AnnotationMarkup</c>.
        /// </value>
        public override Color Color
        {
            get
            {
                return base.Color;
            }
            set
            {
                base.Color = value;
                // A count marker has a single color, so a new foreground color also becomes the
                // fill color.
                InteriorColor = value;
            }
        }

        /// <summary>
        /// Returns all properties that are supported by this annotation. 
        /// </summary>
        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                return AnnotationPropertyEnu.Color | AnnotationPropertyEnu.Opacity | AnnotationPropertyEnu.Label;
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the object. About 1.0 is opaque, 0.0 is clear.
        /// </summary>
        public override float Opacity
        {
            get { return m_fOpacity; }
            set 
            { 
                m_fOpacity = value;
                // One opacity value drives both stroke and fill.
                m_fOpacityFill = value;
            }
        }

        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            if (pCPD.ControlPoints == null)
                pCPD.ControlPoints = new List<ControlPoint>();

            // The marker always has exactly one control point, at the center. Any other count,
            // including zero, rebuilds the list. Otherwise the existing point is moved in place.
            if (pCPD.ControlPoints.Count != 1)
            {
                pCPD.ControlPoints.Clear();
                m_oControlPoint = new ControlPoint(this, this.m_oCenter);
                pCPD.ControlPoints.Add(m_oControlPoint);
            }
            else
            {
                pCPD.ControlPoints[0].PointF = this.m_oCenter;
            }
        }

        public override ControlPoint ControlPointDefaultAnchor
        {
            get
            {
                var oCPD = this.ControlPointData;
                if (oCPD.ControlPoints == null)
                    return null;
                return oCPD.ControlPoints[0];
            }
        }

        public override void DrawProperties(APDFGraphics pPDFGraphics, Rectangle pRect)
        {
            // Fits a square icon as tall as pRect, centered horizontally and raised by one unit.
            // Example: a 60×20 rect gives a 20×20 square starting 20 units in.
            Rectangle oIconBounds = new Rectangle(pRect.X + (pRect.Width - pRect.Height) / 2, pRect.Y-1, pRect.Height, pRect.Height);
            float r = oIconBounds.Width / 2f;
            PointF oCenter = new PointF(
                oIconBounds.X + oIconBounds.Width / 2f,
                oIconBounds.Y + oIconBounds.Height / 2f);
            // BuildPoints uses 9 × scale as the half-size, so r / 9 makes the shape span the icon
            // exactly. Example: r = 10 gives scale ≈ 1.11 and a half-size of 10.
            float fScale = r / 9f;

            List<PointF> points = BuildPoints(m_eCountStyle, oCenter, fScale, 0);

            IPDFGraphicsPath oPath = pPDFGraphics.CreateGraphicsPath();
            oPath.AddLines(points.ToArray());
            // Mirrors the path about the icon's horizontal center line (y' = 2·cy − y). The point
            // list is built with Y pointing up, and this flips it for the icon.
            using (Matrix oFlip = new Matrix(1, 0, 0, -1.0f, 0, oCenter.Y * 2f))
                oPath.Transform(oFlip);

            IPDFBrush fillBrush = pPDFGraphics.CreateBrush(m_oInteriorColor);
            // The caller's smoothing mode is saved and restored, so only this fill is antialiased.
            SmoothingMode oSaveMode = pPDFGraphics.SmoothingMode;
            pPDFGraphics.SmoothingMode = SmoothingMode.HighQuality;
            pPDFGraphics.FillPath(fillBrush, oPath);
            pPDFGraphics.SmoothingMode = oSaveMode;
            fillBrush.Dispose();
            oPath.Dispose();
        }

        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            // The center is not stored. It is taken from the bounding box of the saved points, so
            // BuildPoints keeps each shape's bounds centered on pCenter. That keeps
            // parse-then-rebuild from drifting.
            this.m_oCenter = GraphicUtil.FindCenter(GraphicUtil.FindBoundingBoxPoints(m_oPoints));

            PDFNumber oScale = m_oPDFDict[KEY_COUNTSCALE] as PDFNumber;
            // A missing or non-numeric scale is read as 1. This matches RebuildData, which drops
            // the key when the scale is 1.
            m_fScale = oScale != null ? oScale.ValueFloat : 1;

            PDFName oCountStyle = m_oPDFDict[KEY_COUNTSTYLE] as PDFName;
            if (oCountStyle != null)
            {
                switch (oCountStyle.Value)
                {
                    case LE_CIRCLE:
                        CountStyle = MeasureCountStyleEnum.Circle;
                        return;
                    case "Triangle":
                        CountStyle = MeasureCountStyleEnum.Triangle;
                        return;
                    case LE_DIAMOND:
                        CountStyle = MeasureCountStyleEnum.Diamond;
                        return;
                    case "Checkmark":
                        CountStyle = MeasureCountStyleEnum.Checkmark;
                        return;
                }
            }
            // Reached for a missing key, an unrecognized name, or LE_SQUARE. Each other match
            // returns before this line.
            CountStyle = MeasureCountStyleEnum.Square;// Square is default, so how it would have displayed if it wasn't there
        }

        protected override void RebuildData()
        {
            // Set before base.RebuildData so the base call sees the count intent.
            this.m_sIT = KEY_POLYGONCOUNT;

            // A scale of 1 is the default, so the key is left out. CompareFloat avoids writing
            // 1.0000001 as a distinct value.
            if (PDFNumber.CompareFloat(m_fScale, 1) != 0)
                m_oPDFDict[KEY_COUNTSCALE] = new PDFNumber(m_fScale);
            else
                m_oPDFDict.Remove(KEY_COUNTSCALE);

            // build our points from the new scale value
            switch (m_eCountStyle)
            {
                case MeasureCountStyleEnum.Square:
                    m_oPDFDict[KEY_COUNTSTYLE] = new PDFName(LE_SQUARE, false);
                    break;
                case MeasureCountStyleEnum.Circle:
                    m_oPDFDict[KEY_COUNTSTYLE] = new PDFName(LE_CIRCLE, false);
                    break;
                case MeasureCountStyleEnum.Triangle:
                    m_oPDFDict[KEY_COUNTSTYLE] = new PDFName("Triangle", false);
                    break;
                case MeasureCountStyleEnum.Diamond:
                    m_oPDFDict[KEY_COUNTSTYLE] = new PDFName(LE_DIAMOND, false);
                    break;
                case MeasureCountStyleEnum.Checkmark:
                    m_oPDFDict[KEY_COUNTSTYLE] = new PDFName("Checkmark", false);
                    break;
            }
            // The points are rebuilt from center, style and scale, and turned by the page
            // rotation. Any earlier point list is discarded.
            List<PointF> pts = BuildPoints(m_eCountStyle, m_oCenter, m_fScale, m_oPage.Rotate);
            m_oPoints = new List<PolyPointItem>();
            foreach (PointF p in pts)
            {
                m_oPoints.Add(new PolyPointItem(p));
            }
            m_oPDFDict.Remove("TempNameID");

            m_fBorderWidth = 0;
            
            base.RebuildData();
        }

        public static List<PointF> BuildPoints(MeasureCountStyleEnum pStyle, PointF pCenter, float pScale, int pRotation)
        {
            List<PointF> points = new List<PointF>();
            // fSize is a half-extent. Example: scale 1 gives a square of side 18, or a circle of
            // radius 9.
            float fSize = 9 * pScale;
            switch (pStyle)
            {
                case MeasureCountStyleEnum.Circle:
                {
                    int n = 24;
                    // 24 steps of 15° each, converted to radians. Angles 0°, 90°, 180° and 270°
                    // are all hit, so the bounding box is centered on pCenter.
                    double delta = (360.0 / n) * (Math.PI / 180.0);

                    double theta = 0;
                    for (int i = 0; i < n; i++)
                    {
                        float x = (float)(fSize * Math.Cos(theta));
                        float y = (float)(fSize * Math.Sin(theta));

                        points.Add(new PointF(pCenter.X + x, pCenter.Y + y));

                        theta += delta;
                    }
                    break;
                }
                case MeasureCountStyleEnum.Triangle:
                {
                    // Vertices at 90°, 210° and 330°, so the apex points toward +Y.
                    double[] rad = new double[] { Math.PI * .5, Math.PI * .5 + (2 * Math.PI) / 3, Math.PI * .5 + (4 * Math.PI) / 3 };
                    foreach (double r in rad)
                    {
                        float fX = (float)(fSize * Math.Cos(r));
                        float fY = (float)(fSize * Math.Sin(r));
                        // Before the shift the Y range is −0.5·fSize to +fSize. Subtracting
                        // 0.25·fSize makes it −0.75·fSize to +0.75·fSize, centering the bounding
                        // box.
                        points.Add(new PointF(pCenter.X + fX, pCenter.Y + fY - 0.25f * fSize));
                    }
                    break;
                }
                case MeasureCountStyleEnum.Diamond:
                {
                    points.Add(new PointF(pCenter.X + fSize, pCenter.Y));
                    points.Add(new PointF(pCenter.X, pCenter.Y - fSize));
                    points.Add(new PointF(pCenter.X - fSize, pCenter.Y));
                    points.Add(new PointF(pCenter.X, pCenter.Y + fSize));
                    break;
                }
                case MeasureCountStyleEnum.Checkmark:
                {
                    // Offsets are multiples of fSize, so the checkmark scales with pScale. X spans
                    // ±fSize and Y spans ±0.7486262·fSize, which keeps its bounding box centered
                    // on pCenter.
                    points.Add(new PointF(pCenter.X - fSize, pCenter.Y - 0.020412179f * fSize));
                    points.Add(new PointF(pCenter.X - 0.7735472f * fSize, pCenter.Y + 0.20604035f * fSize));
                    points.Add(new PointF(pCenter.X - 0.2715433f * fSize, pCenter.Y - 0.29646426f * fSize));
                    points.Add(new PointF(pCenter.X + 0.7730459f * fSize, pCenter.Y + 0.7486262f * fSize));
                    points.Add(new PointF(pCenter.X + fSize, pCenter.Y + 0.52267355f * fSize));
                    points.Add(new PointF(pCenter.X - 0.27093855f * fSize, pCenter.Y - 0.7486262f * fSize));

                    break;
                }
                default: // default square
                {
                    points.Add(new PointF(pCenter.X - fSize, pCenter.Y - fSize));
                    points.Add(new PointF(pCenter.X + fSize, pCenter.Y - fSize));
                    points.Add(new PointF(pCenter.X + fSize, pCenter.Y + fSize));
                    points.Add(new PointF(pCenter.X - fSize, pCenter.Y + fSize));
                    break;
                }
            }
            // Rotation is about pCenter, so the center is unchanged. A zero rotation skips
            // creating the matrix.
            if (pRotation != 0)
            {
                Matrix rm = new Matrix();
                rm.RotateAt(pRotation, pCenter);
                GraphicUtil.TransformPoints(rm, points);
                rm.Dispose();
            }
            return points;
        }
    }
}
