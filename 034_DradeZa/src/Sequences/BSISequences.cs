using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using DradeZa.Fonts;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.Annotations;
using Mirilix.Types.Core;

namespace DradeZa.Sequences
{
	/// <summary>
	/// The main sequences object for a document.
	/// </summary>
	public class BSISequences
	{
		private Document m_oDoc;
		private PDFXRefPtr m_oXRefPtr;
		private PDFArray m_oArray;
		private List<BSISequenceItem> m_oItems;

		/// <summary>
		/// Creates a new sequences object for the given document and XRef
		/// table pointer.
		/// </summary>
		/// <param name="pDoc">The PDF doc to which the sequences object belongs.</param>
		/// <param name="pXRefPtr">The pointer to the object in the PDF document containing
		/// the Mirilix sequence array.</param>
		internal BSISequences(Document pDoc, PDFXRefPtr pXRefPtr)
		{
			m_oDoc = pDoc;
			m_oXRefPtr = pXRefPtr;
			m_oArray = m_oDoc.GetXRefItem(m_oXRefPtr) as PDFArray;
			Parse();
		}

		/// <summary>
		/// Creates a new sequences object for the given document.
		/// </summary>
		/// <param name="pDoc"></param>
		internal BSISequences(Document pDoc)
		{
			m_oDoc = pDoc;
			m_oArray = new PDFArray();
			PDFXRef pXRef = m_oDoc.Add(m_oArray);
			m_oXRefPtr = pXRef.GetXRefPtr();
			Parse();
		}

		internal PDFXRefPtr PDFXRefPtr
		{
			get { return m_oXRefPtr; }
		}

		private void Parse()
		{
			m_oItems = new List<BSISequenceItem>();
			// Entries that are not dictionaries are skipped. After skipping, positions in m_oItems
			// no longer match m_oArray, so DeleteSequence locates the dictionary in m_oArray itself.
			for (int j = 0; j < m_oArray.Length; j++)
			{
				PDFDictionary pDict = m_oArray[j] as PDFDictionary;
				if (pDict != null)
				{
					BSISequenceItem pSeq = new BSISequenceItem(m_oDoc, this, pDict);
					m_oItems.Add(pSeq);
				}
			}
		}

		/// <summary>
		/// Generates a list of all the instance IDs of all the sequences in
		/// this document.
		/// </summary>
		/// <returns>A set containing all the instance IDs.</returns>
		internal HashSet<string> GetAllInstanceIDs()
		{
			HashSet<string> pIID = new HashSet<string>();
			foreach (BSISequenceItem pSeq in m_oItems)
			{
				pIID.Add(pSeq.InstanceID);
			}

			return pIID;
		}

		/// <summary>
		/// Loads markup sequences from an XML element and updates the sequences
		/// this document has either by adding the sequence from the XML or if
		/// a sequence with that InstanceID is found updating the sequence
		/// present in the document with the contents of the XML sequence if
		/// the XML sequence has a later modification date.
		/// </summary>
		/// <param name="pElement">The XML containing the sequences</param>
		/// <param name="pNewInstanceIDs">Set to the instance IDs of the sequences
		/// which were added to the document.</param>
		/// <param name="pExistingIDs">Set to the instance IDs of the sequences
		/// which were already present in the document.</param>
		public void LoadFromXML(XElement pElement, out HashSet<string> pNewInstanceIDs, out HashSet<string> pExistingIDs)
		{			
			pNewInstanceIDs = new HashSet<string>();
			pExistingIDs = new HashSet<string>();

			// The array object is marked as edited before any items are added, so the additions
			// are saved with the document.
			m_oDoc.Edit(m_oXRefPtr);
			foreach (XElement pSeqElement in pElement.Elements("Sequence"))
			{
				string pInstanceID = pSeqElement.Element("InstanceID").Value;

				BSISequenceItem pSeq = FindInstance(pInstanceID);
				// Instance IDs are the merge key. An unknown ID is appended to both the PDF array
				// and the item list.
				if (FindInstance(pInstanceID) == null)
				{					
					pSeq = new BSISequenceItem(m_oDoc, this, pSeqElement);

					m_oArray.Add(pSeq.Dict);
					m_oItems.Add(pSeq);
					pNewInstanceIDs.Add(pSeq.InstanceID);
				}
				else
				{
					// A temporary item is parsed only to read the incoming ModifyDate. The
					// existing item is reloaded only when the incoming copy is strictly newer.
					BSISequenceItem pSeqTest = new BSISequenceItem(m_oDoc, this, pSeqElement);

					if (pSeqTest.ModifyDate > pSeq.ModifyDate)
					{
						pSeq.Load(pSeqElement);
					}

					pExistingIDs.Add(pInstanceID);
				}
			}
		}

		/// <summary>
		/// Converts the set of Mirilix sequences stored in the document to Xml.
		/// </summary>
		/// <param name="pXmlTextWriter">The Xml writer to which to write the Xml.</param>
		public void SaveToXml(XmlWriter pXmlTextWriter)
		{
			foreach (BSISequenceItem pSeq in m_oItems)
			{
				pXmlTextWriter.WriteStartElement("Sequence");
				pSeq.SaveToXml(pXmlTextWriter);
				pXmlTextWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Locates in the instance of a sequence object based on its unique identifier
		/// in the document.
		/// </summary>
		/// <param name="pInstanceID">The identifier of the sequence to be found.</param>
		/// <returns>The sequence object, if it exists in this document, otherwise null.</returns>
		public BSISequenceItem FindInstance(string pInstanceID)
		{
			foreach (BSISequenceItem pSeq in m_oItems)
			{
				if (pSeq.InstanceID == pInstanceID)
				{
					return pSeq;
				}
			}
			return null;
		}

		/// <summary>
		/// Attempts to find a unique instance of a sequence for use when
		/// adding markups to a document from the UI.  The method fails
		/// if there are 0 sequences or more than one sequence found
		/// with the given number.
		/// </summary>
		/// <param name="pSequenceID">The sequence name to search for.</param>
		/// <param name="pSequence">The sequence object found, if a unique one.</param>
		/// <returns>True if exactly one sequence with the number exists in the
		/// document, otherwise false.</returns>
		public bool TryFindUniqueInstance(string pSequenceID, out BSISequenceItem pSequence)
		{
			pSequence = null;
			foreach (BSISequenceItem pSeq in m_oItems)
			{
				if (pSeq.SequenceID == pSequenceID)
				{
					// A second match with the same SequenceID makes the lookup ambiguous, so it
					// fails rather than picking one.
					if (pSequence != null)
					{
						pSequence = null;
						return false;
					}
					pSequence = pSeq;
				}
			}
			return pSequence != null;
		}

		/// <summary>
		/// Attempts to find a unique instance of a sequence for use when
		/// adding markups to a document from the UI.  The only markups
		/// on the given page are considered.  The method fails
		/// if there are 0 sequences or more than one sequence found
		/// with the given number.
		/// </summary>
		/// <param name="pPage">The page to search for markups</param>
		/// <param name="pSequenceID">The sequence name to search for.</param>
		/// <param name="pSequence">The sequence object found, if a unique one.</param>
		/// <returns>True if exactly one sequence with the number exists in the
		/// document, otherwise false.</returns>
		public bool TryFindUniqueInstance(Page pPage, string pSequenceID, out BSISequenceItem pSequence)
		{
			pSequence = null;
			pPage.Annotations.Load(false, true);

			foreach (Annotation pAnn in pPage.Annotations)
			{
				AnnotationFreeText pFreeText = pAnn as AnnotationFreeText;
				if (pFreeText != null)
				{
					BSISequenceItem pSeq = pFreeText.SequenceNoInherit;
					if (pSeq != null && pSeq.SequenceID == pSequenceID)
					{
						if (pSequence == null)
						{
							pSequence = pSeq;
						}
						else if (pSequence != pSeq)
						{
							pSequence = null;
							return false;
						}
					}
				}
			}
			return pSequence != null;
		}
		
		/// <summary>
		/// Creates a new sequence and adds it to the DBSIQuences array.
		/// </summary>
		/// <param name="pStyle">The format of the number to be displayed, such as
		/// ascii numbers or lower case roman numerals.</param>
		/// <param name="pPrefix">The text that will always precede the number, unless null/empty.</param>
		/// <param name="pSuffix">The text that will always follow the number, unless null/empty.</param>
		/// <param name="pStart">The number that will be the increment base, or zero in the case of alpha style.</param>
		/// <param name="pIncrement">Formatted output will be incremented by a factor of the raw value against this number.</param>
		/// <param name="pResetMode">How often numbering reverts to zero.</param>
		/// <param name="pRenumber">If set to true, indexes will start from zero, otherwise will preserve.</param>
		/// <param name="pSequenceID">Defines the sequence.</param>
		/// <param name="pInstanceID">Defines the instance of the sequence.</param>
		/// <returns></returns>
		public BSISequenceItem CreateSequence(SequenceStyle pStyle, string pPrefix, string pSuffix, int pStart, int pIncrement, SequenceResetModeEnum pResetMode, bool pRenumber, string pSequenceID, string pInstanceID)
		{
			BSISequenceItem seq = new BSISequenceItem(m_oDoc, this, pSequenceID, pInstanceID, pStyle, pPrefix, pSuffix, pStart, pIncrement, pResetMode, pRenumber);

			// The array must be marked as edited before it is modified. The update event is raised
			// only after both collections hold the new item.
			m_oDoc.Edit(PDFXRefPtr);
			m_oArray.Add(seq.Dict);
			m_oItems.Add(seq);

			m_oDoc.Documents.DoSequencesUpdated(m_oDoc);

			return seq;
		}

		/// <summary>
		/// Unregisters the given sequence object from the PDF document when one of
		/// the following conditions occur:
		/// <list type="bullet">
		///		<item>The last markup using the sequence is deleted</item>
		///		<item>The sequence is explicitly deleted via the UI</item>
		///		<item>The sequence is removed from the document as the result of filesize optimization</item>
		/// </list>
		/// </summary>
		/// <param name="pSequence">The sequence being deleted from the document.</param>
		internal void DeleteSequence(BSISequenceItem pSequence)
		{
			// The index found in m_oItems is used for the item list only; the sequence dictionary
			// is located separately in m_oArray, since the two may not be aligned.
			int iIndex = m_oItems.IndexOf(pSequence);
			if (iIndex >= 0)
			{
				m_oDoc.Edit(PDFXRefPtr);
				for (int j = 0; j < m_oArray.Length; j++)
				{
					if (object.ReferenceEquals(m_oArray[j], pSequence.Dict))
					{
						m_oArray.RemoveAt(j);
						break;
					}
				}
				m_oItems.RemoveAt(iIndex);
				m_oDoc.Documents.DoSequencesUpdated(m_oDoc);
			}
		}

		/// <summary>
		/// Updates the array of sequences allowing the user to modify the prefix, suffix,
		/// start, increment, or reset mode of an existing sequence.
		/// </summary>				
		public void UpdateSequences(SequenceStyle pStyle, string pPrefix, string pSuffix, int pStart, int pIncrement, SequenceResetModeEnum pResetMode, bool pRenumber, string pSequenceID)
		{
			m_oDoc.Edit(PDFXRefPtr);

			bool bMarkupRenumber = false;

			foreach (BSISequenceItem pSeq in m_oItems)
			{
				if (pSeq.SequenceID == pSequenceID)
				{
					pSeq.Style = pStyle;
					pSeq.Prefix = pPrefix;
					pSeq.Suffix = pSuffix;
					pSeq.Start = pStart;
					pSeq.Increment = pIncrement;
					pSeq.ResetMode = pResetMode;

					// A full renumber is triggered only when Renumber changes from false to true.
					// Turning it off keeps the existing indexes.
					if (pSeq.Renumber != pRenumber)
					{
						if (pRenumber == true)
						{
							bMarkupRenumber = true;
						}
					}

					// ModifyDate is refreshed so that a later XML merge prefers these settings
					// over older copies.
					pSeq.ModifyDate = DateTime.UtcNow;
					pSeq.Renumber = pRenumber;
				}
			}

			if (bMarkupRenumber)
			{
				foreach (BSISequenceItem pSeq in m_oItems)
				{
					if (pSeq.SequenceID == pSequenceID)
					{
						pSeq.RenumberMarkups();
					}
				}
			}
			else
			{
				// Without a renumber, each markup keeps its index and only redraws its text with
				// the new style, prefix, suffix, start and increment.
				foreach (Page pPage in m_oDoc.DocCatalog.Pages)
				{
					pPage.Annotations.Load(false, true);

					foreach (Annotation pAnn in pPage.Annotations)
					{
						AnnotationFreeText pFreeText = pAnn as AnnotationFreeText;
						if (pFreeText != null && pFreeText.SequenceNoInherit != null && pFreeText.SequenceNoInherit.SequenceID == pSequenceID)
						{
							pFreeText.Edit();
							pFreeText.RefreshSequence();
							pFreeText.Rebuild();
						}
					}
				}
			}

			m_oDoc.Documents.DoSequencesUpdated(m_oDoc);
		}

		/// <summary>
		/// Determines if the document contains the sequence specified.
		/// </summary>
		/// <param name="pSequenceID">The sequence name to find.</param>
		/// <returns>True if the sequence is found, false if not.</returns>
		public bool ContainsSequences(string pSequenceID)
		{
			foreach (BSISequenceItem pSeq in m_oItems)
			{
				if (pSeq.SequenceID == pSequenceID)
				{
					return true;
				}
			}
			return false;
		}
	}
}
