using System;
using System.Collections;
using System.Collections.Generic;

using DradeZa.Actions;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using DradeZa.Annotations;

namespace DradeZa.Flags
{
	/// <summary>
	/// Represents the Flags on a Document
	/// </summary>
	public class BSIFlags : IEnumerable<BSIFlagItem>
	{
		#region Constructors and private variables
		
		Document m_oDoc;
		PDFArray m_oArray;
		List<BSIFlagItem> m_oItems;

		internal BSIFlags(Document pDoc, PDFArray pArray)
		{
			this.m_oDoc = pDoc;
			this.m_oArray = pArray;
			Parse();
		}

		internal BSIFlags(Document pDoc)
		{
			this.m_oDoc = pDoc;
			// A new, empty array is registered with the document before parsing, so the list
			// starts empty.
			this.m_oArray = new PDFArray();
			this.m_oDoc.Add(m_oArray);
			Parse();
		}
		
		
		#endregion

		#region Properties

		internal PDFXRefPtr PDFXRefPtr
		{
			get
			{
				return m_oArray.PDFXRefPtr;
			}
		}

		internal PDFArray Array
		{
			get
			{
				return this.m_oArray;
			}
		}

		internal void Edit()
		{
			this.m_oDoc.Edit(this.PDFXRefPtr);
		}
		
		/// <summary>
		/// Number of Flags in the Document
		/// </summary>
		public int Count
		{
			get
			{
				return this.m_oItems.Count;
			}
		}

		/// <summary>
		/// Flag at the given index
		/// </summary>
		public BSIFlagItem this[int pIndex]
		{
			get
			{
				return this.m_oItems[pIndex];
			}
		}


		#endregion

		#region Methods

		/// <summary>
		/// Moves the given flag to the new position.
		/// </summary>
		public void MoveFlag(BSIFlagItem pFlag, int pNewPosition)
		{
			// Flags not in this list are ignored; the array and the item list are changed
			// together.
			int i = this.m_oItems.IndexOf(pFlag);
			if (i < 0)
				return;

			// pNewPosition counts the flag's old slot; removing it first shifts later slots down
			// by one. Example: moving index 1 to 4 inserts at 3.
			if (i < pNewPosition)
				pNewPosition--;

			Edit();
			this.m_oItems.RemoveAt(i);
			this.m_oArray.RemoveAt(ArrayIndex(i));

			// Positions past the end are clamped so the flag is appended instead of throwing.
			if (pNewPosition > this.m_oItems.Count)
				pNewPosition = this.m_oItems.Count;
			
			this.m_oItems.Insert(pNewPosition, pFlag);
			this.m_oArray.Insert(ArrayIndex(pNewPosition), pFlag.PDFXRefPtr);

		}

		/// <summary>
		/// Adds a new Flag object with the specified Title and Destination
		/// </summary>
		public BSIFlagItem Add(string pTitle, AAction pAction, BBColor pColor, OutlineItemFlagEnu pStyle)
		{
			// A null title adds nothing and returns null without marking the document edited.
			if (pTitle != null)
			{
				Edit();
				BSIFlagItem oFlag = new BSIFlagItem(this.m_oDoc, pTitle, pAction, pColor, pStyle);
				InsertItem(oFlag);
				return oFlag;
			}
			return null;
		}

		/// <summary>
		/// Adds a Flag markup to the List of Flags.
		/// </summary>
		public BSIFlagItem Add(AnnotationMarkup pMarkup)
		{
			Edit();
			BSIFlagItem oFlag = new BSIFlagItem(this.m_oDoc, pMarkup);
			InsertItem(oFlag);
			return oFlag;
		}

		/// <summary>
		/// Unlike the public Add overloads, this always appends and does not sort by page; a
		/// pointer that does not resolve to a dictionary adds nothing and returns null.
		/// </summary>
		internal BSIFlagItem Add(PDFXRefPtr pPtr)
		{
			PDFDictionary oDict = this.m_oDoc.GetXRefItem(pPtr) as PDFDictionary;
			if (oDict != null)
			{
				Edit();
				BSIFlagItem oItem = new BSIFlagItem(this.m_oDoc, oDict);
				this.m_oArray.Add(oItem.PDFXRefPtr);
				this.m_oItems.Add(oItem);
				return oItem;
			}
			return null;
		}

		//Flags are added bases on their action or markup page
		//Flags without an action (javascript) or markup are added on to the end.
		private void InsertItem(BSIFlagItem pFlag)
		{
			// Defaults to appending; also used when the flag has no target page.
			int insert = this.m_oItems.Count;
			
			Page page = pFlag.TargetPage;
			if (page != null)
			{
				// Inserts before the first flag on a later page, so flags on the same page keep
				// their insertion order. Flags without a target page are skipped in the
				// comparison.
				for (int i = 0; i < this.m_oItems.Count; i++)
				{
					Page item = this.m_oItems[i].TargetPage;
					if (item != null && page.Index < item.Index)
					{
						insert = i;
						break;
					}
				}
			}
			
			if (insert == this.m_oItems.Count)
			{
				this.m_oArray.Add(pFlag.PDFXRefPtr);
				this.m_oItems.Add(pFlag);
			}
			else
			{
				this.m_oArray.Insert(ArrayIndex(insert), pFlag.PDFXRefPtr);
				this.m_oItems.Insert(insert, pFlag);
			}
		}

		/// <summary>
		/// Deletes the specified flag. If the flag is a markup related flag, the markup is also deleted.	
		/// </summary>
		public bool Delete(BSIFlagItem pFlag)
		{
			return this.Delete(pFlag, true);
		}

		/// <summary>
		/// Deletes the specified flag and optionally the markup.
		/// </summary>
		public bool Delete(BSIFlagItem pFlag, bool pDeleteMarkup)
		{
			if (pFlag != null)
			{
				int i = this.m_oItems.IndexOf(pFlag);
				if (i >= 0)
				{
					Edit();
					this.m_oArray.RemoveAt(ArrayIndex(i));
					this.m_oItems.RemoveAt(i);
					
					// Non-short-circuit '&' still evaluates both sides, but the markup is deleted
					// only when both are true.
					if (pFlag.Markup != null & pDeleteMarkup)
						pFlag.Markup.Page.Annotations.Delete(pFlag.Markup, false);

					return true;
				}
			}
			return false;
		}

		private void Parse()
		{
			this.m_oItems = new List<BSIFlagItem>();

			// Array entries that do not resolve to a dictionary are skipped, so item indexes can
			// drift from array indexes for such documents; ArrayIndex maps one to the other.
			for (int i = 0; i < this.m_oArray.Length; i++)
			{
				PDFDictionary oThumb = this.m_oDoc.GetXRefItem(this.m_oArray[i]) as PDFDictionary;
				if (oThumb != null)
				{
					BSIFlagItem oItem = new BSIFlagItem(this.m_oDoc, oThumb);
					this.m_oItems.Add(oItem);
				}
			}
		}

		private int ArrayIndex(int pIndex)
		{
			for (int i = 0; i < this.m_oArray.Length; i++)
			{
				if (this.m_oDoc.GetXRefItem(this.m_oArray[i]) is PDFDictionary && pIndex-- == 0)
					return i;
			}
			return this.m_oArray.Length;
		}

		#endregion

		#region IEnumerable<BSIFlag> Members

		public IEnumerator<BSIFlagItem> GetEnumerator()
		{
			for (int i = 0; i < this.m_oItems.Count; i++)
				yield return this.m_oItems[i];
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			for (int i = 0; i < this.m_oItems.Count; i++)
				yield return this.m_oItems[i];
		}

		#endregion
	}
}
