/*
 * Template content describing an arc: circular, hand, start and sweep angles, plus optional edge
 * and fill child elements. Fields are bound to XML names through attributes and exposed read-only,
 * and the IArc members forward to the public properties.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMConfig;
using Mirilix.XFA.DOMLayout;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.XMLSchema;

namespace Mirilix.XFA.DOMTemplate
{
    class Arc : FixedContent, ILayoutDisplayable, IArc
    {
        [XFAXMLProperty("circular")]
        BinaryValue circular;
        public BinaryValue Circular
        {
            get { return circular; }
        }

        [XFAXMLProperty("hand")]
        Hand hand = null;
        public Hand Hand
        {
            get { return hand; }
        }

        /// <summary>
        /// The float cast goes through Angle's implicit conversion, which builds a degree-unit
        /// Angle, so an unset start angle is 0 degrees.
        /// </summary>
        [XFAXMLProperty("startAngle")]
        Angle startAngle = (Angle)0.0f;
        public Angle StartAngle
        {
            get { return startAngle; }
        }

        /// <summary>
        /// Defaults to 360 degrees in the same way, so an arc without a sweepAngle value spans a
        /// full turn from its start angle.
        /// </summary>
        [XFAXMLProperty("sweepAngle")]
        Angle sweepAngle = (Angle)360.0f;
        public Angle SweepAngle
        {
            get { return sweepAngle; }
        }

        [XFAXMLElement("edge")]
        Edge edge = null;
        public Edge Edge
        {
            get { return edge; }
        }

        [XFAXMLElement("fill")]
        Fill fill = null;
        public Fill Fill
        {
            get { return fill; }
        }

        public Arc()
        {
        }

        #region IArc Implementation
        BinaryValue IArc.Circular
        {
            get
            {
                return Circular;
            }
        }

        /// <summary>
        /// Edge and Fill are returned as their interface types; when no child element exists, the
        /// caller gets null.
        /// </summary>
        IEdge IArc.Edge
        {
            get
            {
                return Edge;
            }
        }

        IFill IArc.Fill
        {
            get
            {
                return Fill;
            }
        }

        Angle IArc.StartAngle
        {
            get
            {
                return StartAngle;
            }
        }

        Angle IArc.SweepAngle
        {
            get
            {
                return SweepAngle;
            }
        }
        #endregion
    }
}
