/*
 * Signing-related template elements. Ref, Reason and SubjectDN expose their text content by
 * casting the stored content to string. SignData maps the operation, ref and target attributes and
 * the filter and manifest child elements. Assist maps role, speak and toolTip and also serves them
 * through explicit IAssist members, with role turned from CData into a string.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Common;
    using DOMAbstractFactory;

    /// <summary>
    /// Only a parameterless constructor, which passes a null parent to the base.
    /// </summary>
    internal class Ref : TemplateElement
    {
        public Ref() : base(null) { }
        public string Content { get { return (string)content; } }
    }

    internal class Reason : TemplateElement
    {
        public Reason(TemplateElement parent) : base(parent) { }
        public Reason() : this(null) { }
        public string Content { get { return (string)content; } }
    }

    internal class SubjectDN : TemplateElement
    {
        [XFAXMLProperty("delimiter")]
        private CData delimiter;
        public SubjectDN() : base(null) { }

        public CData Delimiter { get { return delimiter; } }
        public string Content { get { return (string)content; } }
    }

    internal class SignData : TemplateElement
    {
        [XFAXMLProperty("operation")]
        private SignDataOperation operation;
        /// <summary>
        /// Prefixed with an underscore because ref is a C# keyword; the public property is still
        /// named Ref.
        /// </summary>
        [XFAXMLProperty("ref")]
        private CData _ref;
        [XFAXMLProperty("target")]
        private CData target;
        [XFAXMLElement("filter")]
        private Filter filter;
        [XFAXMLElement("manifest")]
        private Manifest manifest;

        public SignData() : base(null) { }

        public SignDataOperation SignDataOperation { get { return operation; } }

        public CData Ref { get { return _ref; } }

        public CData Target { get { return target; } }

        public Filter Filter { get { return filter; } }

        public Manifest Manifest { get { return manifest; } }
    }

    /// <summary>
    /// DOMXFAName ties this class to the XFA element name "assist".
    /// </summary>
    [DOMXFAName("assist")]
    internal class Assist : TemplateElement, Interfaces.IAssist
    {
        [XFAXMLProperty("role")]
        public CData role;
        [XFAXMLElement("speak")]
        private Speak speak;
        [XFAXMLElement("toolTip")]
        private ToolTip toolTip;
        public Assist(TemplateElement parent) : base(parent) { }
        public Assist() : this(null) { }

        public CData Role { get { return role; } }
        public Speak Speak { get { return speak; } }
        public ToolTip ToolTip { get { return toolTip; } }

        /// <summary>
        /// Converts the CData through its explicit string cast; Speak and ToolTip below are
        /// returned as their interface types unchanged.
        /// </summary>
        string Interfaces.IAssist.Role
        {
            get { return (string)Role; }
        }

        Interfaces.ISpeak Interfaces.IAssist.Speak
        {
            get { return Speak; }
        }

        Interfaces.IToolTip Interfaces.IAssist.ToolTip
        {
            get { return ToolTip; }
        }
    }
}
