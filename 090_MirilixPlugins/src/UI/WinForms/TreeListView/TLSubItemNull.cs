using System.Drawing;

namespace Mirilix.Plugins.UI.WinForms.TreeListView
{
	/// <summary>
	/// Represents a null sub item which isn't a particular type.
	/// </summary>
	public class TLSubItemNull : ATLSubItem
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public TLSubItemNull()
		{
		}

		#endregion Constructors


		#region Properties

		/// <summary>
		///	Gets the Height of the sub item.
		/// </summary>
		/// <value>Gets the Height of the sub item.</value>
		public override int Height
		{
			get
			{
				// An empty cell still takes one text line of height so rows stay aligned.
				return m_oTLView.StandardTextHeight;
			}
		}


		#endregion Properties


		#region Methods

		/// <summary>
		///	Paints the sub item in a tree list view.
		/// </summary>
		public override void Paint(Graphics g, bool pActive)
		{
			// No-op
		}

		/// <summary>
		///	Gets preferred width of the sub item.
		/// </summary>
		public override int GetPreferredWidth()
		{
			// Takes no width when columns are auto-sized.
			return 0;
		}


		/// <summary>
		/// Clone this object.
		/// </summary>
		public override ATLSubItem Clone()
		{
			TLSubItemNull oRetVal = new TLSubItemNull();
			oRetVal.m_oTLView = m_oTLView;
			oRetVal.m_oParent = null;
			oRetVal.m_oLocation = m_oLocation;
			oRetVal.m_iWidth = m_iWidth;
			oRetVal.m_bReadOnly = m_bReadOnly;
			oRetVal.m_oColumn = m_oColumn;
			return oRetVal;
		}

		
		/// <summary>
		/// Converts to string.
		/// </summary>
		public override string ToString()
		{
			return "";
		}


		#endregion Methods
	}
}
