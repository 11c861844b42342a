/*
 * Groups the common configuration settings. Each single child element is mapped by its XML name to
 * one private field and returned by a read-only property. Repeated log elements collect in a list.
 * A property returns null when its element was never filled, except Logs, which starts as an empty
 * collection.
 */
using Mirilix.XFA.DOM;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMInterfaceAspects;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.Utils;
using Mirilix.XFA.DOMPublic;
using Mirilix.XFA.UserAgent;
using Mirilix.XFA.SOMAbstract;
using Mirilix.XFA.Tokenizer;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// This class provides the application XFA Common details
    /// </summary>
    [DOMXFAName("common")]
    class Common : ConfigurationElement
    {
        [XFAXMLElement("data")]
        private Data data;
        [XFAXMLElement("locale")]
        private Locale locale;
        [XFAXMLElement("localeSet")]
        private LocaleSet localeSet;
        [XFAXMLElement("messaging")]
        private Messaging messaging;
        [XFAXMLElement("suppressBanner")]
        private SuppressBanner suppressBanner;
        [XFAXMLElement("template")]
        private Template template;
        [XFAXMLElement("validationMessaging")]
        private ValidationMessaging validationMessaging;
        [XFAXMLElement("versionControl")]
        private VersionControl versionControl;
        /// <summary>
        /// Created here so that Logs can be enumerated without a null check, even when no log
        /// element is present.
        /// </summary>
        [XFAXMLChild("log")]
        private Children<Log> logs = new Children<Log>();
        /// <summary>
        /// The parameterless constructor passes a null parent, leaving the element without one.
        /// </summary>
        public Common(ConfigurationElement parent) : base(parent) { }
        public Common() : this(null) { }

        public Data Data
        {
            get
            {
                return data;
            }
        }
        public Locale Locale
        {
            get
            {
                return locale;
            }
        }
        public LocaleSet LocaleSet
        {
            get
            {
                return localeSet;
            }
        }
        public Children<Log> Logs
        {
            get
            {
                return logs;
            }
        }

        public Messaging Messaging
        {
            set{}
            get
            {
                return messaging;
            }
        }
        public SuppressBanner SuppressBanner
        {
            get
            {
                return suppressBanner;
            }
        }
        public Template Template
        {
            get
            {
                return template;
            }
        }
        public ValidationMessaging ValidationMessaging
        {
            get
            {
                return validationMessaging;
            }
        }

        public VersionControl VersionControl
        {
            set { }
            get
            {
                return versionControl;
            }
        }
    }
}
