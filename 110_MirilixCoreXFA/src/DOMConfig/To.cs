using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Target setting; not in the published spec.
	/// </summary>
	internal class To : ConfigurationElement
	{
        /// <summary>
        /// This class represents the to class in the dom config.
        /// verified by
        ///		Does not belong to any spec
        /// </summary>
        public override string className { get { return "to"; } }

        public To(XElement pElem) : base(pElem) { }

        /// <summary>
        /// The text null is checked before parsing and maps to ToContent_null; unknown text also
        /// maps there.
        /// </summary>
        public ToContent Content
        {
            get
            {
                ToContent result = ToContent.ToContent_null;
                if (_content == "null") return ToContent.ToContent_null;
                if (Enum.TryParse(_content, out result))
                    return result;
                return ToContent.ToContent_null;
            }
        } 
    }
}
