/*
 * Keeps the ordered list of bookmark templates and the active one, and streams both through the
 * preference manager it registers with on construction. LoadUserSettings rebuilds the list from
 * Template elements sorted by Index, raises OnTemplatesUpdate, then picks the active template by
 * title. SaveUserSettings writes indexes 0, 1, 2… in list order. AddTemplate by path loads a file
 * and returns an existing entry for the same full path instead of adding a duplicate.
 * GuaranteeDefault fills an empty list from the XML files in the configuration folder.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Windows.Utilities;
using System;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.UI.WPF.Controls;
using System.Windows;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Localization;
using DradeZa;
using Mirilix.Windows.Dialogs.Bookmarks.eXtreme;
using Mirilix.Windows.Bookmarks.Template;

namespace Mirilix.Windows.Bookmarks
{
    using Redline = Mirilix.Framework.Redline;

    public class BookmarkTemplateManager : IUserSettings, IEnumerable<BookmarkTemplate>
    {
        #region DELEGATES

        public delegate void HandlerBookmarkTemplate(BookmarkTemplate pBookmarkTemplate);

        #endregion
        /// <summary>
        /// Raised with the new value, possibly null, each time ActiveTemplate actually changes.
        /// </summary>
        public event HandlerBookmarkTemplate OnActiveTemplateChange;

        public event Handler OnTemplatesUpdate;

        #region XML KEY NAMES

        const String KEY_BOOKMARK_TEMPLATES = "BookmarkTemplates";
        const String KEY_TEMPLATE = "Template";
        const String KEY_ACTIVE = "Active";
        const String KEY_INDEX = "Index";

        #endregion

        /// <summary>
        /// List order is what MoveUp and MoveDown change and what SaveUserSettings stores as Index.
        /// </summary>
        private List<BookmarkTemplate> m_oTemplates;
        private BookmarkTemplate m_oActiveTemplate;

        /// <summary>
        /// Registering under the BookmarkTemplates key lets the preference manager call
        /// LoadUserSettings and SaveUserSettings on this instance.
        /// </summary>
        internal BookmarkTemplateManager()
        {
           
            m_oTemplates = new List<BookmarkTemplate>();
            m_oActiveTemplate = null;

            // Register as a UserSettings Provider
            Redline.Core.PreferenceManager.Register(KEY_BOOKMARK_TEMPLATES, this, false); // Register this as a UserSettings so that it is streamed in
        }

        /// <summary>
        /// Passes the OnTemplatesUpdate delegate as it stands at this call, so handlers subscribed
        /// afterwards are not part of the value passed.
        /// </summary>
        public void Register()
        {
            Revu.Application.ProfileManager.RegisterDependency(KEY_BOOKMARK_TEMPLATES, KEY_TEMPLATE, "root", OnTemplatesUpdate);
        }

        /// <summary>
        /// Shows the management dialog modally and raises OnTemplatesUpdate once it closes,
        /// whatever the dialog result.
        /// </summary>
        public void ManageTemplates()
        {
            DialogManageBookmarkTemplates oDialog = new DialogManageBookmarkTemplates(BookmarksManager.Module.TemplateManager);
            oDialog.ShowDialog(Revu.Application.ParentWindow);

            if (OnTemplatesUpdate != null)
            {
                OnTemplatesUpdate();
            }
        }

        public BookmarkTemplate ActiveTemplate
        {
            get { return m_oActiveTemplate; }
            set
            {
                // Reference comparison, so assigning the template that is already active raises
                // nothing.
                if (m_oActiveTemplate != value)
                {
                    m_oActiveTemplate = value;

                    if (OnActiveTemplateChange != null)
                        OnActiveTemplateChange(m_oActiveTemplate);
                }
            }
        }

        /// <summary>
        /// Compares each template's resolved FullPath with pPath, so pPath should be a full path;
        /// returns the first match or null.
        /// </summary>
        internal BookmarkTemplate FindTemplateByPath(String pPath)
        {
            return m_oTemplates.FirstOrDefault(bt => Win32Util.ComparePaths(bt.FullPath, pPath));
        }

        /// <summary>
        /// Acts only on an empty list: each .xml file in the configuration folder except the five
        /// named settings files is tried as a template. Failures and exceptions are skipped, the
        /// first template added becomes active, and with none added ActiveTemplate becomes null.
        /// </summary>
        internal void GuaranteeDefault()
        {
            // If no templates, load the current
            // XMl files from this directory
            if (m_oTemplates.Count == 0)
            {
                BookmarkTemplate oActive = null;
                // A three-letter extension pattern like this also matches longer extensions that
                // begin with xml.
                String[] asNames = Directory.GetFiles(Revu.Application.ConfigurationPath, "*.xml");

                foreach (String sName in asNames)
                {
                    String sLowName = Path.GetFileName(sName).ToLower();

                    if (sLowName == "digitalids.xml" ||
                        sLowName == "scannerpreferences.xml" ||
                        sLowName == "trustedids.xml" ||
                        sLowName == "userpreferences.xml" ||
                        sLowName == "applicationsettings.xml")
                    {
                        continue;
                    }

                    try
                    {
                        // Passing true stores files that sit directly in the configuration folder
                        // with relative paths.
                        BookmarkTemplate oAdded = AddTemplate(sName, true);
                        if (oActive == null)
                        {
                            oActive = oAdded;
                        }
                    }
                    catch { /* Do Nothing */ }
                }

                ActiveTemplate = oActive;
            }
        }

        /// <summary>
        /// Creates a dirty, unloaded template and appends it; no duplicate check or file access
        /// happens here.
        /// </summary>
        internal BookmarkTemplate AddTemplate( String pTitle, String pFileName )
        {
            // Add a template to this collection
            BookmarkTemplate oTemplate = new BookmarkTemplate( pTitle, pFileName );
            m_oTemplates.Add( oTemplate );
            return oTemplate;
        }

        /// <summary>
        /// Returns an existing template for the same full path, otherwise loads the file and
        /// appends it only if Load succeeded, returning null if it did not; exceptions from loading
        /// reach the caller.
        /// </summary>
        internal BookmarkTemplate AddTemplate( String pFileName, bool pForceRelative )
        {
            // Check if a template already exists
            BookmarkTemplate oTemplate = FindTemplateByPath(pFileName);
            if (oTemplate != null)
            {
                return oTemplate;
            }
            
            if (pForceRelative)
            {
                try
                {
                    // Attempt to fix relative paths to exisiting template files that exist in the proper place
                    if (Path.IsPathRooted(pFileName) && Win32Util.ComparePaths(Revu.Application.ConfigurationPath, Path.GetDirectoryName(pFileName)))
                    {
                        pFileName = Win32Util.GetRelativePath(Revu.Application.ConfigurationPath, pFileName);
                    }
                }
                catch { /* Do Nothing */ }
            }

            oTemplate = new BookmarkTemplate( pFileName );
            if( !oTemplate.Loaded )
            {
                return null;
            }
            m_oTemplates.Add( oTemplate );
            return oTemplate;
        }

        /// <summary>
        /// Removes the template from the list and, if it was active, sets ActiveTemplate to null,
        /// which raises OnActiveTemplateChange; the file on disk is left alone.
        /// </summary>
        internal void Delete( BookmarkTemplate pTemplate )
        {
            m_oTemplates.Remove( pTemplate );

            if (m_oActiveTemplate == pTemplate)
            {
                ActiveTemplate = null;
            }
        }

        /// <summary>
        /// Swaps the template with the one before it, e.g. index 2 becomes 1; the first item, or
        /// one not in the list, stays put.
        /// </summary>
        internal void MoveUp( BookmarkTemplate pTemplate )
        {
            if( m_oTemplates.Contains( pTemplate ) )
            {
                int iIndex = m_oTemplates.IndexOf( pTemplate );
                if( iIndex <= 0 )
                {
                    return;
                }
                m_oTemplates.RemoveAt( iIndex );
                m_oTemplates.Insert( iIndex - 1, pTemplate );
            }
        }

        /// <summary>
        /// Swaps the template with the one after it; the last item, or one not in the list, stays
        /// put.
        /// </summary>
        internal void MoveDown( BookmarkTemplate pTemplate )
        {
            if( m_oTemplates.Contains( pTemplate ) )
            {
                int iIndex = m_oTemplates.IndexOf( pTemplate );
                if( iIndex >= ( m_oTemplates.Count - 1 ) )
                {
                    return;
                }
                m_oTemplates.RemoveAt( iIndex );
                m_oTemplates.Insert( iIndex + 1, pTemplate );
            }
        }

        /// <summary>
        /// Replaces the list even when pXel has no Template elements. Each Template needs an
        /// integer Index attribute, and a repeated index keeps the later element. Indexes are
        /// sorted rather than required to be contiguous, e.g. 5, 0, 2 load in the order 0, 2, 5.
        /// </summary>
        public void LoadUserSettings( XElement pXel )
        {
            m_oTemplates = new List<BookmarkTemplate>();
            Dictionary<int, BookmarkTemplate> dict = new Dictionary<int, BookmarkTemplate>();

            // Read the templates
            IEnumerable<XElement> xel = pXel.Elements( KEY_TEMPLATE );
            if( xel != null )
            {
                foreach( XElement xelChild in xel )
                {
                    int iIndex = int.Parse( xelChild.Attribute( KEY_INDEX ).Value ); 
                    dict[ iIndex ] = new BookmarkTemplate( xelChild );
                }
            }

            // load into a list
            List<int> asIndex = new List<int>( dict.Keys );
            asIndex.Sort();

            foreach( int index in asIndex )
            {
                m_oTemplates.Add( dict[ index ] );
            }

            // Subscribers run before the active template is chosen, so meanwhile ActiveTemplate
            // still holds the previous object, which is not in the new list.
            if (OnTemplatesUpdate != null)
            {
                OnTemplatesUpdate();
            }

            // Figure out active template
            BookmarkTemplate oActive = null;
            // Active stores a title, not an index: with duplicate titles the first in list order
            // wins, and an unknown title leaves none active.
            XElement xelActive = pXel.Element( KEY_ACTIVE );
            String sActive = ( xelActive != null ) ? xelActive.Value : null;
            if( !String.IsNullOrEmpty( sActive ) )
            {
                foreach( BookmarkTemplate oTemplate in m_oTemplates )
                {
                    if( oTemplate.Title == sActive )
                    {
                        oActive = oTemplate;
                        break;
                    }
                }
            }

            ActiveTemplate = oActive;
        }

        /// <summary>
        /// Writes each template inside a Template element whose Index is its list position, then
        /// the active title; LoadUserSettings reads the same layout back.
        /// </summary>
        public void SaveUserSettings( XmlWriter pXmlTextWriter )
        {
            for( int x = 0; x < m_oTemplates.Count; x++ )
            {
                BookmarkTemplate oTemplate = m_oTemplates[ x ];
                pXmlTextWriter.WriteStartElement( KEY_TEMPLATE );
                pXmlTextWriter.WriteAttributeString( KEY_INDEX, x.ToString() );
                oTemplate.Save( pXmlTextWriter );
                pXmlTextWriter.WriteEndElement();
            }

            if ( m_oActiveTemplate != null )
            {
                pXmlTextWriter.WriteElementString( KEY_ACTIVE, m_oActiveTemplate.Title );
            }
        }

        public int Count
        {
            get { return m_oTemplates.Count; }
        }

        public BookmarkTemplate this[int pIndex]
        {
            get { return m_oTemplates[pIndex]; }
        }

        /// <summary>
        /// Enumerates the live list, so adding or removing templates inside a foreach over the
        /// manager throws InvalidOperationException.
        /// </summary>
        public IEnumerator<BookmarkTemplate> GetEnumerator()
        {
            foreach (BookmarkTemplate template in m_oTemplates)
            {
                yield return template;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (BookmarkTemplate template in m_oTemplates)
            {
                yield return template;
            }
        }
    }
}
