/*
 * Models the ui element, which holds the widget a form field uses. Each typed getter fetches a
 * child by its element name through GetNode. OneOfChild and FieldType both scan those getters in a
 * fixed order and stop at the first child present, so when several widgets exist, the earlier
 * entry in that order wins. FieldTypeForPC then narrows FieldType to the two short codes it knows.
 * The XElement constructor runs the base constructor and then ApplyXAttributes, which reads
 * nothing here; the copy constructor used by Clone copies only what the base copy constructor
 * copies.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;


namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Ui : Mirilix.Core.XFA.DOMRoots.XFANode
    {
        /// <summary>
        /// Maps each property child element name to the node type built for it, and is returned
        /// through ChildPropertyClassTypes. The table is static, so every Ui instance shares it.
        /// </summary>
        static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "extras",     typeof (Extras)     },
            { "picture",    typeof (Picture)    },
            { "button",     typeof (Button)     },
            { "checkButton",typeof (CheckButton)},
            { "choiceList", typeof (ChoiceList) },
            { "dateTimeEdit",typeof(DateTimeEdit) },
            { "imageEdit",  typeof (ImageEdit)  },
            { "numericEdit",typeof (NumericEdit)},
            { "passwordEdit",typeof(PasswordEdit)},
            { "signature",  typeof (Signature)  },
            { "textEdit",   typeof (TextEdit)   }
        };

        public override string className
        {
            get { return "ui"; }
        }

        public Ui() { }

        public Ui(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public Ui(Ui pTemplate) : base(pTemplate) { }

        public override XFANode Clone()
        {
            return new Ui(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
        }

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public Extras Extras
        {
            get { return (Extras)GetNode("extras"); }
        }

        public Picture Picture
        {
            get { return (Picture)GetNode("picture"); }
        }

        public Barcode Barcode
        {
            get { return (Barcode)GetNode("barcode"); }
        }

        public Button Button
        {
            get { return (Button)GetNode("button"); }
        }

        public CheckButton CheckButton
        {
            get { return (CheckButton)GetNode("checkButton"); }
        }

        public ChoiceList ChoiceList
        {
            get { return (ChoiceList)GetNode("choiceList"); }
        }

        public DateTimeEdit DateTimeEdit
        {
            get { return (DateTimeEdit)GetNode("dateTimeEdit"); }
        }

        public DefaultUi DefaultUi
        {
            get { return (DefaultUi)GetNode("defaultUi"); }
        }

        public ExObject ExObject
        {
            get { return (ExObject)GetNode("exObject"); }
        }

        public ImageEdit ImageEdit
        {
            get { return (ImageEdit)GetNode("imageEdit"); }
        }

        public NumericEdit NumericEdit
        {
            get { return (NumericEdit)GetNode("numericEdit"); }
        }

        public PasswordEdit PasswordEdit
        {
            get { return (PasswordEdit)GetNode("passwordEdit"); }
        }

        public Signature Signature
        {
            get { return (Signature)GetNode("signature"); }
        }

        public TextEdit TextEdit
        {
            get { return (TextEdit)GetNode("textEdit"); }
        }

        /// <summary>
        /// Returns the first widget present, in the order barcode, button, checkButton, choiceList,
        /// dateTimeEdit, defaultUi, exObject, imageEdit, numericEdit, passwordEdit, signature,
        /// textEdit, or null when none is present. A widget that is found is fetched twice, once by
        /// the null check and once by the return.
        /// </summary>
        public override XFANode OneOfChild
        {
            get
            {
                if (Barcode != null)
                    return Barcode;
                if (Button != null)
                    return Button;
                if (CheckButton != null)
                    return CheckButton;
                if (ChoiceList != null)
                    return ChoiceList;
                if (DateTimeEdit != null)
                    return DateTimeEdit;
                if (DefaultUi != null)
                    return DefaultUi;
                if (ExObject != null)
                    return ExObject;
                if (ImageEdit != null)
                    return ImageEdit;
                if (NumericEdit != null)
                    return NumericEdit;
                if (PasswordEdit != null)
                    return PasswordEdit;
                if (Signature != null)
                    return Signature;
                if (TextEdit != null)
                    return TextEdit;
                return null;
            }
        }

        /// <summary>
        /// Uses the same first-present order as OneOfChild. Barcode and exObject give None, and a
        /// ui holding only defaultUi, or no widget at all, falls through to None at the end.
        /// </summary>
        public FieldType FieldType
        {
            get
            {
                if (Barcode != null)
                    return FieldType.None;
                if (Button != null)
                    return FieldType.Pushbutton;
                if (CheckButton != null)
                    return FieldType.Checkbox;
                if (ChoiceList != null)
                {
                    // A choiceList whose open is always or multiSelect reports Listbox; any other
                    // open value reports Combobox.
                    return (ChoiceList.open == Open.always || ChoiceList.open == Open.multiSelect) ? FieldType.Listbox : FieldType.Combobox;
                }
                if (DateTimeEdit != null)
                    return FieldType.DateTimeEdit;
                if (ExObject != null)
                    return FieldType.None;
                if (ImageEdit != null)
                    return FieldType.ImageEdit;
                if (NumericEdit != null)
                    return FieldType.Numeric;
                if (PasswordEdit != null)
                    return FieldType.Password;
                if (Signature != null)
                    return FieldType.Signature;
                if (TextEdit != null)
                    return FieldType.Text;
                return FieldType.None;
            }
        }

        /// <summary>
        /// Gives "text" for Text fields, "num" for Numeric fields and an empty string for every
        /// other type. Each comparison reads FieldType again, which reruns its whole scan.
        /// </summary>
        public string FieldTypeForPC
        {
            get
            {
                if(FieldType == FieldType.Text)
                    return "text";
                if(FieldType == FieldType.Numeric)
                    return "num";
                return string.Empty;
            }
        }
    }
}
