/*
 * Declares managed COM interop views of enumerations and interfaces in the FREngine namespace.
 * TypeIdentifier attributes make each type equivalent to the type library's type with the same
 * GUID and name, even across assemblies. Interface members are InternalCall stubs, so each call is
 * routed through COM to the native object.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace FREngine
{
	/// <summary>
	/// Values cross to native code as plain ints, so each number must match the library's constant;
	/// renumbering changes meaning.
	/// </summary>
	[TypeIdentifierAttribute("12000000-0000-1056-976E-008048D53AE3", "FREngine.PDFExportModeEnum")]
	public enum PDFExportModeEnum : int
	{
		PEM_TextWithPictures = 0,
		PEM_TextOnImage = 1,
		PEM_ImageOnText = 2,
		PEM_ImageOnly = 3,
		PEM_TextOnly = 4,
	}

	[TypeIdentifierAttribute("12000000-0000-1056-976E-008048D53AE3", "FREngine.PDFExportScenarioEnum")]
	public enum PDFExportScenarioEnum : int
	{
		PES_MaxQuality = 0,
		PES_Balanced = 1,
		PES_MinSize = 2,
		PES_MaxSpeed = 3,
	}

	[TypeIdentifierAttribute("12000000-0000-1056-976E-008048D53AE3", "FREngine.PageProcessingStageEnum")]
	public enum PageProcessingStageEnum : int
	{
		PPS_Open = 0,
		PPS_Preprocess = 1,
		PPS_Analysis = 2,
		PPS_Recognition = 3,
		PPS_Synthesis = 4,
		PPS_Export = 5,
		PPS_UserUpdate = 6,
	}

	[TypeIdentifierAttribute("12000000-0000-1056-976E-008048D53AE3", "FREngine.ThreeStatePropertyValueEnum")]
	public enum ThreeStatePropertyValueEnum : int
	{
		TSPV_Yes = 0,
		TSPV_No = 1,
		TSPV_Auto = 2,
	}

	/// <summary>
	/// The empty TypeIdentifier makes this type match by the Guid above.
	/// </summary>
	[ComImportAttribute()]
	[GuidAttribute("1200109E-0000-1056-976E-008048D53AE3")]
	[TypeIdentifierAttribute()]
	public interface ITextBlock : IBlock
	{
		[DispIdAttribute(52)]
		IText Text
		{
			// The result comes back as a native interface pointer inside a runtime callable
			// wrapper.
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			[DispIdAttribute(52)]
			get;
		}
	}

	[ComImportAttribute()]
	[GuidAttribute("120010A1-0000-1056-976E-008048D53AE3")]
	[TypeIdentifierAttribute()]
	public interface ITextLanguage
	{
		[DispIdAttribute(4)]
		IBaseLanguages BaseLanguages
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			[DispIdAttribute(4)]
			get;
		}
		/// <summary>
		/// From is passed as an interface pointer.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[DispIdAttribute(8)]
		void CopyFrom([In, MarshalAs(UnmanagedType.Interface)] ITextLanguage From);
	}
}
