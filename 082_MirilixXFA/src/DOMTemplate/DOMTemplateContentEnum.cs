/*
 * Template elements whose text content is parsed into an enum value, plus a plain rendering
 * element and an encoding element that reads its content as EncodingContent.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Common;

    internal class DOMTemplateContentEnum<TContentEnum> : TemplateElement where TContentEnum : struct
    {
        public DOMTemplateContentEnum(TemplateElement parent) : base(parent) { }
        public DOMTemplateContentEnum() : this(null) { }

        /// <summary>
        /// Parsed again on each read by casting the stored content to string and passing it to
        /// EnumHelpers.GetEnumValue.
        /// </summary>
        public TContentEnum Content { get { return EnumHelpers.GetEnumValue<TContentEnum>((string)content); } }
    }

    internal class RenderingElement : TemplateElement
    {
        public RenderingElement(TemplateElement parent) : base(parent) { }
        public RenderingElement() : this(null) { }
    }

    internal class EncodingContentElement : DOMTemplateContentEnum<EncodingContent> { }
}
