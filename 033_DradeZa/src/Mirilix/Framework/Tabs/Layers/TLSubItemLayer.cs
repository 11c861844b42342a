/*
 * Draws and manages one row of a layer tree list: a visibility checkbox shown as an eyeball, an
 * optional check-mark image, the group name, a lock overlay, an arrow for the document's active
 * group and drag-target indicator lines. A row is built either from an OCOrder, taking its group
 * directly, or from an Annotation. For an annotation row, the optional content group is fetched
 * again before each text read, check-rect layout, paint and state change, so the row follows the
 * annotation. Read-only is the caller's request combined with the group's lock, recomputed
 * whenever Locked is read. RunChangeOn pushes the row's check state to the group.
 */
namespace Mirilix.Framework.Tabs.Layers
{
    using DradeZa.Annotations;
    using DradeZa.OptionalContent;
    using Mirilix.Properties;
    using Mirilix.Utilities.GUI.Support;
    using Mirilix.Utilities.GUI.Support.ColorUtil;
    using Mirilix.Utilities.GUI.TreeListView;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class TLSubItemLayer : TLSubItemCheckbox, ITLSubItemLayer
    {
        /// <summary>
        /// Set only by the annotation constructor; when non-null it is the source of m_oItem.
        /// </summary>
        private Annotation m_oAnnotation;
        private OCOrder m_oOCOrder;
        /// <summary>
        /// The group this row shows; null when the order or annotation has none, in which case
        /// DoPaint draws nothing and GetCheckRect returns a zero-size rectangle.
        /// </summary>
        private IOCGroup m_oItem;
        private bool m_bActive;
        private bool m_bEnabled;
        private int m_iRowHeight;
        /// <summary>
        /// Whether the check-mark image is drawn; DoPaint draws it only when m_bHasCheckMarkEntry
        /// also reserves room for it.
        /// </summary>
        private bool m_bCheckMarkOn;
        /// <summary>
        /// Chooses the check-mark image when true and the marker dot when false.
        /// </summary>
        private bool single_line_list = true;
        private static readonly Image lockImage = Mirilix.Properties.Resources.lock_12x12;
        private static readonly Image lockVisibilityImage = Mirilix.Properties.Resources.lock_visibility_12x12;
        private static readonly Image eyeballImage = Mirilix.Properties.Resources.eyeball_12x12;
        private static readonly Image eyeballGrayImage = Mirilix.Properties.Resources.eyeball_gray_12x12;
        private static readonly Image checkmarkImage = Mirilix.Properties.Resources.checkmark;
        private static readonly Image markerImage = Mirilix.Properties.Resources.orange_dot;
        private bool m_bHasCheckMarkEntry;
        /// <summary>
        /// The caller's read-only request, kept so Locked and Clone can rebuild m_bReadOnly from it
        /// and the current lock.
        /// </summary>
        private bool m_bRequestedReadOnly;
        /// <summary>
        /// Gap between checkbox and text, and also the left offset used when the row is not in the
        /// first column; scaled once when the type loads.
        /// </summary>
        private static readonly int TEXT_X_OFFSET = 4.ScaleUIHiRes();
        /// <summary>
        /// Selects which drop indicator PostPaint draws; None draws nothing.
        /// </summary>
        private LayerDragTargetEnum mDragTarget;

        /// <summary>
        /// A null order gives an unchecked row with no group. Otherwise the initial check state
        /// comes from the group's On value, and the row is read-only when requested or when the
        /// group is a locked OCGroup.
        /// </summary>
        public TLSubItemLayer(OCOrder pOCOrder, bool pHasCheckMark, bool pReadOnly, int pRowHeight) : base((pOCOrder != null) ? pOCOrder.OCGroup.On : false)
        {
            this.m_oOCOrder = pOCOrder;
            this.m_oAnnotation = null;
            this.m_bRequestedReadOnly = pReadOnly;
            this.m_oItem = (pOCOrder != null) ? pOCOrder.OCGroup : null;
            this.single_line_list = true;
            this.m_iRowHeight = pRowHeight;
            this.m_bHasCheckMarkEntry = pHasCheckMark;
            this.mDragTarget = LayerDragTargetEnum.None;
            if (this.m_oItem is OCGroup)
            {
                this.m_bReadOnly = pReadOnly || (this.m_oItem as OCGroup).Locked;
            }
            else
            {
                this.m_bReadOnly = pReadOnly;
            }
            this.m_bActive = false;
            this.Enabled = true;
        }

        /// <summary>
        /// The check state starts false and is taken from the annotation's group only when it has
        /// one; a null annotation leaves the row without a group.
        /// </summary>
        public TLSubItemLayer(Annotation pAnnotation, bool pHasCheckMark, bool pReadOnly, int pRowHeight) : base(false)
        {
            this.mDragTarget = LayerDragTargetEnum.None;
            this.m_oAnnotation = pAnnotation;
            this.m_oOCOrder = null;
            this.m_bRequestedReadOnly = pReadOnly;
            if (this.m_oAnnotation != null)
            {
                this.m_oItem = this.m_oAnnotation.GetOptionalContentGroup();
                if (this.m_oItem != null)
                {
                    this.m_bChecked = this.m_oItem.On;
                }
            }
            if (this.m_oItem is OCGroup)
            {
                this.m_bReadOnly = pReadOnly || (this.m_oItem as OCGroup).Locked;
            }
            else
            {
                this.m_bReadOnly = pReadOnly;
            }
            this.single_line_list = true;
            this.m_iRowHeight = pRowHeight;
            this.m_bHasCheckMarkEntry = pHasCheckMark;
            this.m_bActive = false;
            this.Enabled = true;
        }

        /// <summary>
        /// Reads the annotation's group afresh, so the text follows a change of group; a row
        /// without a group shows empty text.
        /// </summary>
        public string Text
        {
            get
            {
                if (this.m_oAnnotation != null)
                {
                    this.m_oItem = this.m_oAnnotation.GetOptionalContentGroup();
                }
                if (this.m_oItem == null)
                {
                    return string.Empty;
                }
                return this.m_oItem.ToString();
            }
        }

        public bool Locked
        {
            get
            {
                if (this.m_oItem is OCGroup)
                {
                    // Reading this property also updates m_bReadOnly to match the group's current
                    // lock state, so a lock added after construction makes the row read-only here;
                    // a row built read-only stays so.
                    bool bLocked = (this.m_oItem as OCGroup).Locked;
                    this.m_bReadOnly = this.m_bRequestedReadOnly || bLocked;
                    return bLocked;
                }
                // Items that are not an OCGroup are never locked, and reading this leaves
                // m_bReadOnly as it is.
                return false;
            }
        }

        public LayerDragTargetEnum DragTarget
        {
            get
            {
                return this.mDragTarget;
            }
            set
            {
                this.mDragTarget = value;
            }
        }

        public OCGroup OCGroup
        {
            get
            {
                return (this.m_oItem as OCGroup);
            }
        }

        public OCOrder OCOrder
        {
            get
            {
                return this.m_oOCOrder;
            }
        }

        public bool CheckMark
        {
            get
            {
                return this.m_bCheckMarkOn;
            }
            set
            {
                this.m_bCheckMarkOn = value;
            }
        }

        /// <summary>
        /// A positive row height from the constructor overrides the base height; zero or less keeps
        /// the base value.
        /// </summary>
        public override int Height
        {
            get
            {
                if (this.m_iRowHeight > 0)
                {
                    return this.m_iRowHeight;
                }
                return base.Height;
            }
        }

        public bool Enabled
        {
            get
            {
                return this.m_bEnabled;
            }
            set
            {
                this.m_bEnabled = value;
            }
        }

        /// <summary>
        /// A disabled row shows the gray eyeball.
        /// </summary>
        protected override Image CheckImage
        {
            get
            {
                if (!this.m_bEnabled)
                {
                    return eyeballGrayImage;
                }
                return eyeballImage;
            }
        }

        protected override bool ClipWhenDrawing
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Disabled rows ignore mouse presses, so the base handling never sees them.
        /// </summary>
        protected override void MouseDown(MouseEventArgs e)
        {
            if (this.m_bEnabled)
            {
                base.MouseDown(e);
            }
        }

        public bool Active
        {
            get
            {
                return this.m_bActive;
            }
            set
            {
                this.m_bActive = value;
            }
        }

        /// <summary>
        /// Equals the space before the text in DoPaint when the row is in the first column and has
        /// no check-mark entry.
        /// </summary>
        public int TextOffset
        {
            get
            {
                return (TLSubItemCheckbox.CHECKBOX_SIZE + TEXT_X_OFFSET);
            }
        }

        public Rectangle CheckRectangle
        {
            get
            {
                return this.GetCheckRect(base.Rectangle);
            }
        }

        /// <summary>
        /// The box sits TEXT_X_OFFSET in, or at the row's left edge in the first column or when
        /// there is no column, and one image width further right when a check-mark entry is
        /// present. It is centered vertically: for example, a 20 pixel row and a 12 pixel box give
        /// an offset of 4. With no group, a zero-size rectangle is returned at that spot.
        /// </summary>
        protected override Rectangle GetCheckRect(Rectangle pRectangle)
        {
            if (this.m_oAnnotation != null)
            {
                this.m_oItem = this.m_oAnnotation.GetOptionalContentGroup();
            }
            int x = TEXT_X_OFFSET;
            if ((base.Column == null) || (base.Column.X == 0))
            {
                x = 0;
            }
            if (this.m_oItem != null)
            {
                if (this.m_bHasCheckMarkEntry)
                {
                    int num2 = x + pRectangle.X;
                    Size imageScalingSize = FormsUtil.ImageScalingSize;
                    return new Rectangle((num2 + imageScalingSize.Width), pRectangle.Y + ((pRectangle.Height - TLSubItemCheckbox.CHECKBOX_SIZE) / 2), TLSubItemCheckbox.CHECKBOX_SIZE, TLSubItemCheckbox.CHECKBOX_SIZE);
                }
                return new Rectangle((x + pRectangle.X), pRectangle.Y + ((pRectangle.Height - TLSubItemCheckbox.CHECKBOX_SIZE) / 2), TLSubItemCheckbox.CHECKBOX_SIZE, TLSubItemCheckbox.CHECKBOX_SIZE);
            }
            return new Rectangle((x + pRectangle.X), pRectangle.Y + ((pRectangle.Height - TLSubItemCheckbox.CHECKBOX_SIZE) / 2), 0, 0);
        }

        /// <summary>
        /// Draws the drop indicator after the row. Child draws a dotted line under this row,
        /// indented by the standard text height; Sibling draws it under the parent and all its
        /// children; Phantom draws it 2 pixels below the row top. Each line gets a north-pointing
        /// triangle of size 4 at its left end. m_oParent is read for every drag target, None
        /// included, so the row needs a parent when painted.
        /// </summary>
        public override void PostPaint(Graphics g)
        {
            Rectangle rectangle = base.m_oParent.RectangleWithChildern;
            Rectangle rectangle2 = this.Rectangle;
            int y = rectangle2.Y + rectangle2.Height;
            // Bottom edge for a sibling drop: the row's own bottom when the parent is collapsed,
            // otherwise the bottom of the parent's area including its children.
            int num2 = base.m_oParent.Collapsed ? y : (rectangle.Y + rectangle.Height);
            switch (this.mDragTarget)
            {
                case LayerDragTargetEnum.Child:
                    using (Pen pen2 = new Pen(Color.Black, 1f))
                    {
                        pen2.DashStyle = DashStyle.Dot;
                        g.DrawLine(pen2, rectangle2.X + base.m_oTLView.StandardTextHeight, y, rectangle2.X + rectangle2.Width, y);
                    }
                    DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.North, new Point(rectangle2.X + base.m_oTLView.StandardTextHeight, y), 4);
                    break;

                case LayerDragTargetEnum.Sibling:
                    using (Pen pen3 = new Pen(Color.Black, 1f))
                    {
                        pen3.DashStyle = DashStyle.Dot;
                        g.DrawLine(pen3, rectangle2.X, num2, rectangle2.X + rectangle2.Width, num2);
                    }
                    DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.North, new Point(rectangle2.X, num2), 4);
                    break;

                case LayerDragTargetEnum.Phantom:
                    using (Pen pen = new Pen(Color.Black, 1f))
                    {
                        pen.DashStyle = DashStyle.Dot;
                        g.DrawLine(pen, rectangle2.X, rectangle2.Y + 2, rectangle2.X + rectangle2.Width, rectangle2.Y + 2);
                    }
                    DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.North, new Point(rectangle2.X, rectangle2.Y + 2), 4);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Refreshes the group and check state from the annotation, then draws nothing at all when
        /// there is no group.
        /// </summary>
        protected override void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pChecked)
        {
            if (this.m_oAnnotation != null)
            {
                this.m_oItem = this.m_oAnnotation.GetOptionalContentGroup();
                if (this.m_oItem != null)
                {
                    this.m_bChecked = this.m_oItem.On;
                }
            }
            if (this.m_oItem == null)
            {
                return;
            }
            // Reading Locked also updates m_bReadOnly; a locked group is painted unchecked by the
            // base and marked with a lock image instead.
            bool flag = this.Locked;
            bool pChecked2 = this.m_bChecked && !flag;
            // Taken before pRectangle is shifted below; GetCheckRect already adds the check-mark
            // width itself.
            Rectangle rectangle = this.GetCheckRect(pRectangle);
            base.DoPaint(g, pRectangle, pForeColor, pActive, pChecked2);
            int num2 = TEXT_X_OFFSET;
            if ((base.Column == null) || (base.Column.X == 0))
            {
                num2 = 0;
            }
            Size emptySize = Size.Empty;
            // Reserves one scaled image width plus the column offset on the left for the
            // check-mark image; the text rectangle further down is built from these shifted
            // bounds.
            if (this.m_bHasCheckMarkEntry)
            {
                emptySize = FormsUtil.ImageScalingSize;
                pRectangle.X += emptySize.Width + num2;
                pRectangle.Width -= emptySize.Width + num2;
            }
            if (this.m_bHasCheckMarkEntry && this.m_bCheckMarkOn)
            {
                if (this.single_line_list)
                {
                    // The image's x position is a fixed scaled 22 pixels rather than relative to
                    // pRectangle; it is centered vertically in the row.
                    g.DrawImage(checkmarkImage, new Rectangle(22.ScaleUIHiRes(), pRectangle.Y + ((pRectangle.Height - emptySize.Height) / 2), emptySize.Width, emptySize.Height));
                }
                else
                {
                    g.DrawImage(markerImage, new Rectangle(22.ScaleUIHiRes(), pRectangle.Y + ((pRectangle.Height - emptySize.Height) / 2), emptySize.Width, emptySize.Height));
                }
            }
            // Grays the inside of the box, inset by one pixel, for a disabled row that is neither
            // checked nor locked.
            if ((!this.m_bEnabled && (!this.m_bChecked && !flag)))
            {
                Rectangle rect = rectangle;
                rect.X++;
                rect.Y++;
                rect.Width--;
                rect.Height--;
                g.FillRectangle(Brushes.LightGray, rect);
            }
            if (flag)
            {
                // A checked locked group gets the lock-with-visibility image and an unchecked one
                // the plain lock, drawn at tiny size and aligned to the box's left and bottom
                // edges.
                Image image = this.m_bChecked ? lockVisibilityImage : lockImage;
                Size smallScalingSize = FormsUtil.ImageScalingSizeTiny;
                int width = smallScalingSize.Width;
                int height = smallScalingSize.Height;
                g.DrawImage(image, new Rectangle(rectangle.X, rectangle.Y + (rectangle.Height - height), width, height));
            }
            Rectangle rectangle2 = new Rectangle((((pRectangle.X + TLSubItemCheckbox.CHECKBOX_SIZE) + TEXT_X_OFFSET) + num2), pRectangle.Y, ((pRectangle.Width - TLSubItemCheckbox.CHECKBOX_SIZE) - TEXT_X_OFFSET) - num2, pRectangle.Height);
            Color pColor = pForeColor;
            // Text is grayed only for inactive rows built from an order without a check-mark
            // entry; annotation rows and check-mark rows keep the given color.
            if (((!this.m_bActive && !this.m_bHasCheckMarkEntry) && (this.m_oAnnotation == null)))
            {
                pColor = SystemColors.GrayText;
            }
            DrawingUtil.DrawText(g, base.m_oParent.Font, this.Text, rectangle2, pColor, true, !base.m_oParent.IsStandardHeight);
            // Only rows built from an order can show the arrow, which marks the document's active
            // group at the right edge, 4 scaled pixels in.
            OCGroup ocGroup = (this.m_oOCOrder != null) ? this.m_oOCOrder.OCGroup : null;
            if (((ocGroup != null) && ReferenceEquals(ocGroup.OCProperties.Document.ActiveOCGroup, ocGroup)))
            {
                Image image2 = Annotation.GetImage(AnnotationTypeEnu.BBNavArrow);
                Size imageScalingSize = FormsUtil.ImageScalingSize;
                int num4 = imageScalingSize.Width;
                int num5 = imageScalingSize.Height;
                g.DrawImage(image2, new Rectangle((pRectangle.X + pRectangle.Width) - num4 - 4.ScaleUIHiRes(), pRectangle.Y + ((pRectangle.Height - num5) / 2), num4, num5));
            }
        }

        public override bool CheckAllowSelection(Point pPoint)
        {
            return base.CheckAllowSelection(pPoint);
        }

        public override string ToString()
        {
            return this.Text;
        }

        /// <summary>
        /// Counts only the checkbox, the gap and the text width; the check-mark image and column
        /// offset that DoPaint adds are not included.
        /// </summary>
        public override int GetPreferredWidth()
        {
            Size size = DrawingUtil.MeasureText(base.m_oParent.Font, this.Text, base.Width);
            return ((TLSubItemCheckbox.CHECKBOX_SIZE + TEXT_X_OFFSET) + size.Width);
        }

        /// <summary>
        /// Rows are equal when they refer to equal groups, or when both have none.
        /// </summary>
        public override bool Equals(object obj)
        {
            TLSubItemLayer layer = obj as TLSubItemLayer;
            if (layer == null)
            {
                return false;
            }
            if ((layer.OCGroup != null) && (this.m_oItem != null))
            {
                return layer.OCGroup.Equals(this.m_oItem);
            }
            if ((layer.OCGroup == null) && (this.m_oItem == null))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hashes the OCGroup that Equals compares, or returns 0 when there is none.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.OCGroup == null) ? 0 : this.OCGroup.GetHashCode();
        }

        /// <summary>
        /// Rebuilds the row from the same source, preferring the annotation, with the caller's
        /// original read-only request so the lock is read again. View, location, width and column
        /// are copied and the parent is cleared. Active, Enabled, CheckMark, CheckMarkSimple and
        /// DragTarget come from the constructor defaults.
        /// </summary>
        public override ATLSubItem Clone()
        {
            TLSubItemLayer layer = null;
            if (this.m_oAnnotation != null)
            {
                layer = new TLSubItemLayer(this.m_oAnnotation, this.m_bHasCheckMarkEntry, this.m_bRequestedReadOnly, this.m_iRowHeight);
            }
            else
            {
                layer = new TLSubItemLayer(this.m_oOCOrder, this.m_bHasCheckMarkEntry, this.m_bRequestedReadOnly, this.m_iRowHeight);
            }
            layer.m_oTLView = this.m_oTLView;
            layer.m_oParent = null;
            layer.m_oLocation = this.m_oLocation;
            layer.m_iWidth = base.m_iWidth;
            layer.m_oColumn = this.m_oColumn;
            return layer;
        }

        public bool CheckMarkSimple
        {
            get
            {
                return this.single_line_list;
            }
            set
            {
                this.single_line_list = value;
            }
        }

        /// <summary>
        /// Writes the row's check state into the group through its OCProperties; does nothing when
        /// the row has no OCGroup.
        /// </summary>
        internal void RunChangeOn()
        {
            if (this.m_oAnnotation != null)
            {
                this.m_oItem = this.m_oAnnotation.GetOptionalContentGroup();
            }
            if (this.m_oItem is OCGroup)
            {
                (this.m_oItem as OCGroup).OCProperties.SetOCGroupState(this.m_oItem as OCGroup, this.m_bChecked);
            }
        }

        /// <summary>
        /// These explicit interface members expose the base location, rectangle and width through
        /// ITLSubItemLayer.
        /// </summary>
        Point ITLSubItemLayer.Location
        {
            get
            {
                return base.Location;
            }
        }

        Rectangle ITLSubItemLayer.Rectangle
        {
            get
            {
                return base.Rectangle;
            }
        }

        int ITLSubItemLayer.Width
        {
            get
            {
                return base.Width;
            }
        }
    }
}
