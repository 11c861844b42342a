using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary> 
    /// <para>Observed automation triggers. If the signDataRef property is present then it must refer to a registered signData element. If the encryptDataRef property is present then it must refer to a registered encryption element.</para>
    /// <para>Element: automation</para><para>XFA default name: automation.</para>
    /// </summary>
    [DOMXFAName("automation")]
    class Automation : TemplateElement
    {
        /// <summary>
        /// Takes a Container as parent, so automation nodes hang only under containers.
        /// </summary>
        public Automation(Container parent) : base(parent) { }
        public Automation() : this(null) { }
    }
}
