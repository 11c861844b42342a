/*
 * Holds the numbering settings of one tool chest item and keeps a cloned preview copy item whose
 * first free-text annotation shows the value the sequence would place next. The settings are
 * style, prefix, suffix, start, increment, reset mode, renumber flag and ID. They come from XML, a
 * document sequence item, another instance or explicit arguments, and Save writes them back as
 * XML. UpdateDocument and UpdatePage look up the matching sequence in the active document. They
 * adopt its instance ID and active state, or fall back to Reset, which issues a fresh instance ID.
 * Reset, Update(BSISequenceItem) and the Enabled setter end in UpdateTempAnnotation, which
 * rewrites the preview text and refreshes the tool set item model.
 */
using Mirilix.FeatureFlags.Core;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Sequences;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Types.Core;
using Mirilix.Windows;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Tabs.ToolChest
{
	using Redline = Mirilix.Framework.Redline;

	internal class ToolChestSequence : IToolChestSequence
	{
		#region Ctors

		/// <summary>
		/// Settings come from the XML node. Load then syncs with the active document, or calls
		/// Reset when none is open. If the item is disabled and a document is open, UpdateDocument
		/// returns early, so the instance ID stays null.
		/// </summary>
		public ToolChestSequence(IToolSetItemModel pToolSetItemModel, XmlNode pNode)
		{
			m_oToolSetItemModel = pToolSetItemModel;
			m_oDisplayCopyItem = null;
			Load(pNode);
		}

        /// <summary>
        /// Uses defaults: enabled, number style, start 1, increment 1, reset per document, renumber
        /// on. The ID stays null until the settings Update assigns one on the first edit. Reset
        /// supplies a fresh instance ID and builds the preview.
        /// </summary>
        public ToolChestSequence(IToolSetItemModel pToolSetItemModel)
        {
            m_oToolSetItemModel = pToolSetItemModel;
            m_bEnabled = true;
            m_eStyle = SequenceStyle.Number;
            m_sPrefix = string.Empty;
            m_sSuffix = string.Empty;
            m_iStart = 1;
            m_iIncrement = 1;
            m_eResetMode = SequenceResetModeEnum.Document;
            m_bRenumber = true;
            m_sID = null;
            m_oDisplayCopyItem = null;
            Reset();
        }

        /// <summary>
        /// Copies the settings and ID from a document sequence item. Update then adopts that item's
        /// instance ID and active state and builds the preview.
        /// </summary>
        public ToolChestSequence(IToolSetItemModel pToolSetItemModel, BSISequenceItem pSequence)
        {
            m_oToolSetItemModel = pToolSetItemModel;
            m_bEnabled = true;
            m_eStyle = pSequence.Style;
            m_sPrefix = pSequence.Prefix;
            m_sSuffix = pSequence.Suffix;
            m_iStart = pSequence.Start;
            m_iIncrement = pSequence.Increment;
            m_eResetMode = pSequence.ResetMode;
            m_bRenumber = pSequence.Renumber;
            m_sID = pSequence.SequenceID;
            m_oDisplayCopyItem = null;
            Update(pSequence);
        }

        /// <summary>
        /// With pCloneSequence true, the copy keeps the source's identity: same ID, instance ID and
        /// active flag, and the same display copy item reference. With false, it gets a new unique
        /// ID and is Reset, so its own preview is built from the target model's CopyItem.
        /// </summary>
        private ToolChestSequence(IToolSetItemModel pToolSetItemModel, ToolChestSequence pSourceSequence, bool pCloneSequence)
        {
            m_oToolSetItemModel = pToolSetItemModel;
            m_bEnabled = pSourceSequence.m_bEnabled;
            m_eStyle = pSourceSequence.m_eStyle;
            m_sPrefix = pSourceSequence.m_sPrefix;
            m_sSuffix = pSourceSequence.m_sSuffix;
            m_iStart = pSourceSequence.m_iStart;
            m_iIncrement = pSourceSequence.m_iIncrement;
            m_eResetMode = pSourceSequence.m_eResetMode;
            m_bRenumber = pSourceSequence.m_bRenumber;

            if (pCloneSequence)
            {
                m_sID = pSourceSequence.m_sID;
                m_sInstanceID = pSourceSequence.m_sInstanceID;
                m_bActive = pSourceSequence.m_bActive;
                m_oDisplayCopyItem = pSourceSequence.m_oDisplayCopyItem;
            }
            else
            {
                m_sID = PDFUtil.BuildUniqueID();
                m_oDisplayCopyItem = null;
                Reset();
            }
        }

		/// <summary>
		/// Takes every setting verbatim but calls neither Reset nor Update. The instance ID stays
		/// null, Active stays false and no preview exists until a later UpdateDocument, UpdatePage,
		/// Reset or UpdateTempAnnotation.
		/// </summary>
		public ToolChestSequence(IToolSetItemModel pToolSetItemModel, string pID, bool pEnabled, SequenceStyle pStyle, string pPrefix, string pSuffix, SequenceResetModeEnum pResetMode, int pStart, int pIncrement, bool pRenumber)
		{
			m_oToolSetItemModel = pToolSetItemModel;
			m_oDisplayCopyItem = null;
			m_eStyle = pStyle;
            m_sID = pID;
			m_bEnabled = pEnabled;
			m_sPrefix = pPrefix;
			m_sSuffix = pSuffix;
			m_eResetMode = pResetMode;
			m_iStart = pStart;
			m_iIncrement = pIncrement;
			m_bRenumber = pRenumber;
		}

		#endregion

		/// <summary>
		/// Deletes only the preview copy item, not the document's sequences. The field keeps its
		/// reference afterwards. Nothing happens while the preview was never built or was dropped
		/// because the item is disabled.
		/// </summary>
		public void Delete()
		{
			if (m_oDisplayCopyItem != null)
			{
				m_oDisplayCopyItem.Delete();
			}
		}

		public ToolChestSequence Copy(IToolSetItemModel pToolSetItemModel, bool pCloneSequence)
		{
			return new ToolChestSequence(pToolSetItemModel, this, pCloneSequence);
		}

		/// <summary>
		/// A new instance ID and Active false make the sequence behave as not yet started.
		/// UpdateTempAnnotation then shows the formatted first value unless the document holds an
		/// instance with this ID.
		/// </summary>
		public void Reset()
		{
			m_sInstanceID = PDFUtil.BuildUniqueID();
			m_bActive = false;
			UpdateTempAnnotation();
		}

		public void Update(BSISequenceItem pSequenceItem)
		{
			m_sInstanceID = pSequenceItem.InstanceID;
			// Active only when the document item already has a next index above zero; for example
			// NextIndex 0 gives false and NextIndex 3 gives true.
			m_bActive = (pSequenceItem.NextIndex > 0);
			UpdateTempAnnotation();
		}

		public bool Enabled
		{
			get { return m_bEnabled; }
			// Turning the flag off drops the preview. Turning it on clones a new preview from the
			// tool set item's CopyItem.
			internal set
			{
				m_bEnabled = value;
				UpdateTempAnnotation();
			}
		}

		public SequenceStyle Style
		{
			get { return m_eStyle; }
		}

		public string Prefix
		{
			get { return m_sPrefix; }
		}

		public string Suffix
		{
			get { return m_sSuffix; }
		}

		public int Start
		{
			get { return m_iStart; }
		}

		public int Increment
		{
			get { return m_iIncrement; }
		}

		public SequenceResetModeEnum ResetMode
		{
			get { return m_eResetMode; }
		}

		public bool Renumber
		{
			get { return m_bRenumber; }
		}

		public string ID
        {
            get { return m_sID; }
        }

		public string InstanceID
		{
			get { return m_sInstanceID; }
		}

		public bool Active
		{
			get { return m_bActive; }
		}

        /// <summary>
        /// Applies edited settings. It stops without changing anything when there is no tool set
        /// model or the lock is refused. On the first edit it gives the sequence a unique ID, then
        /// refreshes the item and marks the model dirty.
        /// </summary>
        public void Update(SequenceStyle pStyle, string pPrefix, string pSuffix, int pStart, int pIncrement, SequenceResetModeEnum pResetMode, bool pRenumber, bool pNew)
        {
            var oModel = m_oToolSetItemModel.ToolSetModel;
            if (oModel == null)
                return;

            if (oModel.AskForLock() == false)
                return;

            m_eStyle = pStyle;
            m_sPrefix = pPrefix;
            m_sSuffix = pSuffix;
            m_iStart = pStart;
            m_iIncrement = pIncrement;
            m_eResetMode = pResetMode;
            m_bRenumber = pRenumber;

            if (string.IsNullOrEmpty(m_sID))
            {
                m_sID = PDFUtil.BuildUniqueID();
            }

            // When the newer tool chest is not enabled, the classic Tool Chest tab's selection is
            // set with an empty point before the item is refreshed.
            if (!FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolChestUseNew])
            {
                (Redline.Core.DockTabs["Tool Chest Classic"] as DockTabToolChest).SelectItem(BBPoint.Empty, true);
            }

            m_oToolSetItemModel.Refresh(false);
            oModel.SetDirty();

            // For an existing sequence already used in the active document, the user chooses
            // whether to rebuild. Yes rewrites every instance with the new settings. No keeps the
            // new settings but Resets this object, and Reset already refreshes the preview, hence
            // the early return. New sequences (pNew) skip the prompt.
            if (!pNew)
            {
                DocumentContext oActiveDocumentContext = Redline.Core.ActiveDocumentContext;
                if (oActiveDocumentContext != null)
                {
                    BSISequences oSequences = oActiveDocumentContext.Document.DocCatalog.BSISequences;
                    if (oSequences != null && oSequences.ContainsSequences(m_sID))
                    {
                        DialogResult eResult = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.Yes_No, DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.StrSequenceWouldYouLikeToRebuild, "RebuildSequencesMsg");
                        if (eResult == DialogResult.Yes)
                        {
                            RebuildSequencesInDocument(Redline.Core.ActiveDocumentContext);
                        }
                        else
                        {
                            Reset();
                            return;
                        }
                    }
                }
            }

            UpdateTempAnnotation();
        }

		//-------------

		#region Load/Save

		private void Load(XElement pXel)
		{
			// Missing optional elements fall back to the same defaults as the parameterless
			// constructor: Enabled true, empty prefix and suffix, start and increment 1, ResetMode
			// Document, Renumber true and a null ID.
			XElement oEnabled = pXel.Element("Enabled");
			m_bEnabled = (oEnabled != null) ? Boolean.Parse(oEnabled.Value) : true;

            // Style is the one required element; if it is absent, .Value on null throws. Unknown
            // enum names or malformed numbers and booleans elsewhere make the Parse calls throw.
            m_eStyle = (SequenceStyle)Enum.Parse(typeof(SequenceStyle), pXel.Element("Style").Value);

			XElement oPrefix = pXel.Element("Prefix");
			m_sPrefix = (oPrefix != null) ? oPrefix.Value : string.Empty;

			XElement oSuffix = pXel.Element("Suffix");
			m_sSuffix = (oSuffix != null) ? oSuffix.Value : string.Empty;

			XElement oStart = pXel.Element("Start");
			m_iStart = (oStart != null) ? Int32.Parse(oStart.Value) : 1;

			XElement oIncrement = pXel.Element("Increment");
			m_iIncrement = (oIncrement != null) ? Int32.Parse(oIncrement.Value) : 1;

            XElement oResetMode = pXel.Element("ResetMode");
            if (oResetMode != null)
            {
                m_eResetMode = (SequenceResetModeEnum)Enum.Parse(typeof(SequenceResetModeEnum), oResetMode.Value);
            }
            else
            {
                m_eResetMode = SequenceResetModeEnum.Document;
            }

			XElement oRenumber = pXel.Element("Renumber");
			m_bRenumber = (oRenumber != null) ? Boolean.Parse(oRenumber.Value) : true;

            XElement oID = pXel.Element("ID");
            m_sID = (oID != null) ? oID.Value : null;

			// set initial values
			DocumentContext oDocContext = Redline.Core.ActiveDocumentContext;
			// Instance ID and active state are not persisted. They are recomputed from the open
			// document, or Reset when no document is active.
			if (oDocContext != null)
			{
				UpdateDocument(oDocContext);
			}
			else
			{
				Reset();
			}
		}

        private void Load(XmlNode pNode)
        {
			// An element with no child node, such as an empty Prefix element, counts as missing
			// and takes the default, so Load restores what Save omits.
			XmlNode oEnabled = pNode.SelectSingleNode("Enabled");
			m_bEnabled = (oEnabled != null && oEnabled.FirstChild != null) ? Boolean.Parse(oEnabled.FirstChild.Value) : true;

            // Style must exist and have a text child, otherwise this line throws.
            m_eStyle = (SequenceStyle)Enum.Parse(typeof(SequenceStyle), pNode.SelectSingleNode("Style").FirstChild.Value);

			XmlNode oPrefix = pNode.SelectSingleNode("Prefix");
			m_sPrefix = (oPrefix != null && oPrefix.FirstChild != null) ? oPrefix.FirstChild.Value : string.Empty;

			XmlNode oSuffix = pNode.SelectSingleNode("Suffix");
			m_sSuffix = (oSuffix != null && oSuffix.FirstChild != null) ? oSuffix.FirstChild.Value : string.Empty;

			XmlNode oStart = pNode.SelectSingleNode("Start");
			m_iStart = (oStart != null && oStart.FirstChild != null) ? Int32.Parse(oStart.FirstChild.Value) : 1;
			
			XmlNode oIncrement = pNode.SelectSingleNode("Increment");
			m_iIncrement = (oIncrement != null && oIncrement.FirstChild != null) ? Int32.Parse(oIncrement.FirstChild.Value) : 1;

            XmlNode oResetMode = pNode.SelectSingleNode("ResetMode");
            if (oResetMode != null && oResetMode.FirstChild != null)
            {
                m_eResetMode = (SequenceResetModeEnum)Enum.Parse(typeof(SequenceResetModeEnum), oResetMode.FirstChild.Value);
            }
            else
            {
                m_eResetMode = SequenceResetModeEnum.Document;
            }

			XmlNode oRenumber = pNode.SelectSingleNode("Renumber");
			m_bRenumber = (oRenumber != null && oRenumber.FirstChild != null) ? Boolean.Parse(oRenumber.FirstChild.Value) : true;

            XmlNode oID = pNode.SelectSingleNode("ID");
            m_sID = (oID != null && oID.FirstChild != null) ? oID.FirstChild.Value : null;

			// set initial values
			DocumentContext oDocContext = Redline.Core.ActiveDocumentContext;
			if (oDocContext != null)
			{
				UpdateDocument(oDocContext);
			}
			else
			{
				Reset();
			}
        }

		/// <summary>
		/// Writes child elements into whatever element the caller has open. Empty prefix and suffix
		/// and a null ID are omitted, which the loaders read back as empty strings and null.
		/// </summary>
		public void Save(XmlTextWriter pXmlTextWriter)
		{
			pXmlTextWriter.WriteElementString("Enabled", m_bEnabled.ToString());

			pXmlTextWriter.WriteElementString("Style", m_eStyle.ToString());

			if (String.IsNullOrEmpty(m_sPrefix) == false)
			{
				pXmlTextWriter.WriteElementString("Prefix", m_sPrefix);
			}

			if (String.IsNullOrEmpty(m_sSuffix) == false)
			{
				pXmlTextWriter.WriteElementString("Suffix", m_sSuffix);
			}

			pXmlTextWriter.WriteElementString("Start", m_iStart.ToString());

			pXmlTextWriter.WriteElementString("Increment", m_iIncrement.ToString());

            pXmlTextWriter.WriteElementString("ResetMode", m_eResetMode.ToString());

			pXmlTextWriter.WriteElementString("Renumber", m_bRenumber.ToString());

            if (m_sID != null)
            {
                pXmlTextWriter.WriteElementString("ID", m_sID);
            }
		}

		#endregion

		//-------------

		#region Internal Methods

		internal BBCopyItem DisplayCopyItem { get { return m_oDisplayCopyItem; } }

		/// <summary>
		/// Drops the reference without deleting the copy item, unlike Delete.
		/// </summary>
		internal void ClearDisplayCopyItem()
		{
			m_oDisplayCopyItem = null;
		}

		/// <summary>
		/// Keeps the preview in step with the settings. When disabled, the preview is dropped, and
		/// the model is refreshed only if one existed. Otherwise the tool set item's CopyItem is
		/// cloned once and reused, and only its first free-text annotation is edited. With no
		/// free-text annotation nothing is changed.
		/// </summary>
		internal void UpdateTempAnnotation()
		{
			if (m_bEnabled == false)
			{
				if (m_oDisplayCopyItem != null)
				{
					m_oDisplayCopyItem = null;
					m_oToolSetItemModel.Refresh(false);
				}
				return;
			}

			if (m_oDisplayCopyItem == null)
			{
				m_oDisplayCopyItem = m_oToolSetItemModel.CopyItem.Clone();
			}

			AnnotationFreeText oFreeText = null;
			foreach(Annotation oAnnot in m_oDisplayCopyItem.Annotations)
			{
				oFreeText = oAnnot as AnnotationFreeText;
				if (oFreeText != null)
				{
					break;
				}
			}
			if (oFreeText != null)
			{
				string sValue = null;

                // Prefers the document instance matching the instance ID, so the preview shows
                // that instance's next value. With no document, catalog or matching instance, it
                // formats index 0 from this object's own settings.
                DradeZa.Document oTempDoc = Redline.Core.ActiveDocument;
                if (oTempDoc != null)
				{
					BSISequences oSequences = oTempDoc.DocCatalog?.BSISequences;
					if (oSequences != null)
					{
						BSISequenceItem oItem = oSequences.FindInstance(m_sInstanceID);
						if (oItem != null)
						{
							sValue = oItem.FormatNext();
						}
					}
				}
				if (sValue == null)
				{
					sValue = BSISequenceItem.Format(oTempDoc, 0, m_eStyle, m_sPrefix, m_sSuffix, m_iStart, m_iIncrement);
				}

				// Rewrites the text when the new value is non-empty, or when the contents already
				// equal it. An empty or null value never overwrites existing text. After editing,
				// the copy item's annotation and box data are re-read and both tool chest views
				// are refreshed.
				if (string.IsNullOrEmpty(sValue) == false || oFreeText.Contents == sValue)
				{
					oFreeText.Edit();
					oFreeText.Contents = sValue;
					oFreeText.Rebuild();
					oFreeText.Normalize(0, true);
					m_oDisplayCopyItem.RefreshData(oFreeText, GetDataFlgs.Annots | GetDataFlgs.Boxes);

					// refresh tool chest thumbnail using this annot
					m_oToolSetItemModel.Refresh(false);

                    (Redline.Core.DockTabs["Tool Chest Classic"] as DockTabToolChest)?.Invalidate();
                }
			}
		}

		/// <summary>
		/// Returns true only when the Active flag changed. For example, a previously active
		/// sequence whose ID is no longer found in the document is Reset to inactive and returns
		/// true. A disabled item returns false with its state untouched.
		/// </summary>
		internal bool UpdateDocument(DocumentContext pDocumentContext)
		{
			bool bOldActive = this.Active;

			if (m_bEnabled == false)
			{
				return false;
			}

			// Page-reset sequences are resolved against the active page instead. This path always
			// returns false, even if Active changed.
			if (m_eResetMode == SequenceResetModeEnum.Page)
			{
				UpdatePage(pDocumentContext);
				return false;
			}

			if (pDocumentContext != null)
			{
                DradeZa.Document oDoc = pDocumentContext.Document;
                if (oDoc == null)
                    return false;

                if (oDoc.DocCatalog == null)
                    return false;

                BSISequences oSequences = oDoc.DocCatalog.BSISequences;
				if (oSequences != null)
				{
					BSISequenceItem oSequenceItem;
					// The lookup is by the persistent ID. Only a unique match is adopted;
					// otherwise the object is Reset below.
					if (oSequences.TryFindUniqueInstance(m_sID, out oSequenceItem))
					{
						this.Update(oSequenceItem);
						return (bOldActive != this.Active);
					}
				}
			}

			Reset();
			return (bOldActive != this.Active);
		}


		/// <summary>
		/// Does nothing for disabled or document-reset sequences. Otherwise it adopts the unique
		/// instance of this ID on the active page, or Resets when there is none.
		/// </summary>
		internal void UpdatePage(DocumentContext pDocumentContext)
        {
            if (m_bEnabled == false)
            {
                return;
            }

            if (m_eResetMode == SequenceResetModeEnum.Document)
            {
                return;
            }

            if (pDocumentContext != null)
            {
                BSISequences oSequences = pDocumentContext.Document.DocCatalog.BSISequences;
                if (oSequences != null)
                {
                    Page oPage = pDocumentContext.ActivePage;
                    BSISequenceItem oSequenceItem;
                    if (oSequences.TryFindUniqueInstance(oPage, m_sID, out oSequenceItem))
                    {
                        this.Update(oSequenceItem);
                        return;
                    }
                }
            }

            Reset();
        }

		/// <summary>
		/// Rewrites all document instances of this ID with the current settings inside one
		/// annotation batch. The finally block closes the batch and refreshes the view even if
		/// UpdateSequences throws. A null context does nothing.
		/// </summary>
		internal void RebuildSequencesInDocument(DocumentContext pDocumentContext)
		{
			if (pDocumentContext != null)
			{
				DradeZa.Document oDoc = pDocumentContext.Document;
				try
				{
					Redline.Core.BatchAnnotationManager.Begin(oDoc, CoreLoc.Translated.StrSeqeunceRebuild);
					BSISequences oSequences = oDoc.DocCatalog.BSISequences;
					oSequences?.UpdateSequences(m_eStyle, m_sPrefix, m_sSuffix, m_iStart, m_iIncrement, m_eResetMode, m_bRenumber, m_sID);
				}
				finally
				{
					Redline.Core.BatchAnnotationManager.End(oDoc);
					((IRefreshView)Redline.Core).DoViewRefresh(oDoc);
				}
			}
		}
		#endregion

		//-------------
		
		#region Private Members ////////////////////////

        private IToolSetItemModel m_oToolSetItemModel;

        private bool m_bEnabled;
		private SequenceStyle m_eStyle;
		private string m_sPrefix;
		private string m_sSuffix;
		private int m_iStart;
		private int m_iIncrement;
        private SequenceResetModeEnum m_eResetMode;
        private bool m_bRenumber;
        /// <summary>
        /// Persistent sequence identity, shared with the document's sequence items; it can be null
        /// until the first settings Update.
        /// </summary>
        private string m_sID;
		/// <summary>
		/// Identifies the document instance whose next value the preview shows. Reset replaces it
		/// with a fresh unique ID, and it is never saved.
		/// </summary>
		private string m_sInstanceID;
        private bool m_bActive;

		/// <summary>
		/// Preview clone of the tool set item's copy item. It is null while disabled or before
		/// UpdateTempAnnotation first runs, and it is shared by clones made with Copy(…, true).
		/// </summary>
		private BBCopyItem m_oDisplayCopyItem;

		#endregion /////////////////////////////////////
	}
}
