/*
 * Models a subformSet container. Relation and relevant come from XML properties, and bookend,
 * break, desc, extras, occur and overflow from single child elements. Repeated breakAfter,
 * breakBefore, subform and nested subformSet children each go into their own typed list, which
 * starts empty. Children flattens those four lists on every read. The IRepeatable members derive
 * instance limits from the occur element through static helpers on SubForm, so a subform set
 * follows the same occurrence logic as a subform.
 */
using System;
using System.Collections.Generic;
using Mirilix.XFA.DOMExecution;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.DOMAbstractSerializer;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    [XFAXMLDataSerializable]
    [XFAXMLFormSerializable]
    [Mirilix.XFA.Common.DOMXFAName("subformSet")]
    internal class SubFormSet : Mirilix.XFA.DOMTemplate.Container, Mirilix.XFA.Interfaces.IRepeatable, Mirilix.XFA.Interfaces.ILayoutStructural, Mirilix.XFA.Interfaces.ISubFormSet, Mirilix.XFA.Interfaces.IOccur
    {
        public SubFormSet(Container parent) : base(parent){}

        public SubFormSet() : this(null){}

        /// <summary>
        /// relation and relevant are public fields as well as read-only properties, so any code
        /// holding the object can overwrite them directly.
        /// </summary>
        [XFAXMLProperty("relation")]
        public SubFormSetRelation relation;
        public SubFormSetRelation Relation
        {
            get { return relation; }
        }

        [XFAXMLProperty("relevant")]
        public CData relevant;
        public CData Relevant
        {
            get { return relevant; }
        }

        /// <summary>
        /// bookend and break are single optional elements; _break carries an underscore because
        /// break is a reserved C# word.
        /// </summary>
        [XFAXMLElement("bookend")]
        private Bookend bookend;
        public Bookend Bookend { get { return bookend; } }

        [XFAXMLElement("break")]
        private Break _break;
        public Break Break { get { return _break; } }

        /// <summary>
        /// desc is kept as CData text, not as a typed element object.
        /// </summary>
        [XFAXMLElement("desc")]
        private CData desc;
        public CData Desc { get { return desc; } }

        [XFAXMLElement("extras")]
        private Extras extras;
        public Extras Extras { get { return extras; } }

        /// <summary>
        /// No public property exposes occur; only the IRepeatable members below read it, and it
        /// stays null unless set.
        /// </summary>
        [XFAXMLElement("occur")]
        private Occur occur;

        [XFAXMLElement("overflow")]
        private Overflow overflow;
        public Overflow Overflow { get { return overflow; } }

        /// <summary>
        /// Typed lists for repeated children, created empty and not reassigned in this class, so
        /// callers can enumerate them without null checks.
        /// </summary>
        [XFAXMLChild("breakAfter")]
        private Mirilix.XFA.DOMRoots.Children<BreakAfter> breakAfters = new DOMRoots.Children<BreakAfter>();
        public Mirilix.XFA.DOMRoots.Children<BreakAfter> BreakAfters
        {
            get { return breakAfters; }
        }

        [XFAXMLChild("breakBefore")]
        private Mirilix.XFA.DOMRoots.Children<BreakBefore> breakBefores = new DOMRoots.Children<BreakBefore>();
        public Mirilix.XFA.DOMRoots.Children<BreakBefore> BreakBefores
        {
            get { return breakBefores; }
        }

        /// <summary>
        /// subForms and subFormSets hold direct children only; nested sets keep their own lists.
        /// </summary>
        [XFAXMLChild("subform")]
        private Mirilix.XFA.DOMRoots.Children<SubForm> subForms = new DOMRoots.Children<SubForm>();
        public Mirilix.XFA.DOMRoots.Children<SubForm> SubForms
        {
            get { return subForms; }
        }

        /// <summary>
        /// The child element name here is "subformSet", matching the element spelling used
        /// for nested subform sets.
        /// </summary>
        [XFAXMLChild("subformSet")]
        private Mirilix.XFA.DOMRoots.Children<SubFormSet> subFormSets = new DOMRoots.Children<SubFormSet>();
        public Mirilix.XFA.DOMRoots.Children<SubFormSet> SubFormSets
        {
            get { return subFormSets; }
        }

        /// <summary>
        /// Builds a new list on each read in a fixed kind order: breakBefores, breakAfters,
        /// subforms, then nested subform sets. Example: subform A, breakBefore B and subform C
        /// yield [B, A, C], whatever their order in the source XML.
        /// </summary>
        public override System.Collections.Generic.IReadOnlyList<DOMRoots.DOMElement> Children
        {
            get
            {
                var children = new List<DOMElement>();
                if (BreakBefores != null) children.AddRange(BreakBefores);
                if (BreakAfters != null) children.AddRange(BreakAfters);
                if (SubForms != null) children.AddRange(SubForms);
                if (SubFormSets != null) children.AddRange(SubFormSets);
                return children;
            }
            protected set
            {
                base.Children = value;
            }
        }

        #region IRepeatable Members

        /// <summary>
        /// The maximum and minimum come from SubForm's occur helpers applied to this set's occur
        /// element; the result for a null occur is decided inside those helpers.
        /// </summary>
        int Mirilix.XFA.Interfaces.IRepeatable.MaxInstances
        {
            get { return SubForm.GetOccurMaxLogic(occur); }
        }

        int Mirilix.XFA.Interfaces.IRepeatable.MinInstances
        {
            get { return SubForm.GetOccurMinLogic(occur); }
        }

        int Mirilix.XFA.Interfaces.IRepeatable.InitialInstances
        {
            // The result of the initial-instance helper is explicitly converted to int before it
            // is returned.
            get { return (int)SubForm.GetOccurInitialInstanceLogic(occur); }
        }

        #endregion

        #region ISubFormSet and IOccur Members

        Mirilix.XFA.Interfaces.IBookend Mirilix.XFA.Interfaces.ISubFormSet.Bookend
        {
            get { throw new NotImplementedException(); }
        }

        Mirilix.XFA.Interfaces.IBreak Mirilix.XFA.Interfaces.ISubFormSet.Break
        {
            get { throw new NotImplementedException(); }
        }

        IReadOnlyList<Mirilix.XFA.Interfaces.IBreakAfter> Mirilix.XFA.Interfaces.ISubFormSet.BreakAfters
        {
            get { throw new NotImplementedException(); }
        }

        IReadOnlyList<Mirilix.XFA.Interfaces.IBreakBefore> Mirilix.XFA.Interfaces.ISubFormSet.BreakBefores
        {
            get { throw new NotImplementedException(); }
        }

        string Mirilix.XFA.Interfaces.ISubFormSet.Desc
        {
            get { throw new NotImplementedException(); }
        }

        Mirilix.XFA.Interfaces.IExtras Mirilix.XFA.Interfaces.ISubFormSet.Extras
        {
            get { throw new NotImplementedException(); }
        }

        Mirilix.XFA.Interfaces.IOccur Mirilix.XFA.Interfaces.ISubFormSet.Occur
        {
            get { throw new NotImplementedException(); }
        }

        Mirilix.XFA.Interfaces.IOverflow Mirilix.XFA.Interfaces.ISubFormSet.Overflow
        {
            get { throw new NotImplementedException(); }
        }

        Mirilix.XFA.DOMTemplate.SubFormSetRelation Mirilix.XFA.Interfaces.ISubFormSet.Relation
        {
            get { throw new NotImplementedException(); }
        }

        string Mirilix.XFA.Interfaces.ISubFormSet.Relevant
        {
            get { throw new NotImplementedException(); }
        }

        IReadOnlyList<Mirilix.XFA.Interfaces.ISubForm> Mirilix.XFA.Interfaces.ISubFormSet.SubForms
        {
            get { throw new NotImplementedException(); }
        }

        IReadOnlyList<Mirilix.XFA.Interfaces.ISubFormSet> Mirilix.XFA.Interfaces.ISubFormSet.SubFormSets
        {
            get { throw new NotImplementedException(); }
        }

        Mirilix.XFA.Interfaces.IExtras Mirilix.XFA.Interfaces.IOccur.Extras
        {
            get { throw new NotImplementedException(); }
        }

        int Mirilix.XFA.Interfaces.IOccur.Initial
        {
            get { throw new NotImplementedException(); }
        }

        int Mirilix.XFA.Interfaces.IOccur.Max
        {
            get { throw new NotImplementedException(); }
        }

        int Mirilix.XFA.Interfaces.IOccur.Min
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
    }
}
