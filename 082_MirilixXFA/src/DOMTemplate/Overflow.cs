/*
 * Holds an overflow element's leader, target and trailer references as CData and turns the target
 * into a LayoutTarget on first use. The IOverflow members hand out the raw strings, including the
 * unconverted target.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.Interfaces;

    [DOMXFAName("overflow")]
    internal class Overflow : TemplateElement, IOverflow
    {
        [XFAXMLProperty("leader")]
        private CData leader;

        /// <summary>
        /// Cache for Target; it has no XML tag and is filled only by the Target getter.
        /// </summary>
        private LayoutTarget layoutTarget;

        [XFAXMLProperty("target")]
        private CData target;

        [XFAXMLProperty("trailer")]
        private CData trailer;

        public Overflow(TemplateElement parent)
            : base(parent)
        {
        }

        public Overflow()
            : this(null)
        {
        }

        public CData Leader
        {
            get { return this.leader; }
        }

        /// <summary>
        /// Builds the LayoutTarget once and reuses it, so a later change to target is not seen. A
        /// null target returns null without caching, so it is checked again on the next read.
        /// </summary>
        public LayoutTarget Target 
        {
            get 
            {
                if (layoutTarget != null)
                    return layoutTarget;

                if (target == null)
                    return null;
                
                layoutTarget = new LayoutTarget(target);
                return layoutTarget;
            }
        }

        public CData Trailer
        {
            get { return this.trailer; }
        }

        #region IOverflow

        string IOverflow.Leader
        {
            get { return this.Leader; }
        }

        string IOverflow.Target
        {
            get { return target; }
        }

        string IOverflow.Trailer
        {
            get { return this.Trailer; }
        }

        #endregion IOverflow
    }
}
