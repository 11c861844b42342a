/*
 * Maps CIDs to glyph ids. A stream-valued map object is decompressed into a table of two-byte
 * big-endian entries, one per CID. Any other object, such as a name, makes Lookup return the CID
 * unchanged.
 */
using System.IO;
using DradeZa.PDFTypes;

namespace DradeZa.Fonts.Type0
{
	internal class CIDToGIDMap
	{
		private Document m_oDoc;
		private PDFObject m_oMapObj;
		private bool m_bIdentity;

		private byte[] m_iMapBytes;

		public CIDToGIDMap(Document pDoc, PDFObject pObj)
		{
			m_oDoc = pDoc;
			m_oMapObj = pDoc.GetXRefItem(pObj);
			m_bIdentity = true;

			m_iMapBytes = null;
			Parse();
		}

		private void Parse()
		{
            if (m_oMapObj is PDFStream) {
				m_bIdentity = false;
				Stream mapStream = ((PDFStream)m_oMapObj).DeCompress(m_oDoc);
				MemoryStream memReader = new MemoryStream();
				int readByte = 0;
				for (; ; ) {
					readByte = mapStream.ReadByte();
					if (readByte == -1)
						break;
					memReader.WriteByte((byte)readByte);
				}
				m_iMapBytes = memReader.ToArray();
			} else
				m_bIdentity = true;
		} 

		public int Lookup(int pCode)
		{
			if (m_bIdentity) return pCode;
			// CID 3 reads bytes 6 and 7; a CID beyond the table maps to 0.
			if (m_iMapBytes != null && m_iMapBytes.Length > 2 * pCode + 1) {
				byte rhi = m_iMapBytes[2 * pCode];
				int rlo = m_iMapBytes[2 * pCode + 1];
				return (rhi << 8) + rlo;
			}
			return 0;
		}
	}
}
