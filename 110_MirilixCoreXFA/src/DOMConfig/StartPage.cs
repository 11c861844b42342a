/*
 * Reads the element's text as an integer page number on every access, with no fallback value.
 */
using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class StartPage : ConfigurationElement
	{
        /// <summary>
        /// This class represents the startPage element in the dom config.
        /// </summary>
        public override string className { get { return "startPage"; } }

        public StartPage(XElement pElem) : base(pElem) { }

        public int Content
        {
            get
            {
                int result;
                // NumberStyles.Integer accepts surrounding whitespace and a leading sign, so " -3
                // " gives -3; "1.5", empty text or null fail, and so do values outside the int
                // range.
                if(int.TryParse(_content,System.Globalization.NumberStyles.Integer,XFAUtil.NFI,out result))
                    return result;
                // Unlike the enum-backed elements, a bad value throws FormatException instead of
                // falling back to a default.
                throw new System.FormatException();
            }
        } 
    }
}
