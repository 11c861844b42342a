#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Mirilix.Core.Graphics;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.TextData;
using DradeZa.Forms.XFA.Primitives;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

#endregion

namespace DradeZa
{
    public partial class Page : DocObject
    {
        /// <summary>
        /// Attempts to snap the point.
        /// </summary>
        /// <param name="pPoint">The point to snap.</param>
        /// <param name="pSnapPoint">The snap point.</param>
        /// <returns>true if the point snapped</returns>
        public bool TrySnapContent(Mirilix.Core.Graphics.BBPointF pPoint,
                                   Measurement.Vector.PDFVectorDataSnapAngle pSnapAngle,
                                   bool pSnapContent, bool pSnapMarkup,
                                   int pDocRotation, float pScale, float pBaseScale,
                                   out Mirilix.Core.Graphics.BBPointF pSnapPoint, out bool pEndPoint)
        {
            pSnapPoint = Mirilix.Core.Graphics.BBPointF.Empty;
            pEndPoint = false;
            // The snap sensitivity preference is divided by the scale so the snap reach stays the
            // same on screen at any zoom. For example, a sensitivity of 10 at scale 2 gives 5 page
            // units.
            var sensitivity = (float)(APreferences.Keg.SnapSensitivity / pScale);
            if (pSnapMarkup)
            {
                // Markups are tried before page content, so a markup that overlaps content wins
                // the snap.
                foreach (var iAnnotation in m_oAnnotations)
                {
                    var aMarkup = iAnnotation as AnnotationMarkup;
                    if (aMarkup != null && aMarkup.AnnotationAdded && !aMarkup.Hidden)
                    {
                        // Filtered markups are skipped only when the dim fraction is zero or less.
                        // Otherwise they stay drawn and can still be snapped to.
                        if (aMarkup.Filtered && APreferences.Keg.MarkupDimFraction <= 0) continue;                        
                        Mirilix.Core.Graphics.BBRectangleF bbr = aMarkup.GetRect(pDocRotation, pScale, pBaseScale);
                        // The bounds are grown by the sensitivity so a pointer just outside a thin
                        // markup still reaches its vector data.
                        bbr.Inflate(sensitivity, sensitivity);
                        if (bbr.Contains(pPoint))
                        {
                            var vectorData = aMarkup.VectorData;
                            if (vectorData != null && vectorData.TrySnapPoint(pPoint, pSnapAngle, pScale, out pSnapPoint, out pEndPoint)) return true;
                        }
                    }
                }
            }

            if (pSnapContent)
            {
                if (VectorData.TrySnapPoint(pPoint, pSnapAngle, pScale, out pSnapPoint, out pEndPoint)) return true;
            }

            return false;
        }

        /// <summary>
        /// Attempts to snap the point given a snap type
        /// </summary>
        /// <param name="pSnapType">Type of the snap.</param>
        /// <param name="pSnapPoint">The snap point.</param>
        public bool TrySnapAnnotation(SnapData.SnapTypeEnum pSnapType, PDFVectorDataSnapAngle pSnapAngle,
                                      List<PolyPointItem> pExtraPoints,
                                      Mirilix.Core.Graphics.BBPointF pPoint,
                                      Mirilix.Core.Graphics.BBPointF pGridPoint, float pScale,
                                      out Mirilix.Core.Graphics.BBPointF pSnapPoint,
                                      out List<Mirilix.Core.Graphics.BBPointF> pSnapAssists,
                                      out bool pIsCenter,
                                      Mirilix.Core.Graphics.BBPointF pCenterPoint = default(BBPointF))
        {
            // Snap data is built lazily and dropped by UnloadVector, so it is rebuilt on the first
            // snap after an unload.
            if (m_oSnapData == null) m_oSnapData = new SnapData(this);
            return m_oSnapData.TrySnap(pSnapType, pSnapAngle, pExtraPoints, pPoint, pGridPoint, pScale, out pSnapPoint, out pSnapAssists, out pIsCenter, pCenterPoint);
        }

        #region Text

        /// <summary>
        /// Gets a value indicating whether the text on the page is currently selected by the user.
        /// </summary>
        /// <value>
        /// <c>true</c> if text is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsTextSelected
        {
            get
            {
                // Returns early when text is not loaded, so this property never starts a text load
                // just to answer the query.
                if (!m_bTextLoaded) return false;
                return LoadText() && m_oTextData.IsTextSelected;
            }
        }

        public bool TextLoaded
        {
            get{ return (m_bTextLoaded); }
        }

        /// <summary>
        /// Converts the Text Data to be completely positioning
        /// </summary>
        /// <param name="pProgressId">The progress id.</param>
        /// <returns></returns>
        public bool ConvertToRelativeTextPositions(int pProgressId)
        {
            // Succeeds only when the text loaded in Positioning mode and the cleanser ran. A load
            // that ends in another mode returns false.
            return LoadText(PDFTextData.TextDataModeEnum.Positioning, true, pProgressId) && m_oTextData != null &&
                         m_oTextData.Mode == PDFTextData.TextDataModeEnum.Positioning && m_oTextData.ProcessPositioningCleanser(pProgressId);
        }

        /// <summary>
        /// Begins editing the text data (the edits are private, until the edits are ended)
        /// </summary>
        /// <param name="pProgressId">The progress id.</param>
        /// <returns>the new edit text data</returns>
        public PDFTextData BeginEditText(int pProgressId)
        {
            // Returns null when the text cannot be loaded for editing.
            if(LoadText(PDFTextData.TextDataModeEnum.Edit, false, pProgressId)) return (m_oTextData);
            return null;
        }
        
        /// <summary>
        /// Ends the Edit Text mode and commits all edits to the file
        /// </summary>
        /// <param name="pProgressID">The p progress ID.</param>
        public void EndEditText(int pProgressID)
        {
            // Only text data loaded in Edit mode can be committed. Any other state throws instead
            // of silently doing nothing.
            if (m_oTextData != null && m_oTextData.Mode == PDFTextData.TextDataModeEnum.Edit)
                m_oTextData.ProcessEdit(pProgressID);
            else throw new Exception("PDFTextData must be loaded for Edit Text in order to end");
        }
        #endregion //Text

        #region Image Data

        /// <summary>
        /// Gets the image data found on the page
        /// </summary>
        /// <value>The image data.</value>
        public PDFImageData ImageData
        {
            get { return (m_oImageData); }
        }

        #endregion Image Data

        #region Content Stream

        internal void DeleteMetadata()
        {
            // The page is marked edited only when the key is present, so pages without metadata
            // stay untouched.
            if (m_oDict.ContainsKey(KEY_METADATA))
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                m_oDict.Remove(KEY_METADATA);
            }
        }

        /// <summary>
        /// Sets the content stream on the page.
        /// </summary>
        /// <param name="pPCB">The PDFContentBuilder that has built the new content stream.</param>
        public void SetContentStream(PDFContentBuilder pPCB)
        {
            PDFStream strm = new PDFStream();
            strm.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
            strm.Compress(m_oDoc, pPCB);

            // The page dictionary must be marked edited before its Contents entry is replaced, or
            // the change is not saved.
            m_oDoc.Edit(m_oDict.PDFXRefPtr);
            m_oDict[KEY_CONTENTS] = m_oDoc.Add(strm).GetXRefPtr();
            // The thumbnail shows the old content, so it is dropped whenever the content stream
            // changes.
            DeleteThumbnail();
        }

        /// <summary>
        /// Contents may be a single stream, a reference, or an array of streams. Array entries that
        /// do not resolve to a stream are skipped, but a single non-stream value is added as null.
        /// Callers skip null entries.
        /// </summary>
        internal List<PDFStream> ContentStreamList
        {
            get
            {
                PDFObject pObj = m_oDict[KEY_CONTENTS];
                if (pObj is PDFXRefPtr)
                {
                    pObj = m_oDoc.GetXRefItem(pObj as PDFXRefPtr);
                }

                List<PDFStream> lContents = new List<PDFStream>();
                if (pObj is PDFArray)
                {
                    //Each content stream in the array will be used.  The streams are concatenated without any added white-space
                    foreach (PDFObject pContent in (pObj as PDFArray))
                    {
                        PDFStream pcsTemp = m_oDoc.GetXRefItem(pContent) as PDFStream;
                        if (pcsTemp != null)
                        {
                            lContents.Add(pcsTemp);
                        }
                    }
                }
                else if (pObj != null)
                {
                    lContents.Add(pObj as PDFStream);
                }

                return (lContents);
            }
        }

        /// <summary>
        /// Removes the array entries that do not resolve to a stream and returns true if any were
        /// removed.
        /// </summary>
        internal bool ContentStreamListFixArray()
        {
            bool bFixed = false;

            PDFObject pObj = m_oDict[KEY_CONTENTS];
            if (pObj is PDFXRefPtr)
            {
                pObj = m_oDoc.GetXRefItem(pObj as PDFXRefPtr);
            }

            if (pObj is PDFArray)
            {
                //Each content stream in the array will be used.  The streams are concatenated without any added white-space
                for (int iItem = (pObj as PDFArray).Length - 1; iItem >= 0; iItem--)
                {
                    if (!(m_oDoc.GetXRefItem((pObj as PDFArray)[iItem]) is PDFStream))
                    {
                        // The array object is marked edited before each removal so the change is
                        // saved.
                        m_oDoc.Edit(pObj.PDFXRefPtrRoot);
                        (pObj as PDFArray).RemoveAt(iItem);
                        bFixed = true;
                    }
                }
            }

            return (bFixed);
        }

        /// <summary>
        /// Joins all content streams into one decompressed builder. Returns null if anything throws
        /// outside the per-read handler.
        /// </summary>
        internal PDFContentBuilder ContentToPCB()
        {
            LoadPage(-1);

            byte[] pBuffer = new byte[4096];
            PDFContentBuilder pPCB = new PDFContentBuilder();
            try
            {
                foreach (PDFStream pCS in ContentStreamList)
                {
                    if (pCS != null)
                    {
                        Stream pDeCompressed = pCS.DeCompress(m_oDoc);
                        int iRead = -1;
                        while (iRead != 0)
                        {
                            try
                            {
                                // The buffer is cleared before each read so stale bytes from the
                                // previous read are not kept.
                                Array.Clear(pBuffer, 0, 4096);
                                iRead = pDeCompressed.Read(pBuffer, 0, 4096);
                            }
                            catch (Exception pE)
                            {
                                PDFUtil.Report.Err(pE);
                                // On a read error the whole 4096-byte buffer is written and the
                                // stream is abandoned, so the bytes decoded so far are kept.
                                pPCB.Write(pBuffer, 0, 4096);
                                break;
                            }

                            pPCB.Write(pBuffer, 0, iRead);
                        }

                        // A space separates the streams so that an operator at the end of one
                        // stream cannot run into the token at the start of the next.
                        pPCB.WriteByte(0x20); //add a space at the end incase "BT" tag is at the end of a stream and "ET" is at the start of the next stream

                        // Each stream is released after it is copied, so a page with many streams
                        // does not keep them all in memory.
                        m_oDoc.ReleaseXRefItem(pCS);
                    }
                }

                return (pPCB);
            }
            catch (Exception pE)
            {
                PDFUtil.Report.Err(pE);
            }

            return (null);
        }

        /// <summary>
        /// Same joining as ContentToPCB, but the result is compressed into a new PDFStream. Returns
        /// null when no bytes were produced or when an error occurs.
        /// </summary>
        internal PDFStream ContentToPDFStream()
        {
            LoadPage(-1);

            byte[] pBuffer = new byte[4096];
            MemoryStream pMemStream = new MemoryStream();
            try
            {
                foreach (PDFStream pCS in ContentStreamList)
                {
                    if (pCS != null)
                    {
                        Stream pDeCompressed = pCS.DeCompress(m_oDoc);
                        int iRead = -1;
                        while (iRead != 0)
                        {
                            try
                            {
                                Array.Clear(pBuffer, 0, 4096);
                                iRead = pDeCompressed.Read(pBuffer, 0, 4096);
                            }
                            catch (Exception pE)
                            {
                                PDFUtil.Report.Err(pE);
                                pMemStream.Write(pBuffer, 0, 4096);
                                break;
                            }

                            pMemStream.Write(pBuffer, 0, iRead);
                        }

                        pMemStream.WriteByte(0x20); //add a space at the end incase "BT" tag is at the end of a stream and "ET" is at the start of the next stream

                        m_oDoc.ReleaseXRefItem(pCS);
                    }
                }

                // With no content streams the memory stream stays empty and null is returned. Even
                // one stream adds a separator byte, so its length is then at least 1.
                if (pMemStream.Length > 0)
                {
                    PDFStream strm = new PDFStream();
                    strm.Compress(m_oDoc, pMemStream);
                    return strm;
                }
            }
            catch (Exception pE)
            {
                PDFUtil.Report.Err(pE);
            }

            return (null);
        }

        /// <summary>
        /// Gets the page content stream.
        /// </summary>
        /// <value>The page content stream.</value>
        public PDFContentStream PageContentStream
        {
            get { return (m_oPageContentStream); }
        }

        private void LoadContentStreams()
        {
            m_oPageContentStream = new PDFContentStream(this, ContentStreamList, true);
            // Image totals belong to the previous content stream and are reset when it is
            // replaced.
            m_iSumImageByteSize = 0;
            m_iSumImageCount = 0;
        }
        #endregion Content Stream

        #region Phantom Page

        /// <summary>
        /// If this document is part of a remote document, pull the matching PhantomPage
        /// </summary>
        /// <value>The phantom page.</value>
        public Page PhantomPage
        {
            get
            {
                // A phantom document has no phantom page of its own, which stops the lookup from
                // recursing.
                if (m_oDoc is PhantomDocument) return null;
                if (m_oDoc.RemoteDocument == null) return null;

                PhantomDocument pDoc = m_oDoc.RemoteDocument.TempDocument;
                if (pDoc == null) return null;
                // Assumes the temporary document has a page at this page's index.
                return pDoc.DocCatalog.Pages[Index];
            }
        }

        #endregion Phantom Page

        #region Annots

        /// <summary>
        /// Gets the annots array.
        /// </summary>
        /// <param name="pAnnotsRebuild">if set to <c>true</c> [p annots rebuild]. When true it will save over the current annotPageDict</param>
        /// <returns>The PDF Array that represents the Annotations on the page.  Will return null if no annotations exist.</returns>
        internal PDFArray GetAnnotsArray(bool pAnnotsRebuild = false, bool pUpdateTabOrder = true)
        {
            // The write lock is taken first and the load lock second. Other paths that take both
            // locks must use the same order, or they can deadlock.
            EnterWriteLock();
            try
            {
                lock (LoadSyncRoot)
                {
                    if (pAnnotsRebuild)
                    {
                        // On rebuild, the dictionary is read again from the document, replacing
                        // the cached one. The parent entry is then restored to this page's parent.
                        m_oDict = m_oDoc.GetXRefItem(PDFXRefPtr) as PDFDictionary;
                        m_oDict[KEY_PARENT] = (m_oParent as PDFPages).PDFXRefPtr;
                    }

                    if (pUpdateTabOrder)
                    {
                        var xrTabs = m_oDict[KEY_TABS];
                        var pTabs = m_oDoc.GetXRefItem(xrTabs) as PDFName;
                        // The tab order is cleared before it is read, so a missing or non-name
                        // Tabs entry leaves it null instead of keeping a stale value.
                        m_sTabOrder = null;
                        if (pTabs != null)
                        {
                            m_sTabOrder = pTabs.Value;
                        }
                    }

                    // Returns null when the page has no annotations array.
                    return (m_oDoc.GetXRefItem(m_oDict[KEY_ANNOTS]) as PDFArray);
                }
            }
            finally
            {
                ExitWriteLock();
            }
        }

        public PDFObject GetAnnotationsObject()
        {
            return m_oDict[KEY_ANNOTS];
        }

        /// <summary>
        /// Edits the annotation array.
        /// </summary>
        /// <returns>The PDF Array that represents the Annotations on the page. Will create the annotations array if the page doesnt have one.</returns>
        internal PDFArray EditAnnotsArray(Annotation pAnnotation, out PDFXRefPtr pAnnotXRefPtr)
        {
            pAnnotXRefPtr = null;

            var pAnnotsXRefPtr = m_oDict[KEY_ANNOTS];
            pAnnotXRefPtr = pAnnotation.PDFXRefPtr;
            // An annotation that has not been added to the document has no reference, so the array
            // is not touched.
            if (pAnnotXRefPtr == null) return null;
            return EditAnnotsArray();
        }

        internal PDFArray EditAnnotsArray()
        {
            PDFArray pArray = m_oDoc.GetXRefItem(m_oDict[KEY_ANNOTS]) as PDFArray;
            // A missing array is created as an indirect object, and the page is marked edited
            // because its dictionary gains the Annots key.
            if (pArray == null)
            {
                m_oDoc.Edit(this.PDFXRefPtr);
                pArray = new PDFArray();
                PDFXRef pXRef = m_oDoc.Add(pArray);

                m_oDict[KEY_ANNOTS] = pXRef.GetXRefPtr();
            }
            else
            {
                // An existing array is edited where it is stored, which may be a different object
                // from the page dictionary.
                m_oDoc.Edit(pArray.PDFXRefPtrRoot);
            }

            return (pArray);
        }

        internal void RemoveAnnotsArray()
        {
            // The page is not marked edited here, so the caller must do that for the removal to be
            // saved.
            m_oDict.Remove(KEY_ANNOTS);
        }

        #endregion Annots

        #region PDFXFAPrimitive
        public IReadOnlyList<IPDFXFAPrimitive> PDFXFAPrimitives => m_oPrimitives;
        public void AddPrimitive(IPDFXFAPrimitive pPrimitive)
        {
            m_oPrimitives.Add(pPrimitive);
        }

        public bool RemovePrimitive(IPDFXFAPrimitive pPrimitive)
        {
            return m_oPrimitives.Remove(pPrimitive);
        }
        #endregion

        #region Page Boxes
        private void LoadBoxes()
        {
            //load boxes
            m_rMediaBox = PDFRectangle.ArrayToRectangleF(m_oDoc, GetInheritance(KEY_MEDIABOX) as PDFArray, DEFAULT_MEDIA_BOX);
            m_rCropBox = PDFRectangle.ArrayToRectangleF(m_oDoc, GetInheritance(KEY_CROPBOX) as PDFArray, m_rMediaBox);
            m_rBleedBox = PDFRectangle.ArrayToRectangleF(m_oDoc, GetInheritance(KEY_BLEEDBOX) as PDFArray, m_rCropBox);
            m_rTrimBox = PDFRectangle.ArrayToRectangleF(m_oDoc, GetInheritance(KEY_TRIMBOX) as PDFArray, m_rCropBox);
            m_rArtBox = PDFRectangle.ArrayToRectangleF(m_oDoc, GetInheritance(KEY_ARTBOX) as PDFArray, m_rCropBox);

            //validate crop and other boxes
            m_rCropBox.Intersect(m_rMediaBox);
            m_rBleedBox.Intersect(m_rMediaBox);
            m_rTrimBox.Intersect(m_rMediaBox);
            m_rArtBox.Intersect(m_rMediaBox);

            //scale up
            m_rMediaBox = PDFRectangle.ScaleRectangle(m_rMediaBox, m_fUserUnit);
            m_rCropBox = PDFRectangle.ScaleRectangle(m_rCropBox, m_fUserUnit);
            m_rBleedBox = PDFRectangle.ScaleRectangle(m_rBleedBox, m_fUserUnit);
            m_rTrimBox = PDFRectangle.ScaleRectangle(m_rTrimBox, m_fUserUnit);
            m_rArtBox = PDFRectangle.ScaleRectangle(m_rArtBox, m_fUserUnit);

            //load rotation
            PDFNumber pNum = GetInheritance(KEY_ROTATE) as PDFNumber;
            m_iRotation = pNum == null ? 0 : pNum.ValueInt;
            // A negative rotation is moved into range, so -90 becomes 270. The conversions below
            // rely on the values 0, 90, 180 and 270.
            if (m_iRotation < 0) m_iRotation += 360;

            //load trigger page
            m_oTriggerPage = new TriggerPage(m_oDoc, m_oDict[KEY_AA]);
        }
        #endregion //Page Boxes

        #region PDF Utilities & Cloning
        internal PDFDictionary FlattenInheritanceForCopy()
        {
            // The copy starts from a clone so changes to it do not reach this page's dictionary.
            PDFDictionary pCopy = m_oDict.Clone() as PDFDictionary;

            //change to flatten inheritance
            PDFObject pInherit = GetInheritance(KEY_MEDIABOX);
            if (pInherit != null) pCopy[KEY_MEDIABOX] = pInherit.Clone();
            pInherit = GetInheritance(KEY_CROPBOX);
            if (pInherit != null) pCopy[KEY_CROPBOX] = pInherit.Clone();
            pInherit = GetInheritance(KEY_BLEEDBOX);
            if (pInherit != null) pCopy[KEY_BLEEDBOX] = pInherit.Clone();
            pInherit = GetInheritance(KEY_TRIMBOX);
            if (pInherit != null) pCopy[KEY_TRIMBOX] = pInherit.Clone();
            pInherit = GetInheritance(KEY_ARTBOX);
            if (pInherit != null) pCopy[KEY_ARTBOX] = pInherit.Clone();
            pInherit = GetInheritance(KEY_ROTATE);
            if (pInherit != null) pCopy[KEY_ROTATE] = pInherit.Clone();
            pInherit = GetInheritance(KEY_RESOURCES);
            if (pInherit != null) pCopy[KEY_RESOURCES] = pInherit.Clone();
            pInherit = GetInheritance(KEY_USERUNIT);
            if (pInherit != null) pCopy[KEY_USERUNIT] = pInherit.Clone();

            return (pCopy);
        }

        #endregion //PDF Utils & PDF Copy

        #region Load/Unload
        /// <summary>
        /// Unloads the page's data and keeps its thumbnail (callers that change the content delete
        /// the thumbnail themselves).
        /// </summary>
        public bool UnloadPage()
        {
            return UnloadPage(false);
        }

        public bool UnloadPage(bool pUnloadThumbnail)
        {
            return UnloadPage(pUnloadThumbnail, true);
        }

        public bool UnloadPage(bool pUnloadThumbnail, bool pForceUnload)
        {
            return UnloadPage(pUnloadThumbnail, pForceUnload, true);
        }

        /// <summary>
        /// Returns false without unloading when the lock is busy and pForceUnload is false.
        /// </summary>
        internal bool UnloadPage(bool pUnloadThumbnail, bool pForceUnload, bool pUnloadText)
        {
            //Don't make threads wait incase the thread is waiting for open 
            bool bEntered = TryEnterWriteLock();
            if (!bEntered && pForceUnload)
            {
                EnterWriteLock();
                bEntered = true;
            }
            if (bEntered)
            {
                try
                {
                    // The page is marked unloaded first, inside the lock, before its cached data
                    // is released.
                    m_bLoaded = false;
                    if (pUnloadText) UnloadText();
                    UnloadVector();

                    if (m_oPageContentStream != null)
                    {
                        m_oPageContentStream = null;
                        m_iSumImageByteSize = 0;
                        m_iSumImageCount = 0;
                    }

                    m_oOptionalContentGroups = null;

                    m_iSpaceTransactionCounter = 0;

                    // Fonts are unloaded only when the catalog holds more than MAX_FONTS.
                    if (m_oDoc.FontCatalog != null && m_oDoc.FontCatalog.Count > MAX_FONTS)
                        m_oDoc.FontCatalog.UnloadFonts(false);

                    m_oAnnotations.ProcessReleaseResources();
                    // Listeners are notified only after the cached data has been released.
                    Unloaded?.Invoke(this, pUnloadThumbnail);
                    m_oDoc.Documents.DoPageUnloaded(this, pUnloadThumbnail);
                    return (true);
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            return false;
        }

        public void UnloadText()
        {
            EnterWriteLock();
            try
            {
                m_bTextLoaded = false;
                // The task is cleared under its own lock so a text load that is running cannot
                // race with this reset.
                lock (_textLoadingSyncRoot)
                {
                    _textLoadingTask = null;
                }
                m_oTextData = null;
                
                if (m_oDoc.FontCatalog != null && m_oDoc.FontCatalog.Count > MAX_FONTS)
                    m_oDoc.FontCatalog.UnloadFonts(false);

                m_oDoc.Documents.DoPageTextDataUnloaded(this);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        public void UnloadVector()
        {
            EnterWriteLock();
            try
            {
                m_bVectorLoaded = false;
                m_oVectorData = null;
                // Snap data is built from vector data, so it is dropped at the same time.
                m_oSnapData = null;
            }
            finally
            {
                ExitWriteLock();
            }
        }
        #endregion Load/Unload

        #region Page Box Accessors

        /// <summary>
        /// The physical page.
        /// Media box defines type & location which the content should clip to.
        /// </summary>
        public BBRectangleF MediaBox => m_rMediaBox;

        /// <summary>
        /// A subset of Media box which will typically be used for rasterization and posting to screen.
        /// Approximates a "visible area."
        /// </summary>        
        public BBRectangleF CropBox => m_rCropBox;

        /// <summary>
        /// A subset of Crop box defining the region should to clip to on devices designed to facilitate physical trimming.
        /// </summary>
        public BBRectangleF TrimBox => m_rTrimBox;

        /// <summary>
        /// A subset of Crop box which a producer might want to bleed marks off the page at.
        /// </summary>
        public BBRectangleF BleedBox => m_rBleedBox;

        /// <summary>
        /// A subset of Crop box which represents a "meaningful" area for import to other programs.
        /// The goal is to denote the region of content which conveys its message.
        /// </summary>
        public BBRectangleF ArtBox => m_rArtBox;

        /// <summary>
        /// Gets the trigger page.
        /// </summary>
        /// <value>The trigger page.</value>
        public TriggerPage TriggerPage => m_oTriggerPage;
        #endregion Page Box Accessors

        #region AA Methods

        /// <summary>
        /// Returns if this page HasAA
        /// </summary>
        /// <returns>if this page HasAA</returns>
        public bool HasAA => m_oDict.ContainsKey(KEY_AA);

        /// <summary>
        /// Clears the AA entry
        /// </summary>
        public void AAClear()
        {
            if (m_oDict.ContainsKey(KEY_AA))
            {
                // The page is marked edited only when the AA key is present.
                m_oDoc.Edit(m_oDict);
                m_oDict.Remove(KEY_AA);
            }
            // Trigger page is rebuilt even when no entry was removed. Built from a missing entry,
            // it holds no actions.
            m_oTriggerPage = new TriggerPage(m_oDoc, m_oDict[KEY_AA]);
        }

        #endregion

        /// <summary>
        /// Sets the page boxes to a given size
        /// </summary>
        /// <param name="pKey">The p key.</param>
        /// <param name="pRect">The p rect.</param>
        internal void SetBox(string pKey, BBRectangleF pRect)
        {
            // An empty rectangle removes the key, so the box falls back to its inherited value or
            // its default.
            m_oDoc.Edit(m_oDict.PDFXRefPtrRoot);
            // Dividing by the user unit undoes the internal scaling. For example, a 1200-wide box
            // with user unit 2 is stored as 600.
            if (!pRect.IsEmpty) m_oDict[pKey] = PDFRectangle.RectangleFToArray(PDFRectangle.ScaleRectangle(pRect, 1 / m_fUserUnit));
            else m_oDict.Remove(pKey);

            switch (pKey)
            {
            case KEY_MEDIABOX:
                m_rMediaBox = ReadScaledBox(KEY_MEDIABOX, PDFRectangle.ScaleRectangle(DEFAULT_MEDIA_BOX, m_fUserUnit));
                break;
            case KEY_CROPBOX:                
                {
                    m_rCropBox = ReadScaledBox(KEY_CROPBOX, m_rMediaBox);
                    m_rCropBox.Intersect(m_rMediaBox);

                    // Changing the crop box changes Width and Height, so the whole-page viewport
                    // is resized to match.
                    if (m_oViewPortWholePage != null)
                    {
                        m_oViewPortWholePage.UpperRightCorner = new BBPointF(Width, Height);
                        m_oViewPortWholePage.Rebuild();
                    }
                }
                break;
            case KEY_BLEEDBOX:
                m_rBleedBox = ReadScaledBox(KEY_BLEEDBOX, m_rCropBox);
                m_rBleedBox.Intersect(m_rMediaBox);
                break;
            case KEY_TRIMBOX:
                m_rTrimBox = ReadScaledBox(KEY_TRIMBOX, m_rCropBox);
                m_rTrimBox.Intersect(m_rMediaBox);
                break;
            case KEY_ARTBOX:
                m_rArtBox = ReadScaledBox(KEY_ARTBOX, m_rCropBox);
                m_rArtBox.Intersect(m_rMediaBox);
                break;
            }
        }

        /// <summary>
        /// Reads a page box as stored and scales it by the user unit; a missing box gives
        /// pDefault, which is already scaled.
        /// </summary>
        private BBRectangleF ReadScaledBox(string pKey, BBRectangleF pDefault)
        {
            PDFArray oBox = GetInheritance(pKey) as PDFArray;
            return oBox == null ? pDefault : PDFRectangle.ScaleRectangle(PDFRectangle.ArrayToRectangleF(m_oDoc, oBox), m_fUserUnit);
        }

        #region Coordinate Accessors

        #region ConvertToPDF

        /// <summary>
        /// Converts the Page co-ordinates into the PDF co-ordinates
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        public BBPoint ConvertToPDF(int x, int y)
        {
            // The integer form rounds the float result.
            return BBPoint.Round(ConvertToPDF((float)x, (float)y));
        }

        /// <summary>
        /// Converts the page into PDF coordinates bbpoint.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>BBPointF converted into page coords.</returns>
        public BBPointF ConvertToPDF(float x, float y)
        {
            // Maps page space to PDF space using the crop box. For example, at rotation 90 with a
            // crop box at 0,0 that is 612 wide, page point (100,50) becomes (562,100).
            int iRotation = m_iRotation % 360;
            switch (iRotation)
            {
                case 90: return (new BBPointF(CropBox.Width - (y - CropBox.Left), x + CropBox.Top));
                case 180: return (new BBPointF(CropBox.Width - (x - CropBox.Left), CropBox.Height - (y - CropBox.Top)));
                case 270: return (new BBPointF(y + CropBox.Left, CropBox.Height - (x - CropBox.Top)));
                case 0:
                default: return (new BBPointF(x + CropBox.Left, y + CropBox.Top));
            }
        }

        #endregion ConvertToPDF

        #region ConvertFromPDF

        /// <summary>
        /// Converts the PDF co-ordinates into the Page co-ordinates
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        public BBPoint ConvertFromPDF(int x, int y)
        {
            return BBPoint.Round(ConvertFromPDF((float)x, (float)y));
        }

        /// <summary>
        /// Converts the point from PDF into page coordinates.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>BBPointF converted into page coords.</returns>
        public BBPointF ConvertFromPDF(float x, float y)
        {
            // Inverse of ConvertToPDF for the same rotation and crop box.
            int iRotation = m_iRotation % 360;
            switch (iRotation)
            {
                case 90: return (new BBPointF(y - CropBox.Top, CropBox.Width - x + CropBox.Left));
                case 180: return (new BBPointF(CropBox.Width - x + CropBox.Left, CropBox.Height - y + CropBox.Top));
                case 270: return (new BBPointF(CropBox.Height - y + CropBox.Top, x - CropBox.Left));
                case 0:
                default: return (new BBPointF(x - CropBox.Left, y - CropBox.Top));
            }
        }

        #endregion ConvertFromPDF

        /// <summary>
        /// Converts a PDF point into a axis flipped point for rotation, indicates if start point is at the bottom for 270 +rotation  
        /// </summary>
        /// <param name="pPoint">The point in both.</param>
        /// <param name="pSwapAt270">If direction cots are not pointing (Swap) than set true, no swap (Same Direction) is false. Calls the TMatrix Methods</param>
        /// <returns>The converted point</returns>
        public BBPoint ConvertPointToFlippedAxis(BBPoint pPoint, bool pSwapAt270)
        {
            // Any rotation other than 90, 180 or 270 is treated as 0, which flips Y against the
            // page height.
            switch (m_iRotation % 360)
            {
                case 90: return (new BBPoint(pPoint.Y, pPoint.X));
                case 180: return (new BBPoint((int)Width - pPoint.X, pPoint.Y));
                // The integer casts drop the fraction of Width and Height before subtracting.
                case 270: if (pSwapAt270) return (new BBPoint((int)Height - pPoint.Y, (int)Width - pPoint.X));
                              else return (new BBPoint((int)Width - pPoint.Y, (int)Height - pPoint.X));
                case 0:
                default: return (new BBPoint(pPoint.X, (int)Height - pPoint.Y));
            }
        }

        /// <summary>
        /// Converts a PDF point into a axis flipped point for rotation, indicates if start point is at the bottom for 270 +rotation  
        /// </summary>
        /// <param name="pPoint">The point in both.</param>
        /// <param name="pSwapAt270">If direction cots are not pointing (Swap) than set true, no swap (Same Direction) is false. Calls the TMatrix Methods</param>
        /// <returns>The converted point</returns>
        public BBPointF ConvertPointToFlippedAxis(BBPointF pPoint, bool pSwapAt270)
        {
            switch (m_iRotation % 360)
            {
                case 90: return (new BBPointF(pPoint.Y, pPoint.X));
                case 180: return (new BBPointF(Width - pPoint.X, pPoint.Y));
                case 270: if (pSwapAt270) return (new BBPointF(Height - pPoint.Y, Width - pPoint.X));
                          else return (new BBPointF(Width - pPoint.Y, Height - pPoint.X));
                case 0:
                default: return (new BBPointF(pPoint.X, Height - pPoint.Y));
            }
        }



        #endregion Coordinate Accessors

        #region Page Information

        /// <summary>
        /// Gets the page user unit.
        /// </summary>
        /// <value>The user unit.</value>
        public float UserUnit
        {
            get { return (m_fUserUnit); }
            set { m_fUserUnit = value; }
        }

        #region Sizing Accessors

        /// <summary>
        /// Width of the page after rotation
        /// </summary>
        public float Width => m_iRotation % 180 == 90 ? m_rCropBox.Height : m_rCropBox.Width;

        /// <summary>
        /// Height of the page after rotation
        /// </summary>
        public float Height => m_iRotation % 180 == 90 ? m_rCropBox.Width : m_rCropBox.Height;


        /// <summary>
        /// Width of the media box after rotation
        /// </summary>
        public float MediaWidth => m_iRotation % 180 == 90 ? m_rMediaBox.Height : m_rMediaBox.Width;


        /// <summary>
        /// Height of the media box after rotation
        /// </summary>
        public float MediaHeight => m_iRotation % 180 == 90 ? m_rMediaBox.Width : m_rMediaBox.Height;

        /// <summary>
        /// Location of the page in PDF coordinates, factoring in rotation, at the 0,0 in Page space. Will return the X/Y for crop box or swapped for 90.
        /// </summary>
        public BBPointF PageOffset
        {
            // X and Y are swapped at 90 and 270 so the offset matches the rotated Width and
            // Height.
            get { if (m_iRotation % 180 == 90) return (new BBPointF(m_rCropBox.Y, m_rCropBox.X));
                  return (m_rCropBox.Location); }
        }

        /// <summary>
        /// Location of the page in PDF coordinates, factoring in rotation, at the 0,0 in Page space. Will return the X/Y for media box or swapped for 90.
        /// </summary>
        public BBPointF MediaOffset
        {
            get { if (m_iRotation % 180 == 90) return (new BBPointF(m_rMediaBox.Y, m_rMediaBox.X));
                  return (m_rMediaBox.Location); }
        }
        #endregion Sizing Accessors

        #endregion Page Information

        #region Utilities

        /// <summary>
        /// Adds the page offset.
        /// </summary>
        /// <param name="pPoint">The point.</param>
        /// <returns></returns>
        public BBPointF AddPageOffset(BBPointF pPoint)
        {
            return (new BBPointF(m_rCropBox.X + pPoint.X, m_rCropBox.Y + pPoint.Y));
        }

        /// <summary>
        /// Removes the page offset.
        /// </summary>
        /// <param name="pPoint">The point.</param>
        /// <returns></returns>
        public BBPointF RemovePageOffset(BBPointF pPoint)
        {
            return (new BBPointF(pPoint.X - m_rCropBox.X, pPoint.Y - m_rCropBox.Y));
        }

        #endregion Utilities
    }
}
