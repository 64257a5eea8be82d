/*
 * Declares the managed side of a COM engine that stores tasks, runs them, and keeps reports and
 * time-stamped results for them. Each task describes a device, criteria, commands, a schedule and
 * encrypted credentials. The structs cross the interop boundary by value, with strings as BSTRs
 * and lists as SAFEARRAYs, so their field order, types and packing must match the native records.
 * Callers save a TaskData through SaveTask, look tasks up by index or Guid, and read results back
 * as TaskResultData and ReportData. The engine raises Callback, declared on _ICallbackEvent, and
 * _StatusMessage lists numbered message kinds.
 */
using System;
using System.Runtime.InteropServices;
namespace calvalix
{
	/// <summary>
	/// One report bundles its id, a copy of the task, source text, keyed message lists and the
	/// task's result; sequential layout fixes the field order the marshaller maps.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct ReportData
	{
		public Guid sReportId;

		public TaskData sTask;

		[MarshalAs(UnmanagedType.BStr)]
		public string pwszSourceInformation;

		/// <summary>
		/// Each entry is marshalled as a user-defined record inside a SAFEARRAY, so
		/// StringListMapDataEntry must stay a plain marshallable struct.
		/// </summary>
		[MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = (VarEnum.VT_RECORD))]
		public StringListMapDataEntry[] sMessages;

		public TaskResultData sTaskResult;
	}

	/// <summary>
	/// Maps one key to several strings, so an array of these acts as a map from key to value list.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct StringListMapDataEntry
	{
		[MarshalAs(UnmanagedType.BStr)]
		public string pwszKey;

		[MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = (VarEnum.VT_BSTR))]
		public string[] lValues;
	}

	/// <summary>
	/// Returned by GetTask and passed by reference to SaveTask, so adding, removing or reordering a
	/// field breaks both calls.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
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
		/// Together with pwszDeviceId, this is what GetDeviceName takes and what
		/// GetDeviceInformation returns for a path.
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
		/// Holds credentials in the form CryptCredentials returns and DecryptCredentials takes, not
		/// a plain user name and password.
		/// </summary>
		[MarshalAs(UnmanagedType.BStr)]
		public string pwszCryptedCredentials;

		[MarshalAs(UnmanagedType.BStr)]
		public string pwszTaskName;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct TaskResultData
	{
		public _SYSTEMTIME sTimeStamp;

		public uint dwResult;
	}

	/// <summary>
	/// Mirrors the Win32 SYSTEMTIME layout: eight 16-bit fields with Pack = 2, so there is no
	/// padding and the struct is 16 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public struct _SYSTEMTIME
	{
		public ushort wYear;

		public ushort wMonth;

		public ushort wDayOfWeek;

		public ushort wDay;

		public ushort wHour;

		public ushort wMinute;

		public ushort wSecond;

		public ushort wMilliseconds;
	}

	/// <summary>
	/// The handler of the service's Callback event; it takes the parameters of
	/// _ICallbackEvent.Callback.
	/// </summary>
	public delegate void _ICallbackEvent_CallbackEventHandler(uint dwReason, uint dwProcessingStatus, string pwszMessageString, ref int pCallbackResult);

	/// <summary>
	/// The service's interface. Every method reports its status in its last out parameter, except
	/// RunTask, which hands back the run's result as its cookie.
	/// </summary>
	public interface MIVADOREngine
	{
		void IsRemovableDevice([In, MarshalAs(UnmanagedType.BStr)] string pwszDeviceName, out int piIsRemovable, out uint pdwResult);

		void RequiresCredentialsForDevice([In, MarshalAs(UnmanagedType.BStr)] string pwszDeviceName, [In] int iOnlyReadAccess, out int piNeedsCredentials, out uint pdwResult);

		void CryptCredentials([In, MarshalAs(UnmanagedType.BStr)] string pwszUserName, [In, MarshalAs(UnmanagedType.BStr)] string pwszPassword, [MarshalAs(UnmanagedType.BStr)] out string ppwszCryptedCredentials, out uint pdwResult);

		void DecryptCredentials([In, MarshalAs(UnmanagedType.BStr)] string pwszCryptedCredentials, [MarshalAs(UnmanagedType.BStr)] out string ppwszUserName, [MarshalAs(UnmanagedType.BStr)] out string ppwszPassword, out uint pdwResult);

		void CheckCredentialsForDevice([In, MarshalAs(UnmanagedType.BStr)] string pwszDeviceName, [In] int iOnlyReadAccess, [In, MarshalAs(UnmanagedType.BStr)] string pwszUserName, [In, MarshalAs(UnmanagedType.BStr)] string pwszPassword, out uint pdwResult);

		void GetTaskCount(out int piTaskCount, out uint pdwResult);

		/// <summary>
		/// Tasks are listed by index, with the count from GetTaskCount, while every other task call
		/// addresses a task by its Guid.
		/// </summary>
		void GetTask([In] int iIndex, out TaskData psTask, out uint pdwResult);

		void DeleteTask([In] Guid sTaskId, out uint pdwResult);

		/// <summary>
		/// Because the struct is passed in and out, the engine can write back into the caller's
		/// TaskData, so read it again after the call.
		/// </summary>
		void SaveTask([In, Out] ref TaskData psTask, [MarshalAs(UnmanagedType.BStr)] out string ppwszSourceInformation, out uint pdwResult);

		void GetLastReport([In] Guid sTaskId, out ReportData psReport, out uint pdwResult);

		void GetLastTaskResult([In] Guid sTaskId, out TaskResultData psTaskResult, out uint pdwResult);

		void GetDeviceInformation([In, MarshalAs(UnmanagedType.BStr)] string pwszPath, [MarshalAs(UnmanagedType.BStr)] out string ppwszDeviceId, [MarshalAs(UnmanagedType.BStr)] out string ppwszDeviceDescription, out ulong pullDeviceOffset, out int piDeviceFlags, out uint pdwResult);

		void GetDeviceName([In, MarshalAs(UnmanagedType.BStr)] string pwszDeviceId, [In] ulong ullDeviceOffset, [MarshalAs(UnmanagedType.BStr)] out string ppwszDeviceName, out uint pdwResult);

		/// <summary>
		/// Returns a session number and how many results it holds; GetTaskResult then reads one
		/// result per index within that session, and FinishTaskResultSession closes it.
		/// </summary>
		void StartTaskResultSession([In] Guid sTaskId, out int piSession, out int piTaskResultCount, out uint pdwResult);

		void GetTaskResult([In] Guid sTaskId, [In] int iSession, [In] int iIndex, out TaskResultData psTaskResult, out uint pdwResult);

		void FinishTaskResultSession([In] int iSession, out uint pdwResult);

		void DeleteReportsFromTask([In] Guid sTaskId, out uint pdwResult);

		void CallbackTest(out uint pdwResult);

		void RunTask([In] Guid sTaskId, out uint pdwCookie);

		/// <summary>
		/// Raised by the service with each status message; pCallbackResult carries the answer back.
		/// </summary>
		event _ICallbackEvent_CallbackEventHandler Callback;
	}

	/// <summary>
	/// COM uses this interface identifier to match the event sink, so changing it stops Callback
	/// from being delivered.
	/// </summary>
	[ComImport, Guid("6B32123B-51DA-40AD-B67E-FDA6240C5998")]
	public interface _ICallbackEvent
	{
		/// <summary>
		/// Calls are dispatched by id 1, not by the method name.
		/// </summary>
		[DispId(1)]
		void Callback([In] uint dwReason, [In] uint dwProcessingStatus, [In, MarshalAs(UnmanagedType.BStr)] string pwszMessageString, [In, Out] ref int pCallbackResult);
	}

	/// <summary>
	/// Numbering starts at 1 and each later member is one more than the previous one, so
	/// ProcessingStart is 3 and SyncingEnd is 12; inserting a member shifts every value after it.
	/// </summary>
	public enum _StatusMessage
	{
		ShouldBeCanceled = 1,

		WaitForDevice = 2,

		ProcessingStart,

		ProcessingEnd,

		DetermineAmountOfData,

		CopyDataProgress,

		SyncDeleteProgress,

		CommunicatedAdvice,

		TaskStart,

		TaskFinished,

		DevicePluggedInEvent,

		SyncingEnd
	}
}
