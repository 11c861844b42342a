/*
 * Describes a choice-list user-interface element: when a selection is committed, when the list
 * opens, and whether text entry is allowed, on top of the parts UserInterfaceElement supplies.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.DOMConfig;
    using Mirilix.XFA.DOMLayout;
    using Mirilix.XFA.Interfaces;

    [DOMXFAName("choiceList")]
    internal class ChoiceList : UserInterfaceElement, ILayoutDisplayable, IChoiceList
    {
        [XFAXMLProperty("commitOn")]
        private CommitOn commitOn;

        [XFAXMLProperty("open")]
        private Open open;

        [XFAXMLProperty("textEntry")]
        private BinaryValue textEntry;
        
        public ChoiceList(TemplateElement parent)
            : base(parent)
        {
        }

        public ChoiceList()
            : this(null)
        {
        }

        public CommitOn CommitOn
        {
            get { return this.commitOn; }   
        }

        public Open Open
        {
            get { return this.open; }
        }

        /// <summary>
        /// Exposes the field tagged "textEntry"; both this property and the IChoiceList member are
        /// named TextEdit, so code searching for the XML name must look at the field.
        /// </summary>
        public BinaryValue TextEdit
        {
            get { return this.textEntry; }
        }

        #region IChoiceList

        /// <summary>
        /// Forwards the inherited Extras; Margin below does the same for the margin.
        /// </summary>
        IExtras IChoiceList.Extras
        {
            get { return this.Extras; }
        }

        IMargin IChoiceList.Margin
        {
            get { return this.Margin; }
        }

        BinaryValue IChoiceList.TextEdit
        {
            get { return this.TextEdit; }
        }

        #endregion IChoiceList
    }
}
