/*
 * Holds up to eight address/port rows for the services of one ComPort, checks what the user types,
 * and reports accepted values to its host through events. Typing passes through the TextChanged
 * handlers, which unlock the next row. Leaving a box runs CheckServiceIp or CheckServicePort,
 * which raise ServiceIpAddrEvent or ServicePortEvent and then Squash the rows and raise
 * CheckForRemovals. Fields such as m_curIpTextBox, m_mouseDown and m_txtSaved carry state between
 * these handlers. The host should call SetComPort and assign Options before the user edits, since
 * the text handlers read both fields directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace Lormerio.CprLib
{
    /// <summary>
    /// Service Control
    ///     This control manages the IP Address and Ports of services for
    ///     the com port.
    /// </summary>
    public class ServiceControl : UserControl
    {
        /// <summary>
        /// Various tracking variables
        /// </summary>
        private TextBox[] m_txtAddrs;
        /// <summary>
        /// These arrays run in parallel by row: index i of the address, port, label and web-button
        /// arrays all belong to one service row. That same index is what GetIPAddrIndex and
        /// GetPortIndex report to the host.
        /// </summary>
        private TextBox[] m_txtPorts;
        /// <summary>
        /// The label boxes act as drag handles for reordering rows. Each label's Tag holds its row
        /// index as an int, and the mouse handlers cast that Tag directly.
        /// </summary>
        private TextBox[] m_txtLabels;
        private Button[] m_btnWebs;
        /// <summary>
        /// The save arrays hold the address and port texts while listen mode blanks the boxes. They
        /// start with null entries and are only read back when m_txtSaved is true.
        /// </summary>
        private string[] m_txtAddrs_Save;
        private string[] m_txtPorts_Save;
        /// <summary>
        /// This flag is true only between a listen-mode save and its restore, so IpPortUpdate never
        /// writes the initial null save entries into the boxes.
        /// </summary>
        private bool m_txtSaved;
        /// <summary>
        /// Once the control is populated, the first text change calls SetModified. A true result
        /// sets m_setModPerformed, so later keystrokes skip the ModifyEvent call until Populated is
        /// assigned again.
        /// </summary>
        private bool m_populated;
        private bool m_setModPerformed;
        private ComPort m_comPort;
        /// <summary>
        /// This flag is set when an address box gets focus and cleared after each address check. A
        /// failed check refocuses the box only while the flag is set.
        /// </summary>
        private bool m_txtIpEntered;
        /// <summary>
        /// This flag is raised when an address fails validation and cleared when one passes, or by
        /// Clear. While it is raised, CheckServicePort does not raise CheckForRemovals.
        /// </summary>
        private bool m_ipRejected;
        private bool m_txtPortEntered;
        /// <summary>
        /// The last address or port box that received focus. While set, the check methods validate
        /// this box instead of the one passed in, and then move it to the matching m_last field and
        /// set it to null.
        /// </summary>
        private TextBox m_curIpTextBox;
        private TextBox m_curPortTextBox;
        private TextBox m_lastIpTextBox;
        private TextBox m_lastPortTextBox;
        /// <summary>
        /// Mirrors the ListenMode property. The setter also disables the whole control while this
        /// is true.
        /// </summary>
        private bool m_listenMode;
        /// <summary>
        /// The Options field supplies NoServiceRollover, which limits editing, recolouring and
        /// visibility to row 0.
        /// </summary>
        private Options m_options;
        //
        // Events
        //
        public event CanModifyEventHandler CanModifyEvent;
        /// <summary>
        /// SetModified treats a missing subscriber, or a false return, as a refusal. On a populated
        /// control, a refusal makes both TextChanged handlers return before touching any row state.
        /// </summary>
        public event ModifyEventHandler ModifyEvent;
        /// <summary>
        /// This event receives the row index and the text exactly as typed, after the address
        /// passes the checks for the current OS branch.
        /// </summary>
        public event ServiceIpAddrEventHandler ServiceIpAddrEvent;
        /// <summary>
        /// This event receives the row index and the port already parsed to an int in the range 0
        /// to 65535.
        /// </summary>
        public event ServicePortEventHandler ServicePortEvent;
        /// <summary>
        /// This event receives both box arrays after Squash, so the host can compare the rows with
        /// its own list of services.
        /// </summary>
        public event CheckForRemovalsEventHandler CheckForRemovals;
        /// <summary>
        /// Constructor for Service Control
        /// </summary>
        public ServiceControl()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            //
            // Initialize any mouse/drag tracking variables
            //
            m_mouseTxtBox = null;
            m_mouseDown = false;
            m_populated = false;
            m_setModPerformed = false;
            //
            // Initialize Text Box controls for easier manipulation
            //
            m_txtAddrs = new TextBox[ComPort.MaxServices];
            // Each array is sized by ComPort.MaxServices but is filled below with eight designer
            // boxes. The loops use either Length or MaxServices, so the two counts must agree.
            m_txtPorts = new TextBox[ComPort.MaxServices];
            m_txtLabels = new TextBox[ComPort.MaxServices];
            m_txtAddrs_Save = new string[ComPort.MaxServices];
            m_txtPorts_Save = new string[ComPort.MaxServices];
            m_btnWebs = new Button[ComPort.MaxServices];
            //
            // IP Address Saved
            //
            m_txtSaved = false;
            //
            // Select Back Color
            //
            m_selectBackColor = Color.LightBlue;
            // The selected-row text colour is taken from the first label's colour. The mouse
            // handlers apply it, in bold, to the row being dragged.
            m_selectForeColor = TextBox8.ForeColor;
            //
            // IP Addresses
            //
            m_txtAddrs[0] = txtIp1;
            // The address boxes are stored top to bottom, so txtIp1 is row 0. The port boxes below
            // follow the same order.
            m_txtAddrs[1] = txtIp2;
            m_txtAddrs[2] = txtIp3;
            m_txtAddrs[3] = txtIp4;
            m_txtAddrs[4] = txtIp5;
            m_txtAddrs[5] = txtIp6;
            m_txtAddrs[6] = txtIp7;
            m_txtAddrs[7] = txtIp8;
            //
            // Ports
            //
            m_txtPorts[0] = txtPort1;
            m_txtPorts[1] = txtPort2;
            m_txtPorts[2] = txtPort3;
            m_txtPorts[3] = txtPort4;
            m_txtPorts[4] = txtPort5;
            m_txtPorts[5] = txtPort6;
            m_txtPorts[6] = txtPort7;
            m_txtPorts[7] = txtPort8;
            //
            // Labels
            //  (NOTE - these labels are backwards because of the way the control/window is drawn)
            //          these are draw up to down, but the index is right to left.
            TextBox8.Tag = 0;
            // These ints replace the empty-string Tags set by the designer. They must be assigned
            // after InitializeComponent, because the mouse handlers cast Tag to int and would
            // throw on the string.
            TextBox7.Tag = 1;
            TextBox6.Tag = 2;
            TextBox5.Tag = 3;
            TextBox4.Tag = 4;
            TextBox3.Tag = 5;
            TextBox2.Tag = 6;
            TextBox1.Tag = 7;
            m_txtLabels[0] = TextBox8;
            m_txtLabels[1] = TextBox7;
            m_txtLabels[2] = TextBox6;
            m_txtLabels[3] = TextBox5;
            m_txtLabels[4] = TextBox4;
            m_txtLabels[5] = TextBox3;
            m_txtLabels[6] = TextBox2;
            m_txtLabels[7] = TextBox1;
            //
            // Webs
            //
            m_btnWebs[0] = btnWeb1;
            m_btnWebs[1] = btnWeb2;
            m_btnWebs[2] = btnWeb3;
            m_btnWebs[3] = btnWeb4;
            m_btnWebs[4] = btnWeb5;
            m_btnWebs[5] = btnWeb6;
            m_btnWebs[6] = btnWeb7;
            m_btnWebs[7] = btnWeb8;
            //
            // Save the web image and determine the web initial visibility
            //
            m_savedWebImage = btnWeb1.Image;
            if (!DesignMode)
            {
                for (int i = 0; i < ComPort.MaxServices; ++i)
                {
                    // Every web button starts blank and disabled. The TextChanged and Validated
                    // handlers turn a button on once its row's address box holds text.
                    ShowWebImage(m_btnWebs[i], false);
                }
            }
            //
            // Initialize text to Nothing, and sets current box reference
            //
            txtIp1.Text = "";
            txtPort1.Text = "";
            // No box starts out as the one being edited, so the first check validates whichever
            // box it is given.
            m_curIpTextBox = null;
            m_curPortTextBox = null;
            m_lastIpTextBox = null;
            m_lastPortTextBox = null;
        }
        /// <summary>
        /// Shows or hides a specific btn web image
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="show"></param>
        public void ShowWebImage(Button btn, bool show)
        {
            //
            // If showing the web image...
            //
            if (show)
            {
                //
                // Set the image and enable the button
                //
                btn.Image = m_savedWebImage;
                // Showing a button also re-enables it, so clicking is possible only while its
                // row's address holds text.
                btn.Enabled = true;
            }
            else
            {
                //
                // Hide the image and disable the button
                //
                btn.Image = null;
                // A hidden button has no image and is disabled, so its Click handler cannot run
                // with an empty address.
                btn.Enabled = false;
            }
        }
        /// <summary>
        /// Options accessor
        /// </summary>
        public Options Options
        {
            get { return m_options; }
            set { m_options = value; }
        }
        /// <summary>
        /// Turn off Tool Tip text
        /// </summary>
        public void TurnOffToolTip()
        {
            toolTip1.Hide(this);
        }
        /// <summary>
        /// Listen Mode
        /// </summary>
        public bool ListenMode
        {
            get
            {
                return m_listenMode;
            }
            set
            {
                // The field must be set before IpPortUpdate runs, because IpPortUpdate chooses
                // between save and restore from it.
                m_listenMode = value;
                Enabled = !m_listenMode;
                IpPortUpdate();
            }
        }
        /// <summary>
        /// IP/Port Update Routine
        ///     This routine will update the UI with the proper 
        ///     IP and Port information depending on the status 
        ///     of the listen mode.
        /// </summary>
        void IpPortUpdate()
        {
            try
            {
                //
                // Check the listen mode
                //
                if (m_listenMode)
                {
                    //
                    // Listen Mode: save the text in the boxes
                    //              then hide it.
                    //
                    m_txtSaved = true;
                    // Each Text assignment raises the TextChanged handlers just as a user edit
                    // would. Any exception stops the loop part-way and is swallowed by the empty
                    // catch.
                    for (int i = 0; i < m_txtAddrs.Length; ++i)
                    {
                        m_txtAddrs_Save[i] = m_txtAddrs[i].Text;
                        m_txtPorts_Save[i] = m_txtPorts[i].Text;
                        m_txtAddrs[i].Text = "";
                        m_txtPorts[i].Text = "";
                    }
                }
                else if (m_txtSaved)
                {
                    //
                    // Not in listen mode AND we have saved data: 
                    //  restore the text in the boxes
                    //
                    m_txtSaved = false;
                    for (int i = 0; i < m_txtAddrs.Length; ++i)
                    {
                        m_txtAddrs[i].Text = m_txtAddrs_Save[i];
                        m_txtPorts[i].Text = m_txtPorts_Save[i];
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Populated
        ///     Returns true if we're populated, false otherwise.
        /// </summary>
        public bool Populated
        {
            get
            {
                return m_populated;
            }
            set
            {
                // Assigning Populated, even to the same value, resets m_setModPerformed. The next
                // edit then asks ModifyEvent again.
                m_populated = value;
                m_setModPerformed = false;
            }
        }
        /// <summary>
        /// Set Com Port
        ///     Sets the com port we're associated with
        /// </summary>
        /// <param name="comPort"></param>
        public void SetComPort(ComPort comPort)
        {
            // This reference is passed to SetModified on the first edit and receives AddService
            // calls when rows are dropped in. It is stored as given.
            m_comPort = comPort;
        }
        /// <summary>
        /// IP Address collection
        /// </summary>
        public TextBox[] IPAddresses { get { return m_txtAddrs; } }
        /// <summary>
        /// IP Port collection
        /// </summary>
        public TextBox[] IPPorts { get { return m_txtPorts; } }
        /// <summary>
        /// Clear all the text boxes
        /// </summary>
        public void Clear()
        {
            // The rows are cleared from the last to the first. When a row empties, the rows below
            // it are already blank, so the TextChanged disable walk can lock all of them.
            for (int i = ComPort.MaxServices - 1; i >= 0; --i)
            {
                m_txtPorts[i].Text = "";
                m_txtAddrs[i].Text = "";
                // Both error providers are cleared along with the text, so no warning or error
                // icon stays on an empty row.
                warningProvider.SetError(m_txtAddrs[i], "");
                errorProvider.SetError(m_txtAddrs[i], "");
            }
            // The flag is reset so that the next port check may raise CheckForRemovals again.
            m_ipRejected = false;
        }
        /// <summary>
        /// Returns true if control can be modified, false otherwise.
        /// Shows an error message if displayMsg is true
        /// </summary>
        /// <param name="comPort"></param>
        /// <param name="displayMsg"></param>
        /// <returns></returns>
        bool CanModify(ComPort comPort, bool displayMsg)
        {
            bool retVal = false;
            if (CanModifyEvent != null)
            {
                // With several subscribers, the result is the last handler's return value, as with
                // any multicast delegate that returns a value.
                retVal = CanModifyEvent(comPort, displayMsg);
            }
            return retVal;
        }
        /// <summary>
        /// Sets the modification flag
        /// </summary>
        /// <param name="comPort"></param>
        /// <returns></returns>
        bool SetModified(ComPort comPort)
        {
            bool retVal = false;
            if (ModifyEvent != null)
            {
                // Only an approving handler marks the com port as modified and records
                // m_setModPerformed. A refusal leaves both untouched.
                if (ModifyEvent(comPort))
                {
                    m_setModPerformed = true;
                    comPort.Modified = true;
                    retVal = true;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Sets the Color of the Ports and the Addresses
        /// </summary>
        /// <param name="color"></param>
        public void SetModColor(Color color)
        {
            //
            // Save
            //
            m_dataForeColor = color;
            //
            // If using NoServiceRollover mode,
            //      only change first set, 
            //      otherwise change all sets
            //
            int max = ComPort.MaxServices;
            // With NoServiceRollover, only row 0 is recoloured and the control shrinks to the
            // header plus one row. For example, with 20-pixel boxes the height becomes 20 + 20 + 1
            // = 41.
            if (m_options.NoServiceRollover)
            {
                max = 1;
                this.Height = TextBox9.Height + TextBox8.Height + 1;
            }
            // The colour is also kept in m_dataForeColor, which the mouse handlers restore after a
            // drag highlight ends.
            for (int i = max - 1; i >= 0; --i)
            {
                m_txtPorts[i].ForeColor = color;
                m_txtAddrs[i].ForeColor = color;
            }
        }
        #region
        /////
        /// The following routines are for Modify/Change/Leave/KeyPress/KeyDown events
        /// for the IP/Port Services.  The events will ensure a proper formatting
        /// for the data, and automatically prepare the next available IP/port for
        /// entry in the UI
        /// 
        #endregion
        #region
        /// <summary>
        /// IP Modify event for formatting
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtIp_TextChanged(object sender, System.EventArgs e)
        {
            //
            // Check that we can modify the IP addr/port and 
            // format the text property correctly.
            //
            TextBox txt = sender as TextBox;
            // The gate runs only on a populated control that has not yet been marked modified. A
            // refusal returns before any web-button or row-lock update.
            if (Populated && !m_setModPerformed && !SetModified(m_comPort))
            {
                return;
            }
            int ndx = 0;
            // The loop finds the row of the box that changed by comparing references. Every box
            // wired to this handler is in m_txtAddrs.
            for (; ndx < m_txtAddrs.Length; ndx++)
            {
                if (txt.Equals(m_txtAddrs[ndx]))
                {
                    break;
                }
            }
            // The row's web button follows whether its address is empty. The Validated handlers
            // repeat the same rule when focus leaves.
            if (txt.Text.Length == 0)
            {
                ShowWebImage(m_btnWebs[ndx], false);
            }
            else
            {
                ShowWebImage(m_btnWebs[ndx], true);
            }
            //
            // Show the particular IP/Port text boxes,
            // depending on the current state and the mode
            //
            int max = m_options.NoServiceRollover ? 1 : ComPort.MaxServices;
            if (txt.Text.Length == 0)
            {
                // When the address empties, the walk goes upward from the last row toward the row
                // just below this one. It locks blank rows and stops at the first row holding any
                // text. For example, with max 8 and ndx 2, if rows 7 and 6 are blank and row 5 has
                // a port, rows 7 and 6 are locked and rows 3 to 5 stay as they were.
                for (int i = max - 1; i > ndx; --i)
                {
                    if (m_txtAddrs[i].Text.Length != 0 || m_txtPorts[i].Text.Length != 0)
                    {
                        break;
                    }
                    m_txtAddrs[i].ReadOnly = true;
                    m_txtAddrs[i].Enabled = false;
                    m_txtPorts[i].ReadOnly = true;
                    m_txtPorts[i].Enabled = false;
                }
                return;
            }
            // The edited row is unlocked again. The next row opens only when this row's port
            // already has text, so a row opens only after both fields above it are filled.
            m_txtAddrs[ndx].ReadOnly = false;
            m_txtAddrs[ndx].Enabled = true;
            m_txtPorts[ndx].ReadOnly = false;
            m_txtPorts[ndx].Enabled = true;
            ndx += 1;
            if (ndx < max && m_txtPorts[ndx - 1].Text.Length > 0)
            {
                m_txtAddrs[ndx].ReadOnly = false;
                m_txtAddrs[ndx].Enabled = true;
                m_txtPorts[ndx].ReadOnly = false;
                m_txtPorts[ndx].Enabled = true;
            }
        }
        /// <summary>
        /// Port Modify event for formatting
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPort_TextChanged(object sender, System.EventArgs e)
        {
            //
            // Check that we can modify the IP addr/port and 
            // format the text property correctly.
            //
            TextBox txt = sender as TextBox;
            // The port handler uses the same modification gate as the address handler.
            if (Populated && !m_setModPerformed && !SetModified(m_comPort))
            {
                return;
            }
            int ndx = 0;
            for (; ndx < m_txtPorts.Length; ndx++)
            {
                if (txt.Equals(m_txtPorts[ndx]))
                {
                    break;
                }
            }
            //
            // Show the particular IP/Port text boxes,
            // depending on the current state and the mode
            //
            int max = m_options.NoServiceRollover ? 1 : ComPort.MaxServices;
            // An emptied port locks the blank trailing rows below it, in the same way as the
            // address handler.
            if (txt.Text.Length == 0)
            {
                for (int i = max - 1; i > ndx; --i)
                {
                    if (m_txtAddrs[i].Text.Length != 0 || m_txtPorts[i].Text.Length != 0)
                    {
                        break;
                    }
                    m_txtAddrs[i].ReadOnly = true;
                    m_txtAddrs[i].Enabled = false;
                    m_txtPorts[i].ReadOnly = true;
                    m_txtPorts[i].Enabled = false;
                }
                return;
            }
            // The next row opens only if this row's address is also filled. Filling the port of
            // row 0 while its address is blank leaves row 1 locked.
            ndx += 1;
            if (ndx < max && m_txtAddrs[ndx - 1].Text.Length > 0)
            {
                m_txtAddrs[ndx].ReadOnly = false;
                m_txtAddrs[ndx].Enabled = true;
                m_txtPorts[ndx].ReadOnly = false;
                m_txtPorts[ndx].Enabled = true;
            }
        }
        /// <summary>
        /// IP Leave event for checking
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtIP_Leave(object sender, EventArgs e)
        {
            TextBox txt = sender as TextBox;
            //
            // Clear possible previous errors
            //
            warningProvider.SetError(txt, "");
            errorProvider.SetError(txt, "");
            //
            // Reset the tag
            //
            txt.Tag = null;
            //
            // If we got ASCII, call GetHost.
            //
            if (txt.Text.Length > 0 && char.IsLetter(txt.Text[0]))
            {
                // Text beginning with a letter is looked up through DNS. When GetHost finds an
                // IPv4 address, it stores the typed name in the box's Tag, and the test below
                // reads that Tag to choose a warning.
                GetHost(txt);
            }
            // Tag is non-null only after a lookup that returned an IPv4 address. A failed lookup
            // leaves it null and sets an error instead.
            if (txt.Tag != null)
            {
                // Below Windows 7, GetHost has already replaced the text with the dotted address,
                // so the warning says the IP is saved. Otherwise the name stays in the box and is
                // resolved later.
                if (IsBelowWin7)
                {
                    warningProvider.SetError(txt, string.Format("Since the current Operating System version is below Windows 7\n" +
                                                                "the host name cannot be resolved during the opening of the port.\n" +
                                                                "Host '{0}' has been resolved here.\n" +
                                                                "The IP address will be saved, not the host name.\n" +
                                                                "Please install CPR on a Windows 7 or above PC if host name\n" +
                                                                "resolution is desired during the opening of the port.", txt.Tag as string));
                }
                else
                {
                    warningProvider.SetError(txt, string.Format("host '{0}' has been resolved.\n" +
                                                                "The host name will be saved and name resolution will be\n" +
                                                                "performed during the opening of the port.", txt.Tag as string));
                }
            }
            //
            // Check the server ip address
            //
            CheckServiceIp(txt, true);
        }
        /// <summary>
        /// Below Win7
        /// </summary>
        private bool IsBelowWin7
        {
            get
            {
                // This is true for any major version below 6, or for version 6.0. For example, 5.1
                // and 6.0 give true, while 6.1 and 10.0 give false.
                return (System.Environment.OSVersion.Version.Major < 6 ||
                        System.Environment.OSVersion.Version.Major == 6 && System.Environment.OSVersion.Version.Minor == 0);
            }
        }
        /// <summary>
        /// Win 7 or above
        /// </summary>
        private bool IsWin7_OrAbove
        {
            get { return !IsBelowWin7; }
        }
        /// <summary>
        /// Service IP Address check
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="checkRemoving"></param>
        public void CheckServiceIp(TextBox txt, bool checkRemoving)
        {
            //
            // Use the current text box if one is set
            //
            if (m_curIpTextBox != null)
            {
                // A box that was entered and has not yet been checked is validated instead of the
                // argument. Both the success and failure paths hand it to m_lastIpTextBox and then
                // set it to null.
                txt = m_curIpTextBox;
            }
            // Empty text skips every format test and goes straight to the squash and removal step.
            if (txt.Text.Length != 0)
            {
                //
                // Do an IP address test
                //
                if (IsBelowWin7)
                {
                    //
                    // We assume this is an IP address and check for dots
                    //
                    int dotCount = 0;
                    int i;
                    for (i = 0; i < txt.Text.Length; ++i)
                    {
                        if (txt.Text[i] == '.') dotCount++;
                    }
                    try
                    {
                        //
                        // Check for errors in the count.
                        //
                        if (dotCount != 3)
                        {
                            throw new System.Exception("Missing all 3 dots");
                        }
                        //
                        // Get the index into the text boxes
                        //
                        int ndx = GetIPAddrIndex(txt);
                        //
                        // Call back to the caller to verify we can modify and
                        // add the IP Address to the com port
                        //
                        if (ServiceIpAddrEvent != null)
                        {
                            // An exception thrown by a ServiceIpAddrEvent handler also lands in
                            // the catch below. Its message is shown in the tooltip as if the
                            // address were malformed.
                            ServiceIpAddrEvent(ndx, txt.Text);
                        }
                    }
                    catch (System.Exception exp)
                    {
                        // On failure, a tooltip shows for 5000 ms and focus returns to the box
                        // only if the user had entered it. The return skips Squash and
                        // CheckForRemovals.
                        toolTip1.ToolTipTitle = "Invalid IP Address";
                        toolTip1.Show(string.Format("This IP Address {0} is malformed or an error occurred.\n" +
                            "It must be between 0.0.0.0 and 255.255.255.255\n{1}", txt.Text, exp.Message), txt, txt.Location.X, txt.Location.Y, 5000);
                        if (m_txtIpEntered)
                        {
                            txt.Focus();
                        }
                        m_txtIpEntered = false;
                        m_ipRejected = true;
                        m_lastIpTextBox = m_curIpTextBox;
                        m_curIpTextBox = null;
                        return;
                    }
                }
                else
                {
                    //
                    // If we got a host name string, then call back to the 
                    //    IP address set in the Po5
                    //
                    if (Device.IsHostName(txt.Text))
                    {
                        //
                        // Get the index into the text boxes
                        //
                        int ndx = GetIPAddrIndex(txt);
                        //
                        // Call back to the caller to verify we can modify and
                        // add the IP Address to the com port
                        //
                        if (ServiceIpAddrEvent != null)
                        {
                            ServiceIpAddrEvent(ndx, txt.Text);
                        }
                    }
                    else if (txt.Text.Contains(":"))
                    {
                        //
                        // We assume this is a hardware address
                        //
                        if (Device.IsMacAddress(txt.Text))
                        {
                            //
                            // Get the index into the text boxes
                            //
                            int ndx = GetIPAddrIndex(txt);
                            //
                            // Call back to the caller to verify we can modify and
                            // add the address to the com port
                            //
                            if (ServiceIpAddrEvent != null)
                            {
                                ServiceIpAddrEvent(ndx, txt.Text);
                            }
                        }
                        else
                        {
                            // An invalid MAC address gets the same failure handling as a bad IP
                            // address, but with its own tooltip title and text.
                            toolTip1.ToolTipTitle = "Invalid MAC Address";
                            toolTip1.Show(string.Format("This MAC Address {0} is malformed.\n" +
                                "It must be of the form XX:XX:XX:XX:XX:XX\n" +
                                "Where X is a hexidecimal number.\n", txt.Text), txt, txt.Location.X, txt.Location.Y, 5000);
                            if (m_txtIpEntered)
                            {
                                txt.Focus();
                            }
                            m_txtIpEntered = false;
                            m_ipRejected = true;
                            m_lastIpTextBox = m_curIpTextBox;
                            m_curIpTextBox = null;
                            return;
                        }
                    }
                    else
                    {
                        //
                        // Must be IPv4 address...?
                        //
                        int dotCount = 0;
                        int i;
                        for (i = 0; i < txt.Text.Length; ++i)
                        {
                            if (txt.Text[i] == '.') dotCount++;
                        }
                        try
                        {
                            //
                            // Check for errors in the count.
                            //
                            if (dotCount != 3)
                            {
                                throw new System.Exception("Missing all 3 dots");
                            }
                            //
                            // Get the index into the text boxes
                            //
                            int ndx = GetIPAddrIndex(txt);
                            //
                            // Call back to the caller to verify we can modify and
                            // add the IP Address to the com port
                            //
                            if (ServiceIpAddrEvent != null)
                            {
                                ServiceIpAddrEvent(ndx, txt.Text);
                            }
                        }
                        catch (System.Exception exp)
                        {
                            toolTip1.ToolTipTitle = "Invalid IP Address";
                            toolTip1.Show(string.Format("This IP Address {0} is malformed or an error occurred.\n" +
                                "It must be between 0.0.0.0 and 255.255.255.255\n{1}", txt.Text, exp.Message), txt, txt.Location.X, txt.Location.Y, 5000);
                            if (m_txtIpEntered)
                            {
                                txt.Focus();
                            }
                            m_txtIpEntered = false;
                            m_ipRejected = true;
                            m_lastIpTextBox = m_curIpTextBox;
                            m_curIpTextBox = null;
                            return;
                        }
                    }
                }
            }
            //
            // Clear the entered flag
            //
            m_txtIpEntered = false;
            m_ipRejected = false;
            //
            // Squash any blanks inputted to the bottom of the list
            //
            if (!m_mouseDown)
            {
                // Squash and the removal check are skipped while m_mouseDown is set, so rows are
                // not moved while a label drag is swapping them.
                Squash();
                if (checkRemoving && CheckForRemovals != null)
                {
                    CheckForRemovals(m_txtAddrs, m_txtPorts);
                }
            }
            //
            // Update the last and current text box
            //
            m_lastIpTextBox = m_curIpTextBox;
            m_curIpTextBox = null;
        }
        /// <summary>
        /// Gets the index for a specific IP Addr
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        private int GetIPAddrIndex(TextBox txt)
        {
            // This maps a designer box to its row by reference, matching the order of m_txtAddrs.
            // Any other box falls through to 0.
            if (txt == txtIp1)
                return 0;
            if (txt == txtIp2)
                return 1;
            if (txt == txtIp3)
                return 2;
            if (txt == txtIp4)
                return 3;
            if (txt == txtIp5)
                return 4;
            if (txt == txtIp6)
                return 5;
            if (txt == txtIp7)
                return 6;
            if (txt == txtIp8)
                return 7;
            //
            // never here.
            //
            return 0;
        }
        /// <summary>
        /// Gets the index for a specific Port
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        private int GetPortIndex(TextBox txt)
        {
            // This maps a port box to its row, matching the order of m_txtPorts. Any other box
            // falls through to 0.
            if (txt == txtPort1)
                return 0;
            if (txt == txtPort2)
                return 1;
            if (txt == txtPort3)
                return 2;
            if (txt == txtPort4)
                return 3;
            if (txt == txtPort5)
                return 4;
            if (txt == txtPort6)
                return 5;
            if (txt == txtPort7)
                return 6;
            if (txt == txtPort8)
                return 7;
            //
            // never here
            //
            return 0;
        }
        /// <summary>
        /// Squashes the IP/Port order
        /// </summary>
        void Squash()
        {
            // The last row is never a target because nothing lies below it. Only rows with both
            // fields filled move up. For example, rows [A:1][blank][B:2][C:blank] become
            // [A:1][B:2][blank][C:blank], because row 3 lacks a port.
            for (int i = 0; i < m_txtPorts.Length - 1; ++i)
            {
                if (m_txtAddrs[i].Text.Length == 0 && m_txtPorts[i].Text.Length == 0)
                {
                    for (int j = i + 1; j < m_txtPorts.Length; ++j)
                    {
                        if (m_txtAddrs[j].Text.Length != 0 && m_txtPorts[j].Text.Length != 0)
                        {
                            m_txtAddrs[i].Text = m_txtAddrs[j].Text;
                            m_txtPorts[i].Text = m_txtPorts[j].Text;
                            m_txtAddrs[j].Text = "";
                            m_txtPorts[j].Text = "";
                            // After a move, the outer loop goes on with the next row as the
                            // slot to fill. Each Text assignment fires the TextChanged handlers,
                            // which re-enable or disable rows.
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Commits the port IP's
        /// </summary>
        public void CommitPorts()
        {
            // Ports are checked before addresses, each with checkRemoving false. A single
            // CheckForRemovals then follows, so the host sees every value event before one removal
            // pass.
            foreach (TextBox txt in m_txtPorts)
            {
                if (txt.Text.Length > 0)
                {
                    CheckServicePort(txt, false);
                }
            }
            foreach (TextBox txt in m_txtAddrs)
            {
                if (txt.Text.Length > 0)
                {
                    CheckServiceIp(txt, false);
                }
            }
            // Unlike CheckServicePort, this final call does not look at m_ipRejected.
            if (!m_mouseDown && CheckForRemovals != null)
            {
                CheckForRemovals(m_txtAddrs, m_txtPorts);
            }
        }
        /// <summary>
        /// Port Leave event for checking
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPort_Leave(object sender, EventArgs e)
        {
            TextBox txt = sender as TextBox;
            // Leaving a port box validates it and allows a removal check.
            CheckServicePort(txt, true);
        }

        /// <summary>
        /// The port text is parsed with Convert.ToInt32 and then range-checked. For example, "80"
        /// gives 80, "70000" fails the range test, and "8a" fails parsing. Every failure ends in
        /// the same catch. An empty box counts as success and goes on to Squash.
        /// </summary>
        public void CheckServicePort(TextBox txt, bool checkRemoving)
        {
            //
            // Use the current text box if one is set
            //
            if (m_curPortTextBox != null)
            {
                // As in CheckServiceIp, a box that was entered and not yet checked takes the place
                // of the argument.
                txt = m_curPortTextBox;
            }
            try
            {
                //
                // Do an port number test, try and convert it
                // to an integer, then check this number.
                //
                if (txt.Text.Length > 0)
                {
                    // Paste and drag-drop bypass the key filter in txtPort_KeyPress, so the text
                    // is parsed again here rather than trusted.
                    int portNum = System.Convert.ToInt32(txt.Text);
                    if (portNum < 0 || portNum > 0xffff)
                    {
                        throw new System.Exception("");
                    }
                    //
                    // Call back to the caller to verify we can modify and
                    // add the Port Number to the com port
                    //
                    if (ServicePortEvent != null)
                    {
                        // An exception from a ServicePortEvent handler is caught below and shown
                        // as an invalid port.
                        ServicePortEvent(GetPortIndex(txt), portNum);
                    }
                }
            }
            catch
            {
                // A failed port check leaves m_ipRejected as it was and skips both Squash and the
                // removal check.
                toolTip1.ToolTipTitle = "Invalid TCP Port Number";
                toolTip1.Show("This Tcp Port Number is invalid.\n" +
                                    "It must be between 0 and 65535", txt, txt.Location.X, txt.Location.Y, 5000);
                if (m_txtPortEntered)
                {
                    txt.Focus();
                }
                m_txtPortEntered = false;
                m_lastPortTextBox = m_curPortTextBox;
                m_curPortTextBox = null;
                return;
            }
            //
            // Squash any blanks inputted to the bottom of the list. While a rejected address
            // stands in its box, its row matches no service, so no removals are checked until
            // the address is corrected or emptied.
            //
            if (!m_mouseDown)
            {
                Squash();
                if (checkRemoving && !m_ipRejected && CheckForRemovals != null)
                {
                    CheckForRemovals(m_txtAddrs, m_txtPorts);
                }
            }
            //
            // Clear the entered flag
            //
            m_txtPortEntered = false;
            //
            // Update the last and current text box
            //
            m_lastPortTextBox = m_curPortTextBox;
            m_curPortTextBox = null;
        }
        /// <summary>
        /// IP Key Down event for arrow checking
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtIp_KeyDown(object sender, KeyEventArgs e)
        {
            //
            // Hide the Tool Tip if it's showing
            //
            TextBox txt = sender as TextBox;
            // Any key pressed in an address box hides that box's tooltip.
            toolTip1.Hide(txt);
            //
            // Check for arrow keys and handle.
            //
            if (e.KeyData == Keys.Right || e.KeyData == Keys.Left
                || e.KeyData == Keys.Up || e.KeyData == Keys.Down)
            {
                //
                // Find the text box we're at
                //
                int ndx = 0;
                // The row of the focused address box is found by reference, just as in the
                // TextChanged handlers.
                for (; ndx < m_txtAddrs.Length; ndx++)
                {
                    if (txt.Equals(m_txtAddrs[ndx]))
                    {
                        break;
                    }
                }
                //
                // Handle the arrow keys
                //
                if (e.KeyData == Keys.Right)
                {
                    //
                    // If we are all the way to the right of the txt box
                    //  automatically tab to the next one
                    //
                    if (txt.SelectionStart == txt.TextLength)
                    {
                        // Right arrow at the end of an address jumps to the start of the same
                        // row's port. KeyData includes the modifier keys, so Shift+Right is not
                        // matched and still extends the selection.
                        m_txtPorts[ndx].Focus();
                        m_txtPorts[ndx].SelectionStart = 0;
                        e.Handled = true;
                    }
                }
                else if (e.KeyData == Keys.Left)
                {
                    //
                    // If at the far left of the text box,
                    //  then automatically back to the previous
                    //
                    if (txt.SelectionStart == 0 && ndx > 0)
                    {
                        // Left arrow at the start of an address jumps to the end of the previous
                        // row's port. Row 0 has no previous row, so the key keeps its normal
                        // action there.
                        m_txtPorts[ndx - 1].Focus();
                        m_txtPorts[ndx - 1].SelectionStart = m_txtPorts[ndx - 1].TextLength;
                        e.Handled = true;
                    }
                }
                else if (e.KeyData == Keys.Up)
                {
                    //
                    // Go to previous IP address on Up arrow key
                    //
                    if (ndx > 0)
                    {
                        // Up and Down move between address boxes of neighbouring rows. The key is
                        // marked handled even when the target box is disabled and refuses focus.
                        m_txtAddrs[ndx - 1].Focus();
                        e.Handled = true;
                    }
                }
                else if (e.KeyData == Keys.Down)
                {
                    //
                    // Go to next IP address on Down arrow key
                    //
                    if (ndx + 1 < m_txtAddrs.Length)
                    {
                        m_txtAddrs[ndx + 1].Focus();
                        e.Handled = true;
                    }
                }
            }
        }
        /// <summary>
        /// Port Key Down event for arrow checking
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPort_KeyDown(object sender, KeyEventArgs e)
        {
            //
            // Hide the Tool Tip if it's showing
            //
            TextBox txt = sender as TextBox;
            toolTip1.Hide(txt);
            //
            // Check for arrow keys and handle.
            //
            if (e.KeyData == Keys.Right || e.KeyData == Keys.Left
                || e.KeyData == Keys.Up || e.KeyData == Keys.Down)
            {
                //
                // Find the text box we're at
                //
                int ndx = 0;
                for (; ndx < m_txtPorts.Length; ndx++)
                {
                    if (txt.Equals(m_txtPorts[ndx]))
                    {
                        break;
                    }
                }
                //
                // Handle the arrow keys
                //
                if (e.KeyData == Keys.Right)
                {
                    //
                    // If we are all the way to the right of the txt box
                    //  automatically tab to the next one
                    //
                    if (txt.SelectionStart == txt.TextLength)
                    {
                        // Right arrow at the end of a port moves to the start of the next row's
                        // address. On the last row, the key behaves normally.
                        if (ndx + 1 < m_txtAddrs.Length)
                        {
                            m_txtAddrs[ndx + 1].Focus();
                            m_txtAddrs[ndx + 1].SelectionStart = 0;
                            e.Handled = true;
                        }
                    }
                }
                else if (e.KeyData == Keys.Left)
                {
                    //
                    // If at the far left of the text box, automatically
                    //  back to the previous
                    //
                    if (txt.SelectionStart == 0)
                    {
                        // Left arrow at the start of a port always returns to the end of the same
                        // row's address.
                        m_txtAddrs[ndx].Focus();
                        m_txtAddrs[ndx].SelectionStart = m_txtAddrs[ndx].TextLength;
                        e.Handled = true;
                    }
                }
                else if (e.KeyData == Keys.Up)
                {
                    //
                    // Move to previous TCP on up arrow key
                    //
                    if (ndx > 0)
                    {
                        m_txtPorts[ndx - 1].Focus();
                        e.Handled = true;
                    }
                }
                else if (e.KeyData == Keys.Down)
                {
                    //
                    // Move to next TCP on down arrow key
                    //
                    if (ndx + 1 < m_txtAddrs.Length)
                    {
                        m_txtPorts[ndx + 1].Focus();
                        e.Handled = true;
                    }
                }
            }
        }
        /// <summary>
        /// IP Key Press event for formatting
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtIp_KeyPress(object sender, KeyPressEventArgs e)
        {
        }
        /// <summary>
        /// Port Key Press event for formatting
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPort_KeyPress(object sender, KeyPressEventArgs e)
        {
            //
            // We need to check for input into the port number, only
            // valid port characters need to be in numeric from 0 - 65535.
            //
            TextBox txt = sender as TextBox;
            bool error = false;
            // Backspace with a selection deletes only the selected text and keeps the caret where
            // the selection began. Without a selection, the box's own backspace runs.
            if ((int)e.KeyChar == (int)Keys.Back)
            {
                //
                // Back/clearing
                //
                if (txt.SelectionLength > 0)
                {
                    //
                    // Kill the selection on the back arrow key
                    //
                    int selStart = txt.SelectionStart;
                    // Setting Text raises txtPort_TextChanged, so the row-locking rules run for
                    // this deletion.
                    txt.Text = txt.Text.Substring(0, txt.SelectionStart) +
                                txt.Text.Substring(txt.SelectionStart + txt.SelectionLength);
                    txt.SelectionStart = selStart;
                    e.Handled = true;
                }
            }
            else if ((int)e.KeyChar >= (int)'0' && (int)e.KeyChar <= (int)'9')
            {
                //
                // Remove any selected text
                //
                if (txt.SelectionLength > 0)
                {
                    // The selection is removed first, so the length checks below measure the text
                    // the new digit will join.
                    int selStart = txt.SelectionStart;
                    txt.Text = txt.Text.Substring(0, txt.SelectionStart) +
                                txt.Text.Substring(txt.SelectionStart + txt.SelectionLength);
                    txt.SelectionStart = selStart;
                }
                //
                // Simple way to ensure that we don't get beyond 5 digits.
                //
                if (txt.TextLength == 5)
                {
                    //
                    // If we already have 5 then we can't type in a 6th digit...
                    //
                    error = true;
                }
                else if (txt.TextLength == 4)
                {
                    //
                    // If we have 4 digits, check if what they typed
                    // makes the number too big.
                    //
                    string testNum = txt.Text;
                    // With four digits, the digit is appended and the total compared with 65535.
                    // For example, "6553" plus '6' gives 65536 and is refused, while "6553" plus
                    // '5' gives 65535 and is accepted.
                    testNum += e.KeyChar;
                    try
                    {
                        int num = System.Convert.ToInt32(testNum);
                        if (num > 0xFFFF)
                        {
                            //
                            // Num too big...no more
                            error = true;
                        }
                    }
                    catch
                    {
                        error = true;
                    }
                }
                //
                // If they got an error, show the user via tool tip
                //
                if (error)
                {
                    toolTip1.ToolTipTitle = "Invalid Port";
                    toolTip1.Show("TCP Ports can only be between 0 and 65535", txt, txt.Location.X, txt.Location.Y, 5000);
                    // Refused digits are swallowed and a tooltip is shown. Accepted digits are
                    // inserted by the TextBox itself.
                    e.Handled = true;
                }
            }
            else
            {
                //
                // Trim punctuation
                //
                e.Handled = true;
            }
        }
        /// <summary>
        /// IP Text Box Enter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_IpEnter(object sender, System.EventArgs e)
        {
            // Entering a box makes it the current address box, which CheckServiceIp and the
            // context menu items act on.
            m_txtIpEntered = true;
            m_curIpTextBox = (TextBox)sender;
        }
        /// <summary>
        /// Port Text Box Enter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_PortEnter(object sender, EventArgs e)
        {
            m_txtPortEntered = true;
            m_curPortTextBox = (TextBox)sender;
        }
        #endregion
        #region
        /// <summary>
        /// Context Menu Event Handlers for Port/IP Boxes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TextBox txt = null;
            // The menu acts on the box most recently entered and not yet checked. If both flags
            // are set, the port box wins because it is tested last.
            if (m_txtIpEntered && m_curIpTextBox != null)
            {
                txt = m_curIpTextBox;
            }
            if (m_txtPortEntered && m_curPortTextBox != null)
            {
                txt = m_curPortTextBox;
            }
            if (txt != null && txt.SelectionLength > 0)
            {
                txt.Cut();
            }
        }
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TextBox txt = null;
            if (m_txtIpEntered && m_curIpTextBox != null)
            {
                txt = m_curIpTextBox;
            }
            if (m_txtPortEntered && m_curPortTextBox != null)
            {
                txt = m_curPortTextBox;
            }
            if (txt != null && txt.SelectionLength > 0)
            {
                txt.Copy();
            }
        }
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Paste runs only when the clipboard offers text.
            if (Clipboard.GetDataObject().GetDataPresent(DataFormats.Text))
            {
                TextBox txt = null;
                if (m_txtIpEntered && m_curIpTextBox != null)
                {
                    txt = m_curIpTextBox;
                }
                if (m_txtPortEntered && m_curPortTextBox != null)
                {
                    txt = m_curPortTextBox;
                }
                if (txt != null)
                {
                    txt.Paste();
                }
            }
        }
        private void undoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TextBox txt = null;
            if (m_txtIpEntered && m_curIpTextBox != null)
            {
                txt = m_curIpTextBox;
            }
            if (m_txtPortEntered && m_curPortTextBox != null)
            {
                txt = m_curPortTextBox;
            }
            if (txt != null && txt.CanUndo)
            {
                txt.Undo();
            }
        }
        #endregion
        //
        // Local variables for mouse movement/selections
        //
        private bool m_mouseDown;
        private TextBox m_mouseTxtBox;
        /// <summary>
        /// The row currently highlighted during a label drag. MouseMove swaps rows relative to this
        /// index and updates it after each swap.
        /// </summary>
        private int m_prevNdx;
        /// <summary>
        /// The label's normal background is saved at mouse-down, so MouseUp and MouseMove can
        /// restore it on the label they leave.
        /// </summary>
        private Color m_labelBackColor;
        private Color m_selectBackColor;
        private Color m_selectForeColor;
        private Color m_dataForeColor;
        /// <summary>
        /// The shared web image saved by the constructor and reapplied by ShowWebImage.
        /// </summary>
        private System.Drawing.Image m_savedWebImage;

        private void TextBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                TextBox txt = (TextBox)sender;
                int ndx = (int)txt.Tag;
                // A drag starts only from a row with text in either field. The row is drawn bold
                // in the select colour and its label in light blue.
                if (m_txtPorts[ndx].Text.Length > 0 || m_txtAddrs[ndx].Text.Length > 0)
                {
                    m_prevNdx = ndx;
                    m_labelBackColor = txt.BackColor;
                    m_txtAddrs[ndx].ForeColor = m_selectForeColor;
                    m_txtAddrs[ndx].Font = new Font(m_txtAddrs[ndx].Font, FontStyle.Bold);
                    m_txtPorts[ndx].ForeColor = m_selectForeColor;
                    m_txtPorts[ndx].Font = new Font(m_txtPorts[ndx].Font, FontStyle.Bold);
                    m_mouseTxtBox = txt;
                    m_mouseTxtBox.BackColor = m_selectBackColor;
                    m_mouseDown = true;
                }
                // Focus goes to the nearest address box at or above the clicked row that accepts
                // it. For example, clicking the label of blank row 5 while rows 3 to 5 are locked
                // focuses the address of row 2.
                for (int i = ndx; i >= 0; --i)
                {
                    if (m_txtAddrs[i].Focus())
                    {
                        break;
                    }
                }
            }
            catch { }
        }
        private void TextBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                if (m_mouseDown)
                {
                    // The row named by the highlighted label's Tag gets back the regular font and
                    // m_dataForeColor.
                    if (m_mouseTxtBox != null)
                    {
                        m_mouseTxtBox.BackColor = m_labelBackColor;
                        int ndx = (int)m_mouseTxtBox.Tag;
                        m_txtAddrs[ndx].ForeColor = m_dataForeColor;
                        m_txtAddrs[ndx].Font = new Font(m_txtAddrs[ndx].Font, FontStyle.Regular);
                        m_txtPorts[ndx].ForeColor = m_dataForeColor;
                        m_txtPorts[ndx].Font = new Font(m_txtPorts[ndx].Font, FontStyle.Regular);
                    }
                    m_mouseDown = false;
                }
            }
            catch { }
        }
        private void TextBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                if (m_mouseDown)
                {
                    TextBox txt = (TextBox)sender;
                    // The label pressed keeps receiving mouse events while the button is held, so
                    // e.Y is measured from that label. Rows are taken as 19 pixels apart.
                    int ndx = (int)txt.Tag;
                    if (e.Y < 0)
                    {
                        // C# integer division truncates toward zero, so any negative Y moves up at
                        // least one row. For example, Y = -5 gives -5 / 19 = 0 and moves up 1 row,
                        // while Y = -20 moves up 2 rows. Y = 45 moves down 2 rows.
                        ndx -= Math.Abs(e.Y / 19) + 1;
                    }
                    else
                    {
                        ndx += Math.Abs(e.Y / 19);
                    }
                    // The target row is clamped to the range from 0 to the last row.
                    if (ndx < 0)
                    {
                        ndx = 0;
                    }
                    if (ndx > m_txtAddrs.Length - 1)
                    {
                        ndx = m_txtAddrs.Length - 1;
                    }
                    // Moving up always swaps. Moving down swaps only onto a row with text, so an
                    // entry cannot be pushed into the blank rows at the bottom.
                    if (ndx < m_prevNdx || (ndx > m_prevNdx && (m_txtPorts[ndx].Text.Length > 0 || m_txtAddrs[ndx].Text.Length > 0)))
                    {
                        // The swap assigns Text on both rows, which raises the TextChanged
                        // handlers and updates row locks and web buttons.
                        string temp = m_txtPorts[m_prevNdx].Text;
                        m_txtPorts[m_prevNdx].Text = m_txtPorts[ndx].Text;
                        m_txtPorts[ndx].Text = temp;
                        temp = m_txtAddrs[m_prevNdx].Text;
                        m_txtAddrs[m_prevNdx].Text = m_txtAddrs[ndx].Text;
                        m_txtAddrs[ndx].Text = temp;
                        // Each Focus call makes the previously focused box lose focus and raise
                        // Leave. The check methods then report the swapped values under their new
                        // row indexes. Squash stays off during this because m_mouseDown is set.
                        m_txtPorts[m_prevNdx].Focus();
                        m_txtPorts[ndx].Focus();
                        m_txtAddrs[m_prevNdx].Focus();
                        m_txtAddrs[ndx].Focus();
                        if (m_mouseTxtBox != null)
                        {
                            m_mouseTxtBox.BackColor = m_labelBackColor;
                            int oldNdx = (int)m_mouseTxtBox.Tag;
                            m_txtAddrs[oldNdx].ForeColor = m_dataForeColor;
                            m_txtAddrs[oldNdx].Font = new Font(m_txtAddrs[oldNdx].Font, FontStyle.Regular);
                            m_txtPorts[oldNdx].ForeColor = m_dataForeColor;
                            m_txtPorts[oldNdx].Font = new Font(m_txtPorts[oldNdx].Font, FontStyle.Regular);
                        }
                        // The highlight follows the moved entry to the label of its new row.
                        m_mouseTxtBox = m_txtLabels[ndx];
                        m_mouseTxtBox.BackColor = m_selectBackColor;
                        m_txtAddrs[ndx].Font = new Font(m_txtAddrs[ndx].Font, FontStyle.Bold);
                        m_txtAddrs[ndx].ForeColor = m_selectForeColor;
                        m_txtPorts[ndx].Font = new Font(m_txtPorts[ndx].Font, FontStyle.Bold);
                        m_txtPorts[ndx].ForeColor = m_selectForeColor;
                        m_prevNdx = ndx;
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Gets host address and sets the text box to it.
        /// </summary>
        /// <param name="textBox"></param>
        private void GetHost(TextBox textBox)
        {
            try
            {
                //
                // Get the host addr
                //
                IPAddress[] addrs = System.Net.Dns.GetHostAddresses(textBox.Text);
                if (addrs != null && addrs.Length > 0)
                {
                    textBox.Tag = null;
                    for (int i = 0; i < addrs.Length; ++i)
                    {
                        int len = addrs[i].GetAddressBytes().Length;
                        if (len == 4)
                        {
                            //
                            // IPv4, save the orig text in the control's tag
                            // to indicate that we converted this...
                            //
                            textBox.Tag = textBox.Text;
                            if (IsBelowWin7)
                            {
                                // Below Windows 7, the name is replaced by the dotted address.
                                // That assignment raises txtIp_TextChanged.
                                textBox.Text = addrs[i].ToString();
                            }
                            break;
                        }
                    }
                }
                else
                {
                    //
                    // Unknown host..this should never happen
                    //
                    textBox.Tag = null;
                    // An empty result and a failed lookup both clear Tag and put the error on the
                    // box.
                    errorProvider.SetError(textBox, string.Format("host '{0}' cannot be resolved.", textBox.Text));
                }
            }
            catch
            {
                //
                // Unknown host
                //
                textBox.Tag = null;
                errorProvider.SetError(textBox, string.Format("host '{0}' cannot be resolved.", textBox.Text));
            }
        }
#region
        private void txtIp1_Validated(object sender, System.EventArgs e)
        {
            TextBox txt = sender as TextBox;
            // The Validated handlers run after focus leaves a box. They re-sync each row's web
            // button with whether its address has text.
            ShowWebImage(btnWeb1, txt.Text.Length > 0);
        }
        private void txtIp2_Validated(object sender, System.EventArgs e)
        {
            TextBox txt = sender as TextBox;
            ShowWebImage(btnWeb2, txt.Text.Length > 0);
        }

        private void txtIp3_Validated(object sender, System.EventArgs e)
        {
            TextBox txt = sender as TextBox;
            ShowWebImage(btnWeb3, txt.Text.Length > 0);
        }

        private void txtIp4_Validated(object sender, System.EventArgs e)
        {
            TextBox txt = sender as TextBox;
            ShowWebImage(btnWeb4, txt.Text.Length > 0);
        }

        private void txtIp5_Validated(object sender, System.EventArgs e)
        {
            TextBox txt = sender as TextBox;
            ShowWebImage(btnWeb5, txt.Text.Length > 0);
        }

        private void txtIp6_Validated(object sender, System.EventArgs e)
        {
            TextBox txt = sender as TextBox;
            ShowWebImage(btnWeb6, txt.Text.Length > 0);
        }

        private void txtIp7_Validated(object sender, System.EventArgs e)
        {
            TextBox txt = sender as TextBox;
            ShowWebImage(btnWeb7, txt.Text.Length > 0);
        }

        private void txtIp8_Validated(object sender, System.EventArgs e)
        {
            TextBox txt = sender as TextBox;
            ShowWebImage(btnWeb8, txt.Text.Length > 0);
        }
        /// <summary>
        /// Constructs a web address
        /// </summary>
        /// <param name="addr"></param>
        /// <returns></returns>
        string ConstructWebAddress(string addr)
        {
            return "http://" + addr;
        }
#endregion
        #region
        /// <summary>
        /// Service Control Load event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServiceControl_Load(object sender, EventArgs e)
        {
            //
            // If we have options, set the visiblity
            // for multiple services.
            //
            if (m_options != null && m_options.NoServiceRollover)
            {
                // With NoServiceRollover, rows 1 and above are hidden at load. Options is
                // null-checked here, unlike in the other handlers.
                for (int i = 1; i < m_txtAddrs.Length; ++i)
                {
                    m_txtLabels[i].Visible = false;
                    m_txtAddrs[i].Visible = false;
                    m_txtPorts[i].Visible = false;
                    m_btnWebs[i].Visible = false;
                }
            }
        }
        /// <summary>
        /// DragEnter event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                // Only drags carrying a SelectedTreeListViewItemCollection are accepted, and only
                // as a copy.
                Type type = typeof(SelectedTreeListViewItemCollection);
                if (e.Data.GetDataPresent(type))
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            catch { }
        }
        /// <summary>
        /// DragDrop event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                //
                // We need to determine which text box we're dealing with, and update
                // accordingly.  Handling both IP and Port Numbers.
                //
                TextBox txtBox = sender as TextBox;
                // The drop row is found among the address boxes first, then among the port boxes.
                // A drop on any other box is ignored.
                int indx = 0;
                for (; indx < m_txtAddrs.Length; indx++)
                {
                    if (txtBox == m_txtAddrs[indx])
                    {
                        break;
                    }
                }
                if (indx == m_txtPorts.Length)
                {
                    indx = 0;
                    for (; indx < m_txtPorts.Length; indx++)
                    {
                        if (txtBox == m_txtPorts[indx])
                        {
                            break;
                        }
                    }
                    if (indx == m_txtPorts.Length)
                    {
                        return;
                    }
                }
                //
                // Assume this is a # of selected TreeListViewItems
                //
                SelectedTreeListViewItemCollection items = e.Data.GetData(typeof(SelectedTreeListViewItemCollection)) as SelectedTreeListViewItemCollection;
                if (items != null)
                {
                    // Dropped items fill rows from the drop row downward. Items beyond the last
                    // row are discarded.
                    int curNdx = indx;
                    foreach (TreeListViewItem item in items)
                    {
                        if (curNdx >= m_txtAddrs.Length)
                        {
                            break;
                        }
                        //
                        // This is an IP Address
                        //
                        if (item.Text.StartsWith("TCP Port"))
                        {
                            m_txtPorts[curNdx].Focus();
                            m_txtAddrs[curNdx].Text = item.Parent.Text;
                            m_txtPorts[curNdx].Text = item.SubItems[2].Text;
                        }
                        else
                        {
                            m_txtPorts[curNdx].Focus();
                            m_txtAddrs[curNdx].Text = item.SubItems[0].Text;
                            m_txtPorts[curNdx].Text = item.SubItems[2].Text;
                        }
                        //
                        // Add the dropped service to the com port
                        //
                        int port = 0;
                        // A port that does not parse stays 0 and is still passed to the Device.
                        try
                        {
                            port = System.Convert.ToInt32(m_txtPorts[curNdx].Text);
                        }
                        catch
                        {
                        }
                        // Each dropped row is added to the com port directly through AddService,
                        // not through ServiceIpAddrEvent or ServicePortEvent.
                        Device dev = new Device("IP", m_txtAddrs[curNdx].Text, port);
                        m_comPort.AddService(dev);
                        curNdx++;
                    }
                }
            }
            catch { }
        }
        #endregion
        #region
        /// <summary>
        /// Initiate Web Browser
        ///     These methods will launch the browser IP addr
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWeb1_Click(object sender, EventArgs e)
        {
            // Each web button starts a process with the http address of its own row, leaving the
            // shell to open it.
            System.Diagnostics.Process.Start(ConstructWebAddress(txtIp1.Text));
        }
        private void btnWeb2_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(ConstructWebAddress(txtIp2.Text));
        }

        private void btnWeb3_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(ConstructWebAddress(txtIp3.Text));
        }

        private void btnWeb4_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(ConstructWebAddress(txtIp4.Text));
        }

        private void btnWeb5_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(ConstructWebAddress(txtIp5.Text));
        }

        private void btnWeb6_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(ConstructWebAddress(txtIp6.Text));
        }

        private void btnWeb7_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(ConstructWebAddress(txtIp7.Text));
        }

        private void btnWeb8_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(ConstructWebAddress(txtIp8.Text));
        }
        #endregion
        #region Component Designer generated code
        /// <summary>
        /// This container owns the tooltip, the context menu and both error providers, since each
        /// was created with it in InitializeComponent.
        /// </summary>
        private IContainer components;
        private TextBox txtIp1;
        private TextBox txtPort1;
        private TextBox txtIp2;
        private TextBox txtPort2;
        private TextBox txtPort4;
        private TextBox txtIp4;
        private TextBox txtPort3;
        private TextBox txtIp3;
        private TextBox txtPort8;
        private TextBox txtIp8;
        private TextBox txtPort7;
        private TextBox txtIp7;
        private TextBox txtPort6;
        private TextBox txtIp6;
        private TextBox txtPort5;
        private TextBox txtIp5;
        private TextBox TextBox1;
        private TextBox TextBox2;
        private TextBox TextBox3;
        private TextBox TextBox4;
        private TextBox TextBox5;
        private TextBox TextBox6;
        private TextBox TextBox7;
        private TextBox TextBox8;
        private TextBox TextBox9;
        private TextBox TextBox10;
        private TextBox TextBox11;
        private ToolTip toolTip1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem cutToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripMenuItem undoToolStripMenuItem;
        private Button btnWeb1;
        private Button btnWeb2;
        private Button btnWeb3;
        private Button btnWeb4;
        private Button btnWeb5;
        private Button btnWeb6;
        private Button btnWeb7;
        private Button btnWeb8;
        private TextBox textBox12;
        private ErrorProvider warningProvider;
        private ErrorProvider errorProvider;
        private TextBox textBox13;
        private PictureBox pictureBox1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposing the container releases its components, and base.Dispose then disposes the
            // child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServiceControl));
            this.txtIp1 = new System.Windows.Forms.TextBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.txtPort1 = new System.Windows.Forms.TextBox();
            this.txtIp2 = new System.Windows.Forms.TextBox();
            this.txtPort2 = new System.Windows.Forms.TextBox();
            this.txtPort4 = new System.Windows.Forms.TextBox();
            this.txtIp4 = new System.Windows.Forms.TextBox();
            this.txtPort3 = new System.Windows.Forms.TextBox();
            this.txtIp3 = new System.Windows.Forms.TextBox();
            this.txtPort8 = new System.Windows.Forms.TextBox();
            this.txtIp8 = new System.Windows.Forms.TextBox();
            this.txtPort7 = new System.Windows.Forms.TextBox();
            this.txtIp7 = new System.Windows.Forms.TextBox();
            this.txtPort6 = new System.Windows.Forms.TextBox();
            this.txtIp6 = new System.Windows.Forms.TextBox();
            this.txtPort5 = new System.Windows.Forms.TextBox();
            this.txtIp5 = new System.Windows.Forms.TextBox();
            this.TextBox1 = new System.Windows.Forms.TextBox();
            this.TextBox2 = new System.Windows.Forms.TextBox();
            this.TextBox3 = new System.Windows.Forms.TextBox();
            this.TextBox4 = new System.Windows.Forms.TextBox();
            this.TextBox5 = new System.Windows.Forms.TextBox();
            this.TextBox6 = new System.Windows.Forms.TextBox();
            this.TextBox7 = new System.Windows.Forms.TextBox();
            this.TextBox8 = new System.Windows.Forms.TextBox();
            this.TextBox9 = new System.Windows.Forms.TextBox();
            this.TextBox10 = new System.Windows.Forms.TextBox();
            this.TextBox11 = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.textBox12 = new System.Windows.Forms.TextBox();
            this.btnWeb8 = new System.Windows.Forms.Button();
            this.btnWeb7 = new System.Windows.Forms.Button();
            this.btnWeb6 = new System.Windows.Forms.Button();
            this.btnWeb5 = new System.Windows.Forms.Button();
            this.btnWeb4 = new System.Windows.Forms.Button();
            this.btnWeb3 = new System.Windows.Forms.Button();
            this.btnWeb2 = new System.Windows.Forms.Button();
            this.btnWeb1 = new System.Windows.Forms.Button();
            this.warningProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.textBox13 = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.warningProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // txtIp1
            // 
            this.txtIp1.AllowDrop = true;
            this.txtIp1.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtIp1, "txtIp1");
            this.txtIp1.Name = "txtIp1";
            this.txtIp1.TextChanged += new System.EventHandler(this.txtIp_TextChanged);
            this.txtIp1.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtIp1.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtIp1.Enter += new System.EventHandler(this.txt_IpEnter);
            this.txtIp1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtIp_KeyDown);
            this.txtIp1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIp_KeyPress);
            this.txtIp1.Leave += new System.EventHandler(this.txtIP_Leave);
            this.txtIp1.Validated += new System.EventHandler(this.txtIp1_Validated);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.undoToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            resources.ApplyResources(this.cutToolStripMenuItem, "cutToolStripMenuItem");
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            resources.ApplyResources(this.pasteToolStripMenuItem, "pasteToolStripMenuItem");
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // undoToolStripMenuItem
            // 
            this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            resources.ApplyResources(this.undoToolStripMenuItem, "undoToolStripMenuItem");
            this.undoToolStripMenuItem.Click += new System.EventHandler(this.undoToolStripMenuItem_Click);
            // 
            // txtPort1
            // 
            this.txtPort1.AllowDrop = true;
            this.txtPort1.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtPort1, "txtPort1");
            this.txtPort1.Name = "txtPort1";
            this.txtPort1.TextChanged += new System.EventHandler(this.txtPort_TextChanged);
            this.txtPort1.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtPort1.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtPort1.Enter += new System.EventHandler(this.txt_PortEnter);
            this.txtPort1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPort_KeyDown);
            this.txtPort1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPort_KeyPress);
            this.txtPort1.Leave += new System.EventHandler(this.txtPort_Leave);
            // 
            // txtIp2
            // 
            this.txtIp2.AllowDrop = true;
            this.txtIp2.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtIp2, "txtIp2");
            this.txtIp2.Name = "txtIp2";
            this.txtIp2.ReadOnly = true;
            this.txtIp2.TextChanged += new System.EventHandler(this.txtIp_TextChanged);
            this.txtIp2.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtIp2.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtIp2.Enter += new System.EventHandler(this.txt_IpEnter);
            this.txtIp2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtIp_KeyDown);
            this.txtIp2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIp_KeyPress);
            this.txtIp2.Leave += new System.EventHandler(this.txtIP_Leave);
            this.txtIp2.Validated += new System.EventHandler(this.txtIp2_Validated);
            // 
            // txtPort2
            // 
            this.txtPort2.AllowDrop = true;
            this.txtPort2.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtPort2, "txtPort2");
            this.txtPort2.Name = "txtPort2";
            this.txtPort2.ReadOnly = true;
            this.txtPort2.TextChanged += new System.EventHandler(this.txtPort_TextChanged);
            this.txtPort2.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtPort2.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtPort2.Enter += new System.EventHandler(this.txt_PortEnter);
            this.txtPort2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPort_KeyDown);
            this.txtPort2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPort_KeyPress);
            this.txtPort2.Leave += new System.EventHandler(this.txtPort_Leave);
            // 
            // txtPort4
            // 
            this.txtPort4.AllowDrop = true;
            this.txtPort4.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtPort4, "txtPort4");
            this.txtPort4.Name = "txtPort4";
            this.txtPort4.ReadOnly = true;
            this.txtPort4.TextChanged += new System.EventHandler(this.txtPort_TextChanged);
            this.txtPort4.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtPort4.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtPort4.Enter += new System.EventHandler(this.txt_PortEnter);
            this.txtPort4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPort_KeyDown);
            this.txtPort4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPort_KeyPress);
            this.txtPort4.Leave += new System.EventHandler(this.txtPort_Leave);
            // 
            // txtIp4
            // 
            this.txtIp4.AllowDrop = true;
            this.txtIp4.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtIp4, "txtIp4");
            this.txtIp4.Name = "txtIp4";
            this.txtIp4.ReadOnly = true;
            this.txtIp4.TextChanged += new System.EventHandler(this.txtIp_TextChanged);
            this.txtIp4.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtIp4.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtIp4.Enter += new System.EventHandler(this.txt_IpEnter);
            this.txtIp4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtIp_KeyDown);
            this.txtIp4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIp_KeyPress);
            this.txtIp4.Leave += new System.EventHandler(this.txtIP_Leave);
            this.txtIp4.Validated += new System.EventHandler(this.txtIp4_Validated);
            // 
            // txtPort3
            // 
            this.txtPort3.AllowDrop = true;
            this.txtPort3.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtPort3, "txtPort3");
            this.txtPort3.Name = "txtPort3";
            this.txtPort3.ReadOnly = true;
            this.txtPort3.TextChanged += new System.EventHandler(this.txtPort_TextChanged);
            this.txtPort3.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtPort3.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtPort3.Enter += new System.EventHandler(this.txt_PortEnter);
            this.txtPort3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPort_KeyDown);
            this.txtPort3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPort_KeyPress);
            this.txtPort3.Leave += new System.EventHandler(this.txtPort_Leave);
            // 
            // txtIp3
            // 
            this.txtIp3.AllowDrop = true;
            this.txtIp3.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtIp3, "txtIp3");
            this.txtIp3.Name = "txtIp3";
            this.txtIp3.ReadOnly = true;
            this.txtIp3.TextChanged += new System.EventHandler(this.txtIp_TextChanged);
            this.txtIp3.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtIp3.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtIp3.Enter += new System.EventHandler(this.txt_IpEnter);
            this.txtIp3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtIp_KeyDown);
            this.txtIp3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIp_KeyPress);
            this.txtIp3.Leave += new System.EventHandler(this.txtIP_Leave);
            this.txtIp3.Validated += new System.EventHandler(this.txtIp3_Validated);
            // 
            // txtPort8
            // 
            this.txtPort8.AllowDrop = true;
            this.txtPort8.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtPort8, "txtPort8");
            this.txtPort8.Name = "txtPort8";
            this.txtPort8.ReadOnly = true;
            this.txtPort8.TextChanged += new System.EventHandler(this.txtPort_TextChanged);
            this.txtPort8.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtPort8.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtPort8.Enter += new System.EventHandler(this.txt_PortEnter);
            this.txtPort8.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPort_KeyDown);
            this.txtPort8.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPort_KeyPress);
            this.txtPort8.Leave += new System.EventHandler(this.txtPort_Leave);
            // 
            // txtIp8
            // 
            this.txtIp8.AllowDrop = true;
            this.txtIp8.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtIp8, "txtIp8");
            this.txtIp8.Name = "txtIp8";
            this.txtIp8.ReadOnly = true;
            this.txtIp8.TextChanged += new System.EventHandler(this.txtIp_TextChanged);
            this.txtIp8.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtIp8.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtIp8.Enter += new System.EventHandler(this.txt_IpEnter);
            this.txtIp8.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtIp_KeyDown);
            this.txtIp8.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIp_KeyPress);
            this.txtIp8.Leave += new System.EventHandler(this.txtIP_Leave);
            this.txtIp8.Validated += new System.EventHandler(this.txtIp8_Validated);
            // 
            // txtPort7
            // 
            this.txtPort7.AllowDrop = true;
            this.txtPort7.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtPort7, "txtPort7");
            this.txtPort7.Name = "txtPort7";
            this.txtPort7.ReadOnly = true;
            this.txtPort7.TextChanged += new System.EventHandler(this.txtPort_TextChanged);
            this.txtPort7.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtPort7.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtPort7.Enter += new System.EventHandler(this.txt_PortEnter);
            this.txtPort7.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPort_KeyDown);
            this.txtPort7.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPort_KeyPress);
            this.txtPort7.Leave += new System.EventHandler(this.txtPort_Leave);
            // 
            // txtIp7
            // 
            this.txtIp7.AllowDrop = true;
            this.txtIp7.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtIp7, "txtIp7");
            this.txtIp7.Name = "txtIp7";
            this.txtIp7.ReadOnly = true;
            this.txtIp7.TextChanged += new System.EventHandler(this.txtIp_TextChanged);
            this.txtIp7.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtIp7.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtIp7.Enter += new System.EventHandler(this.txt_IpEnter);
            this.txtIp7.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtIp_KeyDown);
            this.txtIp7.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIp_KeyPress);
            this.txtIp7.Leave += new System.EventHandler(this.txtIP_Leave);
            this.txtIp7.Validated += new System.EventHandler(this.txtIp7_Validated);
            // 
            // txtPort6
            // 
            this.txtPort6.AllowDrop = true;
            this.txtPort6.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtPort6, "txtPort6");
            this.txtPort6.Name = "txtPort6";
            this.txtPort6.ReadOnly = true;
            this.txtPort6.TextChanged += new System.EventHandler(this.txtPort_TextChanged);
            this.txtPort6.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtPort6.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtPort6.Enter += new System.EventHandler(this.txt_PortEnter);
            this.txtPort6.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPort_KeyDown);
            this.txtPort6.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPort_KeyPress);
            this.txtPort6.Leave += new System.EventHandler(this.txtPort_Leave);
            // 
            // txtIp6
            // 
            this.txtIp6.AllowDrop = true;
            this.txtIp6.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtIp6, "txtIp6");
            this.txtIp6.Name = "txtIp6";
            this.txtIp6.ReadOnly = true;
            this.txtIp6.TextChanged += new System.EventHandler(this.txtIp_TextChanged);
            this.txtIp6.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtIp6.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtIp6.Enter += new System.EventHandler(this.txt_IpEnter);
            this.txtIp6.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtIp_KeyDown);
            this.txtIp6.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIp_KeyPress);
            this.txtIp6.Leave += new System.EventHandler(this.txtIP_Leave);
            this.txtIp6.Validated += new System.EventHandler(this.txtIp6_Validated);
            // 
            // txtPort5
            // 
            this.txtPort5.AllowDrop = true;
            this.txtPort5.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtPort5, "txtPort5");
            this.txtPort5.Name = "txtPort5";
            this.txtPort5.ReadOnly = true;
            this.txtPort5.TextChanged += new System.EventHandler(this.txtPort_TextChanged);
            this.txtPort5.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtPort5.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtPort5.Enter += new System.EventHandler(this.txt_PortEnter);
            this.txtPort5.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPort_KeyDown);
            this.txtPort5.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPort_KeyPress);
            this.txtPort5.Leave += new System.EventHandler(this.txtPort_Leave);
            // 
            // txtIp5
            // 
            this.txtIp5.AllowDrop = true;
            this.txtIp5.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.txtIp5, "txtIp5");
            this.txtIp5.Name = "txtIp5";
            this.txtIp5.ReadOnly = true;
            this.txtIp5.TextChanged += new System.EventHandler(this.txtIp_TextChanged);
            this.txtIp5.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtIp5.DragEnter += new System.Windows.Forms.DragEventHandler(this.txt_DragEnter);
            this.txtIp5.Enter += new System.EventHandler(this.txt_IpEnter);
            this.txtIp5.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtIp_KeyDown);
            this.txtIp5.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIp_KeyPress);
            this.txtIp5.Leave += new System.EventHandler(this.txtIP_Leave);
            this.txtIp5.Validated += new System.EventHandler(this.txtIp5_Validated);
            // 
            // TextBox1
            // 
            this.TextBox1.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.TextBox1, "TextBox1");
            this.TextBox1.Name = "TextBox1";
            this.TextBox1.ReadOnly = true;
            this.TextBox1.TabStop = false;
            this.TextBox1.Tag = "";
            this.TextBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseDown);
            this.TextBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseMove);
            this.TextBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseUp);
            // 
            // TextBox2
            // 
            this.TextBox2.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.TextBox2, "TextBox2");
            this.TextBox2.Name = "TextBox2";
            this.TextBox2.ReadOnly = true;
            this.TextBox2.TabStop = false;
            this.TextBox2.Tag = "";
            this.TextBox2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseDown);
            this.TextBox2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseMove);
            this.TextBox2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseUp);
            // 
            // TextBox3
            // 
            this.TextBox3.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.TextBox3, "TextBox3");
            this.TextBox3.Name = "TextBox3";
            this.TextBox3.ReadOnly = true;
            this.TextBox3.TabStop = false;
            this.TextBox3.Tag = "";
            this.TextBox3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseDown);
            this.TextBox3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseMove);
            this.TextBox3.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseUp);
            // 
            // TextBox4
            // 
            this.TextBox4.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.TextBox4, "TextBox4");
            this.TextBox4.Name = "TextBox4";
            this.TextBox4.ReadOnly = true;
            this.TextBox4.TabStop = false;
            this.TextBox4.Tag = "";
            this.TextBox4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseDown);
            this.TextBox4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseMove);
            this.TextBox4.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseUp);
            // 
            // TextBox5
            // 
            this.TextBox5.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.TextBox5, "TextBox5");
            this.TextBox5.Name = "TextBox5";
            this.TextBox5.ReadOnly = true;
            this.TextBox5.TabStop = false;
            this.TextBox5.Tag = "";
            this.TextBox5.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseDown);
            this.TextBox5.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseMove);
            this.TextBox5.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseUp);
            // 
            // TextBox6
            // 
            this.TextBox6.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.TextBox6, "TextBox6");
            this.TextBox6.Name = "TextBox6";
            this.TextBox6.ReadOnly = true;
            this.TextBox6.TabStop = false;
            this.TextBox6.Tag = "";
            this.TextBox6.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseDown);
            this.TextBox6.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseMove);
            this.TextBox6.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseUp);
            // 
            // TextBox7
            // 
            this.TextBox7.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.TextBox7, "TextBox7");
            this.TextBox7.Name = "TextBox7";
            this.TextBox7.ReadOnly = true;
            this.TextBox7.TabStop = false;
            this.TextBox7.Tag = "";
            this.TextBox7.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseDown);
            this.TextBox7.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseMove);
            this.TextBox7.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseUp);
            // 
            // TextBox8
            // 
            this.TextBox8.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.TextBox8, "TextBox8");
            this.TextBox8.Name = "TextBox8";
            this.TextBox8.ReadOnly = true;
            this.TextBox8.TabStop = false;
            this.TextBox8.Tag = "";
            this.TextBox8.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseDown);
            this.TextBox8.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseMove);
            this.TextBox8.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseUp);
            // 
            // TextBox9
            // 
            this.TextBox9.BackColor = System.Drawing.SystemColors.AppWorkspace;
            resources.ApplyResources(this.TextBox9, "TextBox9");
            this.TextBox9.ForeColor = System.Drawing.Color.White;
            this.TextBox9.Name = "TextBox9";
            this.TextBox9.ReadOnly = true;
            this.TextBox9.TabStop = false;
            // 
            // TextBox10
            // 
            this.TextBox10.BackColor = System.Drawing.SystemColors.AppWorkspace;
            resources.ApplyResources(this.TextBox10, "TextBox10");
            this.TextBox10.ForeColor = System.Drawing.Color.White;
            this.TextBox10.Name = "TextBox10";
            this.TextBox10.ReadOnly = true;
            this.TextBox10.TabStop = false;
            // 
            // TextBox11
            // 
            this.TextBox11.BackColor = System.Drawing.SystemColors.AppWorkspace;
            resources.ApplyResources(this.TextBox11, "TextBox11");
            this.TextBox11.ForeColor = System.Drawing.Color.White;
            this.TextBox11.Name = "TextBox11";
            this.TextBox11.ReadOnly = true;
            this.TextBox11.TabStop = false;
            // 
            // textBox12
            // 
            this.textBox12.BackColor = System.Drawing.SystemColors.AppWorkspace;
            resources.ApplyResources(this.textBox12, "textBox12");
            this.textBox12.ForeColor = System.Drawing.Color.White;
            this.textBox12.Name = "textBox12";
            this.textBox12.ReadOnly = true;
            this.textBox12.TabStop = false;
            // 
            // btnWeb8
            // 
            resources.ApplyResources(this.btnWeb8, "btnWeb8");
            this.btnWeb8.Name = "btnWeb8";
            this.btnWeb8.Tag = "";
            this.btnWeb8.UseVisualStyleBackColor = true;
            this.btnWeb8.Click += new System.EventHandler(this.btnWeb8_Click);
            // 
            // btnWeb7
            // 
            resources.ApplyResources(this.btnWeb7, "btnWeb7");
            this.btnWeb7.Name = "btnWeb7";
            this.btnWeb7.Tag = "";
            this.btnWeb7.UseVisualStyleBackColor = true;
            this.btnWeb7.Click += new System.EventHandler(this.btnWeb7_Click);
            // 
            // btnWeb6
            // 
            resources.ApplyResources(this.btnWeb6, "btnWeb6");
            this.btnWeb6.Name = "btnWeb6";
            this.btnWeb6.Tag = "";
            this.btnWeb6.UseVisualStyleBackColor = true;
            this.btnWeb6.Click += new System.EventHandler(this.btnWeb6_Click);
            // 
            // btnWeb5
            // 
            resources.ApplyResources(this.btnWeb5, "btnWeb5");
            this.btnWeb5.Name = "btnWeb5";
            this.btnWeb5.Tag = "";
            this.btnWeb5.UseVisualStyleBackColor = true;
            this.btnWeb5.Click += new System.EventHandler(this.btnWeb5_Click);
            // 
            // btnWeb4
            // 
            resources.ApplyResources(this.btnWeb4, "btnWeb4");
            this.btnWeb4.Name = "btnWeb4";
            this.btnWeb4.Tag = "";
            this.btnWeb4.UseVisualStyleBackColor = true;
            this.btnWeb4.Click += new System.EventHandler(this.btnWeb4_Click);
            // 
            // btnWeb3
            // 
            resources.ApplyResources(this.btnWeb3, "btnWeb3");
            this.btnWeb3.Name = "btnWeb3";
            this.btnWeb3.Tag = "";
            this.btnWeb3.UseVisualStyleBackColor = true;
            this.btnWeb3.Click += new System.EventHandler(this.btnWeb3_Click);
            // 
            // btnWeb2
            // 
            resources.ApplyResources(this.btnWeb2, "btnWeb2");
            this.btnWeb2.Name = "btnWeb2";
            this.btnWeb2.Tag = "";
            this.btnWeb2.UseVisualStyleBackColor = true;
            this.btnWeb2.Click += new System.EventHandler(this.btnWeb2_Click);
            // 
            // btnWeb1
            // 
            resources.ApplyResources(this.btnWeb1, "btnWeb1");
            this.btnWeb1.Name = "btnWeb1";
            this.btnWeb1.Tag = "";
            this.btnWeb1.UseVisualStyleBackColor = true;
            this.btnWeb1.Click += new System.EventHandler(this.btnWeb1_Click);
            // 
            // warningProvider
            // 
            this.warningProvider.ContainerControl = this;
            resources.ApplyResources(this.warningProvider, "warningProvider");
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            resources.ApplyResources(this.errorProvider, "errorProvider");
            // 
            // textBox13
            // 
            this.textBox13.BackColor = System.Drawing.SystemColors.AppWorkspace;
            resources.ApplyResources(this.textBox13, "textBox13");
            this.textBox13.ForeColor = System.Drawing.Color.White;
            this.textBox13.Name = "textBox13";
            this.textBox13.ReadOnly = true;
            this.textBox13.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.SystemColors.AppWorkspace;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // ServiceControl
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.textBox13);
            this.Controls.Add(this.textBox12);
            this.Controls.Add(this.btnWeb8);
            this.Controls.Add(this.btnWeb7);
            this.Controls.Add(this.btnWeb6);
            this.Controls.Add(this.btnWeb5);
            this.Controls.Add(this.btnWeb4);
            this.Controls.Add(this.btnWeb3);
            this.Controls.Add(this.btnWeb2);
            this.Controls.Add(this.btnWeb1);
            this.Controls.Add(this.txtIp1);
            this.Controls.Add(this.TextBox9);
            this.Controls.Add(this.TextBox10);
            this.Controls.Add(this.TextBox11);
            this.Controls.Add(this.TextBox1);
            this.Controls.Add(this.TextBox2);
            this.Controls.Add(this.TextBox3);
            this.Controls.Add(this.TextBox4);
            this.Controls.Add(this.TextBox5);
            this.Controls.Add(this.TextBox6);
            this.Controls.Add(this.TextBox7);
            this.Controls.Add(this.TextBox8);
            this.Controls.Add(this.txtPort8);
            this.Controls.Add(this.txtIp8);
            this.Controls.Add(this.txtPort7);
            this.Controls.Add(this.txtIp7);
            this.Controls.Add(this.txtPort6);
            this.Controls.Add(this.txtIp6);
            this.Controls.Add(this.txtPort5);
            this.Controls.Add(this.txtIp5);
            this.Controls.Add(this.txtPort4);
            this.Controls.Add(this.txtIp4);
            this.Controls.Add(this.txtPort3);
            this.Controls.Add(this.txtIp3);
            this.Controls.Add(this.txtPort2);
            this.Controls.Add(this.txtIp2);
            this.Controls.Add(this.txtPort1);
            this.Name = "ServiceControl";
            this.Load += new System.EventHandler(this.ServiceControl_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.warningProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
