namespace Mirilix.AcadAddin
{
	/// <summary>
	/// What the plug-in's commands answer: PushbuttonPub's SaveToPDF, SaveToFileName, ShowBluePrint, ShowSettings,
	/// ShowBatchRedux, ShowHelp2, ShowAbout and ShowLog return 1 when done.
	/// </summary>
	public enum pbSaveState
	{
		pbSaveState_DONE = 1
	}

	public enum pbBluePrintState
	{
		pbBluePrintState_DONE = 1
	}

	public enum pbSettingState
	{
		pbSettingState_DONE = 1
	}

	public enum pbBatchState
	{
		pbBatchState_DONE = 1
	}

	public enum pbHelpState
	{
		pbHelpState_DONE = 1
	}

	public enum pbAboutState
	{
		pbAboutState_DONE = 1
	}

	public enum pbLogState
	{
		pbLogState_DONE = 1
	}

	/// <summary>
	/// What PushbuttonPub.WhatToPlot answers: 0 plots the layouts the user selected.
	/// </summary>
	public static class PbPlotType
	{
		public const int pbPlotType_LAYOUTS = 0;
	}

	/// <summary>
	/// The progress form's Result: 1 when the work ended it, 2 otherwise (as FormProgressAcad keeps it).
	/// </summary>
	public enum ResultType
	{
		Success = 1,
		Fail = 2
	}
}
