/*
 * Reads and writes a PDF cross-reference stream. One constructor wraps a trailer dictionary in a
 * new stream typed XRef; the other parses the stream object at a file offset. SetData decodes the
 * binary entries into an XRefList. BuildCompressedData encodes the list's sublists into a new body
 * with the smallest field widths that fit. RebuildCompatibilityData decodes the existing entries,
 * substitutes the list's current positions for used ones and encodes them again with recomputed
 * widths. Each entry holds three big-endian fields sized by W, Index lists start and count pairs,
 * and the body is written with Flate and Columns set to the entry width.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Generic;

using DradeZa.PDFTypes.Convert;
using DradeZa.Util;
using DradeZa.PDFTypes.Exceptions;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.PDFTypes.Extended
{
	/// <summary>
	/// A X-Ref Stream.
	/// </summary>
	internal class PDFXRefStream
	{
		private const string KEY_XREFOBJ_TYPE = "Type";
		private const string KEY_XREFOBJ_PREV = "Prev";
		private const string KEY_XREFOBJ_SIZE = "Size";
		private const string KEY_XREFOBJ_INDEX = "Index";
		private const string KEY_XREFOBJ_W = "W";

		private const string VAL_XREFOBJ_TYPE = "XRef";

		#region Variables
		private Document m_oDoc;
		private PDFStream m_oStream;
		private Int64 m_iStreamPosition;
		#endregion Variables
		#region Constructrors
		internal PDFXRefStream(Document pDoc, PDFDictionary pTrailerDict)
		{
			this.m_oDoc = pDoc;
			this.m_oStream = new PDFStream(pTrailerDict);
			this.m_oStream[KEY_XREFOBJ_TYPE] = new PDFName(VAL_XREFOBJ_TYPE, false);
			// Position stays 0 until set through Position.
			this.m_iStreamPosition = 0;
		}
		internal PDFXRefStream(Document pDoc, Int64 pPosition)
		{
			this.m_oDoc = pDoc;
			this.m_iStreamPosition = pPosition;
			// Any object other than a stream at this offset throws an ArgumentException.
			PDFObject oObject = PDFObject.ParseData(PDFObject.GetObject(m_oDoc.Stream, m_iStreamPosition, -1, 0, -1));
			if (oObject != null && oObject is PDFStream)
			{
				this.m_oStream = oObject as PDFStream;
			}
			else
			{
				throw new ArgumentException(PDF.Properties.Resources.ErrMsgInvalidTrailerObjectPositionInPDFFile, pPosition.ToString());
			}
		}
		#endregion Constructrors
		#region Properties
		internal Int64 Position
		{
			get { return this.m_iStreamPosition; }
			set { this.m_iStreamPosition = value; }
		}
		internal PDFStream PDFStream
		{
			get { return this.m_oStream; }
		}
		#endregion Properties

		#region Methods
		/// <summary>
		/// Stores the X-Ref stream in the XRef List.
		/// </summary>
		public void SetData(XRefList pXRefList)
		{
			// Only a stream typed XRef is decoded; any other type leaves the list untouched.
			if ((this.m_oStream[KEY_XREFOBJ_TYPE] as PDFName).Value == VAL_XREFOBJ_TYPE)
			{
				// We have the right stream
				int iSize = (this.m_oStream[KEY_XREFOBJ_SIZE] as PDFNumber).ValueInt;
				// A negative Size stops before the list is resized.
				if (iSize < 0)
				{
					PDFUtil.Report.Err("Trailer\\XRefStream", "ERROR:Invalid size!");
					return;
				}
				pXRefList.SetSize(iSize);
				PDFObject oIndexObj = this.m_oStream[KEY_XREFOBJ_INDEX];
				// Without Index, the single range from 0 covering Size entries is used.
				PDFArray paIndexObj = oIndexObj != null ? oIndexObj as PDFArray : new PDFArray(new PDFObject[] { new PDFNumberInt(0), new PDFNumberInt(iSize) });

				PDFArray oWidth = this.m_oStream[KEY_XREFOBJ_W] as PDFArray;

				// If W does not have exactly three entries, nothing is decoded, although the list
				// has already been resized.
				if (oWidth.Length == 3)
				{
					System.IO.Stream oTrailerRaw = m_oStream.DeCompress(m_oDoc);

					Int32[] paW = new Int32[3];
					Int32[] pa2 = new Int32[3];

					int i = 0;
					foreach (PDFNumber oNumber in oWidth)
					{
						paW[i++] = oNumber.ValueInt;
					}
					// Each width must lie between 0 and 4 bytes so a field fits in an Int32.
					if (!ValidWidths(paW))
					{
						PDFUtil.Report.Err("Trailer\\XRefStream", "ERROR:Invalid field widths!");
						return;
					}
					Int32 gen;
					// Index is read in start and count pairs; a trailing unpaired element is
					// ignored.
					for (int iIndex = 0; iIndex + 1 < paIndexObj.Length; iIndex += 2)
					{
						Int32 iStart = (paIndexObj[iIndex] as PDFNumber).ValueInt;
						Int32 iCnt = (paIndexObj[iIndex + 1] as PDFNumber).ValueInt;
						// The long cast keeps start plus count from overflowing. For example,
						// start 5 with count 10 and Size 12 ends at 15 and is rejected.
						if (iStart < 0 || iCnt < 0 || (long)iStart + iCnt > iSize)
						{
							PDFUtil.Report.Err("Trailer\\XRefStream", "ERROR:Invalid index!");
							return;
						}

						// k counts the bytes read within field i, and the bytes build the value
						// big-endian. With W [1,2,1], the bytes 01 00 1A 00 give type 1, offset 26
						// and generation 0.
						for (Int32 j = 0; j < iCnt; j++)
						{
							Int32 pos = iStart + j;
							i = 0;
							Int32 k = 0;
							while (i < 3)
							{
								if (paW[i] > 0)
								{
									int pk = oTrailerRaw.ReadByte();
									if (pk == -1)
									{
										PDFUtil.Report.Err("Trailer\\XRefStream", "ERROR:Ran out of data!");
										return;
									}
									else
									{
										if (k == 0)
											pa2[i] = pk;
										else
											pa2[i] = (pa2[i] << 8) + pk;
									}
								}
								else
								{
									// A zero-width field takes a default: type 1 for the first
									// field and 0 for the others. Because k becomes 1, which is at
									// least the width 0, the loop moves on after setting it once.
									switch (i)
									{
										case 0:
											pa2[i] = 1;
											break;
										case 1:
											pa2[i] = 0;
											break;
										case 2:
											pa2[i] = 0;
											break;
									}
								}
								k++;
								if (k >= paW[i])
								{
									k = 0;
									i++;
								}
							}
							// Entry types other than 0, 1 and 2 are skipped.
							switch (pa2[0])
							{
								case 0:
									pXRefList.SetData(pos, new PDFXRef(pos, (UInt32)pa2[1], (UInt16)pa2[2], (char)PDFXRef.XRefObjType.XREFOBJ_FREE));
									break;
								case 1:
									PDFXRef oXRef = new PDFXRef(pos, (UInt32)pa2[1], (UInt16)pa2[2], (char)PDFXRef.XRefObjType.XREFOBJ_USED);
									pXRefList.SetData(pos, oXRef);
									// Only entries that the list reports as not free have their
									// positions recorded.
									if (!pXRefList[pos].ItemFree)
										pXRefList.AddItemPosition(oXRef.Position);
									break;
								// In this case the second and third fields are stored as the
								// entry's Position and Generation.
								case 2: //Extended Reference
									gen = 0;
									unchecked
									{
										// The unchecked decrement makes gen -1, and that value is
										// stored as EndPosition.
										gen--;
									}
									pXRefList.SetData(pos, new PDFXRef(pos, (UInt32)pa2[1], (UInt16)pa2[2], (char)PDFXRef.XRefObjType.XREFOBJ_EXTENDED));
									pXRefList[pos].EndPosition = gen;
									break;
							}
						}
					}
				}
			}
		}


		/////////////////////////////////////////////////////////////////
		private static bool ValidWidths(Int32[] pWidths)
		{
			foreach (Int32 iWidth in pWidths)
			{
				// sizeof(Int32) is 4, so widths from 0 to 4 are allowed.
				if (iWidth < 0 || iWidth > sizeof(Int32))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the larger of pMax and the bytes pValue needs: below 256 needs 1, below 65536
		/// needs 2, below 16777216 needs 3, and anything else gives 4 regardless of pMax. For
		/// example, 70000 with pMax 1 gives 3.
		/// </summary>
		private int MaxWidth(long pValue, int pMax)
		{
			int iRes = pMax;
			if (pValue < 256)
			{
				if (pMax < 1)
					iRes = 1;
			}
			else if (pValue < 65536)
			{
				if (pMax < 2)
					iRes = 2;
			}
			else if (pValue < 16777216)
			{
				if (pMax < 3)
					iRes = 3;
			}
			else
				iRes = 4;
			return iRes;
		}

		/// <summary>
		/// Works in two passes: the first finds the widths every entry needs, and the second writes
		/// the bytes at those widths.
		/// </summary>
		public void BuildCompressedData(XRefList pXRefList, List<XRefSubList> pXRefSubLists)
		{
			if (m_oStream != null)
			{
				m_oStream[KEY_XREFOBJ_TYPE] = new PDFName(VAL_XREFOBJ_TYPE, false);
				m_oStream[KEY_XREFOBJ_SIZE] = new PDFNumberInt(pXRefList.Count);
				PDFArray oIndexs = new PDFArray();
				// The type field is always one byte; the other two widths start at 0 and grow to
				// fit the largest value.
				Int32[] paW = new Int32[] { 1, 0, 0 };
				foreach (XRefSubList oXrefSub in pXRefSubLists)
				{
					oIndexs.Add(new PDFNumberInt(oXrefSub.Start));
					oIndexs.Add(new PDFNumberInt(oXrefSub.Count));
					foreach (PDFXRef oItem in oXrefSub)
					{
						if (oItem != null)
						{
							paW[1] = MaxWidth(oItem.Position, paW[1]);
							paW[2] = MaxWidth(oItem.Generation, paW[2]);
						}
						else
						{
							// Null entries are written as 0, 0, 65535 further down.
							paW[2] = MaxWidth(0xFFFF, paW[2]);
						}
					}
				}
				m_oStream[KEY_XREFOBJ_INDEX] = oIndexs;

				PDFArray oWidth = new PDFArray();
				oWidth.Add(new PDFNumberInt(paW[0]));
				oWidth.Add(new PDFNumberInt(paW[1]));
				oWidth.Add(new PDFNumberInt(paW[2]));
				m_oStream["W"] = oWidth;

				System.IO.MemoryStream oBuf = new System.IO.MemoryStream();
				Int32[] pa = new Int32[3];
				foreach (XRefSubList oXrefSub in pXRefSubLists)
				{
					foreach (PDFXRef oItem in oXrefSub)
					{
						if (oItem != null)
						{
							switch (oItem.ItemType)
							{
								case 'f': // Free:
									pa[0] = 0;
									break;
								case 'n': // Used:
									pa[0] = 1;
									break;
								case 'z': // Extended:
									pa[0] = 2;
									break;
							}
							// A missing Position or Generation is written as 0.
							pa[1] = oItem.Position == null ? 0 : (Int32)oItem.Position;
							pa[2] = oItem.Generation == null ? 0 : (int)oItem.Generation;
						}
						else
						{
							pa[0] = 0;
							pa[1] = 0;
							// A null slot is written as a free entry with generation 65535.
							pa[2] = 65535;
						}

						// Writes each field in exactly its width in bytes, most significant byte
						// first: width 3 with value 0x012345 writes 01 23 45.
						for (int i = 0; i < paW.Length; i++)
						{
							for (int j = paW[i]; j > 0; j--)
							{
								oBuf.WriteByte((byte)((pa[i] >> (8 * (j - 1))) & 0xff));
							}
						}
					}
				}
				PDFDictionary oFilterDict = new PDFDictionary();
				oFilterDict["Predictor"] = new PDFNumberInt(12);
				// Columns is the byte width of one entry, so W [1,3,2] gives 6.
				oFilterDict["Columns"] = new PDFNumberInt(paW[0] + paW[1] + paW[2]);
				m_oStream.SetFilter(PDFTypes.PDFStream.FilterEnum.FLATE_FULLNAME, oFilterDict);
				m_oStream.Compress(this.m_oDoc, oBuf);
			}
		}

		/// <summary>
		/// Here pa holds the stored widths and pa2 the decoded field values.
		/// </summary>
		public void RebuildCompatibilityData(Document pDoc, XRefList pXRefList)
		{
			if (this.m_oStream != null && (this.m_oStream[KEY_XREFOBJ_TYPE] as PDFName).Value == VAL_XREFOBJ_TYPE)
			{
				// We have the right stream
				Int32 iSize = (this.m_oStream[KEY_XREFOBJ_SIZE] as PDFNumber).ValueInt;
				if (iSize < 0)
				{
					PDFUtil.Report.Err("Trailer\\XRefStream", "ERROR:Invalid size!");
					return;
				}
				pXRefList.SetSize(iSize);
				PDFObject oIndexObj = this.m_oStream[KEY_XREFOBJ_INDEX];
				PDFArray paIndexObj = oIndexObj != null ? oIndexObj as PDFArray : new PDFArray(new PDFObject[] { new PDFNumberInt(0), new PDFNumberInt(iSize) });

				PDFArray oWidth = this.m_oStream[KEY_XREFOBJ_W] as PDFArray;
				// Decoded entries are collected first because the new widths are known only after
				// every entry has been seen.
				List<Int32[]> oBuf = new List<Int32[]>();
				if (oWidth.Length == 3)
				{
					System.IO.Stream oTrailerRaw = m_oStream.DeCompress(pDoc);

					System.IO.MemoryStream oBuf2 = new System.IO.MemoryStream();
					Int32[] pa = new Int32[3];
					Int32[] pa2 = new Int32[3];
					Int32[] paW = new Int32[] { 1, 0, 0 };
					int i = 0;
					foreach (PDFNumber oNumber in oWidth)
					{
						pa[i++] = oNumber.ValueInt;
					}
					if (!ValidWidths(pa))
					{
						PDFUtil.Report.Err("Trailer\\XRefStream", "ERROR:Invalid field widths!");
						return;
					}
					for (int iIndex = 0; iIndex + 1 < paIndexObj.Length; iIndex += 2)
					{
						Int32 iStart = (paIndexObj[iIndex] as PDFNumber).ValueInt;
						Int32 iCnt = (paIndexObj[iIndex + 1] as PDFNumber).ValueInt;
						if (iStart < 0 || iCnt < 0 || (long)iStart + iCnt > iSize)
						{
							PDFUtil.Report.Err("Trailer\\XRefStream", "ERROR:Invalid index!");
							return;
						}

						for (Int32 j = 0; j < iCnt; j++)
						{
							Int32 pos = iStart + j;
							i = 0;
							Int32 k = 0;
							while (i < 3)
							{
								if (pa[i] > 0)
								{
									int pk = oTrailerRaw.ReadByte();
									if (pk == -1)
									{
										PDFUtil.Report.Err("Trailer\\XRefStream", "ERROR:Ran out of data!");
										return;
									}
									else
									{
										if (k == 0)
											pa2[i] = pk;
										else
											pa2[i] = (pa2[i] << 8) + pk;
									}
								}
								else
								{
									switch (i)
									{
										case 0:
											pa2[i] = 1;
											break;
										case 1:
											pa2[i] = 0;
											break;
										case 2:
											pa2[i] = 0;
											break;
									}
								}
								k++;
								if (k >= pa[i])
								{
									k = 0;
									i++;
								}
							}
							switch (pa2[0])
							{
								// A used entry takes its position and generation from the list; if
								// the list slot is null, the entry keeps its decoded values.
								case 1:
									PDFXRef oXRef = pXRefList[pos];
									if (oXRef == null)
										break;
									pa2[1] = (int)oXRef.Position;
									pa2[2] = oXRef.Generation;
									paW[1] = MaxWidth(oXRef.Position, paW[1]);
									paW[2] = MaxWidth(oXRef.Generation, paW[2]);
									break;
								case 2:
								case 0:
									paW[1] = MaxWidth(pa2[1], paW[1]);
									paW[2] = MaxWidth(pa2[2], paW[2]);
									break;
							}
							// pa2 is reused for the next entry, so each row is stored as a copy.
							oBuf.Add((Int32[])pa2.Clone());
						}
					}

					PDFArray oWidth2 = new PDFArray();
					oWidth2.Add(new PDFNumberInt(paW[0]));
					oWidth2.Add(new PDFNumberInt(paW[1]));
					oWidth2.Add(new PDFNumberInt(paW[2]));
					// The new widths replace W before the entries are written with them.
					m_oStream[KEY_XREFOBJ_W] = oWidth2;

					foreach (Int32[] paList in oBuf)
					{
						for (i = 0; i < paW.Length; i++)
						{
							for (int j = paW[i]; j > 0; j--)
							{
								oBuf2.WriteByte((byte)((paList[i] >> (8 * (j - 1))) & 0xff));
							}
						}
					}

					PDFDictionary oFilterDict = new PDFDictionary();
					oFilterDict["Predictor"] = new PDFNumberInt(12);
					// Columns again equals the new entry width.
					oFilterDict["Columns"] = new PDFNumberInt(paW[0] + paW[1] + paW[2]);
					m_oStream.SetFilter(PDFTypes.PDFStream.FilterEnum.FLATE_FULLNAME, oFilterDict);
					m_oStream.Compress(pDoc, oBuf2);

				}

			}
		}

		#endregion Methods
	}
}
