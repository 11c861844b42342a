using Mirilix.Core.Graphics;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Text;

namespace DradeZa.PDFTypes
{
	/// <summary>
	/// A PDFArray. Acts like List&lt;PDFObject&gt;
	/// </summary>
	public class PDFArray : PDFKeyObject, IEnumerable<PDFObject>
	{
		/// <summary>Begin Mark</summary>
		private const char BEGIN_MARK = '[';
		/// <summary>End Mark</summary>
		private const char END_MARK = ']';
		/// <summary>The underlying data store</summary>
		private List<PDFObject> m_oData;

		/// <summary>
		/// Parses a data stream into this one
		/// </summary>
		/// <param name="pData">The data stream</param>
		/// <param name="pMarker">A pass by reference for the start point and a return of the end point</param>
		/// <returns>A new PDFArray</returns>
		public static PDFArray ParseData(PDFBlockStream pData, ref int pMarker)
		{
			// Parse returns false when no closing bracket is found after the elements, so callers
			// get null rather than a partly filled array.
			PDFArray lRet = new PDFArray();
			if (lRet.Parse(pData, ref pMarker))
				return lRet;
			return null;
		}

		public static PDFArray FromMatrix(BBMatrix pMatrix)
		{
			// Only the first six elements are used, in order, as the six numbers of a PDF matrix
			// array.
			float[] lElements = pMatrix.Elements;
			return new PDFArray
			{
				lElements[0], lElements[1],
				lElements[2], lElements[3],
				lElements[4], lElements[5]
			};
		}
		/// <summary>
		/// Default Construction
		/// </summary>
		public PDFArray()
		{
			m_oData = new List<PDFObject>();
		}
		/// <summary>
		/// Constructor with a datastream
		/// </summary>
		/// <param name="pData">The blockstream of data</param>
		public PDFArray(PDFBlockStream pData)
		{
			m_oData = new List<PDFObject>();
			// The parse starts at offset zero, and the end position it reports is discarded; a
			// failed parse leaves the array empty or partly filled without any signal.
			int lCount = 0;
			Parse(pData, ref lCount);
		}
		/// <summary>
		/// Constructor with data
		/// </summary>
		/// <param name="pData">The data for the array</param>
		public PDFArray(PDFObject[] pData)
		{
			// The caller's array is copied into a new list, so later changes to that array do not
			// reach this one, but the element objects are shared and get this array as parent.
			m_oData = new List<PDFObject>(pData);
			foreach(PDFObject lObj in m_oData)
			{
				if (lObj != null)
					lObj.SetPDFParentObj(this);
			}
		}
		/// <summary>
		/// Makes a copy of the array, cloning each element.  Null elements become PDF nulls
		/// </summary>
		/// <returns>The copy</returns>
		public override PDFObject Clone()
		{
			PDFArray lRet = new PDFArray();

			// Each clone is given the new array as parent; a null element becomes the shared PDF
			// null object, so the copy never holds a null slot.
			foreach (PDFObject lObj in this)
			{
				if (lObj != null)
				{
					PDFObject lClone = lObj.Clone();
					lRet.Add(lClone);
					lClone.SetPDFParentObj(lRet);
				}
				else
					lRet.Add(PDFNull.PDF_NULL);
			}

			return lRet;
		}
		/// <summary>
		/// Adds an object to the array
		/// </summary>
		/// <param name="pData">The object</param>
		public void Add(PDFObject pData)
		{
			m_oData.Add(pData);
			if (pData != null)
				pData.SetPDFParentObj(this);
		}
		/// <summary>
		/// Adds a value to the array
		/// </summary>
		/// <param name="pData">The value to add</param>
		public void Add(int pData)
		{
			PDFNumber lNum = new PDFNumberInt(pData);
			m_oData.Add(lNum);
			lNum.SetPDFParentObj(this);
		}
		/// <summary>
		/// Adds a value to the array
		/// </summary>
		/// <param name="pData">The value to add</param>
		public void Add(float pData)
		{
			PDFNumber lNum = new PDFNumberFloat(pData);
			m_oData.Add(lNum);
			lNum.SetPDFParentObj(this);
		}
		/// <summary>
		/// Adds a value to the array
		/// </summary>
		/// <param name="pData">The value to add</param>
		public void Add(string pData)
		{
			PDFString lStr = new PDFString(pData, PDFStringEncodeEnum.UTF16_WITH_MARKER);
			m_oData.Add(lStr);
			lStr.SetPDFParentObj(this);
		}
		/// <summary>
		/// Adds a value to the array
		/// </summary>
		/// <param name="pData">The value to add</param>
		public void Add(bool pData)
		{
			PDFBool lBool = new PDFBool(pData);
			m_oData.Add(lBool);
			lBool.SetPDFParentObj(this);
		}
		/// <summary>
		/// Gets how many elements are in the array
		/// </summary>
		public int Length
		{
			get
			{
				return m_oData.Count;
			}
		}
		/// <summary>
		/// Gets the value in the array at the index
		/// </summary>
		/// <param name="pIndex">The index</param>
		/// <returns>The PDF object at the index</returns>
		/// <exception cref="ArgumentOutOfRangeException">Out of range</exception>
		public PDFObject this[int pIndex]
		{
			get
			{
				return m_oData[pIndex];
			}
			set
			{
				// Whatever was at the index before keeps its parent link, because only the new
				// value is re-parented.
				m_oData[pIndex] = value;
				if (value != null)
					value.SetPDFParentObj(this);
			}
		}
		/// <summary>
		/// Fills the array with date from the block stream
		/// </summary>
		/// <param name="pData">The block stream</param>
		/// <param name="pMarker">A pass by reference for the start point and a return of the end point</param>
		/// <exception cref="BBFormatException">The stream was not in the format as expected</exception>
		public bool Parse(PDFBlockStream pData, ref int pMarker)
		{
			int lStart = -1;
			int lEnd = -1;

			// Searching from the marker means any bytes before the opening bracket are skipped.
			lStart = pData.IndexOf((byte)BEGIN_MARK, pMarker);
			pMarker = lStart + 1;
			// This first closing bracket may belong to a nested array or sit inside a string, so
			// it is only a provisional end.
			lEnd = pData.IndexOf((byte)END_MARK, pMarker);

			while (true)
			{
				// Whitespace is skipped before the end test, so "[ 1 2 ]" stops cleanly on the
				// bracket instead of parsing it as an element.
				while (char.IsWhiteSpace((char)pData[pMarker]))
				{
					pMarker++;
				}

				if (lEnd <= pMarker)
					break;

				PDFObject lObj= PDFObject.ParseData(pData, ref pMarker);

				// A nested element read past the provisional end, which means that bracket was
				// inside it; the search restarts from the new position.
				if (pMarker > lEnd)
				{
					lEnd = pData.IndexOf((byte)END_MARK, pMarker);
				}

				m_oData.Add(lObj);
				lObj.SetPDFParentObj(this);
			}

			// The end is searched for again from the final marker so the returned position lands
			// just past this array's own closing bracket.
			lEnd = pData.IndexOf((byte)END_MARK, pMarker);
			if (lEnd > -1)
			{
				pMarker = lEnd + 1;
				return true;
			}
			else
				return false;

		}
		/// <summary>
		/// Convert the array to a human readable PDF string
		/// </summary>
		/// <param name="pIndent">How much tab spacing there should be</param>
		/// <param name="pShowPointerHints">Should pointer hints be shown</param>
		/// <returns>The string value</returns>
		public override string ToFormatedPDFString(int pIndent, bool pShowPointerHints)
		{
			StringBuilder lSB = new StringBuilder();
			lSB.Append('[');
			bool lFirst = true;

			foreach (PDFObject lObj in m_oData)
			{
				if (lFirst)
				{
					lFirst = false;
				}
				else if (!(lObj is PDFDictionary || lObj is PDFArray || lObj is PDFName || lObj is PDFString))
				{
					lSB.Append(' ');
				}
				lSB.Append((lObj ?? PDFNull.PDF_NULL).ToFormatedPDFString(0, pShowPointerHints));
			}
			lSB.Append(']');
			return lSB.ToString();
		}
		/// <summary>
		/// Convent the array to a PDF string
		/// </summary>
		/// <returns>The string value containing the array elements and marker</returns>
		public override string ToPDFString()
		{
			StringBuilder lSB = new StringBuilder();
			lSB.Append('[');
			bool lFirst = true;

			foreach (PDFObject lObj in m_oData)
			{
				if (lFirst)
				{
					lFirst = false;
				}
				else if (!(lObj is PDFDictionary || lObj is PDFArray || lObj is PDFName || lObj is PDFString))
				{
					lSB.Append(' ');
				}
				// A null element is written as the PDF null token, so the text form always stays
				// well formed.
				lSB.Append((lObj ?? PDFNull.PDF_NULL).ToPDFString());
			}
			lSB.Append(']');
			return lSB.ToString();
		}
		/// <summary>
		/// Writes the array to the PDF stream no compression or decryption
		/// </summary>
		/// <param name="pDoc">The doc the array is in that contains the key to the stream</param>
		/// <param name="pStream">The stream to write the data</param>
		public override void ToPDFStream(Document pDoc, Stream pStream)
		{
			pStream.WriteByte((byte)BEGIN_MARK);

			bool lFirst = true;
			foreach (PDFObject lObj in m_oData)
			{
				if (lFirst)
				{
					lFirst = false;
				}
				else if (!(lObj is PDFDictionary || lObj is PDFArray || lObj is PDFName || lObj is PDFString))
				{
					pStream.WriteByte((byte)' ');
				}
				// As in ToPDFString, a null element is written as the PDF null token.
				(lObj ?? PDFNull.PDF_NULL).ToPDFStream(pDoc, pStream);
			}
			pStream.WriteByte((byte)END_MARK);
		}

		public IEnumerator<PDFObject> GetEnumerator()
		{
			// The list is read by index at each step, so adding while enumerating does not throw
			// as a List enumerator would.
			for (int i = 0; i < m_oData.Count; ++i)
				yield return m_oData[i];
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			for (int i = 0; i < m_oData.Count; ++i)
				yield return m_oData[i];
		}

		/// <summary>
		/// Removal does not clear the removed object's parent link.
		/// </summary>
		internal void RemoveAt(int pIndex)
		{
			m_oData.RemoveAt(pIndex);
		}

		internal bool Remove(PDFObject pObj)
		{
			return m_oData.Remove(pObj);
		}

		/// <summary>
		/// Compares the data of two objects
		/// </summary>
		/// <param name="pData">PDF object containing the data to compare against</param>
		/// <returns>True if the data is the same, false otherwise</returns>
		public override bool CompareData(PDFObject pData)
		{
			PDFArray lArray = pData as PDFArray;
			if (lArray == null)
				return false;

			int lLength = Length;
			if (lArray.Length != lLength)
				return false;

			for (int i = 0; i < lLength; ++i)
			{
				// Both lengths match before this loop, so each index is valid for both lists;
				// elements are compared in order.
				if (!m_oData[i].CompareData(lArray.m_oData[i]))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Compares the data of two objects recursively
		/// </summary>
		/// <param name="pDoc">The document containing the data</param>
		/// <param name="pData">PDF object containing the data to compare against</param>
		/// <returns>True if the data is the same, false otherwise</returns>
		public override bool DeepCompareData(Document pDoc, PDFObject pData, HashSet<Tuple<PDFXRefPtr, PDFXRefPtr>> pComparisons)
		{
			PDFArray lArray = pData as PDFArray;
			if (lArray == null)
				return false;

			int lLength = Length;
			if (lArray.Length != lLength)
				return false;

			for (int i = 0; i < lLength; ++i)
			{
				// The comparisons set is passed unchanged to every element so that pointer pairs
				// seen higher up are shared across the whole recursion.
				if (!m_oData[i].DeepCompareData(pDoc, lArray.m_oData[i], pComparisons))
					return false;
			}

			return true;
		}

		public override string ToString()
		{
			return ToFormatedPDFString(0, true);
		}

		internal bool Contains(PDFObject pObj)
		{
			return m_oData.Contains(pObj);
		}

		internal int IndexOf(PDFObject pObj)
		{
			return m_oData.IndexOf(pObj);
		}

		internal void Insert(int pIndex, PDFObject pData)
		{
			m_oData.Insert(pIndex, pData);
			if (pData != null)
				pData.SetPDFParentObj(this);
		}

		public void Replace(PDFObject pPDFObjOld, PDFObject pPDFObjNew)
		{
			int index = m_oData.IndexOf(pPDFObjOld);
			if (index > -1)
			{
				// The new object keeps the exact index of the old one; only the first match is
				// replaced.
				m_oData.RemoveAt(index);
				m_oData.Insert(index,pPDFObjNew);

				if ( pPDFObjNew != null)
					pPDFObjNew.SetPDFParentObj(this);
			}
		}

		internal void Clear()
		{
			m_oData.Clear();
		}

		internal void Reverse()
		{
			m_oData.Reverse();
		}

		internal void Append(PDFArray pPDFArray)
		{
			// Each appended element is cloned, so the source array keeps its own objects and
			// parent links.
			if (pPDFArray == null || pPDFArray.Length <= 0)
				return;

			foreach (PDFObject lObj in pPDFArray)
			{
				PDFObject lClone = lObj.Clone();
				m_oData.Add(lClone);
				lClone.SetPDFParentObj(this);
			}
		}

		/// <summary>
		/// Make a deep copy of the contents and returns the copy, using value objects. Returns null if contains a stream object. Must dissassociate the key items.
		/// </summary>
		/// <param name="pDocument">The document containing the refs</param>
		/// <param name="pPDFArray">The objects to go through</param>
		/// <returns>The PDFArray containing only value objects (no xref pointers)</returns>
		internal static PDFObject CopyFlatten(Document pDocument, PDFArray pPDFArray)
		{
			PDFArray lClone = new PDFArray();
			foreach (PDFObject lObj in pPDFArray)
			{
				// Each element is resolved through the document first, so pointers are replaced by
				// what they point to in the copy.
				PDFObject lTemp = pDocument.GetXRefItem(lObj);
				PDFObject lValue = null;
				//We do not support cloning streams, these are usually page contents
				if (lTemp is PDFStream)
					return null;
				else if (lTemp is PDFDictionary)
					lValue = PDFDictionary.CopyFlatten(pDocument, lTemp as PDFDictionary);
				else if (lTemp is PDFArray)
				{
					lValue = PDFArray.CopyFlatten(pDocument, lTemp as PDFArray);
					if (lValue == null)
						return null;
				}
				else if (lTemp != null)
					lValue = lTemp.Clone();

				// Elements that resolve to nothing are dropped, so the copy may be shorter than
				// the source and indices can shift.
				if (lValue != null)
				{
					lClone.m_oData.Add(lValue);
					lValue.SetPDFParentObj(lClone);
				}
			}
			return lClone;
		}

		/// <summary>
		/// Make a deep copy of the contents and returns the copy, using value objects. Includes stream objects as dicts/arrays with the data block encoded in a property PDFBlock.  Must dissassociate the key items.
		/// </summary>
		/// <param name="pDocument">The document containing the refs</param>
		/// <param name="pPDFArray">The objects to go through</param>
		/// <param name="pObjHash">Circular Reference Safe hash for objects that are already handled</param>
		/// <param name="pIncludePage">True to include the page object.  The page object should not be copied in template builds since it will not be handled when writing the plugin data</param>
		/// <returns>The PDFArray containing only value objects (no xref pointers), but including the stream data</returns>
		internal static PDFObject CopyFlatten(Document pDocument, PDFArray pPDFArray, HashSet<PDFXRefPtr> pObjHash, bool pIncludePage = false)
		{
			PDFArray lClone = new PDFArray();
			foreach (PDFObject lObj in pPDFArray)
			{
				PDFObject lTemp = lObj;
				if (lTemp is PDFXRefPtr)
				{
					PDFXRefPtr lPtr = lTemp as PDFXRefPtr;
					//Objects already handled are skipped
					if (pObjHash.Contains(lPtr))
						continue;
					pObjHash.Add(lPtr);
					lTemp = pDocument.GetXRefItem(lPtr);
				}
				PDFObject lValue = null;
				if (lTemp is PDFStream)
				{
					// A stream becomes a dictionary copy that carries its raw data as a hex string
					// under the BBStreamData key.
					lValue = PDFDictionary.CopyFlatten(pDocument, lTemp as PDFDictionary, pObjHash, pIncludePage);
					(lValue as PDFDictionary).Add("BBStreamData", (lTemp as PDFStream).DataBlock.ToPDFStringHex());
				}
				else if (lTemp is PDFDictionary)
				{
					// Unless pages are requested, any dictionary whose Type is Page is left out
					// entirely.
					if (!pIncludePage)
					{
						PDFName lName = ((lTemp as PDFDictionary)[KEY_TYPE]) as PDFName;
						if (lName != null && lName.Value == "Page")
							continue;
					}

					lValue = PDFDictionary.CopyFlatten(pDocument, lTemp as PDFDictionary, pObjHash, pIncludePage);
				}
				else if (lTemp is PDFArray)
					lValue = PDFArray.CopyFlatten(pDocument, lTemp as PDFArray, pObjHash, pIncludePage);
				else if (lTemp != null)
					lValue = lTemp.Clone();

				if (lValue != null)
				{
					lClone.m_oData.Add(lValue);
					lValue.SetPDFParentObj(lClone);
				}
			}
			return lClone;
		}
	}
}
