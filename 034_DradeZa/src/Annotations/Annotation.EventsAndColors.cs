namespace DradeZa.Annotations
{
  using System;
  using System.Drawing;
  using System.Linq;

  using Mirilix.Core.Graphics;
  using DradeZa.Actions;
  using DradeZa.Fonts.RichText;
  using DradeZa.PDFGraphics;
  using DradeZa.PDFGraphics.PathBuilder;
  using DradeZa.PDFGraphics.Rendering;
  using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
  using DradeZa.PDFTypes;
  using DradeZa.PDFTypes.Extended;
  using DradeZa.Util;
  using DradeZa.Util.Clipping;
  using Mirilix.Types.Core.Enums;
  using global::DradeZa.Dependencies;

  /// <summary>
  /// Represents a PDF Annotations.
  /// This classes is base class for Annotations and AnnotationWidgets. PDF Callback calls
  /// should forward to this object to hand it.
  /// </summary>
  public partial class Annotation : DocObject, IPDFRichTextHost
  {
    #region Functions

    /// <summary>
    /// This functions is protected to recalculate the rectangle bounding after the annotation has been
    /// transformed.  This is used for some annotation types so that they can properly calculate their
    /// insertion point.
    /// </summary>
    [Obsolete("Please use ContentRect instead")]
    public BBRectangleF ThroughTheAAMatrixBounding(BBRectangleF pRectangle)
    {
      BBPointF[] points = PDFRectangle.RectangleFToPointFArray(pRectangle);
      ThroughTheAAMatrix(points);
      return GraphicUtil.FindBoundingBoxPoints(points);
    }

    /// <summary>
    /// Call before page annotation is changed.  Should be wrapped in an update section.
    /// </summary>
    public void Edit()
    {
      // AnnotationAdded is read once so the notify check and the counter increment agree even if
      // the property changes during the callbacks below.
      bool annotAdded = AnnotationAdded;
      // The update-section counter only grows when the annotation is already added, so the
      // before-update notification and document edit fire once per outermost section; an
      // annotation not yet added re-enters this branch on every call.
      if (m_iUpdateSectionCount == 0)
      {
        if (annotAdded && notifyAnnotationChange)
        {
          m_oDoc.Documents.DoAnnotationBeforeUpdate(this);
        }

        // The document edit is keyed by this annotation's cross-reference entry and happens for
        // every outermost Edit, whether or not the annotation has been added.
        m_oDoc.Edit(PDFXRefPtr);
      }

      if (annotAdded)
      {
        m_iUpdateSectionCount++;
      }

      // The cache is cleared on every call, nested or not, so derived data is rebuilt after any
      // change inside the section.
      ClearCache();
    }

    /// <summary>
    /// Overrides drop any derived state; Edit calls this on every call, so it should be cheap.
    /// </summary>
    internal virtual void ClearCache()
    {
    }

    /// <summary>
    /// Called when an annotation that is being added is to be aborted.  The annotation is removed from the
    /// page and the document.
    /// </summary>
    public void CancelAdd()
    {
      // The page deletion runs before the cancel notification, so listeners see the annotation
      // already gone from the page.
      Page.Annotations.Delete(this, false);
      m_oDoc.Documents.DoAnnotationAddCancel(this);
    }

    /// <summary>
    /// If the point that was clicked on was the annotation, focus it.
    /// </summary>
    public void ProcessFocus(bool pGotFocus, bool pSHIFTDown, bool pCTRLDown, bool pALTDown)
    {
      if (pGotFocus)
      {
        m_eActivationState = ActivationStateEnu.Focused;
      }
      else
      {
        m_eActivationState = ActivationStateEnu.None;
      }

      // The activation state is set before the trigger handler runs, so the handler and the
      // refresh both see the new focus state.
      Trigger.ProcessFocus(pGotFocus, pSHIFTDown, pCTRLDown, pALTDown);
      m_oDoc.DoAnnotationRefresh(this);
    }

    /// <summary>
    /// Convenience method to call other processTrigger method for the annot types that don't override anything
    /// </summary>
    /// <param name="pTrigger">TriggerItem</param>
    /// <param name="pDocRotation">Rotation of the page</param>
    /// <param name="pSHIFTDown">SHIFT key was down during event</param>
    /// <param name="pCTRLDown">CTRL key was down during event</param>
    /// <param name="pALTDown">ALT key was down during event</param>
    /// <returns>Trigger was processed or not.</returns>
    public TriggerReturnEnu ProcessTrigger(TriggerItem pTrigger, int pDocRotation, float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY, bool pControlPointsOnly, bool pSHIFTDown, bool pCTRLDown, bool pALTDown)
    {
      // Hidden annotations never reach the trigger handler, so they cannot change state or fire
      // actions.
      if (Hidden)
      {
        return TriggerReturnEnu.None;
      }

      // The public overload always fires actions; only derived types calling the protected
      // overload can suppress them.
      return ProcessTrigger(pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY, pControlPointsOnly, pSHIFTDown, pCTRLDown, pALTDown, true);
    }

    /// <summary>
    /// This is the main function for trigger processing.  It processes AA before the mouse was received.
    /// </summary>
    /// <param name="pTrigger">Type of trigger event</param>
    /// <param name="pDocRotation">The rotation of the document as reported by PDF Callbacks.</param>
    /// <param name="pSHIFTDown">SHIFT key was down during event</param>
    /// <param name="pCTRLDown">CTRL key was down during event</param>
    /// <param name="pALTDown">ALT key was down during event</param>
    /// <param name="pFireActions">Set whether to actually fire the actions</param>
    /// <returns>Status of the trigger processor.  See Handler return enum.</returns>
    protected virtual TriggerReturnEnu ProcessTrigger(TriggerItem pTrigger, int pDocRotation, float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY, bool pControlPointsOnly, bool pSHIFTDown, bool pCTRLDown, bool pALTDown, bool pFireActions)
    {
      var ret = Trigger.ProcessTrigger(pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY, pControlPointsOnly, pSHIFTDown, pCTRLDown, pALTDown, pFireActions);
      switch (ret)
      {
        // Any unhandled result resets the visual state, which also clears a Down state left from
        // an earlier press.
        case TriggerReturnEnu.None:
        case TriggerReturnEnu.NoTriggerProcessed:
        {
          AnnotationState = AnnotationStateEnu.Normal;
          break;
        }

        case TriggerReturnEnu.ActionPerformed:
        case TriggerReturnEnu.ActionPerformedNoHighlightWhileDown:
        {
          // A left-button press shows the Down appearance and a left release shows Rollover; other
          // left-button events leave the state unchanged.
          if ((pTrigger.MouseEventArgs.Button & BBMouseButtons.Left) == BBMouseButtons.Left)
          {
            if (pTrigger.Type == TriggerItem.TriggerItemEnu.MouseDown)
            {
              AnnotationState = AnnotationStateEnu.Down;
            }
            else if (pTrigger.Type == TriggerItem.TriggerItemEnu.MouseUp)
            {
              AnnotationState = AnnotationStateEnu.Rollover;
            }
          }
          else if (this is AnnotationWidget awRoll && awRoll.FormField != null)
          {
              AnnotationState = AnnotationStateEnu.Rollover;
          }
          else if (!NoDrawRolling)
          {
            AnnotationState = AnnotationStateEnu.Rollover;
          }

          break;
        }
      }

      return ret;
    }

    #region FocusAnimations

    internal virtual void OnFocus()
    {
    }

    internal virtual void OnFocusLost()
    {
    }

    internal virtual void OnMouseDown()
    {
    }

    internal virtual void OnMouseUp()
    {
    }

    internal virtual void OnMouseEnter()
    {
    }

    internal virtual void OnMouseLeave()
    {
    }
    #endregion FocusAnimations

    /// <summary>
    /// Utility function to add two angles and calculate an angle within 2 PI radians
    /// </summary>
    protected float AddAngles(float pAngle1, float pAngle2)
    {
      // The sum is wrapped into [0, 2π]; exactly 2π is kept, not folded to 0. Example: 5 + 3 = 8
      // becomes 8 − 2π ≈ 1.717.
      var angle = pAngle1 + pAngle2;

      const float twopi = (float)Math.PI * 2;

      if (angle > twopi)
      {
        // Loops rather than using a modulo, so very large inputs take many passes; NaN falls
        // through unchanged.
        while (angle > twopi)
        {
          angle -= twopi;
        }

        return angle;
      }

      if (angle < 0)
      {
        while (angle < 0)
        {
          angle += twopi;
        }
      }

      return angle;
    }

    /// <summary>
    /// When a string is loaded from the PDF, the string is formatted according to the PDF specification
    /// Any CR characters in the document are saved as CRLF characters
    /// </summary>
    /// <param name="pString">The PDF string in PDF format</param>
    /// <returns>A .NET formatted string.</returns>
    public string ProcessTextIn(string pString)
    {
      if (pString == null)
      {
        return "";
      }

      // Null becomes an empty string here, while ProcessTextOut keeps null, so a null does not
      // round-trip. Existing CRLF pairs would become CRCRLF, so this expects text containing only
      // CR line breaks.
      return pString.Replace("\r", "\r\n");
    }

    /// <summary>
    /// When a string is put into a PDF, it must be formatted according to the specification.
    /// Any CRLF characters are saved as only CR characters.
    /// </summary>
    /// <param name="pString">The .NET formatted string.</param>
    /// <returns>A PDF formatted string.</returns>
    public string ProcessTextOut(string pString)
    {
      if (pString == null)
      {
        return null;
      }

      // Lone LF characters are left unchanged; only CRLF pairs collapse to CR.
      return pString.Replace("\r\n", "\r");
    }

    /// <summary>
    /// Utility function to build an identity matrix with translation to have the lower left hand 
    /// corner of the rectangle be updated to the coordinates 0,0.  Many annotation types reference
    /// a matrix to define their shape.  This makes rotation easy.
    /// </summary>
    /// <param name="pBBox">The bounding box of the annotation.</param>
    /// <returns>The PDFNumberFloat object built into a matrix.</returns>
    internal PDFArray BuildAnnotationMatrixSimple(BBRectangleF pBBox)
    {
      // The matrix [1 0 0 1 −x −y] only translates, moving the box corner to the origin. Example:
      // a box at (100, 200) gives [1 0 0 1 −100 −200].
      return new PDFArray
      {
        new PDFNumberFloat(1.0F), new PDFNumberFloat(0.0F), new PDFNumberFloat(0.0F),
        new PDFNumberFloat(1.0F), new PDFNumberFloat(0 - pBBox.X), new PDFNumberFloat(0 - pBBox.Y)
      };
    }

    /// <summary>
    /// A bounding box is given in the routine that represents the native bounding box of the annotation.
    /// This function will set up a matrix to have an identity matrix rotated by the page rotation.
    /// In addition the function translates the annotation so that it lines up with the lower left
    /// hand point of the native bounding box.
    /// </summary>
    /// <param name="pBBox">The bounding box of the annotation.</param>
    /// <param name="pRotation">The rotation of the PDF document reported from PDF Callbacks.</param>
    /// <returns>The PDFNumberFloat object built into a matrix. </returns>
    internal PDFArray BuildAnnotationMatrix(BBRectangleF pBBox, float pRotation)
    {
      return BuildAnnotationMatrix(pBBox, this.m_oPage.Rotate, pRotation);
    }

    /// <summary>
    /// A bounding box is given in the routine that represents the native bounding box of the annotation.
    /// This function will set up a matrix to have an identity matrix rotated by the page rotation.
    /// In addition the function translates the annotation so that it lines up with the lower left
    /// hand point of the native bounding box.
    /// </summary>
    /// <param name="pBBox">The bounding box of the annotation.</param>
    /// <param name="pPageRotation">The rotation of the page, used instead of annotation's page.</param>
    /// <param name="pRotation">The rotation of the PDF document reported from PDF Callbacks.</param>
    /// <returns>The PDFNumberFloat object built into a matrix. </returns>
    internal static PDFArray BuildAnnotationMatrix(BBRectangleF pBBox, int pPageRotation, float pRotation)
    {
      float translateX = 0F;
      float translateY = 0F;
      // Only multiples of 90 get a translation; any other page rotation leaves both offsets at 0.
      // Negative rotations give negative remainders and also fall through.
      switch (pPageRotation % 360)
      {
        case 0:
        case 180:
          translateX = 0 - pBBox.X;
          translateY = 0 - pBBox.Y;
          break;
        case 90:
        case 270:
          // For quarter turns the axes swap, so X feeds the Y offset and the X offset becomes the
          // box's top edge (Y + Height).
          translateY = 0 - pBBox.X;
          translateX = pBBox.Height + pBBox.Y;
          break;
      }

      // The page rotation is in degrees and converted using π/180, while pRotation is already in
      // radians and added as is. Example: page 90 and pRotation 0 give cos 0, sin 1, so the matrix
      // is [0 1 −1 0 tx ty].
      double pageRotationRadians = (pPageRotation * 0.017453292519943295) + pRotation;
      float line1Sin = (float)Math.Sin(pageRotationRadians);
      var line1Cos = (float)Math.Cos(pageRotationRadians);

      return new PDFArray
      {
        new PDFNumberFloat(line1Cos), new PDFNumberFloat(line1Sin),
        new PDFNumberFloat(0 - line1Sin), new PDFNumberFloat(line1Cos),
        new PDFNumberFloat(translateX), new PDFNumberFloat(translateY)
      };
    }

    /// <summary>
    /// Appearance Streams can be rotated. The bounding box calculated for an appearance stream is the
    /// bounding box before rotation.  This function calculates the rotated bounding rectangle for use to 
    /// set the rect. 
    /// </summary>
    /// <param name="pBBox">
    /// The annotation's bounding box from cache before the rotation is applied to the appearance stream
    /// </param>
    /// <param name="pRotation">Rotation of the annotation</param>
    /// <returns>The rectangle that is rotated by the angle in pRotation in radians</returns>
    internal BBRectangleF BuildAnnotationRect(BBRectangleF pBBox, float pRotation)
    {
      // Uses the same degree-plus-radian sum as BuildAnnotationMatrix, so the rectangle matches
      // that matrix's rotation.
      double rotateRadians = (m_oPage.Rotate * 0.017453292519943295) + pRotation;
      float mSin = (float)Math.Sin(rotateRadians);
      var mCos = (float)Math.Cos(rotateRadians);

      BBMatrix rotationMatrix = new BBMatrix(mCos, mSin, 0 - mSin, mCos, 0, 0);

      //Started with bounding box, x and y represent upper left hand corner
      BBPointF p0 = pBBox.Location;
      // Only two opposite corners are rotated, and the result spans just those two points. For
      // angles other than multiples of 90 this can be smaller than the full rotated box.
      BBPointF p2 = new BBPointF(pBBox.X + pBBox.Width, pBBox.Y + pBBox.Height);

      BBPointF[] points = new BBPointF[] { p0, p2 };

      GraphicUtil.TransformPoints(rotationMatrix, points);

      // GetRectangle normalises the two rotated corners, whatever order they come out in after
      // rotation.
      return DradeZa.PDFTypes.Extended.PDFRectangle.GetRectangle(points[0], points[1]);
    }

    /// <summary>
    /// Converted PDF name from a PDF file to our enum
    /// </summary>
    /// <returns></returns>
    public LineEndEnum LineEndStrToEnum(string pLineEnd)
    {
      switch (pLineEnd)
      {
        case "Square":
          return LineEndEnum.Square;
        case "Circle":
          return LineEndEnum.Circle;
        case LE_DIAMOND:
          return LineEndEnum.Diamond;
        case LE_OPEN_ARROW:
          return LineEndEnum.OpenArrow;
        case LE_CLOSED_ARROW:
          return LineEndEnum.ClosedArrow;
        case LE_BUTT:
          return LineEndEnum.Butt;
        case LE_R_OPEN_ARRROW:
          return LineEndEnum.ROpenArrow;
        case LE_R_CLOSED_ARROW:
          return LineEndEnum.RClosedArrow;
        case LE_SLASH:
          return LineEndEnum.Slash;
        default:
          // Unknown, null or mismatched names all map to None. The names are matched exactly,
          // including case.
          return LineEndEnum.None;
      }
    }

    /// <summary>
    /// Converter our enum to the PDF string name.
    /// </summary>
    /// <param name="pLineEnd">LineEndEnum</param>
    /// <returns>PDF String</returns>
    public string LineEndEnumToStr(LineEndEnum pLineEnd)
    {
      switch (pLineEnd)
      {
        case LineEndEnum.Square:
          return "Square";
        case LineEndEnum.Circle:
          return "Circle";
        case LineEndEnum.Diamond:
          return LE_DIAMOND;
        case LineEndEnum.OpenArrow:
          return LE_OPEN_ARROW;
        case LineEndEnum.ClosedArrow:
          return LE_CLOSED_ARROW;
        case LineEndEnum.Butt:
          return LE_BUTT;
        case LineEndEnum.ROpenArrow:
          return LE_R_OPEN_ARRROW;
        case LineEndEnum.RClosedArrow:
          return LE_R_CLOSED_ARROW;
        case LineEndEnum.Slash:
          return LE_SLASH;
        default:
          // None and any unlisted value both produce LE_NONE.
          return LE_NONE;
      }
    }

    /// <summary>
    /// Checks if the pColor is the same as transparent color
    /// </summary>
    /// <param name="pColor">BBColor to check</param>
    /// <returns>True if pColor is same as transparent color</returns>
    public static bool IsColorTransparent(BBColor pColor)
    {
      // The comparison includes alpha and all channels, so only the exact transparent ARGB value
      // counts, not every colour with zero alpha.
      return pColor.ToArgb() == BBColor.Transparent.ToArgb();
    }

    /// <summary>
    /// Converts a Mirilix Color Structure to a PDFArray object so that it can be saved to PDF or FDF.
    /// </summary>
    /// <param name="pColor">Color structure to convert to annotation form</param>
    /// <returns>A PDFObject of the normalized color field</returns>
    internal PDFArray ColorToPDFArray(BBColor pColor)
    {
      // Alpha is dropped; each channel is scaled to 0..1. Example: R = 255 becomes 1.0 and R = 128
      // becomes about 0.502.
      return new PDFArray
      {
        new PDFNumberFloat(pColor.R / 255F), new PDFNumberFloat(pColor.G / 255F), new PDFNumberFloat(pColor.B / 255F)
      };
    }

    internal PDFArray ColorToPDFArray(BBColor pColor, int pChannels)
    {
      var arr = new PDFArray();
      // A single channel writes only R as the grey level. Any other count, including 4, writes
      // three RGB values.
      if (pChannels == 1)
      {
        arr.Add(new PDFNumberFloat(pColor.R / 255F));
      }
      else
      {
        arr.Add(new PDFNumberFloat(pColor.R / 255F));
        arr.Add(new PDFNumberFloat(pColor.G / 255F));
        arr.Add(new PDFNumberFloat(pColor.B / 255F));
      }

      return arr;
    }

    /// <summary>
    /// Converts a color in a PDF array object into a GDI+ color structure.
    /// </summary>
    /// <param name="pColor">PDFArray to convert to BBColor</param>
    /// <returns>The color object as represented in the PDF</returns>
    internal BBColor PDFArrayToColor(PDFArray pColor)
    {
      // Arrays with any length other than 3, or a null array, fall back to black. Non-number
      // entries would make the cast null and fail.
      if (pColor != null && pColor.Length == 3)
      {
        // Convert.ToInt32 rounds to nearest, with halves going to even. Values outside 0..1 give
        // channel values outside 0..255, which FromArgb rejects.
        int r = Convert.ToInt32((pColor[0] as PDFNumber).ValueFloat * 255);
        int g = Convert.ToInt32((pColor[1] as PDFNumber).ValueFloat * 255);
        int b = Convert.ToInt32((pColor[2] as PDFNumber).ValueFloat * 255);
        return BBColor.FromArgb(r, g, b);
      }

      return BBColor.Black;
    }

    internal BBColor PDFArrayToColor(PDFArray pColor, int pChannels)
    {
      // The array length must match pChannels exactly, or the result is black. Note that pChannels
      // 4 would read only the first three entries as RGB.
      if (pColor != null && pColor.Length == pChannels)
      {
        if (pChannels == 1)
        {
          int g = Convert.ToInt32((pColor[0] as PDFNumber).ValueFloat * 255);
          return BBColor.FromArgb(g, g, g);
        }
        else
        {
          int r = Convert.ToInt32((pColor[0] as PDFNumber).ValueFloat * 255);
          int g = Convert.ToInt32((pColor[1] as PDFNumber).ValueFloat * 255);
          int b = Convert.ToInt32((pColor[2] as PDFNumber).ValueFloat * 255);
          return BBColor.FromArgb(r, g, b);
        }
      }

      return BBColor.Black;
    }

    /// <summary>
    /// Utility function to draw a line end onto the a PDFContentBuilder Object
    /// </summary>
    /// <param name="pPCB">Content Builder to draw on</param>
    /// <param name="pStartPoint">Start point of the shape</param>
    /// <param name="pEndPoint">End point of the shape</param>
    /// <param name="pLineEnd">PDF name for the line end.  This will be converted to BB LineEndEnum</param>
    /// <param name="pScale">Scale to multiply when generating a line end</param>
    /// <param name="pInteriorColor">Color to interior the line end</param>
    /// <returns>Line Clipping Polygon that represents the line end's region that did not overlap.</returns>
    internal static Polygon BuildEndPoint(PDFContentBuilder pPCB, BBPointF pStartPoint, BBPointF pEndPoint, LineEndEnum pLineEnd, float pScale, BBColor pInteriorColor)
    {
      PDFPathBuilder builder = new PDFPathBuilder();
      switch (pLineEnd)
      {
        case LineEndEnum.Square:
          {
            // Here pScale is a half-size around the start point. Example: start (10, 10) with
            // scale 3 gives a 6×6 square from 7 to 13.
            float left = pStartPoint.X + pScale;
            float top = pStartPoint.Y + pScale;

            float right = pStartPoint.X - pScale;
            float bottom = pStartPoint.Y - pScale;

            pPCB.MoveTo(left, top);
            pPCB.LineTo(right, top);
            pPCB.LineTo(right, bottom);
            pPCB.LineTo(left, bottom);

            // Fill only when the interior is not exactly transparent; otherwise just outline it.
            if (!IsColorTransparent(pInteriorColor))
            {
              pPCB.CloseFillStroke();
            }
            else
            {
              pPCB.CloseStroke();
            }

            builder.MoveTo(left, top);
            builder.LineTo(right, top);
            builder.LineTo(right, bottom);
            builder.LineTo(left, bottom);
            builder.CloseFigure();
            return new Polygon(builder.CreateFillAlternate());
          }

        case LineEndEnum.Circle:
          {
            float left = pStartPoint.X + pScale;
            float top = pStartPoint.Y + pScale;

            float right = pStartPoint.X - pScale;
            float bottom = pStartPoint.Y - pScale;

            BBRectangleF rectangle = DradeZa.PDFTypes.Extended.PDFRectangle.GetRectangle(
              new BBPointF(left, top),
              new BBPointF(right, bottom));

            pPCB.Ellipse(rectangle);
            if (!IsColorTransparent(pInteriorColor))
            {
              pPCB.CloseFillStroke();
            }
            else
            {
              pPCB.CloseStroke();
            }
            // The circle's clip is its bounding rectangle, not the ellipse itself.
            return new Polygon(rectangle);
          }

        case LineEndEnum.Diamond:
          {
            float left = pStartPoint.X + pScale;
            float top = pStartPoint.Y + pScale;

            float right = pStartPoint.X - pScale;
            float bottom = pStartPoint.Y - pScale;

            pPCB.MoveTo(left, pStartPoint.Y);
            pPCB.LineTo(pStartPoint.X, top);
            pPCB.LineTo(right, pStartPoint.Y);
            pPCB.LineTo(pStartPoint.X, bottom);
            if (!IsColorTransparent(pInteriorColor))
            {
              pPCB.CloseFillStroke();
            }
            else
            {
              pPCB.CloseStroke();
            }

            builder.MoveTo(left, pStartPoint.Y);
            builder.LineTo(pStartPoint.X, top);
            builder.LineTo(right, pStartPoint.Y);
            builder.LineTo(pStartPoint.X, bottom);
            builder.CloseFigure();
            return new Polygon(builder.CreateFillAlternate());
          }

        case LineEndEnum.OpenArrow:
          {
            // Arrow points lie 2.6·scale back along the line and ±1.5·scale across it. Open arrows
            // go toward the end point, while the R variants use +2.6 and so point the other way.
            BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (-pScale) * 2.6F, (pScale) * 1.5F);
            BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (-pScale) * 2.6F, (-pScale) * 1.5F);

            pPCB.MoveTo(p1);
            pPCB.LineTo(pStartPoint);
            pPCB.LineTo(p2);
            // An open arrow is stroked but never closed or filled, whatever the interior colour.
            pPCB.Stroke();

            builder.MoveTo(p1);
            builder.LineTo(pStartPoint);
            builder.LineTo(p2);

            // The clip figure is left open; fill-alternate closes it implicitly, so it forms the
            // arrow triangle.
            return new Polygon(builder.CreateFillAlternate());
          }

        case LineEndEnum.ClosedArrow:
          {
            BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (-pScale) * 2.6F, (pScale) * 1.5F);
            BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (-pScale) * 2.6F, (-pScale) * 1.5F);

            pPCB.MoveTo(p1);
            pPCB.LineTo(pStartPoint);
            pPCB.LineTo(p2);
            if (!IsColorTransparent(pInteriorColor))
            {
              pPCB.CloseFillStroke();
            }
            else
            {
              pPCB.CloseStroke();
            }

            builder.MoveTo(p1);
            builder.LineTo(pStartPoint);
            builder.LineTo(p2);
            builder.CloseFigure();
            return new Polygon(builder.CreateFillAlternate());
          }

        case LineEndEnum.Butt:
          {
            // The butt is a cross bar of total length 2·scale through the start point.
            BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, pScale);
            BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pScale);

            pPCB.MoveTo(p1);
            pPCB.LineTo(p2);
            pPCB.Stroke();

            builder.MoveTo(p1);
            builder.LineTo(p2);

            // With only two points, this clip polygon has no area.
            return new Polygon(builder.CreateFillAlternate());
          }

        case LineEndEnum.ROpenArrow:
          {
            BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (pScale) * 2.6F, (pScale) * 1.5F);
            BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (pScale) * 2.6F, (-pScale) * 1.5F);

            pPCB.MoveTo(p1);
            pPCB.LineTo(pStartPoint);
            pPCB.LineTo(p2);
            pPCB.Stroke();

            builder.MoveTo(p1);
            builder.LineTo(pStartPoint);
            builder.LineTo(p2);

            return new Polygon(builder.CreateFillAlternate());
          }

        case LineEndEnum.RClosedArrow:
          {
            BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (pScale) * 2.6F, (pScale) * 1.5F);
            BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (pScale) * 2.6F, (-pScale) * 1.5F);

            pPCB.MoveTo(p1);
            pPCB.LineTo(pStartPoint);
            pPCB.LineTo(p2);
            if (!IsColorTransparent(pInteriorColor))
            {
              pPCB.CloseFillStroke();
            }
            else
            {
              pPCB.CloseStroke();
            }

            builder.MoveTo(p1);
            builder.LineTo(pStartPoint);
            builder.LineTo(p2);
            builder.CloseFigure();
            return new Polygon(builder.CreateFillAlternate());
          }

        case LineEndEnum.Slash:
          {
            BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (pScale * 1.5F), (pScale) * 1.5F);
            // The slash is a three-point path through the start point, along the ±1.5 diagonal on
            // both sides.
            BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (-pScale * 1.5F), (-pScale) * 1.5F);

            pPCB.MoveTo(p1);
            pPCB.LineTo(pStartPoint);
            pPCB.LineTo(p2);
            pPCB.Stroke();

            builder.MoveTo(p1);
            builder.LineTo(pStartPoint);
            builder.LineTo(p2);

            return new Polygon(builder.CreateFillAlternate());
          }
      }

      return null;
    }

    /// <summary>
    /// Utility function to draw a line end onto a Pen/IPDFBrush Object.
    /// </summary>
    /// <param name="pGraphics">PDFGraphics Object to draw the line ends default pen and brush</param>
    /// <param name="pStartPoint">Start point of the shape</param>
    /// <param name="pEndPoint">End point of the shape</param>
    /// <param name="pLineEnd">PDF name for the line end.  This will be converted to BB LineEndEnum</param>
    /// <param name="pScale">Scale to multiply when generating a line end</param>
    /// <param name="pPen">If provided, this pen will be used instead of the off screen generated one</param>
    /// <param name="pBrush">If provided, this pen will be used instead of the off screen generated one</param>
    /// <returns>Line Clipping Polygon that represents the line end's region that did not overlap.</returns>
    internal static Polygon BuildEndPoint(APDFGraphics pGraphics, BBPointF pStartPoint, BBPointF pEndPoint, LineEndEnum pLineEnd, float pScale, IPDFPen pPen, IPDFBrush pBrush)
    {
      // Builder stays null for None or unknown ends, which skips drawing and returns null.
      PDFPathBuilder builder = null;
      switch (pLineEnd)
      {
        case LineEndEnum.Square:
          {
            float left = pStartPoint.X + pScale;
            float top = pStartPoint.Y + pScale;
            float right = pStartPoint.X - pScale;
            float bottom = pStartPoint.Y - pScale;

            builder = new PDFPathBuilder();

            builder.AddLines(new BBPointF[] { new BBPointF(left, top), new BBPointF(right, top), new BBPointF(right, bottom), new BBPointF(left, bottom) });
            builder.CloseFigure();
            break;
          }

        case LineEndEnum.Circle:
          {
            float left = pStartPoint.X + pScale;
            float top = pStartPoint.Y + pScale;
            float right = pStartPoint.X - pScale;
            float bottom = pStartPoint.Y - pScale;

            builder = new PDFPathBuilder();
            builder.Ellipse(DradeZa.PDFTypes.Extended.PDFRectangle.GetRectangle(new BBPointF(left, top), new BBPointF(right, bottom)));
            break;
          }

        case LineEndEnum.Diamond:
          {
            float left = pStartPoint.X + pScale;
            float top = pStartPoint.Y + pScale;
            float right = pStartPoint.X - pScale;
            float bottom = pStartPoint.Y - pScale;

            builder = new PDFPathBuilder();

            builder.AddLines(new BBPointF[] { new BBPointF(left, pStartPoint.Y), new BBPointF(pStartPoint.X, top), new BBPointF(right, pStartPoint.Y), new BBPointF(pStartPoint.X, bottom) });
            builder.CloseFigure();
            break;
          }

        case LineEndEnum.OpenArrow:
          {
            BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (-pScale) * 2.6F, (pScale) * 1.5F);
            BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (-pScale) * 2.6F, (-pScale) * 1.5F);

            builder = new PDFPathBuilder();
            builder.AddLines(new BBPointF[] { p1, pStartPoint, p2 });
            // Open shapes set pBrush to null, so only the pen draws them even when the caller
            // passes a brush.
            pBrush = null;
            break;
          }

        case LineEndEnum.ClosedArrow:
          {
            BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (-pScale) * 2.6F, (pScale) * 1.5F);
            BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (-pScale) * 2.6F, (-pScale) * 1.5F);

            builder = new PDFPathBuilder();
            builder.AddLines(new BBPointF[] { p1, pStartPoint, p2 });
            builder.CloseFigure();
            break;
          }

        case LineEndEnum.Butt:
          {
            BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, pScale);
            BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pScale);

            builder = new PDFPathBuilder();
            builder.AddLines(new BBPointF[] { p1, p2 });
            pBrush = null;
            break;
          }

        case LineEndEnum.ROpenArrow:
          {
            BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (pScale) * 2.6F, (pScale) * 1.5F);
            BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (pScale) * 2.6F, (-pScale) * 1.5F);

            builder = new PDFPathBuilder();
            builder.AddLines(new BBPointF[] { p1, pStartPoint, p2 });
            pBrush = null;
            break;
          }

        case LineEndEnum.RClosedArrow:
          {
            BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (pScale) * 2.6F, (pScale) * 1.5F);
            BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (pScale) * 2.6F, (-pScale) * 1.5F);

            builder = new PDFPathBuilder();
            builder.AddLines(new BBPointF[] { p1, pStartPoint, p2 });
            builder.CloseFigure();
            break;
          }

        case LineEndEnum.Slash:
          {
            BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (pScale * 1.5F), (pScale) * 1.5F);
            BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, (-pScale * 1.5F), (-pScale) * 1.5F);

            builder = new PDFPathBuilder();
            builder.AddLines(new BBPointF[] { p1, pStartPoint, p2 });
            pBrush = null;
            break;
          }
      }

      if (builder != null)
      {
        // The path is filled with the winding rule here, while the content-stream overload uses
        // alternate fill for its clip. For these simple shapes the two agree.
        PDFPath pdfPath = builder.CreateFillWinding();
        IPDFGraphicsPath gp = pGraphics.CreateGraphicsPath(pdfPath);
        if (pBrush != null)
        {
          // The fill is drawn before the outline, so the pen stroke stays visible on top.
          pGraphics.FillPath(pBrush, gp);
        }

        pGraphics.DrawPath(pPen, gp);
        return new Polygon(pdfPath);
      }
      return null;
    }

    #endregion
  }
}
