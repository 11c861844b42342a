/*
 * Draws one project file as a tree-list cell: a state icon to the left of the item origin, then
 * the file-type icon, then the file name. Icons come from StudioIcons, chosen by PDF flag or file
 * extension. When State is COPIED or CUT, a transparent copy of the icon is shown instead. Height,
 * Paint and the width measurement share one cached Font, which turns bold while the file is open.
 * The font and the faded icon are cached, then disposed and replaced when their inputs change.
 */
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.Tabs.Studio.Models;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Windows.Tabs.Studio.Extensions;

namespace Mirilix.Windows.Tabs.Studio
{
  public class TLSubProjectFileItem : ATLSubItem
  {
    private ProjectFile m_pProjectFile;
    /// <summary>
    /// Clone does not carry this over, so a cloned item starts as NORMAL.
    /// </summary>
    private States m_eState;
    private string m_oTransparentKey;
    private Image m_oTransparentIcon;
    private Font m_oFont;
    private Font m_oFontBase;

    public TLSubProjectFileItem(ProjectFile pProjectFile)
    {
      this.ProjectFile = pProjectFile;
    }

    public ProjectFile ProjectFile
    {
      get
      {
        return this.m_pProjectFile;
      }

      private set
      {
        this.m_pProjectFile = value;
      }
    }

    public States State
    {
      get
      {
        return this.m_eState;
      }

      set
      {
        this.m_eState = value;
      }
    }

    public Image FileIcon
    {
      get
      {
        switch (this.State)
        {
          case States.COPIED:
          case States.CUT:
            // Find picks the icon by extension alone and returns a new image on each call, so the
            // transparent copy is keyed on the extension (".pdf" for a PDF) and kept until it
            // changes. Find may return null for an unknown extension. No icon is shown then.
            string key = this.ProjectFile.IsPDF ? ".pdf" : System.IO.Path.GetExtension(this.ProjectFile.LocalFileSystemPath);
            if (key != this.m_oTransparentKey || this.m_oTransparentIcon == null)
            {
              Image source = this.ProjectFile.IsPDF ? StudioIcons.PdfFile : StudioIcons.Find(this.ProjectFile.LocalFileSystemPath);
              if (source == null)
                return (Image) null;
              this.m_oTransparentIcon?.Dispose();
              this.m_oTransparentIcon = source.GetTransparentCopy();
              this.m_oTransparentKey = key;
            }
            return this.m_oTransparentIcon;
          default:
            if (this.ProjectFile.IsPDF)
              return StudioIcons.PdfFile;
            return StudioIcons.Find(this.ProjectFile.LocalFileSystemPath);
        }
      }
    }

    /// <summary>
    /// An Available file shows the locked icon only while it is open and no icon otherwise. Any
    /// state not listed also gives null, and Paint then draws no state icon.
    /// </summary>
    public Image StateIcon
    {
      get
      {
        switch (this.ProjectFile.State)
        {
          case ProjectFileState.Available:
            if (this.ProjectFile.IsOpen)
              return StudioIcons.FileLocked;
            break;
          case ProjectFileState.CheckedOut:
            return StudioIcons.CheckedOut;
          case ProjectFileState.CheckedOutByMe:
            return StudioIcons.CheckedOutToMe;
          case ProjectFileState.InSession:
            return StudioIcons.CheckedOutToSession;
        }
        return (Image) null;
      }
    }

    public Font Font
    {
      get
      {
        FontStyle style = FontStyle.Regular;
        if (this.ProjectFile.IsOpen)
          style |= FontStyle.Bold;
        // Reuses one Font until the style or parent font changes. Height, Paint and GetTextWidth
        // all read it again.
        Font baseFont = this.m_oParent.Font;
        if (this.m_oFont == null || this.m_oFontBase != baseFont || this.m_oFont.Style != style)
        {
          this.m_oFont?.Dispose();
          this.m_oFont = new Font(baseFont, style);
          this.m_oFontBase = baseFont;
        }
        return this.m_oFont;
      }
    }

    public override int Height
    {
      get
      {
        // Takes the taller of the text line and the small icon, plus 4 pixels of padding. Example:
        // text 15 and icon 16 give 20.
        return Math.Max(this.Font.GetStandardTextHeight(), PDFUtil.ICONINATOR.IconSmallSize.Height) + 4;
      }
    }

    /// <summary>
    /// Each icon rectangle starts empty at a centre point and is inflated by half the icon size,
    /// which centres it there. With a 16x16 icon and Height 20, the file icon is centred at (x+10,
    /// y+10) and spans x+2 to x+18 and y+2 to y+18. The state icon is centred at x-10, left of the
    /// item origin. The text starts at x+21 and is centred vertically over the full height.
    /// </summary>
    public override void Paint(Graphics g, bool pActive)
    {
      var fileIconSize = this.FileIcon != null ? this.FileIcon.Size : Size.Empty;
      var stateIconSize = this.StateIcon != null ? this.StateIcon.Size : Size.Empty;

      var centerY = this.Height / 2f;

      RectangleF rStatusIcon = new RectangleF();
      rStatusIcon.Offset(this.Rectangle.Location);
      rStatusIcon.Offset(-10f, centerY);
      rStatusIcon = RectangleF.Inflate(rStatusIcon, stateIconSize.Width / 2, stateIconSize.Height / 2);

      var rFileIcon = new RectangleF();
      rFileIcon.Offset(this.Rectangle.Location);
      rFileIcon.Offset(10f, centerY);
      rFileIcon = RectangleF.Inflate(rFileIcon, fileIconSize.Width / 2, fileIconSize.Height / 2);

      Rectangle recText = new Rectangle(20, 0, this.GetTextWidth(), this.Height);
      recText.Offset(this.Rectangle.Location);
      recText.Offset(1, 0);

      if (this.StateIcon != null)
        g.DrawImage(this.StateIcon, rStatusIcon);

      Image fileIcon = this.FileIcon;
      if (fileIcon != null)
        g.DrawImage(fileIcon, rFileIcon);

      Color color = this.m_oParent.GetTextColor(pActive);
      g.DrawText(this.Font, this.ProjectFile.Name, recText, color, TextFormatFlags.VerticalCenter);
    }

    /// <summary>
    /// Counts only the file icon and the text; neither the state icon nor the 20-pixel text indent
    /// is added.
    /// </summary>
    public override int GetPreferredWidth()
    {
      var fileIconSize = this.FileIcon != null ? this.FileIcon.Size : Size.Empty;
      return fileIconSize.Width + this.GetTextWidth();
    }

    /// <summary>
    /// Shares the same ProjectFile, while State and the cached font and icon start fresh.
    /// </summary>
    public override ATLSubItem Clone()
    {
      return new TLSubProjectFileItem(this.ProjectFile);
    }

    /// <summary>
    /// Measures a placeholder when the name is null and never reports less than 100 pixels. This
    /// value also sets the width of the text rectangle in Paint.
    /// </summary>
    public int GetTextWidth()
    {
      var textSize = this.Font.MeasureText(this.ProjectFile.Name ?? "TEST");
      return Math.Max(100, textSize.Width);
    }

    public enum States
    {
      NORMAL = 0,
      COPIED = 1,
      CUT = 2,
    }
  }
}
