/*
 * Models a pageSet template container whose pageArea and nested pageSet children are kept together
 * in one ordered collection. PageAreas, PageSets and Children each build a list from that
 * collection on first read, filtering by type or keeping everything, and then reuse it. Relation
 * decides whether the occurrence settings apply, and the IOccur members pass this set's occur
 * element to static helpers on PageArea. The IPageSet members forward to the public properties.
 */
using System;
using System.Collections.Generic;
using Mirilix.XFA.DOMExecution;
using Mirilix.XFA.Common;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMLayout;
using Mirilix.XFA.DOMAbstractSerializer;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("pageSet")]
    [XFAXMLDataSerializable]
    [ExcludeFromLayoutBackground]
    internal class PageSet : PhysicalSurfaceContainer, Mirilix.XFA.Interfaces.ILayoutPhysical, Mirilix.XFA.Interfaces.IPageSet, Mirilix.XFA.Interfaces.IOccur
    {
        public PageSet(Container parent) : base(parent) { }

        public PageSet() : this(null) { }

        [XFAXMLProperty("relevant")]
        public CData relevant;
        public Common.CData Relevant
        {
            get { throw new NotImplementedException(); }
        }

        [XFAXMLProperty("relation")]
        public Relation relation;
        public Relation Relation { get { return relation; } }

        /// <summary>
        /// True only when Relation is duplexPaginated or simplexPaginated; any other relation value
        /// gives false.
        /// </summary>
        public Boolean IgnoreOccurProperty
        {
            get { return (Relation == Relation.duplexPaginated || Relation == Relation.simplexPaginated); }
        }

        public Boolean HasQualifiedPaginationStrategy
        {
            // Uses the same test as IgnoreOccurProperty, so the two properties always agree.
            get { return Relation == Relation.simplexPaginated || Relation == Relation.duplexPaginated; }
        }

        [XFAXMLProperty("duplexImposition")]
        private DuplexImposition duplexImposition;
        public DuplexImposition DuplexImposition 
        { 
            get { return duplexImposition; } 
        }

        /// <summary>
        /// Caches filled on the first read of PageAreas and PageSets; after that read, later
        /// additions to orderedChildren are not picked up.
        /// </summary>
        private Mirilix.XFA.DOMRoots.Children<PageArea> pageAreas;
        private Mirilix.XFA.DOMRoots.Children<PageSet> pageSets;

        /// <summary>
        /// Both child attributes sit on one field, so both element kinds are kept in one collection
        /// that the properties below split by type while keeping its order. Example: if it holds
        /// pageArea A, pageSet S and pageArea B, then Children is [A, S, B], PageAreas is [A, B]
        /// and PageSets is [S].
        /// </summary>
        [XFAXMLChildWithType("pageSet", typeof(PageSet))]
        [XFAXMLChildWithType("pageArea", typeof(PageArea))]
        private Mirilix.XFA.DOMRoots.OrderedChildren orderedChildren = new DOMRoots.OrderedChildren();

        public Mirilix.XFA.DOMRoots.Children<PageArea> PageAreas
        {
            get
            {
                if (pageAreas == null)
                {
                    pageAreas = new DOMRoots.Children<PageArea>();
                    foreach (var child in orderedChildren)
                    {
                        if (child is PageArea)
                        {
                            pageAreas.Add(child as PageArea);
                        }
                    }
                }
                return pageAreas;
            }
        }

        public Mirilix.XFA.DOMRoots.Children<PageArea> QualifiedPageAreas
        {
            get { throw new NotImplementedException(); }
        }

        public Mirilix.XFA.DOMRoots.Children<PageSet> PageSets
        {
            get
            {
                if (pageSets == null)
                {
                    pageSets = new DOMRoots.Children<PageSet>();
                    foreach (var child in orderedChildren)
                    {
                        if (child is PageSet)
                        {
                            pageSets.Add(child as PageSet);
                        }
                    }
                }
                return pageSets;
            }
        }

        [XFAXMLElement("occur")]
        private Occur occur;
        public Occur Occur
        {
            get { return occur; }
        }

        [XFAXMLElement("extras")]
        private Extras extras;
        public Extras Extras
        {
            get { return extras; }
        }

        /// <summary>
        /// Cached full child list, filled on the first read of Children and then reused.
        /// </summary>
        private System.Collections.Generic.IList<DOMRoots.DOMElement> children;

        public override System.Collections.Generic.IReadOnlyList<DOMRoots.DOMElement> Children
        {
            get
            {
                if (children == null)
                {
                    children = new List<DOMElement>();
                    foreach (var child in orderedChildren)
                    {
                        children.Add(child);
                    }
                }
                // children always holds a List, which implements IReadOnlyList, so this cast never
                // yields null.
                return children as IReadOnlyList<DOMElement>;
            }
            // Values set here go to the base storage; the getter reads only its own cache.
            protected set
            {
                base.Children = value;
            }
        }

        #region IPageSet Members

        /// <summary>
        /// The IPageSet members forward to the public properties above, so both views return the
        /// same objects.
        /// </summary>
        DuplexImposition Mirilix.XFA.Interfaces.IPageSet.DuplexImposition
        {
            get { return DuplexImposition; }
        }

        Mirilix.XFA.Interfaces.IExtras Mirilix.XFA.Interfaces.IPageSet.Extras
        {
            get { return Extras; }
        }

        IEnumerable<Mirilix.XFA.Interfaces.IPageArea> Mirilix.XFA.Interfaces.IPageSet.PageAreas
        {
            get { return PageAreas; }
        }

        IEnumerable<Mirilix.XFA.Interfaces.IPageSet> Mirilix.XFA.Interfaces.IPageSet.PageSets
        {
            get { return PageSets; }
        }

        Mirilix.XFA.DOMTemplate.Relation Mirilix.XFA.Interfaces.IPageSet.Relation
        {
            get { return Relation; }
        }

        string Mirilix.XFA.Interfaces.IPageSet.Relevant
        {
            get { return (string)Relevant; }
        }

        #endregion

        #region IOccur Members

        /// <summary>
        /// Each IOccur member passes this set's occur element, which is null unless it has been
        /// set, to the matching static helper on PageArea, so page sets and page areas share one
        /// way of working out occurrence limits.
        /// </summary>
        Mirilix.XFA.Interfaces.IExtras Mirilix.XFA.Interfaces.IOccur.Extras
        {
            get { return PageArea.GetOccurExtrasLogic(occur); }
        }

        int Mirilix.XFA.Interfaces.IOccur.Initial
        {
            get { return PageArea.GetOccurInitialLogic(occur); }
        }

        int Mirilix.XFA.Interfaces.IOccur.Max
        {
            get { return PageArea.GetOccurMaxLogic(occur); }
        }

        int Mirilix.XFA.Interfaces.IOccur.Min
        {
            get { return PageArea.GetOccurMinLogic(occur); }
        }

        #endregion
    }
}
