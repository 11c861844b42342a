namespace Mirilix.Brewery {
	/// <summary>
	/// Return value enumeration for <see cref="ISaveHelper.AddPsFile(string, pbPsFileTypeEnu)"/>
	/// </summary>
	public enum pbAddPsFileResultEnu {
		/// <summary>
		/// Successfully processsed the PostScript file and saved the job options
		/// </summary>
		Success = 0,
		/// <summary>
		/// The PostScript file could not be found at the provided location
		/// </summary>
		PsFileMissing = -1,
		/// <summary>
		/// Unrecognized value provided for pbSpecialPsType
		/// </summary>
		SpecialTypeUnknown = -2,
		/// <summary>
		/// The expected PostScript job options file could not be found.  This usually 
		/// indicates that PostScript Cleaner 4.5 is not installed or installed into
		/// a different directory than the Mirilix PDF program is installed.  Please
		/// ensure that PostScript Cleaner 4.5 is installed in the same directory
		/// -- e.g. C:\Windows, C:\Windows\SysWOW64 etc. as Mirilix PDF.
		/// </summary>
		JobOptionsFileMissing = -4,
		/// <summary>
		/// The expected Mirilix PDF registry keys are missing or cannot be accessed.
		/// </summary>
		RegistryError = -5
	};
}
