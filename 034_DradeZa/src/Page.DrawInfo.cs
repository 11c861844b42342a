using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;

namespace DradeZa
{
	/// <summary>
	/// Page draw infos kept loaded for a view (one per graphics factory), and the frames the
	/// view draws them in.
	/// </summary>
	public partial class Page
	{
		private readonly object m_oLoadedDrawInfosLock = new object();
		// Factory key -> the loaded draw info and the appearance contents parsed for its markups.
		private readonly Dictionary<string, KeyValuePair<PageDrawInfo, List<PDFContent>>> m_dicLoadedDrawInfos = new Dictionary<string, KeyValuePair<PageDrawInfo, List<PDFContent>>>();

		/// <summary>
		/// Loads the page, parses its content and builds the draw info of its markups and pop-ups
		/// for pFactory, off the calling thread. The result stays loaded (and replaces an earlier
		/// one for the same factory) until ReleasePDFContentAndAnnotationInfos.
		/// </summary>
		public Task<PageDrawInfo> LoadPDFContentAndAnnotationsForDraw(IPDFGraphicsFactory pFactory, int pProgressID)
		{
			return Task.Run(() =>
			{
				lock (m_oDrawLock)
				{
					LoadPage(pProgressID);
					LoadAnnotations(false);

					var content = new PDFContent(new CoreImageCache());
					if (PageContentStream != null)
					{
						new PDFContentParse(PageContentStream).ParsePage(content, null, BBRectangleF.Scale(CropBox, 1 / UserUnit), CancellationToken.None);
					}

					PageDrawInfo pdi = GetPageDrawInfo(content);
					if (pdi == null)
					{
						content.Dispose();
						return null;
					}

					var contents = new List<PDFContent>();
					pdi.AnnotationsDrawInfo = GetPageAnnotationsDrawInfo(pdi, pFactory, contents, CancellationToken.None);
					KeepContentFlags(pdi);

					KeyValuePair<PageDrawInfo, List<PDFContent>> old;
					lock (m_oLoadedDrawInfosLock)
					{
						string key = pFactory.GetStringKey();
						m_dicLoadedDrawInfos.TryGetValue(key, out old);
						m_dicLoadedDrawInfos[key] = new KeyValuePair<PageDrawInfo, List<PDFContent>>(pdi, contents);
					}
					Release(old);
					return pdi;
				}
			});
		}

		/// <summary>
		/// Disposes the page content and markup appearances loaded for the factory with this key;
		/// its draw info reports disposed content from then on.
		/// </summary>
		public void ReleasePDFContentAndAnnotationInfos(string pFactoryKey)
		{
			KeyValuePair<PageDrawInfo, List<PDFContent>> loaded;
			lock (m_oLoadedDrawInfosLock)
			{
				if (!m_dicLoadedDrawInfos.TryGetValue(pFactoryKey, out loaded))
				{
					return;
				}
				m_dicLoadedDrawInfos.Remove(pFactoryKey);
			}
			Release(loaded);
		}

		private static void Release(KeyValuePair<PageDrawInfo, List<PDFContent>> pLoaded)
		{
			pLoaded.Key?.Dispose();
			if (pLoaded.Value != null)
			{
				foreach (PDFContent content in pLoaded.Value)
				{
					content.Dispose();
				}
			}
		}

		/// <summary>
		/// Opens a draw of this page: the page's draw lock is held until the frame is disposed,
		/// an abort asked for before the frame does not stop it, and AbortDrawing cancels the
		/// frame's Cancel token.
		/// </summary>
		public DrawFrame GetDrawFrame()
		{
			return new DrawFrame(this);
		}

		/// <summary>
		/// One draw of a page; see GetDrawFrame.
		/// </summary>
		public sealed class DrawFrame : IDisposable
		{
			private readonly Page m_oPage;
			private bool m_bDisposed;

			internal DrawFrame(Page pPage)
			{
				m_oPage = pPage;
				Monitor.Enter(m_oPage.m_oDrawLock);
				m_oPage.ResetAbortDrawing();
				Cancel = m_oPage.m_oDrawCancel.Token;
			}

			/// <summary>
			/// Cancelled when the page's drawing is aborted.
			/// </summary>
			public CancellationToken Cancel { get; }

			public void Dispose()
			{
				if (!m_bDisposed)
				{
					m_bDisposed = true;
					Monitor.Exit(m_oPage.m_oDrawLock);
				}
			}
		}
	}
}
