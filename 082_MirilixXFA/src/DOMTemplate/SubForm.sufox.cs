/*
 * Models an XFA template subform element. Its XML children of many kinds are held in one ordered
 * collection, and typed properties filter that collection by runtime type, most of them caching
 * the first result. Several interfaces (binding, repetition, occurrence, layout) expose the same
 * data, mostly by forwarding to these properties. Occurrence counts come from the optional occur
 * child through static helpers. These helpers fill in a default of 1 for missing values and clamp
 * the initial count into the min–max range. IsStaticSubForm combines them to classify the subform
 * as static or dynamic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMAbstractSerializer;
using Mirilix.XFA.DOMConfig;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMLayout;
using Mirilix.XFA.DOMPresenter;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMTemplate {
	/// <summary>
	/// Marks the class as the "subform" element, serializable in both form and data XML, and
	/// excludes it from layout background handling.
	/// </summary>
	[XFAXMLFormSerializable(), XFAXMLDataSerializable(), DOMXFAName("subform"), ExcludeFromLayoutBackground]
	internal class SubForm : Container, IBindable, IScriptTestable, ICalculable, IRepeatable, IScopable, ILayoutStructural, ISubForm, IOccur {

        #region Children

        /// <summary>
        /// Each attribute pairs an XML child name with the type it is read as. All of them share
        /// this single collection in document order, and every typed accessor below finds its
        /// children by filtering it with an is-check.
        /// </summary>
        [XFAXMLChildWithType("draw", typeof(Draw)),
         XFAXMLChildWithType("bind", typeof(Bind)),
         XFAXMLChildWithType("variables", typeof(Variables)),
         XFAXMLChildWithType("area", typeof(Area)),
         XFAXMLChildWithType("breakAfter", typeof(BreakAfter)),
         XFAXMLChildWithType("breakBefore", typeof(BreakBefore)),
         XFAXMLChildWithType("connect", typeof(Connect)),
         XFAXMLChildWithType("event", typeof(Event)),
         XFAXMLChildWithType("exObject", typeof(ExObject)),
         XFAXMLChildWithType("exclGroup", typeof(ExclusionGroup)),
         XFAXMLChildWithType("field", typeof(Field)),
         XFAXMLChildWithType("setProperty", typeof(SetProperty)),
         XFAXMLChildWithType("subform", typeof(SubForm)),
         XFAXMLChildWithType("subformSet", typeof(SubFormSet)),
         XFAXMLChildWithType("assist", typeof(Assist)),
         XFAXMLChildWithType("bookend", typeof(Bookend)),
         XFAXMLChildWithType("border", typeof(Border)),
         XFAXMLChildWithType("break", typeof(Break)),
         XFAXMLChildWithType("calculate", typeof(Calculate)),
         XFAXMLChildWithType("desc", typeof(Desc)),
         XFAXMLChildWithType("extras", typeof(Extras)),
         XFAXMLChildWithType("keep", typeof(Keep)),
         XFAXMLChildWithType("margin", typeof(Margin)),
         XFAXMLChildWithType("occur", typeof(Occur)),
         XFAXMLChildWithType("overflow", typeof(Overflow)),
         XFAXMLChildWithType("pageSet", typeof(PageSet)),
         XFAXMLChildWithType("para", typeof(Para)),
         XFAXMLChildWithType("traversal", typeof(Traversal)),
         XFAXMLChildWithType("validate", typeof(Validate)),
        ]
        OrderedChildren orderedChildren = new OrderedChildren();
		#endregion

        #region XFA properties
		/// <summary>
		/// Backs the RestoreState property.
		/// </summary>
		[XFAXMLProperty("restoreState")] public RestoreState restoreState;
		/// <summary>
		/// Raw text of the columnWidths property, returned unparsed by ColumnWidths.
		/// </summary>
		[XFAXMLProperty("columnWidths")] CData columnWidths;

        //xxxOne elements
        [XFAXMLElement("allowMacro")] public BinaryValue allowMacro;
        /// <summary>
        /// Caches for the single-child accessors. Each one is filled on the first lookup that finds
        /// a matching child. A lookup that finds nothing leaves the field null, so the search runs
        /// again on every later access.
        /// </summary>
        Bind bind;
        Calculate calculate;
        [XFAXMLElement("mergeMode")] MergeMode mergeMode;
        [XFAXMLProperty("relevant")] CData relevant;
        [XFAXMLProperty("scope")] public Scope scope;
        Keep keep;
        Validate validation;
        Variables variables;
        Traversal traversal;
        Margin margin;
        Overflow overflow;
        Para para;
        Assist assist;
        Bookend bookend;
        Break _break;
        Desc desc;
        Extras extras;
        PageSet pageSet;

        //xxxMany elements
        Children<SubForm> subForms;
		Children<Area> areas;
        Children<BreakAfter> breakAfters;
        Children<BreakBefore> breakBefores;
        Children<Connect> connects;
        Children<Draw> draws;
        Children<ExclusionGroup> exclusionGroups;
        Children<Field> fields;
        Children<FieldEvent> fieldEvents;
        Children<ExObject> exObjects;
        Children<SetProperty> setPropertys;
        #endregion

        /// <summary>
        /// Snapshot list built by Children on first read. Because it is copied element by element,
        /// children added to orderedChildren afterwards do not appear in it.
        /// </summary>
        IList<DOMElement> children;

        /// <summary>
        /// Every size and position measurement starts at zero, so a subform with no explicit
        /// geometry has zero extent until other code sets it.
        /// </summary>
        public SubForm(Container parent) : base(parent) {
            h = (Measurement)0F;
            w = (Measurement)0F;
            x = (Measurement)0F;
            y = (Measurement)0F;
            maxH = (Measurement)0F;
            maxW = (Measurement)0F;
            minH = (Measurement)0F;
            minW = (Measurement)0F;
        }

        /// <summary>
        /// Parameterless form passes a null parent through to the base constructor.
        /// </summary>
        public SubForm() : this(null) {
        }

        /// <summary>
        /// Alias for AllowMacro.
        /// </summary>
        public bool AllowMacro => allowMacro == BinaryValue.One;

        public Children<Area> Areas {
            get {
                // The filter runs only once; the resulting Children object is stored and returned
                // on every later call.
                return areas ?? (areas = new Children<Area>(orderedChildren.Where(i => i is Area)));
            }
        }

        public Bind Bind {
            // Takes the first Bind child in document order; any later Bind children are ignored.
            get { return bind ?? (bind = orderedChildren.Where(i => i is Bind).FirstOrDefault() as Bind); }
        }

        public Calculate Calculate {
            get { return calculate ?? (calculate = orderedChildren.Where(i => i is Calculate).FirstOrDefault() as Calculate); }
        }

        public override IReadOnlyList<DOMElement> Children {
            get {
                // Built lazily by copying orderedChildren, so the first read fixes the contents.
                if (children == null) {
                    children = new List<DOMElement>();
                    foreach (var child in orderedChildren) {
                        children.Add(child);
                    }
                }
                return children as IReadOnlyList<DOMElement>;
            }
            // The child list can only be derived from orderedChildren, so any attempt to assign it
            // throws.
            protected set {
                throw new InvalidOperationException();
            }
        }

        /// <sample><![CDATA[<columnWidths>-1 10mm -1</columnWidths>]]></sample>
        public CData ColumnWidths {
            get { return columnWidths; }
        }

        public Children<ExclusionGroup> ExclusionGroups {
            get {
                return exclusionGroups ?? (exclusionGroups = new Children<ExclusionGroup>(orderedChildren.Where(i => i is ExclusionGroup)));
            }
        }

        public Children<FieldEvent> FieldEvents {
            get {
                return fieldEvents ?? (fieldEvents = new Children<FieldEvent>(orderedChildren.Where(i => i is FieldEvent)));
            }
        }

        public Children<Field> Fields {
            get {
                return fields ?? (fields = new Children<Field>(orderedChildren.Where(i => i is Field)));
            }
        }

        /// <summary>
        /// Without a bind child the binding match defaults to once.
        /// </summary>
        BindMatch IBindable.Match => Bind?.Match ?? BindMatch.once;

        /// <summary>
        /// Without a bind child the reference falls back to an empty string.
        /// </summary>
        CData IBindable.Ref => Bind?.Ref ?? string.Empty;

        /// <summary>
        /// Always reports no calculation, even when a Calculate child exists; that child stays
        /// reachable only through the public Calculate property.
        /// </summary>
        Calculate ICalculable.Calculation {
            get { return null; }
        }

        /// <summary>
        /// Uses the clamped initial count, so the reported initial instances never fall below the
        /// minimum. For example, min 2, max 5 and initial 1 yields 2.
        /// </summary>
        int IRepeatable.InitialInstances => GetOccurInitialInstanceLogic(Occur).Value;

        int IRepeatable.MaxInstances => GetOccurMaxLogic(Occur);

        int IRepeatable.MinInstances => GetOccurMinLogic(Occur);

        /// <summary>
        /// Builds the message from the validate child using the "scriptTest" key and this subform's
        /// name.
        /// </summary>
        string IScriptTestable.Message => Validation.ValidationErrorMessage("scriptTest", this.Name);
        Validate IScriptTestable.ValidationRule => Validation;

        public bool IsDynamicSubForm => !IsStaticSubForm;

        /// <summary>
        /// A subform is static if the subforms occur element is missing or will result in only one iteration.
        /// </summary>
        public bool IsStaticSubForm {
            get {
                // Any subformSet child makes the subform dynamic, whatever the occur settings are.
                if (SubFormSets != null && SubFormSets.Count > 0) return false;
                // Without an occur child every count defaults to 1, so the subform is static.
                if (Occur == null) return true;
                // A maximum of -1 always classifies the subform as dynamic.
                if (GetOccurMaxLogic(Occur) == -1) return false;
                // Static only when min, max and initial all agree. For example, 1/1/1 is static,
                // while min 1, max 3, initial 1 is dynamic.
                return GetOccurMinLogic(Occur) == GetOccurMaxLogic(Occur) && GetOccurMaxLogic(Occur) == GetOccurInitialLogic(Occur);
            }
        }

        public MergeMode MergeMode {
            get { return mergeMode; }
        }

        Occur Occur {
            // Not cached: every access searches orderedChildren again and returns the first match.
            get { return orderedChildren.Where(i => i is Occur).FirstOrDefault() as Occur; }
        }

        public PageSet PageSet {
            // Like Occur, this lookup is not cached and repeats the search on each access.
            get { return orderedChildren.Where(i => i is PageSet).FirstOrDefault() as PageSet; }
        }

        public CData Relevant {
            get { return relevant; }
        }

        public RestoreState RestoreState {
            get { return restoreState; }
        }

        public Scope Scope {
            get { return scope; }
        }

        public Children<SubForm> SubForms {
            get {
                return subForms ?? (subForms = new Children<SubForm>(orderedChildren.Where(i => i is SubForm)));
            }
        }

        public Children<SubFormSet> SubFormSets {
            get {
                return subFormSets ?? (subFormSets = new Children<SubFormSet>(orderedChildren.Where(i => i is SubFormSet)));
            }
        }

        public Validate Validation {
            get { return validation ?? (validation = orderedChildren.Where(i => i is Validate).FirstOrDefault() as Validate); }
        }

        public Variables Variables {
            get { return variables ?? (variables = orderedChildren.Where(i => i is Variables).FirstOrDefault() as Variables); }
        }

        /// <summary>
        /// Any data node is accepted as compatible for binding.
        /// </summary>
        bool IBindable.MatchesBindingDataType(XFAData data) => true;

        /// <summary>
        /// Calling the calculation through the interface always throws.
        /// </summary>
        void ICalculable.Calculate() {
            throw new NotSupportedException();
        }

        public Assist Assist {
            get { return assist ?? (assist = orderedChildren.Where(i => i is Assist).FirstOrDefault() as Assist); }
        }

        IAssist ISubForm.Assist {
            get { return Assist; }
        }

        bool ISubForm.AllowMacro => AllowMacro;

        string ISubForm.ColumnWidths => ColumnWidths;

        IDesc ISubForm.Desc => Desc;

        bool ISubForm.IsDynamicSubForm => IsDynamicSubForm;

        bool ISubForm.IsStaticSubForm => IsStaticSubForm;

        IKeep ISubForm.Keep => Keep;

        IMargin ISubForm.Margin => Margin;

        MergeMode ISubForm.MergeMode => MergeMode;

        IPageSet ISubForm.PageSet => PageSet;

        string ISubForm.Relevant => Relevant;

        RestoreState ISubForm.RestoreState => RestoreState;

        Scope ISubForm.Scope => Scope;

        IEnumerable<ISubForm> ISubForm.SubForms => SubForms;

        IEnumerable<IBreakAfter> ISubForm.BreakAfters => BreakAfters;

        IEnumerable<IBreakBefore> ISubForm.BreakBefores => BreakBefores;

        public bool CreateNewPageBreakBefore {
            get {
                // No breakBefore child means no new page is forced.
                if(BreakBefores == null || BreakBefores.Count == 0) return false;
                // More than one breakBefore child is not supported and throws.
                if(BreakBefores.Count != 1) throw new NotSupportedException();
                var b = BreakBefores[0];
                // A new page is requested only when the single break's StartNew equals One.
                return b.StartNew == StartNew.One;
            }
        }

        /// <summary>
        /// Each occurrence member re-reads the occur child and applies the same defaults as
        /// IsStaticSubForm.
        /// </summary>
        IExtras IOccur.Extras => GetOccurExtrasLogic(this.Occur);

        int IOccur.Initial => GetOccurInitialLogic(this.Occur);

        int IOccur.Max => GetOccurMaxLogic(this.Occur);

        int IOccur.Min => GetOccurMinLogic(this.Occur);

        public Bookend Bookend {
            get { return bookend ?? (bookend = orderedChildren.Where(i => i is Bookend).FirstOrDefault() as Bookend); }
        }

        public Break Break {
            get { return _break ?? (_break = orderedChildren.Where(i => i is Break).FirstOrDefault() as Break); }
        }

        public Desc Desc {
            get { return desc ?? (desc = orderedChildren.Where(i => i is Desc).FirstOrDefault() as Desc); }
        }

        public Extras Extras {
            get { return extras ?? (extras = orderedChildren.Where(i => i is Extras).FirstOrDefault() as Extras); }
        }

        public Keep Keep {
            get {
                if (keep == null) {
                    keep = orderedChildren.Where(i => i is Keep).FirstOrDefault() as Keep;
                    // When no Keep child exists, a fresh default Keep is returned without being
                    // stored. Each such call therefore yields a different instance, and changes
                    // made to it are not kept.
                    if (keep == null) return new Keep();
                }
                return keep;
            }
        }

        public Margin Margin {
            get { return margin ?? (margin = orderedChildren.Where(i => i is Margin).FirstOrDefault() as Margin); }
        }

        public Overflow Overflow {
            get { return overflow ?? (overflow = orderedChildren.Where(i => i is Overflow).FirstOrDefault() as Overflow); }
        }

        public Para Para {
            get { return para ?? (para = orderedChildren.Where(i => i is Para).FirstOrDefault() as Para); }
        }

        public Traversal Traversal {
            get { return traversal ?? (traversal = orderedChildren.Where(i => i is Traversal).FirstOrDefault() as Traversal); }
        }

        public Children<BreakAfter> BreakAfters {
            get { return breakAfters ?? (breakAfters = new Children<BreakAfter>(orderedChildren.Where(i => i is BreakAfter))); }
        }

        public Children<BreakBefore> BreakBefores {
            get { return breakBefores ?? (breakBefores = new Children<BreakBefore>(orderedChildren.Where(i => i is BreakBefore))); }
        }

        public Children<Connect> Connects {
            get { return connects ?? (connects = new Children<Connect>(orderedChildren.Where(i => i is Connect))); }
        }

        public Children<Draw> Draws {
            get { return draws ?? (draws = new Children<Draw>(orderedChildren.Where(i => i is Draw))); }
        }

        public Children<ExObject> ExObjects {
            get { return exObjects ?? (exObjects = new Children<ExObject>(orderedChildren.Where(i => i is ExObject))); }
        }

        public Children<SetProperty> SetPropertys {
            get { return setPropertys ?? (setPropertys = new Children<SetProperty>(orderedChildren.Where(i => i is SetProperty))); }
        }

        internal static IExtras GetOccurExtrasLogic(Occur occur)
        {
            // Returns null when there is no occur child.
            if(occur != null) return occur.Extras;
            return null;
        }

        internal static int GetOccurInitialLogic(Occur occur)
        {
            // A missing occur child or a missing initial value both default to 1.
            if(occur != null && occur.Initial != null) return occur.Initial.Value;
            return 1;
        }

        internal static int GetOccurMaxLogic(Occur occur) {
            // With no occur child, or with neither max nor min set, the maximum is 1.
            if(occur == null) return 1;
            if(occur.Max == null) {
                if(occur.Min == null) return 1;
                // When max is absent but min is present, the maximum equals the minimum. For
                // example, min 3 gives max 3.
                return occur.Min.Value;
            }
            return occur.Max.Value;
        }

        internal static int GetOccurMinLogic(Occur occur) {
            // A missing occur child or a missing min value both default to 1.
            if(occur != null && occur.Min != null) return occur.Min.Value;
            return 1;
        }

        internal static Integer GetOccurInitialInstanceLogic(Occur occur)
        {
            var min = GetOccurMinLogic(occur);
            var max = GetOccurMaxLogic(occur);
            var initial = GetOccurInitialLogic(occur);
            // Raising max to min keeps the range non-empty before clamping. For example, min 4
            // with max 2 becomes the range 4..4.
            if(max < min) max = min;
            // An initial value already inside the range is kept. For example, min 1, max 5 and
            // initial 3 gives 3.
            if(min <= initial && initial <= max) return new Integer(initial);
            // Below the range, initial is raised to min. For example, min 2, max 5 and initial 1
            // gives 2.
            if(min >= initial) return new Integer(min);
            // Above the range, initial is lowered to max. For example, min 1, max 5 and initial 7
            // gives 5.
            if (max <= initial) return new Integer(max);
            throw new InvalidOperationException();
        }

    }
}
