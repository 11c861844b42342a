/*
 * Models a content area, a physical surface container whose relevance condition, description and
 * extras are read-only fields. It is marked to be left out of the layout background. Its
 * IContentArea members forward to the public getters, with Relevant handed out as a string through
 * the CData conversion.
 */
namespace Mirilix.XFA.DOMTemplate 
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.Interfaces;
    using Layout = Mirilix.XFA.DOMLayout;

    [DOMXFAName("contentArea")]
    [Layout.ExcludeFromLayoutBackground()]
    internal class ContentArea : PhysicalSurfaceContainer, ILayoutPhysical, IContentArea, ILayoutArea
    {
        [XFAXMLProperty("relevant")]
        private CData relevant;

        [XFAXMLElement("desc")]
        private Desc desc;

        [XFAXMLElement("extras")]
        private Extras extras;

        public ContentArea(Container parent)
            : base(parent)
        {
            // Sets the inherited position, size and min/max limits to 0 after the base constructor
            // has run, overriding any values the base assigned.
            this.h = 0;
            this.w = 0;
            this.x = 0;
            this.y = 0;
            this.maxH = 0;
            this.maxW = 0;
            this.minH = 0;
            this.minW = 0;
        }

        /// <summary>
        /// Chains with a null parent container.
        /// </summary>
        public ContentArea()
            : this(null)
        {
        }

        public CData Relevant
        {
            get { return this.relevant; }
        }

        public Desc Desc
        {
            get { return this.desc; }   
        }

        public Extras Extras
        {
            get { return this.extras; }
        }
        
        #region IContentArea

        IDesc IContentArea.Desc
        {
            get { return this.Desc; }
        }

        IExtras IContentArea.Extras
        {
            get { return this.Extras; }
        }

        string IContentArea.Relevant
        {
            get { return this.Relevant; }
        }

        #endregion IContentArea
    }
}
