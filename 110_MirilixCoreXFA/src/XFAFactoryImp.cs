/*
 * Supplies the concrete factory, which constructs XFAForm and SOMExpression objects directly from
 * the arguments it receives.
 */
using System.Collections.Generic;

using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMFactory;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.PDFXFAFactory;
using Mirilix.Core.XFA.SOM;
using System;
using Mirilix.Core.XFA.Common;

namespace Mirilix.Core.XFA
{
    public class XFAFactoryImp : XFAFactory
    {
        public override IXFAForm CreateXFAForm(Dictionary<string, string> pStreams, IPDFXFAFactory pPDFxfaFactory, IXFARichTextMetrics pRichTextMetrics, bool pIsDynamicXFA, XFAJavaScript_EventHandler pJSHandler, EventHandler<InvokeApplicationFunctionEventArgs> pInvokeApplicationFunctionActionHandler, string pFileName)
        {
            // The check runs before XFAForm is built, so callers get ArgumentNullException here
            // rather than the ArgumentException that XFAForm itself raises.
            if (pStreams == null)
                throw new ArgumentNullException("streams");

            return new XFAForm(pStreams, pPDFxfaFactory, pRichTextMetrics, pIsDynamicXFA, pJSHandler, pInvokeApplicationFunctionActionHandler, pFileName);
        }

        public override ISOMExpression CreateSOMExpression(string rawExpressionText)
        {
            // rawExpressionText is passed through unchanged, including when it is null.
            return new SOMExpression(rawExpressionText);
        }
    }
}
