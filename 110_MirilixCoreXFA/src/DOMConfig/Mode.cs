using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    ///  <para>short:ContentEnum Children: append overwrite, default overwrite</para>
    ///  <para>short:append: Log records are appended to the end of the current log.</para>
    ///  <para>short:overwrite: Log records replace the current log.</para>
    ///  <para>short:DefaultContent: overwrite</para>
    /// </summary>
    internal class Mode : DOMConfigContentEnum<ModeContent>
    {
        /// <summary>
        /// Content is parsed into ModeContent by the base class.
        /// </summary>
        public override string className => "mode";

        public Mode(XElement pElem) : base(pElem) { }
    }
}
