using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides acess to the element to specify the current page index during layout.
    /// </summary>
    class CurrentPage : ConfigurationElement
    {
        public override string className
        {
            get { return "currentPage"; }
        }

        public CurrentPage(XElement pElem)
            : base(pElem)
        {
        }

        /// <summary>
        /// Gets the page index where zero references the first page and any invalid index is interpreted as zero.
        /// </summary>
        public int Content
        {
            get
            {
                int ret = 0;
                // Empty or whitespace content is treated as page zero.
                if (string.IsNullOrWhiteSpace(_content))
                {
                    return ret;
                }

                int val = ret;
                if (int.TryParse(_content, System.Globalization.NumberStyles.Integer, XFAUtil.NFI, out val))
                {
                    // Negative indexes fall back to zero, so "-2" reads as 0 while "5" reads as 5.
                    if (val >= 0)
                    {
                        return val;
                    }
                   
                }
                return ret;
            }
        }
    }
}
