namespace DradeZa
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using DradeZa;
  using DradeZa.Actions;
  using DradeZa.Annotations;
  using DradeZa.Fonts.TextData;
  using DradeZa.Measurement;
  using DradeZa.Measurement.Vector;
  using DradeZa.OptionalContent;
  using DradeZa.PDFGraphics.Rendering;
  using DradeZa.PDFGraphics.Rendering.PDF2D;
  using DradeZa.PDFTypes;
  using DradeZa.PDFTypes.Extended;
  using DradeZa.Security;

  public partial class Page : DocObject
  {
    #region Annotations

    /// <summary>
    /// Add a new annotation
    /// </summary>
    /// <param name="pAnnType">The requested type of the new annotation</param>
    /// <param name="pData">A string or base64 encoded memory stream representing the new annotation</param>
    /// <param name="pRemoteLoad">Is the annotation request from a potentially incomplete source</param>
    /// <returns>The new annotation</returns>
    public Annotation AddAnnotation(AnnotationTypeEnu pAnnType, string pData, bool pRemoteLoad)
    {
      // Widgets have their own creation path, so this overload rejects them up front instead of
      // building them as plain annotations.
      if (pAnnType == AnnotationTypeEnu.Widget)
        throw new Exception("Use AddWidget for creating Widget Annotations");

      // Every method here takes the document lock before the page lock; keep that order in any new
      // code so two threads cannot each hold one lock while waiting for the other.
      lock (m_oDoc.m_oLock)
        lock (iqm)
        {
          // Listeners are told before the annotation is built, so they see the start even if the
          // build returns null.
          this.m_oDoc.Documents.NotifyAddAnnotationStart(this);

          Annotation oAnnotation = Annotation.BuildAnnotation(this.m_oDoc, this, pAnnType, pData, pRemoteLoad);

          // A null build result is handed back to the caller as is and nothing is added to the
          // page.
          if (oAnnotation != null)
            this.AddAnnotation(oAnnotation);

          return oAnnotation;
        }
    }

    /// <summary>
    /// Add a new annotation
    /// </summary>
    /// <param name="pAnnotName">The requested type of the new annotation</param>
    /// <param name="pData">A string or base64 encoded memory stream representing the new annotation</param>
    /// <param name="pCommit">If the annotation should be committed</param>
    /// <returns>The new annotation</returns>
    public Annotation AddAnnotation(string pAnnotName, string pData, bool pCommit, bool pApplyUserUnitScale)
    {
      // The type is matched by its full name, so renaming the widget class would silently let
      // widgets through here.
      if (pAnnotName == "DradeZa.Annotations.AnnotationWidget")
        throw new Exception("Use AddWidget for creating Widget Annotations");

      lock (m_oDoc.m_oLock)
        lock (iqm)
        {
          this.m_oDoc.Documents.NotifyAddAnnotationStart(this);

          Annotation oAnnotation = Annotation.BuildAnnotation(this.m_oDoc, this, pAnnotName, pData, pCommit, pApplyUserUnitScale);

          if (oAnnotation != null)
            this.AddAnnotation(oAnnotation);

          return oAnnotation;
        }
    }

    /// <summary>
    /// Attempts to readd a deleted annotation, used for undelete functionailty
    /// </summary>
    /// <param name="pAnnotation">The annotation to be re-added, must be an actual or proxy copy of the deleted annotation</param>
    public void ReAddAnnotation(Annotation pAnnotation)
    {
      lock (m_oDoc.m_oLock)
        lock (iqm)
        {
          // The annotation is pointed at this page before it is added, so the page and the
          // annotation never disagree about ownership.
          if (pAnnotation.Page != this)
            pAnnotation.SetPage(this);

          this.AddAnnotation(pAnnotation);

          // Listeners are told of the undelete only after the annotation is back in the page
          // lists.
          m_oDoc.Documents.NotifyUnDeleteAnnotation(pAnnotation);
        }
    }

    /// <summary>
    /// Add an annotation to the page and to the document annotation hash
    /// </summary>
    /// <param name="oAnnotation">The annotation to added to the page</param>
    private bool AddAnnotation_RefreshAnnots(PDFXRefPtr oAnnotation)
    {
      lock (m_oDoc.m_oLock)
        lock (iqm)
        {

          // Double checking that we need to update. 
          PDFArray oArray = GetAnnotationsArray();

          // If this is null then there are no annotations on the page
          if (oArray == null)
            return false;

          // Add the annot to the end of the list
          oArray.Add(oAnnotation);
          var dictAnnot = m_oDoc.ProcessPDFXRefPtr(oAnnotation) as PDFDictionary;
          // Only a "Flag" entry that is an indirect reference is registered with the catalog; a
          // direct value is left alone.
          if (dictAnnot != null && dictAnnot.ContainsKey("Flag"))
          {
            var oPdfXRefPtr = dictAnnot["Flag"] as PDFXRefPtr;
            if (oPdfXRefPtr != null)
            {
              var oFlags = m_oDoc.DocCatalog.CreateFlags();
              oFlags.AddUsage(oPdfXRefPtr);
            }
          }

          return true;
        }
    }

    /// <summary>
    /// This sorts the annotation's to try and fix an issue with Preview in Safari.
    /// </summary>
    private bool RefreshAnnots_Internal()
    {
      lock (m_oDoc.m_oLock)
        lock (iqm)
        {
          // Pull out the PDFArray
          var oArray = GetAnnotationsArray();

          if (oArray == null)
            return false;

          // Sort the arry based on our set logic
          var length = oArray.Length;
          // A matching entry is moved to the end, so the index steps back to re-read the slot the
          // next item slid into, and the length shrinks so moved entries are not visited again.
          // For [A,B,C] with only A matching, the array becomes [B,C,A] and the loop stops after B
          // and C.
          for (var i = 0; i < length; i++)
          {
            var oXRefPtr = oArray[i] as PDFXRefPtr;
            if (Annotation.CoreCompare(m_oDoc, oXRefPtr))
            {
              // Move the matching annotation to the end of the array
              oArray.RemoveAt(i);
              i--;
              oArray.Add(oXRefPtr);
              length--;
            }
          }

          return true;
        }
    }

    /// <summary>
    /// Delete the given annotation from this page
    /// </summary>
    /// <param name="pAnnotation">The annotation to delete</param>
    /// <returns>True if the annotation was removed</returns>
    public bool DeleteAnnotation(Annotation pAnnotation)
    {
      return this.DeleteAnnotation(pAnnotation, false);
    }

    /// <summary>
    /// Delete the given annotation from this page
    /// </summary>
    /// <param name="pAnnotation">The annotation to delete</param>
    /// <returns>True if the annotation was removed</returns>
    internal bool DeleteAnnotation(Annotation pAnnotation, bool pSafelyDelete)
    {
      lock (m_oDoc.m_oLock)
        lock (iqm)
        {
          // An annotation in neither the main list nor the popup list is not on this page, and the
          // call returns false without touching anything.
          if (!ipc.Contains(pAnnotation))
          {
            var oPopup = pAnnotation as AnnotationPopup;
            if (oPopup == null || !ipd.Contains(oPopup))
              return false;
          }
          else
          {
            //// if the annot has a popup, delete that first.
            var markupAnnot = pAnnotation as AnnotationMarkup;
            // The popup goes first, so it is never left pointing at a parent that is already gone.
            if (markupAnnot != null && markupAnnot.Popup != null)
              DeleteAnnotation(markupAnnot.Popup);
          }
          var oObj = bmc["Annots"];
          PDFArray oArray = null;
          PDFXRefPtr oArrayXRefPtr = null;

          if (oObj == null)
            return false;

          // Update our undo redo stack
          m_oDoc.Documents.NotifyDeleteAnnotationBefore(pAnnotation);
          pAnnotation.DeleteBefore();
          pAnnotation.DeleteAllChildren();

          // Handle if its xrefptr or array since we need to be able to handle either
          // We don't want to dirty anything outside of local mod because its write
          // heavy and we don't want to update all page references yet
          if (oObj is PDFXRefPtr)
          {
            oArrayXRefPtr = oObj as PDFXRefPtr;
            oArray = m_oDoc.ProcessPDFXRefPtr(oArrayXRefPtr) as PDFArray;
            m_oDoc.NotifyWriteStart(oObj as PDFXRefPtr);
          }
          else if (oObj is PDFArray)
          {
            // Local mod because the page is about to change
            m_oDoc.NotifyWriteStart(GetPtr());
            oArray = oObj as PDFArray;
          }

          // Can this actual happen because we should hit XRefPtr || Array before this
          // Maybe its an older file thats poorly written to have direct objects
          // Update our reference to the Page -> Annots list
          var oAnnotXRefPtr = ((DocObject)pAnnotation).GetPtr();
          if (oAnnotXRefPtr == null)
            oArray.Remove(((DocObject)pAnnotation).GetDirectObject());
          else
            oArray.Remove(oAnnotXRefPtr);

          // An empty list is dropped, so the page never keeps an empty Annots entry. The indirect
          // array is also marked as dropped so local versions stay consistent.
          if (oArray.Length == 0)
          {
            if (oArrayXRefPtr != null)
            {
              // Notify the drop to keep local versions consistent
              // Local mod had to occur earlier since this removes pointers
              m_oDoc.NotifyWriteStart(GetPtr());
              m_oDoc.NotifyDropModifiedXRef(oArrayXRefPtr);
            }
            bmc.Remove("Annots");
          }

          // Popups and other annotations are kept in separate lists, so removal has to pick the
          // right one.
          if (pAnnotation is AnnotationPopup)
            ipd.Remove(pAnnotation as AnnotationPopup);
          else
          {
            ipc.Remove(pAnnotation);
          }

          // The annotation is deleted and its resources released only after it has left the page
          // array and lists. Listeners are told last.
          pAnnotation.Delete(pSafelyDelete);
          pAnnotation.ProcessReleaseResources();

          m_oDoc.Documents.NotifyDeleteAnnotationAfter(pAnnotation);
          return true;
        }
    }

    /// <summary>
    /// Support for popups, we pass in safelydelete
    /// which will defer freeing annotations until later
    /// so we don't muck up relationships.
    /// We pass in safelydelete to deleteannotation method
    /// so that annotations that deletes itself can reset
    /// some variables rather than freeing resources
    /// </summary>
    /// <param name="annotation"></param>
    /// <param name="pSafelyDelete"></param>
    /// <returns></returns>
    private bool DeleteAnnotation_Internal(Annotation annotation, bool pSafelyDelete)
    {
      lock (m_oDoc.m_oLock)
        lock (iqm)
        {
          if (!ipc.Contains(annotation))
          {
            var oPopup = annotation as AnnotationPopup;
            if (oPopup == null || !ipd.Contains(oPopup))
              return false;
          }
          else
          {
            //// if the annot has a popup, delete that first.
            var markupAnnot = annotation as AnnotationMarkup;
            if (markupAnnot != null && markupAnnot.Popup != null)
              DeleteAnnotation_Internal(markupAnnot.Popup, pSafelyDelete);
          }

          var oObj = bmc["Annots"];
          PDFArray oArray = null;
          PDFXRefPtr oArrayXRefPtr = null;

          if (oObj == null)
            return false;

          // Handle if its xrefptr or array since we need to be able to handle either
          // We don't want to dirty anything outside of local mod because its write
          // heavy and we don't want to update all page references yet
          if (oObj is PDFXRefPtr)
          {
            oArrayXRefPtr = oObj as PDFXRefPtr;
            oArray = m_oDoc.ProcessPDFXRefPtr(oArrayXRefPtr) as PDFArray;
            m_oDoc.NotifyWriteStart(oObj as PDFXRefPtr);
          }
          else if (oObj is PDFArray)
          {
            // Local mod because the page is about to change
            m_oDoc.NotifyWriteStart(GetPtr());
            oArray = oObj as PDFArray;
          }

          // The whole Annots entry is removed when it holds a single entry, which is taken to be
          // this annotation. Otherwise only this annotation's reference is removed.
          if (oArray.Length == 1)
          {
            if (oArrayXRefPtr != null)
            {
              // Notify the drop to keep local versions consistent
              // Local mod had to occur earlier since this removes pointers
              m_oDoc.NotifyWriteStart(GetPtr());
              m_oDoc.NotifyDropModifiedXRef(oArrayXRefPtr);
            }
            bmc.Remove("Annots");
          }
          else
          {
            // Can this actual happen because we should hit XRefPtr || Array before this
            // Maybe its an older file thats poorly written to have direct objects
            // Update our reference to the Page -> Annots list
            var oAnnotXRefPtr = ((DocObject)annotation).GetPtr();
            if (oAnnotXRefPtr == null)
              oArray.Remove(((DocObject)annotation).GetDirectObject());
            else
              oArray.Remove(oAnnotXRefPtr);
          }

          // A free-text annotation drops its font resources and resets, so it is initialized again
          // with the current font if it is added back.
          if (annotation is AnnotationFreeText)
          {
            var fta = annotation as AnnotationFreeText;
            fta.ReleaseFontResources();
            //Force a re-init with our latest font
            fta.ResetInit();
          }

          // Delete Popup Annot link if markup
          if (annotation is AnnotationMarkup)
          {
            var markupAnnot = annotation as AnnotationMarkup;
            markupAnnot.DeletePopupLink(pSafelyDelete);
          }

          if (annotation is AnnotationPopup)
            ipd.Remove(annotation as AnnotationPopup);
          else
            ipc.Remove(annotation);

          return true;
        }
    }

    /// <summary>
    /// This moves an annotation in the page array without freeing it from the XRef table
    /// </summary>
    /// <param name="pXRefPtr">The pdfxref pointer for the annotation being undeleted</param>
    /// <returns>true if the annotation was moved successfully, false otherwise</returns>
    internal bool MovePageAnnot(PDFXRefPtr pXRefPtr)
    {
      lock (m_oDoc.m_oLock)
        lock (iqm)
        {
          if (pXRefPtr == null)
            return false;

          // Clear the XRefPtr from this page, this method can be called even if this isn't our XRefPtr
          // The XRef Table uses a list of items to be delete when doing a delete
          var oAnnot = ProcessAnnotation(pXRefPtr);
          if (oAnnot != null)
            return this.DeleteAnnotation(oAnnot);

          var oObj = bmc["Annots"];

          if (oObj == null)
            return false;

          // Handle if its xrefptr or array since we need to be able to handle either
          // We don't want to dirty anything outside of local mod because its write
          // heavy and we don't want to update all page references yet
          PDFArray oArray = null;
          PDFXRefPtr oArrayXRefPtr = null;

          if (oObj is PDFXRefPtr)
          {
            oArrayXRefPtr = oObj as PDFXRefPtr;
            oArray = m_oDoc.ProcessPDFXRefPtr(oArrayXRefPtr) as PDFArray;
            m_oDoc.NotifyWriteStart(oObj as PDFXRefPtr);
          }
          else if (oObj is PDFArray)
          {
            // Local mod because the page is about to change
            // NOT storing the current pdfxrefptr because we could have been called by a MovePageAnnot.
            // NotifyWriteStart must set a non-null value or else we screw up the undo/redo stack later.
            m_oDoc.NotifyWriteStart(GetPtr());
            oArray = oObj as PDFArray;
          }

          // Only the pointer is taken out of the array and marked as dropped; the object itself
          // stays in the cross-reference table.
          oArray.Remove(pXRefPtr);
          m_oDoc.NotifyDropModifiedXRef(pXRefPtr);

          // As with a delete, an empty list removes the Annots key altogether.
          if (oArray.Length == 0)
          {
            if (oArrayXRefPtr != null)
            {
              // Notify the drop to keep local versions consistent
              // Local mod had to occur earlier since this removes pointers
              m_oDoc.NotifyWriteStart(GetPtr());
              m_oDoc.NotifyDropModifiedXRef(oArrayXRefPtr);
            }
            bmc.Remove("Annots");
          }

          return true;
        }
    }
    #endregion Annotations

    #region markups util methods
    public bool HasMarkups
    {
      get
      {
        // Stops at the first markup annotation; popups are kept in a separate list and are never
        // counted here.
        foreach (Annotation annotation in ipc)
          if (annotation is AnnotationMarkup)
            return true;
        return false;
      }
    }
    #endregion

    #region Create/Pread/Pwrite

    /// <summary>
    /// Call this method when all the contained objects in this object have been appropriately
    /// pread in
    /// </summary>
    private void PreadCompleted()
    {
      // Each box falls back to another when it is absent: CropBox falls back to MediaBox, and
      // Bleed, Trim and Art fall back to CropBox. The order of these lines matters, because each
      // fallback must already be set.
      iqa = PDFRectangle.ArrayToRectangleF(GetValue("MediaBox") as PDFArray, ipb);
      iqb = PDFRectangle.ArrayToRectangleF(GetValue("CropBox") as PDFArray, iqa);
      iqc = PDFRectangle.ArrayToRectangleF(GetValue("BleedBox") as PDFArray, iqb);
      iqd = PDFRectangle.ArrayToRectangleF(GetValue("TrimBox") as PDFArray, iqb);
      iqe = PDFRectangle.ArrayToRectangleF(GetValue("ArtBox") as PDFArray, iqb);

      // Make sure our bounding boxes are actually inside the media box (which is used for clipping in the renderer).
      iqb.Intersect(iqa);
      iqc.Intersect(iqa);
      iqd.Intersect(iqa);
      iqe.Intersect(iqa);
      iqa = PDFRectangle.Scale(iqa, iqg);
      iqb = PDFRectangle.Scale(iqb, iqg);
      iqc = PDFRectangle.Scale(iqc, iqg);
      iqd = PDFRectangle.Scale(iqd, iqg);
      iqe = PDFRectangle.Scale(iqe, iqg);

      var oRotate = GetValue("Rotate") as PDFNumber;
      // A missing Rotate means 0. A negative value is shifted once into the positive range, so -90
      // becomes 270.
      iqf = oRotate != null ? oRotate.ValueInt : 0;
      if (iqf < 0)
      {
        iqf += 360;
      }

      //Add support for AA through our TriggerPage class
      iqq = new TriggerPage(m_oDoc, bmc["AA"]);
    }

    /// <summary>
    /// Create a dictionary that contains just the boxes for a Page object
    /// </summary>
    /// <returns>Return a dictionary with the bounding boxes and rotate attributes</returns>
    internal PDFDictionary LoadInheritedBoxes()
    {
      // The page dictionary is cloned and the box, rotate, resource and UserUnit values from
      // GetValue are cloned into it, so the copy shares none of these objects with this page.
      var oRetDict = bmc.Clone() as PDFDictionary;
      PDFObject o = GetValue("MediaBox");
      if (o != null)
      {
        oRetDict["MediaBox"] = o.Clone();
      }
      o = GetValue("CropBox");
      if (o != null)
      {
        oRetDict["CropBox"] = o.Clone();
      }
      o = GetValue("BleedBox");
      if (o != null)
      {
        oRetDict["BleedBox"] = o.Clone();
      }
      o = GetValue("TrimBox");
      if (o != null)
      {
        oRetDict["TrimBox"] = o.Clone();
      }
      o = GetValue("ArtBox");
      if (o != null)
      {
        oRetDict["ArtBox"] = o.Clone();
      }
      o = GetValue("Rotate");
      if (o != null)
      {
        oRetDict["Rotate"] = o.Clone();
      }
      o = GetValue(KEY_RESOURCES);
      if (o != null)
      {
        oRetDict[KEY_RESOURCES] = o.Clone();
      }
      o = GetValue("UserUnit");
      if (o != null)
      {
        oRetDict["UserUnit"] = o.Clone();
      }
      return oRetDict;
    }
    #endregion Create/Pread/Pwrite

    #region Unload

    /// <summary>
    /// Unload all the page content from the page.  Only the thumbnail bitmap is left.
    /// </summary>
    /// <param name="pUnloadThumbnail">If the page thumbnail should be unloaded</param>
    /// <returns>Returns true if the page was unloaded</returns>
    public bool UnloadPage(bool pUnloadThumbnail)
    {
      return UnloadPage(pUnloadThumbnail, true);
    }

    /// <summary>
    /// Unload all the page content from the page.
    /// </summary>
    /// <param name="pUnloadThumbnail">If the page thumbnail should be unloaded</param>
    /// <param name="pForceUnload">If the unloado this page regardless of modified state</param>
    /// <returns></returns>
    public bool UnloadPage(bool pUnloadThumbnail, bool pForceUnload)
    {
      return UnloadPage(pUnloadThumbnail, pForceUnload, true);
    }

    /// <summary>
    /// Unload all the page content from the page.
    /// </summary>
    /// <param name="pUnloadThumbnail">If the page thumbnail should be unloaded</param>
    /// <param name="pForceUnload">If the unloado this page regardless of modified state</param>
    /// <returns></returns>
    internal bool UnloadPage(bool pUnloadThumbnail, bool pForceUnload, bool pUnloadText)
    {
      lock (iqm)
      {
        // A page flagged by ipx is kept unless the unload is forced; the method then returns false
        // and nothing is released.
        if (!ipx || pForceUnload)
        {
          ipr = false;
          ips = false;
          ipu = false;
          #region PDFText, not PDFYeah!
          if (pUnloadText) UnloadText();
          #endregion

          #region PDFContent
          UnloadVector();
          if (ipj != null)
          {
            // The modified content streams are released together with the content, so they are
            // read again and saved once the page is rendered again.
            ipj.Dispose();
            ipj = null;
            // Undo effort seemed to result in a flood of bad data (so bad we may have lost the annot)
            // JIRA # FB-4162 
            // Using the modified content stream mean we need to dispose it as well and release the reference
            // to have it resaved once we start preading the content again on another render
            if (iqp != null)
            {
              foreach (var oCStream in iqp)
              {
                oCStream.ProcessRelease();
                m_oDoc.ProcessReleasePtr(oCStream);
              }
            }
            iqp = null;

            ipo = 0;
            ipp = 0;
            ipq = 0;
          }
          ipe = null;
          ipf = null;
          ipg = null;
          ipi = 0;

          #region PDFGraphicsTypes.IPDFBitmap Content
          // Bitmaps are guarded by their own lock, taken inside the page lock, so thumbnail access
          // is not blocked by the whole page.
          lock (iqn)
          {
            if (pUnloadThumbnail)
            {
              UnloadThumbnail();
            }
            if (iqj != null)
            {
              iqj.Dispose();
              iqj = null;
            }
          }
          #endregion

          #endregion

          #region Metadata Updates
          // The font catalog is trimmed only when it holds more than 15 fonts.
          if (m_oDoc.FontCatalog != null && m_oDoc.FontCatalog.Count > 15)
            m_oDoc.FontCatalog.RemoveOldestFonts();
          #endregion

          #region Annotation Unloading
          // Annotations stay on the page; only their cached resources are freed.
          if (ipc != null)
            foreach (Annotation annot in ipc)
              annot.ProcessReleaseResources();
          #endregion
          m_oDoc.Documents.NotifyUnloadPage(this, pUnloadThumbnail);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Unload the thumbnail of this page.
    /// </summary>
    public void UnloadThumbnail()
    {
      lock (iqn)
      {
        if (iqi != null)
        {
          iqi.Dispose();
          iqi = null;
        }
        // Resetting the stamp makes it older than any real time.
        iqk = DateTime.MinValue;
      }
    }

    /// <summary>
    /// Unload the text on this page.
    /// </summary>
    public void UnloadText()
    {
      lock (iqm)
      {
        ᐌ = false;
        ipk = null;

        if (m_oDoc.FontCatalog != null && m_oDoc.FontCatalog.Count > 15)
          m_oDoc.FontCatalog.RemoveOldestFonts();

        m_oDoc.Documents.NotifyUnloadText(this);
      }
    }

    /// <summary>
    /// Unload the vector on the pages
    /// </summary>
    public void UnloadVector()
    {
      lock (iqm)
      {
        ᐍ = false;
        ipl = null;
        ipm = null;
      }
    }
    #endregion Unload

    #region Page Boxes

    /// <summary>
    /// Get the MediaBox for this page.
    /// </summary>
    public RectangleF MediaBox
    {
      get
      {
        return iqa;
      }
    }

    /// <summary>
    /// Get the CropBox for this page.
    /// </summary>
    public RectangleF CropBox
    {
      get
      {
        return iqb;
      }
    }

    /// <summary>
    /// Get the TrimBox for this page.
    /// </summary>
    public RectangleF TrimBox
    {
      get
      {
        return iqd;
      }
    }

    /// <summary>
    /// Get the BleedBox for this page.
    /// </summary>
    public RectangleF BleedBox
    {
      get
      {
        return iqc;
      }
    }

    /// <summary>
    /// Get the ArtBox for this page.
    /// </summary>
    public RectangleF ArtBox
    {
      get
      {
        return iqe;
      }
    }
    #endregion Page Bounding Boxes

    #region Triggers

    /// <summary>
    /// Gets the triggers for this page
    /// </summary>
    public TriggerPage TriggerPage
    {
      get
      {
        return iqq;
      }
    }

    /// <summary>
    /// Returns true if there are any actions RE the page to perform.
    /// </summary>
    public bool HasAA
    {
      get
      {
        return bmc.ContainsKey("AA");
      }
    }

    /// <summary>
    /// Clears any AA tags for this document and replaces with an empty dictionary for the values
    /// </summary>
    public void AAClear()
    {
      if (bmc.ContainsKey("AA"))
      {
        m_oDoc.NotifyWriteStart(bmc);
        bmc.Remove("AA");
      }

      // After the removal, the trigger object is rebuilt from whatever "AA" now holds, which is an
      // absent entry.
      iqq = new TriggerPage(m_oDoc, bmc["AA"]);
    }
    #endregion Triggers

    #region Bounding Box Setters

    /// <summary>
    /// Set the box in the dictionary and corrosponding RectangleF property
    /// </summary>
    /// <param name="pKeyVal">String of the PDFDictionary key for which box based value is to set</param>
    /// <param name="pValue">RectangleF value to set</param>
    internal void SetPageBounds(string pKeyVal, RectangleF pValue)
    {
      // An empty rectangle removes the key, so the box falls back to its default the next time it
      // is read.
      m_oDoc.NotifyWriteStart(bmc.PDFXRefPtrRoot);
      if (!pValue.IsEmpty)
      {
        // The value is stored divided by UserUnit, because the cached boxes are kept scaled. With
        // UserUnit 2, a width of 200 is written as 100.
        bmc[pKeyVal] = PDFRectangle.RectangleFToArray(PDFRectangle.Scale(pValue, 1.0f / iqg));
      }
      else
      {
        bmc.Remove(pKeyVal);
      }

      switch (pKeyVal)
      {
        case "MediaBox":
          iqa = PDFRectangle.Scale(PDFRectangle.ArrayToRectangleF(GetValue("MediaBox") as PDFArray, ipb), iqg);
          break;
        case "CropBox":
          // Like PreadCompleted, Crop, Bleed, Trim and Art are clipped to the MediaBox after they
          // are read back.
          iqb = PDFRectangle.Scale(PDFRectangle.ArrayToRectangleF(GetValue("CropBox") as PDFArray, PDFRectangle.Scale(iqa, 1.0f / iqg)), iqg);
          iqb.Intersect(iqa);
          break;
        case "BleedBox":
          iqc = PDFRectangle.Scale(PDFRectangle.ArrayToRectangleF(GetValue("BleedBox") as PDFArray, PDFRectangle.Scale(iqb, 1.0f / iqg)), iqg);
          iqc.Intersect(iqa);
          break;
        case "TrimBox":
          iqd = PDFRectangle.Scale(PDFRectangle.ArrayToRectangleF(GetValue("TrimBox") as PDFArray, PDFRectangle.Scale(iqb, 1.0f / iqg)), iqg);
          iqd.Intersect(iqa);
          break;
        case "ArtBox":
          iqe = PDFRectangle.Scale(PDFRectangle.ArrayToRectangleF(GetValue("ArtBox") as PDFArray, PDFRectangle.Scale(iqb, 1.0f / iqg)), iqg);
          iqe.Intersect(iqa);
          break;
      }
    }
    #endregion Bounding Boxes

    #region Dimensions and Coordinate System

    /// <summary>
    /// This translates a point in the page to a point within the PDF bounding box
    /// </summary>
    /// <param name="x">the x value</param>
    /// <param name="y">the y value</param>
    /// <returns>The Point within the bounding box</returns>
    public Point ConvertToPDF(int x, int y)
    {
      // The float result is rounded to the nearest whole point, not truncated.
      PointF pfPoint = ConvertToPDF((float)x, (float)y);

      return Point.Round(pfPoint);
    }

    /// <summary>
    /// This translates a point in the page to a point within the PDF bounding box
    /// </summary>
    /// <param name="x">the x value</param>
    /// <param name="y">the y value</param>
    /// <returns>The Point within the bounding box</returns>
    public System.Drawing.PointF ConvertToPDF(float x, float y)
    {
      // Rotation is taken modulo 360. Any value that is not 90, 180 or 270 is treated as
      // unrotated.
      switch (iqf % 360)
      {
        case (90):
          // 90 degrees CW
          float x1 = x + iqb.Top;
          float y1 = y - iqb.Left;
          return new PointF(iqb.Width - y1, x1);
        case (180):
          // 180 degrees
          float x2 = x - iqb.Left;
          float y2 = y - iqb.Top;
          return new PointF(iqb.Width - x2, iqb.Height - y2);
        case (270):
          // 270 Degrees
          float x3 = x - iqb.Top;
          float y3 = y + iqb.Left;
          return new PointF(y3, iqb.Height - x3);
        case (0):
        default:
          //no rotation
          float x0 = x + iqb.Left;
          float y0 = y + iqb.Top;

          return new PointF(x0, y0);
      }
    }

    /// <summary>
    /// This translates a point in the PDF bounding box to a point within the Page in this document
    /// </summary>
    /// <param name="x">the x value</param>
    /// <param name="y">the y value</param>
    /// <returns>The Point within the bounding box</returns>
    public Point ConvertFromPDF(int x, int y)
    {
      PointF pfPoint = ConvertFromPDF((float)x, (float)y);

      return Point.Round(pfPoint);
    }

    /// <summary>
    /// This translates a point in the PDF bounding box to a point within the Page in this document
    /// </summary>
    /// <param name="x">the x value</param>
    /// <param name="y">the y value</param>
    /// <returns>The Point within the bounding box</returns>
    public System.Drawing.PointF ConvertFromPDF(float x, float y)
    {
      switch (iqf % 360)
      {
        case (90):
          // 90 degrees CW
          float x1 = iqb.Width - x + iqb.Left;
          float y1 = y - iqb.Top;

          return new PointF(y1, x1);

        case (180):
          // 180 degrees
          float x2 = iqb.Width - x + iqb.Left;
          float y2 = iqb.Height - y + iqb.Top;

          return new PointF(x2, y2);
        case (270):
          // 270 Degrees
          float x3 = x - iqb.Left;
          float y3 = iqb.Height - y + iqb.Top;

          return new PointF(y3, x3);
        case (0):
        default:
          //no rotation
          float x0 = x - iqb.Left;
          float y0 = y - iqb.Top;

          return new PointF(x0, y0);
      }
    }

    /// <summary>
    /// Convert a point to the "flipped" axis used by the PDF spec
    /// </summary>
    /// <param name="pPoint">The pixel coordinates of the point</param>
    /// <param name="pSwapAt270">If the values should be swapped on the outside</param>
    /// <returns>The Point within the bounding box</returns>
    public Point ConvertPointToFlippedAxis(Point pPoint, bool pSwapAt270)
    {
      // The default case flips only Y. With a view height of 792, (10,20) becomes (10,772). Width
      // and Height here are the rotated view sizes.
      switch (iqf % 360)
      {
        case (90):
          // 90 degrees CW => Flip
          return new Point(pPoint.Y, pPoint.X);
        case (180):
          // 180 degrees
          return new Point((int)Width - pPoint.X, pPoint.Y);
        case (270):
          // At 270 degrees the swap flag picks which corner the result is measured from.
          if (pSwapAt270)
          {
            // this gives us a top left coordinate
            return new Point((int)Height - pPoint.Y, (int)Width - pPoint.X);
          }
          // 270 Degrees => Flip
          return new Point((int)Width - pPoint.Y, (int)Height - pPoint.X);
        case (0):
        default:
          //no rotation
          return new Point(pPoint.X, (int)Height - pPoint.Y);
      }
    }

    /// <summary>
    /// Convert a point to the "flipped" axis used by the PDF spec
    /// </summary>
    /// <param name="pPoint">The pixel coordinates of the point</param>
    /// <param name="pSwapAt270">If the value should be swapped when at the rotation of 270 degree</param>
    /// <returns>The Point within the bounding box</returns>
    public PointF ConvertPointToFlippedAxis(PointF pPoint, bool pSwapAt270)
    {
      switch (iqf % 360)
      {
        case (90):
          // 90 degrees CW => Flip
          return new PointF(pPoint.Y, pPoint.X);
        case (180):
          // 180 degrees
          return new PointF(Width - pPoint.X, pPoint.Y);
        case (270):
          if (pSwapAt270)
          {
            // this gives us a top left coordinate
            return new PointF(Height - pPoint.Y, Width - pPoint.X);
          }
          // 270 Degrees => Flip
          return new PointF(Width - pPoint.Y, Height - pPoint.X);
        case (0):
        default:
          //no rotation
          return new PointF(pPoint.X, Height - pPoint.Y);
      }
    }

    /// <summary>
    /// Get the page scale relative to 1/72 inch
    /// </summary>
    public float UserUnit
    {
      get { return iqg; }
      // This sets only the scale factor. Boxes that are already cached are not rescaled, and the
      // next SetPageBounds divides by the new value.
      set { iqg = value; }
    }

    /// <summary>
    /// Get the page width for the current view (viewPorts not counted)
    /// </summary>
    public float Width
    {
      get
      {
        // 90 degrees CW
        if (iqf % 180 == 90)
        {
          return iqb.Height;
        }
        return iqb.Width;
      }
    }

    /// <summary>
    /// Get the page height for the current view (viewPorts not counted)
    /// </summary>
    public float Height
    {
      get
      {
        // 90 degrees CW
        if (iqf % 180 == 90)
        {
          return iqb.Width;
        }
        return iqb.Height;
      }
    }

    /// <summary>
    /// Get the page MediaBox width for the current view (without ViewPorts)
    /// </summary>
    public float MediaWidth
    {
      get
      {
        // 90 degrees CW
        if (iqf % 180 == 90)
        {
          return iqa.Height;
        }
        return iqa.Width;
      }
    }

    /// <summary>
    /// Get the page MediaBox height for the current view (without ViewPorts)
    /// </summary>
    public float MediaHeight
    {
      get
      {
        // 90 degrees CW
        if (iqf % 180 == 90)
        {
          return iqa.Width;
        }
        return iqa.Height;
      }
    }

    /// <summary>
    /// Get the X and Y point that represents the actual page's 0,0 point taking
    /// rotation into account
    /// </summary>
    public PointF PageOffset
    {
      get
      {
        // 90 degrees CW
        if (iqf % 180 == 90)
        {
          return new PointF(iqb.Y, iqb.X);
        }
        return iqb.Location;
      }
    }

    /// <summary>
    /// Get the X and Y point that represents the actual MediaBox's 0,0 taking
    /// rotation into account
    /// </summary>
    public PointF MediaOffset
    {
      get
      {
        // 90 degrees CW
        if (iqf % 180 == 90)
        {
          return new PointF(iqa.Y, iqa.X);
        }
        return iqa.Location;
      }
    }

    /// <summary>
    /// Add the pdf page offset to the point
    /// </summary>
    /// <param name="pPoint">Existing point to translate</param>
    /// <returns>new PointF</returns>
    public PointF AddPageOffset(PointF pPoint)
    {
      // Unlike PageOffset, this adds the unswapped crop origin whatever the rotation.
      return new PointF(iqb.X + pPoint.X, iqb.Y + pPoint.Y);
    }

    /// <summary>
    /// Remove the pdf page offset from the point
    /// </summary>
    /// <param name="pPoint">Existing point to translate</param>
    /// <returns>new PointF</returns>
    public PointF RemovePageOffset(PointF pPoint)
    {
      return new PointF(pPoint.X - iqb.X, pPoint.Y - iqb.Y);
    }

    /// <summary>
    /// Get the rotation of the page
    /// </summary>
    public int Rotate
    {
      get
      {
        // This is always 0 or more after loading, but may be 360 or more, which is why callers
        // take it modulo 360.
        return iqf;
      }
    }
    #endregion Dimensions / Coordinate System
  }
}
