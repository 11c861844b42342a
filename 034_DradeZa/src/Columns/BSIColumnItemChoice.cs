/*
 * Implements a choice column whose options are stored in the column dictionary: Items points to an
 * indirect array whose elements are either a bare text string or a sub-array of item text, subject
 * and an optional number, and DefaultValues holds the integer positions of default items. Options
 * come in from XML or from a flat string dictionary and are normalised into three parallel lists.
 * SetItems and SetDefaultIndicies then write them. The GetItems overloads and GetDefaultIndices
 * read them back for saving, export and lookup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Columns
{
	public class BSIColumnItemChoice : BSIColumnItemNumeric
	{
		#region Constants

		private const string KEY_ITEMS = "Items";
		public const string KEY_ALLOW_CUSTOM = "AllowCustom";
		internal const string KEY_DEFAULT_VALUES = "DefaultValues";

		#endregion Constants

		#region EnD

		internal BSIColumnItemChoice(BSIColumns pColumns, PDFDictionary pDict, int pRealIndex)
			: base(pColumns, pDict, pRealIndex)
		{
		}
		/// <summary>
		/// Item children of the required Items element are read into dictionaries keyed by their
		/// Index attribute, so the elements may appear in any order. A missing Index attribute or a
		/// repeated index makes parsing throw.
		/// </summary>
		internal BSIColumnItemChoice(BSIColumns pColumns, XElement pXel)
			: base(pColumns, pXel)
		{
			XElement oDataXel = pXel.Element(KEY_ITEMS);
			IEnumerable<XElement> aItemsXel = oDataXel.Elements("Item");

			Dictionary<int, string> dictItems = new Dictionary<int, string>();
			Dictionary<int, string> dictSubjects = new Dictionary<int, string>();
			Dictionary<int, string> dictNumbers = new Dictionary<int, string>();

			// A per-item Default element decides whether that item is a default. The column-level
			// default text is only a fallback for items without a Default element, and it marks
			// every item whose text equals it.
			HashSet<int> defaultIndices = new HashSet<int>();
			string strDefaultValue = null;
			oDataXel = pXel.Element(KEY_DEFAULT_VALUE);
			if (oDataXel != null)
			{
				strDefaultValue = oDataXel.Value;
			}

			int count = aItemsXel.Count();
			foreach (XElement oItemXel in aItemsXel)
			{
				int index = int.Parse(oItemXel.Attribute("Index").Value);

				oDataXel = oItemXel.Element("Value");
				string strItem = oDataXel != null ? oDataXel.Value : string.Empty;
				dictItems.Add(index, strItem);

				oDataXel = oItemXel.Element("Subject");
				if (oDataXel != null)
				{
					dictSubjects.Add(index, oDataXel.Value);
				}

				oDataXel = oItemXel.Element(KEY_NUMBER);
				if (oDataXel != null)
				{
					dictNumbers.Add(index, oDataXel.Value);
				}

				oDataXel = oItemXel.Element("Default");
				if (oDataXel != null)
				{
					if (bool.Parse(oDataXel.Value))
					{
						defaultIndices.Add(index);
					}
				}
				else if (strDefaultValue != null && strItem == strDefaultValue)
				{
					defaultIndices.Add(index);
				}
			}

			List<string> items = new List<string>();
			List<string> subjects = new List<string>();
			List<string> numbers = new List<string>();
			// Only positions 0 to count-1 are filled. For example, with items at Index 0 and 2,
			// count is 2, position 1 becomes an empty item and the item at index 2 is dropped.
			for (int i = 0; i < count; i++)
			{
				string item;
				if (!dictItems.TryGetValue(i, out item))
				{
					item = string.Empty;
				}
				items.Add(item);

				string subject;
				if (!dictSubjects.TryGetValue(i, out subject))
				{
					subject = string.Empty;
				}
				subjects.Add(subject);

				string number;
				if (!dictNumbers.TryGetValue(i, out number))
				{
					number = string.Empty;
				}
				numbers.Add(number);
			}
			// Passing false means neither call runs m_oColumns.Edit() while the column is being
			// built from XML.
			SetItems(items, subjects, numbers, false);

			SetDefaultIndicies(defaultIndices, false);

			oDataXel = pXel.Element(KEY_ALLOW_CUSTOM);
			bool allowCustom = oDataXel != null ? bool.Parse(oDataXel.Value) : false;

			m_oDict[KEY_ALLOW_CUSTOM] = new PDFBool(allowCustom);
		}
		/// <summary>
		/// Each option's Index is written as its list position, so the XML constructor reads the
		/// options back in the same order. Subject and Number are written only when non-empty, and
		/// Default only for default positions.
		/// </summary>
		internal override void SaveToXml(XmlWriter pXmlTextWriter)
		{
			base.SaveToXml(pXmlTextWriter);

			pXmlTextWriter.WriteStartElement(KEY_ITEMS);
			List<string> items;
			List<string> subjects;
			List<string> numbers;
			GetItems(out items, out subjects, out numbers);

			HashSet<int> defaultIndices = GetDefaultIndices();
			for (int i = 0; i < items.Count; i++)
			{
				pXmlTextWriter.WriteStartElement("Item");
				pXmlTextWriter.WriteAttributeString("Index", i.ToString());

				pXmlTextWriter.WriteElementString("Value", items[i]);
				if (!string.IsNullOrEmpty(subjects[i]))
				{
					pXmlTextWriter.WriteElementString("Subject", subjects[i]);
				}
				if (!string.IsNullOrEmpty(numbers[i]))
				{
					pXmlTextWriter.WriteElementString(KEY_NUMBER, numbers[i]);
				}
				if (defaultIndices.Contains(i))
				{
					pXmlTextWriter.WriteElementString("Default", true.ToString());
				}

				pXmlTextWriter.WriteEndElement();
			}
			pXmlTextWriter.WriteEndElement();

			pXmlTextWriter.WriteElementString(KEY_ALLOW_CUSTOM, AllowCustomText.ToString());
		}
		/// <summary>
		/// Flattens the options into numbered keys. Default#i holds the item text rather than a
		/// flag, and SetData compares it with Item#i. For example, items Red and Blue with Blue as
		/// default give ItemCount=2, Item#0=Red, Item#1=Blue and Default#1=Blue.
		/// </summary>
		protected override void GetData(Dictionary<string, string> pData)
		{
			base.GetData(pData);

			List<string> items;
			List<string> subjects;
			List<string> numbers;
			GetItems(out items, out subjects, out numbers);

			HashSet<int> defaultIndices = GetDefaultIndices();

			int count = items.Count;
			pData.Add("ItemCount", count.ToString());

			for (int i = 0; i < count; i++)
			{
				string item = items[i];
				pData.Add("Item#" + i, item);

				string subject = subjects[i];
				if (!string.IsNullOrEmpty(subject))
				{
					pData.Add("Subject#" + i, subject);
				}

				string number = numbers[i];
				if (!string.IsNullOrEmpty(number))
				{
					pData.Add("Number#" + i, number);
				}

				if (defaultIndices.Contains(i))
				{
					pData.Add("Default#" + i, item);
				}
			}

			// The indexer is used instead of Add, so an AllowCustom value already in pData is
			// overwritten rather than throwing.
			pData[KEY_ALLOW_CUSTOM] = AllowCustomText.ToString();
		}
		/// <summary>
		/// ItemCount and every Item#i are required, and a missing one throws on lookup. A position
		/// becomes a default only when Default#i exists and equals the item text.
		/// </summary>
		protected internal override void SetData(Dictionary<string, string> pData)
		{
			base.SetData(pData);

			List<string> items = new List<string>();
			List<string> subjects = new List<string>();
			List<string> numbers = new List<string>();
			HashSet<int> defaultIndices = new HashSet<int>();

			int count = int.Parse(pData["ItemCount"]);
			for (int i = 0; i < count; i++)
			{
				string item = pData["Item#" + i];
				items.Add(item);

				string subject;
				if (!pData.TryGetValue("Subject#" + i, out subject))
				{
					subject = string.Empty;
				}
				subjects.Add(subject);

				string number;
				if (!pData.TryGetValue("Number#" + i, out number))
				{
					number = string.Empty;
				}
				numbers.Add(number);

				string strDefaultItem;
				if (pData.TryGetValue("Default#" + i, out strDefaultItem) && strDefaultItem == item)
				{
					defaultIndices.Add(i);
				}
			}
			SetItems(items, subjects, numbers, false);

			SetDefaultIndicies(defaultIndices, false);

			string strAllowCustom;
			if (pData.TryGetValue(KEY_ALLOW_CUSTOM, out strAllowCustom))
			{
				m_oDict[KEY_ALLOW_CUSTOM] = new PDFBool(bool.Parse(strAllowCustom));
			}
			else
			{
				// Without an AllowCustom key the entry is removed, and AllowCustomText then reads
				// false.
				m_oDict.Remove(KEY_ALLOW_CUSTOM);
			}
		}

		#endregion EnD

		#region Public Properties

		internal override string Subtype
		{
			get { return KEY_CHOICE; }
		}
		public override BSIColumnItemType Type
		{
			get { return BSIColumnItemType.Choice; }
		}
		public void GetItems(string pSubject, out List<string> pItems, out List<string> pNumbers)
		{
			GetItems(pSubject, false, out pItems, out pNumbers);
		}
		/// <summary>
		/// Returns the items visible for pSubject and their numbers as two parallel lists. A
		/// sub-array item is kept when pSubject is empty and pSubjectMismatch is false, when its
		/// own subject is empty, or when the subjects are equal. Bare string items are always kept.
		/// For example, an empty pSubject with pSubjectMismatch true keeps only items whose subject
		/// is empty.
		/// </summary>
		public void GetItems(string pSubject, bool pSubjectMismatch, out List<string> pItems, out List<string> pNumbers)
		{
			pItems = new List<string>();
			pNumbers = new List<string>();

			Document oDoc = m_oColumns.Document;
			PDFArray oArr = oDoc.GetXRefItem(m_oDict[KEY_ITEMS]) as PDFArray;
			if (oArr != null)
			{
				foreach (PDFObject oDataObj in oArr)
				{
					PDFObject oItem = oDoc.GetXRefItem(oDataObj);
					if (oItem is PDFArray)
					{
						PDFArray oSubArr = oItem as PDFArray;
						string strItem = new PDFTextString(oSubArr[0] as PDFString).Value;
						string strSubject = new PDFTextString(oSubArr[1] as PDFString).Value;
						if ((string.IsNullOrEmpty(pSubject) && !pSubjectMismatch) ||
							string.IsNullOrEmpty(strSubject) || strSubject == pSubject)
						{
							pItems.Add(strItem);

							string strNumber = string.Empty;
							if (oSubArr.Length > 2)
							{
								strNumber = new PDFTextString(oSubArr[2] as PDFString).Value;

								// A number that TryParse accepts is replaced by the result of
								// EncodeNumberForDisplay; a number it rejects is returned as
								// stored.
								decimal dcmValue;
								if (TryParse(strNumber, out dcmValue))
								{
									strNumber = EncodeNumberForDisplay(dcmValue);
								}
							}
							pNumbers.Add(strNumber);
						}
					}
					else if (oItem is PDFString)
					{
						pItems.Add(new PDFTextString(oItem as PDFString).Value);
						pNumbers.Add(string.Empty);
					}
				}
			}
		}
		/// <summary>
		/// Walks the default positions in array order and returns the first default item whose
		/// subject equals pSubject, skipping bare strings. With no match, or no defaults, it falls
		/// back to the inherited DefaultValue.
		/// </summary>
		public string GetDefaultValue(string pSubject)
		{
			HashSet<int> defaultIndices = GetDefaultIndices();
			if (defaultIndices.Count > 0)
			{
				PDFArray oArr = m_oColumns.Document.GetXRefItem(m_oDict[KEY_ITEMS]) as PDFArray;
				if (oArr != null)
				{
					for (int i = 0; i < oArr.Length; i++)
					{
						if (defaultIndices.Contains(i))
						{
							PDFObject oDataObj = oArr[i];
							if (oDataObj is PDFArray)
							{
								PDFArray oSubArr = oDataObj as PDFArray;
								if (oSubArr.Length > 1 && new PDFTextString(oSubArr[1] as PDFString).Value == pSubject)
								{
									return new PDFTextString(oSubArr[0] as PDFString).Value;
								}
							}
						}
					}
				}
			}

			return DefaultValue;
		}
		public override bool HasDefaultValue
		{
			get
			{
				if (base.HasDefaultValue)
				{
					return true;
				}

				return m_oDict.ContainsKey(KEY_DEFAULT_VALUES);
			}
		}
		/// <summary>
		/// Returns the TryParse result for the number of the first option whose text equals pItem
		/// and that has a third element. Options without a number are passed over; if none
		/// qualifies, pValue stays zero and the result is false.
		/// </summary>
		public bool TryGetNumber(string pItem, out decimal pValue)
		{
			PDFArray oArr = m_oColumns.Document.GetXRefItem(m_oDict[KEY_ITEMS]) as PDFArray;
			pValue = default(decimal);
			if (oArr != null)
			{
				foreach (PDFObject oDataObj in oArr)
				{
					if (oDataObj is PDFArray)
					{
						PDFArray oSubArr = oDataObj as PDFArray;
						if (oSubArr.Length > 2 && new PDFTextString(oSubArr[0] as PDFString).Value == pItem)
						{
							string strNumber = new PDFTextString(oSubArr[2] as PDFString).Value;
							return TryParse(strNumber, out pValue);
						}
					}
				}
			}

			return false;
		}
		/// <summary>
		/// Returns every option without filtering, as three lists of equal length, with numbers as
		/// stored. Bare string options get an empty subject and an empty number. This is the form
		/// SetItems takes back.
		/// </summary>
		public void GetItems(out List<string> pItems, out List<string> pSubjects, out List<string> pNumbers)
		{
			pItems = new List<string>();
			pSubjects = new List<string>();
			pNumbers = new List<string>();

			Document oDoc = m_oColumns.Document;
			PDFArray oArr = oDoc.GetXRefItem(m_oDict[KEY_ITEMS]) as PDFArray;
			if (oArr != null)
			{
				foreach (PDFObject oDataObj in oArr)
				{
					PDFObject oItem = oDoc.GetXRefItem(oDataObj);
					if (oItem is PDFArray)
					{
						PDFArray oSubArr = oItem as PDFArray;
						string strItem = new PDFTextString(oSubArr[0] as PDFString).Value;
						string strSubject = new PDFTextString(oSubArr[1] as PDFString).Value;
						pItems.Add(strItem);
						pSubjects.Add(strSubject);

						if (oSubArr.Length > 2)
						{
							string strNumber = new PDFTextString(oSubArr[2] as PDFString).Value;
							pNumbers.Add(strNumber);
						}
						else
						{
							pNumbers.Add(string.Empty);
						}
					}
					else if (oItem is PDFString)
					{
						PDFString oPDFString = oItem as PDFString;
						pItems.Add(new PDFTextString(oPDFString).Value);
						pSubjects.Add(string.Empty);
						pNumbers.Add(string.Empty);
					}
				}
			}
		}

		#endregion Public Properties

		#region Private Methods

		/// <summary>
		/// A null or empty set removes the entry, so HasDefaultValue no longer counts item
		/// defaults. Set iteration order does not matter, because GetDefaultIndices reads the
		/// positions back into a set.
		/// </summary>
		private void SetDefaultIndicies(HashSet<int> pDefaultIndices, bool pAllowEditColumns)
		{
			if (pAllowEditColumns)
				m_oColumns.Edit();

			if (pDefaultIndices == null || pDefaultIndices.Count == 0)
			{
				m_oDict.Remove(KEY_DEFAULT_VALUES);
				return;
			}

			PDFArray oIndexArr = new PDFArray();
			if (pDefaultIndices != null)
			{
				foreach (int i in pDefaultIndices)
				{
					oIndexArr.Add(i);
				}
			}
			m_oDict[KEY_DEFAULT_VALUES] = oIndexArr;
		}
		private HashSet<int> GetDefaultIndices()
		{
			HashSet<int> defaultIndices = new HashSet<int>();

			// A missing entry gives an empty set, and any element that is not a number is skipped.
			PDFArray oIndexArr = m_oDict[KEY_DEFAULT_VALUES] as PDFArray;
			if (oIndexArr != null)
			{
				foreach (PDFObject oIndexObj in oIndexArr)
				{
					PDFNumber oIndexNum = oIndexObj as PDFNumber;
					if (oIndexNum != null)
					{
						defaultIndices.Add(oIndexNum.ValueInt);
					}
				}
			}

			return defaultIndices;
		}
		/// <summary>
		/// Null item or subject lists, or lists of different length, leave the stored options
		/// untouched.
		/// </summary>
		private void SetItems(List<string> pItems, List<string> pSubjects, List<string> pNumbers, bool pAllowEditColumns)
		{
			if (pItems == null)
			{
				return;
			}
			if (pSubjects == null)
			{
				return;
			}
			if (pItems.Count != pSubjects.Count)
			{
				return;
			}

			PDFArray oArr = null;
			// An existing array is marked for editing and cleared in place, so the reference stays
			// the same. Otherwise a new array is added to the document and linked, and the columns
			// are edited only when pAllowEditColumns allows it.
			PDFXRefPtr oArrPtr = m_oDict[KEY_ITEMS] as PDFXRefPtr;
			if (oArrPtr != null)
			{
				m_oColumns.Document.Edit(oArrPtr);

				oArr = m_oColumns.Document.GetXRefItem(oArrPtr) as PDFArray;
			}
			else
			{
				if (pAllowEditColumns)
					m_oColumns.Edit();

				oArr = new PDFArray();
				oArrPtr = m_oColumns.Document.Add(oArr).PDFXRefPtr;
				m_oDict[KEY_ITEMS] = oArrPtr;
			}

			oArr.Clear();
			for (int i = 0; i < pItems.Count; i++)
			{
				string item = pItems[i];
				string subject = pSubjects[i];
				string number = pNumbers[i];
				// An option with neither subject nor number is stored as a bare string. Otherwise
				// the subject is kept even when empty, so the number stays at position 2: Red with
				// no subject and number 5 becomes [Red, empty, 5].
				if (string.IsNullOrEmpty(subject) && string.IsNullOrEmpty(number))
				{
					oArr.Add(new PDFTextString(item).Encode());
				}
				else
				{
					PDFArray oSubArr = new PDFArray();
					oSubArr.Add(new PDFTextString(item).Encode());
					oSubArr.Add(new PDFTextString(subject).Encode());
					if (!string.IsNullOrEmpty(number))
					{
						oSubArr.Add(new PDFTextString(number).Encode());
					}
					oArr.Add(oSubArr);
				}
			}
		}

		#endregion Private Methods

		#region Internal Buffer Control Methods

		/// <summary>
		/// A missing or non-boolean entry reads as false. The setter marks the columns for editing
		/// before it writes.
		/// </summary>
		public bool AllowCustomText
		{
			get
			{
				PDFBool oBool = m_oDict[KEY_ALLOW_CUSTOM] as PDFBool;
				return (oBool != null && oBool.Value);
			}
			set
			{
				m_oColumns.Edit();

				m_oDict[KEY_ALLOW_CUSTOM] = new PDFBool(value);
			}
		}

		#endregion Internal Buffer Control Methods
	}
}
