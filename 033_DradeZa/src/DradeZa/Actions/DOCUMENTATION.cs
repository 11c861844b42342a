namespace DradeZa.Actions {
    /// <summary>
    /// An action item is an action object, an instance ID and an optional list of links.
    /// </summary>
    public class NORLANIAActionItem {
        private Document mDoc;
        private NORLANIAActions mActions;
        private DradeZa.PDFTypes.PDFDictionary mDict;
        private DradeZa.Actions.AAction mAction;
        private bool mFlattening;
        private int mRefCount;
        /// <summary>
        /// Constructor for existing actions in the document class.
        /// </summary>
        /// <param name="pDoc">The document.</param>
        /// <param name="pActions">The actions object.</param>
        /// <param name="pDict">The dictionary.</param>
        internal NORLANIAActionItem(Document pDoc, NORLANIAActions pActions, DradeZa.PDFTypes.PDFDictionary pDict) {
            mDoc = pDoc;
            mActions = pActions;
            mDict = pDict;
            mFlattening = false;
            mRefCount = -1;
        }
        /// <summary>
        /// Constructor for new actions.
        /// </summary>
        /// <param name="pDoc">The document.</param>
        /// <param name="pActions">The actions container object.</param>
        /// <param name="pActionID">The action ID.</param>
        /// <param name="pInstanceID">The instance ID.</param>
        /// <param name="pAction">The action object.</param>
        internal NORLANIAActionItem(Document pDoc, NORLANIAActions pActions, string pActionID, string pInstanceID, DradeZa.Actions.AAction pAction) {
            mDoc = pDoc;
            mActions = pActions;
            mDict = new DradeZa.PDFTypes.PDFDictionary();
            mDict["AID"] = new DradeZa.PDFTypes.PDFString(pActionID, DradeZa.PDFTypes.PDFStringEncodeEnum.Default);
            mDict["IID"] = new DradeZa.PDFTypes.PDFString(pInstanceID, DradeZa.PDFTypes.PDFStringEncodeEnum.Default);
            mAction = pAction;
            if (mAction != null) {
                mDict["A"] = pAction.GetPDFObject();
            }
            mFlattening = false;
            mRefCount = -1;
        }
        /// <summary>
        /// Constructor for newly imported actions.
        /// </summary>
        /// <param name="pDoc">The document.</param>
        /// <param name="pActions">The actions container object.</param>
        /// <param name="pNode">The node containing the action data.</param>
        internal NORLANIAActionItem(Document pDoc, NORLANIAActions pActions, System.Xml.XmlNode pNode) {
            mDoc = pDoc;
            mActions = pActions;
            mDict = new DradeZa.PDFTypes.PDFDictionary();
            mFlattening = false;
            mRefCount = -1;
            ReadFromXml(pNode);
        }
        /// <summary>
        /// Reads the action data from an imported node.
        /// </summary>
        /// <param name="pNode">The node containing the action data.</param>
        private void ReadFromXml(System.Xml.XmlNode pNode) {
            // The instance ID is read before the action data because ImportDictionary is given it
            // to name the streams it builds.
            string instanceID = pNode.SelectSingleNode("InstanceID").FirstChild.Value;
            ActionID = pNode.SelectSingleNode("ID").FirstChild.Value;
            InstanceID = instanceID;
            System.Xml.XmlNode rawNode = pNode.SelectSingleNode("Raw");
            // A missing or empty Raw element leaves the item with an ID pair but no action.
            if (rawNode != null && rawNode.FirstChild != null) {
                string data = DradeZa.Util.PDFUtil.ZippedHexStringToString(rawNode.FirstChild.Value);
                DradeZa.PDFTypes.PDFDictionary rawDict = DradeZa.PDFTypes.PDFObject.ParseData(data) as DradeZa.PDFTypes.PDFDictionary;
                if (rawDict != null) {
                    System.Collections.Generic.Dictionary<string, string> streams = new System.Collections.Generic.Dictionary<string, string>();
                    DradeZa.PDFTypes.PDFDictionary actionDict = DradeZa.Actions.AAction.ImportDictionary(streams, instanceID, mDoc, rawDict);
                    if (actionDict != null) {
                        // The imported action dictionary is added as its own object and stored by
                        // reference, not inline.
                        mDict["A"] = mDoc.AddObject(actionDict).ToReference();
                        mAction = DradeZa.Actions.AAction.Create(mDoc, actionDict);
                    }
                }
            }
        }
        /// <summary>
        /// <para>Gets or sets the action ID.</para>
        /// <para>This is meant to be a value that represents the action that is linked to. For example
        /// each "Goto Page" Action in a document may have a different InstanceID, but each will have
        /// the ActionID of "Goto Page". This value is used by the Summary navigator to group actions
        /// together.</para>
        /// <para>Setting this value could break the Summary navigation</para>
        /// </summary>
        /// <value>The action ID.</value>
        public string ActionID {
            get {
                // Assumes AID holds a string; a missing or differently typed entry makes this
                // throw.
                DradeZa.PDFTypes.PDFString value = mDict["AID"] as DradeZa.PDFTypes.PDFString;
                return value.Value;
            }
            private set {
                mDict["AID"] = new DradeZa.PDFTypes.PDFString(value, DradeZa.PDFTypes.PDFStringEncodeEnum.Default);
            }
        }
        /// <summary>
        /// <para>Gets or sets the instance ID.</para>
        /// <para>This is meant to be a unique ID. If comparing two actions within a document, the
        /// InstanceID should be used. The contents of the Action dictionary should be compared
        /// using the AAction.RawDictionary property if you need to know the contents of the action
        /// were the same. The InstanceID will always be unique within the document. If you are
        /// copying actions from a different document that your current document then a AAction
        /// with the same InstanceID could exist in your document, but with different content.
        /// </para>
        /// </summary>
        /// <value>The instance ID.</value>
        public string InstanceID {
            get {
                // Assumes IID holds a string; a missing or differently typed entry makes this
                // throw.
                DradeZa.PDFTypes.PDFString value = mDict["IID"] as DradeZa.PDFTypes.PDFString;
                return value.Value;
            }
            private set {
                mDict["IID"] = new DradeZa.PDFTypes.PDFString(value, DradeZa.PDFTypes.PDFStringEncodeEnum.Default);
            }
        }
        /// <summary>
        /// Adds the melted link.
        /// </summary>
        /// <param name="pAnnLink"></param>
        public void AddMeltedLink(DradeZa.Annotations.AnnotationHyperlink pAnnLink) {
            // Marks the action list as edited before the Links array is changed so the change is
            // saved with the document.
            mActions.Edit();
            DradeZa.PDFTypes.PDFArray links = mDict["Links"] as DradeZa.PDFTypes.PDFArray;
            if (links == null) {
                links = new DradeZa.PDFTypes.PDFArray();
                mDict["Links"] = links;
            }
            // Links are stored as annotation dictionaries; BeforeFlatten matches entries that are
            // references or such dictionaries.
            links.Add(pAnnLink.GetDictionary());
        }
        private static DradeZa.Annotations.AnnotationHyperlink FindLink(DradeZa.Page pPage, DradeZa.PDFTypes.PDFDictionary pDict) {
            pPage.LoadAnnotations(false);
            return pPage.FindAnnotation(annotation => annotation is DradeZa.Annotations.AnnotationHyperlink && object.ReferenceEquals(((DradeZa.Annotations.AnnotationHyperlink)annotation).GetDictionary(), pDict)) as DradeZa.Annotations.AnnotationHyperlink;
        }
        /// <summary>
        /// Called before the page flattens. Performs any operations required before flattening.
        /// </summary>
        /// <param name="pPage">The page.</param>
        /// <param name="pFlattenHyperlinks">if set to <c>true</c> [hyperlinks].</param>
        /// <param name="pFlattenOCGs">The OCGs to remove hyperlinks from.</param>
        internal void BeforeFlatten(DradeZa.Page pPage, bool pFlattenHyperlinks, System.Collections.Generic.List<DradeZa.OptionalContent.IOCGroup> pFlattenOCGs) {
            try {
                // Set while links are removed here so that OnLinkDeleted, reached through
                // DeletePage annotation removal, does not edit the same Links array this loop is
                // walking.
                mFlattening = true;
                bool edited = false;
                DradeZa.PDFTypes.PDFArray links = mDict["Links"] as DradeZa.PDFTypes.PDFArray;
                if (links != null) {
                    // Walks the array backwards so that RemoveAt does not shift the entries still
                    // to be visited.
                    for (int index = links.Length - 1; index >= 0; index--) {
                        DradeZa.PDFTypes.PDFXRefPtr ptr = links[index] as DradeZa.PDFTypes.PDFXRefPtr;
                        DradeZa.PDFTypes.PDFDictionary linkDict = links[index] as DradeZa.PDFTypes.PDFDictionary;
                        if (ptr != null || linkDict != null) {
                            DradeZa.Annotations.AnnotationHyperlink link = ptr != null ? pPage.FindAnnotation(ptr) as DradeZa.Annotations.AnnotationHyperlink : FindLink(pPage, linkDict);
                            if (link != null) {
                                DradeZa.OptionalContent.IOCGroup group = null;
                                if (link.GetDictionary().ContainsKey("OC")) {
                                    // An OC entry that is not a reference gives a null pointer
                                    // here, which FindOCGroup receives as is.
                                    DradeZa.PDFTypes.PDFXRefPtr groupPtr = link.GetDictionary()["OC"] as DradeZa.PDFTypes.PDFXRefPtr;
                                    group = mDoc.DocCatalog.FindOCGroup(groupPtr);
                                }
                                // A null OCG list removes every link found on the page. Otherwise
                                // a link inside an optional content group goes only if that group
                                // is listed, and a link with no group goes only when hyperlinks
                                // are flattened.
                                if (pFlattenOCGs == null || (group != null && pFlattenOCGs.Contains(group)) || (group == null && pFlattenHyperlinks)) {
                                    pPage.DeleteAnnotation(link);
                                    // Marks the action list as edited only once, on the first link
                                    // removed, and only if some link is removed at all.
                                    if (!edited) {
                                        mActions.Edit();
                                        edited = true;
                                    }
                                    links.RemoveAt(index);
                                }
                            }
                        }
                    }
                    // An empty Links array is dropped so that RemoveReference can treat the
                    // missing key as meaning no links are left.
                    if (edited && links.Length == 0) {
                        mDict.Remove("Links");
                    }
                }
            } finally {
                mFlattening = false;
            }
        }
        /// <summary>
        /// Called when the links annotations are actually deleted from a page.
        /// </summary>
        /// <param name="pAnnLink"></param>
        /// <returns></returns>
        internal bool OnLinkDeleted(DradeZa.Annotations.AnnotationHyperlink pAnnLink) {
            // During BeforeFlatten the link is already taken out of the Links array by that loop,
            // so returning false stops a second removal.
            if (mFlattening) {
                return false;
            }
            DradeZa.PDFTypes.PDFArray links = mDict["Links"] as DradeZa.PDFTypes.PDFArray;
            if (links != null) {
                // Matches on the annotation's dictionary object, so the link must be the same
                // instance that was added.
                int index = links.IndexOf(pAnnLink.GetDictionary());
                if (index >= 0) {
                    mActions.Edit();
                    links.RemoveAt(index);
                    if (links.Length == 0) {
                        mDict.Remove("Links");
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// <para>Gets or sets the AAction dictionary for this item.</para>
        /// </summary>
        /// <value>The action internal.</value>
        public DradeZa.Actions.AAction AAction {
            get {
                // The action object is built lazily from the A entry the first time it is asked
                // for and then cached.
                if (mAction == null) {
                    DradeZa.PDFTypes.PDFObject actionObject = mDict["A"];
                    if (actionObject != null) {
                        mAction = DradeZa.Actions.AAction.Create(mDoc, actionObject);
                    }
                }
                return mAction;
            }
            set {
                mActions.Edit();
                // A null value removes the A entry rather than storing a null.
                if (value != null) {
                    mAction = value;
                    mDict["A"] = value.GetPDFObject();
                    return;
                }
                mAction = null;
                mDict.Remove("A");
            }
        }
        /// <summary>
        /// Returns the number of annotations that use this AAction.
        /// </summary>
        public int RefrerenceCount {
            get {
                CountReferences();
                return mRefCount;
            }
        }
        /// <internal/>
        internal void CountReferences() {
            // A negative count means not yet counted; both constructors start at -1, so the first
            // call walks every annotation on every page and later calls reuse the cached value.
            if (mRefCount < 0) {
                mRefCount = 0;
                DradeZa.Annotations.AnnotationMarkup markup;
                foreach (DradeZa.Page page in mDoc.DocCatalog.Pages) {
                    // Annotations must be loaded before each page's list is read, or markups on
                    // pages not yet loaded would be missed.
                    page.LoadAnnotations(false);
                    foreach (DradeZa.Annotations.Annotation annotation in page.Annotations) {
                        markup = annotation as DradeZa.Annotations.AnnotationMarkup;
                        if (markup != null && markup.Action == this) {
                            mRefCount++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes a markup from the count of markups that reference this action item and removes
        /// the item from the document when it is no longer used.
        /// </summary>
        /// <param name="pAnnMarkup"></param>
        /// <param name="pSkipDelete"></param>
        internal void RemoveReference(DradeZa.Annotations.AnnotationMarkup pAnnMarkup, bool pSkipDelete) {
            CountReferences();
            // Never goes below zero, so a removal for a markup that was not counted leaves the
            // count at zero.
            if (mRefCount > 0) {
                mRefCount--;
            }
            // The item is dropped from the document only when no markup uses it, the caller has
            // not asked to keep it, and no links are stored on it.
            if (mRefCount == 0 && !pSkipDelete && !mDict.ContainsKey("Links")) {
                mActions.RemoveItem(this);
            }
        }
        /// <summary>
        /// Gets the dictionary of this item.
        /// </summary>
        internal DradeZa.PDFTypes.PDFDictionary Dictionary {
            get {
                return mDict;
            }
        }
        /// <summary>
        /// Writes to XML.
        /// </summary>
        /// <param name="pWriter">The writer.</param>
        /// <param name="pStreamList">The p stream list.</param>
        internal void WriteToXml(System.Xml.XmlTextWriter pWriter, System.Collections.Generic.List<string> pStreamList) {
            // Elements are written in the order ID, InstanceID, Raw; ReadFromXml finds them by
            // name, so the order does not matter for reading.
            string instanceID = InstanceID;
            pWriter.WriteElementString("ID", ActionID);
            pWriter.WriteElementString("InstanceID", instanceID);
            System.Collections.Generic.Dictionary<string, string> streams = new System.Collections.Generic.Dictionary<string, string>();
            DradeZa.Actions.AAction action = this.AAction;
            if (action != null) {
                DradeZa.PDFTypes.PDFDictionary rawDict = action.ExportDictionary(streams, instanceID);
                if (rawDict != null) {
                    pWriter.WriteElementString("Raw", DradeZa.Util.PDFUtil.StringToZippedHexString(rawDict.ToPDFString()));
                }
                string stream;
                // Only the stream values are gathered; duplicates across items are written once
                // because the shared list is checked before adding.
                foreach (string key in streams.Keys) {
                    stream = streams[key];
                    if (!pStreamList.Contains(stream)) {
                        pStreamList.Add(stream);
                    }
                }
            }
        }
        /// <summary>
        /// Adds the specified annotation to the action.
        /// </summary>
        /// <param name="pAnnMarkup">The p ann markup.</param>
        public void Add(DradeZa.Annotations.AnnotationMarkup pAnnMarkup) {
            // Counts first so the increment adds to the real total; without it the cached -1 would
            // become 0 and the next count would be skipped.
            CountReferences();
            pAnnMarkup.Edit();
            pAnnMarkup.Action = this;
            pAnnMarkup.Rebuild();
            mRefCount++;
        }
    }
    /// <summary>
    /// <para>The actions class stores the list of actions that are defined in the document.</para>
    /// <para>Actions are stored in the catalog array. An array of dictionaries that has the strings AID and IID and a dictionary A.</para>
    /// <para>Newer versions of the software will load the IID value and store it in InstanceID and A in AAction. Links will be stored in Links array if they have been stored in the past.</para>
    /// <para>Actions are read/write at the NORLANIAActionItem level. That object contains the Instance and Links.</para>
    /// <para>Actions are assigned by InstanceID. You can only merge imports using this, but it prevents multiple actions from being created for a single first/second party action.</para>
    /// </summary>
    public class NORLANIAActions {
        private Document mDoc;
        private DradeZa.PDFTypes.PDFXRefPtr mXRefPtr;
        private DradeZa.PDFTypes.PDFArray mArray;
        private System.Collections.Generic.List<NORLANIAActionItem> mItems;
        /// <summary>
        /// New action object.
        /// </summary>
        /// <param name="pDoc">The document.</param>
        internal NORLANIAActions(Document pDoc) {
            mDoc = pDoc;
            mArray = new DradeZa.PDFTypes.PDFArray();
            // A new list is added to the document at once so that it has a reference for later
            // edits.
            DradeZa.PDFTypes.PDFXRef xref = mDoc.AddObject(mArray);
            mXRefPtr = xref.GetXRefPtr();
            LoadItems();
        }
        /// <summary>
        /// Existing action object.
        /// </summary>
        /// <param name="pDoc">The document.</param>
        internal NORLANIAActions(Document pDoc, DradeZa.PDFTypes.PDFXRefPtr pXRefPtr) {
            mDoc = pDoc;
            mXRefPtr = pXRefPtr;
            // If the referenced object is not an array, mArray is null and LoadItems will throw.
            mArray = mDoc.ResolveObject(mXRefPtr) as DradeZa.PDFTypes.PDFArray;
            LoadItems();
        }
        /// <internal/>
        internal DradeZa.PDFTypes.PDFXRefPtr XRefPtr {
            get {
                return mXRefPtr;
            }
        }
        /// <internal/>
        private void LoadItems() {
            mItems = new System.Collections.Generic.List<NORLANIAActionItem>();
            for (int index = 0; index < mArray.Length; index++) {
                DradeZa.PDFTypes.PDFDictionary dict = mArray[index] as DradeZa.PDFTypes.PDFDictionary;
                if (dict != null) {
                    NORLANIAActionItem item = new NORLANIAActionItem(mDoc, this, dict);
                    mItems.Add(item);
                }
            }
        }
        /// <summary>
        /// Finds the action item with the given instance ID. Null if not found.
        /// </summary>
        /// <param name="pInstanceID">The p instance ID.</param>
        /// <returns></returns>
        public DradeZa.Actions.NORLANIAActionItem FindInstance(string pInstanceID) {
            foreach (NORLANIAActionItem item in mItems) {
                // The first item with a matching instance ID wins.
                if (item.InstanceID == pInstanceID) {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// Allows an action with a unique ActionID to be found. This is useful when existing actions
        /// are know, but the specific instance of the action is no longer important.
        /// </summary>
        /// <param name="pActionID">The ActionID.</param>
        /// <param name="pAction">The action found.</param>
        /// <returns>True if the action was found, false otherwise.</returns>
        public bool TryFindUniqueInstance(string pActionID, out DradeZa.Actions.NORLANIAActionItem pAction) {
            pAction = null;
            // Returns false when more than one item has the ID, so a found item is always the only
            // one with that ActionID.
            foreach (NORLANIAActionItem item in mItems) {
                if (item.ActionID == pActionID) {
                    if (pAction != null) {
                        pAction = null;
                        return false;
                    }
                    pAction = item;
                }
            }
            return pAction != null;
        }
        /// <summary>
        /// Creates an action in the document. Items created with this tool will not have any links associated to them.
        /// </summary>
        /// <param name="pAction">Action to create.</param>
        /// <param name="pActionID">The action ID.</param>
        /// <param name="pInstanceID">The instance ID.</param>
        /// <returns>The created action item</returns>
        public DradeZa.Actions.NORLANIAActionItem CreateAction(DradeZa.Actions.AAction pAction, string pActionID, string pInstanceID) {
            NORLANIAActionItem item = new NORLANIAActionItem(mDoc, this, pActionID, pInstanceID, pAction);
            // The list object is marked as edited before the new dictionary is appended.
            mDoc.EditObject(XRefPtr);
            mArray.Add(item.Dictionary);
            mItems.Add(item);
            return item;
        }
        /// <summary>
        /// Creates an action.
        /// </summary>
        /// <param name="pDict">The dictionary.</param>
        /// <returns></returns>
        internal DradeZa.Actions.NORLANIAActionItem CreateAction(DradeZa.PDFTypes.PDFDictionary pDict) {
            NORLANIAActionItem item = new NORLANIAActionItem(mDoc, this, pDict);
            mDoc.EditObject(XRefPtr);
            mArray.Add(item.Dictionary);
            mItems.Add(item);
            return item;
        }
        /// <summary>
        /// Edits the action list.
        /// </summary>
        internal void Edit() {
            mDoc.EditObject(XRefPtr);
        }
        /// <summary>
        /// Performs the work on all the actions.
        /// </summary>
        /// <param name="pPage">The page.</param>
        /// <param name="pFlattenHyperlinks">if set to <c>true</c> [hyperlinks].</param>
        /// <param name="pFlattenOCGs">The OCGs.</param>
        internal void BeforeFlatten(DradeZa.Page pPage, bool pFlattenHyperlinks, System.Collections.Generic.List<DradeZa.OptionalContent.IOCGroup> pFlattenOCGs) {
            foreach (NORLANIAActionItem item in mItems) {
                item.BeforeFlatten(pPage, pFlattenHyperlinks, pFlattenOCGs);
            }
        }
        /// <summary>
        /// Does the action link annotation delete.
        /// </summary>
        /// <param name="pAnnLink">The annotation link.</param>
        internal void OnLinkDeleted(DradeZa.Annotations.AnnotationHyperlink pAnnLink) {
            // Stops at the first item that removed the link, so a link is taken out of at most one
            // item.
            foreach (NORLANIAActionItem item in mItems) {
                if (item.OnLinkDeleted(pAnnLink)) {
                    return;
                }
            }
        }
        /// <summary>
        /// Imports the actions from a source document
        /// </summary>
        /// <param name="pNode"></param>
        internal void ImportFromXml(System.Xml.XmlNode pNode) {
            // Marked edited up front, even when every node is skipped as a duplicate.
            mDoc.EditObject(mXRefPtr);
            System.Xml.XmlNodeList actionNodes = pNode.SelectNodes("Action");
            string instanceID;
            NORLANIAActionItem item;
            foreach (System.Xml.XmlNode actionNode in actionNodes) {
                instanceID = actionNode.SelectSingleNode("InstanceID").FirstChild.Value;
                // Imports are merged by instance ID: a node whose instance ID is already present
                // is skipped, so its content is not compared or replaced.
                if (FindInstance(instanceID) == null) {
                    item = new NORLANIAActionItem(mDoc, this, actionNode);
                    mArray.Add(item.Dictionary);
                    mItems.Add(item);
                }
            }
        }
        /// <summary>
        /// Writes to XML.
        /// </summary>
        /// <param name="pWriter">The p writer.</param>
        /// <param name="pStreamList">The p stream list.</param>
        internal void WriteToXml(System.Xml.XmlTextWriter pWriter, System.Collections.Generic.List<string> pStreamList) {
            foreach (NORLANIAActionItem item in mItems) {
                pWriter.WriteStartElement("Action");
                item.WriteToXml(pWriter, pStreamList);
                pWriter.WriteEndElement();
            }
        }
        /// <internalonly/>
        /// <summary>
        /// Removes references to its children items from the document.
        /// </summary>
        /// <param name="pItem"></param>
        internal void RemoveItem(DradeZa.Actions.NORLANIAActionItem pItem) {
            mDoc.EditObject(XRefPtr);
            int index = mItems.IndexOf(pItem);
            // Looks up by position in mItems and removes from mArray at that same position; this
            // relies on both lists holding the same items in the same order, which CreateAction,
            // ImportFromXml and LoadItems keep by adding to both together.
            mArray.RemoveAt(index);
            mItems.RemoveAt(index);
            // The document's cached data is invalidated after the removal.
            mDoc.Documents.Invalidate();
        }
    }
}
