/*
 * Collects a desc element's typed children into ten separate collections, one per child kind, each
 * tagged with its XML child name. Each collection is created empty, so no getter returns null
 * unless the field is replaced. The Children override flattens the collections into a single list
 * for code that walks the element tree generically, and forbids setting that list. The class is
 * marked to be left out of the layout background.
 */
namespace Mirilix.XFA.DOMTemplate 
{
    using System.Collections.Generic;
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.DOMRoots;
    using Mirilix.XFA.Interfaces;
    using Layout = Mirilix.XFA.DOMLayout;

    [DOMXFAName("desc")]
    [Layout.ExcludeFromLayoutBackground()]
    internal class Desc : TemplateElement, IDesc
    {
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

        public Desc(TemplateElement parent) 
            : base(parent)
        {
        }

        public Desc()
            : base(null)
        {
        }

        public Children<XFABoolean> Booleans 
        {
            get { return this.booleans; }
        }

        public Children<XFADate> Dates 
        {
            get { return this.dates; }
        }

        public Children<XFADateTime> DateTimes
        {
            get { return this.dateTimes; }
        }

        public Children<XFADecimal> Decimals
        {
            get { return this.decimals; }
        }
        
        public Children<ExData> ExDatas
        {
            get { return this.exDatas; }
        }

        public Children<XFAFloat> Floats
        {
            get { return this.floats; }
        }

        public Children<XFAImage> Images
        {
            get { return this.images; }
        }

        public Children<Integer> Integers
        {
            get { return this.integers; }
        }

        public Children<Text> Texts
        {
            get { return this.texts; }
        }

        public Children<XFATime> Times 
        {
            get { return this.times; }
        }

        /// <summary>
        /// Builds a new list on every read, so repeated reads allocate and changes to the returned
        /// list do not reach the collections. Kinds are appended in a fixed order, booleans through
        /// times, so order is only kept within a kind: a desc holding a text and then a boolean
        /// yields the boolean first.
        /// </summary>
        public override IReadOnlyList<DOMElement> Children
        {
            get
            {
                var list = new List<DOMElement>();

                // The null checks cover a collection that has been replaced with null; with the
                // initializers all ten are present, and an empty one adds nothing.
                if (Booleans != null)
                    list.AddRange(Booleans);

                if (Dates != null)
                    list.AddRange(Dates);

                if (DateTimes != null)
                    list.AddRange(DateTimes);

                if (Decimals != null)
                    list.AddRange(Decimals);

                if (ExDatas != null)
                    list.AddRange(ExDatas);

                if (Floats != null)
                    list.AddRange(Floats);

                if (Images != null)
                    list.AddRange(Images);

                if (Integers != null)
                    list.AddRange(Integers);

                if (Texts != null)
                    list.AddRange(Texts);

                if (Times != null)
                    list.AddRange(Times);

                return list;
            }
            // Any attempt to assign Children on a Desc, including from base-class code, throws
            // InvalidOperationException, because the list is always derived from the typed
            // collections.
            protected set { throw new System.InvalidOperationException(); }
        }
    }
}
