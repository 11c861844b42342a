/*
 * Keeps the page set's cached page images in step with document changes and drives their rendering
 * on a thread-pool thread. Document, page, annotation and optional-content events clear either the
 * annotation layer or the whole cache of the affected items, then repaint the view through
 * BeginInvoke so the repaint runs on the view's thread. Start and Stop only change m_Status under
 * m_Lock; RenderLoop reads it at the top of each pass, renders at most one visible item per pass,
 * and once a pass finds all of them rendered, it frees memory and sets Stopped so a later Start
 * can queue a new loop.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using Mirilix.Framework;
using Mirilix.Framework.Support;
using DradeZa.Util;
using Mirilix.Framework.Support.Annotations;

namespace Mirilix.Framework.Tabs.PageSet
{
	internal class PageSetRenderThread
	{
		//HOW THIS WORKS:
		//This class tracks when annotations and pages are created/deleted
		//If the annotations change, it will rebuild the document on the disk.
		//Does a kind of memory management where if we exceed 32MB of images
		//in the cache, the older images (that are not selected) are cleared from
		//memory, but they remain on disk
		//pages remain on disk forever (cleared when the document is changed)
		//Each PageSetItemImageCache knows its file name
		//When it falls out of memory, it will look on disk for its pic

		public enum PageSetRenderStatus : int
		{
			/// <summary>
			/// Start means a loop has been queued but has not yet begun a pass.
			/// </summary>
			Start		= 0,
			Running		= 1,//Busy rendering
			/// <summary>
			/// Stopping asks the loop to end at the top of its next pass.
			/// </summary>
			Stopping	= 2,
			Stopped		= 3,
		}

		/// <summary>
		/// Counts RenderLoop calls in progress across all instances; a count above 1 is reported as
		/// an error.
		/// </summary>
		private static int					s_RunningThreads = 0;
		private PageSetView					m_View;
		private PageSetRenderThread.PageSetRenderStatus
											m_Status;
		/// <summary>
		/// Guards m_Status between the Start and Stop callers and the render loop.
		/// </summary>
		private object							m_Lock;	//for synchronicity

		//********************************************************************
		public PageSetRenderThread(PageSetView pPageSetView)
		{
			m_Lock = new object();
			m_View = pPageSetView;
			m_Status = PageSetRenderStatus.Stopped;
			// Handlers are attached only when Redline.Core exists; without it, document events
			// never clear the caches.
			if (Redline.Core != null)
			{
				Redline.Core.OnAnnotationsRebuild +=
					new HandlerDocumentString(OnAnnotationsRebuild);

				Redline.Core.BatchAnnotationManager.OnEndBatch += 
					new BatchAnnotationManager.AnnotationListHandler(OnEndBatch);

				Documents Docs = Redline.Core.Documents;
				Docs.OnAnnotationAdd += new HandlerAnnotation(OnAnnotationChanged);
				Docs.OnAnnotationDelete += new HandlerAnnotation(OnAnnotationChanged);
				Docs.OnAnnotationUpdate += new HandlerAnnotation(OnAnnotationChanged);
				Docs.OnOptionalContentChanged +=	//OCG content
					new HandlerDocumentOCGChangeMode(OnOptionalContentChanged);

				Docs.OnPageUnloaded +=				//Content
					new HandlerPageBool(OnPageUnloaded);
				Docs.OnPageLoaded +=				//Content
					new HandlerPage(OnPageLoaded);
				Docs.OnDocClose +=					//Dynamic Stamps
					new HandlerDocument(OnDocClose);
			}
		}

		//********************************************************************
		private void OnDocClose(Document pInvalidatedDocument)
		{
			//Reset an entire document
			if(pInvalidatedDocument == null) return;
			// Only a dirty document that closes resets its caches and deletes their files; a clean
			// close keeps the images.
			if(!pInvalidatedDocument.IsDirty) return;

			if(m_View.PageSetBEXFile.ContainsDocument(pInvalidatedDocument))
			{
				ClearDocument(pInvalidatedDocument, true);
			}
		}

		//********************************************************************
		private void OnOptionalContentChanged(Document pDoc, OCChangedModeEnum pMode)
		{
			//Reset an entire document
			if(pDoc != null && !pDoc.IsTemp &&
				pMode != OCChangedModeEnum.NoVisualChange)
			{
				// Temp documents and changes flagged NoVisualChange keep their images.
				ClearDocument(pDoc, true);
			}
		}

		//********************************************************************
		private void OnAnnotationsRebuild(Document pDoc, string pLayerName)
		{
			//Reset an entire document
			List<PageSetItem> PSI = m_View.PageSetBEXFile.GetPageSetItems(pDoc);
			// Only the annotation layers are dropped, and the view is repainted once for the whole
			// document.
			if(PSI != null && PSI.Count > 0)
			{
				foreach(PageSetItem pPSI in PSI)
				{
					pPSI.ImageCache.ClearAnnotations();
				}
				m_View.BeginInvoke(new Handler(m_View.Invalidate));
			}
		}

		//********************************************************************
		private void OnAnnotationChanged(Annotation pAnnotation)
		{
			//OnAnnAdd, OnAnnDelete
			if (Redline.Core.BatchAnnotationManager.AnyQueing) return;

			// While a batch is queuing, single changes are ignored and OnEndBatch clears the
			// affected pages in one go.
			if (pAnnotation != null && !pAnnotation.Document.IsTemp)
			{
				ClearPageAnnotations(pAnnotation.Page, true);
			}
		}

		//********************************************************************
		private void OnPageUnloaded(Page pPage, bool pChanged)
		{
			//OnPageUnload
			if(pChanged && pPage != null && !pPage.Document.IsTemp)
			{
				// Only an unload that reports a change clears the page and its file.
				ClearPage(pPage, true);
			}
		}

		//********************************************************************
		private void OnPageLoaded(Page pPage)
		{
			//OnPageLoad
			if(m_View.PageSetBEXFile.m_eBatchMatchType == PageSetBEXFile.SetsBatchMatchType.SlipSheet)
			{
				// A page load discards the cached image only for the SlipSheet match type, and
				// only for open, non-temp documents that have a context.
				if (pPage != null && !pPage.Document.IsTemp && !pPage.Document.IsClosed &&
					Redline.Core.FindDocumentContext(pPage.Document) != null)
				{
					ClearPage(pPage, true);
				}
			}
		}

		//********************************************************************
		private void OnEndBatch(List<BatchAnnotationManager.AnnEventItem> pAnns,
			string pActName, bool pAdded, bool pUpdated, bool pDeleted)
		{
			//OnBatchEnd
			bool Invalidated = false;
			foreach(BatchAnnotationManager.AnnEventItem pEvent in pAnns)
			{
				if(pEvent == null) continue;
				// Passing false stops each page from queuing its own repaint; a single Invalidate
				// follows if any page matched.
				Invalidated |= ClearPageAnnotations(pEvent.Annotation.Page, false);
			}
			if(Invalidated)
			{
				m_View.BeginInvoke(new Handler(m_View.Invalidate));
			}
		}

		//********************************************************************
		private bool ClearPageAnnotations(Page pPage, bool pUpdate)
		{
			if(pPage != null)
			{
				PageSetItem PSI = m_View.PageSetBEXFile.GetPageSetItem(pPage, false);
				if(PSI != null)
				{
					// Keeps the page bitmap, so Render redraws only the annotations.
					PSI.ImageCache.ClearAnnotations();
					if(pUpdate)
					{
						//Update the view
						m_View.BeginInvoke(new Handler(m_View.Invalidate));
					}
					return true;
				}
			}
			return false;
		}

		//********************************************************************
		private bool ClearPage(Page pPage, bool pUpdate)
		{
			if(pPage != null)
			{
				PageSetItem PSI = m_View.PageSetBEXFile.GetPageSetItem(
					pPage, false);
				// Clearing with true drops the bitmaps and deletes the temp file, so the page is
				// rendered from scratch.
				if(PSI != null)
				{
					//Mark the cache as empty
					PSI.ImageCache.ClearContents(true);
					if(pUpdate)
					{
						//Update the view
						m_View.BeginInvoke(new Handler(m_View.Invalidate));
					}
					return true;
				}
			}
			return false;
		}

		//********************************************************************
		private bool ClearDocument(Document pDoc, bool pUpdate)
		{
			if(pDoc != null)
			{
				//Mark the cache as empty
				List<PageSetItem> PSI = m_View.PageSetBEXFile.GetPageSetItems(pDoc);
				if(PSI != null && PSI.Count > 0)
				{
					foreach(PageSetItem pPSI in PSI)
					{
						pPSI.ImageCache.ClearContents(true);
					}
					if(pUpdate)
					{
						//Update the view
						m_View.BeginInvoke(new Handler(m_View.Invalidate));
					}
					return true;
				}
			}
			return false;
		}

		//********************************************************************
		private bool AllRendered()
		{
			// A null or empty view list counts as all rendered; the first unrendered item ends the
			// scan.
			bool Drawn = true;
			List<PageSetItem> PSIList = m_View.GetPageSetItemsView();
			if(PSIList != null && PSIList.Count > 0)
			{
				foreach(PageSetItem pPSI in PSIList)
				{
					if(!(Drawn &= pPSI.ImageCache.IsRendered()))
					{
						break;
					}
				}
			}
			return Drawn;
		}

		//********************************************************************
		public void Start()
		{
			lock(m_Lock)
			{
				switch(m_Status)
				{
					// A loop is queued but has not started; if nothing needs drawing, Stopped
					// makes it exit on its first check.
					case PageSetRenderStatus.Start:
						if(AllRendered())
						{
							m_Status = PageSetRenderStatus.Stopped;
						}
						break;
					// Only here is a new loop queued, and only when some visible item is not
					// rendered.
					case PageSetRenderStatus.Stopped:
						if(AllRendered())
						{
							m_Status = PageSetRenderStatus.Stopped;
						}
						else
						{
							ThreadPool.QueueUserWorkItem(new WaitCallback(RenderLoop));
							m_Status = PageSetRenderStatus.Start;
						}
						break;
					// Switching back to Running cancels a pending Stop, so the running loop
					// carries on.
					case PageSetRenderStatus.Running:
					case PageSetRenderStatus.Stopping:
						m_Status = PageSetRenderStatus.Running;
						break;
				}
			}
		}

		//********************************************************************
		public void Stop()
		{
			lock(m_Lock)
			{
				if(m_Status != PageSetRenderStatus.Stopped)
				{
					// The loop sees Stopping at the top of its next pass and ends; Stop does not
					// wait for it.
					m_Status = PageSetRenderStatus.Stopping;
				}
			}
		}

		//********************************************************************
		private void SetCanClose(bool pCanClose, List<PageSetItem> pItems)
		{
			// RenderLoop sets false for the listed items' documents before its pass and true again
			// in its finally block.
			foreach(PageSetItem pPSI in pItems)
			{
				PageSetDocument PSD = m_View.PageSetBEXFile.GetPageSetDocument(pPSI.DocumentFileName);
				if(PSD != null)
				{
					PSD.CanClose = pCanClose;
				}
			}
		}

		//********************************************************************
		private void RenderLoop(object pStateItems)
		{
			// Forced becomes true when a pass found every listed item rendered, or no items at
			// all; the next pass then frees memory and ends the loop.
			bool Forced = false;
			List<PageSetItem> PSIList;

			try
			{
				if(Interlocked.Increment(ref s_RunningThreads) > 1)
				{
					//Not a fatal error, but let's see this if it happens
					PDFUtil.Report.Err("PageSets:", "Too many threads running symotaniously!");
				}

				while (true)
				{
					lock(m_Lock)
					{
						switch(m_Status)
						{
							case PageSetRenderStatus.Start:
							case PageSetRenderStatus.Running:

	
								// Memory is trimmed only when the loop ends with everything drawn,
								// and ReleaseMemory runs while m_Lock is held.
								if(Forced)
								{
									//Out of render loop
									ReleaseMemory();
									m_Status = PageSetRenderStatus.Stopped;
									return;
								}
								m_Status = PageSetRenderStatus.Running;
								break;

							case PageSetRenderStatus.Stopping:
							case PageSetRenderStatus.Stopped:
								m_Status = PageSetRenderStatus.Stopped;
								return;
						}
					}
					// The 10 ms pause runs outside the lock, so Start and Stop are not held up by
					// it.
					Thread.Sleep(10);
					
					Forced = true;
					PSIList = m_View.GetPageSetItemsView();
					if(PSIList != null)
					{
						if(PSIList.Count > 0)
						{
							SetCanClose(false, PSIList);
							try
							{
								// Forced stays true only if every item is rendered; the first
								// unrendered item ends the scan.
								foreach(PageSetItem pPSI in PSIList)
								{
									//Go through the images
									if (!(Forced &= pPSI.ImageCache.IsRendered())) break;
								}
								// At most one item is rendered per pass; after a success the view
								// is repainted and the status is checked again before the next
								// item is tried.
								foreach(PageSetItem pPSI in PSIList)
								{
									if(pPSI.ImageCache.Render())
									{
										m_View.BeginInvoke(new Handler(m_View.Invalidate));
										break;
									}
								}
							}
							finally
							{
								SetCanClose(true, PSIList);
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				// After an error the status is forced to Stopped, so a later Start can queue a new
				// loop.
				PDFUtil.Report.Err(e);
				lock(m_Lock)
				{
					//set it to stop to clear everything
					if(m_Status != PageSetRenderStatus.Stopped)
					{
						m_Status = PageSetRenderStatus.Stopped;
					}				
				}

			}
			finally
			{
				Interlocked.Decrement(ref s_RunningThreads);
			}
		}

		//********************************************************************
		private void ReleaseMemory()
		{
			// Works over a copy of the full page set list, not only the visible items.
			List<PageSetItem> l = m_View.PageSetBEXFile.CopyPageSetList();
			List<PageSetItemImageCache> layerList = new
				List<PageSetItemImageCache>();
			int totalBytes = 0;
			foreach(PageSetItem i in l)
			{
				// Only idle, fully rendered caches may be released, but every cache's memory
				// counts toward the total.
				if(i.ImageCache.IsRendered() && i.ImageCache.IsIdle())
				{
					layerList.Add(i.ImageCache);
				}
				totalBytes += i.ImageCache.GetMemorySize();
			}
			layerList.Sort();
			if(layerList.Count > 4 && totalBytes > 32*1024*1024)
			{
				// Indices 0 to 4, the five most recently accessed idle caches, are always kept;
				// with 10 idle caches totalling 40 MB, index 9 goes first, then 8 and so on, until
				// the total is 32 MB (33,554,432 bytes) or less or index 5 has been released.
				for(int ii = layerList.Count - 1; ii > 4 && totalBytes > 32*1024*1024; ii--)
				{
					totalBytes -= layerList[ii].GetMemorySize();
					layerList[ii].SaveToDisk(true);
					// SaveToDisk(true) empties the cache, so adding its size back adds 0 unless
					// the save failed.
					totalBytes += layerList[ii].GetMemorySize();
				}
			}
		}
	}
}
