/*
 * Holds a CID set as a bitmap. The constructor decompresses a PDF stream into bytes, and Lookup
 * tests one CID's bit. Encode builds the same layout from a list of CIDs and stores it as a
 * Flate-compressed stream. Both directions use LOOKUP_MASK, so each byte's highest bit stands for
 * its lowest CID.
 */
using System.Collections.Generic;
using System.IO;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.Fonts.Type0
{
	/// <summary>
	/// Stream representation of CIDSet.
	/// </summary>
	internal class CIDSet
	{
		private byte[] m_iLookup;

		internal CIDSet(Document pDoc, PDFStream pStream)
		{
			MemoryStream memReader = new MemoryStream();
			// On any failure the error is reported, and the bytes copied so far become the set,
			// possibly none.
			try {
				Stream encodingStream = pStream.DeCompress(pDoc);
				int readByte = 0;
				for (; ; ) {
					readByte = encodingStream.ReadByte();
					if (readByte == -1)
						break;
					memReader.WriteByte((byte)readByte);
				}
			} catch (System.Exception e) {
				PDFUtil.Report.Err(e);
			}
			m_iLookup = memReader.ToArray();
		}

		public bool Lookup(int pCID)
		{
			// CID 10 reads byte 1 with mask 0x20; a CID past the end of the bitmap counts as
			// absent.
			int idxBits = pCID / 8;
			int subBits = pCID % 8;
			if (idxBits >= m_iLookup.Length) return false;
			byte b = m_iLookup[idxBits];
			byte bLook = LOOKUP_MASK[subBits];
			return (b & bLook) == bLook;
		}

		public static PDFObject Encode(Document pDoc, List<int> pCIDs)
		{
			// The last entry must be the largest CID: [0, 3, 9] gives max 10 and therefore two
			// bytes.
			int max = pCIDs.Count > 0 ? pCIDs[pCIDs.Count - 1] + 1 : 0;
			byte[] bytes = new byte[max / 8 + (max % 8 != 0 ? 1 : 0)];
			foreach (int cid in pCIDs) {
				int idxBits = cid / 8;
				int subBits = cid % 8;

				byte b = bytes[idxBits];
				byte bLook = LOOKUP_MASK[subBits];

				b |= bLook;
				bytes[idxBits] = b;
			}

			MemoryStream memStream = new MemoryStream(bytes);
			memStream.Position = 0;

			PDFStream pdfStream = new PDFStream();
			pdfStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
			pdfStream.Compress(pDoc, memStream);

			return pDoc.Add(pdfStream).PDFXRefPtr;
		}

		private static readonly byte[] LOOKUP_MASK = {
			(byte) 0x80,
			(byte) 0x40,
			(byte) 0x20,
			(byte) 0x10,
			(byte) 0x08,
			(byte) 0x04,
			(byte) 0x02,
			(byte) 0x01
		};
	}
}
