/*
 * Holds a caption's layout values (placement, presence, reserved size) and its content parts
 * (value, para, font, margin, extras) as read-only fields exposed through getters. The ICaption
 * region forwards each of its members to the matching public getter, handing the concrete types
 * out as their interfaces. Callers going through ICaption therefore see the same objects as direct
 * callers.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.Interfaces;

    [DOMXFAName("caption")]
    internal class Caption : BoxModel, ICaption
    {
        [XFAXMLProperty("placement")]
        private Placement placement;

        [XFAXMLProperty("presence")]
        private Presence presence;

        /// <summary>
        /// Defaults to -1 through the Measurement conversion from a number, a value a caller can
        /// tell apart from any reserve that is zero or larger.
        /// </summary>
        [XFAXMLProperty("reserve")]
        private Measurement reserve = -1;

        [XFAXMLElement("value")]
        private Value value;

        [XFAXMLElement("extras")]
        private Extras extras;

        /// <summary>
        /// The only content field with an initializer, so Para is non-null unless other code
        /// replaces it, while Value, Font, Margin and Extras start null.
        /// </summary>
        [XFAXMLElement("para")]
        private Para para = new Para();

        [XFAXMLElement("font")]
        private Font font;

        [XFAXMLElement("margin")]
        private Margin margin;

        /// <summary>
        /// Calls the base with a null parent directly instead of chaining to the other constructor;
        /// the effect is the same.
        /// </summary>
        public Caption()
            : base(null)
        {
        }

        public Caption(TemplateElement parent)
            : base(parent)
        {
        }

        public Placement Placement
        {
            get { return this.placement; }
        }

        public Presence Presence
        {
            get { return this.presence; }
        }

        public Measurement Reserve
        {
            get { return this.reserve; }
        }

        public Value Value
        {
            get { return this.value; }
        }

        public Extras Extras 
        {
            get { return this.extras; }
        }

        public Font Font
        {
            get { return this.font; }
        }

        public Margin Margin
        {
            get { return this.margin; }
        }
        
        public Para Para
        {
            get { return this.para; }
        }

        #region ICaption
        
        IFont ICaption.Font
        {
            get { return this.Font; }
        }

        IMargin ICaption.Margin
        {
            get { return this.Margin; }
        }

        Placement ICaption.Placement
        {
            get { return this.Placement; }
        }

        Presence ICaption.Presence
        {
            get { return this.Presence; }
        }

        Measurement ICaption.Reserve
        {
            get { return this.Reserve; }
        }

        IValue ICaption.Value
        {
            get { return this.Value; }
        }

        IPara ICaption.Para
        {
            get { return this.Para; }
        }
        #endregion ICaption
    }
}
