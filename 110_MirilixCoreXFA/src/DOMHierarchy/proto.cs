/*
 * Represents a proto element that can hold any of the XFA element types listed in its children
 * table. It has no attributes or scripting of its own: the constructors pass straight to the base
 * node, and the class supplies only its element name, the child-type table and a transparency
 * rule.
 */
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class Proto : XFANode
    {
        #region Overrides
             public override string className
            {
                get
                {
                    return "proto";
                }
            }
        #endregion
        #region Constructor
            public Proto() : base()
            {
                
            }

            /// <summary>
            /// Proto has no attribute fields, so unlike its siblings it makes no ApplyXAttributes
            /// call.
            /// </summary>
            public Proto(XElement pElem) : base(pElem)
            {
                
            }

            public Proto(Proto pTemplate) : base(pTemplate)
            {
                
            }

            /// <summary>
            /// The template constructor copies nothing beyond what the base constructor copies.
            /// </summary>
            public override XFANode Clone()
            {
                return new Proto(this);
            }
            #endregion
        #region Properties
        /// <summary>
        /// Maps each child element name to the node type built for it. Several names differ from
        /// their class: boolean, date, dateTime, decimal, float, image and time map to XFA-prefixed
        /// classes, exclGroup maps to ExclusionGroup, and subform and subformSet map to SubForm and
        /// SubFormSet. Adding a key that is already present makes the static initializer throw when
        /// the type is first used.
        /// </summary>
        static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type> {
            {"appearanceFilter",typeof(DOMHierarchy.AppearanceFilter) },
            {"arc",typeof(DOMHierarchy.Arc) },
            {"area",typeof(DOMHierarchy.Area) },
            {"assist",typeof(DOMHierarchy.Assist) },
            {"barcode",typeof(DOMHierarchy.Barcode) },
            {"bindItems",typeof(DOMHierarchy.BindItems) },
            {"bookend",typeof(DOMHierarchy.Bookend) },
            {"boolean",typeof(DOMHierarchy.XFABoolean) },
            {"border",typeof(DOMHierarchy.Border) },
            {"break",typeof(DOMHierarchy.Break) },
            {"breakAfter",typeof(DOMHierarchy.BreakAfter) },
            {"breakBefore",typeof(DOMHierarchy.BreakBefore) },
            {"button",typeof(DOMHierarchy.Button) },
            {"calculate",typeof(DOMHierarchy.Calculate) },
            {"caption",typeof(DOMHierarchy.Caption) },
            {"certificate",typeof(DOMHierarchy.Certificate) },
            {"certificates",typeof(DOMHierarchy.Certificates) },
            {"checkButton",typeof(DOMHierarchy.CheckButton) },
            {"choiceList",typeof(DOMHierarchy.ChoiceList) },
            {"color",typeof(DOMHierarchy.Color) },
            {"comb",typeof(DOMHierarchy.Comb) },
            {"connect",typeof(DOMHierarchy.Connect) },
            {"contentArea",typeof(DOMHierarchy.ContentArea) },
            {"corner",typeof(DOMHierarchy.Corner) },
            {"date",typeof(DOMHierarchy.XFADate) },
            {"dateTime",typeof(DOMHierarchy.XFADateTime) },
            {"dateTimeEdit",typeof(DOMHierarchy.DateTimeEdit) },
            {"decimal",typeof(DOMHierarchy.XFADecimal) },
            {"defaultUi",typeof(DOMHierarchy.DefaultUi) },
            {"desc",typeof(DOMHierarchy.Desc) },
            {"digestMethod",typeof(DOMHierarchy.DigestMethod) },
            {"digestMethods",typeof(DOMHierarchy.DigestMethods) },
            {"draw",typeof(DOMHierarchy.Draw) },
            {"edge",typeof(DOMHierarchy.Edge) },
            {"encoding",typeof(DOMHierarchy.Encoding) },
            {"encodings",typeof(DOMHierarchy.Encodings) },
            {"encrypt",typeof(DOMHierarchy.Encrypt) },
            {"encryptData",typeof(DOMHierarchy.EncryptData) },
            {"encryption",typeof(DOMHierarchy.Encryption) },
            {"encryptionMethod",typeof(DOMHierarchy.EncryptionMethod) },
            {"encryptionMethods",typeof(DOMHierarchy.EncryptionMethods) },
            {"event",typeof(DOMHierarchy.Event) },
            {"exData",typeof(DOMHierarchy.ExData) },
            {"exObject",typeof(DOMHierarchy.ExObject) },
            {"exclGroup",typeof(DOMHierarchy.ExclusionGroup) },
            {"execute",typeof(DOMHierarchy.Execute) },
            {"extras",typeof(DOMHierarchy.Extras) },
            {"field",typeof(DOMHierarchy.Field) },
            {"fill",typeof(DOMHierarchy.Fill) },
            {"filter",typeof(DOMHierarchy.Filter) },
            {"float",typeof(DOMHierarchy.XFAFloat) },
            {"font",typeof(DOMHierarchy.Font) },
            {"format",typeof(DOMHierarchy.Format) },
            {"handler",typeof(DOMHierarchy.Handler) },
            {"hyphenation",typeof(DOMHierarchy.Hyphenation) },
            {"image",typeof(DOMHierarchy.XFAImage) },
            {"imageEdit",typeof(DOMHierarchy.ImageEdit) },
            {"integer",typeof(DOMHierarchy.Integer) },
            {"issuers",typeof(DOMHierarchy.Issuers) },
            {"items",typeof(DOMHierarchy.Items) },
            {"keep",typeof(DOMHierarchy.Keep) },
            {"keyUsage",typeof(DOMHierarchy.KeyUsage) },
            {"line",typeof(DOMHierarchy.Line) },
            {"linear",typeof(DOMHierarchy.Linear) },
            {"lockDocument",typeof(DOMHierarchy.LockDocument) },
            {"manifest",typeof(DOMHierarchy.Manifest) },
            {"margin",typeof(DOMHierarchy.Margin) },
            {"mdp",typeof(DOMHierarchy.Mdp) },
            {"medium",typeof(DOMHierarchy.Medium) },
            {"message",typeof(DOMHierarchy.Message) },
            {"numericEdit",typeof(DOMHierarchy.NumericEdit) },
            {"occur",typeof(DOMHierarchy.Occur) },
            {"oid",typeof(DOMHierarchy.Oid) },
            {"oids",typeof(DOMHierarchy.Oids) },
            {"overflow",typeof(DOMHierarchy.Overflow) },
            {"pageArea",typeof(DOMHierarchy.PageArea) },
            {"pageSet",typeof(DOMHierarchy.PageSet) },
            {"para",typeof(DOMHierarchy.Para) },
            {"passwordEdit",typeof(DOMHierarchy.PasswordEdit) },
            {"pattern",typeof(DOMHierarchy.Pattern) },
            {"picture",typeof(DOMHierarchy.Picture) },
            {"radial",typeof(DOMHierarchy.Radial) },
            {"reasons",typeof(DOMHierarchy.Reasons) },
            {"rectangle",typeof(DOMHierarchy.Rectangle) },
            {"ref",typeof(DOMHierarchy.Ref) },
            {"script",typeof(DOMHierarchy.Script) },
            {"setProperty",typeof(DOMHierarchy.SetProperty) },
            {"signData",typeof(DOMHierarchy.SignData) },
            {"signature",typeof(DOMHierarchy.Signature) },
            {"signing",typeof(DOMHierarchy.Signing) },
            {"solid",typeof(DOMHierarchy.Solid) },
            {"speak",typeof(DOMHierarchy.Speak) },
            {"stipple",typeof(DOMHierarchy.Stipple) },
            {"subform",typeof(DOMHierarchy.SubForm) },
            {"subformSet",typeof(DOMHierarchy.SubFormSet) },
            {"subjectDN",typeof(DOMHierarchy.SubjectDN) },
            {"subjectDNs",typeof(DOMHierarchy.SubjectDNs) },
            {"submit",typeof(DOMHierarchy.Submit) },
            {"text",typeof(DOMHierarchy.Text) },
            {"textEdit",typeof(DOMHierarchy.TextEdit) },
            {"time",typeof(DOMHierarchy.XFATime) },
            {"timeStamp",typeof(DOMHierarchy.TimeStamp) },
            {"toolTip",typeof(DOMHierarchy.ToolTip) },
            {"traversal",typeof(DOMHierarchy.Traversal) },
            {"traverse",typeof(DOMHierarchy.Traverse) },
            {"ui",typeof(DOMHierarchy.Ui) },
            {"validate",typeof(DOMHierarchy.Validate) },
            {"value",typeof(DOMHierarchy.Value) },
            {"variables",typeof(DOMHierarchy.Variables) },
            {"instanceManager",typeof(DOMHierarchy.InstanceManager) },

        };
            /// <summary>
            /// Unlike the child-property tables in the other classes, this table is exposed through
            /// ChildrenClassTypes. Every Proto returns the same static instance.
            /// </summary>
            public override IReadOnlyDictionary<string, Type> ChildrenClassTypes 
            {
                get
                {
                    return _childrenClassKeys;
                }
            }

            /// <summary>
            /// An unnamed proto (null or empty _name) reports transparent, while one named "p1"
            /// does not.
            /// </summary>
            public override bool IsTransparent
            {
                get
                {
                    if (string.IsNullOrEmpty(this._name))
                        return true;
                    return false;
                }
            }
        #endregion
    }
}
