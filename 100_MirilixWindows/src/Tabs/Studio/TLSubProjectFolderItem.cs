/*
 * Shows a project folder as one row cell in a tree list, with a folder icon and the folder name.
 * The State value picks the plain icon or a faded copy of it for copied or cut folders. Height,
 * Paint and GetPreferredWidth all size themselves from the icon and from the measured name text,
 * and GetTextWidth never returns less than 100. Font and text color come from m_oParent.
 */
using System;
using System.Drawing;
using System.Linq;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio
{
  public class TLSubProjectFolderItem : ATLSubItem
  {   
    /// <summary>
    /// COPIED and CUT look the same in the row: both use the faded icon.
    /// </summary>
    public enum States
    {
      NORMAL,
      COPIED,
      CUT,
    }

    private States m_eState;
    public States State
    {
      get
      {
        return m_eState;
      }
      set
      {
        m_eState = value;
      }
    }

    private ProjectFolder m_oProjectFolder;
    /// <summary>
    /// The faded icon of a copied or cut folder, made on first use and kept for the row.
    /// </summary>
    private Image m_oFadedIcon;

    public TLSubProjectFolderItem(ProjectFolder pProjectFolder)
    {
      ProjectFolder = pProjectFolder;
    }

    public ProjectFolder ProjectFolder
    {
      get { return m_oProjectFolder; }
      private set { m_oProjectFolder = value; }
    }

    public Image Icon
    {
      get
      {
        switch (State)
        {
          case States.COPIED:
          case States.CUT:
            // The faded copy is built on the first copied or cut paint and then reused, even after
            // the state goes back to NORMAL and out again.
            return m_oFadedIcon ?? (m_oFadedIcon = StudioIcons.Folder.GetTransparentCopy());
          default:
            return StudioIcons.Folder;
        }
      }
    }

    public Font Font
    {
      get { return m_oParent.Font; }
    }

    public override int Height
    {
      get
      {
        int iconHeight = WinPDFFactoryBase.ICONINATOR.IconSmallSize.Height;
        int textHeight = DrawingUtil.GetStandardTextHeight(Font);

        // Example: a 16 px icon and 13 px text give max(13, 16) + 4 = 20.
        return Math.Max(textHeight, iconHeight) + 4; // 2 px padding
      }
    }

    public override void Paint(Graphics g, bool pActive)
    {
      var iconSize = Icon != null ? Icon.Size : Size.Empty;
      var textSize = new Size(GetTextWidth(), Height);
      var gap = 10f;
      var gap2 = gap*2;
      var vertCenter = Height/2f;
      // Offsetting an empty rectangle to (gap, vertCenter) and inflating it by half the icon size
      // centers the icon there. A 16x16 icon in a 20 px row lands at (2, 2, 16, 16). An odd width
      // loses a pixel to the integer halving.
      RectangleF iconRectangle = RectangleF.Empty;
      iconRectangle.Offset(Rectangle.Location);
      iconRectangle.Offset(gap, vertCenter);
      iconRectangle.Inflate(iconSize.Width/2, iconSize.Height/2);
      // Text starts at 20 px and spans the full row height, so VerticalCenter lines it up with the
      // icon.
      Rectangle textRectangle = new Rectangle((int) gap2, 0, GetTextWidth(), Height);
      textRectangle.Offset(Rectangle.Location);
      //Extra offset to align text to match standard text offset
      textRectangle.Offset(1, 0);

      g.DrawImage(Icon, iconRectangle);
      
      Color colr = m_oParent.GetTextColor(pActive);
      DrawingUtil.DrawText(g,Font, ProjectFolder.Name, textRectangle, colr, TextFormatFlags.VerticalCenter);
    }

    public override int GetPreferredWidth()
    {
      // Example: a 16 px icon and a short name give 16 + 100 = 116.
      return (Icon != null ? Icon.Size : Size.Empty).Width + GetTextWidth();
    }

    public override ATLSubItem Clone()
    {
      // Only the folder is carried over, so the clone starts in NORMAL with no cached faded icon.
      return new TLSubProjectFolderItem(ProjectFolder);
    }

    public int GetTextWidth()
    {
      // 100px min width

      var size = DrawingUtil.MeasureText(Font, ProjectFolder.Name??"TEST");
      return Math.Max(100, size.Width);
    }
  }
}
