using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Shared base for the fill variants. It holds the optional color and extras children, each of
    /// which is null when absent.
    /// </summary>
    internal class FillType : TemplateElement
    {
        /// <summary>
        /// Dom element. An element that describes a color as red, green and blue values. The default value is #FFFFFF.
        /// </summary>
        [XFAXMLElement("color")]
        Color color;
        /// <summary>
        /// Dom element. Provides free-form information about the element, content or attribute that the extras element is a child of.
        /// </summary>
        [XFAXMLElement("extras")]
        Extras extras;

        /// <param name="parent"></param>
        public FillType(TemplateElement parent) : base(parent)
        {
        }
        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public FillType() : this(null) { }

        /// <summary>
        /// Dom element. An element that describes a color as red, green and blue values. The default value is #FFFFFF.
        /// </summary>
        public Color Color
        {
            // Null when the fill variant has no color child.
            get
            {
                return color;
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
    }

    /// <summary>
    /// Dom element for <see cref="DOMXFAName"/>
    /// </summary>
    [DOMXFAName("stipple")]
    internal class Stipple : FillType, Interfaces.IStipple
    {
        /// <summary>
        /// Stipple rate. The default value is 50.
        /// </summary>
        [XFAXMLProperty("rate")]
        Integer rate = new Integer(50);

        /// <param name="parent"></param>
        public Stipple(FillType parent) : base(parent)
        {

        }
        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Stipple() : this(null) { }

        /// <summary>
        /// Stipple rate. The default value is 50.
        /// </summary>
        public Integer Rate
        {
            // Defaults to 50 when the rate attribute is absent.
            get
            {
                return rate;
            }
        }

        /// <summary>
        /// Returns the same Integer object that Rate returns.
        /// </summary>
        Interfaces.IInteger Interfaces.IStipple.Rate => Rate;
    }

    /// <summary>
    /// Dom element for <see cref="DOMXFAName"/>
    /// </summary>
    [DOMXFAName("solid")]

    internal class Solid : FillType, Interfaces.ISolid
    {
        /// <param name="parent"></param>
        public Solid(FillType parent) : base(parent)
        {

        }
        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Solid() : this(null) { }
    }

    /// <summary>
    /// Dom element for <see cref="DOMXFAName"/>
    /// </summary>
    [DOMXFAName("radial")]

    internal class Radial : FillType, Interfaces.IRadial
    {
        /// <summary>
        /// Variables 
        /// </summary>
        [XFAXMLProperty("type")]
        RadialElementType radialElementType;

        /// <param name="parent"></param>
        public Radial(FillType parent) : base(parent)
        {

        }
        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Radial() : this(null) { }

        /// <summary>
        /// Variables 
        /// </summary>
        public RadialElementType RadialElementType
        {
            // Returns the parsed "type" attribute of the radial fill.
            get
            {
                return radialElementType;
            }
        }
    }
    /// <summary>
    /// Dom element for <see cref="DOMXFAName"/>
    /// </summary>
    [DOMXFAName("pattern")]
    internal class Pattern : FillType, Interfaces.IPattern
    {
        /// <summary>
        /// The type of pattern fill (CData content).
        /// </summary>
        [XFAXMLProperty("type")]
        PatternElementType patternElementType;

        /// <param name="parent"></param>
        public Pattern(FillType parent) : base(parent)
        {

        }
        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Pattern() : this(null) { }

        /// <summary>
        /// The type of pattern fill (CData content).
        /// </summary>
        public PatternElementType PatternElementType
        {
            // Returns the parsed "type" attribute of the pattern fill.
            get
            {
                return patternElementType;
            }
        }
    }
    /// <summary>
    /// Dom element for <see cref="DOMXFAName"/>
    /// </summary>
    [DOMXFAName("linear")]
    internal class Linear : FillType, Interfaces.ILinear
    {
        /// <summary>
        /// Variables 
        /// </summary>
        [XFAXMLProperty("type")]
        LinearElementType linearElementType;

        /// <param name="parent"></param>
        public Linear(FillType parent) : base(parent)
        {

        }
        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Linear() : this(null) { }

        /// <summary>
        /// Variables 
        /// </summary>
        public LinearElementType LinearElementType
        {
            // Returns the parsed "type" attribute of the linear fill.
            get
            {
                return linearElementType;
            }
        }
    }
}
