/*
 * Declares P/Invoke bindings to the Windows IP Helper library for reading the interface and
 * routing tables and for adding or removing routes and ARP entries. It also declares managed
 * layouts of the rows those functions exchange. The static helpers take a Device, and DeleteRoutes
 * combines the ARP and route deletions.
 */
using System;
using System.Runtime.InteropServices;

namespace Lormerio.CprLib
{
	public class IpRoute
	{
		/// <summary>
		/// The IP Helper functions return a Win32 error code, zero meaning success.
		/// </summary>
		[DllImport("Iphlpapi.dll")]
		[return : MarshalAs(UnmanagedType.U4)]
		public static extern int CreateIpForwardEntry(ref MIB_IPFORWARDROW pRoute);

		[DllImport("Iphlpapi.dll")]
		[return : MarshalAs(UnmanagedType.U4)]
		public static extern int CreateIpNetEntry(ref MIB_IPNETROW pEntry);

		[DllImport("Iphlpapi.dll")]
		[return : MarshalAs(UnmanagedType.U4)]
		public static extern int DeleteIpForwardEntry(ref MIB_IPFORWARDROW pRoute);

		[DllImport("Iphlpapi.dll")]
		[return : MarshalAs(UnmanagedType.U4)]
		public static extern int DeleteIpNetEntry(ref MIB_IPNETROW pEntry);

		/// <summary>
		/// Callers pass a buffer and its size; when the buffer is too small, the required size is
		/// written back through dwSize so the call can be repeated with a larger buffer. bOrder
		/// asks for a sorted table.
		/// </summary>
		[DllImport("Iphlpapi.dll")]
		[return : MarshalAs(UnmanagedType.U4)]
		public static extern int GetIpForwardTable(IntPtr bufptr, ref UInt32 dwSize, bool bOrder);

		[DllImport("Iphlpapi.dll")]
		[return : MarshalAs(UnmanagedType.U4)]
		public static extern int GetIfTable(IntPtr bufptr, ref UInt32 dwSize, bool bOrder);

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
		[Serializable()]
		public struct MIB_IFROW
		{
			/// <summary>
			/// Fixed-size inline fields keep the layout in step with the native row: a
			/// 256-character Unicode name, an 8-byte hardware address and a 256-byte description.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=256)]
			public string wszName;
			public UInt32 dwIndex; 
			public UInt32 dwType;
			public UInt32 dwMtu;  
			public UInt32 dwSpeed;
			public UInt32 dwPhysAddrLen;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
			public Byte[] bPhysAddr; 
			public UInt32 dwAdminStatus;
			public UInt32 dwOperStatus; 
			public UInt32 dwLastChange; 
			public UInt32 dwInOctets; 
			public UInt32 dwInUcastPkts; 
			public UInt32 dwInNUcastPkts; 
			public UInt32 dwInDiscards; 
			public UInt32 dwInErrors; 
			public UInt32 dwInUnknownProtos;
			public UInt32 dwOutOctets;
			public UInt32 dwOutUcastPkts; 
			public UInt32 dwOutNUcastPkts; 
			public UInt32 dwOutDiscards; 
			public UInt32 dwOutErrors; 
			public UInt32 dwOutQLen; 
			public UInt32 dwDescrLen;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=256)]
			public Byte[] bDescr;
		}
 
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
		[Serializable()]
		public struct MIB_IFTABLE
		{
			public UInt32		dwNumEntries;
			/// <summary>
			/// Only the first row is declared inline; the remaining rows follow it in the same
			/// native buffer.
			/// </summary>
			public MIB_IFROW	table;
		}

		public struct MIB_IPFORWARDROW
		{
			/// <summary>
			/// Addresses and masks are IPv4 values held as 32-bit words in network byte order.
			/// </summary>
			public UInt32 dwForwardDest;
			public UInt32 dwForwardMask;
			public UInt32 dwForwardPolicy;
			public UInt32 dwForwardNextHop;
			public UInt32 dwForwardIfIndex;
			public UInt32 dwForwardType;
			public UInt32 dwForwardProto;
			public UInt32 dwForwardAge;
			public UInt32 dwForwardNextHopAS;
			public UInt32 dwForwardMetric1;
			public UInt32 dwForwardMetric2; 
			public UInt32 dwForwardMetric3; 
			public UInt32 dwForwardMetric4; 
			public UInt32 dwForwardMetric5; 
		}

		public struct MIB_IPFORWARDTABLE
		{
			public UInt32 dwNumEntries;
			public MIB_IPFORWARDROW[] table;
		}

		/// <summary>
		/// One ARP-table entry mapping the IPv4 address dwAddr to the hardware address in bPhysAddr
		/// on interface dwIndex.
		/// </summary>
		public struct MIB_IPNETROW 
		{
			public UInt32 dwIndex; 
			public UInt32 dwPhysAddrlen;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
			public Byte[] bPhysAddr; 
			public UInt32 dwAddr; 
			public UInt32 dwType; 

		}

		public IpRoute()
		{
		}

		public static bool AddRoutes(Device device)
		{
			bool bRet = false;

			return bRet;
		}

		public static void DeleteRoutes(Device device, bool manualAdd)
		{
			// Nothing is removed for a null device or when manualAdd is false; otherwise the ARP
			// entry is deleted before the route.
			if (device != null)
			{
				if (manualAdd)
				{
					IpRoute.DeleteArpEntry(device);
					IpRoute.DeleteIpRoute(device);
				}
			}
		}

		public static bool AddIpRoute(Device device)
		{

			bool	bReturnStatus = false;
	
			return bReturnStatus;
		}
		
		public static bool AddArpEntry(Device device)
		{

			bool	bReturnStatus = false;
	
			return bReturnStatus;
		}

		public static bool DeleteIpRoute(Device device)
		{
			bool	bReturnStatus = false;

			return bReturnStatus;
		}

		public static bool DeleteArpEntry(Device device)
		{
			bool	bReturnStatus = false;

			return bReturnStatus;
		}

		public static UInt32 GetIfIndex(Device device)
		{
			UInt32	dwIndex		= 0;
			return dwIndex;
		}
	}
}
