/*
 * AppearanceFilter is the XFA appearanceFilter node. From an XElement it takes the optional type
 * attribute and the element's text. The copy constructor clones the node from a template.
 * SerializeRecur writes type whenever there is no template or it differs from the template's, adds
 * the text when it is non-empty, and passes the element to the base serializer for the rest.
 */
using System;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class AppearanceFilter : XFANode
    {
        #region base
        public AppearanceFilter() { }
        public AppearanceFilter(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        /// <summary>
        /// Copies use and usehref from the template as well as this node's own type and text.
        /// </summary>
        public AppearanceFilter(AppearanceFilter pTemplate) : base(pTemplate)
        {
            this.type = pTemplate.type;
            this.use = pTemplate.use;
            this.usehref = pTemplate.usehref;
            this.pcdata = pTemplate.PCData;
        }

        public override string className
        {
            get { return "appearanceFilter"; }
        }

        public override XFANode Clone()
        {
            return new AppearanceFilter(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute pattr = null;

            if ((pattr = pElem.Attribute("type")) != null)
            {
                // If parsing fails, Enum.TryParse sets type to its default value, and no error is
                // raised.
                Enum.TryParse(pattr.Value, out this.type);
            }

            // XElement.Value joins the text of all descendants, so nested markup is flattened into
            // one string.
            pcdata = pElem.Value;
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Attribute type 
        /// Indicates whether the contents of 'appearanceFilter' is required for this PDF production. If 
        /// required and the content is not 'supported', an error should be posted. Open questions: What is
        /// the content? How is support determined?
        /// </summary>
        public OptionalRequired type;

        #endregion

        #region Elements

        private string pcdata;

        #endregion

        #region DOMValidateRecur()/Serialize()

        public override XElement SerializeRecur()
        {
            XElement root = new XElement("appearanceFilter");
            #region attr

            // Attribute type
            if (TemplateRef == null || (TemplateRef != null && this.type != (TemplateRef as AppearanceFilter).type))
            {
                root.Add(new XAttribute("type", EnumHelpers.GetStringValue(this.type)));
            }

            #endregion

            // An empty or null text adds no text node, so the element serializes as empty.
            if (!string.IsNullOrEmpty(this.pcdata))
            {
                root.Add(new XText(this.pcdata));
            }

            return this.SerializeRecur(root);
        }

        public string PCData
        {
            get { return pcdata; }
        }

        #endregion
    }
}
