using System.Windows.Forms;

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
  using Resources = Mirilix.Windows.Properties.Resources;
  
  /// <summary>
  /// <see cref="ProjectFileTLSubItem"/> class.
  /// </summary>
  public class ProjectFileTLSubItem : ATLSubItem, IATLSubItemMouseMove, IATLSubItemMouseEnter,
    IATLSubItemMouseLeave, IATLSubItemMouseDown, IATLSubItemMouseHover
  {
    /// <summary>
    /// Context and file are fixed at construction; Clone builds a new item over the same pair.
    /// </summary>
    private readonly IProjectContext m_projectContext;
    private readonly IStudioProjectFile m_projectFile;
    private bool m_mouseEntered;
    private bool m_mouseEnteredSyncState;
    /// <summary>
    /// Written by Paint and read by the mouse handlers, so hit-testing uses the position from the
    /// last paint; before the first paint it is empty and no click or hover matches.
    /// </summary>
    private RectangleF m_syncToggleRectangle;
    private ITransparentImageConverter m_imageConverter;
    private ProjectItemTLNode.States m_pProjectItemSelectState;
    /// <summary>
    /// The faded icon of a cut or copied file and the extension it was made for.
    /// </summary>
    private Image m_fadedIcon;
    private string m_fadedIconKey;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProjectFileTLSubItem"/> class.
    /// </summary>
    /// <param name="pProjectContext"></param>
    /// <param name="pProjectFile"></param>
    public ProjectFileTLSubItem(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
    {
      m_projectContext = pProjectContext;
      m_projectFile = pProjectFile;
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
    /// Gets Image Converter.
    /// </summary>
    public ITransparentImageConverter ImageConverter
    {
      get
      {
        // Lazily creates a default converter on first use; after that the setter always throws.
        if (m_imageConverter == null)
        {
          m_imageConverter = new TransparentImageConverter();
        }
        return m_imageConverter;
      }
      set
      {
        // The converter may be injected only once and only before first use; a null value or a
        // second assignment throws InvalidOperationException.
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
    /// Gets a value indicating whether file icon.
    /// </summary>
    public Image FileIcon
    {
      get
      {
        switch (State)
        {
          // Cut or copied items get a transparent copy of the icon so they look faded. Find picks
          // the icon by extension alone and returns a new image on each call, so the copy is keyed
          // on the extension (".pdf" for a PDF) and kept until it changes.
          case ProjectItemTLNode.States.COPIED:
          case ProjectItemTLNode.States.CUT:
            {
              string key = m_projectFile.IsPDF ? ".pdf" : System.IO.Path.GetExtension(m_projectFile.Name);
              if (m_fadedIcon == null || key != m_fadedIconKey)
              {
                Image foundIcon = m_projectFile.IsPDF ? StudioIcons.PdfFile : StudioIcons.Find(m_projectFile.Name);
                // An unknown file type yields null rather than a converted image.
                if (foundIcon == null)
                {
                  return null;
                }
                m_fadedIcon?.Dispose();
                m_fadedIcon = ImageConverter.GetTransparentCopy(foundIcon);
                m_fadedIconKey = key;
              }
              return m_fadedIcon;
            }
          default:
            {
              if (m_projectFile.IsPDF)
              {
                return StudioIcons.PdfFile;
              }
              return StudioIcons.Find(m_projectFile.Name);
            }
        }
      }
    }

    /// <summary>
    /// Gets state icon.
    /// </summary>
    public Image StateIcon
    {
      get
      {
        // A conflict takes precedence over every check-out state.
        if (m_projectFile.ConflictDetected)
        {
          return StudioIcons.Conflict;
        }
        switch (m_projectFile.State)
        {
          case ProjectFileState.Available:
            // For checked-in files the order sets priority: offline edit, then compliant edit,
            // then open-file lock.
            if (m_projectContext.HasRogueEdit(m_projectFile))
            {
              return StudioIcons.EditOffline;
            }
            if (m_projectContext.HasCompliantEditFor(m_projectFile))
            {
              return StudioIcons.CompliantEdit;
            }
            if (m_projectFile.IsOpen)
            {
              return StudioIcons.FileLocked;
            }
            break;

          case ProjectFileState.CheckedOut:
            return StudioIcons.CheckedOut;

          case ProjectFileState.CheckedOutByMe:
            return StudioIcons.CheckedOutToMe;

          case ProjectFileState.InSession:
            return StudioIcons.CheckedOutToSession;
        }
        // Other states fall through to the empty icon, so the caller never receives null.
        return StudioIcons.NullIcon;
      }
    }

    /// <summary>
    /// Gets a value indicating whether sync icon.
    /// </summary>
    public Image SyncIcon
    {
      get
      {
        Mirilix.Studio.Client.Cache.SyncState actualSyncState = m_projectFile.ComputeSyncState(m_projectContext);
        switch (actualSyncState)
        {
          case Mirilix.Studio.Client.Cache.SyncState.Include:
            {
              return StudioIcons.SyncIncludeIcon;
            }
          default:
            {
              // A file not included in sync shows the include icon only while the pointer is over
              // the row, hinting that it can be toggled.
              return m_mouseEntered ? StudioIcons.SyncIncludeIcon : StudioIcons.NullIcon;
            }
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
        // Shows the action a click would take, the opposite of the current state; undefined states
        // offer exclude.
        switch (m_projectFile.ComputeSyncState(m_projectContext))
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
    /// Gets font.
    /// </summary>
    public Font Font
    {
      get
      {
        FontStyle fontStyle = FontStyle.Regular;
        if (m_projectFile.IsOpen)
        {
          fontStyle |= FontStyle.Bold;
        }
        // A new Font is built on every read; open files are shown in bold.
        return new Font(m_oParent.Font, fontStyle);
      }
    }

    /// <summary>
    /// Gets height.
    /// </summary>
    public override int Height
    {
      get
      {
        // If the header height cannot be computed, the row falls back to the small icon height.
        try
        {
          using (Font font = Font)
          {
            return DrawingUtil.GetHeaderHeight(font, WinFactoryBase.ICONINATOR.IconSmallSize.Height);
          }
        }
        catch
        {
          return WinFactoryBase.ICONINATOR.IconSmallSize.Height;
        }
      }
    }
    #endregion

    #region Private Methods

    private Color GetUsableTextColor(bool pActive)
    {
      // Text keeps the normal color when local editing is supported or a project copy exists;
      // otherwise it is grayed out.
      if (m_projectContext.IsFeatureSupported(Feature.EditLocal))
      {
        return m_oParent.GetTextColor(pActive);
      }

      if (m_projectFile.IsProjectCopyAvailable)
      {
        return m_oParent.GetTextColor(pActive);
      }

      return ColorUtil.BB_COLOR_TABLE.Gray;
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
        IRectangleBuilder firstIconRect = new RectangleBuilder();
        IRectangleBuilder secondIconRect = new RectangleBuilder();
        IRectangleBuilder remainingTextRegion = new RectangleBuilder();
        IRectangleBuilder syncRegion = new RectangleBuilder();

        // Icon and sync cells are squares whose side equals the row height.
        firstIconRect.ExtendRight(layoutRectangle.Height);
        firstIconRect.ExtendBottom(layoutRectangle.Height);

        secondIconRect.ExtendRight(layoutRectangle.Height);
        secondIconRect.ExtendBottom(layoutRectangle.Height);

        syncRegion.ExtendRight(layoutRectangle.Height);
        syncRegion.ExtendBottom(layoutRectangle.Height);

        remainingTextRegion.ExtendRight(layoutRectangle.Width);
        // The text region is the row width minus both icon cells; the sync cell is placed after
        // it, so with a row 300 wide and 20 high the text gets 260 and the sync cell starts 20
        // past the row's right edge.
        remainingTextRegion.ExtendRight(-firstIconRect.Width);
        remainingTextRegion.ExtendRight(-secondIconRect.Width);
        remainingTextRegion.ExtendBottom(layoutRectangle.Height);

        firstIconRect.Offset(layoutRectangle.Location);
        // Shifts the state icon one cell to the left of the row origin, so it draws before the
        // layout rectangle and the file icon starts at the origin.
        firstIconRect.Offset(-firstIconRect.Width, 0);
        secondIconRect.Offset(firstIconRect.TopRight);
        remainingTextRegion.Offset(secondIconRect.TopRight);
        syncRegion.Offset(remainingTextRegion.TopRight);

        ISizeFFactory smallResizeFactory = new ScaledSizeFFactory(FormsUtil.ScreenDPI);

        RectangleF firstIconRectF, secondIconRectF, remainingTextRegionF;
        firstIconRectF = secondIconRectF = remainingTextRegionF = RectangleF.Empty;
        if (FormsUtil.IsHiRes)
        {
          firstIconRectF = firstIconRect.GetCenteredRectangleF(smallResizeFactory.Create(FormsUtil.ImageScalingSizeEdge));
          secondIconRectF = secondIconRect.GetCenteredRectangleF(smallResizeFactory.Create(FormsUtil.ImageScalingSizeEdge));
          remainingTextRegionF = remainingTextRegion.GetRectangleF();
          // m_syncToggleRectangle is refreshed on every paint and is the hit area used by
          // MouseMove, MouseDown and MouseHover.
          m_syncToggleRectangle = syncRegion.GetCenteredRectangleF(smallResizeFactory.Create(FormsUtil.ImageScalingSizeSmallEdge));
        }
        else
        {
          firstIconRectF = firstIconRect.GetCenteredRectangleF(FormsUtil.ImageScalingSize);
          secondIconRectF = secondIconRect.GetCenteredRectangleF(smallResizeFactory.Create(FormsUtil.ImageScalingSizeEdge));
          remainingTextRegionF = remainingTextRegion.GetRectangleF();
          m_syncToggleRectangle = syncRegion.GetCenteredRectangleF(FormsUtil.ImageScalingSizeSmall);
        }

        g.DrawImage(StateIcon, firstIconRectF);
        g.DrawImage(FileIcon, secondIconRectF);

        Color textColor = GetUsableTextColor(pActive);

        using (Font font = Font)
        {
          DrawingUtil.DrawText(
            g,
            font,
            m_projectFile.Name,
            Rectangle.Round(remainingTextRegionF),
            textColor,
            TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        // While hovered the sync cell gets a selection frame and shows the toggle action instead
        // of the current state.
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
        // IO failures are reported and shown to the user; any other failure is only reported, so a
        // paint error never propagates.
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
      // Returns 0 so this column does not ask for any width of its own.
      return 0;
    }

    /// <summary>
    /// Creates a copy of this object that does not 
    /// reference another object.
    /// </summary>
    /// <returns>A copy of this subItem</returns>
    public override ATLSubItem Clone()
    {
      return new ProjectFileTLSubItem(m_projectContext, m_projectFile);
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
      // The tooltip is hidden as soon as the pointer leaves the sync cell.
      m_mouseEnteredSyncState = m_syncToggleRectangle.Contains(e.Location);

      if (!m_mouseEnteredSyncState)
      {
        m_oTLView.HideToolTip();
      }

      // Returns true only when the row or sync-cell hover state changed, so the view repaints only
      // on transitions.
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
    public bool MouseDown(object sender, MouseEventArgs e)
    {
      if (m_oTLView != null)
      {
        m_oTLView.HideToolTip();
      }

      if (e.Button == MouseButtons.Left)
      {
        if (m_syncToggleRectangle.Contains(e.Location))
        {
          // Only a left click inside the sync cell toggles sync; it is then marked handled.
          m_projectContext.ToggleSyncState(m_projectFile);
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
        // The hover event has no position, so the cursor is read in screen coordinates and
        // converted to view client coordinates.
        Point mouseLocation = System.Windows.Forms.Cursor.Position;
        Point localMouseLocation = m_oTLView.PointToClient(mouseLocation);

        if (m_syncToggleRectangle.Contains(localMouseLocation))
        {
          // Undefined states show no tooltip but still count as handled.
          switch (m_projectFile.ComputeSyncState(m_projectContext))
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
