using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Interfaces;
using System.Collections.Generic;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Dom element for <see cref="DOMXFAName"/>
    /// </summary>
    [DOMXFAName("border")]
    internal class Border : BoxModel, Interfaces.IBorder
    {
        /// <summary>
        /// This attibute specifies the BreakBehavior for this border object.
        /// </summary>
        [XFAXMLProperty("break")]
        CloseOpen _break;
        /// <summary>
        /// This attibute specifies the MaterialStyle for this border object.
        /// </summary>

        [XFAXMLProperty("hand")]
        Hand hand;
        /// <summary>
        /// This attibute specifies the BoundingBoxBehavior for this border object.
        /// </summary>

        [XFAXMLProperty("presence")]
        Presence presence;
        /// <summary>
        /// This attibute specifies the relevant string for the border object.
        /// </summary>

        [XFAXMLProperty("relevant")]
        CData relevant;

        /// <summary>
        /// Dom element. Provides free-form information about the element, content or attribute that the extras element is a child of.
        /// </summary>
        [XFAXMLElement("extras")]
        Extras extras;
        /// <summary>
        /// Dom element. Controls the fill characteristics of the border object.
        /// </summary>
        [XFAXMLElement("fill")]
        Fill fill;
        /// <summary>
        /// Dom element. Sets the margins of each border inset.
        /// </summary>
        [XFAXMLElement("margin")]
        Margin margin;
        /// <summary>
        /// Dom element collection.
        /// </summary>
        [XFAXMLChild("corner")]
        Children<Corner
            > corners = new Children<Corner
                >();
        /// <summary>
        /// Dom element collection.
        /// </summary>
        [XFAXMLChild("edge")]
        Children<Edge
            > edges = new Children<Edge
                >();

        /// <param name="parent"></param>
        public Border(BoxModel parent) : base(parent)
        {

        }
        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Border() : base(null) { }

        /// <summary>
        /// This attibute specifies the BreakBehavior for this border object.
        /// </summary>
        public CloseOpen Break
        {
            get
            {
                return _break;
            }
        }
        /// <summary>
        /// This attibute specifies the MaterialStyle for this border object.
        /// </summary>
        public Hand Hand
        {
            get
            {
                return hand;
            }
        }
        /// <summary>
        /// This attibute specifies the BoundingBoxBehavior for this border object.
        /// </summary>
        public Presence Presence
        {
            get
            {
                return presence;
            }
        }

        /// <summary>
        /// This attibute specifies the relevant string for the border object.
        /// </summary>
        public CData Relevant
        {
            get
            {
                return relevant;
            }
        }
        /// <summary>
        /// Dom element collection.
        /// </summary>
        public Children<Corner> Corners
        {
            get
            {
                return corners;
            }
        }
        /// <summary>
        ///Dom element collection.
        /// </summary>
        public Children<Edge> Edges
        {
            get
            {
                return edges;
            }
        }
        /// <summary>
        /// Dom element. Provides free-form information about the element, content or attribute that the extras element is a child of.
        /// </summary>
        public Extras Extras
        {
            get
            {
                return extras;
            }
        }
        /// <summary>
        /// Dom element. Controls the fill characteristics of the border object.
        /// </summary>
        public Fill Fill
        {
            get
            {
                return fill;
            }
        }
        /// <summary>
        /// Dom element. Sets the margins of each border inset.
        /// </summary>
        public Margin Margin
        {
            get
            {
                return margin;
            }
        }

        /// <summary>
        /// The explicit IBorder members forward to the public properties.
        /// </summary>
        CloseOpen IBorder.Break => Break;

        /// <summary>
        /// Builds a new list on every read, so callers get a snapshot that is separate from the
        /// child collection.
        /// </summary>
        IEnumerable<Interfaces.ICorner> IBorder.Corners
        {
            get
            {
                var items = new List<Interfaces.ICorner>();

                // Returns an empty list, not null, when there is no collection.
                if (Corners == null)
                {
                    return items;
                }

                foreach (var c in Corners)
                {
                    items.Add(c);
                }

                return items;
            }
        }

        /// <summary>
        /// Same copying as Corners, but returned as a read-only list for indexed access.
        /// </summary>
        IReadOnlyList<Interfaces.IEdge> IBorder.Edges
        {
            get
            {
                var items = new List<Interfaces.IEdge>();

                if (Edges == null)
                {
                    return items;
                }

                foreach (var c in Edges)
                {
                    items.Add(c);
                }

                return items;
            }
        }

        Interfaces.IExtras IBorder.Extras => Extras;
        

        IFill IBorder.Fill => Fill;


        Hand IBorder.Hand => Hand;

        IMargin IBorder.Margin => Margin;


        Presence IBorder.Presence => Presence;

        /// <summary>
        /// Converts the relevant CData to a plain string for interface callers.
        /// </summary>
        string IBorder.Relevant => (string)Relevant;
    }
}
