using System;
using System.Runtime.InteropServices;

namespace Lormerio.CprLib
{
	/// <summary>
	/// Status codes of the interface DLL sCprIF. Zero is success; the DLL's own errors are
	/// negative (-5: no devices found, -13: the port is stored but the driver could not load).
	/// </summary>
	public class CprIf
	{
		public const int CPRCUSTOM_STATUS_INVALID_ARG = -1;
		public const int CPRCUSTOM_STATUS_EXCEPTION = -2;
		public const int CPRCUSTOM_STATUS_INSUFFICIENT_RESOURCES = -3;
		public const int CPRCUSTOM_STATUS_NO_ADAPTERS = -4;
		public const int CPRCUSTOM_STATUS_NO_DEVICES = -5;
		public const int CPRCUSTOM_STATUS_NO_DRIVER = -6;
		public const int CPRCUSTOM_STATUS_PORT_NOT_FOUND = -7;
		public const int CPRCUSTOM_STATUS_PORT_KEY_NOT_FOUND = -8;
		public const int CPRCUSTOM_STATUS_NO_DEVICE_PARAMS = -9;
		public const int CPRCUSTOM_STATUS_PORT_NAME_NOT_FOUND = -10;
		public const int CPRCUSTOM_STATUS_EXT_PORT_INFO_NOT_FOUND = -11;
		public const int CPRCUSTOM_STATUS_REGISTRY_SAVE = -12;
		public const int CPRCUSTOM_STATUS_OPEN_DRIVER = -13;
		public const int CPRCUSTOM_STATUS_COMM_DRIVER = -14;
		public const int CPRCUSTOM_STATUS_CLOSE_DRIVER = -15;
		public const int CPRCUSTOM_STATUS_NO_EVENT_LOG = -16;
		public const int CPRCUSTOM_STATUS_BUFFER_TO_SMALL = -17;
		public const int CPRCUSTOM_STATUS_NO_DEVICE = -18;
		public const int CPRCUSTOM_STATUS_PORT_CONFIG_FILE_OPEN = -19;
		public const int CPRCUSTOM_STATUS_PORT_CONFIG_FILE_INVALID = -20;
		public const int CPRCUSTOM_STATUS_PORT_CONFIG_FILE_WRITE = -21;
		public const int CPRCUSTOM_STATUS_PORT_CONFIG_FILE_READ = -22;
		public const int CPRCUSTOM_STATUS_PORT_CONFIG_FILE_PARSE = -23;
		public const int CPRCUSTOM_STATUS_INVALID_RANGE = -24;
		public const int CPRCUSTOM_STATUS_PORT_ALREADY_EXISTS = -25;
		public const int CPRCUSTOM_STATUS_INVALID_PORT_NUMBER = -26;

		public delegate void CprInProcessStatusHandler(string status);
	}

	/// <summary>
	/// The driver's event log filter: event types, IOCTLs, flags, and a bitmap of 256 COM ports
	/// in eight words.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential)]
	public struct CprFilterData
	{
		public uint CprEventLogFilter;
		public uint CprELIoctlFilter;
		public uint CprEventFlags;
		public uint CprTraceFlags;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public uint[] CprComPorts;
	}

	/// <summary>
	/// The live status of one COM port: its COM side, its network side and the peer it talks to.
	/// The two status fields are 16 bits wide, as their enums are.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct CprPortStatus
	{
		public int portNumber;
		public CprPortStatusEnum comStatus;
		public CprNetworkStatusEnum networkStatus;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string Address;
		public int Port;
	}

	/// <summary>
	/// One service record of CprPortInfo.ServicesArray: an enabled flag, the TCP port and the
	/// address as UTF-16 text, 136 bytes, so that eight of them fill the array.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct CprService
	{
		public int enabled;
		public int port;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string address;
	}
}
