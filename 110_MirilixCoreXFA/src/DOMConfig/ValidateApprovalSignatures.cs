using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Approval signature validation setting kept as raw text.
	/// </summary>
	internal class ValidateApprovalSignatures : ConfigurationElement
	{
        /// <summary>
        /// This class represents the validateApprovalSignatures element in dom config.
        /// </summary>
        public override string className { get { return "validateApprovalSignatures"; } }

        public ValidateApprovalSignatures(XElement pElem) : base(pElem) { }

        public string Content { get{ return _content; } }
    }
}
