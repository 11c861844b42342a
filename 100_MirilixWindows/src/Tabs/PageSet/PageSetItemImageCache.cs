/*
 * Keeps a page's rendered preview in memory, with an option to spill it to a temp file. The cache
 * is set up and painted from outside: UpdateScale records the wanted scale and size,
 * TryBuildCachedImage renders or reloads the bitmaps, and DrawImage paints whatever is ready. Two
 * bitmaps are kept: page content without annotations, and a copy of it with annotations drawn on
 * top. The content bitmap can be written to and read back from a file through CompressContentsBmp
 * and UnCompressContentsBmp. Building, clearing and painting coordinate by locking on the bitmap
 * objects themselves, and a cancellation token source is replaced whenever an in-progress render
 * is cancelled.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using System.IO;
using DradeZa;
using DradeZa.PDFGraphics;
using DradeZa.Dependencies;
using DradeZa.Util;

using Mirilix.Core.Application.Rendering.RenderServices;
using DradeZa.PDFGraphics.Rendering;


namespace Mirilix.Windows.Tabs.PageSet
{
	/// <summary>
	/// Instances sort by CompareTo: caches without content come first, then those with content from
	/// the newest draw time to the oldest.
	/// </summary>
	public class PageSetItemImageCache : IComparable<PageSetItemImageCache>
	{
		/// <summary>
		/// 100 * 1024 * 1024 = 104,857,600 bytes.
		/// </summary>
		internal const long MAXIMUM_CACHE_SIZE = 100 * 1024 * 1024; //100 MB
		/// <summary>
		/// Set to true by CompressContentsBmp after each file write.
		/// </summary>
		internal static bool CHECK_CACHE_LIMITS = false;

		const float DRAW_ID = 9999.8F;

		/// <summary>
		/// Seconds used by CheckLastDrawTimeLimit.
		/// </summary>
		const double LAST_DRAW_TIME_LIMIT = 2.0;
		private PageSetItem m_oPageSetItem;
		/// <summary>
		/// Scale of the bitmap actually held; -1 means nothing is built.
		/// </summary>
		private float m_fPageImageScale;
		/// <summary>
		/// Scale most recently asked for through UpdateScale; -1 means none yet.
		/// </summary>
		private float m_fPageImageScaleUpdate;

		private Size m_oPageBmpSize;

		private DateTime m_dDrawTimeStamp;

		private Bitmap m_oPageContentBmp;
		/// <summary>
		/// May be null, or may refer to the same object as m_oPageContentBmp, so disposal code
		/// checks for that first.
		/// </summary>
		private Bitmap m_oPageWithAnnotsBmp;
		private float m_fPageContentCompressedScale;
		private string m_sPageContentCompressedFileName;
		private bool m_bDrawing;

		private CancellationTokenSource m_oCancellationTokenSource;

		private bool m_bCheckForCachedImage;

		public PageSetItemImageCache(PageSetItem pPageSetItem)
		{
			m_oPageSetItem = pPageSetItem;
			m_fPageImageScale = -1.0f;
			m_fPageImageScaleUpdate = -1.0f;
			m_oPageBmpSize = Size.Empty;
			m_dDrawTimeStamp = DateTime.MinValue;
			m_oPageContentBmp = null;
			m_oPageWithAnnotsBmp = null;
			m_sPageContentCompressedFileName = null;
			m_bCheckForCachedImage = true;

			m_oCancellationTokenSource = new CancellationTokenSource();
		}

		/// <summary>
		/// Frees the bitmaps but keeps any temp file and its name.
		/// </summary>
		~PageSetItemImageCache()
		{	
			ClearContents(false);
		}

		public void ClearContents(bool pDeleteFile)
		{
			if (null != m_oPageContentBmp)
			{
				lock (m_oPageContentBmp)
				{
					// When both fields share one bitmap, the annotation field is nulled so the
					// second disposal below does not run on the same object.
					if ((m_oPageContentBmp == m_oPageWithAnnotsBmp))
					{
						m_oPageWithAnnotsBmp = null;
					}
					m_oPageContentBmp.Dispose();
					m_oPageContentBmp = null;
					m_fPageImageScale = -1.0f;
				}				
			}
			if (null != m_oPageWithAnnotsBmp)
			{
				m_oPageWithAnnotsBmp.Dispose();
			}
			m_oPageWithAnnotsBmp = null;

			try
			{
				// File errors are swallowed. A kept file keeps its name, so a cache cleared from
				// memory reloads from it.
				if (pDeleteFile && 
					!string.IsNullOrEmpty(m_sPageContentCompressedFileName) &&
					File.Exists(m_sPageContentCompressedFileName))
				{					
					File.Delete(m_sPageContentCompressedFileName);
				}
				if (pDeleteFile)
					m_sPageContentCompressedFileName = null;
			}
			catch { }
		}

		public void ClearAnnotations()
		{
			// The shared-object check leaves the content bitmap alive when both fields refer to
			// it.
			if ((null != m_oPageWithAnnotsBmp) && (m_oPageContentBmp != m_oPageWithAnnotsBmp))
			{
				m_oPageWithAnnotsBmp.Dispose();
			}
			m_oPageWithAnnotsBmp = null;
		}

		/// <summary>
		/// Exact float equality on both the held scale and the requested scale.
		/// </summary>
		internal bool CheckScales(PageSetItemImageCache pSource)
		{
			return (this.m_fPageImageScaleUpdate == pSource.m_fPageImageScaleUpdate) && (this.m_fPageImageScale == pSource.m_fPageImageScale);
		}

		public float Scale
		{
			get {return m_fPageImageScale;}
		}

		public Rectangle ImageBounds
		{
			get
			{
				return new Rectangle(new Point(0, 0), m_oPageBmpSize);
			}
		}

		/// <summary>
		/// Only records the target scale; nothing is rendered until TryBuildCachedImage runs.
		/// </summary>
		public void UpdateScale(PageSetItem pPageSetItem, float pScale, Size pPageBmpSize)
		{
			this.m_oPageSetItem = pPageSetItem;
			if (this.m_fPageImageScaleUpdate != pScale)
			{
				// A render already running at the old scale is cancelled, and a new source is made
				// so later requests do not inherit the cancelled token.
				if (m_bDrawing)
				{
					this.m_oCancellationTokenSource?.Cancel();
					this.m_oCancellationTokenSource = new CancellationTokenSource();
				}
			}

			this.m_fPageImageScaleUpdate = pScale;
			this.m_oPageBmpSize = pPageBmpSize;

		}

		internal void UpdateParent(PageSetItem pPageSetItem)
		{
			this.m_oPageSetItem = pPageSetItem;
		}

		/// <summary>
		/// Paint never waits on a build: if another thread holds the bitmap's lock, or the content
		/// was cleared, an AliceBlue placeholder is drawn instead.
		/// </summary>
		internal void DrawImage(Graphics pGraphics, Rectangle pPageImageBox)
		{
			m_dDrawTimeStamp = DateTime.Now;
			// The annotated image is preferred, and the plain content is used as a fallback.
			Bitmap result = m_oPageWithAnnotsBmp != null ? m_oPageWithAnnotsBmp : m_oPageContentBmp;

			// This might happen if the draw time is extended enough and re-launched for another annot-less cached image.
			// If this happens, just draw AliceBlue and wait for the recache.
			if (result is null)
			{
				pGraphics.FillRectangle(Brushes.AliceBlue, pPageImageBox);
				return;
			}

			bool lockTaken = false;
			try
			{
				// The content check covers a ClearContents that ran between picking result and
				// taking the lock.
				if ((lockTaken = Monitor.TryEnter(result)) && m_oPageContentBmp != null)
				{
					pGraphics.DrawImage(result, pPageImageBox);
				}
				else
				{
					pGraphics.FillRectangle(Brushes.AliceBlue, pPageImageBox);
				}
			}
			finally
			{
				if (lockTaken) Monitor.Exit(result);
			}
		}

		/// <summary>
		/// Work runs on the calling thread, and the returned task is already complete. The result
		/// is true only when the last render step or the file reload succeeded.
		/// </summary>
		internal Task<bool> TryBuildCachedImage()
		{
			bool generate = false;

			float now_scale = m_fPageImageScaleUpdate;

			IPDFGraphicsFactory gfact = PDFFactory.Worker.GetActiveGraphicsFactory();

			// First branch: the requested scale differs from the held one, so content and
			// annotations are rebuilt. Otherwise, only missing annotations are drawn.
			if ((now_scale != -1.0f) && (now_scale != m_fPageImageScale))
			{
				if (!this.m_oPageSetItem.IsDocumentOpened())
				{
					return Task.FromResult(false);
				}

				var page = m_oPageSetItem.Page;

				if (page != null && !page.Document.IsBusy)
				{
					try
					{
						Bitmap new_bmp = null;
						// If the file reload succeeds, m_fPageImageScale already equals now_scale,
						// so the content render below is skipped and only the annotation pass
						// runs.
						generate = UnCompressContentsBmp();				
						if ((now_scale != m_fPageImageScale) || m_oPageContentBmp == null)
						{
							new_bmp = new Bitmap(m_oPageBmpSize.Width, m_oPageBmpSize.Height, PixelFormat.Format32bppArgb);
							this.m_bDrawing = true;
							var nowTime = DateTime.Now;
							
							// First pass: page content only, with annotations off, rendered at the
							// requested scale into a fresh 32-bit ARGB bitmap.
							new_bmp.AsPDFGraphics(gfact, g =>
							{
								var request = new RenderServiceRequest(page)
								{
									Graphics = g,
									Scale = now_scale,
									DrawParams = new DrawParams() { DrawAnnotations = false }
								}
								.MergeCancellationToken(m_oCancellationTokenSource.Token);

								var response = Revu.Application.RenderService.ProcessRenderRequest(request);
								// A DrawResult of 0 counts as success; any other value, including
								// a cancellation, discards the new bitmap.
								generate = (response.DrawResult == 0);
							});

							if (generate)
							{
								// The new bitmap is swapped in before the old one is disposed
								// under its lock, so a DrawImage holding that lock finishes first.
								Bitmap old_bmp = m_oPageContentBmp;
								m_oPageContentBmp = new_bmp;
								if (old_bmp != null)
								{
									if (old_bmp == m_oPageWithAnnotsBmp)
									{
										m_oPageWithAnnotsBmp = null;
									}
									lock (old_bmp)
									{
										old_bmp.Dispose();
									}
								}
								m_dDrawTimeStamp = DateTime.Now;
								m_fPageImageScale = now_scale;
								var drawTime = DateTime.Now - nowTime;
								// Content that took more than one second to render is also written
								// to a file. It stays in memory, so a later reload can skip the
								// slow render.
								if (drawTime.TotalSeconds > 1.0)
								{
									this.CompressContentsBmp(false);
								}
							}
							else
							{
								new_bmp.Dispose();
							}
						}
						// Second pass: a clone of the content gets annotations drawn on top. The
						// page itself is not drawn, and drawing is clipped to the crop box.
						if (generate)
						{
							lock (m_oPageContentBmp)
							{
								new_bmp = (Bitmap)m_oPageContentBmp.Clone();
							}

							new_bmp.AsPDFGraphics(gfact, g =>
							{
								var request = new RenderServiceRequest(page)
								{
									Graphics = g,
									Scale = now_scale,
									ClipRect = page.CropBox,
									DrawParams = new DrawParams() { DrawPage = false }
								}
								.MergeCancellationToken(m_oCancellationTokenSource.Token);

								var response = Revu.Application.RenderService.ProcessRenderRequest(request);
								generate = (response.DrawResult == 0);
							});

							if (generate)
							{
								Bitmap old_annots = m_oPageWithAnnotsBmp;
								m_oPageWithAnnotsBmp = new_bmp;
								// The old annotated bitmap is not disposed when it is the same
								// object as the current content.
								if (old_annots != null && old_annots != m_oPageContentBmp)
								{
									lock (old_annots)
									{
										old_annots.Dispose();
									}
								}
								m_dDrawTimeStamp = DateTime.Now;
							}
							else
							{
								new_bmp.Dispose();
							}
						}
					}
					finally
					{
						this.m_bDrawing = false;					
					}
				}

			}
			else if (m_oPageWithAnnotsBmp == null && m_oPageContentBmp != null)
			{
				// Scale is unchanged, but annotations are missing, for example after
				// ClearAnnotations. Only the annotation layer is redrawn over a clone of the
				// content.
				var page = m_oPageSetItem.Page;
				if (page != null)
				{
					try
					{
						Bitmap new_bmp = null;
						lock (m_oPageContentBmp)
						{
							new_bmp = (Bitmap)m_oPageContentBmp.Clone();
						}

						new_bmp.AsPDFGraphics(gfact, g =>
						{
							var request = new RenderServiceRequest(page)
							{
								Graphics = g,
								Scale = now_scale,
								ClipRect = page.CropBox,
								DrawParams = new DrawParams() { DrawPage = false }
							}
							.MergeCancellationToken(m_oCancellationTokenSource.Token);

							var response = Revu.Application.RenderService.ProcessRenderRequest(request);
							generate = (response.DrawResult == 0);
						});

						if (generate)
						{
							m_oPageWithAnnotsBmp = new_bmp;
							m_dDrawTimeStamp = DateTime.Now;
						}
						else
						{
							new_bmp.Dispose();
						}
					}
					finally
					{
						this.m_bDrawing = false;
					}
				}
			}
			return Task.FromResult(generate);
		}

		/// <summary>
		/// True only when both bitmaps exist and match a real requested scale.
		/// </summary>
		internal bool HasCachedImage()
		{
			return (m_oPageWithAnnotsBmp != null) &&
				(m_oPageContentBmp != null) &&
				(m_fPageImageScale == m_fPageImageScaleUpdate) &&
				(m_fPageImageScaleUpdate != -1.0f);
		}

		/// <summary>
		/// File layout: 4 bytes of float scale, then the PNG, with every byte XORed with 0xaa.
		/// When releasing from memory, a file that already exists is kept and only memory is freed.
		/// </summary>
		internal void CompressContentsBmp(bool pReleaseFromMemory)
		{
			try
			{
				if (m_oPageContentBmp != null)
				{
					// When releasing from memory and a file already exists, nothing is rewritten.
					if (pReleaseFromMemory &&
						!string.IsNullOrEmpty(m_sPageContentCompressedFileName) &&
						File.Exists(m_sPageContentCompressedFileName))
					{
						this.ClearContents(false);
						return;
					}

					MemoryStream comp_ms = null;
					lock (m_oPageContentBmp)
					{
						m_fPageContentCompressedScale = m_fPageImageScale;

						// The initial capacity is only a size guess. For example, 800x600 gives
						// 120,000 bytes, and the stream grows if needed.
						comp_ms = new MemoryStream(m_oPageContentBmp.Height * m_oPageContentBmp.Width / 4);
						byte[] scale_ba = BitConverter.GetBytes(m_fPageContentCompressedScale);
						comp_ms.Write(scale_ba, 0, scale_ba.Length);

						this.m_oPageContentBmp.Save(comp_ms, ImageFormat.Png);
					}
					// Clearing with deletion nulls the old file name before the new name is set
					// below.
					if (pReleaseFromMemory)
					{
						this.ClearContents(true);
					}

					this.m_sPageContentCompressedFileName = Path.Combine(this.m_oPageSetItem.PageSetBEXFile.TempPath,
						m_oPageSetItem.TempImageFileName);

					var dir = Path.GetDirectoryName(this.m_sPageContentCompressedFileName);
					if (dir != null && !Directory.Exists(dir))
					{
						Directory.CreateDirectory(dir);
					}

					FileStream fsout = new FileStream(this.m_sPageContentCompressedFileName, FileMode.Create, FileAccess.Write, FileShare.Read);
					byte[] comp_bytes = comp_ms.ToArray();
					// The whole buffer, scale header included, is XORed with 0xaa before writing,
					// which matches the reversal in UnCompressContentsBmp.
					for (int i = 0; i < comp_bytes.Length; i++)
						comp_bytes[i] = (byte)(comp_bytes[i] ^ 0xaa);
					fsout.Write(comp_bytes, 0, comp_bytes.Length);
					fsout.Close();

					CHECK_CACHE_LIMITS = true;
				}
			}
			catch (Exception err)
			{
				PDFUtil.Report.Err(err);
			}
		}

		internal bool UnCompressContentsBmp()
		{
			try
			{
				// Runs only on the first call, because the finally block clears
				// m_bCheckForCachedImage. It looks for a file already at this item's temp path.
				if (m_bCheckForCachedImage && (m_oPageContentBmp == null) && string.IsNullOrEmpty(m_sPageContentCompressedFileName))
				{
					string sContent_Name = Path.Combine(
						m_oPageSetItem.PageSetBEXFile.TempPath,
						m_oPageSetItem.TempImageFileName);
					if (File.Exists(sContent_Name))
					{
						Document doc = m_oPageSetItem.GetDocument(true, false, int.MaxValue);
						if (doc != null && !doc.IsDirty)
						{
							string sDoc_Name = doc.LocalFileName;
							if (File.Exists(sDoc_Name))
							{
								DateTime doc_time = File.GetLastWriteTime(sDoc_Name);
								DateTime content_time = File.GetLastWriteTime(sContent_Name);
								// The file is reused only when the document is not dirty and its
								// file is no newer than the cache file. Otherwise the cache file
								// is deleted as out of date.
								if (doc_time <= content_time)
								{
									this.m_sPageContentCompressedFileName = sContent_Name;
									// -1 marks the file's scale as unknown until its header is
									// read.
									this.m_fPageContentCompressedScale = -1.0f;
								}
								else
								{
									File.Delete(sContent_Name);
									this.m_sPageContentCompressedFileName = null;
								}
							}
						}
					}
				}

				if (m_oPageContentBmp == null)
				{
					// The file is opened only when its scale is unknown or equals the requested
					// scale.
					if (m_fPageContentCompressedScale == m_fPageImageScaleUpdate || m_fPageContentCompressedScale == -1.0f)
					{
						if (!string.IsNullOrEmpty(m_sPageContentCompressedFileName) &&
							File.Exists(m_sPageContentCompressedFileName))
						{
							FileStream fsin = new FileStream(m_sPageContentCompressedFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
							byte[] size_bytes = new byte[4];
							// The file size minus the 4-byte scale header gives the payload
							// length.
							byte[] comp_bytes = new byte[fsin.Length - 4];

							int offset = 0;
							while (offset < 4)
								offset += fsin.Read(size_bytes, offset, size_bytes.Length - offset);
							while (offset < comp_bytes.Length)
								offset += fsin.Read(comp_bytes, offset - 4, comp_bytes.Length - (offset - 4));

							fsin.Close();

							for (int i = 0; i < size_bytes.Length; i++)
								size_bytes[i] = (byte)(size_bytes[i] ^ 0xaa);
							for (int i = 0; i < comp_bytes.Length; i++)
								comp_bytes[i] = (byte)(comp_bytes[i] ^ 0xaa);
							m_fPageContentCompressedScale = BitConverter.ToSingle(size_bytes, 0);
							MemoryStream comp_ms = new MemoryStream(comp_bytes);
							// A bitmap is loaded only when the stored scale exactly matches the
							// requested one. In that case the method returns true and
							// TryBuildCachedImage skips rendering.
							if (m_fPageContentCompressedScale == m_fPageImageScaleUpdate)
							{
								this.m_fPageImageScale = m_fPageContentCompressedScale;
								// The scale header was read separately, so decoding starts at
								// the beginning of the payload.
								comp_ms.Position = 0;
								this.m_oPageContentBmp = Image.FromStream(comp_ms) as Bitmap;
								this.m_fPageContentCompressedScale = -1.0f;
								return true;
							}
							else
							{
								// A file at another scale is deleted. With the name now null,
								// later calls find nothing to load.
								File.Delete(this.m_sPageContentCompressedFileName);
								this.m_sPageContentCompressedFileName = null;
								this.m_fPageContentCompressedScale = 0;
							}
						}
					}
				}
			}
			catch (Exception err)
			{
				PDFUtil.Report.Err(err);
			}
			finally
			{
				this.m_bCheckForCachedImage = false;
			}
			return false;
		}

		/// <summary>
		/// Sorting with this comparer puts empty caches first, so ordering by content and recency
		/// needs no extra key.
		/// </summary>
		public int CompareTo(PageSetItemImageCache other)
		{
			if (m_oPageContentBmp == null)
			{
				if (other.m_oPageContentBmp != null)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
			else
			{
				if (other.m_oPageContentBmp != null)
				{
					// Negated so that a more recent timestamp sorts earlier.
					return m_dDrawTimeStamp.CompareTo(other.m_dDrawTimeStamp) * -1;
				}
				else
				{
					return 1;
				}
			}
		}

		public override string ToString()
		{
			return m_dDrawTimeStamp.Ticks.ToString();
		}

		/// <summary>
		/// Counts 4 bytes per pixel. For example, 1000x800 gives 3,200,000 bytes.
		/// </summary>
		internal int GetTotalMemory()
		{
			int total = 0;
			if (this.m_oPageContentBmp != null)
			{
				lock (this.m_oPageContentBmp)
				{
					var size = m_oPageContentBmp.Size;
					total = size.Width * size.Height * 4;
					// A second equal-sized bitmap is counted unless the annotation field refers to
					// the same object as the content bitmap.
					if (this.m_oPageWithAnnotsBmp != this.m_oPageContentBmp)
					{
						size = m_oPageContentBmp.Size;
						total += size.Width * size.Height * 4;
					}
				}
			}
			return total;
		}

		/// <summary>
		/// DrawImage and successful builds both refresh the timestamp, so this is true only after
		/// more than 2 seconds with neither.
		/// </summary>
		internal bool CheckLastDrawTimeLimit()
		{
			TimeSpan ts = DateTime.Now - m_dDrawTimeStamp;
			return (ts.TotalSeconds > LAST_DRAW_TIME_LIMIT);
		}
	}
}
