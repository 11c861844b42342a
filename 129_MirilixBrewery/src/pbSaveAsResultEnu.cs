namespace Mirilix.Brewery {
	/// <summary>
	/// Return value enumeration for <see cref="ISaveHelper.SaveAs"/>.
	/// </summary>
	public enum pbSaveAsResultEnu {
		/// <summary>Unexpected value, should not be returned.</summary>
		StartValue = 1,
		/// <summary>
		/// The converter has finished and the 'target' PDF or PostScript file has been 
		/// created succesfully
		/// </summary>
		SaveAsSuccessful = 0,
		/// <summary>
		/// Prior to calling <see cref="ISaveHelper.SaveAs"/>, you must call one or more 
		/// <see cref="ISaveHelper.AddPsFile(string, pbPsFileTypeEnu)"/> calls to tell 
		/// the converter which files to work on.
		/// </summary>
		NoPsFiles = -1,
		/// <summary>The target converter does not exist.</summary>
		ConverterNotAvail = -3,
		/// <summary>
		/// An invalid value was given for target file type.
		/// </summary>
		FileTypeNotAvail = -4,
		/// <summary>
		/// Could not create a temporary target PostScript file.  Usually this indicates that the 
		/// post run processing could not be launced -- make sure this, and DradeZa.exe, exist 
		/// at the location specified by <i>HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\
		/// Mirilix PDF\\Main \\AppPath</i> key.
		/// </summary>
		CreateTempTargetPsFailed = -5,
		/// <summary>
		/// The converter encountered an error adding the PostScript file or job options.  
		/// Typically this indicates that the PostScript file or job options file cannot 
		/// be found at the specified location.
		/// </summary>
		AddingJobOptionsFailed = -6,
		/// <summary>
		/// The converter encountered an error adding the PostScript file.
		/// </summary>
		AddingPsFileFailed = -7,
		/// <summary>
		/// Mirilix PDF Special -- An error occurred adding PDF marks to the list of PDF Marks to be applied to you PS file
		/// </summary>
		AddingPdfMarksFailed = -8,
		/// <summary>
		/// Indicates that the engine failed to process the PostScript file into a PDF file
		/// </summary>
		ConverterFailed = -9,
		/// <summary>
		/// Attempted to delete existing target PDF file, but failed to do so, and the target PDF
		/// option is not append.
		/// </summary>
		DeleteExistingTargetFailed = -10,
		/// <summary>
		/// Failed to move the temporary PDF file to the provided target
		/// </summary>
		MoveToTargetFailed = -11,
		/// <summary>
		/// You must have a Mirilix PDF installed on your computer to convert the document 
		/// to PDF file format.  Either the viewer is not installed, or the files cannot 
		/// be found at the expected location.
		/// </summary>
		ViewerNotInstalled = -12,
		/// <summary>
		/// A temporary PostScript file (typically AutoCAD's file) cannot be converted since 
		/// the current Mirilix PDF is not registered with your bookmark.  To convert the temporary 
		/// PostScript file either open a Word or a Mirilix PDF file, or register the current 
		/// Mirilix PDF with a bookmark.  When you can successfully convert a Word or Mirilix PDF file 
		/// codes will start working for all file formats.
		/// </summary>
		NotRegisteredFailed = -13,
		/// <summary>
		/// An blank file name was provided to a function for a file name or directory
		/// </summary>
		BlankTargetFileName = -14,
		/// <summary>
		/// Could not find the registry location 
		/// <i>HKEY_LOCAL_MACHINE\Software\Mirilix Software\Mirilix PDF</i>
		/// </summary>
		RegSettingsNotFound = -15,
		/// <summary>
		/// User pressed the cancel button before launching the PDF
		/// </summary>
		UserCancel = -16,
		/// <summary>
		/// An error occurred while attempting to convert the PDF to PDF-A format.  This error
		/// is usually caused when the user has not selected a license level that includes PDF-A
		/// capability.  For example, a user should be using a Pro or higher license level if 
		/// attempting to convert PDFs to PDF-A.  Contact your Mirilix PDF representative to 
		/// get new license keys (e.g. pro) if your company needs it.
		/// </summary>
		PDFAFailed = -17,
		/// <summary>
		/// This is a special Brewry encoded errorr code for Mirilix PDF attempting to have
		/// it's proprietay DLLs access the secure file.
		/// </summary>
		AppendAuthorizationFailed = -18,

		/// <summary>
		/// An error occurred while attempting to convert a secure PDF file (e.g. one
		/// that has a password and/or encrypted).
		/// </summary>
		ConverterFailedOnSecureFile = -19
	}
}
