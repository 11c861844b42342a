/*
 * Models a template field. XML child elements and attributes are mapped by name onto private
 * members, exposed through read-only properties, and served again through explicit interface
 * implementations for binding, validation, calculation and the public IField view. Several values
 * are derived instead of stored. The caption used in messages falls back from caption text to name
 * to element name. Picture clauses come from format, ui, validate or bind only when they are not
 * blank. IsAllowedValue screens entered text against the choice lists and numeric editing, and
 * validation messages combine the validate child with that derived caption.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOM;
    using Mirilix.XFA.DOMAbstractSerializer;
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.DOMRoots;
    using SOM;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Mirilix.XFA.DOMConfig;
    using Mirilix.XFA.DOMData;
    using Mirilix.XFA.Interfaces;
    using Mirilix.XFA.DOMPublic;
    using Mirilix.XFA.Structures;


    [DOMXFAName("field")]
    [XFAXMLDataSerializable]
    [XFAXMLFormSerializable]
    class Field : Container, IContentHolder, IBindable, INullContentTestable, IDatatypeTestable, IScriptTestable, IFormatTestable, ICalculable, IValuable,  IField
    {
        [XFAXMLElement("value")]
        private Value value;
        /// <summary>
        /// Created up front, unlike most single children, so Keep is non-null even when the XML has
        /// no keep element.
        /// </summary>
        [XFAXMLElement("keep")]
        private Keep keep = new Keep();
        [XFAXMLProperty("accessKey")]
        private CData accessKey;
        [XFAXMLElement("traversal")]
        private Traversal traversal;
        [XFAXMLElement("para")]
        private Para para;
        [XFAXMLElement("margin")]
        private Margin margin;
        [XFAXMLProperty("relevant")]
        private CData relevant;
        [XFAXMLElement("assist")]
        private Assist assist;
        /// <summary>
        /// Defaults to an angle of 0 when no rotate attribute was read.
        /// </summary>
        [XFAXMLProperty("rotate")]
        private Angle rotate = (Angle) 0;
        [XFAXMLElement("bind")]
        private Bind bind;
        [XFAXMLElement("desc")]
        private Desc desc;
        [XFAXMLElement("extras")]
        private Extras extras;
        /// <summary>
        /// Every repeated child collection starts empty, so it can be enumerated without a null
        /// check.
        /// </summary>
        [XFAXMLChild("setProperty")]
        private Children<SetProperty> setPropertys = new Children<SetProperty>();
        [XFAXMLChild("event")]
        private Children<FieldEvent> fieldEvents = new Children<FieldEvent>();
        [XFAXMLElement("format")]
        private Format format;
        /// <summary>
        /// Also created up front, so Font and IField.Font are non-null without a font element.
        /// </summary>
        [XFAXMLElement("font")]
        private Font font = new Font();
        [XFAXMLElement("ui")]
        private Ui ui;
        [XFAXMLElement("validate")]
        private Validate validation;
        [XFAXMLElement("calculate")]
        private Calculate calculate;
        /// <summary>
        /// Holds every items child in order. Only the first two are exposed, through Items and
        /// ItemsSecond, and IsAllowedValue searches just those two.
        /// </summary>
        [XFAXMLChild("items")]
        private Children<Items> itemsCollection = new Children<Items>();
        [XFAXMLChild("bindItems")]
        private Children<BindItems> bindItemss = new Children<BindItems>();
        [XFAXMLChild("connect")]
        private Children<Connect> connects = new Children<Connect>();
        /// <summary>
        /// The parameterless constructor chains here with a null parent, so both ways of building a
        /// Field start these inherited values at 0.
        /// </summary>
        public Field(Container parent) : base(parent)
        {
            h = 0;
            w = 0;
            x = 0;
            y = 0;
            maxH = 0;
            maxW = 0;
            minH = 0;
            minW = 0;
        }

        public Field() : this(null)
        {
        }
        /// <summary>
        /// child node value
        /// </summary>
        public Value Value
        {
            get
            {
                return this.value;
            }
        }
        
        /// <summary>
        /// alias key for accelerator key from current field 
        /// </summary>
        public CData AccessKey
        {
            get
            {
                return this.accessKey;
            }
        }

        /// <summary>
        /// traversal child node reference 
        /// </summary>
        public Traversal Traversal
        {
            get
            {
                return traversal;
            }
        }

        /// <summary>
        /// para child node object
        /// </summary>
        public Para Para
        {
            get
            {
                return para;
            }
        }
        /// <summary>
        /// margin child node 
        /// </summary>
        public Margin Margin
        {
            get
            {
                return margin;
            }
        }
        /// <summary>
        /// keep child node reference 
        /// </summary>
        public Keep Keep
        {
            get
            {
                return keep;
            }
        }
        /// <summary>
        /// relevant attribute value
        /// </summary>
        public CData Relevant
        {
            get
            {
                return relevant;
            }
        }
        /// <summary>
        /// value of rotation angle counterclockwise
        /// </summary>
        public Angle Rotate
        {
            get
            {
                return rotate;
            }
        }
        /// <summary>
        /// Assist child reference 
        /// </summary>
        public Assist Assist
        {
            get
            {
                return assist;
            }
        }
        /// <summary>
        /// Bind child reference 
        /// </summary>
        public Bind Bind
        {
            get
            {
                return bind;
            }
        }
        /// <summary>
        /// Desc child node object
        /// </summary>
        public Desc Desc
        {
            get
            {
                return desc;
            }
        }
        /// <summary>
        /// Extra child object reference 
        /// </summary>
        public Extras Extras
        {
            get
            {
                return extras;
            }
        }
        /// <summary>
        /// Collection of children, list of SetProperty objects
        /// </summary>
        public Children<SetProperty> SetPropertys
        {
            get
            {
                return setPropertys;
            }
        }
        /// <summary>
        /// FieldEvents Children collection reference
        /// </summary>
        public Children<FieldEvent> FieldEvents
        {
            get
            {
                return fieldEvents;
            }
        }
        /// <summary>
        /// format child node Object
        /// </summary>
        public Format Format
        {
            get
            {
                return format;
            }
        }
        /// <summary>
        /// Font child object 
        /// </summary>
        public Font Font
        {
            get
            {
                return font;
            }
        }
        /// <summary>
        /// Caption text if present, otherwise the name, otherwise the XFA element name
        /// </summary>
        public string DecoratedCaption
        {
            get
            {
                // Caption text wins only when the caption has a value that holds text; a caption
                // with no value, or with a non-text value, falls through. A whitespace name counts
                // as missing. For example, a caption-less field named "total" gives "total", while
                // one named " " gives XFAName.
                if (Caption != null && Caption.Value != null && Caption.Value.IsText)
                {
                    return Caption.Value.Text.PCData;
                }

                if (!string.IsNullOrWhiteSpace(Name))
                {
                    return Name;
                }

                return XFAName;
            }
        }
        /// <summary>
        /// get items child node
        /// </summary>
        public Items Items
        {
            get
            {
                if (itemsCollection.Count > 0)
                {
                    return itemsCollection[0];
                }
                return null;
            }
        }
        /// <summary>
        /// get items second  child node
        /// </summary>
        public Items ItemsSecond
        {
            get
            {
                // With fewer than two items children this is null, so callers must check it even
                // when Items is set.
                if (itemsCollection.Count < 2)
                {
                    return null;
                }
                return itemsCollection[1];
            }
        }

        public override IReadOnlyList<DOMElement> Children
        {
            // Only the event children are reported here. Code that walks Children of a field sees
            // its events, not value, ui, bind or the other single children.
            get { return FieldEvents; }
            protected set
            {
                base.Children = value;
            }
        }

        Content IContentHolder.Content
        {
            get
            {
                // The value child is the content this holder exposes; it is null when the field
                // has no value element.
                return Value;
            }
        }

        BindMatch IBindable.Match
        {
            get
            {
                // With no bind child, the match rule defaults to once.
                if (Bind == null)
                {
                    return BindMatch.once;
                }
                return Bind.Match;
            }
        }
        /// <summary>
        /// Ui child node object
        /// </summary>
        public Ui Ui
        {
            get
            {
                return ui;
            }
        }
        /// <summary>
        /// Validate child node object
        /// </summary>
        public Validate Validation
        {
            get
            {
                return validation;
            }
        }
        /// <summary>
        /// Calculate child node object
        /// </summary>
        public Calculate Calculation
        {
            get
            {
                return calculate;
            }
        }

        void ICalculable.Calculate()
        {
            throw new NotImplementedException();
        }

        Calculate ICalculable.Calculation
        {
            // The calculable view returns the same calculate child as Calculation, null when
            // absent.
            get { return Calculation; }
        }

        Validate IDatatypeTestable.ValidationRule
        {
            get
            {
                // The datatype, script, format and null tests all share the one validate child as
                // their rule.
                return Validation;
            }
        }

        Validate IScriptTestable.ValidationRule
        {
            get
            {
                return Validation;
            }
        }

        Validate IFormatTestable.ValidationRule
        {
            get
            {
                return Validation;
            }
        }

        /// <summary>
        /// All four Message properties pass a test name and DecoratedCaption to the validate child.
        /// Each needs a validate child, because Validation is null without one and the call would
        /// throw.
        /// </summary>
        string INullContentTestable.Message
        {
            get
            {
                return Validation.ValidationErrorMessage("nullTest", DecoratedCaption);
            }
        }
        Validate INullContentTestable.ValidationRule
        {
            get
            {
                return Validation;
            }
        }

        string IFormatTestable.Message
        {
            get
            {
                return Validation.ValidationErrorMessage("formatTest", DecoratedCaption);
            }
        }

        string IScriptTestable.Message
        {
            get
            {
                return Validation.ValidationErrorMessage("scriptTest", DecoratedCaption);
            }
        }

        string IDatatypeTestable.Message
        {
            get
            {
                // Unlike the null, format and script tests, the datatype message passes an empty
                // test name.
                return Validation.ValidationErrorMessage(string.Empty, DecoratedCaption);
            }
        }

        CData IBindable.Ref
        {
            get
            {
                // Without a bind child, the reference is a CData made from string.Empty by the
                // implicit conversion, not null.
                if (Bind == null)
                {
                    return string.Empty;
                }
                return Bind.Ref;
            }
        }
        /// <summary>
        /// BindItems Children collection reference 
        /// </summary>
        public Children<BindItems> BindItemss
        {
            get
            {
                return bindItemss;
            }
        }

        bool IBindable.MatchesBindingDataType(XFAData data)
        {
            // Returns true for any data, including null, so this field never rules out a data node
            // by its type.
            return true;
        }
        /// <summary>
        /// Connect Children collection reference 
        /// </summary>
        public Children<Connect> Connects
        {
            get
            {
                return connects;
            }
        }
        /// <summary>
        /// picture-clause reference from format child Object
        /// </summary>
        public string FormatPicture
        {
            get
            {
                // A picture counts only when its content text is not blank, so a whitespace-only
                // picture returns null. UIFormatPicture, ValidatePicture and BindPicture use the
                // same rule, each on its own child.
                if (Format != null && Format.Picture != null && !string.IsNullOrWhiteSpace(Format.Picture.Content.ToString()))
                {
                    return Format.Picture.Content.ToString();
                }
                return null;
            }
        }
        /// <summary>
        /// picture-clause reference from Ui child object
        /// </summary>
        public string UIFormatPicture
        {
            get
            {
                // This is the same ui picture whose absence makes IsAllowedValue screen numeric
                // input.
                if (Ui != null && Ui.Picture != null && !string.IsNullOrWhiteSpace(Ui.Picture.Content.ToString()))
                {
                    return Ui.Picture.Content.ToString();
                }
                return null;
            }
        }
        /// <summary>
        /// picture-clause reference from validate child Object
        /// </summary>
        public string ValidatePicture
        {
            get
            {
                if (Validation != null && Validation.Picture != null && !string.IsNullOrWhiteSpace(Validation.Picture.Content.ToString()))
                {
                    return Validation.Picture.Content.ToString();
                }
                return null;
            }
        }

        /// <summary>
        /// picture-clause reference from bind child
        /// </summary>
        public string BindPicture
        {
            get
            {
                if (Bind != null && Bind.Picture != null && !string.IsNullOrWhiteSpace(Bind.Picture.Content.ToString()))
                {
                    return Bind.Picture.Content.ToString();
                }
                return null;
            }
        }
        /// <summary>
        /// picture-clause reference from connect child
        /// </summary>
        public string ConnectPicture
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The checks run in order. An editable choice list accepts anything at once. Otherwise a
        /// listed value must match an item text. Then a numeric edit without a picture requires a
        /// number or a partial one. Anything these checks do not stop is allowed.
        /// </summary>
        bool IValuable.IsAllowedValue(string value)
        {
            bool contains = false;
            // A TextEdit of One returns true before the items and numeric checks run, so typed
            // text need not appear in the list.
            if (ui != null && ui.ChoiceList != null && ui.ChoiceList.TextEdit == BinaryValue.One)
            {
                return true;
            }

            // The item check applies only when the first items child has texts. Matching is exact
            // and case-sensitive: with first items "A","B" and second items "1","2", the value "2"
            // passes through the second list and "a" fails.
            if (Items != null && Items.Texts != null && Items.Texts.Count != 0)
            {
                foreach (var item in Items.Texts)
                {
                    if (value == item.PCData.ToString())
                    {
                        contains = true;
                        break;
                    }
                }
                // The second items list is searched only when the first had no match, and it may
                // hold no texts.
                if (!contains && ItemsSecond != null && ItemsSecond.Texts != null)
                {
                    foreach (var item in ItemsSecond.Texts)
                    {
                        if (value == item.PCData.ToString())
                        {
                            contains = true;
                            break;
                        }
                    }
                }

                if (!contains)
                {
                    return false;
                }

            }
            // Only a numeric edit with no ui picture is screened here. With a picture, the text
            // goes on to this method's final true.
            if (Ui != null && ui.NumericEdit != null && ui.Picture == null)
            {
                // These four strings are partial numeric inputs accepted before they can parse: a
                // lone minus sign, a decimal point, both together, and the empty string.
                if (string.Compare(value, "-") == 0)
                {
                    return true;
                }

                if (string.Compare(value, ".") == 0)
                {
                    return true;
                }
                if (string.Compare(value, "-.") == 0)
                {
                    return true;
                }
                if (string.Compare(value, "") == 0)
                {
                    return true;
                }

                double temp;
                // NumberStyles.Float allows surrounding spaces, a leading sign, a decimal point
                // and an exponent, so "1e3" passes and "abc" fails. A null value fails here too,
                // since string.Compare ranks null below the empty string.
                if (!Double.TryParse(value, System.Globalization.NumberStyles.Float, XFAUtil.NFI,out temp))
                {
                    return false;
                }
                return true;
            }

            return true;
        }

        string IField.AccessKey
        {
            // CData converts implicitly to string, so a missing accessKey gives null;
            // IField.Relevant below does the same with relevant.
            get { return AccessKey; }
        }

        IAssist IField.Assist
        {
            get { return Assist; }
        }

        string IField.DecoratedCaption
        {
            get { return DecoratedCaption; }
        }

        IDesc IField.Desc
        {
            get { return Desc; }
        }

        IExtras IField.Extras
        {
            get { return Extras; }
        }

        IFont IField.Font
        {
            get { return Font; }
        }

        IKeep IField.Keep
        {
            get { return Keep; }
        }

        IMargin IField.Margin
        {
            get { return Margin; }
        }

        string IField.Relevant
        {
            get { return Relevant; }
        }

        Angle IField.Rotate
        {
            get { return Rotate; }
        }

        ITraversal IField.Traversal
        {
            get { return Traversal; }
        }

        IValue IField.Value
        {
            get { return Value; }
        }

        IUI IField.Ui
        {
            get { return Ui; }
        }

        IItems IField.Items
        {
            // Both items views keep the null rules of Items and ItemsSecond.
            get { return Items; }
        }

        IItems IField.ItemsSecond
        {
            get { return ItemsSecond; }
        }

        IPara IField.Para
        {
            get { return Para; }
        }
    }
}
