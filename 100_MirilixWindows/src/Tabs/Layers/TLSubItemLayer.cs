/*
 * Represents one layer row in the layers tree list, built either from an OCOrder entry or from an
 * annotation's optional content group, and draws it. For annotation rows the cached group is read
 * again from the annotation in Text, GetCheckRect, DoPaint and UpdateOptionalContent, so the row
 * follows the annotation. For those rows DoPaint also copies the group's On state into the check
 * state. DoPaint draws the checkbox, an optional check-mark or dot column, a gray overlay, a lock
 * icon, the text and a markup-mode indicator. PostPaint draws the drop indicator chosen by
 * DragTarget. Toggle changes the check state, and UpdateOptionalContent writes that state back to
 * the group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Utilities.GUI.TreeListView;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using DradeZa.OptionalContent;
using DradeZa.Annotations;
using DradeZa.Actions;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.Layers
{
    /// <summary>
    /// OCG Tree List Subitem for the <see cref="LayersTab"/>
    /// </summary>
    public class TLSubItemLayer : TLSubItemCheckbox, ITLSubItemLayer
    {
        #region Constants

        /// <summary>
        /// Gap in pixels, scaled for high DPI, placed between the checkbox and the text. It is also
        /// the left shift of the checkbox when the column does not start at X 0.
        /// </summary>
        private static readonly int CHECKBOX_BUFFER = FormsUtil.ScaleUIHiRes(4);

        #endregion Constants

        #region Variables

        /// <summary>
        /// Set only for rows built from an annotation; null for rows built from an OCOrder.
        /// </summary>
        private Annotation m_oAnnotation;
        /// <summary>
        /// Set only for rows built from an OCOrder; null for annotation rows, so the markup
        /// indicator in DoPaint never shows for them.
        /// </summary>
        private OCOrder m_oOCOrder;
        /// <summary>
        /// Cached group for this row. For annotation rows it is replaced with the annotation's
        /// current group before each use; it may be null, and then DoPaint draws nothing.
        /// </summary>
        private IOCGroup m_oIOCGroup;

        /// <summary>
        /// Only affects the text color in DoPaint.
        /// </summary>
        private Boolean m_bActive;
        /// <summary>
        /// When false, mouse downs are ignored, the gray check image is used and an unchecked,
        /// unlocked box gets a gray overlay.
        /// </summary>
        private Boolean m_bEnabled;

        /// <summary>
        /// Values of zero or less make Height fall back to the base height.
        /// </summary>
        private Int32 m_iRowHeight;

        /// <summary>
        /// Whether the check-mark image is drawn; it has effect only when m_bHasCheckMark is also
        /// true.
        /// </summary>
        private Boolean m_bCheckMark;
        /// <summary>
        /// When true, a column of FormsUtil.ImageScalingSize width is reserved before the checkbox
        /// and the text.
        /// </summary>
        private Boolean m_bHasCheckMark;
        /// <summary>
        /// Selects the check-mark image when true and the dot image when false.
        /// </summary>
        private Boolean m_bCheckMarkSimple;
        /// <summary>
        /// The read-only state the caller asked for, kept apart from m_bReadOnly so Locked and
        /// Clone can combine it again with the group's current lock state.
        /// </summary>
        private Boolean m_bRequestedReadOnly;

        /// <summary>
        /// Used for the drop indicator
        /// </summary>
        private LayerDragTargetEnum m_eDragTarget;

        #endregion Variables

        #region Constructors

        /// <summary>
        /// Create a new instance of this subitem with the specified parameters.
        /// </summary>
        /// <param name="pOCOrder">The OCOrder contains an optional content group and child OCOrders.</param>
        /// <param name="pHasCheckMark">Whether or not the checkmark should be shown.</param>
        /// <param name="pReadOnly">Indicates whether or not the user should be editing this folder.</param>
        public TLSubItemLayer(OCOrder pOCOrder, Boolean pHasCheckMark, Boolean pReadOnly, Int32 pRowHeight)
            : base(pOCOrder?.OCGroup != null ? pOCOrder.OCGroup.On : false)
        {
            m_oOCOrder = pOCOrder;
            m_oAnnotation = null;
            m_bRequestedReadOnly = pReadOnly;
            // The initial check state was already taken from the group's On value in the base
            // call; a null order or group starts unchecked.
            m_oIOCGroup = pOCOrder?.OCGroup;

            m_bCheckMarkSimple = true;

            m_iRowHeight = pRowHeight;

            m_bHasCheckMark = pHasCheckMark;
            m_eDragTarget = LayerDragTargetEnum.None;

            // A locked group makes the row read-only even when the caller did not ask for it.
            if (m_oIOCGroup is OCGroup)
            {
                m_bReadOnly = pReadOnly || (m_oIOCGroup as OCGroup).Locked;
            }
            else
            {
                m_bReadOnly = pReadOnly;
            }

            m_bActive = false;

            Enabled = true;

        }

        /// <summary>
        /// Create a new instance of this subitem with the specified parameters
        /// </summary>
        /// <param name="pAnnotation">The annotation to extract optional content information from</param>
        /// <param name="pHasCheckMark">Whether this item will have a checkmark</param>
        /// <param name="pReadOnly">Whether this item is readonly</param>
        public TLSubItemLayer(Annotation pAnnotation, Boolean pHasCheckMark, Boolean pReadOnly, Int32 pRowHeight)
            : base(false)
        {
            m_eDragTarget = LayerDragTargetEnum.None;
            m_oAnnotation = pAnnotation;
            m_oOCOrder = null;
            m_bRequestedReadOnly = pReadOnly;

            // Without an annotation or group the row stays unchecked and m_oIOCGroup stays null,
            // so DoPaint returns early.
            if (m_oAnnotation != null)
            {
                m_oIOCGroup = m_oAnnotation.GetOptionalContentGroup();
                if (m_oIOCGroup != null)
                {
                    m_bChecked = m_oIOCGroup.On;
                }
            }

            if (m_oIOCGroup is OCGroup)
            {
                m_bReadOnly = pReadOnly || (m_oIOCGroup as OCGroup).Locked;
            }
            else
            {
                m_bReadOnly = pReadOnly;
            }
            m_bCheckMarkSimple = true;
            m_iRowHeight = pRowHeight;
            m_bHasCheckMark = pHasCheckMark;
            m_bActive = false;
            Enabled = true;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// For annotation rows the group is refreshed first, so the text follows a group change on
        /// the annotation; an empty string is returned when there is no group.
        /// </summary>
        public String Text
        {
            get
            {
                if (m_oAnnotation != null)
                {
                    m_oIOCGroup = m_oAnnotation.GetOptionalContentGroup();
                }
                if (m_oIOCGroup == null)
                {
                    return string.Empty;
                }

                return m_oIOCGroup.ToString();
            }
        }

        /// <summary>
        /// Whether or not the layer has been locked.
        /// </summary>
        public Boolean Locked
        {
            get
            {
                if (m_oIOCGroup is OCGroup)
                {
                    // Reading Locked also refreshes m_bReadOnly from the group's lock state; a row
                    // the constructor was told is read-only stays read-only.
                    Boolean bLocked = (m_oIOCGroup as OCGroup).Locked;
                    m_bReadOnly = m_bRequestedReadOnly || bLocked;
                    return bLocked;
                }

                // Group kinds other than OCGroup count as never locked and leave m_bReadOnly
                // untouched.
                return false;
            }
        }

        /// <summary>
        /// Drop indicator value.
        /// </summary>
        public LayerDragTargetEnum DragTarget
        {
            get
            {
                return m_eDragTarget;
            }
            set
            {
                m_eDragTarget = value;
            }
        }

        public OCGroup OCGroup
        {
            get
            {
                return m_oIOCGroup as OCGroup;
            }
        }

        public OCOrder OCOrder
        {
            get
            {
                return m_oOCOrder;
            }
        }

        /// <summary>
        /// Whether or not to display the optional content check mark.
        /// </summary>
        public Boolean CheckMark
        {
            get
            {
                return m_bCheckMark;
            }
            set
            {
                m_bCheckMark = value;
            }
        }
        
        #region ITLSubItem Members

        /// <summary>
        /// A positive row height given at construction overrides the base height.
        /// </summary>
        public override Int32 Height
        {
            get
            {
                if (m_iRowHeight > 0)
                {
                    return m_iRowHeight;
                }
                else
                {
                    return base.Height;
                }
            }
        }

        public Boolean Enabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                m_bEnabled = value;
            }
        }

        #endregion

        #endregion Properties

        /// <summary>
        /// Disabled rows show the gray variant of the show image.
        /// </summary>
        protected override Image CheckImage
        {
            get
            {
                if (!m_bEnabled)
                {
                    return (Image)BBTheme.Theme.Images.LayerShowGray;
                }
                else
                {
                    return (Image)BBTheme.Theme.Images.LayerShow;
                }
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
        /// Clicks reach the base handler only while the row is enabled.
        /// </summary>
        protected override void MouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (m_bEnabled)
            {
                base.MouseDown(e);
            }
        }

        #region Methods

        /// <summary>
        /// Whether or not this layer is active.
        /// </summary>
        public bool Active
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

        /// <summary>
        /// Distance from the cell's left edge to the text: checkbox width plus the buffer, without
        /// the check-mark column or the column shift.
        /// </summary>
        public int TextOffset
        {
            get
            {
                return CHECKBOX_SIZE + CHECKBOX_BUFFER;
            }
        }

        /// <summary>
        /// The children are set before this row flips, because ToggleChild hands them !m_bChecked,
        /// which is then still the new value for this row.
        /// </summary>
        public override void Toggle()
        {
            if (APreferences.Keg.HideChildLayers)
            {
                ToggleChild(this);
            }

            Checked = !m_bChecked;
        }

        /// <summary>
        /// toggles the children of the current object
        /// </summary>
        public void ToggleChild(TLSubItemLayer layer)
        {
            // Walks the node that owns this row, looking only at each child's first subitem. The
            // recursion runs on this instance, so every descendant receives the negation of the
            // original row's check state, not of its own.
            foreach (TLNode node in layer.Parent.Children)
            {
                if (node.SubItems[0] is TLSubItemLayer)
                {
                    TLSubItemLayer child = node.SubItems[0] as TLSubItemLayer;
                    child.Checked = !m_bChecked;
                    ToggleChild(child);
                }
            }
        }
                       
        /// <summary>
        /// Annotation rows refresh the group here because this can be called apart from DoPaint.
        /// </summary>
        protected override Rectangle GetCheckRect(Rectangle pRectangle)
        {
            if (m_oAnnotation != null)
            {
                m_oIOCGroup = m_oAnnotation.GetOptionalContentGroup();
            }

            Int32 iTranslation = CHECKBOX_BUFFER;
            // No shift is used when there is no column or the column starts at X 0.
            if (m_oColumn == null || m_oColumn.X == 0)
            {
                iTranslation = 0;
            }

            // The box is centered vertically. For example, if CHECKBOX_SIZE were 16, a cell at Y
            // 20 with height 24 puts the box at Y 20 + (24 - 16) / 2 = 24.
            if (m_oIOCGroup != null)
            {
                // With a check-mark column the box moves right by that column's width.
                if (m_bHasCheckMark)
                {
                    return new Rectangle(
                        iTranslation + pRectangle.X + FormsUtil.ImageScalingSize.Width,
                        pRectangle.Y + (pRectangle.Height - CHECKBOX_SIZE) / 2,
                        CHECKBOX_SIZE,
                        CHECKBOX_SIZE
                    );
                }
                else
                {
                    return new Rectangle(
                        iTranslation + pRectangle.X,
                        pRectangle.Y + (pRectangle.Height - CHECKBOX_SIZE) / 2,
                        CHECKBOX_SIZE,
                        CHECKBOX_SIZE
                    );
                }
            }

            // Without a group a zero-size rectangle at the cell's left edge is returned, so there
            // is no checkbox area.
            return new Rectangle(iTranslation + pRectangle.X, pRectangle.Y + (pRectangle.Height - CHECKBOX_SIZE) / 2, 0, 0);
        }

        /// <summary>
        ///This method paints over the subitem
        /// </summary>
        /// <param name="g">The graphcis object to paint on</param>
        public override void PostPaint(Graphics g)
        {
            
            // Drop indicators. Child draws a dotted line at this row's bottom, indented by
            // StandardTextHeight. Sibling draws it below the row's expanded children, or below the
            // row itself when collapsed. Phantom draws it 2 pixels under the row's top. Each
            // indicator ends in a small right-pointing triangle.
            Rectangle pRecWithChildren = m_oParent.RectangleWithChildern;
            Rectangle pRectangle = Rectangle;

            Int32 iBottom = pRectangle.Y + pRectangle.Height;
            Int32 iBottomWChildren = m_oParent.Collapsed ? iBottom : pRecWithChildren.Y + pRecWithChildren.Height;
            switch (m_eDragTarget)
            {
                case LayerDragTargetEnum.Child:
                    Pen pen = new System.Drawing.Pen(BBTheme.Theme.PrimaryTextColor, 1);
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    g.DrawLine(pen, pRectangle.X + m_oTLView.StandardTextHeight, iBottom, pRectangle.X + pRectangle.Width, iBottom);
                    pen.Dispose();
                    DrawingUtil.DrawTriangle(g, BBTheme.Theme.PrimaryTextColor, TriangleDirectionEnu.Right, new Point(pRectangle.X + m_oTLView.StandardTextHeight, iBottom), 4);
                    break;
                case LayerDragTargetEnum.Sibling:
                    Pen pen1 = new System.Drawing.Pen(BBTheme.Theme.PrimaryTextColor, 1);
                    pen1.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    g.DrawLine(pen1, pRectangle.X, iBottomWChildren, pRectangle.X + pRectangle.Width, iBottomWChildren);
                    pen1.Dispose();
                    DrawingUtil.DrawTriangle(g, BBTheme.Theme.PrimaryTextColor, TriangleDirectionEnu.Right, new Point(pRectangle.X, iBottomWChildren), 4);
                    break;
                case LayerDragTargetEnum.Phantom:
                    Pen pen2 = new System.Drawing.Pen(BBTheme.Theme.PrimaryTextColor, 1);
                    pen2.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    g.DrawLine(pen2, pRectangle.X, pRectangle.Y + 2, pRectangle.X + pRectangle.Width, pRectangle.Y + 2);
                    pen2.Dispose();
                    DrawingUtil.DrawTriangle(g, BBTheme.Theme.PrimaryTextColor, TriangleDirectionEnu.Right, new Point(pRectangle.X, pRectangle.Y + 2), 4);
                    break;
                case LayerDragTargetEnum.None:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// For annotation rows the group and check state are read from the annotation before
        /// drawing, so the row shows the annotation's current layer state.
        /// </summary>
        protected override void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pChecked)
        {
            if (m_oAnnotation != null)
            {
                m_oIOCGroup = m_oAnnotation.GetOptionalContentGroup();
                if (m_oIOCGroup != null)
                {
                    m_bChecked = m_oIOCGroup.On;
                }
            }
             
            // Without a group nothing at all is painted, including the base checkbox.
            if (m_oIOCGroup == null)
            {
                return;
            }

            // Reading Locked also updates m_bReadOnly. A locked group is drawn unchecked whatever
            // m_bChecked holds.
            Boolean bLocked = Locked;
            Boolean bOn = m_bChecked && !bLocked;

            // The check rectangle is taken before pRectangle is shifted below; GetCheckRect adds
            // the check-mark column offset itself.
            Rectangle oCheckRect = GetCheckRect(pRectangle);

            //Draw main image.
            base.DoPaint(g, pRectangle, pForeColor, pActive, bOn);

            Int32 iTranslation = CHECKBOX_BUFFER;
            if (m_oColumn == null || m_oColumn.X == 0)
            {
                iTranslation = 0;
            }

            //add image draw
            Size oSize = Size.Empty;
            // The check-mark column plus the column shift is cut from the left of the cell, so the
            // text rectangle below starts after it.
            if (m_bHasCheckMark)
            {
                oSize = FormsUtil.ImageScalingSize;
                pRectangle.X += oSize.Width + iTranslation;
                pRectangle.Width -= oSize.Width + iTranslation;
            }

            if (m_bHasCheckMark && m_bCheckMark)
            {
                if (m_bCheckMarkSimple)                
                {
                    // The check-mark or dot image sits at a fixed scaled X of 22, not relative to
                    // the cell, and is centered vertically in it.
                    g.DrawImage((Image)BBTheme.Theme.Images.CheckMark,
                        new Rectangle(FormsUtil.ScaleUIHiRes(22),
                                        pRectangle.Y + (pRectangle.Height - oSize.Height) / 2,
                                        oSize.Width, oSize.Height));
                }
                else
                {
                    g.DrawImage((Image)BBTheme.Theme.Images.Dot,
                        new Rectangle(FormsUtil.ScaleUIHiRes(22),
                                        pRectangle.Y + (pRectangle.Height - oSize.Height) / 2,
                                        oSize.Width, oSize.Height));
                }
            }

            //draw overlay item
            if (!m_bEnabled && !m_bChecked && !bLocked)
            {
                // The overlay is inset by one pixel at the top left so the box outline stays
                // visible.
                Rectangle oGrayRec = oCheckRect;
                oGrayRec.X += 1;
                oGrayRec.Y += 1;
                oGrayRec.Width -= 1;
                oGrayRec.Height -= 1;
                g.FillRectangle(Brushes.LightGray, oGrayRec);                
            }

            if (bLocked)
            {
                Size locksize = FormsUtil.ImageScalingSizeTiny;
                Int32 width = locksize.Width;
                Int32 height = locksize.Height;
                // The lock icon uses the tiny image size and is aligned to the bottom-left corner
                // of the check rectangle.
                g.DrawImage((Image)BBTheme.Theme.Images.LayerLock, new Rectangle(oCheckRect.X, oCheckRect.Y + oCheckRect.Height - height, width, height));
            }

         

            // The text starts after the checkbox, the buffer and the column shift, measured from
            // the already shifted cell.
            Rectangle oItemRect = new Rectangle(pRectangle.X + CHECKBOX_SIZE + CHECKBOX_BUFFER + iTranslation, pRectangle.Y, pRectangle.Width - CHECKBOX_SIZE - CHECKBOX_BUFFER - iTranslation, pRectangle.Height);

            Color TextColor = (Color)pForeColor;
            // Only inactive OCOrder rows without a check-mark column get gray text.
            if (!m_bActive && !m_bHasCheckMark && m_oAnnotation == null)
            {
                TextColor = SystemColors.GrayText;
            }
            DrawingUtil.DrawText(g, m_oParent.Font, Text, oItemRect, TextColor, true, !m_oParent.IsStandardHeight);

            #region Draw Markup


            // Draw an OCG in markup mode.
            OCGroup oOCGroup = m_oOCOrder?.OCGroup;
            // The markup indicator appears only on an OCOrder row whose group is the document's
            // active group. It is right-aligned with a scaled 4-pixel margin.
            if (oOCGroup != null && oOCGroup.OCProperties.Document.ActiveOCGroup == oOCGroup)
            {
                Image oImageMarkup = BBTheme.Theme.Images.LayerMarkup;
                Size oSizeMarkup = FormsUtil.ImageScalingSize;
                Int32 iWidthMarkup = oSizeMarkup.Width;
                Int32 iHeightMarkup = oSizeMarkup.Height;

                //Markup mode indicator.
                g.DrawImage(oImageMarkup, new Rectangle(pRectangle.X + pRectangle.Width - iWidthMarkup - FormsUtil.ScaleUIHiRes(4), pRectangle.Y + (pRectangle.Height - iHeightMarkup) / 2, iWidthMarkup, iHeightMarkup));
            }
            #endregion
        }

        #region TLSubItemCheckbox Members

        public override Boolean CheckAllowSelection(Point pPoint)
        {
            return base.CheckAllowSelection(pPoint);
        }

        #endregion

        #region ObjectStore.ITextable Members

        public override String ToString()
        {
            return Text;
        }

        #endregion

        #region Keyboard Navigation

        public override Int32 GetPreferredWidth()
        {
            // Text is measured against the row's current width; the result leaves out the
            // check-mark column and the column shift.
            Size PreferredSize = DrawingUtil.MeasureText(m_oParent.Font, Text, this.Width, TextFormatFlags.Default);

            return CHECKBOX_SIZE + CHECKBOX_BUFFER + PreferredSize.Width;
        }
        #endregion

        #endregion Methods

        #region Equatable

        public override Boolean Equals(Object obj)
        {
            TLSubItemLayer oSubItem = obj as TLSubItemLayer;
            if (oSubItem == null)
            {
                return false;
            }

            // Rows compare equal by group, and two rows without a group compare equal too.
            if (oSubItem.OCGroup != null && m_oIOCGroup != null)
            {
                return oSubItem.OCGroup.Equals(m_oIOCGroup);
            }
            else if (oSubItem.OCGroup == null && m_oIOCGroup == null)
            {
                return true;
            }

            return false;
        }

        public override Int32 GetHashCode()
        {
            // Uses the same group as Equals; rows without an OCGroup all hash to 0.
            return OCGroup == null ? 0 : OCGroup.GetHashCode();
        }

        #endregion Equatable

        /// <summary>
        /// The check state is not copied; the constructor takes it again from the group.
        /// </summary>
        public override ATLSubItem Clone()
        {
            TLSubItemLayer oClone = null;

            if (m_oAnnotation != null)
            {
                // Rebuilds from the same source as the original, with the read-only state it was
                // asked for; the lock state is added again from the layer.
                oClone = new TLSubItemLayer(m_oAnnotation, m_bHasCheckMark, m_bRequestedReadOnly, m_iRowHeight);
            }
            else
            {
                // The read-only state passed here is again the requested one; the constructor adds
                // the group's lock.
                oClone = new TLSubItemLayer(m_oOCOrder, m_bHasCheckMark, m_bRequestedReadOnly, m_iRowHeight);
            }
            oClone.m_oTLView = m_oTLView;
            // The clone belongs to no node until it is attached again.
            oClone.m_oParent = null;
            oClone.m_oLocation = m_oLocation;
            oClone.m_iWidth = m_iWidth;
            oClone.m_oColumn = m_oColumn;
            return oClone;
        }

        /// <summary>
        /// True draws the check-mark image, false the dot image, when a check mark is shown.
        /// </summary>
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

        /// <summary>
        /// The explicit interface members return the base subitem's location, rectangle and width.
        /// </summary>
        Point ITLSubItemLayer.Location
        {
            get
            {
                return Location;
            }
        }

        Rectangle ITLSubItemLayer.Rectangle
        {
            get
            {
                return Rectangle;
            }
        }

        Int32 ITLSubItemLayer.Width
        {
            get
            {
                return Width;
            }
        }

        /// <summary>
        /// Pushes this row's check state into the group through its OCProperties. For annotation
        /// rows the group is refreshed first. Groups that are not OCGroup instances are left
        /// unchanged.
        /// </summary>
        internal void UpdateOptionalContent()
        {
            if (m_oAnnotation != null)
            {
                m_oIOCGroup = m_oAnnotation.GetOptionalContentGroup();
            }
            if (m_oIOCGroup is OCGroup)
            {
                (m_oIOCGroup as OCGroup).OCProperties.SetOCGroupState((m_oIOCGroup as OCGroup), m_bChecked);
            }
        }
    }
}
