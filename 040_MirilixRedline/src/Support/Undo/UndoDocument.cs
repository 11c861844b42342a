using System.Collections.Generic;

using System.Windows.Forms;

using DradeZa;
using DradeZa.Util;

using Mirilix.Redline.DockTabs;
using Mirilix.Redline.Support.Undo.Recovery;
using Mirilix.Redline.View.DocumentTab.MainTab;

namespace Mirilix.Redline.Support.Undo
{
    /// <summary>
    /// Contains the undo doucment class.
    /// </summary>
    internal class UndoDocument
    {
        /// <summary>
        /// Refers to the Redline object.
        /// </summary>
        private Redline                         cTool;
        /// <summary>
        /// The list of undo items for the given document tab.
        /// </summary>
        private List<UndoItem>                  cListUndo;
        /// <summary>
        /// The list of redo items for the given document tab
        /// </summary>
        private List<UndoItem>                  cListRedo;
        /// <summary>
        /// Determines if the undo engine is active.
        /// </summary>
        private bool                            cUndoActive;

        /// <summary>
        /// The document to undo
        /// </summary>
        private Document                        cDocument;

        /// <summary>
        /// Null until SetRecovery is called, and set back to null by Cancel. Every use checks for
        /// null first.
        /// </summary>
        private RecoverDocument                 cRecovery;

        private bool                            cUndoHasVisible;
        private bool                            cRedoHasVisible;

        /// <summary>
        /// While a click is stepping through several items, InitHasVisible skips its scan. The
        /// Click finally block recomputes it once at the end.
        /// </summary>
        private bool                            cVisibilitySearching;

        /// <summary>
        /// Instantiate the UndoDocument class
        /// </summary>
        /// <param name="pRedline">Redline reference.</param>
        /// <param name="pDocument">Document to maintain</param>
        internal UndoDocument( Redline pRedline, Document pDocument )
        {
            this.cUndoHasVisible = false;
            this.cRedoHasVisible = false;
            this.cVisibilitySearching = false;

            this.cTool       = pRedline;
            this.cDocument   = pDocument;

            this.cListUndo = new List<UndoItem>();
            this.cListRedo = new List<UndoItem>();
            this.cUndoActive = false;

            this.cRecovery = null;
        }

        internal void SetRecovery( RecoverDocument pRec )
        {
            this.cRecovery = pRec;
        }

        /// <summary>
        /// Gets the document associated with this undo document.
        /// </summary>
        internal Document Document
        {
            get
            {
                return this.cDocument;
            }
        }

        /// <summary>
        /// Gets the count of undo items.
        /// </summary>
        internal int UndoCount
        {
            get
            {
                return this.cListUndo.Count;
            }
        }

        /// <summary>
        /// Gets the count of redo items.
        /// </summary>
        internal int RedoCount
        {
            get
            {
                return this.cListRedo.Count;
            }
        }

        internal bool First
        {
            get
            {
                return this.cUndoHasVisible;
            }
        }

        internal bool Last
        {
            get
            {
                return this.cRedoHasVisible;
            }
        }

        /// <summary>
        /// Manages the Undo history.
        /// </summary>
        /// <param name="pUndoButton">Project's Undo button.</param>
        internal void ManageUndoHistory( ToolStripSplitButton pUndoButton )
        {
            ToolStripItemCollection toolStripItems = pUndoButton.DropDownItems;

            // The menu is rebuilt only when another document owns the button or when the item
            // count differs from the list. This skips rebuilding on every drop-down.
            if ( ( ( pUndoButton.Tag as Document ) != this.cDocument ) || ( this.cListUndo.Count != toolStripItems.Count ) )
            {
                this.cUndoHasVisible = false;

                toolStripItems.Clear();

                if ( this.cListUndo.Count > 0 )
                {
                    List<ToolStripItem> ti = new List<ToolStripItem>();
                    
                    // Walks from the end, so the newest transaction sits at the top of the
                    // drop-down.
                    for ( int i = this.cListUndo.Count - 1; i >= 0; i-- )
                    {
                        if ( this.cListUndo[ i ].ToolStripItem != null )
                        {
                            ti.Add( this.cListUndo[ i ].ToolStripItem );
                        }
                    }
                    // Menu visibility follows whether any item has a ToolStripItem. Items without
                    // one are left out, so the count check above may trigger a rebuild every time.
                    this.cUndoHasVisible = ti.Count > 0;
                    toolStripItems.AddRange( ti.ToArray() );
                }
            }
        }

        /// <summary>
        /// Manages the Redo history.
        /// </summary>
        /// <param name="pRedoButton">Project's Redo button.</param>
        internal void ManageRedoHistory( ToolStripSplitButton pRedoButton )
        {
            ToolStripItemCollection toolStripItems = pRedoButton.DropDownItems;

            if ( ( ( pRedoButton.Tag as Document ) != this.cDocument) || ( this.cListRedo.Count != toolStripItems.Count ) )
            {
                this.cRedoHasVisible = false;

                toolStripItems.Clear();

                if ( this.cListRedo.Count > 0)
                {
                    List<ToolStripItem> ti = new List<ToolStripItem>();

                    for ( int i = this.cListRedo.Count - 1; i >= 0; i-- )
                    {
                        if ( this.cListRedo[i].ToolStripItem != null )
                        {
                            ti.Add( this.cListRedo[ i ].ToolStripItem );
                        }
                    }
                    this.cRedoHasVisible = ti.Count > 0;
                    toolStripItems.AddRange( ti.ToArray() );
                }
            }
        }

        private void InitHasVisible()
        {
            if ( this.cVisibilitySearching )
                return;

            this.cUndoHasVisible = false;
            this.cRedoHasVisible = false;

            if ( this.cListUndo.Count > 0 )
            {
                foreach ( UndoItem ui in this.cListUndo )
                {
                    // Assumes every item has a ToolStripItem. A null entry here would throw,
                    // unlike the null-checked menu builders.
                    if ( ui.ToolStripItem.Visible )
                    {
                        this.cUndoHasVisible = true;
                        break;
                    }
                }
            }

            if ( this.cListRedo.Count > 0 )
            {
                foreach ( UndoItem ui in this.cListRedo )
                {
                    if ( ui.ToolStripItem.Visible )
                    {
                        this.cRedoHasVisible = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the click of the redo/undo menu items. Undoes transactions until the given menu is reached.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        internal void Click( object sender, System.EventArgs e )
        {
            try
            {
                this.cVisibilitySearching = true;

                ToolStripMenuItem ClickMenuItem = sender as ToolStripMenuItem;

                if ( ClickMenuItem == null )
                    return;

                UndoItem UI = ClickMenuItem.Tag as UndoItem;

                if ( UI == null )
                    return;

                // Rebuild flags are OR-ed over every step, so each needed refresh runs once at the
                // end instead of once per transaction.
                DocTransRebuildEnum RB = 0;                  // no rebuild by default

                if ( this.cListUndo.Contains( UI ) )    // Custom Undo; undo the visible undo boxes.
                {
                    try
                    {
                        // Enter Do()ing Mode
                        this.cTool.EnterDoMode();

                        // The undo list's last element is the most recent transaction. Items are
                        // undone newest first until the clicked one is on top, and then that one
                        // is undone too.
                        while ( this.cListUndo.Count > 0 && this.cListUndo[ cListUndo.Count - 1 ] != UI )
                        {
                            RB |= this.UndoMethod();
                        }

                        // for the last one (can only be one that is shown)
                        if ( this.cListUndo.Count > 0 && this.cListUndo[ cListUndo.Count - 1 ] == UI )
                        {
                            RB |= this.UndoMethod();
                        }

                        DoRebuild( RB, true );

                    }
                    finally
                    {
                        this.cTool.LeaveDoMode();
                    }
                }
                else if ( this.cListRedo.Contains( UI ) )      // Custom Redo; redo the visible redo boxes.
                {
                    try
                    {
                        // Enter Do()ing Mode
                        this.cTool.EnterDoMode();

                        // Redo until the clicked item is reached

                        while ( this.cListRedo.Count > 0 && this.cListRedo[ cListRedo.Count - 1 ] != UI )
                        {
                            RB |= this.RedoMethod();
                        }

                        // for the last one (can only be one that is shown)
                        if ( this.cListRedo.Count > 0 && this.cListRedo[ cListRedo.Count - 1 ] == UI )
                        {
                            RB |= this.RedoMethod();
                        }

                        // while there are one that are hidden
                        while ( this.cListRedo.Count > 0 && !this.cListRedo[ cListRedo.Count - 1 ].ToolStripItem.Visible )
                        {
                            RB |= this.RedoMethod();
                        }

                        DoRebuild( RB, false );
                    }
                    finally
                    {
                        this.cTool.LeaveDoMode();
                    }
                }
            }
            finally
            {
                this.cVisibilitySearching = false;
                this.InitHasVisible();
                this.cTool.AdjustDoTransaction( this.cDocument );
            }
        }

        private void DoRebuild( DocTransRebuildEnum pRB, bool pTopOfList )
        {
            // Outline and Signature are exclusive here. When both flags are set, only the outline
            // update runs.
            if ( ( pRB & DocTransRebuildEnum.Outline ) == DocTransRebuildEnum.Outline )
            {
                this.cTool.UpdateOutline( this.cDocument );
            }
            else if ( ( pRB & DocTransRebuildEnum.Signature ) == DocTransRebuildEnum.Signature )
            {
                this.cTool.UpdateSignatures( this.cDocument );
            }
            
            if ( ( pRB & DocTransRebuildEnum.View ) == DocTransRebuildEnum.View )
            {
                this.cTool.ViewRefresh( this.cDocument );
            }

            if ( ( pRB & DocTransRebuildEnum.Bookmarks ) == DocTransRebuildEnum.Bookmarks )
            {
                DockTabBookmarks DTB = this.cTool.DockContainer.FindDockTab( typeof( DockTabBookmarks ) ) as DockTabBookmarks;
                if ( DTB != null )
                {
                    DTB.RebuildOutline( this.cDocument );
                }
            }

            if ( ( pRB & DocTransRebuildEnum.Security ) == DocTransRebuildEnum.Security )
            {
                cDocument.SecurityTransactionEventRebuild( pTopOfList );
            }

            // Runs after every rebuild, even when no flags are set, so the document's dirty state
            // follows the undo position.
            this.cDocument.DoDirtyUpdate( false );
        }

        /// <summary>
        /// Add an undo item to the list.
        /// </summary>
        /// <param name="pTran">Undo item to add.</param>
        internal void AddUndo( DocumentTransaction pTran )
        {
            if ( pTran != null )
            {
                UndoItem NewUI = new UndoItem( this.cTool, this, pTran );

                // This sets the undo flag, since the item goes into the undo list.
                this.cUndoHasVisible |= pTran.Visible;
                // Inserting at index 0 puts the item at the oldest end of the list, since the
                // newest item is always the last element.
                this.cListUndo.Insert( 0, NewUI );               // insert at the "top" of the list, as in "top" of the as-seen-in-undo-menu list.
            }
        }

        /// <summary>
        /// Adds an item to the undo list.
        /// </summary>
        /// <param name="pTran">Document transaction for the item.</param>
        internal bool AddDo( DocumentTransaction pTran )
        {
            // New transactions made while an undo or redo is replaying are ignored, so replay
            // never records itself.
            if ( this.cUndoActive )
            {
                return false;
            }

            if ( pTran != null )
            {
                UndoItem NewUI = new UndoItem( this.cTool, this, pTran );

                // if it is empty it is possible there is no entry, thus we may need to 'create' one to
                // ensure something is always there.
                if ( this.cListUndo.Count == 0 )
                {
                    // Makes sure the first transaction has a menu entry, so an undo history is
                    // never all hidden.
                    NewUI.ForceCreateUndoMenuItem();
                }
                this.cListUndo.Add( NewUI );

                this.cUndoHasVisible |= NewUI.ToolStripItem.Visible;
                
                // we did "do" something, so redo should be cleared.
                foreach( UndoItem UDI in cListRedo )
                    UDI.ClearFromMenu();

                cListRedo.Clear();

                cDocument.SecurityTransactionEventClear( true );

                cRedoHasVisible = false;

                if ( cRecovery != null )
                {
                    cRecovery.UpdateUndo( NewUI );
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Attempts to Undo the undo item above
        /// </summary>
        /// <returns>true on success, false on failure.</returns>
        public bool Undo()
        {
            if ( this.cUndoActive )
            {
                return false;
            }

            try
            {
                DocTransRebuildEnum RB = 0;                      // by default nothing gets rebuilt

                while ( this.cListUndo.Count > 0 )
                {
                    UndoItem UI = cListUndo[ cListUndo.Count - 1 ];

                    // Undoes steps until a visible one has been undone, so hidden transactions are
                    // undone together with the visible step before them.
                    RB |= this.UndoMethod();

                    if ( UI.ToolStripItem.Visible )
                        break;
                }
                DoRebuild( RB, true );
                InitHasVisible();
                
                return true;
            }
            catch( System.Exception E )
            {
                DradeZa.Util.Debug.WriteLine( E.Message );
            }
            return false;
        }

        /// <summary>
        /// Undo the most recent transaction.
        /// </summary>
        private DocTransRebuildEnum UndoMethod()
        {
            DocTransRebuildEnum rebuildWindow = 0;			// by default no rebuild
            
            if ( cUndoActive )
            {
                return rebuildWindow;
            }

            // Reentrancy guard: nested Undo, Redo or AddDo calls made during UI.Undo() return at
            // once.
            cUndoActive = true;
            try
            {
                if ( this.cListUndo.Count > 0 )
                {
                    // Get the most recent (last) undo transaction
                    int Count = this.cListUndo.Count - 1;
                    UndoItem UI = this.cListUndo[ Count ];
                    this.cListUndo.RemoveAt( Count );

                    // If UI.Undo() throws, the item is already off the undo list and never reaches
                    // redo, so it is lost from the history.
                    rebuildWindow = UI.Undo();      // pass information about whether a rebuild is required until rebuildWindow gets executed

                    // Add to the redo
                    this.cListRedo.Add( UI );

                    if ( cRecovery != null )
                    {
                        cRecovery.UpdateRedo();
                    }
                }
            }
            catch ( System.Exception E )
            {
                DradeZa.Util.PDFUtil.Report.Err( E );
            }
            finally
            {
                cUndoActive = false;
            }
            return rebuildWindow;
        }

        /// <summary>
        /// Attempts to Redo the redo item above
        /// </summary>
        /// <returns>True on success, false on failure.</returns>
        public bool Redo()
        {
            if ( cUndoActive )
            {
                return false;
            }

            try
            {
                DocTransRebuildEnum RB = 0;                      // by default nothing gets rebuilt

                // Redo always applies at least one step, then keeps going while the next item on
                // top is hidden. Hidden steps stay tied to the visible step before them.
                while ( this.cListRedo.Count > 0 )
                {
                    RB |= this.RedoMethod();
                    if ( this.cListRedo.Count > 0 )
                    {
                        UndoItem UI = this.cListRedo[ cListRedo.Count - 1 ];
                        if ( UI.ToolStripItem.Visible )
                        {
                            break;
                        }
                    }
                }
                DoRebuild( RB, false );
                InitHasVisible();
                return true;
            }
            catch ( System.Exception E )
            {
                Debug.WriteLine( E.Message );
            }
            return false;
        }

        /// <summary>
        /// Redo the last document transaction.
        /// </summary>
        private DocTransRebuildEnum RedoMethod()
        {
            DocTransRebuildEnum rebuildWindow = 0;			// by default no rebuild

            if ( cUndoActive )
            {
                return rebuildWindow;
            }

            cUndoActive = true;
            try
            {
                if ( cListRedo.Count > 0 )
                {
                    UndoItem UI = cListRedo[ cListRedo.Count - 1 ];
                    cListRedo.RemoveAt( cListRedo.Count - 1 );

                    rebuildWindow = UI.Redo();      // store rebuild requirements
                    
                    cListUndo.Add(UI);

                    if ( cRecovery != null )
                    {
                        cRecovery.UpdateUndo();
                    }
                    // The flags are recomputed on each step unless a menu click has set
                    // cVisibilitySearching.
                    InitHasVisible();
                }
            }
            catch ( System.Exception E )
            {
                DradeZa.Util.PDFUtil.Report.Err( E );
            }
            finally
            {
                cUndoActive = false;
            }
            
            return rebuildWindow;
        }

        /// <summary>
        /// Clear the undo history.
        /// </summary>
        internal void ClearUndoRedoMenu()
        {
            foreach ( UndoItem UI in cListRedo )
            {
                UI.ClearFromMenu();
            }

            foreach ( UndoItem UI in cListUndo )
            {
                UI.ClearFromMenu();
            }

            this.cListRedo.Clear();
            this.cListUndo.Clear();

            this.cDocument.SecurityTransactionEventClear( false );
            this.InitHasVisible();
        }

        internal void UndoAll()
        {
            if ( cRecovery != null )
            {
                // Recovery files are saved before the history is cleared, so the state can still
                // be recovered after the undo stacks are dropped.
                cRecovery.SaveRecoveryFiles();
            }

            ClearUndoRedoMenu();

            this.InitHasVisible();
        }

        internal void Cancel()
        {
            if ( cRecovery != null )
            {
                cRecovery.CancelRecoveryFiles();
            }
            // Detaches recovery, so later do, undo and redo steps stop updating recovery files.
            cRecovery = null;
        }
    }
}
