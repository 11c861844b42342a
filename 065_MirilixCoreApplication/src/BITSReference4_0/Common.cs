/*
 * Declares managed counterparts of Background Intelligent Transfer Service COM types: job type and
 * job state enums, a GUID layout, and the job callback and job error interfaces. Each
 * TypeIdentifier attribute marks its type as equivalent to an identically identified type
 * elsewhere, so the runtime can treat both as one type.
 */
using System;
using System.Runtime.InteropServices;

namespace BITSReference4_0
{
	#region BG_JOB_TYPE enum
	[
	  TypeIdentifier("BB6DF56A-CACE-11DC-9992-0019B93A3A84", "BITSReference4_0.BG_JOB_TYPE")
	]
	public enum BG_JOB_TYPE
	{
		/// <summary>
		/// Enum values cross the COM boundary as integers, so each must keep its native number;
		/// reordering or renumbering breaks interop.
		/// </summary>
		BG_JOB_TYPE_DOWNLOAD = 0,
		BG_JOB_TYPE_UPLOAD = 1,
		BG_JOB_TYPE_UPLOAD_REPLY = 2
	} // BG_JOB_TYPE

	#endregion BG_JOB_TYPE enum

	#region BG_JOB_STATE enum
	[
	  TypeIdentifier("BB6DF56A-CACE-11DC-9992-0019B93A3A84", "BITSReference4_0.BG_JOB_STATE")
	]
	public enum BG_JOB_STATE
	{
		BG_JOB_STATE_QUEUED = 0,
		BG_JOB_STATE_CONNECTING = 1,
		BG_JOB_STATE_TRANSFERRING = 2,
		BG_JOB_STATE_SUSPENDED = 3,
		BG_JOB_STATE_ERROR = 4,
		BG_JOB_STATE_TRANSIENT_ERROR = 5,
		BG_JOB_STATE_TRANSFERRED = 6,
		BG_JOB_STATE_ACKNOWLEDGED = 7,
		BG_JOB_STATE_CANCELLED = 8
	} // BG_JOB_STATE

	#endregion BG_JOB_STATE enum

	#region GUID structure
	/// <summary>
	/// Sequential layout with 4-byte packing gives 4+2+2+8 = 16 bytes with no padding, matching the
	/// native GUID.
	/// </summary>
	[
	 StructLayout(LayoutKind.Sequential, Pack = 4),
	 TypeIdentifier("BB6DF56A-CACE-11DC-9992-0019B93A3A84", "BITSReference4_0.GUID")
	]
	public struct GUID
	{
		public System.UInt32 Data1;
		public System.UInt16 Data2;
		public System.UInt16 Data3;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public System.Byte[] Data4;
	} // GUID
	#endregion GUID structure

	#region IBackgroundCopyCallback interface
	/// <summary>
	/// An IUnknown-based interface has no IDispatch slots, so the declared methods map to the
	/// native vtable in declaration order after IUnknown's three.
	/// </summary>
	[
	 ComImport,
	 Guid("97EA99C7-0186-4AD4-8DF9-C5B4E0ED6B22"),
	 InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	 TypeIdentifier()
	]
	public interface IBackgroundCopyCallback
	{
		void JobTransferred
		(
		  [MarshalAs(UnmanagedType.Interface), In]IBackgroundCopyJob pJob
		);

		void JobError
		(
		  [MarshalAs(UnmanagedType.Interface), In]IBackgroundCopyJob pJob,
		  [MarshalAs(UnmanagedType.Interface), In]IBackgroundCopyError pError
		);

		void JobModification
		(
		  [MarshalAs(UnmanagedType.Interface), In]IBackgroundCopyJob pJob,
		  [In]UInt32 dwReserved
		);
	} // IBackgroundCopyCallback
	#endregion IBackgroundCopyCallback interface

	#region IBackgroundCopyError interface
	[
	 ComImport,
	 Guid("19C613A0-FCB8-4F28-81AE-897C3D078F81"),
	 InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	 TypeIdentifier()
	]
	public interface IBackgroundCopyError
	{
		/// <summary>
		/// Holds the vtable position before GetErrorDescription; removing it would bind that call
		/// to a different native method.
		/// </summary>
		void _VtblGap1_2();

		void GetErrorDescription
		(
		  [In] UInt32 LanguageId,
		  [MarshalAs(UnmanagedType.LPWStr)]out String pErrorDescription
		);
	} // IBackgroundCopyError
	#endregion IBackgroundCopyError interface
}
