using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using Mirilix.Core;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.OptionalContent;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Forms;
using Mirilix.Core.NORTEVEX;
using DradeZa.Fonts;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;
using DradeZa.Fonts.TextData;
using BBRectangle = Mirilix.Core.Graphics.BBRectangleF;
using BBPoint = Mirilix.Core.Graphics.BBPointF;
using BBSize = Mirilix.Core.Graphics.BBSizeF;
using DradeZa.Spaces;
using DradeZa.Measurement;
using DradeZa.Measurement.Vector;
using Mirilix.Core.Brand;
using System.Xml.Linq;
using DradeZa.Forms.XFA;
using DradeZa.Forms.XFA.Primitives;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa
{
	/// <summary>
	/// A class that represents a PDF Page
	/// </summary>
	public partial class Page : DocObject
	{
		/// <summary>
		/// Rotation applied to the page
		/// </summary>
		public int Rotate
		{
			get
			{
				return m_iRotation;
			}
		}

		/// <summary>
		/// Any angle is snapped to a multiple of 90 by integer division, which truncates toward
		/// zero: 135 becomes 90 and -135 becomes -90. Only a change to the stored rotation marks
		/// the page as edited and triggers the updates below.
		/// </summary>
		public void RotateBy(int pDegrees)
		{
			//can only rotate in 90 degree increments
			pDegrees = (pDegrees / 90) * 90;
			// C# % keeps the sign of the dividend, so a negative sum needs the +360 below. For
			// example, -90 applied to a rotation of 0 gives -90, which becomes 270.
			int newRotation = (pDegrees + m_iRotation) % 360;
			if (newRotation < 0)
				newRotation += 360;

			if (newRotation != m_iRotation)
			{
				m_iRotation = newRotation;
				m_oDoc.Edit(PDFXRefPtr);
				m_oDict[KEY_ROTATE] = new PDFNumberInt(m_iRotation);

				// Control points are rebuilt for every annotation because their placement depends
				// on the page rotation that was just changed.
				foreach (var annot in m_oAnnotations)
				{
					//redefining custom control points
					annot.DefineControlPoints(annot.ControlPointData, true);

					// Stamps also carry their own rotation. It is turned by the same snapped
					// amount and normalised to 0..359 in the same way as the page.
					if (annot is AnnotationBRXStamp)
					{
						var brxStamp = annot as AnnotationBRXStamp;
						int newStampRotation = (pDegrees + (int)brxStamp.Rotation) % 360;
						if (newStampRotation < 0)
							newStampRotation += 360;

						brxStamp.Rotation = newStampRotation;
					}
				}

				// The whole-page viewport corner is set to the new Width and Height, which are
				// read after m_iRotation has changed.
				if (m_oViewPortWholePage != null)
				{
					//reset ViewPort after rotating
					m_oViewPortWholePage.UpperRightCorner = new BBPoint(Width, Height);
					m_oViewPortWholePage.Rebuild();
				}

				//delete the thumbnail of the page that was just rotated
				DeleteThumbnail();

				//there is cached heights on PDFPages that must be reset after a rotate, otherwise figures like AOP dont work
				m_oDoc.Pages.ResetCachedSummedHeight();

				// Listeners are told only after the page, its annotations, viewport and cached
				// heights are already consistent.
				m_oDoc.Documents.DoPageRotate(this);
			}
		}

		/// <summary>
		/// Wants the text extraction to finish ASAP.
		/// </summary>
		public void AbortLoadText()
		{
			var positioningCleanser = m_oTextData?.PositioningCleanser;
			if (positioningCleanser != null)
				positioningCleanser.CancelProcess();

			var editCleanser = m_oTextData?.EditCleanser;
			if (editCleanser != null)
				editCleanser.CancelAll();
		}

		/// <summary>
		/// Prepare a transform on a PDFGraphics target, so that it can be drawn properly
		/// </summary>
		/// <param name="g"></param>
		/// <param name="pScale"></param>
		/// <param name="pBaseScale"></param>
		/// <param name="pDocRotation"></param>
		public void PrepareTransform(APDFGraphics g, float pScale, float pBaseScale, int pDocRotation)
		{
			// For a document rotation of 90 or 270 the target's width and height swap. A 612x792
			// page is then centred at (396, 306) instead of (306, 396).
			float width = Width;
			float height = Height;

			if (pDocRotation % 180 == 90)
			{
				float temp = width;
				width = height;
				height = temp;
			}

			// The order matters. Scale first, move the origin to the page centre, rotate about
			// that centre, then flip Y so PDF's upward Y axis draws downward.
			g.ScaleTransform(pScale, pScale);
			g.TranslateTransform(width / 2, height / 2);
			g.RotateTransform((m_iRotation + pDocRotation) % 360);
			g.ScaleTransform(1, -1);

			// Only after the flip is the crop box origin shifted off and its centre moved onto the
			// origin. This way the crop box, not the media box, is what ends up centred and
			// rotated.
			g.TranslateTransform(-m_rCropBox.X, -m_rCropBox.Y);
			g.TranslateTransform(m_rCropBox.Width / -2, m_rCropBox.Height / -2);
		}

		/// <summary>
		/// Gets a page draw info object used by the drawing system
		/// </summary>
		/// <param name="pContent"></param>
		/// <returns></returns>
		public PageDrawInfo GetPageDrawInfo(PDFContent pContent)
		{
			// Null is returned, rather than a partly filled object, when anything below throws.
			// Callers must handle null.
			PageDrawInfo pdi = new PageDrawInfo(this);
			try
			{
				pdi.IsEncrypted = CheckEncrypted();

				pdi.UserUnit = m_fUserUnit;
				pdi.CropBox = m_rCropBox;
				pdi.MediaBox = m_rMediaBox;
				pdi.Rotation = m_iRotation;
				pdi.Content = pContent;
				pdi.TextData = m_oTextData;
				pdi.Spaces = this.Spaces;
				pdi.GenericSelections = m_oGenericSelections;
				pdi.XFAPrimitives = this.m_oPrimitives;
			}
			catch (Exception e)
			{
				PDFUtil.Report.ErrSilent(e);
				return null;
			}
			return pdi;
		}

		/// <summary>
		/// Loads the page, parses its content stream and draws it onto the graphics, as the render
		/// service's content cache does, without keeping the parsed content. The markups' draw info
		/// is the render service's work: with DrawAnnotations set the draw answers
		/// NullAnnotationsFailure.
		/// </summary>
		public DrawResult DrawWithResult(APDFGraphics g, BBRectangleF pClipRect, int pProgressID, float pScale, float pBaseScale, DrawParams pDrawParams, CancellationToken cancel)
		{
			LoadPage(pProgressID);
			using (var content = new PDFGraphics.PDFContent())
			{
				if (PageContentStream != null
					&& !new PDFGraphics.PDFContentParse(PageContentStream).ParsePage(content, null, BBRectangleF.Scale(CropBox, 1 / UserUnit), cancel))
				{
					return cancel.IsCancellationRequested ? DrawResult.Cancelled : DrawResult.NullContentFailure;
				}
				PageDrawInfo pdi = GetPageDrawInfo(content);
				return pdi == null ? DrawResult.NullContentFailure : pdi.DrawWithResult(g, pClipRect, cancel, pProgressID, pScale, pBaseScale, pDrawParams);
			}
		}

		internal bool CheckEncrypted()
		{
			// The page counts as encrypted only while the document still wants a password.
			if (m_oDoc.PromptForPassword)
				return true;

			return false;
		}

		internal static void DrawEncryptedMessage(APDFGraphics g)
		{
			// A null target is ignored, so this can be called before a graphics surface exists.
			if (g != null)
			{
				using (IPDFBrush b = g.CreateBrush(PDFColors.Red))
				using (IBBFont f = g.PDFGraphicsFactory.CreateFont("GenericSerif", 24))
				{
					g.DrawString(Properties.Resources.MsgPDFIsEncrypted, f, b, 10, 100);
				}
			}
		}

		public bool Disposed => this.m_bDisposed;

		/// <summary>
		/// Dispose of the page, it is acceptable to call any read functions after the fact,
		/// but any further interaction with the page works after Dispose is not guaranteed
		/// </summary>
		public void Dispose()
		{
			// The lock order is the write lock, then LoadSyncRoot, then _textLoadingSyncRoot.
			// Other paths that take these locks need the same order.
			EnterWriteLock();
			try
			{
				lock (LoadSyncRoot)
				{
					// The page is flagged as disposed first, so readers that check Disposed stop
					// relying on the state being cleared below.
					m_bDisposed = true;
					m_oPageContentStream = null;
					m_oOptionalContentGroups = null;
					m_oViewPorts = null;
					m_oViewPortWholePage = null;
					m_oSpaces = null;
					m_iSpaceTransactionCounter = 0;

					m_iSumImageByteSize = 0;
					m_iSumImageCount = 0;

					m_oAnnotations.Dispose();

					if (m_oTextData != null)
					{
						m_oTextData.Dispose();
						m_oTextData = null;
					}

					m_oVectorData = null;
					m_oSnapData = null;

					m_bLoaded = false;
					m_bTextLoaded = false;

					lock (_textLoadingSyncRoot)
					{
						_textLoadingTask = null;
					}

					m_rMediaBox = BBRectangle.Empty;
					m_rCropBox = BBRectangle.Empty;
					m_rBleedBox = BBRectangle.Empty;
					m_rTrimBox = BBRectangle.Empty;
					m_rArtBox = BBRectangle.Empty;

					m_iRotation = 0;

					// The handler is copied to a local so that an unsubscribe between the null
					// check and the call cannot cause a null call.
					Action<Page, bool> unloaded = Unloaded;
					if (unloaded != null)
					{
						unloaded(this, true);
					}
				}
			}
			finally
			{
				ExitWriteLock();
			}
		}

		/// <summary>
		/// Mark this page as deleted
		/// </summary>
		public void Delete(bool pTempararyDelete)
		{
			// A temporary delete only detaches the page from its parent. The page's objects stay
			// in the document so the page can be restored.
			if (!pTempararyDelete)
			{
				Delete();
			}

			if (m_oParent is PDFPages)
			{
				((m_oParent) as PDFPages).DeletePage(this);
			}

			// The parent is cleared even when it was not a PDFPages.
			m_oParent = null;
		}

		private void Delete()
		{
			EnterWriteLock();
			try
			{
				// Annotations are loaded before LoadSyncRoot is taken, so the check below can see
				// them.
				m_oAnnotations.Load(false, true);
				lock (LoadSyncRoot)
				{
					if (m_oAnnotations.IsLoaded)
					{
						//delete all annotations
						List<Annotation> annotsToDelete = new List<Annotation>(this.Annotations);
						// The lists are copied first because deleting an annotation or popup
						// changes the live collection.
						foreach (Annotation annot in annotsToDelete)
						{
							annot.Delete();
						}

						//delete all popups
						List<AnnotationPopup> popupsToDelete = new List<AnnotationPopup>(this.Annotations.Popups);
						foreach (AnnotationPopup popup in popupsToDelete)
						{
							popup.Delete();
						}

						// The Annots array is removed only when it is an indirect object. An
						// inline array goes away with the page dictionary.
						PDFXRefPtr annotAccess = m_oDict[KEY_ANNOTS] as PDFXRefPtr;
						if (annotAccess != null)
						{
							m_oDoc.Delete(annotAccess);
						}
					}
				}
				m_oDoc.DeleteTree(m_oDict[KEY_METADATA]);
				m_oDoc.DeleteTree(m_oDict[KEY_THUMB]);
				m_oDoc.Delete(PDFXRefPtr);
				// Dispose takes the write lock again while this method still holds it.
				Dispose();
			}
			finally
			{
				ExitWriteLock();
			}
		}

		#region Vector data, viewports, etc

		internal int GetViewportIndex(ViewPort pViewPort)
		{
			if (m_oViewPorts != null)
				return m_oViewPorts.IndexOf(pViewPort);

			return -1;
		}

		#endregion

		#region Content editing
		/// <summary>
		/// Replace the content of this page with content from another page.  This will allow dangling references
		/// on same page annotations such as popups which you will then need to deal with
		/// </summary>
		/// <param name="pSourceDoc"></param>
		/// <param name="pSourcePageIndex"></param>
		internal void ReplacePageContent(Document pSourceDoc, int pSourcePageIndex, Dictionary<PDFXRefPtr, PDFObject> pMasterCache, out bool pRebuildDoc)
		{
			// The out flag is set first, so it is valid even if the method throws.
			pRebuildDoc = false;
			EnterWriteLock();
			try
			{
				//unload before doing anything
				UnloadPage(true);

				//0.  collect info
				Page pSrcPage = pSourceDoc.DocCatalog.Pages[pSourcePageIndex];
				Dictionary<PDFXRefPtr, PDFObject> hmProcessedDict = new Dictionary<PDFXRefPtr, PDFObject>();
				PDFObject pContentRef = pSourceDoc.GetXRefItem(pSrcPage.m_oDict[Page.KEY_CONTENTS]);
				PDFObject pResourceRef = pSourceDoc.GetXRefItem(pSrcPage.m_oDict[Page.KEY_RESOURCES]);
				// This is the rotation the source content needs to match this page. A source with
				// no content stream has nothing to turn, so the delta is reset to 0.
				int rDeltaRotate = Rotate - pSrcPage.Rotate;
				if (pContentRef != null)
				{
					// Source objects are cloned so that remapping pointers never alters the source
					// document.
					pContentRef = pContentRef.Clone();
					PDFObject.GetPtrBasedObjects(pSourceDoc, pContentRef, hmProcessedDict, false);
				}
				else
				{
					rDeltaRotate = 0;
				}

				if (pResourceRef != null)
				{
					pResourceRef = pResourceRef.Clone();
					PDFObject.GetPtrBasedObjects(pSourceDoc, pResourceRef, hmProcessedDict, false);
				}

				#region Actions - deprecated
				//collect referenced actions
				BSIActions oActions = pSourceDoc.DocCatalog.BSIActions;
				PDFArray oActionRewrite = new PDFArray();
				if (oActions != null)
				{
					foreach (PDFXRefPtr pAnnotPtr in hmProcessedDict.Keys)
					{
						PDFDictionary pDict = hmProcessedDict[pAnnotPtr] as PDFDictionary;
						if (pDict != null && pDict[KEY_ACTION] != null)
						{
							PDFString pActionID = pDict[KEY_ACTION] as PDFString;
							BSIActionItem oAction = oActions.FindInstance(pActionID.Value);
							if (oAction != null)
							{
								oActionRewrite.Add(oAction.Dict);
							}
						}
					}
				}

				PDFObject pActionRef;
				if (oActionRewrite.Length > 0)
				{
					// The array is written out and parsed back, giving an object detached from the
					// source action dictionaries before it is cloned.
					pActionRef = PDFObject.ParseData(oActionRewrite.ToFormatedPDFString(0, false));
					pActionRef = pActionRef.Clone();
					PDFObject.GetPtrBasedObjects(pSourceDoc, pActionRef, hmProcessedDict, false);
				}
				else
				{
					pActionRef = null;
				}
				#endregion

				#region Build up the dictionary, make new clones for anything that doesnt exist in master cache

				// This runs in two passes. Every new object must get its new xref entry before any
				// pointer is remapped, or pointers to objects added later in the loop could not be
				// resolved. Objects already in pMasterCache are reused, so objects shared by
				// several replaced pages are copied only once.
				foreach (PDFXRefPtr pPtr in new List<PDFXRefPtr>(hmProcessedDict.Keys))
				{
					PDFObject pAddPointer;
					if (pMasterCache.TryGetValue(pPtr, out pAddPointer))
					{
						hmProcessedDict[pPtr] = pAddPointer;
					}
					else
					{
						PDFObject pObj = hmProcessedDict[pPtr];
						if (pObj != null)
						{
							pObj = pObj.Clone();
						}
						else
						{
							// A dangling source reference is kept as an explicit PDF null so the
							// pointer still resolves.
							pObj = PDFNull.PDF_NULL;
						}
						PDFXRef pXRef = m_oDoc.Add(pObj);
						hmProcessedDict[pPtr] = pXRef as PDFObject;
					}
				}

				//now having directly added pointers to the xref table, loop through and fix links of non cached pointers
				foreach (PDFXRefPtr pXRefPtr in hmProcessedDict.Keys)
				{
					// Objects that came from the cache were already remapped when they were first
					// added.
					if (!pMasterCache.ContainsKey(pXRefPtr))
					{
						PDFObject newObj = (hmProcessedDict[pXRefPtr] as PDFXRef).GetObject();
						PDFObject.RemapPointers(hmProcessedDict, newObj);
					}
				}

				//fix direct items we added
				if (pContentRef != null)
					PDFObject.RemapPointers(hmProcessedDict, pContentRef);

				if (pResourceRef != null)
					PDFObject.RemapPointers(hmProcessedDict, pResourceRef);

				if (pActionRef != null)
					PDFObject.RemapPointers(hmProcessedDict, pActionRef);

				//ok, copy all cache items into master
				foreach (PDFXRefPtr pXRefPtr in hmProcessedDict.Keys)
				{
					if (!pMasterCache.ContainsKey(pXRefPtr))
					{
						pMasterCache[pXRefPtr] = hmProcessedDict[pXRefPtr];
					}
				}
				#endregion

				m_oDoc.Edit(m_oDict);

				if (pContentRef != null)
				{
					m_oDict[KEY_CONTENTS] = m_oDoc.Add(pContentRef).PDFXRefPtr;
				}
				else
				{
					m_oDict.Remove(KEY_CONTENTS);
				}

				if (pResourceRef != null)
				{
					m_oDict[KEY_RESOURCES] = m_oDoc.Add(pResourceRef).PDFXRefPtr;
				}
				else
				{
					m_oDict.Remove(KEY_RESOURCES);
				}

				PDFArray oArray;
				if (pActionRef != null)
				{
					oArray = EditAnnotsArray();
					foreach (PDFDictionary pDict in pActionRef as PDFArray)
					{
						foreach (PDFObject pPtr in pDict[KEY_LINKS] as PDFArray)
						{
							oArray.Add(pPtr.PDFXRefPtr);
						}
						// Added action links change document-level structure, so the caller is
						// told to rebuild.
						pRebuildDoc = true;
					}
				}

				//fix media offset
				BBRectangle pOrigMediaBox = pSrcPage.MediaBox;
				// Source content is laid out for the source media box and rotation. When either
				// differs, a transform is prepended to all content.
				if (rDeltaRotate != 0 || (MediaBox.X != pOrigMediaBox.X || MediaBox.Y != pOrigMediaBox.Y))
				{
					PDFContentBuilder oBuilder = new PDFContentBuilder();
					BBMatrix oMatrix = BBMatrix.Identity;
					// Translate by the media box origin offset, then rotate about the centre of
					// the source media box.
					oMatrix.Translate(MediaBox.X - pOrigMediaBox.X, MediaBox.Y - pOrigMediaBox.Y);
					oMatrix.RotateAt(rDeltaRotate, new BBPoint(pOrigMediaBox.Width / 2 + pOrigMediaBox.X, pOrigMediaBox.Height / 2 + pOrigMediaBox.Y));
					// The rotation is normalised to 0..359, so a delta of -90 is treated as 270.
					int iRot = (rDeltaRotate + 360) % 360;
					// At 90 or 270 the width and height trade places. Half the size difference is
					// shifted so the content stays centred. For example, a 600x800 source on an
					// 800x600 page gives offsets of -100 and 100.
					if (iRot == 90)
					{
						oMatrix.Translate(-(MediaBox.Width - pOrigMediaBox.Width) / 2, (MediaBox.Height - pOrigMediaBox.Height) / 2);
					}
					else if (iRot == 270)
					{
						oMatrix.Translate((MediaBox.Width - pOrigMediaBox.Width) / 2, -(MediaBox.Height - pOrigMediaBox.Height) / 2);
					}

					oBuilder.TransformMatrix(oMatrix);
					FinishFlattening(oBuilder, null, false, null, null, null, AppendType.Prepend);
				}
			}
			finally
			{
				ExitWriteLock();
				// A reload is requested in the finally block, so the page is reloaded even if the
				// replacement failed partway after the unload.
				OnReloadRequired();
			}
		}
		#endregion

		#region Content Manipulation Methods
		/// <summary>
		/// Cleanses the graphics state blends of the page content
		/// </summary>
		/// <param name="pBlendMode"></param>
		/// <param name="pFillOpacity"></param>
		/// <param name="pStrokeOpacity"></param>
		/// <param name="pProgressID"></param>
		public bool CleanseGSBlends(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum pBlendMode, float pFillOpacity, float pStrokeOpacity, bool pRespectWipeouts, int pProgressID)
		{
			// Resources are loaded before the list is fixed and the cleanser is built, because the
			// cleanser reads them from the page.
			LoadResources(); //note that this also loads annotations, we still want to load annots here because there could be color on then

			//need to fix list so saves messing with it further down the line
			ContentStreamListFixArray();

			PDFContentCleanseBase cleanser = new PDFContentCleanseGSBlends(
				this,
				ContentStreamList,
				pBlendMode, pFillOpacity, pStrokeOpacity, pRespectWipeouts,
				pProgressID,
				null);

			return cleanser.RunProcess(true);
		}

        /// <summary>
        /// Change color to grayscale
        /// </summary>
        /// <param name="pCleanseOptions"></param>
        /// <param name="pProgressID"></param>
        public bool CleansContent(PDFContentCleanseOptions pCleanseOptions,
			DocumentProcessReport pDocumentProcessReport,
			int pProgressID)
		{
            PDFUtil.Report.ActivePageNumber = m_iIndex + 1;
			LoadResources(); //note that this also loads annotations, we still want to load annots here because there could be color on then

			//need to fix list so saves messing with it further down the line
			ContentStreamListFixArray();

			PDFContentCleanseBase cleanser = new PDFContentCleanseData(
					this,
					ContentStreamList,
					pCleanseOptions,
					pDocumentProcessReport,
					pProgressID,
					null);

			return cleanser.RunProcess(true);
		}

		/// <summary>
		/// Preprocess content for reduce file size, receives a calling class that has all the information
		/// </summary>
		/// <param name="pReduceFileSize"></param>
		/// <param name="pProcessAnnotations"></param>
		/// <param name="pProgressID"></param>
		/// <returns></returns>
		public bool ReduceFileSizePreprocess(ReduceFileSizeData pReduceFileSize,
			bool pProcessAnnotations,
			int pProgressID)
		{
			LoadResources(); //note that this also loads annotations, we still want to load annots here because there could be color on then
			m_oAnnotations.Load(false, true);

			//first process the main content stream of the page
			PDFContentCleanseReduceFileSize cleanser = new PDFContentCleanseReduceFileSize(
				this,
				ContentStreamList,
				pReduceFileSize,
				UserUnit,
				pProgressID,
				null);
			BBMatrix pMatrix = BBMatrix.Identity;
			pMatrix.Scale(m_fUserUnit, m_fUserUnit);
			// The UserUnit scale maps content units to the document's default user space.
			// Cleansers that start successfully are handed to pReduceFileSize to finish later.
			// Those that do not start are ended here.
			if (cleanser.RunProcessBegin(pMatrix, false))
			{
				pReduceFileSize.AddCleanser(cleanser);
			}
			else
			{
				cleanser.RunProcessEnd(false, true);
			}

			//add any rich text fonts we may have
			foreach (Annotation pAnnot in m_oAnnotations)
			{
				//list out rich text fonts
				if (pAnnot is AnnotationMarkup)
				{
					AnnotationMarkup pMarkup = pAnnot as AnnotationMarkup;
					if (pMarkup.RichText != null)
					{
						// The font of a rich text annotation is registered so that file size
						// reduction does not drop a font that the annotation still uses.
						PDFFontItem pFontItem = pMarkup.RichText.GetDefaultFontItem(true) as PDFFontItem;
						if (pFontItem != null)
						{
							PDFDictionary pFontDict = m_oDoc.GetXRefItem(GetResource(Page.RES_KEY_FONT, pFontItem.ResourceName)) as PDFDictionary;
							if (pFontDict != null)
							{
								pReduceFileSize.AddFont(this, pFontItem.PDFFont.ResourceName, pFontDict);
							}
						}
					}
				}

				List<PDFStream> listStreams = pAnnot.GetAPStreams();
				foreach (PDFStream pStream in listStreams)
				{
					if (pStream != null)
					{
						// The stream is trimmed to its length before a cleanser reads it.
						pStream.TrimToLength(m_oDoc);
						FormObject pObj = new FormObject(pAnnot, pStream);
						cleanser = new PDFContentCleanseReduceFileSize(
							pObj,
							pObj.StreamList,
							pReduceFileSize,
							UserUnit,
							pProgressID,
							null);
						// Appearance streams have their own coordinate space, so the identity
						// matrix is used instead of the UserUnit scale.
						if (cleanser.RunProcessBegin(BBMatrix.Identity, false))
						{
							pReduceFileSize.AddCleanser(cleanser);
						}
						else
						{
							cleanser.RunProcessEnd(false, true);
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Prepare the process begin portion of file color process, this ensures that the RunProcessBegin has ran
		/// </summary>
		/// <param name="pProgressID"></param>
		/// <returns></returns>
		public PDFCleanseColorProcess ProcessColorBegin(int pProgressID, CancellationToken pCancel = default)
		{
			LoadResources(); //note that this also loads annotations, we still want to load annots here because there could be color on then
			m_oAnnotations.Load(false, true);

			PDFCleanseColorProcess result = new PDFCleanseColorProcess(
				this,
				pProgressID);
			// The cancel token is linked to the process before it starts, so cancelling during
			// RunProcessBegin also stops it.
			pCancel.Register(() => result.CancelProcess());

			// A process that failed to begin is cancelled and null is returned. Callers get either
			// null or a process whose begin step has already run.
			if (!result.RunProcessBegin())
			{
				result.CancelProcess();
				return null;
			}

			return result;
		}

		/// <summary>
		/// Returns the result of the OCR text check
		/// </summary>
		/// <param name="pProgressID"></param>
		/// <returns></returns>
		public OCRCheckOptions ProcessOCRCheck(int pProgressID)
		{
			LoadResources();
			m_oAnnotations.Load(false, true);

			OCRCheckOptions pResult = new OCRCheckOptions();
			PDFContentCleanseOCRCheck cleanser = new PDFContentCleanseOCRCheck(
				this,
				ContentStreamList,
				pResult,
				pProgressID,
				null);

			bool bResult = false;
			try
			{
				BBMatrix pMatrix = BBMatrix.Identity;
				pMatrix.Scale(m_fUserUnit, m_fUserUnit);
				// Only the begin step is run as a probe, and the process is then cancelled. Any
				// exception leaves bResult false, so CanOCR is false.
				bResult = cleanser.RunProcessBegin(pMatrix, false);
				cleanser.CancelProcess();

			}
			catch
			{ }

			pResult.CanOCR = bResult;
			return pResult;
		}

		/// <summary>
		/// Removes all the visible OCR text from this pages content stream
		/// </summary>
		/// <param name="pProgressID"></param>
		public void KeepFontOnly(int pProgressID)
		{
			LoadResources();
			m_oAnnotations.Load(false, true);

			PDFContentCleanseOCR cleanser = new PDFContentCleanseOCR(
				this,
				ContentStreamList,
				pProgressID,
				null);
			try
			{
				// Exceptions are swallowed, so the caller gets no sign of whether the text was
				// removed.
				cleanser.RunProcess(true);
			}
			catch
			{ }
		}

		/// <summary>
		/// Removes all the invisible OCR text from this pages content stream
		/// </summary>
		/// <param name="pProgressID"></param>
		public void RemoveInvisibleText(int pProgressID)
		{
			LoadResources();
			m_oAnnotations.Load(false, true);

			PDFContentCleanseOCR cleanser = new PDFContentCleanseOCR(
				this,
				ContentStreamList,
				pProgressID,
				null);
			cleanser.RemoveInvisibleText = true;
			try
			{
				cleanser.RunProcess(true);
			}
			catch
			{ }
		}

		/// <summary>
		/// Creates a transparent RedactItem to be used with content erasure
		/// </summary>
		/// <param name="pRect"></param>
		/// <returns></returns>
		private RedactItem AddTestRedact(BBRectangle pRect)
		{
			return new RedactItem(pRect, BBColor.Transparent);
		}

		/// <summary>
		/// Erases the content underneath the ink
		/// </summary>
		/// <param name="pRectangle"></param>
		/// <param name="pProgressID"></param>
		/// <returns></returns>
		public bool EraseContent(BBRectangle pRectangle, int pProgressID)
		{
			LoadResources();
			m_oAnnotations.Load(false, true);

			List<RedactItem> lList = new List<RedactItem>();
			lList.Add(new RedactItem(pRectangle, BBColor.Transparent));
			List<PDFStream> listStreams = ContentStreamList;

			PDFContentCleanseBase cleanser;
			// A page with no content streams has nothing to erase and returns false.
			if (listStreams.Count > 0)
			{
				cleanser = new PDFContentCleanseRedaction(
					this,
					listStreams,
					lList,
					new RedactionOptions(),
					BBRectangle.Empty,
                    this.m_fUserUnit,
					pProgressID,
					null);

				return cleanser.RunProcess(true);
			}

			return false;
		}

		/// <summary>
		/// After the document is finished loading, the content gets trimmed to the crop box and the redactions are removed.
		/// </summary>
		internal PDFContentCleanseRedaction GetTrimToCropBoxCleanser(int pProgressID)
		{
			LoadResources();
			m_oAnnotations.Load(false, true);

			List<RedactItem> lList = new List<RedactItem>();
			List<PDFStream> listStreams = ContentStreamList;
			if (listStreams.Count > 0)
			{
				// The redaction list is empty, and the crop box is used as the clip, so only
				// content outside the crop box is removed. The cleanser is returned without being
				// run, and is null when there are no content streams.
				PDFContentCleanseRedaction cleanser = new PDFContentCleanseRedaction(
					this,
					listStreams,
					lList,
					new RedactionOptions(),
					m_rCropBox,
					this.m_fUserUnit,
					pProgressID,
					null);
				return cleanser;
			}

			return null;
		}

		/// <summary>
		/// Erases the content in the provided path
		/// </summary>
		/// <param name="pPath"></param>
		/// <param name="pProgressID"></param>
		/// <returns></returns>
		public bool EraseContent(List<BBPoint> pPath, int pProgressID, CancellationToken cancel)
		{
			LoadResources();
			m_oAnnotations.Load(false, true);

			List<RedactItem> lList = new List<RedactItem>();
			lList.Add(new RedactItem(pPath, BBColor.Transparent));
			List<PDFStream> listStreams = ContentStreamList;
			if (listStreams.Count > 0)
			{
				PDFContentCleanseRedaction cleanser = new PDFContentCleanseRedaction(
					this,
					listStreams,
					lList,
					new RedactionOptions(),
					BBRectangle.Empty,
                    this.m_fUserUnit,
					pProgressID,
					null);
				cancel.Register(() => cleanser.CancelProcess());

				return cleanser.RunProcess(true);
			}

			return false;
		}

		/// <summary>
		/// Deletes the content associated with the given set of optional content groups.  Deletes or
		/// disassociates the optional content groups from the respective annotations as well.
		/// </summary>
		/// <param name="pOCGroups">The OCGs to delete content for.</param>
		/// <param name="pDeleteAnnotations">Whether or not to delete annotations associated with the OCGs.</param>
		/// <param name="pDeleteContent">Whether or not to delete content from the content streams assocaited with the OCGs.</param>
		/// <param name="pDeleteLayerless">Whether or not to delete layerless content.</param>
		/// <param name="pProgressID">The progress ID for canceling the task.</param>
		/// <returns>True if the process ran successfully.</returns>
		public bool LayerDeleteContent(HashSet<OCGroup> pOCGroups, bool pDeleteAnnotations, bool pDeleteContent, bool pDeleteLayerless, int pProgressID)
		{
			LoadResources();
			m_oAnnotations.Load(false, true);

			//deal with annotations
			for (int i = m_oAnnotations.Count - 1; i >= 0; i--)
			{
				Annotation pannot = m_oAnnotations[i];
				OCGroup pannotGroup = pannot.GetOptionalContentGroup() as OCGroup;
				// An annotation with no group is a target only when layerless content is being
				// deleted. The && binds before the ||.
				bool delete = pOCGroups.Contains(pannotGroup) || pDeleteLayerless && pannotGroup == null;

				//exception for signed FTSign fields
				if (delete && pannot is AnnotationWidget && pDeleteAnnotations)
				{
					AcroFormFieldSignature pFormSig = (pannot as AnnotationWidget).FormField as AcroFormFieldSignature;
					if (pFormSig != null && pFormSig.Signature != null)
						delete = false;
				}

				if (delete)
				{
					//if we're deleting annotations we need to delete all annotations tied to the layer
					if (pDeleteAnnotations || pannotGroup == null)
					{
						PDFUtil.Report.Debug("Deleting markup " + pannot.GetType() + " as part of deleting a layer");
						m_oAnnotations.Delete(pannot, false /*pDeleteAssociatedPopup*/);
					}
					else
					{
						pannot.SetOptionalContentGroup(null);
					}
				}
			}

			//now handle content streams
			PDFContentCleanseLayers cleanser = new PDFContentCleanseLayers(
				this,
				ContentStreamList,
				pOCGroups,
				pDeleteContent,
				pDeleteLayerless,
				pProgressID,
				null);

			// A page with no content streams counts as success without running the cleanser.
			return ContentStreamList.Count == 0 || cleanser.RunProcess(true);
		}

		/// <summary>
		/// Redacts the page within this document.
		/// </summary>
		public bool RedactContent(RedactionOptions pRedactionOptions, int pProgressID, CancellationToken cancel)
		{
			return RedactContent(pRedactionOptions, pProgressID, cancel, false);
		}
		#endregion
	}
}
