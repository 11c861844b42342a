using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that is used to specify how multiple copies are printed.
    /// </summary>
    class Copies : ConfigurationElement
    {
        public override string className
        {
            get { return "copies"; }
        }

        public Copies(XElement pElem)
            : base(pElem)
        {
        }

        /// <summary>
        /// Gets the number of copies to print. 
        /// The value must be a nonnegative integer in which a value of zero ("0") is ignored.
        /// </summary>
        public int Content
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_content))
                {
                    return 1;
                }

                int val = 1;
                // Parsing uses the library's fixed number format and not the current culture, so
                // the result does not depend on machine settings.
                if (int.TryParse(_content, System.Globalization.NumberStyles.Integer, XFAUtil.NFI, out val) && val > 0)
                {
                    return val;
                }
                return 1;
            }
        }

    }
}
