using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.Fonts;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type0.CMap;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.Type3;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.Fonts
{
    /// <summary>
    /// External representation of the font.
    /// </summary>
    public class FontCatalog
    {
        // The owning PDF document
        private Document m_oDoc;

        // Font hash by object ID, not thread safe on its own
        private Dictionary<Int64, FontResourceItem> m_oFontResourceHash;

        /// <summary>
        /// CMaps are cached by name. Access here is not under m_oSyncRoot, so callers must
        /// serialise it themselves.
        /// </summary>
        private Dictionary<string, ACMap> m_oFontCMaps;

        /// <summary>
        /// Every access to m_oFontResourceHash that changes or enumerates it takes this lock.
        /// The CMap cache does not take it.
        /// </summary>
        private object m_oSyncRoot;

        /// <summary>
        /// Shared Constructor.
        /// </summary>
        /// <param name="pDoc"></param>
        internal FontCatalog(Document pDoc)
        {
            m_oDoc = pDoc;
            m_oFontResourceHash = new Dictionary<long, FontResourceItem>();
            m_oFontCMaps = new Dictionary<string, ACMap>();
            m_oSyncRoot = new object();
        }

        /// <summary>
        /// Gets a list of FontInfoItem that represents the font information.
        /// </summary>
        /// <returns>List<FontInfoItem> List of all font information.</returns>
        public List<FontInfoItem> GetFontInfoItems()
        {
            lock (m_oSyncRoot)
            {
                List<FontInfoItem> lOut = new List<FontInfoItem>();

                foreach (FontResourceItem lFRI in m_oFontResourceHash.Values)
                {
                    lOut.Add(lFRI.FontInfoItem);
                }

                return lOut;
            }
        }

        public Int32 DependencyCount
        {
            get
            {
                lock (m_oSyncRoot)
                {
                    // It sums every font's dependants, so an object that depends on two fonts is
                    // counted twice. After Dispose the table is null and the count is 0.
                    return m_oFontResourceHash?.Values.Sum(fri => fri.DependancyCount) ?? 0;
                }
            }
        }

        internal bool TryGetCMapFile(string pName, out ACMap cMapFile)
        {
            return m_oFontCMaps.TryGetValue(pName, out cMapFile);
        }

        internal void SetCMapFile(string pName, ACMap cMapFile)
        {
            m_oFontCMaps[pName] = cMapFile;
        }

        /// <summary>
        /// Randomly generate a font subset prefix.
        /// </summary>
        /// <returns>string A string representing the font subset.</returns>
        public string GenerateSubsetPrefix()
        {
            lock (m_oSyncRoot)
            {
                HashSet<string> lExistingPrefixes = new HashSet<string>();

                // find all the current prefixes
                foreach (FontResourceItem lFRI in m_oFontResourceHash.Values)
                {
                    string lPrefix = lFRI.FontInfoItem.SubsetPrefix;
                    if (lPrefix != null)
                    {
                        lExistingPrefixes.Add(lPrefix); // Set automatically checks for uniqueness
                    }
                }
                // Random.Next has an exclusive upper bound, so 'Z' is never produced and letters
                // run from A to Y. The loop retries until the six-letter prefix differs from every
                // subset prefix already in the catalog.
                Random lRandomGenerator = new Random();
                StringBuilder lSubsetPrefixBuilder;
                string lSubsetPrefix;

                // generate some random prefixes until we find one that's not already our set of existing prefixes
                do
                {
                    lSubsetPrefixBuilder = new StringBuilder();
                    for (int i = 0; i < 6; i++)
                        lSubsetPrefixBuilder.Append((char)lRandomGenerator.Next('A', 'Z'));
                    lSubsetPrefix = lSubsetPrefixBuilder.ToString();
                }
                while (lExistingPrefixes.Contains(lSubsetPrefix));
                return lSubsetPrefix;
            }
        }

        /// <summary>
        /// The work depends on the item kind. A PDF item is returned as is, a standard item builds
        /// a Standard 14 font, a system item either reuses a matching font already in the document
        /// or creates and registers a new one, and a missing item recurses on its fallback with no
        /// character set. Any other kind returns null with the status still Failure.
        /// </summary>
        internal PDFFont CreateFontFromItem(Document pDoc, DocObject pDocObject, AFontItem pFontItem, HashSet<char> pCharSet, out PDFFont.FontEmbedStatusEnu pStatus)
        {
            lock (m_oSyncRoot)
            {
                pStatus = PDFFont.FontEmbedStatusEnu.Failure;

                if (pFontItem is PDFFontItem)
                {
                    pStatus = PDFFont.FontEmbedStatusEnu.Success;
                    return (pFontItem as PDFFontItem).PDFFont;
                }
                else if (pFontItem is StandardFontItem)
                {
                    pStatus = PDFFont.FontEmbedStatusEnu.Success;
                    StandardFontItem lStandardItem = pFontItem as StandardFontItem;
                    return PDFFont.CreateStandard14Font(pDoc, pDocObject, lStandardItem.Standard14Enu);
                }
                else if (pFontItem is SystemFontItem)
                {
                    SystemFontItem lSystemItem = pFontItem as SystemFontItem;

                    // find the font dependency object
                    DocObject lFontDependency = pDocObject.FindFontDependancy();

                    // it is a system item, so let's see if there is a match already in our catalog
                    // match only the raw pdf PDFFont objects
                    List<AFontItem> lFonts = new List<AFontItem>();
                    foreach (Int64 lKey in m_oFontResourceHash.Keys)
                    {
                        PDFFont lValue = m_oFontResourceHash[lKey].PDFFont;
                        // Only fonts whose object still resolves in this document, and which are
                        // not Type 3, are offered as reuse candidates.
                        if (m_oDoc.GetXRefItem(lValue.PDFXRefPtr) != null && !(lValue.AFont is Type3Font))
                        {
                            lFonts.Add(new PDFFontItem(lValue));
                        }
                    }
                    PDFFontItem lFontInDoc = PDFFactory.Worker.GetFontCache().MatchFontByNameExactly(lFonts, pFontItem, pCharSet, false, pCharSet != null) as PDFFontItem;

                    // There is no need to create another descendant font to replace an existing descendant font
                    if (lFontInDoc != null && lSystemItem.Coverage.IsCJK && lFontInDoc.PDFFont.FontType != PDFFont.FontTypeEnu.Type0)
                    {
                        lFontInDoc = null;
                    }

                    // A simple font found in the document can be reused only if every requested
                    // character has a WinAnsi code. One character without a code forces a new
                    // font.
                    if (lFontInDoc != null && lFontInDoc.PDFFont.FontType != PDFFont.FontTypeEnu.Type0 && pCharSet != null)
                    {
                        // Check if the encoding can cover the char set.
                        foreach (char lChar in pCharSet)
                        {
                            if (CharCatalog.GetWinCodeNoFallback(lChar) == 0)
                            {
                                lFontInDoc = null;
                                break; // break for loop
                            }
                        }
                    }

                    // Style must match exactly. A bold request never reuses a regular font, even
                    // when the names match.
                    if (lFontInDoc != null && lFontInDoc.Bold == pFontItem.Bold && lFontInDoc.Italic == pFontItem.Italic)
                    {
                        FontResourceItem lFontResource = null;
                        foreach (FontResourceItem lResource in m_oFontResourceHash.Values) // find font resource
                        {
                            if (lResource.PDFFont == lFontInDoc.PDFFont)
                            {
                                lFontResource = lResource;
                                break;
                            }
                        }
                        if (lFontResource != null)
                        {
                            PDFFont lFoundFont = lFontResource.PDFFont;
                            // The dependant is already registered, so the font only needs a
                            // resource name on this object. An existing entry pointing at the font
                            // is reused. Otherwise a fresh unique name is added, so names that
                            // already exist are not overwritten.
                            if (lFontResource.IsDependant(lFontDependency))
                            {
                                string lExistingResourceName = pDocObject.FindResourceName("Font", lFoundFont.PDFXRefPtr);
                                if (lExistingResourceName != null)
                                {
                                    lFoundFont.UpdateDocObject(pDocObject, lExistingResourceName);
                                }
                                else
                                {
                                    string lSuffix = lFoundFont.ResourceName ?? lFontInDoc.PDFFont.PostscriptNameClean;
                                    string lUniqueResourceName = pDocObject.GenerateUniqueResourceName("Font", lSuffix);
                                    lFoundFont.UpdateDocObject(pDocObject, lUniqueResourceName);
                                    pDocObject.SetResourcePtr("Font", lUniqueResourceName, lFoundFont.PDFXRefPtr);
                                }
                            }
                            else
                            {
                                string lUniqueResourceName = pDocObject.GenerateUniqueResourceName("Font", lFontInDoc.PostscriptName);
                                // The new dependant is recorded before the resource entry is
                                // written, so the font is not dropped while it is being attached.
                                lFontResource.AddDependancy(lFontDependency);
                                lFoundFont.UpdateDocObject(pDocObject, lUniqueResourceName);
                                pDocObject.SetResourcePtr("Font", lUniqueResourceName, lFoundFont.PDFXRefPtr);
                            }
                            return lFoundFont;
                        }
                    }

                    // Add
                    PDFFont lFont = PDFFont.CreateSystemFont(pDoc, pDocObject, lSystemItem, pCharSet, out pStatus);
                    // The catalog key is the object reference hash. The font stores the same value
                    // so it can later be found by key.
                    Int64 lHashKey = lFont.PDFXRefPtr.HashCode;
                    lFont.Hashcode = lHashKey;

                    // This lock is already held by the outer block. Monitor locks are reentrant,
                    // so this does not deadlock.
                    lock (m_oSyncRoot)
                    {
                        m_oFontResourceHash[lHashKey] = new FontResourceItem(lFont, lFont.BuildFontInfoItem(), lFontDependency);
                    }

                    return lFont;
                }
                else if (pFontItem is MissingFontItem)
                {
                    MissingFontItem lMissingFontitem = pFontItem as MissingFontItem;
                    return CreateFontFromItem(pDoc, pDocObject, lMissingFontitem.FallBackFontItem, null, out pStatus);
                }
            }
            return null;
        }

        internal PDFXRefPtr FindRawMatch(Document pOtherDoc, PDFXRefPtr pFontPtr)
        {
            lock (m_oSyncRoot)
            {
                // The font is resolved in the other document and compared against the fonts here.
                // Only a match whose object still exists in this document is returned. A null
                // result means nothing matched or the pointer did not resolve.
                PDFDictionary lFontDict = pOtherDoc.GetXRefItem(pFontPtr) as PDFDictionary;
                if (lFontDict == null)
                    return null;

                foreach (Int64 lKey in m_oFontResourceHash.Keys)
                {
                    PDFFont lValue = m_oFontResourceHash[lKey].PDFFont;
                    if (lValue != null && lValue.MatchRaw(pOtherDoc, lFontDict) && m_oDoc.GetXRefItem(lValue.PDFXRefPtr) != null)
                    {
                        return lValue.PDFXRefPtr;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// This removes only this object's dependant from the first entry holding the font. The
        /// entry is removed only once no dependants remain, so fonts shared with other objects stay
        /// loaded.
        /// </summary>
        internal void TryDropFont(PDFFont pFont, DocObject pDocObject)
        {
            lock (m_oSyncRoot)
            {
                // Use a copy of the key list since it will get modified in the middle.
                List<Int64> lKeys = new List<Int64>(m_oFontResourceHash.Keys);

                DocObject lFontDependency = pDocObject.FindFontDependancy();

                foreach (Int64 lKey in lKeys)
                {
                    FontResourceItem lFontItem = m_oFontResourceHash[lKey];
                    if (lFontItem.PDFFont == pFont)
                    {
                        // remove dependancy    
                        lFontItem.RemoveDependancy(lFontDependency);
                        if (lFontItem.DependancyCount == 0)
                        {
                            m_oFontResourceHash.Remove(lKey);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The resource name is resolved to its object reference on this object. The dependant is
        /// the object found by FindFontDependancy, not necessarily pDocObject itself.
        /// </summary>
        internal PDFFont Load(DocObject pDocObject, string pResource, bool pDelayLoad = false, bool pSkipLoadToUnicode = false)
        {
            DocObject lFontDependency = pDocObject.FindFontDependancy();
            PDFXRefPtr lFontPtr = pDocObject.GetResourcePtr("Font", pResource);

            return Load(pDocObject, lFontDependency, lFontPtr, pResource, pDelayLoad, pSkipLoadToUnicode);
        }

        internal PDFFont Load(DocObject pDocObject, DocObject pDependancy, PDFXRefPtr pPDFXrefPtr, string pResource, bool pDelayLoad, bool pSkipLoadToUnicode = false)
        {
            try
            {
                lock (m_oSyncRoot)
                {
                    PDFFont lReturn = null;

                    if (pPDFXrefPtr != null)
                    {
                        PDFDictionary lFontDictionary = (m_oDoc.GetXRefItem(pPDFXrefPtr) as PDFDictionary);
                        Int64 lHashKey = pPDFXrefPtr.HashCode;
                        // if the font has already been loaded we can just return it since they are cached
                        bool lFound;
                        // A font already in the catalog under the same reference hash is reused.
                        // Its entry is never loaded twice.
                        if (m_oFontResourceHash.ContainsKey(lHashKey))
                            lFound = true;
                        else
                        {
                            lFound = false;
                            // Only look for matches if this is a dirty doc in a transaction or a temp doc
                            if ((m_oDoc.InTransaction && m_oDoc.IsDirty) || m_oDoc.IsTemp)
                            {
                                try
                                {
                                    m_oDoc.TransactionStart("*", m_oDoc.IsRemote ? DocTransRebuildEnum.page : DocTransRebuildEnum.doc);

                                    // go through and see if we already have a suitable font and just use it
                                    foreach (Int64 lKey in m_oFontResourceHash.Keys)
                                    {
                                        PDFFont lPreExistingMatch = m_oFontResourceHash[lKey].PDFFont;
                                        if (lPreExistingMatch.IsSameFont(lFontDictionary))
                                        {
                                            // Just update the pointer to the new font and return it
                                            pDocObject.SetResourcePtr("Font", pResource, lPreExistingMatch.PDFXRefPtr);

                                            lHashKey = lKey;

                                            lFound = true;
                                            break;
                                        }
                                    }
                                }
                                finally
                                {
                                    m_oDoc.TransactionEnd();
                                }
                            }
                        }

                        if (!lFound)
                        {
                            if (lFontDictionary != null)
                            {
                                try
                                {
                                    lReturn = new PDFFont(this, m_oDoc, pDocObject, lFontDictionary, pResource, pDelayLoad, pSkipLoadToUnicode);

                                    // We ALLOW a font to break and throw an exception in the constructor since there are some cases where we know 
                                    // we will not be able to load any given font, meaning the font is completely invalid as source material.
                                    // The client using the Document emptyDoc contructor uses this constructor, for starters.  
                                    if (!pDelayLoad && lReturn.AFont == null)
                                    {
                                        PDFUtil.Report.Err(string.Format("Font '{0}' is not embedded and is not installed on the system.", pResource));
                                        lReturn = null;
                                    }
                                }
                                catch (Exception e)
                                {
                                    lReturn = null;
                                    PDFUtil.Report.Err("Fonts\\Exception", e);
                                }
                            }

                            // A failed load deletes the unusable font object and substitutes
                            // Helvetica under the same resource name. The new font is cached under
                            // Helvetica's own reference, so the deleted key is never reused.
                            if (lReturn == null)
                            {
                                try
                                {
                                    m_oDoc.TransactionStart("*");

                                    // if the font could not be loaded, remove the indexPtr as it is unusable and load our default
                                    m_oDoc.Delete(pPDFXrefPtr);

                                    // Load the default font
                                    lReturn = PDFFont.CreateStandard14Font(m_oDoc, pDocObject, Standard14.Standard14Enu.Helvetica, pResource);
                                    pPDFXrefPtr = lReturn.PDFXRefPtr;
                                    lHashKey = pPDFXrefPtr.HashCode;
                                }
                                finally
                                {
                                    m_oDoc.TransactionEnd();
                                }
                            }

                            // we did not find it, so we add it now
                            lReturn.Hashcode = lHashKey;

                            // A delay-loaded font is registered with no dependant. UnloadFonts can
                            // then free it until a later full load adds one.
                            FontResourceItem lFRI = new FontResourceItem(lReturn, lReturn.BuildFontInfoItem(), pDelayLoad ? null : pDependancy);

                            m_oFontResourceHash[lHashKey] = lFRI;
                        }
                        else
                        {
                            FontResourceItem lFRI = m_oFontResourceHash[lHashKey];

                            if (!pDelayLoad)
                            {
                                lFRI.AddDependancy(pDependancy);
                            }

                            lReturn = lFRI.PDFFont;

                            lReturn.UpdateDocObject(pDocObject, pResource);

                            // A font first loaded with delay is loaded fully the first time a
                            // non-delayed request reaches it.
                            if (!pDelayLoad && lReturn.DelayLoad)
                            {
                                lReturn.LoadFont();
                            }
                        }
                    }
                    else if (pDocObject != null)
                    {
                        PDFDictionary lFontDict = (pDocObject.GetResource("Font", pResource) as PDFDictionary);

                        if (lFontDict != null)
                        {
                            try
                            {
                                lReturn = new PDFFont(this, m_oDoc, pDocObject, lFontDict, pResource, pDelayLoad, false);
                            }
                            catch (Exception e)
                            {
                                lReturn = null;
                                PDFUtil.Report.Err("Fonts\\Exception", e);
                            }
                        }

                        if (lReturn == null)
                        {
                            try
                            {
                                m_oDoc.TransactionStart("*", DocTransRebuildEnum.doc);

                                // if the font could not be loaded, load our default
                                lReturn = PDFFont.CreateStandard14Font(m_oDoc, pDocObject, Standard14.Standard14Enu.Helvetica, pResource);
                            }
                            finally
                            {
                                m_oDoc.TransactionEnd();
                            }
                        }
                        // unbacked fonts, like standard 14, do not have an indexptr, so they do not get registered or cached
                    }

                    return lReturn;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err("Fonts\\Exception", e);
                return null;
            }
        }

        internal void RemoveDependencies(DocObject pDocObject)
        {
            // The check is repeated under the lock because Dispose may set the table to null in
            // between.
            if (m_oFontResourceHash == null)
            {
                return;
            }

            lock (m_oSyncRoot)
            {
                if (m_oFontResourceHash == null)
                {
                    return;
                }

                foreach (FontResourceItem lFontItem in m_oFontResourceHash.Values)
                {
                    lFontItem.RemoveDependancy(pDocObject);
                }
            }
        }

        /// <summary>
        /// Gets the number of fonts in the catalog.
        /// </summary>
        public int Count
        {
            get
            {
                lock (m_oSyncRoot)
                {
                    // After Dispose the table is null and the count is 0.
                    return m_oFontResourceHash?.Count ?? 0;
                }
            }
        }

        /// <summary>
        /// Only fonts with no dependants are removed and disposed. With pForceAll, dependants are
        /// cleared first, so every font is unloaded.
        /// </summary>
        internal void UnloadFonts(bool pForceAll = false)
        {
            // try to unload fonts that have no remaining dependancies.  Otherwise we will
            // process them later when the user releases dependancies.
            lock (m_oSyncRoot)
            {
                List<Int64> lRemoveKeys = new List<Int64>();

                foreach (Int64 lKey in m_oFontResourceHash.Keys)
                {
                    Int64 lBox = (Int64)lKey;
                    lRemoveKeys.Add(lBox);
                }

                // for each candidate, cleanup and remove if ready
                for (int i = lRemoveKeys.Count - 1; i >= 0; i--) // for reverse unload
                {
                    Int64 lKey = lRemoveKeys[i];

                    FontResourceItem lResource = m_oFontResourceHash[lKey];

                    if (pForceAll)
                        lResource.ClearDependencies();
                    if (lResource.DependancyCount <= 0)
                    {
                        m_oFontResourceHash.Remove(lKey);
                        lResource.Dispose();
                        lResource = null;
                    }
                }
            }
        }

        internal void Dispose()
        {
            lock (m_oSyncRoot)
            {
                if (m_oFontResourceHash != null)
                {
                    // Abandon the xref values
                    foreach (Int64 lKey in m_oFontResourceHash.Keys)
                    {
                        m_oFontResourceHash[lKey].Dispose();
                    }
                }
                // After this, most members that use the table throw. Count, DependencyCount and
                // RemoveDependencies check for null.
                m_oFontResourceHash = null;
            }
        }

        /// <summary>
        /// Gets broken CJK fonts.
        /// </summary>
        /// <returns></returns>
        public List<FontResourceItem> GetBrokenCJKFonts()
        {
            lock (m_oSyncRoot)
            {
                return m_oFontResourceHash.Values
                .Where(x => x.PDFFont.IsBrokenCJK())
                .ToList();
            }
        }
    }

    /// <summary>
    /// External representation of important font details.
    /// </summary>
    public class FontInfoItem
    {
        private string m_sName;
        private bool m_bEmbedded;
        private bool m_bSubset;
        private string m_sSubsetPrefix;
        private string m_sFontType;
        private string m_sEncoding;
        private string m_sActualName;
        private string m_sActualFontType;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pName">The font name.</param>
        /// <param name="pEmbedded">A flag about whether or not the font is embedded.</param>
        /// <param name="pSubset">A flag about whether or not the font is a subset of the names font.</param>
        /// <param name="pSubsetPrefix">The subset prefix used to identify the subset if applicable.</param>
        /// <param name="pFontType">A string of the font type.</param>
        /// <param name="pEncoding">A string of the encoding.</param>
        /// <param name="pActualName">The actual font name.</param>
        /// <param name="pActualFontType">A string of the actual font type.</param>
        internal FontInfoItem(string pName, bool pEmbedded, bool pSubset, string pSubsetPrefix, string pFontType, string pEncoding, string pActualName, string pActualFontType)
        {
            m_sName = pName;
            m_bEmbedded = pEmbedded;
            m_bSubset = pSubset;
            m_sSubsetPrefix = pSubsetPrefix;
            m_sFontType = pFontType;
            m_sEncoding = pEncoding;
            m_sActualName = pActualName;
            m_sActualFontType = pActualFontType;
        }

        /// <summary>
        /// Gets the font name.
        /// </summary>
        public string Name
        {
            get
            {
                return m_sName;
            }
        }

        /// <summary>
        /// Gets if the font is embedded.
        /// </summary>
        public bool Embedded
        {
            get
            {
                return m_bEmbedded;
            }
        }

        /// <summary>
        /// Gets if the font is a subset of the named font.
        /// </summary>
        public bool Subset
        {
            get
            {
                return m_bSubset;
            }
        }

        /// <summary>
        /// Gets the subset prefix used to identify the subset, if it is a subset.
        /// </summary>
        public string SubsetPrefix
        {
            get
            {
                return m_sSubsetPrefix;
            }
        }

        /// <summary>
        /// Gets a string of the font type.
        /// </summary>
        /// <example>    // PDF Reference 1.7 Table 5.20 Values for Subtype key in Type 0 Font Dictionaries</example>
        public string FontType
        {
            get
            {
                return m_sFontType;
            }
        }

        /// <summary>
        /// Gets a string of the encoding.
        /// </summary>
        /// <example>PDF Reference 1.7 Table 5.24 Summary of Predefined CMap Names</example>
        public string Encoding
        {
            get
            {
                return m_sEncoding;
            }
        }

        /// <summary>
        /// Gets the actual font name.
        /// </summary>
        public string ActualName
        {
            get
            {
                return m_sActualName;
            }
        }

        /// <summary>
        /// Gets a string of the actual font type.
        /// </summary>
        /// <example>PDF Reference 1.7 Table 5.64 Steps in Locating a Font File</example>
        public string ActualFontType
        {
            get
            {
                return m_sActualFontType;
            }
        }
    }

    /// <summary>
    /// Font item for tracking references and font instances.
    /// </summary>
    public class FontResourceItem
    {
        private PDFFont m_oFont;
        private FontInfoItem m_oFontInfoItem;
        /// <summary>
        /// The set holds objects that use this font. An empty set marks the font as unloadable.
        /// </summary>
        private HashSet<DocObject> m_oDependencies;


        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="pFont">The actual font.</param>
        /// <param name="pFontInfoItem">The information item for the font, only contains data as read initially.</param>
        /// <param name="pDependancy">The document object containing this font.  This is not the font collection, but the font itself.</param>
        public FontResourceItem(PDFFont pFont, FontInfoItem pFontInfoItem, DocObject pDependancy)
        {
            m_oFont = pFont;
            m_oFontInfoItem = pFontInfoItem;
            m_oDependencies = new HashSet<DocObject>();

            if (pDependancy != null)
            {
                AddDependancy(pDependancy);
            }
        }

        /// <summary>
        /// Gets the font.
        /// </summary>
        public PDFFont PDFFont
        {
            get { return m_oFont; }
        }

        /// <summary>
        /// Gets the information item on this font.
        /// </summary>
        public FontInfoItem FontInfoItem
        {
            get { return m_oFontInfoItem; }
        }

        /// <summary>
        /// Adds a reference to the font object.
        /// </summary>
        /// <param name="pDependancy">The document object containing this font.  This is not the font collection, but the font itself.</param>
        public void AddDependancy(DocObject pDependancy)
        {
            if (pDependancy != null && !m_oDependencies.Contains(pDependancy))
            {
                m_oDependencies.Add(pDependancy);
                // The back-reference is set only when the dependant is new, and each object keeps
                // only its latest font item.
                pDependancy.FontResourceReference = this;
            }
        }

        /// <summary>
        /// Tests if the DocObject is a dependency.
        /// </summary>
        /// <param name="pDependancy">The document object containing this font. This is not the font collection, but the font itself.</param>
        /// <returns>True if the DocObject is a dependency.</returns>
        public bool IsDependant(DocObject pDependancy)
        {
            return m_oDependencies.Contains(pDependancy);
        }

        /// <summary>
        /// Removes a reference to the font object.
        /// </summary>
        /// <param name="pDependancy">The document object containing this font.  This is not the font collection, but the font itself.</param>
        public void RemoveDependancy(DocObject pDependancy)
        {
            // Removing an object that was never added has no effect.
            if (m_oDependencies.Contains(pDependancy))
            {
                m_oDependencies.Remove(pDependancy);
            }
        }

        /// <summary>
        /// Returns the count of DocObjects that are referencing this font object.
        /// </summary>
        public int DependancyCount
        {
            get
            {
                return m_oDependencies?.Count ?? 0;
            }
        }

        /// <summary>
        /// Clears the dependency list,
        /// </summary>
        public void ClearDependencies()
        {
            m_oDependencies?.Clear();
        }

        /// <summary>
        /// Cleans up unmanaged resources when no longer needed.
        /// </summary>
        /// <returns>Nothing</returns>
        public void Dispose()
        {
            // Dependants are cleared before the font is disposed. The set is then nulled, so later
            // calls to AddDependancy, IsDependant or RemoveDependancy throw, while DependancyCount
            // returns 0.
            ClearDependencies();
            m_oFont?.Dispose();
            m_oFont = null;
            m_oDependencies = null;
        }

        internal bool IsUsedOnPages(HashSet<int> pPages)
        {
            // A dependant whose page is not in the set does not count. One match on any listed
            // page is enough.
            return m_oDependencies.Any(x => pPages.Contains(x.GetPage().Index));
        }

        internal IEnumerable<Page> UsedOnPages()
        {
            // Each dependant yields its page, so the sequence may repeat a page when several
            // objects on it use the font.
            return m_oDependencies.Select(dependency => dependency.GetPage());
        }
    }
}
