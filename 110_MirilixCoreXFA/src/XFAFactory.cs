/*
 * Declares the abstract factory that clients use to create an XFA form from named XML streams and
 * to build SOM expressions. The string constants are the stream-dictionary keys the form
 * constructor looks for, and DOMStreamTitles lists them. The static Factory property holds
 * whichever implementation the host assigns.
 */
using System.Collections.Generic;

using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.PDFXFAFactory;
using System;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA
{
    public abstract class XFAFactory : IXFAFactory
    {
        /// <summary>
        /// It stays null until the host assigns an implementation such as XFAFactoryImp.
        /// </summary>
        public static IXFAFactory Factory { get; set; }

        /// <summary>
        /// Each access builds a new list, so a caller can keep or enumerate it without sharing
        /// state with other callers.
        /// </summary>
        public IReadOnlyCollection<string> DOMStreamTitles => new List<string>() { DomTitleTemplate, DomTitleConfig, DomTitleDataset, DomTitleSourceSet, DomTitleLocaleSet, DomTitlePreamble, DomTitleXmpmeta, DomTitleXfdf, DomTitlePostamble, DomTitleForm };

        public const string DomTitleTemplate = "template";
        public const string DomTitleConfig = "config";
        public const string DomTitleDataset = "datasets";
        public const string DomTitleSourceSet = "sourceSet";
        public const string DomTitleLocaleSet = "localeSet";
        public const string DomTitlePreamble = "preamble";
        public const string DomTitleXmpmeta = "xmpmeta";
        public const string DomTitleXfdf = "xfdf";
        public const string DomTitlePostamble = "postamble";
        public const string DomTitleForm = "form";

        public abstract IXFAForm CreateXFAForm(Dictionary<string, string> pStreams, IPDFXFAFactory pPDFxfaFactory, IXFARichTextMetrics pRichTextMetrics, bool pIsDynamicXFA, Common.XFAJavaScript_EventHandler pJSHandler, EventHandler<Common.InvokeApplicationFunctionEventArgs> pInvokeApplicationFunctionActionHandler, string pFileName);
        public abstract ISOMExpression CreateSOMExpression(string rawExpressionText);
    }
}
