using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    ///  <para>Declares how content should be loaded.</para>
    ///  <para> 
    ///  Enums: none once
    ///  <para> none: No incremental load information is to be transferred with the XDP. The information is loaded before presentation.</para>
    ///  <para> once: Incremental load information is to be transferred with the XDP. The information is loaded at or before presentation.</para>
    ///  DefaultContent: none</para>
    /// </summary>
    internal class IncrementalLoad : ConfigurationElement
    {
        public override string className => "incrementalLoad";

        public IncrementalLoad(XElement pElem) : base(pElem) { }
        /// <summary>
        /// Any value that fails to parse falls back to unknown, including empty content.
        /// </summary>
        public IncrementalLoadContent Content
        {
            get
            {
                IncrementalLoadContent output = IncrementalLoadContent.unknown;
                // The parse is case-sensitive, so "None" yields unknown. A numeric string is
                // accepted as a raw enum value.
                return Enum.TryParse<IncrementalLoadContent>(this._content, out output) ? output : IncrementalLoadContent.unknown;
            }
        }
    }
}
