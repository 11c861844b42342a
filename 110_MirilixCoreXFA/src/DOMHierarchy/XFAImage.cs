/*
 * Models an XFA image node that carries either embedded image data as text (pcdata) or a reference
 * in href, together with aspect, contentType and transferEncoding settings. When the node belongs
 * to a form and its parent Field has a data element, href is taken from that data element's "href"
 * attribute rather than from the XML or the source node, and writes through SetXFAProperty or
 * SetEmbeddedValue keep that data attribute in step. SerializeRecur writes the settings only where
 * they differ from the template image, and writes the image content and href only when the parent
 * field is unbound or bound with match none. Setting href clears the embedded data and setting
 * embedded data clears href, so ToString and the "value" property return whichever of the two is
 * in use, href first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    /// <summary>
    /// <para name="XFAImage">
    /// [This object is used to provide visual images.]
    /// </para><para name="Annotations">
    /// <a href:url="http://partners.adobe.com/public/developer/en/xml/xfa_spec_3_1.pdf">XFA 3.1</a>, page 231
    /// </para>
    /// </summary>
    class XFAImage : XFANode
    {
        #region Data members

        /// <summary>
        /// Both enum fields start at their enum's default value until ApplyXAttributes or a script
        /// sets them.
        /// </summary>
        private Aspect aspect;
        private string contentType;
        /// <summary>
        /// Holds the raw reference text; it may be null, empty or any string, and the Href property
        /// turns it into a Uri on demand.
        /// </summary>
        private string href;
        private TransferEncoding transferEncoding;

        #endregion

        #region Overrides of XFANode

        public override string className
        {
            get { return "image"; }
        }

        #endregion

        #region Constructors

        public XFAImage()
        {  }

        public XFAImage(XElement pElem) 
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public XFAImage(XFAImage pImage)
            : base(pImage)
        {
            this.aspect = pImage.Aspect;
            this.contentType = pImage.ContentType;
            // ParentContainer is read after the base copy constructor has run, so it reflects
            // whatever that constructor set up for the new node.
            Field parentField = this.ParentContainer as Field;
            if (this.IsFormNode && parentField != null && parentField.DataElement != null)
            {
                // For a bound form node the href comes from the field's data, giving an empty
                // string when the data has no "href" attribute; this assumes DataElement is a
                // DataValue.
                DataValue dValHref = (parentField.DataElement as DataValue).DataValues.FirstOrDefault(d => d.IsAttribute && d.name == "href");
                this.href = dValHref == null ? string.Empty : dValHref.FlatTextValue;
            }
            else
            {
                // An unbound or non-form copy takes the source's raw href text unchanged,
                // including null.
                this.href = pImage.HrefCdata;
            }
            this.transferEncoding = pImage.TransferEncoding;
            this.pcdata = pImage.PCData;
        }
        #endregion

        #region Overrides of XFANode
        public override XFANode Clone()
        {
            return new XFAImage(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute xAttr = null;

            // Enum.TryParse sets its out value to the enum default on failure, so an unrecognised
            // aspect value resets the field rather than keeping its previous value.
            if ((xAttr = pElem.Attribute("aspect")) != null)
                Enum.TryParse(xAttr.Value, out this.aspect);

            if ((xAttr = pElem.Attribute("transferEncoding")) != null)
                Enum.TryParse(xAttr.Value, out this.transferEncoding);

            if ((xAttr = pElem.Attribute("contentType")) != null)
                this.contentType = xAttr.Value;

            // Bound data takes precedence over the element's href attribute; when neither applies,
            // href keeps its current value, which is null for a newly built node.
            Field parentField = this.ParentContainer as Field;
            if (this.IsFormNode && parentField != null && parentField.DataElement != null)
            {
                DataValue dValHref = (parentField.DataElement as DataValue).DataValues.FirstOrDefault(d => d.IsAttribute && d.name == "href");
                this.href = dValHref == null ? string.Empty : dValHref.FlatTextValue;
            }
            else if ((xAttr = pElem.Attribute("href")) != null)
                this.href = xAttr.Value;

            // XElement.Value joins all text under the element, so embedded image data is stored as
            // one string.
            this.pcdata = pElem.Value;
        }

        #endregion


        #region pseudo-static members

        /// <summary>
        /// Script property names for this node, checked by IsXFAProperty before the base class and
        /// listed first by GetProperties.
        /// </summary>
        static private List<string> _properties
            = new List<string>() {
                //0. Properties
                "aspect", //aspect of a fixed size image
                "contentType",
                "href",
                "transferEncoding", // encoding method for binary embedded image
                "value"
            };

        #endregion

        #region Properties

        public string PCData
        {
            get { return this.pcdata; }
            set { this.pcdata = value; }
        }
        private string pcdata;

        public Aspect Aspect
        {
            get { return this.aspect; }
        }

        /// <summary>
        /// <para name="ContentType">
        /// Specifies the content type of the image embedded as pcdata. Corresponds to the MIME type of the image.
        /// </para>
        /// </summary>
        public string ContentType
        {
            get { return this.contentType; }
        }

        /// <summary>
        /// <para name="Href">
        /// Specifies the URI corresponding to the image.
        /// </para>
        /// </summary>
        public System.Uri Href
        {
            get 
            {
                // Only an exact empty string is mapped to null here; any other text goes to
                // TryCreate, which also gives null when the text cannot form a relative or
                // absolute URI.
                if (this.href == string.Empty)
                    return null;
                System.Uri uri = null;
                System.Uri.TryCreate(this.href,UriKind.RelativeOrAbsolute, out uri);
                return uri;
            }
        }

        public string HrefCdata
        {
            // Raw access to the reference text with no validation, used by the copy constructor to
            // carry href over between nodes.
            get { return this.href; }
            set { this.href = value; }

        }

        public void SetEmbeddedValue(string pEmbedded, Field pOwner)
        {
            // Storing embedded data clears href so the two sources never compete; ToString would
            // otherwise still return the old reference.
            this.pcdata = pEmbedded;
            this.href = string.Empty;
            if (pOwner != null)
            {
                DataValue parentDataValue = pOwner.DataElement as DataValue;
                if(parentDataValue != null)
                {
                    // The owner's bound "href" data attribute is blanked, not removed, so the data
                    // no longer points at the old reference; nothing changes when the owner or its
                    // data element is missing or not a DataValue.
                    DataValue dValHref = parentDataValue.DataValues.FirstOrDefault(d => d.IsAttribute && d.name == "href");
                    if (dValHref != null)
                        dValHref.SetFlatTextValue(string.Empty);
                }
            }
        }

        /// <summary>
        /// <para name="Transfer Encoding">
        /// Specifies the transfer encoding method used to encode the embedded image data.
        /// </para>
        /// </summary>
        public TransferEncoding TransferEncoding
        {
            get { return this.transferEncoding; }
        }

        #endregion


        #region Overrides of XFANode

        public override bool IsTransparent
        {
            get
            {
                // Transparency depends only on whether the node has a non-empty name.
                if (string.IsNullOrEmpty(this._name)) return true;
                return false;
            }
        }

        public override bool IsVariable
        {
            get
            {
                // Only a direct parent whose className is "variables" makes the image a variable.
                if (this.parent != null && this.parent.className == "variables")
                    return true;
                return false;
            }
        }

        /// <summary>
        /// <para name="Overrides of XFANode">
        /// Returns a boolean indicating whether the node subtree rooted at this node can be split into another context <seealso cref="PaginationRenderer.SplitNode"/>
        /// </para>
        /// </summary>
        public override bool IsSplittable
        {
            // An image is always kept whole and never split across contexts.
            get { return false; }
        }

        #endregion

        #region Overrides of object

        /// <summary>
        /// <para name="ToString">Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.</para><seealso cref="object.ToString"/>
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // When href is set it takes precedence over embedded data. An empty href falls through
            // to the embedded data.
            if (!string.IsNullOrEmpty(this.href))
                return this.href.ToString();
            // With no href in use, the embedded data is returned, or an empty string when there is
            // none.
            if (this.PCData != null)
                return this.PCData.ToString();
            else
                return string.Empty;
        }

        /// <summary>
        /// <para name="SerializeToXML"/>
        /// </summary>
        public override XElement SerializeRecur()
        {
            XElement xmlRet = new XElement("image");

            // With a template, the cast gives null for a non-image template, so the lifted
            // comparison is true and aspect is written; without a template it is always written.
            if (this.TemplateRef == null || this.aspect != (this.TemplateRef as XFAImage)?.aspect)
                xmlRet.Add(new XAttribute("aspect", EnumHelpers.GetStringValue(this.aspect)));

            // A null contentType is never written; otherwise it is written unless it matches the
            // template's.
            if (this.contentType != null && (this.TemplateRef == null || this.contentType != (this.TemplateRef as XFAImage)?.contentType))
                xmlRet.Add(new XAttribute("contentType", this.contentType));

            // Follows the same rule as aspect: always written without a template, otherwise only
            // when it differs from the template's value.
            if (this.TemplateRef == null || this.transferEncoding != (this.TemplateRef as XFAImage)?.transferEncoding)
                xmlRet.Add(new XAttribute("transferEncoding", EnumHelpers.GetStringValue(this.transferEncoding)));

            // For a field bound to data other than with match none, the content and href live in
            // the data, so neither is written into the image element.
            Field parentField = this.ParentContainer as Field;
            if (parentField == null || parentField.DataElement == null 
                || (parentField.Bind != null && parentField.Bind.Match == BindMatch.none))
            {
                // Empty embedded data is omitted, leaving the element without text.
                if (!string.IsNullOrEmpty(this.pcdata))
                    xmlRet.Value = this.pcdata;

                // href is written whenever it is non-null and differs from the template's, so an
                // empty href still appears as an attribute when the template has a different
                // value.
                if (this.href != null && (this.TemplateRef == null || this.href != (this.TemplateRef as XFAImage)?.href))
                    xmlRet.Add(new XAttribute("href", this.href));
            }

            return base.SerializeRecur(xmlRet);
        }

        public override List<string> GetProperties()
        {
            var properties = new List<string>();
            properties.AddRange(_properties);
            properties.AddRange(base.GetProperties());
            return properties;
        }
        #region Props Management
                
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "aspect":
                        this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // Enum.Parse throws on a name that is not a member of Aspect, which the
                        // catch turns into false with the field unchanged.
                        this.aspect = (Aspect)Enum.Parse(typeof(Aspect), JSArgConvert.ToStr(pValue.JSValue));
                        if (this.ParentContainer != null)
                        {
                            // The container is told about the change so it can react to the new
                            // setting.
                            this.ParentContainer.TriggerPropertyChangeEvent();
                        }
                        return true;
                    case "contentType":
                        this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.contentType = JSArgConvert.ToStr(pValue.JSValue);
                        if (this.ParentContainer != null)
                        {
                            this.ParentContainer.TriggerPropertyChangeEvent();
                        }
                        return true;
                    case "href":
                        // A null script value is converted by JSArgConvert.ToStr before being
                        // stored; the embedded data is cleared next so href becomes the image
                        // source.
                        href = JSArgConvert.ToStr(pValue.JSValue);
                        pcdata = string.Empty;
                        Field parentField = this.ParentContainer as Field;
                        if (parentField != null)
                        {
                            DataValue parentDataValue = parentField.DataElement as DataValue;
                            if (parentDataValue != null)
                            {
                                // The bound field's text content is cleared and its "href" data
                                // attribute is updated, or created and appended when absent, so
                                // the data matches the new reference.
                                parentDataValue.SetFlatTextValue(string.Empty);
                                DataValue dValHref = parentDataValue.DataValues.FirstOrDefault(d => d.IsAttribute && d.name == "href");
                                if (dValHref != null)
                                    dValHref.SetFlatTextValue(href);
                                else
                                {
                                    dValHref = new DataValue(new XAttribute("href", href));
                                    parentDataValue.nodes.append(dValHref);
                                }

                            }
                        }
                        if (this.ParentContainer != null)
                        {
                            this.ParentContainer.TriggerPropertyChangeEvent();
                        }
                        return true;
                    case "transferEncoding":
                        this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // As with aspect, an unknown encoding name throws inside Enum.Parse and
                        // the method returns false.
                        this.transferEncoding = (TransferEncoding)Enum.Parse(typeof(TransferEncoding), JSArgConvert.ToStr(pValue.JSValue));
                        if (this.ParentContainer != null)
                        {
                            this.ParentContainer.TriggerPropertyChangeEvent();
                        }
                        return true;
                    case "value":
                        // Setting the value stores embedded data without clearing href, so
                        // ToString keeps returning href while it is non-empty.
                        this.PCData = JSArgConvert.ToStr(pValue.JSValue);
                        // The container's rawValue is set with the original script value only when
                        // this node's parent is the container's "value" node.
                        if (this.ParentContainer != null && this.ParentContainer.GetNode("value") == this.parent)
                        {
                            ParentContainer.SetXFAProperty("rawValue", pValue);
                        }

                        return true;
                    default:
                        // Unlike the other node types, the base call sits inside the try block, so
                        // its exceptions are also turned into false.
                        return base.SetXFAProperty(pPropertyName, pValue);

                }
            }
            catch (Exception)
            {
                // The log records only the property name; the exception detail is dropped.
                this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
        }
        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
                return true;

            return base.IsXFAProperty(pPropertyName);
        }
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "aspect":
                        // Image reads do not register a dependency with XFARoot, unlike the value
                        // reads of the other node types.
                        return new JSXFAVal(jsXFAType.JSString, this.aspect.ToString());
                    case "contentType":
                        // A null contentType or href makes ToString throw here, which ends in the
                        // catch and a void result.
                        return new JSXFAVal(jsXFAType.JSString, this.contentType.ToString());
                    case "href":
                        return new JSXFAVal(jsXFAType.JSString, this.href.ToString());
                    case "transferEncoding":
                        return new JSXFAVal(jsXFAType.JSString, this.transferEncoding.ToString());
                    case "value":
                        // The value reflects ToString, so it is href when that is non-empty and
                        // the embedded data otherwise.
                        return new JSXFAVal(jsXFAType.JSString, this.ToString());
                    default:
                        return base.GetXFAProperty(pPropertyName);

                }
            }
            catch (Exception)
            {
                this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
        #endregion
        #endregion
    }
}
