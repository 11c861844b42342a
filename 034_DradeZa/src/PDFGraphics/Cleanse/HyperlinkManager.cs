using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphics.Cleanse
{
	/// <summary>
	/// Tracks hyperlinks and their targets by colour while content is cleaned. Each colour must be
	/// unique to one link.
	/// </summary>
	public class HyperlinkManager
	{
		public int CurrentPage { get; set; }

		private Dictionary<BBColor, HyperlinkInfo> m_oHyperlinks;
		private Dictionary<BBColor, HyperlinkInfo> m_oHyperlinkTargets;

		public HyperlinkManager()
		{
			m_oHyperlinks = new Dictionary<BBColor, HyperlinkInfo>();
			m_oHyperlinkTargets = new Dictionary<BBColor, HyperlinkInfo>();
			CurrentPage = 0;
		}

		/// <summary>
		/// The dictionary passed in is kept as is, not copied. Later updates change the caller's
		/// objects.
		/// </summary>
		public void SetHyperlinks(Dictionary<BBColor, HyperlinkInfo> pHyperlinks)
		{
			m_oHyperlinks = pHyperlinks;
		}

		public void SetHyperlinkTargets(Dictionary<BBColor, HyperlinkInfo> pHyperlinkTargets)
		{
			m_oHyperlinkTargets = pHyperlinkTargets;
		}

		public void UpdateHyperlink(BBColor pColor, BBRectangleF pRectangleF)
		{
			if (m_oHyperlinks.ContainsKey(pColor))
			{
				m_oHyperlinks[pColor].Page = CurrentPage;

				// A zero width means no area has been recorded yet.
				if (m_oHyperlinks[pColor].Location.Width == 0)
				{
					// Use what we've got
					m_oHyperlinks[pColor].Location = pRectangleF;
				}
				else if (m_oHyperlinks[pColor].Location.Location != pRectangleF.Location)
				{
					// The location is supposedly the same each time the commands are executed like the rectangle
					// is drawn. In this case when it is a different rectangle, we want to union them
					m_oHyperlinks[pColor].Location = BBRectangleF.Union(m_oHyperlinks[pColor].Location, pRectangleF);
				}
			}

			// We assume the first encountered page is the same as the page of the target...
			// Some compaines do not specify the destination, so we do not want to skip the url_target_page_idx command
			if (m_oHyperlinkTargets.ContainsKey(pColor))
			{
				m_oHyperlinkTargets[pColor].Page = CurrentPage;
			}
		}

		/// <summary>
		/// An unknown colour returns a new default entry rather than null.
		/// </summary>
		public HyperlinkInfo GetHyperlinkInfo(BBColor pColor)
		{
			HyperlinkInfo oHyperlinkInfo = new HyperlinkInfo();
			if (m_oHyperlinks.ContainsKey(pColor))
			{
				oHyperlinkInfo = m_oHyperlinks[pColor];
			}
			else if (m_oHyperlinkTargets.ContainsKey(pColor))
			{
				oHyperlinkInfo = m_oHyperlinkTargets[pColor];
			}
			return oHyperlinkInfo;
		}

		/// <returns>True if hyperlinks exist.</returns>
		public bool PostProcessHyperlinks() 
		{
			bool bHadHyperlinksOnSrc = (m_oHyperlinks.Count > 0);

			return bHadHyperlinksOnSrc;
		}

		/// <summary>
		/// Rounds to an even value from 0 to 255. Example: 0.5 gives 127.5, which rounds to 128 on
		/// halving and doubling, and 1.0 gives 256, which is capped at 255.
		/// </summary>
		public static int GetHyperlinkColorComponent(float pComponent)
		{
			// we need to avoid roundoff errors when rendering hyperlink colors, since we rely exclusively on brightness levels (component-hue lum) to decode these colors:
			int lumEncoded = (int)Math.Round(((255 * pComponent) / 2)) * 2;
			return (int)Math.Min(255, lumEncoded);
		}

		public static BBColor HyperlinkColor(float pRed, float pGreen, float pBlue)
		{
			int r = HyperlinkManager.GetHyperlinkColorComponent(pRed);
			int g = HyperlinkManager.GetHyperlinkColorComponent(pGreen);
			int b = HyperlinkManager.GetHyperlinkColorComponent(pBlue);
			return BBColor.FromArgb(r, g, b);
		}
	}
}
