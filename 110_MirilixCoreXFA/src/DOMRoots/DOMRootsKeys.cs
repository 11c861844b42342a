/*
 * Constant names for the XFA root packets, the locale and source sets, data description and the
 * event, host, layout and signature pseudo models. KEY_LOCALE here holds "localeSet", the same
 * text as LocaleSetKeys.KEY_LOCALESET, while LocaleSetKeys.KEY_LOCALE holds "locale".
 */
namespace Mirilix.Core.XFA.DOMRoots
{
	static class DOMRootsKeys
	{
		public const string KEY_XFA 			= "xfa";
		public const string KEY_TEMPLATE 		= "template";
		public const string KEY_DATASETS 		= "datasets";
		public const string KEY_DATA 			= "data";
		public const string KEY_DATAMODEL 		= "dataModel";
		public const string KEY_FORM 			= "form";
		public const string KEY_CONFIG 			= "config";
		public const string KEY_LOCALE 			= "localeSet";
		public const string KEY_SOURCESET 		= "sourceSet";
		public const string KEY_DATADESCRIPTION = "dataDescription";
        public const string KEY_EVENTPSEUDOMODEL = "event";
        public const string KEY_HOSTPSEUDOMODEL = "host";
        public const string KEY_LAYOUTPSEUDOMODEL = "layout";
        public const string KEY_SIGNATUREPSEUDOMODEL = "signature";
    }
}
