using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.FDF;
using Mirilix.Types.Core;

namespace DradeZa.Sequences
{
	/// <summary>
	/// Represents a dictionary entry in a Mirilix sequence array.
	/// </summary>
	public class BSISequenceItem : SequenceBuilder
	{
		private BSISequences m_oSequences;
		private int m_iNextIndex = -1;

		internal BSISequenceItem(Document pDoc, BSISequences pSequences, PDFDictionary pDict)
			:
			base(pDoc, pDict, 0)
		{
			m_oDoc = pDoc;
			m_oSequences = pSequences;
		}

		internal BSISequenceItem(Document pDoc,
				BSISequences pSequences,
				string pSequenceID,
				string pInstanceID,
				SequenceStyle pStyle,
				string pPrefix,
				string pSuffix,
				int pStartAt,
				int pIncrement,
				SequenceResetModeEnum pResetMode,
				bool pRenumber)
			:
			base(pDoc, pStyle, pPrefix, pStartAt)
		{
			m_oDoc = pDoc;
			m_oSequences = pSequences;
			
			m_oDict["SID"] = new PDFString(pSequenceID);
			m_oDict["IID"] = new PDFString(pInstanceID);

			if (!string.IsNullOrEmpty(pSuffix))
			{
				PDFTextString pSuff = new PDFTextString(pSuffix);
				m_oDict["X"] = pSuff.Encode();
			}

			// An increment of 1 is the default and is left absent, matching the Increment getter.
			if (pIncrement != 1 && pIncrement != 0)
			{
				m_oDict["I"] = new PDFNumberInt(pIncrement);
			}

			switch (pResetMode)
			{
				case SequenceResetModeEnum.Page:
					m_oDict["M"] = new PDFName("P");
					break;
			}            

			// Unlike the Renumber setter, this stores R even when true, so newly created sequences
			// carry an explicit R entry.
			m_oDict["R"] = new PDFBool(pRenumber);

			PDFDate pModifyDate = new PDFDate(DateTime.UtcNow);
			m_oDict["ModDate"] = pModifyDate.DateString;
            
			m_iNextIndex = -1;
		}

		internal BSISequenceItem(Document pDoc, BSISequences pSequences, XElement pElement)
			: base(pDoc, new PDFDictionary(), 0)
		{
			m_oDoc = pDoc;
			m_oSequences = pSequences;
			m_iNextIndex = -1;

			Load(pElement);
		}

		internal void Load(XElement pElement)
		{
			Style = (SequenceStyle)(Enum.Parse(typeof(SequenceStyle), pElement.Element("Style").Value));

			var pModifyDate = pElement.Element("ModDate");
			// The date is converted to UTC so that comparisons with ModifyDate during the XML
			// merge use the same basis.
			if (pModifyDate != null && pModifyDate.Value != null) { ModifyDate = DateTime.Parse(pModifyDate.Value).ToUniversalTime(); }

			var pPrefix = pElement.Element("Prefix");
			if (pPrefix != null && pPrefix.Value != null) { Prefix = pPrefix.Value; }

			var pSuffix = pElement.Element("Suffix");
			if (pSuffix != null && pSuffix.Value != null) { Suffix = pSuffix.Value; }

			var pStart = pElement.Element("Start");
			if (pStart != null && pStart.Value != null) { Start = int.Parse(pStart.Value); }

			var pIncrement = pElement.Element("Increment");
			if (pIncrement != null && pIncrement.Value != null) { Increment = int.Parse(pIncrement.Value); }

			var pResetMode = pElement.Element("ResetMode");
			if (pResetMode != null && pResetMode.Value != null) { ResetMode = (SequenceResetModeEnum)(Enum.Parse(typeof(SequenceResetModeEnum), pResetMode.Value)); }

			var pRenumber = pElement.Element("Renumber");
			if (pRenumber != null && pRenumber.Value != null) { Renumber = bool.Parse(pRenumber.Value); }

			// ID and InstanceID are required. If either element is absent, Element returns null
			// and this line throws.
			SequenceID = pElement.Element("ID").Value;
			InstanceID = pElement.Element("InstanceID").Value;
		}
		
		internal void SaveToXml(XmlWriter pXmlTextWriter)
		{
			pXmlTextWriter.WriteElementString("Style", Style.ToString());

			PDFDate pModifyDate = new PDFDate(ModifyDate);
			if (pModifyDate != null) { pXmlTextWriter.WriteElementString("ModDate", pModifyDate.XMLString); }
			string pPrefix = Prefix;
			if (!string.IsNullOrEmpty(pPrefix)) { pXmlTextWriter.WriteElementString("Prefix", pPrefix); }

			string pSuffix = Suffix;
			if (!string.IsNullOrEmpty(pSuffix)) { pXmlTextWriter.WriteElementString("Suffix", pSuffix); }

			// Default values (Start 1, Increment 1, Document reset mode, Renumber true) are not
			// written. Load leaves any omitted property at its current value.
			int pStart = Start;
			if (pStart != 1) { pXmlTextWriter.WriteElementString("Start", pStart.ToString()); }
			
			int pIncrement = Increment;
			if (pIncrement != 1) { pXmlTextWriter.WriteElementString("Increment", pIncrement.ToString()); }
			
			SequenceResetModeEnum pResetMode = ResetMode;
			if (pResetMode != SequenceResetModeEnum.Document) { pXmlTextWriter.WriteElementString("ResetMode", pResetMode.ToString()); }

			bool pRenumber = Renumber;
			if (pRenumber != true) { pXmlTextWriter.WriteElementString("Renumber", pRenumber.ToString()); }

			pXmlTextWriter.WriteElementString("ID", SequenceID);
			pXmlTextWriter.WriteElementString("InstanceID", InstanceID);
		}

		/// <summary>
		/// The identifier for a Mirilix sequence.  Two sequences can have the same values
		/// for <see cref="SequenceID"/> but different <see cref="InstanceID"/> values.
		/// </summary>
		public string SequenceID
		{
			get { return (m_oDict["SID"] as PDFString).Value; }
			private set { m_oDict["SID"] = new PDFString(value); }
		}

		/// <summary>
		/// The unique identifier for an instance of a Mirilix sequence in the document.
		/// Two sequences can have the same values for <see cref="SequenceID"/> but
		/// different <see cref="InstanceID"/> values.
		/// </summary>
		public string InstanceID
		{
			get { return (m_oDict["IID"] as PDFString).Value; }
			private set { m_oDict["IID"] = new PDFString(value); }
		}

		/// <summary>
		/// The suffix to be appended to the end of each instance of the Mirilix sequence.
		/// </summary>
		public string Suffix
		{
			get
			{
				PDFString pSuffix = m_oDict["X"] as PDFString;
				if (pSuffix != null)
				{
					var pText = new PDFTextString(pSuffix);
					return pText.Value;
				}
				else
				{
					return string.Empty;
				}				
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					m_oDict.Remove("X");
				}
				else
				{
					var pText = new PDFTextString(value);
					m_oDict["X"] = pText.Encode();
				}
			}
		}
		
		/// <summary>
		/// An integer value to be added to the start value for each instance of
		/// the Mirilix sequence.
		/// </summary>
		public int Increment
		{
			get
			{
				var pIncrement = m_oDict["I"] as PDFNumber;
				return (pIncrement != null) ? pIncrement.ValueInt : 1;
			}
			set
			{
				if (value <= 0)
				{
					return;
				}

				if (value == 1)
				{
					m_oDict.Remove("I");
				}
				else
				{
					m_oDict["I"] = new PDFNumberInt(value);
				}
			}
		}

		/// <summary>
		/// The most recent date and time this sequence was modified.  Useful for
		/// determining which sequence(s) to keep when merging another PDF's sequences
		/// do to having duplicate names but different settings.
		/// </summary>
		public DateTime ModifyDate
		{
			get
			{
				PDFString pDate = m_oDict["ModDate"] as PDFString;
				if (pDate == null) { return DateTime.MinValue; }

				return new PDFDate(pDate).DateTime;
			}
			set
			{
				PDFDate pDate = new PDFDate(value);
				m_oDict["ModDate"] = pDate.DateString;
			}
		}

		/// <summary>
		/// Gets or sets the reset mode for the numbering during printing.
		/// </summary>
		public SequenceResetModeEnum ResetMode
		{
			get
			{
				PDFName pMode = m_oDict["M"] as PDFName;
				if (pMode != null)
				{
					switch (pMode.Value)
					{
						case "D": return SequenceResetModeEnum.Document ;
						case "P": return SequenceResetModeEnum.Page;
					}
				}
				return SequenceResetModeEnum.Document;
			}
			set
			{
				switch (value)
				{
					case SequenceResetModeEnum.Document:
						m_oDict.Remove("M");
						break;
					case SequenceResetModeEnum.Page:
						m_oDict["M"] = new PDFName("P");
						break;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether or not to change index numbers automatically
		/// when annotations belonging to this sequence are deleted from the document.
		/// </summary>
		public bool Renumber
		{
			get
			{
				PDFBool oBool = m_oDict["R"] as PDFBool;
				// A missing R key means true. The setter removes the key for true and only stores
				// an explicit false.
				return (oBool == null || oBool.Value);
			}
			set
			{
				if (value)
				{
					m_oDict.Remove("R");
				}
				else
				{
					m_oDict["R"] = new PDFBool(false);
				}
			}
		}

		/// <summary>
		/// Generates the text for the given index in the sequence.
		/// </summary>
		/// <param name="pIndex">The text representing the number returned will be
		/// for this index value.</param>
		/// <param name="val">An OUT value indicating the number returned for the given
		/// index.</param>
		/// <returns>A single string value containing the prefix, suffix, and
		/// string/character representation of the index value.</returns>
		public override string Format(int pIndex, out int val)
		{
			// The index is scaled by Increment here, and base.Format adds Start and the prefix, so
			// with Start 1 and Increment 5, index 2 gives the number 11.
			pIndex *= Increment;
			string pText = base.Format(pIndex, out val);

			// The suffix goes through ProcessDynamicText on each call, so dynamic text in it is
			// expanded at format time and is not stored expanded.
			PDFString pSuffix = m_oDict["X"] as PDFString;
			if (pSuffix != null)
			{
				var pText2 = new PDFTextString(pSuffix);
				pText += ProcessDynamicText(m_oDoc, pText2.Value);
			}
			return pText;
		}

		/// <summary>
		/// Generates the text for the next index in the sequence.
		/// </summary>
		/// <returns></returns>
		public string FormatNext()
		{
			return Format(NextIndex);
		}

		/// <summary>
		/// Gets the calculated value used to return the next index in this sequence.
		/// </summary>
		public int NextIndex
		{
			get
			{
				LoadNextIndex();
				return m_iNextIndex;
			}
		}

		/// <summary>
		/// If the m_iNextIndex value is negative, scans the document for markups which
		/// use the sequence and calculates the next index in the sequence and adds
		/// one.
		/// </summary>
		internal void LoadNextIndex()
		{
			// A negative value means the cached next index is stale. Any negative value triggers a
			// full rescan of every page's annotations, so callers reset it to -1 to force a
			// reload.
			if (m_iNextIndex < 0)
			{
				int iVal = 0;
				foreach (Page pPage in m_oDoc.DocCatalog.Pages)
				{
					pPage.Annotations.Load(false, true);
					foreach (Annotation pAnn in pPage.Annotations)
					{
						AnnotationFreeText pFreeText = pAnn as AnnotationFreeText;
						if (pFreeText != null && pFreeText.SequenceNoInherit == this)
						{							
							int iValTemp = pFreeText.SequenceIndexNoInherit;
							// The next index is one past the highest index found, not the count of
							// markups, so gaps left by earlier deletions are kept. Indexes 0, 1
							// and 4 give 5.
							if (iValTemp >= iVal)
							{
								iVal = iValTemp + 1;
							}							
						}
					}
				}
				m_iNextIndex = iVal;
			}
		}

		/// <summary>
		/// Finalizes the process of adding a markup to a sequence.
		/// </summary>
		/// <param name="pAnnFreeText">The markup being added to the sequence.</param>
		public void Add(AnnotationFreeText pAnnFreeText)
		{			
			// The cache is loaded before the markup is assigned, so the new markup is not counted
			// in the scan. Incrementing afterwards keeps the cache in step without a second scan.
			LoadNextIndex();
			pAnnFreeText.Edit();
			pAnnFreeText.SetSequence(this, NextIndex);
			pAnnFreeText.Rebuild();
			m_iNextIndex++;
		}

        /// <summary>
        /// Called by the AnnotationFreeText.OnDelete method.  This method renumbers
        /// all of the remaining sequence markups (if SequenceRenumber is true)
        /// or removes the sequence if it is the only markup using it.
        /// </summary>
        /// <param name="pAnnFreeText">The markup being deleted.</param>
        /// <param name="pIndex">The sequence index of the markup being deleted.</param>        
        internal void ProcessDelete(AnnotationFreeText pAnnFreeText, int pIndex)
		{
			// With renumbering off, the remaining indexes are left as they are. The sequence is
			// only dropped when no other markup still uses it.
			if (!Renumber)
			{				
				List<Annotation> pOtherMarkups = GetSequenceMarkups();
				// The deleted markup may still be attached to its page when this runs, so a single
				// match that is the markup itself counts as no remaining markups.
				if (pOtherMarkups.Count == 0 || (pOtherMarkups.Count == 1 && pOtherMarkups[0] == pAnnFreeText))
				{					
					m_oSequences.DeleteSequence(this);
				}
				return;
			}		

			LoadNextIndex();
			foreach (Page pPage in m_oDoc.DocCatalog.Pages)
			{
				// The deleted markup's page is not reloaded, so its annotation list keeps its
				// current in-memory state during the delete.
				if (pAnnFreeText.Page != pPage)
				{
					pPage.Annotations.Load(false, true);
				}

				foreach (Annotation pAnn in pPage.Annotations)
				{
					AnnotationFreeText pFreeText = pAnn as AnnotationFreeText;
					if (pFreeText != null
							&& pFreeText != pAnnFreeText
							&& pFreeText.SequenceNoInherit == this)
					{
						int iVal = pFreeText.SequenceIndexNoInherit;
						// Only markups numbered after the deleted index shift down by one. For
						// example, deleting 2 of 0 to 4 leaves 0, 1, 2, 3.
						if (iVal > pIndex)
						{
							pFreeText.Edit();
							pFreeText.SetSequence(this, iVal - 1);
							pFreeText.Rebuild();
						}
					}
				}
			}
			// The cached next index drops by one to match the shift. When it reaches zero, no
			// numbered markups remain and the sequence is removed.
			m_iNextIndex--;
			if (m_iNextIndex == 0)
			{
				m_oSequences.DeleteSequence(this);
			}
			else
			{
				m_oDoc.Documents.DoSequenceUpdated(this);
			}
		}

		/// <summary>
		/// Iterates all markups in the document which use this sequence and ensures
		/// a contiguous set of sequence indexes.  (Eg, removes all sequence indexes
		/// that are missing due to markup deletions in the past.)
		/// </summary>
		internal void RenumberMarkups()
		{			
			// The indexes are reassigned from zero in page and annotation order. Prior numbering
			// is discarded, so the result is contiguous with no gaps.
			m_iNextIndex = 0;
			foreach (Page pPage in m_oDoc.DocCatalog.Pages)
			{
				pPage.Annotations.Load(false, true);

				foreach (Annotation pAnn in pPage.Annotations)
				{
					AnnotationFreeText pFreeText = pAnn as AnnotationFreeText;
					if (pFreeText != null && pFreeText.SequenceNoInherit == this)
					{						
						pFreeText.Edit();
						pFreeText.SetSequence(this, m_iNextIndex++);
						pFreeText.Rebuild();
					}
				}
			}
			m_oDoc.Documents.DoSequenceUpdated(this);
		}

		/// <summary>
		/// <para>Attempts to determine the zero-based index currently
		/// used by an instance of this sequence based on the number
		/// in the sequence's <see cref="Style"/> without the
		/// sequence's <see cref="Prefix"/> or <see cref="Suffix"/>,
		/// if specified.  Returns false if the sequence number does
		/// not correspond to a valid index value.</para>
		/// <para>The string provided may be the character or number
		/// provided by <see cref="AnnotationFreeText.SequenceNumber"/>
		/// or another string that should be parsed to determine the
		/// index of the sequence.  For example, if the style is
		/// <see cref="SequenceStyle.Number"/>, passing in the string
		/// "32" would produce <paramref name="pValue"/> set to 31.</para>
		/// </summary>
		/// <param name="pText">The string to parse for the sequence number.</param>
		/// <param name="pValue">If the return value is true, will be set
		/// to the sequence number parsed from the string.</param>
		/// <returns>True if the <paramref name="pText"/> value
		/// can be parsed into a valid sequence index.</returns>
		public bool TryGetIndexFromValue(string pText, out int pValue)
		{
			pValue = 0;

			string pPrefix = Prefix;
			if (!string.IsNullOrEmpty(pPrefix))
			{
				if (pText.IndexOf(pPrefix) == 0)
				{
					pText = pText.Remove(0, pPrefix.Length);
				}
			}			

			string pSuffix = Suffix;
			if (!string.IsNullOrEmpty(pSuffix))
			{ 
				// The suffix is stripped only if the text ends with it, and the prefix only if the
				// text starts with it. Text without them is parsed as it is.
				if (pText.Length >= pSuffix.Length && pText.LastIndexOf(pSuffix) == (pText.Length - pSuffix.Length))
				{
					pText = pText.Remove(pText.Length - pSuffix.Length);
				}				
			}

			// The text is lowercased so that the upper and lower Roman and alpha styles share one
			// parser.
			string pNum = pText.ToLower();

			int iVal = 0;
			switch (Style)
			{
				case SequenceStyle.Number:
					if (!(int.TryParse(pNum, out iVal)))
					{
						return false;
					}
					break;

				case SequenceStyle.RomanSmall:
				case SequenceStyle.RomanBig:
					if (!(TryRomanToInt(pNum, out iVal)))
					{
						return false;
					}
					break;

				case SequenceStyle.LetterSmall:
				case SequenceStyle.LetterBig:
					if (!(TryLetterToInt(pNum, out iVal)))
					{
						return false;
					}
					break;
			}

			// The formatting is reversed here: value = index * Increment + Start. With Start 1 and
			// Increment 5, the value 11 gives index 2, and 12 fails the remainder test.
			int iNum = iVal - Start;
			if ((iNum % Increment) != 0)
			{
				return false;
			}
			
			pValue = iNum / Increment;

			LoadNextIndex();

			// Only an index already in use, from 0 up to the next index minus one, is accepted. A
			// value beyond the current markups is rejected.
			if (pValue < 0 || pValue >= m_iNextIndex)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Changes the sequence value assigned to the given <paramref name="pAnnMarkup"/>.
		/// </summary>
		/// <remarks>This method is only valid if the <paramref name="pAnnMarkup"/> belongs
		/// to this sequence.  If it does not, this method performs no action.</remarks>
		/// <param name="pAnnMarkup">The markup for which the sequence value is to be changed.</param>
		/// <param name="pValue">The new sequence index</param>
		public void ChangeNumber(AnnotationMarkup pAnnMarkup, int pValue)
		{
			AnnotationFreeText pAnnFreeText = pAnnMarkup as AnnotationFreeText;
			if (pAnnFreeText == null) { return; }

			// The original index is read before the loop changes anything, because the loop may
			// renumber this same markup.
			int iVal = pAnnFreeText.SequenceIndex;			

			foreach (Page pPage in m_oDoc.DocCatalog.Pages)
			{
				pPage.Annotations.Load(false, true);

				foreach (Annotation pAnn in pPage.Annotations)
				{
					pAnnFreeText = pAnn as AnnotationFreeText;
					if (pAnnFreeText != null && pAnnFreeText.SequenceNoInherit == this)
					{
						if (pAnnFreeText == pAnnMarkup)
						{
							pAnnFreeText.Edit();
							pAnnFreeText.SetSequence(this, pValue);
							pAnnFreeText.Rebuild();
						}
						else
						{
							int iValTemp = pAnnFreeText.SequenceIndex;
							// Moving a markup up shifts the markups between the old and new
							// positions down by one. Moving it down shifts them up by one, so the
							// indexes stay a permutation.
							if (pValue > iVal)
							{								
								if (iValTemp <= pValue && iValTemp > iVal)
								{
									pAnnFreeText.Edit();
									pAnnFreeText.SetSequence(this, iValTemp - 1);
									pAnnFreeText.Rebuild();
								}
							}
							else if (iValTemp >= pValue && iValTemp < iVal)
							{
								pAnnFreeText.Edit();
								pAnnFreeText.SetSequence(this, iValTemp + 1);
								pAnnFreeText.Rebuild();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Iterates all the pages and their annotations and returns a list of
		/// all markups which use this sequence.
		/// </summary>
		/// <returns>A list of all markups using this sequence.  The list will
		/// be in no particular order.</returns>
		public List<Annotation> GetSequenceMarkups()
		{
			List<Annotation> pResults = new List<Annotation>();
			foreach (Page pPage in m_oDoc.DocCatalog.Pages)
			{
				pPage.Annotations.Load(false, true);

				foreach (Annotation pAnn in pPage.Annotations)
				{
					AnnotationFreeText pFreeText = pAnn as AnnotationFreeText;
					if (pFreeText != null && pFreeText.SequenceNoInherit == this)
					{
						pResults.Add(pFreeText);
					}
				}
			}
			return pResults;
		}

        /// <summary>
        /// Called by the AnnotationFreeText.OnDrop method.  This method
        /// recalculates the next index from the other markups existing in the
        /// document which use this sequence.
        /// </summary>
        /// <param name="pAnnFreeText">The markup dropping this dependency.</param>
        internal void ProcessDrop(AnnotationFreeText pAnnFreeText)
		{
			// The next index is one past the highest index of the markups that remain. When none
			// remain, the sequence is deleted along with its last markup.
			m_iNextIndex = 0;
			foreach (AnnotationFreeText pFreeText in GetSequenceMarkups())
			{
				if (pFreeText != pAnnFreeText && pFreeText.SequenceIndexNoInherit >= m_iNextIndex)
				{
					m_iNextIndex = pFreeText.SequenceIndexNoInherit + 1;
				}
			}

			if (m_iNextIndex == 0)
			{
				m_oSequences.DeleteSequence(this);
			}
		}


        /// <summary>
        /// Generates the text for the given index in the sequence.
        /// </summary>
        /// <param name="pIndex">The text representing the number returned will be
        /// for this index value.</param>
        /// <param name="pStyle">The format of the number to be displayed, such as
        /// ascii numbers or lower case roman numerals.</param>
        /// <param name="pPrefix">The text that will always precede the number, unless null.</param>
        /// <param name="pSuffix">The text that will always follow the number, unless null.</param>
        /// <param name="pStart">The number that will be the increment base, or zero in the case of alpha style.</param>
        /// <param name="pIncrement">Formatted output will be incremented by a factor of the raw value against this number.</param>
        /// <returns>A single string value containing the prefix, suffix, and
        /// string/character representation of the index value.</returns>
        public static string Format(Document pDoc, int pIndex, SequenceStyle pStyle, string pPrefix, string pSuffix, int pStart, int pIncrement)
        {
            // Start is added after scaling, so index 0 always shows the Start value. For example,
            // index 3 with Start 10 and Increment 2 gives 16.
            int pVal = pIndex * pIncrement + pStart;
            string sText = ProcessDynamicText(pDoc, pPrefix ?? string.Empty);
            switch (pStyle)
            {
                case SequenceStyle.Number:
                    sText += pVal.ToString();
                    break;
                case SequenceStyle.RomanBig:
                    sText += IntToRoman(true, pVal);
                    break;
                case SequenceStyle.RomanSmall:
                    sText += IntToRoman(false, pVal);
                    break;
                case SequenceStyle.LetterBig:
                    sText += IntToLetter(true, pVal);
                    break;
                case SequenceStyle.LetterSmall:
                    sText += IntToLetter(false, pVal);
                    break;
            }

            sText += ProcessDynamicText(pDoc, pSuffix ?? string.Empty);
            return sText;
        }
    }
}
