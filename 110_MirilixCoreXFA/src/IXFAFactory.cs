/*
 * Declares a factory that builds an IXFAForm from named stream texts, lists the stream titles it
 * knows, and turns raw SOM text into an ISOMExpression.
 */
using System.Collections.Generic;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.PDFXFAFactory;
using Mirilix.Core.XFA.SOM;
using System;

namespace Mirilix.Core.XFA
{
    public interface IXFAFactory
    {
        /// <summary>
        /// Stream contents arrive keyed by name in a Dictionary, so each name appears at most once.
        /// The call also takes PDF and rich-text helpers, a dynamic flag, a script delegate
        /// returning XFAScriptRetVal, an application-function handler and a file name.
        /// </summary>
        IXFAForm CreateXFAForm(
              Dictionary<string, string> pStreams
            , IPDFXFAFactory pPDFxfaFactory
            , IXFARichTextMetrics pRichTextMetrics
            , bool pIsDynamicXFA
            , XFAJavaScript_EventHandler pJSHandler
            , EventHandler<InvokeApplicationFunctionEventArgs> pInvokeApplicationFunctionActionHandler
            , string pFileName);

        /// <summary>
        /// Exposed as IReadOnlyCollection, so callers can count and enumerate the titles but have
        /// no add or remove through this type.
        /// </summary>
        IReadOnlyCollection<string> DOMStreamTitles { get; }

        ISOMExpression CreateSOMExpression(string rawExpressionText);
    }
}
