/*
 * Wraps one existing ToolStripItem as a toolbar entry that sits on one toolbar at a time. Build
 * returns the same item each time, and first removes the entry from the toolbar it was on; Free
 * clears that link only for the matching toolbar, and Destroy removes the entry from its current
 * toolbar. The constructor fills a null tooltip from the text and doubles "& " sequences.
 */
using System.Windows.Forms;

using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms;

namespace Mirilix.Windows.Tools
{
	public class ToolbarItemCustom : AToolbarItem
	{
		private readonly ToolStripItem _toolStripItem;
		private string _text;
		internal bool IsOnHoverBar;

		internal ToolbarItemCustom(string pCategory, ToolStripItem pToolStripItem, string pKey, string pText)
			: base(pCategory, pKey)
		{
			_toolStripItem = pToolStripItem;

			if (_toolStripItem.ToolTipText == null)
				_toolStripItem.ToolTipText = pText;

			// escape '&' for keyboard things
			string sFormattedTtt = _toolStripItem.ToolTipText;
			// Turns "& " into "&& " so it shows as a literal ampersand, unless the tooltip already
			// contains "&& ". For example, "Cut & Paste" becomes "Cut && Paste".
			if (sFormattedTtt != null && sFormattedTtt.Contains("& ") && !sFormattedTtt.Contains("&& "))
				sFormattedTtt = sFormattedTtt.Replace("& ", "&& ");
			_toolStripItem.ToolTipText = sFormattedTtt;
			_text = pText;
		}

		internal override System.Drawing.Image Image
		{
			get
			{
				return _toolStripItem.Image;
			}
		}
		internal override bool CanDuplicate
		{
			get
			{
				return false;
			}
		}

		internal override string Text
		{
			get
			{
				return _text;
			}
            set
            {
                _text = value;
            }
		}

		/// <summary>
		/// Reads ImageName from whichever of the four NorraReltrip item types the wrapped item is,
		/// checked in this order. Any other type gives an empty string.
		/// </summary>
		public string ImageName
		{
			get
			{
				string result;
				if (_toolStripItem is NorraReltripDropDownButton)
					result = (_toolStripItem as NorraReltripDropDownButton).ImageName;
				else
					if (_toolStripItem is NorraReltripMenuItem)
						result = (_toolStripItem as NorraReltripMenuItem).ImageName;
					else
						if (_toolStripItem is NorraReltripButton)
							result = (_toolStripItem as NorraReltripButton).ImageName;
						else
							if (_toolStripItem is NorraReltripSplitButton)
								result = (_toolStripItem as NorraReltripSplitButton).ImageName;
							else
								result = string.Empty;
				return result;
			}
		}

		/// <summary>
		/// Moving to another toolbar first calls the old toolbar's Remove, which takes the shared
		/// item out of its strip and calls Free, clearing _toolbar before it is reassigned.
		/// </summary>
		internal override ToolStripItem Build(Toolbar pToolbar)
		{
			if (_toolbar != null)
				_toolbar.Remove(this);
			
			_toolbar = pToolbar;

			return _toolStripItem;
		}

		internal override void Free(Toolbar pToolbar)
		{
			if (pToolbar == _toolbar)
				_toolbar = null;
		}

		internal override void Destroy()
		{
            if ( _toolbar != null)
                _toolbar.Remove(this);
		}
	}
}
