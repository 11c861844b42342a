using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that provides access to settings shared between output formats.
    /// </summary>
    class Common : ConfigurationElement
    {
        public override string className
        {
            get { return "common"; }
        }

        /// <summary>
        /// Maps each single-occurrence child element name to its wrapper type; the keys must match
        /// the names passed to GetNode below.
        /// </summary>
        static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
        {
            {"data", typeof(Data)},
            {"locale", typeof(Locale)},
            {"localeSet", typeof(LocaleSet)},
            {"messaging", typeof(Messaging)},
            {"suppressBanner", typeof(SuppressBanner)},
            {"template", typeof(Template)},
            {"validationMessaging", typeof(ValidationMessaging)},
            {"versionControl", typeof(VersionControl)}
        };

        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        /// <summary>
        /// Log elements may repeat, so they are registered as children rather than as properties.
        /// </summary>
        static IReadOnlyDictionary<string, System.Type> _childrenClassKeys = new Dictionary<string, System.Type>
        {
            {"log", typeof(Log)},
        };
        public override IReadOnlyDictionary<string, System.Type> ChildrenClassTypes
        {
            get { return _childrenClassKeys; }
        }

        protected override DOMRoots.XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }

        public Common(XElement pElem)
            : base(pElem)
        {
        }

        /// <summary>
        /// Gets the element that provides access to settings shared between output formats 
        /// that relate to loading data from a source, either an XML-based data file 
        /// or an XFA-based form data file.
        /// </summary>
        public Data Data
        {
            get { return (Data)GetNode("data"); }
        }

        /// <summary>
        /// Gets the element that provides access to the elements that specify the as-declared global locale.
        /// </summary>
        /// <remarks>
        /// Has properties such as country, desc, name and unencryptedTimestamp
        /// </remarks>
        public Locale Locale
        {
            get { return (Locale)GetNode("locale"); }
        }

        /// <summary>
        /// Gets the element that allows to specify and redefine the global set of locales available for conversion.
        /// </summary>
        /// <remarks>
        /// available properties include type and children include locale
        /// </remarks>
        public LocaleSet LocaleSet
        {
            get { return (LocaleSet)GetNode("localeSet"); }
        }

        /// <summary>
        /// Gets the element that provides access to settings shared between output formats that 
        /// relate to message severity and presence.
        /// </summary>
        /// <remarks>
        /// properties include ignore.severity and properties severity, present and messageId
        /// </remarks>
        public Messaging Messaging
        {
            get { return (Messaging)GetNode("messaging"); }
        }

        /// <summary>
        /// Gets the element that tells the interactive viewer to suppress showing banners.
        /// </summary>
        public SuppressBanner SuppressBanner
        {
            get { return (SuppressBanner)GetNode("suppressBanner"); }
        }      

        /// <summary>
        /// Gets the element that provides access to settings shared between output formats that relate to the form template.
        /// </summary>
        public Template Template
        {
            get { return (Template)GetNode("template"); }
        }

        /// <summary>
        /// Returns null when no validationMessaging child exists.
        /// </summary>
        public ValidationMessaging ValidationMessaging
        {
            get { return (ValidationMessaging)GetNode("validationMessaging"); }
        }

        /// <summary>
        /// Gets the element that provides access to settings for the versioning of forms or of fields.
        /// </summary>
        public VersionControl VersionControl
        {
            get { return (VersionControl)GetNode("versionControl"); }
        }

        /// <summary>
        /// Gets the list of log child elements.
        /// </summary>
        public IReadOnlyList<Log> Logs
        {
            // Cast throws if a node under the "log" key is not a Log.
            get { return GetNodes("log").Cast<Log>().ToList(); }
        }
    }
}
