using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMConfig
{
	#region Enums

	/// <summary>
	/// The XML holds the number and the member name gives the version; for example "8" reads as
	/// XFA3_3. The members run from the highest level down, so their numeric order is the reverse
	/// of the values.
	/// </summary>
	public enum AdobeExtensionLevelContent
	{
		[XFAXMLEnum("unknown")]
		unknown,

		/// <summary>
		/// Member order here does not follow the XML value, so comparing members numerically would
		/// rank versions backwards.
		/// </summary>
		[XFAXMLEnum("8")]
		XFA3_3,

		[XFAXMLEnum("7")]
		XFA3_2,

		[XFAXMLEnum("6")]
		XFA3_1,

		[XFAXMLEnum("5")]
		XFA3_0,

		[XFAXMLEnum("4")]
		XFA2_9,

		[XFAXMLEnum("3")]
		XFA2_8,

		[XFAXMLEnum("2")]
		XFA2_7,

		[XFAXMLEnum("1")]
		XFA2_6
	}

	public enum AttributesContent
	{
		[XFAXMLEnum("preserve")]
		preserve,

		/// <summary>
		/// The underscore in delegate_load is part of the XML value and must be kept.
		/// </summary>
		[XFAXMLEnum("delegate_load")]
		delegate_load,

		[XFAXMLEnum("ignore")]
		ignore,

		[XFAXMLEnum("unknown")]
		unknown
	}

	public enum BatchOutputFormat
	{
		[XFAXMLEnum("none")]
		none,

		[XFAXMLEnum("concat")]
		concat,

		[XFAXMLEnum("zip")]
		zip,

		[XFAXMLEnum("zipCompress")]
		zipCompress
	}

	public enum BinaryValue
	{
		[XFAXMLEnum("0")]
		Zero,

		[XFAXMLEnum("1")]
		One
	}

	public enum ConformanceContent
	{
		[XFAXMLEnum("unknown")]
		unknown,
		
		[XFAXMLEnum("A")]
		A,
		
		[XFAXMLEnum("B")]
		B
	}

	/// <summary>
	/// XFA will attempt to pick a default typeface that matches the character set used, if it contains script.
	/// </summary>
	public enum DefaultTypefaceWritingScript
	{
		[XFAXMLEnum("Star")]
		Star,

		[XFAXMLEnum("Arabic")]
		Arabic,

		[XFAXMLEnum("Cyrillic")]
		Cyrillic,

		[XFAXMLEnum("EastEuropeanRoman")]
		EastEuropeanRoman,

		[XFAXMLEnum("Greek")]
		Greek,

		[XFAXMLEnum("Hebrew")]
		Hebrew,

		[XFAXMLEnum("Japanese")]
		Japanese,

		[XFAXMLEnum("Korean")]
		Korean,

		[XFAXMLEnum("Roman")]
		Roman,

		[XFAXMLEnum("SimplifiedChinese")]
		SimplifiedChinese,

		[XFAXMLEnum("Thai")]
		Thai,

		[XFAXMLEnum("TraditionalChinese")]
		TraditionalChinese,

		[XFAXMLEnum("Vietnamese")]
		Vietnamese
	}

	public enum DestinationValue
	{
		[XFAXMLEnum("unknown")]
		unknown,

		[XFAXMLEnum("pdf")]
		pdf,

		[XFAXMLEnum("pcl")]
		pcl,

		[XFAXMLEnum("ps")]
		ps,

		[XFAXMLEnum("webClient")]
		webClient,

		[XFAXMLEnum("zpl")] 
		zpl
	}

	public enum DynamicRenderContent
	{
		[XFAXMLEnum("unknown")]
		unknown,

		[XFAXMLEnum("forbidden")]
		forbidden,

		/// <summary>
		/// The @ prefix lets the member be called "required" with the same spelling as the XML
		/// value.
		/// </summary>
		[XFAXMLEnum("required")]
		@required
	}

	public enum DuplexOptionContent
	{
		[XFAXMLEnum("unknown")]
		unknown,

		[XFAXMLEnum("simplex")]
		simplex,

		[XFAXMLEnum("duplexFlipLongEdge")]
		duplexFlipLongEdge,

		[XFAXMLEnum("duplexFlipShortEdge")]
		duplexFlipShortEdge
	}

    public enum AutoSaveContent
    {
        [XFAXMLEnum("unknown")]
        unknown,

        /// <summary>
        /// Disables the exclamation mark and contextual menu in Reader. In a batch application, the
        /// form is not flagged when it is modified. Disabling autoSave is not recommended; in
        /// addition, the document shouldn't be changed when autoSave is disabled, because the
        /// changes can be lost.
        /// </summary>
        [XFAXMLEnum("disabled")]
        disabled,

        /// <summary>
        /// Enables the exclamation mark and contextual menu in Reader, and marks the form in
        /// batch. To autosave correctly, the XFA form requires a save button, such as the
        /// SaveOrRetrieve button.
        /// </summary>
        [XFAXMLEnum("enabled")]
        enabled
    }

	public enum EncryptionLevelContent
	{
		/// <summary>
		/// This member has no XML mapping, unlike the other members.
		/// </summary>
		unknown,

		/// <summary>
		/// Identifiers cannot start with a digit, so an underscore is added; the XML values "40bit"
		/// and "128bit" stay unchanged.
		/// </summary>
		[XFAXMLEnum("40bit")]
		_40bit,

		[XFAXMLEnum("128bit")]
		_128bit
	}

	public enum ADBE_JSConsoleContent
	{
		[XFAXMLEnum("unknown")]
		unknown,

		/// <summary>
		/// The underscore is added because "delegate" is a C# keyword; the XML value is still
		/// "delegate".
		/// </summary>
		[XFAXMLEnum("delegate")]
		_delegate,

		/// <summary>
		/// These values are capitalised, unlike the other enums, so the XML must match them
		/// exactly.
		/// </summary>
		[XFAXMLEnum("Enable")]
		Enable,

		[XFAXMLEnum("Disable")]
		Disable
	}

    #endregion Enums
}
