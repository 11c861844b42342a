/*
 * Turns an annotation's public-facing state into its PDF dictionary, draws it, and exposes the
 * layout, border and flag properties that feed both steps. RebuildData writes the rectangle,
 * actions, color, contents, name, flags, border style and border effect into bmc. It then rebuilds
 * the appearances, reparses the data and regenerates control points before reordering the
 * annotation in the page tree. Draw picks a cached appearance from the activation and annotation
 * state, sets clip and transforms through SetApertureMethod, draws that appearance or the
 * DrawNoApStream fallback, and then calls DrawBorder. Most property setters only change fields, so
 * RebuildData must run afterwards for the dictionary to match them. Moving and resizing work
 * through control points and the normal appearance's drawing matrix.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Properties;
using DradeZa.ExceptionHandling;
using DradeZa.PIC;
using DradeZa.Forms;
using DradeZa.XDoc;
using System.Collections.Generic;
using Mirilix.Framework.Redline;
using DradeZa.OptionalContent;
using System.Windows.Forms;

using Mirilix.Drawing3D;
using DradeZa.Annotations.Appearance;
using DradeZa.Annotations.Buildable;
using Mirilix.Utilities;


namespace DradeZa.Annotations
{
    public partial class Annotation : DocObject
    {
        /// <summary>Updates the dictionary. To be called after all outward-facing changes.</summary>
        protected virtual void RebuildData()  // Rebuilds dictionary based upon object's public-facing properties
        {
            // Any exception in the dictionary steps is reported and swallowed, not rethrown.
            // Editing is cleared in the finally block, and the control-point and page-tree steps
            // after the try still run when a step failed.
            try
            {
                // clear the control points
                ControlPointData.Clear();

                // LOCATION
                bmc["Rect"] =  PDFRectangle.RectangleFToArray(
                    PDFRectangle.Unrotate(m_rRectBox, (1/m_oDoc.UserUnit)));

                // AA
                PDFDictionary actions = GetAdditionalActions();
                // An indirect reference is stored when the actions dictionary has one, otherwise
                // the dictionary is embedded directly; with no actions the AA key is removed.
                if (actions != null)
                    bmc["AA"] = actions.IndirectObject ?? actions;
                else
                    bmc.Remove("AA");

                // COLOR
                if (IsColorTransparent(m_oColor))
                {
                    // A transparent color writes an empty C array only when C already exists, so
                    // an annotation that never had a color key does not gain one.
                    if (bmc.ContainsKey("C"))
                        bmc["C"] = new PDFArray();
                }
                else
                    bmc["C"] = PDFObject.ColorToPDFArray(m_oColor);

                // CONTENTS
                if (m_sContents == null || m_sContents == "")
                    bmc.Remove(KEY_CONTENTS);
                else
                {
                    // PDFTextString encodes m_sContents for storage; null or empty contents took
                    // the branch above that removes the key instead.
                    PDFTextString string1 = new PDFTextString(m_sContents);
                    bmc[KEY_CONTENTS] = string1.Encode();
                }

                // NAME
                bool bothered = true;
                // NM is always rewritten when the key is already present; when it is absent,
                // SetNameIfMissing decides whether m_sNameID is added.
                if (!bmc.ContainsKey("NM"))
                    bothered = SetNameIfMissing;
                if(bothered)
                    bmc["NM"] = new PDFString(m_sNameID, PDFStringEncodeEnum.DontCare);

                // APPEARANCE FLAGS
                bmc["F"] = new PDFNumber((int)m_iFlags);

                // BORDER STYLE
                switch (m_eBorderMode)
                {
                    // None mode strips both border representations, the BS dictionary and the
                    // Border array.
                    case BorderModeEnu.None:
                        bmc.Remove(KEY_BS);
                        bmc.Remove(KEY_BORDER);
                        break;
                    case BorderModeEnu.BS:
                        // In BS mode the Border array is dropped unless RemoveBorderArrayOnRebuild
                        // returns false, in which case both keys can remain.
                        if (RemoveBorderArrayOnRebuild)
                            bmc.Remove(KEY_BORDER);

                        PDFObject bs_obj = bmc[KEY_BS];

                        PDFDictionary bsDict = null;
                        if (bs_obj != null)
                        {
                            // When BS is an indirect reference, its dictionary is loaded through
                            // m_oDoc.Create and its cross-reference entry is deleted before the
                            // dictionary is edited below.
                            if (bs_obj is PDFXRefPtr)
                            {
                                // recover what we need
                                bsDict = m_oDoc.Create(bs_obj) as PDFDictionary;
                                m_oDoc.DeleteFromXRef(bs_obj as PDFXRefPtr);
                            }
                            else if (bs_obj is PDFDictionary)
                                bsDict = bs_obj as PDFDictionary;
                        }
                        else
                        {
                            // With no BS entry, a new dictionary is registered as a
                            // cross-reference entry and stored by pointer, so BS is written as an
                            // indirect object.
                            bsDict = new PDFDictionary();
                            var xref = m_oDoc.CreateXRefEntry(bsDict);
                            bmc[KEY_BS] = xref.GetXRefPtr();
                        }

                        // border width
                        bsDict["W"] = new PDFNumber(m_fBorderWidth);

                        // border style
                        PDFName border_name = null;
                        // Each style maps to a single-letter name: Solid S, Dashed D, Beveled B,
                        // Inset I, Underline U.
                        switch (m_eBorderStyle)
                        {
                            case BorderStyleEnu.Solid:
                                border_name = new PDFName("S");
                                break;
                            case BorderStyleEnu.Dashed:
                                border_name = new PDFName("D");
                                break;
                            case BorderStyleEnu.Beveled:
                                border_name = new PDFName("B");
                                break;
                            case BorderStyleEnu.Inset:
                                border_name = new PDFName("I");
                                break;
                            case BorderStyleEnu.Underline:
                                border_name = new PDFName("U");
                                break;
                        }
                        bsDict["S"] = border_name;

                        // Only the dashed style keeps a D dash array. It is rebuilt from
                        // m_fBorderPatternUnscaled, the values set through BorderPattern, while
                        // DrawBorder uses the scaled copy.
                        if (border_name.Value != "D")
                            // remove useless border array
                            bsDict.Remove("D");
                        else
                        {
                            // border dash array
                            PDFArray line_pattern = new PDFArray();
                            foreach (float value in m_fBorderPatternUnscaled)
                                line_pattern.Add(new PDFNumber(value));
                            bsDict["D"] = line_pattern;
                        }

                        // Type is set to the name held in KEY_BORDER, so each BS dictionary
                        // written here carries W, S and Type.
                        bsDict[KEY_TYPE] = new PDFName(KEY_BORDER);

                        if (bsDict == null || bsDict.GetKeys().Count == 0)
                            bmc.Remove(KEY_BS);

                        break;

                }

                // BORDER EFFECT
                if ((m_eBorderEffect != BorderEffectEnum.None) || (m_fBorderEffectIntensity != 0))
                {
                    // A fresh BE dictionary replaces any existing one on each rebuild. It is
                    // written when the effect is not None or the intensity is non-zero. None with
                    // a non-zero intensity writes style S, and Cloudy writes C and adds the invert
                    // key only when inverted is true.
                    PDFDictionary be = new PDFDictionary();
                    switch (m_eBorderEffect)
                    {
                        case BorderEffectEnum.None:
                            be["S"] = new PDFName("S");
                            break;
                        case BorderEffectEnum.Cloudy:
                            be["S"] = new PDFName("C");
                            if (m_bBorderEffectInverted)
                                be[KEY_BORDER_EFFECT_INVERT] = new PDFBool(m_bBorderEffectInverted);
                            break;
                    }
                    // Intensity is written for both styles; for example, Cloudy with intensity 2
                    // gives S = C and I = 2.
                    be["I"] = new PDFNumber(m_fBorderEffectIntensity);

                    bmc[KEY_BORDER_EFFECT] = be;
                }
                else
                    bmc.Remove(KEY_BORDER_EFFECT);

                // handle the optional content group
                if (GetOptionalContentGroup() == null && m_oDoc.ActiveOCGroup != null)
                    SetOptionalContentGroup(m_oDoc.ActiveOCGroup);

                // rebuild my appearance stream
                RebuildAppearances();

                // parse my newly constructed data
                ParseData(true, true);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                // Editing is cleared whatever the outcome; Draw passes !Editing into its draw
                // parameters, so the flag affects the next paint.
                Editing = false;
            }
            
            // generate new controlpoints
            DefineControlPoints(ControlPointData, true);
            // Visible annotations are moved to the front of their container after every rebuild,
            // while hidden ones are only added to the page tree.
            if (!Hidden)
            {
                // visiblity as changed, throw it to the front
                m_oDoc.Documents.MoveContainingAnnotationToFront(this);
            }
            else
                m_oDoc.Documents.AddAnnotationToPageTree(this);
        }

        /// <summary>
        /// Marking the annotation activated makes Draw select AACache.Rollver regardless of the
        /// annotation state, and the refresh repaints it.
        /// </summary>
        public virtual void Activate()
        {
            bol = ActivationStateEnu.Activated;
            m_oDoc.Refresh(this);
        }

        /// <summary>
        /// Clears activation, removes the annotation from the active context's selected-in-group
        /// set when a context exists, and repaints.
        /// </summary>
        public virtual void DeActivate()
        {
            bol = ActivationStateEnu.None;
            if (Core.ActiveDocumentContext != null)
            {
                Core.ActiveDocumentContext.RemoveSelectedInGroupAnnotation(this);
            }
            m_oDoc.Refresh(this);
        }
        
        public void DoAnnotationRefresh()
        {
            m_oDoc.Refresh(this);
        }

        /// <summary>
        /// Returns the result of drawing the chosen appearance content, or true when no appearance
        /// content is drawn. The graphics state is initialised with pScale first and finalised in
        /// the finally block even if drawing throws.
        /// </summary>
        public virtual bool Draw(APDFGraphics g, RectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim, bool pNoSmoothing)
        {
        	bool pBackWardsSuccess = true;
        	
            try
            {
                g.InitializeGS(pScale);

                PDFContent normalContent = null;
                for (var i = 0; i < 2; i++)
                {
                    // Activation overrides the annotation state. An activated annotation draws its
                    // rollover appearance; otherwise Normal, Down or Rollover picks the matching
                    // cache entry, and any other state leaves the content null. The loop stops at
                    // the first non-null result.
                    if (bol == ActivationStateEnu.Activated)
                        normalContent = AACache.Rollver;
                    else
                    {
                        switch (m_eAnnotationState)
                        {
                            case AnnotationStateEnu.Normal:
                                normalContent = AACache.Normal;
                                break;

                            case AnnotationStateEnu.Down:
                                normalContent = AACache.Down;
                                break;

                            case AnnotationStateEnu.Rollover:
                                normalContent = AACache.Rollver;
                                break;

                            default:
                                break;
                        }
                    }
                    if (normalContent != null)
                        break;
                }
                


	            // Zero means the annot's alpha and blend will not be ignored but shown as is
	            float markupDimFraction = PreferenceKeg.MarkupDimFraction;

                //4.71.0005 when Global Dim is set to 1, the annot dimming should not happen
                if (markupDimFraction == 1)
                    pDim = false;

	            // While moving, the preference value is replaced by 0.4, which also keeps the
	            // content from being skipped by the check below.
	            if (Moving)
	                markupDimFraction = 0.4f;

                // Content is skipped only when dimming is requested and the fraction is zero or
                // less. For example, pDim true with a preference of 0 skips the content unless
                // Moving raised the fraction to 0.4, and DrawBorder runs in either case.
                if (!pDim || (pDim && markupDimFraction > 0))
                {
                    DrawParams drwParam = DrawParams.Annotation(pDim, markupDimFraction, !Editing, pNoSmoothing);

	                if (normalContent != null)
	                {
	                    if (normalContent.EnableBlending)
	                    {
	                        g.EnableBlendMode();
	                    }

	                    // The form object, when the content has one, supplies the matrix that
	                    // SetApertureMethod multiplies into the transform; a null form object
	                    // takes its translate-only path.
	                    FormObject formObj = normalContent.DocObject as FormObject;

	                    SetApertureMethod(g, formObj, pRectangle, pRotation, pScale, pBaseScale);
	                    // Only this branch changes pBackWardsSuccess; the DrawNoApStream fallback
	                    // returns nothing, so in that case the method returns true.
	                    pBackWardsSuccess = normalContent.Draw(g, RectangleF.Empty, -1, drwParam);
	                }
	                else
	                {
	                    // Without appearance content no form matrix or clip is applied.
	                    // DrawNoApStream paints nothing in this class, so only overriding
	                    // subclasses draw anything here.
	                    SetApertureMethod(g, null, pRectangle, pRotation, pScale, pBaseScale);
	                    DrawNoApStream(g, RectangleF.Empty, -1, drwParam);
	                }
                }
               

                // opacity must not have been reset. It is needed later near the 
                // end of the function for DrawBorder. Don't change unless you test it out.

                DrawBorder(g);
            }
            finally
            {
                // Reset graphics state here so it cannot leak out
                g.FinalizeGS();
            }

            return pBackWardsSuccess;
        }
        
        /// <summary>
        /// Draw calls this after SetApertureMethod has set transforms without a form matrix,
        /// passing an empty rectangle and the same draw parameters the appearance would get.
        /// </summary>
        internal virtual void DrawNoApStream(APDFGraphics pGraphics, RectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
        {
            // do nothing - derived classes override
        }

        /// <summary>
        /// Prepares the graphics in a fixed order. It first applies the clip and form matrix, or a
        /// plain translation when there is no form object, then the reverse-zoom scale, and last
        /// the NoRotate rotation with its compensating shift. Draw calls it before any content is
        /// drawn.
        /// </summary>
        internal void SetApertureMethod(APDFGraphics aGraphics, FormObject aFormObj, RectangleF aRectangle, int aRotation, float aScale, float aBaseScale)
        {
            // MODIFIES: input graphics
            // EFFECTS: Sets the aperture method for the graphics object

            // start with the annot's box
            // we don't want to draw outside this bounding box
            RectangleF rectangleF = RectangleF.Empty;
            // A non-empty view rectangle narrows the box to its overlap with m_rRectBox, and an
            // empty one keeps the whole box. Rectangles that do not overlap give RectangleF.Empty.
            if (!aRectangle.IsEmpty)
                // Only worry about the portion of this annot that matters
                rectangleF = RectangleF.Intersect(m_rRectBox, aRectangle);
            else
                rectangleF = m_rRectBox;

            bool noRotate = NoRotate;
            // If we are dealing with NoRotate we must work in unrotated space -- when wrangling documents stuff
            // Button annotations will ignore the noRotate flag because they have different requirements

            if (noRotate)
            {
                // we need to reverse the document rotation in order to compensate for the passed in (thus doc) rotation
                int rotation = (m_oPage.Rotate + aRotation) % 360;
                // The combined rotation is taken modulo 360. A page Rotate of 270 plus a view
                // rotation of 180 gives 90, so the clip box's width and height are swapped.
                if (rotation == 90 || rotation == 270)
                {
                    // we will need to swap the height and width
                    float hold = rectangleF.Width;
                    rectangleF.Width = rectangleF.Height;
                    rectangleF.Height = hold;
                }
            }

            // ProcessSet, translate to the annot, apply the AA/matrix (if needed), clip to the right rectangle
            if (aFormObj != null)
            {
                // The clip is set only on this path; when no form object is given, the graphics
                // are left unclipped.
                aGraphics.ClipPath = aGraphics.CreateClipPath(rectangleF);
                aGraphics.MultiplyTransform(aFormObj.GetDrawingMatrix());
            }
            else
            {
                // HACK for widgets, since we don't try to get back through the AA from our normal draw position
                // for Annotation3D, HACK because there is no form-object matrix
                // for AnnotationHyperlink, HACK because there is no way to safely assume noZoom
                // for NoZoom, we need to reverse the zoom
                if (this is Annotation3D || this is AnnotationWidget || this is AnnotationHyperlink || NoZoom)
                    aGraphics.TranslateTransform(m_rRectBox.X, m_rRectBox.Y);
            }

            if (NoZoom)
            {
                // graphics already scaled to view, need to scale again for reverse zoom
                float viewScale = aScale / aBaseScale;
                // The reverse zoom only shrinks. For aScale 3 and aBaseScale 1.5 the view scale is
                // 2 and the graphics are scaled by 0.5; a view scale below 1 leaves the drawing at
                // the current zoom.
                if (viewScale >= 1)
                    aGraphics.ScaleTransform(1/viewScale, 1/viewScale);
            }

            if (noRotate)
            {
                // We need to reverse any rotation that will be applied to this object, 
                //  but also make sure the translation from the object 
                aGraphics.RotateTransform(m_oPage.Rotate + aRotation);
                // After rotating by the combined angle, the origin is shifted by the box size. A
                // combined angle of 90 subtracts only the height, 180 subtracts both, 270
                // subtracts only the width, and 0 needs no shift.
                switch ((m_oPage.Rotate + aRotation) % 360)
                {
                    case 90:
                        aGraphics.TranslateTransform(0, -m_rRectBox.Height);
                        break;
                    case 180:
                        aGraphics.TranslateTransform(-m_rRectBox.Width, -m_rRectBox.Height);
                        break;
                    case 270:
                        aGraphics.TranslateTransform(-m_rRectBox.Width, 0);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns at once when a normal appearance exists, so borders are painted only for
        /// annotations drawn without one, and only when the width is non-zero.
        /// </summary>
        internal virtual void DrawBorder(APDFGraphics g)
        {
	        if(AACache.Normal != null)
	        {
		        return;
	        }
            if (m_fBorderWidth != 0.0)
            {
                // this indicates the area where the line will be drawn
                RectangleF rBorder = new RectangleF(m_fBorderWidth / 2, m_fBorderWidth / 2, m_rRectBox.Width - m_fBorderWidth, m_rRectBox.Height - m_fBorderWidth);

                // The current pen width is saved and restored after drawing, so later strokes on g
                // keep their width.
                float gs_penWidth = g.PenWidth;

                g.PenWidth = m_fBorderWidth;   // line Width

                switch (m_eBorderMode)
                {
                    // Border mode applies the scaled dash pattern only when one exists. BS mode
                    // picks by style, where Beveled and Inset draw nothing, and None mode draws
                    // nothing at all.
                    case BorderModeEnu.Border:
                        if(m_fBorderPatternScaled != null) // Border Array
                            g.PenDashPattern = m_fBorderPatternScaled;

                        g.DrawRectangle(rBorder.X, rBorder.Y, rBorder.Width, rBorder.Height);
                        break;

                    case BorderModeEnu.BS:
                        switch (m_eBorderStyle)
                        {
                            case BorderStyleEnu.Solid:
                                g.DrawRectangle(rBorder.X, rBorder.Y, rBorder.Width, rBorder.Height);
                                break;
                            case BorderStyleEnu.Dashed:
                                g.PenDashPattern = m_fBorderPatternScaled;
                                g.DrawRectangle(rBorder.X, rBorder.Y, rBorder.Width, rBorder.Height);
                                break;
                            case BorderStyleEnu.Underline:
                                // The underline side follows the page rotation. Zero and any
                                // unlisted angle draw along rBorder.Y, 90 along x = X + Width, 180
                                // along y = Y + Height, and 270 along X.
                                switch (this.Page.Rotate % 360)
                                {
                                    case 0:
                                    default:
                                        g.DrawLine(rBorder.X, rBorder.Y, rBorder.X + rBorder.Width, rBorder.Y);
                                        break;
                                    case 90:
                                        g.DrawLine(rBorder.X + rBorder.Width, rBorder.Y, rBorder.X + rBorder.Width, rBorder.Y + rBorder.Height);
                                        break;
                                    case 180:
                                        g.DrawLine(rBorder.X + rBorder.Width, rBorder.Y + rBorder.Height, rBorder.X, rBorder.Y + rBorder.Height);
                                        break;
                                    case 270:
                                        g.DrawLine(rBorder.X, rBorder.Y + rBorder.Height, rBorder.X, rBorder.Y);
                                        break;
                                }
                                break;
                        }
                        break;
                }
                g.PenWidth = gs_penWidth;
            }
        }

        internal AnnotationStateEnu AnnotationState
        {
            get
            {
                return m_eAnnotationState;
            }
            private set
            {
                // The document is refreshed only when the state actually changes, so assigning the
                // current state causes no repaint.
                if (value != m_eAnnotationState)
                {
                    m_eAnnotationState = value;
                    this.m_oDoc.Refresh(this);
                }
            }
        }

        /// <summary>
        /// Feeds the stored box into the virtual overload, which subclasses can override to adjust
        /// the returned rectangle.
        /// </summary>
        public RectangleF GetRect(int pDocRotation, float pScale, float pBaseScale)
        {
            return GetRect(m_rRectBox, pDocRotation, pScale, pBaseScale);
        }

        /// <summary>
        /// Applies the same reverse-zoom and rotation rules as SetApertureMethod to a rectangle.
        /// With NoZoom and a view scale of 2, a 40×20 box becomes 20×10. Under NoRotate, a combined
        /// rotation of 90 or 270 swaps width and height and keeps the location.
        /// </summary>
        protected virtual RectangleF GetRect(RectangleF pRect, int pDocRotation, float pScale, float pBaseScale)
        {
            RectangleF result = pRect;

            if (NoZoom)
            {
                float viewScale = pScale / pBaseScale;
                if (viewScale > 1)
                {
                    result.Height = result.Height / viewScale;
                    result.Width = result.Width/ viewScale;
                }
            }

            if (NoRotate)
            {
                switch ((m_oPage.Rotate + pDocRotation) % 360)
                {
                    case 90:
                    case 270:
                        return new RectangleF(result.X, result.Y , result.Height, result.Width);

                }
            }

            return result;
        }
        #region Properties

        public RectangleF APBBox
        {
            get { return m_rAPBBox; }
        }

        public RectangleF Rect
        {
            get { return m_rRectBox; }
        }

        public PointF Location
        {
            get { return m_rRectBox.Location; }
        }

        /// <summary>
        /// Layout space is the page's flipped axis without the page offset. The setter converts the
        /// target into control-point space and moves the annotation by its difference from the
        /// default anchor, and the getter undoes that conversion.
        /// </summary>
        public virtual PointF LayoutLocation
        {
            set
            {
                // A target within LAYOUT_EPSILON of the current location is ignored, which avoids
                // a move and rebuild for rounding noise.
                if (GraphicUtil.ComparePoints(value, LayoutLocation, LAYOUT_EPSILON)) return;
                
                PointF pageFlipPoint = m_oPage.ConvertPointToFlippedAxis(value, true);
                PointF defaultControlPoints = m_oPage.AddPageOffset(pageFlipPoint);
                ControlPoint defaultControlPoint = ControlPointDefaultAnchor;
                PointF currDefaultControlPoints = defaultControlPoint.PointF;
                // The delta is measured on the default anchor and then applied to the rectangle
                // location; moving the anchor from (10, 10) to (15, 30) shifts the Rect by (5,
                // 20).
                float derex = (defaultControlPoints.X - currDefaultControlPoints.X);
                float derey = (defaultControlPoints.Y - currDefaultControlPoints.Y);

                // A grouped parent moves itself first and then each group child by the same delta,
                // passing true for both MoveTo flags. If the parent is not an AnnotationMarkup,
                // nothing moves.
                if (IsGroupedParent)
                {
                    AnnotationMarkup parentAnnot = this as AnnotationMarkup;
                    if (parentAnnot != null)
                    {
                        //Move the parent first and then move every child the way the parent moved
                        RectangleF ParentRect = Rect;
                        PointF ppoint = ParentRect.Location;
                        MoveTo(new PointF(ppoint.X + derex, ppoint.Y + derey), true, true);
                        foreach (Annotation child in parentAnnot.GroupChildren)
                        {
                            PointF point = child.Rect.Location;
                            child.MoveTo(new PointF(point.X + derex, point.Y + derey), true, true); 
                        }
                    }
                }
                else
                {
                    //Start Patch, Keys: Style
                    //We need to know how the default control point will move 
                    PointF point = new PointF(m_rRectBox.X + derex, m_rRectBox.Y + derey);
                    //[Patch Fix] if there is a style for creation for callout that needs the text box to be re-aligned
                    //then we need to set the isMultiSelect to be false.
                    //The message MoveTo(point, false, false); that will be called at the end of in MoveTo method will
                    //invoke OnMoved method to be triggered. OnMoved method set the TextBox to be as the CalloutPoints
                    //This will cause a wrong re-calculation of the footer and CalloutSpacing issue. When isMultiSelect is false
                    //the OnMoved method will not be triggered, thus, there will be no re-calculation on OnMoved method.
                    //Please make sure this fix will not cause any other problem especially during annotation moving calculation.
                    MoveTo(point, false, false);
                }
                //End Patch, Keys: Style
            }
            // Returns PointF.Empty when there is no default anchor control point.
            get
            {
                ControlPoint controlPoint = ControlPointDefaultAnchor;
                if (controlPoint != null)
                {
                    PointF backPoint = m_oPage.RemovePageOffset(controlPoint.PointF);
                    PointF ret = m_oPage.ConvertPointToFlippedAxis(backPoint, false);
                    return ret;
                }
                else
                    return PointF.Empty;
            }
        }

        public virtual SizeF LayoutSize
        {
            // Grouped parents report the group's normalized control-point box, and others report
            // the control-point box mapped back through the appearance matrix.
            get
            {
                RectangleF size;
                if (IsGroupedParent)
                {
                    AnnotationMarkup annot = this as AnnotationMarkup;
                     new List<Annotation>() { this }.AddRange(annot.GroupChildren.ToArray());
                    // FindGroupControlPointBBoxNormalized returns an empty rectangle in this
                    // class, so a group size is reported only by subclasses that override it.
                    size = FindGroupControlPointBBoxNormalized();
                }
                else
                    size = BackThroughAAMatrixBox;
                    
                // Only the page rotation is used here, not a view rotation; a 30×80 box on a page
                // rotated 270 reports 80×30.
                switch (m_oPage.Rotate % 360)
                {
                    case 90:
                    case 270: 
                        {
                            SizeF tempSize = size.Size;
                            return new SizeF(tempSize.Height, size.Size.Width);
                        }
                    case 0:
                    case 180:
                    default: return size.Size;
                }
           }

            set // SEARCH_KEYS_MAY_STOP_NEXT_LINE //
            {
                // Resizing keeps the default anchor fixed and moves the control point opposite it.
                // The current extents and the new point are both worked out in unrotated space and
                // then mapped back.
                ControlPoint firstControlPoint = ControlPointDefaultAnchor;
                ControlPoint secondControlPoint = GetOppositeControlPoint(firstControlPoint);

                PointF firstPoint;
                PointF secondPoint;
                
                //[Patch Fix] grouped annotation 
                bool isGroup = IsGroupedParent;

                // For a grouped parent, the opposite point is rotated about the anchor by
                // GroupRotation before its offset is measured. The new point is rotated back by
                // the negative angle afterwards.
                if (isGroup)
                {
                    //Get the group rotation of the parent annotation type
                    AnnotationMarkup parentAnnot = this as AnnotationMarkup;
                    firstPoint = firstControlPoint.PointF;
                    secondPoint = secondControlPoint.PointF;
                    //Rotate the secondPoint w.r.t the group rotation annotation
                    System.Drawing.Drawing2D.Matrix rotationMatrix = new System.Drawing.Drawing2D.Matrix();
                    rotationMatrix.RotateAt(parentAnnot.GroupRotation, firstPoint);
                    secondPoint = GraphicUtil.TransformPoint(rotationMatrix, secondPoint);
                }
                else
                {
                    firstPoint = BackThroughTheAAMatrix(firstControlPoint.PointF);
                    secondPoint = BackThroughTheAAMatrix(secondControlPoint.PointF);
                }
                float x = System.Math.Abs(firstPoint.X - secondPoint.X);
                float y = System.Math.Abs(firstPoint.Y - secondPoint.Y);

                float newWidth = value.Width;
                float newHeight = value.Height;

                float temp;
                // The requested size is in layout orientation. On pages rotated 90 or 270 it is
                // swapped before the comparison, matching the swap in the getter.
                if ((m_oPage.Rotate % 360) == 90 || (m_oPage.Rotate % 360) == 270)
                {
                     temp = newWidth;
                     newWidth = newHeight;
                     newHeight = temp;
                }

                // A size within LAYOUT_EPSILON of the measured one returns without moving any
                // control point.
                if (GraphicUtil.CompareSize(new SizeF(x, y), new SizeF(newWidth, newHeight), LAYOUT_EPSILON))
                    return;

                // Each delta extends the second point away from the anchor on its own side. With
                // anchor (0, 0), second point (100, 50) and a new size of 120×40, the deltas are
                // 20 and −10 and the new point is (120, 40). When the second point is not greater
                // than the anchor on an axis, the delta is subtracted instead.
                float deltaX = newWidth - x;
                float deltaY = newHeight - y;

                float secondX;
                float secondY;
                if (secondPoint.X > firstPoint.X)
                    secondX = secondPoint.X + deltaX;
                else
                    secondX = secondPoint.X - deltaX;

                if (secondPoint.Y > firstPoint.Y)
                    secondY = secondPoint.Y + deltaY;
                else
                    secondY = secondPoint.Y - deltaY;

                PointF newPoint = new PointF(secondX, secondY);
                if (isGroup)
                {
                    AnnotationMarkup parentAnnot = this as AnnotationMarkup;
                    System.Drawing.Drawing2D.Matrix rotationMatrix = new System.Drawing.Drawing2D.Matrix();
                    rotationMatrix.RotateAt(-parentAnnot.GroupRotation, firstPoint);
                    newPoint = GraphicUtil.TransformPoint(rotationMatrix, newPoint);
                }
                else
                {
                    newPoint = ThroughTheAAMatrix(newPoint);
                }
                // MoveControlPoint is empty in this class, so the resize takes effect only in
                // subclasses that override it.
                MoveControlPoint(secondControlPoint, newPoint);
            }
        }

        public virtual RectangleF FindGroupControlPointBBoxNormalized()
        {
            return RectangleF.Empty;
        }

        /// <summary>
        /// False here, so the group paths in LayoutLocation and LayoutSize run only where a
        /// subclass overrides this.
        /// </summary>
        public virtual bool IsGroupedParent
        {
            get { return false; }
        }

        /// <summary>
        /// The setter only stores the value; RebuildData later turns it into the C array, with
        /// transparent colors handled separately.
        /// </summary>
        public virtual Color Color
        {
            get
            {
                return m_oColor;
            }
            set
            {
                m_oColor = value;
            }
        }

        /// <summary>
        /// Both accessors throw NotSupportedException in this class, so only overriding subclasses
        /// provide an interior color.
        /// </summary>
        public virtual Color InteriorColor
        {
            get
            {
                throw new NotSupportedException(Resources.ErrMsgInteriorColorNotSupported);
            }
            set
            {
                throw new NotSupportedException(Resources.ErrMsgInteriorColorNotSupported);
            }
        }

        /// <summary>
        /// Read-only and virtual; in this class it returns the same field as Color.
        /// </summary>
        public virtual Color FilterColor
        {
            get
            {
                return m_oColor;
            }
        }

        /// <summary>
        /// The setter only stores the text; RebuildData writes it and removes the key when it is
        /// null or empty.
        /// </summary>
        public string Contents
        {
            get
            {
                return m_sContents;
            }
            set
            {
                m_sContents = value;
            }
        }

        /// <summary>
        /// Gets the text to display as a tooltip for the annotation.  Will return the same text as the contents property unless the annotation
        /// is of a type that uses contents for a different purpose. The Widget subclass for example overrides this property to make it return
        /// the alternate field name (a.k.a fully qualified field name). 
        /// </summary>
        public virtual string ToolTipText
        {
            // When the contents are a hyperlink and the annotation is neither locked nor
            // read-only, a CRLF and the follow-link hint resource are appended. Otherwise the raw
            // contents are returned, possibly null.
            get
            {
                if (ContentsIsHyperlink && !Locked && !ReadOnly)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(m_sContents);
                    sb.Append("\r\n");
                    sb.Append(Resources.StrCTRLClickToFollowLink);
                    return sb.ToString();
                }
                else
                    return m_sContents;

            }
        }

        /// <summary>
        /// Kept only in the field; RebuildData writes it to NM when that key exists or
        /// SetNameIfMissing allows adding it.
        /// </summary>
        public string NameID
        {
            get
            {
                return m_sNameID;
            }
            set
            {
                m_sNameID = value;
            }
        }

        /// <summary>
        /// m_sModDate is parsed as a PDF date on every read, and a null or empty string gives
        /// DateTime.MinValue.
        /// </summary>
        public DateTime ModDate
        {
            get
            {
                if (m_sModDate != null && m_sModDate != String.Empty)
                {
                    PDFDate itsdate = new PDFDate(m_sModDate);
                    return itsdate.DateTime;
                }

                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Setting a width also switches the border mode to BS, so the next RebuildData writes a BS
        /// dictionary even if the annotation had a Border array or no border.
        /// </summary>
        public float BorderWidth
        {
            get
            {
                return m_fBorderWidth;
            }

            set
            {
                m_eBorderMode = BorderModeEnu.BS;
                m_fBorderWidth = value;
            }
        }
        /// <summary>
        /// Also forces BS mode; setting the style alone leaves both dash pattern fields unchanged.
        /// </summary>
        public BorderStyleEnu BorderStyle
        {
            get
            {
                return m_eBorderStyle;
            }

            set
            {
                m_eBorderMode = BorderModeEnu.BS;
                m_eBorderStyle = value;
            }
        }
        /// <summary>
        /// A non-null pattern forces BS mode with the Dashed style and refreshes the scaled copy
        /// through UpdateBorderPattern. Null reverts the style to Solid and clears the scaled copy
        /// but leaves the border mode as it was.
        /// </summary>
        public float[] BorderPattern
        {
            get
            {
                return m_fBorderPatternUnscaled;
            }

            set
            {
                m_fBorderPatternUnscaled = value;

                if (m_fBorderPatternUnscaled != null)
                {
                    m_eBorderMode = BorderModeEnu.BS;
                    m_eBorderStyle = BorderStyleEnu.Dashed;
                    UpdateBorderPattern();
                }
                else
                {
                    m_eBorderStyle = BorderStyleEnu.Solid;
                    m_fBorderPatternScaled = null;
                }
            }
        }

        public BorderEffectEnum BorderEffect
        {
            get
            {
                return m_eBorderEffect;
            }
            set
            {
                m_eBorderEffect = value;
            }
        }

        public float BorderEffectIntensity
        {
            get
            {
                return m_fBorderEffectIntensity;
            }
            set
            {
                m_fBorderEffectIntensity = value;
            }
        }
        public bool BorderEffectInverted
        {
            get
            {
                return m_bBorderEffectInverted;
            }
            set
            {
                m_bBorderEffectInverted = value;
            }
        }

       /// <summary>
       /// Cloudy counts only with a positive intensity. Cloudy with intensity 0 is not cloudy here,
       /// though RebuildData still writes a BE dictionary for it.
       /// </summary>
       public bool IsCloudy
        {
            get
            {
                return m_eBorderEffect == BorderEffectEnum.Cloudy && m_fBorderEffectIntensity > 0;
            }
        }

        protected virtual bool RemoveBorderArrayOnRebuild
        {
            get { return true; }
        }

        #region Appearance Flags
        /// <summary>
        /// Raw flag word that RebuildData writes to F; each named flag property below reads or sets
        /// one bit of it.
        /// </summary>
        internal uint Flags
        {
            get
            {
                return m_iFlags;
            }
            set
            {
                m_iFlags = value;
            }
        }

        /// <summary>
        /// Virtual and protected, unlike InvisibleFlag, which always reports the raw bit; Hidden
        /// consults this one, so an override changes what hides the annotation.
        /// </summary>
        protected virtual bool Invisible
        {
            get
            {
                return ((m_iFlags & FLAG_INVISIBLE) == FLAG_INVISIBLE);
            }
        }

        public bool InvisibleFlag
        {
            get
            {
                return ((m_iFlags & FLAG_INVISIBLE) == FLAG_INVISIBLE);
            }
            set
            {
                if (value)
                    m_iFlags |= FLAG_INVISIBLE;
                else
                    m_iFlags &= ~FLAG_INVISIBLE;
            }
        }

        /// <summary>
        /// True when the hidden bit is set, the annotation is an ungrouped AnnotationText reply,
        /// Invisible is true, or bom is non-null and not On. RebuildData uses the result to choose
        /// between moving the annotation to the front and adding it to the page tree.
        /// </summary>
        public virtual bool Hidden
        {
            get
            {
                bool flag = ((m_iFlags & FLAG_HIDDEN) == FLAG_HIDDEN);

                AnnotationText reply = this as AnnotationText;
                // PDF spec 12.5.6.2 states that isHidden flag must be for valid statement
                bool isReply = false;
                if (reply != null)
                    isReply = (reply.InReplyTo != null && !reply.IsGrouped);

                bool isLayerOff = false;
                if (bom != null)
                    isLayerOff = !bom.On;

                if (flag || isReply || Invisible || isLayerOff)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Raw bit only; Hidden can be true while this is false.
        /// </summary>
        public bool HiddenFlag
        {
            get
            {
                return ((m_iFlags & FLAG_HIDDEN) == FLAG_HIDDEN);
            }
            set
            {
                if (value)
                    m_iFlags |= FLAG_HIDDEN;
                else
                    m_iFlags &= ~FLAG_HIDDEN;
            }
        }

        /// <summary>
        /// When the toggle bit is set, the NoView bit is read inverted; a clear NoView bit with the
        /// toggle set reports true.
        /// </summary>
        public virtual bool NoView
        {
            get
            {
                // toggle has been overridden for cloud fields
                // only pay attention to the view flag in non-cloud fields
                bool flag = ((m_iFlags & FLAG_NOVIEW) == FLAG_NOVIEW);
                if (ToggleNoView)
                    return !flag;
                else
                    return flag;
            }
        }

        public bool NoViewFlag
        {
            get
            {
                return ((m_iFlags & FLAG_NOVIEW) == FLAG_NOVIEW);
            }
            set
            {
                if (value)
                    m_iFlags |= FLAG_NOVIEW;
                else
                    m_iFlags &= ~FLAG_NOVIEW;
            }
        }

        /// <summary>
        /// Toggles the state of the Noview Flag. To be used in the case of a bugged 3d form.
        /// </summary>
        public bool ToggleNoView
        {
            // Has no setter; the toggle bit changes only through Flags or m_iFlags.
            get
            {
                return ((m_iFlags & FLAG_TOGGLE_NOVIEW) == FLAG_TOGGLE_NOVIEW);
            }
        }

        public virtual bool Print
        {
            get
            {
                return ((m_iFlags & FLAG_PRINT) == FLAG_PRINT);
            }
            set
            {
              if (value)
                m_iFlags |= FLAG_PRINT;
              else
                m_iFlags &= ~FLAG_PRINT;
            }
        }

        /// <summary>
        /// Read by SetApertureMethod and GetRect to undo the view zoom, and by SetApertureMethod to
        /// choose the translate-only path.
        /// </summary>
        public virtual bool NoZoom
        {
            get
            {
                return ((m_iFlags & FLAG_NOZOOM) == FLAG_NOZOOM);
            }
            set
            {
              if (value)
                m_iFlags |= FLAG_NOZOOM;
              else
                m_iFlags &= ~FLAG_NOZOOM;
            }
        }

        /// <summary>
        /// Read by SetApertureMethod and GetRect, which both combine the page rotation with the
        /// view rotation to undo it.
        /// </summary>
        public virtual bool NoRotate
        {
            get
            {
                return ((m_iFlags & FLAG_NOROTATE) == FLAG_NOROTATE);
            }
            set
            {
              if (value)
                m_iFlags |= FLAG_NOROTATE;
              else
                m_iFlags &= ~FLAG_NOROTATE;
            }
        }

        /// <summary>
        /// The setter is protected; together with Locked, this flag suppresses the follow-link hint
        /// in ToolTipText.
        /// </summary>
        public virtual bool ReadOnly
        {
            get
            {
                return ((m_iFlags & FLAG_READONLY) == FLAG_READONLY);
            }
            protected set
            {
              if (value)
                m_iFlags |= FLAG_READONLY;
              else
                m_iFlags &= ~FLAG_READONLY;
            }
        }

        public bool Locked
        {
            get
            {
                return (m_iFlags & FLAG_LOCKED) == FLAG_LOCKED;
            }
            set
            {
                if (value)
                    m_iFlags |= FLAG_LOCKED;
                else
                    m_iFlags &= ~FLAG_LOCKED;
            }
        }

        #endregion Appearance Flags

        #endregion Properties

        /// <summary>
        /// Returns the region of the owned screen space for this annotation.  Generally this will be a rectangle but can
        /// be any arbitrary shape.  
        /// </summary>
        public virtual Region GetSelectableRegion(int pDocRotation, float pScale, float pBaseScale)
        {
            // The base region is the GetRect rectangle with zoom and rotation adjustments; a new
            // Region is created on each call and is IDisposable.
            return new Region(GetRect(pDocRotation, pScale, pBaseScale));
        }

        #region Mouse Handlers

        // Gets called before creating annot from mouse interactions (before we know what position it should be drawn)
        public virtual void PreRebuildNormalize()
        {
        }


        /// <summary>
        /// Moves to the placed point, then on pages whose rotation modulo 180 is 90 it swaps the
        /// box's width and height, writes the new Rect and rebuilds. Normalize performs the reverse
        /// swap based on the original rotation.
        /// </summary>
        public virtual void PositionNormalized(PointF pPoint, bool pMultiSelect)
        {
            // Called after rebuilding with mouse interactions                                  
            // to move to where it was placed to where it was during interaction
            MoveTo(pPoint, pMultiSelect, true);

            // ** could do a multiple of 90
            if (this.Page.Rotate % 180 == 90)
            {
                float maybewidth = m_rRectBox.Width;
                m_rRectBox.Width = m_rRectBox.Height;
                m_rRectBox.Height = maybewidth;

                Edit();
                bmc["Rect"] = PDFRectangle.RectangleFToArray(
                    PDFRectangle.Unrotate(m_rRectBox, (1 / m_oDoc.UserUnit)));
                Rebuild();
            }
            
        }

        // Called after we finished interacting          
        public virtual void Normalize(int pOriginalRotation, bool pMultiSelect)
        {
            // ** could do a multiple of 90
            if (pOriginalRotation % 180 == 90)
            {
                // We need to reverse the width & height from placing the image
                float maybewidth = m_rRectBox.Width;
                // Undoes the width and height swap for an original rotation of 90 or 270 and
                // writes Rect without calling Edit or Rebuild, because the MoveTo that follows
                // calls both.
                m_rRectBox.Width = m_rRectBox.Height;
                m_rRectBox.Height = maybewidth;

                bmc["Rect"] = PDFRectangle.RectangleFToArray(
                    PDFRectangle.Unrotate(m_rRectBox, (1 / m_oDoc.UserUnit)));
            }

            // Point.Empty is the origin, so the stored rectangle is moved to (0, 0), reparsed and
            // rebuilt.
            MoveTo(Point.Empty, pMultiSelect, true);
            // Now we are in final position & rotation
        }
        
        // CALL_SITE: AnnotMove
        protected void MoveToAdjustRotation(PointF pPoint)
        {
            // Shifts the point by the box size according to the page rotation before moving. On a
            // page rotated 180, a point of (200, 300) for a 50×20 box becomes (150, 280). Only
            // exact values of 90, 180 and 270 are shifted, so 450 moves unchanged.
            switch (this.Page.Rotate)
            {
                case 90:
                    pPoint.X -= m_rRectBox.Width;
                    break;
                case 180:
                    pPoint.X -= m_rRectBox.Width;
                    pPoint.Y -= m_rRectBox.Height;
                    break;
                case 270:
                    pPoint.Y -= m_rRectBox.Height;
                    break;
            }
            MoveTo(pPoint, false, true);
        }

        /// <summary>
        /// Moves the stored Rect rather than m_rRectBox. The PDF rectangle is converted with
        /// UserUnit, moved to pPoint, converted back and written, and then ParseData refreshes the
        /// fields before Rebuild runs.
        /// </summary>
        public virtual void MoveTo(PointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            Edit();

            this.ControlPointData.Clear();

            // change the data which triggers the appearance rebuild and parse (we don't need to call rebuild)
            PDFRectangle box = new PDFRectangle(bmc["Rect"] as PDFArray);
            box.Rotate(this.UserUnit);
            box.MoveTo(pPoint);
            box.Rotate(1 / this.UserUnit);
            bmc["Rect"] = box.PDFArray;

            ParseData(false, true);
            Rebuild();
        }

        public virtual void MoveToBoundingBox(RectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY)
        {
            // Leave this empty. This is to be implemented by the derived class
        }

        // CALL_SITE: AnnotMove B
        public virtual void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
        {
        }

        /// <summary>
        /// Maps the default anchor and its opposite control point through BackThroughTheAAMatrix
        /// and returns the rectangle spanning them. If either point is missing, it falls back to
        /// the appearance bounding box.
        /// </summary>
        public RectangleF BackThroughAAMatrixBox
        {
            get
            {
                ControlPoint cp1 = this.ControlPointDefaultAnchor;
                ControlPoint cp2 = this.GetOppositeControlPoint(cp1);

                if (cp1 != null && cp2 != null)
                {
                    PointF left = BackThroughTheAAMatrix(cp1.PointF);
                    PointF right = BackThroughTheAAMatrix(cp2.PointF);

                    return PDFRectangle.GetRectangle(left, right);
                }
                else
                    return this.m_rAPBBox;
            }
        }

        /// <summary>
        /// Drawing matrix of the normal appearance's form object, or null when that content is not
        /// a form object; AAMatrixInvert returns the inverse from the same object.
        /// </summary>
        public Matrix AAMatrix
        {
            get
            {
                PDFContent content = AACache.Normal;
                FormObject formObj = content.DocObject as FormObject;
                if (formObj == null)
                    return null;                
                return formObj.GetDrawingMatrix();
            }
        }
        
        public Matrix AAMatrixInvert
        {
            get
            {
                PDFContent content = AACache.Normal;
                FormObject formObj = content.DocObject as FormObject;
                if (formObj == null)
                    return null;
                return formObj.GetInverseMatrix();
            }
        }

        /// <summary>
        /// Wraps the point in a one-element array so the array overload can transform it in place,
        /// then returns the transformed value.
        /// </summary>
        public PointF ThroughTheAAMatrix(PointF pPoint)
        {
            PointF[] pPoints = { pPoint };
            ThroughTheAAMatrix(pPoints);
            return pPoints[0];
        }

        /// <summary>
        /// Transforms the points in place by the normal appearance's drawing matrix; with no normal
        /// appearance the points are left unchanged.
        /// </summary>
        public void ThroughTheAAMatrix(PointF[] pPoints)
        {
            PDFContent content = AACache.Normal;
            if (content == null)
                return;
            FormObject formObj = content.DocObject as FormObject;
            Matrix matrix = formObj.GetDrawingMatrix();
            GraphicUtil.TransformPoints(matrix, pPoints);
        }

        /// <summary>
        /// Same as the array overload, transforming the list elements in place.
        /// </summary>
        public void ThroughTheAAMatrix(List<PointF> pPoints)
        {
            PDFContent content = AACache.Normal;
            if (content == null)
                return;
            FormObject formObj = content.DocObject as FormObject;
            Matrix matrix = formObj.GetDrawingMatrix();
            GraphicUtil.TransformPoints(matrix, pPoints);
        }

        #endregion Mouse Handlers
    }
}
