namespace Mirilix.Windows.Tabs.Studio.Views.Components
{
  using Redline = Mirilix.Framework.Redline;
  using System.Drawing;
  using Mirilix.Framework;
  using Mirilix.Core.Utilities.Extensions;
  using Mirilix.Studio.Client;
  using Mirilix.Utilities.GUI;
  using Mirilix.Utilities.GUI.Resolution;
  using Mirilix.Utilities.GUI.Support;
  using Mirilix.Utilities.GUI.TreeListView;
  using Mirilix.Windows.PDF.Dependencies;
  using Mirilix.Windows.Tabs.Studio.Views.Services;
  using System.Windows.Forms;
  using Resources = Mirilix.Windows.Properties.Resources;
  
  /// <summary>
  /// <see cref="ProjectFolderTLSubItem"/> class.
  /// </summary>
  public class ProjectFolderTLSubItem : ATLSubItem, IATLSubItemMouseMove, IATLSubItemMouseEnter,
    IATLSubItemMouseLeave, IATLSubItemMouseDown, IATLSubItemMouseHover
  {
    private readonly IProjectContext m_projectContext;
    private readonly IStudioProjectFolder m_projectFolder;
    private RectangleF m_syncToggleRectangle;
    private bool m_mouseEntered;
    private bool m_mouseEnteredSyncState;
    /// <summary>
    /// Null until first use or one-time injection through ImageConverter.
    /// </summary>
    ITransparentImageConverter m_imageConverter = null;
    private ProjectItemTLNode.States m_pProjectItemSelectState;
    /// <summary>
    /// The faded icons of a cut or copied folder, made on first use and kept for the row.
    /// </summary>
    private Image m_fadedIcon;
    private Image m_fadedSyncOverlay;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProjectFolderTLSubItem"/> class.
    /// </summary>
    /// <param name="pProjectContext"></param>
    /// <param name="pProjectFolder"></param>
    public ProjectFolderTLSubItem(IProjectContext pProjectContext, IStudioProjectFolder pProjectFolder)
    {
      m_projectContext = pProjectContext;
      m_projectFolder = pProjectFolder;
    }

    #region Public Properties

    /// <summary>
    /// Gets or sets state.
    /// </summary>
    public ProjectItemTLNode.States State
    {
      get { return m_pProjectItemSelectState; }
      set { m_pProjectItemSelectState = value; }
    }
    
    /// <summary>
    /// Gets the Icon.
    /// </summary>
    public virtual Image Icon
    {
      get
      {
        switch (State)
        {
          case ProjectItemTLNode.States.COPIED:
          case ProjectItemTLNode.States.CUT:
            {
              // Cut or copied folders draw a faded folder icon.
              return m_fadedIcon ?? (m_fadedIcon = ImageConverter.GetTransparentCopy(StudioIcons.Folder));
            }
          default:
            {
              return StudioIcons.Folder;
            }
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether sync icon.
    /// </summary>
    public Image SyncIcon
    {
      get
      {
        Mirilix.Studio.Client.Cache.SyncState actualSyncState = m_projectFolder.ComputeSyncState(m_projectContext);
        if (actualSyncState == Mirilix.Studio.Client.Cache.SyncState.Include)
        {
          return StudioIcons.SyncIncludeIcon;
        }
        else
        {
          // An unincluded folder shows the include icon only while hovered.
          return m_mouseEntered ? StudioIcons.SyncIncludeIcon : StudioIcons.NullIcon; 
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether sync toggle icon.
    /// </summary>
    public Image SyncToggleIcon
    {
      get
      {
        // Shows the action a click would take; undefined states offer exclude.
        switch (m_projectFolder.ComputeSyncState(m_projectContext))
        {
          case Mirilix.Studio.Client.Cache.SyncState.Include:
            {
              return StudioIcons.SyncExcludeIcon;
            }
          case Mirilix.Studio.Client.Cache.SyncState.Exclude:
            {
              return StudioIcons.SyncIncludeIcon;
            }
          default:
            {
              return StudioIcons.SyncExcludeIcon;
            }
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether converter.
    /// </summary>
    public ITransparentImageConverter ImageConverter
    {
      get
      {
        if (m_imageConverter == null)
        {
          m_imageConverter = new TransparentImageConverter();
        }
        return m_imageConverter;
      }
      // Only one injection before first use is allowed; null or a second value throws.
      set
      {
        if (value == null)
        {
          throw new System.InvalidOperationException();
        }
        if (m_imageConverter != null)
        {
          throw new System.InvalidOperationException();
        }

        m_imageConverter = value;
      }
    }

    /// <summary>
    /// The sync overlay faded to match cut or copied folders.
    /// </summary>
    private Image OverlayedSyncOverlay
    {
      get
      {
        switch (State)
        {
          case ProjectItemTLNode.States.COPIED:
          case ProjectItemTLNode.States.CUT:
            {
              return m_fadedSyncOverlay ?? (m_fadedSyncOverlay = ImageConverter.GetTransparentCopy(StudioIcons.SyncOverlayIcon));
            }
          default:
            {
              return StudioIcons.SyncOverlayIcon;
            }
        }
      }
    }

    /// <summary>
    /// Gets a icon overlay for partial sync.
    /// </summary>
    public virtual Image SyncOverlay
    {
      get
      {
        // Uses the folder's stored state first and computes the effective state only when it is
        // undefined.
        Mirilix.Studio.Client.Cache.SyncState syncState = m_projectFolder.SyncState;
        switch (syncState)
        {
          case Mirilix.Studio.Client.Cache.SyncState.Include:
            {
              return this.OverlayedSyncOverlay;
            }
          case Mirilix.Studio.Client.Cache.SyncState.Passive:
            {
              Mirilix.Studio.Client.Cache.SyncState actualSyncState = m_projectFolder.ComputeSyncState(m_projectContext);

              if (actualSyncState == Mirilix.Studio.Client.Cache.SyncState.Include)
              {
                return this.OverlayedSyncOverlay;
              }
              else if (m_projectFolder.HasIncludedItems())
              {
                return this.OverlayedSyncOverlay;
              }
              break;
            }
          // An excluded folder still shows the overlay when it contains included items, marking a
          // partial sync.
          case Mirilix.Studio.Client.Cache.SyncState.Exclude:
            {
              if (m_projectFolder.HasIncludedItems())
              {
                return this.OverlayedSyncOverlay;
              }
              break;
            }
        }
        // Without any included content the overlay is the empty icon, never null.
        return StudioIcons.NullIcon;
      }
    }

    /// <summary>
    /// Gets font.
    /// </summary>
    public Font Font
    {
      get { return m_oParent.Font; }
    }

    /// <summary>
    /// Gets height.
    /// </summary>
    public override int Height
    {
      get
      {
        Font local = Font;
        return DrawingUtil.GetHeaderHeight(local, WinFactoryBase.ICONINATOR.IconSmallSize.Height);
      }
    }
    #endregion

    #region Protected Methods

    /// <summary>
    /// Computes scaling factors for image Icon.
    /// </summary>
    /// <returns></returns>
    protected virtual SizeF GetIconRect()
    {
      ISizeFFactory resizeFactory = null;
      // Hi-res screens use their own scale factory; otherwise the scale comes from screen DPI.
      if (FormsUtil.IsHiRes)
      {
        resizeFactory = new HiResScaledSizeFactory();
      }
      else
      {
        resizeFactory = new ScaledSizeFFactory(FormsUtil.ScreenDPI);
      }
      return resizeFactory.Create(FormsUtil.ImageScalingSizeEdge);
    }

    #endregion

    /// <summary>
    /// Draws an SubItem when overried.
    /// </summary>
    /// <param name="g">g parameter</param>
    /// <param name="pActive">pActive parameter</param>
    public override void Paint(Graphics g, bool pActive)
    {
      try
      {
        RectangleF layoutRectangle = Rectangle;
        IRectangleBuilder iconRectangle = new RectangleBuilder();
        IRectangleBuilder remainingTextRegion = new RectangleBuilder();
        IRectangleBuilder syncRegion = new RectangleBuilder();
        IRectangleBuilder overlayRegion = new RectangleBuilder();

        iconRectangle.ExtendRight(layoutRectangle.Height);
        iconRectangle.ExtendBottom(layoutRectangle.Height);

        syncRegion.ExtendRight(layoutRectangle.Height);
        syncRegion.ExtendBottom(layoutRectangle.Height);

        remainingTextRegion.ExtendRight(layoutRectangle.Width);
        // The text region is the row width minus the icon cell and the sync cell, and unlike the
        // file row the icon starts at the row origin.
        remainingTextRegion.ExtendRight(-iconRectangle.Width);
        remainingTextRegion.ExtendRight(-syncRegion.Width);
        remainingTextRegion.ExtendBottom(layoutRectangle.Height);

        iconRectangle.Offset(layoutRectangle.Location);

        remainingTextRegion.Offset(iconRectangle.TopRight);
        syncRegion.Offset(remainingTextRegion.TopRight);

        ISizeFFactory smallResizeFactory = new ScaledSizeFFactory(FormsUtil.ScreenDPI);

        RectangleF iconRectangleF, scrollColumnRectangleF;
        iconRectangleF = scrollColumnRectangleF = RectangleF.Empty;
        if (FormsUtil.IsHiRes)
        {
          iconRectangleF = iconRectangle.GetCenteredRectangleF(smallResizeFactory.Create(FormsUtil.ImageScalingSizeEdge));
          scrollColumnRectangleF = remainingTextRegion.GetRectangleF();
          m_syncToggleRectangle = syncRegion.GetCenteredRectangleF(smallResizeFactory.Create(FormsUtil.ImageScalingSizeSmallEdge));
        }
        else
        {
          iconRectangleF = iconRectangle.GetCenteredRectangleF(GetIconRect());
          scrollColumnRectangleF = remainingTextRegion.GetRectangleF();
          m_syncToggleRectangle = syncRegion.GetCenteredRectangleF(FormsUtil.ImageScalingSizeSmall);
        }

        // The overlay is centered at 75% of the icon's width and height, so for a 16 by 16 icon at
        // (0,0) its center is (12,12) and it sits on the lower right corner.
        float widthPos = iconRectangleF.X + ((float)(0.75) * iconRectangleF.Width);
        float heightPos = iconRectangleF.Y + ((float)(0.75) * iconRectangleF.Height);
        float dimensions = FormsUtil.ScaleUIHiRes(FormsUtil.ImageScalingSizeTinyEdge);

        overlayRegion.Offset(widthPos, heightPos);
        // Inflating the empty rectangle at that point grows it by the scaled tiny edge on each
        // side, giving a square twice that edge wide.
        overlayRegion.Inflate(dimensions, dimensions);

        RectangleF overlayRectangle = overlayRegion.GetRectangleF();

        g.DrawImage(Icon, iconRectangleF);
        g.DrawImage(SyncOverlay, overlayRectangle);

        // Folders always use the parent's text color, with no gray state.
        Color textColor = m_oParent.GetTextColor(pActive);

        DrawingUtil.DrawText(
          g,
          Font,
          m_projectFolder.Name,
          Rectangle.Round(scrollColumnRectangleF),
          textColor,
          TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);

        if (m_mouseEnteredSyncState)
        {
          g.DrawRectangle(ColorUtil.BB_COLOR_TABLE.PenSelectionAlternate, Rectangle.Round(m_syncToggleRectangle));
          g.DrawImage(SyncToggleIcon, m_syncToggleRectangle);
        }
        else
        {
          g.DrawImage(SyncIcon, m_syncToggleRectangle);
        }
      }
      catch (System.IO.IOException ex)
      {
        // IO failures are reported and shown to the user; other failures are only reported.
        DradeZa.Util.PDFUtil.Report.Err(ex);
        Redline.Core.DoErrorMessage(ex.Message);
      }
      catch (System.Exception ex)
      {
        DradeZa.Util.PDFUtil.Report.Err(ex);
      }
    }

    /// <summary>
    /// Returns the preferred width of this item.  For this subitem 
    /// it should always return 0.
    /// </summary>
    /// <returns>The preferred width of this item</returns>
    public override int GetPreferredWidth()
    {
      return 0;
    }

    /// <summary>
    /// Creates a copy of this object that does not 
    /// reference another object.
    /// </summary>
    /// <returns>A copy of this subItem</returns>
    public override ATLSubItem Clone()
    {
      return new ProjectFolderTLSubItem(m_projectContext, m_projectFolder);
    }

    /// <summary>Called when the mouse moves.</summary>
    /// <param name="sender"> The object that swends this command.</param>
    /// <param name="e"> Data about the event.</param>
    /// <returns>Whether the event has been handled.</returns>
    public bool MouseMove(object sender, MouseEventArgs e)
    {
      bool oldMouseEnterd = m_mouseEntered;

      bool oldMouseEnteredSyncState = m_mouseEnteredSyncState;
      m_mouseEntered = Rectangle.Contains(e.Location);
      // Unlike the file row, moving out of the sync cell does not hide the tooltip here; leaving
      // the row or pressing a button does.
      m_mouseEnteredSyncState = m_syncToggleRectangle.Contains(e.Location);

      // True only when a hover state changed, so the view repaints only on transitions.
      return oldMouseEnterd ^ m_mouseEntered || oldMouseEnteredSyncState ^ m_mouseEnteredSyncState;
    }

    /// <summary>Called when the mouse enters the control.</summary>
    /// <param name="sender"> The object that swends this command.</param>
    /// <param name="e"> Data about the event.</param>
    public void MouseEnter(object sender, System.EventArgs e)
    {
      m_mouseEntered = true;
    }

    /// <summary>Called when the mouse leaves the control.</summary>
    /// <param name="sender"> The object that swends this command.</param>
    /// <param name="e"> Data about the event.</param>
    public void MouseLeave(object sender, System.EventArgs e)
    {
      m_mouseEntered = false;
      m_mouseEnteredSyncState = false;

      if (m_oTLView != null)
      {
        m_oTLView.HideToolTip();
      }
    }

    /// <summary>
    /// Called when the mouse is pressed down on the control.
    /// </summary>
    /// <param name="sender"> The object that swends this command.</param>
    /// <param name="e"> Data about the event.</param>
    /// <returns>Whether the event has been handled.</returns>
    public bool MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (m_oTLView != null)
      {
        m_oTLView.HideToolTip();
      }

      if (e.Button == MouseButtons.Left)
      {
        if (m_syncToggleRectangle.Contains(e.Location))
        {
          // Only a left click inside the sync cell toggles the folder's sync and is marked
          // handled.
          m_projectContext.ToggleSyncState(m_projectFolder);
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Called when the mouse hovers over the control.
    /// </summary>
    /// <param name="sender"> The object that swends this command.</param>
    /// <param name="e"> Data about the event.</param>
    /// <returns>Whether the event has been handled.</returns>
    public bool MouseHover(object sender, System.EventArgs e)
    {
      if (m_oTLView != null)
      {
        Point mouseLocation = System.Windows.Forms.Cursor.Position;
        // The cursor position is converted to view client coordinates to match the painted sync
        // rectangle.
        Point localMouseLocation = m_oTLView.PointToClient(mouseLocation);

        if (m_syncToggleRectangle.Contains(localMouseLocation))
        {
          switch (m_projectFolder.ComputeSyncState(m_projectContext))
          {
            case Mirilix.Studio.Client.Cache.SyncState.Include:
              {
                m_oTLView.ShowToolTip(m_syncToggleRectangle.BottomLeft(), Resources.StrSyncExclude);
                break;
              }
            case Mirilix.Studio.Client.Cache.SyncState.Exclude:
              {
                m_oTLView.ShowToolTip(m_syncToggleRectangle.BottomLeft(), Resources.StrSyncInclude);
                break;
              }
          }

          return true;
        }
      }
      return false;
    }
  } 
}
