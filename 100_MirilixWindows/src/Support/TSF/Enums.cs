using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	/// <summary>
	/// Values for the first argument to ITextStoreACP3::QueryInsert.
	/// </summary>
	[Guid("5A886226-AE9A-489B-B991-2B1E25EE59A9")]
	public enum TfAnchor
	{
		/// <summary>
		/// Members take implicit values starting at zero, so the order must match the native
		/// enumeration the COM call expects.
		/// </summary>
		TF_ANCHOR_START,

		TF_ANCHOR_END
	}

	[Guid("BAA898F2-0207-4643-92CA-F3F7B0CF6F80")]
	public enum TfCandidateResult
	{
		/// <summary>
		/// Implicit values 0, 1, 2 cross the COM boundary as integers; reordering changes their
		/// meaning.
		/// </summary>
		CAND_FINALIZED,

		CAND_SELECTED,

		CAND_CANCELED
	}

	[Guid("CF610F06-2882-46F6-ABE5-298568B664C4")]
	public enum TfGravity
	{
		TF_GRAVITY_BACKWARD,

		TF_GRAVITY_FORWARD
	}

	[Guid("F399A969-9E97-4DDD-B974-2BFB934CFBC9")]
	public enum TfLBBalloonStyle
	{
		TF_LB_BALLOON_RECO,
		TF_LB_BALLOON_SHOW,
		TF_LB_BALLOON_MISS
	}

	/// <summary>
	/// Specifies mouse clicks for events in notification and command menus.
	/// </summary>
	[Guid("8FB5F0CE-DFDD-4F0A-85B9-8988D8DD8FF2")]
	public enum TfLBIClick
	{
		/// <summary>
		/// Explicit values reverse the declaration order: left is 2 and right is 1, so do not
		/// renumber these by position.
		/// </summary>
		TF_LBI_CLK_LEFT = 2,

		/// <summary>
		/// Kept explicit so a reorder of members cannot change what the native side receives.
		/// </summary>
		TF_LBI_CLK_RIGHT = 1
	}

	[Guid("603553CF-9EDD-4CC1-9ECC-069E4A427734")]
	public enum TfLayoutCode
	{
		TF_LC_CREATE,
		TF_LC_CHANGE,
		TF_LC_DESTROY
	}

	/// <summary>
	/// Specifies which SAPI object to query
	/// </summary>
	[Guid("36ADB6D9-DA1F-45D8-A499-86167E0F936B")]
	public enum TfSapiObject
	{
		/// <summary>
		/// The position of each member is its value, so new members belong only at the end.
		/// </summary>
		GETIF_RESMGR,
		GETIF_RECOCONTEXT,
		GETIF_RECOGNIZER,
		GETIF_VOICE,
		GETIF_DICTGRAM,
		GETIF_RECOGNIZERNOINIT
	}

	/// <summary>
	/// Specifies the shift direction for selection
	/// </summary>
	[Guid("1E512533-BBDC-4530-9A8E-A1DC0AF67468")]
	public enum TfShiftDir
	{
		TF_SD_BACKWARD,

		TF_SD_FORWARD
	}

	[Guid("05FCF85B-5E9C-4C3E-AB71-29471D4F38E7")]
	public enum TsActiveSelEnd
	{
		/// <summary>
		/// TS_AE_NONE is zero, which makes it the value of a default-initialized field.
		/// </summary>
		TS_AE_NONE,

		TS_AE_START,

		TS_AE_END
	}

	[Guid("DAA8601E-7695-426F-9BB7-498A6AA64B68")]
	public enum TsGravity
	{
		TS_GR_BACKWARD,

		TS_GR_FORWARD
	}

	[Guid("7899D7C4-5F07-493C-A89A-FAC8E777F476")]
	public enum TsLayoutCode
	{
		/// <summary>
		/// Declared separately from TfLayoutCode; both number create, change and destroy as 0, 1,
		/// 2.
		/// </summary>
		TS_LC_CREATE,

		TS_LC_CHANGE,

		TS_LC_DESTROY
	}

	/// <summary>
	/// Specifies a type associated with a run.
	/// </summary>
	[Guid("033B0DF0-F193-4170-B47B-141AFC247878")]
	public enum TsRunType
	{
		/// <summary>
		/// The run can contain composition or result text.
		/// </summary>
		TS_RT_PLAIN,

		/// <summary>
		/// The run contains hidden text.
		/// </summary>
		TS_RT_HIDDEN,

		/// <summary>
		/// The run contains opaque data that must treated as contents.
		/// </summary>
		TS_RT_OPAQUE
	}

	[Guid("898E19DF-4FB4-4AF3-8DAF-9B3C1145C79D")]
	public enum TsShiftDir
	{
		TS_SD_BACKWARD,

		TS_SD_FORWARD
	}

	/// <summary>
	/// Holds HRESULT values, not Win32 error codes; the high-bit codes need unchecked casts to fit
	/// a signed int.
	/// </summary>
	public enum Win32Error
	{
		/// <summary>
		/// Success.
		/// </summary>
		S_OK = 0x00000000,

		/// <summary>
		/// Success but weird.
		/// </summary>
		S_FALSE = 0x00000001,

		/// <summary>
		/// Unspecified error.
		/// </summary>
		E_FAIL = unchecked((int)0x80004005),

		/// <summary>
		/// Invalid argument. TF_E_INVALIDPOS, TS_E_INVALIDPOS, TF_E_INVALIDPOINT, and
		/// TS_E_INVALIDPOINT also use this value.
		/// </summary>
		E_INVALIDARG = unchecked((int)0x80070057),

		/// <summary>
		/// Not implemented.
		/// </summary>
		E_NOTIMPL = unchecked((int)0x80004001),

		/// <summary>
		/// A request is pending.
		/// </summary>
		E_PENDING = unchecked((int)0x8000000A),

		/// <summary>
		/// The storage media is full.
		/// </summary>
		/// <remarks>
		/// TF_E_STACKFULL and TS_E_FORMAT also use this value.
		/// </remarks>
		STG_E_MEDIUMFULL = unchecked((int)0x80030070),

		/// <summary>
		/// An attempt to change a committed (saved) version of the data was made.
		/// </summary>
		/// <remarks>
		/// TS_E_READONLY also uses this value.
		/// </remarks>
		STG_E_REVERTED = unchecked((int)0x80030102),

		/// <remarks>
		/// TF_E_ALREADY_EXISTS also uses this value.
		/// </remarks>
		CONNECT_E_ADVISELIMIT = unchecked((int)0x80040201)
	}
}
