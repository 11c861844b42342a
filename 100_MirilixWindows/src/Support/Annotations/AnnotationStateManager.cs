/*
 * Keeps track of which annotation state models are shown, builds state-tag menus on demand for
 * registered toolstrip items and context menus, applies a chosen state to the selected markup
 * annotations, and saves visibility plus a default configuration in user settings. Register hooks
 * each menu's opening event so Populate rebuilds its entries from the active document every time
 * it opens. Populate and ProcessFromKeyboard walk the visible models in the same order, so the
 * Shift+1 to Shift+9 labels shown in the menu pick the same entries as the keyboard path. The
 * default configuration is a script plus a BSIStatus held on Redline.Core.TempDocument; it is
 * committed there to preview its models and copied into a real document by
 * ApplyDefaultConfiguration. Initialize must be called after construction to register the
 * preferences and hook annotation adds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using System.Text;

using Mirilix.Core.Framework;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.UI.WinForms.Controls;

using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.Status;
using DradeZa.Remote;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Windows.View;
using Mirilix.Core.Framework.DocumentView;

namespace Mirilix.Windows.Support.Annotations
{
    using Redline = Mirilix.Framework.Redline;
    using PDF = DradeZa;
    /// <summary>
    /// Implements IUserSettings through LoadUserSettings and SaveUserSettings, and is registered
    /// with the preference manager under the name "StateModels" in Initialize.
    /// </summary>
    internal class AnnotationStateManager : IUserSettings
    {
        /// <summary>
        /// Every registered toolstrip item, kept so RefreshDisplay can enable or disable them all
        /// together.
        /// </summary>
        private List<System.Windows.Forms.ToolStripItem> m_oParentItems;
        private List<System.Windows.Forms.ContextMenuStrip> m_oParentContextMenuStrips;
        /// <summary>
        /// Visibility overrides by model key; a key that is absent means the model is visible.
        /// LoadUserSettings clears this map, so the seeded "MigrationStatus" entry survives loading
        /// only if the loaded XML contains it.
        /// </summary>
        private Dictionary<string, bool> m_oVisibleModels;
        /// <summary>
        /// Default state-model script; null means no default script. It is compared verbatim with a
        /// document's "BSI_StateModels" JavaScript and committed into documents that have no custom
        /// models.
        /// </summary>
        private string m_sDefaultScript;
        /// <summary>
        /// Name of the default state model, mirrored in DradeZa.APreferences.Keg.DefaultStateModel
        /// when loaded from settings.
        /// </summary>
        private string m_sDefaultModel;
        private readonly IAnalytics _analytics;

        /// <summary>
        /// Raised after a state has been applied to the selection, with the active document context
        /// as argument.
        /// </summary>
        public event EventHandler<IDocumentContextCore> StateChangedEvent;

        #region Construction

        /// <summary>
        /// Only builds empty collections and fetches the analytics worker; preference registration
        /// and event hooks wait for Initialize.
        /// </summary>
        internal AnnotationStateManager()
        {
            m_oParentItems = new List<System.Windows.Forms.ToolStripItem>();
            m_oParentContextMenuStrips = new List<System.Windows.Forms.ContextMenuStrip>();
            m_oVisibleModels = new Dictionary<string, bool>();

            //Hide the migration status custom status model
            m_oVisibleModels.Add("MigrationStatus", false);

            m_sDefaultScript = null;
            m_sDefaultModel = null;
            _analytics = UtilitiesFactory.Worker.GetAnalytics();
        }

        /// <summary>
        /// Registers the preferences, hooks annotation adds, then reads the cached default model; a
        /// later LoadUserSettings call may replace that value.
        /// </summary>
        internal void Initialize()
        {
            Redline.Core.PreferenceManager.Register("StateModels", this, false);

            Redline.Core.Documents.OnAnnotationBeforeAdd += Documents_OnAnnotationBeforeAdd;

            //On init, load the stored default model, if applicable
            m_sDefaultModel = DradeZa.APreferences.Keg.DefaultStateModel;
        }

        /// <summary>
        /// Before an annotation is added to a page, writes the default configuration into the
        /// page's document unless the document is temporary.
        /// </summary>
        void Documents_OnAnnotationBeforeAdd(Page pPage)
        {
            Document doc = pPage.Document;
            if (TempCheck(doc)) return;
            ApplyDefaultConfiguration(doc);
        }

        /// <summary>
        /// True when the document is temp or temp-remote; such documents never receive the default
        /// configuration from this hook.
        /// </summary>
        bool TempCheck(Document pDocument)
        {
            if (pDocument.IsTempRemote) return true;
            if (pDocument.IsTemp) return true;
            return false;
        }

        #endregion

        #region Registration

        /// <summary>
        /// Tracks the item for enabling. A menu item gets a placeholder entry so it has a dropdown
        /// to open, and Populate clears that entry on each opening; other item types are only
        /// tracked.
        /// </summary>
        public void Register(System.Windows.Forms.ToolStripItem pParent)
        {
            m_oParentItems.Add(pParent);

            if (pParent is System.Windows.Forms.ToolStripMenuItem tsmi)
            {
                tsmi.DropDownItems.Add(string.Empty);
                tsmi.DropDownOpening += this.tsmi_DropDownOpening;
            }
            else if (pParent is System.Windows.Forms.ToolStripDropDownButton tsddb)
            {
                tsddb.DropDownOpening += this.tsddb_DropDownOpening;
            }
        }

        /// <summary>
        /// Same as for menu items: the placeholder gives the strip content to open, and the Opening
        /// handler replaces it with the real entries.
        /// </summary>
        public void Register(System.Windows.Forms.ContextMenuStrip pContextMenuStrip)
        {
            m_oParentContextMenuStrips.Add(pContextMenuStrip);
            pContextMenuStrip.Items.Add(string.Empty);
            pContextMenuStrip.Opening += this.pContextMenuStrip_Opening;
        }

        #endregion

        #region Functionality

        /// <summary>
        /// The setter only changes the field; the Keg cache is written only by LoadUserSettings,
        /// while SaveUserSettings writes the field when it is non-empty.
        /// </summary>
        public string DefaultModel
        {
            get { return m_sDefaultModel; }
            set { m_sDefaultModel = value; }
        }

        /// <summary>
        /// Called from the annotation tool. Will be used to update the enabled state on any states toolstrip entries.
        /// </summary>
        public void RefreshDisplay(List<Annotation> pAnnots, bool pIsMarkup, DocSecurityFlags pDCF, bool pHasTempRemote)
        {
            // Entries are usable only for markup that the document's security flags allow
            // commenting on.
            bool enable = pIsMarkup && pDCF.CanComment;
            foreach (System.Windows.Forms.ToolStripItem tsi in m_oParentItems)
            {
                tsi.Enabled = enable;
            }
            foreach (System.Windows.Forms.ContextMenuStrip cms in m_oParentContextMenuStrips)
            {
                cms.Enabled = enable;
            }
        }

        /// <summary>
        /// Apply a tag to the selected annotation(s) using the states list. Index indicates offset to states list.
        /// </summary>
        public void ProcessFromKeyboard(int pNum)
        {
            // pNum is 1-based and counts states across visible models in order: the document's
            // models first, then any profile models from the default configuration. For example,
            // with visible models A(x, y) and B(z), pNum 3 selects B.z.
            DocumentContext pActiveContext = Redline.Core.ActiveDocumentContext;
            if (pActiveContext == null)
                return;

            if (!pActiveContext.Document.DocSecurityFlags.CanComment)
                return;

            List<Annotation> annots = pActiveContext.ActiveAnnotations;
            if (annots == null || annots.Count == 0)
                return;

            Document doc = pActiveContext.Document;

            int visibleCount = GetVisibleCount(doc);

            // The flag false marks models that already exist in the document, so applying them
            // needs no default configuration first.
            List<(AStateModel model, bool profileModel)> profileModels = doc.StateModels.Select(m => (m, false)).ToList();

            // Profile models are offered only when a default configuration exists and the document
            // has no custom models of its own; a document with no remote part counts as able to
            // store them.
            if (HasDefaultConfiguration() && doc.StateModels.HasCustom() == false)
            {
                bool writesSerializedStateModels = doc.RemoteDocument?.SupportsSerializingCustomStateModels ?? true;

                // When the document already matches the default configuration, its own models
                // already cover the profile, so no extra entries are added.
                if (writesSerializedStateModels && !IsDefaultConfiguration(doc))
                {
                    // Load the default configuration that will be applied by ApplyDefaultConfiguration later.
                    // Get some visible uitext for our state tags from it so it doesn't result in names like "BSI_Status"
                    Redline.Core.TempDocument.StateModels.ClearCustom();
                    // Committing the default script into TempDocument makes its custom models,
                    // those keyed with the "BSI_" prefix, readable with their UI text without
                    // touching the active document.
                    Redline.Core.TempDocument.StateModels.Commit(m_sDefaultScript);
                    Redline.Core.TempDocument.RefreshJavaScript(true);
                    foreach ((AStateModel, bool) profileModel in Redline.Core.TempDocument.StateModels.Where(m => m is StateModelCustom custom && custom.Key.StartsWith("BSI_")).Select(m => (m, true)))
                    {
                        if (IsVisible(profileModel.Item1))
                        {
                            ++visibleCount;
                            profileModels.Add(profileModel);
                        }
                    }
                }
            }

            // tag number counter
            int tagNumber = 1;

            foreach ((AStateModel stateModel, bool profileModel) in profileModels)
            {
                // Hidden models consume no numbers, which keeps numbering equal to the menu built
                // by Populate.
                if (!IsVisible(stateModel))
                    continue;

                foreach (string state in stateModel.States)
                {
                    if (tagNumber == pNum)
                    {
                        string uiText = stateModel.LookupUIText(state);
                        StateTagItem sti = new(stateModel.Key, state, uiText, profileModel);

                        if (annots.Count > 0)
                        {
                            try
                            {
                                // A profile model does not exist in the document yet, so the
                                // default configuration is written first and AddState can then
                                // find the model.
                                if (sti.LoadFromProfile)
                                {
                                    ApplyDefaultConfiguration(pActiveContext.Document);
                                }

                                // The batch wraps all edits under one "set state as" label; End is
                                // in finally so the batch is closed even when an annotation
                                // throws.
                                Redline.Core.BatchAnnotationManager.Begin(pActiveContext.Document, string.Format(CoreLoc.Translated.StrSetStateAs, sti.DisplayName));
                                bool firstOne = false;
                                foreach (Annotation annot in annots)
                                {
                                    // Grouped children are skipped, except measure-count
                                    // annotations, which take the state themselves.
                                    if (annot is AnnotationMarkup markupInput && (markupInput.IsGroupedChild == false || markupInput is DradeZa.Annotations.AnnotationMeasureCount))
                                    {
                                        AnnotationText nativeText = markupInput.AddState(sti.StateModel, sti.State);
                                        // A label that shows the "Status" column is re-edited,
                                        // reformatted and rebuilt so it displays the new state.
                                        if (markupInput.LabelReferencesColumn("Status"))
                                        {
                                            markupInput.Edit();
                                            markupInput.ReformatMeasure(false, false);
                                            markupInput.Rebuild();
                                        }
                                        // Analytics is sent once per batch, from the first tagged
                                        // annotation, as model.state.ARGB with the suffix "Key";
                                        // the menu path uses "Menu".
                                        if (!firstOne)
                                        {
                                            string metricDescription = $"{nativeText.StateModel}.{nativeText.State}.{nativeText.Color.ToArgb()}.Key";
                                            _analytics.EventTrack(AnalyticsCategory.TeamStateTag, metricDescription);
                                            firstOne = true;
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                Redline.Core.BatchAnnotationManager.End(pActiveContext.Document);
                            }

                            // Listeners are notified and the view refreshed only after the batch
                            // has closed.
                            this.StateChangedEvent?.Invoke(this, pActiveContext);

                            ((IRefreshView)Redline.Core).DoViewRefresh(pActiveContext.Document);
                        }
                        return;
                    }
                    else
                    {
                        // After the ninth state the counter reaches 10 and the method stops, so
                        // pNum values above 9 never match anything.
                        ++tagNumber;
                        // only 9 keyboard shortcuts
                        if (tagNumber == 10)
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The three opening handlers rebuild the collection each time the menu opens, so the
        /// entries follow the current selection and document.
        /// </summary>
        private void tsmi_DropDownOpening(object sender, EventArgs e)
        {
            System.Windows.Forms.ToolStripMenuItem tsmi = sender as System.Windows.Forms.ToolStripMenuItem;
            Populate(tsmi.DropDownItems);
        }

        private void tsddb_DropDownOpening(object sender, EventArgs e)
        {
            System.Windows.Forms.ToolStripDropDownButton tsddb = sender as System.Windows.Forms.ToolStripDropDownButton;
            Populate(tsddb.DropDownItems);
        }

        private void pContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            System.Windows.Forms.ContextMenuStrip cms = sender as System.Windows.Forms.ContextMenuStrip;
            Populate(cms.Items);
        }

        /// <summary>
        /// Clears the collection first, so the placeholder and stale entries are gone; with no
        /// active context or no selection the menu is left empty.
        /// </summary>
        public void Populate(System.Windows.Forms.ToolStripItemCollection pCollection)
        {
            pCollection.Clear();

            DocumentContext activeContext = Redline.Core.ActiveDocumentContext;
            if (activeContext == null)
                return;

            Document doc = activeContext.Document;
            List<Annotation> annots = activeContext.ActiveAnnotations;

            if (annots == null || annots.Count == 0)
                return;

            // stateQueries maps each document model key to the state to show checked. It starts at
            // the default state, or an empty string when there is none, and becomes null when the
            // selected annotations disagree. remainingModels holds the models already seen on some
            // annotation.
            HashSet<string> remainingModels = new();
            Dictionary<string, string> stateQueries = new();
            foreach (AStateModel model in doc.StateModels)
            {
                stateQueries[model.Key] = model.DefaultState ?? string.Empty;
            }

            foreach (Annotation annot in annots)
            {
                if (annot is AnnotationMarkup markup && markup.IsGroupedChild == false)
                {
                    var presentModels = new HashSet<string>();
                    if (markup.StatesLatest != null)
                    {
                        foreach (AnnotationText state in markup.StatesLatest)
                        {
                            presentModels.Add(state.StateModel);
                            // Only models known to the document count. The first annotation
                            // carrying a model records its state, and a later different state
                            // marks the model mixed; once null, it stays null.
                            if (stateQueries.TryGetValue(state.StateModel, out string existing))
                            {
                                if (remainingModels.Contains(state.StateModel))
                                {
                                    if (existing != state.State)
                                    {
                                        stateQueries[state.StateModel] = null;
                                    }
                                }
                                else
                                {
                                    remainingModels.Add(state.StateModel);
                                    stateQueries[state.StateModel] = state.State;
                                }
                            }
                        }
                    }
                    // An annotation without a model counts as being in the default state. For
                    // example, with default "None", where annotation 1 has "Open" and annotation 2
                    // has no state, the second pass finds "Open" not equal to "None" and sets
                    // null, so nothing is checked. If DefaultState is null, the initial empty
                    // string already differs and the model becomes mixed.
                    foreach (AStateModel model in doc.StateModels)
                    {
                        if (!presentModels.Contains(model.Key) && stateQueries.TryGetValue(model.Key, out string existing))
                        {
                            if (existing != model.DefaultState)
                            {
                                stateQueries[model.Key] = null;
                            }
                            if (!remainingModels.Contains(model.Key))
                            {
                                remainingModels.Add(model.Key);
                            }
                        }
                    }
                }
            }

            // Counts the document's visible models plus visible profile models; with more than
            // one, each model gets its own submenu, otherwise its states are listed flat.
            int visibleCount = GetVisibleCount(doc);

            List<(AStateModel model, bool profileModel)> profileModels = doc.StateModels.Select(m => (m, false)).ToList();

            if (HasDefaultConfiguration() && doc.StateModels.HasCustom() == false)
            {
                bool writesSerializedStateModels = doc.RemoteDocument?.SupportsSerializingCustomStateModels ?? true;

                if (writesSerializedStateModels && !IsDefaultConfiguration(doc))
                {
                    // Load the default configuration that will be applied by ApplyDefaultConfiguration later.
                    // Get some visible uitext for our state tags from it so it doesn't result in names like "BSI_Status"
                    Redline.Core.TempDocument.StateModels.ClearCustom();
                    Redline.Core.TempDocument.StateModels.Commit(m_sDefaultScript);
                    Redline.Core.TempDocument.RefreshJavaScript(true);
                    foreach ((AStateModel, bool) profileModel in Redline.Core.TempDocument.StateModels.Where(m => m is StateModelCustom custom && custom.Key.StartsWith("BSI_")).Select(m => (m, true)))
                    {
                        if (IsVisible(profileModel.Item1))
                        {
                            ++visibleCount;
                            profileModels.Add(profileModel);
                        }
                    }
                }
            }

            int tagNumber = 1;
            foreach ((AStateModel stateModel, bool profileModel) in profileModels)
            {
                if (!IsVisible(stateModel))
                    continue;

                System.Windows.Forms.ToolStripMenuItem menu = null;
                if (visibleCount > 1)
                {
                    menu = new NorraReltripMenuItem(stateModel.UIText);
                    pCollection.Add(menu);
                }

                // Profile models are not in stateQueries, so none of their states is checked.
                if (stateQueries.TryGetValue(stateModel.Key, out string queriedState) == false)
                {
                    queriedState = null;
                }

                foreach (string state in stateModel.States)
                {
                    string uiText = stateModel.LookupUIText(state);

                    System.Windows.Forms.ToolStripMenuItem tsmi =
                        new NorraReltripMenuItem(uiText);

                    if (state == queriedState)
                    {
                        tsmi.Checked = true;
                    }

                    // The Tag carries the model key, state, display text and profile flag that
                    // stateMenuItem_Click reads back.
                    tsmi.Tag = new StateTagItem(stateModel.Key, state, uiText, profileModel);
                    tsmi.Click += this.stateMenuItem_Click;
                    tsmi.Enabled = doc.DocSecurityFlags.CanComment;

                    //Insert a shortcut key code, if applicable
                    if (tagNumber < 10)
                    {
                        tsmi.ShortcutKeyDisplayString = CoreLoc.Translated.StrShift + "+" + tagNumber.ToString();
                    }

                    if (menu == null)
                    {
                        pCollection.Add(tsmi);
                    }
                    else
                    {
                        menu.DropDownItems.Add(tsmi);
                    }

                    ++tagNumber;
                }
            }
        }

        /// <summary>
        /// Applies the clicked entry's state to the current selection, in the same steps as the
        /// keyboard path, tagging analytics with "Menu".
        /// </summary>
        private void stateMenuItem_Click(object sender, EventArgs e)
        {
            StateTagItem sti = (sender as System.Windows.Forms.ToolStripMenuItem).Tag as StateTagItem;

            DocumentContext activeContext = Redline.Core.ActiveDocumentContext;
            if (activeContext == null)
                return;

            List<Annotation> annots = activeContext.ActiveAnnotations;
            if (annots.Count > 0)
            {
                try
                {
                    // Profile entries need the default configuration written into the document
                    // before the state model exists there.
                    if (sti.LoadFromProfile)
                    {
                        ApplyDefaultConfiguration(activeContext.Document);
                    }

                    // One batch covers all selected annotations; End runs in finally even when an
                    // edit throws.
                    Redline.Core.BatchAnnotationManager.Begin(activeContext.Document, string.Format(CoreLoc.Translated.StrSetStateAs, sti.DisplayName));
                    bool firstOne = false;
                    foreach (Annotation annot in annots)
                    {
                        if (annot is AnnotationMarkup markup)
                        {
                            if (markup.IsGroupedChild == false || markup is DradeZa.Annotations.AnnotationMeasureCount)
                            {
                                AnnotationText nativeText = markup.AddState(sti.StateModel, sti.State);
                                if (markup.LabelReferencesColumn("Status"))
                                {
                                    markup.Edit();
                                    markup.ReformatMeasure(false, false);
                                    markup.Rebuild();
                                }
                                if (!firstOne)
                                {
                                    string metricDescription = $"{nativeText.StateModel}.{nativeText.State}.{nativeText.Color.ToArgb()}.Menu";
                                    _analytics.EventTrack(AnalyticsCategory.TeamStateTag, metricDescription);
                                    firstOne = true;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(activeContext.Document);
                }

                // Notification and view refresh happen only when something was selected.
                this.StateChangedEvent?.Invoke(this, activeContext);

                ((IRefreshView)Redline.Core).DoViewRefresh(activeContext.Document);
            }
        }

        /// <summary>
        /// Counts visible models of the document only; ProcessFromKeyboard and Populate add the
        /// profile models themselves.
        /// </summary>
        private int GetVisibleCount(Document pDoc)
        {
            int retVal = 0;

            foreach (AStateModel model in pDoc.StateModels)
            {
                if (IsVisible(model))
                    ++retVal;
            }

            return retVal;
        }

        /// <summary>
        /// Models without an override are visible by default.
        /// </summary>
        internal bool IsVisible(AStateModel pStateModel)
        {
            if (m_oVisibleModels.TryGetValue(pStateModel.Key, out bool retVal))
                return retVal;
            else
                return true;
        }

        /// <summary>
        /// Adds or replaces an override; SaveUserSettings writes it back out.
        /// </summary>
        internal void SetVisible(string pKey, bool pVisible)
        {
            m_oVisibleModels[pKey] = pVisible;
        }

        /// <summary>
        /// Reads "Model" elements with Key and Visible attributes; Visible goes through bool.Parse,
        /// matching the "True" and "False" text that SaveUserSettings writes. "Default" holds the
        /// script as a zipped hex string of UTF-8 bytes, and when it is absent the script is reset
        /// to null.
        /// </summary>
        public void LoadUserSettings(XElement pXel)
        {
            //wipe what we already have
            m_oVisibleModels.Clear();
            IEnumerable<XElement> models = pXel.Elements("Model");
            foreach (XElement model in models)
            {
                string key = model.Attribute("Key").Value;
                bool visible = bool.Parse(model.Attribute("Visible").Value);
                m_oVisibleModels[key] = visible;
            }

            XElement xScript = pXel.Element("Default");
            if (xScript != null)
            {
                byte[] bytes = PDFUtil.ZippedHexStringToByteArray(xScript.Value);
                m_sDefaultScript = Encoding.UTF8.GetString(bytes);
            }
            else
            {
                m_sDefaultScript = null;
            }

            //the model name is just a string
            xScript = pXel.Element("DefaultModel");
            // When settings carry a default model, it replaces the cached Keg value; otherwise the
            // cached value is used, so the model name survives settings that omit it.
            if (xScript != null)
            {
                m_sDefaultModel = xScript.Value;
                //cache the value
                PDF.APreferences.Keg.DefaultStateModel = m_sDefaultModel;
            }
            else
            {
                //get the value from the cache
                m_sDefaultModel = DradeZa.APreferences.Keg.DefaultStateModel;
            }

            // The default status properties live on TempDocument's catalog: they are rebuilt from
            // XML when present and cleared otherwise.
            xScript = pXel.Element("DefaultProperties");
            if (xScript != null)
            {
                var status = Redline.Core.TempDocument.DocCatalog.CreateBSIStatus();
                status.LoadFromXml(xScript);
            }
            else
            {
                Redline.Core.TempDocument.DocCatalog.ClearBSIStatus();
            }
        }

        /// <summary>
        /// Writes the same elements LoadUserSettings reads: one "Model" per override, then
        /// "Default", "DefaultModel" and "DefaultProperties".
        /// </summary>
        public void SaveUserSettings(System.Xml.XmlWriter pXmlTextWriter)
        {
            foreach (string key in m_oVisibleModels.Keys)
            {
                bool visible = m_oVisibleModels[key];
                pXmlTextWriter.WriteStartElement("Model");
                pXmlTextWriter.WriteAttributeString("Key", key);
                pXmlTextWriter.WriteAttributeString("Visible", visible.ToString());
                pXmlTextWriter.WriteEndElement();
            }

            // An empty or null script is not written, so it loads back as null.
            if (!string.IsNullOrEmpty(m_sDefaultScript))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(m_sDefaultScript);
                string code = PDFUtil.ByteArrayToZippedHexString(bytes);
                pXmlTextWriter.WriteElementString("Default", code);
            }

            if (!string.IsNullOrEmpty(m_sDefaultModel))
            {
                pXmlTextWriter.WriteElementString("DefaultModel", m_sDefaultModel);
            }

            // The status is taken from TempDocument, where SetDefaultConfiguration and
            // LoadUserSettings keep it.
            var status = Redline.Core.TempDocument.DocCatalog.BSIStatus;
            if (status != null)
            {
                pXmlTextWriter.WriteStartElement("DefaultProperties");
                status.SaveToXml(pXmlTextWriter);
                pXmlTextWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Stores the default configuration only: the status is copied into TempDocument's catalog,
        /// or cleared when null. No open document changes until ApplyDefaultConfiguration runs.
        /// </summary>
        internal void SetDefaultConfiguration(string pScript, BSIStatus pStatus)
        {
            if (pStatus != null)
            {
                Redline.Core.TempDocument.DocCatalog.CreateBSIStatus().LoadFromExisting(pStatus);
            }
            else
            {
                Redline.Core.TempDocument.DocCatalog.ClearBSIStatus();
            }
            m_sDefaultScript = pScript;
        }

        /// <summary>
        /// Clears both halves, so HasDefaultConfiguration returns false afterwards.
        /// </summary>
        internal void ClearDefaultConfiguration()
        {
            Redline.Core.TempDocument.DocCatalog.ClearBSIStatus();
            m_sDefaultScript = null;
        }

        /// <summary>
        /// Writes the default status into a document that has none, and commits the default script
        /// when the document has no custom models. One transaction opens lazily on the first write.
        /// On an exception it is cancelled and the error reported; otherwise finally ends it.
        /// </summary>
        internal void ApplyDefaultConfiguration(Document pDoc)
        {
            bool writingToPDF = false;
            bool causedError = false;
            try
            {
                ARemoteDocument remote = pDoc.RemoteDocument;
                // Remote documents that cannot store custom state models are left unchanged.
                if (remote != null && !remote.SupportsSerializingCustomStateModels)
                    return;

                var defaultStatus = Redline.Core.TempDocument.DocCatalog.BSIStatus;
                if (defaultStatus != null && pDoc.DocCatalog.BSIStatus == null)
                {
                    writingToPDF = true;
                    pDoc.TransactionStart(CoreLoc.Translated.StrInitializeCustomStatus);
                    pDoc.DocCatalog.CreateBSIStatus().LoadFromExisting(defaultStatus);
                }

                // Returning here still runs finally, so a transaction opened for the status alone
                // is ended.
                if (string.IsNullOrEmpty(m_sDefaultScript))
                    return;

                if (!pDoc.StateModels.HasCustom())
                {
                    if (writingToPDF == false)
                    {
                        writingToPDF = true;
                        pDoc.TransactionStart(CoreLoc.Translated.StrInitializeCustomStatus);
                    }
                    // The transaction opens only if the status step did not already open it, so
                    // both writes share one transaction.
                    pDoc.StateModels.Commit(m_sDefaultScript);
                    pDoc.RefreshJavaScript(true);
                }
            }
            catch (Exception ex)
            {
                causedError = true;
                if (writingToPDF)
                {
                    pDoc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                }
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                if (writingToPDF && !causedError)
                {
                    pDoc.TransactionEnd();
                }
            }
        }

        /// <summary>
        /// Both statuses must be present and equal, or both absent, before the scripts are
        /// compared. When both are absent and no default script exists, there is nothing to match,
        /// so the result is false. For example, with both statuses null, default script "X" and
        /// document script "X", the result is true.
        /// </summary>
        internal bool IsDefaultConfiguration(Document pDoc)
        {
            BSIStatus defaultStatus = Redline.Core.TempDocument.DocCatalog.BSIStatus;
            BSIStatus docStatus = pDoc.DocCatalog.BSIStatus;
            bool matching = false;

            if (defaultStatus != null && docStatus != null)
            {
                if (defaultStatus.Equals(docStatus) == false)
                {
                    return false;
                }
                matching = true;
            }
            else if (defaultStatus != null && docStatus == null)
            {
                return false;
            }
            else if (defaultStatus == null && docStatus != null)
            {
                return false;
            }

            //If the properties match, we still need to check remaining constraints.
            //No point in checking JavaScript if the status default is null and the script is null or empty

            if (!matching && string.IsNullOrEmpty(m_sDefaultScript))
                return false;

            //Otherwise, find the state model script. Compare the scripts.
            Dictionary<string, PDF.Actions.ActionJavaScript> scripts = pDoc.DocCatalog.GetDocumentJavaScriptCode();
            // A document without JavaScript matches only when the default script is null or empty.
            if (scripts == null)
                return string.IsNullOrEmpty(m_sDefaultScript); //in this case, if the default is just empty or null, then it's a match

            if (scripts.TryGetValue("BSI_StateModels", out PDF.Actions.ActionJavaScript js))
            {
                // The script text must be equal exactly; any whitespace difference means no match.
                return js.Code.Script == m_sDefaultScript;
            }
            else
            {
                return string.IsNullOrEmpty(m_sDefaultScript);
            }
        }

        /// <summary>
        /// True when either half of the default configuration, status or script, is set.
        /// </summary>
        internal bool HasDefaultConfiguration()
        {
            if (Redline.Core.TempDocument.DocCatalog.BSIStatus != null)
                return true;

            if (!string.IsNullOrEmpty(m_sDefaultScript))
                return true;

            return false;
        }

        /// <summary>
        /// Immutable data for one state entry. LoadFromProfile is true for models that come from
        /// the default configuration on TempDocument, which must be written into the document
        /// before the state is added.
        /// </summary>
        private class StateTagItem
        {
            public StateTagItem(string pStateModel, string pState, string pDisplayName, bool pFromProfile = false)
            {
                this.StateModel = pStateModel;
                this.State = pState;
                this.DisplayName = pDisplayName;
                this.LoadFromProfile = pFromProfile;
            }

            public string StateModel { get; private set; }
            public string State { get; private set; }
            public string DisplayName { get; private set; }
            public bool LoadFromProfile { get; private set; }
        }

        #endregion

    }
}
