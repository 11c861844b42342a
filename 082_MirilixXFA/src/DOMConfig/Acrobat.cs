/*
 * Models an acrobat configuration element as a node with five single sub-elements and a list of
 * submitUrl children. Each sub-element sits in a private field tagged with its XML name and is
 * read through a getter. Nothing in this class assigns those fields, so each reads as its default
 * unless something outside this class's own code sets it.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMConfig
{
    // Acrobat should be one of two--Acrobat 7.0 or 8.0
    // V8 is implied to be V7.
    [DOMXFAName("acrobat")]
    internal class Acrobat : ConfigurationElement
    {
        [XFAXMLElement("acrobat7")] private Acrobat7 acrobat7;

        [XFAXMLElement("common")] private Common common;

        [XFAXMLElement("validate")] private Validate validate;

        [XFAXMLElement("validateApprovalSignatures")] private ValidateApprovalSignatures validateApprovalSignatures;

        [XFAXMLElement("autoSave")] private AutoSave autoSave;

        /// <summary>
        /// Created at construction, so SubmitUrls returns a collection object rather than null even
        /// when no submitUrl children exist.
        /// </summary>
        [XFAXMLChild("submitUrl")] private Children<SubmitUrl> submitUrls = new Children<SubmitUrl>();

        /// <summary>
        /// The parent is handed to the base class; the parameterless constructor passes null.
        /// </summary>
        public Acrobat(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Acrobat() : this(null)
        {
        }

        public Acrobat7 Acrobat7
        {
            get => acrobat7;
            set
            {
            }
        }

        public Common Common
        {
            get => common;
            set
            {
            }
        }

        public Validate Validate
        {
            get => validate;
            set
            {
            }
        }

        public ValidateApprovalSignatures ValidateApprovalSignatures
        {
            get => validateApprovalSignatures;
            set
            {
            }
        }

        public AutoSave AutoSave
        {
            get => autoSave;
        }

        public Children<SubmitUrl> SubmitUrls
        {
            get => submitUrls;
        }
    }
}
