using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Plugins.UI.Themes;
using Mirilix.Plugins.UI.Utilities;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;


namespace Mirilix.Plugins.UI.WinForms.TreeListView
{
    using Image = System.Drawing.Image; // Mirilix.Plugins.Image, a namespace, hides the type here
	/// <summary>
	/// Displays a checkbox (with optional check mark).
	/// </summary>
	public class TLSubItemCheckbox : ATLSubItem
	{
		#region	Events

		/// <summary>
		/// Arguments passed when the check state of a TLSubItemCheckbox changes.  
		/// </summary>
		public class TLSubItemCheckBoxEventArgs
		{
			private bool m_bCancel;

			/// <summary>
			/// Constructor
			/// </summary>
			public TLSubItemCheckBoxEventArgs()
			{
				m_bCancel = false;
			}

			/// <summary>
			/// Set to "true" to cancel operation that triggered this event.
			/// </summary>
			public bool Cancel
			{
				get { return m_bCancel; }
				set { m_bCancel = value; }
			}
		}

		#endregion


		#region Members

		/// <summary>
		/// Size of the checkbox and surrounding rectangle.  Don't allow this to be
		/// overridden.
		/// </summary>
		public static readonly int CHECKBOX_SIZE = FormsUtil.ScaleUIHiRes(15);

		private static Image s_oCheckImage = null;

		/// <summary>
		/// Whether the value of the sub item is checked or not.
		/// </summary>
		protected bool m_bChecked;

		#endregion Members


		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public TLSubItemCheckbox(bool pChecked)
		{
			m_bChecked = pChecked;
		}

		#endregion Constructors


		#region Properties

		/// <summary>
		///    Gets the Height of the sub item.
		/// </summary>
		/// <value>Gets the Height of the sub item.</value>
		public override int Height
		{
			get
			{
				return m_oParent.StandardHeight;
			}
		}

		/// <summary>
		///    This sub-item needs to be clipped when being drawn.  Due to some weird problems with
		///    multiple column widths, we need to be able to clip and resize this sub-item.
		/// </summary>
		protected internal override bool ClipWhenDrawing
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Image to use for this sub-item.
		/// </summary>
		protected virtual Image CheckImage
		{
			get
			{
				// The image is cached in a static shared by all instances, so a theme change after
				// first use is not picked up.
				if (s_oCheckImage == null)
					s_oCheckImage = BBTheme.Theme.Images.CheckMark;
			
				return s_oCheckImage;
			}

		}

		/// <summary>
		///	Gets or sets whether checkbox is checked.
		/// </summary>
		public bool Checked
		{
			get
			{
				return m_bChecked;
			}
			set
			{
				// A read-only item ignores every assignment, including Toggle and clicks.
				if (m_bReadOnly)
					return;

				if (m_bChecked != value)
				{
					// The old value is kept so a handler that sets Cancel can undo the change; the
					// field is already updated while handlers run, so they see the new value.
					bool bOldValue = m_bChecked;
					m_bChecked = value;

					// With no owning view no event is raised and the change always stands.
					if (m_oTLView != null)
					{
						TLSubItemCheckBoxEventArgs oArgs = new TLSubItemCheckBoxEventArgs();
						m_oTLView.DoSubItemCheckBoxCheckChanged(this, oArgs);
						if (oArgs.Cancel)
						{
							m_bChecked = bOldValue;
						}
					}
				}
			}
		}

		/// <summary>
		///   Determines whether the check mark is visible for this sub item
		/// </summary>
		/// <value>Gets whether the sub item's check mark is visible</value>
		protected virtual bool CheckmarkVisible
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		///   Determines whether the check box is visible for this sub item.  Override to change behavior.
		/// </summary>
		/// <value>Gets whether the sub item's checkbox is visible</value>
		protected virtual bool CheckboxVisible
		{
			get
			{
				return true;
			}
		}

		#endregion Properties


		#region Methods

		/// <summary>
		///	Toggles the "checked" value.
		/// </summary>
		public virtual void Toggle()
		{
			Checked = (m_bChecked == false);
		}


		/// <summary>
		///	Paints the sub item in a tree list view.
		/// </summary>
		public override void Paint(Graphics g, bool pActive)
		{
			DoPaint(g, Rectangle, m_oParent.GetTextColor(pActive), pActive, m_bChecked);
		}


		/// <summary>
		///	Paints the sub item in a tree list view popup.
		/// </summary>
		public override void PaintPopup(Graphics g,	Rectangle pRectangle, Color pForeColor,	bool pActive, bool pAllowMultiline)
		{
			DoPaint(g, pRectangle, pForeColor, pActive, m_bChecked);
		}


		/// <summary>
		///	Actually paint the item.
		/// </summary>
		protected virtual void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pChecked)
		{
			// Get rectangle for checkbox and its coordinates.
			if (CheckmarkVisible)
			{
				Rectangle oRectangle = GetCheckRect(pRectangle);
				if (CheckboxVisible)
				{
					// Draw the rounded rectangle around the checkmark value.
					Pen oOutline = new Pen(BBTheme.Theme.ControlOutlineColor);

					ExtendedGraphics.DrawRoundedRectangleWithFill(g,
																  oRectangle,
																  3,
																  oOutline,
																  m_oTLView.UIBackgroundBrush,
																  true);
					oOutline.Dispose();
				}

				// Only draw checkmark if it is "checked" value.
				if (pChecked)
				{
					// Paint checkmark in the box.
					Image oCheck = CheckImage;
					int width = TLSubItemCheckbox.CHECKBOX_SIZE;
					int height = TLSubItemCheckbox.CHECKBOX_SIZE;
					// The image is anchored to the bottom-left of the box at full box size; with
					// the box square, this fills it exactly.
					g.DrawImage(oCheck, new Rectangle(oRectangle.X, oRectangle.Y + oRectangle.Height - height, width, height));
				}
			}
		}


		/// <summary>
		///	Gets the rectangle of the check or exclamation image.
		/// </summary>
		public Rectangle CheckRectangle
		{
			get
			{
				return GetCheckRect(Rectangle);
			}
		}


		/// <summary>
		///	Gets the rectangle of the check or exclamation image.
		/// </summary>
		protected virtual Rectangle GetCheckRect(Rectangle pRectangle)
		{
			// Centres a CHECKBOX_SIZE square in the cell; integer halving rounds odd gaps down,
			// e.g. width 40 and size 15 puts the box at X + 12.
			return new Rectangle(pRectangle.X + (pRectangle.Width - TLSubItemCheckbox.CHECKBOX_SIZE) / 2,
								 pRectangle.Y + (pRectangle.Height - TLSubItemCheckbox.CHECKBOX_SIZE) / 2,
								 TLSubItemCheckbox.CHECKBOX_SIZE,
								 TLSubItemCheckbox.CHECKBOX_SIZE);
		}


		/// <summary>
		///	Determines whether specified object is equal to this one.
		/// </summary>
		public override bool Equals(Object obj)
		{
			TLSubItemCheckbox oCheckbox = obj as TLSubItemCheckbox;
			if (oCheckbox == null)
				return false;

			// Only the checked state is compared, so items from different rows with the same state
			// are equal.
			return	oCheckbox.Checked == m_bChecked;
		}
		

		/// <summary>
		///	Called when sub-item is clicked.
		/// </summary>
		protected internal override void MouseDown(MouseEventArgs e)
		{
			if (!CheckmarkVisible)
				return;

			if (ReadOnly)
				return;

			Rectangle rect = GetCheckRect(this.Rectangle);
			// Only a left click inside the centred box toggles; clicks elsewhere in the cell are
			// ignored.
			if ((e.Button == MouseButtons.Left) && rect.Contains(e.Location))
			{
				Toggle();
			}
		}


		/// <summary>
		///	Get hash code.
		/// </summary>
		public override int GetHashCode()
		{
			// Uses the base hash although Equals compares values, so equal items may hash
			// differently.
			return base.GetHashCode();
		}


		/// <summary>
		///	Returns string representation of object.
		/// </summary>
		public override string ToString()
		{
			if (m_bChecked)
				return CoreLoc.Translated.STR_Checked;

			return CoreLoc.Translated.STR_Unchecked;
		}


		/// <summary>
		///	Gets preferred width of the sub item.
		/// </summary>
		public override int GetPreferredWidth()
		{
			// Four pixels of padding around the box.
			return TLSubItemCheckbox.CHECKBOX_SIZE + 4;
		}


		/// <summary>
		/// Clone this object.
		/// </summary>
		public override ATLSubItem Clone()
		{
			TLSubItemCheckbox oRetVal = new TLSubItemCheckbox(m_bChecked);
			oRetVal.m_oTLView = m_oTLView;
			// The copy is detached from its row; the caller must attach it before Height or Paint,
			// which read the parent.
			oRetVal.m_oParent = null;
			oRetVal.m_oLocation = m_oLocation;
			oRetVal.m_iWidth = m_iWidth;
			oRetVal.m_bReadOnly = m_bReadOnly;
			oRetVal.m_oColumn = m_oColumn;
			return oRetVal;
		}

		#endregion Methods
	}
}
