/*
 * Shows one feature as a list view row with its ID, menu display string and shortcut text in three
 * columns, and marks enabled and checked state by changing the fore and back colors.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.User
{
	public class FeatureListItem : ListViewItem
	{
		#region << Members >>

		AFeature m_oFeature;

		#endregion

		#region << Construction & Destruction >>

		public FeatureListItem( AFeature pFeature )
		{
			m_oFeature = pFeature;

			Text = pFeature.ID;
			SubItems.Add( pFeature.MenuDisplayString );
			SubItems.Add( pFeature.ShortcutString );
		}

		#endregion

		#region << Properties & Lookups >>

		public AFeature AFeature
		{
			get
			{
				return m_oFeature;
			}
		}

		#endregion

		#region << Methods >>

		public void SetEnabled( bool pEnabled )
		{
			if( pEnabled )
				ForeColor = Color.Black;
			else
				ForeColor = Color.Gray;
		}
		public void SetChecked( bool pChecked )
		{
			if( pChecked )
				BackColor = Color.LightBlue;
			else
				BackColor = Color.White;
		}

		#endregion

		#region << Internal >>

		internal void UpdateColumns()
		{
			// SubItems[0] is the row's own Text (the ID), so the two added columns sit at 1 and 2;
			// the ID is not refreshed.
			SubItems[1].Text = m_oFeature.MenuDisplayString;
			SubItems[2].Text = m_oFeature.ShortcutString;
		}

		#endregion
	}
}
