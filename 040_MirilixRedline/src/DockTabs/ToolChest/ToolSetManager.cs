using System;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Collections.Generic;

using DradeZa.Util;

using Mirilix.Redline.DockTabs;

namespace Mirilix.Redline.DockTabs.ToolChest
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Persists the tool chest's toolset panels to the user settings XML and rebuilds them from it.
    /// Registers with the update manager as "ToolSetManager".
    /// </summary>
    public class ToolSetManager : IRedlineControl
    {
        // members
        private Redline                             m_oRedline;
        private DockTabToolChest                    m_oDockTabToolChest;

        // constructors
        public ToolSetManager( DockTabToolChest pDockTabToolChest )
        {
            // store member
            m_oDockTabToolChest = pDockTabToolChest;
        }

        // interface methods
        public void SetRedline( Redline pRedline )
        {
            // store member
            m_oRedline = pRedline;

            // register with the update manager
            m_oRedline.UpdateManager.Register( "ToolSetManager", this, false );
        }

        // methods
        public void LoadUserSettings( XmlNode pXmlNode )
        {
            // dictionary will be sorted based on index.
            SortedDictionary<int, ToolChestView> oToolSorter = new SortedDictionary<int, ToolChestView>();

            // create toolset user settings
            XmlNodeList oNodeList = pXmlNode.SelectNodes( "ToolSet" );

            // temporaries
            XmlNode     oNode;
            int         iIndex;
            bool        bHidden;
            string      sPath;
            bool        bCollapsed;
            string      sTitle;
            ToolChestView oChestView;
            foreach( XmlNode oReadNode in oNodeList )
            {
                // read attributes
                oNode = oReadNode.Attributes.GetNamedItem( "Index" );
                // A missing Index defaults to 0. A non-numeric value throws here, outside the
                // per-toolset try below, so it ends the whole load instead of skipping one entry.
                iIndex = ( oNode != null ) ? int.Parse( oNode.Value ) : 0;

                // temporaries
                ToolChestViewToolSet oToolSet;

                // read nodes                    
                oNode = oReadNode.SelectSingleNode( "Hidden" );
                // Missing elements fall back to visible, expanded, and a null path and title. The
                // order of the child elements does not matter because each is looked up by name.
                bHidden = ( oNode != null ) ? bool.Parse( oNode.FirstChild.Value ) : false;

                oNode = oReadNode.SelectSingleNode( "Path" );
                sPath = ( oNode != null ) ? oNode.FirstChild.Value : null;
                
                oNode = oReadNode.SelectSingleNode( "Collapsed" );
                bCollapsed = ( oNode != null ) ? bool.Parse( oNode.FirstChild.Value ) : false;

                oNode = oReadNode.SelectSingleNode( "Title" );
                sTitle = ( oNode != null ) ? oNode.FirstChild.Value : null;

                // toolsets 
                try
                {   
                    // lets start with the assumption that we are going to create a toolset
                    oChestView = m_oDockTabToolChest.GetToolSet( sPath );

                    // if this is one of the special one and it already exists then reset its visibility value, untouching any other value
                    if( oChestView != null && oChestView.IsMyToolsOrRecents )
                    {
                        // Existing "My tools" and "Recent tools" views keep their own title and
                        // contents. Only visibility and collapse state come from the save.
                        oChestView.Hidden = bHidden;
                        oChestView.Collapsed = bCollapsed;
                    }
                    // otherwise add and create an independent toolset
                    else
                    {
                        // create the toolset
                        oToolSet = new ToolChestViewToolSet( m_oDockTabToolChest, sPath );
                        oToolSet.SetRedline( m_oRedline );
                        oToolSet.Hidden = bHidden;
                        oToolSet.Collapsed = bCollapsed;
                        oToolSet.Title = sTitle;
                        try
                        {
                            // If loading fails, the toolset is still kept with its saved title. It
                            // stays in its place in the list and can be loaded later.
                            oToolSet.LoadFromFile( true );
                        }
                        catch( Exception ex )
                        {
                            oToolSet.LoadDefaultTitle( sTitle );
                            
                            // This is when the error occurs when loading a previous toolset saved on a network that must be signed in, and that will be done later, server side
                            PDFUtil.Report.Err( ex, Properties.Resources.msgErr_10001_00 + " " + sPath + " " + Properties.Resources.msgErr_Will_Try_on_Progress );
                        }
                        oChestView = oToolSet;
                    }

                    // add to toolset collection order list
                    oToolSorter[ iIndex ] = oChestView;
                }
                catch( Exception ex )
                {
                    PDFUtil.Report.Err( ex, Properties.Resources.msgErr_10001_01 + ": " + sPath );
                }
            }

            // put toolsets in order read from the save (this is largely for the "My tools" and "Recent tools" toolsets)
            List<ToolChestView> oToolList = new List<ToolChestView>();
            // SortedDictionary enumerates keys in ascending order, so gaps in the saved indexes
            // are harmless: 0, 2, 5 gives three panels in that order. If two entries share an
            // Index, the later one replaces the earlier.
            foreach( int iKey in oToolSorter.Keys )
            {
                oToolList.Add( oToolSorter[ iKey ] );
            }
            // The whole ordered list is handed over in one call, after every entry has been read.
            m_oDockTabToolChest.AddToolSetsInitially( oToolList );
        }
        /// <summary>
        /// Index is written as the panel's current position, so a reload restores this exact order.
        /// </summary>
        public void SaveUserSettings( XmlTextWriter pXmlTextWriter )
        {
            // get list of valid toolbar
            List<ToolChestView> oToolSetList = m_oDockTabToolChest.GetToolSets();

            // save all the toolset states
            for( int iToolset = 0; iToolset < oToolSetList.Count; iToolset++ )
            {
                // temporaries
                ToolChestView   oToolSetView    = oToolSetList[ iToolset ];
                
                // begin element
                pXmlTextWriter.WriteStartElement( "ToolSet" );

                // attributes
                pXmlTextWriter.WriteAttributeString( "Index", iToolset.ToString() );

                // properties
                pXmlTextWriter.WriteElementString( "Hidden", oToolSetView.Hidden.ToString() );
                pXmlTextWriter.WriteElementString( "Path", oToolSetView.FilePath );
                pXmlTextWriter.WriteElementString( "Title", oToolSetView.Title );
                pXmlTextWriter.WriteElementString( "Collapsed", oToolSetView.Collapsed.ToString() );

                pXmlTextWriter.WriteEndElement();

                // toolset specifics
                ToolChestViewToolSet oToolSet = oToolSetView as ToolChestViewToolSet;
                // Only file-backed toolsets have a save file. The special views are covered by the
                // ToolSet element alone.
                if( oToolSet != null )
                {
                    // create save file if appropriate
                    oToolSet.SaveToFileIfNecessary( true, true );
                }
            }
        }

    }
}
