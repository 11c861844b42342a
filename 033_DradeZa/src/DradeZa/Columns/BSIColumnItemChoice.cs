/*
 * Defines a choice column whose list of options is kept in a PDF array under bua["Items"], with
 * the indexes of default options kept under bua["DefaultValues"]. The column can be filled from an
 * XML node, from a flat string dictionary (SetData) or from the PDF dictionary directly, and can
 * be written back to XML or to that dictionary. The private pair SetChoicesAndSubjectChoices and
 * GetChoicesAndSubjectChoices turn three parallel lists (choice text, subject, number) into the
 * array entries and back, so every loader and writer goes through the same encoding. Public
 * readers such as GetItems, GetDefaultValue and TryGetNumber walk the stored array directly and
 * filter it by subject.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using DradeZa.PDFTypes;

namespace DradeZa.Columns
{
    public class BSIColumnItemChoice : BSIColumnItemNumeric
    {
        internal BSIColumnItemChoice(BSIColumns pColumns, PDFDictionary pDict, int pRealIndex) : base(pColumns, pDict, pRealIndex)
        {
        }

        /// <summary>
        /// Reads each Items/Item element into lookups keyed by its Index attribute, then builds the
        /// three parallel lists in index order and stores them along with the default indexes and
        /// the AllowCustom flag.
        /// </summary>
        internal BSIColumnItemChoice(BSIColumns pColumns, XmlNode pXmlNode) : base(pColumns, pXmlNode)
        {
            XmlNode itemsNode = pXmlNode.SelectSingleNode("Items");
            XmlNodeList itemNodes = itemsNode.SelectNodes("Item");

            var itemLookup = new Dictionary<int, string>();
            var subjectLookup = new Dictionary<int, string>();
            var numberLookup = new Dictionary<int, string>();
            var defaultValues = new HashSet<int>();
            // Text of the column-level DefaultValue element; it marks an item as default only for
            // items that have no Default element of their own.
            string defaultValue = null;

            XmlNode defaultValueNode = pXmlNode.SelectSingleNode("DefaultValue");
            if (defaultValueNode != null && defaultValueNode.FirstChild != null)
            {
                defaultValue = defaultValueNode.FirstChild.Value;
            }

            // The number of Item elements fixes how many entries the lists get, whatever Index
            // values the items carry.
            var choiceCount = itemNodes.Count;
            foreach (XmlNode itemNode in itemNodes)
            {
                // Each Index must be unique, because Dictionary.Add throws on a repeated key.
                var index = Int32.Parse(itemNode.Attributes.GetNamedItem("Index").Value);

                var valueNode = itemNode.SelectSingleNode("Value");
                // A Value element with no text gives an empty choice rather than a skipped one, so
                // positions stay aligned.
                var value = (valueNode.FirstChild != null) ? valueNode.FirstChild.Value : string.Empty;
                itemLookup.Add(index, value);

                var subjectNode = itemNode.SelectSingleNode("Subject");
                if (subjectNode != null && subjectNode.FirstChild != null)
                {
                    subjectLookup.Add(index, subjectNode.FirstChild.Value);
                }

                var numberNode = itemNode.SelectSingleNode("Number");
                if (numberNode != null && numberNode.FirstChild != null)
                {
                    numberLookup.Add(index, numberNode.FirstChild.Value);
                }

                // An item's own Default element wins: if it is present but false, the item is not
                // a default even when its value equals DefaultValue.
                var defaultNode = itemNode.SelectSingleNode("Default");
                if (defaultNode != null && defaultNode.FirstChild != null)
                {
                    var isDefault = Boolean.Parse(defaultNode.FirstChild.Value);
                    if (isDefault)
                    {
                        defaultValues.Add(index);
                    }
                }
                else if (defaultValue != null)
                {
                    if (value == defaultValue)
                    {
                        defaultValues.Add(index);
                    }
                }
            }

            List<String> choices = new List<string>();
            List<String> subjectChoices = new List<string>();
            List<String> numberChoices = new List<string>();

            // Indexes missing from the lookups become empty strings and indexes at or above
            // choiceCount are dropped; for example three items with Index 0, 1 and 5 give lists of
            // length 3 whose third entry is empty, and item 5's text is lost.
            for (int i = 0; i < choiceCount; i++)
            {
                string itemValue;
                if (!itemLookup.TryGetValue(i, out itemValue))
                {
                    itemValue = string.Empty;
                }

                choices.Add(itemValue);

                string itemSubject;
                if (!subjectLookup.TryGetValue(i, out itemSubject))
                {
                    itemSubject = string.Empty;
                }

                subjectChoices.Add(itemSubject);

                string itemNumber;
                if (!numberLookup.TryGetValue(i, out itemNumber))
                {
                    itemNumber = string.Empty;
                }

                numberChoices.Add(itemNumber);
            }

            // pIsEdit is false here, so no Edit call is made on the document while the column is
            // being built.
            SetChoicesAndSubjectChoices(choices, subjectChoices, numberChoices, false);
            SetDefaultValues(defaultValues, false);

            XmlNode allowCustomValueNode = pXmlNode.SelectSingleNode("AllowCustom");
            // With no AllowCustom element the flag is stored as false.
            bool allowCustom = (allowCustomValueNode != null) ? Boolean.Parse(allowCustomValueNode.FirstChild.Value) : false;

            bua["AllowCustom"] = new PDFBool(allowCustom);
        }

        /// <summary>
        /// Writes the items as Item elements; the Index written is the position in the stored
        /// array, and only non-empty subjects and numbers are written.
        /// </summary>
        internal override void SaveToXml(XmlTextWriter pXmlTextWriter)
        {
            base.SaveToXml(pXmlTextWriter);

            pXmlTextWriter.WriteStartElement("Items");

            List<string> choices, subjectChoices, numberChoices;
            GetChoicesAndSubjectChoices(out choices, out subjectChoices, out numberChoices);

            var defaultValues = GetDefaultValues();

            for (int i = 0; i < choices.Count; i++)
            {
                pXmlTextWriter.WriteStartElement("Item");
                pXmlTextWriter.WriteAttributeString("Index", i.ToString());
                pXmlTextWriter.WriteElementString("Value", choices[i]);

                if (!String.IsNullOrEmpty(subjectChoices[i]))
                {
                    pXmlTextWriter.WriteElementString("Subject", subjectChoices[i]);
                }

                if (!String.IsNullOrEmpty(numberChoices[i]))
                {
                    pXmlTextWriter.WriteElementString("Number", numberChoices[i]);
                }

                // Defaults are written per item as Default=True, so on reload they take the
                // per-item path rather than the DefaultValue text match.
                if (defaultValues.Contains(i))
                {
                    pXmlTextWriter.WriteElementString("Default", Boolean.TrueString);
                }

                pXmlTextWriter.WriteEndElement();
            }

            pXmlTextWriter.WriteEndElement();

            pXmlTextWriter.WriteElementString("AllowCustom", AllowCustomText.ToString());
        }

        /// <summary>
        /// Flattens the items into numbered keys, for example two items give ItemCount=2, Item#0,
        /// Item#1, plus Subject#i, Number#i and Default#i only where they apply.
        /// </summary>
        protected override void GetData(Dictionary<string, string> pData)
        {
            base.GetData(pData);

            List<string> choices, subjectChoices, numberChoices;
            GetChoicesAndSubjectChoices(out choices, out subjectChoices, out numberChoices);

            var defaultValues = GetDefaultValues();

            var itemCount = choices.Count;
            pData.Add("ItemCount", itemCount.ToString());
            for (int i = 0; i < itemCount; i++)
            {
                var choice = choices[i];
                pData.Add("Item#" + i, choice);

                var subject = subjectChoices[i];
                if (!String.IsNullOrEmpty(subject))
                {
                    pData.Add("Subject#" + i, subject);
                }

                var number = numberChoices[i];
                if (!String.IsNullOrEmpty(number))
                {
                    pData.Add("Number#" + i, number);
                }

                if (defaultValues.Contains(i))
                {
                    // Default#i holds the choice text, not a flag; SetData accepts it only while
                    // it still equals Item#i.
                    pData.Add("Default#" + i, choice);
                }
            }

            // The indexer is used so an AllowCustom key already in the dictionary is overwritten
            // rather than rejected.
            pData["AllowCustom"] = AllowCustomText.ToString();
        }

        /// <summary>
        /// Rebuilds the items from the keys written by GetData; ItemCount and every Item#i up to it
        /// must be present, or the lookups throw.
        /// </summary>
        protected internal override void SetData(Dictionary<string, string> pData)
        {
            base.SetData(pData);

            var choices = new List<string>();
            var subjectChoices = new List<string>();
            var numberChoices = new List<string>();
            var defaultValues = new HashSet<int>();

            int itemCount = Int32.Parse(pData["ItemCount"]);
            for (int i = 0; i < itemCount; i++)
            {
                string choiceStr = pData["Item#" + i];
                choices.Add(choiceStr);

                string subjectStr;
                if (!pData.TryGetValue("Subject#" + i, out subjectStr))
                {
                    subjectStr = string.Empty;
                }
                subjectChoices.Add(subjectStr);

                string numberStr;
                if (!pData.TryGetValue("Number#" + i, out numberStr))
                {
                    numberStr = string.Empty;
                }
                numberChoices.Add(numberStr);

                string defaultStr;
                // A default is kept only when its text matches the item text, so a Default#i left
                // over after the item text changed is ignored.
                if (pData.TryGetValue("Default#" + i, out defaultStr) && defaultStr == choiceStr)
                {
                    defaultValues.Add(i);
                }
            }

            SetChoicesAndSubjectChoices(choices, subjectChoices, numberChoices, false);
            SetDefaultValues(defaultValues, false);

            string allowCustomTextStr;
            // A missing AllowCustom key removes the entry, so AllowCustomText then reads false.
            if (pData.TryGetValue("AllowCustom", out allowCustomTextStr))
            {
                bua["AllowCustom"] = new PDFBool(Boolean.Parse(allowCustomTextStr));
            }
            else
            {
                bua.Remove("AllowCustom");
            }
        }

        internal override string Subtype { get { return "Choice"; } }
        internal override Columns.BSIColumnItem.BSIColumnItemType Type { get { return BSIColumnItemType.Choice; } }

        /// <summary>
        /// Same as the four-argument overload with pSubjectMismatch false, so an empty subject
        /// returns every item.
        /// </summary>
        public void GetItems(string pSubject, out List<string> pItems, out List<string> pNumbers)
        {
            GetItems(pSubject, false, out pItems, out pNumbers);
        }

        /// <summary>
        /// Returns the items visible for a subject, with a parallel list of display numbers. A
        /// subject/number entry is included when pSubject is empty and pSubjectMismatch is false,
        /// when the entry's own subject is empty, or when the subjects are equal. For example, with
        /// entries ["A","x"] and ["B",""], pSubject "y" returns only B, and pSubject "" with
        /// pSubjectMismatch true also returns only B. Plain string entries are always included.
        /// </summary>
        public void GetItems(string pSubject, bool pSubjectMismatch, out List<string> pItems, out List<string> pNumbers)
        {
            pItems = new List<string>();
            pNumbers = new List<string>();
            // FastObjGetEx is used because bua["Items"] can hold a reference to the array rather
            // than the array itself.
            PDFArray itemsArr = m_oColumns.docInternal.FastObjGetEx(bua["Items"]) as PDFArray;
            if (itemsArr != null)
            {
                foreach (PDFObject val in itemsArr)
                {
                    if (val is PDFArray)
                    {
                        var itemSubArr = val as PDFArray;
                        var item = (itemSubArr[0] as PDFString).Value;
                        var itemSubject = (itemSubArr[1] as PDFString).Value;

                        if (((string.IsNullOrEmpty(pSubject) && !pSubjectMismatch) || String.IsNullOrEmpty(itemSubject)) || itemSubject == pSubject)
                        {
                            pItems.Add(item);

                            string number = string.Empty;
                            if (itemSubArr.Length > 2)
                            {
                                number = (itemSubArr[2] as PDFString).Value;

                                decimal numberValue;
                                // A number that parses is re-encoded through
                                // EncodeNumberForDisplay; one that does not parse is returned as
                                // stored.
                                if (TryParse(number, out numberValue))
                                {
                                    number = EncodeNumberForDisplay(numberValue);
                                }
                            }

                            pNumbers.Add(number);
                        }
                    }
                    else
                    {
                        // Plain string entries carry no number, so an empty string keeps pNumbers
                        // the same length as pItems.
                        PDFString choiceStr = val as PDFString;

                        pItems.Add(choiceStr.Value);
                        pNumbers.Add(string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text of the first default item, in array order, whose stored subject equals
        /// pSubject exactly. Plain string entries are never matched here, and when nothing matches
        /// the inherited DefaultValue is returned.
        /// </summary>
        public string GetDefaultValue(string pSubject)
        {
            var defaultValues = GetDefaultValues();
            if (defaultValues.Count > 0)
            {
                PDFArray itemsArr = m_oColumns.docInternal.FastObjGetEx(bua["Items"]) as PDFArray;
                if (itemsArr != null)
                {
                    for (int i = 0; i < itemsArr.Length;i++)
                    {
                        if (defaultValues.Contains(i))
                        {
                            PDFObject val = itemsArr[i];
                            if (val is PDFArray)
                            {
                                var itemSubArr = val as PDFArray;
                                if (itemSubArr.Length > 1)
                                {
                                    var itemSubject = (itemSubArr [1] as PDFString).Value;
                                    if (itemSubject == pSubject)
                                    {
                                        return (itemSubArr[0] as PDFString).Value;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return DefaultValue;
        }

        /// <summary>
        /// True when the base class reports a default value or when any item index is stored as a
        /// default.
        /// </summary>
        public override bool HasDefaultValue
        {
            get
            {
                if (base.HasDefaultValue)
                {
                    return true;
                }
                return bua.ContainsKey("DefaultValues");
            }
        }

        /// <summary>
        /// Finds the first subject/number entry whose choice text equals pItem and parses its
        /// number into pValue. It returns false, with pValue 0, when no such entry exists; plain
        /// strings and entries without a number never match.
        /// </summary>
        public bool TryGetNumber(string pItem, out decimal pValue)
        {
            PDFArray itemsArr = m_oColumns.docInternal.FastObjGetEx(bua["Items"]) as PDFArray;

            pValue = new decimal(0);

            if (itemsArr != null)
            {
                foreach (PDFObject val in itemsArr)
                {
                    if (val is PDFArray)
                    {
                        var itemSubArr = val as PDFArray;

                        //an index of 2 means that we are able to get a number
                        if (itemSubArr.Length > 2)
                        {
                            PDFString pdfString = itemSubArr[0] as PDFString;
                            if (pdfString.Value == pItem)
                            {
                                PDFString number = itemSubArr[2] as PDFString;
                                return TryParse(number.Value, out pValue);
                            }
                        }
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Decodes the stored array into three lists with one entry per array element; plain
        /// strings and entries without a number get empty strings in the missing slots.
        /// </summary>
        private void GetChoicesAndSubjectChoices(out List<string> pChoices, out List<string> pSubjectChoices, out List<string> pNumberChoices)
        {
            pChoices = new List<string>();
            pSubjectChoices = new List<string>();
            pNumberChoices = new List<string>();

            var items = m_oColumns.docInternal.FastObjGetEx(bua["Items"]) as PDFArray;
            if (items != null)
            {
                foreach (PDFObject val in items)
                {
                    if (val is PDFArray)
                    {
                        var pValSub = val as PDFArray;

                        var choice = (pValSub[0] as PDFString).Value;
                        var subject = (pValSub[1] as PDFString).Value;
                        pChoices.Add(choice);
                        pSubjectChoices.Add(subject);

                        if (pValSub.Length > 2)
                        {
                            var number = (pValSub[2] as PDFString).Value;
                            pNumberChoices.Add(number);
                        }
                        else
                        {
                            pNumberChoices.Add(string.Empty);
                        }
                    }
                    else
                    {
                        var choiceStr = val as PDFString;

                        pChoices.Add(choiceStr.Value);
                        pSubjectChoices.Add(string.Empty);
                        pNumberChoices.Add(string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// An empty or null set removes the DefaultValues entry instead of storing an empty array,
        /// which keeps HasDefaultValue false.
        /// </summary>
        private void SetDefaultValues(HashSet<int> pDefaultValues, bool pIsEdit)
        {
            if (pIsEdit)
            {
                m_oColumns.docInternal.Edit();
            }

            if (pDefaultValues == null || pDefaultValues.Count == 0)
            {
                bua.Remove("DefaultValues");
                return;
            }

            // The array order follows the set's enumeration, which does not matter because
            // GetDefaultValues reads it back into a set.
            var arr = new PDFArray();
            foreach (var value in pDefaultValues)
            {
                arr.Add(value);
            }

            bua["DefaultValues"] = arr;
        }

        private HashSet<int> GetDefaultValues()
        {
            var defaultValues = new HashSet<int>();

            // DefaultValues is read from bua directly, not through FastObjGetEx, and any array
            // element that is not a number is skipped.
            var allowedValues = bua["DefaultValues"] as PDFArray;
            if (allowedValues != null)
            {
                foreach (PDFObject val in allowedValues)
                {
                    var numberVal = val as PDFNumber;
                    if (numberVal != null)
                    {
                        defaultValues.Add(numberVal.ValueInt);
                    }
                }
            }

            return defaultValues;
        }

        /// <summary>
        /// Writes the three lists into the Items array. It returns without change when the choice
        /// or subject list is null or when their counts differ.
        /// </summary>
        private void SetChoicesAndSubjectChoices(List<string> pChoices, List<string> pSubjectChoices, List<string> pNumberChoices, bool pIsEdit)
        {
            // Sanity checks
            if (pChoices == null)
            {
                return;
            }
            if (pSubjectChoices == null)
            {
                return;
            }
            if (pChoices.Count != pSubjectChoices.Count)
            {
                return;
            }

            PDFArray items = null;

            // An existing Items reference is resolved and its array is reused, so other holders of
            // that reference see the new contents.
            PDFXRefPtr itemsXRef = bua["Items"] as PDFXRefPtr;
            if (itemsXRef != null)
            {
                m_oColumns.docInternal.PopulateXRef(itemsXRef);
                items = m_oColumns.docInternal.FastObjGetEx(itemsXRef) as PDFArray;
            }
            else
            {
                if (pIsEdit)
                {
                    m_oColumns.docInternal.Edit();
                }

                items = new PDFArray();

                // A new array is added as an indirect object, and bua keeps only the pointer to
                // it.
                itemsXRef = m_oColumns.docInternal.AddIndirectObject(items).Ptr;
                bua["Items"] = itemsXRef;
            }

            // The array is emptied first, so the result holds only the given choices, in list
            // order.
            items.Clear();
            for (int i = 0; i < pChoices.Count; i++)
            {
                var choice = pChoices[i];
                var subject = pSubjectChoices[i];
                var number = pNumberChoices[i];

                // Entries are encoded as compactly as possible while keeping the subject at
                // position 1 for readers. For example, ("Red","","") becomes "Red", ("Red","A","")
                // becomes ["Red","A"] and ("Red","","5") becomes ["Red","","5"].
                if (String.IsNullOrEmpty(subject) && String.IsNullOrEmpty(number))
                {
                    items.Add(choice);
                }
                else
                {
                    var choiceItems = new PDFArray();
                    choiceItems.Add(choice);
                    choiceItems.Add(subject);
                    if (!String.IsNullOrEmpty(number))
                    {
                        choiceItems.Add(number);
                    }
                    items.Add(choiceItems);
                }
            }
        }

        /// <summary>
        /// Reads false when AllowCustom is missing or is not a PDFBool.
        /// </summary>
        public bool AllowCustomText
        {
            get
            {
                PDFBool check = bua["AllowCustom"] as PDFBool;
                return ((check != null) && check.Value);
            }
            set
            {
                m_oColumns.docInternal.Edit();

                bua["AllowCustom"] = new PDFBool(value);
            }
        }
    }
}
