/*
 * Holds an XFA script element: its binding, content type, runAt setting and text body, parsed from
 * XML or copied from a template. On first request the body is parsed into a FormCalc syntax tree,
 * unless the content type marks it as JavaScript. The tree is cached in FormCalcCST until a script
 * sets value or contentType. Serialization omits attributes that match the template, or that match
 * the built-in defaults when there is no template, and falls back to the template's body when the
 * local one is empty. Scripting covers binding, contentType, runAt, stateless and value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.FormCalc;
using static Mirilix.FormCalc.AST; // AST is a static class (its node types are nested in it)
using Mirilix.Core.XFA.Common;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Script : XFANode
    {
        /// <summary>
        /// These defaults are the values SerializeRecur omits when there is no template.
        /// </summary>
        public string binding = "XFA";
        public string contentType = "application/x-formcalc";
        public Runat runAt;
        /// <summary>
        /// Text body; it stays null when the source element had IsEmpty true.
        /// </summary>
        string pcdata;
        public override string className { get => "script"; }

        public Script () : base () { }

        public Script ( XElement pElem ) : base ( pElem ) { ApplyXAttributes ( pElem ); }

        /// <summary>
        /// The cached syntax tree is not copied, so a clone parses its body on its own first
        /// request.
        /// </summary>
        public Script ( Script pTemplate ) : base ( pTemplate )
        {
            binding = pTemplate.binding;
            contentType = pTemplate.contentType;
            runAt = pTemplate.runAt;
            pcdata = pTemplate.PCData;
        }

        public override XFANode Clone () { return new Script ( this ); }

        public override void ApplyXAttributes ( XElement pElem )
        {
            XAttribute attr;

            // An unrecognised runAt value makes Enum.TryParse set runAt to the enum default.
            if ( ( attr = pElem.Attribute ( "runAt" ) ) != null ){ Enum.TryParse ( attr.Value, out runAt ); }
            if ( ( attr = pElem.Attribute ( "contentType" ) ) != null ){ contentType = attr.Value; }
            if ( ( attr = pElem.Attribute ( "binding" ) ) != null ){ binding = attr.Value; }
            // XElement.Value joins the text of all descendants, so any markup inside the body is
            // flattened into one string.
            if ( !pElem.IsEmpty ) { pcdata = pElem.Value; }
        }

        public string PCData
        {
            get { return pcdata; }
        }

        public override bool IsTransparent
        {
            get
            {
                // The script counts as transparent only when it has no name; _name comes from the
                // base class.
                if ( string.IsNullOrEmpty ( _name ) ) { return true; }
                else { return false; }
            }
        }

        public override bool IsVariable
        {
            get
            {
                // The script counts as a variable only when its direct parent is a variables node.
                if ( parent != null && parent.className == "variables" ) { return true; }
                else { return false; }
            }
        }

        public bool IsJavaScript
        {
            get
            {
                if ( string.IsNullOrWhiteSpace ( contentType ) ) return false;

                // The match is exact and case-sensitive after trimming. For example, "
                // application/x-javascript\n" counts as JavaScript, but "application/javascript"
                // does not and is treated as FormCalc.
                return contentType.ToString ().Trim ().Trim ( '\n' ) == "application/x-javascript";
            }
        }

        formCalculation FormCalcCST = null;
        public formCalculation FormCalcParsedSyntaxTree
        {
            get
            {
                // The cache is cleared when "value" or contentType is set later, so a change to
                // the body is parsed afresh.
                if ( FormCalcCST != null ) { return FormCalcCST; }
                else if ( IsJavaScript ) { return null; }
                else
                {
                    // A null result is not cached, so a blank body is checked again on each read.
                    FormCalcParser parser = new FormCalcParser ();

                    if ( !string.IsNullOrWhiteSpace ( PCData ) )
                    {
                        FormCalcCST = parser.ParseFormCalc ( PCData.ToString () );
                        return FormCalcCST;
                    }

                    return null;
                }
            }
        }

        static List<string> _properties =
        new List<string>
        {
            { "binding" },
            { "contentType" },
            { "runAt" },
            { "stateless" },
            { "value" }
        };

        public override XElement SerializeRecur ()
        {
            XElement elem = new XElement ( "script" );

            // Without a template, binding is written only when it is not "XFA" and contentType
            // only when it is not the FormCalc default. With a template, each is written when it
            // differs from the template's value.
            if ( ( TemplateRef == null && binding != "XFA" ) || ( TemplateRef != null && binding != (TemplateRef as Script ).binding ) ) { elem.Add ( new XAttribute ( "binding" , binding.ToString() ) ); }
            if ( ( TemplateRef == null && contentType != "application/x-formcalc" ) || ( TemplateRef != null && contentType != ( TemplateRef as Script ).contentType ) ) { elem.Add ( new XAttribute ( "contentType" , contentType.ToString() ) ); }
            // runAt has no built-in default here, so without a template it is always written.
            if ( TemplateRef == null || ( TemplateRef != null && runAt != (TemplateRef as Script ).runAt ) ) { elem.Add ( new XAttribute ( "runAt" , runAt.GetStringValue() ) ); }
            
            // An empty or null local body falls back to the template's body; for example, a local
            // "" with a template body of "x=1" serializes "x=1".
            if ( !string.IsNullOrEmpty ( pcdata ) ) { elem.Value = pcdata; }
            else if ( TemplateRef != null && ( TemplateRef as Script ).pcdata != null ) { elem.Value =( TemplateRef as Script ).pcdata; }
            
            return SerializeRecur ( elem );
        }

        public override List<string> GetProperties ()
        {
            List<string> list = new List<string> ();
            list.AddRange ( _properties );
            list.AddRange ( base.GetProperties () );
            return list;
        }

        public override bool SetXFAProperty ( string pPropertyName , JSXFAVal pValue )
        {
            try
            {
                switch ( pPropertyName )
                {
                    case "binding":
                    {
                        LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " Set not implemented" );

                        binding = JSArgConvert.ToStr ( pValue.JSValue );

                        return true;
                    }
                    case "contentType":
                    {
                        LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " Set not implemented" );
                        
                        contentType = JSArgConvert.ToStr ( pValue.JSValue );
                        // The cache is cleared because a new content type can switch the body
                        // between FormCalc and JavaScript.
                        FormCalcCST = null;

                        return true;
                    }
                    case "runAt":
                    {
                        LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " Set not implemented" );
                        
                        // A name that matches no Runat member throws, and the catch turns that
                        // into false with runAt unchanged.
                        runAt = (Runat) Enum.Parse ( typeof ( Runat ) , JSArgConvert.ToStr ( pValue.JSValue ) );

                        return true;
                    }
                    case "stateless":
                    {
                        LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " Deprecated: XFA spec pg 1230" );
                        // The name is accepted and ignored; returning true stops the base class
                        // from handling it.
                        return true;
                    }
                    case "value":
                    {
                        // Replaces the body and resets FormCalcCST, so the new body is parsed
                        // on next use.
                        pcdata = JSArgConvert.ToStr ( pValue.JSValue );
                        FormCalcCST = null;
                        return true;
                    }
                    default: break;
                }
            }
            catch ( Exception )
            {
                LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " set Exception thrown" );
                return false;
            }
            return base.SetXFAProperty ( pPropertyName , pValue );
        }
        public override bool IsXFAProperty ( string pPropertyName )
        {
            if ( _properties.Contains ( pPropertyName ) ) { return true; }
            else { return base.IsXFAProperty ( pPropertyName ); }
        }

        public override JSXFAVal GetXFAProperty ( string pPropertyName )
        {
            try
            {
                switch ( pPropertyName )
                {
                    case "binding":
                    {
                        return new JSXFAVal ( jsXFAType.JSString , binding );
                    }
                    case "contentType":
                    {
                        return new JSXFAVal ( jsXFAType.JSString , contentType );
                    }
                    case "runAt":
                    {
                        return new JSXFAVal ( jsXFAType.JSString , runAt.ToString () );
                    }
                    case "stateless":
                    {
                        LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " Deprecated: XFA spec pg 1230" );
                        return new JSXFAVal ( jsXFAType.JSVoid , null );
                    }
                    case "value":
                    {
                        // This can return a null string when the source element had no body.
                        return new JSXFAVal ( jsXFAType.JSString , pcdata );
                    }
                    default: return base.GetXFAProperty ( pPropertyName );
                }
            }
            catch ( Exception )
            {
                LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " get Exception thrown" );
                return new JSXFAVal ( jsXFAType.JSVoid , null );
            }
        }
    }
}
