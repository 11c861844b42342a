using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using System;
using System.Collections.Generic;
using System.Drawing;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;


namespace DradeZa.Annotations
{
/// <summary>
/// Represents a caret annotation.
/// </summary>
public class AnnotationCaret : AnnotationMarkup
{
    /// <summary>
    /// Type name of this annotation.
    /// </summary>
    public const String NAME = "DradeZa.Annotations.AnnotationCaret";

    /// <summary>
    /// Gets the AnnotationTypeEnu for this annotation.
    /// </summary>
    public override AnnotationTypeEnu TYPE
    {
        get
        {
            return AnnotationTypeEnu.Caret;
        }
    }

    #region Construction

    internal AnnotationCaret(Document pDoc, Page pParent, PDFDictionary pDict)
        : base(pDoc, pParent, pDict)
    {
    }

    internal AnnotationCaret(Document pDoc, Page pParent)
        : base(pDoc, pParent)
    {

    }

    #endregion

    #region PDF

    internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
    {
        // Sy is always left out of the written data. RD is removed only when drawing data is
        // included.
        RemoveFromPDFDict(pDict, "Sy");
        if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
        {
            RemoveFromPDFDict(pDict, "RD");
        }
        return base.GetData(pDict, pGetDataFlgs);
    }

    internal override void SetData(PDFDictionary pDict)
    {
        RemoveFromMarkupCache(pDict, "Sy");
        RemoveFromMarkupCache(pDict, "RD");
        base.SetData(pDict);
    }

    /// <summary>
    /// Sets the coordinates of the caret annotation.
    /// </summary>
    /// <param name="pLocation">Bottom left location of the caret annotation.</param>
    /// <param name="pHeight">Height of the caret, based on 18.245 points by default.</param>
    public void SetCaret(PointF pLocation, float pHeight)
    {
        // The caret is 10 units tall for every 18.245 of pHeight and 1.2727 times as wide as it is
        // tall. A pHeight of 18.245 gives 10 by 12.727, and 36.49 gives 20 by 25.454.
        float scale = pHeight / 18.245F;
        float caretHeight = scale * 10F;
        float caretWidth = caretHeight * 1.2727F;
        float X = 0F;
        float Y = 0F;
        // In every branch pLocation ends up at the middle of the caret's base, with the apex
        // pointing away from it as RebuildData draws it. On 90 and 270 the width and height swap.
        // Any other remainder, negative ones included, takes the unrotated layout.
        switch (m_oPage.Rotate % 360)
        {
            case 90:
                X = pLocation.X - caretHeight;
                Y = pLocation.Y - caretWidth / 2F;
                this.ecm = new RectangleF(X, Y, caretHeight, caretWidth);
                break;
            case 180:
                X = pLocation.X - caretWidth / 2F;
                Y = pLocation.Y - caretHeight;
                this.ecm = new RectangleF(X, Y, caretWidth, caretHeight);
                break;
            case 270:
                X = pLocation.X;
                Y = pLocation.Y - caretWidth / 2F;
                this.ecm = new RectangleF(X, Y, caretHeight, caretWidth);
                break;
            default:
                X = pLocation.X - caretWidth / 2F;
                Y = pLocation.Y;
                this.ecm = new RectangleF(X, Y, caretWidth, caretHeight);
                break;
        }
        DefineBoundingBox();
    }

    #endregion

    RectangleF ecm;

    #region Properties

    /// <summary>
    /// Returns the text selection box location and size.
    /// </summary>
    public RectangleF CaretBox
    {
        get
        {
            return this.ecm;
        }
    }

    /// <summary>
    /// Gets the default text color.
    /// </summary>
    public Color DefaultTextColor
    {
        get
        {
            return Color.Blue;
        }
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Sets the subject value to the default "Inserted Text" in the current language.<br />
    /// Changes the subject cache but does not modify the actual PDFDictionary.
    /// </summary>
    public override void SetSubject()
    {
        // Only the cache entry changes, and m_sSubject is left as it is.
        bmc["Subj"] = new PDFTextString(Mirilix.Properties.Resources.MsgSubjectInsertedText).Encode();//"Inserted Text"
    }

    /// <summary>
    /// Sets the subject to the default "Replacement Text" in the current language.<br />
    /// Changes the subject cache but does not modify the actual PDFDictionary.
    /// </summary>
    public void SetReplacement()
    {
        m_sSubject = Mirilix.Properties.Resources.MsgSubjectReplacementText;//"Replacement Text"
        bmc["Subj"] = new PDFTextString(m_sSubject).Encode();
        // Unlike SetSubject, this also updates m_sSubject and sets IT to Replace.
        bmc["IT"] = new PDFName("Replace", false);
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Creates the default annotation data.
    /// </summary>
    protected override void CreateDefault()
    {
        base.CreateDefault();
        bmc["Subtype"] = new PDFName("Caret", false);
    }

    /// <summary>
    /// Returns true if this annotation is a type of text markup.
    /// </summary>
    public override Boolean IsTextMarkup
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Gets the properties supported by this type of annotation.
    /// </summary>
    public override AnnotationPropertyEnu SupportedProperties
    {
        get
        {
            return AnnotationPropertyEnu.Color | AnnotationPropertyEnu.Opacity;
        }
    }

    /// <summary>
    /// Moves the annotation to the specified point based on how it was drawn.
    /// </summary>
    /// <param name="pPoint">Location that points will be moved to.</param>
    /// <param name="pMultiSelect">True if multiple geometry attributes should be repositioned.</param>
    public override void PositionNormalized(PointF pPoint, Boolean pMultiSelect)
    {
        var rotation = this.Page.Rotate;
        // Only 90 and 270 swap the axes, so only then are both rectangles rotated before the move.
        if (rotation % 180 == 90)
        {
            this.ecm = PDFRectangle.Rotate(this.ecm, rotation, true);
            m_rRectBox = PDFRectangle.Rotate(m_rRectBox, rotation, true);
        }
        MoveToAdjustRotation(pPoint);
    }

    public override void Normalize(Int32 pOriginalRotation, Boolean pMultiSelect)
    {
        // Quarter turns transpose both rectangles together, so the caret keeps its place inside
        // the box until MoveTo rebuilds the box from ecm.
        if (pOriginalRotation % 180 == 90) //swap
        {
            float temp = this.ecm.Width;
            // ecm is a field, so its struct members are changed in place.
            this.ecm.Width = ecm.Height;
            ecm.Height = temp;
            temp = ecm.X;
            ecm.X = ecm.Y;
            ecm.Y = temp;

            temp = m_rRectBox.Width;
            m_rRectBox.Width = m_rRectBox.Height;
            m_rRectBox.Height = temp;
            temp = m_rRectBox.X;
            m_rRectBox.X = m_rRectBox.Y;
            m_rRectBox.Y = temp;
        }

        // Passing Point.Empty still moves the caret. MoveTo measures from the bounding box corner,
        // so the caret shifts until m_rRectBox starts at (0,0). A box at (100,50) moves ecm by
        // (-100,-50), and the group center moves with it when this is a grouped parent.
        MoveTo(Point.Empty, false, true);//pass it through to recreate the appearance and bounding box.
    }

    /// <summary>
    /// Moves the annotation to the specified point to reposition.
    /// </summary>
    /// <param name="pPoint">Location that points will be moved to.</param>
    /// <param name="pMultiSelect">True if multiple geometry attributes should be repositioned.</param>
    /// <param name="pMoveGroupCenter">True if you wish to move the annotation's group center</param>
    public override void MoveTo(PointF pPoint, Boolean pMultiSelect, Boolean pMoveGroupCenter)
    {
        Edit();
        //get distance from eventual starting point (without offset aka RectangleX)
        var X = m_rRectBox.X - pPoint.X;
        var Y = m_rRectBox.Y - pPoint.Y;

        if (pMoveGroupCenter & IsGroupedParent)//we'll move our center as well.
        {
            m_pGroupCenter = new PointF(m_pGroupCenter.X - X, m_pGroupCenter.Y - Y);
        }

        ecm = new RectangleF(ecm.X - X, ecm.Y - Y, ecm.Width, ecm.Height);

        DefineBoundingBox();
        Rebuild();
    }

    /// <summary>
    /// Moves the annotation to a point within the bounding box.
    /// </summary>
    /// <param name="pGroupBox">The total bounding box that the group of annotations must fit into.</param>
    /// <param name="pOffsetX">The X delta for movement.</param>
    /// <param name="pOffsetY">The Y delta for movement.</param>
    /// <param name="pScaleX">The X Scale for movement.</param>
    /// <param name="pScaleY">The Y Scale for movement.</param>
    public override void MoveToBoundingBox(RectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY)
    {
        Edit();
        // Each corner keeps its distance from the group box origin, scaled and then shifted by the
        // offset. With group X 0, ecm X 10, width 20, scale 2 and offset 5, the new left is 25 and
        // the right is 65.
        PointF NewTopLeft = new PointF(((ecm.X - pGroupBox.X) * pScaleX) + pOffsetX + pGroupBox.X, ((ecm.Y - pGroupBox.Y) * pScaleY) + pOffsetY + pGroupBox.Y);
        PointF NewBottomRight = new PointF(((ecm.X + ecm.Width - pGroupBox.X) * pScaleX) + pOffsetX + pGroupBox.X, ((ecm.Y + ecm.Height - pGroupBox.Y) * pScaleY) + pOffsetY + pGroupBox.Y);

        this.ecm = PDFRectangle.GetRectangle(NewTopLeft, NewBottomRight);
        DefineBoundingBox();
        Rebuild();
    }

    /// <summary>
    /// The box is ecm grown on every side by a tenth of its height, the same value RebuildData uses
    /// as line width. A 12.727 by 10 caret gives a 14.727 by 12 box. On 90 and 270 pages ecm.Height
    /// holds the caret's width, so the margin comes from that.
    /// </summary>
    private void DefineBoundingBox()
    {
        var TBoffset = this.ecm.Height / 10F;
        this.m_rRectBox = this.ecm;
        this.m_rRectBox.Inflate(TBoffset, TBoffset);
    }

    /// <summary>
    /// Function for populating the context menu with control points after behavior has been resolved but before user is even aware of the points.
    /// </summary>
    /// <param name="pCPD">Control point data container to be populated with points.</param>
    /// <param name="pResetAnchor">True if behaviormanager is more or less starting over in defining control points.</param>
    internal override void DefineControlPoints(ControlPointData pCPD, Boolean pResetAnchor)
    {
        // The base class is always handed a non-null list.
        if (pCPD.ControlPoints == null)
        {
            pCPD.ControlPoints = new List<ControlPoint>();
        }

        base.DefineControlPoints(pCPD, pResetAnchor);
    }

    #region Parse

    /// <summary>
    /// Parses all the data from re-parsing the PDF dictionary
    /// </summary>
    /// <param name="pBuildStreams">If streams should be built</param>
    /// <param name="pApplyUserUnitScale"></param>
    protected override void ParseData(Boolean pBuildStreams, Boolean pApplyUserUnitScale)
    {
        base.ParseData(pBuildStreams, pApplyUserUnitScale);
        // RD holds the insets left, top, right, bottom from the bounding box to the caret. Without
        // RD, ecm matches the bounding box.
        var rd = m_oDoc.ReparseReal(bmc["RD"]) as PDFArray;
        if (rd != null)
        {
            var left = (rd[0] as PDFNumber).ValueFloat;
            var top = (rd[1] as PDFNumber).ValueFloat;
            var right = (rd[2] as PDFNumber).ValueFloat;
            var bottom = (rd[3] as PDFNumber).ValueFloat;

            // A box of (0,0,14.727,12) with RD [1,1,1,1] gives a caret of (1,1,12.727,10).
            this.ecm = new RectangleF(m_rRectBox.X + left, m_rRectBox.Y + top, m_rRectBox.Width - left - right, m_rRectBox.Height - top - bottom);
        }
        else
        {
            this.ecm = m_rRectBox;
        }
    }
    #endregion

    #region Rebuild

    /// <summary>
    /// Rebuilds the internal data for this annotation.
    /// </summary>
    protected override void RebuildData()
    {
        // These are the inverse of ParseData, so reading RD back over the same box yields the same
        // ecm.
        float left = this.ecm.X - m_rRectBox.X;
        float top = this.ecm.Y - m_rRectBox.Y;
        float right = this.m_rRectBox.Width - left - this.ecm.Width;
        float bottom = this.m_rRectBox.Height - top - this.ecm.Height;

        PDFArray rda = new PDFArray();
        rda.Add(new PDFNumber(left));
        rda.Add(new PDFNumber(top));
        rda.Add(new PDFNumber(right));
        rda.Add(new PDFNumber(bottom));
        bmc["RD"] = rda;

        //Create FO
        bool unknownGuid = false;
        FormObject desiredFO = MakeFormObject(out unknownGuid);
        PDFContentBuilder desiredMCB = new PDFContentBuilder();
        PDFExtendedGraphicsState desiredES = MakeExtendedGraphicsStateWithResources(desiredFO);
        desiredES.AlphaFill = m_fOpacity;
        desiredES.AlphaStroke = m_fOpacity;
        desiredES.BlendMode = Mirilix.Utilities.Redline.BlendModeEnum.Normal;

        //Draw Content..
        desiredMCB.SetGraphicsState("BBGS");
        desiredMCB.SetStrokeRGB(m_oColor);
        desiredMCB.SetFillRGB(m_oColor);

        var lineWidth = this.ecm.Height / 10F;
        desiredMCB.SetLineWidth(lineWidth);

        PointF pt;
        float widthDivBy2 = this.ecm.Width / 2F;
        float heightDivBy2 = this.ecm.Height / 2F;
        // Two curves meet at the apex and ClosePath adds the straight base. Unrotated, the base
        // runs along Y from X to X + Width and the apex sits at X + Width/2, Y + Height. A 90
        // rotation puts the apex at the middle of the left edge, 180 puts it at Y, and 270 puts it
        // at the middle of the right edge.
        switch (m_oPage.Rotate % 360)
        {
            case 90:
                pt = new PointF(ecm.Location.X + ecm.Width, ecm.Location.Y);
                desiredMCB.MoveTo(pt);
                desiredMCB.CurveTo(new PointF(pt.X, pt.Y + heightDivBy2), new PointF(pt.X - widthDivBy2, pt.Y + heightDivBy2), new PointF(pt.X - this.ecm.Width, pt.Y + heightDivBy2));
                desiredMCB.CurveTo(new PointF(pt.X - widthDivBy2, pt.Y + heightDivBy2), new PointF(pt.X, pt.Y + heightDivBy2), new PointF(pt.X, pt.Y + ecm.Height));
                break;
            case 180:
                pt = new PointF(ecm.Location.X + ecm.Width, ecm.Location.Y + ecm.Height);
                desiredMCB.MoveTo(pt);
                desiredMCB.CurveTo(new PointF(pt.X - widthDivBy2, pt.Y), new PointF(pt.X - widthDivBy2, pt.Y - heightDivBy2), new PointF(pt.X - widthDivBy2, pt.Y - ecm.Height));
                desiredMCB.CurveTo(new PointF(pt.X - widthDivBy2, pt.Y - heightDivBy2), new PointF(pt.X - widthDivBy2, pt.Y), new PointF(pt.X - this.ecm.Width, pt.Y));
                break;
            case 270:
                pt = new PointF(ecm.Location.X, ecm.Location.Y + ecm.Height);
                desiredMCB.MoveTo(pt);
                desiredMCB.CurveTo(new PointF(pt.X, pt.Y - heightDivBy2), new PointF(pt.X + widthDivBy2, pt.Y - heightDivBy2), new PointF(pt.X + this.ecm.Width, pt.Y - heightDivBy2));
                desiredMCB.CurveTo(new PointF(pt.X + widthDivBy2, pt.Y - heightDivBy2), new PointF(pt.X, pt.Y - heightDivBy2), new PointF(pt.X, pt.Y - ecm.Height));
                break;
            default:
                pt = this.ecm.Location;
                desiredMCB.MoveTo(pt);
                desiredMCB.CurveTo(new PointF(pt.X + widthDivBy2, pt.Y), new PointF(pt.X + widthDivBy2, pt.Y + heightDivBy2), new PointF(pt.X + widthDivBy2, pt.Y + ecm.Height));
                desiredMCB.CurveTo(new PointF(pt.X + widthDivBy2, pt.Y + heightDivBy2), new PointF(pt.X + widthDivBy2, pt.Y), new PointF(pt.X + this.ecm.Width, pt.Y));
                break;
        }

        desiredMCB.ClosePath();
        desiredMCB.FillStroke();

        //Save Form Object
        RectangleF desiredBBox = m_rRectBox;
        SendFo(desiredFO, unknownGuid, desiredMCB, desiredBBox);
        
        base.RebuildData();
    }
    #endregion

    #region DrawNoApStream

    internal override void DrawNoApStream(APDFGraphics g, RectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
    {
        Color desiredColor = pDrawParams.ModifyColor(m_oColor);
        if (m_fOpacity < 1.0F)
        {
            // Opacity below 1 replaces the alpha, and 0.5 gives 127 because the cast truncates. At
            // 1, the alpha from ModifyColor is kept.
            desiredColor = Color.FromArgb((int)(byte)(m_fOpacity * 255F), desiredColor);
        }

        var lineWidth = this.ecm.Height / 10F;
        // A zero-height caret still gets a pen of 0.01 rather than a width of zero.
        IPDFPen pen = g.CreatePen(desiredColor, lineWidth == 0F ? .01F : lineWidth);
        IPDFBrush brush = g.CreateBrush(desiredColor);
        PointF pt;
        float widthDivBy2 = this.ecm.Width / 2F;
        float heightDivBy2 = this.ecm.Height / 2F;

        IPDFGraphicsPath path = g.CreateGraphicsPath();
        // This traces the same outline as RebuildData, so a caret drawn here matches one drawn
        // from its stream.
        switch (m_oPage.Rotate % 360)
        {
            case 90:
                pt = new PointF(this.ecm.Location.X + this.ecm.Width, this.ecm.Location.Y);
                path.AddBezier(pt,
                               new PointF(pt.X, pt.Y + heightDivBy2),
                               new PointF(pt.X - widthDivBy2, pt.Y + heightDivBy2),
                               new PointF(pt.X - this.ecm.Width, pt.Y + heightDivBy2));
                path.AddBezier(new PointF(pt.X - this.ecm.Width, pt.Y + heightDivBy2),
                               new PointF(pt.X - widthDivBy2, pt.Y + heightDivBy2),
                               new PointF(pt.X, pt.Y + heightDivBy2),
                               new PointF(pt.X, pt.Y + this.ecm.Height));
                break;
            case 180:
                pt = new PointF(this.ecm.Location.X + this.ecm.Width, this.ecm.Location.Y + this.ecm.Height);
                path.AddBezier(pt,
                               new PointF(pt.X - widthDivBy2, pt.Y),
                               new PointF(pt.X - widthDivBy2, pt.Y - heightDivBy2),
                               new PointF(pt.X - widthDivBy2, pt.Y - this.ecm.Height));
                path.AddBezier(new PointF(pt.X - widthDivBy2, pt.Y - this.ecm.Height),
                               new PointF(pt.X - widthDivBy2, pt.Y - heightDivBy2),
                               new PointF(pt.X - widthDivBy2, pt.Y),
                               new PointF(pt.X - this.ecm.Width, pt.Y));
                break;
            case 270:
                pt = new PointF(this.ecm.Location.X, this.ecm.Location.Y + this.ecm.Height);
                path.AddBezier(pt,
                               new PointF(pt.X, pt.Y - heightDivBy2),
                               new PointF(pt.X + widthDivBy2, pt.Y - heightDivBy2),
                               new PointF(pt.X + this.ecm.Width, pt.Y - heightDivBy2));
                path.AddBezier(new PointF(pt.X + this.ecm.Width, pt.Y - heightDivBy2),
                               new PointF(pt.X + widthDivBy2, pt.Y - heightDivBy2),
                               new PointF(pt.X, pt.Y - heightDivBy2),
                               new PointF(pt.X, pt.Y - this.ecm.Height));
                break;
            default:
                pt = this.ecm.Location;
                path.AddBezier(pt, new PointF(pt.X + widthDivBy2, pt.Y),
                                   new PointF(pt.X + widthDivBy2, pt.Y + heightDivBy2),
                                   new PointF(pt.X + widthDivBy2, pt.Y + this.ecm.Height));
                path.AddBezier(new PointF(pt.X + widthDivBy2, pt.Y + this.ecm.Height),
                               new PointF(pt.X + widthDivBy2, pt.Y + heightDivBy2),
                               new PointF(pt.X + widthDivBy2, pt.Y),
                               new PointF(pt.X + this.ecm.Width, pt.Y));
                break;
        }

        path.CloseFigure();
        g.DrawPath(pen, path);

        g.FillPath(brush, path);

        pen.Dispose();
        brush.Dispose();
        path.Dispose();
    }

    #endregion
    #endregion

}

}
