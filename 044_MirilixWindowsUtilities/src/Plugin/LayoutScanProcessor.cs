/*
 * Declares LayoutKey, a file, layout and occurrence triple, and LayoutMapping, which keeps
 * page-to-layout and layout-to-page lookups beside a list of layouts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.Plugin
{
    public class LayoutKey
    {
        public LayoutKey()
        {
        }

        public String FileName{ get; set; }
        public String LayoutName { get; set; }
        public int Occurrence { get; set; }
    }

    public class LayoutMapping
    {
        public Dictionary<int, String> PageNumberToLayout;
        public Dictionary<String, int> LayoutToPageNumber;
        public List<String> Layouts;  
        
        public LayoutMapping()
        {
            // Layout names compare case-insensitively in the current culture, so 'Sheet1' and
            // 'SHEET1' share one entry.
            this.LayoutToPageNumber = new Dictionary<String, int>(StringComparer.CurrentCultureIgnoreCase);
            this.PageNumberToLayout = new Dictionary<int, String>();
            this.Layouts            = new List<String>();
        }

        /// <summary>
        /// Empties all three collections together so none keeps stale entries.
        /// </summary>
        public void Clear()
        {
            this.PageNumberToLayout.Clear();
            this.LayoutToPageNumber.Clear();
            this.Layouts.Clear();
        }
    }
}
