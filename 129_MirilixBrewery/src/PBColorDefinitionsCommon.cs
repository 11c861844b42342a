/*
 * Declares shared enums for PostScript file kinds, save-as outcomes, printers, converters and the
 * results of adding a PostScript file. It also declares PostProcessEvent, a callback that receives
 * a file type, a color depth and a source list and returns a list.
 */
using System.Collections;
using Microsoft.Win32;

using Mirilix.Core.Utilities;

namespace Mirilix.Brewery
{
	public enum PbPsFileTypeEnu
	{
		GenericPsFile = 0,
		AcadPsFile = 1
	}
	public enum PbSaveAsResultEnu
	{
		/// <summary>
		/// StartValue is the only positive member and success is 0, so every negative value is a
		/// failure code; -2 has no member.
		/// </summary>
		StartValue = 1,
		SaveAsSuccessful = 0,
		NoPsFiles = -1,
		ConverterNotAvail = -3,
		FileTypeNotAvail = -4,
		CreateTempTargetPsFailed = -5,
		AddingJobOptionsFailed = -6,
		AddingPsFileFailed = -7,
		AddingPdfMarksFailed = -8,
		ConverterFailed = -9,
		DeleteExistingTargetFailed = -10,
		MoveToTargetFailed = -11,
		ViewerNotInstalled = -12,
		NotRegisteredFailed = -13,
		BlankTargetFileName = -14,
		RegSettingsNotFound = -15,
		UserCancel = -16,
		PdfaFailed = -17,
		AppendAuthorizationFailed = -18,
		ConverterFailedOnSecureFile = -19
	}
	public enum PbPrinterEnu
	{
		MirilixPrinter = 0
	}
	public enum PbConverterEnu
	{
		MirilixConverter = 0,
		KdAdobeDistiller = 1,
		BbDistiller = 2,
		WordPlugin = 3,
		PdfCreator = 4
	}
	public enum PbAddPsFileResultEnu
	{
		Success = 0,
		PsFileMissing = -1,
		SpecialTypeUnknown = -2,
		JobOptionsFileMissing = -4,
		RegistryError = -5
	}

	public delegate ArrayList PostProcessEvent(ConverterFileType pFileType, ConverterColorDepth pColorDepth, ArrayList pSource);
}
