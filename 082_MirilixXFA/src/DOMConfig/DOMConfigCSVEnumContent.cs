/*
 * Turns the element's text into a sequence of enum values by splitting it on commas and parsing
 * each piece, after replacing the piece through ConversionMap when the map has it as a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    internal class DOMConfigCSVEnumContent<TContentEnum> : ConfigurationElement where TContentEnum : struct
    {
        /// <summary>
        /// The base map is empty, so each piece is parsed as written.
        /// </summary>
        protected virtual Dictionary<String, String> ConversionMap
        {
            get
            {
                return new Dictionary<string, string>();
            }
        }

        public DOMConfigCSVEnumContent(ConfigurationElement parent) : base(parent) { }
        public DOMConfigCSVEnumContent() : this(null) { }

        public IEnumerable<TContentEnum> Content
        {
            get
            {
                if (string.IsNullOrWhiteSpace((string)content) )
                {
                    return null;
                }

                String[] parts = this.content.ToString().Split(',');

                // Select is lazy, so Enum.Parse runs, and can throw, only when the result is
                // enumerated.
                return parts.Select(delegate(String part)
                {
                    return (TContentEnum)Enum.Parse(typeof(TContentEnum), (ConversionMap.ContainsKey(part) ? ConversionMap[part] : part));
                });
            }
        }
    }
}
