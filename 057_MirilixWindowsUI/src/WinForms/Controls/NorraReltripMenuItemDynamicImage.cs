/*
 * A menu item whose picture is handed in directly as an Image, through the protected Image setter,
 * instead of being looked up by name; SetImage swaps it later.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.UI.WinForms.Controls
{
	public class NorraReltripMenuItemDynamicImage : NorraReltripMenuItem
    {
		public NorraReltripMenuItemDynamicImage(string txt, Image img)
			: base(txt)
		{
			Image = img;
			ImageScaling = ToolStripItemImageScaling.SizeToFit;
			DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
		}

		public NorraReltripMenuItemDynamicImage(string txt, Image img, EventHandler onClick)
			: base(txt, onClick)
		{
			Image = img;
			ImageScaling = ToolStripItemImageScaling.SizeToFit;
			DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
		}

		public NorraReltripMenuItemDynamicImage(Image img)
		{
			// This constructor leaves the text-only DisplayStyle set by the base constructor.
			Image = img;
			ImageScaling = ToolStripItemImageScaling.SizeToFit;
		}

		public void SetImage(Image img)
		{
			Image = img;
		}
	}
}
