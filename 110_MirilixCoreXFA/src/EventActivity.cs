/*
 * Lists XFA event activities, each tagged with an XFAXMLEnumAttribute that gives its XML name, so
 * EnumHelpers can convert between a member and its name.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA
{
    /// <summary>
    /// Values run from 0 for calculate to 29 for force_relayout in declaration order, so inserting
    /// a member shifts the numbers of every member after it.
    /// </summary>
    public enum EventActivity : int
    {
        /// <summary>
        /// Because calculate is 0, default(EventActivity), which GetEnumValue returns on a miss, is
        /// calculate.
        /// </summary>
        [XFAXMLEnum("calculate")]
        calculate,
        [XFAXMLEnum("validate")]
        validate,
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
        validationState,

        /// <summary>
        /// This is the only member without an XML name. GetStringValue returns "force_relayout" for
        /// it, and GetEnumValue finds it only through the direct name match.
        /// </summary>
        force_relayout
    };
}
