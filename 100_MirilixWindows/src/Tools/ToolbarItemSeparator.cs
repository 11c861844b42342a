/*
 * Toolbar entry that appears as a separator, listed with a separator image and a localized label
 * between arrow markers.
 */
using System.Windows.Forms;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tools
{
	public class ToolbarItemSeparator : AToolbarItem
	{
		#region Construction
		public ToolbarItemSeparator ()
				: base ("None", string.Empty)
		{
		
		}
		#endregion


		#region Properties
		internal override System.Drawing.Image Image
		{
			get { return Resources.toolbar_seperator; }
		}

		internal override string Text
		{
			get { return string.Format ("<-- {0} -->", Mirilix.Core.Localization.CoreLoc.Translated.StrSeparator); }
		}
		#endregion


		#region Methods
		internal override ToolStripItem Build (Toolbar pToolbar)
		{
			_toolbar = pToolbar;
			// A new separator control is created on each call, while only the most recent toolbar
			// is remembered.
			return new NorraReltripSeparator();
		}

		internal override void Free (Toolbar pToolbar)
		{
			// Clears the remembered toolbar only if it is the one being freed, so freeing an older
			// toolbar leaves a later record intact.
			if (pToolbar == _toolbar)
			{
				_toolbar = null;
			}
		}
		#endregion
	}
}
