using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Security.Permissions;
using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;

namespace SelviDex
{
	#region Enums

	/// <summary>
	/// Result of a save-as run: zero means success, every failure is negative, so callers can test
	/// for a value below zero.
	/// </summary>
	public enum pbSaveAsResultEnu
	{
		/// <summary>
		/// Positive, so a result still holding its start value is neither success nor any listed
		/// failure.
		/// </summary>
		StartValue			= 1,
		SaveAsSuccessful	=  0,		// set when save as was successful

		// Errors
		NoPsFiles			= -1,			// no PS file specified
		/// <summary>
		/// There is no -2 member here.
		/// </summary>
		ConverterNotAvail	= -3,			// specified converter not available
		FileTypeNotAvail	= -4,			// specified file type not available, but converter is there
		CreateTempTargetPsFailed		= -5,			// creation of temporary target Ps failed
		AddingJobOptionsFailed			= -6,			// adding job options failure
		AddingPsFileFailed				= -7,			// adding psfile failed
		AddingPdfMarksFailed			= -8,			// adding pdf marks failed
		ConverterFailed					= -9,			// failure occured during conversion
		DeleteExistingTargetFailed		= -10,			// checking for existing targets failed
		MoveToTargetFailed				= -11,			// move to target failed
		ViewerNotInstalled				= -12,			// viewer is not installed
		NotRegisteredFailed				= -13,
		BlankTargetFileName				= -14,
		RegSettingsNotFound				= -15,
		UserCancel						= -16,
	}//end enum

	/// <summary>
	/// Members run from 0 upward in order of growing colour depth.
	/// </summary>
	public enum pbColorDepthEnu
	{
		cMonochrome = 0,
		cGrayScale = 1,
		c16Color = 2,
		c256Color = 3,
		c24BitColor = 4
	}//end enum

	#endregion
}
