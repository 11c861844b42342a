/*
 * Represents one numbering sequence whose settings live in a PDF dictionary and whose members are
 * free-text annotations found by scanning every page of the document. The inherited style, prefix
 * and start combine with the suffix, increment, reset mode and renumber flag stored here to turn a
 * zero-based member index into label text, and TryGetIndexFromValue runs that mapping backwards. A
 * cached next index is rebuilt lazily by a page scan, used by Add, and adjusted by the renumbering
 * methods, which edit, re-index and rebuild each affected annotation. Settings can also be written
 * to and read from XML, where only non-default values are stored.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;


namespace DradeZa.Sequences {
    public class BSISequenceItem : SequenceBuilder {
        /// <summary>
        /// Owning collection; it is told to forget this item when its last member is removed.
        /// </summary>
        BSISequences m_oSequences;
        /// <summary>
        /// One past the highest member index, or -1 when BuildNextIndex must rebuild it; every
        /// constructor starts it at -1 so the first use scans the pages.
        /// </summary>
        int m_iNextIndex;


        /// <summary>
        /// Wraps a dictionary that already holds the sequence settings, with a base of 0 so index 0
        /// formats as the start value.
        /// </summary>
        internal BSISequenceItem(Document pDoc, BSISequences pSequences, PDFDictionary pDict)
            : base(pDoc, pDict, 0) {
            m_oDoc = pDoc;
            m_oSequences = pSequences;
            m_iNextIndex = -1;
        }
        /// <summary>
        /// Builds a new dictionary: the base stores style, prefix and start, and this adds the IDs,
        /// the suffix, and the increment and reset mode when they differ from their defaults.
        /// Renumber is always stored, even when true.
        /// </summary>
        internal BSISequenceItem(Document pDoc, BSISequences pSequences, string pSequenceID, string pInstanceID, SequenceStyle pStyle, string pPrefix, string pSuffix, int pStartAt, int pIncrement, ResetModeEnum pResetMode, bool pRenumber)
            : base(pDoc, pStyle, pPrefix, pStartAt) {
            m_oDoc = pDoc;
            m_oSequences = pSequences;
            m_oDict["SID"] = new PDFString(pSequenceID, 0);
            m_oDict["IID"] = new PDFString(pInstanceID, 0);
            if (!string.IsNullOrEmpty(pSuffix)) {
                PDFTextString oTS = new PDFTextString(pSuffix);
                m_oDict["X"] = oTS.Encode();
            }
            // An increment of 0 or 1 leaves the key absent, so Increment reads back as 1.
            if (pIncrement != 1 && pIncrement != 0)
                m_oDict["I"] = new PDFNumber(pIncrement);
            // Document mode is the default and is represented by having no M key.
            switch (pResetMode) {
                case ResetModeEnum.Page:
                    m_oDict["M"] = new PDFName("P", false);
                    break;
                case ResetModeEnum.Document:
                    break;
            }
            m_oDict["R"] = new PDFBool(pRenumber);
            m_iNextIndex = -1;
        }

        /// <summary>
        /// Starts from an empty dictionary and fills it through the property setters in FromXml.
        /// </summary>
        internal BSISequenceItem(Document pDoc, BSISequences pSequences, System.Xml.XmlNode pNode)
            : base(pDoc, new PDFDictionary(), 0) {
            m_oDoc = pDoc;
            m_oSequences = pSequences;
            m_iNextIndex = -1;
            FromXml(pNode);
        }

        /// <summary>
        /// Style, ID and InstanceID must each have a text child, or a NullReferenceException is
        /// thrown; the other elements are optional and keep their defaults when missing. Values go
        /// through the setters, so an Increment of 0 or less is ignored and a Start of 0 or 1
        /// removes the key. Enum.Parse, int.Parse and bool.Parse throw on text they cannot read.
        /// </summary>
        internal void FromXml(System.Xml.XmlNode pNode) {
            Style = (DradeZa.Util.SequenceBuilder.SequenceStyle)Enum.Parse(typeof(DradeZa.Util.SequenceBuilder.SequenceStyle), pNode.SelectSingleNode("Style").FirstChild.Value);

            System.Xml.XmlNode theNode = pNode.SelectSingleNode("Prefix");
            if (theNode != null && theNode.FirstChild != null) {
                Prefix = theNode.FirstChild.Value;
            }

            theNode = pNode.SelectSingleNode("Suffix");
            if (theNode != null && theNode.FirstChild != null) {
                Suffix = theNode.FirstChild.Value;
            }

            theNode = pNode.SelectSingleNode("Start");
            if (theNode != null && theNode.FirstChild != null) {
                Start = int.Parse(theNode.FirstChild.Value);
            }

            theNode = pNode.SelectSingleNode("Increment");
            if (theNode != null && theNode.FirstChild != null) {
                Increment = int.Parse(theNode.FirstChild.Value);
            }

            theNode = pNode.SelectSingleNode("ResetMode");
            if (theNode != null && theNode.FirstChild != null) {
                ResetMode = (ResetModeEnum)Enum.Parse(typeof(ResetModeEnum), theNode.FirstChild.Value);
            }

            theNode = pNode.SelectSingleNode("Renumber");
            if (theNode != null && theNode.FirstChild != null) {
                Renumber = bool.Parse(theNode.FirstChild.Value);
            }

            SequenceID = pNode.SelectSingleNode("ID").FirstChild.Value;
            InstanceID = pNode.SelectSingleNode("InstanceID").FirstChild.Value;
        }
        /// <summary>
        /// Omits each setting that equals its default (no prefix or suffix, start 1, increment 1,
        /// document reset), so FromXml restores the same values from fewer elements.
        /// </summary>
        internal void ToXml(System.Xml.XmlTextWriter pWriter) {
            pWriter.WriteElementString("Style", Style.ToString());



            string prefix = this.Prefix;
            if (!string.IsNullOrEmpty(prefix)) {
                pWriter.WriteElementString("Prefix", prefix);
            }

            string suffix = this.Suffix;
            if (!string.IsNullOrEmpty(suffix)) {
                pWriter.WriteElementString("Suffix", suffix);
            }

            int start = this.Start;
            if (start != 1) {
                pWriter.WriteElementString("Start", start.ToString());
            }

            int inc = this.Increment;
            if (inc != 1) {
                pWriter.WriteElementString("Increment", inc.ToString());
            }

            ResetModeEnum reset = this.ResetMode;
            if (reset != ResetModeEnum.Document) {
                pWriter.WriteElementString("ResetMode", reset.ToString());
            }

            // Renumber is written only when false. When the element is missing, FromXml leaves it
            // at the default of true.
            bool bRenumber = this.Renumber;
            if (bRenumber == false) {
                pWriter.WriteElementString("Renumber", bRenumber.ToString());
            }

            // ID and InstanceID are always written because FromXml requires them.
            pWriter.WriteElementString("ID", this.SequenceID);
            pWriter.WriteElementString("InstanceID", this.InstanceID);
        }


        /// <summary>
        /// Read from the SID entry as a raw PDF string; the setter is used only by FromXml.
        /// </summary>
        public string SequenceID {
            get {
                var oSID = m_oDict["SID"] as PDFString;
                return oSID.Value;
            }
            private set {
                m_oDict["SID"] = new PDFString(value, 0);
            }
        }
        public string InstanceID {
            get {
                var oIID = m_oDict["IID"] as PDFString;
                return oIID.Value;
            }
            private set {
                m_oDict["IID"] = new PDFString(value, 0);
            }
        }
        /// <summary>
        /// Stored under X as an encoded PDF text string; a missing entry reads as an empty string,
        /// and setting null or empty removes it.
        /// </summary>
        public string Suffix {
            get {
                PDFString oSuffix = m_oDict["X"] as PDFString;
                return (oSuffix == null) ? "" : new PDFTextString(oSuffix).Value;
            }
            set {
                if (string.IsNullOrEmpty(value))
                    m_oDict.Remove("X");
                else
                    m_oDict["X"] = new PDFTextString(value).Encode();
            }
        }
        public int Increment {
            get {
                PDFNumber pdfNum = m_oDict["I"] as PDFNumber;

                if (pdfNum == null)
                    return 1;
                return pdfNum.ValueInt;
            }
            set {
                // A zero or negative value is ignored.
                if (value <= 0)
                    return;
                // 1 is the default, so the key is dropped instead of stored.
                if (value == 1)
                    m_oDict.Remove("I");
                else
                    m_oDict["I"] = new PDFNumber(value);
            }
        }
        /// <summary>
        /// Only the name P maps to Page; a missing entry or any other name reads as Document.
        /// </summary>
        public ResetModeEnum ResetMode {
            get {
                PDFName oReset = m_oDict["M"] as PDFName;
                string sMode = (oReset == null) ? "" : oReset.Value;
                if (sMode == null)
                    return ResetModeEnum.Document;
                switch (sMode) {
                    case "D":
                        return ResetModeEnum.Document;
                    case "P":
                        return ResetModeEnum.Page;
                    default:
                        return ResetModeEnum.Document;
                }
            }
            set {
                switch (value) {
                    case ResetModeEnum.Document:
                        m_oDict.Remove("M");
                        break;
                    case ResetModeEnum.Page:
                        m_oDict["M"] = new PDFName("P", false);
                        break;
                }
            }
        }
        /// <summary>
        /// A missing R entry reads as true, so the setter removes the key for true and stores only
        /// false.
        /// </summary>
        public bool Renumber {
            get {
                PDFBool oRenumber = m_oDict["R"] as PDFBool;
                return (oRenumber == null) || oRenumber.Value;
            }
            set {
                if (value)
                    m_oDict.Remove("R");
                else
                    m_oDict["R"] = new PDFBool(false);
            }
        }

        /// <summary>
        /// Scales the index by Increment, lets the base add the start and build prefix plus number,
        /// then appends the suffix after dynamic-text processing. Example: index 2, increment 5,
        /// start 1 and number style give 2 * 5 = 10, then 10 + 1 = 11, so prefix "A-" and suffix
        /// "." yield "A-11.".
        /// </summary>
        public override string Format(int pIndex) {
            pIndex = pIndex * Increment;
            string sval = base.Format(pIndex);
            PDFString oSuffix = m_oDict["X"] as PDFString;
            if (oSuffix != null)
                sval += SequenceBuilder.ProcessDynamicText(m_oDoc, (new PDFTextString(oSuffix)).Value);
            return sval;
        }
        /// <summary>
        /// Formats the label the next added member would get, without reserving that index.
        /// </summary>
        public string FormatNext() {
            return this.Format(this.NextIndex);
        }
        /// <summary>
        /// Triggers the page scan on first use after the cache was cleared.
        /// </summary>
        public int NextIndex {
            get {
                BuildNextIndex();
                return m_iNextIndex;
            }
        }
        /// <summary>
        /// Scans every free-text annotation on every page that refers directly to this sequence and
        /// sets the cache to one past the highest index found, or 0 when none do. Example: members
        /// at 0, 1 and 4 give 5. Nothing happens while the cache is 0 or more, so later changes
        /// must keep m_iNextIndex current themselves.
        /// </summary>
        internal void BuildNextIndex() {
            if (m_iNextIndex < 0) {
                int max = 0;
                foreach (Page pg in m_oDoc.DocCatalog.Pages) {
                    pg.LoadAnnotations(false);
                    foreach (Annotations.Annotation ann in pg.Annotations) {
                        Annotations.AnnotationFreeText annft = ann as Annotations.AnnotationFreeText;
                        if (annft != null && annft.SequenceNoInherit == this) {
                            int curr = annft.SequenceIndexNoInherit;
                            if (curr >= max)
                                max = curr + 1;
                        }
                    }
                }
                m_iNextIndex = max;
            }
        }
        /// <summary>
        /// Gives the annotation the next free index and then advances the cache; BuildNextIndex
        /// runs first so the increment never applies to the -1 marker.
        /// </summary>
        public void Add(Annotations.AnnotationFreeText pAnnFreeText) {
            BuildNextIndex();
            // Edit before SetSequence and Rebuild after it is the pattern every re-indexing step
            // in this class follows.
            pAnnFreeText.Edit();
            pAnnFreeText.SetSequence(this, this.NextIndex);
            pAnnFreeText.Rebuild();
            m_iNextIndex++;
        }
        /// <summary>
        /// Closes the gap left by a removed member at pIndex: each other member with a higher index
        /// moves down one, and the cache shrinks by one. Example: members 0, 1, 2, 3 with 1 removed
        /// become 0, 1, 2, and the next index goes from 4 to 3. Nothing changes when Renumber is
        /// false.
        /// </summary>
        internal void RenumberAfterRemove(Annotations.AnnotationFreeText pAnnFreeText, int pIndex) {
            if (!Renumber)
                return;
            BuildNextIndex();
            foreach (Page pg in m_oDoc.DocCatalog.Pages) {
                if (pAnnFreeText.Page != pg)
                    pg.LoadAnnotations(false);
                foreach (Annotations.Annotation ann in pg.Annotations) {
                    Annotations.AnnotationFreeText annft = ann as Annotations.AnnotationFreeText;
                    if (annft != null && annft != pAnnFreeText && annft.SequenceNoInherit == this) {
                        int curr = annft.SequenceIndexNoInherit;
                        if (curr > pIndex) {
                            annft.Edit();
                            annft.SetSequence(this, curr - 1);
                            annft.Rebuild();
                        }
                    }
                }
            }
            --m_iNextIndex;
            // A next index of 0 means no members remain.
            if (m_iNextIndex == 0)
                m_oSequences.ForgetItem(this);
            else
                m_oDoc.Documents.DelayDelete(this);
        }
        /// <summary>
        /// Reassigns consecutive indices 0, 1, 2, ... in page order and then annotation order, so
        /// the cache ends equal to the member count.
        /// </summary>
        internal void RenumberAll() {
            m_iNextIndex = 0;
            foreach (Page pg in m_oDoc.DocCatalog.Pages) {
                pg.LoadAnnotations(false);
                foreach (Annotations.Annotation ann in pg.Annotations) {
                    Annotations.AnnotationFreeText annft = ann as Annotations.AnnotationFreeText;
                    if (annft != null && annft.SequenceNoInherit == this) {
                        annft.Edit();
                        annft.SetSequence(this, m_iNextIndex++);
                        annft.Rebuild();
                    }
                }
            }
            m_oDoc.Documents.DelayDelete(this);
        }

        /// <summary>
        /// Reverses Format: strips a leading prefix and a trailing suffix, parses what remains by
        /// style, then maps the value back through start and increment. It succeeds only for a
        /// value that lies a whole number of steps from the start and gives an index below the next
        /// index. Example: "A-11" with prefix "A-", number style, start 1 and increment 5 gives 11,
        /// then 11 - 1 = 10 and 10 / 5 = 2, accepted if at least three members exist.
        /// </summary>
        public bool TryGetIndexFromValue(string pText, out int pValue) {
            pValue = 0;
            // strip off any prefix
            string prefix = this.Prefix;
            if (!string.IsNullOrEmpty(prefix) && pText.IndexOf(prefix) == 0)
                pText = pText.Remove(0, prefix.Length);
            // Remove suffix
            string suffix = this.Suffix;
            if (!string.IsNullOrEmpty(suffix) && pText.Length >= suffix.Length && pText.LastIndexOf(suffix) == pText.Length - suffix.Length)
                pText = pText.Remove(pText.Length - suffix.Length);

            // Lower-cased because the Roman and letter parsers accept only lower-case characters,
            // which also lets upper-case styles match.
            string guts = pText.ToLower();
            int val = 0;
            switch (this.Style) {
                case SequenceStyle.Number:
                    if (!int.TryParse(guts, out val))
                        return false;
                    break;
                case SequenceStyle.RomanSmall:
                case SequenceStyle.RomanBig:
                    if (!TryRomanToInt(guts, out val))
                        return false;
                    break;
                case SequenceStyle.LetterSmall:
                case SequenceStyle.LetterBig:
                    if (!TryLetterToInt(guts, out val))
                        return false;
                    break;
            }
            int index = val - this.Start;
            // Rejects values between steps, such as 13 when the start is 1 and the increment is 5.
            if ((index % this.Increment) != 0)
                return false;
            pValue = index / Increment;
            BuildNextIndex();
            if (pValue < 0 || pValue >= m_iNextIndex)
                return false;
            return true;
        }
        /// <summary>
        /// Moves one free-text markup to index pValue and shifts the members between its old and
        /// new index to keep the indices contiguous. Moving up from 1 to 3 moves 2 and 3 down to 1
        /// and 2; moving down from 3 to 1 moves 1 and 2 up to 2 and 3. Markups of other types are
        /// ignored.
        /// </summary>
        public void ChangeNumber(Annotations.AnnotationMarkup pAnnMarkup, int pValue) {
            var annft = pAnnMarkup as Annotations.AnnotationFreeText;
            if (annft == null)
                return;
            // The old index is read before the loop because the loop reassigns it.
            int prevOrd = annft.SequenceIndex;
            foreach (Page pg in m_oDoc.DocCatalog.Pages) {
                pg.LoadAnnotations(false);
                foreach (Annotations.Annotation ann in pg.Annotations) {
                    annft = ann as Annotations.AnnotationFreeText;
                    if (annft != null && annft.SequenceNoInherit == this) {
                        if (annft == pAnnMarkup) {
                            annft.Edit();
                            annft.SetSequence(this, pValue);
                            annft.Rebuild();
                        } else {
                            int ord = annft.SequenceIndex;
                            if (pValue > prevOrd) {
                                if (ord <= pValue && ord > prevOrd) {
                                    annft.Edit();
                                    annft.SetSequence(this, ord - 1);
                                    annft.Rebuild();
                                }
                            } else if (ord >= pValue && ord < prevOrd) {
                                annft.Edit();
                                annft.SetSequence(this, ord + 1);
                                annft.Rebuild();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects every free-text annotation that refers directly to this sequence, in page
        /// order, loading each page's annotations as it goes.
        /// </summary>
        public List<DradeZa.Annotations.Annotation> GetSequenceMarkups() {
            var list = new List<DradeZa.Annotations.Annotation>();
            foreach (Page pg in m_oDoc.DocCatalog.Pages) {
                pg.LoadAnnotations(false);
                foreach (Annotations.Annotation ann in pg.Annotations) {
                    var annft = ann as Annotations.AnnotationFreeText;
                    if (annft != null && annft.SequenceNoInherit == this) {
                        list.Add(annft);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Sets the next index one past the highest index of the other markups, and forgets the
        /// sequence when none remain.
        /// </summary>
        internal void DeleteCleanup(Annotations.AnnotationFreeText pAnnot) {
            // Starting from 0 rather than -1 keeps the result as the cache, so BuildNextIndex will
            // not rescan the pages.
            m_iNextIndex = 0;
            foreach (Annotations.AnnotationFreeText annft in GetSequenceMarkups()) {
                if (annft != pAnnot && annft.SequenceIndexNoInherit >= m_iNextIndex)
                    m_iNextIndex = annft.SequenceIndexNoInherit + 1;
            }
            if (m_iNextIndex == 0)
                m_oSequences.ForgetItem(this);
        }

        /// <summary>
        /// Formats a value from explicit settings, without a dictionary or an instance: index times
        /// increment plus start, wrapped in a prefix and suffix that go through dynamic-text
        /// processing. Unlike the instance Format, the start is used as given, and a null prefix or
        /// suffix counts as empty. Example: index 3, increment 2, start 1 and RomanBig give 7,
        /// written VII.
        /// </summary>
        public static string Format(Document pDoc, int pIndex, SequenceBuilder.SequenceStyle pStyle, string pPrefix, string pSuffix, int pStart, int pIncrement) {
            int val = pIndex * pIncrement + pStart;
            string l_sString = SequenceBuilder.ProcessDynamicText(pDoc, pPrefix ?? string.Empty);
            // Style None adds no number, leaving only the prefix and suffix.
            switch (pStyle) {
                case SequenceStyle.Number:
                    l_sString += val.ToString();
                    break;
                case SequenceStyle.RomanBig:
                    l_sString += SequenceBuilder.IntToRoman(true, val);
                    break;
                case SequenceStyle.RomanSmall:
                    l_sString += SequenceBuilder.IntToRoman(false, val);
                    break;
                case SequenceStyle.LetterBig:
                    l_sString += SequenceBuilder.IntToLetter(true, val);
                    break;
                case SequenceStyle.LetterSmall:
                    l_sString += SequenceBuilder.IntToLetter(false, val);
                    break;
            }
            l_sString += SequenceBuilder.ProcessDynamicText(pDoc, pSuffix ?? string.Empty);
            return l_sString;
        }



        /// <summary>
        /// Page is stored as the name P under M; Document is stored as no entry.
        /// </summary>
        public enum ResetModeEnum {
            Document = 0,
            Page = 1
        }

    }
}
