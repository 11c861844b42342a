/*
 * Holds one PDF object dictionary together with a cached resources dictionary and a link to a
 * parent, so entries such as Resources can be inherited up the chain. LoadResources or
 * UpdateResources read the resources into m_oResources, or they are built on demand; most lookups
 * return null until then, so load before querying. The add, set and remove methods call Edit on
 * the holder of the changed data before changing it: an indirect subdictionary's pointer, else the
 * resources dictionary's pointer, else this object's. New names come from
 * GenerateUniqueResourceName, which avoids existing keys and names set aside with ReserveResource.
 */
using System;
using System.Collections.Generic;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Shading;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Functions;
using DradeZa.Util;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;

namespace DradeZa
{
    //Document object is super class for Page and XObject. DocObject mainly for use of page resource inheritance. DocObject is treated as an page resource container and page itself.
    public class DocObject : IPDFResourceResolver
    {
        public const string KEY_RESOURCES = "Resources";

        public const string RES_KEY_EXTGSTATE = "ExtGState";
        public const string RES_KEY_COLORSPACE = "ColorSpace";
        public const string RES_KEY_PATTERN = "Pattern";
        public const string RES_KEY_SHADING = "Shading";
        public const string RES_KEY_XOBJECT = "XObject";
        public const string RES_KEY_XOBJECT_FORM = "Form";
        public const string RES_KEY_XOBJECT_IMAGE = "Image";
        public const string RES_KEY_FONT = "Font";
        public const string RES_KEY_PROCSET = "ProcSet";
        public const string RES_KEY_PROPERTIES = "Properties";
        public const string RES_KEY_PROCSET_PDF = "PDF";
        public const string RES_KEY_PROCSET_TEXT = "Text";
        public const string RES_KEY_PROCSET_IMAGEB = "ImageB";
        public const string RES_KEY_PROCSET_IMAGEC = "ImageC";
        public const string RES_KEY_PROCSET_IMAGEI = "ImageI";

        /// <summary>
        /// Owning document, used to resolve indirect pointers and to record edits, deletions and
        /// new objects.
        /// </summary>
        protected Document m_oDoc;
        /// <summary>
        /// Cached resources. The field is null until LoadResources, one of the Build methods or
        /// ReplaceResourceDictionary sets it. After loading, it can be an ancestor's dictionary
        /// reached through inheritance, and additions then go into that shared dictionary.
        /// </summary>
        private PDFDictionary m_oResources;
        /// <summary>
        /// Set only by GetInheritance, when this object's own Resources entry is missing and a
        /// parent exists; nothing resets it to false.
        /// </summary>
        private bool m_bIsResourcesInherited;
        private FontResourceItem _fontResourceItem;
        //internal attribute
        internal PDFDictionary m_oDict;
        /// <summary>
        /// Next object up the inheritance chain; null ends every upward walk.
        /// </summary>
        internal DocObject m_oParent;

        /// <summary>
        /// Leaves the document, the dictionary and the parent unset; only the reserved-name table
        /// is created.
        /// </summary>
        internal DocObject()
        {
            m_oReservedResNames = new Dictionary<string, HashSet<string>>();
        }

        internal DocObject(Document pDoc, PDFDictionary pDict)
        {
            m_oDoc = pDoc;
            m_oResources = null;
            m_oParent = null;

            m_oDict = pDict;
            m_oReservedResNames = new Dictionary<string, HashSet<string>>();
        }

        internal DocObject(DocObject pParent, PDFDictionary pDict)
        {
            // The child shares its parent's document.
            m_oDoc = pParent.Document;
            m_oResources = null;
            m_oParent = pParent;

            m_oDict = pDict;
            m_oReservedResNames = new Dictionary<string, HashSet<string>>();
        }

        public string Key => m_oDoc.Key + m_oDict.Key;

        public Document Document => m_oDoc;

        internal PDFDictionary Dict => m_oDict;

        internal DocObject Parent => m_oParent;

        public PDFXRefPtr PDFXRefPtr => m_oDict.PDFXRefPtr;

        internal FontResourceItem FontResourceReference
        {
            get => _fontResourceItem;
            set => _fontResourceItem = value;
        }

        //---------
        //Form Object Methods
        //---------
        public class FormObjectWrapper
        {
            private FormObject m_oFormObject;
            internal FormObjectWrapper(FormObject pFormObject)
            {
                m_oFormObject = pFormObject;
            }
            internal FormObject FormObject => m_oFormObject;
        }

        public FormObjectWrapper EmbedFormObject(Document pSourceDocument, out string pResourceName)
        {
            // Converts page 0 of the source document into a form object in this document, then
            // registers it as an XObject.
            FormObjectWrapper foWrapper = new FormObjectWrapper(m_oDoc.DocCatalog.PageToForm(pSourceDocument, 0, BBRectangleF.Empty, null, -1, true));
            ReuseFormObject(foWrapper, out pResourceName);
            return foWrapper;
        }

        /// <summary>
        /// Each call registers the form under a fresh name built from "FO". After "FO" is taken,
        /// later calls give "FO1", "FO2" and so on, so one form can sit under several names.
        /// </summary>
        public void ReuseFormObject(FormObjectWrapper pFormObjectWrapper, out string pResourceName)
        {
            pResourceName = GenerateUniqueResourceName(RES_KEY_XOBJECT, "FO");
            SetResourcePtr(RES_KEY_XOBJECT, pResourceName, pFormObjectWrapper.FormObject.PDFXRefPtr);
        }

        public PDFFontItem EmbedFont(AFontItem pFontItem)
        {
            return EmbedFont(pFontItem, null);
        }

        public PDFFontItem EmbedFont(AFontItem pFontItem, HashSet<char> pCharSet)
        {
            PDFFont.FontEmbedStatusEnu fontEmbedStatus;
            // The embed status the catalog reports is discarded; only the created font is wrapped.
            return new PDFFontItem(m_oDoc.FontCatalog.CreateFontFromItem(m_oDoc, this, pFontItem, pCharSet, out fontEmbedStatus));
        }

        public void ReuseFont(PDFFontItem pFontItem, out string pResourceName)
        {
            //gotta make sure is loaded
            pFontItem.PDFFont.LoadEncoding();
            // The encoding is loaded before the name is made. The font's resource name has its
            // non-letters stripped, so a name like "F1" becomes "F", or "F2" if "F" and "F1" are
            // taken.
            pResourceName = GenerateUniqueResourceName(RES_KEY_FONT, pFontItem.ResourceName);
            SetResourcePtr(RES_KEY_FONT, pResourceName, pFontItem.PDFFont.PDFXRefPtr);
        }

        public Page GetPage()
        {
            // The cast through object lets the type test compile on this class; the walk stops at
            // the first Page found.
            if((object)this is Page)
                return (object)this as Page;
            if(m_oParent != null)
                return m_oParent.GetPage();
            return null;
        }

        /// <summary>
        /// For each resource type, names that GenerateUniqueResourceName must avoid even though
        /// they are not yet in the resources. Only ReserveResource fills it, and nothing here
        /// clears it.
        /// </summary>
        private Dictionary<string, HashSet<string>> m_oReservedResNames;

        /// <summary>
        /// Creates a fresh resources dictionary holding only ProcSet [/PDF] and stores it in
        /// m_oDict. It replaces any Resources entry already there and records no edit. Its callers
        /// reach it only when m_oResources is null, so an object whose stored resources were never
        /// loaded loses them.
        /// </summary>
        protected void BuildResources()
        {
            m_oResources = new PDFDictionary();
            PDFArray array = new PDFArray();
            array.Add(new PDFName(RES_KEY_PROCSET_PDF));
            m_oResources[RES_KEY_PROCSET] = array;
            m_oDict[KEY_RESOURCES] = m_oResources;
        }
        
        public void BuildEmptyResources()
        {
            // Does nothing once resources are cached. Otherwise it marks this dictionary as edited
            // before attaching the new entry.
            if (m_oResources == null)
            {
                m_oResources = new PDFDictionary();
                PDFArray array = new PDFArray();
                array.Add(new PDFName(RES_KEY_PROCSET_PDF));
                m_oResources[RES_KEY_PROCSET] = array;

                m_oDoc.Edit(m_oDict);
                m_oDict[KEY_RESOURCES] = m_oResources;
            }
        }

        // Use only if u know what you are doing.
        internal void ReplaceResourceDictionary(PDFDictionary pDict)
        {
            // Unlike BuildEmptyResources, this records no edit on the document.
            m_oResources = pDict;
            m_oDict[KEY_RESOURCES] = m_oResources;
        }

        internal void AddProcsetItem(string pProcSetItem)
        {
            // Builds a fresh resources dictionary only when none is cached. An existing ProcSet
            // entry that is not an inline array makes this method add nothing.
            if(m_oResources == null)
                BuildResources();
            PDFArray procSet = m_oResources[RES_KEY_PROCSET] as PDFArray;
            if(procSet != null)
            {
                bool found = false;
                // Duplicate check by name value, so each procset name appears once.
                foreach(PDFObject obj in procSet)
                {
                    PDFName name = obj as PDFName;
                    if(name != null && name.Value == pProcSetItem)
                    {
                        found = true;
                        break;
                    }
                }
                if(!found)
                    procSet.Add(new PDFName(pProcSetItem));
            }
        }

        public bool ContainsText
        {
            get
            {
                // True only when a Font subdictionary exists in the cached resources and has at
                // least one entry.
                PDFDictionary fonts = GetResources(RES_KEY_FONT);
                if (fonts != null && !fonts.IsEmpty)
                    return true;
                return false;
            }
        }
        public string GenerateUniqueResourceName(string pKeyType, string pDesiredName)
        {
            // With no desired name, the first two characters of the type are used, so "Font" gives
            // "Fo". A type shorter than two characters falls back to "Res".
            if (pDesiredName == null)
            {
                if (pKeyType.Length > 1)
                    pDesiredName = pKeyType.Substring(0, 2);
                else
                    pDesiredName = "Res";
            }

            // Strip off any character that is not a letter
            for (int i = pDesiredName.Length - 1; i >= 0; i--)
            {
                if (!char.IsLetter(pDesiredName[i]))
                {
                    pDesiredName = pDesiredName.Remove(i, 1);
                }
            }

            // Only the subdictionary of this type in the cached resources is checked; it is
            // resolved first when stored as an indirect pointer.
            ICollection<string> existingResourceKeys = null;
            if (m_oResources != null)
            {
                PDFObject resourcePDFObject = m_oResources[pKeyType];
                if (resourcePDFObject is PDFXRefPtr)
                    resourcePDFObject = m_oDoc.GetXRefItem(resourcePDFObject);

                PDFDictionary resourcesPDFDict = resourcePDFObject as PDFDictionary;
                if (resourcesPDFDict != null)
                    existingResourceKeys = resourcesPDFDict.GetKeys();
            }

            var candidateResourceName = pDesiredName;
            HashSet<string> reservedNames;
            m_oReservedResNames.TryGetValue(pKeyType, out reservedNames);
            int collisionIndex = 1;
            // A name left empty after stripping starts at "1" and moves the counter to 2, so later
            // candidates are "2", "3" and so on.
            if (candidateResourceName.Length == 0)
                candidateResourceName = (collisionIndex++).ToString();

            // && binds tighter than ||, so a candidate is rejected if it is an existing key or a
            // reserved name. For example, "F" with "F" and "F1" taken yields "F2". The result is
            // not reserved, so two calls made before adding anything return the same name.
            while (existingResourceKeys != null && existingResourceKeys.Contains(candidateResourceName) || reservedNames?.Contains(candidateResourceName) == true) //page has exisiting ext gstates to worry about.
            {
                candidateResourceName = pDesiredName + collisionIndex.ToString();
                ++collisionIndex;
            }

            return candidateResourceName;
        }

        /// <summary>
        /// Reverse lookup that returns the first key whose value is an indirect pointer equal to
        /// pPtr; entries stored inline never match. ProcSet, uncached resources, a missing
        /// subdictionary and a null pointer all give null.
        /// </summary>
        internal string FindResourceName(string pKeyType, PDFXRefPtr pPtr)
        {
            if (pKeyType == RES_KEY_PROCSET)
                return null;

            if (m_oResources == null)
                return null;

            PDFDictionary resources = m_oDoc.GetXRefItem(m_oResources[pKeyType]) as PDFDictionary;
            if (resources == null)
                return null;

            if (pPtr == null)
                return null;

            ICollection<string> keys = resources.GetKeys();
            foreach (string key in keys)
            {
                PDFXRefPtr ptr = resources[key] as PDFXRefPtr;
                if (ptr != null && ptr.Equals(pPtr))
                    return key;
            }

            return null;
        }

        /// <summary>
        /// Reserving the same name twice has no effect, because the set ignores duplicates.
        /// </summary>
        internal void ReserveResource(string pKeyType, string pKey)
        {
            HashSet<string> set;
            if(m_oReservedResNames.TryGetValue(pKeyType, out set))
            {
                set.Add(pKey);
            }
            else
            {    //new type
                m_oReservedResNames.Add(pKeyType, new HashSet<string>() { pKey });
            }
        }

        /// <summary>
        /// Silently ignores ProcSet and null objects. The stored entry is always an indirect
        /// pointer: an object without one is first added to the document as a new indirect object.
        /// An existing entry under the same key is overwritten.
        /// </summary>
        internal void AddResource(string pKeyType, string pKey, PDFObject pObj)
        {
            if (pKeyType == RES_KEY_PROCSET || pObj == null)
                return;

            if (m_oResources == null)
                BuildResources();

            bool is_res_dict_new = false;        // Flag to track if resources are new or already exists (for editing)

            PDFObject pdfObject = m_oResources[pKeyType];
            // An entry that does not resolve to a dictionary counts as missing, and a new inline
            // subdictionary replaces it.
            PDFDictionary resourceDict = m_oDoc.GetXRefItem(pdfObject) as PDFDictionary;

            if (resourceDict == null)  //doesn't exist so new
            {
                is_res_dict_new = true;
                if (m_oResources.PDFXRefPtr != null) //resources has a ptr so damage that then add
                    m_oDoc.Edit(m_oResources.PDFXRefPtr);
                else //attach this resource to page's damage
                    m_oDoc.Edit(this.PDFXRefPtr);

                resourceDict = new PDFDictionary();
                m_oResources[pKeyType] = resourceDict;
            }

            PDFXRefPtr ptr = pObj.PDFXRefPtr;
            if (ptr == null)
                ptr = m_oDoc.Add(pObj).GetXRefPtr();

            if (!is_res_dict_new)
            {                                                           // Damage anything that isn't new resources
                // The subdictionary sits behind its own pointer and may be shared with other
                // objects, so that pointer is the one marked edited.
                if (pdfObject is PDFXRefPtr)                            // res dict is in ptr and could be shared so damage the ptr
                    m_oDoc.Edit(pdfObject as PDFXRefPtr);
                else if (m_oResources.PDFXRefPtr != null)              // this resources dict has a reference and needs to be damaged
                    m_oDoc.Edit(m_oResources.PDFXRefPtr);
                else
                    m_oDoc.Edit(this.PDFXRefPtr);                      // attach this resource to page's damage
            }
            resourceDict[pKey] = ptr;
        }

        /// <summary>
        /// Removes the whole subdictionary for one type after marking the resources' holder edited.
        /// Unlike SetResourcePtr, it does not delete an indirect subdictionary from the document.
        /// </summary>
        internal void RemoveResources(string pKeyType)
        {
            if (pKeyType == RES_KEY_PROCSET)
                return;

            if (m_oResources == null)
                return;

            PDFDictionary resources = m_oDoc.GetXRefItem(m_oResources[pKeyType]) as PDFDictionary;
            if (resources is PDFDictionary)
            {
                if (m_oResources.PDFXRefPtr != null)
                    m_oDoc.Edit(m_oResources.PDFXRefPtr);
                else
                    m_oDoc.Edit(this.PDFXRefPtr);

                m_oResources.Remove(pKeyType);
            }
        }

        internal bool IsResourcesInherited => m_bIsResourcesInherited;

        /// <summary>
        /// Loads only when nothing is cached, whereas LoadResources reads again on every call.
        /// </summary>
        internal void UpdateResources()
        {
            if(m_oResources == null)
                LoadResources();
        }

        internal void LoadResources()
        {
            try
            {
                if (m_oDict == null)
                    return;
                // Goes through GetInheritance, so an ancestor's Resources is used when this
                // dictionary has none, and the inherited flag may be set as a side effect.
                PDFObject resources = m_oDoc.GetXRefItem(GetInheritance(KEY_RESOURCES));
                // When no Resources is found, the cached value is left as it was, not cleared.
                if (resources == null)
                    return;
                if (resources is PDFDictionary)
                    m_oResources = resources as PDFDictionary;
                else
                {
                    PDFUtil.Report.Msg("DocObject", "Error loading Resources, strange type!");
                    m_oResources = null;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported and swallowed, so callers see only the cache left
                // unchanged.
                PDFUtil.Report.Err(ex);
            }
        }

        PDFObject IPDFResourceResolver.GetResource(string pKeyType, string pKey)
        {
            return GetResource(pKeyType, pKey);
        }

        /// <summary>
        /// Reads only the cached resources. If the type entry is not a dictionary, for example a
        /// ProcSet array, that entry itself is returned whatever the key.
        /// </summary>
        internal PDFObject GetResource(string pKeyType, string pKey)
        {
            if (m_oResources == null)
                return null;

            PDFObject type = m_oResources[pKeyType];
            if (type == null)
                return null;

            type = m_oDoc.GetXRefItem(type);

            if (type is PDFDictionary)
                return m_oDoc.GetXRefItem((type as PDFDictionary)[pKey]);
            else
                return type;
        }

        /// <summary>
        /// Reads each object's own Resources entry, not the cache. It returns the nearest object in
        /// the chain, this one or an ancestor, whose resources define the key.
        /// </summary>
        internal DocObject GetResourceDocObject(string pKeyType, string pKey)
        {
            PDFDictionary resources = null;
            if (m_oDict != null)
                resources = m_oDoc.GetXRefItem(m_oDict[KEY_RESOURCES]) as PDFDictionary;

            // see if it has what we are looking for
            resources = resources != null ? m_oDoc.GetXRefItem(resources[pKeyType]) as PDFDictionary : null;
            if (resources != null && resources.ContainsKey(pKey))
                return this;

            if (m_oParent != null)
                return m_oParent.GetResourceDocObject(pKeyType, pKey);

            return null;
        }

        internal PDFDictionary GetResources(string pKeyType)
        {
            if (m_oResources == null)
                return null;

            PDFObject type = m_oResources[pKeyType];
            if (type == null)
                return null;

            type = m_oDoc.GetXRefItem(type);

            return type as PDFDictionary;
        }

        /// <summary>
        /// Gives a value only when the entry is stored as an indirect pointer; inline entries give
        /// null.
        /// </summary>
        internal PDFXRefPtr GetResourcePtr(string pKeyType, string pKey)
        {
            if (m_oResources == null)
                return null;
            PDFDictionary resources = m_oDoc.GetXRefItem(m_oResources[pKeyType]) as PDFDictionary;
            if (resources == null)
                return null;
            return resources[pKey] as PDFXRefPtr;
        }

        /// <summary>
        /// Bypasses the cache and searches the inheritance chain afresh, which can set the
        /// inherited flag.
        /// </summary>
        internal PDFXRefPtr GetResourcePtrUncached(string pKeyType, string pKey)
        {
            PDFDictionary resourcesDict = GetInheritance(KEY_RESOURCES) as PDFDictionary;
            if (resourcesDict == null)
                return null;

            PDFDictionary resources = m_oDoc.GetXRefItem(resourcesDict[pKeyType]) as PDFDictionary;
            if (resources == null)
                return null;
            return resources[pKey] as PDFXRefPtr;
        }

        internal PDFXRefPtr GetResourceRootPtr(string pKeyType, string pKey)
        {
            if (m_oResources == null)
                return null;
            PDFDictionary resources = m_oDoc.GetXRefItem(m_oResources[pKeyType]) as PDFDictionary;
            if (resources == null)
                return null;
            PDFObject obj = resources[pKey];

            if (obj is PDFXRefPtr)
                return obj as PDFXRefPtr;

            return null;
        }


        /// <summary>
        /// Returns the PDFXRefPtrRoot of the subdictionary holding the key, not the entry's own
        /// value.
        /// </summary>
        internal PDFXRefPtr GetResourceReferencerRootPtr(string pKeyType, string pKey)
        {
            if (m_oResources == null)
                return null;
            PDFDictionary resources = m_oDoc.GetXRefItem(m_oResources[pKeyType]) as PDFDictionary;
            if (resources == null)
                return null;


            if (resources[pKey] != null)
            {
                return resources.PDFXRefPtrRoot;
            }
            return null;
        }

        /// <summary>
        /// A null value deletes the key. An entry of this type that is neither a dictionary nor a
        /// pointer, a pointer that resolves to something other than a dictionary, or a delete with
        /// no subdictionary all leave the resources untouched.
        /// </summary>
        internal void SetResourcePtr(string pKeyType, string pKey, PDFXRefPtr value) //set to null to delete
        {
            if (pKeyType == RES_KEY_PROCSET)
                return;

            if (m_oResources == null)
                BuildResources();
            
            PDFObject resourcesValue = m_oResources[pKeyType];
            PDFDictionary resources = null;

            if (resourcesValue is PDFDictionary) //checks if it's inline dict
            {
                resources = resourcesValue as PDFDictionary;
                if (m_oResources.PDFXRefPtr != null)
                    m_oDoc.Edit(m_oResources.PDFXRefPtr);
                else
                    m_oDoc.Edit(PDFXRefPtr);

            }
            else if (resourcesValue is PDFXRefPtr) //make sure it's ok to continue using the ptr #glance above for overwriting the value of pKey
            {
                // The subdictionary behind the pointer may be shared, so the pointer is marked
                // edited before its target is changed.
                m_oDoc.Edit(resourcesValue as PDFXRefPtr);
                resources = m_oDoc.GetXRefItem(resourcesValue) as PDFDictionary;
            }
            else if(resourcesValue == null && value!=null) //wasn't found so new and no worry about editing ptr.
            {
                if (m_oResources.PDFXRefPtr != null)
                    m_oDoc.Edit(m_oResources.PDFXRefPtr);
                else
                    m_oDoc.Edit(PDFXRefPtr);
                resources = new PDFDictionary();
                m_oResources[pKeyType] = resources;
            }

            if(resources!=null) //must be either existing and edited or new
            {
                if (value != null)
                {
                    resources[pKey] = value;
                }
                else // null is considered delete so check things.
                {
                    resources.Remove(pKey);
                    // Removing the last key also removes the type entry and, when that entry was
                    // indirect, deletes the object it pointed to. For example, deleting the only
                    // Font "F1" leaves no Font entry at all.
                    if (resources.IsEmpty)
                    {
                        if (m_oResources.PDFXRefPtr != null)
                            m_oDoc.Edit(m_oResources.PDFXRefPtr);
                        else
                            m_oDoc.Edit(PDFXRefPtr);

                        resourcesValue = m_oResources[pKeyType];
                        m_oResources.Remove(pKeyType);
                        if (resourcesValue is PDFXRefPtr) //this means it delete the dangling ptr sitting out there.
                            m_oDoc.Delete(resourcesValue as PDFXRefPtr);
                    }
                }
            }

        }

        /// <summary>
        /// This object's own entry wins; otherwise the parents are asked in turn, and each level
        /// resolves indirect pointers. The inherited flag is set whenever the local entry is
        /// missing and a parent exists, even when no ancestor has the entry.
        /// </summary>
        internal PDFObject GetInheritance(string pKey)
        {
            PDFObject value = m_oDict[pKey];
            if (value == null && m_oParent!=null)
            {
                value = m_oParent.GetInheritance(pKey);
                if (pKey == KEY_RESOURCES)
                    m_bIsResourcesInherited = true;
            }
            return m_oDoc.GetXRefItem(value);
        }

        /// <summary>
        /// Asks only the ancestors, so this object's own entry is ignored; ancestors' inherited
        /// flags may change as a side effect.
        /// </summary>
        internal bool KeyInheritance(string pKey)
        {
            PDFObject value = null;
            if (m_oParent != null)
                value = m_oParent.GetInheritance(pKey);
            return (value != null);
        }

        //some pdfs write font disclosures on page obj's however they tend to damage the root pages obj and not the obj it is tied too.
        //we can play by their rules for stuff that we know has to do with non-inherited fonts on pages.
        internal DocObject FindFontDependancy()
        {
            // Returns the nearest Page or Annotation among this object and its ancestors, or null
            // when the chain has neither.
            if ((object)this is Page)
                return this;
            if((object)this is Annotation)
                return this;
            if(m_oParent == null)
                return null;
            return m_oParent.FindFontDependancy();
        }



        /// <summary>
        /// Removes the name from the parent's XObject resources, not from this object's. It does
        /// nothing without a parent and always returns true.
        /// </summary>
        internal bool DeleteXObject(PDFName pResName)
        {
            if (m_oParent != null)
                m_oParent.SetResourcePtr(RES_KEY_XOBJECT, pResName.Value, null);

            return true;
        }

        /// <summary>
        /// Removes the name from this object's own Font resources and always returns true.
        /// </summary>
        internal bool DeleteFont(PDFName pResName)
        {
            SetResourcePtr(RES_KEY_FONT, pResName.Value, null);
            return true;
        }

        internal void DeleteResource(string pResType, PDFName pResName)
        {
            SetResourcePtr(pResType, pResName.Value, null);
        }
        internal void DeleteResource(string pResType, string pResName)
        {
            SetResourcePtr(pResType, pResName, null);
        }

        public PDFExtendedGraphicsState GetExtendedGraphicsState(string pName) // This is NEW damage if you edit.
        {
            // Reloads the resources on every call. A state found under the name is marked edited
            // and wrapped; otherwise a new state is created and registered under that name.
            LoadResources();
            PDFDictionary extgs = GetResource(RES_KEY_EXTGSTATE, pName) as PDFDictionary;
            if (extgs != null)
            {
                m_oDoc.Edit(extgs.PDFXRefPtr);
                return new PDFExtendedGraphicsState(extgs);
            }
            else
            {
                PDFExtendedGraphicsState res = new PDFExtendedGraphicsState();
                AddResource(RES_KEY_EXTGSTATE, pName, res.Dict);
                return res;
            }
        }

        public void BuildAxialShadingPattern(string pResourceName, BBColor pStartColor, BBColor pEndColor, BBPointF pStartPoint, BBPointF pEndPoint)
        {
            // Each 0–255 channel is scaled to 0–1, so 255 becomes 1.0 and 51 becomes 0.2; the
            // alpha channel is not used.
            float startRed = pStartColor.R / 255.0f;
            float startGreen = pStartColor.G / 255.0f;
            float startBlue = pStartColor.B / 255.0f;

            float endRed = pEndColor.R / 255.0f;
            float endGreen = pEndColor.G / 255.0f;
            float endBlue = pEndColor.B / 255.0f;

            // The function runs over the domain 0 to 1, from the start RGB triple to the end RGB
            // triple, with exponent 1.0.
            AFunction expo = new FuncExpo(m_oDoc, new[] { 0.0f, 1.0f }, new[] { startRed, startGreen, startBlue }, new[] { endRed, endGreen, endBlue }, 1.0f);
            AShading axial = new ShadingAxial(m_oDoc, this, expo, pStartPoint, pEndPoint);
            PatternShading shadingPattern = new PatternShading(m_oDoc, this, axial);

            AddResource(RES_KEY_PATTERN, pResourceName, shadingPattern.Dict);
        }

        internal void RefreshDict()
        {
            // Reads the dictionary again through its pointer and clears the cache before loading.
            // This clearing matters because LoadResources keeps the old cache when it finds no
            // Resources.
            m_oDict = m_oDoc.GetXRefItem(m_oDict.PDFXRefPtr) as PDFDictionary;
            m_oResources = null;
            LoadResources();
        }
    }
}
