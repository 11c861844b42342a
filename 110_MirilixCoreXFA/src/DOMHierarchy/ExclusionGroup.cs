/*
 * Parses an exclusion group's attributes from XML, serializes them back, builds its layout content
 * and answers script property and method calls. It also keeps one selected radio value consistent
 * across the member fields' Value nodes, their data nodes and the group's own bound data node. New
 * values come in through PassValueToXFA, which accepts only a value that some member field offers
 * as its first item. They also come through calculate scripts and rawValue script writes. All of
 * these reach SetRawValue, which rewrites the fields and data nodes and then queues calculate and
 * validate. Changes that start in the bound data node arrive through OnValueChanged and are fed
 * back into SetRawValue without a broadcast. While validation runs, the flag lockInValidate makes
 * RawValue report the candidate value instead of the stored one.
 */
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMForm;
using Mirilix.Core.XFA.DOMLayout;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
	// An exclusion group is a container whose purpose is to logically collect some radio fields
	// having an exclusive data binding. This class is a bit odd in that the IBindable
	// implementation is mirroring the value of Fields containained within instead of acting
	// like a normal data class
	internal partial class ExclusionGroup : Container, IBindable
	{
		// Class children keys are available both user code and the intialization ctors
		private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
		{
			{ "assist", typeof(Assist) },
			{ "bind", typeof(Bind) },
			{ "border", typeof(Border) },
			{ "calculate", typeof(Calculate) },
			{ "caption", typeof(Caption) },
			{ "desc", typeof(Desc) },
			{ "extras", typeof(Extras) },
			{ "margin", typeof(Margin) },
			{ "para", typeof(Para) },
			{ "traversal", typeof(Traversal) },
			{ "validate", typeof(Validate) }
		};

		/// <summary>
		/// Repeatable child element types; member fields are fetched from these with GetNodes,
		/// while the single-instance types in the dictionary above are read through the GetNode
		/// getters further down.
		/// </summary>
		private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>()
		{
			{ "connect", typeof(Connect) },
			{ "event", typeof(Event) },
			{ "field", typeof(Field) },
			{ "setProperty", typeof(SetProperty) }
		};

		/// <summary>
		/// Event activities this group reports through SupportedEvents.
		/// </summary>
		private static List<EventActivity> _supportedEvents = new List<EventActivity>()
		{ EventActivity.calculate, EventActivity.validate, EventActivity.enter, EventActivity.exit, EventActivity.initialize, EventActivity.mouseDown, EventActivity.mouseEnter, EventActivity.mouseExit, EventActivity.mouseUp, EventActivity.change, EventActivity.full, EventActivity.click };

		/// <summary>
		/// Script-callable method names paired with their argument counts; GetMethods returns them
		/// ahead of the base list, and ExecMethod dispatches each name.
		/// </summary>
		private static List<Tuple<string, Int32>> _methods = new List<Tuple<string, Int32>>()
		{
			Tuple.Create("execCalculate", 0),
			Tuple.Create("execEvent",     1),
			Tuple.Create("execInitialize",0),
			Tuple.Create("execValidate",  0),
			Tuple.Create("selectedMember",1)
		};

		/// <summary>
		/// Property names GetProperties reports and IsXFAProperty accepts; most have a case in
		/// GetXFAProperty, and SetXFAProperty passes names it does not handle on to the base class.
		/// </summary>
		private static List<String> _properties = new List<string> {
			 "{default}"         // from Formcalc
			,"access"
			,"accessKey"
			,"anchorType"
			,"borderColor"       // legacy property
			,"borderWidth"       // legacy property
			,"colSpan"
			,"dataNode"
			,"errorText"
			,"fillColor"         // legacy property
			,"h"
			,"hAlign"
			,"layout"
			,"mandatory"
			,"mandatoryMessage"
			,"maxH"
			,"maxW"
			,"minH"
			,"minW"
			,"presence"
			,"rawValue"
			,"relevant"
			,"transient"
			,"validationMessage"
			,"vAlign"
			,"w"
			,"x"
			,"y"
		};

		#region Variables
		public Access access;
		public String accessKey;
		public AnchorType anchorType;
		public int colSpan = 1;
		public Measurement h;
		public HAlign hAlign;
		public Layout layout;
		/// <summary>
		/// The maxima default to positive infinity and the minima to zero, so a group with none of
		/// these attributes has no size bound.
		/// </summary>
		public Measurement maxH = (Measurement)float.PositiveInfinity;
		public Measurement maxW = (Measurement)float.PositiveInfinity;
		public Measurement minH = (Measurement)0f;
		public Measurement minW = (Measurement)0f;
		public Presence presence;
		public Measurement w;
		public Measurement x;
		public Measurement y;

		// support DOM Properties
		public bool _focusInside;

		// For IBindable
		private event EventHandler<ValueChangedEventArgs> _valueChanged;

		private XFAData _dataElement;
		private object eventLock = new object();

		//for IBindable
		private String validateRawValue = String.Empty;

		/// <summary>
		/// While true, RawValue returns validateRawValue, so validation scripts see the candidate
		/// value rather than the stored selection.
		/// </summary>
		private Boolean lockInValidate = false;
		#endregion Variables

		public override string className => "exclGroup";

		/// <summary>
		/// Adding a handler first clears the delegate, so only the most recently added subscriber
		/// is kept; eventLock serializes add and remove.
		/// </summary>
		public event EventHandler<ValueChangedEventArgs> ValueChanged
		{
			add
			{
				lock (eventLock)
				{
					_valueChanged = null;
					_valueChanged += value;
				}
			}
			remove
			{
				lock (eventLock)
				{
					_valueChanged -= value;
				}
			}
		}

		/// <summary>
		/// Parses this element's attributes only after the base constructor has processed the
		/// element.
		/// </summary>
		public ExclusionGroup(XElement pElem)
			: base(pElem)
		{
			ApplyXAttributes(pElem);
		}

		/// <summary>
		/// Copies the attribute-level settings from the template; Clone uses this constructor.
		/// </summary>
		public ExclusionGroup(ExclusionGroup pTemplate)
			: base(pTemplate)
		{
			this.access = pTemplate.access;
			this.accessKey = pTemplate.accessKey;
			this.anchorType = pTemplate.anchorType;
			this.colSpan = pTemplate.colSpan;
			this.h = pTemplate.h;
			this.hAlign = pTemplate.hAlign;
			this.layout = pTemplate.layout;
			this.maxH = pTemplate.maxH;
			this.maxW = pTemplate.maxW;
			this.minH = pTemplate.minH;
			this.minW = pTemplate.minW;
			this.presence = pTemplate.presence;
			this.relevant = pTemplate.relevant;
			this.w = pTemplate.w;
			this.x = pTemplate.x;
			this.y = pTemplate.y;
		}

		public override XFANode Clone()
		{
			return new ExclusionGroup(this);
		}

		public override void ApplyXAttributes(XElement pElem)
		{
			int temp;
			XAttribute xAttr = null;

			// The XML value "protected" does not parse by name, so it is mapped to
			// field_access_protected explicitly.
			if ((xAttr = pElem.Attribute("access")) != null)
			{
				if (xAttr.Value == "protected")
				{
					this.access = Access.field_access_protected;
				}
				else
				{
					// On an unrecognized value Enum.TryParse stores the enum's default value, so a
					// bad attribute resets the field instead of keeping its earlier value; the
					// same holds for anchorType, hAlign and presence below.
					Enum.TryParse(xAttr.Value, out access);
				}
			}

			if ((xAttr = pElem.Attribute("anchorType")) != null)
			{
				Enum.TryParse(xAttr.Value, out this.anchorType);
			}

			if ((xAttr = pElem.Attribute("hAlign")) != null)
			{
				Enum.TryParse(xAttr.Value, out this.hAlign);
			}

			// Hyphenated XML values map to underscore enum members, for example "lr-tb" becomes
			// Layout.lr_tb; an unknown value leaves layout unchanged.
			if ((xAttr = pElem.Attribute("layout")) != null)
			{
				switch (xAttr.Value)
				{
					case "position":
						this.layout = Layout.position;
						break;
					case "lr-tb":
						this.layout = Layout.lr_tb;
						break;
					case "rl-row":
						this.layout = Layout.rl_row;
						break;
					case "rl-tb":
						this.layout = Layout.rl_tb;
						break;
					case "row":
						this.layout = Layout.row;
						break;
					case "table":
						this.layout = Layout.table;
						break;
					case "tb":
						this.layout = Layout.tb;
						break;
				}
			}

			if ((xAttr = pElem.Attribute("presence")) != null)
			{
				Enum.TryParse(xAttr.Value, out this.presence);
			}

			// A non-integer colSpan is ignored and the field keeps its earlier value, 1 for a new
			// group.
			if ((xAttr = pElem.Attribute("colSpan")) != null && Int32.TryParse(xAttr.Value, NumberStyles.Integer, XFAUtil.NFI, out temp))
			{
				colSpan = temp;
			}

			if ((xAttr = pElem.Attribute("accessKey")) != null)
			{
				this.accessKey = xAttr.Value;
			}

			if ((xAttr = pElem.Attribute("relevant")) != null)
			{
				relevant = xAttr.Value;
			}

			if ((xAttr = pElem.Attribute("x")) != null)
			{
				this.x = new Measurement(xAttr.Value);
			}
			if ((xAttr = pElem.Attribute("y")) != null)
			{
				this.y = new Measurement(xAttr.Value);
			}
			if ((xAttr = pElem.Attribute("h")) != null)
			{
				this.h = new Measurement(xAttr.Value);
			}
			if ((xAttr = pElem.Attribute("w")) != null)
			{
				this.w = new Measurement(xAttr.Value);
			}
			if ((xAttr = pElem.Attribute("maxH")) != null)
			{
				this.maxH = new Measurement(xAttr.Value);
			}
			if ((xAttr = pElem.Attribute("maxW")) != null)
			{
				this.maxW = new Measurement(xAttr.Value);
			}
			if ((xAttr = pElem.Attribute("minH")) != null)
			{
				this.minH = new Measurement(xAttr.Value);
			}
			if ((xAttr = pElem.Attribute("minW")) != null)
			{
				this.minW = new Measurement(xAttr.Value);
			}
		}

		/// <summary>
		/// Returns null for any presence other than visible or invisible, so invisible groups still
		/// get a layout element; position, tb, lr-tb and rl-tb layouts are built, and any other
		/// layout throws NotSupportedException.
		/// </summary>
		public override LayoutElement CreateLayoutElement(Boolean isRoot)
		{
			if (presence != Presence.visible && presence != Presence.invisible)
			{
				return null;
			}

			LayoutElement laCtn = null;

			switch (layout)
			{
				case Layout.position:
					laCtn = new PositionSubformLayoutContent(this, isRoot); // position
					break;

				case Layout.tb:
					laCtn = new TBSubformLayoutContent(this, isRoot); // tb
					break;

				case Layout.lr_tb:
					laCtn = new LRTBSubformLayoutContent(this, isRoot); // lr-tb
					break;

				case Layout.rl_tb:
					laCtn = new RLTBSubformLayoutContent(this, isRoot); // rl-tb
					break;

				default:
					throw new NotSupportedException();
			}
			// The content object is initialized here before it is handed to the caller.
			laCtn.Initialize();

			return laCtn;
		}

		#region Final class additions
		#region Headers
		public override IReadOnlyDictionary<String, Type> ChildPropertyClassTypes
		{
			get { return _childPropertyClassKeys; }
		}

		public override IReadOnlyDictionary<String, Type> ChildrenClassTypes
		{
			get { return _childrenClassKeys; }
		}

		public Assist Assist => (Assist)GetNode("assist");

		public Bind Bind => (Bind)GetNode("bind");

		public Border Border => (Border)GetNode("border");

		public Calculate Calculate => (Calculate)GetNode("calculate");

		public Caption Caption => (Caption)GetNode("caption");

		public Desc Desc => (Desc)GetNode("desc");

		public Extras Extras => (Extras)GetNode("extras");

		public Margin Margin => (Margin)GetNode("margin");

		public Para Para => (Para)GetNode("para");

		public Traversal Traversal => (Traversal)GetNode("traversal");

		public Validate Validate => (Validate)GetNode("validate");

		public IReadOnlyList<Field> Fields => GetNodes("field").Cast<Field>().ToList();

		private Override _override => Calculate == null ? Override.disabled : Calculate._override;
		#endregion Headers

		// Returns the caption text if present, otherwise the name, otherwise the class name
		public String DecoratedCaption
		{
			get
			{
				if (Caption != null && Caption.Value != null && Caption.Value.IsText)
				{
					return Caption.Value.Text.PCData;
				}
				else if (!String.IsNullOrWhiteSpace(name))
				{
					return name;
				}
				else
				{
					return className;
				}
			}
		}

		public Boolean IsPageContent
		{
			get
			{
				XFATreeNode parent = this;
				while ((parent = parent.parent) != null)
				{
					if (parent is PageArea)
					{
						return true;
					}
				}
				return false;
			}
		}

		#region Methods
		#region DOM Serialization
		/// <summary>
		/// Writes each attribute only when there is no template or the value differs from the
		/// template's, so a group instantiated from a template emits just its overrides.
		/// </summary>
		public override XElement SerializeRecur()
		{
			XElement outXML = new XElement("exclGroup");
			if (TemplateRef == null ||
				access != (TemplateRef as ExclusionGroup)?.access)
			{
				outXML.Add(new XAttribute("access", access.GetStringValue()));
			}
			if (accessKey != null &&
					(TemplateRef == null ||
					accessKey != (TemplateRef as ExclusionGroup)?.accessKey))
			{
				outXML.Add(new XAttribute("accessKey", accessKey));
			}
			if (TemplateRef == null ||
					anchorType != (TemplateRef as ExclusionGroup)?.anchorType)
			{
				outXML.Add(new XAttribute("anchorType", anchorType.GetStringValue()));
			}
			// Without a template, colSpan is written only when it differs from its default of 1;
			// for example, colSpan 2 with no template writes colSpan="2".
			if (TemplateRef == null && colSpan != 1 ||
					TemplateRef != null && colSpan != (TemplateRef as ExclusionGroup)?.colSpan)
			{
				outXML.Add(new XAttribute("colSpan", colSpan.ToString()));
			}
			if (TemplateRef == null ||
					layout != (TemplateRef as ExclusionGroup)?.layout)
			{
				outXML.Add(new XAttribute("layout", layout.GetStringValue()));
			}
			if (TemplateRef == null ||
					presence != (TemplateRef as ExclusionGroup)?.presence)
			{
				outXML.Add(new XAttribute("presence", presence.GetStringValue()));
			}
			if (relevant != null &&
					(TemplateRef == null ||
					relevant != (TemplateRef as ExclusionGroup)?.relevant))
			{
				outXML.Add(new XAttribute("relevant", relevant));
			}
			// Without a template, a measurement is written only when it was set; with a template,
			// it is written when it differs from the template's value.
			if (TemplateRef == null && h != null ||
					TemplateRef != null && h != (TemplateRef as ExclusionGroup)?.h)
			{
				outXML.Add(new XAttribute("h", h.ToString()));
			}
			if (TemplateRef == null && w != null ||
					TemplateRef != null && w != (TemplateRef as ExclusionGroup)?.w)
			{
				outXML.Add(new XAttribute("w", w.ToString()));
			}
			if (TemplateRef == null && x != null ||
					TemplateRef != null && x != (TemplateRef as ExclusionGroup)?.x)
			{
				outXML.Add(new XAttribute("x", x.ToString()));
			}
			if (TemplateRef == null && y != null ||
					TemplateRef != null && y != (TemplateRef as ExclusionGroup)?.y)
			{
				outXML.Add(new XAttribute("y", y.ToString()));
			}
			// The bound measurements use StringValue as their was-it-set test when no template
			// exists.
			if (TemplateRef == null && maxH.StringValue != null ||
					TemplateRef != null && maxH != (TemplateRef as ExclusionGroup)?.maxH)
			{
				outXML.Add(new XAttribute("maxH", maxH.ToString()));
			}
			if (TemplateRef == null && maxW.StringValue != null ||
					TemplateRef != null && maxW != (TemplateRef as ExclusionGroup)?.maxW)
			{
				outXML.Add(new XAttribute("maxW", maxW.ToString()));
			}
			if (TemplateRef == null && minH.StringValue != null ||
					TemplateRef != null && minH != (TemplateRef as ExclusionGroup)?.minH)
			{
				outXML.Add(new XAttribute("minH", minH.ToString()));
			}
			if (TemplateRef == null && minW.StringValue != null ||
					TemplateRef != null && minW != (TemplateRef as ExclusionGroup)?.minW)
			{
				outXML.Add(new XAttribute("minW", minW.ToString()));
			}
			// The base overload appends the child nodes to the element built here and returns it.
			return SerializeRecur(outXML);
		}
		#endregion DOM Serialization
		#region Overridden methods
		/// <summary>
		/// Makes sure Margin and Para children exist before recursing, so the recursion also
		/// validates the newly added nodes.
		/// </summary>
		public override void ValidateDOM()
		{
			if (Margin == null)
			{
				nodes.append(new Margin());
			}
			if (Para == null)
			{
				nodes.append(new Para());
			}
			foreach (XFANode n in XFANodes)
			{
				n.ValidateDOM();
			}
		}
		#endregion Overridden methods
		#region IBindable interface
		/// <summary>
		/// Looks in three places in order: the candidate value while validation runs, then the
		/// bound data node's text if it is non-empty, then the Value of the first member field that
		/// has one, else an empty string.
		/// </summary>
		public override String RawValue
		{
			get
			{
				if (lockInValidate)
				{
					return validateRawValue;
				}
				var dataValue = DataElement as DataValue;
				if (dataValue != null && !String.IsNullOrEmpty(dataValue.FlatTextValue))
				{
					return dataValue.FlatTextValue;
				}

				// SetRawValue removes the Value node from every field that is not selected, so the
				// first field that still has a Value is normally the selected one.
				foreach (var fieldNode in Fields)
				{
					if (fieldNode.Value != null)
					{
						return fieldNode.Value.OneOfChildPCData;
					}
				}

				return String.Empty;
			}
		}

		// Have to keep separate events since we aren't using the static lock in XFAObject for
		// value change
		protected virtual void OnValueChanged(object sender, ValueChangedEventArgs e)
		{
			// A change that starts in the data node is pushed back into the member fields
			// without a broadcast. Passing false keeps SetRawValue from echoing the change to
			// the data node again. This happens whether or not a handler is attached.
			if (sender is DataValue)
			{
				var dataValue = sender as DataValue;
				SetRawValue(dataValue.FlatTextValue, false);
			}
			if (_valueChanged != null)
			{
				_valueChanged(this, e);
			}
		}

		/// <summary>
		/// Accepts a value only if some member field lists it as the first entry of its first item
		/// list, then commits it with a broadcast; otherwise it returns false and leaves the
		/// selection unchanged.
		/// </summary>
		public Boolean PassValueToXFA(String newIntermediateValue)
		{
			Boolean rtnSuccess;
			// The UI token RADIO_OFF is translated to "Off" before any comparison; RadioValue
			// performs the reverse mapping.
			if (newIntermediateValue != null && String.Equals(newIntermediateValue, "RADIO_OFF"))
			{
				newIntermediateValue = "Off";
			}

			// A group without a Calculate child has an override of disabled, so none of these
			// branches fire for it.
			if (_override == Override.error)
			{
				XFARoot.Form.UpwardReportError(MSG_OVERRIDE_ERROR, this);
				return false;
			}
			else if (_override == Override.warning)
			{
				XFARoot.Form.UpwardReportWarning(MSG_OVERRIDE_WARNING, this);
				// In the warning case, every member field gets a Value node if missing and is
				// marked overridden; IsValueOverride then makes InvokeCalculate skip this group.
				foreach (var child in Fields)
				{
					if (child.Value == null)
					{
						var val = new Value();
						child.nodes.append(val);
					}
					child.Value._override = OverrideValue._1;
				}
			}
			if (_override == Override.ignore)
			{
				return false;
			}
			// A null value is normalized to empty after the override checks, so the ignore path
			// returns before it.
			if (newIntermediateValue == null)
			{
				newIntermediateValue = String.Empty;
			}

			// The validation result is only reported, not used as a gate, so a value that fails
			// validation can still be committed below.
			InvokeValidate(newIntermediateValue);

			rtnSuccess = false;
			// Example: member fields offering "A" and "B"; passing "B" matches the second field
			// and returns true, while passing "C" matches nothing and returns false.
			foreach (Field checkField in Fields)
			{
				if ((checkField.Items.Count > 0) && (checkField.Items[0].ItemList.Count > 0) && (newIntermediateValue == checkField.Items[0].ItemList[0]))
				{
					rtnSuccess = true;
					break;
				}
			}

			if (rtnSuccess == true)
			{
				SetRawValue(newIntermediateValue, true);
			}

			return rtnSuccess;
		}

		/// <summary>
		/// Applies a selection in four steps: rewrite the member fields' Value nodes, update the
		/// group's data node, update each field's data node, then run calculate and validate.
		/// </summary>
		public void SetRawValue(String pRawValue, Boolean pBroadcastChange)
		{
			if (pRawValue == null)
			{
				pRawValue = String.Empty;
			}
			if (pRawValue.Equals("RADIO_OFF"))
			{
				pRawValue = "Off";
			}


			// Example: fields offering "1", "2" and "3" with pRawValue "2". The second field's
			// Value is replaced by a Text holding "2", and the first and third fields lose their
			// Value nodes entirely. An empty value removes the Value node from every field.
			foreach (Field checkField in Fields)
			{
				if ((checkField.Items.Count > 0) && (checkField.Items[0].ItemList.Count > 0) && (checkField.Items[0].ItemList[0] == pRawValue))
				{
					if (checkField.Value == null)
					{
						var val = new Value();
						checkField.nodes.append(val);
					}
					// Any existing content is removed first so the Value holds exactly one Text
					// child.
					if (checkField.Value.OneOfChild != null)
					{
						checkField.Value.nodes.remove(checkField.Value.OneOfChild);
					}
					var text = new Text() { PCData = checkField.Items[0].ItemList[0] };

					checkField.Value.nodes.append(text);
				}
				else
				{
					if (checkField.Value != null)
					{
						checkField.nodes.remove(checkField.Value);
					}
				}
			}

			// Only the group's data node receives the broadcast flag; a call from OnValueChanged
			// passes false here.
			if (_dataElement is DataValue)
			{
				var dataValue = _dataElement as DataValue;
				dataValue.SetFlatTextValue(pRawValue, pBroadcastChange);
			}
			// Field data nodes are written without a broadcast; the selected field's data node
			// gets its on-value and every other field's data node gets an empty string.
			foreach (Field checkField in Fields)
			{
				if ((checkField.Items.Count > 0) && (checkField.Items[0].ItemList.Count > 0) && (checkField.Items[0].ItemList[0] == pRawValue))
				{
					if (checkField.DataElement is DataValue)
					{
						(checkField.DataElement as DataValue).SetFlatTextValue(checkField.Items[0].ItemList[0], false);
					}
				}
				else
				{
					if (checkField.DataElement is DataValue)
					{
						(checkField.DataElement as DataValue).SetFlatTextValue(String.Empty, false);
					}
				}
			}

			// OnValueChanged is called directly only when the group has no bound data node.
			if (pBroadcastChange == true)
			{
				if (_dataElement == null)
				{
					OnValueChanged(this, new ValueChangedEventArgs(pBroadcastChange));
				}
			}
			// Calculate and both validate calls run whether or not a broadcast was requested.
			XFARoot.TriggerCalculate(this);
			InvokeValidate();
			XFARoot.TriggerValidate(this);
		}

		/// <summary>
		/// Takes the value from the bound data node if it is non-empty, otherwise from the first
		/// field with a non-empty formatted value. In either case "Off" is reported as RADIO_OFF.
		/// </summary>
		public String RadioValue
		{
			get
			{
				if (DataElement is DataValue && !String.IsNullOrEmpty((DataElement as DataValue).FlatTextValue))
				{
					var val = (DataElement as DataValue).FlatTextValue;
					if (String.Equals(val, "Off"))
					{
						return "RADIO_OFF";
					}
					return val;
				}

				foreach (var child in Fields)
				{
					var val = child.FormattedValue;
					if (!String.IsNullOrEmpty(val))
					{
						if (String.Equals(val, "Off"))
						{
							return "RADIO_OFF";
						}
						return val;
					}
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// True when RawValue is empty, meaning no data value and no member field holding a Value.
		/// </summary>
		public override bool isNull
		{
			get
			{
				return String.IsNullOrEmpty(RawValue);
			}
		}

		/// <summary>
		/// Setting the same node again unsubscribes and then resubscribes, so OnValueChanged is
		/// never attached twice to one node.
		/// </summary>
		public XFAData DataElement
		{
			get
			{
				return this._dataElement;
			}
			set
			{
				// Setting null detaches OnValueChanged from the old node and drops the reference.
				if (value == null)
				{
					if (_dataElement != null)
					{
						_dataElement.ValueChanged -= OnValueChanged;
					}
					_dataElement = null;
				}
				else
				{
					if (_dataElement != null)
					{
						_dataElement.ValueChanged -= OnValueChanged;
					}
					_dataElement = value;
					_dataElement.ValueChanged += OnValueChanged;
					// Binding a node marks it as bound and as not ambiguous.
					_dataElement.IsAmbiguous = false;
					_dataElement.IsBound = true;
				}
			}
		}

		/// <summary>
		/// With no Bind child the match defaults to once and the reference to an empty string.
		/// </summary>
		public BindMatch Match => Bind == null ? BindMatch.once : Bind.Match;

		public String Ref => Bind == null ? string.Empty : Bind.Ref;

		/// <summary>
		/// True when unbound or bound to anything other than a DataGroup.
		/// </summary>
		public Boolean IsDataValue
		{
			get
			{
				return _dataElement == null || !(_dataElement is DataGroup);
			}
		}

		/// <summary>
		/// Walks up the ancestors and returns the first one that is bindable and not transparent,
		/// or null at the root.
		/// </summary>
		public IBindable BindableParent
		{
			get
			{
				XFATreeNode parent = this;
				while ((parent = parent.parent) != null)
				{
					if (parent is IBindable && parent.IsTransparent == false)
					{
						return parent as IBindable;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Only direct children are checked, and a new list is built on each read.
		/// </summary>
		public IReadOnlyList<IBindable> BindableChildren
		{
			get
			{
				var childrenBindable = new List<IBindable>();
				foreach (var child in Children)
				{
					if (child is IBindable)
					{
						childrenBindable.Add(child as IBindable);
					}
				}
				return childrenBindable;
			}
		}

		public String DOMValue => String.Empty; //Not implmeneted

		public Boolean IsDOMValueRT => false;  // Not Implemented

		/// <summary>
		/// Reads each member field's template Value and returns the first one found, or an empty
		/// string. This requires every member field to have a Field as its TemplateRef.
		/// </summary>
		private String DefaultValue
		{
			get
			{
				foreach (var fieldNode in Fields)
				{
					if ((fieldNode.TemplateRef as Field).Value != null)
					{
						return (fieldNode.TemplateRef as Field).Value.OneOfChildPCData;
					}
				}
				return String.Empty;
			}
		}

		public String BindName => name;
		#endregion IBindable
		#region Execution support

		public override List<EventActivity> SupportedEvents => _supportedEvents;

		/// <summary>
		/// True if any member field's Value is marked with override 1, as PassValueToXFA does in
		/// the override-warning case.
		/// </summary>
		private Boolean IsValueOverride()
		{
			foreach (var field in Fields)
			{
				if (field.Value != null)
				{
					if (field.Value._override == OverrideValue._1)
					{
						return true;
					}
				}
			}
			return false;
		}

		public void SetOverrides(OverrideValue pValue)
		{
			foreach (var field in Fields)
			{
				if (field.Value != null)
				{
					field.Value._override = pValue;
				}
			}
		}

		/// <summary>
		/// Returns early if any field value is overridden or if the group override is disabled,
		/// which includes the case of no Calculate child.
		/// </summary>
		public override void InvokeCalculate()
		{
			if (IsValueOverride())
			{
				return;
			}

			if (_override == Override.disabled)
			{
				return;
			}

			var calc = (Calculate)this["calculate"].FirstOrDefault();
			if (calc != null && calc.Script != null)
			{
				String calcScript = calc.Script.PCData;
				XFAScriptRetVal retVal = null;
				// Only JavaScript calculations run; for any other script retVal stays null and the
				// value is left unchanged.
				if (calc.Script.IsJavaScript)
				{
					_calcUpdateLocked = false;
					XFARoot.CalculateUnRegisterAll(this);
					// Logs at most the first ten characters of the script; a 25-character script
					// logs characters 0 to 9, and a 4-character script logs all of it.
					LOG_DEBUG_SCRIPTING_MSG("calling calculate: script -  " + calcScript.Substring(0, (calcScript.Length > 10) ? 10 : calcScript.Length));
					// The group is pushed onto the calculate caller stack for the duration of the
					// script and popped afterwards, with _calcUpdateLocked cleared while the
					// script runs.
					XFARoot.CalculateCallerStack.Push(this);
					retVal = XFARoot.Form.OnInvokeJS(this, new JavaSriptActionTriggeredEventArgs(calcScript, false));
					XFARoot.CalculateCallerStack.Pop();
					_calcUpdateLocked = true;
				}
				// A successful result is committed with a broadcast, which in turn triggers
				// calculate and validate for this group.
				if (retVal != null && retVal.Success)
				{
					SetRawValue(retVal.Value, true);
				}
			}
		}

		/// <summary>
		/// Runs only the script test, not the null test; an error is reported and returned at once,
		/// and a warning is reported unless the validate node has disableAll set.
		/// </summary>
		public override ValidationStatus InvokeValidate(String pPotentialValue = "", Boolean pScriptOnly = false)
		{
			Tuple<ValidationStatus, String> rtn = new Tuple<ValidationStatus, string>(ValidationStatus.Passed, String.Empty);
			// An empty candidate falls back to the current RawValue, so PassValueToXFA("")
			// validates the existing selection.
			var checkValue = String.IsNullOrEmpty(pPotentialValue) ? RawValue : pPotentialValue;

			var validate = this["validate"].FirstOrDefault() as Validate;
			if (validate != null)
			{
				// Sets the flag around the script test so that scripts reading rawValue see
				// checkValue.
				lockInValidate = true;
				validateRawValue = checkValue;

				Boolean hasScriptTest;
				rtn = ValidateScriptTest(validate, out hasScriptTest);
				lockInValidate = false;

				if (rtn.Item1 == ValidationStatus.Error)
				{
					XFARoot.Form.UpwardReportError(rtn.Item2, this);
					return rtn.Item1;
				}
			}

			if (rtn.Item1 == ValidationStatus.Warning && validate != null && !validate.disableAll)
			{
				XFARoot.Form.UpwardReportWarning(rtn.Item2, this);
			}
			return rtn.Item1;
		}

		/// <summary>
		/// Queues this group's own calculate before the base class handles the nested nodes.
		/// </summary>
		public override void TriggerNestedCalculate()
		{
			XFARoot.TriggerCalculate(this);
			base.TriggerNestedCalculate();
		}

		/// <summary>
		/// Own property names come first, followed by the base class's names.
		/// </summary>
		public override List<String> GetProperties()
		{
			var ret = new List<String>();
			ret.AddRange(_properties);
			ret.AddRange(base.GetProperties());
			return ret;
		}

		public override List<Tuple<String, Int32>> GetMethods()
		{
			var ret = new List<Tuple<string, int>>();
			ret.AddRange(_methods);
			ret.AddRange(base.GetMethods());
			return ret;
		}

		/// <summary>
		/// Dispatches script method calls by name; any exception is logged and turned into a void
		/// result, so scripts never see it.
		/// </summary>
		public override JSXFAVal ExecMethod(String pMethodName, List<Object> pArgs)
		{
			try
			{
				switch (pMethodName)
				{
					case "execCalculate":
						return _execCalculate(pArgs);
					case "execEvent":
						return _execEvent(pArgs);
					case "execInitialize":
						return _execInitialize(pArgs);
					case "execValidate":
						return _execValidate(pArgs);
					// selectedMember always returns void.
					case "selectedMember":
						LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
						return _selectedMember(pArgs);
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
		/// Returns true for handled names, including the logged no-op ones, and false when parsing
		/// the value throws. Names without a case here go to the base class.
		/// </summary>
		public override Boolean SetXFAProperty(String pPropertyName, JSXFAVal pValue)
		{
			try
			{
				switch (pPropertyName)
				{
					// Writes to the default property are accepted and ignored.
					case ("{default}"):
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set invalid");
						return true;
					// The value "protected" is mapped explicitly as in ApplyXAttributes; any other
					// unparseable value throws, and the catch below returns false.
					case ("access"):
						if (JSArgConvert.ToStr(pValue.JSValue) == "protected")
						{
							access = Access.field_access_protected;
						}
						else
						{
							access = (Access)Enum.Parse(typeof(Access), JSArgConvert.ToStr(pValue.JSValue));
						}
						TriggerPropertyChangeEvent();
						return true;
					case ("accessKey"):
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						accessKey = JSArgConvert.ToStr(pValue.JSValue);
						return true;
					case ("anchorType"):
						// Layout is re-triggered only when the parsed value differs from the
						// current one; the same pattern holds for the measurement and alignment
						// cases.
						if (anchorType != (AnchorType)Enum.Parse(typeof(AnchorType), JSArgConvert.ToStr(pValue.JSValue)))
						{
							anchorType = (AnchorType)Enum.Parse(typeof(AnchorType), JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					// Creates a Border, an Edge and a Corner when missing, then sets the color on
					// every edge and every corner.
					case ("borderColor"):  // Legacy property, sets border -> edge -> color
						if (Border == null)
						{
							_nodes.append(new Border());
						}
						if (Border.Edges.Count < 1)
						{
							Border.nodes.append(new Edge());
						}
						if (Border.Corners.Count < 1)
						{
							Border.nodes.append(new Corner());
						}
						foreach (Edge edge in Border.Edges)
						{
							if (edge.Color == null)
							{
								edge.nodes.append(new Color());
							}
							edge.Color.value = JSArgConvert.ToStr(pValue.JSValue);
						}
						foreach (Corner corner in Border.Corners)
						{
							if (corner.Color == null)
							{
								corner.nodes.append(new Color());
							}
							corner.Color.value = JSArgConvert.ToStr(pValue.JSValue);
						}

						TriggerPropertyChangeEvent();
						return true;
					case ("borderWidth"):  // Legacy property, sets border -> edge -> thickness
						if (Border == null)
						{
							_nodes.append(new Border());
						}
						if (Border.Edges.Count < 1)
						{
							Border.nodes.append(new Edge());
						}
						if (Border.Corners.Count < 1)
						{
							Border.nodes.append(new Corner());
						}
						foreach (Edge edge in Border.Edges)
						{
							edge.thickness = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
						}
						foreach (Corner corner in Border.Corners)
						{
							corner.thickness = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
						}

						TriggerPropertyChangeEvent();
						return true;
					case ("colSpan"):
						if (colSpan != Int32.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI))
						{
							colSpan = Int32.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI);
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case ("fillColor"):  // Legacy property: sets border -> fill -> color
						if (Border == null)
						{
							_nodes.append(new Border());
						}
						if (Border.Fill == null)
						{
							Border.nodes.append(new Fill());
						}
						if (Border.Fill.Color == null)
						{
							Border.Fill.nodes.append(new Color());
						}
						Border.Fill.Color.value = JSArgConvert.ToStr(pValue.JSValue);

						TriggerPropertyChangeEvent();
						return true;
					case ("h"):
						if (h != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							h = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case ("hAlign"):
						if (Para == null)
						{
							_nodes.append(new Para());
						}
						if (Para.hAlign != (HAlign)Enum.Parse(typeof(HAlign), JSArgConvert.ToStr(pValue.JSValue)))
						{
							Para.hAlign = (HAlign)Enum.Parse(typeof(HAlign), JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					// An unknown layout string leaves layout unchanged, but a layout pass is still
					// triggered because the call below is unconditional.
					case ("layout"):
						switch (JSArgConvert.ToStr(pValue.JSValue))
						{
							case "position":
								this.layout = Layout.position;
								break;
							case "lr-tb":
								this.layout = Layout.lr_tb;
								break;
							case "rl-row":
								this.layout = Layout.rl_row;
								break;
							case "rl-tb":
								this.layout = Layout.rl_tb;
								break;
							case "row":
								this.layout = Layout.row;
								break;
							case "table":
								this.layout = Layout.table;
								break;
							case "tb":
								this.layout = Layout.tb;
								break;
						}
						XFARoot.Form.SetTriggerLayout(this);
						return true;
					case ("mandatory"):
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						return true;
					case ("mandatoryMessage"):
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						return true;
					case ("maxH"):
						if (maxH != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							maxH = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case ("maxW"):
						if (maxW != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							maxW = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case ("minH"):
						if (minH != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							minH = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case ("minW"):
						if (minW != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							minW = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case ("presence"):
						if (presence != (Presence)Enum.Parse(typeof(Presence), JSArgConvert.ToStr(pValue.JSValue)))
						{
							presence = (Presence)Enum.Parse(typeof(Presence), JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					// Goes through SetRawValue with a broadcast, bypassing the membership check
					// and the override handling in PassValueToXFA.
					case ("rawValue"):
						SetRawValue(JSArgConvert.ToStr(pValue.JSValue), true);
						return true;
					case ("relevant"):
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						relevant = JSArgConvert.ToStr(pValue.JSValue);
						return true;
					case ("transient"):
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						return true;
					case ("validationMessage"):
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						return true;
					case ("vAlign"):
						if (Para == null)
						{
							_nodes.append(new Para());
						}
						if (Para.vAlign != (VAlign)Enum.Parse(typeof(VAlign), JSArgConvert.ToStr(pValue.JSValue)))
						{
							Para.vAlign = (VAlign)Enum.Parse(typeof(VAlign), JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case ("w"):
						if (w != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							w = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;

					case ("x"):
						if (x != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							x = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case ("y"):
						if (y != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							y = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
				}
			}
			catch (Exception)
			{
				LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
				return false;
			}
			return base.SetXFAProperty(pPropertyName, pValue);
		}

		public override Boolean IsXFAProperty(String pPropertyName)
		{
			if (_properties.Contains(pPropertyName))
			{
				return true;
			}
			return base.IsXFAProperty(pPropertyName);
		}

		// If IsXFAProperty returns true, the pPropertyName is guranteed to be valid and summarily
		// dealt with by routing through a switch. On the otherhand an invalid property check is
		// excepted outant eaten gracefully.
		public override JSXFAVal GetXFAProperty(String pPropertyName)
		{
			// Any exception, such as a failed parse or null access, is logged and returned as void
			// instead of propagating to the script.
			try
			{
				switch (pPropertyName)
				{
					case ("{default}"):
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " not gettable");
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case ("access"):
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						return new JSXFAVal(jsXFAType.JSString, access.ToString());
					case ("accessKey"):
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						return new JSXFAVal(jsXFAType.JSString, accessKey);
					case ("anchorType"):
						return new JSXFAVal(jsXFAType.JSString, anchorType.ToString());
					case ("borderColor"):  // Legacy property, gets border -> edge -> color
						if (Border != null && Border.Edges.Count > 0 &&
							Border.Edges[0].Color != null)
						{
							return new JSXFAVal(jsXFAType.JSString, Border.Edges[0].Color.ValueCData);
						}
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case ("borderWidth"):  // Legacy property, gets border -> edge -> thickness
						if (Border != null && Border.Edges.Count > 0 &&
							Border.Edges[0].thickness != null)
						{
							return new JSXFAVal(jsXFAType.JSString, Border.Edges[0].thickness.StringValue);
						}
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case ("colSpan"):
						return new JSXFAVal(jsXFAType.JSString, colSpan.ToString());
					case ("dataNode"):
						if (DataElement == null)
						{
							return new JSXFAVal(jsXFAType.JSVoid, null);
						}
						return new JSXFAVal(jsXFAType.JSObject, DataElement);
					case ("errorText"):
						return new JSXFAVal(jsXFAType.JSString, ErrorText());
					case ("fillColor"):   // Legacy property, gets border -> fill -> color
						if (Border != null && Border.Fill != null &&
							Border.Fill.Color != null)
						{
							return new JSXFAVal(jsXFAType.JSString, Border.Fill.Color.ValueCData);
						}
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case ("h"):
						return new JSXFAVal(jsXFAType.JSString, h.StringValue);
					case ("hAlign"):
						if (Para != null)
						{
							return new JSXFAVal(jsXFAType.JSString, Para.hAlign.ToString());
						}
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case ("layout"):
						return new JSXFAVal(jsXFAType.JSString, layout.GetStringValue());
					case ("mandatory"):
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case ("mandatoryMessage"):
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case ("maxH"):
						return new JSXFAVal(jsXFAType.JSString, maxH.StringValue);
					case ("maxW"):
						return new JSXFAVal(jsXFAType.JSString, maxW.StringValue);
					case ("minH"):
						return new JSXFAVal(jsXFAType.JSString, minH.StringValue);
					case ("minW"):
						return new JSXFAVal(jsXFAType.JSString, minW.StringValue);
					case ("presence"):
						return new JSXFAVal(jsXFAType.JSString, presence.ToString());
					case ("rawValue"):
						// Calls RegisterDependency with this group before returning the value.
						XFARoot.RegisterDependency(this);
						return new JSXFAVal(jsXFAType.JSString, RawValue);
					case ("relevant"):
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						return new JSXFAVal(jsXFAType.JSString, relevant);
					case ("transient"):
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case ("validationMessage"):
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case ("vAlign"):
						if (Para != null)
						{
							return new JSXFAVal(jsXFAType.JSString, Para.vAlign.ToString());
						}
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case ("w"):
						return new JSXFAVal(jsXFAType.JSString, w.StringValue);
					case ("x"):
						return new JSXFAVal(jsXFAType.JSString, x.StringValue);
					case ("y"):
						return new JSXFAVal(jsXFAType.JSString, y.StringValue);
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

		#region Execution method helpers

		#region Method helpers

		#region Mandatory methods
		private JSXFAVal _execCalculate(List<Object> pArgs)
		{
			InvokeCalculate();
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		private JSXFAVal _execEvent(List<Object> pArgs)
		{
			// The first argument must be an EventActivity member name; anything else throws, and
			// ExecMethod turns that into a void result.
			var eventArg = (EventActivity)Enum.Parse(typeof(EventActivity), JSArgConvert.ToStr((string)pArgs[0]));
			InvokeEvent(eventArg);
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		private JSXFAVal _execInitialize(List<Object> pArgs)
		{
			InvokeEvent(EventActivity.initialize);
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		private JSXFAVal _selectedMember(List<Object> pArgs)
		{
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}
		#endregion Mandatory methods
		#endregion Method helpers
		#endregion Execution method helpers

		/// <summary>
		/// Restores the value from the templates through SetRawValue with a broadcast; when no
		/// template field carries a value, every field is cleared.
		/// </summary>
		public override void ResetData()
		{
			SetRawValue(DefaultValue, true);
		}

		/// <summary>
		/// Resets the group's own selection before the base class resets the rest.
		/// </summary>
		public override void ResetAllData()
		{
			ResetData();
			base.ResetAllData();
		}
		#endregion Execution support
		#region Test methods
		/// <summary>
		/// Runs only the null test against the current RawValue; with no validate node the result
		/// is Passed.
		/// </summary>
		public override ValidationStatus NullTest()
		{
			var validate = this["validate"].FirstOrDefault() as Validate;
			var checkValue = RawValue;
			var rtn = new Tuple<ValidationStatus, String>(ValidationStatus.Passed, String.Empty);

			if (validate != null)
			{
				rtn = ValidateNullTest(validate, checkValue);
			}

			return rtn.Item1;
		}

		/// <summary>
		/// Returns the null test's message first if it fails, otherwise the script test's message
		/// if that fails, otherwise an empty string.
		/// </summary>
		public String ErrorText()
		{
			Tuple<ValidationStatus, String> rtn1 = new Tuple<ValidationStatus, string>(ValidationStatus.Passed, String.Empty);
			Tuple<ValidationStatus, String> rtn2 = new Tuple<ValidationStatus, string>(ValidationStatus.Passed, String.Empty);

			var validate = this["validate"].FirstOrDefault() as Validate;
			if (validate != null)
			{
				rtn1 = ValidateNullTest(validate, RawValue);
				if (rtn1.Item1 != ValidationStatus.Passed)
				{
					return rtn1.Item2;
				}

				// The current value is pinned in the same way InvokeValidate pins it, so the
				// script sees a stable rawValue.
				lockInValidate = true;
				validateRawValue = RawValue;
				Boolean hasScriptTest;
				rtn2 = ValidateScriptTest(validate, out hasScriptTest);
				lockInValidate = false;

				if (rtn2.Item1 != ValidationStatus.Passed)
				{
					return rtn2.Item2;
				}
			}

			return String.Empty;
		}
		#endregion Test methods
		#region Basic trigger propagation
		/// <summary>
		/// Tracks whether focus is inside the group so that enter and exit each fire once per
		/// crossing of the boundary.
		/// </summary>
		public override void PropagateEnter(XFANode sender, EventActivity pEventActivity)
		{
			// On the first enter, the group fires its own enter event and passes enter up to its
			// parent; an enter while focus is already inside skips both.
			if (pEventActivity == EventActivity.enter)
			{
				if (!_focusInside)
				{
					_focusInside = true;
					InvokeEvent(pEventActivity);
					if (parent is XFANode)
					{
						(parent as XFANode).PropagateEnter(this, EventActivity.enter);
					}
				}
				// Every direct child except the sender is sent exit, so sibling members lose focus
				// when one member gains it.
				foreach (var child in DirectChildren.Where(c => c is XFANode && c != sender))
				{
					(child as XFANode).PropagateEnter(this, EventActivity.exit);
				}
			}
			else if (pEventActivity == EventActivity.exit && _focusInside)
			{
				// An exit while focus is not inside does nothing; otherwise exit fires here and is
				// passed down to every child except the sender.
				_focusInside = false;
				InvokeEvent(EventActivity.exit);

				foreach (var child in DirectChildren.Where(c => c is XFANode && c != sender))
				{
					(child as XFANode).PropagateEnter(this, EventActivity.exit);
				}
			}
		}
		#endregion Basic trigger propagation
		#endregion Methods
		#endregion Final class additions
	}
}
