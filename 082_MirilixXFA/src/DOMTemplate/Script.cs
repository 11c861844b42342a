/*
 * Script automation element that holds contentType, runAt and binding properties along with the
 * body text. It tells JavaScript apart from other content and parses non-JavaScript bodies as
 * FormCalc on demand, caching the parse result. It also exposes its name through INameable,
 * treating an unnamed script as transparent.
 */
using System;
using Mirilix.XFA.Common;
using Mirilix.FormCalc;
using Mirilix.FormCalc.AST;

namespace Mirilix.XFA.DOMTemplate
{
    [Mirilix.XFA.Common.DOMXFAName("script")]
    internal class Script : Automation, Mirilix.XFA.Interfaces.IScript, Mirilix.XFA.Interfaces.INameable
    {
        public Script() : base((Container)null)
        {}

        [Mirilix.XFA.DOMAbstractFactory.XFAXMLProperty("contentType")]
        private CData contentType;
        public CData ContentType 
        {
            get { return contentType; }
        }

        [Mirilix.XFA.DOMAbstractFactory.XFAXMLProperty("runAt")]
        private Runat runat;
        public Runat Runat 
        {
            get { return runat; }
        }

        /// <summary>
        /// binding holds the text "0" until a value is assigned.
        /// </summary>
        [Mirilix.XFA.DOMAbstractFactory.XFAXMLProperty("binding")]
        private CData binding = (CData)"0";
        public CData Binding
        {
            get { return binding; }
        }

        public CData Content
        {
            get { return content; }
        }

        public Boolean IsJavaScript 
        {
            get
            {
                // A null or blank contentType counts as not JavaScript, so such scripts go to the
                // FormCalc parser. Example: "  application/x-javascript\n" trims to a match and
                // returns true.
                if (String.IsNullOrWhiteSpace((string)ContentType))
                    return false;
                return ContentType.ToString().Trim().Trim('\n') == "application/x-javascript";
            }
        }

        private formCalculation FormCalcCST = null;
        public formCalculation FormCalcParsedSyntaxTree
        {
            get 
            {
                // Only a non-null parse result is reused; JavaScript scripts return null on every
                // call and nothing is cached for them.
                if (FormCalcCST != null)
                    return FormCalcCST;

                if (this.IsJavaScript)
                    return null;

                FormCalcParser parser = new FormCalcParser();
                FormCalcCST = parser.ParseFormCalc(this.Content.ToString());
                return FormCalcCST;
            }
        }

        string Interfaces.INameable.Name
        {
            get { return (string)this.Name; }
        }

        bool Interfaces.INameable.IsTransparent
        {
            get { return String.IsNullOrWhiteSpace((string)this.Name); }
        }
    }
}
