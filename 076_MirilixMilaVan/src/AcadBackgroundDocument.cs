#region Using directives...

using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Win32;

using SelviDex;

#endregion

namespace Mirilix.MilaVan
{
    /// <summary>
    /// This native document forwards its calls to a background native document.
    /// </summary>
    class AcadBackgroundDocument : ANativeDoc
    {
        #region Private Fields...

        /// <summary>
        /// Prepended to every native data key, so keys read and written here never collide with
        /// unprefixed keys on the same drawing.
        /// </summary>
        const string BBSI_PREFIX = "BBSI_";

        AcadPlugin m_oAcadPlugin;
        ANativeDoc m_oBackgoundDocument;

        #endregion

        #region Constructor...

        /// <summary>
        /// Wraps a document created by the plugin's factory and forwards most calls to it; calls it
        /// cannot serve throw NotSupportedException.
        /// </summary>
        public AcadBackgroundDocument( AcadPlugin pPlugin, AcadPageSetup pData, string pFileName ) 
            : base( pPlugin )
        {
            //  Define the plugin..
            m_oAcadPlugin = pPlugin;

            //  Define the page setup...
            this.m_oPageSetup = (APageSetup)pData;

            //  Create the background document...
            m_oBackgoundDocument = pPlugin.DocumentFactory.CreateNativeDocument( pFileName, pPlugin );

            // The page setup is only initialized when the factory returned a document; otherwise
            // every forwarding member will throw a null reference on first use.
            if( m_oBackgoundDocument != null )
                pData.Initialize( this );
        }

        #endregion

        #region Public Properties...

        public AcadPlugin AutocadPlugin
        {
            get { return m_oAcadPlugin; }
        }
        
        #endregion

        #region ANativeDoc Overrides...

        /// <summary>
        /// Allows us to initialize and return a native document based on the native application and the native document used.
        /// </summary>
        /// <param name="pCadDoc">The native document</param>
        /// <returns>True to indicate success else false</returns>
        public override bool Initialize( object pCadDoc )
        {
            // This wrapper never binds to an already open native document, so callers must not
            // route initialization through it.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Opens a native document to the underlying CAD program and does any initializing of the underlying CAD application.
        /// </summary>
        /// <param name="pNativeApp">The underlying CAD application or null if it needs to be initialized in this call</param>
        /// <param name="pFileName">The file name to open.</param>
        /// <returns>True to indicate success else false.</returns>
        public override bool OpenDoc( ref Object pNativeApp, string pFileName )
        {
            // The background document may create the native application and hand it back through
            // the ref parameter.
            return m_oBackgoundDocument.OpenDoc( ref pNativeApp, pFileName );
        }

        /// <summary>
        /// Gets the native open document.
        /// </summary>
        /// <param name="pNativeApp">The underlying CAD object.</param>
        /// <param name="pDoc">The document that is open in the native CAD object,  or will return null if not.</param>
        public override bool GetDoc( ref Object pNativeApp, ref Object pDoc )
        {
            return m_oBackgoundDocument.GetDoc( ref pNativeApp, ref pDoc );
        }

        /// <summary>
        /// Plot a layout and its hot links native data to a PubDoc.
        /// </summary>
        /// <param name="pubDoc">The document to plot to</param>
        /// <param name="pSheetNames">The sheet names</param>
        /// <param name="pJobOptions">The job options</param>
        /// <param name="pSilent">Whether or not to pick silently</param>
        /// <param name="pXw">The XML text writer if we are generating the hybrid xml or null if we are not.</param>
        /// <param name="pOutFile">The OutFile path.</param>
        public override AddToPubDocResultEnu PlotLayoutToPubDoc( PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, bool pSilent, bool pPlotByView, XmlTextWriter pXw, string pOutFile)
        {
            // this shouldn't be called but to be safe, throw a not supported error.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Closes the document with a save option.
        /// </summary>
        /// <param name="pSave">True if need to save, false otherwise</param>
        public override bool CloseDoc( bool pSave )
        {
            return m_oBackgoundDocument.CloseDoc( pSave );
        }
  
        /// <summary>
        /// Releases a document object, if a reference is available.
        /// </summary>
        /// <returns>true if success else false</returns>
        public override bool ReleaseDoc()
        {
            return m_oBackgoundDocument.ReleaseDoc();
        }

        /// <summary>
        /// Gets current page type.
        /// </summary>
        public override string CurrentPageType
        {
            get { return m_oBackgoundDocument.CurrentPageType; }
        }

        /// <summary>
        /// Gets the Native data associated with the underlying CAD object.
        /// </summary>
        /// <param name="pKey">The key.</param>
        /// <returns>An array of strings</returns>
        public override string[] GetNativeData( string pKey )
        {
            // Keys are prefixed here, so a value written through SetNativeData is only found again
            // through this wrapper, not with the bare key.
            return m_oBackgoundDocument.GetNativeData( BBSI_PREFIX + pKey );
        }

        /// <summary>
        /// Sets the Native data associated with the underlying CAD object.
        /// </summary>
        /// <param name="pKey">The key.</param>
        /// <param name="pData">An array of strings with the data.</param>
        public override bool SetNativeData( string pKey, string[] pData )
        {
            // Same prefix as GetNativeData; the two must stay in step or stored data becomes
            // unreadable.
            return m_oBackgoundDocument.SetNativeData( BBSI_PREFIX + pKey, pData );
        }

        /// <summary>
        /// Sends commands to the underlying program based on the strings provided in the array parameter. 
        /// This allows us to implement open-ended commands that maybe be implemented over time.
        /// </summary>
        /// <param name="pCmd">The command to command.</param>
        /// <param name="pArgs">The arguments.</param>
        public override bool ExeCmd( string pCmd, string pArgs )
        {
            // Commands are not forwarded; callers needing them must talk to the background
            // document directly.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the number of sheets in the open document.
        /// </summary>
        /// <value>The sheet count.</value>
        public override int SheetCount
        {
            // Sheet enumeration is unsupported here; use FilterSheets, which is forwarded.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Returns the sheet name by sheet number
        /// </summary>
        /// <param name="pSheetNum">The sheet number</param>
        /// <returns>The sheet name or null.</returns>
        public override string GetSheetName( int pSheetNum )
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets or sets current sheets name
        /// </summary>
        public override string CurrentSheetName
        {
            // Reads and writes go straight to the background document, so this holds no sheet
            // state of its own.
            get { return m_oBackgoundDocument.CurrentSheetName; }
            set { m_oBackgoundDocument.CurrentSheetName = value; }
        }

        /// <summary>
        /// Gets or sets the state of the window.
        /// </summary>
        /// <value>The state of the window.</value>
        public override PbWindowStateEnu WindowState
        {
            // Window state has no meaning for a document with no visible window.
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets the full name of the CAD docoument.
        /// </summary>
        /// <value>The full name.</value>
        public override string FullName
        {
            get { return m_oBackgoundDocument.FullName; }
        }

        /// <summary>
        /// Gets the name of the native object
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            // Returns the background document's short name, not its full path.
            get { return m_oBackgoundDocument.Name; }
        }

        /// <summary>
        /// Gets a bool indicating whether the CAD object is active.
        /// </summary>
        public override bool IsActive
        {
            // Activity has no meaning for a document with no visible window.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// This instructes the plugin to refresh the native application
        /// </summary>
        public override bool Refresh()
        {
            // Nothing is refreshed on this wrapper; callers must not expect the view to update.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets a native Point in logical coordinates, the point being composed of two doubles.
        /// </summary>
        /// <param name="pXpos">X Coordinate.</param>
        /// <param name="pYpos">Y Coordinate.</param>
        /// <param name="sLayout">The layout.</param>
        /// <returns>True to indicate success, else false to indicate a failure.</returns>
        public override bool GetPoint( out double pXpos, out double pYpos, string sLayout )
        {
            // Interactive picking needs a visible document, so point input is unsupported.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets a rectangle in logical coordinates.
        /// </summary>
        /// <param name="pX1">X position of upper left.</param>
        /// <param name="pY1">Y position of upper left.</param>
        /// <param name="pX2">X position of lower right.</param>
        /// <param name="pY2">Y position of lower right.</param>
        /// <param name="sLayout">The layout.</param>
        /// <returns>True to indicate success, else false to indicate a failure.</returns>
        public override bool GetRectangle( out double pX1, out double pY1, out double pX2, out double pY2, string sLayout )
        {
            // Interactive picking needs a visible document, so rectangle input is unsupported.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Performs a transformation between logical and physical coordinates in the CAD bject.
        /// </summary>
        /// <param name="pXpos">The logical X coordinate.</param>
        /// <param name="pYpos">The logical Y coordinate.</param>
        /// <param name="pX">The physical X return coordinate.</param>
        /// <param name="pY">The physical Y return coordinate.</param>
        /// <returns>True to indicate success, else false to indicate a failure.</returns>
        public override bool TranslateCoordinates( double pXpos, double pYpos, out double pX, out double pY )
        {
            // Coordinate translation is unsupported because no view is attached to this wrapper.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Filters the sheets using the provided sheet filter.
        /// </summary>
        /// <param name="pSheetFilter">The sheet filter.</param>
        /// <returns>An array of filtered sheet names.</returns>
        public override List<string> FilterSheets( string pSheetFilter )
        {
            return m_oBackgoundDocument.FilterSheets( pSheetFilter );
        }

        /// <summary>
        /// Allows an object to be returned based on a type.
        /// </summary>
        /// <typeparam name="T">The return type of the result.</typeparam>
        /// <param name="pType">The type to return.</param>
        /// <param name="pArgs">The args.</param>
        /// <returns>An object of type T</returns>
        public override T QueryType<T>( string pType, params string[] pArgs )
        {
            // The type name and arguments are passed through unchanged, with no key prefix added.
            return m_oBackgoundDocument.QueryType<T>( pType, pArgs );
        }

        public override object GetVariable(string pKey)
        {
            return m_oBackgoundDocument.GetVariable(pKey);
        }

        #endregion
    }
}
