using System;
using System.Collections.Generic;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;

namespace DradeZa.OptionalContent
{
    #region - OCConfiguration -
    public class OCConfiguration
    {
        #region - Internal Properties -
        private const string KEY_NAME = "Name"; // (text string, optional) : The name of the configuration, suitable for presentation in a user interface.
        private const string KEY_CREATOR = "Creator"; //(text string, optional) : The name of the application or feature that created this configuration(see below)
        private const string KEY_BASESTATE = "BaseState"; //(name, optional) : Used to initailize the on / off state of all optional content groups in the document.
        private const string KEY_ON = "ON"; // (array, optional): An array of optional content groups that shall be set to the ON state when this configuration is applied.
        private const string KEY_OFF = "OFF"; //(array, optional) : An array of optional content groups that shall be set to the OFF state when this configuration is applied.
        private const string KEY_INTENT = "Intent"; //(name or array, optional) : Sets the intent of this configuration.  This value should be compared to an OCG's intent to decide appropriate courses of action.
        private const string KEY_AS = "AS"; //(array, optional) : An array of usage application  dictionaries (see Section 8.11.4.4, “Export”) that can be used to automatically set the states of optional content groups based on the current context.
        private const string KEY_ORDER = "Order"; // (array, optional) : An array that shall be used to override the next-level order that would normally be taken from the Order entry in the current optional content properties dictionary .
        private const string KEY_LISTMODE = "ListMode"; // (name, optional) : An optional content group can determine that it is in the ON state by assigning this key the value VisiblePages.When this value is assigned, a given optional content group shall be considered to be in the ON state only if it would be rendered on a visible page.The word visible could refer either to a page being rendered on a display or to some other context in which the document is being viewed.
        private const string KEY_RBGROUPS = "RBGroups"; // (array, optional) : An array of arrays of mutually exclusive optional content groups , which are known as radio button groups because selecting one button automatically deselects all the others.
        private const string KEY_LOCKED = "Locked"; //(array, optional) : An array of optional content groups that shall be locked and shall not be visible in conforming reader's user interface.Unlike conditional visibility expressions , which affect the visibility of an element at any given time, this property affects a reader's ability to change that visibility.

        private OCProperties m_oProperties; //Reference back to the OCProperties the configuration was built from
        private Document m_oDoc; // Reference to the Document that the configuration is a part of

        private PDFDictionary m_oDict; // PDF definition object

        private string m_sName;
        private string m_sCreator;
        private OCStateEnum m_eBaseState;
        private List<OCGroup> m_oOCGON;
        private List<OCGroup> m_oOCGOFF;
        private OCIntentEnum m_eIntent;
        private List<OCUsageApplication> m_oUsageApplications;
        private OCOrder m_oOrder;
        private OCListModeEnum m_eListMode;
        private List<List<OCGroup>> m_oRBGroups;
        private List<OCGroup> m_oOCGLocked;
        #endregion

        #region - Constructors -
        /// <summary>
        /// Construct from a PDF Dict definition
        /// </summary>
        /// <param name="pProperties">Owning OCProperties</param>
        /// <param name="pDoc">reference to the document</param>
        /// <param name="pDict">PDF definition</param>
        internal OCConfiguration(OCProperties pProperties, Document pDoc, PDFDictionary pDict)
        {
            m_oProperties = pProperties;
            m_oDoc = pDoc;

            m_oDict = pDict;

            m_oOCGON = new List<OCGroup>();
            m_oOCGOFF = new List<OCGroup>();
            m_oUsageApplications = new List<OCUsageApplication>();
            m_oRBGroups = new List<List<OCGroup>>();
            m_oOCGLocked = new List<OCGroup>();

            Parse();
        }

        /// <summary>
        /// Construct by creating a new one
        /// </summary>
        /// <param name="pProperties">Owning OCProperties</param>
        /// <param name="pDoc">reference to the document</param>
        internal OCConfiguration(OCProperties pProperties, Document pDoc)
        {
            m_oProperties = pProperties;
            m_oDoc = pDoc;

            m_oDict = null;

            m_oOCGON = new List<OCGroup>();
            m_oOCGOFF = new List<OCGroup>();
            m_oUsageApplications = new List<OCUsageApplication>();
            m_oRBGroups = new List<List<OCGroup>>();
            m_oOCGLocked = new List<OCGroup>();
        }

        /// <summary>
        /// Make an unowned clone of another config; assume cloning is owned by the OCProperty object that the other one was owned by
        /// </summary>
        /// <param name="pConfiguration">Configuration to clone</param>
        private OCConfiguration(OCConfiguration pConfiguration)
        {
            m_oProperties = pConfiguration.m_oProperties;
            m_oDoc = pConfiguration.m_oDoc;
            m_sName = pConfiguration.m_sName;
            m_sCreator = pConfiguration.m_sCreator;
            m_eBaseState = pConfiguration.m_eBaseState;
            m_eIntent = pConfiguration.m_eIntent;
            m_eListMode = pConfiguration.m_eListMode;
            // With no dictionary, the next Rebuild creates a fresh one and adds it to the document
            // instead of editing the source's.
            m_oDict = null;

            m_oOCGON = new List<OCGroup>(pConfiguration.m_oOCGON);
            m_oOCGOFF = new List<OCGroup>(pConfiguration.m_oOCGOFF);
            m_oUsageApplications = new List<OCUsageApplication>();
            foreach (var ua in pConfiguration.m_oUsageApplications)
                m_oUsageApplications.Add(ua.Clone());
            m_oRBGroups = new List<List<OCGroup>>();
            foreach (var rb in pConfiguration.m_oRBGroups)
                m_oRBGroups.Add(new List<OCGroup>(rb));
            m_oOCGLocked = new List<OCGroup>(pConfiguration.m_oOCGLocked);
        }
        #endregion

        /// <summary>
        /// Clone - unowned
        /// </summary>
        /// <returns>Clone of the configuration</returns>
        internal OCConfiguration Clone()
        {
            return new OCConfiguration(this);
        }

        /// <summary>
        /// Clone, with a new document owner
        /// </summary>
        /// <param name="pNewDoc">new owner document</param>
        /// <returns>clone of confi</returns>
        internal OCConfiguration Clone(Document pNewDoc)
        {
            // This clone is re-parsed from the same dictionary against the new document, not
            // copied from the in-memory lists. Unsaved edits are therefore not carried over.
            return new OCConfiguration(m_oProperties, pNewDoc, m_oDict);
        }

        #region - Properties -
        /// <summary>
        /// Unique key for this configuration
        /// </summary>
        public string Key { get { return m_oDoc.Key + m_oDict.Key; } }

        /// <summary>
        /// Containing Optional Content Properties
        /// </summary>
        public OCProperties OCProperties { get { return m_oProperties; } }

        /// <summary>
        /// Name for the configuration - must be unique
        /// </summary>
        public string Name { get { return m_sName; } set { m_sName = value; } }

        /// <summary>
        /// Application that created the configuration
        /// </summary>
        public string Creator { get { return m_sCreator; } }

        /// <summary>
        /// Base state of the configuration
        /// </summary>
        public OCStateEnum BaseState { get { return m_eBaseState; } }

        /// <summary>
        /// OCG Intent for the configuration
        /// </summary>
        public OCIntentEnum Intent { get { return m_eIntent; } }

        /// <summary>
        /// Hierarchical order of optional content group (for GUI)
        /// </summary>
        public OCOrder Order { get { return (m_oOrder == null && this != m_oProperties.DefaultConfiguration ? m_oProperties.DefaultConfiguration.Order : m_oOrder); } }
        
        /// <summary>
        /// List modes for OCG's list based
        /// </summary>
        public OCListModeEnum ListMode { get { return m_eListMode; } }

        /// <summary>
        /// Internal PDF definition object
        /// </summary>
        internal PDFDictionary Dict { get { return m_oDict; } }
        #endregion

        #region - OCUsageApplication -
        /// <summary>
        /// Lookup the usage application by the event type
        /// </summary>
        /// <param name="pEvent">Event Type</param>
        /// <returns>usage application or null</returns>
        public OCUsageApplication LookupUsageApplication(OCEventTypeEnum pEvent)
        {
            foreach (var ua in m_oUsageApplications)
            {
                if (ua.EventType == pEvent)
                    return ua;
            }
            return null;
        }

        /// <summary>
        /// Create a usage application - will return the existing one if it exists and update the local category
        /// </summary>
        /// <param name="pEvent"></param>
        /// <param name="pCategory"></param>
        /// <returns></returns>
        public OCUsageApplication CreateUsageApplication(OCEventTypeEnum pEvent, String pCategory)
        {
            // Only one usage application is kept per event type. Lookup returns the first match.
            var oApp = LookupUsageApplication(pEvent);
            if (oApp == null)
            {
                oApp = new OCUsageApplication(m_oProperties, m_oDoc, pEvent, pCategory);
                m_oUsageApplications.Add(oApp);
            }
            else if (!oApp.Category.Contains(pCategory))
                oApp.Category.Add(pCategory);
            return oApp;
        }

        /// <summary>
        /// Delete a usage application
        /// </summary>
        public void DeleteUsageApplication(OCUsageApplication pUsageApplication)
        {
            if (pUsageApplication == null)
                return;

            if (m_oUsageApplications.Contains(pUsageApplication))
                m_oUsageApplications.Remove(pUsageApplication);
        }
        #endregion

        #region - OCGroup -

        /// <summary>
        /// Apply the state of an OCGroup based on the configuration and view settings
        /// </summary>
        internal void ApplyGroupState(OCGroup pGroup)
        {
            switch (m_eBaseState)
            {
                case OCStateEnum.ON:
                    pGroup.SetOnState(!m_oOCGOFF.Contains(pGroup));
                    break;
                case OCStateEnum.OFF:
                    pGroup.SetOnState(m_oOCGON.Contains(pGroup));
                    break;
                // With an Unchanged base state, a group in neither list keeps the state it already
                // has.
                case OCStateEnum.Unchanged:
                    if (m_oOCGON.Contains(pGroup))
                        pGroup.SetOnState(true);
                    else if (m_oOCGOFF.Contains(pGroup))
                        pGroup.SetOnState(false);
                    break;
            }
            // This runs after the base-state switch, so a group's own view usage decides its state
            // over the ON and OFF lists. It applies only while no print or export override is
            // active.
            if (pGroup.Usage != null && pGroup.Usage.HasView && m_oProperties.Override == OCOverrideEnum.None)
                pGroup.SetOnState(pGroup.Usage.ViewState == KEY_ON);
            // The locked state is applied on its own, whatever the base state, so membership in
            // the Locked list alone decides it.
            pGroup.SetLockedState(m_oOCGLocked.Contains(pGroup));
        }

        /// <summary>
        /// Set the locked state for an OCGroup
        /// </summary>
        public void SetLocked(OCGroup pGroup, bool pLocked)
        {
            // The Locked list and the group's own locked flag are both updated, so the two stay in
            // step.
            if (pLocked && !m_oOCGLocked.Contains(pGroup))
                m_oOCGLocked.Add(pGroup);
            else if (!pLocked && m_oOCGLocked.Contains(pGroup))
                m_oOCGLocked.Remove(pGroup);
            if (pGroup != null && pGroup.Locked != pLocked)
                pGroup.SetLockedState(pLocked);
        }

        /// <summary>
        /// Get the default state for an OCGroup in the document this configuration is a part of
        /// </summary>
        /// <param name="pGroup">OCGroup to look up</param>
        /// <returns>Default State: ON/OFF/Unchanged</returns>
        public OCStateEnum GetDefaultState(OCGroup pGroup)
        {
            switch (m_eBaseState)
            {
                case OCStateEnum.ON:
                    // BaseState is ON, so if the OCG is in the OFF list, it will be turned off when switching to this configuration
                    return m_oOCGOFF.Contains(pGroup) ? OCStateEnum.OFF : OCStateEnum.ON;
                case OCStateEnum.OFF:
                    // BaseState is OFF, so if the OCG is in the ON list, it will be turned ON when switching to this configuration
                    return m_oOCGON.Contains(pGroup) ? OCStateEnum.ON : OCStateEnum.OFF;
                case OCStateEnum.Unchanged:
                    // BaseState is Unchanged, so if it is in either list, it is to be set to the appropriate state, otherwise unchanged
                    if (m_oOCGON.Contains(pGroup))
                        return OCStateEnum.ON;
                    if (m_oOCGOFF.Contains(pGroup))
                        return OCStateEnum.OFF;
                    break;
            }

            return OCStateEnum.Unchanged;           
        }

        /// <summary>
        /// Set the default state for an OCGroup in the document with this configuration
        /// </summary>
        /// <param name="pGroup">OCGroup to set</param>
        /// <param name="pState">State to set</param>
        public void SetDefaultState(OCGroup pGroup, OCStateEnum pState)
        {
            switch (pState)
            {
                case OCStateEnum.ON:
                    switch (m_eBaseState)
                    {
                        // Under base ON, a group that is on needs no list entry, so it is taken
                        // out of both lists.
                        case OCStateEnum.ON:
                            if (m_oOCGON.Contains(pGroup))
                                m_oOCGON.Remove(pGroup);
                            if (m_oOCGOFF.Contains(pGroup))
                                m_oOCGOFF.Remove(pGroup);
                            break;
                        case OCStateEnum.OFF:
                        case OCStateEnum.Unchanged:
                            if (!m_oOCGON.Contains(pGroup))
                                m_oOCGON.Add(pGroup);
                            if (m_oOCGOFF.Contains(pGroup))
                                m_oOCGOFF.Remove(pGroup);
                            break;
                    }
                    // The live state of the group follows the new default at once. The Unchanged
                    // case below never touches the live state.
                    if (pGroup != null)
                        pGroup.SetOnState(true);
                    break;
                case OCStateEnum.OFF:
                    switch (m_eBaseState)
                    {
                        case OCStateEnum.ON:
                        case OCStateEnum.Unchanged:
                            if (m_oOCGON.Contains(pGroup))
                                m_oOCGON.Remove(pGroup);
                            if (!m_oOCGOFF.Contains(pGroup))
                                m_oOCGOFF.Add(pGroup);
                            break;
                        // Under base OFF, a group that is off needs no list entry, so it is taken
                        // out of both lists.
                        case OCStateEnum.OFF:
                            if (m_oOCGON.Contains(pGroup))
                                m_oOCGON.Remove(pGroup);
                            if (m_oOCGOFF.Contains(pGroup))
                                m_oOCGOFF.Remove(pGroup);
                            break;
                    }
                    if (pGroup != null)
                        pGroup.SetOnState(false);
                    break;
                case OCStateEnum.Unchanged:
                    switch (m_eBaseState)
                    {
                        // Switching the base state away from ON would turn off every group that
                        // had no list entry. So each other group not yet listed is first added to
                        // the ON list, which keeps its default. Example: groups A, B and C, base
                        // ON, OFF = [B]. Setting A to Unchanged gives ON = [C], OFF = [B] and base
                        // Unchanged.
                        case OCStateEnum.ON:
                            // Basestate is ON, so we should move all the items in the GOFF list to the GON list and set pGroup to Unchanged
                            foreach (var oGroup in m_oProperties.GetOCGroups())
                            {
                                if (oGroup == pGroup)
                                    continue;
                                if (!m_oOCGON.Contains(oGroup) && !m_oOCGOFF.Contains(oGroup))
                                    m_oOCGON.Add(oGroup);
                            }
                            if (m_oOCGON.Contains(pGroup))
                                m_oOCGON.Remove(pGroup);
                            if (m_oOCGOFF.Contains(pGroup))
                                m_oOCGOFF.Remove(pGroup);
                            m_eBaseState = OCStateEnum.Unchanged;
                            break;
                        // This mirrors the ON case. Unlisted groups go to the OFF list so their
                        // default stays OFF once the base state becomes Unchanged.
                        case OCStateEnum.OFF:
                            // Basestate is OFF, so we should move all the items in the GON list to the GOFF list and set pGroup to Unchanged
                            foreach (var oGroup in m_oProperties.GetOCGroups())
                            {
                                if (oGroup == pGroup)
                                    continue;
                                if (!m_oOCGON.Contains(oGroup) && !m_oOCGOFF.Contains(oGroup))
                                    m_oOCGOFF.Add(oGroup);
                            }
                            if (m_oOCGON.Contains(pGroup))
                                m_oOCGON.Remove(pGroup);
                            if (m_oOCGOFF.Contains(pGroup))
                                m_oOCGOFF.Remove(pGroup);
                            m_eBaseState = OCStateEnum.Unchanged;
                            break;
                        case OCStateEnum.Unchanged:
                            // Basestate is Unchanged, so pGroup just needs to be left out of both lists
                            if (m_oOCGON.Contains(pGroup)) 
                                m_oOCGON.Remove(pGroup);
                            if (m_oOCGOFF.Contains(pGroup))
                                m_oOCGOFF.Remove(pGroup);
                            break;
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Save the current OCG states into the configuration - will set the state to "ground zero"
        /// </summary>
        internal void Save()
        {
            // New BaseState is ON, and the only ones in the OFF list are the ones that were previously OFF
            // this results in no changes when switching to the configuration when we're not actually changing anything
            m_eBaseState = OCStateEnum.ON;
            m_oOCGON.Clear();
            m_oOCGOFF.Clear();
            // Example: groups A, B and C with only B currently off. The result is base ON and OFF
            // = [B], and the ON list stays empty.
            foreach (var oGroup in m_oProperties.GetOCGroups())
            {
                if (!oGroup.On)
                    m_oOCGOFF.Add(oGroup);
            }
        }

        /// <summary>
        /// Parse the config from the Dict
        /// </summary>
        private void Parse()
        {
            // Name
            var oString = m_oDoc.GetXRefItem(m_oDict[KEY_NAME]) as PDFString;
            if (oString != null)
                m_sName = new PDFTextString(oString).Value;
            else
                m_sName = null;

            // Creator
            oString = m_oDoc.GetXRefItem(m_oDict[KEY_CREATOR]) as PDFString;
            if (oString != null)
                m_sCreator = new PDFTextString(oString).Value;
            else
                m_sCreator = null;

            // BaseState
            var oName = m_oDoc.GetXRefItem(m_oDict[KEY_BASESTATE]) as PDFName;
            // A missing BaseState means ON. An unrecognised name leaves the current value as it
            // is.
            if (oName != null)
            {
                switch (oName.Value)
                {
                    case KEY_ON:
                        m_eBaseState = OCStateEnum.ON;
                        break;
                    case KEY_OFF:
                        m_eBaseState = OCStateEnum.OFF;
                        break;
                    case "Unchanged":
                        m_eBaseState = OCStateEnum.Unchanged;
                        break;
                }
            }
            else
                m_eBaseState = OCStateEnum.ON;

            // ON
            m_oOCGON.Clear();
            // Entries that are not indirect references, or that do not resolve to a known group,
            // are skipped silently.
            ParseOCGArray(KEY_ON, m_oOCGON);

            // OFF
            m_oOCGOFF.Clear();
            ParseOCGArray(KEY_OFF, m_oOCGOFF);

            // Intent
            m_eIntent = OCProperties.ParseIntent(m_oDoc.GetXRefItem(m_oDict[KEY_INTENT]));

            // AS - Usage Applications
            m_oUsageApplications.Clear();
            var oArray = m_oDoc.GetXRefItem(m_oDict[KEY_AS]) as PDFArray;
            if (oArray != null)
            {
                foreach (var item in oArray)
                {
                    var oDict = m_oDoc.GetXRefItem(item) as PDFDictionary;
                    if (oDict != null)
                        m_oUsageApplications.Add(new OCUsageApplication(m_oProperties, m_oDoc, oDict));
                }
            }

            // Order - This is a multi-level array, so process bottom-up
            oArray = m_oDoc.GetXRefItem(m_oDict[KEY_ORDER]) as PDFArray;
            if (oArray != null)
            {
                m_oOrder = new OCOrder(this, null, (OCGroup)null);
                OCOrder.ParseArray(m_oProperties, this, m_oOrder, oArray);
            }
            else
                m_oOrder = null;

            // ListMode
            oName = m_oDoc.GetXRefItem(m_oDict[KEY_LISTMODE]) as PDFName;
            // A missing ListMode means AllPages. An unrecognised name leaves the current value as
            // it is.
            if (oName != null)
            {
                switch (oName.Value)
                {
                    case "AllPages":
                        m_eListMode = OCListModeEnum.AllPages;
                        break;
                    case "VisiblePages":
                        m_eListMode = OCListModeEnum.VisiblePages;
                        break;
                }
            }
            else
                m_eListMode = OCListModeEnum.AllPages;

            // RBGroups - an array of arrays
            m_oRBGroups.Clear();
            oArray = m_oDoc.GetXRefItem(m_oDict[KEY_RBGROUPS]) as PDFArray;
            if (oArray != null)
            {
                foreach (var item in oArray)
                {
                    var oRBGroup = new List<OCGroup>();
                    var oGroupsArray = m_oDoc.GetXRefItem(item) as PDFArray;
                    if (oGroupsArray != null)
                    {
                        foreach (var group in oGroupsArray)
                        {
                            var oGroup = group as PDFXRefPtr;
                            if (oGroup != null)
                            {
                                var oOCGroup = m_oProperties.LookupOCGroup(oGroup) as OCGroup;
                                if (oOCGroup != null)
                                    oRBGroup.Add(oOCGroup);
                            }
                        }
                    }
                    // An inner array is added even when it is empty or has no resolvable groups,
                    // so the count matches the source array.
                    m_oRBGroups.Add(oRBGroup);
                }
            }

            // Locked
            m_oOCGLocked.Clear();   
            ParseOCGArray(KEY_LOCKED, m_oOCGLocked);
        }

        /// <summary>
        /// Rebuilds the optional content configuration dictionary
        /// </summary>
        public void Rebuild()
        {
            bool bExisted = m_oDict != null;
            if (bExisted)
            {
                // An existing indirect dictionary is marked for editing before any of its keys
                // change.
                if (m_oDict.PDFXRefPtrRoot != null) m_oDoc.Edit(m_oDict.PDFXRefPtrRoot);
            }
            else
                m_oDict = new PDFDictionary();

            // Name
            if (String.IsNullOrEmpty(m_sName))
                m_oDict.Remove(KEY_NAME);
            else
                m_oDict[KEY_NAME] = new PDFTextString(m_sName).Encode();

            // Creator
            if (String.IsNullOrEmpty(m_sCreator))
                m_oDict.Remove(KEY_CREATOR);
            else
                m_oDict[KEY_CREATOR] = new PDFTextString(m_sCreator).Encode();

            // BaseState
            switch (m_eBaseState)
            {
                // ON is the value assumed when BaseState is absent (see Parse), so the key is
                // dropped instead of written.
                case OCStateEnum.ON:
                    m_oDict.Remove(KEY_BASESTATE);
                    break;
                case OCStateEnum.OFF:
                    m_oDict[KEY_BASESTATE] = new PDFName(KEY_OFF);
                    break;
                case OCStateEnum.Unchanged:
                    m_oDict[KEY_BASESTATE] = new PDFName("Unchanged");
                    break;
            }

            // ON - not used if BaseState is ON
            if (m_oOCGON.Count == 0 || m_eBaseState == OCStateEnum.ON)
                m_oDict.Remove(KEY_ON);
            else
            {
                var oArray = new PDFArray();
                foreach (var oGroup in m_oOCGON)
                    oArray.Add(oGroup.Dict.PDFXRefPtr);
                m_oDict[KEY_ON] = oArray;
            }

            // OFF - not used if BaseState is OFF
            if (m_oOCGOFF.Count == 0 || m_eBaseState == OCStateEnum.OFF)
                m_oDict.Remove(KEY_OFF);
            else
            {
                var oArray = new PDFArray();
                foreach (var oGroup in m_oOCGOFF)
                    oArray.Add(oGroup.Dict.PDFXRefPtr);
                m_oDict[KEY_OFF] = oArray;
            }

            // Intent
            if ((m_eIntent & OCIntentEnum.All) == OCIntentEnum.All)
                m_oDict[KEY_INTENT] = new PDFName("All");
            else if ((m_eIntent & OCIntentEnum.View) == OCIntentEnum.View)
            {
                if ((m_eIntent & OCIntentEnum.Design) == OCIntentEnum.Design)
                {
                    // View together with Design is the only combination written as an array.
                    var oArray = new PDFArray();
                    oArray.Add(new PDFName("View"));
                    oArray.Add(new PDFName("Design"));
                    m_oDict[KEY_INTENT] = oArray;
                }
                else
                    m_oDict.Remove(KEY_INTENT);
            }
            else if ((m_eIntent & OCIntentEnum.Design) == OCIntentEnum.Design)
                m_oDict[KEY_INTENT] = new PDFName("Design");
            else
                m_oDict.Remove(KEY_INTENT);

            // Usage Applications
            if (m_oUsageApplications.Count == 0)
                m_oDict.Remove(KEY_AS);
            else
            {
                var oArray = new PDFArray();
                foreach (var oUsageApplication in m_oUsageApplications)
                {
                    // Each usage application rebuilds its own dictionary first. It is then stored
                    // by indirect reference if it has one, otherwise inline.
                    oUsageApplication.Rebuild();
                    if (oUsageApplication.Dict.PDFXRefPtr != null)
                        oArray.Add(oUsageApplication.Dict.PDFXRefPtr);
                    else
                        oArray.Add(oUsageApplication.Dict);
                }
                m_oDict[KEY_AS] = oArray;
            }

            // Order
            if (m_oOrder == null || m_oOrder.Children == null || m_oOrder.Children.Count == 0)
                m_oDict.Remove(KEY_ORDER);
            else
            {
                var oArray = new PDFArray();
                foreach (var oOrder in m_oOrder.Children)
                    RebuildOrder(oOrder, oArray);
                m_oDict[KEY_ORDER] = oArray;
            }

            // ListMode
            switch (m_eListMode)
            {
                case OCListModeEnum.AllPages:
                    m_oDict.Remove(KEY_LISTMODE);
                    break;
                case OCListModeEnum.VisiblePages:
                    m_oDict[KEY_LISTMODE] = new PDFName("VisiblePages");
                    break;
            }

            // Radio Button Groups
            if (m_oRBGroups.Count == 0)
                m_oDict.Remove(KEY_RBGROUPS);
            else
            {
                var oArrayGroup = new PDFArray();
                foreach (var oGroup in m_oRBGroups)
                {
                    var oArray = new PDFArray();
                    foreach (var item in oGroup)
                        oArray.Add(item.Dict.PDFXRefPtr);
                    oArrayGroup.Add(oArray);
                }
                m_oDict[KEY_RBGROUPS] = oArrayGroup;
            }

            // Locked
            if (m_oOCGLocked.Count == 0)
                m_oDict.Remove(KEY_LOCKED);
            else
            {
                var oArray = new PDFArray();
                foreach (var oGroup in m_oOCGLocked)
                    oArray.Add(oGroup.Dict.PDFXRefPtr);
                m_oDict[KEY_LOCKED] = oArray;
            }

            // A dictionary created here is added to the document only once it is fully populated,
            // and only once. Later rebuilds edit it in place.
            if (!bExisted)
                m_oDoc.Add(m_oDict);
        }

        /// <summary>
        /// Rebuild the order information from the order structure - order structure is not flat, so recursive
        /// </summary>
        /// <param name="pOrder">The top-level/parent OCOrder</param>
        /// <param name="pArray">The array to add information to</param>
        private void RebuildOrder(OCOrder pOrder, PDFArray pArray)
        {
            switch (pOrder.OrderType)
            {
                // A group entry is written as its reference, followed by a nested array of its
                // children when it has any.
                case OCOrder.OrderTypeEnum.Normal:
                    {
                        pArray.Add(pOrder.OCGroup.Dict.PDFXRefPtr);
                        if (pOrder.Children != null && pOrder.Children.Count > 0)
                        {
                            var oArray = new PDFArray();
                            foreach (var oChild in pOrder.Children)
                                RebuildOrder(oChild, oArray);
                            pArray.Add(oArray);
                        }
                    }
                    break;
                // A titled group is written as one array whose first element is the title string,
                // followed by its children.
                case OCOrder.OrderTypeEnum.Group:
                    {
                        var oArray = new PDFArray();
                        oArray.Add(new PDFTextString(pOrder.Title).Encode());
                        if (pOrder.Children != null && pOrder.Children.Count > 0)
                        {
                            foreach (var oChild in pOrder.Children)
                                RebuildOrder(oChild, oArray);
                        }
                        pArray.Add(oArray);
                    }
                    break;
            }
        }

        /// <summary>
        /// Add a new OCG
        /// </summary>
        internal void AddOCGroup(OCGroup pGroup, bool pAddToOrder, bool pOn, bool pLocked)
        {
            if (pAddToOrder)
            {
                if (m_oOrder == null)
                    m_oOrder = new OCOrder(this, null, (OCGroup)null);
                var oOrder = new OCOrder(this, m_oOrder, pGroup);                
                m_oOrder.AddChild(oOrder);
            }
            // A group is listed only where its state differs from the base state. For example, on
            // under base ON adds nothing.
            if (pOn)
            {
                if (m_eBaseState != OCStateEnum.ON)
                    m_oOCGON.Add(pGroup);
            }
            else if (m_eBaseState != OCStateEnum.OFF)
            {
                m_oOCGOFF.Add(pGroup);
            }
            // Locked is kept in a separate list with no base state, so it is always recorded when
            // requested.
            if (pLocked)
            {
                // Always need to add as locked will not be calculated from the base state
                m_oOCGLocked.Add(pGroup);
            }
         }

        /// <summary>
        /// Parse an OCG array
        /// </summary>
        /// <param name="pKey">Key in the array to find</param>
        /// <param name="pArray">out: OCGroup array</param>
        private void ParseOCGArray(string pKey, List<OCGroup> pArray)
        {
            var oArray = m_oDoc.GetXRefItem(m_oDict[pKey]) as PDFArray;
            if (oArray != null)
            {
                foreach (var item in oArray)
                {
                    var oGroup = item as PDFXRefPtr;
                    if (oGroup != null)
                    {
                        var oOCGroup = m_oProperties.LookupOCGroup(oGroup) as OCGroup;
                        if (oOCGroup != null)
                            pArray.Add(oOCGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Turning a group on switches off every other group that shares any radio button group
        /// with it. Turning a group off changes no other group.
        /// </summary>
        internal void SetOCGroupState(OCGroup pOCGroup, bool pOn)
        {
            pOCGroup.SetOnState(pOn);
            if (pOn)
            {
                foreach (var oRBGroup in m_oRBGroups)
                {
                    if (oRBGroup.Contains(pOCGroup))
                    {
                        // Turn off all other OCGroups in the RBGroup
                        foreach (var g in oRBGroup)
                        {
                            if (g == pOCGroup)
                                continue;
                            if (g.On)
                                g.SetOnState(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first usage application whose event matches the override is used. Override
        /// values other than Print or Export change nothing.
        /// </summary>
        internal void SetOverride(OCOverrideEnum pOverride)        
        {
            if (m_oUsageApplications != null)
            {
                OCUsageApplication oUsageApp = null;
                foreach (var oApp in m_oUsageApplications)
                {
                    if (pOverride == OCOverrideEnum.Print && oApp.EventType == OCEventTypeEnum.Print)
                    {
                        oUsageApp = oApp;
                        break;
                    }
                    if (pOverride == OCOverrideEnum.Export && oApp.EventType == OCEventTypeEnum.Export)
                    {
                        oUsageApp = oApp;
                        break;
                    }
                }
                if (oUsageApp != null && oUsageApp.OCGs != null)
                {
                    foreach (var oOCGroup in oUsageApp.OCGs)
                    {
                        if (oOCGroup != null)
                            oOCGroup.SetOverride(pOverride);
                    }
                }
            }
        }

        /// <summary>
        /// Only Sight usage applications whose groups carry a zoom range are considered.
        /// </summary>
        internal bool TryProcessScaleChanged(float pScale)
        {
            bool bChanged = false;
            bool bCalledEventBefore = true;

            // See PDF is there is anything to update when changing scales (sight change)
            if (m_oUsageApplications != null)
            {
                foreach (OCUsageApplication oUsageApp in m_oUsageApplications)
                {
                    if (oUsageApp.EventType == OCEventTypeEnum.View && oUsageApp.OCGs != null)
                    {
                        foreach (OCGroup oOCGroup in oUsageApp.OCGs)
                        {
                            if (oOCGroup != null && oOCGroup.Usage != null && oOCGroup.Usage.HasZoom)
                            {
                                // The lower bound is inclusive and the upper strict. With ZoomMin 1
                                // and ZoomMax 4, a scale of 4 gives off and a scale of 1 or 2 gives on.
                                bool newState = oOCGroup.Usage.ZoomMin <= pScale && oOCGroup.Usage.ZoomMax > pScale;
                                if (newState != oOCGroup.On)
                                {
                                    // The before-change event is raised at most once per call, and
                                    // only when at least one group actually changes.
                                    if (bCalledEventBefore)
                                    {
                                        m_oDoc.Documents.DoOptionalContentBeforeChanged(m_oDoc);
                                        bCalledEventBefore = false;
                                    }
                                    oOCGroup.SetOnState(newState);
                                    bChanged = true;
                                }
                            }
                        }
                    }
                }
            }
            // Update the display if something changed; no need to do this in another method
            if (bChanged)
                m_oDoc.Documents.DoOptionalContentChanged(m_oDoc, OCChangedModeEnum.FullRefresh);
            // True means at least one group changed state and both events were raised.
            return bChanged;
        }

        public override string ToString()
        {
            // The default configuration always shows the shared default label, even when it has a
            // name of its own.
            if (this == m_oProperties.DefaultConfiguration)
                return Resources.StrDefault;
            if (!String.IsNullOrEmpty(m_sName))
                return m_sName;
            return "Unknown";
        }

        /// <summary>
        /// Each removed group is taken out of every list and every radio button group. Order
        /// entries that point to it are removed as well.
        /// </summary>
        internal void RemoveOCGroups(HashSet<OCGroup> pOCGroups)
        {
            foreach (var oGroup in pOCGroups)
            {
                //Remove references in the lists
                if (m_oOCGON.Contains(oGroup))
                    m_oOCGON.Remove(oGroup);
                if (m_oOCGOFF.Contains(oGroup))
                    m_oOCGOFF.Remove(oGroup);
                if (m_oOCGLocked.Contains(oGroup))
                    m_oOCGLocked.Remove(oGroup);
                foreach (var list in m_oRBGroups)
                {
                    if (list.Contains(oGroup))
                        list.Remove(oGroup);
                }
                //Remove references in the order
                if (m_oOrder != null)
                {
                    // Removing the group of the root order node drops the whole order tree.
                    if (pOCGroups.Contains(m_oOrder.OCGroup))
                        m_oOrder = null; // Assume if you are nuking the top level, you wiped it all; as this is necessary to avoid infinite recursion
                    else
                        m_oOrder.RemoveOCGroups(pOCGroups);
                }
            }
        }

        internal void RemoveOCOrders(HashSet<OCOrder> pOCOrders)
        {
            foreach (var oOrder in pOCOrders)
            {
                if (m_oOrder != null)
                {
                    // Removing the root order node drops the whole order tree.
                    if (pOCOrders.Contains(m_oOrder))
                        m_oOrder = null; // Assume if you are nuking the top level, you wiped it all; as this is necessary to avoid infinite recursion
                    else
                        m_oOrder.RemoveOCOrders(pOCOrders);
                }
            }
        }

        /// <summary>
        /// Remove an ocg - will also remove it from other lists
        /// </summary>
        /// <param name="pOCOrder">Order pointing at the OCG to remove</param>
        /// <param name="pLight">light: doesn't remove from other lists</param>
        /// <param name="pRebuild">Rebuild the configuration after removal</param>
        internal bool Remove(OCOrder pOCOrder, bool pLight, bool pRebuild)
        {
            // A light removal leaves the state lists alone. Moves use it, because the group stays
            // in the configuration.
            if (!pLight)
            {
                // The list entries are cleared only when the order tree holds this group at most
                // once. A group that still appears elsewhere in the tree keeps its state.
                if (m_oOrder.ReferenceCount(pOCOrder.OCGroup) <= 1)
                {
                    if (m_oOCGON.Contains(pOCOrder.OCGroup))
                        m_oOCGON.Remove(pOCOrder.OCGroup);
                    if (m_oOCGOFF.Contains(pOCOrder.OCGroup))
                        m_oOCGOFF.Remove(pOCOrder.OCGroup);
                    if (m_oOCGLocked.Contains(pOCOrder.OCGroup))
                        m_oOCGLocked.Remove(pOCOrder.OCGroup);
                    foreach (var oRBGroup in m_oRBGroups)
                    {
                        if (oRBGroup.Contains(pOCOrder.OCGroup))
                            oRBGroup.Remove(pOCOrder.OCGroup);
                    }
                }
            }
            // Only orders that belong to this configuration are detached here. Any other order
            // returns false.
            if (pOCOrder != null && pOCOrder.OCConfiguration == this)
            {
                bool ret = false;
                // Removing the root order leaves the configuration with no order of its own, so
                // Order falls back to the default configuration's.
                if (pOCOrder == m_oOrder && m_oOrder != null)
                {
                    m_oOrder = null;
                    ret = true;
                }
                else
                    ret = pOCOrder.Parent.RemoveOCOrder(pOCOrder);

                if (ret && pRebuild)
                    this.Rebuild();
                return ret;
            }
            return false;
        }

        public void AddSibling(OCOrder pBrother, OCOrder pNewSibling, bool pBefore, bool pRebuild)
        {
            if (pBrother == null || pNewSibling == null)
                return;
            bool bChanged = false;
            OCOrder oParent = pBrother.Parent;
            // A root order has no parent, so it cannot take siblings. The call stops here, before
            // anything is detached.
            if (oParent == null)
                return;
            // The new sibling is first detached from its current configuration by a light removal,
            // so group states and locks survive the move.
            if (pNewSibling.OCConfiguration != null)
            {
                bChanged = pNewSibling.OCConfiguration.Remove(pNewSibling, true, false);
            }
            int nIndex = 0;
            int nCount = oParent.Children.Count;
            // If the brother is not found, the index ends at the child count and the new sibling
            // is appended.
            for (; nIndex < nCount; nIndex++)
            {
                if (oParent.Children[nIndex] == pBrother)
                    break;
            }
            //Off by one if adding after;
            if (!pBefore)
                nIndex++;
            //Prevent out of ranges
            if (nIndex < 0)
                nIndex = 0;
            // When the brother is not found and pBefore is false, the index is nCount + 1. It is
            // clamped back to nCount.
            if (nIndex > nCount)
                nIndex = nCount;
            oParent.AddChildAt(nIndex, pNewSibling);
            if (pRebuild)
                this.Rebuild();
            // The move event is raised only when a detach from an earlier place actually happened.
            if (bChanged)
                m_oProperties.Document.Documents.DoOptionalContentChanged(m_oProperties.Document, OCChangedModeEnum.Move);
        }

        public void AddChild(OCOrder pParent, OCOrder pNewChild, bool pRebuild)
        {
            if (pParent == null || pNewChild == null)
                return;
            bool bChanged = false;
            // An order that is already attached is moved, but only if detaching it succeeds.
            // Otherwise nothing is added.
            if (pNewChild.OCConfiguration != null)
            {
                bChanged = pNewChild.OCConfiguration.Remove(pNewChild, true, false);
                if (!bChanged)
                    return; // if we are adding a child somewhere, we shouldn't be telling others we changed; there must already be a child in the right place
            }
            // The new child is always appended after the existing children. A parent with no child
            // list gets index 0.
            int nIndex = pParent.Children != null ? pParent.Children.Count : 0;
            pParent.AddChildAt(nIndex, pNewChild);
            if (pRebuild)
                this.Rebuild();
            if (bChanged)
                m_oProperties.Document.Documents.DoOptionalContentChanged(m_oProperties.Document, OCChangedModeEnum.Move);
        }

        /// <summary>
        /// Searches the effective order, so a configuration without its own order searches the
        /// default configuration's order.
        /// </summary>
        public OCOrder FindOrder(string pName)
        {
            if (Order != null)
                return Order.FindOrder(pName);
            return null;
        }

        public OCOrder FindOrder(OCGroup pOCGroup)
        {
            if (Order != null)
                return Order.FindOrder(pOCGroup);
            return null;
        }

        /// <summary>
        /// Groups with no order entry are skipped, so the result can be shorter than the input. Its
        /// entries keep the input order.
        /// </summary>
        public List<OCOrder> FindOrders(List<OCGroup> pOCGroups)
        {
            List<OCOrder> list = new List<OCOrder>();
            foreach (var oCGroup in pOCGroups)
            {
                var oOrder = FindOrder(oCGroup);
                if (oOrder != null)
                    list.Add(oOrder);
            }
            return list;
        }
    }
    #endregion
}
