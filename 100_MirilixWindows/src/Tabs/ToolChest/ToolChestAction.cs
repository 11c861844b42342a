/*
 * Keeps one tool-chest item's document action together with its enabled flag, persisted ID,
 * per-document instance ID and active state, and applies that action to a PDF document. The
 * constructors and Load build the state from XML, from an existing document entry, or from
 * scratch. GetAction then either creates the action silently from the stored item or, when forced
 * or when that fails, opens the action dialog and records the result in the document's BSIActions.
 * UpdateDocument and Load re-sync the instance ID and active flag by looking the ID up in the
 * active document; Save writes the same element names that Load reads back.
 */
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Util;
using Mirilix.Windows;
using System;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using ToolChest2 = Mirilix.Windows.Tabs.ToolChest2;

namespace Mirilix.Windows.Tabs.ToolChest
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Ties a stored action item to its document entry: m_sID is matched against the document on
    /// load, and m_sInstanceID is the key GetAction registers and looks up in the document's
    /// BSIActions.
    /// </summary>
    internal class ToolChestAction
    {   
        /// <summary>
        /// Supplies the ToolSetModel that GetAction needs for the edit lock and for SetDirty after
        /// a dialog-defined action.
        /// </summary>
        private ToolChest2.IToolSetItemModel m_oToolSetItemModel; 
        private bool m_bEnabled; 
        /// <summary>
        /// Lookup key for UpdateDocument's TryFindUniqueInstance; GetAction replaces it whenever
        /// the dialog produces a new action.
        /// </summary>
        private string m_sID; 
        /// <summary>
        /// Per-document entry key; Reset swaps it for a fresh unique ID, and UpdateDocument
        /// overwrites it with the instance found in the document.
        /// </summary>
        private string m_sInstanceID; 
        /// <summary>
        /// True once the action is registered in a non-temporary document or found there by ID;
        /// Reset clears it, and GetAction only reuses the document's existing action while it is
        /// true.
        /// </summary>
        private bool m_bActive; 

        private Mirilix.Windows.Dialogs.Actions.AActionItem m_oActionItem;

        /// <summary>
        /// Load fills every other field and, when a document is active, syncs the instance state
        /// with it.
        /// </summary>
        public ToolChestAction(ToolChest2.IToolSetItemModel pToolSetItemModel, XmlNode pNode) 
        { 
            m_oToolSetItemModel = pToolSetItemModel; 
            Load(pNode); 
        }

        /// <summary>
        /// The action item stays null here, so the first GetAction skips the silent path and opens
        /// an empty action dialog.
        /// </summary>
        public ToolChestAction(ToolChest2.IToolSetItemModel pToolSetItemModel) 
        { 
            m_oToolSetItemModel = pToolSetItemModel; 
            m_bEnabled = true; 
            m_sID = PDFUtil.BuildUniqueID(); 
            Reset(); 
        }

        /// <summary>
        /// Instance ID stays null and Active stays false until UpdateDocument, Reset or GetAction
        /// sets them.
        /// </summary>
        public ToolChestAction(ToolChest2.IToolSetItemModel pToolSetItemModel, string pID, bool pEnabled, Mirilix.Windows.Dialogs.Actions.AActionItem pAction) 
        { 
            m_oToolSetItemModel = pToolSetItemModel; 
            m_bEnabled = pEnabled; 
            m_sID = pID; 
            m_oActionItem = pAction; 
        }

        /// <summary>
        /// Adopts both IDs from an entry already in a document, so the new object starts out active
        /// and bound to that entry.
        /// </summary>
        public ToolChestAction(ToolChest2.IToolSetItemModel pToolSetItemModel, BSIActionItem pAction) 
        { 
            m_oToolSetItemModel = pToolSetItemModel; 
            m_bEnabled = true; m_sID = pAction.ActionID; 
            m_sInstanceID = pAction.InstanceID; 
            // For a remote go-to action the target file is opened temporarily so FromAAction can
            // build the item against it, and the collection is closed right after; when nothing
            // was opened (Count 0) the item is built without a document.
            if (pAction.AAction is ActionGoToR) 
            { 
                // request to load the remote action file
                DradeZa.Documents rDocs = TryLoadRemoteDocument(((ActionGoToR)pAction.AAction).RemoteFullFileName(true));
                if (rDocs.Count > 0) 
                { 
                    m_oActionItem = Mirilix.Windows.Dialogs.Actions.AActionItem.FromAAction(pAction.AAction, rDocs[0]); 
                    rDocs.CloseAll(false, false);
                } 
                else 
                { 
                    m_oActionItem = Mirilix.Windows.Dialogs.Actions.AActionItem.FromAAction(pAction.AAction, null);
                } 
            }
            else 
            { 
                m_oActionItem = Mirilix.Windows.Dialogs.Actions.AActionItem.FromAAction(pAction.AAction, null);
            } 
            m_bActive = true;
        }

        // the cloning constructor; if the bool is false, generates a new id for the copy 
        private ToolChestAction(ToolChest2.IToolSetItemModel pToolSetItemModel, ToolChestAction pSourceAction, bool pCloneAction) 
        { 
            m_oToolSetItemModel = pToolSetItemModel; 
            m_bEnabled = pSourceAction.m_bEnabled; 
            if (pCloneAction)
            { 
                m_sID = pSourceAction.m_sID; 
                m_sInstanceID = pSourceAction.m_sInstanceID; 
                m_bActive = pSourceAction.m_bActive; 
                m_oActionItem = pSourceAction.m_oActionItem; 
            } 
            else 
            { 
                m_sID = PDFUtil.BuildUniqueID(); 
                m_oActionItem = pSourceAction.m_oActionItem; 
                Reset(); 
            } 
        }

        /// <summary>
        /// Always returns a collection, which is empty when the path is null or when the file is
        /// already open in the application; only an unopened file is loaded into it, and the caller
        /// must close it with CloseAll.
        /// </summary>
        private DradeZa.Documents TryLoadRemoteDocument(string pFilePath) 
        { 
            DradeZa.Documents docs = new DradeZa.Documents((GlobalPDFRes)null);
            if (pFilePath != null) 
            { 
                var doc = Redline.Core.Documents.GetActiveAndInactiveDocument(pFilePath); 
                if (doc == null) 
                { 
                    // open the remote doc into the collection
                    DradeZa.Documents.DocumentOpenResultEnu result; 
                    ((Mirilix.Windows.DMS.IWinDMSManager)Redline.Core.DMSManager).Open(pFilePath, false, false, out result, docs, false, true, true, CancellationToken.None); 
                } 
            } 
            return docs; 
        }

        /// <summary>
        /// Thin public wrapper over the private cloning constructor.
        /// </summary>
        public ToolChestAction Copy(ToolChest2.IToolSetItemModel pToolChestItem, bool pCloneAction) 
        { 
            return new ToolChestAction(pToolChestItem, this, pCloneAction); 
        }

        /// <summary>
        /// Detaches the object from any document entry: the new instance ID matches nothing
        /// registered yet.
        /// </summary>
        public void Reset() 
        { 
            m_sInstanceID = PDFUtil.BuildUniqueID(); 
            m_bActive = false; 
        }

        public bool Enabled 
        { 
            get { return m_bEnabled; } 
            set { m_bEnabled = value;} 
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

        public Mirilix.Windows.Dialogs.Actions.AActionItem ActionItem 
        { 
            get { return m_oActionItem; }
        }

        /// <summary>
        /// Returns true only when an action ends up in pDoc; null document or a missing tool-set
        /// model return false before anything is touched. The silent path runs first unless
        /// pForceDialog is set; if it produces nothing, control falls through to the dialog path.
        /// </summary>
        internal bool GetAction(Document pDoc, bool pForceDialog) 
        { 
            if (pDoc == null) 
                return false; 
            ToolChest2.IToolSetModel toolSetModel = m_oToolSetItemModel.ToolSetModel; 
            if (toolSetModel == null) 
                return false; 
            bool bCreated = false; 
            if (!pForceDialog && m_oActionItem != null) 
            { 
                try 
                { 
                    // The batch is ended only when an action was created and cancelled otherwise,
                    // including when CreateAction throws, in which case the exception still
                    // propagates.
                    Redline.Core.BatchAnnotationManager.Begin(pDoc, CoreLoc.Translated.StrBuildAction, null);
                    AAction action = m_oActionItem.CreateAction(); 
                    
                    if (action != null) 
                    { 
                        bCreated = true;
                        // Applying to the temporary document leaves the item inactive, so a later
                        // UpdateDocument or dialog does not treat the temp entry as its own.
                        m_bActive = (pDoc != Redline.Core.TempDocument); 
                        BSIActions bsiActions = pDoc.DocCatalog.CreateBSIActions(); 
                        // The entry is added only when this instance is not registered yet, so
                        // applying the same action repeatedly reuses one document entry.
                        if (bsiActions.FindInstance(m_sInstanceID) == null) 
                        {
                            // OK, we need to create a new BSI Action for the existing action.
                            bsiActions.CreateAction(action, m_sID, m_sInstanceID);
                        } 
                    } 
                } 
                finally 
                {
                    if (bCreated) 
                    {
                        Redline.Core.BatchAnnotationManager.End(pDoc); 
                    }
                    else
                    { 
                        Redline.Core.BatchAnnotationManager.Cancel(pDoc);
                    } 
                } 
                
                if (bCreated)
                    return true; 
            }
            
            // Without the tool-set lock no dialog opens and the call returns false.
            if (!toolSetModel.AskForLock()) 
                return false; 
            try 
            { 
                // This batch is always ended in the finally block, even when the dialog is
                // cancelled.
                Redline.Core.BatchAnnotationManager.Begin(pDoc, CoreLoc.Translated.StrDefineAction, false, Mirilix.Framework.Support.Annotations.BatchAnnotationManager.BatchRebuildType.AnnotationRebuild, null, false);
                AAction action = null; 

                BSIActionItem lBsiActionItem = null; 
                // Only an active item looks up its current document entry, whose action then seeds
                // the dialog.
                if (m_bActive) 
                { 
                    BSIActions bsiActions = pDoc.DocCatalog.BSIActions; 
                    if (bsiActions != null) 
                    { 
                        lBsiActionItem = bsiActions.FindInstance(m_sInstanceID);
                        if (lBsiActionItem != null)
                            action = lBsiActionItem.AAction; 
                    } 
                } 
                
                var showMessage = Redline.Core; 
                // Dialog seeding order: the document's existing action, then the stored item's
                // defaults, then a blank dialog.
                AAction newAction; 
                
                // Use a combination of dialog text and values from existing Action 
                if (action != null) 
                    newAction = Dialogs.Actions.ActionsViewModel.GetAction(pDoc, action, showMessage);
                else if (m_oActionItem != null)
                    // Set default values for Action Dialog using instance from pdfx 
                    newAction = Dialogs.Actions.ActionsViewModel.GetAction(pDoc, m_oActionItem, showMessage); 
                else 
                    newAction = Dialogs.Actions.ActionsViewModel.GetAction(pDoc, showMessage, Redline.Core.DMSManager);

                // A null result means the dialog produced no action; bCreated stays false and the
                // stored state is left untouched.
                if (newAction != null) 
                { 
                    bCreated = true; 
                    m_bActive = (pDoc != Redline.Core.TempDocument); 
                    BSIActions bsiActions = pDoc.DocCatalog.CreateBSIActions(); 
                    // Fresh IDs on every dialog-defined action, so earlier document entries made
                    // from this item no longer match it by ID; SetDirty marks the tool set as
                    // needing a save of the new ID and item.
                    m_sID = PDFUtil.BuildUniqueID();
                    m_sInstanceID = PDFUtil.BuildUniqueID();
                    bsiActions.CreateAction(newAction, m_sID, m_sInstanceID); 
                    toolSetModel.SetDirty();

                    // Rebuilds the stored item from the new action, loading a remote go-to target
                    // the same way the BSIActionItem constructor does.
                    if (newAction is ActionGoToR) 
                    { 
                        // request to load the remote action file
                        DradeZa.Documents rDocs = TryLoadRemoteDocument(((ActionGoToR)newAction).RemoteFullFileName(true)); 
                        if (rDocs.Count > 0) 
                        { 
                            m_oActionItem = Mirilix.Windows.Dialogs.Actions.AActionItem.FromAAction(newAction, rDocs[0]); 
                            rDocs.CloseAll(false, false);
                        }
                        else 
                        { 
                            m_oActionItem = Mirilix.Windows.Dialogs.Actions.AActionItem.FromAAction(newAction, null);
                        } 
                    } 
                    else
                    { 
                        m_oActionItem = Mirilix.Windows.Dialogs.Actions.AActionItem.FromAAction(newAction, null);
                    } 
                } 
            } 
            finally 
            { 
                Redline.Core.BatchAnnotationManager.End(pDoc);
            }
            
            return bCreated; 
        }

        /// <summary>
        /// A missing Enabled element means enabled, while a present value must parse as a bool or
        /// bool.Parse throws; a missing ID becomes null. The state is then synced with the active
        /// document, or reset when there is none.
        /// </summary>
        public void Load(XElement pXel) 
        { 
            XElement xelFlag = pXel.Element("Enabled"); 
            m_bEnabled = xelFlag != null ? bool.Parse(xelFlag.Value) : true; 
            xelFlag = pXel.Element("ID"); 
            m_sID = xelFlag != null ? xelFlag.Value : null; 
            m_oActionItem = Mirilix.Windows.Dialogs.Actions.AActionItem.FromXml(pXel); 
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            if (documentContext != null)
            {
                UpdateDocument(documentContext);
                return;
            }
            Reset();
        }

        /// <summary>
        /// Same rules as the XElement overload, reading each element's first child; an element with
        /// no child content counts as missing.
        /// </summary>
        public void Load(XmlNode pNode) 
        { 
            XmlNode lXNode = pNode.SelectSingleNode("Enabled"); 
            m_bEnabled = lXNode != null && lXNode.FirstChild != null ? bool.Parse(lXNode.FirstChild.Value) : true; 
            lXNode = pNode.SelectSingleNode("ID"); 
            m_sID = lXNode != null && lXNode.FirstChild != null ? lXNode.FirstChild.Value : null; 
            m_oActionItem = Mirilix.Windows.Dialogs.Actions.AActionItem.FromXml(pNode); 
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            if (documentContext != null)
            {
                UpdateDocument(documentContext);
                return;
            }
            Reset();
        }

        /// <summary>
        /// Enabled is always written; ID and the item's own XML only when present, matching the
        /// defaults Load applies when they are missing.
        /// </summary>
        public void Save(XmlTextWriter pXmlTextWriter) 
        { 
            pXmlTextWriter.WriteElementString("Enabled", m_bEnabled.ToString());
            if (m_sID != null) 
                pXmlTextWriter.WriteElementString("ID", m_sID); 
            if (m_oActionItem != null)
                m_oActionItem.Save(pXmlTextWriter); 
        }

        /// <summary>
        /// Returns whether Active changed. A disabled item returns false and is left as is; so does
        /// a context with no document or catalog. When the document holds an instance for m_sID,
        /// that instance is adopted and the item becomes active; otherwise Reset runs. Example: an
        /// active item whose entry was deleted ends up inactive with a new instance ID, and the
        /// call returns true.
        /// </summary>
        internal bool UpdateDocument(DocumentContext pDocumentContext) 
        { 
            bool oldActive = Active; 
            if (!m_bEnabled) 
                return false; 
            if (pDocumentContext != null) 
            { 
                var doc = pDocumentContext.Document; 
                if (doc == null) 
                    return false; 
                if (doc.DocCatalog == null) 
                    return false; 
                BSIActions actions = doc.DocCatalog.BSIActions; 
                if (actions != null && actions.TryFindUniqueInstance(m_sID, out var lInstanceItem)) 
                { 
                    //Update the instance id and current state 
                    m_sInstanceID = lInstanceItem.InstanceID; 
                    m_bActive = true; 
                    return oldActive != Active; 
                } 
            } 
            Reset(); 
            return oldActive != Active; 
        } 
    } 
} 
