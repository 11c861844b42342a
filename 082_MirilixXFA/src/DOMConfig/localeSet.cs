/*
 * Configuration element whose text content is returned as a System.Uri, parsed anew on every read
 * of Content.
 */
using System;
using Mirilix.XFA.DOM;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.SOMAbstract;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Tokenizer;
using Mirilix.XFA.DOMInterfaceAspects;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMPublic;
using Mirilix.XFA.UserAgent;
using System.Diagnostics.Contracts;


namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// This class provides the application XFA localSet details
    /// </summary>
    [DOMXFAName("localeSet")]
    class LocaleSet : ConfigurationElement
    {
        public LocaleSet(ConfigurationElement parent) : base(parent) { }
        public LocaleSet() : this(null) { }
        public System.Uri Content
        {
            get{
                // Blank content gives null. Any other text must be an absolute URI, or the
                // constructor throws UriFormatException.
                if (string.IsNullOrWhiteSpace(this.content))
                {
                    return null;
                }
                return new System.Uri(content);
            }
        }
    }
}
