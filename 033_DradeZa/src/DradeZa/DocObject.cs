/*
 * Keeps the resource dictionary of one PDF object (a page, annotation or nested object), which
 * maps names to fonts, form XObjects, graphics states, patterns and other resources. Each instance
 * holds its source dictionary, its document and an optional parent, so lookups such as GetPage,
 * Get_Inherited and Seek_Resource walk up the parent chain. The Resources dictionary is loaded
 * lazily by UpdateResDict, or created by BuildResources on the first write. Embedding and building
 * methods create the PDF objects, ask GenerateUniqueResourceName for a free name and register the
 * result through Set_Resource. Writes that change a stored dictionary first call m_oDoc.Remove on
 * the indirect object that owns it.
 */
using DradeZa.PDFGraphics;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using PDFTypes = DradeZa.PDFTypes;
using DradeZa.Annotations;
using DradeZa.Fonts;
using FontCache = DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Shading;

namespace DradeZa
  { public class DocObject
      {
        #region Constants

        /// <summary>
        /// Keys of a PDF Resources dictionary; the RES_KEY_PROCSET_* values are the names that may
        /// appear in its ProcSet array.
        /// </summary>
        public const string KEY_RESOURCES = "Resources";
        public const string RES_KEY_EXTGSTATE = "ExtGState";
        public const string RES_KEY_COLORSPACE = "ColorSpace";
        public const string RES_KEY_PATTERN = "Pattern";
        public const string RES_KEY_SHADING = "Shading";
        public const string RES_KEY_XOBJECT = "XObject";
        public const string RES_KEY_FONT = "Font";
        public const string RES_KEY_PROCSET = "ProcSet";
        public const string RES_KEY_PROPERTIES = "Properties";
        public const string RES_KEY_PROCSET_PDF = "PDF";
        public const string RES_KEY_PROCSET_TEXT = "Text";
        public const string RES_KEY_PROCSET_IMAGEB = "ImageB";
        public const string RES_KEY_PROCSET_IMAGEC = "ImageC";
        public const string RES_KEY_PROCSET_IMAGEI = "ImageI";

        #endregion
        // wrapper class for form objects
        public class FormObjectWrapper
          { internal FormObjectWrapper
              ( FormObject pFormObject )
              { _formObject = pFormObject; }

            /// <summary>
            /// Internal only, so outside code can pass the wrapper back to ReuseFormObject but
            /// cannot reach the form object itself.
            /// </summary>
            internal FormObject _FormObject
              { get { return _formObject; } }

            #region Internal members

            FormObject _formObject;

            #endregion
          }

        #region Constructor

        /// <summary>
        /// _resDict starts null, so resource reads return null until UpdateResDict or
        /// Force_UseResources loads it. A write made before that goes through BuildResources, which
        /// replaces the source's Resources entry with a new one.
        /// </summary>
        internal DocObject
          ( Document pDoc, DocObject pParent, PDFTypes.PDFDictionary pDict )
          { m_oDoc    = pDoc;
            _resDict  = null;
            _parent   = pParent;
            _sourceDict = pDict;
          }

        #endregion

        #region Properties

        public Document Document
          { get
              { return m_oDoc; }
          }

        internal PDFTypes.PDFDictionary _Source
          { get { return _sourceDict; } }

        internal DocObject _Parent
          { get { return _parent; } }

        internal PDFTypes.PDFXRefPtr _XRefPtr
          { get { return _sourceDict._XRefPtr; } }

        #endregion

        #region Embedding And Reusing

        /// <summary>
        /// Embeds the whole source document as a form object through the document catalog, then
        /// registers it under XObject on this object. For example, if "FO" is already taken it
        /// comes back as "FO1". The returned wrapper can be passed to ReuseFormObject to draw the
        /// same form from another DocObject.
        /// </summary>
        public DocObject.FormObjectWrapper EmbedFormObject
        (Document pSourceDocument, out string pResourceName)
          { FormObject lFormObject =
              m_oDoc.DocCatalog.Embed(pSourceDocument, 0, RectangleF.Empty, null, -1);
            DocObject.FormObjectWrapper lFormObjectWrapper =
              new DocObject.FormObjectWrapper(lFormObject);
            ReuseFormObject(lFormObjectWrapper, out pResourceName);
            return lFormObjectWrapper;
          }

        /// <summary>
        /// Registers an already embedded form under a fresh XObject name in this object's
        /// resources, so the form's dictionary is shared and not embedded again.
        /// </summary>
        public void ReuseFormObject
          ( DocObject.FormObjectWrapper pFormObjectWrapper, out string pResourceName )
          { pResourceName = GenerateUniqueResourceName(RES_KEY_XOBJECT, "FO");
            Set_Resource(RES_KEY_XOBJECT, pResourceName, pFormObjectWrapper._FormObject._Source);
          }

        public Fonts.Cache.FontItem.PDFFontItem EmbedFont( FontCache.AFontItem pFontItem )
          { return EmbedFont(pFontItem, null); }

        /// <summary>
        /// Gets the PDFFont from the document's font catalog and ignores the embed status it
        /// reports. It does not add a resource entry, so ReuseFont must be called to get a name
        /// usable in this object's content.
        /// </summary>
        public Fonts.Cache.FontItem.PDFFontItem
        EmbedFont(FontCache.AFontItem pFontItem, HashSet<char> pCharSet)
            { PDFFont.FontEmbedStatusEnu  lStatus;
              PDFFont lFont = m_oDoc.FontCatalog.GetObject
                (m_oDoc, this, pFontItem, pCharSet, out lStatus);
              FontCache.PDFFontItem lFontItem = new FontCache.PDFFontItem(lFont);
              return lFontItem;
            }

        /// <summary>
        /// The font item's own ResourceName is used as the desired name, so it is stripped of
        /// non-letters and made unique. For example "F1" becomes "F", then "F2" if "F" and "F1" are
        /// both taken.
        /// </summary>
        public void ReuseFont( Fonts.Cache.FontItem.PDFFontItem pFontItem,
                               out string pResourceName )
          { pResourceName = GenerateUniqueResourceName
              (RES_KEY_FONT, pFontItem.ResourceName);
            Set_Resource(RES_KEY_FONT, pResourceName, pFontItem._FontItem.PDFXRefPtr);
          }
        #endregion
        #region Querying For Parent/Child DocObjects

        /// <summary>
        /// Returns the nearest Page on the chain from this object through its parents, or null when
        /// no Page is found.
        /// </summary>
        public Page GetPage()
          { if (this is Page)
              return this as Page;
            if (_parent != null)
              return _parent.GetPage();
            return null;
          }

        #endregion
        #region Working With Resource Names, Get Functions

        /// <summary>
        /// Always starts a new dictionary whose ProcSet holds only /PDF and stores it directly in
        /// the source dictionary. Callers use it only when _resDict is null.
        /// </summary>
        protected void BuildResources()
          { _resDict = new PDFTypes.PDFDictionary();
            PDFTypes.PDFArray laProcSet = new PDFTypes.PDFArray();
            laProcSet.Add(new PDFTypes.PDFName(RES_KEY_PROCSET_PDF, false));
              // for sure this one
            _resDict[RES_KEY_PROCSET] = laProcSet;
            // don't add make indirect, we want a copy per object not share
            _sourceDict[KEY_RESOURCES] = _resDict;
          }

        /// <summary>
        /// Same layout as BuildResources, but it does nothing when resources already exist, and it
        /// calls m_oDoc.Remove on the source dictionary before changing it.
        /// </summary>
        public void BuildEmptyResources()
          { if (_resDict == null)
              { _resDict = new PDFTypes.PDFDictionary();
                PDFTypes.PDFArray laProcSet = new PDFTypes.PDFArray();
                laProcSet.Add(new PDFTypes.PDFName(RES_KEY_PROCSET_PDF, false));
                // for sure this one
                _resDict[RES_KEY_PROCSET] = laProcSet;
                // don't add make indirect, we want a copy per object not share
                m_oDoc.Remove(_sourceDict);
                _sourceDict[KEY_RESOURCES] = _resDict;
              }
          }

        /// <summary>
        /// Replaces both the cached field and the source's Resources entry, so later lookups and
        /// the written PDF see the same dictionary.
        /// </summary>
        internal void Set_ResDict(PDFTypes.PDFDictionary pResDict)
          { _resDict = pResDict;
            _sourceDict[KEY_RESOURCES] = _resDict;
          }

        /// <summary>
        /// Adds a ProcSet name once; duplicates are skipped by comparing name values. If the
        /// ProcSet entry is missing or is not a direct array, nothing is added.
        /// </summary>
        internal void Add_ToProcSet(string pItem)
          { if (_resDict == null)
              BuildResources();
            PDFTypes.PDFArray laArray = _resDict[RES_KEY_PROCSET] as PDFTypes.PDFArray;
            if (laArray != null)
              { bool lFound = false;
                foreach (PDFTypes.PDFObject lItem in laArray)
                  { PDFTypes.PDFName lName = lItem as PDFTypes.PDFName;
                    if (lName != null)
                      { if (lName.Value == pItem)
                          { lFound = true;
                            break;
                          }
                      }
                  }
                if (!lFound)
                  { laArray.Add(new PDFTypes.PDFName(pItem, false) ); }
              }
          }

        /// <summary>
        /// Looks only at the loaded _resDict, so it reports false until resources have been loaded
        /// or built, even if the PDF has fonts.
        /// </summary>
        public bool ContainsText
          { get
              { PDFTypes.PDFDictionary laFonts = Get_ResourceDict(RES_KEY_FONT);
                if ((laFonts != null) && !laFonts.IsEmpty)
                  return true;
                return false;
              }
          }

        /// <summary>
        /// With no desired name, the first two characters of the category are used, for example
        /// "XObject" gives "XO" and "Font" gives "Fo". A category of one character or less gives
        /// "Res".
        /// </summary>
        public string GenerateUniqueResourceName( string pKeyType, string pDesiredName )
          { if (pDesiredName == null)
              { if (pKeyType.Length > 1)
                  pDesiredName = pKeyType.Substring(0, 2);
                else
                  pDesiredName = "Res";
              }

            // Walks backwards so that removing a character does not shift the indices still to be
            // checked; every character that is not a letter is dropped, so "F1" becomes "F". An
            // input with no letters falls back to "Res".
            for (int i = pDesiredName.Length - 1; i >= 0; i--)
              { if (!char.IsLetter(pDesiredName[i]))
                  pDesiredName = pDesiredName.Remove(i, 1);
              }
            // Uniqueness is checked only against this object's own category dictionary, not
            // inherited resources; a missing _resDict or category returns the stripped name
            // unchanged.
            if (pDesiredName.Length == 0)
              pDesiredName = "Res";

            // if we don't have a resource dict we have all unique names
            if (_resDict == null)
              return pDesiredName;

            PDFTypes.PDFObject lObj = _resDict[pKeyType];
            if (lObj is PDFTypes.PDFXRefPtr)
              lObj = m_oDoc.GetObject(lObj);
            PDFTypes.PDFDictionary lDict = lObj as PDFTypes.PDFDictionary;
            if (lDict == null)
              return pDesiredName;

            // Numeric suffixes start at 1. Since digits were stripped above, a name that was
            // already suffixed never gets a second suffix added to it.
            string lNewName = pDesiredName;
            ICollection<string> lTaken = lDict.GetKeys();
            int j = 1;
            while (lTaken.Contains(lNewName))
              { lNewName = pDesiredName + j.ToString();
                j++;
              }
            return lNewName;
          }

        // inverse of quick look to find a key given a direct object
        internal string Find_Resource( string pKeyType, PDFTypes.PDFXRefPtr pXRefPrt )
          { if ((pKeyType == RES_KEY_PROCSET) || (pXRefPrt == null))
              return null;
            if (_resDict == null)
              return null;

            PDFTypes.PDFDictionary lDict =
              m_oDoc.GetObject(_resDict[pKeyType]) as PDFTypes.PDFDictionary;
            if (lDict == null)
              return null;

            // Only indirect entries can match; a resource stored as a direct object in the
            // category is never found, and the first matching key wins.
            foreach (string lKey in lDict.GetKeys())
              { PDFTypes.PDFXRefPtr lXRefPtr =
                  lDict[lKey] as PDFTypes.PDFXRefPtr;
                if (lXRefPtr != null && lXRefPtr.Equals(pXRefPrt) )
                  { return lKey;
                  }
              }
            return null;
          }

        /// <summary>
        /// Stores pResource under the given name, overwriting any existing entry of that name.
        /// ProcSet and null resources are ignored.
        /// </summary>
        internal void Set_Resource
        ( string pKeyType, string pResourceName, PDFTypes.PDFObject pResource )
          { if (pKeyType == RES_KEY_PROCSET || pResource == null)
              return;

            if (_resDict == null)
              BuildResources();

            // True when the category dictionary did not exist and was just created as a direct
            // entry. In that case the Remove call was already made on the resource dictionary's
            // owner, so the later block is skipped.
            bool lNeedRoot = false;

            PDFTypes.PDFObject lInDirDict = _resDict[pKeyType];
            PDFTypes.PDFDictionary lDict = m_oDoc.GetObject(lInDirDict) as PDFTypes.PDFDictionary;
            if (lDict == null)
              { lNeedRoot = true;

                if (_resDict._XRefPtr != null)
                  m_oDoc.Remove(_resDict._XRefPtr);
                else
                  m_oDoc.Remove(_Source);

                lDict = new PDFTypes.PDFDictionary();
                _resDict[pKeyType] = lDict;
              }

            // Entries in a category are always stored as references; a direct resource is first
            // made indirect so the name can point to it.
            PDFTypes.PDFXRefPtr lXRefPtr = pResource._XRefPtr;
            // if this is not already indirect object, make it.
            if (lXRefPtr == null)
              { lXRefPtr = m_oDoc.MakeIndirect(pResource).GetXRefPtr();
              }

            // For an existing category, Remove is called on the category's own reference if it is
            // indirect, otherwise on the Resources dictionary or, failing that, the source.
            if (!lNeedRoot)
              { if (lInDirDict is PDFTypes.PDFXRefPtr)
                  m_oDoc.Remove(lInDirDict as PDFTypes.PDFXRefPtr);
                else if (_resDict._XRefPtr != null)
                  m_oDoc.Remove(_resDict._XRefPtr);
                else
                  m_oDoc.Remove(_Source);
              }

            lDict[pResourceName] = lXRefPtr;
          }

        /// <summary>
        /// Drops a whole category such as all fonts, but only when it resolves to a dictionary; a
        /// missing or oddly typed entry is left alone.
        /// </summary>
        internal void Remove_Resource(string pKeyType)
          { if (pKeyType == RES_KEY_PROCSET)
              return;

            if (_resDict == null)
              return;

            PDFTypes.PDFDictionary lDict =
              m_oDoc.GetObject(_resDict[pKeyType]) as PDFTypes.PDFDictionary;
            if (lDict != null)
              { if (_resDict._XRefPtr != null)
                  m_oDoc.Remove(_resDict._XRefPtr);
                else
                  m_oDoc.Remove(_Source);

                _resDict.Remove(pKeyType);
              }
          }
        #endregion

        #region Internal Members

        internal bool Is_FromParent
          { get { return _fromParent; } }

        /// <summary>
        /// Loads resources only if none are cached, so a dictionary built or set earlier is not
        /// replaced.
        /// </summary>
        internal void Force_UseResources()
          { if (_resDict == null)
              UpdateResDict();
          }

        /// <summary>
        /// Resolves Resources through Get_Inherited, so an object with no Resources of its own uses
        /// the nearest ancestor's and _fromParent is set. A missing entry leaves _resDict as it
        /// was; a non-dictionary value clears it, and exceptions are reported and swallowed.
        /// </summary>
        internal void UpdateResDict()
          { try
              { if (_sourceDict == null)
                  return;

                PDFTypes.PDFObject lResObj = m_oDoc.GetObject
                  (Get_Inherited(KEY_RESOURCES));
                if (lResObj == null)
                  return;

                if (lResObj is PDFTypes.PDFDictionary)
                  _resDict = lResObj as PDFTypes.PDFDictionary;
                else
                  { Util.PDFUtil.Report.Msg("DocObject", "Error loading Resources, strange type!");
                    _resDict = null;
                  }
              }
            catch (Exception ex)
              { Util.PDFUtil.Report.Err(ex);
              }
          }

        /// <summary>
        /// Returns the resolved object for one name. If the category resolves to something other
        /// than a dictionary, that resolved category object is returned instead.
        /// </summary>
        internal PDFTypes.PDFObject Get_ResourceDirObj
        ( string pKeyType, string pResourceName )
          { if (_resDict == null)
              return null;

            PDFTypes.PDFObject lInDirDict = _resDict[pKeyType];
            if (lInDirDict == null)
              return null;

            lInDirDict = m_oDoc.GetObject(lInDirDict);
            if (lInDirDict is PDFTypes.PDFDictionary)
              return m_oDoc.GetObject
                ((lInDirDict as PDFTypes.PDFDictionary)[pResourceName]);

            return lInDirDict;
          }

        /// <summary>
        /// Reads the Resources entry of the source dictionary directly rather than _resDict, then
        /// recurses to the parent. It returns the DocObject whose own resources define the name, or
        /// null.
        /// </summary>
        internal DocObject Seek_Resource
        ( string pResourceType, string pResourceName )
          { PDFTypes.PDFDictionary lResources = null;
            lResources = _sourceDict != null ?
              m_oDoc.GetObject(_sourceDict[KEY_RESOURCES]) as PDFTypes.PDFDictionary
              : null;

            lResources = lResources != null ?
              m_oDoc.GetObject(lResources[pResourceType]) as PDFTypes.PDFDictionary
              : null;

            if (lResources != null && lResources.Has_Key(pResourceName))
              return this;

            if (_parent != null)
              return _parent.Seek_Resource(pResourceType, pResourceName);

            return null;
          }

        internal PDFTypes.PDFDictionary Get_ResourceDict(string pKeyType)
          { if (_resDict == null)
              return null;

            PDFTypes.PDFObject lInDirDict = _resDict[pKeyType];
            if (lInDirDict == null)
              return null;

            lInDirDict = m_oDoc.GetObject(lInDirDict);
            return lInDirDict as PDFTypes.PDFDictionary;
          }

        /// <summary>
        /// Returns only references: a name whose value is a direct object yields null, as does a
        /// missing category.
        /// </summary>
        internal PDFTypes.PDFXRefPtr Get_XRefPtr
        ( string pResourceType, string pResourceName )
          { if (_resDict == null)
              return null;

            PDFTypes.PDFObject lXRef;
            PDFTypes.PDFDictionary lResources =
              m_oDoc.GetObject(_resDict[pResourceType]) as PDFTypes.PDFDictionary;
            if (lResources == null)
              return null;

            lXRef = lResources[pResourceName];
            return lXRef as PDFTypes.PDFXRefPtr;
          }

        /// <summary>
        /// Unlike Get_XRefPtr, it uses inherited resources and needs no loaded _resDict, so it
        /// works before UpdateResDict has run.
        /// </summary>
        internal PDFTypes.PDFXRefPtr FullGet_XRefPtr
        ( string pResourceType, string pResourceName )
          { PDFTypes.PDFDictionary lRes =
              Get_Inherited(KEY_RESOURCES) as PDFTypes.PDFDictionary;
            if (lRes == null)
              return null;

            PDFTypes.PDFDictionary lResources =
              m_oDoc.GetObject(lRes[pResourceType]) as PDFTypes.PDFDictionary;
            if (lResources == null)
              return null;

            PDFTypes.PDFObject lXRef = lResources[pResourceName];
            return lXRef as PDFTypes.PDFXRefPtr;
          }

        /// <summary>
        /// A reference entry is returned as is; a direct entry yields its PDFXRefPtrRoot instead.
        /// </summary>
        internal PDFTypes.PDFXRefPtr Get_XRefPtr_Root
        ( string pResourceType, string pResourceName )
          { if (_resDict == null)
              return null;

            PDFTypes.PDFObject lres;
            PDFTypes.PDFDictionary lResources =
              m_oDoc.GetObject(_resDict[pResourceType]) as PDFTypes.PDFDictionary;
            if (lResources == null)
              return null;

            lres = lResources[pResourceName];

            if (lres is PDFTypes.PDFXRefPtr)
              return lres as PDFTypes.PDFXRefPtr;
            else if (lres != null)
              return lres.PDFXRefPtrRoot;
            return null;
          }

        /// <summary>
        /// Differs from Get_XRefPtr_Root: when the name exists it returns the category dictionary's
        /// PDFXRefPtrRoot, not the entry's.
        /// </summary>
        internal PDFTypes.PDFXRefPtr Get_XRefPtr_FromRoot
        ( string pResourceType, string pResourceName )
          { if (_resDict == null)
              return null;

            PDFTypes.PDFObject lres;
            PDFTypes.PDFDictionary lResources =
              m_oDoc.GetObject(_resDict[pResourceType]) as PDFTypes.PDFDictionary;
            if (lResources == null)
              return null;

            lres = lResources[pResourceName];

            if (lres != null)
              return lResources.PDFXRefPtrRoot;

            return null;
          }

        /// <summary>
        /// A null pXRefPtr removes the name, and a non-null one sets it. A category entry that is
        /// neither a dictionary nor a reference is left untouched.
        /// </summary>
        internal void Set_XRefPtr
        ( string pResourceType, string pResourceName, PDFTypes.PDFXRefPtr pXRefPtr )
          { if (pResourceType == RES_KEY_PROCSET)
              return;

            // need sources
            if (_resDict == null)
              BuildResources();

            PDFTypes.PDFObject lResource = _resDict[pResourceType];
            PDFTypes.PDFDictionary lDict = null;
            if (lResource is PDFTypes.PDFDictionary)
              { lDict = lResource as PDFTypes.PDFDictionary;
                if (_resDict._XRefPtr != null)
                  m_oDoc.Remove(_resDict._XRefPtr);
                else
                  m_oDoc.Remove(_Source);
              }
            else if (lResource is PDFTypes.PDFXRefPtr)
              { m_oDoc.Remove(lResource as PDFTypes.PDFXRefPtr);
                // Remove is given the reference before it is resolved, so the dictionary that gets
                // edited is the one GetObject returns afterwards.
                lDict = m_oDoc.GetObject(lResource) as PDFTypes.PDFDictionary;
              }
            else if (lResource == null && pXRefPtr != null)
              { if (_resDict._XRefPtr != null)
                  m_oDoc.Remove(_resDict._XRefPtr);
                else
                  m_oDoc.Remove(_Source);

                lDict = new PDFTypes.PDFDictionary();
                _resDict[pResourceType] = lDict;
              }

            if (lDict != null)
              if (pXRefPtr != null)
                { lDict[pResourceName] = pXRefPtr;
                }
              else
                { lDict.Remove(pResourceName);
                  // When the last name goes, the whole category is dropped. The entry is read
                  // before removal, so an indirect category object can be freed with FreeObject.
                  if (lDict.IsEmpty)
                    { if (_resDict._XRefPtr != null)
                        m_oDoc.Remove(_resDict._XRefPtr);
                      else
                        m_oDoc.Remove(_Source);
                      lResource = _resDict[pResourceType];
                      _resDict.Remove(pResourceType);
                      if (lResource is PDFTypes.PDFXRefPtr)
                        m_oDoc.FreeObject(lResource as PDFTypes.PDFXRefPtr);
                    }
                }
          }

        /// <summary>
        /// Looks up a key on this object first and then up the parent chain, returning the resolved
        /// value or null. _fromParent is set once a Resources lookup is passed on to a parent.
        /// </summary>
        internal PDFTypes.PDFObject Get_Inherited(string pKey)
          { PDFTypes.PDFObject lObj = _sourceDict[pKey];
            if (lObj == null && _parent != null)
              { lObj = _parent.Get_Inherited(pKey);
                if (pKey == KEY_RESOURCES)
                  _fromParent = true;
              }
            return m_oDoc.GetObject(lObj);
          }

        /// <summary>
        /// Checks ancestors only; a key present just in this object's own dictionary gives false.
        /// </summary>
        internal bool Has_InheritedKey(string pKey)
          { PDFTypes.PDFObject lObj = null;
            if (_parent != null)
              lObj = _parent.Get_Inherited(pKey);
            return lObj != null;
          }

        /// <summary>
        /// Finds the nearest Page or Annotation, counting this object itself, as the owner of
        /// content streams; returns null if there is none.
        /// </summary>
        internal DocObject Get_ContentOwner()
          { if (this is Page)
              return this;
            if (this is Annotation)
              return this;
            if (_parent == null)
              return null;
            return _parent.Get_ContentOwner();
          }

        /// <summary>
        /// Clears the name in the parent's XObject resources, not in this object's; the result is
        /// true whether or not a parent exists.
        /// </summary>
        internal bool Remove_ParentXObject(PDFTypes.PDFName pName)
          { if (_parent != null)
              _parent.Set_XRefPtr(RES_KEY_XOBJECT, pName.Value, null);
            return true;
          }

        /// <summary>
        /// Goes through Set_XRefPtr with null, so the Font category is dropped and freed once its
        /// last name is removed.
        /// </summary>
        internal bool Remove_Font(PDFTypes.PDFName pName)
          { Set_XRefPtr(RES_KEY_FONT, pName.Value, null);
            return true;
          }

        internal void Clear_Resource(string pKeyType, PDFTypes.PDFName pName)
          { Set_XRefPtr(pKeyType, pName.Value, null);
          }

        internal void Clear_Resource(string pKeyType, string pResourceName)
          { Set_XRefPtr(pKeyType, pResourceName, null);
          }

        /// <summary>
        /// Reloads resources first, so a state defined by an ancestor is found too. A missing name
        /// creates an empty graphics state and registers it under that name on this object.
        /// </summary>
        public PDFGraphics.PDFExtendedGraphicsState
        GetExtendedGraphicsState( string pName )
          { UpdateResDict();
            PDFTypes.PDFDictionary lDict =
              Get_ResourceDirObj(RES_KEY_EXTGSTATE, pName) as PDFTypes.PDFDictionary;
            if (lDict != null)
              { // since this is copied, we need to make sure
                // we have an independent parent
                m_oDoc.Remove(lDict._XRefPtr);
                return new PDFGraphics.PDFExtendedGraphicsState(lDict);
              }
            PDFGraphics.PDFExtendedGraphicsState lExtGState =
              new PDFGraphics.PDFExtendedGraphicsState();
            Set_Resource(RES_KEY_EXTGSTATE, pName, lExtGState.Dictionary);
            return lExtGState;
          }

        /// <summary>
        /// Each colour channel is scaled from 0..255 to 0..1, for example 255 gives 1.0 and 128
        /// about 0.502. The alpha channel is not used.
        /// </summary>
        public void BuildAxialShadingPattern
          ( string pResourceName, Color pStartColor, Color pEndColor,
            PointF pStartPoint, PointF pEndPoint )
          { float lRed1 = pStartColor.R / 255.0f;
            float lGreen1 = pStartColor.G / 255.0f;
            float lBlue1 = pStartColor.B / 255.0f;
            float lRed2 = pEndColor.R / 255.0f;
            float lGreen2 = pEndColor.G / 255.0f;
            float lBlue2 = pEndColor.B / 255.0f;

            // The function gets the input range 0 to 1, the start and end RGB triples and an
            // exponent of 1.
            PDFTypes.Functions.AFunction lFunction =
              new PDFTypes.Functions.FuncExpo( m_oDoc,
                new float[] { 0.0f, 1.0f },
                new float[] { lRed1, lGreen1, lBlue1 },
                new float[] { lRed2, lGreen2, lBlue2 },
                1.0f );

            // The axial shading runs between the two points and is wrapped in a shading pattern.
            // The pattern is stored under the given name in Pattern, replacing any pattern already
            // using that name.
            AShading lShading = new ShadingAxial
              (m_oDoc, this, lFunction, pStartPoint, pEndPoint);
            PatternShading lPattern = new PatternShading(m_oDoc, this, lShading);
            Set_Resource(RES_KEY_PATTERN, pResourceName, lPattern.Dict);
          }

        /// <summary>
        /// Loads the source dictionary again from its reference without using the cache, then drops
        /// and reloads the resource dictionary so both reflect the current document.
        /// </summary>
        internal void Refresh()
          { _sourceDict = m_oDoc.NoXRef_GetObject(_sourceDict._XRefPtr) as PDFTypes.PDFDictionary;
            _resDict    = null;
            this.UpdateResDict();
          }

        #endregion
        #region Private Members

        /// <summary>
        /// Document that owns every object touched here and resolves references through GetObject.
        /// </summary>
        protected Document m_oDoc;

        /// <summary>
        /// Cached Resources dictionary, which may come from an ancestor; it is null until loaded or
        /// built.
        /// </summary>
        PDFTypes.PDFDictionary _resDict;
        bool              _fromParent;

        /// <summary>
        /// PDF dictionary this object represents, where the Resources entry is read and written.
        /// </summary>
        internal PDFTypes.PDFDictionary _sourceDict;
        /// <summary>
        /// Parent in the object tree, used for inherited keys, GetPage, Get_ContentOwner and
        /// Seek_Resource; null at the top.
        /// </summary>
        internal DocObject   _parent;

        #endregion
      } // of class DocObject
  } // of namespace PDF
