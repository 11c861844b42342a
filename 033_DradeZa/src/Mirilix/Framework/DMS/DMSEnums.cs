namespace Mirilix.Framework.DMS
{
	/// <summary>
	/// DMSState defines the state of the DMS class object
	/// </summary>
	public enum DMSState
	{
	    /// <summary>
	    /// Values are explicit so they stay fixed if members are reordered. error is -1, so it is
	    /// the only negative state, and default(DMSState) is start.
	    /// </summary>
	    start=0,
		initializing=1,
		ready=2,
		loggedIn=3,
		loggedOut=4,
		error=-1
	}

	/// <summary>
	/// IStudioPathString to be implemented by any object expecting to be part of a Studio Path
	/// </summary>
	public interface IStudioPathString
	{
		string ProjectID
		{
			get;
		}

		string ProjectPartialPath
		{
			get;
		}

		string Server
		{
			get;
		}
	}

	/// <summary>
	/// Enumerations for DMSHyperlinkMode flags
	/// </summary>
	[System.Flags]
	public enum	DMSHyperlinkMode
	{
		/// <summary>
		/// This is a flags enum: Absolute | Relative gives 3, meaning both modes. None = 0 means no
		/// mode, so test it with equality rather than HasFlag.
		/// </summary>
		None		= 0,
		Absolute	= 1,
		Relative	= 2	   //Relative
	}

	/// <summary>
	/// The values are implicit, so None = 0 is the default for an unset state. Append new states at
	/// the end.
	/// </summary>
	public enum ADMSCheckoutState
	{
		None,
		NotMe,
		ToMe,
		Rogue, //(ToMe but not in table)
		Conflict
	}

	/// <summary>
	/// Neither mode ends the checkout, as the member summaries describe. The first member, CheckIn,
	/// is the default value.
	/// </summary>
	public enum CheckInMode
	{
		/// <summary>
		/// This mode indicates checkin the document while maintaining the checkout status
		/// </summary>
		CheckIn,

		/// <summary>
		/// This mode indicates to just update the server copy of the document without ending the session.
		/// </summary>
		UpdateServerCopy
	}

	/// <summary>
	/// Enumeration for DMS document type filtering.
	/// </summary>
	public enum DMSFileFilterType
	{
		/// <summary>
		/// These are plain values, not flags: All is 2, not PDF | Image. Compare with equality.
		/// </summary>
		PDF = 0,
		Image = 1,
		All = 2,
		/// <summary>
		/// The extension the caller passes (e.g. ".bex") is the filter.
		/// </summary>
		Custom = 3,
		/// <summary>
		/// Page-set files (*.bex) and PDF files.
		/// </summary>
		SOLDAZA = 4
	}
}
