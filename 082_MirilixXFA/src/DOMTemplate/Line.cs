/*
 * Models the XFA line element as fixed content with hand and slope attributes and one edge child,
 * and exposes them through ILine by forwarding to the public properties.
 */
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMConfig;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.DOMLayout;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName( "line" )]
    class Line : FixedContent,  ILayoutDisplayable, ILine
    {

        [XFAXMLProperty( "hand" )]
        private Hand hand;
        public Hand Hand
        {
            get
            {
                return hand;
            }
        }

        [XFAXMLProperty( "slope" )]
        private Slope slope;
        public Slope Slope
        {
            get
            {
                return slope;
            }
        }

        /// <summary>
        /// Starts with a new Edge, so Edge and ILine.Edge return an instance even when no edge
        /// child has been assigned.
        /// </summary>
        [XFAXMLElement("edge")]
        private Edge edge = new Edge();
        public Edge Edge
        {
            get
            {
                return edge;
            }
        }

        #region ILine explicit implementations

        IEdge ILine.Edge
        {
            get { return this.Edge; }
        }

        Hand ILine.Hand
        {
            get { return this.Hand; }
        }

        Slope ILine.Slope
        {
            get { return this.Slope; }
        }
        #endregion
    }
}
