using System;
using System.Runtime.InteropServices;
using calvalix;
namespace calvalix
{
	// calvalix.ReportData
	[StructLayout(LayoutKind.Sequential, Pack = 8), TypeIdentifier("A5E2918C-CE4A-4EB4-891E-5E3D1C39EFF1", "calvalix.ReportData")]
	public struct ReportData
	{
		/// <summary>
		/// Field order, types and packing must match the COM type library record layout; reordering
		/// or resizing any field corrupts marshaling.
		/// </summary>
		public Guid sReportId;

		public TaskData sTask;

		[MarshalAs(UnmanagedType.BStr)]
		public string pwszSourceInformation;

		/// <summary>
		/// Each entry pairs one key with a list of strings, marshaled as a SAFEARRAY of records
		/// rather than as a dictionary.
		/// </summary>
		[MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = (VarEnum.VT_RECORD))]
		public StringListMapDataEntry[] sMessages;

		public TaskResultData sTaskResult;
	}

	// calvalix.StringListMapDataEntry
	[StructLayout(LayoutKind.Sequential, Pack = 4), TypeIdentifier("A5E2918C-CE4A-4EB4-891E-5E3D1C39EFF1", "calvalix.StringListMapDataEntry")]
	public struct StringListMapDataEntry
	{
		[MarshalAs(UnmanagedType.BStr)]
		public string pwszKey;

		[MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = (VarEnum.VT_BSTR))]
		public string[] lValues;
	}

	// calvalix.TaskData
	[StructLayout(LayoutKind.Sequential, Pack = 8), TypeIdentifier("A5E2918C-CE4A-4EB4-891E-5E3D1C39EFF1", "calvalix.TaskData")]
	public struct TaskData
	{
		public Guid sTaskId;

		[MarshalAs(UnmanagedType.BStr)]
		public string pwszSourceInformation;

		public ushort usInstruction;

		[MarshalAs(UnmanagedType.BStr)]
		public string pwszDeviceId;

		[MarshalAs(UnmanagedType.BStr)]
		public string pwszDeviceDescription;

		/// <summary>
		/// Unsigned 64-bit, so offsets beyond the signed long range stay positive.
		/// </summary>
		public ulong ullDeviceOffset;

		public int iDeviceFlags;

		public int iTaskSettings;

		[MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = (VarEnum.VT_BSTR))]
		public string[] lCriterias;

		[MarshalAs(UnmanagedType.BStr)]
		public string pwszPathExtension;

		[MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = (VarEnum.VT_BSTR))]
		public string[] lPreCommands;

		[MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = (VarEnum.VT_BSTR))]
		public string[] lPostCommands;

		public ushort usInstructionParameter;

		public ushort usStartEvent;

		public ushort usWeekday;

		[MarshalAs(UnmanagedType.BStr)]
		public string pwszDate;

		[MarshalAs(UnmanagedType.BStr)]
		public string pwszTime;

		public int lRecur;

		public int lDelay;

		/// <summary>
		/// Credentials travel in this field as an opaque string; this struct does not decrypt them.
		/// </summary>
		[MarshalAs(UnmanagedType.BStr)]
		public string pwszCryptedCredentials;

		[MarshalAs(UnmanagedType.BStr)]
		public string pwszTaskName;
	}

	// calvalix.TaskResultData
	[StructLayout(LayoutKind.Sequential, Pack = 4), TypeIdentifier("A5E2918C-CE4A-4EB4-891E-5E3D1C39EFF1", "calvalix.TaskResultData")]
	public struct TaskResultData
	{
		public _SYSTEMTIME sTimeStamp;

		/// <summary>
		/// Raw result code sent by the service, kept unsigned to match the native DWORD.
		/// </summary>
		public uint dwResult;
	}

	// calvalix._ICallbackEvent
	[ComImport, TypeIdentifier, Guid("6B32123B-51DA-40AD-B67E-FDA6240C5998")]
	public interface _ICallbackEvent
	{
		/// <summary>
		/// Dispatch id 1 must match the service's event interface; pCallbackResult is in/out so the
		/// handler can hand a value back to the caller.
		/// </summary>
		[DispId(1)]
		void Callback([In] uint dwReason, [In] uint dwProcessingStatus, [In, MarshalAs(UnmanagedType.BStr)] string pwszMessageString, [In, Out] ref int pCallbackResult);
	}

	// calvalix._StatusMessage
	[TypeIdentifier("A5E2918C-CE4A-4EB4-891E-5E3D1C39EFF1", "calvalix._StatusMessage")]
	public enum _StatusMessage
	{
		ShouldBeCanceled = 1,

		/// <summary>
		/// Members after this one take consecutive values, so ProcessingStart is 3 and
		/// DevicePluggedInEvent is 11; inserting a member shifts every later value.
		/// </summary>
		WaitForDevice = 2,

		ProcessingStart,

		ProcessingEnd,

		DetermineAmountOfData,

		CopyDataProgress,

		SyncDeleteProgress,

		CommunicatedAdvice,

		TaskStart,

		TaskFinished,

		DevicePluggedInEvent
	}
}
