/*
 * Draws one pending-change row in a tree list as three cells from left to right. These are a state
 * icon chosen from the item's State, a file icon looked up from its Name, and the name text cut
 * with an ellipsis. Height and Paint each create a font from the parent's font to measure and draw
 * the text. Hovering shows the item's CurrentURI as a tooltip on the owning view, and leaving
 * hides it again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Framework;
using DradeZa.Util;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Studio.Client.Projects.PendingChanges;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Resolution;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Tabs.Studio.Views.Services;

namespace Mirilix.Windows.Tabs.Studio.Views.Components
{
	using Redline = Mirilix.Framework.Redline;
	public class PendingChangesTLSubItem : ATLSubItem, IATLSubItemMouseHover, IATLSubItemMouseLeave
	{
		public PendingChangesTLSubItem(IPendingChangeItem pPendingChangeItem)
		{
			this.pendingChangeItem = pPendingChangeItem;
		}

		public IPendingChangeItem PendingChangeItem
		{
			get
			{
				return this.pendingChangeItem;
			}
			set
			{
				// Rejects null because StateIcon, FileIcon, Paint and MouseHover all dereference
				// the item without checks.
				if (value == null)
				{
					throw new InvalidOperationException();
				}
				this.pendingChangeItem = value;
			}
		}

		public Font Font
		{
			get
			{
				var fontStyle = FontStyle.Regular;
				// Creates a new Font on every read and the reader must dispose it. Height and Paint
				// both read this property.
				return new Font(m_oParent.Font, fontStyle);
			}
		}

		public Image StateIcon
		{
			get
			{
				var pendingChangeState = this.PendingChangeItem.State;
				if (pendingChangeState != PendingChangeState.UpToDate)
				{
					if (pendingChangeState == PendingChangeState.Modified)
					{
						return StudioIcons.EditOffline;
					}
					if (pendingChangeState == PendingChangeState.Conflict)
					{
						return StudioIcons.Conflict;
					}
					return StudioIcons.NullIcon;
				}
				return StudioIcons.CompliantEdit;
			}
		}

		public Image FileIcon
		{
			get
			{
				return StudioIcons.Find(this.PendingChangeItem.Name);
			}
		}

		public override int Height
		{
			get
			{
				int standardTextHeight;
				using (var font = this.Font)
				{
					standardTextHeight = DrawingUtil.GetStandardTextHeight(font);
				}
				var iconSmallSize = WinFactoryBase.ICONINATOR.IconSmallSize;
				// Takes the taller of the text and the small icon, plus 4 pixels of padding. For
				// example, a text height of 15 and an icon height of 16 give 20.
				return Math.Max(standardTextHeight, iconSmallSize.Height) + 4;
			}
		}

		public override void Paint(Graphics graphics, bool active)
		{
			try
			{
				RectangleF rowBounds = base.Rectangle;
				IRectangleBuilder stateCellBuilder = new RectangleBuilder();
				IRectangleBuilder fileCellBuilder = new RectangleBuilder();
				IRectangleBuilder textCellBuilder = new RectangleBuilder();
				// The state and file cells are squares with a side equal to the row height. The
				// text cell gets the row width minus both squares. For example, a 200 by 20 row
				// gives a state cell spanning 0 to 20 and a file cell spanning 20 to 40 from the
				// row's left edge. The text cell then spans 40 to 200, a width of 160.
				stateCellBuilder.ExtendRight(rowBounds.Height);
				stateCellBuilder.ExtendBottom(rowBounds.Height);
				fileCellBuilder.ExtendRight(rowBounds.Height);
				fileCellBuilder.ExtendBottom(rowBounds.Height);
				textCellBuilder.ExtendRight(rowBounds.Width);
				textCellBuilder.ExtendRight(-stateCellBuilder.Width);
				textCellBuilder.ExtendRight(-fileCellBuilder.Width);
				textCellBuilder.ExtendBottom(rowBounds.Height);
				// Each offset chains a cell to the previous cell's top-right corner, so the cells
				// sit side by side starting at the row's location.
				stateCellBuilder.Offset(rowBounds.Location);
				fileCellBuilder.Offset(stateCellBuilder.TopRight);
				textCellBuilder.Offset(fileCellBuilder.TopRight);
				RectangleF stateIconBounds = RectangleF.Empty;
				RectangleF fileIconBounds = RectangleF.Empty;
				RectangleF textBounds = RectangleF.Empty;
				ISizeFFactory sizeFFactory = new ScaledSizeFFactory(FormsUtil.ScreenDPI);
				// On high-DPI screens both icons use the DPI-scaled edge size. Otherwise the state
				// icon uses the unscaled ImageScalingSize while the file icon is still scaled.
				if (FormsUtil.IsHiRes)
				{
					stateIconBounds = stateCellBuilder.GetCenteredRectangleF(sizeFFactory.Create(FormsUtil.ImageScalingSizeEdge));
					fileIconBounds = fileCellBuilder.GetCenteredRectangleF(sizeFFactory.Create(FormsUtil.ImageScalingSizeEdge));
					textBounds = textCellBuilder.GetRectangleF();
				}
				else
				{
					stateIconBounds = stateCellBuilder.GetCenteredRectangleF(FormsUtil.ImageScalingSize);
					fileIconBounds = fileCellBuilder.GetCenteredRectangleF(sizeFFactory.Create(FormsUtil.ImageScalingSizeEdge));
					textBounds = textCellBuilder.GetRectangleF();
				}
				var textColor = m_oParent.GetTextColor(active);
				graphics.DrawImage(this.StateIcon, stateIconBounds);
				graphics.DrawImage(this.FileIcon, fileIconBounds);
				using (var font = this.Font)
				{
					// NoPrefix keeps an ampersand in a file name from being drawn as a mnemonic
					// underline.
					DrawingUtil.DrawText(graphics, font, this.PendingChangeItem.Name, System.Drawing.Rectangle.Round(textBounds), textColor, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);
				}
			}
			catch (IOException ex)
			{
				// An IOException is reported and also shown in an error message. Any other
				// exception is only reported, so a failing row does not stop the paint pass.
				PDFUtil.Report.Err(ex);
				Redline.Core.DoErrorMessage(ex.Message);
			}
			catch (Exception ex2)
			{
				PDFUtil.Report.Err(ex2);
			}
		}

		public override int GetPreferredWidth()
		{
			// Returns 0 as the preferred width regardless of how long the name is.
			return 0;
		}

		public override ATLSubItem Clone()
		{
			// The clone shares the same pending-change item reference rather than copying it.
			return new PendingChangesTLSubItem(this.PendingChangeItem);
		}

		public void MouseLeave(object sender, EventArgs e)
		{
			if (m_oTLView != null)
			{
				m_oTLView.HideToolTip();
			}
		}

		/// <summary>
		/// Returns true only when a view is attached and the tooltip was shown at the bottom-left
		/// corner of this sub-item.
		/// </summary>
		public bool MouseHover(object sender, EventArgs e)
		{
			if (m_oTLView != null)
			{
				RectangleF rectangleF = base.Rectangle;
				m_oTLView.ShowToolTip(rectangleF.BottomLeft(), this.PendingChangeItem.CurrentURI);
				return true;
			}
			return false;
		}

		private IPendingChangeItem pendingChangeItem;
	}
}
