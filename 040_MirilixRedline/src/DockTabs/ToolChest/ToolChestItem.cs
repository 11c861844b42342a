/*
 * Holds one tool chest entry: a copy item of one or more annotations, its display mode, its layout
 * rectangles and a cached preview bitmap. The item is built either from a copy item and a name or
 * from an XML node, and is written back with ToXmlTextWriter. Once the parent row assigns a
 * rectangle through SetRectangle, CreateObject renders the preview into the cached bitmap, and
 * Render or RenderMove paint that bitmap inside a slightly larger frame. Changes made through
 * DisplayMode, DeleteInternal or SetDirty mark the parent row's view dirty, and only while that
 * view is active.
 */
using System;
using System.Drawing;
using System.Xml;

using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Util;

using DradeZa.Color;
using DradeZa.Exceptions;
using DradeZa.Annotations;
using DradeZa.Annotations.RenderingImpl;
using DradeZa.Basic.Exceptions;
using DradeZa.Measurement;
using DradeZa.Exceptions.Basic;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

using Mirilix.Redline.View.Input;

namespace Mirilix.Redline.DockTabs.ToolChest
{
	/// <summary>
	/// Stores a list of annotations and its corresponding display name
	/// </summary>
	internal class ToolChestItem
	{
		private Redline myRedline;
		private ToolChestRow myParentRow;
		private ToolChestItemDisplayMode myDisplayMode;
		private Rectangle myExtRectangle;
		private Rectangle myRectangle;
		private bool isHighlighted;
		private BBCopyItem myCopyItem;
		/// <summary>
		/// A value of 0 means no number; Render draws the number badge only when it is positive.
		/// </summary>
		private int myItemNumber;

		#region Display Objects for performance enhancement

		/// <summary>
		/// The cached preview is kept between paints, and Refresh disposes it and draws it again.
		/// </summary>
		private Bitmap myImage;
		private APDFGraphics myGraphics;

		#endregion

		/// <summary>
		/// Returns null when the node cannot be parsed; the error has already been reported by the
		/// instance overload.
		/// </summary>
		internal static ToolChestItem FromXmlNode(Redline pRedline, XmlNode node)
		{
			ToolChestItem o = new ToolChestItem(pRedline);
			return o.FromXmlNode(node) ? o : null;
		}

		internal ToolChestItem(Redline pRedline, BBCopyItem pCopyItem, string pName)
		{
			myRedline = pRedline;
			myParentRow = null;
			myRectangle = Rectangle.Empty;
			myExtRectangle = Rectangle.Empty;
			isHighlighted = false;
			myDisplayMode = ToolChestItemDisplayMode.drawing;
			myCopyItem = pCopyItem;
			myCopyItem.Name = pName;
			myItemNumber = 0;

			// Run after the copy item is set, as in FromXmlNode, so that every loaded or newly
			// built item has its redaction annotations activated.
			RedactMe();
		}

		/// <summary>
		/// Leaves the copy item null and the display mode at its default until FromXmlNode fills
		/// them in.
		/// </summary>
		private ToolChestItem(Redline pRedline)
		{
			myItemNumber = 0;
			myRedline = pRedline;
			myParentRow = null;
			myRectangle = Rectangle.Empty;
			myExtRectangle = Rectangle.Empty;
			isHighlighted = false;

			myCopyItem = null;
		}

		public void SetRedline(Redline pRedline)
		{
			myRedline = pRedline;
		}

		public void SetItemNumber(int pNum)
		{
			myItemNumber = pNum;
		}

		public bool IsNumber(int pNum)
		{
			return pNum == myItemNumber;
		}

		public bool IsGroup
		{
			// A copy item that holds more than one annotation item counts as a group.
			get { return (myCopyItem != null && myCopyItem.CopyItemItems.Count > 1); }
		}

        public bool SupportsToggleMode
        {
            get
            {
                // Toggle mode is offered only for a single annotation that is neither a stamp nor
                // a count measure.
                if (IsGroup) return false;
                if (myCopyItem != null && myCopyItem.CopyItemItems.Count > 0)
                {
                    if (myCopyItem.CopyItemItems[0].Annotation is AnnotationBRXStamp ||
                        myCopyItem.CopyItemItems[0].Annotation is AnnotationMeasureCount)
                        return false;
                    return true;
                }
                return false;
            }
        }

		#region Private Methods

		internal bool FromXmlNode(XmlNode node)
		{
			try
			{
				// Reads the text of the "Mode" child that ToXmlTextWriter writes; a missing node
				// or an unknown enum name throws and lands in the catch.
				myDisplayMode = (ToolChestItemDisplayMode)Enum.Parse(typeof(ToolChestItemDisplayMode), node.SelectSingleNode("Mode").FirstChild.Value);
				myCopyItem = new BBCopyItem(myRedline, node);

				RedactMe();
				return true;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				return false;
			}
		}

		private void RedactMe()
		{
			if (myCopyItem != null)
			{
				// ensure that the redaction is blocked
				foreach (Annotation pAnnot in myCopyItem.Annotations)
				{
					if (pAnnot is AnnotationRedact)
						pAnnot.Activate();
				}
			}

		}
		#endregion

		#region Internal Methods

		internal void ToXmlTextWriter(XmlTextWriter writer)
		{
			myCopyItem.SaveCopyItem(myRedline, writer);

			writer.WriteElementString("Mode", myDisplayMode.ToString());
		}

		internal void SetParentRow(ToolChestRow pParentRow)
		{
			myParentRow = pParentRow;
		}

		internal ToolChestView MyToolChestView
		{
			get { return myParentRow.MyView; }
		}

		internal ToolChestRow MyParentRow
		{
			get { return myParentRow; }
		}

		internal bool Editable
		{
			set { myCopyItem.Editable = value; }
		}

		#endregion

		#region Public Properties/Methods

		public ToolChestItemDisplayMode DisplayMode
		{
			get
			{
				return myDisplayMode;
			}
			set
			{
				// Changes are ignored while the item sits in a row whose view is not active, and
				// setting the same mode again does nothing.
				if (myParentRow != null && !MyToolChestView.IsActive)
					return;

				if (myDisplayMode != value)
				{
					myDisplayMode = value;
					Refresh(false);
					SetDirty();
				}
			}
		}

		public BBCopyItem CopyItem
		{
			get { return myCopyItem; }
		}

		public Annotation PrimaryAnnotation
		{
			get { return myCopyItem.PrimaryAnnotation; }
		}

		public System.Collections.Generic.List<Annotation> Annotations
		{
			get { return myCopyItem.Annotations; }
		}

		public string Name
		{
			get { return myCopyItem.Name; }
		}

		public Point Location
		{
			get { return myRectangle.Location; }
		}

		public Size Size
		{
			get { return myRectangle.Size; }
		}

		public void Refresh(bool pRefreshParent)
		{
			if (myGraphics != null)
				myGraphics.Dispose();
			// Both caches are set to null so that CreateObject sees no image and builds a new one.
			myGraphics = null;
			if (myImage != null)
				myImage.Dispose();
			myImage = null;

			CreateObject(myRectangle);

			if (pRefreshParent && myParentRow != null)
				myParentRow.RefreshIndicator(this);
		}

		internal void CreateObject(Rectangle pRect)
		{
			CreateObject(pRect, ref myImage, ref myGraphics);
		}

		internal void CreateObject(Rectangle pRect, ref Bitmap refImage, ref APDFGraphics refGraphics)
		{
			try
			{
				if (pRect.IsEmpty)
					return;

				// A cached image is rebuilt only when none exists or its size does not match the
				// rectangle; an empty rectangle never produces an image.
				if (refImage == null || (refImage.Width != pRect.Width && refImage.Height != pRect.Height))
				{
					if (refImage != null)
						refImage.Dispose();
					if (refGraphics != null)
						refGraphics.Dispose();

					if (myDisplayMode == ToolChestItemDisplayMode.properties)
					{
						// In properties mode the bitmap takes the full rectangle, the annotation's
						// image is centred at the top and the properties text fills the space
						// below it.
						refImage = new Bitmap(pRect.Width, pRect.Height);
						refGraphics = APDFGraphics.FromImage(refImage, APDFGraphicsType.OpenGL);

						// Create a display image
						Image displayImage = myRedline.GetAnnotationImage(PrimaryAnnotation);
						// With no annotation image the bitmap stays blank.
						if (displayImage != null)
						{
							// size the properties smaller if the displayimage is big
							Rectangle textRect = new Rectangle(0, displayImage.Height, pRect.Width, pRect.Height - displayImage.Height);
							PrimaryAnnotation.DrawProperties(refGraphics, textRect);
							refGraphics.DrawImage(displayImage, (pRect.Width - displayImage.Width) / 2, 0f, displayImage.Width, displayImage.Height);
						}
					}
					else
					{
						RectangleF bbox = myCopyItem.BBox;
						float w = bbox.Width;
						float h = bbox.Height;
						// Zero extents are replaced with 1 so that the scale divisions below
						// cannot divide by zero.
						if (w == 0) w = 1;
						if (h == 0) h = 1;

						float scaleX = pRect.Width / w;
						float scaleY = pRect.Height / h;
						// The smaller factor keeps the whole box visible. For example, a 200x100
						// box in a 50x50 rectangle gives scaleX 0.25 and scaleY 0.5, so the scale
						// is 0.25 and the bitmap is 50x25.
						float scale = (scaleX > scaleY) ? scaleY : scaleX;
						float wNew = w * scale;
						float hNew = h * scale;

						refImage = new Bitmap((int)Math.Ceiling(wNew), (int)Math.Ceiling(hNew));
						refGraphics = APDFGraphics.FromImage(refImage, APDFGraphicsType.OpenGL);
						refGraphics.ResetClip();
						// The negative y scale flips the y axis, and the translation shifts by the
						// box origin and its height so that the box lands inside the bitmap.
						refGraphics.ScaleTransform(scale, -scale);
						refGraphics.TranslateTransform(-bbox.X, -h - bbox.Y);
						myCopyItem.DrawAnnotations(refGraphics, scale, Redline.BaseScaleX);
					}
				}
			}
			catch (System.Exception ex)
			{
				pRect = Rectangle.Empty;
				PDFUtil.Report.Err(ex);
			}
		}

		internal void Render(Graphics pGraphics)
		{
			if (!myExtRectangle.IsEmpty)
			{
				if (myImage != null)
				{
					pGraphics.FillRectangle(isHighlighted ? Brushes.White : Brushes.LightGray, myExtRectangle);
					pGraphics.DrawRectangle(isHighlighted ? Pens.Blue : Pens.DarkGray, myExtRectangle);
					// The preview is centred in the inner rectangle, and the frame uses the
					// extended rectangle around it.
					pGraphics.DrawImage(myImage, myRectangle.X + (myRectangle.Width - myImage.Width) / 2, myRectangle.Y + (myRectangle.Height - myImage.Height) / 2);
				}
				else
				{
					// When there is no preview, a placeholder frame is drawn instead.
					pGraphics.FillRectangle(Brushes.AliceBlue, myExtRectangle);
					pGraphics.DrawRectangle(isHighlighted ? Pens.Blue : Pens.DarkGreen, myExtRectangle);
				}

                if (myItemNumber > 0)
                {
                    string s = myItemNumber.ToString();

                    pGraphics.FillRectangle(DockTabToolChest.ysBackColor, myExtRectangle.Right - DockTabToolChest.ys, myExtRectangle.Top, DockTabToolChest.ys, DockTabToolChest.ys);
                    // A number with two or more digits moves the text start 1.2 badge widths left
                    // of the right edge instead of 0.9, to make room for the extra digits.
                    float factor = s.Length > 1 ? 1.2f: 0.9f;
                    DrawingUtil.DrawText(pGraphics, DockTabToolChest.DefaultFont, s, new Point((int)(myExtRectangle.Right - DockTabToolChest.ys * factor), myExtRectangle.Top), Color.Black);
                }
			}
		}

		internal void RenderMove(Graphics pGraphics, Point start, Point end)
		{
			if (!myExtRectangle.IsEmpty)
			{
				Rectangle r = myExtRectangle;
				// The frame is shifted by the drag offset start minus end. For example, a frame at
				// (100,50) dragged from end (120,60) to start (130,90) is drawn at (110,80).
				r.Location = new Point(start.X + (myExtRectangle.X - end.X), start.Y + (myExtRectangle.Y - end.Y));
				if (myImage != null)
				{
					pGraphics.FillRectangle(isHighlighted ? Brushes.White : Brushes.LightGray, r);
					pGraphics.DrawRectangle(isHighlighted ? Pens.Blue : Pens.DarkGray, r);
					// The preview keeps the same offset inside the moved frame that it has inside
					// the extended rectangle in Render.
					pGraphics.DrawImage(myImage, r.X + myRectangle.X - myExtRectangle.X + (myRectangle.Width - myImage.Width)/2,
												 r.Y + myRectangle.Y - myExtRectangle.Y + (myRectangle.Height - myImage.Height)/2);
				}
				else
				{
					pGraphics.FillRectangle(Brushes.AliceBlue, r);
					pGraphics.DrawRectangle(isHighlighted ? Pens.Blue : Pens.DarkGreen, r);
				}
			}
		}

		internal void SetRectangle(Rectangle pRect)
		{
			myRectangle = pRect;
			// The extended rectangle adds a 2-pixel margin on every side, so (10,10,40,30) becomes
			// (8,8,44,34); hit testing and highlighting use this larger area.
			myExtRectangle = new Rectangle(pRect.X - 2, pRect.Y - 2, pRect.Width + 4, pRect.Height + 4);

			CreateObject(pRect);
		}

		internal bool Contains(Point point)
		{
			return myExtRectangle.Contains(point);
		}

		internal bool Highlight(int index)
		{
			// Setting the highlight clears it on every item whose number does not match, so
			// calling this on all items leaves at most the matching ones lit.
			isHighlighted = (index == myItemNumber);
			return isHighlighted;
		}

		internal bool Highlight(Point point)
		{
			isHighlighted = myExtRectangle.Contains(point);
			return isHighlighted;
		}

		internal void Delete()
		{
			// The item is removed from its row first, then the redactions panel is checked for
			// annotations that only this item used, and only then is the copy item deleted.
			if (myParentRow != null)
				myParentRow.DeleteToolChestItem(this);

			if (myCopyItem != null)
			{
				DockTabToolChest tabTool = myRedline.DockContainer.FindDockTab(typeof(DockTabToolChest)) as DockTabToolChest;
				if (tabTool != null)
                    tabTool.CheckRedactionsPanelForNoLongerUsedAnnotations(myCopyItem.Annotations, false);

				myCopyItem.Delete();
			}
		}

		internal void DeleteInternal()
		{
			// Runs only for an item in an active view, and marks that view dirty before deleting.
			if (myParentRow != null && myParentRow.MyView.IsActive)
			{
                myParentRow.MyView.SetDirty();
				Delete();
			}
		}

		internal ToolChestItem Clone()
		{
			BBCopyItem copyItem = myCopyItem.Clone();

			// The constructor sets drawing mode, and the initializer then overwrites it with this
			// item's mode; the clone's copy item is also given this item's name.
			return new ToolChestItem(myRedline, copyItem, myCopyItem.Name)
			{
				myDisplayMode = myDisplayMode
			};
		}

		internal bool SyncWith(ToolChestItem item)
		{
			return myCopyItem.SyncWith(item.CopyItem);
		}

        internal void HashCopyItemItems(System.Collections.Generic.Dictionary<String, DockTabToolChest.ToolChestLookupItem> dict, params String[] uids)
        {
            int count = myCopyItem.CopyItemItems.Count;
            // Each uid is paired with the copy item item at the same index; when the counts differ
            // nothing is added, and existing keys are overwritten.
            if (count == uids.Length)
            {
                for (int i = 0; i < count; i++)
                {
                    BBCopyItemItem item = myCopyItem.CopyItemItems[i];
                    dict[uids[i]] = new DockTabToolChest.ToolChestLookupItem(this, item);
                }
            }
        }


        internal void HashBasedOnAnnotation(System.Collections.Generic.Dictionary<String, DockTabToolChest.ToolChestLookupItem> dict)
        {
            foreach (BBCopyItemItem item in myCopyItem.CopyItemItems)
            {
                // Keys are the annotations' NameID values, so a later item with the same NameID
                // replaces an earlier entry.
                dict[item.Annotation.NameID] = new DockTabToolChest.ToolChestLookupItem(this, item);
            }
        }

        internal void SetDirty()
        {
            // An item with no parent row has no view to mark dirty, so nothing happens.
            if (myParentRow != null)
                myParentRow.MyView.SetDirty();
        }
        #endregion
    }
}
