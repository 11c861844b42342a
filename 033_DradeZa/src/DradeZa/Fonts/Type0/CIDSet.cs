using System.Collections.Generic;
using System.Linq;
using System.IO;
using DradeZa.PDFTypes;

namespace DradeZa.Fonts.Type0
{
	/// <summary>
	/// Parse and Write CIDSet data according to cs219 PDF Spec section 9.7.4.2, table 126
	/// </summary>
	class CIDSet
	{
		byte[] m_oCIDSetBytes = null;
		/// <summary>
		///  Initializes a new instance of the <see cref="CIDSet"/> class
		///  </summary>
		///  <param name="pDoc">The document.</param>
		///  <param name="pStream">The compressed CIDSet stream.</param>
		internal CIDSet
			( Document pDoc
			, PDFStream pStream
			)
		{
			System.IO.Stream oFontStrm = pStream.DeCompress(pDoc);
			System.IO.MemoryStream oMemoryStream = new MemoryStream();

			int iByte = 0;
			while ((iByte = oFontStrm.ReadByte()) != -1)
			{
				oMemoryStream.WriteByte((byte)iByte);
			}

			m_oCIDSetBytes = oMemoryStream.ToArray();
		} // CIDSet( Document pDoc, PDFStream pStream)
		/// <summary>
		/// Lookups the specified  CID.
		/// </summary>
		/// <param name="pCID">The CID.</param>
		/// <returns></returns>
		public bool Lookup(int pCID)
		{
			// Bit 0 of each byte is its most significant bit, so CID 10 is byte 1, mask 32.
			int iByteIndex = pCID / 8;
			int iBitIndex = pCID % 8;
			// CIDs past the end of the stream are treated as absent rather than failing.
			if (iByteIndex >= m_oCIDSetBytes.Length)
				return false;
			byte oSetByte = m_oCIDSetBytes[iByteIndex];
			byte oLookupBit = s_oCIDSetMask[iBitIndex];

			return (oSetByte & oLookupBit) == oLookupBit;
		}

		public static PDFObject Encode(Document pDoc, List<int> pCIDs)
		{
			// The set is sized from the last entry, so the list must be sorted ascending; a larger
			// CID earlier would index past the array. An empty list gives a zero-length stream.
			int iMaxCIDs = pCIDs.Count > 0 ? pCIDs[pCIDs.Count-1] + 1 : 0;
			// Rounds up to whole bytes, e.g. highest CID 9 gives 10 bits and 2 bytes.
			int iByteCount = iMaxCIDs / 8 + (iMaxCIDs % 8 == 0 ? 0 : 1);
			byte[] oBytes = new byte[iByteCount];

			foreach (int iCID in pCIDs)
			{
				int iByteIndex = iCID / 8;
				int iBitIndex = iCID % 8;
				byte oBytesByte = oBytes[iByteIndex];
				byte oCIDBit = s_oCIDSetMask[iBitIndex];
				oBytesByte |= oCIDBit;
				oBytes[iByteIndex] = oBytesByte;
			}

			using (MemoryStream oStream = new MemoryStream(oBytes))
			{
				oStream.Position = 0;
				using (PDFStream oPDFStream = new PDFStream())
				{
					oPDFStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
					oPDFStream.Compress(pDoc, oStream);
					return pDoc.AddIndirectObject(oPDFStream).CreateRef();
				}
			}

		}//Encode(Document pDoc, List<int> pCIDs)

		/// <summary>
		/// Mask per bit index, highest bit first.
		/// </summary>
		static readonly byte[] s_oCIDSetMask = new byte[8] { 128, 64, 32, 16, 8, 4, 2, 1 };
	}
}
