/*
 * Holds one hyperlink record: page, area, URL, a drop flag and two colors. HyperlinkManager keys
 * these records by color and updates Page and Location as matching drawing is met.
 */
using System;
using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphics.Cleanse
{
	public class HyperlinkInfo
	{
		public int Page;
		public bool Drop;
		public BBRectangleF Location;
		public string Url;
		public BBColor TargetColor;
		public BBColor RestoreColor;

		public HyperlinkInfo()
		{
			Page = 0;
			Drop = false;
			Location = new BBRectangleF();
			Url = String.Empty;
			TargetColor = ColorNone;
			RestoreColor = ColorNone;
		}

		public HyperlinkInfo(int pPage, BBRectangleF pLocation, string pUrl, BBColor pTargetColor, BBColor pRestoreColor, bool pDrop)
		{
			Page = pPage;
			Drop = pDrop;
			Location = pLocation;
			Url = pUrl;
			TargetColor = pTargetColor;
			RestoreColor = pRestoreColor;
		}

        /// <summary>
        /// White stands for no color, so a default-constructed record carries white in both color
        /// fields.
        /// </summary>
        public static BBColor ColorNone
        {
            get { return BBColor.White; }
        }
	}
}
