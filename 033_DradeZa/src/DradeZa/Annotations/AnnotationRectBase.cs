namespace DradeZa.Annotations
{
    using System;
    using System.Drawing;
    using Graphics = System.Drawing.Graphics;
    using DradeZa.PDFTypes;
    using DradeZa.Settings;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.PDFGraphics.Rendering;
    using System.Drawing.Imaging;

    /// <summary>
    /// Implements Base class AnnotationRectBase
    /// </summary>
    public abstract class AnnotationRectBase : AnnotationShapeBase
    {
        /// <summary>
        /// Gets an id which identifies this type of object.
        /// </summary>
        public new const string NAME = "DradeZa.Annotations.AnnotationRectBase";

        // Key name for 2D dictionary array for interior color.
        protected const string KEY_INTERIOR_COLOR = "IC";

        // Key name for a dictionary array following border effect,
        // used to replace the rectangle's bbox 
        protected const string KEY_RD = "RD";

        // Temporary bbox used while the annotation is in an editable state
        // because the PDF's BBox hosting the appearance stream does not need to
        // envelope the entire geometry of the annotation (such as when a border effect
        // is in use).
        protected const string KEY_TEMP_BBOX = "TempBBox";

        protected Color m_oInteriorColor;
        protected RectangleF m_rRectangle;

        /// <summary>
        /// Gets the type of the annotation.
        /// </summary>
        public override AnnotationTypeEnu TYPE
        {
            get { return AnnotationTypeEnu.Square; }
        }

        #region Constructors

        /// <summary>
        /// internal Rectangle constructor creates a new annotation from a pdf dictionary.
        /// </summary>
        /// <param name="pDoc">The document the annotation lies on.</param>
        /// <param name="pParent">The page that contains the annotation.</param>
        /// <param name="pDict">Specifies the dictionary defining the properties of the annotation.</param>
        internal AnnotationRectBase(Document pDoc, Page pParent, PDFDictionary pDict)
            : base(pDoc, pParent, pDict)
        {
        }

        /// <summary>
        /// internal Rectangle constructor, creates a new annotation from scratch.
        /// Use this whenever making a new annotation 
        /// </summary>
        /// <param name="pDoc">The PDF Document the annotation will live on.</param>
        /// <param name="pParent">The parent page of the annotation.</param>
        internal AnnotationRectBase(Document pDoc, Page pParent)
            : base(pDoc, pParent)
        {
            pDoc.EnsureMinVersion(1.3f);
        }

        #endregion
        #region Internal Methods

        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            SetDataCheckDictionaryValue(pDict, KEY_INTERIOR_COLOR);
            // The interior colour is always included. The RD and TempBBox entries are only
            // included when drawing data is requested.
            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                SetDataCheckDictionaryValue(pDict, KEY_RD);
                if (pGetDataFlgs.HasFlag(GetDataFlgs.ForExport))
                    pDict[KEY_TEMP_BBOX] = PDFRectangle.RectangleFToArray(m_rAPBBox);
                else
                    pDict[KEY_TEMP_BBOX] = PDFRectangle.RectangleFToArray(PDFRectangle.Scale(m_rAPBBox, 1f / UserUnit));
            }
            return base.GetData(pDict, pGetDataFlgs);
        }
        internal override void SetData(PDFDictionary pDict)
        {
            // Clears the keys this class owns before the base class restores the rest of the
            // dictionary.
            DeleteData(pDict, KEY_INTERIOR_COLOR);
            DeleteData(pDict, KEY_RD);
            DeleteData(pDict, KEY_TEMP_BBOX);
            base.SetData(pDict);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Get/Set the interior color of the rectangle.
        /// </summary>
        public override Color InteriorColor
        {
            get { return m_oInteriorColor; }
            set { m_oInteriorColor = value; }
        }
        /// <summary>
        /// Gets or Sets the rectangle of the annotation.
        /// </summary>
        public RectangleF RectangleF
        {
            get { return m_rRectangle; }
            set { m_rRectangle = value; }
        }
        /// <summary>
        /// Returns a bitwise OR'd bitmask of all the annotation properties
        /// that this annotation supports.
        /// <see cref="AnnotationPropertyEnu"/>
        /// </summary>
        /// <seealso cref="AnnotationPropertyEnu"/>
        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                return AnnotationPropertyEnu.Color | AnnotationPropertyEnu.ColorFill |
                    AnnotationPropertyEnu.Opacity | AnnotationPropertyEnu.OpacityFill |
                    AnnotationPropertyEnu.LineWidth | AnnotationPropertyEnu.LineStyle | AnnotationPropertyEnu.LineEffect |
                    AnnotationPropertyEnu.Rotation | AnnotationPropertyEnu.LayoutLocation |
                    AnnotationPropertyEnu.LayoutSize | AnnotationPropertyEnu.HatchPattern | AnnotationPropertyEnu.BlendMode | AnnotationPropertyEnu.LineStyleCustom;
            }
        }
        #endregion

        #region Public Methods

        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            // Control points bound the inner rectangle rather than the outer box.
            pCPD.DefineObjectBounds(m_rRectangle);
            base.DefineControlPoints(pCPD, pResetAnchor);
        }

        /// <summary>
        /// Lets subclasses reach the base control-point setup without the inner-rectangle bounds
        /// set above.
        /// </summary>
        protected void BaseDefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            base.DefineControlPoints(pCPD, pResetAnchor);
        }

        /// <summary>
        /// Positions the Annotation such that the origin point is either the first 
        /// point list element, or the mouse down point.
        /// </summary>
        /// <remarks>
        /// Should never be called 'in between' MoveTo() and PositonNormalized() calls. <seealso cref="Page.CreateNewAnnotation"/> 
        /// </remarks>
        /// <param name="pPoint">The point to center around.</param>
        ///<param name="pMultiSelect">Returns false if only one object was selected and true otherwise </param>
        public override void PositionNormalized(PointF pPoint, bool pMultiSelect)
        {
            int originalAngle = Page.Rotate;
            // Rotates both rectangles before positioning, so the move offset is computed in the
            // rotated frame.
            if ((originalAngle % 180) == 90)
            {
                m_rRectangle = PDFRectangle.Rotate(m_rRectangle, originalAngle, true);
                m_rRectBox = PDFRectangle.Rotate(m_rRectBox, originalAngle, true);
            }
            MoveToAdjustRotation(pPoint);
        }

        /// <summary>
        /// Normalizes the object (rotate back to 0 degrees) and records
        /// the rotation which was applied when the annotation was first created
        /// </summary>
        public override void Normalize(int pOriginalRotation, bool pMultiSelect)
        {
            // This is true for rotations of 90 and 270, where page width and height trade places.
            // Both rectangles must be swapped together, or the RD insets derived from them stop
            // matching.
            if ((pOriginalRotation % 180) == 90)
            {
                // Need to swap the x/width and y/height
                float temp = m_rRectangle.Width;
                m_rRectangle.Width = m_rRectangle.Height;
                m_rRectangle.Height = temp;

                temp = m_rRectangle.X;
                m_rRectangle.X = m_rRectangle.Y;
                m_rRectangle.Y = temp;

                temp = m_rRectBox.Width;
                m_rRectBox.Width = m_rRectBox.Height;
                m_rRectBox.Height = temp;

                temp = m_rRectBox.X;
                m_rRectBox.X = m_rRectBox.Y;
                m_rRectBox.Y = temp;
            }
            // Moves the outer box origin to (0, 0) after any axis swap.
            MoveTo(Point.Empty, false, true);
        }

        /// <summary>
        /// Preparatory work before calling Move(), such that 
        /// the Undo will record the correct coordinates.
        /// </summary>
        /// <exception cref="InvalidOperationException" >if move is illegal at this time</exception>
        /// <param name="pPoint"></param>
        /// <param name="pMultiSelect"></param>
        /// <param name="pMoveGroupCenter"></param>
        public override void MoveTo(PointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            // Edit() runs before any coordinate changes, so that undo records the position before
            // the move.
            Edit();
            // The offset is taken from the outer box, so the outer box's origin lands on pPoint.
            // Shifting the inner rectangle by the same amount keeps the RD insets unchanged.
            float dx = m_rRectBox.X - pPoint.X;
            float dy = m_rRectBox.Y - pPoint.Y;

            // The group center follows the move only when the caller asks for it and this
            // annotation is a grouped parent.
            if (pMoveGroupCenter & IsGroupedParent)
            {
                m_pGroupCenter = new PointF(m_pGroupCenter.X - dx, m_pGroupCenter.Y - dy);
            }
            m_rRectangle = new RectangleF(
                m_rRectangle.X - dx,
                m_rRectangle.Y - dy,
                m_rRectangle.Width,
                m_rRectangle.Height);
            m_rRectBox.Offset(-dx, -dy);
            Rebuild();
        }
        #endregion

        #region ANNOTATION_VALIDATION
        /// <summary>
        /// Parses the content stream into class members
        /// </summary>
        /// <param name="pBuildStreams">Set to false to avoid constructing new streams.</param>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            base.ParseData(pBuildStreams, pApplyUserUnitScale);
            PDFArray icArr = m_oDoc.Resolve(dict[KEY_INTERIOR_COLOR]) as PDFArray;
            if (icArr != null)
                m_oInteriorColor = ConvertColorArrayToColor(icArr);
            else
                m_oInteriorColor = Color.Transparent;

            RectangleF rectBox = m_rAPBBox;

            // A stored TempBBox takes precedence over the appearance BBox. It is removed once
            // read, so a later parse falls back to the appearance BBox.
            PDFArray bboxArr = dict[KEY_TEMP_BBOX] as PDFArray;
            if (bboxArr != null)
            {
                rectBox = PDFRectangle.ArrayToRectangleF(bboxArr);
                // TempBBox is written divided by UserUnit unless exporting, and this scaling
                // reverses that division.
                if (pApplyUserUnitScale)
                    rectBox = PDFRectangle.Scale(rectBox, UserUnit);
                dict.Remove(KEY_TEMP_BBOX);
            }

            PDFArray rd = m_oDoc.Resolve(dict[KEY_RD]) as PDFArray;
            if (rd != null)
            {
                // RD is expected to hold at least four numeric entries, read as left, top, right,
                // bottom.
                float offsetLeft = (rd[0] as PDFNumber).ValueFloat;
                float offsetTop = (rd[1] as PDFNumber).ValueFloat;
                float offsetRight = (rd[2] as PDFNumber).ValueFloat;
                float offsetBottom = (rd[3] as PDFNumber).ValueFloat;

                // Each RD value insets one side of the outer box: a box of (10, 20, 100, 50) with
                // RD [2, 3, 4, 5] gives an inner rectangle of (12, 23, 94, 42).
                m_rRectangle = new RectangleF(rectBox.X + offsetLeft, rectBox.Y + offsetTop,
                    rectBox.Width - offsetLeft - offsetRight, rectBox.Height - offsetTop - offsetBottom);
            }
            else
            {
                m_rRectangle = rectBox;
            }
        }

        /// <summary>
        /// Rebuilds the content stream of the object from its class members
        /// </summary>
        protected override void RebuildData()
        {
            // A transparent interior is stored as an absent IC entry. ParseData maps a missing IC
            // back to Transparent, so the round trip keeps the value.
            if (!IsColorTransparent(m_oInteriorColor))
                dict[KEY_INTERIOR_COLOR] = GetColorArray(m_oInteriorColor);
            else
                dict.Remove(KEY_INTERIOR_COLOR);
            base.RebuildData();
        }
        #endregion

        internal override void DrawBorder(APDFGraphics g)
        {
            // nothing
        }
    }
}
