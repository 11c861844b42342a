/*
 * Reads typed values from XML attributes and falls back to a default when the attribute is absent
 * or cannot be read.
 */
using System;
using System.Xml.Linq;

namespace Mirilix.XFA.DOMXDocumentFactory
{
    internal static class XDocumentFactoryHelpers
    {
        /// <summary>
        /// A null element or a blank name throws. Otherwise " 1 " gives true, "0" gives false,
        /// "True" parses through Boolean.TryParse, and anything else, such as "yes", returns the
        /// default.
        /// </summary>
        public static bool GetBoolAttribute(XElement elem, string attName, bool defaultValue)
        {
            if (elem == null)
            {
                throw new ArgumentNullException();
            }

            if (string.IsNullOrWhiteSpace(attName))
            {
                throw new ArgumentNullException();
            }

            XAttribute attr = elem.Attribute(attName);
            if (attr == null || attr.Value == null)
            {
                return defaultValue;
            }

            if (attr.Value.Trim() == "1")
            {
                return true;
            }

            if (attr.Value.Trim() == "0")
            {
                return false;
            }

            Boolean boolVal = false;
            if (Boolean.TryParse(attr.Value, out boolVal))
            {
                return boolVal;
            }

            return defaultValue;
        }

        /// <summary>
        /// A missing attribute returns the default, while an empty attribute returns an empty
        /// string rather than the default.
        /// </summary>
        public static string GetStringValue(XElement elem, string attName, string defaultValue)
        {
            XAttribute attr = elem.Attribute(attName);

            if (attr == null)
            {
                return defaultValue;
            }

            return attr.Value;
        }
    }
}
