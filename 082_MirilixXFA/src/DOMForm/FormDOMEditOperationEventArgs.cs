/*
 * Event data pairing a FormDOMElement with the FormDOMElementEditOperation applied to it. Both
 * values are fixed in the constructor, and the private setters keep them read-only afterward.
 */
using System;

namespace Mirilix.XFA.DOMForm
{
    internal class FormDOMEditOperationEventArgs : EventArgs
    {
        public FormDOMEditOperationEventArgs(
            FormDOMElement FormDOMElement,
            FormDOMElementEditOperation FormDOMElementEditOperation)
        {
            this.FormDOMElement = FormDOMElement;
            this.FormDOMElementEditOperation = FormDOMElementEditOperation;
        }

        public FormDOMElement FormDOMElement { get; private set; }
        public FormDOMElementEditOperation FormDOMElementEditOperation { get; private set; }
    }
}
