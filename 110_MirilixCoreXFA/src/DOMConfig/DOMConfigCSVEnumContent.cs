/*
 * Splits an element's comma-separated text and parses each part into TContentEnum, first replacing
 * any part found as a key in the overridable ConversionMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides a base class for configuration elements that contain a CSV-delimited list of enumerables.
    /// </summary>
    class DOMConfigCSVEnumContent<TContentEnum> : ConfigurationElement
         where TContentEnum : struct
    {
        /// <summary>
        /// Subclasses override this map to translate raw tokens into enum names. The base map is
        /// empty and is rebuilt on every access.
        /// </summary>
        protected virtual Dictionary<string, string> ConversionMap
        {
            get
            {
                return new Dictionary<string, string>();
            }
        }

        public DOMConfigCSVEnumContent(XElement pElem)
            : base(pElem)
        {
        }

        public IEnumerable<TContentEnum> Content
        {
            get
            {
                // Empty or whitespace content gives null, not an empty sequence.
                if (string.IsNullOrWhiteSpace(_content))
                {
                    return null;
                }                
                // Evaluated lazily. Parts are not trimmed before the ConversionMap lookup, so a
                // key must match the raw part text, and Enum.Parse throws on any part it cannot
                // match once the sequence is enumerated.
                return _content.ToString().Split(',').Select(part => (TContentEnum)Enum.Parse(typeof(TContentEnum), 
                                                              ConversionMap.ContainsKey(part) ? ConversionMap[part] : part));
            }
        }
    }
}
