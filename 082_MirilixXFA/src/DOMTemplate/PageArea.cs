/*
 * Holds a template page area: its attributes, its single optional elements and its repeated child
 * collections, all filled in by the reflective deserializer according to the XFAXML attributes on
 * the private fields. Callers read the data through public properties, or through the IPageArea,
 * IBindable and IOccur views implemented explicitly. The IBindable members make a page area match
 * no data: no match, an empty reference and any data type accepted. The IOccur counts come from
 * the occur element through static helpers. Children builds a flat list of child nodes, grouped by
 * kind.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMAbstractSerializer;
using Mirilix.XFA.DOMAbstractValidation;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMLayout;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Interfaces;
using System;
using System.Collections.Generic;

namespace Mirilix.XFA.DOMTemplate
{
    [ExcludeFromLayoutBackground]
    [DOMXFAName("pageArea")]
    [XFAXMLDataSerializable]
    internal class PageArea : PhysicalSurfaceContainer, IBindable, ILayoutPhysical, IPageArea, ILayoutArea, IOccur
    {
        /// <summary>
        /// The parent is handed to the base container unchanged; null is allowed and is what the
        /// parameterless constructor passes.
        /// </summary>
        public PageArea(Container parent) : base(parent)
        {
        }

        /// <summary>
        /// The deserializer creates page areas with Activator.CreateInstance, which needs this
        /// parameterless constructor; the parent is set afterwards through the Parent property.
        /// </summary>
        public PageArea() : this(null)
        {
        }

        public Children<Area> Areas
        {
            get
            {
                return this.areas;
            }
        }

        public BlankOrNotBlank BlankOrNotBlank
        {
            get
            {
                return this.blankOrNotBlank;
            }
        }

        /// <summary>
        /// The list is grouped by kind, not by document order: fields, subforms, exclusion groups,
        /// draws, areas, then content areas. A page area holding a draw and then a field therefore
        /// lists the field first.
        /// </summary>
        public override IReadOnlyList<DOMElement> Children
        {
            get
            {
                // A new list is built on each read, so adding to the returned list does not change
                // the page area.
                List<DOMElement> children = new List<DOMElement>();
                if (this.Fields != null)
                {
                    children.AddRange(this.Fields);
                }
                if (this.SubForms != null)
                {
                    children.AddRange(this.SubForms);
                }
                if (this.ExclusionGroups != null)
                {
                    children.AddRange(this.ExclusionGroups);
                }
                if (this.Draws != null)
                {
                    children.AddRange(this.Draws);
                }
                if (this.Areas != null)
                {
                    children.AddRange(this.Areas);
                }
                if (this.ContentAreas != null)
                {
                    children.AddRange(this.ContentAreas);
                }
                return children;
            }
            protected set
            {
                base.Children = value;
            }
        }

        public Children<ContentArea> ContentAreas
        {
            get
            {
                return this.contentAreas;
            }
        }

        public Desc Desc
        {
            get
            {
                return this.desc;
            }
        }

        public Children<Draw> Draws
        {
            get
            {
                return this.draws;
            }
        }

        public Children<ExclusionGroup> ExclusionGroups
        {
            get
            {
                return this.exclusionGroups;
            }
        }

        public Extras Extras
        {
            get
            {
                return this.extras;
            }
        }

        public Children<Field> Fields
        {
            get
            {
                return this.fields;
            }
        }

        /// <summary>
        /// Page areas take no part in data binding, so the match is fixed at none whatever the
        /// template says.
        /// </summary>
        BindMatch IBindable.Match
        {
            get
            {
                return BindMatch.none;
            }
        }

        /// <summary>
        /// There is no binding reference, so the empty string converts to the CData result.
        /// </summary>
        CData IBindable.Ref
        {
            get
            {
                return string.Empty;
            }
        }

        public Integer InitialNumber
        {
            get
            {
                return this.initialNumber;
            }
        }

        public Occur Occur
        {
            get
            {
                return this.occur;
            }
        }

        public Integer Numbered
        {
            get
            {
                return this.numbered;
            }
        }

        public Medium Medium
        {
            get
            {
                return this.medium;
            }
        }

        public OddOrEven OddOrEven
        {
            get
            {
                return this.oddOrEven;
            }
        }

        public PagePosition PagePosition
        {
            get
            {
                return this.pagePosition;
            }
        }

        public CData Relevant
        {
            get
            {
                return this.relevant;
            }
        }

        public Children<SubForm> SubForms
        {
            get
            {
                return this.subForms;
            }
        }

        /// <summary>
        /// Every data type is accepted; with the match fixed at none, this check has no effect on
        /// the result.
        /// </summary>
        bool IBindable.MatchesBindingDataType(XFAData data)
        {
            return true;
        }

        /// <summary>
        /// The concrete collection is returned as the interface sequence through IEnumerable
        /// covariance; no copy is made.
        /// </summary>
        IEnumerable<IArea> IPageArea.Areas
        {
            get
            {
                return this.Areas;
            }
        }

        BlankOrNotBlank IPageArea.BlankOrNotBlank
        {
            get
            {
                return this.BlankOrNotBlank;
            }
        }

        IEnumerable<IContentArea> IPageArea.ContentAreas
        {
            get
            {
                return this.ContentAreas;
            }
        }

        IDesc IPageArea.Desc
        {
            get
            {
                return this.Desc;
            }
        }

        IExtras IPageArea.Extras
        {
            get
            {
                return this.Extras;
            }
        }

        IInteger IPageArea.InitialNumber
        {
            get
            {
                return this.InitialNumber;
            }
        }

        IInteger IPageArea.Numbered
        {
            get
            {
                return this.Numbered;
            }
        }

        OddOrEven IPageArea.OddOrEven
        {
            get
            {
                return this.OddOrEven;
            }
        }

        PagePosition IPageArea.PagePosition
        {
            get
            {
                return this.PagePosition;
            }
        }

        string IPageArea.Relevant
        {
            get
            {
                return this.Relevant;
            }
        }

        IEnumerable<ISubForm> IPageArea.SubForms
        {
            get
            {
                return this.SubForms;
            }
        }

        /// <summary>
        /// Each IOccur member hands the occur field to a static helper, so a missing occur element
        /// is handled in one place.
        /// </summary>
        IExtras IOccur.Extras
        {
            get
            {
                return PageArea.GetOccurExtrasLogic(this.occur);
            }
        }

        int IOccur.Initial
        {
            get
            {
                return PageArea.GetOccurInitialLogic(this.occur);
            }
        }

        int IOccur.Max
        {
            get
            {
                return PageArea.GetOccurMaxLogic(this.occur);
            }
        }

        int IOccur.Min
        {
            get
            {
                return PageArea.GetOccurMinLogic(this.occur);
            }
        }

        /// <summary>
        /// With no occur element there are no extras, and null is returned rather than an empty
        /// object.
        /// </summary>
        internal static IExtras GetOccurExtrasLogic(Occur occur)
        {
            if (occur != null)
            {
                return occur.Extras;
            }
            return null;
        }

        internal static int GetOccurInitialLogic(Occur occur)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Max falls back in steps: max if it is set, else min, else int.MaxValue. With min 2 and
        /// no max the result is 2, and with no occur element at all it is int.MaxValue, which means
        /// no upper limit.
        /// </summary>
        internal static int GetOccurMaxLogic(Occur occur)
        {
            if (occur != null)
            {
                if (occur.Max != null)
                {
                    return occur.Max.Value;
                }
                if (occur.Min != null)
                {
                    return occur.Min.Value;
                }
                return int.MaxValue;
            }
            else
            {
                return int.MaxValue;
            }
        }

        /// <summary>
        /// Without an occur element or a min value the minimum is 0, so the page area is not
        /// required to appear.
        /// </summary>
        internal static int GetOccurMinLogic(Occur occur)
        {
            if (occur != null && occur.Min != null)
            {
                return occur.Min.Value;
            }
            return 0;
        }

        IMedium IPageArea.Medium
        {
            get
            {
                return this.Medium;
            }
        }

        /// <summary>
        /// The XFAXMLProperty fields are read from XML attributes of the same name. The
        /// deserializer fills only CData, Integer, int, enum, Measurement and Angle fields this
        /// way.
        /// </summary>
        [XFAXMLProperty("oddOrEven")]
        private OddOrEven oddOrEven;

        [XFAXMLProperty("pagePosition")]
        private PagePosition pagePosition;

        [XFAXMLProperty("relevant")]
        private CData relevant;

        [XFAXMLProperty("blankOrNotBlank")]
        private BlankOrNotBlank blankOrNotBlank;

        /// <summary>
        /// The XFAXMLElement fields each take the first child element with that local name,
        /// deserialized on its own with this page area set as its Parent.
        /// </summary>
        [XFAXMLElement("desc")]
        private Desc desc;

        [XFAXMLElement("extras")]
        private Extras extras;

        [XFAXMLElement("medium")]
        private Medium medium;

        [XFAXMLElement("occur")]
        private Occur occur;

        /// <summary>
        /// The field starts at 1 and stays at 1 when the attribute is missing or is not an integer,
        /// because the deserializer writes the field only after a successful parse.
        /// </summary>
        [XFAXMLProperty("numbered")]
        private Integer numbered = new Integer(1);

        /// <summary>
        /// Each collection is created here because the deserializer reads the field's current
        /// instance and calls Add on it for every matching child element.
        /// </summary>
        [XFAXMLChild("area")]
        private Children<Area> areas = new Children<Area>();

        [XFAXMLChild("contentArea")]
        private Children<ContentArea> contentAreas = new Children<ContentArea>();

        [XFAXMLChild("draw")]
        private Children<Draw> draws = new Children<Draw>();

        [XFAXMLChild("exclGroup")]
        private Children<ExclusionGroup> exclusionGroups = new Children<ExclusionGroup>();

        [XFAXMLChild("field")]
        private Children<Field> fields = new Children<Field>();

        /// <summary>
        /// The starting number defaults to 1, under the same rule as numbered: an absent or
        /// unparseable attribute leaves the default in place.
        /// </summary>
        [XFAXMLProperty("initialNumber")]
        private Integer initialNumber = new Integer(1);

        [XFAXMLChild("subform")]
        private Children<SubForm> subForms = new Children<SubForm>();
    }
}
