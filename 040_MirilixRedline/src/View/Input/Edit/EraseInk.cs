/*
 * Runs the ink eraser. Init puts the pen plugin into erasing mode, marks each open view's cursor
 * dirty, starts a 100 ms timer and gives the active view's pen plugin one erase item per editable
 * ink annotation on the current page. The pen plugin does the erasing; when the stylus lifts,
 * SaveEraseActions writes each changed item's remaining paths back into its annotation, or deletes
 * the annotation if no paths are left. A five-button gadget in the view's top-right corner chooses
 * PreferenceKeg.TabletEraseMode; MouseMove tracks hovering over it and MouseDownLeft applies a
 * click. The Tick overloads keep the cursor in step with the mode and stop the timer once the mode
 * is left.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.Input.Tablet;
using DradeZa.Util;
using DradeZa.Fonts.RichText.Renderers;
using Mirilix.Redline.View.Controls;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Redline.View.Input.Edit
{
  public class EraseInk : DefaultInteraction 
  {
    /// <summary>
    /// Fixed eraser cursor from the resource, returned in the two computer eraser modes and used as
    /// the first ink cursor.
    /// </summary>
    private Cursor m_oCursor;
    /// <summary>
    /// One item per unlocked, writable ink annotation on the current page; null until SetEraseItems
    /// first runs on a PDF tab.
    /// </summary>
    private List<APenPlugin.PenEraseItem> m_oEraseItems_;
    /// <summary>
    /// Cursor taken from the pen plugin whenever its CursorDirty flag is set, used in the tablet,
    /// stroke and segment modes.
    /// </summary>
    private Cursor m_oInkCursor_;
    /// <summary>
    /// Polls every 100 ms through Tick so the cursor can follow changes to the pen plugin.
    /// </summary>
    private Timer m_oTimer_;
    /// <summary>
    /// True while the pointer is inside the gadget; Cursor then returns the default arrow and Tick
    /// does nothing.
    /// </summary>
    private bool m_bMouseOverGadget_;
    /// <summary>
    /// Index 0 to 4 of the gadget button under the pointer, or -1 when there is none.
    /// </summary>
    private int m_iSelectedGadgetItem_;

    public EraseInk( Redline pRedline )
      : base( pRedline )
    {
      m_oCursor = LoadCursor( "Erasor.cur" );
      m_oEraseItems_ = null;
      m_oInkCursor_ = m_oCursor;
      m_oTimer_ = new Timer();
      m_oTimer_.Interval = 100;
      m_oTimer_.Enabled = false;
      m_oTimer_.Tick += new EventHandler( Tick );
      m_bMouseOverGadget_ = false;
      m_iSelectedGadgetItem_ = -1;

      // Because this is subscribed in the constructor, erase items are rebuilt on every annotation
      // rebuild, whether or not this mode is current.
      m_oRedline.OnAnnotationsRebuild += SetEraseItems;
    }
    
    public override bool AllowAnnotationSelection
    {
      get { return false; }
    }

    /// <summary>
    /// Overrides this property to support tablet stylus on the base CreateInputHandler's AddList
    /// </summary>
    public override bool SupportsTabletStylus
    {
      get
      {
        return true;
      }
    }

    public override void Init()
    {
      base.Init();
      m_oRedline.PenPluginAux.SetStylusDefaults(APenPlugin.PenStylusModeEnu.Erasing);

      m_oTimer_.Enabled = true;
      // Each view's cursor is marked dirty so that its next tick builds a new ink cursor instead
      // of keeping the one from the previous mode.
      foreach ( ViewManager oViewManager in m_oRedline.DockContainer.DocumentManager )
      {
        APenPlugin penPlugin = oViewManager.DocumentView.PenPlugin;
        penPlugin.CursorDirty = true;
      }

      // Run one tick now so the cursor is right at once, not 100 ms later.
      Tick( false );
      // Builds the erase items for the active tab's current page.
      SetEraseItems();
    }

    public override void OnDocumentTabSwitch( ADocumentTab pDocTab )
    {
      SetEraseItems( pDocTab );
    }

    public override void OnDocumentTabPageSwitch( ADocumentTab pDocTab )
    {
      SetEraseItems( pDocTab );
    }

    public override void OnViewSwitch( ViewManager pViewManager )
    {
      // Forced so the new view's cursor is updated even when the mode check would otherwise stop
      // the tick.
      Tick( true );
    }

    public override void OnMouseLeave( Control pControl )
    {
      // Clears the hover highlight and repaints only the gadget rectangle, and only if a button
      // was highlighted.
      if ( m_iSelectedGadgetItem_ >= 0 )
      {
        m_iSelectedGadgetItem_ = -1;
        DocumentView docView = ActiveDocumentView;
        docView.Invalidate( GetUIGadgetBounds( docView ) );
      }
    }

    public override void OnMouseEnter( Control pControl )
    {
      if ( pControl is DocumentView )
      {
        Tick( true, pControl as DocumentView );
      }
    }

    private void Tick( object oSender, EventArgs oEventArgs )
    {
      Tick( false );
    }

    private void Tick( bool ai_bForce )
    {
      Tick( ai_bForce, ActiveDocumentView );
    }

    /// <summary>
    /// When the tick is not forced and the mode is no longer EraseInk, the only thing it does is
    /// stop the timer, which is how the timer ends after the mode changes. A forced tick skips that
    /// check but still returns early if the pointer is off the view or over the gadget.
    /// </summary>
    private void Tick( bool ai_bForce, DocumentView ai_oDocView )
    {
      // only when we are in the erase mode
      if ( m_oRedline.CurrentInteractionMode != InteractionModeEnu.EraseInk && !ai_bForce )
      {
        m_oTimer_.Enabled = false;
      }
      else
      {
        if ( !m_oRedline.PenPluginAux.MouseOverDocView ) return;

        // not while the mouse is over the gadget
        if ( m_bMouseOverGadget_ ) return;   

        APenPlugin pp = ai_oDocView.PenPlugin;

        switch ( PreferenceKeg.TabletEraseMode )
        {
          // The computer eraser modes use the fixed cursor with a zero radius and need no polling,
          // so the timer stops here; MouseDownLeft restarts it for the other modes.
          case PreferenceKeg.PenEraseModeEnu.ComputerStrokeEraser:
          case PreferenceKeg.PenEraseModeEnu.ComputerSegmentEraser:
            m_oTimer_.Enabled = false;
            m_oRedline.PenPluginAux.SetZeroRadiuseCursor( Cursor );
            break;

          default:
            {
              // In the other modes the timer keeps running, but work is done only when the pen
              // plugin reports its cursor dirty.
              if ( pp.CursorDirty )
              {
                m_oInkCursor_ = pp.GetInkCursor();
                Cursor oCursor = Cursor;
                if ( ai_oDocView.Cursor != oCursor ) { ai_oDocView.Cursor = oCursor; }

                // Cursor.Position is the static screen pointer position; the old cursor is freed
                // only while the pointer is inside this view's client area.
                if ( ai_oDocView.RectangleToScreen( ai_oDocView.ClientRectangle ).Contains( Cursor.Position ) )
                {
                  pp.FreeOldCursor();
                }
              }
            }
            break;
        }
      }
    }

    public override Cursor Cursor
    {
      get
      {
        // Order of precedence: the arrow over the gadget, then the fixed eraser in the computer
        // modes, then the ink cursor.
        if ( m_bMouseOverGadget_ ) { return Cursors.Default; }

        switch ( PreferenceKeg.TabletEraseMode )
        {
          case PreferenceKeg.PenEraseModeEnu.ComputerStrokeEraser:
          case PreferenceKeg.PenEraseModeEnu.ComputerSegmentEraser:
            return m_oCursor;
        }
        return m_oInkCursor_;
      }
    }

    public override void Reset()
    {
      // The timer stops before the base reset so no tick runs during teardown; afterwards a new
      // history step begins.
      m_oTimer_.Enabled = false;
      base.Reset();
      m_oRedline.StartNewHistory();
    }

    private void SetEraseItems()
    {
      SetEraseItems( ActiveDocumentView.DocumentTab );
    }

    private void SetEraseItems( ADocumentTab ai_oDocTab )
    {
      // if not a PDF document, return
      PDFDocumentTab pdfDocTab = ai_oDocTab as PDFDocumentTab;
      // For a non-PDF tab, both the previous list and the plugin's items stay as they were.
      if ( pdfDocTab == null ) return;

      // A new list is built on each call, so items from the previous page or tab are dropped.
      m_oEraseItems_ = new List<APenPlugin.PenEraseItem>();

      // get all the ink anotations for this erasor
      Page page = pdfDocTab.Document.CurrentPage;
      List<Annotation> oList = page.Annotations;
      foreach ( Annotation oAnnotation in oList )
      {
        AnnotationInk oAnnotationInk = oAnnotation as AnnotationInk;
        // Locked and read-only ink annotations are skipped, so the eraser cannot change them.
        if ( oAnnotationInk == null || oAnnotationInk.Locked || oAnnotationInk.ReadOnly ) continue;

        List<PointF[]> oInkPaths = oAnnotationInk.GenerateInk();
        List<int[]> oPressure = oAnnotationInk.Pressure;

        int iPressureLevels = oAnnotationInk.PressureLevels;

        // Each item holds the generated paths, the per-path pressure arrays, the pressure level
        // count and the annotation that SaveEraseActions writes back to.
        APenPlugin.PenEraseItem pei = new APenPlugin.PenEraseItem( oInkPaths, oPressure, iPressureLevels, oAnnotationInk );
        m_oEraseItems_.Add( pei );
      }

      // The items always go to the active view's plugin, even when the tab passed in came from a
      // switch event.
      ActiveDocumentView.PenPlugin.SetEraseItems( m_oEraseItems_ );

      m_oRedline.StartNewHistory();
    }

    public override void OnTabletStylusUp()
    {
      SaveEraseActions();
    }

    private void SaveEraseActions()
    {
      DocumentView dv = ActiveDocumentView;
      dv.PenPlugin.ClearDeletedStrokes();
      // The ?? fallback means a stylus-up before any items exist only clears deleted strokes and
      // starts a history step.
      foreach ( APenPlugin.PenEraseItem oEraseItem in m_oEraseItems_ ?? new List<APenPlugin.PenEraseItem>() )
      {
        // Only items the plugin marked as changed are written back.
        if ( oEraseItem.Dirty )
        {
          AnnotationInk oInk = oEraseItem.AnnotationInk;
          List<int[]> oNewPressure;
          int iNewPressureLevels;
          List<PointF[]> oPathPoints = dv.PenPlugin.ProcessEraseItem( oEraseItem, out oNewPressure, out iNewPressureLevels );
          // If erasing leaves no paths, the whole annotation is deleted instead of being kept
          // empty.
          if ( oPathPoints.Count == 0 )
          {
            oInk.Page.DeleteAnnotation( oInk );
          }
          else
          {
            // The annotation is put into edit state and its paths are cleared, so the surviving
            // paths replace the old ones entirely.
            oInk.Edit();
            //Convert AnnotationInk Paths to the real area.
            oInk.ClearPaths();
            // The finally block makes sure EndAddPath always pairs with BeginAddPath, even if the
            // conversion throws.
            try
            {
              oInk.BeginAddPath();
              // convert the paths to physical points.
              for ( int i = 0; i < oPathPoints.Count; i++ )
              {
                PointF[] pointf = oPathPoints[i];
                int length = pointf.Length;
                var path = new PointF[length];
                for ( int j = 0; j < length; j++ )
                {
                  // The plugin returns points in its own space; each one is mapped back through
                  // the annotation's matrix before it is stored.
                  path[j] = oInk.BackThroughTheAAMatrix( pointf[j] );
                }

                oInk.AddPath( path );
                // The pressure for path i is oNewPressure[i], so the two lists are matched by
                // index; pressure is added only if the plugin returned any.
                if ( oNewPressure != null && oNewPressure.Count > 0 )
                {
                  oInk.AddPathPressure( oNewPressure[i] );
                }
              }
            }
            finally
            {
              oInk.EndAddPath();
            }

            // The old pressure level count stays unless the plugin reports a positive one.
            if ( iNewPressureLevels > 0 )
            {
              oInk.PressureLevels = iNewPressureLevels;
            }

            oInk.Rebuild();
          }
        }
      }
      // Each stylus-up closes one history step, whether or not anything was changed.
      m_oRedline.StartNewHistory();
    }

    public override void MouseMove( DocumentView pDocumentView, MouseEventArgs e, Annotation pAnnotation )
    {
      base.MouseMove( pDocumentView, e, pAnnotation );

      // get the rect of the gadget
      Rectangle oRect = GetUIGadgetBounds( pDocumentView );
      if ( oRect.Contains( e.Location ) )
      {
        // The flag is set before Cursor is read, so the zero-radius cursor applied is the default
        // arrow.
        if ( !m_bMouseOverGadget_ )
        {
          m_bMouseOverGadget_ = true;
          m_oRedline.PenPluginAux.SetZeroRadiuseCursor( Cursor );
        }

        // get the hit point
        int i = GetHitPoint( oRect, e.Location );
        // The gadget is repainted only when the hovered button changes, not on every move.
        if ( i != m_iSelectedGadgetItem_ )
        {
          m_iSelectedGadgetItem_ = i;

          // invalidate the UI region.
          pDocumentView.Invalidate( oRect );
        }
      }
      else
      {
        m_iSelectedGadgetItem_ = -1;
        // The flag is cleared before Tick(false), so the tick is no longer blocked and, in the
        // computer modes, the fixed eraser cursor is applied again.
        if ( m_bMouseOverGadget_ ) 
        {
          m_bMouseOverGadget_ = false;
          Tick(false);

          // invalidate the UI region.
          pDocumentView.Invalidate( oRect );
        }
      }
    }

    /// <summary>
    /// Returns false within 16 pixels of the gadget, so auto-pan does not start while the pointer
    /// is near the buttons.
    /// </summary>
    internal override bool AutoPanFilter( Point pScreenPoint )
    {
      Rectangle oRect = GetUIGadgetBounds( ActiveDocumentView );
      oRect.Inflate( 16, 16 );
      return !oRect.Contains( pScreenPoint );
    }

    public override void MouseDownLeft( MouseEventArgs e, Annotation pAnnotation )
    {
      Rectangle oRect = this.GetUIGadgetBounds( ActiveDocumentView );
      if ( oRect.Contains( e.Location ) )
      {
        int iHitPoint = GetHitPoint( oRect, e.Location );
        // Maps buttons to modes from top to bottom; GetGadgetEraseModeItem does the reverse
        // mapping.
        switch ( iHitPoint )
        {
          case 0:
            PreferenceKeg.TabletEraseMode = PreferenceKeg.PenEraseModeEnu.TabletEraser;
            break;
          case 1:
            PreferenceKeg.TabletEraseMode = PreferenceKeg.PenEraseModeEnu.Stroke;
            break;
          case 2:
            PreferenceKeg.TabletEraseMode = PreferenceKeg.PenEraseModeEnu.Segment;
            break;
          case 3:
            PreferenceKeg.TabletEraseMode = PreferenceKeg.PenEraseModeEnu.ComputerStrokeEraser;
            break;
          case 4:
            PreferenceKeg.TabletEraseMode = PreferenceKeg.PenEraseModeEnu.ComputerSegmentEraser;
            break;
        }

        APenPlugin pp = ActiveDocumentView.PenPlugin;
        // For the tablet, stroke and segment modes, the cursor is marked dirty and the timer
        // restarted, because Tick may have stopped it in a computer mode.
        if ( PreferenceKeg.TabletEraseMode != PreferenceKeg.PenEraseModeEnu.ComputerStrokeEraser &&
             PreferenceKeg.TabletEraseMode != PreferenceKeg.PenEraseModeEnu.ComputerSegmentEraser )
        {
          pp.CursorDirty = true;
          m_oTimer_.Start();
        }

        Tick( false );

        ActiveDocumentView.Invalidate( oRect );
      }
      else
      {
        // Clicks outside the gadget go to the base interaction.
        base.MouseDownLeft( e, pAnnotation );
      }
    }

    public override void Paint( DocumentView pDocumentView, APDFGraphics pGraphics )
    {
      // The gadget is drawn on every paint, with the active mode's button and the hovered button
      // highlighted.
      DrawUIGadget( pDocumentView, pGraphics.RawGraphics, GetGadgetEraseModeItem( PreferenceKeg.TabletEraseMode ), m_iSelectedGadgetItem_ );
    }

    public bool OverGadget
    {
      get { return m_bMouseOverGadget_; }
    }

    private static Rectangle GetUIGadgetBounds( DocumentView a )
    {
      // Worked example: width is 2×6+20 = 32 and height is 6+5×(20+6) = 136; in a view 1000 wide,
      // the gadget is (960, 8, 32, 136).
      int width = ( 2 * kButtonGap + kButtonSize );
      int height = ( kButtonGap + 5 * ( kButtonSize + kButtonGap ) ); 
      int left = ( a.Width - width - kDefaultOutSideEdgeGap );
      int top = ( kDefaultOutSideEdgeGap );

      return new Rectangle( left, top, width, height );
    }

    #region const
    /// <summary>
    /// Used as the corner radius of the gadget background.
    /// </summary>
    private const int kBorderGap = 6;
    private const int kDefaultOutSideEdgeGap = 8;
    private const int kButtonGap = 6;
    private const int kButtonSize = 20;
    
    #endregion

    /// <summary>
    /// Draw the UIGadget.
    /// 
    /// attention: the pActive and pSelected must be in ( -1 , 5 )
    /// </summary>
    /// <param name="pGraphics"></param>
    /// <param name="pActive"></param>
    /// <param name="pSelected"></param>
    public static void DrawUIGadget( DocumentView pDocumentView, Graphics pGraphics, int pActive, int pSelected )
    {
      pGraphics.SmoothingMode = SmoothingMode.AntiAlias;

      // UIGadget Bounds
      Rectangle oBounds = GetUIGadgetBounds( pDocumentView );

      // draw the bg region
      GraphicsPath oPath = GraphicUtil.BuildRoundedRectangle( oBounds, (int)(kBorderGap * 1.0) );
      pGraphics.FillPath( ColorUtil.BB_COLOR_TABLE.BrushControlDarkDark, oPath );
      oPath.Dispose();

      // drooping start posistion
      int iLeft = oBounds.X + kButtonGap;
      int iTop = oBounds.Y + kButtonGap;

      for ( int i = 0; i < 5; i++ )
      {
        // draw the highlight
        if ( i == pActive || i == pSelected )
        {
          // When the active and hovered buttons are the same, the active colour wins; the
          // highlight is 24 square, 2 pixels larger than the 20-pixel icon on each side.
          Brush brush = ( ( i == pActive ) ? ColorUtil.BB_COLOR_TABLE.BrushToolbarHighlight : ColorUtil.BB_COLOR_TABLE.BrushControlSelected );
          oPath = GraphicUtil.BuildRoundedRectangle( new RectangleF(iLeft - 2, iTop - 2, 24, 24), 3 );
          pGraphics.FillPath( brush, oPath );
          oPath.Dispose();
        }

        // draw the icon
        Image img = null;
        switch ( i )
        {
          case 0:
            img = Properties.Resources.ERASEINK_GADGET_TABLETERASER;
            break;
          case 1:
            img = Properties.Resources.ERASEINK_GADGET_STROKE;
            break;
          case 2:
            img = Properties.Resources.ERASEINK_GADGET_SEGMENT;
            break;
          case 3:
            img = Properties.Resources.ERASEINK_GADGET_COMPUTERSTROKE;
            break;
          case 4:
            img = Properties.Resources.ERASEINK_GADGET_COMPUTERSEGMENT;
            break;
        }

        pGraphics.DrawImage( img, new Rectangle( iLeft, iTop, kButtonSize, kButtonSize ) );

        // Each button is 26 pixels below the one above it.
        iTop += kButtonSize + kButtonGap;
      }
    }

    /// <summary>
    /// Only Y is tested, and each button's hit area runs halfway into the gap below it. With
    /// bounds.Y at 8, the limits are 37, 63, 89, 115 and 141; a Y past the last limit also returns
    /// 4.
    /// </summary>
    private int GetHitPoint( Rectangle oBounds, Point pPoint )
    {
      int iTop = oBounds.Y + kButtonGap;

      for ( int i = 0; i < 5; i++ )
      {
        if ( pPoint.Y < iTop + kButtonGap / 2 + kButtonSize )
        {
          return i;
        }

        iTop += kButtonSize + kButtonGap;
      }
      return 4;
    }

    /// <summary>
    /// Any mode not listed highlights button 4.
    /// </summary>
    private int GetGadgetEraseModeItem( PreferenceKeg.PenEraseModeEnu ai_pemType )
    {
      switch ( ai_pemType )
      {
        case PreferenceKeg.PenEraseModeEnu.TabletEraser:
          return 0;
        case PreferenceKeg.PenEraseModeEnu.Stroke:
          return 1;
        case PreferenceKeg.PenEraseModeEnu.Segment:
          return 2;
        case PreferenceKeg.PenEraseModeEnu.ComputerStrokeEraser:
          return 3;
        case PreferenceKeg.PenEraseModeEnu.ComputerSegmentEraser:
          return 4;
      }
      return 4;
    }
  }  
}
