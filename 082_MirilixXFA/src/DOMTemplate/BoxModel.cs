namespace Mirilix.XFA.DOMTemplate
{
    /// <summary> <para>Container for a set of element which specify how the container is measured.</para>
    /// </summary>
    class BoxModel : TemplateElement
    {
        /// <summary>
        /// Carries no properties of its own, only the parent link.
        /// </summary>
        public BoxModel(TemplateElement parent) : base(parent) { }
        public BoxModel() : this(null) { }
    }
}
