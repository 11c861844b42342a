using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies PDF output settings.<br/>
	///  Children: adobeExtensionLevel batchOutput compression creator encryption fontInfo interactive linearized openAction pdfa producer renderPolicy scriptModel silentPrint submitFormat tagged version viewerPreferences xdc<br/>
	/// </summary>
	internal class Pdf : ConfigurationElement
	{
		/// <summary>
		/// Each key must equal the child's className for its typed getter to work. version and type
		/// are not the System types, since the file imports System while these classes are resolved
		/// from this namespace.
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>()
		{
			{ "adobeExtensionLevel", typeof(AdobeExtensionLevel) },
			{ "batchOutput", typeof(BatchOutput) },
			{ "compression", typeof(Compression) },
			{ "creator", typeof(Creator) },
			{ "encryption", typeof(Encryption) },
			{ "fontInfo", typeof(FontInfo) },
			{ "interactive", typeof(Interactive) },
			{ "linearized", typeof(Linearized) },
			{ "openAction", typeof(OpenAction) },
			{ "pdfa", typeof(Pdfa) },
			{ "producer", typeof(Producer) },
			{ "renderPolicy", typeof(RenderPolicy) },
			{ "scriptModel", typeof(ScriptModel) },
			{ "silentPrint", typeof(SilentPrint) },
			{ "submitFormat", typeof(SubmitFormat) },
			{ "tagged", typeof(Tagged) },
			{ "version", typeof(Version) },
			{ "viewerPreferences", typeof(ViewerPreferences) },
			{ "xdc", typeof(Xdc) },
		};
		/// <summary>
		/// <para></para>
		/// <para>Children: adobeExtensionLevel batchOutput compression creator encryption fontInfo interactive linearized openAction pdfa producer renderPolicy scriptModel silentPrint submitFormat tagged version viewerPreferences xdc</para>
		/// </summary>
		public override string className => "pdf";

		/// <summary>
		/// <para></para>
		/// <para>Children: adobeExtensionLevel batchOutput compression creator encryption fontInfo interactive linearized openAction pdfa producer renderPolicy scriptModel silentPrint submitFormat tagged version viewerPreferences xdc</para>
		/// </summary>
		protected override XFAList _xfaList => nodes;

		/// <summary>
		/// <para></para>
		/// <para>Children: adobeExtensionLevel batchOutput compression creator encryption fontInfo interactive linearized openAction pdfa producer renderPolicy scriptModel silentPrint submitFormat tagged version viewerPreferences xdc</para>
		/// </summary>
		public Pdf(XElement pElem) : base(pElem) { }
		/// <summary>
		///  Dictionary of config skeleton property names/<br/>
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;
		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public AdobeExtensionLevel AdobeExtensionLevel => (AdobeExtensionLevel)GetNode("adobeExtensionLevel");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public BatchOutput BatchOutput => (BatchOutput)GetNode("batchOutput");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public Compression Compression => (Compression)GetNode("compression");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public Creator Creator => (Creator)GetNode("creator");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public Encryption Encryption => (Encryption)GetNode("encryption");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public FontInfo FontInfo => (FontInfo)GetNode("fontInfo");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public Interactive Interactive => (Interactive)GetNode("interactive");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public Linearized Linearized => (Linearized)GetNode("linearized");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public OpenAction OpenAction => (OpenAction)GetNode("openAction");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public Pdfa Pdfa => (Pdfa)GetNode("pdfa");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public Producer Producer => (Producer)GetNode("producer");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public RenderPolicy RenderPolicy => (RenderPolicy)GetNode("renderPolicy");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public ScriptModel ScriptModel => (ScriptModel)GetNode("scriptModel");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public SilentPrint SilentPrint => (SilentPrint)GetNode("silentPrint");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public SubmitFormat SubmitFormat => (SubmitFormat)GetNode("submitFormat");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public Tagged Tagged => (Tagged)GetNode("tagged");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public Version Version => (Version)GetNode("version");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public ViewerPreferences ViewerPreferences => (ViewerPreferences)GetNode("viewerPreferences");

		/// <summary>
		///  Gets the config element.<br/>
		///  Content<br/>
		/// </summary>
		public Xdc Xdc => (Xdc)GetNode("xdc");
	}
}
