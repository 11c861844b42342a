/*
 * Holds the plugin's result codes and option enums. In the two result enums, zero means success
 * and negative values mean failures. In AddToPubDocResultEnu, positive values mark warnings, so
 * callers can separate the outcomes by sign. The other enums choose units, colour depth, window
 * state, plugin mode, batch form, optimisation, page setup type, host application and what to
 * plot.
 */
#pragma warning disable CS1591
namespace SelviDex
{
	/// <summary>
	/// Values greater than zero are warnings after which the page was still added. Zero is success,
	/// and each negative value names a distinct failure, from user cancel to a missing layout.
	/// </summary>
	public enum AddToPubDocResultEnu
	{
		pbWarnMissingDependency = 2,
		pbWarnAcadPlotTypeNotSupportAnnotations = 1,
		pbAddToPubDocSuccessful = 0,
		pbUserCancelled = -1,
		pbRuntimeError = -2,
		pbCreateMirilixComponentsFailed = -3,
		pbNativeAppActiveXFailure = -4,
		pbNativePlotSettingsNotExist = -5,
		pbLocateAnnotationCoordSysFailed = -6,
		pbAcadSetPlotterSearchFolderFailed = -7,
		pbAcadSetPlotterFailed = -8,
		pbAcadSetMediaFailed = -9,
		pbAcadSetViewFailed = -10,
		pbAcadPsPrinterDriverNotAvail = -11,
		pbAddPstoPubDocFailed = -12,
		pbLayoutNotExist = -13
	}

	/// <summary>
	/// Unknown is -1, so it sits outside the two valid unit values.
	/// </summary>
	public enum MediaUnits
	{
		Unknown = -1,
		Inches = 0,
		Millimeters = 1
	}

	public enum PbColorDepthEnu
	{
		CMonochrome = 0,
		CGrayScale = 1,
		C16Color = 2,
		C256Color = 3,
		C24BitColor = 4
	}

	/// <summary>
	/// StartValue is 1, above success and every failure code, so it cannot be mistaken for a real
	/// result.
	/// </summary>
	public enum PbSaveAsResultEnu
	{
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
		UserCancel = -16
	}

	public enum PbWindowStateEnu
	{
		pbNorm = 1,
		pbMin = 2,
		pbMax = 3
	}

	public enum epbPluginMode
	{
		NORMAL = 0,
		BATCH = 1
	}

	public enum pbBatchForm
	{
		pbExisting = 0,
		pbRedux = 1
	}

	public enum pbOptimize
	{
		pbPdfSize = 0,
		pbPdfQuality = 1
	}

	/// <summary>
	/// pbNoPageSetup is -1, below the four real setup kinds numbered from zero.
	/// </summary>
	public enum pbPageSetupTypeEnu
	{
		pbNoPageSetup = -1,
		pbNativePageSetup = 0,
		pbCustomPageSetup = 1,
		pbGlobalPageSetup = 2,
		pbApplicationCustomPageSetup = 3
	}

	public enum pbPluginType
	{
		AutoCAD = 0,
		Revit = 1,
		NavisWorks = 2,
		SolidWorks = 3,
		Word = 4,
		Excel = 5,
		PowerPoint = 6,
		Outlook = 7
	}

	public enum pbResult
	{
		pbSuccess = 0,
		pbNativeAppTypeUnknown = -1,
		pbCreateNativeAppPluginFailed = -2,
		pbCreateNativeAppFailed = -3
	}

	public enum pbUnitsEnu
	{
		pbInches = 0,
		pbMillimeters = 1
	}

	public enum pbWhatToPlot
	{
		pbCurrentTab = 0,
		pbPdfAllTabs = 1
	}
#pragma warning restore CS1591
}
