using System;
using System.Runtime.InteropServices;

namespace BITSReference4_0
{
	#region _FILETIME structure
	/// <summary>
	/// A native FILETIME: 100 ns ticks since 1601, split into two 32-bit halves.
	/// </summary>
	[
	 StructLayout(LayoutKind.Sequential, Pack = 4),
	 TypeIdentifier("BB6DF56A-CACE-11DC-9992-0019B93A3A84", "BITSReference4_0._FILETIME")
	]
	public struct _FILETIME
	{
		public System.UInt32 dwLowDateTime;
		public System.UInt32 dwHighDateTime;
	} // _FILETIME
	#endregion _FILETIME structure

	#region _BG_JOB_PROGRESS structure
	/// <summary>
	/// Bytes and files of a job: totals and how many are transferred so far.
	/// </summary>
	[
	 StructLayout(LayoutKind.Sequential, Pack = 8),
	 TypeIdentifier("BB6DF56A-CACE-11DC-9992-0019B93A3A84", "BITSReference4_0._BG_JOB_PROGRESS")
	]
	public struct _BG_JOB_PROGRESS
	{
		public System.UInt64 BytesTotal;
		public System.UInt64 BytesTransferred;
		public System.UInt32 FilesTotal;
		public System.UInt32 FilesTransferred;
	} // _BG_JOB_PROGRESS
	#endregion _BG_JOB_PROGRESS structure

	#region _BG_JOB_TIMES structure
	/// <summary>
	/// When a job was created, last changed and finished transferring.
	/// </summary>
	[
	 StructLayout(LayoutKind.Sequential, Pack = 4),
	 TypeIdentifier("BB6DF56A-CACE-11DC-9992-0019B93A3A84", "BITSReference4_0._BG_JOB_TIMES")
	]
	public struct _BG_JOB_TIMES
	{
		public _FILETIME CreationTime;
		public _FILETIME ModificationTime;
		public _FILETIME TransferCompletionTime;
	} // _BG_JOB_TIMES
	#endregion _BG_JOB_TIMES structure

	#region IBackgroundCopyJob interface
	/// <summary>
	/// Methods are in vtable order after IUnknown; the _VtblGap members hold the slots of the
	/// methods not called here (AddFileSet; EnumFiles, Suspend; GetType; GetError to
	/// GetPriority; GetNotifyFlags).
	/// </summary>
	[
	 ComImport,
	 Guid("37668D37-507E-4160-9316-26306D150B12"),
	 InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	 TypeIdentifier()
	]
	public interface IBackgroundCopyJob
	{
		void _VtblGap1_1();

		void AddFile
		(
		  [MarshalAs(UnmanagedType.LPWStr), In]String RemoteUrl,
		  [MarshalAs(UnmanagedType.LPWStr), In]String LocalName
		);

		void _VtblGap2_2();

		void Resume();

		void Cancel();

		void Complete();

		void GetId
		(
		  out GUID pVal
		);

		void _VtblGap3_1();

		void GetProgress
		(
		  out _BG_JOB_PROGRESS pVal
		);

		void GetTimes
		(
		  out _BG_JOB_TIMES pVal
		);

		void GetState
		(
		  out BG_JOB_STATE pVal
		);

		void _VtblGap4_8();

		void SetNotifyFlags
		(
		  [In]UInt32 Val
		);

		void _VtblGap5_1();

		void SetNotifyInterface
		(
		  [MarshalAs(UnmanagedType.IUnknown), In]Object Val
		);
	} // IBackgroundCopyJob
	#endregion IBackgroundCopyJob interface

	#region BackgroundCopyManager4_0 interface
	/// <summary>
	/// The BITS 4.0 manager through its IBackgroundCopyManager interface: creates a job, or finds
	/// one by its id. Methods are in vtable order after IUnknown.
	/// </summary>
	[
	 ComImport,
	 Guid("5CE34C0D-0DC9-4C1F-897C-DAA1B78CEE7C"),
	 InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	 TypeIdentifier()
	]
	public interface BackgroundCopyManager4_0
	{
		void CreateJob
		(
		  [MarshalAs(UnmanagedType.LPWStr), In]String DisplayName,
		  [In]BG_JOB_TYPE Type,
		  out GUID pJobId,
		  [MarshalAs(UnmanagedType.Interface)]out IBackgroundCopyJob ppJob
		);

		void GetJob
		(
		  [In]ref GUID jobID,
		  [MarshalAs(UnmanagedType.Interface)]out IBackgroundCopyJob ppJob
		);
	} // BackgroundCopyManager4_0
	#endregion BackgroundCopyManager4_0 interface
}
