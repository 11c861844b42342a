/*
 * Represents a subform node: attributes are read from an XElement by ApplyXAttributes or copied
 * from another subform by the copy constructor, and SerializeRecur writes them back, leaving out
 * values equal to the TemplateRef or to the field defaults. CreateLayoutElement turns the node
 * into a layout content object chosen by the layout value. The IBindable members hold the bound
 * data element and walk ancestor links to find the binding parent, the effective locale and page
 * membership. Scripts reach the node through GetXFAProperty, SetXFAProperty and ExecMethod, which
 * dispatch on the names in the static _properties and _methods tables, and static Occur helpers
 * clamp the min, max and initial instance counts.
 */
using Type = System.Type;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Globalization;
using Mirilix.Core.XFA.SOM;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.DOMLayout;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMForm;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.DOMConfig;
using Mirilix.Core.XFA.DOMFormCreation;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    /// <summary>
    /// Container node that implements IBindable and IRepeatable; its child nodes are reached by
    /// element name through GetNode and GetNodes, and the accepted names with their node types are
    /// listed in the two static tables at the end of the class.
    /// </summary>
    internal class SubForm : Container, IBindable, IRepeatable
    {
        #region Members

        /// <summary>
        /// Number of table columns this subform spans; 1 is the value SerializeRecur treats as the
        /// default and omits when there is no template.
        /// </summary>
        public int colSpan = 1;
        /// <summary>
        /// Position and size start from a Measurement cast from zero; without a template
        /// SerializeRecur writes them only when their StringValue is not null, and with a template
        /// only when they differ from it.
        /// </summary>
        public Measurement x = (Measurement)0;
        public Measurement y = (Measurement)0;
        public Measurement h = (Measurement)0;
        public Measurement w = (Measurement)0;
        /// <summary>
        /// Maximum sizes start at positive infinity, so there is no upper bound unless a maxH or
        /// maxW attribute or a script setter supplies one.
        /// </summary>
        public Measurement maxH = (Measurement)float.PositiveInfinity;
        public Measurement maxW = (Measurement)float.PositiveInfinity;
        /// <summary>
        /// Minimum sizes are built from the text "0in", the same text SerializeRecur compares
        /// ToString() against to decide whether a minimum still holds its default and can be left
        /// out.
        /// </summary>
        public Measurement minH = (Measurement)("0in");
        public Measurement minW = (Measurement)("0in");

        /// <summary>
        /// Enumerated attribute fields filled by ApplyXAttributes through Enum.TryParse; when the
        /// text does not parse, TryParse sets the out field to the enum's default value rather than
        /// keeping the earlier one.
        /// </summary>
        public Access access;
        public BinaryValue allowMacro;
        public AnchorType anchorType;
        /// <summary>
        /// Raw columnWidths text, stored verbatim; null means it was never set, and SerializeRecur
        /// never writes a null value.
        /// </summary>
        public string columnWidths;
        /// <summary>
        /// Filled from the hAlign attribute only; the script hAlign property reads and writes
        /// Para.hAlign instead of this field.
        /// </summary>
        public HAlign hAlign;             // subform layout old
        /// <summary>
        /// Chooses which LayoutElement subclass CreateLayoutElement builds; the attribute text uses
        /// hyphens such as lr-tb, so it is mapped by a switch rather than parsed as an enum name.
        /// </summary>
        public Layout layout;             // defaults to tb 
        /// <summary>
        /// Only this subform's own locale; null means inherit, which the Locale property resolves
        /// by walking up to the nearest SubForm ancestor.
        /// </summary>
        private string locale;
        public MergeMode mergeMode;
        /// <summary>
        /// Only visible and invisible let CreateLayoutElement produce a layout element; any other
        /// value makes it return null.
        /// </summary>
        public Presence presence;
        public RestoreState restoreState;
        public Scope scope;

        /// <summary>
        /// Guards PropagateEnter so this subform's enter event fires once per entry and exit fires
        /// only after a matching enter.
        /// </summary>
        public bool _focusInside = false;  // Used for Enter/Exit Event firing
        /// <summary>
        /// Counters exposed through LeaderInstances and TrailerInstances; ResetOverflow puts both
        /// back to zero.
        /// </summary>
        protected int _leaderInstances = 0;
        protected int _trailerInstances = 0;

        /// <summary>
        /// Backing field for DataElement; the setter stores the ConvertToDataGroup result when
        /// given a DataValue, so this never holds the DataValue object that was assigned.
        /// </summary>
        private DOMData.XFAData dataElement = null;
        #endregion

        #region Properties
        /// <summary>
        /// The same text is the element name used when serializing, and GetXFAProperty builds the
        /// SOM path "#subform[*]" from it for unnamed instances.
        /// </summary>
        public override string className => "subform";

        /// <summary>
        /// Plain accessor over _leaderInstances, reset by ResetOverflow.
        /// </summary>
        public int LeaderInstances
        {
            get { return _leaderInstances; }
            set { _leaderInstances = value; }
        }

        /// <summary>
        /// Plain accessor over _trailerInstances, reset by ResetOverflow together with the leader
        /// count.
        /// </summary>
        public int TrailerInstances
        {
            get { return _trailerInstances; }
            set { _trailerInstances = value; }
        }

        #endregion

        /// <summary>
        /// Builds the node from parsed XML: the base constructor runs first, then ApplyXAttributes
        /// overwrites the field defaults with each attribute that is present.
        /// </summary>
        public SubForm(XElement pElem) : base(pElem) { ApplyXAttributes(pElem); }

        /// <summary>
        /// Copy constructor used by Clone: copies every attribute field, including relevant from
        /// the base, while _focusInside, the leader and trailer counters and the bound data element
        /// are not copied and keep their initial values. A null locale is copied as null, so the
        /// copy still inherits its locale from its own ancestors.
        /// </summary>
        public SubForm(SubForm pTemplate) : base(pTemplate)
        {
            access = pTemplate.access;
            allowMacro =  pTemplate.allowMacro;
            anchorType = pTemplate.anchorType;
            colSpan = pTemplate.colSpan;
            columnWidths = pTemplate.columnWidths;
            hAlign = pTemplate.hAlign;
            layout = pTemplate.layout;
            locale = pTemplate.locale;
            mergeMode = pTemplate.mergeMode;
            presence = pTemplate.presence;
            relevant = pTemplate.relevant;
            restoreState = pTemplate.restoreState;
            scope = pTemplate.scope;
            h = pTemplate.h;
            w = pTemplate.w;
            x = pTemplate.x;
            y = pTemplate.y;
            maxH = pTemplate.maxH;
            maxW = pTemplate.maxW;
            minH = pTemplate.minH;
            minW = pTemplate.minW;
        }

        /// <summary>
        /// Produces the copy through the copy constructor, so the clone carries the attribute
        /// values but starts unbound and without focus.
        /// </summary>
        public override XFANode Clone()
        {
            return new SubForm(this);
        }

        /// <summary>
        /// Applies only the attributes present on pElem, so missing ones keep whatever value the
        /// field already holds; each Enum.TryParse call is case-sensitive and compares against the
        /// enum member names.
        /// </summary>
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute xAttr = null;

            // Fill with the known attribute
            if ((xAttr = pElem.Attribute("access")) != null)
            {
                // The value protected is mapped by hand because its enum member is named
                // field_access_protected; every other value goes through Enum.TryParse.
                if (xAttr.Value == "protected")
                    access = Access.field_access_protected;
                else
                    Enum.TryParse(xAttr.Value, out access);
            }

            if ((xAttr = pElem.Attribute("allowMacro")) != null)
                Enum.TryParse(xAttr.Value, out allowMacro);

            if ((xAttr = pElem.Attribute("anchorType")) != null)
                Enum.TryParse(xAttr.Value, out anchorType);

            if ((xAttr = pElem.Attribute("hAlign")) != null)
                Enum.TryParse(xAttr.Value, out hAlign);

            // Layout names contain hyphens, so they are matched by a switch; text that matches no
            // case leaves layout unchanged. Example: layout="rl-tb" sets Layout.rl_tb.
            if ((xAttr = pElem.Attribute("layout")) != null)
            {
                if ((xAttr = pElem.Attribute("layout")) != null)
                {
                    switch (xAttr.Value)
                    {
                        case "position":
                            {
                                layout = Layout.position;
                                break;
                            }
                        case "lr-tb":
                            {
                                layout = Layout.lr_tb;
                                break;
                            }
                        case "rl-row":
                            {
                                layout = Layout.rl_row;
                                break;
                            }
                        case "rl-tb":
                            {
                                layout = Layout.rl_tb;
                                break;
                            }
                        case "row":
                            {
                                layout = Layout.row;
                                break;
                            }
                        case "table":
                            {
                                layout = Layout.table;
                                break;
                            }
                        case "tb":
                            {
                                layout = Layout.tb;
                                break;
                            }
                    }
                }
            }
            if ((xAttr = pElem.Attribute("mergeMode")) != null)
                Enum.TryParse(xAttr.Value, out mergeMode);

            if ((xAttr = pElem.Attribute("presence")) != null)
                Enum.TryParse(xAttr.Value, out presence);

            if ((xAttr = pElem.Attribute("restoreState")) != null)
                Enum.TryParse(xAttr.Value, out restoreState);

            if ((xAttr = pElem.Attribute("scope")) != null)
                Enum.TryParse(xAttr.Value, out scope);

            // colSpan is parsed with NumberStyles.Integer and XFAUtil.NFI, which allows
            // surrounding whitespace and a leading sign; text such as "2.5" fails to parse and
            // colSpan keeps its previous value.
            int val;
            if ((xAttr = pElem.Attribute("colSpan")) != null)
                if (Int32.TryParse(xAttr.Value, NumberStyles.Integer, XFAUtil.NFI, out val))
                    colSpan = val;

            // String attributes are stored verbatim with no validation; an empty attribute stores
            // an empty string, which SerializeRecur still writes because only null is skipped.
            if ((xAttr = pElem.Attribute("columnWidths")) != null)
                columnWidths = xAttr.Value;

            if ((xAttr = pElem.Attribute("locale")) != null)
                locale = xAttr.Value;

            // relevant is declared on the base class but is read, copied, serialized and scripted
            // here alongside the subform's own attributes.
            if ((xAttr = pElem.Attribute("relevant")) != null)
                relevant = xAttr.Value;

            // Each measurement is built by the Measurement string constructor from the attribute
            // text as written, so the unit handling is whatever that constructor applies.
            if ((xAttr = pElem.Attribute("x")) != null)
                x = new Measurement(xAttr.Value);

            if ((xAttr = pElem.Attribute("y")) != null)
                y = new Measurement(xAttr.Value);

            if ((xAttr = pElem.Attribute("h")) != null)
                h = new Measurement(xAttr.Value);

            if ((xAttr = pElem.Attribute("w")) != null)
                w = new Measurement(xAttr.Value);

            if ((xAttr = pElem.Attribute("maxH")) != null)
                maxH = new Measurement(xAttr.Value);

            if ((xAttr = pElem.Attribute("maxW")) != null)
                maxW = new Measurement(xAttr.Value);

            if ((xAttr = pElem.Attribute("minH")) != null)
                minH = new Measurement(xAttr.Value);

            if ((xAttr = pElem.Attribute("minW")) != null)
                minW = new Measurement(xAttr.Value);
        }

        /// <summary>
        /// Returns null for a subform whose presence keeps it out of layout, otherwise builds the
        /// layout content class matching layout and initializes it. isRoot reaches only the
        /// position, tb, lr-tb and rl-tb content classes; the table and row classes are constructed
        /// from the subform alone.
        /// </summary>
        public override DOMLayout.LayoutElement CreateLayoutElement(bool isRoot)
        {
            // Any presence other than visible or invisible yields null, so every caller must
            // handle a null layout element.
            if (presence != Presence.visible && presence != Presence.invisible)
                return null;

            // STEP 1. - DOMLayout from Form Elements.
            LayoutElement retContent = null;
            switch (this.layout)
            {
                case Layout.position: // Both very similar
                    {
                        retContent = new PositionSubformLayoutContent(this, isRoot);
                        break;
                    }
                case Layout.tb: // Both very similar
                    {
                        retContent = new TBSubformLayoutContent(this, isRoot);
                        break;
                    }
                case Layout.lr_tb:
                    {
                        retContent = new LRTBSubformLayoutContent(this, isRoot);
                        break;
                    }
                case Layout.rl_tb:
                    {
                        retContent = new RLTBSubformLayoutContent(this, isRoot);
                        break;
                    }
                case Layout.table:
                    {
                        retContent = new TableSubformLayoutContent(this);
                        break;
                    }
                case Layout.row:
                    {
                        return new LRRowSubformLayoutContent(this);
                    }
                case Layout.rl_row:
                    {
                        retContent =  new RLRowSubformLayoutContent(this);
                        break;
                    }
                default:
                    {
                        // A layout value outside the seven handled ones throws
                        // NotSupportedException instead of returning null.
                        throw new NotSupportedException();
                    }
            }
            // Initialize runs after construction for every case that leaves the switch through
            // break.
            retContent.Initialize();
            return retContent;
        }

        /// <summary>
        /// Expose the static name-to-type tables declared at the end of the class, one for property
        /// children and one for ordinary children.
        /// </summary>
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes => _childPropertyClassKeys;
        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes => _childrenClassKeys;
        #region Form Access Properties
        /// <summary>
        /// Each getter looks the child up by element name through GetNode and casts with as, so a
        /// node of another type comes back as null rather than throwing.
        /// </summary>
        public Assist Assist { get { return this.GetNode("assist") as Assist; } }
        public Bind bind { get { return this.GetNode("bind") as Bind; } }
        public Bookend Bookend { get { return this.GetNode("bookend") as Bookend; } }  // used in subform and subformset. this is a subform specific description
        public Border Border { get { return this.GetNode("border") as Border; } }
        public Break Break { get { return this.GetNode("break") as Break; } }
        /// <summary>
        /// breakBefore and breakAfter are listed in the children table rather than the property
        /// table, yet are read here as single nodes through GetNode.
        /// </summary>
        public BreakBefore BreakBefore { get { return this.GetNode("breakBefore") as BreakBefore; } }
        public BreakAfter BreakAfter { get { return this.GetNode("breakAfter") as BreakAfter; } }
        public Calculate Calculate { get { return this.GetNode("calculate") as Calculate; } }
        public Desc Desc { get { return this.GetNode("desc") as Desc; } }
        public Extras Extras { get { return this.GetNode("extras") as Extras; } } // used in subform and subformset. this is a subform specific description     
        public Keep Keep { get { return this.GetNode("keep") as Keep; } }
        public Margin Margin { get { return this.GetNode("margin") as Margin; } }
        public Occur Occur { get { return this.GetNode("occur") as Occur; } }
        public Overflow Overflow { get { return this.GetNode("overflow") as Overflow; } }
        /// <summary>
        /// Returned by GetRelevantPageSet in preference to the base lookup when present.
        /// </summary>
        public PageSet PageSet { get { return this.GetNode("pageSet") as PageSet; } }
        public Para Para { get { return this.GetNode("para") as Para; } }
        public Traversal Traversal { get { return this.GetNode("traversal") as Traversal; } }
        public Validate Validate { get { return this.GetNode("validate") as Validate; } }
        public Variables Variables { get { return this.GetNode("variables") as Variables; } }

        /// <summary>
        /// Each list getter builds a new List from GetNodes on every call, so changing the returned
        /// list does not change the node tree; Cast throws InvalidCastException if a stored node
        /// under that name is not of the expected type.
        /// </summary>
        public List<Area> Areas { get { return this.GetNodes("area").Cast<Area>().ToList(); } }
        public List<Event> Events { get { return this.GetNodes("event").Cast<Event>().ToList(); } }
        public List<SubForm> SubForms { get { return this.GetNodes("subform").Cast<SubForm>().ToList(); } }
        public List<SubFormSet> SubFormSets { get { return this.GetNodes("subformSet").Cast<SubFormSet>().ToList(); } }
        public List<Field> Fields { get { return this.GetNodes("field").Cast<Field>().ToList(); } }
        #endregion
        #region XDP Output - 
        /// <summary>
        /// Writes this subform's attributes onto a new subform element and passes it to the base
        /// overload. With a TemplateRef an attribute is written only when it differs from the
        /// template; without one the enum attributes are always written, colSpan only when not 1,
        /// strings only when not null, and measurements only when their StringValue is set or, for
        /// minimums, their text is not "0in".
        /// </summary>
        public override XElement SerializeRecur()
        {
            XElement retElem = new XElement("subform");

            // When TemplateRef is not a SubForm the ?. gives a null nullable on the right, which
            // never equals the field, so the attribute is written.
            if (TemplateRef == null || this.access != ((TemplateRef as SubForm)?.access))
                retElem.Add(new XAttribute("access", EnumHelpers.GetStringValue(access)));

            if (TemplateRef == null || this.allowMacro != ((TemplateRef as SubForm)?.allowMacro))
                retElem.Add(new XAttribute("allowMacro", EnumHelpers.GetStringValue(allowMacro)));

            if (TemplateRef == null || this.anchorType != ((TemplateRef as SubForm)?.anchorType))
                retElem.Add(new XAttribute("anchorType", EnumHelpers.GetStringValue(anchorType)));

            // Example: with no template and colSpan 2, colSpan="2" is written; with a template
            // whose colSpan is also 2, nothing is written.
            if ((TemplateRef == null && this.colSpan != 1) || TemplateRef != null && this.colSpan != ((TemplateRef as SubForm)?.colSpan))
                retElem.Add(new XAttribute("colSpan", this.colSpan.ToString()));

            // A null columnWidths is never written, whatever the template holds; otherwise the
            // template rule applies.
            if (columnWidths != null)
                if (TemplateRef == null || this.columnWidths != (TemplateRef as SubForm)?.columnWidths)
                    retElem.Add(new XAttribute("columnWidths", this.columnWidths));

            // Without a template the layout attribute is written even when it holds tb.
            if (TemplateRef == null || this.layout != ((TemplateRef as SubForm)?.layout))
                retElem.Add(new XAttribute("layout", EnumHelpers.GetStringValue(layout))); // Layout default is Tb.

            if (locale != null)
                if (TemplateRef == null || this.locale != (TemplateRef as SubForm)?.locale)
                    retElem.Add(new XAttribute("locale", this.locale));

            if (TemplateRef == null || this.mergeMode != ((TemplateRef as SubForm)?.mergeMode))
                retElem.Add(new XAttribute("mergeMode", EnumHelpers.GetStringValue(mergeMode)));

            if (TemplateRef == null || this.presence != ((TemplateRef as SubForm)?.presence))
                retElem.Add(new XAttribute("presence", EnumHelpers.GetStringValue(presence)));

            if (relevant != null)
                if (TemplateRef == null || this.relevant != (TemplateRef as SubForm)?.relevant)
                    retElem.Add(new XAttribute("relevant", this.relevant));

            // restoreState and scope follow the same rule as the other enums: always written
            // without a template, written with one only on a difference.
            if (TemplateRef == null || this.restoreState != (TemplateRef as SubForm)?.restoreState)
                retElem.Add(new XAttribute("restoreState", EnumHelpers.GetStringValue(restoreState)));

            if (TemplateRef == null || this.scope != (TemplateRef as SubForm)?.scope)
                retElem.Add(new XAttribute("scope", EnumHelpers.GetStringValue(scope)));

            // && binds tighter than ||, so this reads as (no template and StringValue set) or (a
            // template and a different value); the same shape repeats for w, x, y, maxH and maxW.
            if (TemplateRef == null && this.h.StringValue != null || TemplateRef != null && this.h != (TemplateRef as SubForm)?.h)
                retElem.Add(new XAttribute("h", this.h.ToString()));

            if (TemplateRef == null && this.w.StringValue != null || TemplateRef != null && this.w != (TemplateRef as SubForm)?.w)
                retElem.Add(new XAttribute("w", this.w.ToString()));

            if (TemplateRef == null && this.x.StringValue != null  || TemplateRef != null && this.x != (TemplateRef as SubForm)?.x)
                retElem.Add(new XAttribute("x", this.x.ToString()));

            if (TemplateRef == null && this.y.StringValue != null || TemplateRef != null && this.y != (TemplateRef as SubForm)?.y)
                retElem.Add(new XAttribute("y", this.y.ToString()));

            if (TemplateRef == null && this.maxH.StringValue != null || TemplateRef != null && this.maxH != (TemplateRef as SubForm)?.maxH)
                retElem.Add(new XAttribute("maxH", this.maxH.ToString()));

            if (TemplateRef == null && this.maxW.StringValue != null || TemplateRef != null && this.maxW != (TemplateRef as SubForm)?.maxW)
                retElem.Add(new XAttribute("maxW", this.maxW.ToString()));

            // Without a template a minimum is left out only when its ToString() text is exactly
            // "0in", the text the field defaults are built from.
            if (TemplateRef == null && this.minH.ToString() != "0in" || TemplateRef != null && this.minH != (TemplateRef as SubForm)?.minH)
                retElem.Add(new XAttribute("minH", this.minH.ToString()));

            if (TemplateRef == null && this.minW.ToString() != "0in" || TemplateRef != null && this.minW != (TemplateRef as SubForm)?.minW)
                retElem.Add(new XAttribute("minW", this.minW.ToString()));

            // Returns whatever the base overload produces from the element that now carries the
            // attributes.
            return SerializeRecur(retElem);

        }
        #endregion       
        #region Rule Validation
        /// <summary>
        /// Appends a default Keep, Margin or Para only when the matching getter returns null, then
        /// calls ValidateDOM on each node in XFANodes so the check runs down the whole tree.
        /// </summary>
        public override void ValidateDOM()
        {
            // optional - tags created by default
            if (this.Keep == null) this.nodes.append(new DOMHierarchy.Keep());
            if (this.Margin == null) this.nodes.append(new DOMHierarchy.Margin());
            if (this.Para == null) this.nodes.append(new DOMHierarchy.Para());

            foreach (var v in this.XFANodes)
                v.ValidateDOM();
        }
        #endregion
        #region DATA BINDING

        /// <summary>
        /// Searches the parent's instanceManager children for the one whose ProtoType == this
        /// subform's TemplateRef; returns null when the parent is not an XFANode or no manager
        /// matches.
        /// </summary>
        public InstanceManager GetInstanceMgr()
        {
            XFANode mParent = this.parent as XFANode;
            if (mParent != null)
            {
                foreach (var f in mParent["instanceManager"].Cast<InstanceManager>().ToList())
                {
                    if (f.ProtoType == this.TemplateRef)
                        return f;
                }
            }

            return null;
        }

        /// <summary>
        /// True when any ancestor at any depth is a PageArea; the walk follows parent links to the
        /// root, so its cost grows with nesting depth.
        /// </summary>
        public bool IsPageContent
        {
            get
            {
                XFATreeNode ancestor = this;
                while ((ancestor = ancestor.parent) != null)
                {
                    if (ancestor is PageArea)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// A missing calculate child counts as disabled, which makes InvokeCalculate return at
        /// once.
        /// </summary>
        private Override _override
        {
            get
            {
                if (this.Calculate == null)
                    return Override.disabled;

                return this.Calculate._override;
            }
        }

        /// <summary>
        /// Resolves the effective locale: the own value first, otherwise the nearest SubForm
        /// ancestor's Locale, which recurses the same way, skipping non-SubForm ancestors. Example:
        /// a subform without a locale inside one with fr-FR returns fr-FR; with no locale anywhere
        /// above it returns en-US.
        /// </summary>
        public string Locale
        {
            get
            {
                if (locale != null)
                    return locale;

                XFATreeNode ancestor = this;
                while ((ancestor = ancestor.parent) != null)
                {
                    if (ancestor is SubForm)
                        return (ancestor as SubForm).Locale;
                }

                return "en-US";
            }
        }

        /// <summary>
        /// A subform with a null or empty _name is transparent; BindableParent skips transparent
        /// ancestors, so unnamed subforms are passed over when the binding parent is looked up.
        /// </summary>
        public override bool IsTransparent
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
                    return true;

                return false;
            }
        }

        /// <summary>
        /// An unbound subform counts as null; once bound, the data element's own isNull decides.
        /// </summary>
        public override bool isNull
        {
            get
            {
                if (this.DataElement == null)
                    return true;

                return this.DataElement.isNull;
            }
        }

        /// <summary>
        /// Derived from the occur child; see GetOccurInitialLogic for how an out-of-range initial
        /// falls back to the minimum.
        /// </summary>
        public int InitialInstances
        {
            // Implementation Specific
            // Subforms though that don't bind to anything though have a "transparent" occur,
            // meaning default values should be allowed to exist, without defaults pushing through
            // the DataNode structure.
            get { return GetOccurInitialLogic(this.Occur); }
        }

        /// <summary>
        /// Derived from the occur child; -1 means no upper limit.
        /// </summary>
        public int MaxInstances
        {
            get { return GetOccurMaxLogic(this.Occur); }
        }

        /// <summary>
        /// Derived from the occur child; 1 when there is no occur or its min is unset.
        /// </summary>
        public int MinInstances
        {
            get { return GetOccurMinLogic(this.Occur); }
        }

        /// <summary>
        /// Clears the leader and trailer counters before the base reset runs.
        /// </summary>
        public override void ResetOverflow()
        {
            _leaderInstances = 0;
            _trailerInstances = 0;
            base.ResetOverflow();
        }

        /// <summary>
        /// An own pageSet child wins; otherwise the base class's lookup decides.
        /// </summary>
        public override PageSet GetRelevantPageSet()
        {
            if (this.PageSet != null)
                return this.PageSet;

            return base.GetRelevantPageSet();
        }

        /// <summary>
        /// No occur gives 1. An unset initial (int.MinValue), one below the resolved min, or one
        /// above a finite resolved max falls back to the min. Example: min 2, max 5, initial 7
        /// returns 2; min 0, max -1, initial 7 returns 7 because -1 skips the upper check.
        /// </summary>
        internal static int GetOccurInitialLogic(Occur occur)
        {
            if (occur == null)
                return 1;

            if (occur.initial == int.MinValue || occur.initial < GetOccurMinLogic(occur) || (GetOccurMaxLogic(occur) != -1 && occur.initial > GetOccurMaxLogic(occur)))
                return GetOccurMinLogic(occur);

            return occur.initial;
        }

        /// <summary>
        /// -1 means unbounded and is returned as is. An unset max or one below the resolved min is
        /// raised to that min, except that a min of 0 gives 1. Example: min 3, max 1 returns 3; min
        /// 0 with max unset returns 1; min 0, max 0 returns 0.
        /// </summary>
        internal static int GetOccurMaxLogic(Occur occur)
        {
            if (occur == null)
                return 1;

            // Infinite
            if (occur.max == -1)
                return occur.max;

            if (occur.max == int.MinValue || occur.max < GetOccurMinLogic(occur))
            {
                int minO = GetOccurMinLogic(occur);

                if (minO == 0)
                    return 1;

                return minO;
            }
            return occur.max;
        }

        /// <summary>
        /// No occur or an unset min (int.MinValue) gives 1; any other value, including 0 or a
        /// negative one, is returned unchanged.
        /// </summary>
        internal static int GetOccurMinLogic(Occur occur)
        {
            if (occur == null || occur.min == int.MinValue)
                return 1;

            return occur.min;
        }

        #endregion

        #region IBindable
        /// <summary>
        /// Assigning a DataValue stores its converted group, so reading back can return a different
        /// object from the one assigned. Each non-null stored element is marked bound and not
        /// ambiguous; assigning null clears the link but leaves the flags on the element that was
        /// bound before.
        /// </summary>
        public XFAData DataElement
        {
            get { return dataElement; }
            set
            {
                if (value == null)
                    dataElement = null;
                else if (value is DataValue)
                    dataElement = DataBinder.ConvertToDataGroup(value as DataValue);
                else
                    dataElement = value;

                if (dataElement != null)
                {
                    dataElement.IsAmbiguous = false;
                    dataElement.IsBound = true;
                }
            }
        }
        /// <summary>
        /// Without a bind child the subform binds once.
        /// </summary>
        public BindMatch Match
        {
            get
            {
                if (bind == null)
                    return BindMatch.once;

                return bind.Match;
            }
        }

        /// <summary>
        /// Without a bind child the reference is an empty string rather than null.
        /// </summary>
        public string Ref
        {
            get
            {
                if (bind == null)
                    return String.Empty;

                return bind.Ref;
            }
        }

        /// <summary>
        /// Always false, in line with the DataElement setter converting any DataValue into a group
        /// before storing it.
        /// </summary>
        public bool IsDataValue
        {
            get { return false; }
        }

        /// <summary>
        /// Nearest ancestor that implements IBindable and is not transparent; unnamed subforms and
        /// other transparent bindables in between are skipped, and null comes back when none is
        /// found up to the root.
        /// </summary>
        public IBindable BindableParent
        {
            get
            {
                XFATreeNode ancestor = this;
                while ((ancestor = ancestor.parent) != null)
                {
                    if (ancestor is IBindable)
                        if (!ancestor.IsTransparent)
                            return ancestor as IBindable;
                }

                return null;
            }
        }

        /// <summary>
        /// Built fresh on each read, so the list reflects the current children at the time of the
        /// call.
        /// </summary>
        public IReadOnlyList<IBindable> BindableChildren
        {
            get
            {
                return GetBindableChildren(this);
            }
        }
        /// <summary>
        /// Collects direct IBindable children in document order and looks inside area and
        /// subformSet children that do not implement IBindable, so their contents appear as direct
        /// bindable children. The recursion stops at any IBindable child, so bindables inside a
        /// nested subform are not included.
        /// </summary>
        private IReadOnlyList<IBindable> GetBindableChildren(XFATreeNode pParent)
        {
            List<IBindable> retList = new List<IBindable>();
            foreach (var child in pParent.Children)
            {
                if (child is IBindable)
                    retList.Add(child as IBindable);
                else if (child.className == "area" || child.className == "subformSet")
                    retList.AddRange(GetBindableChildren(child));
            }
            return retList;
        }

        /// <summary>
        /// A subform carries no value of its own, so its DOM value is always empty.
        /// </summary>
        public string DOMValue
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Always false; there is no DOM value here to treat as rich text.
        /// </summary>
        public bool IsDOMValueRT
        {
            get { return false; }
        }

        /// <summary>
        /// Returns name, the public name, which IsTransparent does not consult; it checks _name.
        /// </summary>
        public string BindName
        {
            get { return name; }
        }


        #endregion
        #region FORMCALC & Javascript Invoke        
        /// <summary>
        /// Runs only when the calculate child's override is not disabled and its script reports
        /// IsJavaScript; any other script does nothing here. Around the call it unlocks
        /// _calcUpdateLocked, unregisters this node's calculate registrations, and keeps this node
        /// on CalculateCallerStack for the length of OnInvokeJS.
        /// </summary>
        public override void InvokeCalculate()
        {
            if (_override == Override.disabled)
                return;

            // Run Calculate (if not NULL)
            var child = (this["calculate"] as IEnumerable<XFANode>).FirstOrDefault() as Calculate;
            if (child != null && child.Script != null)
            {
                string sScript = child.Script.PCData;

                if (child.Script.IsJavaScript)
                {
                    _calcUpdateLocked = false;
                    XFARoot.CalculateUnRegisterAll(this);

                    // The log shows at most the first ten characters of the script; the length
                    // check keeps Substring from throwing on shorter scripts.
                    LOG_DEBUG_SCRIPTING_MSG("calling calculate: script -  " + sScript.Substring(0, sScript.Length > 10 ? 10 : sScript.Length));
                    // Push and Pop bracket the script call; if OnInvokeJS throws, the Pop and the
                    // relock of _calcUpdateLocked are not reached.
                    XFARoot.CalculateCallerStack.Push(this);
                    XFARoot.Form.OnInvokeJS(this, new JavaSriptActionTriggeredEventArgs(String.Empty, sScript, false));
                    XFARoot.CalculateCallerStack.Pop();

                    _calcUpdateLocked = true;
                }
            }
        }

        /// <summary>
        /// Runs this subform's validate script first: an error or a warning is returned at once
        /// without validating the children, and is reported upward unless the validate node has
        /// disableAll set. Only a pass, including the case with no validate child, goes on to
        /// RecursiveValidateChildren, whose result is returned.
        /// </summary>
        public override ValidationStatus InvokeValidate(string pPotentialValue = "", bool pScriptOnly = false)
        {
            // Starts as Passed so a subform with no validate child goes straight to the children
            // check.
            var status = new Tuple<ValidationStatus, string>(ValidationStatus.Passed, String.Empty);

            // Run Validate (if not NULL)
            var child = (this["validate"] as IEnumerable<XFANode>).FirstOrDefault() as Validate;
            if (child != null)
            {
                status = ValidateScriptTest(child, out bool forceWarning);
                if (status.Item1 == ValidationStatus.Error)
                {
                    // Disable all on script refuses to validated UP the chain.
                    if (!child.disableAll)
                        XFARoot.Form.UpwardReportError(status.Item2, this);

                    return status.Item1;
                }
            }

            // A warning is reported and returned here, so the children are not validated when the
            // subform itself warns.
            if (status.Item1 == ValidationStatus.Warning)
            {
                if (child != null && !child.disableAll)
                    XFARoot.Form.UpwardReportWarning(status.Item2, this);
                
                return status.Item1;
            }

            return RecursiveValidateChildren();
        }

        #region FORMCALC & SCRIPTING INTERFACE
        /// <summary>
        /// Lists this class's script methods with their argument counts ahead of the inherited
        /// ones; the two lists are concatenated without removing duplicates.
        /// </summary>
        public override List<Tuple<string, int>> GetMethods()
        {
            List<Tuple<string, int>> retList = new List<Tuple<string, int>>();
            retList.AddRange(_methods);
            retList.AddRange(base.GetMethods());

            return retList;
        }

        /// <summary>
        /// Same order as GetMethods: this class's property names first, then the inherited ones.
        /// </summary>
        public override List<string> GetProperties()
        {
            List<string> retList = new List<string>();
            retList.AddRange(_properties);
            retList.AddRange(base.GetProperties());
            return retList;
        }

        /// <summary>
        /// Handles the names in _properties by assignment and returns true, while any exception
        /// while converting or parsing the value is caught, logged and turned into false. Names
        /// without a case fall through to the base class. Geometry and layout setters compare with
        /// the current value and call SetTriggerLayout only on a change; border, fill and access
        /// raise TriggerPropertyChangeEvent instead, and locale, mergeMode, relevant and scope only
        /// assign.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "access":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            // protected is mapped by hand as in ApplyXAttributes; any other
                            // unknown text makes Enum.Parse throw, which the outer catch turns
                            // into a false return with access unchanged.
                            if (JSArgConvert.ToStr(pValue.JSValue) == "protected")
                                access = Access.field_access_protected;
                            else
                                access = (Access)Enum.Parse(typeof(Access), JSArgConvert.ToStr(pValue.JSValue));

                            TriggerPropertyChangeEvent();
                            return true;
                        }
                    case "allowMacro":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            // The script text is prefixed with an underscore before Enum.Parse,
                            // and GetXFAProperty drops the first character when reading, so
                            // scripts use the value without the underscore.
                            if (allowMacro != (BinaryValue)Enum.Parse(typeof(BinaryValue), "_" + JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                allowMacro = (BinaryValue)Enum.Parse(typeof(BinaryValue), "_" + JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    case "anchorType":
                        {
                            if (anchorType != (AnchorType)Enum.Parse(typeof(AnchorType), JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                anchorType = (AnchorType)Enum.Parse(typeof(AnchorType), JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    // Builds any missing Border, Edge, Corner and Color nodes, then writes the
                    // same color text to every edge and every corner; no relayout is requested,
                    // only a property-change event.
                    case "borderColor":
                        {
                            if (this.Border == null)
                                _nodes.append(new DOMHierarchy.Border());

                            if (this.Border.Edges.Count < 1)
                                this.Border.nodes.append(new Edge());

                            if (this.Border.Corners.Count < 1)
                                this.Border.nodes.append(new Corner());

                            if (this.Border.Edges.Count >= 1)
                            {
                                foreach(Edge e in this.Border.Edges)
                                {
                                    if (e.Color == null)
                                        e.nodes.append(new Color());
                                    e.Color.value = JSArgConvert.ToStr(pValue.JSValue);
                                }
                            }
                            if (this.Border.Corners.Count >= 1)
                            {
                                foreach (Corner c in this.Border.Corners)
                                {
                                    if (c.Color == null)
                                        c.nodes.append(new Color());
                                    c.Color.value = JSArgConvert.ToStr(pValue.JSValue);
                                }
                            }
                            TriggerPropertyChangeEvent();
                            return true;
                        }
                    // Creates Border, Edge and Corner nodes when missing, then replaces thickness
                    // on every edge and corner with a new Measurement of the same text.
                    case "borderWidth":
                        {
                            if (this.Border == null)
                                _nodes.append(new DOMHierarchy.Border());

                            if (this.Border.Edges.Count < 1)
                                this.Border.nodes.append(new Edge());

                            if (this.Border.Corners.Count < 1)
                                this.Border.nodes.append(new Corner());

                            if (this.Border.Edges.Count >= 1)
                            {
                                foreach (Edge e in this.Border.Edges)
                                {
                                    e.thickness = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                                }
                            }
                            if (this.Border.Corners.Count >= 1)
                            {
                                foreach (Corner c in this.Border.Corners)
                                {
                                    c.thickness = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                                }
                            }
                            TriggerPropertyChangeEvent();
                            return true;
                        }
                    // Int32.Parse with XFAUtil.NFI throws on invalid text before any assignment,
                    // so the catch returns false and colSpan keeps its value.
                    case "colSpan":
                        {
                            if (colSpan != Int32.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI))
                            {
                                colSpan = Int32.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI);
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    case "columnWidths":
                        {
                            if (columnWidths != JSArgConvert.ToStr(pValue.JSValue))
                            {
                                columnWidths = JSArgConvert.ToStr(pValue.JSValue);
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    // Creates Border, Fill and Color nodes as needed so the color can always be
                    // written; the getter reads it back from the same Fill.Color.
                    case "fillColor":
                        {
                            if (this.Border == null)
                                _nodes.append(new DOMHierarchy.Border());

                            if (this.Border.Fill == null)
                                this.Border.nodes.append(new Fill());

                            if (this.Border.Fill.Color == null)
                                this.Border.Fill.nodes.append(new Color());

                            this.Border.Fill.Color.value = JSArgConvert.ToStr(pValue.JSValue);
                            TriggerPropertyChangeEvent();
                            return true;
                        }
                    // The new text is parsed into a Measurement and compared with != to the
                    // current one, so layout is requested only when Measurement's own comparison
                    // sees a difference.
                    case "h":
                        {
                            if (h != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                h = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    // Writes Para.hAlign, creating a Para when missing, and leaves the hAlign
                    // field read from the attribute untouched.
                    case "hAlign":
                        {
                            if (this.Para == null)
                                _nodes.append(new Para());

                            if (this.Para.hAlign != (HAlign)Enum.Parse(typeof(HAlign), JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                this.Para.hAlign = (HAlign)Enum.Parse(typeof(HAlign), JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    // Looks up the sibling found under underscore plus name through a relative SOM
                    // path and requires it to be an InstanceManager, then finds this subform's
                    // position among its instances and asks the manager to move it. Example: for a
                    // subform named item the path is _item, and moving the first instance to index
                    // 2 calls moveInstance(0, 2). Returns false when no manager is found or this
                    // node is not among its instances.
                    case "instanceIndex":
                        {
                            // Get all subforms of the same name.
                            var subFormNodes = parent.ProcessRelativePath(new SOMExpression((name != null ? ("_" + name.ToString()) : "_")), false);
                            if (subFormNodes.Count() == 0 || !(subFormNodes.First() is InstanceManager))
                                return false;

                            InstanceManager parentMgr = subFormNodes.First() as InstanceManager;
                            int loc = 0;
                            foreach (var n in parentMgr.GetInstances())
                            {
                                if (this == n)
                                {
                                    // The target index is parsed only once this node is found; a
                                    // non-numeric value throws and the outer catch returns false.
                                    int index = Int32.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI);

                                    // Instance Manager will handle swapping node positions of the DataElement structure.
                                    // and will throw if invalid index supplied.
                                    parentMgr.moveInstance(loc, index); // move instancemanager

                                    return true;
                                }
                                loc++;
                            }


                            return false;
                        }
                    // Text that matches no case leaves layout unchanged, yet a relayout is still
                    // requested, because this setter does not compare with the current value.
                    case "layout":
                        {
                            switch (JSArgConvert.ToStr(pValue.JSValue))
                            {
                                case "position": { layout = Layout.position; break; }
                                case "lr-tb": { layout = Layout.lr_tb; break; }
                                case "rl-row": { layout = Layout.rl_row; break; }
                                case "rl-tb": { layout = Layout.rl_tb; break; }
                                case "row": { layout = Layout.row; break; }
                                case "table": { layout = Layout.table; break; }
                                case "tb": { layout = Layout.tb; break; }
                            }
                            XFARoot.Form.SetTriggerLayout(this);
                            return true;
                        }
                    // Changes only this subform's own locale; descendants without a locale of
                    // their own pick it up through the Locale getter.
                    case "locale":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            locale = JSArgConvert.ToStr(pValue.JSValue);
                            return true;
                        }
                    case "maxH":
                        {
                            if (maxH != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                maxH = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    case "maxW":
                        {
                            if (maxW != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                maxW = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    case "mergeMode":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            // Unknown text makes Enum.Parse throw, so the catch returns false and
                            // mergeMode keeps its value.
                            mergeMode = (MergeMode)Enum.Parse(typeof(MergeMode), JSArgConvert.ToStr(pValue.JSValue));
                            return true;
                        }
                    case "minH":
                        {
                            if (minH != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                minH = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    case "minW":
                        {
                            if (minW != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                minW = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    // Presence changes can add or remove the subform from layout, since
                    // CreateLayoutElement returns null for anything but visible and invisible.
                    case "presence":
                        {
                            if (presence != (Presence)Enum.Parse(typeof(Presence), JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                presence = (Presence)Enum.Parse(typeof(Presence), JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    case "relevant":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            relevant = JSArgConvert.ToStr(pValue.JSValue);
                            return true;
                        }
                    case "restoreState":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            if (restoreState != (RestoreState)Enum.Parse(typeof(RestoreState), JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                restoreState = (RestoreState)Enum.Parse(typeof(RestoreState), JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    case "scope":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            scope = (Scope)Enum.Parse(typeof(Scope), JSArgConvert.ToStr(pValue.JSValue));
                            return true;
                        }
                    case "validationMessage":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            return true;
                        }
                    case "vAlign":
                        {
                            if (this.Para == null)
                                _nodes.append(new Para());

                            if (this.Para.vAlign != (VAlign)Enum.Parse(typeof(VAlign), JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                this.Para.vAlign = (VAlign)Enum.Parse(typeof(VAlign), JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    case "w":
                        {
                            if (w != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                w = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    // x and y use the explicit string conversion on Measurement, while h and w use
                    // the string constructor.
                    case "x":
                        {
                            if (x != (Measurement)JSArgConvert.ToStr(pValue.JSValue))
                            {
                                x = (Measurement)JSArgConvert.ToStr(pValue.JSValue);
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    case "y":
                        {
                            if (y != (Measurement)JSArgConvert.ToStr(pValue.JSValue))
                            {
                                y = (Measurement)JSArgConvert.ToStr(pValue.JSValue);
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }

            // Reached only from the default case; every handled name returns inside the switch or
            // through the catch.
            return base.SetXFAProperty(pPropertyName, pValue);
        }

        /// <summary>
        /// Checks this class's property names first, then asks the base class.
        /// </summary>
        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
                return true;

            return base.IsXFAProperty(pPropertyName);
        }

        /// <summary>
        /// Returns script-facing values, mostly as strings; a missing optional node such as Border
        /// or Para gives JSVoid, any exception is logged and also gives JSVoid, and names without a
        /// case go to the base class.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "access":
                        {
                            return new JSXFAVal(jsXFAType.JSString, access.ToString());
                        }
                    case "allowMacro":
                        {
                            // Drops the first character of the member name, matching the
                            // underscore the setter adds before parsing.
                            return new JSXFAVal(jsXFAType.JSString, allowMacro.ToString().Substring(1));
                        }
                    case "anchorType":
                        {
                            return new JSXFAVal(jsXFAType.JSString, anchorType.ToString());
                        }
                    case "borderColor":
                        {
                            // Only the first edge's color is reported, even when the edges hold
                            // different colors.
                            if (this.Border != null && this.Border.Edges.Count > 0 && this.Border.Edges[0].Color != null)
                                return new JSXFAVal(jsXFAType.JSString, this.Border.Edges[0].Color.ValueCData);
                            
                            return new JSXFAVal(jsXFAType.JSVoid, null);
                        }
                    case "borderWidth":
                        {
                            // Like borderColor, reads only the first edge, here its thickness
                            // text.
                            if (this.Border != null && this.Border.Edges.Count > 0 && this.Border.Edges[0].thickness != null)
                                return new JSXFAVal(jsXFAType.JSString, this.Border.Edges[0].thickness.StringValue);
                            
                            return new JSXFAVal(jsXFAType.JSVoid, null);
                        }
                    case "colSpan":
                        {
                            return new JSXFAVal(jsXFAType.JSString, colSpan.ToString());
                        }
                    case "columnWidths":
                        {
                            return new JSXFAVal(jsXFAType.JSString, columnWidths);
                        }
                    // An unbound subform gives JSVoid rather than an object wrapping null.
                    case "dataNode":
                        {
                            if (DataElement == null)
                                return new JSXFAVal(jsXFAType.JSVoid, null);

                            return new JSXFAVal(jsXFAType.JSObject, this.DataElement);
                        }
                    case "fillColor":
                        {
                            if (this.Border != null && this.Border.Fill != null && this.Border.Fill.Color != null)
                                return new JSXFAVal(jsXFAType.JSString, this.Border.Fill.Color.ValueCData);

                            return new JSXFAVal(jsXFAType.JSVoid, null);
                        }
                    case "h":
                        {
                            return new JSXFAVal(jsXFAType.JSString, h.StringValue); 
                        }
                    case "hAlign":
                        {
                            if (this.Para != null)
                                return new JSXFAVal(jsXFAType.JSString, this.Para.hAlign.ToString());

                            return new JSXFAVal(jsXFAType.JSVoid, null);
                        }
                    // Registers a dependency on this node, then walks the same-named siblings (or
                    // #subform[*] when unnamed) that share this TemplateRef; i is this node's
                    // zero-based position among them, or -1 when it is not found. Example: with
                    // three instances of one template and this one second, it returns 1.
                    case "instanceIndex":
                        {
                            // Force Dependency
                            XFARoot.RegisterDependency(this);

                            // Get all subforms of the same name.
                            var subFormNodes = parent[new SOMExpression((name != null ? name.ToString() : ("#" + className)) + "[*]")];

                            int i = -1;
                            int index = 0;
                            foreach (var v in subFormNodes)
                            {
                                if (v is SubForm && this.TemplateRef == (v as SubForm).TemplateRef)
                                {
                                    if (this == v)
                                        i = index;

                                    index++;
                                }
                            }
                            return new JSXFAVal(jsXFAType.JSInteger, i);
                        }
                    // GetInstanceMgr can return null, and that null is wrapped as a JSObject
                    // without a JSVoid check.
                    case "instanceManager":
                        {
                            InstanceManager im = this.GetInstanceMgr();
                            return new JSXFAVal(jsXFAType.JSObject, im);
                        }
                    case "layout":
                        {
                            // Uses EnumHelpers.GetStringValue, the same conversion SerializeRecur
                            // uses for the layout attribute, so scripts see the attribute spelling
                            // such as lr-tb.
                            return new JSXFAVal(jsXFAType.JSString, EnumHelpers.GetStringValue(layout));
                        }
                    // Returns the resolved Locale, so an inherited or en-US fallback value is
                    // reported rather than null.
                    case "locale":
                        {
                            return new JSXFAVal(jsXFAType.JSString, Locale);
                        }
                    case "maxH":
                        {
                            return new JSXFAVal(jsXFAType.JSString, maxH.StringValue);
                        }
                    case "maxW":
                        {
                            return new JSXFAVal(jsXFAType.JSString, maxW.StringValue);
                        }
                    case "mergeMode":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSString, mergeMode.ToString());
                        }
                    case "minH":
                        {
                            return new JSXFAVal(jsXFAType.JSString, minH.StringValue);
                        }
                    case "minW":
                        {
                            return new JSXFAVal(jsXFAType.JSString, minW.StringValue);
                        }
                    case "presence":
                        {
                            return new JSXFAVal(jsXFAType.JSString, presence.ToString());
                        }
                    case "relevant":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSString, relevant);
                        }
                    case "restoreState":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSString, restoreState.ToString());
                        }
                    case "scope":
                        {
                            return new JSXFAVal(jsXFAType.JSString, scope.ToString());
                        }
                    case "validationMessage":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSVoid, null);
                        }
                    case "vAlign":
                        {
                            if (this.Para != null)
                                return new JSXFAVal(jsXFAType.JSString, this.Para.vAlign.ToString());
                            return new JSXFAVal(jsXFAType.JSVoid, null);
                        }
                    case "w":
                        {
                            return new JSXFAVal(jsXFAType.JSString, w.StringValue);
                        }
                    case "x":
                        {
                            return new JSXFAVal(jsXFAType.JSString, x.StringValue);
                        }
                    case "y":
                        {
                            return new JSXFAVal(jsXFAType.JSString, y.StringValue);
                        }
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }

        /// <summary>
        /// Dispatches the names listed in _methods to the private handlers and hands others to the
        /// base class; any exception from a handler, such as a bad event name in execEvent, is
        /// logged with its message and returned as JSVoid.
        /// </summary>
        public override JSXFAVal ExecMethod(string pMethodName, List<object> pArgs)
        {
            try
            {
                switch (pMethodName)
                {
                    case "execCalculate":
                        {
                            return this._execCalculate(pArgs);
                        }
                    case "execEvent":
                        {
                            return this._execEvent(pArgs);
                        }
                    case "execInitialize":
                        {
                            return this._execInitialize(pArgs);
                        }
                    case "execValidate":
                        {
                            return this._execValidate(pArgs);
                        }
                    case "getInvalidObjects":
                        {
                            return this._getInvalidObjects(pArgs);
                        }
                    default:
                        return base.ExecMethod(pMethodName, pArgs);
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pMethodName + " threw exception " + e.Message);
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }

        /// <summary>
        /// Shares one static list across every instance, so changing it would change the events of
        /// every subform.
        /// </summary>
        public override List<EventActivity> SupportedEvents => _supportedEvents;

        /// <summary>
        /// On enter, the first entry fires this subform's enter event and bubbles enter to the
        /// parent, with _focusInside stopping a second firing; then every direct child other than
        /// the sender is told to exit. On exit, only a subform holding focus fires exit and passes
        /// exit down to its children other than the sender. Example: when focus moves from subform
        /// S1 to sibling S2 under P, S2 bubbles enter to P, P already has focus so it only sends
        /// exit to S1, and S1 fires exit.
        /// </summary>
        public override void PropagateEnter(XFANode sender, EventActivity pEventActivity)
        {
            if (pEventActivity == EventActivity.enter)
            {
                if (!_focusInside)
                {
                    _focusInside = true;
                    base.InvokeEvent(pEventActivity);

                    if (parent is XFANode)
                        (parent as XFANode).PropagateEnter(this, EventActivity.enter);
                }

                // Notify any containers that sender was NOT in
                foreach (var container in this.DirectChildren.Where(c => c is XFANode && c != sender))
                    (container as XFANode).PropagateEnter(this, EventActivity.exit);
            }
            else if (pEventActivity == EventActivity.exit)
            {
                if (_focusInside)
                {
                    _focusInside = false;
                    base.InvokeEvent(EventActivity.exit);

                    foreach (var container in this.DirectChildren.Where(c => c is XFANode && c != sender))
                        (container as XFANode).PropagateEnter(this, EventActivity.exit);
                }
            }
        }

        /// <summary>
        /// Triggers this subform's calculate through XFARoot first, then lets the base class
        /// continue.
        /// </summary>
        public override void TriggerNestedCalculate()
        {
            XFARoot.TriggerCalculate(this);
            base.TriggerNestedCalculate();
        }
        #endregion

        #region FORMCALC-SPECIFIC INTERFACE
        /// <summary>
        /// Script method taking no arguments according to _methods; runs InvokeCalculate, so the
        /// override and JavaScript checks still apply, and returns JSVoid.
        /// </summary>
        JSXFAVal _execCalculate(List<object> pArgs)
        {
            InvokeCalculate();
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }
        /// <summary>
        /// Takes the event name from the first argument: a missing argument, a non-string argument
        /// or an unknown name throws, and ExecMethod catches it. Example: execEvent("initialize")
        /// fires EventActivity.initialize.
        /// </summary>
        JSXFAVal _execEvent(List<object> pArgs)
        {
            EventActivity evt = (EventActivity)Enum.Parse(typeof(EventActivity), JSArgConvert.ToStr((string)pArgs[0]));
            InvokeEvent(evt);
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }
        /// <summary>
        /// Fires the initialize event directly and returns JSVoid, whatever the arguments.
        /// </summary>
        JSXFAVal _execInitialize(List<object> pArgs)
        {
            InvokeEvent(EventActivity.initialize);
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }
        JSXFAVal _getInvalidObjects(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }
        #endregion
        #endregion
        #region Private static readonly

        /// <summary>
        /// Element names for property children, each mapped to the node type used for it; exposed
        /// through ChildPropertyClassTypes.
        /// </summary>
        static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
        {
            { "assist", typeof(Assist) },
            { "bind", typeof(Bind) },
            { "bookend", typeof(Bookend) },
            { "border", typeof(Border) },
            { "break", typeof(Break) },
            { "calculate", typeof(Calculate) },
            { "desc", typeof(Desc) },
            { "extras", typeof(Extras) },
            { "keep", typeof(Keep) },
            { "margin", typeof(Margin) },
            { "occur", typeof(Occur) },
            { "overflow", typeof(Overflow) },
            { "pageSet", typeof(PageSet) },
            { "para", typeof(Para) },
            { "traversal", typeof(Traversal) },
            { "validate", typeof(Validate) },
            { "variables", typeof(Variables) } };

        /// <summary>
        /// Element names for ordinary children, each mapped to its node type; instanceManager is
        /// listed here, which is where GetInstanceMgr looks for manager nodes under a parent.
        /// </summary>
        static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>()
        {
            { "area", typeof(Area) },
            { "breakAfter", typeof(BreakAfter) },
            { "breakBefore", typeof(BreakBefore) },
            { "connect", typeof(Connect) },
            { "draw", typeof(Draw) },
            { "event", typeof(Event) },
            { "exObject", typeof(ExObject) },
            { "exclGroup", typeof(ExclusionGroup) },
            { "field", typeof(Field) },
            { "proto", typeof(Proto) },
            { "setProperty", typeof(SetProperty) },
            { "subform", typeof(SubForm) },
            { "subformSet", typeof(SubFormSet) },
            { "instanceManager", typeof(InstanceManager) } };

        #region FormCalc / Scripting Interface
        /// <summary>
        /// Script method names with their argument counts, returned by GetMethods ahead of the
        /// inherited list; ExecMethod dispatches the same names.
        /// </summary>
        static List<Tuple<string, int>> _methods = new List<Tuple<string, int>>()
        {
            Tuple.Create("execCalculate", 0),
            Tuple.Create("execEvent", 1),
            Tuple.Create("execInitialize", 0),
            Tuple.Create("execValidate", 0),
            Tuple.Create("getInvalidObjects",0)
        };
        /// <summary>
        /// Property names accepted by IsXFAProperty and listed first by GetProperties; each one has
        /// a case in GetXFAProperty, and those that scripts may set also have a case in
        /// SetXFAProperty.
        /// </summary>
        static List<string> _properties = new List<string>()
        {
            "access",
            "allowMacro",
            "anchorType",
            "borderColor",
            "borderWidth",
            "colSpan",
            "columnWidths",
            "dataNode",
            "fillColor",
            "h",
            "hAlign",
            "instanceIndex",
            "instanceManager",
            "layout",
            "locale",
            "maxH",
            "maxW",
            "mergeMode",
            "minH",
            "minW",
            "presence",
            "relevant",
            "restoreState",
            "scope",
            "validationMessage",
            "vAlign",
            "w",
            "x",
            "y"
        };
        /// <summary>
        /// Events this subform reports through SupportedEvents; enter and exit are the ones
        /// PropagateEnter fires.
        /// </summary>
        static List<EventActivity> _supportedEvents = new List<EventActivity>()
        {
            EventActivity.calculate,
            EventActivity.validate,
            EventActivity.enter,
            EventActivity.exit,
            EventActivity.initialize,
            EventActivity.indexChange
        };
        #endregion

        #endregion

    }
}
