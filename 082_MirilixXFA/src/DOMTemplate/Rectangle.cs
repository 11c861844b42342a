/*
 * Models the XFA rectangle element as fixed content with a hand attribute, corner and edge child
 * lists and an optional fill child. The corner and edge lists start as empty collections, and
 * IRectangle exposes them as read-only interface lists and forwards the other members.
 */
using System.Collections.Generic;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMLayout;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("rectangle")]
    class Rectangle : FixedContent, ILayoutDisplayable, IRectangle
    {

        [XFAXMLProperty( "hand" )]
        private Hand hand;
        public Hand Hand
        {
            get { return hand; }
        }

        [XFAXMLChild("corner")]
        private Children<Corner> corners = new Children<Corner>();
        public Children<Corner> Corners
        {
            get { return corners; }
        }

        [XFAXMLChild("edge")]
        private Children<Edge> edges = new Children<Edge>();
        public Children<Edge> Edges
        {
            get { return edges; }
        }

        [XFAXMLElement("fill")]
        private Fill fill;
        public Fill Fill
        {
            get { return fill; }
        }

        #region IRectangle explicit implementations

        /// <summary>
        /// Returning Children&lt;Corner&gt; as IReadOnlyList&lt;ICorner&gt; needs an implicit
        /// conversion between the two types for this to compile.
        /// </summary>
        IReadOnlyList<ICorner> IRectangle.Corners
        {
            get { return this.Corners; }
        }

        IReadOnlyList<IEdge> IRectangle.Edges
        {
            get { return this.Edges; }
        }

        IFill IRectangle.Fill
        {
            get { return this.Fill; }
        }

        Hand IRectangle.Hand
        {
            get { return this.Hand; }
        }
        #endregion

    }
}
