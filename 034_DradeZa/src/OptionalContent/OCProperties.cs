/*
 * Manages a document's optional content: the set of content groups and the default and alternate
 * configurations that decide which groups are visible. Parse reads the groups, the default
 * configuration and the alternate configurations from the underlying dictionary, then applies the
 * default. Rebuild goes the other way and writes the in-memory groups and configurations back into
 * the dictionary. Mutating operations raise the document collection's before-changed and changed
 * notifications around their state changes. When the owning document is a PhantomDocument, most
 * public members forward to the real document's OCProperties, so every phantom shares one set of
 * groups and one active configuration.
 */
using DradeZa.PDFTypes;
using DradeZa.Util;
using System;
using System.Collections.Generic;

namespace DradeZa.OptionalContent
{
    /// <summary>
    /// Defines the visibility state of content groups.
    /// </summary>
    public class OCProperties
    {
        #region Constants
        /// <summary>
        /// Dictionary key for OCGs.
        /// </summary>
        private const string KEY_OCGS = "OCGs";

        /// <summary>
        /// Dictionary key for the default configuration.
        /// </summary>
        private const string KEY_D = "D";

        /// <summary>
        /// Dictionary key for alternate configurations.
        /// </summary>
        private const string KEY_CONFIGS = "Configs";
        #endregion

        #region Data
        /// <summary>
        /// The document containing this OC properties.
        /// </summary>
        private Document m_oDoc;

        /// <summary>
        /// The underlying dictionary of this instance.
        /// </summary>
        private PDFDictionary m_oDict;

        /// <summary>
        /// All the available OCGroups for rendering.
        /// </summary>
        private Dictionary<PDFXRefPtr, OCGroup> m_oOCGs;

        /// <summary>
        /// The default configuration. Also indicates the visibility state
        /// of the Groups Array.
        /// </summary>
        private OCConfiguration m_oDefault;

        /// <summary>
        /// Alternate configurations to the default.
        /// </summary>
        private List<OCConfiguration> m_oConfigs;

        /// <summary>
        /// If there are alternate configurations, this indicates which alternate
        /// configuration is actually being used to determine the visibility state
        /// of Groups Array.
        /// </summary>
        private OCConfiguration m_oActiveConfiguration;

        /// <summary>
        /// The OCOverride, to display or hide all OCGroups.
        /// </summary>
        private OCOverrideEnum m_eOverride;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates OCProperties with an underlying dictionary.
        /// </summary>
        /// <param name="pDoc">The document.</param>
        /// <param name="pDict">The OCProperties dictionary.</param>
        internal OCProperties(Document pDoc, PDFDictionary pDict)
        {
            // Nothing is parsed here: the default and active configurations stay null until Parse
            // runs, so a caller must call Parse before using configurations.
            m_oDoc = pDoc;
            m_oDict = pDict;

            m_oOCGs = new Dictionary<PDFXRefPtr, OCGroup>();
            m_oConfigs = new List<OCConfiguration>();
            m_eOverride = OCOverrideEnum.None;

            // The handler passes scale changes to the active configuration, so this subscription
            // assumes Parse or Rebuild has already set one.
            m_oDoc.OnScaleChanged += m_oDoc_OnScaleChanged;
        }

        /// <summary>
        /// Creates OCProperties without an underlying dictionary.
        /// </summary>
        /// <param name="pDoc">The document.</param>
        internal OCProperties(Document pDoc)
        {
            m_oDoc = pDoc;
            m_oDict = null;

            // Init both.
            m_oOCGs = new Dictionary<PDFXRefPtr, OCGroup>();
            m_oConfigs = new List<OCConfiguration>();

            m_oDoc.OnScaleChanged += m_oDoc_OnScaleChanged;

            // With no dictionary, Rebuild creates a new one, creates a default configuration,
            // makes it active and adds the dictionary to the document, leaving this instance ready
            // for use.
            Rebuild();
        }
        #endregion

        #region Parsing
        /// <summary>
        /// Replaces the groups and configurations held in memory with those read from m_oDict, then
        /// makes the default configuration active.
        /// </summary>
        internal void Parse()
        {
            // Parse the array into groups.
            m_oOCGs.Clear();
            // The OCGs entry may be a reference or inline, so it is resolved through the document
            // first; any other type leaves the group map empty.
            PDFArray oOCGs = m_oDoc.GetXRefItem(m_oDict[KEY_OCGS]) as PDFArray;
            if (oOCGs != null)
            {
                foreach (PDFObject oObj in oOCGs)
                {
                    PDFXRefPtr oPtr = oObj as PDFXRefPtr;
                    // Only indirect entries become groups, because the group map is keyed by
                    // reference. Inline dictionaries and references that do not resolve to a
                    // dictionary are skipped.
                    if (oPtr != null)
                    {
                        PDFDictionary oOCG = m_oDoc.GetXRefItem(oPtr) as PDFDictionary;
                        if (oOCG != null)
                        {
                            m_oOCGs[oPtr] = new OCGroup(this, m_oDoc, oOCG);
                        }
                    }
                }
            }

            PDFDictionary oDefaults = m_oDoc.GetXRefItem(m_oDict[KEY_D]) as PDFDictionary;
            // A missing or malformed D entry is replaced by an empty dictionary, so a default
            // configuration always exists after parsing.
            if (oDefaults == null)
            {
                oDefaults = new PDFDictionary();
            }
            m_oDefault = new OCConfiguration(this, m_oDoc, oDefaults);

            // Parse additional configurations
            m_oConfigs.Clear();
            PDFArray oConfigs = m_oDoc.GetXRefItem(m_oDict[KEY_CONFIGS]) as PDFArray;
            if (oConfigs != null)
            {
                foreach (PDFObject oObj in oConfigs)
                {
                    // Alternate configurations may be references or inline dictionaries, and
                    // entries that are not dictionaries are dropped.
                    PDFDictionary oConfigDic = m_oDoc.GetXRefItem(oObj) as PDFDictionary;
                    if (oConfigDic != null)
                    {
                        m_oConfigs.Add(new OCConfiguration(this, m_oDoc, oConfigDic));
                    }
                }
            }

            // Whatever alternates exist, the default is the active configuration once parsing
            // finishes.
            ApplyConfiguration(m_oDefault);
        }

        /// <summary>
        /// Marks the storage that holds m_oDict as edited before it is changed. A dictionary with
        /// its own reference is edited directly; an inline one lives inside the catalog, so the
        /// catalog is edited instead. It does nothing when there is no dictionary.
        /// </summary>
        private void Edit()
        {
            if (m_oDict != null)
            {
                if (m_oDict.PDFXRefPtr != null)
                {
                    m_oDoc.Edit(m_oDict.PDFXRefPtr);
                }
                else
                {
                    m_oDoc.Edit(m_oDoc.DocCatalog.PDFXRefPtr);
                }
            }
        }

        /// <summary>
        /// Writes the in-memory state back into m_oDict, and rebuilds each group and configuration
        /// first so their dictionaries are current.
        /// </summary>
        public void Rebuild()
        {
            bool oNew = m_oDict == null;
            if (oNew)
            {
                m_oDict = new PDFDictionary();
            }
            else
            {
                Edit();
            }

            // The OCGs array is regenerated from the map on every call, in the map's enumeration
            // order, and holds one reference per group.
            PDFArray oArr = new PDFArray();
            foreach (OCGroup oGroup in m_oOCGs.Values)
            {
                oGroup.Rebuild();
                oArr.Add(oGroup.Dict.PDFXRefPtr);
            }
            m_oDict[KEY_OCGS] = oArr;

            // Normally Parse or the dictionary-less constructor has already created the default;
            // this branch covers Rebuild being called before either.
            if (m_oDefault == null)
            {
                // This shouldn't ever happen, but just in case
                // let's create a default configuration
                m_oDefault = new OCConfiguration(this, m_oDoc);
                // and make it the active configuration
                m_oActiveConfiguration = m_oDefault;
            }
            m_oDefault.Rebuild();
            PDFDictionary oDefault = m_oDefault.Dict;
            // A configuration with its own reference is stored by reference, otherwise it is
            // embedded inline. The same rule is used for alternates below.
            if (oDefault.PDFXRefPtr != null)
            {
                m_oDict[KEY_D] = oDefault.PDFXRefPtr;
            }
            else
            {
                m_oDict[KEY_D] = oDefault;
            }

            if (m_oConfigs.Count > 0)
            {
                PDFArray oAlts = new PDFArray();
                foreach (OCConfiguration oConfig in m_oConfigs)
                {
                    oConfig.Rebuild();
                    PDFDictionary oD = oConfig.Dict;

                    if (oD.PDFXRefPtr != null)
                    {
                        oAlts.Add(oD.PDFXRefPtr);
                    }
                    else
                    {
                        oAlts.Add(oD);
                    }
                }

                m_oDict[KEY_CONFIGS] = oAlts;
            }
            else
            {
                // An empty alternate list removes the Configs key rather than writing an empty
                // array.
                m_oDict.Remove(KEY_CONFIGS);
            }

            if (oNew)
            {
                // A newly created dictionary is registered with the document only after it has
                // been fully populated.
                m_oDoc.Add(m_oDict);
            }
        }
        #endregion

        #region Configurations
        /// <summary>
        /// Makes pConfiguration active and pushes its state to every known group, bracketed by
        /// before-changed and full-refresh notifications so listeners see one change.
        /// </summary>
        public void ApplyConfiguration(OCConfiguration pConfiguration)
        {
            // On a phantom, the call goes to the real document and nothing on this instance
            // changes.
            PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
            if (oPhantomDoc != null)
            {
                oPhantomDoc.RealDocument.DocCatalog.OCProperties.ApplyConfiguration(pConfiguration);
                return;
            }

            // Make sure we notify
            m_oDoc.Documents.DoOptionalContentBeforeChanged(m_oDoc);
            // This is set before groups are updated, so later SetOCGroupState and scale handling
            // act on the new configuration.
            m_oActiveConfiguration = pConfiguration;
            foreach (OCGroup oGroup in m_oOCGs.Values)
            {
                pConfiguration.ApplyGroupState(oGroup);
            }

            m_oDoc.Documents.DoOptionalContentChanged(m_oDoc, OCChangedModeEnum.FullRefresh);
        }

        /// <summary>
        /// Persists a configuration's state into its dictionary and then regenerates that
        /// dictionary.
        /// </summary>
        public void SaveConfiguration(OCConfiguration pConfiguration)
        {
            PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
            if (oPhantomDoc != null)
            {
                oPhantomDoc.RealDocument.DocCatalog.OCProperties.SaveConfiguration(pConfiguration);
                return;
            }

            // If this config is new, we need to make sure the doc is in a state
            // where we can edit it.
            PDFDictionary oDic = pConfiguration.Dict;
            // A configuration without its own reference is stored inline in m_oDict, so that
            // dictionary's storage must be marked edited first.
            if (oDic != null && oDic.PDFXRefPtr == null)
            {
                Edit();
            }

            // Save comes before Rebuild, so the rebuilt dictionary reflects the saved state.
            pConfiguration.Save();
            pConfiguration.Rebuild();
        }

        /// <summary>
        /// Creates an alternate configuration from a clone of the active one, so the new
        /// configuration starts with the current visibility, and makes it part of the document. The
        /// active configuration must be set.
        /// </summary>
        public OCConfiguration CreateConfiguration(string pName)
        {
            PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
            if (oPhantomDoc != null)
            {
                return oPhantomDoc.RealDocument.DocCatalog.OCProperties.CreateConfiguration(pName);
            }
            // Clone and save the active configuration as a new config
            OCConfiguration oOCConfig = m_oActiveConfiguration.Clone();
            // Names are not checked, so two configurations can share a name.
            oOCConfig.Name = pName;
            m_oConfigs.Add(oOCConfig);
            oOCConfig.Save();
            // This needs to rebuild so the underlying arrays can be
            // edited
            Rebuild();
            // The full Rebuild adds the new configuration to the Configs array; without it, the
            // configuration would exist only in memory.
            return oOCConfig;
        }

        /// <summary>
        /// Removes an alternate configuration. The default cannot be removed, and configurations
        /// not in the list are ignored.
        /// </summary>
        public void DeleteConfiguration(OCConfiguration pConfiguration)
        {
            PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
            if (oPhantomDoc != null)
            {
                oPhantomDoc.RealDocument.DocCatalog.OCProperties.DeleteConfiguration(pConfiguration);
                return;
            }

            if (pConfiguration == m_oDefault)
            {
                return;
            }

            if (m_oConfigs.Contains(pConfiguration))
            {
                // The default is applied before removal, so the active configuration never refers
                // to a deleted entry. The switch happens even when the deleted configuration was
                // not the active one.
                ApplyConfiguration(m_oDefault);
                m_oConfigs.Remove(pConfiguration);
                Rebuild();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Resolves to the real document when this instance belongs to a phantom.
        /// </summary>
        public Document Document
        {
            get
            {
                PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
                if (oPhantomDoc != null)
                {
                    return oPhantomDoc.RealDocument.DocCatalog.OCProperties.m_oDoc;
                }
                return m_oDoc;
            }
        }

        /// <summary>
        /// The configuration currently applied.
        /// </summary>
        public OCConfiguration ActiveConfiguration
        {
            get
            {
                PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
                if (oPhantomDoc != null)
                {
                    return oPhantomDoc.RealDocument.DocCatalog.OCProperties.m_oActiveConfiguration;
                }
                return m_oActiveConfiguration;
            }
        }

        /// <summary>
        /// The default configuration.
        /// </summary>
        public OCConfiguration DefaultConfiguration
        {
            get
            {
                PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
                if (oPhantomDoc != null)
                {
                    return oPhantomDoc.RealDocument.DocCatalog.OCProperties.m_oDefault;
                }
                return m_oDefault;
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so changes by callers bypass Rebuild until it
        /// is next called.
        /// </summary>
        public List<OCConfiguration> AlternateConfigurations
        {
            get
            {
                PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
                if (oPhantomDoc != null)
                {
                    return oPhantomDoc.RealDocument.DocCatalog.OCProperties.m_oConfigs;
                }
                return m_oConfigs;
            }
        }

        internal PDFDictionary Dict
        {
            get { return m_oDict; }
        }

        /// <summary>
        /// True only when the active configuration has an order tree with at least one child. Any
        /// missing piece along the way yields false.
        /// </summary>
        public bool ShowLayerWarning
        {
            get
            {
                if (m_oActiveConfiguration != null)
                {
                    OCOrder oOrder = m_oActiveConfiguration.Order;
                    if (oOrder != null)
                    {
                        List<OCOrder> oChildren = oOrder.Children;
                        if (oChildren != null)
                        {
                            return oChildren.Count > 0;
                        }
                    }
                }

                return false;
            }
        }
        #endregion
        #region OCGroup Management
        public List<OCGroup> GetOCGroups()
        {
            PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
            if (oPhantomDoc != null)
            {
                return oPhantomDoc.RealDocument.DocCatalog.OCProperties.GetOCGroups();
            }
            // A new list is returned, so callers can modify it without affecting the group map.
            return new List<OCGroup>(m_oOCGs.Values);
        }

        /// <summary>
        /// Builds a reference from an object number, with generation 0, and uses it to look up a
        /// group. A null ID yields null.
        /// </summary>
        public IOCGroup LookupOCGroup(int? pID)
        {
            if (!pID.HasValue)
            {
                return null;
            }
            // We always use a generational ID of 0 for OCs.
            PDFXRefPtr oPtr = new PDFXRefPtr(pID.Value, 0);
            // This only finds a stored group if the constructed reference compares equal to a key
            // added by Parse or CreateOCGroup.
            return LookupOCGroup(oPtr);
        }

        /// <summary>
        /// Looks up a group by reference, first in the map and then by loading it straight from the
        /// document.
        /// </summary>
        internal IOCGroup LookupOCGroup(PDFXRefPtr pPDFXRefPtr)
        {
            if (pPDFXRefPtr == null)
            {
                return null;
            }
            
            PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
            if (oPhantomDoc != null)
            {
                return oPhantomDoc.RealDocument.DocCatalog.OCProperties.LookupOCGroup(pPDFXRefPtr);
            }

            OCGroup oGroup = null;
            // A hit here returns the shared group instance, whose state follows configuration
            // changes.
            if (m_oOCGs.TryGetValue(pPDFXRefPtr, out oGroup))
            {
                return oGroup;
            }
            // It's possible that m_oOCGs hasn't been filled up yet.
            // in that case, let's load it from the ptr, but not
            // add it to our dic.
            PDFDictionary oDic = m_oDoc.GetXRefItem(pPDFXRefPtr) as PDFDictionary;
            // A fallback object is built through OCMembership.ParseData and is not cached, so
            // repeated lookups return separate objects.
            if (oDic != null)
            {
                return OCMembership.ParseData(this, m_oDoc, oDic);
            }
            return null;
        }

        /// <summary>
        /// Gets the OCGroup by name.
        /// </summary>
        /// <param name="pName"></param>
        /// <returns></returns>
        public OCGroup LookupOCGroup(string pName)
        {
            PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
            if (oPhantomDoc != null)
            {
                return oPhantomDoc.RealDocument.DocCatalog.OCProperties.LookupOCGroup(pName);
            }

            // The search is linear and returns the first name match in map order; names are not
            // unique.
            foreach (OCGroup oOCGroup in m_oOCGs.Values)
            {
                if (oOCGroup.Name == pName)
                {
                    return oOCGroup;
                }
            }

            return null;
        }

        /// <summary>
        /// Create a new OCGroup in the document.
        /// </summary>
        /// <param name="pName">The layer name for the group.</param>
        /// <param name="pAddToOrder">Whether to add this OCGroup to the order array or not.</param>
        /// <param name="pOn">The visibility of the group.</param>
        /// <param name="pLocked">Whether the layer is locked or not.</param>
        /// <param name="pLookupExisting">If true, the returned OCGroup created will be a pre-existing
        /// one with the same name if one exists. Otherwise a new OCGroup is created.</param>
        /// <returns>The OCGroup added. Note that this may be an existing OCGroup if pLookupExisting
        /// is set.</returns>
        /// <see cref="OCGroup"/>
        public OCGroup CreateOCGroup(string pName, bool pAddToOrder, bool pOn, bool pLocked, bool pLookupExisting)
        {
            PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
            if (oPhantomDoc != null)
            {
                return oPhantomDoc.RealDocument.DocCatalog.OCProperties.CreateOCGroup(pName, pAddToOrder, pOn, pLocked, pLookupExisting);
            }

            // With pLookupExisting, the first group whose name matches is returned unchanged, and
            // pAddToOrder, pOn and pLocked are ignored for it.
            if (pLookupExisting)
            {
                foreach (OCGroup oOCGroup in m_oOCGs.Values)
                {
                    if (oOCGroup.Name == pName)
                    {
                        return oOCGroup;
                    }
                }
            }

            // The new group is keyed by its own reference. Add throws if that key is already
            // present.
            OCGroup oGroup = new OCGroup(this, m_oDoc, pName);
            m_oOCGs.Add(oGroup.Dict.PDFXRefPtr, oGroup);
            m_oDefault.AddOCGroup(oGroup, pAddToOrder, pOn, pLocked);
            if (m_oConfigs != null)
            {
                foreach (OCConfiguration oOCConfig in m_oConfigs)
                {
                    // An alternate that shares the default's Order object gets the group added to
                    // its order only through the default, which prevents the same entry being
                    // inserted twice.
                    oOCConfig.AddOCGroup(
                        oGroup,
                        oOCConfig.Order != m_oDefault.Order && pAddToOrder,
                        pOn,
                        pLocked);
                }
            }

            // The group's current state is set directly, independent of which configuration is
            // active.
            oGroup.SetOnState(pOn);

            // Rebuild writes the new group into the OCGs array before listeners are told content
            // was added.
            Rebuild();

            m_oDoc.Documents.DoOptionalContentAdded(m_oDoc);
            return oGroup;
        }

        /// <summary>
        /// Replaces this instance's dictionary with a deep copy of another's, including every
        /// indirect object it reaches, then re-parses.
        /// </summary>
        public void LoadFromExisting(OCProperties pExisting)
        {
            Edit();
            // Edit runs before clearing, so the change is recorded against the right storage.
            m_oDict.Clear();
            foreach (string oKey in pExisting.m_oDict.GetKeys())
            {
                m_oDict[oKey] = pExisting.m_oDict[oKey].Clone();
            }

            Dictionary<PDFXRefPtr, PDFObject> oPtrMap =
                new Dictionary<PDFXRefPtr, PDFObject>();

            // Collects every referenced object reachable from the copied dictionary, as resolved
            // in the source document, without following page objects.
            PDFObject.GetPtrBasedObjects(pExisting.Document, m_oDict, oPtrMap, pIncludePageObj: false);

            // The loop enumerates a copy of the keys because it rewrites the map's values. Each
            // old reference ends up mapped to a new entry in this document.
            foreach (PDFXRefPtr oPtr in new List<PDFXRefPtr>(oPtrMap.Keys))
            {
                PDFObject oObj = oPtrMap[oPtr];
                if (oObj != null)
                {
                    oObj = oObj.Clone();
                }
                else
                {
                    // An unresolved reference still gets a new entry, holding a null object, so
                    // every old reference has a target when remapping.
                    oObj = PDFNull.PDF_NULL;
                }
                PDFXRef oXRef = m_oDoc.Add(oObj);
                oPtrMap[oPtr] = oXRef;
            }

            // Pointers are rewritten in the top dictionary and in each copied object, so nested
            // references also point into this document instead of the source.
            PDFObject.RemapPointers(oPtrMap, m_oDict);
            foreach (PDFObject oNewXRef in oPtrMap.Values)
            {
                PDFObject oNewObj = ((PDFXRef)oNewXRef).GetObject();

                PDFObject.RemapPointers(oPtrMap, oNewObj);
            }
            Parse();
        }
        #endregion
        #region Helpers
        /// <summary>
        /// Sets the state of the specified OCG.
        /// </summary>
        /// <param name="pOCGroup">The OCG.</param>
        /// <param name="pOn">The new state.</param>
        public void SetOCGroupState(OCGroup pOCGroup, bool pOn)
        {
            PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
            if (oPhantomDoc != null)
            {
                oPhantomDoc.RealDocument.DocCatalog.OCProperties.SetOCGroupState(pOCGroup, pOn);
                return;
            }

            // Nothing happens, and no notification is raised, when the group already has the
            // requested state. Only the active configuration is changed.
            if (pOCGroup.On != pOn)
            {
                m_oDoc.Documents.DoOptionalContentBeforeChanged(m_oDoc);
                m_oActiveConfiguration.SetOCGroupState(pOCGroup, pOn);
                m_oDoc.Documents.DoOptionalContentChanged(m_oDoc, OCChangedModeEnum.FullRefresh);
            }
        }

        /// <summary>
        /// Sets several groups at once. For example, with three groups of which two differ from
        /// pOn, before-changed is raised twice and changed once.
        /// </summary>
        public void SetOCGroupState(List<OCGroup> pOCGroups, bool pOn)
        {
            PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
            if (oPhantomDoc != null)
            {
                oPhantomDoc.RealDocument.DocCatalog.OCProperties.SetOCGroupState(pOCGroups, pOn);
                return;
            }

            bool oAnyUpdated = false;
            foreach (OCGroup oGroup in pOCGroups)
            {
                if (oGroup.On != pOn)
                {
                    m_oDoc.Documents.DoOptionalContentBeforeChanged(m_oDoc);
                    m_oActiveConfiguration.SetOCGroupState(oGroup, pOn);

                    oAnyUpdated = true;
                }
            }

            if (oAnyUpdated)
            {
                m_oDoc.Documents.DoOptionalContentChanged(m_oDoc, OCChangedModeEnum.FullRefresh);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// The visibility state of the content groups.
        /// </summary>
        public OCOverrideEnum Override
        {
            get { return m_eOverride; }
            set
            {
                // Setting the value it already has raises no notifications.
                if (m_eOverride != value)
                {
                    m_oDoc.Documents.DoOptionalContentBeforeChanged(m_oDoc);
                    m_eOverride = value;

                    // All is applied to each group individually. Any other value first resets each
                    // group to None, and a value other than None is then handed to the active
                    // configuration.
                    if (m_eOverride == OCOverrideEnum.All)
                    {
                        foreach (OCGroup oOCG in m_oOCGs.Values)
                        {
                            oOCG.SetOverride(OCOverrideEnum.All);
                        }
                    }
                    else
                    {
                        foreach (OCGroup oOCG in m_oOCGs.Values)
                        {
                            oOCG.SetOverride(OCOverrideEnum.None);
                        }

                        if (m_eOverride != OCOverrideEnum.None)
                        {
                            m_oActiveConfiguration.SetOverride(m_eOverride);
                        }
                    }
                    m_oDoc.Documents.DoOptionalContentChanged(m_oDoc, OCChangedModeEnum.FullRefresh);
                }
            }
        }

        /// <summary>
        /// Updates the visibility of OCGroups with a DisplayZoom field in their
        /// usage dictionary.
        /// </summary>
        /// <param name="pDocument"></param>
        /// <param name="pScale"></param>
        private void m_oDoc_OnScaleChanged(Document pDocument, float pScale)
        {
            // Scale changes raised for other documents are ignored.
            if (pDocument == m_oDoc)
            {
                m_oActiveConfiguration.TryProcessScaleChanged(pScale);
            }
        }
        #endregion
        #region Static Helpers
        /// <summary>
        /// Interprets an intent object, which may be an array of names or
        /// a name, and returns an OCIntentEnum.
        /// </summary>
        /// <param name="pObj">The PDF object to parse.</param>
        /// <returns></returns>
        internal static OCIntentEnum ParseIntent(PDFObject pObj)
        {
            OCIntentEnum eIntent = OCIntentEnum.View;
            if (pObj is PDFName)
            {
                switch ((pObj as PDFName).Value)
                {
                    case "View":
                        eIntent = OCIntentEnum.View;
                        break;
                    case "Design":
                        eIntent = OCIntentEnum.Design;
                        break;
                    case "All":
                        eIntent = OCIntentEnum.All;
                        break;
                }
            }
            else if (pObj is PDFArray)
            {
                PDFArray oArr = pObj as PDFArray;
                // An array starts with no flags and ORs them together, so [View, Design] gives
                // View|Design.
                eIntent = OCIntentEnum.None;
                foreach (PDFObject oIntent in oArr)
                {
                    PDFName oIntentName = oIntent as PDFName;
                    if (oIntentName != null)
                    {
                        switch (oIntentName.Value)
                        {
                            case "View":
                                eIntent |= OCIntentEnum.View;
                                break;
                            case "Design":
                                eIntent |= OCIntentEnum.Design;
                                break;
                            case "All":
                                // All replaces earlier flags, but names after it are still ORed
                                // in.
                                eIntent = OCIntentEnum.All;
                                break;
                        }
                    }
                }

                // Default if an array for whatever reason doesn't
                // contain a valid intent
                if (eIntent == OCIntentEnum.None)
                {
                    // An empty array, or one with no recognised names, falls back to View,
                    // matching the single-name default.
                    eIntent = OCIntentEnum.View;
                }
            }
            return eIntent;
        }
        #endregion

        /// <summary>
        /// Creates an unparsed instance for another document; the caller must call Parse on it.
        /// </summary>
        internal OCProperties Clone(Document pNewDoc, PDFDictionary pDic)
        {
            return new OCProperties(pNewDoc, pDic);
        }

        /// <summary>
        /// Removes the given groups from every configuration and then from the group map, rebuilds,
        /// and raises a Delete notification.
        /// </summary>
        internal void DeleteOCGroups(HashSet<OCGroup> pOCGroups)
        {
            try
            {
                PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
                if (oPhantomDoc != null)
                {
                    oPhantomDoc.RealDocument.DocCatalog.OCProperties.DeleteOCGroups(pOCGroups);
                    return;
                }


                // The configurations are updated before the map, so no configuration is left
                // holding a group that is no longer in the OCGs array.
                if (m_oDefault != null)
                {
                    m_oDefault.RemoveOCGroups(pOCGroups);
                }

                if (m_oConfigs != null)
                {
                    foreach (OCConfiguration oConfig in m_oConfigs)
                    {
                        oConfig.RemoveOCGroups(pOCGroups);
                    }
                }

                foreach (OCGroup oGroup in pOCGroups)
                {
                    // Groups not in the map are skipped.
                    if (m_oOCGs.ContainsKey(oGroup.Dict.PDFXRefPtr))
                    {
                        m_oOCGs.Remove(oGroup.Dict.PDFXRefPtr);
                    }
                }

                Rebuild();
                m_oDoc.Documents.DoOptionalContentChanged(m_oDoc, OCChangedModeEnum.Delete);
            }
            catch (Exception oEx)
            {
                // Exceptions are reported and not rethrown, so a failure can leave the removal
                // part-way done.
                PDFUtil.Report.Err(oEx);
            }
        }

        /// <summary>
        /// Removes the given order entries from the default and each alternate configuration, then
        /// rebuilds and raises a Delete notification. The groups themselves remain.
        /// </summary>
        internal void DeleteOCOrders(HashSet<OCOrder> pOCOrders)
        {

            try
            {
                PhantomDocument oPhantomDoc = m_oDoc as PhantomDocument;
                if (oPhantomDoc != null)
                {
                    oPhantomDoc.RealDocument.DocCatalog.OCProperties.DeleteOCOrders(pOCOrders);
                    return;
                }


                if (m_oDefault != null)
                {
                    m_oDefault.RemoveOCOrders(pOCOrders);
                }

                if (m_oConfigs != null)
                {
                    foreach (OCConfiguration oConfig in m_oConfigs)
                    {
                        oConfig.RemoveOCOrders(pOCOrders);
                    }
                }

                // Rebuild writes the pruned configurations back before listeners are notified.
                Rebuild();
                m_oDoc.Documents.DoOptionalContentChanged(m_oDoc, OCChangedModeEnum.Delete);
            }
            catch (Exception oEx)
            {
                // As with group deletion, errors are reported and not rethrown.
                PDFUtil.Report.Err(oEx);
            }

        }
    }
}
