using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities.GUI.Support;

using DradeZa.OptionalContent;
using DradeZa.Annotations;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Properties;

namespace Mirilix.Framework.Tabs.Layers
{
	/// <summary>
	/// Tree list sub item that represents an optional content layer or the layer of an annotation.
	/// </summary>
	public class TLSubItemLayer : TLSubItemCheckbox, ITLSubItemLayer 
	{
		///<summary>Image overlay for locked (white) </summary>
		private static readonly Image ON_LOCKED = Resources.lock_12x12;
		///<summary>Image overlay for locked (yellow) </summary>
		private static readonly Image OFF_LOCKED = Resources.lock_visibility_12x12;
		///<summary>Image indicating visibility (yellow) </summary>
		private static readonly Image VISIBLILITY = Resources.eyeball_12x12;
		///<summary>Image indicating visibility (grey) </summary>
		private static readonly Image VISIBLILITY_GRAY = Resources.eyeball_gray_12x12;
    ///<summary>Image indicating the check mark </summary>
    private static readonly Image CHECKMARK = Resources.checkmark;
    ///<summary>Image indicating the target mark </summary>
    private static readonly Image ORANGEDOT = Resources.orange_dot;

		///<summary>Annotation associated with this layer</summary>
		private Annotation m_oAnnotation = null;
		///<summary>OC Order Object</summary>
		private OCOrder m_oOCOrder = null;
		///<summary>Optional Content Group that is attached to the annotation or the ocorder</summary>
		private IOCGroup m_oOCGroup = null;

    ///<summary>Indicates whether the checkmark should draw or not</summary>
    private Boolean m_bDrawCheckMark = false;

    ///<summary>Indicates this layer is enabled</summary>
    private Boolean m_bEnabled = false;
    ///<summary>Indicates whether the layer has a checkmark</summary>
    private Boolean m_bHasCheckMark = false;
    ///<summary>Indicates whether the checkmark should be drawn on the simple/not simple layer</summary>
    private Boolean m_bCheckMarkSimple = true;
    ///<summary>The Height of the TLI</summary>
    private int m_iHeight = -1;
    ///<summary>Indicates whether this is the active layer</summary>
    private Boolean m_bActive = false;
    ///<summary>Read-only state requested by the caller, before the group's lock is applied</summary>
    private Boolean m_bRequestedReadOnly = false;
    ///<summary>The type of mark to display for Layers</summary>
    private LayerDragTargetEnum m_oDragTarget = LayerDragTargetEnum.None;
    ///<summary>Text offset set to 4</summary>
    private static readonly int TEXTOFFSET = FormsUtil.ScaleUIHiRes(4);

    /// <summary>
    /// A null order starts unchecked; otherwise the check state starts from the group's On flag.
    /// </summary>
    public TLSubItemLayer(OCOrder pOCOrder, Boolean pHasCheckMark, Boolean pReadOnly, int pRowHeight) : base(pOCOrder != null && pOCOrder.OCGroup != null ? pOCOrder.OCGroup.On : false)
		{
			m_oOCOrder = pOCOrder;
			m_oAnnotation = null;
			m_bRequestedReadOnly = pReadOnly;
			m_oOCGroup = pOCOrder != null ? pOCOrder.OCGroup : null; 

			m_bCheckMarkSimple = true;

      m_iHeight = pRowHeight;
			m_bHasCheckMark = pHasCheckMark;

			m_oDragTarget = LayerDragTargetEnum.None;

			if (m_oOCGroup is OCGroup)
			{
				// A locked group forces read-only even when the caller allowed editing.
				m_bReadOnly = pReadOnly || (((OCGroup)m_oOCGroup).Locked);
			}
			else
			{
				m_bReadOnly = pReadOnly;
			}
			m_bActive = false;
      Enabled = true;
		}

		public TLSubItemLayer(Annotation pAnnotation, Boolean pHasCheckMark, Boolean pReadOnly, int pRowHeight) : base(false)
		{
			m_oDragTarget = LayerDragTargetEnum.None;

			m_oAnnotation = pAnnotation;
			m_oOCOrder = null;
			m_bRequestedReadOnly = pReadOnly;
			if (m_oAnnotation != null)
			{
				// An annotation without a group leaves the item unchecked and with no group.
				m_oOCGroup = m_oAnnotation.GetOptionalContentGroup();
				if (m_oOCGroup != null)
				{
					m_bChecked = m_oOCGroup.On;
				}
			}

			if (m_oOCGroup is OCGroup)
			{
				m_bReadOnly = pReadOnly || ((OCGroup)m_oOCGroup).Locked;
			}
			else
			{
				m_bReadOnly = pReadOnly;
			}
			m_bCheckMarkSimple = true;
			m_iHeight = pRowHeight;
			m_bHasCheckMark = pHasCheckMark;
			m_bActive = false;
      Enabled = true;
		}

		public String Text 
		{
			get
			{
				if (m_oAnnotation != null)
				{
					// The annotation's group can change, so it is fetched again on every read.
					// With no group the text is empty.
					m_oOCGroup = m_oAnnotation.GetOptionalContentGroup();
				}
																																												
				return m_oOCGroup == null ? String.Empty : m_oOCGroup.ToString();
			}
		}

		public Boolean Locked 
		{
			get
			{
				if (m_oOCGroup is OCGroup)
				{
					// This getter also writes m_bReadOnly, so reading Locked refreshes the
					// read-only state.
					Boolean bLocked = ((OCGroup)m_oOCGroup).Locked;
					m_bReadOnly = m_bRequestedReadOnly || bLocked;
					return bLocked;
				}
				return false;
			}
		}

    public LayerDragTargetEnum DragTarget
    {
      get { return m_oDragTarget; }
      set { m_oDragTarget = value; }
    }

    public OCGroup OCGroup
    {
      get { return m_oOCGroup as OCGroup; }
    }

    public OCOrder OCOrder
    {
      get { return m_oOCOrder; }
    }

    public Boolean CheckMark
    {
      get { return m_bDrawCheckMark; }
      set { m_bDrawCheckMark = value; }
    }

    /// <summary>
    /// Get the height of this item. It is a user set property. <see cref="ATLSubItem.Height"/>.
    /// </summary>
    public override int Height
    {
      get
      {
        // A row height of zero or less means the base height is used.
        if (m_iHeight > 0)
          return m_iHeight;
        return base.Height;
      }
    }

    /// <summary>
    /// Gets or set the Layer Enabled values
    /// </summary>
    public Boolean Enabled
    {
      get { return m_bEnabled; }
      set  { m_bEnabled = value; }
    }

    protected override Image CheckImage
    {
      get
      {
        // A gray eye marks a disabled layer, whatever its check state.
        if (!m_bEnabled)
          return VISIBLILITY_GRAY;
        else
          return VISIBLILITY;
      }
    }

    protected override Boolean ClipWhenDrawing
    {
      get
      {
        return false;
      }
    }

    /// <summary>
		/// If this item can be selected or not.
		/// </summary>
		/// <param name="pPoint">The point on the TLI where the user moused down</param>
		/// <returns>True if it can be selected, false otherwise</returns>
		public override Boolean CheckAllowSelection(Point pPoint)
		{
			// Rows for Link annotations can never be selected.
			if (m_oAnnotation is AnnotationHyperlink)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Handles the mouse down event
		/// </summary>
		protected override void MouseDown(MouseEventArgs e)
		{
      // Disabled layers ignore mouse-down, so their check state cannot be toggled.
      if (m_bEnabled)
        base.MouseDown(e);
		}

		/// <summary>
		/// Gets or sets wheter this layer is active//current edit layer
		/// </summary>
		public Boolean Active
		{
			get
			{
				return m_bActive;
			}
			set
			{
				m_bActive = value;
			}
		}

		#region Support Routines
    /// <summary>
    /// Gets the offset of text by the size of the checkbox
    /// </summary>
    public int TextOffset
    {
      get
      {
        return CHECKBOX_SIZE + TEXTOFFSET;
      }
    }

    public Rectangle CheckRectangle
    {
      get
      {
        return this.GetCheckRect(Rectangle);
      }
    }

    /// <summary>
    /// This returns rectangle around the check box. Subclasses can use this in the paint method. See <see cref="DoPaint"/> to see when it is called.
    /// </summary>
    /// <param name="pRectangle">The Rectangle this item is allow to paint in</param>
    /// <returns>The rectangle of the check box; empty in size if there is no layer</returns>
    protected override Rectangle GetCheckRect(Rectangle pRectangle)
    {
			if (m_oAnnotation != null)
			{	
				// re-get the group every time because the annot might have it's og changed.
				m_oOCGroup = m_oAnnotation.GetOptionalContentGroup();
			}

			int col_offset = TEXTOFFSET;
			// In the first column, or with no column, the item starts flush with no text offset.
			if (m_oColumn == null || m_oColumn.X == 0)
				col_offset = 0;

			if (m_oOCGroup != null)
			{
        if (m_bHasCheckMark)
        {
          // With a checkmark, the box moves right by one scaled image width to leave room for the
          // mark drawn before it.
          int newX = col_offset + pRectangle.X;
          Size s = FormsUtil.ImageScalingSize;
          int imageWidth = s.Width;
          return new Rectangle(newX + imageWidth, pRectangle.Y + (pRectangle.Height - CHECKBOX_SIZE) / 2, CHECKBOX_SIZE, CHECKBOX_SIZE);
        }
        else
        {
          return new Rectangle(col_offset + pRectangle.X, pRectangle.Y + (pRectangle.Height - CHECKBOX_SIZE) / 2, CHECKBOX_SIZE, CHECKBOX_SIZE);
        }
			}
			
			// Without a group, the rectangle has zero size, so there is no check area to hit or
			// paint.
			return new Rectangle(col_offset + pRectangle.X, pRectangle.Y + (pRectangle.Height - CHECKBOX_SIZE) / 2, 0, 0);
    }

    #endregion

    #region Basic Drawings

    /// <summary>
    /// Paints the drag target indicator after the item has been painted.
    /// </summary>
    /// <param name="g">The graphics object to draw onto.</param>
    public override void PostPaint(Graphics g)
    {
      
      Rectangle parentRectWodChildren = Parent.RectangleWithChildern;
      Rectangle myRect = Rectangle;
      int myBottomEdge = myRect.Y + myRect.Height;
      // When the parent is collapsed, this item's own bottom edge is used instead of the bottom of
      // the parent and its children.
      int parentBottomEdge =
        (Parent.Collapsed) ?
          //The bottomEgde is showing for someone who has collpased. dont show
          myBottomEdge :
          // Not collapsed, so show parent phantom
          (parentRectWodChildren.Y + parentRectWodChildren.Height);

      switch (m_oDragTarget)
      {
        case LayerDragTargetEnum.Child:
          {
            //Draw a 'child' arrow,// instead of the Item
            Pen pen = new Pen(Color.Black);
            pen.Width = 1;
            pen.DashStyle = DashStyle.Dot;
            // The child marker starts one text height in from the left, so it reads as indented
            // under this item.
            g.DrawLine(pen, myRect.X + m_oTLView.StandardTextHeight, myBottomEdge, myRect.X + myRect.Width, myBottomEdge);
            pen.Dispose();
            DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.Down, new Point(myRect.X + m_oTLView.StandardTextHeight, myBottomEdge), 4);
            break;
          }

        case LayerDragTargetEnum.Sibling:
          {
            Pen pen = new Pen(Color.Black);
            pen.Width = 1;
            pen.DashStyle = DashStyle.Dot;
            g.DrawLine(pen, myRect.X, parentBottomEdge, myRect.X + myRect.Width, parentBottomEdge);
            pen.Dispose();
            DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.Down, new Point(myRect.X, parentBottomEdge), 4);
            break;
          }

        case LayerDragTargetEnum.Phantom:
          {
            Pen pen = new Pen(Color.Black);
            pen.Width = 1;
            pen.DashStyle = DashStyle.Dot;
            g.DrawLine(pen, myRect.X, myRect.Y + 2, myRect.X + myRect.Width, myRect.Y + 2);
            pen.Dispose();
            DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.Down, new Point(myRect.X, myRect.Y + 2), 4);
            break;
          }
      }

      
    }

    /// <summary>
    /// Use this as the painting event afer the check image/rectangle is positioned. This method can be overriden by subclasses to modify look, and it is the main paiting method for this class.
    /// </summary>
    /// <param name="g">The graphics object to draw onto.</param>
    /// <param name="pRectangle">The Rectangle that it is painting into.</param>
    /// <param name="pForeColor">The foreground color that is used by the item.</param>
    /// <param name="pActive">Whether the item is active or not.</param>
    /// <param name="pChecked">If the item is checked or not.</param>
    protected override void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, Boolean pActive, Boolean pChecked)
    {
			if (m_oAnnotation != null)
			{
				// re-get the group every time because the annot might have it's og changed.
				m_oOCGroup = m_oAnnotation.GetOptionalContentGroup();

				if (m_oOCGroup != null)
				{
					m_bChecked = m_oOCGroup.On;
				}
			}
			
			if (m_oOCGroup == null) 
				return;
			
			Boolean bLocked = Locked;

			// A locked layer shows an empty box; its state is shown by the lock image instead.
			Boolean bCheckChecked = m_bChecked && !bLocked;
			Rectangle check = GetCheckRect(pRectangle);


#region Paint Checkbox
			base.DoPaint(g, pRectangle, pForeColor, pActive, bCheckChecked);
			
			int col_offset = TEXTOFFSET;
			if (m_oColumn == null || m_oColumn.X == 0)
				col_offset = 0;

      Size changingFontSizeDependentStuff = Size.Empty;
			if (m_bHasCheckMark)
      {
        changingFontSizeDependentStuff = FormsUtil.ImageScalingSize;

        // This shift matches the offset in GetCheckRect, so text and icon start after the
        // checkmark space.
        pRectangle.X = pRectangle.X + (changingFontSizeDependentStuff.Width +
                     col_offset);
        pRectangle.Width = pRectangle.Width - 
          (changingFontSizeDependentStuff.Width + col_offset);
      }

      if (m_bHasCheckMark && m_bDrawCheckMark)
      {
        if (m_bCheckMarkSimple)
        {
          // The mark sits at a fixed scaled x of 22, not relative to the row rectangle.
          g.DrawImage(CHECKMARK,
                      new Rectangle(FormsUtil.ScaleUIHiRes(22),
                                    pRectangle.Y + (pRectangle.Height - changingFontSizeDependentStuff.Height) / 2,
                                    changingFontSizeDependentStuff.Width,
                                    changingFontSizeDependentStuff.Height));
        }
        else
        {
          g.DrawImage(ORANGEDOT,
                      new Rectangle(FormsUtil.ScaleUIHiRes(22),
                                    pRectangle.Y + (pRectangle.Height - changingFontSizeDependentStuff.Height) / 2,
                                    changingFontSizeDependentStuff.Width,
                                    changingFontSizeDependentStuff.Height));
        }
      }
#endregion

#region Paint 'Visibility Override.' This is now we're the user check or uncheck this layer, but the layer remains disabled(visible) due to the document's parameters
			// A disabled, unchecked, unlocked layer gets a light gray fill inside the box border,
			// 1 pixel in on each side.
			if (!m_bEnabled && !m_bChecked && !bLocked)
			{
				Rectangle rectBack = check;
				rectBack.X += 1;
				rectBack.Y += 1;
				rectBack.Width -= 1;
				rectBack.Height -= 1;
				g.FillRectangle(Brushes.LightGray, rectBack);
			}

#endregion

#region Draw check, centered and stretched
			Size s;

			if (bLocked)
			{
				// The lock image picks its variant by check state and sits at the bottom-left of
				// the check rectangle.
				Image lock_image = m_bChecked ? ON_LOCKED : OFF_LOCKED;
				s = FormsUtil.ImageScalingSizeTiny;
				int lock_w = s.Width;
				int lock_h = s.Height;
				g.DrawImage(lock_image, new Rectangle(check.X, check.Y + check.Height - lock_h, 
					lock_w, lock_h));
			}
#endregion

			// Add layer icon.
			Rectangle rectIcon = new Rectangle(pRectangle.X + CHECKBOX_SIZE + TEXTOFFSET + col_offset,
				pRectangle.Y,
				pRectangle.Width - (CHECKBOX_SIZE + TEXTOFFSET + col_offset),
				pRectangle.Height);

			Color fgColor = pForeColor;
			
			// if its not an active layer and we don't have a checkmark, we should gray it
			if(!m_bActive && !m_bHasCheckMark && m_oAnnotation == null)
			{
				fgColor = SystemColors.GrayText;
			}

			DrawingUtil.DrawText(g, this.m_oParent.Font, Text, rectIcon, fgColor, true, !m_oParent.IsStandardHeight);

			#region Paint 'Current Edit Layers'

      OCGroup ocGroup = m_oOCOrder != null ? m_oOCOrder.OCGroup : null;
			// Only an order-backed layer that is the document's active group gets the square mark,
			// set 4 scaled pixels in from the right edge.
			if (ocGroup != null && ocGroup.OCProperties.Document.ActiveOCGroup == ocGroup)
			{

        Image markupImage = AnnotationImages.GetImage(AnnotationTypeEnu.Square);
        Size imageSize = FormsUtil.ImageScalingSize;
				int squareSize = imageSize.Width;
        int squareHeight = imageSize.Height;
				g.DrawImage(markupImage, new Rectangle(pRectangle.X + pRectangle.Width - squareSize - FormsUtil.ScaleUIHiRes(4), //account for scroll bar
					pRectangle.Y + (pRectangle.Height - squareHeight) / 2, squareSize, squareHeight));
			}

			#endregion
    }

    #endregion

    public override string ToString()
    {
      return Text;
    }

		public override int GetPreferredWidth()
		{
      // Measure against width..
      Size s = DrawingUtil.MeasureText(m_oParent.Font, Text, Width);
			return CHECKBOX_SIZE + TEXTOFFSET + s.Width;
    }

    public override Boolean Equals(object obj)
    {
      TLSubItemLayer oLayer = obj as TLSubItemLayer;
      if (oLayer == null)
      {
          return false;
      }

      // Equality depends only on the group: two items with the same group are equal, and two
      // without a group are equal as well.
      if (oLayer.OCGroup != null && m_oOCGroup != null)
      {
        return oLayer.OCGroup.Equals(m_oOCGroup);
      }

      if (oLayer.OCGroup == null && m_oOCGroup == null)
      {
        return true;
      }

      return false;
    }

    public override int GetHashCode()
    {
      return OCGroup == null ? 0 : OCGroup.GetHashCode();
    }

    public override ATLSubItem Clone()
    {
      TLSubItemLayer clone = null;
      if (m_oAnnotation != null)
      {
        clone = new TLSubItemLayer(m_oAnnotation, m_bHasCheckMark, m_bRequestedReadOnly, m_iHeight);
      }
      else
      {
        clone = new TLSubItemLayer(m_oOCOrder, m_bHasCheckMark, m_bRequestedReadOnly, m_iHeight);
      }

      clone.m_oTLView = this.m_oTLView;
      // The clone starts with no parent and shares view, location, width and column with this
      // item.
      clone.m_oParent = null;
			clone.m_oLocation = m_oLocation;
			clone.m_iWidth = m_iWidth;
			clone.m_oColumn = m_oColumn;
      return clone;
    }

    public Boolean CheckMarkSimple
    {
      get
      {
        return m_bCheckMarkSimple;
      }
      set
      {
        m_bCheckMarkSimple = value;
      }
    }

    internal void CheckLayerStateChange()
    {
      if (m_oAnnotation != null)
      {
        m_oOCGroup = m_oAnnotation.GetOptionalContentGroup();
      }

      // Only a concrete OCGroup takes the check state back into the document's optional content
      // properties.
      if (m_oOCGroup is OCGroup)
      {
        ((OCGroup)m_oOCGroup).OCProperties.SetOCGroupState((OCGroup)m_oOCGroup, m_bChecked);
      }
    }

    Point ITLSubItemLayer.Location
    {
      get { return base.Location; }
    }

    Rectangle ITLSubItemLayer.Rectangle
    {
      get { return base.Rectangle; }
    }

    int ITLSubItemLayer.Width
    {
      get { return base.Width; }
    }
  }
}
