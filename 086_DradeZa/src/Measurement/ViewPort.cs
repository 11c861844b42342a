/*
 * Wraps a PDF dictionary of type Viewport holding a bounding box, a name, an optional Measure, an
 * NM identifier, an optional numeric ViewPortId and an optional RemoteUserID. Parse copies the
 * dictionary into fields and Rebuild writes the fields back, so edits made through the properties
 * reach the PDF only after Rebuild. GetDataForExport and SetData move the same keys to and from a
 * serialized string, routing Measure through the document set's global resources and recording the
 * resulting IDs in m_oGlobalResIDTable for ExportComments. UpdateMeasurement applies a new measure
 * definition inside a transaction and then reformats page markups whose ratio or precision no
 * longer matches.
 */
using System;
using System.Collections.Generic;
using DradeZa.PDFTypes;
using Mirilix.Core.Graphics;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using System.Xml;

namespace DradeZa.Measurement
{
	public class ViewPort
	{
        private const string KEY_TYPE = "Type";
        private const string KEY_BBOX = "BBox";
        private const string KEY_NAME = "Name";
        private const string KEY_MEASURE = "Measure";
        private const string KEY_NM = "NM";
        private const string KEY_REMOTE_ID = "RemoteUserID";
        /// <summary>
        /// Stored as a text string holding a long; Parse converts it and Rebuild writes it back.
        /// </summary>
        private const string KEY_REVIT_VIEWPORT_ID = "ViewPortId";

        private const string VIEWPORT = "Viewport";

		private Document m_oDoc;
		private Page m_oPage;
		private PDFDictionary m_oDict;
		private BBPointF m_oLowerLeftCorner;
		private BBPointF m_oUpperRightCorner;
		private string m_sName;
		private Measure m_oMeasure;
        private string m_sNameID;
        private long? m_nRevitViewPortId;
        /// <summary>
        /// Keys are a dictionary key plus a running index, such as "Measure0" and "Measure1", and
        /// values are global resource IDs. It is filled during export or import and read by
        /// ExportComments.
        /// </summary>
        protected Dictionary<string, string> m_oGlobalResIDTable;

        #region ctors
        
        /// <summary>
        /// Wraps an existing dictionary; Parse runs at once, so the fields reflect its current
        /// content.
        /// </summary>
        internal ViewPort(Document pDoc, Page pPage, PDFDictionary pDict)
			: base()
		{
			m_oDoc = pDoc;
			m_oPage = pPage;
			m_oDict = pDict;
            m_oGlobalResIDTable = new Dictionary<string, string>();
			Parse();
		}

		/// <summary>
		/// Creates a fresh dictionary registered with the document, with a new NM and a new
		/// Measure, and raises the document version to 1.7. Parse is not run, so the name stays
		/// null and the corners keep default values until set. Nothing is written into the
		/// dictionary until Rebuild.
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

        /// <summary>
        /// Imports serialized data. SetData fills the dictionary first, then the dictionary is
        /// registered and Parse reads the imported keys into fields; calling Parse before SetData
        /// would leave the fields unset.
        /// </summary>
        internal ViewPort(Document pDoc, Page pPage, string pData)
        {
            m_oDoc = pDoc;
            m_oPage = pPage;
            m_oDict = new PDFDictionary();
            m_oGlobalResIDTable = new Dictionary<string, string>();

            SetData(pData);

            m_oDoc.Add(m_oDict);

            m_oDoc.SetVersion(1.7f);

            Parse();
        }

        #endregion

		#region properties

		public Document Document
        {
			get { return m_oDoc; }
		}

		public Page Page
        {
			get { return m_oPage; }
		}

		public string Name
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

        internal string NameID
        {
            get { return m_sNameID; }
        }

        public string Key
        {
            // Concatenation of the document key and the dictionary key.
            get { return m_oDoc.Key + m_oDict.Key; }
        }

        public long? ViewPortId
        {
            get { return m_nRevitViewPortId; }
            set { m_nRevitViewPortId = value; }
        }

        internal PDFDictionary Dict {
            get { return m_oDict; }
        }

        /// <summary>
        /// True only for a remote document that is a PhantomDocument; local documents and other
        /// remote documents are writable.
        /// </summary>
        public bool Readonly
        {
            get
            {
                if (m_oDoc.IsRemote)
                {
                    if (m_oDoc is PhantomDocument)
                        return true; // remote docs as phantoms are readonly
                    else
                        return false; // all operations allowed
                }
                return false;   // master doc always rw
            }
        }

        /// <summary>
        /// Reads RemoteUserID directly, without resolving a reference, and returns true only on an
        /// exact string match; a missing or non-string entry returns false.
        /// </summary>
        internal bool IsMadeByUserID (string pUserID)
        {
            PDFString str = m_oDict[KEY_REMOTE_ID] as PDFString;
            if (str == null)
                return false;   // no author? return false

            if (str.Value == pUserID)
                return true;    // match

            return false;
        }

        /// <summary>
        /// Checks the dictionary, not m_sName. A viewport whose name was set but not rebuilt still
        /// counts as untitled, and one with only an NM does not.
        /// </summary>
        public bool IsUntitled
        {
            get { return m_oDict[KEY_NAME] == null && m_oDict[KEY_NM] == null; }  
        }

        #endregion

		/// <summary>
		/// Everything runs in one try block, so a missing BBox or a non-number entry stops the rest
		/// of the parse and is only reported. Fields read before the failure keep their new values,
		/// and later ones keep their old ones.
		/// </summary>
		private void Parse()
		{
            
			try
			{
				// GetXRefItem resolves indirect references, so BBox and its numbers may be stored
				// directly or by reference.
				PDFArray oArray = this.m_oDoc.GetXRefItem(m_oDict[KEY_BBOX]) as PDFArray;

				float x1 = (m_oDoc.GetXRefItem(oArray[0]) as PDFNumber).ValueFloat;
				float y1 = (m_oDoc.GetXRefItem(oArray[1]) as PDFNumber).ValueFloat;
				float x2 = (m_oDoc.GetXRefItem(oArray[2]) as PDFNumber).ValueFloat;
				float y2 = (m_oDoc.GetXRefItem(oArray[3]) as PDFNumber).ValueFloat;

				// Corners are taken in array order without sorting, so [100 50 20 300] gives
				// lower-left (100, 50) and upper-right (20, 300).
				m_oLowerLeftCorner = new BBPointF(x1, y1);
				m_oUpperRightCorner = new BBPointF(x2, y2);

				// A missing Name yields the localized untitled string, which Rebuild later writes
				// out as Name because m_sName is then not null.
				PDFString sName = m_oDoc.GetXRefItem(m_oDict[KEY_NAME]) as PDFString;
				if (sName != null)
                {
					m_sName = new PDFTextString(sName).Value;
				}
				else
					m_sName = Resources.StrUntitled;

				PDFDictionary oMeasure = m_oDoc.GetXRefItem(m_oDict[KEY_MEASURE]) as PDFDictionary;
				if (oMeasure != null)
                {
					m_oMeasure = new Measure(m_oDoc, oMeasure);
				}
				else
                {
					m_oMeasure = null;
				}

                // NM is read without resolving references. An empty or missing NM gets a fresh
                // unique ID, which reaches the dictionary only on Rebuild.
                PDFString oName = m_oDict[KEY_NM] as PDFString;
                m_sNameID = (oName != null ? oName.Value : null);
                
                // If no NM, create NM and set it
                if (m_sNameID == null || m_sNameID == string.Empty)
                    m_sNameID = PDFUtil.BuildUniqueID();

                if (m_oDict.ContainsKey(KEY_REVIT_VIEWPORT_ID))
                {
                    PDFString pdfIdString = m_oDict[KEY_REVIT_VIEWPORT_ID] as PDFString;
                    if (pdfIdString != null)
                    {
                        long idValue;
                        // A value that is not a valid long is reported and leaves
                        // m_nRevitViewPortId as it was.
                        if (long.TryParse(pdfIdString.Value, out idValue))
                            m_nRevitViewPortId = idValue;
                        else
                            PDFUtil.Report.Err("Revit ViewPortId wrong format " + pdfIdString.Value);
                    }
                }
            }
			catch (Exception e)
            {
				PDFUtil.Report.Err("Error parsing ViewPort data. "+(m_oDict?.ToPDFString()??string.Empty, e));
			}
		}

        /// <summary>
        /// Calls Edit on the root cross-reference pointer, when the dictionary has one, before
        /// changing any entry. It then rewrites every managed key from the fields, and null fields
        /// remove their keys; RemoteUserID is not touched.
        /// </summary>
        public void Rebuild()
        {
            PDFXRefPtr xrefPtr = m_oDict.PDFXRefPtrRoot;
            if (xrefPtr != null)
                m_oDoc.Edit(xrefPtr);

            m_oDict[KEY_TYPE] = new PDFName(VIEWPORT, false);

            PDFArray oArray = new PDFArray();
            oArray.Add(m_oLowerLeftCorner.X);
            oArray.Add(m_oLowerLeftCorner.Y);
            oArray.Add(m_oUpperRightCorner.X);
            oArray.Add(m_oUpperRightCorner.Y);

            m_oDict[KEY_BBOX] = oArray;

            if (m_sName != null)
                m_oDict[KEY_NAME] = new PDFTextString(m_sName).Encode();
            else
                m_oDict.Remove(KEY_NAME);

            if (m_oMeasure != null)
            {
                // Rebuild() now only writes to the dictionary rather
                // than resetting the dictinary.  (GUID is not reset.)
                m_oMeasure.Rebuild();

                // XREF support
                if (m_oMeasure.Dict.PDFXRefPtr != null)
                    m_oDict[KEY_MEASURE] = m_oMeasure.Dict.PDFXRefPtr;
                else
                    m_oDict[KEY_MEASURE] = m_oMeasure.Dict;
            }
            else
                m_oDict.Remove(KEY_MEASURE);

            if (this.m_sNameID != null)
                m_oDict[KEY_NM] = new PDFString(this.m_sNameID, PDFStringEncodeEnum.Text);
            else
                this.m_oDict.Remove(KEY_NM);

            if (m_nRevitViewPortId.HasValue)
                m_oDict[KEY_REVIT_VIEWPORT_ID] = new PDFString(m_nRevitViewPortId.Value.ToString(), PDFStringEncodeEnum.Text);
            else
                m_oDict.Remove(KEY_REVIT_VIEWPORT_ID);
        }

		/// <summary>
		/// Copies the seven keys into a new dictionary, resolving references and skipping absent
		/// keys. Measure goes through GlobalPDFRes.SetRecursive, which fills m_oGlobalResIDTable as
		/// a side effect.
		/// </summary>
		internal string GetDataForExport()
		{
			PDFDictionary oExport = new PDFDictionary();
			GetDataItem(oExport, KEY_TYPE);
			GetDataItem(oExport, KEY_BBOX);
			GetDataItem(oExport, KEY_NAME);
			GetGlobalDataItemRecursive(oExport, KEY_MEASURE); 
            GetDataItem(oExport, KEY_NM);
            GetDataItem(oExport, KEY_REVIT_VIEWPORT_ID);
            GetDataItem(oExport, KEY_REMOTE_ID);

            return oExport.ToPDFString();
		}

		/// <summary>
		/// Inverse of GetDataForExport. Plain keys missing from the source are removed from this
		/// dictionary, but a missing Measure leaves the current entry in place, because
		/// SetGlobalDataItemRecursive then does nothing.
		/// </summary>
		internal void SetData(string pData)
		{
            PDFDictionary oSource = PDFObject.ParseData(pData) as PDFDictionary;

			SetDataItem(oSource, KEY_TYPE);
			SetDataItem(oSource, KEY_BBOX);
			SetDataItem(oSource, KEY_NAME);
			SetGlobalDataItemRecursive(oSource, KEY_MEASURE); 
			SetDataItem(oSource, KEY_NM);
            SetDataItem(oSource, KEY_REVIT_VIEWPORT_ID);
            SetDataItem(oSource, KEY_REMOTE_ID);
		}

		private bool GetDataItem(PDFDictionary pDict, string pKey)
		{
			PDFObject oItem = m_oDoc.GetXRefItem(m_oDict[pKey]);
			if (oItem != null)
            {
				pDict[pKey] = oItem;
				return true;
			}

			return false;
		}

        /// <summary>
        /// Acts only when the key is present. Each ID returned by SetRecursive is stored under the
        /// key plus its index, replacing any entry from an earlier call with the same index, and
        /// the returned object goes into pDict.
        /// </summary>
        internal bool GetGlobalDataItemRecursive(PDFDictionary pDict, string pKey)
        {
            if (m_oDict.ContainsKey(pKey))
            {
                PDFObject oItem;
                HashSet<string> globalResIds = m_oDoc.Documents.GlobalPDFRes.SetRecursive(m_oDoc, m_oDict[pKey], false, out oItem);

                int index = 0;
                foreach (string globalResId in globalResIds)
                {
                    m_oGlobalResIDTable[pKey + index.ToString()] = globalResId;
                    index++;
                }
                
                pDict[pKey] = oItem;
                return true;
            }

            return false;
        }

		/// <summary>
		/// The source value is stored as it is, without resolving references.
		/// </summary>
		internal bool SetDataItem(PDFDictionary pDict, string pKey)
		{
			if (pDict[pKey] != null)
            {
				m_oDict[pKey] = pDict[pKey];
				return true;
			}

			m_oDict.Remove(pKey);
			return false;
		}

		/// <summary>
		/// Uses GetRecursive on the source entry and records the dependent resource IDs under the
		/// key plus index, as GetGlobalDataItemRecursive does.
		/// </summary>
		internal bool SetGlobalDataItemRecursive(PDFDictionary pDict, string pKey)
		{
			if (pDict.ContainsKey(pKey))
            {
                PDFObject oItem = null;
                HashSet<string> dependentPDFResIds = m_oDoc.Documents.GlobalPDFRes.GetRecursive(m_oDoc, pDict[pKey], out oItem);
                int index = 0;
                foreach (string resID in dependentPDFResIds)
                {
                    m_oGlobalResIDTable[pKey + index.ToString()] = resID;
                    index++;
                }

				// put it in the dictionary
				m_oDict[pKey] = oItem;
				return true;
			}
			return false;
		}

        /// <summary>
        /// Exports this ViewPort into an xlmwriter for the Export Comments function
        /// </summary>
        /// <param name="pXmlTextWriter"></param>
        internal void ExportComments(XmlWriter pXmlTextWriter, List<string> pGlobalIDs)
        {
            // A viewport without a Measure writes an empty ratio. Raw must be written before the
            // loop at the end, because GetDataForExport fills m_oGlobalResIDTable.
            pXmlTextWriter.WriteElementString("Page", m_oPage.PageLabel(true));
            pXmlTextWriter.WriteElementString("ID", m_sNameID);
            pXmlTextWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(this.GetDataForExport()));
            pXmlTextWriter.WriteElementString("Ratio", m_oMeasure != null ? m_oMeasure.DisplayRatio : String.Empty);
            pXmlTextWriter.WriteElementString("Index", m_oPage.GetViewportIndex(this).ToString());
            // Coordinates are formatted with PDFUtil.NFI rather than the current culture.
            pXmlTextWriter.WriteElementString("X1", m_oLowerLeftCorner.X.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Y1", m_oLowerLeftCorner.Y.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("X2", m_oUpperRightCorner.X.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Y2", m_oUpperRightCorner.Y.ToString(PDFUtil.NFI));
            // The ViewPortId element is written only when a value is set, and it uses the
            // dictionary key as its element name.
            if (m_nRevitViewPortId != null)
            {
                pXmlTextWriter.WriteElementString(KEY_REVIT_VIEWPORT_ID, m_nRevitViewPortId.Value.ToString());
            }

            // Adds each recorded global resource ID to pGlobalIDs once, skipping IDs already
            // listed, so several viewports can share one list.
            foreach (string key in this.m_oGlobalResIDTable.Keys)
            {
                string sGlobalResId = this.m_oGlobalResIDTable[key];
                if (!pGlobalIDs.Contains(sGlobalResId))
                    pGlobalIDs.Add(sGlobalResId);
            }
        }

        /// <summary>
        /// Returns an empty string, not null, when no name is set.
        /// </summary>
        public override string ToString()
        {
            if (m_sName != null)
                return m_sName;

            return "";
        }

        /// <summary>
        /// Update the value of the measurement and apply it to all of the other
        /// shapes on the page with the same ratio.
        /// </summary>
        /// <param name="pMeasureDef">Measure definition with the updated information.</param>
        /// <param name="pTransactionText">Transaction string.</param>
        public void UpdateMeasurement(MeasureDefinition pMeasureDef, string pTransactionText)
        {
            // TransactionEnd sits in finally, so the transaction closes even if populating,
            // rebuilding or reformatting throws.
            try
            {
                this.Document.TransactionStart(pTransactionText, DocTransRebuildEnum.doc, null);

                // update definition of this measurement
                // There are only two measurement types that make sense as a viewport: area and distance.
                if (this.Page.Rotate == 0 || this.Page.Rotate == 180)
                    Measure.PopulateMeasure(this.Measure, pMeasureDef, null, null, null, null);
                else
                    Measure.PopulateMeasure(this.Measure, null, pMeasureDef, null, null, null);

                // PopulateMeasure receives the definition as its second argument for rotation 0 or
                // 180 and as its third otherwise. Rebuild then writes the updated Measure into the
                // dictionary before the markups are revisited.
                this.Rebuild();

                this.UpdateMeasurements();
            }
            finally
            {
                this.Document.TransactionEnd();
            }
        }

        /// <summary>
        /// Visits every measuring markup on the page that has a Measure and compares the measure
        /// from GetAnnotationMeasure with markup.Measure. When the display ratio or the X format
        /// precision differs, it edits, reformats and rebuilds the markup; bIsMatch is true in
        /// exactly that case.
        /// </summary>
        private void UpdateMeasurements()
        {
            foreach (AnnotationMarkup markup in this.Page.Annotations.Markups)
            {
                if (markup.IsMeasure && markup.Measure != null)
                {
                    Measure oExistingMeasure = markup.GetAnnotationMeasure();

                    if (oExistingMeasure != null)
                    {
                        bool bIsMatch = false;
                        string sLastRatio = oExistingMeasure.DisplayRatio;

                        // update markup's non-scale measurement
                        if (!string.Equals(sLastRatio, markup.Measure.DisplayRatio) ||
                            !oExistingMeasure.XFormat.PrecisionEquals(markup.Measure.XFormat))
                        {
                            bIsMatch = true;
                        }

                        if (bIsMatch)
                        {
                            markup.Edit();

                            markup.ReformatMeasure(false, false);

                            markup.Rebuild();
                        }
                    }
                }
            }
        }
    }
}
