/*
 * Models the XFA fill element as a Formatting node with five optional fill-style children: linear,
 * pattern, radial, solid and stipple. Each child is bound from a child element and exposed
 * read-only, and the interface members hand out the same objects under their interface types. The
 * constructor makes sure a Color exists by creating a white one when none is set.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("fill")]
    internal class Fill : Formatting, Interfaces.IFill, Interfaces.IFormatting
    {
        [XFAXMLElement("linear")]
        Linear linear;

        [XFAXMLElement("pattern")]
        Pattern pattern;

        [XFAXMLElement("radial")]
        Radial radial;

        [XFAXMLElement("solid")]
        Solid solid;

        [XFAXMLElement("stipple")]
        Stipple stipple;

        /// <summary>
        /// The parameterless constructor chains here with a null parent, so both construction paths
        /// get the white default.
        /// </summary>
        public Fill(Formatting parent) : base(parent)
        {
            // If there is no color node, default to White.
            if (Color == null)
            {
                Color = new Color();
                // The value is a comma-separated red, green, blue triple, with each component at
                // its maximum of 255.
                Color.SetValue(new CData("255,255,255"));
            }
        }

        public Fill() : this(null) { }


        public Linear Linear
        {
            get
            {
                return linear;
            }
        }


        public Pattern Pattern
        {
            get
            {
                return pattern;
            }
        }


        public Radial Radial
        {
            get
            {
                return radial;
            }
        }


        public Solid Solid
        {
            get
            {
                return solid;
            }
        }


        public Stipple Stipple
        {
            get
            {
                return stipple;
            }
        }

        /// <summary>
        /// Each interface member returns whatever the matching field holds, which stays null unless
        /// the element binding assigns it.
        /// </summary>
        Interfaces.ILinear Interfaces.IFill.Linear => Linear;

        Interfaces.IPattern Interfaces.IFill.Pattern => Pattern;

        Interfaces.IRadial Interfaces.IFill.Radial => Radial;

        Interfaces.ISolid Interfaces.IFill.Solid => Solid;

        Interfaces.IStipple Interfaces.IFill.Stipple => Stipple;
    }
}
