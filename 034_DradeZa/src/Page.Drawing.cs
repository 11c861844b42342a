using System;
using System.Collections.Generic;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa
{
	/// <summary>
	/// Direct drawing of a page onto a graphics target, the cancelling of that draw, and the
	/// page images cached for quick redraws (thumbnails, previews, interactive buffers).
	/// </summary>
	public partial class Page
	{
		#region Fields

		// Held for the whole of a draw; unloading the page waits on the same object.
		private readonly object m_oDrawLock = new object();
		// Cancelled by AbortDrawing; a fresh source is made by ResetAbortDrawing.
		private CancellationTokenSource m_oDrawCancel = new CancellationTokenSource();

		private readonly object m_oCachedImageLock = new object();
		private readonly Dictionary<PageCachedImageType, CachedPDFBitmap> m_dicCachedImages = new Dictionary<PageCachedImageType, CachedPDFBitmap>();
		private DateTime m_dtThumbnailDate = DateTime.MinValue;

		private bool m_bHasTransparency;
		private bool m_bEnableBlending;
		private bool m_bHasGSSMask;

		#endregion

		#region Properties

		/// <summary>
		/// Locked while the page draws; take it to keep a draw from starting (for example while
		/// unloading the page).
		/// </summary>
		public object SyncRoot
		{
			get { return m_oDrawLock; }
		}

		/// <summary>
		/// True when the content or the markups drawn last compose with transparency.
		/// </summary>
		public bool HasTransparency
		{
			get { return m_bHasTransparency; }
		}

		/// <summary>
		/// True when the content or the markups drawn last use blend modes.
		/// </summary>
		public bool EnableBlending
		{
			get { return m_bEnableBlending; }
		}

		/// <summary>
		/// True when the content or the markups drawn last use soft masks.
		/// </summary>
		public bool HasGSSMask
		{
			get { return m_bHasGSSMask; }
		}

		/// <summary>
		/// Pixel size of the cached thumbnail, empty when there is none.
		/// </summary>
		public BBSize ThumbnailSize
		{
			get
			{
				lock (m_oCachedImageLock)
				{
					CachedPDFBitmap thumb;
					if (m_dicCachedImages.TryGetValue(PageCachedImageType.Thumb, out thumb))
					{
						return new BBSize(thumb.Bitmap.Width, thumb.Bitmap.Height);
					}
					return BBSize.Empty;
				}
			}
		}

		/// <summary>
		/// When the cached thumbnail was made; DateTime.MinValue when there is none.
		/// </summary>
		public DateTime ThumbnailDate
		{
			get { return m_dtThumbnailDate; }
		}

		#endregion

		#region Rendering

		/// <summary>
		/// Stops the draw in progress at its next checkpoint.
		/// </summary>
		/// <param name="pAbortLoad">true for the loading of the page to quit as well</param>
		public void AbortDrawing(bool pAbortLoad)
		{
			AbortDrawing(pAbortLoad, false);
		}

		/// <summary>
		/// Stops the draw in progress at its next checkpoint.
		/// </summary>
		/// <param name="pAbortLoad">true for the loading of the page to quit as well</param>
		/// <param name="pAbortTextLoad">true for the text extraction of the page to quit as well</param>
		public void AbortDrawing(bool pAbortLoad, bool pAbortTextLoad)
		{
			m_oDrawCancel.Cancel();
			if (pAbortLoad || pAbortTextLoad)
			{
				AbortLoadText();
			}
		}

		/// <summary>
		/// Clears an abort so the next draw can run. Never blocks: while a draw holds the page on
		/// another thread nothing is reset and false is returned.
		/// </summary>
		/// <returns>true if the reset happened</returns>
		public bool ResetAbortDrawing()
		{
			if (Monitor.TryEnter(m_oDrawLock))
			{
				try
				{
					if (m_oDrawCancel.IsCancellationRequested)
					{
						m_oDrawCancel = new CancellationTokenSource();
					}
					return true;
				}
				finally
				{
					Monitor.Exit(m_oDrawLock);
				}
			}
			return false;
		}

		/// <summary>
		/// True once AbortDrawing was called, until ResetAbortDrawing or the next draw clears it.
		/// </summary>
		public bool IsDrawingAborted()
		{
			return m_oDrawCancel.IsCancellationRequested;
		}

		/// <summary>
		/// Loads the markups of the page.
		/// </summary>
		public void LoadAnnotations(bool pAnnotsRebuild)
		{
			LoadAnnotations(pAnnotsRebuild, true);
		}

		/// <summary>
		/// Loads the markups of the page.
		/// </summary>
		public void LoadAnnotations(bool pAnnotsRebuild, bool pBuildReplyStructure)
		{
			m_oAnnotations.Load(pAnnotsRebuild, pBuildReplyStructure);
		}

		public bool Draw(APDFGraphics g, int pProgressID, float pScale, float pBaseScale, bool pDrawAnnotations, bool pDimPage)
		{
			DrawParams drawParams = DrawParams.Page(pDimPage, false, false);
			// An empty rectangle means the whole page.
			return Draw(g, BBRectangleF.Empty, pProgressID, 0, pScale, pBaseScale, true, pDrawAnnotations, false, false, drawParams, false);
		}

		/// <summary>
		/// Draws the page content alone (the markups are drawn apart, see DrawAnnotations).
		/// pHighQuality draws images with bicubic instead of bilinear interpolation.
		/// </summary>
		public bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pHighQuality, bool pDimPage)
		{
			DrawParams drawParams = DrawParams.Page(pDimPage, false, false);
			PDFInterpolationMode interpolation = g.InterpolationMode;
			g.InterpolationMode = pHighQuality ? PDFInterpolationMode.HighQualityBicubic : PDFInterpolationMode.Bilinear;
			try
			{
				return Draw(g, pRectangle, pProgressID, pDocRotation, pScale, pBaseScale, true, false, false, false, drawParams, false);
			}
			finally
			{
				g.InterpolationMode = interpolation;
			}
		}

		public bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawAnnotations, bool pDimPage, bool pNoClip)
		{
			DrawParams drawParams = DrawParams.Page(pDimPage, pNoClip, false);
			return Draw(g, pRectangle, pProgressID, pDocRotation, pScale, pBaseScale, true, pDrawAnnotations, false, false, drawParams, false);
		}

		/// <summary>
		/// Draws this page in its current state: it is loaded, its content parsed and drawn with
		/// its markups, text selection and spaces as asked, through the page draw info.
		/// </summary>
		/// <returns>false if the page is still loading, the draw was aborted or failed</returns>
		public bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawPage, bool pDrawAnnotations, bool pOverrideDrawPopups, bool pDrawTextSelection, DrawParams pDrawParams, bool pDrawSpaces)
		{
			lock (m_oDrawLock)
			{
				// An abort asked for before this draw does not stop it.
				ResetAbortDrawing();
				CancellationToken cancel = m_oDrawCancel.Token;

				pDrawParams.DocRotation = pDocRotation;
				pDrawParams.DrawPage = pDrawPage;
				pDrawParams.DrawAnnotations = pDrawAnnotations;
				pDrawParams.OverrideDrawPopups = pOverrideDrawPopups;
				pDrawParams.DrawTextSelection = pDrawTextSelection;
				pDrawParams.DrawSpaces = pDrawSpaces;
				// Markups dim by their own state (filtered or moving), not by the page's dimming.
				pDrawParams.AnnotationDimInfo = new AnnotationStateDimInfo();

				LoadPage(pProgressID);

				// A printing graphics always takes the markups, so form widgets can still print.
				bool drawAnnotations = pDrawAnnotations || g.IsPrinting;
				if (drawAnnotations)
				{
					LoadAnnotations(false);
				}

				var contents = new List<PDFContent>();
				try
				{
					var content = new PDFContent(new CoreImageCache());
					contents.Add(content);
					if (pDrawPage && PageContentStream != null
						&& !new PDFContentParse(PageContentStream).ParsePage(content, null, BBRectangleF.Scale(CropBox, 1 / UserUnit), cancel))
					{
						return false;
					}

					PageDrawInfo pdi = GetPageDrawInfo(content);
					if (pdi == null)
					{
						return false;
					}
					if (drawAnnotations)
					{
						pdi.AnnotationsDrawInfo = GetPageAnnotationsDrawInfo(pdi, g.PDFGraphicsFactory, contents, cancel);
					}

					if (pDrawPage)
					{
						KeepContentFlags(pdi);
					}

					return pdi.DrawWithResult(g, pRectangle, cancel, pProgressID, pScale, pBaseScale, pDrawParams) == DrawResult.Success;
				}
				finally
				{
					foreach (PDFContent content in contents)
					{
						content.Dispose();
					}
				}
			}
		}

		public bool DrawAnnotations(APDFGraphics g, BBRectangleF pRectangle, float pScale, float pBaseScale)
		{
			// A progress ID of -1 and no document rotation.
			return DrawAnnotations(g, pRectangle, -1, 0, pScale, pBaseScale);
		}

		public bool DrawAnnotations(APDFGraphics g, BBRectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale)
		{
			DrawParams drawParams = DrawParams.Page(false, false, false);
			return Draw(g, pRectangle, pProgressID, pDocRotation, pScale, pBaseScale, false, true, false, false, drawParams, false);
		}

		public bool DrawAnnotationsAndTextSelection(APDFGraphics g, BBRectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawSpaces)
		{
			DrawParams drawParams = DrawParams.Page(false, false, false);
			return Draw(g, pRectangle, pProgressID, pDocRotation, pScale, pBaseScale, false, true, false, true, drawParams, pDrawSpaces);
		}

		/// <summary>
		/// The draw infos of the page's markups and pop-ups; their parsed appearance contents are
		/// added to pContents.
		/// </summary>
		private PageAnnotationsDrawInfo GetPageAnnotationsDrawInfo(PageDrawInfo pPageInfo, IPDFGraphicsFactory pFactory, List<PDFContent> pContents, CancellationToken cancel)
		{
			return new PageAnnotationsDrawInfo
			{
				AnnotationsToDraw = GetAnnotationDrawInfos(m_oAnnotations.AnnotationsWithRemote, pPageInfo, pFactory, pContents, cancel),
				PopupsToDraw = GetAnnotationDrawInfos(m_oAnnotations.PopupsWithRemote, pPageInfo, pFactory, pContents, cancel),
			};
		}

		/// <summary>
		/// Keeps the transparency and soft-mask flags of the content drawn last.
		/// </summary>
		private void KeepContentFlags(PageDrawInfo pPageInfo)
		{
			m_bHasTransparency = pPageInfo.HasTransparency;
			m_bEnableBlending = pPageInfo.EnableBlending;
			m_bHasGSSMask = pPageInfo.HasGSSMask;
		}

		/// <summary>
		/// The draw info of each markup: drawn from its appearance stream when it has one, else
		/// by its own renderer. The parsed appearance contents are added to pContents.
		/// </summary>
		internal static List<AnnotationDrawInfo> GetAnnotationDrawInfos(IEnumerable<Annotation> pAnnotations, PageDrawInfo pPageInfo, IPDFGraphicsFactory pFactory, List<PDFContent> pContents, CancellationToken cancel)
		{
			var infos = new List<AnnotationDrawInfo>();
			foreach (Annotation annotation in pAnnotations)
			{
				infos.Add(annotation.GetAnnotationDrawInfo(pPageInfo, pFactory, GetAnnotationRenderer(annotation, pFactory, pContents, cancel)));
			}
			return infos;
		}

		internal static IAnnotationRenderer GetAnnotationRenderer(Annotation pAnnotation, IPDFGraphicsFactory pFactory, List<PDFContent> pContents, CancellationToken cancel)
		{
			AppearanceStream appearance = pAnnotation.GetAppearanceStream();
			if (appearance != null)
			{
				var content = new PDFContent(new CoreImageCache());
				pContents.Add(content);
				pAnnotation.ParseAppearanceStream(new PDFContentParse(appearance.BaseStream), content, appearance.FormObject, cancel);
				return new AppearanceStreamRender(content, appearance.AAMatrix, pAnnotation.Rect);
			}
			return new NoApStreamRender(pAnnotation.GetNoApStreamRenderer(pFactory, new CoreImageCache(), null));
		}

		/// <summary>
		/// Dims the markups that are filtered out or being moved, unless
		/// Annotation.FORCE_NODIMMING is set.
		/// </summary>
		private class AnnotationStateDimInfo : IAnnotationDimInfo
		{
			public bool AnnotationIsDimmed(Annotation pAnnotation)
			{
				return (pAnnotation.Filtered || pAnnotation.Moving) && !Annotation.FORCE_NODIMMING;
			}

			public float AnnotationDimFactor(Annotation pAnnotation)
			{
				return APreferences.Keg.MarkupDimFraction;
			}
		}

		#endregion

		#region Cached Images

		// The thumbnail and the page image go by two names each.
		private static PageCachedImageType CachedImageKey(PageCachedImageType pPageCachedImageType)
		{
			switch (pPageCachedImageType)
			{
				case PageCachedImageType.Thumbnail:
					return PageCachedImageType.Thumb;
				case PageCachedImageType.PageImage:
					return PageCachedImageType.Page;
			}
			return pPageCachedImageType;
		}

		/// <summary>
		/// Draws the page into a cached image of at most pSize pixels a side (thumbnails and page
		/// images for quick redraws).
		/// </summary>
		/// <param name="pSize">Max dimension size</param>
		/// <param name="pRotation">Page Rotation</param>
		/// <param name="pPageCachedImageType">Cache Type</param>
		/// <returns>Success</returns>
		public bool BuildCachedImage(int pSize, int pRotation, PageCachedImageType pPageCachedImageType)
		{
			// If a draw holds the page the build is skipped rather than waited for.
			if (!Monitor.TryEnter(m_oDrawLock))
			{
				return false;
			}
			try
			{
				float w = Width;
				float h = Height;
				if ((pRotation % 180) != 0)
				{
					float s = w;
					w = h;
					h = s;
				}
				if ((h == 0.0f) || (w == 0.0f))
				{
					return false;
				}
				float wr = (float)pSize / w;
				float hr = (float)pSize / h;
				float r = wr > hr ? hr : wr;
				// lets not get carried away 1 / 8
				if (r < 0.125f)
				{
					r = 0.125f;
				}
				// A cached image within 0.003 of the wanted scale (or finer) is kept.
				if (HasCachedImage(pPageCachedImageType) && (r - GetCachedImageScale(pPageCachedImageType)) <= 0.003f)
				{
					return true;
				}
				// An abort request is consumed here: the build returns false without drawing.
				if (IsDrawingAborted())
				{
					ResetAbortDrawing();
					return false;
				}

				APDFGraphicsType type = CachedImageKey(pPageCachedImageType) == PageCachedImageType.Thumb ? APDFGraphicsType.Thumbnail : APDFGraphicsType.Normal;
				using (IRenderSurface surface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface((int)Math.Ceiling(w * r), (int)Math.Ceiling(h * r)))
				{
					bool drawn;
					using (APDFGraphics cGraphics = APDFGraphics.FromImage(surface, type))
					{
						drawn = Draw(cGraphics, BBRectangleF.Empty, -1, pRotation, r, 1.0f, false, false);
					}
					// On failure the old cached image stays.
					if (drawn)
					{
						SetCachedImage(new CachedPDFBitmap(surface.GetPDFBitmap(), r), pPageCachedImageType);
					}
					return drawn;
				}
			}
			finally
			{
				Monitor.Exit(m_oDrawLock);
			}
		}

		/// <summary>
		/// Checks if there is a cached image for the specified type
		/// </summary>
		public bool HasCachedImage(PageCachedImageType pPageCachedImageType)
		{
			lock (m_oCachedImageLock)
			{
				return m_dicCachedImages.ContainsKey(CachedImageKey(pPageCachedImageType));
			}
		}

		/// <summary>
		/// Scale the cached image of the type was drawn at; 0 when there is none.
		/// </summary>
		public float GetCachedImageScale(PageCachedImageType pPageCachedImageType)
		{
			lock (m_oCachedImageLock)
			{
				CachedPDFBitmap cached;
				return m_dicCachedImages.TryGetValue(CachedImageKey(pPageCachedImageType), out cached) ? cached.RenderedScale : 0.0f;
			}
		}

		/// <summary>
		/// Stores an image of the whole page drawn at pScale (the previous one of the type is
		/// disposed).
		/// </summary>
		public void SetCachedImage(IPDFBitmap pBitmap, float pScale, PageCachedImageType pPageCachedImageType)
		{
			byte[] bits = pBitmap.LockBitsByteArr(PDFPixelFormat.Format32bppArgb);
			try
			{
				SetCachedImage(new CachedPDFBitmap(new PDFBitmap(pBitmap.Width, pBitmap.Height, PDFPixelFormat.Format32bppArgb, null, (byte[])bits.Clone()), pScale), pPageCachedImageType);
			}
			finally
			{
				pBitmap.UnlockBitsByteArr();
			}
		}

		/// <summary>
		/// Stores an image of the whole page (the previous one of the type is disposed).
		/// </summary>
		public void SetCachedImage(CachedPDFBitmap pCachedBitmap, PageCachedImageType pPageCachedImageType)
		{
			PageCachedImageType key = CachedImageKey(pPageCachedImageType);
			lock (m_oCachedImageLock)
			{
				CachedPDFBitmap old;
				if (m_dicCachedImages.TryGetValue(key, out old) && old != pCachedBitmap)
				{
					old.Dispose();
				}
				m_dicCachedImages[key] = pCachedBitmap;
				if (key == PageCachedImageType.Thumb)
				{
					m_dtThumbnailDate = DateTime.Now;
				}
			}
		}

		/// <summary>
		/// Draws the cached image of the type at pOffset, scaled from its own scale to pScale.
		/// </summary>
		/// <returns>false when there is no cached image of the type</returns>
		public bool DrawCachedImage(APDFGraphics g2, BBPointF pOffset, float pScale, float pBaseScale, bool pHighQuality, PageCachedImageType pPageCachedImageType)
		{
			lock (m_oCachedImageLock)
			{
				CachedPDFBitmap cached;
				if (!m_dicCachedImages.TryGetValue(CachedImageKey(pPageCachedImageType), out cached))
				{
					return false;
				}
				// Cached at 0.25 and drawn at 0.5 gives nScale 2, doubling the bitmap's size.
				float nScale = pScale / cached.RenderedScale;
				PDFInterpolationMode interpolation = g2.InterpolationMode;
				g2.InterpolationMode = pHighQuality ? PDFInterpolationMode.HighQualityBicubic : PDFInterpolationMode.Bilinear;
				using (IRenderableBitmap image = g2.PDFGraphicsFactory.CreateRenderableBitmap(cached.Bitmap))
				{
					g2.DrawImage(image, new BBRectangleF(pOffset.X, pOffset.Y, cached.Bitmap.Width * nScale, cached.Bitmap.Height * nScale));
				}
				g2.InterpolationMode = interpolation;
				return true;
			}
		}

		/// <summary>
		/// Frees the cached image of the type (All frees every one).
		/// </summary>
		internal void ClearCachedImages(PageCachedImageType pPageCachedImageType)
		{
			lock (m_oCachedImageLock)
			{
				if (pPageCachedImageType == PageCachedImageType.All)
				{
					foreach (CachedPDFBitmap cached in m_dicCachedImages.Values)
					{
						cached.Dispose();
					}
					m_dicCachedImages.Clear();
					m_dtThumbnailDate = DateTime.MinValue;
					return;
				}
				PageCachedImageType key = CachedImageKey(pPageCachedImageType);
				CachedPDFBitmap old;
				if (m_dicCachedImages.TryGetValue(key, out old))
				{
					old.Dispose();
					m_dicCachedImages.Remove(key);
				}
				if (key == PageCachedImageType.Thumb)
				{
					// Resetting the stamp makes it older than any real time.
					m_dtThumbnailDate = DateTime.MinValue;
				}
			}
		}

		/// <summary>
		/// Unload the thumbnail of this page.
		/// </summary>
		public void UnloadThumbnail()
		{
			ClearCachedImages(PageCachedImageType.Thumb);
		}

		#endregion
	}
}
