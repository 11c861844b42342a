/*
 * Keeps a measurement viewport as a PDF dictionary plus cached fields: its corners, name, Measure
 * and unique ID. One constructor reads an existing dictionary, one creates an empty viewport with
 * a fresh ID, and one parses a serialized string into the dictionary before reading it. Rebuild
 * writes the cached fields back into the dictionary, so changes made through the setters reach the
 * dictionary only after Rebuild. BuildPDFString and LoadFromPDFString exchange the same six keys,
 * pass Measure through the global resources of the document set, and record resource IDs that
 * WriteXml later reports.
 */
namespace DradeZa.Measurement
{
    using DradeZa;
    using DradeZa.PDFTypes;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.Util;
    using Mirilix.Properties;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Xml;

    public class ViewPort
    {
        private Document m_document;
        private Page m_page;
        /// <summary>
        /// Backing PDF dictionary: LoadFromDictionary reads it and Rebuild writes it.
        /// </summary>
        private DradeZa.PDFTypes.PDFDictionary m_dict;
        /// <summary>
        /// Corners taken from BBox; the empty-viewport constructor leaves both at (0, 0).
        /// </summary>
        private PointF m_lowerLeft;
        private PointF m_upperRight;
        private string m_name;
        private DradeZa.Measurement.Measure m_measure;
        /// <summary>
        /// Value of NM, or a generated ID when NM is missing or empty.
        /// </summary>
        private string m_uniqueID;
        /// <summary>
        /// Global resource IDs keyed by entry name plus a counter, such as Measure0 and Measure1;
        /// filled by CopyGlobalResourceTo and ReadGlobalResourceFrom.
        /// </summary>
        protected Dictionary<string, string> m_oGlobalResIDTable;

        internal ViewPort(Document pDoc, Page pPage, DradeZa.PDFTypes.PDFDictionary pDict)
        {
            this.m_document = pDoc;
            this.m_page = pPage;
            this.m_dict = pDict;
            this.m_oGlobalResIDTable = new Dictionary<string, string>();
            this.LoadFromDictionary();
        }

        /// <summary>
        /// New viewport: the generated ID reaches NM only when Rebuild runs. On a remote document
        /// the current user is stored in RemoteUserID, so IsOwnedBy and Readonly treat the viewport
        /// as that user's.
        /// </summary>
        internal ViewPort(Document pDoc, Page pPage)
        {
            this.m_document = pDoc;
            this.m_page = pPage;
            this.m_dict = new DradeZa.PDFTypes.PDFDictionary();
            this.m_uniqueID = DradeZa.Util.PDFUtil.BuildUniqueID();
            this.m_oGlobalResIDTable = new Dictionary<string, string>();
            if (this.m_document.IsRemote)
            {
                this.m_dict["RemoteUserID"] = new DradeZa.PDFTypes.PDFString(this.m_document.RemoteDocument.UserID, PDFStringEncodeEnum.Literal);
            }
            this.m_document.ᐂ(this.m_dict);
            this.m_measure = new DradeZa.Measurement.Measure(this.m_document);
            this.m_document.ᐁ(1.7f);
        }

        /// <summary>
        /// The order matters: the string fills m_dict first, and only then does LoadFromDictionary
        /// read the fields from it.
        /// </summary>
        internal ViewPort(Document pDoc, Page pPage, string pData)
        {
            this.m_document = pDoc;
            this.m_page = pPage;
            this.m_dict = new DradeZa.PDFTypes.PDFDictionary();
            this.m_oGlobalResIDTable = new Dictionary<string, string>();
            this.LoadFromPDFString(pData);
            this.m_document.ᐂ(this.m_dict);
            this.m_document.ᐁ(1.7f);
            this.LoadFromDictionary();
        }

        /// <summary>
        /// Returns false when RemoteUserID is missing; otherwise it is an exact string comparison
        /// with asuser.
        /// </summary>
        internal bool IsOwnedBy(string asuser)
        {
            DradeZa.PDFTypes.PDFString obj2 = this.m_dict["RemoteUserID"] as DradeZa.PDFTypes.PDFString;
            if (obj2 == null)
            {
                return false;
            }
            if (obj2.Value == asuser)
            {
                return true;
            }
            return false;
        }

        internal string UniqueID => 
            this.m_uniqueID;

        internal DradeZa.PDFTypes.PDFDictionary PDFDict => 
            this.m_dict;

        private void LoadFromDictionary()
        {
            // BBox is read as four numbers, x1, y1, x2, y2, and each entry goes through
            // m_document.ovo before use.
            DradeZa.PDFTypes.PDFArray array = this.m_document.ovo(this.m_dict["BBox"]) as DradeZa.PDFTypes.PDFArray;
            float num = (this.m_document.ovo(array[0]) as DradeZa.PDFTypes.PDFNumber).ValueFloat;
            float num2 = (this.m_document.ovo(array[1]) as DradeZa.PDFTypes.PDFNumber).ValueFloat;
            float num3 = (this.m_document.ovo(array[2]) as DradeZa.PDFTypes.PDFNumber).ValueFloat;
            float num4 = (this.m_document.ovo(array[3]) as DradeZa.PDFTypes.PDFNumber).ValueFloat;
            this.m_lowerLeft = new PointF(num, num2);
            this.m_upperRight = new PointF(num3, num4);
            DradeZa.PDFTypes.PDFString str = this.m_document.ovo(this.m_dict["Name"]) as DradeZa.PDFTypes.PDFString;
            if (str != null)
            {
                this.m_name = new DradeZa.PDFTypes.Extended.PDFTextString(str).Value;
            }
            else
            {
                // A missing Name falls back to the StrUntitled resource, so m_name gets a value
                // either way; IsUntitled checks the dictionary instead.
                this.m_name = Resources.StrUntitled;
            }
            DradeZa.PDFTypes.PDFDictionary pdfDict = this.m_document.ovo(this.m_dict["Measure"]) as DradeZa.PDFTypes.PDFDictionary;
            if (pdfDict != null)
            {
                this.m_measure = new DradeZa.Measurement.Measure(this.m_document, pdfDict);
            }
            else
            {
                this.m_measure = null;
            }
            // NM is read without ovo. A generated ID lives only in the field until Rebuild writes
            // it.
            DradeZa.PDFTypes.PDFString str2 = this.m_dict["NM"] as DradeZa.PDFTypes.PDFString;
            this.m_uniqueID = (str2 != null) ? str2.Value : null;
            if (string.IsNullOrEmpty(this.m_uniqueID))
            {
                this.m_uniqueID = DradeZa.Util.PDFUtil.BuildUniqueID();
            }
        }

        /// <summary>
        /// Writes Type, BBox, Name, Measure and NM from the cached fields. A null name, measure or
        /// ID removes its key, and keys such as RemoteUserID are left as they are.
        /// </summary>
        public void Rebuild()
        {
            if (this.m_dict.ᐂ() != null)
            {
                this.m_document.ᐁ(this.m_dict.ᐂ());
            }
            this.m_dict["Type"] = new DradeZa.PDFTypes.PDFName("Viewport", false);
            // BBox is written as lower-left then upper-right, the order LoadFromDictionary reads
            // it back.
            DradeZa.PDFTypes.PDFArray array = new DradeZa.PDFTypes.PDFArray();
            array.Add(this.m_lowerLeft.X);
            array.Add(this.m_lowerLeft.Y);
            array.Add(this.m_upperRight.X);
            array.Add(this.m_upperRight.Y);
            this.m_dict["BBox"] = array;
            if (this.m_name != null)
            {
                this.m_dict["Name"] = new DradeZa.PDFTypes.Extended.PDFTextString(this.m_name).Encode();
            }
            else
            {
                this.m_dict.Remove("Name");
            }
            if (this.m_measure != null)
            {
                this.m_measure.ᐂ();
                if (this.m_measure.ᐁ().ᐂ() != null)
                {
                    this.m_dict["Measure"] = this.m_measure.ᐁ().ᐂ();
                }
                else
                {
                    this.m_dict["Measure"] = this.m_measure.ᐁ();
                }
            }
            else
            {
                // Without a Measure object the key is dropped, so a viewport loaded without one
                // writes none.
                this.m_dict.Remove("Measure");
            }
            if (this.m_uniqueID != null)
            {
                this.m_dict["NM"] = new DradeZa.PDFTypes.PDFString(this.m_uniqueID, PDFStringEncodeEnum.Literal);
            }
            else
            {
                this.m_dict.Remove("NM");
            }
        }

        /// <summary>
        /// Serializes a separate dictionary holding only the exchanged keys. Keys that CopyEntryTo
        /// cannot resolve are skipped, so the string may have fewer entries.
        /// </summary>
        internal string BuildPDFString()
        {
            DradeZa.PDFTypes.PDFDictionary pDoc = new DradeZa.PDFTypes.PDFDictionary();
            this.CopyEntryTo(pDoc, "Type");
            this.CopyEntryTo(pDoc, "BBox");
            this.CopyEntryTo(pDoc, "Name");
            this.CopyGlobalResourceTo(pDoc, "Measure");
            this.CopyEntryTo(pDoc, "NM");
            this.CopyEntryTo(pDoc, "RemoteUserID");
            return pDoc.ToPDFString();
        }

        /// <summary>
        /// Each plain key is copied, or removed from m_dict when the string lacks it, so the string
        /// replaces those entries; Measure goes through the global resources.
        /// </summary>
        internal void LoadFromPDFString(string apdfstring)
        {
            DradeZa.PDFTypes.PDFDictionary pdfDict = DradeZa.PDFTypes.PDFObject.ParseData(apdfstring) as DradeZa.PDFTypes.PDFDictionary;
            this.ReadEntryFrom(pdfDict, "Type");
            this.ReadEntryFrom(pdfDict, "BBox");
            this.ReadEntryFrom(pdfDict, "Name");
            this.ReadGlobalResourceFrom(pdfDict, "Measure");
            this.ReadEntryFrom(pdfDict, "NM");
            this.ReadEntryFrom(pdfDict, "RemoteUserID");
        }

        /// <summary>
        /// Copies the value resolved by m_document.ovo. If that is null, adict is left untouched
        /// and the method returns false.
        /// </summary>
        private bool CopyEntryTo(DradeZa.PDFTypes.PDFDictionary adict, string akey)
        {
            DradeZa.PDFTypes.PDFObject obj2 = this.m_document.ovo(this.m_dict[akey]);
            if (obj2 != null)
            {
                adict[akey] = obj2;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The returned ID set is numbered in enumeration order under the key, for example Measure0
        /// and Measure1, and the object handed back through the out parameter is what the copy
        /// stores.
        /// </summary>
        internal bool CopyGlobalResourceTo(DradeZa.PDFTypes.PDFDictionary adict, string akey)
        {
            if (this.m_dict.ᐁ(akey))
            {
                DradeZa.PDFTypes.PDFObject obj2;
                HashSet<string> set = this.m_document.Documents.GlobalPDFRes.ᐂ(this.m_document, this.m_dict[akey], out obj2);
                int num = 0;
                foreach (string str in set)
                {
                    this.m_oGlobalResIDTable[akey + num.ToString()] = str;
                    num++;
                }
                adict[akey] = obj2;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A key missing from adict is removed from m_dict and reported as false.
        /// </summary>
        internal bool ReadEntryFrom(DradeZa.PDFTypes.PDFDictionary adict, string akey)
        {
            DradeZa.PDFTypes.PDFObject obj2 = adict[akey];
            if (obj2 != null)
            {
                this.m_dict[akey] = adict[akey];
                return true;
            }
            this.m_dict.Remove(akey);
            return false;
        }

        /// <summary>
        /// Unlike ReadEntryFrom, a key missing from adict leaves the current m_dict value in place.
        /// </summary>
        internal bool ReadGlobalResourceFrom(DradeZa.PDFTypes.PDFDictionary adict, string akey)
        {
            if (adict.ᐁ(akey))
            {
                DradeZa.PDFTypes.PDFObject obj2;
                HashSet<string> set = this.m_document.Documents.GlobalPDFRes.ᐃ(this.m_document, adict[akey], out obj2);
                int num = 0;
                foreach (string str in set)
                {
                    this.m_oGlobalResIDTable[akey + num.ToString()] = str;
                    num++;
                }
                this.m_dict[akey] = obj2;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A viewport without a Measure writes an empty Ratio.
        /// Numbers use PDFUtil.NFI so the output does not depend on the current culture.
        /// </summary>
        internal void WriteXml(XmlTextWriter axmltextwriter, List<string> aallrequestedresids)
        {
            axmltextwriter.WriteElementString("Page", this.m_page.PageLabel(true));
            axmltextwriter.WriteElementString("ID", this.m_uniqueID);
            // Building Raw calls BuildPDFString, which refreshes m_oGlobalResIDTable before the
            // loop below reads it.
            axmltextwriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(this.BuildPDFString()));
            axmltextwriter.WriteElementString("Ratio", this.m_measure != null ? this.m_measure.DisplayRatio : string.Empty);
            // Index is the value m_page.ᐁ returns for this viewport.
            axmltextwriter.WriteElementString("Index", this.m_page.ᐁ(this).ToString());
            axmltextwriter.WriteElementString("X1", this.m_lowerLeft.X.ToString(PDFUtil.NFI));
            axmltextwriter.WriteElementString("Y1", this.m_lowerLeft.Y.ToString(PDFUtil.NFI));
            axmltextwriter.WriteElementString("X2", this.m_upperRight.X.ToString(PDFUtil.NFI));
            axmltextwriter.WriteElementString("Y2", this.m_upperRight.Y.ToString(PDFUtil.NFI));
            // Adds each recorded resource ID to the caller's list once, so several viewports can
            // share one list without duplicates.
            foreach (string str in this.m_oGlobalResIDTable.Keys)
            {
                string str2 = this.m_oGlobalResIDTable[str];
                if (!aallrequestedresids.Contains(str2))
                {
                    aallrequestedresids.Add(str2);
                }
            }
        }

        /// <summary>
        /// Returns an empty string rather than null when there is no name.
        /// </summary>
        public override string ToString()
        {
            if (this.m_name != null)
            {
                return this.m_name;
            }
            return "";
        }

        public Document Document =>
            this.m_document;

        public Page Page =>
            this.m_page;

        public string Name
        {
            get => 
                this.m_name;
            set => 
                this.m_name = value;
        }

        public DradeZa.Measurement.Measure Measure =>
            this.m_measure;

        public PointF LowerLeftCorner
        {
            get => 
                this.m_lowerLeft;
            set => 
                this.m_lowerLeft = value;
        }

        public PointF UpperRightCorner
        {
            get => 
                this.m_upperRight;
            set => 
                this.m_upperRight = value;
        }

        /// <summary>
        /// Only remote documents can be read-only. There, a viewport is editable only when
        /// RemoteUserID matches the current user; a missing RemoteUserID makes it read-only.
        /// </summary>
        public bool Readonly
        {
            get
            {
                if (!this.m_document.IsRemote)
                {
                    return false;
                }
                DradeZa.PDFTypes.PDFString obj2 = this.m_dict["RemoteUserID"] as DradeZa.PDFTypes.PDFString;
                if ((obj2 != null) && (obj2.Value == this.m_document.RemoteDocument.UserID))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// True only when both Name and NM are absent from the dictionary, whatever the m_name
        /// field holds.
        /// </summary>
        public bool IsUntitled =>
            ((this.m_dict["Name"] == null) && (this.m_dict["NM"] == null));
    }
}
