using System;
using System.Collections.Generic;

namespace Mirilix.Utilities.Plugin
{

	/// <summary>
	/// Two-way lookup between page numbers and layout names. The caller must keep both dictionaries
	/// and Layouts in step, because nothing here enforces that.
	/// </summary>
	public class LayoutMapping
	{
        /// <summary>
        /// Mapping page numbers to layout tab names
        /// </summary>
		public Dictionary<int, string> PageNumberToLayout;

        /// <summary>
        /// Mapping layout tabs names to page numbers
        /// </summary>
		public Dictionary<string, int> LayoutToPageNumber;

        /// <summary>
        /// List of all documents' layouts in document order
        /// </summary>
		public List<string> Layouts;
		
        public LayoutMapping()
		{
			// Layout names are matched case-insensitively in the current culture, so "Layout1" and
			// "LAYOUT1" map to the same page.
			LayoutToPageNumber = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);
			PageNumberToLayout = new Dictionary<int, string>();
			Layouts = new List<string>();
		}
		
        /// <summary>
        /// Empties all three collections together so they cannot drift apart.
        /// </summary>
        public void Clear()
		{
			PageNumberToLayout.Clear();
			LayoutToPageNumber.Clear();
			Layouts.Clear();
		}
    }
}
