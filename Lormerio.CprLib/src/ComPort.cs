/*
 * Holds the settings, edit state and serial connection for one numbered COM port, plus typed lists
 * of such ports and of their network services. Each settings setter sets Modified, which recolours
 * the port for display and raises ModifyEvent to any subscriber. SaveCurrentValues takes a
 * snapshot that RestoreSavedValues rolls back to while clearing Modified. The PortInfo property
 * converts the settings to and from a CprPortInfo record, packing the services into a flat byte
 * array of eight fixed-size records. Open, Read, Write and Close wrap a SerialPort named "COM"
 * plus the port number; of these only Open rethrows a failure, and the others record it in
 * ErrorMessage and the port status.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO.Ports;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

namespace Lormerio.CprLib
{
    /// <summary>
    /// A port's state falls into three groups: the live settings, a *_save copy of them made by
    /// SaveCurrentValues, and runtime state (status, serial port, receive counters, error text)
    /// that the snapshot does not cover.
    /// </summary>
    public class ComPort
    {
        /// <summary>
        /// These limits are public static but not readonly, so any code can reassign them.
        /// MAX_SERVICES caps AddService and the PortInfo setter, and MAX_AES_KEY_LEN sizes the key
        /// arrays built in this class.
        /// </summary>
        public static int MAX_AES_KEY_LEN = 32;
        public static int MAX_SERVICES = 8;
        public static int MAX_PORTS = 256;
        /// <summary>
        /// Copied from MAX_PORTS once, when the type is initialised. A later change to MAX_PORTS
        /// does not carry over; only the MaxAesPorts setter changes this value.
        /// </summary>
        private static int m_maxAesPorts = MAX_PORTS;
        /// <summary>
        /// Backing flag for Modified. Write it through the property so the colour and ModifyEvent
        /// stay in step; Copy is the one place that assigns it directly.
        /// </summary>
        private bool m_modified;
        /// <summary>
        /// The display colours are static, so a change made through their properties applies to
        /// every ComPort at once.
        /// </summary>
        static private Color m_modifiedColor = Color.Red;
        static private Color m_inaccessibleColor = Color.DarkGray;
        static private Color m_foreOpenColor = Color.Blue;
        static private Color m_foreNormalColor = SystemColors.WindowText;
        static private Color m_backOpenColor = Color.NavajoWhite;
        static private Color m_backNormalColor = SystemColors.Window;
        /// <summary>
        /// Set by the first constructor and passed on by the copy constructor and Copy. While
        /// Modified is set, ToString tags such a port "(New)".
        /// </summary>
        private bool m_new;
        /// <summary>
        /// ToString reads this flag to tag a modified, non-new port "(Marked for Deletion)".
        /// </summary>
        private bool m_needsRemoving;
        private bool m_refreshFound;
        /// <summary>
        /// Open, Read, Write and Close update comStatus. In this class networkStatus changes only
        /// through its property, PortStatus and Copy.
        /// </summary>
        private CprPortStatus m_portStatus;
        private SerialPort m_serialPort;
        /// <summary>
        /// Read does not update these receive counters. They change only through RxData, RxEof and
        /// Copy.
        /// </summary>
        private UInt64 m_rxData;
        private UInt32 m_rxEof;
        private string m_errorMessage;


        int m_portNumber;
        // Variables for setting COM Port
        bool m_aes;
        /// <summary>
        /// Every assignment in this class leaves this array MAX_AES_KEY_LEN (32) bytes long.
        /// m_aesKeyLength decides how much of it AesKeyString shows.
        /// </summary>
        byte[] m_aesKey;
        /// <summary>
        /// Key length in bits. CheckKeyLength is applied on every read and write, so only 128, 192
        /// or 256 get out.
        /// </summary>
        int m_aesKeyLength;
        bool m_useRFC2217;
        int m_dtrConnection;
        bool m_waitOnWrite;
        bool m_bufferWrites;
        int m_transmitEmpty;
        int m_listenMode;
        /// <summary>
        /// Service count that is expected to equal m_services.Count. AddService, RemoveService,
        /// RemoveAllServices and CheckForRemovals keep the two in step, and the PortInfo getter
        /// indexes m_services up to this count.
        /// </summary>
        int m_numServices;
        ServiceList m_services;
        bool m_timeoutReconnect;
        bool m_serverReconnect;
        bool m_noNetClose;
        int m_connectionTimeout;
        int m_reconnectLimit;
        bool m_keepAliveOnOff;
        int m_keepAliveTime;
        int m_keepAliveInterval;
        Color m_foreColor;
        string m_friendlyName;
        string m_manufacturer;
        // Variables for Hardware Settings
        bool m_isCprComPort;
        // Variables for saving comPort
        bool m_aes_save;
        /// <summary>
        /// The snapshot mirrors only the settings above it. Port number, names, colours, flags and
        /// status are not saved or restored.
        /// </summary>
        byte[] m_aesKey_save;
        int m_aesKeyLength_Save;
        bool m_useRFC2217_save;
        int m_dtrConnection_save;
        bool m_waitOnWrite_save;
        bool m_bufferWrites_save;
        int m_transmitEmpty_save;
        int m_listenMode_save;
        int m_numServices_save;
        ServiceList m_services_save;
        bool m_timeoutReconnect_save;
        bool m_serverReconnect_save;
        bool m_noNetClose_save;
        int m_connectionTimeout_save;
        int m_reconnectLimit_save;
        bool m_keepAliveOnOff_save;
        int m_keepAliveTime_save;
        int m_keepAliveInterval_save;
        /// <summary>
        /// The copy constructor and Copy pass m_comPortTests on by reference, so both ports share
        /// one array. Neither copies m_testTabs.
        /// </summary>
        TestPluginControl[] m_comPortTests;
        TabPage[] m_testTabs;

        /// <summary>
        /// Raised from the Modified setter each time it is set to true. The handler's bool result
        /// comes back through SetModified, but the setter discards it.
        /// </summary>
        public event ModifyEventHandler ModifyEvent;

        /// <summary>
        /// Builds a port with default settings and marks it as new and modified. No handler can be
        /// attached during construction, so setting Modified here raises no ModifyEvent. The
        /// snapshot is taken last, so RestoreSavedValues returns to these defaults.
        /// </summary>
        public ComPort(int PortNumber)
        {
            m_foreColor = SystemColors.WindowText;

            m_portNumber = PortNumber;

            m_friendlyName = "";
            m_manufacturer = "";

            m_aes = false;
            m_aesKey = new byte[MAX_AES_KEY_LEN];
            // With a 128-bit length, AesKeyString shows 32 hex characters, which is the first 16
            // bytes of the 32-byte array.
            m_aesKeyLength = 128;
            m_useRFC2217 = false;
            m_dtrConnection = 0;
            m_waitOnWrite = false;
            m_bufferWrites = true;
            m_transmitEmpty = 1;
            m_listenMode = 0;   //0=none, 1=all, 2=specific
            m_numServices = 0;
            m_services = new ServiceList();
            m_timeoutReconnect = true;
            m_serverReconnect = false;
            m_noNetClose = false;
            m_connectionTimeout = 7;
            m_reconnectLimit = 0;
            m_keepAliveOnOff = false;
            m_keepAliveTime = 7200000;
            m_keepAliveInterval = 1000;

            m_errorMessage = "";

            m_isCprComPort = true;

            m_new = true;
            Modified = true;
            m_needsRemoving = false;

            m_portStatus = new CprPortStatus();
            m_portStatus.comStatus = CprPortStatusEnum.Closed; // The status of the COM port
            m_portStatus.networkStatus = CprNetworkStatusEnum.Disconnected;
            m_serialPort = new SerialPort();
            m_rxData = 0;       //Total bytes read into the COM port
            m_rxEof = 0;        //Total number of packets read into the COM port

            SaveCurrentValues();

        }
        /// <summary>
        /// Copies another port's settings and services under a new port number. The key is cloned
        /// and each Device is copied, so edits to one port do not reach the other. Status,
        /// counters, error text and the serial port start fresh. The snapshot is then retaken, so
        /// RestoreSavedValues on the new port returns to the copied settings.
        /// </summary>
        public ComPort(int PortNumber, ComPort comPort)
        {
            m_foreColor = SystemColors.WindowText;

            m_portNumber = PortNumber;

            m_friendlyName = "";
            m_manufacturer = "";

            m_numServices = comPort.m_numServices;
            m_services = new ServiceList();
            foreach (Device device in comPort.Services)
            {
                m_services.Add(new Device(device));
            }

            m_aes = comPort.m_aes;
            m_aesKey = comPort.m_aesKey.Clone() as byte[];
            m_aesKeyLength = CheckKeyLength(comPort.m_aesKeyLength);
            m_useRFC2217 = comPort.m_useRFC2217;
            m_dtrConnection = comPort.m_dtrConnection;
            m_waitOnWrite = comPort.m_waitOnWrite;
            m_bufferWrites = comPort.m_bufferWrites;
            m_transmitEmpty = comPort.m_transmitEmpty;
            m_comPortTests = comPort.m_comPortTests;
            m_listenMode = comPort.m_listenMode;
            m_timeoutReconnect = comPort.m_timeoutReconnect;
            m_serverReconnect = comPort.m_serverReconnect;
            m_noNetClose = comPort.m_noNetClose;
            m_connectionTimeout = comPort.m_connectionTimeout;
            m_reconnectLimit = comPort.m_reconnectLimit;
            m_keepAliveOnOff = comPort.m_keepAliveOnOff;
            m_keepAliveTime = comPort.m_keepAliveTime;
            m_keepAliveInterval = comPort.m_keepAliveInterval;

            m_isCprComPort = comPort.m_isCprComPort;

            m_new = comPort.m_new;
            // Set to true whatever the source's flag is. No handler can be attached yet, so no
            // event fires.
            Modified = true;
            m_needsRemoving = comPort.m_needsRemoving;
            m_refreshFound = comPort.m_refreshFound;

            m_portStatus.comStatus = CprPortStatusEnum.Closed; // The status of the COM port
            m_portStatus.networkStatus = CprNetworkStatusEnum.Disconnected;

            m_errorMessage = "";
            m_serialPort = new SerialPort();
            m_rxData = 0;       //Total bytes read into the COM port
            m_rxEof = 0;        //Total number of packets read into the COM port
            SaveCurrentValues();
        }
        /// <summary>
        /// Normalises an AES key length in bits. 128, 192 and 256 pass through unchanged; anything
        /// else, such as 100 or 0, becomes 128.
        /// </summary>
        private int CheckKeyLength(int keyLen)
        {
            switch (keyLen)
            {
                case 128:
                    break;
                case 192:
                    break;
                case 256:
                    break;
                default:
                    keyLen = 128;
                    break;
            }
            return keyLen;
        }

        public CprPortStatus PortStatus
        {
            get
            {
                return m_portStatus;
            }
            set
            {
                m_portStatus = value;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return m_errorMessage;
            }
        }
        public CprPortStatusEnum ComStatus
        {
            get
            {
                return m_portStatus.comStatus;
            }
            set
            {
                m_portStatus.comStatus = value;
            }
        }

        public CprNetworkStatusEnum NetworkStatus
        {
            get
            {
                return m_portStatus.networkStatus;
            }
            set
            {
                m_portStatus.networkStatus = value;
            }
        }

        /// <summary>
        /// Both status strings report "Invalid Port" when there is no SerialPort object, and the
        /// enum member's name otherwise.
        /// </summary>
        public string NetworkStatusString
        {
            get
            {
                if (m_serialPort == null)
                    return "Invalid Port";

                string str = m_portStatus.networkStatus.ToString();
                return str;
            }
        }
        public string ComStatusString
        {
            get
            {
                if (m_serialPort == null)
                    return "Invalid Port";

                string str = m_portStatus.comStatus.ToString();
                return str;
            }
        }
        public TestPluginControl[] ComPortTests
        {
            get
            {
                return m_comPortTests;
            }
            set
            {
                m_comPortTests = value;
            }
        }
        public TabPage[] TestTabs
        {
            get
            {
                return m_testTabs;
            }
            set
            {
                m_testTabs = value;
            }
        }

        public UInt64 RxData
        {
            get
            {
                return m_rxData;
            }
            set
            {
                m_rxData = value;
            }
        }

        public UInt32 RxEof
        {
            get
            {
                return m_rxEof;
            }
            set
            {
                m_rxEof = value;
            }
        }

        static public int MaxServices
        {
            get
            {
                return MAX_SERVICES;
            }
        }

        static public int MaxAesPorts
        {
            get
            {
                return m_maxAesPorts;
            }
            set
            {
                m_maxAesPorts = value;
            }
        }

        static public Color ModifiedColor
        {
            get
            {
                return m_modifiedColor;
            }
            set
            {
                m_modifiedColor = value;
            }
        }
        static public Color InaccessibleColor
        {
            get
            {
                return m_inaccessibleColor;
            }
            set
            {
                m_inaccessibleColor = value;
            }
        }
        static public Color ForeOpenColor
        {
            get
            {
                return m_foreOpenColor;
            }
            set
            {
                m_foreOpenColor = value;
            }
        }
        static public Color ForeNormalColor
        {
            get
            {
                return m_foreNormalColor;
            }
            set
            {
                m_foreNormalColor = value;
            }
        }
        static public Color BackOpenColor
        {
            get
            {
                return m_backOpenColor;
            }
            set
            {
                m_backOpenColor = value;
            }
        }
        static public Color BackNormalColor
        {
            get
            {
                return m_backNormalColor;
            }
            set
            {
                m_backNormalColor = value;
            }
        }
        static public int MaxPorts
        {
            get
            {
                return MAX_PORTS;
            }
        }

        public string FriendlyName
        {
            get
            {
                return m_friendlyName;
            }
            set
            {
                m_friendlyName = value;
            }
        }
        public string Manufacturer
        {
            get
            {
                return m_manufacturer;
            }
            set
            {
                m_manufacturer = value;
            }
        }

        public bool NeedsRemoving
        {
            get
            {
                return m_needsRemoving;
            }
            set
            {
                m_needsRemoving = value;
            }
        }
        public bool RefreshFound
        {
            get
            {
                return m_refreshFound;
            }
            set
            {
                m_refreshFound = value;
            }
        }
        /// <summary>
        /// The getter builds a new CprPortInfo on each call. Flags become 0 or 1 through BoolToInt,
        /// the key is cloned so the caller cannot alter this port's array, and portName is
        /// ToString(), so it includes any "(New)" or similar tag.
        /// </summary>
        public CprPortInfo PortInfo
        {
            get
            {
                CprPortInfo portInfo = new CprPortInfo();
                portInfo.AES = BoolToInt(m_aes);
                portInfo.AESKey = m_aesKey.Clone() as byte[];
                portInfo.AESKeyLength = CheckKeyLength(m_aesKeyLength);
                portInfo.AutoReconErr = BoolToInt(m_timeoutReconnect);
                portInfo.AutoReconPeer = BoolToInt(m_serverReconnect);
                portInfo.CnTmo = m_connectionTimeout;
                portInfo.NoDiscon = BoolToInt(m_noNetClose);
                portInfo.portName = this.ToString();
                portInfo.portNumber = m_portNumber;
                portInfo.ReconLimit = m_reconnectLimit;
                portInfo.KeepAliveOnOff = BoolToInt(m_keepAliveOnOff);
                portInfo.KeepAliveTime = m_keepAliveTime;
                portInfo.KeepAliveInterval = m_keepAliveInterval;
                portInfo.UseRFC2217 = BoolToInt(m_useRFC2217);
                portInfo.DtrConnection = m_dtrConnection;
                portInfo.WaitOnWrite = BoolToInt(m_waitOnWrite);
                portInfo.BufferWrites = BoolToInt(m_bufferWrites);
                portInfo.TransmitEmpty = m_transmitEmpty;
                portInfo.ListenMode = m_listenMode;
                // Room for eight CprService records whatever m_numServices is. The array is
                // zeroed, so unused records and the bytes after each address stay zero.
                portInfo.ServicesArray = new byte[Marshal.SizeOf(typeof(CprService))*8];
                Array.Clear(portInfo.ServicesArray, 0, portInfo.ServicesArray.Length);
                portInfo.NumServices = m_numServices;
                if (m_numServices > 0)
                {
                    int serviceSize = Marshal.SizeOf(typeof(CprService));
                    for (int i = 0; i < m_numServices; i++)
                    {
                        // Record layout: byte 0 is set to 1 as the enabled flag, bytes 4 and 5
                        // hold the port low byte first, and the address text starts at byte 8. For
                        // example, port 5000 (0x1388) writes 0x88 then 0x13.
                        portInfo.ServicesArray[i * serviceSize] = 1;
                        portInfo.ServicesArray[i * serviceSize + 4] = (byte)m_services[i].IPPort;
                        portInfo.ServicesArray[i * serviceSize + 5] = (byte)(m_services[i].IPPort >> 8);
                        byte[] ipBytes = System.Text.Encoding.Unicode.GetBytes(m_services[i].IPAddrString);
                        for (int j = 0; j < ipBytes.Length; j++)
                        {
                            portInfo.ServicesArray[i * serviceSize + j + 8] = ipBytes[j];
                        }

                    }
                }
                return portInfo;
            }
            // The setter applies each field through its property, so each assignment sets Modified
            // and raises ModifyEvent again. Afterwards the service list is rebuilt from
            // ServicesArray.
            set
            {
                CprPortInfo portInfo = value;
                // Only a value of exactly 1 means true. Any other value, 2 for example, reads as
                // false.
                this.Aes = (portInfo.AES == 1) ? true : false;
                this.AesKey = portInfo.AESKey.Clone() as byte[];
                this.AesKeyLength = portInfo.AESKeyLength;
                this.ConnectionTimeout = portInfo.CnTmo;
                this.ServerReconnect = (portInfo.AutoReconPeer == 1) ? true : false;
                this.TimeoutReconnect = (portInfo.AutoReconErr == 1) ? true : false;
                this.NoNetClose = (portInfo.NoDiscon == 1) ? true : false;
                this.ReconnectLimit = portInfo.ReconLimit;
                this.KeepAliveOnOff = (portInfo.KeepAliveOnOff == 1) ? true : false;
                this.KeepAliveTime = portInfo.KeepAliveTime;
                this.KeepAliveInterval = portInfo.KeepAliveInterval;
                this.UseRFC2217 = (portInfo.UseRFC2217 == 1) ? true : false;
                this.DtrConnection = portInfo.DtrConnection;
                this.WaitOnWrite = (portInfo.WaitOnWrite == 1) ? true : false;
                this.BufferWrites = (portInfo.BufferWrites == 1) ? true : false;
                this.TransmitEmpty = portInfo.TransmitEmpty;
                // ListenMode runs before the list is cleared. So its blanking of addresses touches
                // only the old services, which are discarded on the next line.
                this.ListenMode = portInfo.ListenMode;
                this.Services.Clear();
                m_numServices = 0;
                // Bytes of address text per record: the record size less the 4-byte enabled field
                // and the 4-byte port, which are read as Int32 values.
                int serviceSize = Marshal.SizeOf(typeof(CprService)) - 8;
                if (portInfo.ServicesArray != null)
                {
                    MemoryStream ms = new MemoryStream(portInfo.ServicesArray);
                    BinaryReader br = new BinaryReader(ms);
                    // Reads no more than NumServices records, and no more than MaxServices. A null
                    // ServicesArray leaves the port with no services.
                    for (int i = 0; i < portInfo.NumServices && i < MaxServices; i++)
                    {
                        // BinaryReader reads little-endian, which matches the byte order the
                        // getter writes.
                        br.ReadInt32();     // enabled
                        int ipPort = br.ReadInt32();
                        byte[] ipString = br.ReadBytes(serviceSize);
                        int j;
                        for (j = 0; j < ipString.Length; j += 2)
                        {
                            if (ipString[j] == 0 && ipString[j + 1] == 0)
                                break;
                        }
                        // A record with an empty address is skipped. The resulting NumServices
                        // then counts only the services added here, which can be fewer than
                        // portInfo.NumServices.
                        if (j != 0)
                        {
                            Device device = new Device("IP", System.Text.Encoding.Unicode.GetString(ipString, 0, j), ipPort);
                            this.AddService(device);
                        }
                    }
                    br.Close();
                    ms.Close();
                }
            }
        }
        public bool IsNew
        {
            get
            {
                return m_new;
            }
            set
            {
                m_new = value;
            }
        }
        /// <summary>
        /// Setting this to false also clears IsNew and Modified, so ToString then tags the port
        /// "(Inaccessible)".
        /// </summary>
        public bool IsCprComPort
        {
            get
            {
                return m_isCprComPort;
            }
            set
            {
                if (!value)
                {
                    this.IsNew = false;
                    this.Modified = false;
                }
                m_isCprComPort = value;
            }
        }
        public Color ForeColor
        {
            get
            {
                return m_foreColor;
            }
            set
            {
                m_foreColor = value;
            }
        }
        /// <summary>
        /// Setting true paints the port in ModifiedColor and raises ModifyEvent. Setting false
        /// resets the colour to SystemColors.WindowText, not ForeNormalColor. Every settings setter
        /// sets this to true, even when the new value equals the old one.
        /// </summary>
        public bool Modified
        {
            get
            {
                return m_modified;
            }
            set
            {
                m_modified = value;
                if (m_modified)
                {
                    m_foreColor = ModifiedColor;
                    SetModified(this);
                }

                else
                {
                    m_foreColor = SystemColors.WindowText;
                }
            }
        }
        public int PortNumber
        {
            get
            {
                return m_portNumber;
            }
            set
            {
                m_portNumber = value;
            }
        }
        public bool Aes
        {
            get
            {
                return m_aes;
            }
            set
            {
                m_aes = value;
                Modified = true;
            }
        }
        public int AesKeyLength
        {
            get
            {
                return CheckKeyLength(m_aesKeyLength);
            }
            set
            {
                m_aesKeyLength = CheckKeyLength(value);
                Modified = true;
            }
        }
        /// <summary>
        /// The setter pads a shorter key with zeros up to 32 bytes; a 16-byte input, for example,
        /// becomes those 16 bytes followed by 16 zeros. A key of exactly 32 bytes is stored as the
        /// same array, not a copy.
        /// </summary>
        public byte[] AesKey
        {
            get
            {
                return m_aesKey;
            }
            set
            {
                byte[] key = value;
                if (key.Length != MAX_AES_KEY_LEN)
                {
                    byte[] newKey = new byte[MAX_AES_KEY_LEN];
                    for (int j = 0; j < key.Length; j++)
                    {
                        newKey[j] = key[j];
                    }
                    key = newKey;
                }
                m_aesKey = key;
                Modified = true;
            }
        }
        /// <summary>
        /// Hex view of the key. Each byte becomes two uppercase hex digits, high nibble first, and
        /// the string is then cut to the key length.
        /// </summary>
        public string AesKeyString
        {
            get
            {
                string str = "";
                // Each hex character is four bits. So 128 bits gives 32 characters (16 bytes), 192
                // gives 48, and 256 gives 64, which is all 32 bytes.
                int keyChars = m_aesKeyLength / 4;

                for (int j = 0; j < m_aesKey.Length; j++)
                {
                    byte b1 = (byte)(m_aesKey[j] >> 4);
                    byte b2 = (byte)(m_aesKey[j] & 0x0F);

                    str += b1.ToString("X") + b2.ToString("X");
                }
                if (str.Length > keyChars)
                {
                    str = str.Substring(0, keyChars);
                }
                return str;
            }
            // The setter parses pairs of characters into bytes, starting at the front of a fresh
            // zeroed 32-byte array, so any bytes past the input stay zero. An odd final character
            // becomes a high nibble; "A1F" gives 0xA1 then 0xF0. AesKeyLength is left unchanged.
            set
            {
                byte[] key = new byte[MAX_AES_KEY_LEN];

                int i = 0;
                String tmpString = value;
                for (int j = 0; j < tmpString.Length; j += 2)
                {
                    byte bb1 = 0;
                    byte bb2 = 0;
                    if (Char.IsDigit(tmpString[j]))
                    {
                        bb1 = (byte)(tmpString[j] - '0');
                    }
                    else
                    {
                        // A character that is not a digit is read as an uppercase hex letter: 'A'
                        // gives 10 and 'F' gives 15.
                        bb1 = (byte)(tmpString[j] - 'A' + 10);
                    }
                    if (j + 1 < tmpString.Length)
                    {
                        if (Char.IsDigit(tmpString[j + 1]))
                        {
                            bb2 = (byte)(tmpString[j + 1] - '0');
                        }
                        else
                        {
                            bb2 = (byte)(tmpString[j + 1] - 'A' + 10);
                        }
                    }

                    key[i++] = (byte)((bb1 << 4) | bb2);
                }
                m_aesKey = key;
                Modified = true;
            }
        }

        /// <summary>
        /// This setter and the Services setter each store their value without adjusting the other.
        /// A caller that uses them has to keep the count and the list equal itself.
        /// </summary>
        public int NumServices
        {
            get
            {
                return m_numServices;
            }
            set
            {
                m_numServices = value;
                Modified = true;
            }
        }

        public ServiceList Services
        {
            get
            {
                return m_services;
            }
            set
            {
                m_services = value;
                Modified = true;
            }
        }
        public bool TimeoutReconnect
        {
            get
            {
                return m_timeoutReconnect;
            }
            set
            {
                m_timeoutReconnect = value;
                Modified = true;
            }
        }
        public bool ServerReconnect
        {
            get
            {
                return m_serverReconnect;
            }
            set
            {
                m_serverReconnect = value;
                Modified = true;
            }
        }
        public bool NoNetClose
        {
            get
            {
                return m_noNetClose;
            }
            set
            {
                m_noNetClose = value;
                Modified = true;
            }
        }
        public int ConnectionTimeout
        {
            get
            {
                return m_connectionTimeout;
            }
            set
            {
                m_connectionTimeout = value;
                Modified = true;
            }
        }
        public int ReconnectLimit
        {
            get
            {
                return m_reconnectLimit;
            }
            set
            {
                m_reconnectLimit = value;
                Modified = true;
            }
        }
        public bool KeepAliveOnOff
        {
            get
            {
                return m_keepAliveOnOff;
            }
            set
            {
                m_keepAliveOnOff = value;
                Modified = true;
            }
        }
        public int KeepAliveTime
        {
            get
            {
                return m_keepAliveTime;
            }
            set
            {
                m_keepAliveTime = value;
                Modified = true;
            }
        }
        public int KeepAliveInterval
        {
            get
            {
                return m_keepAliveInterval;
            }
            set
            {
                m_keepAliveInterval = value;
                Modified = true;
            }
        }

        public bool WaitOnWrite
        {
            get
            {
                return m_waitOnWrite;
            }
            set
            {
                m_waitOnWrite = value;
                Modified = true;
            }
        }

        public bool BufferWrites
        {
            get
            {
                return m_bufferWrites;
            }
            set
            {
                m_bufferWrites = value;
                Modified = true;
            }
        }

        public bool UseRFC2217
        {
            get
            {
                return m_useRFC2217;
            }
            set
            {
                m_useRFC2217 = value;
                Modified = true;
            }
        }

        public int DtrConnection
        {
            get
            {
                return m_dtrConnection;
            }
            set
            {
                m_dtrConnection = value;
                Modified = true;
            }
        }

        public int TransmitEmpty
        {
            get
            {
                return m_transmitEmpty;
            }
            set
            {
                m_transmitEmpty = value;
                Modified = true;
            }
        }
        /// <summary>
        /// Any value above 0 (all or specific) sets IPAddrString to empty on each existing service
        /// and keeps its port.
        /// </summary>
        public int ListenMode
        {
            get
            {
                return m_listenMode;
            }
            set
            {
                m_listenMode = value;
                if (value > 0)          //not None
                {
                    for (int j = 0; j < this.Services.Count; j++)
                    {
                        this.Services[j].IPAddrString = "";
                    }
                }
                Modified = true;
            }
        }
        public SerialPort SerialPortControl
        {
            get
            {
                return m_serialPort;
            }
        }

        /// <summary>
        /// Opens "COM" plus the port number, creating a SerialPort first if there is none. A
        /// failure is stored in ErrorMessage and rethrown. The finally block runs before the
        /// exception leaves, so comStatus ends as Open or Error either way.
        /// </summary>
        public void Open()
        {
            try
            {
                if (m_serialPort == null)
                {
                    m_serialPort = new SerialPort();
                }
                m_serialPort.PortName = "COM" + m_portNumber.ToString();
                m_serialPort.Open();
            }
            catch (Exception ex)
            {
                m_errorMessage = ex.Message;
                throw ex;
            }
            finally
            {
                if (m_serialPort.IsOpen)
                {
                    m_portStatus.comStatus = CprPortStatusEnum.Open;
                }
                else
                {
                    m_portStatus.comStatus = CprPortStatusEnum.Error;
                }
            }
        }

        /// <summary>
        /// Returns false, rather than throwing, when there is no SerialPort object.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return (m_serialPort != null) && m_serialPort.IsOpen;
            }
        }
        /// <summary>
        /// Both discard methods do nothing on a closed port and ignore any exception, so a failed
        /// discard is not reported.
        /// </summary>
        public void DiscardInBuffer()
        {
            try
            {
                if (m_serialPort.IsOpen)
                {
                    m_serialPort.DiscardInBuffer();
                }
            }
            catch
            {
            }
        }
        public void DiscardOutBuffer()
        {
            try
            {
                if (m_serialPort.IsOpen)
                {
                    m_serialPort.DiscardOutBuffer();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// The Write overloads do not throw. A closed port or a failed write sets comStatus to
        /// Error, and a failure also stores its message. Callers find out by checking ComStatus and
        /// ErrorMessage.
        /// </summary>
        public void Write(string str)
        {
            try
            {
                if (m_serialPort.IsOpen)
                {
                    m_serialPort.Write(str);
                }
                else
                {
                    m_portStatus.comStatus = CprPortStatusEnum.Error;
                }
            }
            catch (Exception ex)
            {
                m_errorMessage = ex.Message;
                m_portStatus.comStatus = CprPortStatusEnum.Error;
            }
        }
        public void Write(byte[] buffer, int offset, int count)
        {
            try
            {
                if (m_serialPort.IsOpen)
                {
                    m_serialPort.Write(buffer, offset, count);
                }
                else
                {
                    m_portStatus.comStatus = CprPortStatusEnum.Error;
                }
            }
            catch (Exception ex)
            {
                m_errorMessage = ex.Message;
                m_portStatus.comStatus = CprPortStatusEnum.Error;
            }
        }
        /// <summary>
        /// Returns the count from SerialPort.Read, which can be smaller than count. It returns 0
        /// when the port is closed or the read fails, and in both cases sets comStatus to Error.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            int bytesRead = 0;
            try
            {
                if (m_serialPort.IsOpen)
                {
                    bytesRead = m_serialPort.Read(buffer, offset, count);
                }
                else
                {
                    m_portStatus.comStatus = CprPortStatusEnum.Error;
                }
            }
            catch (Exception ex)
            {
                m_errorMessage = ex.Message;
                m_portStatus.comStatus = CprPortStatusEnum.Error;
            }
            return bytesRead;
        }
        /// <summary>
        /// With no SerialPort object the method returns early and leaves the status untouched.
        /// Otherwise comStatus ends as Closed only if the port reports itself closed. After an
        /// exception the message is kept, and the check below turns any status other than Closed
        /// into Error.
        /// </summary>
        public void Close()
        {
            try
            {
                if (m_serialPort == null)
                {
                    return;
                }
                m_serialPort.Close();
                if (!m_serialPort.IsOpen)
                {
                    m_portStatus.comStatus = CprPortStatusEnum.Closed;
                }
                else
                    m_portStatus.comStatus = CprPortStatusEnum.Error;
            }
            catch (Exception ex)
            {
                m_errorMessage = ex.Message;
            }
            if (m_portStatus.comStatus != CprPortStatusEnum.Closed)
            {
                m_portStatus.comStatus = CprPortStatusEnum.Error;
            }
        }
        /// <summary>
        /// Snapshots the settings that RestoreSavedValues rolls back to. The key array and each
        /// Device are copied, so later edits do not reach the snapshot. Modified is left as it is.
        /// </summary>
        public void SaveCurrentValues()
        {
            m_aes_save = m_aes;
            m_aesKey_save = m_aesKey.Clone() as byte[];
            m_aesKeyLength_Save = CheckKeyLength(m_aesKeyLength);
            m_useRFC2217_save = m_useRFC2217;
            m_dtrConnection_save = m_dtrConnection;
            m_waitOnWrite_save = m_waitOnWrite;
            m_bufferWrites_save = m_bufferWrites;
            m_transmitEmpty_save = m_transmitEmpty;
            m_listenMode_save = m_listenMode;
            m_timeoutReconnect_save = m_timeoutReconnect;
            m_serverReconnect_save = m_serverReconnect;
            m_noNetClose_save = m_noNetClose;
            m_connectionTimeout_save = m_connectionTimeout;
            m_reconnectLimit_save = m_reconnectLimit;
            m_keepAliveOnOff_save = m_keepAliveOnOff;
            m_keepAliveTime_save = m_keepAliveTime;
            m_keepAliveInterval_save = m_keepAliveInterval;
            m_numServices_save = m_numServices;
            m_services_save = new ServiceList();
            foreach (Device device in this.m_services)
            {
                m_services_save.Add(new Device(device));
            }
        }
        /// <summary>
        /// Restores the settings from the snapshot, rebuilding the list from fresh Device copies so
        /// the same snapshot can be restored again. Clearing Modified at the end raises no event
        /// and resets the colour.
        /// </summary>
        public void RestoreSavedValues()
        {
            m_aes = m_aes_save;
            m_aesKey = m_aesKey_save.Clone() as byte[];
            m_aesKeyLength = CheckKeyLength(m_aesKeyLength_Save);
            m_useRFC2217 = m_useRFC2217_save;
            m_dtrConnection = m_dtrConnection_save;
            m_waitOnWrite = m_waitOnWrite_save;
            m_bufferWrites = m_bufferWrites_save;
            m_transmitEmpty = m_transmitEmpty_save;
            m_listenMode = m_listenMode_save;
            m_timeoutReconnect = m_timeoutReconnect_save;
            m_serverReconnect = m_serverReconnect_save;
            m_noNetClose = m_noNetClose_save;
            m_connectionTimeout = m_connectionTimeout_save;
            m_reconnectLimit = m_reconnectLimit_save;
            m_keepAliveOnOff = m_keepAliveOnOff_save;
            m_keepAliveTime = m_keepAliveTime_save;
            m_keepAliveInterval = m_keepAliveInterval_save;
            m_numServices = m_numServices_save;
            m_services = new ServiceList();
            foreach (Device device in m_services_save)
            {
                m_services.Add(new Device(device));
            }
            Modified = false;
        }

        /// <summary>
        /// Maps true to 1 and false to 0, the form CprPortInfo stores for flags.
        /// </summary>
        private int BoolToInt(bool value)
        {
            int returnValue = 0;
            try
            {
                returnValue = Convert.ToInt32(value);
            }
            catch
            {
            }
            return returnValue;
        }
        /// <summary>
        /// Maps any non-zero value to true and 0 to false.
        /// </summary>
        private bool IntToBool(int value)
        {
            bool boolValue = false;
            try
            {
                boolValue = Convert.ToBoolean(value);
            }
            catch
            {
            }
            return boolValue;
        }

        public void SetToDefaults()
        {
        }

        /// <summary>
        /// Builds the display label "Com &lt;n&gt;" with at most one tag. While Modified is set,
        /// "(New)" takes precedence over "(Marked for Deletion)", which takes precedence over
        /// "(Modified)". When Modified is clear, only a port that is not a CPR port gets
        /// "(Inaccessible)". A freshly built port 3, for example, gives "Com 3 (New)".
        /// </summary>
        public override string ToString()
        {
            string str;
            str = string.Format("Com {0}", PortNumber);
            if (Modified)
            {
                if (IsNew)
                    str += " (New)";
                else if (NeedsRemoving)
                    str += " (Marked for Deletion)";
                else if (Modified)
                    str += " (Modified)";
            }
            else if (!IsCprComPort)
                str += " (Inaccessible)";

            return str;
        }

        /// <summary>
        /// BaseName is the label without any tag. PortName and CpcName both give the "COM&lt;n&gt;"
        /// form that Open uses.
        /// </summary>
        public string BaseName
        {
            get
            {
                return string.Format("Com {0}", PortNumber);
            }
        }
        public string PortName
        {
            get
            {
                return "COM" + m_portNumber.ToString();
            }
        }
        public string CpcName
        {
            get
            {
                return string.Format("COM{0}", PortNumber);
            }
        }
        /// <summary>
        /// Returns false when nothing is subscribed. With several handlers, the multicast call
        /// returns the last handler's result.
        /// </summary>
        private bool SetModified(ComPort comPort)
        {
            bool retStatus = false;
            if (ModifyEvent != null)
                retStatus = ModifyEvent(comPort);
            return retStatus;
        }

        /// <summary>
        /// Overwrites the given port with this port's state and returns that same object. The
        /// target's snapshot fields, serial port and test tabs are left as they were.
        /// </summary>
        public ComPort Copy(ComPort comPort)
        {
            comPort.m_portNumber = this.PortNumber;
            comPort.m_services = new ServiceList();
            comPort.m_numServices = 0;
            foreach (Device device in this.Services)
            {
                // AddService sets the target's Modified flag and can raise its ModifyEvent. The
                // lines that follow then overwrite the flag and the colour with this port's
                // values.
                comPort.AddService(new Device(device));
            }
            comPort.m_modified = this.m_modified;
            comPort.m_timeoutReconnect = this.m_timeoutReconnect;
            comPort.m_serverReconnect = this.m_serverReconnect;
            comPort.m_noNetClose = this.m_noNetClose;
            comPort.m_connectionTimeout = this.m_connectionTimeout;
            comPort.m_reconnectLimit = this.m_reconnectLimit;
            comPort.m_keepAliveOnOff = this.m_keepAliveOnOff;
            comPort.m_keepAliveTime = this.m_keepAliveTime;
            comPort.m_keepAliveInterval = this.m_keepAliveInterval;
            comPort.m_aes = this.m_aes;
            comPort.m_aesKey = this.m_aesKey.Clone() as byte[];
            comPort.m_aesKeyLength = CheckKeyLength(this.m_aesKeyLength);
            comPort.m_foreColor = this.m_foreColor;
            comPort.m_friendlyName = this.m_friendlyName;
            comPort.m_listenMode = this.m_listenMode;
            comPort.m_isCprComPort = this.m_isCprComPort;
            comPort.m_manufacturer = this.m_manufacturer;
            comPort.m_needsRemoving = this.m_needsRemoving;
            comPort.m_new = this.m_new;
            comPort.m_useRFC2217 = this.m_useRFC2217;
            comPort.m_dtrConnection = this.m_dtrConnection;
            comPort.m_transmitEmpty = this.m_transmitEmpty;
            comPort.m_waitOnWrite = this.m_waitOnWrite;
            comPort.m_bufferWrites = this.m_bufferWrites;
            comPort.m_refreshFound = this.m_refreshFound;
            // The two status fields are copied into the target's own m_portStatus one at a time.
            comPort.m_portStatus.comStatus = this.m_portStatus.comStatus;
            comPort.m_portStatus.networkStatus = this.m_portStatus.networkStatus;
            comPort.m_errorMessage = this.m_errorMessage;
            comPort.m_rxData = this.m_rxData;
            comPort.m_rxEof = this.m_rxEof;
            comPort.m_comPortTests = this.m_comPortTests;
            return comPort;
        }

        /// <summary>
        /// Appends the device only while fewer than MAX_SERVICES (8) are held; with 8 already
        /// present it returns false. A successful add sets Modified.
        /// </summary>
        public bool AddService(Device device)
        {
            bool returnValue = false;

            try
            {
                if (m_numServices < MAX_SERVICES)
                {
                    this.m_services.Add(device);
                    m_numServices++;
                    this.Modified = true;
                    returnValue = true;
                }
            }
            catch { }
            return returnValue;
        }

        /// <summary>
        /// Returns false only when the count is already 0. It does not set Modified. The list
        /// removes the first entry that Equals the device.
        /// </summary>
        public bool RemoveService(Device device)
        {
            bool returnValue = false;
            try
            {
                if (m_numServices > 0)
                {
                    this.m_services.Remove(device);
                    m_numServices--;
                    returnValue = true;
                }
            }
            catch { }
            return returnValue;
        }

        /// <summary>
        /// Removes from the front until the count reaches 0. It does not set Modified.
        /// </summary>
        public void RemoveAllServices()
        {
            try
            {
                while (m_numServices > 0)
                {
                    this.m_services.RemoveAt(0);
                    m_numServices--;
                }
            }
            catch { }
        }
        /// <summary>
        /// Drops each service that no row of text boxes accounts for. Row m matches a service when
        /// its address text equals the service's address and the port box is blank, or the address
        /// box is blank and the port text equals, or both are equal. txtPorts is indexed alongside
        /// txtAddrs and must be at least as long. Any exception silently ends the pass, keeping the
        /// removals made so far.
        /// </summary>
        public void CheckForRemovals(TextBox[] txtAddrs, TextBox[] txtPorts)
        {
            bool[] match = new bool[m_services.Count];
            int usedAddrPorts = 0;
            int k;
            int m;
            // One slot for each possible service.
            string[] usedAddrs = new string[MAX_SERVICES];
            string[] usedPorts = new string[MAX_SERVICES];

            try
            {
                for (int i = 0; i < this.m_services.Count; i++)
                {
                    match[i] = false;
                    k = -1;
                    for (m = i; m < txtAddrs.Length; m++)
                    {
                        if ((txtAddrs[m].Text.Equals(this.m_services[i].IPAddrString) &&
                                        txtPorts[m].Text.Length == 0) ||
                                        (txtAddrs[m].Text.Length == 0 &&
                                        txtPorts[m].Text.Equals(this.m_services[i].IPPort.ToString())) ||
                                        (txtAddrs[m].Text.Equals(this.m_services[i].IPAddrString) &&
                                        txtPorts[m].Text.Equals(this.m_services[i].IPPort.ToString())))
                        {
                            k = 0;
                            // make sure that the entries are also unique
                            for (; k < usedAddrPorts; k++)
                            {
                                // A row whose address and port text has already been claimed
                                // does not keep this service; the next rows are looked at.
                                if (usedAddrs[k] == txtAddrs[m].Text && usedPorts[k] == txtPorts[m].Text)
                                {
                                    break;
                                }
                            }
                            // If k stopped short of usedAddrPorts, an earlier service has already
                            // claimed this text pair.
                            if (k != usedAddrPorts)
                            {
                                continue;
                            }
                            // Claims the row's text pair so no later service can match the same
                            // address and port.
                            usedAddrs[usedAddrPorts] = txtAddrs[m].Text;
                            usedPorts[usedAddrPorts++] = txtPorts[m].Text;
                            match[i] = true;
                            break;
                        }
                    }
                    // Removing shifts the later services down one place, so i steps back to look
                    // at this index again. The match array keeps its original length, which the
                    // shrinking list never exceeds.
                    if (match[i] == false)
                    {
                        this.m_services.RemoveAt(i);
                        i--;
                        m_numServices--;
                    }
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// Typed wrapper over CollectionBase for ComPort objects. The indexer only gets, and casts the
    /// stored object. The methods work on InnerList directly, so CollectionBase's OnInsert and
    /// OnRemove hooks are not called.
    /// </summary>
    public class ComPortList : CollectionBase
    {
        public ComPort this[int index]
        {
            get
            {
                return (ComPort)this.InnerList[index];
            }
        }

        public int Add(ComPort comPort)
        {
            return this.InnerList.Add(comPort);
        }
        public void Insert(int ndx, ComPort comPort)
        {
            this.InnerList.Insert(ndx, comPort);
        }
        public void Remove(ComPort comPort)
        {
            this.InnerList.Remove(comPort);
        }
    }

    /// <summary>
    /// Typed wrapper over CollectionBase for Device objects, with a get-only, casting indexer.
    /// Remove takes out the first entry that Equals the device and does nothing if none does.
    /// </summary>
    public class ServiceList : CollectionBase
    {
        public Device this[int index]
        {
            get
            {
                return (Device)this.InnerList[index];
            }
        }

        public int Add(Device device)
        {
            return this.InnerList.Add(device);
        }
        public void Remove(Device device)
        {
            this.InnerList.Remove(device);
        }
    }
}
