/*
 * Keeps the user's web favorites and home pages, and a standard set of each, as ListViewItems
 * whose Text is the title and whose ToolTipText is the address. The constructor prepares the lists
 * and the icon cache folder, SetRedline registers for user settings and hooks load completion,
 * LoadUserSettings may then fill the user lists, and the one-shot load-complete handler adds
 * built-in favorites if none were loaded, plus the standard file named in the preferences. Icons
 * share one static ImageList keyed by name, filled by background threads from the cache folder,
 * from embedded XML data or by download. Each list change raises the update events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using System.IO;
using System.Xml;
using System.Xml.XPath;

using System.Threading;

using System.Drawing;
using System.Drawing.Imaging;

using System.Windows.Forms;

using Mirilix.Redline.View.DocumentTab.WebTab;
using Mirilix.Redline.Dialogs;

namespace Mirilix.Redline.Support.Web
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The WebFavoritesManager class manages loading, storing, and modifying
    /// web favorites.
    /// </summary>
    public class WebFavoritesManager: IRedlineControl, Mirilix.Framework.IUserSettings
    {
        /// <summary>
        /// Web Favorites List (non-home page)
        /// </summary>
        private List<ListViewItem>               cFavList;
        /// <summary>
        /// Web Favorites List (home pages)
        /// </summary>
        private List<ListViewItem>               cWHomeList;
        /// <summary>
        /// Web Favorites List (standard, non-home page)
        /// </summary>
        private List<ListViewItem>               cFavListStandard;
        /// <summary>
        /// Web Favorites List (standard, home pages)
        /// </summary>
        private List<ListViewItem>               cWHomeListStandard;
        /// <summary>
        /// Internal Icon Cache Location
        /// </summary>
        public  static String                    ICON_CACHE_LOCATION_PATH;
        /// <summary>
        /// Recognized Extentions for Icons
        /// </summary>
        private List<String>                     RecognizedExtensions;
        /// <summary>
        /// Image List for Web Icons
        /// </summary>
        private static ImageList                         cImageList;
        /// <summary>
        /// Dialog used to load, modify, and save web favorites.
        /// </summary>
        private Redline                                  cTool;
        /// <summary>
        /// locks the xml for editting
        /// </summary>
        private bool                                     LockedXml;
        /// <summary>
        /// readonly lso we don't save favorites.
        /// </summary>
        private bool                                     ReadOnly;

        /// <summary>
        /// WebFavoritesManager void constructor.
        /// </summary>
        public WebFavoritesManager()
        {
            ///
            /// Initialize lists
            ///
            this.cFavList = new List<ListViewItem>();
            this.cWHomeList = new List<ListViewItem>();
            this.cFavListStandard = new List<ListViewItem>();
            this.cWHomeListStandard = new List<ListViewItem>();

            /// init image list
            cImageList = new ImageList();

            /// recognized extentions for web icons
            this.RecognizedExtensions = new List<String>();

            // Only addresses whose extension is in this list get an icon in FavoriteIcon, and the
            // comparison is exact.
            this.RecognizedExtensions.Add( ".ico" );
            this.RecognizedExtensions.Add( ".png" );
            this.RecognizedExtensions.Add( ".gif" );

            // 32-bit depth keeps the alpha transparency of PNG and ICO favicons.
            cImageList.ColorDepth = ColorDepth.Depth32Bit;

            // Both icon loader threads resolve cache file names against this per-user folder under
            // the local application data folder.
            WebFavoritesManager.ICON_CACHE_LOCATION_PATH = 
                Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ) +
                "\\Mirilix Software\\Redline\\WebCache";

            // A failure to create the folder is reported, and construction continues.
            try
            {
                if ( !Directory.Exists( ICON_CACHE_LOCATION_PATH ) )
                {
                    Directory.CreateDirectory( ICON_CACHE_LOCATION_PATH );
                }
            }
            catch( Exception E )
            {
                DradeZa.Util.PDFUtil.Report.Err( E );
            }

            this.LockedXml = false;
            // ReadOnly stays true until LoadUserSettings runs, and the load-complete handler uses
            // it to tell whether user favorites were read from the settings.
            this.ReadOnly = true;
        }

        public void SetRedline( Redline pRedline )
        {
            pRedline.PreferenceManager.Register( "WebFavoritesList", this, true );
            this.cTool = pRedline;
            // Favorites that don't come from the user settings are loaded only after the whole
            // application has finished loading, in This_ObjectCreationComplete.
            this.cTool.OnRedlineLoadComplete += new DradeZa.Handler( This_ObjectCreationComplete );
        }

        private void This_ObjectCreationComplete()
        {
            // If LoadUserSettings never ran and the user list is still empty, the built-in
            // favorites from the resource XML are used instead.
            if ( this.ReadOnly )
            {
                if ( this.cFavList.Count == 0 )
                {
                    LoadInternalFavorites();
                }
            }

            // Standard favorites are loaded every time, whatever the source of the user favorites;
            // passing false keeps any standard entries already in the lists.
            LoadStandardFavorites( false );

            // Unsubscribing makes this handler run only once.
            this.cTool.OnRedlineLoadComplete -= This_ObjectCreationComplete;
        }

        #region Web Favorites Xml Management and implementation of IRedlineControl, as well as loading internal web favorites.

        /// <summary>
        /// Loads internal favorites.
        /// </summary>
        private void LoadInternalFavorites()
        {
            try
            {
                XmlDocument       XTD = new XmlDocument();
                // The resource string is parsed like a settings node, so its entries go into the
                // user lists and not the standard ones.
                StringReader   SR = new StringReader( Properties.Resources.InternalFavoritesXmlString );

                
                XTD.Load( SR );
                // Index 1 skips the first child node, such as an XML declaration, and takes the
                // root element that holds the WebFavorite and WebHomePage children.
                XmlNode           W = XTD.ChildNodes[1];

                this.LoadSingleXml( W, false );
                
            }
            catch( Exception E )
            {
                DradeZa.Util.PDFUtil.Report.Err( E );
            }

            // The update events fire even if parsing failed, so listeners see the current,
            // possibly empty, lists.
            LoadOnlyWebFavoritesUpdatedHandler();
            LoadOnlyHomePagesUpdatedHandler();
        }

        /// <summary>
        /// Loads this WebFavoritesManager.
        /// </summary>
        /// <param name="pXmlNode">Favorites XmlNode to Load From.</param>
        public void LoadUserSettings( XmlNode pXmlNode )
        {
            // Marks that user settings were loaded, so the load-complete handler won't add the
            // built-in favorites.
            this.ReadOnly = false;

            // Only the user lists are replaced; the standard lists are left as they are.
            cFavList.Clear();
            cWHomeList.Clear();

            try
            {
                // A malformed entry throws out of LoadSingleXml, which leaves the entries read
                // before it in the lists.
                LoadSingleXml( pXmlNode, false );
            }
            catch( Exception Ex )
            {
                DradeZa.Util.PDFUtil.Report.Err( Ex );
            }

            LoadOnlyWebFavoritesUpdatedHandler();
            LoadOnlyHomePagesUpdatedHandler();
        }

        /// <summary>
        /// Saves this WebFavoritesManager to the parent node.
        /// </summary>
        /// <param name="pXmlTextWriter">XmlTextWriter to save to.</param>
        public void SaveUserSettings( XmlTextWriter pXmlTextWriter )
        {
            // Favorites are written before home pages; a write failure is reported and leaves the
            // output with only the items written so far.
            try
            {
                // User favorites are written without embedded icon data, so on the next load the
                // image is looked up by its key in the cache folder.
                foreach( ListViewItem IT in cFavList )
                {
                    SaveSingleItem( pXmlTextWriter, IT, "WebFavorite", false );
                }

                foreach( ListViewItem IT in cWHomeList )
                {
                    SaveSingleItem( pXmlTextWriter, IT, "WebHomePage", false );
                }
            }
            catch( Exception E )
            {
                DradeZa.Util.PDFUtil.Report.Err( E );
            }
        }

        #endregion

        #region Web Favorites Xml Management

        /// <summary>
        /// Loads Favorites from a single Xml Source Node. 
        /// </summary>
        /// <param name="Node">Node to load </param>
        private void LoadSingleXml( XmlNode Node, bool Std )
        {
            // Std chooses the destination: true fills the standard lists and false the user lists.
            // Items are appended, so callers clear the lists first when they want a replacement.
            XmlNodeList Faves = Node.SelectNodes( "WebFavorite" );

            foreach ( XmlNode Fave in Faves )
            {
                ListViewItem Added = LoadSingleWebXml( Fave );

                if ( Added != null )
                {
                    if ( Std )
                        this.cFavListStandard.Add( Added );
                    else
                        this.cFavList.Add( Added );
                }
            }

            // Home pages use the same child layout as favorites, under a different element name.
            XmlNodeList HomePages = Node.SelectNodes( "WebHomePage" );

            foreach ( XmlNode Home in HomePages )
            {
                ListViewItem Added = LoadSingleWebXml( Home );

                if ( Added != null )
                {
                    if ( Std )
                        this.cWHomeListStandard.Add( Added );
                    else
                        this.cWHomeList.Add( Added );
                }
            }
        }

        internal void LoadStandardFavorites( bool Override )
        {
            // Good is set only after a successful parse, and together with Override it decides in
            // the finally block whether listeners are notified.
            bool Good = false;
            try
            {
                // With Override the standard lists are emptied first, so a reload after the
                // preferences change replaces the entries rather than appending to them.
                if ( Override )
                {
                    this.cFavListStandard.Clear();
                    this.cWHomeListStandard.Clear();
                }

                bool S = DradeZa.APreferences.Keg.WebUseStandardFavorites;
                // The early returns still pass through the finally block: with Override true the
                // listeners hear that the standard lists are now empty; otherwise no event is
                // raised.
                if ( S == false )
                {
                    return;
                }
                string P = DradeZa.APreferences.Keg.WebStandardFavoritesPath;
                if ( P == string.Empty )
                {
                    return;
                }
                if ( !File.Exists( P ) )
                {
                    // A configured but missing file is reported, while an empty path counts as
                    // having no standard file and stays silent.
                    DradeZa.Util.PDFUtil.Report.Err( "Unable to locate standard favorites file: " + P );
                    return;
                }
                XmlDocument Xml = new XmlDocument();
                // With no resolver, the loader does not fetch external DTDs or entities that the
                // file refers to.
                Xml.XmlResolver = null;
                Xml.Load( P );

                // As with the built-in resource, index 1 expects a node before the root; files
                // written by SaveStandardFavorites begin with an XML declaration, because their
                // writer settings don't omit it.
                XmlNode N = Xml.ChildNodes[ 1 ];

                this.LoadSingleXml( N, true );
                Good = true;
            }
            catch( Exception E )
            {
                DradeZa.Util.PDFUtil.Report.Err( E, "Unable to load standard favorites." );
            }
            finally
            {
                if ( Good || Override )
                {
                    try
                    {
                        LoadOnlyWebFavoritesUpdatedHandler();
                        LoadOnlyHomePagesUpdatedHandler();
                    }
                    catch( Exception E )
                    {
                        DradeZa.Util.PDFUtil.Report.Err( E );
                    }
                }
            }
        }

        internal bool SaveStandardFavorites( string PathToSave )
        {
            try
            {
                // The target folder is created when missing, and FileMode.Create then overwrites
                // any existing file.
                string Dir = Path.GetDirectoryName( PathToSave );
                if ( !Directory.Exists( Dir ) )
                {
                    Directory.CreateDirectory( Dir );
                }
                using ( Stream S = File.Open( PathToSave, FileMode.Create, FileAccess.Write, FileShare.Read ) )
                {
                    XmlWriterSettings XS = new XmlWriterSettings();
                    XS.Indent = true;
                    XS.IndentChars = "   ";
                    XS.Encoding = System.Text.Encoding.UTF8;

                    using ( XmlWriter W = XmlWriter.Create( S, XS ) )
                    {
                        W.WriteStartElement( "StandardizedWebFavorites" );

                        // The user's current lists, not the standard ones, are exported, each item
                        // with its icon embedded, so the file doesn't depend on this machine's
                        // icon cache.
                        foreach( ListViewItem IT in cFavList )
                        {
                            SaveSingleItem( W, IT, "WebFavorite", true );
                        }

                        foreach( ListViewItem IT in cWHomeList )
                        {
                            SaveSingleItem( W, IT, "WebHomePage", true );
                        }
                        W.WriteEndElement();

                        W.Flush();
                    }
                }
                return true;
            }
            catch( Exception E )
            {
                DradeZa.Util.PDFUtil.Report.Err( E );
                return false;
            }
        }

        /// <summary>
        /// Loads a single favorites or home page xml.
        /// </summary>
        /// <param name="Node">Node to load from.</param>
        /// <returns>The loaded web favorites item.</returns>
        private ListViewItem LoadSingleWebXml( XmlNode Node )
        {
            // Address and Title must both exist; a missing one makes InnerText throw, and that
            // exception reaches the caller instead of the icon try block below.
            XmlNode ANode = Node.SelectSingleNode( "Address" );
            XmlNode TNode = Node.SelectSingleNode( "Title" );

            String Adr = ANode.InnerText;
            String Txt = TNode.InnerText;
            ListViewItem Ret = new ListViewItem( Txt );
            Ret.ToolTipText = Adr;

            try
            {
                XmlNode IcdNode = Node.SelectSingleNode( "IconData" );
                XmlNode INode = Node.SelectSingleNode( "Icon" );
                            
                // With embedded IconData the image is decoded from that data; otherwise it is read
                // only if the named file already exists in the cache folder, and the item has no
                // image when it doesn't.
                if ( INode != null )
                {
                    String IkeyData = INode.FirstChild.Value;
                                
                    if ( IcdNode != null )
                    {
                        String IconData = IcdNode.FirstChild.Value;

                        LoadLocalIcon( IkeyData, false, true, IconData);
                        // ImageKey is assigned at once, although a background thread adds the
                        // image to the list, so the picture appears when that thread finishes.
                        Ret.ImageKey = IkeyData;
                    }
                    else
                    {
                        string ResolvedPath = Path.Combine( ICON_CACHE_LOCATION_PATH, IkeyData );
                        if ( File.Exists( ResolvedPath ) == true )
                        {
                            LoadLocalIcon( IkeyData, false );
                            Ret.ImageKey = IkeyData;
                        }
                    }
                }
            }
            catch( Exception E )
            {
                DradeZa.Util.PDFUtil.Report.Err( E );
            }

            return Ret;
        }

        /// <summary>
        /// Saves a single item.
        /// </summary>
        /// <param name="Writer">XmlWriter to save to.</param>
        /// <param name="Item">ListViewItem to save.</param>
        /// <param name="ForceIcon">Force icon into item</param>
        private void SaveSingleItem( XmlWriter Writer, ListViewItem Item, String Element, bool ForceIcon )
        {
            Writer.WriteStartElement( Element );
            Writer.WriteElementString( "Title", Item.Text );
            Writer.WriteElementString( "Address", Item.ToolTipText );

            // Items without an icon key get neither an IconData nor an Icon element.
            if ( ( Item.ImageKey != null ) && ( Item.ImageKey != "" ) )
            {
                if ( ForceIcon )
                {
                    try
                    {
                        // The cached image is written as PNG whatever its source format, and the
                        // bytes pass through the two PDFUtil helpers whose inverses
                        // LoadLocalIconClass applies when it reads IconData.
                        MemoryStream S = new MemoryStream();
                        cImageList.Images[ Item.ImageKey ].Save( S, System.Drawing.Imaging.ImageFormat.Png );
                        S.Position = 0;
                        String Base64 = DradeZa.Util.PDFUtil.StringToZippedHexString( DradeZa.Util.PDFUtil.StreamToString( S ) );
                        
                        Writer.WriteElementString( "IconData", Base64 );
                    }
                    catch
                    {

                    }
                }
                // If encoding failed, only the key is written, and the reader then falls back to
                // the cache folder for this icon.
                Writer.WriteElementString( "Icon", Item.ImageKey );
            }
            Writer.WriteEndElement();
        }
        #endregion

        #region Web Favorites / Home Page Management

        /// <summary>
        /// Get the web favorites list.
        /// </summary>
        internal List<ListViewItem> WebFavoritesList
        {
            // The live list is returned, not a copy, so changes made through it raise no update
            // events.
            get
            {
                return cFavList;
            }
        }

        /// <summary>
        /// Gets the home pages list.
        /// </summary>
        internal List<ListViewItem> WebHomePagesList
        {
            get
            {
                return cWHomeList;
            }
        }

        internal List<ListViewItem> StandardWebFavoritesList
        {
            get
            {
                return cFavListStandard;
            }
        }

        internal List<ListViewItem> StandardWebHomePagesList
        {
            get
            {
                return cWHomeListStandard;
            }
        }

        /// <summary>
        /// Gets the recognized extensions for web icons.
        /// </summary>
        internal List<String> RecExtension
        {
            get
            {
                return RecognizedExtensions;
            }
        }

        /// <summary>
        /// GetImageList and Icons both return the same static ImageList, which every instance
        /// shares.
        /// </summary>
        internal ImageList GetImageList
        {
            get
            {
                return cImageList;
            }
        }

        /// <summary>
        /// The icons of the favorites, keyed by icon path.
        /// </summary>
        public ImageList Icons
        {
            get
            {
                return cImageList;
            }
        }

        /// <summary>
        /// The dialog receives the live lists. Only on OK are both user lists rebuilt from clones
        /// of the dialog's results; Cancel leaves them untouched.
        /// </summary>
        internal void ManageEditFavorites()
        {
            try
            {
                DialogEditFavorites DEF = new DialogEditFavorites( cFavList, cWHomeList, this );

                if ( DEF.ShowDialog() == DialogResult.OK )
                {
                    cFavList.Clear();
                    cWHomeList.Clear();

                    foreach ( ListViewItem Item in DEF.Favorites )
                    {
                        // Cloning keeps the stored items apart from the dialog's own item objects.
                        cFavList.Add( (ListViewItem)Item.Clone() );
                    }

                    foreach ( ListViewItem Item in DEF.HomePages )
                    {
                        cWHomeList.Add( (ListViewItem)Item.Clone() );
                    }

                    LoadOnlyWebFavoritesUpdatedHandler();
                    LoadOnlyHomePagesUpdatedHandler();
                }
                DEF.Dispose();
            }
            catch( Exception E )
            {
                DradeZa.Util.PDFUtil.Report.Err( E );
            }
        }

        internal String GetSafeName( string pName )
        {
            StringBuilder  SB = new StringBuilder( pName );

            SB.Replace( "http://", "" );
            SB.Replace( "https://", "" );
            SB.Replace( ":", "" );
            SB.Replace( "/", "_" );
            SB.Replace( "\\", "_" );

            return SB.ToString();
        }

        /// <summary>
        /// Both storage helpers lock the static ImageList because the icon threads call them at the
        /// same time; a null image or a key already present is ignored, so the first image stored
        /// under a key wins.
        /// </summary>
        internal static void LoadIconToStorage( string pPath, Icon pIco )
        {
            lock( cImageList )
            {
                if ( ( ( pIco ) != null ) && ( WebFavoritesManager.cImageList.Images.ContainsKey( pPath ) == false ) )
                {
                    WebFavoritesManager.cImageList.Images.Add( pPath, pIco );
                }
            }
        }

        internal static void LoadImageToStorage( string pPath, Image pImg )
        {
            lock( cImageList )
            {
                if ( ( ( pImg ) != null ) && ( WebFavoritesManager.cImageList.Images.ContainsKey( pPath ) == false ) )
                {
                    WebFavoritesManager.cImageList.Images.Add( pPath, pImg );
                }
            }
        }

        internal void LoadLocalIcon( String LocalPath, Boolean Cache )
        {
            LoadLocalIcon( LocalPath, Cache, false, "" );
        }

        /// <summary>
        /// Each call starts its own background thread, which won't keep the process alive at exit,
        /// and the thread name carries the path.
        /// </summary>
        internal void LoadLocalIcon( String pLocalPath, Boolean pCache, bool pFromBinary, string pIconData )
        {
            WebFavoritesManager.LoadLocalIconClass LLIC = new WebFavoritesManager.LoadLocalIconClass( pLocalPath, pCache, pFromBinary, pIconData );
            Thread              T = new Thread( LLIC.LoadIcon );
            T.IsBackground = true;
            T.Name = "Load Local Icon Thread: " + pLocalPath;
            T.Start();
        }

        /// <summary>
        /// Like LoadLocalIcon, this returns at once and leaves the cache check, the download and
        /// the storing to the worker thread.
        /// </summary>
        internal void LoadOnlineIcon( String OnlinePath, String Localname )
        {
            WebFavoritesManager.LoadOnlineIconClass LOIC = new WebFavoritesManager.LoadOnlineIconClass( OnlinePath, Localname );
            Thread          T = new Thread( LOIC.LoadIcon );
            T.IsBackground = true;
            T.Name = "Load On-line Icon Thread: " + OnlinePath;
            T.Start();
        }

        /// <summary>
        /// Works out the favicon address for an item, sets the item's ImageKey and starts a
        /// download only if that key isn't loaded yet; any exception is swallowed, and the item
        /// keeps whatever key was set.
        /// </summary>
        internal void FavoriteIcon( ListViewItem Item, String itemUrl, String Favicon, String Key )
        {
            try
            {
                Regex urlExtract = new Regex( "(?<url>https?://.*?)/", RegexOptions.IgnoreCase );
                var matches = urlExtract.Match( itemUrl );
                String url = matches.Groups[ "url" ].Value;
 
                if ( url != "" )
                {
                    String Path = null;
 
                    // An absolute favicon address is used as it is, a relative one is appended to
                    // the site root, and with no favicon the conventional /favicon.ico at the root
                    // is tried.
                    if ( Favicon != null && Favicon != "" )
                    {
                        if ( Favicon.StartsWith( "http:" ) || Favicon.StartsWith( "https:" ) )
                            Path = Favicon;
                        else 
                            Path = url + "/" + Favicon;
                    }
                    else
                        Path = url + "/favicon.ico";
 
                    // Icons with an unrecognized extension, such as .svg, are skipped entirely,
                    // and the item gets no image key.
                    if ( this.RecExtension.Contains( System.IO.Path.GetExtension( Path ) ) )
                    {
                        String TKey = Key;
                        // Without a key from the caller, the key is derived from the icon address;
                        // it is also the cache file name that the download thread writes.
                        if ( TKey == null || TKey == "" )
                        {
                            TKey = GetSafeName( Path );
                        }
 
                        if ( Item != null )
                        {
                            Item.ImageKey = TKey;
                        }
 
                        /// Load the icon from the saved icons if it is already in the cache
                        bool Go = false;
                        // A key already in the ImageList means the image is loaded; otherwise the
                        // download thread checks the cache folder before it goes online.
                        foreach ( string K in cImageList.Images.Keys )
                        {
                            if ( K == TKey )
                            {
                                Go = true;
                                break;
                            }
                        }
 
                        if ( !Go )
                        {
                            LoadOnlineIcon( Path, TKey );
                        }
                    }

                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Adds a favorite item to the favorite list
        /// </summary>
        /// <param name="Name">The name of the object.</param>
        /// <param name="Address">The object's URL.</param>
        /// <param name="FavIcon">The location of the object's icon.</param>
        internal bool AddToFavorites( String Name, String Address, String FavIcon )
        {
            return AddToFavorites( Name, Address, FavIcon, false );
        }

        internal bool AddToFavorites( String Name, String Address, String FavIcon, bool Home )
        {
            if ( Address == null )
            {
                return false;
            }

            String LAddress = Address.ToLower();

            if ( Home == true )
            {
                foreach ( ListViewItem Item in cWHomeList )
                {
                    if ( Item.ToolTipText.ToLower() == LAddress )
                    {
                        return false;
                    }
                }
            }
            else
            {
                foreach ( ListViewItem Item in cFavList )
                {
                    if ( Item.ToolTipText.ToLower() == LAddress )
                    {
                        return false;
                    }
                }
            }

            // A null or empty name falls back to the address as the visible title.
            String Tmp = "";
            if ( Name != null && Name != "" )
            {
                Tmp = Name;
            }
            else
            {
                Tmp = Address;
            }
            ListViewItem Add = new ListViewItem( Tmp );
            Add.ToolTipText = Address;

            // The icon lookup may start a download; the item is added and listeners are notified
            // without waiting for it.
            this.FavoriteIcon( Add, Address, FavIcon, "" );

            // Only the event for the list that changed is raised.
            if ( Home )
            {
                this.cWHomeList.Add( Add );
                LoadOnlyHomePagesUpdatedHandler();
            }
            else
            {
                this.cFavList.Add( Add );
                LoadOnlyWebFavoritesUpdatedHandler();
            }

            return true;
        }

        #endregion

        #region Handler Loading Methods

        private void LoadOnlyWebFavoritesUpdatedHandler()
        {
            // While LockedXml is true, list changes raise no events.
            if ( LockedXml == false )
            {
                if ( OnWebFavoritesUpdated != null )
                {
                    OnWebFavoritesUpdated();
                }
            }
        }

        private void LoadOnlyHomePagesUpdatedHandler()
        {
            if ( LockedXml == false )
            {
                if ( OnHomePagesUpdated != null )
                {
                    OnHomePagesUpdated();
                }
            }
        }

        #endregion

        #region Public Delegates and Events Declarations
             
        /// <summary>
        /// The handler takes no arguments, so listeners reread the lists through the properties.
        /// </summary>
        public delegate void WebFavoriteHandler();

        /// <summary>
        /// OnWebFavoritesUpdated event: activates when the web favorites are updated.
        /// </summary>
        public event WebFavoriteHandler OnWebFavoritesUpdated;

        /// <summary>
        /// OnHomePagesUpdated event: activates when the home pages are updated.
        /// </summary>
        public event WebFavoriteHandler OnHomePagesUpdated;
        #endregion


        #region Internal Help Threads and Worker Classes and Delegates

        private class LoadLocalIconClass
        {
            /// <summary>
            /// The fields hold the constructor arguments until LoadIcon runs on the worker thread.
            /// </summary>
            private String  strLocalPath;
            private Boolean blnCache;
            private Boolean blnFromBinary;
            private String  strIconData;

            /// <summary>
            /// Loads an icon from the local path.
            /// </summary>
            /// <param name="pLocalPath">Local path to load the icon from.</param>
            /// <param name="pCache">Determine if the icon should be cached in the icon directory BEFORE it is loaded.</param>
            /// <param name="pFromBinary">True if the icon is loaded from the given icon data.</param>
            /// <param name="pIconData">Zipped hex icon data.</param>
            public LoadLocalIconClass( String pLocalPath, Boolean pCache, bool pFromBinary, string pIconData )
            {
                this.strLocalPath = pLocalPath;
                this.blnCache = pCache;
                this.blnFromBinary = pFromBinary;
                this.strIconData = pIconData;
            }

            public void LoadIcon()
            {
                try
                {
                    String TPath = "";
                    // With caching, the source file is copied into the cache folder under its file
                    // name unless a file of that name is already there, and that file name becomes
                    // the image key; the image itself is still read from the original path.
                    if ( this.blnCache == true )                                          // If we are caching, do so
                    {
                        TPath = System.IO.Path.GetFileName( this.strLocalPath );
                        String FilePath = System.IO.Path.Combine(  WebFavoritesManager.ICON_CACHE_LOCATION_PATH, TPath );
                        if ( !System.IO.File.Exists( FilePath ) )
                        {
                            System.IO.File.Copy( this.strLocalPath, FilePath );
                        }
                    }
                    else
                    {
                        // Without caching, the argument is already a name inside the cache folder:
                        // it becomes the key and is resolved to the full cache path.
                        TPath = this.strLocalPath;
                        this.strLocalPath = System.IO.Path.Combine( WebFavoritesManager.ICON_CACHE_LOCATION_PATH, TPath );
                    }

                    bool Imggo = false;
                    // Keys already present are skipped so the same icon isn't decoded twice; the
                    // storage helpers check again under their own lock, since another thread may
                    // add the key in between.
                    lock(WebFavoritesManager.cImageList)
                    {
                        Imggo = WebFavoritesManager.cImageList.Images.ContainsKey( TPath );
                    }
                    if ( !Imggo )
                    {
                        if ( this.blnFromBinary == true )
                        {
                            // Embedded data reverses the encoding that SaveSingleItem applied and
                            // yields the PNG bytes to decode.
                            MemoryStream                     MS = new MemoryStream( DradeZa.Util.PDFUtil.StrToByte( DradeZa.Util.PDFUtil.ZippedHexStringToString( this.strIconData ) ) );
                            Image Img = Image.FromStream( MS );

                            WebFavoritesManager.LoadImageToStorage( TPath, Img );
                        }
                        else
                        {
                            // The extension test is exact, so only a lowercase .ico is read as an
                            // Icon, and anything else goes through Image.FromFile.
                            if ( System.IO.Path.GetExtension( this.strLocalPath ) == ".ico" )
                            {
                                Icon Ico = new Icon( this.strLocalPath );

                                WebFavoritesManager.LoadIconToStorage( TPath, Ico );
                            }
                            else
                            {
                                Image Img = Image.FromFile( this.strLocalPath );

                                WebFavoritesManager.LoadImageToStorage( TPath, Img );
                            }
                        }
                    }
                }
                catch( Exception E )
                {
                    DradeZa.Util.PDFUtil.Report.Err( E );
                }
            }
        }

        /// <summary>
        /// Load an icon from an online location.
        /// </summary>
        private class LoadOnlineIconClass
        {
            /// <summary>
            /// Online path
            /// </summary>
            private String OPath;
            /// <summary>
            /// LName is both the ImageList key and the cache file name.
            /// </summary>
            private String LName;

            /// <summary>
            /// Loads an icon from an online location.
            /// </summary>
            /// <param name="pOnlinePath">The location of the online icon.</param>
            /// <param name="pLocalname">The name of the icon in the cache.</param>
            public LoadOnlineIconClass( String pOnlinePath, String pLocalname )
            {
                this.OPath = pOnlinePath;
                this.LName = pLocalname;
            }

            public void LoadIcon()
            {
                try
                {
                    Icon           Ico = null;
                    Image          Img = null;
                    bool           IsIco = System.IO.Path.GetExtension( this.LName ) == ".ico";
                    string         ResolvedPath = System.IO.Path.Combine( WebFavoritesManager.ICON_CACHE_LOCATION_PATH, this.LName );
                    // HaveData stays false when the cached file is missing or can't be decoded,
                    // and that starts a fresh download which overwrites the file.
                    bool           HaveData = false;

                    // first try to load the icon if it is in the cache
                    if ( System.IO.File.Exists( ResolvedPath ) )
                    {
                        try
                        {
                            if ( IsIco )
                                Ico = new Icon( ResolvedPath );
                            else
                                Img = Image.FromFile( ResolvedPath );
                            HaveData = true;
                        }
                        catch( Exception E )
                        {
                            DradeZa.Util.PDFUtil.Report.Err( E );
                        }
                    }
                    // if it is not in the cache download it
                    if ( HaveData == false )
                    {
                        // A null result leaves Ico and Img null, the storage call below ignores
                        // null, and the item simply has no image.
                        Byte[] R = Mirilix.Core.Utilities.WebUtil.ReadURLToBytes( this.OPath, 2000, 2 );

                        if ( R != null )
                        {
                            // The bytes go to the cache before decoding, so later loads find the
                            // file in the cache folder even if decoding here throws.
                            File.WriteAllBytes( ResolvedPath, R );
                            MemoryStream MS = new MemoryStream( R );
                            if ( IsIco )
                                Ico = new Icon( MS );
                            else
                                Img = Image.FromStream( MS );
                            // The stream is closed only for icons. GDI+ needs it for the life
                            // of images in other formats.
                            if ( IsIco )
                                MS.Close();
                        }
                    }
                    if ( IsIco )
                        WebFavoritesManager.LoadIconToStorage( this.LName, Ico );
                    else
                        WebFavoritesManager.LoadImageToStorage( this.LName, Img );
                }
                catch( Exception E )
                {
                    DradeZa.Util.PDFUtil.Report.Err( E );
                }
            }
        }
        #endregion

        /// <summary>
        /// The user's home pages, which the web tabs open at start.
        /// </summary>
        public List<ListViewItem> HomePages
        {
            // Same live list as WebHomePagesList.
            get
            {
                return cWHomeList;
            }
        }

        /// <summary>
        /// The standard home pages, which open before the user's own.
        /// </summary>
        public List<ListViewItem> StandardHomePages
        {
            // Same live list as StandardWebHomePagesList.
            get
            {
                return cWHomeListStandard;
            }
        }
    }
}
