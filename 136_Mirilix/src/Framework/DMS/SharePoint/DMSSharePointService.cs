/*
 * Turns SharePoint Lists web service replies into data for the rest of the program.
 * GetFileFolderInfo builds a CAML query, view fields and query options, and CallSPGetItemsService
 * pages through GetListItems into a list of page nodes. GetTableFromDataSet flattens those pages
 * into one string-column DataTable with one row per accepted item. GetListCollection fetches the
 * site's list collection, caching it when the factory flag is set, and GetProjectList reduces it
 * to a key-to-display-name dictionary. Static helpers cut site, folder and root parts out of URL
 * strings, and the version dialog fetches history through GetVersionData. All service calls go
 * through m_oLockedRequestListsSvc, and m_oSite, m_eVersion and the download filter fields are
 * read here as shared state.
 */
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Xml;
using System.Web.Services.Protocols;

using Mirilix.Core.Utilities;
using Mirilix.Core.PDF;
using Mirilix.Core.Graphics;
using Mirilix.Windows.PDF;
using DradeZa;
using Mirilix.Framework.DMS.DMSDialogs;
using Mirilix.Framework.DMS.SharePoint;
using Mirilix.Framework.DMS.SharePoint.SoapSupport;
using static DradeZa.Util.PDFUtil;

using System.Text;

namespace Mirilix.Framework.DMS.SharePoint
{
    public partial class DMSSharePoint : ADMS
    {
        #region Internal Functions


        /// <summary>
        /// Builds the item table from the page nodes returned by GetFileFolderInfo, one row per
        /// accepted item. strFilter, when not null, keeps only items whose folder reference ends
        /// with it, compared case-insensitively. On any exception the error is reported and null is
        /// returned instead of a partial table, so callers must check for null.
        /// </summary>
        internal DataTable GetTableFromDataSet(List<XmlNode> xmlNodes, string strFilter)
        {
            try
            {
                // One XmlDocument is reused for every page, because each LoadXml call replaces its
                // whole content.
                XmlDocument xmlDoc = new XmlDocument();
                // Columns are added without a type, so each one is a string column and values such
                // as the integer file size are stored as text.
                DataTable tableList = new DataTable();

                tableList.Columns.Add(SP_DATA_DOCUMENT_NAME);
                tableList.Columns.Add(SP_DATA_DOC_ID);
                tableList.Columns.Add(SP_DATA_DOCUMENT_TYPE);
                // These two columns use literal names rather than constants, so code that reads
                // them back must use the same strings.
                tableList.Columns.Add("created");
                tableList.Columns.Add("createdBy");  
                tableList.Columns.Add(SP_DATA_AUTHOR);
                tableList.Columns.Add(SP_DATA_LAST_MODIFIED);
                tableList.Columns.Add(SP_DATA_LAST_MODIFIED_BY);
                tableList.Columns.Add(SP_DATA_EDITOR);
                tableList.Columns.Add(SP_DATA_CHECKED_OUT);
                tableList.Columns.Add(SP_DATA_CHECKED_OUT_BY);
                tableList.Columns.Add(SP_DATA_CHECKED_OUT_USER_ID);
                tableList.Columns.Add(SP_DATA_FILESIZE);
                tableList.Columns.Add(SP_DATA_LATEST_VERSION);
                tableList.Columns.Add(SP_DATA_IS_SUBFOLDER);
                tableList.Columns.Add(SP_DATA_LIBRARY_FOLDER);
                tableList.Columns.Add(SP_DATA_CONTENT_TYPE);
                tableList.Columns.Add(SP_DATA_CONTENT_TYPE_ID);
                tableList.Columns.Add(SP_DATA_DOCUMENT_TITLE);
                tableList.Columns.Add(SP_DATA_METADATA_FIELDS);

                string strAttribName = string.Empty;

                // Loop through all pages of returned data
                foreach (XmlNode node in xmlNodes)
                {
                    // The page node's inner XML must have a single root element, otherwise LoadXml
                    // throws and the outer catch makes the whole method return null.
                    xmlDoc.LoadXml(node.InnerXml);

                    // The children of the loaded root are the item rows. XmlDocument does not keep
                    // insignificant whitespace by default, so each child here is an element with
                    // attributes.
                    XmlNodeList oNodeList = xmlDoc.ChildNodes[0].ChildNodes;

                    // Loop through each node
                    for (int i = 0; i < oNodeList.Count; i++)
                    {
                        // A row is created for every item, but it only joins the table if the
                        // checks after the attribute loop pass. Rejected rows are simply dropped.
                        DataRow dr = tableList.NewRow();

                        XmlAttributeCollection xmlAttribList = oNodeList[i].Attributes;

                        // Becomes true when any of the name, type, date, person, checkout or
                        // version attributes is seen. ContentType, ID, Title and file size alone
                        // do not set it.
                        bool bAllowRow = false;

                        // True for all SharePoint items, false for SharePoint folders
                        bool bIsSubFolder = true;

                        // Set only by the checkout user attribute, and later written as yes or no.
                        bool bCheckedOut = false;

                        // Set only in the folder block after the switch, so an item without an
                        // ows_FileDirRef attribute is never added.
                        bool bValidProject = false;

                        // Collects the attributes the switch does not know, one dictionary per
                        // item.
                        Dictionary<string, string> dictMetaData = new Dictionary<string, string>();

                        // Access the attributes for each node
                        foreach (System.Xml.XmlAttribute xmlAttrib in xmlAttribList)
                        {
                            // The name is kept outside the switch because the folder block after
                            // it tests it again.
                            strAttribName = xmlAttrib.Name;

                            switch (strAttribName)
                            {
                                case "ows_ContentType":
                                    {
                                        dr[SP_DATA_CONTENT_TYPE] = xmlAttrib.Value;
                                        break;
                                    }
                                case "ows_ContentTypeId":
                                    {
                                        dr[SP_DATA_CONTENT_TYPE_ID] = xmlAttrib.Value;
                                        break;
                                    }
                                case "ows_ID":
                                    {
                                        dr[SP_DATA_DOC_ID] = xmlAttrib.Value;
                                        break;
                                    }
                                // Left empty here because the folder value also needs the filter
                                // and the site prefix, which the block after the switch applies.
                                case "ows_FileDirRef":
                                    {
                                        break;
                                    }
                                case "ows_LinkFilename":
                                    {
                                        dr[SP_DATA_DOCUMENT_NAME] = xmlAttrib.Value;
                                        bAllowRow = true;
                                        break;
                                    }
                                // Only documents carry a file type, so its presence is what marks
                                // the item as a document rather than a folder.
                                case "ows_File_x0020_Type":
                                    {
                                        dr[SP_DATA_DOCUMENT_TYPE] = xmlAttrib.Value;
                                        bIsSubFolder = false; // Is a document so not subfolder
                                        bAllowRow = true;       // OK to have document type
                                        break;
                                    }
                                case "ows_Created":
                                    {
                                        dr["created"] = xmlAttrib.Value;
                                        bAllowRow = true;       // OK to have creation date
                                        break;
                                    }
                                case "ows_Created_x0020_By": // Old/Legacy Integration (instead of ows_Author)
                                    {
                                        string tCreatedByString = xmlAttrib.Value;
                                        if (tCreatedByString.Contains("|"))
                                            tCreatedByString = tCreatedByString.Substring(tCreatedByString.LastIndexOf("|") + 1);
                                        if (tCreatedByString.Contains(":"))
                                            tCreatedByString = tCreatedByString.Substring(tCreatedByString.LastIndexOf(":") + 1);
                                        dr["createdBy"] = tCreatedByString;
                                        bAllowRow = true;       // Ok to have person who created file
                                        break;
                                    }
                                case "ows_Author":
                                    {
                                        // For "12;#Some Name" this keeps "Some Name". If ";#" is
                                        // missing, IndexOf gives -1, so the substring starts at
                                        // index 1 and only the first character is lost.
                                        dr[SP_DATA_AUTHOR]                  // Retrieve name portion of ID;Name
                                            = xmlAttrib.Value.Substring(xmlAttrib.Value.IndexOf(";#") + 2);
                                        bAllowRow = true;       // Ok to have creator
                                        break;
                                    }
                                case "ows_Modified":
                                    {
                                        dr[SP_DATA_LAST_MODIFIED] = xmlAttrib.Value;
                                        bAllowRow = true;         // OK to have edit date
                                        break;
                                    }
                                case "ows_Modified_x0020_By": // Old/Legacy Integration (instead of ows_Editor)
                                    {
                                        // Uses the same pipe-then-colon trimming as the created-by
                                        // case above.
                                        string tModifiedByString = xmlAttrib.Value;
                                        if (tModifiedByString.Contains("|"))
                                            tModifiedByString = tModifiedByString.Substring(tModifiedByString.LastIndexOf("|") + 1);
                                        if (tModifiedByString.Contains(":"))
                                            tModifiedByString = tModifiedByString.Substring(tModifiedByString.LastIndexOf(":") + 1);
                                        dr[SP_DATA_LAST_MODIFIED_BY] = tModifiedByString;
                                        bAllowRow = true;       // Ok to have person who modified file
                                        break;
                                    }
                                case "ows_Editor":
                                    {
                                        dr[SP_DATA_EDITOR]                  // Retrieve name portion of ID;Name
                                            = xmlAttrib.Value.Substring(xmlAttrib.Value.IndexOf(";#") + 2);
                                        bAllowRow = true;       // Ok to have editor
                                        break;
                                    }
                                case "ows_CheckoutUser":
                                    {
                                        // Splits "ID;#Name", so "7;#Some Name" gives the ID "7"
                                        // and the name "Some Name". Without ";#", Substring(0, -1)
                                        // throws, and the outer catch then returns null for the
                                        // whole table.
                                        dr[SP_DATA_CHECKED_OUT_USER_ID] = xmlAttrib.Value.Substring(0, xmlAttrib.Value.IndexOf(";#"));
                                        dr[SP_DATA_CHECKED_OUT_BY]      // Retrieve name portion of ID;Name
                                            = xmlAttrib.Value.Substring(xmlAttrib.Value.IndexOf(";#") + 2);
                                        bCheckedOut = true;     // For easy checked out status
                                        bAllowRow = true;       // Ok to have checked out user
                                        break;
                                    }
                                case "ows_FileSizeDisplay":
                                    {
                                        // Special case where file size is undisplayable for some reason
                                        int valueTemp = 0;
                                        // A value that is not a whole number leaves valueTemp at
                                        // 0.
                                        int.TryParse(xmlAttrib.Value, out valueTemp);
                                        // Converts bytes to whole kilobytes with at least 1. For
                                        // example, "2048000" gives 2000, while "500", "0" or
                                        // unparsable text gives 1. This case does not make the row
                                        // acceptable on its own.
                                        dr[SP_DATA_FILESIZE] = Math.Max(1, valueTemp / 1024);
                                        break;
                                    }
                                case "ows__UIVersionString":
                                    {
                                        dr[SP_DATA_LATEST_VERSION] = xmlAttrib.Value;
                                        bAllowRow = true;       // Ok to have version info
                                        break;
                                    }
                                // The title is stored but does not set bAllowRow, so an item with
                                // only ID, content type and title is dropped.
                                case "ows_Title":
                                    {
                                        dr[SP_DATA_DOCUMENT_TITLE] = xmlAttrib.Value;
                                        break;
                                    }
                                // These known attributes are listed so they fall out of the switch
                                // and are not stored as extra metadata by the default case.
                                case "Etag": // Ignore Case - Not Needed
                                case "ows__CheckinComment": // Ignore Case - Not Needed
                                case "ows__EditMenuTableEnd": // Ignore Case - Not Needed
                                case "ows__EditMenuTableStart": // Ignore Case - Not Needed
                                case "ows__EditMenuTableStart2": // Ignore Case - Not Needed
                                case "ows__IsCurrentVersion": // Ignore Case - Not Needed
                                case "ows__Level": // Ignore Case - Not Needed
                                case "ows__ModerationStatus": // Ignore Case - Not Needed
                                case "ows__UIVersion": // Ignore Case - Not Needed
                                case "ows_BaseName": // Ignore Case - Not Needed
                                case "ows_CheckedOutTitle": // Ignore Case - Not Needed
                                case "ows_CheckedOutUserId": // Ignore Case - Not Needed
                                case "ows_Combine": // Ignore Case - Not Needed
                                case "ows_Created_x0020_Date": // Ignore Case - Not Needed
                                case "ows_DocIcon": // Ignore Case - Not Needed
                                case "ows_EncodedAbsUrl": // Ignore Case - Not Needed
                                case "ows_File_x0020_Size": // Ignore Case - Not Needed
                                case "ows_FileLeafRef": // Ignore Case - Not Needed
                                case "ows_FileRef": // Ignore Case - Not Needed
                                case "ows_FolderChildCount": // Ignore Case - Not Needed
                                case "ows_FSObjType": // Ignore Case - Not Needed
                                case "ows_GUID": // Ignore Case - Not Needed
                                case "ows_IsCheckedoutToLocal": // Ignore Case - Not Needed
                                case "ows_ItemChildCount": // Ignore Case - Not Needed
                                case "ows_Last_x0020_Modified": // Ignore Case - Not Needed
                                case "ows_LinkCheckedOutTitle": // Ignore Case - Not Needed
                                case "ows_LinkFilename2": // Ignore Case - Not Needed
                                case "ows_LinkFilenameNoMenu": // Ignore Case - Not Needed
                                case "ows_MetaInfo": // Ignore Case - Not Needed
                                case "ows_Order": // Ignore Case - Not Needed
                                case "ows_owshiddenversion": // Ignore Case - Not Needed
                                case "ows_ParentLeafName": // Ignore Case - Not Needed
                                case "ows_ParentVersionString": // Ignore Case - Not Needed
                                case "ows_PermMask": // Ignore Case - Not Needed
                                case "ows_ProgId": // Ignore Case - Not Needed
                                case "ows_RepairDocument": // Ignore Case - Not Needed
                                case "ows_ScopeId": // Ignore Case - Not Needed
                                case "ows_SelectFilename": // Ignore Case - Not Needed
                                case "ows_SelectTitle": // Ignore Case - Not Needed
                                case "ows_ServerUrl": // Ignore Case - Not Needed
                                case "ows_SortBehavior": // Ignore Case - Not Needed
                                case "ows_UniqueId": // Ignore Case - Not Needed
                                case "ows_VirusStatus": // Ignore Case - Not Needed
                                case "ows_WorkflowVersion": // Ignore Case - Not Needed
                                case "xmlns:z": // Ignore Case - Not Needed
                                    {
                                        break;
                                    }

                                default:
                                    {
                                        // Any other attribute becomes metadata only when its value
                                        // is non-empty and both its name and value are shorter
                                        // than 255 characters. Longer or empty ones are silently
                                        // skipped.
                                        if (!string.IsNullOrEmpty(xmlAttrib.Value) && xmlAttrib.Name.Length < 255 && xmlAttrib.Value.Length < 255)
                                        {
                                            // Add cannot hit a duplicate key here, because XML
                                            // does not allow one element to repeat an attribute
                                            // name.
                                            dictMetaData.Add(xmlAttrib.Name, xmlAttrib.Value);
                                        }
                                        break;
                                    }
                            }

                            // Save off library folder name
                            if (strAttribName == "ows_FileDirRef")
                            {
                                // The raw value still carries its "ID;#" prefix, which the filter
                                // ignores because it only tests the end of the text.
                                string tLibraryFolder = xmlAttrib.Value;
                                // With strFilter "Sub", "5;#sites/team/Docs/Sub" passes while
                                // "5;#sites/team/Docs" does not. A null filter accepts every item.
                                if (strFilter == null || tLibraryFolder.ToLower().EndsWith(strFilter.ToLower()))
                                {
                                    bValidProject = true;
                                }
                                // Drops the "ID;#" prefix, so "5;#sites/team/Docs/Sub" becomes
                                // "sites/team/Docs/Sub".
                                tLibraryFolder = tLibraryFolder.Substring(tLibraryFolder.IndexOf(";#") + 2);
								// sometimes the "http://" part of the url is shortened to http:/ (one slash) 
								// which breaks the replacement logic below, so replace "://" with a temp 
								// marker first.
								string siteUrlTemp = m_oSite.Replace("://", "__HTTP_SUFFIX__");
                                // Any failure while trimming the site part is swallowed, leaving
                                // the folder with only its ID prefix removed.
                                try
                                {
                                    siteUrlTemp = siteUrlTemp.Substring(siteUrlTemp.IndexOf("/") + 1);
                                    if (string.IsNullOrEmpty(siteUrlTemp) == false)
                                    {
                                        // The comparison ignores case, so "Sites/Team/Docs/Sub"
                                        // also loses the "sites/team/" part and becomes
                                        // "Docs/Sub".
                                        if (tLibraryFolder.ToLower().StartsWith(siteUrlTemp.ToLower()))
                                        {
                                            tLibraryFolder = tLibraryFolder.Substring(siteUrlTemp.Length);
                                        }
                                    }
                                }
                                catch { }
                                // The folder is written even when the item later fails the filter.
                                // In that case the whole row is discarded anyway.
                                dr[SP_DATA_LIBRARY_FOLDER] = tLibraryFolder;
                            }
                        }
                        // An item is kept only if it showed at least one acceptable attribute and
                        // its folder passed the filter. Both conditions need attributes of that
                        // item, because both flags are reset for every node.
                        if (bAllowRow)
                        {
                            if (bValidProject)
                            {
                                // If this item is a SharePoint folder
                                // Set document type to folder:
                                if (bIsSubFolder)
                                {
                                    // Items without a file type attribute are marked as
                                    // subfolders.
                                    dr[SP_DATA_IS_SUBFOLDER] = SP_DATA_YES;
                                } // Else - Keep original type
                                else
                                {
                                    dr[SP_DATA_IS_SUBFOLDER] = SP_DATA_NO;
                                }

                                // Fixup checked out user:
                                if (bCheckedOut)
                                {
                                    dr[SP_DATA_CHECKED_OUT] = SP_DATA_YES;
                                }
                                else
                                {
                                    dr[SP_DATA_CHECKED_OUT] = SP_DATA_NO;
                                }

                                // The extra fields are stored in the row as one {"name":"value",...} text,
                                // which the properties dialog reads back with ParseConnectionString.
                                dr[SP_DATA_METADATA_FIELDS] = SerializeJson(dictMetaData);

                                // Add and commit the row to the main table adapter
                                tableList.Rows.Add(dr);
                                // Accepting after each add leaves every row in the Unchanged
                                // state, so the table shows no pending changes to whoever consumes
                                // it.
                                tableList.AcceptChanges();

                                bAllowRow = false; // reset allow row
                            }
                        }
                    }
                } // end loop through all pages of returned data.
                return tableList;
            }
            catch (Exception x)
            {
                // The exception is reported and null stands for failure, whatever page or
                // attribute caused it.
                Report.Err(x);
                return null;
            }
        }
       
        /// <summary>
        /// Returns the site's list collection element. When the factory's CacheListsFlag is on, the
        /// first non-null result is kept and later calls reuse it without calling the service
        /// again. pShowDialog runs the call inside the progress dialog. Errors from that path are
        /// rethrown as MessageSecurityException, while errors from the direct path propagate
        /// unchanged.
        /// </summary>
        internal XmlElement GetListCollection(bool pShowDialog)
        {
            XmlElement oList = null;
            string strException = string.Empty;
            // The start time and the cached flag feed the duration log in the finally block, which
            // only runs for real service calls.
            var timeStart = DateTime.Now;
            bool cached = true;

            try
            {
                if (m_oDMSConfig.DMSFactory.CacheListsFlag)
                {
                    // A null cached value does not count as cached, so a failed or empty earlier
                    // fetch is retried.
                    if (m_oDocLibraryCurrentContentsXmlNodeList != null)
                    {
                        return m_oDocLibraryCurrentContentsXmlNodeList;
                    }
                }
                cached = false;

                if (APreferences.Keg.DMSSharePointExtraLogging)
                {
                    Report.Err("Beginning SP Lists.GetListCollection() call...");
                }

                if (pShowDialog)
                {
                    // The lambda runs inside the progress dialog, so it records the error text in
                    // strException instead of throwing. The check after the dialog turns that text
                    // back into an exception.
                    Handler hdlr = new Handler(() =>
                    {
                        try
                        {
                            oList = (XmlElement)m_oLockedRequestListsSvc.GetListCollection();
                        }
                        catch (Exception x)
                        {
                            strException = x.Message;
                        }
                    });
                    // m_bSuppressDialogPopups is passed through to control how the progress dialog
                    // shows itself.
                    DialogSharePointProgress.RunProgress(hdlr, m_bSuppressDialogPopups);
                }
                else
                {
                    oList = (XmlElement)m_oLockedRequestListsSvc.GetListCollection();
                }

                if (!string.IsNullOrEmpty(strException))
                {
                    // Only the message survives. The original exception type and stack are not
                    // carried into the MessageSecurityException.
                    throw new MessageSecurityException(strException);
                }

                var debugFlag = APreferences.Keg.DMSSharePointXmlDebug;
                APreferences.Keg.DMSSharePointXmlDebug = debugFlag;

                if (oList != null)
                {
                    if (debugFlag)
                    {
                        // With XML debugging on, a non-null result is written out through logCache
                        // under the "ListCollection" name.
                        logCache(oList, "ListCollection", true);
                    }
                }

                if (m_oDMSConfig.DMSFactory.CacheListsFlag)
                {
                    // Stores the result, including null, so the cache check at the top can serve
                    // later calls.
                    m_oDocLibraryCurrentContentsXmlNodeList = oList;
                }

                return oList;
            }
            finally
            {
                // Duration logging is skipped for cache hits because cached stays true when the
                // early return is taken.
                if (APreferences.Keg.DMSSharePointExtraLogging && !cached)
                {
                    var timeDiff = DateTime.Now.Subtract(timeStart);
                    Report.Err($"Ending SP List.GetListCollection() call... (duration: {timeDiff.TotalSeconds:0.000} sec)");
                }
            }
        }

        
        /// <summary>
        /// Reduces a list collection element to a dictionary from a list key, taken from the list's
        /// default view URL, to its Name attribute. Document libraries with a view in a Forms
        /// folder are included, and lists under "/Lists/" only when pShowDialog is true. Null input
        /// gives null, and any exception, such as two lists producing the same key, is reported and
        /// also gives null.
        /// </summary>
        internal Dictionary<string, string> GetProjectList(XmlElement pXmlElement, bool pShowDialog = false)
        {
            if (pXmlElement == null)
                return null;
                
            Dictionary<string, string> dictProjectList = null;
            try
            {
                var xmlDoc = new XmlDocument();
                dictProjectList = new Dictionary<string, string>();
                string strAttribName = string.Empty;

                // The element's inner XML holds one element per list side by side, so it is
                // wrapped in a root element to make a loadable document.
                xmlDoc.LoadXml("<root>" + pXmlElement.InnerXml + "</root>");

                var oNodeList = xmlDoc.ChildNodes[0].ChildNodes;
                
                // A view URL containing either text is left out of the dictionary.
                List<String> listIgnoreList = new List<string>();
                listIgnoreList.Add("_catalogs/");
                listIgnoreList.Add("Reporting Templates");

                // Loop through each node
                for (var i = 0; i < oNodeList.Count; i++)
                {
                    var xmlAttribList = oNodeList[i].Attributes;
                    bool bAddThisProject = false;
                    string strProjectKey = null;
                    string strProjectName = null;
                    
                    // Access the attributes for each node
                    foreach (XmlAttribute xmlAttrib in xmlAttribList)
                    {
                        strAttribName = xmlAttrib.Name;
                        switch (strAttribName)
                        {
                            // Keeps the display name. Attribute order does not matter, because
                            // name and key are only combined after all attributes of the node have
                            // been read.
                            case SP_METADATA_NAME:
                                {// "Name":
                                    strProjectName = xmlAttrib.Value;
                                } break;
                            case "DefaultViewUrl":
                                {
                                    try
                                    {
                                        // A break inside this try leaves the switch, so the list
                                        // is simply not marked for adding.
                                        if (string.IsNullOrEmpty(xmlAttrib.Value) || !xmlAttrib.Value.Contains("/"))
                                        {
                                            break;
                                        }
                                        // For "/sites/team/Lists/Tasks/AllItems.aspx", the text
                                        // after "/Lists/" is "Tasks/AllItems.aspx", whose
                                        // directory part "Tasks" becomes the key.
                                        if (xmlAttrib.Value.Contains("/Lists/"))
                                        {
                                            if (pShowDialog)
                                            {
                                                // Path.GetDirectoryName works on Windows path rules,
                                                // but a plain "Name/page" value still yields "Name".
                                                strProjectKey = Path.GetDirectoryName(xmlAttrib.Value.Substring(xmlAttrib.Value.IndexOf("/Lists/") + 7));
                                                bAddThisProject = true;
                                            }
                                            break;
                                        }
                                        // Only lists whose default view lives in a Forms folder
                                        if (Path.GetDirectoryName(xmlAttrib.Value).EndsWith("Forms") == false)
                                            break;
                                    }
                                    catch (Exception)
                                    {
                                        // Malformed path text that makes the Path methods throw
                                        // only skips this list.
                                        break;
                                    }
                                    
                                    // Reached only for libraries whose default view sits in a
                                    // Forms folder.
                                    bool skipList = false;
                                    // Do not add forbidden lists to the drop list
                                    foreach (var sIgnoreList in listIgnoreList)
                                    {
                                        if (xmlAttrib.Value.Contains(sIgnoreList))
                                        {
                                            skipList = true;
                                            break;
                                        }
                                    }

                                    if (!skipList)
                                    {
                                        // For "/sites/team/Shared Documents/Forms/AllItems.aspx",
                                        // the first directory step gives "...\Forms", the second
                                        // gives "...\Shared Documents", and the file name of that
                                        // is the key "Shared Documents".
                                        strProjectKey = Path.GetFileName(
                                            Path.GetDirectoryName(Path.GetDirectoryName(xmlAttrib.Value)));
                                        bAddThisProject = true;
                                    }
                                    break;
                                }
                        }
                    }
                    // Both key and name must be non-empty. A list that produced a key but has no
                    // Name attribute is skipped.
                    if (bAddThisProject && !string.IsNullOrEmpty(strProjectKey) && !string.IsNullOrEmpty(strProjectName))
                    {
                        // Add throws on a key seen before, and the catch below then discards the
                        // whole dictionary.
                        dictProjectList.Add(strProjectKey, strProjectName);
                        strProjectName = null;
                        strProjectKey = null;
                        bAddThisProject = false;
                    }
                }
                return dictProjectList;
            }
            catch (Exception x)
            {
                Report.Err(x);
            }
            return null;
        }


        /// <summary>
        /// Fetches the items of one list as raw page nodes for GetTableFromDataSet. pMetaDataField
        /// asks for only ID plus that field with no Where clause. Otherwise pFilenames, then
        /// pFileName, then the download filter decides the Where clause, in that order of priority.
        /// Any exception is reported and whatever nodeList holds at that point is returned, null if
        /// nothing was fetched.
        /// </summary>
        internal List<XmlNode> GetFileFolderInfo(string pListGuid, bool pShowDialog, string pFolder, string pFileName = null, List<string> pFilenames = null, string pMetaDataField = null)
        {
            List<XmlNode> nodeList = null;
            var timeStart = DateTime.Now;

            if (APreferences.Keg.DMSSharePointExtraLogging)
            {
                Report.Err("Beginning SP Lists.GetItems() call...");
            }

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                
                #region Setup Query object & options

                // Setup Query Items
                XmlElement listQuery = xmlDoc.CreateElement("Query");
                // Each element is built twice. The plain set leaves ViewFields empty so the server
                // picks its fields, while the safer set names its fields explicitly and drops
                // mandatory columns.
                XmlElement listViewFields = xmlDoc.CreateElement("ViewFields");
                XmlElement saferListViewFields = xmlDoc.CreateElement("ViewFields");
                XmlElement listQueryOptions = xmlDoc.CreateElement("QueryOptions");
                XmlElement saferListQueryOptions = xmlDoc.CreateElement("QueryOptions");

                // The filename field and its quotes are inserted straight into the CAML text.
                // Versions up to SP_2010 match on FileLeafRef, and later ones on LinkFilename.
                string strFilename = "'FileLeafRef'";
                if (m_eVersion > SharePointVersion.SP_2010)
                {
                    strFilename = "\"LinkFilename\"";
                }

                if (pMetaDataField == null)
                {
                    // pFilenames must hold at least one name, because index 0 is read even for an
                    // empty list, which throws and ends the method with null.
                    if (pFilenames != null)
                    {
                        StringBuilder strQuery = new StringBuilder();

                        strQuery.Append("<Where>");
                        // Opens one <Or> for each name after the first, so the closing tags added
                        // in the second loop nest to the left. For three names this gives
                        // <Or><Or>Eq0 Eq1</Or> Eq2</Or>.
                        for (int i = 1; i < pFilenames.Count; i++)
                        {
                            strQuery.Append("<Or>");
                        }
                        strQuery.Append($"<Eq><FieldRef Name={strFilename} /><Value Type='Text'>{EscapeAmpersands(pFilenames[0])}</Value></Eq>");
                        for (int i = 1; i < pFilenames.Count; i++)
                        {
                            strQuery.Append($"<Eq><FieldRef Name={strFilename} /><Value Type='Text'>{EscapeAmpersands(pFilenames[i])}</Value></Eq></Or>");
                        }
                        strQuery.Append("</Where>");
                        listQuery.InnerXml = strQuery.ToString();
                    }
                    else if (!string.IsNullOrEmpty(pFileName))
                    {
                        // A single name gives one Eq test on the filename field.
                        listQuery.InnerXml = $"<Where><Eq><FieldRef Name={strFilename} /><Value Type='Text'>{EscapeAmpersands(pFileName)}</Value></Eq></Where>";
                    }
                    else if (m_oDownloadFileFilter == DMSFileFilterType.SOLDAZA)
                    {
                        // Query all *.BEX (SOLDAZA) and PDF files
                        listQuery.InnerXml = "<Where><Or><Or><Eq><FieldRef Name=\"ContentType\" /><Value Type='Text'>Folder</Value></Eq><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>bex</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>pdf</Value></Eq></Or></Where>";
                    }
                    else if (m_oDownloadFileFilter == DMSFileFilterType.Image)
                    {
                        // Query all images as defined below
                        listQuery.InnerXml = "<Where><Or><Or><Or><Or><Or><Or><Or><Or><Or><Eq><FieldRef Name=\"ContentType\" /><Value Type='Text'>Folder</Value></Eq><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>png</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>tif</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>tiff</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>jpg</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>jpeg</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>jpe</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>jfif</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>gif</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>bmp</Value></Eq></Or></Where>";
                    }
                    else if (m_oDownloadFileFilter == DMSFileFilterType.Custom && string.IsNullOrEmpty(m_oDownloadFileFilterString) == false)
                    {
                        // Get user-defined filter
                        listQuery.InnerXml = "<Where><Or><Eq><FieldRef Name=\"ContentType\" /><Value Type='Text'>Folder</Value></Eq>" +
                            $"<Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>{EscapeAmpersands(m_oDownloadFileFilterString)}</Value></Eq></Or></Where>";
                    }
                }

                // The explicit field set is used when a metadata field is requested, or when no
                // single file is named and the preference to always fetch metadata is off. A
                // single-file request or that preference instead asks for the server's default
                // fields, whose extras end up in the metadata column.
                bool useShortViewFields = (pMetaDataField != null) || (string.IsNullOrEmpty(pFileName) && (!APreferences.Keg.DMSSharePointAlwaysGetMetadata));

                // These names match the attributes GetTableFromDataSet reads, each with an "ows_"
                // prefix in the reply.
                if (pMetaDataField == null)
                {
                    // We specify all the needed fields in the query object,
                    // in case the server is configured to return all fields by default.
                    // Not doing this can cause a huge number of lookups to be done.
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "ContentType");
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "ContentTypeId");
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "ID");
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "FileDirRef");
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "LinkFilename");
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "File_x0020_Type");
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "Created");
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "Created_x0020_By");
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "Author");
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "Modified");
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "Modified_x0020_By");
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "Editor");
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "CheckoutUser");
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "FileSizeDisplay");
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "_UIVersionString");
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "Title");
                }
                else
                {
                    // ID is always requested in metadata mode. The check below keeps it from being
                    // listed twice when ID itself is the requested field.
                    AppendFieldToListViewFields(xmlDoc, saferListViewFields, "ID");
                    if (pMetaDataField != "ID")
                    {
                        AppendFieldToListViewFields(xmlDoc, saferListViewFields, pMetaDataField);
                    }
                }

                // Generate attributes for each Row.
                XmlElement oAttribute = xmlDoc.CreateElement("ViewAttributes");
                XmlElement saferAttribute = xmlDoc.CreateElement("ViewAttributes");

                // The legacy mode searches every folder level through Scope RecursiveAll.
                // Otherwise a Folder option limits the query to pFolder.
                if (APreferences.Keg.DMSSharePointLegacyRecursiveQuery)
                {
                    oAttribute.SetAttribute("Scope", "RecursiveAll");
                    saferAttribute.SetAttribute("Scope", "RecursiveAll");
                }

                listQueryOptions.AppendChild(oAttribute);
                saferListQueryOptions.AppendChild(saferAttribute);

                // Setting InnerXml with += serializes the current children, adds the text and
                // parses it again. The elements appended earlier are then replaced by new copies.
                saferListQueryOptions.InnerXml += "<IncludeMandatoryColumns>False</IncludeMandatoryColumns>";

                // DateInUtc must be set to TRUE - this guarantees provided and returned dates will be in UTC format
                listQueryOptions.InnerXml += "<DateInUtc>TRUE</DateInUtc>";
                saferListQueryOptions.InnerXml += "<DateInUtc>TRUE</DateInUtc>";
                if (!APreferences.Keg.DMSSharePointLegacyRecursiveQuery)
                {
                    // The whole Folder element text, tags included, is passed through
                    // EscapeAmpersands before it is appended.
                    listQueryOptions.InnerXml += EscapeAmpersands($"<Folder>{pFolder}</Folder>");
                    saferListQueryOptions.InnerXml += EscapeAmpersands($"<Folder>{pFolder}</Folder>");
                }

                // Paging
                XmlElement listQueryPaging = xmlDoc.CreateElement("Paging");
                // The Paging elements are appended after the last InnerXml change. Another
                // InnerXml assignment would replace them with copies and cut the link to these
                // references, which CallSPGetItemsService updates for each page.
                XmlElement saferListQueryPaging = xmlDoc.CreateElement("Paging");
                listQueryOptions.AppendChild(listQueryPaging);
                saferListQueryOptions.AppendChild(saferListQueryPaging);

                if (useShortViewFields == true)
                {
                    // After this swap both plain and safer variables point to the same elements,
                    // so the lookup-threshold retry repeats the same request.
                    listQueryOptions = saferListQueryOptions;
                    listViewFields = saferListViewFields;
                }

                // As in GetListCollection, the dialog path runs the fetch in the progress dialog,
                // and errors inside it are reported there rather than passed to the catch below.
                if (pShowDialog)
                {
                    Handler hdlr = new Handler(() =>
                    {
                        try
                        {
                            nodeList = CallSPGetItemsService(pListGuid, listQuery, listViewFields, saferListViewFields, listQueryOptions, saferListQueryOptions,
                                listQueryPaging, saferListQueryPaging);
                        }
                        catch (Exception x)
                        {
                            Report.Err(x);
                        }
                    });
                    DialogSharePointProgress.RunProgress(hdlr, m_bSuppressDialogPopups);
                }
                else
                {
                    nodeList = CallSPGetItemsService(pListGuid, listQuery, listViewFields, saferListViewFields, listQueryOptions, saferListQueryOptions,
                        listQueryPaging, saferListQueryPaging);
                }
                #endregion
                
                // With XML debugging on, every fetched page is logged under a numbered name
                // starting at "ListItems_p1".
                if (nodeList != null && APreferences.Keg.DMSSharePointXmlDebug)
                {
                    for (int i = 0; i < nodeList.Count; i++)
                    {
                        logCache(nodeList[i], $"ListItems_p{i + 1}", false);
                    }
                }
            } // try
            catch (Exception x)
            {
                Report.Err(x);
            }
            finally
            {
                if (APreferences.Keg.DMSSharePointExtraLogging)
                {
                    var timeDiff = DateTime.Now.Subtract(timeStart);
                    Report.Err($"Ending SP List.GetItems() call... (duration: {timeDiff.TotalSeconds:0.000} sec)");
                }
            }
            // Returned after the finally block has logged the duration, including when an
            // exception was caught.
            return nodeList;
        }

        /// <summary>
        /// Calls GetListItems once per page until the reply carries no continuation position, and
        /// collects every reply node in order. The query elements are changed in place: paging
        /// attributes are set on them, and on the broad retry the query and field lists are
        /// cleared, so later pages keep using the reduced request.
        /// </summary>
        private List<XmlNode> CallSPGetItemsService(string pListGuid, XmlElement listQuery, XmlElement listViewFields, XmlElement saferListViewFields, XmlElement listQueryOptions, XmlElement saferListQueryOptions,
                                                    XmlElement listQueryPaging, XmlElement saferListQueryPaging)
        {
            List<XmlNode> nodeList = null;
            XmlNode listItems = null;
            // The page size comes from the DMSSharePointRowsPerPage preference and is sent to the
            // service as text.
            string rowLimit = APreferences.Keg.DMSSharePointRowsPerPage.ToString();
            bool keepPaging = false;
            // Once set, this stays true for later pages. After the first retry has emptied the
            // query and fields, the check below no longer matches, so no further call is made.
            bool retryExcept = false;
        
            // Paging:
            do
            {
                // Get the file/folder info from the repository
                try
                {
                    // With a null list GUID no request is sent, listItems stays null, and the loop
                    // ends with null returned.
                    if (pListGuid != null)
                        listItems = m_oLockedRequestListsSvc.GetListItems(pListGuid, string.Empty, listQuery, listViewFields, rowLimit, listQueryOptions, null);
                }
                catch (SoapException se) // if error is caused by lookup threshold excess, retry without lookups
                {
                    // Only the lookup-threshold error is repeated with the safer field set. The
                    // warning is reported once per m_bLearnMoreOfflineMode flag.
                    if (se.Detail != null && !string.IsNullOrEmpty(se.Detail.InnerText) && se.Detail.InnerText.Contains("exceeds the lookup column threshold"))
                    {
                        // The lookup-threshold fault is retried with the explicit field set and
                        // safer options. The paging position is shared between both option sets,
                        // so paging continues correctly.
                        listItems = m_oLockedRequestListsSvc.GetListItems(pListGuid, string.Empty, listQuery, saferListViewFields, rowLimit, saferListQueryOptions, null);
                        if (!m_bLearnMoreOfflineMode)
                        {
                            Report.Err("Warning:  Some SharePoint metadata may be unavailable because the number of lookup columns in the library exceeds the lookup column threshold enforced by the administrator");
                            m_bLearnMoreOfflineMode = true;
                        }
                    }
                    else
                    {
                        // Any other SOAP fault goes to the broad retry below, which drops the
                        // Where clause and the field list.
                        retryExcept = true;
                    }
                }
                catch (Exception x)
                {
                    Report.Err(x);
                    retryExcept = true;
                }

                if (retryExcept)
                {
                    try
                    {
                        // The broad retry runs only if something is left to remove. An error in it
                        // is reported and the loop then works with whatever listItems holds.
                        if (string.IsNullOrEmpty(listQuery.InnerXml) == false || string.IsNullOrEmpty(listViewFields.InnerXml) == false)
                        {
                            // With an empty Query and ViewFields the retry asks for every item
                            // with the server's default fields, still limited by folder and
                            // paging.
                            listQuery.InnerXml = "";
                            listViewFields.InnerXml = "";

                            listItems = m_oLockedRequestListsSvc.GetListItems(pListGuid, string.Empty, listQuery, listViewFields, rowLimit, listQueryOptions, null);
                        }
                    }
                    catch (Exception x)
                    {
                        Report.Err(x);
                    }
                }

                // Paging continues only when the current reply names a next position.
                keepPaging = false;

                if (listItems != null)
                {
                    try
                    {
                        if (nodeList == null)
                            nodeList = new List<XmlNode>();

                        nodeList.Add(listItems);
                        // The paging attribute is read from the reply's second child node. If that
                        // node is missing the access throws, the error is reported and paging
                        // stops after this page.
                        XmlAttributeCollection xmlAttribList = listItems.FirstChild.NextSibling.Attributes;
                        foreach (System.Xml.XmlAttribute xmlAttrib in xmlAttribList)
                        {
                            if (xmlAttrib.Name == "ListItemCollectionPositionNext")
                            {
                                // Copying the position onto both Paging elements keeps the next
                                // request in step, whichever option set it uses.
                                listQueryPaging.SetAttribute(xmlAttrib.Name, xmlAttrib.Value);
                                saferListQueryPaging.SetAttribute(xmlAttrib.Name, xmlAttrib.Value);
                                keepPaging = true;
                                break;
                            }
                        }
                    }
                    catch (Exception x)
                    {
                        Report.Err(x);
                    }
                }
            } while (keepPaging);

            // Holds one node per page in fetch order, or null if no page came back.
            return nodeList;
        }

        /// <summary>
        /// Appends a FieldRef element whose Name attribute is pField to the given element. Callers
        /// pass ViewFields elements despite the parameter name.
        /// </summary>
        private void AppendFieldToListViewFields(XmlDocument xmlDoc, XmlElement listQuery, string pField)
        {
            XmlElement listFieldRef = xmlDoc.CreateElement("FieldRef");
            listFieldRef.SetAttribute(SP_METADATA_NAME, pField);
            listQuery.AppendChild(listFieldRef);
        }

        /// <summary>
        /// Returns the first path part of a site URL after trimming slashes and removing pWebRoot.
        /// With "/sites/team/Docs/" and a root "sites/", the trimmed "sites/team/Docs" becomes
        /// "team/Docs" and "team" is returned. Null or empty input is returned as is.
        /// </summary>
        internal static string GetSiteUrlFromUrl(string pUrl, string pWebRoot)
        {
            if (string.IsNullOrEmpty(pUrl))
                return pUrl;

            // Trimming both ends keeps a leading slash from making the first separator sit at
            // index 0.
            pUrl = pUrl.Trim('/');

            // Replace removes every occurrence of pWebRoot, not just the leading one, once the URL
            // starts with it.
            if (!string.IsNullOrEmpty(pWebRoot) && pUrl.StartsWith(pWebRoot))
                pUrl = pUrl.Replace(pWebRoot, string.Empty);
            
            // Only a separator after at least one character counts. If the text still begins with
            // "/", the backslash check runs next, and failing that the whole text is returned.
            int nIdx = pUrl.IndexOf("/");
            if (nIdx > 0)
            {
                return pUrl.Substring(0, nIdx);
            }
            else
            {
                // Backslash-separated input is accepted when no forward slash is found past index
                // 0.
                nIdx = pUrl.IndexOf("\\");
                if (nIdx > 0)
                    return pUrl.Substring(0, nIdx);
            }

            return pUrl;

            
        }

        /// <summary>
        /// Returns the folder part of a URL after trimming slashes and removing pWebRoot. A path
        /// ending in something with an extension is treated as a file. For example, "Docs/file.pdf"
        /// gives "Docs", while "Docs/Sub" is returned unchanged.
        /// </summary>
        internal static string GetFolderFromUrl(string pUrl, string pWebRoot)
        {
            if (string.IsNullOrEmpty(pUrl))
                return pUrl;

            pUrl = pUrl.Trim('/');

            if (!string.IsNullOrEmpty(pWebRoot) && pUrl.StartsWith(pWebRoot))
                pUrl = pUrl.Replace(pWebRoot, string.Empty);
                        
            // Path.HasExtension also matches a folder name that contains a dot, such as
            // "Docs/v1.2", which then yields "Docs".
            if (Path.HasExtension(pUrl) == false)
                return pUrl;
            else
                return Path.GetDirectoryName(pUrl).Replace("\\", "/");
        }

        internal static string GetSiteRootFromUrl(string pUri)
        {
            if (string.IsNullOrEmpty(pUri))
                return pUri;

            var strSiteRoot = string.Empty;

            // The scheme is removed before searching, so the slashes in "://" are not taken as the
            // end of the host.
            if (pUri.StartsWith("http://"))
            {
                strSiteRoot = "http://";
                pUri = pUri.Substring(7);
            }
            else if (pUri.StartsWith("https://"))
            {
                strSiteRoot = "https://";
                pUri = pUri.Substring(8);
            }

            pUri = pUri.Trim('/');

            // A separator found at index 0 is ignored, as in GetSiteUrlFromUrl.
            int nIdx = pUri.IndexOf("/");
            if (nIdx > 0)
            {
                return strSiteRoot + pUri.Substring(0, nIdx);
            }
            else if ((nIdx = pUri.IndexOf("\\")) > 0)
                return strSiteRoot + pUri.Substring(0, nIdx);

            return strSiteRoot + pUri;
        }

        /// <summary>
        /// Opens the version history dialog for one document. It logs in first and returns quietly
        /// if login fails. The history is fetched inside a progress dialog, and the dialog is shown
        /// only when data came back. Errors are reported rather than thrown.
        /// </summary>
        internal void ShowVersionDialogForDMSDocument(DMSSharePointDocument pSharePointDocument)
        {
            try
            {
                if (Login() == false)
                    return;

                DataTable versionData = null;
                // The fetch runs inside the progress dialog with popups not suppressed.
                // versionData stays null if it produces nothing.
                DialogSharePointProgress.RunProgress(() => { versionData = CallGetRepositoryFileMetaData(pSharePointDocument.RemoteFileName); }, false);

                if (versionData != null)
                {
                    // The current checkout state is read from the document and passed to the
                    // dialog, which is shown modally over ParentForm.
                    var dlg = new DialogSharePointVersionHistory(this, versionData, pSharePointDocument.RemoteFileName, pSharePointDocument.GetCheckoutState(true));
                    dlg.ShowDialog(ParentForm);
                }

            } // try
            catch (Exception x)
            {
                Report.Err(x);
            }
        }

        /// <summary>
        /// Gets the version data table for one remote file path through GetVersionData, with null
        /// as its second argument.
        /// </summary>
        internal DataTable CallGetRepositoryFileMetaData(string filePath)
        {
            return GetVersionData(filePath, null);
        }

        #endregion
    }
}
