/*
 * Models the template "extras" element as a container of typed child collections, one per kind of
 * child value plus a collection of nested extras, and implements IExtras. Each of the twelve
 * collections is created when the object is built and returned as is by its getter, so every
 * caller reads and adds to the same collections the element holds. Nothing else is stored; the
 * element's meaning lies entirely in which children these collections contain.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.DOMRoots;

    using Mirilix.XFA.Interfaces;

    [DOMXFAName("extras")]
    internal class Extras : TemplateElement, IExtras
    {
        /// <summary>
        /// Each initializer makes sure its collection exists before any child is added, so no
        /// getter here returns null unless a field is replaced.
        /// </summary>
        [XFAXMLChild("boolean")]
        private Children<XFABoolean> booleans = new Children<XFABoolean>();

        [XFAXMLChild("date")]
        private Children<XFADate> dates = new Children<XFADate>();

        [XFAXMLChild("dateTime")]
        private Children<XFADateTime> dateTimes = new Children<XFADateTime>();

        [XFAXMLChild("decimal")]
        private Children<XFADecimal> decimals = new Children<XFADecimal>();

        [XFAXMLChild("exData")]
        private Children<ExData> exDatas = new Children<ExData>();

        [XFAXMLChild("exObject")]
        private Children<ExObject> exObjects = new Children<ExObject>();

        /// <summary>
        /// Returned by the XFAFloats getter, whose name does not follow the field's as the other
        /// getters do.
        /// </summary>
        [XFAXMLChild("float")]
        private Children<XFAFloat> floats = new Children<XFAFloat>();

        [XFAXMLChild("image")]
        private Children<XFAImage> images = new Children<XFAImage>();

        [XFAXMLChild("integer")]
        private Children<Integer> integers = new Children<Integer>();

        [XFAXMLChild("text")]
        private Children<Text> texts = new Children<Text>();

        [XFAXMLChild("time")]
        private Children<XFATime> times = new Children<XFATime>();

        /// <summary>
        /// A collection of the enclosing type itself, so extras can contain further extras nested
        /// inside.
        /// </summary>
        [XFAXMLChild("extras")]
        private Children<Extras> extrass = new Children<Extras>();
        
        /// <summary>
        /// The parent is a TemplateElement, so extras attach only to the template tree, not to
        /// configuration elements.
        /// </summary>
        public Extras(TemplateElement parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Calls the base constructor with null directly; this matches calling the other
        /// constructor with null, since that one adds nothing.
        /// </summary>
        public Extras()
            : base(null)
        {
        }

        public Children<XFABoolean> Booleans
        {
            get
            {
                return this.booleans;
            }
        }

        public Children<XFADate> Dates
        {
            get
            {
                return this.dates;
            }
        }

        public Children<XFADateTime> DateTimes
        {
            get
            {
                return this.dateTimes;
            }
        }

        public Children<XFADecimal> Decimals
        {
            get
            {
                return this.decimals;
            }
        }

        public Children<ExData> ExDatas
        {
            get
            {
                return this.exDatas;
            }
        }

        public Children<ExObject> ExObjects
        {
            get
            {
                return this.exObjects;
            }
        }

        public Children<XFAFloat> XFAFloats
        {
            get
            {
                return this.floats;
            }
        }

        public Children<XFAImage> Images
        {
            get
            {
                return this.images;
            }
        }

        public Children<Integer> Integers
        {
            get
            {
                return this.integers;
            }
        }

        public Children<Text> Texts
        {
            get
            {
                return this.texts;
            }
        }

        public Children<XFATime> Times
        {
            get
            {
                return this.times;
            }
        }

        /// <summary>
        /// The doubled "s" forms the plural of Extras; it returns the nested extras collection.
        /// </summary>
        public Children<Extras> Extrass
        {
            get
            {
                return this.extrass;
            }
        }
    }
}
