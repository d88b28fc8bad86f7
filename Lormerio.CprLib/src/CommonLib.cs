using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Lormerio.CprLib
{
#region FormClasses
   
    /// <summary>
    /// Password Prompt class, called as a dialog.
    /// </summary>
    public class InstallPasswordDialogBox : Form
    {
        public TextBox textBoxPassword;
        private Button buttonOK;
        public TextBox textBoxUsername;
        private Label label1;
        private Label label2;
        private Button buttonCancel;
        private Device m_device;

        public InstallPasswordDialogBox(bool showUsername)
        {
            InitializeComponent();
            m_device = null;

            // Without the username row, the password box moves to the top and the form shrinks to
            // 208 by 90, with Cancel at x 123 beside OK. This layout is repeated in all three
            // constructors, so keep them in step.
            if(showUsername == false)
            {
                // Only this constructor sets a fixed title; the other two use the title passed in.
                this.Text = "Enter Administration Password";
                textBoxUsername.Visible = false;
                label1.Visible = false;
                label2.Visible = false;

                textBoxPassword.Location = new Point(5, 5);
                buttonOK.Location = new Point(5, 35);
                buttonCancel.Location = new Point(123, 35);

                this.Size = new Size(208, 90);
            }
        }

        public InstallPasswordDialogBox(bool showUsername, string title)
        {
            InitializeComponent();
            this.Text = title;
            m_device = null;

            if (showUsername == false)
            {
                textBoxUsername.Visible = false;
                label1.Visible = false;
                label2.Visible = false;

                textBoxPassword.Location = new Point(5, 5);
                buttonOK.Location = new Point(5, 35);
                buttonCancel.Location = new Point(123, 35);

                this.Size = new Size(208, 90);
            }
        }

        public InstallPasswordDialogBox(bool showUsername, string title, Device device)
        {
            InitializeComponent();
            this.Text = title;
            m_device = device;

            if (showUsername == false)
            {
                textBoxUsername.Visible = false;
                label1.Visible = false;
                label2.Visible = false;

                textBoxPassword.Location = new Point(5, 5);
                buttonOK.Location = new Point(5, 35);
                buttonCancel.Location = new Point(123, 35);

                this.Size = new Size(208, 90);
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallPasswordDialogBox));
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPassword_KeyPress);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.buttonOK_KeyPress);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.buttonCancel_KeyPress);
            // 
            // textBoxUsername
            // 
            resources.ApplyResources(this.textBoxUsername, "textBoxUsername");
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxUsername_KeyPress);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // InstallPasswordDialogBox
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxUsername);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.textBoxPassword);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InstallPasswordDialogBox";
            this.ShowInTaskbar = false;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.InstallPasswordDialogBox_Closing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Event Handlers

        /// <summary>
        /// The form sets no AcceptButton or CancelButton and has no control box, so these key
        /// handlers provide the Enter and Escape behaviour. Setting Handled stops further
        /// processing of the key.
        /// </summary>
        private void textBoxUsername_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                // Enter in the username box moves on to the password instead of submitting.
                this.textBoxPassword.Focus();
            }
            if (e.KeyChar == (char)Keys.Escape)
            {
                e.Handled = true;
                // Cancel carries DialogResult.Cancel, so clicking it closes the modal dialog.
                this.buttonCancel.PerformClick();
            }

        }
        private void textBoxPassword_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                // OK carries DialogResult.OK, so Enter in the password box submits and closes the
                // dialog.
                this.buttonOK.PerformClick();
            }
            if (e.KeyChar == (char)Keys.Escape)
            { 
                e.Handled = true;
                this.buttonCancel.PerformClick();
            }

        }
        /// <summary>
        /// Escape is also handled while a button has focus, so it cancels from any control.
        /// </summary>
        private void buttonOK_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Escape)
            {
                e.Handled = true;
                this.buttonCancel.PerformClick();
            }
        }
        private void buttonCancel_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Escape)
            {
                e.Handled = true;
                this.buttonCancel.PerformClick();
            }

        }

        /// <summary>
        /// Runs on every close, including Cancel and Escape, since the dialog result is not
        /// checked, so the device receives whatever was typed even when the user cancels. With no
        /// device supplied, nothing is stored and callers read the public text boxes instead.
        /// </summary>
        private void InstallPasswordDialogBox_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(m_device != null)
            {
                m_device.UserName = textBoxUsername.Text;
                m_device.Password = textBoxPassword.Text;
            }
        }
        
        #endregion

    }// end InstallPasswordDialogBox

    /// <summary>
    /// Provides a dialog to conveniently report details about errors.
    /// </summary>
    public class FormError : Form
    {
        private System.ComponentModel.IContainer components = null;
        private RichTextBox rtbTop;
        private Button btnDetails;
        private RichTextBox rtbBottom;
        private Button btnDone;

        public FormError(string title, string message, string details)
        {
            InitializeComponent();

            // Starts collapsed. The buttons end at y 166 and the details box starts at y 172 in
            // client coordinates, so the small height shows the message and buttons and cuts off
            // the details. The large height shows the whole details box, which ends at y 402.
            this.Height = FormError.SmallHeight;
            this.Text = title;
            this.rtbTop.Text = message;
            this.rtbBottom.Text = details;
        }

        private void btnDetails_Click(object sender, EventArgs e)
        {
            // The toggle is keyed on the button text, so both strings here must match the designer
            // text exactly or the dialog can never expand.
            if (btnDetails.Text == "Show Details >>")
            {
                btnDetails.Text = "Hide Details <<";
                this.Height = FormError.LargeHeight;
            }
            else
            {
                btnDetails.Text = "Show Details >>";
                this.Height = FormError.SmallHeight;
            }
        }

        private void btnDone_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// These are outer form heights, including caption and border, and they override the
        /// ClientSize set by the designer.
        /// </summary>
        static int SmallHeight = 205;
        static int LargeHeight = 448;
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.rtbTop = new System.Windows.Forms.RichTextBox();
            this.btnDetails = new System.Windows.Forms.Button();
            this.rtbBottom = new System.Windows.Forms.RichTextBox();
            this.btnDone = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // rtbTop
            // 
            this.rtbTop.Location = new System.Drawing.Point(12, 12);
            this.rtbTop.Name = "rtbTop";
            this.rtbTop.Size = new System.Drawing.Size(473, 125);
            this.rtbTop.TabIndex = 0;
            this.rtbTop.Text = "";
            // 
            // btnDetails
            // 
            this.btnDetails.Location = new System.Drawing.Point(93, 143);
            this.btnDetails.Name = "btnDetails";
            this.btnDetails.Size = new System.Drawing.Size(98, 23);
            this.btnDetails.TabIndex = 1;
            this.btnDetails.Text = "Show Details >>";
            this.btnDetails.UseVisualStyleBackColor = true;
            this.btnDetails.Click += new System.EventHandler(this.btnDetails_Click);
            // 
            // rtbBottom
            // 
            this.rtbBottom.Location = new System.Drawing.Point(12, 172);
            this.rtbBottom.Name = "rtbBottom";
            this.rtbBottom.Size = new System.Drawing.Size(473, 230);
            this.rtbBottom.TabIndex = 2;
            this.rtbBottom.Text = "";
            // 
            // btnDone
            // 
            this.btnDone.Location = new System.Drawing.Point(12, 143);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(75, 23);
            this.btnDone.TabIndex = 3;
            this.btnDone.Text = "Done";
            this.btnDone.UseVisualStyleBackColor = true;
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // FormError
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(497, 414);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.rtbBottom);
            this.Controls.Add(this.btnDetails);
            this.Controls.Add(this.rtbTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "FormError";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FormError";
            this.ResumeLayout(false);

        }

    }// end FormError class

#endregion // end FormClasses

    public class MgrListView : ListView
    {
        public MgrListView()
            : base()
        {

        }

        protected override void WndProc(ref Message m)
        {
            // Any exception while resizing the column is dropped so that the paint message still
            // reaches base.WndProc below; skipping the base call would stop the control from
            // painting.
            try
            {
                // Listen for operating system messages.
                switch (m.Msg)
                {
                    case 0x000F: // WM_PAINT
                        {
                            // Columns are only drawn in Details view, so other views are left
                            // alone. The DesignMode check stops the designer from rewriting stored
                            // widths. The Count check guards against indexing column -1 when the
                            // list has no columns.
                            if (!this.DesignMode && this.View == View.Details &&
                                this.Columns.Count > 0)
                            {
                                // A width of -2 tells the list view to size the column to its
                                // header and, for the last column, to fill the remaining width.
                                // Setting it on every WM_PAINT keeps the last column filling the
                                // control after resizes and column changes.
                                this.Columns[this.Columns.Count - 1].Width = -2;
                            }
                        }
                        break;
                }
            }
            catch
            {
            }

            // Let the base class handle the rest of the messages.
            base.WndProc(ref m);
        }

    }// end MgrListView class

    ///<summary>Stores default options for using device manager classes</summary>
    public class Options
    {
        private int m_searchTimeout;
        private int m_comPortsPerGroup;
        private ComPort m_defaultComPort;

        private Color m_comPortForeOpenColor;
        private Color m_comPortBackOpenColor;
        private Color m_comPortModifiedColor;
        private Color m_comPortInaccessibleColor;

        private bool m_noServiceRollover;
        private DeviceSearch m_deviceSearch;

        private int m_ftpReadTimeout;
        private int m_ftpWriteTimeout;

        ///<summary>Stores default options for using device manager classes</summary>
        public Options()
        {
            // Seconds allowed for a network search.
            m_searchTimeout = 10;
            // Ports shown per group.
            m_comPortsPerGroup = 20;

            m_comPortInaccessibleColor = Color.DarkGray;
            m_comPortModifiedColor = Color.Red;
            m_comPortForeOpenColor = Color.Blue;
            m_comPortBackOpenColor = Color.NavajoWhite;
            m_noServiceRollover = false;
            m_deviceSearch = DeviceSearch.AfterSearch;

            m_ftpReadTimeout = 5;
            m_ftpWriteTimeout = 5;
        }

        ///<summary>Time in seconds to allow for enum of a network.</summary>
        public int SearchTimeout
        {
            get { return m_searchTimeout; }
            set { m_searchTimeout = value; }
        }

        ///<summary>The number of ports per sector</summary>
        public int ComPortsPerGroup
        {
            get { return m_comPortsPerGroup; }
            set { m_comPortsPerGroup = value; }
        }

        ///<summary>The comPort to use when creating new ports.</summary>
        public ComPort DefaultComPort
        {
            get { return m_defaultComPort; }
            set { m_defaultComPort = value; }
        }
        ///<summary>The font color to use for modified ports</summary>
        public Color ComPortModifiedColor
        {
            get { return m_comPortModifiedColor; }
            set { m_comPortModifiedColor = value; }
        }
        ///<summary>The font color to use for  unmodified ports</summary>
        public Color ComPortForeOpenColor
        {
            get { return m_comPortForeOpenColor; }
            set { m_comPortForeOpenColor = value; }
        }
        ///<summary>The back color to use for  unmodified ports</summary>
        public Color ComPortBackOpenColor
        {
            get { return m_comPortBackOpenColor; }
            set { m_comPortBackOpenColor = value; }
        }
        ///<summary>The back color to use for inaccessible ports</summary>
        public Color ComPortInaccessibleColor
        {
            get { return m_comPortInaccessibleColor; }
            set { m_comPortInaccessibleColor = value; }
        }
        public bool NoServiceRollover
        {
            get { return m_noServiceRollover; }
            set { m_noServiceRollover = value;

            }
        }
        ///<summary>Configures at which point device searches should try to get data</summary>
        public DeviceSearch DeviceSearch
        {
            get { return m_deviceSearch; }
            set { m_deviceSearch = value; }
        }
        public int FtpReadTimeout
        {
            get { return m_ftpReadTimeout; }
            set { m_ftpReadTimeout = value; }
        }
        public int FtpWriteTimeout
        {
            get { return m_ftpWriteTimeout; }
            set { m_ftpWriteTimeout = value; }
        }

    }// end Options class

    ///<summary>
    ///Stores selected IP Address, MacAddress, and status info for the gui model
    ///</summary>
    public class Device
    {
        bool m_new;
        string m_type;
        System.Net.IPAddress m_ipAddress;
        System.Net.IPAddress m_interfaceIpAddress;
        byte[] m_hwAddress;
        bool m_expanded;
        int m_ipPort; // override for default telnet port 23

        string m_userName = "";
        string m_password = "";
        string m_hostMacName = ""; // string stored there if we can't parse it
        Lormerio.Common.FirmwareType m_ft;

        ///<summary>Constructs a device for legacy devices where
        ///there is no mac address and telnet ports are 23</summary>
        public Device(string type, string ipAddrStr)
        {
            m_hostMacName = "";
            m_type = type;
            ParseIpStr(ipAddrStr);
            // Port 0 means no override of the default telnet port.
            m_ipPort = 0;
            m_hwAddress = null;
            m_interfaceIpAddress = GetFirstInterface();
        }

        ///<summary>Constructs a device for legacy devices where
        ///there is no mac address and telnet ports are not 23</summary>
        public Device(string type, string ipAddrStr, int ipPort)
        {
            m_hostMacName = "";
            m_type = type;
            ParseIpStr(ipAddrStr);
            m_ipPort = ipPort;
            m_hwAddress = null;
            m_interfaceIpAddress = GetFirstInterface();
        }

        ///<summary>Constructs a device for Lormerio modern devices where
        ///telnet ports are 23 and MAC address is supported</summary>
        public Device(string type, string ipAddrStr, string hwAddrStr)
        {
            m_hostMacName = "";
            m_type = type;
            ParseIpStr(ipAddrStr);
            m_ipPort = 0;
            HwAddrString = hwAddrStr;
            m_interfaceIpAddress = GetFirstInterface();
        }

        ///<summary>Constructs a device for Lormerio modern devices where
        ///telnet ports are not 23 and MAC address is supported</summary>
        public Device(string type, string ipAddrStr, int ipPort, string hwAddrStr)
        {
            m_hostMacName = "";
            m_type = type;
            ParseIpStr(ipAddrStr);
            m_ipPort = ipPort;
            HwAddrString = hwAddrStr;
            m_interfaceIpAddress = GetFirstInterface();
        }

        ///<summary>Constructs a device for legacy devices where
        ///there is no mac address and telnet ports are 23</summary>
        public Device(string type, System.Net.IPAddress ipAddress)
        {
            m_hostMacName = "";
            m_type = type;
            m_ipAddress = ipAddress;
            m_ipPort = 0;
            m_hwAddress = null;
            m_interfaceIpAddress = GetFirstInterface();
        }

        ///<summary>Constructs a device for legacy devices where
        ///there is no mac address and telnet ports are not 23</summary>
        public Device(string type, System.Net.IPAddress ipAddress, int ipPort)
        {
            m_hostMacName = "";
            m_type = type;
            m_ipAddress = ipAddress;
            m_ipPort = ipPort;
            m_hwAddress = null;
            m_interfaceIpAddress = GetFirstInterface();
        }

        ///<summary>Constructs a device for legacy devices where
        ///telnet ports are 23.</summary>
        public Device(string type, System.Net.IPAddress ipAddress, byte[] hwAddress)
        {
            m_hostMacName = "";
            m_type = type;
            m_ipAddress = ipAddress;
            m_ipPort = 0;
            m_hwAddress = hwAddress;
            m_interfaceIpAddress = GetFirstInterface();
        }

        ///<summary>Constructs a device for legacy devices where
        ///telnet ports are 23.</summary>
        public Device(string type, string ipAddrStr, byte[] hwAddress)
        {
            m_hostMacName = "";
            m_type = type;
            ParseIpStr(ipAddrStr);
            m_ipPort = 0;
            m_hwAddress = hwAddress;
            m_interfaceIpAddress = GetFirstInterface();
        }

        ///<summary>Constructs a device for legacy devices where
        ///telnet ports are 23.</summary>
        public Device(string type, System.Net.IPAddress ipAddress, int ipPort,
            byte[] hwAddress)
        {
            m_hostMacName = "";
            m_type = type;
            m_ipAddress = ipAddress;
            m_ipPort = ipPort;
            m_hwAddress = hwAddress;
            m_interfaceIpAddress = GetFirstInterface();
        }

        ///<summary>Constructs a device for legacy devices where
        ///telnet ports are 23.</summary>
        public Device(string type, string ipAddrStr, int ipPort,
            byte[] hwAddress)
        {
            m_hostMacName = "";
            m_type = type;
            ParseIpStr(ipAddrStr);
            m_ipPort = ipPort;
            m_hwAddress = hwAddress;
            m_interfaceIpAddress = GetFirstInterface();
        }

        ///<Summary>For storing wire object for legacy devices
        ///So we can create a Device object from the wire objects</Summary>
        public Device(string type, string ipAddrStr,
            string interfaceIpAddrStr, int ipPort, byte[] hwAddress)
        {
            // The two wire constructors take the interface from the caller rather than from this
            // machine. A string that does not parse becomes 0.0.0.0.
            m_hostMacName = "";
            m_type = type;
            ParseIpStr(ipAddrStr);
            ParseInterfaceIpStr(interfaceIpAddrStr);
            m_ipPort = ipPort;
            m_hwAddress = hwAddress;
        }

        ///<Summary>For storing wire object for legacy devices
        ///So we can create a Device object from the wire objects</Summary>
        public Device(string type, string ipAddrStr,
            string interfaceIpAddrStr, int ipPort, byte[] hwAddress, Lormerio.Common.FirmwareType ft)
        {
            m_hostMacName = "";
            m_type = type;
            ParseIpStr(ipAddrStr);
            ParseInterfaceIpStr(interfaceIpAddrStr);
            m_ipPort = ipPort;
            m_hwAddress = hwAddress;
            m_ft = ft;
        }

        ///<summary>Creates a copy of Device type</summary>
        public Device(Device device)
        {
            // Only type, address or host name, port and hardware address are carried over; the
            // hardware address array is shared, not cloned. Credentials, firmware type, flags and
            // IsNew start fresh, and the interface address is looked up again on this machine.
            m_hostMacName = device.m_hostMacName;
            m_type = device.m_type;
            m_ipAddress = device.m_ipAddress;
            m_ipPort = device.m_ipPort;
            m_hwAddress = device.m_hwAddress;
            m_interfaceIpAddress = GetFirstInterface();
        }

        ///<summary>Attempts to parse IP string as IP, if not, then remembers it as a legacy host name</summary>
        private void ParseIpStr(string ipAddrStr)
        {
            try
            {
                if (ipAddrStr == "")
                {
                    ipAddrStr = "0.0.0.0";
                }
                m_ipAddress = System.Net.IPAddress.Parse(ipAddrStr);
                m_hostMacName = "";
            }
            catch
            {
                // Any string that is not an IP address, such as a host name or MAC text, is kept
                // in m_hostMacName and m_ipAddress is left unchanged. A later successful parse
                // clears m_hostMacName.
                m_hostMacName = ipAddrStr;
            }
        }

        ///<summary>Attempts to resolve a host name into an IP string, returning an empty string if it cannot</summary>
        private string GetHostIp(string ipAddr)
        {
            string ipAddrStr = "";
            try
            {
                System.Net.IPAddress[] addrList = System.Net.Dns.GetHostAddresses(ipAddr);

                if (addrList != null && addrList.Length > 0)
                {
                    // Only the first DNS result is used, which may be an IPv6 address.
                    ipAddrStr = addrList[0].ToString();
                }
            }
            catch
            {
            }
            return ipAddrStr;
        }

        /// <summary>Attempts to parse IP string, if not, then returns an empty IP address.</summary>
        private void ParseInterfaceIpStr(string ipAddrStr)
        {
            try
            {
                m_interfaceIpAddress = System.Net.IPAddress.Parse(ipAddrStr);
            }
            catch
            {
                m_interfaceIpAddress = new System.Net.IPAddress(0);
            }
        }

        /// <summary>Returns the first non-loopback interface address on this machine</summary>
        private System.Net.IPAddress GetFirstInterface()
        {
            System.Net.IPAddress interfaceIp = null;

            try
            {
                // get all interfaces
                System.Net.IPAddress[] ips = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
                foreach (System.Net.IPAddress ip in ips)
                {
                    byte[] addrBytes = ip.GetAddressBytes();

                    // check to make sure the first byte is not 127
                    byte first = addrBytes[0];
                    if (first != 127)
                    {
                        interfaceIp = ip;
                        break;
                    }
                }
            }
            catch
            {
                return new System.Net.IPAddress(0);
            }
            return interfaceIp;
        }

        /// <summary>Indicates whether this device is expanded or not.</summary>
        public bool Expanded
        {
            get { return m_expanded; }
            set { m_expanded = value; }
        }

        /// <summary>Indicates user name to use if firmware not unlocked.</summary>
        public string UserName
        {
            get { return m_userName; }
            set { m_userName = value; }
        }

        /// <summary>Indicates the password to use if firmware not unlocked.</summary>
        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }

        /// <summary>Indicates the firmware type.</summary>
        public Lormerio.Common.FirmwareType FirmwareType
        {
            get { return m_ft; }
            set { m_ft = value; }
        }

        /// <summary>Indicates whether this device is new or not.</summary>
        public bool IsNew
        {
            get { return m_new; }
            set { m_new = value; }
        }

        /// <summary>Indicates which class of device this device is</summary>
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        ///<summary>Returns the main ip address used to communicate with nearest Lormerio device (EDS2, UDS1, or SLC32)
        ///and will attempt to resolve it if only the name has been set </summary>
        public System.Net.IPAddress IPAddress
        {
            get
            {
                // A stored name that is not shaped like a MAC address is resolved by DNS on every
                // read of this property, which blocks while the lookup runs. The name is kept, so
                // later reads look it up again. If resolution fails, the last stored address is
                // returned, which is null when the string never parsed.
                if (m_hostMacName.Length != 0 && !IsMacAddress(m_hostMacName))
                {
                    string ipAddr = GetHostIp(m_hostMacName);
                    if (ipAddr.Length != 0)
                    {
                        try
                        {
                            m_ipAddress = System.Net.IPAddress.Parse(ipAddr);
                        }
                        catch
                        {
                        }
                    }
                }
                return m_ipAddress;
            }
            set { m_ipAddress = value; }
        }

        /// <summary>Returns the interface IP address on which this device was discovered</summary>
        public System.Net.IPAddress InterfaceIPAddress
        {
            get { return m_interfaceIpAddress; }
            set { m_interfaceIpAddress = value; }
        }
        #region Device Properties
        ///<summary>Returns the IP Address string.</summary>
        public string IPAddrString
        {
            get 
            {
                if (m_hostMacName.Length != 0)
                {
                    return m_hostMacName;
                }
                return m_ipAddress.ToString(); 
            }
            set
            {
                ParseIpStr(value);
            }
        }

        ///<summary>Returns the IP port to use for communication with a device.</summary>
        public int IPPort
        {
            get { return m_ipPort; }
            set { m_ipPort = value; }
        }

        ///<summary>Returns the hardware address of the device, if supported by the type.</summary>
        public byte[] HWAddress
        {
            get { return m_hwAddress; }
            set { m_hwAddress = value; }
        }

        ///<summary>Returns the hardware address string if hardware address supported by type.
        ///<returns><fromat>XX:XX:XX:XX:XX:XX/format></returns></summary>
        public string HwAddrString
        {
            get
            {
                string macAddr = "";
                // Needs HWAddress to be non-null and hold at least six bytes, otherwise this
                // throws. For example, bytes 0x00 0x1A 0x2B 0x3C 0x4D 0x5E give
                // "00:1A:2B:3C:4D:5E".
                macAddr =
                    String.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
                    this.HWAddress[0],
                    this.HWAddress[1],
                    this.HWAddress[2],
                    this.HWAddress[3],
                    this.HWAddress[4],
                    this.HWAddress[5]);
                return macAddr;
            }
            set
            {
            }
        }

        ///<summary>Returns the legacy host name at which a device could not be contacted</summary>
        public string HostMacName
        {
            get { return m_hostMacName; }
            set { m_hostMacName = value; } // preserve it
        }
        #endregion
        #region Device Utils
        /// <summary>Returns true if string is a host name string</summary>
        public static bool IsHostName(string str)
        {
            bool isHost = false;
            char[] chars = str.ToCharArray();
            foreach (char ch in chars)
            {
                if (System.Char.IsLetter(ch))
                {
                    isHost = true;
                    break;
                }
            }
            if( str.Contains(":") == true )
            {
                isHost = false;
            }
            return isHost;
        }
        /// <summary>Returns true if string is a mac address of valid form.</summary>
        public static bool IsMacAddress(string str)
        {
            bool isMac = false;
            // Needs exactly six colon-separated fields that each parse as hex. Field length is not
            // limited, so "1:2:3:4:5:6" passes. An empty field fails the parse, so ":::::" returns
            // false.
            string[] words = str.Split(':');
            if (words.Length == 6)
            {
                isMac = true;
                foreach (string word in words)
                {
                    try
                    {
                        int.Parse(word, System.Globalization.NumberStyles.HexNumber);
                    }
                    catch
                    {
                        isMac = false;
                        break;
                    }
                }
            }
            return isMac;
        }
        #endregion
    }// end Device class

    /// <summary>
    /// Stores information about the number of ports on a device and its
    /// assigned port names.  Also stores the device name for when
    /// we do group renaming later.
    /// </summary>
    public class DevicePort
    {
        private int m_numPorts;
        private string m_deviceName;
        private string[] m_portNames;
        private string[] m_portNumbers;


        ///<summary>Creates a new DevicePort class, which is used to store and change
        ///port settings on a per device level</summary>
        public DevicePort(int numPorts)
        {
            // The arrays are sized once here. Setting NumPorts later does not resize them, so keep
            // NumPorts and the arrays in step. A negative count throws OverflowException when the
            // arrays are created.
            m_numPorts = numPorts;
            m_deviceName = "";
            m_portNames = new string[numPorts];
            m_portNumbers = new string[numPorts];

            for (int i = 0; i < numPorts; i++)
            {
                m_portNames[i] = "";
                // Every port starts with an empty name and the number "Unknown" until real
                // settings are read.
                m_portNumbers[i] = "Unknown";
            }
        }

        public int NumPorts
        {
            get { return m_numPorts; }
            set { m_numPorts = value; }
        }

        public string DeviceName
        {
            get { return m_deviceName; }
            set { m_deviceName = value; }
        }

        public string[] PortNames
        {
            get { return m_portNames; }
            set { m_portNames = value; }
        }

        public string[] PortNumbers
        {
            get { return m_portNumbers; }
            set { m_portNumbers = value; }
        }
    }// end DevicePort class
}
