using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities.GUI.TextBoxes;
using Redline = DradeZa.GlobalRedlineSettings;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using Mirilix.Utilities.GUI.Support;
namespace Mirilix.Framework.Tabs.Markup
{
/// <summary>
/// A tree list view item containing a text box that should be edited using rich text controls.
/// </summary>
public class TLSubItemRichTextbox : ATLSubItem
{
  private PDFRichText _richTextValue;
  private DeviceRTRenderer _renderer;
  private float _preferredHeight;
  #region Constructors

  /// <summary>
  /// Creates a new instance of the TLSubItemRichTextbox class, with editing allowed.
  /// </summary>
  /// <param name="pRichText">The rich text that the box should contain.</param>
  public TLSubItemRichTextbox(PDFRichText pRichText)
  {
    _richTextValue = pRichText;
    // The renderer is built once for this rich text object and is reused for every measure and
    // paint.
    _renderer = new DeviceRTRenderer(_richTextValue, ARTRenderer.DisplayModeEnu.Editor);
  }

  /// <summary>
  /// Creates a new instance of the TLSubItemRichTextbox class.
  /// </summary>
  /// <param name="pRichText">The rich text that the box should contain.</param>
  /// <param name="bReadOnly">true to only allow viewing, false to allow editing.</param>
  public TLSubItemRichTextbox(PDFRichText pRichText, bool bReadOnly)
  {
    _richTextValue = pRichText;
    _renderer = new DeviceRTRenderer(_richTextValue, ARTRenderer.DisplayModeEnu.Editor);
    // Apart from setting the read-only flag, this matches the one-argument constructor.
    m_bReadOnly = bReadOnly;        
  }
  #endregion

  #region Overrides

  /// <summary>
  /// Gets the height that should be used by the popup tree when this subitem is being edited.
  /// </summary>
  /// <value>Height in pixels that the popup tree should be to display this subitem.</value>
  public override int PopupHeight
  {
    get
    {
      return GetUnscaledPopupHeight();
    }
  }

  /// <summary>
  /// Gets the height that should be used by the tree when displaying this subitem.
  /// </summary>
  /// <value>Height in pixels that the tree should be to display this subitem.</value>
  public override int Height
  {
    get
    {
      // Group headers are measured and drawn as plain flattened text, not as rich text.
      if (IsGroupHeader)
      {
        return GetUnscaledPopupHeight();
      }
      else
      {
        // The width is divided by the base scale because the renderer works in unscaled units. The
        // height is left unbounded so the wrapped text can take as many lines as it needs.
        RectangleF rect = new RectangleF(0, 0, Width/Redline.BaseScaleX, float.MaxValue);
        _renderer.RectangleF = rect;

        // Measure the preferred size, which needs to account for a possible bullet.
        SizeF preferredSize = _renderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);
        // The preferred height is cached here and reused by Paint. Paint therefore depends on
        // Height having been read before it.
        _preferredHeight = preferredSize.Height;
        // The result is converted back to pixels and rounded up so the last line is not cut off.
        // For example, 20.2 units at a scale of 1.5 gives 31 pixels.
        return (int)Math.Ceiling(_preferredHeight * Redline.BaseScaleY);
      }
    }
  }

  /// <summary>
  /// This measures the flattened plain text in the parent's font and adds the border on both sides.
  /// Any bullets or styling in the rich text are not counted.
  /// </summary>
  private int GetUnscaledPopupHeight()
  {
    Size sz = DrawingUtil.MeasureText(m_oParent.Font, Text, Width);
    return sz.Height + DrawingUtil.TEXT_BORDER * 2;
  }

  /// <summary>
  /// This method is called when this subitem is drawn while being edited (when it is in a popup tree).
  /// </summary>
  /// <param name="g">The graphics context that the subitem should be drawn onto.</param>
  /// <param name="pRectangle">The rectangle that should be drawn in, specified in the form's coordinate system.</param>
  /// <param name="pForeColor">The fore color that should be used when drawing the text of the subitem.</param>
  /// <param name="pActive">true if the parent node that the subitem belongs to is the selected item, false otherwise.</param>
  public override void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline)
  {
    DrawText(g, pRectangle, pForeColor, pActive);
  }

  /// <summary>
  /// This method is called when this subitem is to be drawn.
  /// </summary>
  /// <param name="g">The graphics context that the subitem should be drawn onto.</param>
  /// <param name="pActive">true if the parent node that the subitem belongs to is the selected item, false otherwise.</param>
  public override void Paint(Graphics g, bool pActive)
  {
    if (IsGroupHeader)
    {
      DrawText(g, Rectangle, m_oParent.GetTextColor(pActive), pActive);
    }
    else
    {
      APDFGraphics g2 = APDFGraphics.FromGraphics(g, APDFGraphicsType.Normal);
      g2.SmoothingMode = SmoothingMode.AntiAlias;

      // The transform is saved here and restored at the end, so the translate and scale below do
      // not carry over to later cells drawn on the same graphics object.
      var previousTransform = g2.Transform;
      Point p = this.Location;
      g2.TranslateTransform(p.X, p.Y);
      // The scale is applied after the translate, so the location stays in pixels while the
      // renderer draws in unscaled units.
      g2.ScaleTransform(Redline.BaseScaleX, Redline.BaseScaleY);

      _renderer.WordWrapMode = (m_oTLView.WordWrap ? ARTRenderer.WordWrapModeEnu.Normal : ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
      // The cached height is already in unscaled units, so it is used as it is.
      _renderer.RectangleF = new RectangleF(0, 0, this.Width/Redline.BaseScaleX, _preferredHeight);

      _renderer.Render(g2, pActive ? ARTRenderer.RenderModeEnu.Selected : ARTRenderer.RenderModeEnu.Editing);

      g2.SmoothingMode = SmoothingMode.None;
      g2.Transform = previousTransform;
    }
  }

  /// <summary>
  /// This method is used to draw the cell when drawn both in the tree view and in the popup view.
  /// </summary>
  /// <param name="g">The graphics context that the subitem should be drawn onto.</param>
  /// <param name="pRectangle">The rectangle that should be drawn in, specified in the form's coordinate system.</param>
  /// <param name="pForeColor">The fore color that should be used when drawing the text of the subitem.</param>
  /// <param name="pActive">true if the parent node that the subitem belongs to is the selected item, false otherwise.</param>
  private void DrawText(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive)
  {
    DrawingUtil.DrawText(g, m_oParent.Font, Text, pRectangle, pForeColor, true, false);
  }

  public override bool Equals(object obj)
  {
    if (!(obj is TLSubItemRichTextbox))
      return false;

    // Equality compares only the flattened text, so items whose formatting differs still count as
    // equal.
    return this.Text.Equals((obj as TLSubItemRichTextbox).Text);
  }

  public override int GetHashCode()
  {
    return base.GetHashCode();
  }
  #endregion

  #region Public Properties
  public string Text
  {
    get
    {      
        return _richTextValue.GetFlatText();      
    }
  }

  public override string ToString()
  {
    return Text;
  }
  #endregion

  #region Clonable

  public override int GetPreferredWidth()
  {
    // The width is measured with breaks only at line returns, which gives the width of the longest
    // unwrapped line.
    return (int)Math.Ceiling(_renderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly).Width * Redline.BaseScaleX);
  }

  public override ATLSubItem Clone()
  {
    // The clone shares the same PDFRichText object, and this constructor leaves the clone editable
    // until the read-only flag is copied below.
    TLSubItemRichTextbox clone = new TLSubItemRichTextbox(_richTextValue);
    clone.m_oTLView = m_oTLView;
    clone.m_oParent = null; // parent will get set when clone is assigned.
    clone.m_oLocation = m_oLocation;
    clone.m_iWidth = m_iWidth;
    clone.m_bReadOnly = m_bReadOnly;
    clone.m_oColumn = m_oColumn;
    clone._preferredHeight = _preferredHeight;
    return clone;
  }

  #endregion
}
}
