/*
 * Models the XFA draw element, a fixed-content container whose attributes and child elements are
 * bound to private fields by XFAXMLProperty and XFAXMLElement attributes and read through
 * read-only properties. The explicit IDraw, IFixedContentContainer and IContainer members each
 * forward to the matching public or inherited property, so callers that hold only the interface
 * see the same objects as callers of the concrete class. The constructor sets the inherited size
 * and position values to zero.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMConfig;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName( "draw" )]
    class Draw : FixedContentContainer, ILayoutStructural, IDraw
    {
        /// <summary>
        /// The field has no initializer, so Relevant returns null until something assigns it.
        /// </summary>
        [XFAXMLProperty("relevant")]
        private CData relevant;
        public CData Relevant
        {
            get
            {
                return relevant;
            }
        }

        /// <summary>
        /// Starts at the zero Angle value, cast from the integer 0.
        /// </summary>
        [XFAXMLProperty("rotate")]
        private Angle rotate = (Angle)0;
        public Angle Rotate
        {
            get
            {
                return rotate;
            }
        }

        /// <summary>
        /// This field and the other child-element fields without an initializer read as null until
        /// set; only keep starts with an instance.
        /// </summary>
        [XFAXMLElement("assist")]
        private Assist assist;
        public Assist Assist
        {
            get
            {
                return assist;
            }
        }

        [XFAXMLElement("desc")]
        Desc desc;
        public Desc Desc 
        { 
            get
            {
                return desc;
            }
        }

        [XFAXMLElement("extras")]
        Extras extras;
        public Extras Extras 
        { 
            get
            {
                return extras;
            }
        }

        [XFAXMLElement("font")]
        Font font;
        public Font Font 
        { 
            get
            {
                return font;
            }
        }

        /// <summary>
        /// Starts with a new Keep, so Keep is not null even before a keep child is assigned.
        /// </summary>
        [XFAXMLElement("keep")]
        private Keep keep = new Keep();
        public Keep Keep 
        { 
            get
            {
                return keep;
            }
        }

        [XFAXMLElement("margin")]
        Margin margin;
        public Margin Margin 
        { 
            get
            {
                return margin;
            }
        }

        [XFAXMLElement("para")]
        Para para;
        public Para Para
        {
            get
            {
                return para;
            }
        }

        [XFAXMLElement("traversal")]
        Traversal traversal;
        public Traversal Traversal 
        { 
            get
            {
                return traversal;
            }
        }

        [XFAXMLElement("ui")]
        Ui ui;
        public Ui Ui 
        { 
            get
            {
                return ui;
            }
        }

        /// <summary>
        /// Sets all eight inherited values to zero on every new draw: minimum, maximum and current
        /// height and width, plus x and y.
        /// </summary>
        public Draw( Container parent )
            : base( parent )
        {
            this.maxH = 0;
            this.maxW = 0;
            this.minH = 0;
            this.minW = 0;
            this.h = 0;
            this.w = 0;
            this.x = 0;
            this.y = 0;
        }
        /// <summary>
        /// Creates a draw with no parent container.
        /// </summary>
        public Draw()
            : this( null )
        {
        }

        #region ICalculable implementation
        void ICalculable.Calculate()
        {
            throw new System.NotImplementedException();
        }

        Calculate ICalculable.Calculation
        {
            get { return null; }
        }
        #endregion

        #region IDraw explicit implementations
        /// <summary>
        /// These IDraw members return the concrete child objects typed as their interfaces, and
        /// each reads the same field as the public property.
        /// </summary>
        IFont IDraw.Font
        {
            get { return this.Font; }
        }

        IExtras IDraw.Extras
        {
            get { return this.Extras; }
        }

        IMargin IDraw.Margin
        {
            get { return this.Margin; }
        }

        /// <summary>
        /// Relevant is a CData but is returned as a string here, so this depends on a conversion
        /// from CData to string.
        /// </summary>
        string IDraw.Relevant
        {
            get { return this.Relevant; }
        }

        Angle IDraw.Rotate
        {
            get { return this.Rotate; }
        }

        IAssist IDraw.Assist
        {
            get { return this.Assist; }
        }

        IDesc IDraw.Desc
        {
            get { return this.Desc; }
        }

        IKeep IDraw.Keep
        {
            get { return this.Keep; }
        }

        ITraversal IDraw.Traversal
        {
            get { return this.Traversal; }
        }

        /// <summary>
        /// Exposes the inherited Value as IValue for the fixed-content container interface.
        /// </summary>
        IValue IFixedContentContainer.Value
        {
            get { return this.Value; }
        }
        #endregion

        #region IContainer explicit implementations
        /// <summary>
        /// These IContainer members pass through properties that Draw inherits from its base
        /// container classes rather than declaring itself.
        /// </summary>
        Access IContainer.Access
        {
            get { return this.Access; }
        }

        AnchorType IContainer.AnchorType
        {
            get { return this.AnchorType; }
        }

        IBorder IContainer.Border
        {
            get { return this.Border; }
        }

        ICaption IContainer.Caption
        {
            get { return this.Caption; }
        }

        IInteger IContainer.ColSpan
        {
            get { return this.ColSpan; }
        }

        Measurement IContainer.H
        {
            get { return this.H; }
        }

        HAlign IContainer.HAlign
        {
            get { return this.HAlign; }
        }

        bool IContainer.IsGrowableHeight
        {
            get { return this.IsGrowableHeight; }
        }

        bool IContainer.IsGrowableStateValid
        {
            get { return this.IsGrowableStateValid; }
        }

        bool IContainer.IsGrowableWidth
        {
            get { return this.IsGrowableWidth; }
        }

        Layout IContainer.Layout
        {
            get { return this.Layout; }
        }

        string IContainer.Locale
        {
            get { return this.Locale; }
        }

        Measurement IContainer.MaxH
        {
            get { return this.MaxH; }
        }

        Measurement IContainer.MaxW
        {
            get { return this.MaxW; }
        }

        Measurement IContainer.MinH
        {
            get { return this.MinH; }
        }

        Measurement IContainer.MinW
        {
            get { return this.MinW; }
        }

        Presence IContainer.Presence
        {
            get { return this.Presence; }
        }

        Measurement IContainer.W
        {
            get { return this.W; }
        }

        Measurement IContainer.X
        {
            get { return this.X; }
        }

        Measurement IContainer.Y
        {
            get { return this.Y; }
        }
        #endregion

        #region ILayoutStructural explicit implementations

        /// <summary>
        /// Returns the para child as IPara, or null when the field has not been set.
        /// </summary>
        IPara IDraw.Para
        {
            get { return this.Para; }
        }
        #endregion
    }
}
