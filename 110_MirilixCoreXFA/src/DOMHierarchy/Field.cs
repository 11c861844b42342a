/*
 * Models an XFA form field: it reads its layout and access attributes from XML, writes them back
 * only where they differ from its template, and fills in the default child nodes such as font,
 * margin and a text edit UI. User or script input passes through PassValueToXFA, which applies the
 * calculate override rules, the allowed-choice check and the UI picture before calling
 * SetRawValue. SetRawValue writes the value node and the bound data element, then runs calculate
 * and validate. The DataElement setter subscribes to the data node's ValueChanged, so data changed
 * elsewhere is copied back into the value node. Scripts reach the field through the
 * GetXFAProperty, SetXFAProperty and ExecMethod switches, which are backed by the _properties and
 * _methods tables.
 */
using Type = System.Type;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMForm;
using Mirilix.Core.XFA.DOMLayout;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.PictureClause;
using Mirilix.Core.XFA.DOMConfig;
using Mirilix.Core.XFA.DOMFormCreation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Mirilix.Core.XFA.DOMHierarchy
{
	/// <summary>
	/// Field node of the form hierarchy that can be bound to data through IBindable; its value
	/// lives both in the Value child node and, when bound, in DataElement.
	/// </summary>
	internal class Field : Container, IBindable
	{
		#region XFA Spec public attributes
		public override string className { get { return "field"; } }
		public Access access;
		private string accessKey;
		public AnchorType anchorType;
		/// <summary>
		/// Defaults to one column; SerializeRecur leaves out the colSpan attribute for a field
		/// without a template while it is still 1.
		/// </summary>
		public int colSpan = 1;
		public Measurement h = (Measurement)0.0f;
		public HAlign hAlign;
		private string locale;
		/// <summary>
		/// A positive-infinity maximum means the height is unbounded until the maxH attribute or
		/// script sets it; maxW below works the same way.
		/// </summary>
		public Measurement maxH = (Measurement)float.PositiveInfinity;
		public Measurement maxW = (Measurement)float.PositiveInfinity;
		public Measurement minH = (Measurement)0.0f;
		public Measurement minW = (Measurement)0.0f;
		public Presence presence;
		public Measurement w = (Measurement)0.0f;
		public Measurement x = (Measurement)0.0f;
		public Measurement y = (Measurement)0.0f;
		public RotateAngle rotate;
		#endregion

		#region XFA DOM properties
		public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }
		public override IReadOnlyDictionary<string, Type> ChildrenClassTypes { get { return _childrenClassKeys; } }
		#endregion

		#region Local Vars.
		/// <summary>
		/// The value under test while lockInValidate is set. RawValue returns it instead of the
		/// stored data, so validation scripts see a value that has not been committed yet.
		/// </summary>
		private string validateRawValue = String.Empty;
		private XFAData _dataElement;
		/// <summary>
		/// Set only around ValidateScriptTest calls in InvokeValidate and ErrorText; while true,
		/// RawValue short-circuits to validateRawValue.
		/// </summary>
		private bool lockInValidate = false;
		/// <summary>
		/// Guards the add and remove accessors of ValueChanged.
		/// </summary>
		private object eventLock = new Object();
		#endregion

		#region SOM_Functions
		public Field() : base() { }
		/// <summary>
		/// Constructs the node through the base XML constructor, then overwrites the attribute
		/// defaults with any attributes present on the element.
		/// </summary>
		public Field(XElement pElem) : base(pElem) { ApplyXAttributes(pElem); }
		/// <summary>
		/// Copies the attribute fields from the template field; Clone relies on this to produce a
		/// new field with the same attribute settings.
		/// </summary>
		public Field(Field pTemplate) : base(pTemplate)
		{
			this.access = pTemplate.access;
			this.accessKey = pTemplate.accessKey;
			this.anchorType = pTemplate.anchorType;
			this.colSpan = pTemplate.colSpan;
			this.h = pTemplate.h;
			this.hAlign = pTemplate.hAlign;
			this.locale = pTemplate.locale;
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

		public override XFANode Clone() { return new Field(this); }

		/// <summary>
		/// Returns null for any presence other than visible or invisible, such as hidden or
		/// inactive, so those fields get no layout element. Otherwise it picks the layout class
		/// from the type of the UI's single child. A field with no UI, or with a UI child not in
		/// the list, gets a TextEditFLC.
		/// </summary>
		public override LayoutElement CreateLayoutElement(bool isRoot)
		{
			if (presence != Presence.visible && presence != Presence.invisible) { return null; }
			// A print-only field is laid out as hidden while its layout element is initialized;
			// the stored presence is put back afterwards.
			var storedPresence = presence;
			if (IsPrintOnly) { presence = Presence.hidden; }

			LayoutElement fld = null;
			if (Ui != null)
			{
				if (Ui.OneOfChild is Barcode) { fld = new BarcodeFLC(this); }
				else if (Ui.OneOfChild is Button) { fld = new ButtonFLC(this); }
				else if (Ui.OneOfChild is CheckButton) { fld = new CheckButtonFLC(this); }
				else if (Ui.OneOfChild is ChoiceList) { fld = new ChoiceListFLC(this); }
				else if (Ui.OneOfChild is DateTimeEdit) { fld = new DateTimeEditFLC(this); }
				else if (Ui.OneOfChild is ImageEdit) { fld = new ImageEditFLC(this); }
				else if (Ui.OneOfChild is NumericEdit) { fld = new NumericEditFLC(this); }
				else if (Ui.OneOfChild is PasswordEdit) { fld = new PasswordEditFLC(this); }
				else if (Ui.OneOfChild is Signature) { fld = new SignatureFLC(this); }
				else if (Ui.OneOfChild is TextEdit) { fld = new TextEditFLC(this); }
			}
			if (fld == null) { fld = new TextEditFLC(this); }

			fld.Initialize();
			presence = storedPresence;
			return fld;
		}

		/// <summary>
		/// Each accessor looks the child up by element name on every call and casts it; a missing
		/// child yields null, so callers check before dereferencing.
		/// </summary>
		public new Assist Assist { get { return (Assist)GetNode("assist"); } }
		public new Bind Bind { get { return (Bind)GetNode("bind"); } }
		public new Border Border { get { return (Border)GetNode("border"); } }
		public new Calculate Calculate { get { return (Calculate)GetNode("calculate"); } }
		public new Caption Caption { get { return (Caption)GetNode("caption"); } }
		public new Desc Desc { get { return (Desc)GetNode("desc"); } }
		public new Extras Extras { get { return (Extras)GetNode("extras"); } }
		public new Font Font { get { return (Font)GetNode("font"); } }
		public new Format Format { get { return (Format)GetNode("format"); } }
		/// <summary>
		/// Builds a new list on each read; a field holding both a display list and a save list has
		/// two entries here.
		/// </summary>
		public new IReadOnlyList<Items> Items { get { return (GetNodes("items")).Cast<Items>().ToList(); } }
		public new Keep Keep { get { return (Keep)GetNode("keep"); } }
		public new Margin Margin { get { return (Margin)GetNode("margin"); } }
		public new Para Para { get { return (Para)GetNode("para"); } }
		public new Traversal Traversal { get { return (Traversal)GetNode("traversal"); } }
		public new Ui Ui { get { return (Ui)GetNode("ui"); } }
		public new Validate Validate { get { return (Validate)GetNode("validate"); } }
		public new Value Value { get { return (Value)GetNode("value"); } }
		/// <summary>
		/// Builds a new list of the event children on every read.
		/// </summary>
		public List<Event> Events { get { return (GetNodes("event")).Cast<Event>().ToList(); } }
		/// <summary>
		/// With no calculate child the override mode is treated as disabled, so PassValueToXFA
		/// applies none of its override branches.
		/// </summary>
		private Override _override { get { if (Calculate == null) { return Override.disabled; } return Calculate._override; } }

		/// <summary>
		/// Attributes that are absent leave the current values in place. For the enum attributes a
		/// failed Enum.TryParse still writes the out parameter, leaving the enum's default value.
		/// colSpan changes only when the integer parses, so an unparsable value keeps the previous
		/// column count.
		/// </summary>
		public override void ApplyXAttributes(XElement pElem)
		{
			int colVal = 0;
			XAttribute attr = null;
			if ((attr = pElem.Attribute(XMLConst.access)) != null)
			{
				// Reserved keywords can't be used as enum names.
				if (attr.Value == "protected") { access = Access.field_access_protected; }
				else { Enum.TryParse(attr.Value, out access); }
			}
			if ((attr = pElem.Attribute(XMLConst.anchorType)) != null) { Enum.TryParse(attr.Value, out anchorType); }
			if ((attr = pElem.Attribute(XMLConst.hAlign)) != null) { Enum.TryParse(attr.Value, out hAlign); }
			if ((attr = pElem.Attribute(XMLConst.presence)) != null) { Enum.TryParse(attr.Value, out presence); }
			if ((attr = pElem.Attribute(XMLConst.colSpan)) != null)
			{
				if (Int32.TryParse(attr.Value, NumberStyles.Integer, XFAUtil.NFI, out colVal)) { this.colSpan = colVal; }
			}
			if ((attr = pElem.Attribute(XMLConst.accessKey)) != null) { this.accessKey = attr.Value; }
			if ((attr = pElem.Attribute(XMLConst.locale)) != null) { this.locale = attr.Value; }
			if ((attr = pElem.Attribute(XMLConst.relevant)) != null) { this.relevant = attr.Value; }
			if ((attr = pElem.Attribute(XMLConst.x)) != null) { this.x = new Measurement(attr.Value); }
			if ((attr = pElem.Attribute(XMLConst.y)) != null) { this.y = new Measurement(attr.Value); }
			if ((attr = pElem.Attribute(XMLConst.h)) != null) { this.h = new Measurement(attr.Value); }
			if ((attr = pElem.Attribute(XMLConst.w)) != null) { this.w = new Measurement(attr.Value); }
			if ((attr = pElem.Attribute(XMLConst.maxH)) != null) { this.maxH = new Measurement(attr.Value); }
			if ((attr = pElem.Attribute(XMLConst.maxW)) != null) { this.maxW = new Measurement(attr.Value); }
			if ((attr = pElem.Attribute(XMLConst.minH)) != null) { this.minH = new Measurement(attr.Value); }
			if ((attr = pElem.Attribute(XMLConst.minW)) != null) { this.minW = new Measurement(attr.Value); }
		}

		/// <summary>
		/// Resolves the locale from the field's own attribute, then from the nearest SubForm
		/// ancestor's Locale, and finally falls back to en-US when no SubForm ancestor exists.
		/// </summary>
		public string Locale
		{
			get
			{
				if (locale != null) return locale;

				XFATreeNode parentNode = this;
				while ((parentNode = parentNode.parent) != null)
				{
					// Stops at the first SubForm ancestor and returns its Locale; higher ancestors
					// are not consulted.
					if (parentNode is SubForm) { return (parentNode as SubForm).Locale; }
				}
				return "en-US";
			}
		}
		/// <summary>
		/// An unnamed field counts as transparent; BindableParent skips transparent ancestors in
		/// the same way.
		/// </summary>
		public override bool IsTransparent { get { if (String.IsNullOrEmpty(_name)) { return true; } else { return false; } } }

		/// <summary>
		/// Checks a candidate value against the field's choices and numeric rules. Returns true
		/// early when a choice list accepts typed text or multiple selection. When the first items
		/// list holds text entries, the value must match an entry in the first or the second list.
		/// For example, with display items Yes and No and save items 1 and 0, both Yes and 1 pass,
		/// but Maybe fails.
		/// </summary>
		private bool IsAllowedValue(string value)
		{
			bool foundMatch = false;
			if (Ui != null && Ui.ChoiceList != null)
			{
				// If Choice List is in Edit mode, any manually typed value allowed
				if (Ui.ChoiceList.textEntry == BinaryValue._1 || Ui.ChoiceList.open == Open.multiSelect) { return true; }
			}
			if (Items != null && Items.Count() != 0 && (Items[0]).GetNodes("text").Count != 0)
			{
				foreach (Text txt in (Items).First().GetNodes("text"))
				{
					if (value == txt.PCData.ToString())
					{
						foundMatch = true;
						break;
					}
				}
				// The second items list, usually the save values, is searched only when the first
				// list had no match.
				if (!foundMatch && Items.Count > 1 && Items[1] != null && Items[1].GetNodes("text").Count != 0)
				{
					foreach (Text txt in (Items).ElementAt(1).GetNodes("text"))
					{
						if (value == txt.PCData.ToString())
						{
							foundMatch = true;
							break;
						}
					}
				}
				if (!foundMatch) { return false; }
			}

			// A numeric edit without a UI picture accepts the partial entries -, ., -. and the
			// empty string, so input can be typed one character at a time. Anything else must
			// parse as a double, which Double.TryParse does with the current culture.
			if (Ui != null && Ui.NumericEdit != null && Ui.Picture == null)
			{
				if (String.Compare(value, "-") == 0) { return true; }
				if (String.Compare(value, ".") == 0) { return true; }
				if (String.Compare(value, "-.") == 0) { return true; }
				if (String.Compare(value, "") == 0) { return true; }

                if (!Double.TryParse(value, out double result))
                {
                    return false;
                }
            }

			return true;
		}
		/// <summary>
		/// True when any ancestor, at any depth, is a PageArea.
		/// </summary>
		public bool IsPageContent
		{
			get
			{
				XFATreeNode parentNode = this;
				while ((parentNode = parentNode.parent) != null)
				{
					if (parentNode is PageArea) { return true; }
				}
				return false;
			}
		}
		/// <summary>
		/// True only when the value node holds exData flagged as rich text; this decides between
		/// the XML and flat-text paths in RawValue, SetRawValue and PassValueToXFA.
		/// </summary>
		private bool IsRichTextField
		{
			get
			{
				return (Value != null && Value.ExData != null && Value.ExData.IsRichText) ? true : false;
			}
		}
        #endregion

        #region SerializeObliviate
        /// <summary>
        /// Emits an attribute only when it carries information. Without a template, enum attributes
        /// are always written, colSpan is written when not 1, and measurements when their
        /// StringValue is set. With a template, each attribute is written when it differs from the
        /// template's value. The finished element is then passed to the base overload of
        /// SerializeRecur.
        /// </summary>
        public override XElement SerializeRecur()
        {
            XElement elem = new XElement(XMLConst.field);

            // When TemplateRef is not a Field, the null-conditional yields null and the comparison
            // is true, so the attribute is written.
            if (TemplateRef == null || access != (TemplateRef as Field)?.access)
            {
                elem.Add(new XAttribute(XMLConst.access, access.GetStringValue()));
            }
            if (accessKey != null)
            {
                if (TemplateRef == null || accessKey != (TemplateRef as Field)?.accessKey)
                {
                    elem.Add(new XAttribute(XMLConst.accessKey, accessKey));
                }
            }
            if (TemplateRef == null || anchorType != (TemplateRef as Field)?.anchorType)
            {
                elem.Add(new XAttribute(XMLConst.anchorType, anchorType.GetStringValue()));
            }
            if ((TemplateRef == null && colSpan != 1) || (TemplateRef != null && colSpan != (TemplateRef as Field)?.colSpan))
            {
                elem.Add(new XAttribute(XMLConst.colSpan, colSpan.ToString()));
            }
            // h.StringValue stays null for the coded default of 0, so an untouched height is left
            // out when there is no template.
            if ((TemplateRef == null && h.StringValue != null) || (TemplateRef != null && h != (TemplateRef as Field)?.h))
            {
                elem.Add(new XAttribute(XMLConst.h, h.ToString()));
            }
            if (locale != null)
            {
                if (TemplateRef == null || locale != (TemplateRef as Field)?.locale)
                {
                    elem.Add(new XAttribute(XMLConst.locale, locale));
                }
            }
            if ((TemplateRef == null && maxH.StringValue != null) || (TemplateRef != null && maxH != (TemplateRef as Field)?.maxH))
            {
                elem.Add(new XAttribute(XMLConst.maxH, maxH.ToString()));
            }
            if ((TemplateRef == null && maxW.StringValue != null) || (TemplateRef != null && maxW != (TemplateRef as Field)?.maxW))
            {
                elem.Add(new XAttribute(XMLConst.maxW, maxW.ToString()));
            }
            if ((TemplateRef == null && minH.StringValue != null) || (TemplateRef != null && minH != (TemplateRef as Field)?.minH))
            {
                elem.Add(new XAttribute(XMLConst.minH, minH.ToString()));
            }
            if ((TemplateRef == null && minW.StringValue != null) || (TemplateRef != null && minW != (TemplateRef as Field)?.minW))
            {
                elem.Add(new XAttribute(XMLConst.minW, minW.ToString()));
            }
            if (TemplateRef == null || presence != (TemplateRef as Field)?.presence)
            {
                elem.Add(new XAttribute(XMLConst.presence, presence.GetStringValue()));
            }
            if (relevant != null)
            {
                if (TemplateRef == null || relevant != (TemplateRef as Field)?.relevant)
                {
                    elem.Add(new XAttribute(XMLConst.relevant, relevant));
                }
            }
            if ((TemplateRef == null && w.StringValue != null) || (TemplateRef != null && w != (TemplateRef as Field)?.w))
            {
                elem.Add(new XAttribute(XMLConst.w, w.ToString()));
            }
            if ((TemplateRef == null && x.StringValue != null) || (TemplateRef != null && x != (TemplateRef as Field)?.x))
            {
                elem.Add(new XAttribute(XMLConst.x, x.ToString()));
            }
            if ((TemplateRef == null && y.StringValue != null) || (TemplateRef != null && y != (TemplateRef as Field)?.y))
            {
                elem.Add(new XAttribute(XMLConst.y, y.ToString()));
            }

            // The attribute-only element is handed to the base overload along with the rest of the
            // serialization.
            return SerializeRecur(elem);
        } 
        #endregion

        #region Validate DOM (Central Controller)
        public override void ValidateDOM()
		{
			//If the field has no Ui, it is given a child element of textEdit. Setting it the only child might make it improper element order
			if (Font == null) { nodes.append(new Font()); }
			if (Keep == null) { nodes.append(new Keep()); }
			if (Margin == null) { nodes.append(new Margin()); }
			if (Para == null) { nodes.append(new Para()); }
			if (Ui == null) { nodes.append(new Ui()); }

			if (Ui.OneOfChild == null) { Ui.nodes.append(new TextEdit()); }

			// The recursion runs after the defaults are added, so the new Font, Ui and TextEdit
			// nodes are validated too.
			foreach (XFANode child in XFANodes) { child.ValidateDOM(); }

		}

		#region Formatting Logic
		// Picture used to convert Unformatted data into presentation e.g. "(999) 999 9999" for unformatted number 1234567890 will give a formatted phone number.
		public string FormatPicture
		{
			// Returns null for a missing or whitespace-only picture, so callers test only for
			// null; the three pictures below follow the same rule.
			get
			{
				if (Format != null && Format.Picture != null && !String.IsNullOrWhiteSpace(Format.Picture.PCData.ToString()))
					return Format.Picture.PCData.ToString();
				return null;
			}
		}
		// Value Format to be used in User Interface.
		public string UIFormatPicture
		{
			get
			{
				if (Ui != null && Ui.Picture != null && !String.IsNullOrWhiteSpace(Ui.Picture.PCData.ToString()))
					return Ui.Picture.PCData.ToString();
				return null;
			}
		}
		// Picture used to check value against specified data format during user input e.g. "A" matches any alphabetic character, "9" any digit etc.
		public string ValidatePicture
		{
			get
			{
				if (Validate != null && Validate.Picture != null && !String.IsNullOrWhiteSpace(Validate.Picture.PCData.ToString()))
					return Validate.Picture.PCData.ToString();
				return null;
			}
		}
		/// <summary>
		/// Picture used when binding to data; the DataElement setter uses the template's bind
		/// picture to convert bound data to canonical form.
		/// </summary>
		public string BindPicture
		{
			get
			{
				if (Bind != null && Bind.Picture != null && !String.IsNullOrWhiteSpace(Bind.Picture.PCData.ToString()))
					return Bind.Picture.PCData.ToString();
				return null;
			}
		}
		#endregion
		#endregion

        #region Data
        /// <summary>
        /// Option collection that addItem and clearItems edit; it may be null, and those methods
        /// then do nothing.
        /// </summary>
        public IXFAItemCollection XFAItemCollection { get; set; }

        /// <summary>
        /// Reference to data.
        /// </summary>
        public XFAData DataElement
		{
			get { return _dataElement; }
			// Moves the ValueChanged subscription from the old data node to the new one. For a
			// multi-select choice list a DataValue is converted to a DataGroup first, so each
			// selection can be a child value. A null value clears the reference and skips the
			// binding steps.
			set
			{
				if (value == null) { _dataElement = null; }
				else
				{
					// Only a DataValue under a multi-select list is converted; a DataGroup, or a
					// DataValue under any other UI, is stored as given.
					if (value is DataValue && Ui != null && Ui.ChoiceList != null && Ui.ChoiceList.open == Open.multiSelect)
					{
						if (_dataElement != null) { _dataElement.ValueChanged -= OnValueChanged; }
						_dataElement = DataBinder.ConvertToDataGroup((DataValue)value);
                    }
					else
					{
						if (_dataElement != null) { _dataElement.ValueChanged -= OnValueChanged; }
						_dataElement = (XFAData)value;
					}
				}

				if(_dataElement != null)
				{
					// Marking the node bound and not ambiguous records that exactly this field now
					// owns it.
					_dataElement.ValueChanged += OnValueChanged;
					_dataElement.IsAmbiguous = false;
					_dataElement.IsBound = true;

					// Make the value canonical in the data DOM using the bind picture.
					if (TemplateRef != null && TemplateRef is Field && !String.IsNullOrEmpty((TemplateRef as Field).BindPicture))
					{
						var fieldTemplateRef = TemplateRef as Field;
						// The parser takes the template's bind picture, locale and UI field type;
						// the locale map is passed only when a locale set DOM exists, otherwise
						// null.
						var pictureClauseParser = XFARoot.Form.LocaleSetDOM != null ? new PictureClauseParser(fieldTemplateRef.BindPicture,
							fieldTemplateRef.Locale,
							XFARoot.Form.LocaleSetDOM.LocaleHashMap, fieldTemplateRef.Ui.FieldTypeForPC) : new PictureClauseParser(fieldTemplateRef.BindPicture,
						fieldTemplateRef.Locale,
						(Dictionary<string, Dictionary<string, string>>)null, fieldTemplateRef.Ui.FieldTypeForPC);
						
						// Rewrites the bound data in place into canonical form, so later reads of
						// RawValue see the canonical text and not the bound form.
						_dataElement.ConvertToCanonical(pictureClauseParser);
					}
					
					// For an image value, the data node's href attribute child, when present,
					// becomes the image's href, so linked images follow the data.
					if (Value != null && Value.IsImage)
					{
						var dateValue = _dataElement as DataValue;
						if (dateValue != null)
						{
							var imageSourceData = dateValue.DataValues.FirstOrDefault(d => d.IsAttribute && d.name == "href");
                            if (imageSourceData != null)
							{
								Value.Image.HrefCdata = imageSourceData.FlatTextValue;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// With no bind child, binding defaults to once, and Ref below defaults to the empty
		/// string.
		/// </summary>
		public BindMatch Match { get { if (Bind == null) return BindMatch.once; return Bind.Match; } }
		public string Ref { get { if (Bind == null) return String.Empty; return Bind.Ref; } }
		// Accepts DataElement that is of type DataValue and where TextEdit UI type with selection open mode of either single or multiple selection.
		public bool IsDataValue
		{
			// False when the bound node is a DataGroup or the UI is a multi-select choice list,
			// since both hold several values instead of one.
			get
			{
				if (_dataElement != null && _dataElement is DataGroup) return false;
				if (Ui != null && Ui.ChoiceList != null && Ui.ChoiceList.open == Open.multiSelect) return false;
				return true;
			}
		}
		/// <summary>
		/// Walks up the tree and returns the first ancestor that is bindable and not transparent,
		/// so unnamed wrappers are skipped; returns null when none exists.
		/// </summary>
		public IBindable BindableParent
		{
			get
			{
				XFATreeNode parentNode = this;
				while ((parentNode = parentNode.parent) != null)
				{
					if (parentNode is IBindable && !parentNode.IsTransparent)
						return parentNode as IBindable;
				}
				return null;
			}
		}
		/// <summary>
		/// A field is a leaf for binding, so this is always a new empty list.
		/// </summary>
		public IReadOnlyList<IBindable> BindableChildren { get { return new List<IBindable>(0); } }

		/// <summary>
		/// This always reads a value node. DataElement may return many types of XFAData e.g. datagroup, data page etc..
		/// </summary>
		public string DOMValue
		{
			get { if (Value != null) return Value.OneOfChildPCData; return String.Empty; }
		}
		
		public bool IsDOMValueRT
		{
			get { return this.IsRichTextField; }
		}
		
		/// <summary>
		/// This always reads a value node. DataElement may return many types of XFAData e.g. datagroup, data page etc..
		/// </summary>
		public string DefaultValue
		{
			get
			{
				// Reads the template's value node; ResetData uses it to restore the design-time
				// value, and it is empty when the value has no template.
				if (Value != null && Value.TemplateRef != null)
					return (Value.TemplateRef as Value).OneOfChildPCData;
				return String.Empty;
			}
		}
		public string BindName { get { return name; } }
		/// <summary>
		/// Prefers the bound DataValue's rich text, then the value node's exData for rich text
		/// fields, then wraps the flat value text, or an empty string, as rich text.
		/// </summary>
		public string RichText
		{
			get
			{
				if (_dataElement != null && _dataElement is DataValue)
					return (_dataElement as DataValue).RichTextValue;
				if (IsRichTextField)
					return Value.ExData.PCData;
				if(Value != null)
					return DataValue.FlatTextAsRichText(Value.OneOfChildPCData);
				return DataValue.FlatTextAsRichText(String.Empty);
			}
		}
		private string _richTextFlatPart
		{
			get { return RichTextFlatPart(RichText); }
		}

		/// <summary>
		/// Parses the markup and returns the concatenated text of all its nodes, so a paragraph
		/// holding Hi and a bold there yields Hi there. Empty input or XML that fails to parse
		/// returns the empty string instead of throwing.
		/// </summary>
		private string RichTextFlatPart(string pRichText)
		{
			try
			{
				if (!String.IsNullOrEmpty(pRichText))
				{
					var xElem = XElement.Parse(pRichText);
					return xElem.Value;
				}
				return String.Empty;
			}
			catch (Exception)
			{
				return String.Empty;
			}
		}

        /// <summary>
        /// The value formatted with the format picture.
        /// </summary>
        public string FormattedValue
        {
            // Applies the template field's format picture to RawValue; with no template or no
            // picture, RawValue is returned unchanged.
            get
            {
                if (TemplateRef != null && TemplateRef is Field)
                {
                    if ((TemplateRef as Field).FormatPicture != null)
                    {
                        return GetFormattedValue((TemplateRef as Field).FormatPicture, RawValue);
                    }
                }
                return RawValue;
            }
        }

        /// <summary>
        /// The value formatted with the UI picture.
        /// </summary>
        public string FormattedUIValue
        {
            // Same as FormattedValue but uses the template's UI picture, the form shown while
            // editing.
            get
            {
                if (TemplateRef != null && TemplateRef is Field)
                {
                    if ((TemplateRef as Field).UIFormatPicture != null)
                    {
                        return GetFormattedValue((TemplateRef as Field).UIFormatPicture, RawValue);
                    }
                }
                return RawValue;
            }
        }

        /// <summary>
        /// This returns the DataValue or the combined value of a datagroup. Represents the data object as is without any formatting.
        /// </summary>
        public override string RawValue
		{
			// Reads the value under test while validating. Otherwise it reads the bound DataValue
			// as rich or flat text, then the joined selections of a multi-select DataGroup, then
			// the value node's text, and finally the empty string.
			get
			{
				if (lockInValidate)
				{
					return validateRawValue;
				}

				var dataValue = DataElement as DataValue;
				if (dataValue != null)
				{
					if (IsRichTextField)
					{
						return dataValue.RichTextValue;
					}
					return dataValue.FlatTextValue;
				}
				
				if (Ui != null && Ui.OneOfChild is ChoiceList && (Ui.OneOfChild as ChoiceList).open == Open.multiSelect)
				{
					var dataGroup = DataElement as DataGroup;
					if (dataGroup != null)
					{
						// Attribute children are excluded, so only selection entries count; for
						// example selections A and B yield A and B on separate lines.
						var selectedValues = dataGroup.DirectChildren.Where(val => (val is DataValue && !((val as DataValue).IsAttribute))).Select(val => ((val as DataValue).FlatTextValue)).ToList();
						return String.Join(Environment.NewLine, selectedValues);
					}
				}

				if (Value != null)
					return Value.OneOfChildPCData;
				
				return String.Empty;
			}
			
		}
		
		/// <summary>
		/// Builds a picture parser from the template's locale and UI field type and formats the
		/// value with it. Blank input skips formatting. A parse error is reported upward with the
		/// picture and the input. Both of these paths return RawValue and not the value passed in.
		/// Callers must ensure TemplateRef is a Field.
		/// </summary>
		private string GetFormattedValue(string pictureClause, string unformattedValue)
		{
			try
			{
				var template = (TemplateRef as Field);

				var pClx = FormDOMRoot.LocaleSetDOM != null ? new PictureClauseParser(pictureClause,
							template.Locale,
							FormDOMRoot.LocaleSetDOM.LocaleHashMap, template.Ui.FieldTypeForPC) : new PictureClauseParser(pictureClause,
							template.Locale,
							(Dictionary<string, Dictionary<string, string>>)null, template.Ui.FieldTypeForPC);

				if (!String.IsNullOrWhiteSpace(unformattedValue))
				{
					return pClx.OutputFormat(unformattedValue);
				}
			}
			catch (Exception x)
			{
				var sb = new StringBuilder();
				sb.Append(x.Message);
				sb.AppendFormat("==> PC:{0} ==> Input:{1}", pictureClause, unformattedValue);
				XFARoot.Form.UpwardReportError(sb.ToString(), this);
			}

			return RawValue;
		}

		/// <summary>
        /// Push new value with intermediate styling toward the data model.
        /// If the Field is part of a ExclusionGroup,reflect the change thru the exclGroup.
        /// This method expects intermediate formatting has taken place where applicable.
        /// </summary>
		public bool PassValueToXFA(string newIntermediateValue)
		{
			// The override checks run first: error reports and rejects, ignore rejects, and
			// warning reports once, then marks the value as overridden and goes on. An override
			// marks the value as user-set, so InvokeCalculate stops replacing it.
			if (_override == Override.error)
			{
				XFARoot.Form.UpwardReportError(MSG_OVERRIDE_ERROR, this);
				return false;
			}

			if (_override == Override.warning)
			{
				// The warning is raised only for the first override; later edits to an already
				// overridden value stay silent.
				if(Value?._override != OverrideValue._1)
				{
					// Only log this if it isn't already overridden
					XFARoot.Form.UpwardReportWarning(MSG_OVERRIDE_WARNING, this);
				}
				// The value node is created if absent so the override flag has somewhere to live.
				if (Value == null)
				{
					var val = new Value();
					nodes.append(val);
				}
				Value._override = OverrideValue._1;
			}

			if (_override == Override.ignore)
			{
				return false;
			}

			if (newIntermediateValue == null) { newIntermediateValue = string.Empty; }
			
			// A field inside an exclusion group forwards the value to the group, which handles the
			// change for all its members.
			if (parent != null && parent is ExclusionGroup) return (parent as ExclusionGroup).PassValueToXFA(newIntermediateValue);

			var retVal = true;
			if (IsRichTextField)
			{
				try
				{
					// A rich text value must be non-blank, well-formed XML; otherwise the method
					// rejects it without storing anything.
					if (String.IsNullOrWhiteSpace(newIntermediateValue)) { return false; }
					var el = XElement.Parse(newIntermediateValue);
					if (el == null) return false;
				}
				catch (Exception)
				{
					return false;
				}
			}
			else
			{
				if (!IsAllowedValue(newIntermediateValue)) { return false; }

				// Only a non-empty value is parsed through the template's UI picture; an empty
				// value is stored as is.
				if (TemplateRef is Field && (TemplateRef as Field).UIFormatPicture != null && !newIntermediateValue.Equals(""))
				{
					var fieldRef = TemplateRef as Field;

					var pClx = FormDOMRoot.LocaleSetDOM != null ? new PictureClauseParser(fieldRef.Ui.Picture.PCData,
								fieldRef.Locale,
								FormDOMRoot.LocaleSetDOM.LocaleHashMap, fieldRef.Ui.FieldTypeForPC) : new PictureClauseParser(fieldRef.Ui.Picture.PCData,
								fieldRef.Locale,
								(Dictionary<string, Dictionary<string, string>>)null, fieldRef.Ui.FieldTypeForPC);

					// A value that matches the UI picture is converted to its raw form with
					// InputParse. A mismatch makes the method return false, except for date-time
					// edits, but the value is still stored below as typed.
					if (pClx.Validate(newIntermediateValue))
						newIntermediateValue = pClx.InputParse(newIntermediateValue);
					else if ((TemplateRef as Field).Ui.DateTimeEdit == null)
						retVal = false;
				}
			}

			// Reached for every value that was not rejected, including one that failed the UI
			// picture.
			SetRawValue(newIntermediateValue, true); // "NEW RAW VALUE" to DataValue + (if any) Value elment + bubbling up Exclusion Groups if any.

			return retVal;
		}

		/// <summary>
		/// Stores the value, then always runs calculations and validation, both for exclusion group
		/// members and for standalone fields. pBroadcastChange decides whether the data node, or
		/// the field itself when unbound, raises ValueChanged.
		/// </summary>
		public void SetRawValue(string pValue, bool pBroadcastChange)
		{
			if (parent != null && parent is ExclusionGroup)
			{
				(parent as ExclusionGroup).SetRawValue(pValue, pBroadcastChange);
			}
			else
			{
				// Ensures a value node with a typed content child exists before it is written to
				// below.
				BuildValueByType();

				if (pValue == null) { pValue = String.Empty; }

				if (IsRichTextField)
				{
					try
					{
						// Text that isn't well-formed XML is wrapped as rich text, so the value
						// node always holds parseable markup.
						XElement.Parse(pValue);
					}
					catch (XmlException)
					{
						pValue = DataValue.FlatTextAsRichText(pValue);
					}
					
					this.Value.OneOfChildPCData = pValue;
					if (_dataElement != null && _dataElement is DataValue)
						(_dataElement as DataValue).SetRichTextValue(pValue, pBroadcastChange);
				}
				else
				{
					// Only flat values are cut to the text or exData length limit here; rich text
					// is trimmed by SetXFAProperty instead.
					TrimToMaxLength(ref pValue);
					
					if(Value.IsImage)
						Value.Image.SetEmbeddedValue(pValue,this);
					else
						this.Value.OneOfChildPCData = pValue;

					// For multi-select lists the data group's children are rebuilt from the
					// newline-separated selections, and the change is broadcast from the group.
					if (Ui != null && Ui.ChoiceList != null && (Ui.ChoiceList.open == Open.multiSelect))
					{
						ParseDataGroup(pValue);
						if (pBroadcastChange && _dataElement != null) _dataElement.OnValueChanged(new ValueChangedEventArgs(pBroadcastChange));
					}

					var val = _dataElement as DataValue;
					// Only a bound DataValue takes the flat text; the null-conditional skips
					// DataGroups and unbound fields.
					val?.SetFlatTextValue(pValue, pBroadcastChange);
				}

				// An unbound field has no data node to raise the change, so the field raises it
				// itself.
				if (pBroadcastChange && _dataElement == null) OnValueChanged(this, new ValueChangedEventArgs(pBroadcastChange));
			}

			// Calculation runs before validation, so dependent calculations finish before this
			// field's value is validated.
			XFARoot.TriggerCalculate(this);
			InvokeValidate(String.Empty);
			XFARoot.TriggerValidate(this);
		}

		/// <summary>
		/// Replaces the selection values of a multi-select data group with one child per line of
		/// pValue. For example A, an empty line and B yields two children, A and B. Attribute
		/// children are kept. The loop runs backwards so removals don't shift the indices still to
		/// visit. New children are set without broadcasting, and the caller broadcasts once.
		/// </summary>
		private void ParseDataGroup(string pValue)
		{
			if (!(_dataElement is DataGroup)) return; // Not a Multiple Selection
			for (var i = _dataElement.DirectChildren.Count - 1; i >= 0; i--)
			{
				if (_dataElement.DirectChildren[i] is DataValue && !((_dataElement.DirectChildren[i] as DataValue).IsAttribute))
				{
					_dataElement.nodes.remove(_dataElement.DirectChildren[i]);
				}
			}
			var spltVal = pValue.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
			var vals = new List<String>(spltVal);
            foreach (var val in vals)
			{
				var dataElem = new DataValue("value");
				dataElem.SetFlatTextValue(val, false);
				_dataElement.nodes.append(dataElem);
			}
		}

		/// <summary>
		/// A field is null exactly when RawValue is empty, so the value under test counts while
		/// validating.
		/// </summary>
		public override bool isNull
		{
			get
			{
				return String.IsNullOrEmpty(RawValue);
			}
		}
		#endregion

		#region Intermediate Methods
		/// <summary>
		/// The text limit applies before the exData limit. A limit of zero or less means no limit.
		/// For example, maxChars 5 cuts abcdefgh to abcde.
		/// </summary>
		private void TrimToMaxLength(ref string value)
		{
			if (Value.Text != null && Value.Text.maxChars > 0)
			{
				if (value.Length > Value.Text.maxChars) { value = value.Substring(0, Value.Text.maxChars); }
			}
			else if (Value.ExData != null && Value.ExData.maxLength > 0)
			{
				if (value.Length > Value.ExData.maxLength) { value = value.Substring(0, Value.ExData.maxLength); }
			}
		}

		/// <summary>
		/// Returns at once when a value node with content exists. Otherwise it gives the value node
		/// a content child matching the UI: text for no UI, text, password and choice list edits, a
		/// float for numeric, a dateTime for date-time and an image for image edits. Other UI types
		/// get an empty value node. A newly created value node is appended last.
		/// </summary>
		private void BuildValueByType()
		{
			var createValueNode = true;
			Value valueNode;

			if (Value != null)
			{
				createValueNode = false;
				if (Value.OneOfChild != null) return;
				valueNode = Value;
			}
			else valueNode = new Value();

			if (Ui == null || Ui.OneOfChild == null || Ui.OneOfChild is TextEdit || Ui.OneOfChild is PasswordEdit || Ui.OneOfChild is ChoiceList)
			{
				var txt = new Text();
				valueNode.nodes.append(txt);
			}
			else if (Ui.OneOfChild is NumericEdit)
			{
				var flt = new XFAFloat();
				valueNode.nodes.append(flt);
			}
			else if (Ui.OneOfChild is DateTimeEdit)
			{
				var dt = new XFADateTime();
				valueNode.nodes.append(dt);
			}
			else if (Ui.OneOfChild is ImageEdit)
			{
				var img = new XFAImage();
				valueNode.nodes.append(img);
			}

			if (createValueNode) nodes.append(valueNode);
		}

		/// <summary>
		/// Numeric edits accept only text that parses as a complete double, so a lone minus sign is
		/// refused here. ImageEdit fields throw InvalidOperationException. Any other UI accepts any
		/// text.
		/// </summary>
		public bool IsKeyPressAllowed(string pValue)
		{
			if (Ui == null || Ui.OneOfChild == null || Ui.OneOfChild is TextEdit || Ui.OneOfChild is PasswordEdit) { return true; }
			if (Ui.OneOfChild is ChoiceList) { return true; }
			if (Ui.OneOfChild is NumericEdit)
			{
				double val = 0.0;
				if (Double.TryParse(pValue, out val)) { return true; }
				else { return false; }
			}
			if (Ui.OneOfChild is DateTimeEdit) { return true; }
			if (Ui.OneOfChild is ImageEdit) { throw new InvalidOperationException(); }

			return true;
		}

		/// <summary>
		/// True once the user has overridden a calculated value; PassValueToXFA sets the flag in
		/// warning mode.
		/// </summary>
		private bool IsValueOverride()
		{
			if (Value != null && Value._override == OverrideValue._1)
			{
				return true;
			}
			return false;
		}
		#endregion

        #region Validation Methods

		/// <summary>
		/// Skips overridden values and fields without a calculate script. It clears this field's
		/// registered dependencies, then pushes the field on the caller stack around the script run
		/// so reads made during the script can be attributed to it. A successful result is stored
		/// with SetRawValue, which broadcasts the change and triggers further calculation and
		/// validation.
		/// </summary>
		public override void InvokeCalculate()
		{
			if (IsValueOverride()) { return; }
			if (Calculate == null) { return; }

			var calculate = this["calculate"].FirstOrDefault() as Calculate;
			if (calculate != null && calculate.Script != null)
			{
				var script = calculate.Script.PCData;
				XFAScriptRetVal result = null;
				// The update lock is released only while the script runs and set again afterwards.
				_calcUpdateLocked = false;
				XFARoot.CalculateUnRegisterAll(this);
				XFARoot.CalculateCallerStack.Push(this);
				if (calculate.Script.IsJavaScript)
					result = XFARoot.Form.OnInvokeJS(this, new JavaSriptActionTriggeredEventArgs(script, false));
				else
					result = XFARoot.Form.OnInvokeFormCalc(this, calculate.Script);
				XFARoot.CalculateCallerStack.Pop();
				_calcUpdateLocked = true;

				if (result != null && result.Success) { SetRawValue(result.Value, true); }
			}
		}

		/// <summary>
		/// Returns Passed when the field has no validate child; the message part of the result is
		/// discarded.
		/// </summary>
		public override ValidationStatus NullTest()
		{
			var validate = this["validate"].FirstOrDefault() as Validate;
			var rawValue = RawValue;
			var nullTestRslt = new Tuple<ValidationStatus, string>(ValidationStatus.Passed, string.Empty);
			if (validate != null)
			{
				nullTestRslt = ValidateNullTest(validate, rawValue);
			}
			return nullTestRslt.Item1;
		}

        /// <summary>
        /// Test the data value against various validation methods.
        /// </summary>
        public override ValidationStatus InvokeValidate(string pPotentialValue = "", bool pScriptOnly = false)
        {
            var dataTypeRslt = new Tuple<ValidationStatus, string>(ValidationStatus.Passed, string.Empty);
            var scriptRslt = new Tuple<ValidationStatus, string>(ValidationStatus.Passed, string.Empty);
            var formatRslt = new Tuple<ValidationStatus, string>(ValidationStatus.Passed, string.Empty);

            // An empty pPotentialValue means validate the stored value; SetRawValue calls this
            // with the empty string after storing.
            var _pendingRawValue = String.IsNullOrEmpty(pPotentialValue) ? RawValue : pPotentialValue;

            if (String.IsNullOrEmpty(_pendingRawValue)) { return ValidationStatus.Passed; }

            var validate = (Validate)this["validate"].FirstOrDefault();

            bool missingScript = false;
            if (validate != null)
            {
                // Format checks are skipped for script-only runs and while the form is
                // initializing calculated values.
                if (!pScriptOnly && !XFARoot.Form.LockInInitializeCalcVal)
                {
                    formatRslt = ValidateFormatTest(validate, _pendingRawValue);
                }
                
                if (formatRslt.Item1 == ValidationStatus.Error)
                {
                    XFARoot.Form.UpwardReportError(formatRslt.Item2, this);
                    return formatRslt.Item1;
                }

                // Value might not yet have been set until before change trigger-outs, so pass the value with the method.
                lockInValidate = true;
                validateRawValue = _pendingRawValue;

                // The script is run while RawValue is locked to the pending value; the lock is
                // cleared straight after it returns.
                scriptRslt = ValidateScriptTest(validate, out missingScript);
                lockInValidate = false;

                if (scriptRslt.Item1 == ValidationStatus.Error)
                {
                    XFARoot.Form.UpwardReportError(scriptRslt.Item2, this);
                    return scriptRslt.Item1;
                }
            }
            
            // The data type check runs only when the script was present, the run isn't
            // script-only, and a typed content child exists.
            if(!missingScript && !pScriptOnly && !XFARoot.Form.LockInInitializeCalcVal && Value != null && Value.OneOfChild != null)
                dataTypeRslt = ValidateDataType(Value.OneOfChild, _pendingRawValue);
            if (dataTypeRslt.Item1 == ValidationStatus.Error)
            {
                XFARoot.Form.UpwardReportError(dataTypeRslt.Item2, this);
                return dataTypeRslt.Item1;
            }

            if (dataTypeRslt.Item1 == ValidationStatus.Warning && validate != null && !validate.disableAll) { XFARoot.Form.UpwardReportWarning(dataTypeRslt.Item2, this); }
            if (formatRslt.Item1 == ValidationStatus.Warning && validate != null && !validate.disableAll) { XFARoot.Form.UpwardReportWarning(formatRslt.Item2, this); }
            if (scriptRslt.Item1 == ValidationStatus.Warning && validate != null && !validate.disableAll) { XFARoot.Form.UpwardReportWarning(scriptRslt.Item2, this); }

            // Report the status as error if found to be error from any check above.
            return new[] { dataTypeRslt.Item1, formatRslt.Item1, scriptRslt.Item1 }.Max();
        }

        /// <summary>
        /// Queues this field's own calculation before the base class handles nested ones.
        /// </summary>
        public override void TriggerNestedCalculate()
		{
			XFARoot.TriggerCalculate(this);
			base.TriggerNestedCalculate();
		}

		#endregion

		#region Scripting (SOM and XFA Properties, Methods and Events)

		/// <summary>
		/// Property child elements a field may hold, keyed by element name; ChildPropertyClassTypes
		/// exposes it to the DOM.
		/// </summary>
		private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
		{
			{XMLConst.assist, typeof(Assist) },
			{XMLConst.bind, typeof(Bind) },
			{XMLConst.border, typeof(Border) },
			{XMLConst.calculate, typeof(Calculate) },
			{XMLConst.caption, typeof(Caption) },
			{XMLConst.desc, typeof(Desc) },
			{XMLConst.extras, typeof(Extras) },
			{XMLConst.font, typeof(Font) },
			{XMLConst.format, typeof(Format) },
			{XMLConst.items, typeof(Items) },
			{XMLConst.keep, typeof(Keep) },
			{XMLConst.margin, typeof(Margin) },
			{XMLConst.para, typeof(Para) },
			{XMLConst.traversal, typeof(Traversal) },
			{XMLConst.ui, typeof(Ui) },
			{XMLConst.validate, typeof(Validate) },
			{XMLConst.value, typeof(Value) },
		};

		/// <summary>
		/// Repeatable child elements, keyed by element name; ChildrenClassTypes exposes it to the
		/// DOM.
		/// </summary>
		private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>()
		{
			{XMLConst.bindItems, typeof(BindItems) },
			{XMLConst.connect, typeof(Connect) },
			{"event", typeof(Event) },
			{XMLConst.setProperty, typeof(SetProperty) },
		};


		/// <summary>
		/// Sets a script-visible property. Layout properties call SetTriggerLayout only when the
		/// value really changes, and appearance properties call TriggerPropertyChangeEvent. Any
		/// exception, such as an enum name that doesn't parse, makes the method return false.
		/// Unknown names go to the base class.
		/// </summary>
		public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
		{
			try
			{
				switch (pPropertyName)
				{
					case XMLConst.access:
						// The reserved keyword cannot be an enum member name, so protected is
						// mapped by hand, as in ApplyXAttributes.
						if (JSArgConvert.ToStr(pValue.JSValue) == "protected")
							access = Access.field_access_protected;
						else
							access = (Access)Enum.Parse(typeof(Access), JSArgConvert.ToStr(pValue.JSValue));
						return true;
					case XMLConst.accessKey:
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						accessKey = JSArgConvert.ToStr(pValue.JSValue);
						return true;
					case XMLConst.anchorType:
						if (anchorType != ((AnchorType)Enum.Parse(typeof(AnchorType), JSArgConvert.ToStr(pValue.JSValue))))
						{
							anchorType = (AnchorType)Enum.Parse(typeof(AnchorType), JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case XMLConst.borderColor:
						// A missing border, edge or corner is created first, so a color set from
						// script always takes effect; every edge and corner then gets the same
						// color.
						if (Border == null) { _nodes.append(new Border()); }
						if (Border.Edges.Count < 1) { Border.nodes.append(new Edge()); }
						if (Border.Corners.Count < 1) { Border.nodes.append(new Corner()); }
						foreach (var edge in Border.Edges)
						{
							if (edge.Color == null) { edge.nodes.append(new Color()); }
							edge.Color.value = JSArgConvert.ToStr(pValue.JSValue);
						}
						foreach (var corner in Border.Corners)
						{
							if (corner.Color == null) { corner.nodes.append(new Color()); }
							corner.Color.value = JSArgConvert.ToStr(pValue.JSValue);
						}
						TriggerPropertyChangeEvent();
						return true;
					case XMLConst.borderWidth:
						if (Border == null) { _nodes.append(new Border()); }
						if (Border.Edges.Count < 1) { Border.nodes.append(new Edge()); }
						if (Border.Corners.Count < 1) { Border.nodes.append(new Corner()); }
						foreach (var edge in Border.Edges)
						{
							edge.thickness = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
						}
						foreach (var corner in Border.Corners)
						{
							corner.thickness = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
						}
						TriggerPropertyChangeEvent();
						return true;
					case XMLConst.colSpan:
						if (colSpan != int.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI))
						{
							colSpan = int.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI);
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case XMLConst.editValue:
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						return true;
					case XMLConst.fillColor:
						if (Border == null) { _nodes.append(new Border()); }
						if (Border.Fill == null) { Border.nodes.append(new Fill()); }
						if (Border.Fill.Color == null) { Border.Fill.nodes.append(new Color()); }
						Border.Fill.Color.value = JSArgConvert.ToStr(pValue.JSValue);
						TriggerPropertyChangeEvent();
						return true;
					case XMLConst.fontColor:
						if (Font == null) { _nodes.append(new Font()); }
						if (Font.Fill == null) { Font.nodes.append(new Fill()); }
						if (Font.Fill.Color == null) { Font.Fill.nodes.append(new Color()); }
						Font.Fill.Color.value = JSArgConvert.ToStr(pValue.JSValue);
						TriggerPropertyChangeEvent();
						return true;
					case XMLConst.formatMessage:
						if (Validate == null) { nodes.append(new Validate()); }
						if (Validate.Message == null) { Validate.nodes.append(new Message()); }
						Validate.Message.FormatMessage = JSArgConvert.ToStr(pValue.JSValue);
						return true;
					case XMLConst.formattedValue:
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not valid ?");
						return true;
					case XMLConst.h:
						if (h != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							h = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case XMLConst.hAlign:
						if (Para == null) { _nodes.append(new Para()); }
						if (Para.hAlign != (HAlign)Enum.Parse(typeof(HAlign), JSArgConvert.ToStr(pValue.JSValue)))
						{
							Para.hAlign = (HAlign)Enum.Parse(typeof(HAlign), JSArgConvert.ToStr(pValue.JSValue));
							TriggerPropertyChangeEvent();
						}
						return true;
					case XMLConst.locale:
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						locale = JSArgConvert.ToStr(pValue.JSValue);
						return true;
					// Parsing ignores case, and an unrecognized value leaves the current null test
					// unchanged.
					case XMLConst.mandatory:
						if (Validate == null) { _nodes.append(new Validate()); }
						NullTest nullVal;
						if (Enum.TryParse(JSArgConvert.ToStr(pValue.JSValue), true, out nullVal))
						{
							Validate.nullTest = nullVal;
						}
						return true;
					case XMLConst.mandatoryMessage:
						if (Validate == null) { _nodes.append(new Validate()); }
						if (Validate.Message == null) { Validate.nodes.append(new Message()); }
						Validate.Message.NullMessage = JSArgConvert.ToStr(pValue.JSValue);
						return true;
					case XMLConst.maxH:
						if (maxH != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							maxH = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case XMLConst.maxW:
						if (maxW != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							maxW = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case XMLConst.minH:
						if (minH != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							minH = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case XMLConst.minW:
						if (minW != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							minW = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case XMLConst.presence:
						if (presence != (Presence)Enum.Parse(typeof(Presence), JSArgConvert.ToStr(pValue.JSValue)))
						{
							presence = (Presence)Enum.Parse(typeof(Presence), JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					// A null script value is refused. Rich text is cut to the exData maxLength
					// unless that is -1, so a 15-character value with a limit of 10 keeps its
					// first 10 characters.
					case XMLConst.rawValue:
						if (pValue.JSValue == null) { return false; }
						if (!IsRichTextField)
						{
							SetRawValue(JSArgConvert.ToStr(pValue.JSValue), true);
						}
						else
						{
							var newRawValue = JSArgConvert.ToStr(pValue.JSValue);
							if (Value.ExData.maxLength != -1 &&
								newRawValue.Length > Value.ExData.maxLength)
							{
								SetRawValue(newRawValue.Substring(0, Value.ExData.maxLength), true);
							}
							else
							{
								SetRawValue(newRawValue, true);
							}
						}
						return true;
					case XMLConst.relevant:
						relevant = JSArgConvert.ToStr(pValue.JSValue);
						return true;
					case XMLConst.rotate:
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Field Rotation Not Supported");
						return false;
					// Checks the index against the first items list. -1 clears the value. With two
					// lists the entry is taken from the second, save list, otherwise from the
					// first. For example, display Red and Blue with save r and b, index 1 stores
					// b.
					case XMLConst.selectedIndex:
						int rotateVal;
						if (pValue.JSValue is string) { rotateVal = Int32.Parse(pValue.JSValue as string, XFAUtil.NFI); }
						else { rotateVal = JSArgConvert.ToInt32(pValue.JSValue); }
						if (Items != null && Items.Count > 0 && Items[0].ItemList.Count > rotateVal)
						{
							if (rotateVal == -1) SetRawValue(String.Empty, true);
							else if (Items.Count == 2)
							{
								if (Items[1].ItemList.Count > rotateVal)
									SetRawValue(Items[1].ItemList[rotateVal], true);
							}
							else
								SetRawValue(Items[0].ItemList[rotateVal], true);
						}
						return true;
					case XMLConst.validationMessage:
						if (Validate == null) { nodes.append(new Validate()); }
						if (Validate.Message == null) { Validate.nodes.append(new Message()); }
						Validate.Message.ScriptMessage = JSArgConvert.ToStr(pValue.JSValue);
						return true;
					case XMLConst.vAlign:
						if (Para == null) { _nodes.append(new Para()); }
						if (Para.vAlign != (VAlign)Enum.Parse(typeof(VAlign), JSArgConvert.ToStr(pValue.JSValue)))
						{
							Para.vAlign = (VAlign)Enum.Parse(typeof(VAlign), JSArgConvert.ToStr(pValue.JSValue));
							TriggerPropertyChangeEvent();
						}
						return true;
					case XMLConst.w:
						if (w != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							w = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case XMLConst.x:
						// The string is cast to a Measurement for both the comparison and the
						// assignment; y below works the same way.
						if (x != (Measurement)JSArgConvert.ToStr(pValue.JSValue))
						{
							x = (Measurement)JSArgConvert.ToStr(pValue.JSValue);
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					case XMLConst.y:
						if (y != (Measurement)JSArgConvert.ToStr(pValue.JSValue))
						{
							y = (Measurement)JSArgConvert.ToStr(pValue.JSValue);
							XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					default:
						return base.SetXFAProperty(pPropertyName, pValue);
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Checks the field's own property names before asking the base class.
		/// </summary>
		public override bool IsXFAProperty(string pPropertyName)
		{
			if (_properties.Contains(pPropertyName)) return true;
			return base.IsXFAProperty(pPropertyName);
		}

		/// <summary>
		/// Reads a script-visible property. Colors and widths come from the first edge only. Unset
		/// messages fall back to the defaults. Any exception returns void, and unknown names go to
		/// the base class.
		/// </summary>
		public override JSXFAVal GetXFAProperty(string pPropertyName)
		{
			try
			{
				switch (pPropertyName)
				{
					case XMLConst.access:
						return new JSXFAVal(jsXFAType.JSString, access.ToString());
					case XMLConst.accessKey:
						return new JSXFAVal(jsXFAType.JSString, accessKey);
					case XMLConst.anchorType:
						return new JSXFAVal(jsXFAType.JSString, anchorType.ToString());
					case XMLConst.borderColor:
						if (Border != null && Border.Edges.Count > 0 && Border.Edges[0].Color != null)
						{
							return new JSXFAVal(jsXFAType.JSString, Border.Edges[0].Color.ValueCData);
						}
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case XMLConst.borderWidth:
						if (Border != null && Border.Edges.Count > 0 && Border.Edges[0].thickness != null)
						{
							return new JSXFAVal(jsXFAType.JSString, Border.Edges[0].thickness.StringValue);
						}
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case XMLConst.colSpan:
						return new JSXFAVal(jsXFAType.JSString, colSpan.ToString());
					case XMLConst.dataNode:
						if (DataElement == null) { return new JSXFAVal(jsXFAType.JSVoid, null); }
						return new JSXFAVal(jsXFAType.JSObject, DataElement);
					case XMLConst.editValue:
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case XMLConst.errorText:
						return new JSXFAVal(jsXFAType.JSString, ErrorText());
					case XMLConst.fillColor:
						if (Border != null && Border.Fill != null && Border.Fill.Color != null)
						{
							return new JSXFAVal(jsXFAType.JSString, Border.Fill.Color.ValueCData);
						}
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case XMLConst.fontColor:
						if (Font != null && Font.Fill != null && Font.Fill.Color != null)
						{
							return new JSXFAVal(jsXFAType.JSString, Font.Fill.Color.ValueCData);
						}
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case XMLConst.formatMessage:
						if (Validate != null && Validate.Message != null && Validate.Message.FormatMessage != string.Empty)
						{
							return new JSXFAVal(jsXFAType.JSString, Validate.Message.FormatMessage);
						}
						return new JSXFAVal(jsXFAType.JSString, DEFAULT_MSG_FORMAT_TEST);
					case XMLConst.formattedValue:
						return new JSXFAVal(jsXFAType.JSString, FormattedValue);
					case XMLConst.h:
						return new JSXFAVal(jsXFAType.JSString, h.StringValue);
					case XMLConst.hAlign:
						if (Para != null)
						{
							return new JSXFAVal(jsXFAType.JSString, Para.hAlign.ToString());
						}
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case XMLConst.length:
						// Counts only the first items list, the display list.
						if (Items.Count > 0)
						{
							return new JSXFAVal(jsXFAType.JSInteger, Items[0].ItemList.Count);
						}
						return new JSXFAVal(jsXFAType.JSInteger, 0);
					case XMLConst.locale:
						return new JSXFAVal(jsXFAType.JSString, Locale);
					case XMLConst.mandatory:
						if (Validate != null)
						{
							return new JSXFAVal(jsXFAType.JSString, Validate.nullTest.ToString());
						}
						return new JSXFAVal(jsXFAType.JSString, "disabled");
					case XMLConst.mandatoryMessage:
						if (Validate != null && Validate.Message != null && Validate.Message.NullMessage != string.Empty)
						{
							return new JSXFAVal(jsXFAType.JSString, Validate.Message.NullMessage);
						}
						return new JSXFAVal(jsXFAType.JSString, DEFAULT_MSG_NULL_TEST);
					case XMLConst.maxH:
						return new JSXFAVal(jsXFAType.JSString, maxH.StringValue);
					case XMLConst.maxW:
						return new JSXFAVal(jsXFAType.JSString, maxW.StringValue);
					case XMLConst.minH:
						return new JSXFAVal(jsXFAType.JSString, minH.StringValue);
					case XMLConst.minW:
						return new JSXFAVal(jsXFAType.JSString, minW.StringValue);
					case XMLConst.parentSubform:
						// Walks up to the nearest SubForm ancestor; when there is none the loop
						// ends with null and void is returned.
						XFATreeNode parentNode = this;
						while ((parentNode = parentNode.parent) != null)
						{
							if (parentNode is SubForm)
								break;
						}

						return new JSXFAVal((parentNode != null && parentNode is SubForm) ? jsXFAType.JSObject : jsXFAType.JSVoid,
											(parentNode != null && parentNode is SubForm) ? parentNode : null);
					case XMLConst.presence:
						return new JSXFAVal(jsXFAType.JSString, presence.ToString());
					case XMLConst.rawValue:
						// Registers this field as a dependency before reading its value, so the
						// calculation being run can depend on it.
						XFARoot.RegisterDependency(this);

						// Numeric fields return a typed number. The value node's float, decimal or
						// integer child decides the type. Otherwise the type is inferred, so 42
						// gives an integer and 4.5 a float. Text that doesn't parse gives a null
						// of the chosen type.
						if (Ui.FieldType == FieldType.Numeric)
						{
							float floatVal = 0;
							int intVal = 0;
							if (Value != null)
							{
								if (Value.IsFloat || Value.IsDecimal)
								{
									if (float.TryParse(RawValue, NumberStyles.Float, XFAUtil.NFI, out floatVal)) { return new JSXFAVal(jsXFAType.JSFloat, floatVal); }
									else { return new JSXFAVal(jsXFAType.JSFloat, null); }
								}
								else if (Value.IsInteger)
								{
									if (int.TryParse(RawValue, NumberStyles.Integer, XFAUtil.NFI, out intVal)) { return new JSXFAVal(jsXFAType.JSInteger, intVal); }
									else { return new JSXFAVal(jsXFAType.JSInteger, null); }
								}
							}
							// Infer the type from the RawValue itself.
							if (int.TryParse(RawValue, NumberStyles.Integer, XFAUtil.NFI, out intVal)) { return new JSXFAVal(jsXFAType.JSInteger, intVal); }
							else if (float.TryParse(RawValue, NumberStyles.Float, XFAUtil.NFI, out floatVal)) { return new JSXFAVal(jsXFAType.JSFloat, floatVal); }
							return new JSXFAVal(jsXFAType.JSInteger, null);
						}
						else if (IsRichTextField)
						{
							// Rich text fields expose only the flat text of their markup, and null
							// when it has none.
							if (String.IsNullOrEmpty(_richTextFlatPart))
							{
								return new JSXFAVal(jsXFAType.JSString, null);
							}
							return new JSXFAVal(jsXFAType.JSString, _richTextFlatPart);
						}
						else
						{
							// An empty plain value is reported as void, not as an empty string.
							if (String.IsNullOrEmpty(RawValue))
							{
								return new JSXFAVal(jsXFAType.JSVoid, null);
							}
							return new JSXFAVal(jsXFAType.JSString, RawValue);
						}
					case XMLConst.relevant:
						return new JSXFAVal(jsXFAType.JSString, relevant.ToString());
					case XMLConst.rotate:
						return new JSXFAVal(jsXFAType.JSString, rotate.GetStringValue());
					case XMLConst.selectedIndex:
						// Also a dependency read. With one items list its entries are searched,
						// with two the save list, and the position of RawValue is returned, or -1
						// when no entry matches. For example, save items r and b with value b give
						// 1.
						XFARoot.RegisterDependency(this);
						if (Items != null && Items.Count == 1)
						{
							var i = 0;
							foreach (string item in Items[0].ItemList)
							{
								if (item == RawValue)
									return new JSXFAVal(jsXFAType.JSInteger, i);
								i++;
							}
						}
						else if (Items != null && Items.Count == 2)
						{
							var i = 0;
							foreach (string item in Items[1].ItemList)
							{
								if (item == RawValue)
									return new JSXFAVal(jsXFAType.JSInteger, i);
								i++;
							}
						}
						return new JSXFAVal(jsXFAType.JSInteger, -1);
                    case XMLConst.validationMessage:
						if (Validate != null && Validate.Message != null && Validate.Message.ScriptMessage != string.Empty)
						{
							return new JSXFAVal(jsXFAType.JSString, Validate.Message.ScriptMessage);
						}
						return new JSXFAVal(jsXFAType.JSString, DEFAULT_MSG_SCRIPT_TEST);
					case XMLConst.vAlign:
						if (Para != null)
						{
							return new JSXFAVal(jsXFAType.JSString, Para.vAlign.ToString());
						}
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case XMLConst.w:
						return new JSXFAVal(jsXFAType.JSString, w.StringValue);
					case XMLConst.x:
						return new JSXFAVal(jsXFAType.JSString, x.StringValue);
					case XMLConst.y:
						return new JSXFAVal(jsXFAType.JSString, y.StringValue);
					default:
						return base.GetXFAProperty(pPropertyName);
				}
			}
			catch (Exception)
			{
				return new JSXFAVal(jsXFAType.JSVoid, null);
			}
		}

		/// <summary>
		/// Script methods the field adds, each with its argument count.
		/// </summary>
		private static List<Tuple<string, int>> _methods = new List<Tuple<string, int>>() {
			new Tuple<string, int>("addItem", 2),
			new Tuple<string, int>("boundItem", 1),
			new Tuple<string, int>("clearItems", 0),
			new Tuple<string, int>("deleteItem", 1),
			new Tuple<string, int>("execCalculate", 0),
			new Tuple<string, int>("execEvent", 1),
			new Tuple<string, int>("execInitialize", 0),
			new Tuple<string, int>("execValidate", 0),
			new Tuple<string, int>("getDisplayItem", 1),
			new Tuple<string, int>("getItemState", 1),
			new Tuple<string, int>("getSaveItem", 1),
			new Tuple<string, int>("setItemState", 2),
			new Tuple<string, int>("setItems", 2),
		};

		/// <summary>
		/// Property names IsXFAProperty accepts for a field before deferring to the base class.
		/// </summary>
		private static List<string> _properties = new List<string>() {
			XMLConst.access, XMLConst.accessKey, XMLConst.anchorType, XMLConst.borderColor, XMLConst.borderWidth, XMLConst.colSpan, XMLConst.dataNode, XMLConst.editValue,
			XMLConst.errorText, XMLConst.fillColor, XMLConst.fontColor, XMLConst.formatMessage, XMLConst.formattedValue, XMLConst.h, XMLConst.hAlign, XMLConst.length,
			XMLConst.locale, XMLConst.mandatory, XMLConst.mandatoryMessage, XMLConst.maxH, XMLConst.maxW, XMLConst.minH, XMLConst.minW, XMLConst.parentSubform, XMLConst.presence, XMLConst.rawValue,
			XMLConst.relevant, XMLConst.rotate, XMLConst.selectedIndex, XMLConst.validationMessage, XMLConst.vAlign, XMLConst.w, XMLConst.x, XMLConst.y
		};


		/// <summary>
		/// Returns a new list with the field's methods followed by the base class's; GetProperties
		/// below does the same for properties.
		/// </summary>
		public override List<Tuple<string, int>> GetMethods()
		{
			var rlist = new List<Tuple<string, int>>();
			rlist.AddRange(_methods);
			rlist.AddRange(base.GetMethods());
			return rlist;
		}

		public override List<string> GetProperties()
		{
			var rlist = new List<string>();
			rlist.AddRange(_properties);
			rlist.AddRange(base.GetProperties());
			return rlist;
		}

		/// <summary>
		/// Dispatches script method calls by name to the private handlers below and defers unknown
		/// names to the base class. Any exception is logged with its message and turned into a void
		/// result.
		/// </summary>
		public override JSXFAVal ExecMethod(string pMethodName, List<object> pArgs)
		{
			try
			{
				switch (pMethodName)
				{
					case "addItem":
						return _addItem(pArgs);
					case "boundItem":
						LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
						return _boundItem(pArgs);
					case "clearItems":
						return _clearItems(pArgs);
					case "deleteItem":
						LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
						return _deleteItem(pArgs);
					case "execCalculate":
						return _execCalculate(pArgs);
					case "execEvent":
						return _execEvent(pArgs);
					case "execInitialize":
						return _execInitialize(pArgs);
					case "execValidate":
						return _execValidate(pArgs);
					case "getDisplayItem":
						LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
						return _getDisplayItem(pArgs);
					case "getItemState":
						LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
						return _getItemState(pArgs);
					case "getSaveItem":
						LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
						return _getSaveItem(pArgs);
					case "setItemState":
						LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
						return _setItemState(pArgs);
					case "setItems":
						LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
						return _setItems(pArgs);
					default:
						return base.ExecMethod(pMethodName, pArgs);
				}
			}
			catch (Exception ex)
			{
				LOG_DEBUG_SCRIPTING_MSG(pMethodName + " threw exception " + ex.Message);
				return new JSXFAVal(jsXFAType.JSVoid, null);
			}
		}

		/// <summary>
		/// Event activities a field responds to; the list is shared by all instances.
		/// </summary>
		private static List<EventActivity> _supportedEvents = new List<EventActivity>() {
			EventActivity.calculate, EventActivity.validate, EventActivity.change, EventActivity.click,  EventActivity.enter, EventActivity.exit, EventActivity.full, EventActivity.initialize,
			EventActivity.mouseDown, EventActivity.mouseUp, EventActivity.mouseEnter, EventActivity.mouseExit, EventActivity.preOpen, EventActivity.postOpen
		};

		#region EVENTS
		public override List<EventActivity> SupportedEvents
		{
			get { return _supportedEvents; }
		}
		private event EventHandler<ValueChangedEventArgs> _valueChanged;
        /// <summary>
        /// Adding a handler first clears the delegate, so only the most recently added handler is
        /// kept.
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


		// See ValueChanged subscriber in containers that need updating when field changed e.g. overwriting value from script.
		private void OnValueChanged(object sender, ValueChangedEventArgs e)
		{
			//Setting DataValue from Script, is propagated only to the Field through this handler
			if (sender is DataValue)
			{
				// Data set from script reaches the field only through this handler, so the value
				// node is created if needed and takes the data's rich or flat text.
				if (Value == null) BuildValueByType();
				var dataItem = sender as DataValue;
				var setVal = IsRichTextField ? dataItem.RichTextValue : dataItem.FlatTextValue;
				Value.OneOfChildPCData = setVal;
			}
			// The change is forwarded to the field's own subscriber after the value node has been
			// updated.
			if (_valueChanged != null)
			{
				_valueChanged(this, e);
			}
		}

		/// <summary>
		/// Ignores every event when the field has no root or is inactive. Enter is first passed to
		/// the parent, and force_relayout queues a layout, both before the base handlers run. Exit
		/// triggers a layout after them.
		/// </summary>
		public override void InvokeEvent(EventActivity pEventActivity)
		{
			if (XFARoot == null || presence == Presence.inactive) { return; }

			if (pEventActivity == EventActivity.enter)
			{
				var parentNode = (parent as XFANode);
				parentNode?.PropagateEnter(this, EventActivity.enter);
			}
			if (pEventActivity == EventActivity.force_relayout)
			{
				XFARoot.Form.SetTriggerLayout(this);
			}
			base.InvokeEvent(pEventActivity);
			if (pEventActivity == EventActivity.exit)
				XFARoot.Form.TriggerLayout(this);
		}

		#endregion
		#region XMLConst.SOM Methods
		/// <summary>
		/// Reads the first argument and, when given, the second, and appends the option at the end
		/// of the collection, at OptionCount, before rebuilding it. Null arguments throw, which
		/// ExecMethod turns into a void result. Without an item collection nothing happens.
		/// </summary>
		private JSXFAVal _addItem(List<object> pArgs)
		{
			if (pArgs == null) { throw new ArgumentException(); }
			var index = String.Empty;
			var saveValueIndex = String.Empty;

			if (pArgs.Count >= 1) { index = pArgs[0].ToString(); }
			if (pArgs.Count > 1) { saveValueIndex = pArgs[1].ToString(); }

			XFAItemCollection?.AddOption(index, saveValueIndex, XFAItemCollection?.OptionCount ?? 0);
			XFAItemCollection?.Rebuild();

			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		private JSXFAVal _boundItem(List<object> pArgs)
		{
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		/// <summary>
		/// Empties the option collection and rebuilds it; nothing happens when no collection is
		/// attached.
		/// </summary>
		private JSXFAVal _clearItems(List<object> pArgs)
		{
			XFAItemCollection?.ClearOptions();
			XFAItemCollection?.Rebuild();
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		private JSXFAVal _deleteItem(List<object> pArgs)
		{
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		private JSXFAVal _execCalculate(List<object> pArgs)
		{
			InvokeCalculate();
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		private JSXFAVal _execEvent(List<object> pArgs)
		{
			// The first argument must name an EventActivity; an unknown name throws inside
			// Enum.Parse and ExecMethod returns void.
			var eventval = (EventActivity)Enum.Parse(typeof(EventActivity), JSArgConvert.ToStr((string)pArgs[0]));
			InvokeEvent(eventval);
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		private JSXFAVal _execInitialize(List<object> pArgs)
		{
			InvokeEvent(EventActivity.initialize);
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		private JSXFAVal _getDisplayItem(List<object> pArgs)
		{
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		private JSXFAVal _getItemState(List<object> pArgs)
		{
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		private JSXFAVal _getSaveItem(List<object> pArgs)
		{
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		private JSXFAVal _setItemState(List<object> pArgs)
		{
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		private JSXFAVal _setItems(List<object> pArgs)
		{
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		
		/// <summary>
		/// Restores the template's default value and broadcasts the change, which also runs
		/// calculate and validate through SetRawValue.
		/// </summary>
		public override void ResetData() { SetRawValue(DefaultValue, true); }
		public override void ResetAllData() { ResetData(); base.ResetAllData(); }
		/// <summary>
		/// Returns the message of the first test that fails, in the order null test, data type,
		/// format, script, or the empty string when all pass. Unlike InvokeValidate, it includes
		/// the null test and does not pass empty values early.
		/// </summary>
		public string ErrorText()
		{
			var nullTestMsg = new Tuple<ValidationStatus, string>(ValidationStatus.Passed, string.Empty);
			var datatypeMsg = new Tuple<ValidationStatus, string>(ValidationStatus.Passed, string.Empty);
			var formatMsg = new Tuple<ValidationStatus, string>(ValidationStatus.Passed, string.Empty);
			var scriptMsg = new Tuple<ValidationStatus, string>(ValidationStatus.Passed, string.Empty);

			var validate = (Validate)this["validate"].FirstOrDefault();
			if (validate != null)
			{
				nullTestMsg = ValidateNullTest(validate, RawValue);
			}
			if (nullTestMsg.Item1 != ValidationStatus.Passed)
			{
				return nullTestMsg.Item2;
			}
			if (Value != null && Value.OneOfChild != null)
			{
				datatypeMsg = ValidateDataType(Value.OneOfChild, RawValue);
			}
			if (datatypeMsg.Item1 != ValidationStatus.Passed)
			{
				return datatypeMsg.Item2;
			}
			
			if (validate != null)
			{
				formatMsg = ValidateFormatTest(validate, RawValue);
				
				if (formatMsg.Item1 != ValidationStatus.Passed)
				{
					return formatMsg.Item2;
				}

				// Value might not yet have been set until before change trigger-outs, so pass the value with the method.
				lockInValidate = true;
				validateRawValue = RawValue;

				bool missingScript;
				scriptMsg = ValidateScriptTest(validate, out missingScript);
				lockInValidate = false;

				if (scriptMsg.Item1 != ValidationStatus.Passed)
				{
					return scriptMsg.Item2;
				}
			}

			return String.Empty;
		}

		/// <summary>
		/// Raises the error-state change when the base validation's result is false; that result
		/// must be a bool or the cast throws.
		/// </summary>
		protected override JSXFAVal _execValidate(List<object> pArgs)
		{
			var rslToReturn =  base._execValidate(pArgs);
			TriggerErrorStateChangedEvent(!(bool) rslToReturn.JSValue);
			return rslToReturn;
		}
		#endregion
		#endregion
	}
}
