/*
 * Template container for an exclusion group, mapping its XML attributes and child elements onto
 * fields. Its children are a list of fields plus events, connects and setProperty entries. It
 * reports only the fields as its Children and binds only to leaf data values, with match "once"
 * and an empty ref when it has no bind element. Validation messages for null and script tests are
 * built from a caption chosen from the caption text, the name or the XFA name. The calculation
 * exposed through ICalculable is always null.
 */
using System;
using System.Collections.Generic;

using Mirilix.XFA.Common;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.DOMAbstractSerializer;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("exclGroup")]
    [XFAXMLFormSerializable]
    [XFAXMLDataSerializable]
    internal class ExclusionGroup : Container, IBindable, INullContentTestable, IScriptTestable, ICalculable, ILayoutStructural
    {
        #region Constructors

        /// <summary>
        /// All eight size and position measurements start at zero, so an exclusion group without
        /// those attributes reports 0 rather than null.
        /// </summary>
        public ExclusionGroup( Container parent )
            : base( parent )
        {
            h = (Measurement)(0.0F);
            w = (Measurement)(0.0F);
            x = (Measurement)(0.0F);
            y = (Measurement)(0.0F);
            maxH = (Measurement)(0.0F);
            maxW = (Measurement)(0.0F);
            minH = (Measurement)(0.0F);
            minW = (Measurement)(0.0F);
        }

        //required for code analysis
        public ExclusionGroup()
            : this( (Container)null )
        {
        }
        #endregion

        #region Properties

        [XFAXMLProperty("accessKey")]
        private CData accessKey;
        /// <summary>
        /// Returns the value of accessKey
        /// </summary>
        public CData AccessKey
        {
            get 
            { 
                
                return accessKey; 
            }
        }

        [XFAXMLProperty("relevant")]
        private CData relevant;
        /// <summary>
        /// Returns the value of relevant
        /// </summary>
        public CData Relevant
        {
            get 
            {
                return relevant; 
            }
        }

        /// <summary>
        /// Prefers plain caption text, then the name, and uses the XFA name only when the name is
        /// blank. For example, an unnamed group with no text caption gives its XFA name, presumably
        /// "exclGroup".
        /// </summary>
        public string DecoratedCaption
        {
            get 
            {
                if ( Caption != null && Caption.Value != null && Caption.Value.IsText )
                {
                    return Caption.Value.Text.PCData;
                }
                if( String.IsNullOrWhiteSpace( this.Name ) )
                {
                    return this.XFAName;
                }
                return this.Name;
            }
        }

        [XFAXMLElement("assist")]
        private Assist assist;
        /// <summary>
        /// Returns the child element, assist
        /// </summary>
        public Assist Assist
        {
            get
            {
                return assist;
            }
        }

        [XFAXMLElement("bind")]
        private Bind bind;
        /// <summary>
        /// Returns the child element, bind
        /// </summary>
        public Bind Bind
        {
            get
            {
                return bind;
            }
        }

        [XFAXMLElement("calculate")]
        private Calculate calculate;
        /// <summary>
        /// Returns the child element, calculate
        /// </summary>
        public Calculate Calculate
        {
            get
            {
                return calculate;
            }
        }

        [XFAXMLElement("desc")]
        private Desc desc;
        /// <summary>
        /// Returns the child element, desc
        /// </summary>
        public Desc Desc
        {
            get
            {
                return desc;
            }
        }
               
        [XFAXMLElement("extras")]
        private Extras extras;
        /// <summary>
        /// Returns the child element, extras
        /// </summary>
        public Extras Extras
        {
            get
            {
                return extras;
            }

        }

        [XFAXMLElement("margin")]
        private Margin margin;
        /// <summary>
        /// Returns the child element, margin
        /// </summary>
        public Margin Margin
        {
            get
            {
                return margin;
            }
        }

        [XFAXMLElement("para")]
        private Para para;
        /// <summary>
        /// Returns the child element, para
        /// </summary>
        public Para Para
        {
            get
            {
                return para;
            }
        }


        [XFAXMLElement("traversal")]
        private Traversal traversal;
        /// <summary>
        /// Returns the child element, traversal
        /// </summary>
        public Traversal Traversal
        {
            get
            {
                return traversal;
            }
        }

        [XFAXMLChild("field")]
        private Children<Field> fields = new Children<Field>();
        /// <summary>
        /// Returns the child element, field
        /// </summary>
        public Children<Field> Fields
        {
            get
            {
                return fields;
            }
        }

        /// <summary>
        /// Nullable and null until assigned, and nothing here assigns it.
        /// </summary>
        private int? value = null;
        public int? Value
        {
            set
            {
                this.value = value;
            }
            get
            {
                return value;
            }
        }

        [XFAXMLChild("event")]
        private Children<FieldEvent> fieldEvents = new Children<FieldEvent>();
        /// <summary>
        /// Returns the child element, event
        /// </summary>
        public Children<FieldEvent> FieldEvents
        {
            get
            {
                return fieldEvents;
            }
        }

        [XFAXMLElement("validate")]
        private Validate validation;
        /// <summary>
        /// Returns the child element, validate
        /// </summary>
        public Validate Validation
        {
            get
            {
                return validation;
            }
        }

        /// <summary>
        /// The getter returns only Fields, so events, connects and setProperty entries never appear
        /// in Children. The setter passes its value to the base, but the getter does not read it
        /// back.
        /// </summary>
        public override IReadOnlyList<DOMElement> Children
        {
            get
            {
                return Fields;
            }
            protected set
            {
                base.Children = value;
            }
        }
        #endregion

        [XFAXMLChild("connect")]
        private Children<Connect> connects = new Children<Connect>();
        /// <summary>
        /// Returns the child element, connect
        /// </summary>
        public Children<Connect> Connects
        {
            get
            {
                return connects;
            }
        }

        [XFAXMLChild("setProperty")]
        private Children<SetProperty> setProperties = new Children<SetProperty>();
        public Children<SetProperty> SetProperties
        {
            get
            {
                return setProperties;
            }
        }

        #region IBindable Members

        BindMatch IBindable.Match
        {
            get
            {
                // Without a bind element, the match defaults to once.
                if ( Bind == null )
                {
                    return BindMatch.once;
                }
                return Bind.Match;
            }
        }
        #endregion

        #region ITestable Members

        // INT and SCRIPT Test
        Validate INullContentTestable.ValidationRule
        { 
            // Both testable interfaces share the same validate element.
            get{ return Validation; }
        }

        Validate IScriptTestable.ValidationRule
        {
            get { return Validation; }
        }
        #endregion

        #region IValidatable Members

        string INullContentTestable.Message
        {
            get
            {
                // The message is keyed by "nullTest" and named by DecoratedCaption, while the
                // script-test message uses "scriptTest".
                return Validation.ValidationErrorMessage( "nullTest", DecoratedCaption );
            }
        }

        string IScriptTestable.Message
        {
            get
            {
                return Validation.ValidationErrorMessage( "scriptTest", DecoratedCaption );
            }
        }
        #endregion

        #region ICalculable Members

        Calculate ICalculable.Calculation
        {
            // Always null through this interface, even when a calculate element is present.
            get { return null; }
        }
        #endregion

        CData IBindable.Ref
        {
            get
            {
                // Without a bind element, the ref is an empty string.
                if ( Bind == null )
                {
                    return String.Empty;
                }
                return Bind.Ref;
            }
        }

        bool IBindable.MatchesBindingDataType( XFAData data )
        {
            // Only a leaf data value can bind to an exclusion group, and a data group never does.
            return data is DataValue;
        }
    }
}
