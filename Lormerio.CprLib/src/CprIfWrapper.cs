#region File Header

  // File: CprIfWrapper.cs

#endregion

using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;


namespace Lormerio.CprLib
{
    /// <summary>
    /// The CprIfWrapper class calls the Win32 DLL sCprIF.DLL, which does the
    /// work of communicating to the CPR device driver.  This class passes all 
    /// information between the CprIfWrapper and the CPR device driver.
    /// </summary>
    public class CprIfWrapper
    {
        // The following code has been changed with the routines and data types 
        // converted to the managed code equivalent code.

        #region "Import Win32 Routines and CPR routines"

        #region Buffer file handling

        private const string CPRIF_LIB = "sCprIF.dll";

        /// <summary>
        /// Zero means no event log buffer is open. _GetEventLogBuffer sets it and
        /// _CloseEventLogBuffer resets it, so the two calls must stay paired.
        /// </summary>
        private uint opaqueHandle = 0;

        /// <summary>
		/// method to open a port, returns 0 on success
		/// </summary>
		/// <param name="phCommPort"></param>
		/// <param name="portNum"></param>
		/// <returns></returns>
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int PortOpen (ref UInt32 phCommPort, int portNum);

		/// <summary>
		/// method to close a port, returns 0 on success
		/// </summary>
		/// <param name="hCommPort"></param>
		/// <returns></returns>
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int PortClose (UInt32 hCommPort);

		/// <summary>
		/// send an ioctl to the port.
		/// returns 0 on success
		/// </summary>
		/// <param name="hCommPort"></param>
		/// <param name="ioctlCode"></param>
		/// <returns></returns>
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int PortIoctl (UInt32 hCommPort, UInt32 ioctlCode, Byte[] inBuf, int inBufSize,
                Byte[] outBuf, int outBufSize);

        #endregion

        #region Utility routines

        [DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprGetNumPorts(ref int numPorts);
		
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprGetPortMap(ref CprPortMap portMap);

        [DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CprGetPortInfo(ref CprPortInfo portInfo, int port);
		
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GetPortInfoFromDriver(ref CprPortInfo portInfo, int port);
	
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int CprSetPortInfo(ref CprPortInfo portInfo);
		
		[DllImport ("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprGetDefaultPortInfo(ref CprPortInfo portInfo);
		
		[DllImport ("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int	CprSetCprIfLoggingState(bool loggingTurnedOn);
		
		[DllImport ("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int	CprGetCprIfLoggingState(ref bool loggingTurnedOn);
		
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprSetDefaultPortInfo(ref CprPortInfo portInfo);

		[DllImport ("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CprFreeBuffer(IntPtr bufptr);
		
		[DllImport ("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprFindDevices(IntPtr bufPtr, ref int numDevices, int timeout);

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprSetDeviceAndPortNames(IntPtr ipAddress, IntPtr deviceName, IntPtr port1Name, IntPtr port2Name, UInt32 timeout);
		
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprGetPortDevice(int portNum, ref CprPortDevice cprPortDevice);
		
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int	CprDriverPartOnlyCloseComPort(int portNum);
		
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int	CprDisconnectNetwork(int portNum);
		
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprGetPortStatus(ref CprPortStatus portStatus);
		
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprAddPort(int comPortNumber, bool updateDriver);
		
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GetDeviceProps(int comPortNumber, ref CprDeviceProps devProps);

		[DllImport ("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int AddPorts(byte[] comPorts, int numPorts);

		[DllImport ("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprRemovePort(int comPortNumber);

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprGetPortUsage(byte[] Buffer,  int BufferSize, ref int MaxPortsReported);

		[DllImport ("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GetClassInfoFromRegistry(int portNumber, byte[] Buffer, ref int BufferSize );
		
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprReleasePort(int comNumber);

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GetFilterData (ref CprFilterData pFilterData );

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int SetFilterData (ref CprFilterData pFilterData );

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int ClearFilterData ( );

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GetEventLogFilter(ref UInt32 pEventLogFilter );
		
		[DllImport ("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int SetEventLogFilter(UInt32 pEventLogFilter );
		
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GetEventLogFlags(ref UInt32 pEventLogFlags );
		
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int SetEventLogFlags(UInt32 pEventLogFlags );

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GetELIoctlFilter(ref UInt32 pELIoctlFilter );

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int SetELIoctlFilter(UInt32 pELIoctlFilter );

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprGetComStatus(UInt32[] ComStatus, ref int Len, bool Wait);
	   
		[DllImport ("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprCancelComStatus();
	   
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprIsAdmin();

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GetDebugLevel(ref UInt32 pDebugLevel);

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int SetDebugLevel(UInt32 pDebugLevel);

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GetDebugArea(ref UInt32 pDebugArea);

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int SetDebugArea(UInt32 pDebugArea);

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GetCprIfDebugLevel(ref UInt32 pDebugLevel);

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int SetCprIfDebugLevel(UInt32 pDebugLevel);
		
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GetCprIfDebugArea(ref UInt32 pDebugArea);

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int SetCprIfDebugArea(UInt32 pDebugArea);

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int SendReadTest();
		
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int FlushEventLogQueue();

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int WaitOnEventRead(ref CprEventLog pEventLog);

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int StartEventRead();
		
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CancelEventRead();
		
		[DllImport ("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GetCurrentPerformanceCounter(ref UInt64 lpCounter);

		[ DllImport( "sCprIF.dll", CallingConvention = CallingConvention.Cdecl ) ]
		private static extern int GetEventLogBuffer(ref UInt32 opaqueHandle, ref IntPtr bufPtr, UInt32 numEventLogs);
	
		[ DllImport( "sCprIF.dll", CallingConvention = CallingConvention.Cdecl ) ]
		private static extern int CloseEventLogBuffer(UInt32 opaqueHandle, IntPtr bufPtr);

		[ DllImport( "sCprIF.dll", CallingConvention = CallingConvention.Cdecl ) ]
		private static extern int WaitEventLog();
		
		[ DllImport( "sCprIF.dll", CallingConvention = CallingConvention.Cdecl ) ]
		private static extern int GetNextEventLog(IntPtr bufPtr, ref IntPtr elPtr);
		
		[ DllImport( "sCprIF.dll", CallingConvention = CallingConvention.Cdecl ) ]
		private static extern int CprGetCprIfVersion(IntPtr bufPtr, ref UInt32 Len) ;   
		
		[ DllImport( "sCprIF.dll", CallingConvention = CallingConvention.Cdecl ) ]
		private static extern int CprGetCprDrvrVersion(IntPtr bufPtr, ref UInt32 Len) ;   


		//Windows Firewall exceptions

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprFW_IsFirewallEnabled(ref bool fwOn);
	    
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprFW_IsExcludePortInList(UInt32 portNumber, CprNetFwIpProtocol ipProtocol, ref bool fwInList);

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprFW_RemoveExcludePort(UInt32 portNumber, CprNetFwIpProtocol ipProtocol);

		[DllImport("sCprIF.dll",CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprFW_AddExcludePort(UInt32 portNumber, CprNetFwIpProtocol ipProtocol, string name);

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprFW_IsAppNameInList(string appName, ref bool fwInList);

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprFW_RemoveAppName(string appName);

		[DllImport("sCprIF.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprFW_AddAppName(string appName, string name);


		// Get Device Strings from Device Manager
		[DllImport("MSPORTS",CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		private static extern int ComDBOpen(ref int PHComDB);

		[DllImport("MSPORTS",CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		private static extern int ComDBClose(int HComDB);

		[DllImport("MSPORTS",CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		private static extern int ComDBGetCurrentPortUsage(int HComDB, IntPtr Buffer, int BufferSize, UInt32 ReportType,ref int MaxPortsReported );

		
		[DllImport("KERNEL32",CharSet=CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		private static extern bool QueryPerformanceFrequency(ref UInt64 lpFrequency);
		

		// These functions permit you to get the text description of the 
		// error code returned by the FormatMessage function.
		[DllImport("KERNEL32",CharSet=CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		private static extern int FormatMessage(
			int dwFlags,
			int lpSource,
			int dwMessageId,
			int dwLanguageId,
			ref String lpBuffer,
			int nSize,
			int Arguments
			);

		// Config File Routines
		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprExportComPortConfigFile(string cpcFileName, CprPortInfo[] portInfo, UInt32 portInfoCount);

		[DllImport("sCprIF.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CprImportComPortConfigFile(string cpcFileName, IntPtr bufPtr, ref UInt32 portInfoCount);
		#endregion

		#endregion
		
		#region Global Variables
		/// <summary>
		/// This is a pointer-sized slot, not the buffer itself. GetEventLogBuffer writes the
		/// buffer's address into it, and GetNextEventLog and CloseEventLogBuffer are handed the
		/// slot, so it has to live as long as this object.
		/// </summary>
		IntPtr elBufPtr	= Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(IntPtr)));
 		/// <summary>
 		/// This is the size in bytes of one marshalled CprEventLog record.
 		/// </summary>
 		UInt32 elSize = (uint)Marshal.SizeOf(typeof(CprEventLog));
		#endregion

		public  CprIfWrapper()
		{
		}

		#region Buffer File Methods

		/// <summary>
		/// Open a port and return its handle, or 0 on failure
		/// </summary>
		/// <param name="portNum"></param>
		/// <returns></returns>
		public UInt32 _PortOpen( int portNum)
		{
			// The handle stays 0 unless PortOpen succeeds, so 0 is the failure value callers must
			// test for.
			UInt32 hPort = 0;
			int status	= PortOpen(ref hPort, portNum);
			if (status != 0) 
				return 0;

			return hPort;
		}


		/// <summary>
		/// Close a port handle
		/// </summary>
		/// <param name="hCommPort"></param>
		/// <returns></returns>
		public int _PortClose( UInt32 hCommPort)
		{
			return PortClose(hCommPort);
		}


		/// <summary>
		/// Send and ioctl to the sCprIF DLL
		/// </summary>
		/// <param name="hCommPort"></param>
		/// <returns></returns>
		public int _PortIoctl( UInt32 hCommPort, UInt32 ioctlCode, Byte[] inBuf, int inBufSize, Byte[] outBuf, int outBufSize)
		{
			return PortIoctl(hCommPort, ioctlCode, inBuf,  inBufSize, outBuf, outBufSize);
		}


		#endregion

		/// <summary>
		/// The native call reports administrator rights as exactly 1. Any other value, including an
		/// error code, reads as false.
		/// </summary>
		public bool IsAdmin
		{
			get
			{
					bool	ret = false;
					if (CprIsAdmin() == 1)
						ret = true;
					return (ret);
			}

		}


		public bool CprIfLogging
		{
			get
			{
				bool isLogging = false;
				// If the native query fails, this reports logging as off rather than throwing.
				int	status = CprGetCprIfLoggingState(ref isLogging);

				if ( status != 0)
					return false;
				return isLogging;
			}
			set
			{
				// The native status is discarded, so a failed set goes unnoticed here.
				CprSetCprIfLoggingState(value);
			}
		}

		public Byte[] GetPortUsage()
		{
			int 	hComDB = 0;
			int 	status;
			int     MaxPortsReported=0;
			Byte[]	cPorts= null;
			// Report type 1 asks for one byte per COM number, so byte i stands for COM(i+1).
			uint ReportType = 1; // COMDB_REPORT_BITS;
			// The 256 bytes are sized to the buffer length passed to ComDBGetCurrentPortUsage, so
			// both numbers must change together.
			IntPtr  pBuffer = Marshal.AllocCoTaskMem(256);

			status = ComDBOpen(ref hComDB);
			if ( status == 0)
			{
				// The bytes are copied out only after a successful read. A failed open or read
				// returns null, not an empty array.
				status = ComDBGetCurrentPortUsage(hComDB, pBuffer,256, ReportType, ref MaxPortsReported);
				if ( status == 0)
				{
					cPorts = new byte[256];
					for ( int i = 0; i < 256;i++)
						cPorts[i] = Marshal.ReadByte( pBuffer, i);
				}
				// The port database is closed only when it was opened, while the native buffer is
				// freed on every path.
				ComDBClose(hComDB);
			}
			Marshal.FreeCoTaskMem(pBuffer);
				
			return cPorts;
		}

		/// <summary>
		/// Used to open the event log buffer for the cprif lib.
		/// </summary>
		/// <param name="numEventLogs"></param>
		/// <returns></returns>
		public CprEventLogBuffer _GetEventLogBuffer(UInt32 numEventLogs)
		{
			// this next call creates the buffer pool
			// buffer can also be closed at any time
			if (opaqueHandle == 0)
				GetEventLogBuffer(ref opaqueHandle, ref elBufPtr, numEventLogs);

			// if there is no buffer opaquehandle will be 0
			if (opaqueHandle != 0) 
			{
				CprEventLogBuffer	myCprEventLogBuffer;
		
				// This is a double indirection. The slot holds a pointer to the native buffer
				// header, and that header is copied into a managed struct. Later native changes
				// are not reflected in the returned copy.
				myCprEventLogBuffer = (CprEventLogBuffer)Marshal.PtrToStructure(Marshal.ReadIntPtr(elBufPtr),typeof(CprEventLogBuffer));
				return myCprEventLogBuffer;
			}
			else
				throw new Exception ("Unable to Get the Event Log Buffer");
		}

		/// <summary>
		/// use the opaquehandle to close the buffer
		/// </summary>
		public void _CloseEventLogBuffer()
		{
			if (opaqueHandle != 0)
			{
				// The slot pointer is passed back so the library can release the buffer it placed
				// there. Clearing the handle afterwards lets the next _GetEventLogBuffer create a
				// fresh pool.
				CloseEventLogBuffer(opaqueHandle, elBufPtr);
				opaqueHandle = 0;
			}
		}

		public void TestEventLogWrite( ref CprEventLogBuffer eventLogBuf)
		{

			WaitEventLog();
		}

		public CprEventLog _GetNextEventLog()
		{
			IntPtr		elPtr	= IntPtr.Zero;
			CprEventLog	circEventLog;
			int			result;
			
			// The native call writes the address of a pointer slot into elPtr. The record is then
			// read through one more indirection.
			result = GetNextEventLog(elBufPtr, ref elPtr);

			if (result == 0)
			{
				circEventLog = (CprEventLog)Marshal.PtrToStructure(Marshal.ReadIntPtr(elPtr),typeof(CprEventLog));
				return circEventLog;
			}
			else
				throw new Exception("EMPTY");
		}

		/// <summary>
		/// used to get the device properties of a com port
		/// </summary>
		/// <returns></returns>
		public CprDeviceProps _GetDeviceProps (int comPortNumber)
		{
			CprDeviceProps devProps = new CprDeviceProps();

			// The native status is ignored. On failure the caller gets a default-initialised
			// struct.
			GetDeviceProps(comPortNumber, ref devProps);
			return devProps;
		}

		public CprFilterData _GetFilterData ()
		{
			CprFilterData data = new CprFilterData();
			// The array must be allocated with exactly 8 elements before the call, because the
			// marshaller copies a fixed-size inline array and a null or shorter array would not
			// fit the native layout.
			data.CprComPorts = new UInt32[8];
			
			GetFilterData( ref data );
			return data;
		}

		public CprPortStatus _GetPortStatus(int portNumber)
		{
			int result;
			CprPortStatus data = new CprPortStatus();
			// The port number is an input field of the same struct the driver fills in, so it must
			// be set before the call.
			data.portNumber = portNumber;

			result = CprGetPortStatus(ref data);
			// Any native failure is folded into the Error status instead of throwing, so list
			// building can go on for other ports.
			if(result != 0)
				data.comStatus = CprPortStatusEnum.Error; 
			return data;
		}
		
		public int _SetFilterData (CprFilterData cfd)
		{
			return SetFilterData( ref cfd );
		}

		public int _ClearFilterData()
		{
			return ClearFilterData( );
		}

		public UInt32 _GetEventLogFilter()
		{
			UInt32 uint32_t = 0;
			GetEventLogFilter( ref uint32_t);
			return uint32_t;
		}

		public int _SetEventLogFilter( UInt32 elf)
		{
			return SetEventLogFilter( elf );
		}

		public UInt32 _GetEventLogFlags( )
		{
			UInt32 elflags = 0;
			GetEventLogFlags( ref elflags );
			return elflags;
		}

		public int _GetComStatus(UInt32[] ComStatus, int Len, bool Wait)
		{
			return CprGetComStatus(ComStatus, ref Len, Wait);
		}

		public int _CancelComStatus()
		{
			return CprCancelComStatus();
		}

		public int _SetEventLogFlags( UInt32 elflags)
		{
			return SetEventLogFlags( elflags );
		}

		public UInt32 _GetELIoctlFilter( )
		{
			UInt32 elif = 0;
			GetELIoctlFilter( ref elif  );
			return elif;
		}

		public int _SetELIoctlFilter(UInt32 elif)
		{
			return SetELIoctlFilter( elif );
		}

		public UInt32 _GetDebugLevel( )
		{
			UInt32 dl = 0;
			GetDebugLevel( ref dl );
			return dl;
		}

		public int _SetDebugLevel(UInt32 dl)
		{
			return SetDebugLevel( dl);
		}

		public UInt32 _GetDebugArea( )
		{
			UInt32 dl = 0;
			GetDebugArea( ref dl );
			return dl;
		}

		public int _SetDebugArea(UInt32 dl)
		{
			return SetDebugArea( dl);
		}

		public UInt32 _GetCprIfDebugLevel( )
		{
			UInt32 dl = 0;
			GetCprIfDebugLevel( ref dl );
			return dl;
		}

		public int _SetCprIfDebugLevel(UInt32 dl)
		{
			return SetCprIfDebugLevel( dl);
		}
		public UInt32 _GetCprIfDebugArea( )
		{
			UInt32 dl = 0;
			GetCprIfDebugArea( ref dl );
			return dl;
		}

		public int _SetCprIfDebugArea(UInt32 dl)
		{
			return SetCprIfDebugArea( dl);
		}

		// Added to retrieve the CPRIf version String
		public string _GetCprIfVersion()
		{
			IntPtr elPtr = Marshal.AllocCoTaskMem(41);
			// Allocating 41 bytes while advertising 40 leaves one byte for a terminator. The
			// library updates len, and that updated length decides how many characters are read
			// back.
			UInt32 len = 40;

			int result = CprGetCprIfVersion(elPtr, ref len);
			if (result == 0)
			{
				string version = Marshal.PtrToStringAnsi(elPtr,(int)len);
				Marshal.FreeCoTaskMem(elPtr);
				return version;
			}
			Marshal.FreeCoTaskMem(elPtr);
			return ("Unknown");
		}

		public string _GetCprDrvrVersion()
		{
			IntPtr elPtr = Marshal.AllocCoTaskMem(41);
			// This uses the same 41/40 sizing as _GetCprIfVersion.
			UInt32 len = 40;

			int result = CprGetCprDrvrVersion(elPtr, ref len);
			if (result == 0)
			{
				string version = Marshal.PtrToStringAnsi(elPtr,(int)len);
				Marshal.FreeCoTaskMem(elPtr);
				return version;
			}
			Marshal.FreeCoTaskMem(elPtr);
			// The library fails here when no CPR ports exist, which is why this fallback text
			// mentions that case.
			return ("Unknown (No CPR ports created)");
		}

		public string FormatMessage(int code)
		{
			string str="";
			// 4352 is 0x1100, that is 0x1000 (from system) plus 0x0100 (allocate buffer), as the
			// argument comment says. A zero result means no text was produced.
			int	result = FormatMessage(
				4352,	// FORMAT_MESSSAGE_FROM_SYSTEM + FORMAT_MESSAGE_ALLOCATE_BUFFER
				0, 		// ignored because using system table 
				code, 	// error code 
				1024,	// 0x0400 default language
				ref str,		// where the text description is returned
				0,		// ignored because message buffer is allocated by system.
				0		// no insert values required
			);

			if (result == 0)
				return ("Could not retrieve error string");		// could not find error string.
			else
				return str;
			

		}

		public UInt64 _QueryPerformanceFrequency()
		{
			UInt64 counter = 0;
			
			QueryPerformanceFrequency( ref counter );
			return counter;
		}

		public UInt64 _GetCurrentPerformanceCounter()
		{
			UInt64 counter = 0;

			GetCurrentPerformanceCounter(ref counter);
			return counter;
		}

		public int _SendReadTest()
		{
			return SendReadTest();

		}

		public CprPortDevice _GetPortDevice(int portNum)
		{
			CprPortDevice newCprPortDevice= new CprPortDevice();

			// When you pass an array of bytes in a structutre, you need to
			// declare it in a funny way in the stricuture -- especially the size
			// of the byte array.  Then, you have to define the exact size of the byte
			// array here and below in the DLL call to make the assignment work.  C# will
			// let you define in the structure the array size as [6], here but it is
			// really [1], so nothing will ever be put into the array.	
			newCprPortDevice.macAddr = new byte[6];
			
			CprGetPortDevice(portNum, ref newCprPortDevice);

			return newCprPortDevice;
	
	}

		public void _CloseComPort(int portNum)
		{
			CprDriverPartOnlyCloseComPort(portNum);
		}

		public void DisconnectNetwork(int portNum)
		{
			CprDisconnectNetwork(portNum);
		}

		public int	_SetDeviceAndPortNames (string ipAddress, string deviceName, string port1Name, string port2Name)
		{	
			// The four strings are converted to ANSI copies in COM task memory for the native
			// call.
			IntPtr ptr1 = Marshal.StringToCoTaskMemAnsi(ipAddress);	
			IntPtr ptr2 = Marshal.StringToCoTaskMemAnsi(deviceName);
			IntPtr ptr3 = Marshal.StringToCoTaskMemAnsi(port1Name);
			IntPtr ptr4 = Marshal.StringToCoTaskMemAnsi(port2Name);

			// 500 is the timeout argument passed to the library. The copies are freed once it
			// returns.
			int status = CprSetDeviceAndPortNames(ptr1, ptr2, ptr3, ptr4, 500);
			Marshal.FreeCoTaskMem(ptr1);
			Marshal.FreeCoTaskMem(ptr2);
			Marshal.FreeCoTaskMem(ptr3);
			Marshal.FreeCoTaskMem(ptr4);
			return status;
		}

		public int _FlushEventLogQueue()
		{
			return FlushEventLogQueue();
		}

		/// <summary>
		/// release an already allocated comport from our dll.
		/// </summary>
		/// <param name="portNumber"></param>
		/// <returns></returns>
		public int ReleaseComPort (int portNumber)
		{
			return CprReleasePort(portNumber);
		}

		#region COM Port Functionality

		/// <summary>
		/// Get the ComPort object defining the default port. If the 
		/// port does not yet exist, that the port retrieved by the DLL
		/// did not contain any valid information, then initialize
		/// the port to a set of reasonable default settings and write it
		/// to the registry.
		/// </summary>
		public ComPort GetDefaultComPort()
		{
			int status;
			CprPortInfo newCprPortInfo = new CprPortInfo();
			// Port number 0 is used for the default settings record, which is not a real COM port.
			ComPort newComPort = new ComPort(0);
			newComPort.IsNew = false;

			status = CprGetDefaultPortInfo(ref newCprPortInfo);
			// If there is no stored default, the fresh ComPort's own values are written back as
			// the default and then returned.
			if (status == 0)
				populateComPort(newComPort, newCprPortInfo, false);
			else
				SetDefaultComPort(newComPort);

			return newComPort;
		}

		/// <summary>
		/// Set the default com port information.
		/// </summary>
		public int SetDefaultComPort(ComPort comPort)
		{
			CprPortInfo newCprPortInfo = comPort.PortInfo;

			return CprSetDefaultPortInfo(ref newCprPortInfo);
		}

		/// <summary>
		/// Get the event log information back from the driver
		/// </summary>
		public CprEventLog _WaitOnEventRead()
		{
			int status;
			CprEventLog newCprEventLog = new CprEventLog();
			
			status = WaitOnEventRead(ref newCprEventLog);
			if (status != 0)
				newCprEventLog.flags |= 0x10000000;

			return newCprEventLog;
			}
	    
		/// <summary>
		/// cancel the wait and close the thread
		/// </summary>
		/// <returns></returns>
		public int _CancelEventRead()
		{
			return CancelEventRead();
		}
	    
		public int _StartEventRead()
		{
			return StartEventRead();
			}

		/// <summary>
		/// Find devices on the subnet
		/// </summary>
		public CprDeviceInfo[] FindDevices()
		{
			int numDevices;
			IntPtr devPtr;
			CprDeviceInfo[] devInfos = null;

			numDevices = 0;
			// This slot receives the address of a buffer allocated by the library, which must be
			// released with CprFreeBuffer and not with FreeCoTaskMem.
			devPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(IntPtr)));
			int status = CprFindDevices(
				devPtr,		// Out -- pointer to the device buffer
				ref numDevices,
				2000
				);

			if (status == 0)
			{
				if(numDevices > 0)
				{
					 int currOffset = 0;	
					 // Find Device returns a contiguous array of discovered devices, which is copied out here
					 devInfos = new CprDeviceInfo[numDevices];

					 for (int i = 0; i < numDevices; i++)
					 {
						// Records sit back to back at stride SizeOf(CprDeviceInfo). For example,
						// with a 64-byte struct, device 2 is read at base + 128. Any change to the
						// struct layout must match the native layout.
						devInfos[i] = (CprDeviceInfo)Marshal.PtrToStructure(Marshal.ReadIntPtr(devPtr)+currOffset, typeof(CprDeviceInfo));
						currOffset += Marshal.SizeOf(typeof(CprDeviceInfo));
						
					 }

					 // The native buffer is freed only after every record has been copied into
					 // managed structs.
					 CprFreeBuffer(Marshal.ReadIntPtr(devPtr));
				}
			}
			else if (status != -5)
			{
				Marshal.FreeCoTaskMem(devPtr);
				throw new ApplicationException(Error.GetExceptionString(status));
			}

			Marshal.FreeCoTaskMem(devPtr);
			return devInfos;
		}

		/// <summary>
		/// Add a port to the registry.
		/// </summary>
		/// <param name="portNumber">Com port number to add.</param>
		/// <param name="portInfo">Port information to store in registry.</param>
		public void AddPort(int portNumber, CprPortInfo portInfo)
		{
			// The second argument is false, so the port is added without updating the driver. The
			// following CprSetPortInfo call is what pushes the settings.
			int status = CprAddPort(portNumber, false);
			if (status == 0) 
			{
				status = CprSetPortInfo(ref portInfo);

				// -13 means the registry write succeeded but the driver could not be reached. It
				// is downgraded to success after warning the user. Any other failure is thrown
				// below, as in the other overload.
				if (status == -13)
				{
					MessageBox.Show("WARNING!\nThe Port was added successfully, but the driver could not load.\nPlease reboot the computer for the add to take effect.\nThis will only need to be done for the first port added.");
					status = 0;
				}
			}

			if (status != 0)
				throw new ApplicationException(Error.GetExceptionString(status));
		}

		/// <summary>
		/// Add a port to the registry.
		/// </summary>
		/// <param name="comPort">Port information to store in registry.</param>
		public void AddPort(ComPort comPort)
		{
			int status = 0;

			if (comPort != null)
			{
				status = CprAddPort(comPort.PortNumber, false);
				if (status == 0) 
				{
					CprPortInfo portInfo = comPort.PortInfo;
					status = CprSetPortInfo(ref portInfo);

					// As in the other overload, -13 is shown as a reboot warning and not thrown.
					// Any other nonzero status is thrown below.
					if (status == -13)
					{
						MessageBox.Show("WARNING!\nThe Port was added successfully, but the driver could not load.\nPlease reboot the computer for the add to take effect.\nThis will only need to be done for the first port added.");
						status = 0;
					}
				}
			}
			else
				throw new ApplicationException("Error in AddPort(): Argument comPort, is null.");

			if (status != 0)
				throw new ApplicationException(Error.GetExceptionString(status));
		}

		public void _AddPorts (byte[] portArray, int numPorts)
		{
			int status = AddPorts(portArray, numPorts);
			if (status != 0)
				throw new ApplicationException(Error.GetExceptionString(status));
		}

		public void _SetPortInfoInRegistry(CprPortInfo portInfo)
		{
			int status = CprSetPortInfo(ref portInfo);
			if (status == -13)
			{
				MessageBox.Show("WARNING!\nThe Port was added successfully, but the driver could not load.\nPlease reboot the computer for the add to take effect.\nThis will only need to be done for the first port added.");
				status = 0;
			}
			if (status != 0)
				throw new ApplicationException(Error.GetExceptionString(status));
		}

		/// <summary>
		/// Modify a port in the registry.
		/// </summary>
		/// <param name="comPort">Port information to store in registry.</param>
		public void ModifyPort(ComPort comPort)
		{
			int status = 0;

			if (comPort != null)
			{
				CprPortInfo portInfo = comPort.PortInfo;

				status = CprSetPortInfo(ref portInfo);
				// -13 is a success that needs a reboot, so the modification is kept and only a
				// warning is shown.
				if (status == -13)
				{
					MessageBox.Show("WARNING!\nThe Port information could not be sent to the driver.\nPlease reboot the computer for the modification to take effect.");
					status = 0;
				}
			}
			else
				throw new ApplicationException("Error in ModifyPort(): Argument comPort, is null.");

			if (status != 0)
				throw new ApplicationException(Error.GetExceptionString(status));
		}

		/// <summary>
		/// Delete a port from the registry.
		/// </summary>
		/// <param name="comPort">Com port to remove.</param>
		public void RemovePort (ComPort comPort)
		{
			// A null comPort fails here with a NullReferenceException, since there is no null
			// check.
			int status = CprRemovePort(comPort.PortNumber);
			if (status != 0)
				throw new ApplicationException(Error.GetExceptionString(status));
		}

		/// <summary>
		/// Get the number of serial ports currently installed on the PC.
		/// </summary>
		/// <returns></returns>
		public int GetNumPorts()
		{
			int  numPorts = 0;
            int  status   = CprGetNumPorts(ref numPorts);

			if (status != 0)
				throw new ApplicationException(Error.GetExceptionString(status));

			return (numPorts);
		}

		public ComPortList GetComPorts()
		{
			int bufferSize = 0;
			int status;
			Byte[] buffer= null;
			CprPortMap jc;
			jc = new CprPortMap();
			short[] cprList= null;
			ComPort newComPort;
			ComPortList comPortList;
			CprPortInfo newCprPortInfo = new CprPortInfo();

			comPortList = new ComPortList();

			//get the ports managed by the port driver.
			jc.numPorts =0;
			try
			{
				// Exceptions from the native call, such as a missing DLL, are shown to the user,
				// and null is returned instead of a list.
				status = CprGetPortMap(ref jc);
			} 
			catch (Exception exc) {
				ClsGlobal.ShowError(exc);
				return null;
			}

			if (status == 0)
			{
				if (jc.numPorts >0)
				{
					//So we have some Cpr com ports.
					MemoryStream stream = new MemoryStream(jc.PortArray);
					BinaryReader reader = new BinaryReader(stream);
					cprList = new short[jc.numPorts];
					for (int i = 0; i < jc.numPorts; i++)
					{
						// Each map entry is 20 bytes: a 4-byte port number followed by 16 bytes
						// that are skipped. For example, entry 2 starts at byte 40. Only the low
						// 16 bits of the number are kept.
						cprList[i] = (short)reader.ReadInt32();
						reader.ReadBytes(16);
					}

					reader.Close();
					stream.Close();
				}
			}
			else
				throw new ApplicationException(Error.GetExceptionString(status));

			if (IsAdmin)
			{
				//we need to get a count of the number of ports first
				// so we can declare the correct size array.
				status = CprGetPortUsage(buffer,0,ref bufferSize);
				if (status == 0)
				{
					buffer = new byte[bufferSize];
					status = CprGetPortUsage(buffer,bufferSize,ref bufferSize);
				}
				else
					throw new ApplicationException(Error.GetExceptionString(status));
			}
			else
			{
				// Without admin rights, the COM numbers are rebuilt from the port names .NET
				// reports, using the same layout of one byte per port with index = number - 1.
				bufferSize = ComPort.MAX_PORTS;
				buffer = new byte[bufferSize];
				Array.Clear(buffer,0,buffer.Length);	// turn off all COM ports
				string[] coms = SerialPort.GetPortNames();	// get up the current COM ports
				// go through COM ports and set the value in the array.
				foreach (string com in coms)
				{
					try
					{
						// Names are expected to look like "COMn". For example, "COM12" gives 12,
						// which sets buffer[11]. Names that do not parse, or numbers outside the
						// buffer, are skipped by the empty catch.
						int comNum = Convert.ToInt32 ( com.Substring(3));
						buffer[comNum - 1] = 1;
					}
					catch
					{
					}
				}
				 
			}
			

			// This status is only meaningful on the admin path. On the other path it still holds
			// the port map result, which is already 0.
			if (status != 0)
				throw new ApplicationException(Error.GetExceptionString(status));

			if (buffer != null)
			{
				for (int i = 0; i < bufferSize; i++)
				{
					//this is not right, there are 256 entries, and this is assuming the index
					// is the port number at i+1;
					if (buffer[i] == 1)
					{
						// Index i stands for COM(i+1), matching how both branches filled the
						// buffer.
						int portNum = i+1;
						newComPort=new ComPort(portNum);
						newComPort.IsNew = false;
						comPortList.Add(newComPort);	// now in the list.

						// mark the port as a CPR com port.
						if (cprList != null)
						{
							bool found = false;
							// Ports not in the CPR map are marked non-CPR. Ports found in it keep
							// the IsCprComPort value the ComPort was constructed with.
							for (int j= 0; (j< cprList.Length) && (!found); j++)
								found = (cprList[j]  == newComPort.PortNumber);

							if (!found)
								newComPort.IsCprComPort = false;
						}
						else 
						{
							newComPort.IsCprComPort = false;
						}

						//now that we have all the com ports get the port info on the cpr ones
						if (newComPort.IsCprComPort)
						{
							// One CprPortInfo instance is reused for every port. populateComPort
							// stores it per port, so each port gets its own value copy of the
							// struct.
							status = GetPortInfoFromDriver(ref newCprPortInfo, newComPort.PortNumber);
							if(status == 0)
							{
								populateComPort(newComPort, newCprPortInfo, false);
								// The loaded values are recorded as the baseline, so the port
								// starts out unmodified.
								newComPort.SaveCurrentValues();
							}
	                        // Status is fetched even when the info read failed, and a failure
	                        // there shows up as an Error status, not an exception.
	                        newComPort.PortStatus = _GetPortStatus(newComPort.PortNumber);
						}
					}
				}
			}
			return comPortList;
		}

		#endregion

		#region firewall calls

		#region Windows Firewall methods

		public bool CprFwIsFirewallEnabled()
		{
			bool isLogging = false;
			// If the firewall query itself fails, the firewall is reported as disabled.
			int	status = CprFW_IsFirewallEnabled(ref isLogging);

			if ( status != 0)
				return false;
			return isLogging;
		}

		public bool CprFwIsExcludePortInList(UInt32 portNumber, CprNetFwIpProtocol ipProtocol)
		{
			bool isLogging = false;
			// A failed query is reported as "not in list", just like a real absence.
			int	status = CprFW_IsExcludePortInList(portNumber,ipProtocol,ref isLogging);

			if ( status != 0)
				return false;
			return isLogging;
		}

		public int CprFwRemoveExcludePort(UInt32 portNumber, CprNetFwIpProtocol ipProtocol)
		{
			return CprFW_RemoveExcludePort(portNumber, ipProtocol);
		}

		public int CprFwAddExcludePort(UInt32 portNumber, CprNetFwIpProtocol ipProtocol, string name)
		{
			return CprFW_AddExcludePort(portNumber, ipProtocol, name);
		}

		public bool CprFwIsAppNameInList(string appName)
		{
			bool isLogging = false;
			// A failed query is reported as "not in list", just like a real absence.
			int	status = CprFW_IsAppNameInList(appName,ref isLogging);

			if ( status != 0)
				return false;
			return isLogging;
		}

		public int CprFwRemoveAppName(string appName)
		{
			return CprFW_RemoveAppName(appName);
		}

		public int CprFwAddAppName(string appName, string name)
		{
			return CprFW_AddAppName(appName, name);
		}
		#endregion

		#endregion

		#region ComPort file methods

		public int CprConfigFileExport(string cpcFileName, CprPortInfo[] portInfo)
		{
			int result = -1;

			try{
				// A null portInfo throws here. The catch only logs it, so -1 is returned.
				result = CprExportComPortConfigFile(cpcFileName, portInfo, (uint)portInfo.Length);

			}
			catch (Exception e)
			{
				Console.WriteLine(String.Format("Exception in CprConfigFileExport: {0}",e.Message));
			}
			return result;
		}

		public CprPortInfo[] CprConfigFileImport(string cpcFileName)
		{
			UInt32 numDevices;
			IntPtr IpPtr;
			CprPortInfo[] portInfo = null;

			numDevices = 0;
			// This slot receives the address of an array allocated by the library, which is
			// released with CprFreeBuffer after copying.
			IpPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(IntPtr)));
			int status = CprImportComPortConfigFile(
				cpcFileName,		// In -- name of the config file to import.
				IpPtr,		// Out -- pointer to the port info buffer.
				ref numDevices
				);

			
			if (status == 0)
			{
				if(numDevices > 0)
				{
					int currOffset = 0;	
					// The import returns a contiguous array of port infos, which is copied out here
					portInfo = new CprPortInfo[(int)numDevices];

					for (int i = 0; i < (int)numDevices; i++)
					{
						// Records are read at stride SizeOf(CprPortInfo), as in FindDevices. A
						// successful import with zero entries returns null, not an empty array.
						portInfo[i] = (CprPortInfo)Marshal.PtrToStructure(Marshal.ReadIntPtr(IpPtr)+currOffset, typeof(CprPortInfo));
						currOffset += Marshal.SizeOf(typeof(CprPortInfo));
						
					}
					CprFreeBuffer(Marshal.ReadIntPtr(IpPtr));
				}
			}
			else
			{
				Marshal.FreeCoTaskMem(IpPtr);
				throw new ApplicationException(Error.GetExceptionString(status));
			}

			Marshal.FreeCoTaskMem(IpPtr);
			return (portInfo);
		}


		#endregion

		#region utility calls and helpers
		/// <summary>
		/// Helper method to populate the ComPort and set the modified flag.
		/// </summary>
		/// <param name="comPort"></param>
		/// <param name="portInfo"></param>
		private void populateComPort(ComPort comPort, CprPortInfo portInfo, bool modified)
		{
			// CprPortInfo is a struct, so ComPort receives a copy of it.
			comPort.PortInfo = portInfo;
			comPort.Modified = modified;
		}

		/// <summary>
		/// Get the class information.
		/// </summary>
		public bool GetClassInfo(ComPort comPort)
		{
			int portNumber = comPort.PortNumber;
			byte[] buffer = null;
			int	bufLen = 0;

			// The first call passes a null buffer so the library reports the length needed in
			// bufLen. That length is in bytes, since the data is decoded as UTF-16 below.
			int status = GetClassInfoFromRegistry(portNumber, buffer, ref bufLen); 
			if (status == 0)
			{
				buffer = new byte[bufLen];
				status = GetClassInfoFromRegistry(portNumber, buffer, ref bufLen);
			}
			else
				throw new ApplicationException(Error.GetExceptionString(status));

			if (status == 0)
			{
				// Decompose the result into friendly name, device desc, port desc, manufacturer.
				string dataString = Encoding.Unicode.GetString(buffer);
				string[] classParts = new string[4];
				
				int i = 0;
				int start = 0;
				int index = 0;
				// The data is up to four strings, each ended by a NUL character. A part with no
				// terminating NUL before the end becomes an empty string. For example, "A\0B\0"
				// gives "A", "B", "", "".
				while (index< 4)
				{
					while (i < dataString.Length)
					{
						if (dataString[i] == 0)
						{
							classParts[index] = dataString.Substring(start, i - start);
							i++;
							start = i;
							break;
						}
						i++;
					}
				
					if (i == dataString.Length && classParts[index] == null)
						classParts[index] = "";

					index++;
				}

				// Only the first and fourth parts are stored. The second and third are parsed but
				// not used.
				comPort.FriendlyName = classParts[0];
				comPort.Manufacturer = classParts[3];
			}
			else
				throw new ApplicationException(Error.GetExceptionString(status));
			return true;
		}
		#endregion
	}
}
