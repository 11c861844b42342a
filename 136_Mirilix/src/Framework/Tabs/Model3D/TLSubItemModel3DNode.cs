using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa.PDFGraphics3D.Scene;

namespace Mirilix.Framework.Tabs.Model3D
{
	#region M3D Node
	/// <summary>
	/// Node for a 3D model part that shows its name with a visibility checkbox.
	/// </summary>
	internal class TLSubItemModel3DNode : TLSubItemCheckbox
	{
		/// <summary>
		/// The part this node refers to.
		/// </summary>
		private SceneNode			m_oPart;
		/// <summary>
		/// The name of the part.
		/// </summary>
		private string				m_strText1;
		/// <summary>
		/// The name as displayed, on a single line.
		/// </summary>
		private string				m_strText2;

		/// <summary>
		/// The checkbox starts from the part's visibility, so pPart must not be null. pName may be
		/// null.
		/// </summary>
		public TLSubItemModel3DNode( string pName, SceneNode pPart )
			:
			base( pPart.Visible )
		{
			m_oPart = pPart;
			m_strText1 = pName;
			m_strText2 = m_strText1;
			
			if( m_strText2 != null )
			{
				// Makes the name draw on one line. For example, " a\r\nb " becomes "a  b", with
				// one space for each line-break character.
				m_strText2 = m_strText2.Trim().Replace( '\r', ' ' ).Replace( '\n', ' ' );
			}
			else
			{
				m_strText2 = String.Empty;
			}
			this.m_bReadOnly = false;
		}
		public SceneNode Part
		{
			get
			{
				return m_oPart;
			}
		}
		/// <summary>
		/// To reserve space for the checkbox
		/// </summary>
		/// <param name="pRectangle">Current rectangle of the control</param>
		/// <returns>New rectange with the x pos and y pos shifted</returns>
		protected override Rectangle GetCheckRect( Rectangle pRectangle )
		{
			// The box is square, at the left edge and vertically centred. Integer division puts an
			// odd leftover pixel below the box.
			return new Rectangle( pRectangle.X,
								  pRectangle.Y + ( ( pRectangle.Height - CHECKBOX_SIZE ) / 2 ),
								  CHECKBOX_SIZE, CHECKBOX_SIZE );
		}
		
		/// <summary>
		///  Paint the checkbox and text within the column
		/// </summary>
		/// <param name="g">Surface to draw on</param>
		/// <param name="pRectangle">Area for this node</param>
		/// <param name="pForeColor">Colors to draw the text</param>
		/// <param name="pActive">Active boolean</param>
		/// <param name="pChecked">Checked boolean</param>
		protected override void DoPaint(
			Graphics g,
			Rectangle pRectangle,
			Color pForeColor,
			bool pActive,
			bool pChecked)
		{
			bool l_bChecked = this.m_bChecked;
			Rectangle l_oCheckRect = GetCheckRect( pRectangle );
			this.m_bChecked = l_bChecked;

			base.DoPaint( g, pRectangle, pForeColor, pActive, l_bChecked );

			// The text starts CHECKBOX_SIZE + 8 to the right of the column's left edge and stops 4
			// pixels short of its right edge.
			Rectangle l_oTextRect = new Rectangle( pRectangle.X + CHECKBOX_SIZE + 4 + 4,
												   pRectangle.Y,
												   pRectangle.Width - CHECKBOX_SIZE - 4 - 8,
												   pRectangle.Height );

			TextFormatFlags l_iFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix |
				TextFormatFlags.VerticalCenter |
				TextFormatFlags.NoPadding;
			// Unbounded width, so the measurement gives the full single-line width of the text.
			Size l_oMaxdSize = new Size( Int32.MaxValue, l_oTextRect.Height );
			int l_iWidth = TextRenderer.MeasureText( g, m_strText2, m_oParent.Font,
				l_oMaxdSize, l_iFlags ).Width;

			l_oTextRect = new Rectangle( l_oTextRect.X, l_oTextRect.Y, Math.Min( l_iWidth, l_oTextRect.Width ), l_oTextRect.Height );
			TextRenderer.DrawText( g, m_strText2, m_oParent.Font,
				l_oTextRect, pForeColor, l_iFlags );
		}
		/// <summary>
		/// For debugging
		/// </summary>
		/// <returns>Name of the node</returns>
		public override string ToString()
		{
			// Returns the name as given, untrimmed and possibly null.
			return m_strText1;
		}
		/// <summary>
		/// To get the width 
		/// </summary>
		/// <returns></returns>
		public override int GetPreferredWidth()
		{
			Size l_oSize = DrawingUtil.MeasureText( m_oParent.Font, m_strText2, this.Width );
			return CHECKBOX_SIZE + 4 + l_oSize.Width;
		}
		/// <summary>
		/// Need to check if the point is over the checkbox of the node,
		/// if so, we want to allow the checkbox rather then select.
		/// </summary>
		/// <param name="pPoint">The point to look at</param>
		/// <returns>If allow for selection</returns>
		public override bool CheckAllowSelection( Point pPoint )
		{
			// A click on the visible checkbox toggles it instead of selecting the row.
			if( this.CheckmarkVisible )
			{
				Rectangle l_oRect = GetCheckRect( this.Rectangle );

				if( l_oRect.Contains( pPoint ) )
				{
					return false;
				}
			}
			
			return true;
		}
		/// <summary>
		/// Creates a shallow copy of the 3d node used to drag and drop.
		/// </summary>
		/// <returns>The copy</returns>
		public override ATLSubItem Clone()
		{
			// Built from the part, so the copy's check state follows the part's current
			// visibility. The copy has no parent, so it stays detached while dragged.
			TLSubItemModel3DNode l_oItem = new TLSubItemModel3DNode( m_strText1, m_oPart );
			
			l_oItem.m_oTLView = m_oTLView;
			l_oItem.m_oParent = null;
			l_oItem.m_oLocation = this.m_oLocation;
			l_oItem.m_iWidth = this.m_iWidth;
			l_oItem.m_oColumn = this.m_oColumn;

			return l_oItem;
		}
		internal void UpdateNode()
		{
			// Resyncs the check state from the part. It does not repaint.
			m_bChecked = m_oPart.Visible;
		}
	}
    #endregion
}
