/*
 * Holds the item values of a template items element, with one typed list per value kind (boolean,
 * date, dateTime, decimal, exData, float, image, integer, text and time), each tagged with the XML
 * child name it is filled from, plus presence, ref and save properties. Every list starts empty
 * when the object is constructed. Children and ChildrenCount flatten these lists on each read
 * instead of storing the result. The IItems members expose the same data through interface types,
 * including a string view of every child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    [Mirilix.XFA.Common.DOMXFAName("items")]
    internal class Items : Mirilix.XFA.DOMTemplate.TemplateElement, Mirilix.XFA.Interfaces.IItems
    {
        public Items() : base(null)
        {
        }

        /// <summary>
        /// Counts children of every item type, so it matches Children.Count.
        /// </summary>
        public override int ChildrenCount
        {
            get
            {
                // Example: with two texts and one integer and every other list empty, the sum is 1
                // + 2 = 3; a freshly built Items returns 0.
                int childrenCount = 0;
                if (Booleans != null) childrenCount += Booleans.Count();
                if (Dates != null) childrenCount += Dates.Count();
                if (DateTimes != null) childrenCount += DateTimes.Count();
                if (Decimals != null) childrenCount += Decimals.Count();
                if (ExDatas != null) childrenCount += ExDatas.Count();
                if (Floats != null) childrenCount += Floats.Count();
                if (Images != null) childrenCount += Images.Count();
                if (Texts != null) childrenCount += Texts.Count();
                if (Integers != null) childrenCount += Integers.Count();
                if (Times != null) childrenCount += Times.Count();
                return childrenCount;
            }
        }

        public override System.Collections.Generic.IReadOnlyList<DOMRoots.DOMElement> Children
        {
            get 
            {
                // A new list is built on each read, so callers get a snapshot that later additions
                // to the typed lists do not change, and the kinds always appear grouped in this
                // fixed order, whatever their order in the source XML.
                var children = new List<DOMElement>();
                if (Booleans != null) children.AddRange(Booleans);
                if (Dates != null) children.AddRange(Dates);
                if (DateTimes != null) children.AddRange(DateTimes);
                if (Decimals != null) children.AddRange(Decimals);
                if (ExDatas != null) children.AddRange(ExDatas);
                if (Floats != null) children.AddRange(Floats);
                if (Images != null) children.AddRange(Images);
                if (Integers != null) children.AddRange(Integers);
                if (Texts != null) children.AddRange(Texts);
                if (Times != null) children.AddRange(Times);
                return children;
            }
            // Assigned values go to the base class storage, and the getter above never reads them,
            // so it keeps reflecting only the typed lists.
            protected set 
            { 
                base.Children = value; 
            }
        }

        /// <summary>
        /// Filled from the presence property; because the setter discards its value, this field can
        /// change only through direct field access.
        /// </summary>
        [Mirilix.XFA.DOMAbstractFactory.XFAXMLProperty("presence")]
        private Presence presence;
        public Presence Presence
        {
            get { return presence; }
            set { } //ignored
        }

        [Mirilix.XFA.DOMAbstractFactory.XFAXMLChild("boolean")]
        private Mirilix.XFA.DOMRoots.Children<XFABoolean> booleans = new DOMRoots.Children<XFABoolean>();
        public Mirilix.XFA.DOMRoots.Children<XFABoolean> Booleans
        {
            get { return booleans; }
        }

        [Mirilix.XFA.DOMAbstractFactory.XFAXMLChild("date")]
        private Mirilix.XFA.DOMRoots.Children<XFADate> dates = new DOMRoots.Children<XFADate>();
        public Mirilix.XFA.DOMRoots.Children<XFADate> Dates
        {
            get { return dates; }
        }

        [Mirilix.XFA.DOMAbstractFactory.XFAXMLChild("dateTime")]
        private Mirilix.XFA.DOMRoots.Children<XFADateTime> dateTimes = new DOMRoots.Children<XFADateTime>();
        public Mirilix.XFA.DOMRoots.Children<XFADateTime> DateTimes
        {
            get { return dateTimes; }
        }

        [Mirilix.XFA.DOMAbstractFactory.XFAXMLChild("decimal")]
        private Mirilix.XFA.DOMRoots.Children<XFADecimal> decimals = new DOMRoots.Children<XFADecimal>();
        public Mirilix.XFA.DOMRoots.Children<XFADecimal> Decimals
        {
            get { return decimals; }
        }

        [Mirilix.XFA.DOMAbstractFactory.XFAXMLChild("exData")]
        private Mirilix.XFA.DOMRoots.Children<ExData> exDatas = new DOMRoots.Children<ExData>();
        public Mirilix.XFA.DOMRoots.Children<ExData> ExDatas
        {
            get { return exDatas; }
        }

        [Mirilix.XFA.DOMAbstractFactory.XFAXMLChild("float")]
        private Mirilix.XFA.DOMRoots.Children<XFAFloat> floats = new DOMRoots.Children<XFAFloat>();
        public Mirilix.XFA.DOMRoots.Children<XFAFloat> Floats
        {
            get { return floats; }
        }

        /// <summary>
        /// Named _ref because ref is a reserved C# word; filled from the ref property.
        /// </summary>
        [XFAXMLProperty("ref")]
        private Mirilix.XFA.Common.CData _ref;
        public Mirilix.XFA.Common.CData Ref
        {
            get { return _ref; }
        }

        [Mirilix.XFA.DOMAbstractFactory.XFAXMLChild("image")]
        private Mirilix.XFA.DOMRoots.Children<XFAImage> images = new DOMRoots.Children<XFAImage>();
        public Mirilix.XFA.DOMRoots.Children<XFAImage> Images
        {
            get { return images; }
        }

        [Mirilix.XFA.DOMAbstractFactory.XFAXMLChild("integer")]
        private Mirilix.XFA.DOMRoots.Children<Integer> integers = new DOMRoots.Children<Integer>();
        public Mirilix.XFA.DOMRoots.Children<Integer> Integers
        {
            get { return integers; }
        }

        [Mirilix.XFA.DOMAbstractFactory.XFAXMLChild("text")]
        private Mirilix.XFA.DOMRoots.Children<Text> texts = new DOMRoots.Children<Text>();
        public Mirilix.XFA.DOMRoots.Children<Text> Texts
        {
            get { return texts; }
        }

        [Mirilix.XFA.DOMAbstractFactory.XFAXMLChild("time")]
        private Mirilix.XFA.DOMRoots.Children<XFATime> times = new DOMRoots.Children<XFATime>();
        public Mirilix.XFA.DOMRoots.Children<XFATime> Times
        {
            get { return times; }
        }

        /// <summary>
        /// Save is typed as Save both here and in IItems, so the interface member returns this same
        /// object.
        /// </summary>
        [XFAXMLProperty("save")]
        private Save save;
        public Save Save { get { return save; } }
        
        #region IItems Members

        int Mirilix.XFA.Interfaces.IItems.ChildrenCount
        {
            get { return ChildrenCount; }
        }

        Save Mirilix.XFA.Interfaces.IItems.Save
        {
            get { return Save; }
        }

        /// <summary>
        /// Texts and Integers are handed out as the same list objects, so changes to them show
        /// through these interface views.
        /// </summary>
        IReadOnlyList<Mirilix.XFA.Interfaces.IText> Mirilix.XFA.Interfaces.IItems.Texts
        {
            get { return Texts; }
        }

        IReadOnlyList<Mirilix.XFA.Interfaces.IInteger> Mirilix.XFA.Interfaces.IItems.Integers
        {
            get { return Integers; }
        }

        /// <summary>
        /// Builds a fresh list of strings by calling ToString on each child of Children, keeping
        /// its order; with two texts and one integer the result has three entries, the integer
        /// first.
        /// </summary>
        IReadOnlyList<string> Mirilix.XFA.Interfaces.IItems.Children
        {
            get 
            {
                List<string> children = new List<string>();
                foreach (var child in this.Children)
                {
                    children.Add(child.ToString());
                }
                return children; 
            }
        }

        #endregion
    }
}
