using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    ///  <para>Controls whether users can fill in form fields.</para>
    ///  <para> Designer never downgrades permissions.</para>
    ///  <para> For example, if the PDF is encrypted already without such permission, Designer does not change permission.</para>
    ///  <para> Enums: 0 1 </para>
    ///  <para> 0: is Not present. Allows filling in of form fields.</para>
    ///  <para> 1: Is present. Does not allow filling of form fields.</para>
    ///  <para> DefaultContent: 0</para>
    /// </summary>
    internal class FormFieldFilling : DOMConfigContentEnum<BinaryValue>
    {
        /// <summary>
        /// Content is parsed into BinaryValue by the base class.
        /// </summary>
        public override string className => "formFieldFilling";

        /// <summary>
        /// The constructor only forwards to the base class.
        /// </summary>
        public FormFieldFilling(XElement pElem) : base(pElem) { }
    }
}
