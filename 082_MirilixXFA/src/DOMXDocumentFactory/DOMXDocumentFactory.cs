/*
 * Builds each XFA DOM root from XML text. Every Create method first cuts off anything after the
 * last '>', parses what is left with LoadXml, and then either deserializes the root element
 * reflectively or wraps it in data objects. DeserializeXFAObject walks the target type's fields
 * and fills each one according to its XFAXML attribute: text content, attributes, single child
 * elements, typed child collections or mixed ordered children. It recurses into child elements and
 * links each child back to its parent. Only after the tree is complete does each root run
 * InitializeSOMsAndIndex, and the locale set is then flattened.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMLocaleSet;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMSourceSet;
using Mirilix.XFA.DOMTemplate;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Mirilix.XFA.DOMXDocumentFactory
{
    internal class DOMXDocumentFactory : DOMAbstractFactory.DOMAbstractFactory
    {
        /// <summary>
        /// Scans backwards for the last '&gt;' and returns its index. For "&lt;a/&gt;\r\n" the
        /// result is 3, so the caller keeps "&lt;a/&gt;". For an empty string it returns -1, giving
        /// an empty substring. If there is no '&gt;', the loop stops at 0 and only the first
        /// character is kept.
        /// </summary>
        private int GetXMLEnd(string xmlTextStream)
        {
            int pos = xmlTextStream.Length - 1;
            while (pos > 0 && xmlTextStream[pos] != '>')
            {
                pos--;
            }
            return pos;
        }

        /// <summary>
        /// Whitespace-only text nodes are dropped, so first-node lookups during deserialization see
        /// real content. DTDs are parsed and internal entities are expanded up to 10,000,000
        /// characters, while the null resolver means external resources are not fetched.
        /// </summary>
        private static XElement LoadXml(TextReader reader)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.DtdProcessing = DtdProcessing.Parse;
            settings.MaxCharactersFromEntities = 10000000L;
            settings.XmlResolver = null;
            using (XmlReader xmlReader = XmlReader.Create(reader, settings))
            {
                return XElement.Load(xmlReader);
            }
        }

        /// <summary>
        /// The text becomes a TemplateDOM by deserializing the root element directly into that
        /// type.
        /// </summary>
        public override TemplateDOM CreateTemplateDOM(string xmlTextStream)
        {
            // strip characters after the last >
            int idx = GetXMLEnd(xmlTextStream);
            // Text after the closing tag, such as trailing padding, would otherwise make the XML
            // parse fail.
            xmlTextStream = xmlTextStream.Substring(0, idx + 1);

            using (StringReader srReader = new StringReader(xmlTextStream))
            {
                XElement tempRootNode = LoadXml(srReader);
                // The default namespace is passed down, but child elements are matched by local
                // name only, so prefixes do not affect matching.
                XNamespace xNamespace = tempRootNode.GetDefaultNamespace();
                TemplateDOM doc = (this.DeserializeXFAObject(typeof(TemplateDOM), tempRootNode, xNamespace, null) as TemplateDOM);

                // Indexing runs only after the whole tree exists and every parent link has been
                // set.
                doc.InitializeSOMsAndIndex();

                return doc;
            }
        }

        public override ConfigurationDOM CreateConfigDOM(string xmlTextStream)
        {
            // strip characters after the last >
            int idx = this.GetXMLEnd(xmlTextStream);
            xmlTextStream = xmlTextStream.Substring(0, idx + 1);

            using (StringReader srReader = new StringReader(xmlTextStream))
            {
                XElement tempRootNode = LoadXml(srReader);
                XNamespace xNamespace = tempRootNode.GetDefaultNamespace();
                ConfigurationDOM doc = (this.DeserializeXFAObject(typeof(ConfigurationDOM), tempRootNode, xNamespace, null) as ConfigurationDOM);

                doc.InitializeSOMsAndIndex();

                return doc;
            }
        }

        public override SourceSetDOM CreateSourceSetDOM(string xmlTextStream)
        {
            // strip characters after the last >
            int idx = this.GetXMLEnd(xmlTextStream);
            xmlTextStream = xmlTextStream.Substring(0, idx + 1);

            using (StringReader srReader = new StringReader(xmlTextStream))
            {
                XElement tempRootNode = LoadXml(srReader);
                XNamespace xNamespace = tempRootNode.GetDefaultNamespace();
                // The source set root element is deserialized as a SourceSetElement and then
                // placed in a new SourceSetDOM, because the DOM object itself is not the XML root.
                SourceSetElement deserializedRootNode =
                    (this.DeserializeXFAObject(typeof(SourceSetElement), tempRootNode, xNamespace, null)
                    as SourceSetElement);
                SourceSetDOM doc = new SourceSetDOM();
                // The root must be assigned before indexing, because InitializeSOMsAndIndex runs
                // over the tree reached from it.
                doc.RootSourceSetNode = deserializedRootNode;

                doc.InitializeSOMsAndIndex();

                return doc;
            }
        }

        public override LocaleSetDOM CreateLocaleSetDOM(string xmlTextStream)
        {
            // strip characters after the last >
            int idx = this.GetXMLEnd(xmlTextStream);
            xmlTextStream = xmlTextStream.Substring(0, idx + 1);

            using (StringReader srReader = new StringReader(xmlTextStream))
            {
                XElement tempRootNode = LoadXml(srReader);
                XNamespace xNamespace = tempRootNode.GetDefaultNamespace();
                LocaleSetElement deserializedRootNode =
                    (this.DeserializeXFAObject(typeof(LocaleSetElement), tempRootNode, xNamespace, null)
                    as LocaleSetElement);
                // The locale set follows the same wrapping pattern as the source set.
                LocaleSetDOM doc = new LocaleSetDOM();
                doc.RootLocaleSetNode = deserializedRootNode;

                doc.InitializeSOMsAndIndex();
                // Flatten runs after indexing, so it works on a fully indexed locale tree.
                doc.Flatten();
                return doc;
            }
        }

        /// <summary>
        /// Data is not deserialized by reflection; the chosen XML element is wrapped in
        /// XDocumentXMLData and a DataGroup. An optional data description is attached when present.
        /// </summary>
        public override DataDOM CreateDataDOM(string xmlTextStream)
        {
            // strip characters after the last >
            int idx = this.GetXMLEnd(xmlTextStream);
            xmlTextStream = xmlTextStream.Substring(0, idx + 1);
            xmlTextStream = xmlTextStream.Substring(0, this.GetXMLEnd(xmlTextStream) + 1);

            // Empty or whitespace input gives a DataDOM whose root group wraps a new empty element
            // named RootDataDOM, so callers always get an indexed DOM and never a parse error.
            if (string.IsNullOrWhiteSpace(xmlTextStream))
            {
                XElement dataRootNode = new XElement("RootDataDOM");
                XDocumentXMLData data = new XDocumentXMLData(dataRootNode);
                DataDOM ddo = new DataDOM();
                ddo.RootDataGroup = new XFA.DOMData.DataGroup(data, null, ddo);
                ddo.InitializeSOMsAndIndex();
                return ddo;
            }

            using (StringReader srReader = new StringReader(xmlTextStream))
            {
                XElement tempRootNode = LoadXml(srReader);
                XDocumentXMLData datasetsData = null;
                // For a datasets root with a data child, the first element inside data becomes the
                // data root. The data element is looked up in the root's own namespace. If data
                // has no child elements, datasetsData stays null.
                if (tempRootNode.Name.LocalName == "datasets" && tempRootNode.Element(tempRootNode.Name.Namespace + "data") != null)
                {
                    var children = tempRootNode.Element(tempRootNode.Name.Namespace + "data").Elements();
                    if (children.Any())
                        datasetsData = new XDocumentXMLData(children.First());
                }
                else
                {
                    // Any other root, including a datasets root without a data child, is used as
                    // the data root in full.
                    datasetsData = new XDocumentXMLData(tempRootNode);
                }

                //! Find DataDescription
                /*
                <xfa:datasets xmlns:xfa="http://www.xfa.org/schema/xfa-data/1.0/">
                  <xfa:data>
                    <MyDataGroup></MyDataGroup>
                  </xfa:data>
                  <dd:dataDescription xmlns:dd="http://ns.adobe.com/data-description/">
                    <dd:group name="MyDataGroup" >
                      <dd:integer name="NumBenes" minInclusive = "0" maxInclusive= "2" />
                      <dd:element name="Beneficiary1" ref = "#target_packetInfo" />
                    </dd:group>
                  </dd:dataDescription>
                </xfa:datasets>
                */
                DataDescriptionDOM ddd = null;
                // The data description lives in its own fixed namespace, unlike data, which uses
                // the root's namespace.
                XNamespace ns = "http://ns.adobe.com/data-description/";
                if (tempRootNode.Name.LocalName == "datasets" && tempRootNode.Element(ns + "dataDescription") != null)
                {
                    var dddEls = tempRootNode.Element(ns + "dataDescription").Elements();
                    if (dddEls.Any())
                    {
                        // Only the first element inside dataDescription, such as the group in the
                        // example above, is given to DataDescriptionDOM.
                        ddd = new DataDescriptionDOM(dddEls.First());
                    }
                }

                DataDOM dadom = new DataDOM();
                // The root group is created even when datasetsData is null, so RootDataGroup is
                // never null here.
                dadom.RootDataGroup = new DataGroup(datasetsData, null, dadom);
                dadom.DataDescriptionDOM = ddd;
                // Indexing is skipped when the data element was empty, so the DOM is returned
                // unindexed in that case.
                if (datasetsData != null)
                {
                    dadom.InitializeSOMsAndIndex();
                }

                return dadom;
            }
        }

        private XNamespace xNamespace = string.Empty;

        /// <summary>
        /// Reads XFA objects from XML into strongly typed .NET DOM objects that can be reserialized and interacted with.
        /// </summary>
        /// <param name="xfaType">The type of the object to create.</param>
        /// <param name="xmlRootNode">The XML element containing the values for the object to deserialize.</param>
        /// <param name="xNamespace">The default namespace of the document.</param>
        /// <param name="rootObject">The object the deserialized object is a child of. Can be null.</param>
        /// <returns>The deserialized object. </returns>
        private object DeserializeXFAObject(Type xfaType, XElement xmlRootNode, XNamespace xNamespace, object rootObject)
        {
            // Fields are gathered from the type and each of its base types up to object, so
            // attributed private fields declared on base classes are filled as well.
            Type t = xfaType;
            var allFields = new List<FieldInfo>();
            while (t != typeof(object))
            {
                FieldInfo[] fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                allFields.AddRange(fields);
                t = t.BaseType;
            }

            object ret = null;
            if (xmlRootNode != null)
            {
                // Field initializers run here, which is how defaults such as PageArea's numbered
                // value of 1 and its empty child collections exist before any XML is applied.
                ret = Activator.CreateInstance(xfaType);
            }

            // Each field is handled by the first attribute kind it carries: PCData first, then
            // inner XML, then the element and type-based checks.
            foreach (FieldInfo field in allFields)
            {
                //? Text that appears between the XML Element outer tags
                var xPCData = field.GetCustomAttributes(typeof(XFAXMLPCDataAttribute), true);
                // Value joins all descendant text, so nested markup is reduced to its plain text.
                if (xPCData != null && xPCData.Count() == 1)
                {
                    field.SetValue(ret, new CData(xmlRootNode.Value));
                }
                else
                {
                    var xPCDataInnerXML = field.GetCustomAttributes(typeof(XFAXMLPCDataInnerXMLAttribute), true);
                    if (xPCDataInnerXML != null && xPCDataInnerXML.Count() == 1)
                    {
                        if (xmlRootNode.Nodes() != null && xmlRootNode.Nodes().Any())
                        {
                            // Only the first child node is kept, serialized without formatting.
                            // Markup stays intact, but siblings after the first node are dropped.
                            field.SetValue(ret, new CData(xmlRootNode.Nodes().First().ToString(SaveOptions.DisableFormatting)));
                        }
                    }
                    else
                    {
                        //? An XML Element that contains a custom schema and a single value.
                        var xElementSingle = field.GetCustomAttributes(typeof(XFAXMLElementAttribute), true);
                        if (xElementSingle != null && xElementSingle.Count() == 1)
                        {
                            string xmlName = (xElementSingle[0] as XFAXMLElementAttribute).XMLElementName;
                            // Only the first element with the local name is used; any later ones
                            // with the same name are ignored.
                            XElement xElem = xmlRootNode.Elements().Where(elem => elem.Name.LocalName == xmlName).FirstOrDefault();
                            if (xElem != null)
                            {
                                // Null is passed as the parent object, so Container fields marked
                                // XFAXMLParent inside this single element are not filled. Only the
                                // Parent property set below links it back.
                                var subObject = DeserializeXFAObject(field.FieldType, xElem, xNamespace, null);
                                field.SetValue(ret, subObject);
                                //? If subobject can have its parent set, update
                                var parentProp = subObject.GetType().GetProperty("Parent");
                                // The Parent property is found by reflection on the runtime type
                                // and set only when the owner is a DOMElement.
                                if (parentProp != null && ret is DOMElement)
                                {
                                    parentProp.SetValue(subObject, ret, null);
                                }
                            }
                        }

                        // This chain is not an else of the element check, so a field is also
                        // tested here by its type. Each branch reads the named attribute and
                        // leaves the field unchanged if the attribute is absent.
                        if (field.FieldType == typeof(Measurement))
                        {
                            //? If the field represents a measurement process it
                            var xPropertyMeasurement = field.GetCustomAttributes(typeof(XFAXMLPropertyAttribute), true);
                            if (xPropertyMeasurement != null && xPropertyMeasurement.Count() == 1)
                            {
                                XAttribute prop = xmlRootNode.Attribute((xPropertyMeasurement[0] as XFAXMLPropertyAttribute).XMLElementName);
                                if (prop != null)
                                {
                                    field.SetValue(ret, new Measurement(prop.Value));
                                }
                            }
                        }
                        else if (field.FieldType == typeof(Angle))
                        {
                            //? If the field represents an angle process it
                            var xPropertyMeasurement = field.GetCustomAttributes(typeof(XFAXMLPropertyAttribute), true);
                            if (xPropertyMeasurement != null && xPropertyMeasurement.Count() == 1)
                            {
                                XAttribute prop = xmlRootNode.Attribute((xPropertyMeasurement[0] as XFAXMLPropertyAttribute).XMLElementName);
                                if (prop != null)
                                {
                                    field.SetValue(ret, new Angle(prop.Value));
                                }
                            }
                        }
                        else if (field.FieldType == typeof(Container))
                        {
                            var xParent = field.GetCustomAttributes(typeof(XFAXMLParentAttribute), true);
                            if (xParent != null && xParent.Count() == 1 && rootObject is Container)
                            {
                                field.SetValue(ret, rootObject);
                            }
                        }
                        else if (field.FieldType == typeof(CData))
                        {
                            var xProperty = field.GetCustomAttributes(typeof(XFAXMLPropertyAttribute), true);
                            if (xProperty != null && xProperty.Count() == 1)
                            {
                                XAttribute prop = xmlRootNode.Attribute((xProperty[0] as XFAXMLPropertyAttribute).XMLElementName);
                                if (prop != null)
                                {
                                    field.SetValue(ret, new CData(prop.Value));
                                }
                            }
                        }
                        else if (field.FieldType == typeof(Integer))
                        {
                            var xProperty = field.GetCustomAttributes(typeof(XFAXMLPropertyAttribute), true);
                            if (xProperty != null && xProperty.Count() == 1)
                            {
                                XAttribute prop = xmlRootNode.Attribute((xProperty[0] as XFAXMLPropertyAttribute).XMLElementName);
                                if (prop != null)
                                {
                                    int intVal;
                                    // Parsing uses XFAUtil.NFI with integer style, so "12" sets
                                    // 12, while "1.5" or "abc" leaves the field at its initial
                                    // value.
                                    if (int.TryParse(prop.Value, NumberStyles.Integer, XFAUtil.NFI, out intVal))
                                    {
                                        field.SetValue(ret, new Integer(intVal));
                                    }
                                }
                            }
                        }
                        else if (field.FieldType == typeof(int))
                        {
                            var xProperty = field.GetCustomAttributes(typeof(XFAXMLPropertyAttribute), true);
                            if (xProperty != null && xProperty.Count() == 1)
                            {
                                XAttribute prop = xmlRootNode.Attribute((xProperty[0] as XFAXMLPropertyAttribute).XMLElementName);
                                if (prop != null)
                                {
                                    int intVal;
                                    if (int.TryParse(prop.Value, NumberStyles.Integer, XFAUtil.NFI, out intVal))
                                    {
                                        field.SetValue(ret, intVal);
                                    }
                                }
                            }
                        }
                        else if (field.FieldType.IsEnum)
                        {
                            var xProperty = field.GetCustomAttributes(typeof(XFAXMLPropertyAttribute), true);
                            if (xProperty != null && xProperty.Count() == 1)
                            {
                                XAttribute prop = xmlRootNode.Attribute((xProperty[0] as XFAXMLPropertyAttribute).XMLElementName);
                                if (prop != null)
                                {
                                    // The attribute text is compared with the XFAXMLEnum names on
                                    // the enum's members. With no match the field keeps its
                                    // default.
                                    FieldInfo[] enumVals = field.FieldType.GetFields();
                                    foreach (FieldInfo eVal in enumVals)
                                    {
                                        foreach (XFAXMLEnumAttribute xpAtt in eVal.GetCustomAttributes<XFAXMLEnumAttribute>())
                                        {
                                            if (xpAtt.XMLElementName == prop.Value)
                                            {
                                                field.SetValue(ret, eVal.GetValue(eVal));
                                                // The break leaves only the loop over one member's
                                                // attributes; later enum members are still checked,
                                                // so the last match wins.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(Children<>))
                        {
                            var xjChildProps = field.GetCustomAttributes(typeof(XFAXMLChildAttribute), false);
                            if (xjChildProps != null && xjChildProps.Count() == 1)
                            {
                                var genTypes = field.FieldType.GetGenericArguments();
                                if (genTypes.Count() == 1)// Should only have one
                                {
                                    // The existing collection from the field initializer is reused
                                    // and Add(T) is invoked on it, so the field must be non-null
                                    // after construction.
                                    var objVal = field.GetValue(ret);
                                    var lAdd = field.FieldType.GetMethod("Add", new Type[] { genTypes[0] });

                                    string xmlName = (xjChildProps[0] as XFAXMLChildAttribute).XMLElementName;
                                    Func<XElement, bool> func = (elem) => elem.Name.LocalName == xmlName;

                                    var children = xmlRootNode.Elements().Where(func);
                                    foreach (var xChildObj in children)
                                    {
                                        // The new object is passed as the parent object, so the
                                        // child's XFAXMLParent Container field points back to it.
                                        var subObject = DeserializeXFAObject(genTypes[0], xChildObj, xNamespace, ret);
                                        lAdd.Invoke(objVal, new object[] { subObject });
                                        //? If subobject can have its parent set, update
                                        var parentProp = subObject.GetType().GetProperty("Parent");
                                        if (parentProp != null && ret is DOMElement)
                                        {
                                            parentProp.SetValue(subObject, ret, null);
                                        }
                                    }
                                }
                            }
                        }
                        else if (field.FieldType == typeof(OrderedChildren))
                        {
                            var xjChildMixedProps = field.GetCustomAttributes(typeof(XFAXMLChildWithTypeAttribute), false);
                            // Fields with a single XFAXMLChildWithType attribute are skipped; at
                            // least two must be declared for this branch to run.
                            if (xjChildMixedProps != null && xjChildMixedProps.Count() > 1)// Should have more than one
                            {
                                foreach (XElement child in xmlRootNode.Elements())
                                {
                                    foreach (var jChildProp in xjChildMixedProps)
                                    {
                                        string elemFromAttr = (jChildProp as XFAXMLChildWithTypeAttribute).XMLElementName;
                                        if (elemFromAttr == child.Name.LocalName)
                                        {
                                            Type ut = (jChildProp as XFAXMLChildWithTypeAttribute).ElementType;
                                            var objVal = field.GetValue(ret);
                                            var lAdd = field.FieldType.GetMethod("Add", new Type[] { ut });

                                            var subObject = DeserializeXFAObject(ut, child, xNamespace, ret);
                                            lAdd.Invoke(objVal, new object[] { subObject });
                                            //? If subobject can have its parent set, update
                                            var parentProp = subObject.GetType().GetProperty("Parent");
                                            if (parentProp != null && ret is DOMElement)
                                            {
                                                parentProp.SetValue(subObject, ret, null);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The result is null only when no XML node was given.
            return ret;
        }
    }
}
