using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Defines the actions to be taken when a trigger fires.
    /// <para>Element: event</para>
    /// </summary>
    [DOMXFAName("event")]
    class Event : Automation
    {
        /// <summary>
        /// Enumerated value that specifies the activity on the field that corresponds to the trigger. Possible values list in FieldEventActivity:
        /// <para>certify: Specifies a certification</para>
        /// <para>click: Specifies a mouse click.</para>
        /// <para>change: Specifies a change in the fields content.</para>
        /// <para>full: Specifies that a comb container is full.</para>
        /// <para>indexChange: Specifies that the value of the sibling index of a exObject that holds instances of a datanode has changed.</para>
        /// <para>initialize: Specifies that an instance of a subtemplate has been created.</para>
        /// <para>mouseDown: Specifies a mousedown event.</para>
        /// <para>mouseEnter: Specifies a mouseenter event.</para>
        /// <para>mouseExit: Specifies a mouseexit event.</para>
        /// <para>mouseUp: Specifies a mouseup event.</para>
        /// <para>postExecute: Specifies that a process or workflow has executed after a add, close, import, open, remove, save, send, submit, or resume instance managers has completed a job, but before the user interface has been rendered.</para>
        /// <para>postInitialize: Specifies a postInitialize instance managers.</para>
        /// <para>postOpen: Specifies a postOpen instance managers.</para>
        /// <para>postPrint: Specifies a postPrint instance managers.</para>
        /// <para>postSave: Specifies a postSave instance managers.</para>
        /// <para>postSign: Specifies a postSign instance managers.</para>
        /// <para>preExecute: Specifies that a process or workflow will execute after an open instance managers has completed a job, but before the user interface has been rendered.</para>
        /// <para> preOpen: Specifies a preOpen instance managers.</para>
        /// <para>preRemove: Specifies a preRemove instance managers.</para>
        /// <para>prePrint: Specifies a prePrint instance managers.</para>
        /// <para>preSave: Specifies a preSave instance managers.</para>
        /// <para>preSign: Specifies a preSign instance managers.</para>
        /// <para>preSubmit: Specifies a preSubmit instance managers.</para>
        /// <para>ready: Fire when the content of a field has been loaded.</para>
        /// </summary>
        [XFAXMLProperty("activity")]
        private FieldEventActivity activity;

        /// <summary>
        /// Enumerated value that specifies the how the processing application traverses the subform instances when searching for a matching event. Possible values are:
        /// <para>parents: Search all of the parent subforms starting with the subform that holds the field that fired the event until the event is consumed, a matching subform is found, or the subform that holds the action is found.</para>
        /// <para>parentsAndDescendents: Search all of the parent subforms and its descendents starting with the subform that holds the field that fired the event until the event is consumed, a matching subform is found, or the subform that holds the action are found.</para>
        /// <para>peers: Same as referenced.</para>
        /// <para>referenced: Search the subform's referenced by the ref property until the event is consumed or a matching subform is found.</para>
        /// <para>referencedAndDescendents: Search all of the subform's referenced by the ref property and their descendents until the event is consumed or a matching subform is found. If the tree of subform instances is flat, this has the effect of making all subform instances that hold a field which reference the action listeners.</para>
        /// </summary>
        [XFAXMLProperty("listen")]
        private Listen listen;

        /// <summary>
        /// Reference to the node whose activity fires this event.
        /// </summary>
        [XFAXMLProperty("ref")]
        private CData _ref;

        /// <summary>
        /// Text value that represents additional data capture methods that are not explicitly defined in this specification.
        /// </summary>
        [XFAXMLElement("extras")]
        private Extras extras;

        /// <summary>
        /// An encryptData element that specifies what must be encrypted.
        /// </summary>
        [XFAXMLElement("encryptData")]
        private EncryptData encryptData;

        /// <summary>
        /// An execute element that specifies what must be executed.
        /// </summary>
        [XFAXMLElement("execute")]
        private Execute execute;

        /// <summary>
        /// A script element that specifies the script that must be executed.
        /// </summary>
        [XFAXMLElement("script")]
        private Script script;

        /// <summary>
        /// A signData element that specifies what must be signed.
        /// </summary>
        [XFAXMLElement("signData")]
        private SignData signData;

        /// <summary>
        /// A submit element that specifies what must be submitted.
        /// </summary>
        [XFAXMLElement("submit")]
        private Submit submit;

        /// <summary>
        /// Accepts only a Container as parent, matching the Automation base type.
        /// </summary>
        public Event(Container parent) : base(parent) { }
        public Event() : this(null) { }

        /// <summary>
        /// Enumerated value that specifies the activity on the field that corresponds to the trigger. Possible values list in FieldEventActivity:
        /// </summary>
        public FieldEventActivity FieldEventActivity { get { return activity; } }
        /// <summary>
        /// Enumerated value that specifies the how the processing application traverses the subform instances when searching for a matching event. Possible values are:
        /// </summary>
        public Listen Listen { get { return listen; } }
        /// <summary>
        /// Reference to the node whose activity fires this event.
        /// </summary>
        public CData Ref { get { return _ref; } }
        /// <summary>
        /// Text value that represents additional data capture methods that are not explicitly defined in this specification.
        /// </summary>
        public Extras Extras { get { return extras; } }
        /// <summary>
        /// Each action element is optional and stays null when absent; the shown code does not
        /// check how many are set.
        /// </summary>
        public EncryptData EncryptData { get { return encryptData; } }
        public Execute Execute { get { return execute; } }
        public Script Script { get { return script; } }
        public SignData SignData { get { return signData; } }
        public Submit Submit { get { return submit; } }
    }
}
