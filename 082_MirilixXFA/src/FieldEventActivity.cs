/*
 * Lists field event activities, each tagged with XFAXMLEnum holding its XML text, which here
 * matches the member name. XFAForm.SupportsEvent compares the field events of the template's
 * subforms against one of these values.
 */
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA
{
    /// <summary>
    /// Refer to section 19.20 of the XFA specification.  [Version 3.1]
    /// </summary>
    public enum FieldEventActivity
    {
        /// <summary>
        /// No member sets an explicit value, so the members number from 0 in this alphabetical
        /// order, and inserting one shifts the number of every later member.
        /// </summary>
        [XFAXMLEnum("click")]
        click,
        [XFAXMLEnum("change")]
        change,
        [XFAXMLEnum("docClose")]
        docClose,
        [XFAXMLEnum("docReady")]
        docReady,
        [XFAXMLEnum("enter")]
        enter,
        [XFAXMLEnum("exit")]
        exit,
        [XFAXMLEnum("full")]
        full,
        [XFAXMLEnum("indexChange")]
        indexChange,
        [XFAXMLEnum("initialize")]
        initialize,
        [XFAXMLEnum("mouseDown")]
        mouseDown,
        [XFAXMLEnum("mouseEnter")]
        mouseEnter,
        [XFAXMLEnum("mouseExit")]
        mouseExit,
        [XFAXMLEnum("mouseUp")]
        mouseUp,
        [XFAXMLEnum("postExecute")]
        postExecute,
        [XFAXMLEnum("postOpen")]
        postOpen,
        [XFAXMLEnum("postPrint")]
        postPrint,
        [XFAXMLEnum("postSave")]
        postSave,
        [XFAXMLEnum("postSign")]
        postSign,
        [XFAXMLEnum("postSubmit")]
        postSubmit,
        [XFAXMLEnum("preExecute")]
        preExecute,
        [XFAXMLEnum("preOpen")]
        preOpen,
        [XFAXMLEnum("prePrint")]
        prePrint,
        [XFAXMLEnum("preSave")]
        preSave,
        [XFAXMLEnum("preSign")]
        preSign,
        [XFAXMLEnum("preSubmit")]
        preSubmit,
        [XFAXMLEnum("ready")]
        ready,
        [XFAXMLEnum("validationState")]
        validationState
    }
}
