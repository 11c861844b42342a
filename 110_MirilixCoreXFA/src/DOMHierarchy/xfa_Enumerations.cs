/*
 * Declares the enumerations for XFA template attribute values: stroke style, subform set relation,
 * submit format, caption placement, transfer encoding, traversal direction, paper trays, barcode
 * mode, data usage, vertical alignment, validation status and font weight. Most members carry an
 * XFAXMLEnum attribute that holds the attribute text exactly as written in the XML, so that
 * spelling is kept even where the member name must differ. Each enum is a plain int enum numbered
 * from zero in declaration order, so the first member is also the value of any unset field of that
 * type.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMHierarchy
{
	//=======================================================================
	//                            Stroke
	//=======================================================================

	public enum Stroke
	{
		/// <summary>
		/// solid is the zero value, so default(Stroke) reads as a solid edge.
		/// </summary>
		[XFAXMLEnum("solid")] 
		solid,
		[XFAXMLEnum("dashDot")] 
		dashDot,
		[XFAXMLEnum("dashDotDot")] 
		dashDotDot,
		[XFAXMLEnum("dashed")] 
		dashed,
		[XFAXMLEnum("dotted")] 
		dotted,
		[XFAXMLEnum("embossed")] 
		embossed,
		[XFAXMLEnum("etched")] 
		etched,
		[XFAXMLEnum("lowered")] 
		lowered,
		[XFAXMLEnum("raised")] 
		raised,
		/// <summary>
		/// Unlike the members above, underlined and Rounded have no XFAXMLEnum attribute.
		/// </summary>
		underlined,
		Rounded
	}


	//=======================================================================
	//                            SubFormSetRelation
	//=======================================================================
	public enum SubFormSetRelation
	{
		/// <summary>
		/// ordered is member zero and so the value of an unset SubFormSetRelation.
		/// </summary>
		[XFAXMLEnum("ordered")] ordered,
		[XFAXMLEnum("choice")] choice,
		[XFAXMLEnum("unordered")] unordered
	}


	//=======================================================================
	//                            SubmitFormat
	//=======================================================================

	public enum SubmitFormat
	{
		/// <summary>
		/// xdp is member zero, the value of an unset SubmitFormat.
		/// </summary>
		[XFAXMLEnum("xdp")] 
		xdp,
		[XFAXMLEnum("formdata")] 
		formdata,
		[XFAXMLEnum("pdf")] pdf,
		[XFAXMLEnum("urlencoded")] 
		urlencoded,
		[XFAXMLEnum("xfd")] xfd,
		[XFAXMLEnum("xml")] xml
	}

	//=======================================================================
	//                            TextLocation
	//=======================================================================

	public enum TextLocation
	{
		/// <summary>
		/// below is member zero, so an unset TextLocation reads as below.
		/// </summary>
		[XFAXMLEnum("below")] 
		below,
		[XFAXMLEnum("above")] 
		above,
		[XFAXMLEnum("aboveEmbedded")] 
		aboveEmbedded,
		[XFAXMLEnum("belowEmbedded")] 
		belowEmbedded,
		[XFAXMLEnum("none")] none
	}


	public enum TransferEncoding
	{
		[XFAXMLEnum("base64")] 
		base64,
		[XFAXMLEnum("none")] 
		none,
		[XFAXMLEnum("package")] 
		package
	}

	//=======================================================================
	//                            TraverseOperation
	//=======================================================================

	public enum TraverseOperation
	{
		[XFAXMLEnum("next")] 
		next,
		[XFAXMLEnum("back")] 
		back,
		[XFAXMLEnum("down")] 
		down,
		[XFAXMLEnum("first")] 
		first,
		[XFAXMLEnum("left")] left,
		[XFAXMLEnum("right")] 
		right,
		[XFAXMLEnum("up")] up
	}


	//=======================================================================
	//                            TrayIn
	//=======================================================================
	public enum TrayIn
	{
		/// <summary>
		/// The leading underscores let delegate stand as a member name, since it is a C# keyword,
		/// while the attribute keeps the spelling without the underscore.
		/// </summary>
		[XFAXMLEnum("auto")] _auto,
		[XFAXMLEnum("delegate")] _delegate,
		[XFAXMLEnum("pageFront")] _pageFront
	}

	//=======================================================================
	//                            TrayOut
	//=======================================================================

	public enum TrayOut
	{
		/// <summary>
		/// Same underscore naming as TrayIn, with only auto and delegate here.
		/// </summary>
		[XFAXMLEnum("auto")] _auto,
		[XFAXMLEnum("delegate")] _delegate
	}

	//=======================================================================
	//                            UpsMode
	//=======================================================================

	public enum UpsMode
	{
		[XFAXMLEnum("usCarrier")] 
		usCarrier,
		[XFAXMLEnum("internationalCarrier")] 
		internationalCarrier,
		[XFAXMLEnum("secureSymbol")] 
		secureSymbol,
		[XFAXMLEnum("standardSymbol")] 
		standardSymbol
	}

	//=======================================================================
	//                            Usage
	//=======================================================================
	public enum Usage
	{
		[XFAXMLEnum("exportAndImport")] 
		exportAndImport,
		[XFAXMLEnum("exportOnly")] 
		exportOnly,
		[XFAXMLEnum("importOnly")] 
		importOnly
	}


	//=======================================================================
	//                            VAlign
	//=======================================================================
	public enum VAlign
	{
		/// <summary>
		/// top is member zero, so an unset VAlign reads as top.
		/// </summary>
		[XFAXMLEnum("top")] top,
		[XFAXMLEnum("middle")] middle,
		[XFAXMLEnum("bottom")] bottom
	}

	//=======================================================================
	//                            ValidationStatus
	//=======================================================================
	public enum ValidationStatus
	{
		/// <summary>
		/// These members carry no XFAXMLEnum attribute, and Passed is the zero value.
		/// </summary>
		Passed,
		Warning,
		Error
	}

	//=======================================================================
	//                            Weight
	//=======================================================================
	public enum Weight
	{
		/// <summary>
		/// normal is zero and bold is one, so an unset Weight reads as normal.
		/// </summary>
		[XFAXMLEnum("normal")] normal,
		[XFAXMLEnum("bold")] bold
	}
}
