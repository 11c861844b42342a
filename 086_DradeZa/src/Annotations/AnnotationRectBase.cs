/*
 * Keeps the inner rectangle of a rectangle-style annotation in step with its PDF dictionary.
 * ParseData reads the interior color (IC) and derives the rectangle by shrinking a bounding box by
 * the four RD differences, and RebuildData writes the color back or removes it. GetData and
 * SetData copy IC, RD and a temporary bounding-box entry to and from another dictionary, and
 * ParseData later consumes and removes that temporary entry. The positioning methods swap or shift
 * the rectangle's coordinates to handle page rotation and then call Rebuild.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Core.Logger;

namespace DradeZa.Annotations
{
    public abstract class AnnotationRectBase : AnnotationShapeBase
    {
		/// <summary>
		/// Appearance options that add the rectangle to the shape options.
		/// </summary>
		internal class RectBaseAppearanceOptions : ShapeBaseAppearanceOptions
		{
			public BBRectangleF Rectangle;
		}

        
        public new const string NAME = "DradeZa.Annotations.AnnotationRectBase";

        protected const string KEY_INTERIOR_COLOR = "IC";
        protected const string KEY_RD = "RD"; // Rectangle Differences - four-element list.
        protected const string KEY_TEMP_BBOX = "TempBBox";	// to save the BBox to be prepared for measure markup.

        /// <summary>
        /// Inner rectangle: set in ParseData from the bounding box minus the RD margins, shifted by
        /// MoveTo and swapped by Normalize.
        /// </summary>
        protected BBRectangleF m_rRectangle;

        public override AnnotationTypeEnu TYPE
        {
            get { return AnnotationTypeEnu.Square; }
        }

        internal AnnotationRectBase(Page pParent, PDFDictionary pDict) : base(pParent, pDict)
        { }

        internal AnnotationRectBase(Page pParent) : base(pParent)
        {
            // Only the constructor for a new annotation calls SetVersion(1.3f); the dictionary
            // constructor leaves the document version alone.
            pParent.Document.SetVersion(1.3f);
        }

        /// <summary>
        /// IC is always copied, but RD and the temporary box only with IncludeDrawingData. For
        /// export the box is stored as-is; otherwise it is divided by UserUnit, so with UserUnit 2
        /// a width of 100 is stored as 50. ParseData multiplies by UserUnit again when
        /// pApplyUserUnitScale is true.
        /// </summary>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            GetDataItem(pDict, KEY_INTERIOR_COLOR);

            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                GetDataItem(pDict, KEY_RD);

                if (pGetDataFlgs.HasFlag(GetDataFlgs.ForExport))
                    pDict[KEY_TEMP_BBOX] = PDFRectangle.RectangleFToArray(m_rAPBBox);
                else
                    pDict[KEY_TEMP_BBOX] = PDFRectangle.RectangleFToArray(PDFRectangle.ScaleRectangle(m_rAPBBox, 1f / UserUnit));
            }

            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// Copies back the same three keys that GetData writes, including the temporary box that
        /// ParseData reads.
        /// </summary>
        internal override void SetData(PDFDictionary pDict)
        {
            SetDataItem(pDict, KEY_INTERIOR_COLOR);
            SetDataItem(pDict, KEY_RD);
            SetDataItem(pDict, KEY_TEMP_BBOX);

            base.SetData(pDict);
        }

        #region Properties

        public BBRectangleF RectangleF
        {
            get { return m_rRectangle; }
            set { m_rRectangle = value; }
        }

        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                return AnnotationPropertyEnu.Color | AnnotationPropertyEnu.ColorFill | AnnotationPropertyEnu.Opacity | AnnotationPropertyEnu.OpacityFill |
                       AnnotationPropertyEnu.LineWidth | AnnotationPropertyEnu.LineStyle | AnnotationPropertyEnu.LineEffect | AnnotationPropertyEnu.Rotation | AnnotationPropertyEnu.LayoutLocation | AnnotationPropertyEnu.LayoutSize |
                        AnnotationPropertyEnu.HatchPattern | AnnotationPropertyEnu.BlendMode | AnnotationPropertyEnu.LineStyleCustom;
            }
        }
        #endregion

        #region Positioning

        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            // Puts rectangular control points around m_rRectangle before the base class adds its
            // own.
            pCPD.DefineRectangularControlPoints(m_rRectangle, true, true, true);
            base.DefineControlPoints(pCPD, pResetAnchor);
        }

        /// <summary>
        /// Lets subclasses skip this class's rectangular control points and call only the shape
        /// base's version.
        /// </summary>
        protected void BaseDefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            base.DefineControlPoints(pCPD, pResetAnchor);
        }

        public override void PositionNormalized(BBPointF pPoint, bool pMultiSelect)
        {
            int vRotation = Page.Rotate;

            // True for page rotations of 90 or 270, where the rectangle and box are turned before
            // the move.
            if (vRotation % 180 == 90)
            {
                m_rRectangle = PDFRectangle.Rotate(m_rRectangle, vRotation, true);
                m_rRectBox = PDFRectangle.Rotate(m_rRectBox, vRotation, true);
            }

            MoveToAdjustRotation(pPoint);
        }

        public override void Normalize(int pOriginalRotation, bool pMultiSelect)
        {
            // A quarter turn swaps X with Y and width with height, so a 20x50 rectangle at (10,30)
            // becomes 50x20 at (30,10).
            if (pOriginalRotation % 180 == 90)
            {
                float vTmp = m_rRectangle.Width;
                m_rRectangle.Width = m_rRectangle.Height;
                m_rRectangle.Height = vTmp;

                vTmp = m_rRectangle.X;
                m_rRectangle.X = m_rRectangle.Y;
                m_rRectangle.Y = vTmp;

                vTmp = m_rRectBox.Width;
                m_rRectBox.Width = m_rRectBox.Height;
                m_rRectBox.Height = vTmp;

                vTmp = m_rRectBox.X;
                m_rRectBox.X = m_rRectBox.Y;
                m_rRectBox.Y = vTmp;
            }

            // Moves the annotation so m_rRectBox's corner goes to BBPoint.Empty, also moving a
            // grouped parent's center.
            MoveTo(BBPoint.Empty, false, true);
        }

        public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            Edit();
            // The offset runs from m_rRectBox to the target. A box at (100,40) moved to (60,10)
            // gives dx 40 and dy 30, so the rectangle moves by (-40,-30). Only the rectangle and
            // group center move here; Rebuild follows.
            float vDx = m_rRectBox.X - pPoint.X;
            float vDy = m_rRectBox.Y - pPoint.Y;

            if (pMoveGroupCenter && IsGroupedParent)
            {
                m_pGroupCenter = new BBPointF(m_pGroupCenter.X - vDx, m_pGroupCenter.Y - vDy);
            }

            m_rRectangle = new BBRectangleF(m_rRectangle.X - vDx, m_rRectangle.Y - vDy, m_rRectangle.Width, m_rRectangle.Height);
            Rebuild();
        }
        #endregion

        #region Internal

        protected override void ParseData(Boolean pBuildStreams, Boolean pApplyUserUnitScale)
        {
            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            // Read through GetXRefItem so an indirect reference resolves too; a missing or
            // non-array IC means a transparent fill.
            PDFArray vIC = m_oDoc.GetXRefItem(m_oDict[KEY_INTERIOR_COLOR]) as PDFArray;

            if (vIC != null)
            {
                m_oInteriorColor = PDFArrayToColor(vIC);
            }
            else
            {
                m_oInteriorColor = BBColor.Transparent;
            }

            // Use the actual bounding box
            BBRectangleF vBBox = m_rAPBBox;

            // A saved temporary box is used instead of m_rAPBBox and then removed, so it is read
            // only once.
            if(m_oDict[KEY_TEMP_BBOX] is PDFArray vTempBBox)
            {
                vBBox = PDFRectangle.ArrayToRectangleF(m_oDoc, vTempBBox);

                if (pApplyUserUnitScale)
                    vBBox = PDFRectangle.ScaleRectangle(vBBox, UserUnit);

                m_oDict.Remove(KEY_TEMP_BBOX);
            }

            PDFArray vRD = m_oDoc.GetXRefItem(m_oDict[KEY_RD]) as PDFArray;

            if (vRD != null)
            {
                // RD is read as left, top, right, bottom and assumed to hold four PDFNumber
                // entries. A box (0,0,100,60) with RD [2,3,4,5] gives a rectangle at (2,3) sized
                // 94x52.
                float vLeft = ((PDFNumber)vRD[0]).ValueFloat;
                float vTop = ((PDFNumber)vRD[1]).ValueFloat;
                float vRight = ((PDFNumber)vRD[2]).ValueFloat;
                float vBottom = ((PDFNumber)vRD[3]).ValueFloat;

                m_rRectangle = new BBRectangleF(vBBox.X + vLeft, vBBox.Y + vTop,
                    vBBox.Width - vLeft - vRight,
                    vBBox.Height - vTop - vBottom);
            }
            else
            {
                m_rRectangle = vBBox;
            }
        }

        protected override void RebuildData()
        {
            // A transparent interior removes IC, so no fill color is written.
            if (!IsColorTransparent(m_oInteriorColor))
                m_oDict[KEY_INTERIOR_COLOR] = ColorToPDFArray(m_oInteriorColor);
            else
                m_oDict.Remove(KEY_INTERIOR_COLOR);

            base.RebuildData();
        }
        #endregion
    }
}
