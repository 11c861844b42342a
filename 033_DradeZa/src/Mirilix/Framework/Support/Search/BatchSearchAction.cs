/*
 * A batch search row holds a query and a user-typed action string. ParseAction turns that string
 * into a hyperlink skeleton for a page, a named place, a web address or a file, and resolves file
 * names against the given search locations. After each parse the tooltip text holds either the
 * resolved destination or an error message. BuildAction and GetInboundString delegate to the
 * skeleton and return null until one exists. WriteConfigXml stores the typed values so the row can
 * be written to configuration XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Util;
using Mirilix.Framework.DMS;
using Mirilix.Properties;

namespace Mirilix.Framework.Support.Search
{
  public class BatchSearchAction
  {
    /// <summary>
    /// Element names WriteConfigXml writes: one SearchAction element with DoAction, Query and
    /// Action children.
    /// </summary>
    public const string KEY_SEARCHACTION = "SearchAction";
    public const string KEY_DOACTION = "DoAction";
    public const string KEY_QUERY = "Query";
    public const string KEY_ACTION = "Action";

    public bool DoAction { get; set; }
    [ColumnIndex(1)]
    public string Query { get; set; }
    /// <summary>
    /// This string is needed so the user can edit the value in the origional listview.
    /// </summary>
    [ColumnIndex(2)]
    public string ActionString { get; set; }
    /// <summary>
    /// Null until a constructor receives a skeleton or ParseAction succeeds; a failed parse sets it
    /// back to null.
    /// </summary>
    private AHyperlinkSkeleton m_eSkeleton = null;
    /// <summary>
    /// Tooltip text: the resolved path or address, a multiple-files message, or a syntax or lookup
    /// error.
    /// </summary>
    private string m_strFullPath = null;
    public bool IsUnique = true;

    public BatchSearchAction() : this(true, null, null, null) { }
    public BatchSearchAction(string pQuery, string pAction, AHyperlinkSkeleton pSkeleton = null) : this(true, pQuery, pAction, pSkeleton) { }
    public BatchSearchAction(bool pDoAction, string pQuery, string pAction, AHyperlinkSkeleton pSkeleton = null)
    {
      this.DoAction = pDoAction;
      this.Query = pQuery;
      this.ActionString = pAction;
      this.m_eSkeleton = pSkeleton;

      m_strFullPath = null;
      // The tooltip starts as the skeleton's destination, or null when there is no skeleton.
      if (this.m_eSkeleton != null)
        this.m_strFullPath = this.m_eSkeleton.FullPathDestination;
    }

    internal BatchSearchAction MakeDeepCopy()
    {
      // The copy shares this action's skeleton object, because the constructor stores the
      // reference it is given.
      return new BatchSearchAction(this.DoAction, this.Query, this.ActionString, this.m_eSkeleton);
    }

    public bool ParseAction(IEnumerable<BatchSearchLocation> pLocations)
    {
      // The earlier destination is kept so that, if it is still among the matches, that choice
      // survives a re-parse and is not turned back into a multiple-files result.
      string fileName = null;
      if (this.m_eSkeleton != null)
        fileName = this.m_eSkeleton.FullPathDestination;

      // Reset before parsing, so every early return leaves no skeleton and an error tooltip.
      this.m_eSkeleton = null;
      this.m_strFullPath = Resources.StrInvalidDestination;
      if (this.ActionString == null)
        return false;

      if (this.ActionString.StartsWith("page ", StringComparison.OrdinalIgnoreCase))
      {
        // Example: "page 3 in a.pdf" gives "3 in a.pdf", the space at 1 splits off "3", and "in
        // a.pdf" remains with file name "a.pdf".
        string strAction = this.ActionString.Substring(5);
        int iIndex = strAction.IndexOf(' ');
        if (iIndex == -1)
        {
          this.m_strFullPath = Resources.StrInvalidSyntax + " -> page [#] in [filename]";
          return false;
        }
        string str = strAction.Substring(0, iIndex);
        strAction = strAction.Substring(iIndex + 1);
        int iPageNumber;
        try
        {
          // Converts to zero-based, so "3" becomes 2. int.Parse throws OverflowException past the
          // int range, and other exceptions are reported as bad syntax.
          iPageNumber = int.Parse(str) - 1;
        }
        catch (Exception e)
        {
          if (e is OverflowException)
            this.m_strFullPath = Resources.StrPageNumberTooBig;
          else
            this.m_strFullPath = Resources.StrInvalidSyntax + " -> page [#] in [filename]";
          return false;
        }
        // "page 0" becomes -1 and is rejected here.
        if (iPageNumber < 0)
        {
          this.m_strFullPath = Resources.StrInvalidSyntax + " -> page [#] in [filename]";
          return false;
        }
        if (!(strAction.StartsWith("in ", StringComparison.OrdinalIgnoreCase)))
        {
          this.m_strFullPath = Resources.StrInvalidSyntax + " -> page [#] in [filename]";
          return false;
        }

        string strFilename = strAction.Substring(3);
        string[] astrPossibleFiles = GetPossibleFiles(strFilename, pLocations);

        if (astrPossibleFiles == null)
        {
          this.m_strFullPath = string.Format(Resources.StrFileNotFoundInSearchPaths, strFilename);
          return false;
        }

        string str2;

        // With several matches the tooltip shows a message, but the skeleton still gets every
        // candidate.
        if (astrPossibleFiles.Length == 1)
          str2 = astrPossibleFiles[0];
        else
          str2 = string.Format(Resources.StrMultipleFilesFound, strFilename);

        if (fileName != null && astrPossibleFiles.Contains(fileName))
        {
          astrPossibleFiles = new string[] { fileName };
          str2 = astrPossibleFiles[0];
        }
        this.m_eSkeleton = new GoToPageSkeleton(astrPossibleFiles, iPageNumber);
        this.m_strFullPath = str2;
      }
      else if (this.ActionString.StartsWith("place ", StringComparison.OrdinalIgnoreCase))
      {
        string strAction = this.ActionString.Substring(6);
        string strPlace = "";
        int iIndex = 0;
        // A quoted name may contain " in ". For "\"A in B\" in x.pdf", the match is at 7, the
        // place is "A in B", and after the increment the text from 9 is "in x.pdf".
        if (strAction.Length > 0 && strAction[0] == '\"')
        {
          iIndex = strAction.IndexOf("\" in ", StringComparison.OrdinalIgnoreCase);
          if (iIndex == -1)
          {
            this.m_strFullPath = Resources.StrInvalidSyntax + " -> place [placename] in [filename]";
            return false;
          }
          strPlace = strAction.Substring(1, iIndex - 1);
          iIndex++;
        }
        else
        {
          // Unquoted: "Home in x.pdf" matches at 4, giving "Home"; the text from 5 is "in x.pdf".
          iIndex = strAction.IndexOf(" in ", StringComparison.OrdinalIgnoreCase);
          if (iIndex == -1)
          {
            this.m_strFullPath = Resources.StrInvalidSyntax + " -> place [placename] in [filename]";
            return false;
          }
          strPlace = strAction.Substring(0, iIndex);
        }
        strAction = strAction.Substring(iIndex + 1);
        // Drops the leading "in " to leave the file name.
        string strFilename = strAction.Substring(3);
        string[] astrPossibleFiles = GetPossibleFiles(strFilename, pLocations);

        if (astrPossibleFiles == null)
        {
          this.m_strFullPath = string.Format(Resources.StrFileNotFoundInSearchPaths, strFilename);
          return false;
        }

        string str2;

        if (astrPossibleFiles.Length == 1)
          str2 = astrPossibleFiles[0];
        else
          str2 = string.Format(Resources.StrMultipleFilesFound, strFilename);

        if (fileName != null && astrPossibleFiles.Contains(fileName))
        {
          astrPossibleFiles = new string[] { fileName };
          str2 = astrPossibleFiles[0];
        }
        this.m_eSkeleton = new GoToPlaceSkeleton(astrPossibleFiles, strPlace);
        this.m_strFullPath = str2;
      }
      else if (this.ActionString.StartsWith("web ", StringComparison.OrdinalIgnoreCase))
      {
        // Web targets are used as typed, without any lookup against the search locations.
        string strActionString = this.ActionString.Substring(4);
        this.m_eSkeleton = new GoToWebSkeleton(strActionString);
        this.m_strFullPath = strActionString;
      }
      else
      {
        // Any other text is taken as a plain file name.
        string[] astrPossibleFiles = GetPossibleFiles(this.ActionString, pLocations);

        if (astrPossibleFiles == null)
        {
          this.m_strFullPath = string.Format(Resources.StrFileNotFoundInSearchPaths, this.ActionString);
          return false;
        }

        string str2;

        if (astrPossibleFiles.Length == 1)
          str2 = astrPossibleFiles[0];
        else
          str2 = string.Format(Resources.StrMultipleFilesFound, this.ActionString);

        if (fileName != null && astrPossibleFiles.Contains(fileName))
        {
          astrPossibleFiles = new string[] { fileName };
          str2 = astrPossibleFiles[0];
        }
        this.m_eSkeleton = new GoToFileSkeleton(astrPossibleFiles);
        this.m_strFullPath = str2;
      }

      return true;
    }

    /// <summary>
    /// Returns null if none were found.
    /// </summary>
    private string[] GetPossibleFiles(string pFileName, IEnumerable<BatchSearchLocation> pLocations)
    {
      // Materialized once so that Count and the foreach do not enumerate a lazy sequence twice.
      IEnumerable<BatchSearchLocation> iePaths = pLocations as IList<BatchSearchLocation> ?? pLocations.ToList();
      List<string> lstArrayFiles = new List<string>(iePaths.Count());
      foreach (BatchSearchLocation bsl in iePaths)
      {
        switch (bsl.Type)
        {
          case BatchSearchLocation.LocationType.DMSFile:
            // DMS files must match a whole trailing path segment, while DMS folder documents match
            // any suffix of their display path, so "b.pdf" also matches "ab.pdf" there.
            if (EndsWithFileName(bsl.Path, pFileName))
              lstArrayFiles.Add(bsl.Path);
            break;
          case BatchSearchLocation.LocationType.DMSFolder:
            ADMSDocument[] aDMSDocs = bsl.DMSFolderDocs;
            if (aDMSDocs!=null)
            {
              foreach (ADMSDocument doc in aDMSDocs)
                if (doc.RemoteFilePathDisplay.EndsWith(pFileName, StringComparison.OrdinalIgnoreCase))
                  lstArrayFiles.Add(doc.RemoteFilePathDisplay);
            }
            break;
          case BatchSearchLocation.LocationType.File:
            // Local files match only on an exact, case-insensitive file name.
            if (File.Exists(bsl.Path) && string.Equals(pFileName, Path.GetFileName(bsl.Path), StringComparison.OrdinalIgnoreCase))
              lstArrayFiles.Add(bsl.Path);
            break;
          case BatchSearchLocation.LocationType.Folder:
            if (Directory.Exists(bsl.Path))
            {
              try
              {
                // Directory.GetFiles treats the name as a search pattern, so wildcards widen the
                // matches; errors are reported and the remaining locations are still searched.
                lstArrayFiles.AddRange(Directory.GetFiles(bsl.Path, pFileName));
              }
              catch (Exception e)
              {
                PDFUtil.Report.Err(e.Message);
              }
            }
            break;
        }
      }
      if (lstArrayFiles.Count == 0)
        return null;
      // Duplicates from overlapping locations are removed; the empty case returned null above.
      return lstArrayFiles.Distinct().ToArray();
    }

    /// <summary>
    /// "/docs/a.pdf" with "a.pdf" gives start 6, and the character before it is '/', so true.
    /// "/docs/ba.pdf" has 'b' there, so false. A name equal to the whole path gives start 0, so
    /// true.
    /// </summary>
    private static bool EndsWithFileName(string pPath, string pFileName)
    {
      if (!pPath.EndsWith(pFileName, StringComparison.OrdinalIgnoreCase))
        return false;
      int iStart = pPath.Length - pFileName.Length;
      return iStart == 0 || pPath[iStart - 1] == '/' || pPath[iStart - 1] == '\\';
    }

    /// <summary>
    /// Don't use this, it will cause this action to lose it's string representation.
    /// </summary>
    internal void SetSkeleton(AHyperlinkSkeleton pSkeleton)
    {
      // Only the skeleton is replaced; ActionString and the tooltip keep their old values.
      this.m_eSkeleton = pSkeleton;
    }
    public AHyperlinkSkeleton GetSkeleton()
    {
      return this.m_eSkeleton;
    }
    public string GetActionTooltip()
    {
      return this.m_strFullPath;
    }

    internal void WriteConfigXml(XmlTextWriter writer)
    {
      writer.WriteStartElement(KEY_SEARCHACTION);
      {
        writer.WriteStartElement(KEY_DOACTION);
        writer.WriteValue(this.DoAction);
        writer.WriteEndElement();
        writer.WriteStartElement(KEY_QUERY);
        // Only DoAction, Query and ActionString are written; the skeleton and tooltip are not
        // stored.
        writer.WriteCData(this.Query);
        writer.WriteEndElement();
        writer.WriteStartElement(KEY_ACTION);
        /* cdata here because link could have bad details in tag */
        writer.WriteCData(this.ActionString);
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }

    public AAction BuildAction(Page pPage, bool pRelative)
    {
      if (this.m_eSkeleton == null)
        return null;
      // Page and relative flag are passed unchanged to the skeleton.
      AAction retAction = this.m_eSkeleton.BuildAction(pPage, pRelative);
      return retAction;
    }

    public string GetInboundString()
    {
      if (this.m_eSkeleton == null)
        return null;
      return this.m_eSkeleton.GetInboundString();
    }
    public bool HasSkeleton
    {
      get
      {
        return !(this.m_eSkeleton == null);
      }
    }
    /// <summary>
    /// Used when the full path was changed after parseaction happened last.
    /// </summary>
    public void SetFullPath(string pPath)
    {
      // Updates the tooltip and the skeleton's destination together; a skeleton must exist, or the
      // second assignment throws.
      this.m_strFullPath = pPath;
      this.m_eSkeleton.FullPathDestination = pPath;
    }
  }
}
