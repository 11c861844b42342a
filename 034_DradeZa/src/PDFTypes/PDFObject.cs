using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Mirilix.Core.Utilities.Threading;
using DradeZa.Properties;
using DradeZa.Util;

namespace DradeZa.PDFTypes
{
	//abstract representation of the 8 PDF object types as defined in the PDF specs
	public partial class PDFObject
	{
		internal PDFObject()
		{
		}

		#region Fields

		//Object Markers / Delimiter tokens
		internal const string KEY_TYPE = "Type";

		internal const string NEW_LINE = "\n";
		internal const byte NEW_LINE_BYTE = (byte)'\n';
		internal const string WHITE_SPACE_STRING = " \n\r\t\f\0";
		internal const string WHITE_SPACE_2_STRING = " \n\r";
		internal const string END_OF_LINE_STRING = "\n\r";
		internal const string DELIMITER_STRING = "()<>[]{}%/";
		internal const string WHITE_SPACE_DELIMITER_STRING = " \n\r\t\f\0()<>[]{}%/";

		internal static char[] WHITE_SPACE_CHAR = WHITE_SPACE_STRING.ToCharArray();
		internal static byte[] WHITE_SPACE = PDFUtil.StrToByte(WHITE_SPACE_STRING);

		internal static char[] WHITE_SPACE_2_CHAR = WHITE_SPACE_2_STRING.ToCharArray();
		internal static byte[] WHITE_SPACE_2 = PDFUtil.StrToByte(WHITE_SPACE_2_STRING);

		internal static char[] END_OF_LINE_CHAR = END_OF_LINE_STRING.ToCharArray();
		internal static byte[] END_OF_LINE = PDFUtil.StrToByte(END_OF_LINE_STRING);

		internal static char[] DELIMITER_CHAR = DELIMITER_STRING.ToCharArray();
		internal static byte[] DELIMITER = PDFUtil.StrToByte(DELIMITER_STRING);

		internal static char[] WHITE_SPACE_DELIMITER_CHAR = WHITE_SPACE_DELIMITER_STRING.ToCharArray();
		internal static byte[] WHITE_SPACE_DELIMITER = PDFUtil.StrToByte(WHITE_SPACE_DELIMITER_STRING);

		internal static byte[] STREAM = PDFUtil.StrToByte( "stream" );

		internal const string BEGIN_OBJ_STRING = "obj";

		internal static byte[] BEGIN_OBJ = PDFUtil.StrToByte( BEGIN_OBJ_STRING );

		internal const string END_OBJ_STRING = "endobj";

		internal static byte[] END_OBJ = PDFUtil.StrToByte( END_OBJ_STRING );

		#endregion Fields

		// used to map an object back to it parent container to identify the path to retrieval
		internal virtual PDFObject PDFParentObj
		{
			get
			{
				PDFUtil.Report.Err("Attempting to retrieve PDFObject parent from unsupported type");
				return null;
			}
			set { }
		}

		// returns true if the object support ParentTracking
		internal virtual bool SupportsParentTracking
		{
			get { return false; }
		}

		// used to set object parent container
		internal void SetPDFParentObj(PDFObject pValue)
		{
			if (SupportsParentTracking)
			{
				PDFObject value = pValue;
				//if pValue is a PDFXRef lets default to the PDFXRefPtr value of the XRef
				if (value is PDFXRef)
					value = (value as PDFXRef).GetXRefPtr();
				PDFParentObj = value;
			}

		}

		/// <summary>
		/// Return the 1st XRefPtr that an object may have as it's parent.  If none return null
		/// </summary>
		internal PDFXRefPtr PDFXRefPtrParentRoot
		{
			get
			{
				PDFObject parent = PDFParentObj;

				if (parent == null)
					return null;

				// if this parent is an XRefPtr then return it
				if (parent is PDFXRefPtr)
					return parent as PDFXRefPtr;

				return parent.PDFXRefPtrRoot;
			}
		}

		// returns the PDFXRefPtr parent of this object(if any) or itself if this object is a PDFXRefPtr
		internal PDFXRefPtr PDFXRefPtr
		{
			get
			{
				if (this is PDFXRefPtr)
					return this as PDFXRefPtr;

				if (this is PDFXRef)
					return (this as PDFXRef).GetXRefPtr();

				return PDFParentObj as PDFXRefPtr;
			}
		}

		internal virtual PDFXRefPtr PDFXRefPtrRoot
		{
			get
			{
				if (this is PDFXRefPtr)
					return this as PDFXRefPtr;

				PDFObject parent = PDFParentObj;

				if (parent == null)
					return null;

				// if this parent is an XRefPtr then return it
				if (parent is PDFXRefPtr)
					return parent as PDFXRefPtr;

				return parent.PDFXRefPtrRoot;
			}
		}

		public virtual PDFObject Clone()
		{
			return null;
		}

		public virtual PDFObject CloneFull()
		{
			return Clone();
		}

		public virtual string ToPDFString()
		{
			throw new NotSupportedException(Resources.ErrMsgPDFObjectDoesNotSupportToPDFString);
		}

		public virtual void WriteData(TransactionWriter pBW)
		{
			pBW.Write(ToPDFString());
		}

		public virtual long GetSize() {
			// This seems like a bad/naive way to use this function. It will have many scenarios when the ToPDFString is not the exact size of the item.
			return ToPDFString().Length;
		}


		#region PDFDictionary Data

		protected void WriteDataStringLength(TransactionWriter pBW, int pLength)
		{
			pBW.Write7BitInt(pLength);
		}

		protected void WriteDataString(TransactionWriter pBW, string pString)
		{
			foreach (var c in pString)
				pBW.Write(c);
		}
    
		#endregion PDF Obj Data

		public virtual void ToPDFStream(Document pDoc, Stream pStream)
		{
			throw new NotSupportedException(Resources.ErrMsgPDFObjectDoesNotSupportToPDFStream);
		}

		//used by gui / debug / dump out
		public virtual string ToFormatedPDFString(int pIndent, bool pShowPointerHints)
		{
			if (pIndent > 0)
			{
				StringBuilder valStr = new StringBuilder();
				valStr.Append(' ', pIndent);
				valStr.Append(ToPDFString());
				return valStr.ToString();
			}
			return ToPDFString();
		}

		public virtual bool CompareData(PDFObject pData)
		{ 
			return this == pData;
		}



		// Uses a 'shortcut' meaning if dictionaries, arrays, or streams are pointers and they are the same pointers
		//    then they are assumed equal
		public bool DeepCompareData(Document pDoc, PDFObject pData)
		{
			return DeepCompareData(pDoc, pData, 
				new HashSet<Tuple<PDFXRefPtr, PDFXRefPtr>>());
		}

		public virtual bool DeepCompareData(Document pDoc, PDFObject pData,
			HashSet<Tuple<PDFXRefPtr, PDFXRefPtr>> pComparisons)
		{
			return CompareData(pData);
		}


		public static PDFBlockStream GetObject(Stream pStream, long pStartPos, int pIndex, ushort pGeneration, long pEndPos)
		{
			//If the objects are tiny then use the old way which uses IO
			if (pEndPos - pStartPos < 16)
			{
				//if the endPos is -1, data depends on xref table integrity which may be incorrect 
				if (pEndPos >= 0) 
					PDFUtil.Report.Msg("PDFObject.GetObject_Old", (pEndPos - pStartPos).ToString());

				return GetObject_OLD(pStream, pStartPos, pIndex, pGeneration, pEndPos);
			}

			long size = pEndPos - pStartPos + 1;
			if (pStream.CanSeek)
				size = Math.Min(size, pStream.Length - pStartPos);
			if (size <= 0)
				return null;
			if (size > int.MaxValue)
				return GetObject_OLD(pStream, pStartPos, pIndex, pGeneration, pEndPos);

			int len = (int)size;


			PDFBlockStream sub = ReadBlock(pStream, pStartPos, len);
			if (sub == null)
				return null;

			int i = -1, genInd = -1;

			int j = sub.IndexOfAny(WHITE_SPACE_2);
			if (j == 0)
				j = sub.IndexOfAfterChange(32, j, sub.Count);
			if (j > -1)
				i = sub.SubBlock(0, j).ToIntNOE();

			if (j == -1)
			{
				PDFUtil.Report.Debug("Bad xref found", "Attempting GetObject_OLD instead");
				return GetObject_OLD(pStream, pStartPos, pIndex, pGeneration, pEndPos);

			}
			if ((pIndex != -1) && (pIndex != i))
				return null;

			int startInd = j + 1;
			j = sub.IndexOfAny(WHITE_SPACE_2, startInd);
			if (j > -1)
			{
				while (j == startInd)
					j = sub.IndexOf(32, ++startInd);

				genInd = sub.SubBlock(startInd, (j - startInd + 1)).ToIntNOE();
				j = sub.IndexOf(111/*o*/, j + 1) - 1;
			}
			if ((j < 0) || ((pIndex != -1) && (pGeneration != genInd)))
				return null;


			j = sub.IndexAfterWS(j + 4);


			int i2 = sub.LastIndexOf(END_OBJ);
			if (i2 == -1)
			{
				PDFObject obj = null;
				PDFBlockStream block = null;
				try
				{
					block = sub.SubBlock(j);
					obj = PDFObject.ParseData(block);
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e);
				}

				//if we hit the next 'n' objects then we need to punt and use the OLD version to retrieve this object
				if ((obj == null) || (obj is PDFNull))
				{
					block = GetObject_OLD(pStream, pStartPos, pIndex, pGeneration, pEndPos);
				}

				// if we parsed the block and ended up with a stream then we need to compare the lengths, if the OLD is longer than the new then
				// use the OLD one since we should have parsed the whole stream
				else if (obj is PDFStream)
				{
					var tmpBlock = GetObject_OLD(pStream, pStartPos, pIndex, pGeneration, pEndPos);
					if ((block != null) && (tmpBlock != null) && (tmpBlock.Length > block.Length))
						block = tmpBlock;
				}

				return block;
			}

			return sub.SubBlock(j, (i2 - j));
		}

		public static PDFBlockStream GetObject_OLD(Stream pStream, long pStartPos, int pIndex, ushort pGeneration, long pEndPos)
		{
			//Seek to start of object offset
			pStream.Seek(pStartPos, SeekOrigin.Begin);
			StringBuilder sb = new StringBuilder();
			bool bBeginObj = false;
			int phase = 0;
			MemoryStream ms = null;
			bool bEndObj = false;

			//extract the index from the start tokens
			while (true)
			{
				int curVal = pStream.ReadByte();
				if (curVal == -1)
					return null;

				if ((char)curVal == ' ')
				{
					string val = sb.ToString();
					switch (phase)
					{
						case 0: // check index Number
							{
								if (pIndex != -1)
								{
									int i;
									bool bRes = Int32.TryParse(val, out i);
									if ((bRes && pIndex != i) || !bRes) // error
									{
										PDFUtil.Report.Debug("Parse int failed/xref index mismatch", "GetObject_OLD");
										return null;
									}
								}
								break;
							}
						case 1: // check generation
							{
								if (pIndex != -1)
								{
									ushort i;
									bool bRes = UInt16.TryParse(val, out i);
									if ((bRes && pGeneration != i) || !bRes) // error
									{
										PDFUtil.Report.Debug("Parse ushort failed/generation mismatch", "GetObject_OLD");
										return null;
									}
								}
								pStream.Position += BEGIN_OBJ.Length;
								bBeginObj = true;
								break;
							}
						default:
							{
								return null;
							}
					}

					sb.Length = 0;
					++phase;
				}
				else
					sb.Append((char)curVal);

				if (bBeginObj)
					break;
			}

			ms = new System.IO.MemoryStream();
			bEndObj = false;

			do
			{
				int curVal = pStream.ReadByte();
				if (curVal == -1)
				{
					bEndObj = true;
					continue;
				}

				if ((char)curVal != 'j')
				{
					ms.WriteByte((byte)curVal);
					continue;
				}

				ms.WriteByte((byte)curVal);
				if (ms.Position < END_OBJ.Length)
					continue;

				long pos = ms.Position;
				ms.Position -= END_OBJ.Length;
				bEndObj = ((ms.ReadByte() == 'e') && (ms.ReadByte() == 'n') && (ms.ReadByte() == 'd') && (ms.ReadByte() == 'o') && (ms.ReadByte() == 'b'));

				ms.Position = pos;
			}
			while (!bEndObj);


			return new PDFBlockStream(ms.ToArray());
		}


		public static PDFObject ParseData(string pData)
		{
			PDFBlockStream tmp = new PDFBlockStream(pData);
			return ParseData(tmp);
		}
		public static PDFObject ParseData(PDFBlockStream pData)
		{
			int i = 0;
			if (pData != null)
				return ParseData(pData, ref i);
			else
				return PDFNull.PDF_NULL;
		}

		public static bool IsWhiteSpace( byte pVal )
		{
			switch ( pVal )
			{
				case 0x00:
				case 0x09:
				case 0x0A:
				case 0x0C:
				case 0x0D:
				case 0x20: return true;
			}

			return false;
		}

		public static PDFObject ParseData(PDFBlockStream pData, ref int pMarker)
		{
			if (pData == null)
			{
				pMarker = pMarker + 1;
				return PDFNull.PDF_NULL;
			}

			if (pData.Count <= 0)
			{
				PDFUtil.Report.Msg("Parse", "PDFObject: data length 0");
				return PDFNull.PDF_NULL;
			}

			// skip white space
			while ( PDFObject.IsWhiteSpace( pData[ pMarker ] ) )
				pMarker++;

			int i;
			switch (pData[pMarker])
			{
				case ((byte)'0'):
				case ((byte)'1'):
				case ((byte)'2'):
				case ((byte)'3'):
				case ((byte)'4'):
				case ((byte)'5'):
				case ((byte)'6'):
				case ((byte)'7'):
				case ((byte)'8'):
				case ((byte)'9'):
				case ((byte)'+'):
				case ((byte)'-'):
				case ((byte)'.'):
					return PDFNumber.ParseData(pData, ref pMarker);

				case ((byte)'('):
					return PDFString.ParseData(pData, ref pMarker);

				case ((byte)'<'):
					if (pData.Count > pMarker + 1 && pData[pMarker + 1] == '<')
					{
						PDFDictionary tmpDict =
							PDFDictionary.ParseData(pData, ref pMarker);
						if (pData.Count > pMarker + 10 &&
							pData.IndexOf((byte) '>', pMarker, 4) == -1 &&
							 pData.IndexOfIgnoreWS(STREAM, pMarker, 7) > -1)
							return PDFStream.ParseData(pData, ref pMarker, tmpDict);
						else
							return tmpDict;
					}
					else
					{
						return PDFString.ParseData(pData, ref pMarker);
					}

				case ((byte)'['):
					return PDFArray.ParseData(pData, ref pMarker);

				case ((byte)'{'):
					PDFUtil.Report.Err("PDFObject: Invalid Token '{'");
					break;
				case ((byte)'/'):
					return PDFName.ParseData(pData, ref pMarker);

				case ((byte)'%'):
					// read the comment until to the end of the line and then call parse
					// with the up dated parser
					i = pData.IndexOfAny(END_OF_LINE, pMarker);
					if (i > pMarker)
						pMarker = i + 1;
					else
					{
						pMarker = pData.Count;
						return PDFNull.PDF_NULL;
					}
					return ParseData(pData, ref pMarker);

				case ((byte)'f'):
				case ((byte)'t'):
					return PDFBool.ParseData(pData, ref pMarker);

				case ((byte)'n'):
					return PDFNull.ParseData(pData, ref pMarker);

				case ((byte)'T'):
					return PDFName.ParseData(pData, ref pMarker, false);

				default:
					PDFUtil.Report.Err("Parse", "PDFObject: Default Invalid Token '" + pData[pMarker] + "'");
					break;
			}

			pMarker = pMarker + 1;
			return PDFNull.PDF_NULL;

		}

		#region File IO

		internal static void WriteLine(Stream pStream, string pData)
		{
			if ((pStream != null) && (pStream.CanWrite))
			{
				foreach (var c in pData)
					pStream.WriteByte((byte) c);
				foreach (var c in NEW_LINE)
					pStream.WriteByte((byte) c);
			}
		}

		internal static void Write(Stream pStream, string pData)
		{
			if ((pStream != null) && (pStream.CanWrite))
			{
				foreach (var c in pData)
					pStream.WriteByte((byte) c);
			}
		}

		internal static string ReadLine(Stream pStream)
		{
			if ((pStream != null) && (pStream.CanRead))
			{
				var str = new StringBuilder();
				while (true)
				{
					int curVal = pStream.ReadByte();

					if (curVal == -1)
					{
						if (str.Length > 0)
							return str.ToString();
						return null;
					}

					if ((curVal == (byte) '\n') || (curVal == (byte) '\r'))
					{
						if (str.Length == 0)
							continue;
						return str.ToString();
					}

					str.Append((char) curVal);
				}
			}
			return null;
		}

		internal static string ReadLine(Stream pStream, int pMaxChars)
		{
			if ((pStream != null) && (pStream.CanRead))
			{
				var str = new StringBuilder();
				for (int i = 0; i < pMaxChars; i++)
				{
					int curVal = pStream.ReadByte();

					if (curVal == -1)
					{
						if (str.Length > 0)
							return str.ToString();
						return null;
					}

					if ((curVal == (byte) '\n') || (curVal == (byte) '\r'))
					{
						if (str.Length == 0)
							continue;
						return str.ToString();
					}

					str.Append((char) curVal);
				}
				return str.ToString();
			}
			return null;
		}

		internal static string ReadWord(Stream pStream)
		{
			if ((pStream != null) && (pStream.CanRead))
			{
				bool bFound = false;
				var str = new StringBuilder();
				while (true)
				{
					int curVal = pStream.ReadByte();

					if (curVal == -1)
						return str.ToString();
					else if ((curVal == (byte) '\n')
							 || (curVal == (byte) '\t')
							 || (curVal == (byte) '\r')
							 || (curVal == (byte) '\f')
							 || (curVal == (byte) '\0')
							 || (curVal == (byte) ' '))
					{
						if (!bFound)
							str.Append((char) curVal);
						else
							return str.ToString();
					}
					else
					{
						bFound = true;
						str.Append((char) curVal);
					}
				}
			}
			return null;
		}

		// used to read a 'word' from an input stream, sets the file ptr to begin after the word using getc
		internal static string ReadWordWithWS(Stream pStream)
		{
			if ((pStream != null) && (pStream.CanRead))
			{
				bool bFound = false, bPrevFound = false;
				var str = new StringBuilder();
				while (true)
				{
					int curVal = pStream.ReadByte();

					if (curVal == -1)
						return str.ToString();
					else if ((curVal == (byte) '\n')
							 || (curVal == (byte) '\t')
							 || (curVal == (byte) '\r')
							 || (curVal == (byte) '\f')
							 || (curVal == (byte) '\0')
							 || (curVal == (byte) ' '))
					{
						str.Append((char) curVal);
						bPrevFound = bFound;

						if (!pStream.CanSeek && bPrevFound)
							return str.ToString();
						continue;
					}
					else
					{
						bFound = true;
						if (bPrevFound)
							break;
					}

					str.Append((char) curVal);
				}

				//step back so the first character of the next word is read again
				pStream.Position -= 1;

				return str.ToString();
			}
			return null;
		}

		public static PDFBlockStream ReadBlock(Stream pStream, int pSize)
		{
			if (pSize < 0)
				return null;

			if ((pStream != null) && (pStream.CanRead))
			{
				if (pStream.CanSeek)
					pSize = (int)Math.Min((long)pSize, Math.Max(0L, pStream.Length - pStream.Position));

				byte[] buf = null;
				try
				{
					buf = new byte[pSize];
				}
				catch (OutOfMemoryException)
				{
					GC.Collect();
					buf = new byte[pSize]; //if there's a memory leak, here's where we'll see the exception
				}
				int read = -1;
				int end;
				for (end = 0; (end != pSize) && (read != 0); end += read)
					read = pStream.Read(buf, end, (int)(pSize - end));

				if (end > 0)
					return new PDFBlockStream(buf, 0, end - 1);
			}
			return null;
		}

		public static PDFBlockStream ReadBlock(Stream pStream)
		{
			if ((pStream != null) && (pStream.CanRead))
			{
				var ms = new MemoryStream();
				while (true)
				{
					int curVal = pStream.ReadByte();
					if (curVal == -1)
						break;
					ms.WriteByte((byte)curVal);
				}
				if (ms.Position > 0)
					return new PDFBlockStream(ms.GetBuffer(), 0, (int)ms.Position - 1);
			}
			return null;
		}

		public static PDFBlockStream ReadBlock(Stream pStream, long pPosition, int pSize)
		{
			if ((pStream != null) && (pStream.CanRead))
			{
				var streamInfo = pStream as FileStreamThreadSafe;
				if (streamInfo != null)
				{
					var t = streamInfo.ReadBuffer(pPosition, pSize);

					return t != null ? new PDFBlockStream(t) : null;
				}
			
				// generic version just to remain future proof
				pStream.Seek(pPosition, SeekOrigin.Begin);
				return ReadBlock(pStream, pSize);
			}
			return null;
		}

		#endregion File IO

		internal static int GetSize(Document pDoc, PDFObject pObj)
		{
			return GetSize(pDoc, pObj, new HashSet<PDFXRefPtr>());
		}

		// used to compute key information about the size of documents.  Since documents can cross reference each other
		//    to keep track of the calculations we mantain a hash of visitations
		internal static int GetSize(Document pDoc, PDFObject pObj, HashSet<PDFXRefPtr> pTrackPoints)
		{
			if (pObj == null)
				return 0;

			if (pObj is PDFDictionary || pObj is PDFArray)
			{
				if (pTrackPoints.Contains(pObj.PDFXRefPtrRoot))
					return 0;
				else
					pTrackPoints.Add(pObj.PDFXRefPtrRoot);
			}

			int len = 0;

			if (pObj is PDFStream)
			{
				var stream = (pObj as PDFStream);
				foreach (string s in stream.GetKeys())
				{
					var value = stream[s];

					if (value is PDFXRefPtr)
						len += GetSize(pDoc, pDoc.GetXRefItem(value), pTrackPoints);
				}

				len += (int)stream.DataBlock.Length + stream.ToPDFStringDictOnly().Length + 18;
			}
			else if (pObj is PDFDictionary)
			{
				PDFDictionary dict = pObj as PDFDictionary;
				foreach (string s in dict.GetKeys())
				{
					var value = dict[s];
					if (value is PDFXRefPtr)
						len += GetSize(pDoc, pDoc.GetXRefItem(value), pTrackPoints);
				}
				len += dict.ToPDFString().Length;
			}
			else if (pObj is PDFArray)
			{
				var array = pObj as PDFArray;
				foreach (PDFObject o in array)
				{
					if (o is PDFXRefPtr)
						len += GetSize(pDoc, pDoc.GetXRefItem(o), pTrackPoints);
				}
				len += array.ToPDFString().Length;
			}
			else if (pObj != null)
				len += pObj.ToPDFString().Length;

			return len;
		}

		/// <summary>
		/// Get all of the object references within the object
		/// </summary>
		/// <param name="pObj">The object to get references in</param>
		/// <returns></returns>
		public static List<PDFXRefPtr> GetReferences(PDFObject pObj)
		{
			var retList = new List<PDFXRefPtr>();
			GetReferences(pObj, retList);

			return retList;
		}

		private static void GetReferences(PDFObject pObj, List<PDFXRefPtr> references)
		{
			if (pObj == null)
				return;

			if (pObj is PDFDictionary)
			{
				var dict = pObj as PDFDictionary;
				foreach (string str in dict.GetKeys())
				{
					var item = dict[str];
					if (item is PDFXRefPtr)
						references.Add(item as PDFXRefPtr);
					else
						GetReferences(item, references);
				}
			}
			else if (pObj is PDFArray)
			{
				var array = pObj as PDFArray;
				foreach (var item in array)
				{
					if (item is PDFXRefPtr)
						references.Add(item as PDFXRefPtr);
					else
						GetReferences(item, references);
				}
			}

		}

		/// <summary>
		/// Remaps objects contained in a Dictionary or Array based upon their entries within a hashset.
		/// </summary>
		/// <param name="pObjHash">A dictionary keyed by PDFXRefPtr and holding the PDFXRef with only the PDFObject set to the object to remap to.  The XRefPtr values will get
		/// replaced with the XRefs object reference</param>
		/// <param name="pBaseObject">The PDFObject to remap its children based upon the hash indicies</param>
		public static void RemapPointers(Dictionary<PDFXRefPtr, PDFObject> pObjHash, PDFObject pBaseObject)
		{
			RemapPointers(pObjHash, pBaseObject, true);
		}

		/// <summary>
		/// Remaps objects contained in a Dictionary or Array based upon their entries within a hashset.
		/// </summary>
		/// <param name="pObjHash">A dictionary keyed by PDFXRefPtr and holding the PDFXRef with only the PDFObject set to the object to remap to.  The XRefPtr values will get
		/// replaced with the XRefs object reference</param>
		/// <param name="pBaseObject">The PDFObject to remap its children based upon the hash indicies</param>
		/// <param name="pSetPtrUnhashedPtrToNull">If true, any PDFXRefPtr that should have been remapped, but was not found
		/// in the dictionary will be replaced with PDFNull, defaults to true</param>
		public static void RemapPointers(Dictionary<PDFXRefPtr, PDFObject> pObjHash, PDFObject pBaseObject, bool pSetPtrUnhashedPtrToNull)
		{
			if (pBaseObject is PDFArray)
			{
				PDFArray pArray = pBaseObject as PDFArray;
				for (int i = 0; i < pArray.Length; i++)
				{
					var curItem = pArray[i];
					if (curItem is PDFXRefPtr)
					{
						PDFObject valObj = null;

						if (pObjHash.TryGetValue(curItem as PDFXRefPtr, out valObj))
							pArray[i] = ((valObj as PDFXRef).GetXRefPtr());
						else if (pSetPtrUnhashedPtrToNull)
							pArray[i] = PDFNull.PDF_NULL;
					}
					else if ((curItem is PDFArray) || (curItem is PDFDictionary))
						RemapPointers(pObjHash, curItem, pSetPtrUnhashedPtrToNull);
				}
			}
			else if (pBaseObject is PDFDictionary)
			{
				PDFDictionary pDict = pBaseObject as PDFDictionary;
				List<string> keys = new List<string>(pDict.GetKeys());

				for (int i = 0; i < keys.Count; i++)
				{
					var key = keys[i];
					var curItem = pDict[key];

					if (curItem is PDFXRefPtr)
					{
						PDFObject valObj = null;

						if (pObjHash.TryGetValue(curItem as PDFXRefPtr, out valObj))
							pDict[key] = ((valObj as PDFXRef).GetXRefPtr());
						else if (pSetPtrUnhashedPtrToNull)
							pDict[key] = PDFNull.PDF_NULL;

					}
					else if ((curItem is PDFArray) || (curItem is PDFDictionary))
						RemapPointers(pObjHash, curItem, pSetPtrUnhashedPtrToNull);
				}
			}
		}

		/// <summary>
		/// Gets a dictionary of all objects referenced from the base object
		/// </summary>
		/// <param name="pSourceDoc">The document containing the items to copy the source object</param>
		/// <param name="pBaseObject">The starting point for hashing the document objects</param>
		/// <param name="pMasterHash">The dictionary to store the results in. It is keyed by PDFXRefPtr and holds PDFXRefs</param>
		internal static bool GetPtrBasedObjects(Document pSourceDoc, PDFObject pBaseObject,
			Dictionary<PDFXRefPtr, PDFObject> pMasterHash, bool pIncludePageObj)
		{
			return GetPtrBasedObjects(pSourceDoc.XRefList, pSourceDoc.Stream, pBaseObject, pMasterHash,
				/*pIncludePageObj*/ pIncludePageObj, /*pIncludeSubPage*/ false, /*pRemovePagePointer*/false, null/*pExcludeList*/);
		}

		internal static bool GetPtrBasedObjects(Document pSourceDoc, PDFObject pBaseObject,
			Dictionary<PDFXRefPtr, PDFObject> pMasterHash, bool pIncludePageObj, List<PDFXRefPtr> pExcludeList)
		{
			return GetPtrBasedObjects(pSourceDoc.XRefList, pSourceDoc.Stream, pBaseObject, pMasterHash,
				/*pIncludePageObj*/ pIncludePageObj, /*pIncludeSubPage*/ false, /*pRemovePagePointer*/false, pExcludeList);
		}

		internal static bool GetPtrBasedObjects(Document pSourceDoc, PDFObject pBaseObject,
			Dictionary<PDFXRefPtr, PDFObject> pMasterHash, bool pIncludePageObj, bool pIncludeFileAttach, List<PDFXRefPtr> pExcludeList)
		{
			return GetPtrBasedObjects(pSourceDoc.XRefList, pSourceDoc.Stream, pBaseObject, pMasterHash,
				/*pIncludePageObj*/ pIncludePageObj, /*pIncludeSubPage*/ false, /*pRemovePagePointer*/false, pIncludeFileAttach, pExcludeList);
		}

		/// <summary>
		/// Gets a dictionary of all objects hanging off of this particular object
		/// </summary>
		/// <param name="pBaseObject">The root item to start pulling entries from.</param>
		/// <param name="pMasterHash">The hash to load with results.</param>
		/// <param name="pIncludePage">True to pull page commects also</param>
		/// <param name="pIncludeSubPage"></param>
		/// <param name="pRemovePagePointer">true to remove the key entries of any 'Page' items</param>
		/// <param name="pExcludeList">Set of XRefs not to copy down</param>
		/// <returns></returns>
		internal static bool GetPtrBasedObjects(XRefList pXRefList, Stream pDocStream, PDFObject pBaseObject,
			Dictionary<PDFXRefPtr, PDFObject> pMasterHash, bool pIncludePage, bool pIncludeSubPage
			, bool pRemovePagePointer, List<PDFXRefPtr> pExcludeList = null)
		{
			return GetPtrBasedObjects(pXRefList, pDocStream, pBaseObject, pMasterHash, pIncludePage, pIncludeSubPage, pRemovePagePointer, true, pExcludeList);
		}


		internal static bool GetPtrBasedObjects(XRefList pXRefList, Stream pDocStream, PDFObject pBaseObject,
			Dictionary<PDFXRefPtr, PDFObject> pMasterHash, bool pIncludePage, bool pIncludeSubPage
			, bool pRemovePagePointer, bool pIncludeFileAttach, List<PDFXRefPtr> pExcludeList)
		{
			Stack<PDFObject> stack = new Stack<PDFObject>();
			stack.Push(pBaseObject);

			while (stack.Count > 0)
			{
				var obj = stack.Pop();

				if (obj is PDFXRefPtr)
				{
					PDFXRefPtr xrefPtr = obj as PDFXRefPtr;
					if (((pExcludeList == null) || (!pExcludeList.Contains(xrefPtr)))
						 && (!pMasterHash.ContainsKey(xrefPtr)))
					{

						try
						{
							var xrefData = pXRefList.GetObjItemDataChecked(xrefPtr, pDocStream);
							pMasterHash[xrefPtr] = xrefData;
							stack.Push(xrefData);
						}
						catch (Exception e)
						{
							PDFUtil.Report.Err(e);
						}
					}
					continue;
				}

				if (obj is PDFArray)
				{
					foreach (PDFObject o in (obj as PDFArray))
					{
						if (o is PDFXRefPtr ||
							 o is PDFArray ||
							 o is PDFDictionary)
							stack.Push(o);
					}
					continue;
				}

				if (obj is PDFDictionary)
				{
					PDFDictionary dict = obj as PDFDictionary;
					PDFName typeName = dict[KEY_TYPE] as PDFName;
					bool bIsPage = ((typeName != null) && (typeName.Value == "Page"));

					if (!pIncludePage && bIsPage)
					{
						// retrieve the key and PDFXRef relating to this Page
						var curKey = dict.PDFXRefPtr;
						if (curKey != null)
						{
							// if we should just remove the reference remove it since it really is a 'copy' of the
							//   object we are working with
							if (pRemovePagePointer)
								pMasterHash.Remove(curKey);
							// if we just want to null it out then do so
							else
								pMasterHash[curKey] = null;
							continue;
						}
					}

					// If we should not include File Attachments and this object is a File Attachment, skip it.
					if (!pIncludeFileAttach && IsFileAttachmentAnnotation(dict))
					{
						// Remove the file stream, if there is one since we don't keep file streams in the master hash.
						if (dict.ContainsKey("FS"))
						{
							var fStreamRef = dict["FS"] as PDFXRefPtr;
							if (fStreamRef != null)
								pMasterHash[fStreamRef] = null; 
						}

						// Remove self from parent's list of hashed objects -- delete object is not safe to call repeatedly.
						if (dict.PDFXRefPtr != null)
							pMasterHash.Remove(dict.PDFXRefPtr);

						continue; 
					}

					if (dict is PDFStream)
					{
						var lengthObj = dict["Length"];
						if (lengthObj is PDFXRefPtr)
						{
							lengthObj = pXRefList.GetObjItemData(lengthObj as PDFXRefPtr, pDocStream);
							if (lengthObj is PDFNumber)
								dict["Length"] = lengthObj.Clone();
							else
								dict.Remove("Length");
						}
					}

					foreach (string key in dict.GetKeys())
					{
						if (bIsPage && ((key == "Parent") || (key == "B")))
							continue;

						var value = dict[key];

						if (value is PDFXRefPtr ||
							 value is PDFArray ||
							 value is PDFDictionary)
							stack.Push(value);
					}
					continue;
				}
			}
			return true;
		}

		internal static void NullChildXRefPtrs(Document pDoc, PDFObject pBaseObject,
			Dictionary<PDFXRefPtr, PDFObject> pMasterHash, HashSet<PDFXRefPtr> pVisited = null)
		{
			pVisited = pVisited ?? new HashSet<PDFXRefPtr>();
			if (pBaseObject is PDFXRefPtr)
			{
				PDFXRefPtr ptr = pBaseObject as PDFXRefPtr;
				if (!pVisited.Add(ptr))
					return;
				if (pMasterHash.ContainsKey(ptr))
					pMasterHash[ptr] = null;

				PDFObject obj = pDoc.GetXRefItem(ptr);
				NullChildXRefPtrs(pDoc, obj, pMasterHash, pVisited);
				return;
			}

			if (pBaseObject is PDFArray)
			{
				PDFArray pArray = pBaseObject as PDFArray;
				foreach (PDFObject current in pArray)
					NullChildXRefPtrs(pDoc, current, pMasterHash, pVisited);
				return;
			}

			if (pBaseObject is PDFDictionary)
			{
				PDFDictionary pDict = pBaseObject as PDFDictionary;
				foreach (string str in pDict.GetKeys())
					NullChildXRefPtrs(pDoc, pDict[str], pMasterHash, pVisited);
			}
		}

		private static bool IsFileAttachmentAnnotation(PDFDictionary dict)
		{
			var typeName = dict[KEY_TYPE] as PDFName;

			if ((typeName?.Value == "Annot") && (dict.ContainsKey("Subtype")))
			{
				var subtypeName = dict["Subtype"] as PDFName;

				return subtypeName?.Value == "FileAttachment";
			}

			return false;
		}
	}
}
