/*
 * Provides a placeholder entry with a localized blank label that builds a disabled button showing
 * nothing. It remembers the toolbar it was built for until that same toolbar frees it.
 */
using System;
using System.Windows.Forms;

using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Tools
{
	internal class ToolbarItemBlank : AToolbarItem
	{
		internal ToolbarItemBlank()
			: base("None", "Blank")
		{
		}

		internal override string Text
		{
			get
			{
				return String.Format("<-- {0} -->", CoreLoc.Translated.StrBlankSettings);
			}
		}

		internal override ToolStripItem Build(Toolbar pToolbar)
		{
			_toolbar = pToolbar;

			return new NorraReltripButton(" ", "", "") { DisplayStyle = ToolStripItemDisplayStyle.None, Enabled = false };
		}

		internal override void Free(Toolbar pToolbar)
		{
			if (pToolbar == _toolbar)
				_toolbar = null;
		}
	}

}
