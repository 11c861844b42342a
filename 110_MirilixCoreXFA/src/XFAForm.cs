/*
 * Builds an XFA form from a dictionary of named XML streams and drives its lifecycle. The
 * constructor creates the root and its template, config, datasets, source-set, locale-set and form
 * DOMs in a fixed order. Initialize then runs scripting and calculation start-up, builds the
 * layout and fires the ready events. After that the class answers SOM lookups, maps Acro field
 * names to form content, serializes the form and data, and, for dynamic forms, relays layout
 * changes through InvokeAcroFieldRebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMConfig;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMFactory;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.PDFXFAFactory;
using Mirilix.Core.XFA.SOM;
using Mirilix.Core.XFA.XFASerialization;

namespace Mirilix.Core.XFA
{
    public class XFAForm : IXFAForm
    {
        private bool _isDynamic;
        private IXFARichTextMetrics _richTextMetricsHelper;
        private DataLoader _dataLoader;

        public XFAForm(Dictionary<string, string> dictDOMStreams, IPDFXFAFactory pdfxfaFactory, IXFARichTextMetrics pRichTextMetrics, bool pIsDynamicXFA, XFAJavaScript_EventHandler pJSHandler, EventHandler<InvokeApplicationFunctionEventArgs> pInvokeApplicationFunctionActionHandler, string pFileName)
        {
            _isDynamic = pIsDynamicXFA;
            _richTextMetricsHelper = pRichTextMetrics;

            if (dictDOMStreams == null)
                throw new ArgumentException("DictDOMStreams");

            XFARoot = new XFARoot(pFileName);

            if (dictDOMStreams.ContainsKey(XFAFactory.DomTitleTemplate))
            {
                // A template stream that is present but yields no Template aborts construction; a
                // missing template key is allowed.
                XFADOMFactory.CreateTemplateDOM(XFARoot, dictDOMStreams[XFAFactory.DomTitleTemplate]);
                if (XFARoot.Template == null)
                    throw new ArgumentException();
            }

            if (dictDOMStreams.ContainsKey(XFAFactory.DomTitleConfig))
                XFADOMFactory.CreateConfigDOM(XFARoot, dictDOMStreams[XFAFactory.DomTitleConfig]);

            // adjustData defaults to true and is overridden only by the first adjustData node
            // under the config's present.common.data path. It must be read before the form DOM is
            // created, because CreateFormDOM receives it.
            bool adjustData = true;
            if (XFARoot.Config != null)
            {
                var adjustDataNodes = XFARoot[new SOMExpression("xfa.config.present.common.data.adjustData")];
                if (adjustDataNodes.Count() > 0)
                    adjustData = (adjustDataNodes.First() as AdjustData).Content;
            }

            _dataLoader = new DataLoader(XFARoot.Config);

            // The datasets DOM is always created; an empty string is passed when no datasets
            // stream is supplied.
            if (dictDOMStreams.ContainsKey(XFAFactory.DomTitleDataset))
                XFADOMFactory.CreateDatasetsDOM(XFARoot, _dataLoader, dictDOMStreams[XFAFactory.DomTitleDataset]);
            else
                XFADOMFactory.CreateDatasetsDOM(XFARoot, _dataLoader, string.Empty);

            if (dictDOMStreams.ContainsKey(XFAFactory.DomTitleSourceSet))
                XFADOMFactory.CreateSourceSetDOM(XFARoot, dictDOMStreams[XFAFactory.DomTitleSourceSet]);

            if (dictDOMStreams.ContainsKey(XFAFactory.DomTitleLocaleSet))
                XFADOMFactory.CreateLocaleSetDOM(XFARoot, dictDOMStreams[XFAFactory.DomTitleLocaleSet]);

            string formStream = string.Empty;
            if (dictDOMStreams.ContainsKey(XFAFactory.DomTitleForm))
                formStream = dictDOMStreams[XFAFactory.DomTitleForm];

            // The form DOM is always created as well, from an empty string when no form stream
            // exists.
            XFADOMFactory.CreateFormDOM(XFARoot, pIsDynamicXFA, formStream, adjustData);

            // Handlers are attached only after CreateFormDOM, so requests raised while the form
            // DOM is being built do not reach them.
            XFARoot.Form.InvokeJS += pJSHandler;
            XFARoot.Form.InvokeApplicationFunction += pInvokeApplicationFunctionActionHandler;
        }

        public event EventHandler<LayoutChangedEventArgs> InvokeAcroFieldRebuild;

        public IEnumerable<IXFANamedScript> NamedScripts { get; private set; }

        /// <summary>
        /// Start-up runs in two phases. First, scripting, initialization events, calculations and
        /// the ready events run with no layout. Then the layout is built, and scripting events and
        /// calculations are set up again so that they run against it.
        /// </summary>
        public void Initialize()
        {
            XFARoot.Form.LoadGlobalJSVariables();
            XFARoot.Form.InitializeScriptingEvents();
            XFARoot.Form.TriggerInitializationEvents();
            XFARoot.Form.InitializeCalcVal();
            XFARoot.Form.InvokeEvent(EventActivity.ready);
            XFARoot.Host.InvokeEvent(EventActivity.docReady);

            try
            {
                LayoutDOM = new LayoutDOM(XFARoot.Form, _richTextMetricsHelper);
                XFARoot.Form.BindPageAreaGlobalData();
                // Only dynamic forms listen for layout changes, so only they rebuild Acro fields
                // and recalculate after a relayout.
                if (_isDynamic)
                    LayoutDOM.LayoutChanged += BroadcastLayoutChange;

                XFARoot.Layout.LayoutDOM = LayoutDOM;
                XFARoot.Form.InitializeScriptingEvents();
                XFARoot.Form.InitializeCalcVal();
                XFARoot.TriggerCalculate(XFARoot.Layout);
                XFARoot.Layout.InvokeEvent(EventActivity.ready);
            }
            catch
            {
                // For static forms, a failure in the layout phase is swallowed and Initialize
                // returns normally; LayoutDOM stays null if its constructor was the step that
                // threw.
                if (_isDynamic)
                    throw new NotImplementedException();
            }
        }

        internal XFARoot XFARoot { get; private set; }

        internal LayoutDOM LayoutDOM { get; private set; }

        /// <summary>
        /// Searches only the form DOM and returns the first match as an XFANode. It returns null
        /// when there is no form DOM, no result set, or a first match that is not an XFANode.
        /// </summary>
        internal XFANode this[SOMExpression somAddress]
        {
            get
            {
                if (somAddress == null)
                    throw new ArgumentNullException();

                if (XFARoot.GetNode(XFAFactory.DomTitleForm) != null)
                {
                    var nodes = XFARoot.GetNode(XFAFactory.DomTitleForm)[somAddress];
                    if (nodes == null)
                        return null;

                    return nodes.FirstOrDefault() as XFANode;
                }
                return null;
            }
        }

        public void Save(out string formDOMStream, out string dataDOMStream)
        {
            formDOMStream = string.Empty;
            dataDOMStream = string.Empty;

            formDOMStream = XFAXMLSerializer.SerializeFormDOM(XFARoot.Form);
            dataDOMStream = XFAXMLSerializer.SerializeDataDOM(XFARoot.DataSet);
        }

        /// <summary>
        /// True when any of the template's subforms has an event for the activity.
        /// </summary>
        public bool SupportsEvent(EventActivity EventActivity)
        {
            // Nodes found under each subform's events are cast to Event, so a node of another type
            // there throws InvalidCastException rather than being skipped.
            if (!XFARoot.GetNode(XFAFactory.DomTitleTemplate).GetNodes("subform").Any())
                return false;

            return XFARoot.GetNode(XFAFactory.DomTitleTemplate).GetNodes("subform").SelectMany(s => s.GetNodes("event")).Cast<Event>().Any(e => e.activity == EventActivity);
        }

        /// <summary>
        /// Clients rebuild their Acro fields first; then calculations rerun against the layout, and
        /// its ready event fires again.
        /// </summary>
        private void BroadcastLayoutChange(object sender, LayoutChangedEventArgs e)
        {
            InvokeAcroFieldRebuild?.Invoke(this, e);
            XFARoot.TriggerCalculate(XFARoot.Layout);
            XFARoot.Layout.InvokeEvent(EventActivity.ready);
        }

        /// <summary>
        /// The Acro field name is used directly as a SOM expression against the form DOM, and the
        /// first match builds a layout element. Null is returned for an empty name, for no match,
        /// or for a result that is not IXFAContent.
        /// </summary>
        public IXFAContent GetCorrespondingXFAFormField(string acroFieldName)
        {
            if (string.IsNullOrEmpty(acroFieldName))
                return null;

            var somExpression = new SOMExpression(acroFieldName);
            if (somExpression != null)
            {
                var nodes = XFARoot.Form[somExpression];
                if (nodes.Any())
                    return (nodes.First() as XFANode).CreateLayoutElement(false) as IXFAContent;
            }
            return null;
        }

        /// <summary>
        /// Reads LayoutDOM, so Initialize must have built the layout first.
        /// </summary>
        IReadOnlyList<IXFAFormPage> IXFAForm.Pages => LayoutDOM.PageList;

        public IPDFXFAForm IPDFXFAForm
        {
            // The getter tolerates a missing root or form and returns null, while the setter
            // expects both to exist.
            get { return XFARoot?.Form?.IPDFXFAForm; }
            set { XFARoot.Form.IPDFXFAForm = value; }
        }
    }
}
