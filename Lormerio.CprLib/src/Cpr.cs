using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Lormerio.CprLib
{
	public delegate void ServicePortEventHandler(int ndx, int tcpPort);
	public delegate void ServiceIpAddrEventHandler(int ndx, string ipAddrStr);

    //ListView functions
    public delegate ListView GetComPortListViewHandler();
    public delegate void RemovePortInListViewHandler(ComPort comPort);
    public delegate void UpdatePortInListViewHandler(ComPort comPort);
	public delegate void ListViewComPortClearHandler();
	public delegate void ListViewComPortAddHandler(System.Windows.Forms.TreeListViewItem tlvi);

	public delegate ListView GetDeviceListViewHandler();

    //Update General Test Tab
    public delegate void UpdateGeneralTestTabHandler();

	// Memory structures
    public struct POINTAPI 
    {
        public int x;
        public int y;
    }

    public struct RECT 
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    public struct WINDOWPLACEMENT 
    {
        public int length;
        public int flags;
        public int showCmd;
        public POINTAPI ptMinPosition;
        public POINTAPI ptMaxPosition;
        public RECT rcNormalPosition;
    }
    public class CprLib
    {
        public CprLib()
        {
        }
    }

    public class ProgressEventArgs : EventArgs
    {
        public int Step;
        public int Max;

        public ProgressEventArgs(int step, int max)
        {
            Step = step;
            Max = max;
        }
    }

	public enum DeviceSearch
	{
		AfterSearch,
		BeforeExpand,
		Never
	}

    public delegate void CheckForRemovalsEventHandler (TextBox[] txtAddrs, TextBox[] txtPorts);

	public enum HideStatus
	{
		Hidden,
		Visible,
		/// <summary>
		/// The state before the saved one is read; inaccessible ports are shown.
		/// </summary>
		Exclude
	}

	public enum ErrorLevel
	{
		Info = 1,
		Warning = 2,
		Severe = 3,
		Fatal = 4,
	}

	public delegate void ToolTipTextHandler (string text);
	public delegate void ProgressEventHandler (object sender, ProgressEventArgs e);
	public delegate void ConfigControlEnabledHandler (ComPort comPort, bool enabled);
	public delegate ConfigControl GetConfigControlHandler ();
	public delegate void StatusTextHandler (string text);

	public delegate void ReleasePortHandler(ComPort comPort);
	public delegate void ProcessControlArrowHandler(Keys keyData);

	public delegate void SetGroupModeHandler();

	public delegate bool ListViewComPortExpandedHandler ();

	//3.3 version definitions
	[Serializable]
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
	public struct CprPortInfo
	{
		/// <summary>
		/// Field order, types and the SizeConst values set the unmanaged layout of this structure,
		/// so reordering or resizing any field changes what the driver reads.
		/// </summary>
		public int portNumber;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
		public string portName;

		public int AES;

		/// <summary>
		/// Always marshalled as exactly 32 bytes; AESKeyLength holds how many of them are in use.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public byte[] AESKey;

		public int AESKeyLength;

		public int AutoReconErr;
		public int AutoReconPeer;
		public int CnTmo;
		public int NoDiscon;
		public int ReconLimit;
		public int UseRFC2217;
		public int DtrConnection;

	// CprPortEx_t specific fields in addition to CprPort_t

		// Keep the existing values to maintain backward compatibility with applications
		// that already support the CprPort_t structure.
		public int WaitOnWrite;

		// Configures buffering of writes (i.e. WritFile)
		// a) If off, then WriteFile waits until data is transmitted on the network.
		// b) If on, then WriteFile returns immediately after the data is buffered. A background process
		//    will transmit the data on the network.
		public int BufferWrites;

		// This field configures the CPR drivers to wait until the network
		// data has been acknowledged before completing WriteFile. This field is used in
		// conjunction with the BufferWrites field. Of course, the medium must be flow controlled
		// by setting the AutoReconErr bit in the Flags field.
		//
		// The following table describes the behavior:
		//
		// BufferWrites  TransmitEmpty  Description
		//    OFF-flag      OFF-flag    WriteFile operations complete when all data is written to the
		//                              the network and acknowledged. [Standard Call-Date mode]
		//    OFF-flag       ON-flag    WriteFile operations complete when all data is written to the
		//                              the network and acknowledged. [Same as default]
		//     ON-flag       OFF-flag   WriteFile operations complete when the data is written to the
		//                              the network, but not acknowledged. The driver will transmit
		//                              the data in the background. [This is the regular flow controlled
		//                              buffering.]
		//     ON-flag        ON-flag   WriteFile operations complete when the data is buffered in the
		//                              driver, but not written to the network. The driver will transmit
		//                              the data in the background and wait to acknowledge the data
		//                              until all data is written to the network [This is Buffered Call-Date mode.]
		public int TransmitEmpty;

		/** Accepts peer connections
		*/
		public int ListenMode;
		public int KeepAliveOnOff;
		public int KeepAliveTime;
		public int KeepAliveInterval;

		// CprPortEx_t specific fields in addition to CprPort_t
		//  Keep the existing values to maintain backward compatibility with applications that already 
		//  support the CprPort_t structure.

		// The number of services.
		public int NumServices;

		/// <summary>
		/// Sized as 17 times 64 bytes; NumServices gives how many entries of this fixed block are
		/// filled.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=17*64)]
		public byte[] ServicesArray;
	}

	public enum CprServiceType
	{
		IP = 1
	}

	/// <summary>
	/// Backed by ushort so the value matches the width of the status field it is compared with.
	/// </summary>
	public enum CprPortStatusEnum : ushort
	{
		Closed = 0,
		Opening = 1,
		Open = 2,
		Closing = 3,
		Cleanup = 4,
		Error = 5
	}

    public enum CprNetworkStatusEnum : ushort
    {
        Disconnected = 0,
        Connecting = 1,
        Reconnecting = 2,
        Connected = 3,
        Listening = 4,
        Negotiating = 5,
        Verifying = 6,
        Error = 7
    }

    /// <summary>
    /// Values are IP protocol numbers, so TCP is 6 and UDP is 17 rather than running indexes.
    /// </summary>
    public enum CprNetFwIpProtocol : uint
    {
        TCP = 6,
        UDP = 17
    }
	
	//3.3
	[Serializable]
	public struct CprPortMap
	{
		/// <summary>
		/// PortArray is always marshalled at 5140 bytes regardless of numPorts; numPorts bounds how
		/// much of it holds entries.
		/// </summary>
		public int numPorts; //number of ports array entries following this field
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=5140)]
		public byte[] PortArray;
	}
	[Serializable]
	public struct CprDeviceInfo
	{
		/// <summary>
		/// ByValTStr fields are fixed-width inline character buffers, so longer strings are cut to
		/// fit the SizeConst.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=4)]
		public string id;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=6)]
		public byte[] macAddr;
		public uint inAddr;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=16)]
		public string ipAddr;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=34)]
		public string devName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=34)]
		public string port1Name;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=34)]
		public string port2Name;
		public int tcpPort1;
		public int tcpPort2;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=16)]
		public string interfaceIpAddr;
	}


	public delegate bool PluginStartTestHandler(TestPluginControl testControl);
	public delegate void PluginStatusHandler(string status);
	public delegate void PluginTestCompleteHandler(TestPluginControl testControl);

	public enum CprDataLocaton
	{
		Registry = 1,
		Driver = 2
	}
	
	/// <summary>
	/// Each member is a single bit, so values can be OR-combined into one filter mask.
	/// </summary>
	public enum CprIoctl : uint
	{
		Purge				= 0x00000001,
		GetHandflow			= 0x00000002,
		SetHandflow			= 0x00000004,
		GetModemStatus		= 0x00000008,
		GetDTRRTS			= 0x00000010,
		GetCommStatus		= 0x00000020,
		GetProperties		= 0x00000040,
		SetBaudrate			= 0x00000080,
		GetBaudrate			= 0x00000100,
		SetModemControl		= 0x00000200,
		GetModemControl		= 0x00000400,
		SetLineControl		= 0x00000800,
		XoffCounter			= 0x00001000,
		GetStats			= 0x00002000,
		SetTimeouts		    = 0x00004000,
		GetTimeouts		    = 0x00008000,
		SetChars			= 0x00010000,
		GetChars			= 0x00020000,
		SetDTR				= 0x00040000,
		ClearDTR			= 0x00080000,
		SetRTS				= 0x00100000,
		ClearRTS		    = 0x00200000,
		SetXon				= 0x00400000,
		SetXoff				= 0x00800000,
		SetBreakOn			= 0x01000000,
		SetBreakOff		    = 0x02000000,
		SetQueueSize		= 0x04000000,
		GetWaitMask			= 0x08000000,
		SetWaitMask			= 0x10000000,
		WaitOnMask			= 0x20000000,
		ImmediateChar		= 0x40000000,
		GetLineControl		= 0x80000000
	}

	/// <summary>
	/// Single-bit values so several event types can share one mask; Debug takes the top bit.
	/// </summary>
	public enum CprEventType : uint
	{
		None			= 0x00000000,
		Open			= 0x00000001,
		Close			= 0x00000002,
		Read			= 0x00000004,
		Write			= 0x00000008,
		Connect			= 0x00000010,
		Disconnect		= 0x00000020,
		Reconnecting	= 0x00000040,
		Reconnected		= 0x00000080,
		WriteTimeout	= 0x00000100,
		Xon				= 0x00000200,
		Xoff			= 0x00000400,
		RFC2217			= 0x00000800,
		WaitRxChar		= 0x00001000,
		WaitRxFlag		= 0x00002000,
		WaitTxEmpty		= 0x00004000,
		WaitCTS			= 0x00008000,
		WaitDSR			= 0x00010000,
		WaitRLSD		= 0x00020000,
		WaitBREAK		= 0x00040000,
		WaitERR			= 0x00080000,
		WaitRING		= 0x00100000,
		WaitRx80Full	= 0x00200000,
        DataReceive     = 0x00400000,
        DataTransmit    = 0x00800000,
        ReadRequest     = 0x01000000,
        ReadTimeout     = 0x02000000,
        PendedReadReleased = 0x04000000,
        ReadOverflow    = 0x08000000,
        Debug			= 0x80000000,



	}

	public enum CprEventFlags
	{
		None			= 0x00000000,
		PassUp			= 0x00000001, //not used
		DbgPrint		= 0x00000002,
		ReadData		= 0x00000004, //Read data content
		WriteData		= 0x00000008, //Write data content
		Fail			= 0x00000010,
		Abort			= 0x00000020,
		/// <summary>
		/// Cancelled uses a high bit, away from the low flag bits above.
		/// </summary>
		Cancelled	    = 0x10000000 // 268435456
    }
    /// <summary>
    /// Levels sit in the top four bits, leaving the low bits free for other data in the same word.
    /// </summary>
    public enum CprEventLevel : uint
    {
        None            = 0x00000000,
        Critical        = 0x10000000, // 268435456
        Warning         = 0x20000000, // 536870912
        Info            = 0x40000000, // 1073741824
        Trace           = 0x80000000, // 2147483648
    }

    /// <summary>
    /// All sets every bit and so selects every area, including ones added later.
    /// </summary>
    public enum CprDebugArea : uint
    {
        None            = 0x0,
        General         = 0x00000001,
        PnP             = 0x2,
        Power           = 0x4,
        Count           = 0x8,
        CreateClose     = 0x10,
        WMI             = 0x20,
        UnLoad          = 0x40,
        IO              = 0x80,
        Init            = 0x100,
        Read            = 0x200,
        Write           = 0x400,
        TDI             = 0x800,
        IOCTL           = 0x1000,
        Queue           = 0x2000,
        All             = 0xffffffff,
    }

    public enum CprDebugLevel
    {
        None            = 0,
        Error           = 1,
        Warning         = 2,
        Trace           = 3,
        Info            = 4,
        Verb            = 5
    }


	// This structure maintains data about the locator device
	//
	[Serializable]
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
    public struct CprDeviceProps
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=100)]
		public string friendlyName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=100)]
		public string deviceName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=100)]
		public string service;
	}

	// The event log entry.
	[Serializable]
	public struct CprEventLog
	{
		/// <summary>
		/// Field order and sizes must match the entries the driver writes, since the log is read as
		/// a flat array of these.
		/// </summary>
		public ulong ticks;//time stamp of the event 8 bytes
		public UInt32 type;//whether it's an open, close, read, write, etc. event
		public UInt32 subType;//cast CprEventLevel to this type to determine if the event was information, error, warning, etc
		public UInt32 flags;//indicates the level of event data maitained, trace, info, warning
		public short comPort;//the ComPort associated with the event
		public short tcpPort;//The TCPPort where the event occured, unused for serial ports
		public UInt32 ipAddr;//The ipAddr where the event occured, unused for serial ports
		public UInt32 status;//Provides extended status for an event
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=128)]
		public byte[] msg;//provides text messages describing the event, if the size of the message exceeds 128 bytes, the message will be truncated
		public uint sessionId; //used to identify events belonging to a specific port session
	}




	// This structure maintains administrative data used by the driver to locate and access
	// the event log data.
	//
	[Serializable]
	public struct CprEventLogHeader
	{
		public uint signature;
		public uint numEventLogs;
		public uint numWrites;
		public uint pad; // 0xFFFFFFFF
		public uint begNdx; // always 0 for now
		public uint endNdx; // always numEventLogs
		public uint readNdx;
		public uint writeNdx;
	};


	// This structure provides access to the event log and it's administrative data.
	//
	[Serializable]
	public struct CprEventLogBuffer
	{
		/// <summary>
		/// Header indexes point into the circular queue that eventLogPtr refers to.
		/// </summary>
		public CprEventLogHeader header;

		//
		// The event queue is a fixed size and circular FIFO queue. It maintains the number of
		// events this IOCTL allows a driver to set.
		//
		public IntPtr eventLogPtr;
	}

	[Serializable]
	public struct CprPortDevice
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=4)]
		public string id; //device ID
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=6)]
		public byte[] macAddr;
	
	}

    /// <summary>
    /// Selects which field the event list is grouped by; None means no grouping.
    /// </summary>
    public enum CprGroup : int
    {
        None = 0,
        ComPort = 1,
		EventType = 2,
		IpAddress = 3,
		TcpPort = 4
    }

    //Windows system error codes, copied from MSDN
    public enum CprNtStatus : uint
    {
        /** The caller specified WaitAny for one of the wait parameters and one of the wait objects became signaled. The return value minus STATUS_WAIT_0 indicates the type of object that satisfied the wait.
        */
        Success = 0,
        /** The time-out interval elapsed, and the object was not signaled.
        */
        Timeout  = 0x00000102,
        /** The I/O operation that has been started will complete at a later time.
        */
        Pending = 0x00000103,
        Unsuccessful           = 0xC0000001,
        /** {Access Violation} A process has requested access to an object but has not been granted those access rights.
        */
        Access_Violation       = 0xC0000005,
        /** An invalid HANDLE was specified.
        */
        Invalid_Handle         = 0xC0000008,
        /** Unable to cancel a timer.
        */
        Timer_Not_Cancelled    = 0xC000000C,
        /** An invalid parameter was passed to a service or function.
        */
        Invalid_Parameter      = 0xC000000D,
        No_Such_Device         = 0xC000000E,
        /** The file does not exist.
        */
        No_Such_File           = 0xC000000F,
        Invalid_Device_Request = 0xC0000010,
        More_Processing_Required = 0xC0000016,
        /** {Not Enough Quota} Not enough virtual memory or paging file quota is available to complete the specified operation.
        */
        No_Memory = 0xC0000017,
        Already_Committed = 0xC0000021,
        /** {Access Denied} A process has requested access to an object, but has not been granted those access rights.
        */
        Access_Denied = 0xC0000022,
        /** The buffer is too small to contain the entry. No information has been written to the buffer.
        */
        Buffer_Too_Small = 0xC0000023,
        Port_Connection_Refused = 0xC0000041,
        /** {Insufficient Resources} Insufficient system resources exist to complete the API.
        */
        Insufficient_Resources = 0xC000009A,
        /** {Device Timeout} The specified I/O operation on %hs was not completed before the time-out period expired.
        */
        IO_Timeout = 0xC00000B5,
        Internal_Error = 0xC00000E5,
        /** The I/O request was canceled.
        */
        Cancelled = 0xC0000120,
        Invalid_Device_State = 0xC0000184,
        /** {Network Address In Use} A network endpoint could not be created. Only one usage of each socket address (protocol/IP address/port) is permitted.
        */
        Address_Already_Exists = 0xC000020A,
        /** An attempt was made to close a handle that the operating system does not allow to be closed (for example, the handle that results from the _get_osfhandle() call in C/C++ applications).
        */
        Handle_Not_Closable = 0xC0000235,
        /** {Connection Refused} No connection could be made because the target computer actively refused it. This generally means that the target computer is running the host (server) portion of an application, but no process is currently listening on the server port.
        */
        Connection_Refused = 0xC0000236,
        /** {Graceful Disconnect} Indicates that a connection has been closed gracefully.
        */
        Graceful_Disconnect = 0xC0000237,
        /** {Address In Use} The address specified in the TDI request is already associated with another address object.
        */
        Address_Already_Associated = 0xC0000238,
        /** {Incorrect Address} The address specified in the TDI request is not legitimate.
        */
        Address_Not_Associated = 0xC0000239,
        /** {Connection Invalid} The specified TDI connection object is invalid.
        */
        Connection_Invalid = 0xC000023A,
        /** {Connection Active} The requested operation cannot be performed on a TDI connection that has already been associated with a TDI address.
        */
        Connection_Active = 0xC000023B,
        /** {Network Unreachable} The network cannot be reached from the transport.
        */
        Network_Unreachable = 0xC000023C,
        /** {Host Unreachable} The host cannot be reached from the transport.
        */
        Host_Unreachable = 0xC000023D,
        /** {Protocol Unreachable} The remote system does not support the transport protocol.
        */
        Protocol_Unreachable = 0xC000023E,
        /** {Port Unreachable} No service is operating at the destination network endpoint on the remote system.
        */
        Port_Unreachable = 0xC000023F,
        /** The request was aborted.
        */
        Request_Aborted = 0xC0000240,
        /** The connection has been aborted.
        */
        Connection_Aborted = 0xC0000241,
        /// <summary>
        /// All bits set, outside the values listed above, so it cannot clash with a real status.
        /// </summary>
        Unknown = 0xFFFFFFFF,
    }

    public delegate void UpdateComPortTestTabHandler(ComPort comPort);

    public delegate void SetComPortModeHandler(ComPort comPort);

    public delegate bool ModifyEventHandler(ComPort comPort);

    public delegate bool CanModifyEventHandler(ComPort comPort, bool displayMsg);

    public delegate bool ResetEventHandler(ComPort comPort);

    public delegate void SetupPortHandlers(ComPortNode comPortNode);

    public delegate void SetupGroupHandlers(ComGroupNode comGroupNode);

    public delegate void PopulateConfigHandler(ComPort comPort, Device newDevice, CprDeviceProps devProps);

    public delegate void ProcessCloseCommandHandler(ComPort comPort);
    public delegate void ProcessDisconnectCommandHandler(ComPort comPort);

    public delegate DialogResult PromptPasswordHandler(Device device);
}

namespace Lormerio
{
	public enum FTPFileTransferType {ASCII = 1, Binary = 2}
	public enum FTPMode {Passive = 1, Active = 2}
}
