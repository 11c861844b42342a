using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Font subsetting threshold as a whole percentage.
	/// </summary>
	internal class SubsetBelow : ConfigurationElement
	{
        /// <summary>
        /// This class represents the subsetBelow class in the dom config.
        /// verified by
        ///		Does not belong to any spec
        /// </summary>
        public override string className { get { return "subsetBelow"; } }

        public SubsetBelow(XElement pElem) : base(pElem) { }

        /// <summary>
        /// Empty or whitespace means 100; other text must be an integer from 0 to 100, for example
        /// 50, or FormatException is thrown.
        /// </summary>
        public int Content
        {
            get
            {
                if ( string.IsNullOrWhiteSpace(_content) )
                    return 100;
                
                int result = 100;
                if (!int.TryParse(_content, System.Globalization.NumberStyles.Integer, XFAUtil.NFI, out result))
                    throw new System.FormatException();
                if (result < 0 || result > 100)
                    throw new System.FormatException();
                return result;
            }
        } 
    }
}
