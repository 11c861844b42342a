/*
 * Represents one page viewport as a PDF dictionary with Type, BBox, Name, Measure, NM and
 * RemoteUserID keys, mirrored in fields. A viewport is built from an existing dictionary, as a new
 * one with a fresh ID and Measure, or from an exported data string. The first and last of these
 * parse the dictionary into the fields. Field changes reach the dictionary only through Rebuild.
 * GetDataForExport and SetData move the same keys to and from a string, passing Measure through
 * the global resource store and recording its IDs for ExportComments.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.Properties;

namespace DradeZa.Measurement
{
    public class ViewPort
    {
        #region Constants

        private const String KEY_TYPE = "Type";
        private const String KEY_BBOX = "BBox";
        private const String KEY_NAME = "Name";
        private const String KEY_MEASURE = "Measure";
        private const String KEY_NM = "NM";
        private const String KEY_REMOTE_ID = "RemoteUserID";
        private const String VIEWPORT = "Viewport";

        #endregion

        #region Variables

        private Document m_oDoc;
        private Page m_oPage;
        private PDFDictionary m_oDict;
        private BBPointF m_oLowerLeftCorner;
        private BBPointF m_oUpperRightCorner;
        private String m_sName;
        private Measure m_oMeasure;
        private String m_sNameID;
        /// <summary>
        /// Maps keys such as "Measure0" and "Measure1" to global resource IDs found during export
        /// or import.
        /// </summary>
        protected Dictionary<String, String> m_oGlobalResIDTable;

        #endregion

        #region Constructors

        internal ViewPort(Document pDoc, Page pPage, PDFDictionary pDict)
        {
            m_oDoc = pDoc;
            m_oPage = pPage;
            m_oDict = pDict;
            m_oGlobalResIDTable = new Dictionary<string, string>();
            Parse();
        }

        /// <summary>
        /// The dictionary is added to the document at once but stays empty until Rebuild. Name is
        /// null and the corners keep their defaults.
        /// </summary>
        internal ViewPort(Document pDoc, Page pPage)
        {
            m_oDoc = pDoc;
            m_oPage = pPage;
            m_oDict = new PDFDictionary();
            m_sNameID = PDFUtil.BuildUniqueID();
            m_oGlobalResIDTable = new Dictionary<string, string>();
            m_oDoc.Add(m_oDict);
            m_oMeasure = new Measure(m_oDoc);
            m_oDoc.SetVersion(1.7f);
        }

        internal ViewPort(Document pDoc, Page pPage, String pData)
        {
            m_oDoc = pDoc;
            m_oPage = pPage;
            m_oDict = new PDFDictionary();
            m_oGlobalResIDTable = new Dictionary<string, string>();
            // SetData must fill the new dictionary before Parse reads it, so the data has to carry
            // a four-number BBox.
            SetData(pData);
            m_oDoc.Add(m_oDict);
            m_oDoc.SetVersion(1.7f);
            Parse();
        }

        #endregion

        #region Public properties

        public Document Document
        {
            get { return m_oDoc; }
        }

        public Page Page
        {
            get { return m_oPage; }
        }

        public String Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public Measure Measure
        {
            get { return m_oMeasure; }
        }

        public BBPointF LowerLeftCorner
        {
            get { return m_oLowerLeftCorner; }
            set { m_oLowerLeftCorner = value; }
        }

        public BBPointF UpperRightCorner
        {
            get { return m_oUpperRightCorner; }
            set { m_oUpperRightCorner = value; }
        }

        internal String NameID
        {
            get { return m_sNameID; }
        }

        public String Key
        {
            get
            {
                return m_oDoc.Key + m_oDict.Key;
            }
        }

        internal PDFDictionary Dict
        {
            get { return m_oDict; }
        }

        public Boolean Readonly
        {
            // Read-only applies only to a remote document that is also a PhantomDocument.
            get { return (m_oDoc.IsRemote && m_oDoc is PhantomDocument); }
        }

        internal Boolean IsMadeByUserID(String pUserID)
        {
            // Only a direct string value is compared, and a missing key gives false.
            PDFString oRemoteUserID = m_oDict[KEY_REMOTE_ID] as PDFString;
            if (oRemoteUserID == null)
            {
                return false;
            }
            return (oRemoteUserID.Value == pUserID);
        }

        #endregion

        public Boolean IsUntitled
        {
            // Reads the dictionary rather than m_sName, so the result reflects the last load or
            // Rebuild.
            get { return (m_oDict[KEY_NAME] == null && m_oDict[KEY_NM] == null); }
        }

        /// <summary>
        /// Reads the BBox as x1 y1 x2 y2 into the lower-left and upper-right corners without
        /// reordering. If it does not resolve to an array of numbers, these lines throw. A missing
        /// Name becomes the localized untitled text, and a missing Measure leaves the field null.
        /// An NM that is absent, not a direct string, or empty is replaced with a new unique ID,
        /// written only at the next Rebuild.
        /// </summary>
        private void Parse()
        {
            PDFArray oBBox = m_oDoc.GetXRefItem(m_oDict[KEY_BBOX]) as PDFArray;
            Single x1 = (m_oDoc.GetXRefItem(oBBox[0]) as PDFNumber).ValueFloat;
            Single y1 = (m_oDoc.GetXRefItem(oBBox[1]) as PDFNumber).ValueFloat;
            Single x2 = (m_oDoc.GetXRefItem(oBBox[2]) as PDFNumber).ValueFloat;
            Single y2 = (m_oDoc.GetXRefItem(oBBox[3]) as PDFNumber).ValueFloat;
            m_oLowerLeftCorner = new BBPointF(x1, y1);
            m_oUpperRightCorner = new BBPointF(x2, y2);

            PDFString oName = m_oDoc.GetXRefItem(m_oDict[KEY_NAME]) as PDFString;
            if (oName != null)
                m_sName = (new PDFTextString(oName)).Value;
            else
                m_sName = Resources.StrUntitled;
            PDFDictionary oMeasure = m_oDoc.GetXRefItem(m_oDict[KEY_MEASURE]) as PDFDictionary;
            if (oMeasure != null)
                m_oMeasure = new Measure(m_oDoc, oMeasure);
            else
                m_oMeasure = null;
            PDFString oNameID = m_oDict[KEY_NM] as PDFString;
            m_sNameID = oNameID != null ? oNameID.Value : null;
            if (String.IsNullOrEmpty(m_sNameID))
            {
                m_sNameID = PDFUtil.BuildUniqueID();
            }
        }

        public void Rebuild()
        {
            // Edit is called on the root reference before any key changes, when one exists. Keys
            // whose field is null are removed.
            PDFXRefPtr oPtr = m_oDict.PDFXRefPtrRoot;
            if (oPtr != null)
                m_oDoc.Edit(oPtr);
            m_oDict[KEY_TYPE] = new PDFName(VIEWPORT, false);
            PDFArray oBBox = new PDFArray();
            oBBox.Add(m_oLowerLeftCorner.X);
            oBBox.Add(m_oLowerLeftCorner.Y);
            oBBox.Add(m_oUpperRightCorner.X);
            oBBox.Add(m_oUpperRightCorner.Y);
            m_oDict[KEY_BBOX] = oBBox;
            if (m_sName != null)
            {
                m_oDict[KEY_NAME] = new PDFTextString(m_sName).Encode();
            }
            else
            {
                m_oDict.Remove(KEY_NAME);
            }
            if (m_oMeasure != null)
            {
                // The Measure is rebuilt first. It is then stored by its cross-reference pointer
                // if it has one, or embedded directly otherwise.
                m_oMeasure.Rebuild();
                if (m_oMeasure.Dict.PDFXRefPtr != null)
                {
                    m_oDict[KEY_MEASURE] = m_oMeasure.Dict.PDFXRefPtr;
                }
                else
                {
                    m_oDict[KEY_MEASURE] = m_oMeasure.Dict;
                }
            }
            else
            {
                m_oDict.Remove(KEY_MEASURE);
            }

            if (m_sNameID != null)
            {
                m_oDict[KEY_NM] = new PDFString(m_sNameID, PDFStringEncodeEnum.Literal);
            }
            else
            {
                m_oDict.Remove(KEY_NM);
            }
        }

        /// <summary>
        /// Copies the viewport keys, each passed through GetXRefItem, into a detached dictionary
        /// and serializes it; missing keys are left out. Measure goes through the global resource
        /// store instead, which also records its IDs.
        /// </summary>
        internal string GetDataForExport()
        {
            PDFDictionary oDict = new PDFDictionary();
            GetDataItem(oDict, KEY_TYPE);
            GetDataItem(oDict, KEY_BBOX);
            GetDataItem(oDict, KEY_NAME);
            GetGlobalDataItemRecursive(oDict, KEY_MEASURE);
            GetDataItem(oDict, KEY_NM);
            GetDataItem(oDict, KEY_REMOTE_ID);
            return oDict.ToPDFString();
        }

        /// <summary>
        /// Does the reverse of GetDataForExport. Each plain key is copied from the data, or removed
        /// if the data lacks it. Measure is replaced only when present.
        /// </summary>
        internal void SetData(string pData)
        {
            PDFDictionary oDict = PDFObject.ParseData(pData) as PDFDictionary;
            SetDataItem(oDict, KEY_TYPE);
            SetDataItem(oDict, KEY_BBOX);
            SetDataItem(oDict, KEY_NAME);
            SetGlobalDataItemRecursive(oDict, KEY_MEASURE);
            SetDataItem(oDict, KEY_NM);
            SetDataItem(oDict, KEY_REMOTE_ID);
        }

        private bool GetDataItem(PDFDictionary pDict, String pKey)
        {
            PDFObject oObject = m_oDoc.GetXRefItem(m_oDict[pKey]);
            if (oObject != null)
            {
                pDict[pKey] = oObject;
                return true;
            }
            return false;
        }

        internal bool GetGlobalDataItemRecursive(PDFDictionary pDict, String pKey)
        {
            if (m_oDict.ContainsKey(pKey))
            {
                PDFObject oData;
                var oIDTable = m_oDoc.Documents.GlobalPDFRes.SetRecursive(m_oDoc, m_oDict[pKey], false, out oData);

                // IDs are stored as Measure0, Measure1 and so on, in enumeration order. Entries
                // left at higher indexes from an earlier, longer call are not cleared.
                int i = 0;
                foreach (String sID in oIDTable)
                {
                    m_oGlobalResIDTable[pKey + i.ToString()] = sID;
                    i++;
                }

                pDict[pKey] = oData;

                return true;
            }
            return false;
        }

        internal bool SetDataItem(PDFDictionary pDict, String pKey)
        {
            if (pDict[pKey] != null)
            {
                m_oDict[pKey] = pDict[pKey];
                return true;
            }
            else
            {
                m_oDict.Remove(pKey);
                return false;
            }
        }

        internal bool SetGlobalDataItemRecursive(PDFDictionary pDict, String pKey)
        {
            if (pDict.ContainsKey(pKey))
            {
                PDFObject oData;
                var oIDTable = m_oDoc.Documents.GlobalPDFRes.GetRecursive(m_oDoc, pDict[pKey], out oData);

                int i = 0;
                foreach (String sID in oIDTable)
                {
                    m_oGlobalResIDTable[pKey + i.ToString()] = sID;
                    i++;
                }

                m_oDict[pKey] = oData;

                return true;
            }

            return false;
        }
        internal void ExportComments(XmlWriter pXmlTextWriter, List<string> pGlobalIDs)
        {
            // Writes Page, ID, Raw, Ratio, Index and the four coordinates in that order. Raw is
            // the export dictionary as a zipped hex string. Because GetDataForExport runs here,
            // the IDs merged into pGlobalIDs are current, and each is added once.
            pXmlTextWriter.WriteElementString("Page", m_oPage.PageLabel(true));
            pXmlTextWriter.WriteElementString("ID", m_sNameID);
            pXmlTextWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(GetDataForExport()));
            // A viewport without a Measure writes an empty ratio.
            pXmlTextWriter.WriteElementString("Ratio", m_oMeasure != null ? m_oMeasure.DisplayRatio : String.Empty);
            pXmlTextWriter.WriteElementString("Index", m_oPage.GetViewportIndex(this).ToString());
            pXmlTextWriter.WriteElementString("X1", m_oLowerLeftCorner.X.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Y1", m_oLowerLeftCorner.Y.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("X2", m_oUpperRightCorner.X.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Y2", m_oUpperRightCorner.Y.ToString(PDFUtil.NFI));

            foreach (var sKey in m_oGlobalResIDTable.Keys)
            {
                var sValue = m_oGlobalResIDTable[sKey];
                if (!pGlobalIDs.Contains(sValue))
                {
                    pGlobalIDs.Add(sValue);
                }
            }
        }

        public override String ToString()
        {
            if (m_sName != null)
            {
                return m_sName;
            }
            return "";
        }
        
        public void UpdateMeasurement(MeasureDefinition pMeasureDef, String pTransactionText)
        {
            try
            {
                // The transaction ends in finally, so it closes even if a step throws. A page with
                // Rotate 0 or 180 gets the definition on the horizontal axis. Any other rotation,
                // such as 90, uses vertDef.
                Document.TransactionStart(pTransactionText, DradeZa.Transaction.DocTransRebuildEnum.doc, null);

                // default alignment for landscape and north for portrait
                if (Page.Rotate == 0 || Page.Rotate == 180)
                {
                    Measure.PopulateMeasure(Measure, horzDef: pMeasureDef);
                }
                else
                {
                    Measure.PopulateMeasure(Measure, vertDef: pMeasureDef);
                }

                Rebuild();
                UpdateMeasurements();
            }
            finally
            {
                Document.TransactionEnd();
            }
        }
        private void UpdateMeasurements()
        {
            // Each measuring markup with a stored measure is compared with the measure it resolves
            // now. It is edited, reformatted and rebuilt only when the display ratio or the
            // X-format precision differs.
            foreach (Annotations.AnnotationMarkup oMarkup in Page.Annotations.Markups)
            {
                if (oMarkup.IsMeasure && oMarkup.Measure != null)
                {
                    Measure oMeasure = oMarkup.GetAnnotationMeasure();

                    if (oMeasure != null)
                    {
                        if (!String.Equals(oMeasure.DisplayRatio, oMarkup.Measure.DisplayRatio) ||
                            !oMeasure.XFormat.PrecisionEquals(oMarkup.Measure.XFormat))
                        {
                            oMarkup.Edit();
                            oMarkup.ReformatMeasure(false, false);
                            oMarkup.Rebuild();
                        }
                    }
                }
            }
        }
    }
}
