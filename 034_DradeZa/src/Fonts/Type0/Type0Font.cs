/*
 * Models a composite font whose glyphs come from a descendant font. The constructor parses the CID
 * font dictionary's CIDToGIDMap, default and per-CID widths, and vertical metrics into lookup
 * tables. Callers turn a character code into a CID through the Type0Encoding's CMap and then query
 * widths or glyphs by CID. Glyph retrieval passes the CID through the CIDToGIDMap; when ToUnicode
 * is forced, it maps the CID to a Unicode character and asks the descendant's Windows cmap
 * instead. Closing and disposing are forwarded to the descendant font.
 */
using System.Collections.Generic;
using Mirilix.Fonts;
using DradeZa.Fonts.Type0.CMap;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.Fonts.Type0
{
	internal class Type0Font : AFont, IFontEncoding
	{

		public Type0Font(IFontServiceProvider pServiceProvider, Document pDoc, PDFDictionary pCIDFontDict, AFont pDescendantFont, ACMap pToUnicode, CIDSet pCIDSet, bool pForceUseToUnicode) : base(pServiceProvider)
		{
			m_oDoc = pDoc;
			m_oCIDFontDict = pCIDFontDict;
			m_oDescendantFont = pDescendantFont;
			m_oWidthHash = new Dictionary<int, float>();
			m_oWidthRanges = new List<System.Tuple<int, int, float>>();
			// A missing DW leaves the default width at 1.0, which is 1000 glyph units already
			// divided by 1000.
			m_fDefaultWidth = 1.0f;
			m_oDisplacementHash = null;
			m_oDisplacementRanges = null;
			m_fDW2 = null;
			m_oCIDToGIDMap = null;
			m_bUseCIDToGIDMap = true;
			m_oToUnicode = pToUnicode;

			m_oCIDSet = pCIDSet;
			m_bForceToUnicode = pForceUseToUnicode;
			Parse();
		}

		private void Parse()
		{
			// parse cid to GID Map
			PDFObject obj = m_oCIDFontDict[KEY_CIDTOGIDMAP];
			if (obj != null) {
				m_oCIDToGIDMap = new CIDToGIDMap(m_oDoc, obj);
			}

			obj = m_oDoc.GetXRefItem(m_oCIDFontDict[KEY_SUBTYPE]);

			// parse the width 
			obj = m_oDoc.GetXRefItem(m_oCIDFontDict[KEY_DW]);
			// Widths are stored in text-space units, so DW 500 becomes 0.5.
			if (obj != null)
				m_fDefaultWidth = ((PDFNumber) obj).ValueFloat / 1000;

			obj = m_oDoc.GetXRefItem(m_oCIDFontDict["W"]);

			if (obj != null) {
				PDFArray warray = (PDFArray) obj;

				int idx = 0;
				// Each W entry takes one of two forms. In "first [w1 w2 ...]" the widths go to
				// consecutive CIDs starting at first. In "first last w" one width covers a whole
				// range. For example, 10 [500 600] sets CIDs 10 and 11, and 20 30 250 covers CIDs
				// 20 to 30.
				while (idx < warray.Length) {
					int count = ((PDFNumber) m_oDoc.GetXRefItem(warray[idx++])).ValueInt;
					obj = m_oDoc.GetXRefItem(warray[idx++]);

					if (obj is PDFArray) {
						PDFArray par = (PDFArray) obj;
						for (int j = 0; j < par.Length; j++) {
							m_oWidthHash[count++] = ((PDFNumber) m_oDoc.GetXRefItem(par[j])).ValueFloat/1000;
						}
					} else {
						int last = ((PDFNumber) obj).ValueInt;
						float width = ((PDFNumber) m_oDoc.GetXRefItem(warray[idx++])).ValueFloat/1000;
						// A range whose last CID is below its first is dropped.
						if (last >= count)
							m_oWidthRanges.Add(System.Tuple.Create(count, last, width));
					}
				}
			}

			// displacement
			obj = m_oDoc.GetXRefItem(m_oCIDFontDict[KEY_DW2]);
			// DW2 holds the y position of the vertical origin and the vertical displacement;
			// without it the defaults are 0.88 and -1.0.
			m_fDW2 = new float[2];
			if (obj != null) {
				PDFArray warray = (PDFArray) obj;
				m_fDW2[0] = ((PDFNumber) m_oDoc.GetXRefItem(warray[0])).ValueFloat/1000;
				m_fDW2[1] = ((PDFNumber) m_oDoc.GetXRefItem(warray[1])).ValueFloat/1000;
			} else {
				m_fDW2[0] = 880.0f/1000;
				m_fDW2[1] = -1000.0f/1000;
			}

			// Displacement
			obj = m_oDoc.GetXRefItem(m_oCIDFontDict[KEY_W2]);
			// W2 uses the same two forms as W, but each CID takes three numbers: vertical
			// displacement, then the origin's x and y. For example, 5 [-1000 250 880] sets CID 5
			// alone.
			if (obj != null) {
				m_oDisplacementHash = new Dictionary<int, VerticalDisplacementItem>();
				m_oDisplacementRanges = new List<System.Tuple<int, int, VerticalDisplacementItem>>();
				PDFArray w2Array = (PDFArray) obj;

				int idx = 0;
				while (idx < w2Array.Length) {
					int count = ((PDFNumber) m_oDoc.GetXRefItem(w2Array[idx++])).ValueInt;
					obj = m_oDoc.GetXRefItem(w2Array[idx++]);

					if (obj is PDFArray) {
						PDFArray par = (PDFArray) obj;
						// The inner array is read in groups of three, so its length must be a
						// multiple of three.
						for (int j = 0; j < par.Length; j += 3) {
							float fdisplacement = ((PDFNumber) m_oDoc.GetXRefItem(par[j])).ValueFloat/1000;
							float fposx = ((PDFNumber) m_oDoc.GetXRefItem(par[j + 1])).ValueFloat/1000;
							float fposy = ((PDFNumber) m_oDoc.GetXRefItem(par[j + 2])).ValueFloat/1000;
							VerticalDisplacementItem item = new VerticalDisplacementItem();
							item.Displacement = fdisplacement;
							item.PositionX = fposx;
							item.PositionY = fposy;
							m_oDisplacementHash[count++] = item;
						}
					} else {
						int last = ((PDFNumber) obj).ValueInt;
						float fdisplacement = ((PDFNumber) m_oDoc.GetXRefItem(w2Array[idx++])).ValueFloat/1000;
						float fposx = ((PDFNumber) m_oDoc.GetXRefItem(w2Array[idx++])).ValueFloat/1000;
						float fposy = ((PDFNumber) m_oDoc.GetXRefItem(w2Array[idx++])).ValueFloat/1000;
						VerticalDisplacementItem item = new VerticalDisplacementItem();
						item.Displacement = fdisplacement;
						item.PositionX = fposx;
						item.PositionY = fposy;

						if (last >= count)
							m_oDisplacementRanges.Add(System.Tuple.Create(count, last, item));
					}
				}
			}
		}


		public override float GetWidth(int pCode)
		{
			// A width for a single CID wins over ranges. Ranges are searched from the last one
			// added, so a later range overrides an earlier overlapping one. CIDs that match
			// nothing get the default width.
			if (m_oWidthHash.ContainsKey(pCode))
				return m_oWidthHash[pCode];
			for (int i = m_oWidthRanges.Count - 1; i >= 0; i--) {
				System.Tuple<int, int, float> range = m_oWidthRanges[i];
				if (pCode >= range.Item1 && pCode <= range.Item2)
					return range.Item3;
			}
			return m_fDefaultWidth;
		}

		public AFont DescendantFont => m_oDescendantFont;

        public float[] DefaultDisplacement => m_fDW2;

        public VerticalDisplacementItem GetDisplacement(int pCode)
		{
			// Same precedence as GetWidth but with no default: the result is null when W2 is
			// absent or does not cover the CID.
			if (m_oDisplacementHash != null && m_oDisplacementHash.ContainsKey(pCode))
				return m_oDisplacementHash[pCode];
			if (m_oDisplacementRanges != null) {
				for (int i = m_oDisplacementRanges.Count - 1; i >= 0; i--) {
					System.Tuple<int, int, VerticalDisplacementItem> range = m_oDisplacementRanges[i];
					if (pCode >= range.Item1 && pCode <= range.Item2)
						return range.Item3;
				}
			}
			return null;
		}


		public override float GetWidth(IEncoding pEncoding, int pCode)
		{
			// Widths are keyed by CID, so the code is first mapped through the encoding's CMap; an
			// encoding that is not a Type0Encoding fails the cast.
			int cid = ((Type0Encoding) pEncoding).CMap.LookupCID(pCode);
			return GetWidth(cid);
		}

		public override bool HasGlyf(char unicode)
		{
			return m_oDescendantFont.HasGlyf(unicode);
		}

		public override bool CIDMapsToGlyf(int pCID)
		{
			int cid = pCID;
			// With a map and a descendant that supports it, the CID is turned into a glyph id
			// before the check. Otherwise, for a TrueType descendant with ToUnicode forced, the
			// CID's first Unicode character decides whether a glyph exists.
			if (m_oCIDToGIDMap != null && m_oDescendantFont.SupportsCIDToGID) {
				if (m_bUseCIDToGIDMap)
					cid = m_oCIDToGIDMap.Lookup(pCID);
				else
					PDFUtil.Report.Msg("Type0Font: Skipping CIDToGID in CIDMapsToGlyf");
			} else if ((m_oDescendantFont is Mirilix.Fonts.TrueType.TTFont) && m_bForceToUnicode) {
				if (m_oToUnicode != null) {
					// An empty ToUnicode result for this CID falls through to the descendant check.
					string found = m_oToUnicode.LookupChar(pCID);
					if (!string.IsNullOrEmpty(found))
						return m_oDescendantFont.HasGlyf(found[0]);
				}
			}

			return m_oDescendantFont.CIDMapsToGlyf(cid);
		}

		public override IGlyph GetGlyfFromWindows(int pCode, bool pIsVertical = false)
		{
			return m_oDescendantFont.GetGlyfFromWindows(pCode, pIsVertical);
		}

		public override IGlyph GetGlyf(int pCode, bool pCID = false, float pDesiredWidth = 0, bool pIsVertical = false)
		{
			// Glyphs are reachable only through the encoding overload, which applies the CMap
			// first.
			throw new System.Exception("Not supported");
		}

		public override IGlyph GetGlyf(IEncoding pEncoding, int pCode, bool pCID = false, float pDesiredWidth = 0)
		{
			Type0Encoding t0e = (Type0Encoding) pEncoding;
			int cid = t0e.CMap.LookupCID(pCode);
			// When ToUnicode is forced, the CIDToGIDMap is bypassed. The CID's first ToUnicode
			// character is looked up in the descendant's Windows cmap, or the raw code if no
			// character is found. Without a ToUnicode map the result is null.
			if (m_bForceToUnicode) {
				// bit of a hack to ignore the identity Cmap for now, since it is too late to test the TTFont
				if (m_oToUnicode != null)
				{
					int code = pCode;
					string foundFromToUnicode = m_oToUnicode.LookupChar(cid);
					if (string.IsNullOrEmpty(foundFromToUnicode))
					{
						PDFUtil.Report.Msg("CID not found in ToUnicode");
					}
					else
					{
						code = foundFromToUnicode[0];
					}
					return m_oDescendantFont.GetGlyfFromWindows(code, t0e.WritingMode == WritingModeEnum.Vertical);
				}

				return null; // this hopefully will be handled by our text heuristics
			}

			int idUse = cid;
			// Otherwise the CID becomes a glyph id through the map, but only when both a map and
			// descendant support exist. The descendant is then asked by CID, using the encoding's
			// writing mode.
			if (m_oCIDToGIDMap != null && m_oDescendantFont.SupportsCIDToGID) {
				if (m_bUseCIDToGIDMap)
					idUse = m_oCIDToGIDMap.Lookup(cid);
				else
					PDFUtil.Report.Msg("Type0Font: Skipping CIDToGID");
			}
			return m_oDescendantFont.GetGlyf(idUse, true, 0f, t0e.WritingMode == WritingModeEnum.Vertical);
		}

		public override void Close()
		{
			m_oDescendantFont.Close();
		}

		public override float AdjustWidth(float pWidth)
		{
			// Glyph-space widths are thousandths of text space, so 500 becomes 0.5.
			return pWidth/1000.0f;
		}

		public AEncoding BuildEncoding(Document pDoc, PDFFont pPDFFont)
		{
			return new Type0Encoding(pDoc, pPDFFont);
		}

		public override void Dispose()
		{
			m_oDescendantFont.Dispose();
		}

		public bool LookupInCIDSet(int pCID)
		{
			// Without a CIDSet, no CID counts as present.
			if (m_oCIDSet == null)
				return false;
			return m_oCIDSet.Lookup(pCID);
		}

		public HashSet<UnicodeRangeEnu> GetUnicodeRanges()
		{
			// Null means the ranges are unknown: there is no ToUnicode map, or it is not a
			// CMapFile.
			if (m_oToUnicode == null) return null; //Unknown
			CMapFile mapFile = m_oToUnicode as CMapFile;
			if (mapFile == null) return null; //Unknown

			return mapFile.GetUnicodeRanges();
		}

		/// <summary>
		/// One W2 entry in text-space units: the vertical displacement and the x and y of the
		/// glyph's vertical origin.
		/// </summary>
		internal class VerticalDisplacementItem
		{
			public float Displacement;
			public float PositionX;
			public float PositionY;
		}

		
		private const string SUBTYPE_CIDFONTTYPE0 = "CIDFontType0";
		private const string SUBTYPE_CIDFONTTYPE2 = "CIDFontType2";

		private const string KEY_CIDTOGIDMAP = "CIDToGIDMap";
		private const string KEY_SUBTYPE = "Subtype";

		private const string KEY_W = "W";
		private const string KEY_DW = "DW";
		private const string KEY_W2 = "W2";
		private const string KEY_DW2 = "DW2";

		private Document m_oDoc;
		private PDFDictionary m_oCIDFontDict;
		private AFont m_oDescendantFont;
		private Dictionary<int, float> m_oWidthHash;
		private List<System.Tuple<int, int, float>> m_oWidthRanges;
		private float m_fDefaultWidth;
		private Dictionary<int, VerticalDisplacementItem> m_oDisplacementHash;
		private List<System.Tuple<int, int, VerticalDisplacementItem>> m_oDisplacementRanges;
		private float[] m_fDW2;
		private ACMap m_oToUnicode;
		private CIDSet m_oCIDSet;
		private CIDToGIDMap m_oCIDToGIDMap;
		private bool m_bUseCIDToGIDMap;
		private bool m_bForceToUnicode;

	}
}
