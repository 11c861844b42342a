using System; 
using System.Collections.Generic;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa
{
  internal class NameDictionary
  {
    #region DictKeys
    public const string KEY_DESTS = @"Dests";		//(Optional; PDF 1.2) A name tree mapping name strings to destinations
    public const string KEY_AP = @"AP";			    //(Optional; PDF 1.3) A name tree mapping name strings to annotation appearance streams
    public const string KEY_JAVASCRIPT = @"JavaScript";		//(Optional; PDF 1.3) A name tree mapping name strings to document-level JavaScript actions
    public const string KEY_PAGES = @"Pages";		//(Optional; PDF 1.3) A name tree mapping name strings to visited pages
    public const string KEY_TEMPLATES = @"Templates";	//(Optional; PDF 1.3) A name tree mapping name strings to invisible (non-page) templates
    public const string KEY_IDS = @"IDS";			//(Optional; PDF 1.3) A name tree mapping digital identifiers to Web Capture content sets
    public const string KEY_URLS = @"URLS";		//(Optional; PDF 1.3) A name tree mapping uniform resource locators (URLs) to Web Capture content sets
    public const string KEY_EMBEDDEDFILES = @"EmbeddedFiles"; //(Optional; PDF 1.4) A name tree mapping name strings to embedded file streams
    public const string KEY_ALTERNATEPRESENTATIONS = @"AlternatePresentations"; //(Optional; PDF 1.4) A name tree mapping name strings to Alternate presentation objects
    public const string KEY_RENDITIONS = @"Renditions";			//(Optional; PDF 1.5) A name tree mapping name strings to Rendition Objects.
    #endregion

    public NameDictionary(Document pDoc, PDFObject pNamesObject)
    {
      m_oDoc = pDoc;
      m_oDict = m_oDoc.GetXRefItem(pNamesObject) as PDFDictionary;
      ParseData();
    }

    private void ParseData() 
    {
      m_oNameDictionary = new Dictionary<string,PDFTree<string>>();
      foreach (string sKey in m_oDict.GetKeys())
      {
        if (sKey == @"Type")
        {
          continue;
        }

        else if (sKey == KEY_JAVASCRIPT)
        {
          PDFUtil.Report.Msg("Has Global JavaScript");
        }

        PDFTree<string> oTree = new PDFTree<string>(m_oDoc, m_oDict[sKey], (sKey == KEY_EMBEDDEDFILES));
        m_oNameDictionary[sKey] = oTree;
      }
    }

    public bool ContainsKey(string pKey)
    {
      return m_oNameDictionary.ContainsKey(pKey);
    }

    public PDFObject LookupName(string pKey, string pName)
    {
      PDFTree<string> oTree; m_oNameDictionary.TryGetValue(pKey, out oTree);
      if (oTree != null)
      {
        return oTree.Get(pName);
      }
      return null;
    }

    public Dictionary<string, PDFObject> LookupBulk(string pKey)
    {
      PDFTree<string> oTree; m_oNameDictionary.TryGetValue(pKey, out oTree);
      if (oTree != null)
      {
        return oTree.GetAll();
      }
      return null;
    }

    #region PSn2942881
    internal PDFTree<string> GetNameTree(string pKey, bool create)
    {
      PDFTree<string> oTree;
      m_oNameDictionary.TryGetValue(pKey, out oTree);
      if (oTree != null)
      {
        return oTree;
      }

      if (create)
      {
        m_oDoc.Edit(m_oDict.PDFXRefPtr);
        oTree = new PDFTree<string>(m_oDoc);
        m_oDict[pKey] = oTree.PDFXRefPtr;
        m_oNameDictionary.Add(pKey, oTree);
        return oTree;
      }

      return null;
    }

    internal PDFTree<string> GetNameTree(string pKey)
    {
      return GetNameTree(pKey, true);
    }

    internal int GetCount(string pKey)
    {
      PDFTree<string> oTree;
      return (m_oNameDictionary.TryGetValue(pKey, out oTree) && oTree != null) ? oTree.Count : 0;
    }

    internal void DeleteKey(string pKey)
    {
      if (m_oNameDictionary.ContainsKey(pKey))
      {
        m_oNameDictionary.Remove(pKey);
        m_oDoc.Edit(m_oDict);
        m_oDict.Remove(pKey);
      }
    }
    #endregion

    #region VarDecl
    private Document m_oDoc;
    private PDFDictionary m_oDict;

    private Dictionary<string, PDFTree<string>> m_oNameDictionary;
    #endregion
  }
}
