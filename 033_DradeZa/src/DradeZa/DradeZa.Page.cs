using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Collections.Generic;

using DradeZa.PDFTypes;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI;
using DradeZa.PDFTypes.Extended;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Util;
using DradeZa.Remote;

namespace DradeZa
{
	/// <summary>
	/// A page of a document
	/// </summary>
	public partial class Page : DocObject
	{
		/// <summary>
		/// Draw the Page into a cache for quick render (Used for thumb nails and caching pages for fast rendering)
		/// </summary>
		/// <param name="pSize">Max dimension size</param>
		/// <param name="pRotation">Page Rotation</param>
		/// <param name="pPageCachedImageType">Cache Type</param>
		/// <returns>Success</returns>
		public bool BuildCachedImage(int pSize, int pRotation, PageCachedImageType pPageCachedImageType)
		{
			// Uses TryEnter, not lock: if the document lock is busy the cache build is skipped and
			// false is returned rather than blocking the caller.
			if (Monitor.TryEnter(m_oDoc.m_LockObj))
			{
				try
				{
					// Second non-blocking lock on iqm, the same object LoadAnnotations and
					// UnloadAnnotations lock, so a cache build never waits on annotation loading.
					if (Monitor.TryEnter(iqm))
					{
						try
						{
							// size
							var w = Width;
							var h = Height;
							// rotations
							if ((pRotation % 180) != 0)
							{
								var s = w;
								w = h;
								h = s;
							}
							// error
							if ((h == 0.0f) || (w == 0.0f))
							{
								return false;
							}
							// find the ration
							var wr = (float)pSize / (float)w;
							var hr = (float)pSize / (float)h;
							var r = wr > hr ? hr : wr;
							// lets not get carried away 1 / 8
							if (r < 0.125f)
							{
								r = 0.125f;
							}
							// Check to see if it is worth rerendering
							IPDFBitmap bitmap = null;
							var type = APDFGraphicsType.Normal;

							switch (pPageCachedImageType)
							{
								case PageCachedImageType.Thumb:
									bitmap = iqi;
									type = APDFGraphicsType.Thumbnail;
									break;

								case PageCachedImageType.Page:
									bitmap = iqj;
									break;
							}

							// Re-renders only when there is no cached image or the wanted scale is
							// more than 0.003 above the cached one; a smaller or equal request
							// reuses the larger cached image.
							if ((bitmap == null) || ((r - bitmap.RenderedScale) > 0.003f))
							{
								var nw = w * r;
								var nh = h * r;

								// An abort request is consumed here: the flag is reset and the
								// build returns false without drawing.
								if (IsDrawingAborted())
								{
									ResetAbortDrawing();
									return false;
								}

								// Ceiling keeps fractional sizes from cutting off the last row or
								// column; for example 154.6 becomes 155 pixels.
								var outBitMap = new PDFBitmapGDI((int)Math.Ceiling(nw), (int)Math.Ceiling(nh), PixelFormat.Format32bppArgb, r);
								var stored = false;
								try
								{
									using (var cGraphics = APDFGraphics.FromImage((outBitMap as PDFBitmapGDI).Bitmap, type))
									{
										// The cache is replaced only when Draw succeeds; on failure
										// the old cached image stays and false is returned.
										if (Draw(cGraphics, Rectangle.Empty, -1, pRotation, r, 1.0f, false, false) && outBitMap != null)
										{
											SetCachedImage(outBitMap, r, pPageCachedImageType);
											stored = true;

											return true;
										}
									}
								}
								finally
								{
									if (!stored)
									{
										(outBitMap as IDisposable)?.Dispose();
									}
								}
							}
							else
							{
								// The cached image is already fine enough, so this counts as
								// success without drawing.
								return true;
							}
						}
						finally
						{
							Monitor.Exit(iqm);
						}
					}
				}
				finally
				{
					Monitor.Exit(m_oDoc.m_LockObj);
				}
			}

			// Reached when either lock was busy, the page size is zero, or Draw failed.
			return false;
		}

		/// <summary>
		/// Checks if there is a cached image for the specified type
		/// </summary>
		/// <param name="pPageCachedImageType">Cached image type to check</param>
		/// <returns></returns>
		public bool HasCachedImage(PageCachedImageType pPageCachedImageType)
		{
			switch (pPageCachedImageType)
			{
				case PageCachedImageType.Thumb:
					return iqi != null;

				case PageCachedImageType.Page:
					return iqj != null;
			}

			return false;
		}

		/// <summary>
		/// Get the scale of the cached image for the selected image type
		/// </summary>
		/// <param name="pPageCachedImageType">The image cache type to get the scale of</param>
		/// <returns></returns>
		public float GetCachedImageScale(PageCachedImageType pPageCachedImageType)
		{
			switch (pPageCachedImageType)
			{
				case PageCachedImageType.Thumb:
					if (iqi == null)
					{
						return 0.0f;
					}

					return iqi.RenderedScale;

				case PageCachedImageType.Page:
					if (iqj == null)
					{
						return 0.0f;
					}

					return iqj.RenderedScale;
			}

			return 0.0f;
		}

		/// <summary>
		/// Draw the Cached Page from the cached object, if it exists
		/// </summary>
		/// <param name="g2">PDFGraphics object of destination</param>
		/// <param name="pOffset">Offset location for drawing on destination</param>
		/// <param name="pScale">Scale for new drawing</param>
		/// <param name="pBaseScale">Base Zoom Scale</param>
		/// <param name="pDrawAnnots">Do we dram the annotations</param>
		/// <param name="pPageCachedImageType">Which type of image we should use</param>
		/// <returns>Success</returns>
		public bool DrawCachedImage(APDFGraphics g2, PointF pOffset, float pScale, float pBaseScale, bool pDrawAnnots, PageCachedImageType pPageCachedImageType)
		{
			var lockLocked = false;
			var drawLockLocked = false;
			try
			{
				// Non-blocking lock on iqn; if another draw holds it, nothing is drawn and false
				// is returned.
				if (Monitor.TryEnter(iqn))
				{
					drawLockLocked = true;

					IPDFBitmap bitmap = null;

					switch (pPageCachedImageType)
					{
						case PageCachedImageType.Thumb:
							bitmap = iqi;
							break;

						case PageCachedImageType.Page:
							bitmap = iqj;
							break;
					}

					if (bitmap != null)
					{
						// Converts the requested scale to a factor on the cached bitmap; for
						// example cached at 0.25 and drawn at 0.5 gives nScale 2, doubling the
						// bitmap's pixel size.
						var nScale = pScale / bitmap.RenderedScale;

						g2.DrawImage(bitmap, pOffset.X, pOffset.Y, bitmap.Width * nScale, bitmap.Height * nScale);

						// Annotations are drawn over the cached image only if the page has local
						// or remote markups.
						if (pDrawAnnots && (AnnotationWithRemoteCount > 0))
						{
							try
							{
								// If the document lock is busy the page image stays drawn but
								// false is returned, so the caller can tell the markups are
								// missing.
								if (Monitor.TryEnter(m_oDoc.m_LockObj))
								{
									lockLocked = true;

									// The clip and transform are saved before the translate and
									// put back afterwards, so the offset does not leak into later
									// drawing on g2.
									var cClip = g2.ClipPath;
									var transform = g2.Transform;

									g2.TranslateTransform(pOffset.X, pOffset.Y);

									var cVis = iqb;

									var ret = DrawAnnotations(g2, cVis, pScale, pBaseScale);

									g2.Transform = transform;
									g2.ClipPath = cClip;

									return ret;
								}

								return false;
							}
							finally
							{
								if (lockLocked)
								{
									Monitor.Exit(m_oDoc.m_LockObj);
								}
							}
						}

						return true;
					}
				}
			}
			finally
			{
				if (drawLockLocked)
				{
					Monitor.Exit(iqn);
				}
			}

			return false;
		}

		#region Content

		/// <summary>
		/// Replaces the page content with the compressed content of the builder
		/// </summary>
		/// <param name="pPCB">PageContentBuilder</param>
		public void SetContentStream(PDFContentBuilder pPCB)
		{
			var pdfStream = new PDFStream();

			//Default to compress
			pdfStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
			pdfStream.Compress(m_oDoc, pPCB);

			// The page dictionary is cached before it is changed so the edit to Contents is kept.
			m_oDoc.Cache(PDFDictionary.GetRootXRefPtr());

			PDFDictionary["Contents"] = (PDFObject)m_oDoc.CreateObject(pdfStream).GetXRefPtr();

			// The stored thumbnail no longer matches the new content, so it is dropped.
			DeleteThumbnail();
		}

		/// <summary>
		/// Get the stream(s) forming page content
		/// </summary>
		/// <returns></returns>
		internal List<PDFStream> GetPageContentOrg()
		{
			var cObjStream = PDFDictionary["Contents"];

			// Contents may be an indirect reference; it is resolved first so the array and single
			// stream cases below can be told apart.
			if (cObjStream is PDFXRefPtr)
			{
				cObjStream = m_oDoc.GetCachedXRefObject(cObjStream as PDFXRefPtr);
			}

			var cStream = new List<PDFStream>();

			if (cObjStream is PDFArray)
			{
				foreach (PDFObject pdfContObj in (cObjStream as PDFArray))
				{
					// Array entries that do not resolve to a stream are skipped, not returned as
					// nulls.
					var temp = m_oDoc.GetRealObject(pdfContObj) as PDFStream;

					if (temp != null)
					{
						cStream.Add(temp);
					}
				}
			}
			else if (cObjStream != null)
			{
				// A non-stream single object is added as null; callers check each entry for null.
				cStream.Add(cObjStream as PDFStream);
			}

			return cStream;
		}

		/// <summary>
		/// Cleans up an invalid Contents Entry, inline will not be valid so this removes unused PDFObjects
		/// </summary>
		/// <returns>Cleaned or Invalid</returns>
		internal bool CleanContsObj()
		{
			bool ReallyInvalid = false;
			PDFObject tObjStream = this.PDFDictionary["Contents"];
			if (tObjStream is PDFXRefPtr)
			{
				tObjStream = m_oDoc.GetCachedXRefObject(tObjStream as PDFXRefPtr);
			}
			if (tObjStream is PDFArray)
			{
				// Walks backwards so removing an entry does not shift the indexes still to be
				// visited.
				for (var PDFArrayCount = (tObjStream as PDFArray).Length - 1; PDFArrayCount >= 0; PDFArrayCount -= 1)
				{
					var tStream = m_oDoc.GetRealObject((tObjStream as PDFArray)[PDFArrayCount]) as PDFStream;
					if (!(tStream is PDFStream))
					{
						//We actually need to fix this and because it could be a possibly compressed object we need to pull it in first
						m_oDoc.Cache(tObjStream.PDFXRefPtrRoot);
						(tObjStream as PDFArray).RemovePDFObject(PDFArrayCount);
						//We write out the new Contents Obj which removes the trash
						ReallyInvalid = true;
					}
				}
			}
			return ReallyInvalid;
		}

		/// <summary>
		/// Gets the Page's content in a PageContentBulder for editing
		/// </summary>
		/// <returns></returns>
		internal PDFContentBuilder GetPageContentBuilder()
		{
			this.WriteXRef(-1); //Lame hack to force load

			byte[] cBuff = new byte[4096];
			PDFContentBuilder PCBB = new PDFContentBuilder();
			int iCount = 1;

			try
			{
				List<PDFStream> ContStreams = this.GetPageContentOrg();
				foreach (PDFStream cStr in ContStreams)
				{
					if (cStr != null)
					{
						// Contents arrays are joined in order into one buffer, since one content
						// sequence may be split across several streams.
						Stream Spdflate = cStr.DeCompress(m_oDoc) as Stream;
						int stParse = iCount;
						while (stParse != 0)
						{
							Array.Clear(cBuff, 0, 4096);
							try
							{
								stParse = Spdflate.Read(cBuff, 0, 4096);
							}
							catch (Exception error)
							{
								PDFUtil.Report.Err(error);
								// On a read error the whole 4096 byte buffer is written, and it
								// was cleared before the read, so any unread tail is zero bytes;
								// then this stream is abandoned and the next one is read.
								PCBB.Write(cBuff, 0, 4096);
								break;
							}
							PCBB.Write(cBuff, 0, stParse);
						}
						// A space separates streams so an operator at the end of one cannot join a
						// token at the start of the next.
						PCBB.WriteByte(32); // " "
						// Each stream is released after its bytes are copied.
						m_oDoc.ReleaseObject(cStr);
					}
				}
				return PCBB;
			}
			catch (Exception error)
			{
				PDFUtil.Report.Err(error);
			}

			// Any error outside the per-read handling gives null instead of a partial builder.
			return null;
		}

		/// <summary>
		/// Get the Page Content as a PDFStream - Currently used only for edit flatten
		/// </summary>
		/// <returns></returns>
		internal PDFStream GetPageContentStream()
		{
			this.WriteXRef(-1); //Lame hack to force load

			byte[] cBuff = new byte[4096];
			MemoryStream ms = new MemoryStream();
			int iCount = 1;

			try
			{
				List<PDFStream> ContStreams = this.GetPageContentOrg();
				foreach (PDFStream cStr in ContStreams)
				{
					if (cStr != null)
					{
						Stream Spdflate = cStr.DeCompress(m_oDoc) as Stream;
						int stParse = iCount;
						while (stParse != 0)
						{
							Array.Clear(cBuff, 0, 4096);
							try
							{
								stParse = Spdflate.Read(cBuff, 0, 4096);
							}
							catch (Exception error)
							{
								PDFUtil.Report.Err(error);
								//Most likely a funky premature EOS, write and try again
								ms.Write(cBuff, 0, 4096);
								break;
							}
							ms.Write(cBuff, 0, stParse);
						}
						ms.WriteByte(32); // " "
						m_oDoc.ReleaseObject(cStr);
					}
				}
				// When the page has no content, null is returned rather than an empty stream.
				if (ms.Length > 0)
				{
					PDFStream PCS = new PDFStream();
					PCS.Compress(m_oDoc, ms);
					return PCS;
				}
			}
			catch (Exception error)
			{
				PDFUtil.Report.Err(error);
			}

			return null;
		}

		/// <summary>
		/// Builds the parsed page content and resets the render counters
		/// </summary>
		private void BuildPageContent()
		{
			// The parsed content is clipped to iqb scaled by 1/UserUnit, and the three counters
			// are reset so rendering starts fresh.
			ipj = new PDFContent(m_oDoc, this, GetPageContentOrg(), PDFRectangle.FromRectangle(iqb, 1f / UserUnit), true, true, true);
			ipo = 0;
			ipp = 0;
			ipq = 0;
		}
		#endregion

		#region PageAnnotations
		/// <summary>
		/// Loads the Annotations on a Page (by default not REBUILD)
		/// </summary>
		public void LoadAnnotations(bool pAnnotsRebuild)
		{
			LoadAnnotations(pAnnotsRebuild, true);
		}

		/// <summary>
		/// Loads the Annotations on a Page
		/// </summary>
		/// <param name="pAnnotsRebuild">Annotations specifically stripped out of Page Dictionary</param>
		/// <param name="pBuildAP">Should AP streams be built in a Rebuild</param>
		internal void LoadAnnotations(bool pAnnotsRebuild, bool pBuildAP)
		{
			// Lock order is document lock then iqm, the same order as AddAnnotation and AddWidget;
			// keep it to avoid deadlock.
			lock (m_oDoc.m_LockObj)
			{
				lock (iqm)
				{
					// ipv marks the annotations as loaded and ipw as loading; ipw stops a
					// reentrant call made during loading from loading them again.
					if (!ipv && !ipw)
					{
						ipw = true;
						try
						{

							if (pAnnotsRebuild)
							{
								// A rebuild reloads the page dictionary from the xref and puts the
								// Parent link back.
								PDFDictionary = (PDFObject)m_oDoc.GetCachedXRefObject(ObjectId) as PDFDictionary;
								PDFDictionary["Parent"] = (_Parent as Pages).ObjectId;
							}
							//Tabs Order - Extended Page Field
							PDFName tabsName = (PDFName)m_oDoc.GetRealObject(PDFDictionary["Tabs"]);
							iqr = null;
							if (tabsName != null)
							{
								iqr = tabsName.Value;
							}
							//Annotation Loading
							var annotsArr = m_oDoc.GetRealObject(PDFDictionary["Annots"]);
							if (annotsArr is PDFArray)
							{
								var delAnnots = new List<PDFXRefPtr>();
								foreach (PDFObject ptrAnnot in (annotsArr as PDFArray))
								{
									PDFDictionary cAnnot = null;
									try
									{
										cAnnot = m_oDoc.GetRealObject(ptrAnnot) as PDFDictionary;
										// Entries that do not resolve to a dictionary are removed
										// if they are references and skipped if inline.
										if (cAnnot == null)
										{
											if (ptrAnnot is PDFXRefPtr)
											{
												delAnnots.Add(ptrAnnot as PDFXRefPtr);
											}
											continue;
										}
										var pdfAnnot = Annotation.Load(m_oDoc, this, cAnnot);
										if (pdfAnnot != null)
										{
											if (pdfAnnot is AnnotationPopup)
											{
												ipd.Add(pdfAnnot as AnnotationPopup);
											}
											else
											{
												//Invisible Signatures that are certifications
												if (pdfAnnot is AnnotationWidget)
												{
													var aForm = (pdfAnnot as AnnotationWidget).FormField as AcroFormFieldSignature;
													// Invisible certification signatures with an empty
													// Rect are left out of the list so they are neither
													// drawn nor selected.
													if (aForm != null && (aForm.Signature != null) && (aForm.Signature == m_oDoc.DocCatalog.PermsDocMDP) && aForm.Signature.IsCertification)
													{
														if (pdfAnnot.Rect.IsEmpty)
														{
															continue;
														}
													}
												}
												ipc.Add(pdfAnnot);
											}
										}
									}
									catch (Exception error)
									{
										//THERE IS AN INVALID ANNOTATION - WE NEED TO DELETE IT because inherited classes cannot follow the ref consistency
										if (cAnnot != null)
										{
											// When loading fails, only text markups with empty
											// QuadPoints and Line markups with a null in L are
											// deleted; other failures are reported and kept in the
											// file.
											var PDFst = cAnnot["Subtype"] as PDFName;
											if (PDFst != null)
											{
												switch (PDFst.Value)
												{
													case "Highlight":
													case "Squiggly":
													case "StrikeOut":
													case "Underline":
														var PDFQP = m_oDoc.GetRealObject(cAnnot["QuadPoints"]) as PDFArray;
														if (PDFQP != null && PDFQP.Length == 0)
														{
															delAnnots.Add(ptrAnnot as PDFXRefPtr);
														}
														break;
													case "Line":
														bool invalidLine = false;
														var PDFLArray = m_oDoc.GetRealObject(cAnnot["L"]) as PDFArray;
														if (PDFLArray != null)
														{
															foreach (var PDFOb in PDFLArray)
															{
																var PDFNu = PDFOb as PDFNull;
																if (PDFNu != null)
																{
																	invalidLine = true; //A Null in the Array means bad Line
																	break;
																}
															}
														}
														if (invalidLine)
														{
															delAnnots.Add(ptrAnnot as PDFXRefPtr);
														}
														break;
												}
											}
										}
										PDFUtil.Report.Err(error, "Error Loading Annotation");
									}
								}
								// Deletions run in one transaction; on any error the whole
								// transaction is cancelled and the error only reported.
								if (delAnnots.Count > 0) //This Page has some lost annots - get rid of them
								{
									try //silences errors - doesnt need to be perfect
									{
										m_oDoc.TransactionStart("*" + Mirilix.Properties.Resources.StrRebuildMarkups, DocTransRebuildEnum.annot, (Mirilix.Framework.View.DocumentContext.PagePosition)null);
										foreach (var annot in delAnnots)
										{
											RemoveAnnotation(annot);
											PDFUtil.Report.MsgSilent("Deleting Lost Annotation");
										}
										m_oDoc.TransactionEnd();
									}
									catch (Exception error)
									{
										m_oDoc.TransactionCancel(true);
										PDFUtil.Report.Err(error);
									}
								}
								// ipv is set before the references are built so that deletions
								// made there do not start a load again.
								ipv = true;
								BuildAnnotationReferences(pBuildAP);
							}
							else
							{
								ipv = true;
							}
						}
						finally
						{
							ipw = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds Relations between Annotations and Popus after all annots are loaded on a page
		/// </summary>
		/// <param name="pBuildAP">Whether the appearance references of the markups are reset</param>
		private void BuildAnnotationReferences(bool pBuildAP)
		{
			// Appearance references are reset on every markup before any BinEnd call, so links are
			// built on a clean state.
			if (pBuildAP)
			{
				foreach (var annot in ipc)
				{
					(annot as AnnotationMarkup)?.ResetReferAP();
				}
			}

			foreach (var annot in ipc)
			{
				(annot as AnnotationMarkup)?.BinEnd();
			}
			List<Annotation> delAnnots = null;
			// Popups are bound after all markups, since a popup finds its parent among the loaded
			// markups; one whose parent is not found is deleted.
			foreach (var popup in ipd)
			{
				popup.BinEnd();
				//Clean up orphans NOW!!!
				if (popup.PopupParent == null) // we have lost parent
				{
					if (delAnnots == null)
					{
						delAnnots = new List<Annotation>();
					}
					delAnnots.Add(popup);
				}
			}
			// Orphans are collected first and deleted after the loop, because deleting changes ipd
			// while it is being looped over.
			if (delAnnots != null)
			{
				foreach (var popup in delAnnots)
				{
					this.DeleteAnnotation(popup);
					PDFUtil.Report.MsgSilent("Deleting Lost Annotation");
				}
			}
		}

		/// <summary>
		/// Unloads the Popups and Annotations in the page
		/// </summary>
		public void UnloadAnnotations()
		{
			UnloadAnnotations(false);
		}
		/// <summary>
		/// Unloads the Popups and Annotations in the page
		/// </summary>
		/// <param name="pForce">Force release b/c the subclass is likely to die</param>
		public void UnloadAnnotations(bool pForce)
		{
			var acquiredLock = false;
			try
			{
				Monitor.Enter(iqm, ref acquiredLock);
				if (ipv || pForce)
				{
					// New lists are assigned rather than cleared, so readers already holding the
					// old lists keep a stable copy.
					ipc = new List<Annotation>();
					ipd = new List<AnnotationPopup>();
					ipv = false;
				}
			}
			finally
			{
				if (acquiredLock)
				{
					Monitor.Exit(iqm);
				}
			}
		}

		/// <summary>
		/// Find an Annotation by an XRefPtr
		/// </summary>
		/// <param name="pXRefPtr">the XRef Ptr for the Annotation</param>
		/// <returns></returns>
		internal Annotation GetAnnotationByXRefPtr(PDFXRefPtr pXRefPtr)
		{
			foreach (var annotation in ipc)
			{
				if (pXRefPtr.Equals(annotation.ObjectId))
				{
					return annotation;
				}
			}
			foreach (var annotationPopup in ipd)
			{
				if (pXRefPtr.Equals(annotationPopup.ObjectId))
				{
					return annotationPopup;
				}
			}
			return null;
		}

		/// <summary>
		/// Find an Annotation by the index of its object id
		/// </summary>
		/// <param name="pID">Just the id in the form (id)</param>
		/// <returns></returns>
		public Annotation FindAnnotation(int pID)
		{
			foreach (var annotation in ipc)
			{
				if (annotation.ObjectId.Index == pID)
				{
					return annotation;
				}
			}
			foreach (var annotationPopup in ipd)
			{
				if (annotationPopup.ObjectId.Index == pID)
				{
					return annotationPopup;
				}
			}
			return null;
		}

		/// <summary>
		/// thread safe lookup - old school string (name).(id)
		/// </summary>
		/// <param name="pName">Name of the markup</param>
		/// <returns></returns>
		public Annotation FindAnnotation(string pName)
		{
			lock (iqm)
			{
				foreach (var annotation in ipc)
				{
					if (annotation.NameID == pName)
					{
						return annotation;
					}
				}
				foreach (var annotationPopup in ipd)
				{
					if (annotationPopup.NameID == pName)
					{
						return annotationPopup;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Find an annot based on the match
		/// </summary>
		/// <param name="pMatch">How to find the annot</param>
		/// <returns></returns>
		public Annotation FindAnnotation(Predicate<Annotation> pMatch)
		{
			// Searches markups only; popups in ipd are not matched.
			return ipc.Find(pMatch);
		}

		/// <summary>
		/// Cached sum of remote and local markup count
		/// </summary>
		public int AnnotationWithRemoteCount
		{
			get
			{
				var remote = m_oDoc.RemoteDocument as StudioRemoteDocument;
				if (remote != null)
				{
					// The remote count is added each time it is read, so it follows the remote
					// session's markups for this page.
					return ipc.Count + remote.GetMarkupCount(Index);
				}
				return ipc.Count;
			}
		}

		/// <summary>
		/// Thread safe IEnumerable return of the Annotations -- pre cached combination of remote/local markups
		/// </summary>
		public IEnumerable<Annotation> AnnotationsWithRemote
		{
			get
			{
				var remote = m_oDoc.RemoteDocument as StudioRemoteDocument;
				if (remote != null)
				{
					// Remote markups come first, then local ones; the Backwards forms give the
					// exact reverse, with local ones first.
					var marks = remote.GetMarkupsThreadSafe(Index);
					if (marks != null)
					{
						for (var j = 0; j < marks.Length; j++)
						{
							yield return marks[j];
						}
					}
				}
				for (var i = 0; i < ipc.Count; i++)
				{
					var annot = ipc[i];
					yield return annot;
				}
			}
		}

		/// <summary>
		/// Iterates in reverse order. Use this for visibility checks
		/// </summary>
		public IEnumerable<Annotation> AnnotationsWithRemoteBackwards
		{
			get
			{
				for (var i = ipc.Count - 1; i >= 0; i--)
				{
					var annot = ipc[i];
					yield return annot;
				}
				var remote = m_oDoc.RemoteDocument as StudioRemoteDocument;
				if (remote != null)
				{
					var marks = remote.GetMarkupsThreadSafe(Index);
					if (marks != null)
					{
						for (var j = marks.Length - 1; j >= 0; j--)
						{
							yield return marks[j];
						}
					}
				}
			}
		}

		/// <summary>
		/// Read Only list of annotations
		/// </summary>
		public IReadOnlyList<Annotation> Annotations
		{
			get
			{
				return ipc;
			}
		}

		/// <summary>
		/// Get the index of an object in the Annots array
		/// </summary>
		/// <param name="pAnnotation"></param>
		/// <returns></returns>
		public int IndexOfAnnotation(Annotation pAnnotation)
		{
			return ipc.IndexOf(pAnnotation);
		}

		/// <summary>
		/// Read Only list of popups
		/// </summary>
		public IReadOnlyList<AnnotationPopup> AnnotationPopups
		{
			get
			{
				return ipd;
			}
		}

		/// <summary>
		/// Cached has popups or not
		/// </summary>
		public bool HasPopups
		{
			get
			{
				if (ipd.Count > 0)
				{
					return true;
				}

				var remote = m_oDoc.RemoteDocument as StudioRemoteDocument;

				if (remote != null)
				{
					var marks = remote.GetMarkupsThreadSafe(Index);
					if (marks != null)
					{
						for (var i = 0; i < marks.Length; ++i)
						{
							if (marks[i].HasPopup)
							{
								return true;
							}
						}
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Thread safe IEnumerable return of the Popups -- pre cached combination of remote/local popups and markups
		/// </summary>
		public IEnumerable<Annotation> AnnotationPopupsWithRemote
		{
			get
			{
				var remote = m_oDoc.RemoteDocument as StudioRemoteDocument;
				if (remote != null)
				{
					var marks = remote.GetMarkupsThreadSafe(Index);
					if (marks != null)
					{
						for (var j = 0; j < marks.Length; j++)
						{
							if (marks[j].HasPopup)
							{
								yield return marks[j];
							}
						}
					}
				}
				for (var i = 0; i < ipd.Count; i++)
				{
					var annot = ipd[i];
					yield return annot;
				}
			}
		}

		/// <summary>
		/// Thread safe IEnumerable return of the Popups, reverse order -- pre cached combination of remote/local popups and markups
		/// </summary>
		public IEnumerable<AnnotationPopup> AnnotationPopupsWithRemoteBackwards
		{
			get
			{
				for (var i = ipd.Count - 1; i >= 0; i--)
				{
					var annot = ipd[i];
					yield return annot;
				}
				var remote = m_oDoc.RemoteDocument as StudioRemoteDocument;
				if (remote != null)
				{
					var marks = remote.GetMarkupsThreadSafe(Index);
					if (marks != null)
					{
						for (var j = marks.Length - 1; j >= 0; j--)
						{
							if (marks[j].HasPopup)
							{
								// Remote markups that report a popup but are not AnnotationPopup
								// are skipped in this form.
								var popup = (object)marks[j] as AnnotationPopup;
								if (popup != null)
								{
									yield return popup;
								}
							}
						}
					}
				}
			}
		}

        /// <summary>
		/// A new array of only the top level annotations
		/// </summary>
		public List<AnnotationMarkup> AnnotationMarkups
        {
            get
            {
                var retA = new List<AnnotationMarkup>();
                foreach (var annot in ipc)
                {
                    // Replies, which have InReplyTo set, are left out, so navigation only visits
                    // top-level markups.
                    if (annot is AnnotationMarkup && (annot as AnnotationMarkup).InReplyTo == null)
                    {
                        retA.Add(annot as AnnotationMarkup);
                    }
                }
                return retA;
            }
        }

		/// <summary>
		/// Return the next annotation in the array of Markup Annotations
		/// </summary>
		/// <param name="pAnnotation">The current one</param>
		/// <returns></returns>
		public Annotation NextAnnotation(Annotation pAnnotation)
		{
			var retA = AnnotationMarkups;

			if (retA.Count == 0)
			{
				return null;
			}

			var curIndex = retA.IndexOf(pAnnotation as AnnotationMarkup);

			// Wraps to the first markup at the end of the list or when the current one is not
			// found.
			if ((curIndex == -1) || ((curIndex + 1) >= retA.Count))
			{
				return retA[0];
			}
			return retA[curIndex + 1];
		}

		/// <summary>
		/// Return the previous annotation in the array of Markup Annoations
		/// </summary>
		/// <param name="pAnnotation">The current one</param>
		/// <returns></returns>
		public Annotation PreviousAnnotation(Annotation pAnnotation)
		{
			var retA = AnnotationMarkups;

			if (retA.Count == 0)
			{
				return null;
			}

			var curIndex = retA.IndexOf(pAnnotation as AnnotationMarkup);

			// An IndexOf miss gives -1 here too, so an unknown markup and the first one both wrap
			// to the last.
			if ((curIndex - 1) <= -1)
			{
				return retA[retA.Count - 1];
			}
			return retA[curIndex - 1];
		}

		/// <summary>
		/// Gets the Annotation Array
		/// </summary>
		/// <returns></returns>
		private PDFArray GetAnnotationArray(Annotation pAnnotation, out PDFXRefPtr pAnnotationXRef)
		{
			pAnnotationXRef = null;

			var pObj = PDFDictionary["Annots"];

			//Should be the ptr
			pAnnotationXRef = pAnnotation.ObjectId;

			if (pAnnotationXRef == null)
			{
				return null;
			}

			return GetAnnotationArray();
		}

		private PDFArray GetAnnotationArray()
		{
			var rtnArr = m_oDoc.GetRealObject(PDFDictionary["Annots"]) as PDFArray;

			// A missing Annots entry is created as a new indirect array; otherwise the existing
			// array is cached before it is changed.
			if (rtnArr == null)
			{
				m_oDoc.Cache(ObjectId);
				rtnArr = new PDFArray();
				var tmp = m_oDoc.CreateObject(rtnArr);
				PDFDictionary["Annots"] = tmp.GetXRefPtr();
			}
			else
			{
				m_oDoc.Cache(rtnArr.PDFXRefPtrRoot);
			}
			return rtnArr;
		}

		/// <summary>
		///  Add an annotation instance to the doc
		/// </summary>
		/// <param name="pAnnotation">the one to add</param>
		/// <returns>Success?</returns>
		public bool AddAnnotation(Annotation pAnnotation)
		{
			lock (m_oDoc.m_LockObj)
			{
				lock (iqm)
				{


					PDFXRefPtr tmp;
					var annots = GetAnnotationArray(pAnnotation, out tmp);
					if (annots == null)
					{
						return false;
					}
					// A popup goes into ipd and any other type into ipc, matching the split
					// LoadAnnotations makes.
					annots.Add(tmp);
					if (pAnnotation is AnnotationPopup)
					{
						ipd.Add(pAnnotation as AnnotationPopup);
					}
					else
					{
						ipc.Add(pAnnotation);
					}
					return true;
				}
			}
		}

		/// <summary>
		///  Add a Widget to the page
		/// </summary>
		public AnnotationWidget AddWidget(AcroFormField pField)
		{
			//ok so this thread-safe in case two PDFControls are drawing the same file simultaneously,
			//they hit this function.  Each calls hits the first and then the second and errors, this way
			//everything happens in lockstep.  The 3rd hit will block.
			lock (m_oDoc.m_LockObj)
			{
				lock (iqm)
				{
					m_oDoc.Documents.HasNewAnnotation(this);

					AnnotationWidget annot = Annotation.CreateWidget(m_oDoc, this, pField);
					if (annot != null)
					{
						AddAnnotation(annot);
					}
					return annot;
				}
			}
		}

		/// <summary>
		/// Add an Annotation based on the type
		/// </summary>
		/// <param name="pAnnType">Type of Annot to Add</param>
		/// <returns>Annotation instance</returns>
		public Annotation AddAnnotation(AnnotationTypeEnu pAnnType)
		{
			//ok so this thread-safe in case two PDFControls are drawing the same file simultaneously,
			//they hit this function.  Each calls hits the first and then the second and errors, this way
			//everything happens in lockstep.  The 3rd hit will block.
			if (pAnnType == AnnotationTypeEnu.Widget)
			{
				// Widgets need a form field, so this overload refuses them.
				throw new Exception("Use AddWidget for creating Widget Annotations");
			}
			lock (m_oDoc.m_LockObj)
			{
				lock (iqm)
				{
					m_oDoc.Documents.HasNewAnnotation(this);

					var annot = Annotation.Load(m_oDoc, this, pAnnType);
					if (annot != null)
					{
						AddAnnotation(annot);
					}
					return annot;
				}
			}
		}

		/// <summary>
		/// Add an Annotation based on the type and an xml odata string
		/// </summary>
		/// <param name="pAnnType">Type of Annot to Add</param>
		/// <param name="pData">Data String thats gets parsed before commit</param>
		/// <returns>Annotation instance</returns>
		public Annotation AddAnnotation(AnnotationTypeEnu pAnnType, string pData)
		{
			// Defaults the third argument to false.
			return AddAnnotation(pAnnType, pData, false);
		}
		#endregion
	}
}
