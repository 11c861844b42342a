/*
 * Fills a PDF stream's dictionary as a tiling pattern: SetContentStream writes the fixed pattern
 * keys and the compressed content, SetMatrix the pattern transform, and SetBBox a cell at the
 * origin whose size is also the tile step.
 */
using System.IO;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch
{
	internal class TilingCellBuilder : DocObject
	{
		private PDFStream m_oStream;

		public TilingCellBuilder(DocObject pDocObject, PDFStream pStream) : base(pDocObject, pStream)
		{
			m_oStream = pStream;
		}

		public void SetContentStream(Stream pStream, int pPaintType = 1)
		{
			m_oStream["Type"] = new PDFName(RES_KEY_PATTERN, false);
			// In PDF, PatternType 1 is tiling, PaintType 1 colored and 2 uncolored, and TilingType
			// 1 keeps constant spacing.
			m_oStream["PatternType"] = new PDFNumberInt(1);
			m_oStream["PaintType"] = new PDFNumberInt(pPaintType);
			m_oStream["TilingType"] = new PDFNumberInt(1);
			// An empty Resources dictionary leaves the cell content no named fonts, images or
			// other resources.
			m_oStream[KEY_RESOURCES] = new PDFDictionary();
			m_oStream.Compress(m_oDoc, pStream);
		}

		public void SetMatrix(float pA, float pB, float pC, float pD, float pE, float pF)
		{
			// BB-8258: we must set the transform in order for tiling patterns to work correctly
			PDFArray someArray = new PDFArray();
			someArray.Add(pA);
			someArray.Add(pB);
			someArray.Add(pC);
			someArray.Add(pD);
			someArray.Add(pE);
			someArray.Add(pF);

			m_oStream["Matrix"] = someArray;
		}

		public void SetBBox(float pWidth, float pHeight)
		{
			PDFArray oArray = new PDFArray();
			oArray.Add(0);
			oArray.Add(0);
			oArray.Add(pWidth);
			oArray.Add(pHeight);

			m_oStream["BBox"] = oArray;
			// Steps equal the box size, so tiles meet edge to edge with no gap or overlap.
			m_oStream["XStep"] = new PDFNumberFloat(pWidth);
			m_oStream["YStep"] = new PDFNumberFloat(pHeight);
		}
	}
}
