/*
 * Reads the element's text as a ValidateContent value, falling back to preSubmit when the text
 * does not parse.
 */
using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class Validate : ConfigurationElement
	{
        /// <summary>
        /// A class representing the validate option.
        /// </summary>
        public override string className { get { return "validate"; } }

        public Validate(XElement pElem) : base(pElem) { }

        public ValidateContent Content
        {
            get
            {
                ValidateContent result = ValidateContent.preSubmit;
                // TryParse writes the enum default into result on failure, so the explicit return
                // below is needed to make preSubmit the fallback.
                if (Enum.TryParse(_content, out result))
                    return result;
                return ValidateContent.preSubmit;
            }
        } 
    }
}
