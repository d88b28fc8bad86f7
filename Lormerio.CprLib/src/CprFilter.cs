/*
 * Holds one CPR filter setting, made of an active flag, a name and a CprFilterData record, and
 * converts it to and from a flat byte array through the Binary property. The array is one active
 * byte followed by each 32-bit value in big-endian order: event-log filter, ioctl filter, event
 * flags, trace flags, then every com-port entry.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Lormerio.CprLib;

using CprInProcessStatusHandler = Lormerio.CprLib.CprIf.CprInProcessStatusHandler;

namespace Lormerio.CprLib
{
	public class CprFilter
	{
		string m_name;
		CprFilterData m_data;
		bool m_active;

		public CprFilter()
		{
			m_active = false;
			m_name = "";
			m_data = new CprFilterData();
			// Eight port entries make the Binary layout 1 + 4×4 + 8×4 = 49 bytes.
			m_data.CprComPorts = new uint[8];
		}

		public CprFilter(bool active, string name, CprFilterData data)
		{
			m_active = active;
			m_name = name;
			m_data = data;
		}

		public CprFilter(CprFilter cf)
		{
			m_active = cf.Active;
			m_name = cf.Name;
			m_data = cf.Data;
			// The port array is cloned, so editing this copy's port flags leaves cf's array
			// untouched.
			m_data.CprComPorts = (uint[])cf.Data.CprComPorts.Clone();
		}

		public string Name
		{
			set
			{
				m_name = value;
			}
			get
			{
				return m_name;
			}
		}

		public bool Active
		{
			set
			{
				m_active = value;
			}
			get
			{
				return m_active;
			}
		}

		public CprFilterData Data
		{
			set
			{
				m_data = value;
			}
			get
			{
				return m_data;
			}
		}

		public byte[] Binary
		{
			get 
			{
				int ndx = 1;			// skip over the first byte
				// Fixed size; with more than eight port entries the extra writes run past the end
				// and are dropped by CopyToBytes's catch.
				int len = 49;
				byte[] bin = new byte[len];

				bin[0] = (byte) ((m_active)?1:0);
				// Event Filter
				CopyToBytes(bin, ref ndx, m_data.CprEventLogFilter);
	
				// ioctl Filter
				CopyToBytes(bin, ref ndx, m_data.CprELIoctlFilter);
	
				// Event Flags
				CopyToBytes(bin, ref ndx, m_data.CprEventFlags);
	
				// Trace Flags
				CopyToBytes(bin, ref ndx, m_data.CprTraceFlags);
	
				// Com Port Flags
				for (int i=0; i<m_data.CprComPorts.Length; i++)
				{
					CopyToBytes(bin, ref ndx, m_data.CprComPorts[i]);
				}

				return bin;
			}

			set
			{
				int ndx = 1;
				byte[] bin = value;
				// Any nonzero first byte counts as active.
				m_active = (bin[0]==0)?false:true;

				// Event Filter
				ConvertToUint(bin, ref ndx, ref m_data.CprEventLogFilter);

				// ioctl Filter
				ConvertToUint(bin, ref ndx, ref m_data.CprELIoctlFilter);

				// Event Flags
				ConvertToUint(bin, ref ndx, ref m_data.CprEventFlags);

				// Trace Flags
				ConvertToUint(bin, ref ndx, ref m_data.CprTraceFlags);

				// Com Port Flags
				for (int i=0; i<m_data.CprComPorts.Length; i++)
				{
					ConvertToUint(bin, ref ndx, ref m_data.CprComPorts[i]);
				}
			}
		}

		private void CopyToBytes(byte[] bin, ref int ndx, UInt32 src)
		{
			try
			{
				// Most significant byte first: 0x01020304 is written as 01 02 03 04.
				bin[ndx++] = (byte)((src >> 24) & 0xff);
				bin[ndx++] = (byte)((src >> 16) & 0xff);
				bin[ndx++] = (byte)((src >> 8) & 0xff);
				bin[ndx++] = (byte)((src) & 0xff);
			}
			catch
			{
			}
		}

		private void ConvertToUint(byte[] bin, ref int ndx, ref uint src)
		{
			try
			{
				// An index past the end of bin is caught and ignored, so a short array leaves that
				// field only partly rebuilt and the later fields unchanged.
				src = (UInt32) ((uint)bin[ndx++]<<24);
				src |= (UInt32) ((uint)bin[ndx++]<<16);
				src |= (UInt32) ((uint)bin[ndx++]<<8);
				src |= (UInt32) (bin[ndx++]);
			}
			catch
			{
			}
		}
	}
}
