using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using System;
using System.Collections.Generic;

namespace DradeZa.OptionalContent
{
    /// <summary>
    /// Properties dictionary which contains all Optional Content attributes.
    /// </summary>
	public class OCProperties
	{
        #region Private Members

        /// <summary>
        /// Every public member that can be called on a temp remote document forwards to the
        /// OCProperties of its real remote document. Groups, configurations and states therefore
        /// live only on the real document, and both copies see the same data.
        /// </summary>
        private Document                                m_Document                  =   null;
        private PDFDictionary                           m_PDFOCProperties           =   null;
        private Dictionary<PDFXRefPtr, OCGroup>         m_OCGroups                  =   null;
        private OCConfiguration                         m_Default                   =   null;
        private List<OCConfiguration>                   m_Alternates                =   null;
        private OCConfiguration                         m_Active                    =   null;

        // Local overrides so that tool's can isolate/ignore layers without changing any document state
        private OCOverrideEnum                          m_Override                  =   OCOverrideEnum.None;

        #endregion
        #region Constructors

        /// <summary>
        /// OCProperities Constructor -- used internally
        /// </summary>
        /// <param name="pDoc">Document object</param>
        /// <param name="pDict">OCProperties PDFDictionary</param>
        internal OCProperties(Document pDoc, PDFDictionary pDict)
        {
            // This constructor does not call Build. The caller must call Build before m_Default or
            // m_Active is used.
            m_Document  =   pDoc;
            m_PDFOCProperties = pDict;
            m_OCGroups = new Dictionary<PDFXRefPtr, OCGroup>();
            m_Alternates = new List<OCConfiguration>();

            m_Override = OCOverrideEnum.None;

            // Scale changes from every document reach this handler, and doc_OnScaleChanged passes
            // on only those raised by this document.
            m_Document.OnScaleChanged += doc_OnScaleChanged;
        }

        /// <summary>
        /// OCProperities Constructor -- used internally
        /// </summary>
        /// <param name="pDoc">Document object</param>
        internal OCProperties(Document pDoc)
        {
            // This constructor starts with no properties dictionary. The Rebuild call below
            // creates the dictionary, creates the default configuration, makes it active and
            // registers the dictionary with the document.
            m_Document = pDoc;
            m_PDFOCProperties = null;
            m_OCGroups = new Dictionary<PDFXRefPtr, OCGroup>();
            m_Alternates = new List<OCConfiguration>();

            m_Document.OnScaleChanged += doc_OnScaleChanged;

            Rebuild();
        }

        #endregion
        #region Build

        /// <summary>
        /// Builds the full OCProperties (used internally)
        /// </summary>
        internal void Build()
        {
            // Groups are keyed by their indirect reference. Clearing first stops a repeated Build
            // from keeping groups that are no longer listed.
            m_OCGroups.Clear();

            // Handle OCGs intrinsic list
            PDFArray oOCGs = m_Document.TryGetDirectObject(m_PDFOCProperties["OCGs"]) as PDFArray;
            if (oOCGs != null)
            {
                foreach (PDFObject obj in oOCGs)
                {
                    // Each OCG may may be indirect since the page may have specific layers
                    PDFXRefPtr oOCRef = obj as PDFXRefPtr;
                    // Only referenced entries are kept, because the reference is the dictionary
                    // key. Direct dictionaries and references that do not resolve to a dictionary
                    // are skipped.
                    if (oOCRef != null)
                    {
                        PDFDictionary oOCDict = m_Document.GetDirectObject(oOCRef) as PDFDictionary;
                        if (oOCDict != null)
                        {
                            // Create the OCG
                            m_OCGroups[oOCRef] = new OCGroup(this, m_Document, oOCDict);
                        }
                    }
                }
            }

            // Create the default configuration.
	        PDFDictionary oOCDict2 = m_Document.TryGetDirectObject(m_PDFOCProperties["D"]) as PDFDictionary;
            // A missing or malformed D entry becomes an empty configuration, so m_Default is never
            // null after Build.
            if (oOCDict2 == null)
            {
                oOCDict2 = new PDFDictionary();
            }

            m_Default = new OCConfiguration(this, m_Document, oOCDict2);

            // Handle Alternates list
            m_Alternates.Clear();
            // Entries in Configs that are not dictionaries are dropped without notice.
            PDFArray oAlternates = m_Document.TryGetDirectObject(m_PDFOCProperties["Configs"]) as PDFArray;
            if (oAlternates != null)
            {
                foreach (PDFObject obj in oAlternates)
                {
                    PDFDictionary oConfigDict = m_Document.TryGetDirectObject(obj) as PDFDictionary;
                    if (oConfigDict != null)
                    {
                        m_Alternates.Add(new OCConfiguration(this, m_Document, oConfigDict));
                    }
                }
            }

            // Build always ends with the default configuration active, which replaces whatever was
            // active before.
            ApplyConfiguration(m_Default);
        }

        /// <summary>
        /// Points Document.Root at the object that holds the properties. That is their own
        /// reference when they are indirect, otherwise the catalog dictionary that embeds them.
        /// Nothing happens when no properties dictionary exists yet.
        /// </summary>
        private void ResolveRoot()
        {
            if (m_PDFOCProperties != null)
            {
                if (m_PDFOCProperties.Reference != null)
                {
                    m_Document.Root = m_PDFOCProperties.Reference;
                }
                else
                {
                    m_Document.Root = m_Document.DocCatalog.Dictionary;
                }
            }
        }

        #endregion
        #region Rebuild OCProperties (called when changes occur)

        /// <summary>
        /// Rebuilds the OCProperties dictionary when changes occur (used internally)
        /// </summary>
        public void Rebuild()
        {
            // Groups and configurations are rebuilt and encoded before their entries are written,
            // so the arrays hold the encoded state.
            bool bNewProperty = false;
            if (m_PDFOCProperties != null)
            {
                ResolveRoot();
            }
            else
            {
                m_PDFOCProperties = new PDFDictionary();
                bNewProperty = true;
            }

            // Build the intrinsic OCG list from current OCGroup list.
             PDFArray oOCGs = new PDFArray();
            foreach (OCGroup oOCGroup in m_OCGroups.Values)
            {
		        oOCGroup.Rebuild();
                // Only the reference is written, so each group must encode to an indirect object.
                oOCGs.Add(oOCGroup.Encode().Reference);
            }
            // The OCGs array is replaced as a whole, so a group removed from m_OCGroups disappears
            // from the file on the next Rebuild.
            m_PDFOCProperties["OCGs"] = oOCGs;

            // Build default configuration
            if (m_Default == null)
            {
               // The default is created lazily here and also becomes the active configuration.
               // This is the path the dictionary-less constructor relies on.
               m_Default = new OCConfiguration(this, m_Document);
               m_Active = m_Default;
            }

            m_Default.Rebuild();
            PDFDictionary oDefaultDictionary = m_Default.Encode();
		    // D is written by reference when the configuration is indirect, and embedded
		    // otherwise.
		    if (oDefaultDictionary.Reference != null)
			    m_PDFOCProperties["D"] = oDefaultDictionary.Reference;
		    else 
			    m_PDFOCProperties["D"] = oDefaultDictionary;

            // Build Alternates List
            if (m_Alternates.Count > 0)
            {
                PDFArray oAlternateArray = new PDFArray();
                foreach (OCConfiguration alt in m_Alternates)
                {
			        // Each alternate follows the same rule: its reference when it has one, the
			        // dictionary itself otherwise.
			        alt.Rebuild();
                    PDFDictionary oConfiguration = alt.Encode();
			        if (oConfiguration.Reference != null)
				        oAlternateArray.Add(oConfiguration.Reference);
			        else 
				        oAlternateArray.Add(oConfiguration);
                }
                m_PDFOCProperties["Configs"] = oAlternateArray;
            }
            else
            {
                // An empty alternates list removes Configs instead of writing an empty array.
                m_PDFOCProperties.Remove("Configs");
            }


            // The new dictionary is registered only on the call that created it. Later calls
            // modify the same registered object.
            if (bNewProperty)
            {
                m_Document.SetDirectObject(m_PDFOCProperties);
            }
        }

        #endregion
        #region Configurations

        /// <summary>
        /// Applies a configuration
        /// </summary>
        /// <param name="pConfiguration">Configuration to apply</param>
        public void ApplyConfiguration(OCConfiguration pConfiguration)
        {
            // if we're a remote document, apply the config to the real document
            if (m_Document.IsTempRemote)
            {
                m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.ApplyConfiguration(pConfiguration);
                return;
            }

            // Begin/EndPerformance bracket the whole batch of state changes.
            m_Document.Documents.BeginPerformance(m_Document);

            // The configuration becomes active even if it is not the default or one of the
            // alternates.
            m_Active = pConfiguration;

	        // This could get a little expensive when there are lots and lots of sets.  We could optimize
	        // by iterating the configuration On, Off and RBGroups and setting the specific OCGs.  But
	        // since OCG's might be inside an OC Membership that's not so easy, lets keep using the 
	        // total OC check until we see a performance problem.
            foreach (OCGroup oOCGroup in m_OCGroups.Values)
            {
                // Every known group is evaluated against the configuration, including groups it
                // does not name.
                pConfiguration.On(oOCGroup);
            }

            m_Document.Documents.EndPerformance(m_Document);
        }

        /// <summary>
        /// Saves the configuration to the configuration list; new or existing config.
        /// </summary>
        /// <param name="pConfiguration">Configuration to save</param>
        public void SaveConfiguration(OCConfiguration pConfiguration)
        {
            // if we're a remote document, save the state to the corresponding real config
            if (m_Document.IsTempRemote)
            {
                m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.SaveConfiguration(pConfiguration);
                return;
            }

            // If the properties didn't exist, we need to ensure they're added to Root.
            PDFDictionary oConfiguration = pConfiguration.Encode();
            // ResolveRoot is needed only when the configuration encodes to a direct dictionary,
            // because that dictionary lives inside its container.
            if (oConfiguration != null)
	            if (oConfiguration.Reference == null) 
		            ResolveRoot();

            // HandleOrder runs before Rebuild, so the rebuilt configuration includes the adjusted
            // order.
            pConfiguration.HandleOrder();
            pConfiguration.Rebuild();
        }

        /// <summary>
        /// Creates a new configuration
        /// </summary>
        /// <param name="pName">Configuration name</param>
        /// <returns></returns>
        public OCConfiguration CreateConfiguration(string pName)
        {
            // if we're a remote document, create the corresponding real configuration instead
            // to ensure the config name is unique.
            if (m_Document.IsTempRemote)
            {
                return m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.CreateConfiguration(pName);
            }

            // The new configuration is cloned from the active configuration, not the default.
            // m_Active must already be set by Build or Rebuild.
            OCConfiguration newConfig = m_Active.Clone();
            newConfig.Name = pName;
            m_Alternates.Add(newConfig);
			newConfig.HandleOrder();
            // Rebuild writes the enlarged Configs array.
            Rebuild();

            return newConfig;
        }

        /// <summary>
        /// Deletes a configuration--you cannot delete the default
        /// </summary>
        /// <param name="pConfiguration">Configuration to delete</param>
        public void DeleteConfiguration(OCConfiguration pConfiguration)
        {
            // if we're a remote document, delete the corresponding real configuration instead
            // since configurations are shared between temp remote and real remote docs.
            if (m_Document.IsTempRemote)
            {
                m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.DeleteConfiguration(pConfiguration);
                return;
            }

            // Deleting the default is ignored without an error.
            if (pConfiguration == m_Default)
            {
                return;
            }

            // Configurations not in the list are ignored. The default is applied before removal
            // whether or not the deleted configuration was active.
            if (m_Alternates.Contains(pConfiguration))
            {
                ApplyConfiguration(m_Default);
                m_Alternates.Remove(pConfiguration);
                Rebuild();
            }
        }

        #endregion
        #region Document

        /// <summary>
        /// Document object
        /// </summary>
        public Document Document
        {
            get 
            {
                // On a temp remote document this returns the real remote document, not the temp
                // copy.
                if (m_Document.IsTempRemote)
                {
                    return m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.m_Document;
                }

                return m_Document;
            }
        }

        #endregion
        #region Active/Default/Alternate configurations

        /// <summary>
        /// Active Configuration -- "On"/"Off"
        /// </summary>
        public OCConfiguration ActiveConfiguration
        {
            get 
            {
                if (m_Document.IsTempRemote)
                {
                    // The configuration getters below return the real document's objects, so
                    // changes made through them affect the shared state.
                    return m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.m_Active;
                }
                
                return m_Active;
            }
        }

        /// <summary>
        /// Default Configuration
        /// </summary>
        public OCConfiguration DefaultConfiguration
        {
            get
            {
                if (m_Document.IsTempRemote)
                {
                    return m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.m_Default;
                }

                return m_Default;
            }
        }

        /// <summary>
        /// Alternate (non-Default) configurations
        /// </summary>
        public List<OCConfiguration> AlternateConfigurations
        {
            get
            {
                if (m_Document.IsTempRemote)
                {
                    return m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.m_Alternates;
                }

                return m_Alternates;
            }
        }

        #endregion
        #region PDFDictionary access

        /// <summary>
        /// Dictionary Access
        /// </summary>
        internal PDFDictionary Dictionary
        {
            get { return m_PDFOCProperties; }
        }

        public bool ShowLayerWarning
        {
            get
            {
                // This is true only when the active configuration has an Order with at least one
                // child. A null anywhere in the chain gives false.
                return m_Active?.Order?.Children?.Count > 0;
            }
        }
       
        #endregion
        #region OCGroups

        /// <summary>
        /// Gets the Optional Content Groups for the Document, icluding for all temp-remote documents, if any.
        /// </summary>*
        /// <returns></returns>
        public List<OCGroup> GetOCGroups()
        {
            if (m_Document.IsTempRemote)
            {
                return m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.GetOCGroups();
            }

            // The result is a copy, so adding to or removing from it does not change the
            // registered groups.
            return new List<OCGroup>(m_OCGroups.Values);
        }

        /// <summary>
        /// Internal helper to return an interface to either an Optional Content Group
        /// or an Optional Content Membership...Handles the cases where the group could be
        /// indirect or an actual indirect object
        /// </summary>
        /// <param name="pIndirectRef"></param>
        /// <returns></returns>
        internal IOCGroup GetOCGroup(PDFXRefPtr pIndirectRef)
        {
            if (pIndirectRef == null)
            {
                return null;
            }

            if (m_Document.IsTempRemote)
            {
                return m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.GetOCGroup(pIndirectRef);
            }

            OCGroup oOCGroup = null;
            // Registered groups are returned first. Any other dictionary is treated as a
            // membership and a new OCMembership is created on every call, without caching.
            if (m_OCGroups.TryGetValue(pIndirectRef, out oOCGroup))
                return oOCGroup;

            // A reference that does not resolve to a dictionary yields null.
            PDFDictionary oOCDict = m_Document.GetDirectObject(pIndirectRef) as PDFDictionary;
            if (oOCDict != null)
            {
                // Create an Expicit OCMembership
                OCMembership oMember = OCMembership.Create(this, m_Document, oOCDict);
                return oMember;
            }

            return null;
        }


        /// <summary>
        /// Internal helper to return an existing OCGroup from the Name
        /// </summary>
        /// <param name="pName"></param>
        /// <returns></returns>
        internal OCGroup GetOCGroup(string pName)
        {
            if (m_Document.IsTempRemote)
            {
                return m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.GetOCGroup(pName);
            }

            foreach (OCGroup oOCGroup in m_OCGroups.Values)
            {
                // Names are not unique, so this returns the first match in dictionary order.
                if (oOCGroup.Name == pName)
                    return oOCGroup;
            }
            return null;
        }


        /// <summary>
        /// Create an Optional Content Group,
        /// </summary>
        /// <param name="pName">Layer name</param>
        /// <param name="pAddToOrder">if false, the layer will not be visible in the layers panel</param>
        /// <param name="pOn">if true, the layer will initially be visible when the document is opened</param>
        /// <param name="pLocked">if true, and pAddToOrder is also true, the layer will appear grayed and will not be able be
        /// toggled off by the user, or by programmatic change to OCConfiguration.OFF
        /// </param>
        /// <param name="pLookupExisting">if true, an already existing layer with the same name will be returned
        /// instead of creating a new layer.</param>
        /// <returns></returns>
        /// <remarks>
        /// For a layer to be reused, it must not already be added to the Order and be in the ON state, all OCGroup mutually exlusive
        /// members need to be either one or the other, pOn and pLocked your choice...This will return a newly created layer if no previous
        /// eligible layer can be found.
        /// </remarks>
        public OCGroup CreateOCGroup(string pName, bool pAddToOrder, bool pOn, bool pLocked, bool pLookupExisting)
        {
            // if we're a remote document, create a corresponding real one instead
            // so it's shared between our temp remote and real remote selves.
            if (m_Document.IsTempRemote)
            {
                return m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.CreateOCGroup(pName, pAddToOrder, pOn, pLocked, pLookupExisting);
            }

            // With lookup enabled, the first group with the same name is returned unchanged.
            // pAddToOrder, pOn and pLocked are ignored in that case.
            if (pLookupExisting)
            {
                foreach (OCGroup oOCGroup in m_OCGroups.Values)
                {
                    if (oOCGroup.Name == pName)
                        return oOCGroup;
                }
            }
            
            OCGroup newGroup = new OCGroup(this, m_Document, pName);
            // Dictionary.Add throws if the encoded reference is already registered.
            m_OCGroups.Add(newGroup.Encode().Reference, newGroup);

            // Add OCG to the default
            m_Default.Add(newGroup, pAddToOrder, pOn, pLocked);

            // Add OCG to the alternates
            if (m_Alternates != null)
            {
                foreach (OCConfiguration oAlternate in m_Alternates)
                {
                    // An alternate that shares the default's Order object gets false for
                    // pAddToOrder, so the group is not inserted into that shared order a second
                    // time.
                    oAlternate.Add(newGroup, (oAlternate.Order == m_Default.Order) ? false : pAddToOrder, pOn, pLocked);
                }
            }

            // The state is set only after the group exists in every configuration, so mutual
            // exclusion can see it in all of them.
            newGroup.SetOn(pOn); // handle OCG state mutual exclusion internally
            // Rebuild writes the new group into OCGs. The notification below follows so listeners
            // read the rebuilt state.
            this.Rebuild();

            m_Document.Documents.NotifyOnPropertyChanged(m_Document);
            // This refreshes the layers list, and all beads when groups are changed...
            return newGroup;
        }

        /// <summary>
        /// Sets the state of an indivudal OCGroup
        /// </summary>
        /// <param name="pOCGroup">Optional Content Group</param>
        /// <param name="pOn">On / Off</param>
        public void SetOCGroupState(OCGroup pOCGroup, bool pOn)
        {
            // if we're a remote document, set the state of the corresponding real one instead.
            if (m_Document.IsTempRemote)
            {
                m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.SetOCGroupState(pOCGroup, pOn);
                return;
            }

            // A group already in the requested state causes no work and no performance bracket.
            if (pOCGroup.On != pOn)
            {
                m_Document.Documents.BeginPerformance(m_Document);

                m_Active.On(pOCGroup, pOn);

                m_Document.Documents.EndPerformance(m_Document);
            }
        }

        /// <summary>
        /// Sets the state of the speicified OCGroups.
        /// </summary>
        /// <param name="pOCGroups">OCGroups</param>
        /// <param name="pOn">On / Off</param>
        /// <remarks>This is more performant than calling SetOCGroupState on each layer when you want to set many layers to the 
        /// same state...The specified OCGroups will all be set to the same state, but any exclusive layers will be
        /// internally turned off..This method automatically determines if any layers need to change, so you don't need
        /// to DoActionOnDifference.</remarks>
        public void SetOCGroupState(List<OCGroup> pOCGroups, bool pOn)
        {
            // if we're a remote document, set the change on the corresponding real one instead.
            if (m_Document.IsTempRemote)
            {
                m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.SetOCGroupState(pOCGroups, pOn);
                return;
            }

            bool bState = false;
            foreach (OCGroup oOCGroup in pOCGroups)
            {
                // Only groups whose state differs are changed. If no group changes, EndPerformance
                // is not called.
                if (oOCGroup.On != pOn)
                {
                    if (!bState)
                        m_Document.Documents.BeginPerformance(m_Document);
                    m_Active.On(oOCGroup, pOn);
                    bState = true;
                }
            }
            if (bState)
            {
                m_Document.Documents.EndPerformance(m_Document);
            }
        }


        #endregion
        #region Overrides

        /// <summary>
        /// Current document override status
        /// </summary>
        /// <remarks>
        /// <para>
        /// This is useful for tools that need to display all layers, but can't modify any
        /// LayersTool state.
        /// </para>
        /// </remarks>
        public OCOverrideEnum Override
        {
            get 
            {
                return m_Override;
            }

            set
            {
                // Setting the current value again does nothing.
                if (m_Override != value)
                {
                    m_Document.Documents.BeginPerformance(m_Document);

                    m_Override = value;
                    // All is applied per group. Any other value first resets every group to None,
                    // and only modes other than None are then applied through the active
                    // configuration.
                    if (m_Override == OCOverrideEnum.All)
                    {
                        foreach (OCGroup oOCGroup in m_OCGroups.Values)
                        {
                            oOCGroup.OverrideState(OCOverrideEnum.All);
                        }
                    }
                    else
                    {
                        foreach (OCGroup oOCGroup in m_OCGroups.Values)
                        {
                            oOCGroup.OverrideState(OCOverrideEnum.None);
                        }
                        if (m_Override != OCOverrideEnum.None)
                        {
                            // This could get a little expensive when there are lots and lots of sets.  We could optimize
                            // by iterating the configuration On, Off and RBGroups and setting the specific OCGs.  But
                            // since OCG's might be inside an OC Membership that's not so easy, lets keep using the 
                            // total OC check until we see a performance problem.
	                        m_Active.OverrideState(m_Override);
                        }
                    }

                    m_Document.Documents.EndPerformance(m_Document);
                }
            }
        }

        #endregion
        #region Private Event Handlers

        private void doc_OnScaleChanged(Document pSender, float pScale)
        {
	        // This filters out scale changes from other documents that share the event.
	        if (pSender == m_Document)
		        m_Active.OnScaleChanged(pScale);
        }

        #endregion

        #region Internal helpers

        /// <summary>
        /// Helper to return the enumared value for an Intent from an PDFObject
        /// </summary>
        /// <param name="pObj"></param>
        /// <returns></returns>
        internal static OCIntentEnum GetOCIntent(PDFObject pObj)
        {
            // The intent defaults to View. An object that is neither a name nor an array also
            // yields View, and so does an unrecognised name.
            OCIntentEnum eIntent = OCIntentEnum.View;
            if (pObj is PDFName)
            {
                PDFName name = pObj as PDFName;
                if (name != null)
                {
                    switch (name.Value)
                    {
                        case "View": eIntent = OCIntentEnum.View; break;
                        case "Design": eIntent = OCIntentEnum.Design; break;
                        case "All": eIntent = OCIntentEnum.All; break;
                    }
                }
            }
            else if (pObj is PDFArray)
            {
                // Array entries are OR-ed together: for example [/View /Design] gives View |
                // Design. An empty array, or one with no recognised names, falls back to View.
                eIntent = OCIntentEnum.None;
                PDFArray oIntents = pObj as PDFArray;

                foreach (PDFObject obj in oIntents)
                {
                    PDFName name = obj as PDFName;
                    if (name != null)
                    {
                        switch (name.Value)
                        {
                            case "View":  eIntent |= OCIntentEnum.View; break;
                            case "Design": eIntent |= OCIntentEnum.Design; break;
                            // All replaces the value accumulated so far, but later entries are
                            // still OR-ed onto it.
                            case "All": eIntent = OCIntentEnum.All; break;
                        }
                    }
                }
                if (eIntent == OCIntentEnum.None)
                    eIntent = OCIntentEnum.View;
            }

            return eIntent;
        }

        /// <summary>
        /// Painfully internal--don't touch unless you know whats going on, and are in charge of updating all UI to match.
        /// </summary>
        /// <param name="pGroupsToDelete"></param>
        internal void DeleteOCGroups(HashSet<OCGroup> pGroupsToDelete)
        {
            // Exceptions are reported and swallowed. The caller gets no signal, and configurations
            // may already be changed when a later step fails.
            try
            {
                if (m_Document.IsTempRemote)
                {
                    m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.DeleteOCGroups(pGroupsToDelete);
                    return;
                }

                if (m_Default != null)
                {
                    // Configurations drop the groups first, then the groups are removed from the
                    // map, and Rebuild writes both.
                    m_Default.DeleteOCGroups(pGroupsToDelete);
                }

                if (m_Alternates != null)
                {
                    foreach (OCConfiguration oConfiguration in m_Alternates)
                    {
                        oConfiguration.DeleteOCGroups(pGroupsToDelete);
                    }
                }

                foreach (OCGroup oOCGroup in pGroupsToDelete)
                {
                    // Lookup is by encoded reference. Groups that are not registered are skipped.
                    if (m_OCGroups.ContainsKey((oOCGroup).Encode().Reference))
                    {
                        m_OCGroups.Remove(oOCGroup.Encode().Reference);
                    }
                }

                Rebuild();
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }


        /// <summary>
        /// This has the same shape as DeleteOCGroups, but removes order nodes from the default and
        /// every alternate. Errors are reported and swallowed in the same way.
        /// </summary>
        internal void DeleteOCGroupOrders(HashSet<OCOrder> pNodesToDelete)
        {
            try
            {
                if (m_Document.IsTempRemote)
                {
                    // we need to find the matching OCOrder branch on the real document, so it can be deleted
                    // there first, and the UI can resync from that.
                    m_Document.RealRemoteDocument.Document.DocCatalog.OCProperties.DeleteOCGroupOrders(pNodesToDelete);
                    return;
                }

                if (m_Default != null)
                {
                    m_Default.DeleteOCGroupOrders(pNodesToDelete);
                }

                if (m_Alternates != null)
                {
                    foreach (OCConfiguration oConfiguration in m_Alternates)
                    {
                        oConfiguration.DeleteOCGroupOrders(pNodesToDelete);
                    }
                }

                Rebuild();
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        #endregion
    }
}
