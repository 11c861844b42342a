using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities;
using DradeZa.Actions;
using DradeZa.Dependencies;
using DradeZa.Properties;
using DradeZa.Util;
using DradeZa.OptionalContent;
using DradeZa.Forms;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;

namespace DradeZa.Annotations
{
   /// <summary>
   /// Base class for PDF annotation
   /// </summary>
   public partial class Annotation : DocObject, IPDFRichTextHost
   {
      #region Noapstream
      /// <summary>
      /// Writes the in-memory settings back into the annotation dictionary, then reparses so the
      /// vector and control points match the dictionary. Any exception is reported and swallowed,
      /// so a failed rebuild leaves the dictionary partly updated but still clears Editing and
      /// redefines control points.
      /// </summary>
      protected virtual void RebuildData()
      {
         try
         {
            // The hit tester depends on the geometry that is about to change, so it is invalidated
            // before anything is written.
            ControlPointData.InvalidateHitTester();

            //Rect
            m_oDict[KEY_RECT] = PDFRectangle.RectangleFToArray(PDFRectangle.ScaleRectangle(m_rRectBox, 1.0f / UserUnit));

            //Trigger
            DradeZa.PDFTypes.PDFDictionary oTriggerDict = Trigger.Dict;
            // A trigger dictionary that lives as an indirect object is stored by its reference, so
            // it is shared rather than duplicated inline. Without a trigger dictionary the AA
            // entry is removed.
            if (oTriggerDict != null)
               m_oDict[KEY_AA] = (PDFObject)oTriggerDict.PDFXRefPtr ?? oTriggerDict;
            else
               m_oDict.Remove(KEY_AA);

            // Color can be transparent for markup types that allow interior color but have border color
            if (IsColorTransparent(m_oColor))
            {
               // A transparent colour is written as an empty array only when a C entry already
               // exists. A record that never had one is left without it rather than gaining an
               // empty key.
               if (m_oDict.ContainsKey("C"))
                  m_oDict["C"] = new PDFArray();
            }
            else
               m_oDict["C"] = ColorToPDFArray(m_oColor);

            //Contents
            if (m_sContents == null || m_sContents == "")
               m_oDict.Remove(KEY_CONTENTS);
            else
            {
               // Contents are encoded as a text string, so characters outside the literal range
               // survive. Null and empty contents both remove the key.
               DradeZa.PDFTypes.Extended.PDFTextString oPDFText = new DradeZa.PDFTypes.Extended.PDFTextString(m_sContents);
               m_oDict[KEY_CONTENTS] = oPDFText.Encode();
            }

            //NM
            bool bSetNm = true;
            // An existing NM entry is always overwritten with the current name. A missing one is
            // added only when SetNameIfMissing allows it.
            if (!m_oDict.ContainsKey(KEY_NM))
               bSetNm = SetNameIfMissing;

            if (bSetNm)
            {
               m_oDict[KEY_NM] = new PDFString(m_sNameID, PDFStringEncodeEnum.NONE);
            }

            //F
            m_oDict["F"] = new PDFNumberInt((int)m_iFlags);

            //Border
            switch (m_eBorderMode)
            {
               // With no border mode, both the BS dictionary and the legacy Border array are
               // dropped, so neither can override the other.
               case BorderModeEnu.None:
                  //Remove keys
                  m_oDict.Remove(KEY_BS);
                  m_oDict.Remove(KEY_BORDER);
                  break;

               case BorderModeEnu.BS:
                  {
                     // Subclasses can keep the legacy Border array by overriding
                     // RemoveBorderArrayOnRebuild to return false.
                     if (RemoveBorderArrayOnRebuild)
                        m_oDict.Remove(KEY_BORDER);

                     PDFObject oBS = m_oDict[KEY_BS];

                     PDFDictionary oBorderDict = null;
                     if (oBS != null)
                     {
                        // A referenced BS dictionary is resolved and marked as edited so the
                        // document saves the change to that shared object.
                        if (oBS is PDFXRefPtr)
                        {
                           oBorderDict = m_oDoc.GetXRefItem(oBS) as PDFDictionary;
                           m_oDoc.Edit(oBS as PDFXRefPtr);
                        }
                        else if (oBS is PDFDictionary)
                        {
                           oBorderDict = oBS as PDFDictionary;
                        }
                     }
                     else
                     {
                        // A missing BS dictionary is created as a new indirect object and linked
                        // by reference.
                        oBorderDict = new PDFDictionary();
                        PDFXRef oXRefBS = m_oDoc.Add(oBorderDict);
                        m_oDict[KEY_BS] = oXRefBS.GetXRefPtr();
                     }

                     if (oBorderDict != null)
                     {
                        oBorderDict["W"] = new PDFNumberFloat(m_fBorderWidth);

                        //Style
                        PDFName ofType = null;
                        // An enum value with no case leaves ofType null. The dash-pattern branch
                        // below is then skipped, because the null-conditional comparison is not
                        // equal to "D".
                        switch (m_eBorderStyle)
                        {
                           case BorderStyleEnu.Solid:
                              ofType = new PDFName("S");
                              break;
                           case BorderStyleEnu.Dashed:
                              ofType = new PDFName("D");
                              break;
                           case BorderStyleEnu.Beveled:
                              ofType = new PDFName("B");
                              break;
                           case BorderStyleEnu.Inset:
                              ofType = new PDFName("I");
                              break;
                           case BorderStyleEnu.Underline:
                              ofType = new PDFName("U");
                              break;
                           case BorderStyleEnu.Fill:
                              ofType = new PDFName("F");
                              break;
                        }
                        oBorderDict["S"] = ofType;

                        // A dash array is only valid for the dashed style, so it is removed for
                        // every other style.
                        if (ofType?.Value != "D") // it should never equal null
                        {
                           oBorderDict.Remove("D");
                        }
                        else
                        {
                           //Pattern - follows the style logic
                           PDFArray oDashArray = new PDFArray();

                           // Each value in the border pattern becomes one dash entry, for example
                           // { 3, 2 } gives [3 2].
                           foreach (float fData in m_fBorderPattern)
                              oDashArray.Add(new PDFNumberFloat(fData));

                           oBorderDict["D"] = oDashArray;
                        }

                        // The dictionary's Type is set from KEY_BORDER. The dictionary then always
                        // has keys, so the empty check below only removes BS when no dictionary
                        // could be resolved.
                        oBorderDict[KEY_TYPE] = new PDFName(KEY_BORDER);
                     }

                     // remove BS if it is empty
                     if (oBorderDict == null || oBorderDict.GetKeys().Count == 0)
                        m_oDict.Remove(KEY_BS);
                  }
                  break;
            }

            //BorderEffect
            if (m_eBorderEffect != BorderEffectEnum.None || m_fBorderEffectIntensity != 0)
            {
               PDFDictionary poBorderEffect = new PDFDictionary();
               switch (m_eBorderEffect)
               {
                  case BorderEffectEnum.None:
                     poBorderEffect["S"] = new PDFName("S");
                     break;
                  case BorderEffectEnum.Cloudy:
                     poBorderEffect["S"] = new PDFName("C");
                     // The invert key is written only when it is true, and only for the cloudy
                     // effect.
                     if (m_bBorderEffectInverted)
                        poBorderEffect[KEY_BORDER_EFFECT_INVERT] = new PDFBool(m_bBorderEffectInverted);
                     break;
               }

               poBorderEffect["I"] = new PDFNumberFloat(m_fBorderEffectIntensity);
               m_oDict[KEY_BORDER_EFFECT] = poBorderEffect;
            }
            else
            {
               m_oDict.Remove(KEY_BORDER_EFFECT);
            }

            //OC
            if (this.GetOptionalContentGroup() == null)
               if (m_oDoc.ActiveOCGroup != null)
                  SetOptionalContentGroup(m_oDoc.ActiveOCGroup);

            //Dispose then rebuild
            UnloadVector();
            // The vector is unloaded first so ParseData rebuilds both the XObjects and the shape
            // path from the updated dictionary instead of reusing stale ones.
            ParseData(true, true);
         }
         catch (Exception ex)
         {
            PDFUtil.Report.Err(ex);
         }
         finally
         {
            // Editing is cleared even when the rebuild throws, so the annotation is not left in an
            // editing state.
            this.Editing = false;
         }

         // Control points are redefined after the try block, so this also runs after a reported
         // failure.
         DefineControlPoints(ControlPointData, true);
      }

      public void NotifyAnnotationChanged()
      {
         m_oDoc.Documents.DoAnnotationUpdate(this);
      }

      public void Activate()
      {
         // A refresh is raised only when the state actually changes, so repeated calls add no
         // redraws.
         if (m_eActivationState != ActivationStateEnu.Activated)
         {
            m_eActivationState = ActivationStateEnu.Activated;
            m_oDoc.DoAnnotationRefresh(this);
         }
      }
      public void DeActivate()
      {
         // The document collection is told about the deactivation before the page refresh is
         // requested.
         if (m_eActivationState != ActivationStateEnu.None)
         {
            m_eActivationState = ActivationStateEnu.None;
            m_oDoc.Documents.DoAnnotationDeactivate(this);
            m_oDoc.DoAnnotationRefresh(this);
         }
      }
      public void DoAnnotationRefresh()
      {
         m_oDoc.DoAnnotationRefresh(this);
      }

      /// <summary>
      /// Gets a no ap renderer if one is defined, else null.
      /// </summary>
      public virtual INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, PDFGraphics.IImageCache pImageCache, ILargeImageTracker pImageTracker)
      {
         return null;
      }

      #region Propeties

      #region Geometric values

      /// <summary>
      /// AnnotationState - Indicates which state the Annotation appearance stream is 
      /// currently configured for. Use System.None for no display, but still reserve space in the document.
      /// Changing this may cause things to go kaboom, as the appearance streams are not recalculated in
      /// any way. That is what certain parts of the controls do for you.
      /// </summary>
      internal AnnotationStateEnu AnnotationState
      {
         get { return m_eAnnotationState; }
         // Changing the state raises a refresh but does not recompute appearance streams.
         private set
         {
            if (value != m_eAnnotationState)
            {
               m_eAnnotationState = value;
               m_oDoc.DoAnnotationRefresh(this);
            }
         }
      }

      
      /// <summary>
      /// Because this function is view-based we need to convert the rectangle to the proper view rect.
      /// </summary>
      /// <param name="pDocRotation"></param>
      /// <param name="pScale"></param>
      /// <param name="pBaseScale"></param>
      /// <returns></returns>
      public BBRectangleF GetGroupRect(int pDocRotation, float pScale, float pBaseScale)
      {
         // For a group parent, the result is the union of its own rect with every child's group
         // rect, found recursively. A non-markup parent falls through to its plain rect.
         if (this.IsGroupedParent)
         {
            AnnotationMarkup poThisMarkup = this as AnnotationMarkup;
            if (poThisMarkup != null)
            {
               BBRectangleF rectGroup = this.GetRect(pDocRotation, pScale, pBaseScale);

               //Get the Children's Rectangles
               foreach (AnnotationMarkup poMarkup in poThisMarkup.GetGroupChildren())
               {
                  BBRectangleF poChildRect = poMarkup.GetGroupRect(pDocRotation, pScale, pBaseScale);
                  rectGroup = BBRectangleF.Union(rectGroup, poChildRect);
               }

               return rectGroup;
            }
         }
         return GetRect(this.m_rRectBox, pDocRotation, pScale, pBaseScale);
      }

      public BBRectangleF GetRect(int pDocRotation, float pScale, float pBaseScale)
      {
         return GetRect(this.m_rRectBox, pDocRotation, pScale, pBaseScale);
      }
      /// <summary>
      /// Returns the backing rect adjusted for the view. NoZoom shrinks it only when zoomed in past
      /// the base scale; for example, a 100x50 rect at scale 2 over base 1 becomes 50x25. At zoom 1
      /// or below it is unchanged.
      /// </summary>
      protected virtual BBRectangleF GetRect(BBRectangleF pRect, int pDocRotation, float pScale, float pBaseScale)
      {
         BBRectangleF oRect = pRect;

         if (NoZoom)
         {
            float fDocZoomScale = pScale / pBaseScale;
            if (fDocZoomScale > 1)
            {
               oRect.Height = oRect.Height / fDocZoomScale;
               oRect.Width = oRect.Width / fDocZoomScale;
            }
         }

         if (NoRotate)
         {
            // Page and view rotation are summed. A quarter turn under NoRotate swaps width and
            // height and keeps X and Y.
            switch ((m_oPage.Rotate + pDocRotation) % 360)
            {
               case 90:
               case 270:
                  return new BBRectangleF(oRect.X, oRect.Y, oRect.Height, oRect.Width);
            }
            return oRect;
         }

         return oRect;
      }

      /// <summary>
      /// AP BoundingBox, before AA Matrix.  Used for calculations.
      /// </summary>
      public BBRectangleF APBBox
      {
         get { return m_rAPBBox; }
      }

      /// <summary>
      /// AP Rectangle
      /// </summary>
      public BBRectangleF Rect
      {
         get { return m_rRectBox; }
      }

      /// <summary>
      /// Location of the rectangle.
      /// </summary>
      public BBPointF Location
      {
         get { return m_rRectBox.Location; }
      }

      /// <summary>
      /// This is really AP Rectangle Location.
      /// Do not include this in layout engine code
      /// </summary>
      public virtual BBPointF LayoutLocation
      {
         get
         {
            // The location is the default anchor control point, without the page offset and mapped
            // to the flipped axis. Without an anchor it is Empty.
            ControlPoint poAnchorCP = ControlPointDefaultAnchor;
            if (poAnchorCP != null)
            {
               BBPointF pt = m_oPage.RemovePageOffset(poAnchorCP.PointF);
               return m_oPage.ConvertPointToFlippedAxis(pt, false);
            }
            return BBPointF.Empty;
         }
         set
         {
            // For Layout Engine with mouse message filter, do not update redundant point
            if (GraphicUtil.ComparePoints(value, this.LayoutLocation, LAYOUT_EPSILON))
            {
               return;
            }

            // The reverse of the getter: unflip the axis, then add the page offset back, so the
            // delta below is measured in the anchor's space.
            BBPointF flippedPt = m_oPage.ConvertPointToFlippedAxis(value, true);
            //make sure pt with offset accounted for
            flippedPt = m_oPage.AddPageOffset(flippedPt);

            // This setter assumes a default anchor exists; a null anchor would throw here.
            BBPointF pt3 = ControlPointDefaultAnchor.PointF;

            //Calculate Difference to alter rect
            float fDiffX = flippedPt.X - pt3.X;
            float fDiffY = flippedPt.Y - pt3.Y;

            // A group parent and each child are shifted by the same delta, so their relative
            // layout is kept.
            if (IsGroupedParent)
            {
               // to group parent and calculate difference to children
               AnnotationMarkup parentMarkup = this as AnnotationMarkup;
               if (parentMarkup != null)
               {
                  BBPointF parentRectPt = this.Rect.Location;
                  this.MoveTo(new BBPointF(parentRectPt.X + fDiffX, parentRectPt.Y + fDiffY), true, true);
                  foreach (
                     AnnotationMarkup poChildMarkup in
                        parentMarkup.GetGroupChildren())
                  {
                     BBPointF poChildRect = poChildMarkup.Rect.Location;
                     poChildMarkup.MoveTo(new BBPointF(poChildRect.X + fDiffX, poChildRect.Y + fDiffY), true, true);
                  }
               }
            }
            else
            {
               // The delta from the anchor is applied to the rect origin, because the anchor need
               // not sit on the rect's corner.
               BBPointF flippedPt2 = new BBPointF(m_rRectBox.X + fDiffX, m_rRectBox.Y + fDiffY);

               //Move to - change backingstore and the appearance stream
               MoveTo(flippedPt2, false, false);
            }
         }
      }

      /// <summary>
      /// This is really AP Rectangle Size
      /// Do not include this in layout engine code
      /// </summary>
      public virtual BBSizeF LayoutSize
      {
         get
         {
            BBRectangleF orect;
            // A group uses its normalised control point box. A single annotation uses its box
            // before the AA matrix, so an annotation rotated by its own matrix reports its
            // unrotated size.
            if (IsGroupedParent)
            {
               orect = FindGroupControlPointBBoxNormalized();
            }
            else
            {
               //Needed to be corrected for rotation
               orect = BackThroughAAMatrixBox;
            }

            // On a 90 or 270 degree page, the width and height are swapped into view orientation.
            switch (m_oPage.Rotate % 360)
            {
               case 0:
               case 180:
                  return orect.Size;

               case 90:
               case 270:
                  return new BBSizeF(orect.Size.Height, orect.Size.Width);
            }
            return orect.Size;
         }
         set
         {
            // Some AnnotationPropertyEnu's do not support
            // this directly, so might require MoveControlPoint
            // in their inherited classes.

            //For now, only support unrotated position and rectangle scaling

            if ((SupportedProperties & AnnotationPropertyEnu.LayoutSize) != AnnotationPropertyEnu.LayoutSize)
            {
               return;
            }

            ControlPoint oAnchorCP = ControlPointDefaultAnchor;
            ControlPoint oOppositeCP = GetOppositeControlPoint(oAnchorCP);

            //Get New Values
            BBPointF vPt1, vPt2;
            bool isGrouped = this.IsGroupedParent;
            // For a group, the opposite point is rotated about the anchor by the group rotation,
            // so the size is measured on an unrotated box.
            if (isGrouped)
            {
               AnnotationMarkup poMarkup = this as AnnotationMarkup;
               vPt1 = oAnchorCP.PointF;
               vPt2 = oOppositeCP.PointF;

               BBMatrix oRotateMatrix = BBMatrix.Identity;
               oRotateMatrix.RotateAt(poMarkup.GroupRotation, vPt1);
               vPt2 = GraphicUtil.TransformPoint(oRotateMatrix, vPt2); // Need to make sure we're unrotating before doing any monkey business.
            }
            else
            {
               // For a single annotation, both points are taken back through the AA matrix so the
               // size is measured in unrotated space.
               vPt1 = BackThroughTheAAMatrix(oAnchorCP.PointF);
               vPt2 = BackThroughTheAAMatrix(oOppositeCP.PointF);
            }
            float fOppX = vPt2.X, fOppY = vPt2.Y;

            float fWDiff = Math.Abs(vPt1.X - vPt2.X);
            float fHDiff = Math.Abs(vPt1.Y - vPt2.Y);

            //Flip the width and height for rotations
            float fWidth = value.Width;
            float fHeight = value.Height;
            // The requested size comes in view orientation and is swapped back on quarter-turn
            // pages to match the getter.
            switch (m_oPage.Rotate % 360)
            {
               case 90:
               case 270:
                  float fMem = fWidth;
                  fWidth = fHeight;
                  fHeight = fMem;
                  break;
            }

            //Early exit if size hasn't changed
            if (GraphicUtil.CompareSize(new BBSizeF(fWDiff, fHDiff), new BBSizeF(fWidth, fHeight), LAYOUT_EPSILON))
            {
               return;
            }

            //Calculate the difference in points, and add that back to the other point
            float fWDiff2 = fWidth - fWDiff;
            float fHDiff2 = fHeight - fHDiff;
            float fMemX, fMemY;
            if (fOppX > vPt1.X)
            {
               fMemX = fOppX + fWDiff2;
            }
            else
            {
               fMemX = fOppX - fWDiff2;
            }
            if (fOppY > vPt1.Y)
            {
               fMemY = fOppY + fHDiff2;
            }
            else
            {
               fMemY = fOppY - fHDiff2;
            }
            // Sets new bbox values
            BBPointF vPt3 = new BBPointF(fMemX, fMemY);
            // The new point is returned to annotation space by undoing the earlier unrotation or
            // matrix step, then only the opposite control point is moved.
            if (isGrouped)
            {
               AnnotationMarkup poMarkup = this as AnnotationMarkup;
               BBMatrix oRotateMatrix = BBMatrix.Identity;
               oRotateMatrix.RotateAt(-poMarkup.GroupRotation, vPt1);
               vPt3 = GraphicUtil.TransformPoint(oRotateMatrix, vPt3); // Need to make sure we're re-rotating.
            }
            else
            {
               vPt3 = ThroughTheAAMatrix(vPt3);
            }
            MoveControlPoint(oOppositeCP, vPt3);
         }
      }

      /// <summary>
      /// Default do nothing
      /// </summary>
      /// <returns></returns>
      public virtual BBRectangleF FindGroupControlPointBBoxNormalized()
      {
         return BBRectangleF.Empty;
      }

      #region Grouping

      /// <summary>
      /// The base class never groups. Markup subclasses override this.
      /// </summary>
      public virtual bool IsGroupedParent
      {
         get
         {
            return false;
         }
      }

      /// <summary>
      /// The base class returns only itself.
      /// </summary>
      public virtual List<Annotation> GetGroup()
      {
         return new List<Annotation> { this };
      }

      #endregion
      #endregion

      #region Brush values

      public virtual BBColor Color
      {
         get { return m_oColor; }
         set { m_oColor = value; }
      }

      public virtual BBColor InteriorColor
      {
         // The base class has no interior colour. Subclasses that support one must override both
         // accessors, or any access throws.
         get { throw new NotSupportedException(Resources.ErrMsgInteriorColorNotSupported); }
         set { throw new NotSupportedException(Resources.ErrMsgInteriorColorNotSupported); }
      }

      public virtual BBColor FilterColor
      {
         get
         {
            return m_oColor;
         }
      }

      public virtual string Contents
      {
         get { return m_sContents; }
         set { m_sContents = value; }
      }

      public virtual string ToolTipText
      {
         get
         {
            // The link hint is added only for a hyperlink that is neither locked nor read-only,
            // since only those can be followed from the tooltip.
            if (this.ContentsIsHyperlink == true && this.Locked == false && this.ReadOnly == false)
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
      /// e.g. "Square123-0"
      /// The name of an annotation, must be unique per page.
      /// </summary>
      public string NameID
      {
         get { return m_sNameID; }
         // Clearing the cached UniqueID makes it rebuild from the new name.
         set
         {
            m_sNameID = value;
            m_sUniqueID = null;
         }
      }

      /// <summary>
      /// *[0-9]n - "Square1233-10" Indicates unique ID on the doc, note RWs uses this, but also extends it.
      /// If you GetName on SISUpsertItem for RWs, this *[0-9]n will be stripped off, so you can compare
      /// OriginalNames.  Used in RWS world files to identify annotations.  Usually the name of the annotation
      /// (see below), with the page number appended - e.g. "Square1233-10", except for Distance items (since 
      /// they can contain the page numbers in their name).  We also could have replicas.
      /// </summary>
      public string UniqueID
      {
         get
         {
            // Cached as "name-pageIndex", with 0 when there is no page. It is rebuilt only when
            // NameID is set, so a page index change alone is not reflected.
            if (m_sUniqueID == null)
               m_sUniqueID = string.Format("{0}-{1}", this.NameID, this.Page == null ? 0 : this.Page.Index);
            return m_sUniqueID;
         }
      }

      public DateTime ModDate
      {
         get
         {
            // A null or empty mod date yields DateTime.MinValue rather than a parse attempt.
            if (m_sModDate != null && m_sModDate != "")
            {
               return new DradeZa.PDFTypes.Extended.PDFDate(m_sModDate).DateTime;
            }
            else
               return DateTime.MinValue;
         }
      }
      internal PDFDate PDFModDate
      {
         get
         {
            if (m_sModDate != null && m_sModDate != "")
            {
               return new DradeZa.PDFTypes.Extended.PDFDate(m_sModDate);
            }
            else
               return new PDFDate(DateTime.MinValue);
         }
      }

      public float BorderWidth
      {
         get { return m_fBorderWidth; }
         set
         {
            // Setting a width, style or pattern switches to BS border mode so the value is written
            // on rebuild.
            m_eBorderMode = BorderModeEnu.BS;
            m_fBorderWidth = value;
         }
      }

      protected internal BorderModeEnu BorderMode
      {
         get { return m_eBorderMode; }
         set { m_eBorderMode = value; }
      }

      public BorderStyleEnu BorderStyle
      {
         get { return m_eBorderStyle; }
         set
         {
            m_eBorderMode = BorderModeEnu.BS;
            m_eBorderStyle = value;
         }
      }

      public float[] BorderPattern
      {
         get { return m_fBorderPattern; }
         set
         {
            m_fBorderPattern = value;

            // A pattern forces the dashed style. Clearing it resets the style to solid but leaves
            // the border mode as it is.
            if (m_fBorderPattern != null)
            {
               m_eBorderMode = BorderModeEnu.BS;
               m_eBorderStyle = BorderStyleEnu.Dashed;
            }
            else
            {
               m_eBorderStyle = BorderStyleEnu.Solid;
            }
         }
      }

      public BorderEffectEnum BorderEffect
      {
         get { return m_eBorderEffect; }
         set { m_eBorderEffect = value; }
      }

      public float BorderEffectIntensity
      {
         get { return m_fBorderEffectIntensity; }
         set { m_fBorderEffectIntensity = value; }
      }
      

      public bool BorderEffectInverted
      {
         get { return m_bBorderEffectInverted; }
         set { m_bBorderEffectInverted = value; }
      }

      public bool IsCloudy
      {
         get
         {
            return GetIsCloudy(m_eBorderEffect, m_fBorderEffectIntensity);
         }
      }

      public bool NotifyAnnotationChange
      {
         get { return notifyAnnotationChange; }
         set { notifyAnnotationChange = value; }
      }

      #endregion
      #region Convenience flags

      protected static bool GetIsCloudy(BorderEffectEnum borderEffect, float borderEffectIntensity)
      {
         // Cloudy needs both the effect and a positive intensity; a cloudy effect with zero
         // intensity is not cloudy.
         return borderEffect == BorderEffectEnum.Cloudy && borderEffectIntensity > 0.0f;
      }

      // Annotation class tries to remove border entry from dictionaries when rebuilding
      // this may not be desireable in the case of FreeText, which may want to preserve
      // default content styling
      protected virtual bool RemoveBorderArrayOnRebuild
      {
         get { return true; }
      }

      internal uint Flags
      {
         get { return m_iFlags; }
         set { m_iFlags = value; }
      }
      protected virtual bool Invisible
      {
         // Flag bits: 1 invisible, 2 hidden, 4 print, 8 no zoom, 16 no rotate, 32 no view, 64 read
         // only, 128 locked, 256 toggle no view.
         get { return (m_iFlags & 1u) == 1u; }
      }
      public bool InvisibleFlag
      {
         get { return (m_iFlags & 1u) == 1u; }
         set
         {
            if (value)
            {
               m_iFlags |= 1u;
            }
            else
            {
               m_iFlags &= ~1u;
            }
         }
      }

      public virtual bool Hidden
      {
         get
         {
            // NOTE: See MarkupsTreeView.FillMarkupsTreeViewItems

            bool hidden = (m_iFlags & 2u) == 2u;

            bool isGrouped = false;
            AnnotationText asText = this as AnnotationText;
            if (asText != null)
            {
               // a grouped reply is really just an author change, shouldn't hide it
               isGrouped = asText.InReplyTo != null && !asText.IsGrouped;
            }

            // check if under a disabled OCG
            bool isOCGHidden = m_oIOCGroup != null ? !m_oIOCGroup.On : false;

            return (hidden || isGrouped || this.Invisible) || isOCGHidden;
         }
      }
      public bool HiddenFlag
      {
         get { return (m_iFlags & 2u) == 2u; }
         set
         {
            if (value)
            {
               m_iFlags |= 2u;
            }
            else
            {
               m_iFlags &= ~2u;
            }
         }
      }

      /// <summary>
      /// NoView is changed to ON when over print limit, making this check useless, don't use this unless your reason to:P
      /// when using this please add a notification to region tab that you may not print over limit
      /// </summary>
      public virtual bool NoView
      {
         get
         {
            bool poNoViewOrig = (m_iFlags & 32u) == 32u;
            // The toggle bit inverts the no view bit, so this can differ from NoViewFlag.
            if (ToggleNoView)
            {
               return !poNoViewOrig;
            }
            return poNoViewOrig;
         }
      }
      public bool NoViewFlag
      {
         set
         {
            if (value)
            {
               m_iFlags |= 32u;
            }
            else
            {
               m_iFlags &= ~32u;
            }
         }
         get { return (m_iFlags & 32u) == 32u; }
      }

      public bool ToggleNoView
      {
         get { return (m_iFlags & 256u) == 256u; }
      }

      /// <summary>
      /// If the annotation has the print flag.  Markup's will default to print, while form fields
      /// default to no print.
      /// </summary>
      /// <returns>boolean whether or not this object is set to print.</returns>
      public virtual bool Print
      {
         set
         {
            if (value)
            {
               m_iFlags |= 4u;
            }
            else
            {
               m_iFlags &= ~4u;
            }
         }
         get
         {
            return (m_iFlags & 4u) == 4u;
         }
      }

      /// <summary>
      /// If the annotation has the state of "print" for the OC Group.
      /// </summary>
      /// <returns>boolean whether or not this object is set to print.</returns>
      public virtual bool CanPrint
      {
         get
         {
            DradeZa.OptionalContent.OCGroup og = m_oIOCGroup as DradeZa.OptionalContent.OCGroup;

            // With no OCG or no usage dictionary, printing defaults to on. A missing print state
            // also counts as on.
            if (og?.Usage == null) return true;
            // doc says if there is an OCG, with no View state, and no print state print should default to on
            string printState = og.Usage.PrintState;
            bool print = printState == null || printState.Equals("ON");

            return print;
         }
      }

      public virtual bool NoZoom
      {
         set
         {
            if (value)
            {
               m_iFlags |= 8u;
            }
            else
            {
               m_iFlags &= ~8u;
            }
         }
         get
         {
            return (m_iFlags & 8u) == 8u;
         }
      }

      public virtual bool NoRotate
      {
         set
         {
            if (value)
            {
               m_iFlags |= 16u;
            }
            else
            {
               m_iFlags &= ~16u;
            }
         }
         get
         {
            return (m_iFlags & 16u) == 16u;
         }
      }

      public virtual bool ReadOnly
      {
         get { return (m_iFlags & 64u) == 64u; }
         protected set
         {
            if (value)
            {
               m_iFlags |= 64u;
            }
            else
            {
               m_iFlags &= ~64u;
            }
         }
      }

      public bool Locked
      {
         set
         {
            if (value)
            {
               m_iFlags |= 128u;
            }
            else
            {
               m_iFlags &= ~128u;
            }
         }
         get { return (m_iFlags & 128u) == 128u; }
      }

      #endregion

      #endregion

      #region Member Methods

      public virtual IHitTester GetHitTester(int pDocRotation, float pScale, float pBaseScale)
      {
         return WinHitTestFactory.CreateRectangleHitTester(GetRect(pDocRotation, pScale, pBaseScale));
      }


      public virtual void PreRebuildNormalize()
      {
         //does nothing on the base class
      }

      /// <summary>
      /// This function is specifically for normalizing when moving an annotation in rotation situations.
      /// Moves the annotation to the specified location, then swaps width and height
      /// when the page is rotated by 90 or 270 degrees.
      /// </summary>
      /// <param name="pPoint"></param>
      /// <param name="pMultiSelect"></param>
      public virtual void PositionNormalized(BBPointF pPoint, bool pMultiSelect)
      {
         // The rect is swapped only after the move, so the new position keeps the old
         // orientation's origin.
         MoveTo(pPoint, pMultiSelect, true);

         //Swap Width and Height
         if ((this.Page.Rotate % 180) == 90)
         {
            float poTemp = m_rRectBox.Width;
            m_rRectBox.Width = m_rRectBox.Height;
            m_rRectBox.Height = poTemp;

            // The swapped rect is written straight to the dictionary, because MoveTo already
            // parsed and rebuilt from the old size.
            Edit();
            m_oDict[KEY_RECT] = PDFRectangle.RectangleFToArray(PDFRectangle.ScaleRectangle(m_rRectBox, 1.0f / UserUnit));
            Rebuild();
         }
      }

      /// <summary>
      /// This function normalizes the annotation and adjusts it's position based on
      /// the page's rotation.  This function doesn't handle rotated annotations.
      /// </summary>
      /// <param name="pOriginalRotation"></param>
      /// <param name="pMultiSelect"></param>
      public virtual void Normalize(int pOriginalRotation, bool pMultiSelect)
      {
         //Swap Width and Height
         if ((pOriginalRotation % 180) == 90)
         {
            float poTemp = m_rRectBox.Width;
            m_rRectBox.Width = m_rRectBox.Height;
            m_rRectBox.Height = poTemp;

            // Unlike PositionNormalized, Edit is not called here; the MoveTo below calls it.
            m_oDict[KEY_RECT] = PDFRectangle.RectangleFToArray(PDFRectangle.ScaleRectangle(m_rRectBox, 1.0f / UserUnit));
         }

         //Move it!
         MoveTo(BBPoint.Empty, pMultiSelect, true);
      }

      /// <summary>
      /// Used for adjusting a point based on the page rotation.
      /// </summary>
      /// <param name="pPoint"></param>
      public void UpdatePointForPageRotation(ref BBPointF pPoint)
      {
         // Only exact multiples of 90 are handled. Other values leave the point unchanged. For
         // example, at 180 a 40x20 rect moves the point back by (40,20).
         switch (this.Page.Rotate)
         {
            case 0:
               break;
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
      }


      /// <summary>
      /// Used for moving an annotation as if the page was not rotated
      /// </summary>
      /// <param name="pPoint"></param>
      protected void MoveToAdjustRotation(BBPointF pPoint)
      {
         BBPointF oAdjustedPoint = new BBPointF(pPoint.X, pPoint.Y);
         UpdatePointForPageRotation(ref oAdjustedPoint);

         MoveTo(oAdjustedPoint, false, true);
      }

      /// <summary>
      /// For Markups, point is of the bottom-left of the rect, right above the wire.  This moves both
      /// the backing store rect, as well as the AP, to the new point.
      /// NOTE!  This won't work with rotation / line ends.  Use MoveControlPoint instead.
      /// </summary>
      /// <param name="pPoint"></param>
      public virtual void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
      {
         // The rect is rebuilt from the dictionary, not from m_rRectBox, so it is scaled up by
         // UserUnit to real size, moved, and scaled back before being stored.
         Edit();

         ControlPointData.InvalidateHitTester();

         //Move RectBox

         //First scale by it's user unit so we have the real dimensions
         PDFRectangle oPDFRect = new PDFRectangle(m_oDoc, m_oDict[KEY_RECT] as PDFArray);
         oPDFRect.ScaleBy(UserUnit);
         oPDFRect.MoveTo(pPoint);
         //Scale back by the user unit so it is UU1 again!
         oPDFRect.ScaleBy(1.0f / UserUnit);

         m_oDict[KEY_RECT] = oPDFRect.PDFArray;

         // The shape path is reparsed from the moved rect before Rebuild runs.
         ParseData(false, true);
         Rebuild();
      }

      public virtual void MoveToBoundingBox(BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY, bool pScaleProperties=false)
      {
         // Does nada.
      }

      public virtual void ApplyScaleFactor(float pScaleFactor)
      {
         // The border width is clamped to the range 0 to 12, and the cloud intensity to 0 to 10.
         // Intensity scales only when the annotation is already cloudy.
         this.BorderWidth = Math.Max(0, Math.Min(12, this.BorderWidth * pScaleFactor));
         if (this.IsCloudy)
         {
            this.BorderEffectIntensity = Math.Max(0, Math.Min(10, this.BorderEffectIntensity * pScaleFactor));
         }
      }

      /// <summary>
      /// Moves a single control point and sets the appropriate values in the backing store
      /// based on the control point passed in.
      /// </summary>
      /// <param name="pControlPoint"></param>
      /// <param name="pPoint"></param>
      public virtual void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
      {

      }
      #endregion

      #region AA Matrix Methods

      /// <summary>
      /// Use for doing contains and calculations for annotation, this only contains the data from
      /// the AA matrix.  E.g. if there is a rotation of 45deg in the AAmatrix, the shape will appear rotated
      /// at 45deg in this box.
      /// </summary>
      public BBRectangleF BackThroughAAMatrixBox
      {
         // Falls back to the AP bounding box when either the anchor or its opposite control point
         // is missing.
         get
         {
            ControlPoint oAnchorCP = this.ControlPointDefaultAnchor;
            ControlPoint oOppositeCP = this.GetOppositeControlPoint(oAnchorCP);
            if ((oAnchorCP != null) && (oOppositeCP != null))
            {
               BBPointF vPt1 = this.BackThroughTheAAMatrix(oAnchorCP.PointF);
               BBPointF vPt2 = this.BackThroughTheAAMatrix(oOppositeCP.PointF);

               return PDFRectangle.GetRectangle(vPt1, vPt2);
            }
            else
               return m_rAPBBox;
         }
      }
      /// <summary>
      /// Without a normal appearance stream, this and all transforms below use the identity, so
      /// points pass through unchanged.
      /// </summary>
      public BBMatrix AAMatrix
      {
         get
         {
            var normal = this.AppearanceStreamManager.Normal;
            if (normal != null)
            {
               return normal.AAMatrix;
            }
            return BBMatrix.Identity;
         }
      }
      public BBMatrix AAMatrixInvert
      {
         get
         {
            var normal = this.AppearanceStreamManager.Normal;
            if (normal != null)
            {
               return normal.AAMatrixInvert;
            }
            return BBMatrix.Identity;
         }
      }

      #region BBPoints
      public BBPointF ThroughTheAAMatrix(BBPointF pPoint)
      {
         BBPointF[] vPoints = new BBPointF[] { pPoint };
         this.ThroughTheAAMatrix(vPoints);
         return vPoints[0];
      }
      public void ThroughTheAAMatrix(BBPointF[] pPoints)
      {
         var normal = this.AppearanceStreamManager.Normal;
         if (normal != null)
         {
            BBMatrix oMatrix = normal.AAMatrix;
            GraphicUtil.TransformPoints(oMatrix, pPoints);
         }
      }
      public void ThroughTheAAMatrix(List<BBPointF> pPoints)
      {
         var normal = this.AppearanceStreamManager.Normal;
         if (normal != null)
         {
            BBMatrix oMatrix = normal.AAMatrix;
            GraphicUtil.TransformPoints(oMatrix, pPoints);
         }
      }
      #endregion

      #region BBPoint
      public BBPoint ThroughTheAAMatrix(BBPoint pPoint)
      {
         BBPoint[] vPoints = new BBPoint[] { pPoint };
         this.ThroughTheAAMatrix(vPoints);
         return vPoints[0];
      }
      public void ThroughTheAAMatrix(BBPoint[] pPoints)
      {
         var normal = this.AppearanceStreamManager.Normal;
         if (normal != null)
         {
            BBMatrix oAAMarix = normal.AAMatrix;
            oAAMarix.TransformPoints(pPoints);
         }
      }
      #endregion

      #region IPDFVectorPath
      public void ThroughTheAAMatrix(PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath pGraphicsPath)
      {
         var normal = this.AppearanceStreamManager.Normal;
         if (normal != null)
         {
            BBMatrix oAAMarix = normal.AAMatrix;
            pGraphicsPath.Transform(oAAMarix);
         }
      }
      #endregion

      #region BackThroughTheAAMatrix
      public BBPointF BackThroughTheAAMatrix(BBPointF pPoint)
      {
         BBPointF[] vPoints = new BBPointF[] { pPoint };

         this.BackThroughTheAAMatrix(vPoints);

         return vPoints[0];
      }

      public void BackThroughTheAAMatrix(BBPointF[] pPoints)
      {
         var normal = this.AppearanceStreamManager.Normal;
         if (normal != null)
         {
            BBMatrix oInverse = normal.AAMatrixInvert;
            GraphicUtil.TransformPoints(oInverse, pPoints);
         }
      }
      public void BackThroughTheAAMatrix(List<PolyPointItem> pPoints)
      {
         var normal = this.AppearanceStreamManager.Normal;
         if (normal != null)
         {
            BBMatrix oInverse = normal.AAMatrixInvert;
            pPoints.ForEach(item => item.Transform(oInverse));
         }
      }
      #endregion

      #endregion
      #endregion
   }
}
