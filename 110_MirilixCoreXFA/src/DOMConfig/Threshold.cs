/*
 * Reads the element's text as a ThresholdContent value, falling back to trace when the text does
 * not parse.
 */
using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class Threshold : ConfigurationElement
	{
        /// <summary>
        /// This class represents the threshold element in the dom config.
        /// </summary>
        public override string className { get { return "threshold"; } }

        public Threshold(XElement pElem) : base(pElem) { }

        public ThresholdContent Content
        {
            get
            {
                ThresholdContent result = ThresholdContent.trace;
                // TryParse writes the enum default into result on failure, so the explicit trace
                // return below is what covers null, empty, unknown or differently cased text.
                if (Enum.TryParse(_content, out result))
                    return result;
                return ThresholdContent.trace;
            }
        } 
    }
}
