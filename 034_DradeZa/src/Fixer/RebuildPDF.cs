/*
 * Recovers a PDF's object table and trailer by scanning the file's raw bytes instead of reading
 * its cross-reference table. Rebuild opens the document's backing file, and ParseObjects walks it
 * one byte at a time through a sliding window of three 1024-byte buffers, recording every "N G
 * obj" header and merging each trailer dictionary it meets. RebuildXRefObjectList then turns the
 * headers into a list indexed by object number, and FindBestTrailer picks the newest trailer whose
 * Root resolves to a Catalog. The stream opened in Open must stay open through FindBestTrailer,
 * and Parse closes it afterwards, on success or on failure.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Annotations;
using DradeZa.PDFTypes;

namespace DradeZa.Fixer
{

	internal class RebuildPDF
	{
		/// <summary>
		/// Size of each window buffer; it also caps how far GetStringPeak can look ahead or behind,
		/// so a trailer dictionary is parsed from at most the next 515 bytes.
		/// </summary>
		const int BUFFER_SIZE = 1024;

		Stream m_oBufStream;
		Document m_oDoc;

		string m_sPath;
		bool m_bIsTempFileStream;
		string m_iTempCRC;

		int m_iStartPos;
		int m_iEndPos;
		List<PDFDictionary> m_oTrailerList;
		PDFDictionary m_oTrailer;
		List<PDFXRef> m_oObjList;

		/// <summary>
		/// Absolute offset of the current byte; it starts at -1 so the first byte read is offset 0.
		/// </summary>
		int m_iFilePos;
		byte[] m_oPrevBuf;
		byte[] m_oCurBuf;
		byte[] m_oNextBuf;
		int m_iCurPos;
		int m_iCurBufReadSize;
		int m_iNextBufReadSize;
		bool m_bFinishedRead;

		StringBuilder m_oSB;

		#region Public

		/// <summary>
		/// A temp-file stream is reopened by name and CRC, otherwise the local file is used; null
		/// means there was no source or parsing failed.
		/// </summary>
		public static RebuildPDF Rebuild(Document pDoc)
		{
			RebuildPDF oRpdf = null;
			Remote.TempFileStream oTempFileStream = pDoc.Stream as Remote.TempFileStream;
			if (oTempFileStream != null)
			{
				oRpdf = new RebuildPDF(pDoc, oTempFileStream.Name, true, oTempFileStream.CRC);
			}
			else if (pDoc.FileSource.FileExists())
			{
				oRpdf = new RebuildPDF(pDoc);
			}		

			if (oRpdf != null && oRpdf.Parse())
				return oRpdf;
			return null;
		}

		#endregion

		#region Constructors

		RebuildPDF(Document pDoc)
			: this(pDoc, pDoc.LocalFileName, false, null)
		{

		}

		RebuildPDF(Document pDoc, string pPath, bool pIsTempFileStream, string pTempCRC)
		{
			this.m_oDoc = pDoc;
			this.m_sPath = pPath;
			this.m_bIsTempFileStream = pIsTempFileStream;
			this.m_iTempCRC = pTempCRC;
		}

		#endregion

		#region Properties

		internal Document Document
		{
			get { return this.m_oDoc; }
		}

		internal PDFDictionary TrailerDictionary
		{
			get
			{
				return this.m_oTrailer;
			}
		}

		internal List<PDFXRef> XRefObjList
		{
			get
			{
				return this.m_oObjList;
			}
		}

        /// <summary>
        /// Attempts to find the largest Object Index in the list of XRefs. 
        /// </summary>
        public int LargestObjectIndex
        {
            get
            {
                int iLrg = 0;

                if (this.m_oObjList != null)
                {
                    foreach (PDFXRef oXRef in this.m_oObjList)
                    {
                        if (oXRef != null && oXRef.Index > iLrg)
                            iLrg = oXRef.Index;
                    }
                }

                return iLrg;
            }
        }

		#endregion

		#region Private

		/// <summary>
		/// PDF files can contain multiple Trailers if they have been processed more than once. 
		/// By checking objects linked to the trailers, we can locate the proper trailer. 
		/// </summary>
		void FindBestTrailer()
		{
			try
			{
				if (this.m_oTrailerList.Count > 0)
					this.m_oTrailer = this.m_oTrailerList[this.m_oTrailerList.Count - 1];

				// Walks from the newest trailer back, so the latest one whose Root resolves wins;
				// if none does, the last trailer set above stays.
				for (int i = this.m_oTrailerList.Count - 1; i >= 0; i--)
				{
					PDFDictionary oDict = this.m_oTrailerList[i];

					PDFXRefPtr oPtr = oDict["Root"] as PDFXRefPtr;

					// After rebuilding, list position equals object number, so Root's index can be
					// used directly.
					if (oPtr != null && this.m_oObjList.Count > oPtr.Index)
					{
						PDFXRef oXRef = this.m_oObjList[oPtr.Index];
						if (oXRef != null && oXRef.ItemType == 'n')
						{

							// Reads from the still-open stream, which is why Parse calls this
							// before Close; any exception below keeps the default trailer.
							PDFBlockStream oBlock = PDFObject.GetObject_OLD(this.m_oBufStream, oXRef.Position, oXRef.Index, oXRef.Generation, oXRef.EndPosition);
							if (oBlock != null)
							{
								PDFDictionary oDict2 = PDFObject.ParseData(oBlock) as PDFDictionary;
								if (oDict2 != null)
								{
									PDFName oType = oDict2["Type"] as PDFName;
									if (oType != null && oType.Value == "Catalog")
									{
										this.m_oTrailer = oDict;
										break;
									}
								}

							}
						}
					}
				}
			}
			catch
			{

			}
		}

		bool Parse()
		{
			try
			{
				if (Open())
				{
					ParseObjects();
					FindBestTrailer();
					Close();
					return true;
				}
				return false;
			}
			catch
			{
				Close();
				return false;
			}
		}

		void ReadNextBuffer()
		{
			// Keeps the previous block so backward peeks can cross a buffer boundary.
			this.m_oPrevBuf = this.m_oCurBuf;
			this.m_oCurBuf = this.m_oNextBuf;
			this.m_iCurPos = 0;
			this.m_iCurBufReadSize = this.m_iNextBufReadSize;

			this.m_oNextBuf = new byte[BUFFER_SIZE];
			this.m_iNextBufReadSize = 0;

			int iRead = -1;

			// Loops until the buffer is full or Read returns 0, so only the last block of the file
			// is ever short; GetStringPeak relies on the previous buffer being full.
			while (iRead != 0 && this.m_iNextBufReadSize < BUFFER_SIZE)
			{
				iRead = this.m_oBufStream.Read(this.m_oNextBuf, this.m_iNextBufReadSize, BUFFER_SIZE - this.m_iNextBufReadSize);
				this.m_iNextBufReadSize += iRead;
			}

		}

		/// <summary>
		/// Returns a portion of the buffer with a given subdex and postdex.
		/// </summary>
		string GetStringPeak(int pSubdex, int pPostdex)
		{
			this.m_oSB.Length = 0;
			int iStart, iEnd;

			if (pSubdex > this.m_iCurPos)
			{
				// Takes the missing leading bytes from the end of the previous buffer: with
				// m_iCurPos 1 and pSubdex 3, it appends prev[1022] and prev[1023], then one byte
				// from the current buffer.
				int iPreStart = BUFFER_SIZE + (this.m_iCurPos - pSubdex);
				for (int i = BUFFER_SIZE, j = iPreStart; j < i; j++)
					this.m_oSB.Append((char)this.m_oPrevBuf[j]);

				pSubdex = this.m_iCurPos;
			}

			iStart = this.m_iCurPos - pSubdex;
			iEnd = this.m_iCurPos + pPostdex + 1;

			if (iEnd > this.m_iCurBufReadSize)
				iEnd = this.m_iCurBufReadSize;

			for (int i = iStart; i < iEnd; i++)
				this.m_oSB.Append((char)this.m_oCurBuf[i]);

			// A peek past the current buffer continues in the next one; bytes beyond that buffer
			// are never returned.
			if (this.m_iCurPos + pPostdex >= this.m_iCurBufReadSize)
			{
				int iStart2 = 0;
				if (iStart > this.m_iCurBufReadSize)
					iStart2 = iStart - this.m_iCurBufReadSize;

				for (int i = this.m_iCurPos + pPostdex - this.m_iCurBufReadSize + 1, j = iStart2; j < i; j++)
					this.m_oSB.Append((char)this.m_oNextBuf[j]);
			}

			return this.m_oSB.ToString();
		}

		/// <summary>
		/// Does a back peak from the subdex, and encoding the entire string of chars as a number, 
		/// until a true white space is found.
		/// </summary>
		string GetNumPrevPeak(int pSubdex)
		{
			// Reads backwards, filling oChars from the end, so digits come out in file order; more
			// than 10 characters, or any other character, gives null.
			int iStart = this.m_iCurPos - pSubdex;
			int n = 10;
			char[] oChars = new char[n];
			while (n-- > 0)
			{
				char c = (char)(iStart < 0 ? this.m_oPrevBuf[BUFFER_SIZE + (iStart)] : this.m_oCurBuf[iStart]);
				if (c >= '0' && c <= '9')
				{
					oChars[n] = c;
				}
				else if (c == ' ' || c == '\r' || c == '\n')
				{
					// Whitespace right next to the start position is skipped and kept as a space;
					// whitespace after digits ends the number, e.g. " 12" read back gives "12", or
					// "12 " if a space was skipped first.
					n++;
					string s = new string(oChars, n, 10 - n);
					if (!string.IsNullOrEmpty(s.Trim()))
						return s;
					n--;
					oChars[n] = ' ';
				}
				else
					return null;

				iStart--;
			}
			return null;
		}

		char GetNextChar()
		{
			this.m_iCurPos++;
			this.m_iFilePos++;

			if (this.m_iCurPos == this.m_iCurBufReadSize)
			{
				ReadNextBuffer();
			}

			// A read size of 0 means the stream is exhausted; '\0' is returned and the scan loop
			// ends.
			if (this.m_iCurBufReadSize == 0)
			{
				this.m_bFinishedRead = true;
				return '\0';
			}
			return (char)m_oCurBuf[this.m_iCurPos];
		}

		void ResetPositions()
		{
			this.m_oSB = new StringBuilder();
			this.m_bFinishedRead = false;
			this.m_iFilePos = -1;

			this.m_oBufStream.Position = 0;
			this.m_oNextBuf = new byte[BUFFER_SIZE];
			// The first call leaves the previous buffer null; after the second, it is a
			// zero-filled array, so backward peeks near the file start find '\0' and fail instead
			// of throwing.
			ReadNextBuffer();   //Reads the first buffer into the next buffer
			ReadNextBuffer();    // then moves the first into the current and reads the second into the next.
			this.m_iCurPos = -1;
			this.m_iStartPos = -1;
			this.m_iEndPos = -1;
			this.m_oTrailerList = new List<PDFDictionary>();
			this.m_oTrailer = null;
			this.m_oObjList = new List<PDFXRef>();
		}

		/// <summary>
		/// Parses the Buffer for Objects and Trailer information.
		/// </summary>
		void ParseObjects()
		{
			int iMaxSize = -1;

			ResetPositions();
			//An object number cannot reasonably exceed the number of bytes in the file.
			long lMaxIndex = this.m_oBufStream.Length;
			// One dictionary accumulates every trailer, so each list entry is a snapshot of all
			// trailers seen so far merged together.
			PDFDictionary oTrailer = new PDFDictionary();
			while (this.m_bFinishedRead == false)
			{
				char oNext = GetNextChar();
				switch (oNext)
				{
				case '%':
					// Only the first "%PDF" is kept, while the last "%EOF" overwrites earlier
					// ones.
					if (this.m_iStartPos == -1 && GetStringPeak(0, 3) == "%PDF")
						this.m_iStartPos = this.m_iFilePos;
					else if (GetStringPeak(0, 3) == "%EOF")
						this.m_iEndPos = this.m_iFilePos;
					break;
				case 'j':
					{
						//Object Described Obj
						string sObj = GetStringPeak(3, 0);
						// The peek is the three bytes before plus the current one, so a match
						// means the cursor sits on the 'j' of " obj".
						if (sObj == " obj")
						{
							try
							{
								// Offset 4 is the byte just before the space ahead of "obj", which
								// is the end of the generation number.
								string sGen = GetNumPrevPeak(4);
								if (sGen != null)
								{
									sObj = GetNumPrevPeak(5 + sGen.Length);
									int iObjIndex;
									ushort uiGen;
									// Rejecting numbers larger than the file length keeps the
									// array built in RebuildXRefObjectList from growing without
									// bound.
									if (int.TryParse(sObj, out iObjIndex) && ushort.TryParse(sGen, out uiGen) && iObjIndex <= lMaxIndex)
									{
										// For "12 0 obj" with 'j' at offset 107 this gives
										// 107-5-1-2 = 99, the byte just ahead of the digits.
										uint uPosition = (uint)(this.m_iFilePos - 5 - sGen.Length - sObj.Length);
										this.m_oObjList.Add(new PDFXRef(iObjIndex, uPosition, uiGen, 'n'));
										if (iObjIndex > iMaxSize)
											iMaxSize = iObjIndex;
									}
								}
							}
							catch
							{
								//This string does not conform to the appropriate Index and Generation patterns
							}
						}
					}
					break;
				case 't':
					//Trailer
					string sTrailer = GetStringPeak(0, 7);
					// Eight bytes are compared, so "trailer" must be followed by whitespace or
					// '<', or end the file.
					if (sTrailer == "trailer\r" || sTrailer == "trailer\n" || sTrailer == "trailer<" || sTrailer == "trailer " || sTrailer == "trailer")
					{
						try
						{
							//Load the following bytes so it overlays with the next cycle.
							sTrailer = GetStringPeak(-7, 521); //7 Prev chars	= "trailer"
							// The earlier peek with -7 starts right after "trailer" and runs to
							// 521 bytes past the 't'.
							PDFDictionary oTrail2 = PDFObject.ParseData(sTrailer) as PDFDictionary;
							if (oTrail2 != null)
							{
								oTrailer.Merge(oTrail2, true);
								this.m_oTrailerList.Add(oTrailer.Clone() as PDFDictionary);
							}
						}
						catch
						{
							//Error in this trailer.
							//trailer doesnt contain a proper dictionary. 
						}
					}
					break;
				}
			}
			// Receives -1 when no object header was found; the zero-length array then makes that
			// method throw, and Parse returns false.
			RebuildXRefObjectList(iMaxSize);
		}

		void RebuildXRefObjectList(int pSize)
		{
			// Later headers overwrite earlier ones with the same number, so an object redefined by
			// an incremental update keeps its last position.
			PDFXRef[] oArray = new PDFXRef[pSize + 1];
			oArray[0] = new PDFXRef(0, 0, 65535, 'f');
			foreach (PDFXRef oXRef in this.m_oObjList)
				oArray[oXRef.Index] = oXRef;

			// Gaps become free entries; the entry at pSize is always filled because pSize is the
			// largest index found.
			for (int i = 0; i < pSize; i++)
			{
				if (oArray[i] == null)
					oArray[i] = new PDFXRef(i, 0, 65535, 'f');
			}

			this.m_oObjList = new List<PDFXRef>(oArray);
		}

		bool Open()
		{
			try
			{
				if (this.m_bIsTempFileStream)
				{
					this.m_oBufStream = new Remote.TempFileStream(this.m_sPath, this.m_iTempCRC, false, true);
				}
				else
				{
					var oFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(this.m_sPath, false);
					// Opened read-only with read sharing, so other readers of the file are not
					// blocked.
					this.m_oBufStream = oFileSource.OpenFile(
						Mirilix.Core.Utilities.IO.BBFileMode.Open,
						Mirilix.Core.Utilities.IO.BBFileAccess.Read,
						Mirilix.Core.Utilities.IO.BBFileShare.Read);
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		bool Close()
		{
			try
			{
				// If Open failed the stream may be null; the exception is caught and false
				// returned.
				this.m_oBufStream.Dispose();
				return true;
			}
			catch
			{
				return false;
			}
		}

		#endregion

	}
}
