/*
 * Keeps one page's rendered image in memory, along with a layer that has the annotations drawn on
 * it, and can park the page image in a temp file so it can be reloaded without rendering again. A
 * background caller runs Render, which first tries LoadFromDisk, otherwise draws the page at the
 * scale last set by UpdateScale, then builds the annotated layer, while the UI thread calls Draw
 * to paint whichever layer exists. Disposing, cloning and saving the page bitmap happen under a
 * lock on the bitmap object, and Draw only tries that lock, so painting does not wait. When a page
 * has no annotations, the annotated layer is the very same object as the page bitmap, and the
 * disposal paths here check that identity first.
 */
using System;
using System.IO;
using System.Threading;
using System.Drawing;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Framework.Tabs.PageSet
{
	/// <summary>
	/// Sorting by CompareTo puts caches without a page bitmap first, then the rest from most to
	/// least recently accessed.
	/// </summary>
	public class PageSetItemImageCache : IComparable<PageSetItemImageCache>
	{
		/// <summary>
		/// Set to true by SaveToDisk after any instance writes a file; it is static, so it covers
		/// all caches at once.
		/// </summary>
		internal static bool DiskCacheWritten = false;
		
		private PageSetItem m_PageSetItem			= null;
		private float		m_CurrentScale			= -1;	//Currently drawn at this scale
		private float		m_PlannedScale			= -1;	//Planned to be drawn at this scale
		private Size		m_PageBmpSize			= Size.Empty;
		/// <summary>
		/// DateTime.MinValue means never accessed, so a new cache counts as idle.
		/// </summary>
		private DateTime	m_LastAccess			= DateTime.MinValue;
		private PDFBitmapGDI
							m_PageBitmap			= null;
		private PDFBitmapGDI
							m_AnnotatedBitmap		= null;
		/// <summary>
		/// 0 at start and after a mismatching file is deleted; -1 when a file was adopted or just
		/// loaded and its scale must be read from the file header; otherwise the scale SaveToDisk
		/// wrote.
		/// </summary>
		private float		m_DiskScale				= 0;	//The scale of the file on disk
		private string		m_DiskFileName			= null;
		/// <summary>
		/// True from the start of a page draw in Render until its finally block; UpdateScale uses
		/// it to abort a draw at an outdated scale.
		/// </summary>
		private bool		m_IsDrawing				= false;
		/// <summary>
		/// Cleared by the first LoadFromDisk call, so the search for a leftover temp file happens
		/// once per cache.
		/// </summary>
		private bool		m_CheckDiskCache		= true;

		//************************************************************************
		public PageSetItemImageCache(PageSetItem pPageSetItem)
		{
			m_PageSetItem = pPageSetItem;
			m_CurrentScale = -1;
			m_PlannedScale = -1;
			m_PageBmpSize = Size.Empty;
			m_LastAccess = DateTime.MinValue;
			m_PageBitmap = null;
			m_AnnotatedBitmap = null;
			m_DiskFileName = null;
			m_CheckDiskCache = true;
		}

		//************************************************************************
		~PageSetItemImageCache()
		{
			// Passes false so the bitmaps are released but the temp file stays on disk.
			ClearContents(false);
		}

		//************************************************************************
		/// <summary>
		///	Clear what we have on this
		/// </summary>
		//************************************************************************
		public void ClearContents(bool pDeleteFile)
		{
			// Locking the page bitmap waits out a Draw, save or clone that holds it, so it is not
			// disposed while in use.
			if( m_PageBitmap != null )
			{
				//Lock for Save;
				lock(m_PageBitmap)
				{
					// When a page has no annotations both fields point to one bitmap; dropping the
					// reference here stops the second Dispose below from running on it.
					if(m_PageBitmap == m_AnnotatedBitmap)
					{
						m_AnnotatedBitmap = null;
					}
					m_PageBitmap.Dispose();
					m_PageBitmap = null;
					// -1 makes Render treat the page as undrawn at any planned scale.
					m_CurrentScale = -1;
				}
			}
			if(m_AnnotatedBitmap != null)
			{
				m_AnnotatedBitmap.Dispose();
			}
			m_AnnotatedBitmap = null;

			// File errors are swallowed, so a locked or missing file does not stop the clear.
			try
			{
                if (pDeleteFile &&
	                !string.IsNullOrEmpty(m_DiskFileName) &&
	                File.Exists(m_DiskFileName))
                {
	                File.Delete(m_DiskFileName);
                }
				// A kept file keeps its name, so a cache cleared from memory reloads from it.
				if(pDeleteFile)
					m_DiskFileName = null;
			}
			catch
			{
			}
		}

		//************************************************************************
		/// <summary>
		///	Clear what we have on this
		/// </summary>
		//************************************************************************
		public void ClearAnnotations()
		{
			// Keeps the page bitmap and disposes only a separate annotated copy; Render then finds
			// the annotated layer missing and redraws only the annotations.
			if(m_AnnotatedBitmap != null && m_PageBitmap != m_AnnotatedBitmap)
			{
				m_AnnotatedBitmap.Dispose();
			}
			m_AnnotatedBitmap = null;
		}

		//************************************************************************
		internal bool HasSameScale(PageSetItemImageCache pOther)
		{
			return m_PlannedScale == pOther.m_PlannedScale && m_CurrentScale == pOther.m_CurrentScale;
		}
		public float Scale
		{
			get
			{
				return m_CurrentScale;
			}
		}
		
		//************************************************************************
		public Rectangle ImageBounds
		{
			get
			{
				// Always placed at the origin; its size is the pixel size last passed to
				// UpdateScale.
				return new Rectangle(new Point(0, 0), m_PageBmpSize);
			}
		}

		//************************************************************************
		public void UpdateScale(PageSetItem pPageSetItem,
			float pScale, Size pPageBmpSize)
		{
			m_PageSetItem = pPageSetItem;
			// A draw in progress is aborted only when the scale really changes; the new bitmap
			// size is stored either way.
			if(m_PlannedScale != pScale && m_IsDrawing)
			{
				//Abort the drawing that was happening at the old size
				DradeZa.Page Page = m_PageSetItem.Page;
				if(Page != null)
				{
					Page.AbortDrawing(false);
				}
			}
			m_PlannedScale = pScale;
			m_PageBmpSize = pPageBmpSize;
		}

		//************************************************************************
		internal void SetPageSetItem(PageSetItem pPageSetItem)
		{
			m_PageSetItem = pPageSetItem;
		}

		//************************************************************************
		internal void Draw(Graphics pGraphics, System.Drawing.Rectangle pBounds)
		{
			//Touch the file
			m_LastAccess = System.DateTime.Now;

			// Prefers the annotated layer, which is either a copy with annotations or the page
			// bitmap itself.
			PDFBitmapGDI BmpToDraw = m_AnnotatedBitmap != null ? m_AnnotatedBitmap : m_PageBitmap;
			if(BmpToDraw == null)
			{
				pGraphics.FillRectangle(Brushes.AliceBlue, pBounds);
			}
			else
			{
				//Lock for Drawing;
				bool Locked = false;
				try
				{
					// TryEnter keeps the UI thread from blocking on a bitmap that Render or
					// SaveToDisk holds; when the lock is busy, or the page bitmap has been
					// cleared, a plain AliceBlue box is drawn instead.
					if((Locked = Monitor.TryEnter(BmpToDraw)) && m_PageBitmap != null)
					{
						pGraphics.DrawImage(BmpToDraw.Bitmap, pBounds);
					}
					else
					{
						pGraphics.FillRectangle(Brushes.AliceBlue, pBounds);
					}
				}
				finally
				{
					if(Locked)
					{
						Monitor.Exit(BmpToDraw);
					}
				}
			}
		}

		//************************************************************************
		internal bool Render()
		{
			bool Rendered = false;
			// The planned scale is read once, so an UpdateScale call during the draw does not
			// change the scale this pass records.
			float DrawScale = m_PlannedScale;

			bool FromCache = false;
			// -1 means no scale has been planned yet; equal scales mean the page bitmap is current
			// and only the annotated layer may need work, which the else branch handles.
			if(DrawScale != -1 && DrawScale != m_CurrentScale)
			{
				if(!m_PageSetItem.IsDocumentLoaded())
				{
					return false;
				}
				DradeZa.Page Page = m_PageSetItem.Page;
				// While the document reports IsBusy nothing is drawn and false is returned, so the
				// caller tries again on a later pass.
				if(Page != null && !Page.Document.IsBusy)
				{
					try
					{
						// FromCache records whether the priority lock was taken, so the finally
						// block exits only a lock that was entered; drawing also needs
						// ResetAbortDrawing to return true.
						if((FromCache = Page.Document.PriorityLockEnter(
							9999.8f, Page, false)) &&
							Page.ResetAbortDrawing())
						{
							PDFBitmapGDI NewBmp = null;
							APDFGraphics Gfx = null;
							// A successful load sets m_CurrentScale to DrawScale and fills
							// m_PageBitmap, so the check below skips rendering.
							Rendered = LoadFromDisk();			//Try and get from disk

							if(DrawScale != m_CurrentScale || m_PageBitmap == null)
							{
								// Drawing goes into a fresh bitmap so the old one stays paintable
								// until the swap.
								NewBmp = new PDFBitmapGDI(m_PageBmpSize.Width, m_PageBmpSize.Height,
									PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb);
								Gfx = APDFGraphics.FromImage(NewBmp,
									APDFGraphicsType.Normal);

								m_IsDrawing = true;
								DateTime StartTime = DateTime.Now;
								Page.LoadPage(-1);
								if((Rendered = Page.Draw(Gfx, -1,
									DrawScale, 1, false, false)))
								{
									// The new bitmap is published before the old one is disposed
									// under its lock; a shared annotated reference is dropped
									// first so it is not disposed twice.
									PDFBitmapGDI OldBmp = m_PageBitmap;
									m_PageBitmap = NewBmp;
									if(OldBmp != null)
									{
										if(OldBmp == m_AnnotatedBitmap)
										{
											m_AnnotatedBitmap = null;
										}
										lock(OldBmp)
										{
											OldBmp.Dispose();
										}
									}
									m_LastAccess = System.DateTime.Now;
									m_CurrentScale = DrawScale;
									DateTime EndTime = DateTime.Now;
									// Example: a page that took 1.4 seconds from LoadPage to here
									// is written to disk; one that took 0.3 seconds is kept only
									// in memory.
									if((EndTime - StartTime).TotalSeconds > 1)
									{
										//Slow to render, so keep a copy on disk
										SaveToDisk(false);
									}
								}
								Gfx.Dispose();
								Gfx = null;
								// Only a failed draw leaves NewBmp unowned; after success it is
								// m_PageBitmap.
								if(!Rendered)
								{
									NewBmp.Dispose();
								}
							}
							if(Rendered)
							{
								// Annotations go onto a clone of the page bitmap, so the plain
								// page survives a later ClearAnnotations; Rendered then reflects
								// the annotation draw.
								Page.LoadAnnotations(false, true);
								if(Page.Annotations != null && Page.Annotations.Count > 0)
								{
									if(m_PageBitmap != null)
									{
										try
										{
											//Lock for clone;
											lock(m_PageBitmap)
											{
												NewBmp = (PDFBitmapGDI)m_PageBitmap.Clone();
											}
											Gfx = APDFGraphics.FromImage(NewBmp,
												APDFGraphicsType.Normal);

											if((Rendered = Page.DrawAnnotations(Gfx,
												Page.CropBox, DrawScale, 1)))
											{
												PDFBitmapGDI OldAnnotated = m_AnnotatedBitmap;
												m_AnnotatedBitmap = NewBmp;
												// The old annotated bitmap is disposed only if it is
												// a separate copy, never when it is the page bitmap.
												if(OldAnnotated != null && OldAnnotated != m_PageBitmap)
												{
													lock(OldAnnotated)
													{
														OldAnnotated.Dispose();
													}
												}
												m_LastAccess = System.DateTime.Now;
											}
											else
											{
												Gfx.Dispose();
												Gfx = null;
												NewBmp.Dispose();
											}
										}
										catch
										{
										}
									}
								}
								else
								{
									// With no annotations the layer shares the page bitmap object
									// and costs no extra memory.
									m_AnnotatedBitmap = m_PageBitmap;
								}
								if(Gfx != null)
								{
									Gfx.Dispose();
								}
							}
						}
					}
					finally
					{
						m_IsDrawing = false;
						if(FromCache)
						{
							Page.Document.PriorityLockExit(
								9999.8f);
						}
					}
				}
			}
			else if(m_AnnotatedBitmap == null && m_PageBitmap != null)
			{
				// This branch runs when the page bitmap is current but the annotated layer was
				// removed; only the annotations are redrawn.
				DradeZa.Page Page = m_PageSetItem.Page;
				if(Page != null)
				{
					try
					{
						if(FromCache = Page.Document.PriorityLockEnter(
							9999.8f, Page, false))
						{
							APDFGraphics Gfx = null;
							Page.LoadAnnotations(false, true);
							if(Page.Annotations.Count > 0)
							{
								PDFBitmapGDI NewBmp = null;
								lock(m_PageBitmap)
								{
									NewBmp = (PDFBitmapGDI)m_PageBitmap.Clone();
								}
								Gfx = APDFGraphics.FromImage(NewBmp,
									APDFGraphicsType.Normal);

								// Rendered becomes true only when DrawAnnotations succeeds; when
								// there are no annotations the layer is set but false is returned.
								if((Rendered = Page.DrawAnnotations(Gfx,
									Page.CropBox, DrawScale, 1)))
								{
									m_AnnotatedBitmap = NewBmp;
									m_LastAccess = System.DateTime.Now;
								}
								else
								{
									Gfx.Dispose();
									Gfx = null;
									NewBmp.Dispose();
								}
							}
							else
							{
								//Optimization - if we have no annotations, just show the main page.
								m_AnnotatedBitmap = m_PageBitmap;
							}
							if(Gfx != null)
							{
								Gfx.Dispose();
							}
						}
					}
					finally
					{
						m_IsDrawing = false;
						if(FromCache)
						{
							Page.Document.PriorityLockExit(
								9999.8f);
						}
					}
				}
			}
			// True when a page bitmap was loaded or drawn, or annotations were drawn; RenderLoop
			// then repaints the view and starts its next pass.
			return Rendered;
		}

		//************************************************************************
		internal bool IsRendered()
		{
			// Needs both layers, a planned scale, and the current scale equal to it; a cache whose
			// annotations were cleared reports false until Render rebuilds them.
			return m_AnnotatedBitmap != null && m_PageBitmap != null && m_CurrentScale == m_PlannedScale && m_PlannedScale != -1;
		}

		//************************************************************************
		internal void SaveToDisk(bool pClearMemory)
		{
			//Save this to disk
			try
			{
				if(m_PageBitmap != null)
				{
					if(pClearMemory && !string.IsNullOrEmpty(m_DiskFileName) && File.Exists(m_DiskFileName))
					{
						// When memory is to be cleared and a file already exists for this bitmap,
						// only memory is released and the file is not written again.
						ClearContents(false);
					}
					else
					{
						//Encode and save to memory
						//Get this on with the save
						MemoryStream cv = null;

						//Lock Save
						lock(m_PageBitmap)
						{
							// The scale stored with the file lets LoadFromDisk reject it when the
							// page is later planned at another size.
							m_DiskScale = m_CurrentScale;
							// Only an initial capacity guess of a quarter of the pixel count,
							// since MemoryStream grows as needed; 1000 by 800 pixels gives 200,000
							// bytes.
							int cx = m_PageBitmap.Height * m_PageBitmap.Width / 4;
							cv = new MemoryStream(cx);
							// File layout: 4 bytes of the float scale in BitConverter's byte
							// order, then the PNG data.
							byte[] cy = BitConverter.GetBytes(m_DiskScale);
							cv.Write(cy, 0, cy.Length);
							m_PageBitmap.Save(cv, PDFGraphicsTypes.PDFImageFormat.Png);
						}

						// Clearing with true deletes any earlier file and its name before the name
						// is set again below; the encoded bytes are already in the stream.
						if(pClearMemory)
						{
							ClearContents(true);
						}
						m_DiskFileName = Path.Combine(
							m_PageSetItem.PageSetBEXFile.TempPath, m_PageSetItem.TempImageFileName);
						FileStream cz = new FileStream(m_DiskFileName,
							FileMode.Create, FileAccess.Write, FileShare.Read);
						byte[] da = cv.ToArray();
						// Each byte is XORed with 0xAA; LoadFromDisk applies the same XOR, which
						// restores the bytes.
						for(int i = 0; i < da.Length; i++)
						{
							da[i] = (byte)(da[i] ^ 0xAA);
						}
						cz.Write(da, 0, da.Length);
						cz.Close();
						DiskCacheWritten = true;
					}
				}
			}
			catch(Exception e)
			{
				// Errors are reported and not rethrown, so a failed save leaves memory as it was
				// unless ClearContents already ran.
				PDFUtil.Report.Err(e);
			}
		}

		//************************************************************************
		internal bool LoadFromDisk()
		{
			try
			{
				//First, check if this is on disk and there is no file to
				//reference it
				if(m_CheckDiskCache && m_PageBitmap == null && string.IsNullOrEmpty(m_DiskFileName))
				{
					// This is the same path SaveToDisk writes, so a file left from an earlier
					// session is found.
					string Test = Path.Combine(
						m_PageSetItem.PageSetBEXFile.TempPath, m_PageSetItem.TempImageFileName);
					if(File.Exists(Test))
					{
						//See if the document is dirty too
						Document pDoc = m_PageSetItem.GetDocument(true, false, int.MaxValue);
						// A leftover file is adopted only if the document is not dirty and its
						// local file is not newer than the image; a newer document deletes the
						// image, while a null or dirty document or a missing local file leaves it
						// on disk without adopting it.
						if(pDoc != null && !pDoc.IsDirty)
						{
							//get timestamps
							string cc = pDoc.LocalFileName;
							if(File.Exists(cc))
							{
								DateTime DocTime = File.GetLastWriteTime(cc);
								DateTime PngTime = File.GetLastWriteTime(Test);
								if(DocTime <= PngTime)
								{
									//ok
									m_DiskFileName = Test;
									// -1 marks the scale as unknown until the file header is read.
									m_DiskScale = -1;
								}
								else
								{
									//Invalid, delete it
									File.Delete(Test);
									m_DiskFileName = null;
								}
							}
						}
					}
				}

				if(m_PageBitmap == null)
				{
					// The file is read only when its recorded scale matches the plan or is
					// unknown; otherwise it stays on disk for its own scale.
					if(m_DiskScale == m_PlannedScale || m_DiskScale == -1)
					{
						if(!string.IsNullOrEmpty(m_DiskFileName) && File.Exists(m_DiskFileName))
						{
							FileStream de = new FileStream(m_DiskFileName,
								FileMode.Open, FileAccess.Read, FileShare.Read);
							byte[] df = new byte[4];
							// The first 4 bytes are the scale. The rest holds the PNG data, read
							// from the start of this buffer.
							byte[] dg = new byte[de.Length - 4];
							int dh = 0;
							while(dh < 4)
							{
								dh += de.Read(df, dh, df.Length - dh);
							}
							while(dh < dg.Length)
							{
								dh += de.Read(dg, dh - 4, dg.Length - (dh - 4));
							}
							de.Close();
							for(int i = 0; i < df.Length; i++)
							{
								df[i] = (byte)(df[i] ^ 0xAA);
							}
							for(int i = 0; i < dg.Length; i++)
							{
								dg[i] = (byte)(dg[i] ^ 0xAA);
							}
							// Example: planned 0.5 with header 0.5 loads the PNG; header 0.75
							// deletes the file and resets the disk scale to 0.
							m_DiskScale = BitConverter.ToSingle(df, 0);
							MemoryStream di = new MemoryStream(dg);
							if(m_DiskScale == m_PlannedScale)
							{
								m_CurrentScale = m_DiskScale;
								di.Position = 0;
								m_PageBitmap = PDFBitmapGDI.FromStream(di);
								// -1 again means a later reload must read the scale from the file
								// header.
								m_DiskScale = -1;
								return true;							}
							else
							{
								File.Delete(m_DiskFileName);
								m_DiskFileName = null;
								m_DiskScale = 0;
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			finally
			{
				m_CheckDiskCache = false;
			}
			return false;
		}

		//************************************************************************
		public int CompareTo(PageSetItemImageCache other)
		{
			//Null does not exist
			if(m_PageBitmap == null)
			{
				if(other.m_PageBitmap == null)
				{
					return 0;
				}
				return -1;
			}
			if(other.m_PageBitmap == null)
			{
				return 1;
			}
			// Multiplying by -1 puts the most recently accessed cache first, so ReleaseMemory
			// releases from the end of the sorted list.
			return m_LastAccess.CompareTo(other.m_LastAccess) * - 1; //Reverse of how we want it.
		}

		//************************************************************************
		public override string ToString()
		{
			return m_LastAccess.Ticks.ToString();
		}

		//************************************************************************
		internal int GetMemorySize()
		{
			int cc = 0;
			if(m_PageBitmap != null)
			{
				//Lock Calclulating size;
				lock(m_PageBitmap)
				{
					Core.Graphics.BBSize cd = m_PageBitmap.Size;
					// Counts 4 bytes per pixel, plus as much again when the annotated layer is a
					// separate copy; 1000 by 800 pixels gives 3,200,000 bytes, or 6,400,000 with a
					// copy.
					cc = cd.Width * cd.Height * 4;
					if(m_AnnotatedBitmap != m_PageBitmap)
					{
						cd = m_PageBitmap.Size;
						cc += cd.Width * cd.Height * 4;
					}
				}
			}
			return cc;
		}

		//************************************************************************
		internal bool IsIdle()
		{
			// Idle means more than 2 seconds since the last access; ReleaseMemory only considers
			// idle caches.
			return (DateTime.Now - m_LastAccess).TotalSeconds > 2;
		}
	}
}
