/*
 * Formatting maps presence, stroke, thickness, color and extras. Para extends it with paragraph
 * attributes such as alignment, margins, spacing, tab settings, orphans, widows and hyphenation.
 * Most fields carry initial values of zero, and thickness starts at 0.5pt. Each class also
 * implements its interface explicitly. Those members forward to the public properties and turn
 * CData values into strings.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Common;
    using DOMAbstractFactory;
    using Interfaces;

    internal class Formatting : TemplateElement, Mirilix.XFA.Interfaces.IFormatting
    {
        [XFAXMLProperty("presence")]
        private Presence presence;
        [XFAXMLProperty("stroke")]
        private Stroke stroke;
        /// <summary>
        /// Starts at 0.5pt before any attribute is mapped.
        /// </summary>
        [XFAXMLProperty("thickness")]
        private Measurement thickness = new Measurement(0.5f, MeasurementUnits.pt);
        [XFAXMLElement("color")]
        private Color color;
        [XFAXMLElement("extras")]
        private Extras extras;

        public Formatting(TemplateElement parent) : base(parent) { }
        public Formatting() : this(null) { }

        public Presence Presence { get { return presence; } }
        public Stroke Stroke { get { return stroke; } }
        public Measurement Thickness { get { return thickness; } }

        /// <summary>
        /// Color is the only settable property here. The IFormatting.Color member reads through it,
        /// so a value set here is what interface callers see.
        /// </summary>
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public Extras Extras { get { return extras; } }

        /// <summary>
        /// Returned as IColor, so the Color type has to implement IColor for this to compile.
        /// </summary>
        IColor Interfaces.IFormatting.Color
        {
            get
            {
                return Color;
            }
        }

        IExtras Interfaces.IFormatting.Extras
        {
            get
            {
                return Extras;
            }
        }

        Presence Mirilix.XFA.Interfaces.IFormatting.Presence
        {
            get
            {
                return Presence;
            }
        }

        Stroke Mirilix.XFA.Interfaces.IFormatting.Stroke
        {
            get
            {
                return Stroke;
            }
        }

        Measurement Mirilix.XFA.Interfaces.IFormatting.Thickness
        {
            get
            {
                return Thickness;
            }
        }
    }

    internal class Para : Formatting, Mirilix.XFA.Interfaces.IPara
    {
        [XFAXMLProperty("hAlign")]
        private HAlign hAlign;
        /// <summary>
        /// lineHeight gives its unit as pt explicitly, while the margin and spacing fields below
        /// start from a plain 0 through an implicit conversion to Measurement.
        /// </summary>
        [XFAXMLProperty("lineHeight")]
        private Measurement lineHeight = new Measurement(0, MeasurementUnits.pt);
        [XFAXMLProperty("marginLeft")]
        private Measurement marginLeft = 0;
        [XFAXMLProperty("marginRight")]
        private Measurement marginRight = 0;
        /// <summary>
        /// Orphans and widows use the Integer wrapper with an initial value of 0, and IPara exposes
        /// them as IInteger.
        /// </summary>
        [XFAXMLProperty("orphans")]
        private Integer orphans = new Integer(0);
        [XFAXMLProperty("preserve")]
        private CData preserve;
        [XFAXMLProperty("radixOffset")]
        private Measurement radixOffset = 0;
        [XFAXMLProperty("spaceAbove")]
        private Measurement spaceAbove = 0;
        [XFAXMLProperty("spaceBelow")]
        private Measurement spaceBelow = 0;
        [XFAXMLProperty("tabDefault")]
        private CData tabDefault;
        [XFAXMLProperty("tabStops")]
        private CData tabStops;
        [XFAXMLProperty("textIndent")]
        private Measurement textIndent = 0;
        [XFAXMLProperty("vAlign")]
        private VAlign vAlign;
        [XFAXMLProperty("widows")]
        private Integer widows = new Integer(0);
        [XFAXMLElement("hyphenation")]
        private Hyphenation hyphenation;

        public Para(TemplateElement parent) : base(parent) { }
        public Para() : base(null) { }

        public HAlign HAlign { get { return hAlign; } }
        public Measurement LineHeight { get { return lineHeight; } }
        public Measurement MarginLeft { get { return marginLeft; } }
        public Measurement MarginRight { get { return marginRight; } }
        public Integer Orphans { get { return orphans; } }
        public CData Preserve { get { return preserve; } }
        public Measurement RadixOffset { get { return radixOffset; } }
        public Measurement SpaceAbove { get { return spaceAbove; } }
        public Measurement SpaceBelow { get { return spaceBelow; } }
        public CData TabDefault { get { return tabDefault; } }
        public CData TabStops { get { return tabStops; } }
        public Measurement TextIndent { get { return textIndent; } }
        public VAlign VAlign { get { return vAlign; } }
        /// <summary>
        /// Despite its name, this property returns the widows field. There is no Widows property,
        /// so IPara.Integer is how widows reaches interface callers.
        /// </summary>
        public Integer Integer { get { return widows; } }
        public Hyphenation Hyphenation { get { return hyphenation; } }

        HAlign IPara.HAlign
        {
            get
            {
                return HAlign;
            }
        }

        /// <summary>
        /// Forwards the widows value through the Integer property above.
        /// </summary>
        IInteger IPara.Integer
        {
            get
            {
                return Integer;
            }
        }

        Measurement IPara.LineHeight
        {
            get
            {
                return LineHeight;
            }
        }

        Measurement IPara.MarginLeft
        {
            get
            {
                return MarginLeft;
            }
        }

        Measurement IPara.MarginRight
        {
            get
            {
                return MarginRight;
            }
        }

        IInteger IPara.Orphans
        {
            get
            {
                return Orphans;
            }
        }

        string IPara.Preserve
        {
            get
            {
                // Returns null if no preserve attribute was parsed.
                return Preserve == null ? null : Preserve.ToString();
            }
        }

        Measurement IPara.RadixOffset
        {
            get
            {
                return RadixOffset;
            }
        }

        Measurement IPara.SpaceAbove
        {
            get
            {
                return SpaceAbove;
            }
        }

        Measurement IPara.SpaceBelow
        {
            get
            {
                return SpaceBelow;
            }
        }

        /// <summary>
        /// Unlike Preserve above, TabDefault and TabStops go straight through CData's explicit
        /// string cast with no null check here.
        /// </summary>
        string IPara.TabDefault
        {
            get
            {
                return (string)TabDefault;
            }
        }

        string IPara.TabStops
        {
            get
            {
                return (string)TabStops;
            }
        }

        Measurement IPara.TextIndent
        {
            get
            {
                return TextIndent;
            }
        }

        VAlign IPara.VAlign
        {
            get
            {
                return VAlign;
            }
        }
    }
}
