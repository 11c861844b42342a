/*
 * Models the XFA ui element, which holds an optional child element for each kind of form widget
 * and derives a FieldType from whichever one is present. FieldType tests the children in a fixed
 * order and returns for the first non-null one, and FieldTypeForPC builds a short code from that
 * result. The IUI members here expose seven of the widget children as their interfaces.
 */
using System;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("ui")]
    class Ui : UserInterfaceElement, IUI
    {
        /// <summary>
        /// None of the widget fields has an initializer, so each is null until set, and FieldType
        /// treats null as absent.
        /// </summary>
        [XFAXMLElement("picture")]
        private Picture picture;

        public Picture Picture
        {
            get
            {
                return picture;
            }
        }
        [XFAXMLElement("barcode")]
        private Barcode barcode;

        public Barcode Barcode
        {
            get
            {
                return barcode;
            }
        }
        [XFAXMLElement("button")]
        private Button button;

        public Button Button
        {
            get
            {
                return button;
            }
        }
        [XFAXMLElement("checkButton")]
        private CheckButton checkButton;

        public CheckButton CheckButton
        {
            get
            {
                return checkButton;
            }
        }

        [XFAXMLElement("choiceList")]
        private ChoiceList choiceList;

        public ChoiceList ChoiceList
        {
            get
            {
                return choiceList;
            }
        }

        [XFAXMLElement("dateTimeEdit")]
        private DateTimeEdit dateTimeEdit;

        public DateTimeEdit DateTimeEdit
        {
            get
            {
                return dateTimeEdit;
            }
        }

        /// <summary>
        /// The element name here is "defaultUi". The loader only maps a child with exactly that
        /// name.
        /// </summary>
        [XFAXMLElement("defaultUi")]
        private DefaultUi defaultUi;

        public DefaultUi DefaultUi
        {
            get
            {
                return defaultUi;
            }
        }
        [XFAXMLElement("imageEdit")]
        private ImageEdit imageEdit;

        public ImageEdit ImageEdit
        {
            get
            {
                return imageEdit;
            }
        }
        [XFAXMLElement("numericEdit")]
        private NumericEdit numericEdit;

        public NumericEdit NumericEdit
        {
            get
            {
                return numericEdit;
            }
        }
        [XFAXMLElement("passwordEdit")]
        private PasswordEdit passwordEdit;

        public PasswordEdit PasswordEdit
        {
            get
            {
                return passwordEdit;
            }
        }
        [XFAXMLElement("signature")]
        private Signature signature;

        public Signature Signature
        {
            get
            {
                return signature;
            }
        }
        [XFAXMLElement("textEdit")]
        private TextEdit textEdit;

        public TextEdit TextEdit
        {
            get
            {
                return textEdit;
            }
        }

        public Ui( TemplateElement parent )
            : base( parent )
        {
        }
        public Ui()
            : this( null )
        {
        }

        /// <summary>
        /// The order of the checks is the priority. A ui holding both a button and a textEdit
        /// reports Pushbutton, because Button is tested first.
        /// </summary>
        public FieldType FieldType
        {
            get
            {
                if( Button != null )
                {
                    return FieldType.Pushbutton;
                }
                else if( CheckButton != null )
                {
                    return FieldType.Checkbox;
                }
                else if( ChoiceList != null )
                {
                    // An open setting of always or multiSelect gives a Listbox, and any other
                    // setting gives a Combobox.
                    if( ChoiceList.Open == Open.always || ChoiceList.Open == Open.multiSelect )
                    {
                        return FieldType.Listbox;
                    }
                    else
                    {
                        return FieldType.Combobox;
                    }
                }
                else if( DateTimeEdit != null)
                {
                    return FieldType.DateTimeEdit ;
                }
                else if(ImageEdit != null)
                {
                    return FieldType.ImageEdit;
                }
                else if( NumericEdit != null )
                {
                    return FieldType.Numeric;
                }
                else if( PasswordEdit != null )
                {
                    // Password entry reports the same Text type as textEdit.
                    return FieldType.Text;
                }
                else if( Signature != null )
                {
                    return FieldType.Signature;
                }
                else if( TextEdit != null )
                {
                    return FieldType.Text;
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Reads FieldType up to twice, running the whole chain each time. Text maps to "text",
        /// Numeric maps to "num" and every other type maps to an empty string, while any exception
        /// from FieldType passes through.
        /// </summary>
        public string FieldTypeForPC
        {
            get
            {
                if( FieldType == FieldType.Text )
                {
                    return "text";
                }
                else if( FieldType == FieldType.Numeric )
                {
                    return "num";
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #region IUI explicit implementations

        /// <summary>
        /// Each member returns the field as it is, so a missing child comes back as null.
        /// </summary>
        ITextEdit IUI.TextEdit
        {
            get { return this.TextEdit; }
        }

        IChoiceList IUI.ChoiceList
        {
            get { return this.ChoiceList; }
        }

        ISignature IUI.Signature
        {
            get { return this.Signature; }
        }

        ICheckButton IUI.CheckButton
        {
            get { return this.CheckButton; }
        }

        IDateTimeEdit IUI.DateTimeEdit
        {
            get { return this.DateTimeEdit; }
        }

        INumericEdit IUI.NumericEdit
        {
            get { return this.NumericEdit; }
        }

        IButton IUI.Button
        {
            get { return this.Button; }
        }
        #endregion
    }
}
