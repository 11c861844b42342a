using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    ///  <para>Controls modification of annotations and form fields.</para>
    ///  <para> short:Enums: 0 1 (default: 0)</para>
    ///  <para> short:0: is Not present. Allows modifying annotations and form fields</para>
    ///  <para> short:1: Is present. Does not allow modifying annotations or form fields.</para>
    ///  <para> short:DefaultContent: 0</para>
    ///  <para> short:DefaultValue: 0</para>
    /// </summary>
    internal class ModifyAnnots : DOMConfigContentEnum<BinaryValue>
    {
        /// <summary>
        /// Content is parsed into BinaryValue by the base class.
        /// </summary>
        public override string className => "modifyAnnots";

        public ModifyAnnots(XElement pElem) : base(pElem) { }
    }
}
